using System.Data.SqlClient;
using System.IO;
using System;
using System.Reflection;
using System.Configuration;
using Wilson.ORMapper;
using System.Data.Common;
using System.Reflection.Emit;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Holds one lazily built objectspace per instance. The connection string, objectspace and
    /// initial catalog each have their own lock.
    /// </summary>
    public sealed class DataManager
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="DataManager"/>.  Remember
        /// to include the mapping.config file as en embedded resource.
        /// </summary>
        public DataManager()
        { 
        } 

        public Wilson.ORMapper.Provider ConnectionProvider
        {
            get { return _provider; }
            // for the prop browser
            set { value = _provider; }
        }
        
        
        #region Static Methods

        private const string MAPPING_FILE = "mapping.config";
        private const string CONNECTION_NAME = "ValviVik.CribMaster.Data.DataManager";

        private volatile string _connectionString = null;
        private volatile ObjectSpace _objectSpace = null;
        private volatile string _initialCatalog = null;
        private Wilson.ORMapper.Provider _provider;
        
        private object _objectLock = new object();
        private object _connectionLock = new object();
        private object _catalogLock = new object();

        /// <summary>
        /// Gets or sets the connection string for the objectspace.  By default,
        /// the connection string comes from the configuration file (app.config or web.config).
        /// If it is set, the configured connection string is ignored and the cached objectspace is released.
        /// </summary>
        public string ConnectionString
        {
            get 
            { 
                // Double-checked lazy load. The field is volatile so a thread that skips the lock
                // still sees a fully written value. Setting the string to null makes the next read
                // fall back to configuration.
                if (_connectionString == null)
                {
                    lock (_connectionLock)
                    {
                        if (_connectionString == null)
                            _connectionString = GetDefaultConnectionString();
                    }
                }
                return _connectionString; 
            }

            set 
            {
                if (value != _connectionString)
                {
                    lock (_connectionLock)
                    {
                        _connectionString = value;
                        // The connection lock is taken before the objectspace lock, the same order
                        // used when ObjectSpace rebuilds through ConnectionString. Keep that order
                        // wherever both locks are needed.
                        lock (_objectLock)
                        {
                            // The old objectspace is disposed before the reference is cleared, so
                            // the next ObjectSpace read builds a new one against the new string.
                            // The cached InitialCatalog is cleared as well.
                            if (_objectSpace != null)
                                _objectSpace.Dispose();
                                
                            _objectSpace = null;
                            _initialCatalog = null;
                        }
                    }
                }
            }
        }
                
        /// <summary>
        /// Gets the objectspace representing the connection defined by <see cref="ConnectionString"/>.
        /// This cached value will be cleared and refetched once this connection string is changed.
        /// </summary>
        public ObjectSpace ObjectSpace
        {
            get 
            { 
                // Double-checked lazy creation. Only one objectspace is built per connection
                // string unless ConnectionString is assigned again.
                if (_objectSpace == null)
                {
                    lock (_connectionLock)
                    lock (_objectLock)
                    {
                        if (_objectSpace == null)
                            _objectSpace = GetDefaultInstance();
                    }
                }
                return _objectSpace;
            }
        }

        /// <summary>
        /// Implements a lazy load of the initial catalog of the connection string.
        /// </summary>
        public string InitialCatalog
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
        
        /// <summary>
        /// The method uses the <see cref="SqlConnectionStringBuilder"/> class to determine
        /// the Initial Catalog (Database) from the connection string.
        /// </summary>
        private string GetInitialCatalog()
        {
            // SqlConnectionStringBuilder throws on keywords it does not recognise, such as
            // "provider". A Jet- or Oracle-style string can therefore fail here even though
            // GetDefaultInstance accepted it.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(this.ConnectionString);
            return builder.InitialCatalog;
        }

        /// <summary>
        /// Creates the objectspace from the embedded mapping file and the connection string.
        /// When a connection string has been set, the provider is taken from its provider keyword,
        /// or Oracle is assumed if it has a data source but no initial catalog.
        /// </summary>
        /// <exception cref="Exception">if no mapping file can be found</exception>
        private ObjectSpace GetDefaultInstance()
        {
            Assembly assembly = Assembly.GetAssembly(typeof(DataManager));

            // load mapping.config as a stream
            using (Stream stream = assembly.GetManifestResourceStream(typeof(DataManager), MAPPING_FILE))
            {
                // GetManifestResourceStream returns null rather than throwing when the resource
                // name is not found. The name is scoped by DataManager's namespace, so the
                // embedded file must sit where that namespace prefix resolves.
                if(stream == null)
                {
                    string message = string.Format("Could not find the mapping file '{0}' as an Embedded Resource.  Please set the Build Action to Embedded Resource for file '{0}'.", MAPPING_FILE);
                    throw new Exception(message);
                }

                Wilson.ORMapper.Provider provider = Wilson.ORMapper.Provider.MsSql;

                // This reads the property, so a connection string from configuration is loaded
                // before provider detection runs.
                if (this.ConnectionString != null)
                {
                    DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                    builder.ConnectionString = this.ConnectionString;

                    // Keywords are matched case-insensitively by DbConnectionStringBuilder. A
                    // value such as "Microsoft.Jet.OLEDB.4.0" upper-cases to contain "JET" and
                    // maps to Access. Any provider name that contains neither "JET" nor "MSSQL" is
                    // treated as Oracle.
                    if (builder.ContainsKey("provider"))
                    {
                        string providerName = builder["provider"] as string;
                        providerName = providerName.ToUpperInvariant();

                        if (providerName.Contains("JET"))
                            provider = Wilson.ORMapper.Provider.Access;
                        else if (providerName.Contains("MSSQL"))
                            provider = Wilson.ORMapper.Provider.MsSql;
                        else
                            provider = Wilson.ORMapper.Provider.Oracle;
                    }
                    else if (!builder.ContainsKey("initial catalog") && !builder.ContainsKey("database") && builder.ContainsKey("data source"))
                        provider = Wilson.ORMapper.Provider.Oracle;
                }

                // The stream must still be open here, because the mapping is read while it is
                // inside the using block. The two numeric arguments are passed through unchanged.
                return new ObjectSpace(stream, this.ConnectionString, provider, 20, 5);
            }
        }

        private static string GetDefaultConnectionString()
        {
            // This throws when the named entry is absent. Note that an entry that is present but
            // empty yields an empty string rather than an error.
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[CONNECTION_NAME];

            if (settings == null)
            {
                string message = string.Format("Could not find the connection string '{0}' in the configuration file.  Please add an entry to connectionStrings section named '{0}'.", CONNECTION_NAME);
                throw new Exception(message);
            }
            else
                return settings.ConnectionString;
        }

        #endregion
    }
}
