/*
 * Holds one pending station record for import: a crib-bin, the item stocked there, and many
 * stocking and ordering settings, most kept as strings. Each public property setter raises a
 * changing notification with the old value, stores the new value, then raises a changed
 * notification, and does this only when the value really differs. The explicit IObjectHelper
 * indexer lets the mapper read and write the same backing fields by field name, without those
 * notifications. The one validation rule keeps Crib and Bin in step with CribBin, and CompareTo
 * orders records by record id alone.
 */
namespace PrireZa.ImportManager.Data {
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Csla.Validation;
using Csla.WORMapper.Util;

using PrireZa.ImportManager.Data.Interfaces;
using ValviVik.CribMaster.Data;

using ValviVik.CribMaster.Util;

		
		/// <summary>
		/// The class is serializable and marked for data source designers. The database key
		/// attribute value and the base class's tracking come from shared code.
		/// </summary>
		[Serializable()]
		[DataObject(true)]
		[DatabaseKeyAttribute("Pending")]
		public class pStation : PersistBase<pStation>, Wilson.ORMapper.IObjectHelper, IComparable<pStation>, IRecordID, IJobID
		{
			
#region Business Rules
			
			/// <summary>
			/// The override passes on to a static helper, so all referential integrity rules for
			/// this class are gathered in one place.
			/// </summary>
			protected override void AddReferentialIntegrityRules() {
				
				AddClassReferentialIntegrityRules();
			}

			
			/// <summary>
			/// The body is empty, so no referential integrity rules are registered for this class.
			/// </summary>
			private static void AddClassReferentialIntegrityRules(){
				
			}
			

			
			protected override void	AddBusinessRules(){
				// The base rules are registered first, so this class adds to the inherited rules
				// rather than replacing them.
				base.AddBusinessRules();
				
				// Registers the sync rule against the "CribBin" property with priority 1, so it is
				// tied to CribBin checks and not to Crib or Bin.
				ValidationRules.AddRule<pStation>(SyncCribBinWithCribAndBin, "CribBin", 1);
			}
			
			/// <summary>
			/// This rule always returns true, so it never marks the object invalid. It rewrites
			/// Crib and Bin from CribBin through STATION.CribOf and STATION.BinOf. For example, if
			/// CribOf gives 3 while Crib holds "5", Crib becomes "3". Both assignments go through
			/// the public setters, so they raise change notifications.
			/// </summary>
			protected static bool SyncCribBinWithCribAndBin(pStation target, RuleArgs e) 
			{ 	
				bool valid = true;
				// Convert.ToInt32 turns a null Crib into 0 and throws FormatException on
				// non-numeric text. A null Crib is therefore replaced whenever CribOf returns
				// anything but 0.
				if (Convert.ToInt32(target.Crib) != STATION.CribOf(target.CribBin))
				{
					target.Crib = STATION.CribOf(target.CribBin).ToString();
				}
				// Bin is compared without regard to case, so "a1" against "A1" leaves Bin as it
				// is. A null Bin is only equal to a null result, so a null Bin with a non-null
				// result is replaced.
				if (string.Compare(target.Bin, STATION.BinOf(target.CribBin), StringComparison.OrdinalIgnoreCase) != 0)
				{
					target.Bin = STATION.BinOf(target.CribBin);
				}
				return valid;
			}
#endregion
			
