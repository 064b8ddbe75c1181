/*
 * Models navigation menu entries as an ASP.NET hierarchical data source. Each Menu stores its own
 * id and parent id instead of child references, and GetChildren, GetParent and HasChildren rebuild
 * the links on every call by scanning the flat list from MenuManager.Global.GetSubMenu().
 * MenuCollection holds a set of children so hierarchical controls can walk them. IsEnabled
 * combines login, licensing, permission and view checks to decide whether an entry can be used.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using PrireZa.Web.Base;
using System.Security;
using ValviVik.CribMaster.BOL;
using WxUser = ValviVik.CribMaster.BOL.WxUser;

namespace CMWeb.Models
{
    public class MenuCollection : List<Menu>, IHierarchicalEnumerable
    {
        #region IHierarchicalEnumerable Members

        /// <summary>
        /// Returns the item itself when it implements IHierarchyData, otherwise null.
        /// </summary>
        public IHierarchyData GetHierarchyData(object enumeratedItem)
        {
            return enumeratedItem as IHierarchyData;
        }

        #endregion
    }

    public class Menu : IHierarchyData
    {
        #region Properties

        public int MenuId { get; set; }
        public int ParentId { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string NavigateUrl { get; set; }
        public string Icon { get; set; }
        public string Target { get; set; }
        public virtual string Description { get; set; }
        public virtual string ToolTip { get; set; }
        public string Permissions { get; set; }
        /// <summary>
        /// These flags can be set only inside this assembly, and the main constructor gives them
        /// their defaults.
        /// </summary>
        public virtual bool AutoSaveActivePage { get; internal set; }
        public bool RequiresLoggedInUser { get; internal set; }
        public bool RequiresPM { get; internal set; }
        public bool RequiresEnterprise { get; internal set; }
        public bool RequiresLicense { get; internal set; }
        public bool ShowSiteIDDropDown { get; internal set; }
        public string Action { get; set; }
        public string Controller { get; set; }
        public CMView CMView { get; set; }
         #endregion

        #region Ctors

        public Menu(int menuId, int parentId, string text) : this(menuId, parentId, text, string.Empty, string.Empty, string.Empty, false)
        {
        }

        public Menu(int menuId, int parentId, string text, string icon) : this(menuId, parentId, text, icon, string.Empty, string.Empty, false)
        {
        }

        public Menu(int menuId, int parentId, string text, string icon, string navigateUrl) : this(menuId, parentId, text, icon, navigateUrl, string.Empty, false)
        {
        }

        /// <summary>
        /// Takes the title, icon, URL and site dropdown flag from the view. The chained constructor
        /// runs first, so the copied permission and licensing values replace its defaults,
        /// including RequiresLicense.
        /// </summary>
        public Menu(int menuId, int parentId, CMView view) : this(menuId, parentId, view.Title, view.Icon, view.Url, string.Empty, view.ShowSiteIDDropDown)
        {
            CMView = view;
            Permissions = view.Permissions;
            RequiresEnterprise = view.RequiresEnterprise;
            RequiresLicense = view.RequiresLicense;
            RequiresPM = view.RequiresPM;
            ShowSiteIDDropDown = view.ShowSiteIDDropDown;
            ToolTip = view.ToolTip;
        }

        public Menu(int menuId, int parentId, string text, string icon, string navigateUrl, string target, bool showSiteIDDropDown)
        {
            this.ParentId = parentId;
            this.MenuId = menuId;
            // Prefixes the application's virtual path unless the app runs at the root. Under /App,
            // "/Bins" becomes "/App/Bins"; at the root it stays "/Bins".
            this.NavigateUrl = (HttpContext.Current.Request.ApplicationPath.Equals("/") ? string.Empty : HttpContext.Current.Request.ApplicationPath) + navigateUrl;
            // Removes every space from the combined URL, including any in the application path.
            this.NavigateUrl = this.NavigateUrl.Replace(" ", string.Empty);
            // Packs id, parent id, text, final URL and dropdown flag into a string that starts
            // with a semicolon. For example, 5, 2, "Bins" gives ";5;2;Bins;/App/Bins;False", and a
            // target adds ";target:_blank".
            this.Name = string.Format(";{0};{1};{2};{3};{4}", menuId, parentId, text, this.NavigateUrl, showSiteIDDropDown.ToString());
            this.Text = text;
            this.Icon = icon;
            this.Target = target;

            if (!string.IsNullOrEmpty(target))
                this.Name = string.Format("{0};target:{1}", this.Name, target);

            this.AutoSaveActivePage = true;
            this.RequiresLoggedInUser = true;
            this.RequiresEnterprise = false;
            this.RequiresPM = false;
            this.RequiresLicense = true;
        }

        #endregion

        #region Member functions
        public bool IsEnabled(object sender, object target)
        {
            bool enabled = true;
            
            // Checks run in order and the first one that fails disables the entry. The permission
            // check runs only when the login, PM and enterprise checks pass, and its result
            // replaces enabled.
            if (this.RequiresLoggedInUser && !WxUser.SecurityManager.Global.CurrentlyLoggedIn)
                enabled = false;
            else if (this.RequiresPM && !ContextHelper.IsPMLicensed)
                enabled = false;
            else if (this.RequiresEnterprise && !ContextHelper.IsEnterprise)
                enabled = false;
            else if (!string.IsNullOrEmpty(this.Permissions))
                enabled = ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(this.Permissions);

            // The view can only disable an entry that is still enabled; it never turns a disabled
            // one back on.
            if (enabled && this.CMView != null)
                enabled = this.CMView.IsEnabled(sender, target);

            return enabled;
        }
        #endregion

        #region IHierarchyData Members

        public IHierarchicalEnumerable GetChildren()
        {
            MenuCollection children = new MenuCollection();

            // Scans the whole menu list on every call, and children keep the order they have in
            // that list.
            foreach (Menu menu in MenuManager.Global.GetSubMenu())
            {
                if (menu.ParentId == this.MenuId)
                {
                    children.Add(menu);
                }
            }

            return children;
        }

        public IHierarchyData GetParent()
        {
            // Returns the first entry whose id equals ParentId, or null when none matches, as for
            // a top-level entry.
            foreach (Menu menu in MenuManager.Global.GetSubMenu())
            {
                if (menu.MenuId == this.ParentId)
                    return menu;
            }

            return null;
        }

        #endregion

        #region IHierarchyData Members


        public bool HasChildren
        {
            get
            {
                // Builds the full child list only to test whether it is empty.
                MenuCollection children = this.GetChildren() as MenuCollection;

                return children.Count > 0;
            }
        }

        public object Item
        {
            get { return this; }
        }

        /// <summary>
        /// The path is the menu id alone, not a chain of ancestor ids.
        /// </summary>
        public string Path
        {
            get { return MenuId.ToString(); }
        }

        public string Type
        {
            get { return GetType().ToString(); }
        }

        #endregion
    }
}
