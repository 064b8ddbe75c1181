#region

using System;
using System.Linq;
using System.Web.Mvc;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.Util.Helper;
using ValviVik.CribMaster.BOL.Util;
using CMWeb.Models;
using Csla;
using Csla.Validation;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

#endregion

namespace CMWeb.Controllers
{

    /// <summary>
    /// Properties view and JSON endpoints for LotNumber records, plus the item-scoped lot picker
    /// popup and its grid.
    /// </summary>
    public class LotNumberController : PropertyBasePageController<LotNumberController, LotNumber>
    {
        #region Properties Controls

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id)
        {
            // A null ObjectType skips the permission check entirely. A denied user gets an
            // exception, not a redirect.
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(UserID + " does not have access to view this page.");

            ActiveObject = GetObject(id);
            // refKey pre-fills the lot's item number, and only on a new record; an existing lot
            // never has LotItemNumber overwritten from the query string.
            if (ActiveObject.IsNew && !string.IsNullOrEmpty(Convert.ToString(Request["refKey"])))
                ActiveObject.LotItemNumber = Convert.ToString(Request["refKey"]);

            ViewData.Model = ActiveObject;

            return View();
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(LotNumber viewmodel)
        {
            // Runs before SaveAndReturn so whatever it reads into viewmodel is part of what gets
            // saved.
            GetCustomFieldsValues(viewmodel);

            return SaveAndReturn(viewmodel);
        }

        #endregion

        #region LotNumber Popup Methods

        /// <summary>
        /// Session-backed, so the same selector survives between the popup request and its grid
        /// callbacks.
        /// </summary>
        public LotNumberSelector Selector
        {
            get
            {
                // Built lazily from the request's ItemNumber; with nothing cached and no
                // ItemNumber in the request, the getter returns null.
                if (CMSession.Controller["LotNumberSelector"] == null)
                {
                    if (Request["ItemNumber"] != null)
                    {
                        CMSession.Controller["LotNumberSelector"] =LotNumberSelector.Create(Request["ItemNumber"]);
                    }
                }
                return CMSession.Controller["LotNumberSelector"] as LotNumberSelector;
            }

            set
            {
                CMSession.Controller["LotNumberSelector"] = value;
            }
        }

        public ActionResult _LotNumberPopup()
        {
            // A request naming an item drops the cached selector so the getter rebuilds it for
            // that item instead of reusing the previous item's list.
            if (Request["ItemNumber"] != null)
                Selector = null;
            ViewData["LotNumberSelector"] = Selector;
            //required because the controller is general for SerialNumber lots.
            if (Request["ScreenName"] != null)
                CMSession.Page["hiddenScreenName"] = Request["ScreenName"];
            return PartialView();
        }

        public ActionResult _LotNumberGrid()
        {
            // The inactive flag is stored on the session selector, so it persists for later grid
            // refreshes until the selector is replaced.
            if (!String.IsNullOrEmpty(Request["inactive"]) && Selector != null)
                Selector.IncludeInactive = Convert.ToBoolean(Request["inactive"]);
            // With no selector the view gets no model.
            if (Selector != null)
                ViewData.Model = Selector.GetLotNumberList();
            return PartialView();
        }

        #endregion

        #region AddLotNumber

        public JsonResult AddLotNumber(LotNumber viewmodel,string pageId,string LotInactive)
        {
            // Only the exact value "C" marks the lot inactive; any other value, including null,
            // leaves it active.
            viewmodel.LotInactive = LotInactive == "C";
            // An invalid lot is not saved; Save returns a new instance, so the result is
            // reassigned to report the stored LotNo.
            if (viewmodel.IsValid)
                viewmodel = viewmodel.Save();

            // Only Error-severity broken rules are sent back; warnings and information rules are
            // dropped from the response.
            return Json(new
            {
                success = viewmodel.IsValid,
                lotno = viewmodel.LotNo,
                lotnumber = viewmodel.LotNumberMember,
                brokenRules= viewmodel.BrokenRulesCollection.Where(q => q.Severity==RuleSeverity.Error )
            }
           );
        }

        #endregion

    }
}
