using System.Configuration;
using System.Linq;
using Csla.WORMapper;
using DevExpress.DataAccess.Sql;
using DevExpress.Xpo.DB;

namespace CMWeb.Util
{
    /// <summary>
    /// The schema the dashboard designer offers: only the tables and views the
    /// DashboardDefaultTables setting lists (DashboardDefaultTablesOracle on Oracle), comma
    /// separated. Application_Start sets it only when that list is not empty.
    /// </summary>
    public class CustomDBSchemaProvider : IDBSchemaProvider
    {
        private readonly DBSchemaProviderEx provider = new DBSchemaProviderEx();

        private static string[] DefaultTables
        {
            get
            {
                string tables = DatabaseHelper.GetProvider().IsOracleProvider
                    ? ConfigurationManager.AppSettings["DashboardDefaultTablesOracle"]
                    : ConfigurationManager.AppSettings["DashboardDefaultTables"];

                return (tables ?? string.Empty).Split(',').Select(t => t.Trim()).Where(t => t.Length > 0).ToArray();
            }
        }

        public DBSchema GetSchema(SqlDataConnection connection)
        {
            string[] tables = DefaultTables;
            return new DBSchema(provider.GetTables(connection, tables), provider.GetViews(connection, tables));
        }

        public void LoadColumns(SqlDataConnection connection, params DBTable[] tables)
        {
            provider.LoadColumns(connection, tables);
        }
    }
}
