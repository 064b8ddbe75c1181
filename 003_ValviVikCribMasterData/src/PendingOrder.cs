/*
 * Holds one pending purchase line as a persisted object whose backing fields the object mapper
 * reads and writes by name, together with the purchasing logic built around it. Setting ItemNumber
 * calls OnItemNumberChanged, which on the client runs SyncItemData to copy descriptions, a crib
 * bin and supplier fields from the inventory item or a matching station, and then notifies the
 * registered handlers. Rules registered in AddBusinessRules keep Crib in step with CribBin and
 * recompute Cost as quantities change. The same rules warn about case size, minimum order and
 * auto-purchase day conflicts. Update and OnDeleted ask the linked work orders to recheck part
 * requirements inside the caller's transaction, and static helpers build the review filters, lists
 * and counts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Validation;
using Csla.WORMapper;
using static ValviVik.CribMaster.Data.Security.SecurityMgrProxy;
using ValviVik.CribMaster.Data.Util;
using DisplayColumn = ValviVik.CribMaster.Util.DisplayColumnAttribute;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// [DBXML]
	/// <type name="PendingOrder" tablename="PENDINGORDER">
	///		<keys>id</keys>
    ///     <readonly>
	///         <fields>id, originalpodetail, pendingorderbatchid</fields>
	///     </readonly>
	///		<rule name="Delete">
	///			Delete WHERE Id = ?id?
	///		</rule>
	///     <referentialintegrityrules>
	///         <relationship name="Transfers" reftable="Transfer">
	///             <relcondition>
	///                 this.PendingOrderID = Transfer.PendingOrderID
	///             </relcondition>
	///             <onupdate/>
	///             <ondelete delete="true"/>
	///         </relationship>
	///     </referentialintegrityrules>
	/// </type>
	/// [/DBXML]
	/// </summary>
    [Serializable()]
    [DataObject(true)]
    [DataContract]
    public partial class PendingOrder : PersistBase<PendingOrder>, ISupportCustomFields, IUserValuePrefix, IUserTableDataCache,
		ISiteIDContext, ICribContext, Wilson.ORMapper.IObjectHelper, IComparable<PendingOrder>
	{
		#region Data Fields

		/// <summary>
		/// Handlers that fail the serializable test in the add accessor; [NonSerialized] drops
		/// them, so a deserialized copy of the object starts with none.
		/// </summary>
		[NonSerialized]
		[NotUndoable]
		private System.EventHandler _nonSerializableItemNumberChangedHandlers;
		/// <summary>
		/// Handlers whose method is public and either static or declared on a serializable type;
		/// these stay in the serialized state. [NotUndoable] keeps both handler lists out of undo
		/// snapshots.
		/// </summary>
		[NotUndoable]
		private System.EventHandler _serializableItemNumberChangedHandlers;
		/// <summary>
		/// Created on first read of IUserTableDataCache.UserTableDataCache; null means the cache
		/// was never requested, which IsCacheLoaded reports.
		/// </summary>
		private UserTableDataCache _userTableDataCache;
		/// <summary>
		/// Primary key, exposed through GetPrimaryKeyValue and GetPrimaryKeyMember, and the only
		/// value CompareTo uses for ordering.
		/// </summary>
		private int _id;
		private string _vendorNumber;
		private string _itemNumber;
		private string _cribBin;
		private string _vendorItemNumber;
		/// <summary>
		/// Unit price; TotalCostForQuantity, TotalSuggestedCost and TotalSalesTax multiply it by a
		/// quantity and treat null as 0.
		/// </summary>
		private decimal? _cost;
		private int? _type;
		private int? _needQuantity;
		private int? _quantity;
		private string _description1;
		private string _description2;
		private string _comments;
		private string _special;
		private DateTime? _datePromised;
		private DateTime? _dateRequired;
		/// <summary>
		/// Set by Create from the source PODETAIL's Id and listed as read-only in the mapping
		/// block.
		/// </summary>
		private int? _originalPODetail;
		private string _confirmNumber;
		private int? _costFlag;
		private int? _wONo;
		private decimal? _distCost;
		private short? _salesTaxable;
		private byte? _pendingOrderType;
		private string _user1;
		private string _user2;
		private string _user3;
		private string _user4;
		private string _user5;
		private string _user6;
		/// <summary>
		/// Kept in step with CribBin by SyncCribWithCribBin and SetForeignKey; ICribContext.GetCrib
		/// falls back to the current crib when it is null.
		/// </summary>
		private short? _crib;
		private string _pendingOrderUPCCode;
		private int? _pendingOrderBatchID;
		private int? _minOrderQuantity;
		private int? _altVendorNo;
		/// <summary>
		/// First choice in QuantityForCost, and the property the case-size, minimum-order and
		/// auto-purchase warnings are attached to.
		/// </summary>
		private int? _suggestedQuantity;
		private byte? _requiresInspection;
		private bool? _itemWithOrder;
		private int? _reqDetNo;
		private DateTime? _pendingOrderDate;

		#endregion

		/// <summary>
		/// Way for validation rules to signal dependent property changes
		/// </summary>
		public event System.EventHandler ItemNumberChanged
		{
			// Each handler goes into one of two lists by a test that the remove accessor repeats
			// exactly, so a handler is removed from the same list it was added to.
			add
			{
				// Example: a public instance method on a serializable class lands in the
				// serializable list, while a private method on any class lands in the
				// non-serializable list.
				if (value.Method.IsPublic && (value.Method.DeclaringType.IsSerializable || value.Method.IsStatic))
					_serializableItemNumberChangedHandlers = (System.EventHandler)System.Delegate.Combine(_serializableItemNumberChangedHandlers, value);
				else
					_nonSerializableItemNumberChangedHandlers = (System.EventHandler)System.Delegate.Combine(_nonSerializableItemNumberChangedHandlers, value);
			}
			// Mirrors the add test; removing a handler that was never added leaves the list
			// unchanged, since Delegate.Remove returns the source when there is no match.
			remove
			{
				if (value.Method.IsPublic && (value.Method.DeclaringType.IsSerializable || value.Method.IsStatic))
					_serializableItemNumberChangedHandlers = (System.EventHandler)System.Delegate.Remove(_serializableItemNumberChangedHandlers, value);
				else
					_nonSerializableItemNumberChangedHandlers = (System.EventHandler)System.Delegate.Remove(_nonSerializableItemNumberChangedHandlers, value);
			}
		}

		/// <summary>
		/// Invoke event handlers for ItemNumberChanged
		/// </summary>
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Advanced)]
		protected void OnItemNumberChanged()
		{
			// SyncItemData runs only when executing on the client, so setting ItemNumber on the
			// server leaves the copied descriptions, bin and supplier fields as they are.
			if (ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
				SyncItemData();
			EventArgs args = EventArgs.Empty;
			
			// The non-serializable handlers run first, then the serializable ones; an empty list
			// is skipped rather than invoked.
			if (_nonSerializableItemNumberChangedHandlers != null)
				_nonSerializableItemNumberChangedHandlers(this, args);
			if (_serializableItemNumberChangedHandlers != null)
				_serializableItemNumberChangedHandlers(this, args);
		}
		
		/// <summary>
		/// True if this item is not associated with an inventory item
		/// </summary>
		public bool CanChangeItemFields
		{
			// True when ItemNumber is null or empty, so free-text item fields are editable only
			// for lines not tied to an inventory record.
			get { return string.IsNullOrEmpty(ItemNumber); }
		}

		/// <summary>
		/// Rules for a crib bin location for a new pending order (user must have access for that site)
		/// </summary>
		public bool CanChangeCribBin
		{
			get
			{
				// Needs an item number first; then the bin may change when none is set yet, or
				// when the current user holds the add-items review permission for the crib that
				// the current bin belongs to.
				return !string.IsNullOrEmpty(ItemNumber)
					&& (string.IsNullOrEmpty(CribBin) || SecurityMgr.CurrentUserHasAccessTo("Purchasing:Review Requirements (Add Items)", STATION.CribOf(CribBin)));;
			}
		}

		/// <summary>
		/// Standard filter to removed closed WOs
		/// </summary>
		public SQLFilterBuilder GetWOFilterForReview()
		{
			SQLFilterBuilder filter = new SQLFilterBuilder();
			// Excludes work orders whose status number is 5, written into the filter through
			// AppendFormat.
			filter.AppendFormat("NOT WO.WOStatusNo = {0}", 5);
			return filter;
		}

		/// <summary>
		/// Standard filter for inventory items during review operations
		/// </summary>
		public SQLFilterBuilder GetItemFilterForReview()
		{
			// Fixed SQL text converted to a filter builder: keeps items whose ItemType is not 1 or
			// that have a reworked item number, and only items with at least one ALTVENDOR row, so
			// every match has some supplier record.
			return (SQLFilterBuilder)"(ItemType <> 1 OR ReworkedItemNumber IS NOT NULL) AND EXISTS (SELECT * FROM ALTVENDOR WHERE ALTVENDOR.ITEMNUMBER = INVENTRY.ITEMNUMBER)";
		}

		/// <summary>
		/// Standard filter for stations during review operations
		/// </summary>
		public SQLFilterBuilder GetStationFilterForReview()
		{
			SQLFilterBuilder filter = new SQLFilterBuilder();

			// Records that an opening parenthesis was written, so the closing one is added after
			// the crib-access terms and those terms fall inside the ITEM group.
			bool itemClause = false;
			// Without an item number the filter holds only the crib-access terms, so any permitted
			// station matches regardless of item.
			if (!string.IsNullOrEmpty(ItemNumber))
			{
				filter.AppendFormat("(BinType IS NULL OR BinType NOT IN (1, 3)) AND (ITEM={0}", ItemNumber);
				itemClause = true;
			}

			// Limits stations to cribs where the current user has the add-items review permission.
			SecurityMgr.AppendCribAccessFilterEx(filter, "CRIB", new string[] { "Purchasing:Review Requirements (Add Items)" });
			if (itemClause) filter.Append(')');
			return filter;
		}

		/// <summary>
		/// Update data from the selected item - should only be callef if the
		/// item number is actually changing. It will refresh the entire object
		/// representation. 
		/// </summary>
		public void SyncItemData()
		{
			// ItemObject resolves the inventory record from the new ItemNumber; when none comes
			// back, the else branch clears the copied fields instead.
			INVENTRY item = ItemObject;
			if (item != null)
			{
				Description1 = item.Description1;
				Description2 = item.Description2;
				Special = item.Special;
				PendingOrderUPCCode = item.UPCCode;
				RequiresInspection = item.RequiresInspection;

				bool gotVendor = false;
				// try to use crib from user settings
				STATION s = BinLocator.GetBinObjectWithFilter(ValviVik.CribMaster.Data.Crib.CurrentCribNo, GetStationFilterForReview());
				// The station comes from the current crib through the review station filter, which
				// already carries the new ItemNumber. A found station sets CribBin, and its
				// primary vendor replaces the item's only when the station's override vendor
				// number is nonzero and that vendor record exists.
				if (s != null)
				{
					CribBin = s.CribBin;
					if (s.OvrAltVendorNo.GetValueOrDefault() != 0 && s.PrimaryVendor != null)
					{
						SetVendorFields(s.PrimaryVendor);
						gotVendor = true;
					}
				}

				// Falls back to the item's own primary vendor; if that is null, SetVendorFields
				// clears AltVendorNo and VendorItemNumber.
				if (!gotVendor)
					SetVendorFields(item.PrimaryVendor);
			}
			else
			{
				// Clears only the fields SyncItemData fills from an item; RequiresInspection
				// becomes 0 rather than null, and VendorNumber and Cost keep their values because
				// SetVendorFields(null) does not touch them.
				CribBin = null;
				Special = null;
				Description1 = null;
				Description2 = null;
				RequiresInspection = 0;
				PendingOrderUPCCode = null;
				SetVendorFields(null);
			}
		}

        /// <summary>
        /// Uses the same priced total as TotalCostForQuantity. Example: quantity 10 at cost 2.50
        /// gives 25.00, and if the global rate holds 0.07 the tax is 1.75.
        /// </summary>
        [Browsable(false)]
        public decimal TotalSalesTax
        {
            get
            {
                // Tax is charged on the whole priced quantity unless the supplier record marks the line as not taxable.
                if (AltVendor != null && AltVendor.SalesTaxable == 0)
                    return 0m;
                return TotalCostForQuantity * GlobalSettingsCache.SalesTax;
            }
        }

        /// <summary>
        /// Does nothing when no quantity is known or AltVendorNo resolves to no record, so Cost
        /// keeps its earlier value; otherwise the supplier's price for QuantityForCost replaces it.
        /// </summary>
        public void ComputeCost()
        {
            if (QuantityForCost != null)
            {
                AltVendor av = this.AltVendor;
                if (av != null)
                {
                    Cost = av.GetCost(QuantityForCost.Value);
                }
            }
        }

        /// <summary>
        /// OPTIMIZATION - Allow setting crib from user settings even when a bin is not assigned
        /// </summary>
        protected override void SetForeignKey(Csla.WORMapper.Util.ReferentialIntegrityRule rule, object key)
        {
            // For a station key, Crib is taken from the bin string before CribBin is set, and a
            // CribOf result of 0 leaves Crib unchanged. Other relationships use the base behavior.
            if (rule.PrimaryType == typeof(STATION))
            {
                int crib = STATION.CribOf(key as string);
                if (crib != 0)
                {
                    this.Crib = (short)crib;
                }
                CribBin = key.ToString();
            }
            else
                base.SetForeignKey(rule, key);
        }

        /// <summary>
        /// Defaults for a new line: PendingOrderType 0, not item-with-order, no inspection, zero
        /// cost and the current time as creation date, all set before the base create runs.
        /// </summary>
        protected override void DataPortal_Create()
        {
            this.PendingOrderType = 0;
            ItemWithOrder = false;
            RequiresInspection = 0;
            Cost = 0.0m;
            PendingOrderDate = Csla.WORMapper.Util.DateTimeHelper.Now;
            base.DataPortal_Create();
        }

        /// <summary>
        /// Uses the detail's own type as the order type, treating a null type as 0.
        /// </summary>
        public static PendingOrder Create(PODETAIL POD)
        {
            return Create(POD, (PoType.Types)(POD.Type ?? 0));
        }

        /// <summary>
		/// Creates a new instance of the Pending Order class used for requesting an additional order based on a
		/// copy of an existing PODetail.
		/// </summary>
        public static PendingOrder Create(PODETAIL POD, PoType.Types type)
        {
            // The base factory applies the DataPortal_Create defaults; the assignments below then
            // overwrite Cost and PendingOrderType with the detail's values.
            PendingOrder newPendingOrder = PendingOrder.Create();
            newPendingOrder.VendorNumber = POD.VendorNumber;
            newPendingOrder.NeedQuantity = POD.Quantity;
            newPendingOrder.Quantity = POD.Quantity;
            // On the client this runs SyncItemData; most copied fields are assigned after this
            // line, so the detail's values replace what SyncItemData filled in, and moving them
            // above it would let the item data win.
            newPendingOrder.ItemNumber = POD.Item;
            newPendingOrder.Description1 = POD.ItemDescription;
            newPendingOrder.Description2 = POD.Description2;
            newPendingOrder.CribBin = POD.CribBin;
            // If Crib is still unset after the bin was assigned, the current crib number is used.
            if (newPendingOrder.Crib == null)
                newPendingOrder.Crib = (short)ValviVik.CribMaster.Data.Crib.CurrentCribNo;
            newPendingOrder.VendorItemNumber = POD.VendorItemNumber;
            newPendingOrder.Comments = POD.Comments;
            newPendingOrder.DatePromised = POD.PromisedDate;
            newPendingOrder.DateRequired = POD.RequiredDate;
            newPendingOrder.Special = POD.Special;
            newPendingOrder.ConfirmNumber = POD.ConfirmNumber;
            newPendingOrder.Type = (int)type;
            // Links the new line back to the source detail through the internal setter, a field
            // the mapping marks read-only.
            newPendingOrder.OriginalPODetail = POD.Id;
            newPendingOrder.Cost = POD.Cost;
            // Overrides the 0 set in DataPortal_Create; both 0 and 1 are included by the review
            // filter.
            newPendingOrder.PendingOrderType = 1;
            newPendingOrder.AltVendorNo = POD.AltVendorNo;
            newPendingOrder.User1 = POD.User1;
            newPendingOrder.User2 = POD.User2;
            newPendingOrder.User3 = POD.User3;
            newPendingOrder.User4 = POD.User4;
            newPendingOrder.User5 = POD.User5;
            newPendingOrder.User6 = POD.User6;
            newPendingOrder.RequiresInspection = POD.RequiresInspection;
            // Copies the detail's custom field values into this line's field list after the fixed
            // fields.
            newPendingOrder.FieldList.CopyValuesFrom(POD.FieldList.GetValueList());
            return newPendingOrder;
        }

		/// <summary>
		/// Registered as a managed property so the flag lives in the object's managed field state
		/// rather than in a plain backing field.
		/// </summary>
		private static PropertyInfo<bool> IsManualDeleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsManualDelete"));
		private bool IsManualDelete
		{
			get { return GetProperty<bool>(IsManualDeleteProperty); }
			set { SetProperty<bool>(IsManualDeleteProperty, value); }
		}
        /// <summary>
        /// On the client the delete is flagged as manual before the base call; OnDeleted reads the
        /// flag to decide whether to cancel the linked request detail.
        /// </summary>
        public override void Delete()
        {
			if (ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
				IsManualDelete = true;	// since this operation is done locally, don't repeat process on server
            base.Delete();
        }
        /// <summary>
        /// Runs after the base delete, within the same transaction as that delete.
        /// </summary>
        protected override void OnDeleted(TransactionContext transaction)
        {
            base.OnDeleted(transaction);
            // A nonzero work order number makes the order recheck its part requirements now that
            // this line is gone.
            if (WONo.GetValueOrDefault() != 0)
                WO.CheckPartRequirements(transaction, WONo.Value);
		    // The request detail is cancelled only for a manual delete with a nonzero ReqDetNo,
		    // and only if the detail is found.
		    if (ReqDetNo.GetValueOrDefault(0) != 0 && IsManualDelete)
		    {
		        RequestDetail rd = RequestDetail.Get(ReqDetNo);
		        if (rd != null)
                    rd.Cancel(transaction);
		    }
		    // Reset so a later delete of the same instance does not inherit the flag.
		    IsManualDelete = false;
        }

        public override void Update(TransactionContext transaction)
        {
            object oldWONo = null;
            // Decided before base.Update, which can change the dirty state this test reads. For a
            // new order with WONo 7 the first test is true, so the short circuit skips
            // IsDirtyField, oldWONo stays null and only 7 is rechecked.
            bool woCheckRequired = (this.WONo.GetValueOrDefault(0) != 0 && this.IsNew) || this.IsDirtyField("_wONo", out oldWONo);
            base.Update(transaction);
            // Example: changing WONo from 12 to 15 rechecks work order 15 and then the one loaded
            // for 12, while clearing WONo from 12 rechecks only 12.
            if (woCheckRequired)
            {
                if (this.WONo.GetValueOrDefault() != 0)
                    WO.CheckPartRequirements(transaction, this.WONo.Value);
                // The old work order is reloaded by its previous number and rechecked in the same
                // transaction, if it still exists.
                if (oldWONo != null)
                {
                    WO oldWOObject = WO.Get(oldWONo);
                    if (oldWOObject != null)
                        oldWOObject.CheckPartRequirements(transaction);
                }
            }
        }

        /// <summary>
        /// Registers the Transfers link on PendingOrderID with the delete-reference option, pairing
        /// with the cascading delete declared in the mapping block.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            IMPLEMENT_RELATEDTABLEEX("Transfers", "PendingOrderID", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        /// <summary>
        /// Dependent property pairs make a change to the first-named property rerun the rules of
        /// the second. SuggestedQuantity and Quantity therefore rerun ComputeCost through
        /// NeedQuantity, ItemNumber reruns the supplier-item check, and AltVendorNo reruns the
        /// quantity warnings.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Crib must name an existing crib key.
            ValidationRules.AddRule(new RuleHandler(WORMapperBusinessBase<Crib>.KeyValueExists), "Crib");
            // Any change to CribBin rewrites Crib through this rule.
            ValidationRules.AddRule<PendingOrder>(new RuleHandler<PendingOrder, RuleArgs>(SyncCribWithCribBin), "CribBin");
            // Recomputes Cost from the supplier price whenever NeedQuantity, or a property that
            // depends on it, changes.
            ValidationRules.AddRule<PendingOrder>(new RuleHandler<PendingOrder, RuleArgs>(ComputeCost), "NeedQuantity");
            ValidationRules.AddDependentProperty("SuggestedQuantity", "NeedQuantity");
            // SuggestedQuantity is checked against a minimum of 1.
            ValidationRules.AddRule(new RuleHandler(CustomRules.NullableIntegerMinValue<int>), new CommonRules.IntegerMinValueRuleArgs("SuggestedQuantity", 1));
            ValidationRules.AddDependentProperty("Quantity", "NeedQuantity");
            ValidationRules.AddRule<PendingOrder>(new RuleHandler<PendingOrder, RuleArgs>(VendorItemRequiredIfNoItemNumber), "VendorItemNumber");
            ValidationRules.AddDependentProperty("ItemNumber", "VendorItemNumber");
            ValidationRules.AddRule(new RuleHandler(CommonRules.StringRequired), "VendorNumber");
            // Case-size and minimum-order checks are warnings, so they report to the user without
            // blocking a save at error level.
            ValidationRules.AddRule<PendingOrder>(new RuleHandler<PendingOrder, RuleArgs>(WarnSuggestedQuantityNotCaseSize), "SuggestedQuantity");
            ValidationRules.AddRule<PendingOrder>(new RuleHandler<PendingOrder, RuleArgs>(WarnOrderQuantityLessThanMinOrder), "SuggestedQuantity");
            ValidationRules.AddDependentProperty("AltVendorNo", "SuggestedQuantity");
            ValidationRules.AddRule<PendingOrder>(new RuleHandler<PendingOrder, RuleArgs>(CheckAutoPurchaseDaysConflict), "SuggestedQuantity");
            // Adds user-field rules for every context, using this object's empty UserValuePrefix,
            // then dynamic filtering rules with an empty filter.
            Validation.UserFieldRules.AddValidationRules((IUserValuePrefix)this, ValidationRules, UserTableInfo.context.fAny);
            Validation.UserFieldRules.AddDynamicFilteringValidationRules(this, ValidationRules, UserTableInfo.context.fAny, string.Empty);
        }

        /// <summary>
        /// (Rules) A supplier item number is required when there is no item number
        /// </summary>
        protected static bool VendorItemRequiredIfNoItemNumber(PendingOrder target, RuleArgs e)
        {
            // Fails with error severity only when both ItemNumber and VendorItemNumber are null or
            // empty; either one alone is enough.
            bool result = true;
            if (string.IsNullOrEmpty(target.ItemNumber) && string.IsNullOrEmpty(target.VendorItemNumber))
            {
                result = false;
                e.Severity = RuleSeverity.Error;
                e.Description = Properties.Resource.IDS_MSG_SUPPLIERITEMREQUIREDWHENNOITEM;
            }
            return result;
        }

        /// <summary>
        /// (Rules) Warn if the SuggestedQuantity is less than a vendor's minimum order amount
        /// </summary>
        protected static bool WarnOrderQuantityLessThanMinOrder(PendingOrder target, RuleArgs e)
        {
            // Skipped when SuggestedQuantity is null or not positive, or when there is no supplier
            // record or minimum. Example: a quantity of 3 against a minimum of 5 gives a warning,
            // while 5 or more passes.
            bool result = true;
            if (target.SuggestedQuantity != null && target.SuggestedQuantity.Value > 0 &&
                target.AltVendor != null && target.AltVendor.MinOrder != null &&
                target.SuggestedQuantity < target.AltVendor.MinOrder.Value && target.SuggestedQuantity != null)
            {
                e.Severity = RuleSeverity.Warning;
                e.Description = string.Format(Properties.Resource.IDS_THEQUANTITYOFISLESSTHANTHE, 
                    target.SuggestedQuantity.Value, target.AltVendor.MinOrder.Value);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// (Rules) Compute the cost when something significant.
        /// </summary>
        protected static bool ComputeCost(PendingOrder target, RuleArgs e)
        {
            // Always passes; it exists for the side effect of recomputing Cost when its triggering
            // properties change.
            bool result = true;
            target.ComputeCost();
            return result;
            
        }

        protected static bool WarnSuggestedQuantityNotCaseSize(PendingOrder target, RuleArgs e)
        {
            bool result = true;
            
            // Reads the backing field directly. Example: case size 12 with quantity 30 leaves
            // remainder 6 and warns, while 36 passes. A null or zero case size skips the modulo
            // altogether.
            if (target._suggestedQuantity != null && target._suggestedQuantity > 0)
            {
                if (target.AltVendor != null && target.AltVendor.CaseSize != null && target.AltVendor.CaseSize > 0 && (target._suggestedQuantity % target.AltVendor.CaseSize) != 0)
                {
                    e.Severity = RuleSeverity.Warning;
                    e.Description = string.Format("SuggestedQuantitiy is not a multiple of Case Size({0})", target.AltVendor.CaseSize);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// (Rules) Verify that crib matches crib bin if a crib bin is spec'd, that is how
        /// the pending order business logic works.
        /// </summary>
        protected static bool SyncCribWithCribBin(PendingOrder target, RuleArgs e)
        {
            bool result = true;
            // A bin present sets Crib from the bin's crib number; otherwise the current crib is
            // used. The rule always passes, because it corrects the value rather than reporting on
            // it.
            if (!string.IsNullOrEmpty(target.CribBin))
                // make sure location is not across cribs
                target.Crib = (short)STATION.CribOf(target.CribBin);
            else
                target.Crib = (short)ValviVik.CribMaster.Data.Crib.CurrentCribNo;
            return result;
        }

        /// <summary>
        /// (Rules) Warn if the site's and the vendor's override auto-purchase days have no day in common
        /// </summary>
        protected static bool CheckAutoPurchaseDaysConflict(PendingOrder target, RuleArgs e)
        {            
            bool result = true;

            // Checked only for saved orders with a bin and a supplier record, when the global
            // auto-purchase setting is above 0 and the station's own flag is not false; a null
            // station flag counts as enabled.
            if (!target.IsNew && target.BinObject != null && target.AltVendor != null && GlobalSettingsCache.AutoPurchase > 0 && target.BinObject.StationAutoPurchase.GetValueOrDefault(true))
            {
                // A warning needs both the site's and the vendor's override day lists to be
                // non-empty; if either list is empty, no conflict is reported.
                if (!string.IsNullOrEmpty(target.BinObject.CribObject.SiteProfile.OvrAutoPurchaseDaysList) && !string.IsNullOrEmpty(target.AltVendor.GetVendor().OvrAutoPurchaseDaysList))
                {
                    // The vendor list is split on commas and each part is tested as a substring of
                    // the site's list text; one hit counts as overlap. Example: vendor 'a,b'
                    // against site 'b,c' finds 'b' and gives no warning.
                    string[] days = target.AltVendor.GetVendor().OvrAutoPurchaseDaysList.Split(new char[] {','});

                    bool overrideAutoPurchaseEnabled = false;

                    foreach (string day in days)
                    {
                        if (target.BinObject.CribObject.SiteProfile.OvrAutoPurchaseDaysList.Contains(day))
                            overrideAutoPurchaseEnabled = true;
                    }

                    // No shared day gives a warning naming the site and vendor and both day lists.
                    if (!overrideAutoPurchaseEnabled)
                    {
                        result = false;
                        e.Severity = RuleSeverity.Warning;
                        e.Description = string.Format("Item will not be Auto-Purchased due to an Override Auto-Purchase Days conflict between: Site {0} - Days({1}) and Vendor {2} - Days({3})",
                                                      target.BinObject.CribObject.SiteProfile.SiteID, target.BinObject.CribObject.SiteProfile.OvrAutoPurchaseDaysList, target.AltVendor.GetVendor().VendorNumber, target.AltVendor.GetVendor().OvrAutoPurchaseDaysList);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Hides the base Empty with a fresh instance from the protected constructor on each read,
        /// so no create defaults are applied.
        /// </summary>
        public new static PendingOrder Empty
        {
            get
            {
                PendingOrder result = new PendingOrder();
                return result;
            }
        }

        /// <summary>
        /// Empty prefix, which AddBusinessRules passes to the user-field rules through
        /// IUserValuePrefix.
        /// </summary>
        public string UserValuePrefix { get { return String.Empty; } }

        /// <summary>
        /// The field is assigned before the load call, so any read of this property during loading
        /// returns the same instance instead of starting another load.
        /// </summary>
        UserTableDataCache IUserTableDataCache.UserTableDataCache
        {
            get
            {
                if (_userTableDataCache == null)
                {
                    _userTableDataCache = new UserTableDataCache();
                    UserTableInfo.LoadUserTableDataCache(this);
                }
                return _userTableDataCache;
            }
        }

        /// <summary>
        /// True once the cache object exists, including while it is still being filled.
        /// </summary>
        bool IUserTableDataCache.IsCacheLoaded
        {
            get { return _userTableDataCache != null; }
        }

        /// <summary>
        /// Map of custom field names to integers, taken from the retrieval base for this type.
        /// </summary>
        internal static Dictionary<string, int> GetCustomFieldMap()
        {
            return RetrieveBase<PendingOrder>.CustomFieldMap;
        }

        internal static string[] GetCustomFieldNames()
        {
            return RetrieveBase<PendingOrder>._CustomFieldNames;
        }

        /// <summary>
        /// ThisSite has value 0, so it stands for none of the other bits set; a HasFlag test on it
        /// is true for any value.
        /// </summary>
        [Flags]
		public enum SelectionFlags
		{
			ThisSite			= 0x00,
			All					= 0x01,
			ThisArea			= 0x02,
			ReviewedOnly		= 0x04,
			IncludePurchase		= 0x08,
		}

		/// <summary>
		/// Count the items pending review
		/// </summary>
		/// <param name="areaFilter">Optional additional filter</param>
		public static int GetItemsPendingReviewCount(string areaFilter)
		{
			// Joins the optional filter with AND. Example: 'CRIB = 2' yields the review filter
			// followed by ' AND CRIB = 2', and a null or empty filter leaves the review filter
			// alone.
			string filter = GetPendingOrderReviewFilter();
			if (!string.IsNullOrEmpty(areaFilter))
			{
                filter = filter + " AND " + areaFilter;
			}

            int count = Count(filter);
			return count;
		}

        private static string GetPendingOrderReviewFilter()
        {
            // Matches rows whose TYPE is null or 0, whose PENDINGORDERTYPE is 0, 1 or 4, and whose
            // crib has ORDERREVIEWOPTION 1; the count and list methods share this filter.
            string filter = "(TYPE IS NULL OR TYPE = 0) AND PENDINGORDERTYPE IN (0,1,4) AND CRIB IN (SELECT CRIB FROM CRIB WHERE CRIB.ORDERREVIEWOPTION=1)";
            return filter;
        }

        /// <summary>
        /// Same filter as GetItemsPendingReviewCount, so the count and the list agree for equal
        /// input.
        /// </summary>
        public static WORMapperBusinessListBase<PendingOrder> GetItemsPendingReview(string areaFilter)
        {
            string filter = GetPendingOrderReviewFilter();

			if (!string.IsNullOrEmpty(areaFilter))
			{
                filter = filter + " AND " + areaFilter;
			}

            return GetList(filter);
        }

        /// <summary>
        /// Writes the type straight to the table in the given transaction, bypassing the property
        /// setter and rules; instances already in memory keep their old PendingOrderType.
        /// </summary>
        public static void SetPendingOrderType(TransactionContext context, int pendingOrderId, PendingOrderType.Types type)
        {
            context.ExecuteCommand(string.Format("Update PendingOrder Set PendingOrderType={0} Where ID = {1}", (int)type, pendingOrderId));
        }
    }
}

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Processing code for pendingorders
    /// </summary>
    public partial class PendingOrder
    {
        #region Object Access

        /// <summary>
        /// Each registration pairs a related object type with the key type passed when it is read
        /// below, such as a string vendor number or a nullable supplier record number.
        /// </summary>
        private static DependencyPropertyInfo<VENDOR, string> VendorObjectProperty = (DependencyPropertyInfo<VENDOR, string>)RegisterProperty<VENDOR>(new DependencyPropertyInfo<VENDOR, string>("VendorObject"));
        private static DependencyPropertyInfo<AltVendor, int?> AltVendorObjectProperty = (DependencyPropertyInfo<AltVendor, int?>)RegisterProperty<AltVendor>(new DependencyPropertyInfo<AltVendor, int?>("AltVendor"));
        private static DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty = (DependencyPropertyInfo<INVENTRY, string>)RegisterProperty<INVENTRY>(new DependencyPropertyInfo<INVENTRY, string>("ItemObject"));
        private static DependencyPropertyInfo<STATION, string> STATIONObjectProperty = (DependencyPropertyInfo<STATION, string>)RegisterProperty<STATION>(new DependencyPropertyInfo<STATION, string>("BinObject"));
        private static DependencyPropertyInfo<WO, int?> WOObjectProperty = (DependencyPropertyInfo<WO, int?>)RegisterProperty<WO>(new DependencyPropertyInfo<WO, int?>("WOObject"));

        /// <summary>
        /// <see cref="VENDOR"/> object referenced by this instance
        /// </summary>
        [Browsable(false)]
		public VENDOR VendorObject { get { return GetDependencyProperty<VENDOR, string>(VendorObjectProperty, VendorNumber); } }

        /// <summary>
        /// Empty string when VendorNumber resolves to no vendor record.
        /// </summary>
        public string SupplierName
        {
            get
            {
                return (VendorObject == null) ? string.Empty : VendorObject.VendorName;
            }
        }

        /// <summary>
        /// <see cref="AltVendor"/> object referenced by this instance
        /// </summary>
        [Browsable(false)]
		public AltVendor AltVendor { get { return GetDependencyProperty<AltVendor, int?>(AltVendorObjectProperty, AltVendorNo); } }

        /// <summary>
        /// <see cref="INVENTRY"/> object referenced by this instance
        /// </summary>
        [Browsable(false)]
		public INVENTRY ItemObject { get { return GetDependencyProperty<INVENTRY, string>(INVENTRYObjectProperty, ItemNumber); } }

        /// <summary>
        /// <see cref="STATION"/> object referenced by this instance
        /// </summary>
        [Browsable(false)]
        public STATION BinObject { get { return GetDependencyProperty<STATION, string>(STATIONObjectProperty, CribBin); } }

		/// <summary>
		/// True only when a supplier record exists and its AutoPurchase value equals 1.
		/// </summary>
		public bool AutoPurchase
        {
            get { return AltVendor != null && AltVendor.AutoPurchase == 1; }
        }
        #endregion

        #region Computed Members

        /// <summary>
        /// The quantity actually spec'd to get an order cost
        /// </summary>
        [Browsable(false)]
        public int? QuantityForCost
        {
            // Takes the first quantity that has a value: suggested, then order, then need.
            // Example: suggested null, order 8 and need 10 give 8; all three null gives null.
            get
            {
                if (SuggestedQuantity.HasValue)
                    return SuggestedQuantity;
                else if (Quantity.HasValue)
                    return Quantity;
                else
                    return NeedQuantity;
            }
        }


        /// <summary>
        /// Compute cost based on order quantity, <see cref="AltVendor"/> and <see cref="INVENTRY"/>
        /// </summary>
		[DisplayColumn("Cost", 5)]
        public decimal? TotalSuggestedCost
        {
            // Null when SuggestedQuantity is null; a null Cost counts as 0. Example: 4 at 2.50
            // gives 10.00.
            get { return SuggestedQuantity * (Cost ?? 0); }
        }

        /// <summary>
        /// Compute cost based on order quantity, <see cref="AltVendor"/> and <see cref="INVENTRY"/>
        /// </summary>
        public decimal TotalCostForQuantity { get { return (decimal)(QuantityForCost ?? 0) * (Cost ?? 0); } }
        #endregion

        #region Property Shortcuts

        /// <summary>
        /// Shortcut function
        /// </summary>
        public bool IsPendingOrderType(PendingOrderType.Types type)
        {
			// A null PendingOrderType counts as 0, so it matches a type whose integer value is 0.
			return (int)type == (int)(_pendingOrderType ?? 0);
		}
        #endregion

        #region Object Properties

        /// <summary>
        /// Setter for both the <see cref="AltVendor">vendor</see> record as well as the vendor fields in this PendingOrder instance
        /// </summary>
        /// <param name="vendor"><see cref="AltVendor"/> record to set vendor fields from</param>
        public void SetVendorFields(AltVendor vendor)
        {
            // AltVendorNo is set first, so later AltVendor lookups resolve to the new record. Cost
            // uses QuantityForCost, or the price for 0 when no quantity is known.
            if (vendor != null)
            {
                AltVendorNo = vendor.RecNumber;
                VendorNumber = vendor.VendorNumber;
                VendorItemNumber = vendor.VendorItemNumber;
                SalesTaxable = vendor.SalesTaxable;
                DistCost = vendor.DistCost;
                Cost = vendor.GetCost(QuantityForCost ?? 0);
            }
            else
            {
                // AltVendorNo becomes 0 rather than null; VendorNumber, Cost, SalesTaxable and
                // DistCost keep their current values.
                AltVendorNo = 0;
                VendorItemNumber = null;
            }
        }
        #endregion
		// This segment of code provides the CRIB and other properties stubs to PendingOrder related objects (e.g. new parts) 
		#region PendingOrders object-specific properties

		/// <summary>Access to <see cref="WO"/> object</summary>
		[Browsable(false)]
		public WO WOObject { get { return GetDependencyProperty<WO, int?>(WOObjectProperty, WONo); } }

		/// <summary><see cref="WO"/> description</summary>
		public string WODescription { get { return (WOObject == null) ? string.Empty : WOObject.WODefDescription; } }
		/// <summary><see cref="WO"/> ID</summary>
		public string WoID { get { return (WOObject == null) ? string.Empty : WOObject.WOID; } }

		/// <summary>This SiteID belongs to this order's Crib</summary>
		public string GetSiteID()
		{
			// Empty string when Crib is null or no crib record is found.
			string siteID = string.Empty;
			if (this.Crib.HasValue)
			{
				// Tries the cached crib first and loads it from storage only when the cache has no
				// entry.
				Crib crib = ValviVik.CribMaster.Data.Crib.GetCachedCrib(this.Crib.Value);
				if (crib == null) crib = ValviVik.CribMaster.Data.Crib.Get(this.Crib);
				if (crib != null) siteID = crib.GetSiteID();
			}
			return siteID;
		}


		/// <summary>See <see cref="ICribContext"/></summary>
		int ICribContext.GetCrib()
		{
			// Falls back to the current crib number when Crib is null.
			return this.Crib ?? ValviVik.CribMaster.Data.Crib.CurrentCribNo;
		}
		#endregion

		#region Persisted Properties

		[DataMember]
		[DataObjectField(true, true)]
		[ReadOnly(true)]
		[DisplayColumn("No.", 20)]
		public int Id
		{
			get { return _id; }
			// Internal setter; the mapper writes _id through the IObjectHelper indexer instead,
			// which bypasses this change notification.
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

		[DataMember]
		[DisplayColumn("Supplier", 12)]
		public string VendorNumber
		{
			get { return _vendorNumber; }
			set
			{
				// Setters share one pattern: skip an equal value, pass the old value and backing
				// field name to OnPropertyChanging, assign, then raise OnPropertyChanged. The
				// field names match the indexer cases and IsDirtyField keys.
				if (_vendorNumber != value)
				{
					OnPropertyChanging("VendorNumber", _vendorNumber, "_vendorNumber");
					_vendorNumber = value;
					OnPropertyChanged("VendorNumber");
				}
			}
		}

		[DataMember]
		[DisplayColumn("Item", 8)]
		public string ItemNumber
		{
			get { return _itemNumber; }
			set
			{
				if (_itemNumber != value)
				{
					OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
					_itemNumber = value;
					OnPropertyChanged("ItemNumber");
					// Runs only when the value actually changed, so assigning the same item number
					// again does not resync item data or notify handlers.
					OnItemNumberChanged();
				}
			}
		}

		[DisplayColumn("Crib-Bin", 13)]
		[DataMember]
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

		[DataMember]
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

		[DataMember]
		[DisplayColumn("$ Each", 5)]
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

		[DataMember]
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

		[DataMember]
		[DisplayColumn("Qty", 0)]
		public int? NeedQuantity
		{
			get { return _needQuantity; }
			set
			{
				if (_needQuantity != value)
				{
					OnPropertyChanging("NeedQuantity", _needQuantity, "_needQuantity");
					_needQuantity = value;
					OnPropertyChanged("NeedQuantity");
				}
			}
		}

		[DisplayColumn("Ordr", 2)]
		[DataMember]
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

		[DataMember]
		[DisplayColumn("Description", 10)]
		public string Description1
		{
			get { return _description1; }
			set
			{
				if (_description1 != value)
				{
					OnPropertyChanging("Description1", _description1, "_description1");
					_description1 = value;
					OnPropertyChanged("Description1");
				}
			}
		}

		[DisplayColumn("Desc2", 11)]
		[DataMember]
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

		[DisplayColumn("Bin Comment", 14)]
		[DataMember]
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

		[DataMember]
		[DisplayColumn("Special", 17)]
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

		[DataMember]
		public DateTime? DatePromised
		{
			get { return _datePromised; }
			set
			{
				if (_datePromised != value)
				{
					OnPropertyChanging("DatePromised", _datePromised, "_datePromised");
					_datePromised = value;
					// Milliseconds are removed after assignment, so the stored value keeps
					// whole-second precision; the equality test above compares the value before
					// stripping.
					Utilities.StripMilliseconds(ref _datePromised);
					OnPropertyChanged("DatePromised");
				}
			}
		}

		[DataMember]
		public DateTime? DateRequired
		{
			get { return _dateRequired; }
			set
			{
				if (_dateRequired != value)
				{
					OnPropertyChanging("DateRequired", _dateRequired, "_dateRequired");
					_dateRequired = value;
					// Same whole-second storage as DatePromised.
					Utilities.StripMilliseconds(ref _dateRequired);
					OnPropertyChanged("DateRequired");
				}
			}
		}

		[ReadOnly(true)]
		[DataMember]
		public int? OriginalPODetail
		{
			get { return _originalPODetail; }
			// Internal setter, matching the read-only mapping for this field; Create sets it from
			// the source detail.
			internal set
			{
				if (_originalPODetail != value)
				{
					OnPropertyChanging("OriginalPODetail", _originalPODetail, "_originalPODetail");
					_originalPODetail = value;
					OnPropertyChanged("OriginalPODetail");
				}
			}
		}

		[DataMember]
		[DisplayColumn("Confirm Number", -1)]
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

		[DataMember]
		public int? CostFlag
		{
			get { return _costFlag; }
			set
			{
				if (_costFlag != value)
				{
					OnPropertyChanging("CostFlag", _costFlag, "_costFlag");
					_costFlag = value;
					OnPropertyChanged("CostFlag");
				}
			}
		}

		[DisplayColumn("WO", 19)]
		[DataMember]
		public int? WONo
		{
			get { return _wONo; }
			set
			{
				if (_wONo != value)
				{
					OnPropertyChanging("WONo", _wONo, "_wONo");
					// Update reads this field's dirty state and old value through the name "_wONo"
					// to decide which work orders to recheck.
					_wONo = value;
					OnPropertyChanged("WONo");
				}
			}
		}

		[DataMember]
		public decimal? DistCost
		{
			get { return _distCost; }
			set
			{
				if (_distCost != value)
				{
					OnPropertyChanging("DistCost", _distCost, "_distCost");
					_distCost = value;
					OnPropertyChanged("DistCost");
				}
			}
		}

		[DataMember]
		public short? SalesTaxable
		{
			get { return _salesTaxable; }
			set
			{
				if (_salesTaxable != value)
				{
					OnPropertyChanging("SalesTaxable", _salesTaxable, "_salesTaxable");
					_salesTaxable = value;
					OnPropertyChanged("SalesTaxable");
				}
			}
		}

		[DisplayColumn("Type", 22)]
		[DataMember]
		public byte? PendingOrderType
		{
			get { return _pendingOrderType; }
			set
			{
				if (_pendingOrderType != value)
				{
					OnPropertyChanging("PendingOrderType", _pendingOrderType, "_pendingOrderType");
					_pendingOrderType = value;
					OnPropertyChanged("PendingOrderType");
				}
			}
		}

		[DataMember]
		[DisplayColumn("User1", -1)]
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

		[DisplayColumn("User2", -1)]
		[DataMember]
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

		[DisplayColumn("User3", -1)]
		[DataMember]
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

		[DataMember]
		[DisplayColumn("User4", -1)]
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

		[DataMember]
		[DisplayColumn("User5", -1)]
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

		[DisplayColumn("User6", -1)]
		[DataMember]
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

		[DataMember]
		public short? Crib
		{
			get { return _crib; }
			set
			{
				if (_crib != value)
				{
					OnPropertyChanging("Crib", _crib, "_crib");
					// SyncCribWithCribBin and SetForeignKey assign this field, so a value set here
					// directly can be replaced when CribBin changes.
					_crib = value;
					OnPropertyChanged("Crib");
				}
			}
		}

		[DataMember]
		public string PendingOrderUPCCode
		{
			get { return _pendingOrderUPCCode; }
			set
			{
				if (_pendingOrderUPCCode != value)
				{
					OnPropertyChanging("PendingOrderUPCCode", _pendingOrderUPCCode, "_pendingOrderUPCCode");
					_pendingOrderUPCCode = value;
					OnPropertyChanged("PendingOrderUPCCode");
				}
			}
		}

		[ReadOnly(true)]
		[DataMember]
		public int? PendingOrderBatchID
		{
			get { return _pendingOrderBatchID; }
			internal set
			{
				if (_pendingOrderBatchID != value)
				{
					OnPropertyChanging("PendingOrderBatchID", _pendingOrderBatchID, "_pendingOrderBatchID");
					// Internal setter; the mapping lists this field as read-only.
					_pendingOrderBatchID = value;
					OnPropertyChanged("PendingOrderBatchID");
				}
			}
		}

		[DataMember]
		public int? MinOrderQuantity
		{
			get { return _minOrderQuantity; }
			set
			{
				if (_minOrderQuantity != value)
				{
					OnPropertyChanging("MinOrderQuantity", _minOrderQuantity, "_minOrderQuantity");
					_minOrderQuantity = value;
					OnPropertyChanged("MinOrderQuantity");
				}
			}
		}

		[DataMember]
		public int? AltVendorNo
		{
			get { return _altVendorNo; }
			set
			{
				if (_altVendorNo != value)
				{
					OnPropertyChanging("AltVendorNo", _altVendorNo, "_altVendorNo");
					_altVendorNo = value;
					// Changing this value changes which supplier record AltVendor resolves to, and
					// through the AltVendorNo dependency it reruns the SuggestedQuantity warnings.
					OnPropertyChanged("AltVendorNo");
				}
			}
		}

		[DataMember]
		[DisplayColumn("Suggested Qty", 1)]
		public int? SuggestedQuantity
		{
			get { return _suggestedQuantity; }
			set
			{
				if (_suggestedQuantity != value)
				{
					OnPropertyChanging("SuggestedQuantity", _suggestedQuantity, "_suggestedQuantity");
					// QuantityForCost uses this value before Quantity and NeedQuantity, so setting
					// it changes Cost through the dependent NeedQuantity rule.
					_suggestedQuantity = value;
					OnPropertyChanged("SuggestedQuantity");
				}
			}
		}

		[DataMember]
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

		[DataMember]
		public bool? ItemWithOrder
		{
			get { return _itemWithOrder; }
			set
			{
				if (_itemWithOrder != value)
				{
					OnPropertyChanging("ItemWithOrder", _itemWithOrder, "_itemWithOrder");
					_itemWithOrder = value;
					OnPropertyChanged("ItemWithOrder");
				}
			}
		}

		[DataMember]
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

		[DisplayColumn("Date Created", 26)]
		[DataMember]
		public DateTime? PendingOrderDate
		{
			get { return _pendingOrderDate; }
			set
			{
				if (_pendingOrderDate != value)
				{
					OnPropertyChanging("PendingOrderDate", _pendingOrderDate, "_pendingOrderDate");
					_pendingOrderDate = value;
					// Same whole-second storage as the other date fields; DataPortal_Create sets
					// the initial value.
					Utilities.StripMilliseconds(ref _pendingOrderDate);
					OnPropertyChanged("PendingOrderDate");
				}
			}
		}
		#endregion

		#region Persistence Support

		/// <summary>
		/// Used by Empty; it leaves every field at its default and applies none of the create
		/// defaults.
		/// </summary>
		protected PendingOrder()
		{
		}

		/// <summary>
		/// Passes the tracking choice straight to the base constructor.
		/// </summary>
		public PendingOrder(bool startTracking) : base(startTracking)
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _id;
		}

		protected override string GetPrimaryKeyMember()
		{
			// Must match the "_id" case in the indexer below, which is the name the key is read
			// and written by.
			return "_id";
		}

		/// <summary>
		/// Name-keyed access to the backing fields for the object mapper; it bypasses the setters,
		/// so no change events, StripMilliseconds or OnItemNumberChanged run. Unknown names go to
		/// the base helpers.
		/// </summary>
		object Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_id": return _id;
					case "_vendorNumber": return _vendorNumber;
					case "_itemNumber": return _itemNumber;
					case "_cribBin": return _cribBin;
					case "_vendorItemNumber": return _vendorItemNumber;
					case "_cost": return _cost;
					case "_type": return _type;
					case "_needQuantity": return _needQuantity;
					case "_quantity": return _quantity;
					case "_description1": return _description1;
					case "_description2": return _description2;
					case "_comments": return _comments;
					case "_special": return _special;
					case "_datePromised": return _datePromised;
					case "_dateRequired": return _dateRequired;
					case "_originalPODetail": return _originalPODetail;
					case "_confirmNumber": return _confirmNumber;
					case "_costFlag": return _costFlag;
					case "_wONo": return _wONo;
					case "_distCost": return _distCost;
					case "_salesTaxable": return _salesTaxable;
					case "_pendingOrderType": return _pendingOrderType;
					case "_user1": return _user1;
					case "_user2": return _user2;
					case "_user3": return _user3;
					case "_user4": return _user4;
					case "_user5": return _user5;
					case "_user6": return _user6;
					case "_crib": return _crib;
					case "_pendingOrderUPCCode": return _pendingOrderUPCCode;
					case "_pendingOrderBatchID": return _pendingOrderBatchID;
					case "_minOrderQuantity": return _minOrderQuantity;
					case "_altVendorNo": return _altVendorNo;
					case "_suggestedQuantity": return _suggestedQuantity;
					case "_requiresInspection": return _requiresInspection;
					case "_itemWithOrder": return _itemWithOrder;
					case "_reqDetNo": return _reqDetNo;
					case "_pendingOrderDate": return _pendingOrderDate;
					default: return IObjectHelperUnknownGet(memberName);
				}
			}
			set
			{
				// While IsLoading, a null value leaves the field at its current value; otherwise
				// the value is cast to the field's declared type.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_id": _id = (int)value; break;
					case "_vendorNumber": _vendorNumber = (string)value; break;
					case "_itemNumber": _itemNumber = (string)value; break;
					case "_cribBin": _cribBin = (string)value; break;
					case "_vendorItemNumber": _vendorItemNumber = (string)value; break;
					case "_cost": _cost = (decimal?)value; break;
					case "_type": _type = (int?)value; break;
					case "_needQuantity": _needQuantity = (int?)value; break;
					case "_quantity": _quantity = (int?)value; break;
					case "_description1": _description1 = (string)value; break;
					case "_description2": _description2 = (string)value; break;
					case "_comments": _comments = (string)value; break;
					case "_special": _special = (string)value; break;
					case "_datePromised": _datePromised = (DateTime?)value; break;
					case "_dateRequired": _dateRequired = (DateTime?)value; break;
					case "_originalPODetail": _originalPODetail = (int?)value; break;
					case "_confirmNumber": _confirmNumber = (string)value; break;
					case "_costFlag": _costFlag = (int?)value; break;
					case "_wONo": _wONo = (int?)value; break;
					case "_distCost": _distCost = (decimal?)value; break;
					case "_salesTaxable": _salesTaxable = (short?)value; break;
					case "_pendingOrderType": _pendingOrderType = (byte?)value; break;
					case "_user1": _user1 = (string)value; break;
					case "_user2": _user2 = (string)value; break;
					case "_user3": _user3 = (string)value; break;
					case "_user4": _user4 = (string)value; break;
					case "_user5": _user5 = (string)value; break;
					case "_user6": _user6 = (string)value; break;
					case "_crib": _crib = (short?)value; break;
					case "_pendingOrderUPCCode": _pendingOrderUPCCode = (string)value; break;
					case "_pendingOrderBatchID": _pendingOrderBatchID = (int?)value; break;
					case "_minOrderQuantity": _minOrderQuantity = (int?)value; break;
					case "_altVendorNo": _altVendorNo = (int?)value; break;
					case "_suggestedQuantity": _suggestedQuantity = (int?)value; break;
					case "_requiresInspection": _requiresInspection = (byte?)value; break;
					case "_itemWithOrder": _itemWithOrder = (bool?)value; break;
					case "_reqDetNo": _reqDetNo = (int?)value; break;
					case "_pendingOrderDate": _pendingOrderDate = (DateTime?)value; break;
					default: IObjectHelperUnknownSet(memberName, value); break;
				}
			}
		}

		/// <summary>
		/// Orders by Id alone. Example: Id 3 against 7 gives -1, and equal Ids give 0 even when
		/// other fields differ.
		/// </summary>
		public int CompareTo(PendingOrder other)
		{
			if (_id == other._id) return 0;
			return _id > other._id ? 1 : -1;
		}
		#endregion

	}
}
