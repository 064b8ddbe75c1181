/*
 * Defines the bin (STATION) business object: creating bins, generating their keys, saving them and
 * working out the values derived from its fields. A new bin gets default stock settings, then a
 * CribBin key built from its crib and the crib's next sequence bin, either when it is created or
 * when it gets a parent. Saving first sets the recalculation flags in CheckForceRecalc, then
 * OnSave writes TotalPrice and advances the crib's sequence bin, and OnSaved either applies a
 * pending quantity change or queues a delayed bin update. The inventory item the bin points to
 * supplies cached lookup fields and also decides, in item-centric cribs, whether the bin is
 * primary or secondary.
 */
using System;
using System.Security.Principal;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;

using Csla;
using Csla.Validation;
using Csla.WORMapper.Util;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
    #region STATION class

    /// <summary>
    /// Inventory Station business object (STATION.cs)
    /// </summary>
    [Serializable]
    [PermissionAttribute(Csla.WORMapper.Util.PermissionType.Delete, "Crib/Bin:Delete Crib/Bin")]
    [PermissionAttribute(Csla.WORMapper.Util.PermissionType.Add, "Crib/Bin:Add Crib/Bin")]
    [PermissionAttribute(Csla.WORMapper.Util.PermissionType.Edit, "Crib/Bin:Edit Crib/Bin")]
    [PermissionAttribute(Csla.WORMapper.Util.PermissionType.View, "Crib/Bin:View Crib/Bin")]
    [DisplayName("Bin")]
    [DataObject(true)]
    [DataContractAttribute()]
    public partial class STATION : PersistBase<STATION>, ISupportCustomFields, ICribContext, IObjectSetKey, IAcceptRfidAssignment, IPrimaryDescription, ICheckDeleteConstraint, IActiveRecord, ISiteIDContext, ILinkedFiles
    {
        #region Business Methods

        /// <summary>
        /// SQL fragment that keeps rows whose BinType is NULL or anything other than 1, so that
        /// rows with no bin type stay in the result.
        /// </summary>
        public const string FilterExcludeTempBins = " (BinType IS NULL OR BinType <> 1) ";
        /// <summary>
        /// Left out of undo snapshots and of serialization, so this value does not travel with the
        /// object through the data portal.
        /// </summary>
        [NotUndoable, NonSerialized]
        AltVendor _primaryVendor;
        public static STATION Create(Csla.WORMapper.KeyGenerateType keyType)
        {
            return DataPortal.Create<STATION>(new WORMapperBusinessBase<STATION>.CreateCriteria(keyType));
        }
        /// <summary>
        /// Creates the bin with a provided key type so that no key is made yet, sets the crib, and
        /// only then generates the key, so the key is built from the requested crib and not the
        /// current one.
        /// </summary>
        public static STATION Create(int nCrib)
        {
            STATION theBin = Create(Csla.WORMapper.KeyGenerateType.provided);
            theBin.Crib = (short)nCrib;
            theBin.GenerateKey();
            return theBin;
        }
        /// <summary>
        /// DataPortal_Create
        /// </summary>
        protected override void DataPortal_Create()
        {
            // The base create runs first, and the stock defaults below then overwrite whatever it
            // set; order point, order quantity, safety stock and monthly usage start at 1, and the
            // quantities start at 0.
            base.DataPortal_Create();
            #region initial bin values
            this.BinType = (byte)BinTypes.Normal;
            this.StopOrdering = false;
            this.StopIssue = false;
            this.BinQuantity = 0;
            this.ForceOrder = 0;
            this.MonthlyUsage = 1;
            this.OnOrder = 0;
            this.OrderNowQuantity = 0;
            this.OrderPoint = 1;
            this.OrderQuantity = 1;
            this.PendingRework = 0;
            this.Quantity = 0;
            this.SafetyStock = 1;
            this.StopOrdering = false;
            this.UsageThisMonth = 0;
            #endregion
        }

        /// <summary>
        /// Create retrieves a new object based on the supplied inventory item
        /// </summary>
        public static STATION CreateFromItem(INVENTRY item)
        {
            // After the item number and item object are set, MarkClean clears the dirty state, so
            // assigning the item does not on its own count as an edit.
            STATION theBin = WORMapperBusinessBase<STATION>.Create();
            theBin.Item = item.ItemNumber;
            theBin.InventoryItem = item;
            theBin.MarkClean();
            return theBin;
        }

        /// <summary>
        /// Create a bin for reworkables
        /// </summary>
        public STATION CreateReworkBin()
        {
            STATION reworkBin = null;

            if (String.IsNullOrEmpty(Item))
                throw new Exception(Properties.Resource.IDS_BINISNOTASSOCIATEDWITHANITEM);

            if (ItemType != (short)1)
                throw new Exception(Properties.Resource.IDS_BINISNOTASSOCIATEDWITHANITEM);

            return reworkBin;
        }
        #region NewCribBin

        /// <summary>
        /// Key precheck handed to the key generator: it rejects a candidate CribBin that a sibling
        /// in the same parent list already uses, so bins that are added but not yet saved do not
        /// collide; a bin with no list parent accepts any candidate.
        /// </summary>
        bool PrecheckNewCribBin(string cribBin)
        {
            bool bSuccess = true;
            WORMapperBusinessListBase<STATION> siblings = null;
            if (Parent is WORMapperBusinessListBase<STATION>)
            {
                siblings = (WORMapperBusinessListBase<STATION>)Parent;
                if (siblings.ContainsKey(cribBin))
                    bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Loads NewCribBin or NewPrimaryCribBin
        /// </summary>
        protected override bool GenerateKey()
        {
            // A crib of 0 means none has been chosen, so the current crib number is used in its
            // place.
            if (this.Crib == 0)
            {
                this.Crib = (short)ValviVik.CribMaster.Data.Crib.CurrentCribNo;
            }
            // A key is generated only when Bin is empty and the crib object can be loaded;
            // otherwise CribBin is left alone, but the method still returns true.
            if (String.IsNullOrEmpty(Bin) && CribObject != null)
            {
                // Example: crib 5 and a NextSeqBin of A001 give a candidate built by GetCribBin
                // from the two; if a sibling holds it, the helper keeps incrementing the candidate
                // until the precheck accepts one or it runs out of attempts.
                string nextBin = this.CribObject.NextSeqBin;
                string cribBin = GetCribBin(this.Crib, nextBin);
                KeyGeneratorHelper helper = new KeyGeneratorHelper { PrecheckKey = PrecheckNewCribBin };
                if (Parent is System.Collections.IList)
                {
                    //We need to allow for the possibility that user created a number of stations without saving.
                    helper.CollisionRetryAttempts = Math.Max(helper.CollisionRetryAttempts, ((System.Collections.IList)Parent).Count + 1);
                }
                // CribBin and Bin are set only when a free key was found; if not, both keep their
                // earlier values.
                if (helper.CollisionIncrementKey<STATION>(ref cribBin))
                {
                    this.CribBin = cribBin;
                    this.Bin = BinOf(cribBin);
                }
                // Caches an empty original value for _cribBin, so the key field is listed among
                // the dirty fields and gets written.
                CacheValue("_cribBin", String.Empty); // force _cribBin to be in dirty fields list
            }

            return true;
        }
        #endregion
        /// <summary>
        /// For a new bin the parent is handled first: a CribSpace base object sets up the bin
        /// itself, and otherwise a key is generated at once if the bin still has none.
        /// </summary>
        public override void OnNewParent(Csla.Core.IParent parent)
        {
            base.OnNewParent(parent);
            if (IsNew)
            {
                CribSpace cribSpace = GetBaseObject() as CribSpace;
                if (cribSpace != null)
                {
                    cribSpace.InitializeNewBin(this);
                }
                //If we assign a parent using the setter then GenerateKey won't be called until after POC. 
                //Just call it here to be safe.
                else if (String.IsNullOrEmpty(Bin))
                {
                    GenerateKey();
                }
            }
        }

        /// <summary>
        /// Serial-number children get this bin's item number copied in, besides the foreign key the
        /// base class sets.
        /// </summary>
        public override void SetChildForeignKey(ISimpleTransaction child)
        {
            base.SetChildForeignKey(child);
            if (child is ItemSerial)
            {
                ((ItemSerial)child).ItemNumber = Item;
            }
        }

        #region Save
        /// <summary>
        /// Recalculation flags have to be set before the base save, because OnSaved reads them and
        /// then resets them.
        /// </summary>
        public override STATION Save()
        {
            CheckForceRecalc();
            return base.Save();
        }
        /// <summary>
        /// Flags are added only for a dirty bin on the client, and not in a process whose APPID
        /// ends in CMServer; they are OR-ed in, so repeated calls before a save keep adding to the
        /// same set.
        /// </summary>
        internal void CheckForceRecalc()
        {
            if (this.IsDirty && Csla.ApplicationContext.LogicalExecutionLocation == Csla.ApplicationContext.LogicalExecutionLocations.Client)
            {
                object appId = Csla.ApplicationContext.ClientContext["APPID"];
                //This is just optimization - skip this check in the CMSERVER process
                if (appId == null || !appId.ToString().EndsWith("CMServer"))
                {
                    // Any edit queues a recalculation of order need, plant quantity and new-stock
                    // values; a new bin also queues a rebuild of its lead time.
                    _ForceRecalc |= DelayedUpdateFlags.ComputeOrderNeed | DelayedUpdateFlags.ResetPlantQuantity | DelayedUpdateFlags.UpdateNewStockOf;
                    if (this.IsNew)
                        _ForceRecalc |= DelayedUpdateFlags.RebuildLeadTime;
                }
            }
        }

        protected override void OnSave(TransactionContext transaction)
        {
            base.OnSave(transaction);
            // The stock in the bin at the bin's issue price, written with every write of the bin
            // (Quantity, with what is checked out, the database keeps).
            TotalPrice = BinQuantity.GetValueOrDefault() * IssuePrice;
            #region NextSeqBin
            // Only new bins that are not temporary move the crib's sequence forward, and the crib
            // is updated inside the same transaction as the bin.
            if (this.IsNew && BinType != (byte)BinTypes.Temporary)
            {
                string nextBin = KeyGenerator.GenerateNextKeyValue(this.Bin);

                // A generated next key that is longer than the crib's NextSeqBin column is stored
                // as null; a null or empty result is stored as it is.
                if (string.IsNullOrEmpty(nextBin) || nextBin.Length <= DatabaseHelper.GetColumnSize(typeof(Crib), "NextSeqBin"))
                    CribObject.NextSeqBin = nextBin;
                else
                    CribObject.NextSeqBin = null;
                CribObject.Update(transaction);
            }
            #endregion
            #region change bin quantity
            // When the bin quantity has changed or a quantity changer is pending, the loaded
            // transaction list is dropped by being set to null.
            if (IsDirtyField("_binQuantity") || this.BinQuantityChanger != null)
            {
                LoadProperty<WORMapperBusinessListBase<TRANS>>(TransactionListProperty, (WORMapperBusinessListBase<TRANS>)null);
            }
            #endregion
        }

        /// <summary>
        /// A pending quantity changer makes the bin dirty even when none of its fields changed, so
        /// Save still goes ahead and OnSaved can apply the change.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                return base.IsDirty || BinQuantityChanger != null;
            }
        }

        [Browsable(false)]
        protected override bool IsDirtyLookup
        {
            get
            {
                // The item lookup counts as dirty for a new bin that has an item, or for any bin
                // whose item field was edited.
                return (IsNew && !string.IsNullOrEmpty(_item)) || IsDirtyField("_item");
            }
        }

        public override ForeignKeyReferenceList GetReferenceList()
        {
            return base.GetReferenceList();
        }


        /// <summary>
        /// Information-level broken rules are removed once the save is done. A pending quantity
        /// changer is written in the same transaction and the bin is then refreshed; only when
        /// there is no changer are the queued recalculation flags handed to DelayedUpdateBin. The
        /// flags are cleared in every case.
        /// </summary>
        protected override void OnSaved(TransactionContext transaction)
        {
            if (this.BrokenRulesCollection.Count > 0)
                BrokenRulesAnalyzer.ClearBrokenRules(this.BrokenRulesCollection, RuleSeverity.Information);
            if (BinQuantityChanger != null)
            {
                BinQuantityChanger.Update(transaction);
                BinQuantityChanger = null;
                Refresh(this);
            }
            else if (_ForceRecalc != DelayedUpdateFlags.None)
            {
                this.DelayedUpdateBin(_ForceRecalc);
            }
            _ForceRecalc = DelayedUpdateFlags.None;
        }
        protected override void OnChildChanged(object source, System.ComponentModel.PropertyChangedEventArgs propertyArgs, System.ComponentModel.ListChangedEventArgs listArgs)
        {
            base.OnChildChanged(source, propertyArgs, listArgs);
            // When a quantity-change child changes, the rules tied to BinQuantityChanger are run
            // again so that the bin's validity follows the child.
            if (source is IBinQuantityChange)
            {
                ValidationRules.CheckRules("BinQuantityChanger");
            }
        }

        public override void RenameReferences(TransactionContext transaction, object previousKeyValue)
        {
            // The bin's new key value, which every rule update below writes in place of the
            // previous key.
            Wilson.ORMapper.Internals.EntityKey thisWithKey = new Wilson.ORMapper.Internals.EntityKey(transaction.ObjectSpace.Context, this, true);

            // The mapping keys STATION on CribBin alone: the previous key is read as the old CribBin
            // and its crib, whose element at index 1 is used below as the old HomeCrib value for ItemSerial.
            if (!(previousKeyValue is object[]))
                previousKeyValue = new object[] { previousKeyValue, CribOf((string)previousKeyValue) };
            object prevWithoutCrib = ((object[])previousKeyValue)[1];
            // Transaction rows that refer to CribBin are updated by direct SQL, which also
            // rewrites their crib, station and bin columns; these rows do not go through the
            // rule's own rename. Serial-number rows get a direct SQL update and then the rule's
            // rename, and every other rule uses only its rename.
            foreach (ReferentialIntegrityRule rule in ReferentialIntegrityRules)
            {
                if (rule.ForeignType == typeof(TRANS) && rule.FirstForeignColumnName.Equals("CribBin", StringComparison.OrdinalIgnoreCase))
                {
                    SQLFilterBuilder whereClause = rule.GetWhereClause(previousKeyValue, transaction.ObjectSpace, false);
                    var trans_lot_size = DatabaseHelper.GetColumnSize(typeof(TRANS), "Station");
                    SQLFilterBuilder filter = new SQLFilterBuilder();
                    // The station column gets the crib formatted to at least two digits (crib 5
                    // becomes 05) when the column is at least as wide as the crib's digit count;
                    // otherwise it is set to NULL.
                    if (trans_lot_size >= (this.Crib.ToString().Length))
                        filter.AppendFormat("UPDATE TRANS SET CRIB={0}, STATION = {1}, bin={2}, CribBin={3} WHERE ", this.Crib, this.Crib.ToString("D2"), this.Bin, this.CribBin);
                    else
                        filter.AppendFormat("UPDATE TRANS SET CRIB={0}, STATION = NULL, bin={1}, CribBin={2} WHERE ", this.Crib, this.Bin, this.CribBin);
                    filter.Append(whereClause);
                    transaction.ExecuteCommand(filter.GetFilterString(), filter.Parameters);
                }
                else
                {
                    if (rule.ForeignType == typeof(ItemSerial) && rule.FirstForeignColumnName.Equals("CribBin", StringComparison.OrdinalIgnoreCase))
                    {
                        SQLFilterBuilder whereClause = rule.GetWhereClause(previousKeyValue, transaction.ObjectSpace, false);
                        SQLFilterBuilder filter = new SQLFilterBuilder();
                        // Serial rows are matched on their old home crib as well as on the rule's
                        // clause, and are moved to this bin's crib and CribBin.
                        filter.AppendFormat("UPDATE ITEMSERIAL SET HOMECRIB={0}, CribBin={1} WHERE HomeCrib={2} AND ", this.Crib, this.CribBin, prevWithoutCrib);
                        filter.Append(whereClause);
                        transaction.ExecuteCommand(filter.GetFilterString(), filter.Parameters);
                    }
                    rule.RenameReferences(previousKeyValue, thisWithKey.Value, transaction);
                }
            }
        }

        #endregion
        #region Quantity Changing
        /// <summary>
        /// The factory for the QuantityChangeXX classes
        /// </summary>
        static QuantityChangeFactory _QuantityChangeFactory;

        #region DelayedUpdateBin
        /// <summary>
        /// Delayed Update Bin extended properties.
        /// </summary>
        /// <param name="CribBin">CribBin</param>
        public static void DelayedUpdateBin(string CribBin, DelayedUpdateFlags flags)
        {
            // Passes the bin key and the flags, with 0 as the second argument, on to the shared
            // delayed-update routine; nothing is computed here.
            MarkProcessingNeededFunctions.DelayedUpdateBin(CribBin, 0, flags);
        }

        /// <summary>
        /// Delayed Update Bin extended properties.
        /// </summary>
        public void DelayedUpdateBin(DelayedUpdateFlags flags)
        {
            DelayedUpdateBin(CribBin, flags);
        }
        #endregion

        #region Date Fields
        /// <summary>
        /// Sets the DateLastIssue property if "date" is greater than the current value
        /// </summary>
        /// <remarks>
        /// Required because DateLastIssue has ENDOFTIME as its default value
        /// </remarks>
        /// <param name="date">nullable datetime may be null</param>
        public void UpdateDateLastIssue(DateTime? date)
        {
            // A null date leaves DateLastIssue as it is.
            if (date != null)
                UpdateDateLastIssue(date.Value);
        }

        /// <summary>
        /// Sets the DateLastIssue property if "date" is greater than the current value
        /// </summary>
        /// <remarks>
        /// Required because DateLastIssue has ENDOFTIME as its default value
        /// </remarks>
        /// <param name="date">datetime</param>
        public void UpdateDateLastIssue(DateTime date)
        {
            // Replaces the value when it is null, when the new date is later, or when the stored
            // value lies more than a day past the current date, as the ENDOFTIME default does.
            // Example: a stored ENDOFTIME and an issue date from today give today, even though
            // today is the earlier date.
            if (DateLastIssue == null ||
                date > DateLastIssue.Value ||
                DateLastIssue.Value > DateTimeHelper.CurrentDate.AddDays(1)
               )
                DateLastIssue = date;
        }
        #endregion
        #region PendingChanges
        /// <summary>
        /// first pending price change
        /// </summary>
        public PendingPrice GetFirstPendingPriceChange()
        {
            // Index 0 is returned as the first pending price and the last index as the latest, so
            // the list order decides which is which; an empty list gives null.
            return PendingPriceList.Count > 0 ? PendingPriceList[0] : null;
        }

        /// <summary>
        /// latest pending price change.
        /// </summary>
        public PendingPrice GetLastPendingPriceChange()
        {
            return PendingPriceList.Count > 0 ? PendingPriceList[PendingPriceList.Count - 1] : null;
        }
        #endregion
        #endregion

        #region Item Parent property
        #region InventoryItem
        [Browsable(false)]
        public INVENTRY InventoryItem
        {
            get
            {
                // When the bin sits in a list whose base object is the inventory item, that item
                // is returned directly; otherwise the item is looked up by the _item key.
                if (Parent is System.Collections.IList)
                {
                    INVENTRY retval = GetBaseObject() as INVENTRY;
                    if (retval != null)
                        return retval;
                }

                return GetDependencyProperty<INVENTRY, string>(INVENTRYObjectProperty, _item);
            }
            set
            {
                // A non-null item must have the same item number as the bin, or an
                // ArgumentException is thrown; assigning null is allowed.
                if (value != null && String.Compare(value.ItemNumber, _item) != 0)
                    throw new ArgumentException(Properties.Resource.IDS_ITEMOBJECTVALUEMUSTMATCHCURRENTBIN);
                SetDependencyProperty<INVENTRY, string>(INVENTRYObjectProperty, value, out _item);
            }
        }

        /// <summary>
        /// Tells if this bin is a certain itemtype
        /// </summary>
        /// <param name="type">ItemTypes enum</param>
        /// <returns>Boolean</returns>
        public bool ItemIsType(ItemTypes type)
        {
            // The loaded item is asked first; without one, the cached ItemType is compared, with
            // null counting as 0; a bin with no item number is never of any type.
            if (InventoryItem != null)
            {
                return InventoryItem.IsItemType(type);
            }
            else if (!String.IsNullOrEmpty(Item))
            {
                return (ItemType ?? (short)0) == (short)type;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// The cached lookup fields are refreshed first, then the primary/secondary role is worked
        /// out again (its failure message is ignored here), and then the default vendor is chosen.
        /// </summary>
        private void OnItemNumberChanged()
        {
            UpdateItemLookupFields();
            if (CribObject != null)
            {
                string message;
                InitPrimarySecondaryBin(CribObject, this, out message);
            }

            // Find default vendor
            SetDefaultVendor();
        }

        /// <summary>
        /// Copies the item fields the bin shows, or blanks them when no item is found, and then
        /// sends one property-changed notice for all properties at once.
        /// </summary>
        void UpdateItemLookupFields()
        {
            INVENTRY inventoryItem = InventoryItem;
            if (inventoryItem == null)
            {
                _description1 = String.Empty;
                _description2 = String.Empty;
                _mfrNumber = String.Empty;
                _serialized = null;
                _defaultQty = null;
                _reworkedItemNumber = String.Empty;
                _itemType = null;
                _invComments = null;
                _inactiveItem = null;
                _issueUnitOfMeasure = String.Empty;
            }
            else
            {
                _description1 = inventoryItem.Description1;
                _description2 = inventoryItem.Description2;
                _mfrNumber = inventoryItem.MfrNumber;
                _serialized = inventoryItem.Serialized;
                _defaultQty = inventoryItem.DefaultQty;
                _reworkedItemNumber = inventoryItem.ReworkedItemNumber;
                _itemType = inventoryItem.ItemType;
                _invComments = inventoryItem.Comments;
                _inactiveItem = inventoryItem.InactiveItem;
                _issueUnitOfMeasure = inventoryItem.IssueUnitOfMeasure;
            }
            OnUnknownPropertyChanged();
        }
        #endregion

        #region Issue/Plant quantity

        /// <summary>
        /// Determines if this bin is "empty". Queries the plant network for the actual bin quantity.
        /// </summary>
        /// <param name="bResetQuantity">True to query the RDBMS or false to use just the cached value</param>
        /// <returns>true if the bin is empty.</returns>
        public bool IsEmpty(bool bResetQuantity)
        {
            // When the flag is set, the plant quantity is reset before the check; otherwise the
            // cached values are used. A null quantity counts as 0, and both the bin quantity and
            // Quantity must be 0.
            if (bResetQuantity)
                ResetPlantQuantity();

            return (BinQuantity ?? 0) == 0 && (Quantity ?? 0) == 0;
        }
        #endregion

        #region Properties
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsStockFromCribBinAllowed
        {
            // Stock can be taken from Normal and Primary bins only.
            get { return IsBinType(BinTypes.Normal) || IsBinType(BinTypes.Primary); }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsReturnable
        {
            get
            {
                return !ItemIsType(ItemTypes.Expendable);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsReworkable
        {
            get
            {
                return ItemIsType(ItemTypes.Reworkable);
            }
        }

        [Browsable(true)]
        public bool IsSerialized
        {
            get
            {
                // Only a cached serialized value of exactly 1 counts; null and any other value do
                // not.
                return (_serialized ?? 0) == 1;
            }
        }

        public bool IsTrackLotNumber
        {
            get
            {
                // Comes from the item's lot-tracking setting, so a bin with no item never tracks
                // lots.
                return InventoryItem != null && InventoryItem.TrackLotNumber;
            }
        }
        /// <summary>
        /// Effective Default Quantity (see OverrideDefaultQty)
        /// </summary>
        public int EffectiveDefaultQty
        {
            get
            {
                int nResult = 1;
                // A nonzero override wins; an override of 0 or null falls back to the item's
                // default quantity, and then to 1. Example: override 0 with a default of 5 gives
                // 5.
                if (OverrideDefaultQty != null && OverrideDefaultQty != 0)
                    nResult = OverrideDefaultQty.Value;
                else
                    nResult = DefaultQty ?? 1;
                return nResult;
            }
        }
        public int EffectiveOrderPoint
        {
            get
            {
                // Falls back from the override to the order point and then to 0.
                return OverrideOrderPoint ?? OrderPoint ?? 0;
            }
        }
        public SQLFilterBuilder GetStockFromCribBinListFilter()
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            // Selects the other bins that hold the same item, leaving this bin out by its CribBin.
            filter.AppendFormat("ITEM={0} AND CRIBBIN<>{1}", _item, _cribBin);
            return filter;
        }
        public static IList<STATION> GetStockFromCribBinList(SQLFilterBuilder filter)
        {
            // Read-only list of the matching bins, sorted by CRIBBIN.
            IList<STATION> stations = WORMapperBusinessBase<STATION>.GetReadOnlyList(filter.GetFilterString(), "CRIBBIN", filter.Parameters);
            return stations;
        }
        [Browsable(false)]
        public IList<STATION> AvailableStockFromCribBinList
        {
            // The query runs again on every read of this property.
            get { return GetStockFromCribBinList(GetStockFromCribBinListFilter()); }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsSpaceTrackingCrib
        {
            get
            {
                // A bin with no crib object counts as space-tracking; otherwise the crib's
                // TrackSpaceOption must be nonzero.
                return CribObject == null || (CribObject.TrackSpaceOption ?? 0) != 0;
            }
        }
        #region StationHistory
        [Browsable(false)]
        public StationHistory StationHistory
        {
            get
            {
                object prevCrib;
                // For a saved bin whose key has been edited, the previous CribBin is used, so the
                // history already stored under the old key is found.
                string cribBin = (IsNew || !IsDirtyField("_cribBin", out prevCrib)) ? CribBin : prevCrib.ToString();
                StationHistory theHistory = GetDependencyProperty<StationHistory, string>(StationHistoryObjectProperty, cribBin);
                // When no history exists yet, a child history is created, given this bin as parent
                // and its foreign key, and cached under the key chosen above.
                if (theHistory == null)
                {
                    theHistory = StationHistory.CreateChild();
                    ((Csla.Core.IEditableBusinessObject)theHistory).SetParent(this);
                    SetChildForeignKey(theHistory);
                    SetDependencyProperty<StationHistory, string>(StationHistoryObjectProperty, theHistory, out cribBin);
                }
                return theHistory;
            }
        }
        #endregion
        #region consignment
        [Browsable(false)]
        public bool IsConsignment
        {
            get
            {
                // Any nonzero consignment value counts as consignment; null counts as not.
                return (Consignment ?? 0) == 0 ? false : true;
            }
        }

        [Browsable(false)]
        public bool IsRecoveryManaged
        {
            get
            {
                return (ConsignmentOption ?? 0) == 0 ? false : true;
            }
        }

        public int? OwnedQuantity
        {
            get
            {
                // Consigned stock is subtracted from Quantity, and the result is never below 0.
                // Example: 10 with 4 consigned gives 6, and 3 with 5 consigned gives 0; a null
                // Quantity also gives 0.
                int? ownedQty = Quantity - (ConsignedQuantity ?? 0);
                return ownedQty > 0 ? ownedQty : 0;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public decimal? OwnedPrice
        {
            get
            {
                return IssuePrice;
            }
        }
        #endregion
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public int MaxMonths
        {
            get
            {
                // The Purchasing MaxMonthsSupply setting, which is 12 when not set.
                return GlobalSettingsCache.Get("Purchasing", "MaxMonthsSupply", 12);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public int MaxOrder
        {
            get
            {
                // Example with 12 months: an override usage of 4 gives 48; without an override, an
                // average usage of 2.5 gives 30, because the product is truncated to an int.
                if (OverrideMonthlyUsage.HasValue)
                    return MaxMonths * OverrideMonthlyUsage.Value;
                else
                    return (int)(MaxMonths * ComputeAverageMonthlyUsage());
            }
        }

        public int PackageQuantity
        {
            // Integer division, so part packages are dropped. Example: a quantity of 17 with an
            // effective default of 5 gives 3.
            get { return (BinQuantity ?? 0) / EffectiveDefaultQty; }
        }

        public bool ItemInactive
        {
            get { return InventoryItem != null && (InventoryItem.InactiveItem ?? false); }
        }

        /// <summary>
        /// Gets the type of the bin.
        /// </summary>
        public BinTypes GetBinType()
        {
            byte type = (byte)(BinType ?? 0);

            // Only stored values from 1 to 3 are mapped to the enum; null, 0 or any larger value
            // is reported as Normal.
            return (0 < type && type <= 3)             // valid
                ? (BinTypes)Enum.ToObject(typeof(BinTypes), BinType ?? 0)
                : BinTypes.Normal;
        }
        #endregion

        #region Item Number
        public static STATION GetPrimaryCribBinObject(int nPrimaryCrib, string ItemNumber)
        {
            // Finds the first primary bin, ordered by CRIBBIN, for this item in the given crib; it
            // returns null when there is none.
            return WORMapperBusinessBase<STATION>.GetFirst("CRIB={0} AND ITEM={1} AND BINTYPE={2}", "CRIBBIN", nPrimaryCrib, ItemNumber, (int)BinTypes.Primary);
        }
        internal static void InitPrimarySecondaryBin(Crib pCrib, STATION pStation)
        {
            string message;
            // Wraps the bool version and turns its failure message into an exception.
            if (!InitPrimarySecondaryBin(pCrib, pStation, out message))
                throw new ValviVik.CribMaster.Util.WxException(message);
        }
        internal static bool InitPrimarySecondaryBin(Crib pCrib, STATION pStation, out string message)
        {
            bool bResult = true;
            message = String.Empty;
            // Roles are set only in item-centric cribs and never for temporary bins; in every
            // other case the method returns true and changes nothing.
            if (pCrib.IsItemCentric && !pStation.IsBinType(BinTypes.Temporary))
            {
                System.Diagnostics.Debug.Assert(pStation.Crib == pCrib.CribMember);
                int nPrimaryCrib = pCrib.GetPrimaryCrib();
                if (String.IsNullOrEmpty(pStation.Item))
                {
                    // A bin with no item cannot be primary or secondary, so it goes back to Normal
                    // and loses its primary link.
                    if (pStation.IsBinType(BinTypes.Primary) || pStation.IsBinType(BinTypes.Secondary))
                        pStation.BinType = (byte)BinTypes.Normal;
                    pStation.PrimaryCribBin = null;
                }
                else
                {
                    STATION Bin = STATION.GetPrimaryCribBinObject(nPrimaryCrib, pStation.Item);
                    // When the primary crib already has a primary bin for this item, this bin
                    // becomes its secondary; if none exists, the bin becomes primary itself only
                    // when its own crib is the primary crib, and otherwise the call fails with a
                    // message.
                    if (Bin != null)
                    {
                        pStation.BinType = (byte)BinTypes.Secondary;
                        pStation.PrimaryCribBin = Bin.CribBin;
                        if (pCrib.IsAutoDelete())
                            pStation.AutoDelete = true;
                    }
                    else if (nPrimaryCrib == pCrib.CribMember)
                    {
                        pStation.BinType = (byte)BinTypes.Primary;
                        pStation.PrimaryCribBin = null;
                    }
                    else
                    {
                        message = String.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_PRIMARYBINCOULDNOTBEFOUND, pStation.Item, nPrimaryCrib);
                        bResult = false;
                    }
                }
            }
            return bResult;
        }

        /// <param name="bIncludeSecondary">Used only for Primary bins</param>
        public SQLFilterBuilder GetStationHistoryFilter(bool bIncludeSecondary)
        {
            return GetStationHistoryFilter(CribBin, GetBinType(), bIncludeSecondary);
        }
        public static SQLFilterBuilder GetStationHistoryFilter(string CribBin, BinTypes binType, bool bIncludeSecondary)
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();

            // The secondary bins' histories are added only for a primary bin when they are asked
            // for; they are picked through any STATION row whose PRIMARYCRIBBIN points to this
            // bin.
            if (binType != BinTypes.Primary || !bIncludeSecondary)
                filter.AppendFormat("STATIONHISTORY.CribBin = {0}", CribBin);
            else
                filter.AppendFormat("EXISTS (SELECT * FROM STATION WHERE STATION.CRIBBIN=STATIONHISTORY.CRIBBIN AND (STATION.CribBin = {0} OR PRIMARYCRIBBIN={1}))", CribBin, CribBin);

            return filter;
        }
        #endregion
        #endregion
    }
    #endregion
}
