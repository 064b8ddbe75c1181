/*
 * Drives a receiving and inspection screen for purchase-order lines. It loads pending lines into
 * page session state and lets the browser edit quantities, bins and selector fields through small
 * JSON and partial-view actions. The chosen lines are then posted through a selector object that
 * saves them. The selector, item list, binding source, mode and fail list live under session keys,
 * so later requests keep working on the same objects. ReceiveItems or InspectReceipts builds those
 * objects first. Receiving, sending to inspection and failing or cancelling inspection all start
 * from CollectItemsToProcess, which fills the selector's ReceiveList from the lines the user
 * chose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ValviVik.CribMaster.BOL;
using PrireZa.Web;
using ValviVik.CribMaster.BOL.Managers.Receiving;
using System.Text;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data.Util;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Localization;
using PrireZa.Web.Base.Session;

namespace CMWeb.Controllers
{
    /// <summary>
    /// Screen state sits in CMSession.Page or CMSession.Controller rather than in instance fields,
    /// because MVC builds a new controller for each request; only _analyzer and errorMessage live
    /// with the instance.
    /// </summary>
    public class ReceiveItemsController : PropertyBasePageController<ReceiveItemsController, ValviVik.CribMaster.Data.PODETAIL>, ICMModel
    {
        /// <summary>
        /// Built on first use by Analyzer; being an instance field it is rebuilt for each
        /// controller instance.
        /// </summary>
        private Csla.WORMapper.Validation.BrokenRulesAnalyzer _analyzer = null;

        /// <summary>
        /// The getter never hands back a missing selector: on a session miss it checks View
        /// permission, throws PermissionException if denied, then creates and stores a new one.
        /// Storing null only makes the next read create a fresh selector.
        /// </summary>
        protected ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveSelector _selector
        {
            get
            {
                ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveSelector selector = CMSession.Page["ReceiveSelector"] as ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveSelector;

                if (selector == null)
                {
                    if (!SecurityMgrProxy.HasObjectPermission(typeof(ValviVik.CribMaster.BOL.Managers.IssueManager.ReturnManager), Csla.WORMapper.Util.PermissionType.View))
                        throw new PermissionException();
                    selector = ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveSelector.Create();
                    CMSession.Page["ReceiveSelector"] = selector;
                }

                return selector;
            }
            set
            {
                CMSession.Page["ReceiveSelector"] = value;
            }
        }

        /// <summary>
        /// Unlike _selector this has no fallback; it stays null until RefreshReceiveList stores a
        /// list, so CollectItemsToProcess and the removal helpers depend on an earlier load.
        /// </summary>
        protected ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItemList _list
        {
            get
            {
                ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItemList list = CMSession.Page["ReceiveOneItemList"] as ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItemList;

                return list;
            }
            set
            {
                CMSession.Page["ReceiveOneItemList"] = value;
            }
        }
        
        /// <summary>
        /// Created on first access and kept in page session. Its DataSource is what
        /// GetReceiveOneItem, the grid commands and the scan lookup search, and every load points
        /// it at the same instance held in _list.
        /// </summary>
        public BindingSource<ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem> receiveListBindingSource
        {
            get
            {
                if (CMSession.Page["receiveListBindingSource"] == null)
                    CMSession.Page["receiveListBindingSource"] = new BindingSource<ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem>();
                return CMSession.Page["receiveListBindingSource"] as BindingSource<ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem>;
            }
        }

        public enum mode
        {
            Receive,
            Inspect
        };

        /// <summary>
        /// A missing session value reads as Receive. The mode decides which filter
        /// RefreshReceiveList uses.
        /// </summary>
        public mode _mode
        {
            get
            {
                return (CMSession.Page["_mode"] == null ? mode.Receive : (mode)CMSession.Page["_mode"]);
            }
            set
            {
                CMSession.Page["_mode"] = value;
            }
        }

        /// <summary>
        /// Checker passed to CollectItemsToProcess: OK adds the item, Skip leaves just that item
        /// out, and Cancel abandons the whole collection.
        /// </summary>
        private delegate ReceiveAction ItemPreprocessor(ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item);
        private enum ReceiveAction
        {
            OK,
            Cancel,
            Skip
        };

        /// <summary>
        /// Registers one repair, for the LotNumberRequired rule on ReceiveOneItem. The repair
        /// counts as done only when SelectLotNumber finds a lot number already set.
        /// </summary>
        private Csla.WORMapper.Validation.BrokenRulesAnalyzer Analyzer
        {
            get
            {
                if (_analyzer == null)
                {
                    _analyzer = new Csla.WORMapper.Validation.BrokenRulesAnalyzer();
                    _analyzer.AddRuleRepairMethod(typeof(ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem), "LotNumberRequired",
                        delegate(Csla.Core.BusinessBase bo)
                        {
                            return SelectLotNumber(bo);
                        });
                }
                return _analyzer;
            }
        }

        /// <summary>
        /// Succeeds only when the item already carries a lot number. For example, LotNo 0 returns
        /// false, RepairObject fails, and CheckValid defers the item until LotNumberOkay sets one.
        /// </summary>
        private bool SelectLotNumber(Csla.Core.BusinessBase bo)
        {
            bool bRet = false;
            ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item = (ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem)bo;
            bRet = (item.LotNo != 0);
            return bRet;
        }


        /// <summary>
        /// Appends the description of every error-severity broken rule to errorMessage, including
        /// for items that are skipped afterwards. An item is returned as Skip only when the
        /// analyzer fails to repair it on the lot-number rule. Every other path returns OK, so an
        /// invalid item the analyzer cannot repair is still added to the selector.
        /// </summary>
        private ReceiveAction CheckValid(ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item)
        {
            ReceiveAction action = ReceiveAction.OK;

            if (!item.IsValid)
            {
                foreach (Csla.Validation.BrokenRule rule in item.BrokenRulesCollection.Where(q => q.Severity == Csla.Validation.RuleSeverity.Error))
                    errorMessage.AppendLine(rule.Description);

                if (this.Analyzer.CanRepairObject(item, Csla.Validation.RuleSeverity.Error))
                {
                    Csla.Validation.BrokenRule brokenRule;
                    if (!this.Analyzer.RepairObject(item, out brokenRule))
                    {
                        // The broken rule that blocked the repair is looked up by name to tell
                        // whether the missing lot number was the cause.
                        Csla.Validation.RuleDescription ruleDescription = new Csla.Validation.RuleDescription(brokenRule.RuleName);
                        if (ruleDescription.MethodName.Equals("lotnumberrequired"))
                        {
                            // These session values let LotNumberOkay find this exact line by
                            // unique id in a later request, after the user has entered a lot.
                            CMSession.Controller["LotNumberItemNumber"] = item.Item;
                            CMSession.Controller["LotNumberReceiveId"] = item.GetUniqueId();
                            ViewData["LotNumberItemNumber"] = item.Item;
                            action = ReceiveAction.Skip;
                        }
                    }
                }
            }

            return action;
        }

        /// <summary>
        /// Only lines that have gone to inspection and are not yet received qualify. For example, a
        /// selected line with a Received date returns Cancel, which makes CollectItemsToProcess
        /// return false for the whole batch.
        /// </summary>
        private ReceiveAction CanUninspectItem(ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item)
        {
            if (item.ToInspectionDate.HasValue && (!item.Received.HasValue))
            {
                return ReceiveAction.OK;
            }
            else
            {
                return ReceiveAction.Cancel;
            }
        }

        /// <summary>
        /// Sets receive mode, gathers the chosen lines through CheckValid, saves through RebindUI,
        /// prunes received lines from _list and reports the count. Any exception ends up as text in
        /// errorMessage, which ReceiveItemsClick copies into ViewData.
        /// </summary>
        private void ReceiveItems(bool bRebind)
        {
            try
            {
                _selector.ReceiveMode = ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveSelector.Mode.Receive;
                // False when nothing qualified, for instance when every line has zero quantity and
                // is unmarked, or when every candidate was skipped for a lot number. In that case
                // nothing is saved and no success message is set.
                if (this.CollectItemsToProcess(CheckValid))
                {
                    int userCount = _selector.ReceiveList.Count;
                    RebindUI(true, false, bRebind);
                    // Counts only items whose IsSaved() is true, so lines the save did not accept
                    // are left out of the message.
                    int processed = RemoveReceivedItems();
                    ViewData["SuccessMessage"] = string.Format(PrireZa.Web.Base.Resources.WebKeywords._0_items_received_successfully, processed);
                    // The selector's FirstSerialID after the save is passed to the view next to
                    // the success text.
                    ViewData["FirstSerialID"] = _selector.FirstSerialID;
                }
            }
            catch (Exception ex)
            {
                errorMessage.Append(ex.GetBaseException().Message);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Saves only when the selector is valid; if it is invalid nothing is saved and no error is
        /// raised. The object returned by Save replaces the stored selector, so later reads of
        /// ReceiveList see the saved items. When bRefreshList is true the grid is also reloaded
        /// from the database.
        /// </summary>
        private void RebindUI(bool bSave, bool bRefreshList, bool bRebind)
        {
            if (bSave)
            {
                if (_selector.IsValid)
                    _selector = (ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveSelector)_selector.Save();
            }
            if (bRefreshList)
                receiveListBindingSource.DataSource = RefreshReceiveList();
        }

        /// <summary>
        /// Clears ReceiveList first, so each command starts from an empty batch. Only lines with
        /// RecdQuantity above zero or MarkedComplete are candidates. For example, lines with
        /// quantities 0, 5 and 0 where the third is marked complete give two candidates. A null
        /// checker accepts every candidate. Returns true when at least one item was added.
        /// </summary>
        private bool CollectItemsToProcess(ItemPreprocessor checker)
        {
            _selector.ReceiveList.Clear();
            foreach (ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item in _list)
            {
                if ((item.RecdQuantity > 0) || item.MarkedComplete)
                {
                    if (checker != null)
                    {
                        ReceiveAction action = checker(item);
                        if (action == ReceiveAction.Skip)
                            continue;
                        else if (action == ReceiveAction.Cancel)
                            return false;
                    }
                    _selector.Add(item);
                }
            }
            return (_selector.ReceiveList.Count > 0);
        }

        [PrireZa.Web.Base.UI.Attributes.CheckPermission]
        [LicenseSecurity]
        public ActionResult ReceiveItems(int? crib, string vponum)
        {
            // Sets the mode before PrebindControls because RefreshReceiveList reads it to pick the
            // receive filter.
            _mode = mode.Receive;
            PrebindControls(crib, vponum);
            return View(_selector);
        }

        /// <summary>
        /// Always replaces the stored selector with a new one, so criteria from an earlier visit
        /// are dropped. It then applies the optional crib and vendor PO number, loads the list, and
        /// binds it to both the grid source and ViewData.
        /// </summary>
        protected void PrebindControls(int? crib = null, string vpoNum = "")
        {
            _selector = ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveSelector.Create();
            if (crib.HasValue)
                _selector.Crib = crib;
            if (!string.IsNullOrEmpty(vpoNum))
                _selector.PONumber = vpoNum;

            RefreshReceiveList();
            receiveListBindingSource.DataSource = _list;
            ViewData["GridList"] = _list;
        }

        /// <summary>
        /// Chooses the receive or inspect filter from the mode. In receive mode, with AllCribs off
        /// and a crib or PO number given, the default receive filter plus AND clauses is used
        /// instead of the selector's receive filter. For example, crib 3 and PO A'1 give the
        /// default filter AND Crib=3 AND VendorPONumber='A''1'. The fetched list is stored in _list
        /// and also returned.
        /// </summary>
        private ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItemList RefreshReceiveList()
        {
            string filter = (_mode == mode.Receive) ?
                _selector.GetReceiveFilter() :
                _selector.GetInspectFilter();

            if ((_mode == mode.Receive) && (!_selector.AllCribs) && ((_selector.Crib.HasValue) || (!String.IsNullOrEmpty(_selector.PONumber))))
            {
                filter = ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveSelector.GetDefaultReceiveFilter();

                StringBuilder sb = new StringBuilder("");
                if (_selector.Crib.HasValue)
                {
                    sb = sb.AppendFormat("Crib={0}", _selector.Crib);
                    Csla.WORMapper.SQLHelper.AppendWhereSQL(ref filter, "AND", sb.ToString());
                    // Emptied so the PO clause that follows does not carry the crib text with it.
                    sb.Clear();
                }
                if (!String.IsNullOrEmpty(_selector.PONumber))
                {
                    // Single quotes are doubled so a PO number with an apostrophe stays inside the
                    // quoted SQL literal.
                    sb = sb.AppendFormat("VendorPONumber='{0}'", _selector.PONumber.Replace("'", "''"));
                    Csla.WORMapper.SQLHelper.AppendWhereSQL(ref filter, "AND", sb.ToString());
                }

            }

            _list = ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItemList.GetList
            (
                (_mode == mode.Receive) ?
                    filter :
                    _selector.GetInspectFilter()
            );
            return _list;
        }


        /// <summary>
        /// Reloads from the database on every GET, which drops any unsaved edits held in the
        /// session list.
        /// </summary>
        public ActionResult _ReceiveItemsGrid()
        {
            RefreshReceiveList();
            receiveListBindingSource.DataSource = _list;
            ViewData["GridList"] = _list;
            return PartialView();
        }

        [HttpPost]
        public ActionResult _ReceiveItemsGrid(string cmd, string key)
        {
            if (!string.IsNullOrEmpty(cmd))
            {
                if (cmd.Equals("MARKCOMPLETE", StringComparison.CurrentCultureIgnoreCase))
                {
                    ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item = GetReceiveOneItem(key);

                    if (item != null)
                    {
                        item.MarkedComplete = !item.MarkedComplete;
                    }
                }
                else if (cmd.Equals("CHOOSEALL", StringComparison.CurrentCultureIgnoreCase) && (!String.IsNullOrEmpty(key)))
                {
                    System.Collections.IList list = receiveListBindingSource.DataSource as System.Collections.IList;

                    // key is a comma-separated list of PODetailIDs such as 12,15. Each id is
                    // converted inside the lookup, and an id with no matching line is ignored.
                    string[] keys = key.Split(',');

                    for (int i = 0; i < keys.Length; i++)
                    {
                        string tkey = keys[i];
                        ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item = (list.Cast<ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem>().FirstOrDefault(q => q.PODetailID == Convert.ToInt32(tkey)));
                        if (item != null)
                            item.RecdQuantity = item.Quantity;
                    }
                }

                else if (cmd.Equals("CLEARALL", StringComparison.CurrentCultureIgnoreCase) && (!String.IsNullOrEmpty(key)))
                {
                    System.Collections.IList list = receiveListBindingSource.DataSource as System.Collections.IList;

                    string[] keys = key.Split(',');

                    for (int i = 0; i < keys.Length; i++)
                    {
                        string tkey = keys[i];
                        ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item = (list.Cast<ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem>().FirstOrDefault(q => q.PODetailID == Convert.ToInt32(tkey)));
                        if (item != null)
                            item.RecdQuantity = 0;
                    }
                }

                else if (cmd.Equals("ALLCRIBS", StringComparison.CurrentCultureIgnoreCase))
                {
                    // With AllCribs on, RefreshReceiveList no longer rebuilds the crib or PO
                    // filter and uses the selector's own receive filter.
                    _selector.AllCribs = !_selector.AllCribs;
                    receiveListBindingSource.DataSource = RefreshReceiveList();
                }
                else if (cmd.Equals("REFRESH", StringComparison.CurrentCultureIgnoreCase))
                {
                    receiveListBindingSource.DataSource = RefreshReceiveList();
                }
            }

            // Set whatever command ran, so the partial always renders the current session list.
            ViewData["GridList"] = _list;
            return PartialView();
        }

        /// <summary>
        /// errorMessage is cleared first so messages from an earlier call do not leak in. The ifs
        /// are separate, but cmd can equal at most one command name, so at most one branch runs.
        /// </summary>
        [HttpPost]
        public ActionResult ReceiveItemsClick(string cmd, string key, string scantype)
        {
            errorMessage.Clear();

            if (!string.IsNullOrEmpty(cmd))
            {
                if (cmd.Equals("RECEIVE", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Any error text gathered during receiving, including lot-number rule
                    // descriptions from CheckValid, is handed to the view.
                    ReceiveItems(true);
                    if (errorMessage.Length > 0)
                        ViewData["ErrorMessage"] = errorMessage.ToString();
                }
                if (cmd.Equals("TOINSPECTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    // SendItemsToInspection has only an empty finally, so an exception there
                    // leaves this action instead of landing in errorMessage.
                    SendItemsToInspection(true);
                    if (errorMessage.Length > 0)
                        ViewData["ErrorMessage"] = errorMessage.ToString();
                }
                if (cmd.Equals("CANCELINSPECTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    CancelInspection();
                    if (errorMessage.Length > 0)
                        ViewData["ErrorMessage"] = errorMessage.ToString();
                }
                else if (cmd.Equals("UPCORBARCODESCAN", StringComparison.CurrentCultureIgnoreCase) && (!string.IsNullOrEmpty(key)))
                {
                    // The scan type goes onto the selector before the increment, so
                    // IncrementReceiveQty works with the value just posted.
                    if (!String.IsNullOrEmpty(scantype))
                        _selector.ScanType = Convert.ToInt32(scantype);
                    System.Collections.IList list = receiveListBindingSource.DataSource as System.Collections.IList;
                    // The scanned code is matched against item number, UPC code or confirm number,
                    // and the first line that matches wins.
                    ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item = (list.Cast<ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem>().FirstOrDefault(q => (q.Item == key) || (q.UPCCode == key) || (q.ConfirmNumber == key)));
                    if (item != null)
                    {
                        // The quantity is captured before the increment so the message can show
                        // both old and new values. The code shown in the message is the selector's
                        // UPCorBarCode, not key.
                        int previousQty = item.RecdQuantity;
                        _selector.IncrementReceiveQty(item);
                        ViewData["SuccessMessage"] = string.Format(MultiLanguageHelper.Localize("Quantity_for_UPC_or_other_code_0_incremented_from_1_to_2"),
                            _selector.UPCorBarCode, previousQty, item.RecdQuantity);
                    }
                    else
                        ViewData["SuccessMessage"] = string.Format(MultiLanguageHelper.Localize("UPC_or_other_code_0_not_found_in_list"), key);
                }
            }

            // The result always comes back through the _Loading partial, and outcomes reach it
            // through ViewData.
            return PartialView("_Loading");
        }

        /// <summary>
        /// Handles an edit to one grid cell. The text null stands for a null value, and
        /// Convert.ToInt32 turns a null quantity into 0. A non-numeric quantity throws, and the
        /// exception text becomes the message. Only broken rules on the edited property are
        /// reported, and a key that matches no line returns success with an empty message.
        /// </summary>
        public ActionResult ReceiveUpdateValue(string key, string field, string value)
        {
            ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item = GetReceiveOneItem(key);

            errorMessage.Clear();

            if (item != null)
            {
                if (value.Equals("null", StringComparison.CurrentCultureIgnoreCase))
                    value = null;

                try
                {
                    if (field.Equals("RecdQuantity", StringComparison.CurrentCultureIgnoreCase))
                        item.RecdQuantity = Convert.ToInt32(value);
                    else if (field.Equals("CribBin", StringComparison.CurrentCultureIgnoreCase))
                        item.CribBin = value;

                    if (!item.IsValid)
                    {
                        foreach (Csla.Validation.BrokenRule rule in item.BrokenRulesCollection.Where(q => q.Severity == Csla.Validation.RuleSeverity.Error && q.Property.Equals(field, StringComparison.CurrentCultureIgnoreCase)))
                            errorMessage.Append(rule.Description);
                    }
                }
                catch (Exception ex)
                {
                    errorMessage.Append(ex.Message);
                }
            }
            return Json(new { success = (errorMessage.Length == 0), message = errorMessage.ToString(), renderItem = true });
        }

        /// <summary>
        /// Does the same for selector fields. After the text null is turned into null,
        /// Convert.ToDateTime gives DateTime.MinValue for ExpirationDate and Convert.ToInt32 gives
        /// 0 for ScanType. Unparsable text is caught and reported, and an unknown field changes
        /// nothing.
        /// </summary>
        public ActionResult SelectorUpdateValue(string key, string field, string value)
        {
            errorMessage.Clear();

            if (_selector != null)
            {
                if (value.Equals("null", StringComparison.CurrentCultureIgnoreCase))
                    value = null;

                try
                {
                    if (field.Equals("ConfirmNumber", StringComparison.CurrentCultureIgnoreCase))
                        _selector.ConfirmNumber = value;
                    else if (field.Equals("FirstSerialID", StringComparison.CurrentCultureIgnoreCase))
                        _selector.FirstSerialID = value;
                    else if (field.Equals("SerialNumber", StringComparison.CurrentCultureIgnoreCase))
                        _selector.SerialNumber = value;
                    else if (field.Equals("ExpirationDate", StringComparison.CurrentCultureIgnoreCase))
                        _selector.ExpirationDate = Convert.ToDateTime(value);
                    else if (field.Equals("ScanType", StringComparison.CurrentCultureIgnoreCase))
                        _selector.ScanType = Convert.ToInt32(value);
                    else if (field.Equals("UPCorBarCode", StringComparison.CurrentCultureIgnoreCase))
                        _selector.UPCorBarCode = value;

                    if (!_selector.IsValid)
                    {
                        foreach (Csla.Validation.BrokenRule rule in _selector.BrokenRulesCollection.Where(q => q.Severity == Csla.Validation.RuleSeverity.Error && q.Property.Equals(field, StringComparison.CurrentCultureIgnoreCase)))
                            errorMessage.Append(rule.Description);
                    }
                }
                catch (Exception ex)
                {
                    errorMessage.Append(ex.Message);
                }
            }
            return Json(new { success = (errorMessage.Length == 0), message = errorMessage.ToString(), renderItem = true });
        }

        /// <summary>
        /// Builds the bin choices for one line. A Hard option usually yields an empty partial, but
        /// it is relaxed to Soft when the line's bin is empty or equals its alternate receive bin.
        /// A user without Receive Inventory access to the line's crib also gets an empty partial.
        /// </summary>
        public ActionResult _CribBinComboBox(string keyValue, string ContentText)
        {
            ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem receiveItem = GetReceiveOneItem(keyValue);
            if (receiveItem == null) return PartialView();

            string CribBin = receiveItem.CribBin;
            POManager.AltReceiveOption Option = POManager.AltBinReceiveOption;
            int CribNo = receiveItem.Crib;

            // The HTML non-breaking-space entity is treated as empty text.
            if (ContentText == "&nbsp;")
                ContentText = string.Empty;

            if ((string.IsNullOrEmpty(CribBin) || CribBin == receiveItem.AlternateCribBinForReceive) && Option == POManager.AltReceiveOption.Hard)
            {
                Option = POManager.AltReceiveOption.Soft;
            }

            if (Option == POManager.AltReceiveOption.Hard || !ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentUserHasAccessTo("Purchasing:Receive Inventory", CribNo))
            {
                return PartialView();
            }

            Csla.WORMapper.SQLFilterBuilder filter = new Csla.WORMapper.SQLFilterBuilder();
            // Picks station rows for the line's item, then narrows them to cribs the user can
            // receive into.
            filter.AppendFormat("Item={0} AND  (BinType IS NULL OR BinType <> 1) ", receiveItem.Item);
            ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.AppendCribAccessFilterEx(filter, "CRIB", new string[] { "Purchasing:Receive Inventory" });

            if (Option == POManager.AltReceiveOption.Soft)
            {
                // Under Soft, a positive crib number adds that crib's area restriction. A crib of
                // zero or less adds none.
                if (CribNo > 0)
                    ValviVik.CribMaster.Data.Crib.GetCachedCrib(CribNo).AppendAreaFilter(filter);
            }

            if (!String.IsNullOrEmpty(CribBin))
            {
                // Wraps the conditions built so far in parentheses before the OR, so the line's
                // current bin is always offered whatever the other conditions say.
                filter.Insert(0, "(");
                filter.AppendFormat(") OR CRIBBIN={0}", CribBin);
            }

            ViewData["CribBinList"] = ValviVik.CribMaster.Data.STATION.GetList(filter.GetFilterString(), "CRIBBIN", filter.Parameters);
            ViewData["KeyValue"] = keyValue;
            ViewData["ContentText"] = ContentText;
            return PartialView();
        }

        /// <summary>
        /// Reports whether the line belongs to a return-type PO. A key with no matching line gives
        /// false.
        /// </summary>
        public ActionResult CheckToolbarButtons(string key, string field)
        {
            ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem receiveItem = GetReceiveOneItem(key);
            bool exists = (receiveItem != null && receiveItem.GetPODetail().IsPOType(ValviVik.CribMaster.Data.PoType.Types.Return));
            return Json(new { isreturnpo = exists });
        }

        /// <summary>
        /// Default scrap quantity is the received quantity when positive, else the ordered
        /// quantity. For example, received 0 and ordered 10 gives 10. The scrap object is kept in
        /// global session for UpdateConfirmScrapPopUp, and its broken rules show up as model errors
        /// in the popup.
        /// </summary>
        public ActionResult _ConfirmScrapPopUp(string key)
        {
            ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem receiveItem = GetReceiveOneItem(key);

            if (receiveItem != null)
            {
                int qty = (receiveItem.RecdQuantity > 0 ? receiveItem.RecdQuantity : receiveItem.Quantity);
                ValviVik.CribMaster.BOL.Managers.Receiving.ScrapOneItem item = ValviVik.CribMaster.BOL.Managers.Receiving.ScrapOneItem.Create(receiveItem.GetPODetail());
                item.ScrapQuantity = qty;

                ViewData.Model = item;

                CMSession.Global["scrapper"] = item;
    
                foreach (Csla.Validation.BrokenRule item1 in item.BrokenRulesCollection)
                    ModelState.AddModelError(item1.Property, item1.Description);
            }
            return PartialView();
        }

        /// <summary>
        /// Applies the posted edits to the scrap object stored by _ConfirmScrapPopUp. The text null
        /// for the reason code means no reason. The object is saved when valid; otherwise a map
        /// from property to rule description is returned. Two broken rules on the same property
        /// make Dictionary.Add throw. An unknown key or a missing stored object returns success
        /// false.
        /// </summary>
        public ActionResult UpdateConfirmScrapPopUp(string key, int ScrapQuantity, string TransReasonCode, string Comment)
        {
            ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem receiveItem = GetReceiveOneItem(key);

            if (receiveItem != null)
            {
                ValviVik.CribMaster.BOL.Managers.Receiving.ScrapOneItem item = null;
                Dictionary<string, string> propertiesInError = null;

                if (CMSession.Global["scrapper"] != null)
                {
                    item = CMSession.Global["scrapper"] as ValviVik.CribMaster.BOL.Managers.Receiving.ScrapOneItem;
                    item.ScrapQuantity = ScrapQuantity;
                    item.TransReasonCode = (TransReasonCode.Equals("null", StringComparison.CurrentCultureIgnoreCase)) ? null : TransReasonCode;
                    item.Comment = Comment;

                    if (item.IsValid)
                    {
                        item = (ValviVik.CribMaster.BOL.Managers.Receiving.ScrapOneItem)item.Save();
                        base.Session.Remove("scrapper");
                    }
                    else
                    {
                        propertiesInError = new Dictionary<string, string>();
                        foreach (Csla.Validation.BrokenRule item1 in item.BrokenRulesCollection)
                            propertiesInError.Add(item1.Property, item1.Description);
                    }

                    // After a save, IsValid is read from the object Save returned.
                    return Json(new { success = item.IsValid, propertiesInError = propertiesInError });
                }
            }
            return Json(new { success = false });
        }

        /// <summary>
        /// TempData carries the crib and item number into the next request only.
        /// </summary>
        public ActionResult _AddCribBinPopUp(string crib, string itemnumber)
        {
            TempData["addcrib_itemnumber"] = itemnumber;
            TempData["addcrib_crib"] = crib;
            return this.PartialView("_AddCribBinPopUp");
        }

        [PrireZa.Web.Base.UI.Attributes.CheckPermission]
        [LicenseSecurity]
        public ActionResult InspectReceipts()
        {
            // Setting null clears the session entry, and the next read of FailItemList creates a
            // fresh empty list.
            FailItemList = null;
            TempData["Index"] = 0;
            TempData["Count"] = 0;
            _mode = mode.Inspect;
            PrebindControls();

            return View(_selector);
        }

        /// <summary>
        /// Fills ReceiveList with the chosen lines through CanUninspectItem; _FailInspection and
        /// UpdateFailReceiptsPopUp then walk that list. A local errorMessage shadows the field
        /// here. The prefilled text is kept, and success stays false, when nothing was collected or
        /// any chosen line is not awaiting inspection.
        /// </summary>
        public ActionResult _JsonFailInspection(string key)
        {
            StringBuilder errorMessage = new StringBuilder();
            errorMessage.Append(CommonResources.ATRMessage.No_line_item_selected);
            if (this.CollectItemsToProcess(CanUninspectItem))
                errorMessage.Remove(0, errorMessage.Length);
            return Json(new { success = (errorMessage.Length == 0), message = errorMessage.ToString() });
        }

        /// <summary>
        /// Shows the popup for the first remaining line, created with no reason code. Whenever that
        /// list is non-empty, Index comes from IndexOf on its first item and Count holds how many
        /// lines remain.
        /// </summary>
        public ActionResult _FailInspection()
        {
            ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item = _selector.ReceiveList.FirstOrDefault();
            
            ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem failOne = ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem.Create(item, null);

            TempData["Index"] = _selector.ReceiveList.IndexOf(item);
            TempData["Count"] = _selector.ReceiveList.Count;
            
            return this.PartialView("_FailInspectionPopUp", failOne);
        }

        /// <summary>
        /// Created on first read and kept in page session. It builds up FailOneItem results across
        /// popup rounds until the return POs are generated.
        /// </summary>
        private List<ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem> FailItemList
        {
            get
            {
                List<ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem> list = CMSession.Page["FailOneItemList"] as List<ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem>;

                if (list == null)
                {
                    list = new List<ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem>();
                    CMSession.Page["FailOneItemList"] = list;
                }
                return list;
            }
            set
            {
                CMSession.Page["FailOneItemList"] = value;
            }
        }


        /// <summary>
        /// All fails every remaining line with the given reason and flags, saves each valid one and
        /// then generates return POs. No drops the first line without failing it. Any other
        /// command, including null, fails the first line with the posted quantity. In the replies,
        /// count 0 means lines remain and -1 means the batch is done.
        /// </summary>
        public ActionResult UpdateFailReceiptsPopUp(string key, int FailQuantity, string TransReasonCode, string AddToOriginalPOforReturns, string AutoGenerateReturnPO, string ReturnPODetailComment, string command)
        {
            string Message = string.Empty;
            int StartingPONumber = 0;
            int EndingPONumber = 0;
            if ((command != null) && command.Equals("All", StringComparison.CurrentCultureIgnoreCase))
            {
                List<ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem> list = FailItemList;
                

                foreach (ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item in _selector.ReceiveList)
                {
                    ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem failOne = ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem.Create(item, TransReasonCode);

                    if (failOne != null)
                    {
                        // Convert.ToBoolean accepts only true or false text, ignoring case. Other
                        // text throws here, since this branch has no catch.
                        failOne.AddToOriginalPOforReturns = Convert.ToBoolean(AddToOriginalPOforReturns);
                        failOne.AutoGenerateReturnPO = Convert.ToBoolean(AutoGenerateReturnPO);
                        failOne.ReturnPODetailComment = ReturnPODetailComment;
                        if (failOne.IsValid)
                            failOne = (ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem)failOne.Save();
                    }
                    // Each created object is added whether or not it saved.
                    // GenerateAndShowFailReturnPurchaseOrders later decides per item from
                    // PendingOrderID or ReturnPONumber.
                    list.Add(failOne);
                }

                // Clearing the batch here means a later No or single-line call finds nothing left
                // to process.
                _selector.ReceiveList.Clear();
                GenerateAndShowFailReturnPurchaseOrders(list, ref Message, ref StartingPONumber, ref EndingPONumber);

                if (!String.IsNullOrEmpty(Message))
                    return Json(new { success = false, message = Message });
                else
                    return Json(new { success = true, pocount = -1, page = ((StartingPONumber == 0) ? 0 : StartingPONumber), startponumber = StartingPONumber, endingponumber = EndingPONumber });
            }
            else if ((command != null) && command.Equals("No", StringComparison.CurrentCultureIgnoreCase))
            {
                // Skipping removes the line from the batch without creating a FailOneItem, so it
                // adds nothing to the return POs.
                ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item = _selector.ReceiveList.FirstOrDefault();

                if (item != null)
                {
                    _selector.ReceiveList.Remove(item);
                }
                return Json(new { success = true, count = (_selector.ReceiveList.Count > 0 ? 0 : -1) });
            }
            else
            {
                List<ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem> list = FailItemList;

                ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item = _selector.ReceiveList.FirstOrDefault();
                if (item != null)
                {
                    ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem failOne = ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem.Create(item, TransReasonCode);

                    if (failOne != null)
                    {
                        Dictionary<string, string> propertiesInError = null;

                        failOne.FailQuantity = FailQuantity;
                        failOne.AddToOriginalPOforReturns = Convert.ToBoolean(AddToOriginalPOforReturns);
                        failOne.AutoGenerateReturnPO = Convert.ToBoolean(AutoGenerateReturnPO);
                        failOne.ReturnPODetailComment = ReturnPODetailComment;

                        if (failOne.IsValid)
                            failOne = (ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem)failOne.Save();
                        else
                        {
                            propertiesInError = new Dictionary<string, string>();
                            foreach (Csla.Validation.BrokenRule item1 in failOne.BrokenRulesCollection)
                                propertiesInError.Add(item1.Property, item1.Description);
                        }
                        // The line is removed even when validation failed, so an invalid line is
                        // not offered again. Its unsaved object still joins the fail list, and the
                        // errors go back in propertiesInError.
                        _selector.ReceiveList.Remove(item);
                        list.Add(failOne);

                        // Return POs are built only once the last line of the batch has been
                        // handled, so Message can hold text only on that final call.
                        if (_selector.ReceiveList.Count == 0)
                            GenerateAndShowFailReturnPurchaseOrders(list, ref Message, ref StartingPONumber, ref EndingPONumber);

                        if (!String.IsNullOrEmpty(Message))
                            return Json(new { success = false, message = Message });

                        return Json(new
                        {
                            success = true,
                            propertiesInError = propertiesInError,
                            page = ((StartingPONumber == 0) ? 0 : StartingPONumber),
                            startponumber = StartingPONumber,
                            endingponumber = EndingPONumber,
                            count = (_selector.ReceiveList.Count > 0 ? 0 : -1)
                        });
                    }
                }
                return Json(new { success = false, message = MultiLanguageHelper.Localize("Could_not_process_request") });
            }
        }

        /// <summary>
        /// Collects every line with a quantity or mark and no checker, then sets inspection mode
        /// and saves through RebindUI. The success count comes from the selector's ProcessedCount,
        /// not from what RemoveItemsSentToInspection returns.
        /// </summary>
        private void SendItemsToInspection(bool bRebind)
        {
            try
            {
                if (this.CollectItemsToProcess(null))
                {
                    _selector.ReceiveMode = ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveSelector.Mode.Inspection;
                    int userCount = _selector.ReceiveList.Count;
                    RebindUI(true, false, bRebind);
                    userCount = RemoveItemsSentToInspection();
                    ViewData["SuccessMessage"] = string.Format(PrireZa.Web.Base.Resources.WebKeywords._0_items_successfully_sent_to_inspection, _selector.ProcessedCount);
                }
            }
            finally
            {

            }
        }

        /// <summary>
        /// For each saved item, the line leaves _list once it carries an inspection date. Otherwise
        /// the list entry is replaced by the saved instance. Returns how many items were saved.
        /// </summary>
        private int RemoveItemsSentToInspection()
        {
            int processed = 0;
            foreach (ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item in _selector.ReceiveList)
            {
                if (item.IsSaved())
                {
                    processed++;
                    if (item.ToInspectionDate.HasValue)
                        _list.Remove(item);
                    else
                    {
                        int i = _list.IndexOf(item);
                        if (i >= 0)
                            _list[i] = item;
                    }
                }
            }
            return processed;
        }

        /// <summary>
        /// Each collected line is turned into an UninspectOneItem and saved. A line that comes back
        /// deleted or without an inspection date leaves _list; otherwise its entry is rebuilt from
        /// the updated PO detail. When collection fails because a chosen line is not awaiting
        /// inspection, nothing is cancelled and the message reports 0.
        /// </summary>
        private void CancelInspection()
        {
            int processed = 0;
            if (this.CollectItemsToProcess(CanUninspectItem))
            {
                foreach (ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item in _selector.ReceiveList)
                {
                    ValviVik.CribMaster.BOL.Managers.Receiving.UninspectOneItem item1 = ValviVik.CribMaster.BOL.Managers.Receiving.UninspectOneItem.Create(item);
                    item1 = (ValviVik.CribMaster.BOL.Managers.Receiving.UninspectOneItem)item1.Save();
                    
                    if (item1.IsDeleted || (!item1.ToInspectionDate.HasValue))
                    {
                        _list.Remove(item);
                    }
                    else
                    {
                        int i = _list.IndexOf(item);
                        _list[i] = ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem.Create(item1.GetPODetail());
                    }
                    processed++;
                }
            }
            RebindUI(false, false, true);
            ViewData["SuccessMessage"] = string.Format(PrireZa.Web.Base.Resources.WebKeywords._0_items_successfully_cancelled_from_inspection, processed);
        }

        /// <summary>
        /// Runs a linear search of the binding source by PODetailID. A key that is non-numeric or
        /// not positive, such as abc, parses to 0 and matches nothing, so null is returned.
        /// </summary>
        private ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem GetReceiveOneItem(string key)
        {
            ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item = null;
            int keyValue = 0;
            int.TryParse(key, out keyValue);
            System.Collections.IList list = receiveListBindingSource.DataSource as System.Collections.IList;
            foreach (ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item1 in list)
            {
                if ((keyValue>0) && (item1.PODetailID == Convert.ToInt32(key)))
                {
                    item = item1;
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Mirrors RemoveItemsSentToInspection but tests the Received date: saved lines that are
        /// now received leave _list, and other saved lines are replaced in place by their saved
        /// instances.
        /// </summary>
        private int RemoveReceivedItems()
        {
            int processed = 0;
            foreach (ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item in _selector.ReceiveList)
            {
                if (item.IsSaved())
                {
                    processed++;
                    if (item.Received.HasValue)
                        _list.Remove(item);
                    else
                    {
                        int i = _list.IndexOf(item);
                        if (i >= 0)
                            _list[i] = item;
                    }
                }
            }
            return processed;
        }

        /// <summary>
        /// Every fail result with a PendingOrderID joins a single purchaser created on first need
        /// and saved once. Results that already carry a ReturnPONumber just add that number.
        /// </summary>
        private void GenerateAndShowFailReturnPurchaseOrders(List<ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem> list, ref string Message, ref int StartingPONumber, ref int EndingPONumber)
        {
            ValviVik.CribMaster.BOL.Managers.Purchaser purchaser = null;
            List<int> ponumbers = new List<int>();

            try
            {
                foreach (ValviVik.CribMaster.BOL.Managers.Receiving.FailOneItem item in list)
                {
                    if (item.PendingOrderID.HasValue) // need to generate return PO
                    {
                        if (purchaser == null)
                        {
                            purchaser = ValviVik.CribMaster.BOL.Managers.Purchaser.CreateForFailInspectionReturnPO();
                        }
                        // Set for each pending item in turn, so the flag of the last pending item
                        // is the one in force at save time.
                        purchaser.AddToOriginalPOforReturns = item.AddToOriginalPOforReturns;

                        ValviVik.CribMaster.Data.VPendingWithAltVendor pending = ValviVik.CribMaster.Data.VPendingWithAltVendor.Get(item.PendingOrderID);

                        if (pending != null)
                        {
                            ValviVik.CribMaster.BOL.Managers.EachOrderData order = ValviVik.CribMaster.BOL.Managers.EachOrderData.Create(pending);
                            if (order != null)
                            {
                                order.CurrentStatus = ValviVik.CribMaster.BOL.Managers.EachOrderData.InspectionState.Fail;
                                purchaser.EachOrderList.Add(order);
                            }
                        }
                    }
                    else if (item.ReturnPONumber.HasValue)
                        ponumbers.Add(item.ReturnPONumber.Value);
                }
                if (purchaser != null)
                {
                    // Save returns the saved purchaser, whose NewPONumberList is appended after
                    // any existing return PO numbers.
                    purchaser.PrePurchaseCheck();
                    purchaser = (ValviVik.CribMaster.BOL.Managers.Purchaser)purchaser.Save();
                    ponumbers.AddRange(purchaser.NewPONumberList);

                    foreach (ValviVik.CribMaster.BOL.Managers.AVendor item in purchaser.AVendorList)
                    {
                        // Any vendor with an error message sets Message, and the last such
                        // vendor's number is the one reported.
                        if (!string.IsNullOrEmpty(item.ErrorMessage))
                        {
                            Message = string.Format("Error purchasing for vendor '{0}'", item.VendorNumber);
                        }
                    }
                }
                // The range is the first and last number in list order, not the smallest and
                // largest. For example, 105, 101, 102 gives start 105 and end 102. An empty list
                // sets the No_Return_POs_Created message, and any exception's text replaces
                // Message.
                if (ponumbers != null && ponumbers.Count > 0)
                {
                    StartingPONumber = ponumbers[0];
                    EndingPONumber = ponumbers[ponumbers.Count - 1];
                }
                else
                    Message = MultiLanguageHelper.Localize("No_Return_POs_Created");
            }
            catch (Exception ex)
            {
                Message = ex.Message;
            }
        }

        #region Qty change
        /// <summary>
        /// Reuses the changer stored on the current station unless forceNew is set. Creating one
        /// needs View permission, or InvalidOperationException is thrown, and also needs a current
        /// station. Without a station, null or the existing changer comes back. A new changer gets
        /// the OnCreateObject hook and the ValidateOnly count flag.
        /// </summary>
        protected ValviVik.CribMaster.BOL.Managers.BinQuantityChanger GetSelectedBinQtyChger(bool forceNew = false)
        {
            ValviVik.CribMaster.BOL.Managers.BinQuantityChanger bday = BinQtyChger;

            if (bday == null || forceNew)
            {
                if (!ValviVik.CribMaster.Data.Security.SecurityMgrProxy.HasObjectPermission(typeof(ValviVik.CribMaster.BOL.Managers.BinQuantityChanger), Csla.WORMapper.Util.PermissionType.View))
                    throw new InvalidOperationException("Access is denied");

                if (CurrentStation != null)
                {
                    bday = ValviVik.CribMaster.BOL.Managers.BinQuantityChanger.Create(CurrentStation);
                    OnCreateObject(bday);
                    BinQtyChger = bday;
                    BinQtyChger.CountOptions |= ValviVik.CribMaster.BOL.Managers.InventoryManager.CountFlags.ValidateOnly;
               }
            }
            else
            {
                bday = BinQtyChger;
            }
            return bday;
        }

        /// <summary>
        /// The changer is stored on the station object itself. The setter dereferences
        /// CurrentStation, so a station must be set first.
        /// </summary>
        protected ValviVik.CribMaster.BOL.Managers.BinQuantityChanger BinQtyChger
        {
            get
            {
                return (CurrentStation == null) ?
                    null :
                    CurrentStation.BinQuantityChanger as ValviVik.CribMaster.BOL.Managers.BinQuantityChanger;
            }
            set
            {
                CurrentStation.BinQuantityChanger = value;
            }
        }

        public ValviVik.CribMaster.Data.STATION CurrentStation
        {
            get
            {
                return (CMSession.Controller["STATIONBindingSource"] as ValviVik.CribMaster.Data.STATION);
            }
            set
            {
                CMSession.Controller["STATIONBindingSource"] = value;
            }
        }

        private List<ValviVik.CribMaster.BOL.Managers.BinQuantityChangerArgs> argsList = null;
        /// <summary>
        /// Id only works as a flag: any non-empty value copies the station from its global session
        /// key into controller session before the changer is fetched.
        /// </summary>
        public ActionResult BinQtyChanger(string Id)
        {
            if (!string.IsNullOrEmpty(Id))
                CurrentStation = CMSession.Global["STATION_obj_receiveitems_receiveitems_"] as ValviVik.CribMaster.Data.STATION;
            return this.PartialView("_BinQtyChanger", GetSelectedBinQtyChger());
        }


        /// <summary>
        /// Empty hook that subclasses can override to adjust a newly created changer before it is
        /// stored.
        /// </summary>
        protected virtual void OnCreateObject(ValviVik.CribMaster.BOL.Managers.BinQuantityChanger newObject)
        { }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult LotNumberOkay(string lotNo)
        {
            string errorMessage = string.Empty;

            ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem item;
            try
            {
                item = receiveListBindingSource.List.Cast<ValviVik.CribMaster.BOL.Managers.Receiving.ReceiveOneItem>()
                    .FirstOrDefault(q => q.GetUniqueId().ToString().Equals(CMSession.Controller["LotNumberReceiveId"].ToString(), StringComparison.CurrentCultureIgnoreCase));
                item.LotNo = Convert.ToInt32(lotNo);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            int parsedLotNo;
            int.TryParse(lotNo, out parsedLotNo);
            return Json(new { success = string.IsNullOrEmpty(errorMessage), message = errorMessage, lotNo = parsedLotNo });
        }
        #endregion

        /// <summary>
        /// Created fresh for each controller instance. CheckValid, ReceiveItems and the update
        /// actions all add to it, and the reporting actions clear it before starting.
        /// </summary>
        private StringBuilder errorMessage = new StringBuilder();
    }
}
