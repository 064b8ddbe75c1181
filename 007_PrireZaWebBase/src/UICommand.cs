using System;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.Data.Security;

namespace PrireZa.Web.Base
{
    /// <summary>
    /// A toolbar or context-menu command. CommandName is the registry key of UICommandManager and
    /// the default caption and element id; the client runs Click (and JSOnClick for toggles) with
    /// Args, the server runs InvokeHandler.
    /// </summary>
    public class UICommand
    {
        private string _id;
        private string _description;

        public UICommand(string commandName)
            : this(commandName, null, null)
        {
        }

        public UICommand(string commandName, string icon)
            : this(commandName, icon, null)
        {
        }

        public UICommand(string commandName, string icon, string description)
        {
            CommandName = commandName;
            Icon = icon;
            _description = description;
            ClientEnabled = true;
            ClientVisible = true;
        }

        public string CommandName { get; set; }

        /// <summary>
        /// Client element id; the command name unless two commands of one name share a toolbar.
        /// </summary>
        public string Id
        {
            get { return string.IsNullOrEmpty(_id) ? CommandName : _id; }
            set { _id = value; }
        }

        public string Icon { get; set; }

        /// <summary>
        /// Caption resource key; the command name when none is given.
        /// </summary>
        public string Description
        {
            get { return _description ?? CommandName; }
            set { _description = value; }
        }

        public string ToolTip { get; set; }
        public string Click { get; set; }
        public string JSOnClick { get; set; }
        public string Args { get; set; }
        public string GroupName { get; set; }
        public bool IsChecked { get; set; }
        public bool ClientEnabled { get; set; }
        public bool ClientVisible { get; set; }
        public bool UseSubmitBehavior { get; set; }

        /// <summary>
        /// "Category:Right" names, comma separated, checked through the security manager.
        /// </summary>
        public string Permissions { get; set; }

        /// <summary>
        /// Object right the current user needs on the target (or on ObjectType when there is no
        /// target).
        /// </summary>
        public PermissionType? ObjectPermission { get; set; }

        public EventHandler<EnabledEventArgs> EnabledHandler { get; set; }
        public EventHandler<InvokeEventArgs> InvokeHandler { get; set; }

        /// <summary>
        /// Business type the command works on when no target is given; null for untyped commands.
        /// </summary>
        protected virtual Type ObjectType
        {
            get { return null; }
        }

        /// <summary>
        /// Permissions first, then the object right, then EnabledHandler, which sees the result so
        /// far only when both passed.
        /// </summary>
        public virtual bool IsEnabled(object sender, object target, object parameter)
        {
            bool enabled = CheckPermissions(Permissions, sender, target);

            if (enabled && ObjectPermission.HasValue)
            {
                if (target != null)
                    enabled = SecurityMgrProxy.HasObjectPermission(target, ObjectPermission.Value);
                else if (ObjectType != null)
                    enabled = SecurityMgrProxy.HasObjectPermission(ObjectType, ObjectPermission.Value);
            }

            if (enabled && EnabledHandler != null)
            {
                EnabledEventArgs e = new EnabledEventArgs(target) { Command = this, Enabled = true };
                EnabledHandler(sender, e);
                enabled = e.Enabled;
            }

            return enabled;
        }

        /// <summary>
        /// Runs InvokeHandler and returns its arguments; null when the command has no server-side
        /// action.
        /// </summary>
        public virtual object Invoke(object sender, object target, string status, params object[] parameters)
        {
            if (InvokeHandler == null)
                return null;

            InvokeEventArgs e = new InvokeEventArgs(this, target, status, parameters);
            InvokeHandler(sender, e);
            return e;
        }

        /// <summary>
        /// No permission names means no restriction.
        /// </summary>
        public static bool CheckPermissions(string permissions, object sender, object target)
        {
            if (string.IsNullOrEmpty(permissions))
                return true;
            return SecurityMgrProxy.SecurityMgr != null && SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(permissions);
        }

        public override string ToString()
        {
            return CommandName;
        }

        /// <summary>
        /// Result of a server-side command: Status "9" is success.
        /// </summary>
        public class InvokeEventArgs : EventArgs
        {
            public InvokeEventArgs(UICommand command, object target, string status, object[] parameters)
            {
                Command = command;
                Target = target;
                Status = status;
                Parameters = parameters ?? new object[0];
            }

            public UICommand Command { get; private set; }
            public object Target { get; private set; }
            public object[] Parameters { get; private set; }
            public string Status { get; set; }
            public string StatusMessage { get; set; }
            public object BrokenRules { get; set; }
            public object Confirm { get; set; }
            public object Result { get; set; }
        }
    }

    /// <summary>
    /// Arguments of the enable rules of commands and screens: the handler reads Target (and View
    /// or Command) and sets Enabled.
    /// </summary>
    public class EnabledEventArgs : EventArgs
    {
        public EnabledEventArgs(object target)
        {
            Target = target;
            Enabled = true;
        }

        public object Target { get; private set; }
        public bool Enabled { get; set; }
        public CMView View { get; set; }
        public UICommand Command { get; set; }
    }
}
