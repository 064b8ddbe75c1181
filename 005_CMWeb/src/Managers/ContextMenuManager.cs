/*
 * Builds row and column context menus for data grids, plus the small admin menu tree. A
 * type-to-builder table lets a grid row menu be filled by running the entity's builder into a
 * throwaway ASPxMenu. Its items are then copied two levels deep into grid context menu items, and
 * the built items are stored in session for later callbacks. EnableRowContextMenuItems wires the
 * grid settings so that fill runs, and the AddMenuItem helpers are what builders use to append
 * items with enabled and permission checks. ItemAnalyzerMenuManager is one shared instance that
 * builds its three menu collections on first request and keeps them until Reset.
 */
using DevExpress.Web;
using System;
using System.Collections.Generic;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.Data;

using Csla.Core.FieldManager;
using PrireZa.Web.Base.Managers;
using PrireZa.Web.Base.UI.Controllers;
using DevExpress.Web.Mvc;
using PrireZa.Web.Base.UI;
using PrireZa.Web.Base.Security;
using PrireZa.Web.Base;
using ValviVik.CribMaster.Localization;
using ValviVik.CribMaster.BOL.Managers;
using Csla;
using Csla.Data;
using ValviVik.CribMaster.BOL.Managers.Receiving;


namespace CMWeb.Managers
{
    public class ContextMenuManager : BaseController
    {
        /// <summary>
        /// Session key prefix; the full key is this prefix followed by the grid's ModelType
        /// attribute, so each model type has its own cached row menu.
        /// </summary>
        public const string CONTEXTMENUSESSION = "ContextMenu_";

        /// <summary>
        /// Signature every builder in the table must match: it receives the menu and appends items
        /// to it.
        /// </summary>
        public delegate void MenuItemAdder(ASPxMenu menu);

        /// <summary>
        /// Builder per entity type. Several types share one builder, e.g. PODETAIL and
        /// ReceiveOneItem, and many use the generic CommonMenuItems builder closed over their own
        /// type. A type with no entry here and no registered ancestor gets no row items.
        /// </summary>
        static Dictionary<Type, MenuItemAdder> ItemAdders = new Dictionary<Type, MenuItemAdder>()
        {
{typeof(ACCESSCODE)                ,CommonMenuItems.AddMenuItems<ACCESSCODE>},
{typeof(ActionCode)                ,CommonMenuItems.AddMenuItems<ActionCode>},
{typeof(BuyerGroup)                ,CommonMenuItems.AddMenuItems<BuyerGroup>},
{typeof(CHECKOUT)                  ,ContextMenu.CheckOutMenuItems.AddMenuItems},
{typeof(CraftCode)                 ,CommonMenuItems.AddMenuItems<CraftCode>},
{typeof(Crib)                      ,ContextMenu.CribMenuItems.AddMenuItems},
{typeof(EMPLOYEE)                  ,ContextMenu.EmployeeMenuItems.AddMenuItems},
{typeof(EachOrderData)             ,ContextMenu.EachOrderDataMenuItems.AddMenuItems},
{typeof(INVENTRY)                  ,ContextMenu.InventoryMenuItems.AddMenuItems},
{typeof(ITEMCLASS)                 ,CommonMenuItems.AddMenuItems<ITEMCLASS>},
{typeof(ItemStatus)                ,CommonMenuItems.AddMenuItems<ItemStatus>},
{typeof(ItemSerial)                ,ContextMenu.SerialInformationMenuItems.AddMenuItems},
{typeof(LotNumber)                 ,ContextMenu.LotNumberMenuItems.AddMenuItems},
{typeof(PODETAIL)                  ,ContextMenu.PODetailMenuItems.AddMenuItems},
{typeof(PO)                        ,ContextMenu.POMenuItems.AddMenuItems},
{typeof(PODetailReasonCode)        ,CommonMenuItems.AddMenuItems<PODetailReasonCode>},
{typeof(ReceiveOneItem)            ,ContextMenu.PODetailMenuItems.AddMenuItems},
{typeof(ReasonCode)                ,CommonMenuItems.AddMenuItems<ReasonCode>},
{typeof(Reservation)               ,ContextMenu.ReservationMenuItems.AddMenuItems},
{typeof(RFID)                      ,CommonMenuItems.AddMenuItems<RFID>},
{typeof(SiteProfile)               ,CommonMenuItems.AddMenuItems<SiteProfile>},
{typeof(STATION)                   ,ContextMenu.CribBinMenuItems.AddMenuItems},
{typeof(StatusReasonCode)          ,CommonMenuItems.AddMenuItems<StatusReasonCode>},
{typeof(Task)                      ,CommonMenuItems.AddMenuItems<Task>},
{typeof(TRANS)                     ,TRANSMenuItems.AddMenuItems},
{typeof(TransReason)               ,CommonMenuItems.AddMenuItems<TransReason>},
{typeof(User1)                     ,CommonMenuItems.AddMenuItems<User1>},
{typeof(User2)                     ,CommonMenuItems.AddMenuItems<User2>},
{typeof(User3)                     ,CommonMenuItems.AddMenuItems<User3>},
{typeof(User4)                     ,CommonMenuItems.AddMenuItems<User4>},
{typeof(User5)                     ,CommonMenuItems.AddMenuItems<User5>},
{typeof(User6)                     ,CommonMenuItems.AddMenuItems<User6>},
{typeof(VENDOR)                    ,CommonMenuItems.AddMenuItems<VENDOR>},
{typeof(WODef)                     ,CommonMenuItems.AddMenuItems<WODef>},
{typeof(WODefSchedule)             ,CommonMenuItems.AddMenuItems<WODefSchedule>},

        };

