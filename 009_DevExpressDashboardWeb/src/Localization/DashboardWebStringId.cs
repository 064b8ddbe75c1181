/*
 * Holds a single localization string ID, for the incompatible browser message.
 */
namespace DevExpress.DashboardWeb.Localization {
    public enum DashboardWebStringId {
        IncompatibleBrowser,
    }
}
