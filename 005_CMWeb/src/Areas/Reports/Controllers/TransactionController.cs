/*
 * Serves the transaction report (report id "25"). Transaction resets its state and sets up ranger
 * session data; OnCallback redraws the tab control. _tabIndex and _seq1 are static, so every
 * request and user shares them.
 */
#region Imports

using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using System.Web.Mvc;
using CMWeb.Areas.Reports.Models;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.Data.Util;

#endregion

namespace CMWeb.Areas.Reports.Controllers
{
    public class TransactionController : ReportController
    {
        #region Fields

        private static string _tabIndex = "0";

        private static string RangerKey = "TransactionReport_lastRangerBOObject";
        private static string _seq1;

        #endregion

        #region Methods

        [AcceptVerbs(HttpVerbs.Get)]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Transaction(string id)
        {
            ReportId = "25";
            // Ranger data is kept in session under RangerKey; the two cleared lists are presumably
            // reloaded later.
            SetRangerSessionData(RangerKey);
            
            _transTypes = null;
            _itemTypes = null;
            return View();
        }
        
        /// <summary>
        /// Records the active tab, builds ActiveObject through GetSelectedReport when none is set,
        /// and passes the report name and _seq1 to the partial.
        /// </summary>
        public ActionResult OnCallback()
        {
            _tabIndex = Request.Params["ActiveTabIndex"].ToString();
            if (ActiveObject == null)
                ActiveObject = GetSelectedReport();
            
            ViewData["RptFriendlyName"] = _reportname;
            ViewData["Sequence1"] = _seq1;

            return PartialView("_TransReportTabControl", ActiveObject);
        }
        #endregion Methods
    }
}
