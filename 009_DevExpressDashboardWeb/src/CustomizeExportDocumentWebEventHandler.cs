/*
 * Declares the handler delegate for customizing the export document event.
 */
using CS = DevExpress.DashboardCommon;
namespace DevExpress.DashboardWeb {
    public delegate void CustomizeExportDocumentWebEventHandler(object sender, CustomizeExportDocumentWebEventArgs e);
}
