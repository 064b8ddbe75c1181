/*
 * Adds the purchase order menu entries: authorization, the order's property page by PONumber, then
 * receiving and detail reports.
 */
using DevExpress.Web;
using ValviVik.CribMaster.Data;
using CMWeb.Managers;

namespace CMWeb.ContextMenu
{
    public class POMenuItems
    {
        public static void AddMenuItems(ASPxMenu m)
        {
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(m, "AuthorizePurchasing"));
            ContextMenuManager.AddPropertyByKeyItem(m, m.Items, typeof(PO), "PONumber");

            // These two commands pass true as a third argument, unlike the authorization entry.
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(m, "ReceiveItems", true));
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(m, "PODetailReports", true));
        }
    }
}
