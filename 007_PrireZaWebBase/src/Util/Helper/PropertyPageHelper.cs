/*
 * Maps business types to the controller and action of their properties pages, builds links to
 * those pages and tells whether the current user may view or edit a type. GetUrl reads the static
 * table through LookupTable and falls back to a route named after the type.
 * HasViewOrEditPermission asks the security proxy about the current crib. The table is built once,
 * the first time the class is used, and all callers share it; LookupTable hands out that same
 * dictionary, so an entry added or replaced through it changes the URLs that every later caller
 * gets.
 */
using System;
using System.Collections.Generic;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;

namespace PrireZa.Web.Base.Util.Helper
{
    /// <summary>
    /// Where the properties page of a business type is: its controller and action.
    /// </summary>
    public class PropertyPageInfo
    {
        /// <summary>
        /// Names are kept as given, and the private setters leave an instance unchanged after
        /// construction, so one instance can safely sit in the shared table.
        /// </summary>
        public PropertyPageInfo(string controllerName, string actionName)
        {
            ControllerName = controllerName;
            ActionName = actionName;
        }

        public string ControllerName { get; private set; }
        public string ActionName { get; private set; }
    }

    /// <summary>
    /// The properties pages of the business types (the pages ViewManager registers), for links
    /// from grids and for the "new record" commands.
    /// </summary>
    public static class PropertyPageHelper
    {
        /// <summary>
        /// Keys match by exact type: a subclass of a listed type finds no entry here and gets the
        /// fallback route of its own name. Every entry uses the Properties action.
        /// </summary>
        private static readonly Dictionary<Type, PropertyPageInfo> _lookupTable = new Dictionary<Type, PropertyPageInfo>
        {
            { typeof(INVENTRY), new PropertyPageInfo("Inventory", "Properties") },
            { typeof(STATION), new PropertyPageInfo("CribBin", "Properties") },
            { typeof(ItemSerial), new PropertyPageInfo("SerialInformation", "Properties") },
            { typeof(Crib), new PropertyPageInfo("Crib", "Properties") },
            { typeof(PO), new PropertyPageInfo("Purchasing", "Properties") },
            { typeof(PODETAIL), new PropertyPageInfo("PurchasingOrderDetail", "Properties") },
            { typeof(VENDOR), new PropertyPageInfo("Supplier", "Properties") },
            { typeof(EMPLOYEE), new PropertyPageInfo("Employee", "Properties") },
            { typeof(GaugeCertify), new PropertyPageInfo("Gauge", "Properties") },
            { typeof(Reservation), new PropertyPageInfo("Reservation", "Properties") },
            { typeof(ReservationDetail), new PropertyPageInfo("ReservationDetail", "Properties") },
            { typeof(SiteProfile), new PropertyPageInfo("SiteProfile", "Properties") },
            { typeof(CraftCode), new PropertyPageInfo("CraftCode", "Properties") },
            { typeof(TRANS), new PropertyPageInfo("Transactions", "Properties") },
            { typeof(LotNumber), new PropertyPageInfo("LotNumber", "Properties") },
            { typeof(RFID), new PropertyPageInfo("RFID", "Properties") },
            { typeof(StatusReasonCode), new PropertyPageInfo("StatusReasonCode", "Properties") },
            { typeof(User1), new PropertyPageInfo("User1", "Properties") },
            { typeof(User2), new PropertyPageInfo("User2", "Properties") },
            { typeof(User3), new PropertyPageInfo("User3", "Properties") },
            { typeof(User4), new PropertyPageInfo("User4", "Properties") },
            { typeof(User5), new PropertyPageInfo("User5", "Properties") },
            { typeof(User6), new PropertyPageInfo("User6", "Properties") },
        };

        public static Dictionary<Type, PropertyPageInfo> LookupTable
        {
            get { return _lookupTable; }
        }

        /// <summary>
        /// Url of the properties page of the record of that key ("-1" for a new one); a type with
        /// no entry goes to the controller of its own name.
        /// </summary>
        public static string GetUrl(Type type, string key)
        {
            PropertyPageInfo info;
            // Example: GetUrl(typeof(PO), "42") gives "/Purchasing/Properties/42", and an unlisted
            // type Foo gives "/Foo/Properties/42". The key goes in as given, so a null key leaves
            // the URL ending in a slash.
            if (!LookupTable.TryGetValue(type, out info))
                info = new PropertyPageInfo(type.Name, "Properties");
            return string.Format("/{0}/{1}/{2}", info.ControllerName, info.ActionName, key);
        }

        public static bool HasViewOrEditPermission(Type type)
        {
            // The crib is read once so that both checks ask about the same crib; Edit is asked
            // only when View is refused.
            int crib = Crib.CurrentCribNo;
            return SecurityMgrProxy.HasObjectPermission(type, PermissionType.View, crib)
                   || SecurityMgrProxy.HasObjectPermission(type, PermissionType.Edit, crib);
        }
    }
}
