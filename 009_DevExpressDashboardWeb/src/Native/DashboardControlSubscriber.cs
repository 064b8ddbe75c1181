/*
 * Routes dashboard requests to a shared RequestManager from either an HTTP module or an HTTP
 * handler. A request qualifies only as a GET or POST whose path ends with DXDD.axd, compared
 * without regard to case. The module variant reads HttpContext.Current itself and also requires
 * that no request event is set. The handler variant takes its session-state behavior from
 * DashboardBootstrapper.
 */
using System;
using System.Web;
using System.Web.SessionState;
using DevExpress.Utils;
using DevExpress.Web;

namespace DevExpress.DashboardWeb.Native {
    public class DashboardControlSubscriberBase {
        private readonly RequestManager requestManager;
        public DashboardControlSubscriberBase(RequestManager requestManager) {
            this.requestManager = requestManager;
        }
        public void ProcessRequest(HttpContext context) {
            requestManager.ProcessRequest(context);
        }
        public bool RequestRecipient(HttpRequest request) {
            // For example, a POST to /app/dxdd.AXD matches, but a PUT to that path or a GET to
            // /app/page.aspx does not.
            return (request.HttpMethod == "GET" || request.HttpMethod == "POST")
                && request.Path.EndsWith("DXDD.axd", StringComparison.OrdinalIgnoreCase);
        }
    }
    public class DashboardControlModuleSubscriber : DashboardControlSubscriberBase, IHttpModuleSubscriber {
        public DashboardControlModuleSubscriber(RequestManager requestManager) : base(requestManager) { }
        public void ProcessRequest() {
            HttpContext context = HttpContext.Current;
            ProcessRequest(context);
        }
        public bool RequestRecipient(HttpRequest request, RequestEvent requestEvent) {
            return requestEvent == RequestEvent.None && RequestRecipient(request);
        }
    }
    public class DashboardControlHandlerSubscriber : DashboardControlSubscriberBase, IHttpHandlerSubscriber {
        public SessionStateBehavior SessionStateBehavior {
            get { return DashboardBootstrapper.SessionState; }
        }
        public DashboardControlHandlerSubscriber(RequestManager requestManager) : base(requestManager) { }
    }
}
