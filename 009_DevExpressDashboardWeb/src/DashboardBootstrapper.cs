/*
 * Holds one process-wide, writable session-state setting, disabled until code assigns another
 * value.
 */
using System.Web.SessionState;
namespace DevExpress.DashboardWeb {
    public static class DashboardBootstrapper {
        public static SessionStateBehavior SessionState = SessionStateBehavior.Disabled;
    }
}
