using System;
using System.Threading;
using System.Configuration;
using System.Data.Common;
using System.Diagnostics;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;
using System.IO;
using System.Web.Services;
using Wilson.ORMapper;
using Csla;
using log4net;
using log4net.Config;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using log4net.Layout;
using ValviVik.CribMaster.Util;
using Csla.WORMapper.Properties;
using Csla.WORMapper.Config;
using Csla.WORMapper.Util;
using Debug = System.Diagnostics.Debug;

namespace Csla.WORMapper
{
    /// <summary>
    /// Provides configuration services for building object spaces
    /// </summary>
    public sealed class Cfg
    {
        #region Member Fields

        /// <summary>
        /// Prefix for the assembly configuration key
        /// </summary>
        const string KEY_PREFIX = "MappingAssembly_";

        /// <summary>
        /// Default name of the embedded mapping file
        /// </summary>
        const string MAPPING_FILE = "mapping.config";

        /// <summary>
        /// Topmost call nesting depth into Cfg initialization methods
        /// </summary>
        private static volatile int _initDepth = 0;

        /// <summary>
        /// Marked if the logging was already configured from AppSettings
        /// </summary>
        static int _autoLogConfigured = 0;

        /// <summary>
        /// Default name space value
        /// </summary>
        static string _strDefaultNameSpace;

        /// <summary>
        /// Establish a logger for the Cfg class
        /// </summary>
        class SingletonLogger
        {
            static internal readonly ILog _logger = LogManager.GetLogger(typeof(Cfg));
        }

        /// <summary>
        /// Logger for the Cfg class.
        /// </summary>
        internal static ILog Logger
        {
            get { return SingletonLogger._logger; }
        }

        /// <summary>
        /// Dynamically swaps the log file path for each file appender using minimal locking
		/// </summary>  
        public static void UpdateFileAppenderPaths(string theNewPath)
        {
            // set appender path
            Hierarchy h = (Hierarchy)LogManager.GetRepository();

            foreach (log4net.Appender.IAppender a in h.Root.Appenders)
            {
                if (a is log4net.Appender.FileAppender)
                {
                    log4net.Appender.FileAppender fa = (log4net.Appender.FileAppender)a;
                    // Only appenders that use MinimalLock are changed, because they do not keep
                    // the file open between writes, so changing the path is safe while the
                    // appender is running.
                    if (fa.LockingModel is FileAppender.MinimalLock)
                    {
                        // A full path that includes a file name replaces the file outright.
                        // Anything else is treated as a directory, and the current file name is
                        // kept. For example, "D:\logs" with "app.log" gives "D:\logs\app.log".
                        if (Path.IsPathRooted(theNewPath) && Path.HasExtension(theNewPath))
                            fa.File = theNewPath;
                        else
                            fa.File = Path.Combine(theNewPath, Path.GetFileName(fa.File));

                        // The new File value takes effect only after ActivateOptions reopens the
                        // appender.
                        fa.ActivateOptions();
                    }
                   
                }
            }            
        }

        /// <summary>
        /// Add an in memory appender so we can test the verbose output
        /// </summary>
        public static void AddAppender()
        {
            MemoryAppender appender = new MemoryAppender();
            appender.Name = "MyAppender";
            appender.ActivateOptions();


            Hierarchy h = LogManager.GetRepository() as Hierarchy;

            h.Root.AddAppender(appender);
            // The root level is set to All, so every message reaches the memory appender.
            h.Root.Level = log4net.Core.Level.All;
            // Configured is set to true so log4net treats the repository as set up and does not
            // fall back to its default configuration.
            h.Configured = true;

            // trigger configuration changed
            h.RaiseConfigurationChanged(EventArgs.Empty);
        }


        /// <summary>
        /// Dynamically switches on logging from the application configuration file
        /// </summary>  
        public static void EnableLogging(string path)
        {
            XmlConfigurator.Configure();
            UpdateFileAppenderPaths(path);
        }

        #endregion

        #region Constructors

        Cfg() { }

        #endregion

        #region Public Methods

        /// <summary>
        /// Default name space for CSLA 2.0 dll objects.  An application can set this default namespace as follows:
        /// Cfg.ThisAssembly.Name;
        /// </summary>
        public static string DefaultNameSpace
        {
            get
            {
                return Cfg._strDefaultNameSpace;
            }
            set
            {
                Cfg._strDefaultNameSpace = value;
            }
        }

        /// <summary>
        /// Registers an assembly containing a mapping file for the object space with
        /// the specified database key
        /// </summary>
        /// <param name="key">Database key for object space</param>
        /// <param name="assembly">Assembly containing the mapping file as an embedded resource</param>
        public static void RegisterMappingAssembly(string key, Assembly assembly)
        {
            RegisterMappingAssembly(key, assembly, MAPPING_FILE);
        }

        /// <summary>
        /// Prepares any databases to which data will be posted from the server
        /// side of a data portal. This prepares the database connections to the
        /// state they would be in if they were being used from the client side
        /// where the data will be posted to a server DataPortal.
        /// </summary>
        public static void InitDataPortal()
        {
            // first, try to use log settings if specified
            CheckAutoConfigureLog();

            Logger.DebugFormat("Cfg: InitDataPortal()");

            string[] keys = ConfigurationManager.AppSettings.AllKeys;
            // The previous RDC_VALID value is kept and put back in the finally block, so a
            // caller's value survives, even if initialising a key throws.
            object oldValidation = ApplicationContext.LocalContext["RDC_VALID"];

            try
            {
                ApplicationContext.LocalContext["RDC_VALID"] = 1;
                foreach (string key in keys)
                {
                    // Only AppSettings named MappingAssembly_<key> are picked up. For example,
                    // "MappingAssembly_BASE" initialises the key "BASE".
                    if (key.StartsWith(KEY_PREFIX))
                    {
                        string strKey = key.Substring(KEY_PREFIX.Length);
                        CheckKeyInTable(strKey);
                    }
                }
            }
            finally
            {
                ApplicationContext.LocalContext["RDC_VALID"] = oldValidation;
            }

            Logger.DebugFormat("Cfg: InitDataPortal() successful");
        }

