/*
 * Runs a browser report designer around Stimulsoft reports, keeping the report being edited in
 * session state under "StiReport". A new report starts at the NewReport form post, which stores a
 * data definition under "RDD" and redirects to CreateReport; that action builds the starting
 * layout and data source, then hands off to the designer view. The designer's callbacks read the
 * session report, attach the "Base" database connection, and answer through the Stimulsoft
 * designer helpers. Saving writes an .mrt file into the custom report folder and, for a first
 * save, records the report in the reports table.
 */
using System;
using System.Data;
using Csla.WORMapper;
using System.IO;
using System.Web.Mvc;
using ValviVik.CribMaster.BOL.Managers.ReportDesigner;
using ValviVik.CribMaster.BOL.Ranger;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Export;
using ReportDesignModel = CMWeb.Areas.Reports.Models.ReportDesignModel;


namespace CMWeb.Areas.Reports.Controllers
{
  public class ReportDesignerController : BaseController
  {
    public ActionResult ReportDesigner()
    {
      return View();
    }

    public ActionResult EditReport(int id)
    {
      // The loaded report goes into session so that the later template callbacks hand this report
      // to the designer.
      Session["StiReport"] = Utils.LoadReport(id);
      return View("ReportDesigner");
    }
    public ActionResult CreateReport()
    {
      var report = new StiReport();
      var reportName = HttpContext.Request.Params["reportName"];
      var section = HttpContext.Request.Params["reportSection"];

      // When no name is passed, a unique name such as "NewReport-" followed by a new GUID is used,
      // and this value also becomes the title text below.
      var ReportName = reportName == null ? string.Format("NewReport-{0}", Guid.NewGuid()) : reportName;

      report.Dictionary.Variables.Add("Internal", "ReportName", ReportName);
      // ReportSectionID is read back as an integer when the report is first saved; a missing
      // section is stored as the string "None".
      report.Dictionary.Variables.Add("Internal", "ReportSectionID", section == null ? "None" : section);
      report.Dictionary.Variables.Add("CribMaster Formulas", "CMHeader", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "CMFooter", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "Address1", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "Address2", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "Address3", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "Phone", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "Fax", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "DatabaseToday", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "DatabaseTime", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "DatabaseNow", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "CountryCode", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "ItemDescription", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "CompanyName", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "PhoneNumber", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "FaxNumber", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "Title", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "SalesTaxRate", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "BarCodeCode", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "RangeLabel", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "GroupTitle", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "GroupTitle2", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "GroupTitle3", string.Empty);
      report.Dictionary.Variables.Add("CribMaster Formulas", "GroupTitle4", string.Empty);
      // Sections 18, 19 and 20 get a single-band label layout; any other section, or none, gets
      // title, header, data and footer bands. For example, the BinLabels template posts section
      // 18, so it takes the label branch.
      var isLabel = section == "18" || section == "19" || section =="20";
      var page = report.Pages[0];
      var dataBand = new StiDataBand {Name = "DataBand"};
      if (isLabel)
      {
        page.Margins.Bottom = 0;
        page.Margins.Left = 0;
        page.Margins.Right = 0;
        page.Margins.Top = 0;
        page.Width = 3;
        page.Height = 1;
        dataBand.Height = 1;
        dataBand.Width = 3;
        page.Components.Add(dataBand);
      }
      else
      {
        var titlePageBand = new StiHeaderBand { Height = 0.4, Name = "TitleBand" };
        page.Components.Add(titlePageBand);

        var headPageBand = new StiHeaderBand { Height = 0.3, Name = "HeaderBand" };
        page.Components.Add(headPageBand);

        dataBand.Height = 0.3;
        page.Components.Add(dataBand);

        var footerPageBand = new StiFooterBand { Height = 0.3, Name = "FooterBand" };
        page.Components.Add(footerPageBand);

        var titleText = new StiText { Name = "ReportTitleLabel", Text = ReportName, Left = 0, Top = .1, Width = 7.7, Height = .3, HorAlignment = Stimulsoft.Base.Drawing.StiTextHorAlignment.Center, VertAlignment = Stimulsoft.Base.Drawing.StiVertAlignment.Center, Font = new System.Drawing.Font("Arial", 14, System.Drawing.FontStyle.Bold) };
        titlePageBand.Components.Add(titleText);
      }
      // A pending data definition from the NewReport post becomes the report's SQL data source.
      if (Session["RDD"] != null)
      {

        var rdd = Session["RDD"] as ReportDataDefinition;
        // The appended {SelectionFormula} is filled from the variable added next; its default
        // "1=1" keeps every row until the formula is changed.
        var sql = rdd.GetReportSQL() + " WHERE {SelectionFormula}";
        report.Dictionary.Variables.Add("Internal", "SelectionFormula", "1=1");
        // The connection name "CribMaster" matches the database that GetReportTemplate and
        // GetNewReportData attach, which links this source to the live connection.
        var source = new StiSqlSource("CribMaster", rdd.DefinitionName, rdd.DefinitionName, sql, true, false);
        report.Dictionary.DataSources.Add(source);
        foreach (var obj in rdd.DataObjects)
        {
          foreach (var field in obj.DataFields)
          {
            // Only fields marked Show become columns; ChangeDataElement toggles that flag.
            if (field.Show)
              source.Columns.Add(field.DataFieldName, field.DataFieldName, field.FieldInfo.DataType);
          }
        }
        dataBand.DataSourceName = rdd.DefinitionName;
        // Removing the definition means it shapes only this one new report.
        Session.Remove("RDD");
      }

      
      Session["StiReport"] = report;
      return RedirectToAction("ReportDesigner");
    }

