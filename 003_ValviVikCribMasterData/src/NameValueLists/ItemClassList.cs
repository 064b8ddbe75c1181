/*
 * Loads ItemClassList, a name/value list keyed by string, whose values are ITEMCLASS records.
 */
using System;
using Csla;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    [Serializable()]
	[DatabaseReset("OnDatabaseReset", "Base", ResetPriority.Medium)]
    public class ItemClassList : WORMapperNameValueListBase<string, ITEMCLASS, ITEMCLASS, ItemClassList>
    {
        protected override void DataPortal_Fetch(object criteria)
        {
            // The caller's criteria is discarded and replaced with a query that has a null where
            // clause and "ITEMCLASS" as its sort, so the base fetch reads every ITEMCLASS row.
            criteria = new ObjectQuery<ITEMCLASS>(null, "ITEMCLASS");
            base.DataPortal_Fetch(criteria);
        }
		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="ItemClassList" /> list object.
		/// </summary>
		public ItemClassList()
		{ }

		#endregion
    }
}
