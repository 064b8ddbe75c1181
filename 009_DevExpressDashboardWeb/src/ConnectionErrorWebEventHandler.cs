/*
 * Declares the handler delegate signature for the connection error event.
 */
namespace DevExpress.DashboardWeb {
    public delegate void ConnectionErrorWebEventHandler(object sender, ConnectionErrorWebEventArgs e);
}
