/*
 * Copies one imported record, read through dynamic member access, onto an existing STATION entity,
 * field by field. Plain values are assigned directly, and the others pass through the class's
 * string converter helpers, which pick the target type. Because rec is dynamic, member names and
 * conversions are resolved only at run time, so a missing member or an unconvertible value throws
 * then rather than at compile time.
 */
using System.Data.SqlClient;
using ValviVik.CribMaster.Data;

namespace PrireZa.ImportManager.Data.Util
{
    public partial class Utilities
    {
        /// <summary>
        /// Writes into s in place and returns nothing. Assignments run in order, so if one throws
        /// partway through, s keeps the fields already copied and its later fields are left
        /// unchanged.
        /// </summary>
        public static void CopyStationData(dynamic rec, STATION s)
        {
            // Direct assignments convert rec's value to the property's type at run time and throw
            // if that type doesn't fit.
            s.CribBin = rec.CribBin;
            s.Comments = rec.Comments;
            // The helper named in each call fixes the target width. For example, Crib uses the
            // short converter, while CountType and Consignment use GetIntValueFromString.
            s.Crib = GetShortValueFromString(rec.Crib);
            s.Bin = rec.Bin;
            s.Item = rec.Item;
            s.MinOrder = GetIntegerValueFromString(rec.MinOrder);
            s.StopOrdering = GetBooleanValueFromString(rec.StopOrdering);
            s.OverrideOrderPoint = GetIntegerValueFromString(rec.OverrideOrderPoint);
            s.Maximum = GetIntegerValueFromString(rec.Maximum);
            s.OverrideOrderQuantity = GetIntegerValueFromString(rec.OverrideOrderQuantity);
            s.OverrideAvgLeadTime = GetIntegerValueFromString(rec.OverrideAvgLeadTime);
            s.OverrideMaxLeadTime = GetIntegerValueFromString(rec.OverrideMaxLeadTime);
            s.OverrideMonthlyUsage = GetIntegerValueFromString(rec.OverrideMonthlyUsage);
            s.OverrideSafetyStock = GetIntegerValueFromString(rec.OverrideSafetyStock);
            s.BinCapacity = GetIntegerValueFromString(rec.BinCapacity);
            s.StockFromCribBin = rec.StockFromCribBin;
            s.CountType = GetIntValueFromString(rec.CountType);
            s.OverrideDefaultQty = GetIntegerValueFromString(rec.OverrideDefaultQty);
            s.Consignment = GetIntValueFromString(rec.Consignment);
            s.OverrideIssuePrice = GetDecimalValueFromString(rec.OverrideIssuePrice);
            s.PriceType = GetShortValueFromString(rec.PriceType);
            s.StationAutoPurchase = GetBooleanValueFromString(rec.StationAutoPurchase);
            s.CriticalPoint = GetIntegerValueFromString(rec.CriticalPoint);
            s.IsSurplus = GetBooleanValueFromString(rec.IsSurplus);
            s.OverrideExcessFloor = GetIntegerValueFromString(rec.OverrideExcessFloor);
            // BinType is the only field mapped through getBintype rather than a FromString
            // converter.
            s.BinType = getBintype(rec.BinType);
            s.StationCheckOutTimeLimit = GetShortValueFromString(rec.StationCheckOutTimeLimit);
            s.StorageSpace = GetShortValueFromString(rec.StorageSpace);
            s.CribSpaceId = GetIntegerValueFromString(rec.CribSpaceId);
            s.PrimaryCribBin = rec.PrimaryCribBin;
            s.AutoDelete = GetBooleanValueFromString(rec.AutoDelete);
            s.FIFOTrackingOption = GetByteValueFromString(rec.FIFOTrackingOption);
            s.OvrAltVendorNo = GetIntegerValueFromString(rec.OvrAltVendorNo);
            s.StopIssue = GetBooleanValueFromString(rec.StopIssue);
            s.OvrCycleCountClassNo = GetIntegerValueFromString(rec.OvrCycleCountClassNo);
            s.StationLotNo = GetIntegerValueFromString(rec.StationLotNo);
            // ConsignmentOption, like FIFOTrackingOption, goes through the byte converter.
            s.ConsignmentOption = GetByteValueFromString(rec.ConsignmentOption);
        }
    }
}
