/*
 * Derives replenishment figures for one opportunity item, and imports sales items from a
 * spreadsheet table. CalcUsage loads the item's opportunity and turns the supplied usage figure
 * into a weekly replenishment quantity scaled by a safety-stock multiplier. From that it derives a
 * bi-weekly quantity and 2x–5x-per-week split quantities. Those six quantities feed separate
 * ProStock, toolbox, workstation and ProLock sections that write counts back onto the same
 * OpportunityItem, so the weekly block must run first, and most results are stored as strings and
 * parsed again by later steps. ImportpSalesItem maps each DataTable row to a SalesItemData by
 * column header, rejects rows lacking identifying fields, hands the rest to
 * CheckAndCreatepSalesItem and tallies successes and failures through its ref arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using PrireZa.ImportManager.Data;
using PrireZa.ImportManager.Data.Manager;
using DevExpress.Web.Mvc;

namespace PrireZa.Web.Base.Util
{
    /// <summary>
    ///     Contains methods that provide importing, parsing, importManager hooks.
    /// </summary>
    public partial class Utilities
    {
        /// <summary>
        ///     Calculates usage per specified OpportunityItem
        /// </summary>
        /// <param name="opportunityItem">Opportunityitem entry</param>
        /// <param name="currentUsage">Current item usage.</param>
        /// <param name="opportunityId">Opportunity ID.</param>
        /// <param name="highprolock">True if prolock is a high cap PL-300.</param>
        public static void CalcUsage(OpportunityItem opportunityItem, String currentUsage, String opportunityId, bool highprolock)
        {
            // The opportunity supplies the safety stock level and usage type that drive every
            // later figure. The result is used without a null check, so opportunityId must name an
            // existing opportunity.
            var opp = Opportunity.Get(opportunityId);
            // The default multiplier of 1 applies when the level is null or holds any value other
            // than 0, 1 or 2.
            int safetyStockMultiplier = 1;

            if (opp.SafetyStockLevel != null)
            {
                // Each level maps to a multiplier two above it: 0 gives 2, 1 gives 3 and 2 gives
                // 4. The three checks are exclusive, so at most one assignment fires.
                if (opp.SafetyStockLevel == 0) safetyStockMultiplier = 2;
                if (opp.SafetyStockLevel == 1) safetyStockMultiplier = 3;
                if (opp.SafetyStockLevel == 2) safetyStockMultiplier = 4;
            }

            // UsageType chooses how currentUsage is scaled to a weekly quantity. Any other value
            // leaves WeeklyReplen as it was, and everything below then works from that older
            // value.
            switch (opp.UsageType)
            {
                // Daily Usage
                case 0:
                    // Daily usage is taken as the weekly figure directly and only multiplied; for
                    // example, usage 10 at level 1 gives 10 * 3 = 30. Convert.ToInt32 throws
                    // FormatException on text that isn't an integer, and a null string converts to
                    // 0.
                    opportunityItem.WeeklyReplen = (Convert.ToInt32(currentUsage) * safetyStockMultiplier).ToString();
                    break;
                // Monthly Usage
                case 1:
                    // Monthly usage is divided by 4.2 in double arithmetic, rounded up, then
                    // multiplied. For example, 100 / 4.2 = 23.8 rounds up to 24, and at level 0
                    // gives 24 * 2 = 48. Because rounding happens before the multiplier, the
                    // result is always a multiple of it.
                    opportunityItem.WeeklyReplen = (Math.Ceiling(Convert.ToDecimal((Convert.ToInt32(currentUsage) / 4.2))) * safetyStockMultiplier).ToString();
                    break;
                // Yearly Usage
                case 2:
                    // Yearly usage is divided by 50d, which forces double division, so 120 / 50 is
                    // 2.4 rather than 2. That rounds up to 3 and is then multiplied; at level 2 it
                    // gives 12.
                    opportunityItem.WeeklyReplen = (Math.Ceiling(Convert.ToDecimal((Convert.ToInt32(currentUsage) / 50d))) * safetyStockMultiplier).ToString();
                    break;
            }

            // The derived quantities read WeeklyReplen back through GetWeeklyReplenValue, so they
            // must follow the switch. Bi-weekly doubles the weekly amount; a weekly value of 48
            // gives 96.
            opportunityItem.BiWeeklyReplen = Math.Ceiling(Convert.ToDecimal((opportunityItem.GetWeeklyReplenValue()) * 2)).ToString();
            // The 2x–5x figures split the weekly amount across that many deliveries and round each
            // share up. With 48 they are 24, 16, 12 and 10, since 48 / 5 = 9.6 rounds to 10.
            // Because of the rounding, the shares can sum to more than the weekly amount.
            opportunityItem.WeeklyReplen2x = Math.Ceiling(Convert.ToDecimal((opportunityItem.GetWeeklyReplenValue())) / 2).ToString();
            opportunityItem.WeeklyReplen3x = Math.Ceiling(Convert.ToDecimal((opportunityItem.GetWeeklyReplenValue())) / 3).ToString();
            opportunityItem.WeeklyReplen4x = Math.Ceiling(Convert.ToDecimal((opportunityItem.GetWeeklyReplenValue())) / 4).ToString();
            opportunityItem.WeeklyReplen5x = Math.Ceiling(Convert.ToDecimal((opportunityItem.GetWeeklyReplenValue())) / 5).ToString();
            // All ProStock results are cleared first, so an item that no longer qualifies below
            // does not keep counts from an earlier calculation.
            opportunityItem.PSWeeklyBinsNeeded = null;
            opportunityItem.PSBiWeeklyBinsNeeded = null;
            opportunityItem.PSWeekly2xBinsNeeded = null;
            opportunityItem.PSWeekly3xBinsNeeded = null;
            opportunityItem.PSWeekly4xBinsNeeded = null;
            opportunityItem.PSWeekly5xBinsNeeded = null;

            // If no ProStockBinSize, we cannot calculate the ProStock Bins we'll need.
            var psBinSize = 0;
            // TryParse guards the later Convert.ToInt32 calls on the same string. A non-numeric
            // size leaves isNum false, and the block is then skipped.
            var isNum = int.TryParse(opportunityItem.PSBinSize, out psBinSize);
            // Bins are computed only for a positive integer bin size and when PLPushover is not
            // true. A null PLPushover counts as false.
            if (!string.IsNullOrEmpty(opportunityItem.PSBinSize) && isNum && psBinSize > 0 && !(opportunityItem.PLPushover ?? false))
            {
                // When UsePSLocker is true, the counts stay null as cleared above.
                if (!(opportunityItem.UsePSLocker ?? false))
                {
                    // These divisions round up. For example, 25 / 10 gives 3, and 5 / 10 gives 1.
                    opportunityItem.PSWeeklyBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.GetWeeklyReplenValue()) / Convert.ToInt32(opportunityItem.PSBinSize)).ToString();
                    // Each period's count divides that period's quantity, already a rounded
                    // string, by the bin size and rounds up. With bin size 10, weekly 48 gives 5
                    // bins and bi-weekly 96 gives 10.
                    opportunityItem.PSBiWeeklyBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.BiWeeklyReplen) / Convert.ToInt32(opportunityItem.PSBinSize)).ToString();
                    opportunityItem.PSWeekly2xBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen2x) / Convert.ToInt32(opportunityItem.PSBinSize)).ToString();
                    opportunityItem.PSWeekly3xBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen3x) / Convert.ToInt32(opportunityItem.PSBinSize)).ToString();
                    opportunityItem.PSWeekly4xBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen4x) / Convert.ToInt32(opportunityItem.PSBinSize)).ToString();
                    opportunityItem.PSWeekly5xBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen5x) / Convert.ToInt32(opportunityItem.PSBinSize)).ToString();
                }
            }

            // Toolbox.
            opportunityItem.TBWeeklyCoilsNeeded = null;
            // As with ProStock, the coil results are reset before the guard, so they are null
            // whenever the guard fails.
            opportunityItem.TBBiWeeklyCoilsNeeded = null;
            opportunityItem.TBWeekly2xCoilsNeeded = null;
            opportunityItem.TBWeekly3xCoilsNeeded = null;
            opportunityItem.TBWeekly4xCoilsNeeded = null;
            opportunityItem.TBWeekly5xCoilsNeeded = null;
            // Coils are computed only when a coil size is present, differs from NA and PLPushover
            // is not true. TBCoilSize goes through Convert.ToDecimal, so a non-numeric size other
            // than NA throws FormatException.
            if (!string.IsNullOrEmpty(opportunityItem.TBCoilSize) && NA != opportunityItem.TBCoilSize && !(opportunityItem.PLPushover ?? false))
            {
                // TBType becomes 2 for a slot of exactly 2, Large or Dual (case-sensitive
                // equality), and 1 otherwise, including a null slot. It is the factor every coil
                // count below is multiplied by, and it is written only inside this branch.
                if (opportunityItem.TBCoilSlot != null && (opportunityItem.TBCoilSlot.Equals("2") || opportunityItem.TBCoilSlot.Equals("Large") || opportunityItem.TBCoilSlot.Equals("Dual"))) opportunityItem.TBType = 2; else opportunityItem.TBType = 1;
                // Coils needed are the quantity divided by the coil size, rounded up, times
                // TBType. For example, weekly 48 with coil size 20 gives ceiling 2.4 = 3, and a
                // Dual slot doubles that to 6.
                opportunityItem.TBWeeklyCoilsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.GetWeeklyReplenValue()) / Convert.ToDecimal(opportunityItem.TBCoilSize)) * Convert.ToInt32(opportunityItem.TBType)).
                    ToString();

                // The remaining periods repeat the same formula with their own quantity. Bi-weekly
                // 96 over coil size 20 gives 5, doubled to 10 when TBType is 2.
                opportunityItem.TBBiWeeklyCoilsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.BiWeeklyReplen) / Convert.ToDecimal(opportunityItem.TBCoilSize)) * Convert.ToInt32(
                    opportunityItem.TBType)).ToString();

                opportunityItem.TBWeekly2xCoilsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen2x) / Convert.ToDecimal(opportunityItem.TBCoilSize)) * Convert.ToInt32(
                    opportunityItem.TBType)).ToString();

                opportunityItem.TBWeekly3xCoilsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen3x) / Convert.ToDecimal(opportunityItem.TBCoilSize)) * Convert.ToInt32(
                    opportunityItem.TBType)).ToString();

                opportunityItem.TBWeekly4xCoilsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen4x) / Convert.ToDecimal(opportunityItem.TBCoilSize)) * Convert.ToInt32(
                    opportunityItem.TBType)).ToString();

                opportunityItem.TBWeekly5xCoilsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen5x) / Convert.ToDecimal(opportunityItem.TBCoilSize)) * Convert.ToInt32(
                    opportunityItem.TBType)).ToString();
            }

            #region Work Station

            // GetFirst only tests whether the item has at least one workstation detail row with a
            // positive capacity and a bin size. The same filter is reused for every lookup below,
            // and the matched rows' OpportunityItemID equals the item's own ID.
            OpportunityItemDetail workstationsize = OpportunityItemDetail.GetFirst(
                "OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL",
                string.Empty,
                new object[] { opportunityItem.OpportunityItemID });

            // Without such a row the whole workstation section is skipped, and the WS fields keep
            // whatever values they already held.
            if (workstationsize != null)
            {
                // Picks the smallest-capacity row that can hold the whole weekly quantity. With
                // rows of capacity 20 and 50 and a weekly 48, the 20 row is passed over and the 50
                // row is chosen.
                var workstationWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                   {
                                                                                                                                                                       workstationsize
                                                                                                                                                                           .OpportunityItemID
                                                                                                                                                                   }).
                    OrderBy(q => q.WSMaxBinCapacity).
                    FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(opportunityItem.GetWeeklyReplenValue()));

                // When no single row is large enough, the largest-capacity row is used instead,
                // and the bin count computed below becomes greater than one.
                if (workstationWeekly == null)
                {
                    workstationWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                       {
                                                                                                                                                                           workstationsize
                                                                                                                                                                               .
                                                                                                                                                                               OpportunityItemID
                                                                                                                                                                       }).
                        OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
                }
                // Only the chosen row's bin size is recorded here; its capacity is used again in
                // the bins-needed step.
                opportunityItem.WSBinSizeWeekly = workstationWeekly.WSBinSize;

                // The same smallest-fitting-row selection runs for the bi-weekly quantity, which
                // Convert.ToInt32 parses from its string.
                var workstationBiWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                         {
                                                                                                                                                                             workstationsize
                                                                                                                                                                                 .
                                                                                                                                                                                 OpportunityItemID
                                                                                                                                                                         }).
                    OrderBy(q => q.WSMaxBinCapacity).
                    FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(opportunityItem.BiWeeklyReplen));

                // In the example, bi-weekly 96 exceeds both capacities 20 and 50, so this fallback
                // takes the 50 row.
                if (workstationBiWeekly == null)
                {
                    workstationBiWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                         {
                                                                                                                                                                             workstationsize
                                                                                                                                                                                 .
                                                                                                                                                                                 OpportunityItemID
                                                                                                                                                                         }).
                        OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
                }

                opportunityItem.WSBinSizeBiWeekly = workstationBiWeekly.WSBinSize;

                // The same selection runs for the twice-weekly share; with 24 and capacities 20
                // and 50 it takes the 50 row.
                var workstation2xWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                         {
                                                                                                                                                                             workstationsize
                                                                                                                                                                                 .
                                                                                                                                                                                 OpportunityItemID
                                                                                                                                                                         }).
                    OrderBy(q => q.WSMaxBinCapacity).
                    FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(opportunityItem.WeeklyReplen2x));

                if (workstation2xWeekly == null)
                {
                    workstation2xWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                           {
                                                                                                                                                                               workstationsize
                                                                                                                                                                                   .
                                                                                                                                                                                   OpportunityItemID
                                                                                                                                                                           }).
                        OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
                }

                opportunityItem.WSBinSize2xWeekly = workstation2xWeekly.WSBinSize;

                // The three-times-weekly share of 16 fits the 20 row in the example.
                var workstation3xWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                         {
                                                                                                                                                                             workstationsize
                                                                                                                                                                                 .
                                                                                                                                                                                 OpportunityItemID
                                                                                                                                                                         }).
                    OrderBy(q => q.WSMaxBinCapacity).
                    FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(opportunityItem.WeeklyReplen3x));

                if (workstation3xWeekly == null)
                {
                    workstation3xWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                           {
                                                                                                                                                                               workstationsize
                                                                                                                                                                                   .
                                                                                                                                                                                   OpportunityItemID
                                                                                                                                                                           }).
                        OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
                }

                opportunityItem.WSBinSize3xWeekly = workstation3xWeekly.WSBinSize;

                // The four-times share of 12 also takes the 20 row in the example.
                var workstation4xWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                         {
                                                                                                                                                                             workstationsize
                                                                                                                                                                                 .
                                                                                                                                                                                 OpportunityItemID
                                                                                                                                                                         }).
                    OrderBy(q => q.WSMaxBinCapacity).
                    FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(opportunityItem.WeeklyReplen4x));

                if (workstation4xWeekly == null)
                {
                    workstation4xWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                           {
                                                                                                                                                                               workstationsize
                                                                                                                                                                                   .
                                                                                                                                                                                   OpportunityItemID
                                                                                                                                                                           }).
                        OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
                }

                opportunityItem.WSBinSize4xWeekly = workstation4xWeekly.WSBinSize;

                // The five-times share of 10 takes the 20 row in the example.
                var workstation5xWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                         {
                                                                                                                                                                             workstationsize
                                                                                                                                                                                 .
                                                                                                                                                                                 OpportunityItemID
                                                                                                                                                                         }).
                    OrderBy(q => q.WSMaxBinCapacity).
                    FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(opportunityItem.WeeklyReplen5x));

                if (workstation5xWeekly == null)
                {
                    workstation5xWeekly = OpportunityItemDetail.GetList("OpportunityItemID = {0} AND WSMaxBinCapacity > 0 AND WSBinSize IS NOT NULL", string.Empty, new object[]
                                                                                                                                                                           {
                                                                                                                                                                               workstationsize
                                                                                                                                                                                   .
                                                                                                                                                                                   OpportunityItemID
                                                                                                                                                                           }).
                        OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
                }

                opportunityItem.WSBinSize5xWeekly = workstation5xWeekly.WSBinSize;

                // Bins needed divide each quantity by the capacity of the row chosen for it and
                // round up: 48 / 50 gives 1, 96 / 50 gives 2 and 16 / 20 gives 1. A row picked by
                // the fit test yields at most 1; larger counts come only from the largest-row
                // fallback.
                opportunityItem.WSWeeklyBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.GetWeeklyReplenValue()) / workstationWeekly.WSMaxBinCapacity).ToString();

                opportunityItem.WSBiWeeklyBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.BiWeeklyReplen) / workstationBiWeekly.WSMaxBinCapacity)
                    .ToString();

                opportunityItem.WSWeekly2xBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen2x) / workstation2xWeekly.WSMaxBinCapacity).
                    ToString();

                opportunityItem.WSWeekly3xBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen3x) / workstation3xWeekly.WSMaxBinCapacity).
                    ToString();

                opportunityItem.WSWeekly4xBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen4x) / workstation4xWeekly.WSMaxBinCapacity).
                    ToString();

                opportunityItem.WSWeekly5xBinsNeeded = Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen5x) / workstation5xWeekly.WSMaxBinCapacity).
                    ToString();
            }

            #endregion

            #region ProLock

            // Locker counts are computed only when a locker size is present and differs from NA.
            // Unlike the sections above, these fields are not cleared first and PLPushover is not
            // checked, so an item that skips this block keeps its previous PL values.
            if (!string.IsNullOrEmpty(opportunityItem.PLLockerSize) && NA != opportunityItem.PLLockerSize)
            {
                // highprolock selects the formula. When it is true, each count is the quantity
                // times the locker size; dividing by 1 leaves the product unchanged, so the
                // ceiling only matters for fractional quantities. When it is false, the product is
                // divided by PLMaxLockerCapacity.
                if (highprolock)
                {
                    // For example, weekly 48 with locker size 2 gives 96.
                    opportunityItem.PLWeeklyBinsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.GetWeeklyReplenValue()) * Convert.ToInt32(opportunityItem.PLLockerSize) / 1)).
                        ToString();

                    opportunityItem.PLBiWeeklyBinsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.BiWeeklyReplen) * Convert.ToInt32(opportunityItem.PLLockerSize) / 1))
                        .ToString();

                    opportunityItem.PLWeekly2xBinsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen2x) * Convert.ToInt32(opportunityItem.PLLockerSize) / 1)).
                        ToString();

                    opportunityItem.PLWeekly3xBinsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen3x) * Convert.ToInt32(opportunityItem.PLLockerSize) / 1)).
                        ToString();

                    opportunityItem.PLWeekly4xBinsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen4x) * Convert.ToInt32(opportunityItem.PLLockerSize) / 1)).
                        ToString();

                    opportunityItem.PLWeekly5xBinsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen5x) * Convert.ToInt32(opportunityItem.PLLockerSize) / 1)).
                        ToString();
                }
                else
                {
                    // Weekly 48 with locker size 2 and PLMaxLockerCapacity 10 gives 96 / 10 = 9.6,
                    // rounded up to 10. Convert.ToInt32 throws FormatException on a non-numeric
                    // locker size.
                    opportunityItem.PLWeeklyBinsNeeded = (Math.Ceiling(
                        Convert.ToDecimal(opportunityItem.GetWeeklyReplenValue()) * Convert.ToInt32(opportunityItem.PLLockerSize) /
                                         opportunityItem.PLMaxLockerCapacity)).ToString();

                    opportunityItem.PLBiWeeklyBinsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.BiWeeklyReplen) * Convert.ToInt32(opportunityItem.PLLockerSize) /
                                                                         opportunityItem.PLMaxLockerCapacity)).ToString();

                    opportunityItem.PLWeekly2xBinsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen2x) * Convert.ToInt32(opportunityItem.PLLockerSize) /
                                                                         opportunityItem.PLMaxLockerCapacity)).ToString();

                    opportunityItem.PLWeekly3xBinsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen3x) * Convert.ToInt32(opportunityItem.PLLockerSize) /
                                                                         opportunityItem.PLMaxLockerCapacity)).ToString();

                    opportunityItem.PLWeekly4xBinsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen4x) * Convert.ToInt32(opportunityItem.PLLockerSize) /
                                                                         opportunityItem.PLMaxLockerCapacity)).ToString();

                    opportunityItem.PLWeekly5xBinsNeeded = (Math.Ceiling(Convert.ToDecimal(opportunityItem.WeeklyReplen5x) * Convert.ToInt32(opportunityItem.PLLockerSize) /
                                                                         opportunityItem.PLMaxLockerCapacity)).ToString();
                }
            }

            #endregion
        }

        /// <summary>
        ///     Imports and inserts a sales item as found in this particular template only. Determines whether item is new or old.
        /// </summary>
        public static void ImportpSalesItem(DataTable dt, ref int succeededRowsCount, ref int failedRowsCount, ref StringBuilder failedRows)
        {
            // Stays null when no table is given, which ends the method before the counters are
            // touched.
            IList<SalesItemData> salesItems = null;

            if (dt != null)
            {
                // Each row becomes a SalesItemData by reading string columns by their header
                // names. Field<string> throws if a named column is missing or holds a non-string
                // type. It returns null for a DBNull cell, which the emptiness checks below treat
                // as missing.
                salesItems = dt.AsEnumerable().Select(x => new SalesItemData
                                                               {
                                                                   ManufacturerName = x.Field<string>("Manufacturer Name"),
                                                                   MfrPartNumber = x.Field<string>("Manufacturer Part Number"),
                                                                   ItemDescription = x.Field<string>("Description"),
                                                                   DefaultIssueType = x.Field<string>("Default Issue Type"),
                                                                   CustomerItemNumber = x.Field<string>("Primary Item Number"),
                                                                   ItemLength = x.Field<string>("Length In Inches"),
                                                                   ItemWidth = x.Field<string>("Width In Inches"),
                                                                   ItemHeight = x.Field<string>("Height In Inches"),
                                                                   ItemWeight = x.Field<string>("Weight In Pounds"),
                                                                   PSBinSize = x.Field<string>("ProStock Bin Size"),
                                                                   PSPieBin = x.Field<string>("Pie Bin?"),
                                                                   TBCoilSize = x.Field<string>("ToolBox Coil Size"),
                                                                   TBCoilSlot = x.Field<string>("Single/Large/Dual/Mini V-Channel"),
                                                                   TBRiser = x.Field<string>("Riser?"),
                                                                   TBFlipBar = x.Field<string>("Flip Bar?"),
                                                                   TBVerticalPartition = x.Field<string>("Vertical Partition?"),
                                                                   PLLockerSize = x.Field<string>("ProLock Locker Size"),
                                                                   PLMaxLockerCapacity = x.Field<string>("Max ProLock Locker Capacity (Put 1 for High Security)"),
                                                                   Notes = x.Field<string>("Notes")
                                                               }).ToList();


            }

            if (salesItems == null)
            {
                // Returns without resetting succeededRowsCount, failedRowsCount or failedRows, so
                // the caller sees the values it passed in.
                return;
            }

            // The first mapped row holds column titles rather than data. The table must contain at
            // least that row, because RemoveAt(0) on an empty list throws
            // ArgumentOutOfRangeException.
            salesItems.RemoveAt(0);//remove column title

            // rowIndex is the spreadsheet row number reported for failures: the first item after
            // the title row is 12, the next 13, and so on.
            var rowIndex = 12;//start to import from the row index 12 of excel file
            var isValid = false;
            // The counters are reset here, but failedRows is appended to as passed in and is never
            // cleared.
            failedRowsCount = 0;
            succeededRowsCount = 0;

            foreach (var salesItem in salesItems)
            {
                // A row is rejected without any lookup when it has no customer item number and
                // also lacks any of manufacturer name, part number or default issue type. A
                // customer item number alone is enough to pass on, and so are all three of the
                // others together.
                if (string.IsNullOrEmpty(salesItem.CustomerItemNumber) && (string.IsNullOrEmpty(salesItem.ManufacturerName) || string.IsNullOrEmpty(salesItem.MfrPartNumber) || string.IsNullOrEmpty(salesItem.DefaultIssueType)))
                {
                    isValid = false;
                }
                else
                {
                    // For rows that pass the field check, the return value of
                    // CheckAndCreatepSalesItem alone marks the row as succeeded or failed.
                    isValid = CheckAndCreatepSalesItem(salesItem);
                }

                if (isValid)
                {
                    succeededRowsCount++;
                }
                else
                {
                    // Failed row numbers build a comma-separated list with a trailing comma; for
                    // example, rows 12 and 14 give "12,14,".
                    failedRows.Append(rowIndex + ",");
                    failedRowsCount++;
                }

                // rowIndex is incremented for every item, passed or failed, so the reported number
                // keeps step with the spreadsheet row.
                rowIndex++;
            }
        }
    }
}
