/*
 * Declares the handler delegate for the data loading web event.
 */
using CS = DevExpress.DashboardCommon;

namespace DevExpress.DashboardWeb
{
    public delegate void DataLoadingWebEventHandler(object sender, DataLoadingWebEventArgs e);
}
