// Stand-in for Crystal Reports' web report viewer (CrystalDecisions.Web): a plain web control that
// renders the report's rows as an HTML table under a toolbar strip. It does not lay out report pages.
using System.Web.UI;
using System.Web.UI.WebControls;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Web
{
    public class CrystalReportViewer : WebControl
    {
        public CrystalReportViewer() : base(HtmlTextWriterTag.Div) { }

        /// <summary>A ReportDocument, or the path of a report file to load.</summary>
        public object ReportSource { get; set; }

        public Style ToolbarStyle { get; } = new Style();

        protected override void RenderContents(HtmlTextWriter writer)
        {
            ReportDocument report = ReportDocument.FromSource(ReportSource);
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, System.Drawing.ColorTranslator.ToHtml(ToolbarStyle.BackColor));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.WriteEncodedText(report == null ? "" : report.Title);
            writer.RenderEndTag();
            if (report != null)
                writer.Write(ReportWriter.HtmlTable(report.Doc));
        }
    }
}