			/// <summary>
			/// This is the primary key field. GetPrimaryKeyValue returns it, and
			/// GetPrimaryKeyMember names it as "_recordID", the same text used in the indexer
			/// cases.
			/// </summary>
			private int _recordID;
			private int _jobID;
			/// <summary>
			/// Nullable, so a record can have no machine. The setter's lifted comparison treats
			/// null against null as unchanged.
			/// </summary>
			private int? _machineID;
			/// <summary>
			/// This is the combined crib-bin value from which the sync rule derives Crib and Bin.
			/// </summary>
			private string _cribBin;
			/// <summary>
			/// Kept as a string, but the sync rule reads it as an integer through Convert.ToInt32,
			/// so it should hold digits or be null.
			/// </summary>
			private string _crib;
			private string _bin;
			private string _item;
			/// <summary>
			/// Quantities, overrides and option fields are stored as raw strings. No parsing or
			/// range check happens in this class.
			/// </summary>
			private string _binQuantity;
			private string _quantity;
			private string _comments;
			/// <summary>
			/// The only bool field, so it is false until set or loaded.
			/// </summary>
			private bool _stopOrdering;
			private string _overrideOrderPoint;
			private string _maximum;
			private string _overrideOrderQuantity;
			private string _overrideAvgLeadTime;
			private string _overrideMaxLeadTime;
			private string _overrideMonthlyUsage;
			private string _overrideSafetyStock;
			private string _binCapacity;
			private string _minOrder;
			private string _stockFromCribBin;
			private string _countType;
			private string _overrideDefaultQty;
			private string _consignment;
			private string _overrideIssuePrice;
			private string _priceType;
			private string _stationAutoPurchase;
			private string _criticalPoint;
			private string _isSurplus;
			private string _overrideExcessFloor;
			private string _binType;
			private string _stationCheckOutTimeLimit;
			private string _storageSpace;
			private string _cribSpaceId;
			private string _primaryCribBin;
			private string _autoDelete;
			private string _fIFOTrackingOption;
			private string _ovrAltVendorNo;
			private string _stopIssue;
			private string _ovrCycleCountClassNo;
			private string _stationLotNo;
			private string _consignmentOption;
			private string _scaleCapacity;
			/// <summary>
			/// This is the one byte-sized nullable field, shown as the "Status" display column.
			/// </summary>
			private byte? _pendingRecStatusNo;

			/// <summary>
			/// DataObjectField(true, true) marks RecordID as both the primary key and an identity
			/// field for data-binding tools.
			/// </summary>
			[DataObjectField(true, true)]
			public int RecordID
			{
  				get { return _recordID; }
				set 
				{
					// The early equality check means setting the same value raises no
					// notifications.
					if (_recordID != value)
					{
    					// Called before the assignment, so the old value is still in the field.
    					// The backing field name passed here matches the indexer case name for
    					// this member.
    					OnPropertyChanging("RecordID", _recordID, "_recordID");
						_recordID = value;
						this.OnPropertyChanged("RecordID");
					}
				}
			}
			
			[DisplayColumn("JobID", -1)]
			public int JobID
			{
  				get { return _jobID; }
				set 
				{
					if (_jobID != value)
					{
    					OnPropertyChanging("JobID", _jobID, "_jobID");
						_jobID = value;
						this.OnPropertyChanged("JobID");
					}
				}
			}
			
			public int? MachineID
			{
  				get { return _machineID; }
				set 
				{
					if (_machineID != value)
					{
    					OnPropertyChanging("MachineID", _machineID, "_machineID");
						_machineID = value;
						this.OnPropertyChanged("MachineID");
					}
				}
			}
			
			/// <summary>
			/// Setting CribBin does not touch Crib or Bin here. They change only when the sync rule
			/// runs.
			/// </summary>
			[DisplayColumn("Crib-Bin", 1)]
			public string CribBin
			{
  				get { return _cribBin; }
				set 
				{
					// C# string inequality is ordinal and case-sensitive, so changing "a" to "A"
					// counts as a change and raises notifications.
					if (_cribBin != value)
					{
    					OnPropertyChanging("CribBin", _cribBin, "_cribBin");
						_cribBin = value;
						this.OnPropertyChanged("CribBin");
					}
				}
			}
			
			public string Crib
			{
  				get { return _crib; }
				set 
				{
					if (_crib != value)
					{
    					OnPropertyChanging("Crib", _crib, "_crib");
						_crib = value;
						this.OnPropertyChanged("Crib");
					}
				}
			}
			
			public string Bin
			{
  				get { return _bin; }
				set 
				{
					if (_bin != value)
					{
    					OnPropertyChanging("Bin", _bin, "_bin");
						_bin = value;
						this.OnPropertyChanged("Bin");
					}
				}
			}
			
			[DisplayColumn("Item", 2)]
			public string Item
			{
  				get { return _item; }
				set 
				{
					if (_item != value)
					{
    					OnPropertyChanging("Item", _item, "_item");
						_item = value;
						this.OnPropertyChanged("Item");
					}
				}
			}
			
