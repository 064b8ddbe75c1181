/*
 * Runs a web page that moves inventory between cribs and bins. One TransferBuilder is kept in
 * CMSession.Controller. It collects the source, destination, item, serial and quantity as the page
 * posts field changes, and its lists feed the partial grid actions. TransferItems must run first,
 * because it creates the builder that every other action reads. A TransferRequest is built lazily
 * from the builder and cached in the session; UpdateField throws it away on each edit so that it
 * is rebuilt from current values. OnTransferNow completes one transfer at once through a
 * status-driven exchange, OnScheduleTransfer saves a transfer for later, and OnRemove deletes a
 * scheduled one.
 */
using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.Util;
using PrireZa.Web.Base.Util.Helper;
using Csla.Core;
using Csla.Validation;
using Csla.WORMapper;
using System;
using System.Web;
using System.Web.Mvc;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Properties;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using System.ComponentModel;
using Csla;


namespace CMWeb.Controllers
{
    public class TransferItemsController : PropertyBasePageController<TransferItemsController, Transfers>, ICMModel, ISiteIDContext
    {
        /// <summary>
        /// Built on first use by Analyzer. As an instance field it lasts only as long as this
        /// controller instance and is not kept in the session.
        /// </summary>
        private Csla.WORMapper.Validation.BrokenRulesAnalyzer _analyzer = null;
        /// <summary>
        /// Kept in the session rather than a field so the builder lasts across the separate
        /// requests of one page. It is null until TransferItems assigns it.
        /// </summary>
        public TransferBuilder _builder
        {
            get { return CMSession.Controller["_builder"] as TransferBuilder; }
            set { CMSession.Controller["_builder"] = value; }
        }

        protected override System.Type ObjectType
        {
            get
            {
                return typeof(Transfers);
            }
        }

        /// <summary>
        /// Created on the first read and stored in CMSession.Global, so later reads through that
        /// store get the same instance.
        /// </summary>
        public BindingSource<TransferBuilder> transferBuilderBindingSource
        {
            get
            {
                if (CMSession.Global["transferBuilderBindingSource"] == null)
                    CMSession.Global["transferBuilderBindingSource"] = new BindingSource<TransferBuilder>();
                return CMSession.Global["transferBuilderBindingSource"] as BindingSource<TransferBuilder>;
            }
        }

        /// <summary>
        /// Built from the builder's current values on first read and cached under
        /// "TransferRequest". Assigning null forces the next read to build a fresh request;
        /// TransferItems, UpdateField and a completed OnTransferNow all do this.
        /// </summary>
        public TransferRequest tr
        {
            get
            {
                if (CMSession.Controller["TransferRequest"] == null)
                    CMSession.Controller["TransferRequest"] = _builder.CreateTransferRequest();
                return CMSession.Controller["TransferRequest"] as TransferRequest;
            }
            set
            {
                CMSession.Controller["TransferRequest"] = value;
            }
        }

        /// <summary>
        /// Registers SelectLotNumber as the repair method for the TransferRequest rule
        /// "LotNumberRequiredForLotTrackedItem", which CheckFixableRules relies on.
        /// </summary>
        private Csla.WORMapper.Validation.BrokenRulesAnalyzer Analyzer
        {
            get
            {
                if (_analyzer == null)
                {
                    this._analyzer = new Csla.WORMapper.Validation.BrokenRulesAnalyzer();
                    this._analyzer.AddRuleRepairMethod(typeof(TransferRequest), "LotNumberRequiredForLotTrackedItem", SelectLotNumber);
                }
                return this._analyzer;
            }
        }

        /// <summary>
        /// Repair method for the lot-number rule. It reports success only when a lot is set, so a
        /// request with LotNo 0 stays unrepaired, while one whose LotNo was stored by LotNumberOkay
        /// passes.
        /// </summary>
        private bool SelectLotNumber(Csla.Core.BusinessBase bo)
        {
            bool eval = false;
            TransferRequest tr = (TransferRequest)bo;
            eval = tr.LotNo != 0;
            return eval;
        }

