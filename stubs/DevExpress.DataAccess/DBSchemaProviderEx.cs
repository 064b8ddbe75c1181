// Stand-in for DevExpress.DataAccess.Sql.DBSchemaProviderEx: the default schema provider. It
// reads tables, views and columns from the connection's INFORMATION_SCHEMA; connections open
// through MySqlConnector, as MariaDB stands in for the product's database server here.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.Xpo.DB;
using MySqlConnector;

namespace DevExpress.DataAccess.Sql {
    /// <summary>
    /// Lists tables or views from INFORMATION_SCHEMA for the current database (DATABASE()), keeping
    /// only the requested names, compared case-insensitively, or every one when none are given.
    /// LoadColumns clears each table's columns and refills them in ordinal order. It marks
    /// COLUMN_KEY "PRI" as a key, reads a null length as 0 and caps the rest at int.MaxValue, and
    /// maps type names to DBColumnType, with any other name giving Unknown. Each call opens its own
    /// connection, which Open builds only from connection-string parameters, throwing for any other
    /// kind.
    /// </summary>
    public class DBSchemaProviderEx : IDBSchemaProviderEx {
        public virtual DBTable[] GetTables(SqlDataConnection connection, params string[] tableList) { return Read(connection, false, tableList); }
        public virtual DBTable[] GetViews(SqlDataConnection connection, params string[] viewList) { return Read(connection, true, viewList); }
        public virtual void LoadColumns(SqlDataConnection connection, params DBTable[] tables) {
            using(DbConnection db = Open(connection)) {
                foreach(DBTable table in tables) {
                    table.Columns.Clear();
                    using(DbCommand command = db.CreateCommand()) {
                        command.CommandText = "SELECT c.COLUMN_NAME, c.DATA_TYPE, c.CHARACTER_MAXIMUM_LENGTH, c.COLUMN_KEY FROM INFORMATION_SCHEMA.COLUMNS c " +
                            "WHERE c.TABLE_SCHEMA = DATABASE() AND c.TABLE_NAME = @table ORDER BY c.ORDINAL_POSITION";
                        AddParameter(command, "@table", table.Name);
                        using(DbDataReader reader = command.ExecuteReader())
                            while(reader.Read())
                                table.Columns.Add(new DBColumn(reader.GetString(0), Convert.ToString(reader.GetValue(3)) == "PRI", reader.GetString(1),
                                    reader.IsDBNull(2) ? 0 : (int)Math.Min(int.MaxValue, Convert.ToInt64(reader.GetValue(2))), ToColumnType(reader.GetString(1))));
                    }
                }
            }
        }
        DBTable[] Read(SqlDataConnection connection, bool views, string[] names) {
            var result = new List<DBTable>();
            using(DbConnection db = Open(connection))
            using(DbCommand command = db.CreateCommand()) {
                command.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_TYPE " +
                    (views ? "= 'VIEW'" : "<> 'VIEW'") + " ORDER BY TABLE_NAME";
                using(DbDataReader reader = command.ExecuteReader())
                    while(reader.Read()) result.Add(new DBTable(reader.GetString(0)) { IsView = views });
            }
            return names == null || names.Length == 0 ? result.ToArray()
                : result.Where(t => names.Contains(t.Name, StringComparer.OrdinalIgnoreCase)).ToArray();
        }
        protected virtual DbConnection Open(SqlDataConnection connection) {
            var parameters = connection.ConnectionParameters as CustomStringConnectionParameters;
            if(parameters == null)
                throw new InvalidOperationException(string.Format("The connection \"{0}\" has no connection string.", connection.Name));
            // The settings write SQL Server's "Data Source=host,port", read as the ORMapper stand-in reads it.
            var db = new MySqlConnection(Wilson.ORMapper.Internals.Connection.ToMySqlConnectionString(parameters.ConnectionString));
            db.Open();
            return db;
        }
        static void AddParameter(DbCommand command, string name, object value) {
            DbParameter p = command.CreateParameter();
            p.ParameterName = name;
            p.Value = value;
            command.Parameters.Add(p);
        }
        static DBColumnType ToColumnType(string dataType) {
            switch(dataType.ToLowerInvariant()) {
                case "bit": case "bool": case "boolean": return DBColumnType.Boolean;
                case "tinyint": return DBColumnType.Byte;
                case "smallint": return DBColumnType.Int16;
                case "int": case "mediumint": case "integer": return DBColumnType.Int32;
                case "bigint": return DBColumnType.Int64;
                case "decimal": case "numeric": return DBColumnType.Decimal;
                case "double": case "real": return DBColumnType.Double;
                case "float": return DBColumnType.Single;
                case "date": case "datetime": case "timestamp": return DBColumnType.DateTime;
                case "time": return DBColumnType.TimeSpan;
                case "binary": case "varbinary": case "blob": case "tinyblob": case "mediumblob": case "longblob": return DBColumnType.ByteArray;
                case "char": case "varchar": case "text": case "tinytext": case "mediumtext": case "longtext": case "enum": case "set": return DBColumnType.String;
                default: return DBColumnType.Unknown;
            }
        }
    }
}
