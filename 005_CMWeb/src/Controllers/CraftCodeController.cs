/*
 * Provides the property page and save endpoint for CraftCode objects on top of a generic
 * property-page controller. ObjectType feeds the permission check in Properties. Properties loads
 * the object through GetObject and turns its broken validation rules into ModelState errors, while
 * Save hands the posted object to SaveAndReturn. GetSiteID supplies the selected site from
 * ContextHelper.
 */
using System.Web.Mvc;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;

using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

using ValviVik.CribMaster.BOL;
using Csla.WORMapper;
using System;


namespace CMWeb.Controllers
{
    public class CraftCodeController : PropertyBasePageController<CraftCodeController, CraftCode>, ICMModel, ISiteIDContext
    {
        protected override System.Type ObjectType
        {
            get
            {
                return typeof (CraftCode);
            }
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id, string param)
        {
            // When ObjectType is set, a user without view or edit permission gets an exception
            // instead of the page.
            if (ObjectType != null && !(HasViewOrEditPermission(ObjectType)))
                throw new System.Exception(UserID + " does not have access to view this page.");

            ActiveObject = GetObject(id, true);
            ViewData.Model = ActiveObject;
            
            if (!ActiveObject.IsValid)
            {
                ModelState.Clear();

                // Each broken rule adds two errors under the same property: first its description,
                // then its severity as text.
                foreach (var r in ActiveObject.BrokenRulesCollection)
                {
                    ModelState.AddModelError(r.Property, r.Description);
                    ModelState.AddModelError(r.Property, r.Severity.ToString());
                }
            }

            // A non-empty param is passed to the view as the tab to select.
            if (!string.IsNullOrEmpty(param))
                ViewData["SelectTab"] = param;

            return View();
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(CraftCode viewmodel)
        {
            return SaveAndReturn(viewmodel, null);
        }

        public string GetSiteID()
        {
            return ContextHelper.SelectedSiteID;
        }
    }
}
