    /*
     * Base class for the numbered user tables. Each concrete table derives from it with itself as
     * T and its item type as U, and takes its table number from the last digit of T's type name.
     * That number keys the shared table info, the linked-files type, the asset type, the
     * cross-reference type and the transaction filter column. Assigned items and cross-references
     * are child lists, each mirrored by a lazily built hash table that the Add/Remove methods keep
     * in step with its list. On save, a changed new key is passed back to the key generator, and a
     * loaded linked asset is saved and its number stored back on the record.
     */
    using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Wilson.ORMapper;
using Csla;
using Csla.Core;
using Csla.Validation;
using Csla.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// T must be the concrete derived class itself, so that static helpers such as GetTableNumber
	/// and KeyGenerator.GetNextKey&lt;T&gt; resolve per table; U is the item row type held in
	/// UserItemList.
	/// </summary>
	[Serializable()]
    [DataObject(true)]
    public class UserTable<T,U> 
        : PersistBase<T>
        , ISupportCustomFields
        , IActiveRecord
        , IUserTableData
        , IPrimaryDescription
        , IRedFlagTotals
        , ILinkToAsset
        , ISiteIDContext
        , ILocalID
        , ILinkedFiles
        , ISimpleTransaction
        , ITrackStatus
        , IObjectHelper
        where T : UserTable<T, U>
        where U : WORMapperBusinessBase<U>, IUserItemData
    {
        /// <summary>
        /// Lookup from item number to the U child in UserItemList, built on first use by
        /// GetItemHashTable and then updated only by AddAssignedItem and RemoveAssignedItem.
        /// </summary>
        private Hashtable _itemNumberHashTable;
        /// <summary>
        /// Lookup from FromID to the UserXRef child in UserXRefList, built on first use by
        /// GetUserXRefHashTable and then updated only by AddAssignedXRef and RemoveAssignedXRef.
        /// </summary>
        private Hashtable _UserXRefNumberHashTable;
        /// <summary>
        /// Audit rows for this record, loaded on first read of AuditHistory and then kept; a later
        /// change of Id does not reload them.
        /// </summary>
        private WORMapperBusinessListBase<TableAuditHistory> _auditHistory;

        #region Static Methods

        #region Class RetrievalFilter

        /// <summary>
        /// New records start with UserInactive set to false rather than null, so they are stored as
        /// active.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            UserInactive = false;
        }

        /// <summary>
        /// Takes the next key for table T from KeyGenerator and records it through CacheValue under
        /// the "_id" member name; returning true reports that a key was assigned.
        /// </summary>
        protected override bool GenerateKey()
        {
            _id = KeyGenerator.GetNextKey<T>();
            this.CacheValue("_id", _id);
            return true;
        }

        /// <summary>
        /// Runs the base save first, then key feedback, then asset unlinking, all inside the same
        /// transaction.
        /// </summary>
        protected override void OnSave(TransactionContext transaction)
        {
            base.OnSave(transaction);

            // For a new record whose _id is reported dirty, the ID in use is handed to
            // KeyGenerator.SetNextKey<T> so later generated keys take it into account.
            if (IsNew && IsDirtyField("_id"))
            {
                KeyGenerator.SetNextKey<T>(_id);
            }

            // Called on every save, new or existing, with this record as the ILinkToAsset.
            LinkToAssetHelper.UnlinkAsset(transaction, this);
        }
        
        #endregion

        #region Static Methods

        /// <summary>
        /// Reads only the final character of T's type name, so a table number is a single digit
        /// 0-9. Example: a type named "User3" gives Substring(4) = "3" and returns 3; a name ending
        /// in a letter makes Convert.ToInt32 throw FormatException.
        /// </summary>
        public static Int32 GetTableNumber()
        {
            string typeName = typeof(T).Name;
            Int32 typeNo = Convert.ToInt32(typeName.Substring(typeName.Length - 1));

            return typeNo;
        }

        /// <summary>
        /// GlobalList is indexed from zero while table numbers start at 1, so table 3 reads entry
        /// [2].
        /// </summary>
        public UserTableInfo GetUserTableInfo()
        {
            return UserTableInfoList.GlobalList[GetTableNumber() - 1];
        }

        /// <summary>
        /// Offsets from the UserTable1 enum value, so table 1 maps to UserTable1 itself and table 3
        /// to UserTable1 + 2; LinkedTableType returns the same value.
        /// </summary>
        public static int GetLinkedFilesType()
        {
            return (int)LinkedTableTypes.UserTable1 + GetTableNumber() - 1;
        }

        #endregion

        #endregion

        #region Static Properties

        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each concrete UserTable
        /// registers its own set of property descriptors.
        /// </summary>
        private static readonly PropertyInfo<WORMapperBusinessListBase<U>> UserItemListProperty = RegisterProperty<WORMapperBusinessListBase<U>>(new PropertyInfo<WORMapperBusinessListBase<U>>("UserItemList"));
        private static readonly PropertyInfo<WORMapperBusinessListBase<UserXRef>> UserXRefListProperty = RegisterProperty<WORMapperBusinessListBase<UserXRef>>(new PropertyInfo<WORMapperBusinessListBase<UserXRef>>("UserXRefList"));
        private static readonly PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty = RegisterProperty<WORMapperBusinessListBase<LinkedFiles>>(new PropertyInfo<WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));
        private static readonly PropertyInfo<WORMapperBusinessListBase<TRANS>> TransactionListProperty = RegisterProperty<WORMapperBusinessListBase<TRANS>>(new PropertyInfo<WORMapperBusinessListBase<TRANS>>("TransactionList"));
        private static readonly PropertyInfo<WORMapperBusinessListBase<WO>> WOListProperty = RegisterProperty<WORMapperBusinessListBase<WO>>(new PropertyInfo<WORMapperBusinessListBase<WO>>("WOList"));
        private static readonly PropertyInfo<WORMapperBusinessListBase<WODefSchedule>> WODefScheduleListProperty = RegisterProperty<WORMapperBusinessListBase<WODefSchedule>>(new PropertyInfo<WORMapperBusinessListBase<WODefSchedule>>("WODefScheduleList"));
        private static readonly PropertyInfo<bool> UnlinkPendingProperty = RegisterProperty<bool>(new PropertyInfo<bool>("UnlinkPending"));
        private static readonly PropertyInfo<bool> EnablePreventiveMaintenanceProperty = RegisterProperty<bool>(new PropertyInfo<bool>("EnablePreventiveMaintenance"));
        /// <summary>
        /// Dependency property whose Asset value is looked up from an int? key; AssetObject passes
        /// AssetNo as that key.
        /// </summary>
        private static readonly DependencyPropertyInfo<Asset, int?> AssetObjectProperty = (DependencyPropertyInfo<Asset, int?>)RegisterProperty<Asset>(new DependencyPropertyInfo<Asset, int?>("AssetObject"));
        private static readonly PropertyInfo<PagedEditableRootListBase<TRANS>> PagedTransactionListProperty = RegisterProperty<PagedEditableRootListBase<TRANS>>(new PropertyInfo<PagedEditableRootListBase<TRANS>>("PagedTransactionList"));

        #endregion

        #region Instance Methods

        /// <summary>
        /// Hashtable.Add throws ArgumentException on a repeated key, so two children with the same
        /// ItemNumber in UserItemList make the first build fail.
        /// </summary>
        private Hashtable GetItemHashTable()
        {
            if (_itemNumberHashTable == null)
            {
                _itemNumberHashTable = new Hashtable(this.UserItemList.Count);
                foreach (U item in this.UserItemList)
                {
                    _itemNumberHashTable.Add(item.ItemNumber, item);
                }
            }

            return _itemNumberHashTable;
        }

        /// <summary>
        /// Answers from the hash table only, so an item removed with RemoveAssignedItem reads as
        /// unassigned even though its child row is still in UserItemList.
        /// </summary>
        public bool IsAssignedItem(string itemNumber)
        {
            bool isAssignedItem = false;

            isAssignedItem = GetItemHashTable().ContainsKey(itemNumber);

            return isAssignedItem;
        }

        /// <summary>
        /// Does nothing when the item is already assigned. Otherwise it first reuses a child left
        /// in UserItemList by RemoveAssignedItem, clearing its DeferredDelete flag, and only
        /// creates a new child when none exists, so one item number never gets two rows in the
        /// list.
        /// </summary>
        public void AddAssignedItem(string itemNumber)
        {
            U userItem = null;

            if (!IsAssignedItem(itemNumber))
            {
                userItem = UserItemList.FirstOrDefault(x => x.ItemNumber.Equals(itemNumber));
                if (userItem == null)
                {
                    userItem = WORMapperBusinessBase<U>.CreateChild();
                    userItem.ItemNumber = itemNumber;
                    this.UserItemList.Add(userItem);
                }
                else
                {
                    userItem.DeferredDelete = false;
                }
                // Keeps the hash table in step with the list; without this a second call would add
                // a duplicate child.
                GetItemHashTable().Add(itemNumber, userItem);
            }
        }

        /// <summary>
        /// Unknown item numbers are ignored. A known one stays in UserItemList but is marked
        /// DeferredDelete and dropped from the hash table, so AddAssignedItem can revive the same
        /// child.
        /// </summary>
        public void RemoveAssignedItem(string itemNumber)
        {
            U userItem = null;

            if (GetItemHashTable().ContainsKey(itemNumber))
            {
                userItem = (U)GetItemHashTable()[itemNumber];
                userItem.DeferredDelete = true;
                GetItemHashTable().Remove(itemNumber);
            }
        }

        /// <summary>
        /// Same lazy build as GetItemHashTable, keyed by FromID; a repeated FromID in UserXRefList
        /// makes Hashtable.Add throw.
        /// </summary>
        private Hashtable GetUserXRefHashTable()
        {
            if (_UserXRefNumberHashTable == null)
            {
                _UserXRefNumberHashTable = new Hashtable(this.UserXRefList.Count);
                foreach (UserXRef UserXRef in this.UserXRefList)
                {
                    _UserXRefNumberHashTable.Add(UserXRef.FromID, UserXRef);
                }
            }

            return _UserXRefNumberHashTable;
        }

        public bool IsAssignedXRef(string XRefNumber)
        {
            bool isAssignedXRef = false;

            isAssignedXRef = GetUserXRefHashTable().ContainsKey(XRefNumber);

            return isAssignedXRef;
        }

        /// <summary>
        /// Does nothing when fromId is already assigned. A new cross-reference takes its from-type
        /// from this table's UserTableInfo and its to-type from the table number, e.g. 3 for table
        /// 3.
        /// </summary>
        public void AddAssignedXRef(string fromId)
        {
            UserXRef userXRef = null;

            if (!IsAssignedXRef(fromId))
            {
                userXRef = WORMapperBusinessBase<UserXRef>.CreateChild();
                userXRef.FromID = fromId;
                userXRef.FromIDType = (byte)GetUserTableInfo().GetFromIDType;
                userXRef.ToIDType = (byte)GetTableNumber();
                this.UserXRefList.Add(userXRef);
                GetUserXRefHashTable().Add(fromId, userXRef);
            }
        }

        /// <summary>
        /// Unlike RemoveAssignedItem, this removes the child from UserXRefList itself, so re-adding
        /// the same fromId creates a new child.
        /// </summary>
        public void RemoveAssignedXRef(string fromId)
        {
            UserXRef UserXRef = null;

            if (GetUserXRefHashTable().ContainsKey(fromId))
            {
                UserXRef = (UserXRef)GetUserXRefHashTable()[fromId];
                this.UserXRefList.Remove(UserXRef);
                GetUserXRefHashTable().Remove(fromId);
            }
        }

        #endregion

        #region Instance Properties

        [ReadOnly(true)]
        [Browsable(false)]
        public WORMapperBusinessListBase<U> UserItemList { get { return GetRelatedChildList<U>(UserItemListProperty); } }
        [ReadOnly(true)]
        [Browsable(false)]
        public WORMapperBusinessListBase<UserXRef> UserXRefList { get { return GetRelatedChildList<UserXRef>(UserXRefListProperty, "ToID"); } }
        [Browsable(false)]
        public WORMapperBusinessListBase<LinkedFiles> LinkedFilesList { get { return GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty); } }

        [ReadOnly(true)]
        [Browsable(false)]
        public WORMapperBusinessListBase<TRANS> TransactionList { get { return GetRelatedChildList<TRANS>(TransactionListProperty); } }
        /// <summary>
        /// Both work-order lists come from the linked asset; with no asset each read returns a
        /// fresh empty list, so anything added to it is not kept.
        /// </summary>
        [Browsable(false)]
        public WORMapperBusinessListBase<WO> WOList { get { if (AssetObject != null) return AssetObject.WOList; else return new WORMapperBusinessListBase<WO>(); } }

        [Browsable(false)]
        public WORMapperBusinessListBase<WODefSchedule> WODefScheduleList { get { if (AssetObject != null) return AssetObject.WODefScheduleList; else return new WORMapperBusinessListBase<WODefSchedule>(); } }

        /// <summary>
        /// Queried by the audit table name in upper case and the current _id, on first read only.
        /// </summary>
        [Browsable(false)]
        public WORMapperBusinessListBase<TableAuditHistory> AuditHistory { get { if (_auditHistory == null) _auditHistory = _auditHistory = GetList<TableAuditHistory>("TableName={0} AND KeyValue={1}", string.Empty, AuditTableName.ToUpperInvariant(), _id); return _auditHistory; } }

        #region Synchronous Update of Totals 
        
        /// <summary>
        /// Adds one cost to all three running totals and persists the record within the caller's
        /// transaction. A null total counts as zero: with WeekToDate null and totalCost 12.50,
        /// WeekToDate becomes 12.50, and 40.00 becomes 52.50. LastYear is left unchanged.
        /// </summary>
        public void UpdateTotals(TransactionContext context, Decimal totalCost)
        {
            WeekToDate = WeekToDate.GetValueOrDefault() + totalCost;
            MonthToDate = MonthToDate.GetValueOrDefault() + totalCost;
            YearToDate = YearToDate.GetValueOrDefault() + totalCost;

            Update(context);
        }
                
        #endregion

        #endregion

        #region Referential Integrity Rules

        private static void AddClassReferentialIntegrityRules()
        {
            // For all six tables: the items of UserN are in UserItemN (the table's digit appended).
            IMPLEMENT_RELATEDTABLEEX("UserItem", "ID", IntegrityRule.DRT_REQUIRED | IntegrityRule.DRT_OFFSETTABLE);
            // The Asset relation matches AssetID with AssetTypeNo equal to this table number; the
            // "\n" separates the key column from the extra condition, e.g.
            // "AssetID\nAssetTypeNo=3" for table 3.
            IMPLEMENT_RELATEDTABLEEX("Asset", string.Format("AssetID\nAssetTypeNo={0}", GetTableNumber()),IntegrityRule.DRT_DELETEREF);
            // Linked files match on KeyName with TableType equal to this table's linked-files
            // type.
            IMPLEMENT_RELATEDTABLEEX("LinkedFiles", string.Format("KeyName\nTableType={0}", GetLinkedFilesType()), IntegrityRule.DRT_DELETEREF);
            // Adds the rules that UserTableInfo holds for this concrete type after the three fixed
            // rules above.
            UserTableInfo.AppendRefIntRules(typeof(T));
        }

        // Ref. Int. Rules are specified separately below, to allow for override, because C# doesn't have
        // an application domain reload capability
        protected override void AddReferentialIntegrityRules()
        {
            // Calls the static helper so the rules are built from the concrete T of this instance.
            UserTable<T,U>.AddClassReferentialIntegrityRules();
        }

        #endregion
        
        #region IActiveRecord

        /// <summary>
        /// A null UserInactive counts as active; only an explicit true makes the record inactive.
        /// </summary>
        bool IActiveRecord.IsActiveRecord { get { return !(UserInactive ?? false); } }

        #endregion
        
        #region ILinkToAsset

        /// <summary>
        /// The asset is linked by this record's own Id, and its type is the table number.
        /// </summary>
        public string AssetID { get { return Id; } }
        public int AssetType { get { return UserTable<T,U>.GetTableNumber(); } }

        bool ILinkToAsset.UnlinkPending
        {
            get { return GetProperty<bool>(UnlinkPendingProperty); }
            set { SetProperty<bool>(UnlinkPendingProperty, value); }
        }

        /// <summary>
        /// Computed once, the first time it is read with no stored value: true only when no unlink
        /// is pending, AssetNo is set and above zero, and AssetObject resolves. After that the
        /// stored value is returned even if AssetNo changes, until it is set explicitly.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EnablePreventiveMaintenance
        {
            get
            {
                if (!FieldManager.FieldExists(EnablePreventiveMaintenanceProperty))
                    LoadProperty(EnablePreventiveMaintenanceProperty, !(this as ILinkToAsset).UnlinkPending && AssetNo != null && AssetNo > 0 && AssetObject != null);

                return GetProperty<bool>(EnablePreventiveMaintenanceProperty); 
            }

            set{ SetProperty<bool>(EnablePreventiveMaintenanceProperty, value); }
        }

        /// <summary>
        /// Returns the loaded asset if there is one. Otherwise it looks up an asset whose ASSETID
        /// equals this Id and adopts it only if it has no type (0) or this table's type, creating a
        /// new asset when none exists. Example: an asset with that ID and type 2 found from table 3
        /// leaves AssetObject null and returns null.
        /// </summary>
        Asset ILinkToAsset.CreateLinkedAsset()
        {
            if (AssetObject == null)
            {
                Asset newAsset = WORMapperBusinessBase<Asset>.GetFirst("ASSETID={0}", string.Empty, AssetID);
                if (newAsset == null || newAsset.AssetTypeNo == 0 || newAsset.AssetTypeNo == AssetType)
                {
                    if (newAsset == null) newAsset = WORMapperBusinessBase<Asset>.Create();

                    (this as ILinkToAsset).InitializeLinkedAsset(newAsset);

                    AssetObject = newAsset;
                }
            }
            return AssetObject;
        }

        /// <summary>
        /// Copies this record's ID, table number and Name onto the asset so the asset mirrors the
        /// user-table row.
        /// </summary>
        void ILinkToAsset.InitializeLinkedAsset(Asset candidate)
        {
            candidate.AssetID = AssetID;
            candidate.AssetTypeNo = (short)AssetType;
            candidate.AssetDescription = Name;
        }

        [Browsable(false)]
        public Asset AssetObject
        {
            // Resolves the asset from the current AssetNo through the dependency property.
            get { return GetDependencyProperty<Asset, int?>(AssetObjectProperty, AssetNo); }
            set
            {
                int? assetNo;
                // The descriptor hands back the key of the assigned asset, which is copied to
                // AssetNo so the foreign key follows the object; assigning null is passed through
                // as well.
                SetDependencyProperty<Asset, int?>(AssetObjectProperty, value, out assetNo);
                AssetNo = assetNo;
            }
        }

        /// <summary>
        /// Two cases after this record is saved. If a loaded asset still matches AssetNo, the asset
        /// is saved first, since a new asset may only get its number on save; that number is copied
        /// back and this record updated again to store it. Otherwise, when Name changed and
        /// preventive maintenance is on, only the asset description is refreshed.
        /// </summary>
        protected override void OnSelfSaved(TransactionContext transaction)
        {
            if (FieldManager.FieldExists(AssetObjectProperty) && AssetObject != null && AssetObject.AssetNo == AssetNo)
            {
                AssetObject.Update(transaction);
                AssetNo = AssetObject.AssetNo;
                // A linked asset is expected to have a positive number once saved.
                System.Diagnostics.Debug.Assert(AssetNo > 0);
                Update(transaction);
            }
            else if(IsDirtyField("_name") && EnablePreventiveMaintenance)
            {
                AssetObject.AssetDescription = Name;
                AssetObject.Update(transaction);
            }
        }

        /// <summary>
        /// Allows a missing Asset key only when it is the number of the asset loaded on this
        /// record, i.e. the asset being saved with it; any other missing key returns false.
        /// </summary>
        protected override bool OnMissingForeignKey(ReferentialIntegrityRule rule, Object key)
        {
            if (rule.PrimaryType == typeof(Asset) && FieldManager.FieldExists(AssetObjectProperty) && key.Equals(AssetObject.AssetNo))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds the linked-asset check on EnablePreventiveMaintenance, non-negative minimums for
        /// the three red-flag limits, and the local-ID uniqueness rule.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            ValidationRules.AddRule<UserTable<T, U>>(LinkToAssetHelper.CheckLinkedAsset, EnablePreventiveMaintenanceProperty);
            ValidationRules.AddRule(CustomRules.NullableMinValue<Decimal>, new CommonRules.MinValueRuleArgs<Decimal>("MonthlyRedFlag", 0));
            ValidationRules.AddRule(CustomRules.NullableMinValue<Decimal>, new CommonRules.MinValueRuleArgs<Decimal>("YearlyRedFlag", 0));
            ValidationRules.AddRule(CustomRules.NullableMinValue<Decimal>, new CommonRules.MinValueRuleArgs<Decimal>("WeeklyRedFlag", 0));
            ValidationRules.AddRule<UserTable<T, U>>(UniqueLocalID, "UserLocalID");
            // Changing UserSiteID reruns the UserLocalID rules, since uniqueness depends on the
            // site.
            ValidationRules.AddDependentProperty("UserSiteID", "UserLocalID");
        }

        /// <summary>
        /// Passes when the local ID is empty, the record has no site, or the site profile is not in
        /// the cache. Otherwise it looks for another row of the same table whose local ID equals
        /// this one, or which has no local ID and whose ID equals it. The search covers every site
        /// of the site group when the profile has one, else only the same site.
        /// </summary>
        public static bool UniqueLocalID(UserTable<T, U> target, RuleArgs e)
        {
            bool retValue = true;
            if (!String.IsNullOrEmpty(target.UserLocalID))
            {
                string siteGroupID;
                string siteID = target.GetSiteID();
                if (!String.IsNullOrEmpty(siteID))
                {
                    SiteProfile siteProfile = SiteProfile.SiteProfileCache.ReadCache(siteID);
                    if (siteProfile != null)
                    {
                        if (!String.IsNullOrEmpty(siteProfile.SiteGroupID))
                        {
                            siteGroupID = siteProfile.SiteGroupID;
                            // Example: this record has ID "A1" and local ID "X"; a row with ID "X"
                            // and no local ID in a site of the same group is returned, and the
                            // rule fails with a message naming that row's ID.
                            T userTable = WORMapperBusinessBase<T>.GetFirst("(UserLocalID={0} OR (UserLocalID IS NULL AND ID={1})) AND ID<>{2} AND EXISTS (SELECT * FROM SITEPROFILE WHERE SITEID=USERSITEID AND SITEGROUPID={3})", "ID", target.UserLocalID, target.UserLocalID, target.Id, siteGroupID);
                            if (userTable != null)
                            {
                                retValue = false;
                                e.Description = String.Format("Local ID '{0}' conflicts with ID or Local ID of {1} value '{2}'", target.UserLocalID, UserTableInfo.FromType(typeof(T)).Name, userTable.Id);
                            }
                        }
                        else
                        {
                            // No site group, so the search is limited to rows whose USERSITEID
                            // equals this record's site.
                            siteID = target.GetSiteID();
                            T userTable = WORMapperBusinessBase<T>.GetFirst("(UserLocalID={0} OR (UserLocalID IS NULL AND ID={1})) AND ID<>{2} AND USERSITEID={3}", "ID", target.UserLocalID, target.UserLocalID, target.Id, siteID);
                            if (userTable != null)
                            {
                                retValue = false;
                                e.Description = String.Format("Local ID '{0}' conflicts with ID or Local ID of {1} value '{2}'", target.UserLocalID, UserTableInfo.FromType(typeof(T)).Name, userTable.Id);
                            }
                        }
                    }
                }
            }
            return retValue;
        }
        #endregion

        #region IPrimaryDescription

        [Browsable(false)]
        public string PrimaryDescription
        {
            // Public form of the primary description; the explicit IPrimaryDescription member
            // below returns the same Name.
            get { return Name; }
        }

        #endregion

        #region ISiteContext

        public string GetSiteID()
        {
            return UserSiteID; 
        }

        #endregion

        #region ILocalID

        /// <summary>
        /// Falls back to the global Id when UserLocalID is null or empty.
        /// </summary>
        string ILocalID.LocalOrGlobalID { get { return string.IsNullOrEmpty(UserLocalID) ? Id : UserLocalID; } }

        #endregion
                
        #region ILinkedFiles

        [Browsable(false)]
        [ReadOnly(true)]
        public PagedEditableRootListBase<TRANS> PagedTransactionList
        {
            // The filter is rebuilt on every read but used only when no list is stored yet or the
            // stored list is null, so later reads return the first loaded page list. The column
            // name carries the table number, e.g. "User3={0}" for table 3, and TRANS adds its own
            // conditions.
            get
            {
                SQLFilterBuilder filter = new SQLFilterBuilder();
                filter.AppendFormat("User"+GetTableNumber()+"={0}", Id);
                TRANS.AppendTransactionFilter(filter);
                if (!FieldManager.FieldExists(PagedTransactionListProperty) || ReadProperty<PagedEditableRootListBase<TRANS>>(PagedTransactionListProperty) == null)
                    LoadProperty(PagedTransactionListProperty, PagedEditableRootListBase<TRANS>.Get(filter.GetFilterString(), string.Empty, filter.Parameters));

                return GetProperty<PagedEditableRootListBase<TRANS>>(PagedTransactionListProperty);
            }
        }

        /// <summary>
        /// Same value as GetLinkedFilesType, available as an instance property.
        /// </summary>
        public int LinkedTableType { get { return (int)LinkedTableTypes.UserTable1 + GetTableNumber() - 1; } }
        
        #endregion

        #region Macro Properties

        #region Excess Code

        /// <summary>
        /// Each mapped property follows one pattern: when the value differs it raises
        /// OnPropertyChanging with the old value and the backing field name, assigns the field,
        /// then raises OnPropertyChanged; setting the same value raises nothing.
        /// </summary>
        [DisplayColumn("Name", 1)]
        public string Name
        {
            get { return this._name; }
            set
            {
                if (this._name != value)
                {
                    OnPropertyChanging("Name", this._name, "_name");
                    this._name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        [DisplayColumn("Comment", 2)]
        public String Comments
        {
            get { return this._comments; }
            set
            {
                if (this._comments != value)
                {
                    OnPropertyChanging("Comments", this._comments, "_comments");
                    this._comments = value;
                    OnPropertyChanged("Comments");
                }
            }
        }

        /// <summary>
        /// The three to-date totals are marked read-only for display and are changed through
        /// UpdateTotals.
        /// </summary>
        [DisplayColumn("Month To Date", -1)]
        [ReadOnly(true)]
        public Decimal? MonthToDate
        {
            get { return this._monthToDate; }
            set
            {
                if (this._monthToDate != value)
                {
                    OnPropertyChanging("MonthToDate", this._monthToDate, "_monthToDate");
                    this._monthToDate = value;
                    OnPropertyChanged("MonthToDate");
                }
            }
        }

        [ReadOnly(true)]
        [DisplayColumn("Year To Date", -1)]
        public Decimal? YearToDate
        {
            get { return this._yearToDate; }
            set
            {
                if (this._yearToDate != value)
                {
                    OnPropertyChanging("YearToDate", this._yearToDate, "_yearToDate");
                    this._yearToDate = value;
                    OnPropertyChanged("YearToDate");
                }
            }
        }

        [ReadOnly(true)]
        [DisplayColumn("Week To Date", -1)]
        public Decimal? WeekToDate
        {
            get { return this._weekToDate; }
            set
            {
                if (this._weekToDate != value)
                {
                    OnPropertyChanging("WeekToDate", this._weekToDate, "_weekToDate");
                    this._weekToDate = value;
                    OnPropertyChanged("WeekToDate");
                }
            }
        }

        /// <summary>
        /// The three red-flag limits may be null; the business rules reject values below 0.
        /// </summary>
        public Decimal? MonthlyRedFlag
        {
            get { return this._monthlyRedFlag; }
            set
            {
                if (this._monthlyRedFlag != value)
                {
                    OnPropertyChanging("MonthlyRedFlag", this._monthlyRedFlag, "_monthlyRedFlag");
                    this._monthlyRedFlag = value;
                    OnPropertyChanged("MonthlyRedFlag");
                }
            }
        }

        public Decimal? YearlyRedFlag
        {
            get { return this._yearlyRedFlag; }
            set
            {
                if (this._yearlyRedFlag != value)
                {
                    OnPropertyChanging("YearlyRedFlag", this._yearlyRedFlag, "_yearlyRedFlag");
                    this._yearlyRedFlag = value;
                    OnPropertyChanged("YearlyRedFlag");
                }
            }
        }

        public Decimal? WeeklyRedFlag
        {
            get { return this._weeklyRedFlag; }
            set
            {
                if (this._weeklyRedFlag != value)
                {
                    OnPropertyChanging("WeeklyRedFlag", this._weeklyRedFlag, "_weeklyRedFlag");
                    this._weeklyRedFlag = value;
                    OnPropertyChanged("WeeklyRedFlag");
                }
            }
        }

        public Decimal? LastYear
        {
            get { return this._lastYear; }
            set
            {
                if (this._lastYear != value)
                {
                    OnPropertyChanging("LastYear", this._lastYear, "_lastYear");
                    this._lastYear = value;
                    OnPropertyChanged("LastYear");
                }
            }
        }

        public Int16? ExcludeUnrestricted
        {
            get { return this._excludeUnrestricted; }
            set
            {
                if (this._excludeUnrestricted != value)
                {
                    OnPropertyChanging("ExcludeUnrestricted", this._excludeUnrestricted, "_excludeUnrestricted");
                    this._excludeUnrestricted = value;
                    OnPropertyChanged("ExcludeUnrestricted");
                }
            }
        }

        /// <summary>
        /// Changing Id on a new record after GenerateKey is what OnSave feeds back to the key
        /// generator; "_id" is also the member name used by CacheValue and IsDirtyField.
        /// </summary>
        [DataObjectField(true, false)]
        [DisplayColumn("ID", 1)]
        public string Id
        {
            get { return this._id; }
            set
            {
                if (this._id != value)
                {
                    OnPropertyChanging("Id", this._id, "_id");
                    this._id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Foreign key of the linked asset; the AssetObject setter and OnSelfSaved both write it.
        /// </summary>
        public Int32? AssetNo
        {
            get { return this._assetNo; }
            set
            {
                if (this._assetNo != value)
                {
                    OnPropertyChanging("AssetNo", this._assetNo, "_assetNo");
                    this._assetNo = value;
                    OnPropertyChanged("AssetNo");
                }
            }
        }

        [DisplayColumn("Inactive", -1)]
        public Boolean? UserInactive
        {
            get { return this._userInactive; }
            set
            {
                if (this._userInactive != value)
                {
                    OnPropertyChanging("UserInactive", this._userInactive, "_userInactive");
                    this._userInactive = value;
                    OnPropertyChanged("UserInactive");
                }
            }
        }

        public Int32? DynamicFilterOption
        {
            get { return this._dynamicFilterOption; }
            set
            {
                if (this._dynamicFilterOption != value)
                {
                    OnPropertyChanging("DynamicFilterOption", this._dynamicFilterOption, "_dynamicFilterOption");
                    this._dynamicFilterOption = value;
                    OnPropertyChanged("DynamicFilterOption");
                }
            }
        }

        [DisplayColumn("Site ID", -1)]
        public string UserSiteID
        {
            get { return this._userSiteID; }
            set
            {
                if (this._userSiteID != value)
                {
                    OnPropertyChanging("UserSiteID", this._userSiteID, "_userSiteID");
                    this._userSiteID = value;
                    OnPropertyChanged("UserSiteID");
                }
            }
        }

        [DisplayColumn("Local ID", -1)]
        public string UserLocalID
        {
            get { return this._userLocalID; }
            set
            {
                if (this._userLocalID != value)
                {
                    OnPropertyChanging("UserLocalID", this._userLocalID, "_userLocalID");
                    this._userLocalID = value;
                    OnPropertyChanged("UserLocalID");
                }
            }
        }
        #endregion
        #endregion

        
        #region Macro Code

        protected String _name;
        protected String _comments;
        protected Decimal? _monthToDate;
        protected Decimal? _yearToDate;
        protected Decimal? _weekToDate;
        protected Decimal? _monthlyRedFlag;
        protected Decimal? _yearlyRedFlag;
        protected Decimal? _weeklyRedFlag;
        protected Decimal? _lastYear;
        protected Int16? _excludeUnrestricted;
        protected String _id;
        protected Int32? _assetNo;
        protected Boolean? _userInactive;
        protected Int32? _dynamicFilterOption;
        private string _userSiteID;
        private string _userLocalID;

        #endregion

        /// <summary>
        /// Protected so that only derived table classes create instances.
        /// </summary>
        protected UserTable() {}

        public override object GetPrimaryKeyValue()
        {
            return this._id;
        }

        #region IObjectHelper Members

        /// <summary>
        /// Must match the "_id" case in the IObjectHelper indexer so the key is read and written
        /// through the same member name.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_id";
        }

        #region IObjectHelper Properties

        /// <summary>
        /// Reads and writes the backing fields by name without going through the property setters,
        /// so no change events are raised; names not listed go to IObjectHelperUnknownGet and
        /// IObjectHelperUnknownSet.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_name":
                        return this._name;
                    case "_comments":
                        return this._comments;
                    case "_monthToDate":
                        return this._monthToDate;
                    case "_yearToDate":
                        return this._yearToDate;
                    case "_weekToDate":
                        return this._weekToDate;
                    case "_monthlyRedFlag":
                        return this._monthlyRedFlag;
                    case "_yearlyRedFlag":
                        return this._yearlyRedFlag;
                    case "_weeklyRedFlag":
                        return this._weeklyRedFlag;
                    case "_lastYear":
                        return this._lastYear;
                    case "_excludeUnrestricted":
                        return this._excludeUnrestricted;
                    case "_id":
                        return this._id;
                    case "_assetNo":
                        return this._assetNo;
                    case "_userInactive":
                        return this._userInactive;
                    case "_dynamicFilterOption":
                        return this._dynamicFilterOption;
                    case "_userSiteID":
                        return this._userSiteID;
                    case "_userLocalID":
                        return this._userLocalID;
                    default:
                        return IObjectHelperUnknownGet(memberName);
                }
            }

            set
            {
                // While loading, a null value is skipped and the field keeps its current value.
                if (value == null && IsLoading)
                    return;
                // Each cast needs the exact boxed type, e.g. a boxed Int32 given for
                // "_excludeUnrestricted" throws InvalidCastException because that field is Int16?.
                switch (memberName)
                {
                    case "_name":
                        this._name = (String)value;
                        break;
                    case "_comments":
                        this._comments = (String)value;
                        break;
                    case "_monthToDate":
                        this._monthToDate = (Decimal?)value;
                        break;
                    case "_yearToDate":
                        this._yearToDate = (Decimal?)value;
                        break;
                    case "_weekToDate":
                        this._weekToDate = (Decimal?)value;
                        break;
                    case "_monthlyRedFlag":
                        this._monthlyRedFlag = (Decimal?)value;
                        break;
                    case "_yearlyRedFlag":
                        this._yearlyRedFlag = (Decimal?)value;
                        break;
                    case "_weeklyRedFlag":
                        this._weeklyRedFlag = (Decimal?)value;
                        break;
                    case "_lastYear":
                        this._lastYear = (Decimal?)value;
                        break;
                    case "_excludeUnrestricted":
                        this._excludeUnrestricted = (Int16?)value;
                        break;
                    case "_id":
                        this._id = (String)value;
                        break;
                    case "_assetNo":
                        this._assetNo = (Int32?)value;
                        break;
                    case "_userInactive":
                        this._userInactive = (Boolean?)value;
                        break;
                    case "_dynamicFilterOption":
                        this._dynamicFilterOption = (Int32?)value;
                        break;
                    case "_userSiteID":
                        this._userSiteID = (string)value;
                        break;
                    case "_userLocalID":
                        this._userLocalID = (string)value;
                        break;
                    default:
                        IObjectHelperUnknownSet(memberName, value);
                        break;
                }
            }
        }

        #endregion

        #endregion

        #region IPrimaryDescription Members

        /// <summary>
        /// Explicit interface form returning the same Name as the public PrimaryDescription.
        /// </summary>
        string IPrimaryDescription.PrimaryDescription
        {
            get { return Name; }
        }

        #endregion
    }
}
