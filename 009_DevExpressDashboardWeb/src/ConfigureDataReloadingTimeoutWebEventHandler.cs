/*
 * Declares the handler delegate for the data reloading timeout event.
 */
namespace DevExpress.DashboardWeb {
    public delegate void ConfigureDataReloadingTimeoutWebEventHandler(object sender, ConfigureDataReloadingTimeoutWebEventArgs e);
}
