/*
 * Builds a read-only list with one schema check per mapped table in the Base database and, when it
 * is configured, the CNS database.
 */
using System;
using Csla.WORMapper;
using System.Collections.Generic;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data.Schema
{
    [Serializable]
    public class SchemaCheckList : Csla.ReadOnlyListBase<SchemaCheckList, SchemaCheck>
    {
        public static SchemaCheckList GetList()
        {
            return Csla.DataPortal.Fetch<SchemaCheckList>(null);
        }



        protected override void DataPortal_Fetch(object criteria)
        {
            // The list is unlocked only while loading so that Add can be called, then locked
            // again.
            IsReadOnly = false;
            LoadClasses("Base");
            if (!Cfg.IsEmptyDatabaseConfiguration("CNS")) LoadClasses("CNS");
            IsReadOnly = true;
        }

        private void LoadClasses(string databaseKey)
        {
            ObjectSpace osOraMap = Cfg.GetObjectSpace(databaseKey);
            if (osOraMap == null)
                // We might not have any data base configured
                // if this is the case then simply return
                return;

            SchemaCheck child;
            string typename;
            string strTableName;
            Type type;

            List<string> lstClasses =
                DatabaseHelper.GetMappedEntityTypes(databaseKey);
            // Sorting by class name gives an alphabetical order within each database, and Base
            // entries always come before CNS ones.
            lstClasses.Sort();
            foreach (string classname in lstClasses)
            {
                strTableName = osOraMap.Context.Mappings[classname].Table;
                // Mappings without a table, and tables whose name ends in SESSIONDATA in any
                // casing, get no check.
                if (string.IsNullOrEmpty(strTableName) ||
                    strTableName.EndsWith("SESSIONDATA",
                        StringComparison.OrdinalIgnoreCase)) continue;
                typename = osOraMap.Context.Mappings[classname].Type;
                // The type name is resolved case-sensitively without throwing, so an unknown type
                // name yields null here rather than an exception.
                type = Type.GetType(typename, false, false);
                child = SchemaCheck.Create(strTableName, type, databaseKey);
                Add(child);
            }
        }
    }
}
