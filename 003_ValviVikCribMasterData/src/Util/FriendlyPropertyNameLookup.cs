using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using ValviVik.CribMaster.Util;
using Csla.WORMapper.Util;
using Csla.Validation;
using System.Reflection;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// This class provides an omnibus of utility functions to provide
    /// friendly property names for use in error messages and reports.
    /// </summary>
    /// <remarks>
    /// Provides friendly names that can be used in UI and error messages.
    /// 
    /// Uses the DisplayColumn attributes of the properties.  Falls back on
    /// prefix stripping and inserting spaces before capitals.
    /// </remarks>
    [DatabaseReset("OnDatabaseReset")]
    public static class FriendlyPropertyNameLookup
    {
        //All lookups are cached separately in two dictionaries.  One holds the
        //registered GetFriendlyPropertyName handlers by type, and the other is the 
        //cache for the names themselves.
        private static HybridDictionary RegistrationTable
        {
            get
            {
                return SingletonRegistrationTable._singleton;
            }
        }
        private static Dictionary<string, string> LookupTable
        {
            get
            {
                return SingletonLookupTable._singleton;
            }
        }

        //RegisterNameHandler needs to be called to register the name handler
        //for a class.
        public static void RegisterNameHandler(Type type, RuleArgs.GetFriendlyPropertyNameHandler handler)
        {
            RegistrationTable[type] = handler;
        }
        public static bool IsRegistered(Type type)
        {
            return RegistrationTable.Contains(type);
        }

        /// <summary>
        /// The cache key uses the type's short name, so types with the same name in different
        /// namespaces share cache entries.
        /// </summary>
        private static string GetHashKey(Type type, string PropertyName)
        {
            return string.Concat(type.Name, '.', PropertyName);
        }

        /// <summary>
        /// Returns an empty string when no handler is registered for the exact runtime type.
        /// Handlers of base types are not consulted.
        /// </summary>
        private static string GetFriendlyName(object target, string propertyName)
        {
            string friendlyName;
            bool retval = false;

            Type t = target.GetType();
            RuleArgs.GetFriendlyPropertyNameHandler handler = (RuleArgs.GetFriendlyPropertyNameHandler)RegistrationTable[t];

            if (handler != null)
            {
                Dictionary<string, string> dict;
                string hashKeyString = GetHashKey(t, propertyName);
                // The lock guards only the lookup. The handler runs outside it, so two threads may
                // both compute a name, and the first one stored wins.
                lock (dict = LookupTable)
                {
                    retval = LookupTable.TryGetValue(hashKeyString, out friendlyName);
                }
                if (!retval)
                {
                    // Whatever the handler returns is cached, including an empty name, so a failed
                    // lookup is not retried.
                    retval = handler(target, propertyName, out friendlyName);
                    lock (dict = LookupTable)
                    {
                        if (!LookupTable.ContainsKey(hashKeyString))
                        {
                            LookupTable.Add(hashKeyString, friendlyName);
                        }
                    }
                }
            }
            else
                friendlyName = String.Empty;
            return friendlyName;
        }

        public static string ExtractNameFromDisplayColumnAttribute(Type type, string propertyName)
        {
            string friendlyName = String.Empty;
            // Only public properties declared on the type or inherited are found. A missing
            // property yields an empty string.
            PropertyInfo pi = type.GetProperty(propertyName);
            if (pi != null)
            {
                // Inherited attributes are not searched, and only the first DisplayColumn
                // attribute is used.
                object[] attrs = pi.GetCustomAttributes(typeof(DisplayColumnAttribute), false);
                if (attrs.Length > 0)
                {
                    friendlyName = ((DisplayColumnAttribute)attrs[0]).Caption;
                }
            }
            return friendlyName;
        }
        public static string StripPrefix(string prefix, string propertyName)
        {
            // The prefix match ignores case. For example, prefix "bin" on "BINLocation" yields
            // "Location" after space insertion.
            if (propertyName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) 
                return StringUtility.InsertSpacesBeforeCapitals(propertyName.Substring(prefix.Length));
            else 
                return StringUtility.InsertSpacesBeforeCapitals(propertyName);
        }

        //Looks up the friendly name through the handler registered for the
        //target's type, using the cache.
        public static bool GetFriendlyPropertyName(object target, string propertyName, out string friendlyName)
        {
            string result = GetFriendlyName(target, propertyName);
            // An empty name is reported as failure, so callers fall back to their own naming.
            if (string.IsNullOrEmpty(result))
            {
                friendlyName = String.Empty;
                return false;
            }
            friendlyName = result;
            return true;
        }
        /// <summary>
        /// Reset the friendly name handler.
        /// </summary>
        /// <param name="databaseKey">
        /// The database/Crib Key (name)
        /// </param>
        public static void OnDatabaseReset(string databaseKey)
        {
            // Reinstalls this lookup as the global friendly-name handler whenever a database is
            // reset. The database key is not used.
            RuleArgs.NameHandler = new RuleArgs.GetFriendlyPropertyNameHandler(GetFriendlyPropertyName);
        }
        public static bool DefaultGetFriendlyPropertyName(object target, string propertyName, out string friendlyName)
        {
            friendlyName = ExtractNameFromDisplayColumnAttribute(target.GetType(), propertyName);
            return !String.IsNullOrEmpty(friendlyName);
        }

        /// <summary>
        /// Static dictionaries live for the whole process and are never cleared here, including on
        /// a database reset.
        /// </summary>
        private sealed class SingletonLookupTable
        {
            public SingletonLookupTable()
            {
            }
            public static Dictionary<string, string> _singleton = new Dictionary<string,string>();
        }

        private sealed class SingletonRegistrationTable
        {
            public SingletonRegistrationTable()
            {
            }

            public static HybridDictionary _singleton = new HybridDictionary();
        }
    }
}
