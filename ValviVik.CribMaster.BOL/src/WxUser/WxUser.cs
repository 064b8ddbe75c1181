using System;
using System.Security.Principal;
using System.Web;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.BOL.WxUser
{
    /// <summary>
    /// The identity of a logged-on employee. Name is the employee id, so the principal's identity
    /// name is the id every transaction records.
    /// </summary>
    [Serializable]
    public class WxIdentity : IIdentity
    {
        public const string SuperUserId = "*";

        string _employeeId;
        bool _isAuthenticated;
        bool _isSuperUser;

        protected WxIdentity()
        {
        }

        public string EmployeeId { get { return _employeeId; } }

        /// <summary>
        /// The employee id: what 003 stamps as the user of a record (audit columns of 12).
        /// </summary>
        public string Name { get { return _employeeId; } }

        public string AuthenticationType { get { return "Csla"; } }

        public bool IsAuthenticated { get { return _isAuthenticated; } }

        public bool IsSuperUser { get { return _isSuperUser; } }

        /// <summary>
        /// Checks an id and password. The super user "*" logs on with the configured super user
        /// password (empty unless set); any other id must be an employee whose stored password
        /// equals the one given. A failed check gives an unauthenticated identity.
        /// </summary>
        public static WxIdentity GetUserIdentity(string id, string password)
        {
            WxIdentity identity = new WxIdentity { _employeeId = id ?? string.Empty };
            if (id == SuperUserId)
            {
                string superPassword = GlobalSettingsCache.Get("Security", "SuperUserPassword", string.Empty);
                identity._isSuperUser = true;
                identity._isAuthenticated = string.Equals(superPassword, password ?? string.Empty, StringComparison.Ordinal);
                return identity;
            }
            if (string.IsNullOrEmpty(id))
                return identity;

            EMPLOYEE emp = SecurityManager.Global.GetCachedEmployee(id);
            if (emp != null && PasswordMatches(emp, password))
            {
                identity._employeeId = emp.Id;
                identity._isAuthenticated = true;
            }
            return identity;
        }

        /// <summary>
        /// Identity of an employee whose credential was already checked.
        /// </summary>
        public static WxIdentity GetUserIdentity(EMPLOYEE emp)
        {
            if (emp == null)
                throw new ArgumentNullException("emp");
            return new WxIdentity { _employeeId = emp.Id, _isAuthenticated = true };
        }

        internal static bool PasswordMatches(EMPLOYEE emp, string password)
        {
            string stored = emp.EmployeePassword ?? string.Empty;
            return string.Equals(stored.TrimEnd(), (password ?? string.Empty).TrimEnd(), StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// Principal of the logged-on employee.
    /// </summary>
    [Serializable]
    public class WxPrincipal : Csla.Security.BusinessPrincipalBase
    {
        protected WxPrincipal(IIdentity identity) : base(identity)
        {
        }

        /// <summary>
        /// A role is a permission name ("Group:Function"): the employee holds it when the security
        /// manager grants it.
        /// </summary>
        public override bool IsInRole(string role)
        {
            return SecurityManager.Global.CurrentUserHasAccessTo(role);
        }

        /// <summary>
        /// Makes the identity the current user (null logs off: an unauthenticated user).
        /// </summary>
        public static void Login(WxIdentity identity)
        {
            if (identity == null)
                identity = WxIdentity.GetUserIdentity(string.Empty, null);
            WxPrincipal principal = new WxPrincipal(identity);
            Csla.ApplicationContext.User = principal;
            ContextHelper.SetPrincipal(principal);
            SecurityManager.Global.ResetCurrent();
        }

        public static void Logout()
        {
            Login(null);
        }
    }

    /// <summary>
    /// A log-on credential: an employee and the application role to run in.
    /// </summary>
    [Serializable]
    public class WxCredential
    {
        public static ContextHelper.ApplicationRoleType DefaultAppRole
        {
            get { return ContextHelper.ApplicationRoleType.None; }
        }

        public string UserID { get; set; }
        public string Passwd { get; set; }
        public EMPLOYEE Employee { get; set; }

        /// <summary>
        /// The employee the credential was made from (checked or not).
        /// </summary>
        internal EMPLOYEE Target { get; set; }
        public ContextHelper.ApplicationRoleType ApplicationRole { get; set; }

        /// <summary>
        /// Valid when it names an employee, or a user id with a password check to come.
        /// </summary>
        public bool IsValid
        {
            get { return Employee != null || !string.IsNullOrEmpty(UserID); }
        }

        /// <summary>
        /// Credential of an employee. With verified true the employee's password is taken as
        /// checked and the credential logs on directly; otherwise only the id and stored password
        /// are carried.
        /// </summary>
        public static WxCredential Create(EMPLOYEE e, bool verified)
        {
            WxCredential credential = new WxCredential { ApplicationRole = DefaultAppRole };
            if (e != null)
            {
                credential.UserID = e.Id;
                credential.Passwd = e.EmployeePassword;
                credential.Target = e;
                if (verified)
                    credential.Employee = e;
            }
            return credential;
        }
    }

    /// <summary>
    /// Sets a new password of an employee when the employee is saved (EMPLOYEE writes it after
    /// its own row). The change is refused when a verification was given and the two entries
    /// differ.
    /// </summary>
    [Serializable]
    public class PasswordChanger : TransactionableObject<PasswordChanger>
    {
        string _newPasswd;
        string _verificationPasswd;

        protected PasswordChanger()
        {
        }

        public new static PasswordChanger Create()
        {
            PasswordChanger p = new PasswordChanger();
            p.ValidationRules.CheckRules();
            return p;
        }

        public string NewPasswd { get { return _newPasswd; } set { SetProperty("NewPasswd", ref _newPasswd, value); } }
        public string VerificationPasswd { get { return _verificationPasswd; } set { SetProperty("VerificationPasswd", ref _verificationPasswd, value); } }
        public WxCredential Credential { get; set; }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(PasswordValid, "NewPasswd");
            ValidationRules.AddDependentProperty("VerificationPasswd", "NewPasswd");
        }

        static bool PasswordValid(object target, Csla.Validation.RuleArgs e)
        {
            PasswordChanger p = (PasswordChanger)target;
            if (p.VerificationPasswd != null && !string.Equals(p.NewPasswd, p.VerificationPasswd, StringComparison.Ordinal))
                return Util.StockHelper.RuleFails(e, "The new password and its verification do not match.");
            if (p.NewPasswd != null && p.NewPasswd.Length > 32)
                return Util.StockHelper.RuleFails(e, "The password is longer than 32 characters.");
            return true;
        }

        public override void Update(TransactionContext transaction)
        {
            if (!IsValid)
                throw new Csla.WORMapper.Validation.ValidationExceptionEx(this);
            EMPLOYEE employee = Credential == null ? null : (Credential.Target ?? WORMapperBusinessBase<EMPLOYEE>.Get(Credential.UserID));
            if (employee == null)
                throw new InvalidOperationException("The password change names no employee.");
            // The employee row is being written by its own save: only its password column is
            // set here, and the object keeps the new password too.
            WORMapperBusinessBase<EMPLOYEE>.SetField(transaction, "EmployeePassword", employee.Id, NewPasswd ?? string.Empty);
            employee.EmployeePassword = NewPasswd ?? string.Empty;
            MarkOld();
        }
    }
}
