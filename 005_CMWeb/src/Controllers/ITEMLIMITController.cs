/*
 * Serves the item limit pages: per-craft-code issue limits (Limit, Days, ItemLimitOption) kept on
 * either one inventory item or one item limit group, the employees each craft code covers, and the
 * items that belong to a group. A mode set through _ItemGroupCallback (0 items, 1 groups, 2 groups
 * with items) sets the session flag _showGroups. That flag decides whether edits go to
 * ActiveObject or to itemLimitGrpBindingSourceCurrent. Grid actions rebuild
 * CraftCodeIntermediateList for the current parent, and _Employees and _Items read it back to mark
 * assigned employees and grouped items. The Update actions toggle membership by marking an
 * existing row DeferredDelete or adding a new one, save the parent and answer with JSON success
 * and message. State that must outlive a request is kept in CMSession.Controller, while the
 * private fields hold lookups and caches for one controller instance only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using DevExpress.Web.Mvc;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;
using ValviVik.CribMaster.Util;
using System.Reflection;

namespace CMWeb.Controllers {
    /// <summary>
    /// Implements ICMModel through the explicit Create and Get below, and ISiteIDContext through
    /// GetSiteID.
    /// </summary>
    public class ITEMLIMITController : PropertyBasePageController<ITEMLIMITController, INVENTRY>, PrireZa.Web.Base.ICMModel, ISiteIDContext {
        /// <summary>
        /// Filter used for the last load of _INVENTRYList; GetINVENTRYList reloads when the list is
        /// still null or a newly built filter does not equal this one.
        /// </summary>
        private SQLFilterBuilder _prevFilter;
        private IList<INVENTRY> _INVENTRYList;
        /// <summary>
        /// _lookupGrp is the group whose ItemLimitGrpExt rows are indexed by ItemNumber in _lookup;
        /// _Items rebuilds the index only when the current group differs from it.
        /// </summary>
        private ItemLimitGrp _lookupGrp = null;
        private Dictionary<string, ItemLimitGrpExt> _lookup = new Dictionary<string, ItemLimitGrpExt>();
        /// <summary>
        /// Maps EmployeeID to the EmployeeCraft row of the craft code last indexed by _Employees;
        /// IsEmployeeInCraftCode reads it.
        /// </summary>
        private Dictionary<string, EmployeeCraft> _lookuplimit = new Dictionary<string, EmployeeCraft>();
        /// <summary>
        /// Craft code row whose employees _lookuplimit currently holds; it starts null on each
        /// instance.
        /// </summary>
        private IItemLimit _lastLimit = null;
        /// <summary>
        /// List modes taken from the filter value of _ItemGroupCallback and applied by
        /// ShowGroupsOrItems.
        /// </summary>
        const int LIST_MODE_ITEMS = 0;
        const int LIST_MODE_GROUPS = 1;
        const int LIST_MODE_GROUPSWITHITEMS = 2;
        /// <summary>
        /// Plain field rather than session-backed, so ItemLimits, which passes it to
        /// ShowGroupsOrItems, opens in item mode on a new instance.
        /// </summary>
        private int _nViewGroups = LIST_MODE_ITEMS;
        #region | Constants |

        /// <summary>
        /// Employee grid modes; only EMPLOYEE_SHOW_ASSIGNED narrows the list to craft code members,
        /// and every other value lists active employees.
        /// </summary>
        private const int EMPLOYEE_SHOW_NONE = 0;
        private const int EMPLOYEE_SHOW_ASSIGNED = 1;
        private const int EMPLOYEE_SHOW_ALL = 2;
        private SQLFilterBuilder _lastEmployeeFilter;
        #endregion
        #region | Parameter Properties |
        /// <summary>
        /// Session-held and true only in LIST_MODE_GROUPS, where limit and employee edits go to
        /// itemLimitGrpBindingSourceCurrent instead of ActiveObject.
        /// </summary>
        private bool _showGroups {
            get { return CMSession.Controller["_showGroups"] != null && Convert.ToBoolean(CMSession.Controller["_showGroups"].ToString()); }
            set { CMSession.Controller["_showGroups"] = value; }
        }
        /// <summary>
        /// Last filter value chosen in _ItemGroupCallback, kept as a string; it defaults to "0"
        /// (item mode) and is replayed on reset or refresh.
        /// </summary>
        private string _FilterSelected {
            get { return CMSession.Controller["_filterSelected"] == null ? "0" : CMSession.Controller["_filterSelected"].ToString(); }
            set { CMSession.Controller["_filterSelected"] = value; }
        }
        /// <summary>
        /// When true, GetINVENTRYList keeps only items already in the current group; _Items sets it
        /// only when its assigneditemsonly argument is given.
        /// </summary>
        private bool checkEditAssignedItemsOnly {
            get { return CMSession.Controller["checkEditAssignedItemsOnly"] != null && Convert.ToBoolean(CMSession.Controller["checkEditAssignedItemsOnly"].ToString()); }
            set { CMSession.Controller["checkEditAssignedItemsOnly"] = value; }
        }

        /// <summary>
        /// Craft code rows with their limits for the current item or group, rebuilt by
        /// RefreshCraftCodeIntermediateList and UpdateEmployeeGrpLimit; _Employees and ICMModel.Get
        /// read it.
        /// </summary>
        public List<CraftCodeIntermediate> CraftCodeIntermediateList {
            get { return CMSession.Controller["CraftCodeIntermediateList"] as List<CraftCodeIntermediate>; }
            set { CMSession.Controller["CraftCodeIntermediateList"] = value; }
        }

        public IList<ItemLimitGrp> itemLimitGrpBindingSourceDataSource {
            get { return CMSession.Controller["itemLimitGrpBindingSourceDataSource"] as IList<ItemLimitGrp>; }
            set { CMSession.Controller["itemLimitGrpBindingSourceDataSource"] = value; }
        }

        /// <summary>
        /// Group that group-mode edits and _Items work on, chosen by Id in _Items or
        /// RefreshCraftCodeIntermediateList.
        /// </summary>
        public ItemLimitGrp itemLimitGrpBindingSourceCurrent {
            get { return CMSession.Controller["ItemLimitGrpBindingSourceCurrent"] as ItemLimitGrp; }
            set { CMSession.Controller["ItemLimitGrpBindingSourceCurrent"] = value; }
        }
        #endregion
        protected ItemLimitGrpExt itemLimitGrpExt {
            get {
                return CMSession.Controller["_itemLimitGrpExt"] as ItemLimitGrpExt;
            }
            set {
                CMSession.Controller["_itemLimitGrpExt"] = value;
            }
        }
        /// <summary>
        /// Craft code whose employees _Employees shows; set from its argument, by
        /// UpdateCraftCodeLimit, and to the first row whenever the craft code list is rebuilt with
        /// rows.
        /// </summary>
        private string CurrentCraftCode {
            get { return CMSession.Controller["CurrentCraftCode"] as string; }
            set { CMSession.Controller["CurrentCraftCode"] = value; }
        }
        #region | Actions |
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult ItemLimits() {
            itemLimitGrpBindingSourceDataSource = null;

            ShowGroupsOrItems(_nViewGroups);
            CMSession.Controller["CraftCodeList"] = null;
            return View();
        }

        public bool GridEmployeeEnabled { get; set; }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(string pageId, INVENTRY viewmodel) {
            if (viewmodel.IsValid) {
                viewmodel = viewmodel.Save();
            }

            ActiveObject = viewmodel;
            return Json(new SaveJsonResult(viewmodel));
        }

        /// <summary>
        /// A reset command or refresh=TRUE clears the cached craft code, group and ItemLimitGrpExt
        /// data and uses the stored _FilterSelected in place of the sent filter. Example: stored
        /// "1" with cmd "reset" gives group mode again.
        /// </summary>
        public ActionResult _ItemGroupCallback(string filter, string cmd) {
            if (string.Equals(cmd, "reset", StringComparison.CurrentCultureIgnoreCase) || (Request["refresh"] != null && Request["refresh"].ToUpperInvariant().Equals("TRUE"))) {
                CraftCodeIntermediateList = null;
                CMSession.Controller["CraftCodeList"] = null;
                CMSession.Controller["itemLimitGrpBindingSourceDataSource"] = null;
                CMSession.Controller["_itemLimitGrpExt"] = null;
                filter = _FilterSelected;
            }
            // Convert.ToInt32 turns a null filter into 0 (item mode); a non-numeric value throws
            // FormatException.
            int filterValue = Convert.ToInt32(filter);
            _FilterSelected = filter;
            ShowGroupsOrItems(filterValue);
            return PartialView("_ItemGroupCallback");
        }

        /// <summary>
        /// Reapplies the mode without touching the cached lists or _FilterSelected.
        /// </summary>
        public ActionResult _ItemCraftCodeCallback(string filter) {
            int filterValue = Convert.ToInt32(filter);
            ShowGroupsOrItems(filterValue);
            return PartialView("_ItemCraftCodeCallback");
        }

        public ActionResult _ItemLimitsGrpGrid(string cmd, string flag) {
            // Reloads the groups visible under the site filter and keeps them in session for later
            // callbacks.
            itemLimitGrpBindingSourceDataSource = GetList(typeof(ItemLimitGrp), GetGroupListFilter()) as IList<ItemLimitGrp>;
            IList list = itemLimitGrpBindingSourceDataSource as IList;
            return PartialView(list);
        }

        public ActionResult _INVENTRYGrid(string cmd, string flag) {
            IList list = GetList(typeof(INVENTRY), GetItemListFilter());
            // When no item is active, the first row becomes ActiveObject, so the craft code and
            // employee grids have an item to show before the user picks one.
            if (ActiveObject == null && list != null && list.Count > 0) ActiveObject = list[0] as INVENTRY;
            return PartialView(list);
        }

        /// <summary>
        /// Shows items for group membership editing. A given Id selects that group; without one the
        /// session group is kept, or the first of all groups is taken when none is set.
        /// </summary>
        public ActionResult _Items(string Id, string assigneditemsonly) {
            if (!string.IsNullOrEmpty(Id))
                itemLimitGrpBindingSourceCurrent = ItemLimitGrp.Get(Id);
            else if (itemLimitGrpBindingSourceCurrent == null)
                itemLimitGrpBindingSourceCurrent = ItemLimitGrp.GetAll().FirstOrDefault();

            var itlimitgrp = itemLimitGrpBindingSourceCurrent;
            // Rebuilds the ItemNumber index only when the group changed since the last call on
            // this instance; since _lookupGrp starts null, the first call with a group always
            // indexes it.
            if (itlimitgrp != _lookupGrp) {
                _lookup.Clear();
                if (itlimitgrp != null) {
                    foreach (var x in itlimitgrp.ItemLimitGrpExtList)
                        _lookup[x.ItemNumber] = x;
                }
                _lookupGrp = itlimitgrp;
            }

            // The flag persists in session, so a missing argument keeps the previous choice.
            if (!string.IsNullOrEmpty(assigneditemsonly)) checkEditAssignedItemsOnly = bool.TrueString.Equals(assigneditemsonly, StringComparison.CurrentCultureIgnoreCase);
            if (_INVENTRYList == null) GetINVENTRYList();
            var list = GetINVENTRYList();
            // Item numbers already in the group, for the view to mark the matching rows.
            if (_lookupGrp != null) ViewData["ItemLimitGrpExtList"] = _lookupGrp.ItemLimitGrpExtList.Select(q => q.ItemNumber).ToArray();
            var retval = PartialView((IList<INVENTRY>)list);
            return retval;
        }

        /// <summary>
        /// Toggles item key in the current group: an existing row is marked DeferredDelete for
        /// removal on save, otherwise a new row is added, and the group is saved only when valid.
        /// Any exception, including one from having no current group, returns success false with
        /// its message.
        /// </summary>
        public ActionResult UpdateItemLimitGrpLimit(string key, string value) {
            string errorMessage = null;
            try {
                var q = itemLimitGrpBindingSourceCurrent.ItemLimitGrpExtList.FirstOrDefault(q2 => q2.ItemNumber == key);
                if (q != null) {
                    q.DeferredDelete = true;
                } else {
                    q = itemLimitGrpBindingSourceCurrent.ItemLimitGrpExtList.AddNew();
                    q.ItemNumber = key;
                }

                if (itemLimitGrpBindingSourceCurrent.IsValid)
                    itemLimitGrpBindingSourceCurrent = itemLimitGrpBindingSourceCurrent.Save();
            }
            catch (Exception ex) {
                errorMessage = ex.Message;

            }

            var retval = Json(new
            {
                success = string.IsNullOrEmpty(errorMessage),
                message = errorMessage
            });

            return retval;
        }
        #endregion
        /// <summary>
        /// Shows the employee grid for CurrentCraftCode and puts the IDs of employees assigned to
        /// it in ItemLimitEmpList. The EmployeeID lookup is rebuilt only when the matching craft
        /// code row differs from _lastLimit.
        /// </summary>
        public ActionResult _Employees(string craftcode, string empfilter) {
            if (!string.IsNullOrEmpty(craftcode)) CurrentCraftCode = craftcode;
            if (CraftCodeIntermediateList != null) {
                var ccitem = CraftCodeIntermediateList.FirstOrDefault(q => q.CraftCode == this.CurrentCraftCode);
                if (ccitem != _lastLimit) {
                    _lookuplimit.Clear();
                    if (ccitem != null) {
                        var empcraft = ccitem.EmployeeCraftList;

                        // Employees are indexed and the grid enabled only when the row has data;
                        // otherwise the lookup stays empty and no employee is marked.
                        if (empcraft != null && ((IItemLimit)ccitem).HaveData) {
                            GridEmployeeEnabled = true;
                            foreach (EmployeeCraft x in empcraft)
                                _lookuplimit[x.EmployeeID] = x;
                        }
                        else
                            GridEmployeeEnabled = false;

                        // Stored in session because the property itself lives only on this
                        // controller instance.
                        CMSession.Controller["GridEmployeeEnabled"] = GridEmployeeEnabled;
                    }

                    _lastLimit = ccitem;
                }
            }

            // The mode persists in session; with no stored value it is EMPLOYEE_SHOW_ASSIGNED.
            if (!string.IsNullOrEmpty(empfilter)) _nViewEmployee = Convert.ToInt32(empfilter);
            var EmployeeList = RefreshEmployeeList(_nViewEmployee, CurrentCraftCode);

            var relevantEmployeeList = new List<EMPLOYEE>();
            // IsEmployeeInCraftCode treats rows marked DeferredDelete as unassigned, so such
            // employees are left out.
            foreach (var emp in EmployeeList)
                if (IsEmployeeInCraftCode(emp.Id)) relevantEmployeeList.Add(emp);

            ViewData["ItemLimitEmpList"] = relevantEmployeeList.Select(q => q.Id).ToArray();

            var retval = PartialView(EmployeeList);
            return retval;
        }

        /// <summary>
        /// Toggles employee key on the craftcode limit of the current group (group mode) or of
        /// ActiveObject. A craft code that has no limit gets a localized error and nothing changes.
        /// </summary>
        public ActionResult UpdateEmployeeGrpLimit(string key, string value, string craftcode) {
            string errorMessage = null;
            try {
                IItemLimitParent ilp = null;
                if (_showGroups)
                    ilp = itemLimitGrpBindingSourceCurrent;
                else
                    ilp = ActiveObject;

                var limit = ilp.GetLimitList().FirstOrDefault(x => x.CraftCode == craftcode);
                if (limit == null) {
                    errorMessage = MultiLanguageHelper.Localize("Unable_to_assign_a_CraftCode_without_a_limit");
                    return Json(new
                    {
                        success = string.IsNullOrEmpty(errorMessage),
                        message = errorMessage,
                        key
                    });
                }

                // An existing assignment is marked DeferredDelete for removal on save; otherwise a
                // new EmployeeCraft row is added.
                EmployeeCraft q = limit.EmployeeCraftList.FirstOrDefault(q2 => q2.EmployeeID == key);
                if (q != null) {
                    q.DeferredDelete = true;
                }
                else if (limit != null) {
                    q = limit.EmployeeCraftList.AddNew();
                    q.EmployeeID = key;
                }

                if (_showGroups) {
                    if (itemLimitGrpBindingSourceCurrent.IsValid)
                        itemLimitGrpBindingSourceCurrent = itemLimitGrpBindingSourceCurrent.Save();
                }
                else {
                    if (ActiveObject.IsValid)
                        ActiveObject = ActiveObject.Save();
                }

                // Rebuilds the craft code rows from the saved parent so the next _Employees call
                // indexes the updated EmployeeCraftList; key is echoed so the caller can find its
                // row.
                var cc = CMSession.Controller["CraftCodeList"] as IList<CraftCode>;
                this.CraftCodeIntermediateList = CraftCodeIntermediate.GetList(_showGroups ? (IItemLimitParent)itemLimitGrpBindingSourceCurrent : ActiveObject, cc, ContextHelper.SelectedSiteID);
            }
            catch (Exception ex) {
                errorMessage = ex.Message;
            }

            var retval = Json(new
            {
                success = string.IsNullOrEmpty(errorMessage),
                message = errorMessage,
                key
            });

            return retval;
        }

        /// <summary>
        /// True only when the employee has a row in _lookuplimit that is not marked DeferredDelete;
        /// the assignment inside the if yields false for a missing key.
        /// </summary>
        private bool IsEmployeeInCraftCode(string employeeID) {
            EmployeeCraft ec;
            bool retval;
            if (retval = _lookuplimit.TryGetValue(employeeID, out ec))
                retval = !ec.DeferredDelete;
            return retval;
        }

        /// <summary>
        /// New unsaved craft code for the popup, its site set to the selected site or, when none is
        /// selected, ContextHelper.SiteID.
        /// </summary>
        public ActionResult _CraftCodePopup(string code) {
            CraftCode newCC = CraftCode.Create();
            newCC.CraftCodeSiteID = string.IsNullOrEmpty(ContextHelper.SelectedSiteID) ? ContextHelper.SiteID : ContextHelper.SelectedSiteID;
            return this.PartialView("_CraftCodePopup", newCC);
        }

        /// <summary>
        /// New unsaved group for the popup, with the same site default as the craft code popup.
        /// </summary>
        public ActionResult _ItemLimitGroupPopup(string code) {
            ItemLimitGrp ilg = ItemLimitGrp.Create();
            ilg.SiteID = string.IsNullOrEmpty(ContextHelper.SelectedSiteID) ? ContextHelper.SiteID : ContextHelper.SelectedSiteID;
            return this.PartialView("_ItemLimitGroupPopup", ilg);
        }

        /// <summary>
        /// Rebuilds the craft code rows for the item or group given by Id, then renders them.
        /// </summary>
        public ActionResult _CraftCodesLimitsGrid(string Id, string childid, string cmd) {
            RefreshCraftCodeIntermediateList(Id);
            return PartialView(CraftCodeIntermediateList);
        }

        /// <summary>
        /// Builds CraftCodeIntermediateList for the current group (group mode) or ActiveObject
        /// (item mode) and points CurrentCraftCode at its first row. Any exception is swallowed,
        /// leaving whatever state was reached.
        /// </summary>
        private void RefreshCraftCodeIntermediateList(string Id) {
            try {
                if (_showGroups) {
                    if (!string.IsNullOrEmpty(Id))
                        itemLimitGrpBindingSourceCurrent = ItemLimitGrp.Get(Id);

                    // Falls back to the first of all groups without storing it as the current
                    // group.
                    var ilg = (itemLimitGrpBindingSourceCurrent != null ? itemLimitGrpBindingSourceCurrent : ItemLimitGrp.GetAll().FirstOrDefault());

                    if (ilg != null) {
                        // The craft code list is loaded once and kept until a reset or an item
                        // change clears it; DefaultInterval is set to 0 each time it loads.
                        if (CMSession.Controller["CraftCodeList"] == null) {
                            CMSession.Controller["CraftCodeList"] = GetSelectedTypeGrid<CraftCode>(PermissionType.View) as IList<CraftCode>;
                            CraftCodeIntermediate.DefaultInterval = 0;
                        }
                        CraftCodeIntermediateList = CraftCodeIntermediate.GetList(ilg, CMSession.Controller["CraftCodeList"] as IList<CraftCode>, ContextHelper.SelectedSiteID);
                    }
                }
                else {
                    if (!string.IsNullOrEmpty(Id)) {
                        // Switching to another item drops the cached craft code data so it is
                        // rebuilt for the new item.
                        if (ActiveObject != null && Id != ActiveObject.ItemNumber) {
                            CraftCodeIntermediateList = null;
                            CMSession.Controller["CraftCodeList"] = null;
                        }
                    }
                    if (CMSession.Controller["CraftCodeList"] == null) {
                        CMSession.Controller["CraftCodeList"] = GetSelectedTypeGrid<CraftCode>(PermissionType.View) as IList<CraftCode>;
                        CraftCodeIntermediate.DefaultInterval = 0;
                    }

                    // With no Id, the first item in the table becomes active: from an editable root
                    // list, as the items grid's (GetList), so it is saved on its own.
                    ActiveObject = !string.IsNullOrEmpty(Id) ? INVENTRY.Get(Id) : INVENTRY.GetEditableRootList(string.Empty).FirstOrDefault();

                    if (ActiveObject != null) {
                        CraftCodeIntermediateList = CraftCodeIntermediate.GetList(ActiveObject, CMSession.Controller["CraftCodeList"] as IList<CraftCode>, ContextHelper.SelectedSiteID);
                    }
                }

                // An empty list leaves CurrentCraftCode unchanged.
                if (CraftCodeIntermediateList != null && CraftCodeIntermediateList.Count > 0) {
                    CurrentCraftCode = CraftCodeIntermediateList[0].CraftCode;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Edits one property (Days, Limit or ItemLimitOption) of the key craft code limit on the
        /// group or ActiveObject, adding the limit when missing. It returns the resulting days and
        /// option so the grid can show values the code filled in.
        /// </summary>
        public ActionResult UpdateCraftCodeLimit(string key, string propertyname, string value) {
            bool IsNewCraftCodeFlag = false;
            string errorMessage = null;
            IItemLimitParent ilp = null;
            if (_showGroups)
                ilp = itemLimitGrpBindingSourceCurrent;
            else
                ilp = ActiveObject;

            // This lookup runs before the try, so an exception here is not turned into a JSON
            // error.
            var limit = ilp.GetLimitList().FirstOrDefault(x => x.CraftCode == key);

            string daysvalue = String.Empty;
            string itemlimitvalue = String.Empty;
            try {
                if (limit == null) {
                    limit = ilp.AddLimit(key);
                    IsNewCraftCodeFlag = true;
                }

                if (limit != null) {
                    if (propertyname.Equals("Days", StringComparison.CurrentCultureIgnoreCase)) {
                        // Empty clears Days; a non-numeric value throws and comes back as the
                        // message.
                        limit.Days = string.IsNullOrEmpty(value) ? (int?)null : Convert.ToInt32(value);
                    }
                    else if (propertyname.Equals("Limit", StringComparison.CurrentCultureIgnoreCase)) {
                        // Clearing Limit marks the whole limit row for deletion and sets the flag
                        // so the craft code list is rebuilt without it.
                        if (string.IsNullOrEmpty(value)) {
                            limit.DeferredDelete = true;
                            IsNewCraftCodeFlag = true;
                        }
                        else {
                            limit.Limit = Convert.ToInt32(value);
                            limit.DeferredDelete = false;
                        }
                    }
                    else if (propertyname.Equals("ItemLimitOption", StringComparison.CurrentCultureIgnoreCase))
                        limit.ItemLimitOption = bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase);

                    // A limit without a period gets the DefaultLimitInterval option, or 1 when it
                    // is unset. Example: Limit 5 with empty Days saves Days as that setting, 1 by
                    // default.
                    if (limit.Limit != null && (limit.Days == null || limit.Days == 0))
                        limit.Days = GlobalSettingsCache.Get("Options", "DefaultLimitInterval", 1);

                    // With neither limit nor period the option is cleared, unless the option
                    // itself is what is being edited.
                    if (!propertyname.Equals("ItemLimitOption", StringComparison.CurrentCultureIgnoreCase) && (limit.Limit == null && (limit.Days == null || limit.Days == 0))) limit.ItemLimitOption = false;

                    // A limit marked for deletion returns empty days and option values.
                    if (!limit.DeferredDelete) {
                        daysvalue = limit.Days.ToString();
                        itemlimitvalue = limit.ItemLimitOption.ToString();
                    }
                }
                if (_showGroups) {
                    if (itemLimitGrpBindingSourceCurrent.IsValid)
                        itemLimitGrpBindingSourceCurrent = itemLimitGrpBindingSourceCurrent.Save();
                }
                else {
                    if (ActiveObject.IsValid)
                        ActiveObject = ActiveObject.Save();
                }

                CurrentCraftCode = key;
            }
            catch (Exception ex) {
                errorMessage = ex.Message;
            }

            // The rebuild also sets CurrentCraftCode to the first row when the list has rows,
            // replacing the key set above.
            if (IsNewCraftCodeFlag) RefreshCraftCodeIntermediateList((!_showGroups ? ActiveObject.ItemNumber : itemLimitGrpBindingSourceCurrent.ItemLimitGrpNo.ToString()));
            var retval = Json(new
            {
                success = string.IsNullOrEmpty(errorMessage),
                message = errorMessage,
                key,
                value = daysvalue,
                IsNewCraftCode = IsNewCraftCodeFlag,
                itemlimitvalue
            });

            return retval;
        }

        /// <summary>
        /// Creates and saves a group from the popup fields; an empty number becomes 0. success
        /// needs a valid object and no exception, and message lists only error-severity broken
        /// rules.
        /// </summary>
        public ActionResult AddNewItemLimitGroup(string GrpName, string ItemLimitGrpNo, string NewSiteID, string GrpDescription, string GrpComments) {

            string errorMessage = null; var newILG = ItemLimitGrp.Create();
            try {
                newILG.GrpName = GrpName;
                newILG.ItemLimitGrpNo = string.IsNullOrEmpty(ItemLimitGrpNo) ? 0 : Convert.ToInt32(ItemLimitGrpNo);
                newILG.SiteID = NewSiteID;
                newILG.GrpDescription = GrpDescription;
                newILG.GrpComments = GrpComments;

                if (newILG.IsValid) newILG = newILG.Save();

            }
            catch (Exception ex) {
                errorMessage = ex.Message;
            }

            var retval = Json(new
            {
                success = newILG.IsValid && string.IsNullOrEmpty(errorMessage),
                message = newILG.BrokenRulesCollection.Where(q => q.Severity == Csla.Validation.RuleSeverity.Error),
                errorMessage
            });

            return retval;
        }

        /// <summary>
        /// Same pattern for a craft code; an empty hourly rate becomes 0, and other values are
        /// parsed by Convert.ToDecimal under the current culture.
        /// </summary>
        public ActionResult AddNewCraftCode(string CraftCodeMember, string CraftDescription, string CraftCodeSiteID, string CraftHourlyRate) {

            string errorMessage = null; var newILG = CraftCode.Create();
            try {
                newILG.CraftCodeMember = CraftCodeMember;
                newILG.CraftDescription = CraftDescription;
                newILG.CraftCodeSiteID = CraftCodeSiteID;
                newILG.CraftHourlyRate = string.IsNullOrEmpty(CraftHourlyRate) ? 0: Convert.ToDecimal(CraftHourlyRate);

                if (newILG.IsValid) newILG = newILG.Save();

            }
            catch (Exception ex) {
                errorMessage = ex.Message;
            }

            var retval = Json(new
            {
                success = newILG.IsValid && string.IsNullOrEmpty(errorMessage),
                message = newILG.BrokenRulesCollection.Where(q => q.Severity == Csla.Validation.RuleSeverity.Error),
                errorMessage
            });

            return retval;
        }

        /// <summary>
        /// For INVENTRY, a POST without cmd reuses the existing ActiveObject; otherwise a new item
        /// is created and made active. Other types come from the static CreateChild of
        /// WORMapperBusinessBase&lt;modelType&gt;, or from Create when that throws or returns null.
        /// </summary>
        object PrireZa.Web.Base.ICMModel.Create(Type modelType) {
            object retval = null;
            if (modelType.Equals(typeof(ValviVik.CribMaster.Data.INVENTRY))) {
                if (Request.HttpMethod == "POST" && Request["cmd"] == null && ActiveObject != null) retval = ActiveObject;
                else { retval = ValviVik.CribMaster.Data.INVENTRY.Create(); ActiveObject = retval as ValviVik.CribMaster.Data.INVENTRY; }
            }
            if (retval == null) {
                var x = typeof(WORMapperBusinessBase<>).MakeGenericType(modelType);

                try { retval = MethodCaller.CallMethod(x, "CreateChild", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod); }
                catch { }
                if (retval == null) retval = MethodCaller.CallMethod(x, "Create", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod);
            }
            return retval;
        }


        /// <summary>
        /// Craft code rows come from CraftCodeIntermediateList, matched case-insensitively on the
        /// childid request value rather than on key.
        /// </summary>
        object PrireZa.Web.Base.ICMModel.Get(object key, Type modelType) {

            object retval = null;
            if (modelType.Equals(typeof(ValviVik.CribMaster.Data.Util.CraftCodeIntermediate))) {
                key = CleanKey(Request.Params["childid"]);
                retval = CraftCodeIntermediateList.FirstOrDefault(q => q.CraftCode.Equals(key.ToString(), StringComparison.CurrentCultureIgnoreCase));
            }

            else if (modelType.Equals(typeof(ValviVik.CribMaster.Data.INVENTRY))) {
                // On a POST, a negative integer key maps to ActiveObject; any other key is loaded
                // through GetObject.
                if (Request.HttpMethod == "POST" && CleanKey(key) is int && (int)CleanKey(key) < 0 && ActiveObject != null) retval = ActiveObject;
                else retval = GetObject(CleanKey(key), false);
            }
            else {
                // For other types the key is the request value named by the static PrimaryKey
                // property; if that lookup fails the passed key is kept, and a failing Get gives
                // null.
                try { key = CleanKey(Request.Params[(string)modelType.InvokeMember("PrimaryKey", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.Static, null, null, null)]); }
                catch { }
                var objType = typeof(WORMapperBusinessBase<>).MakeGenericType(modelType);

                try { retval = MethodCaller.CallMethod(objType, "Get", BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod, new[] { key }); }
                catch { }
            }
            return retval;
        }

        #region | Helpers |

        /// <summary>
        /// With full site filtering and crib security, items must be stocked at a station in a crib
        /// the user can reach, with both site and crib access nonzero, narrowed to the selected
        /// site when one is set. Simple site filtering applies the station site filter only when a
        /// site is selected; otherwise the filter is empty and every item qualifies.
        /// </summary>
        private SQLFilterBuilder GetItemListFilter() {
            var retval = new SQLFilterBuilder();

            if (SiteFilterManager.IsSiteFilteringActive && GlobalSettingsCache.CribSecurity) {
                if (string.IsNullOrEmpty(ContextHelper.SelectedSiteID))
                    retval.AppendFormat("EXISTS (SELECT * FROM STATION WHERE STATION.ITEM=INVENTRY.ITEMNUMBER AND EXISTS (select * from vemployeesitecrib t2 where STATION.crib=t2.crib AND t2.employeeid={0} AND t2.siteaccessoption <> 0 AND t2.CribAccessOption<> 0))", ContextHelper.UserID);
                else
                    retval.AppendFormat("EXISTS (SELECT * FROM STATION WHERE STATION.ITEM=INVENTRY.ITEMNUMBER AND EXISTS (select * from vemployeesitecrib t2 where STATION.crib=t2.crib AND t2.employeeid={0} AND t2.siteaccessoption <> 0 AND t2.CribAccessOption<> 0 AND T2.SITEID={1}))", ContextHelper.UserID, ContextHelper.SelectedSiteID);
            }
            else if (SiteFilterManager.IsSimpleSiteFilteringActive && !string.IsNullOrEmpty(ContextHelper.SelectedSiteID))
                retval.AppendFormat("EXISTS (SELECT * FROM STATION WHERE STATION.ITEM=INVENTRY.ITEMNUMBER AND " + SiteFilterManager.Global.GetSiteFilter("STATION").InFilterString + ")", ContextHelper.SelectedSiteID);

            return retval;
        }

        /// <summary>
        /// Results that ServerModeRecommended judges large against ServerModeThreshold load as a
        /// paged editable list; smaller ones load whole.
        /// </summary>
        private static IList GetList(Type listObjectType, SQLFilterBuilder whereClause) {
            return ObjectListFactory.ServerModeRecommended(listObjectType, whereClause.GetFilterString(), ObjectListFactory.ServerModeThreshold, whereClause.Parameters)
                ? ObjectListFactory.GetPagedEditableRootList(listObjectType, whereClause.GetFilterString(), string.Empty, whereClause.Parameters)
                : ObjectListFactory.GetEditableRootList(listObjectType, whereClause.GetFilterString(), string.Empty, whereClause.Parameters);
        }

        /// <summary>
        /// Keeps groups in sites the user has access to, narrowed to the selected site when one is
        /// set; simple site filtering uses the SITEID in-filter only when a site is selected.
        /// </summary>
        private SQLFilterBuilder GetGroupListFilter() {
            var retval = new SQLFilterBuilder();

            if (SiteFilterManager.IsSiteFilteringActive) {
                if (string.IsNullOrEmpty(ContextHelper.SelectedSiteID))
                    retval.AppendFormat("EXISTS (select * from VEMPLOYEESITE t2 where ItemLimitGrp.SITEID=t2.siteid AND t2.employeeid={0} AND t2.siteaccessoption <> 0)", ContextHelper.UserID);
                else
                    retval.AppendFormat("EXISTS (select * from VEMPLOYEESITE t2 where ItemLimitGrp.SITEID=t2.siteid AND T2.SITEID={0} AND t2.employeeid={1} AND t2.siteaccessoption <> 0) ", ContextHelper.SelectedSiteID, ContextHelper.UserID);
            }
            else if (SiteFilterManager.IsSimpleSiteFilteringActive && !string.IsNullOrEmpty(ContextHelper.SelectedSiteID))
                retval.AppendFormat(SiteFilterManager.CreateInSiteFilter("ItemLimitGrp", "SITEID", "SITEID", "", ""), ContextHelper.SelectedSiteID);


            return retval;
        }

        #endregion
        private int _nViewEmployee {
            get { return CMSession.Controller["_nViewEmployee"] == null ? EMPLOYEE_SHOW_ASSIGNED : Convert.ToInt32(CMSession.Controller["_nViewEmployee"].ToString()); }
            set { CMSession.Controller["_nViewEmployee"] = value; }
        }

        /// <summary>
        /// Same site rules as GetGroupListFilter, applied to EMPLOYEE.EMPLOYEESITEID.
        /// </summary>
        private SQLFilterBuilder GetEmployeeListFilter() {
            var retval = new SQLFilterBuilder();

            if (SiteFilterManager.IsSiteFilteringActive) {
                if (string.IsNullOrEmpty(ContextHelper.SelectedSiteID))
                    retval.AppendFormat("EXISTS (select * from VEMPLOYEESITE t2 where EMPLOYEE.EMPLOYEESITEID=t2.siteid AND t2.employeeid={0} AND t2.siteaccessoption <> 0)", ContextHelper.UserID);
                else
                    retval.AppendFormat("EXISTS (select * from VEMPLOYEESITE t2 where EMPLOYEE.EMPLOYEESITEID=t2.siteid AND T2.SITEID={0} AND t2.employeeid={1} AND t2.siteaccessoption <> 0) ", ContextHelper.SelectedSiteID, ContextHelper.UserID);
            }
            else if (SiteFilterManager.IsSimpleSiteFilteringActive && !string.IsNullOrEmpty(ContextHelper.SelectedSiteID))
                retval.AppendFormat(SiteFilterManager.Global.GetSiteFilter("EMPLOYEE").InFilterString, ContextHelper.SelectedSiteID);

            return retval;
        }

        /// <summary>
        /// Assigned mode with a craft code keeps employees who have an EMPLOYEECRAFT row for it,
        /// and without a craft code adds nothing to the site filter; any other mode keeps active
        /// employees only. Example: mode 2 lists employees whose EMPLOYEEINACTIVE is null or 0.
        /// </summary>
        private IList<EMPLOYEE> RefreshEmployeeList(int _nViewEmployee, string craftCode) {
            SQLFilterBuilder filter = GetEmployeeListFilter();
            if (_nViewEmployee == EMPLOYEE_SHOW_ASSIGNED) {
                if (!string.IsNullOrEmpty(craftCode)) filter.AppendWhereSQL("AND", "EXISTS (SELECT * FROM EMPLOYEECRAFT WHERE EMPLOYEEID=ID AND CRAFTCODE={0})", craftCode);
            } else
                filter.AppendWhereSQL("AND", "(EMPLOYEEINACTIVE IS NULL OR EMPLOYEEINACTIVE=0)");


            IList<EMPLOYEE> retval = null;
            if (!filter.Equals(_lastEmployeeFilter)) {
                retval = (IList<EMPLOYEE>)ObjectListFactory.GetReadOnlyList(typeof(ValviVik.CribMaster.Data.EMPLOYEE), filter.GetFilterString(), "ID", filter.Parameters);
            }

            return retval;
        }

        /// <summary>
        /// Clears both view flags, then sets flagShowItems for mode 2, or _showGroups and
        /// flagShowGroups for mode 1; any other value, such as 0, leaves item mode.
        /// </summary>
        private void ShowGroupsOrItems(int nView) {
            TempData["flagShowItems"] = null;
            TempData["flagShowGroups"] = null;
            _showGroups = false;
            _nViewGroups = nView;

            if (nView == LIST_MODE_GROUPSWITHITEMS) {
                TempData["flagShowItems"] = true;
            }
            else if (nView == LIST_MODE_GROUPS) {
                _showGroups = true;
                TempData["flagShowGroups"] = _showGroups;
            }
        }

        /// <summary>
        /// Active items under the site filter, optionally only those in the current group, with -1
        /// bound as the group number when no group is current. The read-only list is cached in
        /// _INVENTRYList and reloaded only for a new filter.
        /// </summary>
        private IList<INVENTRY> GetINVENTRYList() {
            SQLFilterBuilder filter = GetItemListFilter();
            filter.AppendWhereSQL("AND", "(INACTIVEITEM=0 OR INACTIVEITEM IS NULL)");
            if (checkEditAssignedItemsOnly)
                filter.AppendWhereSQL("AND", "EXISTS (SELECT * FROM ITEMLIMITGRPEXT WHERE ITEMLIMITGRPNO={0} AND ITEMLIMITGRPEXT.ITEMNUMBER=INVENTRY.ITEMNUMBER)", ((itemLimitGrpBindingSourceCurrent == null) ? -1 : itemLimitGrpBindingSourceCurrent.ItemLimitGrpNo));
            if (_INVENTRYList == null || !filter.Equals(_prevFilter)) {
                _INVENTRYList = (IList<INVENTRY>)(ObjectListFactory.GetReadOnlyList(typeof(INVENTRY), filter.GetFilterString(), "ITEMNUMBER", filter.Parameters));
                _prevFilter = filter;
            }
            return _INVENTRYList;
        }

        /// <summary>
        /// Returns the selected site, which is empty when none is selected.
        /// </summary>
        string ISiteIDContext.GetSiteID() {
            return ContextHelper.SelectedSiteID;
        }
    }


}
