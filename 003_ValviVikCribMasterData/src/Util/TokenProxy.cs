using System;

namespace ValviVik.CribMaster.Data.Util {
    //
    //This class was required so DataUtil does not depend on SecurityUtil, SecurityUtil now depends on this and DataUtil.
    //
    internal class TokenProxy {
        private static Func<bool> checkTokenDelegate;

        /// <summary>
        /// A hook that another component sets to supply the session-token check. It is null until
        /// assigned, so callers must test it before invoking. The value is a single static shared
        /// by all threads, and a later assignment replaces the earlier one.
        /// </summary>
        public static Func<bool> CheckTokenDelegate {
            get => checkTokenDelegate;
            set => checkTokenDelegate = value;
        }
    }
}
