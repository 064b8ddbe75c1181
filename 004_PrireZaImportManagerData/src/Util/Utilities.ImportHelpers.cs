/*
 * Import helpers for the shared Utilities class. It copies a staged user slot's ID and fields onto
 * a live row, and converts loose values to nullable numbers or booleans, giving null when the
 * input is blank or cannot be converted. It also finds an existing pSalesItem that matches an
 * opportunity item or a sales item. GetSalesItemMatch reports its result through two out
 * parameters. It searches by customer item number first, then by manufacturer and part number.
 * Once it has a hit, it tries a stricter query on size attributes and, for opportunity items,
 * checks the detail lists with ItemListsMatch.
 */
using System;
using System.Linq;
using Csla;
using System.Data;

using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using DevExpress.Utils;

using PrireZa.ImportManager.Data.Interfaces;
using System.Xml.Serialization;
using ValviVik.CribMaster.Util;

namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {
        private static int i = 0;

        #region Db Methods

        /// <summary>
        /// Nested logger type with an empty body, so all of its behaviour comes from StaticLogger.
        /// </summary>
        private class UtilLogger : StaticLogger<UtilLogger>
        {
            
        }

        #endregion

        #region General methods



        /// <summary>
        /// Sets the live row's Id to the staged User2ID, then copies the remaining user fields. The sibling
        /// methods follow the same order for their own slot.
        /// </summary>
        internal static void CopyUser2InfoData(dynamic rec, dynamic s)
        {
            s.Id = rec.User2ID;

            SetUserXProperties(rec, s);
        }

        /// <summary>
        /// Same steps as CopyUser2InfoData, but the Id comes from User3ID; the methods for slots 4
        /// to 6 follow the same pattern.
        /// </summary>
        internal static void CopyUser3InfoData(dynamic rec, dynamic s)
        {
            s.Id = rec.User3ID;

            SetUserXProperties(rec, s);
        }

        internal static void CopyUser4InfoData(dynamic rec, dynamic s)
        {
            s.Id = rec.User4ID;

            SetUserXProperties(rec, s);
        }

        internal static void CopyUser5InfoData(dynamic rec, dynamic s)
        {
            s.Id = rec.User5ID;

            SetUserXProperties(rec, s);
        }

        internal static void CopyUser6InfoData(dynamic rec, dynamic s)
        {
            s.Id = rec.User6ID;

            SetUserXProperties(rec, s);
        }
        #endregion

        #region Conversion Methods

        private static int? GetIntegerValueFromString(object value)
        {
            // A null value makes ToString throw, and the catch turns that into null. So null,
            // empty text and anything Convert rejects (for example "abc") all give null, and no
            // exception reaches the caller.
            try
            {
                var s = value.ToString();
                if (string.IsNullOrEmpty(s))
                    return null;

                // The original object is converted, not s. A boxed double 12.5 rounds to 12 using
                // banker's rounding, while the string "12.5" throws and gives null.
                return Convert.ToInt32(value);
            }
            catch
            {
                return null;
            }
        }

        private static decimal? GetDecimalValueFromString(object value)
        {
            try
            {
                var s = value.ToString();
                if (string.IsNullOrEmpty(s))
                    return null;

                return Convert.ToDecimal(value);
            }
            catch
            {
                return null;
            }
        }

        private static bool? GetBooleanValueFromString(object value)
        {
            try
            {
                var s = value.ToString();
                if (string.IsNullOrEmpty(s))
                    return null;

                // Strings must read "true" or "false" in any letter case; "1" throws and gives
                // null. A numeric 1 gives true and 0 gives false.
                return Convert.ToBoolean(value);
            }
            catch
            {
                return null;
            }
        }

        private static byte? GetByteValueFromString(object value)
        {
            try
            {
                var s = value.ToString();
                if (string.IsNullOrEmpty(s))
                    return null;

                // Only 0 to 255 fits, so "256" overflows and gives null, and so does "-1".
                return Convert.ToByte(value);
            }
            catch
            {
                return null;
            }
        }

        private static short? GetShortValueFromString(object value)
        {
            try
            {
                var s = value.ToString();
                if (string.IsNullOrEmpty(s))
                    return null;

                // Values outside -32768 to 32767 overflow and give null.
                return Convert.ToInt16(value);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same conversion and null rules as GetIntegerValueFromString.
        /// </summary>
        private static int? GetIntValueFromString(object value)
        {
            try
            {
                var s = value.ToString();
                if (string.IsNullOrEmpty(s))
                    return null;

                return Convert.ToInt32(value);
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Import methods

        public static pSalesItem GetSalesItemMatch(OpportunityItem oppItem,
            out SalesItemStatuses SalesItemStatus,
            out byte? SalesItemSizeStatus,
            pSalesItem salesItem = null)
        {
            // At least one of oppItem or salesItem must be non-null. When both are given, oppItem
            // supplies the search values.
            IHaveSizeAttributes item;

            if (oppItem != null)
                item = oppItem;
            else
                item = salesItem;

            pSalesItem retItem = null;
            // Defaults: status New and size status 0. The size status only becomes 1 when the
            // stricter size query confirms a row.
            SalesItemStatus = SalesItemStatuses.New;

            SalesItemSizeStatus = 0;

            if (!string.IsNullOrEmpty(item.CustomerItemNumber))
            {
                // First attempt is an exact match on customer item number, used only when the item
                // has one.
                retItem = pSalesItem.GetFirst("CustomerItemNumber = {0}",
                                          string.Empty,
                                          item.CustomerItemNumber);
            }

            if (retItem == null)
            {
                // With no customer number and no full manufacturer/part pair, there is nothing
                // left to search on, so the result is NotFound with a null item.
                if (string.IsNullOrEmpty(item.CustomerItemNumber) && (string.IsNullOrEmpty(item.MfrPartNumber)
                                                        || string.IsNullOrEmpty(item.ManufacturerName)))
                {
                    SalesItemStatus = SalesItemStatuses.NotFound;
                    return retItem;
                }

                var logic =
                    "ManufacturerName = {0} AND MfrPartNumber = {1} AND DefaultIssueType = {2}";
                // Also reached when a customer number was given but found no row; the
                // manufacturer, part and issue type must then all match.
                retItem = pSalesItem.GetFirst(logic, string.Empty,
                    item.ManufacturerName,
                    item.MfrPartNumber,
                    item.DefaultIssueType);

                // The issue type is only dropped from the search when the item has neither an
                // issue type nor a customer number.
                if (retItem == null && string.IsNullOrEmpty(item.DefaultIssueType)
                    && string.IsNullOrEmpty(item.CustomerItemNumber))

                {
                    logic = "ManufacturerName = {0} AND MfrPartNumber = {1} ";
                    retItem = pSalesItem.GetFirst(logic, string.Empty,
                                                              item.ManufacturerName,
                                                              item.MfrPartNumber);

                    if (retItem != null)
                    {
                        logic = "ManufacturerName = {0} AND MfrPartNumber = {1} ";
                        // Several rows share this manufacturer and part. The match is ambiguous,
                        // so the status is Multiple and the row already found is thrown away.
                        if (pSalesItem.Count(logic,
                                                              item.ManufacturerName,
                                                              item.MfrPartNumber) > 1)
                        {
                            SalesItemStatus = SalesItemStatuses.Multiple;
                            return null;
                        }
                        SalesItemStatus = SalesItemStatuses.Match;
                        // Returns early, so the size query below is skipped and the size status
                        // stays 0.
                        return retItem;
                    }
                }
            }

            if (retItem != null)
            {
                SalesItemStatus = SalesItemStatuses.Match;
                // The identity part is either manufacturer, part and issue type, or customer
                // number. Each size column must equal the item's value or be NULL in the database.
                // For example, an item with PSBinSize 4 matches rows holding 4 or NULL, but not 6.
                var logic =
                    "((ManufacturerName = {0} AND MfrPartNumber = {1} AND DefaultIssueType = {2}) OR CustomerItemNumber = {3}) AND (PLLockerSize = {4} OR PLLockerSize IS NULL) AND (PLMaxLockerCapacity = {5} OR PLMaxLockerCapacity IS NULL) AND (PSBinSize = {6} OR PSBinSize IS NULL) AND (TBCoilSlot = {7} OR TBCoilSlot IS NULL) AND (TBCoilSize = {8} OR TBCoilSize IS NULL) AND (TBRiser = {9} OR TBRiser IS NULL) AND (TBFlipBar = {10} OR TBFlipBar IS NULL) AND (TBVerticalPartition = {11} OR TBVerticalPartition IS NULL) AND (PSPieBin = {12} OR PSPieBin IS NULL)";
                var matchedSalesItem = pSalesItem.GetFirst(logic,
                                                            string.Empty,
                                                          item.ManufacturerName,
                                                          item.MfrPartNumber,
                                                          item.DefaultIssueType,
                                                          item.CustomerItemNumber,
                                                          item.PLLockerSize,
                                                          item.PLMaxLockerCapacity,
                                                          item.PSBinSize,
                                                          item.TBCoilSlot,
                                                          item.TBCoilSize,
                                                          item.TBRiser,
                                                          item.TBFlipBar,
                                                          item.TBVerticalPartition,
                                                          item.PSPieBin);
                if (matchedSalesItem != null)
                {
                    // Opportunity items also need matching detail lists. If the lists differ,
                    // control falls through and the basic match is returned with size status 0.
                    if (oppItem != null)
                    {
                        if (ItemListsMatch(matchedSalesItem, oppItem))
                        {
                            SalesItemSizeStatus = 1;
                            return matchedSalesItem;
                        }
                    }
                    else
                    {
                        SalesItemSizeStatus = 1;
                        return matchedSalesItem;
                    }
                        
                }
            }
            else
                SalesItemStatus = SalesItemStatuses.New;

            // Null with status New when nothing matched. Otherwise it is the basic match, whose
            // size attributes were not confirmed.
            return retItem;
        }

        /// <summary>
        /// Returns true when both detail lists hold the same entries in any order, comparing bin
        /// size, max bin capacity, locker size and max locker capacity.
        /// </summary>
        static bool ItemListsMatch(pSalesItem sItem, OpportunityItem oItem)
        {
            // Lists of different length can never match. Two empty lists pass this check, skip the
            // loop and give true.
            if (sItem.SalesItemDetailList.Count != oItem.OpportunityItemDetailList.Count)
                return false;

            // Both lists are sorted by the same keys before comparison. For example, details
            // (WSBinSize 2, PSLockerSize A) and (1, B) in either order line up as (1, B) then (2,
            // A).
            var sDetails = sItem.SalesItemDetailList.OrderBy(x => x.WSBinSize).ThenBy(x => x.PSLockerSize);
            var oDetails = oItem.OpportunityItemDetailList.OrderBy(x => x.WSBinSize).ThenBy(x => x.PSLockerSize);

            bool ret = true;
            for (int i = 0; i < sDetails.Count(); i++)
            {
                // The first pair that differs in any of the four fields ends the loop with false.
                if (sDetails.ElementAt(i).WSBinSize != oDetails.ElementAt(i).WSBinSize ||
                    sDetails.ElementAt(i).WSMaxBinCapacity != oDetails.ElementAt(i).WSMaxBinCapacity ||
                    sDetails.ElementAt(i).PSLockerSize != oDetails.ElementAt(i).PSLockerSize ||
                    sDetails.ElementAt(i).PSMaxLockerCapacity != oDetails.ElementAt(i).PSMaxLockerCapacity)
                {
                    ret = false;
                    break;
                }
            }

            return ret;
        }
        #endregion
    }
}
