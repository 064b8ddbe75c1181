/*
 * Tests of the object mapper's list types, each run against the shared database fixture that the
 * "WORMapper database" collection hands to the constructor. Each test first adds its own vendor
 * and items through the NewVendor and NewItem helpers from BusinessObjectTests. It then reads them
 * back filtered on that vendor's code. Since every test uses a different code, rows left by other
 * tests in the shared database never enter its lists.
 */
using System;
using System.Linq;
using Csla.WORMapper;
using Xunit;
using static ValviVik.Tests.CslaWORMapper.BusinessObjectTests;

namespace ValviVik.Tests.CslaWORMapper
{
    /// <summary>Lists of business objects: fetched by filter, saved as a whole, read only and paged.</summary>
    [Collection("WORMapper database")]
    public class ListTests
    {
        readonly WORMapperDatabase db;

        public ListTests(WORMapperDatabase db)
        {
            this.db = db;
        }

        [Fact]
        public void FetchesAndSavesAList()
        {
            NewVendor("LIST", "List Co");
            NewItem("Hammer", "LIST", 3);
            NewItem("Chisel", "LIST", 1);

            // The {0} in the filter is filled from the trailing argument, and ordering by
            // Description puts Chisel before Hammer.
            WORMapperBusinessListBase<Item> list = Item.GetList("VendorNo = {0}", "Description", "LIST");
            Assert.Equal(new[] { "Chisel", "Hammer" }, list.Select(i => i.Description));

            list[0].Quantity = 10;
            // A new item has to be added through IBindingList.AddNew, so the list creates the
            // child and tracks it as new.
            Item added = (Item)((System.ComponentModel.IBindingList)list).AddNew();
            added.Description = "Mallet";
            added.VendorNo = "LIST";
            // Index 1 is still Hammer: the added Mallet went to the end, at index 2, so Save
            // deletes Hammer and inserts Mallet.
            list.RemoveAt(1);
            // Save hands back the saved list, and the test keeps using that returned list rather
            // than the one it called Save on.
            list = list.Save();

            Assert.Equal(new[] { "Chisel", "Mallet" }, Item.GetList("VendorNo = {0}", "Description", "LIST").Select(i => i.Description));
            Assert.Equal(10, Item.GetFirst("Description = {0}", "", "Chisel").Quantity);
        }

        [Fact]
        public void ReadOnlyAndEditableRootListsReadPages()
        {
            NewVendor("PAGE", "Page Co");
            for (int i = 1; i <= 5; i++)
                NewItem("Part " + i, "PAGE", i);

            // The two numbers are page size and 1-based page number: quantities 1 to 5 in pages of
            // 2 give [1,2], [3,4], [5], and page 2 is [3,4].
            var page = Item.GetReadOnlyList("VendorNo = {0}", "Quantity", 2, 2, "PAGE");
            Assert.Equal(new[] { 3, 4 }, page.Select(i => i.Quantity));

            // Descending in pages of 2 gives [5,4], [3,2], [1], so page 3 holds only 1.
            var root = Item.GetEditableRootList("VendorNo = {0}", "Quantity DESC", 2, 3, "PAGE");
            Assert.Equal(new[] { 1 }, root.Select(i => i.Quantity));
        }

        [Fact]
        public void PagedListReadsRowsPageByPage()
        {
            NewVendor("BULK", "Bulk Co");
            // seq_1_to_250 is a MariaDB sequence table, so this one statement inserts 250 items
            // with quantities 1 to 250.
            db.Scalar("INSERT INTO ITEM (Description, VendorNo, Quantity) SELECT CONCAT('Bulk ', seq), 'BULK', seq FROM seq_1_to_250");

            var list = PagedEditableRootListBase<Item>.Get("VendorNo = {0}", "Quantity", "BULK");
            Assert.Equal(250, list.Count);
            Assert.Equal(1, list[0].Quantity);
            Assert.Equal(150, list[149].Quantity);
            Assert.Equal(250, list[249].Quantity);
            // Reading past the last row returns null instead of throwing.
            Assert.Null(list[250]);

            // Setting FilterCriteria refilters on the server side: only quantities 241 to 250
            // remain, which is 10 rows.
            list.FilterCriteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("Quantity > 240");
            Assert.Equal(10, list.Count);
            Assert.Equal(241, list[0].Quantity);
        }

        [Fact]
        public void PagedListFiltersOnEqualText()
        {
            NewVendor("EQTX", "Equal Co");
            NewItem("Nut's", "EQTX", 1);
            NewItem("EQTX", "EQTX", 2);
            NewItem("Bolt", "EQTX", 3);

            var list = PagedEditableRootListBase<Item>.Get("VendorNo = {0}", "Quantity", "EQTX");
            // Inside the criteria text the apostrophe of "Nut's" is doubled.
            list.FilterCriteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("Description = 'Nut''s'");
            Assert.Equal(1, list.Count);
            Assert.Equal(1, list[0].Quantity);

            // A property compared with another property.
            list.FilterCriteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("[Description] = [VendorNo]");
            // Only the item described as "EQTX" has a description equal to its vendor code.
            Assert.Equal(1, list.Count);
            Assert.Equal(2, list[0].Quantity);
        }

        [Fact]
        public void PagedListFindsTheFirstRowStartingWithTheTypedText()
        {
            NewVendor("FIND", "Find Co");
            NewItem("Anvil", "FIND", 1);
            NewItem("Bench", "FIND", 2);
            NewItem("Brace", "FIND", 3);

            DevExpress.Data.IListServer list = PagedEditableRootListBase<Item>.Get("VendorNo = {0}", "Quantity", "FIND");
            var description = new DevExpress.Data.Filtering.OperandProperty("Description");
            // Ordered by Quantity, the rows are Anvil, Bench, Brace, so the first description
            // starting with "Br" is at index 2; no match gives -1.
            Assert.Equal(2, list.FindIncremental(description, "Br", 0, false, false, true));
            Assert.Equal(-1, list.FindIncremental(description, "Chisel", 0, false, false, true));
        }

        /// <summary>
        /// A field set that maps only the Quantity column of the ITEM table, read from the test
        /// database.
        /// </summary>
        [Serializable]
        public class ItemQuantity : Csla.WORMapper.Util.FieldSet<ItemQuantity>
        {
            static readonly Csla.WORMapper.Util.FieldMappedProperty<int> QuantityProperty = RegisterProperty(new Csla.WORMapper.Util.FieldMappedProperty<int>("Quantity", "Quantity"));
            static ItemQuantity() { TableSpecification = "ITEM"; DatabaseKey = WORMapperDatabase.Key; }
            public int Quantity { get { return GetProperty(QuantityProperty); } }
        }

        [Fact]
        public void FieldSetListReadsTheRequestedPage()
        {
            NewVendor("FSET", "Field Co");
            for (int i = 1; i <= 5; i++)
                NewItem("Set " + i, "FSET", i);

            // Same paging as the read-only list: page 2 of size 2 over quantities 1 to 5 is 3 and
            // 4.
            Assert.Equal(new[] { 3, 4 }, ItemQuantity.GetList("VendorNo = {0}", "Quantity", 2, 2, "FSET").Select(i => i.Quantity));
        }
    }
}
