// Stand-in for DevExpress.Web's control base (ASPxWebControl and its client-side plumbing).
// It renders the control's own child controls and a plain client-object script; no DevExpress
// client library exists here, so script and style registration records nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.Internal;

namespace DevExpress.Web {
    public static class SRCategories {
        public const string Behavior = "Behavior";
        public const string ClientSide = "Client-Side";
        public const string Appearance = "Appearance";
        public const string Data = "Data";
    }

    public delegate void CustomJSPropertiesEventHandler(object sender, CustomJSPropertiesEventArgs e);
    public class CustomJSPropertiesEventArgs : EventArgs {
        public CustomJSPropertiesEventArgs(Dictionary<string, object> properties) { Properties = properties; }
        public Dictionary<string, object> Properties { get; private set; }
    }
    public delegate void CustomDataCallbackEventHandler(object sender, CustomDataCallbackEventArgs e);
    public class CustomDataCallbackEventArgs : EventArgs {
        public CustomDataCallbackEventArgs(string parameter) { Parameter = parameter; }
        public string Parameter { get; private set; }
        public object Result { get; set; }
    }

    public abstract class ASPxWebControl : WebControl, IPostBackEventHandler, ICallbackEventHandler {
        protected static readonly object EventCustomJsProperties = new object();
        protected static readonly object EventCustomDataCallback = new object();
        [ThreadStatic] static Exception handlerError;
        ClientSideEventsBase clientSideEvents;
        Dictionary<string, object> jsProperties;

        /// <summary>The last callback error text, handed to the client.</summary>
        public static string CallbackErrorMessageInternal { get; set; }
        public static event EventHandler CallbackError;
        public static void AddErrorForHandler(Exception e) { handlerError = e; }
        public static void ClearErrorForHandler() { handlerError = null; }
        public static Exception GetErrorForHandler() { return handlerError; }
        public static string OnCallbackExceptionInternal(Exception e) {
            Exception inner = e;
            while(inner.InnerException != null) inner = inner.InnerException;
            return inner.Message;
        }
        public static void RaiseCallbackErrorInternal(object sender) {
            var handler = CallbackError;
            if(handler != null) handler(sender, EventArgs.Empty);
        }

        protected HttpRequest Request { get { return Page != null ? Page.Request : HttpContext.Current.Request; } }

        protected string GetStringProperty(string name, string defaultValue) { return (string)ViewState[name] ?? defaultValue; }
        protected void SetStringProperty(string name, string defaultValue, string value) { SetProperty(name, defaultValue, value); }
        protected bool GetBoolProperty(string name, bool defaultValue) { object v = ViewState[name]; return v != null ? (bool)v : defaultValue; }
        protected void SetBoolProperty(string name, bool defaultValue, bool value) { SetProperty(name, defaultValue, value); }
        protected object GetEnumProperty(string name, object defaultValue) { return ViewState[name] ?? defaultValue; }
        protected void SetEnumProperty(string name, object defaultValue, object value) { SetProperty(name, defaultValue, value); }
        /// <summary>A value equal to its default is not kept, so the default stands.</summary>
        void SetProperty(string name, object defaultValue, object value) {
            if(Equals(value, defaultValue)) ViewState.Remove(name);
            else ViewState[name] = value;
        }

        public bool EncodeHtml {
            get { return GetBoolProperty("EncodeHtml", true); }
            set { SetBoolProperty("EncodeHtml", true, value); }
        }
        protected string ClientInstanceNameInternal {
            get { return GetStringProperty("ClientInstanceName", string.Empty); }
            set { SetStringProperty("ClientInstanceName", string.Empty, value); }
        }
        protected Dictionary<string, object> JSPropertiesInternal {
            get { return jsProperties ?? (jsProperties = new Dictionary<string, object>()); }
        }
        protected ClientSideEventsBase ClientSideEventsInternal {
            get { return clientSideEvents ?? (clientSideEvents = CreateClientSideEvents()); }
        }
        protected virtual ClientSideEventsBase CreateClientSideEvents() { return new ClientSideEvents(); }

