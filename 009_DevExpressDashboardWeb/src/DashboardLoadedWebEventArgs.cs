/*
 * Declares the handler delegate signature for the dashboard loaded event.
 */
using DevExpress.DashboardCommon.Native;
using CS = DevExpress.DashboardCommon;
namespace DevExpress.DashboardWeb {
    public delegate void DashboardLoadedWebEventHandler(object sender, DashboardLoadedWebEventArgs e);
}
