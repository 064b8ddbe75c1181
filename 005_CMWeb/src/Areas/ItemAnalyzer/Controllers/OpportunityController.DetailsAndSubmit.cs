/*
 * Manages the detail rows of opportunity items, the sizing-complete and approval flags, and moving
 * items between an opportunity and the sales item repository. The grid actions share the
 * controller's _oppItem field. The grid action loads it by ID, and the add, update and delete
 * actions then edit its detail list and save it, so they rely on _oppItem already holding the
 * right item. Each grid action returns one of two partial grids, chosen by the filter value. The
 * flag, submit and repository actions answer with JSON that carries a success flag, an error
 * message and sometimes a count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using ClosedXML.Excel;
using Csla;
using Csla.WORMapper;
using PrireZa.ImportManager.Data;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.Util;
using ValviVik.CribMaster;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Localization;
using System.Data;
namespace CMWeb.Areas.ItemAnalyzer.Controllers
{
    public partial class OpportunityController : PropertyBasePageController<OpportunityController, Opportunity>, ICMModel
    {
        public ActionResult _OpportunityItemDetailGrid(string OpportunityItemId, string filter)
        {
            // An empty or null ID leaves _oppItem as it was, so the grid shows whatever item an
            // earlier call loaded.
            if (!string.IsNullOrEmpty(OpportunityItemId))
            {
                _oppItem = OpportunityItem.Get(OpportunityItemId);
            }
            ViewData["OpportunityItemId"] = OpportunityItemId;
            // Only the exact, case-sensitive text "WeighStation" picks the weigh station grid; any
            // other filter, null included, falls through to the ProStock locker grid.
            if (_oppItem != null && filter == "WeighStation")
            {
                // Details with no WS bin size are left out, so this grid lists only rows that have
                // weigh station sizing; the Where query is deferred and runs when the view
                // enumerates it.
                ViewData["_OpportunityItemDetailList"] = _oppItem.OpportunityItemDetailList.Where(x => x.WSBinSize != null);
                return PartialView("_WeighStationCriteriaGrid");
            }
            else
            {
                ViewData["_OpportunityItemDetailList"] = _oppItem.ProStockLockerSizingCollection;
                return PartialView("_ProStockLockerCriteriaGrid");
            }
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult AddOpportunityItemDetail([ModelBinder(typeof(CMModelBinder))] OpportunityItemDetail viewmodel, string pageId, string filter)
        {
            // The posted detail is added only when its OpportunityItemID matches the loaded item,
            // so a row posted for another item is dropped and the grid is redrawn unchanged.
            if (_oppItem.OpportunityItemID == viewmodel.OpportunityItemID)
            {
                _oppItem.OpportunityItemDetailList.Add(viewmodel);
                if (_oppItem.IsValid)
                {
                    // Save returns the saved object, so the field is reassigned; keeping the old
                    // reference would leave later calls working on the pre-save copy.
                    _oppItem = _oppItem.Save();
                }
            }
            if (filter == "WeighStation")
            {
                // This runs after the save, with the posted detail rather than the stored one.
                CallWeeklyReplenishmentValues(viewmodel);
                ViewData["_OpportunityItemDetailList"] = _oppItem.OpportunityItemDetailList.Where(x => x.WSBinSize != null);
                return PartialView("_WeighStationCriteriaGrid");
            }
            else
            {
                ViewData["_OpportunityItemDetailList"] = _oppItem.ProStockLockerSizingCollection;
                return PartialView("_ProStockLockerCriteriaGrid");
            }
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult UpdateOpportunityItemDetail([ModelBinder(typeof(CMModelBinder))] OpportunityItemDetail viewmodel, string pageId, string filter)
        {
            // The stored row is found by the posted detail ID, and only the four sizing fields are
            // copied onto it from the posted values.
            OpportunityItemDetail oppItemData = _oppItem.OpportunityItemDetailList.FindKey(viewmodel.OpportunityItemDetailID);
            oppItemData.BeginEdit();
            oppItemData.WSBinSize = viewmodel.WSBinSize;
            oppItemData.WSMaxBinCapacity = viewmodel.WSMaxBinCapacity;
            oppItemData.PSLockerSize = viewmodel.PSLockerSize;
            oppItemData.PSMaxLockerCapacity = viewmodel.PSMaxLockerCapacity;
            // ApplyEdit commits the BeginEdit changes only when the row reports itself savable.
            if (oppItemData.IsSavable)
                oppItemData.ApplyEdit();
            // Saving the parent carries the edited child row with it.
            if (_oppItem.IsValid)
                _oppItem = _oppItem.Save();
            if (filter == "WeighStation")
            {
                CallWeeklyReplenishmentValues(viewmodel);
                ViewData["_OpportunityItemDetailList"] = _oppItem.OpportunityItemDetailList.Where(x => x.WSBinSize != null);
                return PartialView("_WeighStationCriteriaGrid");
            }
            else
            {
                ViewData["_OpportunityItemDetailList"] = _oppItem.ProStockLockerSizingCollection;
                return PartialView("_ProStockLockerCriteriaGrid");
            }
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult DeleteOpportunityItemDetail([ModelBinder(typeof(CMModelBinder))] OpportunityItemDetail viewmodel, string pageId, string Id, string filter)
        {
            // Removal and save both depend on the loaded item being valid; otherwise the grid is
            // redrawn from the unchanged item.
            if (_oppItem.IsValid)
            {
                _oppItem.OpportunityItemDetailList.Remove(viewmodel);
                _oppItem = _oppItem.Save();
            }
            if (filter == "WeighStation")
            {
                ViewData["_OpportunityItemDetailList"] = _oppItem.OpportunityItemDetailList.Where(x => x.WSBinSize != null);
                return PartialView("_WeighStationCriteriaGrid");
            }
            else
            {
                ViewData["_OpportunityItemDetailList"] = _oppItem.ProStockLockerSizingCollection;
                return PartialView("_ProStockLockerCriteriaGrid");
            }
        }

        public ActionResult SizingComplete(string pageid, string opportunityItemID, string sizingComplete, string controlName)
        {
            string errMsg = string.Empty;
            try
            {
                // A fresh copy goes into a local that hides the _oppItem field, so the grid's
                // shared item is not touched by this flag change.
                var _oppItem = OpportunityItem.Get(opportunityItemID);
                // controlName picks which flag to set; any other name saves the item without a
                // change.
                if (controlName == "chkPSSizingComplete")
                    _oppItem.PSSizingComplete = Convert.ToBoolean(sizingComplete);
                else if (controlName == "chkWSSizingComplete")
                    _oppItem.WSSizingComplete = Convert.ToBoolean(sizingComplete);
                _oppItem = _oppItem.Save();
            }
            catch (Exception ex)
            {
                // The exception message becomes the response error, and success is true only when
                // no message was set.
                errMsg = ex.Message;
            }
            return Json(new
            {
                success = errMsg.Length == 0,
                errMsg = errMsg.ToString()
            });
        }

        public ActionResult ApprovedChecked(string pageid, string Approved)
        {
            string errMsg = string.Empty;
            try
            {
                // Approved must be exactly "true"; any other value, such as "True" or null, clears
                // the approval instead.
                if (Approved != null && Approved == "true" && ActiveObject != null)
                {
                    // Approval is stored as 1, stamped with the current user's ID and the current
                    // local time.
                    ActiveObject.Approved = 1;
                    ActiveObject.ApprovedBy = ValviVik.CribMaster.Data.EMPLOYEE.GetCurrentUserId();
                    ActiveObject.ApprovedDate = DateTime.Now;
                }
                else
                {
                    ActiveObject.Approved = 0;
                    ActiveObject.ApprovedBy = null;
                    ActiveObject.ApprovedDate = null;
                }
                ActiveObject = ActiveObject.Save(); 
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            // The response field Approved carries the approver ID, not the flag, and ApprovedDate
            // becomes an empty string once the date is cleared.
            return Json(new
            {
                success = errMsg.Length == 0,
                Approved = ActiveObject.ApprovedBy,
                ApprovedDate = ActiveObject.ApprovedDate.ToString(),
                errMsg = errMsg.ToString(),
            });
        }

        public ActionResult Submit(string pageid, string overwriterepository)
        {
            var errMsg = new StringBuilder();
            string DupItemMessage = string.Empty;
            // The opportunity comes from the session, not from the request, so Submit works on
            // whichever opportunity the session holds.
            string opportunityId = PrireZa.Web.Base.Session.CMSession.Global["OpportunityID"].ToString();
            IList OppItems = OpportunityItem.GetEditableRootList("opportunityid ={0}", string.Empty, opportunityId);
            int cnt = 0;
            JavaScriptSerializer ser = new JavaScriptSerializer();
            // checkedItems is a JSON object keyed by item ID; below only the key is tested, so an
            // item sent with false is still submitted.
            Dictionary<string, bool> oppItemChecks = ser.Deserialize<Dictionary<string, bool>>(Request.Params["checkedItems"]);
            // Any casing of "true" turns overwriting on, for example "TRUE"; anything else, null
            // included, leaves it off.
            bool overWriteAll = string.Equals(overwriterepository, "true", StringComparison.OrdinalIgnoreCase);
            
            foreach (OpportunityItem oppItem in OppItems)
            {
                // An item with no customer item number but with both manufacturer name and part
                // number, or with a default issue type, is skipped even if checked. For example,
                // "" with "X" and "Y" is skipped, while an item with all four fields empty goes on
                // to the check below.
                if (string.IsNullOrEmpty(oppItem.CustomerItemNumber) && 
                    ((!string.IsNullOrEmpty(oppItem.ManufacturerName) && !string.IsNullOrEmpty(oppItem.MfrPartNumber)) 
                    || !string.IsNullOrEmpty(oppItem.DefaultIssueType)))
                {
                    // One message is kept however many items are skipped.
                    DupItemMessage = MultiLanguageHelper.Localize("DuplicateSalesItemSubmit");
                }
                else
                {
                    if (oppItemChecks.ContainsKey(oppItem.OpportunityItemID.ToString()))
                    {
                        // cnt is passed by reference and is returned as NoofOpportunityItems;
                        // nothing else in this method changes it.
                        PrireZa.Web.Base.Util.Utilities.CreatepSalesItemRecord(oppItem, ref cnt, overWriteAll);
                    }
                }

            }
            
            return Json(new
            {
                success = errMsg.Length == 0,
                NoofOpportunityItems = cnt,
                DupItemMessage = DupItemMessage,
                errMsg = errMsg.ToString()
            });
        }


        public ActionResult _AddRepositoryItems()
        {
            // Every repository sales item is loaded, unfiltered, as the model of the picker view.
            WORMapperBusinessListBase<pSalesItem> oppItemList = pSalesItem.GetAll();
            return this.PartialView("_AddRepositoryItems",oppItemList);
        }

        public JsonResult AddRepositoryItemsOk(string items)
        {
            var errMsg = string.Empty;
            int NoofRepositoryItemAdded = 0;
            // items is a comma-separated list of sales item IDs, e.g. "12,15" yields two new
            // opportunity items; entries are not trimmed, so surrounding spaces stay in the ID.
            var lstOpportunityItem = items.Split(',');
            foreach (var opp in lstOpportunityItem)
            {
                var newOppItemData = OpportunityItem.Create();
                var newSalesItemData = pSalesItem.Get(opp);
                newOppItemData.ManufacturerName = newSalesItemData.ManufacturerName;
                newOppItemData.MfrPartNumber = newSalesItemData.MfrPartNumber;
                newOppItemData.CustomerItemNumber = newSalesItemData.CustomerItemNumber;
                newOppItemData.ItemDescription = newSalesItemData.ItemDescription;
                newOppItemData.ItemHeight = newSalesItemData.ItemHeight;
                newOppItemData.ItemLength = newSalesItemData.ItemLength;
                newOppItemData.ItemWeight = newSalesItemData.ItemWeight;
                newOppItemData.ItemWidth = newSalesItemData.ItemWidth;
                newOppItemData.TBRiser = newSalesItemData.TBRiser;
                newOppItemData.TBFlipBar = newSalesItemData.TBFlipBar;
                newOppItemData.TBVerticalPartition = newSalesItemData.TBVerticalPartition;
                newOppItemData.PLLockerSize = newSalesItemData.PLLockerSize;
                newOppItemData.PLMaxLockerCapacity = newSalesItemData.PLMaxLockerCapacity;
                newOppItemData.PSBinSize = newSalesItemData.PSBinSize;
                newOppItemData.TBCoilSlot = newSalesItemData.TBCoilSlot;
                newOppItemData.TBCoilSize = newSalesItemData.TBCoilSize;
                newOppItemData.PSPieBin = newSalesItemData.PSPieBin;
                newOppItemData.SalesItemID = newSalesItemData.SalesItemID;
                newOppItemData.DefaultIssueType = newSalesItemData.DefaultIssueType;
                // Each new item starts with status 1 and belongs to the opportunity held in
                // ActiveObject.
                newOppItemData.SalesItemStatusNo = 1;
                newOppItemData.OpportunityID = this.ActiveObject.OpportunityID;
                // The detail list is emptied so that the new item holds only the repository
                // details copied next.
                newOppItemData.OpportunityItemDetailList.Clear();

                // Each repository detail becomes a new child row that keeps its SalesItemDetailID
                // along with its sizing fields.
                IList<SalesItemDetail> SalesItemDetailList = SalesItemDetail.GetReadOnlyList("SalesItemID = {0}", string.Empty, newSalesItemData.SalesItemID);
                foreach (var item in SalesItemDetailList)
                {
                    var childItem = OpportunityItemDetail.CreateChild();
                    childItem.PSLockerSize = item.PSLockerSize;
                    childItem.PSMaxLockerCapacity = item.PSMaxLockerCapacity;
                    childItem.PSBinSize = item.PSBinSize;
                    childItem.SalesItemDetailID = item.SalesItemDetailID;
                    childItem.TBCoilSize = item.TBCoilSize;
                    childItem.TBCoilSlot = item.TBCoilSlot;
                    childItem.WSBinSize = item.WSBinSize;
                    childItem.WSMaxBinCapacity = item.WSMaxBinCapacity;
                    newOppItemData.OpportunityItemDetailList.Add(childItem);
                }
                if (newOppItemData.IsValid)
                {
                    newOppItemData = newOppItemData.Save();
                }
                else
                {
                    // A failed item only sets the message, which a later failure overwrites, and
                    // the loop goes on.
                    errMsg = MultiLanguageHelper.Localize("UnabletocreateItem");
                }
                // The count rises for every ID, saved or not; three IDs with one invalid item
                // still report 3, together with success false.
                NoofRepositoryItemAdded++;
            }
            return Json(new { success = string.IsNullOrEmpty(errMsg), errMsg = errMsg, NoofRepositoryItemAdded = NoofRepositoryItemAdded });
        }

        public ActionResult _OpportunityDataDetailExportExcelPopUp()
        {
            // The view name comes from this action, with the active opportunity as its model.
            return PartialView(ActiveObject);
        }
    }
}
