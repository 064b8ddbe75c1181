/*
 * Contract for a data source store that lists string IDs and returns each data source as XML.
 */
using System.Collections.Generic;
using DevExpress.DataAccess.Sql;
using DevExpress.DataAccess.Web;
using System.Xml.Linq;

namespace DevExpress.DashboardWeb
{
    public interface IDataSourceStorage
    {
        IEnumerable<string> GetDataSourcesID();
        XDocument GetDataSource(string dataSourceID);
    }
}
