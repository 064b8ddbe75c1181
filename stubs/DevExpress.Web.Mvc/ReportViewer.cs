// Stand-in for DevExpress.Web.Mvc's report viewer extension: a report exported as a PDF file.
using System.IO;
using System.Web.Mvc;
using DevExpress.XtraReports.UI;

namespace DevExpress.Web.Mvc {
    public static class ReportViewerExtension {
        /// <summary>The report as a PDF download named after the report.</summary>
        public static ActionResult ExportTo(XtraReport report) {
            MemoryStream stream = new MemoryStream();
            report.ExportToPdf(stream);
            stream.Position = 0;
            return new FileStreamResult(stream, "application/pdf") { FileDownloadName = (string.IsNullOrEmpty(report.DisplayName) ? report.GetType().Name : report.DisplayName) + ".pdf" };
        }
    }
}