			/// <summary>
			/// ReadOnly(true) only affects designers and grids. The setter stays public, and the
			/// indexer can still write the field.
			/// </summary>
			[DisplayColumn("Bin Qty", 3)]
			[ReadOnly(true)]
			public string BinQuantity
			{
  				get { return _binQuantity; }
				set 
				{
					if (_binQuantity != value)
					{
    					OnPropertyChanging("BinQuantity", _binQuantity, "_binQuantity");
						_binQuantity = value;
						this.OnPropertyChanged("BinQuantity");
					}
				}
			}
			
			/// <summary>
			/// Marked read-only for designers like BinQuantity, but still settable in code.
			/// </summary>
			[ReadOnly(true)]
			public string Quantity
			{
  				get { return _quantity; }
				set 
				{
					if (_quantity != value)
					{
    					OnPropertyChanging("Quantity", _quantity, "_quantity");
						_quantity = value;
						this.OnPropertyChanged("Quantity");
					}
				}
			}
			
			[DisplayColumn("Comment", 10)]
			public string Comments
			{
  				get { return _comments; }
				set 
				{
					if (_comments != value)
					{
    					OnPropertyChanging("Comments", _comments, "_comments");
						_comments = value;
						this.OnPropertyChanged("Comments");
					}
				}
			}
			
			/// <summary>
			/// StopOrdering is a real bool, unlike StopIssue, which is kept as a string.
			/// </summary>
			[DisplayColumn("Stop Ordering", 14)]
			public bool StopOrdering
			{
  				get { return _stopOrdering; }
				set 
				{
					if (_stopOrdering != value)
					{
    					OnPropertyChanging("StopOrdering", _stopOrdering, "_stopOrdering");
						_stopOrdering = value;
						this.OnPropertyChanged("StopOrdering");
					}
				}
			}
			
			/// <summary>
			/// This is the first of several override settings kept as strings. An empty string and
			/// null are different values to the setter's check.
			/// </summary>
			[DisplayColumn("Order Point (Override)", -1)]
			public string OverrideOrderPoint
			{
  				get { return _overrideOrderPoint; }
				set 
				{
					if (_overrideOrderPoint != value)
					{
    					OnPropertyChanging("OverrideOrderPoint", _overrideOrderPoint, "_overrideOrderPoint");
						_overrideOrderPoint = value;
						this.OnPropertyChanged("OverrideOrderPoint");
					}
				}
			}
			
			[DisplayColumn("Fill Bin To Qty (MAX)", -1)]
			public string Maximum
			{
  				get { return _maximum; }
				set 
				{
					if (_maximum != value)
					{
    					OnPropertyChanging("Maximum", _maximum, "_maximum");
						_maximum = value;
						this.OnPropertyChanged("Maximum");
					}
				}
			}
			
			[DisplayColumn("Order Quantity (Override)", -1)]
			public string OverrideOrderQuantity
			{
  				get { return _overrideOrderQuantity; }
				set 
				{
					if (_overrideOrderQuantity != value)
					{
    					OnPropertyChanging("OverrideOrderQuantity", _overrideOrderQuantity, "_overrideOrderQuantity");
						_overrideOrderQuantity = value;
						this.OnPropertyChanged("OverrideOrderQuantity");
					}
				}
			}
			
			[DisplayColumn("Average Lead Time", -1)]
			public string OverrideAvgLeadTime
			{
  				get { return _overrideAvgLeadTime; }
				set 
				{
					if (_overrideAvgLeadTime != value)
					{
    					OnPropertyChanging("OverrideAvgLeadTime", _overrideAvgLeadTime, "_overrideAvgLeadTime");
						_overrideAvgLeadTime = value;
						this.OnPropertyChanged("OverrideAvgLeadTime");
					}
				}
			}
			
			
			/// <summary>
			/// This property has no display column attribute, unlike its neighbours.
			/// </summary>
			public string OverrideMaxLeadTime
			{
  				get { return _overrideMaxLeadTime; }
				set 
				{
					if (_overrideMaxLeadTime != value)
					{
    					OnPropertyChanging("OverrideMaxLeadTime", _overrideMaxLeadTime, "_overrideMaxLeadTime");
						_overrideMaxLeadTime = value;
						this.OnPropertyChanged("OverrideMaxLeadTime");
					}
				}
			}
			
