/*
 * Stages rows in the Pending database with raw inserts, runs an import through
 * ImportingObject.Save, then checks the live tables, the staged rows' status and the EVENTS log.
 * Pending and live are the two databases of the shared collection fixture, so rows stay between
 * tests. Each test uses its own job number to keep apart what it reads. In these tests a staged
 * status of 3 marks a row already moved, and the failure cases check that 0 is left in place.
 */
using System;
using System.IO;
using PrireZa.ImportManager.Data;
using Xunit;
using ImportUtilities = PrireZa.ImportManager.Data.Util.Utilities;

namespace ValviVik.Tests.ImportManagerData
{
    /// <summary>Moving a job's staged rows from the Pending database into the live tables.</summary>
    [Collection("Import databases")]
    public class ImportTests
    {
        /// <summary>
        /// Both come from the collection fixture and are shared by every test in the collection.
        /// </summary>
        readonly TestDatabase pending, live;

        public ImportTests(ImportDatabases dbs)
        {
            pending = dbs.Pending;
            live = dbs.Base;
        }

        /// <summary>
        /// The table number picks pUser1 to pUser4 and their User{n}ID column. MonthlyRedFlag is
        /// staged as the text '12.5', and a missing status is written as SQL NULL.
        /// </summary>
        void StageUser(int table, int job, string id, string name, int? status = null)
        {
            pending.Insert(string.Format("INSERT INTO pUser{0} (JobID, User{0}ID, Name, MonthlyRedFlag, PendingRecStatusNo) VALUES ({1}, '{2}', '{3}', '12.5', {4})",
                table, job, id, name, status.HasValue ? status.ToString() : "NULL"));
        }

        /// <summary>
        /// With ImportOneTable left null the whole job is imported; Save runs the import.
        /// </summary>
        static void Import(int job, string table = null)
        {
            ImportingObject import = ImportingObject.Create();
            import.JobId = job;
            import.ImportOneTable = table;
            import.Save();
        }

        [Fact]
        public void ImportMovesTheJobsPendingRowsIntoTheLiveTables()
        {
            // Job 11 gets U2A at status 0 and U2DONE at status 3, while U2OTHER belongs to job 12.
            StageUser(2, 11, "U2A", "Dept A", 0);
            StageUser(2, 11, "U2DONE", "Imported before", 3);
            StageUser(2, 12, "U2OTHER", "Other job");
            pending.Insert("INSERT INTO pEmployee (JobID, EmpId, LastName, FirstName, Name, EmployeePassword, EmployeeAccessLevel) VALUES (11, 'E11', 'Lane', 'Lee', 'Lee Lane', 'pw', 'admin')");

            // The staged rows of the job, as the validation step reads them.
            var xml = new StringWriter();
            // Writes job 11's staged User2 rows to the writer as XML with upper-case element
            // names; the status-3 row is left out.
            ImportUtilities.CreateXmlImport<pUser2>("User2", typeof(ValviVik.CribMaster.Data.User2), 11, xml);
            Assert.Contains("<USER2ID>U2A</USER2ID>", xml.ToString());
            Assert.DoesNotContain("U2DONE", xml.ToString());

            Import(11);

            Assert.Equal("Dept A", live.Scalar("SELECT Name FROM USER2 WHERE Id = 'U2A'"));
            // The staged text '12.5' arrives as the decimal 12.5.
            Assert.Equal(12.5m, Convert.ToDecimal(live.Scalar("SELECT MonthlyRedFlag FROM USER2 WHERE Id = 'U2A'")));
            // Neither the other job's row nor the one already at status 3 is moved.
            Assert.Equal(0L, live.Scalar("SELECT COUNT(*) FROM USER2 WHERE Id IN ('U2DONE', 'U2OTHER')"));
            Assert.Equal("Lane", live.Scalar("SELECT LastName FROM EMPLOYEE WHERE Id = 'E11'"));
            // An access level that is not a number gives level 4.
            Assert.Equal(4, Convert.ToInt32(live.Scalar("SELECT EmployeeAccessLevel FROM EMPLOYEE WHERE Id = 'E11'")));
            // After the import every job-11 user row, and the employee row too, is at status 3.
            Assert.Equal(0L, pending.Scalar("SELECT COUNT(*) FROM pUser2 WHERE JobID = 11 AND PendingRecStatusNo <> 3"));
            Assert.Equal(3, Convert.ToInt32(pending.Scalar("SELECT PendingRecStatusNo FROM pEmployee WHERE EmpId = 'E11'")));
            Assert.Equal(1L, live.Scalar("SELECT COUNT(*) FROM EVENTS WHERE EventLogMessage = 'Import all records for Import Validator Job #11 completed'"));
        }

