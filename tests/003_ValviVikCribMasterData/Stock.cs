/*
 * Test helpers that make stock rows through the business objects' Create and Save. Crib makes sure
 * site S1 exists, then returns the crib with the given number or creates it in S1. Bin calls Crib
 * first so the station's crib exists. Item creates and saves a new item on each call, and
 * TransType writes a type row by SQL.
 */
using ValviVik.CribMaster.Data;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>Sites, cribs, items and bins the tests stock (made once, by key).</summary>
    internal static class Stock
    {
        public static Crib Crib(short number)
        {
            // Checked on every call; the site is created only when Get finds none.
            if (SiteProfile.Get("S1") == null)
            {
                var site = SiteProfile.Create();
                site.SiteID = "S1";
                site.SiteName = "Main site";
                site.Save();
            }
            Crib crib = ValviVik.CribMaster.Data.Crib.Get(number);
            if (crib != null)
                return crib;
            crib = ValviVik.CribMaster.Data.Crib.Create();
            crib.CribMember = number;
            crib.Name = "Crib " + number;
            crib.SiteID = "S1";
            // Callers get the object Save returns, not the one built here.
            return crib.Save();
        }

        /// <summary>A transaction type (the product's installation brings the standard ones).</summary>
        public static void TransType(string type)
        {
            // INSERT IGNORE leaves an existing row of the same type as it is.
            CribMasterDatabase.Scalar("INSERT IGNORE INTO TRANSTYPE (TransType, TypeDescription) VALUES ('" + type + "', '" + type + "')");
        }

        public static INVENTRY Item(string number, string accessCode = null)
        {
            INVENTRY item = INVENTRY.Create();
            item.ItemNumber = number;
            item.Description1 = "Item " + number;
            item.AccessCode = accessCode;
            // No lookup first: each call saves a new item.
            return item.Save();
        }

        public static STATION Bin(short crib, string bin, string item)
        {
            // Ensures site and crib exist before the station refers to the crib.
            Crib(crib);
            STATION station = STATION.Create();
            station.Crib = crib;
            station.Bin = bin;
            station.Item = item;
            return station.Save();
        }
    }
}