			[DisplayColumn("Monthly Usage (Override)", -1)]
			public string OverrideMonthlyUsage
			{
  				get { return _overrideMonthlyUsage; }
				set 
				{
					if (_overrideMonthlyUsage != value)
					{
    					OnPropertyChanging("OverrideMonthlyUsage", _overrideMonthlyUsage, "_overrideMonthlyUsage");
						_overrideMonthlyUsage = value;
						this.OnPropertyChanged("OverrideMonthlyUsage");
					}
				}
			}
			
			[DisplayColumn("Safety Stock (Override)", -1)]
			public string OverrideSafetyStock
			{
  				get { return _overrideSafetyStock; }
				set 
				{
					if (_overrideSafetyStock != value)
					{
    					OnPropertyChanging("OverrideSafetyStock", _overrideSafetyStock, "_overrideSafetyStock");
						_overrideSafetyStock = value;
						this.OnPropertyChanged("OverrideSafetyStock");
					}
				}
			}
			
			[DisplayColumn("Capacity", -1)]
			public string BinCapacity
			{
  				get { return _binCapacity; }
				set 
				{
					if (_binCapacity != value)
					{
    					OnPropertyChanging("BinCapacity", _binCapacity, "_binCapacity");
						_binCapacity = value;
						this.OnPropertyChanged("BinCapacity");
					}
				}
			}
			
			
			public string MinOrder
			{
  				get { return _minOrder; }
				set 
				{
					if (_minOrder != value)
					{
    					OnPropertyChanging("MinOrder", _minOrder, "_minOrder");
						_minOrder = value;
						this.OnPropertyChanged("MinOrder");
					}
				}
			}
			
			[DisplayColumn("Stock From Bin", -1)]
			public string StockFromCribBin
			{
  				get { return _stockFromCribBin; }
				set 
				{
					if (_stockFromCribBin != value)
					{
    					OnPropertyChanging("StockFromCribBin", _stockFromCribBin, "_stockFromCribBin");
						_stockFromCribBin = value;
						this.OnPropertyChanged("StockFromCribBin");
					}
				}
			}
			
			[DisplayColumn("Cycle Count", -1)]
			public string CountType
			{
  				get { return _countType; }
				set 
				{
					if (_countType != value)
					{
    					OnPropertyChanging("CountType", _countType, "_countType");
						_countType = value;
						this.OnPropertyChanged("CountType");
					}
				}
			}
			
			[DisplayColumn("Def. Issue Qty (Override)", -1)]
			public string OverrideDefaultQty
			{
  				get { return _overrideDefaultQty; }
				set 
				{
					if (_overrideDefaultQty != value)
					{
    					OnPropertyChanging("OverrideDefaultQty", _overrideDefaultQty, "_overrideDefaultQty");
						_overrideDefaultQty = value;
						this.OnPropertyChanged("OverrideDefaultQty");
					}
				}
			}
			
			[DisplayColumn("Consignment", -1)]
			public string Consignment
			{
  				get { return _consignment; }
				set 
				{
					if (_consignment != value)
					{
    					OnPropertyChanging("Consignment", _consignment, "_consignment");
						_consignment = value;
						this.OnPropertyChanged("Consignment");
					}
				}
			}
			
			[DisplayColumn("Issue Price (Override)", -1)]
			public string OverrideIssuePrice
			{
  				get { return _overrideIssuePrice; }
				set 
				{
					if (_overrideIssuePrice != value)
					{
    					OnPropertyChanging("OverrideIssuePrice", _overrideIssuePrice, "_overrideIssuePrice");
						_overrideIssuePrice = value;
						this.OnPropertyChanged("OverrideIssuePrice");
					}
				}
			}
			
			
			public string PriceType
			{
  				get { return _priceType; }
				set 
				{
					if (_priceType != value)
					{
    					OnPropertyChanging("PriceType", _priceType, "_priceType");
						_priceType = value;
						this.OnPropertyChanged("PriceType");
					}
				}
			}
			
			
			public string StationAutoPurchase
			{
  				get { return _stationAutoPurchase; }
				set 
				{
					if (_stationAutoPurchase != value)
					{
    					OnPropertyChanging("StationAutoPurchase", _stationAutoPurchase, "_stationAutoPurchase");
						_stationAutoPurchase = value;
						this.OnPropertyChanged("StationAutoPurchase");
					}
				}
			}
			
