/*
 * Declares the handler delegate for the custom filter expression event.
 */
namespace DevExpress.DashboardWeb {
    public delegate void CustomFilterExpressionWebEventHandler(object sender, CustomFilterExpressionWebEventArgs e);
}
