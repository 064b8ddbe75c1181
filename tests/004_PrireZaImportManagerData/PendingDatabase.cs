using System;
using System.IO;
using Csla.WORMapper;
using MySqlConnector;
using PrireZa.ImportManager.Data;
using Xunit;

namespace ValviVik.Tests.ImportManagerData
{
    /// <summary>
    /// A fresh "Pending" database for the 004 tests on the MariaDB that stands in for the database
    /// server (127.0.0.1, port from CM_DB_PORT, default 3306), made from the Pending.sql that 004
    /// ships, and the "Pending" database key pointed at it through 004's embedded mapping.
    /// </summary>
    public class PendingDatabase
    {
        public const string Name = "cm_pending_tests";

        public static string Port
        {
            get { return Environment.GetEnvironmentVariable("CM_DB_PORT") ?? "3306"; }
        }

        public PendingDatabase()
        {
            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=" + Port + ";User ID=cribmaster;Password=cribmaster"))
            {
                connection.Open();
                Run(connection, "DROP DATABASE IF EXISTS " + Name + "; CREATE DATABASE " + Name + "; USE " + Name + ";");
                using (var reader = new StreamReader(typeof(DataManager).Assembly.GetManifestResourceStream("PrireZa.ImportManager.Data.Pending.sql")))
                    Run(connection, reader.ReadToEnd());
            }

            Cfg.RegisterMappingAssembly("Pending", typeof(DataManager).Assembly);
            Cfg.MissingDatabaseKey += (sender, args) =>
            {
                if (args.DatabaseKey == "Pending")
                {
                    args.Connectionstring = "Data Source=127.0.0.1," + Port + ";Initial Catalog=" + Name + ";User ID=cribmaster;Password=cribmaster";
                    args.ProviderName = "System.Data.SqlClient";
                    args.Handled = true;
                }
            };
        }

        static void Run(MySqlConnection connection, string sql)
        {
            using (var command = new MySqlCommand(sql, connection))
                command.ExecuteNonQuery();
        }

        /// <summary>Runs SQL straight on the test database (to set up or look at rows).</summary>
        public object Scalar(string sql)
        {
            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=" + Port + ";Database=" + Name + ";User ID=cribmaster;Password=cribmaster;AllowUserVariables=true"))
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

    [CollectionDefinition("Pending database")]
    public class PendingDatabaseCollection : ICollectionFixture<PendingDatabase>
    {
    }
}