			[DisplayColumn("Critical Point", -1)]
			public string CriticalPoint
			{
  				get { return _criticalPoint; }
				set 
				{
					if (_criticalPoint != value)
					{
    					OnPropertyChanging("CriticalPoint", _criticalPoint, "_criticalPoint");
						_criticalPoint = value;
						this.OnPropertyChanged("CriticalPoint");
					}
				}
			}
			
			
			public string IsSurplus
			{
  				get { return _isSurplus; }
				set 
				{
					if (_isSurplus != value)
					{
    					OnPropertyChanging("IsSurplus", _isSurplus, "_isSurplus");
						_isSurplus = value;
						this.OnPropertyChanged("IsSurplus");
					}
				}
			}
			
			
			public string OverrideExcessFloor
			{
  				get { return _overrideExcessFloor; }
				set 
				{
					if (_overrideExcessFloor != value)
					{
    					OnPropertyChanging("OverrideExcessFloor", _overrideExcessFloor, "_overrideExcessFloor");
						_overrideExcessFloor = value;
						this.OnPropertyChanged("OverrideExcessFloor");
					}
				}
			}
			
			[DisplayColumn("Bin Type", 7)]
			public string BinType
			{
  				get { return _binType; }
				set 
				{
					if (_binType != value)
					{
    					OnPropertyChanging("BinType", _binType, "_binType");
						_binType = value;
						this.OnPropertyChanged("BinType");
					}
				}
			}
			
			
			public string StationCheckOutTimeLimit
			{
  				get { return _stationCheckOutTimeLimit; }
				set 
				{
					if (_stationCheckOutTimeLimit != value)
					{
    					OnPropertyChanging("StationCheckOutTimeLimit", _stationCheckOutTimeLimit, "_stationCheckOutTimeLimit");
						_stationCheckOutTimeLimit = value;
						this.OnPropertyChanged("StationCheckOutTimeLimit");
					}
				}
			}
			
			
			public string StorageSpace
			{
  				get { return _storageSpace; }
				set 
				{
					if (_storageSpace != value)
					{
    					OnPropertyChanging("StorageSpace", _storageSpace, "_storageSpace");
						_storageSpace = value;
						this.OnPropertyChanged("StorageSpace");
					}
				}
			}
			
			
			public string CribSpaceId
			{
  				get { return _cribSpaceId; }
				set 
				{
					if (_cribSpaceId != value)
					{
    					OnPropertyChanging("CribSpaceId", _cribSpaceId, "_cribSpaceId");
						_cribSpaceId = value;
						this.OnPropertyChanged("CribSpaceId");
					}
				}
			}
			
			/// <summary>
			/// This holds another crib-bin value as plain text. The sync rule does not split it
			/// into crib and bin.
			/// </summary>
			[DisplayColumn("Primary CribBin", 13)]
			public string PrimaryCribBin
			{
  				get { return _primaryCribBin; }
				set 
				{
					if (_primaryCribBin != value)
					{
    					OnPropertyChanging("PrimaryCribBin", _primaryCribBin, "_primaryCribBin");
						_primaryCribBin = value;
						this.OnPropertyChanged("PrimaryCribBin");
					}
				}
			}
			
			
			public string AutoDelete
			{
  				get { return _autoDelete; }
				set 
				{
					if (_autoDelete != value)
					{
    					OnPropertyChanging("AutoDelete", _autoDelete, "_autoDelete");
						_autoDelete = value;
						this.OnPropertyChanged("AutoDelete");
					}
				}
			}
			
			
			public string FIFOTrackingOption
			{
  				get { return _fIFOTrackingOption; }
				set 
				{
					if (_fIFOTrackingOption != value)
					{
    					OnPropertyChanging("FIFOTrackingOption", _fIFOTrackingOption, "_fIFOTrackingOption");
						_fIFOTrackingOption = value;
						this.OnPropertyChanged("FIFOTrackingOption");
					}
				}
			}
			
			
			public string OvrAltVendorNo
			{
  				get { return _ovrAltVendorNo; }
				set 
				{
					if (_ovrAltVendorNo != value)
					{
    					OnPropertyChanging("OvrAltVendorNo", _ovrAltVendorNo, "_ovrAltVendorNo");
						_ovrAltVendorNo = value;
						this.OnPropertyChanged("OvrAltVendorNo");
					}
				}
			}
			
