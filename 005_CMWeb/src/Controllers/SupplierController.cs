/*
 * Shows and saves supplier (VENDOR) records through the generic property-page controller.
 * Properties checks permission, loads the record and can preselect a tab, Save persists the posted
 * model, and a partial renders the selected supplier's history grid.
 */
using System;
using System.Web.Mvc;
using System.Web.Mvc.Ajax;
using System.Web;

using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base;
using ValviVik.CribMaster.BOL;
using PrireZa.Web.Base.Session;
using Csla;

using DevExpress.Data.Filtering;
using DevExpress.Data;
using DevExpress.Web.Mvc;
using DevExpress.XtraPivotGrid;

using Csla.WORMapper.Util;
using PrireZa.Web.Base.UI.Attributes;

namespace CMWeb.Controllers
{
    [HandleError]
    public class SupplierController : PropertyBasePageController<SupplierController, VENDOR>, ICMModel
    {

        protected override Type ObjectType
        {
            get
            {
                return typeof(VENDOR);
            }
        }

        #region Views

        /// <summary>
        /// Action that return the properties of the selected
        /// </summary>
        [CheckPermissionAttribute]
        [LicenseSecurity]
        public ActionResult Properties(string id, string param)
        {

            // Without view or edit permission, a plain exception names the user.
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType)) throw new Exception(UserID + " does not have access to view this page.");

            this.ActiveObject = GetObject(id, true);
            this.ViewData.Model = ActiveObject;

            //** selecting the tab
            if (!string.IsNullOrEmpty(param))
                ViewData["SelectTab"] = param;

            return View();
        }
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(VENDOR viewmodel)
        {
            GetCustomFieldsValues(viewmodel);
            SaveModel(viewmodel);
            
            // Tells the client whether VendorInactive changed on the posted model, checked after
            // SaveModel.
            return Json(new SaveJsonResult(viewmodel) { IsActiveRecordDirty = viewmodel.IsDirtyProperty("VendorInactive") });
        }

        #endregion
        #region Partial Views


        /// <summary>
        /// Action that return the procurementhistory of the selected
        /// </summary>
        public ActionResult _HistoryGrid(string id)
        {
            // The record comes from GetSelectedObject rather than from id, and the whole object
            // becomes the partial's model.
            this.ActiveObject = GetSelectedObject();
                
            return PartialView(this.ActiveObject);
        }
        #endregion

     

    }
}
