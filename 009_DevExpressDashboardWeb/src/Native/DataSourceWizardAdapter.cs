/*
 * Serves the SQL data source wizard's schema, SELECT-statement and data-preview requests by
 * delegating to a SqlDataSourceServiceCore. The adapter also acts as that core's data source
 * factory and logger. Each request's "connectionName" and "dataSource" values go into
 * DataSourceParameters. The core then calls back into the factory methods here to build a
 * DashboardSqlDataSource, either by connection name or from the serialized data source. Connection
 * configuration and connection errors are forwarded to the dashboard's
 * IServiceDataConnectionParametersProvider.
 */
using System;
using System.Xml.Linq;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Native.Web;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Web;
using DevExpress.DashboardCommon;
using DevExpress.DashboardCommon.Native.DashboardRestfulService;
using DevExpress.DataAccess.Native.Sql;
using DevExpress.Utils;

namespace DevExpress.DashboardWeb.Native {
    public class DataSourceWizardAdapter : ISqlDataSourceFactory, ISqlDataSourceLogger {
        readonly ISqlDataSourceServiceCore dataSourceService; 

        /// <summary>
        /// The core context is built once. Passing this as both DataSourceFactory and Logger makes
        /// the core call back into the explicit interface members below.
        /// </summary>
        public DataSourceWizardAdapter(IServiceDataConnectionParametersProvider eventsProvider, IDBSchemaProviderEx DBSchemaProvider) {
            dataSourceService = new SqlDataSourceServiceCore(new SqlDataSourceServiceCoreContext {
                DataSourceFactory = this,
                DBSchemaProviderExFactory = new DBSchemaProviderFactory(DBSchemaProvider),
                DataConnectionService = new DataSourceWizardConnectionParametersService(eventsProvider),
                DataSourceWizardCustomizationService = new DashboardSqlDataSourceWizardCustomizationService(eventsProvider),
                Logger = this
            });
        }
        public string GetDBSchema(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var connectionName = (string)hashtable["connectionName"];
            var tableName = (string)hashtable["tableName"];
            var dataSourceBase64 = (string)hashtable["dataSource"];
            // The connection name is placed in the ConnectionString property of
            // DataSourceParameters.
            var dataSourceParameters = new DataSourceParameters {
                ConnectionString = connectionName,
                DataSourceBase64 = dataSourceBase64
            };
            // The schema text returned by the core is passed back unchanged, with no further JSON
            // wrapping.
            var DBSchema = dataSourceService.GetDBSchema(dataSourceParameters, tableName, false);
            return DBSchema;
        }
        public string GetSelectStatement(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var connectionName = (string)hashtable["connectionName"];
            var sqlQueryJson = (string)hashtable["sqlQueryJson"];
            var dataSourceBase64 = (string)hashtable["dataSource"];
            var dataSourceParameters = new DataSourceParameters {
                ConnectionString = connectionName,
                DataSourceBase64 = dataSourceBase64
            };
            SelectQuery resultQuery;
            // Only the SQL text is returned, wrapped as {"sql": ...}. The resulting query object
            // from the out parameter is not used.
            var sql = dataSourceService.GetSelectStatement(dataSourceParameters, sqlQueryJson, out resultQuery, false);
            return JsonHelper.ObjectToJson(new { sql = sql });
        }
        public string GetDataPreview(string requestJson) {
            var hashtable = JsonHelper.JsonToHashtable(requestJson);
            var connectionName = (string)hashtable["connectionName"];
            var sqlQueryJson = (string)hashtable["sqlQueryJson"];
            var dataSourceBase64 = (string)hashtable["dataSource"];
            var dataSourceParameters = new DataSourceParameters {
                ConnectionString = connectionName,
                DataSourceBase64 = dataSourceBase64
            };
            // The preview is wrapped as {"result": ...} before it is serialized.
            var result = dataSourceService.GetDataPreview(dataSourceParameters, sqlQueryJson);
            return JsonHelper.ObjectToJson(new { result = result });
        }
        /// <summary>
        /// The data source is created with only its connection name set.
        /// </summary>
        SqlDataSource ISqlDataSourceFactory.CreateFromConnectionName(string connectionName) {
            return new DashboardSqlDataSource { ConnectionName = connectionName };
        }

        /// <summary>
        /// The argument is parsed with JsonToXml, then unpatched and loaded into a new
        /// DashboardSqlDataSource.
        /// </summary>
        DevExpress.DataAccess.Sql.SqlDataSource ISqlDataSourceFactory.CreateFromBase64(string dataSourceBase64) {
            XElement dataSourceElement = JsonHelper.JsonToXml(dataSourceBase64);
            var dataSource = new DashboardSqlDataSource();
            dataSource.LoadFromXml(DashboardClientXmlAdapter.UnpatchDataSource(dataSourceElement));
            return dataSource;
        }
        /// <summary>
        /// Rethrows every exception the core logs, so failures reach the caller instead of being
        /// recorded.
        /// </summary>
        void ISqlDataSourceLogger.LogException(Exception exception) {
            throw exception;
        }
    }

    /// <summary>
    /// Forwards the core's connection callbacks to the dashboard provider and passes null for the
    /// arguments this interface does not supply.
    /// </summary>
    public class DataSourceWizardConnectionParametersService : IDataConnectionParametersService {
        IServiceDataConnectionParametersProvider dashboardParametersProvider;
        public DataSourceWizardConnectionParametersService(IServiceDataConnectionParametersProvider dashboardParametersProvider) {
            this.dashboardParametersProvider = dashboardParametersProvider;
        }

        DevExpress.DataAccess.ConnectionParameters.DataConnectionParametersBase DevExpress.DataAccess.Native.Sql.IDataConnectionParametersService.RaiseConfigureDataConnection(string connectionName, DevExpress.DataAccess.ConnectionParameters.DataConnectionParametersBase connectionParameters) {
            return dashboardParametersProvider.RaiseConfigureDataConnection(null, connectionName, null, connectionParameters);
        }
        DevExpress.DataAccess.ConnectionParameters.DataConnectionParametersBase DevExpress.DataAccess.Native.Sql.IDataConnectionParametersService.RaiseHandleConnectionError(DevExpress.DataAccess.Sql.ConnectionErrorEventArgs args) {
            return dashboardParametersProvider.RaiseHandleConnectionError(null, null, args);
        }
    }
    /// <summary>
    /// Rejects a null provider at construction. Create returns that same instance on every call, so
    /// all requests share one schema provider.
    /// </summary>
    public class DBSchemaProviderFactory : IDataSourceWizardDBSchemaProviderExFactory {
        IDBSchemaProviderEx DBSchemaProvider;
        public DBSchemaProviderFactory(IDBSchemaProviderEx provider) {
            Guard.ArgumentNotNull(provider, "provider");
            DBSchemaProvider = provider;
        }

        public IDBSchemaProviderEx Create() {
            return DBSchemaProvider;
        }
    }
}
