/*
 * Holds one stock transaction row as a mapped business object. The row can be created from a
 * station, edited, priced, saved and reconciled against the other rows in the same crib-bin. On
 * save, the object checks permission and drops an empty detail row. If a tracked field was edited,
 * it writes an XTRAN copy of the pre-edit values and may fill in a local-zone date. After save, it
 * raises the static OnTransUpdate event, and a handler can cancel by making the save throw. Static
 * helpers walk the rows of a crib-bin by date to work out bin quantities, and shift later BINQTY
 * values with direct SQL updates. Validation rules keep Crib, Bin, CribBin and Station consistent,
 * and an IObjectHelper indexer lets the mapper read and write the backing fields by name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;

using Wilson.ORMapper;
using Wilson.ORMapper.Internals;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Data;
using Csla.Validation;
using Csla.Core;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Debug = System.Diagnostics.Debug;

using ValviVik.CribMaster;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Validation;
using ValviVik.CribMaster.Data.Properties;
using Util = ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
    /// TRANS object.
	/// </summary>
	/// <remarks>
    /// This class was created with the Code Generation Wizard.
	/// </remarks>
    ///
#region Attributes
    [Serializable()]
    [DisplayName("Transaction")]
    [DataObject(true)]
    [Csla.WORMapper.Util.Permission(PermissionType.Add, null)]
    [DatabaseReset("OnDatabaseReset", "Base")]
	[Csla.WORMapper.Util.Permission(PermissionType.View, "Transaction:View Transactions")]
	[Csla.WORMapper.Util.Permission(PermissionType.Edit, "Transaction:Edit Transactions")]
	[Csla.WORMapper.Util.Permission(PermissionType.Save, null)]
    [ValviVik.CribMaster.Util.DefaultSort("Transnumber", DefaultSortType.Descending)]
#endregion
    public class TRANS : PersistBase<TRANS>, IUserValuePrefix, IBatchId, IUserTableDataCache, IActiveRecord, ISupportCustomFields, IObjectHelper, IComparable<TRANS>
    {
        /// <summary>
        /// This member <code>TransactionFilterProvider</code> is used as a global filter provider function which will apply the same filter created by this function to all transaction.
        /// </summary>
        public static Func<SQLFilterBuilder> TransactionFilterProvider = null;

        /// <summary>
        /// Narrows any filter builder to the globally configured transaction filter, joined with
        /// AND. When no provider has been assigned, the builder is left unchanged. The provider is
        /// a static field, so one assignment affects every caller in the process.
        /// </summary>
        public static void AppendTransactionFilter(SQLFilterBuilder filter)
        {
            if (TransactionFilterProvider != null)
            {
                // The provider delegate is invoked on every call, so each append gets whatever
                // filter the provider builds at that moment.
                filter.AppendWhereSQL("AND", TransactionFilterProvider());
            }
        } // AppendTransactionFilter

        /// <summary>
        /// The <code>TransactionEventHandler</code> delegate defines the
        /// signature of a function that can be registered to receive the
        /// <code>OnTransUpdate</code>.
        /// </summary>
        /// <param name="sender">The transaction object which generated the
        /// controller update event</param>
        /// <param name="args">A <code>TransactionEventArgs</code> instance
        /// for this event</param>
        public delegate void TransactionEventHandler(object sender, TransactionEventArgs args);

        /// <summary>
        /// Handle this event by setting <code>TransactionEventArgs.Cancel</code>
        /// which will cancel this database operation.
        /// </summary>
        public static TransactionEventHandler OnTransUpdate;

        /// <summary>
        /// The <code>TransactionEventArgs</code> is an instance around which
        /// the event <code>OnTransUpdate</code> is fired.
        /// </summary>
        public class TransactionEventArgs : CancelEventArgs
        {
            /// <summary>
            /// Backing store for Transaction; only the constructor assigns it, through the
            /// protected setter.
            /// </summary>
            private TRANS _trans;

            /// <summary>
            /// Constructs a TransactionEventsArgs instance.
            /// </summary>
            /// <param name="trans"></param>
            public TransactionEventArgs(TRANS trans)
            {
                // Goes through the protected setter, so a derived args class can intercept the
                // assignment.
                Transaction = trans;
            }

            /// <summary>
            /// The <code>Transaction</code> is a property on the
            /// <code>TransactionEventArgs</code> object which returns
            /// the object that generated the event.
            /// </summary>
            public TRANS Transaction
            {
                get { return _trans; }
                protected set { _trans = value; }
            }
        };

		/// <summary>
		/// NewPrice lives in the field manager instead of a plain field, so the getter can tell
		/// "never read or set" apart from "set to null" by testing FieldExists.
		/// </summary>
		private static PropertyInfo<decimal?> NewPriceProperty = RegisterProperty(new PropertyInfo<decimal?>("NewPrice"));
        /// <summary>
        /// Station looked up by the CribBin value; see StationObject.
        /// </summary>
        private static DependencyPropertyInfo<STATION, string> STATIONObjectProperty = (DependencyPropertyInfo<STATION, string>)RegisterProperty<STATION>(new DependencyPropertyInfo<STATION, string>("StationObject"));
        /// <summary>
        /// Inventory record looked up by the Item value; see InventoryObject.
        /// </summary>
        private static DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty = (DependencyPropertyInfo<INVENTRY, string>)RegisterProperty<INVENTRY>(new DependencyPropertyInfo<INVENTRY, string>("InventoryObject"));
        /// <summary>
        /// Child-list slot for detail rows. OnSave tests FieldExists on it before reading
        /// TransDetailList, so the empty-detail clean-up runs only when this field has been
        /// created.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<TRANSDETAIL>> TransDetailListProperty = RegisterProperty(new PropertyInfo<WORMapperBusinessListBase<TRANSDETAIL>>("TransDetailList"));

        /// <summary>
        /// Created on first use by EmployeeName and reused afterwards; it resolves the Name of the
        /// EMPLOYEE keyed by _employee.
        /// </summary>
        private LightWeightDescription<EMPLOYEE> _employeeName;
        /// <summary>
        /// Same lazy lookup as _employeeName, but keyed by _issuedTo.
        /// </summary>
        private LightWeightDescription<EMPLOYEE> _issuedToName;

        /// <summary>
        /// Factory that creates a new transaction of the given type for the station at the current time
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static TRANS Create(STATION s, string typeDescription)
        {
            // Uses DateTimeHelper.CurrentTime, which includes whatever offset
            // InitDatabaseTimeSettings has configured.
            return Create(s, typeDescription, DateTimeHelper.CurrentTime);
        }

        public static TRANS Create(STATION s, string typeDescription, DateTime dateTime)
        {
            // Type, date and time are set first by the base overload; the station fields are then
            // copied over the fresh object.
            TRANS trans = Create(typeDescription, dateTime);
            trans.CribBin = s.CribBin;
            trans.Item = s.Item;
            // The station's boolean consignment flag is stored as an integer column: true gives 1,
            // false gives 0.
            trans.Consignment = (s.IsConsignment ? 1 : 0);
            trans.Binqty = s.BinQuantity;
            return trans;
        }

        public static TRANS Create(string typeDescription, DateTime dateTime)
        {
            // Create() runs DataPortal_Create, so Employee is already the current user and the
            // rules have been checked once before the type and date are filled in.
            TRANS trans = Create();
            trans.TypeDescription = typeDescription;
            // Setting Transdate strips milliseconds and already sets Transtime through
            // OnTransDateChanged.
            trans.Transdate = dateTime;
            // Writes the same "hh:mmtt" text the Transdate setter produced, for example "02:05PM"
            // for 14:05, so the Transtime setter's equality check sees no change.
            trans.Transtime = dateTime.ToString("hh:mmtt");
            return trans;
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public string EmployeeName
        {
            get
            {
                // The lookup helper is created lazily on the first read and cached in the field
                // for later reads.
                if (_employeeName == null)
                    _employeeName = new LightWeightDescription<EMPLOYEE>("Name");
                return _employeeName.GetDescription(_employee);
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public string IssuedToName
        {
            get
            {
                // Same lazy creation as EmployeeName, but for the issued-to employee id.
                if (_issuedToName == null)
                    _issuedToName = new LightWeightDescription<EMPLOYEE>("Name");
                return _issuedToName.GetDescription(_issuedTo);
            }
        }

        [BrowsableAttribute(false)]
        public TRANSDETAIL NewOrMostRecentDetail
        {
            get
            {
                // Reading this property has a side effect: on an empty list it appends a new
                // detail row and returns it. Use it only when that is intended, as OnSave does
                // after checking that Count is above zero.
                if (TransDetailList.Count > 0)
                    return TransDetailList[0];
                TRANSDETAIL newDetail = TransDetailList.AddNew();
                return newDetail;
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public decimal? NewPrice
        {
            get
            {
                // On the first read the price is seeded from OriginalPrice, so an untouched
                // NewPrice always equals the original unit price.
                if (!FieldManager.FieldExists(NewPriceProperty))
                    LoadProperty(NewPriceProperty, OriginalPrice);
                return GetProperty(NewPriceProperty);
            }
            set
            {
                // Reading NewPrice here may seed it first, so the first assignment is compared
                // against the original unit price. Assigning that same price is a no-op and leaves
                // Cost unchanged.
                if (value != NewPrice)
                {
                    SetProperty(NewPriceProperty, value);
                    // Cost is quantity times unit price, with a null or zero Quantity treated as
                    // 1. For example, Quantity 4 and price 2.50 give 10.00; Quantity 0 and 2.50
                    // give 2.50; a null price gives 0.
                    Cost = new Decimal(Quantity.HasValue && Quantity.Value != 0 ? Quantity.Value : 1) * (value ?? 0);
                }
            }
        }

        /// <summary>
        /// Use this price for checkout amounts and to update STATION.CURPRICE, XTRAN will show the adjusted price.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public decimal? OriginalPrice
        {
            get
            {
                // The unit price is worked out from the cost and quantity the row had before
                // edits, so changes made through NewPrice do not feed back into it.
                object cost;
                decimal? decCost;
                // When _cost has been changed, the value handed back by IsDirtyField is used
                // instead of the current Cost.
                if (IsDirtyField("_cost", out cost))
                    decCost = (decimal?)cost;
                else
                    decCost = Cost;
                int? originalQuantity = OriginalQuantity;
                // A null or zero original quantity divides by 1 to avoid division by zero. For
                // example, cost 12.00 and quantity 3 give 4.00; cost 12.00 and quantity 0 give
                // 12.00.
                int quantity = (originalQuantity.HasValue && originalQuantity.Value != 0 ? originalQuantity.Value : 1);
                // Lifted decimal division: a null cost yields a null price.
                return decCost / new Decimal(quantity);
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public int? OriginalQuantity
        {
            get
            {
                object quantity;
                int? intQuantity;
                // Mirrors OriginalPrice: if _quantity is dirty, the value from IsDirtyField is
                // returned; otherwise the current Quantity is returned.
                if (IsDirtyField("_quantity", out quantity))
                    intQuantity = (int?)quantity;
                else
                    intQuantity = Quantity;
                return intQuantity;
            }
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public decimal? CurrentPrice // Current price 
        {
            get
            {
                // The station's issue price wins. The inventory price is used only when no station
                // resolves, and the result is null when neither does.
                decimal? curPrice = null;
                if (StationObject != null)
                    curPrice = StationObject.IssuePrice;
                else if (InventoryObject != null)
                    curPrice = InventoryObject.IssuePrice;
                return curPrice;
            }
        }

        [BrowsableAttribute(false)]
        public STATION StationObject
        {
            get
            {
                // Resolved through the dependency property keyed by CribBin, so a different
                // CribBin leads to a different station.
                return GetDependencyProperty(STATIONObjectProperty, CribBin);
            }
        }

        [BrowsableAttribute(false)]
        public INVENTRY InventoryObject
        {
            get
            {
                // Resolved through the dependency property keyed by Item.
                return GetDependencyProperty(INVENTRYObjectProperty, Item);
            }
        }

        /// <remarks>
        /// TRANS allows referential integrity to be violated when there is not a matching
        /// STATION record in the database.
        /// </remarks>
        protected override bool OnMissingForeignKey(ReferentialIntegrityRule rule, object key)
        {
            // For START and END transaction, the OLDITEM is used as a tracking number for the tool, so it does not have corresponding Item in the database.
            if (rule.ForeignColumnName.Equals("OldItem", StringComparison.OrdinalIgnoreCase) && this.TypeDescription == "XTRAN")
                return true;
            // A missing OtherCribBin target is also accepted when the value names a tracking bin
            // according to STATION.IsTrackingBin. The column name is compared with the default
            // ordinal, case-sensitive string equality, unlike the OldItem test above. XTRAN rows
            // also store the previous type description in OldItem (see OnSave), which is another
            // reason OldItem may not match an item.
            if (rule.ForeignColumnName.Equals("OtherCribBin")
                && STATION.IsTrackingBin(this.OtherCribBin))
                return true;
            // Every other missing key is decided by the base class rule handling.
            return base.OnMissingForeignKey(rule, key);
        }

        /// <summary>
        /// Keeps the Transtime text in step with Transdate. The Transdate setter calls this after
        /// raising its change event, and clearing the date clears the time text as well.
        /// </summary>
        protected void OnTransDateChanged()
        {
            if (this.Transdate.HasValue)
                this.Transtime = this.Transdate.Value.ToString("hh:mmtt");
            else
                this.Transtime = null;
        }

        protected override void OnSave(TransactionContext transaction)
        {
            // Base save logic runs first; everything below is extra work on the same
            // TransactionContext.
            base.OnSave(transaction);

            // Runs before the detail clean-up and the XTRAN write, so those steps happen only
            // after this call returns.
            SecurityMgrProxy.SecurityMgr.VerifyTransactionPermission(this);

            // Only the most recent detail, at index 0, is examined. It is removed when both its
            // comment and reason code are null or empty, so a placeholder detail row is not
            // stored.
            if (FieldManager.FieldExists(TransDetailListProperty) && TransDetailList.Count > 0)
            { // remove empty Transaction detail
                TRANSDETAIL newDetail = NewOrMostRecentDetail;
                if (String.IsNullOrEmpty(newDetail.TransComment) && String.IsNullOrEmpty(newDetail.TransReasonCode))
                {
                    TransDetailList.Remove(newDetail);
                }
            }

            // True only when the FieldModificationRequiresXTRANS warning is broken and no XTRAN
            // context is active. The XTRAN copy saved below does not trigger this block itself.
            if (IsXTRANRequired)
            {
                // Cost is recomputed from the edited quantity and price. Unlike the NewPrice
                // setter, a null Quantity gives a null Cost here instead of being treated as 1.
                Cost = Quantity * NewPrice;
                // Builds a copy from the pre-edit field values, cloned as a new record. It is this
                // copy, not the edited row, that is saved as the XTRAN record.
                TRANS original = ReconstructOriginal().CloneForCreate(false);
                // If the copy carries a detail, MarkOld is invoked on it only when that method is
                // implemented. Reading NewOrMostRecentDetail here cannot add a row because Count
                // is known to be above zero.
                if (original.FieldManager.FieldExists(TransDetailListProperty) && original.TransDetailList.Count > 0)
                    ValviVik.CribMaster.Util.MethodCaller.CallMethodIfImplemented(original.NewOrMostRecentDetail, "MarkOld", new object[0]);
                // Zeroes the primary key so the copy does not carry this row's transaction number.
                original.Transnumber = 0;
                EntityKey key = new EntityKey(transaction.ObjectSpace.Context, original, false);

                // The XTRAN local context is active for the copy's Update call. IsXTRANRequired
                // checks for it, so saving the copy does not start another XTRAN write. Disposal
                // at the end of the using block removes the context again.
                using (new AutoLocalContext<TRANS>(original, "XTRAN"))
                {
                    // The copy is stamped with the user and time of the edit, not with the
                    // original transaction's employee and date.
                    original.Employee = EMPLOYEE.GetCurrentUserId();
                    original.Transdate = DateTimeHelper.CurrentTime;
                    string oldType = original.TypeDescription;
                    original.TypeDescription = "XTRAN";
                    // The previous type description is kept in OldItem so the XTRAN row still
                    // records what kind of transaction it replaced.
                    original.OldItem = oldType;
                    // Links the XTRAN record to the edited transaction by storing its number as
                    // the batch id.
                    original.BatchId = this.Transnumber;
                    // Saved through the same TransactionContext as the edited row.
                    original.Update(transaction);
                    // Drops the warning once the XTRAN has been written, so a later save of this
                    // object does not write a second copy for the same edit.
                    this.ClearXTRANRequired();
                }
            }

            // The local date is computed for a new row that has a date, or for any row whose date
            // changed, and only when the ComputeLocalTransTime option is on. The option defaults
            // to false.
            if (((this.IsNew && this.Transdate.HasValue) || (this.IsDirtyField("_transdate")))
                && IsComputeLocalTransTime())
            {
                ComputeLocalTransTime();
            }
        }

        private void ComputeLocalTransTime()
        {
            // The default site's time zone is the source zone, and an empty zone id there disables
            // conversion.
            SiteProfile siteProfile = SiteProfile.DefaultSiteProfile;
            if (!String.IsNullOrEmpty(siteProfile.SiteTimeZoneID))
            {
                // A null Crib is looked up as crib 0.
                SiteProfile transCribSiteProfile
                    = SiteProfile.GetSiteProfileForCrib(Crib.GetValueOrDefault(0));
                // Conversion happens only when the crib's site has its own zone that differs from
                // the default. Otherwise LocalTransDate keeps its current value.
                if (transCribSiteProfile != null
                    && !String.IsNullOrEmpty(transCribSiteProfile.SiteTimeZoneID)
                    && String.Equals(siteProfile.SiteTimeZoneID
                                     , transCribSiteProfile.SiteTimeZoneID) == false)
                {
                    // For example, with source "Eastern Standard Time" and target "Pacific
                    // Standard Time", a Transdate of 10:00 becomes 07:00. The LocalTransDate
                    // setter then strips milliseconds.
                    LocalTransDate = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(
                        Transdate.Value, siteProfile.SiteTimeZoneID, transCribSiteProfile.SiteTimeZoneID);
                }
            }
        }

        private bool IsComputeLocalTransTime()
        {
            // Read on each call with a default of false, so a missing setting disables local time
            // computation.
            return GlobalSettingsCache.Get("Options"
                , "ComputeLocalTransTime", false);
        }

        protected override void OnSaved(TransactionContext transaction)
        {
            // The event is raised only after the base save has completed.
            base.OnSaved(transaction);

            if (OnTransUpdate != null)
            {
                TransactionEventArgs args = new TransactionEventArgs(this);

                // Every registered handler runs with the same args object, so the Cancel value
                // left by the last handler is the one tested below.
                OnTransUpdate(this, args);

                if (args.Cancel)
                {
                    // Cancellation surfaces as a WxException carrying the cancelled-transaction
                    // resource text. It is not reported as a return value.
                    throw new WxException(Resource.IDS_TRANSACTIONCANCELLED);
                }
            }
        }

        private void ClearXTRANRequired()
        {
            // Removes the broken rule by name, and IsXTRANRequired looks for that same name.
            // Renaming the rule method would require both strings to change.
            Csla.WORMapper.Validation.BrokenRulesAnalyzer.RemoveBrokenRule(BrokenRulesCollection, "FieldModificationRequiresXTRANS");
        }

        private bool IsXTRANRequired
        {
            get
            {
                bool required = false;
                // Inside an active XTRAN context the answer is always false, whatever the broken
                // rules contain.
                if (AutoLocalContext<TRANS>.GetCurrent("XTRAN") == null)
                {
                    required = Csla.WORMapper.Validation.BrokenRulesAnalyzer.RuleIsBroken(BrokenRulesCollection, "FieldModificationRequiresXTRANS");
                }
                return required;
            }
        }

        public bool IsType(string typeDescription)
        {
            // string.Compare with no options is culture-sensitive and case-sensitive; two nulls
            // compare equal and return true.
            return string.Compare(_typeDescription, typeDescription) == 0;
        }

        public void UpdateAndSetBatchId(TransactionContext context, IBatchId batchObj)
        {
            // Instance shortcut that passes this object as the record to save.
            UpdateAndSetBatchId<TRANS>(context, this, batchObj);
        }

        public static void UpdateAndSetBatchId<T>(TransactionContext context, T BO, IBatchId batchObj) where T : WORMapperBusinessBase<T>, IBatchId
        {
            // A null batch id counts as 0. Both 0 and -1 mean no batch exists yet, so this record
            // starts one.
            int batchId = batchObj.BatchId.GetValueOrDefault(0);
            if (batchId == 0 || batchId == -1)
            {
                // This is the top level record
                BO.Update(context);
                // The first Update produces the primary key, which becomes the batch id for the
                // batch holder and for this record. The second Update stores it. For example, if
                // the key comes back as 501, both BatchId values become 501. The (int) cast
                // requires the key to be a boxed int.
                batchObj.BatchId = (int) BO.GetPrimaryKeyValue();
                BO.BatchId = batchObj.BatchId;
                BO.Update(context);
            }
            else
            {
                // Just use the existing BatchId
                BO.BatchId = batchId;
                // Later records in a batch are saved once, with the holder's existing id copied
                // in.
                BO.Update(context);
            }
        }

        public bool IsCancelAllowed()
        {
            // A null Status counts as TRANS_STATUS_WITH_FIFO_ADJ. Cancelling is allowed only for
            // ISSUE and ISSRT types in that status, using exact string comparison.
            return this.Status.GetValueOrDefault() == TRANS_STATUS_WITH_FIFO_ADJ 
                && (this.TypeDescription == "ISSRT" || this.TypeDescription == "ISSUE");
        }

        #region IUserValuePrefix Members
        // Since we have multiple classes that use the UserTableInfo system to
        // manage their value list meta-data, we have a class that implements
        // the IUserValuePrefix interface in addition to the IUserTableDataCache
        // interface
        [Browsable(false)]
        public string UserValuePrefix
        {
            // This class uses no value-list prefix, so user table entries are matched without one.
            get { return String.Empty; }
        }
        #endregion

        #region method

        /// <summary>
        /// Status codes: 0 is tested by IsCancelAllowed, 1 by IActiveRecord.IsActiveRecord, and
        /// GetTrans compares Status with the literal 2, which matches
        /// TRANS_STATUS_WITH_BATCH_NOFIFOADJ.
        /// </summary>
        public const int TRANS_STATUS_WITH_FIFO_ADJ = 0;
        public const int TRANS_STATUS_WITH_CANCEL_NOFIFOADJ = 1;
        public const int TRANS_STATUS_WITH_BATCH_NOFIFOADJ = 2;
        public const int TRANS_STATUS_DOCUMENTATION = 3;

        #endregion

        #region CBs
        protected override void DataPortal_Create()
        {
            // Base creation runs before the employee is assigned, so the assignment is not
            // overwritten by base defaults.
            base.DataPortal_Create();
            // The current user becomes the employee; EmployeeRequired later reports an empty value
            // only for an authenticated user.
            this.Employee = EMPLOYEE.GetCurrentUserId();

            // Rules are checked once here, so a freshly created object already shows its missing
            // required fields.
            this.ValidationRules.CheckRules();
        }

        protected override void DataPortal_DeleteSelf()
        {
            // Every direct delete of a transaction through the data portal throws.
            throw new NotSupportedException("Transactions may not be directly deleted");
        }

        public static bool SyncBatchTrans
        {
            // Read from the Options settings on every access, defaulting to false.
            // GetStationAndTransBinQty uses it to decide whether to reconcile against other
            // transactions at all.
            get { return GlobalSettingsCache.Get("Options", "SyncBatchTrans", false); }
        }

        public static bool GetNextTrans(DateTime transDate, 
            ref int? nextBinQty, string cribBin, ref int quantity)
        {
            // Forward search that includes transactions at exactly transDate.
            return GetTrans(transDate, ref nextBinQty, cribBin, 
                ref quantity, Direction.Forward);
        }

        public enum Direction
        {
            Forward,
            Backward
        }

        /// <summary>
        /// Loads the nearest transaction in the crib-bin. Forward returns the earliest at or after
        /// transDate; backward returns the latest at or before it. Ties on date are broken by
        /// TransNumber in the same direction. Both ends are inclusive, unlike GetCountTrans
        /// forward, which is strict.
        /// </summary>
        public static bool GetTrans(DateTime transDate, 
            ref int? binQty, string cribBin, ref int quantity, Direction direction)
        {
            // Get the minimum BinQty in transactions which was conducted after the count
            TRANS trans = null;
            if (direction == Direction.Forward)
            {
                trans = GetFirst("CribBin = {0} AND Transdate >= {1}",
                    "Transdate ASC, TransNumber ASC", cribBin, transDate);                
            }
            else
            {
                trans = GetFirst("CribBin = {0} AND Transdate <= {1}",
                    "Transdate DESC, TransNumber DESC", cribBin, transDate);                
            }
			if (trans != null)
			{
				binQty = trans.Binqty;
                // A status-2 row contributes no quantity. For example, a row with Binqty 40,
                // Quantity 5 and Status 2 returns binQty 40 and quantity 0.
                quantity = (trans.Status == 2 ? 0 : trans.Quantity.GetValueOrDefault( 0 ));
			}
			else
			{
                // With no match, both outputs are zeroed and the result is false, so callers
                // should check the return value before trusting them.
                binQty = 0;
                quantity = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Result codes shared by GetCurrentTrans and GetStationAndTransBinQty.
        /// </summary>
        private const int RET_SUCCESS = 1;
        private const int RET_NOADJUSTMENT = 2;

        // find current BinQty, negative means no adjustment
        public static int GetCurrentTrans(DateTime transDate, 
            string strCribBin, 
            ref int? lTranBinQty, int lStationQty)
        {
            // Returns RET_NOADJUSTMENT with lTranBinQty set to the station quantity when no
            // transaction exists at or after transDate. Otherwise it returns RET_SUCCESS with the
            // next transaction's Binqty plus its counted quantity. For example, Binqty 40 and
            // Quantity 5 give 45.
            int lQuantity = 0;
            bool hasNext = GetNextTrans(transDate, 
                ref lTranBinQty, strCribBin, ref lQuantity);
            if (!hasNext)
            {
                lTranBinQty = lStationQty;
                return RET_NOADJUSTMENT;
            }
            // A null Binqty from the found row stays null after the addition.
            lTranBinQty = lTranBinQty + lQuantity;
            return RET_SUCCESS;
        }

        public static int GetStationAndTransBinQty(DateTime transDate, 
            string strCribBin,
            ref int? lTranBinQty, ref int lStationQty, int lQuantity)
        {
            // Reconciles the station and transaction bin quantities for a change of lQuantity at
            // transDate. Every path returns RET_SUCCESS; the work differs by path.
            DateTime? countTime = null;
            // The unadjusted station quantity is kept for the fallback inside GetCurrentTrans.
            int lOriStationQty = lStationQty;

            // With batch sync off, both outputs simply become the station quantity minus
            // lQuantity, and no other rows are read. For example, 50 and 5 give 45.
            if (!SyncBatchTrans)
            {
                lStationQty = lStationQty - lQuantity;
                lTranBinQty = lStationQty;
                return RET_SUCCESS;
            }

            // A COUNT strictly after transDate bounds the range whose later rows are shifted, and
            // it leaves the station quantity unchanged.
            bool hasCount = GetCountTrans(transDate, strCribBin, ref countTime);
            if (!hasCount)
                lStationQty = lStationQty - lQuantity;

            // Called with the original station quantity, so when no later row exists the fallback
            // equals the unadjusted station quantity.
            int transResult = GetCurrentTrans(transDate, 
                strCribBin, ref lTranBinQty, lOriStationQty);

            // For example, station 50, lQuantity 5 and a next row with Binqty 40 and Quantity 5
            // give 45 - 5 = 40.
            lTranBinQty = lTranBinQty - lQuantity;

            if (transResult == RET_NOADJUSTMENT)
            {
                // Debug.Assert is evaluated only in debug builds; release builds return without
                // checking.
                Debug.Assert(lStationQty == (lTranBinQty ?? 0));
                return RET_SUCCESS;
            }

            if (lQuantity != 0)
            { // reorganize transactions
                // Later rows are shifted only for a nonzero change. The count time, or null,
                // limits how far the shift reaches.
                ReOrgTransOnCount(transDate, strCribBin, lQuantity, countTime);
            }
            return RET_SUCCESS;
        }

        private static void ReOrgTransOnCount(DateTime startDate, 
            string cribBin, int count, DateTime? endDate)
        {
            // Single quotes are doubled so the bin text stays inside the quoted SQL literal, for
            // example A'1 becomes A''1.
            if (cribBin != null) cribBin = cribBin.Replace("'", "''");
            string sql;
            // With a count time, BINQTY drops by count on rows strictly between startDate and that
            // time. Without one, it drops on every row after startDate.
            if (endDate != null)
            {
                sql = String.Format(
                    "UPDATE TRANS SET BINQTY = BINQTY - {0} WHERE CribBin = '{1}' AND TRANSDATE > {2} AND TRANSDATE < {3}",
                    count, cribBin, DatabaseHelper.GetDateTimeString(startDate)
                    , DatabaseHelper.GetDateTimeString((DateTime)endDate));
            }
            else
            {
                sql = string.Format("UPDATE TRANS SET BINQTY = BINQTY - {0} WHERE CribBin = '{1}' AND TRANSDATE > {2}",
                    count, cribBin, DatabaseHelper.GetDateTimeString(startDate));
            }
            // Statements run through SQLCommand.Execute one at a time rather than through the
            // mapper, so cached TRANS objects do not see the new values.
            SQLCommand.Execute(sql);

            // When a count time exists, rows dated exactly at it also have QUANTITY reduced by
            // count. This matches any type at that timestamp, not only the COUNT row.
            if (endDate != null)
            {
                sql = string.Format(
                    "UPDATE TRANS SET QUANTITY = QUANTITY - {0} WHERE CRIBBIN = '{1}' " +
                    "AND TRANSDATE = {2}",
                    count, cribBin, DatabaseHelper.GetDateTimeString((DateTime)endDate));
                SQLCommand.Execute(sql);
            }
        }

        private static bool GetCountTrans(DateTime transDate, 
            string cribBin, ref DateTime? countTime)
        {
            // Private forward shortcut, used by GetStationAndTransBinQty.
            return GetCountTrans(transDate, cribBin, ref countTime, Direction.Forward);
        }

        public static bool GetCountTrans(DateTime transDate, 
            string cribBin, ref DateTime? countTime, Direction direction)
        {
            TRANS trans = null;
            // Forward looks for the first COUNT strictly after transDate; backward looks for the
            // last COUNT at or before it. Only the date is sorted, so COUNT rows with equal dates
            // are not ordered by number.
            if (direction == Direction.Forward)
            {
                trans = GetFirst("CribBin = {0} AND Transdate > {1} AND TypeDescription = 'COUNT'",
                    "Transdate ASC", cribBin, transDate);
            }
            else
            {
                trans = GetFirst("CribBin = {0} AND Transdate <= {1} AND TypeDescription = 'COUNT'",
                    "Transdate DESC", cribBin, transDate);
            }

            if (trans != null)
            {
                // The count's date is returned through countTime, and it may still be null if the
                // stored Transdate is null.
                countTime = trans.Transdate;
            }
            else
            {
                // No count clears countTime and returns false.
                countTime = null;
                return false;
            }
            return true;
        }
        #endregion

        #region Business & Validation Rules

        protected override void AddBusinessRules()
        {
            // Base rules are added first; this class then adds its own required-field,
            // synchronisation and XTRAN warning rules.
            base.AddBusinessRules();
            // Nullable Crib, Quantity and Transdate must hold values.
            this.ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<short>, "Crib");
            this.ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "Quantity");
            this.ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<DateTime>, "Transdate");

            // CribBin is required if RFIDNo is not specified.
            this.ValidationRules.AddRule<TRANS>(CribBinRequired, "CribBin");
            // Item and TypeDescription are plain required strings; CribBin and Employee use the
            // conditional rules below.
            this.ValidationRules.AddRule(CommonRules.StringRequired, "Item");
            this.ValidationRules.AddRule<TRANS>(EmployeeRequired, "Employee");
            this.ValidationRules.AddRule(CommonRules.StringRequired, "TypeDescription");

            // These synchronisation rules run at priority 1, after the default-priority rules on
            // the same property. They always return true and only adjust related values.
            this.ValidationRules.AddRule<TRANS>(SyncCribBinWithCribAndBin, "CribBin", 1);
            this.ValidationRules.AddRule<TRANS>(SyncCribBinAndStationWithCrib, "Crib", 1);
            this.ValidationRules.AddRule<TRANS>(SyncCribBinWithBin, "Bin", 1);

            // Each listed editable field gets the XTRAN warning; OnSave's XTRAN logic depends on
            // this rule being broken for at least one of them.
            this.ValidationRules.AddRule<TRANS>(FieldModificationRequiresXTRANS, "Transdate");
            this.ValidationRules.AddRule<TRANS>(FieldModificationRequiresXTRANS, "Consignment");
            this.ValidationRules.AddRule<TRANS>(FieldModificationRequiresXTRANS, "Quantity");
            this.ValidationRules.AddRule<TRANS>(FieldModificationRequiresXTRANS, "NewPrice");
            this.ValidationRules.AddRule<TRANS>(FieldModificationRequiresXTRANS, "TransUsage");
            this.ValidationRules.AddRule<TRANS>(FieldModificationRequiresXTRANS, "User1");
            this.ValidationRules.AddRule<TRANS>(FieldModificationRequiresXTRANS, "User2");
            this.ValidationRules.AddRule<TRANS>(FieldModificationRequiresXTRANS, "User3");
            this.ValidationRules.AddRule<TRANS>(FieldModificationRequiresXTRANS, "User4");
            this.ValidationRules.AddRule<TRANS>(FieldModificationRequiresXTRANS, "User5");
            this.ValidationRules.AddRule<TRANS>(FieldModificationRequiresXTRANS, "User6");

            // Adds the validation rules defined for user fields through UserFieldRules, using the
            // fAny context.
            UserFieldRules.AddValidationRules(this, this.ValidationRules
                ,UserTableInfo.context.fAny);
        }

		protected static bool CribBinRequired(TRANS target, RuleArgs e)
		{
			// CribBin is required only when there is no RFID number (null or 0) and no
			// OtherCribBin; otherwise the rule passes.
			bool strRequired = true;
			if (target.TransRFIDNo.GetValueOrDefault() == 0
				&& String.IsNullOrEmpty(target.OtherCribBin))
			{
				strRequired = CommonRules.StringRequired(target, e);
			}
			return strRequired;
		}

        protected static bool EmployeeRequired(TRANS target, RuleArgs e)
        {
            // An empty employee is reported only when an authenticated user is present; without
            // one the rule passes.
            bool employeeRequired = true;
            if (string.IsNullOrEmpty(target.Employee))
            {
                if (Csla.ApplicationContext.User != null
                    && Csla.ApplicationContext.User.Identity.IsAuthenticated)
                    employeeRequired = CommonRules.StringRequired(target, e);
            }
            return employeeRequired;
        }

        /// <summary>
        /// Use Crib and Bin to set CribBin
        /// </summary>
        protected static bool SyncCribBinWithCribAndBin(TRANS target, RuleArgs e)
        {
            // Splits CribBin into Crib and Bin through STATION.CribOf and BinOf. An empty CribBin
            // leaves both untouched.
            bool result = true;

            if (!String.IsNullOrEmpty(target.CribBin))
            {
                // The null test is needed because GetValueOrDefault maps null to 0, which could
                // equal the crib parsed from CribBin and skip the assignment.
                if (target.Crib.GetValueOrDefault() != STATION.CribOf(target.CribBin)
                    || target.Crib == null)
                {
                    target.Crib = (short)STATION.CribOf(target.CribBin);
                }

                if (string.Compare(target.Bin, STATION.BinOf(target.CribBin)) != 0)
                {
                    target.Bin = STATION.BinOf(target.CribBin);
                }
            }
            return result;
        }

        /// <summary>
        /// Use Crib to set Station and CribBin
        /// </summary>
        protected static bool SyncCribBinAndStationWithCrib(TRANS target, RuleArgs e)
        {
            // When Bin is set and a non-null Crib differs from the crib inside CribBin, CribBin is
            // rebuilt from Crib and CribBin's existing bin part.
            bool result = true;
            if (!String.IsNullOrEmpty(target.Bin)
                && (target.Crib.GetValueOrDefault() != STATION.CribOf(target.CribBin) 
                    && target.Crib != null))
            {
                target.CribBin = STATION.GetCribBin(target.Crib.Value, STATION.BinOf(target.CribBin));
            } 
            // Station becomes the crib as two digits, for example 7 becomes "07". Cribs of 100 or
            // more leave Station unchanged.
            if (target.Crib.GetValueOrDefault() < 100 && target.Crib != null)
            {
                target.Station = target.Crib.Value.ToString("00");
            }
            return result;
        }

        /// <summary>
        /// Use Bin to set CribBin
        /// </summary>
        protected static bool SyncCribBinWithBin(TRANS target, RuleArgs e)
        {
            // When Bin differs from the bin part of CribBin, CribBin is rebuilt from Crib and the
            // new Bin. Crib.Value must then be non-null.
            bool result = true;
            if (!String.IsNullOrEmpty(target.Bin)
                && string.Compare(target.Bin, STATION.BinOf(target.CribBin)) != 0)
            {
                target.CribBin = STATION.GetCribBin(target.Crib.Value, target.Bin);
            }
            return result;
        }

        /// <summary>
        /// Warns on the client that changing the value will record an XTRAN
        /// transaction with the original value; Bin Qty will NOT be changed.
        /// </summary>
        protected static bool FieldModificationRequiresXTRANS(TRANS target, RuleArgs e)
        {
            // Evaluated only when logically running on the client; elsewhere it always passes.
            bool result = true;
            if (ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
            {
                // Only a property that is currently dirty is flagged, and reverting it clears the
                // warning on the next check.
                if (target.IsDirtyProperty(e.PropertyName))
                {
                    e.Description = String.Format("Changing {0} value will result in XTRAN transaction to record original value (Note: Bin Quantity will NOT be changed)",
                        RuleArgs.GetPropertyName(e));
                    // Warning severity lets the edit proceed while leaving the named broken rule
                    // that IsXTRANRequired detects.
                    e.Severity = RuleSeverity.Warning;
                    result = false;
                }
            }
            return result;
        }
        #endregion

        #region ObjectDefinition

        #region Database Access Creation Methods
        private static void AddClassReferentialIntegrityRules()
        {
            // Registers TRANSDETAIL rows keyed by TransNo as related to this table under the
            // DRT_DELETEREF rule.
            IMPLEMENT_RELATEDTABLEEX("TRANSDETAIL", "TransNo", IntegrityRule.DRT_DELETEREF);
        }
        #endregion

        protected override void AddReferentialIntegrityRules()
        {
            // The override only forwards to the class-level registration.
            AddClassReferentialIntegrityRules();
        }
        
        #endregion

        #region members
        #region Implementation of IBatchId
        int? IBatchId.BatchId
        {
            // Exposes the internal BatchId setter through the interface, which is how
            // UpdateAndSetBatchId assigns batch ids.
            get { return this.BatchId; }
            set { this.BatchId = value; }
        }
        #endregion

        #region Implementation of IUserTableDataCache
        private UserTableDataCache _userTableDataCache = null;
        UserTableDataCache IUserTableDataCache.UserTableDataCache
        {
            get
            {
                // The field is assigned before LoadUserTableDataCache runs, so if the loader reads
                // this property it gets the same instance and does not create another.
                if (_userTableDataCache == null)
                {
                    _userTableDataCache = new UserTableDataCache();
                    UserTableInfo.LoadUserTableDataCache(this);
                }
                return _userTableDataCache;
            }
        }

        bool IUserTableDataCache.IsCacheLoaded
        {
            // True as soon as the cache object exists, which happens on the first read of
            // UserTableDataCache.
            get { return (_userTableDataCache != null); }
        }
        #endregion

        #region Implementation of IActiveRecord interface
        bool IActiveRecord.IsActiveRecord
        {
            get
            {
                // Default for an active state variable is true.  If the DB_ variable is null, we're unsure
                // and should default to true.
                return (this._status.GetValueOrDefault() != TRANS.TRANS_STATUS_WITH_CANCEL_NOFIFOADJ && !"XTRAN".Equals(this._typeDescription));
            }
        }
        #endregion

        #region OnDatabaseReset
        public static void OnDatabaseReset(string databaseKey)
        {
            // Named by the DatabaseReset attribute on the class, so renaming it requires updating
            // that attribute string.
            TRANS.InitDatabaseTimeSettings();
        }

        public static void InitDatabaseTimeSettings()
        {
            // The database time offset applies only when UseDatabaseTime is on; otherwise the
            // offset is reset to 0, so a previous database's offset does not carry over.
            bool useDBTime = GlobalSettingsCache.Get("Options", "UseDatabaseTime", false);
            if (useDBTime)
            {
                int dbTimeOffset = GlobalSettingsCache.Get("Options", "DatabaseTimeOffset", 0);
                DateTimeHelper.TimeOffset = dbTimeOffset;
            }
            else
                DateTimeHelper.TimeOffset = 0;
        }

        #endregion

        #region Fields
        /// <summary>
        /// These names are also used as strings in OnPropertyChanging, IsDirtyField,
        /// GetPrimaryKeyMember and the IObjectHelper indexer. Renaming a field requires changing
        /// every one of those strings.
        /// </summary>
        private int _transnumber;
        private string _station;
        private string _bin;
        private string _item;
        private string _oldItem;
        private string _employee;
        private string _user1;
        private string _user3;
        private string _user2;
        private string _user4;
        private decimal? _cost;
        private int? _quantity;
        private DateTime? _transdate;
        private string _transtime;
        private string _type;
        private string _typeDescription;
        private int? _binqty;
        private string _user5;
        private string _serialID;
        private string _user6;
        private string _relatedKey;
        private short? _status;
        private string _cribBin;
        private int? _batchId;
        private string _issuedTo;
        private int? _consignment;
        private string _otherCribBin;
        private int? _wONo;
        private int? _transUsage;
        private short? _repairCalCycle;
        private short? _crib;
        private int? _lotNo;
        private byte? _usageType;
        private string _usageCribBin;
        private string _usageItemNumber;
        private int? _reservationNo;
        private int? _subType;
        private int? _otherSiteNo;
        private int? _cycleCountClassNo;
        private int? _expectedAccuracy;
        private int? _transRFIDNo;
        private DateTime? _localTransDate;
        private string _description1;
        private string _description2;
        private string _itemClass;
        #endregion

        #region Properties
        //not editable/not nullable:
        [DataObjectField(true, true), ReadOnly(true)]
        [DisplayColumn("No.", 23)]
        public int Transnumber
        {
            // Every property setter below follows the same order: skip equal values, report the
            // old value and field name to OnPropertyChanging, assign, then raise
            // OnPropertyChanged.
            get { return this._transnumber; }
			internal set
			{
				if (_transnumber != value)
				{
                        OnPropertyChanging("Transnumber", this._transnumber, "_transnumber");
                        this._transnumber = value;
                        OnPropertyChanged("Transnumber");
				}
			}
        }

        //editable/nullable?:
        [ReadOnly(true)]
        public string Station
        {
            get { return this._station; }
			// Besides the mapper, Station is set by SyncCribBinAndStationWithCrib.
			internal set
			{
				if (_station != value)
				{
                        OnPropertyChanging("Station", this._station, "_station");
                        this._station = value;
                        OnPropertyChanged("Station");
				}
			}
        }

        //not editable/nullable?:
        [ReadOnly(true)]
        public string Bin
        {
            get { return this._bin; }
			internal set
			{
				if (_bin != value)
				{
                        OnPropertyChanging("Bin", this._bin, "_bin");
                        this._bin = value;
                        OnPropertyChanged("Bin");
				}
			}
        }

        //not editable/nullable?:
        [ReadOnly(true)]
        [DisplayColumn("Item", 6)]
        public string Item
        {
            get { return this._item; }
			internal set
			{
				if (_item != value)
				{
                        OnPropertyChanging("Item", this._item, "_item");
                        this._item = value;
                        OnPropertyChanged("Item");
				}
			}
        }

        //not editable/nullable:
        [ReadOnly(true)]
        public string OldItem
        {
            get { return this._oldItem; }
			// For XTRAN rows OnSave stores the replaced transaction's type here.
			internal set
			{
				if (_oldItem != value)
				{
                        OnPropertyChanging("OldItem", this._oldItem, "_oldItem");
                        this._oldItem = value;
                        OnPropertyChanged("OldItem");
				}
			}
        }

        //editable/nullable?:
        [ReadOnly(true)]
        [DisplayColumn("Empl ID", 8)]
        public string Employee
        {
            // Assigned by DataPortal_Create and, for XTRAN copies, by OnSave.
            get { return this._employee; }
			internal set
			{
				if (_employee != value)
				{
                        OnPropertyChanging("Employee", this._employee, "_employee");
                        this._employee = value;
                        OnPropertyChanged("Employee");
				}
			}
        }

        //editable/nullable?:
        [DisplayColumn("User1", -1)]
        public string User1
        {
            get { return this._user1; }
			set
			{
				if (_user1 != value)
				{
                        OnPropertyChanging("User1", this._user1, "_user1");
                        this._user1 = value;
                        OnPropertyChanged("User1");
				}
			}
        }

        //editable/nullable?:
        [DisplayColumn("User3", -1)]
        public string User3
        {
            get { return this._user3; }
			set
			{
				if (_user3 != value)
				{
                        OnPropertyChanging("User3", this._user3, "_user3");
                        this._user3 = value;
                        OnPropertyChanged("User3");
				}
			}
        }

        //editable/nullable?:
        [DisplayColumn("User2", -1)]
        public string User2
        {
            get { return this._user2; }
			set
			{
				if (_user2 != value)
				{
                        OnPropertyChanging("User2", this._user2, "_user2");
                        this._user2 = value;
                        OnPropertyChanged("User2");
				}
			}
        }

        //editable/nullable?:
        [DisplayColumn("User4", -1)]
        public string User4
        {
            get { return this._user4; }
			set
			{
				if (_user4 != value)
				{
                        OnPropertyChanging("User4", this._user4, "_user4");
                        this._user4 = value;
                        OnPropertyChanged("User4");
				}
			}
        }

        //not editable/not nullable:
        [ReadOnly(true)]
        [DisplayColumn("Cost", 5)]
        public decimal? Cost
        {
            get { return this._cost; }
			// Besides the mapper, Cost is written by the NewPrice setter and by OnSave when an
			// XTRAN is required.
			internal set
			{
				if (_cost != value)
				{
                        OnPropertyChanging("Cost", this._cost, "_cost");
                        this._cost = value;
                        OnPropertyChanged("Cost");
				}
			}
        }

        //editable/nullable?:
        [DisplayColumn("Qty", 3)]
        public int? Quantity
        {
            get { return this._quantity; }
			set
			{
				if (_quantity != value)
				{
                        OnPropertyChanging("Quantity", this._quantity, "_quantity");
                        this._quantity = value;
                        OnPropertyChanged("Quantity");
				}
			}
        }

        //editable/nullable?:
        [DisplayColumn("Date", 11)]
        public DateTime? Transdate
        {
            get { return this._transdate; }
			set
			{
				// Equality is tested before milliseconds are stripped. A value such as
				// 10:00:00.500 against a stored 10:00:00.000 still raises change events, yet
				// stores 10:00:00.
				if (_transdate != value)
				{
                        this.OnPropertyChanging("Transdate", this._transdate, "_transdate");
                        this._transdate = value;
                        Utilities.StripMilliseconds(ref this._transdate);
                        this.OnPropertyChanged("Transdate");
                        // Runs after the change event, so Transtime is updated last.
                        OnTransDateChanged();
				}
			}
        }

        //not editable/not nullable:
        [ReadOnly(true)]
        public string Transtime
        {
            get { return this._transtime; }
			// Set by the Create factory and by OnTransDateChanged.
			internal set
			{
				if (_transtime != value)
				{
                        OnPropertyChanging("Transtime", this._transtime, "_transtime");
                        this._transtime = value;
                        OnPropertyChanged("Transtime");
				}
			}
        }

        //not editable/nullable?:
        [ReadOnly(true)]
        public string Type
        {
            get { return this._type; }
			internal set
			{
				if (_type != value)
				{
                        OnPropertyChanging("Type", this._type, "_type");
                        this._type = value;
                        OnPropertyChanged("Type");
				}
			}
        }

        //not editable/not nullable:
        [ReadOnly(true)]
        [DisplayColumn("Type", 1)]
		public string TypeDescription
		{
			get { return this._typeDescription; }
			internal set
			{
				if (_typeDescription != value)
				{
					OnPropertyChanging("TypeDescription", this._typeDescription, "_typeDescription");
					this._typeDescription = value;
					OnPropertyChanged("TypeDescription");
				}
			}
		}

		//not editable/not nullable:
		[ReadOnly(true)]
		[DisplayColumn("Bin Qty", 4)]
		public int? Binqty
		{
			get { return this._binqty; }
			// Filled from the station's BinQuantity by the station Create overload.
			internal set
			{
				if (_binqty != value)
				{
					OnPropertyChanging("Binqty", this._binqty, "_binqty");
					this._binqty = value;
					OnPropertyChanged("Binqty");
				}
			}
		}

		//editable/nullable?:
		[DisplayColumn("User5", -1)]
		public string User5
		{
			get { return this._user5; }
			set
			{
				if (_user5 != value)
				{
					OnPropertyChanging("User5", this._user5, "_user5");
					this._user5 = value;
					OnPropertyChanged("User5");
				}
			}
		}

		//editable/nullable?:
		[ReadOnly(true)]
		[DisplayColumn("Serial Id", 13)]
		public string SerialID
		{
			get { return this._serialID; }
			internal set
			{
				if (_serialID != value)
				{
					OnPropertyChanging("SerialID", this._serialID, "_serialID");
					this._serialID = value;
					OnPropertyChanged("SerialID");
				}
			}
		}

		//editable/nullable?:
		[DisplayColumn("User6", -1)]
		public string User6
		{
			get { return this._user6; }
			set
			{
				if (_user6 != value)
				{
					OnPropertyChanging("User6", this._user6, "_user6");
					this._user6 = value;
					OnPropertyChanged("User6");
				}
			}
		}

		//not editable/nullable?:
		[ReadOnly(true)]
		[DisplayColumn("Related Key", -1)]
		public string RelatedKey
		{
			get { return this._relatedKey; }
			internal set
			{
				if (_relatedKey != value)
				{
					OnPropertyChanging("RelatedKey", this._relatedKey, "_relatedKey");
					this._relatedKey = value;
					OnPropertyChanged("RelatedKey");
				}
			}
		}

		//not editable/nullable?:
		[ReadOnly(true)]
		[DisplayColumn("Status", -1)]
		public short? Status
		{
			get { return this._status; }
			internal set
			{
				if (_status != value)
				{
					OnPropertyChanging("Status", this._status, "_status");
					this._status = value;
					OnPropertyChanged("Status");
				}
			}
		}

        //not editable/not nullable:
        [ReadOnly(true)]
        [DisplayColumn("Crib-Bin", 2)]
        public string CribBin
        {
            get { return this._cribBin; }
			// The synchronisation rules keep Crib and Bin consistent with this value.
			internal set
			{
				if (_cribBin != value)
				{
                        OnPropertyChanging("CribBin", this._cribBin, "_cribBin");
                        this._cribBin = value;
                        OnPropertyChanged("CribBin");
				}
			}
        }

        //not editable/not nullable:
        [ReadOnly(true)]
        [DisplayColumn("Batch", 19)]
        public int? BatchId
        {
            get { return this._batchId; }
			// Assigned by UpdateAndSetBatchId and, for XTRAN copies, by OnSave.
			internal set
			{
				if (_batchId != value)
				{
                        OnPropertyChanging("BatchId", this._batchId, "_batchId");
                        this._batchId = value;
                        OnPropertyChanged("BatchId");
				}
			}
        }

        //editable/nullable?:
        [DisplayColumn("Issued To ID", 9)]
        public string IssuedTo
        {
            get { return this._issuedTo; }
			set
			{
				if (_issuedTo != value)
				{
                        OnPropertyChanging("IssuedTo", this._issuedTo, "_issuedTo");
                        this._issuedTo = value;
                        OnPropertyChanged("IssuedTo");
				}
			}
        }

        //editable/nullable?:
        public int? Consignment
        {
            get { return this._consignment; }
			set
			{
				if (_consignment != value)
				{
                        OnPropertyChanging("Consignment", this._consignment, "_consignment");
                        this._consignment = value;
                        OnPropertyChanged("Consignment");
				}
			}
        }

        //not editable/nullable?:
        [ReadOnly(true)]
        [DisplayColumn("Other Crib-Bin", 17)]
        public string OtherCribBin
        {
            get { return this._otherCribBin; }
			internal set
			{
				if (_otherCribBin != value)
				{
                        OnPropertyChanging("OtherCribBin", this._otherCribBin, "_otherCribBin");
                        this._otherCribBin = value;
                        OnPropertyChanged("OtherCribBin");
				}
			}
        }

        //not editable/not nullable:
        [ReadOnly(true)]
        [DisplayColumn("WO Seq", 18)]
        public int? WONo
        {
            get { return this._wONo; }
			internal set
			{
				if (_wONo != value)
				{
                        OnPropertyChanging("WONo", this._wONo, "_wONo");
                        this._wONo = value;
                        OnPropertyChanged("WONo");
				}
			}
        }

        //editable/nullable?:
        public int? TransUsage
        {
            get { return this._transUsage; }
			set
			{
				if (_transUsage != value)
				{
                        OnPropertyChanging("TransUsage", this._transUsage, "_transUsage");
                        this._transUsage = value;
                        OnPropertyChanged("TransUsage");
				}
			}
        }

        //not editable/nullable?:
        [ReadOnly(true)]
        public short? RepairCalCycle
        {
            get { return this._repairCalCycle; }
			internal set
			{
				if (_repairCalCycle != value)
				{
                        OnPropertyChanging("RepairCalCycle", this._repairCalCycle, "_repairCalCycle");
                        this._repairCalCycle = value;
                        OnPropertyChanged("RepairCalCycle");
				}
			}
        }

        //not editable/not nullable:
        [ReadOnly(true)]
        [DisplayColumn("Crib", 0)]
        public short? Crib
        {
            get { return this._crib; }
			// Besides the mapper, Crib is written by SyncCribBinWithCribAndBin from the crib part
			// of CribBin.
			internal set
			{
				if (_crib != value)
				{
                        OnPropertyChanging("Crib", this._crib, "_crib");
                        this._crib = value;
                        OnPropertyChanged("Crib");
				}
			}
        }

        //editable/nullable?:
        [ReadOnly(true)]
        [DisplayColumn("Lot No", 14)]
        public int? LotNo
        {
            get { return this._lotNo; }
			internal set
			{
				if (_lotNo != value)
				{
                        OnPropertyChanging("LotNo", this._lotNo, "_lotNo");
                        this._lotNo = value;
                        OnPropertyChanged("LotNo");
				}
			}
        }

        //not editable/nullable?:
        [ReadOnly(true)]
        public byte? UsageType
        {
            get { return this._usageType; }
			internal set
			{
				if (_usageType != value)
				{
                        OnPropertyChanging("UsageType", this._usageType, "_usageType");
                        this._usageType = value;
                        OnPropertyChanged("UsageType");
				}
			}
        }

        //not editable/not nullable:
        [ReadOnly(true)]
        [DisplayColumn("Usage CribBin", 16)]
        public string UsageCribBin
        {
            get { return this._usageCribBin; }
			internal set
			{
				if (_usageCribBin != value)
				{
                        OnPropertyChanging("UsageCribBin", this._usageCribBin, "_usageCribBin");
                        this._usageCribBin = value;
                        OnPropertyChanged("UsageCribBin");
				}
			}
        }

        //not editable/not nullable:
        [ReadOnly(true)]
        [DisplayColumn("Usage Item Number", 15)]
        public string UsageItemNumber
        {
            get { return this._usageItemNumber; }
			internal set
			{
				if (_usageItemNumber != value)
				{
                        OnPropertyChanging("UsageItemNumber", this._usageItemNumber, "_usageItemNumber");
                        this._usageItemNumber = value;
                        OnPropertyChanged("UsageItemNumber");
				}
			}
        }

        //not editable/nullable?:
        [ReadOnly(true)]
        public int? ReservationNo
        {
            get { return this._reservationNo; }
			internal set
			{
				if (_reservationNo != value)
				{
                        OnPropertyChanging("ReservationNo", this._reservationNo, "_reservationNo");
                        this._reservationNo = value;
                        OnPropertyChanged("ReservationNo");
				}
			}
        }

		//editable/nullable?:
		[ReadOnly(true)]
		public int? SubType
		{
			get { return this._subType; }
			internal set
			{
				if (_subType != value)
				{
					OnPropertyChanging("SubType", this._subType, "_subType");
					this._subType = value;
					OnPropertyChanged("SubType");
				}
			}
		}

        //not editable/nullable?:
        [ReadOnly(true)]
        [DisplayColumn("Site No", 22)]
        public int? OtherSiteNo
        {
            get { return this._otherSiteNo; }
			internal set
			{
				if (_otherSiteNo != value)
				{
                        OnPropertyChanging("OtherSiteNo", this._otherSiteNo, "_otherSiteNo");
                        this._otherSiteNo = value;
                        OnPropertyChanged("OtherSiteNo");
				}
			}
        }

        //not editable/nullable?:
        [ReadOnly(true)]
        public int? CycleCountClassNo
        {
            get { return this._cycleCountClassNo; }
			internal set
			{
				if (_cycleCountClassNo != value)
				{
                        OnPropertyChanging("CycleCountClassNo", this._cycleCountClassNo, "_cycleCountClassNo");
                        this._cycleCountClassNo = value;
                        OnPropertyChanged("CycleCountClassNo");
				}
			}
        }

        //not editable/nullable?:
        [ReadOnly(true)]
        [DisplayColumn("Expected Accuracy (%)", 21)]
        public int? ExpectedAccuracy
        {
            get { return this._expectedAccuracy; }
			internal set
			{
				if (_expectedAccuracy != value)
				{
                        OnPropertyChanging("ExpectedAccuracy", this._expectedAccuracy, "_expectedAccuracy");
                        this._expectedAccuracy = value;
                        OnPropertyChanged("ExpectedAccuracy");
				}
			}
        }

        //not editable/nullable?:
        [ReadOnly(true)]
        [DisplayColumn("RFID No.", -1)]
        public int? TransRFIDNo
        {
            get { return this._transRFIDNo; }
			internal set
			{
				if (_transRFIDNo != value)
				{
                        OnPropertyChanging("TransRFIDNo", this._transRFIDNo, "_transRFIDNo");
                        this._transRFIDNo = value;
                        OnPropertyChanged("TransRFIDNo");
				}
			}
        }

        //not editable/nullable?:
        [ReadOnly(true)]
        [DisplayColumn("Date (Local)", -1)]
        public DateTime? LocalTransDate
        {
            get { return this._localTransDate; }
			internal set
			{
				if (_localTransDate != value)
				{
                        this.OnPropertyChanging("LocalTransDate", this._localTransDate, "_localTransDate");
                        this._localTransDate = value;
                        // Milliseconds are removed after assignment, matching Transdate.
                        Utilities.StripMilliseconds(ref this._localTransDate);
                        this.OnPropertyChanged("LocalTransDate");
				}
			}
        }

        //not editable/nullable?:
        [DisplayColumn("Description", 7)]
        public string Description1
        {
            // No setter exists; the value is filled only through the IObjectHelper indexer.
            get { return this._description1; }
        }

        public string Description2
        {
            get { return this._description2; }
        }

        //not editable/nullable?:
        [DisplayColumn("Group", -1)]
        public string ItemClass
        {
            get { return this._itemClass; }
        }

        #endregion

        #region ChildLists
        
        [Browsable(false)]
        public WORMapperBusinessListBase<TRANSDETAIL> TransDetailList
        {
            // Resolved through GetRelatedChildList with TransDetailListProperty; OnSave and
            // NewOrMostRecentDetail both work on this list.
            get { return GetRelatedChildList<TRANSDETAIL>(TransDetailListProperty); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Protected so that code outside this class and its subclasses creates instances through
        /// the static Create factories.
        /// </summary>
        protected TRANS()
        {
            /* Use factory methods and do not use direct creation*/
        }

        /// <summary>
        /// Passes startTracking straight to the base constructor.
        /// </summary>
        public TRANS(bool startTracking)
            : base(startTracking)
        {
        }
        #endregion

        #region Db Load/Save Routines
        /// <summary>
        /// The transaction number is the primary key; UpdateAndSetBatchId casts it to int.
        /// </summary>
        public override object GetPrimaryKeyValue() { return this._transnumber; }
        /// <summary>
        /// Returned as the field name string, matching the "_transnumber" case in the indexer.
        /// </summary>
        protected override string GetPrimaryKeyMember() { return "_transnumber"; }
        #endregion

		#region IObjectHelper Member

		object IObjectHelper.this[string memberName]
		{
			get
			{
				// Reads go straight to the backing fields, so no property logic runs. Names not
				// listed are handed to IObjectHelperUnknownGet.
				switch (memberName)
				{
					case "_transnumber":
						return this._transnumber;
					case "_station":
						return this._station;
					case "_bin":
						return this._bin;
					case "_item":
						return this._item;
					case "_oldItem":
						return this._oldItem;
					case "_employee":
						return this._employee;
					case "_user1":
						return this._user1;
					case "_user3":
						return this._user3;
					case "_user2":
						return this._user2;
					case "_user4":
						return this._user4;
					case "_cost":
						return this._cost;
					case "_quantity":
						return this._quantity;
					case "_transdate":
						return this._transdate;
					case "_transtime":
						return this._transtime;
					case "_type":
						return this._type;
					case "_typeDescription":
						return this._typeDescription;
					case "_binqty":
						return this._binqty;
					case "_user5":
						return this._user5;
					case "_serialID":
						return this._serialID;
					case "_user6":
						return this._user6;
					case "_relatedKey":
						return this._relatedKey;
					case "_status":
						return this._status;
					case "_cribBin":
						return this._cribBin;
					case "_batchId":
						return this._batchId;
					case "_issuedTo":
						return this._issuedTo;
					case "_consignment":
						return this._consignment;
					case "_otherCribBin":
						return this._otherCribBin;
					case "_wONo":
						return this._wONo;
					case "_transUsage":
						return this._transUsage;
					case "_repairCalCycle":
						return this._repairCalCycle;
					case "_crib":
						return this._crib;
					case "_lotNo":
						return this._lotNo;
					case "_usageType":
						return this._usageType;
					case "_usageCribBin":
						return this._usageCribBin;
					case "_usageItemNumber":
						return this._usageItemNumber;
					case "_reservationNo":
						return this._reservationNo;
					case "_subType":
						return this._subType;
					case "_otherSiteNo":
						return this._otherSiteNo;
					case "_cycleCountClassNo":
						return this._cycleCountClassNo;
					case "_expectedAccuracy":
						return this._expectedAccuracy;
					case "_transRFIDNo":
						return this._transRFIDNo;
					case "_localTransDate":
						return this._localTransDate;
					case "_description1":
						return this._description1;
					case "_description2":
						return this._description2;
					case "_itemClass":
						return this._itemClass;
					default:
						return IObjectHelperUnknownGet(memberName);
				} // switch
			}
			set
			{
				// some O/R Mapper can call set memberName null when loading data from database
				// so it needs to return before set a value into the object member
				if (value == null && base.IsLoading)
					return;

				// The casts are direct unboxing: the boxed type must match exactly, so a boxed int
				// sent to "_status" (short?) throws InvalidCastException. A null sent to
				// "_transnumber" outside loading throws. Writes bypass the setters, so no change
				// events, Transtime update or millisecond stripping happen.
				switch (memberName)
				{
					case "_transnumber":
						this._transnumber = (int) value;
						break;
					case "_station":
						this._station = (string) value;
						break;
					case "_bin":
						this._bin = (string) value;
						break;
					case "_item":
						this._item = (string) value;
						break;
					case "_oldItem":
						this._oldItem = (string) value;
						break;
					case "_employee":
						this._employee = (string) value;
						break;
					case "_user1":
						this._user1 = (string) value;
						break;
					case "_user3":
						this._user3 = (string) value;
						break;
					case "_user2":
						this._user2 = (string) value;
						break;
					case "_user4":
						this._user4 = (string) value;
						break;
					case "_cost":
						this._cost = (decimal?) value;
						break;
					case "_quantity":
						this._quantity = (int?) value;
						break;
					case "_transdate":
						this._transdate = (DateTime?) value;
						break;
					case "_transtime":
						this._transtime = (string) value;
						break;
					case "_type":
						this._type = (string) value;
						break;
					case "_typeDescription":
						this._typeDescription = (string) value;
						break;
					case "_binqty":
						this._binqty = (int?) value;
						break;
					case "_user5":
						this._user5 = (string) value;
						break;
					case "_serialID":
						this._serialID = (string) value;
						break;
					case "_user6":
						this._user6 = (string) value;
						break;
					case "_relatedKey":
						this._relatedKey = (string) value;
						break;
					case "_status":
						this._status = (short?) value;
						break;
					case "_cribBin":
						this._cribBin = (string) value;
						break;
					case "_batchId":
						this._batchId = (int?) value;
						break;
					case "_issuedTo":
						this._issuedTo = (string) value;
						break;
					case "_consignment":
						this._consignment = (int?) value;
						break;
					case "_otherCribBin":
						this._otherCribBin = (string) value;
						break;
					case "_wONo":
						this._wONo = (int?) value;
						break;
					case "_transUsage":
						this._transUsage = (int?) value;
						break;
					case "_repairCalCycle":
						this._repairCalCycle = (short?) value;
						break;
					case "_crib":
						this._crib = (short?) value;
						break;
					case "_lotNo":
						this._lotNo = (int?) value;
						break;
					case "_usageType":
						this._usageType = (byte?) value;
						break;
					case "_usageCribBin":
						this._usageCribBin = (string) value;
						break;
					case "_usageItemNumber":
						this._usageItemNumber = (string) value;
						break;
					case "_reservationNo":
						this._reservationNo = (int?) value;
						break;
					case "_subType":
						this._subType = (int?) value;
						break;
					case "_otherSiteNo":
						this._otherSiteNo = (int?) value;
						break;
					case "_cycleCountClassNo":
						this._cycleCountClassNo = (int?) value;
						break;
					case "_expectedAccuracy":
						this._expectedAccuracy = (int?) value;
						break;
					case "_transRFIDNo":
						this._transRFIDNo = (int?) value;
						break;
					case "_localTransDate":
						this._localTransDate = (DateTime?) value;
						break;
					case "_description1":
						this._description1 = (string) value;
						break;
					case "_description2":
						this._description2 = (string) value;
						break;
					case "_itemClass":
						this._itemClass = (string) value;
						break;
					default:
						// Names not listed are handed to IObjectHelperUnknownSet with the raw
						// value.
						IObjectHelperUnknownSet(memberName, value);
						break;
				} // switch
			}
		} // get/set member value

		#endregion

		#region IComparable<TRANS> Member

		public int CompareTo(TRANS other)
		{
			// Orders by transaction number ascending, for example 10 against 12 gives -1, so a
			// list sorted with it puts the oldest numbers first. The DefaultSort attribute's
			// descending order is applied separately.
			int iResult = 0;
			if (_transnumber == other._transnumber)
				iResult = 0;
			else if (_transnumber > other._transnumber)
				iResult = 1;
			else
				iResult = -1;

			return iResult;
		} // compareTo
		#endregion
        #endregion
	}
 
}
