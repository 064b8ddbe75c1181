/*
 * Builds a context menu for order rows with four entries in order: a STATION property page keyed
 * by CribBin, an INVENTRY property page, a VENDOR property page keyed by VendorNumber, and a
 * show-location command.
 */
using CMWeb.Controllers;
using CMWeb.Managers;
using DevExpress.Web;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Localization;
using ValviVik.CribMaster.BOL.Properties;

namespace CMWeb.ContextMenu
{
    public class EachOrderDataMenuItems
    {
        public static void AddMenuItems(ASPxMenu m)
        {
            ContextMenuManager.AddPropertyByKeyItem(m, m.Items, typeof (STATION), "CribBin");

            var caption = MultiLanguageHelper.Localize(PrireZa.Web.Base.Util.FormattingHelper.GetFriendlyName(typeof (INVENTRY))) +
                          " " + Resources.IDS_PROPERTIES;
            // The INVENTRY entry has its own command ID. Its caption is the localized friendly
            // type name plus the properties text. Args pairs the ItemNumber column with a path
            // that holds a {0} placeholder.
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(m, "EachOrderPropertyPageByKeyINVENTRY")
            {
                Caption = caption,
                Args = "ItemNumber,Inventory/Properties/{0}"
            });
            ContextMenuManager.AddPropertyByKeyItem(m, m.Items, typeof (VENDOR), "VendorNumber");
            ContextMenuManager.AddMenuItem(new ContextMenuArgsCommand(m, "ShowItemLocation", true));
            
        }        
    }
}
