using System;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Sets the name of a key to use for a specific object
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DatabaseKeyAttribute : Attribute
    {
        #region Instance Variables

		/// <summary>
		/// Only classes take this attribute, and only once each, since AllowMultiple is left false.
		/// The key is stored as given; null or empty is not rejected.
		/// </summary>
		private String _databaseKey;

        #endregion

        #region Constructors

		/// <summary>
		/// Constructor with a specific database key name
		/// string key name should correspond to a database
		/// connection string in the .config file
		/// </summary>
        public DatabaseKeyAttribute(String databaseKey)
        {
			_databaseKey = databaseKey;
		}
        #endregion

        #region Methods

		/// <summary>
		/// The key to use for a specific object implementing DatabaseResetInterface
		/// </summary>
        public String DatabaseKey
        {
            get
            {
                return _databaseKey;
            }
        }

        #endregion
	}
}
