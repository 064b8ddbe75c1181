// Stand-in for DevExpress.DashboardWeb.Mvc: the dashboard viewer's source model and its export.
// The stand-in has no dashboard renderer, so the export hands out the dashboard's XML.
using System.IO;
using System.Text;
using System.Web.Mvc;

namespace DevExpress.DashboardWeb.Mvc {
    /// <summary>Which dashboard a viewer shows and where its XML comes from (the loading handler).</summary>
    public class DashboardSourceModel {
        public string DashboardId { get; set; }
        public DashboardLoadingEventHandler DashboardLoading { get; set; }
        /// <summary>The dashboard's XML as the loading handler supplies it, or null when it supplies none.</summary>
        public string LoadDashboardXml() {
            var args = new DashboardLoadingEventArgs(DashboardId);
            if(DashboardLoading != null) DashboardLoading(this, args);
            return args.DashboardXml;
        }
    }

    public static class DashboardViewerExtension {
        public static FileStreamResult Export(string name, DashboardSourceModel model) {
            string xml = model.LoadDashboardXml();
            if(xml == null) throw new FileNotFoundException(string.Format("The dashboard \"{0}\" is not found.", model.DashboardId));
            return new FileStreamResult(new MemoryStream(Encoding.UTF8.GetBytes(xml)), "application/xml") { FileDownloadName = name + ".xml" };
        }
    }
}