        /// <summary>
        /// Returns true when the request is valid or the analyzer repairs its broken rule.
        /// Otherwise it returns false with the rule's description in error. The session key
        /// "LotNumberItemNumber" is cleared on every call and set to the item number only when the
        /// unrepaired rule is the lot-number rule; OnTransferNow reads that key.
        /// </summary>
        private bool CheckFixableRules(TransferRequest transferRequest, out string error)
        {
            CMSession.Controller["LotNumberItemNumber"] = null;
            error = String.Empty;
            bool retval = true;
            BrokenRule rule;
            if (!transferRequest.IsValid && !Analyzer.RepairObject(transferRequest, out rule))
            {
                RuleDescription rd = new RuleDescription(rule.RuleName);
                // The method name is compared with a case-sensitive Equals against the
                // all-lowercase rule name.
                if (rd.MethodName.Equals("lotnumberrequiredforlottrackeditem"))
                {
                    CMSession.Controller["LotNumberItemNumber"] = transferRequest.ItemNumber;
                }
                error = rule.Description;
                retval = false;
            }
            return retval;
        }

        /// <summary>
        /// Entry action. Every page load starts a fresh builder and a fresh request, then applies
        /// at most one prefilter, in the priority cribbin, then itemnumber, then serialid. For
        /// example, when both cribbin and itemnumber are given, the station's own item becomes the
        /// filter and itemnumber is ignored.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult TransferItems(string id, string cribbin, string itemnumber, string serialid)
        {
            _builder = TransferBuilder.Create();
            tr = null;
            // With no prefilter, or with an item prefilter, the "from cribs only" option comes
            // from the local setting (default false). A station or serial prefilter does not set
            // it here.
            if (string.IsNullOrEmpty(cribbin) && string.IsNullOrEmpty(itemnumber) && string.IsNullOrEmpty(serialid))
                _builder.FromCribsOnly = LocalSettingsCache.Get("Options\\Local", "TransferFromCribOnly", false);
            else
            {
                if (!string.IsNullOrEmpty(cribbin))
                {
                    // A station prefilter pins the single source bin and filters by the item
                    // stocked there.
                    STATION st = STATION.Get(cribbin);
                    _builder.SingleCribBin = st.CribBin;
                    _builder.FilterByItemNumber = st.Item;
                }
                else if (!string.IsNullOrEmpty(itemnumber))
                {
                    INVENTRY invent = INVENTRY.Get(itemnumber);
                    _builder.FilterByItemNumber = invent.ItemNumber;
                    _builder.FromCribsOnly = LocalSettingsCache.Get("Options\\Local", "TransferFromCribOnly", false);
                }
                else if (!string.IsNullOrEmpty(serialid))
                {
                    // A serial prefilter fixes both the serial and the bin it currently sits in as
                    // the transfer source.
                    ItemSerial itemInfo = ItemSerial.Get(serialid);
                    _builder.SerialId = itemInfo.SerialID;
                    _builder.CribBinFrom = itemInfo.CribBin;
                }
                else
                    _builder.FromCribsOnly = LocalSettingsCache.Get("Options\\Local", "TransferFromCribOnly", false);
            }
            // The "to cribs only" option is read from the local setting whatever prefilter was
            // used.
            _builder.ToCribsOnly = LocalSettingsCache.Get("Options\\Local", "TransferToCribOnly", false);
            // The serial list given to the view is taken after the prefilters above are applied.
            ViewData["SerialIDList"] = _builder.GetSerialIDFilter();

            if (_builder != null)
            {
                // ModelState is emptied first so only the new builder's rules appear. Each broken
                // rule is then added twice under its property: once with its description and once
                // with its severity name.
                ModelState.Clear();
                foreach (BrokenRule rule in _builder.BrokenRulesCollection)
                {
                    ModelState.AddModelError(rule.Property, rule.Description);
                    ModelState.AddModelError(rule.Property, rule.Severity.ToString());
                }
            }

            return View(_builder);
        }

        /// <summary>
        /// Partial view for the source-bin grid. resetList arrives as text: null gives false,
        /// "true" or "false" parse in any letter case, and any other text makes Convert.ToBoolean
        /// throw. refreshCribFrom is passed to the view unchanged.
        /// </summary>
        public ActionResult _FromLocationGrid(string refreshCribFrom, string resetList)
        {
            if (System.Convert.ToBoolean(resetList))
                _builder.ResetSourceBinList();
            ViewData["SourceBinList"] = _builder.SourceBinList;
            ViewData["RefreshCribFrom"] = refreshCribFrom;
            return PartialView();
        }

