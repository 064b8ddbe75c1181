// Part of the Stimulsoft Reports stand-in: the report dictionary (Stimulsoft.Report.Dictionary) of
// variables, databases and data sources, and the DateTimeRange variable value of Stimulsoft.Report.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MySqlConnector;

namespace Stimulsoft.Report
{
    public class DateTimeRange
    {
        public DateTimeRange(DateTime fromDate, DateTime toDate)
        {
            FromDate = fromDate;
            ToDate = toDate;
        }

        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public override string ToString() { return FromDate + " - " + ToDate; }
    }
}

namespace Stimulsoft.Report.Dictionary
{
    public class StiDictionary
    {
        private readonly StiReport report;

        internal StiDictionary(StiReport report) { this.report = report; }

        public StiVariablesCollection Variables { get; } = new StiVariablesCollection();
        public StiDatabaseCollection Databases { get; } = new StiDatabaseCollection();
        public StiDataSourcesCollection DataSources { get; } = new StiDataSourcesCollection();

        /// <summary>Adds a data source, with its columns, for each table registered through RegData that has none.</summary>
        public void Synchronize()
        {
            foreach (DataTable t in report.Registered.Values)
                if (DataSources[t.TableName] == null)
                {
                    StiDataSource source = new StiDataSource(t.TableName, t.TableName);
                    foreach (DataColumn c in t.Columns)
                        source.Columns.Add(c.ColumnName, c.ColumnName, c.DataType);
                    DataSources.Add(source);
                }
        }

        /// <summary>Runs a SQL source's query on the database it names (MariaDB, through MySqlConnector).</summary>
        internal DataTable Query(StiSqlSource source)
        {
            StiSqlDatabase db = Databases.OfType<StiSqlDatabase>().FirstOrDefault(d => d.Name == source.NameInSource)
                ?? Databases.OfType<StiSqlDatabase>().FirstOrDefault();
            if (db == null)
                throw new InvalidOperationException("The report has no database for the data source \"" + source.Name + "\".");
            // A SQL Server connection string names the port after a comma ("Data Source=host,port"),
            // which MySqlConnector would read as a second host.
            MySqlConnectionStringBuilder cs = new MySqlConnectionStringBuilder(db.ConnectionString);
            int comma = cs.Server.IndexOf(',');
            if (comma > 0)
            {
                cs.Port = uint.Parse(cs.Server.Substring(comma + 1).Trim());
                cs.Server = cs.Server.Substring(0, comma);
            }
            using (MySqlConnection connection = new MySqlConnection(cs.ConnectionString))
            using (MySqlCommand command = connection.CreateCommand())
            {
                // A template's query is SQL Server's (its variables are the product's SQL): it is
                // rewritten into MariaDB's as the ORMapper stand-in rewrites the product's statements.
                command.CommandText = Wilson.ORMapper.Internals.SqlServerDialect.ToMariaDb(report.Fill(source.SqlCommand, null, null));
                foreach (StiDataParameter p in source.Parameters)
                    command.Parameters.AddWithValue("@" + p.Name, report.Evaluate(p.Value ?? "", null, null) ?? DBNull.Value);
                DataTable table = new DataTable(source.Name);
                new MySqlDataAdapter(command).Fill(table);
                return table;
            }
        }
    }

    public class StiVariable
    {
        public string Name { get; set; }
        public string Category { get; set; }
        /// <summary>What the variable was given (a string, a DateTimeRange, ...).</summary>
        public object ValueObject { get; set; }

        public string Value
        {
            get { return ValueObject == null ? null : ValueObject.ToString(); }
            set { ValueObject = value; }
        }
    }

    /// <summary>Variables by name; adding a name that is there already gives it the new value.</summary>
    public class StiVariablesCollection : IEnumerable<StiVariable>
    {
        private readonly List<StiVariable> items = new List<StiVariable>();

        public StiVariable this[string name] { get { return items.FirstOrDefault(v => v.Name == name); } }

        public int Count { get { return items.Count; } }

        public bool Contains(string name) { return this[name] != null; }

        public void Add(string name, object value) { Add("", name, value); }

        public void Add(string category, string name, object value)
        {
            StiVariable v = this[name];
            if (v == null)
                items.Add(v = new StiVariable { Name = name });
            v.Category = category;
            v.ValueObject = value;
        }

        public IEnumerator<StiVariable> GetEnumerator() { return items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class StiDatabase
    {
        public string Name { get; set; }
    }

    public class StiSqlDatabase : StiDatabase
    {
        public StiSqlDatabase(string name, string connectionString)
        {
            Name = name;
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }
    }

    public class StiDatabaseCollection : List<StiDatabase> { }

    public class StiDataColumn
    {
        public string Name { get; set; }
        public string Alias { get; set; }
        public Type Type { get; set; }
    }

    public class StiDataColumnsCollection : List<StiDataColumn>
    {
        public void Add(string name, string alias, Type type) { Add(new StiDataColumn { Name = name, Alias = alias, Type = type }); }
    }

    /// <summary>A query parameter; its value is an expression, e.g. "\"S1\"" for the text S1.</summary>
    public class StiDataParameter
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class StiDataParametersCollection : List<StiDataParameter>
    {
        public StiDataParameter this[string name] { get { return this.FirstOrDefault(p => p.Name == name); } }
    }

    /// <summary>A data source whose rows are registered through StiReport.RegData.</summary>
    public class StiDataSource
    {
        public StiDataSource(string name, string alias)
        {
            Name = name;
            Alias = alias;
        }

        public string Name { get; set; }
        public string Alias { get; set; }
        public StiDataColumnsCollection Columns { get; } = new StiDataColumnsCollection();
        public StiDataParametersCollection Parameters { get; } = new StiDataParametersCollection();
    }

    /// <summary>A data source whose rows a SQL query gives; {expressions} in the query are put in as text.</summary>
    public class StiSqlSource : StiDataSource
    {
        public StiSqlSource(string nameInSource, string name, string alias, string sqlCommand, bool connectOnStart, bool reconnectOnEachRow)
            : base(name, alias)
        {
            NameInSource = nameInSource;
            SqlCommand = sqlCommand;
        }

        /// <summary>The name of the database the query runs on.</summary>
        public string NameInSource { get; set; }
        public string SqlCommand { get; set; }
    }

    public class StiDataSourcesCollection : List<StiDataSource>
    {
        public StiDataSource this[string name] { get { return this.FirstOrDefault(s => s.Name == name); } }
    }
}
