/*
 * Tests the rules that keep bad data out of the database: a foreign key to a missing vendor, a
 * duplicate key, text longer than its column and deleting a vendor that is still referenced. It
 * also tests renaming a key together with the items that point to it. Broken reduces an object's
 * broken rules of one severity to method names, so assertions can name the rule that fired.
 */
using System;
using System.Linq;
using Csla;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using Xunit;
using static ValviVik.Tests.CslaWORMapper.BusinessObjectTests;

namespace ValviVik.Tests.CslaWORMapper
{
    /// <summary>Validation and referential-integrity rules that refuse a bad save, and the key rename they allow.</summary>
    [Collection("WORMapper database")]
    public class RuleTests
    {
        readonly WORMapperDatabase db;

        public RuleTests(WORMapperDatabase db)
        {
            this.db = db;
        }

        static string[] Broken(Csla.Core.BusinessBase bo, RuleSeverity severity)
        {
            // RuleDescription splits each rule name and MethodName keeps the method part, so
            // results read like "ForeignKeyExists".
            return bo.BrokenRulesCollection.Where(r => r.Severity == severity).Select(r => new RuleDescription(r.RuleName).MethodName).ToArray();
        }

        [Fact]
        public void ItemNamingAMissingVendorIsNotSaved()
        {
            Item item = Item.Create();
            item.Description = "Orphan";
            item.VendorNo = "NOPE";
            Assert.False(item.IsValid);
            Assert.Contains("ForeignKeyExists", Broken(item, RuleSeverity.Error));
            // Save refuses an object with a broken error rule.
            Assert.Throws<ValidationExceptionEx>(() => item.Save());

            NewVendor("REAL", "Real Co");
            // Once the vendor exists, setting the key again reruns the rule, and the item becomes
            // valid.
            item.VendorNo = "REAL";
            Assert.True(item.IsValid);
            Assert.True(item.Save().ItemNo > 0);
        }

        [Fact]
        public void DuplicateKeyIsRefusedButTheSavedObjectMayChange()
        {
            NewVendor("DUP", "First");
            Vendor twin = Vendor.Create();
            twin.VendorName = "Second";
            twin.VendorNo = "DUP";
            Assert.Contains("UniqueName", Broken(twin, RuleSeverity.Error));
            // The first broken rule is expected to be the duplicate-key one, with a message that
            // the key already exists.
            Assert.Contains("already exists", twin.BrokenRulesCollection.First().Description);

            // The saved record's own row does not count against its key, typed over and back.
            Vendor saved = Vendor.Get("DUP");
            // The key is changed and set back, and the saved row's own key must not count as a
            // duplicate.
            saved.VendorNo = "DUPX";
            saved.VendorNo = "DUP";
            Assert.True(saved.IsValid);
            saved.VendorName = "First Co";
            saved.Save();
        }

        [Fact]
        public void TextLongerThanItsColumnIsRefused()
        {
            Vendor vendor = Vendor.Create();
            vendor.VendorNo = "LONG";
            // 31 characters fail and 30 pass, so the VendorName column is expected to hold 30.
            vendor.VendorName = new string('x', 31);
            Assert.False(vendor.IsValid);
            vendor.VendorName = new string('x', 30);
            Assert.True(vendor.IsValid);
        }

        [Fact]
        public void VendorWithItemsIsNotDeleted()
        {
            NewVendor("KEEP", "Keep Co");
            Item item = NewItem("Kept", "KEEP", 1);
            // The referential-integrity rule refuses the delete, and the business exception inside
            // DataPortalException carries its message.
            var ex = Assert.Throws<DataPortalException>(() => Vendor.DeleteByKey("KEEP"));
            Assert.Contains("Delete not allowed", ex.BusinessException.Message);
            Assert.True(Vendor.Exists("KEEP"));
            Assert.False(Vendor.CanDeleteKey("KEEP"));

            Item kept = Item.Get(item.ItemNo);
            // Delete only marks the item, and Save carries the delete out; after that, nothing
            // refers to KEEP.
            kept.Delete();
            kept.Save();
            Assert.True(Vendor.CanDeleteKey("KEEP"));
            Vendor.DeleteByKey("KEEP");
            Assert.False(Vendor.Exists("KEEP"));
        }

        [Fact]
        public void ChangedKeyRenamesTheRecordAndItsReferences()
        {
            NewVendor("OLDK", "Renamed Co");
            Item item = NewItem("Moved", "OLDK", 1);

            Vendor vendor = Vendor.Get("OLDK");
            vendor.VendorNo = "NEWK";
            Assert.True(vendor.IsValid);
            // A changed key is not an error; it adds an Information rule, so IsValid stays true.
            Assert.Contains("KeyChangeNotification", Broken(vendor, RuleSeverity.Information));
            vendor = vendor.Save();

            Assert.Equal("NEWK", vendor.VendorNo);
            Assert.False(Vendor.Exists("OLDK"));
            Assert.Equal("Renamed Co", Vendor.Get("NEWK").VendorName);
            // The save renamed the item's VendorNo too, so the reference follows the new key.
            Assert.Equal("NEWK", Item.Get(item.ItemNo).VendorNo);
        }
    }
}
