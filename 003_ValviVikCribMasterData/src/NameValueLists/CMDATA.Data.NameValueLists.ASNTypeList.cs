using System;

namespace ValviVik.CribMaster.Data.NameValueLists {
    /// <summary>Summary description for ASN Types</summary>
    [Serializable()]
    public class ASNTypeList
      : SystemValueList<ASNTypeList> {
        /// <summary>
        /// The public parameterless constructor is kept so the data portal can create the list. The
        /// rows are filtered by SVType 25.
        /// </summary>
        public ASNTypeList() {
        }

        /// <summary>
        /// This is the value in the SystemValues table
        /// used for ASN Types
        /// </summary>
        protected override int SVType {
            // Overriding member
            get { return 25; }
        }
    }
}
