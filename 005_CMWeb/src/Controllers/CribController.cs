/*
 * Drives the crib property page. A crib is loaded into ActiveObject, its tabs are rendered as
 * partial views, single-field edits arrive as JSON calls, and Save persists the crib. State that
 * must outlive one request is kept in CMSession.Page: the employee-grid filter flags, a
 * per-employee access cache, the site-wide default cycle count settings and the setting being
 * edited. The employee-access tab fills the cache in batches through CacheVisibleRowEmployees and
 * writes crib access into the crib's EmployeeCrib children. The cycle count tab switches between a
 * site default (Crib 0) and a crib-specific copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Collections;
using PrireZa.Web.Base.UI.Attributes;
using ValviVik.CribMaster.Data;

using ValviVik.CribMaster.Localization;
using ValviVik.CribMaster.BOL;
using System.Diagnostics;
using PrireZa.Web.Base.UI.Controllers;

using PrireZa.Web.Base;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Util;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.BOL.Managers;
using PrireZa.Web.Base.Util;
using System.Web.UI;
using System.Web.Mvc.Ajax;
using PrireZa.Web.Base.Session;
using Debug = System.Diagnostics.Debug;
using static ValviVik.CribMaster.Data.UserOverride;

namespace CMWeb.Controllers
{
    public class CribController : PropertyBasePageController<CribController, ValviVik.CribMaster.Data.Crib>, ValviVik.CribMaster.Data.Util.ISiteIDContext, PrireZa.Web.Base.ICMModel
    {
        private static bool OverrideClassification;

        /// <summary>
        /// Permission checks use this type: Properties passes it to HasViewOrEditPermission before
        /// loading anything.
        /// </summary>
        protected override Type ObjectType
        {
            get { return typeof(ValviVik.CribMaster.Data.Crib); }
        }

        /// <summary>
        /// Entry page for one crib. Access needs view or edit rights on cribs, plus add rights when
        /// Id resolves to a new, unsaved crib.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string Id, string param)
        {
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new PermissionException();

            ActiveObject = GetObject(Id, true);
            if (ActiveObject != null)
            {
                // A new crib also needs Add permission and is stamped with the current site, so
                // later site-scoped queries (such as the employee filter) have a SiteID to use.
                if (ActiveObject.IsNew)
                {
                    if (!SecurityMgrProxy.HasObjectPermission(typeof(Crib), PermissionType.Add))
                        throw new PermissionException();
                    ActiveObject.SiteID = ContextHelper.SiteID;
                }

                // Inverse of the global AutoTransferCaseSize flag. With the setting absent it
                // reads as false, so TransferInPackageSize becomes true.
                ActiveObject.TransferInPackageSize = !GlobalSettingsCache.Get("Purchasing", "AutoTransferCaseSize", false);
                ViewData.Model = ActiveObject;
            }
            else
            {
                // Nothing is found for Id, so the RecordNotFound view is shown instead of the
                // property page.
                return View("RecordNotFound");
            }

            // The view reads this flag to enable its controls; it is taken from IsUserOverride on
            // the crib.
            TempData["cyclecount_Enabled"] = ActiveObject.IsUserOverride;
            // An optional param names the tab the page should open on.
            if (!string.IsNullOrEmpty(param))
                ViewData["SelectTab"] = param;

            ViewData["Suppliers"] = VENDOR.GetAll();
            return View();
        }

        /// <summary>
        /// Callback for the crib tab strip. It re-reads the crib by ModelId and replaces
        /// ActiveObject, then repeats the add check for new cribs and requires edit or view rights
        /// on this particular crib.
        /// </summary>
        public ActionResult _PropertiesCribCallback(string ModelId, string ActiveTab)
        {
            ActiveObject = WORMapperBusinessBase<Crib>.Get(ModelId);
            if (ActiveObject != null)
            {
                if (ActiveObject.IsNew && !SecurityMgrProxy.HasObjectPermission(typeof(Crib), PermissionType.Add))
                    throw new PermissionException();

                //Edit or View Permission is required
                if (!SecurityMgrProxy.HasObjectPermission(ActiveObject, PermissionType.Edit) &&
                    !SecurityMgrProxy.HasObjectPermission(ActiveObject, PermissionType.View))
                {
                    // Cleared before throwing, so the crib the user may not see is not kept as the
                    // active object.
                    ActiveObject = null;
                    throw new PermissionException();
                }


                if (ActiveObject != null)
                {
                    ActiveObject.TransferInPackageSize = !GlobalSettingsCache.Get("Purchasing", "AutoTransferCaseSize", false);
                    ViewData.Model = ActiveObject;
                }

                // ActiveTab is passed through TempData so the re-rendered partial stays on the tab
                // the user had open.
                TempData["ActiveTab"] = ActiveTab;
                TempData["Enabled"] = ActiveObject.IsUserOverride;
            }
            // If the id matched nothing, ActiveObject is null here and the partial is rendered
            // with a null model.
            return PartialView(ActiveObject);

        }



        /// <summary>
        /// Whether the employee-access grid includes inactive employees. It is kept per page in
        /// session and initialised to false on first read, so the getter never returns null.
        /// </summary>
        public bool? FlagInactiveEmployee
        {
            get
            {
                if (CMSession.Page["flagInactiveEmployee"] == null)
                {
                    CMSession.Page["flagInactiveEmployee"] = false;
                }

                return CMSession.Page["flagInactiveEmployee"] as bool?;
            }
            set
            {
                CMSession.Page["flagInactiveEmployee"] = value;
            }
        }

        /// <summary>
        /// Access filter for the employee grid, kept per page and initialised to 2 on first read.
        /// In _PropertiesEmployeeCribAccess, 2 adds no access filter, 1 keeps employees with site
        /// access, and 0 keeps employees with an explicit None row for this crib or no site access.
        /// </summary>
        public int? FlagAccessLevel
        {
            get
            {
                if (CMSession.Page["flagAccessLevel"] == null)
                {
                    CMSession.Page["flagAccessLevel"] = 2;
                }
                return CMSession.Page["flagAccessLevel"] as Nullable<int>;
            }
            set
            {
                CMSession.Page["flagAccessLevel"] = value;
            }
        }
        /// <summary>
        /// Renders the employee-access grid for the active crib. Flag arguments update the session
        /// flags only when given, so grid callbacks that omit them keep the filter chosen earlier.
        /// </summary>
        public ActionResult _PropertiesEmployeeCribAccess(bool? flagInactiveEmployee, int? flagAccessLevel, bool firstLoad = false)
        {
            // A first load drops the whole employee access cache, so rows are re-read for this
            // crib instead of reused from an earlier grid.
            if (firstLoad)
                CMSession.Page["_employeeLookup"] = null;

            if (flagInactiveEmployee.HasValue)
                FlagInactiveEmployee = flagInactiveEmployee;

            if (flagAccessLevel.HasValue)
                FlagAccessLevel = flagAccessLevel;

            if (ActiveObject != null)
            {
                {
                    SQLFilterBuilder empFilter = new SQLFilterBuilder();
                    // With the flag false, employees marked inactive are excluded. A null
                    // EMPLOYEEINACTIVE counts as active.
                    if (!FlagInactiveEmployee.Value)
                        empFilter.Append("(EMPLOYEEINACTIVE=0 OR EMPLOYEEINACTIVE IS NULL)");

                    // Level 2 or higher skips the access filter entirely.
                    if (FlagAccessLevel < 2)
                    {
                        string andOr = "AND";

                        // Level 0 opens a parenthesis here that is closed after the site clause.
                        // The result is AND ( crib row with CribAccessOption 0 OR NOT site access
                        // > 0 ).
                        if (FlagAccessLevel == 0)
                        {
                            //Employee may or may not have global access level at site.
                            //They may have explicit access to crib
                            empFilter.AppendWhereSQL(andOr, "( EXISTS (SELECT * FROM EmployeeCrib WHERE EMPLOYEE.ID = EmployeeCrib.EMPLOYEEID AND EmployeeCrib.CRIB = {0} AND CribAccessOption = 0)",
                                ActiveObject.CribMember);
                            // For level 0 the site clause is negated and OR-ed with the crib
                            // clause. For level 1 it stays a plain AND, keeping only employees
                            // whose access option at the crib's site is above 0.
                            andOr = "OR NOT";
                        }

                        //Employee must have access to SiteID Crib
                        empFilter.AppendWhereSQL(andOr, "EXISTS (SELECT * FROM VEMPLOYEESITE WHERE EMPLOYEE.ID=VEMPLOYEESITE.EMPLOYEEID AND SITEID={0} AND SiteAccessOption> 0)",
                            ActiveObject.SiteID);

                        // Closes the parenthesis opened by the level 0 crib clause, so the OR
                        // stays inside it.
                        if (FlagAccessLevel == 0)
                            empFilter.Append(')');
                    }

                    ViewData.Model= SiteFilterManager.GetList(typeof(EMPLOYEE), empFilter, string.Empty, null);
                }
            }

            // When ActiveObject is null no query runs and the partial gets whatever model ViewData
            // already holds.
            return PartialView(ViewData.Model);
        }

        /// <summary>
        /// Returns the employee's access option at the active crib's site. A cached value is used
        /// when present. Otherwise the employee is loaded (unless emp is passed in) and asked for
        /// its access type at ActiveObject.SiteID. The result is written back into the cache entry
        /// so the next call skips the lookup.
        /// </summary>
        public byte GetSiteAccessOption(VEmployeeSiteCrib empCribCache, string empId, EMPLOYEE emp = null)
        {
            byte accessOption;

            if (empCribCache == null || !empCribCache.SiteAccessOption.HasValue)
            {
                if (emp == null)
                    emp = EMPLOYEE.Get(empId);
                accessOption = emp.GetSiteAccessType(ActiveObject.SiteID);

                if (empCribCache != null)
                    empCribCache.SiteAccessOption = accessOption;
            }
            else
                accessOption = empCribCache.SiteAccessOption.Value;

            return accessOption;
        }

        /// <summary>
        /// Sets one employee's access option for this crib from a grid radio button. field arrives
        /// as "&lt;action&gt;_&lt;employeeId&gt;". For example, "EmployeeAccessPrimary_E7" splits
        /// at the first underscore into action "EmployeeAccessPrimary" and employee "E7".
        /// </summary>
        public JsonResult UpdateEmployeeCribField(string field, string value)
        {
            string errMsg = string.Empty;
            string empId = field.Substring(field.IndexOf('_') + 1);
            field = field.Substring(0, field.IndexOf('_'));

            VEmployeeSiteCrib cacheEmpCrib;
            // On a cache miss the employee's row is fetched through the batch loader, then peeked
            // again to get the cached entry.
            if (!EmployeeLookup.PeekCache(empId, out cacheEmpCrib))
            {
                CacheVisibleRowEmployees(new List<string> { empId });
                EmployeeLookup.PeekCache(empId, out cacheEmpCrib);
            }

            byte siteAccessOption = GetSiteAccessOption(cacheEmpCrib, empId);

            // Denied site access and global employee access both reject the change with a
            // localized message and leave the crib's children untouched.
            if (siteAccessOption == (byte)SiteCribAccess.Denied)
            {
                errMsg = MultiLanguageHelper.Localize("Site permission is denied");
            }
            else if (WORMapperBusinessBase<EMPLOYEE>.Get(empId).EmployeeAccessLevel == (byte)EmployeeCribAccess.Global)
            {
                errMsg = MultiLanguageHelper.Localize("Employee has Global Access Level");
            }
            else
            {
                // The crib keeps one EmployeeCrib child per employee. One is created and added
                // when missing, so the change is saved together with the crib.
                EmployeeCrib empCrib = ActiveObject.EmployeeCribList.FirstOrDefault(q => q.EmployeeID == empId && q.Crib == ActiveObject.CribMember);
                if (empCrib == null)
                {
                    empCrib = WORMapperBusinessBase<EmployeeCrib>.CreateChild();
                    empCrib.EmployeeID = empId;
                    empCrib.Crib = ActiveObject.CribMember;
                    ActiveObject.EmployeeCribList.Add(empCrib);
                }

                //None = 0,Primary = 1,Secondary =2,Override
                if (field == "EmployeeAccessNone")
                    empCrib.CribAccessOption = ((byte)EmployeeCribAccess.None);
                else if (field == "EmployeeAccessPrimary")
                    empCrib.CribAccessOption = ((byte)EmployeeCribAccess.Primary);
                else if (field == "EmployeeAccessSecondary")
                    empCrib.CribAccessOption = ((byte)EmployeeCribAccess.Secondary);
                else if (field == "EmployeeAccessOverride")
                    empCrib.CribAccessOption = siteAccessOption;

                // Keeps the cached row in step with the edited child, so the grid can redisplay
                // the new value without another query.
                if (cacheEmpCrib != null)
                    cacheEmpCrib.CribAccessOption = empCrib.CribAccessOption;
            }

            // success is true only when no error message was set. noOverride tells the UI whether
            // the crib option now differs from the site option.
            return Json(new
            {
                success = string.IsNullOrEmpty(errMsg),
                error = errMsg,
                // if we had to pull employee info this is empty.  we need to alert the UI not to bother to refresh
                // the single cell value
                radioBtnValue = cacheEmpCrib.CribAccessOption,
                noOverride = (int?)cacheEmpCrib.CribAccessOption != (int)siteAccessOption
            });
        }

        /// <summary>
        /// Page-session cache of employee access rows, keyed by employee ID. It is created on first
        /// use and dropped by a first grid load.
        /// </summary>
        public EmployeeCribCache EmployeeLookup
        {
            get
            {
                if (CMSession.Page["_employeeLookup"] == null)
                {
                    CMSession.Page["_employeeLookup"] = new EmployeeCribCache();
                }
                return CMSession.Page["_employeeLookup"] as EmployeeCribCache;
            }
        }

        /// <summary>
        /// Makes sure each given employee ID has a cache entry for the active crib. Only IDs
        /// missing from the cache are queried, and each query is restricted to the active crib.
        /// </summary>
        public void CacheVisibleRowEmployees(List<string> keys)
        {
            List<string> employees = new List<string>();
            VEmployeeSiteCrib cacheEmpCrib = null;
            foreach (string key in keys)
            {
                if (!EmployeeLookup.PeekCache(key, out cacheEmpCrib))
                {
                    employees.Add(key);
                }
            }

            if (employees.Count > 0)
            {
                // Builds EMPLOYEEID filters for the missing IDs, with 100 passed as a size limit,
                // and runs one query per filter.
                var batchedFilters = Utility.EnumerateKeyFilters(employees, "EMPLOYEEID", 100);
                foreach (SQLFilterBuilder empBatch in batchedFilters)
                {
                    // The key condition is wrapped in parentheses so the appended CRIB condition
                    // applies to the whole key list, not just its last term.
                    empBatch.Insert(0, '(');
                    empBatch.AppendFormat(") AND CRIB={0}", ActiveObject.CribMember);

                    FieldSetList<VEmployeeSiteCrib> r = FieldSet<VEmployeeSiteCrib>.GetList(empBatch.GetFilterString(), string.Empty,
                        empBatch.Parameters);
                    foreach (VEmployeeSiteCrib esc in r)
                    {
                        // A fresh object is filled field by field and tagged with the active crib,
                        // so the cache holds its own copy of each row returned by the query.
                        var cachableEmpCrib = new VEmployeeSiteCrib();
                        cachableEmpCrib.EmployeeID = esc.EmployeeID;
                        cachableEmpCrib.SiteID = esc.SiteID;

                        cachableEmpCrib.Crib = (int)ActiveObject.CribMember;
                        cachableEmpCrib.CribAccessOption = esc.CribAccessOption;
                        cachableEmpCrib.SiteAccessOption = esc.SiteAccessOption;

                        EmployeeLookup.CacheObject(cachableEmpCrib);
                    }

                    // for the remainder, we did not find any crib specific info for the employee
                    // look for info that isn't crib specific so we can avoid additional db calls
                    IEnumerable<string> remainder = employees.Where(p => !EmployeeLookup.PeekCache(p, out cacheEmpCrib));

                    // Placeholders record None crib access and a null site option. PeekCache then
                    // succeeds for these employees, and GetSiteAccessOption computes the site
                    // option when it is first needed.
                    foreach (string emp in remainder)
                    {
                        var cachableEmpCrib = new VEmployeeSiteCrib();
                        cachableEmpCrib.EmployeeID = emp;
                        cachableEmpCrib.Crib = (int)ActiveObject.CribMember;
                        cachableEmpCrib.SiteAccessOption = null;
                        cachableEmpCrib.CribAccessOption = (byte)EmployeeCribAccess.None;

                        EmployeeLookup.CacheObject(cachableEmpCrib);
                    }
                }
            }
        }

        /// <summary>
        /// Bounded, time-limited cache of employee access rows keyed by employee ID. Each employee
        /// has one entry at a time, whatever its crib.
        /// </summary>
        public class EmployeeCribCache : ObjectCacheBase<VEmployeeSiteCrib, string>
        {
            public EmployeeCribCache()
            {
                // Capacity is 1000 entries; CacheDuration is 60000 in the base cache's units.
                Capacity = 1000;
                CacheDuration = 60000;
            }

            /// <summary>
            /// Fallback loader used by the base cache. It calls a static Get on the row type if one
            /// exists; any exception yields null instead of propagating.
            /// </summary>
            protected override VEmployeeSiteCrib GetObject(string key)
            {
                VEmployeeSiteCrib obj = null;
                try
                {
                    obj = MethodCaller.CallMethodIfImplemented(typeof(VEmployeeSiteCrib), "Get", System.Reflection.BindingFlags.Static, key) as VEmployeeSiteCrib;
                }
                catch (Exception)
                {
                }
                return obj;
            }

            /// <summary>
            /// Stores a row under its EmployeeID. A later row for the same employee replaces the
            /// earlier one.
            /// </summary>
            public void CacheObject(VEmployeeSiteCrib obj)
            {
                base.CacheObject(obj.EmployeeID, obj);
            }
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult _PropertiesCribInfo()
        {

            return View();
        }

        /// <summary>
        /// Grid of cribs; ModelType tells the shared grid view which type it lists.
        /// </summary>
        public ActionResult _CribGrid()
        {
            ViewBag.ModelType = typeof(Crib);
            IList list = GetCurrentGrid();
            return PartialView(list);
        }

        #region Save
        /// <summary>
        /// Custom field values are read into the posted crib before validation, so they are checked
        /// and saved with it. An invalid crib is passed on unsaved, so SaveAndReturn can report its
        /// errors.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(ValviVik.CribMaster.Data.Crib viewmodel)
        {
            GetCustomFieldsValues(viewmodel);

            if (viewmodel.IsValid)
            {
                // Save returns the persisted instance, which replaces the posted one.
                viewmodel = viewmodel.Save();
            }

            return this.SaveAndReturn(viewmodel, null);
        }
        #endregion Save

        /// <summary>
        /// Shows audit history for the cycle count setting currently chosen in the page session.
        /// </summary>
        public ActionResult _CycleCountingAuditHistory()
        {
            return PartialView(currentCycleCountSetting);
        }

        /// <summary>
        /// The prefix request value picks the audit source. "CycleCountingTab", in any letter case,
        /// uses the current cycle count setting; anything else, including a missing prefix, uses
        /// the crib.
        /// </summary>
        public override ActionResult _AuditHistory(string Id)
        {
            ViewData["prefix"] = Request.Params["prefix"] == null ? string.Empty : Request.Params["prefix"].ToString();
            ValviVik.CribMaster.Data.Util.AuditHistory ah = null;

            if ("CycleCountingTab".Equals(ViewData["prefix"].ToString(), StringComparison.CurrentCultureIgnoreCase))
            {
                IAuditRecordLevelDetail model = currentCycleCountSetting;
                ah = new ValviVik.CribMaster.Data.Util.AuditHistory(model);
                if (currentCycleCountSetting != null)
                {
                    ViewData["AuditHistoryList"] = currentCycleCountSetting.GetPropertyValue("AuditHistory");
                }
            }
            else
            {
                IAuditRecordLevelDetail model = ActiveObject;
                ah = new ValviVik.CribMaster.Data.Util.AuditHistory(model);
                if (ActiveObject != null)
                {
                    ViewData["AuditHistoryList"] = ActiveObject.GetPropertyValue("AuditHistory");
                }
            }

            return PartialView(ah);
        }

        /// <summary>
        /// Same prefix rule as _AuditHistory, but only the history list is placed in ViewData for
        /// the grid partial.
        /// </summary>
        public override ActionResult _AuditHistoryGrid(string id)
        {
            ViewData["prefix"] = Request.Params["prefix"] == null ? string.Empty : Request.Params["prefix"].ToString();
            if ("CycleCountingTab".Equals(ViewData["prefix"].ToString(), StringComparison.CurrentCultureIgnoreCase))
            {
                if (currentCycleCountSetting != null)
                {
                    ViewData["AuditHistoryList"] = currentCycleCountSetting.GetPropertyValue("AuditHistory");
                }
            }
            else
            {
                if (ActiveObject != null)
                {
                    ViewData["AuditHistoryList"] = ActiveObject.GetPropertyValue("AuditHistory");
                }
            }

            return PartialView();

        }

       
        /// <summary>
        /// Picks the setting to edit for a class. A crib-specific setting comes first; if none
        /// exists or it is pending deletion, the site default is used. The choice is made current
        /// in the page session.
        /// </summary>
        private CycleCountSettings GetCurrentCycleCountSettings(int? classNo = null)
        {
            CycleCountSettings cur = GetCurrentCycleCountSettings(false, classNo);

            // The DeferredDelete check matters when classNo is null: the lookup then returns the
            // first crib setting even if it is marked for deletion.
            if (cur == null || cur.DeferredDelete)
                cur = GetDefaultCycleCountSettings(classNo);

            if (cur != null)
                SetCurrent(cur);

            return cur;
        }

        /// <summary>
        /// Makes the setting current. The enabled flag is true only for crib-specific settings;
        /// defaults are loaded with Crib=0.
        /// </summary>
        private void SetCurrent(CycleCountSettings setting)
        {
            currentCycleCountSetting = setting;
            TempData["cyclecount_Enabled"] = setting.Crib != 0;
        }

        /// <summary>
        /// With no classNo, the first crib setting is returned whatever its delete flag. With a
        /// classNo, the class must match, and deferred-deleted settings count only when
        /// includeDeleted is true.
        /// </summary>
        private CycleCountSettings GetCurrentCycleCountSettings(bool includeDeleted, int? classNo = null)
        {
            foreach (CycleCountSettings ccs in ActiveObject.CycleCountSettingsList)
            {
                if (!classNo.HasValue || (ccs.CycleCountClassNo == classNo.Value && (includeDeleted || !ccs.DeferredDelete)))
                {
                    return ccs;
                }
            }

            return null;
        }

        /// <summary>
        /// Site-wide default settings (Crib 0), held in the page session. In this controller only
        /// _CBCycleCountClassNoCallback fills it.
        /// </summary>
        private List<CycleCountSettings> _defaultCycleCountSettings
        {
            get
            {
                return CMSession.Page["_defaultCycleCountSettings"] as List<CycleCountSettings>;
            }
            set
            {
                CMSession.Page["_defaultCycleCountSettings"] = value;
            }
        }

        /// <summary>
        /// Returns the default for the class. With no match it returns the first default, or null
        /// when the list is empty. For example, defaults for classes 1 and 2 with classNo 3 give
        /// class 1's default.
        /// </summary>
        private CycleCountSettings GetDefaultCycleCountSettings(int? classNo = null)
        {
            foreach (CycleCountSettings ccs in _defaultCycleCountSettings)
            {
                if (!classNo.HasValue || (ccs.CycleCountClassNo == classNo.Value))
                {
                    return ccs;
                }
            }

            return _defaultCycleCountSettings.Count == 0 ? null : _defaultCycleCountSettings[0];
        }

        /// <summary>
        /// Loads the cycle count classes and refreshes the site defaults. It then makes the first
        /// class's setting current, so the schedule tab has a setting before _ScheduleCriteria
        /// runs.
        /// </summary>
        public ActionResult _CBCycleCountClassNoCallback(string flagOverrideClass)
        {
            List<CycleCountClass> classLookup = WORMapperBusinessBase<CycleCountClass>.GetAll("CycleCountClassID").ToList();
            _defaultCycleCountSettings = new List<CycleCountSettings>(WORMapperBusinessBase<CycleCountSettings>.GetEditableRootList("Crib=0"));
            
            if (classLookup.Count > 0)
                currentCycleCountSetting = GetCurrentCycleCountSettings(Convert.ToInt32(classLookup[0].CycleCountClassNo));

            // Seeds the class combo box with the class of the setting just made current.
            ViewData["CycleCountClassNo"] = currentCycleCountSetting.CycleCountClassNo;
            return this.PartialView("_CBCycleCountClassNoCallback", classLookup);
        }

        /// <summary>
        /// The cycle count setting being viewed or edited, kept per page in session. It may be a
        /// site default or a crib-specific setting.
        /// </summary>
        public CycleCountSettings currentCycleCountSetting
        {
            get
            {
                return CMSession.Page["crib_currentCycleCountSetting"] as CycleCountSettings;
            }
            set
            {
                CMSession.Page["crib_currentCycleCountSetting"] = value;
            }
        }

        /// <summary>
        /// Three paths. A flag value toggles the crib override for the current class. With no class
        /// given, an existing current setting is kept (or one is chosen if none is set). With a
        /// class given, that class's setting is chosen.
        /// </summary>
        public ActionResult _ScheduleCriteria(string CycleCountClassNo, string flagOverrideClass)
        {

            if (!string.IsNullOrEmpty(flagOverrideClass))
                OverrideClassChanged(Convert.ToBoolean(flagOverrideClass), CycleCountClassNo);
            else if (string.IsNullOrEmpty(CycleCountClassNo))
            {
                if (currentCycleCountSetting == null)
                    currentCycleCountSetting = GetCurrentCycleCountSettings();
            }
            else
                currentCycleCountSetting = GetCurrentCycleCountSettings(Convert.ToInt32(CycleCountClassNo));

            return this.PartialView("_ScheduleCriteria", currentCycleCountSetting);
        }

        /// <summary>
        /// Acts only on real transitions. Checking while a default is current creates a crib copy
        /// or restores a deferred-deleted one. Unchecking while a crib setting is current marks it
        /// for deferred delete and falls back. Other combinations do nothing.
        /// </summary>
        private void OverrideClassChanged(bool check, string CycleCountClassNo)
        {
            var currentSetting = currentCycleCountSetting.Crib == 0;

            if (currentSetting && check)
            {
                CycleCountSettings cribSetting = GetCurrentCycleCountSettings(true, Convert.ToInt32(currentCycleCountSetting.CycleCountClassNo));

                if (cribSetting == null)
                {
                    cribSetting = WORMapperBusinessBase<CycleCountSettings>.CreateChild();
                    // The default's values are copied and the copy is then tied to this crib, so
                    // the crib starts from the site settings.
                    currentCycleCountSetting.CopyTo(cribSetting);
                    cribSetting.Crib = (int)ActiveObject.CribMember;
                    ActiveObject.CycleCountSettingsList.Add(cribSetting);
                }
                else
                {
                    // A match here is expected to be a crib setting pending deletion; clearing the
                    // flag restores it instead of creating a duplicate.
                    Debug.Assert(cribSetting.DeferredDelete);
                    //Restoring deferred delete setting.
                    cribSetting.DeferredDelete = false;
                }

                SetCurrent(cribSetting);
            }
            else if (!currentSetting && !check)
            {
                currentCycleCountSetting.DeferredDelete = true;
                // The return value is unused; the call itself makes the default for the class
                // current through SetCurrent.
                GetCurrentCycleCountSettings(Convert.ToInt32(CycleCountClassNo));
            }
        }

        #region tab _PropertiesUserOverride
        /// <summary>
        /// Loads the crib only when none is active and an Id is supplied, then lists its user
        /// override entries.
        /// </summary>
        public ActionResult _PropertiesUserOverride(string Id)
        {
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
                ActiveObject = GetObject(Id, false);
            return PartialView(ActiveObject.GetBindableList());
        }
        #endregion tab _PropertiesUserOverride

        /// <summary>
        /// id is a 1-based row number; "1" resets the first override entry. The reply carries the
        /// entry's options as strings for the grid cells.
        /// </summary>
        [HttpPost]
        public ActionResult OverrideReset(string id)
        {
            //Note: Returns back updated values as string format.
            int index = Convert.ToInt32(id) - 1;
            IList<UserOverrrideEntry> userOverrideSetting = ActiveObject.GetBindableList();
            UserOverrrideEntry o = userOverrideSetting[index];
            if (o != null)
            {
                o.Reset();
            }

            return Json(new
            {
                Success = true,
                IssueOption = o.UserIssueOption.ToString(),
                WorkOrderOption = o.UserWOOption.ToString()
            });
        }

        /// <summary>
        /// Applies one grid edit. A name with an underscore targets a user override row,
        /// "&lt;field&gt;_&lt;row&gt;" with a 1-based row; for example, "UserLabel_3" sets the
        /// third entry's label. A name without one targets the crib's cycle count setting for the
        /// current class.
        /// </summary>
        public override JsonResult UpdateField(string propertyname, string value)
        {
            string[] propertyParts = propertyname.Split('_');
            string strErr = null;
            string result = null;
            // Collects validation errors from DefaultValue edits; they come back as OverrideError.
            DevExpress.XtraEditors.DXErrorProvider.ErrorInfo de = new DevExpress.XtraEditors.DXErrorProvider.ErrorInfo();

            try
            {
                if (propertyParts.Length > 1)
                {
                    #region Override classification
                    int userNo = Convert.ToInt32(propertyParts[1]) - 1;
                    IList<UserOverrrideEntry> userOverrideSetting = ActiveObject.GetBindableList();

                    UserOverrrideEntry userOverrideEntry = userOverrideSetting[userNo];
                    if (userOverrideEntry != null)
                    {
                        // Only one field name can match. A null value becomes an empty string for
                        // text fields and 0 for the option fields.
                        if (propertyParts[0].Equals("UserLabel", StringComparison.CurrentCultureIgnoreCase))
                            userOverrideEntry.UserLabel = (value != null) ? value : string.Empty;

                        if (propertyParts[0].Equals("UserIssueOption", StringComparison.CurrentCultureIgnoreCase))
                            userOverrideEntry.UserIssueOption = (value != null) ? Convert.ToInt32(value) : 0;

                        if (propertyParts[0].Equals("UserWOOption", StringComparison.CurrentCultureIgnoreCase))
                            userOverrideEntry.UserWOOption = (value != null) ? Convert.ToInt32(value) : 0;

                        if (propertyParts[0].Equals("DefaultValue", StringComparison.CurrentCultureIgnoreCase))
                        {
                            userOverrideEntry.DefaultValue = (value != null) ? value : string.Empty;
                            userOverrideEntry.GetError(de);
                        }
                    }
                    #endregion
                }
                else
                {
                    #region CycleCounting classification
                    CycleCountSettings cycleCountSetting = ActiveObject.CycleCountSettingsList.FirstOrDefault(Q => Q.CycleCountClassNo == currentCycleCountSetting.CycleCountClassNo);
                    if (cycleCountSetting != null)
                    {
                        // Changes are bracketed by BeginEdit and ApplyEdit. Flag fields store 1
                        // when value equals "True" in any letter case, and 0 for anything else.
                        cycleCountSetting.BeginEdit();
                        if (propertyname.Equals("AutoCountSerialIDBinOption", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.AutoCountSerialIDBinOption = (byte)((bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase)) ? 1 : 0);
                        else if (propertyname.Equals("AutoScheduleOption", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.AutoScheduleOption = (byte)((bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase)) ? 1 : 0);
                        else if (propertyname.Equals("AutoUpdateSerialIDOption", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.AutoUpdateSerialIDOption = (byte)((bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase)) ? 1 : 0);
                        else if (propertyname.Equals("ExpectedAccuracy", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.ExpectedAccuracy = Convert.ToByte(value);
                        else if (propertyname.Equals("CycleDuration", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.CycleDuration = Convert.ToInt32(value);
                        else if (propertyname.Equals("BinSequenceOption", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.BinSequenceOption = Convert.ToByte(value);
                        else if (propertyname.Equals("CycleEndDate", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.CycleEndDate = Convert.ToDateTime(value);
                        else if (propertyname.Equals("CycleEndDay", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.CycleEndDay = Convert.ToByte(value);
                        else if (propertyname.Equals("HideExpectedCountOption", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.HideExpectedCountOption = (bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase)) ? (byte)1 : (byte)0;
                        else if (propertyname.Equals("OverrideStartDate", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.OverrideStartDate = bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase);
                        else if (propertyname.Equals("OvrCycleStartDate", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.OvrCycleStartDate = Convert.ToDateTime(value);
                        else if (propertyname.Equals("StartDate", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.StartDate = Convert.ToDateTime(value);
                        else if (propertyname.Equals("SubCycleType", StringComparison.CurrentCultureIgnoreCase))
                            cycleCountSetting.SubCycleType = Convert.ToByte(value);


                        cycleCountSetting.ApplyEdit();

                        // StartDate is returned whichever field was edited, so the client can
                        // refresh it.
                        result = cycleCountSetting.StartDate.ToString();
                    }

                    #endregion
                }
            }
            catch (Exception e)
            {
                // Conversion and validation exceptions become ErrorMsg in the reply instead of
                // failing the request.
                strErr = e.Message;
            }

            // Success requires both no exception and no override validation error.
            JsonResult jr = Json(new
            {
                Success = string.IsNullOrEmpty(strErr) && string.IsNullOrEmpty(de.ErrorText),
                ErrorMsg = strErr,
                OverrideError = de.ErrorText,
                Value = result
            });

            return jr;

        }

        #region ICMModel Members
        /// <summary>
        /// Resolves models for the framework. For a crib on a POST, a cleaned key below 0 marks an
        /// unsaved record, so the in-memory ActiveObject is returned instead of querying. A key
        /// that does not clean to an int fails the "as int?" test and is looked up normally.
        /// </summary>
        object PrireZa.Web.Base.ICMModel.Get(object key, Type modelType)
        {
            object obj = null;

            // when an available crib is inserted, client side jump to the newly saved (in a new tab)
            // fancy tabs do not pass the cmd=new, we need to figure out if this a post and
            // if we have an active object with the same crib member number
            if (modelType.Equals(typeof(Crib)))
            {
                // keys that start with - are records that have not been saved, 
                // don't bother calling Get since that will result in failure
                if (Request.HttpMethod == "POST" &&
                    CleanKey(key) as int? < 0 && ActiveObject != null)
                {
                    obj = ActiveObject;
                }
                else
                {
                    obj = GetObject(CleanKey(key), false);
                }
            }
            else
            {
                try
                {
                    // Reads the type's static PrimaryKey name and uses the request value of that
                    // name as the key. If this fails, the key passed in is kept.
                    string name = (string)modelType.InvokeMember("PrimaryKey", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.FlattenHierarchy, null, null, null);
                    key = CleanKey(Request.Params[name]);
                }
                catch
                {
                }

                // Other types are fetched through the static Get of their business base; any
                // failure returns null.
                Type bizType = typeof(WORMapperBusinessBase<>).MakeGenericType(new Type[] { modelType });
                try
                {
                    obj = MethodCaller.CallMethod(bizType, "Get", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.FlattenHierarchy, key);
                }
                catch
                {
                }
            }
            return obj;

        }

        /// <summary>
        /// On a POST without cmd, an active crib is reused so posted values bind to it. Otherwise a
        /// new crib is created for the current site, and other types use their business base's
        /// static Create.
        /// </summary>
        object PrireZa.Web.Base.ICMModel.Create(Type modelType)
        {
            if (Request.HttpMethod == "POST" && Request["cmd"] == null &&
                ActiveObject != null && modelType.Equals(typeof(Crib)))
            {
                return ActiveObject;
            }
            else if (modelType.Equals(typeof(Crib)))
            {
                ActiveObject = WORMapperBusinessBase<Crib>.Create();
                ActiveObject.SiteID = ContextHelper.SiteID;
                return ActiveObject;
            }
            else
            {
                Type bizType = typeof(WORMapperBusinessBase<>).MakeGenericType(new Type[] { modelType });
                return MethodCaller.CallMethod(bizType, "Create", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.FlattenHierarchy);
            }

        }

        #endregion


        #region ISiteIDContext Members

        /// <summary>
        /// Gives the site context the site currently selected by the user.
        /// </summary>
        public string GetSiteID()
        {
            return ContextHelper.SelectedSiteID;
        }

        #endregion
    }
}
