using System;

namespace PrireZa.Web.Base.UI.Attributes
{
    /// <summary>
    /// On a controller class: the rights ("Category:Right", comma separated) a user needs for the
    /// controller's views (BaseController.VisibilityRule); AllowIfNew false also hides them for a
    /// new, unsaved record.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ControlPermissionAttribute : Attribute
    {
        public ControlPermissionAttribute()
        {
            AllowIfNew = true;
        }

        public ControlPermissionAttribute(string permissions)
            : this()
        {
            Permissions = permissions;
        }

        public string Permissions { get; set; }
        public bool AllowIfNew { get; set; }
    }
}
