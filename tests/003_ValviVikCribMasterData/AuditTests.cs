/*
 * Checks table auditing against the shared test database. One test turns on field-level auditing
 * for VENDOR, saves a change under a named user, and reads the stamp and history rows back. The
 * other lists SITEPROFILE for auditing and then loads a site profile. Each test changes
 * TABLEAUDIT, reloads the rules with TableAudit.LoadAuditRules, and puts both back in a finally
 * block, because the rules and ApplicationContext.User are shared with the other tests of the
 * collection.
 */
using System.Security.Principal;
using Csla;
using ValviVik.CribMaster.Data;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>Audit stamps and field-level history (TableAudit rules, TableAuditHistory rows).</summary>
    [Collection("CribMaster database")]
    public class AuditTests
    {
        [Fact]
        public void FieldLevelAuditWritesHistoryAndStamps()
        {
            CribMasterDatabase.Scalar("UPDATE TABLEAUDIT SET TableAuditType = 2 WHERE TableName = 'VENDOR'");
            // Reloading right after the UPDATE makes the new audit type count for the save below.
            TableAudit.LoadAuditRules("Base");
            var user = ApplicationContext.User;
            // The identity name AUDITOR is what the stamp check expects to find in
            // VENDOR_UpdateUID.
            ApplicationContext.User = new GenericPrincipal(new GenericIdentity("AUDITOR"), new string[0]);
            try
            {
                EntityTests.NewVendor("AU1", "Before");
                VENDOR vendor = VENDOR.Get("AU1");
                vendor.VendorName = "After";
                vendor.Save();

                Assert.Equal("AUDITOR", CribMasterDatabase.Scalar("SELECT VENDOR_UpdateUID FROM VENDOR WHERE VendorNumber = 'AU1'"));
                // The history row is looked up by table, key and field. It is expected to hold the
                // old name as PreviousValue and the new one as CurrentValue.
                Assert.Equal("Before", CribMasterDatabase.Scalar("SELECT PreviousValue FROM TABLEAUDITHISTORY WHERE TableName = 'VENDOR' AND KeyValue = 'AU1' AND FieldName = 'VendorName'"));
                Assert.Equal("After", CribMasterDatabase.Scalar("SELECT CurrentValue FROM TABLEAUDITHISTORY WHERE TableName = 'VENDOR' AND KeyValue = 'AU1' AND FieldName = 'VendorName'"));
            }
            finally
            {
                ApplicationContext.User = user;
                CribMasterDatabase.Scalar("UPDATE TABLEAUDIT SET TableAuditType = 0 WHERE TableName = 'VENDOR'");
                TableAudit.LoadAuditRules("Base");
            }
        }

        [Fact]
        public void ATableListedForAuditWithoutStampColumnsStillLoadsAndAVendorHasAnEmptyHistory()
        {
            Assert.Empty(EntityTests.NewVendor("AU2", "No history").AuditHistory);
            // TableAuditType 0 for SITEPROFILE. The test expects SiteProfile.Get to still return
            // the DEFAULT row once the rules include this table.
            CribMasterDatabase.Scalar("INSERT INTO TABLEAUDIT (TableName, TableAuditType) VALUES ('SITEPROFILE', 0)");
            TableAudit.LoadAuditRules("Base");
            try
            {
                Assert.Equal("Default site", SiteProfile.Get("DEFAULT").SiteName);
            }
            finally
            {
                CribMasterDatabase.Scalar("DELETE FROM TABLEAUDIT WHERE TableName = 'SITEPROFILE'");
                TableAudit.LoadAuditRules("Base");
            }
        }
    }
}
