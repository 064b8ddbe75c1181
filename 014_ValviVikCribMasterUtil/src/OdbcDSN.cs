using System;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.OracleClient;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// This class contains information about the specified DSN.
    /// </summary>
    public class OdbcDSN
    {
        /// <summary>
        /// Any is 15, the sum of Access, SQLServer, Oracle and Other (1+2+4+8). Unknown is 16 and
        /// lies outside Any, so filtering with Any never matches it.
        /// </summary>
        [Flags]
        public enum DSNTypeFlag
        {
            Access = 1,
            SQLServer = 2,
            Oracle = 4,
            Other = 8,
            Any = 15,
            Unknown = 16,
        }


        private string m_Name;
        private string m_DriverName;
        private DSNTypeFlag m_DSNType;

        /// <summary>
        /// Initializes a new instance of the OdbcDataSource object.
        /// </summary>
        /// <param name="Name">The name of the DSN.</param>
        /// <param name="Driver">The driver name.</param>
        public OdbcDSN(string Name, string Driver)
        {
            m_Name = Name;
            m_DriverName = Driver;
            // The type stays Unknown until a caller sets DSNType, and an Unknown DSN yields an
            // empty NativeConnectionString.
            m_DSNType = DSNTypeFlag.Unknown;
        }
        /// <summary>
        /// Initializes a new instance of the OdbcDataSource object.
        /// </summary>
        /// <param name="Name">The name of the DSN.</param>
        public OdbcDSN(string Name)
        {
            m_Name = Name;
            m_DSNType = DSNTypeFlag.Unknown;
        }
        /// <summary>
        /// Gets/Sets the name of the DSN.
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
        /// <summary>
        /// Gets/Sets the driver name.
        /// </summary>
        public string DriverName
        {
            get
            {
                return m_DriverName;
            }
            set
            {
                m_DriverName = value;
            }
        }
        /// <summary>
        /// Gets/Sets the DSN type
        /// </summary>
        public DSNTypeFlag DSNType
        {
            get
            {
                return m_DSNType;
            }
            set
            {
                m_DSNType = value;
            }
        }
        /// <summary>
        /// Reads the DSN's entries from ODBC.INI on every get. Only a single SQLServer, Access or
        /// Oracle flag produces a string; combined flags, Other and Unknown give "".
        /// </summary>
        public string NativeConnectionString
        {
            get
            {
                switch(m_DSNType)
                {
                    case DSNTypeFlag.SQLServer:
                        SqlConnectionStringBuilder thisSCSB = new SqlConnectionStringBuilder();
                        // A DSN without a Server entry points at "(local)". The string always uses
                        // Windows authentication.
                        thisSCSB["Data Source"] = OdbcEnumerator.SQLGetPrivateProfileString(m_Name, "Server", "(local)");
                        thisSCSB["integrated Security"] = true;
                        thisSCSB["Initial Catalog"] = OdbcEnumerator.SQLGetPrivateProfileString(m_Name, "Database", "");
                        return thisSCSB.ConnectionString;
                    case DSNTypeFlag.Access:
                        OleDbConnectionStringBuilder thisOCSB = new OleDbConnectionStringBuilder();
                        thisOCSB["Provider"] = "Microsoft.Jet.OLEDB.4.0";
                        // The Access DSN's DBQ entry gives the database opened through the Jet
                        // provider.
                        thisOCSB["Data Source"] = OdbcEnumerator.SQLGetPrivateProfileString(m_Name, "DBQ", "");
                        return thisOCSB.ConnectionString;
                    case DSNTypeFlag.Oracle:
                        OracleConnectionStringBuilder thisORCSB = new OracleConnectionStringBuilder();
                        thisORCSB.DataSource = OdbcEnumerator.SQLGetPrivateProfileString(m_Name, "ServerName", "");
                        thisORCSB.UserID = OdbcEnumerator.SQLGetPrivateProfileString(m_Name, "UserID", "");
                        thisORCSB.Password = "PASSWORD_PLACEHOLDER";
                        return thisORCSB.ConnectionString;
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Returns a string representation of this object
        /// </summary>
        /// <returns>The string representation of this object</returns>
        public override string ToString()
        {
            // Returns the name alone, so a list of these objects shows DSN names.
            return this.Name;
        }
    }
}
