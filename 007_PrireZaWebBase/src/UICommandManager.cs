/*
 * Keeps a process-wide registry of UI commands keyed by command name, plus a separate table that
 * maps a group name to an ordered list of command names. The static constructor fills the command
 * table once, before any static member is used, with generic new-object commands, property-page
 * commands, custom commands and toolbar buttons. Callers resolve commands by name through
 * GetCommand, or by group through GetCommands. IsEnabled and Invoke look a command up by name and
 * forward to that command's own methods. The group table starts empty and is filled through
 * AddGroup or through the dictionary that CommandGroupTable returns.
 */
using System;
using System.Collections.Generic;
using PrireZa.Web.Base.Commands;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;

namespace PrireZa.Web.Base
{
    /// <summary>
    /// Holds only static state, so every page and request in the process shares the same command
    /// and group tables.
    /// </summary>
    public class UICommandManager
    {
        /// <summary>
        /// Maps a group name to the command names in that group. The array order is the order in
        /// which GetCommands returns the resolved commands.
        /// </summary>
        static Dictionary<string, string[]> _groupcommandTable;

        /// <summary>
        /// Creates the group dictionary lazily on first access, so AddGroup and GetCommands never
        /// see a null table.
        /// </summary>
        public static Dictionary<string, string[]> CommandGroupTable
        {
            get
            {
                if (_groupcommandTable == null)
                    _groupcommandTable = new Dictionary<string, string[]>();
                return _groupcommandTable;
            }
        }

        /// <summary>
        /// Uses Dictionary.Add, so adding a group name that already exists throws
        /// ArgumentException, and a null name throws ArgumentNullException. The names in the array
        /// are not checked against CommandTable here; they are resolved only later, in GetCommands.
        /// </summary>
        public static void AddGroup(string groupName, string[] commands)
        {
            CommandGroupTable.Add(groupName, commands);
        }

        /// <summary>
        /// Registry of every command, keyed by UICommand.CommandName. It is filled by the static
        /// constructor and by any later AddCommand calls.
        /// </summary>
        static Dictionary<string, UICommand> _commandTable;

        /// <summary>
        /// Creates the command dictionary lazily. Because the static constructor calls AddCommand,
        /// which goes through this getter, _commandTable is always non-null once the type is
        /// initialized. IsEnabled and Invoke rely on that when they read the field directly.
        /// </summary>
        public static Dictionary<string, UICommand> CommandTable
        {
            get
            {
                if (_commandTable == null)
                    _commandTable = new Dictionary<string, UICommand>();
                return _commandTable;
            }
        }

        /// <summary>
        /// The key comes from the command's own CommandName, and Add throws on a duplicate key. If
        /// that happens inside the static constructor, type initialization fails and every later
        /// use of UICommandManager throws TypeInitializationException. Every registered name must
        /// therefore be unique.
        /// </summary>
        public static void AddCommand(UICommand command)
        {
            CommandTable.Add(command.CommandName, command);
        }

        /// <summary>
        /// Builds a new UICommand from the source name, an empty second argument and the new name.
        /// The result is not put into CommandTable, so GetCommand, IsEnabled and Invoke cannot find
        /// it unless the caller passes it to AddCommand.
        /// </summary>
        public static UICommand CloneCommand(string commandSource, string newCommand)
        {
            UICommand newCommandCmd = new UICommand(commandSource, string.Empty, newCommand);
            return newCommandCmd;
        }

