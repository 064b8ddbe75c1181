/*
 * Looks up one value of an ODBC DSN in the registry, preferring the current user's
 * Software\ODBC\ODBC.INI\<dsn> key over the local machine's. Returns null when neither key exists
 * and "" when the key exists without the value.
 */
using Microsoft.Win32;
using System.Security.Principal;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// Contains information about the subkeys of HKEY_LOCAL_MACHINE\Software\ODBC\ODBC.INI
    /// </summary>
    public class RegistryHelper
    {
        public static string ODBCQueryValue(string strDSN, string strValue)
        {
            string sCompanyName = null;
            string strKey = @"Software\ODBC\ODBC.INI\" + strDSN;
            RegistryKey thisKey = Registry.CurrentUser.OpenSubKey(strKey);
            if (thisKey == null)
            {
                thisKey = Registry.LocalMachine.OpenSubKey(strKey);
            }
            if (thisKey != null)
                sCompanyName = thisKey.GetValue(strValue, "").ToString();
            return sCompanyName;
        }

    }

}
