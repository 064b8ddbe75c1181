/*
 * Builds one simulated web request for tests without a web server. The static constructor gives
 * the application domain the hosting paths the web runtime looks up. Each instance then builds a
 * real HttpContext over a query string made from the supplied values, attaches a session to it and
 * installs it as HttpContext.Current. A FakeHttpContext shares the same values and, through a
 * wrapper, the same session. Attach hands that context to a controller, so its session changes are
 * visible to code reading HttpContext.Current. Passing an earlier instance's Session to a new one
 * carries session state from one request to the next.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;

namespace ValviVik.Tests.WebBase
{
    /// <summary>
    /// One request of the site without a web server: HttpContext.Current with the user's session
    /// (what the web base's session helpers read) and, for the controller, a fake HttpContextBase
    /// over the same values, session and route.
    /// </summary>
    public class WebRequest
    {
        /// <summary>
        /// Once HttpContext.Current is set, Mono reads configuration (and forms authentication
        /// its paths) through the web application of the domain: the test domain is given the
        /// application's paths that a web host gives it, the site's root at the test's folder.
        /// </summary>
        static WebRequest()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            // The check makes the setup run once per domain; a domain that already has .appVPath
            // keeps its own paths.
            if (domain.GetData(".appVPath") == null)
            {
                domain.SetData(".appVPath", "/");
                // Any trailing slash is trimmed and exactly one is added, so the physical root
                // always ends in '/'.
                domain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/");
                domain.SetData(".appId", "ValviVik.Tests");
                domain.SetData(".hostingVirtualPath", "/");
                // The install directory is the folder of the core library assembly, found through
                // typeof(object).
                domain.SetData(".hostingInstallDir", Path.GetDirectoryName(typeof(object).Assembly.Location));
            }
        }

        /// <summary>
        /// values and session may be null, and then an empty collection and a new session take
        /// their place. Each construction replaces HttpContext.Current for the running thread, so
        /// static session helpers see the latest instance.
        /// </summary>
        public WebRequest(string controller, string action, string httpMethod, NameValueCollection values, HttpSessionStateContainer session = null)
        {
            Values = values ?? new NameValueCollection();
            Session = session ?? NewSession();
            RouteData = new RouteData();
            RouteData.Values["controller"] = controller;
            RouteData.Values["action"] = action;

            var request = new System.Web.HttpRequest(string.Empty, "http://127.0.0.1/" + controller + "/" + action, ToQuery(Values));
            Current = new HttpContext(request, new HttpResponse(new StringWriter()));
            // The session is attached before HttpContext.Current is set, so the first reader
            // through Current already finds it.
            SessionStateUtility.AddHttpSessionStateToContext(Current, Session);
            // The real request gets the same RouteData as the fake context, so route values agree
            // on both paths.
            request.RequestContext = new RequestContext(new HttpContextWrapper(Current), RouteData);
            HttpContext.Current = Current;

            // The fake context wraps Current.Session rather than the container, so both contexts
            // read and write one session.
            Base = new FakeHttpContext(httpMethod, Values, new HttpSessionStateWrapper(Current.Session));
        }

        public NameValueCollection Values { get; private set; }
        public HttpSessionStateContainer Session { get; private set; }
        public RouteData RouteData { get; private set; }
        public HttpContext Current { get; private set; }
        public FakeHttpContext Base { get; private set; }

        /// <summary>
        /// Each call makes an in-process, cookie-based session with a fresh GUID id and a 20-minute
        /// timeout. The session is marked as new and is not read-only.
        /// </summary>
        public static HttpSessionStateContainer NewSession()
        {
            return new HttpSessionStateContainer(Guid.NewGuid().ToString(), new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
        }

        /// <summary>The controller, answering this request.</summary>
        public T Attach<T>(T controller) where T : ControllerBase
        {
            // The controller gets the fake HttpContextBase, not a wrapper of Current, so its
            // Request is the FakeRequest with the chosen HTTP method. The route data is the one
            // shared with the real request. The same controller is returned for chaining.
            controller.ControllerContext = new ControllerContext(new RequestContext(Base, RouteData), controller);
            return controller;
        }

        static string ToQuery(NameValueCollection values)
        {
            var parts = new System.Collections.Generic.List<string>();
            // Keys and values are URL-encoded separately. For a key with several values, the
            // indexer joins them with commas before encoding. An empty collection gives an empty
            // string.
            foreach (string key in values)
                parts.Add(HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(values[key]));
            return string.Join("&", parts);
        }
    }

    /// <summary>
    /// HttpContextBase for MVC code that overrides only request, response, session, items and user.
    /// Each context gets a new items table, and User starts null.
    /// </summary>
    public class FakeHttpContext : HttpContextBase
    {
        readonly FakeRequest request;
        readonly FakeResponse response = new FakeResponse();
        readonly HttpSessionStateBase session;
        readonly System.Collections.IDictionary items = new System.Collections.Hashtable();

        public FakeHttpContext(string httpMethod, NameValueCollection values, HttpSessionStateBase session)
        {
            request = new FakeRequest(httpMethod, values);
            this.session = session;
        }

        public override HttpRequestBase Request { get { return request; } }
        public override HttpResponseBase Response { get { return response; } }
        public override HttpSessionStateBase Session { get { return session; } }
        public override System.Collections.IDictionary Items { get { return items; } }
        public override IPrincipal User { get; set; }
    }

    /// <summary>
    /// A request view over one values collection. Params and the indexer always read it, while the
    /// HTTP method decides whether it shows as Form or as QueryString.
    /// </summary>
    public class FakeRequest : HttpRequestBase
    {
        readonly string httpMethod;
        readonly NameValueCollection values;
        readonly HttpCookieCollection cookies = new HttpCookieCollection();

        public FakeRequest(string httpMethod, NameValueCollection values)
        {
            this.httpMethod = httpMethod;
            this.values = values;
        }

        public override string HttpMethod { get { return httpMethod; } }
        public override string this[string key] { get { return values[key]; } }
        public override NameValueCollection Params { get { return values; } }
        /// <summary>
        /// Only an exact "POST" counts. "post" or "PUT" put the values in QueryString and leave
        /// Form empty, as a new collection on each read.
        /// </summary>
        public override NameValueCollection Form { get { return httpMethod == "POST" ? values : new NameValueCollection(); } }
        public override NameValueCollection QueryString { get { return httpMethod == "POST" ? new NameValueCollection() : values; } }
        public override NameValueCollection Headers { get { return new NameValueCollection(); } }
        public override HttpCookieCollection Cookies { get { return cookies; } }
        /// <summary>
        /// Always unauthenticated. Headers is a new empty collection on each read, so nothing added
        /// to it is kept.
        /// </summary>
        public override bool IsAuthenticated { get { return false; } }
    }

    /// <summary>
    /// Only Cookies is overridden. The collection lives as long as the response, so cookies set by
    /// a controller can be read back from Base.Response.
    /// </summary>
    public class FakeResponse : HttpResponseBase
    {
        readonly HttpCookieCollection cookies = new HttpCookieCollection();
        public override HttpCookieCollection Cookies { get { return cookies; } }
    }
}