        [Fact]
        public void StagedAccessLevelNameIsImportedAsItsLevel()
        {
            // Access level 2 is named 'Crib Manager'; ResetList drops the cached list so the new
            // name is read.
            live.Scalar("INSERT INTO SYSTEMVALUE (SVType, SVNumber, SVName) VALUES (42, 2, 'Crib Manager')");
            ValviVik.CribMaster.Data.NameValueLists.EmployeeAccessLevelList.ResetList();
            pending.Insert("INSERT INTO pEmployee (JobID, EmpId, LastName, FirstName, Name, EmployeePassword, EmployeeAccessLevel) VALUES (14, 'E14', 'Moss', 'Max', 'Max Moss', 'pw', 'crib manager')");

            Import(14);

            // The staged 'crib manager' differs only in case and still maps to 2.
            Assert.Equal(2, Convert.ToInt32(live.Scalar("SELECT EmployeeAccessLevel FROM EMPLOYEE WHERE Id = 'E14'")));
        }

        [Fact]
        public void OneTableImportMovesOnlyThatTable()
        {
            StageUser(3, 21, "U3A", "Bay 3");
            StageUser(4, 21, "U4A", "Bay 4");

            // The table is named as "User3"; the event message names it in place of "all".
            Import(21, "User3");
            Assert.Equal("Bay 3", live.Scalar("SELECT Name FROM USER3 WHERE Id = 'U3A'"));
            Assert.Equal(0L, live.Scalar("SELECT COUNT(*) FROM USER4 WHERE Id = 'U4A'"));
            Assert.Equal(1L, live.Scalar("SELECT COUNT(*) FROM EVENTS WHERE EventLogMessage = 'Import User3 records for Import Validator Job #21 completed'"));

            // The same job with "user4" in lower case throws, and nothing is moved.
            Assert.ThrowsAny<Exception>(() => Import(21, "user4"));
            Assert.Equal(0L, live.Scalar("SELECT COUNT(*) FROM USER4 WHERE Id = 'U4A'"));
            // The failed import leaves U4A's staged status at 0.
            Assert.Equal(0, Convert.ToInt32(pending.Scalar("SELECT PendingRecStatusNo FROM pUser4 WHERE User4ID = 'U4A'")));
        }

        [Fact]
        public void FailedImportRollsBackBothDatabases()
        {
            StageUser(1, 31, "U1R", "Rolled back");
            // Users are imported before employees; an employee row without an id cannot be saved.
            pending.Insert("INSERT INTO pEmployee (JobID, LastName) VALUES (31, 'Nobody')");

            // The user row goes first and the id-less employee row then fails the import.
            Assert.ThrowsAny<Exception>(() => Import(31));

            // The already-moved user is gone from live and its staged status is back at 0, so both
            // databases rolled back.
            Assert.Equal(0L, live.Scalar("SELECT COUNT(*) FROM USER1 WHERE Id = 'U1R'"));
            Assert.Equal(0, Convert.ToInt32(pending.Scalar("SELECT PendingRecStatusNo FROM pUser1 WHERE User1ID = 'U1R'")));
        }
    }
}