    [CheckPermission]
    [LicenseSecurity]
    public ActionResult NewReport()
    {
      var model = new CMWeb.Areas.Reports.Models.ReportDesignModel();
      ViewData.Model = model;
      return View("NewReport");
    }

    [CheckPermission]
    [LicenseSecurity]
    public ActionResult EditReportGrid()
    {
      var reportID = HttpContext.Request.Params["ReportID"];
      // With no ReportID the plain grid view is shown; with one, the report is opened in the
      // designer without the action bar.
      if (reportID != null && !string.IsNullOrEmpty(reportID))
      {
        Session["StiReport"] = Utils.LoadReport(Convert.ToInt32(reportID));
        ViewData["showActionbar"] = false;
        return View("ReportDesigner");
      }
      return View();
    }



    public ActionResult EditReportGridCallback()
    {
      return PartialView("_EditReportGrid");
    }
    [HttpPost]
    public ActionResult NewReport(ReportDesignModel model)
    {
      string template = HttpContext.Request.Params["TemplateValue"];
      model.ReportName = HttpContext.Request.Params["ReportName"];
      var rdd = new ReportDataDefinition(template);
      rdd.SetTemplate(template);
      // Each known template maps to a report section number. Any other template leaves
      // ReportDialog as it was bound from the form.
      switch (template)
      {
        case "Transactions" :
          model.ReportDialog = 25;
          break;
        case "Bins" :
          model.ReportDialog = 1;
          break;
        case "Employee":
          model.ReportDialog = 37;
          break;
        case "Purchasing":
          model.ReportDialog = 29;
          break;
        case "BinLabels":
          model.ReportDialog = 18;
          break;
      }
      Session["RDD"] = rdd;
      // The route values reach CreateReport as request parameters, which it reads as reportName
      // and reportSection.
      return RedirectToAction("CreateReport", new {ReportName = model.ReportName, reportSection = model.ReportDialog});
    }

    public ActionResult GetReportTemplate()
    {
      // Both template callbacks swap every database in the session report for one "CribMaster"
      // connection built from the "Base" connection string, so the designer queries that
      // connection.
      var metaData = Session["StiReport"] as StiReport;
      // Remove default database
      metaData.Dictionary.Databases.Clear();

      // Add new database
      metaData.Dictionary.Databases.Add(new StiSqlDatabase("CribMaster", Cfg.GetConnectionDescriptor("Base").ConnectionString));

      return Stimulsoft.Report.MvcMobile.StiMvcMobileDesigner.GetReportTemplateResult(HttpContext, metaData);
    }

    public ActionResult GetNewReportData()
    {
      var metaData = Session["StiReport"] as StiReport;
      // Remove default database
      metaData.Dictionary.Databases.Clear();

      // Add new database
      metaData.Dictionary.Databases.Add(new StiSqlDatabase("CribMaster", Cfg.GetConnectionDescriptor("Base").ConnectionString));

      return Stimulsoft.Report.MvcMobile.StiMvcMobileDesigner.GetNewReportDataResult(HttpContext, metaData);
    }

    public ActionResult OpenReportTemplate()
    {
      // An empty DataSet is passed, so an opened template gets no registered data from here.
      var dataSet = new DataSet();
      return Stimulsoft.Report.MvcMobile.StiMvcMobileDesigner.OpenReportTemplateResult(HttpContext, dataSet);
    }

    public ActionResult StiDesignerEvent()
    {
      return Stimulsoft.Report.MvcMobile.StiMvcMobileDesigner.DesignerEventResult(HttpContext);
    }

