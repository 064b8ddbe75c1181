/*
 * Declares the handler delegate for the custom assembly loading event.
 */
namespace DevExpress.DashboardWeb {
    public delegate void CustomAssemblyLoadingWebEventHandler(object sender, CustomAssemblyLoadingWebEventArgs customAssemblyLoading);
}
