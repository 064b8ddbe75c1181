/*
 * Builds a small fixed site in an in-process asset-manager server, starts it, then points a
 * locator at that server over the loopback address with the same user. Every area, map, zone,
 * gateway, asset and location is registered before Start, and the locator is made only after
 * Start. Disposing the fixture disposes the server.
 */
using System;
using SelviRio.AssetManagerServer;
using SelviRio.MobiView4.Api.Common;

namespace ValviVik.Tests.SelviRio
{
    /// <summary>
    /// The stand-in asset-manager server on 127.0.0.1 (port: environment variable SELVIRIO_PORT, else
    /// 18081) holding a small site, and a MobileViewServiceLocator connected to it.
    /// Plant (area 1) holds Hall A (area 2, map 10); the Warehouse (area 4, map 20) stands apart.
    /// Map 10 has the square zone 100 "Tool crib" (0,0)-(10,10) and the triangle zone 101 "Bench".
    /// </summary>
    public class StandInSite : IDisposable
    {
        public const string User = "admin", Password = "secret";
        /// <summary>
        /// If SELVIRIO_PORT is set but is not a number, int.Parse throws, and the fixture cannot be
        /// built.
        /// </summary>
        public readonly int Port = int.Parse(Environment.GetEnvironmentVariable("SELVIRIO_PORT") ?? "18081");
        /// <summary>
        /// Every reported time is an offset from this one UTC instant, so tests can compare exact
        /// timestamps.
        /// </summary>
        public readonly DateTime T0 = new DateTime(2024, 3, 1, 8, 0, 0, DateTimeKind.Utc);
        public readonly AssetManager Server;
        public readonly MobileViewServiceLocator Locator;

        public StandInSite()
        {
            Server = new AssetManager(Port);
            Server.AddUser(User, Password);
            Server.AddArea(1, "Plant");
            Server.AddArea(2, "Hall A", 1);
            Server.AddArea(4, "Warehouse");
            Server.AddMap(10, "Hall A floor", 2);
            Server.AddMap(20, "Warehouse floor", 4);
            Server.AddZone(100, "Tool crib", 10, 0, 0, 10, 0, 10, 10, 0, 10);
            Server.AddZone(101, "Bench", 10, 20, 0, 30, 0, 20, 10);
            Server.AddGateway(1, "GW-A", "10.0.0.1");
            // Gateway 2 is the only gateway given a status, and the warehouse readings below come
            // through it.
            Server.AddGateway(2, "GW-W", "10.0.0.2", GatewayStatusDTO.PASSIVE);
            DepartmentDTO maintenance = new DepartmentDTO { id = 1, name = "Maintenance" }, quality = new DepartmentDTO { id = 2, name = "Quality" };
            Server.AddAsset(new AssetDTO { id = 1, name = "Torque wrench", department = maintenance, tags = new[] { new TagDTO { id = 501, serialNumber = "T-501" } } });
            Server.AddAsset(new AssetDTO { id = 2, name = "Drill", description = "cordless", department = maintenance });
            Server.AddAsset(new AssetDTO { id = 3, name = "Caliper", department = quality, activityStatus = ActivityStatusDTO.SUSPENDED });
            Server.AddAsset(new AssetDTO { id = 4, name = "Pallet jack", department = quality });
            Server.AddAsset(new AssetDTO { id = 5, name = "Spare drill", department = maintenance });
            Server.AddSavedSearch(7, new AssetSearchCriteriaDTO { areaIds = new long[] { 2 }, text = "OR" });
            Server.AddPermission(new PermissionDTO { id = 2, name = "Locate assets", authority = "ROLE_LOCATE" });
            Server.AddPermission(new PermissionDTO { id = 1, name = "Administer", authority = "ROLE_ADMIN" });

            // The wrench's trail: warehouse, open floor, bench (read late), tool crib.
            Server.ReportLocation(1, 20, 1, 1, T0, 2);
            Server.ReportLocation(1, 10, 15, 15, T0.AddHours(1), 1);
            Server.ReportLocation(1, 10, 5, 5, T0.AddHours(2), 1);
            // This reading is recorded last but timed half an hour after T0. Its point (22,2) lies
            // inside the Bench triangle, because 22+2 is within the triangle's edge x+y=30.
            Server.ReportLocation(1, 10, 22, 2, T0.AddMinutes(30), 1);
            Server.ReportLocation(2, 10, 22, 2, T0, 1);
            // At (28,8), x+y is 36, which lies beyond the Bench's edge x+y=30, so the caliper sits
            // on map 10 but in no zone.
            Server.ReportLocation(3, 10, 28, 8, T0, 1);
            // Asset 5 gets no reading at all.
            Server.ReportLocation(4, 20, 5, 5, T0, 2);
            // Asset 99 was never added, so any ArgumentException from this report is swallowed and
            // construction goes on.
            try { Server.ReportLocation(99, 10, 1, 1, T0, 1); } catch (ArgumentException) { }
            Server.Start();

            // The locator is made after Start, with the port and credentials the server was set up
            // with.
            Locator = new MobileViewServiceLocator("127.0.0.1", Port, User, Password, false);
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