    public ActionResult SaveReportTemplate()
    {
      try
      {
        var customPath = RangerBO.GetCustomPath();
        var isNew = false;
        var report = Stimulsoft.Report.MvcMobile.StiMvcMobileDesigner.GetReportObject(HttpContext);

        // A report without a ReportFileName variable counts as new. It gets one named
        // "<ReportName>.mrt", so later saves overwrite the same file instead of adding a reports
        // row again.
        if (report.Dictionary.Variables["ReportFileName"] == null)
        {
          report.Dictionary.Variables.Add("Internal", "ReportFileName",
            string.Format("{0}.mrt", report.Dictionary.Variables["ReportName"].Value));
          report.Save(ResolveReportPath(customPath,
            string.Format("{0}.mrt", report.Dictionary.Variables["ReportName"].Value)));
          isNew = true;
        }
        else
        {
          report.Save(ResolveReportPath(customPath, report.Dictionary.Variables["ReportFileName"].Value));
        }

        if (isNew)
        {
          // The reports row is written only on a first save; a missing ReportSectionID is stored
          // as 0.
          var newReport = ValviVik.CribMaster.Data.Reports.Create();
          newReport.ReportName = report.Dictionary.Variables["ReportName"].Value;
          newReport.ReportSectionId = report.Dictionary.Variables["ReportSectionID"] != null ? Convert.ToInt32(report.Dictionary.Variables["ReportSectionID"].Value) : 0;
          newReport.ReportFilename = Path.GetFileName(report.ReportFile); // the report pages look it up in the custom folder
          newReport.Save();
        }

        return Stimulsoft.Report.MvcMobile.StiMvcMobileDesigner.SaveReportTemplateResult(HttpContext);

      }
      catch (Exception)
      {
        return new Stimulsoft.Report.MvcMobile.StiActionResult("{\"error\":\"Could not save report\"}", false);
      }
    }

    /// <summary>
    /// Turns a report file name into a full path and throws unless that path lies under basePath;
    /// an empty basePath means the current directory.
    /// </summary>
    private static string ResolveReportPath(string basePath, string fileName)
    {
      var root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
      // The trailing separator stops a sibling folder with the same prefix from passing the check.
      // For example, root "C:\Custom" becomes "C:\Custom\", so "C:\CustomOld\a.mrt" fails.
      var rootWithSeparator = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
      // GetFullPath resolves ".." segments before the check, so "..\a.mrt" under "C:\Custom"
      // becomes "C:\a.mrt" and is rejected.
      var fullPath = Path.GetFullPath(Path.Combine(root, fileName));
      if (!fullPath.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase))
        throw new InvalidOperationException("Report file must be inside the custom report folder.");
      return fullPath;
    }

    public ActionResult GetReportSnapshot()
    {
      var report = Stimulsoft.Report.MvcMobile.StiMvcMobileDesigner.GetReportObject(HttpContext);
      // Rendering is told to stop before page 4, which keeps the designer's snapshot to the first
      // pages.
      report.StopBeforePage = 4;
      return Stimulsoft.Report.MvcMobile.StiMvcMobileDesigner.GetReportSnapshotResult(HttpContext, report);
    }

    public FileResult ExportReport()
    {
      return Stimulsoft.Report.Mvc.StiMvcDesigner.ExportReportResult(Request);
    }

    public ActionResult GetLocalization()
    {
      var cultureName = Stimulsoft.Report.Mvc.StiMvcDesigner.GetLocalizationName(Request);
      var dir = Server.MapPath("~/Content/Localization/");
      // Path.GetFileName drops any folder part of the requested culture name, so the file is
      // always taken from the Localization folder.
      return Stimulsoft.Report.Mvc.StiMvcDesigner.GetLocalizationResult(dir + Path.GetFileName(cultureName));
    }
    [CheckPermission]
    [LicenseSecurity]
    public ActionResult ExitDesigner()
    {
      return View("Menu");
    }

    public ActionResult DataTab()
    {
      return PartialView("_DataDesigner");
    }

    public ActionResult TemplateTab()
    {
      return PartialView("_DataTemplates");
    }

    public ActionResult DesignerAction()
    {
      // When a data definition is pending, the data tab is shown with its fields; otherwise it is
      // shown without a model.
      if (Session["RDD"] != null)
      {
        var rdd = Session["RDD"] as ReportDataDefinition;
        return PartialView("_DataDesigner", rdd);
      }

      return PartialView("_DataDesigner");
    }

    public ActionResult ChangeDataElement(string value, string field)
    {
      if (Session["RDD"] != null)
      {
        var rdd = Session["RDD"] as ReportDataDefinition;
        // The field is matched by its alias. Only the exact string "True" shows it; any other
        // value hides it, and an unknown alias changes nothing.
        var r = rdd.GetDataFieldFromAlias(field);
        if (r != null)
          r.Show = value == "True";
      }

      return PartialView("_DataDesigner");
    }

  }
}
