/*
 * Serves the report-schedule screens: choice-list partials, the grid, the Properties editor and
 * JSON endpoints that save a schedule, compute its next run date, run it now and build or parse
 * its destination address. A schedule travels with a RangerBO holding its reports and criteria.
 * That RangerBO is kept in Session under SESSION_RANGER_KEY, and the schedule is kept in the base
 * ActiveObject. ScheduleReport puts a new schedule in CMSession.Global, and Properties reads it
 * from there, so ScheduleReport must run first. The ICMModel members hand binders the session
 * objects, or load records by key through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.NameValueLists;
using Csla.Core;
using Csla;
using Csla.WORMapper;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.UI.Attributes;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Ranger;
using ValviVik.CribMaster.BOL.WxUser;
using TransportScheme = ValviVik.CribMaster.BOL.Managers.TransportScheme;
using TransportManager = ValviVik.CribMaster.BOL.Managers.TransportManager;
using Csla.WORMapper.Util;
using Microsoft.CSharp.RuntimeBinder;
using System.Text;
using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;

namespace CMWeb.Areas.Reports.Controllers
{
    public class ReportScheduleController : PropertyBasePageController<ReportScheduleController, ValviVik.CribMaster.Data.ReportSchedule>, ICMModel
    {
        /// <summary>
        /// Key under which Properties also stores the opened schedule in CMSession.Controller.
        /// </summary>
        public const string SESSION_RPTSCHEDULE_KEY = "RptShceduleObject";
        /// <summary>
        /// Session key for the RangerBO of the schedule being edited; ActiveRangerBO, _Properties,
        /// ScheduleReport and ICMModel.Get all use it.
        /// </summary>
        public const string SESSION_RANGER_KEY = "_lastRangerBOObject";

        /// <summary>
        /// Backing field for ActiveRangerBO; it holds the RangerBO and not a schedule.
        /// </summary>
        private RangerBO _activeReportSchedule;
        /// <summary>
        /// Session key that ICMModel.Create falls back to for a ReportSchedule when ActiveObject is
        /// null.
        /// </summary>
        private const string RS_SESSION_KEY = "ReportSchedule_obj_ReportSchedule_ReportScheduleGridProperties_";

        public ActionResult TransType(string selected)
        {
            var value = TransTypeList.GetList();
            ViewBag.Selected = selected;
            return PartialView("_TransType", value);
        }


        /// <summary>
        /// Provides dropdown for ItemTypeID property.
        /// </summary>
        public ActionResult ItemType(string selected)
        {
            var value = ItemTypeList.GetList();
            ViewBag.Selected = selected;
            return PartialView("_ItemType", value);
        }

        /// <summary>
        /// Provides dropdown for ItemClassID property.
        /// </summary>
        public ActionResult ItemClass(string selected)
        {
            var value = ItemClassList.GetList();
            ViewBag.Selected = selected;
            return PartialView("_ItemClass", value);
        }

        /// <summary>
        /// Gets the ObjectID of the RangerBO in which we are required to drill down into
        /// </summary>
        public string RangerObjectID
        {
            get
            {
                string rangerId = string.Empty;
                // A query-string or route "Id" wins over the session; the query-string value is
                // used when present, otherwise the route value, and an empty string is returned
                // when neither source nor the session has one.
                if (Request.QueryString["Id"] != null || RouteData.Values.ContainsKey("Id"))
                {
                    rangerId = Server.UrlDecode(Request.QueryString["id"]) != null ? Server.UrlDecode(Request.QueryString["id"]) : Server.UrlDecode(RouteData.Values["Id"].ToString());
                }
                else if (Session[SESSION_RANGER_KEY] != null)
                {
                    var rangerBO = Session[SESSION_RANGER_KEY] as RangerBO;
                    rangerId = rangerBO.SectionId.ToString();
                }

                return rangerId;
            }
        }

        /// <summary>
        /// Gets/Sets the RangerBO which corresponds with this report schedule
        /// </summary>
        protected RangerBO ActiveRangerBO
        {
            get
            {
                return _activeReportSchedule;
            }
            set
            {
                // Session is written only when the instance changes, so assigning the same object
                // again costs nothing.
                if (_activeReportSchedule != value)
                {
                    Session[SESSION_RANGER_KEY] = value;
                    _activeReportSchedule = value;
                }
            }
        }

        /// <summary>
        /// Gets the existing or new RangerBO object associated with this report schedule
        /// </summary>
        private RangerBO GetActiveRangerBO()
        {
            RangerBO rangerBO = null;

            // With no id the result is null, and no RangerBO is created.
            if (!string.IsNullOrEmpty(RangerObjectID))
            {
                rangerBO = GetExistingRangerBOFromSession(RangerObjectID);

                // A session RangerBO for another section is not reused; a fresh one replaces it in
                // Session through the setter below.
                if (rangerBO == null)
                {
                    rangerBO = RangerBO.Create();
                }
            }

            // Update Session and Controller Variables
            ActiveRangerBO = rangerBO;

            return rangerBO;
        }

        private RangerBO GetExistingRangerBOFromSession(object key)
        {
            RangerBO rangerBO = Session[SESSION_RANGER_KEY] as RangerBO;

            // SectionId is compared as text with the string id, so SectionId 5 matches key "5".
            if (rangerBO != null && Object.Equals(rangerBO.SectionId.ToString(), key))
                return rangerBO;
            else
                return null;
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(ReportSchedule viewmodel, RangerBO rangerBO)
        {
            // The RangerBO may be bound as a separate parameter; later steps dereference
            // viewmodel.RangerBO, so one of the two must be present.
            if (viewmodel.RangerBO == null && rangerBO != null)
                viewmodel.RangerBO = rangerBO;

            //Always While useing site filter from ranger
            if (SiteFilterManager.IsSiteFilteringActive)
                viewmodel.RangerBO.SetEmployeeForSiteFilter(SecurityManager.Global.CurrentEmployee.Id);

            // The report name falls back to the friendly name of the first chosen report when
            // ReportRptName is empty.
            var reportName = viewmodel.RangerBO.ReportRptName;
            // Check if report is populated with the required data
            if (string.IsNullOrEmpty(viewmodel.RangerBO.ReportRptName) && viewmodel.RangerBO.ReportsChoosen.Count > 0)
                reportName = viewmodel.RangerBO.ReportsChoosen[0].ReportFriendlyName;

            var report = ValviVik.CribMaster.Data.Reports.GetFirst("ReportName={0} and ReportSectionId={1}", String.Empty, reportName, viewmodel.RangerBO.SectionId);
            // The report is attached only when a record with that name exists in the RangerBO's
            // section.
            if (report != null)
                viewmodel.RangerBO.AddReport(report);

            if (!viewmodel.IsValid)
                viewmodel.RecheckRules();

            // Save returns the saved object, so it replaces viewmodel; an invalid schedule, or one
            // that needs confirmation, is returned unsaved with its broken rules.
            if (viewmodel.IsValid && !this.IsConfirmNeeded(viewmodel))
                viewmodel = viewmodel.Save();

            // Update Session and Controller Variables
            ActiveRangerBO = viewmodel.RangerBO as RangerBO;
            // Both session copies are refreshed so later callbacks see the saved or rejected
            // state.
            base.ActiveObject = viewmodel;

            return Json(new SaveJsonResult(viewmodel));
        }

        public JsonResult GetNextRunDate(ValviVik.CribMaster.Data.ReportSchedule viewmodel)
        {
            try
            {
                ReportSchedule.GetNextReportDatesArgs args = new ReportSchedule.GetNextReportDatesArgs(viewmodel.ReportScheduleNo);
                args.ExecuteInterval = viewmodel.ExecuteInterval;
                args.CustomDateType = viewmodel.CustomDateType;
                args.ExecuteTime = viewmodel.ExecuteTime;
                ReportSchedule.GetNextReportDates(args);
                var date = args.NextExecuteDate.GetValueOrDefault(DateTime.MinValue);
                // Formats the date as year-month-dayThh:mm:ss with no zone; no date, or
                // DateTime.MinValue, yields an empty string.
                var value = date != DateTime.MinValue ? date.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss") : String.Empty;

                return Json(new { value, succeed = true });
            }
            catch (Exception ex)
            {
                // Any failure is returned as the exception message with succeed=false, not as an
                // HTTP error.
                return Json(new { value = ex.Message, succeed = false });
            }
        }

        public JsonResult ExecuteSchedule(ReportSchedule viewmodel)
        {
            // Moves the next run to the current time and saves it; the saved result is not
            // returned to the client.
            viewmodel.NextExecuteDate = DateTimeHelper.CurrentTime;
            viewmodel.Save();
            return Json(new { succeed = true });
        }

        object ICMModel.Create(Type modelType)
        {
            // A RangerBO request is served from the session, or created new, through
            // GetActiveRangerBO.
            if (modelType.Equals(typeof(RangerBO)))
            {
                return GetActiveRangerBO();
            }
            else
            {
                var rptSchedule = base.ActiveObject;
                // The RS_SESSION_KEY fallback is used only for ReportSchedule; other types get
                // ActiveObject as it is, which may be null.
                if (rptSchedule == null && modelType.Equals(typeof(ReportSchedule)))
                {
                    rptSchedule = Session[RS_SESSION_KEY] as ReportSchedule;
                }
                return rptSchedule;
            }
        }
        object ICMModel.Get(object key, Type modelType)
        {
            object obj = null;
            if (modelType.Equals(typeof(RangerBO)))
            {
                // The key is ignored; the session RangerBO is returned, or null.
                return Session[SESSION_RANGER_KEY];
            }
            else
            {
                try
                {
                    string pk = (string)modelType.InvokeMember("PrimaryKey", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.GetProperty, null, null, null);
                    if (key != null)
                    {
                        // A key such as "A","42" is reduced to the text after the last `",` (here
                        // "42"), then its quotes are stripped, giving 42, and it is URL-unescaped.
                        // When the PrimaryKey lookup throws, this cleanup is skipped and the raw
                        // key is used.
                        int splitIndex = key.ToString().LastIndexOf("\",");
                        if (splitIndex > 0)
                            key = key.ToString().Substring(splitIndex + 2);
                        key = key.ToString().Replace("\"", System.String.Empty);
                        key = Uri.UnescapeDataString(key.ToString());
                    }
                }
                catch
                {

                    // ignore
                }

                // Loads the record through the static Get of WORMapperBusinessBase<modelType>; any
                // failure leaves obj null.
                Type businessBase = typeof(WORMapperBusinessBase<>).MakeGenericType(new Type[] { modelType });
                try
                {
                    obj = MethodCaller.CallMethod(businessBase, "Get", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.FlattenHierarchy, new object[] { key });
                }
                catch
                {
                }
                return obj;
            }
        }

        /// <summary>
        /// Breaks apart the string for the destination and provides a strongly typed partial
        /// form for rendering in an editor
        /// </summary>
        /// <param name="rsModel">Report Scheduler containing the string to be parsed</param>
        public ActionResult FormatDestinationAddress(ReportSchedule rsModel)
        {
            // Splits the stored EmailAddress string into the TransportManager's separate fields
            // for the editor partial.
            TransportManager tm = TransportManager.Create();
            tm.DecoratedFileName = rsModel.EmailAddress;
            tm.ParseRawAddress(tm.DecoratedFileName);

            return PartialView("_FormatEmailAddress", tm);
        }

        [HttpPost]
        public ActionResult ApplyDestinationFormat(ReportSchedule viewmodel, String FileType, int Scheme, String Address, String Subject, String FileName, String WebAddress, String WebUsername, String WebPassword, String WebPath, String WebFilename)
        {
            StringBuilder sb = new StringBuilder();
            string addr = String.Empty;

            try
            {
                TransportManager tm = TransportManager.Create();
                tm.FileExportType = FileType;
                // The integer from the form is cast straight to TransportScheme.
                tm.Scheme = (TransportScheme)Scheme;
                tm.EMailRecipients = Address;
                tm.EMailSubject = Subject;
                tm.FileFilename = FileName;
                tm.WebAddress = WebAddress;
                tm.WebUsername = WebUsername;
                tm.WebPassword = WebPassword;
                tm.WebPath = WebPath;
                tm.WebFilename = WebFilename;

                // Combines the fields into the single raw address string that is stored on the
                // schedule.
                tm.BuildRawAddress();
                addr = tm.DecoratedFileName;

            }
            catch (Exception ex) { sb.Append(ex.Message); }

            // Success is true only when no exception was caught; on failure Address is empty and
            // ErrorMessage holds the message.
            return Json(new { Success = (sb.Length == 0), ErrorMessage = sb.ToString(), Address = addr });
        }

        // GET: /Reports/ReportSchedule/ReportScheduleGridProperties
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult ReportScheduleGridProperties()
        {
            ViewBag.ModelType = typeof(ReportSchedule);
            ClearGridSession(); // opened from the menu, the grid lists the schedules as saved (GridProperties does the same)
            ViewData["GridList"] = GetCachedGrid();
            return View();
        }

        public override ActionResult _GridProperties()
        {
            ViewBag.ModelType = typeof(ReportSchedule);
            // Unlike the menu action, this callback keeps the grid session state, so paging and
            // filters survive.
            ViewData["GridList"] = GetCachedGrid();
            return PartialView();
        }

        /// <summary>
        /// The report pages' Schedule command (the screen "/Reports/ReportSchedule/ScheduleReport"):
        /// a new schedule of the report last shown, with its chosen reports and criteria, opened in
        /// Properties.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult ScheduleReport()
        {
            RangerBO rangerBO = Session[SESSION_RANGER_KEY] as RangerBO;
            if (rangerBO == null)
                throw new InvalidOperationException("Open a report page to schedule its report.");

            ReportSchedule rptSchedule = ReportSchedule.Create();
            rptSchedule.RangerBO = rangerBO;
            // The new schedule is passed to Properties, after the redirect, through
            // CMSession.Global.
            CMSession.Global["RptScheduleObject"] = rptSchedule;
            return RedirectToAction("Properties");
        }

        // GET: /Reports/ReportSchedule/_Properties
        public override ActionResult _Properties()
        {
            // Re-publishes the schedule's RangerBO to Session so the ranger callbacks bind to this
            // schedule's criteria.
            Session[SESSION_RANGER_KEY] = base.ActiveObject.RangerBO;
            return PartialView("_Properties", base.ActiveObject);
        }
        // GET: /Reports/ReportSchedule/Properties
        public ActionResult Properties()
        {
            // Expects ScheduleReport to have stored the schedule; it sets both the view model and
            // the session copies.
            var rptSchedule = CMSession.Global["RptScheduleObject"] as ReportSchedule;
            ViewData.Model = rptSchedule;
            CMSession.Controller[SESSION_RPTSCHEDULE_KEY] = rptSchedule;
            base.ActiveObject = rptSchedule;
            ActiveRangerBO = rptSchedule.RangerBO as RangerBO;
            return View("Properties", rptSchedule);
        }
        public ActionResult _PropertiesReportScheduleCallback(string ModelId)
        {
            // Without a ModelId the current ActiveObject is rendered again.
            if (!string.IsNullOrEmpty(ModelId))
                base.ActiveObject = WORMapperBusinessBase<ReportSchedule>.Get(ModelId);

            ViewData.Model = base.ActiveObject;
            return PartialView(base.ActiveObject);
        }
    }
}
