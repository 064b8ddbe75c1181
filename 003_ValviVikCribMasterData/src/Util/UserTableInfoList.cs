/*
 * Keeps one process-wide list of user table settings, loaded lazily on the first read of
 * GlobalList and dropped by ClearGlobalList or a database reset, so the next read fetches it
 * again. A fetch made while no list is cached loads one UserTableInfo for each index 0 through 5.
 * A fetch made while a list is cached fills the new list with clones of the cached entries. Saving
 * writes every entry inside one transaction and then ends by throwing
 * ApplicationRestartRequiredException. The debug members report edit levels across the list and
 * its children.
 */
using System;
using System.Collections.Generic;
using Csla;
using ValviVik.CribMaster.Data.Util;
using Csla.WORMapper.Util;
using Csla.WORMapper;
using Csla.Validation;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// UserTableInfoList is a Singleton List.
    /// </summary>
    [DatabaseResetAttribute("OnDatabaseReset", "Base", ResetPriority.Medium)]
    [Serializable]
    public class UserTableInfoList : BusinessListBase<UserTableInfoList, UserTableInfo>, IDebuggable
    {
        /// <summary>
        /// Shared cache behind GlobalList; null means it has not been loaded yet or has been
        /// cleared.
        /// </summary>
        private static UserTableInfoList _list;


        //----------------------------------------------------------------------------------------------------
        // Access to child members.
        //----------------------------------------------------------------------------------------------------

        public UserTableInfo this[string tableName]
        {
            get
            {
                // Linear scan on Table that ignores case; the first match wins, and null is
                // returned when nothing matches.
                foreach (UserTableInfo obj in this)
                    if (string.Compare(tableName, obj.Table, StringComparison.OrdinalIgnoreCase) == 0)
                        return obj;
                return null;
            }
        }


        public static UserTableInfoList GlobalList
        {
            get
            {
                // The first read with no cache runs DataPortal_Fetch, which finds _list still null
                // and so loads the six entries from the database.
                if (_list == null)
                {
                    _list = DataPortal.Fetch<UserTableInfoList>(null);
                }
                return _list;

            }
            set
            {
                _list = value;
            }

        }

        public bool IsUsed(UserTableInfo.context context)
        {
            bool bIsUsed = false;
            // True as soon as any entry reports use in the given context; an empty list gives
            // false.
            foreach (UserTableInfo u in this)
            {
                if (u.IsUsed(context))
                {
                    bIsUsed = true;
                    break;
                }

            }
            return bIsUsed;
        }


        /// <summary>
        /// Named in this class's DatabaseResetAttribute; discarding the cache makes later reads
        /// reload it for the new database.
        /// </summary>
        public static void OnDatabaseReset(string databaseKey)
        {
            ClearGlobalList();
        }

        public static void ClearGlobalList()
        {
            if (_list != null)
            {
                _list = null; 
            }
        }


        /// <summary>
        /// Get all Table entries, cloning the cached list when it is present.
        /// </summary>
        protected override void DataPortal_Fetch(object criteria)
        {
            try
            {
                // List change events stay off while filling, and the finally block turns them back
                // on even if a child fetch throws.
                RaiseListChangedEvents = false;
                if (_list == null) //if cache is empty
                {
                    // One fetch per Criteria index 0 to 5; other code reads GlobalList by these
                    // six positions.
                    for (int i = 0; i < 6; ++i)
                    {
                        UserTableInfo obj = DataPortal.Fetch<UserTableInfo>(new UserTableInfo.Criteria(i));
                        Add(obj);
                    }
                }
                else
                {
                    foreach (UserTableInfo u in _list)
                    {
                        // Each cached entry is cloned, so the new list does not hold the cached
                        // instances themselves.
                        Add(u.Clone());
                    }
                }
            }
            finally
            {
                RaiseListChangedEvents = true;
            }
        }



        /// <summary>
        /// Save UserTableInfoList to database. 
        /// </summary>
        protected override void DataPortal_Update()
        {
            bool bRaiseEvent = false;
            try
            {
                RaiseListChangedEvents = false;
                string databaseKey = GlobalSettings.DatabaseKey;

                // Every entry saves within one transaction for the current database key; if any
                // save throws, bRaiseEvent stays false and no restart exception follows.
                TransactionContext.ExecuteInTransaction(databaseKey, delegate(TransactionContext transaction)
                {
                    foreach (UserTableInfo u in this)
                        u.Save(transaction);
                });
                bRaiseEvent = true;
            }
            finally
            {
                RaiseListChangedEvents = true;
            }
            // Reached only after all saves returned; the update then always ends with this
            // exception.
            if (bRaiseEvent)
                throw new ApplicationRestartRequiredException("User Table configuration changed");
        }

        #region client logging code

        public void DebugOutputEditLevel()
        {
            DebugOutputEditLevel(true);
        }

        public void DebugOutputEditLevel(bool bShowChildren)
        {
            System.Diagnostics.Debug.WriteLine(String.Format(
                "Edit Level is {2} for List type {0}, count {1}: ",
                Debug.TypeToString(this), this.Count, EditLevel));

            if (bShowChildren)
            {
                foreach (UserTableInfo child in this)
                {
                    child.DebugOutputEditLevel();
                }
            }

        }

        public bool DebugParentEditLevelMatchesChildren()
        {
            bool bMatches = true;
            foreach (UserTableInfo child in this)
            {
                if (!child.DebugParentEditLevelMatchesChildren())
                {
                    bMatches = false;
                    break;
                }
            }

            return bMatches;
        }

        public int DebugGetEditLevel
        {
            get { return EditLevel; }
        }

        #endregion
    }
}
