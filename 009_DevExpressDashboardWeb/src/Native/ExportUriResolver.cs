/*
 * Resolves a URI string through UrlResolver and returns it as text, or null when no Uri is
 * created.
 */
using System;
using DevExpress.DashboardCommon.Service;
using DevExpress.Utils;

namespace DevExpress.DashboardWeb.Native
{
    public class ExportUriResolver : IExportUriResolver
    {
        public string ResolveUri(string uriString)
        {
            Uri uri = UrlResolver.CreateUri(uriString, String.Empty, UrlResolver.Instance);
            return (uri != null) ? uri.ToString() : null;
        }
    }
}
