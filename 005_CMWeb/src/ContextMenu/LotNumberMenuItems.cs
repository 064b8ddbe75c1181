/*
 * Fills a lot-number context menu with four commands in order: new LotNumber object
 * ("NewObject:LotNumber"), property page, record deletion and RFID tag assignment. None of them is
 * checked against the command table.
 */
using CMWeb.Controllers;
using CMWeb.Managers;
using DevExpress.Web;
using ValviVik.CribMaster.Data;

namespace CMWeb.ContextMenu
{
    public class LotNumberMenuItems
    {
        public static void AddMenuItems(ASPxMenu e)
        {
            var newLotNumberId = "NewObject:" + typeof (LotNumber).Name;
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, newLotNumberId));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "PropertyPageByKey"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "DeleteObjectRecord"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "AssignRFIDTags"));
        }        
    }
}
