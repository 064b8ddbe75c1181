/*
 * Tracks the signed-in users of one web session. The current user, the previous user and a list of
 * active users are kept in ASP.NET session state under fixed keys, so every member needs a live
 * HttpContext with a session. All login overloads end in the protected Login(User, bool, bool),
 * which adds authenticated users to the active list, makes the user current and raises UserLogOn.
 * Setting CurrentUser raises CurrentUserChanging, records the previous user, rebinds WxPrincipal
 * and raises CurrentUserChanged. LogOff reverses this, optionally saving the user's profile and
 * grid layouts before the user is dropped from the list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.WxUser;
using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;
using ValviVik.CribMaster.Data;
using PrireZa.Web.Base.Util;

namespace PrireZa.Web.Base.UI
{
    public class UserManager
    {
        #region Events

        public class UserManagerEventArgs : EventArgs
        {
            public enum EventType { Login, Logout, SwitchUser }

            public readonly EventType Type;
            public readonly User EventUser;
            /// <summary>
            /// Null when built with the two-argument constructor; logins fill it with the user who
            /// was current before.
            /// </summary>
            public readonly User OtherUser;
            internal UserManagerEventArgs(EventType type, User user)
            {
                Type = type; EventUser = user; OtherUser = null;
            }
            internal UserManagerEventArgs(EventType type, User user, User otherUser)
            {
                Type = type; EventUser = user; OtherUser = otherUser;
            }
        }
        public delegate void UserManagerEventHandler(object sender, UserManagerEventArgs e);
        #endregion // events

        #region Users ---------------------------------------------------------------------------

        public class User
        {
            private byte[] _dockPanelBuffer;

            // overloaded constructor for web logins
            public User(string id, string password)
            {
                // Any ID other than "*" must resolve to an employee through SecurityManager's
                // cache, and the identity is then built from that employee's Id; an unknown ID
                // throws ArgumentException.
                if (id == "*")  // we allow empty username/pwd for super user.
                    _identity = WxIdentity.GetUserIdentity(id, password);
                else
                {
                    EMPLOYEE emp = SecurityManager.Global.GetCachedEmployee(id);
                    if (emp != null)
                        _identity = WxIdentity.GetUserIdentity(emp.Id, password);
                    else
                        throw new ArgumentException(ValviVik.CribMaster.BOL.Properties.Resources.IDS_INVALIDEMPLOYEEID);
                }
            }

            bool _viewedLoginStatus = false; // if user hasn't viewed login status
            public bool ViewedLoginStatus
            {
                get
                {
                    return _viewedLoginStatus;
                }
                set
                {
                    _viewedLoginStatus = value;
                }
            }

            public byte[] DockPanelLayoutStream
            {
                get
                {
                    return _dockPanelBuffer;
                }
                set
                {
                    _dockPanelBuffer = value;
                }
            }


            public WxIdentity Identity
            {
                get { return _identity; }
            }

            // web session

            public User(WxIdentity i) { _identity = i; }

            UserProfile _profile;
            /// <summary>
            /// Loaded once by ID on first read and kept afterwards; LogOff writes it back through
            /// UserProfile.SaveUserProfile.
            /// </summary>
            public UserProfile Profile
            {
                get
                {
                    if (_profile == null)
                        _profile = UserProfile.GetUserProfile(ID);
                    return _profile;
                }
                protected set
                {
                    _profile = value;
                }
            }

            public string ID
            {
                get
                {
                    // A User without an identity reports an empty ID and name, and ToString prints
                    // "User <empty>".
                    return (_identity != null) ? _identity.EmployeeId : string.Empty;
                }
            }
            public string Name
            {
                get
                {
                    return (_identity != null) ? _identity.Name : string.Empty;
                }
            }

            public override string ToString()
            {
                if (_identity != null)
                    return string.Format("User {0}: {1}", ID, Name);
                else
                    return string.Format("User <empty>");
            }

            public EMPLOYEE Employee
            {
                get
                {
                    // Not stored on the User: each read asks SecurityManager's cache for the
                    // employee matching ID.
                    return SecurityManager.Global.GetCachedEmployee(ID);
                }
            }


            #region Web session support

            WxIdentity _identity;
            #endregion // web session
        }
        #endregion

        #region -- Web application members --------------------------------------------------

        private User _delayedUser;

        User _currentUser
        {
            // The "as" cast returns null when the session entry is missing or of another type, so
            // a fresh session has no current user.
            get { return HttpContext.Current.Session["UserManager_currentUser"] as User; }
            set { HttpContext.Current.Session["UserManager_currentUser"] = value; }
        }
        User _previousUser
        {
            get { return HttpContext.Current.Session["UserManager_previousUser"] as User; }
            set { HttpContext.Current.Session["UserManager_previousUser"] = value; }
        }
        public User PreviousUser
        {
            get
            {
                return _previousUser;
            }
        }

        List<User> _userList
        {
            get { return HttpContext.Current.Session["UserManager_userList"] as List<User>; }
            set { HttpContext.Current.Session["UserManager_userList"] = value; }
        }
        public List<User> ActiveUserList
        {
            get
            {
                // Creates the list and stores it in session on first access, so later reads see
                // the same instance.
                if (_userList == null)
                    _userList = new List<User>();
                return _userList;
            }
        }

        public User GetUser(string ID)
        {
            // Linear search by employee ID; returns null when the ID is not active in this
            // session.
            foreach (User u in ActiveUserList)
                if (u.ID == ID)
                    return u;
            return null;
        }

        protected void AddToActiveUserList(User u)
        {
            // Reads _userList directly, so the list must already exist; each Login path calls
            // GetUser, which goes through ActiveUserList, before reaching here. A second User with
            // an ID already listed is not added.
            foreach (User u2 in _userList)
                if (u2.ID == u.ID)
                    return;
            _userList.Add(u);
        }

        public event UserManagerEventHandler CurrentUserChanging;
        public event UserManagerEventHandler CurrentUserChanged;
        public event UserManagerEventHandler UserLogOn;
        public event UserManagerEventHandler UserLogOff;

        public void LogOff(User u, bool bSaveProfile)
        {
            LogOff(u, bSaveProfile, false);
        }

        public void LogOff(User u, bool bSaveProfile, bool b)
        {
            // Users not in the list are ignored, so logging off twice has no effect.
            if (ActiveUserList.Contains(u))
            {
                // Clearing the current user goes through the CurrentUser setter and raises its
                // change events before UserLogOff.
                if (CurrentUser == u)
                    CurrentUser = null;

                if (UserLogOff != null)
                {
                    // UserLogOff is raised with the SwitchUser type, not Logout.
                    UserLogOff(this, new UserManagerEventArgs(UserManagerEventArgs.EventType.SwitchUser, u));
                }
                // After Log Off, the UM User object is detroyed and the profile is lost.
                if (bSaveProfile && !u.Identity.IsSuperUser && u.Identity.IsAuthenticated)
                {
                    UserProfile.SaveUserProfile(u.ID, u.Profile);
                    Util.Helper.GridViewManager.SaveLayout(u.ID); // session lost at next Login()
                }
                ActiveUserList.Remove(u);
                // When b is true, a login with an empty ID and password follows through
                // Login(string, string).
                if (b)
                    Login("", "");
            }
        }

        public void LogOffAll(bool bSaveProfile = false)
        {
            // Because CurrentUser is cleared first, LogOff finds no current user to clear for each
            // user in turn.
            CurrentUser = null;  // Super user implies no user
            // Log off all active users
            for (int i = ActiveUserList.Count - 1; i >= 0; i--)
            {
                // Walks the list from the end because LogOff removes each user; forward indexing
                // would skip the user after each removal.
                User u = ActiveUserList[i];
                LogOff(u, bSaveProfile);
            }
        }


        public User Login(EMPLOYEE e, string passwd)
        {
            if (e == null)
                return null;
            return Login(e.Id, passwd);
        }

        public User Login(WxCredential credential)
        {
            // A missing or invalid credential yields null rather than an exception.
            if (credential == null || !credential.IsValid)
                return null;
            // A credential whose application role is neither the default nor the current one
            // releases the license cookie and switches the context's role before logging in.
            if (credential.ApplicationRole != WxCredential.DefaultAppRole && 
                credential.ApplicationRole != ContextHelper.ApplicationRole)
            {
                Security.LicensingHelper.LicenseManager.FailSafeReleaseCookie();
                ContextHelper.ApplicationRole = credential.ApplicationRole;
            }
            EMPLOYEE emp = credential.Employee;
            // A credential that carries an employee logs in with no password check here; otherwise
            // its ID and password go to Login(string, string).
            if (emp != null)
                return Login(emp);
            else
                return Login(credential.UserID, credential.Passwd);
        }
        
        protected User Login(EMPLOYEE emp)
        {
            // Unlike the public overloads, a null employee throws ArgumentNullException.
            if (emp == null) 
                throw new ArgumentNullException();
            // The user is Authenticated,  make EMPLOYEE props accessible by Sercurity filters.
            SecurityManager.Global.CacheEmployee(emp);
            return Login(WxIdentity.GetUserIdentity(emp));
        }

        protected User Login(WxIdentity identity)
        {
            // An ID already in the active list reuses its existing User object, and the new
            // identity is not applied to it; the login is then reported as a switch.
            User u = GetUser(identity.EmployeeId);
            bool bLoggedOn = false;
            if (u == null)
            {
                u = new User(identity);
            }
            else
                bLoggedOn = true;
            Login(u, true, bLoggedOn);
            return u;
        }

        public User Login(string ID, string passwd)
        {
            User u = GetUser(ID);
            // The password is only used when the ID is not yet active; an active ID is made
            // current again as a switch.
            if (u == null)
                u = Login(WxIdentity.GetUserIdentity(ID, passwd));
            else
                Login(u, true, true);
            return u;
        }

        protected void Login(User u, bool bSetCurrent, bool bIsSwitch)
        {
            // Unauthenticated users still become current but are not kept in the active list, so
            // GetUser will not find them later.
            if (u.Identity.IsAuthenticated)
                AddToActiveUserList(u);

            // Captured before CurrentUser changes so UserLogOn can pass the old current user as
            // OtherUser; switching from A to B reports B with OtherUser A.
            User previousUser = CurrentUser;
            if (bSetCurrent)
            {
                CurrentUser = u;
            }

            if (UserLogOn != null)
                UserLogOn(this,
                    new UserManagerEventArgs(bIsSwitch ? UserManagerEventArgs.EventType.SwitchUser :
                    UserManagerEventArgs.EventType.Login, u, previousUser));

        }

        public User CurrentUser
        {
            get { return _currentUser; }
            set
            {
                // Reference comparison; assigning the same user raises no events and leaves
                // PreviousUser unchanged.
                if (value != _currentUser)
                {
                    if (CurrentUserChanging != null)
                    {
                        // Changing carries the outgoing user and Changed carries the incoming one,
                        // which is null on log off.
                        CurrentUserChanging(this,
                            new UserManagerEventArgs(UserManagerEventArgs.EventType.SwitchUser, _currentUser));
                    }
                    _previousUser = _currentUser;
                    _currentUser = value;
                    // WxPrincipal is rebound between the two events, receiving null when no user
                    // is current.
                    WxPrincipal.Login(_currentUser == null ? null : _currentUser.Identity);

                    if (CurrentUserChanged != null)
                    {
                        CurrentUserChanged(this,
                            new UserManagerEventArgs(UserManagerEventArgs.EventType.SwitchUser, _currentUser));
                    }
                }
            }
        }
    }
    #endregion

}