        /// <summary>
        /// Same reset rule as _FromLocationGrid, applied to the source-crib grid.
        /// </summary>
        public ActionResult _FromCribGrid(string resetList)
        {
            if (Convert.ToBoolean(resetList))
                _builder.ResetSourceCribList();
            ViewData["SourceCribList"] = _builder.SourceCribList;
            return PartialView();
        }

        public ActionResult _TransfersGrid()
        {
            ViewData["TransfersList"] = _builder.TransfersList;
            return PartialView();
        }

        /// <summary>
        /// One action serves both destination grids through the shared _GenericGrid view. A table
        /// name of "STATION" in any case selects bins; any other value, including null, selects
        /// cribs. The action and table name go into ViewData so the grid's callbacks come back here
        /// with the same table.
        /// </summary>
        public ActionResult _GridTo(string tablename)
        {
            if ("STATION".Equals(tablename, StringComparison.CurrentCultureIgnoreCase))
                ViewData.Model = _builder.DestinationBinList;
            else
                ViewData.Model = _builder.DestinationCribList;
            ViewData["Action"] = "_GridTo";
            ViewData["itemtablename"] = tablename;
            return PartialView("_GenericGrid");
        }

        public ActionResult _TransferGroupComboBox()
        {
            ViewData["TransferGroupList"] = _builder.GetTransferGroupList(true);
            return PartialView(_builder);
        }

        /// <summary>
        /// Has the builder recompute its destination and returns the resulting bin and crib, so
        /// both editors can be refreshed together.
        /// </summary>
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult ResetDestinationList()
        {
            _builder.ResetDestinationBinList();

            return Json(new { CribBinTo = _builder.CribBinTo, CribTo = _builder.CribTo });
        }

