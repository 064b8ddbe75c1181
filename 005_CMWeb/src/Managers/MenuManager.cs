using System.Collections.Generic;
using System.Linq;
using CMWeb.Managers;
using CMWeb.Models;
using PrireZa.Web.Base.Document;
using PrireZa.Web.Base.Managers;
using PrireZa.Web.Base.Session;
using ValviVik.CribMaster.BOL;

namespace CMWeb
{
    /// <summary>
    /// The main menu of the site: main entries, their groups and the screens of each group, taken
    /// from the screens ViewManager registers. One instance per session (the menus hold only the
    /// screens the logged-on user may open); Reset drops them, for instance when a user logs on.
    /// Ids are nested as in ItemAnalyzerMenuManager, whose entries it takes in: main 100 (each
    /// entry the next free hundred), its groups 100100, 100200, and the screens of a group numbered
    /// upward from the group id (100101, 100102, ...).
    /// </summary>
    public class MenuManager
    {
        public static MenuManager Global
        {
            get
            {
                if (CMSession.Global["MenuManager"] == null)
                    CMSession.Global["MenuManager"] = new MenuManager();

                return CMSession.Global["MenuManager"] as MenuManager;
            }
        }

        MenuCollection mainMenu = null;
        MenuCollection subMenuGroup = null;
        MenuCollection subMenu = null;

        public void Reset()
        {
            mainMenu = null;
            subMenuGroup = null;
            subMenu = null;
        }

        public MenuCollection GetMainMenu()
        {
            if (mainMenu == null)
                InitMenu();
            return mainMenu;
        }

        public MenuCollection GetSubMenuGroup()
        {
            if (subMenuGroup == null)
                InitMenu();
            return subMenuGroup;
        }

        /// <summary>
        /// Every menu below the main entries, groups and screens, so that Menu.GetChildren and
        /// Menu.GetParent find the whole tree in it.
        /// </summary>
        public MenuCollection GetSubMenu()
        {
            if (subMenu == null)
                InitMenu();
            return subMenu;
        }

