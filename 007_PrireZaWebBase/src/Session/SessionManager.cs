using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Collections;
using System.Web.Caching;

namespace PrireZa.Web.Base.Session
{
    /// <summary>
    /// Application-wide session wrapper enabling strongly typed use of the 
    /// underlying .NET session.  This wrapper should <b>always</b> be used 
    /// instead of directly using <see cref="HttpContext.Session"/> to follow
    /// application standards 
    /// </summary>
    [Serializable]
    public class SessionManager : IWebSession
    {
        #region Session State Types
        
        /// <summary>
        /// StateType reference
        /// Used in Save method call
        /// </summary>
        public enum SessionStateTypeEnum
        {
            /// <summary>
            /// StateType of Page. 
            /// </summary>
            Page = 1,
            /// <summary>
            /// StateType of Application.
            /// </summary>
            Application = 2
        }
        
        #endregion
        
        #region Constants
        
        /// <summary>
        /// Session variable for keeping track of which Application variables are
        /// stored in this user's session
        /// </summary>
        protected const string SESSION_APPVARS_NAME = "SessionMgr_AppVars";
        
        /// <summary>
        /// Session variable for keeping track of which Page variables are
        /// stored in this user's session
        /// </summary>
        protected const string SESSION_PAGEVARS_NAME = "SessionMgr_PageVars";
        
        #endregion
        
        // Variables
        
        protected Page m_WebPage = null;
        protected UserControl m_WebUserControl = null;
        protected List<string> m_AppVariables = null;
        protected List<string> m_PageVariables = null;
        protected List<string> m_DefaultAuthSessionVars = null;
        /// <summary>
        /// Keys listed here are never reported by CheckForUnauthorizedState, even though Save never
        /// registers them.
        /// </summary>
        protected readonly string[] DEFAULT_AUTH_SESSIONVARS = new string []
        {
            "ErrorMsg",
            "ErrorException",
            "LicenseMgr",
            "encryptedTicket"
        };
        
        /// <summary>
        /// Internal constructor non applicable, use alternative constructor
        /// </summary>
        private SessionManager() 
        {
            // Private so that every instance has a page or a user control, because the session
            // lists and WebPage are read through one of them.
            throw new Exception("Must initialize SessionManager with the current web page");
        }
        
        /// <summary>
        /// Constructor for the Web Session Manager.  
        /// </summary>
        /// <example>
        ///   [C#]
        ///   Protected Sub Page_Load(ByVal sender As [Object], ByVal e As System.EventArgs) Handles Me.Load
        ///   { 
        ///       SessionManager oSession   = new SessionManager(this.Page)
	    ///       this.lblMemberInfo.Text = oSession[PreviousPage] 
	    ///       this.lblMemberInfo.Enabled = true 
        ///   }
        ///   [VB]
        ///   Protected Sub Page_Load(ByVal sender As [Object], ByVal e As System.EventArgs) Handles Me.Load
        ///   	Dim oSession As New SessionManager(me.Page) 
        ///   	me.lblMemberInfo.Text = oSession(PreviousPage) 
        ///   	me.lblMemberInfo.Enabled = True 
        ///   End Sub
        /// </example>
        /// <param name="currentPage">The Page built on the custom framework.</param>
        public SessionManager(Page currentPage)
        {
            // Picks up the key lists saved by earlier requests, so keys registered before stay
            // known. When a list is absent it starts empty and nothing is written to the session
            // until a key is saved.
            m_WebPage = currentPage;
            if (WebPage.Session[SESSION_APPVARS_NAME] == null)
                m_AppVariables = new List<string>();
            else
                m_AppVariables = (List<string>)WebPage.Session[SESSION_APPVARS_NAME];
            
            if (WebPage.Session[SESSION_PAGEVARS_NAME] == null)
                m_PageVariables = new List<string>();
            else
                m_PageVariables = (List<string>)WebPage.Session[SESSION_PAGEVARS_NAME];
            
            m_DefaultAuthSessionVars = new List<string>();
            m_DefaultAuthSessionVars.AddRange(DEFAULT_AUTH_SESSIONVARS);
        }

