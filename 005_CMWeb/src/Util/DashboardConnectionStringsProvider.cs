using System.Collections.Generic;
using Csla.WORMapper;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Web;

namespace CMWeb.Util
{
    /// <summary>
    /// The connection the dashboard data source wizard offers: the product's database, the
    /// "Base" key, with the connection string the mapper uses for it.
    /// </summary>
    public class DashboardConnectionStringsProvider : IDataSourceWizardConnectionStringsProvider
    {
        public const string ConnectionName = "Base";

        public Dictionary<string, string> GetConnectionDescriptions()
        {
            return new Dictionary<string, string> { { ConnectionName, ConnectionName } };
        }

        public DataConnectionParametersBase GetDataConnectionParameters(string name)
        {
            return name == ConnectionName ? new CustomStringConnectionParameters(Cfg.GetConnectionDescriptor(ConnectionName).ConnectionString) : null;
        }
    }
}
