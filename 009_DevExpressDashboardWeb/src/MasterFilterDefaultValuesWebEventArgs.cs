/*
 * Declares the handler delegate for the master filter default values event.
 */
using DevExpress.Data.Filtering;
using CS = DevExpress.DashboardCommon;

namespace DevExpress.DashboardWeb
{
    public delegate void MasterFilterDefaultValuesWebEventHandler(object sender, MasterFilterDefaultValuesWebEventArgs e);
}
