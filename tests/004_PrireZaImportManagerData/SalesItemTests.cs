/*
 * Checks sales items and opportunities stored in the Pending database, with the employee's name
 * read from live. SalesItemManager resolves an employee ID to its stored form and name. SingleItem
 * puts an item into ItemList, and the item's Save writes both the catalogue row and the
 * opportunity item. Rule checks decide whether an opportunity is valid and whether an item can be
 * saved at all.
 */
using System;
using PrireZa.ImportManager.Data;
using PrireZa.ImportManager.Data.Manager;
using Xunit;

namespace ValviVik.Tests.ImportManagerData
{
    /// <summary>Sales items kept per employee: the catalogue row and the opportunity row behind one item.</summary>
    [Collection("Import databases")]
    public class SalesItemTests
    {
        readonly TestDatabase pending, live;

        public SalesItemTests(ImportDatabases dbs)
        {
            pending = dbs.Pending;
            live = dbs.Base;
        }

        [Fact]
        public void EmployeesSalesItemUpdatesTheCatalogueAndAddsTheOpportunityItem()
        {
            // The employee lives in the live database, not in Pending.
            live.Scalar("INSERT INTO EMPLOYEE (Id, Name) VALUES ('S1', 'Sam Sales')");
            // A catalogue row that meets the capacity rule (1); Insert returns its SalesItemID.
            int catalogued = pending.Insert("INSERT INTO pSalesItem (ManufacturerName, MfrPartNumber, PLMaxLockerCapacity) VALUES ('Acme', 'P-9', 1)");

            SalesItemManager manager = SalesItemManager.Create();
            // Set in lower case, read back as the stored "S1" together with its name.
            manager.EmployeeID = "s1";
            Assert.Equal("S1", manager.EmployeeID);
            Assert.Equal("Sam Sales", manager.EmployeeName);

            SalesItemData item = SalesItemData.Create();
            // Points at the existing catalogue row, so Save updates it rather than adding one.
            item.SalesItemID = catalogued;
            item.ManufacturerName = "Acme Tools";
            item.MfrPartNumber = "P-9";
            item.WeeklyReplen = "14";
            manager.SingleItem = item;
            // FindItem by part number returns this very instance.
            Assert.Same(item, manager.ItemList.FindItem("P-9"));

            item.Save();

            // The catalogue row takes the new maker name, and the opportunity item keyed by the
            // same SalesItemID holds WeeklyReplen "14".
            Assert.Equal("Acme Tools", pending.Scalar("SELECT ManufacturerName FROM pSalesItem WHERE SalesItemID = " + catalogued));
            Assert.Equal("14", pending.Scalar("SELECT WeeklyReplen FROM OpportunityItem WHERE SalesItemID = " + catalogued));
        }

        [Fact]
        public void ItemTheCatalogueRejectsSavesNothing()
        {
            // A new catalogue row has no locker capacity, which must be at least 1.
            SalesItemData item = SalesItemData.Create();
            item.MfrPartNumber = "NEW-1";
            item.WeeklyReplen = "3";

            // Save throws, and neither the catalogue row nor the opportunity item is written.
            Assert.ThrowsAny<Exception>(() => item.Save());
            Assert.Equal(0L, pending.Scalar("SELECT COUNT(*) FROM pSalesItem WHERE MfrPartNumber = 'NEW-1'"));
            Assert.Equal(0L, pending.Scalar("SELECT COUNT(*) FROM OpportunityItem WHERE WeeklyReplen = '3'"));
        }

        [Fact]
        public void OpportunityWithItemsTakesEditsButKeepsItsUsageType()
        {
            // An opportunity with usage type 1 that already has one item.
            int opp = pending.Insert("INSERT INTO Opportunity (Name, OpportunityDescription, UsageType) VALUES ('Edited', 'First look', 1)");
            pending.Insert("INSERT INTO OpportunityItem (OpportunityID, CustomerItemNumber) VALUES (" + opp + ", 'E-1')");

            Opportunity opportunity = Opportunity.Get(opp);
            opportunity.OpportunityDescription = "Second look";
            // Rules are run before IsValid is read; the description edit keeps it valid and it
            // saves.
            opportunity.CheckBusinessRules();
            Assert.True(opportunity.IsValid);
            opportunity.Save();
            Assert.Equal("Second look", pending.Scalar("SELECT OpportunityDescription FROM Opportunity WHERE OpportunityID = " + opp));

            opportunity = Opportunity.Get(opp);
            // On an opportunity with items, changing the usage type alone makes it invalid without
            // an explicit rule check.
            opportunity.UsageType = 2;
            Assert.False(opportunity.IsValid);
        }
    }
}