        /// <summary>
        /// Returns the menu's DataSource after casting it to the DevExpress data-control base,
        /// typed only as object.
        /// </summary>
        public static object GetTarget(ASPxMenu menu)
        {
            return ((ASPxDataWebControlBase)menu).DataSource;
        }

        public static void AddMenuItems(Type entityType, ASPxMenu menu)
        {
            // Walks up the base-type chain from the given type; the first registered type found
            // wins, so an exact entry takes precedence over one for an ancestor. If nothing
            // matches before object, no builder runs and the menu is left unchanged.
            while (entityType != typeof(object))
            {
                if (ItemAdders.ContainsKey(entityType))
                {
                    ItemAdders[entityType].Invoke(menu);
                    return;
                }

                entityType = entityType.BaseType;
            }
        }

        public static MenuItem AddMenuItem(ASPxMenu e, string caption)
        {
            // Caption-only item: Name, Tag and Permission stay null and the item goes to the
            // menu's top level.
            return AddMenuItem(new ContextMenuArgs(e) { Caption = caption });
        }

        public static MenuItem AddMenuItem(ASPxMenu e, string caption, bool newGroup)
        {
            return AddMenuItem(new ContextMenuArgs(e) { Caption = caption, StartNewGroup = newGroup });
        }

        /// <summary>
        /// Copies caption, name, group start and tag from the arguments. For command arguments
        /// Enabled is true only when the item and the command are both enabled, and Name may carry
        /// a suffix such as "Cmd?ServerInvoke". The new item is appended to the given collection
        /// and returned.
        /// </summary>
        public static MenuItem AddMenuItem(ContextMenuArgsBase e, MenuItemCollection items)
        {
            MenuItem item = new MenuItem(e.Caption, e.Name);
            item.BeginGroup = e.StartNewGroup;
            item.DataItem = e.Tag;
            bool enabled = e.Enabled;

            // Permission is checked only for items that are already enabled, so a permission can
            // disable an item but never enable one; an empty permission skips the check.
            if (enabled && !string.IsNullOrEmpty(e.Permission))
            {
                enabled = UICommand.CheckPermissions(e.Permission, item, item.DataItem);
            }

            item.Enabled = enabled;
            items.Add(item);
            return item;
        }

        public static MenuItem AddMenuItem(ContextMenuArgsBase e)
        {
            // Same as the two-argument form, targeting the menu's own top-level items.
            return AddMenuItem(e, e.Menu.Items);
        }

        public static MenuItem AddMenuItem(ContextMenuArgsBase e, bool bStartNewGroup)
        {
            MenuItem item = AddMenuItem(e, e.Menu.Items);
            // Applied after the item is built, so this flag replaces whatever StartNewGroup the
            // arguments carried.
            item.BeginGroup = bStartNewGroup;
            return item;
        }

        /// <summary>
        /// Builds the item with the same enabled and permission rules as AddMenuItem, but adds it
        /// under parentItem and returns parentItem rather than the new child.
        /// </summary>
        public static MenuItem AddSubMenuItem(ContextMenuArgsBase e, MenuItem parentItem, MenuItemCollection items)
        {
            MenuItem item = new MenuItem(e.Caption, e.Name);
            item.BeginGroup = e.StartNewGroup;
            item.DataItem = e.Tag;
            bool enabled = e.Enabled;

            if (enabled && !string.IsNullOrEmpty(e.Permission))
            {
                enabled = UICommand.CheckPermissions(e.Permission, item, item.DataItem);
            }

            item.Enabled = enabled;
            parentItem.Items.Add(item);
            return parentItem;
        }

