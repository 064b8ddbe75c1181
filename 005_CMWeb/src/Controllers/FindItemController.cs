namespace CMWeb.Controllers
{
    #region Using Directives

    using System.Collections;
    using System.Web.Mvc;

    using Csla.WORMapper;
    using PrireZa.Web.Base.UI.Controllers;
    using PrireZa.Web.Base.UI.Attributes;
    using ValviVik.CribMaster.BOL.Managers;
    using ValviVik.CribMaster.Data;

    #endregion

    /// <summary>
    /// Locate Item: where an item is, its bins (with their quantities) in the cribs the user may
    /// see; opened from the menu or by a row's ShowItemLocation (/FindItem/FindItem/{ItemNumber}).
    /// Print gives that list.
    /// </summary>
    public class FindItemController : BaseController
    {
        /// <summary>
        /// The screen of the item's bins; print (the tool bar's Print) gives the list alone.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult FindItem(string id, bool print = false)
        {
            ViewData["ItemNumber"] = id;
            if (print)
                return PartialView("_ItemBins", GetItemBins(id));
            return View(GetItemBins(id));
        }

        private static IList GetItemBins(string itemNumber)
        {
            if (string.IsNullOrEmpty(itemNumber))
                return new ArrayList();
            return SiteFilterManager.GetList(typeof(STATION), new SQLFilterBuilder("Item = {0}", itemNumber), "Crib, CribBin");
        }
    }
}
