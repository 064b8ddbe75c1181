/*
 * Serves six user report actions that all render the one CostCenterReport view. Each action sets
 * its own report id, 35 through 40, and then calls GetFreshObject with its user number. That call
 * builds a per-user session key and loads session data under it. It then stamps the number on the
 * active object and passes that object to the view as its model.
 */
using System.Web;
using System.Web.Mvc;

using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;

namespace CMWeb.Areas.Reports.Controllers
{
    public class CostCenterReportController : ReportController
    {
        // lastRangerBO
        private static string RangerKey = "UserX_lastRangerBOObject";

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Index()
        {
            return View();
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult User1Report()
        {
            ReportId = "35";

            GetFreshObject( 1 );

            return View( "CostCenterReport" );
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult User2Report()
        {
            ReportId = "36";

            GetFreshObject( 2 );

            return View( "CostCenterReport" );
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult User3Report()
        {
            ReportId = "37";

            GetFreshObject( 3 );

            return View( "CostCenterReport" );
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult User4Report()
        {
            ReportId = "38";

            GetFreshObject( 4 );

            return View( "CostCenterReport" );
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult User5Report()
        {
            ReportId = "39";

            GetFreshObject( 5 );

            return View( "CostCenterReport" );
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult User6Report()
        {
            ReportId = "40";

            GetFreshObject( 6 );

            return View( "CostCenterReport" );
        }

        /// <summary>
        /// Order matters here: the key has to be built before SetRangerSessionData runs, and
        /// UserReportNo is set on ActiveObject only after that call. For userNo 3 the key becomes
        /// User3Report_lastRangerBOObject.
        /// </summary>
        void GetFreshObject( int userNo )
        {
            // RangerKey is static, so this overwrites the shared value, including its initial
            // UserX key.
            RangerKey = string.Format( "User{0}Report_lastRangerBOObject", userNo );

            SetRangerSessionData( RangerKey );

            ActiveObject.UserReportNo = userNo;

            ViewData.Model = ActiveObject;
        }
    }   // End CostCenterReportController
}       // End namespace
