using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper.Internals;

namespace ValviVik.CribMaster.Data.DW
{
    /// <summary>
    /// Helper class used for translating or obtaining warehouse-related types.
    /// </summary>
    [DatabaseReset("OnDatabaseReset", "WH", ResetPriority.Critical)]
    public class Utility
    {
        #region type related methods
        /// <summary>
        /// Gets the warehouse counterpart of a crib-related type.
        /// </summary>
        /// <param name="source">The crib-related type.</param>
        /// <returns>The warehouse-related counterpart of the specified type, 
        /// or <c>null</c> if the specified type is already part of the warehouse.</returns>
        public static Type GetWarehouseType(Type source)
        {
            // Null input, or a type already in the DW namespace, yields null rather than a lookup.
            Type value = null;
            if (source != null && !IsWarehouseType(source))
                value = Type.GetType("ValviVik.CribMaster.Data.DW." + source.Name, false, true);
            return value;
        }

        /// <summary>
        /// Gets the crib counterpart of a warehouse-related type.
        /// </summary>
        /// <param name="source">The warehouse-related type.</param>
        /// <returns>The crib-related counterpart of the specified type,
        /// or <c>null</c>, if the specified type is not related within the warehouse.</returns>
        public static Type GetBaseType(Type source)
        {
            Type value = null;
            if (IsWarehouseType(source))
                value = Type.GetType("ValviVik.CribMaster.Data." + source.Name, false, true);
            return value;
        }

        /// <summary>
        /// Determines whether the specified type is within the warehouse's scope.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>
        /// <c>true</c> if the type is within the warehouse namespace. <c>false</c> otherwise.
        /// </returns>
        public static bool IsWarehouseType(Type type)
        {
            // Namespace is null for types in the global namespace, so such a type throws here;
            // GetBaseType passes its argument straight in, so a null type throws too.
            return type.Namespace.EndsWith(".DW");
        }

        /// <summary>
        /// The database has been supplanted at runtime. Perform any necessary cleanup.
        /// </summary>
        /// <param name="databaseKey">The database key.</param>
        public static void OnDatabaseReset(string databaseKey)
        {
            ObjectSpace session = Cfg.GetObjectSpace(databaseKey);
            Assembly asm = Assembly.GetExecutingAssembly();
            Type[] types = asm.GetTypes();

            // Every public, non-generic warehouse class with managed properties gets its static
            // LoadMappings rerun against the new object space, so field maps follow the
            // replacement database.
            foreach (Type type in types)
            {
                if (!type.IsGenericType
               && ! type.IsInterface
               && type.IsPublic
               && IsWarehouseType(type)
               && typeof(IManagedProperty).IsAssignableFrom(type))
                {
                    MethodCaller.CallMethod(type, "LoadMappings", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy, session);
                }
            }
            // SiteProfile's static property registrations are forced after the mappings are
            // rebuilt.
            Csla.Core.FieldManager.FieldDataManager.ForceStaticFieldInit(typeof(SiteProfile));
        }
        #endregion

        #region db metadata check

