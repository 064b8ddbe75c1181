using System.Collections.Generic;
using System.Linq;
using Csla.WORMapper.Util;
using PrireZa.Web.Base.Managers;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;

namespace PrireZa.Web.Base.Document
{
    /// <summary>
    /// Grid screen of a business type with the default grid toolbar; open to users who may view
    /// the type. Without a url it is "/" + type name + "/GridProperties".
    /// </summary>
    public class GridPropertiesView<T> : CMView
    {
        public GridPropertiesView()
            : this("/" + typeof(T).Name + "/GridProperties", null, typeof(T).Name)
        {
        }

        public GridPropertiesView(string url, string icon)
            : this(url, icon, typeof(T).Name)
        {
        }

        public GridPropertiesView(string url, string icon, string title)
            : base(url, icon, title)
        {
            Commands = () => ViewManager.Global.GetCommands("GridProperties");
            EnabledHandler = (s, e) => e.Enabled = SecurityMgrProxy.HasObjectPermission(typeof(T), PermissionType.View);
        }
    }

    /// <summary>
    /// Properties page of a business type with the default Save/Add/Delete toolbar. Without a
    /// url it is "/" + type name + "/Properties".
    /// </summary>
    public class PropertiesView<T> : CMView
    {
        public PropertiesView()
            : this("/" + typeof(T).Name + "/Properties", null)
        {
        }

        public PropertiesView(string url)
            : this(url, null)
        {
        }

        public PropertiesView(string url, string icon)
            : base(url, icon, typeof(T).Name)
        {
            Commands = () => ViewManager.Global.GetCommands("Properties");
        }
    }

    /// <summary>
    /// Report criteria page with the report toolbar; ShowScheduleButton false leaves Schedule out.
    /// </summary>
    public class ReportView : CMView
    {
        public ReportView(string url, string icon, string title)
            : base(url, icon, title)
        {
            ShowScheduleButton = true;
            Commands = () =>
            {
                List<UICommand> commands = new List<UICommand>(ViewManager.Global.GetCommands("_Report"));
                if (!ShowScheduleButton)
                    commands.Remove(UICommandManager.GetCommand("ScheduleReport"));
                return commands;
            };
        }

        public bool ShowScheduleButton { get; set; }
    }

    /// <summary>
    /// Dashboard page: no toolbar and no site drop-down.
    /// </summary>
    public class DashboardView : CMView
    {
        public DashboardView(string url, string icon, string title)
            : base(url, icon, title)
        {
            ShowSiteIDDropDown = false;
        }
    }

    /// <summary>
    /// Grid of user table n (1 to 6), titled with the table's menu text.
    /// </summary>
    public class UserTableGridPropertiesView : CMView
    {
        public UserTableGridPropertiesView(int userTableNo)
            : base(string.Format("/User{0}/GridProperties", userTableNo), null, UserTableTitle(userTableNo))
        {
            Commands = () => ViewManager.Global.GetCommands("GridProperties");
        }

        internal static string UserTableTitle(int userTableNo)
        {
            UserTableInfo info = UserTableInfoList.GlobalList.ElementAtOrDefault(userTableNo - 1);
            return info == null ? string.Format("User{0}", userTableNo) : info.MenuOrNameText;
        }
    }

    /// <summary>
    /// Properties page of a record of user table n (1 to 6).
    /// </summary>
    public class UserTablePropertiesView : CMView
    {
        public UserTablePropertiesView(int userTableNo)
            : base(string.Format("/User{0}/Properties", userTableNo), null, UserTableGridPropertiesView.UserTableTitle(userTableNo))
        {
            Commands = () => ViewManager.Global.GetCommands("Properties");
        }
    }
}
