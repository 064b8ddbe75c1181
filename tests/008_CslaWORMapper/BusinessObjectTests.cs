/*
 * Tests the life of a single WORMapperBusinessBase object against the shared database fixture. It
 * covers create and save, fetch by key, update and delete, generated keys, merging changed fields
 * on save, copies, refresh, identity and dependency properties. NewVendor and NewItem are the
 * helpers the other test classes import statically. Each returns the object Save gives back, and
 * that is the instance to keep using.
 */
using System;
using Csla;
using Csla.WORMapper;
using Xunit;

namespace ValviVik.Tests.CslaWORMapper
{
    /// <summary>Fetching, creating, updating and deleting one business object through WORMapperBusinessBase.</summary>
    [Collection("WORMapper database")]
    public class BusinessObjectTests
    {
        readonly WORMapperDatabase db;

        public BusinessObjectTests(WORMapperDatabase db)
        {
            this.db = db;
        }

        internal static Vendor NewVendor(string key, string name)
        {
            Vendor vendor = Vendor.Create();
            vendor.VendorNo = key;
            vendor.VendorName = name;
            // Save returns the saved object, and the helper returns that instead of the local one.
            return vendor.Save();
        }

        internal static Item NewItem(string description, string vendorNo, int quantity)
        {
            Item item = Item.Create();
            item.Description = description;
            item.VendorNo = vendorNo;
            item.Quantity = quantity;
            return item.Save();
        }

        [Fact]
        public void CreatesFetchesUpdatesAndDeletesAnObject()
        {
            Vendor vendor = NewVendor("ACME", "Acme Tools");
            Assert.False(vendor.IsNew);
            Assert.False(vendor.IsDirty);

            Vendor read = Vendor.Get("ACME");
            Assert.Equal("Acme Tools", read.VendorName);

            read.Phone = "555-0100";
            Assert.True(read.IsDirtyProperty("Phone"));
            // Save returns a new instance, and read is reassigned so the dirty check below looks
            // at the saved one.
            read = read.Save();
            Assert.Equal("555-0100", db.Scalar("SELECT Phone FROM VENDOR WHERE VendorNo = 'ACME'"));
            Assert.False(read.IsDirtyProperty("Phone"));

            // Deleting by key needs no loaded object. Afterwards Get returns null rather than
            // throwing.
            Vendor.DeleteByKey("ACME");
            Assert.Null(Vendor.Get("ACME"));
            Assert.False(Vendor.Exists("ACME"));
        }

        [Fact]
        public void GeneratedKeyIsReadBackOnInsert()
        {
            Item first = NewItem("Drill", null, 1);
            Item second = NewItem("Saw", null, 2);
            Assert.True(first.ItemNo > 0);
            // Keys come from the database on insert, and two inserts in a row are expected to get
            // consecutive numbers, e.g. 7 then 8.
            Assert.Equal(first.ItemNo + 1, second.ItemNo);
            Assert.Equal("Saw", Item.Get(second.ItemNo).Description);
            // GetField reads one column of the row with that key.
            Assert.Equal(2, Item.GetField<int>("Quantity", second.ItemNo));
        }

        [Fact]
        public void OnlyChangedFieldsAreWrittenOverTheStoredRow()
        {
            NewVendor("MERGE", "Merge Co");
            Vendor first = Vendor.Get("MERGE");
            Vendor second = Vendor.Get("MERGE");

            // Two copies of one row are saved in turn. The second changes only VendorName, so
            // Phone from the first save survives instead of being overwritten by the second copy's
            // old value.
            first.Phone = "111";
            first.Save();
            second.VendorName = "Merge Company";
            second.Save();

            Vendor read = Vendor.Get("MERGE");
            Assert.Equal("111", read.Phone);
            Assert.Equal("Merge Company", read.VendorName);
        }

        [Fact]
        public void CopyForCreateMakesANewRecordWithItsOwnKey()
        {
            Item source = NewItem("Wrench", null, 5);
            // false asks for a root object; the same call with true, at the end, gives a child.
            Item copy = source.CopyForCreate(false);
            Assert.True(copy.IsNew);
            Assert.False(copy.IsChild);
            Assert.Equal("Wrench", copy.Description);
            Assert.True(copy.ItemNo < 0);   // a temporary key until its insert
            copy = copy.Save();
            Assert.NotEqual(source.ItemNo, copy.ItemNo);

            Assert.True(source.CopyForCreate(true).IsChild);
        }

        [Fact]
        public void RefreshReadsTheStoredRowByTheSavedKey()
        {
            NewVendor("REFR", "Refresh Co");
            Vendor vendor = Vendor.Get("REFR");
            db.Scalar("UPDATE VENDOR SET VendorName = 'Changed' WHERE VendorNo = 'REFR'");
            // Changing the key field does not change which row Refresh reads, because
            // GetOriginalPrimaryKeyValue still gives the fetched key.
            vendor.VendorNo = "REFR2";
            Assert.Equal("REFR", vendor.GetOriginalPrimaryKeyValue());
            Assert.Equal("Changed", vendor.Refresh().VendorName);
        }

        [Fact]
        public void NewObjectsWithoutKeyHaveTheirOwnIdentity()
        {
            Vendor a = Vendor.Create();
            Vendor b = Vendor.Create();
            // Two new objects both have a null key, yet they compare unequal. A clone is expected
            // to equal its source, and the hash codes from EqualityComparer follow the same rule.
            Assert.NotEqual(a, b);
            Assert.Equal(a, a.Clone());
            var comparer = new Csla.WORMapper.Util.EqualityComparer<Vendor>();
            Assert.Equal(comparer.GetHashCode(a), comparer.GetHashCode(a.Clone()));
            Assert.NotEqual(comparer.GetHashCode(a), comparer.GetHashCode(b));
        }

        [Fact]
        public void RelatedObjectIsReadAgainOnlyWhenItsKeyChanges()
        {
            NewVendor("DEP1", "Dependency One");
            NewVendor("DEP2", "Dependency Two");
            Item item = Item.Create();
            item.Description = "Related";
            item.VendorNo = "DEP1";

            Vendor first = item.VendorObject;
            Assert.Equal("Dependency One", first.VendorName);
            // The same instance comes back while VendorNo is unchanged, so the related vendor is
            // kept, not read on each access.
            Assert.Same(first, item.VendorObject);

            item.VendorNo = "DEP2";
            Assert.Equal("Dependency Two", item.VendorObject.VendorName);
            // A null key gives a null vendor.
            item.VendorNo = null;
            Assert.Null(item.VendorObject);
        }

        [Fact]
        public void DirectDeleteNeedsAFilter()
        {
            // An empty filter is refused with ArgumentNullException rather than deleting every
            // row.
            Assert.Throws<ArgumentNullException>(() => Item.DeleteAllDirect(""));
            NewItem("Temp A", null, 99);
            NewItem("Temp B", null, 99);
            // The filter is a format string whose {0} takes the following argument, as in Count.
            Item.DeleteAllDirect("Quantity = {0}", 99);
            Assert.Equal(0, Item.Count("Quantity = {0}", 99));
        }
    }
}
