using System;
using Csla.WORMapper.Util;
using PrireZa.Web.Base.Util.Helper;
using ValviVik.CribMaster.Util;

namespace PrireZa.Web.Base.Commands
{
    /// <summary>
    /// "New record" command of one business type, registered as "NewObject:" + the type name. It
    /// opens the type's properties page on a new record (key -1) and needs the Add right.
    /// </summary>
    public class NewObjectCommand<T> : UICommand where T : class
    {
        public NewObjectCommand()
            : base("NewObject:" + typeof(T).Name, "add", "New")
        {
            ObjectPermission = PermissionType.Add;
            Click = "OpenMenuLink";
            Args = PropertyPageHelper.GetUrl(typeof(T), "-1");
        }

        protected override Type ObjectType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// A new record needs no target: the right is checked on the type.
        /// </summary>
        public override bool IsEnabled(object sender, object target, object parameter)
        {
            return base.IsEnabled(sender, null, parameter);
        }
    }

    /// <summary>
    /// Properties page of a record of one business type, registered as "PropertyPageByKey:" + the
    /// type name. Args is "key property,url format"; invoking it gives the page's url for the
    /// target's key in Result.
    /// </summary>
    public class PropertyPageCommand<T> : UICommand where T : class
    {
        public PropertyPageCommand()
            : base("PropertyPageByKey:" + typeof(T).Name, null, "Properties")
        {
            ObjectPermission = PermissionType.View;
            InvokeHandler = (sender, e) =>
            {
                string[] args = e.Command.Args.Split(',');
                object key = ReflectHelper.GetPropertyValue(e.Target, args[0]);
                if (key != null)
                    e.Result = string.Format(args[1], key);
            };
        }

        protected override Type ObjectType
        {
            get { return typeof(T); }
        }
    }

    /// <summary>
    /// Cancels the selected transaction through Transactions/CancelTransactionCommand; enabled
    /// only for a transaction that may be cancelled.
    /// </summary>
    public class CancelTransactionCommand : UICommand
    {
        public CancelTransactionCommand()
            : base("CancelTransactionCommand", "cancel", "Cancel")
        {
            ToolTip = "CancelTransactionCommand_tooltip";
            ObjectPermission = PermissionType.Edit;
            Click = "CancelTransaction";
            Args = "/Transactions/CancelTransactionCommand";
            EnabledHandler = (s, e) =>
            {
                ValviVik.CribMaster.Data.TRANS trans = e.Target as ValviVik.CribMaster.Data.TRANS;
                e.Enabled = trans == null || trans.IsCancelAllowed();
            };
        }

        protected override Type ObjectType
        {
            get { return typeof(ValviVik.CribMaster.Data.TRANS); }
        }
    }

    /// <summary>
    /// Solution Generator command on an opportunity item.
    /// </summary>
    public class OpportunityItemAnalyzeCommand : UICommand
    {
        public OpportunityItemAnalyzeCommand()
            : base("OpportunityItemAnalyze", "item-analyzer", "Analyze")
        {
            Permissions = "Solution Generator:Manage Opportunities";
        }
    }
}
