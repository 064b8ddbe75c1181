/*
 * Renders the grid of pUser1 records for the posted job through GetObjectGrid, passing
 * ShowImportedRecords, and puts the job's SiteID in ViewData under DefaultSiteID for the partial
 * view.
 */
using System.Web;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.ImportManager.Data;
using ValviVik.CribMaster.Data;
using PrireZa.Web.Base;

namespace CMWeb.Areas.DataManager.Controllers
{  
    public class User1Controller : ValidationBaseController<User1Controller, pUser1>
    {
        public ActionResult GridPage(Job viewmodel)
        {
            ViewData["DefaultSiteID"] = viewmodel.SiteID;
            // Use the easy import method to get the grid to work
            return PartialView("_GridPage", GetObjectGrid("pUser1", viewmodel.JobID, ShowImportedRecords));
        }
    }
}
