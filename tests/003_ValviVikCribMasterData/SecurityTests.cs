/*
 * Tests permission checks against the shared database. Security group rows are written with SQL,
 * function names are reloaded, and employees are saved through EMPLOYEE. Rights are then asked
 * both of an employee and of SecurityMgrProxy for a class. SecurityMgrProxy's answers change with
 * the employee put in CribMasterDatabase.Security.CurrentEmployee, a process-wide object, so each
 * test that sets it puts null back in a finally block. The last test turns on security auditing
 * and reads the audit view.
 */
using System.Security.Principal;
using Csla;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;
using Csla.WORMapper.Util;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>Permissions from security groups and personal grants, and the permission attributes of the classes.</summary>
    [Collection("CribMaster database")]
    public class SecurityTests
    {
        /// <summary>
        /// Returns the saved copy, which is the one the permission checks use.
        /// </summary>
        static EMPLOYEE NewEmployee(string id)
        {
            EMPLOYEE employee = EMPLOYEE.Create();
            employee.Id = id;
            employee.Name = "Employee " + id;
            return employee.Save();
        }

        [Fact]
        public void GroupGrantsTheFunctionsItHolds()
        {
            // Group 91 is given only function 902. Function 901 is the Misc row with no function
            // name, and 903 is not granted.
            CribMasterDatabase.Scalar(
                "INSERT INTO FUNCTIONNAMES (FunctionId, FunctionGrpName, FunctionName) VALUES (901, 'Misc', NULL), (902, 'Misc', 'Item Access'), (903, 'Misc', 'Reports');" +
                "INSERT INTO SECURITYGRP (SecurityGrpId, SecurityGrpName) VALUES (91, 'Clerks');" +
                "INSERT INTO SECURITYGRPACCESS (SecurityGrpId, FunctionId) VALUES (91, 902);" +
                "INSERT INTO EMPLOYEESECURITY (EmployeeID, SecurityGrpId, ScopeType) VALUES ('SEC1', 91, 0)");
            // Reloads function names so the rows just inserted are seen. The other tests call it
            // again after each change.
            FunctionNames.OnDatabaseReset("Base");
            EMPLOYEE clerk = NewEmployee("SEC1");
            EMPLOYEE other = NewEmployee("SEC2");

            Assert.True(clerk.HasAllPermissions("Misc:Item Access", 10));
            Assert.False(clerk.HasAllPermissions("Misc:Reports", 10));
            // Holding one function of Misc is not expected to count as holding the bare group
            // entry.
            Assert.False(clerk.HasAllPermissions("Misc", 10));
            Assert.False(other.HasAllPermissions("Misc:Item Access", 10));
            Assert.True(clerk.HasAnyPermission(10));
            Assert.False(other.HasAnyPermission(10));

            try
            {
                CribMasterDatabase.Security.CurrentEmployee = clerk;
                // The answer depends on CurrentEmployee: the clerk may edit ACCESSCODE, and the
                // other employee may not.
                Assert.True(SecurityMgrProxy.HasObjectPermission(typeof(ACCESSCODE), PermissionType.Edit, 10));
                CribMasterDatabase.Security.CurrentEmployee = other;
                Assert.False(SecurityMgrProxy.HasObjectPermission(typeof(ACCESSCODE), PermissionType.Edit, 10));
            }
            finally
            {
                CribMasterDatabase.Security.CurrentEmployee = null;
            }
        }

        [Fact]
        public void AnEmployeeHoldsSomeRightWhereNoFunctionIsListed()
        {
            EMPLOYEE employee = NewEmployee("SEC35");
            // FUNCTIONNAMES is copied aside and emptied. The finally block copies it back and
            // drops the copy, so later tests see the rows again.
            CribMasterDatabase.Scalar("CREATE TABLE FUNCTIONNAMES35 AS SELECT * FROM FUNCTIONNAMES; DELETE FROM FUNCTIONNAMES");
            try
            {
                FunctionNames.OnDatabaseReset("Base");
                // With no function listed at all, even an employee with no groups is expected to
                // hold some right.
                Assert.True(employee.HasAnyPermission(10));
            }
            finally
            {
                CribMasterDatabase.Scalar("INSERT INTO FUNCTIONNAMES SELECT * FROM FUNCTIONNAMES35; DROP TABLE FUNCTIONNAMES35");
                FunctionNames.OnDatabaseReset("Base");
            }
        }

        [Fact]
        public void APurchaseOrderIsOpenedWithThePurchasingRightsOnly()
        {
            CribMasterDatabase.Scalar(
                "INSERT INTO FUNCTIONNAMES (FunctionId, FunctionGrpName, FunctionName) VALUES (2101, 'Purchasing', NULL), (2102, 'Purchasing', 'View Purchase Orders'), (2103, 'Purchasing', 'Edit Purchase Orders');" +
                "INSERT INTO SECURITYGRP (SecurityGrpId, SecurityGrpName) VALUES (2101, 'PO viewers');" +
                "INSERT INTO SECURITYGRPACCESS (SecurityGrpId, FunctionId) VALUES (2101, 2102);" +
                "INSERT INTO EMPLOYEESECURITY (EmployeeID, SecurityGrpId, ScopeType) VALUES ('SEC21A', 2101, 0)");
            FunctionNames.OnDatabaseReset("Base");
            EMPLOYEE viewer = NewEmployee("SEC21A");
            EMPLOYEE other = NewEmployee("SEC21B");
            try
            {
                CribMasterDatabase.Security.CurrentEmployee = viewer;
                // Holding only View Purchase Orders is expected to allow viewing PO but not
                // editing it.
                Assert.True(SecurityMgrProxy.HasObjectPermission(typeof(PO), PermissionType.View, 10));
                Assert.False(SecurityMgrProxy.HasObjectPermission(typeof(PO), PermissionType.Edit, 10));
                CribMasterDatabase.Security.CurrentEmployee = other;
                Assert.False(SecurityMgrProxy.HasObjectPermission(typeof(PO), PermissionType.View, 10));
                Assert.False(SecurityMgrProxy.HasObjectPermission(typeof(PO), PermissionType.Edit, 10));
            }
            finally
            {
                CribMasterDatabase.Security.CurrentEmployee = null;
            }
        }

        [Fact]
        public void ViewsAreOnlySavedAndRolelessPermissionsDenied()
        {
            // Nothing sets CurrentEmployee here. The audit view may be saved but not edited,
            // SiteTransfers may not be added, and ACCESSCODE may be.
            Assert.False(SecurityMgrProxy.HasObjectPermission(typeof(VSecAuditHistory), PermissionType.Edit, 10));
            Assert.True(SecurityMgrProxy.HasObjectPermission(typeof(VSecAuditHistory), PermissionType.Save, 10));
            Assert.False(SecurityMgrProxy.HasObjectPermission(typeof(SiteTransfers), PermissionType.Add, 10));
            Assert.True(SecurityMgrProxy.HasObjectPermission(typeof(ACCESSCODE), PermissionType.Add, 10));
        }

        [Fact]
        public void RemovedSiteAccessIsNoAccess()
        {
            EMPLOYEE employee = EMPLOYEE.Create();
            employee.Id = "SEC4";
            employee.Name = "Employee SEC4";
            EmployeeSite site = employee.EmployeeSiteList.AddNew();
            site.SiteID = "DEFAULT";
            site.SiteAccessOption = EmployeeSite.ACCESS_PRIMARY;
            employee = employee.Save();

            EmployeeSiteCache cache = new EmployeeSiteCache();
            // The cache is attached to the saved employee, whose DEFAULT site was stored as
            // primary.
            cache.Attach(employee);
            // Removing the access is expected to succeed and leave the site at deny, which counts
            // as no access.
            Assert.True(cache.RemoveSiteAccess("DEFAULT"));
            Assert.Equal(EmployeeSite.ACCESS_DENY, cache.GetSiteAccessType("DEFAULT"));
            Assert.True(cache.IsNoneSiteAccess("DEFAULT"));
        }

        [Fact]
        public void SiteAccessGrantIsAuditedWhenAskedFor()
        {
            Stock.Crib(10);
            // Security auditing is switched on for this test only. The finally block turns it off
            // again.
            GlobalSettingsCache.Write("Options", "AuditEmployeeSecurity", true);
            var user = ApplicationContext.User;
            // The identity SEC9 is also saved as an employee, so the audit entry can show that
            // employee's name as the one who made the change.
            ApplicationContext.User = new GenericPrincipal(new GenericIdentity("SEC9"), new string[0]);
            try
            {
                NewEmployee("SEC9");
                EMPLOYEE employee = NewEmployee("SEC3");
                EmployeeSite site = employee.EmployeeSiteList.AddNew();
                site.SiteID = "S1";
                site.SiteAccessOption = EmployeeSite.ACCESS_PRIMARY;
                employee.Save();

                // Exactly one audit row is expected for SEC3's new site grant.
                VSecAuditHistory entry = Assert.Single(VSecAuditHistory.GetList("EmployeeId = {0}", string.Empty, "SEC3"));
                Assert.Equal("Employee SEC3", entry.NAME);
                Assert.Equal("Employee SEC9", entry.AuditUIDName);
                Assert.Equal(EmployeeSite.ACCESS_PRIMARY, EMPLOYEE.Get("SEC3").GetSiteAccessType("S1"));
            }
            finally
            {
                ApplicationContext.User = user;
                GlobalSettingsCache.Write("Options", "AuditEmployeeSecurity", false);
            }
        }
    }
}
