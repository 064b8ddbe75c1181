using System;
using System.Collections.Generic;
using Csla;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Provides a context-agnostic mechanism by which external
    /// consumers of DataHelper can inform the system that they
    /// are indeed in the middle of importing data. This can be 
    /// useful if you want to change the behavior of a class based on
    /// the whether or not the system is in the process of importing data.
    /// For example, "Should we not be enforcing required fields while importing data?"
    /// </summary>
    public static class ImportContext
    {
        /// <summary>
        /// Importing is signalled by the presence of this key in the CSLA local context, whatever
        /// its value holds.
        /// </summary>
        public const string IMPORT_TABLES = "__IMPORT_TABLES";

        public static bool IsImporting
        {
            get { return ApplicationContext.LocalContext[IMPORT_TABLES] != null; }
        }

        /// <summary>
        /// Gets an <see cref="IList{T}"/> of <see cref="Type"/> instances that represent
        /// the types of tables that are currently being imported.
        /// </summary>
        /// <returns></returns>
        public static IList<Type> GetImportTableTables()
        {
            // Returns null when not importing, or when the stored value is not an IList of Type.
            return ApplicationContext.LocalContext[IMPORT_TABLES] as IList<Type>;
        }

        /// <summary>
        /// Determines whether or not the data system is currently in the process
        /// of importing data into the given table. In other words, if you call DataHelper.SetImportTables earlier
        /// in the process and haven't cleared it since that 
        /// point, it will return true here.
        /// </summary>
        /// <remarks>
        /// If a user is legacy-importing data via a Merge Settings file, 
        /// those settings are known to CMAgent. The client will not know that it
        /// is, in fact, importing data.  Foreign key validation should be a handled by storprocs 
        /// if a merge setting is in use
        /// </remarks>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsImportIntoTable(Type type)
        {
            IList<Type> types = GetImportTableTables();
            return (types != null && types.Contains(type));
        }
    }
}
