/*
 * Provides a name/value list over the valueGenTypes enum with byte keys, taking all its behavior
 * from EnumNameValueListBase.
 */
using System;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists {
    /// <summary>Summary description for AttributeGenValueList</summary>
    [Serializable()]
    public class AttributeGenValueList
      : EnumNameValueListBase<valueGenTypes, byte, AttributeGenValueList> {
        /// <summary>
        /// The class declares nothing beyond this public parameterless constructor.
        /// </summary>
        public AttributeGenValueList() {
        }
    }
}
