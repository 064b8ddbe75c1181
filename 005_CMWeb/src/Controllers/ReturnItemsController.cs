/*
 * Runs the web page for returning checked-out items, or new stock, to crib bins. Session slots
 * scoped to the page hold one return manager and three binding sources (checkouts, stations and
 * the return pick list), so each AJAX action reads and changes the same state across requests. The
 * client picks a row from the checkout grid, or from the station grid when the return code is New.
 * That row is added to the manager's pick list and validated. If a missing lot number cannot be
 * repaired, the bin is parked in controller session so the client can prompt and then call
 * LotNumberDone. ReturnItemsClick steps through staged confirmations (transaction limits, then
 * warnings), saves, and answers with JSON holding the committed count and kit inspection data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report.Web;
using Stimulsoft.Report.Components;
using CMWeb.Util;

using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;

using Csla.Validation;

using ValviVik.CribMaster.BOL.Managers.IssueManager;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.BOL.Managers;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.Util.Helper;
using PrireZa.Web.Base.UI.Controllers;
using Csla.Core;

namespace CMWeb.Controllers
{
    /// <summary>
    /// Page controller over INVENTRY records. ICMModel lets model binding obtain the session return
    /// manager or other business objects by type, and ISiteIDContext supplies the current site.
    /// </summary>
    public class ReturnItemsController : PropertyBasePageController<ReturnItemsController, ValviVik.CribMaster.Data.INVENTRY>, ICMModel, ISiteIDContext
    {
        /// <summary>
        /// Created lazily in a page-scoped session slot, so every request for the page gets the
        /// same instance. ResetReturn and ReturnItems dispose it, but the slot keeps the same
        /// object.
        /// </summary>
        public BindingSource<CHECKOUT> checkOutBindingSource
        {
            get
            {
                if (CMSession.Page["CheckOutBindingSource"] == null)
                    CMSession.Page["CheckOutBindingSource"] = new BindingSource<CHECKOUT>();
                return CMSession.Page["CheckOutBindingSource"] as BindingSource<CHECKOUT>;
            }
        }

        /// <summary>
        /// Page-scoped station source used only for New returns. AddItem selects its current row by
        /// key and _ReturnStationGrid reloads its data.
        /// </summary>
        public BindingSource<STATION> stationBindingSource
        {
            get
            {
                if (CMSession.Page["stationBindingSource"] == null)
                    CMSession.Page["stationBindingSource"] = new BindingSource<STATION>();
                return CMSession.Page["stationBindingSource"] as BindingSource<STATION>;
            }
        }

        /// <summary>
        /// Page-scoped source over the pick list. RemoveItem and LotNumberDone search its List to
        /// find a bin.
        /// </summary>
        public BindingSource<ReturnBin> returnBinBindingSource
        {
            get
            {
                if (CMSession.Page["returnBinBindingSource"] == null)
                    CMSession.Page["returnBinBindingSource"] = new BindingSource<ReturnBin>();
                return CMSession.Page["returnBinBindingSource"] as BindingSource<ReturnBin>;
            }
        }

        /// <summary>
        /// Returns the page's manager. When the session slot is empty, it checks View permission on
        /// ReturnManager, creates a manager and stores it, so a page entered after ReturnMgr was
        /// set to null gets a fresh one.
        /// </summary>
        protected ReturnManager GetSelectedReturnMgr()
        {
            var rtnMgr = ReturnMgr;
            if (rtnMgr == null)
            {
                // Creating a manager requires View permission on ReturnManager; without it a
                // PermissionException is thrown.
                if (!SecurityMgrProxy.HasObjectPermission(typeof(ReturnManager), Csla.WORMapper.Util.PermissionType.View)) throw new PermissionException();
                rtnMgr = ReturnManager.Create();
                CMSession.Page["returnmanager"] = rtnMgr;
            }
            else
            {
                rtnMgr = ReturnMgr;
            }
            return rtnMgr;
        }
        
        /// <summary>
        /// The getter also creates a manager on demand and throws PermissionException without View
        /// permission. Setting null discards the manager, so the next read starts a new return.
        /// ProcessReturnPickList stores the object returned by Save here.
        /// </summary>
        protected ReturnManager ReturnMgr
        {
            get
            {
                ReturnManager rtnMgr = CMSession.Page["returnmanager"] as ReturnManager;
                if (rtnMgr == null)
                {
                    if (!SecurityMgrProxy.HasObjectPermission(typeof(ReturnManager), Csla.WORMapper.Util.PermissionType.View)) throw new PermissionException();
                    rtnMgr = ReturnManager.Create();
                    CMSession.Page["returnmanager"] = rtnMgr;
                }
                return rtnMgr;
            }
            set { CMSession.Page["returnmanager"] = value; }
        }
        /// <summary>
        /// Read through ReturnMgr on every access, so once the manager is replaced, this list is
        /// the new manager's list.
        /// </summary>
        public ReturnPickList ReturnPickList
        {
            get
            {
                var retPick = ReturnMgr.ReturnList;
                return retPick;
            }
        }

        /// <summary>
        /// Queries the manager's filtered checkouts on each access. OnChooseAllClick reads it again
        /// on every loop pass.
        /// </summary>
        public IList<CHECKOUT> CheckOutList { get { return ReturnMgr.GetFilteredCheckoutList(); } }

        /// <summary>
        /// Builds the station filter: bins whose BinType is null or not 1, that hold an item number
        /// and are not serialized. The current crib's area filter narrows it unless the manager is
        /// set to all cribs.
        /// </summary>
        private IList GetStationListData()
        {
            bool isBindigngSourceNotNull = this.checkOutBindingSource is IList<CHECKOUT>;
            IList stations = null;
            var builder = new SQLFilterBuilder();
            builder.Append(" (BinType IS NULL OR BinType <> 1) ");
            builder.Append("AND ITEMNUMBER IS NOT NULL AND (SERIALIZED IS NULL OR SERIALIZED=0)");
            if (!ReturnMgr.AllCribs)
                Crib.CurrentCrib.AppendAreaFilter(builder);
            stations = SiteFilterManager.GetList(typeof(STATION), builder, "CRIBBIN", null);
            return stations;
        }

        /// <summary>
        /// Convenience overload for callers that do not need the created bin.
        /// </summary>
        private bool AddCheckOut(CHECKOUT co)
        {
            ReturnBin rb;
            return AddCheckOut(co, out rb);
        }

        /// <summary>
        /// Returns true only when the pick list produced a bin and CheckFixableRules accepts it. A
        /// bin that fails the rules stays in the pick list while false is returned.
        /// OnChooseAllClick then removes it, and AddItem leaves it so the lot prompt can finish it.
        /// On an exception, the inner exception is appended as an object, so its ToString text is
        /// written; otherwise the message is written.
        /// </summary>
        private bool AddCheckOut(CHECKOUT co, out ReturnBin returnBin)
        {
            try
            {
                // The bin's action comes from _currentReturnCode, which the posted returncode sets
                // before this runs.
                returnBin = ReturnPickList.Add(co, _currentReturnCode);
                if (returnBin != null && CheckFixableRules(returnBin))
                    return true;
            }
            catch (Exception exception)
            {
                returnBin = null;
                if (exception.InnerException != null)
                    errorMessage.Append(exception.InnerException);
                else
                    errorMessage.Append(exception.Message);
            }
            return false;
        }

        //Check if any fixable Csla rules are available to show error popup
        //Call Fix method
        private bool CheckFixableRules(ReturnBin returnBin)
        {
            CMSession.Controller["LotNumberItemNumber"] = null;
            CMSession.Controller["LotNumberReturnBinId"] = null;
            bool isvalid = true;
            BrokenRule broken;
            // RepairObject runs the repair method registered for the broken rule. Only a failed
            // repair counts as invalid, and broken then names the rule that blocked it.
            if (!returnBin.IsValid && !Analyzer.RepairObject(returnBin, out broken))
            {
                var rule = new RuleDescription(broken.RuleName);
                // For a missing lot number, the item number lets AddItem tell the client what to
                // prompt for, and the unique id lets LotNumberDone find this exact bin later.
                if (rule.MethodName.Equals("lotnumberrequired"))
                {
                    CMSession.Controller["LotNumberItemNumber"] = returnBin.ItemNumber;
                    CMSession.Controller["LotNumberReturnBinId"] = returnBin.GetUniqueId();
                }
                isvalid = false;
            }
            return isvalid;
        }

        private bool AddReturnNew(STATION st)
        {
            ReturnBin rb;
            return AddReturnNew(st, out rb);
        }

        /// <summary>
        /// Same flow as AddCheckOut but builds the bin from a station, with no return code, for New
        /// returns.
        /// </summary>
        private bool AddReturnNew(STATION st, out ReturnBin returnBin)
        {
            try
            {
                returnBin = ReturnPickList.Add(st);
                if (returnBin != null)
                {
                    if (CheckFixableRules(returnBin)) return true;
                }
            }
            catch (Exception exception)
            {
                returnBin = null;
                if (exception.InnerException != null)
                    errorMessage.Append(exception.InnerException);
                else
                    errorMessage.Append(exception.Message);
            }
            return false;
        }

        bool IsReturnNew()
        {
            return _currentReturnCode == ReturnCodes.New;
        }

        private void AddCurrentItemToPickList()
        {
            AddCurrentItemToPickList(!IsReturnNew());
        }

        /// <summary>
        /// The return code chooses the source. New uses the station source's current row, and every
        /// other code uses the checkout source's current row; AddItem sets both through SetCurrent.
        /// The valid flag is refreshed only after a successful add.
        /// </summary>
        private void AddCurrentItemToPickList(bool bAdvance)
        {
            if (IsReturnNew())
            {
                STATION st = stationBindingSource.Current;
                if (st != null)
                {
                    if (AddReturnNew(st))
                        CheckCanReturn();
                }
            }
            else
            {
                CHECKOUT co = checkOutBindingSource.Current;
                if (co != null)
                {
                    if (AddCheckOut(co))
                        CheckCanReturn();
                }
            }
        }

        /// <summary>
        /// Stored in ViewData so OnChooseAllClick can read the result back after calling this.
        /// </summary>
        void CheckCanReturn()
        {
            ViewData["IsModelValid"] = ReturnMgr != null && ReturnMgr.IsValid && ReturnPickList.IsValid;
        }

       

        /// <summary>
        /// Stores SQL filter fragments in page session for the employee and serial popup grids. The
        /// all-cribs variants only require some checkout to exist, while the others also require
        /// the checkout's bin to lie in the manager's crib.
        /// </summary>
        void SetFilters()
        {
            var serialFilter = new SQLFilterBuilder();
            // The fragment starts with AND and omits the outer EXISTS's closing paren, so it can
            // be spliced inside the CHECKOUT subqueries below.
            serialFilter.Append(" AND EXISTS (SELECT * FROM STATION WHERE CHECKOUT.CRIBBIN = STATION.CRIBBIN");
            Crib crib = Crib.GetCachedCrib(ReturnMgr.CurrentCrib);
            if (crib != null)
                crib.AppendAreaFilter(serialFilter);
            else
                serialFilter.AppendFormat(" AND CRIB={0}", ReturnMgr.CurrentCrib);
            serialFilter.Append(')');

            CMSession.Page["filterAllCribsEmployeePopupGrid"] =
                     "EXISTS (SELECT * FROM CHECKOUT WHERE CHECKOUT.EMPLOYEE = EMPLOYEE.ID)";

            // Serials must have status OnLine and an outstanding checkout.
            CMSession.Page["filterAllCribsSerialPopupGrid"] =
                string.Format("ITEMSERIAL.STATUS = {0} AND EXISTS (SELECT * FROM CHECKOUT WHERE CHECKOUT.SERIALID = ITEMSERIAL.SERIALID)",
                (int)SerialStatuses.OnLine);
            CMSession.Page["filterEmployeePopupGrid"] =
                "EXISTS (SELECT * FROM CHECKOUT WHERE CHECKOUT.EMPLOYEE = EMPLOYEE.ID" + serialFilter.ToString() + ")";
            CMSession.Page["filterSerialPopupGrid"] =
                string.Format("ITEMSERIAL.STATUS = {0} AND EXISTS (SELECT * FROM CHECKOUT WHERE CHECKOUT.SERIALID = ITEMSERIAL.SERIALID" + serialFilter.ToString() + ")",
                    (int)SerialStatuses.OnLine);
            // New returns have no checkout to match, so employees are limited only to active ones,
            // and serials are not filtered.
            CMSession.Page["filterReturnNewEmployeePopupGrid"] =
                "EMPLOYEEINACTIVE IS NULL OR EMPLOYEEINACTIVE=0";
            CMSession.Page["filterReturnNewSerialPopupGrid"] = "";
        }

        Csla.WORMapper.Validation.BrokenRulesAnalyzer _analyzer;
        /// <summary>
        /// Built once per controller instance. It registers SelectLotNumber as the repair for
        /// ReturnBin's LotNumberRequired rule.
        /// </summary>
        Csla.WORMapper.Validation.BrokenRulesAnalyzer Analyzer
        {
            get
            {
                if (_analyzer == null)
                {
                    _analyzer =
                        new Csla.WORMapper.Validation.BrokenRulesAnalyzer();
                    _analyzer.AddRuleRepairMethod(typeof(ReturnBin), "LotNumberRequired", SelectLotNumber);
                }
                return _analyzer;
            }
        }

        /// <summary>
        /// The repair succeeds only when the bin already has a non-zero lot number. Null or 0
        /// counts as unrepaired, which makes CheckFixableRules ask the client for one.
        /// </summary>
        bool SelectLotNumber(Csla.Core.BusinessBase bo)
        {
            ReturnBin returnbin = (ReturnBin)bo;
            return returnbin.LotNo.GetValueOrDefault(0) != 0;
        }

        /// <summary>
        /// Order matters. The manager is dropped before BindReturnManager, so the pick list bound
        /// there belongs to a newly created manager, and the checkout list is then re-read from
        /// that manager's filter.
        /// </summary>
        void ResetReturn()
        {
            checkOutBindingSource.Dispose();
            ReturnMgr = null;
            BindReturnManager();
            RefreshCheckOutList();
        }

        void BindReturnManager()
        {
            returnBinBindingSource.DataSource = ReturnPickList;
            CheckCanReturn();
        }

        void RefreshCheckOutList()
        {
            checkOutBindingSource.DataSource = CheckOutList;
        }

        void RefreshStationList()
        {
            stationBindingSource.DataSource = GetStationListData();
        }

        /// <summary>
        /// Starts empty for each controller instance and collects messages from adds, edits and
        /// saves for the JSON replies.
        /// </summary>
        private StringBuilder errorMessage = new StringBuilder();
        /// <summary>
        /// Defaults to Issued. The posted actions overwrite it from their returncode argument
        /// before adding items.
        /// </summary>
        ReturnCodes _currentReturnCode = ReturnCodes.Issued;

        /// <summary>
        /// Saves only when the pick list has items. Save's result replaces the manager; after an
        /// exception, the old manager stays in place.
        /// </summary>
        private void ProcessReturnPickList(bool rebind)
        {
            int pickCount = ReturnPickList.Count;
            if (pickCount > 0)
            {
                try
                {
                    try
                    {
                        ReturnMgr = ReturnMgr.Save(true);
                    }
                    catch (Exception x)
                    {
                        // A data-portal exception wrapping a persistence exception reports the
                        // outer message. Any other failure reports the innermost exception's
                        // message.
                        if (x is Csla.DataPortalException && ValviVik.CribMaster.Util.ExceptionHelper.GetInnermostException(x) is Wilson.ORMapper.PersistenceException)
                        {
                            errorMessage.Append(x.Message);
                        }
                        else errorMessage.Append(ValviVik.CribMaster.Util.ExceptionHelper.GetInnermostException(x).Message);
                    }
                }
                finally
                {
                    // Runs in finally, so even after a failed save the client gets a summary, for
                    // example "3 of 5" from the committed count and the count taken before saving.
                    // Only committed bins are checked for kit inspection.
                    ViewData["ReturnedItems"] = string.Format(MultiLanguageHelper.Localize("Returned_0_of_1_items_successfully"), ReturnMgr.ReturnList.CommittedItemCount, pickCount);
                    foreach (ReturnBin rb in ReturnPickList)
                    {
                        if (rb.IsCommitted)
                        {
                            CheckVerifyKit(rb);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies only when the VerifyKit option is on (it defaults to true), the bin's action is
        /// Return and the item is a kit. Results go into ViewData, which ReturnItemsClick copies
        /// into its JSON.
        /// </summary>
        void CheckVerifyKit(ReturnBin retBin)
        {
            if (GlobalSettingsCache.Get("Options", "VerifyKit", true) 
                && (int)retBin.Action == (int)ReturnCodes.Return
                && (int)retBin.ItemType == (int)ItemTypes.Kit)
            {
                // Display Locked Assemblies can't be inspected/re-delivered error message
                var isLockedAssembly = retBin.ItemSerialObject != null && 
                                       retBin.ItemSerialObject.CertifiedSystem.HasValue && 
                                       retBin.ItemSerialObject.CertifiedSystem.Value > 0 &&
                                       retBin.ItemSerialObject.Locked.HasValue &&
                                       retBin.ItemSerialObject.Locked.Value > 0;

                if(isLockedAssembly)
                {
                    ViewData["KitErrorMessage"] += string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_RETURNCANNOTINSPECTLOCKEDASSEMBLY + "\n\r", retBin.ItemSerialObject.SerialID);
                    return;  
                }

                // KitController.InspectKitBOM is overwritten for each kit, so after the loop it
                // holds the last kit's BOM.
                KitController.InspectKitBOM = null;
                if (retBin.KitBOM != null)
                {
                   KitController.InspectKitBOM = retBin.KitBOM;                 
                }
                else
                {
                    ValviVik.CribMaster.BOL.Managers.KitManager.KitBOM.Criteria bomCriteria = null;
                    // When the bin carries no BOM, an exploded BOM is loaded by item number, bin
                    // and quantity.
                    bomCriteria = new ValviVik.CribMaster.BOL.Managers.KitManager.KitBOM.Criteria(retBin.ItemNumber, retBin.CribBin, retBin.Quantity) { Explode = true };
                    KitController.InspectKitBOM = ValviVik.CribMaster.BOL.Managers.KitManager.KitBOM.Get(bomCriteria);
                }
                // Appends one "item,bin,quantity,serial;" entry per kit, so several returned kits
                // accumulate in one string.
                ViewData["KitBOM"] += retBin.ItemNumber + "," + retBin.CribBin + "," + retBin.Quantity + "," + retBin.SerialID + ";";
            }
        }

        #region ReturnItems actions

        /// <summary>
        /// Entry page. It discards any earlier return state and stores the popup filters before
        /// rendering a fresh manager.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult ReturnItems()
        {
            // reset
            checkOutBindingSource.Dispose();
            ReturnMgr = null;
            SetFilters();
            return View(GetSelectedReturnMgr());
        }

        /// <summary>
        /// cmd must not be null. A missing status is treated as stage 1, and a non-numeric status
        /// makes Convert.ToInt16 throw.
        /// </summary>
        public JsonResult ReturnItemsClick(string cmd, string status)
        {
            string ls_PickWarnings = string.Empty;
            string ls_PickErrors = string.Empty;
            string ls_return_message = string.Empty;
            int li_PickStatus = Convert.ToInt16(String.IsNullOrEmpty(status) ? "1" : status);
            if (cmd.Equals("return", StringComparison.CurrentCultureIgnoreCase))
            {
                errorMessage.Clear();
                if (ReturnPickList.Count > 0)
                {
                    // Stage 1 checks transaction limits; passing moves to stage 2 in this same
                    // call. Stage 2 moves to stage 3 only when ShowWarningsOrErrors reports
                    // nothing to show.
                    if (li_PickStatus == 1)
                    {
                        if (TransLimitHelper.ApplyTransactionLimits(ReturnPickList.Count, out ls_return_message, out ls_PickWarnings))
                            li_PickStatus = 2;
                    }
                    if (li_PickStatus == 2)
                    {
                        if (!PrireZa.Web.Base.Util.Helper.ExceptionHelper.ShowWarningsOrErrors(ReturnMgr, ref ls_return_message, ref ls_PickWarnings))
                            li_PickStatus = 3;
                    }
                    // Stage 3 saves. Any earlier stage instead returns status+1 so the client can
                    // show the messages and post again. For example, if limits fail at status 1,
                    // the reply is 2, and the next call skips the limit check.
                    if (li_PickStatus == 3)
                    {
                        ProcessReturnPickList(true);
                        // display the rest of the items to return
                        if (ReturnPickList.AllItemsCommitted)
                            ResetReturn();
                        else
                            BindReturnManager();

                        returnBinBindingSource.DataSource = ReturnPickList;
                    }
                    else
                        li_PickStatus++;
                    if (!string.IsNullOrEmpty(ls_return_message))
                        errorMessage.Append(ls_return_message);
                }
            }
            else if (cmd.Equals("reset", StringComparison.CurrentCultureIgnoreCase)) // reset
            {
                ResetReturn();
            }
            // success means nothing was appended to errorMessage. ViewData entries that are unset
            // come back as empty strings.
            return Json(new { success = errorMessage.Length == 0, return_status = li_PickStatus.ToString(), return_message = Convert.ToString(ViewData["ReturnedItems"]), error_message = errorMessage.ToString(), warning_message = ls_PickWarnings, KitDesignErrorMessage = Convert.ToString(ViewData["KitErrorMessage"]), KitBOM = Convert.ToString(ViewData["KitBOM"]) });
        }

        [HttpPost]
        public ActionResult _ReturnEmployeeCallback(string EmployeeID, string SerialID, string User1, string User2,
            string User3, string User4, string User5, string User6, string AllCribs)
        {
            // Any text other than "true" (in any case) turns all cribs off.
            ReturnMgr.AllCribs = bool.TrueString.Equals(AllCribs, StringComparison.CurrentCultureIgnoreCase);
            // A reset request changes only the all-cribs flag. Otherwise every posted filter value
            // replaces the manager's, including nulls.
            if (Request["cmd"] == null || Request["cmd"].ToString() != "reset")
            {
                ReturnMgr.EmployeeID = EmployeeID;
                ReturnMgr.SerialID = SerialID;
                ReturnMgr.User1 = User1;
                ReturnMgr.User2 = User2;
                ReturnMgr.User3 = User3;
                ReturnMgr.User4 = User4;
                ReturnMgr.User5 = User5;
                ReturnMgr.User6 = User6;
            }

            ModelState.Clear();
            // Only error-severity rules reach ModelState, keyed by property so the partial view
            // can show them beside fields.
            foreach (BrokenRule broken in ReturnMgr.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error)) // this will include all rule descriptions from managers
                ModelState.AddModelError(broken.Property, broken.Description);

            // Choose-all is offered only when some checkout filter is set.
            ViewData["ChooseAllEnabled"] = !ReturnMgr.GetCheckOutListFilter().IsEmpty;
            var result = PartialView(ReturnMgr);
            return result;
        }

        public ActionResult _ReturnItems()
        {
            return PartialView(GetSelectedReturnMgr());
        }

        /// <summary>
        /// This is for the summary section partial view
        /// </summary>
        public ActionResult _ReturnList()
        {
            return PartialView(GetSelectedReturnMgr());
        }

        /// <summary>
        /// The checkout source is reloaded from the manager's filter on every grid render.
        /// </summary>
        public ActionResult _ReturnCheckoutGrid()
        {
            checkOutBindingSource.DataSource = CheckOutList;
            return PartialView(checkOutBindingSource.DataSource);
        }
        
        public ActionResult _ReturnStationGrid()
        {
            stationBindingSource.DataSource = GetStationListData();
            return PartialView(stationBindingSource.DataSource);
        }

        /// <summary>
        /// Caches each bin's return-to list in page session, keyed by checkout id, or by crib bin
        /// for new returns whose id is 0. Checkout 42 gives "binList_42", and a new return from bin
        /// A-01 gives "binList_A-01". An existing entry is not rebuilt.
        /// </summary>
        public ActionResult _ReturnBinGrid()
        {
            foreach (var res in ReturnPickList)
                if (CMSession.Page["binList_" + (res.CheckoutRecordId == 0 ? res.CribBin : res.CheckoutRecordId.ToString())] == null)
                    CMSession.Page["binList_" + (res.CheckoutRecordId == 0 ? res.CribBin : res.CheckoutRecordId.ToString())] = res.ReturnToCribBinList();
            ViewData["IsModelValid"] = ReturnPickList.IsValid && ReturnMgr.IsValid;
            returnBinBindingSource.DataSource = ReturnPickList;
            return PartialView(returnBinBindingSource.DataSource);
        }

        [HttpPost]
        public ActionResult _ReturnBinGrid(string cmd, string gridkey, int? returncode)
        {
            if (!returncode.HasValue) returncode = (int)ReturnCodes.Issued;
            _currentReturnCode = (ReturnCodes)returncode;

            if (!string.IsNullOrEmpty(cmd))
            {
                if (cmd.Equals("remove", StringComparison.CurrentCultureIgnoreCase))
                {
                    RemoveItem(gridkey);
                }
            }

            if (!ReturnPickList.IsValid)
            {
                foreach (ReturnBin binCO in ReturnPickList)
                {
                    if (!binCO.IsValid)
                    {
                        foreach (BrokenRule rule in binCO.BrokenRulesCollection)
                        {
                            ModelState.AddModelError(rule.Property + "_" + binCO.CheckoutRecordId, rule.Description); // handle multiple lines with errors
                            ModelState.AddModelError(rule.Property + "_" + binCO.CheckoutRecordId, rule.Severity.ToString());
                            if (rule.Property.Contains("NOTFIELD"))
                            {
                                ViewData["ErrorMessage"] = rule.Description;
                            }
                        }
                    }
                }
            }
            foreach (var res in ReturnPickList)
                if (CMSession.Page["binList_" + (res.CheckoutRecordId == 0 ? res.CribBin : res.CheckoutRecordId.ToString())] == null)
                    CMSession.Page["binList_" + (res.CheckoutRecordId == 0 ? res.CribBin : res.CheckoutRecordId.ToString())] = res.ReturnToCribBinList();
            ViewData["IsModelValid"] = ReturnPickList.IsValid && ReturnMgr.IsValid;
            return PartialView(returnBinBindingSource.DataSource);
        }

        /// <summary>
        /// A numeric gridkey matches a checkout id; any other key matches a crib bin. The cache
        /// slot is cleared with the same "binList_" key form used by _ReturnBinGrid. When no bin
        /// matches, nothing changes.
        /// </summary>
        private void RemoveItem(string gridkey)
        {
            int intKey = 0;
            if (Int32.TryParse(gridkey, out intKey))
                returnBinBindingSource.Current = returnBinBindingSource.List.FirstOrDefault(q => q.CheckoutRecordId.Equals(intKey));
            else
                returnBinBindingSource.Current = returnBinBindingSource.List.FirstOrDefault(q => q.CribBin.Equals(gridkey));
            ReturnBin curr = returnBinBindingSource.Current;
            if (curr != null)
            {
                ReturnPickList.Remove(curr);
                CheckCanReturn();
                CMSession.Page["binList_" + (gridkey)] = null;
            }
        }

        [HttpPost]
        public ActionResult AddItem(string cmd, string gridkey, int? returncode)
        {
            if (!returncode.HasValue) returncode = (int)ReturnCodes.Issued;
            _currentReturnCode = (ReturnCodes)returncode;

            if (!string.IsNullOrEmpty(cmd))
            {
                if (cmd.Equals("add", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (_currentReturnCode == ReturnCodes.New)
                        stationBindingSource.SetCurrent(gridkey);
                    else
                        checkOutBindingSource.SetCurrent(Convert.ToInt32(gridkey));
                    AddCurrentItemToPickList();
                }
            }
            // A pending lot-number slot means the bin was added but needs a lot. success is true
            // and item tells the client which item to prompt for.
            if (CMSession.Controller["LotNumberItemNumber"] != null)
                return Json(new { success = true, item = CMSession.Controller["LotNumberItemNumber"].ToString(), error_message = errorMessage.ToString() });
            else
                return Json(new { success = errorMessage.Length == 0, error_message = errorMessage.ToString() });
        }


        /// <summary>
        /// The list always comes from the first bin in the pick list.
        /// </summary>
        public ActionResult _ReturnCribBinComboBox(string pk)
        {
            var returnBin = ReturnPickList.FirstOrDefault();
            if (returnBin != null) ViewData["ListCribBin"] = returnBin.ReturnToCribBinList();
            return PartialView();
        }

        /// <summary>
        /// A positive integer key matches a checkout id. A key that is 0 or non-numeric matches a
        /// crib bin, ignoring case.
        /// </summary>
        public ActionResult ReturnUpdateValue(string key, string field, string value)
        {
            ReturnBin rb = null;
            int commitItemCO = 0;
            Int32.TryParse(key, out commitItemCO);

            foreach (ReturnBin r in ReturnPickList)
            {
                if (commitItemCO > 0 && r.CheckoutRecordId == Convert.ToInt32(key) // CheckoutRecordId(FB) will return 'null' for Create and Issue modules
                    || commitItemCO == 0 && r.CribBin.Equals(key, StringComparison.CurrentCultureIgnoreCase)) // use CribBin only when key is null
                {
                    rb = r;
                    break;
                }
            }

            errorMessage.Clear();
            if (rb != null)
            {
                // The client sends the text "null" for a cleared value.
                if (value.Equals("null", StringComparison.CurrentCultureIgnoreCase)) value = null;
                try
                {
                    // An unrecognised field changes nothing. A Quantity of null becomes 0 through
                    // Convert.ToInt32, and non-numeric text throws and is reported below.
                    if (field.Equals("TransReasonCode", StringComparison.CurrentCultureIgnoreCase))
                        rb.TransReasonCode = value;
                    else if (field.Equals("Usage", StringComparison.CurrentCultureIgnoreCase))
                        rb.Usage = String.IsNullOrEmpty(value) ? null : (int?)Convert.ToInt32(value);
                    else if (field.Equals("Quantity", StringComparison.CurrentCultureIgnoreCase))
                        rb.Quantity = Convert.ToInt32(value);
                    else if (field.Equals("CribBin", StringComparison.CurrentCultureIgnoreCase))
                        rb.CribBin = value;
                    // Only error-severity rules on the edited field are returned, so messages
                    // about other fields do not appear against this cell.
                    if (!rb.IsValid)
                    {
                        foreach (var br in rb.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error && q.Property.Equals(field, StringComparison.CurrentCultureIgnoreCase)))
                            errorMessage.Append(br.Description);
                    }
                }
                catch (Exception x)
                {
                    errorMessage.Append(x.Message);
                }
                returnBinBindingSource.DataSource = ReturnPickList;
            }
            var result = Json(new { success = errorMessage.Length == 0, error_message = errorMessage.ToString(), IsModelValid = ReturnPickList.IsValid && ReturnMgr.IsValid });
            return result;
        }

        /// <summary>
        /// Adds every filtered checkout. A checkout that fails is removed by its id and named in a
        /// localized line, and the reply is still success.
        /// </summary>
        public ActionResult OnChooseAllClick()
        {
            StringBuilder erroredCribbin = new StringBuilder();
            errorMessage.Clear();
            for (int i = 0; i < this.CheckOutList.Count; i++)
            {
                CHECKOUT current = CheckOutList[i];
                if (!AddCheckOut(current))
                {
                    RemoveItem(current.Id.ToString());
                    erroredCribbin.AppendFormat(MultiLanguageHelper.Localize("CribBin_0_could_not_be_added") + "<br/>", current.CribBin);
                }
            }
            // IsModelValid is read back from the ViewData entry this call just wrote.
            CheckCanReturn();
            bool? isModelValid = ViewData["IsModelValid"] as bool?;
            return Json(new
            {
                success = true,
                erroredCribbin = erroredCribbin.ToString(),
                error_message = errorMessage.ToString(),
                IsModelValid = isModelValid
            });
        }

        #endregion

        #region ICMModel

        /// <summary>
        /// A ReturnManager request gets the session manager so bound values land on the page's
        /// state. Any other type calls the static Create on WORMapperBusinessBase of that type
        /// through reflection.
        /// </summary>
        object ICMModel.Create(Type modelType)
        {
            object result = null;

            if (modelType.Equals(typeof(ValviVik.CribMaster.BOL.Managers.IssueManager.ReturnManager)))
            {
                result = ReturnMgr;
            }
            else
            {
                Type type = typeof(WORMapperBusinessBase<>).MakeGenericType(new Type[] { modelType });
                result = MethodCaller.CallMethod(type, "Create", System.Reflection.BindingFlags.Static |
                                                              System.Reflection.BindingFlags.InvokeMethod |
                                                              System.Reflection.BindingFlags.Public |
                                                              System.Reflection.BindingFlags.FlattenHierarchy);
            }
            return result;
        }

        /// <summary>
        /// INVENTRY is loaded by the cleaned key. For other types, the static PrimaryKey property
        /// names a request parameter whose value replaces the passed key.
        /// </summary>
        object ICMModel.Get(object key, Type modelType)
        {
            object obj = null;
            if (modelType.Equals(typeof(INVENTRY)))
            {
                obj = GetObject(CleanKey(key), false);
            }
            else
            {
                try
                {
                    string keyProperty = (string)modelType.InvokeMember
                        ("PrimaryKey", System.Reflection.BindingFlags.Static |
                                       System.Reflection.BindingFlags.Public |
                                       System.Reflection.BindingFlags.FlattenHierarchy |
                                       System.Reflection.BindingFlags.GetProperty,
                                     null, null, null);
                    key = CleanKey(Request.Params[keyProperty]);
                }
                catch
                {
                }
                Type type = typeof(WORMapperBusinessBase<>).MakeGenericType(new Type[] { modelType });
                // A failed Get leaves the result null, so callers receive no object rather than an
                // exception.
                try
                {
                    obj = MethodCaller.CallMethod(type, "Get", System.Reflection.BindingFlags.Static |
                                                               System.Reflection.BindingFlags.InvokeMethod |
                                                               System.Reflection.BindingFlags.Public |
                                                               System.Reflection.BindingFlags.FlattenHierarchy, key);
                }
                catch
                {
                }
            }
            return obj;
        }
        #endregion

        #region ISiteIDContext Members

        /// <summary>
        /// Site comes from the shared business-layer context, not from this request.
        /// </summary>
        public    string GetSiteID()
        {
            return ValviVik.CribMaster.BOL.ContextHelper.SiteID;
        }
         #endregion
        
        /// <summary>
        /// Finds the bin through the unique id CheckFixableRules stored. Errors such as no pending
        /// slot or no matching bin are caught.
        /// </summary>
        [HttpPost, ValidateInput(false)]
        public JsonResult LotNumberDone(LotNumber viewmodel, string pageId, string lotNo, string cmd)
        {
            string errorLot = string.Empty;
            ReturnBin rb;
            try{ 
            rb = returnBinBindingSource.List.FirstOrDefault(q => q.GetUniqueId().ToString()
                                   .Equals(CMSession.Controller["LotNumberReturnBinId"].ToString(), StringComparison.CurrentCultureIgnoreCase));

                if (cmd == "CANCEL")
            {
                // A new-return bin (checkout id 0) is removed directly and its cache slot is
                // cleared by crib bin. A checkout bin goes through RemoveItem by id.
                if (rb.CheckoutRecordId == 0)
                {
                    ReturnPickList.Remove(rb);
                    CheckCanReturn();
                    CMSession.Page["binList_" + rb.CribBin] = null;
                }
                else
                    RemoveItem(rb.CheckoutRecordId.ToString());
            }
            else
            {
                rb.LotNo = Convert.ToInt32(lotNo);
            }
         
                      }
            catch (Exception ex)
            {
                   errorLot= ex.Message;
            }
            // lot is converted outside the try, so a non-numeric lotNo throws here, and success is
            // always true otherwise.
            var result = Json(new { success = true, lot = Convert.ToInt32(lotNo) });
            return result;
        }
    }
}
