using System;
using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// Class describing ODBC properties
    /// </summary>
    public class OdbcDriver
    {
        private string m_Name;
        private string m_DriverName;
        private OdbcDSN.DSNTypeFlag m_DSNType;
        /// <summary>
        /// Keys are stored upper-cased. The dictionary is null until the indexer first sets a
        /// value.
        /// </summary>
        private Dictionary<string, string> m_Attributes;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Name">Driver name</param>
        public OdbcDriver(string Name)
        {
            m_Name = Name;
            m_DSNType = OdbcDSN.DSNTypeFlag.Unknown;
        }
        /// <summary>
        /// Driver name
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
        /// Driver file name
        /// </summary>
        public string DriverName
        {
            get
            {
                // Requires a DRIVER attribute. GetOdbcDrivers always sets one from ODBCINST.INI,
                // possibly empty.
                return m_Attributes["DRIVER"];
            }
        }
        /// <summary>
        /// DSN Type of the driver (Access, Etc..)
        /// </summary>
        public OdbcDSN.DSNTypeFlag DSNType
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
        /// Returns a string representation of the object
        /// </summary>
        /// <returns>Driver name</returns>
        public override string ToString()
        {
            return this.Name;
        }
        /// <summary>
        /// Driver attributes
        /// </summary>
        /// <param name="memberName">Attribute name</param>
        /// <returns>Associated value</returns>
        public string this[string memberName]
        {
            get
            {
                // Returns "" only while no attribute has ever been set. After that, an absent name
                // throws KeyNotFoundException.
                if (m_Attributes == null) return "";
                else
                {
                    string MemberName = memberName.ToUpperInvariant();
                    return m_Attributes[MemberName];
                }
            }
            set
            {
                // Names are upper-cased, so "Driver" and "DRIVER" address the same entry and a
                // repeated set overwrites it.
                if (m_Attributes == null) m_Attributes = new Dictionary<string, string>();
                string MemberName = memberName.ToUpperInvariant();
                if (m_Attributes.ContainsKey(MemberName))
                {
                    m_Attributes[MemberName] = value;
                }
                else
                    m_Attributes.Add(MemberName, value);
            }
        }
    }
  
}
