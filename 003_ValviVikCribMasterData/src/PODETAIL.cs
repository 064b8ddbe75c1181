using System;
using System.ComponentModel;
using System.Linq;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Object representation of table PODETAIL: one line of a purchase order (item, bin, quantity,
	/// cost, dates of order, promise, receipt and inspection).
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class PODETAIL : PersistBase<PODETAIL>, ISupportCustomFields, IObjectHelper, IComparable<PODETAIL>
	{
		/// <summary>
		/// A new line of the given order: same supplier and type, ordered now.
		/// </summary>
		public static PODETAIL Create(PO order)
		{
			PODETAIL line = Create();
			line.PONumber = order.PONumber;
			line.VendorNumber = order.Vendor;
			line.Type = order.Type;
			line.DateOrdered = DateTimeHelper.Now;
			return line;
		}

		private static DependencyPropertyInfo<PO, int> POObjectProperty =
			(DependencyPropertyInfo<PO, int>)RegisterProperty<PO>(new DependencyPropertyInfo<PO, int>("PO"));
		/// <summary>
		/// The order the line belongs to.
		/// </summary>
		[Browsable(false)]
		public PO PO
		{
			get { return GetDependencyProperty(POObjectProperty, this.PONumber); }
		}

		private static DependencyPropertyInfo<INVENTRY, string> InventoryItemProperty =
			(DependencyPropertyInfo<INVENTRY, string>)RegisterProperty<INVENTRY>(new DependencyPropertyInfo<INVENTRY, string>("InventoryItem"));
		/// <summary>
		/// The ordered item, or null for a line without an item number (for example a service).
		/// </summary>
		[Browsable(false)]
		public INVENTRY InventoryItem
		{
			get { return GetDependencyProperty(InventoryItemProperty, this.Item); }
		}

		public bool IsPOType(PoType.Types type)
		{
			return (_type ?? 0) == (int)type;
		}

		/// <summary>
		/// After the item changed: takes the descriptions and UPC code of the item, the first bin of
		/// the station filter (the bins the line may be received into) and the supplier's item number
		/// and cost.
		/// </summary>
		public void SyncItemData(SQLFilterBuilder stationFilter)
		{
			INVENTRY item = InventoryItem;
			if (item == null)
				return;
			ItemDescription = item.Description1;
			Description2 = item.Description2;
			UPCCode = item.UPCCode;
			if (stationFilter != null)
			{
				STATION bin = STATION.GetFirst(stationFilter.GetFilterString(), "CribBin", stationFilter.Parameters);
				if (bin != null)
				{
					CribBin = bin.CribBin;
					Crib = bin.Crib;
				}
			}
			AltVendor supplier = FindSupplierItem(item);
			if (supplier != null)
			{
				VendorItemNumber = supplier.VendorItemNumber;
				AltVendorNo = supplier.RecNumber;
			}
			ComputeCost();
		}

		/// <summary>
		/// The line's cost: the supplier's cost of the item, else the item's base cost.
		/// </summary>
		public void ComputeCost()
		{
			INVENTRY item = InventoryItem;
			if (item == null)
				return;
			AltVendor supplier = FindSupplierItem(item);
			Cost = supplier != null && supplier.Cost.HasValue ? supplier.Cost : item.BaseCost;
		}

		/// <summary>
		/// The AltVendor row of the item for this line's supplier, else the item's primary supplier row.
		/// </summary>
		private AltVendor FindSupplierItem(INVENTRY item)
		{
			AltVendor supplier = null;
			if (!string.IsNullOrEmpty(VendorNumber))
				supplier = AltVendor.GetFirst("ITEMNUMBER={0} AND VENDORNUMBER={1}", string.Empty, item.ItemNumber, VendorNumber);
			return supplier ?? item.PrimaryVendor;
		}

		#region Business Properties

		private int _id;
		private int _pONumber;
		private string _item;
		private string _itemDescription;
		private string _description2;
		private short? _crib;
		private string _cribBin;
		private int? _quantity;
		private decimal? _cost;
		private string _vendorNumber;
		private string _vendorItemNumber;
		private int? _altVendorNo;
		private DateTime? _dateOrdered;
		private DateTime? _requiredDate;
		private DateTime? _promisedDate;
		private DateTime? _received;
		private DateTime? _toInspectionDate;
		private DateTime? _returnedDate;
		private byte? _requiresInspection;
		private string _special;
		private string _confirmNumber;
		private string _uPCCode;
		private string _comments;
		private int? _type;
		private int? _reqDetNo;
		private int? _wONo;
		private string _user1;
		private string _user2;
		private string _user3;
		private string _user4;
		private string _user5;
		private string _user6;
		private DateTime? _podetailAdddate;
		private string _podetailAdduid;
		private DateTime? _podetailUpdatedate;
		private string _podetailUpdateuid;

		[DataObjectField(true, true)]
		[ValviVik.CribMaster.Util.DisplayColumn("Line", 0)]
		public int Id
		{
			get { return _id; }
			internal set
			{
				if (_id != value)
				{
					OnPropertyChanging("Id", _id, "_id");
					_id = value;
					OnPropertyChanged("Id");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("PO #", 1)]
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

		[ValviVik.CribMaster.Util.DisplayColumn("Item", 2)]
		public string Item
		{
			get { return _item; }
			set
			{
				if (_item != value)
				{
					OnPropertyChanging("Item", _item, "_item");
					_item = value;
					OnPropertyChanged("Item");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description", 3)]
		public string ItemDescription
		{
			get { return _itemDescription; }
			set
			{
				if (_itemDescription != value)
				{
					OnPropertyChanging("ItemDescription", _itemDescription, "_itemDescription");
					_itemDescription = value;
					OnPropertyChanged("ItemDescription");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description2", -1)]
		public string Description2
		{
			get { return _description2; }
			set
			{
				if (_description2 != value)
				{
					OnPropertyChanging("Description2", _description2, "_description2");
					_description2 = value;
					OnPropertyChanged("Description2");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Crib", -1)]
		public short? Crib
		{
			get { return _crib; }
			set
			{
				if (_crib != value)
				{
					OnPropertyChanging("Crib", _crib, "_crib");
					_crib = value;
					OnPropertyChanged("Crib");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Crib-Bin", 4)]
		public string CribBin
		{
			get { return _cribBin; }
			set
			{
				if (_cribBin != value)
				{
					OnPropertyChanging("CribBin", _cribBin, "_cribBin");
					_cribBin = value;
					OnPropertyChanged("CribBin");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Quantity", 5)]
		public int? Quantity
		{
			get { return _quantity; }
			set
			{
				if (_quantity != value)
				{
					OnPropertyChanging("Quantity", _quantity, "_quantity");
					_quantity = value;
					OnPropertyChanged("Quantity");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Cost", 6)]
		public decimal? Cost
		{
			get { return _cost; }
			set
			{
				if (_cost != value)
				{
					OnPropertyChanging("Cost", _cost, "_cost");
					_cost = value;
					OnPropertyChanged("Cost");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Supplier", 7)]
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

		[ValviVik.CribMaster.Util.DisplayColumn("Supplier Item", 8)]
		public string VendorItemNumber
		{
			get { return _vendorItemNumber; }
			set
			{
				if (_vendorItemNumber != value)
				{
					OnPropertyChanging("VendorItemNumber", _vendorItemNumber, "_vendorItemNumber");
					_vendorItemNumber = value;
					OnPropertyChanged("VendorItemNumber");
				}
			}
		}

		public int? AltVendorNo
		{
			get { return _altVendorNo; }
			set
			{
				if (_altVendorNo != value)
				{
					OnPropertyChanging("AltVendorNo", _altVendorNo, "_altVendorNo");
					_altVendorNo = value;
					OnPropertyChanged("AltVendorNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Ordered", 9)]
		public DateTime? DateOrdered
		{
			get { return _dateOrdered; }
			set
			{
				if (_dateOrdered != value)
				{
					OnPropertyChanging("DateOrdered", _dateOrdered, "_dateOrdered");
					_dateOrdered = value;
					OnPropertyChanged("DateOrdered");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Required", 10)]
		public DateTime? RequiredDate
		{
			get { return _requiredDate; }
			set
			{
				if (_requiredDate != value)
				{
					OnPropertyChanging("RequiredDate", _requiredDate, "_requiredDate");
					_requiredDate = value;
					OnPropertyChanged("RequiredDate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Promised", 11)]
		public DateTime? PromisedDate
		{
			get { return _promisedDate; }
			set
			{
				if (_promisedDate != value)
				{
					OnPropertyChanging("PromisedDate", _promisedDate, "_promisedDate");
					_promisedDate = value;
					OnPropertyChanged("PromisedDate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Received", 12)]
		public DateTime? Received
		{
			get { return _received; }
			set
			{
				if (_received != value)
				{
					OnPropertyChanging("Received", _received, "_received");
					_received = value;
					OnPropertyChanged("Received");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("To Inspection", -1)]
		public DateTime? ToInspectionDate
		{
			get { return _toInspectionDate; }
			set
			{
				if (_toInspectionDate != value)
				{
					OnPropertyChanging("ToInspectionDate", _toInspectionDate, "_toInspectionDate");
					_toInspectionDate = value;
					OnPropertyChanged("ToInspectionDate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Returned", -1)]
		public DateTime? ReturnedDate
		{
			get { return _returnedDate; }
			set
			{
				if (_returnedDate != value)
				{
					OnPropertyChanging("ReturnedDate", _returnedDate, "_returnedDate");
					_returnedDate = value;
					OnPropertyChanged("ReturnedDate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Inspect", -1)]
		public byte? RequiresInspection
		{
			get { return _requiresInspection; }
			set
			{
				if (_requiresInspection != value)
				{
					OnPropertyChanging("RequiresInspection", _requiresInspection, "_requiresInspection");
					_requiresInspection = value;
					OnPropertyChanged("RequiresInspection");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Special", -1)]
		public string Special
		{
			get { return _special; }
			set
			{
				if (_special != value)
				{
					OnPropertyChanging("Special", _special, "_special");
					_special = value;
					OnPropertyChanged("Special");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Confirm #", -1)]
		public string ConfirmNumber
		{
			get { return _confirmNumber; }
			set
			{
				if (_confirmNumber != value)
				{
					OnPropertyChanging("ConfirmNumber", _confirmNumber, "_confirmNumber");
					_confirmNumber = value;
					OnPropertyChanged("ConfirmNumber");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("UPC", -1)]
		public string UPCCode
		{
			get { return _uPCCode; }
			set
			{
				if (_uPCCode != value)
				{
					OnPropertyChanging("UPCCode", _uPCCode, "_uPCCode");
					_uPCCode = value;
					OnPropertyChanged("UPCCode");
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

		public int? ReqDetNo
		{
			get { return _reqDetNo; }
			set
			{
				if (_reqDetNo != value)
				{
					OnPropertyChanging("ReqDetNo", _reqDetNo, "_reqDetNo");
					_reqDetNo = value;
					OnPropertyChanged("ReqDetNo");
				}
			}
		}

		public int? WONo
		{
			get { return _wONo; }
			set
			{
				if (_wONo != value)
				{
					OnPropertyChanging("WONo", _wONo, "_wONo");
					_wONo = value;
					OnPropertyChanged("WONo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User1", -1)]
		public string User1
		{
			get { return _user1; }
			set
			{
				if (_user1 != value)
				{
					OnPropertyChanging("User1", _user1, "_user1");
					_user1 = value;
					OnPropertyChanged("User1");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User2", -1)]
		public string User2
		{
			get { return _user2; }
			set
			{
				if (_user2 != value)
				{
					OnPropertyChanging("User2", _user2, "_user2");
					_user2 = value;
					OnPropertyChanged("User2");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User3", -1)]
		public string User3
		{
			get { return _user3; }
			set
			{
				if (_user3 != value)
				{
					OnPropertyChanging("User3", _user3, "_user3");
					_user3 = value;
					OnPropertyChanged("User3");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User4", -1)]
		public string User4
		{
			get { return _user4; }
			set
			{
				if (_user4 != value)
				{
					OnPropertyChanging("User4", _user4, "_user4");
					_user4 = value;
					OnPropertyChanged("User4");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User5", -1)]
		public string User5
		{
			get { return _user5; }
			set
			{
				if (_user5 != value)
				{
					OnPropertyChanging("User5", _user5, "_user5");
					_user5 = value;
					OnPropertyChanged("User5");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User6", -1)]
		public string User6
		{
			get { return _user6; }
			set
			{
				if (_user6 != value)
				{
					OnPropertyChanging("User6", _user6, "_user6");
					_user6 = value;
					OnPropertyChanged("User6");
				}
			}
		}

		public DateTime? PodetailAdddate
		{
			get { return _podetailAdddate; }
			internal set
			{
				if (_podetailAdddate != value)
				{
					OnPropertyChanging("PodetailAdddate", _podetailAdddate, "_podetailAdddate");
					_podetailAdddate = value;
					OnPropertyChanged("PodetailAdddate");
				}
			}
		}

		public string PodetailAdduid
		{
			get { return _podetailAdduid; }
			internal set
			{
				if (_podetailAdduid != value)
				{
					OnPropertyChanging("PodetailAdduid", _podetailAdduid, "_podetailAdduid");
					_podetailAdduid = value;
					OnPropertyChanged("PodetailAdduid");
				}
			}
		}

		public DateTime? PodetailUpdatedate
		{
			get { return _podetailUpdatedate; }
			internal set
			{
				if (_podetailUpdatedate != value)
				{
					OnPropertyChanging("PodetailUpdatedate", _podetailUpdatedate, "_podetailUpdatedate");
					_podetailUpdatedate = value;
					OnPropertyChanged("PodetailUpdatedate");
				}
			}
		}

		public string PodetailUpdateuid
		{
			get { return _podetailUpdateuid; }
			internal set
			{
				if (_podetailUpdateuid != value)
				{
					OnPropertyChanging("PodetailUpdateuid", _podetailUpdateuid, "_podetailUpdateuid");
					_podetailUpdateuid = value;
					OnPropertyChanged("PodetailUpdateuid");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected PODETAIL()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _id;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_id";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_id":
						return _id;
					case "_pONumber":
						return _pONumber;
					case "_item":
						return _item;
					case "_itemDescription":
						return _itemDescription;
					case "_description2":
						return _description2;
					case "_crib":
						return _crib;
					case "_cribBin":
						return _cribBin;
					case "_quantity":
						return _quantity;
					case "_cost":
						return _cost;
					case "_vendorNumber":
						return _vendorNumber;
					case "_vendorItemNumber":
						return _vendorItemNumber;
					case "_altVendorNo":
						return _altVendorNo;
					case "_dateOrdered":
						return _dateOrdered;
					case "_requiredDate":
						return _requiredDate;
					case "_promisedDate":
						return _promisedDate;
					case "_received":
						return _received;
					case "_toInspectionDate":
						return _toInspectionDate;
					case "_returnedDate":
						return _returnedDate;
					case "_requiresInspection":
						return _requiresInspection;
					case "_special":
						return _special;
					case "_confirmNumber":
						return _confirmNumber;
					case "_uPCCode":
						return _uPCCode;
					case "_comments":
						return _comments;
					case "_type":
						return _type;
					case "_reqDetNo":
						return _reqDetNo;
					case "_wONo":
						return _wONo;
					case "_user1":
						return _user1;
					case "_user2":
						return _user2;
					case "_user3":
						return _user3;
					case "_user4":
						return _user4;
					case "_user5":
						return _user5;
					case "_user6":
						return _user6;
					case "_podetailAdddate":
						return _podetailAdddate;
					case "_podetailAdduid":
						return _podetailAdduid;
					case "_podetailUpdatedate":
						return _podetailUpdatedate;
					case "_podetailUpdateuid":
						return _podetailUpdateuid;
					default:
						return IObjectHelperUnknownGet(memberName);
				}
			}
			set
			{
				// A database null read while loading leaves the field at its default.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_id":
						_id = (int)value;
						break;
					case "_pONumber":
						_pONumber = (int)value;
						break;
					case "_item":
						_item = (string)value;
						break;
					case "_itemDescription":
						_itemDescription = (string)value;
						break;
					case "_description2":
						_description2 = (string)value;
						break;
					case "_crib":
						_crib = (short?)value;
						break;
					case "_cribBin":
						_cribBin = (string)value;
						break;
					case "_quantity":
						_quantity = (int?)value;
						break;
					case "_cost":
						_cost = (decimal?)value;
						break;
					case "_vendorNumber":
						_vendorNumber = (string)value;
						break;
					case "_vendorItemNumber":
						_vendorItemNumber = (string)value;
						break;
					case "_altVendorNo":
						_altVendorNo = (int?)value;
						break;
					case "_dateOrdered":
						_dateOrdered = (DateTime?)value;
						break;
					case "_requiredDate":
						_requiredDate = (DateTime?)value;
						break;
					case "_promisedDate":
						_promisedDate = (DateTime?)value;
						break;
					case "_received":
						_received = (DateTime?)value;
						break;
					case "_toInspectionDate":
						_toInspectionDate = (DateTime?)value;
						break;
					case "_returnedDate":
						_returnedDate = (DateTime?)value;
						break;
					case "_requiresInspection":
						_requiresInspection = (byte?)value;
						break;
					case "_special":
						_special = (string)value;
						break;
					case "_confirmNumber":
						_confirmNumber = (string)value;
						break;
					case "_uPCCode":
						_uPCCode = (string)value;
						break;
					case "_comments":
						_comments = (string)value;
						break;
					case "_type":
						_type = (int?)value;
						break;
					case "_reqDetNo":
						_reqDetNo = (int?)value;
						break;
					case "_wONo":
						_wONo = (int?)value;
						break;
					case "_user1":
						_user1 = (string)value;
						break;
					case "_user2":
						_user2 = (string)value;
						break;
					case "_user3":
						_user3 = (string)value;
						break;
					case "_user4":
						_user4 = (string)value;
						break;
					case "_user5":
						_user5 = (string)value;
						break;
					case "_user6":
						_user6 = (string)value;
						break;
					case "_podetailAdddate":
						_podetailAdddate = (DateTime?)value;
						break;
					case "_podetailAdduid":
						_podetailAdduid = (string)value;
						break;
					case "_podetailUpdatedate":
						_podetailUpdatedate = (DateTime?)value;
						break;
					case "_podetailUpdateuid":
						_podetailUpdateuid = (string)value;
						break;
					default:
						IObjectHelperUnknownSet(memberName, value);
						break;
				}
			}
		}

		#endregion

		#region IComparable<PODETAIL> Members

		public int CompareTo(PODETAIL other)
		{
			return _id.CompareTo(other._id);
		}

		#endregion
	}
}
