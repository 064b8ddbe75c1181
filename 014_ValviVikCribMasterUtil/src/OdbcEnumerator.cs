/*
 * Lists the ODBC data sources and drivers configured on Windows by calling odbc32.dll and
 * odbccp32.dll through P/Invoke. GetOdbcDataSources and GetOdbcDrivers follow the same steps:
 * allocate an environment handle, set it to ODBC 3, fetch the first entry, fetch the next ones
 * until SQL_NO_DATA, classify each entry with GetDSNTypeFromDriverName, and free the handle in a
 * finally block. Data sources become OdbcDSN objects, and drivers become OdbcDriver objects filled
 * from their attribute pairs plus the Driver key of ODBCINST.INI. The SQLGetPrivateProfileString
 * wrappers read single keys from the ODBC profile files, and no state is kept between calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// Class to get ODBC DSN information from the Windows OS.
    /// </summary>
    public class OdbcEnumerator
    {
        #region DataSource Utitlies

        /// <summary>
        /// These are values of the ODBC API. Throughout this class SQL_SUCCESS_WITH_INFO is treated
        /// as success and SQL_NO_DATA as the normal end of an enumeration.
        /// </summary>
        public const UInt16 SQL_HANDLE_ENV = 1;
        public const Int16 SQL_SUCCESS = 0;
        public const Int16 SQL_SUCCESS_WITH_INFO = 1;
        public const Int16 SQL_NO_DATA = 100;
        public const int SQL_ATTR_ODBC_VERSION = 200;
        public const int SQL_OV_ODBC3 = 3;
        public const Int16 SQL_FETCH_NEXT = 1;
        public const Int16 SQL_FETCH_FIRST = 2;
        /// <summary>
        /// Capacity of the DSN name buffer.
        /// </summary>
        public const int MAX_DSN_LENGTH = 32;

        /// <summary>
        /// Allocates a handle. The input handle is 0 because an environment handle has no parent.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        static extern Int16 SQLAllocHandle(
          UInt16 HandleType,
          Int32 InputHandle,
          out IntPtr OutputHandle);

        /// <summary>
        /// The attribute value is passed as an IntPtr whose numeric value is the setting itself, so
        /// ODBC version 3 goes in as new IntPtr(3) rather than as a pointer.
        /// </summary>
        [DllImport("odbc32.dll",
          SetLastError = true)]
        static extern Int16 SQLSetEnvAttr(
          IntPtr envHandle,
          UInt16 attribute,
          IntPtr attrValue,
          Int32 stringLength);

        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        static extern Int16 SQLFreeHandle(
          UInt16 HandleType,
          IntPtr InputHandle);

        /// <summary>
        /// Returns one data source per call, with the DSN name in ServerName and the driver
        /// description in Description; Direction chooses the first or the next entry.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        static extern Int16 SQLDataSources(
          IntPtr EnvironmentHandle,
          Int16 Direction,
          StringBuilder ServerName,
          Int16 BufferLength1,
          ref Int16 NameLength1Ptr,
          StringBuilder Description,
          Int16 BufferLength2,
          ref Int16 NameLength2Ptr);

        /// <summary>
        /// Returns one driver per call. Its attributes arrive in the byte array as zero-terminated
        /// key=value strings that GetOdbcDrivers splits.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Ansi)]
        static extern Int16 SQLDrivers(
          IntPtr EnvironmentHandle,
          Int16 Direction,
          StringBuilder DriverDescription,
          Int16 BufferLength1,
          ref Int16 NameLength1Ptr,
          byte[] pbDriverAttributes,
          Int16 BufferLength2,
          ref Int16 NameLength2Ptr);

        #endregion DataSource Utitlies

        /// <summary>
        /// The return value of this native profile reader is the number of characters placed in the
        /// return buffer. The public overloads wrap it with plain strings.
        /// </summary>
        [DllImport("odbccp32.dll", CharSet = CharSet.Ansi)]
        private static extern Int16 SQLGetPrivateProfileString(
                        StringBuilder lpszSection,
                        StringBuilder lpszEntry,
                        StringBuilder lpszDefault,
                        StringBuilder lpszRetBuffer,
                        int cbRetBuffer,
                        StringBuilder lpszFilename 
                     ); 

        
        /// <summary>
        /// Gets information about ODBC DSNs.
        /// </summary>
        /// <param name="Section">The section within the file to extract information from.</param>
        /// <param name="Entry">The entry/key to get information about.</param>
        /// <param name="Default">The default value if not found.</param>
        /// <returns>The value of the specified key if found, otherwise returns Default.</returns>
        public static string SQLGetPrivateProfileString( string Section, 
                                                            string Entry, 
                                                                string Default)
        {
            // Reads from ODBC.INI, where DSN settings live. OdbcDSN.NativeConnectionString uses
            // this overload to read keys such as Server, Database and DBQ for a DSN name.
            return SQLGetPrivateProfileString(Section, Entry, Default, "ODBC.INI");
        }
           
        /// <summary>
        /// Gets information about ODBC DSNs.
        /// </summary>
        /// <param name="Section">The section within the file to extract information from.</param>
        /// <param name="Entry">The entry/key to get information about.</param>
        /// <param name="Default">The default value if not found.</param>
        /// <param name="File">The IniFile.</param>
        /// <returns>The value of the specified key if found, otherwise returns Default.</returns>
        public static string SQLGetPrivateProfileString( string Section,
                                                            string Entry, 
                                                                string Default,
                                                                   string File)                
        {
            // The buffer holds 255 characters, and its capacity is passed as the buffer size,
            // which bounds the length of any value read.
            StringBuilder RetDefault = new StringBuilder(255);
            long RetLen = SQLGetPrivateProfileString(new StringBuilder(Section),
                                                     new StringBuilder(Entry),
                                                     new StringBuilder(Default),
                                                     RetDefault,
                                                     RetDefault.Capacity,
                                                     new StringBuilder(File));
            // A missing key yields the default, so only an empty result reaches the else branch.
            // For example, Server missing with default "(local)" returns "(local)", while Database
            // missing with default "" returns "".
            if (RetLen > 0)
                return RetDefault.ToString();
            else
                return "";
        }

        /// <summary>
        /// Gets all driver names from the system.
        /// </summary>
        /// <returns>A list of data source names.</returns>
        public static List<OdbcDSN> GetOdbcDataSources()
        {
            // Any (15) covers Access, SQLServer, Oracle and Other but not Unknown (16). Since
            // classification never yields Unknown, every data source passes the filter.
            return GetOdbcDataSources(OdbcDSN.DSNTypeFlag.Any);
        }

        /// <summary>
        /// Gets all driver names from the system.
        /// </summary>
        /// <param name="flags">Flags to specify which type of Database sources to return.</param>
        /// <returns>A list of data source names.</returns>
        public static List<OdbcDSN> GetOdbcDataSources(OdbcDSN.DSNTypeFlag flags)
        {
            // hEnv stays zero until allocation succeeds, which tells the finally block whether
            // there is a handle to free.
            IntPtr hEnv = IntPtr.Zero;
            Int16 retValue = 0;
            // ServerName holds up to 32 characters and Description up to 128. Every fetch reuses
            // both buffers, so each entry's text is copied into new strings before the next call.
            StringBuilder ServerName = new StringBuilder(MAX_DSN_LENGTH);
            StringBuilder Description = new StringBuilder(128);
            Int16 NameLen1 = 0, NameLen2 = 0;
            List<OdbcDSN> dataSources = new List<OdbcDSN>();
            
            try
            {
                retValue = SQLAllocHandle(SQL_HANDLE_ENV, 0, out hEnv);
                if (retValue != SQL_SUCCESS && retValue != SQL_SUCCESS_WITH_INFO)
                {
                    throw new Exception("Could not allocate ODBC Environment handle");
                }
                // ODBC expects the version attribute to be set on a new environment before the
                // environment is used for enumeration.
                retValue = SQLSetEnvAttr(hEnv, SQL_ATTR_ODBC_VERSION, new IntPtr(SQL_OV_ODBC3), 0);
                if (retValue != SQL_SUCCESS && retValue != SQL_SUCCESS_WITH_INFO)
                {
                    throw new Exception("Could not setup ODBC Environment handle");
                }
                retValue = SQLDataSources(hEnv,
                    SQL_FETCH_FIRST,
                    ServerName,
                    (Int16)ServerName.Capacity,
                    ref NameLen1,
                    Description,
                    (Int16)Description.Capacity,
                    ref NameLen2);
                // SQL_NO_DATA on the first fetch means no data sources exist, so the loop is
                // skipped and an empty list is returned.
                if (retValue != SQL_SUCCESS && retValue != SQL_SUCCESS_WITH_INFO && retValue != SQL_NO_DATA)
                {
                    throw new Exception("Error getting ODBC Data Sources");
                }
                while (retValue == SQL_SUCCESS || retValue == SQL_SUCCESS_WITH_INFO)
                {
                    string strDriverName = Description.ToString();
                    // Classification uses the driver description, not the DSN name.
                    OdbcDSN.DSNTypeFlag dsnType = GetDSNTypeFromDriverName(strDriverName);
                    // This is a bitwise filter. With flags Access|SQLServer (3), an Oracle entry
                    // (4) gives 3 & 4 = 0 and is skipped, while an Access entry (1) gives 1 and is
                    // kept.
                    if ((flags & dsnType) != 0)
                    {
                        OdbcDSN ds = new OdbcDSN(ServerName.ToString(), strDriverName);
                        ds.DSNType = dsnType;
                        dataSources.Add(ds);
                    }
                    retValue = SQLDataSources(hEnv,
                        SQL_FETCH_NEXT,
                        ServerName,
                        (Int16)ServerName.Capacity,
                        ref NameLen1,
                        Description,
                        (Int16)Description.Capacity,
                        ref NameLen2);
                    if (retValue != SQL_SUCCESS && retValue != SQL_SUCCESS_WITH_INFO && retValue != SQL_NO_DATA)
                    {
                        throw new Exception("Error getting ODBC Data Sources");
                    }
                }
            }
            finally
            {
                // Runs on normal exit and after an exception, so the environment handle is
                // released in both cases.
                if (hEnv != IntPtr.Zero)
                {
                    retValue = SQLFreeHandle(SQL_HANDLE_ENV, hEnv);
                    if (retValue != SQL_SUCCESS && retValue != SQL_SUCCESS_WITH_INFO)
                    {
                        throw new Exception("Could not free ODBC Environment handle");
                    }
                }
            }
            return dataSources;
        }
        /// <summary>
        /// Gets a specific DSN information
        /// </summary>
        /// <param name="Name">DSN Name</param>
        /// <returns>DSN Information</returns>
        public static OdbcDSN GetDSN(string Name)
        {
            // Only Access, SQL Server and Oracle data sources are searched, so a DSN whose driver
            // classifies as Other returns null. Names are compared with case-sensitive ==, and the
            // first match is returned.
            List<OdbcDSN> dataSources = GetOdbcDataSources(OdbcDSN.DSNTypeFlag.Access | OdbcDSN.DSNTypeFlag.SQLServer | OdbcDSN.DSNTypeFlag.Oracle);
            foreach (OdbcDSN dataSource in dataSources)
            {
                if (dataSource.Name == Name) return dataSource;
            }
            return null;
        }

        /// <summary>
        /// Gets all driver names from the system.
        /// </summary>
        public static List<OdbcDriver> GetOdbcDrivers(OdbcDSN.DSNTypeFlag flags)        {
            IntPtr hEnv = IntPtr.Zero;
            Int16 retValue = 0;
            // The driver description buffer holds Int16.MaxValue (32767) characters, so its
            // capacity still fits the Int16 length argument. The attribute buffer is 512 bytes and
            // is passed as GetUpperBound(0) = 511.
            StringBuilder ServerName = new StringBuilder(Int16.MaxValue);
            byte[] Description = new byte[512];
            Int16 NameLen1 = 0, NameLen2 = 0;
            List<OdbcDriver> dataSources = new List<OdbcDriver>();

            try
            {
                retValue = SQLAllocHandle(SQL_HANDLE_ENV, 0, out hEnv);
                if (retValue != SQL_SUCCESS && retValue != SQL_SUCCESS_WITH_INFO)
                {
                    throw new Exception("Could not allocate ODBC Environment handle");
                }
                retValue = SQLSetEnvAttr(hEnv, SQL_ATTR_ODBC_VERSION, new IntPtr(SQL_OV_ODBC3), 0);
                if (retValue != SQL_SUCCESS && retValue != SQL_SUCCESS_WITH_INFO)
                {
                    throw new Exception("Could not setup ODBC Environment handle");
                }
                retValue = SQLDrivers(hEnv,
                    SQL_FETCH_FIRST,
                    ServerName,
                    (Int16)ServerName.Capacity,
                    ref NameLen1,
                    Description,
                    (Int16)Description.GetUpperBound(0),
                    ref NameLen2);
                if (retValue != SQL_SUCCESS && retValue != SQL_SUCCESS_WITH_INFO && retValue != SQL_NO_DATA)
                {
                    throw new Exception("Error getting ODBC Data Sources");
                }
                while (retValue == SQL_SUCCESS || retValue == SQL_SUCCESS_WITH_INFO)
                {
                    // For drivers the description buffer carries the driver name, which is both
                    // classified and used as the OdbcDriver name.
                    string strDriverName = ServerName.ToString();
                    OdbcDSN.DSNTypeFlag dsnType = GetDSNTypeFromDriverName(strDriverName);
                    if ((flags & dsnType) != 0)
                    {
                        OdbcDriver ds = new OdbcDriver(ServerName.ToString());
                        ds.DSNType = dsnType;
                        int iVar = 0;
                        string strValue = "";
                        string strValueName = "";
                        // Walks the attribute bytes up to the reported length NameLen2 and the end
                        // of the array. The inner loop collects one zero-terminated string,
                        // casting each byte to a char.
                        while (iVar < NameLen2 && iVar < Description.Length)
                        {
                            StringBuilder sb = new StringBuilder();
                            while (iVar < NameLen2 && iVar < Description.Length && (char)Description[iVar] != 0)
                            {
                                sb.Append((char)Description[iVar++]);
                            }
                            // An empty string, such as the one at a double zero terminator, is
                            // skipped.
                            if (sb.Length > 0)
                            {
                                strValue = sb.ToString();
                                // Splits at the first '='. For "A=1", pos2 is 1, the value "1" is
                                // taken after it, the text is cut to "A", and the pair is stored
                                // through the indexer, which upper-cases the key. Entries without
                                // '=' or starting with it are dropped.
                                int pos2 = strValue.IndexOf('=');
                                if (pos2 > 0)
                                {
                                    strValueName = strValue.Substring(pos2 + 1);
                                    strValue = strValue.Remove(pos2);
                                    ds[strValue] = strValueName;
                                }
                            }
                            // Steps past the zero terminator to the start of the next string.
                            iVar++;
                        }

                        // The driver is added before its Driver key is set. The list holds the
                        // same object, so the later assignment still shows in the result.
                        dataSources.Add(ds);

                        // Reads the Driver key from the ODBCINST.INI section named after the
                        // driver and stores it under DRIVER, the key the DriverName property
                        // reads. The value is "" when the key is absent.
                        ds["Driver"] = OdbcEnumerator.SQLGetPrivateProfileString(ds.Name, "Driver", "", "ODBCINST.INI");
                    }
                    retValue = SQLDrivers(hEnv,
                        SQL_FETCH_NEXT,
                        ServerName,
                        (Int16)ServerName.Capacity,
                        ref NameLen1,
                        Description,
                        (Int16)Description.GetUpperBound(0),
                        ref NameLen2);
                    if (retValue != SQL_SUCCESS && retValue != SQL_SUCCESS_WITH_INFO && retValue != SQL_NO_DATA)
                    {
                        throw new Exception("Error getting ODBC Data Sources");
                    }
                }
            }
            finally
            {
                if (hEnv != IntPtr.Zero)
                {
                    retValue = SQLFreeHandle(SQL_HANDLE_ENV, hEnv);
                    if (retValue != SQL_SUCCESS && retValue != SQL_SUCCESS_WITH_INFO)
                    {
                        throw new Exception("Could not free ODBC Environment handle");
                    }
                }
            }
            return dataSources;
        }

        /// <summary>
        /// The keyword match ignores case and is checked in order, so a name containing both ORACLE
        /// and ACCESS is Oracle. "SQL Server" or "SQL Native Client" gives SQLServer, anything else
        /// gives Other, and Unknown is never returned.
        /// </summary>
        private static OdbcDSN.DSNTypeFlag GetDSNTypeFromDriverName(string strDriverName)
        {
            string driverName = strDriverName.ToUpperInvariant();
            OdbcDSN.DSNTypeFlag dsnType;

            if (driverName.IndexOf("ORACLE") >= 0) dsnType = OdbcDSN.DSNTypeFlag.Oracle;
            else if (driverName.IndexOf("ACCESS") >= 0) dsnType = OdbcDSN.DSNTypeFlag.Access;
            else if (driverName.IndexOf("SQL SERVER") >= 0 || driverName.IndexOf("SQL NATIVE CLIENT") >= 0) dsnType = OdbcDSN.DSNTypeFlag.SQLServer;
            else dsnType = OdbcDSN.DSNTypeFlag.Other;

            return dsnType;
        }
    }
}
