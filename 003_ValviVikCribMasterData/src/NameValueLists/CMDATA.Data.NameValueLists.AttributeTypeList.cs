using System;

namespace ValviVik.CribMaster.Data.NameValueLists {
    /// <summary>Summary description for AttributeTypeList</summary>
    [Serializable()]
    public class AttributeTypeList
      : Csla.WORMapper.WORMapperNameValueListBase<byte, string, AttributeType, AttributeTypeList> {

		/// <summary>
		/// Database key holding the attribute types
		/// </summary>
        protected override string DatabaseKey {
            // The list loads its AttributeType rows through the object space registered under this
            // key. The key must match that registration.
            get { return "CNS"; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public AttributeTypeList() {
        } 
    }
}
