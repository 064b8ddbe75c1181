/*
 * Builds the items and bins for the business-layer tests through the shared Stock helpers. It then
 * sets the item type or bin quantity directly and reloads, so callers get objects that match the
 * stored rows.
 */
using ValviVik.CribMaster.Data;
using ValviVik.Tests.CribMasterData;

namespace ValviVik.Tests.BOL
{
    /// <summary>Items and bins of the business layer's tests (crib 30 unless said), stocked by SQL.</summary>
    internal static class BolStock
    {
        public static INVENTRY Item(string number, ItemTypes type = ItemTypes.Expendable)
        {
            INVENTRY item = Stock.Item(number);
            if (type != ItemTypes.Expendable)
            {
                item.ItemType = (short)type;
                item = item.Save();
            }
            return item;
        }

        /// <summary>A bin of the item holding the quantity.</summary>
        public static STATION Bin(string cribBin, string item, int quantity)
        {
            // "30-BB1" gives crib 30 and bin "BB1", and the crib part must parse as a short.
            string[] parts = cribBin.Split('-');
            Stock.Bin(short.Parse(parts[0]), parts[1], item);
            CribMasterDatabase.Scalar(string.Format("UPDATE STATION SET BinQuantity = {0} WHERE CribBin = '{1}'", quantity, cribBin));
            return STATION.Get(cribBin);
        }

        public static int Quantity(string cribBin)
        {
            return System.Convert.ToInt32(CribMasterDatabase.Scalar("SELECT BinQuantity FROM STATION WHERE CribBin = '" + cribBin + "'"));
        }

        /// <summary>
        /// The scalar comes back boxed, so callers compare it with its exact type, for example 2L
        /// for COUNT(*).
        /// </summary>
        public static object Value(string sql)
        {
            return CribMasterDatabase.Scalar(sql);
        }
    }
}
