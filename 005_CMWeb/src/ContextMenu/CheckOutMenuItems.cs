/*
 * Adds three property-by-key entries to the menu's top-level items, in order: STATION keyed by
 * CribBin, INVENTRY keyed by Item, and ItemSerial keyed by SerialID.
 */
using CMWeb.Managers;
using DevExpress.Web;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Localization;
using ValviVik.CribMaster.BOL.Properties;

namespace CMWeb.ContextMenu
{
    public static class CheckOutMenuItems
    {
        public static void AddMenuItems(ASPxMenu menu)
        {
            ContextMenuManager.AddPropertyByKeyItem(menu, menu.Items, typeof (STATION), "CribBin");
            ContextMenuManager.AddPropertyByKeyItem(menu, menu.Items, typeof (INVENTRY), "Item");
            ContextMenuManager.AddPropertyByKeyItem(menu, menu.Items, typeof (ItemSerial), "SerialID");
        }
    }
}
