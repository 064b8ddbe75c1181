/*
 * Turns objects and their types into display text, such as captions for property page tabs.
 * GetFriendlyName resolves a type's display name once and caches it in a static dictionary shared
 * by all callers. User tables take their name from UserTableInfoList; other types take it from a
 * DisplayNameAttribute or from their type name with spaces inserted. GetPropertyPageTabText
 * combines that name with whether the object is new, its primary key, or its ToString value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Csla.Core;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace PrireZa.Web.Base.Util
{
    /// <summary>
    /// Summary description for FormattingHelper.
    /// </summary>
    public class FormattingHelper
    {
        #region "SingletonFriendlyNameLookup"
        /// <summary>
        /// Singleton containing our dictionary
        /// </summary>
        private sealed class SingletonFriendlyNameLookup
        {
            /// <summary>
            /// Keyed by Type; GetFriendlyName locks on this dictionary for every read and write,
            /// and code using FriendlyNameLookup directly must lock on it too for the dictionary to
            /// stay consistent across threads.
            /// </summary>
            public static Dictionary<Type, string> _singleton = new Dictionary<Type, string>();
        }
        #endregion //SingletonFriendlyNameLookup

        #region "Static Methods"

        public static Dictionary<Type, string> FriendlyNameLookup
        {
            get
            {
                return SingletonFriendlyNameLookup._singleton;
            }
        }

        public static string GetFriendlyName(object source)
        {
            return GetFriendlyName(source.GetType());
        }
        /// <summary>
        /// Return the friendly name to display instead of the original/default name.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetFriendlyName(Type type)
        {
            string sFriendlyName;
            bool bFound = false;

            // The lock is released while the name is computed, so two threads may both compute it
            // for the same type; the ContainsKey check below keeps the second Add from throwing,
            // and the first stored name stays.
            lock (FriendlyNameLookup)
            {
                bFound = FriendlyNameLookup.TryGetValue(type, out sFriendlyName);
            }   //end of lock

            if (!bFound)
            {
                // Types implementing IUserTableData are looked up by their short type name in the
                // global user table list and use that entry's Name when one exists.
                if (typeof(IUserTableData).IsAssignableFrom(type))
                {
                    UserTableInfo info = UserTableInfoList.GlobalList[type.Name];
                    if (info != null)
                        sFriendlyName = info.Name;
                    else
                        sFriendlyName = ExtractNameFromObjectType(type);
                }
                else
                    sFriendlyName = ExtractNameFromObjectType(type);

                lock (FriendlyNameLookup)
                {
                    if (!FriendlyNameLookup.ContainsKey(type))
                    {
                        // Once cached, a type's name is never recomputed, so later changes to the
                        // user table list are not seen.
                        FriendlyNameLookup.Add(type, sFriendlyName);
                    }
                }   //end of lock
            }

            return sFriendlyName;
        }

        private static string ExtractNameFromObjectType(Type type)
        {
            string sFriendlyName;

            // Only an attribute declared on the type itself counts, since inherit is false;
            // without one, the type name goes through InsertSpacesBeforeCapitals.
            object[] attrs = type.GetCustomAttributes(typeof(DisplayNameAttribute), false);
            if (attrs.Length > 0)
            {
                sFriendlyName = ((DisplayNameAttribute)attrs[0]).DisplayName;
            }
            else
            {
                sFriendlyName = StringUtility.InsertSpacesBeforeCapitals(type.Name);
            }

            return sFriendlyName;
        }

        public static string GetPropertyPageTabText(object o)
        {
            string sTabPageTextOut = string.Empty;
            // A null object gives an empty string.
            if (o != null)
            {
                if (o is IEditableBusinessObject)
                {
                    IEditableBusinessObject busobj = (IEditableBusinessObject)o;
                    // A new business object gets "New " plus the friendly name; no key is looked
                    // up for it.
                    if (busobj.IsNew)
                    {
                        sTabPageTextOut = "New " + GetFriendlyName(o);
                    }
                    else
                    {
                        object oKeyValue;
                        if (busobj is IPrimaryKey)
                        {
                            oKeyValue = ((IPrimaryKey)busobj).GetPrimaryKeyValue();
                        }
                        else
                            oKeyValue = o.ToString();

                        // A string key follows the name after a space, any other key after " #",
                        // e.g. an integer key 17 gives the friendly name followed by " #17".
                        if (oKeyValue is string)
                        {
                            sTabPageTextOut = GetFriendlyName(o) + ' ' + ((string)oKeyValue);
                        }
                        else
                        {
                            sTabPageTextOut = GetFriendlyName(o) + " #" + (oKeyValue).ToString();
                        }
                    }
                }
                else
                {
                    // Objects that are not editable business objects always get the name, a space
                    // and their ToString value.
                    sTabPageTextOut = GetFriendlyName(o) + ' ' + o.ToString();
                }
            }
            return sTabPageTextOut;
        }
        #endregion //Static Methods
    }   //end of class FormattingHelper
}
