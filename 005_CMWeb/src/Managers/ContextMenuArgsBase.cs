using DevExpress.Web;
using System;
using PrireZa.Web.Base;

namespace CMWeb.Managers
{
    /// <summary>
    /// Base class for context menu arguments.
    /// </summary>
    public abstract class ContextMenuArgsBase
    {
        /// <summary>
        /// Defaults to not starting a new group. Enabled starts false, so callers must set it or
        /// the item is added disabled.
        /// </summary>
        public ContextMenuArgsBase(ASPxMenu menu)
            : this(menu, false)
        {
        }

        public ContextMenuArgsBase(ASPxMenu menu, bool startNewGroup)
        {
            Menu = menu;
            StartNewGroup = startNewGroup;
        }

        public string Caption
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }
        public virtual bool Enabled
        {
            get;
            set;
        }

        public virtual bool ItemChecked
        {
            get;
            set;
        }

        public bool StartNewGroup
        {
            get;
            set;
        }
        public object Tag
        {
            get;
            set;
        }

        public ASPxMenu Menu
        {
            get;
            set;
        }
        public virtual string Permission
        {
            get;
            set;
        }

        public string Args
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Arguments for generic context menu item
    /// </summary>
    public class ContextMenuArgs : ContextMenuArgsBase
    {
        public ContextMenuArgs(ASPxMenu menu)
            : base(menu)
        {
        }
    }

    /// <summary>
    /// Arguments for context menu item defined by command.
    /// If command is owner draw, these arguments should contain all information
    /// necessary to respond to a selection of the related menu item.
    /// </summary>
    public class ContextMenuArgsCommand : ContextMenuArgsBase
    {
        public ContextMenuArgsCommand(ASPxMenu menu, string commandName)
            : this(menu, commandName, false)
        {
        }

        /// <summary>
        /// Constructor; associates a command with the context menu, and if the command
        /// is owner-drawn, sets all relevant properties.
        /// </summary>
        /// <param name="menu">The context menu</param>
        /// <param name="commandName">The command</param>
        /// <param name="startNewGroup">Optional startNewGroup parameter</param>
        public ContextMenuArgsCommand(ASPxMenu menu, string commandName, bool startNewGroup)
            : base(menu, startNewGroup)
        {
            // The command must already be registered. An unknown name throws ArgumentException
            // before any property is set.
            CommandName = commandName;
            UICommand c = null;
            bool commandFound = UICommandManager.CommandTable.TryGetValue(commandName, out c);
            if (!commandFound)
                throw new ArgumentException("Unknown command " + CommandName);

            // Caption and Name come from the command, so assign Caption after construction to
            // override it.
            Caption = c.Description;
            Name = commandName;
            // Name encodes the client action as "command?click:args". For example, command "Print"
            // with Click "Go" and null Args gives "Print?Go:".
            if (c.Args != null || !string.IsNullOrEmpty(c.Click))
                Name = string.Format("{0}?{1}:{2}", commandName, c.Click, c.Args);

            // A server-side handler takes precedence and replaces any click or args encoding with
            // "command?ServerInvoke".
            if (c.InvokeHandler != null)
                Name = string.Format("{0}?ServerInvoke", commandName);

            // This repeats what the base constructor already set.
            StartNewGroup = startNewGroup;
        }

        /// <summary>
        /// The command name.
        /// </summary>
        public string CommandName
        {
            get;
            protected set;
        }

        /// <summary>
        /// True only if both the context menu item and the related command are enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Reading Enabled asks the command manager each time, so the result can change
                // with the menu's current state even when the stored flag is true.
                return base.Enabled && UICommandManager.IsEnabled(CommandName, Menu);
            }

            set
            {
                base.Enabled = value;
            }
        }
    }
}
