// Example: locate assets near a point and in a zone through MobileViewServiceLocator.
// No asset-manager server can be had here, so it first starts the stand-in server
// (stubs/SelviRio.AssetManagerServer) in-process on the Host/Port of App.config, holding a small site.
using System;
using System.Configuration;
using SelviRio.AssetManagerServer;
using SelviRio.MobiView4.Api.Common;

namespace SelviRio.MobiView4.Api.Example
{
    static class Program
    {
        /// <summary>
        /// int.Parse throws when Port is missing or not a whole number, before any server is
        /// started.
        /// </summary>
        static void Main()
        {
            string host = ConfigurationManager.AppSettings["Host"];
            int port = int.Parse(ConfigurationManager.AppSettings["Port"]);
            string user = ConfigurationManager.AppSettings["User"];
            string password = ConfigurationManager.AppSettings["Password"];

            using (StartStandIn(port, user, password)) {
                MobileViewServiceLocator services = new MobileViewServiceLocator(host, port, user, password, false);
                Console.WriteLine("Connected: " + services.CheckConnectivity());

                // Of the locations reported in StartStandIn, only the Torque wrench at (9, 9),
                // about 1.41 from (10, 10), lies within 5; the Drill at (4, 4) is about 8.49 away.
                LocatorQueryResultDTO near = services.LocatorAPIService.findAssetsNearPoint(1, new PointDTO { x = 10, y = 10 }, 5, null, null);
                foreach (LocationDTO l in near.locations)
                    Console.WriteLine("Within 5 of (10, 10) on map 1: {0} at ({1}, {2})", l.asset.name, l.point.x, l.point.y);

                // Of the three assets, only the Drill at (4, 4) falls inside the 0-to-8 square
                // outlined by the coordinates given to AddZone.
                LocatorQueryResultDTO inZone = services.LocatorAPIService.findAssetsCurrentLocationByZone(1, null);
                foreach (LocationDTO l in inZone.locations)
                    Console.WriteLine("In zone 1 (Tool crib): {0}", l.asset.name);
            }
        }

        static AssetManager StartStandIn(int port, string user, string password)
        {
            AssetManager server = new AssetManager(port);
            server.AddUser(user, password);
            server.AddArea(1, "Plant");
            server.AddMap(1, "Floor 1", 1);
            server.AddZone(1, "Tool crib", 1, 0, 0, 8, 0, 8, 8, 0, 8);
            // Names and the rows of at run in parallel: asset i gets id i + 1 and the point in row
            // i on map 1, so the Drill is id 2 at (4, 4).
            string[] names = { "Torque wrench", "Drill", "Caliper" };
            double[,] at = { { 9, 9 }, { 4, 4 }, { 30, 2 } };
            for (int i = 0; i < names.Length; i++) {
                server.AddAsset(new AssetDTO { id = i + 1, name = names[i] });
                server.ReportLocation(i + 1, 1, at[i, 0], at[i, 1], DateTime.Now);
            }
            // All users, areas, zones and locations are added before Start, so the first query
            // already sees the whole site.
            server.Start();
            return server;
        }
    }
}
