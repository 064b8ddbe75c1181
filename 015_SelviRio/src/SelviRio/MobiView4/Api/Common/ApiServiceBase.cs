/*
 * Provides a base SOAP client that can be pointed at a different host, port or scheme, given
 * network credentials, and told whether to keep connections alive. Host, port and scheme changes
 * all edit one cached UriBuilder and write the rebuilt address back to Url. Credentials are kept
 * in one NetworkCredential that is reassigned to Credentials after each change. Expect100Continue
 * and MaxServicePointIdleTime read and write ServicePointManager statics, so they affect the whole
 * process rather than this instance.
 */
namespace SelviRio.MobiView4.Api.Common {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Net;


    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ApiServiceBase : SoapHttpClientProtocol {
        
        private bool keepAlive=true;

        private NetworkCredential credential = new NetworkCredential();

        private UriBuilder uriBuilder;

        public bool KeepAlive {
            get { return keepAlive; }
            set { keepAlive = value; }
        }

        public bool Expect100Continue {
            get {
                return ServicePointManager.Expect100Continue;
            }
            set {
                ServicePointManager.Expect100Continue = value;
            }
        }

        public int MaxServicePointIdleTime {
            get {
                return ServicePointManager.MaxServicePointIdleTime;
            }
            set {
                ServicePointManager.MaxServicePointIdleTime = value;
            }
        }

        public ApiServiceBase() {
            this.CookieContainer = new System.Net.CookieContainer();
        }
        
        /// <summary>
        /// Built from Url on first access and then reused, so it reflects only changes made through
        /// SetHost, SetPort and SetSecured.
        /// </summary>
        protected UriBuilder UriBuilder {
            get {
                if (uriBuilder == null) {
                    uriBuilder = new UriBuilder(this.Url);
                }
                return uriBuilder;
            }
        }

        #region Override

        protected override System.Net.WebRequest GetWebRequest(Uri uri) {
            // The cast holds for http and https URLs; another scheme would make it throw.
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)base.GetWebRequest(uri);
            request.KeepAlive = keepAlive;
            return request;
        }

        protected override WebResponse GetWebResponse(WebRequest request) {
            System.Net.WebResponse response = base.GetWebResponse(request);
            return response;
        }

        protected override WebResponse GetWebResponse(WebRequest request, IAsyncResult result) {
            return base.GetWebResponse(request, result);
        }

        #endregion

        #region Methods

        /// <summary>
        /// For "server:8080", portIndex is 6, port 8080 is applied and the host becomes "server". A
        /// non-numeric suffix leaves the port unchanged but is still cut off, and a leading colon
        /// (index 0) is kept as part of the host.
        /// </summary>
        public void SetHost(string host) {
            int portIndex = host.IndexOf(':');
            if (portIndex > 0 && portIndex < host.Length) {
                string ns = host.Substring(portIndex + 1);
                int port;
                if (Int32.TryParse(ns, out port)) {
                    this.SetPort(port);
                }
                host = host.Substring(0, portIndex);
            }
            this.UriBuilder.Host = host;
            this.Url = UriBuilder.Uri.ToString();
        }

        public void SetPort(int port) {
            this.UriBuilder.Port = port;
            this.Url = UriBuilder.ToString();
        }

        public void SetSecured(bool isSecured) {
            this.UriBuilder.Scheme = isSecured ? "https" : "http";
            this.Url = UriBuilder.ToString();
        }

        #endregion

        #region Credentials

        /// <summary>
        /// Replaces the credential object, so later User and Password edits change this new
        /// instance.
        /// </summary>
        public void SetCredential(string user, string password) {
            this.credential = new NetworkCredential(user, password);
            this.Credentials = this.credential;
        }

        public string User {
            get { return this.credential.UserName; }
            // Reassigning Credentials makes the protocol use the updated credential.
            set {
                this.credential.UserName = value;
                this.Credentials = credential;
            }
        }

        public string Password {
            get { return this.credential.Password; }
            set {
                this.credential.Password = value;
                this.Credentials = this.credential;
            }
        }

        #endregion
    }
}
