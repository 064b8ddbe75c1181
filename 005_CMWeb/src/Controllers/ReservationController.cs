/*
 * Serves the reservation header page: it loads a reservation into ActiveObject, renders its
 * detail-line and status-history grids from that object, removes lines from it, saves posted edits
 * and turns the status filter buttons into a SQL where clause. Kits queued in
 * KitController.KitQtyList are added to the reservation one per call to KitSelectionOkay, and the
 * client sends back the returned KitIndex to get the next kit. ActiveObject links the actions, so
 * the grid and delete actions work on the reservation it currently holds. For an unsaved header,
 * the items grid stores a session key name that ReservationDetailController reads to find the
 * header.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

using Csla.WORMapper;

using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers.KitManager;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;

using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;

using DevExpress.Data.Filtering;
#endregion using

namespace CMWeb.Controllers
{
    public class ReservationController : PropertyBasePageController<ReservationController, Reservation>, ICMModel
    {
        #region Properties
        protected override Type ObjectType
        {
            get { return typeof(ValviVik.CribMaster.Data.Reservation); }
        }
        #endregion Properties

        #region Actions
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id, string param)
        {
            // The permission check runs before anything is loaded, so a user without view or edit
            // rights gets an exception rather than the record-not-found view.
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(UserID + " does not have access to view this page.");

            ActiveObject = GetObject(id, true);

            if (ActiveObject == null)
                return View("RecordNotFound");

            ViewData.Model = ActiveObject;

            if (!ActiveObject.IsValid)
            {
                // ModelState is cleared so only the object's current rules appear. Each broken
                // rule then adds two errors under the same property key, first its description and
                // then its severity name.
                ModelState.Clear();
                foreach (var brokenRule in ActiveObject.BrokenRulesCollection)
                {
                    ModelState.AddModelError(brokenRule.Property, brokenRule.Description);
                    ModelState.AddModelError(brokenRule.Property, brokenRule.Severity.ToString());
                }
            }

            // param names the tab the view should open on; without it ViewData has no SelectTab
            // entry.
            if (!string.IsNullOrEmpty(param))
                ViewData["SelectTab"] = param;

            return View();
        }

        public ActionResult _PropertiesReservationItemsGrid(string Id, string pageId, string refresh)
        {
            // When no object is held, Id loads one with the second GetObject argument false,
            // unlike the page actions, which pass true.
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
                ActiveObject = GetObject(Id, false);

            // A negative ReservationNo marks a header that is not yet saved. The key stored here,
            // "Reservation_obj_" plus the page id, is what ReservationDetailController reads from
            // ResvActiveObjKey when it opens a line of this header.
            if (ActiveObject.ReservationNo < 0)
                CMSession.Global["ResvActiveObjKey"] = string.Concat("Reservation_obj_", CMSession.GetPageId());

            // Only saved headers are cleared; an unsaved header's lines exist only in its
            // in-memory list.
            if (!string.IsNullOrEmpty(refresh) && ActiveObject.ReservationNo > 0)
                ActiveObject.ClearChildProperty("ReservationDetailList");

            return PartialView(ActiveObject != null ? ActiveObject.ReservationDetailList : null);
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult DeleteReservationItemsGrid(string Id)
        {
            string errorMsg = string.Empty;
            try
            {
                // The line is removed from the in-memory list only and nothing is saved here. An
                // Id not found in the list leaves the list unchanged.
                Reservation objRes = ActiveObject;
                var objResDetail = objRes.ReservationDetailList.FindKey(Id);
                if (objResDetail != null)
                    objRes.ReservationDetailList.Remove(objResDetail);
            }
            catch (Exception ex)
            {
                // Any failure is returned as Error; an empty Error tells the client the delete
                // succeeded.
                errorMsg = ex.Message;
            }

            return Json(new { Error = errorMsg });
        }

        /// <summary>
        /// Filtering is returned only through fixedCriteria; the CriteriaOperator returned is
        /// always null.
        /// </summary>
        public override CriteriaOperator GetCriteria(out string fixedCriteria)
        {
            string fixedCrit = string.Empty;
            CriteriaOperator userCriteria = null;

            fixedCriteria = "";
            // Flags come from the filterButtons request value and fall back to the flags cached
            // under Reservation/ViewFlags, which are written at the end of this method.
            string viewFlags = (Request.Params["filterButtons"] == null) ? string.Empty : Request.Params["filterButtons"].ToString();
            if (string.IsNullOrEmpty(viewFlags))
                viewFlags = LocalSettingsCache.Get("Reservation", "ViewFlags", string.Empty);

            if (!string.IsNullOrEmpty(viewFlags))
            {
                var statuses = new System.Collections.ArrayList();
                // viewFlags holds six comma-separated name:value pairs. Only position counts: the
                // text before each colon is ignored, and pieces 0 to 5 are open, to fill,
                // partially filled, filled, backordered and closed. A value is true only when it
                // equals True ignoring case. Fewer than six pieces, or a piece with no colon,
                // throws IndexOutOfRangeException.
                string[] viewFlagPieces = viewFlags.Split(',');
                bool open = bool.TrueString.Equals(viewFlagPieces[0].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool toFill = bool.TrueString.Equals(viewFlagPieces[1].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool partiallyFilled = bool.TrueString.Equals(viewFlagPieces[2].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool filled = bool.TrueString.Equals(viewFlagPieces[3].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool backordered = bool.TrueString.Equals(viewFlagPieces[4].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool closed = bool.TrueString.Equals(viewFlagPieces[5].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);


                // Each chosen flag adds its status code, 0 to 5 in the order above. Example:
                // Open:true,ToFill:false,PartiallyFilled:true,Filled:false,Backordered:false,Closed:false
                // gives statuses 0 and 2, so the criterion is ReservationStatus In (0, 2).
                if (open)
                    statuses.Add(0);
                if (toFill)
                    statuses.Add(1);
                if (partiallyFilled)
                    statuses.Add(2);
                if (filled)
                    statuses.Add(3);
                if (backordered)
                    statuses.Add(4);
                if (closed)
                    statuses.Add(5);

                CriteriaOperator statusCriteria = null;
                // With no flag set, no status criterion is built and fixedCriteria stays empty;
                // isClearFilter in the request is then passed to the view as IsClearFilter.
                if (statuses.Count > 0)
                    statusCriteria = new InOperator("ReservationStatus", statuses);
                else if (Request.Params["isClearFilter"] != null)
                    ViewData["IsClearFilter"] = true;

                // When either part is missing, or fixedCrit is a NOT clause, the parts are
                // appended with AND one by one; otherwise the status clause and fixedCrit are
                // joined with OR inside one parenthesised clause.
                if (string.IsNullOrEmpty(fixedCrit) || fixedCrit.StartsWith("NOT") || ReferenceEquals(statusCriteria, null))
                {
                    if (!ReferenceEquals(statusCriteria, null))
                        SQLHelper.AppendWhereSQL(ref fixedCriteria, "AND", SQLHelper.GetWhereClause(statusCriteria));

                    if (!string.IsNullOrEmpty(fixedCrit))
                        SQLHelper.AppendWhereSQL(ref fixedCriteria, "AND", fixedCrit);
                } else
                {
                    SQLHelper.AppendWhereSQL(ref fixedCriteria, "AND",
                                                                "({0} OR {1})", SQLHelper.GetWhereClause(statusCriteria), fixedCrit);
                }

                // last ditch effort to set fixedCriteria
                if (string.IsNullOrEmpty(fixedCriteria))
                    fixedCriteria = fixedCrit;

                // The flags are cached so a later request without filterButtons reuses the same
                // filter.
                LocalSettingsCache.Write("Reservation", "ViewFlags", viewFlags);
            }

            return userCriteria;
        }

        public override ActionResult _PropertiesCallback(string Id, string ActiveTab, Reservation model)
        {
            // Id and ActiveTab go into TempData so they are still there on the next request; the
            // posted model becomes ActiveObject for the grid and JSON actions that follow.
            TempData["Id"] = Id;
            TempData["ActiveTab"] = ActiveTab;
            ActiveObject = model;
            return PartialView(model);
        }
        #endregion Actions

        #region Sub-Tab Actions
        /// <summary>
        /// Runs the same steps as Properties but renders the ReservationDetail view.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult ReservationDetail(string id, string param)
        {
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(UserID + " does not have access to view this page.");

            ActiveObject = GetObject(id, true);

            if (ActiveObject == null)
                return View("RecordNotFound");

            ViewData.Model = ActiveObject;

            if (!ActiveObject.IsValid)
            {
                ModelState.Clear();
                foreach (var brokenRule in ActiveObject.BrokenRulesCollection)
                {
                    ModelState.AddModelError(brokenRule.Property, brokenRule.Description);
                    ModelState.AddModelError(brokenRule.Property, brokenRule.Severity.ToString());
                }
            }

            if (!string.IsNullOrEmpty(param))
                ViewData["SelectTab"] = param;

            return View();
        }

        public ActionResult _PropertiesStatusHistoryGrid()
        {
            // Falls back to the selected object when no reservation is held.
            if (ActiveObject == null)
                ActiveObject = GetSelectedObject();

            return PartialView(ActiveObject.ReservationHistoryList);
        }
        #endregion Sub-Tab Actions

        #region JSON Actions
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(Reservation viewmodel)
        {
            // GetCustomFieldsValues is run on the posted model before SaveAndReturn, so its work
            // is in place for the save.
            GetCustomFieldsValues(viewmodel);
            return SaveAndReturn(viewmodel, null);
        }

        public JsonResult KitSelectionOkay(string status, string issueIncomplete, string index)
        {
            string errorStatus = string.Empty;
            // index is converted before the try block, so text that is not a number throws instead
            // of coming back as Error; a null index gives 0.
            int kitIndex = Convert.ToInt32(index);
            bool empty = false;
            string kitNumber = string.Empty;

            try
            {
                // KitQtyList pairs a kit number (Key) with a quantity (Value), and kitIndex picks
                // the kit handled by this call. An index at or past the end processes nothing and
                // ends the run.
                if (KitController.KitQtyList.Count > kitIndex)
                {
                    var kitData = KitController.KitQtyList.ElementAt(kitIndex);
                    kitNumber = kitData.Key;
                    var criteria = new KitBOM.Criteria(kitNumber, "", kitData.Value);
                    KitBOM bom = KitBOM.Get(criteria);
                   
                    // locate bins for the components
                    bom = bom.LocateBins();

                    // reality check: if we stopped the modal due to shortages, be sure all components have
                    // available bin(s) found, and if not, prompt the user
                    if (string.IsNullOrEmpty(status) && issueIncomplete == "false")
                    {
                        // issueIncomplete is compared with lowercase false exactly, unlike
                        // AddKitItems, which reads its own request value and ignores case.
                        string missingBins = string.Empty;
                        foreach (var component in bom.Components)
                        {
                            if (component.BinQuantities.Count == 0)
                            {
                                if (!string.IsNullOrEmpty(missingBins))
                                    missingBins += ", ";

                                // Item numbers of components with no bin are joined with a comma
                                // and a space, for example A1, B2.
                                missingBins += component.ItemNumber;
                            }
                        }

                        // The same KitIndex is returned so the client can offer this kit again
                        // after prompting the user.
                        if (!string.IsNullOrEmpty(missingBins))
                            return Json(new { MissingBins = true, BinMsg = string.Format(MultiLanguageHelper.Localize("Nobinfoundforitem_0_incurrentcrib_area"), missingBins), KitIndex = kitIndex });
                    }

                    // add items
                    AddKitItems(bom);

                    // AddKitItems sets ShowShortagesPopup when shortages stop the kit. The index
                    // is then not advanced, so the same kit comes back; otherwise it moves on to
                    // the next kit.
                    if (ViewData["ShowShortagesPopup"] != null)
                    {
                        return Json(new { NextKit = false, Shortages = true, KitIndex = kitIndex });
                    } else
                    {
                        kitIndex++;
                    }
                }

                // empty becomes true once kitIndex reaches the list count. Example: with three
                // kits, index 2 processed without shortage becomes 3, so empty is true.
                empty = (KitController.KitQtyList.Count > kitIndex) ? false : true;
            } catch (Exception ex)
            {
                errorStatus = ex.Message;
            }

            bool done = (string.IsNullOrEmpty(errorStatus) && empty) ? true : false;

            // The queue is cleared only when there was no error and no kits remain; after an error
            // it is kept, so the call can be repeated.
            if (done)
                KitController.KitQtyList = null;

            return Json(new {   Done = done, Error = errorStatus, KitIndex = kitIndex, KitNumber = kitNumber, SelectedUser = ContextHelper.UserID });
        }
        #endregion JSON Actions

        #region Helpers
        private void AddKitItems(KitBOM bom)
        {
            List<KitEssence> components = new List<KitEssence>(bom.Components);
            components.Sort(new KitEssence.KitNumberSorter());
            // issueIncomplete is read from the request, not from the KitSelectionOkay argument,
            // and matches True in any case.
            bool issueIncomplete = bool.TrueString.Equals(Request.Params["issueIncomplete"], StringComparison.CurrentCultureIgnoreCase);

            // Shortages are stored on KitController.KitShortage on every call. Unless
            // issueIncomplete is set, any shortage stops the kit: the popup flag is set and no
            // items are added. With issueIncomplete, items are added despite shortages.
            KitController.KitShortage = bom.ComputeShortages();
            if (!issueIncomplete && KitController.KitShortage.Count > 0)
            {
                ViewData["ShowShortagesPopup"] = true;
            } else
            {
                bom.AddKitItemsToReservation(ActiveObject, issueIncomplete);
            }
        }
        #endregion Helpers
    }
}
