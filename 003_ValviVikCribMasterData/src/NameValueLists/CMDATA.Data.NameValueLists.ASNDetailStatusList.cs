using System;

namespace ValviVik.CribMaster.Data.NameValueLists {
    /// <summary>Summary description for ASN Detail Statuses</summary>
    [Serializable()]
    public class ASNDetailStatusList
      : SystemValueList<ASNDetailStatusList> {
        /// <summary>
        /// The public parameterless constructor is kept so the data portal can create the list. Its
        /// values come only from rows whose SVType equals 24.
        /// </summary>
        public ASNDetailStatusList() {
        }

        /// <summary>
        /// This is the value in the SystemValues table
        /// used for ASN Detail Status values
        /// </summary>
        protected override int SVType {
            // Overriding member
            get { return 24; }
        }
    }
}
