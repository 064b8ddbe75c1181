using Microsoft.Win32;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Util
{

    /// <summary>
    /// Keeps local settings under HKEY_CURRENT_USER, one registry key per section, below a root key
    /// chosen by the -PROFILE switch.
    /// </summary>
    public class RegistryLocalSettingsProvider : ILocalSettingProvider
    {
        // Default reg key
        private const string userRoot = "HKEY_CURRENT_USER";
        /// <summary>
        /// Trailing backslash is needed because the profile name is added directly after it.
        /// </summary>
        private const string subkeyroot = @"Software\ValviVik\";
        private const string defaultkey = "CribMaster";

        #region Strings

        private string _subKey;
        private string _keyName;
        private string SubKey
        {
            get 
            {
                // Worked out once and cached, so a -PROFILE switch read later in the process is
                // not seen. Example: "-PROFILE Test" gives Software\ValviVik\Test; no switch gives
                // Software\ValviVik\CribMaster.
                if (string.IsNullOrEmpty(_subKey))
                {
                    var key = CommandLineParser.Global.HasSwitch("-PROFILE")
                        ? CommandLineParser.Global.GetSafeArgument("-PROFILE", 0, defaultkey)
                        : defaultkey;

                    _subKey = subkeyroot + key;
                }
                return _subKey;
            }
        }

        private string KeyName
        {
            get
            {
                if (string.IsNullOrEmpty(_keyName))
                {
                    // Full path form that the static Registry.GetValue and SetValue calls need,
                    // with the hive name first.
                    _keyName = userRoot + @"\" + SubKey;
                }
                return _keyName;
            }
        }

        #endregion

        #region Constructors, Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryLocalSettingsProvider"/> class.
        /// </summary>
        public RegistryLocalSettingsProvider()
        {
        }
        #endregion

        /// <summary>
        /// For section "Grid" and no profile this is
        /// HKEY_CURRENT_USER\Software\ValviVik\CribMaster\Grid.
        /// </summary>
        private string GetKeyName(string section)
        {
            return KeyName + @"\" + section;
        }

        /// <summary>
        /// Copies the settings to default user.
        /// </summary>
        public void CopySettingsToDefaultUser()
        {
            // Open subkey as read-only
            using (RegistryKey currentCribMaster = Registry.CurrentUser.OpenSubKey(SubKey))
            {
                // Create a new empty subkey under HKEY_USERS\.DEFAULT
                using (RegistryKey defaultCribMaster = Registry.Users.CreateSubKey(@".DEFAULT\" + SubKey))
                {
                    // Copy the subkeys and values
                    RegistryUtilities.RecurseCopyKey(currentCribMaster, defaultCribMaster);
                }
            }
        }

        #region ILocalSettingProvider Members

        /// <summary>
        /// Writes the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        void ILocalSettingProvider.Write(string section, string key, int value)
        {
            // SetValue creates missing keys along the path, so the first write to a section makes
            // its key.
            Registry.SetValue(GetKeyName(section), key, value);
        }
        /// <summary>
        /// Writes the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        void ILocalSettingProvider.Write(string section, string key, string value)
        {
            Registry.SetValue(GetKeyName(section), key, value, RegistryValueKind.String);
        }
        /// <summary>
        /// Writes the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        void ILocalSettingProvider.Write(string section, string key, bool value)
        {
            (this as ILocalSettingProvider).Write(section, key, value ? 1 : 0);
        }
        /// <summary>
        /// Gets the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        string ILocalSettingProvider.Get(string section, string key, string defaultValue)
        {
            // Registry.GetValue returns null when the key itself does not exist, and the supplied
            // default when only the value is missing; both end as defaultValue.
            object o = Registry.GetValue(GetKeyName(section), key, defaultValue);
            if (o == null)
                return defaultValue;
            else
                return o.ToString();
        }

        /// <summary>
        /// Gets the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        int ILocalSettingProvider.Get(string section, string key, int defaultValue)
        {
            // An empty stored string gives the default; any other text that is not a whole number
            // makes Convert.ToInt32 throw.
            object o = Registry.GetValue(GetKeyName(section), key, defaultValue);
            if (o == null)
                return defaultValue;
            else
                return string.IsNullOrEmpty(o.ToString()) ? defaultValue : System.Convert.ToInt32(o);
        }
        /// <summary>
        /// Gets the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <returns></returns>
        bool ILocalSettingProvider.Get(string section, string key, bool defaultValue)
        {
            // Stored as 0 or 1; any non-zero number reads as true.
            return (this as ILocalSettingProvider).Get(section, key, defaultValue ? 1 : 0) == 0 ? false : true;
        }

        /// <summary>
        /// Resets the settings for the current user.
        /// </summary>
        void ILocalSettingProvider.Reset() {} // Do nothing
        #endregion
    }
}
