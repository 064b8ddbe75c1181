// Stand-in for the outside geocoding web service that the business layer's GeoCode.GetCoordenates
// asks (the "GeoCodeServiceUrl" setting): GET <prefix>maps/api/geocode/xml?address=... answers an XML
// GeocodeResponse with status OK and the place's formatted address and location (lat, lng), or
// ZERO_RESULTS. That service can't be had here, so this one serves, over HTTP on 127.0.0.1, the places
// it is given (an address matched whatever its case and spacing), held in memory.
// Run by hand: GeoCodeServer.exe [port, default 8085] [file of places: address<TAB>lat<TAB>lng a line].
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace GeoCodeServer
{
    public class GeoCodeServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, KeyValuePair<string, double[]>> places = new Dictionary<string, KeyValuePair<string, double[]>>();

        /// <summary>Listens on http://127.0.0.1:PORT/.</summary>
        public GeoCodeServer(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        static string Key(string address)
        {
            return Regex.Replace((address ?? string.Empty).Trim(), @"[\s,]+", " ").ToUpperInvariant();
        }

        /// <summary>A place the service finds by its address.</summary>
        public void Add(string address, double latitude, double longitude)
        {
            lock (places)
                places[Key(address)] = new KeyValuePair<string, double[]>(address.Trim(), new[] { latitude, longitude });
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                try { Answer(context); }
                catch (Exception) { context.Response.StatusCode = 500; }
                context.Response.Close();
            }
        }

        void Answer(HttpListenerContext context)
        {
            if (!context.Request.Url.AbsolutePath.EndsWith("/geocode/xml", StringComparison.OrdinalIgnoreCase))
            {
                context.Response.StatusCode = 404;
                return;
            }
            string address = HttpUtility.ParseQueryString(context.Request.Url.Query)["address"];
            KeyValuePair<string, double[]> place;
            bool found;
            lock (places)
                found = places.TryGetValue(Key(address), out place);
            var response = new XElement("GeocodeResponse", new XElement("status", found ? "OK" : "ZERO_RESULTS"));
            if (found)
                response.Add(new XElement("result",
                    new XElement("formatted_address", place.Key),
                    new XElement("geometry", new XElement("location",
                        new XElement("lat", place.Value[0].ToString(CultureInfo.InvariantCulture)),
                        new XElement("lng", place.Value[1].ToString(CultureInfo.InvariantCulture))))));
            byte[] body = Encoding.UTF8.GetBytes(new XDocument(new XDeclaration("1.0", "UTF-8", null), response).ToString());
            context.Response.ContentType = "application/xml; charset=UTF-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        public void Dispose()
        {
            listener.Close();
        }

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            using (var server = new GeoCodeServer(port))
            {
                if (args.Length > 1)
                    foreach (string line in File.ReadAllLines(args[1]))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length == 3)
                            server.Add(parts[0], double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture));
                    }
                Console.WriteLine("Geocoding service on http://127.0.0.1:" + port + "/maps/api/geocode/xml");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