        protected virtual string GetClientObjectClassName() { return "ASPxClientControl"; }
        protected virtual void GetCreateClientObjectProperties(IDictionary properties) { }
        protected virtual void CreateControlHierarchy() { }
        protected virtual void PrepareControlHierarchy() { }
        protected virtual void RegisterIncludeScripts() { }
        protected virtual void RegisterDefaultRenderCssFile() { }
        protected virtual bool HasRootTag() { return false; }
        protected virtual bool HasFunctionalityScripts() { return false; }
        protected virtual void RaisePostBackEvent(string eventArgument) { }
        protected virtual void RaiseCallbackEvent(string eventArgument) { }
        protected virtual object GetCallbackResult() { return null; }
        protected virtual string GetStartupScript() { return string.Empty; }
        protected internal virtual bool IsCallBacksEnabled() { return false; }
        protected virtual Type GetLicenseType() { return GetType(); }
        /// <summary>
        /// This is always false in this stub. In DevExpress it is true while the control renders
        /// through the MVC extensions.
        /// </summary>
        protected bool IsMvcRender() { return false; }
        /// <summary>
        /// These registrations do nothing in this stub. DevExpress's versions can add the named
        /// script library or resource to the page.
        /// </summary>
        protected void RegisterIncludeScript(Type type, string resourceName) { }
        protected void RegisterJQueryScript(Page page) { }
        protected void RegisterJQueryUIScript(Page page) { }
        protected void RegisterKnockoutScript(Page page) { }
        protected void RegisterJQueryUICss(Page page) { }
        /// <summary>Style and script-block registration; the stand-in ships no client resources.</summary>
        protected static class ResourceManager {
            /// <summary>
            /// This adds no stylesheet here. DevExpress registers a link to the embedded CSS
            /// resource.
            /// </summary>
            public static void RegisterCssResource(Page page, Type type, string resourceName) { }
            public static void RegisterScriptBlock(Page page, string key, string script) {
                if(page != null) page.ClientScript.RegisterStartupScript(typeof(ASPxWebControl), key, script);
            }
        }

