using System;
using System.Collections.Generic;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI;
using ValviVik.CribMaster.Data.Security;

namespace ValviVik.CribMaster.BOL
{
    /// <summary>
    /// A screen of the site as ViewManager registers it: its url, title, icon, the rights it needs
    /// and its toolbar. Compiled with the web base because its toolbar is made of UICommands.
    /// </summary>
    public class CMView
    {
        /// <summary>
        /// A plain name ("Delete", "GridProperties") is also the title; a url's title comes from
        /// the route unless one is given.
        /// </summary>
        public CMView(string nameOrUrl)
            : this(nameOrUrl, null, nameOrUrl != null && nameOrUrl.IndexOf('/') < 0 ? nameOrUrl : null)
        {
        }

        public CMView(string url, string icon)
            : this(url, icon, null)
        {
        }

        public CMView(string url, string icon, string title)
        {
            Url = url;
            // "/IssueItems/IssueItems" is registered and found as "_IssueItems_IssueItems".
            Name = url.Replace('/', '_');
            Icon = icon;
            Title = title;
            ShowSiteIDDropDown = true;
        }

        public string Name { get; private set; }
        public string Url { get; private set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public string ToolTip { get; set; }

        /// <summary>
        /// "Category:Right" names, comma separated; empty means no right is needed.
        /// </summary>
        public string Permissions { get; set; }

        public bool ShowSiteIDDropDown { get; set; }

        /// <summary>
        /// The restricted application role (Controller or Site) the screen belongs to; None for
        /// the screens of every role.
        /// </summary>
        public ContextHelper.ApplicationRoleType ApplicationRole { get; set; }

        public bool RequiresEnterprise { get; set; }
        public bool RequiresLicense { get; set; }
        public bool RequiresPM { get; set; }

        /// <summary>
        /// Builds the toolbar; called anew each time the commands are asked for.
        /// </summary>
        public Func<IList<UICommand>> Commands { get; set; }

        /// <summary>
        /// Further enable rule, run after the role and permission check has passed.
        /// </summary>
        public EventHandler<EnabledEventArgs> EnabledHandler { get; set; }

        public virtual IList<UICommand> GetCommands()
        {
            return Commands == null ? null : Commands();
        }

        /// <summary>
        /// The role and permission part of IsEnabled: in a restricted role (Controller or Site)
        /// only that role's screens are open; then the current user must hold Permissions.
        /// </summary>
        public bool CheckStateAndPermissions(object sender, object target)
        {
            ContextHelper.ApplicationRoleType role = WxSystem.ApplicationRole;
            if ((role == ContextHelper.ApplicationRoleType.Controller || role == ContextHelper.ApplicationRoleType.Site)
                && ApplicationRole != role)
                return false;

            return UICommand.CheckPermissions(Permissions, sender, target);
        }

        public bool IsEnabled(object sender, object target)
        {
            bool enabled = CheckStateAndPermissions(sender, target);

            if (enabled && EnabledHandler != null)
            {
                EnabledEventArgs e = new EnabledEventArgs(target) { View = this, Enabled = true };
                EnabledHandler(sender, e);
                enabled = e.Enabled;
            }

            return enabled;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