        /// <summary>
        /// Retrieve the appropriate mapping assembly info based on its
        /// kex.  If it is not registered, use a configured setting to
        /// register it in the lookup table
        /// </summary>
        /// <param name="key">Mapping assembly key to use</param>
        static bool LoadMappingAssemblyFromConfiguration(string key)
        {
            bool bResult = false;

            string settingKey = KEY_PREFIX + key;
            string assemblyName = ConfigurationManager.AppSettings[settingKey];

            if (!String.IsNullOrEmpty(assemblyName))
            {
                Assembly a = null;
                try
                {
                    // If LoadFrom fails, the assembly of the CMDATA data library is used instead.
                    // If that type cannot be resolved, a stays null, the method returns false, and
                    // the caller throws an exception.
                    a = Assembly.LoadFrom(assemblyName);                    
                }
                catch (Exception) 
                {
                    try
                    {
                        // Binding with data lib
                        Type t = Type.GetType("ValviVik.CribMaster.Data.GlobalSettings, CMDATA");
                        a = t.Assembly;                       
                    }
                    catch (Exception) { }
                }

                if (a != null)
                {
                    RegisterMappingAssembly(key, a);
                    bResult = true;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Registers an assembly containing a mapping file for the object space with
        /// the specified database key.  This overload of RegisterMappingAssembly allows
        /// the mappingFile parameter to be specified so that more than one mapping file
        /// can be registered per assembly
        /// </summary>
        /// <param name="key">Database key for object space</param>
        /// <param name="assembly">Assembly containing the mapping file as an embedded resource</param>
        /// <param name="mappingFile">Name of the mapping file</param>
        public static void RegisterMappingAssembly(string key, Assembly assembly, string mappingFile)
        {
            CheckAutoConfigureLog();

            lock (AssemblyTable)
            {
                // The first registration for a key wins; later registrations for the same key are
                // silently ignored, even with a different assembly or mapping file.
                if (!AssemblyTable.ContainsKey(key))
                {
                    Logger.DebugFormat("Registering mapping assembly for key '{0}', assembly '{1}', file '{2}'", key, assembly.GetName(), mappingFile);
                    AssemblyTable.Add(key, new MappingAssembly(assembly, mappingFile));
                }
            }
        }

        /// <summary>
        /// Lookup table of the registered mapping assemblies by database key
        /// </summary>
        class SingletonAssemblyTable
        {
            static internal readonly Dictionary<string, MappingAssembly> _LookupTable = new Dictionary<string, MappingAssembly>();
        }

        internal static Dictionary<string, MappingAssembly> AssemblyTable
        {
            get
            {
                return SingletonAssemblyTable._LookupTable;
            }
        }

        /// <summary>
        /// Lookup table that determines the database key for the BusinessBase implementation
        /// </summary>
        class SingletonDatabaseKeyLookupTable
        {
            static internal readonly Dictionary<Type, string> _LookupTable = new Dictionary<Type, string>();
        }

        static Dictionary<Type, string> DatabaseKeyLookupTable
        {
            get
            {
                return SingletonDatabaseKeyLookupTable._LookupTable;
            }
        }

        /// <summary>
        /// Retrieves the DatabaseKey for the requested business object
        /// </summary>
        /// <param name="type">Type from which to retrieve DatabaseKey</param>
        /// <returns>DatabaseKey parameter for the given type</returns>
        public static string GetDatabaseKey(Type type)
        {
            string strResult = String.Empty;

            lock (DatabaseKeyLookupTable)
            {
                if (!DatabaseKeyLookupTable.ContainsKey(type))
                {
                    // first, try DatabaseKeyAttribute
                    object[] attributes = type.GetCustomAttributes(typeof(DatabaseKeyAttribute), false);
                    if (attributes != null && attributes.Length > 0)
                    {
                        DatabaseKeyAttribute att = (DatabaseKeyAttribute)attributes[0];
                        strResult = att.DatabaseKey;
                    }
                    else
                    {
                        // try property
                        try
                        {
                            object oPropertyValue = ReflectHelper.GetPropertyValue(type, "DefaultDatabaseKey");
                            if (oPropertyValue is String)
                                strResult = (string)oPropertyValue;
                        }
                        catch { }
                    }

                    // An empty result is not cached, so a type with no key is looked up again
                    // through reflection on every call.
                    if (!String.IsNullOrEmpty(strResult))
                        DatabaseKeyLookupTable.Add(type, strResult);
                }
                else
                    strResult = DatabaseKeyLookupTable[type];
            }

            return strResult;
        }

        class SingletonLookupTable
        {
            static internal readonly Dictionary<string, DatabaseConfiguration> _LookupTable = new Dictionary<string, DatabaseConfiguration>();
        }

        /// <summary>
        /// Stores the database configuration's for the registered mapping
        /// assemblies.  Receives the requested Database Key as input and returns
        /// the configuration including connection string, object space, and database name
        /// </summary>
        static Dictionary<string, DatabaseConfiguration> LookupTable 
        {
            get 
            {
                return SingletonLookupTable._LookupTable;
            }    
        }
        
        /// <summary>
        /// This lookup table can be used in place of the GetDatabaseConfiguration and
        /// other static methods of the Cfg class as a convenience.  A DatabaseConfiguration
        /// object is returned for the provided database key
        /// </summary>
        DatabaseConfiguration this[string index]
        {
            get
            {
                return GetDatabaseConfiguration(index);
            }
        }

        internal static DatabaseConfiguration GetDatabaseConfiguration(string index)
        {
            CheckKeyIsValid(index);
            CheckKeyInTable(index);
            return LookupTable[index];
        }

        public static bool IsRemotePortal
        {
            // Every proxy setting other than exactly "Local" counts as remote.
            get { return !"Local".Equals(ApplicationContext.DataPortalProxy); }
        }

        public static bool IsEmptyDatabaseConfiguration(string key)
        {
            if (!IsRemotePortal)
            {
                ConnectionStringSettings settings = GetConnectionSettings(key);
                // A provider name of "None" marks a key that is deliberately left without a
                // connection.
                return (settings == null || "None".Equals(settings.ProviderName));
            }
            else
            {
                return string.IsNullOrEmpty(ConfigurationManager.AppSettings["CslaDataPortalUrl"]);
            }
        }

        internal static IEnumerable<string> GetDatabaseKeys()
        {
            return LookupTable.Keys;
        }

        #endregion

        # region Validation Methods

        /// <summary>
        /// This method mimics the null check present in the ObjectSpace class
        /// If the key is null, we throw an exception so the proper position in the
        /// stack can be checked for the problem
        /// </summary>
        /// <param name="key">Database key to check for validity</param>
        private static void CheckKeyIsValid(string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException(string.Format(Resources.IDS_MSG_KEYCANNOTBENULLOREMPTY, key));
        }

        /// <summary>
        /// Checks whether a key is in the lookup table and creates a new entry if it is not
        /// </summary>
        /// <param name="key">Database key</param>
        private static void CheckKeyInTable(string key)           
        {
            try
            {
                // The unlocked ContainsKey is only a fast path; the check is repeated under the
                // lock before AddNewKey. While _initDepth is above zero (an object space is being
                // set up), every call takes the lock, so other threads wait instead of reading a
                // key that was added but is not yet fully initialised.
                if (_initDepth > 0 || !LookupTable.ContainsKey(key))
                {
                    bool lockAcquired = false;
                    try
                    {
                        Monitor.Enter(LookupTable, ref lockAcquired);
                        if (!LookupTable.ContainsKey(key))
                        {
                            AddNewKey(key);
                        }
                    }
                    finally
                    {
                        if (lockAcquired) Monitor.Exit(LookupTable);
                    }
                }
            }
            catch (Exception ex)
            {
                // Cfg is called by the data library, subject to the Csla\Exceptions factoring
                // Exception is left handled, which Csla/Execptions doesn't know about, so we need to do it here
                if (Environment.UserInteractive)
                {
                    ValviVik.Diagnostics.ExceptionHelper.ShowException(ex, "CSLA/WORMapper Exception Helper");
                }
                throw;
            }
        }

        #endregion

        #region Discover Configuration

        /// <summary>
        /// Creates a new key on the fly if we don't hear about one explicitly from a user
        /// </summary>
        /// <param name="key">Database key to be added</param>
        private static void AddNewKey(string key)
        {
            // first, try to use log settings if specified
            CheckAutoConfigureLog();

            Logger.DebugFormat("Cfg: AddNewKey('{0}')", key);

            // unified connection retrieval        
            ConnectionStringSettings css = GetConnectionSettings(key);

            if (css == null)
            {
                // Last chance to resolve this.
                if (MissingDatabaseKey != null)
                {
                    MissingDatabaseKeyEventArgs args = new MissingDatabaseKeyEventArgs(key);
                    MissingDatabaseKey(null, args);

                    // A handler has to set Handled to true; a connection string it supplies
                    // without setting Handled is ignored.
                    if (args.Handled)
                    {
                        css = new ConnectionStringSettings(key, args.Connectionstring, args.ProviderName);
                    }
                }

				// Development default for the BASE connection when no authentication is set
				if (css == null && string.Equals(key, "BASE", StringComparison.OrdinalIgnoreCase))
				{
					if (string.IsNullOrEmpty(ApplicationContext.AuthenticationType))
					{
						css = new ConnectionStringSettings("Base", "Data Source=devserver.example;Initial Catalog=TESTUNIT3D;Integrated Security=True", "MSSQL");
					}
				}
 
                if (css == null)
                    throw new ConfigurationErrorsException(string.Format("Connection string for database key '{0}' not found in configuration file", key));            
            }


            // Add the DatabaseConfiguration
            DatabaseConfiguration dbConfig = DatabaseConfiguration.NewDatabaseConfiguration(css);

            // The mapping assembly is checked after the connection string is resolved. A key with
            // a connection string but no registered or configured assembly throws an exception
            // here and is never added to the table.
            if (!AssemblyTable.ContainsKey(key))
            {
                // Attempt to load the mapping file from appsettings.config
                if (!LoadMappingAssemblyFromConfiguration(key))
                    // If this still fails, we cannot continue
                    throw new InvalidOperationException(string.Format("No mapping assembly registered for database key {0}", key));
            }

            if (dbConfig.IsEmpty)
            {
                // A key whose configuration is empty is stored with a null value. Later lookups
                // find the key and do not try to build it again. GetObjectSpace throws for that
                // key, and Reset skips it.
                LookupTable.Add(key, null);
            }
            else
            {   
                dbConfig.ObjectSpace = CreateObjectSpace(dbConfig.ConnectionString, AssemblyTable[key]);
                dbConfig.ObjectSpace.SetInterceptor(dbConfig);

                try
                {
                    // _initDepth is raised before the key is added to LookupTable, so other
                    // threads that reach CheckKeyInTable meanwhile go through the lock until the
                    // Initialize handlers, OnLoadObjectSpace and the resetters have finished.
                    _initDepth++;
                    TransactionContext.RegisterTransactionContext(key, dbConfig.ObjectSpace);
                    // The entry is added before the Initialize event, the initializer and the
                    // resetters run, so that code can call GetObjectSpace for this key. The calls
                    // come back on the same thread, which already holds the Monitor and can enter
                    // it again, and find the key.
                    LookupTable.Add(key, dbConfig);

                    // raise the new configuration event
                    if (Initialize != null)
                        Initialize(null, new CfgEventArgs(dbConfig.ObjectSpace, key));

                    // call any events that might exist in the mapping assembly
                    // this is useful for registering object space interception, etc
                    // after the object space is initialized
                    OnLoadObjectSpace(key);

                    // Invoke database resetters
                    DoDatabaseReset(key);
                }
                catch (Exception)
                {
                    // If any step fails, the transaction context and the table entry are both
                    // removed, so a later call for the key starts again from the beginning and
                    // never sees a half-initialised object space.
                    TransactionContext.RemoveTransactionContext(key);
                    LookupTable.Remove(key);
                    throw;
                }
                finally
                {
                    // This always runs, even after an exception, so the depth counter goes back to
                    // zero.
                    _initDepth--;
                }
            }
        }

        private static void CheckAutoConfigureLog()
        {
            CheckAutoConfigureLog("Cfg");
        }

        /// <summary>
        /// Configures logging once from the application configuration file
        /// when the AutoConfigureLogging setting is "true"
        /// </summary>
        /// <param name="source">Name of the caller used in the log output</param>
        public static void CheckAutoConfigureLog(string source)
        {
            // CompareExchange lets exactly one caller in the process through, even if several
            // threads call at once. The flag is set before the setting is read, so if
            // AutoConfigureLogging is not "true" on the first call, logging is never set up
            // automatically later.
            if (Interlocked.CompareExchange(ref _autoLogConfigured, 1, 0) == 0)
            {
                if (ConfigurationManager.AppSettings["AutoConfigureLogging"] == "true")
                {
                    XmlConfigurator.Configure();
                    Logger.DebugFormat("{0}: Auto-log configure complete", source);
                    RegisterLog4NetProcessID();
                }
            }
        }

        /// <summary>
        /// Stores the current process id as the PID property of the log4net global context
        /// </summary>
        public static void RegisterLog4NetProcessID()
        {
            GlobalContext.Properties["PID"] = Process.GetCurrentProcess().Id;
        }

        /// <summary>
        /// Instantiates the class named by the InitializerAttribute of the mapping assembly
        /// registered for the key and calls its ICfgInitialize.OnLoadObjectSpace method
        /// </summary>
        /// <param name="key">Database key whose object space we are loading</param>
        private static void OnLoadObjectSpace(string key)
        {
            Logger.DebugFormat("Cfg: OnLoadObjectSpace('{0}')", key);

            Assembly assembly = AssemblyTable[key].Assembly;
            object[] attributes = assembly.GetCustomAttributes(typeof(InitializerAttribute), false);
            if (attributes != null && attributes.Length > 0 && attributes[0] is InitializerAttribute)
            {
                // Determine the class name
                InitializerAttribute attribute = (InitializerAttribute)attributes[0];

                // Get the type based on the class name
                Type type = assembly.GetType(attribute.ClassName);

                if (type != null)
                {
                    // Instantiate the class
                    object o = Activator.CreateInstance(type);

                    if (o is ICfgInitialize)
                    {
                        ((ICfgInitialize)o).OnLoadObjectSpace(key);
                    }
                }
            }

        }

        /// <summary>
        /// Looks for a DatabaseReset attribute
        /// </summary>
        /// <param name="assembly">The assembly in question</param>
        /// <returns>Number of resetters added</returns>
        private static int GetDatabaseResetters(ref ArrayList resetters, Assembly assembly, string key)
        {
            int count = 0;

            object[] attributes = assembly.GetCustomAttributes(typeof(DatabaseResetAttribute), false);
            // An assembly's types are scanned only if the assembly itself has the DatabaseReset
            // attribute; this keeps most assemblies from being enumerated.
            if (attributes != null && attributes.Length > 0 && attributes[0] is DatabaseResetAttribute)
            {
                Type[] types = null;
                object[] typeAttributes = null;

                try
                {
                    types = assembly.GetTypes();
                }
                catch
                {
                    // If any type in the assembly fails to load, that whole assembly adds no
                    // resetters.
                    return 0;
                }

                foreach (Type type in types)
                {
                    typeAttributes = type.GetCustomAttributes(typeof(DatabaseResetAttribute), false);
                    if (typeAttributes != null && typeAttributes.Length > 0)
                    {
                        DatabaseResetAttribute attr = (DatabaseResetAttribute)typeAttributes[0];
                        // Include the resetter if
                        //    The DatabaseKey of the Attribute states to include all keys
                        // or The passed in key is empty
                        // or The passed in key is not empty and matches the attribute
                        if (String.IsNullOrEmpty(attr.DatabaseKey)
                            || String.IsNullOrEmpty(key)
                            || String.Compare(attr.DatabaseKey, key, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            resetters.Add(new DatabaseResetClass(type, attr));
                            count++;
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Attempts to call static Reset methods as defined by the DatabaseResetAttribute class
        /// </summary>
        /// <param name="key">Database key to use.  Set to null for all databases</param>
        private static void DoDatabaseReset(string key)
        {
            Logger.DebugFormat("Cfg: DoDatabaseReset('{0}')", key);

            // Trap assembly load events for reset assemblies
            AppDomain.CurrentDomain.AssemblyLoad -= new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);
            AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);

            ArrayList resetClasses = new ArrayList();

            // get all assemblies in the current domain
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())            
            {
                GetDatabaseResetters(ref resetClasses, assembly, key);
            }

            if (resetClasses.Count > 0)
            {
                // The sort uses the order DatabaseResetClass defines, so resetters run in a fixed
                // order and not in the order assemblies were loaded.
                resetClasses.Sort();

                // trace output
                int i = 0;

                Debug.WriteLine(string.Format("Database Reset invocation. Invoking {0} resetters for database key '{1}'", resetClasses.Count, key));
                foreach (object s in resetClasses)
                {
                    DatabaseResetClass drc = (DatabaseResetClass)s;
                    Debug.WriteLine(string.Format("{0} - Database resetter '{1}' for class '{2}', priority '{3}'",
                        ++i, drc.Attribute.ResetMethodName, drc.ResetClassType.Name, drc.Attribute.Priority));
                }

                i = 0;
                foreach (object s in resetClasses)
                {
                    DatabaseResetClass drc = (DatabaseResetClass)s;

                    // Invoke!
                    Debug.WriteLine(string.Format("{0} - Calling database resetter '{1}' for class '{2}', priority '{3}'",
                        ++i, drc.Attribute.ResetMethodName, drc.ResetClassType.Name, drc.Attribute.Priority));

                    Logger.DebugFormat("{0} - Calling database resetter '{1}' for class '{2}', priority '{3}'",
                        i, drc.Attribute.ResetMethodName, drc.ResetClassType.Name, drc.Attribute.Priority);


                    // Each reset method must be static and take the database key as its single
                    // argument. If one resetter throws, the rest are skipped, and AddNewKey rolls
                    // back the key.
                    MethodCaller.CallMethod(drc.ResetClassType, drc.Attribute.ResetMethodName, BindingFlags.Static, new object[] { key });

                }
            }
        }

        /// <summary>
        /// Call a reset method for any assembly loaded while a database is mounted.
        /// </summary>
        static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            // See if we have any mounted databases
            if (LookupTable.Count > 0)
            {
                // Check the assembly
                object[] attributes = args.LoadedAssembly.GetCustomAttributes(typeof(DatabaseResetAttribute), false);
                if (attributes != null && attributes.Length != 0 && attributes[0] is DatabaseResetAttribute)
                {
                    ArrayList resetClasses = new ArrayList();
                    if (GetDatabaseResetters(ref resetClasses, args.LoadedAssembly, null) > 0)
                    {
                        resetClasses.Sort();

                        // call the reset methods                        
                        foreach (DatabaseResetClass drc in resetClasses)
                        {
                            // only reset for defined databases
                            if (string.IsNullOrEmpty(drc.Attribute.DatabaseKey) || LookupTable.ContainsKey(drc.Attribute.DatabaseKey))
                            {
                                Debug.WriteLine(string.Format("OnLoad - Calling database resetter '{0}' for class '{1}', priority '{2}'",
                                    drc.Attribute.ResetMethodName, drc.ResetClassType.Name, drc.Attribute.Priority));
                                Logger.DebugFormat("Cfg: CurrentDomain_AssemblyLoad() - Calling database resetter '{0}' for class '{1}', priority '{2}'",
                                    drc.Attribute.ResetMethodName, drc.ResetClassType.Name, drc.Attribute.Priority);

                                //Invoke the resetter
                                MethodCaller.CallMethod(drc.ResetClassType, drc.Attribute.ResetMethodName,
                                    BindingFlags.Static, new object[] { drc.Attribute.DatabaseKey });
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Static Utility Methods

        /// <summary>
        /// Given a connection string, return the enum value which specifies the provider name.
        /// <remarks>Given both objects connect to a SQL Server, in one of them the provider name may be System.Data.SqlClient, 
        /// but from the ApplicationManager perspective, we only want to know that
        /// it is MSSQL.MSSQL. This derives the provider name from the connection string, and returns enum value that corresponds to
        /// the first element of the provider name </remarks>
        /// </summary>
        /// <param name="connectionString">Connection string from which enum value will be derived</param>
        /// <returns>Wilson ORMapper Provider enum value</returns>
        static public Wilson.ORMapper.Provider ConnectionStringProviderType(string connectionString)
        {
            Wilson.ORMapper.Provider provider = Wilson.ORMapper.Provider.MSSQL;
            // The appSettings section is reloaded so that a change to UseOracleODP on disk takes
            // effect without restarting.
            ConfigurationManager.RefreshSection("appSettings");

            if (connectionString != null)
            {
                DbConnectionStringBuilder connStringBuilder = new DbConnectionStringBuilder();
                connStringBuilder.ConnectionString = connectionString;

                // A provider keyword means an OLE DB string; its name decides the type. Any name
                // not recognised falls to Oracle when UseOracleODP is "true", and to MySQL
                // otherwise.
                if (connStringBuilder.ContainsKey("provider"))
                {
                    // this is an OLEDB connection...determine the final provider name.
                    string key = connStringBuilder["provider"] as string;
                    key = key.ToUpperInvariant();

                    if (key.Contains("JET"))
                        provider = Provider.Access;
                    else if (key.Contains("MSSQL"))
                        provider = Provider.MSSQL;
                    else if (key.Contains("OLEDB"))
                        provider = Provider.OLEDB;
                    else if (ConfigurationManager.AppSettings["UseOracleODP"] == "true")
                        provider = Provider.Oracle;
                    else
                        provider = Provider.MySQL;
                }
                else if (!connStringBuilder.ContainsKey("initial catalog")
                    && connStringBuilder.ContainsKey("data source"))
                {
                    if (connStringBuilder["Data Source"].ToString().ToUpperInvariant().Contains(".SDF"))
                        provider = Provider.MSSQLCE;
                    else
                    if (ConfigurationManager.AppSettings["UseOracleODP"] == "true")
                        provider = Provider.Oracle;  // ODP is provided by name now..
                    else
                        provider = Provider.MySQL;
                }
            }

            return provider;
        }


        /// <summary>
        /// Throw an Exception when this branch of code is executed locally
        /// The alternative is to put a conditional in the code and execute DataPortalProxy line out
        /// in place of ApplicationContext
        /// </summary>
        public static void NotAllowedOnClient()
        {
            // Client-side calls are allowed when DynamicDataPortal is enabled.
            if (!DynamicDataPortal.IsEnabled && ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
            {
                throw new NotSupportedException("Illegal client method call. Invoking method can only be used on server side of data portal");
            }
        }

        /// <summary>
        /// Throw an Exception when this code is executed on the server (ExecutionLocations.Server)
        /// </summary>
        public static void NotAllowedOnServer()
        {
            if (ApplicationContext.ExecutionLocation == ApplicationContext.ExecutionLocations.Server)
            {
                throw new NotSupportedException("Illegal server method call. Invoking method can only be used on client side of data portal");
            }
        }

        /// <summary>
        /// Initializes a new object space object after doing some analysis of the database provider
        /// used for the connection
        /// </summary>
        /// <param name="connectionString">SQL Connection string</param>
        /// <param name="mappingAssembly">Mapping assembly holding the mapping file</param>
        private static ObjectSpace CreateObjectSpace(string connectionString, MappingAssembly mappingAssembly)
        {
            Cfg.NotAllowedOnClient();

            Assembly assembly = mappingAssembly.Assembly;

            using (Stream stream = assembly.GetManifestResourceStream(ResolveResourceName(assembly, mappingAssembly.MappingFile)))
            {
                //load the object model (only a stream can be passed to the ObjectSpace here)
                if (stream == null)
                {
                    string message = string.Format("Could not find the mapping file '{0}' as an Embedded Resource.  Please set the Build Action to Embedded Resource for file '{0}'.", mappingAssembly.MappingFile);
                    throw new Exception(message);
                }

                Provider provider = ConnectionStringProviderType(connectionString);

                // The object space is created with 20 and 5 as the last two constructor arguments,
                // and dynamic setters are turned on.
                ObjectSpace objectSpace = new ObjectSpace(stream, connectionString, provider, 20, 5) { EnableDynamicSetter = true };

                return objectSpace;
            }
        }
                
        static string ResolveResourceName( Assembly assembly, string name)
        {
            string[] training = assembly.GetManifestResourceNames();
            foreach (string res in training)
            {
                // The first resource that equals the name, or ends with it, wins. For example,
                // "mapping.config" matches "My.Namespace.mapping.config". If two namespaces both
                // have the file, the result depends on the order of the resources.
                if (res == name)
                    return name;
                if (res.EndsWith(name))
                    return res;
            }
            // A null result leads GetManifestResourceStream to throw, so the embedded-resource
            // message above is never reached.
            return null;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when no connection string is configured for a database key
        /// </summary>
        public static event MissingDatabaseKeyEventHandler MissingDatabaseKey;

        /// <summary>
        /// Raised after a new object space has been initialized
        /// </summary>
        public static event EventDelegate Initialize;

        /// <summary>
        /// Raised before a business object is deleted
        /// </summary>
        public static event ObjectDeletedEventHandler OnDeleteObject;

        /// <summary>
        /// Raises the OnDeleteObject event and blocks the deletion if a handler cancels it
        /// </summary>
        /// <param name="bo">Business object to be deleted</param>
        internal static void RaiseOnDeleteObject(IPrimaryKey bo)
        {
            if (OnDeleteObject != null)
            {
                ObjectDeletedEventArgs args = new ObjectDeletedEventArgs(bo, GetDatabaseKey(bo.GetType()));
                OnDeleteObject(bo, args);

                // A handler that sets Cancel stops the delete by throwing; every handler is called
                // before the flag is checked.
                if (args.Cancel)
                {
                    throw new WxException(string.Format("Deletion of object of type {1}, key value '{0}' blocked", bo.GetPrimaryKeyValue(), bo.GetType()));
                }
            }
        }

        /// <summary>
        /// Type for the Initialize event
        /// </summary>
        public delegate void EventDelegate(object sender, CfgEventArgs args);

        /// <summary>
        /// Configuration event
        /// </summary>
        public class CfgEventArgs : EventArgs
        {
            ObjectSpace _objectSpace;
            string _key;

            /// <summary>
            /// Constructor for the configuration
            /// </summary>
            /// <param name="objectSpace">Object space of interest</param>
            /// <param name="key">Database key of interest</param>
            public CfgEventArgs(ObjectSpace objectSpace, string key)
            {
                _objectSpace = objectSpace;
                _key = key;
            }
        }

        /// <summary>
        /// Missing Database Key event type
        /// </summary>
        public delegate void MissingDatabaseKeyEventHandler(object sender, MissingDatabaseKeyEventArgs args);

        /// <summary>
        /// Missing Database Key event arguments
        /// </summary>
        public class MissingDatabaseKeyEventArgs : EventArgs
        {
            #region Member Fields

            string _key;
            bool _bHandled;
            string _connectionstring;
            string _providerName;

            #endregion

            #region Properties

            /// <summary>
            /// Database key for the ObjectSpace which was just instantiated
            /// </summary>
            public string DatabaseKey
            {
                get { return _key; }
            }

            /// <summary>
            /// Connectionstring to use for the missing database key
            /// </summary>
            public string Connectionstring
            {
                get { return _connectionstring; }
                set { _connectionstring = value; }
            }

            /// <summary>
            /// Indicates whether the event handler completed successfully
            /// </summary>
            public bool Handled
            {
                get { return _bHandled; }
                set { _bHandled = value; }
            }

            /// <summary>
            /// Provider Name for the connectionstring
            /// </summary>
            public string ProviderName
            {
                get { return _providerName; }
                set { _providerName = value; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Constructor for the Missing Database Key event
            /// </summary>
            /// <param name="key">Key for which the event was fired</param>
            public MissingDatabaseKeyEventArgs(string key)
            {
                _key = key;
                _bHandled = false;

            }

            #endregion

        }

        #endregion


        /// <summary>
        /// Implemented by the initializer class of a mapping assembly
        /// </summary>
        public interface ICfgInitialize
        {
            /// <summary>
            /// Called after an object space is discovered and connected
            /// </summary>
            /// <param name="databaseKey">Database key</param>
            void OnLoadObjectSpace(string databaseKey);
        }


        #region EventArgs for OnDeleteObject handlers

        public class ObjectDeletedEventArgs : EventArgs
        {

            public ObjectDeletedEventArgs(IPrimaryKey businessObject, string databaseKey)
            {
                this.BusinessObject = businessObject;
                this.DatabaseKey = databaseKey;
                this.Cancel = false;
            }

            public string DatabaseKey
            {
                get;
                set;
            }

            public IPrimaryKey BusinessObject
            {
                get;
                protected set;
            }

            public bool Cancel
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Type for the OnDeleteObject event
        /// </summary>
        public delegate void ObjectDeletedEventHandler(object sender, ObjectDeletedEventArgs args);

        #endregion

        #region Command Objects

        [Serializable]
        class ConnectionDecriptorCommand : Command<ConnectionDescriptor, Cfg.ConnectionDecriptorCommand>
        {
            protected override void DataPortal_Execute()
            {
                ConnectionStringSettings css = Cfg.GetConnectionSettings(_databaseKey);

                // A key whose connection the MissingDatabaseKey handlers gave has no entry in the
                // configuration file; its mounted configuration holds the connection.
                DatabaseConfiguration mounted;
                if (css == null && LookupTable.TryGetValue(_databaseKey, out mounted) && mounted != null)
                    css = new ConnectionStringSettings(_databaseKey, mounted.ConnectionString);

                if (css != null)
                {
                    _result = ConnectionDescriptor.CreateFromConnectionStringSettings(css);
                }
            }
        }

        [Serializable]
        class DatabaseServerNameCommand : Command<string, Cfg.DatabaseServerNameCommand>
        {
            protected override void DataPortal_Execute()
            {
                DatabaseConfiguration dbConfig = Cfg.GetDatabaseConfiguration(_databaseKey);
                Provider provider = Cfg.ConnectionStringProviderType(dbConfig.ConnectionString);
                string strResult = string.Empty;

                switch (provider)
                {
                    case Provider.MSSQL:                        
                        strResult = dbConfig.ObjectSpace.ExecuteScalar("SELECT @@SERVERNAME").ToString();
                        break;
                    case Provider.MySQL:
                    case Provider.Oracle:
                        strResult = dbConfig.ServerName;
                        break;
                }

                // The result is upper-cased. Providers without a case here return an empty string.
                _result = strResult.ToUpperInvariant();    

            }
        }

        [Serializable]
        class DatabaseNameCommand : Command<string, Cfg.DatabaseNameCommand>
        {
            protected override void DataPortal_Execute()
            {
                DatabaseConfiguration dbConfig = Cfg.GetDatabaseConfiguration(_databaseKey);
                Provider provider = Cfg.ConnectionStringProviderType(dbConfig.ConnectionString);
                string strResult = string.Empty;

                switch (provider)
                {
                    case Provider.MSSQL:
                        strResult = dbConfig.ObjectSpace.ExecuteScalar("SELECT DB_NAME()").ToString();
                        break;
                    case Provider.MySQL:
                    case Provider.Oracle:
                        strResult = dbConfig.ObjectSpace.ExecuteScalar("select sys_context('USERENV','SESSION_SCHEMA') from dual").ToString();
                        break;
                    case Provider.Access:
                        strResult = dbConfig.DatabaseName;
                        break;
                }

                _result = strResult;

            }
        }

        [Serializable]
        class SQLDatabaseVersionCommand : Command<string, Cfg.SQLDatabaseVersionCommand>
        {
            protected override void DataPortal_Execute()
            {
                // The key is set up on first use through GetDatabaseConfiguration; a key with an
                // empty configuration returns an empty string.
                var dbConfig = Cfg.GetDatabaseConfiguration(_databaseKey);
                if (dbConfig == null)
                {
                    _result = string.Empty;
                    return;
                }
                Provider provider = Cfg.ConnectionStringProviderType(dbConfig.ConnectionString);
                string strResult = string.Empty;

                switch (provider)
                {
                    case Provider.MSSQL:
                        strResult = dbConfig.ObjectSpace.ExecuteScalar("SELECT @@VERSION").ToString();
                        break; ;
                }

                _result = strResult;

            }
        }


        /// <summary>
        /// Returns the server time depending on the database type
        /// </summary>
        [Serializable]
        internal class ServerTimeCommand : Command<DateTime, Cfg.ServerTimeCommand>
        {
            protected override void DataPortal_Execute()
            {
                DatabaseConfiguration dbConfig = Cfg.GetDatabaseConfiguration(_databaseKey);
                switch (Cfg.ConnectionStringProviderType(dbConfig.ConnectionString))
                {
                    case Provider.MSSQL:
                    case Provider.MSOLAP:
                    case Provider.MSSQLCE:
                        _result = (DateTime)dbConfig.ObjectSpace.ExecuteScalar("SELECT GETDATE()");
                        break;
                    case Provider.MySQL:
                    case Provider.Oracle:
                        _result = (DateTime)dbConfig.ObjectSpace.ExecuteScalar("SELECT SYSDATE FROM DUAL");
                        break;
                    // Providers with no time query use the clock of the machine running the
                    // command; this is not the database server's time.
                    default:

                        // other providers return the local time
                        _result = DateTime.Now;
                        break;
                }
            }

        }


        #endregion

        #region Interface Implementations

        /// <summary>
        /// Returns the current time of the database server
        /// </summary>
        public static DateTime GetServerTime()
        {
            return Command<DateTime, ServerTimeCommand>.Execute();
        }

        /// <summary>
        /// Returns the current time of the database server for the requested database key
        /// </summary>
        /// <param name="DatabaseKey">Database key to use</param>
        public static DateTime GetServerTime(string DatabaseKey)
        {
            return Command<DateTime, ServerTimeCommand>.Execute(DatabaseKey);
        }


        /// <summary>
        /// Returns the connection string used for the requested database key
        /// </summary>
        /// <param name="key">Database key to use</param>
        /// <returns>Connection string</returns>
        public static string GetConnectionString(string key)
        {
            DatabaseConfiguration config = GetDatabaseConfiguration(key);
            return config.ConnectionString;
        }

        /// <summary>
        /// Provides the Object Space that is being used for the requested database key
        /// </summary>
        /// <param name="key">Database key to use</param>
        /// <returns>Object space for the database key</returns>
        public static ObjectSpace GetObjectSpace(string key)
        {
            DatabaseConfiguration config = GetDatabaseConfiguration(key);

            if (config == null || config.ObjectSpace == null)
                throw new InvalidOperationException(string.Format("No connection defined for database key '{0}'", key));

            return config.ObjectSpace;
        }


        /// <summary>
        /// Returns the name of the primary database.  If the provider is MSSQL this is the
        /// name of the database, if Oracle it is the name of the schema
        /// </summary>
        /// <param name="key">Database key to use</param>
        /// <returns>Name of database</returns>
        public static string GetDatabaseName(string key)
        {
            return DatabaseName(key);
        }

        /// <summary>
        /// Clears out any established database connections.  Next time a database with the given key is needed
        /// these configurations will be re-established.  This is useful for switching connections quickly in a
        /// multi-database environment
        /// </summary>
        public static void Reset()
        {
            // Reset holds the same lock that AddNewKey runs under, so it cannot clear the table
            // while a key is being set up. Registered mapping assemblies and transaction contexts
            // are kept.
            lock (LookupTable)
            {
                Logger.DebugFormat("Cfg: Reset()");

                foreach (DatabaseConfiguration config in LookupTable.Values)
                {
                    if (config != null)
                        config.ObjectSpace.Dispose();
                }

                LookupTable.Clear();
            }
        }
        
        public static ConnectionDescriptor GetConnectionDescriptor(string DatabaseKey)
        {
            return Command<ConnectionDescriptor, ConnectionDecriptorCommand>.Execute(DatabaseKey);
        }

        public static bool IsReplicable(string DatabaseKey)
        {
            return false;
        }
        
        /// <summary>
        /// Returns the name of the database server (SQL Server)
        /// </summary>
        /// <param name="DatabaseKey">Database key to use</param>
        /// <returns>Name of database server</returns>
        public static string DatabaseServerName(string DatabaseKey)
        {
            return Command<string, DatabaseServerNameCommand>.Execute(DatabaseKey);
        }

        /// <summary>
        /// Returns the name of the primary database.  If the provider is MSSQL this is the
        /// name of the database, if Oracle it is the name of the schema
        /// </summary>
        /// <param name="DatabaseKey">Database key to use</param>
        /// <returns>Name of database</returns>
        public static string DatabaseName(string DatabaseKey)
        {
            return Command<string, DatabaseNameCommand>.Execute(DatabaseKey);
        }

        public static string SQLDatabaseVersion(string DatabaseKey)
        {
            return Command<string, SQLDatabaseVersionCommand>.Execute(DatabaseKey);
        }



        #endregion

        #region Connection Configuration for Logical Databases

        /// <summary>
        /// Retrieves the connection string settings configured for the database key
        /// </summary>
        /// <param name="key">Database key</param>
        /// <returns>Connection string settings, or null if none are configured</returns>
        public static ConnectionStringSettings GetConnectionSettings(string key)
        {
            // The section is reloaded on every call, so connection strings added to the file at
            // run time are found when a key is first set up.
            ConfigurationManager.RefreshSection("connectionStrings");
            ConnectionStringSettings connection = ConfigurationManager.ConnectionStrings[key];

            return connection;
        }

        #endregion

        /// <summary>
        /// Determines if two tables are in the same schema
        /// </summary>
        public static Func<string, string, bool> TableSchemaComparer { get; set; }

        /// <summary>
        /// Returns true if the tables pass in are in the same schema
        /// </summary>
        /// <param name="table1">First full qualified table name</param>
        /// <param name="table2">Second full qualified table name</param>
        /// <returns>true if the tables are in the same schema</returns>
        internal static bool InSameSchema(string table1, string table2)
        {
            // The comparer must be assigned before it is used; there is no default.
            if (TableSchemaComparer == null)
                throw new NotSupportedException("No delegate provided to compare table schemas");

            return TableSchemaComparer(table1, table2);
        }

    }


  
}
