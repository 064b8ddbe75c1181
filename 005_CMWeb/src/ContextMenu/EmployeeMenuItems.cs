/*
 * Adds the employee context-menu entries to a menu in a fixed order: new employee, property page,
 * delete, and RFID tag assignment.
 */
using CMWeb.Managers;
using DevExpress.Web;
using ValviVik.CribMaster.Data;

namespace CMWeb.ContextMenu
{
    public class EmployeeMenuItems
    {
        public static void AddMenuItems(ASPxMenu e)
        {
            // typeof(EMPLOYEE).Name gives the bare class name, so the key is "NewObject:EMPLOYEE".
            string NewKey = "NewObject:" + typeof(EMPLOYEE).Name;

            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, NewKey));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "PropertyPageByKey"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "DeleteObjectRecord"));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "AssignRFIDTags"));
        }
    }
}