        public static MenuItem AddPropertyByKeyItem(ASPxMenu sender, MenuItemCollection items, Type type, object key)
        {
            // Caption is the localized friendly name of the type followed by the properties
            // resource text, e.g. a friendly name "Vendor" gives "Vendor " plus that text.
            string caption = MultiLanguageHelper.Localize(PrireZa.Web.Base.Util.FormattingHelper.GetFriendlyName(type)) + " " + ValviVik.CribMaster.BOL.Properties.Resources.IDS_PROPERTIES;
            return AddPropertyByKeyItem(sender, items, type, key, caption);
        }

        public static MenuItem AddPropertyByKeyItem(ASPxMenu sender, MenuItemCollection items, Type type, object key, string caption)
        {
            // The command name is "PropertyPageByKey:" plus the type's short name;
            // ContextMenuArgsCommand throws ArgumentException if that name is not in
            // UICommandManager.CommandTable.
            return AddMenuItem(new ContextMenuArgsCommand(sender, "PropertyPageByKey:" + type.Name)
            {
                Caption = caption
            } , items);
        }

        #region Grid Context Menu
        /// <summary>
        /// Grid fill callback. The sender is cast to MVCxGridView, and its ModelType attribute
        /// selects both the builder and the session key.
        /// </summary>
        public static void GetContextMenuItems(object sender, ASPxGridViewContextMenuEventArgs e)
        {
            string modelType = (sender as MVCxGridView).Attributes["ModelType"];

            if (e.MenuType == GridViewContextMenuType.Rows)
            {
                // The grid's default row items are discarded and replaced by whatever the entity
                // builder produces.
                e.Items.Clear();

                var dataType = WxSystem.GetDataType(modelType);
                // An unresolvable model type leaves the row menu empty and does not touch the
                // session entry.
                if (dataType == null)
                    return;

                // Scratch menu, used only as a container the builders can fill; it is never
                // rendered itself.
                var rowMenu = new ASPxMenu();
                AddMenuItems(dataType, rowMenu);

                foreach (MenuItem menu1 in rowMenu.Items)
                {
                    var grdMenu1 = new GridViewContextMenuItem(MultiLanguageHelper.Localize(menu1.Text), menu1.Name);
                    grdMenu1.BeginGroup = menu1.BeginGroup;
                    grdMenu1.DataItem = menu1.DataItem;
                    grdMenu1.GroupName = menu1.GroupName;
                    // A top-level entry is client-enabled only when it has no children, so
                    // clicking a parent just opens its submenu. Its own Enabled result from the
                    // permission check is also applied.
                    grdMenu1.ClientEnabled = menu1.Items.Count == 0 && menu1.Enabled;
                    grdMenu1.Target = menu1.Target;
                    grdMenu1.ToolTip = menu1.ToolTip;
                    grdMenu1.Visible = menu1.Visible;
                    e.Items.Add(grdMenu1);

                    // Second-level items are copied as client-disabled; items nested deeper than
                    // two levels are not copied to the grid menu.
                    foreach (MenuItem menu2 in menu1.Items)
                    {
                        var grdMenu2 = new GridViewContextMenuItem(MultiLanguageHelper.Localize(menu2.Text), menu2.Name);
                        grdMenu2.BeginGroup = menu2.BeginGroup;
                        grdMenu2.DataItem = menu2.DataItem;
                        grdMenu2.GroupName = menu2.GroupName;
                        grdMenu2.ClientEnabled = false;
                        grdMenu2.Target = menu2.Target;
                        grdMenu2.ToolTip = menu2.ToolTip;
                        grdMenu2.Visible = menu2.Visible;
                        grdMenu1.Items.Add(grdMenu2);
                    }
                }

                // Cache SubMenu to Session, and use it when callback for context menu.
                System.Web.HttpContext.Current.Session[CONTEXTMENUSESSION + modelType] = rowMenu.Items;
            }

            if (e.MenuType == GridViewContextMenuType.Columns)
            {
                // The name follows the "command?click:args" form, here with empty args. The check
                // mark comes from the local grid setting "RememberFilter_" plus the model type,
                // defaulting to unchecked.
                GridViewContextMenuItem menuItem = e.Items.Add(MultiLanguageHelper.Localize("Remember Filter"),
                                                                      "RememberFilter" + "?RememberFilter:");
                menuItem.Checked = ValviVik.CribMaster.Data.Util.LocalSettingsCache.Get("Grid", "RememberFilter_" + modelType, false);
                // Fixed visible indexes place this at 16 and the export entries at 18 to 20, with
                // a group separator before the CSV entry.
                menuItem.VisibleIndex = 16;

                // Export entries appear only when the attribute equals bool.TrueString ("True") by
                // ordinal string comparison.
                if ((sender as MVCxGridView).Attributes["EnableExportGrid"] == bool.TrueString)
                {
					menuItem = e.Items.Add(MultiLanguageHelper.Localize("Export To CSV"), "ExportGrid" + "?CSV");
					menuItem.VisibleIndex = 18;
					menuItem.BeginGroup = true;
					menuItem = e.Items.Add(MultiLanguageHelper.Localize("Export To XLSX"), "ExportGrid" + "?XLSX");
					menuItem.VisibleIndex = 19;
					menuItem = e.Items.Add(MultiLanguageHelper.Localize("Export To PDF"), "ExportGrid" + "?PDF");
					menuItem.VisibleIndex = 20;
				}
			}
        }

