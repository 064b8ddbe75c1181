/*
 * Edits one line of a reservation. Properties finds the header by ReservationNo, or through the
 * session key that ReservationController stores for an unsaved header, and then either adds a new
 * line to it or picks an existing one. The item-number and crib-bin actions change the held line
 * and report its validity and broken rules; the item change also keeps the page-session
 * CriBin_ItemNumberFilter in step. Save adds a new line to its saved header and saves that header,
 * while existing lines are saved directly.
 */
#region using
using System;
using System.Linq;
using System.Web.Mvc;

using Csla.WORMapper;

using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Localization;

using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
#endregion using

namespace CMWeb.Controllers
{
    public class ReservationDetailController : PropertyBasePageController<ReservationDetailController, ReservationDetail>, ICMModel
    {
        #region Actions
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id, string ReservationNo)
        {
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(UserID + " does not have access to view this page.");

            Reservation Reservation;

            if (!string.IsNullOrEmpty(ReservationNo))
            {
                // A ReservationNo means a new line. The header is loaded by number, or taken from
                // the session entry named by ResvActiveObjKey when the load finds nothing, and the
                // new line is created in its detail list.
                Reservation = WORMapperBusinessBase<Reservation>.Get(ReservationNo);

                if (Reservation == null)
                    Reservation = CMSession.Global[CMSession.Global["ResvActiveObjKey"].ToString()] as Reservation;

                if (Reservation != null)
                    ActiveObject = Reservation.ReservationDetailList.AddNew();
            } else
            {
                // A positive id loads a saved line. Otherwise the line is looked up in the
                // header's in-memory list, where unsaved lines are held. Convert.ToInt32 throws on
                // text that is not a number or that is beyond the int range.
                if (Convert.ToInt32(id) > 0)
                    ActiveObject = GetObject(id, true);
                else
                {
                    Reservation = WORMapperBusinessBase<Reservation>.Get(ReservationNo);
                    if (Reservation == null)
                        Reservation = CMSession.Global[CMSession.Global["ResvActiveObjKey"].ToString()] as Reservation;
                    if (Reservation != null)
                        ActiveObject = (from x in Reservation.ReservationDetailList where x.ReservationDetailNo == Convert.ToInt32(id) select x).FirstOrDefault();
                }
            }

            if (ActiveObject == null)
                return View("RecordNotFound");

            ViewData.Model = ActiveObject;

            // Single quotes in the item number are doubled so the value stays one quoted literal:
            // O'Ring gives ItemNumber='O''Ring'. A null item number gives ItemNumber=''.
            CMSession.Page["CriBin_ItemNumberFilter"] = string.Format("ItemNumber='{0}'", (ActiveObject.ReservationItemNumber ?? string.Empty).Replace("'", "''"));

            // Unlike the header page, only descriptions are added and ModelState is not cleared
            // first.
            if (!ActiveObject.IsValid)
                foreach (var brokenRule in ActiveObject.BrokenRulesCollection)
                    ModelState.AddModelError(brokenRule.Property, brokenRule.Description);

            return View();
        }
        #endregion Actions

        #region JSON Actions
        public JsonResult ItemNumberChanged(string itemNumber, string cribBin)
        {
            string errorMsg = null;
            // Stations matching both the item and the crib bin are read before the try, so a
            // failure here is not caught; any match turns on displayRFIDOptions.
            WORMapperBusinessListBase<STATION> stationItemList = ValviVik.CribMaster.Data.STATION.GetList("Item = {0} AND CribBin = {1}", "", itemNumber, cribBin);
            try
            {
                if (ActiveObject == null) ActiveObject = GetSelectedObject();
                // A null or empty itemNumber is stored as an empty string. The filter follows the
                // new item only while the line stays valid, so an invalid item leaves the last
                // filter in place.
                ActiveObject.ReservationItemNumber = !string.IsNullOrEmpty(itemNumber) ? itemNumber : "";

                if (ActiveObject.IsValid)
                    CMSession.Page["CriBin_ItemNumberFilter"] = string.Format("ItemNumber='{0}'", (itemNumber ?? string.Empty).Replace("'", "''"));
            } catch (Exception ex)
            {
                errorMsg = ex.Message;
            }

            // OK needs both no exception and a valid line; broken rules are sent either way.
            return Json(new { OK = string.IsNullOrEmpty(errorMsg) && ActiveObject.IsValid, ActionErrMsg = errorMsg, BrokenRules = ActiveObject.BrokenRulesCollection, displayRFIDOptions = stationItemList.Count > 0 });
        }

        public JsonResult CribBinChanged(string itemNumber, string cribBin)
        {
            string errorMsg = null;
            try
            {
                if (ActiveObject == null) ActiveObject = GetSelectedObject();
                // Only the crib bin changes; itemNumber is not used, and the session filter is
                // left as it is.
                ActiveObject.ReservationCribBin = cribBin;
            } catch (Exception ex)
            {
                errorMsg = ex.Message;
            }
            return Json(new { OK = string.IsNullOrEmpty(errorMsg) && ActiveObject.IsValid, ActionErrMsg = errorMsg, BrokenRules = ActiveObject.BrokenRulesCollection });
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(ReservationDetail viewmodel)
        {
            if (viewmodel.IsNew)
            {
                // A new line is saved through its header. Only when the line is valid, needs no
                // confirmation and belongs to a saved header (ReservationNo > 0) is it added to
                // that header and the header saved; otherwise nothing is written here.
                if (viewmodel.IsValid && !IsConfirmNeeded(viewmodel))
                {
                    if (viewmodel.ReservationNo > 0)
                    {
                        Reservation objResHdr = Reservation.Get(viewmodel.ReservationNo);
                        objResHdr.ReservationDetailList.Add(viewmodel);
                        objResHdr = objResHdr.Save();
                    }
                }
            } else
                SaveModel(viewmodel, null);

            // The result is always built from the posted viewmodel, also when nothing was saved.
            return Json(new SaveJsonResult(viewmodel));
        }
        #endregion JSON Actions
    }
}
