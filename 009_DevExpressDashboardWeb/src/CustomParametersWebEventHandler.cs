/*
 * Declares the handler delegate for the custom parameters web event.
 */
using CS = DevExpress.DashboardCommon;

namespace DevExpress.DashboardWeb {
    public delegate void CustomParametersWebEventHandler(object sender, CustomParametersWebEventArgs e);
}
