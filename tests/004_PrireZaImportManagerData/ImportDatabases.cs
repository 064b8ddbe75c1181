using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Csla.WORMapper;
using MySqlConnector;
using PrireZa.ImportManager.Data;
using Xunit;

namespace ValviVik.Tests.ImportManagerData
{
    /// <summary>One database of the 004 tests on the MariaDB that stands in for the database server.</summary>
    public class TestDatabase
    {
        public TestDatabase(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Creates the database from the schema script (embedded in the test assembly, as Base.sql is)
        /// and points the database key at it.
        /// </summary>
        public TestDatabase(string name, string key, string schemaSuffix) : this(name)
        {
            Assembly schemaAssembly = typeof(TestDatabase).Assembly;
            string schema = schemaAssembly.GetManifestResourceNames().First(r => r.EndsWith(schemaSuffix));
            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=" + Port + ";User ID=cribmaster;Password=cribmaster"))
            {
                connection.Open();
                Run(connection, "DROP DATABASE IF EXISTS " + name + "; CREATE DATABASE " + name + "; USE " + name + ";");
                using (var reader = new StreamReader(schemaAssembly.GetManifestResourceStream(schema)))
                    Run(connection, reader.ReadToEnd());
            }
            Cfg.MissingDatabaseKey += (sender, args) =>
            {
                if (args.DatabaseKey == key)
                {
                    args.Connectionstring = "Data Source=127.0.0.1," + Port + ";Initial Catalog=" + name + ";User ID=cribmaster;Password=cribmaster";
                    args.ProviderName = "System.Data.SqlClient";
                    args.Handled = true;
                }
            };
        }

        public string Name { get; private set; }

        public static string Port
        {
            get { return Environment.GetEnvironmentVariable("CM_DB_PORT") ?? "3306"; }
        }

        static void Run(MySqlConnection connection, string sql)
        {
            using (var command = new MySqlCommand(sql, connection))
                command.ExecuteNonQuery();
        }

        /// <summary>Runs SQL straight on the database (to set up or look at rows).</summary>
        public object Scalar(string sql)
        {
            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=" + Port + ";Database=" + Name + ";User ID=cribmaster;Password=cribmaster"))
            {
                connection.Open();
                using (var command = new MySqlCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }

        /// <summary>Inserts a row and returns its generated key.</summary>
        public int Insert(string sql)
        {
            return Convert.ToInt32(Scalar(sql + "; SELECT LAST_INSERT_ID();"));
        }
    }

    /// <summary>
    /// The databases of the 004 tests (127.0.0.1, port from CM_DB_PORT, default 3306): a fresh
    /// "Pending" one from the Pending.sql that 004 ships, with the "Pending" key pointed at 004's
    /// embedded mapping, and the product's "Base" one (the live tables an import fills) that the 003
    /// tests mount for the whole test process.
    /// </summary>
    public class ImportDatabases
    {
        public ImportDatabases()
        {
            Cfg.RegisterMappingAssembly("Pending", typeof(DataManager).Assembly);
            Pending = new TestDatabase("cm_pending_tests", "Pending", ".Pending.sql");
            CribMasterData.CribMasterDatabase.EnsureBase();
            Base = new TestDatabase(CribMasterData.CribMasterDatabase.Name);
        }

        public TestDatabase Pending { get; private set; }
        public TestDatabase Base { get; private set; }
    }

    [CollectionDefinition("Import databases")]
    public class ImportDatabasesCollection : ICollectionFixture<ImportDatabases>
    {
    }
}
