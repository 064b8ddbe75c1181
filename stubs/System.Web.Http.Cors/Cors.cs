// Stand-in for ASP.NET Web API CORS (System.Web.Http.Cors); not served by any registry here.
// EnableCors() adds a message handler that, for a request with an Origin header to a controller that
// carries [EnableCors], answers a preflight (OPTIONS with Access-Control-Request-Method) itself and adds
// Access-Control-Allow-Origin to the controller's answer, where the attribute allows the origin (and,
// for a preflight, the method and headers asked for). "*" allows any; otherwise comma-separated lists.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Controllers;
using System.Web.Http.Cors;
using System.Web.Http.Routing;

namespace System.Web.Http
{
    /// <summary>
    /// Turns on cross-origin handling by adding one message handler to the configuration. Unlike
    /// Web API, it reads [EnableCors] only from the controller that a request's route leads to. It
    /// has no action-level attributes, no global policy and no credential, exposed-header or
    /// max-age settings.
    /// </summary>
    public static class CorsHttpConfigurationExtensions
    {
        public static void EnableCors(this HttpConfiguration httpConfiguration)
        {
            httpConfiguration.MessageHandlers.Add(new CorsMessageHandler(httpConfiguration));
        }
    }
}

namespace System.Web.Http.Cors
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class EnableCorsAttribute : Attribute
    {
        /// <summary>
        /// A null or empty origins string gives an empty list here, and an empty list allows any
        /// origin; Web API's attribute throws on null or empty origins.
        /// </summary>
        public EnableCorsAttribute(string origins, string headers, string methods)
        {
            Origins = List(origins);
            Headers = List(headers);
            Methods = List(methods);
        }

        /// <summary>Empty: any.</summary>
        public IList<string> Origins { get; private set; }
        public IList<string> Headers { get; private set; }
        public IList<string> Methods { get; private set; }

        internal static bool Allows(IList<string> allowed, string value)
        {
            return allowed.Count == 0 || allowed.Contains(value.Trim(), StringComparer.OrdinalIgnoreCase);
        }

        private static IList<string> List(string values)
        {
            string[] list = (values ?? "").Split(',').Select(v => v.Trim()).Where(v => v.Length > 0).ToArray();
            return list.Contains("*") ? new string[0] : list;
        }
    }

    public class CorsMessageHandler : DelegatingHandler
    {
        private readonly HttpConfiguration configuration;

        public CorsMessageHandler(HttpConfiguration configuration) { this.configuration = configuration; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            IEnumerable<string> values;
            string origin = request.Headers.TryGetValues("Origin", out values) ? values.FirstOrDefault() : null;
            EnableCorsAttribute policy = origin == null ? null : Policy(request);
            if (policy == null)
                return await base.SendAsync(request, cancellationToken);
            bool allowed = EnableCorsAttribute.Allows(policy.Origins, origin);
            string origins = policy.Origins.Count == 0 ? "*" : origin;
            if (request.Method == HttpMethod.Options && request.Headers.TryGetValues("Access-Control-Request-Method", out values))
            {
                string method = values.First();
                List<string> headers = request.Headers.TryGetValues("Access-Control-Request-Headers", out values)
                    ? values.SelectMany(v => v.Split(',')).Select(v => v.Trim()).Where(v => v.Length > 0).ToList() : new List<string>();
                if (!allowed || !EnableCorsAttribute.Allows(policy.Methods, method) || !headers.All(h => EnableCorsAttribute.Allows(policy.Headers, h)))
                    return request.CreateErrorResponse(HttpStatusCode.BadRequest, "The origin, method or headers are not allowed.");
                HttpResponseMessage preflight = request.CreateResponse(HttpStatusCode.OK);
                preflight.Headers.Add("Access-Control-Allow-Origin", origins);
                preflight.Headers.Add("Access-Control-Allow-Methods", method);
                if (headers.Count > 0)
                    preflight.Headers.Add("Access-Control-Allow-Headers", string.Join(",", headers));
                return preflight;
            }
            HttpResponseMessage response = await base.SendAsync(request, cancellationToken);
            if (allowed)
                response.Headers.Add("Access-Control-Allow-Origin", origins);
            return response;
        }

        /// <summary>The [EnableCors] of the controller that the request's route leads to, if any.</summary>
        private EnableCorsAttribute Policy(HttpRequestMessage request)
        {
            IHttpRouteData route = request.GetRouteData() ?? configuration.Routes.GetRouteData(request);
            if (route == null)
                return null;
            request.SetRouteData(route);
            try
            {
                HttpControllerDescriptor controller = configuration.Services.GetHttpControllerSelector().SelectController(request);
                return controller.GetCustomAttributes<EnableCorsAttribute>().FirstOrDefault();
            }
            catch (HttpResponseException)
            {
                return null;
            }
        }
    }
}
