/*
 * Holds the settings of one named database connection and, as the mapper's command interceptor,
 * writes each command it is handed to the debug log. Instances come only from
 * NewDatabaseConfiguration, which takes the settings' name as Key and builds a
 * ConnectionDescriptor from the same settings. The server, database, user and connection-string
 * properties read through that descriptor and give an empty string when there is none. ObjectSpace
 * is only stored here: code outside this class assigns it, and later readers get the same
 * reference back.
 */
namespace Csla.WORMapper
{
    using System;
    using System.Data;
    using System.Text;

    using log4net;

    using Wilson.ORMapper;
    using ValviVik.CribMaster.Util;

    /// <summary>
    /// Summary description for DatabaseConfiguration.
    /// </summary>
    internal class DatabaseConfiguration : IInterceptCommand
    {
        #region constants
        private const  string MAPPING_FILE = "mapping.config";
        #endregion

        #region members
        private ConnectionDescriptor _descriptor = null;
        private string _key = null;
        private ObjectSpace _objectSpace = null;
        #endregion

        #region constructor
        /// <summary>
        /// Private, so every instance is built by NewDatabaseConfiguration and gets its key and
        /// descriptor set together.
        /// </summary>
        private DatabaseConfiguration()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// One logger, named after DatabaseConfiguration, is shared by all instances through the
        /// nested class's static readonly field.
        /// </summary>
        internal static log4net.ILog Logger
        {
            get
            {
                return SingletonLogger._logger;
            }
        }

        public string ConnectionString
        {
            get
            {
                return _descriptor == null ? string.Empty : _descriptor.GeneratedConnectionString;
            }
        }

        public string Key
        {
            get
            {
                return _key;
            }
        }

        public ObjectSpace ObjectSpace
        {
            get
            {
                return _objectSpace;
            }
            set
            {
                _objectSpace = value;
            }
        }

        public string ServerName
        {
            get
            {
                return _descriptor == null ? string.Empty : _descriptor.ServerName;
            }
        }
        public string DatabaseName
        {
            get
            {
                return _descriptor == null ? string.Empty : _descriptor.DatabaseName;
            }
        }
        public string UserName
        {
            get
            {
                return _descriptor == null ? string.Empty : _descriptor.UserName;
            }
        }

        /// <summary>
        /// True when no descriptor was made or its type is None; in both cases the connection
        /// properties above return empty strings.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return _descriptor == null || _descriptor.DescriptorType == ConnectionDescriptor.DescriptorTypeEnum.None;
            }
        }
        #endregion

        #region Private class
        private class SingletonLogger
        {
            public SingletonLogger() 
            {
            }
            internal static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(DatabaseConfiguration));
        }
        #endregion
        #region Methods
        /// <summary>
        /// settings must not be null: its Name is read before the descriptor is built from it.
        /// </summary>
        public static DatabaseConfiguration NewDatabaseConfiguration(System.Configuration.ConnectionStringSettings settings)
        {
            DatabaseConfiguration dbConfig = new DatabaseConfiguration();
            dbConfig._key = settings.Name;
            dbConfig._descriptor = ConnectionDescriptor.CreateFromConnectionStringSettings(settings);
            return dbConfig;
        }

        void IInterceptCommand.InterceptCommand(Guid transactionId, Type entityType, CommandInfo commandInfo, IDbCommand dbCommand)
        {
            // The text is built only when debug logging is on, so commands cost no string work
            // otherwise.
            if (Logger.IsDebugEnabled)
            {
                StringBuilder info = new StringBuilder();
                info.Append(transactionId.ToString());
                info.Append(" - ");
                info.Append(commandInfo.ToString());
                if (dbCommand != null)
                {
                    info.Append(": ");
                    info.Append(dbCommand.CommandText);
                    // Parameters follow a line break as name = value pairs joined by commas; for
                    // @a = 1 and @b = 2 the tail reads "@a = 1, @b = 2" on its own indented line.
                    for (int i = 0; i < dbCommand.Parameters.Count; i++)
                    {
                        if (i == 0) info.Append("\r\n  ");
                        IDataParameter parameter = dbCommand.Parameters[i] as IDataParameter;
                        info.Append(parameter.ParameterName);
                        info.Append(" = ");
                        info.Append(parameter.Value);
                        if (i < dbCommand.Parameters.Count - 1)
                            info.Append(", ");
                    }
                    // With parameters this is always true; with none it stays true only for
                    // BeforeSave, AfterSave and BeforeDelete, so every other parameterless command
                    // gets tagged "(no parameters)".
                    bool logParameters = dbCommand.Parameters.Count == 0 ? commandInfo == CommandInfo.BeforeSave || commandInfo == CommandInfo.AfterSave || commandInfo == CommandInfo.BeforeDelete : true;

                    if (!logParameters) info.Append(" (no parameters)");
                }
                Logger.DebugFormat(info.ToString());
            }
        }
        #endregion
    }
}
