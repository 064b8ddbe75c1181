/*
 * Loads the report file named by the "Report" session value during page init, points the viewer at
 * that path, and when "UsePdf" is set in session also writes the report into the response as a
 * PDF. The locally loaded document is closed and disposed once the viewer is configured.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.Web;

namespace AdvantageWeb.Reports
{
    public class ViewReport : System.Web.UI.Page
    {
        private ReportDocument oRpt;

        protected HtmlForm form1;

        protected CrystalReportViewer CrystalReportViewer1;

        protected void Page_Load(object sender, System.EventArgs e)
        {

        }

        protected void Page_Init(object sender, System.EventArgs e)
        {
            LoadReport();
        }

        private void LoadReport()
        {
            oRpt = new ReportDocument();

            string reportPath = Session["Report"] as string;

            if (!string.IsNullOrEmpty(reportPath))
            {
                try
                {
                    oRpt.Load(reportPath);

                    // The viewer gets the path string, not oRpt, so it opens its own copy and is
                    // unaffected by the Close and Dispose in finally.
                    CrystalReportViewer1.ReportSource = reportPath;

                    if (Session["UsePdf"] != null)
                        oRpt.ExportToHttpResponse(ExportFormatType.PortableDocFormat, Response, false, "Report");

                    CrystalReportViewer1.DataBind();
                    CrystalReportViewer1.ToolbarStyle.BackColor = System.Drawing.SystemColors.Control;
                }
                finally
                {
                    oRpt.Close();
                    oRpt.Dispose();
                }
            }
            else
            {
                // A missing or empty session path stops the page with an exception.
                throw new Exception("Report path is null");
            }
        }



    }
}
