/*
 * Declares the handler delegate signature for the custom export event.
 */
using DevExpress.DataAccess.Web;
using CS = DevExpress.DashboardCommon;
namespace DevExpress.DashboardWeb {
    public delegate void CustomExportWebEventHandler(object sender, CustomExportWebEventArgs e);
}
