/*
 * Holds one supplier's offer for one item: the supplier number, an optional blanket PO, six
 * quantity price breaks and audit fields. The vendor and the blanket PO are looked up by number
 * through caches that are built on first use. Rules registered in AddBusinessRules check these
 * links and prices as properties change. A save runs OnSave and then OnSaved, which can make a new
 * row its item's primary vendor and can write Cost to open PO lines. Static helpers build the SQL
 * filter for listing an item's alternate suppliers. The mapper reads and writes fields by name
 * through the IObjectHelper indexer, and DescriptionMerger attaches INVENTRY objects to rows that
 * share an item number.
 */
using System;
using System.Linq;
using System.Data;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;
using System.Collections;
using System.ComponentModel;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Validation;
using ValviVik.CribMaster.Util;
using System.Collections.Generic;
using System.Data.SqlClient;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Fields marked NonSerialized below are dropped when an instance is serialized, and the
    /// getters that use them rebuild them on the next call.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.Serialization.DataContract]
	[global::System.ComponentModel.DataObject(true)]
    public class AltVendor : PersistBase<AltVendor>, IAltVendorData, ISupportCustomFields, IActiveRecord, IObjectHelper, IComparable<AltVendor>
    {
    	/// <summary>
    	/// Cache used by GetVendor, created on first need. NotUndoable keeps it out of Csla undo
    	/// snapshots, and NonSerialized means it comes back null after deserialization, so every
    	/// reader must allow for null.
    	/// </summary>
    	[NonSerialized]
		[NotUndoable]
		SingleObjectCache<VENDOR> _VENDOR;
		/// <summary>
		/// Cache for the blanket PO, read through GetBlanketPO and keyed by _blanketPONo. It
		/// follows the same null-on-first-use rule as _VENDOR.
		/// </summary>
		[NonSerialized]
		[NotUndoable]
		SingleObjectCache<BlanketPO> _blanketPO;

		/// <summary>
		/// When this is true and the row is not new, the next save copies Cost into the open PO
		/// detail lines that use this row. CheckOpenPOCost then clears it, so each request is
		/// carried out once.
		/// </summary>
		private bool _updateOpenPOCost;
		/// <summary>
		/// Set in OnSave before the base save runs, then read and cleared in OnSaved. It records
		/// whether a new row was its item's primary vendor when the save started.
		/// </summary>
		private bool _bUpdatePrimary;

		/// <summary>
		/// Lists and combo boxes show the vendor number, with the blanket number in brackets when
		/// there is one, for example "V100 [B7]".
		/// </summary>
		public override string ToString()
		{
			return VendorNumberWithBlanketPO;
		}

		/// <summary>
		/// Returns null for a null or empty vendor number without creating the cache. Otherwise the
		/// cache looks up the current _vendorNumber, and the "as" cast gives null if it returns
		/// anything other than a VENDOR.
		/// </summary>
		public VENDOR GetVendor()
		{
			if (string.IsNullOrEmpty(_vendorNumber))
				return null;

		    if (_VENDOR == null) _VENDOR = new SingleObjectCache<VENDOR>();
		    return _VENDOR.GetObject(_vendorNumber) as VENDOR;
		}

		/// <summary>
		/// A stubbed out function to see if something needs to be done when an item gets a parent. In this case if this is an order them assign the vendornumber to this
		/// </summary>
		/// <param name="parent">Parent being added to the item</param>
		public override void OnNewParent(Csla.Core.IParent parent)
		{
			// Only a BlanketPO parent changes anything here: the row takes the blanket's vendor
			// number, so rows added under a blanket match its supplier. Any other parent, or no
			// parent, leaves VendorNumber as it was.
			var blanketOrder = GetBaseObject() as BlanketPO;
			if (blanketOrder != null)
			{
				this.VendorNumber = blanketOrder.VendorNumber;
			}
		}

		/// <summary>
		/// Both a null and a zero blanket number mean "no blanket", which matches the
		/// GetValueOrDefault() != 0 tests in the blanket rules. In those cases no cache is created
		/// and the result is null.
		/// </summary>
		public BlanketPO GetBlanketPO()
		{
			if (!_blanketPONo.HasValue || _blanketPONo.Value == 0)
				return null;

			if (_blanketPO == null) _blanketPO = new SingleObjectCache<BlanketPO>();
			return _blanketPO.GetObject(_blanketPONo) as BlanketPO;
		}

        /// <summary>
        /// Fetches all active vendors for an item that preferrably have a blanket po
        /// </summary>
		public static WORMapperReadOnlyListBase<VAltVendorWithBlanketPO> GetAltVendorList(string VendorNumber, string ItemNumber,
        	bool bReviewWithAltSuppliers, int AltVendorNo, int DefaultAltVendorNo)
        {
        	// Builds the vendor-and-item filter and reads rows of the VAltVendorWithBlanketPO
        	// view. The values inserted through AppendFormat travel in filter.Parameters and are
        	// passed alongside the filter text.
        	var filter = GetAltVendorListFilter(VendorNumber, ItemNumber, bReviewWithAltSuppliers,
        	                                    AltVendorNo, DefaultAltVendorNo);
    		// Rows come back ordered by BLANKETNUMBER and then RECNUMBER.
    		return WORMapperBusinessBase<VAltVendorWithBlanketPO>.GetReadOnlyList(filter.GetFilterString(), "BLANKETNUMBER, RECNUMBER",
    		                                                filter.Parameters);

        }

		/// <summary>
		/// Puts the VENDORNUMBER condition first and joins the item-level filter from the overload
		/// below with AND.
		/// </summary>
		public static SQLFilterBuilder GetAltVendorListFilter(string VendorNumber, string ItemNumber,
			bool bReviewWithAltSuppliers, int AltVendorNo, int DefaultAltVendorNo)
		{
			var filter = new SQLFilterBuilder();
			filter.AppendFormat("VENDORNUMBER={0}", VendorNumber);
			filter.AppendWhereSQL("AND", GetAltVendorListFilter(ItemNumber, bReviewWithAltSuppliers, AltVendorNo, DefaultAltVendorNo));
			return filter;
		}

		/// <summary>
		/// Starts with the ITEMNUMBER condition. Further restrictions depend on two settings and
		/// the caller's flags, and chosen record numbers can be exempted from those restrictions.
		/// </summary>
		public static SQLFilterBuilder GetAltVendorListFilter(string ItemNumber, bool bReviewWithAltSuppliers, int AltVendorNo, int DefaultAltVendorNo)
		{
			var filter = new SQLFilterBuilder();
			filter.AppendFormat("ITEMNUMBER={0}", ItemNumber);

			// Reads the local "ViewInactive" setting from the "Settings" section, passing true as
			// the third argument. The global PreventOrderingExpiredItems flag also drives the
			// BlanketExpired and BlanketInactive rules further down.
			bool viewInactiveBlanketOrders = LocalSettingsCache.Get("Settings", "ViewInactive", true);
			bool preventOrderingExpiredItems = GlobalSettingsCache.PreventOrderingExpiredItems;
			// Restrictions are added only when at least one of the three options applies. Each of
			// those options adds at least one condition to optionFilter, so activeFilter is never
			// empty when it is appended at the end.
			if (preventOrderingExpiredItems || bReviewWithAltSuppliers || !viewInactiveBlanketOrders)
			{
				// optionFilter collects the restriction conditions. activeFilter wraps them in an
				// OR with the exempt record numbers, so the caller's current and default rows stay
				// visible even when they fail the restrictions.
				var optionFilter = new SQLFilterBuilder();
				var activeFilter = new SQLFilterBuilder();
				if (preventOrderingExpiredItems)
				{
					// A row passes if its PRICEEXPIRATION is now or later, or if it has no
					// PRICEEXPIRATION and no EXPIRATIONDATE, or an EXPIRATIONDATE that is now or
					// later. When PRICEEXPIRATION is set and already past, EXPIRATIONDATE is not
					// looked at.
					DateTime now = DateTimeHelper.Now;
					optionFilter.AppendFormat(
					"(PRICEEXPIRATION >= {0} OR (PRICEEXPIRATION IS NULL AND (EXPIRATIONDATE IS NULL OR EXPIRATIONDATE >= {1})))",
					now, now);
				}
				// Inactive blankets are excluded when the setting hides them, and also whenever
				// expired items may not be ordered.
				if (!viewInactiveBlanketOrders || preventOrderingExpiredItems)
				{
					optionFilter.AppendWhereSQL("AND", "(BlanketPOInactive IS NULL OR BlanketPOInactive = 0)");
				}
				if (bReviewWithAltSuppliers)
				{
					// In review mode with alternate suppliers, only rows flagged as allowed
					// substitutes are kept.
					optionFilter.AppendWhereSQL("AND", "ALLOWASSUBSTITUTE = 1");
				}

				// A record number of zero means "none". A nonzero AltVendorNo or
				// DefaultAltVendorNo names a row that stays in the list whatever the restrictions
				// say.
				if (AltVendorNo != 0 || DefaultAltVendorNo != 0)
				{
					if (AltVendorNo != 0 && DefaultAltVendorNo != 0)
					{
						// The opening parenthesis is left open here and closed below. For example,
						// 5 and 9 with only the substitute option set produce the shape
						// (RECNUMBER=5 OR RECNUMBER=9 OR (ALLOWASSUBSTITUTE = 1)).
						activeFilter.AppendFormat("(RECNUMBER={0} OR RECNUMBER={1}", AltVendorNo, DefaultAltVendorNo);
					}
					else
					{
						// Uses whichever of the two numbers is nonzero. With AltVendorNo 0 and
						// DefaultAltVendorNo 9 the text starts with (RECNUMBER=9.
						activeFilter.AppendFormat("(RECNUMBER={0}", (AltVendorNo != 0) ? AltVendorNo : DefaultAltVendorNo);
					}
					// Each branch closes the parenthesis opened above: either with "))" after the
					// nested options or with a single ')' when there are no options.
					if(!optionFilter.IsEmpty)
					{
						activeFilter.Append(" OR (");
						activeFilter.Append(optionFilter);
						activeFilter.Append("))");
					}
					else
						activeFilter.Append(')');
				}
				else
					activeFilter = optionFilter;

				// The whole active/option group is joined to the ITEMNUMBER condition with AND.
				filter.AppendWhereSQL("AND", activeFilter);
			}
			return filter;
		}

		/// <summary>
		/// Runs from the BlanketPONo setter after the new number is stored. If the blanket has an
		/// expiration date, that date becomes PriceExpiration. Clearing the blanket, or choosing
		/// one without an expiration date, leaves PriceExpiration unchanged.
		/// </summary>
		private void OnBlanketPONoChanged()
		{
			var po = GetBlanketPO();
			if(po != null)
			{
				if (po.ExpirationDate.HasValue)
					PriceExpiration = po.ExpirationDate;
			}
		}

		/// <summary>
		/// Returns an empty string when there is no blanket. GetBlanketPO is called once for the
		/// test and once for the value.
		/// </summary>
		public string BlanketPONumber
		{
			get { return GetBlanketPO() == null ? string.Empty : GetBlanketPO().BlanketNumber; }
		}

		/// <summary>
		/// Returns an empty string when the vendor cannot be resolved. DisplayColumn places it in
		/// column 1, after the supplier number.
		/// </summary>
		[DisplayColumn("Name", 1)]
		public string VendorName
		{
			get { return GetVendor() == null ? string.Empty : GetVendor().VendorName; }
		}

        /// <summary>
        /// Used by ToString. EditorBrowsable Advanced hides it from ordinary IntelliSense listings.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public string VendorNumberWithBlanketPO
        {
            get
            {
                if (GetBlanketPO() != null)
                {
                    return this._vendorNumber + " [" + GetBlanketPO().BlanketNumber + "]";
                }
                return this._vendorNumber;
            }
        }

        #region Price Info and Hardcost


        /// <summary>
        /// Returns a new PriceStruct built from this row on each call.
        /// </summary>
        public PriceStruct GetPriceInfo()
        {
        	return new PriceStruct(this);
        }

		/// <summary>
		/// Declared as a dependency of Cost in AddBusinessRules, so raising PropertyHasChanged here
		/// re-runs the Cost rules. Setting it to true clears the open-PO warning.
		/// </summary>
		public bool UpdateOpenPOCost
		{
		 	get
		 	{
				// The true argument asks Csla to throw when the current user may not read this
				// property, instead of returning false.
				CanReadProperty("UpdateOpenPOCost", true);

				return _updateOpenPOCost;
			}
		 	set
		 	{
				CanWriteProperty("UpdateOpenPOCost", true);

				// Change notification is raised only when the value really changes.
				if (!_updateOpenPOCost.Equals(value))
				{
					_updateOpenPOCost = value;
					PropertyHasChanged("UpdateOpenPOCost");
				}
		 	}
		}

		/// <summary>
		/// Counts PO detail lines that use this RecNumber on POs whose TYPE is null, 0 or 1 and
		/// that have no RECEIVED or RETURNEDDATE. It runs a database query on every call, and the
		/// Cost warning rule calls it while validating.
		/// </summary>
		public int GetOpenPOCount()
		{
			return SQLCommandScalarParamsEx<int>.ExecuteScalar(
				"SELECT COUNT(*) AS THECOUNT FROM PO INNER JOIN PODETAIL ON PO.PONUMBER = PODETAIL.PONUMBER WHERE ALTVENDORNO={0} AND (PO.TYPE IS NULL OR PO.TYPE IN (0,1)) AND RECEIVED IS NULL AND RETURNEDDATE IS NULL", this.RecNumber);
		}

		/// <summary>
		/// Called from OnSaved. An invalid object raises ValidationExceptionEx here, after the base
		/// save and any primary-vendor update have already run in the same transaction.
		/// </summary>
		private void CheckOpenPOCost(TransactionContext transaction)
		{
			if (!IsValid)
				throw new Csla.WORMapper.Validation.ValidationExceptionEx(this);

			// Only an existing row that has been asked to update open PO costs writes anything.
			// Otherwise the method returns without touching the database.
			if ((!IsNew) && UpdateOpenPOCost)
			{
				// Each provider gets the same PO selection as GetOpenPOCount, written in its own
				// UPDATE-with-join syntax. The Oracle statement takes RecNumber first and Cost
				// second, so its placeholders are in the opposite order to the other two.
				if (transaction.IsSQLDatabase())
					transaction.ExecuteCommand("UPDATE PODETAIL SET COST = {0} FROM PO INNER JOIN PODETAIL ON PO.PONUMBER = PODETAIL.PONUMBER WHERE ALTVENDORNO={1} AND (PO.TYPE IS NULL OR PO.TYPE IN (0,1)) AND RECEIVED IS NULL AND RETURNEDDATE IS NULL", Cost, this.RecNumber);
				else if (transaction.IsOracleDatabase())
					transaction.ExecuteCommand("UPDATE (SELECT COST FROM PO, PODETAIL WHERE PO.PONUMBER = PODETAIL.PONUMBER AND ALTVENDORNO={0}  AND (PO.TYPE IS NULL OR PO.TYPE IN (0,1)) AND RECEIVED IS NULL AND RETURNEDDATE IS NULL) SET COST = {1}", this.RecNumber, Cost);
				else if (transaction.IsAccessDatabase())
					transaction.ExecuteCommand("UPDATE PO INNER JOIN PODETAIL ON PO.PONUMBER = PODETAIL.PONUMBER SET COST = {0} WHERE ALTVENDORNO={1} AND (PO.TYPE IS NULL OR PO.TYPE IN (0,1)) AND RECEIVED IS NULL AND RETURNEDDATE IS NULL", Cost, this.RecNumber);
				else
					throw new NotSupportedException(
						string.Format("Database type '{0}' not supported", transaction.Provider));

				// Goes through the property setter, so listeners see the reset and the Cost rules
				// run again.
				UpdateOpenPOCost = false;
			}
		}

		/// <summary>
		/// The primary-vendor check is done before the base save, while IsNew still describes the
		/// row as it was when the save began. Existing rows never set the flag.
		/// </summary>
		protected override void OnSave(TransactionContext transaction)
		{
			if (IsNew && IsPrimaryVendor)
				_bUpdatePrimary = true;
			else
				_bUpdatePrimary = false;

			base.OnSave(transaction);
		}

		/// <summary>
		/// The order matters: the item is linked to this row, then open PO costs are updated, then
		/// the base handler runs. All three share the caller's transaction.
		/// </summary>
		protected override void OnSaved(TransactionContext transaction)
		{
			if (_bUpdatePrimary)
			{
				_bUpdatePrimary = false;
				// Only an INVENTRY parent can take a primary vendor. Under any other parent the
				// flag is simply dropped.
				var item = GetBaseObject() as INVENTRY;
				if (item != null)
				{
					// Runs after the row has been saved, so the item is given the RecNumber this
					// row holds at that point.
					item.AltVendorNo = RecNumber;
					item.Update(transaction);
				}
			}

			CheckOpenPOCost(transaction);

			base.OnSaved(transaction);
		}

        /// <summary>
        /// The base delete handler runs first. Afterwards, if the parent item still names this row
        /// as its AltVendorNo, the item is reloaded as the existing comment below describes.
        /// </summary>
        protected override void OnDeleted(TransactionContext transaction)
        {
            base.OnDeleted(transaction);

			INVENTRY item = GetBaseObject() as INVENTRY;
			if (item != null && item.AltVendorNo != null && item.AltVendorNo.Value == RecNumber)
			{
				// The primary vendor we had references is just about to get deleted
				// That basically leaves us with one of three options
				// 1) Prevent the parent from deleting and put a message up b/c a new default has to be selected
				// 2) Null the # in the item, but that could lead to orphaned POs that need to be reconciled at some later time
				// 3) Silently set another vendor to primary
				// We'll go with #3 but requery the # from the server afterwards to hook the new vendor in.
				WORMapperBusinessBase<INVENTRY>.Refresh(item);
			}

            base.OnSaved(transaction);
        }

		#endregion

		/// <summary>
		/// A static list of tables and columns that refer to this row. PendingOrder, Inventry and
		/// PODetail are marked DRT_REQUIRED on AltVendorNo, and Station's OvrAltVendorNo uses the
		/// combined DRT_DELETEREF and DRT_NULLIFYREF flags.
		/// </summary>
		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("PendingOrder", "AltVendorNo", IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("Inventry", "AltVendorNo", IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("PODetail", "AltVendorNo", IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("Station", "OvrAltVendorNo", IntegrityRule.DRT_DELETEREF | IntegrityRule.DRT_NULLIFYREF);
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		/// <summary>
		/// The base rules are added first, then the rules of this class. Each rule is keyed by
		/// property name, so a renamed property must also be renamed in these strings.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			#region Validation

			// Validate the VendorNumber
	 		ValidationRules.AddRule<AltVendor>(WarnIfInactiveVendor, "VendorNumber");
			// VendorItemNumber is made dependent on VendorNumber, so changing the supplier
			// re-checks the missing supplier item number warning.
			ValidationRules.AddRule<AltVendor>(VendorItemNumberRecommended, "VendorItemNumber");
			ValidationRules.AddDependentProperty("VendorNumber", "VendorItemNumber");
			// Once the row is no longer new, neither VendorNumber nor ItemNumber may be changed.
			ValidationRules.AddRule<AltVendor>(CustomRules.AllowPropertyChangeOnlyIfNew, "VendorNumber");
			ValidationRules.AddRule<AltVendor>(CustomRules.AllowPropertyChangeOnlyIfNew, "ItemNumber");

	 		// Every quantity field and every cost field gets NullableMinValue with a minimum of
	 		// zero.
	 		ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new Csla.Validation.CommonRules.MinValueRuleArgs<int>("MinOrder", 0));
	 		ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new Csla.Validation.CommonRules.MinValueRuleArgs<int>("CaseSize", 0));

			ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new Csla.Validation.CommonRules.MinValueRuleArgs<int>("BreakQuantity1", 0));
			ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new Csla.Validation.CommonRules.MinValueRuleArgs<int>("BreakQuantity2", 0));
			ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new Csla.Validation.CommonRules.MinValueRuleArgs<int>("BreakQuantity3", 0));
			ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new Csla.Validation.CommonRules.MinValueRuleArgs<int>("BreakQuantity4", 0));
			ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new Csla.Validation.CommonRules.MinValueRuleArgs<int>("BreakQuantity5", 0));
			ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new Csla.Validation.CommonRules.MinValueRuleArgs<int>("BreakQuantity6", 0));

			ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("Cost", 0M));
			ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("DistCost", 0M));
			ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("Cost1", 0M));
			ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("Cost2", 0M));
			ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("Cost3", 0M));
			ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("Cost4", 0M));
			ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("Cost5", 0M));
			ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("Cost6", 0M));

			// The open-PO warning is attached to Cost, and the dependency re-checks Cost whenever
			// UpdateOpenPOCost changes.
			ValidationRules.AddRule<AltVendor>(WarnOnPriceChangeIfOpenPO, "Cost");
			ValidationRules.AddDependentProperty("UpdateOpenPOCost", "Cost");

			// Three separate checks run on the blanket number: the vendor must match, the blanket
			// must be active, and it must not be expired.
			ValidationRules.AddRule<AltVendor>(BlanketPOValidForVendor, "BlanketPONo");
			ValidationRules.AddRule<AltVendor>(BlanketInactive, "BlanketPONo");
			ValidationRules.AddRule<AltVendor>(BlanketExpired, "BlanketPONo");

			// The duplicate checks are split by parent type: BlockDuplicateVendorOnItem acts under
			// an item and BlockDuplicateItemOnBlanket under a blanket.
			ValidationRules.AddRule<AltVendor>(BlockDuplicateVendorOnItem, "VendorNumber");
			ValidationRules.AddRule<AltVendor>(BlockDuplicateItemOnBlanket, "ItemNumber");
			// The third argument, true, makes the dependency work in both directions, so a change
			// to either VendorNumber or BlanketPONo re-checks the other.
			ValidationRules.AddDependentProperty("VendorNumber", "BlanketPONo", true);

			#endregion
		}

		#region Business Rules
		/// <summary>
		/// Produces a warning, not an error, when the resolved vendor is flagged inactive. A vendor
		/// number that cannot be resolved passes this rule.
		/// </summary>
		protected static bool WarnIfInactiveVendor(AltVendor target, RuleArgs e)
		{
            bool result = true;
            VENDOR supplier;
            if ((supplier = target.GetVendor()) != null && supplier.VendorInactive.GetValueOrDefault())
			{
				e.Description = string.Format("Vendor '{0}' is inactive", target.VendorNumber);
				e.Severity = RuleSeverity.Warning;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// An empty VendorNumber passes, so a brand new row is not warned before a supplier has
		/// been chosen.
		/// </summary>
		protected static bool VendorItemNumberRecommended(AltVendor target, RuleArgs e)
		{
            var result = true;
            // Only show this rule if the supplier is valid and the supplier's item number is invalid
			if(!string.IsNullOrEmpty(target.VendorNumber) && string.IsNullOrEmpty(target.VendorItemNumber))
			{
				e.Description = "Supplier may require a specific item number for purchase orders";
				e.Severity = RuleSeverity.Warning;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The database count runs only for an existing row whose _cost field is dirty and whose
		/// user has not chosen to update open POs. With a count of 3 the text reads "There are 3
		/// matching open purchase orders for item 'A1'".
		/// </summary>
		protected static bool WarnOnPriceChangeIfOpenPO(AltVendor target, RuleArgs e)
		{
            bool result = true;
			if (!target.IsNew && target.IsDirtyProperty("_cost") && !target.UpdateOpenPOCost)
			{
				var count = target.GetOpenPOCount();
                if (count > 0)
                {
                    e.Description = string.Format("There are {0} matching open purchase orders for item '{1}'", count, target.ItemNumber);
                    e.Severity = RuleSeverity.Warning;
			        result = false;
                }
			}
			return result;
		}

		/// <summary>
		/// Severity is left at the RuleArgs default. string.Equals compares ordinally and is
		/// case-sensitive, so "V100" and "v100" count as different suppliers. A blanket that cannot
		/// be loaded passes.
		/// </summary>
		protected static bool BlanketPOValidForVendor(AltVendor target, RuleArgs e)
		{
            bool result = true;
		    if(target.BlanketPONo.GetValueOrDefault() != 0 && !string.IsNullOrEmpty(target.VendorNumber))
            {
                var po = target.GetBlanketPO();
                if (po != null && !string.Equals(po.VendorNumber, target.VendorNumber))
                {
                    e.Description = string.Format("Blanket '{0}' is assigned to supplier '{1}' and cannot be used with supplier '{2}'", po.BlanketNumber, po.VendorNumber, target.VendorNumber);
                    result = false;
                }
		    }
            return result;
		}

		/// <summary>
		/// A blanket whose expiration date is strictly before now fails. Whether that is an error
		/// or only a warning follows the same global setting that the list filter uses.
		/// </summary>
		protected static bool BlanketExpired(AltVendor target, RuleArgs e)
		{
            var result = true;
            if (target.BlanketPONo.GetValueOrDefault() != 0)
            {
                var po = target.GetBlanketPO();
                if (po != null && po.ExpirationDate.HasValue && po.ExpirationDate.Value < DateTimeHelper.Now)
                {
                    e.Description = string.Format("Blanket '{0}' expired on '{1}'", po.BlanketNumber, po.ExpirationDate);
                    e.Severity = GlobalSettingsCache.PreventOrderingExpiredItems ? RuleSeverity.Error : RuleSeverity.Warning;
                    result = false;
                }
            }
		    return result;
		}

        /// <summary>
        /// Parent is the sibling list, which includes this row, so a count of 1 means no duplicate.
        /// A null blanket and a zero blanket count as the same. For example, two rows for item "A",
        /// one with no blanket and one with blanket 0, give a count of 2 and an error.
        /// </summary>
        protected static bool BlockDuplicateItemOnBlanket(AltVendor target, RuleArgs e)
        {
            bool result = true;

            // Only process this rule if this is attached to a blanket po
            if (target.GetBaseObject() is BlanketPO)
            {
                // Unchanged rows that were already loaded are not re-checked. Only new rows, or
                // rows whose item or blanket field is dirty, are counted.
                if (!string.IsNullOrEmpty(target.ItemNumber) && (target.IsNew || target.IsDirtyField("_itemNumber") || target.IsDirtyField("_blanketPONo")))
                {
                    // Grab a copy of the parent list so we can use LINQ to inspect the list for dupes
                    var parentList = target.Parent as System.Collections.Generic.IList<AltVendor>;
                    if (parentList != null)
                    {
                        int count = parentList.Count(
                                                        x => string.Equals(x.ItemNumber, target.ItemNumber) &&
                                                             x.BlanketPONo.GetValueOrDefault(0) == target.BlanketPONo.GetValueOrDefault(0)
                                                    );
                        if (count > 1)
                        {
                            e.Description =
                                string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_DUPLICATEITEMFORSUPPLIER,
                                              target.VendorNumber, target.ItemNumber);
                            e.Severity = RuleSeverity.Error;
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Works like BlockDuplicateItemOnBlanket, but under an item parent and keyed on vendor
        /// number plus blanket number. Both rules use the same resource message.
        /// </summary>
        protected static bool BlockDuplicateVendorOnItem(AltVendor target, RuleArgs e)
        {
            bool result = true;
            if (target.GetBaseObject() is INVENTRY)
            {
                if (!string.IsNullOrEmpty(target.VendorNumber) && (target.IsNew || target.IsDirtyField("_vendorNumber") || target.IsDirtyField("_blanketPONo")))
                {
                    // Grab a copy of the parent list so we can use LINQ to inspect the list for dupes
                    var parentList = target.Parent as System.Collections.Generic.IList<AltVendor>;
                    if (parentList != null)
                    {
                        int count = parentList.Count(
                                                        x => string.Equals(x.VendorNumber, target.VendorNumber) &&
                                                             x.BlanketPONo.GetValueOrDefault(0) == target.BlanketPONo.GetValueOrDefault(0)
                                                    );
                        if (count > 1)
                        {
                            e.Description =
                                string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_DUPLICATEITEMFORSUPPLIER,
                                              target.VendorNumber, target.ItemNumber);
                            e.Severity = RuleSeverity.Error;
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// An inactive blanket is an error when expired items may not be ordered, and a warning
        /// otherwise. A blanket that cannot be loaded passes.
        /// </summary>
        protected static bool BlanketInactive(AltVendor target, RuleArgs e)
        {
            var result = true;
            if (target.BlanketPONo.GetValueOrDefault() != 0)
            {
                var po = target.GetBlanketPO();
                if (po != null && po.InactiveBlanketPO)
                {
                    e.Description = string.Format("Blanket '{0}' is inactive", po.BlanketNumber);
                    e.Severity = GlobalSettingsCache.PreventOrderingExpiredItems ? RuleSeverity.Error : RuleSeverity.Warning;
                    result = false;
                }
            }
            return result;
        }
        #endregion

		#region Lazy Loaded Properties
		#region Item
		/// <summary>
		/// A dependency property registered once for the class. It is keyed by ItemNumber in the
		/// getter, and DescriptionMerger loads it directly.
		/// </summary>
		private static DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty = (DependencyPropertyInfo<INVENTRY, string>)RegisterProperty<INVENTRY>(new DependencyPropertyInfo<INVENTRY, string>("Item"));
		[Browsable(false)]
		public INVENTRY Item
		{
			get
			{
				// ItemNumber is passed as the key for this dependency property.
				return GetDependencyProperty(INVENTRYObjectProperty, ItemNumber);
			}
			set
			{
				string _;
				// The setter discards the string that SetDependencyProperty returns through its
				// out parameter.
				SetDependencyProperty(INVENTRYObjectProperty, value, out _);
			}
		}
	
		/// <summary>
		/// Both description properties return an empty string when Item is null. Each access calls
		/// the Item getter twice.
		/// </summary>
		public string Description1
		{
			get { return Item == null ? string.Empty : Item.Description1; }
		}

		public string Description2
		{
			get { return Item == null ? string.Empty : Item.Description2;}
		}

        /// <summary>
        /// Checks the field manager and the stored value directly, without calling the Item getter,
        /// so the check itself does not go through GetDependencyProperty.
        /// </summary>
        public bool ItemIsLoaded()
        {
            return FieldManager.FieldExists(INVENTRYObjectProperty) && ReadProperty(INVENTRYObjectProperty) != null;
        }
		#endregion
		#endregion

		#region Null Objects
        /// <summary>
        /// One shared AltVendor, built through the protected constructor on first request. After
        /// that, every caller receives that same instance.
        /// </summary>
        private static AltVendor _nullVendor;
        public static AltVendor GetNullAltVendor()
        {
			if (_nullVendor == null)
				_nullVendor = new AltVendor();
            return _nullVendor;
        }
		#endregion

		#region Primary Vendor
        /// <summary>
        /// Returns true only when the parent is an INVENTRY whose PrimaryVendor equals this row
        /// under Object.Equals. Any other parent, or none, gives false. The getter throws if
        /// reading is not permitted.
        /// </summary>
        public bool IsPrimaryVendor
	 	{
			get
			{
				CanReadProperty("IsPrimaryVendor", true);

		 		object parent = GetBaseObject();
		 		if (parent is INVENTRY)
		 			return Object.Equals(((INVENTRY)parent).PrimaryVendor, this);
		 		return false;
			}
	 		set
	 		{
				CanWriteProperty("IsPrimaryVendor", true);

				object parent = GetBaseObject();
		 		// The setter works only under an item and throws otherwise. Setting false clears
		 		// the item's primary vendor when this vendor holds it.
		 		if (parent is INVENTRY)
		 		{
		 			// Setting false on a row that is not the primary vendor changes nothing.
		 			if (value)
		 				((INVENTRY)parent).PrimaryVendor = this;
		 			else if (IsPrimaryVendor)
		 				((INVENTRY)parent).PrimaryVendor = null;
		 		}
		 		else
		 			throw new InvalidOperationException();
	 		}
		}
		#endregion

        /// <summary>
        /// Checks the breaks in order. The first set break (positive) that is greater than quantity
        /// decides the price, and that price is the tier before the break. With BreakQuantity1=10,
        /// BreakQuantity2=50, Cost=5 and Cost1=4, a quantity of 9 costs 5 and a quantity of 25
        /// costs 4. A null or non-positive break is skipped, a quantity at or above every set break
        /// returns Cost6, and a missing cost returns 0.
        /// </summary>
        public decimal GetCost(int quantity)
        {
			if(BreakQuantity1.HasValue && BreakQuantity1.Value > 0 && quantity < BreakQuantity1.Value)
			{
				return Cost.HasValue ? Cost.Value : 0.0M;
			}

			if(BreakQuantity2.HasValue && BreakQuantity2.Value > 0 && quantity < BreakQuantity2.Value)
			{
				return Cost1.HasValue ? Cost1.Value : 0.0M;
			}

			if(BreakQuantity3.HasValue && BreakQuantity3.Value > 0 && quantity < BreakQuantity3.Value)
			{
				return Cost2.HasValue ? Cost2.Value : 0.0M;
			}

			if(BreakQuantity4.HasValue && BreakQuantity4.Value > 0 && quantity < BreakQuantity4.Value)
			{
				return Cost3.HasValue ? Cost3.Value : 0.0M;
			}

			if(BreakQuantity5.HasValue && BreakQuantity5.Value > 0 && quantity < BreakQuantity5.Value)
			{
				return Cost4.HasValue ? Cost4.Value : 0.0M;
			}

			if(BreakQuantity6.HasValue && BreakQuantity6.Value > 0 && quantity < BreakQuantity6.Value)
			{
				return Cost5.HasValue ? Cost5.Value : 0.0M;
			}
			return Cost6.HasValue ? Cost6.Value : 0.0M;
        }

	    /// <summary>
	    /// A row is active when it has no PriceExpiration or when its expiration is later than now.
	    /// An expiration exactly equal to now counts as inactive.
	    /// </summary>
	    bool IActiveRecord.IsActiveRecord
        {
            get { return !PriceExpiration.HasValue || PriceExpiration.Value > DateTimeHelper.Now; }
        }

        #region OO Extended Properties

        #region starting region for adding EASE Properties

        #region starting region for adding VENDORNO Property
        /// <summary>
        /// unique Record ID number autoassigned by the system.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [global::System.ComponentModel.ReadOnly(true)]
        [DataObjectField(true, true)]
        [DisplayColumn("No.", 8)]
        public int RecNumber
        {
            // The primary key, as GetPrimaryKeyValue and DataObjectField(true, true) show. Its
            // setter is internal, so only this assembly can assign it.
            get {return this._recNumber;}
			internal set
            {
                // Every mapped setter follows this pattern: compare, report the old value and the
                // field name, assign, then notify. The field-name strings must match the indexer
                // cases and the IsDirtyField checks.
                if ((this._recNumber != value))
                {
                    OnPropertyChanging("RecNumber", this._recNumber, "_recNumber");
                    this._recNumber = value;
                    OnPropertyChanged("RecNumber");
                }
            }
        }
        #endregion

        #region starting region for adding ITEMNO Property
        /// <summary>
        /// item num for an alternate vendor
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public string ItemNumber
        {
            get {return this._itemNumber;}
            set
            {
                if ((this._itemNumber != value))
                {
                    OnPropertyChanging("ItemNumber", this._itemNumber, "_itemNumber");
                    this._itemNumber = value;
                    OnPropertyChanged("ItemNumber");
                }
            }
        }
        #endregion

        #region starting region for adding vendorNo Property
        /// <summary>
        /// Alternate vendor for an item.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [DisplayColumn("Supplier", 0)]
        public string VendorNumber
        {
            get {return this._vendorNumber;}
            set
            {
                if ((this._vendorNumber != value))
                {
                    OnPropertyChanging("VendorNumber", this._vendorNumber, "_vendorNumber");
                    this._vendorNumber = value;
                    OnPropertyChanged("VendorNumber");
                }
            }
        }
        #endregion

        #region starting region for adding COMMENTS Property
        /// <summary>
        /// Comments about this alternate supplier on this item.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public string Comments
        {
            get {return this._comments;}
            set
            {
                if ((this._comments != value))
                {
                    OnPropertyChanging("Comments", this._comments, "_comments");
                    this._comments = value;
                    OnPropertyChanged("Comments");
                }
            }
        }
        #endregion

        #region starting region for adding ALTERNATEITEMNO Property
        /// <summary>
        /// supplier's part number for this item for Alternate vendor.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [DisplayColumn("Supplier Item #", 4)]
        public string VendorItemNumber
        {
            get {return this._vendorItemNumber;}
            set
            {
                if ((this._vendorItemNumber != value))
                {
                    OnPropertyChanging("VendorItemNumber", this._vendorItemNumber, "_vendorItemNumber");
                    this._vendorItemNumber = value;
                    OnPropertyChanged("VendorItemNumber");
                }
            }
        }
        #endregion

        #region starting region for adding MINORDER Property
        /// <summary>
        /// Minimum order quantity from this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [DisplayColumn("Min Order", 6)]
        public System.Nullable<int> MinOrder
        {
            get {return this._minOrder;}
            set
            {
                if ((this._minOrder != value))
                {
                    OnPropertyChanging("MinOrder", this._minOrder, "_minOrder");
                    this._minOrder = value;
                    OnPropertyChanged("MinOrder");
                }
            }
        }
        #endregion

        #region starting region for adding CASESIZE Property
        /// <summary>
        /// Size of a alternate supplier case for an item.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [DisplayColumn("Case Size", 7)]
        public System.Nullable<int> CaseSize
        {
            get {return this._caseSize;}
            set
            {
                if ((this._caseSize != value))
                {
                    OnPropertyChanging("CaseSize", this._caseSize, "_caseSize");
                    this._caseSize = value;
                    OnPropertyChanged("CaseSize");
                }
            }
        }
        #endregion

        #region starting region for adding PRICESTARTDATE Property
        /// <summary>
        /// Date the currrent alt vendor pricing is expected to expire
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<DateTime> PriceExpiration
        {
            get {return this._priceExpiration;}
            set
            {
                if ((this._priceExpiration != value))
                {
                    OnPropertyChanging("PriceExpiration", this._priceExpiration, "_priceExpiration");
                    this._priceExpiration = value;
                    // The value is stored with its milliseconds removed, so 10:15:30.250 reads
                    // back as 10:15:30. This also happens when OnBlanketPONoChanged copies in a
                    // blanket's expiration date.
                    Utilities.StripMilliseconds(ref _priceExpiration);
                    OnPropertyChanged("PriceExpiration");
                }
            }
        }
        #endregion

        #region starting region for adding COST Property
        /// <summary>
        /// Cost from this alternate supplier for an item.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [DisplayColumn("Cost", 5)]
        public System.Nullable<decimal> Cost
        {
            get {return this._cost;}
            set
            {
                if ((this._cost != value))
                {
                    OnPropertyChanging("Cost", this._cost, "_cost");
                    this._cost = value;
                    OnPropertyChanged("Cost");
                }
            }
        }
        #endregion

        #region starting region for adding BREAKQ1 Property
        /// <summary>
        /// Quantity for discounted Cost1 for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<int> BreakQuantity1
        {
            get {return this._breakQuantity1;}
            set
            {
                if ((this._breakQuantity1 != value))
                {
                    OnPropertyChanging("BreakQuantity1", this._breakQuantity1, "_breakQuantity1");
                    this._breakQuantity1 = value;
                    OnPropertyChanged("BreakQuantity1");
                }
            }
        }
        #endregion

        #region starting region for adding COST1 Property
        /// <summary>
        /// Discounted Cost for a quantity in the break 1 range for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<decimal> Cost1
        {
            get {return this._cost1;}
            set
            {
                if ((this._cost1 != value))
                {
                    OnPropertyChanging("Cost1", this._cost1, "_cost1");
                    this._cost1 = value;
                    OnPropertyChanged("Cost1");
                }
            }
        }
        #endregion

        #region starting region for adding BREAKQ2 Property
        /// <summary>
        /// Quantity for discounted Cost2 for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<int> BreakQuantity2
        {
            get {return this._breakQuantity2;}
            set
            {
                if ((this._breakQuantity2 != value))
                {
                    OnPropertyChanging("BreakQuantity2", this._breakQuantity2, "_breakQuantity2");
                    this._breakQuantity2 = value;
                    OnPropertyChanged("BreakQuantity2");
                }
            }
        }
        #endregion

        #region starting region for adding COST2 Property
        /// <summary>
        /// Discounted Cost for a quantity in the break 2 range for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<decimal> Cost2
        {
            get {return this._cost2;}
            set
            {
                if ((this._cost2 != value))
                {
                    OnPropertyChanging("Cost2", this._cost2, "_cost2");
                    this._cost2 = value;
                    OnPropertyChanged("Cost2");
                }
            }
        }
        #endregion

        #region starting region for adding BREAKQ3 Property
        /// <summary>
        /// Quantity for discounted Cost3 for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<int> BreakQuantity3
        {
            get {return this._breakQuantity3;}
            set
            {
                if ((this._breakQuantity3 != value))
                {
                    OnPropertyChanging("BreakQuantity3", this._breakQuantity3, "_breakQuantity3");
                    this._breakQuantity3 = value;
                    OnPropertyChanged("BreakQuantity3");
                }
            }
        }
        #endregion

        #region starting region for adding COST3 Property
        /// <summary>
        /// Discounted Cost for a quantity in the break 3 range for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<decimal> Cost3
        {
            get {return this._cost3;}
            set
            {
                if ((this._cost3 != value))
                {
                    OnPropertyChanging("Cost3", this._cost3, "_cost3");
                    this._cost3 = value;
                    OnPropertyChanged("Cost3");
                }
            }
        }
        #endregion

        #region starting region for adding BREAKQ4 Property
        /// <summary>
        /// Quantity for discounted Cost4 for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<int> BreakQuantity4
        {
            get {return this._breakQuantity4;}
            set
            {
                if ((this._breakQuantity4 != value))
                {
                    OnPropertyChanging("BreakQuantity4", this._breakQuantity4, "_breakQuantity4");
                    this._breakQuantity4 = value;
                    OnPropertyChanged("BreakQuantity4");
                }
            }
        }
        #endregion

        #region starting region for adding COST4 Property
        /// <summary>
        /// Discounted Cost for a quantity in the break 4 range for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<decimal> Cost4
        {
            get {return this._cost4;}
            set
            {
                if ((this._cost4 != value))
                {
                    OnPropertyChanging("Cost4", this._cost4, "_cost4");
                    this._cost4 = value;
                    OnPropertyChanged("Cost4");
                }
            }
        }
        #endregion

        #region starting region for adding BREAKQ5 Property
        /// <summary>
        /// Quantity for discounted Cost5 for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<int> BreakQuantity5
        {
            get {return this._breakQuantity5;}
            set
            {
                if ((this._breakQuantity5 != value))
                {
                    OnPropertyChanging("BreakQuantity5", this._breakQuantity5, "_breakQuantity5");
                    this._breakQuantity5 = value;
                    OnPropertyChanged("BreakQuantity5");
                }
            }
        }
        #endregion

        #region starting region for adding COST5 Property
        /// <summary>
        /// Discounted Cost for a quantity in the break 5 range for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<decimal> Cost5
        {
            get {return this._cost5;}
            set
            {
                if ((this._cost5 != value))
                {
                    OnPropertyChanging("Cost5", this._cost5, "_cost5");
                    this._cost5 = value;
                    OnPropertyChanged("Cost5");
                }
            }
        }
        #endregion

        #region starting region for adding BREAKQ6 Property
        /// <summary>
        /// Quantity for discounted Cost6 for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<int> BreakQuantity6
        {
            get {return this._breakQuantity6;}
            set
            {
                if ((this._breakQuantity6 != value))
                {
                    OnPropertyChanging("BreakQuantity6", this._breakQuantity6, "_breakQuantity6");
                    this._breakQuantity6 = value;
                    OnPropertyChanged("BreakQuantity6");
                }
            }
        }
        #endregion

        #region starting region for adding COST6 Property
        /// <summary>
        /// Discounted Cost for a quantity in the break 6 range for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<decimal> Cost6
        {
            get {return this._cost6;}
            set
            {
                if ((this._cost6 != value))
                {
                    OnPropertyChanging("Cost6", this._cost6, "_cost6");
                    this._cost6 = value;
                    OnPropertyChanged("Cost6");
                }
            }
        }
        #endregion

        #region starting region for adding SALESTAX Property
        /// <summary>
        /// Indicates if an item is sales taxable for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<short> SalesTaxable
        {
            get {return this._salesTaxable;}
            set
            {
                if ((this._salesTaxable != value))
                {
                    OnPropertyChanging("SalesTaxable", this._salesTaxable, "_salesTaxable");
                    this._salesTaxable = value;
                    OnPropertyChanged("SalesTaxable");
                }
            }
        }
        #endregion

        #region starting region for adding AUTOPURCHASE Property
        /// <summary>
        /// Inidcates if an item is autopurcased for this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<short> AutoPurchase
        {
            get {return this._autoPurchase;}
            set
            {
                if ((this._autoPurchase != value))
                {
                    OnPropertyChanging("AutoPurchase", this._autoPurchase, "_autoPurchase");
                    this._autoPurchase = value;
                    OnPropertyChanged("AutoPurchase");
                }
            }
        }
        #endregion

        #region starting region for adding DISTCOST Property
        /// <summary>
        /// Distribution Cost for an item from this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<decimal> DistCost
        {
            get {return this._distCost;}
            set
            {
                if ((this._distCost != value))
                {
                    OnPropertyChanging("DistCost", this._distCost, "_distCost");
                    this._distCost = value;
                    OnPropertyChanged("DistCost");
                }
            }
        }
        #endregion

        #region starting region for adding UM Property
        /// <summary>
        /// Unit Of Measurement for an item from this alternate supplier.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public string UnitOfMeasure
        {
            get {return this._unitOfMeasure;}
            set
            {
                if ((this._unitOfMeasure != value))
                {
                    OnPropertyChanging("UnitOfMeasure", this._unitOfMeasure, "_unitOfMeasure");
                    this._unitOfMeasure = value;
                    OnPropertyChanged("UnitOfMeasure");
                }
            }
        }
        #endregion

		#region starting region for adding ALTERNATEADDDATE Property
		/// <summary>
		/// Date record was added.
		/// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [global::System.ComponentModel.ReadOnly(true)]
        public System.Nullable<DateTime> AltvendorAdddate
		{
            get {return this._altvendorAdddate;}
			// Audit fields can be set only inside this assembly and are marked ReadOnly for
			// designers.
			internal set
			{
                if ((this._altvendorAdddate != value))
				{
                    OnPropertyChanging("AltvendorAdddate", this._altvendorAdddate, "_altvendorAdddate");
                    this._altvendorAdddate = value;
                    // Milliseconds are removed here as they are for PriceExpiration.
                    Utilities.StripMilliseconds(ref _altvendorAdddate);
                    OnPropertyChanged("AltvendorAdddate");
				}
			}
		}
		#endregion

		#region starting region for adding dbo.ALTERNATEADDUID Property
		/// <summary>
		/// User ID that added this record.
		/// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [global::System.ComponentModel.ReadOnly(true)]
        public string AltvendorAdduid
		{
            get {return this._altvendorAdduid;}
			internal set
			{
                if ((this._altvendorAdduid != value))
				{
                    OnPropertyChanging("AltvendorAdduid", this._altvendorAdduid, "_altvendorAdduid");
                    this._altvendorAdduid = value;
                    OnPropertyChanged("AltvendorAdduid");
				}
			}
		}
		#endregion


		#region starting region for adding dbo.ALTERNATEUPDATEDATE Property
		/// <summary>
		/// Date record was updated in database.
		/// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [global::System.ComponentModel.ReadOnly(true)]
        public System.Nullable<DateTime> AltvendorUpdatedate
		{
            get {return this._altvendorUpdatedate;}
			internal set
			{
                if ((this._altvendorUpdatedate != value))
				{
                    OnPropertyChanging("AltvendorUpdatedate", this._altvendorUpdatedate, "_altvendorUpdatedate");
                    this._altvendorUpdatedate = value;
                    // Milliseconds are removed here as they are for the add date.
                    Utilities.StripMilliseconds(ref _altvendorUpdatedate);
                    OnPropertyChanged("AltvendorUpdatedate");
				}
			}
		}
		#endregion

		#region starting region for adding dbo.ALTERNATEUPDATEUID Property
		/// <summary>
		/// User ID of last record updater.
		/// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [global::System.ComponentModel.ReadOnly(true)]
        public string AltvendorUpdateuid
		{
            get {return this._altvendorUpdateuid;}
			internal set
			{
                if ((this._altvendorUpdateuid != value))
				{
                    OnPropertyChanging("AltvendorUpdateuid", this._altvendorUpdateuid, "_altvendorUpdateuid");
                    this._altvendorUpdateuid = value;
                    OnPropertyChanged("AltvendorUpdateuid");
				}
			}
		}

		#endregion

		#region starting region for adding BLANKETPONO Property
		/// <summary>
		/// Blanket PO number
		/// </summary>
        [global::System.Runtime.Serialization.DataMember]
        [DisplayColumn("Blanket PO #", 2)]
        public System.Nullable<int> BlanketPONo
		{
            get {return this._blanketPONo;}
            set
            {
                if ((this._blanketPONo != value))
                {
                    OnPropertyChanging("BlanketPONo", this._blanketPONo, "_blanketPONo");
                    this._blanketPONo = value;
                    OnPropertyChanged("BlanketPONo");
                    // Runs after the new number is stored and announced, so GetBlanketPO reads the
                    // new blanket. It may then change PriceExpiration, which raises its own
                    // notification.
                    OnBlanketPONoChanged();
                }
            }
        }
        #endregion

        #region starting region for adding BLANKETPONO Property
        /// <summary>
        /// Allow for locating as a substitute
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public System.Nullable<byte> AllowAsSubstitute
        {
            // A byte flag. The list filter keeps only rows whose ALLOWASSUBSTITUTE is 1 when
            // reviewing with alternate suppliers.
            get { return this._allowAsSubstitute; }
            set
            {
                if ((this._allowAsSubstitute != value))
                {
                    OnPropertyChanging("AllowAsSubstitute", this._allowAsSubstitute, "_allowAsSubstitute");
                    this._allowAsSubstitute = value;
                    OnPropertyChanged("AllowAsSubstitute");
                }
            }
        }
        #endregion

        #endregion
        #endregion

		#region STORED INFORMATION
		/// <summary>
		/// Backing fields. Their names are used as strings by the mapper indexer, by
		/// GetPrimaryKeyMember and by the dirty checks, so renaming one means updating each of
		/// those strings.
		/// </summary>
		private int _recNumber;
		private string _itemNumber;
		private string _vendorNumber;
		private string _comments;
		private string _vendorItemNumber;
		private System.Nullable<int> _minOrder;
		private System.Nullable<int> _caseSize;
		private System.Nullable<DateTime> _priceExpiration;
		private System.Nullable<decimal> _cost;
		private System.Nullable<int> _breakQuantity1;
		private System.Nullable<decimal> _cost1;
		private System.Nullable<int> _breakQuantity2;
		private System.Nullable<decimal> _cost2;
        private System.Nullable<int> _breakQuantity3;
		private System.Nullable<decimal> _cost3;
		private System.Nullable<int> _breakQuantity4;
		private System.Nullable<decimal> _cost4;
		private System.Nullable<int> _breakQuantity5;
		private System.Nullable<decimal> _cost5;
		private System.Nullable<int> _breakQuantity6;
		private System.Nullable<decimal> _cost6;
		private System.Nullable<short> _salesTaxable;
		private System.Nullable<short> _autoPurchase;
		private System.Nullable<decimal> _distCost;
		private string _unitOfMeasure;
		private System.Nullable<DateTime> _altvendorAdddate;
		private string _altvendorAdduid;
		private System.Nullable<DateTime> _altvendorUpdatedate;
		private string _altvendorUpdateuid;
		private System.Nullable<int> _blanketPONo;
        private System.Nullable<byte> _allowAsSubstitute;
		#endregion

		#region STARTING AccessToCamelConversion REGION FOR C# PROPERTIES OVERIDE.
		/// <summary>
		/// Used by GetNullAltVendor and kept protected, so other callers use the startTracking
		/// constructor.
		/// </summary>
		protected AltVendor()
			: base() { }

		/// <summary>
		/// startTracking is passed unchanged to the base constructor.
		/// </summary>
		public AltVendor(bool startTracking)
			: base(startTracking) { }

		public override object GetPrimaryKeyValue()
		{
		    return _recNumber;
		}
		/// <summary>
		/// Must match the "_recNumber" case in the indexer, because the mapper finds the key by
		/// this member name.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
		    return "_recNumber";
		}
		#region Wilson/WOR overrides
		/// <summary>
		/// The mapper reads and writes fields by name through this indexer, bypassing the property
		/// setters, so no change events or rules run. Names not listed here are handed to the base
		/// class helpers.
		/// </summary>
		object Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_recNumber":
						return this._recNumber;
					case "_itemNumber":
						return this._itemNumber;
					case "_vendorNumber":
						return this._vendorNumber;
					case "_comments":
						return this._comments;
					case "_vendorItemNumber":
						return this._vendorItemNumber;
					case "_minOrder":
						return this._minOrder;
					case "_caseSize":
						return this._caseSize;
					case "_priceExpiration":
						return this._priceExpiration;
					case "_cost":
						return this._cost;
					case "_breakQuantity1":
						return this._breakQuantity1;
					case "_cost1":
						return this._cost1;
					case "_breakQuantity2":
						return this._breakQuantity2;
					case "_cost2":
						return this._cost2;
					case "_breakQuantity3":
						return this._breakQuantity3;
					case "_cost3":
						return this._cost3;
					case "_breakQuantity4":
						return this._breakQuantity4;
					case "_cost4":
						return this._cost4;
					case "_breakQuantity5":
						return this._breakQuantity5;
					case "_cost5":
						return this._cost5;
					case "_breakQuantity6":
						return this._breakQuantity6;
					case "_cost6":
						return this._cost6;
					case "_salesTaxable":
						return this._salesTaxable;
					case "_autoPurchase":
						return this._autoPurchase;
					case "_distCost":
						return this._distCost;
					case "_unitOfMeasure":
						return this._unitOfMeasure;
					case "_altvendorAdddate":
						return this._altvendorAdddate;
					case "_altvendorAdduid":
						return this._altvendorAdduid;
					case "_altvendorUpdatedate":
						return this._altvendorUpdatedate;
					case "_altvendorUpdateuid":
						return this._altvendorUpdateuid;
					case "_blanketPONo":
						return this._blanketPONo;
					case "_allowAsSubstitute":
						return this._allowAsSubstitute;
					default:
						return IObjectHelperUnknownGet(memberName);
				}
			}
			set
			{
				// While loading, a null value leaves the field at its current value. Outside
				// loading, a null for _recNumber fails the unboxing cast with
				// NullReferenceException, and a boxed value of another numeric type, such as long
				// for an int field, fails with InvalidCastException.
				if(value == null && base.IsLoading)
					return;
				switch (memberName)
				{
					case "_recNumber":
						this._recNumber = (int)value;
						break;
					case "_itemNumber":
						this._itemNumber = (string)value;
						break;
					case "_vendorNumber":
						this._vendorNumber = (string)value;
						break;
					case "_comments":
						this._comments = (string)value;
						break;
					case "_vendorItemNumber":
						this._vendorItemNumber = (string)value;
						break;
					case "_minOrder":
						this._minOrder = (System.Nullable<int>)value;
						break;
					case "_caseSize":
						this._caseSize = (System.Nullable<int>)value;
						break;
					case "_priceExpiration":
						this._priceExpiration = (System.Nullable<DateTime>)value;
						break;
					case "_cost":
						this._cost = (System.Nullable<decimal>)value;
						break;
					case "_breakQuantity1":
						this._breakQuantity1 = (System.Nullable<int>)value;
						break;
					case "_cost1":
						this._cost1 = (System.Nullable<decimal>)value;
						break;
					case "_breakQuantity2":
						this._breakQuantity2 = (System.Nullable<int>)value;
						break;
					case "_cost2":
						this._cost2 = (System.Nullable<decimal>)value;
						break;
					case "_breakQuantity3":
						this._breakQuantity3 = (System.Nullable<int>)value;
						break;
					case "_cost3":
						this._cost3 = (System.Nullable<decimal>)value;
						break;
					case "_breakQuantity4":
						this._breakQuantity4 = (System.Nullable<int>)value;
						break;
					case "_cost4":
						this._cost4 = (System.Nullable<decimal>)value;
						break;
					case "_breakQuantity5":
						this._breakQuantity5 = (System.Nullable<int>)value;
						break;
					case "_cost5":
						this._cost5 = (System.Nullable<decimal>)value;
						break;
					case "_breakQuantity6":
						this._breakQuantity6 = (System.Nullable<int>)value;
						break;
					case "_cost6":
						this._cost6 = (System.Nullable<decimal>)value;
						break;
					case "_salesTaxable":
						this._salesTaxable = (System.Nullable<short>)value;
						break;
					case "_autoPurchase":
						this._autoPurchase = (System.Nullable<short>)value;
						break;
					case "_distCost":
						this._distCost = (System.Nullable<decimal>)value;
						break;
					case "_unitOfMeasure":
						this._unitOfMeasure = (string)value;
						break;
					case "_altvendorAdddate":
						this._altvendorAdddate = (System.Nullable<DateTime>)value;
						break;
					case "_altvendorAdduid":
						this._altvendorAdduid = (string)value;
						break;
					case "_altvendorUpdatedate":
						this._altvendorUpdatedate = (System.Nullable<DateTime>)value;
						break;
					case "_altvendorUpdateuid":
						this._altvendorUpdateuid = (string)value;
						break;
					case "_blanketPONo":
						this._blanketPONo = (System.Nullable<int>)value;
						break;
					case "_allowAsSubstitute":
						this._allowAsSubstitute = (System.Nullable<byte>)value;
						break;
					default:
						IObjectHelperUnknownSet(memberName, value);
						break;
				}
			}
		}
		#endregion WOR overrides
		#endregion ENDING AccessToCamelConversion REGION FOR C# PROPERTIES OVERIDE.

		#region Related Objects
		/// <summary>
		/// Registered once for the class. The AuditHistory getter uses it to fetch the related
		/// TableAuditHistory rows.
		/// </summary>
		private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));

		[Browsable(false)]
        [ReadOnly(true)]
        public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
        {
            get
            {
                // Hidden from browsing and read-only. The list comes from GetRelatedChildList
                // through the registered property.
                return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty);
            }
        }
		#endregion

        /// <summary>
        /// Orders rows by RecNumber alone, so two rows with the same number compare as equal
        /// whatever else differs.
        /// </summary>
        public int CompareTo(AltVendor other)
        {
            return (this._recNumber == other._recNumber) ? 0 :
                    ((this._recNumber > other._recNumber) ? 1 : -1);
        }

        #region Merge Engine
        /// <summary>
        /// Update the item collection with descriptions. Resulting item collection will contian items in the descr dataset.
        /// </summary>
        public class DescriptionMerger : SimpleMergeEngine<AltVendor, INVENTRY>
        {
            /// <summary>
            /// The INVENTRY attached most recently. Later rows matched to the same instance get a
            /// clone of it instead.
            /// </summary>
            private INVENTRY _prev;
            public static IList<AltVendor> DoMerge(IList<AltVendor> leftList, IList<INVENTRY> rightList)
            {
                // Both lists are sorted by ItemNumber with the default string comparer, and the
                // merge compares keys with string.Compare. Both are culture-sensitive, so they
                // agree on the order. Changing one to an ordinal comparison without the other
                // would put them out of step.
                IOrderedEnumerable<AltVendor> leftOrder = leftList.OrderBy(x => x.ItemNumber);
                IOrderedEnumerable<INVENTRY> rightOrder = rightList.OrderBy(x => x.ItemNumber);
                var me = CreateMergeEngine<DescriptionMerger>(leftOrder, rightOrder, (x,y) => string.Compare(x.ItemNumber, y.ItemNumber), null);
                // Only the left rows are changed, and the method returns the caller's own leftList
                // in its original order, not a sorted copy.
                me.DoMerge();
                return leftList;
            }

            /// <summary>
            /// Returning AdvanceFlag.left moves to the next alternate supplier but keeps the same
            /// INVENTRY, so every supplier row for that item matches it. For example, with rows A1
            /// and A2 for item "X", A1 receives X and A2 receives X.Clone().
            /// </summary>
            protected override ListMergeEngine<AltVendor, INVENTRY>.AdvanceFlag MatchedItem(AltVendor leftItem, INVENTRY rightItem)
            {
                String _ = null;
                // Check to see if we're updating the first vendor in a given item group
                // Lots of dupllicate ojects being cloned wastes resources but there are usually only a few elements in a group
                // with extra _primaryvendor pointers inside the objects.
                // The only case where there are going to be many in a group is when paging is on
                if (ReferenceEquals(rightItem, _prev))
                    leftItem.LoadDependencyProperty(INVENTRYObjectProperty, rightItem.Clone(), out _);
                else
                {
                    leftItem.LoadDependencyProperty(INVENTRYObjectProperty, rightItem, out _);
                    _prev = rightItem;
                }
                return AdvanceFlag.left;
            }
        }
	    #endregion
    }
}
