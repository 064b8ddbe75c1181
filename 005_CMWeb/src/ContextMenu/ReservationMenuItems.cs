/*
 * Adds the reservation context-menu entries: a new-reservation entry only when a command is
 * registered under its key, then property page and delete.
 */
using CMWeb.Managers;
using DevExpress.Web;
using ValviVik.CribMaster.Data;
using PrireZa.Web.Base;

namespace CMWeb.ContextMenu
{
    public class ReservationMenuItems
    {
        public static void AddMenuItems(ASPxMenu e)
        {
            string NewKey = "NewObject:" + typeof(Reservation).Name;

            // The key is "NewObject:Reservation", and the lookup is exact, so it must match the
            // registered command name.
            if (UICommandManager.CommandTable.ContainsKey(NewKey))
                ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, NewKey));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "PropertyPageByKey"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "DeleteObjectRecord"));
        }
    }
}
