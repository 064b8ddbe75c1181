/*
 * Registers the validation rules of a STATION record and implements many of them as static rule
 * methods. AddBusinessRules attaches each rule to a property name, sometimes with a priority that
 * orders the rules of one property, and links properties so that checking one re-runs the rules of
 * another. Each rule receives the record and a RuleArgs, and reports a problem by returning false
 * with a description and a severity of error, warning or information. The sync rules never fail;
 * they write Crib, Bin and CribBin back so the three stay consistent. Several rules read original
 * field values through IsDirtyField, or count other STATION rows, to decide whether a change is
 * allowed.
 */
namespace ValviVik.CribMaster.Data
{
	using System;
	using System.Collections.Generic;
	using System.Data.SqlClient;
	using System.Reflection;
	using System.Text;
	using System.ComponentModel;
	using Csla;
	using Csla.WORMapper;
	using Csla.Validation;
	using CommonRules = Csla.Validation.CommonRules;
	using Csla.WORMapper.Validation;
	using Csla.WORMapper.Util;	
	using Wilson.ORMapper;
	using ValviVik.CribMaster.Data.Util;
	using ValviVik.CribMaster.Data.NameValueLists;

	public partial class STATION : PersistBase<STATION>, ISupportCustomFields, IActiveRecord, ILinkedFiles, ISimpleTransaction
	{
		/// <summary>
		/// Runs the base registration first, so the base class rules stay in force alongside the
		/// ones added here.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			// Each NullableIntegerMinValue rule puts a lower bound on a nullable integer property;
			// most of these bounds are 0.
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("BinQuantity", 0));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("BinCapacity", 0));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("StationCheckOutTimeLimit", 0));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("ForceOrder", 0));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("MinOrder", 0));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("OverrideOrderQuantity", 0));
			// OverrideOrderPoint is the only property here whose floor is -1 rather than 0.
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("OverrideOrderPoint", -1));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("OverrideAvgLeadTime", 0));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("OverrideMaxLeadTime",0));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("OverrideMonthlyUsage", 0));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("OverrideSafetyStock", 0));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("OverrideExcessFloor", 0));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("CriticalPoint", 0));
			// OverrideDefaultQty has a floor of 1, so 0 breaks the rule.
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("OverrideDefaultQty", 1));
			// The min and max rules together limit Consignment to 0 or 1; a value of 2 breaks the
			// max rule and -1 breaks the min rule.
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new CommonRules.IntegerMinValueRuleArgs("Consignment", 0));
			base.ValidationRules.AddRule(CustomRules.NullableIntegerMaxValue<int>, new CommonRules.IntegerMaxValueRuleArgs("Consignment", 1));

			base.ValidationRules.AddRule(CommonRules.StringRequired, "CribBin");
			base.ValidationRules.AddRule(CommonRules.StringRequired, "Bin");
			// CribBin must contain 2 to 5 digits, a hyphen, then 1 to 12 letters, digits, dollar
			// signs or hyphens, so a value like 12-A5 passes.
			base.ValidationRules.AddRule(CommonRules.RegExMatch, new CommonRules.RegExRuleArgs("CribBin", "[0-9]{2,5}\\-[\\$0-9a-zfA-Z\\-]{1,12}"));

			// SETUP CRIB RULES
			base.ValidationRules.AddRule(CommonRules.MinValue<short>, new CommonRules.MinValueRuleArgs<short>("Crib", 1));
			// SYNC CRIBBIN WITH CRIB & BIN
			base.ValidationRules.AddRule<STATION>(SyncCribBinWithCribAndBin, "CribBin");
			// SYNC CRIB WITH CRIBBIN
			base.ValidationRules.AddRule<STATION>(SyncCribBinWithCrib, "Crib");
			// SYNC BIN WITH CRIBBIN
			base.ValidationRules.AddRule<STATION>(SyncCribBinWithBin, "Bin");
			// SYNC BINSTATIONHISTORY WITH CRIBBIN
			base.ValidationRules.AddRule<STATION>(SyncStationHistoryCribBin, "CribBin");
			// CHECK SECURITY FOR CRIBBIN
			base.ValidationRules.AddRule<STATION>(CheckCribBinPermission, "CribBin");
			// ITEM CHANGE RESTRICTIONS
			base.ValidationRules.AddRule<STATION>(ItemNumberChangeRestriction_Quantity, "Item", 2);
			// The Item rules carry priorities 2 to 8, so the blocking checks run before the
			// history warning and the primary and secondary bin setup. A rule that sets
			// StopProcessing keeps the later Item rules from running.
			base.ValidationRules.AddRule<STATION>(ItemNumberChangeRestriction_OnOrder, "Item", 3);
			base.ValidationRules.AddRule<STATION>(ItemNumberChangeRestriction_InUse, "Item", 4);
			base.ValidationRules.AddRule<STATION>(ItemNumberChangeRestriction_BinType, "Item", 5);
			base.ValidationRules.AddRule<STATION>(ItemNumberChange_Warning, "Item", 6);
			base.ValidationRules.AddRule<STATION>(ItemNumberChange_InitPrimarySecondaryBin, "Item", 7);
			base.ValidationRules.AddRule<STATION>(AllowedItemForPreferredSupplier, "Item", 8);
			// Checking Crib also re-runs the Item rules, because the bin setup rule reads the
			// record's crib object.
			base.ValidationRules.AddDependentProperty("Crib", "Item");
			// BIN QUANTITYCHANGE RULES
			base.ValidationRules.AddRule<STATION>(BinQuantityChangeValid, "BinQuantity", 10);
			// Priority 20 puts the pending-change notice after the changer's own errors and
			// warnings. When BinQuantityChangeValid stops processing, the notice is not shown.
			base.ValidationRules.AddRule<STATION>(BinQuantityChangePending, "BinQuantity", 20);
			// Checking BinQuantityChanger re-runs the BinQuantity rules. The same pair of rules
			// guards AdjustableBinQuantity below.
			base.ValidationRules.AddDependentProperty("BinQuantityChanger", "BinQuantity");
			base.ValidationRules.AddRule<STATION>(BinQuantityChangeValid, "AdjustableBinQuantity", 10);
			base.ValidationRules.AddRule<STATION>(BinQuantityChangePending, "AdjustableBinQuantity", 20);
			base.ValidationRules.AddDependentProperty("BinQuantityChanger", "AdjustableBinQuantity");
			// ADD PRICETYPE RULES
			base.ValidationRules.AddRule<STATION>(FIFOTrackingRestrictions, "FIFOTrackingOption");
			// The FIFO restrictions are checked again whenever either the tracking option or the
			// price type changes.
			base.ValidationRules.AddRule<STATION>(FIFOTrackingRestrictions, "PriceType");
			// ADD BINTYPE RULES
			base.ValidationRules.AddRule<STATION>(CheckBinType, "BinType");
			// ADD PRIMARY CRIB BIN VALIDATIONS
			base.ValidationRules.AddRule<STATION>(WarnPrimaryCribBinPromotion, "BinType");
			base.ValidationRules.AddDependentProperty("Crib", "BinType");
			// The PrimaryCribBin rules run in the order 1 to 3. They are re-checked when Item or
			// BinType changes.
			base.ValidationRules.AddRule<STATION>(PrimaryCribBinNotAllowed, "PrimaryCribBin", 1);
			base.ValidationRules.AddRule<STATION>(PrimaryCribBinRequired, "PrimaryCribBin", 2);
			base.ValidationRules.AddRule<STATION>(PrimaryCribBinMustMatchItem, "PrimaryCribBin", 3);
			base.ValidationRules.AddDependentProperty("Item", "PrimaryCribBin");
			base.ValidationRules.AddDependentProperty("BinType", "PrimaryCribBin");
			// BIN FORCEORDER RULES
			base.ValidationRules.AddRule<STATION>(WarnForceOrderNotCaseSize, "ForceOrder");
			// BIN CONSIGNMENT RULES
			base.ValidationRules.AddRule<STATION>(ConsignmentChangeRestriction, "Consignment", 1);
			base.ValidationRules.AddRule<STATION>(WarnConsignmentChangeSecondaryBin, "Consignment", 2);
			base.ValidationRules.AddRule<STATION>(WarnConsignmentChange, "Consignment", 3);
			base.ValidationRules.AddDependentProperty("ConsignmentOption", "Consignment");
			// BIN CONSIGNMENTOPTION RULES
			base.ValidationRules.AddRule<STATION>(ConsignmentOptionChangeRestriction, "ConsignmentOption", 1);
			base.ValidationRules.AddRule<STATION>(ConsignmentOptionChangeNotification, "ConsignmentOption", 2);
			// The true argument makes the link work both ways, so checking ConsignmentOption and
			// checking Consignment each re-run the other's rules.
			base.ValidationRules.AddDependentProperty("ConsignmentOption", "Consignment", true);
			base.ValidationRules.AddDependentProperty("PriceType", "ConsignmentOption");
			// OVERRIDE VENDOR NUMBER VALIDATIONS
			base.ValidationRules.AddRule<STATION>(CheckOvrAltVendor, "OvrAltVendorNo");
			base.ValidationRules.AddRule<STATION>(AllowedOvrVendorSiteID, "OvrAltVendorNo");
			// Checking Crib, BinType or Item re-runs the override vendor rules.
			base.ValidationRules.AddDependentProperty("Crib", "OvrAltVendorNo");
			base.ValidationRules.AddDependentProperty("BinType", "OvrAltVendorNo");
			base.ValidationRules.AddDependentProperty("Item", "OvrAltVendorNo");
			// STOCKFROMCRIBBIN VALIDATIONS
			base.ValidationRules.AddRule<STATION>(StockFromCribBinNotAllowed, "StockFromCribBin", 1);
			// StockFromCribBin is re-checked when Item changes, so the item match stays current.
			base.ValidationRules.AddRule<STATION>(StockFromCribBinMustMatchItem, "StockFromCribBin", 2);
			base.ValidationRules.AddDependentProperty("Item", "StockFromCribBin");
			// SET DEFAULT COUNT TYPE
			base.ValidationRules.AddRule<STATION>(SetDefaultCountType, "BinType");
			// DEFAULT TO STATIONMAXCHECKOUTTIMELIMIT
			base.ValidationRules.AddRule<STATION>(MaxCheckoutTimeLimit, "StationCheckOutTimeLimit");
			// ORDERCHANGE RULE
			base.ValidationRules.AddRule<STATION>(EnforceOneLotperBin, "StationLotNo");
		}

		/// <summary>
		/// Blocks assigning a lot to a lot-tracked bin that already holds stock, unless a lot is
		/// being set for the first time. In that first-time case it only warns the user to confirm.
		/// </summary>
		protected static bool EnforceOneLotperBin(STATION target, RuleArgs e)
		{
			bool isValid = true;
			// When the SKIPONELOTPERBINRULE flag is set in the local context, the whole check is
			// skipped and the rule always passes.
			if (!Csla.WORMapper.AutoLocalContext<bool>.GetCurrent("SKIPONELOTPERBINRULE"))
			{
				//speed up rules for Imports
				if (target.IsTrackLotNumber && target.StationLotNo.GetValueOrDefault(0) != 0)
				{
					if (target.BinQuantity > 0)
					{
						object oldValue;
						// The warning path is taken only when the lot field changed from null or
						// 0. Any other case with stock in the bin, such as replacing one nonzero
						// lot with another, falls to the error below.
						if (target.IsDirtyField("_stationLotNo", out oldValue) && (oldValue == null || (int)oldValue == 0))
						{
							StringBuilder message = new StringBuilder();
							string newLotNumberString = LotNumber.GetField<string>("LotNumber", target.StationLotNo);
							// Finds the most recent transaction for this item that carries a lot,
							// ordered by TRANSDATE descending.
							TRANS firstBinTrans = TRANS.GetFirst("ITEM={0} AND LOTNO IS NOT NULL", "TRANSDATE DESC", target.Item);
							// The first sentence is added only when that transaction's lot differs
							// from the new one. The confirmation sentence is always appended.
							if ((firstBinTrans != null) && (firstBinTrans.LotNo != target.StationLotNo))	//if no differing lot number is found for this bin, don't throw the trans data message warning
							{
								message.AppendFormat("The last transaction from this bin is associated to Lot {0}\r\nAre you sure that you want to assign Lot {1} to the items in this bin?", LotNumber.GetField<string>("LotNumber", firstBinTrans.LotNo), newLotNumberString);
							}
							message.AppendFormat("\r\nWarning: Please confirm that all of the items in this bin are part of Lot {0} before clicking OK.\r\nClicking OK will now associate the entire bin quantity to Lot {0}", newLotNumberString);
							e.Description = message.ToString();
							// Reported as a warning, so the user can confirm and continue.
							e.Severity = RuleSeverity.Warning;
							isValid = false;
						}
						else
						{
							// Reported as an error because the bin holds quantity that this change
							// cannot tie to the lot.
							e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_BIN_0_CONTAINSQUANTITYNOTASSOCIATEDTOLOTNUMBER, target.CribBin);
							e.Severity = RuleSeverity.Error;
							isValid = false;
						}
					}
				}
			}

			return isValid;
		}

		/// <summary>
		/// Splits CribBin into its crib and bin parts and writes them into Crib and Bin. It always
		/// returns true.
		/// </summary>
		protected static bool SyncCribBinWithCribAndBin(STATION target, RuleArgs e)
		{
			bool isValid = true;  // always valid

			// CRIB FROM CRIBBIN
            if (target.Crib != CribOf(target.CribBin))
            {
                // The comparison first means Crib is assigned only when it differs from the crib
                // derived from CribBin.
                target.Crib = (short)CribOf(target.CribBin);
            }

            // BIN FROM CRIBBIN
            if (string.Compare(target.Bin, BinOf(target.CribBin)) != 0)
            {
                target.Bin = BinOf(target.CribBin);
            }

			return isValid;
		}

		/// <summary>
		/// When Crib changes, this rebuilds CribBin from the new crib and the bin part of the
		/// current CribBin. It does nothing while Bin is empty.
		/// </summary>
		protected static bool SyncCribBinWithCrib(STATION target, RuleArgs e)
		{
			bool isValid = true;  // always valid

            // UPDATE CRIBBIN IF CRIB CHANGED
            if (target.Crib != CribOf(target.CribBin) && !string.IsNullOrEmpty(target.Bin))
            {
                target.CribBin = GetCribBin(target.Crib, BinOf(target.CribBin));
            }

			return isValid;
		}

		/// <summary>
		/// When Bin no longer matches the bin part of CribBin, this rebuilds CribBin from the
		/// current Crib and Bin. It always passes.
		/// </summary>
		protected static bool SyncCribBinWithBin(STATION target, RuleArgs e)
		{
			bool isValid = true;

            if (string.Compare(target.Bin, BinOf(target.CribBin)) != 0)
            {
                target.CribBin = GetCribBin(target.Crib, target.Bin);
            }

			return isValid;
		}

		/// <summary>
		/// Copies CribBin into the station history record. This happens only for an existing
		/// station whose history field is already held by the field manager, and only when that
		/// history is itself new.
		/// </summary>
		protected static bool SyncStationHistoryCribBin(STATION target, RuleArgs e)
		{
			bool isValid = true;

            // SYNC STATION HISTORY CRIBBIN
            if (!target.IsNew && target.FieldManager.FieldExists(StationHistoryObjectProperty))
            {
                StationHistory history = target.StationHistory;
				if (history !=null && history.IsNew)
                   history.CribBin = target.CribBin;
            }

			return isValid;
		}

		/// <summary>
		/// Requires the Add Crib/Bin permission for the crib taken from CribBin. It applies only
		/// when CribBin is set and the record is new or its CribBin field has changed.
		/// </summary>
		protected static bool CheckCribBinPermission(STATION target, RuleArgs e)
		{
			bool isValid = true;
			
			if (!string.IsNullOrEmpty(target.CribBin) && (target.IsNew || target.IsDirtyField("_cribBin")))
			{
                // The check runs only in interactive sessions. It is skipped when the code runs
                // away from the client while a transaction is already in progress for this schema
                // category.
                if (ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.IsInteractive && !(ApplicationContext.LogicalExecutionLocation != ApplicationContext.LogicalExecutionLocations.Client && TransactionContext.GetTransactionContext(_SchemaCategory.ToString()).TransactionInProgress))
				{
                    if (!ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Crib/Bin:Add Crib/Bin", CribOf(target.CribBin)))
					{
						e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_PERMISSION_0_REQUIREDFORCRIBBIN_1, "Crib/Bin:Add Crib/Bin", target.CribBin);
						isValid = false;
					}
				}
			}

			return isValid;
		}

		/// <summary>
		/// Refuses an item change on an existing record only when both the quantity and the bin
		/// quantity are above 0. It reads the backing fields directly.
		/// </summary>
		protected static bool ItemNumberChangeRestriction_Quantity(STATION target, RuleArgs e)
		{
			bool isValid = true;

            // CANNOT CHANGE ITEMNUMBER FROM ONE TO ANOTHER IF QUANTITY STILL EXISTS
            if (!target.IsNew && target.IsDirtyProperty("Item"))
            {
                if (target._quantity.GetValueOrDefault(0) > 0 && target._binQuantity.GetValueOrDefault(0) > 0)
                {
                    e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_BIN_0_STILLCONTAINS_1_ITEMSITEMNUMBERCANNOTBECHANGED, target.CribBin, target.Quantity);
                    isValid = false;
                }
            }

			return isValid;
		}
        
        /// <summary>
        /// Refuses an item change while OnOrder is above 0, where a null OnOrder counts as 0. It
        /// stops the remaining Item rules.
        /// </summary>
        protected static bool ItemNumberChangeRestriction_OnOrder(STATION target, RuleArgs e)
		{
			bool isValid = true;

            // CANNOT CHANGE ITEMNUMBER FROM ONE TO ANOTHER IF ITEMS ARE CURRENTLY "ONORDER"
            if (!target.IsNew && target.IsDirtyProperty("Item"))
            {
                long onOrder = target.OnOrder.GetValueOrDefault();
                if (onOrder > 0)
                {
                    e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_BIN_0_STILLHAS_1_ITEMSONORDERITEMNUMBERCANNOTBECHANGED, target.CribBin, target.OnOrder);
                    e.StopProcessing = true;
                    isValid = false;
                }
            }

			return isValid;
		}

		protected static bool ItemNumberChangeRestriction_InUse(STATION target, RuleArgs e)
		{
			bool isValid = true;

            // CANNOT CHANGE ITEMNUMBER IF THERE ARE PENDING ITEM ISSUES
            if (!target.IsNew && target.IsDirtyProperty("Item"))
            {
                // CanChangeItemNumber(true) also requires that the CribBin key can be deleted, so
                // a bin with remaining references fails here even when its quantities are 0.
                if (!target.CanChangeItemNumber(true))
                {
                    e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_BIN_0_ISINACTIVEUSEITEMNUMBERCANNOTBECHANGED, target.CribBin);
                    e.StopProcessing = true;
                    isValid = false;
                }
            }

			return isValid;
		}

		/// <summary>
		/// For an existing primary bin whose item changes while its bin type stays the same, counts
		/// the other stations that name this CribBin as their PRIMARYCRIBBIN. Any such reference
		/// blocks the change.
		/// </summary>
		protected static bool ItemNumberChangeRestriction_BinType(STATION target, RuleArgs e)
		{
			bool isValid = true;

            // DON'T ALLOW CHANGE IF:
            // -PRIMARY --> AND QTY REFERENCES EXIST
            if (!target.IsNew &&
                target.IsDirtyProperty("Item") &&
                target.IsBinType(BinTypes.Primary) &&
                !target.IsDirtyProperty("BinType"))   // no need to validate the additional restrictions if change is in effect
            {
                int referencesCnt = STATION.Count("PRIMARYCRIBBIN = {0}", target.CribBin);
                
                if (referencesCnt > 0)
                {
                    e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_CANNOTCHANGEPRIMARYBINTYPEORITEM, referencesCnt);
                    e.StopProcessing = true;
                    isValid = false;
                }
            }

			return isValid;			
		}

		/// <summary>
		/// For new records, or when Item changes, runs the primary and secondary bin setup against
		/// the crib object. It skips temporary bins and a missing crib, and passes on the setup's
		/// failure message.
		/// </summary>
		protected static bool ItemNumberChange_InitPrimarySecondaryBin(STATION target, RuleArgs e)
		{
			bool isValid = true;

			// ITEM CHANGE
			if ((target.IsNew || target.IsDirtyProperty("Item")) && !target.IsBinType(BinTypes.Temporary))
			{
				if (target.CribObject != null)  // if the crib is nonexistent, it will be caught in CRIB RULES
				{
					string msg;
					if (!InitPrimarySecondaryBin(target.CribObject, target, out msg))
					{
						e.Description = msg;
						e.StopProcessing = true;
						isValid = false;
					}
				}
			}

			return isValid;
		}

		/// <summary>
		/// Warns that usage history will be reset when an existing record's item changes from a
		/// non-empty value. A first assignment from null or empty gives no warning.
		/// </summary>
		protected static bool ItemNumberChange_Warning(STATION target, RuleArgs e)
		{
			bool isValid = true;

            // INFORM USER THAT THE HISTORY INFORMATION WILL BE CLEARED
            object oldValue;
            if (!target.IsNew && target.IsDirtyField("_item", out oldValue) && oldValue != null && !string.Empty.Equals(oldValue))
            {
                e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_ITEMNUMBERFORBIN_0_HASBEENCHANGEDALLUSAGEHISTORYFORTHISBINWILLBERESET, target.CribBin);
                e.Severity = RuleSeverity.Warning;
                isValid = false;
            }

			return isValid;
		}

		/// <summary>
		/// Relays the broken rules of a pending BinQuantityChanger. Errors take precedence; if the
		/// changer is valid, only its warnings are reported. Processing stops either way.
		/// </summary>
		protected static bool BinQuantityChangeValid(STATION target, RuleArgs e)
		{
			bool isValid = true;

			// BIN QUANTITY CHANGER
			if (target.BinQuantityChanger != null && (!target.BinQuantityChanger.IsValid || target.BinQuantityChanger.BrokenRulesCollection.WarningCount > 0))
			{
				if (!target.BinQuantityChanger.IsValid)
				{
					e.Description = target.BinQuantityChanger.BrokenRulesCollection.ToString(RuleSeverity.Error);
					e.Severity = RuleSeverity.Error;
				}
				else
				{
					e.Description = target.BinQuantityChanger.BrokenRulesCollection.ToString(RuleSeverity.Warning);
					e.Severity = RuleSeverity.Warning;
				}
				e.StopProcessing = true;
				isValid = false;
			}

			return isValid;
		}

		/// <summary>
		/// Reports any pending quantity change, without blocking it. For serialized items it warns
		/// that the change happens only through a transaction. Otherwise it gives an information
		/// message, where a null BinQuantity shows as 0: for example "from 0 to 5" when the new
		/// quantity is 5.
		/// </summary>
		protected static bool BinQuantityChangePending(STATION target, RuleArgs e)
		{
			bool isValid = true;

			// BIN QUANTITY CHANGER(WARNING ONLY)
			if (target.BinQuantityChanger != null)
			{
				// SERIALIZED ITEMS CAN CHANGE VIA TRANSACTION ONLY
				if (target.IsSerialized)
				{
					e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_DSCRPTRANSACTIONOF_0_PENDINGSERIALIZEDITEMBINQUANTITYWILLNOTBECHANGED, target.BinQuantityChanger.AdjustmentAmount);
					e.Severity = RuleSeverity.Warning;
				}
				else
				{
					e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_BINQUANTITYCHANGEFROM_0_TO_1_PENDING, target.BinQuantity.GetValueOrDefault(0), target.BinQuantityChanger.NewBinQuantity);
					e.Severity = RuleSeverity.Information;
				}
				isValid = false;
			}

			return isValid;
		}


        /// <summary>
        /// True for new records, records without a CribBin, or records whose quantity and bin
        /// quantity are both 0. When bCheckReferences is set, CanDeleteKey(CribBin) must also pass.
        /// </summary>
        public bool CanChangeItemNumber(bool bCheckReferences)
        {
            return (IsNew || string.IsNullOrEmpty(CribBin) || (_quantity.GetValueOrDefault(0) == 0 &&
                _binQuantity.GetValueOrDefault(0) == 0 && (!bCheckReferences || CanDeleteKey(CribBin))));
        }

		/// <summary>
		/// FIFO pricing, or active FIFO tracking, needs FIFO enabled in the global settings and a
		/// non-serialized item. The else-if order reports only the first failing reason.
		/// </summary>
		protected static bool FIFOTrackingRestrictions(STATION target, RuleArgs e)
		{
			bool isValid = true;

            if (target.IsPriceType(PriceTypes.FIFO) || target.FIFOTrackingOption == (byte)FIFOTrackingFlags.Active)
            {
                if (!GlobalSettingsCache.IsFIFOEnabled)
                {
                    e.Description = ValviVik.CribMaster.Data.Properties.Resource.IDS_FICOCOSTACCOUNTINGISNOTENABLEDINTHISDATABASE;
                    isValid = false;
                }
                else if (target.IsSerialized)
                {
                    e.Description = ValviVik.CribMaster.Data.Properties.Resource.IDS_FICOTRACKINGISNOTSUPPORTEDFORSERIALIZEDITEMS;
                    isValid = false;
                }
            }

			return isValid;
		}

		/// <summary>
		/// First checks that the crib allows the bin type, where a null BinType counts as 0. For an
		/// existing record whose bin type was previously Primary, it then counts the stations that
		/// reference this CribBin with BINTYPE 3, and any such reference blocks the change.
		/// </summary>
		protected static bool CheckBinType(STATION target, RuleArgs e)
		{
			bool isValid = true;

			if (!ValviVik.CribMaster.Data.Crib.IsBinTypeAllowed(target.Crib, (BinTypes)target.BinType.GetValueOrDefault()))
			{
				e.Severity = RuleSeverity.Error;
				e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_BINTYPECANNOTBEUSED, BinTypeList.GetDescription((int)target.BinType.GetValueOrDefault()), (Int16)target.Crib);
				e.StopProcessing = true;
				isValid = false;
			}
			else
			{
				object oldValue;

				if (!target.IsNew)
				{
					if (target.IsDirtyField("_binType", out oldValue))
					{
						// Only an original value that belongs to BinTypes is converted and
						// compared; any other original value skips the reference count.
						if (oldValue != null && Enum.IsDefined(typeof(BinTypes), oldValue))
                        {
                            // only checked for changes
							BinTypes currentValue = (BinTypes)Enum.ToObject(typeof(BinTypes), oldValue);

							if (currentValue == BinTypes.Primary)
							{
								int referencesCnt = STATION.Count("PRIMARYCRIBBIN = {0} AND BINTYPE={1}", target.CribBin, 3);
								if (referencesCnt > 0)
								{
									e.Severity = RuleSeverity.Error;
									e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_CANNOTCHANGEPRIMARYBINTYPEORITEM, referencesCnt);
									e.StopProcessing = true;
									isValid = false;
								}
							}
						}
					}
				}
			}

			return isValid;
		}

		/// <summary>
		/// Warns, without blocking, when an existing record's bin type changes to Primary while
		/// other stations with the same item and crib have BINTYPE 2. The count appears in the
		/// message.
		/// </summary>
		protected static bool WarnPrimaryCribBinPromotion(STATION target, RuleArgs e)
		{
            // WARN USER WHEN THIS RECORD IS ABOUT TO BE PROMOTED TO A PRIMARY CRIBBIN WHILE REFERENCES EXIST
            bool isValid = true;

            if ( target.IsNew==false)
            {
                object oldBinType;
                if (target.IsDirtyField("_binType", out oldBinType) && target.IsBinType(BinTypes.Primary))
                {
                    int referencesCnt = STATION.Count("ITEM = {0} AND BINTYPE={1} AND CRIB={2}", target.Item, 2, target.Crib);
                    if (referencesCnt > 0)
                    {
                        e.Severity = RuleSeverity.Warning;
                        e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_WARN_PRIMARYCRIBBINPROMOTION, target.CribBin, target.Crib, referencesCnt);
                        isValid = false;
                    }
                }
            }
			return isValid;
		}

		/// <summary>
		/// Warns when ForceOrder is not a multiple of the primary vendor's case size. For example,
		/// a ForceOrder of 10 with a case size of 4 leaves a remainder of 2 and warns, while 12
		/// does not.
		/// </summary>
		protected static bool WarnForceOrderNotCaseSize(STATION target, RuleArgs e)
		{
			bool isValid = true;

			// The checks for a primary vendor and a positive case size come before the modulo, so
			// a missing or zero case size never reaches the division.
			if (target._forceOrder.HasValue && target._forceOrder > 0 && target.PrimaryVendor != null && target.PrimaryVendor.CaseSize.HasValue && target.PrimaryVendor.CaseSize > 0 && (target._forceOrder % target.PrimaryVendor.CaseSize) != 0)
			{
				e.Severity = RuleSeverity.Warning;
				e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_FORCEORDERQUANTITYISNOTAMULTIPLEOFCASESIZE_0, target.PrimaryVendor.CaseSize);
				isValid = false;
			}

			return isValid;
		}
	}
}