        /// <summary>
        /// The menus are kept only once built whole: a failure (the screens could not be read) is
        /// tried again on the next request.
        /// </summary>
        private void InitMenu()
        {
            var main = new MenuCollection();
            var groups = new MenuCollection();
            var screens = new MenuCollection();

            IEnumerable<CMView> views = ViewManager.Global.Views.Values;

            // The Item Analyzer's admin menu (main 200, its group 200100 and the group's screens),
            // beside the entries below: the screens the user may open, their groups and entries.
            ItemAnalyzerMenuManager itemAnalyzer = ItemAnalyzerMenuManager.Global;
            var analyzerScreens = itemAnalyzer.GetSubMenu().Where(s => s.IsEnabled(this, null)).ToList();
            var analyzerGroups = itemAnalyzer.GetSubMenuGroup().Where(g => analyzerScreens.Any(s => s.ParentId == g.MenuId)).ToList();
            main.AddRange(itemAnalyzer.GetMainMenu().Where(m => analyzerGroups.Any(g => g.ParentId == m.MenuId)));
            groups.AddRange(analyzerGroups);
            screens.AddRange(analyzerGroups.Concat(analyzerScreens));

            AddMain(main, groups, screens, "Cribs", "issue", new Dictionary<string, IEnumerable<string>>
            {
                { "Cribs", new[] { "/IssueItems/IssueItems", "/RETURNITEMS/RETURNITEMS", "/FindItem/FindItem", "/TransferItems/TransferItems",
                    "/CompleteTransfers/CompleteTransfers", "/StockSatelliteBins/StockSatelliteBins", "/BinRework/BinToPendingRework", "/BinRework/PendingReworkBackToBin" } },
                { "CribBins", new[] { "/CRIBBIN/CRIBBINGRIDPROPERTIES", "/Crib/GridProperties", "/INVENTORY/GRIDPROPERTIES", "/ITEMLIMIT/ItemLimits",
                    "/SerialInformation/GRIDPROPERTIES", "/SerialItemCount/SerialItemCount", "/Reservation/GRIDPROPERTIES", "/TRANSACTIONS/GRIDPROPERTIES" } },
                { "CycleCounting", new[] { "/CycleCounting/CycleCounting", "/CycleCounting/CycleCountingConfig" } },
                { "Kit", new[] { "/Kit/Properties", "/Kit/AssembleKit", "/Kit/DisassembleKit", "/Kit/InspectKit" } }
            });
            AddMain(main, groups, screens, "Purchasing", "authorize-purchase", new Dictionary<string, IEnumerable<string>>
            {
                { "Purchasing", new[] { "/AUTHORIZEPURCHASE/AUTHORIZEPURCHASE", "/REVIEW/REVIEW", "/AUTHORIZEPURCHASE/RETURNPURCHASE", "/AUTHORIZEPURCHASE/PendingReworkToSupplier",
                    "/RECEIVEITEMS/RECEIVEITEMS", "/RECEIVEITEMS/INSPECTRECEIPTS", "/PURCHASING/GRIDPROPERTIES", "/PURCHASINGORDERDETAIL/GRIDPROPERTIES",
                    "/Reports/POReports/POReports" } }
            });
            AddMain(main, groups, screens, "Reports", "report", new Dictionary<string, IEnumerable<string>>
            {
                { "Reports", views.OfType<ReportView>().Select(v => v.Url).Concat(new[] { "/Reports/ReportSchedule/ReportScheduleGridProperties",
                    "/Reports/ReportDesigner/NewReport", "/Reports/ReportDesigner/EditReportGrid" }) },
                { "Dashboards", views.OfType<DashboardView>().Select(v => v.Url).Concat(new[] { "/Reports/SystemHealth/SystemHealth", "/Reports/XDashboard/XDashboard",
                    "/XYDashboardDesigner/XYDashboardDesigner", "/XYDashboardViewer/XYDashboardViewer", "/CribAnalysis/Analysis" }) }
            });
            AddMain(main, groups, screens, "Admin", "configuration", new Dictionary<string, IEnumerable<string>>
            {
                { "Admin", new[] { "/EMPLOYEE/GridProperties", "/SiteProfile/GridProperties", "/SUPPLIER/GRIDPROPERTIES", "/CraftCode/GRIDPROPERTIES",
                    "/LotNumber/GRIDPROPERTIES", "/RFID/GRIDPROPERTIES", "/StatusReasonCode/GridProperties", "/EventLog/GridProperties" }
                    .Concat(Enumerable.Range(1, 6).Select(i => string.Format("/User{0}/GridProperties", i))) },
                { "DataManager", new[] { "/DataManager/Job/Jobs", "/Import/Imports", "/ItemAnalyzer/Item/GridProperties", "/ItemAnalyzer/Opportunity/Opportunities" } },
                { "Configuration", new[] { "/Config/Properties", "/Preferences/Preferences" } }
            });

            // The entries in the order of their ids (the Item Analyzer's 200 after Cribs).
            main.Sort((a, b) => a.MenuId.CompareTo(b.MenuId));
            mainMenu = main;
            subMenuGroup = groups;
            subMenu = screens;
        }

        /// <summary>
        /// A main entry with its groups; a screen that is not registered, has no title or is not
        /// open to the user is left out, and so are a group without screens and a main entry
        /// without groups.
        /// </summary>
        private void AddMain(MenuCollection mainMenu, MenuCollection subMenuGroup, MenuCollection subMenu, string text, string icon, Dictionary<string, IEnumerable<string>> groups)
        {
            int mainId = 100;
            while (mainMenu.Any(m => m.MenuId == mainId))
                mainId += 100;
            int groupId = mainId * 1000;
            var added = new List<Menu>();

            foreach (KeyValuePair<string, IEnumerable<string>> group in groups)
            {
                groupId += 100;
                int screenId = groupId;
                var screens = new List<Menu>();

                foreach (string url in group.Value)
                {
                    CMView view = ViewManager.Global.GetView(url);
                    if (view == null || string.IsNullOrEmpty(view.Title))
                        continue;

                    Menu screen = new Menu(++screenId, groupId, view);
                    if (screen.IsEnabled(this, null))
                        screens.Add(screen);
                }

                if (screens.Count > 0)
                {
                    Menu groupMenu = new Menu(groupId, mainId, group.Key);
                    subMenuGroup.Add(groupMenu);
                    added.Add(groupMenu);
                    added.AddRange(screens);
                }
            }

            if (added.Count > 0)
            {
                mainMenu.Add(new Menu(mainId, 0, text, icon));
                subMenu.AddRange(added);
            }
        }
    }
}
