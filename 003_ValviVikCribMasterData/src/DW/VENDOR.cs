/*
 * Vendor record in the "WH" database with a managed VendorNumber shown as "Supplier". It reports
 * as active unless its VendorInactive value is explicitly true.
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
	/// VENDOR generated VENDOR class.
	/// </summary>

	[Serializable]
	[DatabaseKey("WH")]
	public class VENDOR : WHRetrieveBase<VENDOR, ValviVik.CribMaster.Data.VENDOR>, ValviVik.CribMaster.Data.Util.IActiveRecord
	{

        [DisplayColumn("Supplier", 1)]
		public string VendorNumber
		{
		    get { return GetProperty(VendorNumberProperty); }
		    set { SetProperty(VendorNumberProperty, value); }
		}

		#region Business Rule Generated Methods
		bool IActiveRecord.IsActiveRecord
		{
			get 
			{
                // A missing or non-bool VendorInactive gives null, which counts as active. For
                // example, false gives true and true gives false.
                bool? value = ((IObjectHelper)this)["VendorInactive"] as bool?;
                return ! value.HasValue || ! value.Value;
			}
		}
		
		#endregion

		private static PropertyInfo<string> VendorNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("VendorNumber"));
	}
}
