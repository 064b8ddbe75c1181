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
	/// Object representation of table PO: a purchase order header (supplier, site, type, status); its
	/// lines are PODETAIL rows with the same PONumber.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	[Permission(PermissionType.Edit, "Purchasing:Edit Purchase Orders")]
	[Permission(PermissionType.View, "Purchasing:View Purchase Orders")]
	public class PO : PersistBase<PO>, IObjectHelper, IComparable<PO>
	{
		/// <summary>
		/// How a purchase line is paid; PODETAIL.TYPE holds it for lines that are paid by invoice
		/// (work order process costs).
		/// </summary>
		public enum PaymentMethod
		{
			PurchaseOrder = 0,
			InvoicePayment = 3
		}

		/// <summary>
		/// The statuses in which a PO is still on order (ordered, partly received or approved), as a
		/// comma list for an SQL IN clause, for example "0,2,5".
		/// </summary>
		public static string GetOnOrderStatusList()
		{
			return string.Format("{0},{1},{2}", (short)POStatuses.Ordered, (short)POStatuses.Partial, (short)POStatuses.Approved);
		}

		public bool IsPOType(PoType.Types type)
		{
			// A PO without a type is an ordinary purchase order (type 0).
			return (_type ?? 0) == (int)type;
		}

		public bool IsPOStatus(POStatuses status)
		{
			return (_pOStatusNo ?? 0) == (short)status;
		}

		/// <summary>
		/// A line can be taken off the order while it is not received and the order is not closed.
		/// </summary>
		public bool CanRemove(PODETAIL line)
		{
			return line != null && !line.Received.HasValue && !IsPOStatus(POStatuses.Closed);
		}

		/// <summary>
		/// A receipt can be taken back while the line is received and has not been returned.
		/// </summary>
		public bool CanUnreceive(PODETAIL line)
		{
			return line != null && line.Received.HasValue && !line.ReturnedDate.HasValue;
		}

		/// <summary>
		/// A line can move to another supplier while it is not received and the order has not been
		/// closed, rejected or partly received.
		/// </summary>
		public bool CanChangeSupplier(PODETAIL line)
		{
			return line != null && !line.Received.HasValue
				&& !IsPOStatus(POStatuses.Closed) && !IsPOStatus(POStatuses.Rejected) && !IsPOStatus(POStatuses.Partial);
		}

		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("PODETAIL", "PONumber", IntegrityRule.DRT_DELETEREF);
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		private static PropertyInfo<WORMapperBusinessListBase<PODETAIL>> PODetailListProperty = RegisterProperty<WORMapperBusinessListBase<PODETAIL>>(new PropertyInfo<WORMapperBusinessListBase<PODETAIL>>("PODetailList"));
		/// <summary>
		/// The lines of the order.
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<PODETAIL> PODetailList
		{
			get { return GetRelatedChildList<PODETAIL>(PODetailListProperty); }
		}

		private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
		/// <summary>
		/// Audit history rows of the order.
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
		{
			get { return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty); }
		}

		#region Business Properties

		private int _pONumber;
		private string _vendorPO;
		private string _vendor;
		private string _siteID;
		private int? _type;
		private short? _pOStatusNo;
		private DateTime? _pODate;
		private string _buyer;
		private int? _printCount;
		private string _comments;
		private DateTime? _poAdddate;
		private string _poAdduid;
		private DateTime? _poUpdatedate;
		private string _poUpdateuid;

		[DataObjectField(true, false)]
		[ValviVik.CribMaster.Util.DisplayColumn("PO #", 0)]
		public int PONumber
		{
			get { return _pONumber; }
			set
			{
				if (_pONumber != value)
				{
					OnPropertyChanging("PONumber", _pONumber, "_pONumber");
					_pONumber = value;
					OnPropertyChanged("PONumber");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Supplier PO", 1)]
		public string VendorPO
		{
			get { return _vendorPO; }
			set
			{
				if (_vendorPO != value)
				{
					OnPropertyChanging("VendorPO", _vendorPO, "_vendorPO");
					_vendorPO = value;
					OnPropertyChanged("VendorPO");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Supplier", 2)]
		public string Vendor
		{
			get { return _vendor; }
			set
			{
				if (_vendor != value)
				{
					OnPropertyChanging("Vendor", _vendor, "_vendor");
					_vendor = value;
					OnPropertyChanged("Vendor");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Site", 3)]
		public string SiteID
		{
			get { return _siteID; }
			set
			{
				if (_siteID != value)
				{
					OnPropertyChanging("SiteID", _siteID, "_siteID");
					_siteID = value;
					OnPropertyChanged("SiteID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Type", 4)]
		public int? Type
		{
			get { return _type; }
			set
			{
				if (_type != value)
				{
					OnPropertyChanging("Type", _type, "_type");
					_type = value;
					OnPropertyChanged("Type");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Status", 5)]
		public short? POStatusNo
		{
			get { return _pOStatusNo; }
			set
			{
				if (_pOStatusNo != value)
				{
					OnPropertyChanging("POStatusNo", _pOStatusNo, "_pOStatusNo");
					_pOStatusNo = value;
					OnPropertyChanged("POStatusNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Date", 6)]
		public DateTime? PODate
		{
			get { return _pODate; }
			set
			{
				if (_pODate != value)
				{
					OnPropertyChanging("PODate", _pODate, "_pODate");
					_pODate = value;
					OnPropertyChanged("PODate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Buyer", 7)]
		public string Buyer
		{
			get { return _buyer; }
			set
			{
				if (_buyer != value)
				{
					OnPropertyChanging("Buyer", _buyer, "_buyer");
					_buyer = value;
					OnPropertyChanged("Buyer");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Printed", -1)]
		public int? PrintCount
		{
			get { return _printCount; }
			set
			{
				if (_printCount != value)
				{
					OnPropertyChanging("PrintCount", _printCount, "_printCount");
					_printCount = value;
					OnPropertyChanged("PrintCount");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Comments", -1)]
		public string Comments
		{
			get { return _comments; }
			set
			{
				if (_comments != value)
				{
					OnPropertyChanging("Comments", _comments, "_comments");
					_comments = value;
					OnPropertyChanged("Comments");
				}
			}
		}

		public DateTime? POAdddate
		{
			get { return _poAdddate; }
			internal set
			{
				if (_poAdddate != value)
				{
					OnPropertyChanging("POAdddate", _poAdddate, "_poAdddate");
					_poAdddate = value;
					OnPropertyChanged("POAdddate");
				}
			}
		}

		public string POAdduid
		{
			get { return _poAdduid; }
			internal set
			{
				if (_poAdduid != value)
				{
					OnPropertyChanging("POAdduid", _poAdduid, "_poAdduid");
					_poAdduid = value;
					OnPropertyChanged("POAdduid");
				}
			}
		}

		public DateTime? POUpdatedate
		{
			get { return _poUpdatedate; }
			internal set
			{
				if (_poUpdatedate != value)
				{
					OnPropertyChanging("POUpdatedate", _poUpdatedate, "_poUpdatedate");
					_poUpdatedate = value;
					OnPropertyChanged("POUpdatedate");
				}
			}
		}

		public string POUpdateuid
		{
			get { return _poUpdateuid; }
			internal set
			{
				if (_poUpdateuid != value)
				{
					OnPropertyChanging("POUpdateuid", _poUpdateuid, "_poUpdateuid");
					_poUpdateuid = value;
					OnPropertyChanged("POUpdateuid");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected PO()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _pONumber;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_pONumber";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_pONumber":
						return _pONumber;
					case "_vendorPO":
						return _vendorPO;
					case "_vendor":
						return _vendor;
					case "_siteID":
						return _siteID;
					case "_type":
						return _type;
					case "_pOStatusNo":
						return _pOStatusNo;
					case "_pODate":
						return _pODate;
					case "_buyer":
						return _buyer;
					case "_printCount":
						return _printCount;
					case "_comments":
						return _comments;
					case "_poAdddate":
						return _poAdddate;
					case "_poAdduid":
						return _poAdduid;
					case "_poUpdatedate":
						return _poUpdatedate;
					case "_poUpdateuid":
						return _poUpdateuid;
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
					case "_pONumber":
						_pONumber = (int)value;
						break;
					case "_vendorPO":
						_vendorPO = (string)value;
						break;
					case "_vendor":
						_vendor = (string)value;
						break;
					case "_siteID":
						_siteID = (string)value;
						break;
					case "_type":
						_type = (int?)value;
						break;
					case "_pOStatusNo":
						_pOStatusNo = (short?)value;
						break;
					case "_pODate":
						_pODate = (DateTime?)value;
						break;
					case "_buyer":
						_buyer = (string)value;
						break;
					case "_printCount":
						_printCount = (int?)value;
						break;
					case "_comments":
						_comments = (string)value;
						break;
					case "_poAdddate":
						_poAdddate = (DateTime?)value;
						break;
					case "_poAdduid":
						_poAdduid = (string)value;
						break;
					case "_poUpdatedate":
						_poUpdatedate = (DateTime?)value;
						break;
					case "_poUpdateuid":
						_poUpdateuid = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<PO> Members

		public int CompareTo(PO other)
		{
			return _pONumber.CompareTo(other._pONumber);
		}

		#endregion
	}
}
