namespace CMWeb.Controllers
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Web.Mvc;

    using PrireZa.Web.Base.Managers;
    using PrireZa.Web.Base.UI.Controllers;
    using PrireZa.Web.Base.UI.Attributes;
    using ValviVik.CribMaster.Data;
    using ValviVik.CribMaster.Localization;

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
        /// A delete goes ahead only where the Delete view's Okay is enabled: no required reference
        /// to the employee, and not the user's own record.
        /// </summary>
        [HttpPost]
        public override ActionResult _Properties(string cmd, string Id)
        {
            if ("delete".Equals(cmd, StringComparison.OrdinalIgnoreCase)
                && !ViewManager.Global.GetCommands("Delete").First(c => c.CommandName == "Okay").IsEnabled(this, GetObject(Id, false), null))
                return Json(new { success = false, responseText = MultiLanguageHelper.Localize("AuthorizationDenied") });
            return base._Properties(cmd, Id);
        }

        /// <summary>
        /// The employee's cost centers and the cost centers cross-referenced to it (kept on their pages).
        /// </summary>
        public ActionResult tabCostCenters()
        {
            ViewData["XRefs"] = UserXRef.GetList("FromID={0} and FromIDType={1}", "ToIDType, ToID", GetSelectedObject().Id, (byte)ValviVik.CribMaster.Data.Util.UserTableInfo.XREF_FromIDTYPE.Employees);
            return PartialView(ActiveObject);
        }

        public ActionResult tabHistory(string Id)
        {
            GetSelectedObject();
            return _AuditHistory(Id);
        }

        public ActionResult tabAccess()
        {
            return PartialView(GetSelectedObject());
        }

        public ActionResult tabTransactions()
        {
            ViewData["Transactions"] = TRANS.GetList("Employee={0}", "Transdate desc", GetSelectedObject().Id);
            return PartialView(ActiveObject);
        }

        public ActionResult tabCraftCodes()
        {
            ViewData["CraftCodes"] = CraftCode.GetList(string.Empty, "CraftCode");
            return PartialView("tabCraftCodes", GetSelectedObject());
        }

        /// <summary>
        /// Adds the craft code to the employee, or (cmd "remove") takes it off; kept with the
        /// employee until it is saved.
        /// </summary>
        [HttpPost]
        public ActionResult tabCraftCodes(string cmd, string craftCode)
        {
            bool remove = "remove".Equals(cmd, StringComparison.OrdinalIgnoreCase);
            EmployeeCraft craft = ActiveObject.EmployeeCraftList.FirstOrDefault(q => q.CraftCode == craftCode);
            if (craft == null && !remove)
            {
                craft = Csla.WORMapper.WORMapperBusinessBase<EmployeeCraft>.CreateChild();
                craft.EmployeeID = ActiveObject.Id;
                craft.CraftCode = craftCode;
                ActiveObject.EmployeeCraftList.Add(craft);
            }
            if (craft != null)
                craft.DeferredDelete = remove;
            return tabCraftCodes();
        }

        public ActionResult tabCribAccess()
        {
            ViewData["Cribs"] = Crib.GetAllCachedCribs(true);
            return PartialView("tabCribAccess", GetSelectedObject());
        }

        /// <summary>
        /// Sets the employee's access to the crib (EmployeeCribAccess), or (cmd "remove") leaves it
        /// to the site's; kept with the employee until it is saved.
        /// </summary>
        [HttpPost]
        public ActionResult tabCribAccess(string cmd, short crib, byte cribAccessOption)
        {
            bool remove = "remove".Equals(cmd, StringComparison.OrdinalIgnoreCase);
            EmployeeCrib empCrib = ActiveObject.EmployeeCribList.FirstOrDefault(q => q.Crib == crib);
            if (empCrib == null && !remove)
            {
                empCrib = Csla.WORMapper.WORMapperBusinessBase<EmployeeCrib>.CreateChild();
                empCrib.EmployeeID = ActiveObject.Id;
                empCrib.Crib = crib;
                ActiveObject.EmployeeCribList.Add(empCrib);
            }
            if (empCrib != null)
            {
                empCrib.CribAccessOption = cribAccessOption;
                empCrib.DeferredDelete = remove;
            }
            return tabCribAccess();
        }

        public ActionResult tabSiteAccess()
        {
            ViewData["Sites"] = SiteProfile.GetList(string.Empty, "SiteID");
            return PartialView("tabSiteAccess", GetSelectedObject());
        }

        /// <summary>
        /// Sets the employee's access to the site (EmployeeSite.ACCESS_*), or (cmd "remove") takes
        /// it off; kept with the employee until it is saved.
        /// </summary>
        [HttpPost]
        public ActionResult tabSiteAccess(string cmd, string siteID, byte siteAccessOption)
        {
            bool remove = "remove".Equals(cmd, StringComparison.OrdinalIgnoreCase);
            EmployeeSite empSite = ActiveObject.EmployeeSiteList.FirstOrDefault(q => q.SiteID == siteID);
            if (empSite == null && !remove)
            {
                empSite = Csla.WORMapper.WORMapperBusinessBase<EmployeeSite>.CreateChild();
                empSite.EmployeeID = ActiveObject.Id;
                empSite.SiteID = siteID;
                ActiveObject.EmployeeSiteList.Add(empSite);
            }
            if (empSite != null)
            {
                empSite.SiteAccessOption = siteAccessOption;
                empSite.DeferredDelete = remove;
            }
            return tabSiteAccess();
        }
    }
}
