/*
 * Tests audit stamping on save and the ObjectCache and SingleObjectCache types over Vendor rows,
 * against the shared database fixture. Vendors are created through BusinessObjectTests.NewVendor.
 * Some checks change rows with direct SQL, so a stale cached value can be told apart from a fresh
 * read. AuditRules is global state, so the audit test clears it before and after.
 */
using System;
using System.Linq;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Xunit;
using static ValviVik.Tests.CslaWORMapper.BusinessObjectTests;

namespace ValviVik.Tests.CslaWORMapper
{
    /// <summary>Audit rules applied on save, and the object caches.</summary>
    [Collection("WORMapper database")]
    public class AuditAndCacheTests
    {
        readonly WORMapperDatabase db;

        public AuditAndCacheTests(WORMapperDatabase db)
        {
            this.db = db;
        }

        [Fact]
        public void AuditRulesStampTheSavedRowUnlessAuditIsDisabled()
        {
            // Clearing first makes the no-rules case independent of other tests; the finally block
            // clears again so later saves are not stamped.
            AuditRules.Clear();
            try
            {
                Assert.Null(NewVendor("AUD0", "No Rules").UpdatedBy);

                // A class rule at None and a Phone rule at FieldLevel are added, and the expected
                // MaxAuditLevel is the higher of the two. Because that level is not None,
                // Vendor.SaveAuditData stamps "tester".
                AuditRules.AddRule(typeof(Vendor), DataAuditType.None);
                AuditRules.AddRule(typeof(Vendor), "Phone", DataAuditType.FieldLevel);
                Assert.Equal(DataAuditType.FieldLevel, AuditRules.GetRules(typeof(Vendor)).MaxAuditLevel);
                Assert.Equal("tester", NewVendor("AUD1", "Audited").UpdatedBy);
                Assert.Equal("tester", db.Scalar("SELECT UpdatedBy FROM VENDOR WHERE VendorNo = 'AUD1'"));

                // The audit-disabled key is set in the local context only for the using block, and
                // the save made there is expected to leave UpdatedBy null.
                using (new AutoLocalContext<bool>(true, AuditRules.AUDIT_DISABLED_KEY))
                    Assert.Null(NewVendor("AUD2", "Not Audited").UpdatedBy);
            }
            finally
            {
                AuditRules.Clear();
            }
        }

        [Fact]
        public void CacheServesReadsUntilFlushedAndDropsTheLeastRecentlyUsed()
        {
            NewVendor("CA1", "Cached One");
            NewVendor("CA2", "Cached Two");
            // With capacity 1 the cache holds one vendor, so reading CA2 is expected to evict CA1.
            var cache = new ObjectCache<Vendor, string> { Capacity = 1 };

            Assert.Equal("Cached One", cache.ReadCache("CA1").VendorName);
            // Both rows change in the database. CA1 still reads "Cached One" from the cache, while
            // CA2, not yet cached, is read fresh.
            db.Scalar("UPDATE VENDOR SET VendorName = 'Changed' WHERE VendorNo IN ('CA1', 'CA2')");
            Assert.Equal("Cached One", cache.ReadCache("CA1").VendorName);

            Assert.Equal("Changed", cache.ReadCache("CA2").VendorName);
            Vendor evicted;
            // PeekCache looks without loading, so false shows CA1 was dropped when CA2 took the
            // only slot. The next ReadCache loads the changed row.
            Assert.False(cache.PeekCache("CA1", out evicted));
            Assert.Equal("Changed", cache.ReadCache("CA1").VendorName);

            Vendor two = cache.ReadCache("CA2");
            two.Phone = "222";
            // WriteCache saves the vendor, and the instance it returns is what later reads of CA2
            // give.
            Vendor saved = cache.WriteCache(two);
            Assert.Same(saved, cache.ReadCache("CA2"));
            Assert.Equal("222", db.Scalar("SELECT Phone FROM VENDOR WHERE VendorNo = 'CA2'"));
        }

        [Fact]
        public void CacheIsFlushedWhenATransactionOfItsKeyRollsBack()
        {
            NewVendor("CA3", "Flushed");
            var cache = new ObjectCache<Vendor, string> { FlushOnTransactionRollback = true };
            cache.ReadCache("CA3");
            Vendor hit;
            Assert.True(cache.PeekCache("CA3", out hit));

            // A failing save of two vendors under the same database key rolls back its
            // transaction. With FlushOnTransactionRollback on, CA3 is expected to leave the cache.
            Assert.Throws<DataPortalException>(() => TransactionTests.SaveTwoVendors.Execute("FAILCA", WORMapperDatabase.Key));
            Assert.False(cache.PeekCache("CA3", out hit));
            cache.FlushOnTransactionRollback = false;
        }

        [Fact]
        public void AutoLoadingCacheHoldsTheWholeTable()
        {
            NewVendor("CA4", "Loaded");
            var cache = new ObjectCache<Vendor, string> { AutoLoad = true };
            Vendor hit;
            // No read comes first here, so the hit shows AutoLoad loaded the table. Setting
            // Capacity is then expected to be refused.
            Assert.True(cache.PeekCache("CA4", out hit));
            Assert.Throws<ArgumentException>(() => cache.Capacity = 5);
            Assert.Contains(cache.GetCacheContents(false), v => v.VendorNo == "CA4");
        }

        [Fact]
        public void SingleObjectCacheFollowsTheKey()
        {
            NewVendor("SO1", "Single One");
            NewVendor("SO2", "Single Two");
#pragma warning disable 618
            var cache = new SingleObjectCache<Vendor>();
#pragma warning restore 618
            Vendor one = cache.GetObject("SO1");
            Assert.Same(one, cache.GetObject("SO1"));
            Assert.Equal("Single Two", cache.GetObject("SO2").VendorName);
            Assert.Equal("SO2", cache.ObjectKey);
            // An empty key is expected to return null and clear ObjectKey instead of reading a
            // row.
            Assert.Null(cache.GetObject(""));
            Assert.Null(cache.ObjectKey);
        }
    }
}
