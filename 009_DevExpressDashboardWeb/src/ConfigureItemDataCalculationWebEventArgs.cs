/*
 * Declares the handler delegate for the item data calculation event.
 */
using CS=DevExpress.DashboardCommon;

namespace DevExpress.DashboardWeb
{
    public delegate void ConfigureItemDataCalculationWebEventHandler(object sender, ConfigureItemDataCalculationWebEventArgs e);
}
