using System;

namespace ValviVik.CribMaster.Data.NameValueLists {
    /// <summary>Summary description for ASN Response Statuses</summary>
    [Serializable()]
    public class ASNResponseStatusList
      : SystemValueList<ASNResponseStatusList> {
        /// <summary>
        /// The public parameterless constructor is kept so the data portal can create the list. Its
        /// values come only from rows whose SVType equals 26.
        /// </summary>
        public ASNResponseStatusList() {
        }

        /// <summary>
        /// This is the value in the SystemValues table
        /// used for ASN Response Statuses
        /// </summary>
        protected override int SVType {
            // Overriding member
            get { return 26; }
        }
    }
}
