/*
 * Lets an implementer produce a CSLA NameValueListBase pair with key type K and value type V.
 */
using System.Web;

using Csla;
using Csla.Core;
using Csla.Validation;
using Csla.Data;

using WUT = Csla.WORMapper.Util;
using WDC = Csla.WORMapper.DataPortalClient;

namespace Csla.WORMapper
{
    public interface INameValueBase<K, V>
    {
        NameValueListBase<K, V>.NameValuePair ToNameValuePair ();
    }
}
