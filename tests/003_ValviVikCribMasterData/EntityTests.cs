/*
 * Runs the product's entities through the data portal against the shared test database, which the
 * "CribMaster database" collection fixture creates once per process. Rows written by one test stay
 * visible to the others, so the tests use keys of their own (V1, V3, RS1, LI1 and so on). Each
 * test builds or changes entities with Create, Get and Save. It then checks the outcome on the
 * entity (IsValid, BrokenRulesCollection) or reads the table directly through
 * CribMasterDatabase.Scalar. Save hands back the saved object, so a test that keeps working on an
 * entity assigns the result of Save back to its variable.
 */
using System.Linq;
using Csla;
using Csla.Validation;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Util;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>Entities through the data portal: create, save, fetch, delete, rules and referential integrity.</summary>
    [Collection("CribMaster database")]
    public class EntityTests
    {
        /// <summary>
        /// Creates and saves a vendor and returns the object Save hands back; two tests below use
        /// it to put a vendor row in place.
        /// </summary>
        internal static VENDOR NewVendor(string number, string name)
        {
            VENDOR vendor = VENDOR.Create();
            vendor.VendorNumber = number;
            vendor.VendorName = name;
            return vendor.Save();
        }

        [Fact]
        public void CreatesFetchesSavesAndDeletesAnEntity()
        {
            NewVendor("V1", "Acme");
            // Scalar reads the table directly, so this shows the save reached the database and not
            // only the object.
            Assert.Equal("Acme", CribMasterDatabase.Scalar("SELECT VendorName FROM VENDOR WHERE VendorNumber = 'V1'"));

            VENDOR vendor = VENDOR.Get("V1");
            vendor.VendorName = "Acme Tools";
            vendor.Save();
            // The vendor is fetched again rather than read from the local object, which shows the
            // rename was persisted.
            Assert.Equal("Acme Tools", VENDOR.Get("V1").VendorName);

            VENDOR.DeleteByKey("V1");
            // Get returns null for a key that has no row.
            Assert.Null(VENDOR.Get("V1"));
        }

        [Fact]
        public void RequiredFieldLeftEmptyIsRefused()
        {
            Stock.Crib(10);
            // The new crib uses member 11, so the final Get can show that no row was written for
            // it.
            Crib crib = Crib.Create();
            crib.CribMember = 11;
            crib.Name = "No site";
            // A new crib takes the default site; the site is cleared here.
            crib.SiteID = null;
            // Clearing SiteID breaks a rule, and the first broken rule must name SiteID.
            Assert.False(crib.IsValid);
            Assert.Contains("SiteID", crib.BrokenRulesCollection[0].Property);
            // Saving an invalid object throws a ValidationException or a subclass of it, hence
            // ThrowsAny; the Get below confirms that nothing was stored.
            Assert.ThrowsAny<ValidationException>(() => crib.Save());
            Assert.Null(Crib.Get((short)11));
        }

        [Fact]
        public void ScheduleRecountsItsReportsWhenOneIsChosen()
        {
            // The factory is a static member, so it stays set for any later test in the process.
            ReportSchedule.RangerBOFactory = id => ValviVik.CribMaster.BOL.Ranger.RangerBO.Create(id);
            ReportSchedule schedule = ReportSchedule.Create();
            // A new schedule has no report chosen, so its ReportsChoosen rule starts out broken.
            Assert.Contains(schedule.BrokenRulesCollection, r => r.Property == "ReportsChoosen");

            schedule.RangerBO.ReportsChoosen.Add(ValviVik.CribMaster.Data.Ranger.ChosenReport.Create("Items.rpt", "Items"));
            // The rule is checked again once NeedToRecountReportsChoosen is called, and it clears
            // now that the list holds one report.
            schedule.NeedToRecountReportsChoosen();
            Assert.DoesNotContain(schedule.BrokenRulesCollection, r => r.Property == "ReportsChoosen");
        }

        [Fact]
        public void AreaFilterOfACribNotInTheCacheNamesThatCrib()
        {
            Stock.Crib(10);
            // Crib 77 was never created, yet the filter still joins the column name and the crib
            // number, giving CRIB=77.
            Assert.Equal("CRIB=77", Crib.GetAreaFilter(77, "CRIB"));
        }

        [Fact]
        public void LotNumberMovedToAnItemHoldingItIsRefused()
        {
            // Both items are set to track lot numbers, and then each gets a lot with the same
            // number, L-1.
            foreach (string number in new[] { "LI1", "LI2" })
            {
                INVENTRY item = Stock.Item(number);
                item.TrackLotNumber = true;
                item.Save();
            }
            LotNumber lot = LotNumber.Create();
            lot.LotItemNumber = "LI1";
            lot.LotNumberMember = "L-1";
            lot.Save();
            LotNumber other = LotNumber.Create();
            other.LotItemNumber = "LI2";
            other.LotNumberMember = "L-1";
            other = other.Save();

            // Moving the second L-1 lot onto LI1 would give LI1 the lot number L-1 twice, and
            // validation refuses it before any save.
            other.LotItemNumber = "LI1";
            Assert.False(other.IsValid);
        }

        [Fact]
        public void AccessCodeOfAnItemIsNotDeleted()
        {
            ACCESSCODE code = ACCESSCODE.Create();
            code.AccessCode = "AC1";
            code.AccessCodeDescription = "Restricted";
            code.Save();
            Stock.Item("RI1", "AC1");

            // Deleting an access code that item RI1 still uses fails; the failure arrives as a
            // DataPortalException and the code stays in place.
            Assert.Throws<DataPortalException>(() => ACCESSCODE.DeleteByKey("AC1"));
            Assert.NotNull(ACCESSCODE.Get("AC1"));
        }

        [Fact]
        public void DeletedVendorTakesItsBlanketOrdersAlong()
        {
            NewVendor("V3", "Blanket Co");
            BlanketPO blanket = BlanketPO.Create();
            blanket.BlanketNumber = "B-1";
            blanket.VendorNumber = "V3";
            blanket.Save();

            VENDOR.DeleteByKey("V3");
            // MySqlConnector returns COUNT(*) as a long, hence 0L. Deleting the vendor also
            // removed its blanket order B-1.
            Assert.Equal(0L, CribMasterDatabase.Scalar("SELECT COUNT(*) FROM BLANKETPO WHERE VendorNumber = 'V3'"));
        }

        [Fact]
        public void ReasonCodeLosesEachStatusRemovedFromIt()
        {
            ReqDetReasonCode code = ReqDetReasonCode.Create();
            code.ReqDetReasonCodeMember = "RS1";
            // Each AddStatus becomes one REQDETREASONCODEEXT row on save, so two statuses give a
            // count of 2.
            code.AddStatus(1);
            code.AddStatus(2);
            code = code.Save();
            Assert.Equal(2L, CribMasterDatabase.Scalar("SELECT COUNT(*) FROM REQDETREASONCODEEXT WHERE ReqDetReasonCode = 'RS1'"));

            // Removing both statuses and saving the object returned by the earlier Save deletes
            // both of their rows.
            code.RemoveStatus(1);
            code.RemoveStatus(2);
            code.Save();
            Assert.Equal(0L, CribMasterDatabase.Scalar("SELECT COUNT(*) FROM REQDETREASONCODEEXT WHERE ReqDetReasonCode = 'RS1'"));
        }

        [Fact]
        public void StatisticsGridShowsTheBinCountUnderItsHeading()
        {
            // Finds by reflection the one property whose DisplayColumn caption is "# of bins" and
            // checks that its name is BinCount. Single fails if no property or more than one
            // carries that caption.
            Assert.Equal("BinCount", typeof(CribStatistics).GetProperties().Single(p =>
                (p.GetCustomAttributes(typeof(DisplayColumnAttribute), false).FirstOrDefault() as DisplayColumnAttribute)?.Caption == "# of bins").Name);
        }
    }
}
