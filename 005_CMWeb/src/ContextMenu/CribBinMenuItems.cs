/*
 * Fills a crib-bin context menu with commands, identified by ID and added through
 * ContextMenuManager in the order written. The new-object command for STATION is added only when
 * UICommandManager's command table holds its ID. The other seven commands are added without that
 * check.
 */
using CMWeb.Controllers;
using CMWeb.Managers;
using PrireZa.Web.Base;
using DevExpress.Web;
using ValviVik.CribMaster.Data;

namespace CMWeb.ContextMenu
{
    public class CribBinMenuItems
    {
        public static void AddMenuItems(ASPxMenu e)
        {
            // The ID is "NewObject:" followed by the type name, which gives "NewObject:STATION".
            var newSTATIONid = "NewObject:" + typeof (STATION).Name;
            if (UICommandManager.CommandTable.ContainsKey(newSTATIONid))
                ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, newSTATIONid));

            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "PropertyPageByKey"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "DeleteObjectRecord"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "PurgeBin"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "AssembleKit"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "DisassembleKit"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "InspectKit"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "AssignRFIDTags"));
        }
    }
}
