/*
 * Contract for account operations: checking credentials, creating users, changing passwords,
 * looking up users and building login error text. Model-based overloads sit alongside the string
 * ones.
 */
using System.Web.Security;

namespace CMWeb.Models {
    public interface IMembershipService
    {
        int MinPasswordLength { get; }

        bool ValidateUser(string userName, string password);
        /// <summary>
        /// Callers inspect the returned status for success or the specific reason creation failed.
        /// </summary>
        MembershipCreateStatus CreateUser(string userName, string password, string email);
        bool ChangePassword(string userName, string oldPassword, string newPassword);
        bool ChangePassword(ChangePasswordModel model);
        string GetLoginErrorMessage(string userName, string	password);
        bool ValidateUser(LogonModel model);
        string GetLoginErrorMessage(LogonModel model);
        MembershipUser GetUser(string userName);
    }
}
