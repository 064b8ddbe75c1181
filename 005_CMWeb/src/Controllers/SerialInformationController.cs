/*
 * Drives the web pages for one serialized item (a gauge, weld torch or inspection tool): its
 * property page, list filtering, status changes with crib bins, status history, usage and
 * certification dates. Most actions load the item into ActiveObject, change it or a pending
 * StatusSetter, and answer with a view, a partial view or JSON for the client. The pending status
 * change, the status list, the bin list, the reason codes and the history stack live in page
 * session, so they carry over between the separate AJAX requests of one page. The StatusSetter is
 * rebuilt whenever it is set to null or no longer matches the active serial, so actions that
 * replace the item reset it before reading it.
 */
using CMWeb.Controllers;
using Csla;
using Csla.WORMapper;
using DevExpress.Data.Filtering;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers.SerialItemManager;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Util;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ValviVik.CribMaster.Util;
using System.Net.Http;
using System.Web.UI;
using System.Web;

namespace CMWeb.Controllers
{
    /// <summary>
    /// Property-page controller for ItemSerial. It also acts as the model factory (ICMModel) and
    /// site-id source (ISiteIDContext) used by the base page code.
    /// </summary>
    public class SerialInformationController : PropertyBasePageController<SerialInformationController, ItemSerial>, ICMModel, ISiteIDContext
    {
        /// <summary>
        /// Only valid within one request: ParentHistory sets it just before GetParentItemSerial
        /// reads it, so that call order must be kept.
        /// </summary>
        private ItemSerial _itemSerial = null;
        /// <summary>
        /// Stack of serials left behind while walking up to parent records in the status-history
        /// grid. It is kept in page session because each step of the walk is a separate request.
        /// </summary>
        private Stack<ItemSerial> _stkPreviousItemSerial
        {
            get
            {
                return CMSession.Page["StkPreviousItemSerial"] as Stack<ItemSerial>;
            }
            set
            {
                CMSession.Page["StkPreviousItemSerial"] = value;
            }
        }
        /// <summary>
        /// Filled by the usage actions from a fresh fetch on each call. Nothing carries over
        /// between requests.
        /// </summary>
        protected GaugeUsageCalculator _gaugeUsageCalculator = null;

        protected override Type ObjectType
        {
            get
            {
                return typeof(ItemSerial);
            }
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id, string param)
        {
            // The permission check runs before any load, so a user without view or edit rights
            // gets an exception, not a "record not found" view.
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(UserID + " does not have access to view this page.");

            // The second argument is true here and false in the status actions. Its meaning is
            // defined by the base controller.
            this.ActiveObject = GetObject(id, true);
            if (this.ActiveObject == null)
                return View("RecordNotFound");

            // A refKey request parameter overrides the loaded item number, so the page can open
            // with the item number already filled in.
            if (Request.Params["refKey"] != null)
                this.ActiveObject.ItemNumber = Request.Params["refKey"].ToString();
            ViewData.Model = this.ActiveObject;

            // Each broken rule adds two errors under its property: first the description, then the
            // severity name. A rule on ItemNumber therefore yields its message followed by, for
            // example, "Error". The view can then read both from ModelState.
            if (!this.ActiveObject.IsValid)
            {
                ModelState.Clear();
                foreach (var brokenRule in this.ActiveObject.BrokenRulesCollection)
                {
                    ModelState.AddModelError(brokenRule.Property, brokenRule.Description);
                    ModelState.AddModelError(brokenRule.Property, brokenRule.Severity.ToString());
                }
            }
            // The optional param names the tab to open. If it is empty, the view picks its own
            // default tab.
            if (!string.IsNullOrEmpty(param))
                ViewData["SelectTab"] = param;
            return View();
        }

