using System.Web.Mvc;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI.Controllers;
using ValviVik.CribMaster.Localization;

namespace CMWeb.Controllers
{
    /// <summary>
    /// The home page (the main menu) and the pages Application_Error sends errors to.
    /// </summary>
    public class HomeController : BaseController
    {
        /// <summary>
        /// A site id given (the site drop-down, SiteController.Sites) becomes the session's site.
        /// </summary>
        [Authorize]
        public ActionResult Index(string SiteID)
        {
            if (!string.IsNullOrEmpty(SiteID))
                SessionVariables.SiteId = SiteID;

            ViewBag.Title = MultiLanguageHelper.Localize("MainMenu");
            return View(MenuManager.Global.GetMainMenu());
        }

        /// <summary>
        /// The error page of Application_Error (status 500); its text is in the session
        /// (ErrorTitle, ExceptionMessage, StackTrace).
        /// </summary>
        [AllowAnonymous]
        public ActionResult Error()
        {
            Response.StatusCode = 500;
            Response.TrySkipIisCustomErrors = true;
            RouteData.DataTokens["IsErrorPage"] = true;
            return View("Error");
        }

        [AllowAnonymous]
        public ActionResult PageNotFound()
        {
            Response.StatusCode = 404;
            Response.TrySkipIisCustomErrors = true;
            RouteData.DataTokens["IsErrorPage"] = true;
            return View();
        }
    }
}
