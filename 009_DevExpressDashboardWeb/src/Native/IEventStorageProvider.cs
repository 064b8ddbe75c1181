/*
 * Internal contract for raising the dashboard loading, adding, saving and dashboard ID request
 * events, each receiving its own web event args object.
 */
using DevExpress.DashboardCommon.Native;

namespace DevExpress.DashboardWeb.Native {
    interface IEventStorageProvider {
        void RaiseDashboardLoading(DashboardLoadingWebEventArgs args);
        void RaiseDashboardAdding(DashboardAddingWebEventArgs args);
        void RaiseDashboardSaving(DashboardSavingWebEventArgs args);
        void RaiseRequestDashboardIDs(RequestDashboardIDsWebEventArgs args);
    }
}
