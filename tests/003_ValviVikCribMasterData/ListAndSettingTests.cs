/*
 * Tests the name/value lists and both settings caches against the shared test database and a
 * temporary INI file. Lists and global settings are cached in the process, so a test resets the
 * cache (OnDatabaseReset, Reset) when the next read must reach the database. A test that swaps
 * LocalSettingsCache.Provider puts the previous provider back in finally.
 */
using System.IO;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Util;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>Name/value lists for the UI combos, global settings (database) and local settings (INI file).</summary>
    [Collection("CribMaster database")]
    public class ListAndSettingTests
    {
        [Fact]
        public void TableListIsReadOnceUntilItsDatabaseIsReset()
        {
            CraftCode code = CraftCode.Create();
            code.CraftCodeMember = "WELD";
            code.CraftDescription = "Welding";
            code.Save();
            // Drops anything the list cached earlier in the process, so the next GetList reads
            // WELD from the table.
            CraftCodeList.OnDatabaseReset("Base");
            Assert.Equal("Welding", CraftCodeList.GetList().Value("WELD").CraftDescription);

            CraftCode more = CraftCode.Create();
            more.CraftCodeMember = "PAINT";
            more.Save();
            // PAINT is already saved, but the list still serves its cached copy until the reset
            // below.
            Assert.False(CraftCodeList.GetList().ContainsKey("PAINT"));
            CraftCodeList.OnDatabaseReset("Base");
            Assert.True(CraftCodeList.GetList().ContainsKey("PAINT"));
        }

        [Fact]
        public void EnumListDescribesEachValue()
        {
            // The list is keyed by the enum values cast to short, and the value for Partial is the
            // text "Partial".
            Assert.Equal("Partial", POStatusList.GetList().Value((short)POStatuses.Partial));
            Assert.True(POStatusList.GetList().ContainsKey((short)POStatuses.Rejected));
        }

        [Fact]
        public void GlobalSettingIsStoredInTheDatabase()
        {
            // No setting is stored yet, so the default 7 comes back.
            Assert.Equal(7, GlobalSettingsCache.Get("Tests", "Number", 7));
            GlobalSettingsCache.Write("Tests", "Number", 42);
            GlobalSettingsCache.Write("Tests", "Text", "hello");

            // The setting is stored under the section and key joined by an underscore,
            // Tests_Number, with the number in the Int column.
            Assert.Equal(42, CribMasterDatabase.Scalar("SELECT `Int` FROM GLOBALSETTINGS WHERE KeyName = 'Tests_Number'"));
            // Reset drops the cache, so the reads that follow come from the database rather than
            // memory.
            GlobalSettingsCache.Reset();
            Assert.Equal(42, GlobalSettingsCache.Get("Tests", "Number", 7));
            Assert.Equal("hello", GlobalSettingsCache.Get("Tests", "Text", string.Empty));
            Assert.Equal(42, GlobalSettings.ReadSetting("Tests", "Number", 0));
        }

        [Fact]
        public void LocalSettingIsKeptInTheIniFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "cm_local_settings_test.ini");
            // The file is deleted first so that the default 15 comes back instead of a value left
            // from an earlier run.
            File.Delete(file);
            ILocalSettingProvider previous = LocalSettingsCache.Provider;
            try
            {
                LocalSettingsCache.Provider = new IniFileLocalSettingsProvider(file);
                Assert.Equal(15, LocalSettingsCache.Get("Options", "Timeout", 15));
                LocalSettingsCache.Write("Options", "Timeout", 30);

                // A fresh provider on the same file returns 30, which shows the value was written
                // to the file and not only held in memory.
                LocalSettingsCache.Provider = new IniFileLocalSettingsProvider(file);
                Assert.Equal(30, LocalSettingsCache.Get("Options", "Timeout", 15));
            }
            finally
            {
                // Provider is static, so the previous provider is restored for the other tests.
                LocalSettingsCache.Provider = previous;
                File.Delete(file);
            }
        }

        [Fact]
        public void ReturnWithoutAUniqueBinFollowsTheItemTypesOwnSetting()
        {
            // The two keys get opposite values, so Gauge and Expendable items give different
            // answers.
            GlobalSettingsCache.Write("Options", "GaugeReturnIfNoBin", true);
            GlobalSettingsCache.Write("Options", "SIDReturnIfNoBin", false);
            Assert.True(INVENTRY.GetAllowReturnIfNoUniqueBinOption(ItemTypes.Gauge));
            Assert.False(INVENTRY.GetAllowReturnIfNoUniqueBinOption(ItemTypes.Expendable));
        }
    }
}
