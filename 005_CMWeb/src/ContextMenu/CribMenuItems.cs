/*
 * Fills a crib context menu with four commands in order: new object ("NewObject:Crib"), property
 * page, record deletion and set-as-current-crib. The new-object command is added without the
 * command-table check that the bin menu makes.
 */
using CMWeb.Controllers;
using CMWeb.Managers;
using DevExpress.Web;
using ValviVik.CribMaster.Data;

namespace CMWeb.ContextMenu
{
    public class CribMenuItems
    {
        public static void AddMenuItems(ASPxMenu e)
        {
            var newCRIBid = "NewObject:" + typeof (Crib).Name;
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, newCRIBid));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "PropertyPageByKey"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "DeleteObjectRecord"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "SetAsCurrentCrib"));            
        }        
    }
}
