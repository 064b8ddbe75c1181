/*
 * Declares five handler delegates for web dashboard events: requesting dashboard IDs, adding,
 * saving (two: one with SaveDashboardEventArgs, one with DashboardSavingWebEventArgs) and
 * configuring a data connection, each taking a sender and its args.
 */
using DevExpress.DashboardCommon.Native;
using DevExpress.DataAccess.Sql;
using CS = DevExpress.DashboardCommon;
namespace DevExpress.DashboardWeb {
    public delegate void RequestDashboardIDsWebEventHandler(object sender, RequestDashboardIDsWebEventArgs e);
    public delegate void DashboardAddingWebEventHandler(object sender, DashboardAddingWebEventArgs e);
    public delegate void DashboardSaveEventHandler(object sender, SaveDashboardEventArgs e);
    public delegate void DashboardSavingWebEventHandler(object sender, DashboardSavingWebEventArgs e);
    public delegate void ConfigureDataConnectionWebEventHandler(object sender, ConfigureDataConnectionWebEventArgs e);
};
