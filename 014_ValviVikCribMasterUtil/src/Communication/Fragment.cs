/*
 * Holds one chunk of serial-port bytes, queued until a full frame arrives.
 */
namespace ValviVik.CribMaster.Util.Communication
{
    public class Fragment
    {
        public byte[] p;

        /// <summary>
        /// Number of valid bytes in p; framing reads only these.
        /// </summary>
        public int Len { get; set; }
    }
}
