/*
 * Tests RegistryUtilities.RenameSubKey and RegistryHelper.ODBCQueryValue in the current user's
 * hive. Each test works on a GUID-suffixed key that a finally block deletes.
 */
using System;
using Microsoft.Win32;
using ValviVik.CribMaster.Util;
using Xunit;

namespace ValviVik.Tests.Util
{
    // Runs against Mono's registry emulation (files under the user's home) on Linux.
    public class RegistryTests
    {
        [Fact]
        public void RenameSubKeyMovesValuesKindsAndSubKeys()
        {
            // The "N" format gives 32 hex digits without hyphens, so each run gets its own key.
            string root = @"Software\ValviVikTests" + Guid.NewGuid().ToString("N");
            using (RegistryKey parent = Registry.CurrentUser.CreateSubKey(root))
            {
                try
                {
                    // A DWord, a MultiString and a nested subkey are set up, so the rename is
                    // checked for value kinds and depth and not just for strings.
                    using (RegistryKey old = parent.CreateSubKey("Old"))
                    {
                        old.SetValue("Port", 3306, RegistryValueKind.DWord);
                        old.SetValue("Hosts", new[] { "a", "b" }, RegistryValueKind.MultiString);
                        using (RegistryKey sub = old.CreateSubKey("Sub"))
                            sub.SetValue("Name", "crib");
                    }

                    Assert.True(RegistryUtilities.RenameSubKey(parent, "Old", "New"));

                    // A null from OpenSubKey shows that the old key is gone after the move and was
                    // not merely copied.
                    Assert.Null(parent.OpenSubKey("Old"));
                    using (RegistryKey moved = parent.OpenSubKey("New"))
                    {
                        Assert.Equal(3306, moved.GetValue("Port"));
                        Assert.Equal(RegistryValueKind.DWord, moved.GetValueKind("Port"));
                        Assert.Equal(new[] { "a", "b" }, (string[])moved.GetValue("Hosts"));
                        using (RegistryKey sub = moved.OpenSubKey("Sub"))
                            Assert.Equal("crib", sub.GetValue("Name"));
                    }
                }
                finally
                {
                    Registry.CurrentUser.DeleteSubKeyTree(root);
                }
            }
        }

        [Fact]
        public void OdbcQueryValueReadsTheUserDsn()
        {
            string dsn = "ValviVikTest" + Guid.NewGuid().ToString("N");
            // ODBCQueryValue is expected to read user DSNs under Software\ODBC\ODBC.INI in the
            // current user's hive, so the test writes one there.
            string key = @"Software\ODBC\ODBC.INI\" + dsn;
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
                k.SetValue("Server", "127.0.0.1");
            try
            {
                Assert.Equal("127.0.0.1", RegistryHelper.ODBCQueryValue(dsn, "Server"));
                // A missing value under an existing DSN gives an empty string, while a missing DSN
                // gives null.
                Assert.Equal("", RegistryHelper.ODBCQueryValue(dsn, "Database"));
                Assert.Null(RegistryHelper.ODBCQueryValue(dsn + "X", "Server"));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key);
            }
        }
    }
}
