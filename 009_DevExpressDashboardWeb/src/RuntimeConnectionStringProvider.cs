/*
 * Gives a data source wizard named connections taken from a dictionary the caller supplies,
 * offering each key as both name and description and returning that key's parameters on request.
 */
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Web;
using System.Collections.Generic;
using System.Linq;
namespace DevExpress.DashboardWeb {
    public class RuntimeConnectionStringProvider : DevExpress.DataAccess.Web.IDataSourceWizardConnectionStringsProvider
    {
      public Dictionary<string, DevExpress.DataAccess.ConnectionParameters.DataConnectionParametersBase> ConnectionParameters { get; set; }
      public RuntimeConnectionStringProvider(Dictionary<string, DevExpress.DataAccess.ConnectionParameters.DataConnectionParametersBase> connectionParametres)
      {
        // The reference is stored, not a copy, so later changes to the caller's dictionary show up
        // here.
        ConnectionParameters = connectionParametres;
      }

      public Dictionary<string,string> GetConnectionDescriptions()
      {
        // A key "Sales" yields the pair "Sales" to "Sales".
        return ConnectionParameters.Keys.ToDictionary(x => x, x=>x);
      }
      public DevExpress.DataAccess.ConnectionParameters.DataConnectionParametersBase GetDataConnectionParameters(string name)
      {
        // An unknown name throws KeyNotFoundException, and a null name throws
        // ArgumentNullException.
        return ConnectionParameters[name];
      }
    }

}
