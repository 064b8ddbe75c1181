/*
 * Gives read-only access to the services a dashboard backend uses: dashboard and data source
 * storage, a database schema provider, a connection strings provider for the data source wizard, a
 * data events provider and a data service configurator.
 */
using DevExpress.DashboardWeb;
using DevExpress.DashboardCommon;
using DevExpress.DashboardCommon.Native;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Web;
using DevExpress.DashboardWeb.Localization;
using DevExpress.DashboardCommon.Native.DashboardRestfulService;

namespace DevExpress.DashboardWeb.Native {
    public interface IDashboardServiceProvider
    {
        IDashboardStorage DashboardStorage { get; }
        IDataSourceStorage DataSourceStorage { get; }
        IDBSchemaProviderEx DBSchemaProvider { get; }
        IDataSourceWizardConnectionStringsProvider ConnectionStringsProvider { get; }
        IDataEventsProvider DataEventsProvider { get; }
        IDataServiceConfigurator DataServiceConfigurator { get; }
    }
}
