namespace CMWeb.Controllers
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Web.Mvc;

    using PrireZa.Web.Base.UI.Controllers;
    using PrireZa.Web.Base.UI.Attributes;
    using ValviVik.CribMaster.Data;

    #endregion

    /// <summary>
    /// The employees (EMPLOYEE): the grid and the properties page of the registered screens, whose
    /// tabs (ViewManager.PropertiesTabs) show the employee's cost centers, history, access,
    /// transactions, craft codes, crib access and site access. A tab's list changes are kept with
    /// the employee until it is saved.
    /// </summary>
    [CheckPermission]
    [LicenseSecurity]
    public class EmployeeController : PropertyBasePageController<EmployeeController, ValviVik.CribMaster.Data.EMPLOYEE>
    {
        public ActionResult _CostCenters()
        {
            return PartialView(GetSelectedObject());
        }

        public ActionResult _Access()
        {
            return PartialView(GetSelectedObject());
        }

        public ActionResult _Transactions()
        {
            ViewData["Transactions"] = TRANS.GetList("Employee={0}", "Transdate desc", GetSelectedObject().Id);
            return PartialView(ActiveObject);
        }

        public ActionResult _CraftCodes()
        {
            ViewData["CraftCodes"] = CraftCode.GetList(string.Empty, "CraftCode");
            return PartialView(GetSelectedObject());
        }

        public ActionResult _CribAccess()
        {
            ViewData["Cribs"] = Crib.GetAllCachedCribs(true);
            return PartialView(GetSelectedObject());
        }

        public ActionResult _SiteAccess()
        {
            ViewData["Sites"] = SiteProfile.GetList(string.Empty, "SiteID");
            return PartialView(GetSelectedObject());
        }

        /// <summary>
        /// Saves the employee; a new password given (the page never shows the stored one) replaces it.
        /// </summary>
        [HttpPost, ValidateInput(false)]
        public JsonResult Save(ValviVik.CribMaster.Data.EMPLOYEE viewmodel, string newPassword)
        {
            if (!string.IsNullOrEmpty(newPassword))
                viewmodel.EmployeePassword = newPassword;
            return SaveAndReturn(viewmodel);
        }

        /// <summary>
        /// Adds the craft code to the employee, or (cmd "remove") takes it off.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateEmployeeCraft(string cmd, string craftCode)
        {
            EmployeeCraft craft = ActiveObject.EmployeeCraftList.FirstOrDefault(q => q.CraftCode == craftCode);
            if ("remove".Equals(cmd, StringComparison.OrdinalIgnoreCase))
            {
                if (craft != null)
                    craft.DeferredDelete = true;
            }
            else if (craft == null)
            {
                craft = Csla.WORMapper.WORMapperBusinessBase<EmployeeCraft>.CreateChild();
                ActiveObject.EmployeeCraftList.Add(craft);
                craft.EmployeeID = ActiveObject.Id;
                craft.CraftCode = craftCode;
            }
            else
                craft.DeferredDelete = false;
            return Json(new { success = true });
        }

        /// <summary>
        /// Sets the employee's access to the crib (EmployeeCribAccess), or (cmd "remove") leaves it to the site's.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateEmployeeCrib(string cmd, short crib, byte cribAccessOption)
        {
            EmployeeCrib empCrib = ActiveObject.EmployeeCribList.FirstOrDefault(q => q.Crib == crib);
            if ("remove".Equals(cmd, StringComparison.OrdinalIgnoreCase))
            {
                if (empCrib != null)
                    empCrib.DeferredDelete = true;
                return Json(new { success = true });
            }
            if (empCrib == null)
            {
                empCrib = Csla.WORMapper.WORMapperBusinessBase<EmployeeCrib>.CreateChild();
                ActiveObject.EmployeeCribList.Add(empCrib);
                empCrib.EmployeeID = ActiveObject.Id;
                empCrib.Crib = crib;
            }
            empCrib.DeferredDelete = false;
            empCrib.CribAccessOption = cribAccessOption;
            return Json(new { success = true });
        }

        /// <summary>
        /// Sets the employee's access to the site (EmployeeSite.ACCESS_*), or (cmd "remove") takes it off.
        /// </summary>
        [HttpPost]
        public JsonResult UpdateEmployeeSite(string cmd, string siteID, byte siteAccessOption)
        {
            EmployeeSite empSite = ActiveObject.EmployeeSiteList.FirstOrDefault(q => q.SiteID == siteID);
            if ("remove".Equals(cmd, StringComparison.OrdinalIgnoreCase))
            {
                if (empSite != null)
                    empSite.DeferredDelete = true;
                return Json(new { success = true });
            }
            if (empSite == null)
            {
                empSite = Csla.WORMapper.WORMapperBusinessBase<EmployeeSite>.CreateChild();
                ActiveObject.EmployeeSiteList.Add(empSite);
                empSite.EmployeeID = ActiveObject.Id;
                empSite.SiteID = siteID;
            }
            empSite.DeferredDelete = false;
            empSite.SiteAccessOption = siteAccessOption;
            return Json(new { success = true });
        }
    }
}
