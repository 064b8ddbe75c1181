/*
 * Delegate for filter events, receiving the sender and a FilterEventArgs.
 */
using DevExpress.Data.Filtering;

using Csla;
using Csla.Core;
using Csla.Security;


namespace Csla.WORMapper.Util
{
    public delegate void FilterEventHandler (object sender, FilterEventArgs args);
}
