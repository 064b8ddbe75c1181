/*
 * Tests gauge calibration due dates, cycle count date rollover and item limit rules against the
 * shared test database. Gauges are written with raw SQL by NewGauge, on top of the item and bin
 * that Stock makes. The count settings and the limits go through the data objects' Create,
 * validation and Save.
 */
using System;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>Gauge calibration dates, cycle count periods and item limits.</summary>
    [Collection("CribMaster database")]
    public class MaintenanceTests
    {
        /// <summary>
        /// Writes an ITEMSERIAL row and its GAUGE row in one call. The item is always GA1, so
        /// Stock.Item("GA1") must run first. The date goes in as yyyy-MM-dd, and every gauge gets a
        /// 10-day reminder.
        /// </summary>
        static void NewGauge(string serial, string bin, DateTime nextCertify, int status)
        {
            CribMasterDatabase.Scalar(string.Format(
                "INSERT INTO ITEMSERIAL (SerialID, ItemNumber, CribBin, Status) VALUES ('{0}', 'GA1', '{1}', {2});" +
                "INSERT INTO GAUGE (SerialId, NextCertifyDate, OvrReminderDays) VALUES ('{0}', '{3:yyyy-MM-dd}', 10)",
                serial, bin, status, nextCertify));
        }

        [Fact]
        public void GaugePastItsCertifyDateIsOverdueUnlessOutOfService()
        {
            Stock.Item("GA1");
            // CribBin "14-G01" below joins the crib and bin given here with a hyphen.
            Stock.Bin(14, "G01", "GA1");
            // G-1 is three days past due and checked in. G-2 is past due but out of service. G-3
            // is due in 30 days.
            NewGauge("G-1", "14-G01", DateTime.Today.AddDays(-3), (int)GaugeStatuses.CheckedIn);
            NewGauge("G-2", "14-G01", DateTime.Today.AddDays(-3), (int)GaugeStatuses.OutOfService);
            NewGauge("G-3", "14-G01", DateTime.Today.AddDays(30), (int)GaugeStatuses.CheckedIn);

            Assert.Equal(1, Gauge.CountOverdueCalibrations(14));
            Assert.Equal("G-1", Assert.Single(Gauge.GetOverdueItemSerials(14)).SerialID);
            Assert.True(Gauge.Get("G-1").IsDueWithinReminderPeriod());
            // G-3's date is 30 days out against a 10-day reminder, so it is not yet inside the
            // period.
            Assert.False(Gauge.Get("G-3").IsDueWithinReminderPeriod());
        }

        [Fact]
        public void CountCycleRollsOverToItsNextEndDay()
        {
            CycleCountSettings settings = CycleCountSettings.Create();
            settings.CycleDuration = 3;
            settings.CycleEndDay = 15;
            settings.SubCycleType = (byte)CycleCountSettings.SubCycleLength.Weekly;
            // An end date a month back gives CheckDateRollover something to move forward. The test
            // expects the new date to fall on the 15th, today or later.
            settings.CycleEndDate = DateTime.Today.AddMonths(-1);

            settings.CheckDateRollover();
            Assert.True(settings.CycleEndDate >= DateTime.Today);
            Assert.Equal(15, settings.CycleEndDate.Value.Day);
            Assert.Equal(7, settings.GetSubcycleDuration());

            settings.CycleDuration = 30;
            // The same settings, with the duration raised to 30, are expected to fail validation.
            Assert.False(settings.IsValid);
        }

        [Fact]
        public void ItemLimitNeedsBothLimitAndDays()
        {
            Stock.Item("IL1");
            ITEMLIMIT limit = ITEMLIMIT.Create();
            limit.ItemNumber = "IL1";
            limit.ItemLimit = 5;
            // A limit of 5 with no interval is invalid. It becomes valid only once the 30-day
            // interval is set.
            Assert.False(limit.IsValid);
            limit.ItemLimitInterval = 30;
            Assert.True(limit.IsValid);
            Assert.False(limit.ShouldIBeDeleted());
            limit.Save();
            // The literal 30 is an int because Assert.Equal compares the boxed column value with
            // Equals, so the two types must match.
            Assert.Equal(30, CribMasterDatabase.Scalar("SELECT ItemLimitInterval FROM ITEMLIMIT WHERE ItemNumber = 'IL1'"));
        }

        [Fact]
        public void LimitGroupTakesItsLimitsAndItemsAlongWhenDeleted()
        {
            Stock.Item("IL2");
            ItemLimitGrp group = ItemLimitGrp.Create();
            group.GrpName = "Gloves";
            // Save returns the stored group. The reassignment is what lets the next lines read its
            // ItemLimitGrpNo.
            group = group.Save();
            ItemLimitGrpLimit limit = ItemLimitGrpLimit.Create();
            limit.ItemLimitGrpNo = group.ItemLimitGrpNo;
            limit.ItemLimit = 2;
            limit.ItemLimitInterval = 7;
            limit.Save();
            ItemLimitGrpExt item = ItemLimitGrpExt.Create();
            item.ItemLimitGrpNo = group.ItemLimitGrpNo;
            item.ItemNumber = "IL2";
            item.Save();

            ItemLimitGrp.DeleteByKey(group.ItemLimitGrpNo);
            // The expected value is 0L, not 0, because COUNT(*) comes back as a long and a boxed
            // int would not equal it.
            Assert.Equal(0L, CribMasterDatabase.Scalar("SELECT COUNT(*) FROM ITEMLIMITGRPLIMIT WHERE ItemLimitGrpNo = " + group.ItemLimitGrpNo));
            Assert.Equal(0L, CribMasterDatabase.Scalar("SELECT COUNT(*) FROM ITEMLIMITGRPEXT WHERE ItemLimitGrpNo = " + group.ItemLimitGrpNo));
        }
    }
}
