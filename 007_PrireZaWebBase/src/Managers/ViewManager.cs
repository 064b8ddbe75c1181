/*
 * Builds and serves a registry of page definitions (CMView objects), each carrying a toolbar
 * command factory, permission strings, an application-role setting and a site drop-down flag. One
 * instance is kept in CMSession.Global under the key "ViewManager" and is created on first access
 * to Global. Its constructor registers every view through AddView into a dictionary keyed by the
 * lowercased view name, and under the Controller application role it also fills PropertiesTabs.
 * Callers then resolve a view by name or by MVC route data with GetView, build a page title with
 * GetTitle, fetch toolbar commands with GetCommands and ask IsEnabled, and all of these read that
 * one dictionary. Values read directly in the constructor are fixed when the instance is created,
 * while values read inside the Commands and EnabledHandler lambdas are read each time those
 * delegates run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireZa.Web.Base.Document;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI;
using DevExpress.Web.Mvc;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.BOL.WxUser;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Util;
using System.Web.Mvc;
using System.Web;
using ValviVik.CribMaster.Data.Util;
using Csla.Core;
using ValviVik.CribMaster.Localization;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data.Security;
using PrireZa.Web.Base.Security;

namespace PrireZa.Web.Base.Managers
{
    /// <summary>
    /// Registry that maps lowercased view names to CMView definitions, plus a per-type list of
    /// property tab names used under the Controller role.
    /// </summary>
    public class ViewManager
    {
        /// <summary>
        /// Lazily creates the shared instance and stores it in CMSession.Global, so later reads
        /// return that stored object. If the constructor throws, for example on a duplicate view
        /// name in AddView, nothing is stored and the next access tries the construction again. The
        /// "as" cast returns null if that key holds an object of another type.
        /// </summary>
        public static ViewManager Global
        {
            get
            {
                if (CMSession.Global["ViewManager"] == null)
                    CMSession.Global["ViewManager"] = new ViewManager();

                return CMSession.Global["ViewManager"] as ViewManager;
            }
        }

        /// <summary>
        /// Backing store for Views, created on first read of Views, so the constructor's first
        /// AddView call creates it.
        /// </summary>
        private Dictionary<string, CMView> _viewTable;

        /// <summary>
        /// Every lookup in this class goes through this dictionary. Keys are written lowercased by
        /// AddView. GetView and GetCommands lowercase their input before the lookup, but IsEnabled
        /// does not.
        /// </summary>
        public Dictionary<string, CMView> Views
        {
            get
            {
                if (_viewTable == null)
                {
                    _viewTable = new Dictionary<string, CMView>();
                }

                return _viewTable;
            }
        }

        /// <summary>
        /// Backing store for PropertiesTabs, created on first read. It stays empty unless the
        /// constructor runs under the Controller application role.
        /// </summary>
        private Dictionary<Type, string[]> _propertiesTabs;

        /// <summary>
        /// Ordered tab names per business type, for example typeof(STATION) mapped to tabBinInfo,
        /// tabBinOrder and tabTransactions. It is filled only at the end of the constructor.
        /// </summary>
        public Dictionary<Type, string[]> PropertiesTabs
        {
            get
            {
                if (_propertiesTabs == null)
                {
                    _propertiesTabs = new Dictionary<Type, string[]>();
                }

                return _propertiesTabs;
            }
        }

        /// <summary>
        /// Registers all views in one pass. Most Commands values are lambdas, so their command
        /// lists and any WxSystem.ApplicationRole or settings checks inside them are evaluated when
        /// the delegate is invoked. Plain assignments made here, such as ShowSiteIDDropDown, are
        /// taken from global settings once, at construction.
        /// </summary>
        public ViewManager()
        {
            CMView view;

            /**************************************************************/
            // Start New Default Settings Section
            /**************************************************************/

            view = new CMView("Delete");
            // Confirmation view for deleting a record. Okay performs the delete and Cancel closes
            // the tab; both require Delete permission on the object.
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Okay")
                    {
                        // ObjectPermission ties the command to the Delete right on the target's
                        // type, and EnabledHandler narrows it further per record.
                        ObjectPermission = PermissionType.Delete,
                        EnabledHandler = (s, e) => 
                        {
                            // Accepts a target that is already a TableReferenceObject, or wraps
                            // any other target in a new one so that its foreign-key references can
                            // be inspected.
                            TableReferenceObject referencedObj = e.Target as TableReferenceObject ?? new TableReferenceObject(e.Target);

                            // Starts enabled because the steps below only ever turn the command
                            // off: first for a required reference, then for self-deletion of an
                            // employee.
                            e.Enabled = true;
                            referencedObj?.RefreshReferences();

                            // After refreshing, any single reference marked IsRequired is enough
                            // to block the delete, so the loop stops at the first one found. With
                            // no references, or only optional ones, the command stays enabled.
                            foreach (ForeignKeyReference item in referencedObj.GetReferenceList())
                            {
                                if (item.IsRequired)
                                {
                                    e.Enabled = false;
                                    break;
                                }
                            }

                            // Runs only when no required reference blocked the delete. It stops a
                            // user from deleting their own EMPLOYEE record by comparing
                            // ContextHelper.UserID with the employee Id, ignoring case.
                            if (e.Enabled && e.Target is EMPLOYEE)
                                e.Enabled = !ContextHelper.UserID.Equals((e.Target as EMPLOYEE).Id, StringComparison.CurrentCultureIgnoreCase);
                        },
                        Click = "DeleteRecord"
                    },
                    new UICommand("Cancel")
                    {
                        ObjectPermission = PermissionType.Delete,
                        Click = "function (s, e) { CloseTab(); }"
                    }
                };
            };
            // AddView stores the view under its lowercased Name, and GetView(RouteData) can reach
            // this generic entry through its last fallback, which uses the bare action name.
            AddView(view);

            // Generic properties-page toolbar, built from the shared Save, EnabledAdd and
            // EnabledDelete commands held by UICommandManager.
            view = new CMView("Properties");
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    UICommandManager.GetCommand("Save"),
                    UICommandManager.GetCommand("EnabledAdd"),
                    UICommandManager.GetCommand("EnabledDelete")
                };
            };
            // Registered under the plain name "Properties", so a route whose controller and area
            // lookups miss can still resolve here by its action name.
            AddView(view);

            // The properties panel of a grid and the save of a record, for the controllers that
            // are guarded as a whole ([CheckPermission] on the class).
            AddView(new CMView("_Properties"));
            // These names contain no slashes, so GetView(RouteData) reaches them, like the
            // employee tab views registered next, mainly through the fallback that looks up the
            // bare action name, for example action "tabHistory" becomes key "tabhistory".
            AddView(new CMView("Save"));
            // The tabs of the employee's page (PropertiesTabs), actions of its controller guarded as a whole.
            foreach (string tab in new[] { "tabCostCenters", "tabHistory", "tabAccess", "tabTransactions", "tabCraftCodes", "tabCribAccess", "tabSiteAccess" })
                AddView(new CMView(tab) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });

            // Base toolbar for grid-with-properties pages. Save is in the list but hidden on the
            // client. The serialized-items grid below copies this list through
            // GetCommands("GridProperties").
            view = new CMView("GridProperties");
            view.Commands = () =>
            {
                return new List<UICommand>() 
                {
                    new UICommand("Properties") { Click = "ShowPropertiesPanel" },
                    new UICommand("Save") { ClientVisible = false },
                    new UICommand("Add") { Click = "HandleGridPropertiesAddNew" },
                    new UICommand("Delete") { Click = "HandleGridPropertiesDeleteRow" },
                    new UICommand("ClearFilter") { Click = "HandleGridClearFilter" }
                };
            };
            AddView(view);

            // Purchasing variant of the grid toolbar. Its Add opens a purchase order detail
            // instead of a generic new row, and it is reused by both the PO and PODETAIL grids.
            view = new CMView("GridPropertiesPurchasing");
            view.Commands = () =>
            {
                var list = new List<UICommand>();
                list.Add(new UICommand("Properties") { Click = "ShowPropertiesPanel" });
                list.Add(new UICommand("Save") { ClientVisible = false });
                // The role is checked each time the list is built, so under the Controller role
                // the toolbar has no Add button and runs Properties, Save, Delete, ClearFilter.
                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                {
                    list.Add(new UICommand("Add") { Click = "AddPODetail" });
                }
                list.Add(new UICommand("Delete") { Click = "HandleGridPropertiesDeleteRow" });
                list.Add(new UICommand("ClearFilter") { ClientEnabled = true, Click = "OnPurchasingClearFilter" });
                return list;
            };
            AddView(view);

            // Toolbar shared by report pages: Preview plus the shared ClearSelections and
            // ScheduleReport commands. The Bin Labels report below copies this list and then
            // removes ScheduleReport.
            view = new CMView("_Report");
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Preview") { ToolTip = "PreviewReport_tooltip"},
                    UICommandManager.GetCommand("ClearSelections"),
                    UICommandManager.GetCommand("ScheduleReport")
                };
            };
            AddView(view);

            // Toolbar for report schedules, reused as-is by the scheduled-reports grid and the
            // schedule editor pages through GetCommands("_ReportSchedule").
            view = new CMView("_ReportSchedule");
            view.Commands = () =>
            {
                return new List<UICommand>() 
                {
                    new UICommand("Preview") { ToolTip = "PreviewReport_tooltip"},
                    new UICommand("Properties") { Click = "ShowPropertiesPanel" },
                    new UICommand("Save") { ClientVisible = false },
                    new UICommand("Delete") { Click = "HandleGridPropertiesDeleteRow" },
                    UICommandManager.GetCommand("ExecuteSchedule")
                };
            };
            AddView(view);

            // Typed grid views for the main entities. Constructor arguments, where given, are a
            // route path, an icon name and in some cases a title key. Those without arguments rely
            // on GridPropertiesView's own defaults.
            AddView(new GridPropertiesView<EMPLOYEE>() { Icon = "employee", ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new GridPropertiesView<INVENTRY>("/INVENTORY/GRIDPROPERTIES", "inventory", "InventoryItems") { ShowSiteIDDropDown = false });

            // Serialized-item grid with the site drop-down shown. Its toolbar extends the generic
            // grid toolbar with five filter toggles.
            view = new GridPropertiesView<ItemSerial>("/SerialInformation/GRIDPROPERTIES", "serial-id", "SerialID");
            view.ShowSiteIDDropDown = true;
            view.Commands = () =>
            {
                var commands = new List<UICommand>();
                // GetCommands returns null for an unknown name, which would make AddRange throw,
                // so this depends on "GridProperties" being registered before this delegate first
                // runs.
                commands.AddRange(GetCommands("GridProperties"));
                // In the order of the list's filterButtons: gauges second.
                commands.Add(new UICommand("SerialFilterD", "filter-durable") { ClientEnabled = true, Click = "HandleGridSerialFilter", GroupName = "SerialFilterD", ToolTip = "SerialDurable_tooltip", Description = "Durable" });
                commands.Add(new UICommand("SerialFilterG", "filter-gauge") { ClientEnabled = true, Click = "HandleGridSerialFilter", GroupName = "SerialFilterG", ToolTip = "SerialGauge_tooltip", Description = "Gauge" });
                commands.Add(new UICommand("SerialFilterK", "filter-kit") { ClientEnabled = true, Click = "HandleGridSerialFilter", GroupName = "SerialFilterK", ToolTip = "SerialKit_tooltip", Description = "Kit" });
                commands.Add(new UICommand("SerialFilterI", "filter-inspected") { ClientEnabled = true, Click = "HandleGridSerialFilter", GroupName = "SerialFilterI", ToolTip = "SerialInspected_tooltip", Description = "Inspected" });
                commands.Add(new UICommand("SerialFilterOut", "filter-out-of-service") { ClientEnabled = true, Click = "HandleGridSerialFilter", GroupName = "SerialFilterOut", ToolTip = "OutOfService_tooltip", Description = "Out of Service" });
                return commands;
            };
            AddView(view);

            // Reservation grid with a dedicated clear-filter handler and six status filter
            // toggles, one GroupName per toggle so each can be switched independently.
            view = new GridPropertiesView<Reservation>("/Reservation/GRIDPROPERTIES", "reservation", "Reservation");
            view.ShowSiteIDDropDown = false;
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Properties") { Click = "ShowPropertiesPanel" },
                    new UICommand("Save") { ClientVisible = false },
                    new UICommand("Add") { Click = "HandleGridPropertiesAddNew" },
                    new UICommand("Delete") { Click = "HandleGridPropertiesDeleteRow" },
                    new UICommand("ClearFilter") { ClientEnabled = true, Click = "OnReservationClearFilter" },
                    new UICommand("ResvFilterO", "filter-ordered") { ClientEnabled = true, Click = "HandleGridReservationFilter", GroupName = "ResvFilterO", Description = "Open" },
                    new UICommand("ResvFilterA", "filter-approved") { ClientEnabled = true, Click = "HandleGridReservationFilter", GroupName = "ResvFilterA", Description = "Approved" },
                    new UICommand("ResvFilterP", "filter-partial") { ClientEnabled = true, Click = "HandleGridReservationFilter", GroupName = "ResvFilterP", Description = "PartiallyFilled" },
                    new UICommand("ResvFilterC", "filter-closed") { ClientEnabled = true, Click = "HandleGridReservationFilter", GroupName = "ResvFilterC", Description = "Closed" },
                    new UICommand("ResvFilterR", "filter-rejected") { ClientEnabled = true, Click = "HandleGridReservationFilter", GroupName = "ResvFilterR", Description = "Rejected" },
                    new UICommand("ResvFilterD", "filter-deferred") { ClientEnabled = true, Click = "HandleGridReservationFilter", GroupName = "ResvFilterD", Description = "Deferred" }
                };
            };
            AddView(view);

            AddView(new GridPropertiesView<SiteProfile>() { Icon = "site" });
            AddView(new GridPropertiesView<VENDOR>("/SUPPLIER/GRIDPROPERTIES", "supplier") { ShowSiteIDDropDown = false });
            // One grid view for each of the six user-defined tables, numbered 1 to 6, all with the
            // Controller application role. The matching properties views are registered further
            // down.
            AddView(new UserTableGridPropertiesView(1) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new UserTableGridPropertiesView(2) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new UserTableGridPropertiesView(3) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new UserTableGridPropertiesView(4) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new UserTableGridPropertiesView(5) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new UserTableGridPropertiesView(6) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new GridPropertiesView<CraftCode>("/CraftCode/GRIDPROPERTIES", "craft-code") { ShowSiteIDDropDown = true });

            // Purchase order grid. Permissions holds a comma-separated list of "Area:Right"
            // entries that CMView evaluates.
            view = new GridPropertiesView<PO>("/PURCHASING/GRIDPROPERTIES", "edit-purchase-order", "EditPurchaseOrders");
            view.Permissions = "Purchasing:View Purchase Orders,Purchasing:Edit Purchase Orders";
            view.Commands = () =>
            {
                var commands = new List<UICommand>();
                commands.AddRange(GetCommands("GridPropertiesPurchasing"));

                // The eight purchase order status filters are added only outside the Controller
                // role, after the copied purchasing toolbar, so their order follows that base
                // list.
                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                {
                    commands.Add(new UICommand("POFilterO", "filter-ordered") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterO", ToolTip = "POOrdered_tooltip", Description = "Ordered" });
                    commands.Add(new UICommand("POFilterR", "filter-requested") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterR", ToolTip = "PORequested_tooltip", Description = "Requested" });
                    commands.Add(new UICommand("POFilterP", "filter-partial") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterP", ToolTip = "POPartial_tooltip", Description = "Partial" });
                    commands.Add(new UICommand("POFilterQ", "filter-quote") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterQ", ToolTip = "POQuote_tooltip", Description = "Quote" });
                    commands.Add(new UICommand("POFilterA", "filter-approved") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterA", ToolTip = "POApproved_tooltip", Description = "Approved" });
                    commands.Add(new UICommand("POFilterJ", "filter-rejected") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterJ", ToolTip = "PORejected_tooltip", Description = "Rejected" });
                    commands.Add(new UICommand("POFilterC", "filter-closed") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterC", ToolTip = "POClosed_tooltip", Description = "Closed" });
                    commands.Add(new UICommand("POFilterE", "filter-error") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterE", ToolTip = "POError_tooltip", Description = "Error" });
                }

                return commands;
            };
            // The application role is set after Commands, which does not matter because the
            // Commands lambda reads WxSystem.ApplicationRole and not this property.
            view.ApplicationRole = ContextHelper.ApplicationRoleType.Controller;
            AddView(view);

            // Purchase order detail grid. It uses the same permissions and status filters as the
            // PO grid and adds a Preview command at the end.
            view = new GridPropertiesView<PODETAIL>("/PURCHASINGORDERDETAIL/GRIDPROPERTIES", "purchase-order-details", "PurchaseOrderDetails");
            view.Permissions = "Purchasing:View Purchase Orders,Purchasing:Edit Purchase Orders";
            view.Commands = () =>
            {
                var commands = new List<UICommand>();
                commands.AddRange(GetCommands("GridPropertiesPurchasing"));

                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                {
                    commands.Add(new UICommand("POFilterO", "filter-ordered") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterO", ToolTip = "POOrdered_tooltip", Description = "Ordered" });
                    commands.Add(new UICommand("POFilterR", "filter-requested") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterR", ToolTip = "PORequested_tooltip", Description = "Requested" });
                    commands.Add(new UICommand("POFilterP", "filter-partial") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterP", ToolTip = "POPartial_tooltip", Description = "Partial" });
                    commands.Add(new UICommand("POFilterQ", "filter-quote") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterQ", ToolTip = "POQuote_tooltip", Description = "Quote" });
                    commands.Add(new UICommand("POFilterA", "filter-approved") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterA", ToolTip = "POApproved_tooltip", Description = "Approved" });
                    commands.Add(new UICommand("POFilterJ", "filter-rejected") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterJ", ToolTip = "PORejected_tooltip", Description = "Rejected" });
                    commands.Add(new UICommand("POFilterC", "filter-closed") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterC", ToolTip = "POClosed_tooltip", Description = "Closed" });
                    commands.Add(new UICommand("POFilterE", "filter-error") { ClientEnabled = true, Click = "HandleGridPOFilter", GroupName = "POFilterE", ToolTip = "POError_tooltip", Description = "Error" });
                }

                commands.Add(UICommandManager.GetCommand("Preview"));
                return commands;
            };
            AddView(view);

            // Transaction grid. ClearFilter is added in every role, while Properties, Save and the
            // shared CancelTransactionCommand appear only outside the Controller role.
            view = new GridPropertiesView<TRANS>("/TRANSACTIONS/GRIDPROPERTIES", "transactions");
            view.Commands = () =>
            {
                var commands = new List<UICommand>();
                // Under the Controller role the resulting toolbar holds only ClearFilter, so
                // transactions are read-only there.
                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                {
                    commands.Add(new UICommand("Properties") { Click = "ShowPropertiesPanel" });
                    commands.Add(new UICommand("Save") { ClientVisible = false });
                }
                
                commands.Add(new UICommand("ClearFilter") { Click = "HandleGridClearFilter" });
                
                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                    commands.Add(UICommandManager.GetCommand("CancelTransactionCommand"));

                return commands;
            };
            view.ApplicationRole = ContextHelper.ApplicationRoleType.Controller;
            AddView(view);

            AddView(new GridPropertiesView<ValviVik.CribMaster.Data.LotNumber>("/LotNumber/GRIDPROPERTIES", "lot-number", "LotNumbers") { ShowSiteIDDropDown = false });
            AddView(new GridPropertiesView<RFID>("/RFID/GRIDPROPERTIES", "rfid-icon", "RFIDDefinitions") { ShowSiteIDDropDown = false, Permissions = "Database Utilities:RFID Definitions" });

            // Crib/bin grid, one page showing both STATION bins and their cribs.
            view = new GridPropertiesView<STATION>("/CRIBBIN/CRIBBINGRIDPROPERTIES", "crib-bin");
            // Replaces the view's enabling check with an either-or rule: View permission on
            // STATION or on Crib opens the page. For example, a user with Crib view but no bin
            // view still gets the page.
            view.EnabledHandler = (s, e) =>
            {
                e.Enabled = SecurityMgrProxy.HasObjectPermission(typeof(STATION), PermissionType.View)
                                || SecurityMgrProxy.HasObjectPermission(typeof(Crib), PermissionType.View);
            };
            view.Commands = () =>
            {
                var commands = new List<UICommand>();
                commands.Add(new UICommand("Properties") { Click = "ShowPropertiesPanel" });
                // Uses a crib/bin-specific save handler and is present but hidden until the client
                // shows it.
                commands.Add(new UICommand("Save") { Click = "SaveCribBin", ClientVisible = false });
                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                {
                    commands.Add(UICommandManager.GetCommand("AddCrib"));
                }
                commands.Add(UICommandManager.GetCommand("AddBin"));
                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                {
                    // Adding an inventory item from this page depends on Add permission for
                    // INVENTRY, not on any STATION right, and it opens the item properties page
                    // through an inline script.
                    commands.Add(new UICommand("AddItem")
                    {
                        EnabledHandler = (s, e) =>
                        {
                            e.Enabled = SecurityMgrProxy.HasObjectPermission(typeof(INVENTRY), PermissionType.Add);
                        },
                        Click = "function (s, e) { OpenPage('Item', '/Inventory/Properties/-1'); }"
                    });
                }

                // Bin delete starts hidden. The crib delete below also uses the command name
                // "Delete", so it is told apart by its Id "DeleteCrib".
                commands.Add(new UICommand("Delete")
                {
                    Click = "DeleteCribBin",
                    Description = "DeleteBin",
                    ToolTip = "DeleteBin",
                    ClientVisible = false
                });
                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                {
                    // Crib delete, added only outside the Controller role and enabled separately
                    // from the bin delete by the Crib Delete permission.
                    commands.Add(new UICommand("Delete")
                    {
                        Id = "DeleteCrib",
                        Click = "DeleteCrib",
                        Description = "DeleteCrib",
                        ClientEnabled = true,

                        EnabledHandler = (s, e) =>
                        {
                            // Crib deletion depends on its own Delete permission on Crib,
                            // independent of the bin delete.
                            e.Enabled = SecurityMgrProxy.HasObjectPermission(typeof(Crib), PermissionType.Delete);
                        },
                        ToolTip = "DeleteCrib"
                    });
                }
                commands.Add(UICommandManager.GetCommand("Adjust"));
                commands.Add(new UICommand("ClearFilter") { Click = "ClearCribBinFilter" });
                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                {
                    commands.Add(new UICommand("AllCribs")
                    {
                        Id="CribBinAllCribs",
                        Click = "AllCribsClick"
                    });
                }
                return commands;
            };
            // Marks the crib/bin grid with the Controller application role. The role checks inside
            // its Commands lambda read WxSystem.ApplicationRole instead.
            view.ApplicationRole = ContextHelper.ApplicationRoleType.Controller;
            AddView(view);

            // Default-constructed grid views for further entities. All but the Crib grid hide the
            // site drop-down.
            AddView(new GridPropertiesView<Crib>());
            AddView(new GridPropertiesView<ItemSerial>() { ShowSiteIDDropDown = false });
            AddView(new GridPropertiesView<EventLog>() { ShowSiteIDDropDown = false });
            AddView(new GridPropertiesView<StatusReasonCode>() { ShowSiteIDDropDown = false });

            // Properties (single-record) pages for the same entities, built with PropertiesView
            // and the same argument pattern as the grids: route path, then icon.
            AddView(new PropertiesView<Crib>());
            AddView(new PropertiesView<EMPLOYEE> { Icon = "employee", ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new PropertiesView<INVENTRY>("/INVENTORY/PROPERTIES", "inventory") { ShowSiteIDDropDown = false });
            AddView(new PropertiesView<GaugeMeasurement>("/GaugeMeasurement/GRIDPROPERTIES", "gaugemeasurement") { ShowSiteIDDropDown = false });
            AddView(new PropertiesView<ItemSerial>("/SerialInformation/PROPERTIES", "serialinformation") { ShowSiteIDDropDown = false });

            // Gauge certification page. Both commands are enabled only when the target really is a
            // GaugeCertify that is not locked.
            view = new PropertiesView<GaugeCertify>("/Gauge/PROPERTIES", "GaugeCertification");
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Save")
                    {
                        // A null or wrongly typed target fails the "as" cast and disables Save, as
                        // does a locked certification.
                        EnabledHandler = (s, e) =>
                        {
                            GaugeCertify target = e.Target as GaugeCertify;
                            e.Enabled = target != null && !target.IsLocked();
                        }
                    },
                    new UICommand("EnabledDelete")
                    {
                        EnabledHandler = (s, e) =>
                        {
                            // Deletion also needs a saved record. For example, a new, unlocked
                            // certification enables Save but not EnabledDelete, and a locked saved
                            // one enables neither.
                            GaugeCertify target = e.Target as GaugeCertify;
                            e.Enabled = target != null && !target.IsLocked() && !target.IsNew;
                        },
                        Click = "DeleteGaugeCertification"
                    }
                };
            };
            // The delete command here posts to DeleteGaugeCertification instead of the generic
            // handler used by the shared EnabledDelete.
            AddView(view);

            AddView(new PropertiesView<Reservation>("/Reservation/PROPERTIES", "reservation") { ShowSiteIDDropDown = false });

            // Reservation detail page. Save needs only a ReservationDetail target, and
            // EnabledDelete also requires that the record is not new.
            view = new PropertiesView<ReservationDetail>("/ReservationDetail/PROPERTIES", "reservationdetail");
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Save")
                    {
                        EnabledHandler = (s, e) =>
                        {
                            ReservationDetail target = e.Target as ReservationDetail;
                            e.Enabled = target != null;
                        }
                    },
                    new UICommand("EnabledDelete")
                    {
                        EnabledHandler = (s, e) =>
                        {
                            // A detail still being created (IsNew) has nothing stored to delete,
                            // so the command stays disabled until it has been saved.
                            ReservationDetail target = e.Target as ReservationDetail;
                            e.Enabled = target != null && !target.IsNew;
                        }
                    }
                };
            };
            AddView(view);

            AddView(new PropertiesView<SiteProfile>());
            AddView(new PropertiesView<VENDOR>("/SUPPLIER/PROPERTIES") { ShowSiteIDDropDown = false });
            AddView(new PropertiesView<CraftCode>("/CraftCode/PROPERTIES") { ShowSiteIDDropDown = false });

            // Transaction properties page. Under the Controller role its command list is empty, so
            // no Save or cancel-transaction button is offered.
            view = new PropertiesView<TRANS>("/TRANSACTIONS/PROPERTIES");
            view.Commands = () =>
            {
                var commands = new List<UICommand>();

                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                {
                    commands.Add(UICommandManager.GetCommand("Save"));
                    commands.Add(UICommandManager.GetCommand("CancelTransactionCommand"));
                }

                return commands;
            };
            AddView(view);
            // Properties pages for the six user-defined tables, mirroring the six grid views
            // registered earlier.
            AddView(new UserTablePropertiesView(1) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new UserTablePropertiesView(2) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new UserTablePropertiesView(3) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new UserTablePropertiesView(4) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new UserTablePropertiesView(5) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new UserTablePropertiesView(6) { ApplicationRole = ContextHelper.ApplicationRoleType.Controller });
            AddView(new PropertiesView<ValviVik.CribMaster.Data.LotNumber>("/LotNumber/PROPERTIES") { ShowSiteIDDropDown = false });
            AddView(new PropertiesView<RFID>("/RFID/PROPERTIES") { ShowSiteIDDropDown = false });

            // Crib/bin properties page. Save uses the same SaveCribBin client handler as the grid,
            // and Add and Delete come from the shared commands.
            view = new PropertiesView<STATION>("/CRIBBIN/PROPERTIES", "crib-bin");
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Save") { Click = "SaveCribBin" },
                    UICommandManager.GetCommand("EnabledAdd"),
                    UICommandManager.GetCommand("EnabledDelete")
                };
            };
            view.ApplicationRole = ContextHelper.ApplicationRoleType.Controller;
            AddView(view);

            // Purchase order page. EnabledAdd is redirected to AddPODetail, so adding on this page
            // adds a detail line.
            view = new PropertiesView<PO>("/PURCHASING/PROPERTIES");
            view.Permissions = "Purchasing:View Purchase Orders,Purchasing:Edit Purchase Orders";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    UICommandManager.GetCommand("Save"),
                    new UICommand("EnabledAdd") { Click = "AddPODetail" },
                    UICommandManager.GetCommand("EnabledDelete")
                };
            };
            AddView(view);

            // Purchase order detail page with the same permissions and add-detail behaviour as the
            // PO page.
            view = new PropertiesView<PODETAIL>("/PURCHASINGORDERDETAIL/PROPERTIES");
            view.Permissions = "Purchasing:View Purchase Orders,Purchasing:Edit Purchase Orders";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    UICommandManager.GetCommand("Save"),
                    new UICommand("EnabledAdd") { Click = "AddPODetail" },
                    UICommandManager.GetCommand("EnabledDelete")
                };
            };
            view.ApplicationRole = ContextHelper.ApplicationRoleType.Controller;
            AddView(view);

            AddView(new PropertiesView<ItemSerial>() { ShowSiteIDDropDown = false });
            AddView(new PropertiesView<EventLog>() { ShowSiteIDDropDown = false });
            AddView(new PropertiesView<StatusReasonCode>() { ShowSiteIDDropDown = false });

            /**************************************************************/
            // Start Transactions Section
            /**************************************************************/

            view = new CMView("/IssueItems/IssueItems", "issue", "IssueItems");
            // Issue page for the Site application role. The settings below are fixed at
            // construction time.
            view.ApplicationRole = ContextHelper.ApplicationRoleType.Site;
            // The site drop-down is shown only when crib security is off and one of the two
            // site-filtering modes is active. For example, with CribSecurity on it is hidden
            // whatever the filter state.
            view.ShowSiteIDDropDown = (!GlobalSettingsCache.CribSecurity)
                                      && (SiteFilterManager.IsSiteFilteringActive
                                                    || SiteFilterManager.IsSimpleSiteFilteringActive);
            view.Permissions = "Transaction:Issue Items";
            // Replaces the default enabling check, so it calls e.View.CheckStateAndPermissions
            // itself. The page is enabled only when the application allows crib transactions and
            // that check passes, evaluated left to right.
            view.EnabledHandler = (s, e) => e.Enabled = ContextHelper.ApplicationAllowsCribTransactions && e.View.CheckStateAndPermissions(s, e.Target);
            // Issue toolbar. Restricted and Recent each get their own GroupName so they act as
            // separate toggles, and ClearFilter clears both the crib/bin grid and the pick list.
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Issue") { Click = "ItemIssueClick" },
                    UICommandManager.GetCommand("Reserve"),
                    new UICommand("AddItem") { Click = "AddIssuePickList", Description = "Add", ToolTip = "PickListAdd_tooltip" },
                    new UICommand("ResetItem") { Click = "ResetIssueClick", ToolTip = "IssueResetItem_tooltip" },
                    new UICommand("RemoveItem") { Click = "RemoveIssuePickList", ToolTip = "PickListRemove_tooltip" },
                    new UICommand("Properties") { GroupName = "", Click = "GetCribBinProperties" },
                    UICommandManager.GetCommand("KitLookup"),
                    UICommandManager.GetCommand("Adjust"),
                    UICommandManager.GetCommand("Reservation"),
                    new UICommand("AllCribs")
                    {
                        Id="IssueAllCribs",
                        Click = "ItemAllCribsClick"
                    },
                    new UICommand("AllItems")
                    {
                        Click = "ItemAllItemsClick"
                    },
                    new UICommand("Restricted") { GroupName = "ToggleRestricted" },
                    new UICommand("Recent") { GroupName = "ToggleRecent" },
                    new UICommand("ClearFilter") { Click = "function (s, e) { gridView_CRIBBIN.ClearFilter(); grdIssuePickList.ClearFilter() }" }
                };
            };
            AddView(view);
            // Return page. It has the same role, site drop-down rule and enabling logic as the
            // issue page, with the Return Items permission.
            view = new CMView("/RETURNITEMS/RETURNITEMS", "return", "ReturnItems");
            view.ApplicationRole = ContextHelper.ApplicationRoleType.Site;
            view.ShowSiteIDDropDown = (!GlobalSettingsCache.CribSecurity)
                                      && (SiteFilterManager.IsSiteFilteringActive
                                                    || SiteFilterManager.IsSimpleSiteFilteringActive);
            view.Permissions = "Transaction:Return Items";
            view.EnabledHandler = (s, e) => e.Enabled = ContextHelper.ApplicationAllowsCribTransactions && e.View.CheckStateAndPermissions(s, e.Target);
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Process") { ClientEnabled=false, Click = "ProcessReturn", ToolTip = "ReturnProcess_tooltip" },
                    new UICommand("AddItem") { Click = "AddReturnPickList", Description = "Add", ToolTip = "PickListAdd_tooltip" },
                    new UICommand("ResetItem") { Click = "ResetReturnClick", ToolTip = "ReturnResetItem_tooltip" },
                    new UICommand("RemoveItem") { Click = "RemoveReturnPickList", ToolTip = "PickListRemove_tooltip" },
                    new UICommand("ChooseAll") { ClientEnabled = false, Click = "OnChooseAllClick", ToolTip = "ReturnChooseAll_tooltip" },
                    UICommandManager.GetCommand("ReturnItem"),
                    UICommandManager.GetCommand("ScrapItem"),
                    UICommandManager.GetCommand("ToRepair"),
                    UICommandManager.GetCommand("ToRework"),
                    UICommandManager.GetCommand("ToCalibration"),
                    UICommandManager.GetCommand("UnusableItem"),
                    UICommandManager.GetCommand("ReturnNewItem"),
                    new UICommand("AllCribs")
                    {
                        Id="ReturnAllCribs",
                        Click = "AllCribsClick"
                    }
                };
            };
            AddView(view);

            // Locate-item page. It needs the Misc:Locate Item right, never shows the site
            // drop-down and offers only Print.
            view = new CMView("/FindItem/FindItem", "find-item", "FindItem");
            view.ShowSiteIDDropDown = false;
            view.Permissions = "Misc:Locate Item";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Print", "print") { Click = "PrintClick" }
                };
            };
            AddView(view);

            // Item limits page, with the Controller application role set below.
            view = new CMView("/ITEMLIMIT/ItemLimits", "item-limits", "ItemLimits");
            view.ShowSiteIDDropDown = true;
            view.Permissions = "Employee:Employee Access";
            // Enabled purely by the Options/EnableItemLimits setting, with false passed as the
            // fallback value, and read each time the handler runs.
            view.EnabledHandler = (s, e) => e.Enabled = GlobalSettingsCache.Get("Options", "EnableItemLimits", false);
            // Two commands share the name "Delete". The craft-code delete is told apart by Id, and
            // the item-group delete by its icon and by starting disabled on the client.
            // ObjectPermission is null on all of them, so no per-object permission is attached.
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("AddCraftCode", "add") { ObjectPermission = null, Click = "AddCraftCode", ClientEnabled = true },
                    new UICommand("AddItemLimitGroup", "add-item-limit-group") { ObjectPermission = null, Click = "AddItemLimitGroup", ClientEnabled = true },
                    new UICommand("Delete") { ClientEnabled = true, ObjectPermission = null, Click = "DeleteCraftCode", Description = "DeleteCraftCode", Id="DeleteCraftCode" },
                    new UICommand("Delete") { ClientEnabled = false, ObjectPermission = null, Click = "DeleteItemGroup", Description = "DeleteItemGroup", Icon = "delete-item-limit-group" },

                    new UICommand("ClearFilter") { Click = "ClearFilter" }
                };
            };
            view.ApplicationRole = ContextHelper.ApplicationRoleType.Controller;
            AddView(view);
            
            // Cycle counting page. The view needs either listed right, and some commands carry
            // their own Permissions so they can be limited further.
            view = new CMView("/CycleCounting/CycleCounting", "cycle-counting", "CycleCounting");
            view.Permissions = "Cycle Counting:Schedule Bins,Cycle Counting:Count Bins";
            // Applies the view's normal state and permission check explicitly inside the
            // replacement handler.
            view.EnabledHandler = (s, e) => e.Enabled = e.View.CheckStateAndPermissions(s, e.Target);
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("MarkVerified", "okay-ro") { Click = "MarkVerifiedClick" },
                    new UICommand("Options", "configuration") { GroupName = "", Click = "OptionsClick", Permissions="Cycle Counting:Schedule Options" },
                    new UICommand("ScheduleBins", "schedule-bins") { Click = "ScheduleBinsClick", Permissions="Cycle Counting:Schedule Bins" },
                    new UICommand("AutoSchedule", "auto-schedule") { Click = "AutoScheduleClick" },
                    new UICommand("Remove", "delete") { Click = "Remove" },
                    new UICommand("RemoveAll", "delete-all") { Click = "RemoveAll" },
                    UICommandManager.GetCommand("Adjust"),
                    new UICommand("Serialized", "serial-id") { Click = "SerializedItemsClick" },
                    new UICommand("AllCribs")
                    {
                        Id="CycleCountAllCribs",
                        Click = "ItemAllCribsClick"
                    },
                    new UICommand("Print", "print") { Click = "PrintClick" },
                    new UICommand("ClearFilter") { Click = "function (s, e) { ClearCribBinFilter(s, e); }" }
                };
            };
            AddView(view);

            // Rework-to-supplier purchasing page. It is enabled only while the licensing checks on
            // site count and bin limit both pass.
            view = new CMView("/AUTHORIZEPURCHASE/PendingReworkToSupplier" , "rework-to-supplier" , "PendingReworkToSupplier");
            view.Permissions = "Purchasing:Authorize Requirements";
            // Both licensing checks are evaluated each time the handler runs. If CheckSiteCount
            // fails, CheckBinLimit is not called because of short-circuit evaluation.
            view.EnabledHandler = (s, e) => e.Enabled = LicensingHelper.CheckSiteCount() && LicensingHelper.CheckBinLimit();
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    UICommandManager.GetCommand("Purchase"),
                    new UICommand("Add")
                    {
                        Click = "HandleAddPendingToRework"
                    },
                    new UICommand("Properties")
                    {
                        Click = "ShowEachOrderPropertiesPanel"
                    },
                    UICommandManager.GetCommand("Save"),
                    new UICommand("Delete")
                    {
                        Click = "HandleDeleteEachOrder"
                    },
                    new UICommand("ChooseAll")
                    {
                        Click = "ChooseAll"
                    },
                    new UICommand("ClearAll")
                    {
                        Click = "ClearAll"
                    },
                    new UICommand("AllBuyers")
                    {
                        Id = "AuthorizePurchaseAllBuyers"
                    },
                    new UICommand("AutoPurchase")
                    {
                        Id = "AuthorizePurchaseAutoPurchase",
                    },
                    new UICommand("AllSites")
                    {
                       Id="ReworkPurchaseAllSites"
                    },
                    new UICommand("ClearFilter")
                    {
                        Click="function (s, e) { gridView_AUTHORIZEPURCHASE.ClearFilter(); }"
                    }
                };
            };
            AddView(view);

            // Moves stock from a bin into pending rework. Okay has an empty GroupName and saves,
            // and Cancel closes the tab.
            view = new CMView("/BinRework/BinToPendingRework", "bin-to-rework", "BinToPendingRework");
            view.Permissions = "Transaction:Rework Items";
            view.ShowSiteIDDropDown = true;
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Okay") 
                    {
                        GroupName="", 
                        Click = "SaveBinToPendingRework" 
                    },
                    new UICommand("Cancel") 
                    {
                        Click = "function (s, e) { CloseTab(); }" 
                    }
                };
            };
            AddView(view);

            // Reverse of the previous view: pending rework back into a bin, with the same
            // permission and button layout.
            view = new CMView("/BinRework/PendingReworkBackToBin", "rework-to-bin", "PendingReworkBackToBin");
            view.Permissions = "Transaction:Rework Items";
            view.ShowSiteIDDropDown = true;
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Okay") 
                    {
                        GroupName="", 
                        Click = "SavePendingReworkBackToBin" 
                    },
                    new UICommand("Cancel") 
                    {
                        Click = "function (s, e) { CloseTab(); }" 
                    }
                };
            };
            AddView(view);

            // Serial item count page. It sets no Permissions, EnabledHandler or site drop-down
            // value, so the CMView defaults apply.
            view = new CMView("/SerialItemCount/SerialItemCount", "serialitemcount", "SerialItemCount");
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Okay") { Description = "Ok" },
                    UICommandManager.GetCommand("Save"),
                    new UICommand("AddItem") { Description = "Add", ToolTip = "PickListAdd_tooltip" },
                    new UICommand("RemoveItem") { ToolTip = "PickListRemove_tooltip" },
                    UICommandManager.GetCommand("ChooseAll"),
                    UICommandManager.GetCommand("ClearAll")
                };
            };
            AddView(view);

            view = new CMView("/CycleCounting/CycleCountingConfig", "cyclecountingconfig", "Cycle Counting Configuration");
            // Uses the same crib-security and site-filtering rule as the issue page to decide
            // whether the site drop-down is shown.
            view.ShowSiteIDDropDown = (!GlobalSettingsCache.CribSecurity)
                                      && (SiteFilterManager.IsSiteFilteringActive
                                                    || SiteFilterManager.IsSimpleSiteFilteringActive);
            view.Permissions = "Cycle Counting:Crib/Bin Configuration";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Save") { ObjectPermission = null }
                };
            };
            AddView(view);

            // Items-to-order page. It uses the same licensing-based enabling as the rework
            // purchasing page and adds an Approve command for pending orders.
            view = new CMView("/AUTHORIZEPURCHASE/AUTHORIZEPURCHASE", "authorize-purchase", "ItemsToOrder");
            view.Permissions = "Purchasing:Authorize Requirements";
            view.EnabledHandler = (s, e) => e.Enabled = LicensingHelper.CheckSiteCount() && LicensingHelper.CheckBinLimit();
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    UICommandManager.GetCommand("Purchase"),
                    new UICommand("Approve", "approve-pending")
                    {
                        Click = "ApprovePendingOrder"
                    },
                    new UICommand("Properties")
                    {
                        Click = "ShowEachOrderPropertiesPanel"
                    },
                    new UICommand("Add")
                    {
                        Click = "HandleAddNewObject"
                    },
                    new UICommand("Save")
                    {
                        ClientVisible = false
                    },
                    new UICommand("Delete")
                    {
                        Click = "HandleDeleteEachOrder"
                    },
                    new UICommand("ChooseAll")
                    {
                        Click = "ChooseAll"
                    }, 
                    new UICommand("ClearAll")
                    {
                        Click = "ClearAll"
                    },
                    new UICommand("AllBuyers")
                    {
                        Id = "AuthorizePurchaseAllBuyers"
                    },
                    new UICommand("AutoPurchase")
                    {
                        Id = "AuthorizePurchaseAutoPurchase",
                    },
                    new UICommand("AllSites")
                    {
                       Id="AuthorizePurchaseAllSites"
                    },
                    new UICommand("ClearFilter")
                    {
                        Click="function (s, e) { gridView_AUTHORIZEPURCHASE.ClearFilter(); }"
                    }
                };
            };
            AddView(view);

            // Review page. The object initializer already sets the Controller role and the
            // permission, and the role is assigned again further down.
            view = new CMView("/REVIEW/REVIEW", "review") { ApplicationRole = ContextHelper.ApplicationRoleType.Controller, Permissions = "Purchasing:Review Requirements" };
            view.EnabledHandler = (s, e) => e.Enabled = LicensingHelper.CheckSiteCount() && LicensingHelper.CheckBinLimit();
            view.Commands = () =>
            {
                List<UICommand> commandList = new List<UICommand>();

                // Submit is visible only when the Purchasing/AutoPurchaseReviewedItems setting is
                // on, with false passed as the fallback, and it is read each time the list is
                // built.
                commandList.Add(new UICommand("Submit"){ClientVisible = GlobalSettingsCache.Get("Purchasing", "AutoPurchaseReviewedItems", false)});
                commandList.Add(new UICommand("Properties"){Click = "ShowPropertiesPanel"});

                // Add is offered only outside the Controller role, and its client-enabled state
                // comes from a separate "Review Requirements (Add Items)" right.
                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                    commandList.Add(new UICommand("Add") { ClientEnabled = SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Purchasing:Review Requirements (Add Items)"), Click = "HandleAddNewObject" });
                commandList.Add(new UICommand("Save") { ClientVisible = false });
                commandList.Add(new UICommand("Delete") { Click = "HandleDeleteObject" });
                commandList.Add(new UICommand("FillToMax", "fill-to-max") { Click = "FillCribToMax" });
                commandList.Add(new UICommand("ChooseAll") { Click = "ChooseAll" });
                commandList.Add(new UICommand("ClearAll") { Click = "ClearAll" });
                commandList.Add(UICommandManager.GetCommand("AutoPurchase"));
                if (WxSystem.ApplicationRole != ContextHelper.ApplicationRoleType.Controller)
                    commandList.Add(new UICommand("AllSites") { Id = "ReviewAllSites" });
                commandList.Add(new UICommand("ClearFilter") { Click = "function (s, e) { gridView_REVIEW.ClearFilter(); }" });

                return commandList;
            };
            view.ApplicationRole = ContextHelper.ApplicationRoleType.Controller;
            AddView(view);

            // Return-purchased-items page. It reuses the purchasing grid layout, so its clear
            // filter targets the same client grid as the items-to-order page.
            view = new CMView("/AUTHORIZEPURCHASE/RETURNPURCHASE", "return-purchase-item", "ReturnPurchasedItems");
            view.Permissions = "Purchasing:Return Purchased Items";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Purchase")
                    {
                        // Keeps the command name "Purchase" but relabels it as Return with a
                        // matching tooltip.
                        Description = "Return",
                        ToolTip = "ReturnPurchase"
                    },
                    new UICommand("Properties")
                    {
                        Click = "ShowEachOrderPropertiesPanel"
                    },
                    new UICommand("Add") { CommandName="AddOne", Id="AddOne", Click = "HandleAddOneAction", Description = "Add" },
                    new UICommand("Save")
                    {
                        ClientVisible = false
                    },
                    new UICommand("Delete")
                    {
                        Click = "HandleDeleteEachOrder"
                    },
                    new UICommand("ChooseAll")
                    {
                        Click = "ChooseAll"
                    },
                    new UICommand("ClearAll")
                    {
                        Click = "ClearAll"
                    },
                    new UICommand("AllBuyers")
                    {
                        Id = "ReturnPurchaseAllBuyers"
                    },
                    new UICommand("AutoPurchase")
                    {
                        Id = "ReturnPurchaseAutoPurchase",
                    },
                    new UICommand("AllSites")
                    {
                       Id="ReturnPurchaseAllSites"
                    },
                    new UICommand("ClearFilter")
                    {
                        Click="function (s, e) { gridView_AUTHORIZEPURCHASE.ClearFilter(); }"
                    }
                };
            };
            AddView(view);

            // Receiving page for orders and rework returns. Either listed permission applies, and
            // the site drop-down follows the crib-security rule.
            view = new CMView("/RECEIVEITEMS/RECEIVEITEMS", "receive", "ReceiveOrdersAndRework");
            view.ShowSiteIDDropDown = (!GlobalSettingsCache.CribSecurity)
                                      && (SiteFilterManager.IsSiteFilteringActive
                                                    || SiteFilterManager.IsSimpleSiteFilteringActive);
            // Two rights from different areas are combined here because the page handles both
            // purchase receipts and returns from rework.
            view.Permissions = "Purchasing:Receive Inventory,Transaction:Return Items from Rework";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    UICommandManager.GetCommand("Receive"),
                    UICommandManager.GetCommand("MarkComplete"),
                    UICommandManager.GetCommand("Scrap"),
                    UICommandManager.GetCommand("ToInspection"),
                    new UICommand("AllCribs")
                    {
                        Id="ReceiveAllCribs",
                        Click="AllCribs"
                    },
                    new UICommand("ChooseAll")
                    {
                        Click="ChooseAll"
                    },
                    new UICommand("ClearAll")
                    {
                        Click="ClearAll"
                    },
                    new UICommand("ClearFilter")
                    {
                        Click="function (s, e) { grdReceiveItem.ClearFilter(); }"
                    }
                };
            };
            AddView(view);

            // Inspection of received items. It uses the same layout as the receiving page, with
            // fail and cancel inspection in place of mark complete and to-inspection.
            view = new CMView("/RECEIVEITEMS/INSPECTRECEIPTS", "inspect-receipts", "InspectReceipts");
            view.ShowSiteIDDropDown = (!GlobalSettingsCache.CribSecurity)
                                      && (SiteFilterManager.IsSiteFilteringActive
                                                    || SiteFilterManager.IsSimpleSiteFilteringActive);
            view.Permissions = "Purchasing:Inspect Purchased Items";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    UICommandManager.GetCommand("Receive"),
                    UICommandManager.GetCommand("Scrap"),
                    UICommandManager.GetCommand("FailInspection"),
                    UICommandManager.GetCommand("CancelInspection"),
                    new UICommand("AllCribs")
                    {
                        Id="ReceiveAllCribs",
                        Click="AllCribs"
                    },
                    new UICommand("ChooseAll")
                    {
                        Click="ChooseAll"
                    },
                    new UICommand("ClearAll")
                    {
                        Click="ClearAll"
                    },
                    new UICommand("ClearFilter")
                    {
                        Click="function (s, e) { grdReceiveItem.ClearFilter(); }"
                    }
                };
            };
            AddView(view);

            // Transfer completion page. Each command maps to a client handler of the same or a
            // similar name, and the site drop-down is shown.
            view = new CMView("/CompleteTransfers/CompleteTransfers", "complete-transfer", "CompleteTransfers");
            view.ShowSiteIDDropDown = true;
            view.Permissions = "Transfers:Transfer Items,Transfers:Complete Transfers";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Complete", "okay") { Click = "ItemComplete", ToolTip = "CompleteTransfer" },
                    new UICommand("Initiate", "initiate") { Click = "ItemInitiate", ToolTip = "InititateTransfer" },
                    new UICommand("Track", "tracking") { Click = "TrackTransfer", ToolTip = "TrackCurrentTransferLocation" },
                    new UICommand("Delete") { Click = "ItemDelete" },
                    new UICommand("ResetTransfer", "reset-transfer") { Click = "ResetTransfer" },
                    new UICommand("ChooseAll") { Click = "ChooseAll" },
                    new UICommand("ClearAll") { Click = "ClearAll" },
                    new UICommand("SerialID", "serial-id") { Click = "SerialID" },
                    new UICommand("AllCribs")
                    {
                        Id="CompleteTransferAllCribs",
                        Click = "AllCribs"
                    },
                    new UICommand("AssemblyTransfers", "kit-transfer") { Click = "AssemblyTransfers" },
                    new UICommand("ClearFilter") { Click = "ClearFilter" }
                };
            };
            AddView(view);

            // Transfer creation page. TransferNow and ScheduleTransfer start disabled, and AddNew
            // and Remove start hidden, until the client changes them.
            view = new CMView("/TransferItems/TransferItems", "transfer-items", "TransferItems");
            view.ShowSiteIDDropDown = true;
            view.Permissions = "Transfers:Transfer Items,Transfers:Create Transfers";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("TransferNow", "transfer-now") { Click = "OnTransferNow" , ClientEnabled=false},
                    new UICommand("ScheduleTransfer", "schedule-transfer") { Click = "OnScheduleTransfer", ClientEnabled = false },
                    new UICommand("AddNew", "add") { Click = "OnAddNew", ClientVisible = false },
                    new UICommand("Remove", "delete") { Click = "OnRemove", ClientVisible = false }
                };
            };
            AddView(view);

            // Kit properties page. It has no Commands assignment, so its toolbar comes from
            // CMView's default.
            AddView(new CMView("/Kit/Properties", "kit", "Kit"));

            // Kit assembly. Both commands start disabled on the client until the page enables
            // them.
            view = new CMView("/Kit/AssembleKit", "kit", "AssembleKit");
            view.Commands = () =>
            {
                return new List<UICommand>() 
                {
                    new UICommand("Assemble", "kit") {Click = "OnAssembleKit", ClientEnabled = false},
                    new UICommand("ComputeTransfers", "kit-transfer") {Click = "OnComputeTransfers", ClientEnabled = false}
                };
            };
            AddView(view);

            // Kit disassembly. It mirrors assembly but calls the disassemble-specific handler for
            // computing transfers.
            view = new CMView("/Kit/DisassembleKit", "kit", "DisassembleKit");
            view.Commands = () =>
            {
                return new List<UICommand>() 
                {
                    new UICommand("Disassemble", "kit") {Click = "OnDisassembleKit", ClientEnabled = false},
                    new UICommand("ComputeTransfers", "kit-transfer") {Click = "OnComputeDisassembleTransfers", ClientEnabled = false}
                };
            };
            AddView(view);

            // Kit inspection page. All commands except Save are enabled only for a KitBOM target
            // that has a kit serial id.
            view = new CMView("/Kit/InspectKit", "kit", "InspectKit");
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Save", "save") { Click = "InspectKitSave" },
                    new UICommand("MarkComplete", "okay") { Click = "InspectKitMarkComplete", EnabledHandler = (s, e) => 
                    {
                        // A target of another type, or a KitBOM whose KitSerialId is null or
                        // empty, disables MarkComplete. The same test is repeated for Transfers
                        // and Delete.
                        ValviVik.CribMaster.BOL.Managers.KitManager.KitBOM target = e.Target as ValviVik.CribMaster.BOL.Managers.KitManager.KitBOM;
                        e.Enabled = target != null && !string.IsNullOrEmpty(target.KitSerialId);
                    }},
                    new UICommand("Transfers", "transfers") { Click = "InspectKitTransfers", EnabledHandler = (s,e) => 
                    {
                        ValviVik.CribMaster.BOL.Managers.KitManager.KitBOM target = e.Target as ValviVik.CribMaster.BOL.Managers.KitManager.KitBOM;
                        e.Enabled = target != null && !string.IsNullOrEmpty(target.KitSerialId);
                    } },
                    new UICommand("Delete", "delete") { Click = "InspectKitDeleteTransfers", EnabledHandler = (s,e) => 
                    {
                        ValviVik.CribMaster.BOL.Managers.KitManager.KitBOM target = e.Target as ValviVik.CribMaster.BOL.Managers.KitManager.KitBOM;
                        e.Enabled = target != null && !string.IsNullOrEmpty(target.KitSerialId);
                    }}
                };
            };
            AddView(view);

            // Satellite bin restocking page. The permission string here is written "Stock
            // Satelite".
            view = new CMView("/StockSatelliteBins/StockSatelliteBins", "stock-satellite-bins", "StockSatelliteBins");
            view.ShowSiteIDDropDown = true;
            view.Permissions = "Transfers:Stock Satelite";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Process") { Click = "Process" },
                    new UICommand("ChooseAll") { Click = "ChooseAll" },
                    new UICommand("Clear", "clear-all") { Click = "ClearAll" },
                    new UICommand("ClearFilter") { Click = "function (s, e) { grdStockSatelliteBins.ClearFilter(); }" }
                };
            };
            AddView(view);

            /**************************************************************/
            // End Transactions Section
            /**************************************************************/

            /**************************************************************/
            // Start Reports Section
            /**************************************************************/

            AddView(new ReportView("/REPORTS/BINREPORT/BINREPORT", "report", "Bin") { ApplicationRole = ContextHelper.ApplicationRoleType.Controller, Permissions = "Reports:Bin Master", ToolTip = "BinReport_tooltip" });

            // Bin labels report. Its toolbar is the shared report toolbar plus an all-cribs
            // toggle, without scheduling.
            view = new ReportView("/REPORTS/BinLabelReport/BinLabelReport", "report", "BinLabels");
            view.Permissions = "Reports:Bin Labels";
            view.ToolTip = "BinLabelsReport_tooltip";
            view.Commands = () =>
            {
                List<UICommand> list = new List<UICommand>();
                // Reads through Global rather than this instance, so when the delegate runs it
                // takes the "_Report" commands from the instance stored in the session.
                list.AddRange(Global.GetCommands("_Report"));
                list.Add(new UICommand("AllCribs") 
                {
                    Id ="ReportBinAllCribs",
                    Click = "ReportsAllCribsClick"
                });
                // List.Remove uses equality, so ScheduleReport is dropped only if the object
                // returned here equals the one held in the copied "_Report" list. Otherwise the
                // list is returned unchanged.
                list.Remove(UICommandManager.GetCommand("ScheduleReport"));
                return list;
            };
            AddView(view);

            AddView(new ReportView("/REPORTS/KitReport/KitReport", "report", "Kit") { Permissions = "Reports:Kits", ToolTip = "KitReport_tooltip" });
            // ShowScheduleButton is turned off on the ReportView itself here, instead of removing
            // the command from a list as the bin labels report does.
            AddView(new ReportView("/REPORTS/SerialLabelReport/SerialLabelReport", "report", "SerialLabelReports") { ShowScheduleButton = false, Permissions = "Reports:Serialized Items", ToolTip = "SerialLabelReport_tooltip"});
            AddView(new ReportView("/REPORTS/CheckoutReport/CheckoutReport", "report", "CheckedOut") { ApplicationRole = ContextHelper.ApplicationRoleType.Controller, Permissions = "Reports:Items Checked Out", ToolTip = "CheckedOutReport_tooltip" });
            AddView(new ReportView("/REPORTS/CycleCountReport/CycleCountReport", "report", "CycleCounting") { Permissions = "Cycle Counting:Schedule Bins,Cycle Counting:Count Bins", ToolTip = "CycleCountingReport_tooltip" });
            AddView(new ReportView("/REPORTS/RedFlagReport/RedFlagReport", "report", "RedFlag") { Permissions = "Reports:Red Flag", ToolTip = "RedFlagReport_tooltip" });
            AddView(new ReportView("/REPORTS/EMPLOYEEREPORT/EMPLOYEEREPORT", "report", "Employee") { ApplicationRole = ContextHelper.ApplicationRoleType.Controller, Permissions = "Reports:Employee Master", ToolTip = "EmployeeReport_tooltip" });
            AddView(new ReportView("/REPORTS/InventryReport/InventryReport", "report", "Inventory") { Permissions = "Reports:Inventory Master", ToolTip = "InventoryReport_tooltip" });
            AddView(new ReportView("/REPORTS/PendingOrderReport/PendingOrderReport", "report", "PendingOrders") { Permissions = "Purchasing:Print Purchase Orders", ToolTip = "PendingOrdersReport_tooltip" });
            AddView(new ReportView("/REPORTS/PODetailReport/PODetailReport", "report", "PODetail") { Permissions = "Purchasing:Print Purchase Orders", ToolTip = "PODetailReport_tooltip"});
            AddView(new ReportView("/REPORTS/SupplierReport/SupplierReport", "report", "Supplier") { Permissions = "Reports:Supplier Master", ToolTip = "SupplierReport_tooltip" });
            AddView(new ReportView("/REPORTS/TRANSACTION/TRANSACTION", "report", "Transaction") { ApplicationRole = ContextHelper.ApplicationRoleType.Controller, Permissions = "Reports:Transactions", ToolTip = "TransactionReport_tooltip" });
            AddView(new ReportView("/REPORTS/TransferReport/TransferReport", "report", "TransferReports") { Permissions = "Transfers:Print Transfers", ToolTip = "TransferReport_tooltip" });
            AddView(new ReportView("/REPORTS/ReceiptReport/ReceiptReport", "report", "ReceiptReports") { Permissions = "Reports:Receiving", ToolTip = "ReceiptReport_tooltip" });

            // User-defined table reports, numbered 1 to 6 in names but read from positions 0 to 5
            // of UserTableInfoList.GlobalList.
            for (int i = 1; i <= 6; i++)
            {
                UserTableInfo userTableClone = UserTableInfoList.GlobalList[i - 1];

                // Only tables flagged IsMenuItem at construction time get a report view. A table
                // flagged later is not added until a new ViewManager instance is built.
                if (userTableClone.IsMenuItem)
                {
                    // For example, i = 3 gives path "/Reports/CostCenterReport/User3Report",
                    // permission "Reports:User3" and tooltip "User3Report_tooltip", titled with
                    // that table's Name.
                    AddView(new ReportView(string.Format("/Reports/CostCenterReport/User{0}Report", i),
                        "report", userTableClone.Name) { Permissions = string.Format("Reports:User{0}", i), ToolTip = string.Format("User{0}Report_tooltip", i) });
                }
            }

            // Report designer entry points, all requiring the Report Management right with the
            // site drop-down hidden.
            view = new CMView("/Reports/ReportDesigner/NewReport", "add-report", "Add");
            view.Permissions = "Database Utilities:Report Management";
            view.ShowSiteIDDropDown = false;
            view.ToolTip = "AddReport_tooltip";
            AddView(view);

            view = new CMView("/Reports/ReportDesigner/EditReportGrid", "edit-report", "Edit");
            view.Permissions = "Database Utilities:Report Management";
            view.ShowSiteIDDropDown = false;
            view.ToolTip = "EditReport_tooltip";
            view.Commands = () =>
            {
                return new List<UICommand> 
                { 
                    UICommandManager.GetCommand("EditReport")
                };
            };
            AddView(view);

            // Exit-designer route. It carries only the permission, with no icon, title or
            // commands.
            view = new CMView("/Reports/ReportDesigner/ExitDesigner");
            view.Permissions = "Database Utilities:Report Management";
            AddView(view);

            view = new CMView("/Reports/POReports/POReports", "report", "PurchaseOrders");
            view.Permissions = "Purchasing:Print Purchase Orders";
            view.ShowSiteIDDropDown = false;
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Preview") { ToolTip = "PreviewReport_tooltip" },
                    new UICommand("Properties") { Click = "GetPOProperties" },
                    UICommandManager.GetCommand("ClearSelections")
                };
            };
            AddView(view);

            // Scheduled reports grid. It copies the "_ReportSchedule" toolbar into a fresh list
            // each time.
            view = new CMView("/Reports/ReportSchedule/ReportScheduleGridProperties", "schedule-report", "ScheduledReports");
            view.Permissions = "Reports:View Scheduled Reports";
            view.ShowSiteIDDropDown = false;
            view.Commands = () =>
            {
                var commands = new List<UICommand>();
                commands.AddRange(GetCommands("_ReportSchedule"));
                return commands;
            };
            AddView(view);

            // Schedule editor. It uses the same toolbar source as the scheduled-reports grid but
            // needs the separate Schedule Reports right.
            view = new CMView("/Reports/ReportSchedule/ScheduleReport");
            view.Permissions = "Reports:Schedule Reports";
            view.ShowSiteIDDropDown = false;
            view.Commands = () =>
            {
                var commands = new List<UICommand>();
                commands.AddRange(GetCommands("_ReportSchedule"));
                return commands;
            };
            AddView(view);

            AddView(new CMView("/Reports/Report/StiDesigner") 
            {
                Permissions = "Database Utilities:Report Management",
                ShowSiteIDDropDown = false
            });

            // Drill-down dashboards. Each is a DashboardView with a route path, the "drilldown"
            // icon and a title, all gated by Dashboards:View.
            AddView(new DashboardView("/Reports/Deadstock/Properties", "drilldown", "Deadstock")
            {
                Permissions = "Dashboards:View"
            });
            AddView(new DashboardView("/Reports/EmployeeUsage/Properties", "drilldown", "EmployeeUsage")
            {
                Permissions = "Dashboards:View"
            });
            AddView(new DashboardView("/Reports/InventoryValue/Properties", "drilldown", "InventoryValue")
            {
                Permissions = "Dashboards:View"
            });
            AddView(new DashboardView("/Reports/ItemAndClassUsage/Properties", "drilldown", "ItemAndGroupUsage")
            {
                Permissions = "Dashboards:View"
            });
            AddView(new DashboardView("/Reports/Lowstock/Properties", "drilldown", "Lowstock")
            {
                Permissions = "Dashboards:View"
            });
            AddView(new DashboardView("/Reports/Overstock/Properties", "drilldown", "Overstock")
            {
                Permissions = "Dashboards:View"
            });
            AddView(new DashboardView("/Reports/SiteUsage/Properties", "drilldown", "SiteUsage")
            {
                Permissions = "Dashboards:View"
            });
            AddView(new DashboardView("/Reports/StockUsage/Properties", "drilldown", "StockUsage")
            {
                Permissions = "Dashboards:View"
            });
            AddView(new CMView("/Reports/SystemHealth/SystemHealth", "drilldown", "SystemHealth")
            {
                Permissions = "Dashboards:View",
                ShowSiteIDDropDown = false
            });
            AddView(new CMView("/Reports/XDashboard/XDashboard", "dashboard", "DrilldownVisuals")
            {
                Permissions = "Dashboards:View",
                ShowSiteIDDropDown = false
            });
            // The title key is chosen once, at construction, from whether the current user has
            // Dashboards:Edit. It stays as chosen for the life of this instance, even if that
            // user's rights change.
            AddView(new CMView("/XYDashboardDesigner/XYDashboardDesigner", "dashboard",
                ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentUserHasAccessTo("Dashboards:Edit") ? "MyDashboards_Edit" : "MyDashboards")
            {
                Permissions = "Dashboards:View",
                ShowSiteIDDropDown = false
            });
            AddView(new CMView("/XYDashboardViewer/XYDashboardViewer", "dashboard", "DashboardViewer")
            {
                Permissions = "Dashboards:View",
                ShowSiteIDDropDown = false
            });
            AddView(new CMView("/CribAnalysis/Analysis", "information", "Crib Analysis")
            {
                Permissions = "Dashboards:View",
                ShowSiteIDDropDown = false
            });
            /**************************************************************/
            // End Reports Section
            /**************************************************************/

            /**************************************************************/
            // Start Database Utilities Section
            /**************************************************************/

            view = new CMView("/DataManager/Job/Jobs", "data-manager", "DataManager");
            // Data Manager jobs grid. Its commands pass the client grid name 'gridView_JOB' into
            // the shared inline-grid handlers.
            view.Permissions = "Misc:Data Manager (CMWeb)";
            view.Commands = () =>
            {
                return new List<UICommand>() 
                {
                    new UICommand("Manage"){Click = "HandleProperties"},
                    new UICommand("Add"){Click = "function (s,e) { HandleInlineGridAddRow(s,e,'gridView_JOB'); }"},
                    new UICommand("Edit"){Click = "function (s,e) {  HandleInlineGridEditRow(s,e,'gridView_JOB'); }"},
                    new UICommand("Delete"){Click = "function (s,e) { HandleGridPropertiesDeleteRow(s,e,'gridView_JOB'); }"},
                    new UICommand("ClearFilter"){Click = "function (s,e) { HandleJobClearFilter(s,e,'gridView_JOB'); }"},
                };
            };
            AddView(view);

            // Job properties page. Most commands start hidden and are shown by the client, and
            // per-table import commands are appended at the end.
            view = new CMView("/DataManager/Job/Properties", "data-manager", "Job");
            view.Commands = () =>
            {
                List<UICommand> commandList = new List<UICommand>();
                commandList.Add(new UICommand("Manage"){ClientVisible = false, Click = "HandleGetMachine"});
                commandList.Add(UICommandManager.GetCommand("AddMachine"));
                commandList.Add(UICommandManager.GetCommand("EditMachine"));
                commandList.Add(UICommandManager.GetCommand("DeleteMachine"));
                commandList.Add(new UICommand("Add"){ClientVisible = false, Click = "HandleAddRow"});
                commandList.Add(new UICommand("Edit"){ClientVisible = false, Click = "HandleEditRow"});
                commandList.Add(new UICommand("Delete"){ClientVisible = false, Click = "HandleDeleteRow"});
                commandList.Add(new UICommand("ClearFilter"){ClientVisible = false, Click = "function (s,e) { HandleJobClearFilter(s,e,'jobPropertyGrids'); }"});
                commandList.Add(UICommandManager.GetCommand("FindReplaceDataMgr"));
                commandList.Add(new UICommand("HideImported", "import-hide"){ClientVisible = false, Click = "ShowOrHideImportedRecs"});
                commandList.Add(UICommandManager.GetCommand("ImportAll"));
                commandList.Add(UICommandManager.GetCommand("CheckRules"));
                commandList.Add(new UICommand("ImportEmployee", "import-employee"){ClientVisible = false, Click = "function (s, e) { LoadingPanel.Show(); cplLoading.PerformCallback( { SingleImport: \"Employee\", pageId: pageId}); }"});
                commandList.Add(new UICommand("ImportStation", "import-bin"){ClientVisible = false, Click = "function (s, e) { LoadingPanel.Show(); cplLoading.PerformCallback( { SingleImport: \"Station\", pageId: pageId}); }"});
                // Adds one hidden import command per user table that is a table entry and not the
                // employee table. A null entry in GlobalList is skipped.
                for(int i = 1; i <= 6; i++)
                {
                    UserTableInfo userTableClone = UserTableInfoList.GlobalList[i - 1];
                    if (userTableClone != null)
                    {
                        // For example, i = 2 gives name "ImportUser2", icon "import-cost-center-2"
                        // and a callback with SingleImport "User2". The label is the localized
                        // word "Import" followed by the table's MenuOrNameText.
                        if (userTableClone.IsTableEntry && !userTableClone.IsEmployeeTable) commandList.Add(new UICommand(string.Format("ImportUser{0}", i), string.Format("import-cost-center-{0}", i)) { ClientVisible = false, Click = "function (s, e) { LoadingPanel.Show(); cplLoading.PerformCallback( { SingleImport: \"User" + i + "\", pageId: pageId}); }", Description = string.Format("{0} {1}", MultiLanguageHelper.Localize("Import"), userTableClone.MenuOrNameText), ToolTip = string.Format("{0} {1}", MultiLanguageHelper.Localize("Import"), userTableClone.MenuOrNameText) });
                    }
                }
                return commandList;
            };
            AddView(view);

            // Machine configuration page. ReturnToJob simply closes the tab to go back to the job.
            view = new CMView("/DataManager/MachineConfig/Properties", "data-manager", "Machine");
            view.Commands = () =>
            {
                return new List<UICommand>() 
                {
                    new UICommand("Process") { Click = "HandleMachineProcess"},
                    new UICommand("Add") { Click = "HandleMachineAdd" },
                    new UICommand("Edit") { Click = "HandleMachineEdit" },
                    new UICommand("Delete") { Click = "HandleMachineItemDelete" },
                    new UICommand("ClearFilter") { Click = "function (s, e) { HandleJobClearFilter(s,e,'gvMachineItemList'); }" },
                    new UICommand("ReturnToJob", "back") { Click = "function (s, e) { CloseTab(); }" }
                };
            };
            AddView(view);

            // Item repository page. The handler sets Enabled to true without calling
            // CheckStateAndPermissions, and the commands carry no ObjectPermission.
            view = new CMView("/ItemAnalyzer/Item/GridProperties", "item-analyzer", "ItemRepository");
            // Replaces the view's enabling logic with a constant true.
            view.EnabledHandler = (s, e) => e.Enabled = true;
            view.Permissions = "Solution Generator:Manage Item Repository";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Properties") { Click = "function(s,e){ ShowPropertiesPanel(gridView_SalesItem, e); }", ObjectPermission = null },
                    new UICommand("Add") { Click ="HandleSalesGridPropertiesAddNew", ObjectPermission = null },
                    new UICommand("Save"){Click="HandleSaveSalesItemCallback", ObjectPermission = null},
                    new UICommand("Delete"){ Click = "DeleteSalesItem", ObjectPermission = null },
                    new UICommand("ClearFilter"){Click="function(s,e){ gridView_SalesItem.ClearFilter();}"},
                    new UICommand("SyncRepository"){Click="ShowRepositoryControl", Icon = "sync-repository"},
                    new UICommand("UploadItems"){Click = "ShowUploadItemsPopup", Icon = "Upload"}
                };
            };
            AddView(view);

            view = new CMView("/ItemAnalyzer/Opportunity/Opportunities", "item-analyzer", "SolutionGenerator");
            // Opportunities page, with the same constant-true enabling. The ItemRepository link is
            // visible only when the current user has the repository right, checked each time the
            // list is built.
            view.EnabledHandler = (s, e) => e.Enabled = true;
            view.Permissions = "Solution Generator:Manage Opportunities";
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Manage"){Click = "HandleGetOpportunity"},
                    new UICommand("Add"){Click = "function(s,e){gridView_OPPORTUNITY.AddNewRow();}", ObjectPermission = null},
                    new UICommand("Edit"){Click = "function(s,e){gridView_OPPORTUNITY.StartEditRow(gridView_OPPORTUNITY.GetFocusedRowIndex());}", ObjectPermission = null},
                    new UICommand("Delete"){Click = "HandleDeleteOpportunityCallback", ObjectPermission = null},
                    new UICommand("ClearFilter"){Click="HandleGridClearFilter"},
                    new UICommand("ItemRepository", "repository")
                    {
                        Click = "function (s, e) { OpenPage('Item', '/Item/GridProperties'); }",
                        ClientVisible = ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentUserHasAccessTo("Solution Generator:Manage Item Repository")
                    }
                };
            };
            AddView(view);

            // Opportunity items page. It returns an empty list, so the page shows no toolbar
            // commands.
            view = new CMView("/ItemAnalyzer/Opportunity/Properties", "item-analyzer", "OpportunityItems");
            view.Permissions = "Solution Generator:Manage Opportunities";
            view.Commands = () =>
            {
                List<UICommand> commandList = new List<UICommand>();
                return commandList;
            };
            AddView(view);

            // Options page. Save calls the configuration update handler with no object permission
            // attached.
            view = new CMView("/Config/Properties", "configuration", "Configuration");
            view.Permissions = "Misc:Options";
            view.Commands = () =>
            {
                return new List<UICommand>() 
                {
                    new UICommand("Save") { Click = "ConfigUpdateValues", ObjectPermission = null }
                };
            };
            AddView(view);

            // Import page for the Controller role. Upload triggers the client upload control's
            // Upload.
            view = new CMView("/Import/Imports", "import", "Imports");
            view.ApplicationRole = ContextHelper.ApplicationRoleType.Controller;
            view.ShowSiteIDDropDown = true;
            view.Permissions = "Database Utilities:Import";
            view.Commands = () =>
            {
                return new List<UICommand>() 
                {
                    new UICommand("Upload") { Click = "function(s,e) {  ucDataFile.Upload();}" }
                };
            };
            AddView(view);

            // User preferences page. It sets no Permissions, and its only command saves
            // preferences.
            view = new CMView("/Preferences/Preferences", "configuration", "Preferences");
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Save") { Click = "SavePreferences" }
                };
            };
            AddView(view);

            /**************************************************************/
            // End Database Utilities Section
            /**************************************************************/

            view = new CMView("/Inventory/CreateSerialID");
            // Serial ID creation page. Its tooltips are localized when the list is built, while
            // most other ToolTip values in this constructor are passed as plain strings.
            view.ShowSiteIDDropDown = false;
            view.Commands = () =>
            {
                // Three commands reuse the generic Add, AddItem and RemoveItem names. Id and
                // Description make them Create, Add and Remove for this page.
                return new List<UICommand> 
                {
                    new UICommand("Add"){Id="Create", Click="CreateSerialIDClick", Description="Create", ToolTip = MultiLanguageHelper.Localize("CreateSerialIDs_Tooltip")},
                    new UICommand("AddItem"){Click="AddToSerialIDListClick", Description="Add", ToolTip = MultiLanguageHelper.Localize("AddToSerialIDsList_Tooltip")},
                    new UICommand("RemoveItem"){Id="Remove", Click="RemoveFromSerialIDListClick", Description="Remove", ToolTip = MultiLanguageHelper.Localize("RemoveSelectedSerialIDsFromList_Tooltip")}
                };
            };
            AddView(view);


            /****************          BASIC            ***********************/

            view = new CMView("BasicGrid");
            // Generic inline-edit grid toolbar: add, edit and delete rows in place, plus clear
            // filter.
            view.Commands = () =>
            {
                return new List<UICommand>()
                {
                    new UICommand("Add") { Click = "HandleInlineGridAddRow" },
                    new UICommand("Edit") { Click = "HandleInlineGridEditRow" },
                    new UICommand("Delete") { Click = "HandleGridPropertiesDeleteRow" },
                    new UICommand("ClearFilter") { Click = "HandleGridClearFilter" }
                };
            };
            AddView(view);

            // Tabs are defined only when the instance is built under the Controller role. In other
            // roles PropertiesTabs stays empty.
            if (WxSystem.ApplicationRole == ContextHelper.ApplicationRoleType.Controller)
            {
                // Dictionary.Add throws on a repeated type, so each type appears once. The array
                // order is the tab order.
                PropertiesTabs.Add(typeof(EMPLOYEE), new string[]
                {
                    "tabNameAndId",
                    "tabCostCenters",
                    "tabHistory",
                    "tabAccess",
                    "tabTransactions",
                    "tabCraftCodes",
                    "tabCribAccess",
                    "tabSiteAccess"
                });
                PropertiesTabs.Add(typeof(STATION), new string[]
                {
                    "tabBinInfo",
                    "tabBinOrder",
                    "tabTransactions"
                });
                // Keyed by the IUserTableData interface, so a caller looking up a concrete
                // user-table type must look up this interface type to find these tabs.
                PropertiesTabs.Add(typeof(IUserTableData), new string[]
                {
                    "tabInformation",
                    "tabHistory",
                    "tabTransactions"
                });
                PropertiesTabs.Add(typeof(PO), new string[]
                {
                    "tabPurchaseOrder",
                    "tabPOItems"
                });
            }
        }

        /// <summary>
        /// Stores the view under its lowercased Name. A second view with the same lowercased name
        /// throws ArgumentException from Dictionary.Add, which stops construction.
        /// </summary>
        public void AddView(CMView view)
        {
            // Lookups in GetView turn '/' into '_' before lowercasing, so a view is found by route
            // only if its Name already uses underscores in that form.
            Views.Add(view.Name.ToLowerInvariant(), view);
        }

        /// <summary>
        /// Returns the view's command list, or null when no view has that name, so callers that
        /// pass the result straight to AddRange must use a registered name.
        /// </summary>
        public IList<UICommand> GetCommands(string viewName)
        {
            IList<UICommand> commands = null;
            CMView view;

            // Lowercases the name but, unlike GetView, does not replace slashes. "GridProperties"
            // works, while "/x/y" would miss a view stored as "_x_y".
            Views.TryGetValue(viewName.ToLowerInvariant(), out view);

            if (view != null)
                commands = view.GetCommands();

            return commands;
        }

        /// <summary>
        /// Converts a path-style name into a registry key. For example, "/SUPPLIER/GRIDPROPERTIES"
        /// becomes "_supplier_gridproperties". The result is null when absent.
        /// </summary>
        public CMView GetView(string name)
        {
            CMView view;

            Views.TryGetValue(name.Replace('/', '_').ToLowerInvariant(), out view);
            return view;
        }

        /// <summary>
        /// Builds the localized page title for a route: the view's own Title when there is one,
        /// otherwise "Controller_action" passed to the localizer.
        /// </summary>
        public string GetTitle(System.Web.Routing.RouteData routeData)
        {
            // Fallback key, for example "Supplier_Index". The route must contain both controller
            // and action values, or ToString throws.
            string title = string.Format("{0}_{1}", routeData.Values["Controller"].ToString(), routeData.Values["action"].ToString());
            CMView view = GetView(routeData);

            if (view != null && !string.IsNullOrEmpty(view.Title))
            {
                title = view.Title;

                // An exact, case-sensitive match on "Delete" switches to naming the entity being
                // deleted, taken from the controller's grid or properties view.
                if (view.Title == "Delete")
                {
                    // For controller "Supplier" this tries "_Supplier_GRIDPROPERTIES", which
                    // GetView turns into "_supplier_gridproperties", and then the PROPERTIES form.
                    // If neither exists the plain localized "Delete" title is used.
                    view = Global.GetView(string.Format("_{0}_{1}", routeData.Values["Controller"].ToString(), "GRIDPROPERTIES"));

                    if(view == null)
                        view = Global.GetView(string.Format("_{0}_{1}", routeData.Values["Controller"].ToString(), "PROPERTIES"));

                    if (view != null)
                        return string.Format("{0} {1}", MultiLanguageHelper.Localize("Delete"), MultiLanguageHelper.Localize(view.Title));
                }
            }

            // Both the fallback key and a view Title pass through the localizer, so Title values
            // are treated as localization keys here.
            title = MultiLanguageHelper.Localize(title);
            return title;
        }

        /// <summary>
        /// Resolves a route to a view with progressively looser keys: area/controller/action, then
        /// controller only when it equals the action, then controller/action without the area, and
        /// finally the bare action name.
        /// </summary>
        public CMView GetView(System.Web.Routing.RouteData routeData)
        {
            // A missing area token becomes an empty string, which selects the two-part key below.
            string area = routeData.DataTokens["area"] == null ? string.Empty : routeData.DataTokens["area"].ToString();
            string controller = routeData.Values["controller"].ToString();
            string action = routeData.Values["action"].ToString();
            CMView view;

            // For example, controller "Employee" and action "Properties" give
            // "_Employee_Properties", stored as "_employee_properties".
            string viewName = string.Format("_{0}_{1}", controller, action);

            // With an area, for example "Reports", controller "BinReport" and action "BinReport",
            // the key becomes "_Reports_BinReport_BinReport".
            if (!string.IsNullOrEmpty(area))
                viewName = string.Format("_{0}_{1}_{2}", area, controller, action);

            view = Global.GetView(viewName);

            // Used when controller and action match ignoring case, for example "Preferences" and
            // "Preferences" give "Preferences_", looked up as "preferences_".
            if (view == null && controller.Equals(action, StringComparison.CurrentCultureIgnoreCase))
                view = Global.GetView(string.Format("{0}_", controller));

            // Drops the area. When no area was present this repeats the first lookup.
            if (view == null)
                view = Global.GetView(string.Format("_{0}_{1}", controller, action));

            // Last resort by action alone. For example, a route with action "Delete" resolves to
            // the generic "delete" view registered at the top of the constructor.
            if (view == null)
                view = Global.GetView(string.Format("{0}", action));

            return view;
        }

        /// <summary>
        /// Convenience overload with no target, so handlers that inspect e.Target see null.
        /// </summary>
        public bool IsEnabled(string viewName, object sender)
        {
            return IsEnabled(viewName, sender, null);
        }

        /// <summary>
        /// Returns false for an unknown view. Otherwise it defers to the view's own IsEnabled with
        /// the given sender and target.
        /// </summary>
        public bool IsEnabled(string viewName, object sender, object target)
        {
            CMView view = null;
            bool isEnabled = false;

            // The name is used exactly as given, without lowercasing, so callers must pass the
            // stored lowercase key. "IssueItems" would miss and return false.
            if (Views.TryGetValue(viewName, out view))
            {
                isEnabled = view.IsEnabled(sender, target);
            }

            return isEnabled;
        }
    }
}
