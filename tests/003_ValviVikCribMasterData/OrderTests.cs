/*
 * Exercises purchase orders, sales tax, kits, serial and work order statuses, and maintenance
 * dates against the shared test database. Most tests make rows through Stock, EntityTests or
 * direct SQL, drive the data objects, and read the results back with CribMasterDatabase.Scalar.
 * The work order test instead runs AssignAndClose, which does all its steps with one
 * TransactionContext. The SalesTax setting is set back in a finally block, since other tests in
 * the collection read the same settings.
 */
using System;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>Purchase orders, kit components, serial statuses and work orders.</summary>
    [Collection("CribMaster database")]
    public class OrderTests
    {
        [Fact]
        public void OrderStatusMovesOnlyAlongItsTransitions()
        {
            // Ordered to Partial is found only with the partial-receipts flag. The no-receipts
            // flag, and a move back to Requested, both give null.
            Assert.NotNull(POStatusTransition.GetStatusTransition(POStatuses.Ordered, POStatuses.Partial, POStatusTransitionFlags.RECEIPTS_PARTIAL));
            Assert.Null(POStatusTransition.GetStatusTransition(POStatuses.Ordered, POStatuses.Partial, POStatusTransitionFlags.RECEIPTS_NONE));
            Assert.Null(POStatusTransition.GetStatusTransition(POStatuses.Ordered, POStatuses.Requested, POStatusTransitionFlags.None));
            // Requested to Approved exists and carries the approval-limit check flag.
            Assert.True(POStatusTransition.GetStatusTransition(POStatuses.Requested, POStatuses.Approved, POStatusTransitionFlags.None)
                .IsFlagSet(POStatusTransitionFlags.CHECKAPPROVALLIMIT));
        }

        [Fact]
        public void OrderLineCanBeRemovedUntilReceivedAndGoesWithItsOrder()
        {
            EntityTests.NewVendor("PV1", "Parts Co");
            PO order = PO.Create();
            order.PONumber = 5001;
            order.Vendor = "PV1";
            order.POStatusNo = (short)POStatuses.Ordered;
            // Reassigned because Save returns the stored order, which PODETAIL.Create then takes.
            order = order.Save();
            PODETAIL line = PODETAIL.Create(order);
            line.Quantity = 3;
            line = line.Save();
            // The line was given no vendor, so the test expects it to carry the order's PV1.
            Assert.Equal("PV1", CribMasterDatabase.Scalar("SELECT VendorNumber FROM PODETAIL WHERE PONumber = 5001"));

            Assert.True(order.CanRemove(line));
            Assert.False(order.CanUnreceive(line));
            // Received is set only in memory and never saved. CanRemove and CanUnreceive are
            // expected to flip on it alone.
            line.Received = DateTime.Now;
            Assert.False(order.CanRemove(line));
            Assert.True(order.CanUnreceive(line));

            PO.DeleteByKey(5001);
            Assert.Equal(0L, CribMasterDatabase.Scalar("SELECT COUNT(*) FROM PODETAIL WHERE PONumber = 5001"));
        }

        [Fact]
        public void OrderLineOfANonTaxableSupplierCarriesNoSalesTax()
        {
            Stock.Item("TX1");
            // Two alternate vendors of TX1, one taxable and one not. LAST_INSERT_ID gives their
            // new keys, which are converted because Scalar returns an object.
            int taxable = Convert.ToInt32(CribMasterDatabase.Scalar("INSERT INTO ALTVENDOR (ItemNumber, VendorNumber, Cost, SalesTaxable) VALUES ('TX1', 'VTX1', 4, 1); SELECT LAST_INSERT_ID()"));
            int exempt = Convert.ToInt32(CribMasterDatabase.Scalar("INSERT INTO ALTVENDOR (ItemNumber, VendorNumber, Cost, SalesTaxable) VALUES ('TX1', 'VTX2', 4, 0); SELECT LAST_INSERT_ID()"));
            GlobalSettingsCache.Write("Options", "SalesTax", "10");
            try
            {
                PendingOrder line = PendingOrder.Create();
                line.Quantity = 5;
                line.Cost = 4m;
                line.AltVendorNo = taxable;
                // With the SalesTax option at 10, 5 × 4 = 20 gives the expected 2.
                Assert.Equal(2m, line.TotalSalesTax);

                line.AltVendorNo = exempt;
                // Changing only AltVendorNo to the non-taxable vendor is expected to drop the tax
                // to 0.
                Assert.Equal(0m, line.TotalSalesTax);
            }
            finally
            {
                GlobalSettingsCache.Write("Options", "SalesTax", "0");
            }
        }

        [Fact]
        public void KitComponentsAreNumberedAndSummedPerItem()
        {
            Stock.Item("KC1");
            Stock.Item("KC2");
            INVENTRY kit = Stock.Item("KIT1");
            kit.AddItemToKit("KC1", 2);
            kit.AddItemToKit("KC2", 1);
            kit.Save();

            Assert.Equal(2, KIT.GetBOMQuantity("KIT1", "KC1"));
            // Two components are expected to be numbered up to 2. The int literal matches the
            // column's boxed type.
            Assert.Equal(2, CribMasterDatabase.Scalar("SELECT MAX(KitSequence) FROM KIT WHERE KitNumber = 'KIT1'"));
            Assert.Equal("Item KC2", CribMasterDatabase.Scalar("SELECT Description1 FROM KIT WHERE KitNumber = 'KIT1' AND ItemNumber = 'KC2'"));
        }

        [Fact]
        public void KitComponentNeedsAQuantity()
        {
            INVENTRY kit = Stock.Item("KIT2");
            // The kit is given itself as a component with quantity 0. Only the new detail line's
            // validity is checked, and nothing is saved.
            kit.AddItemToKit("KIT2", 0);
            Assert.False(kit.KitDetails[0].IsValid);
        }

        [Fact]
        public void SerialStatusChangesFollowTheTransitionTable()
        {
            // Unassigned to CheckedIn is a listed transition with no flags. Scrapped to CheckedOut
            // is not.
            Assert.NotNull(SerialStatusTransition.GetStatusTransition((int)GaugeStatuses.Unassigned, (int)GaugeStatuses.CheckedIn, 0));
            Assert.Null(SerialStatusTransition.GetStatusTransition((int)GaugeStatuses.Scrapped, (int)GaugeStatuses.CheckedOut, 0));
            Assert.True(SerialStatusTransition.StatusAllowsCribBin(GaugeStatuses.CheckedIn));
            Assert.False(SerialStatusTransition.StatusAllowsCribBin(GaugeStatuses.Scrapped));
        }

        [Fact]
        public void NewSerialIsStoredUnassigned()
        {
            // INSERT IGNORE adds item type 2 only if it is missing. This runs before the item is
            // made Durable and serialized.
            CribMasterDatabase.Scalar("INSERT IGNORE INTO ITEMTYPE (ItemType) VALUES (2)");
            INVENTRY item = Stock.Item("SI1");
            item.ItemType = (short)ItemTypes.Durable;
            item.Serialized = 1;
            item.Save();
            ItemSerial serial = ItemSerial.Create();
            serial.SerialID = "SN-1";
            serial.ItemNumber = "SI1";
            serial.Save();
            // No Status was set on the serial, and the stored value is expected to be 0.
            Assert.Equal(0, CribMasterDatabase.Scalar("SELECT Status FROM ITEMSERIAL WHERE SerialID = 'SN-1'"));
        }

        /// <summary>Opens a work order, assigns and closes it (on the server, in one transaction).</summary>
        [Serializable]
        public class AssignAndClose : TransactionalCommand<AssignAndClose, string>
        {
            /// <summary>
            /// _arg arrives as the value given to Execute and is used in both status changes. The
            /// last line overwrites it with the new work order number, which the test then queries
            /// by.
            /// </summary>
            protected override void Execute(TransactionContext context)
            {
                // The cast picks the Create overload that takes a WODef.
                WO wo = WO.Create(context, (WODef)null, null);
                WO.SetStatus(context, wo, (short)WOStatus.Statuses.Assigned, _arg, DateTime.Now, null, 0);
                WO.SetStatus(context, wo, (short)WOStatus.Statuses.Closed, _arg, DateTime.Now, null, 0);
                _arg = wo.WONo.ToString();
            }
        }

        [Fact]
        public void WorkOrderStatusChangesAreRecorded()
        {
            // The type and status rows the work order will point at are added only if absent.
            CribMasterDatabase.Scalar("INSERT IGNORE INTO WOTYPE (WOTypeNo) VALUES (0)");
            foreach (int status in new[] { 0, 1, 5 })
                CribMasterDatabase.Scalar("INSERT IGNORE INTO WOSTATUS (WOStatusNo) VALUES (" + status + ")");
            string woNo = AssignAndClose.Execute("EMP1");

            // Creation plus the two SetStatus calls are expected to leave three history rows, 0, 1
            // and 5, in insert order.
            Assert.Equal("0,1,5", CribMasterDatabase.Scalar("SELECT GROUP_CONCAT(WOStatusNo ORDER BY WOStatusHistoryNo) FROM WOSTATUSHISTORY WHERE WONo = " + woNo));
            Assert.Equal(5, Convert.ToInt32(CribMasterDatabase.Scalar("SELECT WOStatusNo FROM WO WHERE WONo = " + woNo)));
            Assert.NotNull(CribMasterDatabase.Scalar("SELECT DateClosed FROM WO WHERE WONo = " + woNo));
        }

        [Fact]
        public void NextMaintenanceDateFollowsTheInterval()
        {
            DateTime? next;
            // From 20 January, semimonthly moves to 1 February. Two weeks is 20 + 14 = 34 January,
            // that is 3 February. A 0-day interval gives false.
            Assert.True(WO.CalcNextDate(new DateTime(2024, 1, 20), WO.IntervalTypes.Semimonthly, 1, out next));
            Assert.Equal(new DateTime(2024, 2, 1), next);
            Assert.True(WO.CalcNextDate(new DateTime(2024, 1, 20), WO.IntervalTypes.Weeks, 2, out next));
            Assert.Equal(new DateTime(2024, 2, 3), next);
            Assert.False(WO.CalcNextDate(new DateTime(2024, 1, 20), WO.IntervalTypes.Days, 0, out next));
        }
    }
}