        /// <summary>
        /// Runs once per process, before the first access to any static member. Registrations
        /// happen in source order, and one duplicate CommandName anywhere below makes the whole
        /// type unusable.
        /// </summary>
        static UICommandManager()
        {
            #region New Commands

            // Registers one generic new-object command per data type. Each command works out its
            // own CommandName, so each type may appear only once in this block.
            AddCommand(new NewObjectCommand<INVENTRY>());
            AddCommand(new NewObjectCommand<STATION>());
            AddCommand(new NewObjectCommand<Crib>());
            AddCommand(new NewObjectCommand<PO>());
            AddCommand(new NewObjectCommand<WO>());
            AddCommand(new NewObjectCommand<WODef>());
            AddCommand(new NewObjectCommand<WODefSchedule>());
            AddCommand(new NewObjectCommand<ItemSerial>());
            AddCommand(new NewObjectCommand<EMPLOYEE>());
            AddCommand(new NewObjectCommand<CAMERA>());
            AddCommand(new NewObjectCommand<VENDOR>());
            AddCommand(new NewObjectCommand<Asset>());
            AddCommand(new NewObjectCommand<ValviVik.CribMaster.Data.Task>());
            AddCommand(new NewObjectCommand<Transfers>());
            AddCommand(new NewObjectCommand<Reservation>());
            AddCommand(new NewObjectCommand<User1>());
            AddCommand(new NewObjectCommand<User2>());
            AddCommand(new NewObjectCommand<User3>());
            AddCommand(new NewObjectCommand<User4>());
            AddCommand(new NewObjectCommand<User5>());
            AddCommand(new NewObjectCommand<User6>());
            AddCommand(new NewObjectCommand<GaugeCertify>());
            AddCommand(new NewObjectCommand<CribSpace>());
            AddCommand(new NewObjectCommand<RunUnitsHistory>());
            AddCommand(new NewObjectCommand<SiteProfile>());
            AddCommand(new NewObjectCommand<StatusReasonCode>());
            AddCommand(new NewObjectCommand<Template>());
            AddCommand(new NewObjectCommand<LotNumber>());
            AddCommand(new NewObjectCommand<WOLabor>());
            AddCommand(new NewObjectCommand<WOTask>());
            AddCommand(new NewObjectCommand<WOTaskItem>());
            AddCommand(new NewObjectCommand<RFID>());
            AddCommand(new NewObjectCommand<ClassDef>());
            AddCommand(new NewObjectCommand<CommonItem>());
            AddCommand(new NewObjectCommand<CraftCode>());
            AddCommand(new NewObjectCommand<CustomDateRange>());
            AddCommand(new NewObjectCommand<SettingsTemplate>());


            #endregion New Commands

            #region Delete Command

            // Generic delete entry with no Click or handler set here. Its availability is tied to
            // the Delete permission on the target object's type.
            AddCommand(new UICommand("DeleteObjectRecord")
            {
                Description = "Delete",
                ObjectPermission = PermissionType.Delete
            });

            #endregion Delete Command

            #region Properties Pages Commands

            // Generic property-page entry, gated on the target type's View permission.
            AddCommand(new UICommand("PropertyPageByKey")
            {
                Description = "Properties",
                ObjectPermission = PermissionType.View
            });

            // Args uses the layout "property name,URL format", the same layout the
            // ShowItemLocation handler below splits on the comma and fills with the target's
            // property value.
            AddCommand(new PropertyPageCommand<STATION>
            {
                Args = "CribBin,/CribBin/Properties/{0}"
            });

            // First INVENTRY property page. It keeps whatever CommandName PropertyPageCommand
            // assigns and reads the target's Item property.
            AddCommand(new PropertyPageCommand<INVENTRY>
            {
                Args = "Item,/Inventory/Properties/{0}"
            });

            AddCommand(new PropertyPageCommand<ItemSerial>
            {
                Args = "SerialID,/SerialInformation/Properties/{0}"
            });

            AddCommand(new PropertyPageCommand<Crib>
            {
                Args = "Crib,/Crib/Properties/{0}"
            });
            // Purchase orders are keyed by PONumber, so the page URL carries that value in place
            // of {0}.
            AddCommand(new PropertyPageCommand<PO>
            {
                Args = "PONumber,/Purchasing/Properties/{0}"
            });

            // Order detail lines are keyed by their Id property, not by a business number.
            AddCommand(new PropertyPageCommand<PODETAIL>
            {
                Args = "Id,/PurchasingOrderDetail/Properties/{0}"
            });

            AddCommand(new PropertyPageCommand<VENDOR>
            {
                Args = "VendorNumber,/Supplier/Properties/{0}"
            });

            // Second property-page command for INVENTRY. It sets an explicit CommandName so its
            // key differs from the earlier INVENTRY entry, because a repeated key would make Add
            // throw. It reads ItemNumber instead of Item.
            AddCommand(new PropertyPageCommand<INVENTRY>
            {
                CommandName = "EachOrderPropertyPageByKeyINVENTRY",
                Args = "ItemNumber,/Inventory/Properties/{0}",
            });

            #endregion Properties Pages Commands

            #region Custom Commands

            #region Purchasing

            // Permissions holds an "Area:Right" pair. Click names the client function to call, and
            // Args holds the path that function receives.
            AddCommand(new UICommand("AuthorizePurchasing")
            {
                Description = "Items To Order",
                Permissions = "Purchasing:Authorize Requirements",
                Click = "OpenMenuLink",
                Args = "/AuthorizePurchase/AuthorizePurchase"
            });

            // Several rights can be listed in Permissions, separated by a comma, as with the
            // receive and rework rights here.
            AddCommand(new UICommand("ReceiveItems")
            {
                Description = "ReceiveOrdersAndRework",
                Permissions =
                    "Purchasing:Receive Inventory,Transaction:Return Items from Rework",
                Click = "OpenMenuLink",
                Args = "/RECEIVEITEMS/RECEIVEITEMS"
            });

            AddCommand(new UICommand("PODetailReports")
            {
                Description = "PODetailReports",
                Permissions = "Purchasing:Print Purchase Orders",
                Click = "OpenMenuLink",
                Args = "/REPORTS/PODetailReport/PODetailReport"
            });

            // Args carries a literal value that is handed to the SetPOStatus client function with
            // the click.
            AddCommand(new UICommand("SetPOStatus_Ordered")
            {
                Description = "Ordered",
                Click = "SetPOStatus",
                Args = "1"
            });

            // Unlike the property-page entries, this command formats its own URL in InvokeHandler
            // rather than leaving it to a subclass.
            AddCommand(new UICommand("ShowItemLocation")
            {
                Description = "ShowItemLocation",
                Permissions = "Misc:Locate Item",
                Args = "ItemNumber,/FindItem/FindItem/{0}",
                InvokeHandler = (sender, e) =>
                {
                    // Splits Args on commas. For "ItemNumber,/FindItem/FindItem/{0}" this gives
                    // ["ItemNumber", "/FindItem/FindItem/{0}"]. Only the first two parts are used,
                    // so the format part cannot contain a comma.
                    string[] args = e.Command.Args.Split(new char[] {','});
                    // Reads the named property from the target object by reflection. For an item
                    // whose ItemNumber is "ABC", key is "ABC".
                    object key = ValviVik.CribMaster.Util.ReflectHelper.GetPropertyValue(e.Target, args[0]);
                    // With key "ABC", e.Result becomes "/FindItem/FindItem/ABC". When the property
                    // value is null, e.Result is left as it was.
                    if (key != null)
                        e.Result = string.Format(args[1], key.ToString());
                }
            });

            #endregion Purchasing

            #region Inventory Pages

            // Adjust Quantity
            AddCommand(new ValviVik.CribMaster.UI.Commands.BinQuantityChangeCommand());

            #endregion Inventory Pages

            #region Opportunity

            // A dedicated command class that registers under the name it sets for itself.
            AddCommand(new OpportunityItemAnalyzeCommand());

            #endregion Opportunity

            #region Transaction

            // Also self-describing. Its key must not collide with any other CommandName in this
            // table.
            AddCommand(new CancelTransactionCommand());

            #endregion Transaction

            #endregion Custom Commands

            #region CribMaster Bar Item Commands

            #region Buttons

            // add-item 
            AddCommand(new UICommand("AddItem", "add-item"));

            // add
            AddCommand(new UICommand("Add", "add")
            {
                ObjectPermission = PermissionType.Add
            });

            // add
            AddCommand(new UICommand("EnabledAdd", "add", "Add")
            {
                ObjectPermission = PermissionType.Add,
                EnabledHandler = (s, e) =>
                {
                    // The as-cast turns a target that is null, or that is not a BusinessBase, into
                    // null, which leaves the command disabled.
                    Csla.Core.BusinessBase b = e.Target as Csla.Core.BusinessBase;
                    // Enabled only for objects that already exist in storage. For a freshly
                    // created, unsaved object IsNew is true, so the command stays disabled.
                    e.Enabled = b != null && !b.IsNew;
                },
                Click = "HandleAddObject"
            });

            // adjust
            AddCommand(new UICommand("Adjust", "adjust")
            {
                EnabledHandler = (s, e) =>
                {
                    // Depends only on the Edit right for the STATION type, whatever the target is.
                    e.Enabled = ValviVik.CribMaster.Data.Security.SecurityMgrProxy.HasObjectPermission(typeof (STATION),
                        PermissionType.Edit);
                },
                Click = "Adjust"
            });

            // all-cribs
            AddCommand(new UICommand("AllCribs", "all-cribs")
            {
                ClientEnabled = true,
                GroupName = "toggleAllCribs"
            });

            // all-sites
            AddCommand(new UICommand("AllSites", "all-sites")
            {
                GroupName = "toggleAllSites",
                Click = "AllSites"
            });

            // auto-purchase
            AddCommand(new UICommand("AutoPurchase", "auto-purchase")
            {
                Description = "AutoPurchased",
                GroupName = "toggleAutoPurchase",
                Click = "AutoPurchased"
            });

            // cancel
            AddCommand(new UICommand("Cancel", "cancel"));

            // choose-all
            AddCommand(new UICommand("ChooseAll", "choose-all"));

            // clear-all
            AddCommand(new UICommand("ClearAll", "clear-all"));

            // clear-filter
            AddCommand(new UICommand("ClearFilter", "clear-filter")
            {
                ClientEnabled = true
            });

            // clear-all
            AddCommand(new UICommand("ClearSelections", "clear-all")
            {
                Click = "ClearCriteriaSelections"
            });

            // delete
            AddCommand(new UICommand("Delete", "delete")
            {
                ObjectPermission = PermissionType.Delete
            });

            // delete
            AddCommand(new UICommand("EnabledDelete", "delete", "Delete")
            {
                ObjectPermission = PermissionType.Delete,
                EnabledHandler = (s, e) =>
                {
                    // Same persisted-object rule as EnabledAdd. Its Click, by contrast, is inline
                    // script that passes the page's modelId to HandleDeleteObject.
                    Csla.Core.BusinessBase b = e.Target as Csla.Core.BusinessBase;
                    // Disabled for a new, unsaved object, since there is nothing stored yet to
                    // delete.
                    e.Enabled = b != null && !b.IsNew;
                },
                Click = "function (s, e) { HandleDeleteObject(s, modelId); }"
            });

            // edit
            AddCommand(new UICommand("Edit", "edit")
            {
                ObjectPermission = PermissionType.Edit
            });

            // examine
            AddCommand(new UICommand("Examine", "examine"));

            // execute-schedule
            AddCommand(new UICommand("ExecuteSchedule", "execute-schedule")
            {
                Click = "ExecuteSchedule"
            });

            // properties
            AddCommand(new UICommand("Manage", "properties"));

            // okay
            AddCommand(new UICommand("Okay", "okay"));

            // preview
            AddCommand(new UICommand("Preview", "preview")
            {
                Click = "ReportPreview"
            });

            // okay
            AddCommand(new UICommand("Process", "okay"));

            // properties
            AddCommand(new UICommand("Properties", "properties")
            {
                GroupName = "toggleProperties",
                ClientEnabled = true
            });


            // Shares its second constructor argument, "delete", with Delete but sets no
            // ObjectPermission, so it carries no object permission gate.
            AddCommand(new UICommand("RemoveItem", "delete")
            {
                Description = "Remove"
            });

            // refresh
            AddCommand(new UICommand("ResetItem", "refresh")
            {
                Description = "Reset"
            });

            // resettransfer
            AddCommand(new UICommand("ResetTransferCommand", "resettransfer")
            {
                Description = "Reset Transfer"
            });

            // save
            AddCommand(new UICommand("Save", "save")
            {
                ObjectPermission = PermissionType.Edit,
                UseSubmitBehavior = false,
                Click = "SavePage"
            });

            // schedule-report
            AddCommand(new UICommand("ScheduleReport", "schedule-report")
            {
                Click = "ReportSchedule"
            });

            // save
            AddCommand(new UICommand("Update", "save")
            {
                ClientEnabled = false
            });

            #endregion Buttons

            #region Additional Buttons

            // add-bin
            AddCommand(new UICommand("AddBin", "add-bin")
            {
                ClientEnabled = true,
                EnabledHandler = (s, e) =>
                {
                    // Enablement is tied to the Add right on STATION, not to the target object.
                    e.Enabled = ValviVik.CribMaster.Data.Security.SecurityMgrProxy.HasObjectPermission(typeof (STATION),
                        PermissionType.Add);
                },
                Click = "NewBin"
            });

            // add-crib
            AddCommand(new UICommand("AddCrib", "add-crib")
            {
                ClientEnabled = true,
                EnabledHandler = (s, e) =>
                {
                    // Same pattern as AddBin, but checked against the Add right on Crib.
                    e.Enabled = ValviVik.CribMaster.Data.Security.SecurityMgrProxy.HasObjectPermission(typeof (Crib),
                        PermissionType.Add);
                },
                Click = "NewCrib"
            });

            // add
            AddCommand(new UICommand("AddMachine", "add")
            {
                ClientVisible = false,
                Description = "Add",
                Click = "function (s, e) { gvMachineConfigList.AddNewRow(); }"
            });

            // all-buyers
            AddCommand(new UICommand("AllBuyers", "all-buyers")
            {
                GroupName = "toggleAllBuyers",
                Click = "AllBuyers"
            });

            // all-items
            AddCommand(new UICommand("AllItems", "all-items")
            {
                GroupName = "toggleAllItems",
                Click = "ItemAllItemsClick"
            });

            // assemble-kit
            AddCommand(new UICommand("AssembleKit", "assemble-kit")
            {
                EnabledHandler = (s, e) =>
                {
                    // Starts from the kit assembly right. The checks below can only narrow the
                    // result through &=, except in the final else branch, which forces it off.
                    e.Enabled = ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Kit:Assemble Kit");

                    // The target is expected to be a BusinessBase, and its runtime type selects
                    // which fields are checked.
                    Csla.Core.BusinessBase obj = e.Target as Csla.Core.BusinessBase;
                    // Compares exact runtime types, so a subclass of ItemSerial or STATION matches
                    // neither branch and falls through to the else.
                    if (obj.GetType() == typeof (ItemSerial))
                    {
                        // The serial must sit in a non-empty bin.
                        e.Enabled &= !string.IsNullOrEmpty(((ItemSerial) obj).CribBin);
                        // The serial's ItemType must equal 4. For example, a user who holds the
                        // right, looking at a serial in bin "B2" with ItemType 4, sees the command
                        // enabled; with ItemType 3 it is disabled.
                        e.Enabled &= ((ItemSerial) obj).ItemType == 4;
                    }
                    else if (obj.GetType() == typeof (STATION))
                    {
                        // The STATION branch applies the same two conditions, using the station's
                        // own CribBin and ItemType.
                        e.Enabled &= !string.IsNullOrEmpty(((STATION) obj).CribBin);
                        // Any other ItemType value disables the command for this station.
                        e.Enabled &= ((STATION) obj).ItemType == 4;
                    }
                    else
                        e.Enabled = false;
                },
                Click = "AssembleKit"
            });

            // cancel
            AddCommand(new UICommand("CancelInspection", "cancel")
            {
                Click = "CancelInspection"
            });

            // cancel
            AddCommand(new UICommand("CancelMachine", "cancel")
            {
                ClientEnabled = false,
                ClientVisible = false,
                Description = "Cancel",
                Click =
                    "function (s, e) { gvMachineConfigList.CancelEdit(); btnAddMachine.SetEnabled(true); btnEditMachine.SetEnabled(true); btnDeleteMachine.SetEnabled(true);   }"
            });

            // check-rules
            AddCommand(new UICommand("CheckRules", "check-rules")
            {
                ClientVisible = false,
                Click = "HandleCheckRulesCallback"
            });

            // check-transfer
            AddCommand(new UICommand("CheckTransfers", "check-transfer"));

            // collapse
            AddCommand(new UICommand("Collapse", "collapse"));

            // delete
            AddCommand(new UICommand("DeleteMachine", "delete")
            {
                ClientVisible = false,
                Description = "Delete",
                Click = "HandleMachineDelete"
            });

            // dissassemble-kit
            AddCommand(new UICommand("DisassembleKit", "dissassemble-kit")
            {
                EnabledHandler = (s, e) =>
                {
                    // Uses the same right string and the same rules as AssembleKit, so the two
                    // commands are always enabled or disabled together for a given target.
                    e.Enabled = ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Kit:Assemble Kit");

                    // Reads the target as a BusinessBase so its runtime type can be tested in the
                    // branches below.
                    Csla.Core.BusinessBase obj = e.Target as Csla.Core.BusinessBase;
                    // Exact type match: a serial record takes this branch.
                    if (obj.GetType() == typeof (ItemSerial))
                    {
                        // A serial outside any bin cannot be disassembled.
                        e.Enabled &= !string.IsNullOrEmpty(((ItemSerial) obj).CribBin);
                        // Only ItemType 4 passes, as in AssembleKit.
                        e.Enabled &= ((ItemSerial) obj).ItemType == 4;
                    }
                    else if (obj.GetType() == typeof (STATION))
                    {
                        e.Enabled &= !string.IsNullOrEmpty(((STATION) obj).CribBin);
                        // A station with any other ItemType stays disabled.
                        e.Enabled &= ((STATION) obj).ItemType == 4;
                    }
                    else
                        e.Enabled = false;
                },
                Click = "DisassembleKit"
            });

            // inspect-kit
            AddCommand(new UICommand("InspectKit", "inspect-kit")
            {
                EnabledHandler = (s, e) =>
                {
                    // When the right is missing the type checks are skipped entirely and the
                    // command stays disabled.
                    e.Enabled = ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Kit:Assemble Kit");
                    if (e.Enabled)
                    {
                        // The target is only examined after the right check has passed.
                        Csla.Core.BusinessBase obj = e.Target as Csla.Core.BusinessBase;

                        // Branches on the simple type name, without the namespace, rather than
                        // comparing Type objects as the kit commands above do.
                        switch (obj.GetType().Name)
                        {
                            case "ItemSerial":
                                ItemSerial si = obj as ItemSerial;
                                // A serial needs ItemType 4 and a non-empty bin. The next step
                                // then also requires that the item's CertifiedSystem, or the
                                // serial's Locked value, is 0, with GetValueOrDefault treating
                                // null as 0. For example, CertifiedSystem 1 with Locked 1 disables
                                // the command, while CertifiedSystem 1 with Locked 0 keeps it
                                // enabled.
                                e.Enabled = (si.ItemType == 4 && !string.IsNullOrEmpty(si.CribBin));

                                // make sure it is not locked
                                e.Enabled = e.Enabled && (si.Item.CertifiedSystem.GetValueOrDefault() == 0 || si.Locked.GetValueOrDefault() == 0);
                                break;
                            // For stations only ItemType 4 is required; unlike the kit commands,
                            // no bin check is made.
                            case "STATION":
                                e.Enabled = ((STATION) obj).ItemType == 4;
                                break;
                            // Targets of any other type cannot be inspected.
                            default:
                                e.Enabled = false;
                                break;
                        }
                    }
                },
                Click = "ContextMenuInspectKit"
            });

            // edit
            AddCommand(new UICommand("EditMachine", "edit")
            {
                ClientVisible = false,
                Description = "Edit",
                Click =
                    "function (s, e) { gvMachineConfigList.StartEditRow(gvMachineConfigList.GetFocusedRowIndex());   }"
            });

            // edit-report
            AddCommand(new UICommand("EditReport", "edit-report")
            {
                Click = "OnEditSelectedReport"
            });

            // expand
            AddCommand(new UICommand("Expand", "expand"));

            // fail-inspection
            AddCommand(new UICommand("FailInspection", "fail-inspection")
            {
                Click = "FailInspection"
            });

            // Find Replace
            AddCommand(new UICommand("FindReplaceDataMgr", "find-replace")
            {
                ClientVisible = false,
                Description = "FindReplace",
                ToolTip = "FindReplace_tooltip",
                Click = "FindReplaceDialog"
            });

            // import               (tab)
            AddCommand(new UICommand("Import", "import")
            {
                GroupName = "JobTab",
                Click = "function (s, e) { JobTabControl.SetActiveTabIndex(3); ActiveTabChanged(s, e); }"
            });

            // import-all
            AddCommand(new UICommand("ImportAll", "import-all")
            {
                ClientVisible = false,
                Click = "function (s, e) { LoadingPanel.Show(); cplLoading.PerformCallback( { pageId: pageId}); }"
            });

            // show-inactive
            AddCommand(new UICommand("ShowInactive", "show-inactive")
            {
                ClientEnabled = true,
                GroupName = "ShowInactiveToggle",
                Click = "HandleShowInactive"
            });

            // issue
            AddCommand(new UICommand("Issue", "issue"));


            // kit-lookup
            AddCommand(new UICommand("KitLookup", "kit-lookup")
            {
                Click = "HandleKitLookupButton"
            });

            // machine-config   (tab)
            AddCommand(new UICommand("MachineConfiguration", "machine-config")
            {
                GroupName = "JobTab",
                Click = "function (s, e) { JobTabControl.SetActiveTabIndex(1); ActiveTabChanged(s, e); }"
            });

            // okay-ro
            AddCommand(new UICommand("MarkComplete", "okay-ro")
            {
                Click = "MarkComplete"
            });

            // purchase
            AddCommand(new UICommand("Purchase", "purchase")
            {
                Click = "SubmitPurchase"
            });

            // show-hide
            AddCommand(new UICommand("PurchaseVisible", "show-hide"));

            // purge-bin
            AddCommand(new UICommand("PurgeBin", "purge-bin")
            {
                EnabledHandler =
                    (s, e) =>
                        e.Enabled =
                            ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(
                                "Transaction:Stock Adjustments"),
                Click = "PurgeBin"
            });

            // rfid
            AddCommand(new UICommand("AssignRFIDTags", "rfid")
            {
                Click = "AssignRFIDTags"
            });

            // receive
            AddCommand(new UICommand("Receive", "receive")
            {
                Click = "SubmitReceive"
            });

            // recent
            AddCommand(new UICommand("Recent", "recent")
            {
                Click = "RecentlyIssuedItemsClick"
            });

            // reservation        
            AddCommand(new UICommand("Reservation", "reservation")
            {
                Click = "HandleReservationAction"
            });

            // reserve
            AddCommand(new UICommand("Reserve", "reserve")
            {
                Click = "ItemsReserveClick"
            });

            // restrict
            AddCommand(new UICommand("Restricted", "restrict")
            {
                Click = "RestrictedItemsClick"
            });

            // return
            AddCommand(new UICommand("ReturnItem", "return")
            {
                IsChecked = true,
                GroupName = "toggleReturn",
                JSOnClick = "AddReturnPickList",
                Description = "Return"
            });

            // return-new-item
            AddCommand(new UICommand("ReturnNewItem", "return-new-item")
            {
                GroupName = "toggleReturnNew",
                Click = "OnReturnNewClick",
                Description = "Return New"
            });

            // scrap 1
            AddCommand(new UICommand("Scrap", "scrap")
            {
                ClientEnabled = false,
                Click = "Scrap"
            });

            // scrap 2
            AddCommand(new UICommand("ScrapItem", "scrap")
            {
                GroupName = "toggleReturn",
                JSOnClick = "AddReturnPickList",
                Description = "Scrap"
            });

            // search
            AddCommand(new UICommand("Search", "search"));

            // Registered with only a name, like DeleteObjectRecord, and enabled according to the
            // current employee's rights over the target crib.
            AddCommand(new UICommand("SetAsCurrentCrib")
            {
                EnabledHandler = (s, e) =>
                {
                    // The target is expected to be a Crib, because its CribMember value feeds the
                    // permission check below.
                    Crib c = e.Target as Crib;
                    // Without a current employee the command is disabled. Otherwise the crib's
                    // CribMember value, converted to int, is passed to HasAnyPermission, whose
                    // answer decides the result.
                    if (ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee == null)
                        e.Enabled = false;
                    else
                        e.Enabled = ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee
                            .HasAnyPermission((int) c.CribMember);
                },
                Click = "SetCurrentCrib"
            });

            // okay
            AddCommand(new UICommand("Submit", "okay"));

            // substitute
            AddCommand(new UICommand("Substitute", "substitute"));

            // to Calibration
            AddCommand(new UICommand("ToCalibration", "to-calibration")
            {
                GroupName = "toggleReturn",
                JSOnClick = "AddReturnPickList"
            });

            // to-inspection
            AddCommand(new UICommand("ToInspection", "to-inspection")
            {
                Click = "ToInspection"
            });

            // to-repair
            AddCommand(new UICommand("ToRepair", "to-repair")
            {
                GroupName = "toggleReturn",
                JSOnClick = "AddReturnPickList"
            });

            // to-rework
            AddCommand(new UICommand("ToRework", "to-rework")
            {
                GroupName = "toggleReturn",
                JSOnClick = "AddReturnPickList"
            });


            // undo
            AddCommand(new UICommand("Undo", "undo"));

            // unusable-item
            AddCommand(new UICommand("UnusableItem", "unusable-item")
            {
                GroupName = "toggleReturn",
                JSOnClick = "AddReturnPickList",
                Description = "Unusable"
            });

            // update
            AddCommand(new UICommand("UpdateMachine", "save")
            {
                ClientEnabled = false,
                ClientVisible = false,
                Description = "Update",
                Click =
                    "function (s, e) { gvMachineConfigList.UpdateEdit(); btnAddMachine.SetEnabled(true); btnEditMachine.SetEnabled(true); btnDeleteMachine.SetEnabled(true);  }"
            });

            // upload       (tab)
            AddCommand(new UICommand("Upload", "upload")
            {
                IsChecked = true,
                GroupName = "JobTab",
                Click =
                    "function (s, e) { JobTabControl.SetActiveTabIndex(0); ActiveTabChanged(s, e); }"
            });

            // check-rules  (tab)
            AddCommand(new UICommand("Validate", "check-rules")
            {
                GroupName = "JobTab",
                Click = "function (s, e) { JobTabControl.SetActiveTabIndex(2); ActiveTabChanged(s, e); }"
            });

            #endregion Additional Buttons

            #endregion CribMaster Bar Item Commands
        }

