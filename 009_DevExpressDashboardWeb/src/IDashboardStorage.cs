/*
 * Storage contracts keyed by string IDs: the base interface lists dashboards and loads or saves
 * them as XML documents, and the editable one also adds a dashboard from XML and a name.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace DevExpress.DashboardWeb
{
    public interface IDashboardStorage
    {
        IEnumerable<DashboardInfo> GetAvailableDashboardsInfo();
        XDocument LoadDashboard(string dashboardID);
        void SaveDashboard(string dashboardID, XDocument dashboard);
    }
    public interface IEditableDashboardStorage : IDashboardStorage
    {
        string AddDashboard(XDocument dashboard, string dashboardName);
    }
}
