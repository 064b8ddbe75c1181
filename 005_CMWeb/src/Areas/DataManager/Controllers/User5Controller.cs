/*
 * GetObjectGrid builds the pUser5 grid from the job's JobID and ShowImportedRecords, and
 * DefaultSiteID in ViewData carries the job's SiteID to the _GridPage partial.
 */
using System.Web;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.ImportManager.Data;
using ValviVik.CribMaster.Data;
using PrireZa.Web.Base;

namespace CMWeb.Areas.DataManager.Controllers
{    
    public class User5Controller : ValidationBaseController<User5Controller, pUser5>
    {
        public ActionResult GridPage(Job viewmodel)
        {
            ViewData["DefaultSiteID"] = viewmodel.SiteID;
            return PartialView("_GridPage", GetObjectGrid("pUser5", viewmodel.JobID, ShowImportedRecords));
        }
    }
}