        /// <summary>
        /// Constructor for the Web Session Manager.  
        /// </summary>
        /// <param name="currentUserControl">The UserControl whose session is used.</param>
        public SessionManager(UserControl currentUserControl)
        {
            // Works like the page constructor. WebPage falls back to this control's Page.
            m_WebUserControl = currentUserControl;

            if (WebUserControl.Session[SESSION_APPVARS_NAME] == null)
                m_AppVariables = new List<string>();
            else
                m_AppVariables = (List<string>)WebUserControl.Session[SESSION_APPVARS_NAME];

            if (WebUserControl.Session[SESSION_PAGEVARS_NAME] == null)
                m_PageVariables = new List<string>();
            else
                m_PageVariables = (List<string>)WebUserControl.Session[SESSION_PAGEVARS_NAME];

            m_DefaultAuthSessionVars = new List<string>();
            m_DefaultAuthSessionVars.AddRange(DEFAULT_AUTH_SESSIONVARS);
        }

        /// <summary>
        /// Function to return page in which session is overseen
        /// </summary>
        public Page WebPage
        {
            // Resolved lazily from the user control and then cached, so for a control-built
            // instance the control's Page must be set by the time this is read.
            get { if (m_WebPage != null) return m_WebPage; m_WebPage = this.WebUserControl.Page; return m_WebPage; }
        }
        
        public UserControl WebUserControl
        {
            get { return m_WebUserControl; }
        }
        
        /// <summary>
        /// Function for returning an array list of the Application Session variables
        /// </summary>
        public List<string> AppVariables
        {
            get { return m_AppVariables; }
        }
        
        /// <summary>
        /// Function for returning an array list of the Session variables
        /// </summary>
        public List<string> PageVariables
        {
            get { return m_PageVariables; }
        }
        
        /// <summary>
        /// Saves a variable into the Application or Session state object
        /// </summary>
        /// <param name="stateType">Application or Page</param>
        /// <param name="key">Reference Key</param>
        /// <param name="value">Data value being saved</param>
        public void Save(SessionStateTypeEnum stateType, string key, object value)
        {
            // The key is registered before the value is written. Both state types store the value
            // in Session; the type only chooses which tracking list records the key.
            GetStateType(stateType, key);
            WebPage.Session[key] = value;
        }
        
