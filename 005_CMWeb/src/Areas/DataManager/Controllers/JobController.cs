/*
 * Serves the data-manager screens for import jobs: a job grid, a job properties form, a job's
 * machine rows, file uploads, a validation summary of pending records and find-and-replace across
 * pending tables. Most actions answer with partial views or JSON for grid and popup callbacks. The
 * chosen job travels between requests through CMSession.Global["JobID"], which the properties
 * actions write and the add-grid and find-and-replace actions read, and through ActiveObject,
 * which the machine actions reset from the posted job before reloading. The ICMModel members at
 * the end give model binding a Job, FindAndReplace or other business object built or fetched by
 * reflection.
 */
using PrireZa.ImportManager.Data;
using CMWeb.Util;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Controllers;
using Csla;
using Csla.WORMapper;
using DevExpress.Web;
using DevExpress.Web.Mvc;
using Csla.Core;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ValviVik.CribMaster.BOL.Managers;
using System.Reflection;
using System;
using ValviVik.CribMaster.Localization;
using PrireZa.Web.Base.Util;
using PrireZa.Web.Base.Util.Helper;
using System.Web.Mvc;
using System.Web.Mvc.Ajax;
using System.Linq;
using Csla.Validation;
using PrireZa.Web.Base.UI.Attributes;

namespace CMWeb.Areas.DataManager.Controllers
{
    /// <summary>
    /// Controller for Job records; besides serving actions it acts as an ICMModel factory, so
    /// binding can reuse its ActiveObject and session state.
    /// </summary>
    public class JobController : PropertyBasePageController<JobController, Job>, ICMModel
    {
        /// <summary>
        /// Static, so one value is shared by every controller instance and every user's request.
        /// </summary>
        private static List<string> machineList = null;
        /// <summary>
        /// Static like the field above, so a change made during one request is seen by all later
        /// requests.
        /// </summary>
        private static string TabIndex = "0";

        /// <summary>
        /// Checks permission only when ObjectType is set, and throws with the user id on failure;
        /// with no ObjectType it goes straight to the base selection. All job-detail actions and
        /// the validation summary go through here.
        /// </summary>
        private Job GetSelectedJob()
        {
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(UserID + " does not have access to view this page.");

            return base.GetSelectedObject();
        }

        /// <summary>
        /// Sets the model type and clears page-scoped session values before the view is rendered.
        /// </summary>
        public ViewResult GridManager()
        {
            ViewBag.ModelType = typeof(Job);
            ClearPageSession();

            return View();
        }

        [Authorize]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Jobs(string SiteId)
        {
            // The schema check runs only while the session key is empty, so it is computed once
            // per session and the cached answer is reused afterward.
            if (CMSession.Controller["SchemaUpdateNeeded"] == null)
                CMSession.Controller["SchemaUpdateNeeded"] = PendingSchemaMatcher.SchemaMatchRequired();

            ViewBag.ModelType = typeof(Job);

            return View();
        }


        /// <summary>
        /// Renders the grid partial with the job list from the base class.
        /// </summary>
        public ActionResult GridPage()
        {
            var data = base.GetJobs();
            return PartialView("_GridPage", data);
        }

        [HttpPost, ValidateInput(false)]
        public override ActionResult AddNewGridPage(Job obj)
        {
            // Falls back to "0" when no job has been chosen yet in this session; the id picks
            // which grid data is reloaded after the add.
            string id = CMSession.Global["JobID"] == null ? "0" : CMSession.Global["JobID"].ToString();
            if (ModelState.IsValid)
            {
                try
                {
                    PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<Job>(obj);
                    CMSession.Page["EditError"] = null;
                }
                catch (Exception ex)
                {
                    CMSession.Page["EditError"] = ex.Message;
                }
            }
            else
            {
                CMSession.Page["EditError"] = "Please, correct all errors.";
                // Keeps the rejected object in ViewData so the grid can show the user's input
                // again.
                ViewData["EditableObject"] = obj;
                foreach (var error in ViewData.ModelState.SelectMany(x => x.Value.Errors))
                {
                    // Appends the message and exception of each model error, each pair separated
                    // by "\n\r"; two errors give the base text followed by two message/exception
                    // pairs, and a null exception formats as empty text.
                    CMSession.Page["EditError"] += string.Format("\n\r{0}\n\r{1}", error.ErrorMessage, error.Exception);
                }
            }
            // The grid is rebuilt from GetObjectGrid with the session job id, unlike the update
            // path, which reloads through GetJobs.
            var result = PartialView("_GridPage", base.GetObjectGrid(typeof(Job), id));
            return result;
        }

