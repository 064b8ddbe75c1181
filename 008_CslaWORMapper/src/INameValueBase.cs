using System.Web;

using Csla;
using Csla.Core;
using Csla.Serialization;
using Csla.Validation;
using Csla.Data;

using WCO = Csla.WORMapper.Obj;
using WUT = Csla.WORMapper.Util;
using WDC = Csla.WORMapper.DataPortalClient;
using WPO = Csla.WORMapper.PLValidation.OpsCtlg;
using WDR = Csla.WORMapper.DataPortalClient.DataPortal_Router;
using WRO = Csla.WORMapper.PLOpsCtlgAdapter.PLRemoteOpsCtlgAdapt;
using WRB = Csla.WORMapper.PLBusAdapter.PLRemoteBusAdapt;

namespace Csla.WORMapper
{
    /// <summary>
    /// Lets an item expose itself as a key and value pair of the same key and value types as the
    /// list that holds it.
    /// </summary>
    public interface INameValueBase<K, V>
    {
        NameValueListBase<K, V>.NameValuePair ToNameValuePair ();
    }
}
