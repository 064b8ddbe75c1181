using Wilson.ORMapper;
using Csla.WORMapper;
using System.Data.Common;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Represents an interface that can either call into the LINQ processor (CMAgent)
    /// or call the native ADO.Net call on the local calling side.
    /// </summary>
    public class GaugeDateCalculatorProxy : IGaugeDateCalculator
    {
        /// <summary>
        /// The proxy that will be called during save.
        /// </summary>
        private static IGaugeDateCalculator _proxy;
        /// <summary>
        /// Set the <see cref="IGaugeDateCalculator"/> instance that
        /// will be used for any instance of gauge save.
        /// </summary>
        public static IGaugeDateCalculator Proxy 
        { 
            // A process-wide static shared by all instances. It must be assigned before any
            // recalculation, or the call throws.
            get { return _proxy; }
            set { _proxy = value; }
        }

        public int RecalcGaugeDates(Gauge g)
        {
            return _proxy.RecalcGaugeDates(g);
        }
    }
}
