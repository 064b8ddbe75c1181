/*
 * Work order in the "WH" database with a managed WONo shown as "No.". IsWOStatus compares the
 * stored WOStatusNo with a status value. The active-record check uses it to treat closed or
 * rejected orders as inactive.
 */
using System;
using System.Data;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data.DW
{
	/// <summary>
	/// WO generated WO class.
	/// </summary>

	[Serializable]
	[DatabaseKey("WH")]
	public class WO : WHRetrieveBase<WO, ValviVik.CribMaster.Data.WO>, ValviVik.CribMaster.Data.Util.IActiveRecord
	{

        [DisplayColumn("No.", 1)]
		public int WONo
		{
		    get { return GetProperty(WONoProperty); }
		    set { SetProperty(WONoProperty, value); }
		}

        public bool IsWOStatus(WOStatus.Statuses status)
        {
            // A missing or non-byte WOStatusNo gives null. It is then compared as 0, so a status
            // whose value is 0 also matches an unset order.
            byte? wostatusno = ((IObjectHelper)this)["WOStatusNo"] as byte?;
            return (byte)status == (wostatusno ?? 0);            
        }

		#region Business Rule Generated Methods
		bool IActiveRecord.IsActiveRecord
		{
			get 
			{
                // Active unless the status equals Closed or Rejected.
                return ! this.IsWOStatus(WOStatus.Statuses.Closed) && ! this.IsWOStatus(WOStatus.Statuses.Rejected);
			}
		}
		#endregion

		private static PropertyInfo<int> WONoProperty = RegisterProperty<int>(new PropertyInfo<int>("WONo"));
	}
}
