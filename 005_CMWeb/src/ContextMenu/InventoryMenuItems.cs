/*
 * Adds the inventory context-menu entries in a fixed order: new item, property page, delete, and
 * RFID tag assignment. Each entry is added without checking for a registered command.
 */
using CMWeb.Managers;
using DevExpress.Web;
using ValviVik.CribMaster.Data;

namespace CMWeb.ContextMenu
{
    public class InventoryMenuItems
    {
        public static void AddMenuItems(ASPxMenu e)
        {
            // Built from the bare class name, the key becomes "NewObject:INVENTRY".
            string NewKey = "NewObject:" + typeof(INVENTRY).Name;

            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, NewKey));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "PropertyPageByKey"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "DeleteObjectRecord"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "AssignRFIDTags"));
        }
    }
}
