using DevExpress.Data.ChartDataSource;
using CS=DevExpress.DashboardCommon;
using DevExpress.XtraCharts;

namespace DevExpress.DashboardWeb
{
    /// <summary>
    /// Handler signature for configuring how an item's data is calculated.
    /// </summary>
    public delegate void ConfigureItemDataCalculationWebEventHandler(object sender, ConfigureItemDataCalculationWebEventArgs e);
}
