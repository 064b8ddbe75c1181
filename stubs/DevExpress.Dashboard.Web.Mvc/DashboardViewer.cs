// Stand-in for DevExpress.DashboardWeb.Mvc: the dashboard viewer's source model and its export.
// The stand-in has no dashboard renderer: a grid item's data is the rows of its data source's query
// run on the data source's connection (a connection string of the application's settings, or the
// data source's own), its columns those of the grid, captioned by their data items' names (a data
// item without one by its data member split into words, as DevExpress does); the export writes
// those captions and rows as CSV.
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using System.Xml.Linq;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Sql;

namespace DevExpress.DashboardWeb.Mvc {
    /// <summary>Which dashboard a viewer shows and where its XML comes from (the loading handler).</summary>
    public class DashboardSourceModel {
        public string DashboardId { get; set; }
        public DashboardLoadingEventHandler DashboardLoading { get; set; }
        /// <summary>The dashboard's XML as the loading handler supplies it, or null when it supplies none.</summary>
        public string LoadDashboardXml() {
            var args = new DashboardLoadingEventArgs(DashboardId);
            if(DashboardLoading != null) DashboardLoading(this, args);
            return args.DashboardXml;
        }
        /// <summary>The rows of a grid item of the dashboard: its data member's query on its data source's connection, the grid's columns.</summary>
        public DataTable GetGridData(XDocument dashboard, XElement grid) {
            XElement source = dashboard.Root.Element("DataSources").Elements().First(s => (string)s.Attribute("ComponentName") == (string)grid.Attribute("DataSource"));
            var dataSource = new SqlDataSource();
            dataSource.LoadFromXml(source);
            var query = (CustomSqlQuery)dataSource.Queries.First(q => q.Name == (string)grid.Attribute("DataMember"));
            var rows = new DataTable((string)grid.Attribute("Name"));
            using(DbConnection db = new Connections().Open(dataSource.ConnectionName, dataSource.ConnectionParameters
                ?? new CustomStringConnectionParameters(ConfigurationManager.ConnectionStrings[dataSource.ConnectionName].ConnectionString)))
            using(DbCommand command = db.CreateCommand()) {
                command.CommandText = query.Sql;
                using(DbDataReader reader = command.ExecuteReader()) rows.Load(reader);
            }
            var items = grid.Element("DataItems").Elements().ToDictionary(i => (string)i.Attribute("DefaultId"));
            XElement[] columns = grid.Element("GridColumns").Elements().Select(c => items[(string)c.Elements().First().Attribute("DefaultId")]).ToArray();
            DataTable table = rows.DefaultView.ToTable(rows.TableName, false, columns.Select(i => (string)i.Attribute("DataMember")).ToArray());
            for(int c = 0; c < columns.Length; c++)
                table.Columns[c].Caption = (string)columns[c].Attribute("Name")
                    ?? StandIns.FieldCaption.Of(table.Columns[c].ColumnName);
            return table;
        }
    }

    /// <summary>Opens a data source's connection as the schema provider does.</summary>
    class Connections : DBSchemaProviderEx {
        public DbConnection Open(string name, DataConnectionParametersBase parameters) { return Open(new SqlDataConnection(name, parameters)); }
    }

    public static class DashboardViewerExtension {
        /// <summary>The rows of the dashboard's grid items as CSV: each item's name, its column captions, its rows.</summary>
        public static FileStreamResult Export(string name, DashboardSourceModel model) {
            string xml = model.LoadDashboardXml();
            if(xml == null) throw new FileNotFoundException(string.Format("The dashboard \"{0}\" is not found.", model.DashboardId));
            XDocument dashboard = XDocument.Parse(xml);
            var csv = new StringBuilder();
            foreach(XElement grid in dashboard.Root.Element("Items").Elements("Grid")) {
                DataTable rows = model.GetGridData(dashboard, grid);
                csv.AppendLine(Csv(new[] { rows.TableName }));
                csv.AppendLine(Csv(rows.Columns.Cast<DataColumn>().Select(c => c.Caption)));
                foreach(DataRow row in rows.Rows) csv.AppendLine(Csv(row.ItemArray.Select(v => System.Convert.ToString(v))));
            }
            return new FileStreamResult(new MemoryStream(Encoding.UTF8.GetBytes(csv.ToString())), "text/csv") { FileDownloadName = name + ".csv" };
        }
        static string Csv(System.Collections.Generic.IEnumerable<string> values) {
            return string.Join(",", values.Select(v => v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? v : "\"" + v.Replace("\"", "\"\"") + "\""));
        }
    }
}
