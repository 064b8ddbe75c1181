/*
 * Serves a grid page that completes, initiates and tracks pending transfer requests across many
 * AJAX posts, so its working state lives in CMSession stores rather than in fields. The grid lists
 * the session Assistant's GetTransferList, optionally narrowed to one batch or kit serial, and
 * inline edits and grid commands change those requests in place. CompleteOrInitiateTransfersClick
 * queues the chosen requests into the session TransferManager through AppendTransfer and stops
 * with a status whenever a serial ID, lot number or warning needs the user; the client answers
 * through the popup actions and reposts with trfKey to resume. The queue is then saved and
 * UpdateTransferList reconciles the grid, or, for tracking, the track popup actions step through
 * it before SaveTransferManager saves.
 */
namespace CMWeb.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Mvc;
    using PrireZa.Web.Base;
    using PrireZa.Web.Base.Session;
    using PrireZa.Web.Base.UI.Attributes;
    using PrireZa.Web.Base.UI.Controllers;
    using PrireZa.Web.Base.Util;
    using PrireZa.Web.Base.Util.Helper;
    using Csla;
    using Csla.Core;
    using Csla.Validation;
    using Csla.WORMapper;
    using Csla.WORMapper.Util;
    using Csla.WORMapper.Validation;
    using DevExpress.Data.Filtering;
    using DevExpress.Web;
    using ValviVik.CribMaster.BOL;
    using ValviVik.CribMaster.BOL.Managers;
    using ValviVik.CribMaster.BOL.Managers.Receiving;
    using ValviVik.CribMaster.BOL.Managers.SerialItemManager;
    using ValviVik.CribMaster.BOL.Properties;
    using ValviVik.CribMaster.BOL.WxUser;
    using ValviVik.CribMaster.Data;
    using ValviVik.CribMaster.Data.Security;
    using ValviVik.CribMaster.Data.Util;
    using ValviVik.CribMaster.Localization;
    using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;

    public class CompleteTransfersController : PropertyBasePageController<CompleteTransfersController, Transfers>, ICMModel, ISiteIDContext
    {
        private static string completemessage;
        /// <summary>
        /// Not session-backed: the controller is built anew for each request, so this and
        /// _assemblyTransfers start false every time, and RefreshTransferList copies them into the
        /// Assistant's AllCribs and AssemblyTransfers.
        /// </summary>
        private bool _allCribs;

        private bool _assemblyTransfers;
        /// <summary>
        /// Built lazily by the Analyzer property. It lives only for one request.
        /// </summary>
        private BrokenRulesAnalyzer _analyzer;
        /// <summary>
        /// Highest transfer COUNTER read by GetMaxCounter before a save. UpdateTransferList
        /// compares against it to find rows the save created, so both must run in the same request.
        /// </summary>
        private int LastTransferCounter = 0;
        /// <summary>
        /// Controller-scoped session value that is created on first read. Assigning null, as
        /// CompleteTransfers does, makes the next read build a fresh Assistant with default
        /// options.
        /// </summary>
        public Assistant _transferAssistant
        {
            get
            {
                if (CMSession.Controller["_transferAssistant"] == null)
                    CMSession.Controller["_transferAssistant"] = new Assistant();
                return CMSession.Controller["_transferAssistant"] as Assistant;
            }
            set
            {
                CMSession.Controller["_transferAssistant"] = value;
            }
        }

        /// <summary>
        /// Typed view of the grid's binding source. When no data source is set yet, it installs an
        /// empty list, so callers get an empty collection instead of null.
        /// </summary>
        public TransferRequestList TransferRequestList
        {
            get
            {
                if (transferRequestListBindingSource.DataSource == null)
                {
                    transferRequestListBindingSource.DataSource = new TransferRequestList();
                }
                return transferRequestListBindingSource.DataSource as TransferRequestList;
            }
        }

        /// <summary>
        /// Page-scoped and never created lazily. It stays null until SerialID_ItemClick or
        /// AppendTransfer stores a new selector, so every selector action assumes one of those ran
        /// first.
        /// </summary>
        protected SerialIDSelector _selector {
            get 
            {
            SerialIDSelector selector = CMSession.Page["_selector"] as SerialIDSelector;
            return selector;
            }
           set 
            {
                CMSession.Page["_selector"] = value;
            }
        }

        protected override Type ObjectType
        {
            get { return typeof(Transfers); }
        }

        /// <summary>
        /// Kept in the Global session store, unlike most of this controller's state. It is created
        /// empty on first read, and its DataSource is the list the grid shows.
        /// </summary>
        public PrireZa.Web.Base.BindingSource<TransferRequest> transferRequestListBindingSource
        {
            get
            {
                if (CMSession.Global["transferRequestListBindingSource"] == null)
                    CMSession.Global["transferRequestListBindingSource"] = new PrireZa.Web.Base.BindingSource<TransferRequest>();
                return CMSession.Global["transferRequestListBindingSource"] as PrireZa.Web.Base.BindingSource<TransferRequest>;
            }
        }

        /// <summary>
        /// Filled by _SerialIDSelectorPopup with the selector's source serials.
        /// </summary>
        public PrireZa.Web.Base.BindingSource<ItemSerial> itemSerialBindingSource
        {
            get
            {
            if (CMSession.Global["itemSerialBindingSource"] == null)
                     CMSession.Global["itemSerialBindingSource"] = new PrireZa.Web.Base.BindingSource<ItemSerial>();
                return CMSession.Global["itemSerialBindingSource"] as PrireZa.Web.Base.BindingSource<ItemSerial>;
            }
         }

        /// <summary>
        /// Set by CompleteTransfers when the page opens for a batch. While it is set,
        /// _TransferListGrid filters on TransferBatchId and ignores KitSerialId. ClearFilter
        /// removes it.
        /// </summary>
        public string BatchID
        {
            get
            {
                return CMSession.Controller["batchID"] as string;
            }
            set
            {
                CMSession.Controller["batchID"] = value;
            }
        }

        /// <summary>
        /// Used as a grid filter only when no BatchID is stored.
        /// </summary>
        public string KitSerialId
        {
            get
            {
                return CMSession.Controller["KitSerialId"] as string;
            }
            set
            {
                CMSession.Controller["KitSerialId"] = value;
            }
        }
        /// <summary>
        /// The selected grid row, held as the binding source's Current. Row selection,
        /// AppendTransfer and UpdateField set it, and the serial, lot and tracking actions all read
        /// it.
        /// </summary>
        private TransferRequest CurrentRequest
        {
            get
            {
                return transferRequestListBindingSource.Current;
            }
            set
            {
                transferRequestListBindingSource.Current = value;
            }
        }

        /// <summary>
        /// The requests picked at the start of one complete/initiate round. It persists across
        /// reposts so the loop can resume at trfKey, and it is rebuilt only when empty.
        /// </summary>
        private List<TransferRequest> CurrentTransferList
        {
            get
            {
                if (CMSession.Controller["currentTransferList"] == null)
                    CMSession.Controller["currentTransferList"] = new List<TransferRequest>();
                return CMSession.Controller["currentTransferList"] as List<TransferRequest>;
            }
            set
            {
                CMSession.Controller["currentTransferList"] = value;
            }
        }

        /// <summary>
        /// Tracker for the transfer shown in the track popup. It is null until _TrackTransferPopup
        /// first builds one, and the Track actions move it along TransferMgr.TransferList.
        /// </summary>
        private TransferTracker CurrentTracker
        {
            get
            {
                return CMSession.Controller["currentTracker"] as TransferTracker;
            }
            set
            {
                CMSession.Controller["currentTracker"] = value;
            }
        }

        /// <summary>
        /// Requests the user confirmed tracking for in this round. SaveTransferManager saves only
        /// when this list has entries.
        /// </summary>
        private List<TransferRequest> TrackedList
        {
            get
            {
                if (CMSession.Controller["trackedList"] == null)
                    CMSession.Controller["trackedList"] = new List<TransferRequest>();
                return CMSession.Controller["trackedList"] as List<TransferRequest>;
            }
            set
            {
                CMSession.Controller["trackedList"] = value;
            }
        }

        /// <summary>
        /// On first read after a reset, it is seeded from the local LastTrackCrib setting, falling
        /// back to the current crib. Each confirmed tracker passes its crib forward as the next
        /// tracker's default.
        /// </summary>
        private Int32? DefaultTrackingCrib
        {
            get
            {
                if (CMSession.Controller["defaultTrackingCrib"] == null)
                    CMSession.Controller["defaultTrackingCrib"] = LocalSettingsCache.Get("Settings", "LastTrackCrib", Crib.CurrentCribNo);
                return CMSession.Controller["defaultTrackingCrib"] as Int32?;
            }
            set
            {
                CMSession.Controller["defaultTrackingCrib"] = value;
            }
        }

        /// <summary>
        /// Session queue of transfers for the current round. Save returns a new manager, so callers
        /// assign the result back. Setting it to null makes the next read create an empty one.
        /// </summary>
        protected TransferManager TransferMgr
        {
            get
            {
                var mgr = CMSession.Controller["transfermanager"] as TransferManager;
                if (mgr == null)
                {
                    mgr = TransferManager.Create();
                    CMSession.Controller["transfermanager"] = mgr;
                }
                return mgr;
            }
            set
            {
                CMSession.Controller["transfermanager"] = value;
            }
        }

        /// <summary>
        /// Names of warning rules the user has confirmed this round. CheckWarningsAndErrors skips
        /// these and adds each new warning's name as it reports it, so a repost passes that
        /// warning.
        /// </summary>
        protected List<string> IgnoreRules
        {
            get
            {
                if (CMSession.Controller["ignoreRules"] == null)
                    CMSession.Controller["ignoreRules"] = new List<string>();
                return CMSession.Controller["ignoreRules"] as List<string>;
            }
            set
            {
                CMSession.Controller["ignoreRules"] = value;
            }
        }

        /// <summary>
        /// The subset of IgnoreRules confirmed for the request being processed. CleanIgnoreRules
        /// strips these from IgnoreRules once the loop reaches a different request, so such a
        /// confirmation covers only its own request.
        /// </summary>
        protected List<string> IgnoreRulesToBeRemoved
        {
            get
            {
                if (CMSession.Controller["ignoreRulesToBeRemoved"] == null)
                    CMSession.Controller["ignoreRulesToBeRemoved"] = new List<string>();
                return CMSession.Controller["ignoreRulesToBeRemoved"] as List<string>;
            }
            set
            {
                CMSession.Controller["ignoreRulesToBeRemoved"] = value;
            }
        }

        /// <summary>
        /// Returns the session TransferManager, whose getter creates one when none is stored.
        /// </summary>
        protected TransferManager GetSelectedIssueMgr()
        {
            TransferManager ltranscol = TransferMgr;
            if (ltranscol == null)
            {
                ltranscol = TransferManager.Create();
                CMSession.Page["transfermanager"] = ltranscol;
            }
            else
            {
                ltranscol = TransferMgr;
            }
            return ltranscol;
        }

        #region Actions

        /// <summary>
        /// Entry point for the page. It discards the Assistant and the queued manager so each visit
        /// starts with default options and an empty queue.
        /// </summary>
        [CheckPermission, LicenseSecurity]
        public ActionResult CompleteTransfers(String batchID, String kitSerialId)
        {
            _transferAssistant = null;
            TransferMgr = null;
            if (!string.IsNullOrEmpty(batchID))
            {
                // A batch ID is stored as the grid filter and switches AllCribs on. A kit serial
                // ID is only stored. When both are given, the batch wins.
                BatchID = batchID;
                _transferAssistant.AllCribs = true;
                ViewData["AllCribsEnable"] = _transferAssistant.AllCribs;
            }
            else if (!string.IsNullOrEmpty(kitSerialId))
            {
                KitSerialId = kitSerialId;
            }
            return View();
        }

        /// <summary>
        /// Reloads the list on every call. The filter is handed to the view as a DevExpress
        /// criteria string, for example [TransferBatchId] = 'B7', and the grid applies it.
        /// </summary>
        public ActionResult _TransferListGrid() 
        {
            transferRequestListBindingSource.DataSource = _transferAssistant.GetTransferList();
            if (!string.IsNullOrEmpty(BatchID))
            {
                CriteriaOperator filter = new OperandProperty("TransferBatchId") == new OperandValue(BatchID);
                ViewData["FilterExpression"] = filter.ToString();
            }
            else if (!string.IsNullOrEmpty(KitSerialId))
            {
                CriteriaOperator filter1 = new OperandProperty("KitSerialId") == new OperandValue(KitSerialId);
                ViewData["FilterExpression"] = filter1.ToString();
            }
            return PartialView(transferRequestListBindingSource.DataSource);
        }
        
/// <summary>
/// Clears only the batch filter. A stored KitSerialId is left in place.
/// </summary>
[HttpPost]
        public ActionResult ClearFilter()
        {
            if (!string.IsNullOrEmpty(BatchID)) BatchID = null;
            return Json(new { Success = true });
        }

        /// <summary>
        /// Grid callback. CHOOSEALL and CLEARALL take comma-separated counters; ALLCRIBS and
        /// ASSEMBLYTRANSFERS toggle an Assistant option and reload; REFRESH reloads. With no cmd,
        /// an Id parameter selects a row instead.
        /// </summary>
        [HttpPost]
        public ActionResult _TransferListGrid(string cmd, string key)
        {

            var message = string.Empty;
            string id = string.Empty;
            IList<TransferRequest> dataSource = transferRequestListBindingSource.DataSource as IList<TransferRequest>;

            if (!string.IsNullOrEmpty(cmd))
            {
                if (cmd.Equals("CHOOSEALL", StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(key))
                {
                    // Example: key "12,15" sets TsfQuantity to the full Quantity on rows 12 and
                    // 15. Counters not in the list are skipped, and a non-numeric entry throws
                    // from Convert.ToInt32.
                    string[] arr = key.Split(new char[] { ',' });
                    for (int m = 0; m < arr.Length; m++)
                    {
                        string k = arr[m];
                        var re = dataSource.FirstOrDefault(q => q.Counter == Convert.ToInt32(k));
                        if (re != null)
                            re.TsfQuantity = re.Quantity;
                    }
                }

                else if (cmd.Equals("CLEARALL", StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(key))
                {
                    string[] arr = key.Split(new char[] { ',' });
                    for (int n = 0; n < arr.Length; n++)
                    {
                        string k = arr[n];
                        var re = dataSource.FirstOrDefault(q => q.Counter == Convert.ToInt32(k));
                        if (re != null)
                            re.TsfQuantity = 0;
                    }
                }

                else if (cmd.Equals("ALLCRIBS", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Flips the option and reloads, so the grid shows the list the Assistant
                    // builds under the new setting.
                    _transferAssistant.AllCribs = !_transferAssistant.AllCribs;
                    transferRequestListBindingSource.DataSource = _transferAssistant.GetTransferList();
                }

                else if (cmd.Equals("ASSEMBLYTRANSFERS", StringComparison.CurrentCultureIgnoreCase))
                {
                    _transferAssistant.AssemblyTransfers = !_transferAssistant.AssemblyTransfers;
                    transferRequestListBindingSource.DataSource = _transferAssistant.GetTransferList();
                }

                else if (cmd.Equals("REFRESH", StringComparison.CurrentCultureIgnoreCase))
                {
                    transferRequestListBindingSource.DataSource = _transferAssistant.GetTransferList();
                }
            }
            else if (!string.IsNullOrEmpty(Request.Params["Id"]))
            {
                // Selecting a row clears ModelState and refills it with that row's broken rules,
                // so the validation messages shown belong only to the selected request.
                var currentItem = TransferRequestList.FirstOrDefault(x => x.Counter == Convert.ToInt32(Request.Params["Id"]));
                if (currentItem != null)
                {
                    CurrentRequest = currentItem;
                    ModelState.Clear();
                    foreach (var b in currentItem.BrokenRulesCollection)
                        ModelState.AddModelError(b.Property, b.Description);
                }
            }
            return PartialView(transferRequestListBindingSource.DataSource);
        }

        /// <summary>
        /// TempData hands these values to the popup view for the next read only.
        /// </summary>
        public ActionResult _AddCribBinPopUp(string crib, string itemnumber, string cribbin)
        {
            TempData["addcrib_itemnumber"] = itemnumber;
            TempData["addcrib_crib"] = crib;
            TempData["edit_cribbin"] = cribbin;
            return PartialView("_AddCribBinPopUp");
        }
        /// <summary>
        /// Loads the unassigned bins into ViewData and then renders the popup for the requested
        /// transfer.
        /// </summary>
        public ActionResult _UnassignedBinLocationPopup(string Id)
        {
            GetUnassignedBinList();
            return PartialView("_UnassignedBinLocationPopup", GetTransferRequest(Id));
        }

        /// <summary>
        /// Lists stations whose ITEM is empty, as candidate bins for the transfer's item.
        /// </summary>
        private void GetUnassignedBinList()
        {
            var builder = new SQLFilterBuilder("ITEM IS NULL");
            var reveiveOption = POManager.AltBinReceiveOption;
            // The list is limited to the current crib's area when all-cribs mode is off, or when
            // the receive option is OncePerCribArea, whatever the mode. With AllCribs on and any
            // other option, bins from every area are listed.
            if (!_transferAssistant.AllCribs || reveiveOption == POManager.AltReceiveOption.OncePerCribArea)
            {
                var currentCrib = Crib.CurrentCrib;
                if (currentCrib != null)
                {
                    currentCrib.AppendAreaFilter(builder);
                }
            }
            // Restricts the query to the site selected in the current context.
            var list = SiteFilterManager.GetList(typeof(STATION), builder, "CRIBBIN", ContextHelper.SelectedSiteID);

            ViewData["UnassignedGridList"] = list;
        }

/// <summary>
/// Grid callback for the popup. It rebuilds the same list each time it is called.
/// </summary>
public ActionResult _UnassignedCribBinGrid()
        {
            GetUnassignedBinList();
            return PartialView("_UnassignedCribBinGrid");
        }

#region SerialIDSelector
public ActionResult _SerialIDSelector(string Id)
        {
            return PartialView(_selector);
        }
/// <summary>
/// Points the binding source and the view data at the selector's source serials, so both popup
/// grids show the same rows.
/// </summary>
public ActionResult _SerialIDSelectorPopup(string Id)
        {
            itemSerialBindingSource.DataSource = _selector.SourceItemSerialList;
            ViewData["ItemSerialGridList"] = _selector.SourceItemSerialList;
            return PartialView(_selector);
        }
public ActionResult _ItemSerialCheckGrid()
        {
   
            ViewData["ItemSerialGridList"] = _selector.SourceItemSerialList;
            // Passes the selected serial IDs as a string array so the check grid can mark those
            // rows.
            ViewData["SelectSerialIdList"] = _selector.SelectedSerialIDList.Select(q => q.SerialID).ToArray();
            ViewData["AllSelect"] = Request.Params["AllSelect"];
            return PartialView();
        }

        /// <summary>
        /// Adds or removes every source serial in one call. Any other cmd changes nothing but still
        /// reports the selector's state.
        /// </summary>
        public JsonResult ItemSerialSelectAll(string cmd)
        {
            string error = null;
            try
            {
                switch (cmd)
                {
                    case "SELECTALL":
                        foreach (var sr in _selector.SourceItemSerialList)
                            _selector.Add(sr);
                        break;
                    case "UNSELECTALL":
                        foreach (var sr in _selector.SourceItemSerialList)
                            _selector.Remove(sr);
                        break;
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            // True is set only when the selector validates and no exception occurred. ItemCount
            // gives the selected quantity for the client's counter.
            return Json(new { True = _selector.IsValid && string.IsNullOrEmpty(error), ItemCount = _selector.SelectedQuantity, Error = error, BrokenRules = _selector.BrokenRulesCollection });
        }

        /// <summary>
        /// Toggles one serial: a serial already in the selection is removed, and any other is
        /// added. An ID that ItemSerial.Get does not resolve leaves the selection unchanged.
        /// </summary>
        public JsonResult UpdateSelectedSerialIDList(string Id)
        {
            string error = null;
            try
            {
                var serialItem = ItemSerial.Get(Id);
                if (serialItem != null)
                {
                    if (!_selector.SelectedSerialIDList.Contains(serialItem))
                        _selector.Add(serialItem);
                    else
                        _selector.Remove(serialItem);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            return Json(new { True = _selector.IsValid && string.IsNullOrEmpty(error), ItemCount = _selector.SelectedQuantity, Error = error, BrokenRules = _selector.BrokenRulesCollection });
        }
        #endregion

        /// <summary>
        /// Resets one request to its full quantity and saves it at once in a fresh TransferManager
        /// of its own, outside the session queue.
        /// </summary>
        [HttpPost]
        public ActionResult ResetTransfersClick(string key, string status)
        {
            var issueWarning = string.Empty;
            var msg = string.Empty;
            // Records the highest counter before saving, so UpdateTransferList can add rows the
            // save creates.
            GetMaxCounter();
            IList<TransferRequest> dataSource = transferRequestListBindingSource.DataSource as IList<TransferRequest>;
            TransferRequest transferRequest = null;

            if (dataSource != null)
                transferRequest = dataSource.FirstOrDefault(x => x.Counter == Convert.ToInt32(key));

            if (transferRequest != null)
            {
                // Clears any earlier error, flags the request Reset and restores TsfQuantity to
                // Quantity, all before validation runs.
                transferRequest.ErrorMessage = string.Empty;
                transferRequest.Flags = TransferFlags.Reset;
                transferRequest.TsfQuantity = transferRequest.Quantity;
                // A rule at Error severity stops the reset and returns its message. A key that
                // matches no row skips everything and returns Success true with empty messages.
                if (!transferRequest.IsValid)
                {
                    BrokenRulesAnalyzer.GetFirstBrokenRule(transferRequest, RuleSeverity.Error, out msg);
                    return Json(new { Success = false, ResultMessage = msg});
                }
                else
                {
                    // With no status, the first warning goes back as IssueWarning without saving.
                    // The client reposts with a non-empty status to go ahead past it.
                    if (string.IsNullOrEmpty(status))
                    {
                        if (BrokenRulesAnalyzer.GetFirstBrokenRule(transferRequest, RuleSeverity.Warning, out issueWarning))
                            return Json(new { Success = true, IssueWarning = issueWarning });
                    }
                    TransferManager mgr = TransferManager.Create();
                    mgr.AddTransfer(transferRequest);
                    mgr = mgr.Save(true);
                    UpdateTransferList(mgr);
                }
            }
            // Success needs no pending warning and no ErrorMessage. ResultMessage carries the
            // "processed" count that UpdateTransferList writes.
            return Json(new { Success = issueWarning.Length == 0 && ViewData["ErrorMessage"] == null, ErrorMessage = ViewData["ErrorMessage"] == null ? string.Empty : ViewData["ErrorMessage"].ToString(), ResultMessage = ViewData["message"] == null ? string.Empty : ViewData["message"].ToString() });
        }

        /// <summary>
        /// Main command. cmd is COMPLETE, INITIATE or TRACK; trfKey is the counter to resume at
        /// after a popup; ignoreWarning "All" keeps a confirmed warning for the rest of the round;
        /// any non-null repeatSerialID means SaveSerialID has already queued the first request.
        /// </summary>
        [HttpPost]
        public ActionResult CompleteOrInitiateTransfersClick(string cmd, string trfKey, string ignoreWarning, string repeatSerialID)
        {
            var issueWarning = string.Empty;
            var msg = string.Empty;
            var itemNumber = string.Empty;
            completemessage = string.Empty;
            RequestStatus status = RequestStatus.ValidRequest;
            bool success = true;
            // Any non-null value counts, including an empty string.
            bool repeatOSerialIDRequest = repeatSerialID == null ? false : true;
            // A call without trfKey starts a new round, so the queue, ignore lists, round list and
            // tracking state from earlier rounds are discarded first.
            if (string.IsNullOrEmpty(trfKey))
            {
                CleanTransferSessionVariables();
            }

            GetMaxCounter();
            // TRACK always handles the full quantity of the selected row.
            CurrentRequest.TsfQuantity = cmd == "TRACK" ? CurrentRequest.Quantity : CurrentRequest.TsfQuantity;
            // The round list is built only once per round. For TRACK it holds just the selected
            // row, and only if its TsfQuantity is above zero. For other commands it holds every
            // row with TsfQuantity above zero. Example: rows 10 (2), 11 (0) and 12 (5) give the
            // list [10, 12].
            if (CurrentTransferList.Count() == 0)
                CurrentTransferList = cmd.Contains("TRACK") ? TransferRequestList.Where(x => x.TsfQuantity > 0 && x.Counter == CurrentRequest.Counter).ToList() : TransferRequestList.Where(x => x.TsfQuantity > 0).ToList();
            // Index to resume from. For the list [10, 12], trfKey "12" gives 1; an empty key gives
            // 0; an unknown key gives the list length, so the loop body does not run.
            var ofset = FindTrfRequestIndex(CurrentTransferList, trfKey);
            for (int i = ofset; i < CurrentTransferList.Count(); i++)
            {
                var transferRequest = CurrentTransferList[i];
                itemNumber = transferRequest.ItemNumber;
                msg = string.Format("{0}", transferRequest.Counter);
                // A repost for the same request with ignoreWarning "All" drops that request's last
                // scoped rule from the removal list, so the warning stays ignored for later
                // requests. On reaching another request, the remaining scoped rules are stripped
                // from IgnoreRules.
                if (!string.IsNullOrEmpty(ignoreWarning) && Convert.ToInt32(trfKey) == transferRequest.Counter && ignoreWarning == "All" && IgnoreRulesToBeRemoved.Count > 0)
                    IgnoreRulesToBeRemoved.RemoveAt(IgnoreRulesToBeRemoved.Count - 1);
                else  if (Convert.ToInt32(trfKey) != transferRequest.Counter && IgnoreRulesToBeRemoved.Count > 0)
                    CleanIgnoreRules();
                // On a serial repost, the first request was already queued by SaveSerialID, so
                // only requests after it are appended.
                if (!repeatOSerialIDRequest)
                    status = AppendTransfer(TransferMgr, transferRequest, GetTransferFlag(cmd), IgnoreRules);
                // CheckWarningsAndErrors has just appended the warning's rule name to IgnoreRules,
                // so the last entry is the one to scope to this request.
                if (status == RequestStatus.WarnignRequired)
                    IgnoreRulesToBeRemoved.Add(IgnoreRules[IgnoreRules.Count - 1]);
                // Every status that needs the user ends the loop. The status and this request's
                // counter go back, so the client opens the matching popup and reposts with that
                // counter as trfKey.
                switch (status)
                {
                    case RequestStatus.SerialIDRequired:
                        success = false;
                        break;
                    case RequestStatus.LotNumberRequired:
                        success = false;
                        break;
                    case RequestStatus.WarnignRequired:
                        success = false;
                        break;
                    case RequestStatus.CancelTransfer:
                        success = false;
                        break;
                    default:
                        break;
                }
                // A ValidRequest status lets the loop continue. That includes requests
                // CheckFixableRules turned away with a non-lot error, which are skipped but leave
                // their text in ViewData.
                if (!success)
                {
                    break;
                }
                // The serial repost flag applies only to the first request handled.
                repeatOSerialIDRequest = false;
            }

            // This runs only when every request passed and at least one was queued. An empty queue
            // returns Success without saving.
            if (success && TransferMgr.TransferList.Count > 0)
            {
                try
                {
                    // A None flag, from TRACK or from INITIATE with the enterprise tracking prompt
                    // on, is not saved here. The queue stays in the session, and
                    // TrackPopupRequired sends the client through the track popups.
                    if (GetTransferFlag(cmd) == TransferFlags.None)
                    {
                        status = RequestStatus.TrackPopupRequired;
                        success = false;
                    }
                    else
                    {
                        TransferMgr = TransferMgr.Save();
                        UpdateTransferList(TransferMgr);
                    }
                }
                catch (DataPortalException ex)
                {
                    // A data-portal failure reports the wrapped business exception's message
                    // instead of the outer one.
                    ViewData["ErrorMessage"] = ex.BusinessException.Message;
                }
                catch (Exception ex)
                {
                    ViewData["ErrorMessage"] = ex.Message;
                }
            }

            // Ctr and ItemNumber describe the request where processing stopped, which the client
            // needs to reopen the right popup.
            return Json(new { Success = success && ViewData["ErrorMessage"] == null, Status = status.ToString(), Ctr = msg, ItemNumber = itemNumber, ErrorMessage = ViewData["ErrorMessage"] == null ? string.Empty : ViewData["ErrorMessage"].ToString(), ResultMessage = ViewData["message"] == null ? string.Empty : ViewData["message"].ToString() });
        }

        /// <summary>
        /// Final save after the tracking popups. When the user confirmed no tracking, nothing is
        /// saved and the result is Success with empty messages.
        /// </summary>
        [HttpPost]
        public ActionResult SaveTransferManager(string cmd, string trfKey, string ignoreWarning, string track)
        {
            try
            {
                completemessage = string.Empty;
                // Saves the whole session queue and then reconciles the grid.
                if (TrackedList.Count > 0)
                {
                    TransferMgr = TransferMgr.Save();
                    UpdateTransferList(TransferMgr);
                }
            }
            catch (DataPortalException ex)
            {
                ViewData["ErrorMessage"] = ex.BusinessException.Message;
            }
            catch (Exception ex)
            {
                ViewData["ErrorMessage"] = ex.Message;
            }
            return Json(new { Success = ViewData["ErrorMessage"] == null, ErrorMessage = ViewData["ErrorMessage"] == null ? string.Empty : ViewData["ErrorMessage"].ToString(), ResultMessage = ViewData["message"] == null ? string.Empty : ViewData["message"].ToString() });
        }

        /// <summary>
        /// With next set, the popup moves to the transfer after CurrentTracker. Without it, the
        /// popup shows the current tracker, or the first queued transfer when no tracker exists
        /// yet.
        /// </summary>
        [HttpPost]
        public ActionResult _TrackTransferPopup(string next)
        {
            if (!string.IsNullOrEmpty(next) && CurrentTracker != null)
            {
                // The tracker's counter is located in the queue and one is added. A counter that
                // is not found gives -1 + 1 = 0, which the check below treats as the end.
                var index = TransferMgr.TransferList.FindIndex(x => x.Counter == Convert.ToInt32(CurrentTracker.Counter));
                index++;
                // Example: with three queued transfers and the tracker at index 2, index 3 is not
                // below 3, so tracking ends.
                if (index > 0 && index < TransferMgr.TransferList.Count)
                {
                    CurrentTracker = TransferTracker.Create(TransferMgr.TransferList[index]);
                    CurrentTracker.NewTrackingCrib = DefaultTrackingCrib;
                }
                else
                {
                    // At the end, a non-zero default crib other than the current crib is saved as
                    // LastTrackCrib, so the next tracking session proposes it.
                    if ((DefaultTrackingCrib ?? 0) != 0 && DefaultTrackingCrib != Crib.CurrentCribNo)
                        LocalSettingsCache.Write("Settings", "LastTrackCrib", (int)DefaultTrackingCrib);
                    // A null result tells the client there is no further transfer to show.
                    return null;
                }
            }
            else
            {
                // A first call with no tracker shows index 0. With an empty queue, or a tracker
                // not found in the queue, no new tracker is made.
                var index = CurrentTracker == null ? 0 : TransferMgr.TransferList.FindIndex(x => x.Counter == Convert.ToInt32(CurrentTracker.Counter));
                if (index >= 0 && index < TransferMgr.TransferList.Count)
                {
                    CurrentTracker = TransferTracker.Create(TransferMgr.TransferList[index]);
                    CurrentTracker.NewTrackingCrib = DefaultTrackingCrib;
                }
            }

            // Non-null only when more than one transfer is queued.
            ViewBag.TrackMultiple = TransferMgr.TransferList.Count > 1 ? "multi" : null;
            return PartialView("_TrackTransferPopup", CurrentTracker);
        }

        /// <summary>
        /// Applies tracking to the current transfer. A status of "true" means the client already
        /// confirmed and skips validation; "false" declines; an empty status validates through
        /// ShowWarningsOrErrors, and a false result lets tracking go ahead.
        /// </summary>
        [HttpPost]
        public ActionResult TrackTransferYes(string key, string status)
        {
            var result = string.Empty;
            var msg = string.Empty;
            var ctr = string.Empty;
            var success = false;

            if (!string.IsNullOrEmpty(status))
            {
                if (status == "true")
                {
                    // Tracking is applied by setting the TrackingOverride flag, the chosen crib (0
                    // when none is chosen) and a TrackedList entry. The crib then becomes the
                    // default for the next tracker.
                    CurrentTracker.TransferRequest.Flags |= TransferFlags.TrackingOverride;
                    CurrentTracker.TransferRequest.TrackingCrib = CurrentTracker.NewTrackingCrib ?? 0;
                    DefaultTrackingCrib = CurrentTracker.NewTrackingCrib;
                    TrackedList.Add(CurrentTracker.TransferRequest);
                    success = true;
                }
                else
                {
                    success = false;
                }
            }
            else if (!ExceptionHelper.ShowWarningsOrErrors(CurrentTracker, ref msg, ref result))
            {
                CurrentTracker.TransferRequest.Flags |= TransferFlags.TrackingOverride;
                CurrentTracker.TransferRequest.TrackingCrib = CurrentTracker.NewTrackingCrib ?? 0;
                DefaultTrackingCrib = CurrentTracker.NewTrackingCrib;
                TrackedList.Add(CurrentTracker.TransferRequest);
                success = true;
            }

            // The condition is true unless the status is empty, tracking failed and a result text
            // came back. In that case the tracker stays put so the client can show the result and
            // repost with a status.
            if (!string.IsNullOrEmpty(status) | success | (!success && string.IsNullOrEmpty(result)))
            {
                var index = TransferMgr.TransferList.FindIndex(x => x.Counter == Convert.ToInt32(CurrentTracker.Counter));
                index++;
                // "next" tells the client to show the following tracker. At the end, Ctr stays
                // empty and the default crib is saved as in _TrackTransferPopup.
                if (index > 0 && index < TransferMgr.TransferList.Count)
                {
                    CurrentTracker = TransferTracker.Create(TransferMgr.TransferList[index]);
                    CurrentTracker.NewTrackingCrib = DefaultTrackingCrib;
                    ctr = "next";
                }
                else
                {
                    if ((DefaultTrackingCrib ?? 0) != 0 && DefaultTrackingCrib != Crib.CurrentCribNo)
                        LocalSettingsCache.Write("Settings", "LastTrackCrib", (int)DefaultTrackingCrib);
                }
            }
            // Empty strings become null, so the client can test the fields by presence.
            return Json(new { Success = success ? "true" : null, Result = string.IsNullOrEmpty(result) ? null : result, Msg = string.IsNullOrEmpty(msg) ? null : msg, Ctr = string.IsNullOrEmpty(ctr) ? null : ctr });
        }

        /// <summary>
        /// status is never cleared inside the loop. A "true" sent with the request therefore tracks
        /// every remaining transfer without validation, and a "false" passes over all of them.
        /// </summary>
        [HttpPost]
        public ActionResult TrackTransferYesAll(string key, string status)
        {
            var result = string.Empty;
            var msg = string.Empty;
            var success = false;
            bool continueTracking = true;
            string ctr = string.Empty;
            // Tracks every remaining transfer in one request. It stops at the list end or at a
            // transfer whose validation returned a message. State is reset for each
            // next transfer so one outcome does not carry over.
            while (continueTracking)
            {
                // Same apply/decline logic as TrackTransferYes, repeated for each transfer.
                if (!string.IsNullOrEmpty(status))
                {
                    if (status == "true")
                    {
                        CurrentTracker.TransferRequest.Flags |= TransferFlags.TrackingOverride;
                        CurrentTracker.TransferRequest.TrackingCrib = CurrentTracker.NewTrackingCrib ?? 0;
                        DefaultTrackingCrib = CurrentTracker.NewTrackingCrib;
                        TrackedList.Add(CurrentTracker.TransferRequest);
                        success = true;
                    }
                    else
                    {
                        success = false;
                    }
                }
                else if (!ExceptionHelper.ShowWarningsOrErrors(CurrentTracker, ref msg, ref result))
                {
                    CurrentTracker.TransferRequest.Flags |= TransferFlags.TrackingOverride;
                    CurrentTracker.TransferRequest.TrackingCrib = CurrentTracker.NewTrackingCrib ?? 0;
                    DefaultTrackingCrib = CurrentTracker.NewTrackingCrib;
                    TrackedList.Add(CurrentTracker.TransferRequest);
                    success = true;
                }
                else
                    continueTracking = false;

                // Same advance condition as TrackTransferYes.
                if (!string.IsNullOrEmpty(status) | success | (!success && string.IsNullOrEmpty(result)))
                {
                    var index = TransferMgr.TransferList.FindIndex(x => x.Counter == Convert.ToInt32(CurrentTracker.Counter));
                    index++;
                    if (index > 0 && index < TransferMgr.TransferList.Count)
                    {
                        CurrentTracker = TransferTracker.Create(TransferMgr.TransferList[index]);
                        CurrentTracker.NewTrackingCrib = DefaultTrackingCrib;
                        ctr = "next";
                        // Clears the per-transfer results before the next pass.
                        result = string.Empty; msg = string.Empty; success = false;
                    }
                    else
                    {
                        if ((DefaultTrackingCrib ?? 0) != 0 && DefaultTrackingCrib != Crib.CurrentCribNo)
                            LocalSettingsCache.Write("Settings", "LastTrackCrib", (int)DefaultTrackingCrib);
                        // Reaching the end clears Ctr and ends the loop.
                        ctr = string.Empty;
                        continueTracking = false;
                    }
                }
            }
            // Result and Msg are returned as they are, including as empty strings, unlike
            // TrackTransferYes.
            return Json(new { Success = success ? "true" : null, Result = result, Msg = msg, Ctr = string.IsNullOrEmpty(ctr) ? null : ctr });
        }

        /// <summary>
        /// Declines tracking for the current transfer: it moves on without touching flags or
        /// TrackedList.
        /// </summary>
        [HttpPost]
        public ActionResult TrackTransferNo()
        {
            var ctr = string.Empty;
            // Uses the same index arithmetic as _TrackTransferPopup, where -1 + 1 = 0 counts as
            // the end.
            var index = TransferMgr.TransferList.FindIndex(x => x.Counter == Convert.ToInt32(CurrentTracker.Counter));
            index++;
            if (index > 0 && index < TransferMgr.TransferList.Count)
            {
                CurrentTracker = TransferTracker.Create(TransferMgr.TransferList[index]);
                CurrentTracker.NewTrackingCrib = DefaultTrackingCrib;
                ctr = "next";
            }
            else
            {
                if ((DefaultTrackingCrib ?? 0) != 0 && DefaultTrackingCrib != Crib.CurrentCribNo)
                    LocalSettingsCache.Write("Settings", "LastTrackCrib", (int)DefaultTrackingCrib);
            }
            return Json(new { Ctr = string.IsNullOrEmpty(ctr) ? null : ctr });
        }

        /// <summary>
        /// Abandons the round entirely: the queue, the ignore lists and the tracking state are all
        /// discarded.
        /// </summary>
        [HttpPost]
        public ActionResult TrackTransferCancel()
        {
            CleanTransferSessionVariables();
            return Json(new { Ctr = "" });
        }

        /// <summary>
        /// Reports which toolbar actions the selected row allows. An unknown Id reports all three
        /// as false.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateToolbarButtons(string Id)
        {
            var canDelete = false;
            var canReset = false;
            var serialized = false;
            var transferRequest = GetTransferRequest(Id);
            if (transferRequest != null)
            {
                canDelete = transferRequest.CanDelete();
                canReset = transferRequest.CanReset();
                serialized = transferRequest.Serialized;
            }
            return Json(new { success = bool.TrueString, delete = canDelete, reset = canReset, serialized = serialized });
        }

        /// <summary>
        /// Switches a row between transferring nothing and transferring its full quantity.
        /// </summary>
        [HttpPost]
        public ActionResult ToggleTransfer(string Id)
        {
            TransferRequest transferRequest = GetTransferRequest(Id);
            if (transferRequest != null)
            {
                // Example: TsfQuantity 3 becomes 0; 0 becomes Quantity.
                if (transferRequest.TsfQuantity > 0)
                    transferRequest.TsfQuantity = 0;
                else
                    transferRequest.TsfQuantity = transferRequest.Quantity;
            }
            return Json(new { success = bool.TrueString, quantity = transferRequest.TsfQuantity });
        }

        /// <summary>
        /// Assigns the transfer's item to an empty bin in steps: an empty status returns a
        /// confirmation message, "0" means the user declined and nothing changes, and any other
        /// status performs the assignment.
        /// </summary>
        [HttpPost]
        public ActionResult UnAssignedBinLocationPopupOk(string status, string Id, string CribBin)
        {
            var result = string.Empty;
            var msg = string.Empty;
            var transferRequest = GetTransferRequest(Id);
            var station = STATION.Get(CribBin);
            // The transfer's current CribBinTo takes part in the check only when it has not been
            // edited in the grid; after an edit, an empty string is passed instead.
            if (ReceiveOneItem.ValidateAltLocation(transferRequest.IsDirtyProperty("CribBinTo") ? string.Empty : transferRequest.CribBinTo, transferRequest.CribTo, station.CribBin, station.Crib, true))
            {
                if (string.IsNullOrEmpty(status))
                {
                    msg = string.Format(Resources.IDS_MSG_CONFIRMBINITEMASSIGNMENT, transferRequest.ItemNumber, station.CribBin);
                }
                else if (status != "0")
                {
                    // Assigning an item needs Crib/Bin edit permission on that station. Without
                    // it, the refusal message is returned and nothing is saved.
                    if (!SecurityManager.Global.CurrentUserHasAccessTo("Crib/Bin:Edit Crib/Bin", station))
                    {
                        msg = string.Format(Resources.IDS_MSG_TRANSPERMISSIONREQUIRED, EMPLOYEE.GetCurrentUserId(), "Crib/Bin:Edit Crib/Bin", station.Crib);
                        return Json(new { Success = string.IsNullOrEmpty(msg), ResultMessage = msg, Status = status, Result = result.ToString() });
                    }
                    // Works on a refreshed copy of the station, which it saves with the new item
                    // and cleared usage figures before pointing the transfer's CribBinTo at that
                    // bin.
                    station = station.Refresh();
                    station.Item = transferRequest.ItemNumber;
                    station.UsageThisMonth = null;
                    station.MonthlyUsage = null;
                    station = station.Save();
                    transferRequest.CribBinTo = CribBin;
                    return Json(new { Success = string.IsNullOrEmpty(msg), ResultMessage = msg, Status = status, Crib = station.Crib, CribBin = station.CribBin, ItemNumber = transferRequest.ItemNumber, Result = result.ToString() });
                }
            }
            return Json(new { Success = string.IsNullOrEmpty(msg), ResultMessage = msg, Status = status, Result = result.ToString() });
        }

        /// <summary>
        /// Opens serial selection for one row. Once the transfer has any status other than None,
        /// its serial IDs can no longer change and only a message is returned.
        /// </summary>
        [HttpPost]
        public ActionResult SerialID_ItemClick(string status, string Id)
        {
            var result = string.Empty;
            var msg = string.Empty;
            TransferRequest transferRequest = GetTransferRequest(Id);
            if (transferRequest.TransferStatus != TransferRequest.TransferStatuses.None)
            {
                msg = string.Format(Resources.IDS_MSG_TRANSFERSERIALIDCANNOTBECHANGED);
            }
            else
            {
                transferRequest.ErrorMessage = string.Empty;
                if (transferRequest.Serialized)
                {
                    // Target quantity is the entered TsfQuantity, or the full Quantity when
                    // nothing is entered.
                    _selector = new SerialIDSelector();
                    if (transferRequest.TsfQuantity > 0)
                        _selector.TargetQuantity = transferRequest.TsfQuantity;
                    else
                        _selector.TargetQuantity = transferRequest.Quantity;
                    _selector.ItemNumber = transferRequest.ItemNumber;
                    _selector.CribBin = transferRequest.CribBinFrom;
                    // An empty status or "0" returns only the JSON, and the client opens the
                    // selector.
                    if (string.IsNullOrEmpty(status) || status == "0")
                    {
                        return Json(new { Success = string.IsNullOrEmpty(msg), ResultMessage = msg, Status = status, Result = result.ToString() });
                    }
                    else if (status == "1" && _selector.SelectedSerialIDList.Count > 0)
                    {
                        // Each selected serial is assigned. For a multi-unit transfer,
                        // TransferSplitter splits one unit off carrying that serial.
                        var request = transferRequest.GetTransfer();
                        foreach (var serial in _selector.SelectedSerialIDList)
                        {
                            if (transferRequest.Quantity > 1)
                            {
                                TransferSplitter splitter = TransferSplitter.AssignSerialID(request, transferRequest, serial.SerialID);
                                transferRequest = TransferRequest.Create(splitter.NewTransfer, TransferFlags.None);
                                // Work continues on the remaining source transfer, so each serial
                                // splits from what the previous split left.
                                request = splitter.SourceTransfer;
                                transferRequest = TransferRequest.Create(request, TransferFlags.None);
                            }
                            else
                            {
                                // A single-unit transfer takes the serial directly and is saved.
                                request.SerialId = serial.SerialID;
                                request = request.Save();
                            }
                        }
                        // Reloads the grid so the split rows appear.
                        RefreshTransferList();
                    }
                    else
                        return PartialView();
                }
            }
            return Json(new { Success = string.IsNullOrEmpty(msg), ResultMessage = msg, Status = status, Result = result.ToString() });
        }

        public ActionResult _ConfirmTransferDeletion(string Id)
        {
            TransferRequest transferRequest = GetTransferRequest(Id);
            return PartialView("_ConfirmTransferDeletionPopup", transferRequest);
        }

        /// <summary>
        /// Deletes a transfer under the chosen reason code. When the deleter fails validation,
        /// nothing is saved and its broken rules are returned.
        /// </summary>
        [HttpPost]
        public ActionResult ConfirmTransferDeletionOk(string Id, string ReasonCode)
        {
            TransferRequest transferRequest = GetTransferRequest(Id);
            string msg = null;
            bool success = true;
            var mgr = TransferDeleter.Create(transferRequest, false, ReasonCode);
            try
            {
                if (mgr.IsValid)
                    mgr.Save();
                else
                    success = false;
                // The row is removed from the grid only after a successful save.
                if (success)
                    TransferRequestList.Remove(transferRequest);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return Json(new { Success = success, BrokenRules = mgr.BrokenRulesCollection, ResultMessage = msg});
        }

        /// <summary>
        /// Applies the serials chosen in the selector to CurrentRequest. COMPLETE, INITIATE and
        /// TRACK map to transfer flags, and any other flag counts as Complete.
        /// </summary>
        [HttpPost]
        public ActionResult SaveSerialID(string flag, string Id)
        {
            TransferFlags status = TransferFlags.Complete;
            switch (flag)
            {
                case "COMPLETE":
                    status = TransferFlags.Complete;
                    break;
                case "INITIATE":
                    status = TransferFlags.Initiate;
                    break;
                case "TRACK":
                    status = TransferFlags.None;
                    break;
                default:
                    break;
            }
            string msg = null;
            bool success = true;

            try
            {
                // With a flag, each serial becomes a one-unit transfer queued in TransferMgr.
                // Without one, serials are assigned and saved directly, as in SerialID_ItemClick.
                if (!string.IsNullOrEmpty(flag))
                {
              
                    var request = CurrentRequest.GetTransfer();
                    var transfer = CurrentRequest;
                    foreach (var serial in _selector.SelectedSerialIDList)
                    {
                        // Example: a request for 3 with serials A and B splits off A, queues it
                        // with TsfQuantity 1, then splits B from the remaining source.
                        if (transfer.Quantity > 1)
                        {
                            TransferSplitter splitter = TransferSplitter.AssignSerialID(request, transfer, serial.SerialID);
                            transfer = TransferRequest.Create(splitter.NewTransfer, status);
                            transfer.TsfQuantity = 1;
                            // The first queuing failure stops the loop and reports that transfer's
                            // error.
                            if (!TransferMgr.AddTransfer(transfer, true))
                            {
                                msg = transfer.ErrorMessage;
                                success = false;
                                break;
                            }
                            request = splitter.SourceTransfer;
                            transfer = TransferRequest.Create(request, status);
                        }
                        else
                        {
                            // A single unit takes the serial in place and is queued with
                            // TsfQuantity 1.
                            transfer.SerialId = serial.SerialID;
                            transfer.TsfQuantity = 1;
                            if (!TransferMgr.AddTransfer(transfer, true))
                            {
                                msg = transfer.ErrorMessage;
                                success = false;
                                break;
                            }
                        }
                    }
                }
                else
                {
     
                    var transfer = CurrentRequest;
                    Transfers request = transfer.GetTransfer();
                    foreach (var serial in _selector.SelectedSerialIDList)
                    {
                        if (transfer.Quantity > 1)
                        {
                            TransferSplitter splitter = TransferSplitter.AssignSerialID(request, transfer, serial.SerialID);
                            transfer = TransferRequest.Create(splitter.NewTransfer, TransferFlags.None);
                            request = splitter.SourceTransfer;
                            transfer = TransferRequest.Create(request, TransferFlags.None);
                        }
                        else
                        {
                            // The serial is saved on the stored transfer and also copied to the
                            // grid row, so both agree.
                            request.SerialId = serial.SerialID;
                            request = request.Save();
                            transfer.SerialId = serial.SerialID;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            // Success also requires the selector to be valid, for example holding as many serial
            // IDs as its target quantity. Complete and Initiate then go on into the page's command
            // from this transfer, its serials queued.
            if (_selector.IsValid && success && (flag == "COMPLETE" || flag == "INITIATE"))
                return CompleteOrInitiateTransfersClick(flag, CurrentRequest.Counter.ToString(), null, "true");
            // TransferRequestCount carries CurrentRequest's counter for the client.
            return Json(new { Success = _selector.IsValid & success, Error = msg, BrokenRules = _selector.BrokenRulesCollection, TransferRequestCount = CurrentRequest.Counter });
        }

        /// <summary>
        /// Source-bin editor for one row. The list is loaded only when the row allows changing its
        /// source bin; an unknown key renders the view without any data.
        /// </summary>
        public ActionResult _CribBinFromComboBox(string keyValue, string ContentText)
        {
            var transferRequest = GetTransferRequest(keyValue);
            if (transferRequest == null)
                return PartialView();
            if (transferRequest.CanChangeCribBinFrom)
            {
                var list = _transferAssistant.GetCribBinFromList(transferRequest);
                ViewData["CribBinList"] = list;
            }
            ViewData["IsEnabled"] = transferRequest.CanChangeCribBinFrom;
            ViewData["KeyValue"] = keyValue;
            ViewData["ContentText"] = ContentText;
            return PartialView();
        }

        /// <summary>
        /// Destination-bin editor for one row. It loads the list whenever the row exists.
        /// </summary>
        public ActionResult _CribBinToComboBox(string keyValue, string ContentText)
        {
            var transferRequest = GetTransferRequest(keyValue);
            if (transferRequest != null)
            {
                var list = _transferAssistant.GetCribBinToList(transferRequest);
                ViewData["CribBinToList"] = list;
            }
            ViewData["KeyValueTo"] = keyValue;
            ViewData["ContentTextTo"] = ContentText;
            return PartialView();
        }
        #endregion Actions

        #region private methods
        /// <summary>
        /// Returns the position of trfKey's counter in trfList.
        /// </summary>
        private int FindTrfRequestIndex(List<TransferRequest> trfList, string trfKey)
        {
            int i = 0;
            // An empty key means start from the beginning.
            if (string.IsNullOrEmpty(trfKey)) return i;
            for (; i < trfList.Count; i++)
                if (trfList[i].Counter == Convert.ToInt32(trfKey))
                    break;
            // If nothing matches, the loop runs out and i equals trfList.Count.
            return i;
        }

        /// <summary>
        /// Maps a command to the flag AppendTransfer sets on each request.
        /// </summary>
        private TransferFlags GetTransferFlag(string cmd)
        {
            TransferFlags flag = TransferFlags.Complete;
            // No command reuses the selected request's own flags. INITIATE becomes None when the
            // site is enterprise and the CribTrackingPrompt option is on, which sends it through
            // tracking. TRACK is None, and anything else, COMPLETE included, is Complete.
            if (string.IsNullOrEmpty(cmd))
                flag = CurrentRequest.Flags;
            else if (cmd == "INITIATE")
            {
                if (ContextHelper.IsEnterprise && GlobalSettingsCache.Get("Options", "CribTrackingPrompt", false))
                    flag = TransferFlags.None;
                else
                    flag = TransferFlags.Initiate;
            }
            else if (cmd == "TRACK")
                flag = TransferFlags.None;
            return flag;
        }

        /// <summary>
        /// Nulls every round-scoped session value. The lazy getters rebuild empty ones on the next
        /// read, and DefaultTrackingCrib is reloaded from local settings.
        /// </summary>
        private void CleanTransferSessionVariables()
        {
            TransferMgr = null;
            IgnoreRules = null;
            IgnoreRulesToBeRemoved = null;
            CurrentTransferList = null;
            CurrentTracker = null;
            DefaultTrackingCrib = null;
            TrackedList = null;
        }

        /// <summary>
        /// Reads MAX(COUNTER) over all transfers; an empty table gives 0.
        /// </summary>
        private void GetMaxCounter()
        {
            LastTransferCounter = WORMapperBusinessBase<Transfers>.GetScalar<int>("MAX(COUNTER)",string.Empty, null).GetValueOrDefault();
        }

        /// <summary>
        /// Validates one request and queues it in mgr, or returns the status that needs the user. A
        /// request with TsfQuantity 0 is skipped and returns ValidRequest.
        /// </summary>
        private RequestStatus AppendTransfer(TransferManager mgr, TransferRequest tr, TransferFlags flag, List<string> ignoreRules)
        {
            var result = string.Empty;
            RequestStatus status = RequestStatus.ValidRequest;
            // Made current first, so the serial, lot or warning popup that follows a stop acts on
            // this request.
            CurrentRequest = tr;
            if (tr.TsfQuantity > 0)
            {
                tr.ErrorMessage = string.Empty;
                tr.Flags = flag;

                // Repairable rules, meaning the lot number, are checked before other errors and
                // warnings.
                if (!CheckFixableRules(tr, out result, out status))
                {
                    ViewData["ErrorMessage"] = result;
                    return status;
                }

                if (!CheckWarningsAndErrors(tr, ignoreRules, out result, out status))
                {
                    ViewData["ErrorMessage"] = result;
                    return status;
                }

                // A serial selection is needed when the item is serialized and either has several
                // units or no serial ID yet, unless an already initiated transfer with a PO detail
                // is initiated again. Example: a serialized request for 2 being completed returns
                // SerialIDRequired.
                if (tr.Serialized && (tr.Quantity > 1 || string.IsNullOrEmpty(tr.SerialId)) && ((flag & TransferFlags.Complete) == TransferFlags.Complete || tr.TransferStatus != TransferRequest.TransferStatuses.Initiated || tr.PODetailID == 0))
                {
                    _selector = new SerialIDSelector();
                    _selector.TargetQuantity = tr.TsfQuantity;
                    _selector.ItemNumber = tr.ItemNumber;
                    _selector.CribBin = tr.CribBinFrom;
                    status = RequestStatus.SerialIDRequired;
                }
                else
                {
                    // A refused add cancels the round and reports the request's own error message.
                    if (!mgr.AddTransfer(tr, true))
                    {
                        status = RequestStatus.CancelTransfer;
                        ViewData["ErrorMessage"] = tr.ErrorMessage;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Built once per controller instance. It registers SelectLotNumber as the repair for the
        /// lot-tracking rule on TransferRequest.
        /// </summary>
        private BrokenRulesAnalyzer Analyzer
        {
            get
            {
                if (_analyzer == null)
                {
                    _analyzer = new BrokenRulesAnalyzer();
                    _analyzer.AddRuleRepairMethod(typeof(TransferRequest), "LotNumberRequiredForLotTrackedItem", SelectLotNumber);
                }
                return _analyzer;
            }
        }

        /// <summary>
        /// Repair callback for the lot-number rule. It does not choose a lot: it reports the rule
        /// repaired once LotNo is non-zero, which LotNumberOkay sets before the client reposts.
        /// </summary>
        private bool SelectLotNumber(Csla.Core.BusinessBase bo)
        {
            bool done = false;
            TransferRequest tr = (TransferRequest)bo;
            done = tr.LotNo != 0;
            return done;
        }

        /// <summary>
        /// Runs the analyzer's repairs. If the request is still invalid, it returns false with the
        /// rule's description.
        /// </summary>
        private bool CheckFixableRules(TransferRequest transferRequest, out string error, out RequestStatus status)
        {
            bool success = true;
            status = RequestStatus.ValidRequest;
            error = string.Empty;
            BrokenRule brokenRule;
            if (!transferRequest.IsValid && !Analyzer.RepairObject(transferRequest, out brokenRule))
            {
                RuleDescription description = new RuleDescription(brokenRule.RuleName);
                // Only the lot-number rule maps to LotNumberRequired. Other unrepairable rules
                // keep ValidRequest, so the caller's loop moves past the request without queuing
                // it.
                if (description.MethodName.Equals("lotnumberrequiredforlottrackeditem"))
                {
                    status = RequestStatus.LotNumberRequired;
                }
                error = brokenRule.Description;
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Errors cancel the request. If there are none, the first unconfirmed warning on the
        /// request or its broken child objects is reported and recorded in ignoreRules.
        /// </summary>
        private bool CheckWarningsAndErrors(TransferRequest transferRequest, List<string> ignoreRules, out string error, out RequestStatus status)
        {
            status = RequestStatus.ValidRequest;
            error = string.Empty;
            bool success = true;
            // The message comes from GetFirstBrokenRule at Warning severity, and the status is
            // CancelTransfer.
            if (!transferRequest.IsValid)
            {
                BrokenRulesAnalyzer.GetFirstBrokenRule(transferRequest, RuleSeverity.Warning, out error);
                status = RequestStatus.CancelTransfer;
                return false;
            }
            else
            {
                BrokenObjectsCollection brokenObjectsCollection = BrokenObjectsCollection.Create(transferRequest, RuleSeverity.Warning);
                if (brokenObjectsCollection.Count > 0)
                {
                    foreach (Csla.Core.BusinessBase boRule in brokenObjectsCollection)
                    {
                        foreach (BrokenRule rule in boRule.BrokenRulesCollection)
                        {
                            if (rule.Severity == RuleSeverity.Warning)
                            {
                                // Only one warning is reported per call. Example: with warnings W1
                                // and W2, the first post reports W1, a repost reports W2, and the
                                // third post passes.
                                if (!ignoreRules.Contains(rule.RuleName))
                                {
                                    status = RequestStatus.WarnignRequired;
                                    error = rule.Description;
                                    ignoreRules.Add(rule.RuleName);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return success;
        }
        /// <summary>
        /// Removes every occurrence of each scoped rule from IgnoreRules and then resets the scoped
        /// list.
        /// </summary>
        private void CleanIgnoreRules()
        {
            foreach (string rule in IgnoreRulesToBeRemoved)
                IgnoreRules.RemoveAll(x => x == rule);
            IgnoreRulesToBeRemoved = null;
        }

        /// <summary>
        /// Brings the grid list in line with the saved manager and writes the "y of x processed"
        /// message, where x is the number of queued transfers and y counts those the save handled.
        /// Example: three queued, two completed: "2 of 3".
        /// </summary>
        private void UpdateTransferList(TransferManager mgr)
        {
            int y = 0;
            int x = mgr.TransferList.Count;
            bool trfListRefresh = false;
            foreach (var transfer in mgr.TransferList)
            {
                // Looks each saved transfer up in the grid list with IndexOf. A transfer not found
                // in the list forces a full reload.
                var ofset = TransferRequestList.IndexOf(transfer);
                if (ofset >= 0)
                {
                    // Completed transfers changed in the grid leave the list. Tracked or initiated
                    // ones are rebuilt from the saved record with no flags.
                    if (transfer.IsFlagSet(TransferFlags.Complete) && transfer.IsFlagSet(TransferFlags.ChangedInUI))
                    {
                        TransferRequestList.RemoveAt(ofset);
                        y++;
                    }
                    else if (transfer.IsFlagSet(TransferFlags.Track | TransferFlags.Initiate) && transfer.IsFlagSet(TransferFlags.ChangedInUI))
                    {
                        TransferRequestList[ofset] = TransferRequest.Create(transfer.GetTransfer(), TransferFlags.None);
                        y++;
                    }
                    else
                    {
                        // Other transfers replace their row as they are. The first broken rule of
                        // an invalid one is kept in completemessage.
                        TransferRequestList[ofset] = transfer;
                        if (!transfer.IsValid)
                            completemessage = string.Format(transfer.BrokenRulesCollection[0].Description);
                    }
                }
                else
                {
                    // A transfer not in the list still counts toward y when it was changed in the
                    // grid.
                    if (transfer.IsFlagSet(TransferFlags.ChangedInUI))
                        y++;
                    trfListRefresh = true;
                }
            }
            // A full reload picks up every change. Without one, only rows newer than
            // LastTransferCounter are appended.
            if (trfListRefresh)
                RefreshTransferList();
            else
            {
                // When no row is newer, GetValueOrDefault returns LastTransferCounter itself, the
                // comparison is false and no list is read. Example: last 500, new max 503 adds the
                // rows 501–503 that match the Assistant's filter.
                if (LastTransferCounter < WORMapperBusinessBase<Transfers>.GetScalar<int>("MAX(COUNTER)", "COUNTER > {0}", LastTransferCounter).GetValueOrDefault(LastTransferCounter))
                {
                    var filterData = new SQLFilterBuilder();
                    filterData.AppendFormat("COUNTER > {0}", LastTransferCounter);
                    filterData.AppendWhereSQL("AND", _transferAssistant.GetTranferListFilter());
                    foreach (Transfers bo in WORMapperBusinessBase<Transfers>.GetReadOnlyList(filterData.GetFilterString(), "", filterData.Parameters))
                        TransferRequestList.Add(TransferRequest.Create(bo, TransferFlags.None));
                }
            }
            ViewData["message"] = string.Format(MultiLanguageHelper.Localize("_0_of_1_transfers_processed_successfully"), y, x);
        }

        /// <summary>
        /// Reloads the grid after applying this request's all-cribs and assembly options to the
        /// Assistant.
        /// </summary>
        private void RefreshTransferList()
        {
            _transferAssistant.AllCribs = _allCribs;
            _transferAssistant.AssemblyTransfers = _assemblyTransfers;
            transferRequestListBindingSource.DataSource = _transferAssistant.GetTransferList();
        }
        #endregion private methods

        #region Update field

        /// <summary>
        /// Inline grid edit for one property of the row whose counter arrives in the key parameter.
        /// Only TsfQuantity, CribBinFrom, CribBinTo and TransReasonCode are applied, but the row is
        /// saved in every case.
        /// </summary>
        public override JsonResult UpdateField(string propertyname, string value)
        {
            string error = string.Empty;
            TransferRequest transferRequest = TransferRequestList.FirstOrDefault(x => x.Counter == Convert.ToInt32(Request.Params["key"]));
            int transitQty = transferRequest.TsfQuantity;
            try
            {
                // An empty TsfQuantity is taken as 0.
                if (propertyname.Equals("TsfQuantity", StringComparison.CurrentCultureIgnoreCase))
                    transferRequest.TsfQuantity = string.IsNullOrEmpty(value) ? 0 : Convert.ToInt32(value);
                else if (propertyname.Equals("CribBinFrom", StringComparison.CurrentCultureIgnoreCase))
                    transferRequest.CribBinFrom = value;
                else if (propertyname.Equals("CribBinTo", StringComparison.CurrentCultureIgnoreCase))
                    transferRequest.CribBinTo = value;
                else if (propertyname.Equals("TransReasonCode", StringComparison.CurrentCultureIgnoreCase))
                    transferRequest.TransReasonCode = value;

                // SaveItem's returned request replaces the original and becomes the current row.
                transferRequest = TransferRequestList.SaveItem(transferRequest);
                transferRequestListBindingSource.DataSource = TransferRequestList;
                transferRequestListBindingSource.Current = transferRequest;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            // QtyChanged is the new quantity minus the old one, for example 2 to "5" gives 3. An
            // exception shows up in ErrorMessage while IsValid still reflects the row.
            return Json(new { IsValid = transferRequest.IsValid && transferRequest.BrokenRulesCollection.Count == 0, Error = transferRequest.BrokenRulesCollection, QtyChanged = transferRequest.TsfQuantity - transitQty, ErrorMessage = error });
        }

        /// <summary>
        /// Only TargetQuantity can be edited on the selector. Any other property name just reports
        /// its state.
        /// </summary>
        public JsonResult SerialIDSelectorUpdateField(string propertyname, string value)
        {
            string error = string.Empty;
            try
            {
                if (_selector != null && propertyname.Equals("TargetQuantity", StringComparison.CurrentCultureIgnoreCase))
                    _selector.TargetQuantity = Convert.ToInt32(value);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            return Json(new { IsValid = _selector.IsValid && _selector.BrokenRulesCollection.Count == 0, Error = _selector.BrokenRulesCollection, ErrorMessage = error });
        }

        #endregion Update field

        #region LotNumbers
        /// <summary>
        /// ValidateInput(false) turns off ASP.NET request validation for this action.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult LotNumberOkay(int lotNo)
        {
            string error = string.Empty;
            try
            {
                // Sets the lot on the request that stopped with LotNumberRequired. The client then
                // reposts the complete action with CurrentRequestCounter as trfKey.
                CurrentRequest.LotNo = lotNo;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            return Json(new { IsValid = string.IsNullOrEmpty(error), CurrentRequestCounter = CurrentRequest.Counter, ErrorMessage = error});
        }

        #endregion LotNumbers

        #region Helpers
        /// <summary>
        /// Per-request cache of the last lookup. GetBrokenRulesIcon uses it, so icons show only
        /// rules of a row fetched earlier in the same request.
        /// </summary>
        private TransferRequest currentTransferRequest = null;
        /// <summary>
        /// Finds a grid row by counter, loading the list if no data source is set yet.
        /// </summary>
        public TransferRequest GetTransferRequest(string key)
        {
            if (currentTransferRequest != null && key != currentTransferRequest.Counter.ToString())
                return currentTransferRequest;
            int ctr = 0;
            // A non-numeric or non-positive key leaves ctr at 0 or below, so no row matches.
            int.TryParse(key, out ctr);
            if (transferRequestListBindingSource.DataSource == null)
                transferRequestListBindingSource.DataSource = _transferAssistant.GetTransferList();
            IList<TransferRequest> dataSource = transferRequestListBindingSource.DataSource as IList<TransferRequest>;
            foreach (var transferRequest in dataSource)
            {
                if (ctr > 0 && transferRequest.Counter == Convert.ToInt32(key))
                {
                    currentTransferRequest = transferRequest;
                    break;
                }
            }
            return currentTransferRequest;
        }

        /// <summary>
        /// Picks the validation icon from the first broken rule on the given property: warning or
        /// info by severity, and error otherwise or when no row is cached.
        /// </summary>
        public override void GetBrokenRulesIcon(string name, DevExpress.Web.EditProperties setting)
        {
            var src = "error";
            if (currentTransferRequest != null)
            {
                var error = currentTransferRequest.BrokenRulesCollection.FirstOrDefault(q => q.Property == name);
                if (error != null)
                {
                    if (error.Severity == RuleSeverity.Warning)
                        src = "warning";
                    else if (error.Severity == RuleSeverity.Information)
                        src = "info";
                }
            }
            setting.ValidationSettings.ErrorImage.Url = string.Format("~/Content/Images/validation/{0}.svg", src);
        }

        /// <summary>
        /// Supplies the site selected in the current context to ISiteIDContext.
        /// </summary>
        public string GetSiteID()
        {
            return ContextHelper.SelectedSiteID;
        }

        #endregion Helpers

        #region BinQty Changer

        /// <summary>
        /// The changer is stored on CurrentStation. Reading it with no station gives null.
        /// </summary>
        protected BinQuantityChanger BinQtyChger
        {
            get { return (CurrentStation == null) ? null : (BinQuantityChanger)CurrentStation.BinQuantityChanger; }
            set
            {
                CurrentStation.BinQuantityChanger = value;
            }
        }

        /// <summary>
        /// Controller-scoped session value holding the station being adjusted.
        /// </summary>
        public STATION CurrentStation
        {
            get
            {
                return CMSession.Controller["STATIONBindingSource"] as STATION;
            }
            set { CMSession.Controller["STATIONBindingSource"] = value; }
        }

        /// <summary>
        /// BinQty Changer Popup...
        /// </summary>
        public ActionResult BinQtyChanger(string Id)
        {
            // Any non-empty Id copies the STATION held under that Global session key. Without one,
            // the station already stored is kept.
            if (!string.IsNullOrEmpty(Id))
                CurrentStation = CMSession.Global["STATION_obj_completetransfers_completetransfers_"] as STATION;

            // Renders the existing changer or one newly built for the station, which is null when
            // there is no station.
            return PartialView("_BinQtyChanger", GetSelectedBinQtyChger());
        }

        /// <summary>
        /// Returns BinQuantityChanger , If BinQuantityChanger does not exist in current session
        /// ,Creates new BinQuanityChanger
        /// </summary>
        /// <param name="forceNew">If set true,forces to create new BinQuantityChanger</param>
        /// <returns>BinQuantityChanger</returns>
        protected BinQuantityChanger GetSelectedBinQtyChger(bool forceNew = false)
        {
            // Reuses the session changer unless forceNew is set.
            BinQuantityChanger mgr = BinQtyChger;
            if (mgr == null || forceNew)
            {
                // View permission is checked only when creating a new changer, not when reusing
                // one from the session.
                if (!SecurityMgrProxy.HasObjectPermission(typeof(BinQuantityChanger), PermissionType.View))
                    throw new InvalidOperationException("Access is denied");

                // With no station, nothing is created and null is returned.
                if (CurrentStation != null)
                {
                    mgr = BinQuantityChanger.Create(CurrentStation);
                    BinQtyChger = mgr;
                    // Adds TransferQuantity to the count options of a newly created changer.
                    BinQtyChger.CountOptions |= InventoryManager.CountFlags.TransferQuantity;
                }
            }
            else
            {
                mgr = BinQtyChger;
            }
            return mgr;
        }

        #endregion BinQty Changer
    }
}