        protected override void CreateChildControls() {
            Controls.Clear();
            CreateControlHierarchy();
        }
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            RegisterIncludeScripts();
            RegisterDefaultRenderCssFile();
        }
        protected override void Render(HtmlTextWriter writer) {
            EnsureChildControls();
            PrepareControlHierarchy();
            base.Render(writer);
            if(!HasFunctionalityScripts()) return;
            var properties = new Hashtable();
            GetCreateClientObjectProperties(properties);
            foreach(var p in JSPropertiesInternal) properties[p.Key] = p.Value;
            var script = new StringBuilder();
            script.AppendFormat("var {0} = new {1}('{2}', {3});", string.IsNullOrEmpty(ClientInstanceNameInternal) ? ClientID : ClientInstanceNameInternal,
                GetClientObjectClassName(), ClientID, HtmlConvertor.ToJSON(properties));
            script.Append(GetStartupScript());
            writer.Write("<script type=\"text/javascript\">" + script + "</script>");
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument) { RaisePostBackEvent(eventArgument); }
        void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument) { RaiseCallbackEvent(eventArgument); }
        string ICallbackEventHandler.GetCallbackResult() { object r = GetCallbackResult(); return r == null ? null : r.ToString(); }
    }

    public abstract class ASPxDataWebControlBase : ASPxWebControl {
        public object DataSource { get; set; }
    }

    /// <summary>Client-side event handlers, kept as script text under their event name.</summary>
    public abstract class ClientSideEventsBase {
        readonly Dictionary<string, string> handlers = new Dictionary<string, string>();
        protected string GetEventHandler(string eventName) {
            string handler;
            return handlers.TryGetValue(eventName, out handler) ? handler : string.Empty;
        }
        protected void SetEventHandler(string eventName, string value) { handlers[eventName] = value; }
        protected virtual void AddEventNames(List<string> names) { }
        /// <summary>The event names known to the client, each with its handler (empty when none is set).</summary>
        public Dictionary<string, string> GetEventHandlers() {
            var names = new List<string>();
            AddEventNames(names);
            var result = new Dictionary<string, string>();
            foreach(string name in names) result[name] = GetEventHandler(name);
            return result;
        }
    }
    public class ClientSideEvents : ClientSideEventsBase {
        public string Init { get { return GetEventHandler("Init"); } set { SetEventHandler("Init", value); } }
        protected override void AddEventNames(List<string> names) { names.Add("Init"); }
    }
    public class CallbackClientSideEventsBase : ClientSideEventsBase {
        public string BeginCallback { get { return GetEventHandler("BeginCallback"); } set { SetEventHandler("BeginCallback", value); } }
        public string EndCallback { get { return GetEventHandler("EndCallback"); } set { SetEventHandler("EndCallback", value); } }
        public string CallbackError { get { return GetEventHandler("CallbackError"); } set { SetEventHandler("CallbackError", value); } }
        public string CustomDataCallback { get { return GetEventHandler("CustomDataCallback"); } set { SetEventHandler("CustomDataCallback", value); } }
        protected override void AddEventNames(List<string> names) {
            names.Add("Init");
            names.Add("BeginCallback");
            names.Add("EndCallback");
            names.Add("CallbackError");
            names.Add("CustomDataCallback");
        }
    }

    public enum RequestEvent { None, BeginRequest, PostAuthorizeRequest }
    public interface IHttpModuleSubscriber {
        bool RequestRecipient(HttpRequest request, RequestEvent requestEvent);
        void ProcessRequest();
    }
    public interface IHttpHandlerSubscriber {
        bool RequestRecipient(HttpRequest request);
        void ProcessRequest(HttpContext context);
        System.Web.SessionState.SessionStateBehavior SessionStateBehavior { get; }
    }

    /// <summary>
    /// The HTTP module that hands requests to the subscribed DevExpress request handlers (for
    /// example the dashboard's DXDD.axd): module subscribers answer in BeginRequest, handler
    /// subscribers get the request as its handler.
    /// </summary>
    public class ASPxHttpHandlerModule : IHttpModule {
        static readonly List<IHttpModuleSubscriber> moduleSubscribers = new List<IHttpModuleSubscriber>();
        static readonly List<IHttpHandlerSubscriber> handlerSubscribers = new List<IHttpHandlerSubscriber>();
        public static void Subscribe(IHttpModuleSubscriber subscriber) { Subscribe(subscriber, false); }
        public static void Subscribe(IHttpModuleSubscriber subscriber, bool first) {
            lock(moduleSubscribers) {
                if(first) moduleSubscribers.Insert(0, subscriber); else moduleSubscribers.Add(subscriber);
            }
        }
        public static void Subscribe(IHttpHandlerSubscriber subscriber) {
            lock(handlerSubscribers) handlerSubscribers.Add(subscriber);
        }
        public void Init(HttpApplication app) {
            app.BeginRequest += (s, e) => {
                HttpContext context = HttpContext.Current;
                IHttpModuleSubscriber module;
                lock(moduleSubscribers) module = moduleSubscribers.Find(m => m.RequestRecipient(context.Request, RequestEvent.None));
                if(module != null) {
                    module.ProcessRequest();
                    app.CompleteRequest();
                    return;
                }
                IHttpHandlerSubscriber handler;
                lock(handlerSubscribers) handler = handlerSubscribers.Find(h => h.RequestRecipient(context.Request));
                if(handler != null) context.RemapHandler(new SubscriberHandler(handler));
            };
        }
        public void Dispose() { }
        class SubscriberHandler : IHttpHandler {
            readonly IHttpHandlerSubscriber subscriber;
            public SubscriberHandler(IHttpHandlerSubscriber subscriber) { this.subscriber = subscriber; }
            public bool IsReusable { get { return false; } }
            public void ProcessRequest(HttpContext context) { subscriber.ProcessRequest(context); }
        }
    }
}

namespace DevExpress.Web {
    // Design-time attributes of DevExpress's web controls (the property grid's auto-format and toolbox).
    [AttributeUsage(AttributeTargets.Property)] public class AutoFormatDisableAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AutoFormatEnableAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public class AutoFormatUrlPropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class DXWebToolboxItemAttribute : Attribute {
        public DXWebToolboxItemAttribute(bool visible) { Visible = visible; }
        public bool Visible { get; private set; }
    }
}
