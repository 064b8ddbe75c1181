// Stand-in for Stimulsoft Reports' web viewer and designer (Stimulsoft.Report.Mvc: StiMvcViewer,
// StiMvcDesigner; Stimulsoft.Report.Web: the report kept between a viewer's requests). Not served by
// any registry here. A viewer answers with a plain HTML page of the report's rendered rows as a table
// (no toolbar, no client script); the report stays in the session, one per controller, for the
// viewer's later requests (events, printing, interaction, export).
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Stimulsoft.Report.Export;
using Stimulsoft.Report.Web;

namespace Stimulsoft.Report.Web
{
    public static class StiReportCache
    {
        public const string DesignerKey = "Stimulsoft.Designer";

        /// <summary>The key of the viewer that the current request's controller serves.</summary>
        public static string ViewerKey(HttpContextBase context)
        {
            return "Stimulsoft.Viewer:" + context.Request.RequestContext.RouteData.Values["controller"];
        }

        public static void Put(HttpContextBase context, string key, StiReport report) { context.Session[key] = report; }

        public static StiReport Get(HttpContextBase context, string key) { return context.Session[key] as StiReport; }
    }
}

namespace Stimulsoft.Report.Mvc
{
    public static class StiMvcViewer
    {
        /// <summary>Renders the report, keeps it for the viewer's later requests and shows its rows.</summary>
        public static ActionResult GetReportSnapshotResult(HttpContextBase context, StiReport report)
        {
            if (report == null)
                throw new ArgumentNullException("report");
            report.Render();
            StiReportCache.Put(context, StiReportCache.ViewerKey(context), report);
            return Page(report, false);
        }

        public static ActionResult ViewerEventResult(HttpContextBase context)
        {
            StiReport report = StiReportCache.Get(context, StiReportCache.ViewerKey(context));
            return report == null ? (ActionResult)new HttpNotFoundResult("No report is open in this viewer.") : Page(report, false);
        }

        /// <summary>The rows on a page that opens the browser's print dialog.</summary>
        public static ActionResult PrintReportResult(HttpContextBase context)
        {
            StiReport report = StiReportCache.Get(context, StiReportCache.ViewerKey(context));
            return report == null ? (ActionResult)new HttpNotFoundResult("No report is open in this viewer.") : Page(report, true);
        }

        /// <summary>Renders the kept report again (its data may have changed) and shows its rows.</summary>
        public static ActionResult InteractionResult(HttpContextBase context)
        {
            StiReport report = StiReportCache.Get(context, StiReportCache.ViewerKey(context));
            if (report == null)
                return new HttpNotFoundResult("No report is open in this viewer.");
            report.Render();
            return Page(report, false);
        }

        /// <summary>The kept report as a file in the format the request names ("exportFormat", default PDF).</summary>
        public static FileResult ExportReportResult(HttpContextBase context)
        {
            return Export(context, StiReportCache.ViewerKey(context));
        }

        internal static FileResult Export(HttpContextBase context, string key)
        {
            StiReport report = StiReportCache.Get(context, key);
            if (report == null)
                throw new HttpException(404, "No report is open in this viewer.");
            StiExportFormat format;
            if (!Enum.TryParse(context.Request["exportFormat"] ?? context.Request["format"] ?? "Pdf", true, out format))
                throw new HttpException(400, "Unknown export format.");
            MemoryStream ms = new MemoryStream();
            report.ExportDocument(format, ms);
            return new FileContentResult(ms.ToArray(), StiExportService.ContentType(format)) { FileDownloadName = report.Title + StiExportService.Extension(format) };
        }

        internal static ActionResult Page(StiReport report, bool print)
        {
            string html = StiExportService.Html(report);
            if (print)
                html = html.Replace("</body>", "<script>window.print();</script></body>");
            return new ContentResult { Content = html, ContentType = "text/html", ContentEncoding = Encoding.UTF8 };
        }
    }

    public static class StiMvcDesigner
    {
        /// <summary>The designer's report as a file, as StiMvcViewer.ExportReportResult.</summary>
        public static FileResult ExportReportResult(HttpRequestBase request)
        {
            return StiMvcViewer.Export(request.RequestContext.HttpContext, StiReportCache.DesignerKey);
        }

        /// <summary>The file name of the localization the request asks for ("localization", default en.xml).</summary>
        public static string GetLocalizationName(HttpRequestBase request)
        {
            string name = Path.GetFileName(request["localization"] ?? "");
            if (name.Length == 0)
                name = "en";
            return Path.HasExtension(name) ? name : name + ".xml";
        }

        public static ActionResult GetLocalizationResult(string path)
        {
            return File.Exists(path) ? (ActionResult)new FilePathResult(path, "text/xml") : new HttpNotFoundResult("No localization file " + Path.GetFileName(path) + ".");
        }
    }
}
