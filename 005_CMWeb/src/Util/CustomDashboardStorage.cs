using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DevExpress.DashboardWeb;

namespace CMWeb.Util
{
    /// <summary>
    /// The site's dashboards: XML files in a folder of the site (Application_Start picks the
    /// folder: ~/Content/XYDashboards, its Oracle subfolder, or the DashboardsPath setting). A
    /// dashboard is listed under its title when it has one, else under its file name.
    /// </summary>
    public class CustomDashboardStorage : DashboardFileStorage
    {
        public CustomDashboardStorage(string virtualFolder)
            : base(virtualFolder)
        {
        }

        public override IEnumerable<DashboardInfo> GetAvailableDashboardsInfo()
        {
            return base.GetAvailableDashboardsInfo().Select(info => new DashboardInfo { ID = info.ID, Name = GetTitle(info.ID) ?? info.Name }).ToList();
        }

        /// <summary>
        /// The text of the dashboard's Title element (&lt;Title Text="..." /&gt;).
        /// </summary>
        private string GetTitle(string dashboardID)
        {
            XDocument dashboard = LoadDashboard(dashboardID);
            XElement title = dashboard == null || dashboard.Root == null ? null : dashboard.Root.Element("Title");
            string text = title == null ? null : (string)title.Attribute("Text");
            return string.IsNullOrEmpty(text) ? null : text;
        }
    }
}
