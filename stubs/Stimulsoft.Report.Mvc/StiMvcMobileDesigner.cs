// Stand-in for Stimulsoft Reports' web designer (Stimulsoft.Report.MvcMobile: StiMvcMobileDesigner,
// StiActionResult). Not served by any registry here. There is no designer page: the designer's report
// is kept in the session; its template goes out, and comes back, as the stand-in's report file
// (see StiReport.cs), posted as a file or as an XML request body; a snapshot is the viewer's table.
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report.Web;

namespace Stimulsoft.Report.MvcMobile
{
    /// <summary>Text that answers a designer request: JSON, or HTML where html is true.</summary>
    public class StiActionResult : ActionResult
    {
        private readonly string data;
        private readonly bool html;

        public StiActionResult(string data, bool html)
        {
            this.data = data;
            this.html = html;
        }

        public override void ExecuteResult(ControllerContext context)
        {
            HttpResponseBase response = context.HttpContext.Response;
            response.ContentType = html ? "text/html" : "application/json";
            response.ContentEncoding = Encoding.UTF8;
            response.Write(data);
        }
    }

    public static class StiMvcMobileDesigner
    {
        /// <summary>Opens the report in the designer: keeps it and answers with its template.</summary>
        public static ActionResult GetReportTemplateResult(HttpContextBase context, StiReport report)
        {
            StiReportCache.Put(context, StiReportCache.DesignerKey, report);
            return Template(report);
        }

        /// <summary>The report's dictionary comes with its template, so this answers as GetReportTemplateResult.</summary>
        public static ActionResult GetNewReportDataResult(HttpContextBase context, StiReport report)
        {
            return GetReportTemplateResult(context, report);
        }

        /// <summary>Opens the posted report file in the designer, with the data given registered.</summary>
        public static ActionResult OpenReportTemplateResult(HttpContextBase context, DataSet data)
        {
            Stream posted = Posted(context);
            if (posted == null)
                return new HttpStatusCodeResult(400, "No report file was posted.");
            StiReport report = new StiReport();
            report.Load(posted);
            report.RegData("Data", data);
            return GetReportTemplateResult(context, report);
        }

        public static ActionResult DesignerEventResult(HttpContextBase context)
        {
            StiReport report = StiReportCache.Get(context, StiReportCache.DesignerKey);
            return report == null ? (ActionResult)new HttpNotFoundResult("No report is open in the designer.") : Template(report);
        }

        /// <summary>The report the designer posted (it replaces the kept one, keeping its file), else the kept one.</summary>
        public static StiReport GetReportObject(HttpContextBase context)
        {
            StiReport kept = StiReportCache.Get(context, StiReportCache.DesignerKey);
            Stream posted = Posted(context);
            if (posted == null)
                return kept;
            StiReport report = new StiReport();
            report.Load(posted);
            if (kept != null)
                report.ReportFile = kept.ReportFile;
            StiReportCache.Put(context, StiReportCache.DesignerKey, report);
            return report;
        }

        public static ActionResult SaveReportTemplateResult(HttpContextBase context)
        {
            return new StiActionResult("{\"success\":true}", false);
        }

        public static ActionResult GetReportSnapshotResult(HttpContextBase context, StiReport report)
        {
            report.Render();
            return StiMvcViewer.Page(report, false);
        }

        private static ActionResult Template(StiReport report)
        {
            MemoryStream ms = new MemoryStream();
            report.Save(ms);
            return new ContentResult { Content = Encoding.UTF8.GetString(ms.ToArray()).TrimStart('\uFEFF'), ContentType = "application/xml", ContentEncoding = Encoding.UTF8 };
        }

        private static Stream Posted(HttpContextBase context)
        {
            HttpRequestBase request = context.Request;
            if (request.Files.Count > 0)
                return request.Files[0].InputStream;
            return request.ContentLength > 0 && (request.ContentType ?? "").Contains("xml") ? request.InputStream : null;
        }
    }
}