        /// <summary>
        /// Returns null for a name that is not registered, because TryGetValue leaves command at
        /// its default. A null name throws ArgumentNullException from the dictionary.
        /// </summary>
        public static UICommand GetCommand(string name)
        {
            UICommand command;
            CommandTable.TryGetValue(name, out command);
            return command;
        }

        /// <summary>
        /// Builds a new list on every call, so callers may change it without affecting the
        /// registry. The command order follows the order of the stored name array.
        /// </summary>
        public static List<UICommand> GetCommands(string groupName)
        {
            List<UICommand> list = new List<UICommand>();

            string[] cmds = null;
            // A missing group leaves cmds null, and the method then returns an empty list.
            CommandGroupTable.TryGetValue(groupName, out cmds);
            // Also covers a group that was registered with a null or empty array.
            if (cmds != null && cmds.Length > 0)
            {
                // A group name that has no registered command still adds an entry, as null. For
                // group ["Save", "Unknown"] the result is [Save command, null], so the list length
                // always equals the array length.
                for (int i = 0; i < cmds.Length; i++)
                    list.Add(GetCommand(cmds[i]));
            }

            return list;
        }

        /// <summary>
        /// Convenience overload that passes a null target.
        /// </summary>
        public static bool IsEnabled(string CommandName, object sender)
        {
            return IsEnabled(CommandName, sender, null);
        }

        /// <summary>
        /// Returns false both for an unknown name and for a command that reports itself disabled,
        /// so callers cannot tell these two cases apart.
        /// </summary>
        public static bool IsEnabled(string CommandName, object sender, object target)
        {
            UICommand cmd = null;
            bool b = false;
            // Reads the backing field directly. It is safe to do so because the static constructor
            // has already created the table through AddCommand.
            if (_commandTable.TryGetValue(CommandName, out cmd))
            {
                // The third argument, null, is forwarded unchanged to the command's own IsEnabled.
                b = cmd.IsEnabled(sender, target, null);
            }
            return b;
        }

        /// <summary>
        /// Looks the command up by name and runs it with the given sender, target, status and extra
        /// parameters. It returns null both for an unknown name and for a command whose result is
        /// null.
        /// </summary>
        public static object Invoke(string CommandName, object sender, object target, string status,
            params object[] parameters)
        {
            UICommand cmd = null;
            object result = null;
            if (_commandTable.TryGetValue(CommandName, out cmd))
            {
                // The params array is forwarded as is to the command's Invoke, which produces the
                // result.
                result = cmd.Invoke(sender, target, status, parameters);
            }
            return result;
        }
    }
}
