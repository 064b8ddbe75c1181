/*
 * Registers the Reports MVC area with a single route.
 */
using System.Web.Mvc;

namespace CMWeb.Areas.Reports
{
    public class ReportsAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Reports";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Maps Reports/{controller}/{action}/{id}, so Reports/Usage runs the Index action of
            // the Usage controller with no id. Only controllers in CMWeb.Areas.Reports.Controllers
            // are searched, so same-named controllers elsewhere don't clash.
            context.MapRoute(
                "Reports_default",
                "Reports/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new string[] { "CMWeb.Areas.Reports.Controllers" }
            );
        }
    }
}
