using System.Web.Mvc;
using System.Web.Routing;
using CMWeb.Models;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI;
using PrireZa.Web.Base.UI.Controllers;
using ValviVik.CribMaster.Localization;

namespace CMWeb.Controllers
{
    /// <summary>
    /// Log in, log off and change password. No screen rights apply here (no CheckPermission): the
    /// pages are reached before and outside the screens of the site.
    /// </summary>
    public class AccountController : BaseController
    {
        public IMembershipService MembershipService { get; set; }
        public IFormsAuthenticationService FormsService { get; set; }

        protected override void Initialize(RequestContext requestContext)
        {
            if (MembershipService == null) MembershipService = new AccountMembershipService();
            if (FormsService == null) FormsService = new FormsAuthenticationService();

            base.Initialize(requestContext);
        }

        /// <summary>
        /// A user already logged on in this session goes to the main menu. A start-up failure of
        /// the application or session (Global.asax) is shown above the form.
        /// </summary>
        [HttpGet]
        public ActionResult Login(string returnUrl)
        {
            if (Request.IsAuthenticated && WxSystem.UserManager.CurrentUser != null && WxSystem.UserManager.CurrentUser.Identity.IsAuthenticated)
                return RedirectToAction("Index", "Home");

            ViewData["AppStartError"] = HttpContext.Items["AppStartError"];
            return View(new LogonModel());
        }

        /// <summary>
        /// On success the forms cookie carries the employee id, the session's per-user lists and
        /// menus are dropped (they are built anew for this user) and the user's site theme is set.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Login(LogonModel model, string returnUrl)
        {
            if (ModelState.IsValid && MembershipService.ValidateUser(model))
            {
                FormsService.SignIn(WxSystem.UserManager.CurrentUser.ID, model.RememberMe);

                SessionVariables.UserId = null;
                SessionVariables.SiteId = null;
                SessionVariables.AllowedSiteProfileList = null;
                MenuManager.Global.Reset();
                WxSystem.GetSiteProfileTheme();

                if (Url.IsLocalUrl(returnUrl))
                    return Redirect(returnUrl);

                return RedirectToAction("Index", "Home");
            }

            if (ModelState.IsValid)
                ModelState.AddModelError("", MembershipService.GetLoginErrorMessage(model));

            return View(model);
        }

        /// <summary>
        /// The name the web base redirects to when the session has no valid state
        /// (PrireZa.Web.Base.UI.Controllers.Controller.OnInvalidState).
        /// </summary>
        public ActionResult LogOn()
        {
            return RedirectToAction("Login");
        }

        /// <summary>
        /// Saves the users' profiles and grid layouts, then ends the login and the session.
        /// </summary>
        public ActionResult LogOff()
        {
            WxSystem.UserManager.LogOffAll(true);
            FormsService.SignOut();
            Session.Abandon();

            return RedirectToAction("Login");
        }

        [Authorize]
        [HttpGet]
        public ActionResult ChangePassword()
        {
            ViewData["PasswordLength"] = MembershipService.MinPasswordLength;
            return View(new ChangePasswordModel());
        }

        [Authorize]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult ChangePassword(ChangePasswordModel model)
        {
            if (ModelState.IsValid)
            {
                if (MembershipService.ChangePassword(model))
                    return RedirectToAction("ChangePasswordSuccess");

                ModelState.AddModelError("", MultiLanguageHelper.Localize("PasswordValidation"));
            }

            ViewData["PasswordLength"] = MembershipService.MinPasswordLength;
            return View(model);
        }

        [Authorize]
        public ActionResult ChangePasswordSuccess()
        {
            return View();
        }
    }
}
