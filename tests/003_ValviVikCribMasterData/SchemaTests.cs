/*
 * Tests the schema upgrade machinery and the mapped tables against the shared test database built
 * from the shipped Base script. SchemaChangeMgr compares the stored revision with the newest one
 * and lists the pending changes. RunChange runs a single named upgrade step inside a
 * TransactionalCommand, so one step can be tested on rows the test inserts. SchemaCheckList checks
 * each mapped table.
 */
using System;
using System.Linq;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Schema;
using ValviVik.CribMaster.Data.Util;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    [Collection("CribMaster database")]
    public class SchemaTests
    {
        [Fact]
        public void StartFindsACurrentDatabase()
        {
            // Forces the start-up database initialization to run in this process before the
            // revisions are compared.
            GlobalSettings.ForceDatabaseInitialization();

            var mgr = new SchemaChangeMgr(SchemaCategory.Base);
            // A database made from the current script has no pending changes (PendingChanges is
            // null), and its stored revision equals the newest one.
            Assert.Null(mgr.PendingChanges);
            Assert.Equal(mgr.NewUpdateRevision, mgr.UpdateRevision);
        }

        [Fact]
        public void PendingChangesAreListedInRevisionOrder()
        {
            // The upgrade runs the list from the first change above the stored revision, so a change
            // listed after a later revision would run a second time.
            SchemaChange[] list = SchemaChangeMgr.PendingSchemaChangeList;
            // OrderBy is a stable sort, so this passes only if the list is already in Revision
            // order.
            Assert.Equal(list.OrderBy(c => c.Revision), list);
        }

        /// <summary>Runs a step of the Base upgrade, by its description, in a transaction.</summary>
        [Serializable]
        public class RunChange : TransactionalCommand<RunChange, string>
        {
            protected override void Execute(TransactionContext context)
            {
                // _arg is the description passed to Execute; Single throws if no step, or more
                // than one step, has that description. The step gets null and the command's
                // transaction context.
                SchemaChangeMgr.BaseSchemaChangeList.Single(c => c.Description == _arg).Update(null, context);
            }
        }

        /// <summary>
        /// Runs once with site filtering on and once with it off, each run with its own employee id
        /// so the inserts do not collide in the shared database.
        /// </summary>
        [Theory]
        [InlineData(1, "SCH47")]
        [InlineData(0, "SCH48")]
        public void SecurityAdministratorOfAllSitesGetsTheSiteLevelWithoutPerCribSecurity(int siteFiltering, string id)
        {
            // The upgrade reads the administrators from VEmployeePermissions, a view the schema does not
            // ship; a crib-level employee's own-site groups would be copied to all sites.
            CribMasterDatabase.Scalar(
                "INSERT INTO FUNCTIONNAMES (FunctionId, FunctionGrpName, FunctionName) SELECT 5501, 'Misc', NULL FROM DUAL WHERE NOT EXISTS (SELECT * FROM FUNCTIONNAMES WHERE FunctionGrpName = 'Misc' AND FunctionName IS NULL);" +
                "INSERT INTO FUNCTIONNAMES (FunctionId, FunctionGrpName, FunctionName) SELECT 5502, 'Misc', 'Security' FROM DUAL WHERE NOT EXISTS (SELECT * FROM FUNCTIONNAMES WHERE FunctionId = 5502);" +
                "INSERT IGNORE INTO SECURITYGRP (SecurityGrpId, SecurityGrpName) VALUES (5501, 'Security admins'), (5502, 'Clerks');" +
                "INSERT IGNORE INTO SECURITYGRPACCESS (SecurityGrpId, FunctionId) SELECT 5501, 5502 FROM DUAL WHERE NOT EXISTS (SELECT * FROM SECURITYGRPACCESS WHERE SecurityGrpId = 5501);" +
                "INSERT INTO EMPLOYEE (Id, Name, EmployeeSiteID, EmployeeAccessLevel) VALUES ('" + id + "', '" + id + "', 'DEFAULT', 0);" +
                "INSERT INTO EMPLOYEESECURITY (EmployeeID, SecurityGrpId, ScopeType) VALUES ('" + id + "', 5501, 1), ('" + id + "', 5502, 0);" +
                "CREATE OR REPLACE VIEW VEmployeePermissions AS SELECT es.EmployeeID AS EMPLOYEEID, sga.FunctionId AS FUNCTIONID, es.ScopeType AS SCOPETYPE " +
                "FROM EMPLOYEESECURITY es JOIN SECURITYGRPACCESS sga ON sga.SecurityGrpId = es.SecurityGrpId");
            // The insert adds FUNCTIONNAMES rows without going through the list, so its cache is
            // reset before the upgrade reads it.
            FunctionNames.OnDatabaseReset("Base");
            GlobalSettingsCache.Write("Options", "EnableSiteFiltering", siteFiltering);
            GlobalSettingsCache.Write("Options", "CribSecurity", 0);
            GlobalSettingsCache.Write("Options", "LegacySecurityCompatibility", 0);
            try
            {
                // Runs only the "Initialize employee access level" step of the Base upgrade.
                RunChange.Execute("Initialize employee access level");

                // The employee starts at level 0, holding the Security function through an
                // all-sites group (ScopeType 1) and an own-site Clerks group (ScopeType 0), and
                // must end at level 2. A count of exactly one ScopeType 1 row shows the Clerks
                // group was not copied to all sites.
                Assert.Equal(2, Convert.ToInt32(CribMasterDatabase.Scalar("SELECT EmployeeAccessLevel FROM EMPLOYEE WHERE Id = '" + id + "'")));
                Assert.Equal(1, Convert.ToInt32(CribMasterDatabase.Scalar("SELECT COUNT(*) FROM EMPLOYEESECURITY WHERE EmployeeID = '" + id + "' AND ScopeType = 1")));
            }
            finally
            {
                // Site filtering is switched off again and the view dropped, so later tests see
                // the schema as shipped.
                GlobalSettingsCache.Write("Options", "EnableSiteFiltering", 0);
                CribMasterDatabase.Scalar("DROP VIEW VEmployeePermissions");
            }
        }

        [Fact]
        public void EveryMappedTableAnswers()
        {
            // More than 150 checks shows the mapping was loaded. The failures are joined into the
            // assertion message, so a single run lists every one of them.
            SchemaCheckList checks = SchemaCheckList.GetList();

            Assert.True(checks.Count > 150);
            string[] failed = checks.Where(c => !c.Success).Select(c => c.ObjectName + ": " + c.Message).ToArray();
            Assert.True(failed.Length == 0, string.Join("\n", failed));
        }
    }
}
