/*
 * Renders _GridPage with the grid that GetObjectGrid builds for the bound job's pUser6 records and
 * ShowImportedRecords, while the job's SiteID reaches the view through ViewData["DefaultSiteID"].
 */
using System.Web;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.ImportManager.Data;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Util;
using PrireZa.Web.Base;

namespace CMWeb.Areas.DataManager.Controllers
{   
    public class User6Controller : ValidationBaseController<User6Controller, pUser6>
    {
        public ActionResult GridPage(Job viewmodel)
        {
            ViewData["DefaultSiteID"] = viewmodel.SiteID;
            return PartialView("_GridPage", GetObjectGrid("pUser6", viewmodel.JobID, ShowImportedRecords));
        }
    }
}
