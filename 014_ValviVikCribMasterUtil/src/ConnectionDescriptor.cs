/*
 * Splits a configured connection string into server, database and user names and sorts the
 * connection into a kind by its provider name. The properties are set only inside the class, by
 * CreateFromConnectionStringSettings. That method gives the string to a DbConnectionStringBuilder
 * and uses Get to take the first key found among several synonyms. GeneratedConnectionString hands
 * back the configured string unchanged.
 */
using System;
using System.Configuration;
using System.Data.Common;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// The parts of a configured connection string: server, database, user and the kind of connection.
    /// </summary>
    [Serializable]
    public class ConnectionDescriptor
    {
        /// <summary>
        /// The kind of connection a setting describes (None: the key is deliberately left without one).
        /// </summary>
        public enum DescriptorTypeEnum
        {
            None,
            SqlServer,
            OleDb,
            Oracle,
            Odbc,
            EMAIL
        }

        public DescriptorTypeEnum DescriptorType { get; private set; }

        public string ServerName { get; private set; }

        public string DatabaseName { get; private set; }

        public string UserName { get; private set; }

        /// <summary>
        /// The connection string as configured.
        /// </summary>
        public string ConnectionString { get; private set; }

        /// <summary>
        /// The connection string to open the database with.
        /// </summary>
        public string GeneratedConnectionString
        {
            get { return ConnectionString; }
        }

        public static ConnectionDescriptor CreateFromConnectionStringSettings(ConnectionStringSettings settings)
        {
            // A null connection string becomes empty, so the length test and the builder below
            // never see null; a malformed string makes the builder throw ArgumentException.
            var descriptor = new ConnectionDescriptor { ConnectionString = settings.ConnectionString ?? string.Empty };
            // Upper-casing makes the provider tests below case-insensitive; a null provider
            // becomes empty, which ends as SqlServer unless the string itself holds a provider
            // key.
            string provider = (settings.ProviderName ?? string.Empty).ToUpperInvariant();
            var builder = new DbConnectionStringBuilder { ConnectionString = descriptor.ConnectionString };
            // Synonyms are tried in order and the builder matches keys without regard to case, so
            // "Server=db1;Database=stock" gives ServerName "db1", DatabaseName "stock" and
            // UserName empty.
            descriptor.ServerName = Get(builder, "data source", "server", "host");
            descriptor.DatabaseName = Get(builder, "initial catalog", "database");
            descriptor.UserName = Get(builder, "user id", "uid", "user");
            // The first test that matches wins: an empty string is None whatever the provider,
            // "System.Data.OracleClient" becomes Oracle, and an empty provider with
            // "Provider=SQLOLEDB;…" in the string becomes OleDb.
            if (provider == "NONE" || descriptor.ConnectionString.Length == 0)
                descriptor.DescriptorType = DescriptorTypeEnum.None;
            else if (provider.Contains("EMAIL") || provider.Contains("SMTP"))
                descriptor.DescriptorType = DescriptorTypeEnum.EMAIL;
            else if (provider.Contains("ORACLE"))
                descriptor.DescriptorType = DescriptorTypeEnum.Oracle;
            else if (provider.Contains("ODBC"))
                descriptor.DescriptorType = DescriptorTypeEnum.Odbc;
            else if (provider.Contains("OLEDB") || builder.ContainsKey("provider"))
                descriptor.DescriptorType = DescriptorTypeEnum.OleDb;
            else
                descriptor.DescriptorType = DescriptorTypeEnum.SqlServer;
            return descriptor;
        }

        /// <summary>
        /// Returns the value of the first listed key the string contains, as text, or an empty
        /// string when it holds none of them.
        /// </summary>
        private static string Get(DbConnectionStringBuilder builder, params string[] keys)
        {
            foreach (string key in keys)
            {
                object value;
                if (builder.TryGetValue(key, out value))
                    return Convert.ToString(value);
            }
            return string.Empty;
        }
    }
}