        [HttpPost]
        public override ActionResult _Properties(string cmd, string Id)
        {
            // Falls back to the object selected for the page when none is loaded in this request.
            if (this.ActiveObject == null)
                this.ActiveObject = GetSelectedObject();
            // Stores the item-number filter used by the crib-bin lookup, so later bin pickers only
            // show bins for this item. For item AB'C the stored filter is ItemNumber='AB''C'.
            if (this.ActiveObject != null)
                CMSession.Page["CribBin_SerialIDItemNumberFilter"] = string.IsNullOrEmpty(ActiveObject.ItemNumber) ? string.Empty : ItemNumberFilter(ActiveObject.ItemNumber);

            return base._Properties(cmd, Id);
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(ItemSerial viewmodel)
        {

            // Custom field values are copied into the posted model before saving, so they are part
            // of what SaveModel writes.
            this.GetCustomFieldsValues<ItemSerial>(viewmodel);

            // After a successful save the pending status setter is dropped. The next read rebuilds
            // it from the saved object, not from the pre-save state.
            if (this.SaveModel(viewmodel))
                this.statusSetterBindingSource = null;
            return this.Json(new SaveJsonResult(viewmodel));
        }

        /// <summary>
        /// One grid action handles three requests. StatusHistory selects a walk up to the parent, a
        /// step back, or (for any other value) a plain display. currentHistory carries the serial
        /// shown last.
        /// </summary>
        public ActionResult _PropertiesStatusHistoryGrid(string Id, string StatusHistory, string pageId, string currentHistory)
        {
            this.ActiveObject = GetSelectedObject();
            ViewData["CurrentHistory"] = currentHistory;
            switch (StatusHistory)
            {
                case "ParentHistory":
                    this.ParentHistory();
                    break;
                case "PreviousHistory":
                    this.PreviousHistory();
                    break;
                default:
                    // Without a current serial this is a fresh view of the active item, so the
                    // back stack is reset. With one, that serial's history is shown again.
                    ItemSerial itemSerial = this.ActiveObject;
                    if (ViewData["CurrentHistory"] != null)
                    {
                        itemSerial = (ItemSerial)ItemSerial.Get(ViewData["CurrentHistory"]);
                    }
                    else
                    {
                        this._stkPreviousItemSerial = new Stack<ItemSerial>();
                        this._stkPreviousItemSerial.Clear();
                    }
                    ViewData["StatusHistoryList"] = itemSerial.StatusHistory;
                    ViewData["ParentHistoryID"] = itemSerial.ParentID;
                    ViewData["CurrentHistory"] = itemSerial.SerialID;
                    break;
            }
            // The view gets the depth of the back stack and can use it to decide whether a
            // "previous" step is possible.
            ViewData["ItemSerialCount"] = this._stkPreviousItemSerial.Count;

            return PartialView();
        }

        /// <summary>
        /// Pushes the serial being shown, then shows its parent's history. If there is no parent,
        /// nothing changes and the stack is not pushed, so back steps stay paired with parent
        /// steps.
        /// </summary>
        public void ParentHistory()
        {
            _itemSerial = (ItemSerial)ItemSerial.Get(ViewData["CurrentHistory"]);

            ItemSerial parentObj = GetParentItemSerial();
            if (parentObj != null)
            {
                this._stkPreviousItemSerial.Push(_itemSerial);
                ViewData["CurrentHistory"] = parentObj.SerialID;
                ViewData["StatusHistoryList"] = parentObj.StatusHistory;
                ViewData["ParentHistoryID"] = parentObj.ParentID;
            }
        }

        /// <summary>
        /// Pops the last serial pushed by ParentHistory and shows its history. On an empty stack
        /// nothing changes.
        /// </summary>
        public void PreviousHistory()
        {
            if (this._stkPreviousItemSerial.Count > 0)
            {
                ItemSerial itemSerial = this._stkPreviousItemSerial.Pop();
                if (itemSerial != null)
                {
                    ViewData["CurrentHistory"] = itemSerial.SerialID;
                    ViewData["StatusHistoryList"] = itemSerial.StatusHistory;
                    ViewData["ParentHistoryID"] = itemSerial.ParentID;
                }
            }
        }

        /// <summary>
        /// Returns null when the serial in _itemSerial has no parent id, without any lookup.
        /// </summary>
        private ItemSerial GetParentItemSerial()
        {
            ItemSerial itemSerial = null;
            if (!string.IsNullOrEmpty(_itemSerial.ParentID))
            {
                itemSerial =
                       (ItemSerial)ItemSerial.Get(_itemSerial.ParentID);
            }
            return itemSerial;
        }

        /// <summary>
        /// Builds the list filter only as a SQL string in fixedCriteria. The returned operator is
        /// always null. The filter flags come from the request or, if absent, from the cached last
        /// setting.
        /// </summary>
        public override CriteriaOperator GetCriteria(out string fixedCriteria)
        {
            string tempCriteria = string.Empty;
            CriteriaOperator criteria = null;
            fixedCriteria = string.Empty;

            string filterButtons = this.Request.Params["filterButtons"] == null ? string.Empty : this.Request.Params["filterButtons"].ToString();
            if (string.IsNullOrEmpty(filterButtons))
            {
                filterButtons = LocalSettingsCache.Get("ItemSerial", "ViewFlags", string.Empty);
            }

            if (!string.IsNullOrEmpty(filterButtons))
            {
                ArrayList itemTypes = new ArrayList();
                // Expects at least five comma-separated "name:value" entries in a fixed order:
                // welds, gauges, inspection tools, inspected gauges, inactive gauges. Only the
                // part after the colon is read, and it is compared case-insensitively to "True".
                string[] values = filterButtons.Split(',');

                bool viewGauges = System.Boolean.TrueString.Equals(values[1].Split(':')[1], System.StringComparison.CurrentCultureIgnoreCase);
                bool viewWelds = System.Boolean.TrueString.Equals(values[0].Split(':')[1], System.StringComparison.CurrentCultureIgnoreCase);
                bool viewIT = System.Boolean.TrueString.Equals(values[2].Split(':')[1], System.StringComparison.CurrentCultureIgnoreCase);
                bool viewInspectGauge = System.Boolean.TrueString.Equals(values[3].Split(':')[1], System.StringComparison.CurrentCultureIgnoreCase);
                bool viewInactiveGauges = System.Boolean.TrueString.Equals(values[4].Split(':')[1], System.StringComparison.CurrentCultureIgnoreCase);

                // Each selected type adds its numeric value to an ItemType IN list. With no type
                // selected, tempCriteria1 stays null.
                if (viewGauges)
                    itemTypes.Add((int)ItemTypes.Gauge);

                if (viewWelds)
                    itemTypes.Add((int)ItemTypes.WeldTorch);

                if (viewIT)
                    itemTypes.Add((int)ItemTypes.InspectionTool);

                CriteriaOperator criteria1 = null;
                CriteriaOperator tempCriteria1 = null;
                if (itemTypes.Count > 0)
                    tempCriteria1 = new InOperator("ItemType", itemTypes);
                if(!viewInactiveGauges)
                {
                    // Unless inactive gauges are requested, items in the Inactive, Lost or
                    // Scrapped status are left out, whatever their item type.
                    criteria1 = (new InOperator("Status", new int[] { (int)GaugeStatuses.Inactive, (int)GaugeStatuses.Lost, (int)GaugeStatuses.Scrapped })).Not();
                }

                // SQL test for serials whose inventory-gauge record has the type 'Inspected Tool'.
                string fixedGaugeCriteria = " EXISTS (SELECT * FROM INVENTRYGAUGE WHERE INVENTRYGAUGE.ITEMNUMBER = ITEMSERIAL.ITEMNUMBER AND GAUGETYPE='Inspected Tool')";

                //View Inspect Gauge Filter
                if (viewInspectGauge)
                {
                    if (!viewGauges)
                        tempCriteria = fixedGaugeCriteria;
                }
                else
                {
                    //NOT Ex of view Gauges
                    if (itemTypes.Count > 0)
                    {
                        //NOT(Gauges and not inspected gauges) = Gauge Serials and Inspected Gauges
                        if (viewGauges)
                            tempCriteria = "NOT " + fixedGaugeCriteria;
                    }
                    else
                    {
                        // With no type and no inspected gauges selected, a clear-filter request is
                        // reported to the view.
                        if(this.Request.Params["isClearFilter"] != null)
                            this.ViewData["IsClearFilter"] = true;
                    }
                }

                fixedCriteria = string.Empty; 
                if (!ReferenceEquals(criteria1, null))
                {
                    fixedCriteria = SQLHelper.GetWhereClause(criteria1);
                }

                // Combines the parts. For gauges only: ItemType IN (gauge) AND NOT EXISTS(...).
                // For welds plus inspected gauges: (ItemType IN (weld) OR EXISTS(...)). For
                // inspected gauges alone, only EXISTS(...). Any status exclusion from criteria1
                // comes first, joined with AND.
                if (string.IsNullOrEmpty(tempCriteria) || tempCriteria.StartsWith("NOT") || ReferenceEquals(tempCriteria1, null))
                {
                    if (!ReferenceEquals(tempCriteria1, null))
                        SQLHelper.AppendWhereSQL(ref fixedCriteria, "AND", SQLHelper.GetWhereClause(tempCriteria1));
                    if (!string.IsNullOrEmpty(tempCriteria))
                        SQLHelper.AppendWhereSQL(ref fixedCriteria, "AND", tempCriteria, new object[] { });
                }
                else
                {
                    SQLHelper.AppendWhereSQL(ref fixedCriteria, "AND", "({0} OR {1})", new object[] { SQLHelper.GetWhereClause(tempCriteria1), tempCriteria });
                }
                // Falls back to the raw inspected-gauge test when nothing was appended.
                if (string.IsNullOrEmpty(fixedCriteria))
                    fixedCriteria = tempCriteria;

                // Saves the flags used, so a later request without filterButtons reuses them
                // through the cache read above.
                LocalSettingsCache.Write("ItemSerial", "ViewFlags", filterButtons);
            }
            return criteria;
        }

        /// <summary>
        /// Callback refresh of the property panel with the posted model. The status setter is
        /// dropped first, so CheckItemNumber and SetDefaultCribBin work on one rebuilt from this
        /// model.
        /// </summary>
        public override ActionResult _PropertiesCallback(System.String Id, System.String ActiveTab, ItemSerial model)
        {
            TempData["Id"] = Id;
            TempData["ActiveTab"] = ActiveTab;
            this.ActiveObject = model;
            this.statusSetterBindingSource = null;
            CheckItemNumber(this.ActiveObject);
            SetDefaultCribBin();
            return PartialView(model);
        }

        public void SetDefaultCribBin()
        {
            // A default bin is chosen only for a new item whose pending status is still Unassigned or
            // CheckedIn. A status the user picked otherwise is left alone.
            if (statusSetterBindingSource != null && this.ActiveObject.IsNew && (statusSetterBindingSource.Status == GaugeStatuses.Unassigned || statusSetterBindingSource.Status == GaugeStatuses.CheckedIn))
            {
                if (!string.IsNullOrEmpty(this.ActiveObject.ItemNumber) && this.ActiveObject.Item != null)
                {
                    // If a bin is found in the current crib, the item becomes CheckedIn. If
                    // not, it falls back to Unassigned with no bin, so a new item is never active
                    // without a bin.
                    if (LoadDefaultCribBin())
                        statusSetterBindingSource.Status = GaugeStatuses.CheckedIn;
                    else
                    {
                        statusSetterBindingSource.Status = GaugeStatuses.Unassigned;
                        statusSetterBindingSource.CribBin = null;
                    }
                }
                else
                {
                    statusSetterBindingSource.Status = GaugeStatuses.Unassigned;
                    statusSetterBindingSource.CribBin = null;
                }
            }
        }

        /// <summary>
        /// Without an item record, both the status editor and the bin editor are disabled. With
        /// one, the status editor is enabled and bin editing is decided by the pending status.
        /// </summary>
        private void CheckItemNumber(ItemSerial itemSerial)
        {
            if (itemSerial.Item == null)
            {
                this.ViewData["statusLookUpEditEnabled"] = false;
                this.ViewData["cribBinPopupGridEditEnabled"] = false;
            }
            else
            {
                this.ViewData["statusLookUpEditEnabled"] = true;
                CheckEnableCribBin(this.statusSetterBindingSource.Status);
            }
        }

        [HttpPost]
        public JsonResult RepairCalcCycleCount(string Id)
        {
            this.ActiveObject = GetSelectedObject();

            if (this.ActiveObject != null)
            {
                // The recalculated count is narrowed to short before it is stored and returned.
                this.ActiveObject.RepairCalCycle = (short)this.ActiveObject.RecalculateRepairCycle();

                ViewData.Model = this.ActiveObject;
                return this.Json(new { success = true, count = this.ActiveObject.RepairCalCycle });
            }
            return this.Json(new { success = this.ActiveObject.IsValid, brokenrules = this.ActiveObject.BrokenRulesCollection.ToList() });
        }

        #region Status History

        /// <summary>
        /// Gets the serial status history binding source.
        /// </summary>
        public BindingSource<SerialStatusHistory> serialStatusHistoryBindingSource
        {
            // Created lazily in global session, not page session, so all pages of the session
            // share one instance. StatusHistory replaces its data source on each call.
            get
            {
                if (CMSession.Global["serialStatusHistoryBindingSource"] == null)
                    CMSession.Global["serialStatusHistoryBindingSource"] = new BindingSource<SerialStatusHistory>();

                return CMSession.Global["serialStatusHistoryBindingSource"] as BindingSource<SerialStatusHistory>;
            }
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult StatusHistory(string Id)
        {
            // Loads the history for the given serial id into the shared source and renders it.
            serialStatusHistoryBindingSource.DataSource = SerialStatusHistory.Get(Id);
            return View("StatusHistory", serialStatusHistoryBindingSource.DataSource);
        }

        #endregion

        #region Status Change

        /// <summary>
        /// Works from the transition into nStatus from no status, and sets CribBin editing on or
        /// off in ViewData. It also adjusts the pending bin: it clears or restores it for removing
        /// statuses, and fills it for statuses that need a bin.
        /// </summary>
        private void CheckEnableCribBin(GaugeStatuses nStatus)
        {
            ValviVik.CribMaster.Data.Util.SerialStatusTransition transition = ValviVik.CribMaster.Data.Util.SerialStatusTransition.GetNullStatusTransition(nStatus);
            bool cribBinEnabled = true;
            // Bin editing is off if the transition's Remove or NoBinChange flags are set, or if
            // the current user has no access to the item's crib.
            if (transition.IsFlagSet(SerialStatusTransitionFlags.Remove | SerialStatusTransitionFlags.NoBinChange) || !ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentUserHasAccessToCrib(this.ActiveObject.GetCrib()))
            {
                cribBinEnabled = false;
            }

            this.ViewData["CribBinEnabled"] = cribBinEnabled;

            // For a removing status, a real change of status drops the bin and marks the setter
            // for removal. Choosing the status the item already had restores the item's current
            // bin and clears that mark.
            if (transition.IsFlagSet(SerialStatusTransitionFlags.Remove))
            {
                if (statusSetterBindingSource.PreviousStatus != statusSetterBindingSource.Status &&
                    transition.IsFlagSet(SerialStatusTransitionFlags.Remove))
                {
                    statusSetterBindingSource.CribBin = null;
                    statusSetterBindingSource.Flags |= SerialStatusTransitionFlags.Remove;
                }
                else
                {
                    statusSetterBindingSource.CribBin = this.ActiveObject.CribBin;
                    statusSetterBindingSource.Flags &= ~SerialStatusTransitionFlags.Remove;
                }
            }
            else if (transition.IsFlagSet(SerialStatusTransitionFlags.BinRequired))
            {
                if (string.IsNullOrEmpty(statusSetterBindingSource.CribBin))
                {
                    if (!string.IsNullOrEmpty(this.ActiveObject.CribBin))
                        statusSetterBindingSource.CribBin = this.ActiveObject.CribBin;
                    else
                    {
                        this.LoadDefaultCribBin();
                    }
                }
            }
        }

        /// <summary>
        /// Asks the bin locator for a bin of this item in the current crib. On success it writes
        /// the bin into the pending setter and returns true. Otherwise the setter's bin is left as
        /// it was.
        /// </summary>
        private bool LoadDefaultCribBin()
        {
            bool flag;

            string crib_bin;
            if (BinLocator.GetCribBinInArea(out crib_bin, Crib.CurrentCribNo, this.ActiveObject.ItemNumber, false))
            {
                statusSetterBindingSource.CribBin = crib_bin;
                flag = true;
            }
            else
                flag = false;
            return flag;

        }

        /// <summary>
        /// The pending status change for the active serial, kept in page session. It is rebuilt
        /// from ActiveObject when missing or when it belongs to another serial, and the new one is
        /// attached to the object as its StatusSetter. Setting it to null forces that rebuild on
        /// the next read.
        /// </summary>
        public StatusSetter statusSetterBindingSource
        {
            get
            {
                if (CMSession.Page["statusSetterBindingSource"] == null ||
                    (this.ActiveObject.SerialID != ((StatusSetter)CMSession.Page["statusSetterBindingSource"]).SerialId))
                {
                    CMSession.Page["statusSetterBindingSource"] = StatusSetter.Create(ActiveObject);
                    // Reads the property again, which now finds the setter just stored and
                    // attaches it to the object.
                    this.ActiveObject.StatusSetter = statusSetterBindingSource;
                }

                return CMSession.Page["statusSetterBindingSource"] as StatusSetter;
            }
            set
            {
                CMSession.Page["statusSetterBindingSource"] = value;
            }
        }

        /// <summary>
        /// Renders the status-change panel. Without a new status it loads the allowed target
        /// statuses. With one, it applies the status if the name parses. If it does not parse, the
        /// pending status is kept, but bin rules are still re-run.
        /// </summary>
        public ActionResult _StatusChange(string Id, string newStatusSetter_Status, string certFlag)
        {
            if (this.ActiveObject == null && !string.IsNullOrEmpty(Id))
                this.ActiveObject = GetObject(Id, false);

            if (this.ActiveObject != null)
            {
                if (string.IsNullOrEmpty(newStatusSetter_Status))
                {
                    LoadStatusList(this.ActiveObject);
                }
                else
                {
                    GaugeStatuses status;
                    if (Enum.TryParse<GaugeStatuses>(newStatusSetter_Status, out status))
                        statusSetterBindingSource.Status = status;

                    CheckEnableCribBin(statusSetterBindingSource.Status);

                }

                // A certification request with no explicit status moves the pending status to
                // InCalibration. This runs after the status list is loaded, so the list still
                // reflects the current transitions.
                if (string.IsNullOrEmpty(newStatusSetter_Status) && !string.IsNullOrEmpty(certFlag))
                    statusSetterBindingSource.Status = GaugeStatuses.InCalibration;

                this.ViewData["certFlag"] = certFlag;

                // The bin and reason-code lists are loaded for whatever status is now pending.
                LoadBinList(statusSetterBindingSource);
                LoadStatusReasonCodeList(statusSetterBindingSource);

                // Setter errors are keyed with the "StatusSetter_" prefix to match the panel's
                // field names, so a CribBin rule appears under StatusSetter_CribBin.
                if (!statusSetterBindingSource.IsValid)
                    foreach (var brokenRule in statusSetterBindingSource.BrokenRulesCollection)
                        ModelState.AddModelError("StatusSetter_" + brokenRule.Property, brokenRule.Description);
            }

            return this.PartialView("_StatusChange", statusSetterBindingSource);
        }

        /// <summary>
        /// Fills the reason-code combo for a status key. The status must be a numeric key found in
        /// the page's StatusList. That list is written by LoadStatusList, so it must have run
        /// earlier for this page.
        /// </summary>
        public ActionResult _ReasonCodeComboBox(System.String cmd, System.String status)
        {
            ViewData["cmd"] = cmd;
            if (!string.IsNullOrEmpty(status))
            {
                List<NameValueListBase<int, string>.NameValuePair> statusList = CMSession.Page["StatusList"] as List<NameValueListBase<int, string>.NameValuePair>;
                NameValueListBase<int, string>.NameValuePair nameValue = statusList.FirstOrDefault(q => q.Key == Convert.ToInt32(status));
                if (nameValue != null)
                {
                    SerialStatus sta = SerialStatus.SerialStatusCache.ReadCache(nameValue.Key);
                    if (sta != null)
                        ViewData["lookUpEditStatusReasonCode"] = sta.StatusReasonCodes;
                }
            }
            return base.PartialView(ActiveObject);
        }

        private void LoadStatusReasonCodeList(StatusSetter statusSetter)
        {
            IList<StatusReasonCodeExt> reasonCodeList;

            // Loads the reason codes of the pending status. When a code is already chosen, that
            // code is also included even if it belongs to another status, so the current value
            // stays selectable.
            if (string.IsNullOrEmpty(statusSetter.StatusReasonCode))
                reasonCodeList = Csla.WORMapper.WORMapperBusinessBase<StatusReasonCodeExt>.GetReadOnlyList("serialStatusNo = {0}",
                               string.Empty, new object[] { (int)statusSetter.Status });
            else
                reasonCodeList = Csla.WORMapper.WORMapperBusinessBase<StatusReasonCodeExt>.GetReadOnlyList("serialStatusNo = {0} OR statusReasonCode = {1}",
                               string.Empty, new object[] { (int)statusSetter.Status, statusSetter.StatusReasonCode });

            CMSession.Page["reasonCodeBindingSource"] = reasonCodeList;
        }

        /// <summary>
        /// Builds the allowed target statuses for the serial. Each transition's ToStatus is used as
        /// an index into the full status list, so that list is expected to be ordered by status
        /// value.
        /// </summary>
        protected void LoadStatusList(ItemSerial itemSerial)
        {
            IList<SerialStatusTransition> transitions = itemSerial.AvailableStatusTransitions(false);

            List<NameValueListBase<int, string>.NameValuePair> statusList = new List<NameValueListBase<int, string>.NameValuePair>();

            foreach (var statusTransition in transitions)
                statusList.Add(SerialStatusList.GetList()[(int)statusTransition.ToStatus]);

            CMSession.Page["StatusList"] = statusList;
        }

        /// <summary>
        /// Offers the item's bins only when the pending status allows a bin and the item exists. If
        /// there is exactly one bin, it is selected automatically. Otherwise the bin list is
        /// cleared.
        /// </summary>
        private void LoadBinList(StatusSetter statusSetter)
        {
            if (statusSetter != null)
            {
                if (SerialStatusTransition.StatusAllowsCribBin(statusSetter.Status) && statusSetter.ItemObject != null)
                {
                    CMSession.Page["lookUpEditCribBin"] = statusSetter.ItemObject.BinCollection;

                    if (statusSetter.ItemObject.BinCollection.Count == 1)
                    {
                        statusSetter.CribBin = statusSetter.ItemObject.BinCollection[0].CribBin;
                    }
                }
                else
                {
                    CMSession.Page["lookUpEditCribBin"] = null;
                }
            }
        }

        /// <summary>
        /// Applies one field edit from the status panel. Names are accepted with or without the
        /// "StatusSetter_" prefix. An unknown name changes nothing and only runs the error check.
        /// </summary>
        public JsonResult UpdateStatusSetter(string propertyname, string value)
        {
            DevExpress.XtraEditors.DXErrorProvider.ErrorInfo errorInfo = new DevExpress.XtraEditors.DXErrorProvider.ErrorInfo();
            string error = null;
            bool statusChanged = false;

            try
            {
                if (propertyname.Equals("Status", StringComparison.CurrentCultureIgnoreCase) || propertyname.Equals("StatusSetter_Status", StringComparison.CurrentCultureIgnoreCase))
                {
                    GaugeStatuses status;
                    if (Enum.TryParse<GaugeStatuses>(value, out status))
                    {
                        // A status change also re-runs the bin rules and rebuilds the status list.
                        // Only this path sets CribBinEnabled in ViewData, so otherwise that JSON
                        // value is null.
                        statusSetterBindingSource.Status = status;
                        statusChanged = true;
                        CheckEnableCribBin(status);

                        LoadStatusList(this.ActiveObject);
                    }
                }
                else if (propertyname.Equals("StatusSetter_TransReasonCode", StringComparison.CurrentCultureIgnoreCase))
                    statusSetterBindingSource.TransReasonCode = value;
                else if (propertyname.Equals("StatusReasonCode", StringComparison.CurrentCultureIgnoreCase) || propertyname.Equals("StatusSetter_StatusReasonCode", StringComparison.CurrentCultureIgnoreCase))
                    statusSetterBindingSource.StatusReasonCode = value;
                else if (propertyname.Equals("CribBin", StringComparison.CurrentCultureIgnoreCase) || propertyname.Equals("StatusSetter_CribBin", StringComparison.CurrentCultureIgnoreCase))
                    statusSetterBindingSource.CribBin = value;

                // The prefix is removed before asking for the property's error, so
                // "StatusSetter_CribBin" is checked as CribBin.
                statusSetterBindingSource.GetPropertyError(propertyname.Replace("StatusSetter_", String.Empty), errorInfo);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            // Success needs both no exception and no property error text. The current bin and
            // broken rules are always returned.
            return this.Json(new
            {
                success = string.IsNullOrEmpty(error) && string.IsNullOrEmpty(errorInfo.ErrorText),
                error = error,
                errorInfoErrorText = errorInfo.ErrorText,
                cribBinEnabled = ViewData["CribBinEnabled"],
                statuschanged = statusChanged,
                cribbin = statusSetterBindingSource.CribBin,
                brokenrulescollection = statusSetterBindingSource.BrokenRulesCollection
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Changes the item number of the serial being edited and returns the fields the client
        /// must refresh. Any exception is reported in the JSON, not thrown.
        /// </summary>
        public JsonResult ItemNumberChanged(string itemnumber)
        {
            DevExpress.XtraEditors.DXErrorProvider.ErrorInfo errorInfo = new DevExpress.XtraEditors.DXErrorProvider.ErrorInfo();
            string error = null;

            var fieldValuesToChange = new string[4];

            try
            {
                if (this.ActiveObject == null)
                    this.ActiveObject = GetSelectedObject();

                if (!string.IsNullOrEmpty(itemnumber))
                {
                    this.ActiveObject.ItemNumber = itemnumber;

                    // The setter is dropped so it is rebuilt for the new item. Then status
                    // enabling, the default bin and bin rules run in that order on the fresh
                    // setter.
                    this.statusSetterBindingSource = null;
                    CheckItemNumber(this.ActiveObject);
                    SetDefaultCribBin();
                    CheckEnableCribBin(this.statusSetterBindingSource.Status);
                    CMSession.Page["CribBin_SerialIDItemNumberFilter"] = ItemNumberFilter(itemnumber);
                }
                else
                    CMSession.Page["CribBin_SerialIDItemNumberFilter"] = string.Empty;

                // Each entry has the form "Field:value" for the client to apply. For example,
                // "Status:CheckedIn" or "CribBin:" when no bin is set.
                fieldValuesToChange[0] = String.Format("{0}:{1}", "Status", statusSetterBindingSource.Status.ToString());
                fieldValuesToChange[1] = String.Format("{0}:{1}", "CribBin", statusSetterBindingSource.CribBin);
                fieldValuesToChange[2] = String.Format("{0}:{1}", "Manufacturer", ActiveObject.Manufacturer);
                fieldValuesToChange[3] = String.Format("{0}:{1}", "MfrNumber", ActiveObject.MfrNumber);

            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            return this.Json(new
            {
                success = string.IsNullOrEmpty(error) && string.IsNullOrEmpty(errorInfo.ErrorText),
                error = error,
                brokenrules = this.ActiveObject.BrokenRulesCollection,
                cribBinEnabled = ViewData["CribBinEnabled"],
                fieldValuesToChange = fieldValuesToChange
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Commits the pending status change to the serial only if the setter is valid. The
        /// response reports validity and rules either way.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult YesStatusChange(string Id)
        {
            if (this.ActiveObject == null && !string.IsNullOrEmpty(Id))
                this.ActiveObject = GetObject(Id, false);

            if (statusSetterBindingSource.IsValid)
            {
                this.ActiveObject.StatusSetter = this.statusSetterBindingSource;

                CheckEnableCribBin(statusSetterBindingSource.Status);
            }

            return this.Json(new
            {
                success = statusSetterBindingSource.IsValid,
                brokenrules = statusSetterBindingSource.BrokenRulesCollection.ToList(),
                cribBinEnabled = ViewData["CribBinEnabled"],
                cribbin = statusSetterBindingSource.CribBin
            });
        }

        /// <summary>
        /// Clears the bin on the serial's own StatusSetter, not the page-session property. It
        /// returns a transaction id that the client uses to tell whether the status was reset.
        /// </summary>
        [HttpPost]
        public ActionResult ClearCribBin(string Id)
        {
            if (this.ActiveObject == null && !string.IsNullOrEmpty(Id))
                this.ActiveObject = GetObject(Id, false);

            string transactionID = string.Empty;
            this.ActiveObject.StatusSetter.CribBin = string.Empty;
            // Clearing the bin of a status that needs a bin puts the item back to Unassigned, and the
            // transaction id "0" signals that change. Otherwise an empty id is returned.
            SerialStatusTransition transition = SerialStatusTransition.GetNullStatusTransition(this.ActiveObject.StatusSetter.Status);
            if (transition.IsFlagSet(SerialStatusTransitionFlags.BinRequired))
            {
                this.ActiveObject.StatusSetter.Status = GaugeStatuses.Unassigned;
                transactionID = string.Format("{0}", 0);
            }

            return this.Json(new
            {
                transactionID = transactionID
            });
        }

        #endregion

        /// <summary>
        /// Quotes the item number for a SQL-style filter by doubling each single quote. "O'NEIL"
        /// gives ItemNumber='O''NEIL'.
        /// </summary>
        private static string ItemNumberFilter(string itemNumber)
        {
            return string.Format("ItemNumber='{0}'", itemNumber.Replace("'", "''"));
        }

        /// <summary>
        /// TempData passes the crib and item number to the popup view rendered next.
        /// </summary>
        public ActionResult _AddCribBinPopUp(string crib, string itemnumber)
        {
            TempData["addcrib_itemnumber"] = itemnumber;
            TempData["addcrib_crib"] = crib;
            return base.PartialView("_AddCribBinPopUp");
        }

        /// <summary>
        /// Fetches the usage calculator for the selected serial through the data portal. Its event
        /// list goes to ViewData and the calculator itself is the model.
        /// </summary>
        public ActionResult _CurrentUsage(string pageId)
        {
            this.ActiveObject = this.GetSelectedObject();
            this._gaugeUsageCalculator = Csla.DataPortal.Fetch<GaugeUsageCalculator>(this.ActiveObject.SerialID);
            ViewData["_GaugeUsageList"] = _gaugeUsageCalculator.UsageEventList;

            return PartialView("_CurrentUsage", this._gaugeUsageCalculator);
        }

        /// <summary>
        /// Same fetch as _CurrentUsage, but it renders the grid only, with the active item as the
        /// default model.
        /// </summary>
        public ActionResult _CurrentUsageGrid(string pageId)
        {
            this.ActiveObject = this.GetSelectedObject();
            this._gaugeUsageCalculator = Csla.DataPortal.Fetch<GaugeUsageCalculator>(this.ActiveObject.SerialID);
            ViewData["_GaugeUsageList"] = _gaugeUsageCalculator.UsageEventList;

            return PartialView();
        }

        /// <summary>
        /// Recomputes inactive days for the selected serial. It returns the gauge dates as short
        /// date strings in the current culture, with "" for unset dates.
        /// </summary>
        [HttpPost]
        public JsonResult RecalcInactiveDays(string Id)
        {
            this.ActiveObject = GetSelectedObject();
            if (this.ActiveObject != null)
            {
                SerialItemManager.RecalcInactiveDays(this.ActiveObject);
            }

            string certifyIntervalBase = this.ActiveObject.Gauge.CertifyIntervalBaseDate.HasValue ? this.ActiveObject.Gauge.CertifyIntervalBaseDate.Value.ToShortDateString() : "";
            string nextCertifyDate = this.ActiveObject.Gauge.NextCertifyDate.HasValue ? this.ActiveObject.Gauge.NextCertifyDate.Value.ToShortDateString() : "";
            string specialCertifyDate = this.ActiveObject.Gauge.SpecialCertifyDate.HasValue ? this.ActiveObject.Gauge.SpecialCertifyDate.Value.ToShortDateString() : "";

            return this.Json(new
            {
                certifyIntervalBase = certifyIntervalBase,
                nextCertifyDate = nextCertifyDate,
                specialCertifyDate = specialCertifyDate,
                inactiveDays = this.ActiveObject.Gauge.InactiveDays
            });
        }

        /// <summary>
        /// Recomputes the gauge's certification dates when a gauge exists, then returns the same
        /// date fields as RecalcInactiveDays.
        /// </summary>
        [HttpPost]
        public JsonResult NextCertifyDateCalc(string Id)
        {
            this.ActiveObject = GetSelectedObject();

            if (this.ActiveObject.Gauge != null)
            {
                this.ActiveObject.Gauge.RecalcGaugeDates();
            }

            string certifyIntervalBase = this.ActiveObject.Gauge.CertifyIntervalBaseDate.HasValue ? this.ActiveObject.Gauge.CertifyIntervalBaseDate.Value.ToShortDateString() : "";
            string nextCertifyDate = this.ActiveObject.Gauge.NextCertifyDate.HasValue ? this.ActiveObject.Gauge.NextCertifyDate.Value.ToShortDateString() : "";
            string specialCertifyDate = this.ActiveObject.Gauge.SpecialCertifyDate.HasValue ? this.ActiveObject.Gauge.SpecialCertifyDate.Value.ToShortDateString() : "";

            return this.Json(new
            {
                certifyIntervalBase = certifyIntervalBase,
                nextCertifyDate = nextCertifyDate,
                specialCertifyDate = specialCertifyDate,
                inactiveDays = this.ActiveObject.Gauge.InactiveDays
            });
        }

        public ActionResult _PropertiesGaugeCertifyGrid(string Id, string pageId, string refresh)
        {
            if (this.ActiveObject == null)
                this.ActiveObject = GetSelectedObject();

            // Any non-empty refresh value clears the gauge's GaugeCertifyList child property
            // before the list is handed to the grid.
            if (!string.IsNullOrEmpty(refresh))
                this.ActiveObject.Gauge.ClearChildProperty("GaugeCertifyList");

            return PartialView("_PropertiesGaugeCertifyGrid", this.ActiveObject.GaugeCertifyList);
        }

        /// <summary>
        /// Finds the RFID number of the active serial, then its last-seen history with the newest
        /// first. ViewData tells the shared child-grid view its prefix, key field, callback action
        /// and row type.
        /// </summary>
        public ActionResult _RFIDHistoryGrid()
        {
            string RFIDNo = RFID.GetField<string>("RFIDNo", "SerialID", this.ActiveObject.SerialID);
            WORMapperReadOnlyListBase<RFIDLastSeenHistory> rfidLastSeenHistoryList = RFIDLastSeenHistory.GetReadOnlyList("RFIDNo={0}", "RFIDDateLastSeen DESC", RFIDNo);

            this.ViewData["nameprefix"] = "RFIDHistory";
            this.ViewData["childname"] = "RFIDLastSeenHistoryList";
            this.ViewData["KeyFieldName"] = "RFIDNo";
            this.ViewData["Action"] = "_RFIDHistoryGrid";
            this.ViewData["ModelType"] = typeof(RFIDLastSeenHistory);
            return PartialView("_ChildGridWithToolbarGrid", rfidLastSeenHistoryList);
        }

        /// <summary>
        /// Updates one field. "Gauge_" names are mapped to "Gauge." so gauge fields are set on the
        /// gauge child. For example, Gauge_OvrReminderDays becomes Gauge.OvrReminderDays. Other
        /// names go to the base updater. A Gauge. name not listed here is ignored.
        /// </summary>
        public override JsonResult UpdateField(string propertyname, string value)
        {
            string error = string.Empty;
            try
            {
                propertyname = propertyname.Replace("Gauge_", "Gauge.");
                if (propertyname.StartsWith("Gauge.", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (propertyname.Equals("Gauge.CertifyIntervalBaseDate"))
                    {
                        this.ActiveObject.Gauge.CertifyIntervalBaseDate = string.IsNullOrEmpty(value) ? (DateTime?)null : Convert.ToDateTime(value);
                    }
                    else if (propertyname.Equals("Gauge.SpecialCertifyDate"))
                    {
                        this.ActiveObject.Gauge.SpecialCertifyDate = string.IsNullOrEmpty(value) ? (DateTime?)null : Convert.ToDateTime(value);
                    }
                    else if (propertyname.Equals("Gauge.OvrCertifyInterval"))
                    {
                        // An empty interval removes the certify-interval overrides instead of
                        // storing a null interval.
                        if (string.IsNullOrEmpty(value))
                            this.ActiveObject.Gauge.RemoveCertifyIntervalOverrides();
                        else
                            this.ActiveObject.Gauge.OvrCertifyInterval = Convert.ToInt16(value);
                    }
                    else if (propertyname.Equals("Gauge.OvrCertifyIntervalType"))
                    {
                        if (string.IsNullOrEmpty(value))
                            this.ActiveObject.Gauge.OvrCertifyIntervalType = (short?)null;
                        else
                        {
                            // The interval type may be given by name or by number. Enum.Parse
                            // accepts both, and the value is stored as short.
                            var intervalType = Enum.Parse(typeof(Gauge.IntervalTypes), value);
                            this.ActiveObject.Gauge.OvrCertifyIntervalType = (short)intervalType;
                        }
                    }
                    else if (propertyname.Equals("Gauge.OvrUsageBeforeNextCertify"))
                    {
                        this.ActiveObject.Gauge.OvrUsageBeforeNextCertify = string.IsNullOrEmpty(value) ? (int?)null : Convert.ToInt32(value);
                    }
                    else if (propertyname.Equals("Gauge.OvrReminderDays"))
                    {
                        this.ActiveObject.Gauge.OvrReminderDays = string.IsNullOrEmpty(value) ? (short?)null : Convert.ToInt16(value);
                    }
                    else if (propertyname.Equals("Gauge.OvrMaxInactiveDays"))
                    {
                        this.ActiveObject.Gauge.OvrMaxInactiveDays = string.IsNullOrEmpty(value) ? (int?)null : Convert.ToInt32(value);
                    }
                    else if (propertyname.Equals("Gauge.DelayedDatingOption"))
                    {
                        // Empty gives null, "true" (any case) gives 1, and any other text gives 0.
                        this.ActiveObject.Gauge.DelayedDatingOption = string.IsNullOrEmpty(value) ? (byte?)null : (byte)(Boolean.TrueString.Equals(value, System.StringComparison.CurrentCultureIgnoreCase) ? 1 : 0);
                    }
                }
                else
                    base.UpdateField<ItemSerial>(this.ActiveObject, propertyname, value);

            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            // Whether or not the update failed, the response carries the current gauge dates and
            // inactive days, so the page can show what any recalculation changed.
            return this.Json(new
            {
                success = string.IsNullOrEmpty(error),
                error,
                certifyIntervalBase = this.ActiveObject.Gauge.CertifyIntervalBaseDate.HasValue ? this.ActiveObject.Gauge.CertifyIntervalBaseDate.Value.ToShortDateString() : "",
                nextCertifyDate = this.ActiveObject.Gauge.NextCertifyDate.HasValue ? this.ActiveObject.Gauge.NextCertifyDate.Value.ToShortDateString() : "",
                specialCertifyDate = this.ActiveObject.Gauge.SpecialCertifyDate.HasValue ? this.ActiveObject.Gauge.SpecialCertifyDate.Value.ToShortDateString() : "",
                inactiveDays = this.ActiveObject.Gauge.InactiveDays
            });
        }

        #region ICMModel 

        /// <summary>
        /// Model factory for the binder. ItemSerial gets a new instance. Any other type is created
        /// through the static Create of its WORMapperBusinessBase, reached by reflection.
        /// </summary>
        object ICMModel.Create(Type modelType)
        {
            //If call to create View Model, the ActiveObject is already filled so can be returned.
            if (Request.HttpMethod == "POST" && Request["cmd"] == null && this.ActiveObject != null && modelType.Equals(typeof(ItemSerial)))
            {
                return this.ActiveObject;
            }
            else if (modelType.Equals(typeof(ItemSerial)))
                return ItemSerial.Create();
            else
            {
                Type genericType = typeof(WORMapperBusinessBase<>).MakeGenericType(modelType);
                return MethodCaller.CallMethod(genericType, "Create", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.InvokeMethod);
            }
        }

        /// <summary>
        /// Model lookup for the binder. ItemSerial, Gauge and InventryGauge come from the serial
        /// with that key. Gauge and InventryGauge are null when no serial is found.
        /// </summary>
        object ICMModel.Get(object key, Type modelType)
        {
            //If already submitted the edit on view model then we have
            // the ActiveObject and can just return that instead of creating a new instance.
            if (Request.HttpMethod == "POST" && (CleanKey(key) as int?) < 0 && this.ActiveObject != null)
            {
                return this.ActiveObject;
            }

            object returnValue = null;
            if (modelType.Equals(typeof(ItemSerial)))
            {
                returnValue = this.GetObject(CleanKey(key), false);
            }
            else if (modelType.Equals(typeof(Gauge)))
            {
                ItemSerial itemserial =
                this.GetObject(CleanKey(key), false);
                if (itemserial != null)
                    returnValue = itemserial.Gauge;
            }
            else if (modelType.Equals(typeof(InventryGauge)))
            {
                ItemSerial itemserial =
                   this.GetObject(CleanKey(key), false);
                if (itemserial != null)
                    returnValue = itemserial.InventryGauge;
            }

            else
            {
                try
                {
                    //Enhancement on get the object for PopupBrickGrid get method.
                    //Get Key for by PrimaryKey
                    var propertyKey = (string)modelType.InvokeMember("PrimaryKey",
                            System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.GetProperty, null, null, null);
                    // If the type has no readable static PrimaryKey, the exception is swallowed
                    // and the original key is kept.
                    key = CleanKey(Request.Params[propertyKey]);
                }
                catch { }

                try
                {
                    // Calls the type's static Get with the key. If that throws, null is returned
                    // instead.
                    returnValue = MethodCaller.CallMethod(modelType, "Get", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.InvokeMethod, key);
                }
                catch { }
            }

            return returnValue;

        }

        #endregion ICMModel interface override

        #region ISiteIDContext

        /// <summary>
        /// Site id for this context, taken from the selection held by ContextHelper.
        /// </summary>
        public string GetSiteID()
        {
            return ContextHelper.SelectedSiteID;
        }

        #endregion
    }
}
