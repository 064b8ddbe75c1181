
/*
 * Declares six service-level handler delegates in the DashboardCommon namespace, for configuring
 * data connections, validating custom SQL queries, data loading, connection errors, custom
 * assembly loading and custom parameters; each pairs a sender with its Service-prefixed args type.
 */
namespace DevExpress.DashboardCommon {
    public delegate void ServiceConfigureDataConnectionEventHandler(object sender, ServiceConfigureDataConnectionEventArgs e);
    public delegate void ServiceValidateDashboardCustomSqlQueryEventHandler(object sender, ServiceValidateDashboardCustomSqlQueryEventArgs e);
    public delegate void ServiceDataLoadingEventHandler(object sender, ServiceDataLoadingEventArgs e);
    public delegate void ServiceConnectionErrorEventHandler(object sender, ServiceConnectionErrorEventArgs e);
    public delegate void ServiceCustomAssemblyLoadingEventHandler(object sender, ServiceCustomAssemblyLoadingEventArgs e);
    public delegate void ServiceCustomParametersEventHandler(object sender, ServiceCustomParametersEventArgs e);
}
