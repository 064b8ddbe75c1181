/*
 * Adds property-by-key entries to a purchase order detail menu, one for each related record type.
 * Each entry is paired with the name of the key field that identifies that record.
 */
using DevExpress.Web;
using ValviVik.CribMaster.Data;
using CMWeb.Managers;

namespace CMWeb.ContextMenu
{
    public class PODetailMenuItems
    {
        public static void AddMenuItems(ASPxMenu menu)
        {
            ContextMenuManager.AddPropertyByKeyItem(menu, menu.Items, typeof(PODETAIL), "Id");
            ContextMenuManager.AddPropertyByKeyItem(menu, menu.Items, typeof(PO), "PONumber");
            // For STATION the key field is CribBin, not a field named after the type.
            ContextMenuManager.AddPropertyByKeyItem(menu, menu.Items, typeof(STATION), "CribBin");
            ContextMenuManager.AddPropertyByKeyItem(menu, menu.Items, typeof(Crib), "Crib");
            ContextMenuManager.AddPropertyByKeyItem(menu, menu.Items, typeof(INVENTRY), "Item");
        }
    }
}
