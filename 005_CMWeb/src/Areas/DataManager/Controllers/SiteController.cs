using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PrireZa.ImportManager.Data;
using PrireZa.Web.Base.UI.Controllers;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using PrireZa.Web.Base;

namespace CMWeb.Areas.DataManager.Controllers
{
    /// <summary>
    /// Picks the site, and then the job, that the user works in.
    /// </summary>
    public class SiteController : BaseController
    {
        #region Actions

        /// <summary>
        /// Lists the sites that this user is associated with
        /// </summary>
        [Authorize]
        public ActionResult Sites()
        {
            // Opening the site list clears any job chosen earlier.
            Session["JobID"] = null;
            System.Collections.IList siteProfiles = GetSites(UserID);

            // If this user is associated with more than one site, show the Sites page
            if (siteProfiles.Count > 1)
                return View(siteProfiles);
            // else redirect them to the Home page
            else
            {
                IList<ValviVik.CribMaster.Data.SiteProfile> siteList = siteProfiles as IList<ValviVik.CribMaster.Data.SiteProfile>;
                // A user with no site cannot continue, and this throws.
                if (siteList.Count == 0)
                    throw new InvalidOperationException("This user does not belong to ANY Site, contact your administrator and have them assign a valid SiteID");

                // With exactly one site, that site is chosen without asking and stored for later
                // requests.
                Session["SiteId"] = siteList[0].SiteID;
                return RedirectToAction("Index", "Home", new { area = "", SiteID = siteList[0].SiteID });
            }
        }


        public ActionResult SiteGrid()
        {
            return PartialView(GetSites(UserID));
        }

        /// <summary>
        /// Shows a list of jobs for the selected site and UserID
        /// </summary>
        public ActionResult MasterDetailJobs(string SiteID)
        {
            ViewData["SiteID"] = SiteID;

            // The placeholders take UserID and SiteID, so only this employee's jobs at the chosen
            // site are listed.
            System.Collections.IList Jobs = Job.GetList("EMPLOYEEID={0} and SITEID={1}", string.Empty, UserID, SiteID);

            return PartialView(Jobs);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Calls GetSiteProfileList via the EMPLOYEE class
        /// </summary>
        private System.Collections.IList GetSites(string UserID)
        {
            // The sites come from the employee's own site profile list.
            ValviVik.CribMaster.Data.EMPLOYEE model = ValviVik.CribMaster.Data.EMPLOYEE.Get(UserID);
            string currentSite = model.EmployeeSiteID;
            System.Collections.IList siteProfiles = model.GetSiteProfileList() as System.Collections.IList;   
            IList<ValviVik.CribMaster.Data.SiteProfile> siteList = siteProfiles as IList<ValviVik.CribMaster.Data.SiteProfile>;
           
            SQLFilterBuilder filter = new SQLFilterBuilder();
            if (siteList.Count > 1)
            {
                foreach (ValviVik.CribMaster.Data.SiteProfile site in siteList)
                    filter.AppendFormat("{0},", site.SiteID);                
                filter.Remove(filter.Length-1, 1);
                filter.Insert(0, "EMPLOYEESITEID IN (");
                filter.Append(")");
            }
            else
            {
                // There should always be at least one associated site
                filter.AppendFormat("EMPLOYEESITEID={0}", siteList.Count == 0 ? string.Empty : siteList[0].SiteID);
            }

            return siteProfiles;
        }
        
        #endregion
    }
}