        /// <summary>
        /// Applies one edited field to the session builder and returns the values the page needs.
        /// The named properties are converted here. Any other name, such as ItemNumber, SerialId or
        /// CribBinFrom, goes through the base class's generic UpdateField. An exception is caught
        /// and returned as Error with Success false, and the reply is still built from the builder.
        /// ViewData keys that no step set come back as null.
        /// </summary>
        public override JsonResult UpdateField(string propertyname, string value)
        {
            string strError = String.Empty;
            string CribCount = string.Empty;

            try
            {
                // Discards the cached TransferRequest so the next read of tr reflects this edit.
                tr = null;
                if (propertyname.Equals("CribFrom", StringComparison.CurrentCultureIgnoreCase))
                {
                    // A new source crib also picks the first destination crib as the default. With
                    // destinations [5, 7], CribTo becomes 5; with an empty list, CribTo keeps its
                    // old value and no CribTo is added to ViewData.
                    _builder.CribFrom = System.Convert.ToInt32(value);
                    if (_builder.DestinationCribList.Count > 0)
                    {
                        _builder.CribTo = (int)_builder.DestinationCribList[0].CribMember;
                        ViewData["CribTo"] = _builder.CribTo;
                    }
                }
                else if (propertyname.Equals("FromCribsOnly", StringComparison.CurrentCultureIgnoreCase))
                    _builder.FromCribsOnly = Convert.ToBoolean(value);
                else if (propertyname.Equals("ToCribsOnly", StringComparison.CurrentCultureIgnoreCase))
                    _builder.ToCribsOnly = Convert.ToBoolean(value);
                else if (propertyname.Equals("IncludeEmptyBins", StringComparison.CurrentCultureIgnoreCase))
                    _builder.IncludeEmptyBins = Convert.ToBoolean(value);
                else if (propertyname.Equals("cbxTransferGroup", StringComparison.CurrentCultureIgnoreCase))
                    _builder.TransferGroupNo = string.IsNullOrEmpty(value) ? 0 : Convert.ToInt32(value);
                else if (propertyname.Equals("Quantity", StringComparison.CurrentCultureIgnoreCase))
                    _builder.Quantity = Convert.ToInt32(value);
                else if (propertyname.Equals("MultipleItemTransfer", StringComparison.CurrentCultureIgnoreCase))
                    _builder.MultipleItemTransfer = Convert.ToBoolean(value);
                else if (propertyname.Equals("CribTo", StringComparison.CurrentCultureIgnoreCase))
                    _builder.CribTo = Convert.ToInt32(value);
                else
                    base.UpdateField<TransferBuilder>(_builder, propertyname, value);

                // A new item number is copied into FilterByItemNumber, so later builder lists
                // filter by that item.
                if (propertyname.Equals("itemnumber", StringComparison.CurrentCultureIgnoreCase))
                {
                    _builder.FilterByItemNumber = _builder.ItemNumber;
                }
                // Editor states and the serial filter are refreshed only for item or serial edits.
                // An edit to CribBinFrom instead recomputes the default destination.
                if (propertyname.Equals("itemnumber", StringComparison.CurrentCultureIgnoreCase) ||
                    propertyname.Equals("serialid", StringComparison.CurrentCultureIgnoreCase))
                {
                    // When a selected serial has a known bin, that bin is returned as
                    // CribCountText unless transfers are limited to cribs. In every other case
                    // CribCountText stays empty.
                    if (!string.IsNullOrEmpty(_builder.SerialId) && _builder.ItemSerialObject != null &&
                        !string.IsNullOrEmpty(_builder.ItemSerialObject.CribBin))
                    {
                        if (!_builder.FromCribsOnly)
                            CribCount = _builder.ItemSerialObject.CribBin;
                    }
                    CheckSerializedItemStates();
                    // The serial filter is kept in the page session, not the controller session.
                    CMSession.Page["TransferItemsSerialIdFilter"] = _builder.GetSerialIDFilter();
                }
                else if (propertyname.Equals("CribBinFrom", StringComparison.CurrentCultureIgnoreCase))
                    SetDestinationListDataSource();

                // The transfer buttons are enabled only when the builder has unsaved changes and
                // is valid.
                EnableTransfer(_builder.IsDirty && _builder.IsValid);
            }
            catch (Exception ex)
            {
                strError = ex.Message;
            }
            return Json(new
            {
                ItemNumber = _builder.ItemNumber,
                Description = _builder.Description1,
                SerialId = _builder.SerialId,
                CribCountText = CribCount,
                CribBinTo = ViewData["CribBinTo"],
                CribTo = ViewData["CribTo"],
                serialIDPopupGridEditEnabled = ViewData["serialIDPopupGridEditEnabled"],
                quantitySpinEditReadOnly = ViewData["quantitySpinEditReadOnly"],
                ScheduleTransfer = ViewData["ScheduleTransfer"],
                TransferNow = ViewData["TransferNow"],
                Add = ViewData["Add"],
                Success = string.IsNullOrEmpty(strError),
                Error = strError,
                BrokenRules = _builder.BrokenRulesCollection
            });
        }

        /// <summary>
        /// Sets how the quantity and serial editors behave. A known, non-serialized item keeps
        /// quantity editable and turns the serial picker off. In every other case, including when
        /// no inventory item is resolved, quantity is forced to 1, becomes read-only once a serial
        /// is chosen, and the picker is on.
        /// </summary>
        private void CheckSerializedItemStates()
        {
            if (_builder.InventoryItem != null && !_builder.InventoryItem.IsSerialized)
            {
                ViewData["serialIDPopupGridEditEnabled"] = false;
                ViewData["quantitySpinEditReadOnly"] = false;
            }
            else
            {
                _builder.Quantity = 1;
                ViewData["quantitySpinEditReadOnly"] = !string.IsNullOrEmpty(_builder.SerialId);
                ViewData["serialIDPopupGridEditEnabled"] = true;
            }

            // Clearing the item number also clears the serial and the item filter, so no serial
            // from the previous item remains.
            if (string.IsNullOrEmpty(_builder.ItemNumber))
            {
                _builder.SerialId = null;
                _builder.FilterByItemNumber = null;
            }
        }

