/*
 * Declares the handler delegate signature for the custom palette event.
 */
namespace DevExpress.DashboardWeb {
    public delegate void CustomPaletteWebEventHandler(object sender, CustomPaletteWebEventArgs e);
}
