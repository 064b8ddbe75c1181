using System;
using System.ComponentModel;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Object representation of table BLANKETPO: a blanket purchase order agreed with a supplier (its
	/// number, site and expiry); supplier item rows (AltVendor) may point at it.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class BlanketPO : PersistBase<BlanketPO>, IObjectHelper, IComparable<BlanketPO>
	{
		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("AltVendor", "BlanketPONo", IntegrityRule.DRT_NULLIFYREF);
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		#region Business Properties

		private int _blanketPONo;
		private string _blanketNumber;
		private string _vendorNumber;
		private string _blanketPOSiteID;
		private DateTime? _expirationDate;
		private bool _inactiveBlanketPO;

		[DataObjectField(true, true)]
		public int BlanketPONo
		{
			get { return _blanketPONo; }
			internal set
			{
				if (_blanketPONo != value)
				{
					OnPropertyChanging("BlanketPONo", _blanketPONo, "_blanketPONo");
					_blanketPONo = value;
					OnPropertyChanged("BlanketPONo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Blanket PO", 0)]
		public string BlanketNumber
		{
			get { return _blanketNumber; }
			set
			{
				if (_blanketNumber != value)
				{
					OnPropertyChanging("BlanketNumber", _blanketNumber, "_blanketNumber");
					_blanketNumber = value;
					OnPropertyChanged("BlanketNumber");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Supplier", 1)]
		public string VendorNumber
		{
			get { return _vendorNumber; }
			set
			{
				if (_vendorNumber != value)
				{
					OnPropertyChanging("VendorNumber", _vendorNumber, "_vendorNumber");
					_vendorNumber = value;
					OnPropertyChanged("VendorNumber");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Site", 2)]
		public string BlanketPOSiteID
		{
			get { return _blanketPOSiteID; }
			set
			{
				if (_blanketPOSiteID != value)
				{
					OnPropertyChanging("BlanketPOSiteID", _blanketPOSiteID, "_blanketPOSiteID");
					_blanketPOSiteID = value;
					OnPropertyChanged("BlanketPOSiteID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Expires", 3)]
		public DateTime? ExpirationDate
		{
			get { return _expirationDate; }
			set
			{
				if (_expirationDate != value)
				{
					OnPropertyChanging("ExpirationDate", _expirationDate, "_expirationDate");
					_expirationDate = value;
					OnPropertyChanged("ExpirationDate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Inactive", 4)]
		public bool InactiveBlanketPO
		{
			get { return _inactiveBlanketPO; }
			set
			{
				if (_inactiveBlanketPO != value)
				{
					OnPropertyChanging("InactiveBlanketPO", _inactiveBlanketPO, "_inactiveBlanketPO");
					_inactiveBlanketPO = value;
					OnPropertyChanged("InactiveBlanketPO");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected BlanketPO()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _blanketPONo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_blanketPONo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_blanketPONo":
						return _blanketPONo;
					case "_blanketNumber":
						return _blanketNumber;
					case "_vendorNumber":
						return _vendorNumber;
					case "_blanketPOSiteID":
						return _blanketPOSiteID;
					case "_expirationDate":
						return _expirationDate;
					case "_inactiveBlanketPO":
						return _inactiveBlanketPO;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A database null read while loading leaves the field at its default.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_blanketPONo":
						_blanketPONo = (int)value;
						break;
					case "_blanketNumber":
						_blanketNumber = (string)value;
						break;
					case "_vendorNumber":
						_vendorNumber = (string)value;
						break;
					case "_blanketPOSiteID":
						_blanketPOSiteID = (string)value;
						break;
					case "_expirationDate":
						_expirationDate = (DateTime?)value;
						break;
					case "_inactiveBlanketPO":
						_inactiveBlanketPO = (bool)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<BlanketPO> Members

		public int CompareTo(BlanketPO other)
		{
			return _blanketPONo.CompareTo(other._blanketPONo);
		}

		#endregion
	}
}
