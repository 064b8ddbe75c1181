/*
 * Shows the _GridPage partial with the job's pUser2 records from GetObjectGrid, using
 * ShowImportedRecords, and exposes the job's SiteID to the view as DefaultSiteID.
 */
using System.Web;
using System.Web.Mvc;
using PrireZa.ImportManager.Data;
using PrireZa.Web.Base.UI.Controllers;
using ValviVik.CribMaster.Data;
using PrireZa.Web.Base;

namespace CMWeb.Areas.DataManager.Controllers
{
    public class User2Controller : ValidationBaseController<User2Controller, pUser2>
    {
        public ActionResult GridPage(Job viewmodel)
        {
            ViewData["DefaultSiteID"] = viewmodel.SiteID;
            return PartialView("_GridPage", GetObjectGrid("pUser2", viewmodel.JobID, ShowImportedRecords));
        }
    }
}
