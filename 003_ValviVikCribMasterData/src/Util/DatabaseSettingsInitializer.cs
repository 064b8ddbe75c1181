using System;
using System.Configuration;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;
using Csla.WORMapper;
using ValviVik.CribMaster.Util;
using DatabaseResetAttribute=Csla.WORMapper.Util.DatabaseResetAttribute;
using ResetPriority = Csla.WORMapper.Util.ResetPriority;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Registered to run OnDatabaseReset, with low priority, whenever a database's object space is
    /// reset.
    /// </summary>
    [DatabaseResetAttribute("OnDatabaseReset", "", ResetPriority.Low)]
    public class DatabaseSettingsInitializer
    {
        public const int DEFAULT_QUERY_TIMEOUT = 15;

        /// <summary>
        /// Static constructor for the DatabaseSettingsInitializer class.
        /// </summary>
        static DatabaseSettingsInitializer()
        {
            // Subscribed once per app domain, so the handler is in place before any lookup of a
            // missing key.
            Csla.WORMapper.Cfg.MissingDatabaseKey += new Csla.WORMapper.Cfg.MissingDatabaseKeyEventHandler(Cfg_MissingDatabaseKey);
        }

        private static void Cfg_MissingDatabaseKey(object sender, Csla.WORMapper.Cfg.MissingDatabaseKeyEventArgs args)
        {
            // Only the CNS item key is redirected. Other missing keys are left unhandled.
            if(args.DatabaseKey.Equals(CommonItem.DatabaseKey))
            {
                try
                {
                    // If the DefaultCNSConnection is defined, and its value isn't "false" (case insensitive)
                    // treat CNS_ITEM as being in the _BASE database.
                    string defaultCNSConnection = System.Configuration.ConfigurationManager.AppSettings["DefaultCNSConnection"];
                    // An absent setting counts as enabled. Only the literal "false", in any case,
                    // turns the fallback off.
                    if(!"false".Equals(defaultCNSConnection, StringComparison.OrdinalIgnoreCase))
                    {
                        ConnectionStringSettings baseConnSettings = Cfg.GetConnectionSettings(GlobalSettings.DatabaseKey);

                        args.Connectionstring = baseConnSettings.ConnectionString;
                        args.ProviderName = baseConnSettings.ProviderName;
                        args.Handled = true;
                    }
                }
                catch(Exception){}
            }
        }

        /// <summary>
        /// This method is called when the <see cref="Wilson.ORMapper.ObjectSpace"/> associated with this settings object is created.
        /// </summary>
        /// <param name="databaseKey">A <see cref="String"/> value containing the database key. Used to call Cfg.GetObjectSpace()</param>
        public static void OnDatabaseReset(string databaseKey)
        {
            ObjectSpace objectSpace = Cfg.GetObjectSpace(databaseKey);

            if (objectSpace.Context.Provider.IsOracleProvider)
            {
                objectSpace.Context.Provider.PageQueryHint = LocalSettingsCache.Get("Advanced", "ListOptimizerHint", "FIRST_ROWS");
            }

            // Ensure that the ComparerHandler for WORM is enabled and sensible
            Csla.WORMapper.Cfg.TableSchemaComparer = InSameSchema;

            // Find the "DateLastRecalculated" field for the STATION Entity and set the ConcurrencyType to None
            EntityMap em = Cfg.GetObjectSpace(databaseKey).Context.Mappings[typeof(STATION)];
            if (em != null)
            {
                FieldMap fm = em.GetFieldMap("DateLastRecalculated");
                // This turns off the concurrency check on this column, so a recalculation date
                // written elsewhere does not make a STATION update fail. A missing field throws
                // here.
                fm.ConcurrencyType = Wilson.ORMapper.ConcurrencyType.None;
            }

            if (objectSpace.Context.Provider.Provider == Provider.SqlClient
                || objectSpace.Context.Provider.Provider == Provider.SqlClient2005
                || objectSpace.Context.Provider.IsOracleProvider)
            {
                StringParameterType paramType = StringParameterType.NVarChar;

                // Check to see if this is specified in the config file
                string paramValue = System.Configuration.ConfigurationManager.AppSettings["StringParameterType"];
                if(!string.IsNullOrEmpty(paramValue))
                {
                    // The parse is case-insensitive. An unrecognized name throws and aborts the
                    // rest of the reset.
                    paramType = (StringParameterType) Enum.Parse(typeof(StringParameterType), paramValue, true);
                }
                
                objectSpace.Context.Connection.StringParameterType = paramType;
            }

            // Set the timeout to 15 (or the value set from the INI file).
            ApplySQLQueryTimeout(objectSpace);

            // Applies only to the base database, and only when delta updates are enabled in the
            // global settings.
            if (SchemaCategory.Base.ToString().Equals(databaseKey)
                && GlobalSettingsCache.Get("Advanced", "EnableDeltaUpdates", false))
            {
                var deltaTypes = new Type[] { 
                    typeof(EMPLOYEE), 
                    typeof(INVENTRY), 
                    typeof(User1),
                    typeof(User2),
                    typeof(User3),
                    typeof(User4),
                    typeof(User5),
                    typeof(User6)};

                // Find the "MonthToDate", "WeekToDate", "YearToDate" field for 
                // the EMPLOYEE and INVENTRY entities and set the ConcurrencyType to "Improved".
                var publishCounterNames = new string[] {"MonthToDate", "WeekToDate", "YearToDate"};
                foreach (var type in deltaTypes)
                {
                    var map = Cfg.GetObjectSpace(databaseKey).Context.Mappings[type];
                    foreach (var name in publishCounterNames)
                    {
                        var fm = map.GetFieldMap(name);
                        // Improved concurrency applies to the period counters of each listed
                        // entity. Every listed type must map all three fields, or this throws.
                        fm.ConcurrencyType = Wilson.ORMapper.ConcurrencyType.Improved;
                    }
                }
            }

        }

        internal static void ApplySQLQueryTimeout(ObjectSpace objectSpace)
        {
            // We are not allowed to set CommandTimeout through Postgres (otherwise exception will be thrown)
            if (objectSpace.Context.Provider.Provider != Provider.Postgres)
            {
                try
                {
                    objectSpace.Context.Connection.CommandTimeout = DatabaseSettingsInitializer.SQLQueryTimeout;
                }
                catch (Exception ex)
                {
                    WxException.LogException("Error attempting to set CommandTimeout (ignored):" + ex.Message);
                }
            }
        }

        /// <summary>
        /// -1 marks the value as not yet computed. Once resolved, it is cached for the life of the
        /// process.
        /// </summary>
        private static int _sqlQueryTimeout = -1;
        private static int SQLQueryTimeout
        {
            get
            {
                if (_sqlQueryTimeout == -1)
                {
                    string sSQLQueryTimeout = System.Configuration.ConfigurationManager.AppSettings["SQLQueryTimeout"];
                    // A missing, non-numeric or negative config value falls back first to the
                    // client's local setting, and then to 15.
                    if (string.IsNullOrEmpty(sSQLQueryTimeout)
                        || !Int32.TryParse(sSQLQueryTimeout, out _sqlQueryTimeout)
                        || _sqlQueryTimeout < 0)
                    {
                        if (Csla.ApplicationContext.ExecutionLocation == Csla.ApplicationContext.ExecutionLocations.Client)
                            _sqlQueryTimeout = LocalSettingsCache.Get("Options\\Performance", "ODBCQueryTimeout", DatabaseSettingsInitializer.DEFAULT_QUERY_TIMEOUT);

                        // This also covers the server, where a failed TryParse has left 0. A zero
                        // config value, however, is kept as is.
                        if (_sqlQueryTimeout < 0)
                            _sqlQueryTimeout = DatabaseSettingsInitializer.DEFAULT_QUERY_TIMEOUT;
                    }
                }
                return _sqlQueryTimeout;
            }
        }

        /// <summary>
        /// Gets whether the table names are in the same schema 
        /// </summary>
        /// <param name="table1"></param>
        /// <param name="table2"></param>
        /// <returns></returns>
        public static bool InSameSchema(string table1, string table2)
        {
            SchemaCategory cat1, cat2;
            if (GetSchemaCategory(table1, out cat1) && GetSchemaCategory(table2, out cat2))
            {
                return InSameSchema(cat1, cat2);
            }
            else
                return false;
        }

        private static ListDictionary _SchemaLookup;
        private static ListDictionary SchemaLookup
        {
            get
            {
                if (_SchemaLookup == null)
                {
                    _SchemaLookup = new ListDictionary();
                }
                return _SchemaLookup;
            }
        }

        /// <summary>
        /// Connection strings are cached per category. The check is repeated under the lock so
        /// concurrent callers add each key only once.
        /// </summary>
        private static string GetSchemaConnectionString(SchemaCategory cat)
        {
            ConnectionDescriptor cd;

            if (!SchemaLookup.Contains(cat))
            {
                cd = Csla.WORMapper.Cfg.GetConnectionDescriptor(cat.ToString());

                lock (SchemaLookup)
                {
                    if (!SchemaLookup.Contains(cat))
                        SchemaLookup.Add(cat, (cd == null) ? String.Empty : cd.GeneratedConnectionString);
                }
            }

            return SchemaLookup[cat].ToString();
        }

        /// <summary>
        /// Checks to see if the given schema categories are in the same schema.
        /// </summary>
        /// <param name="cat1"></param>
        /// <param name="cat2"></param>
        /// <returns>True if they are.</returns>
        public static bool InSameSchema(SchemaCategory cat1, SchemaCategory cat2)
        {
            if (cat1 == cat2)
                return true;
            else
            {
                string cs1 = GetSchemaConnectionString(cat1);
                string cs2 = GetSchemaConnectionString(cat2);

                return string.Equals(cs1, cs2, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets the schema category
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="cat"></param>
        /// <returns></returns>
        public static bool GetSchemaCategory(string tableName, out SchemaCategory cat)
        {
            bool retVal = true;
            // Tables named with a UDF prefix are always treated as base-schema tables, with no
            // type lookup.
            if(tableName.StartsWith("UDF", StringComparison.OrdinalIgnoreCase))
                cat = SchemaCategory.Base;
            else
            {
                Type type = DataHelper.Global.GetEntityType(tableName);
                retVal = GetSchemaCategory(type, out cat);
            }

            return retVal;
        }

        /// <summary>
        /// Gets the schema category
        /// </summary>
        /// <param name="type"></param>
        /// <param name="cat"></param>
        /// <returns></returns>
        public static bool GetSchemaCategory(Type type, out SchemaCategory cat)
        {
            bool retVal = true;

            if (type != null)
            {
                try
                {
                    // Calls the entity type's static GetSchemaCategory. Any failure, such as the
                    // method not being present, reports false with Base.
                    cat = (SchemaCategory) MethodCaller.CallMethodIfImplemented(type, "GetSchemaCategory", BindingFlags.Public | BindingFlags.Static);
                    retVal = true;
                }
                catch
                {
                    cat = SchemaCategory.Base;
                    retVal = false;
                }
            }
            else
                cat = SchemaCategory.Base;

            return retVal;
        }
    }
}
