namespace CMWeb.Controllers
{
    #region Using Directives

    using System.Web.Mvc;

    using CMWeb.Models;
    using DevExpress.Web.Mvc;
    using PrireZa.Web.Base.UI.Controllers;
    using PrireZa.Web.Base.UI.Attributes;
    using PrireZa.Web.Base.Util.Helper;
    using ValviVik.CribMaster.Data.Util;
    using ValviVik.CribMaster.Localization;

    #endregion

    /// <summary>
    /// Imports: the catalogue of App_Data/DataImport.xml; a file uploaded (ucDataFile) for the
    /// import chosen (its rule file) is queued for the job server as a web import request.
    /// </summary>
    public class ImportController : BaseController
    {
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Imports()
        {
            return View(ImportsModel.Current);
        }

        /// <summary>
        /// The tool bar's Upload: the file is saved under the import's rule file and its request
        /// queued (DataImportXmlRequest) for the user's site, the results mailed to email if given.
        /// </summary>
        [HttpPost]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Imports(string ruleFile, string email)
        {
            UploadControlHelper.RuleFile = ruleFile;
            DevExpress.Web.UploadedFile[] files = UploadControlExtension.GetUploadedFiles("ucDataFile", UploadControlHelper.CSVValidationSettings, UploadControlHelper.ucDataFileImport_FileUploadComplete);
            if (files.Length > 0 && files[0].IsValid)
            {
                DataImportXmlRequest.Create(SiteID, UploadControlHelper.SavedFile, email).Save();
                ViewData["Message"] = string.Format(MultiLanguageHelper.Localize("Import_0_queued"), UploadControlHelper.SavedFile);
            }
            return View(ImportsModel.Current);
        }
    }
}
