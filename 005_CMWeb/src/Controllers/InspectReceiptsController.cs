/*
 * Serves a purchase order properties page. The GET action checks view or edit permission, loads
 * the order by id into ActiveObject and renders it. The POST action saves a valid posted order and
 * re-renders. The partial action reads the order number from ActiveObject, which the Properties
 * actions set, reloads that order and renders its detail lines.
 */
using System;
using System.Web;
using System.Web.Mvc;

using ValviVik.CribMaster.Data;

using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.UI.Attributes;


namespace CMWeb.Controllers
{
    public class InspectReceiptsController : PropertyBasePageController<InspectReceiptsController, PO>
    {
        protected override Type ObjectType
        {
            get
            {
                return typeof(ValviVik.CribMaster.Data.PO);
            }
        }
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id)
        {
            // The permission check runs before any load, so a user without view or edit rights
            // gets an exception instead of the order.
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(UserID + " does not have access to view this page.");

            ActiveObject = GetObject(id, true);
            ViewData.Model = ActiveObject;
            return View();
        }

        [HttpPost]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(FormCollection form, PO viewmodel)
        {
            if (ModelState.IsValid)
            {
                // Save returns the stored object, which replaces the posted one so that both the
                // view and ActiveObject show it.
                viewmodel = viewmodel.Save();

                ActiveObject = viewmodel;

                return View(viewmodel);
            }
            else
                return View(viewmodel);
        }

        public ActionResult _POInspectReceiptsList()
        {
            // The lines of the order the page shows.
            int pOHistoryId = ActiveObject.PONumber;
            if (!string.IsNullOrEmpty(pOHistoryId.ToString()))
            {
                ViewBag.ParentModel = GetObject(pOHistoryId, false);
            }
            ActiveObject = ViewBag.ParentModel;
            // The reloaded order's detail lines become the model of the partial view.
            return PartialView(ActiveObject.PODetailList);
        }
    }
}
