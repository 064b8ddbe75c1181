using System;
using System.ComponentModel.DataAnnotations;
using System.Web.Security;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Resources;
using ValviVik.CribMaster.Localization;
using PrireZa.Web.Base.UI;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.WxUser;
using ValviVik.CribMaster.Data;
using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;

namespace CMWeb.Models
{
    /// <summary>
    /// The login form: employee id and password.
    /// </summary>
    public class LogonModel
    {
        [Required]
        public string UserName { get; set; }

        [Required]
        [DataType(DataType.Password)]
        public string Password { get; set; }

        public bool RememberMe { get; set; }
    }

    /// <summary>
    /// The change password form. The new password follows the rule the form states
    /// (WebKeywords.NewPasswordPlaceholder): at least 8 characters with a capital letter, a lower
    /// case letter and a number.
    /// </summary>
    public class ChangePasswordModel
    {
        [Required]
        [DataType(DataType.Password)]
        public string OldPassword { get; set; }

        [Required]
        [DataType(DataType.Password)]
        [RegularExpression(@"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d).{8,}$", ErrorMessageResourceType = typeof(WebKeywords), ErrorMessageResourceName = "NewPasswordPlaceholder")]
        public string NewPassword { get; set; }

        [Required]
        [DataType(DataType.Password)]
        [System.ComponentModel.DataAnnotations.Compare("NewPassword")]
        public string ConfirmPassword { get; set; }
    }

    /// <summary>
    /// Membership through the product's own users: the employees and their passwords, logged on
    /// through the web user manager (WxSystem.UserManager).
    /// </summary>
    public class AccountMembershipService : IMembershipService
    {
        public int MinPasswordLength
        {
            get { return 8; }
        }

        /// <summary>
        /// Logs the employee on in this session. A failure that comes as an exception leaves its
        /// message in SessionVariables.LoginErrorCode for GetLoginErrorMessage.
        /// </summary>
        public bool ValidateUser(string userName, string password)
        {
            SessionVariables.LoginErrorCode = null;
            try
            {
                UserManager.User user = WxSystem.UserManager.Login(userName, password);
                return user != null && user.Identity != null && user.Identity.IsAuthenticated;
            }
            catch (Exception ex)
            {
                SessionVariables.LoginErrorCode = ex.Message;
                return false;
            }
        }

        public bool ValidateUser(LogonModel model)
        {
            return ValidateUser(model.UserName, model.Password);
        }

        /// <summary>
        /// Users are employees, made in the product itself, not through the web site.
        /// </summary>
        public MembershipCreateStatus CreateUser(string userName, string password, string email)
        {
            return MembershipCreateStatus.ProviderError;
        }

        public string GetLoginErrorMessage(string userName, string password)
        {
            return SessionVariables.LoginErrorCode ?? MultiLanguageHelper.Localize("EnterUserIDPassword");
        }

        public string GetLoginErrorMessage(LogonModel model)
        {
            return GetLoginErrorMessage(model.UserName, model.Password);
        }

        /// <summary>
        /// The old password must be the employee's; the new one is written with the employee
        /// through its password changer.
        /// </summary>
        public bool ChangePassword(string userName, string oldPassword, string newPassword)
        {
            if (string.IsNullOrEmpty(userName) || !WxIdentity.GetUserIdentity(userName, oldPassword).IsAuthenticated)
                return false;

            EMPLOYEE emp = SecurityManager.Global.GetCachedEmployee(userName);
            if (emp == null)
                return false;

            PasswordChanger passwordChanger = PasswordChanger.Create();
            passwordChanger.NewPasswd = newPassword;
            passwordChanger.VerificationPasswd = newPassword;
            passwordChanger.Credential = WxCredential.Create(emp, false);
            emp.PasswordChanger = passwordChanger;

            if (!emp.IsValid)
                return false;

            SecurityManager.Global.CacheEmployee(emp.Save());
            return true;
        }

        public bool ChangePassword(ChangePasswordModel model)
        {
            return ChangePassword(ContextHelper.UserID, model.OldPassword, model.NewPassword);
        }

        public MembershipUser GetUser(string userName)
        {
            return null;
        }
    }

    /// <summary>
    /// The forms authentication cookie of the logged-on employee.
    /// </summary>
    public class FormsAuthenticationService : IFormsAuthenticationService
    {
        public void SignIn(string userName, bool createPersistentCookie)
        {
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentException("Value cannot be null or empty.", "userName");

            FormsAuthentication.SetAuthCookie(userName, createPersistentCookie);
        }

        public void SignOut()
        {
            FormsAuthentication.SignOut();
        }
    }
}
