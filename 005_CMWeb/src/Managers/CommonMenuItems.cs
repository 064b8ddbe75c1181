/*
 * Adds a standard set of context-menu commands for a business type T to a menu through
 * ContextMenuManager: a new-object command when one is registered for T, then the property-page
 * and delete commands.
 */
using CMWeb.Managers;
using Csla.WORMapper;
using DevExpress.Web;

namespace CMWeb.Managers
{
    public class CommonMenuItems
    {
        public static void AddMenuItems<T>(ASPxMenu e) where T : WORMapperBusinessBase<T>
        {
            // For a T named Crib the key is "NewObject:Crib", so the new-object entry appears only
            // when the command table holds that key.
            string cmdKey = "NewObject:" + typeof(T).Name;
            if (PrireZa.Web.Base.UICommandManager.CommandTable.ContainsKey(cmdKey))
            {
                ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, cmdKey));
            }

            bool allowEditing = true;
            if (allowEditing)
            {
                ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "PropertyPageByKey"));
            }

            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(e, "DeleteObjectRecord"));
        }
    }
}
