/*
 * Represents one serialized item record, keyed by a serial ID, that links an inventory item to a
 * crib bin, a status and optional gauge, asset and history records, and persists it through the
 * Csla/Wilson mapper. The private fields mirror the table columns: the mapper reads and writes
 * them through the IObjectHelper indexer, while public setters go through ChangeField to raise
 * change notifications. Status and bin changes normally flow through a status setter object built
 * by the static StatusSetterFactory; Update and OnSaved apply it after the row is written and then
 * refresh the object. Key generation spans GenerateKey, GetNextSerialId and OnSave, and the rules
 * registered in AddBusinessRules keep lookup fields, the gauge child and the setter in step,
 * failing if AdditionalRulesProxy is not set first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Data;
using Csla.Core;
using Csla.Security;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Debug = System.Diagnostics.Debug;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

#pragma warning disable 1591

namespace ValviVik.CribMaster.Data {
	[Serializable(),
	DataContract(),
	System.ComponentModel.DataObject(true)]
	[Csla.WORMapper.Util.PermissionAttribute(PermissionType.Delete, "Gauge:Delete Gauge")]
	[Csla.WORMapper.Util.PermissionAttribute(PermissionType.Add, "Gauge:Add Gauge")]
	[Csla.WORMapper.Util.PermissionAttribute(PermissionType.Edit,   "Gauge:Edit Gauge")]
	[Csla.WORMapper.Util.PermissionAttribute(PermissionType.View,   "Gauge:View Gauge")]
	[DisplayName("Serial ID")]
	public partial class ItemSerial : PersistBase<ItemSerial>, ISupportCustomFields, ISerialized, IStatusDate, ICribContext, IActiveRecord, ILinkToAsset, IAcceptRfidAssignment, IPrimaryDescription, Csla.WORMapper.Validation.ICheckDeleteConstraint,
	   ILinkedFiles, Csla.WORMapper.ISimpleTransaction, Csla.Core.ITrackStatus, Wilson.ORMapper.IObjectHelper, IComparable<ItemSerial>
	{
		/// <summary>
		/// Lazily created lookup caches for the station, parent serial and inventory item, marked
		/// NotUndoable so Csla undo snapshots skip them; each is keyed by the matching field
		/// (_cribBin, _parentID, _itemNumber) at the moment of lookup.
		/// </summary>
		[NotUndoable]
		private SingleObjectCache<STATION> _StationCacheObj;
		[NotUndoable]
		private SingleObjectCache<ItemSerial> _parentItemSerialCacheObj;
		[NotUndoable]
		private SingleObjectCache<INVENTRY> _inventoryCacheObj;
		/// <summary>
		/// Column-backed fields; the member names here are the strings used by the IObjectHelper
		/// indexer, IsDirtyField and GetPrimaryKeyMember, so renaming one means renaming every
		/// string that refers to it.
		/// </summary>
		private string _serialID;
		private string _itemNumber;
		private string _cribBin;
		private short? _sequence;
		private string _serialNumber;
		private int? _status;
		private string _parentID;
		private string _comments;
		private DateTime? _statusDate;
		private DateTime? _dateInService;
		private DateTime? _expirationDate;
		private DateTime? _dateLastCount;
		private int? _runUnits;
		private short? _repairCalCycle;
		private string _serialIDEmployee;
		private int? _lotNo;
		private decimal? _itemSerialCost;
		private string _statusReasonCode;
		private string _manufacturer;
		private string _mfrNumber;
		private string _altScanCode;
		private DateTime? _itemserialAdddate;
		private string _itemserialAdduid;
		private DateTime? _itemserialUpdatedate;
		private string _itemserialUpdateuid;
		private int? _homeCrib;
		private byte? _returnOption;
		private byte? _assemblyStatus;
		private short? _locked;
		private DateTime? _dateLastIssue;
		private int? _assetNo;
		/// <summary>
		/// Lookup columns copied from the inventory row by SyncInventryLookup and exposed only
		/// through read-only properties; they change only when the item number changes or the
		/// mapper loads them.
		/// </summary>
		private string _description1;
		private string _description2;
		private short? _itemType;
		private string _itemClass;
		private string _invComments;
		private short? _certifiedSystem;

		/// <summary>
		/// Protected so instances come only from the Create/DataPortal factory paths, which run
		/// DataPortal_Create to set the starting dates and status.
		/// </summary>
		protected ItemSerial() { }
		public override object GetPrimaryKeyValue()
		{
		   return _serialID;
		}
		/// <summary>
		/// Must name the same field string the IObjectHelper indexer handles for the key, otherwise
		/// the mapper cannot read or write the primary key.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_serialID";
		}
		
		
		
		
		//		
		// Create new object
		//
		protected override void DataPortal_Create()
		{
			base.DataPortal_Create();
			// StatusDate is assigned first so its setter strips milliseconds; DateInService then
			// copies the stripped value, giving both dates the same start. Status 0 is the
			// starting value, and OnNewParent and Update compare against it later.
			StatusDate = Csla.WORMapper.Util.DateTimeHelper.CurrentTime;
			DateInService = StatusDate;
			Status = 0;
		}

		protected override void DataPortal_Create(WORMapperBusinessBase<ItemSerial>.CreateCriteria criteria)
		{
			// The key is applied before the parameterless create runs, so a caller-supplied serial
			// ID survives and GenerateKey later finds _serialID already filled and leaves it
			// alone.
			if (criteria.GenerateType == KeyGenerateType.provided) {
				SerialID = criteria.KeyValue.ToString();
			}
			DataPortal_Create();
		}

		/// <summary>
		/// Creates a new serialized item object from an item object.
		/// </summary>
		/// <param name="item">Item to get properties from</param>
		/// <returns>Serialized item</returns>
		public static ItemSerial CreateFromItem(INVENTRY item)
		{
			// Created with no serial ID; GenerateKey fills one in at save time unless key
			// generation is switched off.
			ItemSerial obj = ItemSerial.Create();
			obj.InitializeFromItem(item);
			return obj;
		}
		/// <summary>
		/// Setting ItemNumber triggers OnItemNumberChanged, which may call back into this method
		/// with the same or a parent item; the nested ItemNumber assignment sees an equal value,
		/// ChangeField returns false, and the recursion stops after one level. Manufacturer and
		/// MfrNumber are then set from the passed item, so its values win.
		/// </summary>
		private void InitializeFromItem(INVENTRY item)
		{
			ItemNumber = item.ItemNumber;
			Manufacturer = item.Manufacturer;
			MfrNumber = item.MfrNumber;
		}

		/// <summary>
		/// Creates a new serialized item object from an item object.
		/// </summary>
		/// <param name="item">Item to get properties from</param>
		/// <param name="serialId">Serial ID to give the new object</param>
		/// <returns>Serialized item</returns>
		public static ItemSerial CreateFromItem(INVENTRY item, string serialId)
		{
			// The criteria carries the serial ID into DataPortal_Create(criteria), which copies it
			// to SerialID when the criteria's GenerateType is provided, before the default dates
			// and status are set.
			ItemSerial obj = DataPortal.Create<ItemSerial>(new CreateCriteria(serialId));
			obj.InitializeFromItem(item);
			return obj;
		}

		protected override bool GenerateKey()
		{
			// When the DisableKeyGen_ITEMSERIAL option is on, this returns false and the record
			// must already carry its own key. Otherwise an existing _serialID is kept, and true is
			// returned even when GetNextSerialId yields an empty string.
			if (!GlobalSettingsCache.Get("Options", "DisableKeyGen_ITEMSERIAL", false))
			{
				if (string.IsNullOrEmpty(_serialID)) {
					_serialID = GetNextSerialId(false);
					// CacheValue is only called for a non-empty generated key, so an empty result
					// leaves the field empty rather than recording a blank key.
					if (!string.IsNullOrEmpty(_serialID)) CacheValue("_serialID", _serialID);
				}
				return true;
			}
			else
				return false;
		}
		/// <summary>
		/// Produces the next serial ID. A local NextSerialID setting takes priority and is passed
		/// through CollisionIncrementKey, which may change it in place; a false result there gives
		/// an empty string. With no local value, the shared KeyGenerator supplies the key unless
		/// bLocalOnly is true, in which case the result is empty. When key generation is disabled
		/// the result is always empty.
		/// </summary>
		internal static string GetNextSerialId(bool bLocalOnly)
		{
			string value = string.Empty;
			if (!GlobalSettingsCache.Get("Options", "DisableKeyGen_ITEMSERIAL", false))
			{
				// If the NextSerialID cache field was provided, we will use it and increment the result
				value = LocalSettingsCache.Get("Options", "NextSerialID", "");
				if (string.IsNullOrEmpty(value)) {
					if (!bLocalOnly)
						value = KeyGenerator.GetNextKey<ItemSerial>();
				} else {
					bool collision = KeyGenerator.CollisionIncrementKey<ItemSerial>(ref value);
					if (!collision)
						value = string.Empty;
				}
			}
			// The local NextSerialID value is not advanced here; OnSave does that once a new
			// record is actually written, so repeated calls without a save return the same
			// candidate.
			return value;
		}

		protected void OnItemNumberChanged()
		{
			// if we already have an Item, just copy the values
			INVENTRY item = GetBaseObject() as INVENTRY;
			// The parent INVENTRY object is preferred because it is already in memory; otherwise
			// Item loads by the new _itemNumber through the inventory cache. When neither is
			// found, Manufacturer and MfrNumber keep their old values.
			if (item == null) item = Item;	// lazy load the item
			if (item != null) {
				InitializeFromItem(item);
			}
		}

		protected override void OnChildChanged(object source, PropertyChangedEventArgs propertyArgs, System.ComponentModel.ListChangedEventArgs listArgs)
		{
			base.OnChildChanged(source, propertyArgs, listArgs);
			// Property changes raised by the status setter child are treated as changes to this
			// object: checking "StatusSetter" reruns the Status, CribBin and StatusReasonCode
			// rules through the dependent-property links declared in AddBusinessRules.
			if (source == StatusSetter)	// HACK
			{
				if (propertyArgs != null && !string.IsNullOrEmpty(propertyArgs.PropertyName)) {
					ValidationRules.CheckRules("StatusSetter");	// catch changes from child (treat as own properties)
				}
			}
		}

		public override void OnNewParent(IParent parent)
		{
			BusinessBase baseObject = GetBaseObject();
			STATION newParentStation;
			// Under a station parent the item number is taken from the station, and an Unassigned
			// record gets Status 1 written directly. Under an inventory parent the bin and status
			// are chosen by OnNewParentSetDefaultCribBin. Any other parent type changes nothing.
			if ((newParentStation = baseObject as STATION) != null)
			{
				ItemNumber = newParentStation.Item;
				// Set valid initial status but do not use StatusSetter which would create an SSH transaction
				if (IsStatus(GaugeStatuses.Unassigned)) Status = 1;
			}
			else if (baseObject is INVENTRY) {
				OnNewParentSetDefaultCribBin((INVENTRY)baseObject);
			}
		}

		/// <summary>
		/// Only acts when no status change is pending and the record is CheckedIn or Unassigned.
		/// </summary>
		private void OnNewParentSetDefaultCribBin(INVENTRY item)
		{
			if (StatusSetter == null) {
				if (IsStatus(GaugeStatuses.CheckedIn) || IsStatus(GaugeStatuses.Unassigned))
				{
					// A new bin is searched for when there is no bin, the bin has no station, or
					// the station stocks a different item. A matching existing bin is kept and
					// Status becomes 1.
					if (string.IsNullOrEmpty(CribBin) || Station == null ||
						!string.Equals(Station.Item, Item.ItemNumber))
					{
						string bin;
						// The bin is searched in the current crib for the parent item's number; a
						// hit stores that bin with Status 1, and a miss clears the bin and sets
						// Status 0.
						if (BinLocator.GetCribBinInArea(out bin, Crib.CurrentCribNo, item.ItemNumber, false))
						{
							CribBin = bin;
							Status = 1;
						}
						else
						{
							CribBin = null;
							Status = 0;
						}
					}
					else
					{
						Status = 1;
					}
				}
			}
		}

		/// <summary>
		/// Reports the lookup columns as stale whenever a new record has an item number or a saved
		/// record has a changed _itemNumber, so the mapper knows the copied description and type
		/// fields may need refreshing.
		/// </summary>
		[Browsable(false)]
		protected override bool IsDirtyLookup
		{
			get
			{
				// ItemNumber could be changed by one of two actions:
				//	1. The ItemNumber property is modified. Still dirty simple property
				//	2. The CribBin has been set
				//	In either case, lookup fields are out-of-sync
				return (IsNew && !string.IsNullOrEmpty(_itemNumber)) ? true : IsDirtyField("_itemNumber");
			}
		}

		/// <summary>
		/// Returning false keeps the base save from saving the status setter as an ordinary child;
		/// Update and OnSaved apply it at the right point instead.
		/// </summary>
		protected override bool OnSaveChild(object child)
		{
			// Status Setter already covered by advanced IsDirty test and OnSelfSave update reason code
			if (child == StatusSetter)
				return false;
			return true;
		}

		protected override void OnSave(Csla.WORMapper.TransactionContext transaction)
		{
			base.OnSave(transaction);

			 // NextSerialID could be pushed to the INI file by the client app, and thus not be stored in the Options Cache
			if (IsNew) {
				// For new records, the local NextSerialID setting is advanced past the key just
				// used and written back, so the next GetNextSerialId call starts from the
				// following value. Without a local setting, an explicitly assigned serial ID is
				// reported to the shared KeyGenerator through SetNextKey.
				string sNextSerialID = LocalSettingsCache.Get("Options", "NextSerialID", "");
				if (!string.IsNullOrEmpty(sNextSerialID)) {
					sNextSerialID = KeyGenerator.GenerateNextKeyValue(sNextSerialID);
					LocalSettingsCache.Write("Options", "NextSerialID", sNextSerialID);
				} else if (IsDirtyField("_serialID")) {
					KeyGenerator.SetNextKey<ItemSerial>(_serialID);
				}
			}

			// Runs for every save, new or existing, after the key bookkeeping, so any pending
			// asset unlink joins the same transaction.
			LinkToAssetHelper.UnlinkAsset(transaction, this);
		}

		/// <summary>
		/// Only runs when the AssetObject field has been loaded, an asset is present and the
		/// inventory cache exists. The asset is re-initialized from this record and saved in the
		/// same transaction.
		/// </summary>
		protected override void OnSelfSaved(Csla.WORMapper.TransactionContext transaction)
		{
			// If we own the AssetObject, and if it is not just a foreign key to a
			//	previously-existing Asset, save it... This will keep the objects
			//	synchronized, but will not copy back all values.
			if (FieldManager.FieldExists(AssetObjectProperty) && AssetObject != null &&
				_inventoryCacheObj != null) {
				((ILinkToAsset)this).InitializeLinkedAsset(AssetObject);
				AssetObject.Update(transaction);

				// A newly inserted asset only receives its AssetNo from its own Update. When the
				// number differs, MarkOld turns the second Update into an update of the row just
				// inserted, storing the new foreign key, rather than a second insert.
				if (AssetNo != AssetObject.AssetNo) {
					MarkOld();
					AssetNo = AssetObject.AssetNo;	// on new assets, we only know FKey after Update()
					Debug.Assert(AssetNo > 0);
					Update(transaction);
				}
			}
		}

		public override void Update(Csla.WORMapper.TransactionContext transaction)
		{
			// priorStatus doubles as a flag: it stays null unless the deferred status-setter step
			// below must run.
			string priorBin = string.Empty;
			int? priorStatus = null;
			bool rekeyRFID = false;
			if (IsNew) {
				// A new record is first inserted with no bin and Status 0 so the status setter can
				// move it into its real state and write history. This is skipped when a setter
				// already exists, no factory is registered, or the ReceivingPO local context flag
				// is set.
				if (StatusSetter == null && StatusSetterFactory != null && !AutoLocalContext<bool>.GetCurrent("ReceivingPO")) {
					// Need to set a valid status before create... Hope caller supplied a CribBin
					priorBin = CribBin;
					// A null Status is remembered as 0. Example: a new record with CribBin "A-1"
					// and Status null is inserted with a null bin and Status 0, and then the
					// setter moves it to status 0 in bin "A-1".
					priorStatus = Status ?? 0;
					CribBin = null;
					Status = 0;	
				}
			} else {
				// For a saved record, a changed item number is remembered before base.Update
				// clears dirty tracking, because the linked RFID rows must follow it afterwards.
				if (IsDirtyField("_itemNumber")) rekeyRFID = true;
			}
			// The row must exist before the setter writes status history that references it.
			base.Update(transaction);	// save before status history records
			if (priorStatus != null)	// Side-Effect Saving! Creates SSH records. (May call Refresh())
			{
				StatusSetter = StatusSetterFactory(this);
				// Privileged, ForceTransfer and ForceHistory let the setter apply the remembered
				// status and bin without the usual transition checks and always record history.
				// The setter is cleared afterwards and Refresh reloads the bin, status and
				// database-filled fields.
				StatusSetter.Flags |= SerialStatusTransitionFlags.Privileged | SerialStatusTransitionFlags.ForceTransfer | SerialStatusTransitionFlags.ForceHistory;
				StatusSetter.Status = (GaugeStatuses)priorStatus.Value;
				StatusSetter.CribBin = priorBin;
				StatusSetter.Update(transaction);
				StatusSetter = null;
				Refresh(this);	// grab the new CribBin, Status, and Auto-Fields
			}
			// RFID rows linked to this serial ID, and already tied to an item, are moved to the
			// new item number inside the same transaction. The values are passed as command
			// parameters.
			if (rekeyRFID) {	// 1.3.349 RFID-Serial Linkage
				transaction.ExecuteCommand("UPDATE RFID SET ITEMNUMBER={0} WHERE ITEMNUMBER IS NOT NULL AND SERIALID={1}", ItemNumber, SerialID);	// (12/30/2009) Track change of parent item number for linked RFIDs
			}
		}

		public override ItemSerial Save()
		{
			// capture state before clobbered inside
			bool bWasNew = IsNew;
			// Both values are read before base.Save, because the save path can set StatusSetter to
			// null on the way through.
			IItemSerialStatusSetter saveStatusSetter = StatusSetter;	// by now save is in progress...
			try {
				return base.Save();
			} catch (Exception e) {
				// On failure the Status rules are rerun so the setter's validity is current; any
				// error from that check is swallowed so the original exception is the one
				// rethrown.
				if (saveStatusSetter != null)
				{
					// make sure we've tested IsValid against the setter for most accurate description of error
					try {
						ValidationRules.CheckRules("Status");
					} catch (Exception) {
					}
					// If the setter still looks valid and has no message of its own, it is given
					// the innermost exception message so the UI has something to show against the
					// status change.
					if (saveStatusSetter.IsValid && string.IsNullOrEmpty(saveStatusSetter.ErrorMessage))
						saveStatusSetter.ErrorMessage = ValviVik.CribMaster.Util.ExceptionHelper.GetInnermostMessage(e);
				}
				// A bare throw keeps the original exception and stack trace.
				throw;
			}
		}

		protected override void OnSaved(Csla.WORMapper.TransactionContext transaction)
		{
			// Applies a pending, dirty status setter after the base save, inside the same
			// transaction.
			if (StatusSetter != null && StatusSetter.IsDirty) {
				Debug.Assert(StatusSetter.ItemSerialObject == null || StatusSetter.ItemSerialObject.Equals(this));

				// This will often be the cause of update (if item number was just set to a serialized item number) and not worth doing
				if (StatusSetter.ItemSerialObject == null || !string.Equals(ItemNumber, StatusSetter.ItemSerialObject.ItemNumber)) StatusSetter.ItemSerialObject = Refresh();
				// The setter's ItemSerialObject is replaced with a freshly read copy when it is
				// missing or holds a different item number, so the setter works from the saved
				// state.
				StatusSetter.Update(transaction);
				// Setter should automatically be all done if we got here... Note: OnAssignment did not update the CribBin at the time of assignment
				if (StatusSetter.IsValid) {	// if completed...
					StatusSetter = null;
				}
				Refresh(this);	// grab the new CribBin, Status, and Auto-Fields
			}
		}

		/// <summary>
		/// Registers the tables and columns that refer to a serial ID, each with the integrity
		/// action to use on delete or key change. The LinkedFiles entry adds a TableType condition
		/// so only rows for this table type match.
		/// </summary>
		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("Gauge", "SerialID", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("CheckOut", "SerialID", IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("TRANS", "SerialID", (IntegrityRule)0);
			IMPLEMENT_RELATEDTABLEEX("ItemSerial", "ParentID", IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("Transfers", "KitSerialID", IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("LinkedFiles", "KeyName\nTableType=" + (int)LinkedTableTypes.ItemSerial, IntegrityRule.DRT_DELETEREF);	// (2/7/2010) Fix Broken Merge Updates
			IMPLEMENT_RELATEDTABLEEX("SerialStatusHistory", "SerialID", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("SerialStatusHistory", "ParentID", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("Transfers", "SerialID", IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("RFID", "SerialID", IntegrityRule.DRT_IGNOREREF);
			IMPLEMENT_RELATEDTABLEEX("GaugeCertify", "MasterGaugeID", IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("GaugeCertify", "AltMasterGaugeID", IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("CycleCountDetail", "SerialID", IntegrityRule.DRT_NULLIFYREF);	// (10/7/2009) Cycle Count Enhancements. (ItemSerial.SerialID setter does not currently modify its Gauge child, (so no cascade option), and that this
				// would prevent the deleting of a serial id but allow reuse of the CCD record.
			TableAudit.OnAuditRulesLoaded -= new EventHandler(TableAudit_OnAuditRulesLoaded);
			// Removing the handler before adding it keeps exactly one subscription even when the
			// rules are registered more than once.
			TableAudit.OnAuditRulesLoaded += new EventHandler(TableAudit_OnAuditRulesLoaded);
		}

		static void TableAudit_OnAuditRulesLoaded(object sender, EventArgs e)
		{
			List<ReferentialIntegrityRule> TableAuditHistoryAuditRules =
				RefIntRulesManager.GetRulesForForeignTable(typeof(TableAuditHistory));
			// The condition is only applied when exactly one rule targets TableAuditHistory; with
			// zero or several rules nothing is changed, and audit rows are then matched only for
			// the ITEMSERIAL and GAUGE table names.
			if (TableAuditHistoryAuditRules.Count == 1) {
				TableAuditHistoryAuditRules[0].SetCondition("TABLENAME='ITEMSERIAL' OR TABLENAME='GAUGE'");
			}
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		[Browsable(false)]
		public string SerialIdProperty => SerialID;

		/// <summary>
		/// Returns null when no bin is set; otherwise the station is fetched through the lazily
		/// created cache keyed by the current bin. The parent-serial and inventory lookups below
		/// follow the same pattern.
		/// </summary>
		protected STATION GetStationObject()
		{
			if (string.IsNullOrEmpty(_cribBin)) {
				return null;
			} else {
				if (_StationCacheObj == null) _StationCacheObj = new SingleObjectCache<STATION>();
				return _StationCacheObj.GetObject(_cribBin);
			}
		}
		[Browsable(false)]
		public STATION Station => GetStationObject();

		protected ItemSerial GetParentItemSerialObject()
		{
			if (string.IsNullOrEmpty(_parentID)) {
				return null;
			} else {
				if (_parentItemSerialCacheObj == null) _parentItemSerialCacheObj = new SingleObjectCache<ItemSerial>();
				return _parentItemSerialCacheObj.GetObject(_parentID);
			}
		}
		[Browsable(false)]
		public ItemSerial ParentSerial => GetParentItemSerialObject();

		public INVENTRY GetInventoryObject()
		{
			if (string.IsNullOrEmpty(_itemNumber)) {
				return null;
			} else {
				if (_inventoryCacheObj == null) _inventoryCacheObj = new SingleObjectCache<INVENTRY>();
				return _inventoryCacheObj.GetObject(_itemNumber);
			}
		}
		[Browsable(false)]
		public INVENTRY Item => GetInventoryObject();
		public string ItemDescription1 => _description1;
		public string ItemDescription2 => _description2;

		/// <summary>
		/// Only gauge-type records with a gauge child return that gauge's certification list. Every
		/// other case gets a new empty list on each read, so changes made to it are not kept.
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<GaugeCertify> GaugeCertifyList
		{
			get
			{
				WORMapperBusinessListBase<GaugeCertify> result = null;
				if (IsItemType(ItemTypes.Gauge)) {
					if (Gauge != null) result = Gauge.GaugeCertifyList;
				}

				if (result == null) result = WORMapperBusinessListBase<GaugeCertify>.Create();
				return result;
			}
		}

		/// <summary>
		/// A null status is looked up as status 0.
		/// </summary>
		[Browsable(false)]
		public SerialStatus SerialStatus => SerialStatus.SerialStatusCache.ReadCache(_status ?? 0);
		[Browsable(true)]
		public string SerialStatusDescription => GetStatusDescription();
		[Browsable(false)]
		public StatusReasonCode StatusReasonCodeObject => ValviVik.CribMaster.Data.StatusReasonCode.StatusReasonCodeCache.ReadCache(StatusReasonCode);

		[Browsable(false)]
		public Crib HomeCribObject => _homeCrib.HasValue ? Crib.GetCachedCrib(_homeCrib.Value) : null;

		public IItemSerialStatusSetter StatusSetter
		{
			get { return GetProperty(StatusSetterProperty); }
			set { SetProperty(StatusSetterProperty, value); }
		}

		/// <summary>
		/// Builds a setter through StatusSetterFactory on first use and stores it with
		/// LoadProperty, so later calls return the same setter. The factory must be registered
		/// before this is called.
		/// </summary>
		public IItemSerialStatusSetter GetStatusSetter() {
			IItemSerialStatusSetter setter = ReadProperty(StatusSetterProperty);
			if (setter == null) {
				setter = StatusSetterFactory(this);
				LoadProperty(StatusSetterProperty, setter);
			}
			return setter;
		}

		/// <summary>
		/// Lists the target statuses reachable from the current one, with their display names. If
		/// none of them equals the current status, the current status is appended, so a picker
		/// always contains the present value. Example: current status 3 with transitions to 1 and 2
		/// yields 1, 2, 3.
		/// </summary>
		public List<NameValueListBase<GaugeStatuses, string>.NameValuePair> AvailableStatusNameValueList(bool bIncludePrivileged)
		{
			List<NameValueListBase<GaugeStatuses, string>.NameValuePair> result = new List<NameValueListBase<GaugeStatuses, string>.NameValuePair>();
			IList<SerialStatusTransition> transitions = AvailableStatusTransitions(bIncludePrivileged);
			bool found = false;
			foreach (SerialStatusTransition transition in transitions)
			{
				if (IsStatus(transition.ToStatus)) found = true;
				NameValueListBase<int, string>.NameValuePair item = CribMaster.Data.NameValueLists.SerialStatusList.GetList()[(int)transition.ToStatus];
				result.Add(new NameValueListBase<GaugeStatuses, string>.NameValuePair((GaugeStatuses)item.Key, item.Value));
			}
			if (!found) {
				NameValueListBase<int, string>.NameValuePair item = CribMaster.Data.NameValueLists.SerialStatusList.GetList()[Status ?? 0];
				result.Add(new NameValueListBase<GaugeStatuses, string>.NameValuePair((GaugeStatuses)item.Key, item.Value));
			}
			return result;
		}

		/// <summary>
		/// Returns all available transitions
		/// </summary>
		/// <returns></returns>
		public IList<SerialStatusTransition> AvailableStatusTransitions()
		{
			return AvailableStatusTransitions(true);
		}

		/// <summary>
		/// Returns all available transitions, given that we might need to exclude privileged sets or include an already-implied status
		/// </summary>
		/// <returns></returns>
		public IList<SerialStatusTransition> AvailableStatusTransitions(bool bIncludePrivileged)
		{
			// Only transitions starting at the current status qualify; privileged ones are dropped
			// when bIncludePrivileged is false.
			GaugeStatuses currentStatus = (GaugeStatuses)(Status ?? 0);
			List<SerialStatusTransition> result = new List<SerialStatusTransition>();
			foreach (SerialStatusTransition sst in SerialStatusTransition.SerialStatusTrans)
			{
				if (sst.FromStatus == currentStatus && (bIncludePrivileged || !sst.IsFlagSet(SerialStatusTransitionFlags.Privileged)))
				{
					// Gauge-flagged transitions apply only to gauge-type records and
					// Serial-flagged ones only to the others; a transition with neither flag is
					// never returned.
					if ((sst.IsFlagSet(SerialStatusTransitionFlags.Gauge) && IsItemType(ItemTypes.Gauge)) ||
						(sst.IsFlagSet(SerialStatusTransitionFlags.Serial) && !IsItemType(ItemTypes.Gauge)))
						result.Add(sst);
				}
			}
			return result;
		}

		/// <summary>
		/// A null status indexes entry 0 of the status list.
		/// </summary>
		public string GetStatusDescription()
		{
			return CribMaster.Data.NameValueLists.SerialStatusList.GetList()[_status ?? 0].Value;
		}
		public static string GetStatusDescription(GaugeStatuses status)
		{
			return CribMaster.Data.NameValueLists.SerialStatusList.GetList()[(int) status].Value;
		}

		public string GetDetailedDescription()
		{
			return SerialID + " (" + ItemNumber + ") " + ItemDescription1;
		}

		/// <summary>
		/// Checks the transition's access string, or the fallback entry for its target status,
		/// against the crib from GetCrib. "&lt;type&gt;" is replaced with "Inspected Tool" or
		/// "Gauge", so "&lt;type&gt;:Retire" becomes "Gauge:Retire" for an ordinary gauge.
		/// </summary>
		public bool HasStatusPermission(SerialStatusTransition sst)
		{
			bool allowed = false;
			string access = sst.Access;
			if (string.IsNullOrEmpty(access)) access = SerialStatusTransition.SerialStatusNullTrans[(int)sst.ToStatus].Access;
			if (!string.IsNullOrEmpty(access)) {
				access = access.Replace("<type>", InspectedTool ? "Inspected Tool" : "Gauge");
				allowed = ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(access, GetCrib());
			}
			// When there is no access string or the first check fails, a second permission named
			// "Serial ID Status:Change to " plus the target status description is tried, so either
			// permission alone is enough.
			if (!allowed) {
				access = "Serial ID Status:Change to " + CribMaster.Data.NameValueLists.SerialStatusList.GetList()[(int)sst.ToStatus].Value;
				allowed = ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(access, GetCrib());
			}
			return allowed;
		}

		public const AssemblyStatuses ASSEMBLY_STATUS_COMPLETED = AssemblyStatuses.Completed;
		public const AssemblyStatuses ASSEMBLY_STATUS_TRFR_PENDING = AssemblyStatuses.TransferPending;
		public const AssemblyStatuses ASSEMBLY_STATUS_VERIFY_REQUIRED = AssemblyStatuses.VerifyRequired;
		/// <summary>
		/// A null AssemblyStatus or Status counts as 0 in these comparisons.
		/// </summary>
		public bool IsAssemblyStatus(AssemblyStatuses status) => (byte)status == (AssemblyStatus ?? 0);
		public bool IsStatus(GaugeStatuses status)
		{
			return (int)status == (Status ?? 0);
		}

		/// <summary>
		/// The first transition matching both the current and the target status decides the answer.
		/// Unlike AvailableStatusTransitions, this ignores the Gauge, Serial and Privileged flags
		/// and checks permission only when asked.
		/// </summary>
		public bool IsStatusTransitionAvailable(GaugeStatuses status, bool bCheckPermission)
		{
			GaugeStatuses currentStatus = (GaugeStatuses)(Status ?? 0);
			foreach (SerialStatusTransition sst in SerialStatusTransition.SerialStatusTrans)
			{
				if (sst.FromStatus == currentStatus && sst.ToStatus == status)
				{
					return !bCheckPermission || HasStatusPermission(sst);
				}
			}
			return false;
		}

		public int GetEffectiveHomeCrib()
		{
			string dud;
			return GetEffectiveHomeCrib(out dud);
		}
		/// <summary>
		/// The crib is resolved in order: a non-zero HomeCrib; the crib of a current bin that is
		/// not temporary; the crib of the latest qualifying history bin (also returned through
		/// previousBin); and finally the crib of the current bin even if it is temporary. With none
		/// of these the result is 0.
		/// </summary>
		public int GetEffectiveHomeCrib(out string previousBin)
		{
			previousBin = string.Empty;
			int result = 0;
			if ((_homeCrib ?? 0) != 0) result = Convert.ToInt32(_homeCrib);
			else if (!string.IsNullOrEmpty(CribBin) && !STATION.HasTemporaryBinName(CribBin)) {
				result = STATION.CribOf(CribBin);
			}
			// Example: HomeCrib null, CribBin a temporary name and a history bin "B" gives
			// CribOf("B") and previousBin "B"; without history the temporary bin's crib is used.
			if (result == 0) {
				previousBin = LocatePreviousBin();
				if (!string.IsNullOrEmpty(previousBin)) return STATION.CribOf(previousBin);
			}
			if (result == 0 && !string.IsNullOrEmpty(CribBin))
				result = STATION.CribOf(CribBin);
			return result;
		}

		public string LocatePreviousBin(int nCrib)
		{
			// Finds the newest history row (by STATUSDATE) for this serial in CheckedIn or
			// Inactive status whose bin is a non-temporary station for this item in crib nCrib.
			// Values go in as {n} parameters. Returns an empty string when none exists.
			SerialStatusHistory history = SerialStatusHistory.GetFirst("SERIALID={0} AND STATUS IN ({1},{2}) AND EXISTS (SELECT * FROM STATION WHERE STATION.CRIBBIN = SERIALSTATUSHISTORY.CRIBBIN AND STATION.ITEM={3} AND STATION.CRIB={4} AND (STATION.BINTYPE IS NULL OR STATION.BINTYPE <> {5}))",
																	  "STATUSDATE DESC",
																	  SerialID,
																	  (int) GaugeStatuses.CheckedIn,
																	  (int) GaugeStatuses.Inactive,
																	  ItemNumber,
																	  nCrib,
																	  (int) STATION.BinTypes.Temporary);
			if (history != null) return history.CribBin;
			return string.Empty;
		}

		public string LocatePreviousBin()
		{
			// Same search as the overload above, but without the crib restriction, so the newest
			// qualifying bin in any crib is returned.
			SerialStatusHistory history = SerialStatusHistory.GetFirst("SERIALID={0} AND STATUS IN ({1},{2}) AND EXISTS (SELECT * FROM STATION WHERE STATION.CRIBBIN = SERIALSTATUSHISTORY.CRIBBIN AND STATION.ITEM={3} AND (STATION.BINTYPE IS NULL OR STATION.BINTYPE <> {4}))",
																	  "STATUSDATE DESC",
																	  SerialID,
																	  (int)GaugeStatuses.CheckedIn,
																	  (int)GaugeStatuses.Inactive,
																	  ItemNumber,
																	  (int)STATION.BinTypes.Temporary);
			if (history != null) return history.CribBin;
			return string.Empty;
		}
		public ReturnOptions GetHomeCribReturnOption()
		{
			ReturnOptions result;
			// A ReturnOption of null or 0 defers to the global setting for the item type; any
			// other value is cast straight to ReturnOptions.
			if ((ReturnOption ?? 0) == 0) {
				result = GetHomeCribReturnOption(GetItemType());	// use preference
			} else {
				result = (ReturnOptions)ReturnOption.Value;			// use item setting
			}
			return result;
		}
		
		/// <summary>
		/// Gets the global setting for home crib return
		/// </summary>
		/// <param name="type"></param>
		/// <returns>
		/// 0 = Home crib default can be changed by user
		/// 1 = Return to home crib
		/// 2 = Return to transfer crib
		/// 3 = Reassign home crib to transfer crib
		/// </returns>
		public static ReturnOptions GetHomeCribReturnOption(ItemTypes type)
		{
			// Gauge-type records read GaugeReturnState and all others read SIDReturnState. A
			// missing setting defaults to 1, which is HomeCribOnly.
			string optionName = type == ItemTypes.Gauge ? "GaugeReturnState" : "SIDReturnState";
			int returnOption = GlobalSettingsCache.Get("Options", optionName, 1);
			return (ReturnOptions)returnOption;
		}

		public ItemSerial GetTopLevelParent()
		{
			// Stays null when this record has no parent, when a parent in the chain cannot be
			// loaded, or when no parentless ancestor is reached within ten steps, which also stops
			// a circular ParentID chain.
			ItemSerial topLevelParent = null;
			ItemSerial current = this;
			// don't allow infinite recursion if quasi database circular
			for (int ctr = 0; !string.IsNullOrEmpty(current.ParentID) && (current = Get(current.ParentID)) != null && ctr < 10; ctr++)
			{
				// The loop loads the next parent in its own condition; the first loaded ancestor
				// with an empty ParentID is the answer.
				if (string.IsNullOrEmpty(current.ParentID)) {
					topLevelParent = current;
					break;
				}
			}
			return topLevelParent;
		}

		public GaugeStatuses GetPreviousStatus()
		{
			// Returns the status of the newest history row whose status differs from the current
			// one; with no such row, the current status (null as 0) comes back.
			SerialStatusHistory history = SerialStatusHistory.GetFirst("SERIALID={0} AND STATUS <> {1}", "STATUSDATE DESC", SerialID, (Status ?? 0));
			if (history != null)
				return (GaugeStatuses)history.Status.Value;
			else
				return (GaugeStatuses)(Status ?? 0);
		}

		/// <summary>
		/// Writes a history row from the record's current status, employee, reason code, bin and
		/// parent in the caller's transaction. The cached StatusHistory list is then cleared so its
		/// next read reloads and includes the new row.
		/// </summary>
		public void RecordStatusHistory(TransactionContext context, string employeeId, DateTime date)
		{
			SerialStatusHistory history = SerialStatusHistory.Create();

			history.SerialId = SerialID;
			history.Status = Status;
			history.EmployeeId = employeeId;
			history.StatusDate = date;
			history.SerialIDEmployee = SerialIDEmployee;
			history.StatusReasonCode = StatusReasonCode;
			history.CribBin = CribBin;
			history.ParentId = ParentID;

			history.Update(context);
			ClearChildProperty(StatusHistoryProperty);
		}

		public string AssetID => SerialID;
		public int AssetType => (int)AssetTypes.Seriazed_Item;
		static PropertyInfo<bool> UnlinkPendingProperty = RegisterProperty<bool>(new PropertyInfo<bool>("UnlinkPending"));
		bool ILinkToAsset.UnlinkPending {
			get { return GetProperty(UnlinkPendingProperty); }
			set { SetProperty(UnlinkPendingProperty, value); }
		}
		
		/// <summary>
		/// On first read the value is computed from the link state (no unlink pending, a non-zero
		/// AssetNo and an asset that loads) and stored with LoadProperty. Setting it through
		/// SetProperty runs the CheckLinkedAsset rule registered for this property.
		/// </summary>
		static PropertyInfo<bool> EnablePreventiveMaintenanceProperty = RegisterProperty<bool>(new PropertyInfo<bool>("EnablePreventiveMaintenance"));
		/// <summary>
		/// Change this property to save the current linked asset information. The presence
		/// of the foreign key AssetNo does not mean the Asset information is up-to-date
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool EnablePreventiveMaintenance {
			get {
				if (!FieldManager.FieldExists(EnablePreventiveMaintenanceProperty)) {
					LoadProperty(EnablePreventiveMaintenanceProperty, 
						(!((ILinkToAsset)this).UnlinkPending && AssetNo.GetValueOrDefault() != 0 && AssetObject != null));
				}
				return GetProperty(EnablePreventiveMaintenanceProperty);
			}
			set {
				SetProperty(EnablePreventiveMaintenanceProperty, value);
			}
		}

		Asset ILinkToAsset.CreateLinkedAsset()
		{
			// When no asset is attached, an existing asset with this serial ID as its ASSETID is
			// reused unless it belongs to another non-zero asset type. In that case nothing is
			// attached and null is returned.
			if (AssetObject == null) {
				// Note: This is the case when we do not already have an Asset object but we need to (in
				//	the case that the asset pre-exists as an active asset) share values
				//	We do not try to take ownership of existing asset records in transferring from Gauge to Itemserial.
				Asset candidate = Asset.GetFirst("ASSETID={0}", string.Empty, SerialID);
				bool foreignAsset = candidate != null && candidate.AssetTypeNo != 0 && candidate.AssetTypeNo != (int)AssetTypes.Seriazed_Item;
				if (!foreignAsset) {
					if (candidate == null) candidate = Asset.Create();
					((ILinkToAsset)this).InitializeLinkedAsset(candidate);
					// Assigning through the AssetObject setter also updates AssetNo from the
					// asset's key; a brand-new asset only gets its real number later, in
					// OnSelfSaved.
					AssetObject = candidate;
				}
			}
			return AssetObject;
		}

		/// <summary>
		/// Asset ID, type and serial number are always copied; the description, in-service date,
		/// manufacturer and model are only filled when the inventory item loads.
		/// </summary>
		void ILinkToAsset.InitializeLinkedAsset(Asset candidate)
		{
			candidate.AssetID = SerialID;
			candidate.AssetTypeNo = (int)AssetTypes.Seriazed_Item;
			candidate.AssetSerialNumber = SerialNumber;

			if (Item != null) {
				candidate.AssetDescription = Asset.TrimToFitDatabaseField(Item.Description1, "AssetDescription");
				candidate.AssetDateInService = DateInService;
				string fixedManufacturer = Manufacturer;
				string fixedModelNumber = MfrNumber;
				// Manufacturer and model fall back in order: this record's own values, the gauge
				// definition for gauge items, then the inventory item. Each is trimmed to its
				// database column length.
				if (Item.IsItemType(ItemTypes.Gauge) && InventryGauge != null) {
					if (string.IsNullOrEmpty(fixedManufacturer)) fixedManufacturer = InventryGauge.Manufacturer;
					if (string.IsNullOrEmpty(fixedModelNumber)) fixedModelNumber = InventryGauge.Model;
				}
				if (string.IsNullOrEmpty(fixedManufacturer)) fixedManufacturer = Item.Manufacturer;
				if (string.IsNullOrEmpty(fixedModelNumber)) fixedModelNumber = Item.MfrNumber;
				candidate.AssetManufacturer = Asset.TrimToFitDatabaseField(fixedManufacturer, "AssetManufacturer");
				candidate.AssetModelNumber = Asset.TrimToFitDatabaseField(fixedModelNumber, "AssetModelNumber");
			}
		}

		[Browsable(false)]
		public Asset AssetObject {
			// The getter resolves the asset from AssetNo; the setter stores the asset and writes
			// its foreign key back into AssetNo.
			get { return GetDependencyProperty<Asset, int?>(AssetObjectProperty, AssetNo); }
			set {
				int? foreignKey;
				SetDependencyProperty<Asset, int?>(AssetObjectProperty, value, out foreignKey);
				AssetNo = foreignKey;
			}
		}
		// This is a trick to prevent the UI and ROM from attempting to look up
		//	the nonexistent Asset record...
		protected override bool OnMissingForeignKey(ReferentialIntegrityRule rule, object key)
		{
			// When the missing key is the AssetNo of the asset already held in memory, returning
			// true lets validation accept the key instead of looking up an Asset row that is not
			// written yet.
			if (rule.PrimaryType == typeof(Asset) && FieldManager.FieldExists(AssetObjectProperty) &&
				key.Equals(AssetObject.AssetNo))
			{
				return true;
			}
			return false;
		}

		[Browsable(false)]
		public Gauge Gauge {
			get {
				object oldKey; string key;
				// For a saved record whose SerialID has been changed, the gauge is looked up under
				// the original key, because the stored gauge row still uses it until the save.
				if (!IsNew && IsDirtyField("_serialID", out oldKey)) key = oldKey.ToString(); else key = SerialID;
				return GetDependencyProperty<Gauge, string>(GaugeObjectProperty, key);
			}
			set {
				string saveKey = SerialID;
				// A gauge being attached is parented to this record and given the current SerialID
				// before it is stored.
				if (value != null) {
					((Csla.Core.IEditableBusinessObject)value).SetParent(this);
					value.SerialId = saveKey;
					value.OnNewParent(this);
				}
				SetDependencyProperty<Gauge, string>(GaugeObjectProperty, value, out saveKey);
			}
		}
		[Browsable(false)]
		public InventryGauge InventryGauge {
			// Uses the gauge's definition when a gauge child exists; otherwise gauge-type records
			// look it up by item number, and all others get null.
			get { if (Gauge != null) return Gauge.InventryGauge;
				else if (IsItemType(ItemTypes.Gauge)) return InventryGauge.Get(ItemNumber); else return null;
			}
		}
		/// <summary>
		/// A null ItemType maps to type 0 in GetItemType, while IsItemType returns false for every
		/// type when ItemType is null.
		/// </summary>
		public ItemTypes GetItemType()
		{
			return (ItemTypes)(short)(ItemType ?? 0);
		}
		public bool IsItemType(ItemTypes type)
		{
			return ItemType == (short)type;
		}
		public bool InspectedTool
		{
			get
			{
				// Only gauge-type records with a gauge child can be inspected tools; this value
				// also picks the permission category names used elsewhere.
				if (!IsItemType(ItemTypes.Gauge) || Gauge == null) return false;
				return Gauge.InspectedTool;
			}
		}
		public string GetPermissionCategory()
		{
			return InspectedTool ? "Inspected Tool" : "Gauge";
		}
		public int? UsageSinceLastCertify
		{
			get
			{
				return Gauge != null ? Gauge.UsageSinceLastCertify : null;
			}
		}
		public DateTime? NextCertifyDate
		{
			get
			{
				return Gauge != null ? Gauge.NextCertifyDate : null;
			}
		}

		private static string EscapeSqlLiteral(string value)
		{
			// Doubles each single quote so the value can sit inside a quoted SQL literal; for
			// example O'Neil becomes O''Neil. A null value stays null.
			return value == null ? null : value.Replace("'", "''");
		}

		public static string GetBinQuantityFilter(string CribBin)
		{
			// Example: bin A'1 gives ITEMSERIAL.CRIBBIN = 'A''1' followed by AND and the status
			// clause from BinQuantityStatusFilter.
			return string.Format("ITEMSERIAL.CRIBBIN = '{0}'", EscapeSqlLiteral(CribBin)) + " AND " + BinQuantityStatusFilter;
		}

		public static string BinQuantityStatusFilter
		{
			get
			{
				// Inactive records count toward bin quantity only when the IssueInactiveGauge
				// option is on; otherwise only CheckedIn records count.
				if (AllowIssueInactiveGauge())
				{
					return string.Format("(ITEMSERIAL.STATUS = {0} OR ITEMSERIAL.STATUS = {1})", (int)GaugeStatuses.CheckedIn, (int)GaugeStatuses.Inactive);
				}
				else
				{
					return string.Format("(ITEMSERIAL.STATUS = {0})", (int)GaugeStatuses.CheckedIn);
				}
			}
		}
		public bool CanTransfer(Transfers.TransferTypes type)
		{
			// Requires a bin and a status that allows a manual transfer.
			return !string.IsNullOrEmpty(CribBin) && StatusAllowsTransfer(Transfers.TransferTypes.Manual);
		}
		public bool StatusAllowsTransfer(Transfers.TransferTypes type)
		{
			GaugeStatuses status = (GaugeStatuses)(Status ?? 0);
			// For disassembly, Assembled and AssemblyCheckout statuses always pass, and a non-kit
			// record that belongs to a parent is refused. Every other case falls through to the
			// general status list.
			if (type == Transfers.TransferTypes.Disassembly) {
				if (status == GaugeStatuses.Assembled || status == GaugeStatuses.AssemblyCheckout)
					return true;
				if (!IsItemType(ItemTypes.Kit) && !string.IsNullOrEmpty(ParentID)) return false;
			}
			switch (status) {
				case GaugeStatuses.CheckedIn:
				case GaugeStatuses.Inactive:
				case GaugeStatuses.InCalibration:
				case GaugeStatuses.Unassigned:
				case GaugeStatuses.Unusable:
					return true;
			}
			return false;
		}
		public static bool AllowIssueInactiveGauge()
		{
			// Only an option value of exactly 1 enables this; 0, the default, or any other number
			// disables it.
			return GlobalSettingsCache.Get("Options", "IssueInactiveGauge", 0) == 1;
		}
		public int RecalculateRepairCycle()
		{
			// Counts InCalibration history rows plus certification rows for this serial; for
			// example, 2 repairs and 3 certifications give 5.
			int repairs = SerialStatusHistory.Count("serialId = {0} AND status = {1}", SerialID, (int) GaugeStatuses.InCalibration);
			int certifications = GaugeCertify.Count("serialId = {0}", SerialID);
			return repairs + certifications;
		}
		/// <summary>
		/// Gauge-type records get a gauge child, which is created and attached when missing. A new
		/// gauge receives its foreign key from this record, and a gauge marked deleted is restored.
		/// </summary>
		public void CheckGaugeRecordRequired()
		{
			if (GetItemType() == ItemTypes.Gauge) {
				// Creaete or undelete gauge
				Gauge gauge = Gauge;
				if (gauge == null) {
					gauge = Gauge.Create();
					Gauge = gauge;	// Create(): Activity - Setting Object with Pending FK
				}
				if (gauge.IsNew) {
					SetChildForeignKey(gauge);
				} else if (gauge.IsDeleted) {
					gauge.Undelete();
				}
			} else {
				// Delete gauge
				if (ReadProperty(GaugeObjectProperty) != null)
				{
					// For other types, only a gauge already loaded is touched: an unsaved one is
					// simply detached, and a saved one is deleted.
					Gauge gauge = Gauge;
					if (gauge != null)
					{
						if (gauge.IsNew)
						{
							Gauge = null;
						}
						else
						{
							// With AllowGaugeReassignment on, a gauge whose key Gauge.CanDeleteKey
							// refuses to delete is kept instead of deleted.
							if (GlobalSettingsCache.Get("Options", "AllowGaugeReassignment", false)) {
								// A gauge that has already been used is kept
								if (!Gauge.CanDeleteKey(gauge.SerialId)) return;
							}
							gauge.Delete();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets serial items that have not yet been counted for a cycle count in the specified bin
		/// </summary>
		/// <param name="cribBin">Bin name</param>
		/// <returns>List of serialized items not counted</returns>
		public static IList<ItemSerial> GetUncountedSerialItems(string cribBin)
		{
			// Selects records in the bin that count toward bin quantity and have no cycle count
			// detail row for that bin. The bin name is quote-escaped into the filter.
			string itemSerialFilter = string.Format(
				"ItemSerial.CribBin='{0}' AND {1} AND ITEMSERIAL.SERIALID NOT IN " +
					"(SELECT SERIALID FROM CYCLECOUNTDETAIL WHERE CRIBBIN='{0}')", EscapeSqlLiteral(cribBin), BinQuantityStatusFilter);
			return GetEditableRootList(itemSerialFilter);
		}

		/// <summary>
		/// Gets serial items that have been counted for a cycle count in the specified bin
		/// </summary>
		/// <param name="cribBin">Bin name</param>
		/// <returns>List of serialized items counted</returns>
		public static IList<ItemSerial> GetAlreadyCountedSerialItems(string cribBin)
		{
			// Returns every serial with a cycle count detail row for the bin, whatever its current
			// bin or status.
			string itemSerialFilter = string.Format(
				"ITEMSERIAL.SERIALID IN " +
					"(SELECT SERIALID FROM CYCLECOUNTDETAIL WHERE CRIBBIN='{0}')", EscapeSqlLiteral(cribBin));
			return GetEditableRootList(itemSerialFilter);
		}

		public int GetCrib()
		{
			// Unlike GetEffectiveHomeCrib, there is no history lookup: a zero or null HomeCrib
			// falls to the bin's crib, and without a bin to the current crib.
			if (HomeCrib.HasValue && HomeCrib.Value != 0) return HomeCrib.Value;
			else if (!string.IsNullOrEmpty(CribBin))
			{
				return STATION.CribOf(CribBin);
			}
			else
				return Crib.CurrentCribNo;
		}
	}

	partial class ItemSerial
	{
		/// <summary>
		/// Static hooks shared by all instances. StatusSetterFactory builds the setters used by
		/// Update and GetStatusSetter, and AdditionalRulesProxy must be set before any rules are
		/// added.
		/// </summary>
		public static Func<ItemSerial, IItemSerialStatusSetter> StatusSetterFactory { get; set; }
		public static IAddBusinessRulesProxy AdditionalRulesProxy { get; set; }

		/// <summary>
		/// The numbers give each rule's priority within its property, so lower numbers run first.
		/// LimitedItemNumberChange and BlockItemNumberChangeIfGauge set StopProcessing, which keeps
		/// CheckGaugeRecordRequired from creating or deleting a gauge when an item-number change is
		/// refused.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			// Item Number Prerequisites
			ValidationRules.AddRule(Csla.Validation.CommonRules.StringRequired, "ItemNumber");
			ValidationRules.AddRule<ItemSerial>(SyncInventryLookup, "ItemNumber", 1);
			ValidationRules.AddRule<ItemSerial>(SerializedItemRequired, "ItemNumber", 2);
			ValidationRules.AddRule<ItemSerial>(LimitedItemNumberChange, "ItemNumber", 3);
			ValidationRules.AddRule<ItemSerial>(BlockItemNumberChangeIfGauge, "ItemNumber", 4);
			ValidationRules.AddRule<ItemSerial>(CheckGaugeRecordRequired, "ItemNumber", 5);

			// Sync Gauge with master SerialID, inventryType
			ValidationRules.AddRule<ItemSerial>(SyncGaugeSerialID, "SerialID");
			ValidationRules.AddRule<ItemSerial>(SyncStatusSetterSerialID, "SerialID");

			ValidationRules.AddRule<ItemSerial>(CanEditAltScanCode, "AltScanCode");

			// Status
			ValidationRules.AddRule<ItemSerial>(StatusChangeValid, "Status", 10);
			ValidationRules.AddRule<ItemSerial>(StatusChangePending, "Status", 20);
			ValidationRules.AddRule<ItemSerial>(StatusReasonCodeChangePending, "StatusReasonCode", 30);
			ValidationRules.AddRule<ItemSerial>(CribBinMustMatchItem, "CribBin", 40);
			ValidationRules.AddRule<ItemSerial>(CribBinChangePending, "CribBin", 50);

			// Checking StatusSetter also reruns the StatusReasonCode, CribBin and Status rules,
			// which OnChildChanged relies on when the setter changes.
			ValidationRules.AddDependentProperty("StatusSetter", "StatusReasonCode");
			ValidationRules.AddDependentProperty("StatusSetter", "CribBin");
			ValidationRules.AddDependentProperty("StatusSetter", "Status");
			ValidationRules.AddRule<ItemSerial>(LinkToAssetHelper.CheckLinkedAsset, EnablePreventiveMaintenanceProperty);

			// Throws when no proxy is registered, so the proxy must be set before the first
			// instance runs its rules.
			if (AdditionalRulesProxy != null) AdditionalRulesProxy.AddBusinessRules(ValidationRules);
			else throw new InvalidOperationException("Validation rules proxy must be provided for class ItemSerial");
		}

		/// <summary>
		/// An item number with no inventory row passes here; only an item that loads and is not
		/// serialized fails.
		/// </summary>
		protected static bool SerializedItemRequired(ItemSerial target, RuleArgs e)
		{
			bool result = true;
			if (target.Item != null)
			{
				if (!target.Item.IsSerialized)
				{
					e.Description = string.Format("Item '{0}' is not a serializable item type", target.Item.ItemNumber);
					result = false;
				}

			}
			return result;
		}
		/// <summary>
		/// A saved record may only change item number while Unassigned; new records are not
		/// restricted.
		/// </summary>
		protected static bool LimitedItemNumberChange(ItemSerial target, RuleArgs e)
		{
			bool result = true;
			if (!target.IsNew && target.IsDirtyField("_itemNumber"))
			{
				if (!target.IsStatus(GaugeStatuses.Unassigned))
				{
					e.Description = "Item number cannot be changed unless Serial ID is in 'Unassigned' status";
					e.StopProcessing = true;
					result = false;
				}
			}
			return result;
		}
		protected static bool BlockItemNumberChangeIfGauge(ItemSerial target, RuleArgs e)
		{
			bool result = true;
			object oldValue;
			// The item type of the old item number is read from INVENTRY. For a gauge, unless
			// reassignment is allowed, the change is refused when Gauge.CanDeleteKey says the
			// gauge key cannot be deleted.
			if (!target.IsNew && target.IsDirtyField("_itemNumber", out oldValue))
			{
				int oldItemType = INVENTRY.GetField<short>("ITEMTYPE", oldValue);
				if (oldItemType == (int)ItemTypes.Gauge)
				{
					if (!GlobalSettingsCache.Get("Options", "AllowGaugeReassignment", false))
					{
						if (!Gauge.CanDeleteKey(target.Gauge.SerialId))
						{
							e.Description = string.Format("Item number for Serial ID '{0}' cannot be changed. Gauge has been used", target.SerialID);
							e.StopProcessing = true;
							result = false;
						}
					}
				}
			}
			return result;
		}

		protected static bool SyncInventryLookup(ItemSerial target, RuleArgs e)
		{
			bool result = true;
			// Copies the lookup columns straight into the fields, without change notifications,
			// whenever the item number changed or a new record has one. If the item does not load,
			// the old values remain.
			if (target.IsDirtyField("_itemNumber") || (target.IsNew && !string.IsNullOrEmpty(target.ItemNumber)))
			{
				if (target.Item != null)
				{
					target._itemType = target.Item.ItemType;
					target._description1 = target.Item.Description1;
					target._description2 = target.Item.Description2;
					target._itemClass = target.Item.ItemClass;
					target._invComments = target.Item.Comments;
					target._certifiedSystem = target.Item.CertifiedSystem;
				}
			}
			return result;
		}
		
		protected static bool CheckGaugeRecordRequired(ItemSerial target, RuleArgs e)
		{
			bool result = true;
			// Skipped while importing into the Gauge table, so serial rows can be imported before
			// their gauge rows exist.
			if (!ImportContext.IsImportIntoTable(typeof(Gauge)))	// Issue import into itemserial table before importing the gauge header...
			{
				if (target.IsDirtyField("_itemNumber") || (target.IsNew && !string.IsNullOrEmpty(target.ItemNumber)))
				{
					target.CheckGaugeRecordRequired();
				}
			}

			return result;
		}

		////  [+2.2.510 Bug 132: “Backwards references” between itemserial.SerialId and gauge.SerialId are problematic after foreign key updates...]
		protected static bool SyncGaugeSerialID(ItemSerial target, RuleArgs e)
		{
			// ReadProperty does not load anything, so only a gauge already in memory is updated to
			// the new SerialID.
			bool result = true;
			if (!string.IsNullOrEmpty(target.SerialID)) {
				Gauge gauge = target.ReadProperty(GaugeObjectProperty);
				if (gauge != null) gauge.SerialId = target.SerialID;
			}
			return result;
		}

		protected static bool SyncStatusSetterSerialID(ItemSerial target, RuleArgs e)
		{
			bool result = true;
			if (!string.IsNullOrEmpty(target.SerialID)) {
				if (target.StatusSetter != null) target.StatusSetter.SerialId = target.SerialID;
			}
			return result;
		}

		protected static bool StatusChangeValid(ItemSerial target, RuleArgs e)
		{
			bool result = true;
			// An invalid setter makes this record invalid, with the setter's broken rules as the
			// message.
			if (target.StatusSetter != null && !target.StatusSetter.IsValid) {
				e.Description = ((Csla.WORMapper.Util.ICslaValidation)target.StatusSetter).BrokenRulesCollection.ToString();
				e.Severity = RuleSeverity.Error;
				result = false;
			}
			return result;
		}

		protected static bool StatusChangePending(ItemSerial target, Csla.Validation.RuleArgs e)
		{
			bool result = true;
			// Status is normally not committed to the database until the update query executes.
			if (target.StatusSetter != null && !target.IsStatus(target.StatusSetter.Status))
			{
				// Information severity only reports the pending change; the setter has not yet
				// written the new status.
				e.Description = string.Format("Pending change of status from {0} to {1}",
					target.GetStatusDescription(), GetStatusDescription(target.StatusSetter.Status));
				e.Severity = RuleSeverity.Information;
				result = false;
			}
			return result;
		}

		protected static bool StatusReasonCodeChangePending(ItemSerial target, Csla.Validation.RuleArgs e)
		{
			bool result = true;
			if (target.StatusSetter != null && target.StatusSetter.IsDirty)
			{
				// Null and empty are both shown as IDS_NONE, so they compare as equal and do not
				// produce a pending message.
				string treplacement = string.IsNullOrEmpty(target.StatusReasonCode) ? CribMaster.Data.Properties.Resource.IDS_NONE : target.StatusReasonCode;
				string sreplacement = string.IsNullOrEmpty(target.StatusSetter.StatusReasonCode) ? CribMaster.Data.Properties.Resource.IDS_NONE : target.StatusSetter.StatusReasonCode;
				if (!string.Equals(treplacement, sreplacement))
				{
					e.Description = string.Format("Pending change of reason code from {0} to {1}", treplacement, sreplacement);
					e.Severity = RuleSeverity.Information;
					result = false;
				}
			}
			return result;
		}

		protected static bool CribBinChangePending(ItemSerial target, Csla.Validation.RuleArgs e)
		{
			bool result = true;
			if (target.StatusSetter != null && target.StatusSetter.IsDirty)
			{
				// Same comparison as the reason-code rule, applied to the bin the setter will
				// write.
				string treplacement = string.IsNullOrEmpty(target.CribBin) ? CribMaster.Data.Properties.Resource.IDS_NONE : target.CribBin;
				string sreplacement = string.IsNullOrEmpty(target.StatusSetter.CribBin) ? CribMaster.Data.Properties.Resource.IDS_NONE : target.StatusSetter.CribBin;
				if (!string.Equals(treplacement, sreplacement))
				{
					e.Description = string.Format("Pending change of CribBin from {0} to {1}", treplacement, sreplacement);
					e.Severity = RuleSeverity.Information;
					result = false;
				}
			}
			return result;
		}

		protected static bool CribBinMustMatchItem(ItemSerial target, Csla.Validation.RuleArgs e)
		{
			bool result = true;
			// Only a newly set, non-empty bin is checked; the station's ITEM is read from the
			// database and must equal the item number.
			if (!string.IsNullOrEmpty(target.CribBin) && target.IsDirtyField("_cribBin"))
			{
				// DB Call: Not added to cached CribBin and CrossRefType (itemserial)
				string searchForItem = STATION.GetField<string>("ITEM", target.CribBin);
				if (!string.Equals(searchForItem, target.ItemNumber))
				{
					e.Description = string.Format(CribMaster.Data.Properties.Resource.IDS_MSG_BINDOESNOTCONTAINITEM,
									target.CribBin, target.ItemNumber);
					result = false;
				}
			}

			return result;
		}

		protected static bool CanEditAltScanCode(ItemSerial target, RuleArgs e)
		{
			bool result = true;

			// Enforced only on the client side and only when the alternate scan code changed; the
			// permission is "<category>:Edit Alt Scan Code", checked at the effective home crib.
			if (ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client &&
				target.IsDirtyField("_altScanCode"))
			{
				string permissionCategory = target.GetPermissionCategory() + ":Edit Alt Scan Code";
				result = SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(permissionCategory, target.GetEffectiveHomeCrib());
				if (!result) e.Description = string.Format(CribMaster.Data.Properties.Resource.IDS_MSG_PERMISSIONREQUIRED, permissionCategory, target.GetEffectiveHomeCrib());
			}
			return result;
		}

		#region Implement IPrimaryDescription
		string IPrimaryDescription.PrimaryDescription
		{
			get {
				string result;
				// Falls back to a fixed text when the inventory item does not load.
				if (Item != null) {
					result = Item.ItemNumber + " - " + Item.Description1;
				} else {
					result = "(unassigned Serial ID)";
				}
				return result;
			}
		}
		#endregion

		bool IActiveRecord.IsActiveRecord {
			get {
				// OutOfService, Scrapped and Unusable records are inactive; every other status
				// counts as active.
				return !IsStatus(GaugeStatuses.OutOfService) && !IsStatus(GaugeStatuses.Scrapped) &&
					!IsStatus(GaugeStatuses.Unusable);
			}
		}

		public string FriendlyTypeName => "Serial Item";
		public string GetId()
		{
			return SerialID;
		}

		#region ICheckDeleteConstraint interface members
		bool Csla.WORMapper.Validation.ICheckDeleteConstraint.CanDeleteObject(out string message)
		{
			bool bResult;
			// A record still in a bin cannot be deleted; the message names the serial and the bin.
			if (!string.IsNullOrEmpty(CribBin)) {
				bResult = false;
				message = string.Format(CribMaster.Data.Properties.Resource.IDS_MSG_CANNOTDELETESERIALIDWITHCRIBBIN, 
					SerialID, CribBin);
			} else {
				bResult = true;
				message = string.Empty;
			}
			return bResult;
		}
		#endregion

		#region ILinkedFiles interface members

		public int LinkedTableType => (int)LinkedTableTypes.ItemSerial;

		#endregion

		[Browsable(false),
		ReadOnly(true)]
		public PagedEditableRootListBase<TRANS> PagedTransactionList {
			get {
				SQLFilterBuilder filter = new SQLFilterBuilder();
				filter.AppendFormat("SERIALID={0}", SerialID);
				TRANS.AppendTransactionFilter(filter);
				// The filter is built on every read, but the paged list is only loaded the first
				// time; later reads return that list even if SerialID has changed since.
				if (!FieldManager.FieldExists(PagedTransactionListProperty) || ReadProperty(PagedTransactionListProperty) == null)
					LoadProperty(PagedTransactionListProperty, PagedEditableRootListBase<TRANS>.Get(filter.GetFilterString(), string.Empty, filter.Parameters));
				return GetProperty(PagedTransactionListProperty);
			}
		}

		// Shouldn't use item.WOList - even when item is not a nonconsumable SL - so we don't denormalize
		[Browsable(false)]
		public WORMapperBusinessListBase<WO> WOList {
			get {
				// Work orders and schedules come from the linked asset; without one, a new empty
				// list is returned on each read.
				if (AssetObject != null) return AssetObject.WOList;
				return new WORMapperBusinessListBase<WO>();
			}
		}
		[Browsable(false)]
		public WORMapperBusinessListBase<WODefSchedule> WODefScheduleList {
			get {
				if (AssetObject != null) return AssetObject.WODefScheduleList;
				return new WORMapperBusinessListBase<WODefSchedule>();
			}
		}
	}

	public partial class ItemSerial : ISerialized
	{
		private bool ChangeField<T>(ref T field, T value, string propertyName, string memberName)
		{
			// Returns false and does nothing when the value is equal. Otherwise OnPropertyChanging
			// is raised with the old value and member name before the field is written, and the
			// caller raises OnPropertyChanged.
			if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value)) return false;
			OnPropertyChanging(propertyName, field, memberName);
			field = value;
			return true;
		}

		[DataMember]
		[DisplayColumn("Serial Id", 0)]
		[DataObjectField(true, false)]
		public string SerialID {
			get { return _serialID; }
			set { if (ChangeField(ref _serialID, value, "SerialID", "_serialID")) OnPropertyChanged("SerialID"); }
		}

		[DataMember]
		[DisplayColumn("Item Number", 1)]
		public string ItemNumber {
			get { return _itemNumber; }
			set {
				// OnItemNumberChanged runs after the change notification, so the item lookup sees
				// the new number.
				if (ChangeField(ref _itemNumber, value, "ItemNumber", "_itemNumber")) {
					OnPropertyChanged("ItemNumber");
					OnItemNumberChanged();
				}
			}
		}

		[DisplayColumn("Crib-Bin", 7)]
		[ReadOnly(true)]
		[DataMember]
		public string CribBin {
			get { return _cribBin; }
			// Bin, status, parent, reason code and the audit fields have internal setters; outside
			// this assembly they change through the status setter or the mapper.
			internal set { if (ChangeField(ref _cribBin, value, "CribBin", "_cribBin")) OnPropertyChanged("CribBin"); }
		}

		[DataMember]
		public short? Sequence {
			get { return _sequence; }
			set { if (ChangeField(ref _sequence, value, "Sequence", "_sequence")) OnPropertyChanged("Sequence"); }
		}

		[DisplayColumn("Serial Number", 5)]
		[DataMember]
		public string SerialNumber {
			get { return _serialNumber; }
			set { if (ChangeField(ref _serialNumber, value, "SerialNumber", "_serialNumber")) OnPropertyChanged("SerialNumber"); }
		}

		[DisplayColumn("Status", 8)]
		[ReadOnly(true)]
		[DataMember]
		public int? Status {
			get { return _status; }
			internal set { if (ChangeField(ref _status, value, "Status", "_status")) OnPropertyChanged("Status"); }
		}

		[DataMember]
		[ReadOnly(true)]
		[DisplayColumn("Kit SerialID", 18)]
		public string ParentID {
			get { return _parentID; }
			internal set { if (ChangeField(ref _parentID, value, "ParentID", "_parentID")) OnPropertyChanged("ParentID"); }
		}

		[DisplayColumn("Comments", -1)]
		[DataMember]
		public string Comments {
			get { return _comments; }
			set { if (ChangeField(ref _comments, value, "Comments", "_comments")) OnPropertyChanged("Comments"); }
		}

		[DataMember]
		[DisplayColumn("Status Date", 14)]
		[ReadOnly(true)]
		public DateTime? StatusDate {
			get { return _statusDate; }
			internal set {
				// Milliseconds are stripped after ChangeField compares, so a value differing only
				// in milliseconds still counts as a change and raises notifications.
				if (ChangeField(ref _statusDate, value, "StatusDate", "_statusDate")) {
					Utilities.StripMilliseconds(ref _statusDate);
					OnPropertyChanged("StatusDate");
				}
			}
		}

		[DataMember]
		[DisplayColumn("In Service", -1)]
		public DateTime? DateInService {
			get { return _dateInService; }
			set {
				if (ChangeField(ref _dateInService, value, "DateInService", "_dateInService")) {
					Utilities.StripMilliseconds(ref _dateInService);
					OnPropertyChanged("DateInService");
				}
			}
		}

		[DataMember]
		[DisplayColumn("Expiration", 16)]
		public DateTime? ExpirationDate {
			get { return _expirationDate; }
			set {
				if (ChangeField(ref _expirationDate, value, "ExpirationDate", "_expirationDate")) {
					Utilities.StripMilliseconds(ref _expirationDate);
					OnPropertyChanged("ExpirationDate");
				}
			}
		}

		[DisplayColumn("Count Date", 19)]
		[DataMember]
		public DateTime? DateLastCount {
			get { return _dateLastCount; }
			set {
				if (ChangeField(ref _dateLastCount, value, "DateLastCount", "_dateLastCount")) {
					Utilities.StripMilliseconds(ref _dateLastCount);
					OnPropertyChanged("DateLastCount");
				}
			}
		}

		[DataMember]
		public int? RunUnits {
			get { return _runUnits; }
			set { if (ChangeField(ref _runUnits, value, "RunUnits", "_runUnits")) OnPropertyChanged("RunUnits"); }
		}

		[DataMember]
		public short? RepairCalCycle {
			get { return _repairCalCycle; }
			set { if (ChangeField(ref _repairCalCycle, value, "RepairCalCycle", "_repairCalCycle")) OnPropertyChanged("RepairCalCycle"); }
		}

		[ReadOnly(true)]
		[DataMember]
		[DisplayColumn("Employee", 11)]
		public string SerialIDEmployee {
			get { return _serialIDEmployee; }
			internal set { if (ChangeField(ref _serialIDEmployee, value, "SerialIDEmployee", "_serialIDEmployee")) OnPropertyChanged("SerialIDEmployee"); }
		}

		[DataMember]
		public int? LotNo {
			get { return _lotNo; }
			set { if (ChangeField(ref _lotNo, value, "LotNo", "_lotNo")) OnPropertyChanged("LotNo"); }
		}

		[DataMember]
		public decimal? ItemSerialCost {
			get { return _itemSerialCost; }
			set { if (ChangeField(ref _itemSerialCost, value, "ItemSerialCost", "_itemSerialCost")) OnPropertyChanged("ItemSerialCost"); }
		}

		[ReadOnly(true)]
		[DisplayColumn("Reason Code", 9)]
		[DataMember]
		public string StatusReasonCode {
			get { return _statusReasonCode; }
			internal set { if (ChangeField(ref _statusReasonCode, value, "StatusReasonCode", "_statusReasonCode")) OnPropertyChanged("StatusReasonCode"); }
		}

		[DataMember]
		public string Manufacturer {
			get { return _manufacturer; }
			set { if (ChangeField(ref _manufacturer, value, "Manufacturer", "_manufacturer")) OnPropertyChanged("Manufacturer"); }
		}

		[DataMember]
		public string MfrNumber {
			get { return _mfrNumber; }
			set { if (ChangeField(ref _mfrNumber, value, "MfrNumber", "_mfrNumber")) OnPropertyChanged("MfrNumber"); }
		}

		[DisplayColumn("Alt. ScanCode", 20)]
		[DataMember]
		public string AltScanCode {
			get { return _altScanCode; }
			set { if (ChangeField(ref _altScanCode, value, "AltScanCode", "_altScanCode")) OnPropertyChanged("AltScanCode"); }
		}

		[ReadOnly(true)]
		[DataMember]
		public DateTime? ItemserialAdddate {
			get { return _itemserialAdddate; }
			internal set {
				if (ChangeField(ref _itemserialAdddate, value, "ItemserialAdddate", "_itemserialAdddate")) {
					Utilities.StripMilliseconds(ref _itemserialAdddate);
					OnPropertyChanged("ItemserialAdddate");
				}
			}
		}

		[ReadOnly(true)]
		[DataMember]
		public string ItemserialAdduid {
			get { return _itemserialAdduid; }
			internal set { if (ChangeField(ref _itemserialAdduid, value, "ItemserialAdduid", "_itemserialAdduid")) OnPropertyChanged("ItemserialAdduid"); }
		}

		[DataMember]
		[ReadOnly(true)]
		public DateTime? ItemserialUpdatedate {
			get { return _itemserialUpdatedate; }
			internal set {
				if (ChangeField(ref _itemserialUpdatedate, value, "ItemserialUpdatedate", "_itemserialUpdatedate")) {
					Utilities.StripMilliseconds(ref _itemserialUpdatedate);
					OnPropertyChanged("ItemserialUpdatedate");
				}
			}
		}

		[DataMember]
		[ReadOnly(true)]
		public string ItemserialUpdateuid {
			get { return _itemserialUpdateuid; }
			internal set { if (ChangeField(ref _itemserialUpdateuid, value, "ItemserialUpdateuid", "_itemserialUpdateuid")) OnPropertyChanged("ItemserialUpdateuid"); }
		}

		[DataMember]
		[DisplayColumn("Home Crib", 21)]
		public int? HomeCrib {
			get { return _homeCrib; }
			set { if (ChangeField(ref _homeCrib, value, "HomeCrib", "_homeCrib")) OnPropertyChanged("HomeCrib"); }
		}

		[DataMember]
		public byte? ReturnOption {
			get { return _returnOption; }
			set { if (ChangeField(ref _returnOption, value, "ReturnOption", "_returnOption")) OnPropertyChanged("ReturnOption"); }
		}

		[DisplayColumn("Assembly Status", 13)]
		[DataMember]
		public byte? AssemblyStatus {
			get { return _assemblyStatus; }
			set { if (ChangeField(ref _assemblyStatus, value, "AssemblyStatus", "_assemblyStatus")) OnPropertyChanged("AssemblyStatus"); }
		}

		[DataMember]
		public short? Locked {
			get { return _locked; }
			set { if (ChangeField(ref _locked, value, "Locked", "_locked")) OnPropertyChanged("Locked"); }
		}

		[DataMember]
		[DisplayColumn("Last Issue", 22)]
		[ReadOnly(true)]
		public DateTime? DateLastIssue {
			get { return _dateLastIssue; }
			internal set {
				if (ChangeField(ref _dateLastIssue, value, "DateLastIssue", "_dateLastIssue")) {
					Utilities.StripMilliseconds(ref _dateLastIssue);
					OnPropertyChanged("DateLastIssue");
				}
			}
		}

		[ReadOnly(true)]
		[DataMember]
		public int? AssetNo {
			get { return _assetNo; }
			internal set { if (ChangeField(ref _assetNo, value, "AssetNo", "_assetNo")) OnPropertyChanged("AssetNo"); }
		}

		/// <summary>
		/// Read-only views of the lookup fields filled by SyncInventryLookup.
		/// </summary>
		[DisplayColumn("Description", 4)]
		public string Description1 => _description1;
		public string Description2 => _description2;
		[DisplayColumn("Item Type", 2)]
		public short? ItemType => _itemType;
		[DisplayColumn("Group", 3)]
		public string ItemClass => _itemClass;
		[DisplayColumn("Inv. Comments", -1)]
		public string InvComments => _invComments;
		public short? CertifiedSystem => _certifiedSystem;

		/// <summary>
		/// Gives the mapper direct field access by member name, bypassing ChangeField and
		/// notifications; unknown names go to the base helpers.
		/// </summary>
		object Wilson.ORMapper.IObjectHelper.this[string memberName] {
			get {
				switch (memberName) {
					case "_serialID": return _serialID;
					case "_itemNumber": return _itemNumber;
					case "_cribBin": return _cribBin;
					case "_sequence": return _sequence;
					case "_serialNumber": return _serialNumber;
					case "_status": return _status;
					case "_parentID": return _parentID;
					case "_comments": return _comments;
					case "_statusDate": return _statusDate;
					case "_dateInService": return _dateInService;
					case "_expirationDate": return _expirationDate;
					case "_dateLastCount": return _dateLastCount;
					case "_runUnits": return _runUnits;
					case "_repairCalCycle": return _repairCalCycle;
					case "_serialIDEmployee": return _serialIDEmployee;
					case "_lotNo": return _lotNo;
					case "_itemSerialCost": return _itemSerialCost;
					case "_statusReasonCode": return _statusReasonCode;
					case "_manufacturer": return _manufacturer;
					case "_mfrNumber": return _mfrNumber;
					case "_altScanCode": return _altScanCode;
					case "_itemserialAdddate": return _itemserialAdddate;
					case "_itemserialAdduid": return _itemserialAdduid;
					case "_itemserialUpdatedate": return _itemserialUpdatedate;
					case "_itemserialUpdateuid": return _itemserialUpdateuid;
					case "_homeCrib": return _homeCrib;
					case "_returnOption": return _returnOption;
					case "_assemblyStatus": return _assemblyStatus;
					case "_locked": return _locked;
					case "_dateLastIssue": return _dateLastIssue;
					case "_assetNo": return _assetNo;
					case "_description1": return _description1;
					case "_description2": return _description2;
					case "_itemType": return _itemType;
					case "_itemClass": return _itemClass;
					case "_invComments": return _invComments;
					case "_certifiedSystem": return _certifiedSystem;
					default: return IObjectHelperUnknownGet(memberName);
				}
			}
			set {
				// Nulls are ignored while loading, leaving the field as it was. Each cast unboxes
				// the exact type, so a boxed int written to a short? field throws
				// InvalidCastException.
				if (value == null && IsLoading) return;
				switch (memberName) {
					case "_serialID": _serialID = (string)value; break;
					case "_itemNumber": _itemNumber = (string)value; break;
					case "_cribBin": _cribBin = (string)value; break;
					case "_sequence": _sequence = (short?)value; break;
					case "_serialNumber": _serialNumber = (string)value; break;
					case "_status": _status = (int?)value; break;
					case "_parentID": _parentID = (string)value; break;
					case "_comments": _comments = (string)value; break;
					case "_statusDate": _statusDate = (DateTime?)value; break;
					case "_dateInService": _dateInService = (DateTime?)value; break;
					case "_expirationDate": _expirationDate = (DateTime?)value; break;
					case "_dateLastCount": _dateLastCount = (DateTime?)value; break;
					case "_runUnits": _runUnits = (int?)value; break;
					case "_repairCalCycle": _repairCalCycle = (short?)value; break;
					case "_serialIDEmployee": _serialIDEmployee = (string)value; break;
					case "_lotNo": _lotNo = (int?)value; break;
					case "_itemSerialCost": _itemSerialCost = (decimal?)value; break;
					case "_statusReasonCode": _statusReasonCode = (string)value; break;
					case "_manufacturer": _manufacturer = (string)value; break;
					case "_mfrNumber": _mfrNumber = (string)value; break;
					case "_altScanCode": _altScanCode = (string)value; break;
					case "_itemserialAdddate": _itemserialAdddate = (DateTime?)value; break;
					case "_itemserialAdduid": _itemserialAdduid = (string)value; break;
					case "_itemserialUpdatedate": _itemserialUpdatedate = (DateTime?)value; break;
					case "_itemserialUpdateuid": _itemserialUpdateuid = (string)value; break;
					case "_homeCrib": _homeCrib = (int?)value; break;
					case "_returnOption": _returnOption = (byte?)value; break;
					case "_assemblyStatus": _assemblyStatus = (byte?)value; break;
					case "_locked": _locked = (short?)value; break;
					case "_dateLastIssue": _dateLastIssue = (DateTime?)value; break;
					case "_assetNo": _assetNo = (int?)value; break;
					case "_description1": _description1 = (string)value; break;
					case "_description2": _description2 = (string)value; break;
					case "_itemType": _itemType = (short?)value; break;
					case "_itemClass": _itemClass = (string)value; break;
					case "_invComments": _invComments = (string)value; break;
					case "_certifiedSystem": _certifiedSystem = (short?)value; break;
					default: IObjectHelperUnknownSet(memberName, value); break;
				}
			}
		}

		[Browsable(false)]
		public WORMapperBusinessListBase<LinkedFiles> LinkedFilesList => GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty);

		[ReadOnly(true)]
		[Browsable(false)]
		public WORMapperBusinessListBase<SerialStatusHistory> StatusHistory => GetRelatedChildList<SerialStatusHistory>(StatusHistoryProperty, string.Empty, "StatusDate");

		[ReadOnly(true)]
		[Browsable(false)]
		public WORMapperBusinessListBase<TableAuditHistory> AuditHistory => GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty);

		[Browsable(false)]
		[ReadOnly(true)]
		public WORMapperBusinessListBase<TRANS> TransactionList => GetRelatedChildList<TRANS>(TransactionListProperty);

		public int CompareTo(ItemSerial other)
		{
			// Orders records by serial ID with a culture-aware string comparison; a null ID sorts
			// before any other value.
			return string.Compare(_serialID, other._serialID);
		}

		/// <summary>
		/// Managed property registrations: StatusSetter holds the pending setter, and AssetObject
		/// and Gauge are dependency properties keyed by AssetNo and SerialID.
		/// </summary>
		private static PropertyInfo<IItemSerialStatusSetter> StatusSetterProperty = RegisterProperty<IItemSerialStatusSetter>(new PropertyInfo<IItemSerialStatusSetter>("StatusSetter"));
		private static DependencyPropertyInfo<Asset, int?> AssetObjectProperty = (DependencyPropertyInfo<Asset, int?>)RegisterProperty<Asset>(new DependencyPropertyInfo<Asset, int?>("AssetObject"));
		private static DependencyPropertyInfo<Gauge, string> GaugeObjectProperty = (DependencyPropertyInfo<Gauge, string>)RegisterProperty<Gauge>(new DependencyPropertyInfo<Gauge, string>("Gauge"));
		private static PropertyInfo<PagedEditableRootListBase<TRANS>> PagedTransactionListProperty = RegisterProperty<PagedEditableRootListBase<TRANS>>(new PropertyInfo<PagedEditableRootListBase<TRANS>>("PagedTransactionList"));
		private static PropertyInfo<WORMapperBusinessListBase<WO>> WOListProperty = RegisterProperty<WORMapperBusinessListBase<WO>>(new PropertyInfo<WORMapperBusinessListBase<WO>>("WOList"));
		private static PropertyInfo<WORMapperBusinessListBase<WODefSchedule>> WODefScheduleListProperty = RegisterProperty<WORMapperBusinessListBase<WODefSchedule>>(new PropertyInfo<WORMapperBusinessListBase<WODefSchedule>>("WODefScheduleList"));
		private static PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty = RegisterProperty<WORMapperBusinessListBase<LinkedFiles>>(new PropertyInfo<WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));
		private static PropertyInfo<WORMapperBusinessListBase<SerialStatusHistory>> StatusHistoryProperty = RegisterProperty<WORMapperBusinessListBase<SerialStatusHistory>>(new PropertyInfo<WORMapperBusinessListBase<SerialStatusHistory>>("StatusHistory"));
		private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
		private static PropertyInfo<WORMapperBusinessListBase<TRANS>> TransactionListProperty = RegisterProperty<WORMapperBusinessListBase<TRANS>>(new PropertyInfo<WORMapperBusinessListBase<TRANS>>("TransactionList"));

		/// <summary>
		/// Backed by byte to match the AssemblyStatus column; IsAssemblyStatus treats a null column
		/// as Completed.
		/// </summary>
		public enum AssemblyStatuses : byte
		{
			Completed = 0,
			TransferPending = 1,
			VerifyRequired = 2
		}

		/// <summary>
		/// Values match the 0 to 3 settings described on GetHomeCribReturnOption; a stored 0
		/// (Default) means the global setting is used.
		/// </summary>
		public enum ReturnOptions
		{
			Default = 0,
			HomeCribOnly = 1,
			TransferToHomeCrib = 2,
			ReassignHomeCrib = 3
		}
	}
}