        private void GetStateType(SessionStateTypeEnum stateType, string key)
        {
            // Add key name to appropriate list variable maintaining app variables
            switch (stateType)
            {
                case SessionStateTypeEnum.Application:
                    if (!m_AppVariables.Contains(key))
                    {
                        m_AppVariables.Add(key);
                        // Written back after each new key so the session holds the updated list.
                        WebPage.Session[SESSION_APPVARS_NAME] = m_AppVariables;               
                    }
                    break;
                case SessionStateTypeEnum.Page:
                    // A key saved once as Page and once as Application ends up in both lists.
                    if (!m_PageVariables.Contains(key))
                    {
                        m_PageVariables.Add(key);
                        WebPage.Session[SESSION_PAGEVARS_NAME] = m_PageVariables;               
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Function for returning a Web Session Object having formatted its name and verified its existence.
        /// </summary>
        /// <param name="key">The name of the object in memory</param>
        /// <returns>A memory or web stored object or null</returns>
        public object this[string key]
        {
            get
            {
                // Reads through the page when one was given, otherwise through the user control.
                if (m_WebPage != null)
                    return m_WebPage.Session[key];
                else
                    return m_WebUserControl.Session[key];
            }
        }
        
        /// <summary>
        /// Removes an object from the current Web Session
        /// </summary>
        /// <param name="key">The name of the object to be removed</param>
        public void Remove(string key)
        {
            // Removes the value and drops the key from whichever tracking lists hold it, rewriting
            // only the lists that changed.
            WebPage.Session.Remove(key);
            // If app var, remove key from list
            if(m_AppVariables.Remove(key))
                WebPage.Session[SESSION_APPVARS_NAME] = m_AppVariables;
            // If page var, remove key from list
            if (m_PageVariables.Remove(key))
                WebPage.Session[SESSION_PAGEVARS_NAME] = m_PageVariables;
        }
        
        /// <summary>
        /// Clear all Session values of the the current user's session.
        /// </summary>
        public void ClearAll()
        {
            // Session.Clear also drops both tracking lists and the DEFAULT_AUTH_SESSIONVARS
            // entries. The emptied lists are stored again so later instances find them.
            WebPage.Session.Clear();
            m_AppVariables.Clear();
            m_PageVariables.Clear();
            WebPage.Session[SESSION_APPVARS_NAME] = m_AppVariables;
            WebPage.Session[SESSION_PAGEVARS_NAME] = m_PageVariables;               
        }

        /// <summary>
        /// Checks for unknown session variables in the authenticated user's
        /// session
        /// </summary>
        /// <returns>Returns a list of all unknown session variables</returns>
        public Dictionary<string, object> CheckForUnauthorizedState()
        {
            Dictionary<string, object> unauthVars = new Dictionary<string, object>();
            // Compare all session keys against the known variables
            foreach (string sessVar in WebPage.Session.Keys)
            {
                // A key is unknown only if it is in none of the tracking lists, is not a default
                // auth key and is not one of the two list keys. Matching is by exact string.
                if (!m_AppVariables.Contains(sessVar) &&
                    !m_PageVariables.Contains(sessVar) &&
                    !m_DefaultAuthSessionVars.Contains(sessVar) &&
                    sessVar != SESSION_APPVARS_NAME &&
                    sessVar != SESSION_PAGEVARS_NAME)
                {
                    unauthVars.Add(sessVar, WebPage.Session[sessVar]);
                }
            }
            // Returns null, not an empty dictionary, when every key is known.
            if (unauthVars.Keys.Count == 0)
                return null;
            return unauthVars;
        }

        /// <summary>
        /// Clear all Page's variables except the ones passed in
        /// </summary>
        /// <param name="keepVarsCommaSep">Comma separated string of Session variables.
        /// "*" as first entry keeps all page variables</param>
        public void ClearPageVarsExcept(string keepVarsCommaSep)
        {
            // Entries are not trimmed, so "a,b" keeps "b" but "a, b" does not. A null string
            // clears every page variable.
            if (keepVarsCommaSep == null)
                ClearPageVarsExcept((IEnumerable<string>)null);
            else
                ClearPageVarsExcept(keepVarsCommaSep.Split(','));
        }

        /// <summary>
        /// Clear all Page's variables except the ones passed in
        /// </summary>
        /// <param name="keepVars">Session variables to keep.
        /// "*" as first entry keeps all page variables</param>
        public void ClearPageVarsExcept(IEnumerable<string> keepVars)
        {
            // Null or empty keepVars keeps nothing. "*" counts only as the first entry, so
            // ["a","*"] keeps just "a".
            List<string> listKeepVars = new List<string>();

            if (keepVars != null)
            {
                foreach (string s in keepVars)
                    listKeepVars.Add(s);
            }

            // Keep all page vars ("*" indicates keep all page vars)
            if (listKeepVars.Count > 0  && listKeepVars[0] == "*")
                return;
            
            
            // Removing inside the foreach would break its enumeration, so each pass removes at
            // most one key and restarts. Count passes are enough to remove them all; for example,
            // three page keys with none kept take three passes.
            int loopsToPerform = m_PageVariables.Count;
            // Loop n times to check aggregate array or session keys
            
            for (int i = 0; i < loopsToPerform; i++)
            {
                foreach (string sess in m_PageVariables)
                {
                    if (!listKeepVars.Contains(sess))
                    {
                        WebPage.Session.Remove(sess);
                        m_PageVariables.Remove(sess);
                        break;
                    }
                }// Inner loop
            }// Outer loop
            // Rewritten even when nothing was removed.
            WebPage.Session[SESSION_PAGEVARS_NAME] = m_PageVariables;               
        }


        public IWebData[] GetUserSession()
        {
            return mWebData[SessionDataType.UserSession];
        }

        public IWebData[] GetApplication()
        {
            return mWebData[SessionDataType.Application]; ;
        }

        public IWebData[] GetGlobalCache()
        {
            return mWebData[SessionDataType.GlobalCache];
        }



        /// <summary>
        /// Clears the per-user session, then application state, then the cache, each filtered
        /// against the configured IWebData list. Application state and the cache are shared by
        /// every user of the site.
        /// </summary>
        public void Flush(HttpContext context, bool isNewWorkflow)
        {
            if (context == null)
            {
                throw new ArgumentException("context");
            }
            RemoveSession(SessionDataType.UserSession, context, isNewWorkflow);
            RemoveSession(SessionDataType.Application, context, isNewWorkflow);
            RemoveCache(SessionDataType.GlobalCache, context);

        }

        /// <summary>
        /// Unlisted keys are always removed. Listed Application keys are always kept, and listed
        /// session keys are kept unless isNewWorkflow is true and the entry is not sticky. Example:
        /// with A sticky and B not, session keys A, B and C lose B and C when isNewWorkflow is
        /// true, and only C when it is false.
        /// </summary>
        private void RemoveSession(SessionDataType sessionType,
            HttpContext context,
            bool isNewWorkflow)
        {
            IList<string> sKeyToRemove = new List<string>();
            ICollection sessionKeys = null;
            IWebData[] webData = null;

            if (sessionType == SessionDataType.UserSession)
            {
                sessionKeys = context.Session.Keys;
                webData = GetUserSession();
            }
            else if (sessionType == SessionDataType.Application)
            {
                sessionKeys = context.Application.Keys;
                webData = GetApplication();
            }

            // Build key to remove list
            if (sessionKeys != null && (webData != null && webData.Length > 0))
            {
                // Keys are only collected here and removed afterwards, so the collection is not
                // changed while it is being enumerated.
                foreach (object key in sessionKeys)
                {
                    string sKey = (string)key;
                    bool bRemove = true;
                    foreach (IWebData data in webData)
                    {
                        if ((sessionType == SessionDataType.Application)
                            && sKey.Equals(data.Name))
                        {
                            bRemove = false;
                            break;
                        }
                        else if (sKey.Equals(data.Name)
                            && !(!data.IsSticky && isNewWorkflow))
                        {
                            bRemove = false;
                            break;
                        }
                    }

                    if (bRemove)
                        sKeyToRemove.Add(sKey);
                }
            }

            // With no configured entries, the whole store is cleared rather than left alone.
            if (webData == null || webData.Length == 0)
            {
                if (sessionType == SessionDataType.UserSession)
                {
                    FlushAllSession(context);
                }
                else if (sessionType == SessionDataType.Application)
                {
                    FlushAllApplicationSession(context);
                }
            }
            else if (sessionType == SessionDataType.UserSession)
            {
                foreach (string key in sKeyToRemove)
                {
                    string sKey = (string)key;
                    context.Session.Remove(sKey);
                }
            }
            else if (sessionType == SessionDataType.Application)
            {
                foreach (string key in sKeyToRemove)
                {
                    string sKey = (string)key;
                    context.Application.Remove(sKey);
                }
            }
        }

        private void RemoveCache(SessionDataType sessionType, HttpContext context)
        {
            IList<string> sKeyToRemove = new List<string>();
            IWebData[] webData = null;

            Cache mCache = context.Cache; 
            webData = GetGlobalCache();
            IDictionaryEnumerator enumerator = mCache.GetEnumerator();

            while (enumerator.MoveNext()) 
            {
                string sKey = (string)enumerator.Key;
                bool bRemove = true;

                if (webData != null)
                foreach (IWebData data in webData)
               {
                   if (sKey.Equals(data.Name))
                   {
                       bRemove = false;
                       break;
                    }
               }
                if (bRemove)
                    sKeyToRemove.Add(sKey);
            }

            foreach (string key in sKeyToRemove)
            {
                string sKey = (string)key;
                context.Cache.Remove(sKey);
            }
        }

        /// <summary>
        /// Unlike Flush, this keeps nothing. Application.Clear empties state shared by all users,
        /// including the entry SessionVariables.SessionManager reads.
        /// </summary>
        public void FlushAll(HttpContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            FlushAllSession(context);
            FlushAllApplicationSession(context);
            FlushAllCache(context);
        }


        private void FlushAllSession(HttpContext context)
        {
            context.Session.Clear();
        }

        private void FlushAllApplicationSession(HttpContext context)
        {
            context.Application.Clear();
        }

        private void FlushAllCache(HttpContext context)
        {
            IList<string> sKeyToRemove = new List<string>();
            // Keys are copied first and removed in a second loop so the cache is not changed
            // during enumeration.
            IDictionaryEnumerator enumerator = context.Cache.GetEnumerator();
            while (enumerator.MoveNext())
            {
                sKeyToRemove.Add((string)enumerator.Key);
            }
            foreach (string key in sKeyToRemove)
            {
                context.Cache.Remove(key);
            }
        }


        #region private members

        private Dictionary<SessionDataType, IWebData[]> mWebData;

        private static string _SessionID_LoginErrorCode = "LoginErrorCode";
        /// <summary>
        /// Goes through HttpContext.Current rather than the wrapped page, so it needs a current
        /// request with session state. It uses the same key as SessionVariables.LoginErrorCode, so
        /// both read and write one value.
        /// </summary>
        public static string LoginErrorCode
        {
            get { return System.Web.HttpContext.Current.Session[_SessionID_LoginErrorCode] as string; }
            set { System.Web.HttpContext.Current.Session[_SessionID_LoginErrorCode] = value; }
        }
        #endregion
    }
}
