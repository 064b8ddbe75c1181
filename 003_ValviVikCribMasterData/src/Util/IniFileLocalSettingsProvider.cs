/*
 * Keeps local settings in an INI file behind the ILocalSettingProvider interface, whose members
 * are implemented explicitly, so they can only be reached through that interface. The
 * parameterless constructor picks the file with GetDefaultProfileName, and every read and write
 * goes to that one IniFile instance. Booleans are stored as the integers 1 and 0.
 */
using System;
using System.Reflection;
using System.IO;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Util
{
    public class IniFileLocalSettingsProvider : ILocalSettingProvider
    {
        private IniFile _iniFile;

        public IniFileLocalSettingsProvider() : this(GetDefaultProfileName()) { }

        public IniFileLocalSettingsProvider(string FileName)
        {
            _iniFile = new IniFile(FileName);
        }

        /// <summary>
        /// A -INIPATH switch takes precedence, and its first argument must end in ".INI" in any
        /// case. For example, "C:\Data\crib.ini" is accepted, while "crib.cfg" or an empty string
        /// throws InvalidOperationException.
        /// </summary>
        public static string GetDefaultProfileName()
        {
            if (CommandLineParser.Global.HasSwitch("-INIPATH"))
            {
                string iniPath = CommandLineParser.Global.GetSafeArgument("-INIPATH", 0, "");
                if (!iniPath.EndsWith(".INI", StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException(string.Format("Invalid .INI file name: '{0}'", iniPath));

                return iniPath;
            }
            else
            {
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                string entryLocation = entryAssembly.Location;

                // Without the switch, the entry assembly's path gets an INI extension, so
                // C:\Apps\Crib.exe maps to C:\Apps\Crib.INI.
                return Path.ChangeExtension(entryLocation, "INI");
            }
        }

        void ILocalSettingProvider.Write(string section, string key, int value)
        {
            _iniFile.Write(section, key, value);
        }

        void ILocalSettingProvider.Write(string section, string key, string value)
        {
            _iniFile.Write(section, key, value);
        }

        void ILocalSettingProvider.Write(string section, string key, bool value)
        {
            _iniFile.Write(section, key, value ? 1 : 0);
        }

        string ILocalSettingProvider.Get(string section, string key, string defaultValue)
        {
            return _iniFile.Read(section, key, defaultValue);
        }

        int ILocalSettingProvider.Get(string section, string key, int defaultValue)
        {
            return _iniFile.Read(section, key, defaultValue);
        }

        bool ILocalSettingProvider.Get(string section, string key, bool defaultValue)
        {
            // The bool default is passed as 1 or 0, so a missing key returns it unchanged. Any
            // stored nonzero number, such as 2, reads as true.
            int value = _iniFile.Read(section, key, (defaultValue ? 1 : 0));
            return (value == 0 ? false : true);
        }


        void ILocalSettingProvider.Reset()
        {
            
        }
    }
}
