using System;
using System.IO;
using System.Reflection;
using Csla.WORMapper;
using MySqlConnector;
using Xunit;

namespace ValviVik.Tests.CslaWORMapper
{
    /// <summary>
    /// A fresh database for the 008 tests on the MariaDB that stands in for the database server
    /// (127.0.0.1, port from CM_DB_PORT, default 3306), made from the tests' schema script, and
    /// a database key of the tests' own pointed at it through the mapping the tests bring (the
    /// product's keys, such as "Base", stay free for the tests of the parts that own them).
    /// </summary>
    public class WORMapperDatabase
    {
        public const string Name = "cm_wormapper_tests";

        public const string Key = "WORMapperTest";

        public static string Port
        {
            get { return Environment.GetEnvironmentVariable("CM_DB_PORT") ?? "3306"; }
        }

        /// <summary>The connection string in the SQL Server form the product's settings use.</summary>
        public static string ConnectionString
        {
            get { return "Data Source=127.0.0.1," + Port + ";Initial Catalog=" + Name + ";User ID=cribmaster;Password=cribmaster"; }
        }

        public WORMapperDatabase()
        {
            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=" + Port + ";User ID=cribmaster;Password=cribmaster"))
            {
                connection.Open();
                Run(connection, "DROP DATABASE IF EXISTS " + Name + "; CREATE DATABASE " + Name + "; USE " + Name + ";");
                Run(connection, Resource("WORMapperTest.sql"));
            }

            // The framework reads the server time through the product's "Base" key.
            ValviVik.Tests.CribMasterData.CribMasterDatabase.EnsureBase();
            Cfg.RegisterMappingAssembly(Key, typeof(WORMapperDatabase).Assembly, "WORMapperTest.config");
            Cfg.MissingDatabaseKey += (sender, args) =>
            {
                if (args.DatabaseKey == Key)
                {
                    args.Connectionstring = ConnectionString;
                    args.ProviderName = "System.Data.SqlClient";
                    args.Handled = true;
                }
            };
        }

        static string Resource(string name)
        {
            Assembly assembly = typeof(WORMapperDatabase).Assembly;
            foreach (string resource in assembly.GetManifestResourceNames())
                if (resource.EndsWith(name))
                    using (var reader = new StreamReader(assembly.GetManifestResourceStream(resource)))
                        return reader.ReadToEnd();
            throw new FileNotFoundException(name);
        }

        static void Run(MySqlConnection connection, string sql)
        {
            using (var command = new MySqlCommand(sql, connection))
                command.ExecuteNonQuery();
        }

        /// <summary>Runs SQL straight on the test database (to set up or look at rows).</summary>
        public object Scalar(string sql)
        {
            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=" + Port + ";Database=" + Name + ";User ID=cribmaster;Password=cribmaster"))
            {
                connection.Open();
                using (var command = new MySqlCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }
    }

    [CollectionDefinition("WORMapper database")]
    public class WORMapperDatabaseCollection : ICollectionFixture<WORMapperDatabase>
    {
    }
}