        /// <summary>
        /// Picks a default destination after the source bin changes. In crib-only mode it takes the
        /// first destination crib and leaves CribTo unchanged if there is none. Otherwise it takes
        /// the first destination bin, or an empty string when there is none. Only the field that
        /// was chosen goes into ViewData.
        /// </summary>
        private void SetDestinationListDataSource()
        {
            if (_builder.ToCribsOnly)
            {
                if (_builder.DestinationCribList.Count > 0)
                {
                    _builder.CribTo = (int)_builder.DestinationCribList[0].CribMember;
                    ViewData["CribTo"] = _builder.CribTo;
                }
            }
            else
            {
                if (_builder.DestinationBinList.Count > 0)
                    _builder.CribBinTo = _builder.DestinationBinList[0].CribBin;
                else
                    _builder.CribBinTo = string.Empty;

                ViewData["CribBinTo"] = _builder.CribBinTo;
            }
        }

        /// <summary>
        /// Completes one transfer at once, in steps driven by the status the page sends back. An
        /// empty status returns a confirmation with "1". Status "1" checks the rules: it returns
        /// "-1" with an error, "2" with a warning to confirm, or the lot prompt, or it proceeds as
        /// "9". Status "2" proceeds as "9". A status of "9", whether sent or reached, performs the
        /// transfer. Other values, or a builder that cannot transfer now, do nothing.
        /// </summary>
        public JsonResult OnTransferNow(string status)
        {
            string error = string.Empty;
            string message = string.Empty;
            string successMessage = string.Empty;
            BrokenRulesCollection rules = null;

            if (_builder.CanTransferNow)
            {
                if (String.IsNullOrEmpty(status))
                {
                    // The confirmation names the item by its description when there is one,
                    // otherwise by its item number.
                    message = string.Format(Resources.IDS_COMPLETEONESTEPTRANSFEROF,
                                            tr.Quantity,
                                            string.IsNullOrEmpty(tr.Description1) ? tr.ItemNumber : tr.Description1,
                                            tr.CribBinFrom,
                                            tr.CribBinTo);
                    status = "1";
                }
                else if (status == "1")
                {
                    // Hard errors, and then warnings, are looked up only after CheckFixableRules
                    // passes. When there are neither, the transfer runs within this same call.
                    if (CheckFixableRules(tr, out error))
                    {
                        if (ExceptionHelper.GetFirstError(tr, ref error))
                        {
                            status = "-1";
                        }
                        else
                        {
                            if (ExceptionHelper.GetFirstBrokenRule(tr, RuleSeverity.Warning, ref message))
                                status = "2";
                            else
                                status = "9";
                        }
                    }
                    // CheckFixableRules names the item only when the lot it needs is missing: the lot is asked for.
                    else if (CMSession.Controller["LotNumberItemNumber"] != null)
                    {
                        // This reply carries no status. LotNumberOkay's reply supplies status "1",
                        // which runs this rule check again once the lot is set.
                        return Json(new { LNValid = "true", ItemNumber = CMSession.Controller["LotNumberItemNumber"].ToString()});
                    }
                    else
                    {
                        status = "-1";
                    }
                }
                else if (status == "2")
                {
                    status = "9";
                }
                if (status == "9")
                {
                    // The first entry of the manager's list replaces the cached request, so when
                    // the transfer does not complete, its broken rules can be returned. When it
                    // does complete, the cache is cleared so the next transfer is built again from
                    // the builder.
                    TransferManager tm = TransferManager.CompleteOneTransfer(tr);
                    tr = tm.TransferList[0];
                    if (tr.IsFlagSet(TransferFlags.Completed))
                    {
                        successMessage = string.Format(Resources.IDS_MSG_TRANSFERCOMPLETED, tr.TsfQuantity, tr.ItemNumber, tr.CribBinFrom, tr.CribBinTo);
                        tr = null;
                    }
                    else if (!tr.IsValid)
                    {
                        rules = tr.BrokenRulesCollection;
                    }
                }
            }
            // IsSuccess is true only when a transfer completed in this call.
            return Json(new { IsSuccess = !string.IsNullOrEmpty(successMessage), message = message, status = status, Error = error, BrokenRules = rules, SuccessMessage = successMessage });
        }

