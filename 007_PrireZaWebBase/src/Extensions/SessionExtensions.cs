using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PrireZa.Web.Base.Session;
using System.Web.SessionState;

namespace PrireZa.Web.Base.Extensions {
    /// <summary>
    /// Session helpers that accept HttpSessionState or HttpSessionStateBase; values are stored
    /// under pageId + key, and each stored key is also recorded against a page so the page's values
    /// can be cleared together.
    /// </summary>
    public static class SessionExtensions {

        /// <summary>
        /// Maps a page id to the full session keys stored for it; created lazily in the current
        /// request's session, so it needs an active HttpContext with session state.
        /// </summary>
        public static Dictionary<string, List<string>> pageList {
            get {
                if(HttpContext.Current.Session["CMSession_pageList"] == null)
                    HttpContext.Current.Session["CMSession_pageList"] = new Dictionary<string, List<string>>();
                return HttpContext.Current.Session["CMSession_pageList"] as Dictionary<string, List<string>>;
            }
        }

        /// <summary>
        /// Gets an anonymous object of type T from a Session.
        /// </summary>
        /// <typeparam name="T">The anonymous type of the object to get.</typeparam>
        public static T Get<T>(this ICollection collection) {
            return collection.Get<T>(typeof(T).Name, null);
        }

        public static T Get<T>(this ICollection collection, string key, string pageId = null) {
            object obj = null;
            // A collection that is neither session type becomes null here, and every call then
            // does nothing or returns default(T).
            if((collection as HttpSessionState) == null) {
                collection = collection as HttpSessionStateBase;
            }

            // ensure Session is not null
            dynamic session = collection;
            if(session != null) {

                // The page id is a plain string prefix: pageId "p1" with key "Order" reads
                // "p1Order", and a null page id reads "Order".
                obj = session[pageId + key];

                // Occasionally sessions can be out of sync and the wrong object type
                // is returned resulting in a cryptic exception. This error is thrown if the 
                // object type does not match the db key requested.
                if(obj != null && !(typeof(T).IsAssignableFrom(obj.GetType())))
                    throw new Exception("Type '" + typeof(T).Name + "' doesn't match the type of the object retreived ('" + obj.GetType().Name + "').");
            }

            // A missing entry with a value type T throws on this cast rather than returning the
            // default.
            return (T)obj;
        }

        /// <summary>
        /// Store an object in the session with the unique key provided. 
        /// </summary>
        /// <typeparam name="T">The anonymous type of the object to store in the session.</typeparam>
        /// <param name="key">The key of the variable in the session</param>
        /// <param name="obj">The instance of the variable to place in the session</param>
        public static void Put<T>(this ICollection collection, T obj, string key, string pageId = null) {
            if((collection as HttpSessionState) == null) {
                collection = collection as HttpSessionStateBase;
            }
            
            // ensure Session is not null
            dynamic session = collection;
            if(session != null)
            {
                // The prefixed key is what gets tracked, so ClearPage and Remove must see the same
                // prefix.
                key = pageId + key;
                session[key] = obj;
                // A value stored without a page id sits under the bare key but is still tracked
                // against the current page, so ClearPage on that page removes it too.
                if(String.IsNullOrEmpty(pageId))
                    pageId = CMSession.GetPageId();
                List<string> pageKeys;
                if(!pageList.TryGetValue(pageId, out pageKeys)) {
                    pageKeys = new List<string>();
                    pageKeys.Add(key);
                    pageList.Add(pageId, pageKeys);
                } else {
                    // The Contains check keeps repeated Puts of the same key from adding duplicate
                    // entries to the page's list.
                    if(!pageKeys.Contains(key)) {
                        pageKeys.Add(key);
                        pageList[pageId] = pageKeys;
                    }
                }
            }
        }

        public static T Page<T>(this ICollection collection) {
            return collection.Get<T>(typeof(T).Name, null);
        }
        public static T Page<T>(this ICollection collection, string key) {
            return collection.Get<T>(key, null);
        }
        public static void Page<T>(this ICollection collection, string key, T value, string pageId = null) {
            // The pageId argument is not passed on; the value is stored under the bare key and
            // tracked against the current page.
            collection.Put<T>(value, key, null);
        }
        public static void Put<T>(this ICollection collection, T obj) {
            collection.Put<T>(obj, typeof(T).Name, null);
        }
        public static void Remove(this ICollection collection, string key, string pageId = null) {
            if((collection as HttpSessionState) == null) {
                collection = collection as HttpSessionStateBase;
            }

            // ensure Session is not null
            dynamic session = collection;
            if(session != null) {
                key = pageId + key;
                // The entry is set to null rather than removed, so the key stays in the session
                // with a null value.
                session[key] = null;
                if(String.IsNullOrEmpty(pageId))
                    pageId = CMSession.GetPageId();
                List<string> pageKeys;
                if(pageList.TryGetValue(pageId, out pageKeys)) {
                    if(pageKeys.Remove(key)) {
                        pageList[pageId] = pageKeys;
                    }
                }
            }
        }

        /// <summary>
        /// Clears all session values associated with the page
        /// </summary>
        public static void ClearPage(this ICollection collection, string pageId = null) {

            if((collection as HttpSessionState) == null) {
                collection = collection as HttpSessionStateBase;
            }

            // ensure Session is not null
            dynamic session = collection;
            if(session != null) {
                if(String.IsNullOrEmpty(pageId))
                    pageId = CMSession.GetPageId();
                List<string> pageKeys;
                if(pageList.TryGetValue(pageId, out pageKeys)) {
                    // Keys are nulled in the session before the page's tracking entry is dropped;
                    // a page with nothing tracked is left untouched.
                    foreach(string s in pageKeys) {
                        session[s] = null;
                    }
                    pageList.Remove(pageId);
                }
            }
        }

        /// <summary>
        /// Registers session variables against the specified page 
        /// for cleanup
        /// </summary>
        public static void Register(this ICollection collection, string[] keys, string pageId = null) {
            if((collection as HttpSessionState) == null) {
                collection = collection as HttpSessionStateBase;
            }
            
            // ensure Session is not null
            dynamic session = collection;
            if(session != null) {
                // The prefix is taken before pageId may be filled in below, so keys registered
                // without a page id stay unprefixed while being tracked against the current page.
                string keyPrefix = pageId;
                foreach(string key in keys) {
                    string pageKey = (keyPrefix + key);
                    if(String.IsNullOrEmpty(pageId))
                        pageId = CMSession.GetPageId();
                    List<string> pageKeys;
                    if(!pageList.TryGetValue(pageId, out pageKeys)) {
                        pageKeys = new List<string>();
                        pageKeys.Add(pageKey);
                        pageList.Add(pageId, pageKeys);
                    } else {
                        if(!pageKeys.Contains(pageKey)) {
                            pageKeys.Add(pageKey);
                            pageList[pageId] = pageKeys;
                        }
                    }
                }
            }
        }
    }
}
