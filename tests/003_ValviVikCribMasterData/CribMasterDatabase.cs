using System;
using System.IO;
using System.Reflection;
using Csla.WORMapper;
using MySqlConnector;
using ValviVik.CribMaster.Data;
using Xunit;

namespace ValviVik.Tests.CribMasterData
{
    /// <summary>
    /// The product's "Base" database key (and "CNS", which shares its database) for the whole test
    /// process: a fresh database on the MariaDB that stands in for the database server (127.0.0.1,
    /// port from CM_DB_PORT, default 3306), made from the shipped schema script, mapped by the
    /// product's own mapping.config. The framework reads the server time and its rules through
    /// "Base", so the tests of other parts mount it too (their own tables under keys of their own).
    /// </summary>
    public class CribMasterDatabase
    {
        public const string Name = "cm_data_tests";

        static readonly object _lock = new object();
        static bool _created;

        public static string Port
        {
            get { return Environment.GetEnvironmentVariable("CM_DB_PORT") ?? "3306"; }
        }

        /// <summary>The connection string in the SQL Server form the product's settings use.</summary>
        public static string ConnectionString
        {
            get { return "Data Source=127.0.0.1," + Port + ";Initial Catalog=" + Name + ";User ID=cribmaster;Password=cribmaster"; }
        }

        public CribMasterDatabase()
        {
            EnsureBase();
        }

        /// <summary>Creates the database once per process and points "Base" and "CNS" at it.</summary>
        public static void EnsureBase()
        {
            lock (_lock)
            {
                if (_created)
                    return;
                using (var connection = new MySqlConnection("Server=127.0.0.1;Port=" + Port + ";User ID=cribmaster;Password=cribmaster;AllowUserVariables=true"))
                {
                    connection.Open();
                    Run(connection, "DROP DATABASE IF EXISTS " + Name + "; CREATE DATABASE " + Name + "; USE " + Name + ";");
                    Run(connection, Resource("Base.sql"));
                }
                Assembly data = typeof(GlobalSettings).Assembly;
                Cfg.RegisterMappingAssembly("Base", data);
                Cfg.RegisterMappingAssembly("CNS", data, "CNS.config");
                Cfg.MissingDatabaseKey += (sender, args) =>
                {
                    if (args.DatabaseKey == "Base" || args.DatabaseKey == "CNS")
                    {
                        args.Connectionstring = ConnectionString;
                        args.ProviderName = "System.Data.SqlClient";
                        args.Handled = true;
                    }
                };
                _created = true;
            }
        }

        static string Resource(string name)
        {
            Assembly assembly = typeof(CribMasterDatabase).Assembly;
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
        public static object Scalar(string sql)
        {
            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=" + Port + ";Database=" + Name + ";User ID=cribmaster;Password=cribmaster"))
            {
                connection.Open();
                using (var command = new MySqlCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }
    }

    [CollectionDefinition("CribMaster database")]
    public class CribMasterDatabaseCollection : ICollectionFixture<CribMasterDatabase>
    {
    }
}
