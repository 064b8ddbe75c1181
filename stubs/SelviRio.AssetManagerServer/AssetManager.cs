// Stand-in for the SelviRio MobileView 4 asset-manager server: the RTLS SOAP server that the 015
// client reaches at http://<host>:<port>/asset-manager-web/services/<Name>APIService. That server
// cannot be had, so this one answers the client's SOAP operations (Locator, Monitoring, Permission and
// System services) over HTTP on 127.0.0.1, with Basic authentication, from assets, areas, maps, zones
// and gateways held in memory. Each request and answer is read and written with the XML mapping of
// the client proxy's own method, as the server's WSDL would define it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using SelviRio.MobiView4.Api.Service.Locator;

namespace SelviRio.AssetManagerServer
{
    public class AssetManager : IDisposable
    {
        const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, KeyValuePair<Type, object>> services;
        readonly Dictionary<string, string> users = new Dictionary<string, string>();
        internal readonly object Sync = new object();
        internal readonly DateTime Started = DateTime.UtcNow;

        internal readonly Dictionary<long, AreaDTO> Areas = new Dictionary<long, AreaDTO>();
        internal readonly Dictionary<long, MapDTO> Maps = new Dictionary<long, MapDTO>();
        internal readonly Dictionary<long, ZoneDTO> Zones = new Dictionary<long, ZoneDTO>();
        internal readonly Dictionary<long, GatewayDTO> Gateways = new Dictionary<long, GatewayDTO>();
        internal readonly Dictionary<long, AssetDTO> Assets = new Dictionary<long, AssetDTO>();
        internal readonly Dictionary<long, AssetSearchCriteriaDTO> SavedSearches = new Dictionary<long, AssetSearchCriteriaDTO>();
        internal readonly List<PermissionDTO> Permissions = new List<PermissionDTO>();
        /// <summary>Every location reported, per asset, oldest first.</summary>
        internal readonly Dictionary<long, List<LocationDTO>> History = new Dictionary<long, List<LocationDTO>>();
        /// <summary>Location reports per gateway id (0: no gateway): total, success, failed, ignored.</summary>
        internal readonly Dictionary<long, long[]> Reports = new Dictionary<long, long[]>();
        long lastLocationId;

        public string Version { get; set; } = "4.0 (stand-in)";
        public string ManagerId { get; set; } = "asset-manager-1";

        public AssetManager(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/asset-manager-web/services/");
            services = new Dictionary<string, KeyValuePair<Type, object>> {
                { "LocatorAPIService", new KeyValuePair<Type, object>(typeof(LocatorAPIService), new LocatorService(this)) },
                { "MonitoringAPIService", new KeyValuePair<Type, object>(typeof(MonitoringAPIService), new MonitoringService(this)) },
                { "PermissionAPIService", new KeyValuePair<Type, object>(typeof(PermissionAPIService), new PermissionService(this)) },
                { "SystemAPIService", new KeyValuePair<Type, object>(typeof(SystemAPIService), new SystemService(this)) },
            };
        }

