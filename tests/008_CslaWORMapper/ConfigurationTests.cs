/*
 * Tests how the database key of the test entities is set up and resolved through Cfg: connection
 * string, database name, server time, the key per type, the object space and the provider read
 * from a connection string. The first test also expects the reset callback in DatabaseResetter to
 * have run exactly once for the key. Two further tests show how unknown keys are refused, with and
 * without a missing-key handler.
 */
using System;
using System.Configuration;
using Csla.WORMapper;
using Wilson.ORMapper;
using Xunit;

namespace ValviVik.Tests.CslaWORMapper
{
    /// <summary>Configuring a database key (Cfg, DatabaseConfiguration).</summary>
    [Collection("WORMapper database")]
    public class ConfigurationTests
    {
        readonly WORMapperDatabase db;

        public ConfigurationTests(WORMapperDatabase db)
        {
            this.db = db;
        }

        [Fact]
        public void KeyIsSetUpFromTheMissingKeyHandlerAndReachesItsDatabase()
        {
            Assert.Equal(WORMapperDatabase.ConnectionString, Cfg.GetConnectionString(WORMapperDatabase.Key));
            Assert.Equal(WORMapperDatabase.Name, Cfg.GetDatabaseName(WORMapperDatabase.Key));
            // Server time only has to be within five minutes of local time either way, which
            // allows for clock skew between machines.
            Assert.InRange(Cfg.GetServerTime(WORMapperDatabase.Key), DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));
            Assert.Equal(WORMapperDatabase.Key, Cfg.GetDatabaseKey(typeof(Vendor)));
            // Repeated calls with one key are expected to return the same object space instance.
            Assert.Same(Cfg.GetObjectSpace(WORMapperDatabase.Key), Cfg.GetObjectSpace(WORMapperDatabase.Key));
            Assert.Equal(1, DatabaseResetter.Calls);
        }

        [Fact]
        public void DatabaseServerNameIsTheServersHostInCapitals()
        {
            Assert.Equal(System.Net.Dns.GetHostName().ToUpperInvariant(), Cfg.DatabaseServerName(WORMapperDatabase.Key));
        }

        [Fact]
        public void KeyWithoutConnectionOrMappingIsRefused()
        {
            // A key with neither configuration nor a handler is refused with
            // ConfigurationErrorsException.
            Assert.Throws<ConfigurationErrorsException>(() => Cfg.GetObjectSpace("NoSuchKey"));

            // The handler answers only for "Unmapped" and leaves other keys unhandled. A
            // connection is then known, but no mapping assembly is registered for the key, so
            // GetObjectSpace is expected to throw InvalidOperationException.
            Cfg.MissingDatabaseKeyEventHandler unmapped = (sender, args) =>
            {
                if (args.DatabaseKey == "Unmapped")
                {
                    args.Connectionstring = WORMapperDatabase.ConnectionString;
                    args.Handled = true;
                }
            };
            Cfg.MissingDatabaseKey += unmapped;
            try
            {
                var ex = Assert.Throws<InvalidOperationException>(() => Cfg.GetObjectSpace("Unmapped"));
                Assert.Contains("No mapping assembly registered", ex.Message);
            }
            finally
            {
                // MissingDatabaseKey is a static event, so the handler is removed in finally to
                // keep it out of later tests.
                Cfg.MissingDatabaseKey -= unmapped;
            }
        }

        [Theory]
        [InlineData("Data Source=127.0.0.1;Initial Catalog=CM;User ID=u;Password=p", Provider.MSSQL)]
        [InlineData("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=cm.mdb", Provider.Access)]
        [InlineData("Provider=SQLOLEDB;Data Source=srv;Initial Catalog=CM", Provider.OLEDB)]
        [InlineData("Data Source=ORCL;User ID=u;Password=p", Provider.MySQL)]
        [InlineData("Data Source=cm.sdf", Provider.MSSQLCE)]
        public void ProviderIsTakenFromTheConnectionString(string connectionString, Provider expected)
        {
            // Each row pairs a connection string with the provider Cfg is expected to infer. For
            // example, a Jet provider gives Access and an .sdf data source gives MSSQLCE.
            Assert.Equal(expected, Cfg.ConnectionStringProviderType(connectionString));
        }
    }
}
