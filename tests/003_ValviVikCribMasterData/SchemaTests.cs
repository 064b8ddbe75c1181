using System.Linq;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Schema;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    [Collection("CribMaster database")]
    public class SchemaTests
    {
        [Fact]
        public void StartFindsACurrentDatabase()
        {
            GlobalSettings.ForceDatabaseInitialization();

            var mgr = new SchemaChangeMgr(SchemaCategory.Base);
            Assert.Null(mgr.PendingChanges);
            Assert.Equal(mgr.NewUpdateRevision, mgr.UpdateRevision);
        }

        [Fact]
        public void PendingChangesAreListedInRevisionOrder()
        {
            // The upgrade runs the list from the first change above the stored revision, so a change
            // listed after a later revision would run a second time.
            SchemaChange[] list = SchemaChangeMgr.PendingSchemaChangeList;
            Assert.Equal(list.OrderBy(c => c.Revision), list);
        }

        [Fact]
        public void EveryMappedTableAnswers()
        {
            SchemaCheckList checks = SchemaCheckList.GetList();

            Assert.True(checks.Count > 150);
            string[] failed = checks.Where(c => !c.Success).Select(c => c.ObjectName + ": " + c.Message).ToArray();
            Assert.True(failed.Length == 0, string.Join("\n", failed));
        }
    }
}
