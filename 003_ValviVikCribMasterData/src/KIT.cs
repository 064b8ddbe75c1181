/*
 * Represents one component line of a kit's bill of materials: which item a kit contains and in
 * what quantity, persisted through the object-relational mapper with business rules. The
 * component's descriptive fields are copied from the component's INVENTRY record whenever the
 * ItemNumber rule runs, and are not edited directly. The component item, the kit item and the
 * extended user data are loaded lazily and cached in the object. Saving a new component, or one
 * whose quantity or item changed, can mark the serialized assembly records of the kit as needing
 * verification. Rule checks are triggered again on property changes and on delete, so the lock
 * state of the kit stays current while editing.
 */
namespace ValviVik.CribMaster.Data {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Properties;
    using Util;
    using Wilson.ORMapper;

    using Csla;
    using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
    using Csla.Core;
    using Csla.Data;
    using Csla.Validation;

    using ValviVik.CribMaster.Util;
	using CsWORM = Csla.WORMapper;

	/// <summary>
	/// One component row of a kit; instances are identified and ordered by Id.
	/// </summary>
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	public class KIT : PersistBase<KIT>, ISupportCustomFields, IPrimaryDescription, ISequence, IObjectHelper, IComparable<KIT> {

		/// <summary>
		/// New rows start with a quantity of one, which meets the minimum-quantity rule added in
		/// AddBusinessRules.
		/// </summary>
		protected override void DataPortal_Create() {
			base.DataPortal_Create();

			Quantity = 1;
		}
        /// <summary>
        /// True only when the copied Serialized value is present and non-zero; null counts as not
        /// serialized.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsSerialized
        {
            get { return (this.Serialized != null && this.Serialized.Value != 0); }
        }

        /// <summary>
        /// A null ItemType is read as 0, so it matches an ItemTypes member whose value is 0, if one
        /// exists.
        /// </summary>
        public bool IsItemType(ItemTypes type)
        {
            return ((short)type)==  this.ItemType.GetValueOrDefault();
        }

        /// <summary>
        /// Copies the extended user data along with the row, so the copy carries its own extension
        /// record instead of sharing the original's.
        /// </summary>
        internal KIT GetCopy()
        {	// protect from direct access from windows form
            var copy = CopyForCreate(true);
            if (this.ExtendUserDataObject != null)
                copy.ExtendUserDataObject = this.ExtendUserDataObject.CopyForCreate(true);

            return copy;
        }

        /// <summary>
        /// Cache of the kit's own INVENTRY record; it is left out of serialization and undo
        /// snapshots, so it is looked up again when needed.
        /// </summary>
        [NonSerialized]
        [NotUndoable]
        private INVENTRY _kitItemObject;

        [System.ComponentModel.Browsable(false)]
        public INVENTRY KitItemObject
        {
            get
            {
                // Looked up by KitNumber, unlike ItemObject, which is looked up by ItemNumber.
                return GetDependencyProperty(INVENTRYObjectProperty, ref _kitItemObject, KitNumber);
            }
        }

        /// <summary>
        /// Falls back to an empty string when the kit item cannot be loaded.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string KitItemDescription
        {
            get { return null == KitItemObject ? string.Empty : KitItemObject.Description1; }
        }


        /// <summary>
        /// Cache of the component's INVENTRY record, also left out of serialization and undo
        /// snapshots.
        /// </summary>
        [NonSerialized]
        [NotUndoable]
        private INVENTRY _ItemObject;

        [System.ComponentModel.Browsable(false)]
        public INVENTRY ItemObject
        {
            get
            {
                // SyncItemLookupFields reads this to copy descriptions, serialization, type and
                // certification onto the row.
                return GetDependencyProperty(ItemObjectProperty, ref _ItemObject, ItemNumber);
            }
        }

        /// <summary>
        /// Loaded on first access and kept in the field manager afterwards, so later changes to
        /// KitNumber or ItemNumber do not select a different record.
        /// </summary>
        public ExtendUserData ExtendUserDataObject {
            get {
                if (!FieldManager.FieldExists(ExtendUserDataObjectProperty))
                {
                    // Matches the record keyed by the kit number and the component item number.
                    ExtendUserData objExtendUserData = ExtendUserData.GetFirst("UDKEY1={0} AND UDKEY2={1}", string.Empty, KitNumber, ItemNumber);
                    if (objExtendUserData == null)
                    {
                        objExtendUserData = ExtendUserData.Create();
                        objExtendUserData.UDKey1 = KitNumber;
                        objExtendUserData.UDKey2 = ItemNumber;
                    }
                    // LoadProperty stores the value without marking the object dirty, so merely
                    // reading this property does not make the row need saving.
                    base.LoadProperty<ExtendUserData>(ExtendUserDataObjectProperty, objExtendUserData);
                }

                return base.GetProperty<ExtendUserData>(ExtendUserDataObjectProperty);
            }
            internal set { base.SetProperty<ExtendUserData>(ExtendUserDataObjectProperty, value); }
        }

		/// <summary>
		/// Counts serial records of the given item whose parent is the given kit serial id.
		/// </summary>
		public static int GetSerializedQuantity(string KitSerialID, string ItemNumber){
			return ItemSerial.Count("ITEMSERIAL.ITEMNUMBER = {0} AND ITEMSERIAL.PARENTID = {1}",ItemNumber, KitSerialID);
		}
		/// <summary>
		/// Sums QUANTITY over every KIT row for the pair, so duplicate component rows add together;
		/// for example, rows of 2 and 3 give 5.
		/// </summary>
		public static int GetBOMQuantity(string KitNumber,string ItemNumber)
		{
			return KIT.Sum<int>("QUANTITY", "KIT.KITNUMBER = {0} AND KIT.ITEMNUMBER = {1}", KitNumber, ItemNumber);
		}

        /// <summary>
        /// Assigns new KitSequence, only when new.
        /// </summary>
        /// <param name="parent"></param>
		public override void OnNewParent(IParent parent) {
            // An existing sequence is kept, so re-parenting does not renumber a row.
            if (!KitSequence.HasValue)
            {
                var inventry = GetBaseObject() as INVENTRY;
                if (inventry != null)
                {
                    // Places the row after the parent's current details; with 3 details the
                    // sequence becomes 4.
                    this.KitSequence = inventry.KitDetails.Count + 1;
                }
            }
		}

        /// <summary>
        /// Sets serialized item status of BOM components to V - 'verification required' if Global
        /// preference "AutoVerificationRequired" is on.  This will make *any* saved BOM change require
        /// verification, whether or not the INVENTRY item is itself flagged for verification.
        /// </summary>
        /// <param name="transaction">Transaction context.</param>
		protected override void OnSelfSaved(CsWORM.TransactionContext transaction) {
            // Runs only for new rows or rows whose quantity or item number changed.
            if (this.IsChangeVerificationRequired())
            {
                // The status update proceeds only when the base object is not an INVENTRY.
                if (!((GetBaseObject() as INVENTRY) is INVENTRY))
                {
                    // The preference defaults to on when it is not set.
                    bool autoVerify = Util.GlobalSettingsCache.Get("Options", "AutoVerificationRequired", true);
                    if (autoVerify)
                    {
                        // Marks serial records of this row's kit as requiring verification, inside
                        // the same transaction as the save.
                        KIT.SetAssemblyStatusForKit(transaction, KitNumber, ItemSerial.AssemblyStatuses.VerifyRequired);
                    }
                }
            }
		}

        /// <summary>
        /// Checked by field name, so only _quantity and _itemNumber changes count; edits to
        /// description or sequence do not.
        /// </summary>
        internal bool IsChangeVerificationRequired()
        {
            return ((this.IsNew == true) || (this.IsDirtyField("_quantity") == true) || (this.IsDirtyField("_itemNumber") == true));
        }

        /// <summary>
        /// Chooses between the one-level and the hierarchical update before delegating to the
        /// private overload.
        /// </summary>
        public static void SetAssemblyStatusForKit(CsWORM.TransactionContext context, string KitItemNumber, ItemSerial.AssemblyStatuses nAssemblyStatus)
        {
            // On Oracle the kit's SERIALIZED flag decides; on other databases the one-level update
            // is always used.
            bool isSerialized;
            //0 get if kit is serialized, which depends on the question of if data is loaded
            if (context.IsOracleDatabase() == true)
                //if "True" is also retured here, we will not clear previous kit level on Oracle. (Bug 3354 - Bill of materials and oracle 10g )
                isSerialized = INVENTRY.GetField<bool>("SERIALIZED", KitItemNumber);
            else
                isSerialized = true;

            // The flag is passed as bOneLevel: for example, on Oracle a non-serialized kit gives
            // false and takes the hierarchical path.
            SetAssemblyStatusForKit(context, KitItemNumber, nAssemblyStatus, isSerialized);
        }

        //// for most databases, this method does not require any recursive assembly status update. 
        //// Therefore, most of the time, this method is used with bOneLevel parameter as false. 
        private static void SetAssemblyStatusForKit(CsWORM.TransactionContext context, string KitItemNumber, ItemSerial.AssemblyStatuses nAssemblyStatus, bool bOneLevel)
        {
            // Updates serial records whose item number is the kit itself.
            if (bOneLevel == true)
            {
                //1 update Itemserial for this Kit
                context.ExecuteCommand("UPDATE ItemSerial set AssemblyStatus={0} where ItemNumber = {1} ", (byte)nAssemblyStatus, KitItemNumber);
            }

            //2 update Itemserial for all parent Kit. 
            if (context.IsOracleDatabase() == true)
            {
                //// only for oracle,  do we need to clear the assembly status. That's the reason bug 3354 is logged. 
                //// The preventing of Oracle to clear the assembly status is not a code issue. It's the feature of Oracle hierarchical query 
                //// with extra conditions already set on Kit table. Put this to an independent data provider is a better solution. 
                if (bOneLevel == false && nAssemblyStatus == ItemSerial.AssemblyStatuses.VerifyRequired)
                {
                    // The hierarchical query starts at rows where the kit appears as a component
                    // and climbs through each enclosing kit, so every ancestor kit's serial
                    // records get the status; it runs only on Oracle, only without the one-level
                    // update, and only for VerifyRequired.
                    context.ExecuteCommand(
                        "UPDATE ItemSerial set AssemblyStatus={0} where ItemNumber IN (select kitnumber from kit start with itemnumber = {1} connect by itemnumber = prior kitnumber)"
                        , (byte)nAssemblyStatus, KitItemNumber);
                }
            }
        }

		/// <summary>
		/// The comparison ignores case; key propagation for other columns is left to the base
		/// class.
		/// </summary>
		protected override void SetForeignKey(CsWORM.Util.ReferentialIntegrityRule rule, object key) {
			// itemnumber is not a foreign key...
			if (!rule.ForeignColumnName.Equals("ItemNumber",StringComparison.OrdinalIgnoreCase))
				base.SetForeignKey(rule, key);
		}
		
        /// <summary>
        /// The lookup counts as dirty when a new row already has an item number or when the item
        /// number changed, which is when copied item fields need refreshing.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
		protected override bool IsDirtyLookup {
			get {
				return (IsNew && !string.IsNullOrEmpty(this._itemNumber)) || IsDirtyField("_itemNumber");
			}
		}


        /// <summary>
        /// Returns the kit item's bins, or null when the kit item or its bin list is missing.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public System.Collections.Generic.IList<ValviVik.CribMaster.Data.STATION> KitBinCollection
        {
            get
            {
                if(this.KitItemObject != null && this.KitItemObject.BinCollection!= null)
                    return this.KitItemObject.BinCollection ;
                return null;
            }
        }


        /// <summary>
        /// KitNumber and ItemNumber must be non-empty and Quantity at least 1; copying item fields,
        /// the duplicate warning and the lock check are registered as rules, so they run whenever
        /// those properties are checked.
        /// </summary>
        protected override void AddBusinessRules() {
			base.AddBusinessRules();

			// required fields
			ValidationRules.AddRule(CommonRules.StringRequired, "KitNumber");
			ValidationRules.AddRule(CommonRules.StringRequired, "ItemNumber");
            // Uses the nullable minimum rule because Quantity is short?.
            ValidationRules.AddRule(CustomRules.NullableMinValue<short>, new CommonRules.MinValueRuleArgs<short>("Quantity", 1));

			// auto-sync description from inventry
			ValidationRules.AddRule<KIT>(SyncItemLookupFields, "ItemNumber");

            // accidental duplicate items may cause program malfunction later on, like in assembly
            ValidationRules.AddRule<KIT>(WarnDuplicateItem, "ItemNumber");

            // if target kit item is locked or inactive, disallow any action that may result in data being updated (not including preview)
            ValidationRules.AddRule<KIT>(LockedOrInactiveCertifiedSystem, "KitNumber");
		}
		
        // trigger validation of 'KitNumber' for certain 'lock-sensitive' properties (to appropriately enable/disable the save button, when needed)
		protected override void OnPropertyChanged(string propertyName) {
			// Any change other than to KitNumber re-checks KitNumber, because the lock rule
			// depends on whether the row is dirty, new or deleted.
			base.OnPropertyChanged(propertyName);

            if (!string.IsNullOrEmpty(propertyName) && propertyName != "KitNumber")
				ValidationRules.CheckRules("KitNumber");
		}
		
        // trigger validation of 'KitNumber' on 'Delete' (to appropriately enable/disable the save button, when needed)
		public override void Delete() {
			// Re-checking after the base delete lets the lock rule see IsDeleted, so deleting a
			// row of a locked kit is reported as invalid.
			base.Delete();

			// if already deleted, don't change it..
 			if (!IsNew) 
				ValidationRules.CheckRules("KitNumber");
		}

        /// <summary>
        /// Reports another row in the same kit with the same item number as a warning rather than
        /// an error.
        /// </summary>
        protected static bool WarnDuplicateItem(KIT target, RuleArgs e)
        {
            bool isValid = true;
            // Rows without an item number, or not attached to an INVENTRY parent, are never
            // flagged.
            if (!string.IsNullOrEmpty(target.ItemNumber))
            {
                INVENTRY inventry = target.GetBaseObject() as INVENTRY;
                if (inventry != null)
                {
                    // Comparison is ordinal and case-sensitive, so "ab" and "AB" are not treated
                    // as duplicates.
                    foreach (KIT detailKit in inventry.KitDetails)
                    {
                        if (detailKit.ItemNumber == target.ItemNumber)
                        {
                            // Reference equality skips the row being checked, which is itself in
                            // KitDetails.
                            if (!Object.ReferenceEquals(target, detailKit))
                            {
                                e.Description = string.Format("Duplicate item number '{0}' in kit may cause malfunction", target.ItemNumber);
                                e.Severity = RuleSeverity.Warning;
                                isValid = false;
                                break;
                            }
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Acts as a rule only to copy the component's lookup fields onto the row; it always
        /// returns true.
        /// </summary>
        protected static bool SyncItemLookupFields(KIT target, RuleArgs e)
        {
            bool isValid = true;
            // auto-sync description from inventry
            if (!string.IsNullOrEmpty(target.ItemNumber) && target.ItemObject != null)
            {
                // Writes backing fields directly, so no change notifications are raised and the
                // row is not marked dirty by the copy.
                target._description1 = target.ItemObject.Description1;
                target._description2 = target.ItemObject.Description2;
                target._serialized = target.ItemObject.Serialized;
                target._itemType = target.ItemObject.ItemType;
                target._certifiedSystem = target.ItemObject.CertifiedSystem;
            }
            else
            {
                // Clears the copied fields when there is no item number or the item cannot be
                // found, so stale descriptions never remain.
                target._description1 = null;
                target._description2 = null;
                target._serialized = null;
                target._itemType = null;
                target._certifiedSystem = null;
            }

            return isValid;
        }

        /// <summary>
        /// Blocks saving changes to a kit that is certified or inactive.
        /// </summary>
        protected static bool LockedOrInactiveCertifiedSystem(KIT target, RuleArgs e)
        {
            bool isValid = true;
            // Unchanged, existing rows always pass, so a locked kit can still be shown.
            if (target.IsNew || target.IsDirtyProperty(false) || target.IsDeleted)
            {   
                // Prefers the parent INVENTRY already in memory and falls back to loading the kit
                // item by KitNumber.
                INVENTRY rootKitItem = target.GetBaseObject() as INVENTRY;
                if (rootKitItem == null)
                    rootKitItem = target.KitItemObject;

                // CertifiedSystem must equal exactly 1 to lock; other values, including null, do
                // not.
                if (rootKitItem != null && (rootKitItem.CertifiedSystem == 1 || rootKitItem.InactiveItem == true))
                {
                    e.Description = string.Format(Properties.Resource.IDS_MSG_KITLOCKED, target.KitNumber);
                    isValid = false;
                }
            }
            return isValid;
        }


		#region IPrimaryDescription Implementation
		// a human-readable name
		string IPrimaryDescription.PrimaryDescription {
			get {
				// With KitNumber "K1", ItemNumber "A", Description1 "Bolt" and no quantity, this
				// gives "Kit 'K1' component item 'A - Bolt', quantity 0".
				return string.Format("Kit '{0}' component item '{1} - {2}', quantity {3}"
					, KitNumber
					, ItemNumber
					, Description1
                    , Quantity.GetValueOrDefault(0));
			}
		}
		#endregion
		#region Sequence implementation

		/// <summary>
		/// A null KitSequence is reported as 0.
		/// </summary>
		int ISequence.Sequence {
            get { return KitSequence.GetValueOrDefault(0); }
			set { KitSequence = value; }
		}
		#endregion
		#region Properties

		#region Backing Fields
        /// <summary>
        /// Field names here are the member names used by the IObjectHelper indexer and by the
        /// dirty-field checks, so renaming one requires updating both.
        /// </summary>
        private int _id;
        private string _kitNumber;
        private string _kitDescription;
        private string _itemNumber;
        private short? _quantity;
        private int? _kitSequence;
        private DateTime? _kitAdddate;
        private string _kitAdduid;
        private DateTime? _kitUpdatedate;
        private string _kitUpdateuid;
        /// <summary>
        /// These five fields are copies from the component's INVENTRY record, filled by
        /// SyncItemLookupFields or by data load, and have only getters.
        /// </summary>
        private string _description1;
        private string _description2;
        private int? _serialized;
        private short? _itemType;
        private short? _certifiedSystem;
		#endregion
        /// <summary>
        /// Each setter below does nothing when the value is unchanged; otherwise it reports the old
        /// value and field name before assigning and raises the change afterwards.
        /// </summary>
        [ReadOnly(true)]
		[DisplayColumn("No.", 9)]
        [System.ComponentModel.DataObjectField(true,true)]
        public int Id {
			get { return _id; }
            internal set {
				if (_id != value) {
                    OnPropertyChanging("Id", _id, "_id");
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }
        }
        [ReadOnly(true)]
        public string KitNumber {
            get { return _kitNumber; }
            internal set {
                if (_kitNumber != value) {
                    OnPropertyChanging("KitNumber", _kitNumber, "_kitNumber");
                    _kitNumber = value;
                    OnPropertyChanged("KitNumber");
                }
            }
        }
        [DisplayColumn("Kit Description", 5)]
        public string KitDescription {
            get { return _kitDescription; }
            set {
                if (_kitDescription != value) {
                    OnPropertyChanging("KitDescription", _kitDescription, "_kitDescription");
                    _kitDescription = value;
                    OnPropertyChanged("KitDescription");
                }
            }
        }
        [DisplayColumn("Item", 0)]
        public string ItemNumber {
            get { return _itemNumber; }
            set {
                if (_itemNumber != value) {
                    OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
                    _itemNumber = value;
                    OnPropertyChanged("ItemNumber");
                }
            }
        }
        [DisplayColumn("Qty", 4)]
        public short? Quantity {
            get { return _quantity; }
            set {
                if (_quantity != value) {
                    OnPropertyChanging("Quantity", _quantity, "_quantity");
                    _quantity = value;
                    OnPropertyChanged("Quantity");
                }
            }
        }
        [DisplayColumn("Sequence", 6)]
        public int? KitSequence {
            get { return _kitSequence; }
            set {
                if (_kitSequence != value) {
                    OnPropertyChanging("KitSequence", _kitSequence, "_kitSequence");
                    _kitSequence = value;
                    OnPropertyChanged("KitSequence");
                }
            }
        }
        /// <summary>
        /// Milliseconds are stripped after the equality test, so a value differing only in
        /// milliseconds still raises a change.
        /// </summary>
        public DateTime? KitAdddate {
            get { return _kitAdddate; }
            set {
                if (_kitAdddate != value) {
                    OnPropertyChanging("KitAdddate", _kitAdddate, "_kitAdddate");
                    _kitAdddate = value;
                    // Keeps stored timestamps at whole seconds.
                    Utilities.StripMilliseconds(ref _kitAdddate);
                    OnPropertyChanged("KitAdddate");
                }
            }
        }
        public string KitAdduid {
            get { return _kitAdduid; }
            set {
                if (_kitAdduid != value) {
                    OnPropertyChanging("KitAdduid", _kitAdduid, "_kitAdduid");
                    _kitAdduid = value;
                    OnPropertyChanged("KitAdduid");
                }
            }
        }
        public DateTime? KitUpdatedate {
            get { return _kitUpdatedate; }
            set {
                if (_kitUpdatedate != value) {
                    OnPropertyChanging("KitUpdatedate", _kitUpdatedate, "_kitUpdatedate");
                    _kitUpdatedate = value;
                    Utilities.StripMilliseconds(ref _kitUpdatedate);
                    OnPropertyChanged("KitUpdatedate");
                }
            }
        }
        public string KitUpdateuid {
            get { return _kitUpdateuid; }
            set {
                if (_kitUpdateuid != value) {
                    OnPropertyChanging("KitUpdateuid", _kitUpdateuid, "_kitUpdateuid");
                    _kitUpdateuid = value;
                    OnPropertyChanged("KitUpdateuid");
                }
            }
        }

        [DisplayColumn("Description", 2)]
        public string Description1
        {
            get { return _description1; }
        }

        public string Description2
        {
            get { return _description2; }
        }
        [DisplayColumn("Serialized", 8)]
        public int? Serialized
        {
            get { return _serialized; }
        }
        [DisplayColumn("Type", 3)]
        public short? ItemType
        {
            get { return _itemType; }
        }
        public short? CertifiedSystem
        {
            get { return _certifiedSystem; }
        }
        #endregion
		

		#region Constructors

		/// <summary>
		/// Parameterless constructor for the data portal and the mapper.
		/// </summary>
		protected KIT() {}
		public KIT(bool startTracking) : base(startTracking) {}
		#endregion


		#region PersistentObject Required Interface Implementation

		/// <summary>
		/// The key is the database identity held in _id.
		/// </summary>
		public override object GetPrimaryKeyValue() {
			return _id;
		}
		/// <summary>
		/// Must match the indexer key for the identity field.
		/// </summary>
		protected override string GetPrimaryKeyMember() {
			return "_id";
		}
		#endregion

		#region IObjectHelper Members

		/// <summary>
		/// Gives the mapper access to fields by name; names not listed are handed to the base
		/// helper.
		/// </summary>
		object IObjectHelper.this[string memberName] {
			get {
				switch (memberName) {
					case "_id":
						return _id;
					case "_kitNumber":
						return _kitNumber;
					case "_kitDescription":
						return _kitDescription;
					case "_itemNumber":
						return _itemNumber;
					case "_quantity":
						return _quantity;
					case "_kitSequence":
						return _kitSequence;
					case "_kitAdddate":
						return _kitAdddate;
					case "_kitAdduid":
						return _kitAdduid;
					case "_kitUpdatedate":
						return _kitUpdatedate;
					case "_kitUpdateuid":
						return _kitUpdateuid;
					case "_description1":
						return _description1;
					case "_description2":
						return _description2;
					case "_serialized":
						return _serialized;
					case "_itemType":
						return _itemType;
                    case "_certifiedSystem":
                        return _certifiedSystem;
                    default:
                        return IObjectHelperUnknownGet(memberName);
				}
			}
			// A null read during loading leaves the field's current value in place.
			set {
				// ignore nulls during data load; nulls can arise if column definition doesn't allow nulls but database contains nulls
				if (value == null && base.IsLoading)
					return;

				// Each value must already be boxed as the field's type; unboxing a different
				// numeric type throws InvalidCastException.
				switch (memberName) {
					case "_id":
						_id = (int)value;
						break;
					case "_kitNumber":
						_kitNumber = (string)value;
						break;
					case "_kitDescription":
						_kitDescription = (string)value;
						break;
					case "_itemNumber":
						_itemNumber = (string)value;
						break;
					case "_quantity":
						_quantity = (short?)value;
						break;
					case "_kitSequence":
                        _kitSequence = (int?)value;
						break;
					case "_kitAdddate":
						_kitAdddate = (DateTime?)value;
						break;
					case "_kitAdduid":
						_kitAdduid = (string)value;
						break;
					case "_kitUpdatedate":
						_kitUpdatedate = (DateTime?)value;
						break;
					case "_kitUpdateuid":
						_kitUpdateuid = (string)value;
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
                    case "_certifiedSystem":
                        _certifiedSystem = (short?)value;
                        break;
                    default:
                        // Unlisted names go to the base helper instead of failing here.
                        IObjectHelperUnknownSet(memberName, value);
                        break;
				}
			}
		}

		#endregion

        /// <summary>
        /// Returns the collection of AuditHistory records for the Kit
        /// </summary>
        [ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public CsWORM.WORMapperBusinessListBase<TableAuditHistory> AuditHistory
        {
            // Loaded through the base related-child mechanism on request.
            get
            {
                return base.GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty);
            }
        }

        /// <summary>
        /// Orders rows by Id, ascending; other must not be null, because its _id is read directly.
        /// </summary>
        public int CompareTo(KIT other)
        {
            int result;
            if (_id == other._id)
                result = 0;
            else if (_id > other._id)
                result = 1;
            else
                result = -1;
            return result;
        }

        #region Dependency Property

        /// <summary>
        /// The registered names match the property names that read through these descriptors.
        /// </summary>
        private static CsWORM.DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty = (CsWORM.DependencyPropertyInfo<INVENTRY, string>)RegisterProperty(new CsWORM.DependencyPropertyInfo<INVENTRY, string>("KitItemObject"));
        private static CsWORM.DependencyPropertyInfo<INVENTRY, string> ItemObjectProperty = (CsWORM.DependencyPropertyInfo<INVENTRY, string>)RegisterProperty(new CsWORM.DependencyPropertyInfo<INVENTRY, string>("ItemObject"));
        /// <summary>
        /// Holds the lazily created extended user data record for the row.
        /// </summary>
        private static PropertyInfo<ExtendUserData> ExtendUserDataObjectProperty = RegisterProperty<ExtendUserData>(new PropertyInfo<ExtendUserData>("ExtendUserDataObject"));

        // history list is a standard (non-dependency) property (requires explicit loading)
        private static PropertyInfo<CsWORM.WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<CsWORM.WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<CsWORM.WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
		#endregion
    }
}
