/*
 * Declares two dashboard loading handler delegates, one taking DashboardLoadingEventArgs and the
 * other DashboardLoadingWebEventArgs, both with a sender-plus-args signature.
 */
using DevExpress.DashboardCommon.Native;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Web;

namespace DevExpress.DashboardWeb
{
    public delegate void DashboardLoadingEventHandler(object sender, DashboardLoadingEventArgs e);
    public delegate void DashboardLoadingWebEventHandler(object sender, DashboardLoadingWebEventArgs e);
}
