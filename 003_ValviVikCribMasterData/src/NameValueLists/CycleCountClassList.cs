/*
 * Provides a lookup from an int key to its CycleCountClass object, using the list that GetList
 * returns.
 */
using System;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    [Serializable()]
	[DatabaseReset("OnDatabaseReset", "Base", ResetPriority.Medium)]
    public class CycleCountClassList : WORMapperNameValueListBase<int, CycleCountClass, CycleCountClass, CycleCountClassList>
    {
        #region Business Methods

        public static CycleCountClass GetDescription(int key)
        {
            CycleCountClassList list = CycleCountClassList.GetList() as CycleCountClassList;

            // Value finds the entry whose key equals key and returns the CycleCountClass paired
            // with it.
            return list.Value(key);
        }

        #endregion

		#region CSLA NVL Support

		/// <summary>
		/// Initializes a new instance of <see cref="CycleCountClassList" /> list object.
		/// </summary>
		public CycleCountClassList()
		{ }

		#endregion
    }
}
