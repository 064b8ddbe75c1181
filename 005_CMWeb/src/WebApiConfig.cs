/*
 * Enables CORS and maps api/{controller}/{id} with an optional id, the same setup as
 * MvcApplication.RegisterApiRoutes.
 */
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Cors;

namespace CMWeb
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.EnableCors();
            config.Routes.MapHttpRoute(
               name: "DefaultApi",
               routeTemplate: "api/{controller}/{id}",
               defaults: new { id = RouteParameter.Optional }
           );
        }
    }
}
