/*
 * Represents one stock transfer record, moving an item quantity from a source bin to a destination
 * bin, as a persisted business object built on a mapper base class. New instances get defaults
 * from DataPortal_Create, and later edits go through property setters that raise change
 * notifications the base class uses to track dirty fields. On save, OnSave stamps or clears
 * DateInitiated from the transfer status, and validation rules keep CribFrom and CribTo in step
 * with the bin strings and enforce recovery-billing limits. The mapper reads and writes every
 * stored column by field name through the IObjectHelper indexer, so each field's name string is a
 * contract. Static helpers build crib filters and count pending, overdue or bin-bound transfers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.ComponentModel;
using System.Runtime.Serialization;

using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Data;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;

using WORMapperSql = Csla.WORMapper.SQLCommand<System.Data.DataTable, Csla.WORMapper.SQLCommandDataTable>;

using Wilson.ORMapper;

using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.NameValueLists;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Transfer entity. Related inventory, station and purchase-detail objects are looked up
	/// through dependency properties keyed on this record's own column values.
	/// </summary>
	[
	Serializable(),
	DataContractAttribute(),
	DataObject(true),
	]
	public class Transfers : PersistBase<Transfers>, IBatchId,
		IObjectHelper, IComparable<Transfers>
	{
		/// <summary>
		/// Numeric codes stored in TransferType. The aliases share values: Assembly and
		/// AssemblyQtyIn are both 3, Disassembly and AssemblyQtyOut are both 4, and the members
		/// after them keep counting from there, so AssemblyScrap is 5 and GroupTransfer is 14.
		/// Changing the order renumbers every stored code after the change.
		/// </summary>
		public enum TransferTypes
		{
			/// <summary>
			/// Zero is the default code, and IsTransferType also treats a null TransferType as this
			/// value.
			/// </summary>
			TransferNotAllocated = 0,
			Manual,
			SatelliteStocking,
			Assembly,
			/// <summary>
			/// AssemblyQtyIn is an alias, so a switch can't have separate cases for it and
			/// Assembly.
			/// </summary>
			AssemblyQtyIn = Assembly,
			/// <summary>
			/// Disassembly is given an explicit value because the alias above would otherwise make
			/// it a duplicate of Assembly.
			/// </summary>
			Disassembly = Assembly +1,
			AssemblyQtyOut = Disassembly,
			AssemblyScrap,
			AssemblyRework,
			InterItem,
			LocalSurplus,
			LocalExcess,
			ItemStockFromCrib,
			CribStockFromCrib,
			OffSiteSurplus,
			TrackingTransfer,
			GroupTransfer
		}

		//Dependency Properties
		private static DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty =
		(DependencyPropertyInfo<INVENTRY, string>)RegisterProperty<INVENTRY>(new DependencyPropertyInfo<INVENTRY, string>("InventoryItem"));
		/// <summary>
		/// Not serialized and left out of undo snapshots. After deserialization it starts out null
		/// and must be looked up again from _itemNumber.
		/// </summary>
		[NonSerialized()]
		[NotUndoable()]
		private INVENTRY _item;

		/// <summary>
		/// Registers the lookup that resolves the source bin string into a STATION object.
		/// </summary>
		private static DependencyPropertyInfo<STATION, string> FromBinObjectProperty =
		(DependencyPropertyInfo<STATION, string>)RegisterProperty<STATION>(new DependencyPropertyInfo<STATION, string>("FromStation"));
		/// <summary>
		/// Cached source station, filled through the ref argument in FromStation. It isn't
		/// serialized or undone.
		/// </summary>
		[NonSerialized()]
		[NotUndoable()]
		private STATION _fromBinObject;

		/// <summary>
		/// Registers the lookup that resolves the destination bin string into a STATION object.
		/// </summary>
		private static DependencyPropertyInfo<STATION, string> ToBinObjectProperty =
		(DependencyPropertyInfo<STATION, string>)RegisterProperty<STATION>(new DependencyPropertyInfo<STATION, string>("ToStation"));
		/// <summary>
		/// Cached destination station, filled through the ref argument in ToStation. It isn't
		/// serialized or undone.
		/// </summary>
		[NonSerialized()]
		[NotUndoable()]
		private STATION _ToBinObject;

		/// <summary>
		/// Registers the purchase-detail lookup, which uses the nullable PODetailID as its key.
		/// </summary>
		private static DependencyPropertyInfo<PODETAIL, int?> PODETAILObjectProperty =
		(DependencyPropertyInfo<PODETAIL, int?>)RegisterProperty<PODETAIL>(new DependencyPropertyInfo<PODETAIL, int?>("PODetailObject"));
		/// <summary>
		/// Cached purchase detail used by ReceivedDate and ToInspectionDate. It isn't serialized or
		/// undone.
		/// </summary>
		[NonSerialized()]
		[NotUndoable()]
		private PODETAIL _podetailObject;

		//Persisted Fields
		private int _counter;
		/// <summary>
		/// The setter strips milliseconds from this value after assigning it.
		/// </summary>
		private DateTime? _dateOrdered;
		/// <summary>
		/// Text form of the order time. DataPortal_Create fills it from DateOrdered in "hh:mmtt"
		/// form.
		/// </summary>
		private string _timeOrdered;
		private string _itemNumber;
		private int? _quantity;
		private string _cribBinFrom;
		private string _cribBinTo;
		private string _why;
		/// <summary>
		/// Holds a TransferTypes code as a nullable int.
		/// </summary>
		private int? _transferType;
		private bool _onOrderSet;
		private string _orderingEmployee;
		private string _kitSerialId;
		private string _serialId;
		private int? _transferBatchId;
		/// <summary>
		/// Status code. OnSave gives 0 and 1 special meaning for DateInitiated, and
		/// TransferStatusDescription uses it as an index into a list.
		/// </summary>
		private byte? _transferStatus;
		private int? _lotNo;
		private int? _siteTransferNo;
		private int? _cINo;
		private short? _fromSiteNo;
		private short? _toSiteNo;
		private short? _trackingCrib;
		private string _trackingCribBin;
		/// <summary>
		/// Crib number for the source, derived from CribBinFrom by a validation rule.
		/// </summary>
		private short? _cribFrom;
		/// <summary>
		/// Crib number for the destination, derived from CribBinTo by a validation rule.
		/// </summary>
		private short? _cribTo;
		private int? _pODetailID;
		private DateTime? _siteTransferSyncTime;
		private DateTime? _lastModifiedTime;
		private int? _syncGeneration;
		private int? _siteTransferBatchID;
		private int? _saveForceOrder;
		private int? _pendingOrderID;
		private string _originalItemNumber;
		private decimal? _unitCost;
		private byte? _usageType;
		private string _usageCribBin;
		private string _usageItemNumber;
		private DateTime? _dateInitiated;
		/// <summary>
		/// This field and the three after it are item details copied from the inventory item. They
		/// are read-only from outside the class.
		/// </summary>
		private string _description1;
		private string _description2;
		private int? _serialized;
		private short? _itemType;

		//Other Properties
		bool _trackLotNumber;
		/// <summary>
		/// Has no setter outside the mapper indexer, so only the mapper fills it.
		/// </summary>
		int? _binQuantity;

		/// <summary>
		/// Compares the stored code with the enum value, treating null as 0. For example, with
		/// TransferType null, IsTransferType(TransferNotAllocated) returns true and
		/// IsTransferType(Manual) returns false.
		/// </summary>
		public bool IsTransferType(Transfers.TransferTypes type)
		{
			return (int)type == TransferType.GetValueOrDefault(0);
		}

		/// <summary>
		/// Looks up display text for the status in the status list. A null status reads index 0, so
		/// it shows the same text as status 0.
		/// </summary>
		public string TransferStatusDescription
		{
			get
			{
				return TransferStatusList.GetList()
				[(int)_transferStatus.GetValueOrDefault()].Value;
			}
		}

		/// <summary>
		/// Resolves ItemNumber to its inventory record through the registered dependency lookup.
		/// The backing field is passed by reference so the helper can store the result there.
		/// </summary>
		[Browsable(false)]
		public INVENTRY InventoryItem
		{
			get
			{
				return GetDependencyProperty<INVENTRY, string>(
					INVENTRYObjectProperty, ref _item, _itemNumber);
			}
		}

		/// <summary>
		/// Source station for CribBinFrom. The recovery-management rule reads it.
		/// </summary>
		[Browsable(false)]
		public STATION FromStation
		{
			get
			{
				return GetDependencyProperty<STATION, string>(
					FromBinObjectProperty, ref _fromBinObject, _cribBinFrom);
			}
		}

		/// <summary>
		/// Destination station for CribBinTo. The recovery rule treats null as having no valid
		/// destination.
		/// </summary>
		[Browsable(false)]
		public STATION ToStation
		{
			get
			{
				return GetDependencyProperty<STATION, string>(
					ToBinObjectProperty, ref _ToBinObject, _cribBinTo);
			}
		}

		/// <summary>
		/// Tells the base class the lookups may be stale. That is true for a new object that
		/// already has an item or source bin, or whenever either of those fields is dirty.
		/// </summary>
		[Browsable(false)]
		protected override bool IsDirtyLookup
		{
			get
			{
				return (IsNew && (!string.IsNullOrEmpty(_itemNumber) || !string.IsNullOrEmpty(_cribBinFrom))) ||
					IsDirtyField("_itemNumber") || IsDirtyField("_cribBinFrom");
			}
		}

		/// <summary>
		/// Copies the four item details from an inventory object. Unlike LoadItemData, it leaves
		/// _trackLotNumber unchanged.
		/// </summary>
		internal void SetInventoryFields(INVENTRY i)
		{
			_description1 = i.Description1;
			_description2 = i.Description2;
			_serialized = i.Serialized;
			_itemType = i.ItemType;
		}

		/// <summary>
		/// Same as the overload above, but takes the values directly so the caller doesn't need an
		/// INVENTRY object.
		/// </summary>
		internal void SetInventoryFields(string description1, string description2,
			int? serialized, short? itemType)
		{
			_description1 = description1;
			_description2 = description2;
			_serialized = serialized;
			_itemType = itemType;
		}

		/// <summary>
		/// Purchase detail found through PODetailID.
		/// </summary>
		[Browsable(false)]
		public PODETAIL PODetailObject
		{
			get
			{
				return GetDependencyProperty<PODETAIL, int?>(
					PODETAILObjectProperty, ref _podetailObject, PODetailID);
			}
		}

		/// <summary>
		/// Kept as a thin wrapper over PODetailObject. ReceivedDate and ToInspectionDate still call
		/// it.
		/// </summary>
		[Obsolete("Please use PODetailObject property")]
		public PODETAIL GetPODetail()
		{
			return PODetailObject;
		}

		#region Profile Configuration Settings

		/// <summary>
		/// Received date from the linked purchase detail, or null when there is no link.
		/// </summary>
		[Browsable(false)]
		public DateTime? ReceivedDate
		{
			get
			{
				PODETAIL purchase = GetPODetail();
				return purchase != null ? purchase.Received : (DateTime?)null;
			}
		}

		/// <summary>
		/// Inspection date from the linked purchase detail, or null when there is no link.
		/// </summary>
		[Browsable(false)]
		public DateTime? ToInspectionDate
		{
			get
			{
				PODETAIL purchase = GetPODetail();
				return purchase != null ? purchase.ToInspectionDate : (DateTime?)null;
			}
		}

		#endregion

		/// <summary>
		/// Sets defaults for a new transfer: type not allocated, status 0, ordered now by the
		/// current user, quantity 0, and both site numbers set to the current site. The defaults
		/// are assigned before the base call.
		/// </summary>
		protected override void DataPortal_Create()
		{
			this.TransferType = (int)TransferTypes.TransferNotAllocated;
			this.TransferStatus = (byte)0;
      this.DateOrdered = DateTimeHelper.CurrentTime;
		  // Derived from the value DateOrdered holds after milliseconds are stripped. For example,
		  // 14:05 gives "02:05PM".
		  this.TimeOrdered = this.DateOrdered.Value.ToString("hh:mmtt");
			this.OrderingEmployee = EMPLOYEE.GetCurrentUserId();
		  // The chained assignment sets FromSiteNo first and then gives ToSiteNo the same value,
		  // so a new transfer starts as a same-site transfer.
		  this.ToSiteNo = this.FromSiteNo = (short)SiteProfile.GetCurrentSiteNo();
			this.Quantity = 0;
			this.OnOrderSet = false;

			base.DataPortal_Create();
		}

		/// <summary>
		/// Runs the base save step first and then adjusts DateInitiated from the status.
		/// </summary>
		protected override void OnSave(TransactionContext transaction)
		{
			base.OnSave(transaction);

			// Status 1 stamps the time, but only when no date exists yet and the status changed in
			// this edit, so an earlier initiation date is kept.
			if(_transferStatus.GetValueOrDefault() == 1 && _transferStatus.HasValue)
			{
				if(!DateInitiated.HasValue && IsDirtyField("_transferStatus"))
					DateInitiated = DateTimeHelper.Now;
			}
			else if((DateInitiated.HasValue &&
				_transferStatus.GetValueOrDefault() == 0 &&
				_transferStatus.HasValue))
			{
				DateInitiated = null as DateTime?;
			}
		}

		/// <summary>
		/// Refreshes the item details from the inventory item. This also sets the lot-tracking
		/// flag, which SetInventoryFields does not. If the item doesn't resolve, the fields stay as
		/// they are.
		/// </summary>
		public void LoadItemData()
		{
			if (InventoryItem != null)
			{
				_serialized = InventoryItem.Serialized;
				_description1 = InventoryItem.Description1;
				_description2 = InventoryItem.Description2;
				_itemType = InventoryItem.ItemType;
				_trackLotNumber = InventoryItem.TrackLotNumber;
			}
		}

		/// <summary>
		/// Returns a default comment for assembly-type transfers. AssemblyQtyIn and AssemblyQtyOut
		/// share values with Assembly and Disassembly, so they get the same texts. Every other
		/// code, including a null type read as 0, returns an empty string.
		/// </summary>
		public string GetDefaultComment()
		{
			string retVal = string.Empty;
			switch((TransferTypes) TransferType.GetValueOrDefault())
			{
				case TransferTypes.Assembly:
					retVal = "Assembly (Rebuild)";
					break;
				case TransferTypes.Disassembly:
					retVal = "Assembly (Transfer) Remove Quantity from Kit";
					break;
				case TransferTypes.AssemblyRework:
					retVal = "Assembly (Rework)";
					break;
				case TransferTypes.AssemblyScrap:
					retVal = "Assembly (Scrap)";
					break;
				default:
					break;
			}
			return retVal;
		}

		/// <summary>
		/// Passing true becomes crib 0, which the filter treats as all cribs. Passing false uses
		/// the current crib.
		/// </summary>
		public static int CountPendingTransfers(bool allCribs)
		{
			return CountPendingTransfers(allCribs ? 0 : Crib.CurrentCribNo);
		}

		/// <summary>
		/// Counts the rows that match PendingFilter for the given crib number, where 0 means no
		/// crib restriction.
		/// </summary>
		public static int CountPendingTransfers(int allCribs)
		{
				return Count(PendingFilter(allCribs));
		}

		/// <summary>
		/// Uses the same choice between all cribs and the current crib as CountPendingTransfers.
		/// </summary>
		public static SQLFilterBuilder PendingFilter(bool allCribs)
		{
			return PendingFilter(allCribs ? 0 : Crib.CurrentCribNo);
		}

		/// <summary>
		/// Builds the crib filter. For 0 it returns an empty builder. Otherwise it returns the area
		/// crib list for CRIBFROM and the one for CRIBTO joined by OR, so a transfer matches when
		/// either end lies in the crib's area.
		/// </summary>
		public static SQLFilterBuilder PendingFilter(int nCrib)
		{
			SQLFilterBuilder strFilter = new SQLFilterBuilder();

			if (nCrib != 0)
			{
				SQLFilterBuilder cribFromList = Crib.GetAreaCribListFilter(nCrib, "CRIBFROM");
				SQLFilterBuilder cribToList = Crib.GetAreaCribListFilter(nCrib, "CRIBTO");
				strFilter.Append('(');
				strFilter.Append(cribFromList);
				strFilter.Append(") OR (");
				strFilter.Append(cribToList);
				strFilter.Append(')');
				strFilter = string.Format("({0}) OR ({1})", cribFromList, cribToList);
			}
			return strFilter;
		}

		/// <summary>
		/// True means all cribs (0). False uses the current crib.
		/// </summary>
		public static int CountOverdueTransfers(bool allCribs)
		{
			return CountOverdueTransfers(allCribs ? 0 : Crib.CurrentCribNo);
		}

		/// <summary>
		/// Uses the current date as the cutoff.
		/// </summary>
		public static int CountOverdueTransfers(int nCrib)
		{
			return CountOverdueTransfers(DateTimeHelper.CurrentDate, nCrib);
		}

		/// <summary>
		/// Adds the condition DATEORDERED before refDate to the pending filter as a parameter and
		/// counts the matches. With today's date as refDate, only transfers ordered before today
		/// are counted.
		/// </summary>
		public static int CountOverdueTransfers(DateTime refDate, int nCrib)
		{
			int retVal = 0;
			SQLFilterBuilder pendingFilter = PendingFilter(nCrib);

			pendingFilter.AppendWhereSQL("AND", "DATEORDERED < {0}", refDate);

			retVal = Count(pendingFilter.GetFilterString(), pendingFilter.Parameters);

			return retVal;
		}

    /// <summary>
    /// Counts the transfers aimed at a bin and returns their total quantity through the out
    /// parameter. A null bin is treated as an empty string, and single quotes are doubled before
    /// the bin is put into the query text.
    /// </summary>
    public static int CountTransfersToCribBin(string CribBin, out int nTotalQuantity)
    {
        int nCount = 0;
        nTotalQuantity = 0;
        DataTable dt = WORMapperSql.Execute(string.Format("SELECT COUNT(*), SUM(QUANTITY) FROM TRANSFERS WHERE CRIBBINTO = '{0}'",
          (CribBin ?? string.Empty).Replace("'", "''")));
        // With no matching rows, COUNT is 0 and SUM is DBNull, so the total is reported as 0. For
        // example, three rows with quantities 2, 5 and 1 give 3 and a total of 8.
        if (dt.Rows.Count > 0 && !DBNull.Value.Equals(dt.Rows[0][0]))
        {
            nCount = Convert.ToInt32(dt.Rows[0][0]);
            nTotalQuantity = dt.Rows[0][1] == DBNull.Value ? 0 :
                Convert.ToInt32(dt.Rows[0][1]);
        }
        return nCount;
    }

		#region IBatchId Members

		/// <summary>
		/// Gives the batch interface read and write access to TransferBatchId, including its
		/// internal setter.
		/// </summary>
		public int? BatchId
		{
			get { return this.TransferBatchId; }
			set { this.TransferBatchId = value; }
		}
		#endregion IBatchId Members
	
		/// <summary>
		/// Registers the rules on top of the base rules. The two sync rules fill in the crib
		/// numbers whenever the bin strings are checked.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			ValidationRules.AddRule<Transfers>(SyncCribBinFromWithCribFrom, "CribBinFrom");
			ValidationRules.AddRule<Transfers>(SyncCribBinToWithCribTo, "CribBinTo");
			ValidationRules.AddRule<Transfers>(CheckRecoveryManagementRestrictions, "CribBinFrom");
			// With the last argument true, the dependency between the two bins runs both ways, so
			// changing either bin rechecks the other one and the recovery rule on CribBinFrom sees
			// the new destination.
			ValidationRules.AddDependentProperty("CribBinFrom", "CribBinTo", true);
			// Changing Quantity rechecks CribBinFrom, so the owned-quantity limit in the recovery
			// rule is checked again.
			ValidationRules.AddDependentProperty("Quantity", "CribBinFrom");
		}

		#region Check Foreign Key

		/// <summary>
		/// Skips the foreign-key check on CribBinFrom for a saved record whose source bin is
		/// unchanged and is a tracking bin. Any other case goes to the base check.
		/// </summary>
		protected override bool OnCheckForeignKey(Csla.WORMapper.Util.ReferentialIntegrityRule rule, object key)
		{
			if (rule.ForeignColumnName.Equals("CribBinFrom") && 
					!IsNew && !IsDirtyField("_cribBinFrom") && STATION.IsTrackingBin(key.ToString()))
				return true;

			return base.OnCheckForeignKey(rule, key);
		}

		#endregion

		#region Standard Rule Sets

    /// <summary>
    /// Never fails. It only sets CribTo to the crib of a non-empty CribBinTo and leaves CribTo
    /// alone when the bin is empty.
    /// </summary>
    protected static bool SyncCribBinToWithCribTo(Transfers target, RuleArgs e)
    {
        bool retVal = true;

        if (!string.IsNullOrEmpty(target.CribBinTo))
        {
            target.CribTo = (short)STATION.CribOf(target.CribBinTo);
        }
        return retVal;
    }

    /// <summary>
    /// Never fails. It only sets CribFrom to the crib of a non-empty CribBinFrom.
    /// </summary>
    protected static bool SyncCribBinFromWithCribFrom(Transfers target, RuleArgs e)
    {
        bool retVal = true;

        if (!string.IsNullOrEmpty(target.CribBinFrom))
        {
            target.CribFrom = (short)STATION.CribOf(target.CribBinFrom);
        }
        return retVal;
    }

    /// <summary>
    /// Applies only when the global EnableRecoveryBilling option is on and the source bin resolves
    /// to a recovery-managed station. Any other case passes. The first failing check sets the
    /// description and stops the rule.
    /// </summary>
    internal static bool CheckRecoveryManagementRestrictions(Transfers target, RuleArgs e)
    {
        bool retVal = true;

        //check to see if recovery billing enabled
        if (GlobalSettingsCache.Get("Options", "EnableRecoveryBilling", false))
        {
            //check to see if the source bin is valid
            if (!string.IsNullOrEmpty(target.CribBinFrom) && target.FromStation != null && 
                target.FromStation.IsRecoveryManaged)
            {
                // A recovery-managed source requires a destination station that resolves.
                if (target.ToStation == null)
                {
                    e.Description =
                        string.Format("Valid destination bin required when transferring " +
                                      "from recovery managed bin {0}", target.CribBinFrom);
                    retVal = false;
                }
                else if (target.FromStation.OwnedQuantity.GetValueOrDefault() > 0)
                {
                    if (target.ToStation.IsConsignment || target.ToStation.IsRecoveryManaged)
                    {
                        e.Description =
                            string.Format("Cannot transfer non-consigned inventory to from " +
                                          "'{0}' to '{1}'",
                                target.CribBinFrom, target.CribBinTo);
                        retVal = false;
                    }
                    else if (target.Quantity.GetValueOrDefault() > target.FromStation.OwnedQuantity.GetValueOrDefault())
                    {
                        e.Description =
                            string.Format(
                                "Quantity must not exceed available non-consigned quantity {0}",
                                target.FromStation.OwnedQuantity);
                        retVal = false;
                    }
                }
                else if (!target.ToStation.IsConsignment ||
                         (target.ToStation.IsRecoveryManaged &&
                          target.ToStation.OwnedQuantity.GetValueOrDefault() > 0))
                {
                    e.Description =
                        string.Format("Cannot transfer consigned inventory to from '{0}' to '{1}'",
                            target.CribBinFrom, target.CribBinTo);
                    retVal = false;
                }
            }
        }

        return retVal;
    }
		#endregion
		#region Public Properties
		/// <summary>
		/// Primary key. The mapper marks it as an identity column and only internal code can set
		/// it.
		/// </summary>
		[DataObjectField(true, true)]
		[ReadOnly(true)]
		[DataMember()]
		[DisplayColumn("ID", 25)]
		public int Counter
		{
			get
			{
				return _counter;
			}
			internal set
			{
				if(_counter != value)
				{
          OnPropertyChanging("Counter", _counter, "_counter");
					_counter = value;
					OnPropertyChanged("Counter");
				}
			}
		}

		/// <summary>
		/// Only internal code can set it. DataPortal_Create sets it to the current time.
		/// </summary>
		[ReadOnly(true)]
		[DataMember()]
		[DisplayColumn("Date Ordered", 12)]
		public DateTime? DateOrdered
		{
			get
			{
				return _dateOrdered;
			}
			internal set
			{
				// The comparison uses the incoming value before milliseconds are stripped, so a
				// value that differs only in milliseconds still counts as a change.
				if(_dateOrdered!=value)
				{
          OnPropertyChanging("DateOrdered", _dateOrdered, "_dateOrdered");
					_dateOrdered = value;
					// Strips milliseconds after assigning, so the stored value is what TimeOrdered
					// and later comparisons read.
					Utilities.StripMilliseconds(ref _dateOrdered);
					OnPropertyChanged("DateOrdered");
				}
			}
		}

		[ReadOnly(true)]
		[DataMember()]
		public string TimeOrdered
		{
			get
			{
				return _timeOrdered;
			}
			internal set
			{
				if(_timeOrdered!=value)
				{
          OnPropertyChanging("TimeOrdered", _timeOrdered, "_timeOrdered");
					_timeOrdered = value;
					OnPropertyChanged("TimeOrdered");
				}
			}
		}

		/// <summary>
		/// Changing it marks _itemNumber dirty, and IsDirtyLookup reports that so the lookups are
		/// refreshed.
		/// </summary>
		[DataMember()]
		[DisplayColumn("Item", 6)]
		public string ItemNumber
		{
			get
			{
				return _itemNumber;
			}
			set
			{
				if(_itemNumber!=value)
				{
          OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
					_itemNumber = value;
					OnPropertyChanged("ItemNumber");
				}
			}
		}

		/// <summary>
		/// The recovery rule compares it with the source's owned quantity and treats null as 0.
		/// </summary>
		[DataMember()]
		[DisplayColumn("Qty", 2)]
		public int? Quantity
		{
			get
			{
				return _quantity;
			}
			set
			{
				if(_quantity != value)
				{
          OnPropertyChanging("Quantity", _quantity, "_quantity");
					_quantity = value;
					OnPropertyChanged("Quantity");
				}
			}
		}

		/// <summary>
		/// Its validation fills CribFrom and runs the recovery-management rule.
		/// </summary>
		[DataMember()]
		[DisplayColumn("Bin From", 0)]
		public string CribBinFrom
		{
			get
			{
				return _cribBinFrom;
			}
			set
			{
				if(_cribBinFrom!=value)
				{
          OnPropertyChanging("CribBinFrom", _cribBinFrom, "_cribBinFrom");
					_cribBinFrom = value;
					OnPropertyChanged("CribBinFrom");
				}
			}
		}

		/// <summary>
		/// Its validation fills CribTo. Because of the two-way dependency, it also triggers the
		/// CribBinFrom rules.
		/// </summary>
		[DataMember()]
		[DisplayColumn("Bin To", 3)]
		public string CribBinTo
		{
			get
			{
				return _cribBinTo;
			}
			set
			{
				if(_cribBinTo!=value)
				{
          OnPropertyChanging("CribBinTo", _cribBinTo, "_cribBinTo");
					_cribBinTo = value;
					OnPropertyChanged("CribBinTo");
				}
			}
		}

		[DataMember()]
		[DisplayColumn("Comment", 9)]
		public string Why
		{
			get
			{
				return _why;
			}
			set
			{
				if(_why!=value)
				{
          OnPropertyChanging("Why", _why, "_why");
					_why = value;
					OnPropertyChanged("Why");
				}
			}
		}

		/// <summary>
		/// Raw code for a TransferTypes value. IsTransferType and GetDefaultComment read it.
		/// </summary>
		[DataMember()]
		public int? TransferType
		{
			get
			{
				return _transferType;
			}
			set
			{
				if (_transferType != value)
				{
          OnPropertyChanging("TransferType", _transferType, "_transferType");
					_transferType = value;
					OnPropertyChanged("TransferType");
				}
			}
		}

		/// <summary>
		/// Only internal code can set it. DataPortal_Create starts it as false.
		/// </summary>
		[ReadOnly(true)]
		[DataMember()]
		public bool OnOrderSet
		{
			get
			{
				return _onOrderSet;
			}
			internal set
			{
				if(_onOrderSet!=value)
				{
          OnPropertyChanging("OnOrderSet", _onOrderSet, "_onOrderSet");
					_onOrderSet = value;
					OnPropertyChanged("OnOrderSet");
				}
			}
		}

		/// <summary>
		/// Set to the current user's id when the transfer is created.
		/// </summary>
		[ReadOnly(true)]
		[DataMember()]
		[DisplayColumn("Employee", 11)]
		public string OrderingEmployee
		{
			get
			{
				return _orderingEmployee;
			}
			internal set
			{
				if(_orderingEmployee!=value)
				{
          OnPropertyChanging("OrderingEmployee", _orderingEmployee, "_orderingEmployee");
					_orderingEmployee = value;
					OnPropertyChanged("OrderingEmployee");
				}
			}
		}

		[DataMember()]
		[DisplayColumn("Kit SerialID", 10)]
		public string KitSerialId
		{
			get
			{
				return _kitSerialId;
			}
			set
			{
				if(_kitSerialId!=value)
				{
          OnPropertyChanging("KitSerialId", _kitSerialId, "_kitSerialId");
					_kitSerialId = value;
					OnPropertyChanged("KitSerialId");
				}
			}
		}

		[DataMember()]
		[DisplayColumn("Serial Id", 14)]
		public string SerialId
		{
			get
			{
				return _serialId;
			}
			set
			{
				if(_serialId!=value)
				{
          OnPropertyChanging("SerialId", _serialId, "_serialId");
					_serialId = value;
					OnPropertyChanged("SerialId");
				}
			}
		}

		/// <summary>
		/// The value behind BatchId.
		/// </summary>
		[ReadOnly(true)]
		[DataMember()]
		[DisplayColumn("Group#", 15)]
		public int? TransferBatchId
		{
			get
			{
				return _transferBatchId;
			}
			internal set
			{
				if(_transferBatchId != value)
				{
          OnPropertyChanging("TransferBatchId", _transferBatchId, "_transferBatchId");
					_transferBatchId = value;
					OnPropertyChanged("TransferBatchId");
				}
			}
		}


		/// <summary>
		/// Only internal code can set it. The change recorded here is what OnSave checks before
		/// stamping DateInitiated.
		/// </summary>
		[ReadOnly(true)]
		[DataMember()]
		[DisplayColumn("Status", 1)]
		public byte? TransferStatus
		{
			get
			{
				return _transferStatus;
			}
			internal set
			{
				if(_transferStatus!=value)
				{
          OnPropertyChanging("TransferStatus", _transferStatus, "_transferStatus");
					_transferStatus = value;
					OnPropertyChanged("TransferStatus");
				}
			}
		}

		[DataMember()]
		public int? LotNo
		{
			get
			{
				return _lotNo;
			}
			set
			{
				if(_lotNo!=value)
				{
          OnPropertyChanging("LotNo", _lotNo, "_lotNo");
					_lotNo = value;
					OnPropertyChanged("LotNo");
				}
			}
		}

		/// <summary>
		/// Site-to-site transfer number. Only internal code can set it.
		/// </summary>
		[ReadOnly(true)]
		[DataMember()]
		[DisplayColumn("Site Tfr No.", 26)]
		public int? SiteTransferNo
		{
			get
			{
				return _siteTransferNo;
			}
			internal set
			{
				if(_siteTransferNo!=value)
				{
          OnPropertyChanging("SiteTransferNo", _siteTransferNo, "_siteTransferNo");
					_siteTransferNo = value;
					OnPropertyChanged("SiteTransferNo");
				}
			}
		}

		[DataMember()]
		public int? CINo
		{
			get
			{
				return _cINo;
			}
			set
			{
				if(_cINo!=value)
				{
          OnPropertyChanging("CINo", _cINo, "_cINo");
					_cINo = value;
					OnPropertyChanged("CINo");
				}
			}
		}

		/// <summary>
		/// Defaults to the current site on creation.
		/// </summary>
		[DataMember()]
		[DisplayColumn("From Site", 23)]
		public short? FromSiteNo
		{
			get
			{
				return _fromSiteNo;
			}
			set
			{
				if(_fromSiteNo!=value)
				{
          OnPropertyChanging("FromSiteNo", _fromSiteNo, "_fromSiteNo");
					_fromSiteNo = value;
					OnPropertyChanged("FromSiteNo");
				}
			}
		}

		/// <summary>
		/// Defaults to the current site on creation, the same value as FromSiteNo.
		/// </summary>
		[DataMember()]
		[DisplayColumn("To Site", 24)]
		public short? ToSiteNo
		{
			get
			{
				return _toSiteNo;
			}
			set
			{
				if(_toSiteNo!=value)
				{
          OnPropertyChanging("ToSiteNo", _toSiteNo, "_toSiteNo");
					_toSiteNo = value;
					OnPropertyChanged("ToSiteNo");
				}
			}
		}

		/// <summary>
		/// Set only internally. The mapper may load it from the database.
		/// </summary>
		[DataMember()]
		[ReadOnly(true)]
		public short? TrackingCrib
		{
			get
			{
				return _trackingCrib;
			}
			internal set
			{
				if(_trackingCrib!=value)
				{
          OnPropertyChanging("TrackingCrib", _trackingCrib, "_trackingCrib");
					_trackingCrib = value;
					OnPropertyChanged("TrackingCrib");
				}
			}
		}

		[DataMember()]
		[ReadOnly(true)]
		[DisplayColumn("Track", 17)]
		public string TrackingCribBin
		{
			get
			{
				return _trackingCribBin;
			}
			internal set
			{
				if(_trackingCribBin!=value)
				{
          OnPropertyChanging("TrackingCribBin", _trackingCribBin, "_trackingCribBin");
					_trackingCribBin = value;
					OnPropertyChanged("TrackingCribBin");
				}
			}
		}

		/// <summary>
		/// Public setter, but the CribBinFrom sync rule overwrites it whenever the bin is
		/// non-empty.
		/// </summary>
		[DataMember()]
		[DisplayColumn("Crib From", 22)]
		public short? CribFrom
		{
			get
			{
				return _cribFrom;
			}
			set
			{
				if(_cribFrom!=value)
				{
          OnPropertyChanging("CribFrom", _cribFrom, "_cribFrom");
					_cribFrom = value;
					OnPropertyChanged("CribFrom");
				}
			}
		}

		/// <summary>
		/// Public setter, but the CribBinTo sync rule overwrites it whenever the bin is non-empty.
		/// </summary>
		[DataMember()]
		[DisplayColumn("Crib To", 21)]
		public short? CribTo
		{
			get
			{
				return _cribTo;
			}
			set
			{
				if(_cribTo!=value)
				{
          OnPropertyChanging("CribTo", _cribTo, "_cribTo");
					_cribTo = value;
					OnPropertyChanged("CribTo");
				}
			}
		}

		/// <summary>
		/// Key for the PODetailObject lookup. A null value means no linked purchase detail.
		/// </summary>
		[DataMember()]
		[ReadOnly(true)]
		public int? PODetailID
		{
			get
			{
				return _pODetailID;
			}
			internal set
			{
				if(_pODetailID!=value)
				{
          OnPropertyChanging("PODetailID", _pODetailID, "_pODetailID");
					_pODetailID = value;
					OnPropertyChanged("PODetailID");
				}
			}
		}

		/// <summary>
		/// Milliseconds are stripped after assignment, as with DateOrdered.
		/// </summary>
		[ReadOnly(true)]
		[DataMember()]
		public DateTime? SiteTransferSyncTime
		{
			get
			{
				return _siteTransferSyncTime;
			}
			internal set
			{
				if(_siteTransferSyncTime!=value)
				{
          OnPropertyChanging("SiteTransferSyncTime", _siteTransferSyncTime, "_siteTransferSyncTime");
					_siteTransferSyncTime = value;
					Utilities.StripMilliseconds(ref _siteTransferSyncTime);
					OnPropertyChanged("SiteTransferSyncTime");
				}
			}
		}

		/// <summary>
		/// Milliseconds are stripped after assignment.
		/// </summary>
		[DataMember()]
		[ReadOnly(true)]
		public DateTime? LastModifiedTime
		{
			get
			{
				return _lastModifiedTime;
			}
			internal set
			{
				if(_lastModifiedTime!=value)
				{
          OnPropertyChanging("LastModifiedTime", _lastModifiedTime, "_lastModifiedTime");
					_lastModifiedTime = value;
					Utilities.StripMilliseconds(ref _lastModifiedTime);
					OnPropertyChanged("LastModifiedTime");
				}
			}
		}

		[ReadOnly(true)]
		[DataMember()]
		public int? SyncGeneration
		{
			get
			{
				return _syncGeneration;
			}
			internal set
			{
				if(_syncGeneration!=value)
				{
          OnPropertyChanging("SyncGeneration", _syncGeneration, "_syncGeneration");
					_syncGeneration = value;
					OnPropertyChanged("SyncGeneration");
				}
			}
		}

		[ReadOnly(true)]
		[DataMember()]
		[DisplayColumn("Site Group#", 27)]
		public int? SiteTransferBatchID
		{
			get
			{
				return _siteTransferBatchID;
			}
			internal set
			{
				if(_siteTransferBatchID!=value)
				{
          OnPropertyChanging("SiteTransferBatchID", _siteTransferBatchID, "_siteTransferBatchID");
					_siteTransferBatchID = value;
					OnPropertyChanged("SiteTransferBatchID");
				}
			}
		}

		[ReadOnly(true)]
		[DataMember()]
		[DisplayColumn("Save Force Order", 20)]
		public int? SaveForceOrder
		{
			get
			{
				return _saveForceOrder;
			}
			internal set
			{
				if(_saveForceOrder!=value)
				{
          OnPropertyChanging("SaveForceOrder", _saveForceOrder, "_saveForceOrder");
					_saveForceOrder = value;
					OnPropertyChanged("SaveForceOrder");
				}
			}
		}

		[DataMember()]
		[ReadOnly(true)]
		public int? PendingOrderID
		{
			get
			{
				return _pendingOrderID;
			}
			internal set
			{
				if(_pendingOrderID!=value)
				{
          OnPropertyChanging("PendingOrderID", _pendingOrderID, "_pendingOrderID");
					_pendingOrderID = value;
					OnPropertyChanged("PendingOrderID");
				}
			}
		}

		[DataMember()]
		[ReadOnly(true)]
		public string OriginalItemNumber
		{
			get
			{
				return _originalItemNumber;
			}
			internal set
			{
				if(_originalItemNumber!=value)
				{
          OnPropertyChanging("OriginalItemNumber", _originalItemNumber, "_originalItemNumber");
					_originalItemNumber = value;
					OnPropertyChanged("OriginalItemNumber");
				}
			}
		}

		[DataMember()]
		public decimal? UnitCost
		{
			get
			{
				return _unitCost;
			}
			set
			{
				if(_unitCost!=value)
				{
          OnPropertyChanging("UnitCost", _unitCost, "_unitCost");
					_unitCost = value;
					OnPropertyChanged("UnitCost");
				}
			}
		}

		[DataMember()]
		public byte? UsageType
		{
			get
			{
				return _usageType;
			}
			set
			{
				if(_usageType!=value)
				{
          OnPropertyChanging("UsageType", _usageType, "_usageType");
					_usageType = value;
					OnPropertyChanged("UsageType");
				}
			}
		}

		[DataMember()]
		public string UsageCribBin
		{
			get
			{
				return _usageCribBin;
			}
			set
			{
				if(_usageCribBin!=value)
				{
          OnPropertyChanging("UsageCribBin", _usageCribBin, "_usageCribBin");
					_usageCribBin = value;
					OnPropertyChanged("UsageCribBin");
				}
			}
		}

		[DataMember()]
		public string UsageItemNumber
		{
			get
			{
				return _usageItemNumber;
			}
			set
			{
				if(_usageItemNumber!=value)
				{
          OnPropertyChanging("UsageItemNumber", _usageItemNumber, "_usageItemNumber");
					_usageItemNumber = value;
					OnPropertyChanged("UsageItemNumber");
				}
			}
		}

		/// <summary>
		/// Not marked DataMember, unlike most columns. OnSave sets and clears it from the transfer
		/// status.
		/// </summary>
		[DisplayColumn("Date Initiated", 13)]
		public DateTime? DateInitiated
		{
			get
			{
				return _dateInitiated;
			}
			set
			{
				if(_dateInitiated!=value)
				{
          OnPropertyChanging("DateInitiated", _dateInitiated, "_dateInitiated");
					_dateInitiated = value;
					// Milliseconds are stripped, so OnSave's use of DateTimeHelper.Now is stored
					// to whole seconds.
					Utilities.StripMilliseconds(ref _dateInitiated);
					OnPropertyChanged("DateInitiated");
				}
			}
		}

		/// <summary>
		/// Read-only. Filled by SetInventoryFields, LoadItemData or the mapper.
		/// </summary>
		[DisplayColumn("Description", 7)]
    public string Description1 { get { return _description1; } }

		public string Description2 { get { return _description2; } }

		[DisplayColumn("Serialized", -1)]
    public int? Serialized { get { return _serialized; } }

    [DisplayColumn("Item Type", 8)]
    public short? ItemType { get { return _itemType; } }

		/// <summary>
		/// Read-only. Only LoadItemData or the mapper set it.
		/// </summary>
		public bool TrackLotNumber { get { return _trackLotNumber; } }

		/// <summary>
		/// Read-only. Only the mapper indexer fills it.
		/// </summary>
		[DisplayColumn("Qty Available", 4)]
    public int? BinQuantity { get { return _binQuantity; } }
		#endregion Public Properties

		#region Construction
		/// <summary>
		/// Protected so callers must use the factory methods. The mapper can still create
		/// instances.
		/// </summary>
		protected Transfers()
		{ /* Require use of factory methods to create instance of this class. */
		}
		/// <summary>
		/// Passes the tracking choice to the base class.
		/// </summary>
		public Transfers(bool startTracking) : base(startTracking) {}
		#endregion

		/// <summary>
		/// Returns the boxed counter as the key value.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return (int)_counter;
		}

		/// <summary>
		/// The name given here must match the indexer's "_counter" case so the mapper can read and
		/// write the key.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_counter";
		}

		#region IObjectHelper Members

		/// <summary>
		/// Name-based field access used by the mapper. The names are the private field names, not
		/// the property names.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch( memberName )
				{
					case "_counter":
						return _counter;
					case "_dateOrdered":
						return _dateOrdered;
					case "_timeOrdered":
						return _timeOrdered;
					case "_itemNumber":
						return _itemNumber;
					case "_quantity":
						return _quantity;
					case "_cribBinFrom":
						return _cribBinFrom;
					case "_cribBinTo":
						return _cribBinTo;
					case "_why":
						return _why;
					case "_transferType":
						return _transferType;
					case "_onOrderSet":
						return _onOrderSet;
					case "_orderingEmployee":
						return _orderingEmployee;
					case "_kitSerialId":
						return _kitSerialId;
					case "_serialId":
						return _serialId;
					case "_transferBatchId":
						return _transferBatchId;
					case "_transferStatus":
						return _transferStatus;
					case "_lotNo":
						return _lotNo;
					case "_siteTransferNo":
						return _siteTransferNo;
					case "_cINo":
						return _cINo;
					case "_fromSiteNo":
						return _fromSiteNo;
					case "_toSiteNo":
						return _toSiteNo;
					case "_trackingCrib":
						return _trackingCrib;
					case "_trackingCribBin":
						return _trackingCribBin;
					case "_cribFrom":
						return _cribFrom;
					case "_cribTo":
						return _cribTo;
					case "_pODetailID":
						return _pODetailID;
					case "_siteTransferSyncTime":
						return _siteTransferSyncTime;
					case "_lastModifiedTime":
						return _lastModifiedTime;
					case "_syncGeneration":
						return _syncGeneration;
					case "_siteTransferBatchID":
						return _siteTransferBatchID;
					case "_saveForceOrder":
						return _saveForceOrder;
					case "_pendingOrderID":
						return _pendingOrderID;
					case "_originalItemNumber":
						return _originalItemNumber;
					case "_unitCost":
						return _unitCost;
					case "_usageType":
						return _usageType;
					case "_usageCribBin":
						return _usageCribBin;
					case "_usageItemNumber":
						return _usageItemNumber;
					case "_dateInitiated":
						return _dateInitiated;
					case "_description1":
						return _description1;
					case "_description2":
						return _description2;
					case "_serialized":
						return _serialized;
					case "_itemType":
						return _itemType;
					case "_trackLotNumber":
						return _trackLotNumber;
					case "_binQuantity":
						return _binQuantity;
					// An unknown name throws, so a new column fails to map until a case is added
					// here.
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			// Writes fields directly, without change notifications or millisecond stripping.
			set
			{
				// While loading, a null is ignored and the field keeps its default. Outside
				// loading, a null for _counter, _onOrderSet or _trackLotNumber fails the unboxing
				// cast. The boxed value must also be of the exact type, so a boxed int given for a
				// short field throws.
				if(value == null && IsLoading) return;
				switch( memberName )
				{						
					case "_counter":
						_counter = (int)value;
						break;
					case "_dateOrdered":
						_dateOrdered = (DateTime?)value;
						break;
					case "_timeOrdered":
						_timeOrdered = (string)value;
						break;
					case "_itemNumber":
						_itemNumber = (string)value;
						break;
					case "_quantity":
						_quantity = (int?)value;
						break;
					case "_cribBinFrom":
						_cribBinFrom = (string)value;
						break;
					case "_cribBinTo":
						_cribBinTo = (string)value;
						break;
					case "_why":
						_why = (string)value;
						break;
					case "_transferType":
						_transferType = (int?)value;
						break;
					case "_onOrderSet":
						_onOrderSet = (bool)value;
						break;
					case "_orderingEmployee":
						_orderingEmployee = (string)value;
						break;
					case "_kitSerialId":
						_kitSerialId = (string)value;
						break;
					case "_serialId":
						_serialId = (string)value;
						break;
					case "_transferBatchId":
						_transferBatchId = (int?)value;
						break;
					case "_transferStatus":
						_transferStatus = (byte?)value;
						break;
					case "_lotNo":
						_lotNo = (int?)value;
						break;
					case "_siteTransferNo":
						_siteTransferNo = (int?)value;
						break;
					case "_cINo":
						_cINo = (int?)value;
						break;
					case "_fromSiteNo":
						_fromSiteNo = (short?)value;
						break;
					case "_toSiteNo":
						_toSiteNo = (short?)value;
						break;
					case "_trackingCrib":
						_trackingCrib = (short?)value;
						break;
					case "_trackingCribBin":
						_trackingCribBin = (string)value;
						break;
					case "_cribFrom":
						_cribFrom = (short?)value;
						break;
					case "_cribTo":
						_cribTo = (short?)value;
						break;
					case "_pODetailID":
						_pODetailID = (int?)value;
						break;
					case "_siteTransferSyncTime":
						_siteTransferSyncTime = (DateTime?)value;
						break;
					case "_lastModifiedTime":
						_lastModifiedTime = (DateTime?)value;
						break;
					case "_syncGeneration":
						_syncGeneration = (int?)value;
						break;
					case "_siteTransferBatchID":
						_siteTransferBatchID = (int?)value;
						break;
					case "_saveForceOrder":
						_saveForceOrder = (int?)value;
						break;
					case "_pendingOrderID":
						_pendingOrderID = (int?)value;
						break;
					case "_originalItemNumber":
						_originalItemNumber = (string)value;
						break;
					case "_unitCost":
						_unitCost = (decimal?)value;
						break;
					case "_usageType":
						_usageType = (byte?)value;
						break;
					case "_usageCribBin":
						_usageCribBin = (string)value;
						break;
					case "_usageItemNumber":
						_usageItemNumber = (string)value;
						break;
					case "_dateInitiated":
						_dateInitiated = (DateTime?)value;
						break;
					case "_description1":
						_description1 = (string)value;
						break;
					case "_description2":
						_description2 = (string)value;
						break;
					case "_serialized":
						_serialized = (int?)value;
						break;
					case "_itemType":
						_itemType = (short?)value;
						break;
					case "_trackLotNumber":
						_trackLotNumber = (bool)value;
						break;
					case "_binQuantity":
						_binQuantity = (int?)value;
						break;
					// An unknown name throws, just as in the getter.
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<Transfers> Members

		/// <summary>
		/// Orders transfers by Counter only. For example, 7 compared with 12 gives -1, and equal
		/// counters give 0 even if the other fields differ.
		/// </summary>
		public int CompareTo(Transfers other)
		{
			int retVal;
			if ((int)_counter == other._counter)
				retVal = 0;
			else if ((int)_counter > other._counter)
				retVal = 1;
			else
				retVal = -1;
			return retVal;
		}

		#endregion
	}
}
