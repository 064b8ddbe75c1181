using System;
using Csla;
using Csla.Serialization;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    [Serializable()]
    public class BinTypeList : SystemValueList<BinTypeList>
    {
        /// <summary>
        /// The list is picked by this fixed system value type code; changing it loads a different
        /// set.
        /// </summary>
        protected override int SVType
        {
            get { return 22; }
        }

		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="BinTypeList" /> list object.
		/// </summary>
		public BinTypeList()
		{ }

		#endregion
    }
}
