/*
 * Data-portal client proxy for the CSLA web-services channel that routes calls through the system
 * default web proxy.
 */
using Csla.DataPortalClient;
using Csla.WebServiceHost;
using System.Web.Services.Protocols;
using Csla.Core.FieldManager;

namespace Csla.WORMapper.DataPortalClient
{
    public class DefaultWebProxyWebServicesProxy : WebServicesProxy
    {
        /// <summary>
        /// Return a reference to the WebServicePortal in the remote server.
        /// </summary>
        /// <returns>A WebServicePortal instance.</returns>
        protected override WebServicePortal GetPortal()
        {

            WebServicePortal portal = base.GetPortal();
            // When no default proxy is configured, the base portal is returned unchanged;
            // otherwise the proxy authenticates with the current process's default network
            // credentials.
            if (System.Net.WebRequest.DefaultWebProxy != null)
            {
                portal.Proxy = System.Net.WebRequest.DefaultWebProxy;
                portal.Proxy.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
            }

            return portal;
        }
    }
}