        /// <summary>
        /// Turns on the row menu for a grid, except in the ItemAnalyzer role. Unlike AddMenuItems,
        /// this needs an exact table entry for modelType, so a subclass of a registered type gets
        /// no row menu here.
        /// </summary>
        public static void EnableRowContextMenuItems(GridViewSettings settings, Type modelType)
        {
            if (!(WxSystem.ApplicationRole == ContextHelper.ApplicationRoleType.ItemAnalyzer))
            {
                if (!ItemAdders.ContainsKey(modelType))
                {
                    return;
                }

                settings.SettingsContextMenu.EnableRowMenu = DevExpress.Utils.DefaultBoolean.True;
                settings.ClientSideEvents.ContextMenu = "OnContextMenu";
                settings.ClientSideEvents.ContextMenuItemClick = "OnContextMenuItemClick";
                // Row items are built on demand by GetContextMenuItems each time the grid asks for
                // them.
                settings.FillContextMenuItems = GetContextMenuItems;
                settings.CommandColumn.Visible = true;
                var customCommands = ((GridViewCommandColumn)settings.CommandColumn).CustomButtons;
                // Adds a "..." button to every data row, and its click runs the client handler
                // ShowContextMenu, so the menu can be opened without right-clicking.
                var customCommand = new GridViewCommandColumnCustomButton();
                customCommand.ID = "btnContextMenu";
                customCommand.Visibility = GridViewCustomButtonVisibility.AllDataRows;
                customCommand.Text = "...";
                customCommands.Add(customCommand);

                ((WebColumnBase)settings.CommandColumn).Width = System.Web.UI.WebControls.Unit.Pixel(30);
                ((GridViewColumn)settings.CommandColumn).CellStyle.CssClass = "commandContextMenu";
                // Empty header template, so the 30-pixel command column shows nothing in its
                // header.
                settings.CommandColumn.SetHeaderTemplateContent(s =>
                {
                });

                settings.ClientSideEvents.CustomButtonClick = "ShowContextMenu";
            }
        }
        #endregion
    }


    #region ItemAnalyzer System menu related
    /// <summary>
    /// Shared menu source for the admin area. The single instance lives in the nested Creator
    /// class, whose static initializer creates it when Global is first read.
    /// </summary>
    public class ItemAnalyzerMenuManager
    {
        public static ItemAnalyzerMenuManager Global
        {
            get
            {
                return Creator._instance;
            }
        }

        /// <summary>
        /// Cached collections; null means not yet built, and any null one makes its getter rebuild
        /// all three.
        /// </summary>
        CMWeb.Models.MenuCollection mainMenu = null;
        CMWeb.Models.MenuCollection subMenuGroup = null;
        CMWeb.Models.MenuCollection subMenu = null;

        private ItemAnalyzerMenuManager()
        {

        }

        /// <summary>
        /// Clears all three caches so the next getter rebuilds them, picking up the current role
        /// and view registrations.
        /// </summary>
        public void Reset()
        {
            mainMenu = null;
            subMenuGroup = null;
            subMenu = null;
        }

