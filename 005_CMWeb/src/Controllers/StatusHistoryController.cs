/*
 * Shows and saves a serial status history record through the generic property-page controller. A
 * missing permission ends in an exception that names the user, and broken rules are added to
 * ModelState only when the record is invalid.
 */
using System;
using System.Web;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.BOL.Util;
using Csla;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL;
using Csla.WORMapper.Util;
using PrireZa.Web.Base.UI;

namespace CMWeb.Controllers
{
    public class StatusHistoryController : PropertyBasePageController<StatusHistoryController, SerialStatusHistory>, ICMModel
    {
        #region Views

        /// <summary>
        /// Action that return the properties of the selected
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id)
        {
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType)) throw new Exception(UserID + " does not have access to view this page.");

            this.ActiveObject = GetObject(id, true);
            this.ViewData.Model = ActiveObject;

            if (!ActiveObject.IsValid)
            {
                foreach (Csla.Validation.BrokenRule br in ActiveObject.BrokenRulesCollection)
                {
                    ModelState.AddModelError(br.Property, br.Description);
                }
            }
            ViewBag.Title = "SerialStatusHistory";

            return View();
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(SerialStatusHistory viewmodel, string Id)
        {
            GetCustomFieldsValues(viewmodel);
            // The save runs only when the record is valid and needs no confirmation. Otherwise the
            // posted object is returned and kept unsaved.
            if (viewmodel.IsValid && !IsConfirmNeeded(viewmodel))
            {
                viewmodel = viewmodel.Save();                
            }

            ActiveObject = viewmodel;
            return Json(new SaveJsonResult(viewmodel));
        }
   
        #endregion

    }
}
