using System;
using ValviVik.CribMaster.Util;
using System.Configuration;
using System.CodeDom;
using System.Data.SqlClient;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Provides a generic, pre-appointed mechanism by which local/client-users can maintain
    /// a persisted set of INI-style key/value data. 
    /// </summary>
    /// <remarks>
    /// Clients also have a ValviVik.CribMaster.Data.LocalSettings object that provides strongly-typed access. This is in contrast
    /// to the ReportDefinitionContainer or GlobalSettingCache objects that are strongly typed 
    /// and don't require you to provide section/key name pairs.
    /// 
    /// <para/>
    /// This is really no better or worse than just using the System.Configuration
    /// stuff; but it's generic, fairly easy to generate a specific provider for any technology
    /// with very few lines of code. See <see cref="IniFileLocalSettingsProvider"/> if you want
    /// a real simple implementation.
    /// 
    /// <para/>
    /// This object actually can reference any <see cref="ILocalSettingProvider"/> object, the class that
    /// it ships with is a very useful implementation (if you're not behind a web service) but isn't
    /// useful for any server side stuff.
    /// 
    /// 
    /// </remarks>
    public class LocalSettingsCache
    {
        private static ILocalSettingProvider _provider = null;
        public static ILocalSettingProvider Provider
        {
            get
            {
                // The provider is built on first use from the configured type name. With no name
                // configured, a no-op provider is used, which returns every default.
                if (_provider == null)
                {
                    string configFile = LocalSettingProvider;
                    if (!string.IsNullOrEmpty(configFile))
                    {
                        Type t = System.Type.GetType(configFile);
                        // An unresolvable type name gives null here, and CreateInstance then
                        // throws.
                        _provider = (ILocalSettingProvider)Activator.CreateInstance(t);
                    }
                    else
                        _provider = new NullLocalSettingProvider();
                }
                return _provider;
            }
            set
            {
                _provider = value;
            }
        }

        /// <summary>
        /// Name of the object that contains/runs the current <see cref="ILocalSettingProvider"/> object.
        /// </summary>
        public static string LocalSettingProvider { 
            get
            {
                string retVal = ConfigurationManager.AppSettings["LocalSettingProvider"];
                if (string.IsNullOrEmpty(retVal)) retVal = string.Empty;
                return retVal;
            }
        }

        public static void Write(string section, string key, int value)
        {
            Provider.Write(section, key, value);
        }

        public static void Write(string section, string key, string value)
        {
            Provider.Write(section, key, value);
        }
        public static void Write(string section, string key, bool value)
        {
            Provider.Write(section, key, value);
        }
        public static string Get(string section, string key, string defaultValue)
        {
            return Provider.Get(section, key, defaultValue);
        }

        /// <summary>
        /// The setting as T, read by the overload for int, bool or string; other types are
        /// converted from the stored text.
        /// </summary>
        public static T Get<T>(string section, string key, T defaultValue)
        {
            if (typeof(T) == typeof(int))
                return (T)(object)Get(section, key, (int)(object)defaultValue);
            if (typeof(T) == typeof(bool))
                return (T)(object)Get(section, key, (bool)(object)defaultValue);
            string value = Get(section, key, defaultValue == null ? null : Convert.ToString(defaultValue, System.Globalization.CultureInfo.InvariantCulture));
            return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static int Get(string section, string key, int defaultValue)
        {
            return Provider.Get(section, key, defaultValue);
        }

        public static bool Get(string section, string key, bool defaultValue)
        {
            return Provider.Get(section, key, defaultValue);
        }

        public static void Reset()
        {
            Provider.Reset();
        }
    }

    /// <summary>
    /// Discards all writes and returns the caller's default for every read.
    /// </summary>
    internal class NullLocalSettingProvider : ILocalSettingProvider
    {
        public void Write(string section, string key, int value) { }


        public void Write(string section, string key, string value) { }


        public void Write(string section, string key, bool value) { }

        public string Get(string section, string key, string defaultValue)
        {
            return defaultValue;
        }

        public int Get(string section, string key, int defaultValue)
        {
            return defaultValue;
        }

        public bool Get(string section, string key, bool defaultValue)
        {
            return defaultValue;
        }

        public void Reset() { }
    }
}