			/// <summary>
			/// Kept as a string, although StopOrdering of similar meaning is a bool. Callers must
			/// not assume a shared format.
			/// </summary>
			[DisplayColumn("Stop Issue", 16)]
			public string StopIssue
			{
  				get { return _stopIssue; }
				set 
				{
					if (_stopIssue != value)
					{
    					OnPropertyChanging("StopIssue", _stopIssue, "_stopIssue");
						_stopIssue = value;
						this.OnPropertyChanged("StopIssue");
					}
				}
			}
			
			public string OvrCycleCountClassNo
			{
  				get { return _ovrCycleCountClassNo; }
				set 
				{
					if (_ovrCycleCountClassNo != value)
					{
    					OnPropertyChanging("OvrCycleCountClassNo", _ovrCycleCountClassNo, "_ovrCycleCountClassNo");
						_ovrCycleCountClassNo = value;
						this.OnPropertyChanged("OvrCycleCountClassNo");
					}
				}
			}
			
			public string StationLotNo
			{
  				get { return _stationLotNo; }
				set 
				{
					if (_stationLotNo != value)
					{
    					OnPropertyChanging("StationLotNo", _stationLotNo, "_stationLotNo");
						_stationLotNo = value;
						this.OnPropertyChanged("StationLotNo");
					}
				}
			}
			
			public string ConsignmentOption
			{
  				get { return _consignmentOption; }
				set 
				{
					if (_consignmentOption != value)
					{
    					OnPropertyChanging("ConsignmentOption", _consignmentOption, "_consignmentOption");
						_consignmentOption = value;
						this.OnPropertyChanged("ConsignmentOption");
					}
				}
			}
			
			
			public string ScaleCapacity
			{
  				get { return _scaleCapacity; }
				set 
				{
					if (_scaleCapacity != value)
					{
    					OnPropertyChanging("ScaleCapacity", _scaleCapacity, "_scaleCapacity");
						_scaleCapacity = value;
						this.OnPropertyChanged("ScaleCapacity");
					}
				}
			}
			
			
			/// <summary>
			/// The null-to-value and value-to-null changes both count as changes, because lifted
			/// inequality with one null operand is true.
			/// </summary>
			[DisplayColumn("Status", 0)]
			public byte? PendingRecStatusNo
			{
  				get { return _pendingRecStatusNo; }
				set 
				{
					if (_pendingRecStatusNo != value)
					{
    					OnPropertyChanging("PendingRecStatusNo", _pendingRecStatusNo, "_pendingRecStatusNo");
						_pendingRecStatusNo = value;
						this.OnPropertyChanged("PendingRecStatusNo");
					}
				}
			}
			
			#region Factory
	
			/// <summary>
			/// Parameterless constructor for the mapper and serializers. It leaves every field at
			/// its default: zeros, nulls and false.
			/// </summary>
			public pStation()
			{
			}

			/// <summary>
			/// Passes the tracking choice to the base class, which decides whether changes are
			/// tracked from the start.
			/// </summary>
			public pStation(bool startTracking)
				: base(startTracking)
			{
			}

			#endregion
			
			

		/// <summary>
		/// Returns the key boxed as an int. A new, unsaved object returns 0.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _recordID;
		}

