/*
 * Adds the serial-item context-menu entries in this order: a new serial record when its command is
 * registered, then property page, delete, kit disassembly, kit inspection and RFID tag assignment.
 */
using CMWeb.Managers;
using DevExpress.Web;
using ValviVik.CribMaster.Data;
using PrireZa.Web.Base;

namespace CMWeb.ContextMenu
{
    public class SerialInformationMenuItems
    {
        public static void AddMenuItems(ASPxMenu e)
        {
            string NewKey = "NewObject:" + typeof(ItemSerial).Name;

            // Only the new entry is conditional; the five entries after it are added whether or
            // not a command for "NewObject:ItemSerial" exists.
            if (UICommandManager.CommandTable.ContainsKey(NewKey))
                ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, NewKey));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "PropertyPageByKey"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "DeleteObjectRecord"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "DisassembleKit"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "InspectKit"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "AssignRFIDTags"));
        }
    }
}
