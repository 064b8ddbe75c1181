/*
 * Serves application settings stored as GlobalSettings records, keyed by "section_key", through
 * three lazily created cache instances: Base, CNS and Warehouse. Static typed properties and
 * static Get/Write calls all go to Base; reads fall back to a default record that is then cached,
 * and writes look in the cache first, then the store, and otherwise create a new record.
 * IsCacheable decides, from a static exclusion table shared by all instances, which keys bypass
 * the cache. CNSSettingsCache can send reads and writes for the CNS schema through its own
 * commands when that schema is separate from Base. Several paths are taken from the SQLite
 * database file name instead of from stored settings.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;


namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// The attribute refers to OnDatabaseReset by name, and that method clears the singleton
    /// matching the reset database key.
    /// </summary>
    [Serializable()]
    [DatabaseResetAttribute("OnDatabaseReset", "", Csla.WORMapper.Util.ResetPriority.High)]
    public class GlobalSettingsCache : ObjectCache<GlobalSettings, string>, ILocalSettingProvider
    {

        /// <summary>
        /// True only when the "LockDataSource" app setting equals "True", ignoring case; a missing
        /// setting gives null, which compares unequal, so the result is false.
        /// </summary>
        public static readonly bool LockDataSource = bool.TrueString.Equals(ConfigurationManager.AppSettings["LockDataSource"], StringComparison.InvariantCultureIgnoreCase);

        public static readonly int MaxUsageMonths = 24;

        public enum CacheOption { None, Temporary, Permanent }
        private SchemaCategory _databaseKey;
        private CacheOption _cacheOption;

        #region SingleInstanceObjects
        private static GlobalSettingsCache _base = null;
        private static CNSSettingsCache _cns = null;
        private static GlobalSettingsCache _warehouse = null;
        #endregion
        /// <summary>
        /// Built once by the first instance and then shared by all instances; each entry pairs a
        /// text with the way it is matched against a combined key.
        /// </summary>
        private static KeyValuePair<string, CacheFlag>[] GSCacheExclusion;
        private enum CacheFlag { Exact, Prefix, Substring }
        /// <summary>
        /// New instances start with permanent caching and auto-load turned on; the exclusion table
        /// has to exist before IsCacheable runs.
        /// </summary>
        protected GlobalSettingsCache(SchemaCategory databaseKey)
        {
            _databaseKey = databaseKey;
            _cacheOption = CacheOption.Permanent;
            LoadCacheExclusions();
            this.AutoLoad = true;
        }

        #region Singleton Instances

        public static GlobalSettingsCache Base
        {
            get
            {
                // Created on first access; Reset or OnDatabaseReset set the field back to null, so
                // the next access builds a fresh instance.
                if (_base == null)
                    _base = new GlobalSettingsCache(SchemaCategory.Base);
                return _base;
            }
        }

        public static GlobalSettingsCache CNS
        {
            get
            {
                if (_cns == null)
                    _cns = new CNSSettingsCache();
                return _cns;
            }
        }

        public static GlobalSettingsCache Warehouse
        {
            get
            {
                if (_warehouse == null)
                    _warehouse = new GlobalSettingsCache(SchemaCategory.WH);
                return _warehouse;
            }
        }
        #endregion

        #region Strongly typed settings
        public static bool CribSecurity
        {
            // Booleans are stored as integers 1 or 0 under "Options_CribSecurity"; when no record
            // exists, false becomes a default record holding 0.
            get { return Get("Options", "CribSecurity", false); }
            set { Write("Options", "CribSecurity", value); }
        }
        public static string CustomPath
        {
            get
            {
                // With SQLite no custom path is kept: the getter returns an empty string and the
                // setter ignores assignments. Otherwise an empty setting falls back to DataPath
                // plus "Custom".
                if (Csla.WORMapper.DatabaseHelper.GetProvider().Provider == Wilson.ORMapper.Provider.Sqlite)
                    return string.Empty;
                string result = Get("Options", "CustomPath", "");
                if (string.IsNullOrEmpty(result))
                    return System.IO.Path.Combine(DataPath, "Custom");
                return result;
            }
            set
            {
                if (!(Csla.WORMapper.DatabaseHelper.GetProvider().Provider == Wilson.ORMapper.Provider.Sqlite))
                    Write("Options", "CustomPath", value);
            }
        }
        public static string DataPath
        {
            get
            {
                // With SQLite the data path is the folder of the Base database file: for
                // "C:\db\crib.db" the last backslash leaves "C:\db", and a name with no backslash
                // gives an empty string.
                if (Csla.WORMapper.DatabaseHelper.GetProvider().Provider == Wilson.ORMapper.Provider.Sqlite)
                {
                    string path = Csla.WORMapper.Cfg.GetDatabaseName(SchemaCategory.Base.ToString());
                    int last = path.LastIndexOf('\\');
                    if (last > -1)
                        return path.Substring(0, last);
                    else
                        return string.Empty;
                }
                else
                {
                    return Get("Options", "DataPath", "");
                }
            }
            set { Write("Options", "DataPath", value); }
        }
        public static string DropBoxPath
        {
            get { return Get("Options", "DropBoxPath", ""); }
            set { Write("Options", "DropBoxPath", value); }
        }
        public static bool EnableScheduledPriceChange
        {
            get { return Get("Options", "SchedulePriceChange", false); }
        }
        public static decimal GlobalCostRatio
        {
            get
            {
                // The ratio is stored as text and parsed with the current culture; text that does
                // not parse gives 0.
                string ratio = Get("Options", "GlobalCostRatio", "0.0");
                decimal result;
                if (!decimal.TryParse(ratio, out result))
                    result = 0m;
                return result;
            }
            set { Write("Options", "GlobalCostRatio", value.ToString()); }
        }
        public static bool IsFIFOEnabled
        {
            get
            {
                // SQLite databases always report FIFO as disabled, whatever the stored setting
                // says.
                if (Csla.WORMapper.DatabaseHelper.GetProvider().Provider == Wilson.ORMapper.Provider.Sqlite)
                {
                    return false;
                }
                else
                {
                    return Get("FIFO", "Enabled", false);
                }
            }
        }
        public static bool IsLegacyCompatible
        {
            get
            {
                return Get("Options", "LegacySecurityCompatibility", false);
            }
        }
        public static string ImagePath
        {
            get
            {
                if (Csla.WORMapper.DatabaseHelper.GetProvider().Provider == Wilson.ORMapper.Provider.Sqlite)
                {
                    string path = Csla.WORMapper.Cfg.GetDatabaseName(SchemaCategory.Base.ToString());
                    // With SQLite the image path is the database file name with its extension
                    // replaced: "C:\db\crib.db" keeps "C:\db\crib." and appends "Img", giving
                    // "C:\db\crib.Img"; a name without a dot gives an empty string.
                    int last = path.LastIndexOf('.');
                    if (last > -1)
                        return path.Substring(0, last + 1) + "Img";
                    else
                        return string.Empty;
                }
                else
                {
                    return Get("Options", "ImagePath", "");
                }
            }
            set { Write("Options", "ImagePath", value); }
        }
        public static string LogFilename
        {
            get
            {
                string result = string.Empty;

                // With SQLite the log file sits beside the database, so "C:\db\crib.db" gives
                // "C:\db\crib.log". Otherwise the result is the LogPath setting itself.
                if (Csla.WORMapper.DatabaseHelper.GetProvider().Provider == Wilson.ORMapper.Provider.Sqlite)
                {
                    string path = Csla.WORMapper.Cfg.GetDatabaseName(SchemaCategory.Base.ToString());
                    int last = path.LastIndexOf('.');
                    if (last > -1)
                        result = path.Substring(0, last + 1) + "log";
                    return result;
                }
                else
                {
                    result = GlobalSettingsCache.LogPath;
                    return result;
                }
            }
        }
        public static string LogPath
        {
            get
            {
                // With SQLite, logs go to the database folder given by DataPath.
                if (Csla.WORMapper.DatabaseHelper.GetProvider().Provider == Wilson.ORMapper.Provider.Sqlite)
                    return DataPath;
                else
                    return Get("Options", "LogPath", "");
            }
            set { Write("Options", "LogPath", value); }
        }
        public static decimal SalesTax
        {
            // Converts the stored percentage to a fraction: a stored 7.5 gives 0.075.
            get { return SalesTaxPercentage / 100; }
        }
        public static decimal SalesTaxPercentage
        {
            get
            {
                string tax = Get("Options", "SalesTax", "0");
                // Convert.ToDecimal uses the current culture and throws FormatException when the
                // stored text is not a number.
                return Convert.ToDecimal(tax);
            }
        }
        public static string UpdatePath
        {
            get
            {
                if (Csla.WORMapper.DatabaseHelper.GetProvider().Provider == Wilson.ORMapper.Provider.Sqlite)
                {
                    string path = Csla.WORMapper.Cfg.GetDatabaseName(SchemaCategory.Base.ToString());
                    int last = path.LastIndexOf('.');
                    if (last > -1)
                        return path.Substring(0, last + 1) + "Upd";
                    else
                        return string.Empty;
                }
                else
                {
                    return Get("Options", "UpdatePath", "");
                }
            }
            set { Write("Options", "UpdatePath", value); }
        }
        public static string NextPONumber
        {
            // The combined key "Purchasing_NextPONumber" matches an Exact exclusion, so
            // IsCacheable reports it as not cacheable.
            get { return GlobalSettingsCache.Get("Purchasing", "NextPONumber", "1"); }
            set { GlobalSettingsCache.Write("Purchasing", "NextPONumber", value); }
        }
        public static int AutoPurchase
        {
            get { return GlobalSettingsCache.Get("Options", "AutoPurchase", 0); }
        }
        public static bool AutoRequired
        {
            get { return GlobalSettingsCache.Get("Purchasing", "AutoRequired", false); }
        }
        public static bool AutoPromised
        {
            get { return GlobalSettingsCache.Get("Purchasing", "AutoPromised", false); }
        }
        public static bool EnableSiteFiltering
        {
            get
            {
                return GlobalSettingsCache.Get("Options", "EnableSiteFiltering", false);
            }
        }
        public static bool PreventOrderingExpiredItems
        {
            get
            {
                return GlobalSettingsCache.Get("Purchasing", "PreventOrderingExpiredItems", false);
            }
        }

        public static Uri Prophet21OutgoingFtpAddress
        {
            get
            {
                // The address, user name and password must all be set, or null is returned. The
                // sub-directory defaults to "/" and always ends with a slash, so "out" becomes
                // "out/" in the FTP path.
                string address = Get("Prophet21", "OUTFTPLocation", string.Empty);
                if (string.IsNullOrEmpty(address))
                    return null;
                string user = Get("Prophet21", "OUTFTPUserName", string.Empty);
                if (string.IsNullOrEmpty(user))
                    return null;
                string pass = Get("Prophet21", "OUTFTPPassword", string.Empty);
                if (string.IsNullOrEmpty(pass))
                    return null;

                string subdir = Get("Prophet21", "OUTFTPSubDir", "/");
                if (!subdir.EndsWith("/"))
                    subdir += "/";

                UriBuilder ub = new UriBuilder { Scheme = Uri.UriSchemeFtp, Host = address, UserName = user, Password = pass, Path = subdir };
                return ub.Uri;
            }
        }

        public static Uri Prophet21IncomingFtpAddress
        {
            get
            {
                // Built like the outgoing address, but from the "IN" settings of the same section.
                string address = Get("Prophet21", "INFTPLocation", string.Empty);
                if (string.IsNullOrEmpty(address))
                    return null;
                string user = Get("Prophet21", "INFTPUserName", string.Empty);
                if (string.IsNullOrEmpty(user))
                    return null;
                string pass = Get("Prophet21", "INFTPPassword", string.Empty);
                if (string.IsNullOrEmpty(pass))
                    return null;
                string subdir = Get("Prophet21", "INFTPSubDir", "/");
                if (!subdir.EndsWith("/"))
                    subdir += "/";

                UriBuilder ub = new UriBuilder { Scheme = Uri.UriSchemeFtp, Host = address, UserName = user, Password = pass, Path = subdir };
                return ub.Uri;
            }
        }


        #endregion

        public static bool IsWarehouseEnabled
        {
            get
            {
                // The warehouse counts as disabled when the "WH" connection string is missing or
                // its provider name is "None", ignoring case; only then is the stored option left
                // unread.
                if (System.Configuration.ConfigurationManager.ConnectionStrings["WH"] == null || System.Configuration.ConfigurationManager.ConnectionStrings["WH"].ProviderName.Equals("None", StringComparison.CurrentCultureIgnoreCase))
                    return false;
                return Get("Options", "EnableDataWarehouse", false);
            }
        }

        private void LoadCacheExclusions()
        {
            if (GSCacheExclusion == null)
            {
                GSCacheExclusion = new KeyValuePair<string, CacheFlag>[] { 
        new KeyValuePair<string, CacheFlag>("Revision", CacheFlag.Substring), 
        new KeyValuePair<string, CacheFlag>("Default_Keys", CacheFlag.Prefix), 
        new KeyValuePair<string, CacheFlag>("Copper", CacheFlag.Prefix), 
        new KeyValuePair<string, CacheFlag>("Purchasing_NextPONumber", CacheFlag.Exact),
        new KeyValuePair<string, CacheFlag>("CNS_NextSeqID", CacheFlag.Exact),
        new KeyValuePair<string, CacheFlag>("Status", CacheFlag.Prefix),
        new KeyValuePair<string, CacheFlag>("Settings_Count", CacheFlag.Exact)
      };
            }
        }
        /// <summary>
        /// A None option turns caching off for every key. Otherwise the first matching exclusion
        /// wins: Exact compares lower-cased strings, Prefix ignores case, and Substring is
        /// case-sensitive. So "Status_Last" and "status_last" are both excluded by prefix,
        /// "Options_DataPath" is cacheable, and "Item_Revision" is excluded only because "Revision"
        /// appears in it with the same case.
        /// </summary>
        protected override bool IsCacheable(string key)
        {
            bool cachable = (_cacheOption != CacheOption.None);
            if (cachable)
            {
                foreach (KeyValuePair<string, CacheFlag> kv in GSCacheExclusion)
                {
                    switch (kv.Value)
                    {
                        case CacheFlag.Exact:
                            if (string.Compare(key.ToLowerInvariant(), kv.Key.ToLowerInvariant()) == 0)
                                return false;
                            break;
                        case CacheFlag.Prefix:
                            if (key.StartsWith(kv.Key, true, null))
                                return false;
                            break;
                        case CacheFlag.Substring:
                            if (key.Contains(kv.Key))
                                return false;
                            break;
                    }
                }

            }
            return cachable;
        }

        public static string KeyNameFromPair(string section, string key)
        {
            return section + "_" + key;
        }
        /// <summary>
        /// The combined key is read from the cache first. When nothing comes back, a default record
        /// built from defaultValue is created and cached, so later reads of that key return the
        /// same default. Any default that is not a string is cast to int, so booleans have to
        /// arrive already converted to 1 or 0.
        /// </summary>
        private GlobalSettings ReadHelper(string section, string key, object defaultValue)
        {
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(section) && !string.IsNullOrEmpty(key));

            string combinedKey = KeyNameFromPair(section, key);

            GlobalSettings result = ReadCache(combinedKey);
            if (result == null)
            {
                if (defaultValue is string)
                    result = GlobalSettings.CreateDefault(combinedKey, (string)defaultValue);
                else
                    result = GlobalSettings.CreateDefault(combinedKey, (int)defaultValue);
                CacheObject(result);
            }
            return result;
        }

        /// <summary>
        /// Excluded keys skip the cache lookup and go straight to the store through GetObject. A
        /// key found in neither place gets a new record with KeyName set. A string value sets
        /// String and an int sets Int; any other type changes nothing. A new record that fails
        /// validation has its rules checked again before it is passed to WriteCache.
        /// </summary>
        private void WriteHelper(string section, string key, object value)
        {
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(section) && !string.IsNullOrEmpty(key));

            string combinedKey = KeyNameFromPair(section, key);
            bool cachable = this.IsCacheable(combinedKey);
            GlobalSettings obj = null;

            if (cachable)
            {
                obj = ReadCache(combinedKey);
            }

            if (obj == null)
            {
                obj = GetObject(combinedKey);
                if (obj == null)
                {
                    obj = GlobalSettings.Create();
                    obj.KeyName = combinedKey;
                }
            }

            if (value is string)
                obj.String = (string)value;
            if (value is int)
                obj.Int = (int)value;
            if (obj.IsNew && !obj.IsValid) obj.RecheckRules();

            WriteCache(obj);
        }

        public string GetSetting(string section, string key, string defaultValue)
        {
            GlobalSettings setting = ReadHelper(section, key, defaultValue);
            return setting.String;
        }

        public int GetSetting(string section, string key, int defaultValue)
        {
            GlobalSettings setting = ReadHelper(section, key, defaultValue);
            // Int is nullable; when the record holds no integer, the caller's default is returned.
            return setting.Int.GetValueOrDefault(defaultValue);
        }

        public void WriteSetting(string section, string key, int value)
        {
            WriteHelper(section, key, value);
        }

        public void WriteSetting(string section, string key, string value)
        {
            WriteHelper(section, key, value);
        }

        public CacheOption GetCacheOption()
        {
            return _cacheOption;
        }

        public void SetCacheOption(CacheOption nOption)
        {
            SetCacheOption(nOption, true);
        }

        /// <summary>
        /// The reload happens when the option changes or bForceReload is true, which the
        /// one-argument overload always passes. None empties the lookup cache, while Temporary and
        /// Permanent both reload it.
        /// </summary>
        public void SetCacheOption(CacheOption nOption, bool bForceReload)
        {
            if (_cacheOption != nOption || bForceReload)
            {
                _cacheOption = nOption;
                switch (_cacheOption)
                {
                    case CacheOption.None:
                        LookupCache.Clear();
                        break;
                    case CacheOption.Permanent:
                    case CacheOption.Temporary:
                        LoadCache();
                        break;
                }
            }
        }

        public enum DailyProcessingSection { Settings, Setting2 }
        /// <summary>
        /// The enum name becomes the section, for example "Settings". Month, Year and Day default
        /// to 1, 1990 and 1, giving 1 January 1990 when nothing is stored. The values are read
        /// through the static Get, so they come from Base whichever instance this is called on.
        /// </summary>
        public DateTime GetLastDailyProcessingSetting(DailyProcessingSection section)
        {
            string s = section.ToString("F");
            int last_month = Get(s, "Month", 1);
            int last_year = Get(s, "Year", 1990);
            int last_day = Get(s, "Day", 1);
            return new DateTime(last_year, last_month, last_day).Date;
        }

        #region Static Methods
        public static void Write(string section, string key, int value)
        {
            Base.WriteSetting(section, key, value);
        }

        public static void Write(string section, string key, string value)
        {
            Base.WriteSetting(section, key, value);
        }
        public static void Write(string section, string key, bool value)
        {
            Base.WriteSetting(section, key, value ? 1 : 0);
        }

        public static string Get(string section, string key, string defaultValue)
        {
            return Base.GetSetting(section, key, defaultValue);
        }

        /// <summary>
        /// The setting as T, read by the overload for int, bool or string; other types are
        /// converted from the stored text.
        /// </summary>
        public static T Get<T>(string section, string key, T defaultValue)
        {
            // Calls with an exact int, bool or string default bind to the non-generic overloads,
            // so this method is reached for other types or an explicit type argument. For those
            // types the default is stored as invariant-culture text, and the stored text is
            // converted back with the invariant culture.
            if (typeof(T) == typeof(int))
                return (T)(object)Get(section, key, (int)(object)defaultValue);
            if (typeof(T) == typeof(bool))
                return (T)(object)Get(section, key, (bool)(object)defaultValue);
            string value = Get(section, key, defaultValue == null ? null : Convert.ToString(defaultValue, System.Globalization.CultureInfo.InvariantCulture));
            return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static int Get(string section, string key, int defaultValue)
        {
            return Base.GetSetting(section, key, defaultValue);
        }

        public static bool Get(string section, string key, bool defaultValue)
        {
            // Any stored integer other than 0 counts as true.
            return Base.GetSetting(section, key, defaultValue ? 1 : 0) == 0 ? false : true;
        }

        public static void Reset()
        {
            _base = null;
            _cns = null;
            _warehouse = null;
        }
        public static void OnDatabaseReset(string databaseKey)
        {
            // The key is compared ignoring case, and only the matching singleton is cleared. An
            // unknown key leaves all three in place.
            if (string.Compare(databaseKey, SchemaCategory.Base.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                _base = null;
                if (Get("Options", "LogExceptions", false))
                {
                    string logpath = GlobalSettingsCache.LogPath;
                }
            }
            else if (string.Compare(databaseKey, SchemaCategory.CNS.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                _cns = null;
            else if (string.Compare(databaseKey, SchemaCategory.WH.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                _warehouse = null;
        }
        public static DateTime GetLastDailyProcessing(GlobalSettingsCache.DailyProcessingSection section)
        {
            return Base.GetLastDailyProcessingSetting(section);
        }
        #endregion

        #region ILocalSettingProvider Members

        void ILocalSettingProvider.Write(string section, string key, int value)
        {
            this.WriteSetting(section, key, value);
        }

        void ILocalSettingProvider.Write(string section, string key, string value)
        {
            this.WriteSetting(section, key, value);
        }

        void ILocalSettingProvider.Write(string section, string key, bool value)
        {
            this.WriteSetting(section, key, value ? 1 : 0);
        }

        string ILocalSettingProvider.Get(string section, string key, string defaultValue)
        {
            return this.GetSetting(section, key, defaultValue);
        }

        int ILocalSettingProvider.Get(string section, string key, int defaultValue)
        {
            return this.GetSetting(section, key, defaultValue);
        }

        bool ILocalSettingProvider.Get(string section, string key, bool defaultValue)
        {
            // Unlike the static bool Get, only a stored 1 reads as true here; any other number
            // reads as false.
            return this.GetSetting(section, key, defaultValue ? 1 : 0) == 1 ? true : false;
        }

        void ILocalSettingProvider.Reset()
        {
            // Only this instance's cache is cleared; the static singletons stay in place.
            this.ClearCache();
        }
        #endregion

    }
    public class CNSSettingsCache : GlobalSettingsCache
    {
        bool _redirect;
        internal CNSSettingsCache() : base(SchemaCategory.CNS)
        {
            // Redirection is used when CNS is not in the same schema as Base. Auto-load is then
            // switched off, because GetObjectList throws in that mode.
            _redirect = !DatabaseSettingsInitializer.InSameSchema(SchemaCategory.Base, SchemaCategory.CNS);
            if (_redirect)
                AutoLoad = false;
        }

        protected override IList<GlobalSettings> GetObjectList()
        {
            if (_redirect)
                throw new NotSupportedException("Cannot auto-load cache when separate CNS schema is being used");
            return base.GetObjectList();
        }

        protected override void OnCreateCache()
        {
            base.OnCreateCache();
        }

        /// <summary>
        /// In redirect mode each record is fetched by key through ReadCommand against the CNS
        /// transaction context instead of through the base store access.
        /// </summary>
        protected override GlobalSettings GetObject(string key)
        {
            if (!_redirect)
                return base.GetObject(key);
            return CommandWithArg<GlobalSettings, ReadCommand, string>.Execute(SchemaCategory.CNS.ToString(), key);
        }
        /// <summary>
        /// In redirect mode the record is written through WriteCommand with a transaction for the
        /// CNS schema.
        /// </summary>
        protected override GlobalSettings WriteObject(string key, GlobalSettings obj)
        {
            if (!_redirect)
                return base.WriteObject(key, obj);

            return TransactionalCommand<WriteCommand, GlobalSettings>.Execute(obj, SchemaCategory.CNS.ToString());
        }
        /// <summary>
        /// These hide the base static methods, so calls made through CNSSettingsCache go to the CNS
        /// instance instead of Base.
        /// </summary>
        new public static void Write(string section, string key, int value)
        {
            GlobalSettingsCache.CNS.WriteSetting(section, key, value);
        }

        new public static void Write(string section, string key, string value)
        {
            GlobalSettingsCache.CNS.WriteSetting(section, key, value);
        }
        new public static void Write(string section, string key, bool value)
        {
            GlobalSettingsCache.CNS.WriteSetting(section, key, value ? 1 : 0);
        }

        new public static string Get(string section, string key, string defaultValue)
        {
            return GlobalSettingsCache.CNS.GetSetting(section, key, defaultValue);
        }

        new public static int Get(string section, string key, int defaultValue)
        {
            return GlobalSettingsCache.CNS.GetSetting(section, key, defaultValue);
        }

        new public static bool Get(string section, string key, bool defaultValue)
        {
            // As in the base class, any stored integer other than 0 reads as true.
            return GlobalSettingsCache.CNS.GetSetting(section, key, defaultValue ? 1 : 0) == 0 ? false : true;
        }


        [Serializable()]
        class ReadCommand : CommandWithArg<GlobalSettings, ReadCommand, string>
        {
            protected override void DataPortal_Execute()
            {
                // Takes the transaction context for the CNS schema and loads the record whose key
                // is the command argument into _result.
                Csla.WORMapper.TransactionContext ctx = Csla.WORMapper.TransactionContext.GetTransactionContext(SchemaCategory.CNS.ToString());
                _result = ctx.GetObject<GlobalSettings>(_arg);
            }
        }

        [Serializable()]
        class WriteCommand : TransactionalCommand<WriteCommand, GlobalSettings>
        {
            protected override void Execute(Csla.WORMapper.TransactionContext context)
            {
                // The record writes itself in the transaction context that the command supplies.
                _arg.Update(context);
            }
        }
    }


}
