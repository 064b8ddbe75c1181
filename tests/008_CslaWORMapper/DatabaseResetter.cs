using Csla.WORMapper;
using Csla.WORMapper.Util;

[assembly: DatabaseReset]

namespace ValviVik.Tests.CslaWORMapper
{
    /// <summary>
    /// What an application sets up when a database key is mounted: every table of the tests'
    /// mapping is in one schema, and the referential-integrity rules are read again with the next
    /// check (they are loaded once for all mounted keys, and reset only with "Base").
    /// </summary>
    [DatabaseReset("OnDatabaseReset", WORMapperDatabase.Key)]
    public static class DatabaseResetter
    {
        public static int Calls;

        public static void OnDatabaseReset(string databaseKey)
        {
            Calls++;
            Cfg.TableSchemaComparer = (table1, table2) => true;
            ReferentialIntegrityRules.OnDatabaseReset("Base");
        }
    }
}
