/*
 * Builds, on first use and once per process, three shared values for the data classes: the
 * connection string, the Wilson ORMapper ObjectSpace and the database name. Each value lives in a
 * static volatile field guarded by its own lock and a double null check, so later reads take no
 * lock. Building the ObjectSpace reads ConnectionString, and InitialCatalog parses it, so one
 * configuration entry feeds all three.
 */
using System;
using System.Reflection;
using System.Data.SqlClient;
using System.Configuration;
using System.IO;

using Wilson.ORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using Csla.WORMapper;

namespace PrireZa.ImportManager.Data
{
	public sealed class DataManager
	{
		#region Internal Properties

		private const string MAPPING_FILE = "mapping.config";
		private const string CONNECTION_NAME = "CribMaster.ImportManager.Data.DataManager";

		private static volatile string _connectionString;
		private static volatile Wilson.ORMapper.ObjectSpace _objectSpace;
		
		private static volatile string _initialCatalog;
		
		#endregion Internal Properties

		#region Constructors

		private DataManager()
		{}

		#endregion Constructors

		#region Public Properties
		public static string ConnectionString
		{
			get
			{
				if(_connectionString == null)
				{
					// The second check inside the lock stops two threads that both saw null from
					// each building a value. If the build throws, the field stays null and the
					// next access tries again.
					lock (_connectionLock)
					{
						if(_connectionString == null)
                            _connectionString = GetDefaultConnectionString();
					}
				}
				return _connectionString;
			} 
		}


		public static ObjectSpace ObjectSpace
		{
			get
			{
				if(_objectSpace == null)
				{
					lock (_objectLock)
					{
						if(_objectSpace == null) 
							_objectSpace = GetDefaultInstance();
					}
				}
				return _objectSpace;
			} 
		}

        public static string InitialCatalog
        {
            get
            {
                if (_initialCatalog == null)
                {
                    lock (_catalogLock)
                    {
                        if (_initialCatalog == null)
                            _initialCatalog = GetInitialCatalog();
                    }
                }
                return _initialCatalog;
            }
        }
		#endregion Public Properties

		#region Internal Methods


		private static string GetInitialCatalog()
		{
			// Parses the cached connection string. The result is an empty string when the string
			// names no Initial Catalog or Database.
			SqlConnectionStringBuilder connstrBuilder = new SqlConnectionStringBuilder(DataManager.ConnectionString);
			return connstrBuilder.InitialCatalog;
		}

		/// <summary>
		/// Static initializers run before any static member is used, so these locks exist before
		/// the properties above need them, even though they are declared later.
		/// </summary>
		private static volatile object _objectLock = new object();
		private static volatile object _connectionLock = new object();
        private static volatile object _catalogLock = new object();
        
		private static ObjectSpace GetDefaultInstance()
		{
            Assembly assembly = Assembly.GetAssembly(typeof(DataManager));
            // The resource name is scoped by DataManager's namespace. The using block disposes the
            // stream as soon as the ObjectSpace constructor returns.
            using (Stream source = assembly.GetManifestResourceStream(typeof(DataManager), MAPPING_FILE))
            {
                if (source == null)
                {
                    string error = string.Format("Could not find the mapping file '{0}' as an Embedded Resource.  " +
                        "Please set the Build Action to Embedded Resource for file '{0}'.", MAPPING_FILE);
                    throw new Exception(error);
                }				
                return new ObjectSpace(source, ConnectionString, Wilson.ORMapper.Provider.MsSql, 20, 5);
            }
		}

        private static string GetDefaultConnectionString()
		{
			// Looks up the entry by name in the connectionStrings section. A missing entry throws
			// instead of returning null.
			ConnectionStringSettings connectionString =  ConfigurationManager.ConnectionStrings[CONNECTION_NAME];
			if(connectionString == null)
			{
				string error = string.Format("Could not find the connection string '{0}' in the configuration file.  " +
					"Please add an entry to connectionStrings section named '{0}'.", CONNECTION_NAME );
				throw new Exception(error);
			}
			return connectionString.ConnectionString;
		}

		#endregion Internal Methods

	}
}
