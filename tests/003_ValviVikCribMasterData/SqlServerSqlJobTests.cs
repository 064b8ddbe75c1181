/*
 * Runs business-layer jobs against the shared CribMaster test database and checks the rows they
 * leave. Each test seeds rows with raw SQL through Scalar, runs a command, a Save or a factory,
 * then reads single values back through Scalar for the asserts. The work-order test goes through a
 * TransactionalCommand whose Execute calls SetWOItemQuantity and then CheckRunUnits on one
 * context. The other tests drive AltVendor, ToolBag and DataDictionary directly.
 */
using System;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>
    /// Jobs whose own SQL is SQL Server's (UPDATE ... FROM, TOP, DATEPART, [names], an inline primary
    /// key constraint): work-order item quantities, the run-units schedule, the alternate vendor's cost
    /// on open order lines, the suggested tool bag and user-defined validation tables.
    /// </summary>
    [Collection("CribMaster database")]
    public class SqlServerSqlJobTests
    {
        /// <summary>Sets the work order's item quantities and dates the run-units schedule (on the server, in a transaction).</summary>
        [Serializable]
        public class WorkOrderQuantities : TransactionalCommand<WorkOrderQuantities, int>
        {
            /// <summary>
            /// Runs inside the transaction the command opens; _arg is the value handed to the
            /// static Execute, 2701 in the test below.
            /// </summary>
            protected override void Execute(TransactionContext context)
            {
                // Quantities are set before run units are checked; both calls share the context,
                // so they commit or roll back together.
                WO.SetWOItemQuantity(context, _arg, 5);
                WO.CheckRunUnits(context);
            }
        }

        /// <summary>
        /// Serves both the multi-statement seeding inserts and the single-value reads the asserts
        /// compare.
        /// </summary>
        static object Scalar(string sql)
        {
            return CribMasterDatabase.Scalar(sql);
        }

        [Fact]
        public void WorkOrderQuantityMultipliesItsIssuedItemsAndRunUnitsDateTheDueSchedules()
        {
            Stock.Item("WQ27A");
            Stock.Item("WQ27B");
            // Action code AC27I has IssueOption 1 and AC27N has 0. Task item 2701 has quantity 2
            // and 2702 has 3. Asset 2701 has 120 run units and asset 2702 has 50, and both
            // schedules are due at 100.
            Scalar("INSERT INTO ACTIONCODE (ActionCode, IssueOption) VALUES ('AC27I', 1), ('AC27N', 0);" +
                "INSERT INTO TASKITEM (TaskItemNo, ActionCode, TaskItemQuantity) VALUES (2701, 'AC27I', 2), (2702, 'AC27N', 3);" +
                "INSERT INTO WOTASKITEM (WONo, TaskItemNo, ItemNumber, TaskQuantity) VALUES (2701, 2701, 'WQ27A', 1), (2701, 2702, 'WQ27B', 1);" +
                "INSERT INTO ASSET (AssetNo, AssetRunUnits) VALUES (2701, 120), (2702, 50);" +
                "INSERT INTO WODEFSCHEDULE (WODefScheduleNo, AssetNo, IntervalType, NextRunUnits) VALUES (2701, 2701, 5, 100), (2702, 2702, 5, 100)");

            WorkOrderQuantities.Execute(2701);

            // WQ27A's task item issues (option 1), so its quantity 1 becomes 2 × 5 = 10; WQ27B's
            // action code has option 0, so it stays 1.
            Assert.Equal(10, Scalar("SELECT TaskQuantity FROM WOTASKITEM WHERE WONo = 2701 AND ItemNumber = 'WQ27A'"));
            Assert.Equal(1, Scalar("SELECT TaskQuantity FROM WOTASKITEM WHERE WONo = 2701 AND ItemNumber = 'WQ27B'"));
            // Asset 2701 is at 120, past its NextRunUnits of 100, so its schedule is dated today;
            // asset 2702 at 50 has not reached it, so the date stays null.
            Assert.Equal(DateTime.Today, Scalar("SELECT NextWODate FROM WODEFSCHEDULE WHERE WODefScheduleNo = 2701"));
            Assert.Equal(DBNull.Value, Scalar("SELECT NextWODate FROM WODEFSCHEDULE WHERE WODefScheduleNo = 2702"));
        }

        [Fact]
        public void AlternateVendorsNewCostGoesToItsOpenOrderLinesOnly()
        {
            Stock.Item("AV27");
            // LAST_INSERT_ID returns the alternate vendor row's generated key, which both order
            // lines below use as AltVendorNo.
            int rec = Convert.ToInt32(Scalar("INSERT INTO ALTVENDOR (ItemNumber, VendorNumber, Cost) VALUES ('AV27', 'V27', 1); SELECT LAST_INSERT_ID()"));
            // Two lines at cost 1 on one order: one not yet received (Received NULL) and one
            // received now.
            Scalar(string.Format("INSERT INTO PO (PONumber, Type) VALUES (2701, 0);" +
                "INSERT INTO PODETAIL (PONumber, Item, AltVendorNo, Cost, Received) VALUES (2701, 'AV27', {0}, 1, NULL), (2701, 'AV27', {0}, 1, NOW())", rec));

            AltVendor vendor = AltVendor.Get(rec);
            vendor.Cost = 12.5m;
            // Set before Save so the new cost is carried to the vendor's order lines.
            vendor.UpdateOpenPOCost = true;
            vendor.Save();

            // Only the unreceived line takes 12.5; the received one keeps its cost of 1.
            Assert.Equal(12.5m, Scalar("SELECT Cost FROM PODETAIL WHERE PONumber = 2701 AND Received IS NULL"));
            Assert.Equal(1m, Scalar("SELECT Cost FROM PODETAIL WHERE PONumber = 2701 AND Received IS NOT NULL"));
        }

        [Fact]
        public void SuggestedToolBagHoldsTheItemsIssuedToTheWorkerAtLeastTenTimesAroundThisHour()
        {
            // Over 12 rounds TB27A is issued 12 times now, TB27C 9 times now (i below 9), and
            // TB27B 12 times as ISSRT dated 90 days back. The doubled quote makes the worker
            // TB27'S.
            for (int i = 0; i < 12; i++)
                Scalar("INSERT INTO TRANS (Item, IssuedTo, TypeDescription, Transdate) VALUES ('TB27A', 'TB27''S', 'ISSUE', NOW()), ('TB27B', 'TB27''S', 'ISSRT', NOW() - INTERVAL 90 DAY)" +
                    (i < 9 ? ", ('TB27C', 'TB27''S', 'ISSUE', NOW())" : string.Empty));

            // Nine issues leave TB27C short of ten, and TB27B, which differs in both type and
            // date, is not taken either.
            ToolBag bag = ToolBag.GetSuggestedToolbag("TB27'S");

            // The window is this hour give or take three, across midnight too.
            Assert.Equal("TB27A", Assert.Single(bag.ToolBagDetailList).ItemNumber);
        }

        [Fact]
        public void UserTableFieldCreatesItsValidationTableKeyedByTheField()
        {
            // A field of length 20 on CRAFTCODE whose validation is a user table; Save is what
            // builds that table.
            DataDictionary field = DataDictionary.Create();
            field.BaseTable = "CRAFTCODE";
            field.ColumnSuffix = "COLOR27";
            field.FieldLength = 20;
            field.ColumnLabel = "Color";
            field.ValidationTableType = (int)ValidationTableTypes.UserTable;
            field.Save();

            // DATABASE() limits the lookup to the current schema; the table name is the
            // lower-cased suffix with a udt prefix, and its primary key is the UDF-prefixed field.
            Assert.Equal("UDFCOLOR27", Scalar("SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'udtcolor27' AND COLUMN_KEY = 'PRI'"));
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'udtcolor27' AND COLUMN_NAME = 'UDFCOLOR27Description'"));
        }
    }
}