        [HttpPost, ValidateInput(false)]
        public override ActionResult UpdateGridPage([ModelBinder(typeof(PrireZa.Web.Base.CMModelBinder))]Job obj)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    PrireZa.ImportManager.Data.Util.Utilities.UpdatePendingRecord<Job>(obj);
                    CMSession.Page["EditError"] = null;
                }
                catch (Exception ex)
                {
                    CMSession.Page["EditError"] = ex.Message;
                }
            }
            else
            {
                CMSession.Page["EditError"] = "Please, correct all errors.";
            }
            var data = base.GetJobs();
            return PartialView("_GridPage", data);
        }

        #region Properties

        [Authorize]
        [HttpGet]
        public ActionResult Properties(string id)
        {
            CMSession.Global["MachineID"] = null;
            CMSession.Global["JobID"] = id;
            if (ActiveObject == null)
                ActiveObject = GetSelectedJob();

            // A job with no site gets the user's default site; a job that has one records it as
            // the session JobSiteId.
            if (string.IsNullOrEmpty(ActiveObject.SiteID))
                ActiveObject.SiteID = base.UserDefaultSiteID;
            else
                CMSession.Global["JobSiteId"] = ActiveObject.SiteID;

            // DateTime.MinValue marks a date that was never set, so such jobs show today's date.
            if (ActiveObject.JobDate == DateTime.MinValue)
                ActiveObject.JobDate = DateTime.Today;

            return View(ActiveObject);
        }


        [HttpPost]
        public ActionResult Properties(Job job)
        {
            ActiveObject = job;
            if (!string.IsNullOrEmpty(base.UserDefaultSiteID))
                ActiveObject.SiteID = base.UserDefaultSiteID;

            ActiveObject.EmployeeID = base.UserID;

            if (job.IsValid)
            {
                // Csla Save returns the saved object, so ActiveObject must be replaced with the
                // result to carry any generated JobID.
                ActiveObject = job.Save();
            }
            else
            {
                // Each broken Csla rule becomes a ModelState error keyed by its property so the
                // view can mark that field.
                foreach (var error in ActiveObject.BrokenRulesCollection)
                    ModelState.AddModelError(error.Property, error.Description);
            }

            // Written after both branches, so later actions such as find-and-replace and grid adds
            // use this job, including a newly generated id after a save.
            CMSession.Global["JobID"] = ActiveObject.JobID;
            CMSession.Global["JobSiteId"] = ActiveObject.SiteID;
            return View(ActiveObject);
        }
        #endregion

        #region Job Details
        /// <summary>
        /// Redraws the job tab control for the selected job, passing through its permission check.
        /// </summary>
        public ActionResult OnCallback()
        {
            return PartialView("_JobTabControl", GetSelectedJob());
        }

        /// <summary>
        /// Passes the requested tab name to the view through ViewData with the selected job as
        /// model.
        /// </summary>
        public ActionResult PendingDataTabControl(string Tab)
        {
            ViewData["tab"] = Tab;
            return PartialView("_PendingDataTabControl", GetSelectedJob());
        }
        #endregion
        #region Upload Control (FULL Import) Events

        /// <summary>
        /// Places the job, site and object type on UploadControlHelper, then lets the DevExpress
        /// extension process the upload whose control name is Id plus "ucDataFile" (Id "Employee"
        /// gives "EmployeeucDataFile"). Returning null makes MVC send an empty result.
        /// </summary>
        public ActionResult DataFileImport(string Id, int JobId, string SiteId)
        {
            UploadControlHelper.JobId = JobId;
            UploadControlHelper.SiteID = SiteId;
            UploadControlHelper.ObjectType = Id;
            DevExpress.Web.UploadedFile[] files = UploadControlExtension.GetUploadedFiles(Id + "ucDataFile", UploadControlHelper.CSVValidationSettings, UploadControlHelper.ucDataManagerFileImport_FileUploadComplete);
            return null;
        }

        /// <summary>
        /// Same pattern for the multi-file upload, with a fixed control name and Excel settings; no
        /// object type is set here.
        /// </summary>
        public ActionResult MultipleFileImport(Job viewmodel)
        {
            UploadControlHelper.JobId = viewmodel.JobID;
            UploadControlHelper.SiteID = viewmodel.SiteID;
            DevExpress.Web.UploadedFile[] files = UploadControlExtension.GetUploadedFiles("ucParseConfigFile", UploadControlHelper.ExcelValidationSettings, UploadControlHelper.ucParseConfigFileImport_FileUploadComplete);
            return null;
        }
        public ActionResult MultiFileSelectionPartial()
        {
            return PartialView("_MultiFileSelectionPartial");
        }
        #endregion






        #region Upload Control (Template CSV) Events

        public ActionResult UploadTemplate(Job viewmodel, int Id)
        {
            var t = Request.Params["objecttype"];

            return null;
        }

        #endregion






        #region Temp
        /// <summary>
        /// Records an import request for the posted job; when the SingleImport request parameter is
        /// present its text is stored as the one table to import. Save returns the stored object,
        /// which is kept in obj.
        /// </summary>
        public ActionResult LoadingPartial(Job viewmodel)
        {
            ImportingObject obj = ImportingObject.Create();
            obj.JobId = viewmodel.JobID;
            if (Request.Params["SingleImport"] != null)
            {
                obj.ImportOneTable = (Request.Params["SingleImport"]).ToString();
            }
            obj = obj.Save();
            
            return PartialView("_LoadingPartial");

        }

        /// <summary>
        /// Lists machines whose JobId matches ActiveObject, not the posted view model; the {0}
        /// placeholder is filled from the parameter array.
        /// </summary>
        public ActionResult MachineConfigurationList(Job viewmodel)
        {
            var data = WORMapperBusinessBase<Machine>.GetList("JobId={0}", string.Empty, new object[] {this.ActiveObject.JobID});

            return PartialView("_MachineConfigurationList", data);
        }

        /// <summary>
        /// The machine id goes to the view through ViewData alongside that machine's item list.
        /// </summary>
        public ActionResult MasterDetailItem(string MachineID)
        {
            ViewData["MachineID"] = MachineID;
            return PartialView("_MasterDetailItem", GetMachineItems(MachineID));
        }

        private IList GetMachineItems(string MachineID)
        {
            IList items = null;
            // Single quotes are doubled so the id stays inside the quoted literal: "A'1" gives
            // MachineID='A''1', and a null id gives MachineID=''.
            string machineFilter = string.Format("MachineID='{0}'", (MachineID ?? string.Empty).Replace("'", "''"));

            items = ValviVik.CribMaster.BOL.Util.ObjectListFactory.GetLookupList(typeof(pItem), machineFilter, string.Empty);

            return items;
        }

        [HttpPost, ValidateInput(false)]
        public ActionResult AddNewMachine(Job viewmodel, [ModelBinder(typeof(PrireZa.Web.Base.CMModelBinder))]Machine obj)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<Machine>(obj);
                }
                catch (Exception ex)
                {
                    ViewData["EditError"] = ex.Message;
                }
            }
            else
            {
                ViewData["EditError"] = "Please, correct all errors.";
                ViewData["EditableObject"] = obj;
            }
            // ActiveObject is replaced with the posted job so the list below is reloaded for that
            // job's JobID.
            ActiveObject = viewmodel;
            var data = WORMapperBusinessBase<Machine>.GetList("JobId={0}", string.Empty, new object[] { this.ActiveObject.JobID });
            return PartialView("_MachineConfigurationList", data);
        }

        [HttpPost, ValidateInput(false)]
        public ActionResult UpdateMachine(Job viewmodel, [ModelBinder(typeof(PrireZa.Web.Base.CMModelBinder))]Machine obj)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    PrireZa.ImportManager.Data.Util.Utilities.UpdatePendingRecord<Machine>(obj);
                }
                catch (Exception ex)
                {
                    ViewData["EditError"] = ex.Message;
                }
            }
            else
            {
                ViewData["EditError"] = "Please, correct all errors.";
            }
            ActiveObject = viewmodel;
            var data = WORMapperBusinessBase<Machine>.GetList("JobId={0}", string.Empty, new object[] { this.ActiveObject.JobID });
            return PartialView("_MachineConfigurationList", data);
        }

        [HttpPost, ValidateInput(false)]
        public ActionResult DeleteMachine(Job viewmodel, [ModelBinder(typeof(PrireZa.Web.Base.CMModelBinder))]Machine obj)
        {
            var key = obj.MachineID;
            if (key > 0)
            {
                try
                {
                    PrireZa.ImportManager.Data.Util.Utilities.DeletePendingObject<Machine>(key);
                }
                catch (Exception ex)
                {
                    ViewData["EditError"] = ex.Message;
                }
            }
            ActiveObject = viewmodel;
            var data = WORMapperBusinessBase<Machine>.GetList("JobId={0}", string.Empty, new object[] { this.ActiveObject.JobID });
            return PartialView("_MachineConfigurationList", data);
        }

        /// <summary>
        /// For each data type, writes the job's pending rows as XML into a StringWriter, then runs
        /// CreateCribMasterRecord in "RuleCheck" mode, which returns valid and broken counts and an
        /// object kept in CMSession.Page for later display. Each type adds one HTML row. The
        /// "%total%" placeholder is filled only at the end, once every count is known: employees
        /// 3/1 and bins 2/0 give a total of 6.
        /// </summary>
        public ActionResult ValidatePendingRecords()
        {
            StringBuilder html = new StringBuilder();
            var w = new System.IO.StringWriter();
            
            Job activeJob = GetSelectedJob();

            int totalRecordCount = 0;

            html.Append("<div class='even'>"
                            + string.Format("<p class='import-pending'><strong>{0}:</strong> %total% {1}</p>", MultiLanguageHelper.Localize("TotalRecordsReviewed"), MultiLanguageHelper.Localize("records"))
                            + "</div>"

                            + "<div class='even'>"
                            + string.Format("<div class='area-4'><h6>{0}</h6></div>", MultiLanguageHelper.Localize("DataType"))
                            + string.Format("<div class='area-2 area-offset-4 import-success text-center'><h6>{0}</h6></div>", MultiLanguageHelper.Localize("Valid"))
                            + string.Format("<div class='area-2 import-error text-center'><h6>{0}</h6></div>", MultiLanguageHelper.Localize("Broken"))
                            + "</div>");

            // A fresh writer per data type keeps one type's XML from being passed to the next
            // check.
            w = new System.IO.StringWriter();
            int validRecords = 0;
            int brokenRecords = 0;

            // Employees
            PrireZa.ImportManager.Data.Util.Utilities.CreateXmlImport<pEmployee>("EMPLOYEE", typeof(ValviVik.CribMaster.Data.EMPLOYEE), activeJob.JobID, w);
            
            // In this context, Employee valid/broken records doesn't neccessairly
            // have the same meaning as the XML import validation results.
            // In this case, if an employee exists, BrokenRules.Count, validation
            // will respond with a ObjectAlreadyExists response, so, we need to evaluate
            // as if an employee existing on DB was a broken rule. 
            CMSession.Page["Employee_BrokenRulesObject"] = PrireZa.Web.Base.Util.Utilities.CreateCribMasterRecord("pEmployee", w.ToString(), "RuleCheck", activeJob.JobID.ToString(), out validRecords, out brokenRecords);

            html.AppendLine("<div class='even'>"
                            + string.Format("<div class='area-4'>{0}</div>", MultiLanguageHelper.Localize("Employee"))
                            + string.Format("<div class='area-2 area-offset-4 import-success text-center'><span>{0}</span></div>", validRecords)
                            + string.Format("<div class='area-2 import-error text-center'><span>{0}</span></div>", brokenRecords)
                            + "</div>");

            // Valid and broken records are both counted toward the reviewed total.
            totalRecordCount += validRecords + brokenRecords;

            // CribBin
            w = new System.IO.StringWriter();
            validRecords = 0;
            brokenRecords = 0;

            PrireZa.ImportManager.Data.Util.Utilities.CreateXmlImport<pStation>("CribBin", typeof(ValviVik.CribMaster.Data.STATION), activeJob.JobID, w);
            // In this case, Bin valid/broken records doesn't neccessairly
            // have the same meaning as the XML import validation results.
            // In this case, if a bin exists, BrokenRules.Count, validation
            // will respond with a ObjectAlreadyExists response, so, we need to evaluate
            // as if a bin existing on DB was a broken rule. 
            CMSession.Page["CribBin_BrokenRulesObject"] = PrireZa.Web.Base.Util.Utilities.CreateCribMasterRecord("pStation", w.ToString(), "RuleCheck", activeJob.JobID.ToString(), out validRecords, out brokenRecords);

            html.AppendLine("<div class='even'>"
                            + string.Format("<div class='area-4'>{0}</div>", MultiLanguageHelper.Localize("CribBins"))
                            + string.Format("<div class='area-2 area-offset-4 import-success text-center'><span>{0}</span></div>", validRecords)
                            + string.Format("<div class='area-2 import-error text-center'><span>{0}</span></div>", brokenRecords)
                            + "</div>");

            totalRecordCount += validRecords + brokenRecords;

            // User files.
            for (int i = 1; i < 7; i++)
            {
                string tableName = string.Format("User{0}", i);
                string pendingTableName = string.Format("p{0}", tableName);
                ValviVik.CribMaster.Data.Util.UserTableInfo userTable = ValviVik.CribMaster.Data.Util.UserTableInfoList.GlobalList[i - 1];

                if (userTable.IsMenuItem)
                {
                    w = new System.IO.StringWriter();
                    validRecords = 0;
                    brokenRecords = 0;

                    // The switch turns the loop index into the matching generic types, since type
                    // arguments must be known at compile time; each case stores its own session
                    // key.
                    switch (i)
                    {
                        case 1:
                            PrireZa.ImportManager.Data.Util.Utilities.CreateXmlImport<pUser1>(tableName, typeof(ValviVik.CribMaster.Data.User1), activeJob.JobID, w);
                            // In this case, User valid/broken records doesn't neccessairly
                            // have the same meaning as the XML import validation results.
                            // In this case, if a User 'object' exists, BrokenRules.Count, validation
                            // will respond with a ObjectAlreadyExists response, so, we need to evaluate
                            // as if a a User 'object' existing on DB was a broken rule. 
                            CMSession.Page["User1_BrokenRulesObject"] = PrireZa.Web.Base.Util.Utilities.CreateCribMasterRecord(pendingTableName, w.ToString(), "RuleCheck", activeJob.JobID.ToString(), out validRecords, out brokenRecords);
                            break;
                        case 2:
                            PrireZa.ImportManager.Data.Util.Utilities.CreateXmlImport<pUser2>(tableName, typeof(ValviVik.CribMaster.Data.User2), activeJob.JobID, w);
                            CMSession.Page["User2_BrokenRulesObject"] = PrireZa.Web.Base.Util.Utilities.CreateCribMasterRecord(pendingTableName, w.ToString(), "RuleCheck", activeJob.JobID.ToString(), out validRecords, out brokenRecords);
                            break;
                        case 3:
                            PrireZa.ImportManager.Data.Util.Utilities.CreateXmlImport<pUser3>(tableName, typeof(ValviVik.CribMaster.Data.User3), activeJob.JobID, w);
                            CMSession.Page["User3_BrokenRulesObject"] = PrireZa.Web.Base.Util.Utilities.CreateCribMasterRecord(pendingTableName, w.ToString(), "RuleCheck", activeJob.JobID.ToString(), out validRecords, out brokenRecords);
                            break;
                        case 4:
                            PrireZa.ImportManager.Data.Util.Utilities.CreateXmlImport<pUser4>(tableName, typeof(ValviVik.CribMaster.Data.User4), activeJob.JobID, w);
                            CMSession.Page["User4_BrokenRulesObject"] = PrireZa.Web.Base.Util.Utilities.CreateCribMasterRecord(pendingTableName, w.ToString(), "RuleCheck", activeJob.JobID.ToString(), out validRecords, out brokenRecords);
                            break;
                        case 5:
                            PrireZa.ImportManager.Data.Util.Utilities.CreateXmlImport<pUser5>(tableName, typeof(ValviVik.CribMaster.Data.User5), activeJob.JobID, w);
                            CMSession.Page["User5_BrokenRulesObject"] = PrireZa.Web.Base.Util.Utilities.CreateCribMasterRecord(pendingTableName, w.ToString(), "RuleCheck", activeJob.JobID.ToString(), out validRecords, out brokenRecords);
                            break;
                        case 6:
                            PrireZa.ImportManager.Data.Util.Utilities.CreateXmlImport<pUser6>(tableName, typeof(ValviVik.CribMaster.Data.User6), activeJob.JobID, w);
                            CMSession.Page["User6_BrokenRulesObject"] = PrireZa.Web.Base.Util.Utilities.CreateCribMasterRecord(pendingTableName, w.ToString(), "RuleCheck", activeJob.JobID.ToString(), out validRecords, out brokenRecords);
                            break;
                    }

                    // The label joins the table's menu or name text with the localized "UserN"
                    // name, for example a menu text followed by "(User2)" localized.
                    html.AppendLine("<div class='even'>"
                                    + string.Format("<div class='area-4'>{0}</div>", userTable.MenuOrNameText + " (" + MultiLanguageHelper.Localize("User" + i) + ")")
                                    + string.Format("<div class='area-2 area-offset-4 import-success text-center'><span>{0}</span></div>", validRecords)
                                    + string.Format("<div class='area-2 import-error text-center'><span>{0}</span></div>", brokenRecords)
                                    + "</div>");

                    totalRecordCount += validRecords + brokenRecords; 
                }
            }
            //Replace Total Count in StringBuilder
            html.Replace("%total%", totalRecordCount.ToString());
            //convert StringBuilder to String in ViewData.
            ViewData["ValidationResults"] = html.ToString();
            //Return Partial View
            return PartialView("_ValidationResultPopup");
        }

        /// <summary>
        /// Reports exists = true only when the crib is found and has at least one bin; a missing
        /// crib or one without bins gives false. Json is called without AllowGet, so MVC refuses
        /// this response for GET requests.
        /// </summary>
        public JsonResult CheckCribExists(string cribNumber)
        {
            bool exists = false;
            ValviVik.CribMaster.Data.Crib c = WORMapperBusinessBase<ValviVik.CribMaster.Data.Crib>.Get(cribNumber);
            if (c != null)
            {
                if (c.BinList.Count > 0)
                {
                    exists = true;
                }
            }
            return Json(new { exists });
        }

        /// <summary>
        /// Runs a find-and-replace over one pending table, limited to the session's job. Any
        /// failure, including an unknown table or field, comes back as ok = false with the
        /// exception message instead of an HTTP error.
        /// </summary>
        public JsonResult FindReplaceExecute(string table, string field, string findText, string replaceText, bool matchField, bool firstOccurrence, bool matchWord, bool caseSensitive)
        {
            try
            {
                string tableName = "PrireZa.ImportManager.Data.p" + table;
                // CreateQualifiedName joins type and assembly: table "User1" gives
                // "PrireZa.ImportManager.Data.pUser1, PrireZa.ImportManager.Data". If that type is
                // not found, GetType returns null and the next member access throws into the
                // catch.
                string typeWithAssemblyName = Assembly.CreateQualifiedName("PrireZa.ImportManager.Data", tableName);
                Type bolType = Type.GetType(typeWithAssemblyName);

                string cmName = "";
                // The screen's field name is turned into the property name on the pending type
                // before its mapped column is looked up.
                cmName = GetColumnNames(table, field);

                Csla.WORMapper.Util.DataColumnInfoCollection columnInfos = Csla.WORMapper.DatabaseHelper.GetColumnInfoCollection(bolType);
                PropertyInfo selected = bolType.GetProperty(cmName);
                Csla.WORMapper.Util.DataColumnInfo selectedField = columnInfos.FindMappedProperty(selected.Name);

                FindAndReplace obj = DataPortal.Create<FindAndReplace>();
                obj.Table = bolType;
                obj.Field = selectedField;
                obj.FindText = findText;
                obj.ReplaceText = replaceText;
                obj.MatchWholeField = matchField;
                obj.MatchWholeWord = matchWord;
                obj.FirstOccurrence = firstOccurrence;
                obj.CaseSensitive = caseSensitive;
                // Convert.ToInt32 yields 0 when no JobID is in the session.
                obj.DataManagerJobFilter = Convert.ToInt32(CMSession.Global["JobID"]);
                // Runs against the "Pending" connection and returns the number of records changed,
                // which is formatted into the localized message.
                int i = CommandWithArg<int, FindAndReplace.FindReplaceCommand, FindAndReplace>.Execute("Pending", obj);

                return Json(new { msg = String.Format(MultiLanguageHelper.Localize("X_RecordsWereUpdated"), i), ok = true });
            }
            catch (Exception ex)
            {
                return Json(new { msg = ex.Message, ok = false });
            }
        }

        /// <summary>
        /// Maps a find-and-replace field name to the pending type's property name. Table-specific
        /// names come first, and checkField = false skips the generic names. ("User3", "id") gives
        /// "User3ID"; ("Employee", "LocalID") gives "EmployeeLocalID"; ("Crib", "LocalID") gives
        /// "UserLocalID"; ("Station", "comment") gives "Comments"; anything unmatched comes back
        /// unchanged. The table switch is case-sensitive while the EMPLOYEE checks are not, and
        /// field must be non-null because ToUpperInvariant is called on it.
        /// </summary>
        public string GetColumnNames(string table, string field)
        {
            string setField = "";
            bool checkField = true;

            switch (table)
            {
                case "User1":
                    if (field.ToUpperInvariant() == "ID")
                    {
                        setField = "User1ID";
                        checkField = false;
                    }
                    break;
                case "User2":
                    if (field.ToUpperInvariant() == "ID")
                    {
                        setField = "User2ID";
                        checkField = false;
                    }
                    break;
                case "User3":
                    if (field.ToUpperInvariant() == "ID")
                    {
                        setField = "User3ID";
                        checkField = false;
                    }
                    break;
                case "User4":
                    if (field.ToUpperInvariant() == "ID")
                    {
                        setField = "User4ID";
                        checkField = false;
                    }
                    break;
                case "User5":
                    if (field.ToUpperInvariant() == "ID")
                    {
                        setField = "User5ID";
                        checkField = false;
                    }
                    break;
                case "User6":
                    if (field.ToUpperInvariant() == "ID")
                    {
                        setField = "User6ID";
                        checkField = false;
                    }
                    break;
                case "Station":
                    if (field.ToUpperInvariant() == "BINQTY")
                    {
                        checkField = false;
                        setField = "BinQuantity";
                    }
                    else if (field.ToUpperInvariant() == "PRIMARYCRIBBIN")
                    {
                        checkField = false;
                        setField = "PrimaryCribBin";
                    }
                    else if (field.ToUpperInvariant() == "STOPISSUE")
                    {
                        checkField = false;
                        setField = "StopIssue";
                    }
                    else if (field.ToUpperInvariant() == "ISSUEPRICE")
                    {
                        checkField = false;
                        setField = "OverrideIssuePrice";
                    }
                    break;
            }

            if (checkField)
            {
                if (field.ToUpperInvariant() == "COMMENT")
                    setField = "Comments";
                else if (field.ToUpperInvariant() == "LOCALID" && table.ToUpperInvariant() != "EMPLOYEE")
                    setField = "UserLocalID";
                else if (field.ToUpperInvariant() == "LOCALID" && table.ToUpperInvariant() == "EMPLOYEE")
                    setField = "EmployeeLocalID";
                else if (field.ToUpperInvariant() == "SITEID" && table.ToUpperInvariant() != "EMPLOYEE")
                    setField = "UserSiteID";
                else if (field.ToUpperInvariant() == "SITEID" && table.ToUpperInvariant() == "EMPLOYEE")
                    setField = "EmployeeSiteID";
            }

            // No mapping matched, so the caller's field name is used as the property name.
            if (setField == "")
                setField = field;


            return setField;
        }
        #endregion


        #region ICMModel Members

        /// <summary>
        /// Builds a new model for binding. A Job posted without a "cmd" parameter reuses
        /// ActiveObject when one exists and no Job_AddNew is stored. Otherwise the session's
        /// Job_AddNew is used, and if that is absent the generic path below also handles Job.
        /// </summary>
        object ICMModel.Create(Type modelType)
        {
            object tmpObject = null;

            if (modelType.Equals(typeof(Job)))
            {
                if (Request.HttpMethod == "POST" && Request["cmd"] == null && ActiveObject != null && CMSession.Global["Job_AddNew"] == null)
                    tmpObject = this.ActiveObject;
                else
                    tmpObject = CMSession.Global["Job_AddNew"] as Job;
            }

            if (modelType.Equals(typeof(FindAndReplace)))
            {
                tmpObject = FindAndReplace.Create();
            }

            // For any other type, the static CreateChild on WORMapperBusinessBase<modelType> is
            // tried first. Its failures are swallowed, and Create is the fallback, whose
            // exceptions do propagate.
            if (tmpObject == null)
            {
                Type t = typeof(WORMapperBusinessBase<>).MakeGenericType(modelType);

                //ObjectList...
                try
                {
                    tmpObject = ValviVik.CribMaster.Util.MethodCaller.CallMethod(t, "CreateChild", BindingFlags.Public | BindingFlags.Static |
                        BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod, new object[] { });
                }
                catch { }

                if (tmpObject == null)
                    tmpObject = ValviVik.CribMaster.Util.MethodCaller.CallMethod(t, "Create", BindingFlags.Public | BindingFlags.Static |
                    BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod, new object[] { });
            }

            return tmpObject;
        }

        /// <summary>
        /// Fetches the model to bind into, for a given key and type.
        /// </summary>
        object ICMModel.Get(object key, Type modelType)
        {
            object tmpObject;


            // On a POST with no key, or a key that cleans to a negative int (an unsaved row), a
            // Job binds to ActiveObject. A key that does not clean to an int counts as 0, so it
            // does not take this path.
            if (Request.HttpMethod == "POST" && ((CleanKey(key) as int? ?? 0) < 0 || key == null) && ActiveObject != null)
            {
                if (modelType == typeof(Job))
                    return this.ActiveObject;                    
            }


            tmpObject = null;

            if (modelType.Equals(typeof(Job)))
            {
                // Jobs are loaded through the base class with the cleaned key.
                tmpObject = base.GetObject(CleanKey(key), false);
            }
            else
            {
                try
                {
                    // Reads the type's static PrimaryKey name and takes the key from the request
                    // parameter with that name, replacing the passed key. If the lookup fails, the
                    // original key is kept.
                    var p = (string)(modelType.InvokeMember("PrimaryKey", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy | BindingFlags.GetProperty, null, null, null));
                    key = CleanKey(Request.Params[p]);
                }
                catch { }

                try
                {
                    // Calls the type's static Get with the key; any failure leaves the result
                    // null.
                    tmpObject = ValviVik.CribMaster.Util.MethodCaller.CallMethod(modelType, "Get", BindingFlags.Public | BindingFlags.Static |
                    BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod, new object[] { key });
                }
                catch
                {
                }
            }

            return tmpObject;
        }

        #endregion
    }
}