        /// <summary>
        /// Simple method for loading only those fields that are in the database schema
        /// </summary>
        /// <param name="session"></param>
        /// <param name="destType"></param>
        /// <param name="fields"></param>
        internal static void LoadMappings(ObjectSpace session, Type destType, IList<FieldMap> fields)
        {
            EntityMap m = session.Context.Mappings[destType];
            if (m == null)
                throw new InvalidOperationException(string.Format("No mapping found for type {0}", destType.FullName));
            foreach (FieldMap original in fields)
            {
                // A property already mapped under this alias is skipped, so running this twice
                // adds no duplicate fields.
                if (m.AliasHashTable.ContainsKey(original.PropertyName))
                    continue;
                FieldMap field = original;
                if (!original.IsLookup)
                    m.AddField(field.PropertyName, field.Field, null, field.PropertyName, field.Parameter, PersistType.Both, session.Context.Provider, true);
                else if (!original.IsCustom)
                {
                    // The lookup is added only when its column is not mapped yet; otherwise a
                    // warning is logged and nothing is added.
                    FieldMap fld = m.GetFieldMap(field.Field, false); 
                    // For cross-DB queries, a different WH than the iterated LDB may not contain the requested lookup Table, so that'd throw an exception.                   
                    if (fld == null)
                    {
                        LookupMap lm = (LookupMap)field;
                        // SiteNo is appended to both join lists so the lookup also matches on
                        // site; for example Source "CribNo" becomes "CribNo,SiteNo".
                        string prependedSource = string.Join(",", lm.Source) + ",SiteNo";
                        string prependedDest = string.Join(",", lm.Dest) + ",SiteNo";
                        m.AddLookup(lm.PropertyName, lm.Field, (string)null, lm.PropertyName, lm.Parameter, lm.Table, prependedSource, prependedDest, lm.TableHint, session.Context.Provider, true);
                    }
                    else
                    {
                        StaticLogger<ValviVik.CribMaster.Data.Util.Utilities.Logger>.LogWarn("Skipping possibly duplicate field {0} aliased to property {1}", original.Field, original.PropertyName);
                        continue;
                    }
                }
                else
                    continue;
                // This relies on the add call appending at the end of Fields; a logged
                // duplicate adds nothing and skips this step.
                FieldMap field2 = m[m.FieldCount - 1];
                field2.SetCustomMemberType(field.MemberType);
            }
            // Reset database commands for refresh.
            session.Context.Mappings.RefreshCommands(destType);
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Gets the source fields.
        /// </summary>
        /// <returns>List&lt;FieldMap&gt;.</returns>
        [Serializable]
        internal class SourceFieldsCommand : CommandWithArg<List<FieldMap>, SourceFieldsCommand, Type>
        {
            protected override void DataPortal_Execute()
            {
                ObjectSpace session = Cfg.GetObjectSpace(this._databaseKey);
                EntityMap m = session.Context.Mappings[_arg];
                TransactionContext ctx = TransactionContext.GetTransactionContext("WH");
                // Oracle and SQL Server keep column metadata in different catalogs, so the query
                // is chosen by provider.
                if (ctx.IsOracleDatabase())
                    _result = CheckOracleSchemaStatus(ctx, _arg.Name, m.Fields);
                else
                    _result = CheckMSSQLSchemaStatus(ctx, _arg.Name, m.Fields);
            }
        }

        internal static List<FieldMap> CheckMSSQLSchemaStatus(TransactionContext context, string tableName, IList<FieldMap> list)
        {
            //Get schema metadata
            string schemaCommand = "SELECT TABLE_NAME AS SCHEMATABLE, COLUMN_NAME AS SCHEMACOLUMN FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME={0} ORDER BY COLUMN_NAME";
            var schema = context.GetDataSet(schemaCommand, tableName);
            return SchemaStatusComputer.Check(list, schema);            
        }

        internal static List<FieldMap> CheckOracleSchemaStatus(TransactionContext context, string tableName, IList<FieldMap> list)
        {
            string owner = DataDictionary.GetOracleDefaultTableOwner(context);
            //Get schema metadata
            string schemaCommand = "SELECT TABLE_NAME AS SCHEMATABLE, COLUMN_NAME AS SCHEMACOLUMN FROM ALL_TAB_COLUMNS WHERE TABLE_NAME={0} AND owner = {1} ORDER BY SCHEMATABLE, SCHEMACOLUMN";
            // The table name is upper-cased because Oracle stores unquoted names that way in
            // ALL_TAB_COLUMNS; the owner limits rows to the default schema.
            var schema = context.GetDataSet(schemaCommand, tableName.ToUpperInvariant(), owner);
            return SchemaStatusComputer.Check(list, schema);            
        }

        /// <summary>
        /// Merge of the mapped fields against the schema columns, both sorted by name; only fields
        /// whose column exists, plus lookups whose target column exists, reach Result.
        /// </summary>
        internal class SchemaStatusComputer : ListMergeEngine<FieldMap, DataRow>
        {
            #region factory methods
            public static List<FieldMap> Check(IList<FieldMap> source, DataSet target)
            {
                var comp = new SchemaStatusComputer(source, target.Tables[0].Rows);
                comp.DoMerge();
                return comp.Result;
            }

            private SchemaStatusComputer(IList<FieldMap> source, DataRowCollection target)
            {
                this.Source = new List<FieldMap>(source);
                // The merge walks both lists in order, so fields must be sorted by alias the way
                // the queries sort column names, or matches are missed.
                this.Source.Sort((x, y) => x.FieldAlias.CompareTo(y.FieldAlias)); // assure it's sorted naturally in the case of fluent
                this.Target = target;
                this.Result = new List<FieldMap>();
            }
            #endregion

            #region private properties
            private List<FieldMap> Source { get; set; }
            private DataRowCollection Target { get; set; }
            public List<FieldMap> Result { get; protected set; }
            #endregion

            #region protected methods

            protected override IEnumerable<FieldMap> GetLeftList()
            {
                return this.Source;
            }

            protected override IEnumerable<DataRow> GetRightList()
            {
                return GetRows();
            }

            private IEnumerable<DataRow> GetRows()
            {
                foreach (DataRow tableRow in this.Target)
                    yield return tableRow;
            }

            protected override int Compare(FieldMap leftItem, DataRow rightItem)
            {
                // Case is ignored here, so the ordinal order from the sort above and the database
                // collation must agree for the merge to advance correctly.
                int value = string.Compare(leftItem.FieldAlias, (string)rightItem["SCHEMACOLUMN"], true);
                return value;
            }

            protected override AdvanceFlag MatchedItem(FieldMap leftItem, DataRow rightItem)
            {
                this.Result.Add(leftItem);
                return AdvanceFlag.left | AdvanceFlag.right;
            }

            protected override AdvanceFlag UnmatchedLeftItem(FieldMap leftItem)
            {
                // Since Legacy tables dont stay synchronized, it could be the source has lookup fields
                // that point to a non-existent field. Add back the verification for those fields
                if (leftItem.IsLookup && !leftItem.IsCustom)
                {
                    LookupMap lk = (LookupMap)leftItem;
                    if (Utility.IsExistentField(lk.Table, lk.Field))
                        this.Result.Add(leftItem);
                }
                // no match for fields resident in DB - possibly custom and not added to Schema
                return base.UnmatchedLeftItem(leftItem);
            }
            #endregion
        }
        #endregion

        #region for GUIDNO
        private static string _guidNoField;
        private static string GuidNoField
        {
            get
            {
                // The setting is read once; empty or missing falls back to GUIDNO, and later
                // config changes are not seen.
                if (string.IsNullOrEmpty(_guidNoField))
                {
                    _guidNoField = ConfigurationManager.AppSettings["GuidNoField"];
                    if (string.IsNullOrEmpty(_guidNoField))
                    {
                        _guidNoField = "GUIDNO";
                    }
                }
                return _guidNoField;
            }
        }

        internal static bool MapGuidNoIfExists(ObjectSpace session, Type type)
        {
            bool hasGuidNo = IsExistentField(type.Name, GuidNoField);
            if (hasGuidNo)
            {
                var map = session.Context.Mappings[type];
                // When the column exists it replaces the primary key with _uniqueId and maps it to
                // the GuidNo property.
                map.OverrideKey("_uniqueId", KeyType.Primary);
                map.AddField("_uniqueId", GuidNoField, null, "GuidNo", string.Empty, PersistType.Both, session.Context.Provider, false);
                if (session.CanCreateDynamicSetter)
                {
                    // create dynamic methods up front so they're always available.  
                    map.GetFieldMap("GuidNo").FastSetter = FieldMap.CreateSetter(type, "_uniqueId");
                }
                // Reset database commands for refresh.
                session.Context.Mappings.RefreshCommands(type);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Probes for a column by running a zero-row query; any failure, including a missing table
        /// or connection error, reads as absent.
        /// </summary>
        private static bool IsExistentField(string tableName, string FieldName)
        {
            // Only word characters and . [ ] " $ # @ pass, since both names are formatted straight
            // into the SQL text.
            if (!IsSafeIdentifier(tableName) || !IsSafeIdentifier(FieldName))
                return false;
            try
            {
                string strIfGuidExisted = string.Format("SELECT COUNT({0}) FROM {1} WHERE 1=0", FieldName, tableName);
                SQLCommandScalar.Execute(strIfGuidExisted, "WH");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool IsSafeIdentifier(string name)
        {
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[\w\.\[\]""$#@]+$");
        }
        #endregion
    }
}