        public CMWeb.Models.MenuCollection GetMainMenu()
        {
            // InitMenu replaces all three collections together, not just the missing one.
            if (mainMenu == null)
                InitMenu();
            return mainMenu;
        }

        public CMWeb.Models.MenuCollection GetSubMenuGroup()
        {
            if (subMenuGroup == null)
                InitMenu();
            return subMenuGroup;
        }

        public CMWeb.Models.MenuCollection GetSubMenu()
        {
            if (subMenu == null)
                InitMenu();
            return subMenu;
        }

        private class Creator
        {
            static Creator()
            {

            }

            private Creator()
            {
            }

            internal static readonly ItemAnalyzerMenuManager _instance = new ItemAnalyzerMenuManager();
        }

        /// <summary>
        /// Ids are hierarchical: main item 200, group 200100 under it, and screens numbered from
        /// 200101 upward under the group. An id is consumed even when AddScreen skips a missing
        /// view, because the increment happens before the call.
        /// </summary>
        private void InitMenu()
        {
            mainMenu = new CMWeb.Models.MenuCollection();
            subMenuGroup = new CMWeb.Models.MenuCollection();
            subMenu = new CMWeb.Models.MenuCollection();

            int parentItemId = 0, childItemId = 0;
            // The role decides the captions and the screen list. ItemAnalyzer gets "Home" and
            // "Admin" with three screens, 200101 to 200103; any other role gets "Admin" and
            // "General" with five, 200101 to 200105.
            if (WxSystem.ApplicationRole == ContextHelper.ApplicationRoleType.ItemAnalyzer)
            {
                mainMenu.Add(new CMWeb.Models.Menu(200, parentItemId, "Home", "admin"));
                parentItemId = 200;

                subMenuGroup.Add(new CMWeb.Models.Menu(200100, parentItemId, "Admin"));
                parentItemId = 200100;

                childItemId = parentItemId;
                AddScreen(subMenu, ++childItemId, parentItemId, ViewManager.Global.GetView("/CribBin/CribBinGridProperties"));
                AddScreen(subMenu, ++childItemId, parentItemId, ViewManager.Global.GetView("/Employee/GridProperties"));

                AddScreen(subMenu, ++childItemId, parentItemId, ViewManager.Global.GetView("/ITEMLIMIT/ItemLimits"));
            }
            else
            {
                mainMenu.Add(new CMWeb.Models.Menu(200, parentItemId, "Admin", "admin"));
                parentItemId = 200;

                subMenuGroup.Add(new CMWeb.Models.Menu(200100, parentItemId, "General"));
                parentItemId = 200100;

                childItemId = parentItemId;
                AddScreen(subMenu, ++childItemId, parentItemId, ViewManager.Global.GetView("/DataManager/Items/Properties"));
                AddScreen(subMenu, ++childItemId, parentItemId, ViewManager.Global.GetView("/CribBin/CribBinGridProperties"));
                AddScreen(subMenu, ++childItemId, parentItemId, ViewManager.Global.GetView("/SerialInformation/GridProperties"));
                AddScreen(subMenu, ++childItemId, parentItemId, ViewManager.Global.GetView("/Employee/GridProperties"));

                AddScreen(subMenu, ++childItemId, parentItemId, ViewManager.Global.GetView("/ITEMLIMIT/ItemLimits"));
            }
        }

        /// <summary>
        /// A screen of the menu; one whose view is not registered is left out, as the main menu
        /// leaves it out.
        /// </summary>
        private static void AddScreen(CMWeb.Models.MenuCollection menus, int menuId, int parentId, CMView view)
        {
            if (view != null)
                menus.Add(new CMWeb.Models.Menu(menuId, parentId, view));
        }

        /// <summary>
        /// Checks in a fixed order, and the first condition that applies decides the result: the
        /// enterprise license, then PM licensing, then any license, then the menu's own
        /// permissions, then its view's permissions. Returns false when none of them applies.
        /// </summary>
        private static bool ShouldRemove(CMWeb.Models.Menu menu)
        {
            if (menu.RequiresEnterprise)
                return LicensingHelper.LicenseManager.IsEnterprise;
            if (menu.RequiresPM)
                return ContextHelper.IsPMLicensed;
            if (menu.RequiresLicense)
                return LicensingHelper.LicenseManager.IsLicensed;
            if (!string.IsNullOrEmpty(menu.Permissions))
                return ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(menu.Permissions);
            if (menu.CMView.Permissions != null)
                return ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(menu.CMView.Permissions);
            return false;
        }
    }
    #endregion
}
