using System;
using System.Collections.Generic;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.BOL.Util
{
    /// <summary>
    /// Steps that several stock jobs share: write a transaction, move a bin's quantity, move a
    /// lot's quantity. Every step runs inside the caller's transaction.
    /// </summary>
    internal static class StockHelper
    {
        /// <summary>
        /// The employee recorded as author of a transaction.
        /// </summary>
        internal static string CurrentEmployeeId
        {
            get { return ContextHelper.UserID; }
        }

        internal static DateTime Now
        {
            get { return DateTimeHelper.CurrentTime; }
        }

        /// <summary>
        /// Reads a bin again inside the transaction; the bin must exist.
        /// </summary>
        internal static STATION GetStation(string cribBin)
        {
            STATION station = string.IsNullOrEmpty(cribBin) ? null : WORMapperBusinessBase<STATION>.Get(cribBin);
            if (station == null)
                throw new InvalidOperationException(string.Format("Crib bin '{0}' does not exist.", cribBin));
            return station;
        }

        /// <summary>
        /// A transaction of the bin: type, quantity (signed as the type wants it), unit cost of the
        /// bin, author and current crib.
        /// </summary>
        internal static TRANS NewTrans(STATION station, string type, int quantity)
        {
            TRANS trans = TRANS.Create(station, type);
            trans.Quantity = quantity;
            trans.Crib = station.Crib;
            trans.Employee = CurrentEmployeeId;
            decimal price = station.IssuePrice;
            trans.Cost = price * quantity;
            return trans;
        }

        /// <summary>
        /// Writes the transaction, the bin's new quantity (delta added) and the lot's quantity.
        /// </summary>
        internal static void Post(TransactionContext context, STATION station, TRANS trans, int binDelta, IBatchId batch)
        {
            if (binDelta != 0)
            {
                int newQty = station.BinQuantity.GetValueOrDefault() + binDelta;
                if (newQty < 0)
                    throw new InvalidOperationException(string.Format("Insufficient stock in bin '{0}': {1} on hand, {2} needed.",
                        station.CribBin, station.BinQuantity.GetValueOrDefault(), -binDelta));
                station.BinQuantity = newQty;
            }
            trans.Binqty = station.BinQuantity;
            if (batch != null)
                trans.UpdateAndSetBatchId(context, batch);
            else
                trans.Update(context);
            AdjustLot(trans);
            if (station.IsDirty)
                station.Update(context);
        }

        /// <summary>
        /// Moves the quantity of the transaction's lot (the lot number's own rule for its type).
        /// </summary>
        internal static void AdjustLot(TRANS trans)
        {
            if (!trans.LotNo.HasValue || trans.LotNo.Value == 0)
                return;
            LotNumber lot = WORMapperBusinessBase<LotNumber>.Get(trans.LotNo.Value);
            if (lot != null)
                lot.AdjustLotNumber(trans);
        }

        /// <summary>
        /// Sets a serial's status (and bin) through the serial status setter of this layer.
        /// </summary>
        internal static void SetSerialStatus(TransactionContext context, string serialId, GaugeStatuses status, string cribBin, string employeeId)
        {
            if (string.IsNullOrEmpty(serialId))
                return;
            ItemSerial serial = WORMapperBusinessBase<ItemSerial>.Get(serialId);
            if (serial == null)
                throw new InvalidOperationException(string.Format("Serial ID '{0}' does not exist.", serialId));
            Managers.SerialItemManager.StatusSetter setter = Managers.SerialItemManager.StatusSetter.Create(serial);
            setter.Flags |= SerialStatusTransitionFlags.Privileged;
            setter.Status = status;
            setter.CribBin = cribBin;
            setter.EmployeeId = employeeId;
            setter.Update(context);
        }

        internal static bool RuleFails(Csla.Validation.RuleArgs e, string message)
        {
            e.Description = message;
            return false;
        }

        /// <summary>
        /// The rule of a line of a lot-tracked bin (or transfer): it needs its lot.
        /// </summary>
        internal static bool LotNumberGiven(Csla.Validation.RuleArgs e, bool trackLotNumber, int? lotNo, string item)
        {
            if (trackLotNumber && lotNo.GetValueOrDefault() == 0)
                return RuleFails(e, string.Format("A lot number is required for item '{0}'.", item));
            return true;
        }
    }
}