        public void Start()
        {
            listener.Start();
            new Thread(() => {
                while (listener.IsListening) {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        #region What the server holds

        public void AddUser(string user, string password)
        {
            lock (Sync) users[user] = password;
        }

        public AreaDTO AddArea(long id, string name, long? parentId = null)
        {
            lock (Sync) return Areas[id] = new AreaDTO { id = id, name = name, parent = parentId.HasValue ? Find(Areas, parentId.Value, "area") : null };
        }

        public MapDTO AddMap(long id, string name, long areaId)
        {
            lock (Sync) return Maps[id] = new MapDTO { id = id, name = name, area = Find(Areas, areaId, "area") };
        }

        /// <summary>A zone is a polygon on a map, given as x, y pairs.</summary>
        public ZoneDTO AddZone(long id, string name, long mapId, params double[] outline)
        {
            PointDTO[] points = Enumerable.Range(0, outline.Length / 2).Select(i => new PointDTO { x = outline[2 * i], y = outline[2 * i + 1] }).ToArray();
            lock (Sync) return Zones[id] = new ZoneDTO { id = id, name = name, map = Find(Maps, mapId, "map"), points = points };
        }

        public GatewayDTO AddGateway(long id, string name, string ipAddress, GatewayStatusDTO status = GatewayStatusDTO.ACTIVE)
        {
            lock (Sync) return Gateways[id] = new GatewayDTO { id = id, name = name, ipAddress = ipAddress, status = status };
        }

        public AssetDTO AddAsset(AssetDTO asset)
        {
            lock (Sync) return Assets[asset.id] = asset;
        }

        public void AddSavedSearch(long id, AssetSearchCriteriaDTO criteria)
        {
            lock (Sync) SavedSearches[id] = criteria;
        }

        public void AddPermission(PermissionDTO permission)
        {
            lock (Sync) Permissions.Add(permission);
        }

        /// <summary>
        /// A tag read: the asset was at (x, y) on the map at the given time, seen through the gateway
        /// (0: none). It goes into the asset's history with the zones that hold the point; a read older
        /// than the asset's latest one is kept in the history but counted as ignored. A read of an
        /// unknown asset or map is counted as failed and refused.
        /// </summary>
        public LocationDTO ReportLocation(long assetId, long mapId, double x, double y, DateTime at, long gatewayId = 0)
        {
            lock (Sync) {
                long[] counts;
                if (!Reports.TryGetValue(gatewayId, out counts)) Reports[gatewayId] = counts = new long[4];
                counts[0]++;
                AssetDTO asset; MapDTO map;
                if (!Assets.TryGetValue(assetId, out asset) || !Maps.TryGetValue(mapId, out map)) {
                    counts[2]++;
                    throw new ArgumentException("Unknown asset " + assetId + " or map " + mapId);
                }
                PointDTO point = new PointDTO { x = x, y = y };
                LocationDTO location = new LocationDTO {
                    id = ++lastLocationId, asset = asset, map = map, point = point, dateCreated = at,
                    gateway = gatewayId == 0 ? null : Find(Gateways, gatewayId, "gateway"),
                    tagDTO = asset.tags == null ? null : asset.tags.FirstOrDefault(),
                    batteryStatus = BatteryStatusDTO.UNSPECIFIED,
                    zones = Zones.Values.Where(z => z.map.id == mapId && Inside(z.points, point)).OrderBy(z => z.id).ToArray(),
                };
                List<LocationDTO> history;
                if (!History.TryGetValue(assetId, out history)) History[assetId] = history = new List<LocationDTO>();
                int index = history.FindLastIndex(h => h.dateCreated.ToUniversalTime() <= at.ToUniversalTime()) + 1;
                counts[index < history.Count ? 3 : 1]++;
                history.Insert(index, location);
                return location;
            }
        }

        internal static T Find<T>(Dictionary<long, T> items, long id, string what)
        {
            T item;
            if (!items.TryGetValue(id, out item)) throw new ArgumentException("No " + what + " with id " + id);
            return item;
        }

        /// <summary>Ray casting: whether the point lies inside the polygon.</summary>
        static bool Inside(PointDTO[] polygon, PointDTO p)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++) {
                PointDTO a = polygon[i], b = polygon[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }

        #endregion

        #region SOAP over HTTP

        void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                if (!Authenticated(context.Request.Headers["Authorization"])) {
                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"asset-manager\"");
                    response.Close();
                    return;
                }
                KeyValuePair<Type, object> service;
                if (!services.TryGetValue(context.Request.Url.Segments.Last(), out service)) {
                    response.StatusCode = 404;
                    response.Close();
                    return;
                }
                XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
                ns.AddNamespace("soap", SoapNs);
                XmlElement operation = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns);
                MethodInfo proxyMethod = operation == null ? null : service.Key.GetMethod(operation.LocalName);
                SoapDocumentMethodAttribute soap = proxyMethod == null ? null : proxyMethod.GetCustomAttribute<SoapDocumentMethodAttribute>();
                if (soap == null) {
                    Write(response, 500, w => Fault(w, "Client", "Unknown operation " + (operation == null ? "" : operation.LocalName)));
                    return;
                }
                XmlReflectionImporter importer = new XmlReflectionImporter();
                XmlMembersMapping input = importer.ImportMembersMapping(proxyMethod.Name, soap.RequestNamespace,
                    proxyMethod.GetParameters().Select(p => Member(p.Name, p.ParameterType, p, false)).ToArray(), true);
                XmlMembersMapping output = importer.ImportMembersMapping(proxyMethod.Name + "Response", soap.ResponseNamespace,
                    new[] { Member(proxyMethod.Name + "Result", proxyMethod.ReturnType, proxyMethod.ReturnTypeCustomAttributes, true) }, true);
                XmlSerializer[] serializers = XmlSerializer.FromMappings(new XmlMapping[] { input, output });
                object[] args = (object[])serializers[0].Deserialize(new XmlNodeReader(operation));
                object result;
                try {
                    result = service.Value.GetType().GetMethod(proxyMethod.Name).Invoke(service.Value, args);
                }
                catch (TargetInvocationException e) {
                    Write(response, 500, w => Fault(w, e.InnerException is ArgumentException ? "Client" : "Server", e.InnerException.Message));
                    return;
                }
                Write(response, 200, w => serializers[1].Serialize(w, new object[] { result }));
            }
            catch (Exception e) {
                Write(response, 500, w => Fault(w, "Server", e.Message));
            }
        }

        bool Authenticated(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return false;
            string pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
            int colon = pair.IndexOf(':');
            string password;
            lock (Sync)
                return colon > 0 && users.TryGetValue(pair.Substring(0, colon), out password) && password == pair.Substring(colon + 1);
        }

        static XmlReflectionMember Member(string name, Type type, ICustomAttributeProvider attributes, bool isReturn)
        {
            return new XmlReflectionMember { MemberName = name, MemberType = type, XmlAttributes = new XmlAttributes(attributes), IsReturnValue = isReturn };
        }

        static void Fault(XmlWriter w, string code, string message)
        {
            w.WriteStartElement("soap", "Fault", SoapNs);
            w.WriteElementString("faultcode", "", "soap:" + code);
            w.WriteElementString("faultstring", "", message);
            w.WriteElementString("detail", "", "");
            w.WriteEndElement();
        }

        static void Write(HttpListenerResponse response, int status, Action<XmlWriter> body)
        {
            MemoryStream buffer = new MemoryStream();
            using (XmlWriter w = XmlWriter.Create(buffer, new XmlWriterSettings { Encoding = new UTF8Encoding(false) })) {
                w.WriteStartElement("soap", "Envelope", SoapNs);
                w.WriteStartElement("soap", "Body", SoapNs);
                body(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            response.StatusCode = status;
            response.ContentType = "text/xml; charset=utf-8";
            response.ContentLength64 = buffer.Length;
            response.OutputStream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
            response.Close();
        }

        #endregion
    }
}