		/// <summary>
		/// The returned name must match the "_recordID" indexer case, or the mapper could not find
		/// the key field through the indexer.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_recordID";
		}
			#region Wilson.ORMapper.IObjectHelper Members
			
		/// <summary>
		/// Explicit interface implementation, so it is reachable only through an IObjectHelper
		/// reference. It reads and writes backing fields directly, raising no notifications and
		/// running no validation rules.
		/// </summary>
		Object Wilson.ORMapper.IObjectHelper.this[String memberName]
		{
			get
			{
			// Names are matched exactly and case-sensitively against the backing field names, not
			// the property names. "RecordID" would fall to the default case and throw.
			switch (memberName)
			{
				case "_recordID":
					return _recordID;
				case "_machineID":
					// A nullable field with no value boxes to null, so the caller receives null
					// rather than an empty int?.
					return _machineID;
				case "_cribBin":
					return _cribBin;
				case "_crib":
					return _crib;
				case "_bin":
					return _bin;
				case "_item":
					return _item;
				case "_binQuantity":
					return _binQuantity;
				case "_quantity":
					return _quantity;
				case "_comments":
					return _comments;
				case "_stopOrdering":
					return _stopOrdering;
				case "_overrideOrderPoint":
					return _overrideOrderPoint;
				case "_maximum":
					return _maximum;
				case "_overrideOrderQuantity":
					return _overrideOrderQuantity;
				case "_overrideAvgLeadTime":
					return _overrideAvgLeadTime;
				case "_overrideMaxLeadTime":
					return _overrideMaxLeadTime;
				case "_overrideMonthlyUsage":
					return _overrideMonthlyUsage;
				case "_overrideSafetyStock":
					return _overrideSafetyStock;
				case "_binCapacity":
					return _binCapacity;
				case "_minOrder":
					return _minOrder;
				case "_stockFromCribBin":
					return _stockFromCribBin;
				case "_countType":
					return _countType;
				case "_overrideDefaultQty":
					return _overrideDefaultQty;
				case "_consignment":
					return _consignment;
				case "_overrideIssuePrice":
					return _overrideIssuePrice;
				case "_priceType":
					return _priceType;
				case "_stationAutoPurchase":
					return _stationAutoPurchase;
				case "_criticalPoint":
					return _criticalPoint;
				case "_isSurplus":
					return _isSurplus;
				case "_overrideExcessFloor":
					return _overrideExcessFloor;
				case "_binType":
					return _binType;
				case "_stationCheckOutTimeLimit":
					return _stationCheckOutTimeLimit;
				case "_storageSpace":
					return _storageSpace;
				case "_cribSpaceId":
					return _cribSpaceId;
				case "_primaryCribBin":
					return _primaryCribBin;
				case "_autoDelete":
					return _autoDelete;
				case "_fIFOTrackingOption":
					return _fIFOTrackingOption;
				case "_ovrAltVendorNo":
					return _ovrAltVendorNo;
				case "_stopIssue":
					return _stopIssue;
				case "_ovrCycleCountClassNo":
					return _ovrCycleCountClassNo;
				case "_stationLotNo":
					return _stationLotNo;
				case "_consignmentOption":
					return _consignmentOption;
				case "_scaleCapacity":
					return _scaleCapacity;
				case "_jobID":
					return _jobID;
				case "_pendingRecStatusNo":
					return _pendingRecStatusNo;
					default:
						// Any name without a case throws, so a field added to the class needs a
						// case here and in the setter below.
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
			}
			}
			set
			{
			    // While the base reports loading, null values are ignored and the field keeps its
			    // current value. A database NULL for _stopOrdering leaves false instead of failing
			    // the bool unboxing. Outside loading, a null for an int or bool field throws
			    // NullReferenceException on the cast.
			    if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_recordID":
						// Unboxing needs an exact int, so a boxed long or short from a provider
						// throws InvalidCastException.
						_recordID = (int)value;
						break;
					case "_machineID":
						// The int? cast accepts a boxed int or null, and nothing else.
						_machineID = (int?)value;
						break;
					case "_cribBin":
						// A string cast accepts null, so string fields can be cleared outside
						// loading. A non-string value throws InvalidCastException.
						_cribBin = (string)value;
						break;
					case "_crib":
						_crib = (string)value;
						break;
					case "_bin":
						_bin = (string)value;
						break;
					case "_item":
						_item = (string)value;
						break;
					case "_binQuantity":
						_binQuantity = (string)value;
						break;
					case "_quantity":
						_quantity = (string)value;
						break;
					case "_comments":
						_comments = (string)value;
						break;
					case "_stopOrdering":
						// Unboxing to bool needs a boxed bool. A numeric bit value such as a boxed
						// 1 throws.
						_stopOrdering = (bool)value;
						break;
					case "_overrideOrderPoint":
						_overrideOrderPoint = (string)value;
						break;
					case "_maximum":
						_maximum = (string)value;
						break;
					case "_overrideOrderQuantity":
						_overrideOrderQuantity = (string)value;
						break;
					case "_overrideAvgLeadTime":
						_overrideAvgLeadTime = (string)value;
						break;
					case "_overrideMaxLeadTime":
						_overrideMaxLeadTime = (string)value;
						break;
					case "_overrideMonthlyUsage":
						_overrideMonthlyUsage = (string)value;
						break;
					case "_overrideSafetyStock":
						_overrideSafetyStock = (string)value;
						break;
					case "_binCapacity":
						_binCapacity = (string)value;
						break;
					case "_minOrder":
						_minOrder = (string)value;
						break;
					case "_stockFromCribBin":
						_stockFromCribBin = (string)value;
						break;
					case "_countType":
						_countType = (string)value;
						break;
					case "_overrideDefaultQty":
						_overrideDefaultQty = (string)value;
						break;
					case "_consignment":
						_consignment = (string)value;
						break;
					case "_overrideIssuePrice":
						_overrideIssuePrice = (string)value;
						break;
					case "_priceType":
						_priceType = (string)value;
						break;
					case "_stationAutoPurchase":
						_stationAutoPurchase = (string)value;
						break;
					case "_criticalPoint":
						_criticalPoint = (string)value;
						break;
					case "_isSurplus":
						_isSurplus = (string)value;
						break;
					case "_overrideExcessFloor":
						_overrideExcessFloor = (string)value;
						break;
					case "_binType":
						_binType = (string)value;
						break;
					case "_stationCheckOutTimeLimit":
						_stationCheckOutTimeLimit = (string)value;
						break;
					case "_storageSpace":
						_storageSpace = (string)value;
						break;
					case "_cribSpaceId":
						_cribSpaceId = (string)value;
						break;
					case "_primaryCribBin":
						_primaryCribBin = (string)value;
						break;
					case "_autoDelete":
						_autoDelete = (string)value;
						break;
					case "_fIFOTrackingOption":
						_fIFOTrackingOption = (string)value;
						break;
					case "_ovrAltVendorNo":
						_ovrAltVendorNo = (string)value;
						break;
					case "_stopIssue":
						_stopIssue = (string)value;
						break;
					case "_ovrCycleCountClassNo":
						_ovrCycleCountClassNo = (string)value;
						break;
					case "_stationLotNo":
						_stationLotNo = (string)value;
						break;
					case "_consignmentOption":
						_consignmentOption = (string)value;
						break;
					case "_scaleCapacity":
						_scaleCapacity = (string)value;
						break;
					case "_jobID":
						_jobID = (int)value;
						break;
					case "_pendingRecStatusNo":
						// Accepts a boxed byte or null, so the column must arrive as a byte and
						// not as a wider integer.
						_pendingRecStatusNo = (byte?)value;
						break;
					default:
						// Unknown names throw here as in the getter, so both switches must list
						// the same members.
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion
		
		#region IComparable<pStation> Members

		/// <summary>
		/// Orders only by _recordID, so two records with the same id compare as 0 even if every
		/// other field differs. A null argument throws NullReferenceException.
		/// </summary>
		public int CompareTo(pStation other)
		{
			int val;

			if ( this._recordID == other._recordID ) 
			{
				val = 0;
			} 
			else if ( this._recordID > other._recordID ) 
			{ 
				// For example, a record with id 7 compared to one with id 3 returns 1, and the
				// reverse returns -1.
				val = 1;
			} 
			else 
			{
				val = -1;
			}

			return val;
		}

		#endregion

		}
		
}
