/*
 * Adds only the property-page command to a menu, with no new-object or delete entries.
 */
using CMWeb.Managers;
using DevExpress.Web;

namespace CMWeb.Managers
{
    public class TRANSMenuItems
    {
        public static void AddMenuItems(ASPxMenu e)
        {
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "PropertyPageByKey"));
        }
    }
}