        /// <summary>
        /// Sets the three action buttons for the next reply. Transfer Now also needs the builder's
        /// CanTransferNow: an enabled builder that cannot transfer now gives ScheduleTransfer true
        /// and TransferNow false.
        /// </summary>
        private void EnableTransfer(bool bEnable)
        {
            ViewData["ScheduleTransfer"] = bEnable;
            ViewData["TransferNow"] = bEnable ? _builder.CanTransferNow : false;
            ViewData["Add"] = bEnable;
        }

        /// <summary>
        /// Schedules the builder's transfer for later, also in status-driven steps. On a call with
        /// an empty status, if ShowWarningsOrErrors reports anything, its text is returned with
        /// status "2" and nothing is saved. Once a status is given, or nothing is reported, the
        /// confirmation setting decides. If the setting is on and the status is empty or "2", a
        /// yes/no message is returned with status "3". Otherwise the builder is saved, so a
        /// confirmed "3" saves.
        /// </summary>
        public JsonResult OnScheduleTransfer(string status)
        {
            string message = string.Empty;
            string error = string.Empty;
            string successMessage = string.Empty;
            string focusProperty = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(status) ||
                    !ExceptionHelper.ShowWarningsOrErrors(_builder, ref successMessage, ref error))
                {
                    if ((string.IsNullOrEmpty(status) || status == "2") &&
                        GlobalSettingsCache.Get("Options", "DisplayTransferConfirmation", false))
                    {
                        message = string.Format(Resources.IDS_SCHEDULETRANSFEROF,
                                                _builder.Quantity,
                                                string.IsNullOrEmpty(_builder.Description1) ? _builder.ItemNumber : _builder.Description1,
                                                string.IsNullOrEmpty(_builder.CribBinFrom) ? _builder.CribFrom.ToString() : _builder.CribBinFrom,
                                                string.IsNullOrEmpty(_builder.CribBinTo) ? _builder.CribTo.ToString() : _builder.CribBinTo);
                        status = "3";
                        focusProperty = "yesno";
                    }
                    else
                    {
                        status = "9";
                    }
                    if (status == "9")
                    {
                        // Save returns the saved builder, which replaces the session copy so later
                        // actions work on it.
                        _builder = _builder.Save();
                        if (_builder.LastCreatedTransfer != null)
                        {
                            // The success text describes the last transfer the save created.
                            TransferRequest tr = TransferRequest.Create(_builder.LastCreatedTransfer, TransferFlags.None);
                            FormatTransferMessage(Resources.IDS_MSG_TRANSFERSCHEDULED, tr, out successMessage);
                        }
                        EnableTransfer(_builder.IsDirty && _builder.IsValid);
                    }
                }
                else
                    status = "2";
            }
            catch (Exception ex)
            {
                // An exception's text is returned in message, the same field that carries success
                // text.
                successMessage = ex.Message;
            }
            // IsSuccess is true only when a yes/no question is being returned, not when the save
            // itself succeeds.
            return Json(new
            {
                IsSuccess = !string.IsNullOrEmpty(message),
                focusProperty = focusProperty,
                status = status,
                messageyn = message,
                message = successMessage,
                error = error,
                BrokenRules = _builder.BrokenRulesCollection,
                TransfersList = message,
                ScheduleTransfer = ViewData["ScheduleTransfer"],
                TransferNow = ViewData["TransferNow"],
                Add = ViewData["Add"]
            });
        }

        /// <summary>
        /// Deletes the scheduled transfer with the given key when its request allows deletion. If
        /// deletion is refused, the reason from CanDelete is returned as Error. A key that matches
        /// nothing returns IsSuccess true with an empty message.
        /// </summary>
        public JsonResult OnRemove(string key, string status)
        {
            string successMessage = string.Empty;
            string error = string.Empty;
            try
            {
                Transfers transfer = _builder.TransfersList.FindKey(key);
                if (transfer != null)
                {
                    TransferRequest tr = TransferRequest.Create(transfer, TransferFlags.None);
                    if (tr.CanDelete(ref error))
                    {
                        _builder.RemoveTransfer(transfer);
                        FormatTransferMessage(Resources.IDS_MSG_TRANSFERDELETED, tr, out successMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            return Json(new { IsSuccess = string.IsNullOrEmpty(error), Error = error, message = successMessage });
        }

        /// <summary>
        /// Fills the format with {0} counter, {1} quantity, {2} item number, {3} source and {4}
        /// destination. Each side uses its bin when one is set. Otherwise it uses the "crib N"
        /// text, or the unknown text when the crib number is 0.
        /// </summary>
        private void FormatTransferMessage(string format, TransferRequest p, out string strMessage)
        {
            string strFrom;
            string strTo;
            if (string.IsNullOrEmpty(p.CribBinFrom))
            {
                if (p.CribFrom != 0)
                    strFrom = string.Format(Resources.IDS_CRIBN, p.CribFrom);
                else
                    strFrom = Resources.IDS_MSG_UNKNOWN;
                // On enterprise installations whose database is not Oracle, a non-zero site number
                // with a cached profile replaces the crib text with the site name. For example,
                // with CribBinFrom empty, CribFrom 4 and FromSiteNo 2 with a cached profile, the
                // source reads as that site's name.
                if (ContextHelper.IsEnterprise && ContextHelper.DatabaseType != Wilson.ORMapper.Provider.Oracle)
                {
                    if (p.FromSiteNo != 0)
                    {
                        ValviVik.CribMaster.Data.DW.SiteProfile profile = ValviVik.CribMaster.Data.DW.SiteProfile.SiteProfileCache.ReadCache(p.FromSiteNo);
                        if (profile != null)
                            strFrom = profile.SiteName;
                    }
                }
            }
            else
                strFrom = p.CribBinFrom;

            // The destination follows the same rules as the source.
            if (string.IsNullOrEmpty(p.CribBinTo))
            {
                if (p.CribTo != 0)
                    strTo = string.Format(Resources.IDS_CRIBN, p.CribTo);
                else
                    strTo = Resources.IDS_MSG_UNKNOWN;
                if (ContextHelper.IsEnterprise && ContextHelper.DatabaseType != Wilson.ORMapper.Provider.Oracle)
                {
                    if (p.ToSiteNo != 0)
                    {
                        ValviVik.CribMaster.Data.DW.SiteProfile profile = ValviVik.CribMaster.Data.DW.SiteProfile.SiteProfileCache.ReadCache(p.ToSiteNo);
                        if (profile != null)
                            strTo = profile.SiteName;
                    }
                }
            }
            else
                strTo = p.CribBinTo;
            strMessage = string.Format(format,
                p.Counter,
                p.Quantity,
                p.ItemNumber,
                strFrom,
                strTo);
        }

        /// <summary>
        /// Finds the row of a bin in the source bin list so the page can select it. Each row's bin
        /// is reloaded as a STATION and compared case-sensitively. The first match wins, and Index
        /// is its position as text, or empty when no row matches.
        /// </summary>
        public JsonResult SelectSourceCribBin(string CribBin)
        {
            string index = string.Empty;
            string strError = string.Empty;
            string successMessage = string.Empty;
            for (int i = 0; i < _builder.SourceBinList.Count; i++)
            {
                string x = _builder.SourceBinList[i].CribBin;
                STATION b = STATION.Get(x);
                if (b.CribBin.Equals(CribBin))
                {
                    index = i.ToString();
                    break;
                }
            }
            return Json(new { Success = string.IsNullOrEmpty(successMessage), Index=index, message = successMessage, BrokenRules = _builder.BrokenRulesCollection });
        }

        /// <summary>
        /// ISiteIDContext member that reports the site selected in the current context.
        /// </summary>
        public string GetSiteID()
        {
            return ContextHelper.SelectedSiteID;
        }
        /// <summary>
        /// Stores the chosen lot on the cached request, after which a non-zero LotNo satisfies
        /// SelectLotNumber. Status "1" is the OnTransferNow step that runs the rule check again. If
        /// setting the lot fails, the failure comes back as Error.
        /// </summary>
        [ValidateInput(false)]
        [HttpPost]
        public JsonResult LotNumberOkay(int lotNo)
        {
            string strError = string.Empty;
            try
            {
                tr.LotNo = lotNo;
            }
            catch (Exception ex)
            {
                strError = ex.Message;
            }

            return Json(new { Success = string.IsNullOrEmpty(strError), status="1", Error = strError });
        }
    }
}
