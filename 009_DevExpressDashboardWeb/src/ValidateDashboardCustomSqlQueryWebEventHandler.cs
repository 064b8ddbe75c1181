/*
 * Declares the handler delegate for validating a dashboard's custom SQL query.
 */
using DevExpress.DataAccess.Sql;

namespace DevExpress.DashboardWeb {
    public delegate void ValidateDashboardCustomSqlQueryWebEventHandler(object sender, ValidateDashboardCustomSqlQueryWebEventArgs e);
}
