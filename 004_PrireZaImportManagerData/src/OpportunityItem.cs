/*
 * Holds one line item of an opportunity as a CSLA business object that Wilson ORMapper loads and
 * saves through the IObjectHelper indexer, which reads and writes the private fields by their
 * field-name strings. Each public property setter does nothing when the new value equals the old
 * one; otherwise it wraps the field write in OnPropertyChanging and OnPropertyChanged. The indexer
 * writes fields directly and raises no notification. AddBusinessRules attaches static rule methods
 * that read properties by name through CallByName, flag missing or zero sizing values, require
 * ProLock values when pushover is set, and warn when a size differs from the linked pSalesItem.
 * UpdateSizingWithSalesItem copies sizing from a chosen pSalesItem and rebuilds the
 * OpportunityItemDetail child list from that item's SalesItemDetail rows, and
 * OpportunityItemExists looks for a matching item in the same opportunity.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Csla;
using Csla.Validation;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;
using PrireZa.ImportManager.Data.Interfaces;
using ValviVik.CribMaster.Localization;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.BOL;

namespace PrireZa.ImportManager.Data
{
    /// <summary>
    /// Serializable is needed so the CSLA data portal can copy the object across its boundary, and
    /// DataObject(true) exposes the class to designers that look for data source types; the
    /// DatabaseKey attribute passes the string as it stands to the WORMapper layer.
    /// </summary>
    [Serializable]
    [DataObject(true)]
    [Csla.WORMapper.Util.DatabaseKey("Pending")]
    public class OpportunityItem : PersistBase<OpportunityItem>, IHaveSizeAttributes, IObjectHelper, IComparable<OpportunityItem>
    {
        #region Business Methods
    
        /// <summary>
        /// Runs when a new object is created through the data portal, after the base class has set
        /// up its defaults.
        /// </summary>
        protected override void DataPortal_Create()
        {
            // The base call must come first so its initialisation does not overwrite the capacity
            // set on the next line.
            base.DataPortal_Create();
            // Starting the capacity at 1 lets a new item pass both the NonZeroValue rule and the
            // minimum-value rule of 1 attached to PLMaxLockerCapacity. The default int value of 0
            // would fail both rules at once. The value goes through the property setter, so change
            // notification and rule checks run for it.
            this.PLMaxLockerCapacity = 1;
        }

        /// <summary>
        /// Adds nothing to the base update; the persistence work for this object lives entirely in
        /// PersistBase.
        /// </summary>
        protected override void DataPortal_Update()
        {
            base.DataPortal_Update();
        }

        #region Private Fields

        private static PropertyInfo<WORMapperBusinessListBase<OpportunityItemDetail>> ProStockLockerSizingCollectionProperty = RegisterProperty<WORMapperBusinessListBase<OpportunityItemDetail>>(new PropertyInfo<WORMapperBusinessListBase<OpportunityItemDetail>>("ProStockLockerSizeCollection"));
        
        /// <summary>
        /// Backing fields for the mapped columns; the indexer near the end of the class reads and
        /// writes them by these exact names, so renaming a field means changing its case labels
        /// there and any mapping that uses the name.
        /// </summary>
        private int _opportunityItemID;
        private int _opportunityID;
        private int _salesItemID;
        private string _currentUsage;
        private string _defaultIssueQty;
        private string _customerItemNumber;
        private string _endUserNumber;
        private string _biWeeklyReplen;
        private string _weeklyReplen;
        /// <summary>
        /// Nullable so that "no override" (null) can be told apart from an override of 0;
        /// GetWeeklyReplenValue uses the override only when it has a value.
        /// </summary>
        private int? _ovrWeeklyReplen;
        private string _weeklyReplen2x;
        private string _weeklyReplen3x;
        private string _weeklyReplen4x;
        private string _weeklyReplen5x;
        private string _pSWeeklyBinsNeeded;
        private string _pSBiWeeklyBinsNeeded;
        private string _pSWeekly2xBinsNeeded;
        private string _pSWeekly3xBinsNeeded;
        private string _pSWeekly4xBinsNeeded;
        private string _pSWeekly5xBinsNeeded;
        private string _tBWeeklyCoilsNeeded;
        private string _tBBiWeeklyCoilsNeeded;
        private string _tBWeekly2xCoilsNeeded;
        private string _tBWeekly3xCoilsNeeded;
        private string _tBWeekly4xCoilsNeeded;
        private string _tBWeekly5xCoilsNeeded;
        private string _wSBinSizeWeekly;
        private string _wSBinSizeBiWeekly;
        private string _wSBinSize2xWeekly;
        private string _wSBinSize3xWeekly;
        private string _wSBinSize4xWeekly;
        private string _wSBinSize5xWeekly;
        private string _wSWeeklyBinsNeeded;
        private string _wSBiWeeklyBinsNeeded;
        private string _wSWeekly2xBinsNeeded;
        private string _wSWeekly3xBinsNeeded;
        private string _wSWeekly4xBinsNeeded;
        private string _wSWeekly5xBinsNeeded;
        private string _pLWeeklyBinsNeeded;
        private string _pLBiWeeklyBinsNeeded;
        private string _pLWeekly2xBinsNeeded;
        private string _pLWeekly3xBinsNeeded;
        private string _pLWeekly4xBinsNeeded;
        private string _pLWeekly5xBinsNeeded;
        private string _manufacturerName;
        private string _mfrPartNumber;
        private string _itemdescription;
        private string _pSBinSize;
        private string _tBCoilSize;
        private string _tBCoilSlot;
        private string _tBAccessories;
        private int _tBType;
        private string _pLLockerSize;
        /// <summary>
        /// Set to 1 in DataPortal_Create and copied from the sales item in
        /// UpdateSizingWithSalesItem; a value of 0 triggers the NonZeroValue warning.
        /// </summary>
        private int _pLMaxLockerCapacity;
        private string _defaultIssueType;
        /// <summary>
        /// RepositoryValueDifferent compares against the repository only when this status equals 1
        /// and a sales item is linked; any other value, including null, skips that comparison.
        /// </summary>
        private byte? _salesItemStatusNo;
        private string _notes;
        private bool? _wSSizingComplete;
        private bool? _pSSizingComplete;
        private bool? _plPushover;
        private bool? _pSPieBin;
        private bool? _usePSLocker;
        private string _psLockerSizeType;
        private int? _psNoOfLockers;
        private bool? _tBRiser;
        private bool? _tBFlipBar;
        private bool? _tBVerticalPartition;
        private decimal? _itemLength;
        private decimal? _itemWidth;
        private decimal? _itemHeight;
        private decimal? _itemWeight;
        #endregion
        #region Public

        /// <summary>
        /// Update OpportunityItem Sizing After Sales Item is selected
        /// </summary>
        /// <param name="psalesitem"></param>
        public void UpdateSizingWithSalesItem(pSalesItem psalesitem)
        {
            // Each assignment goes through the property setter, so it raises change notification
            // and rule checks for the property, and it does nothing when the value is already
            // equal. Only the fields listed here are copied; properties such as PLPushover,
            // UsePSLocker and TBType keep their current values.
            this.PLLockerSize = psalesitem.PLLockerSize;
            this.PLMaxLockerCapacity = psalesitem.PLMaxLockerCapacity;
            this.PSBinSize = psalesitem.PSBinSize;
            this.TBCoilSlot = psalesitem.TBCoilSlot;
            this.TBCoilSize = psalesitem.TBCoilSize;
            this.PSPieBin = psalesitem.PSPieBin;
            // Setting SalesItemID here also lets RepositoryValueDifferent find this sales item
            // later, as long as SalesItemStatusNo is 1.
            this.SalesItemID = psalesitem.SalesItemID;
            this.TBRiser = psalesitem.TBRiser;
            this.TBFlipBar = psalesitem.TBFlipBar;
            this.TBVerticalPartition = psalesitem.TBVerticalPartition;
            this.Notes = psalesitem.Notes;

            // Clearing before the loop makes the child list end up holding only the details of the
            // selected sales item. If the query below returns no rows, the list is left empty.
            this.OpportunityItemDetailList.Clear();
            // The filter uses a {0} placeholder that is filled from the trailing argument, so the
            // query is parameterised by psalesitem.SalesItemID rather than built by string
            // concatenation; the empty string is passed as the second argument.
            var soitemdetails = SalesItemDetail.GetReadOnlyList("SalesItemID = {0}", "", psalesitem.SalesItemID);
            foreach (var itm in soitemdetails)
            {
                // CreateChild gives a new child object, which is added to this parent's list
                // below, so saving the parent also carries these rows through the child list.
                var soitemdetail = OpportunityItemDetail.CreateChild();
                soitemdetail.PSLockerSize = itm.PSLockerSize;
                soitemdetail.PSMaxLockerCapacity = itm.PSMaxLockerCapacity;
                soitemdetail.PSBinSize = itm.PSBinSize;
                // Keeps a link from each new detail back to the SalesItemDetail it was copied
                // from, alongside the locker, bin and coil sizing values.
                soitemdetail.SalesItemDetailID = itm.SalesItemDetailID;
                soitemdetail.TBCoilSize = itm.TBCoilSize;
                soitemdetail.TBCoilSlot = itm.TBCoilSlot;
                soitemdetail.WSBinSize = itm.WSBinSize;
                soitemdetail.WSMaxBinCapacity = itm.WSMaxBinCapacity;
                // Children are added in the order the read-only list returns them, one per
                // SalesItemDetail row; for example, a sales item with three detail rows yields
                // three new children.
                this.OpportunityItemDetailList.Add(soitemdetail);
            }
        
        }

        /// <summary>
        /// Re-runs every validation rule registered in AddBusinessRules for this object, so each
        /// broken rule's Warning or Error severity is refreshed.
        /// </summary>
        public void ShowIndicator()
        {
            this.ValidationRules.CheckRules();
        }

        /// <summary>
        /// Returns the override when one is set, otherwise the stored weekly replen text converted
        /// to an int. For example, with OvrWeeklyReplen 5 the result is 5 whatever WeeklyReplen
        /// holds. With OvrWeeklyReplen null and WeeklyReplen "12" the result is 12. Convert.ToInt32
        /// returns 0 for a null string and throws FormatException for text that is not an integer,
        /// such as "12.5" or "abc".
        /// </summary>
        public int GetWeeklyReplenValue()
        {
            return this.OvrWeeklyReplen.HasValue ? this.OvrWeeklyReplen.Value : Convert.ToInt32(this.WeeklyReplen);
        }


        #endregion

        #region Public Properties
        /// <summary>
        /// Builds its result on every read by calling OpportunityItemDetail.GetList with a filter,
        /// rather than reading OpportunityItemDetailList. Detail rows that have only been added to
        /// the child list in memory therefore do not appear here unless GetList itself sees them.
        /// </summary>
        public WORMapperBusinessListBase<OpportunityItemDetail> ProStockLockerSizingCollection
        {
            get
            {
                // The filter keeps only rows for this OpportunityItemID that have a positive
                // PSMaxLockerCapacity and a non-null PSLockerSize. MustHaveSizingInformation
                // counts this result, so a row with capacity 0 or with no locker size does not
                // count as sizing information.
                return OpportunityItemDetail.GetList("OpportunityItemID = {0} AND PSMaxLockerCapacity > 0 AND PSLockerSize IS NOT NULL", "", this.OpportunityItemID);
            }
        
        }
        #endregion

        /// <summary>
        /// Check if the item is already in the opportunity
        /// </summary>
        /// <param name="oppitem"></param>
        /// <param name="OpportunityId"></param>
        /// <returns></returns>
        public static bool OpportunityItemExists(OpportunityItem oppitem, int OpportunityId)
        {
            // Placeholders map to the trailing arguments by position: {0} ManufacturerName, {1}
            // MfrPartNumber, {2} DefaultIssueType, {3} OpportunityId, {4} CustomerItemNumber, {5}
            // the item's own OpportunityItemID, {6} ItemDescription. A stored row matches in
            // either of two cases. In the first, its manufacturer, part number and issue type each
            // equal this item's values or are null, its CustomerItemNumber is null, and its
            // description is equal. In the second, its CustomerItemNumber equals this item's.
            var opportunityItem = OpportunityItem.GetFirst("(((ManufacturerName = {0} OR ManufacturerName IS NULL) AND (MfrPartNumber = {1} OR MfrPartNumber IS NULL) AND (DefaultIssueType = {2} OR DefaultIssueType IS NULL) AND (CustomerItemNumber IS NULL AND ItemDescription = {6})) OR CustomerItemNumber = {4}) AND OpportunityID = {3} AND OpportunityItemID <> {5}",
            "", oppitem.ManufacturerName, oppitem.MfrPartNumber, oppitem.DefaultIssueType, OpportunityId, oppitem.CustomerItemNumber, oppitem.OpportunityItemID, oppitem.ItemDescription);
            // Only the first match is fetched, so the result says whether a duplicate exists, not
            // how many there are.
            return opportunityItem != null;
        }

        #region Rules

        /// <summary>
        /// add validation rules
        /// </summary>
        protected override void AddBusinessRules()
        {
            // The referential-integrity rules list is reached through the class rather than the
            // instance, so it is filled only while it is still empty. This keeps the delete rule
            // for OpportunityItemDetail from being added again each time AddBusinessRules runs.
            if (OpportunityItem.RefIntRulesManager.RulesList.Count == 0)
                AddReferentialIntegrityRules();

            // Base rules are registered before the class-specific ones below, so for a shared
            // property the base rules come first in the rule list.
            base.AddBusinessRules();

            // Uses the explicit RuleArgs overload; the lines after it pass only the property name
            // and register the same kind of rule.
            ValidationRules.AddRule<OpportunityItem, RuleArgs>(MustHaveValue, new RuleArgs("PSBinSize"));
            ValidationRules.AddRule<OpportunityItem>(MustHaveValue, "TBCoilSize");
            ValidationRules.AddRule<OpportunityItem>(MustHaveValue, "PLLockerSize");
            // PLMaxLockerCapacity gets two checks. NonZeroValue gives a warning only when the
            // value is exactly 0. The rule on the next line also passes a minimum of 1.
            ValidationRules.AddRule<OpportunityItem>(NonZeroValue, "PLMaxLockerCapacity");
            ValidationRules.AddRule<OpportunityItem>(MustHaveValue, "TBCoilSlot");
            // Registered without the OpportunityItem type argument, using CSLA's
            // IntegerMinValueRuleArgs with the property name and a minimum of 1.
            ValidationRules.AddRule(ValviVik.CribMaster.Data.CustomRules.NullableIntegerMinValue<int>, new Csla.Validation.CommonRules.IntegerMinValueRuleArgs("PLMaxLockerCapacity", 1));
            // The pushover check is attached to both ProLock fields, so each one reports its own
            // error when it is empty and PLPushover is true.
            ValidationRules.AddRule<OpportunityItem>(IsPLPushover, "PLLockerSize");
            ValidationRules.AddRule<OpportunityItem>(IsPLPushover, "PLMaxLockerCapacity");
            // The dependent-property links make a change to PLPushover also re-run the rules on
            // PLLockerSize and PLMaxLockerCapacity. Without them, turning pushover on would not
            // flag an already empty locker size until that field itself changed.
            ValidationRules.AddDependentProperty("PLPushover", "PLLockerSize", true);
            ValidationRules.AddDependentProperty("PLPushover", "PLMaxLockerCapacity", true);
            // Attached to UsePSLocker, so it is checked when that flag changes or when all rules
            // run, such as through ShowIndicator; adding detail rows alone does not trigger it.
            ValidationRules.AddRule<OpportunityItem>(MustHaveSizingInformation, "UsePSLocker");

            #region RepositoryValueDifferent Rules
            // Each property named here is also read by the same name from the pSalesItem inside
            // RepositoryValueDifferent, so it has to exist on both classes.
            ValidationRules.AddRule<OpportunityItem>(RepositoryValueDifferent, "PSBinSize");
            ValidationRules.AddRule<OpportunityItem>(RepositoryValueDifferent, "TBCoilSize");
            ValidationRules.AddRule<OpportunityItem>(RepositoryValueDifferent, "TBCoilSlot");
            ValidationRules.AddRule<OpportunityItem>(RepositoryValueDifferent, "TBType");
            ValidationRules.AddRule<OpportunityItem>(RepositoryValueDifferent, "PLLockerSize");
            ValidationRules.AddRule<OpportunityItem>(RepositoryValueDifferent, "PLMaxLockerCapacity");
            ValidationRules.AddRule<OpportunityItem>(RepositoryValueDifferent, "PSPieBin");
            ValidationRules.AddRule<OpportunityItem>(RepositoryValueDifferent, "TBRiser");
            ValidationRules.AddRule<OpportunityItem>(RepositoryValueDifferent, "TBFlipBar");
            ValidationRules.AddRule<OpportunityItem>(RepositoryValueDifferent, "TBVerticalPartition");
            #endregion
        }

        /// <summary>
        /// Warns when this item's value for the rule's property differs from the value on the
        /// linked pSalesItem. Both values are read by name through CallByName and converted to
        /// strings before they are compared.
        /// </summary>
        protected static bool RepositoryValueDifferent(OpportunityItem target, RuleArgs e)
        {
            var valid = true;
            // Converting to string lets the same method compare string, int and bool? properties
            // alike; the "as string" gives null if the conversion result is not a string.
            var val = QueryHelper.ChangeType(Utilities.CallByName(target, e.PropertyName, CallType.Get), typeof(string)) as string;

            // The comparison runs only for status 1 with a positive SalesItemID. Otherwise the
            // rule passes without looking up the sales item. For example, an item with SalesItemID
            // 0 is never compared.
            if (target.SalesItemStatusNo == 1 && target.SalesItemID > 0)
            {
                // pSalesItem.Get runs inside every check of every property this rule is attached
                // to. Checking all ten properties therefore does ten separate lookups.
                var salesItem = pSalesItem.Get(target.SalesItemID);
                if (salesItem != null)
                {
                    var salesItemVal = QueryHelper.ChangeType(Utilities.CallByName(salesItem, e.PropertyName, CallType.Get), typeof(string)) as string;
                    // A null or empty repository value never raises the warning, so only a
                    // repository value that is set counts. For example, a local PSBinSize of "A"
                    // against a repository value of "B" fails. A local "A" against a null
                    // repository value passes, and so does a local null against an empty
                    // repository value.
                    if (val != salesItemVal && !string.IsNullOrEmpty(salesItemVal))
                    {
                        e.Description = string.Format(MultiLanguageHelper.Localize("Size_0_is_different_than_repository_value_1"), val, salesItemVal);
                        // The result is a warning, not an error. The localized text gets the local
                        // value as {0} and the repository value as {1}.
                        e.Severity = RuleSeverity.Warning;
                        valid = false;
                    }
                }
            }
            // Also true when the sales item lookup returns null, so a missing repository record
            // produces no message.
            return valid;
        }

        /// <summary>
        /// Requires the rule's property to have a value whenever PLPushover is true; a null or
        /// false PLPushover passes at once.
        /// </summary>
        protected static bool IsPLPushover(OpportunityItem target, RuleArgs e)
        {
            var valid = true;
            // The HasValue test must come first, because the cast to bool throws on a null bool?.
            if (target.PLPushover.HasValue && (bool)target.PLPushover)
            {
                // The property is read by name and converted to string, so the same method serves
                // the string locker size and the int capacity.
                var val = QueryHelper.ChangeType(Utilities.CallByName(target, e.PropertyName, CallType.Get), typeof(string)) as string;
                // Both null and empty strings fail here, unlike MustHaveValue, which fails only on
                // null.
                if (string.IsNullOrEmpty(val))
                {
                    // The property name fills {0} in the localized message, and the severity is
                    // Error, not Warning.
                    e.Description = string.Format(MultiLanguageHelper.Localize("_0_must_have_value_when_ProLock_Pushover_is_selected"), e.PropertyName);
                    e.Severity = RuleSeverity.Error;
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// Registers one referential-integrity rule: OpportunityItemDetail rows that point at this
        /// item through OpportunityItemID, with the DRT_DELETEREF rule type.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            AddRefIntRule(typeof(OpportunityItemDetail), "OpportunityItemID", IntegrityRule.DRT_DELETEREF);
        }

        /// <summary>
        /// Called from AddBusinessRules only while the class-level rules list is empty, which keeps
        /// the registration in AddClassReferentialIntegrityRules from repeating.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        /// <summary>
        /// Warns when the named property's value converted to int is exactly 0. Negative values
        /// pass here, and PLMaxLockerCapacity relies on the minimum-value rule registered next to
        /// this one to catch them.
        /// </summary>
        protected static bool NonZeroValue(OpportunityItem target, RuleArgs e)
        {
            var valid = true;
            // The converted value is unboxed straight to int, so this rule only suits properties
            // whose converted value is an int. It is attached only to PLMaxLockerCapacity.
            var val = (int)QueryHelper.ChangeType(Utilities.CallByName(target, e.PropertyName, CallType.Get), typeof(int));
            if (val == 0)
            {
                e.Description = "Value must be greater than 0";
                // Severity is Warning, so a zero capacity is reported but does not count as an
                // error-level broken rule. The message text is fixed English rather than
                // localized.
                e.Severity = RuleSeverity.Warning;
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Flags a property whose value converts to null, with an exception for TBCoilSlot when the
        /// coil size is "N/A".
        /// </summary>
        protected static bool MustHaveValue(OpportunityItem target, RuleArgs e)
        {
            var valid = true;
            // Reads the property through CallByName so one method can serve PSBinSize, TBCoilSize,
            // PLLockerSize and TBCoilSlot.
            var val = QueryHelper.ChangeType(Utilities.CallByName(target, e.PropertyName, CallType.Get), typeof(string)) as string;
            // Only a null result fails; a non-null empty string passes. TBCoilSlot may be null
            // when TBCoilSize is exactly "N/A", compared case-sensitively. For example, a null
            // slot with size "N/A" passes, but a null slot with size "n/a" or null fails.
            if (val == null && !(e.PropertyName == "TBCoilSlot" && target.TBCoilSize == "N/A"))
            {
                // The message puts the raw property name before fixed English text and is not
                // localized.
                e.Description = e.PropertyName + " must have value";
                e.Severity = RuleSeverity.Warning;
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Requires at least one row in ProStockLockerSizingCollection whenever UsePSLocker is
        /// true.
        /// </summary>
        protected static bool MustHaveSizingInformation(OpportunityItem target, RuleArgs e)
        {
            var valid = true;

            // A null UsePSLocker counts as false, so the collection is not queried at all unless
            // the flag is true. When it is true, a count of 0 fails the rule with Error severity.
            if (target.UsePSLocker.GetValueOrDefault(false) && target.ProStockLockerSizingCollection.Count < 1)
            {
                valid = false;
                e.Severity = RuleSeverity.Error;
                e.Description = MultiLanguageHelper.Localize("ITEM_MUST_HAVE_SIZING_INFORMATION");
            }
            return valid;
        }
        #endregion
        #endregion
        #region Public Properties

        /// <summary>
        /// DataObjectField(true, true) marks the ID as the primary key and an identity column for
        /// designers. It is also the value returned by GetPrimaryKeyValue and used by CompareTo.
        /// </summary>
        [global::System.ComponentModel.DataObjectField(true, true)]
        public int OpportunityItemID
        {
            get { return _opportunityItemID; }
            set
            {
                // Every setter in this region follows the same pattern. Equal values are ignored.
                // Otherwise OnPropertyChanging receives the property name, the old value and the
                // backing-field name, the field is written, and then OnPropertyChanged fires.
                // Writing the field directly, or through the indexer, skips all of this.
                if (!(_opportunityItemID == value))
                {
                    // The third argument is the backing-field name, the same string the
                    // IObjectHelper indexer uses for this field.
                    OnPropertyChanging("OpportunityItemID", _opportunityItemID, "_opportunityItemID");
                    _opportunityItemID = value;
                    OnPropertyChanged("OpportunityItemID");
                }
            }
        }

        /// <summary>
        /// Used by OpportunityItemExists together with the item ID, so that duplicates are only
        /// looked for within one opportunity.
        /// </summary>
        public int OpportunityID
        {
            get { return _opportunityID; }
            set
            {
                if (!(_opportunityID == value))
                {
                    OnPropertyChanging("OpportunityID", _opportunityID, "_opportunityID");
                    _opportunityID = value;
                    OnPropertyChanged("OpportunityID");
                }
            }
        }

        /// <summary>
        /// Compared with pSalesItem records by RepositoryValueDifferent, and used as the filter
        /// value when UpdateSizingWithSalesItem reloads detail rows.
        /// </summary>
        public int SalesItemID
        {
            get { return _salesItemID; }
            set
            {
                if (!(_salesItemID == value))
                {
                    OnPropertyChanging("SalesItemID", _salesItemID, "_salesItemID");
                    _salesItemID = value;
                    OnPropertyChanged("SalesItemID");
                }
            }
        }

        /// <summary>
        /// The string properties in this region use the != operator for strings, which compares by
        /// ordinal value. A change of letter case therefore counts as a change and raises
        /// notifications.
        /// </summary>
        [DisplayColumn("Current Usage",4)]
        public string CurrentUsage
        {
            get { return _currentUsage; }
            set
            {
                if (_currentUsage != value)
                {
                    OnPropertyChanging("CurrentUsage", _currentUsage, "_currentUsage");
                    _currentUsage = value;
                    OnPropertyChanged("CurrentUsage");
                }
            }
        }

        [DisplayColumn("Default Issue Qty", 6)]
        public string DefaultIssueQty
        {
            get { return _defaultIssueQty; }
            set
            {
                if (_defaultIssueQty != value)
                {
                    OnPropertyChanging("DefaultIssueQty", _defaultIssueQty, "_defaultIssueQty");
                    _defaultIssueQty = value;
                    OnPropertyChanged("DefaultIssueQty");
                }
            }
        }

        /// <summary>
        /// Matching this value alone is enough for OpportunityItemExists to report a duplicate
        /// within the same opportunity.
        /// </summary>
        [DisplayColumn("Primary Item Number", 7)]
        public string CustomerItemNumber
        {
            get { return _customerItemNumber; }
            set
            {
                if (_customerItemNumber != value)
                {
                    OnPropertyChanging("CustomerItemNumber", _customerItemNumber, "_customerItemNumber");
                    _customerItemNumber = value;
                    OnPropertyChanged("CustomerItemNumber");
                }
            }
        }

        [DisplayColumn("Secondary Item Number", 8)]
        public string EndUserNumber
        {
            get { return _endUserNumber; }
            set
            {
                if (_endUserNumber != value)
                {
                    OnPropertyChanging("EndUserNumber", _endUserNumber, "_endUserNumber");
                    _endUserNumber = value;
                    OnPropertyChanged("EndUserNumber");
                }
            }
        }

        [DisplayColumn("Bi-Weekly Replen", 20)]
        public string BiWeeklyReplen
        {
            get { return _biWeeklyReplen; }
            set
            {
                if (_biWeeklyReplen != value)
                {
                    OnPropertyChanging("BiWeeklyReplen", _biWeeklyReplen, "_biWeeklyReplen");
                    _biWeeklyReplen = value;
                    OnPropertyChanged("BiWeeklyReplen");
                }
            }
        }

        /// <summary>
        /// Stored as text, so GetWeeklyReplenValue converts it to an int when no override is set.
        /// </summary>
        [DisplayColumn("Weekly Replen", 9)]
        public string WeeklyReplen
        {
            get { return _weeklyReplen; }
            set
            {
                if (_weeklyReplen != value)
                {
                    OnPropertyChanging("WeeklyReplen", _weeklyReplen, "_weeklyReplen");
                    _weeklyReplen = value;
                    OnPropertyChanged("WeeklyReplen");
                }
            }
        }

        /// <summary>
        /// The override takes precedence over WeeklyReplen in GetWeeklyReplenValue whenever it has
        /// a value, including 0.
        /// </summary>
        [DisplayColumn("Override Weekly Replen", 21)]
        public int? OvrWeeklyReplen
        {
            get { return _ovrWeeklyReplen; }
            set
            {
                // The change test treats null and 0 as different. Here !a.HasValue == b.HasValue
                // parses as (!a.HasValue) == b.HasValue, which is true when exactly one side has a
                // value. For example, old null and new 0 have equal defaults (0), but the second
                // test is true, so it counts as a change. Old 5 and new 5 fail both tests and
                // nothing happens.
                if (!_ovrWeeklyReplen.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_ovrWeeklyReplen.HasValue == value.HasValue)
                {
                    OnPropertyChanging("OvrWeeklyReplen", _ovrWeeklyReplen, "_ovrWeeklyReplen");
                    _ovrWeeklyReplen = value;
                    OnPropertyChanged("OvrWeeklyReplen");
                }
            }
        }

        [DisplayColumn("2X/Weekly Replen", 22)]
        public string WeeklyReplen2x
        {
            get { return _weeklyReplen2x; }
            set
            {
                if (_weeklyReplen2x != value)
                {
                    OnPropertyChanging("WeeklyReplen2x", _weeklyReplen2x, "_weeklyReplen2x");
                    _weeklyReplen2x = value;
                    OnPropertyChanged("WeeklyReplen2x");
                }
            }
        }

        [DisplayColumn("3X/Weekly Replen", 23)]
        public string WeeklyReplen3x
        {
            get { return _weeklyReplen3x; }
            set
            {
                if (_weeklyReplen3x != value)
                {
                    OnPropertyChanging("WeeklyReplen3x", _weeklyReplen3x, "_weeklyReplen3x");
                    _weeklyReplen3x = value;
                    OnPropertyChanged("WeeklyReplen3x");
                }
            }
        }

        [DisplayColumn("4X/Weekly Replen", 24)]
        public string WeeklyReplen4x
        {
            get { return _weeklyReplen4x; }
            set
            {
                if (_weeklyReplen4x != value)
                {
                    OnPropertyChanging("WeeklyReplen4x", _weeklyReplen4x, "_weeklyReplen4x");
                    _weeklyReplen4x = value;
                    OnPropertyChanged("WeeklyReplen4x");
                }
            }
        }

        [DisplayColumn("5X/Weekly Replen", 25)]
        public string WeeklyReplen5x
        {
            get { return _weeklyReplen5x; }
            set
            {
                if (_weeklyReplen5x != value)
                {
                    OnPropertyChanging("WeeklyReplen5x", _weeklyReplen5x, "_weeklyReplen5x");
                    _weeklyReplen5x = value;
                    OnPropertyChanged("WeeklyReplen5x");
                }
            }
        }

        [DisplayColumn("Weekly ProStock Bins Needed", 29)]
        public string PSWeeklyBinsNeeded
        {
            get { return _pSWeeklyBinsNeeded; }
            set
            {
                if (_pSWeeklyBinsNeeded != value)
                {
                    OnPropertyChanging("PSWeeklyBinsNeeded", _pSWeeklyBinsNeeded, "_pSWeeklyBinsNeeded");
                    _pSWeeklyBinsNeeded = value;
                    OnPropertyChanged("PSWeeklyBinsNeeded");
                }
            }
        }

        [DisplayColumn("Bi-Weekly ProStock Bins Needed", 30)]
        public string PSBiWeeklyBinsNeeded
        {
            get { return _pSBiWeeklyBinsNeeded; }
            set
            {
                if (_pSBiWeeklyBinsNeeded != value)
                {
                    OnPropertyChanging("PSBiWeeklyBinsNeeded", _pSBiWeeklyBinsNeeded, "_pSBiWeeklyBinsNeeded");
                    _pSBiWeeklyBinsNeeded = value;
                    OnPropertyChanged("PSBiWeeklyBinsNeeded");
                }
            }
        }

        [DisplayColumn("2X/Weekly ProStock Bins Needed", 31)]
        public string PSWeekly2xBinsNeeded
        {
            get { return _pSWeekly2xBinsNeeded; }
            set
            {
                if (_pSWeekly2xBinsNeeded != value)
                {
                    OnPropertyChanging("PSWeekly2xBinsNeeded", _pSWeekly2xBinsNeeded, "_pSWeekly2xBinsNeeded");
                    _pSWeekly2xBinsNeeded = value;
                    OnPropertyChanged("PSWeekly2xBinsNeeded");
                }
            }
        }

        [DisplayColumn("3X/Weekly ProStock Bins Needed", 32)]
        public string PSWeekly3xBinsNeeded
        {
            get { return _pSWeekly3xBinsNeeded; }
            set
            {
                if (_pSWeekly3xBinsNeeded != value)
                {
                    OnPropertyChanging("PSWeekly3xBinsNeeded", _pSWeekly3xBinsNeeded, "_pSWeekly3xBinsNeeded");
                    _pSWeekly3xBinsNeeded = value;
                    OnPropertyChanged("PSWeekly3xBinsNeeded");
                }
            }
        }

        [DisplayColumn("4X/Weekly ProStock Bins Needed", 33)]
        public string PSWeekly4xBinsNeeded
        {
            get { return _pSWeekly4xBinsNeeded; }
            set
            {
                if (_pSWeekly4xBinsNeeded != value)
                {
                    OnPropertyChanging("PSWeekly4xBinsNeeded", _pSWeekly4xBinsNeeded, "_pSWeekly4xBinsNeeded");
                    _pSWeekly4xBinsNeeded = value;
                    OnPropertyChanged("PSWeekly4xBinsNeeded");
                }
            }
        }

        [DisplayColumn("5X/Weekly ProStock Bins Needed", 34)]
        public string PSWeekly5xBinsNeeded
        {
            get { return _pSWeekly5xBinsNeeded; }
            set
            {
                if (_pSWeekly5xBinsNeeded != value)
                {
                    OnPropertyChanging("PSWeekly5xBinsNeeded", _pSWeekly5xBinsNeeded, "_pSWeekly5xBinsNeeded");
                    _pSWeekly5xBinsNeeded = value;
                    OnPropertyChanged("PSWeekly5xBinsNeeded");
                }
            }
        }

        [DisplayColumn("Weekly Tlbx Coils Needed", 35)]
        public string TBWeeklyCoilsNeeded
        {
            get { return _tBWeeklyCoilsNeeded; }
            set
            {
                if (_tBWeeklyCoilsNeeded != value)
                {
                    OnPropertyChanging("TBWeeklyCoilsNeeded", _tBWeeklyCoilsNeeded, "_tBWeeklyCoilsNeeded");
                    _tBWeeklyCoilsNeeded = value;
                    OnPropertyChanged("TBWeeklyCoilsNeeded");
                }
            }
        }

        [DisplayColumn("Bi-Weekly Tlbx Coils Needed", 36)]
        public string TBBiWeeklyCoilsNeeded
        {
            get { return _tBBiWeeklyCoilsNeeded; }
            set
            {
                if (_tBBiWeeklyCoilsNeeded != value)
                {
                    OnPropertyChanging("TBBiWeeklyCoilsNeeded", _tBBiWeeklyCoilsNeeded, "_tBBiWeeklyCoilsNeeded");
                    _tBBiWeeklyCoilsNeeded = value;
                    OnPropertyChanged("TBBiWeeklyCoilsNeeded");
                }
            }
        }

        [DisplayColumn("2X/Weekly Tlbx Coils Needed", 37)]
        public string TBWeekly2xCoilsNeeded
        {
            get { return _tBWeekly2xCoilsNeeded; }
            set
            {
                if (_tBWeekly2xCoilsNeeded != value)
                {
                    OnPropertyChanging("TBWeekly2xCoilsNeeded", _tBWeekly2xCoilsNeeded, "_tBWeekly2xCoilsNeeded");
                    _tBWeekly2xCoilsNeeded = value;
                    OnPropertyChanged("TBWeekly2xCoilsNeeded");
                }
            }
        }

        [DisplayColumn("3X/Weekly Tlbx Coils Needed", 38)]
        public string TBWeekly3xCoilsNeeded
        {
            get { return _tBWeekly3xCoilsNeeded; }
            set
            {
                if (_tBWeekly3xCoilsNeeded != value)
                {
                    OnPropertyChanging("TBWeekly3xCoilsNeeded", _tBWeekly3xCoilsNeeded, "_tBWeekly3xCoilsNeeded");
                    _tBWeekly3xCoilsNeeded = value;
                    OnPropertyChanged("TBWeekly3xCoilsNeeded");
                }
            }
        }

        [DisplayColumn("4X/Weekly Tlbx Coils Needed", 39)]
        public string TBWeekly4xCoilsNeeded
        {
            get { return _tBWeekly4xCoilsNeeded; }
            set
            {
                if (_tBWeekly4xCoilsNeeded != value)
                {
                    OnPropertyChanging("TBWeekly4xCoilsNeeded", _tBWeekly4xCoilsNeeded, "_tBWeekly4xCoilsNeeded");
                    _tBWeekly4xCoilsNeeded = value;
                    OnPropertyChanged("TBWeekly4xCoilsNeeded");
                }
            }
        }

        [DisplayColumn("5X/Weekly Tlbx Coils Needed", 40)]
        public string TBWeekly5xCoilsNeeded
        {
            get { return _tBWeekly5xCoilsNeeded; }
            set
            {
                if (_tBWeekly5xCoilsNeeded != value)
                {
                    OnPropertyChanging("TBWeekly5xCoilsNeeded", _tBWeekly5xCoilsNeeded, "_tBWeekly5xCoilsNeeded");
                    _tBWeekly5xCoilsNeeded = value;
                    OnPropertyChanged("TBWeekly5xCoilsNeeded");
                }
            }
        }

        [DisplayColumn("WS Bin Size Weekly", 41)]
        public string WSBinSizeWeekly
        {
            get { return _wSBinSizeWeekly; }
            set
            {
                if (_wSBinSizeWeekly != value)
                {
                    OnPropertyChanging("WSBinSizeWeekly", _wSBinSizeWeekly, "_wSBinSizeWeekly");
                    _wSBinSizeWeekly = value;
                    OnPropertyChanged("WSBinSizeWeekly");
                }
            }
        }

        [DisplayColumn("WS Bin Size Bi-Weekly", 42)]
        public string WSBinSizeBiWeekly
        {
            get { return _wSBinSizeBiWeekly; }
            set
            {
                if (_wSBinSizeBiWeekly != value)
                {
                    OnPropertyChanging("WSBinSizeBiWeekly", _wSBinSizeBiWeekly, "_wSBinSizeBiWeekly");
                    _wSBinSizeBiWeekly = value;
                    OnPropertyChanged("WSBinSizeBiWeekly");
                }
            }
        }

        [DisplayColumn("WS Bin Size 2X Weekly", 43)]
        public string WSBinSize2xWeekly
        {
            get { return _wSBinSize2xWeekly; }
            set
            {
                if (_wSBinSize2xWeekly != value)
                {
                    OnPropertyChanging("WSBinSize2xWeekly", _wSBinSize2xWeekly, "_wSBinSize2xWeekly");
                    _wSBinSize2xWeekly = value;
                    OnPropertyChanged("WSBinSize2xWeekly");
                }
            }
        }

        [DisplayColumn("WS Bin Size 3X Weekly", 44)]
        public string WSBinSize3xWeekly
        {
            get { return _wSBinSize3xWeekly; }
            set
            {
                if (_wSBinSize3xWeekly != value)
                {
                    OnPropertyChanging("WSBinSize3xWeekly", _wSBinSize3xWeekly, "_wSBinSize3xWeekly");
                    _wSBinSize3xWeekly = value;
                    OnPropertyChanged("WSBinSize3xWeekly");
                }
            }
        }

        [DisplayColumn("WS Bin Size 4X Weekly", 45)]
        public string WSBinSize4xWeekly
        {
            get { return _wSBinSize4xWeekly; }
            set
            {
                if (_wSBinSize4xWeekly != value)
                {
                    OnPropertyChanging("WSBinSize4xWeekly", _wSBinSize4xWeekly, "_wSBinSize4xWeekly");
                    _wSBinSize4xWeekly = value;
                    OnPropertyChanged("WSBinSize4xWeekly");
                }
            }
        }

        [DisplayColumn("WS Bin Size 5X Weekly", 47)]
        public string WSBinSize5xWeekly
        {
            get { return _wSBinSize5xWeekly; }
            set
            {
                if (_wSBinSize5xWeekly != value)
                {
                    OnPropertyChanging("WSBinSize5xWeekly", _wSBinSize5xWeekly, "_wSBinSize5xWeekly");
                    _wSBinSize5xWeekly = value;
                    OnPropertyChanged("WSBinSize5xWeekly");
                }
            }
        }

        [DisplayColumn("Weekly WS Bins Needed", 48)]
        public string WSWeeklyBinsNeeded
        {
            get { return _wSWeeklyBinsNeeded; }
            set
            {
                if (_wSWeeklyBinsNeeded != value)
                {
                    OnPropertyChanging("WSWeeklyBinsNeeded", _wSWeeklyBinsNeeded, "_wSWeeklyBinsNeeded");
                    _wSWeeklyBinsNeeded = value;
                    OnPropertyChanged("WSWeeklyBinsNeeded");
                }
            }
        }

        [DisplayColumn("Bi-Weekly WS Bins Needed", 49)]
        public string WSBiWeeklyBinsNeeded
        {
            get { return _wSBiWeeklyBinsNeeded; }
            set
            {
                if (_wSBiWeeklyBinsNeeded != value)
                {
                    OnPropertyChanging("WSBiWeeklyBinsNeeded", _wSBiWeeklyBinsNeeded, "_wSBiWeeklyBinsNeeded");
                    _wSBiWeeklyBinsNeeded = value;
                    OnPropertyChanged("WSBiWeeklyBinsNeeded");
                }
            }
        }

        [DisplayColumn("2X/Weekly WS Bins Needed", 50)]
        public string WSWeekly2xBinsNeeded
        {
            get { return _wSWeekly2xBinsNeeded; }
            set
            {
                if (_wSWeekly2xBinsNeeded != value)
                {
                    OnPropertyChanging("WSWeekly2xBinsNeeded", _wSWeekly2xBinsNeeded, "_wSWeekly2xBinsNeeded");
                    _wSWeekly2xBinsNeeded = value;
                    OnPropertyChanged("WSWeekly2xBinsNeeded");
                }
            }
        }

        [DisplayColumn("3X/Weekly WS Bins Needed", 51)]
        public string WSWeekly3xBinsNeeded
        {
            get { return _wSWeekly3xBinsNeeded; }
            set
            {
                if (_wSWeekly3xBinsNeeded != value)
                {
                    OnPropertyChanging("WSWeekly3xBinsNeeded", _wSWeekly3xBinsNeeded, "_wSWeekly3xBinsNeeded");
                    _wSWeekly3xBinsNeeded = value;
                    OnPropertyChanged("WSWeekly3xBinsNeeded");
                }
            }
        }

        [DisplayColumn("4X/Weekly WS Bins Needed", 52)]
        public string WSWeekly4xBinsNeeded
        {
            get { return _wSWeekly4xBinsNeeded; }
            set
            {
                if (_wSWeekly4xBinsNeeded != value)
                {
                    OnPropertyChanging("WSWeekly4xBinsNeeded", _wSWeekly4xBinsNeeded, "_wSWeekly4xBinsNeeded");
                    _wSWeekly4xBinsNeeded = value;
                    OnPropertyChanged("WSWeekly4xBinsNeeded");
                }
            }
        }

        [DisplayColumn("5X/Weekly WS Bins Needed", 53)]
        public string WSWeekly5xBinsNeeded
        {
            get { return _wSWeekly5xBinsNeeded; }
            set
            {
                if (_wSWeekly5xBinsNeeded != value)
                {
                    OnPropertyChanging("WSWeekly5xBinsNeeded", _wSWeekly5xBinsNeeded, "_wSWeekly5xBinsNeeded");
                    _wSWeekly5xBinsNeeded = value;
                    OnPropertyChanged("WSWeekly5xBinsNeeded");
                }
            }
        }

        [DisplayColumn("Weekly ProLock Bins Needed", 54)]
        public string PLWeeklyBinsNeeded
        {
            get { return _pLWeeklyBinsNeeded; }
            set
            {
                if (_pLWeeklyBinsNeeded != value)
                {
                    OnPropertyChanging("PLWeeklyBinsNeeded", _pLWeeklyBinsNeeded, "_pLWeeklyBinsNeeded");
                    _pLWeeklyBinsNeeded = value;
                    OnPropertyChanged("PLWeeklyBinsNeeded");
                }
            }
        }

        [DisplayColumn("Bi-Weekly ProLock Bins Needed", 55)]
        public string PLBiWeeklyBinsNeeded
        {
            get { return _pLBiWeeklyBinsNeeded; }
            set
            {
                if (_pLBiWeeklyBinsNeeded != value)
                {
                    OnPropertyChanging("PLBiWeeklyBinsNeeded", _pLBiWeeklyBinsNeeded, "_pLBiWeeklyBinsNeeded");
                    _pLBiWeeklyBinsNeeded = value;
                    OnPropertyChanged("PLBiWeeklyBinsNeeded");
                }
            }
        }

        [DisplayColumn("2X/Weekly ProLock Bins Needed", 56)]
        public string PLWeekly2xBinsNeeded
        {
            get { return _pLWeekly2xBinsNeeded; }
            set
            {
                if (_pLWeekly2xBinsNeeded != value)
                {
                    OnPropertyChanging("PLWeekly2xBinsNeeded", _pLWeekly2xBinsNeeded, "_pLWeekly2xBinsNeeded");
                    _pLWeekly2xBinsNeeded = value;
                    OnPropertyChanged("PLWeekly2xBinsNeeded");
                }
            }
        }

        [DisplayColumn("3X/Weekly ProLock Bins Needed", 57)]
        public string PLWeekly3xBinsNeeded
        {
            get { return _pLWeekly3xBinsNeeded; }
            set
            {
                if (_pLWeekly3xBinsNeeded != value)
                {
                    OnPropertyChanging("PLWeekly3xBinsNeeded", _pLWeekly3xBinsNeeded, "_pLWeekly3xBinsNeeded");
                    _pLWeekly3xBinsNeeded = value;
                    OnPropertyChanged("PLWeekly3xBinsNeeded");
                }
            }
        }

        [DisplayColumn("4X/Weekly ProLock Bins Needed", 58)]
        public string PLWeekly4xBinsNeeded
        {
            get { return _pLWeekly4xBinsNeeded; }
            set
            {
                if (_pLWeekly4xBinsNeeded != value)
                {
                    OnPropertyChanging("PLWeekly4xBinsNeeded", _pLWeekly4xBinsNeeded, "_pLWeekly4xBinsNeeded");
                    _pLWeekly4xBinsNeeded = value;
                    OnPropertyChanged("PLWeekly4xBinsNeeded");
                }
            }
        }

        [DisplayColumn("5X/Weekly ProLock Bins Needed", 59)]
        public string PLWeekly5xBinsNeeded
        {
            get { return _pLWeekly5xBinsNeeded; }
            set
            {
                if (_pLWeekly5xBinsNeeded != value)
                {
                    OnPropertyChanging("PLWeekly5xBinsNeeded", _pLWeekly5xBinsNeeded, "_pLWeekly5xBinsNeeded");
                    _pLWeekly5xBinsNeeded = value;
                    OnPropertyChanged("PLWeekly5xBinsNeeded");
                }
            }
        }

        /// <summary>
        /// Matched against stored rows by OpportunityItemExists, where a row with a null
        /// manufacturer still counts as matching.
        /// </summary>
        [DisplayColumn("Mfr Name", 1)]
        public string ManufacturerName
        {
            get { return _manufacturerName; }
            set
            {
                if (_manufacturerName != value)
                {
                    OnPropertyChanging("ManufacturerName", _manufacturerName, "_manufacturerName");
                    _manufacturerName = value;
                    OnPropertyChanged("ManufacturerName");
                }
            }
        }

        [DisplayColumn("Mfr Part Number", 2)]
        public string MfrPartNumber
        {
            get { return _mfrPartNumber; }
            set
            {
                if (_mfrPartNumber != value)
                {
                    OnPropertyChanging("MfrPartNumber", _mfrPartNumber, "_mfrPartNumber");
                    _mfrPartNumber = value;
                    OnPropertyChanged("MfrPartNumber");
                }
            }
        }

        /// <summary>
        /// Compared by OpportunityItemExists only for stored rows whose CustomerItemNumber is null.
        /// </summary>
        [DisplayColumn("Description", 3)]
        public string ItemDescription
        {
            get { return _itemdescription; }
            set
            {
                if (_itemdescription != value)
                {
                    OnPropertyChanging("ItemDescription", _itemdescription, "_itemdescription");
                    _itemdescription = value;
                    OnPropertyChanged("ItemDescription");
                }
            }
        }

        /// <summary>
        /// Checked by MustHaveValue and RepositoryValueDifferent, and overwritten by
        /// UpdateSizingWithSalesItem.
        /// </summary>
        [DisplayColumn("ProStock Bin Size", 16)]
        public string PSBinSize
        {
            get { return _pSBinSize; }
            set
            {
                if (_pSBinSize != value)
                {
                    OnPropertyChanging("PSBinSize", _pSBinSize, "_pSBinSize");
                    _pSBinSize = value;
                    OnPropertyChanged("PSBinSize");
                }
            }
        }

        /// <summary>
        /// MustHaveValue compares this value with the exact text "N/A" to decide whether TBCoilSlot
        /// may be left null.
        /// </summary>
        [DisplayColumn("ToolBox Coil Size", 23)]
        public string TBCoilSize
        {
            get { return _tBCoilSize; }
            set
            {
                if (_tBCoilSize != value)
                {
                    OnPropertyChanging("TBCoilSize", _tBCoilSize, "_tBCoilSize");
                    _tBCoilSize = value;
                    OnPropertyChanged("TBCoilSize");
                }
            }
        }

        /// <summary>
        /// May be null only while TBCoilSize is "N/A"; otherwise MustHaveValue warns.
        /// </summary>
        [DisplayColumn("ToolBox Coil Slot Size (Single(1) or Double(2)", 24)]
        public string TBCoilSlot
        {
            get { return _tBCoilSlot; }
            set
            {
                if (_tBCoilSlot != value)
                {
                    OnPropertyChanging("TBCoilSlot", _tBCoilSlot, "_tBCoilSlot");
                    _tBCoilSlot = value;
                    OnPropertyChanged("TBCoilSlot");
                }
            }
        }

        public string TBAccessories
        {
            get { return _tBAccessories; }
            set
            {
                if (_tBAccessories != value)
                {
                    OnPropertyChanging("TBAccessories", _tBAccessories, "_tBAccessories");
                    _tBAccessories = value;
                    OnPropertyChanged("TBAccessories");
                }
            }
        }

        /// <summary>
        /// An int with no nullable state, so an unset value reads as 0. It is included in the
        /// repository comparison but is not copied by UpdateSizingWithSalesItem.
        /// </summary>
        public int TBType
        {
            get { return _tBType; }
            set
            {
                if (!(_tBType == value))
                {
                    OnPropertyChanging("TBType", _tBType, "_tBType");
                    _tBType = value;
                    OnPropertyChanged("TBType");
                }
            }
        }

        /// <summary>
        /// Required by IsPLPushover with Error severity when PLPushover is true, and by
        /// MustHaveValue with Warning severity at all times.
        /// </summary>
        [DisplayColumn("ProLock Locker Size", 20)]
        public string PLLockerSize
        {
            get { return _pLLockerSize; }
            set
            {
                if (_pLLockerSize != value)
                {
                    OnPropertyChanging("PLLockerSize", _pLLockerSize, "_pLLockerSize");
                    _pLLockerSize = value;
                    OnPropertyChanged("PLLockerSize");
                }
            }
        }

        /// <summary>
        /// Starts at 1 for new objects in DataPortal_Create; values below 1 are caught by the
        /// NonZeroValue rule or the minimum-value rule.
        /// </summary>
        [DisplayColumn("Max ProLock Locker Capacity (Put 1 for High Security)", 21)]
        public int PLMaxLockerCapacity
        {
            get { return _pLMaxLockerCapacity; }
            set
            {
                if (!(_pLMaxLockerCapacity == value))
                {
                    OnPropertyChanging("PLMaxLockerCapacity", _pLMaxLockerCapacity, "_pLMaxLockerCapacity");
                    _pLMaxLockerCapacity = value;
                    OnPropertyChanged("PLMaxLockerCapacity");
                }
            }
        }

        [DisplayColumn("Default Issue Type", 5)]
        public string DefaultIssueType
        {
            get { return _defaultIssueType; }
            set
            {
                if (_defaultIssueType != value)
                {
                    OnPropertyChanging("DefaultIssueType", _defaultIssueType, "_defaultIssueType");
                    _defaultIssueType = value;
                    OnPropertyChanged("DefaultIssueType");
                }
            }
        }

        /// <summary>
        /// Gates RepositoryValueDifferent: only the value 1 turns on the comparison with the linked
        /// sales item.
        /// </summary>
        [DisplayColumn("Status", 0)]
        public byte? SalesItemStatusNo
        {
            get { return _salesItemStatusNo; }
            set
            {
                // Same null-aware change test as the other nullable setters, so going from null to
                // 0 counts as a change.
                if (!_salesItemStatusNo.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_salesItemStatusNo.HasValue == value.HasValue)
                {
                    OnPropertyChanging("SalesItemStatusNo", _salesItemStatusNo, "_salesItemStatusNo");
                    _salesItemStatusNo = value;
                    OnPropertyChanged("SalesItemStatusNo");
                }
            }
        }

        [DisplayColumn("Notes", 28)]
        public string Notes
        {
            get { return _notes; }
            set
            {
                if (_notes != value)
                {
                    OnPropertyChanging("Notes", _notes, "_notes");
                    _notes = value;
                    OnPropertyChanged("Notes");
                }
            }
        }

        public bool? WSSizingComplete
        {
            get { return _wSSizingComplete; }
            set
            {
                if (!_wSSizingComplete.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_wSSizingComplete.HasValue == value.HasValue)
                {
                    OnPropertyChanging("WSSizingComplete", _wSSizingComplete, "_wSSizingComplete");
                    _wSSizingComplete = value;
                    OnPropertyChanged("WSSizingComplete");
                }
            }
        }

        public bool? PSSizingComplete
        {
            get { return _pSSizingComplete; }
            set
            {
                if (!_pSSizingComplete.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_pSSizingComplete.HasValue == value.HasValue)
                {
                    OnPropertyChanging("PSSizingComplete", _pSSizingComplete, "_pSSizingComplete");
                    _pSSizingComplete = value;
                    OnPropertyChanged("PSSizingComplete");
                }
            }
        }

        /// <summary>
        /// Turning this on makes PLLockerSize and PLMaxLockerCapacity required with Error severity,
        /// through IsPLPushover and the dependent-property links.
        /// </summary>
        [DisplayColumn("ProLock Pushover", 22)]
        public bool? PLPushover
        {
            get { return _plPushover; }
            set
            {
                if (!_plPushover.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_plPushover.HasValue == value.HasValue)
                {
                    OnPropertyChanging("PLPushover", _plPushover, "_plPushover");
                    _plPushover = value;
                    OnPropertyChanged("PLPushover");
                }
            }
        }

        [DisplayColumn("ProStock Pie Bin", 16)]
        public bool? PSPieBin
        {
            get { return _pSPieBin; }
            set
            {
                if (!_pSPieBin.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_pSPieBin.HasValue == value.HasValue)
                {
                    OnPropertyChanging("PSPieBin", _pSPieBin, "_pSPieBin");
                    _pSPieBin = value;
                    OnPropertyChanged("PSPieBin");
                }
            }
        }

        /// <summary>
        /// When true, MustHaveSizingInformation requires at least one qualifying row in
        /// ProStockLockerSizingCollection.
        /// </summary>
        [DisplayColumn("Use ProStock Locker", 17)]
        public bool? UsePSLocker
        {
            get { return _usePSLocker; }
            set
            {
                if (!_usePSLocker.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_usePSLocker.HasValue == value.HasValue)
                {
                    OnPropertyChanging("UsePSLocker", _usePSLocker, "_usePSLocker");
                    _usePSLocker = value;
                    OnPropertyChanged("UsePSLocker");
                }
            }
        }

        [DisplayColumn("Locker Size", 18)]
        public string PSLockerSizeType
        {
            get { return _psLockerSizeType; }
            set
            {
                if (_psLockerSizeType != value)
                {
                    OnPropertyChanging("PSLockerSizeType", _psLockerSizeType, "_psLockerSizeType");
                    _psLockerSizeType = value;
                    OnPropertyChanged("PSLockerSizeType");
                }
            }
        }

        [DisplayColumn("# of Lockers", 19)]
        public int? PSNoOfLockers
        {
            get { return _psNoOfLockers; }
            set
            {
                if (!_psNoOfLockers.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_psNoOfLockers.HasValue == value.HasValue)
                {
                    OnPropertyChanging("PSNoOfLockers", _psNoOfLockers, "_psNoOfLockers");
                    _psNoOfLockers = value;
                    OnPropertyChanged("PSNoOfLockers");
                }
            }
        }

        [DisplayColumn("Riser", 25)]
        public bool? TBRiser
        {
            get { return _tBRiser; }
            set
            {
                if (!_tBRiser.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_tBRiser.HasValue == value.HasValue)
                {
                    OnPropertyChanging("TBRiser", _tBRiser, "_tBRiser");
                    _tBRiser = value;
                    OnPropertyChanged("TBRiser");
                }
            }
        }

        [DisplayColumn("Flip Bar", 26)]
        public bool? TBFlipBar
        {
            get { return _tBFlipBar; }
            set
            {
                if (!_tBFlipBar.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_tBFlipBar.HasValue == value.HasValue)
                {
                    OnPropertyChanging("TBFlipBar", _tBFlipBar, "_tBFlipBar");
                    _tBFlipBar = value;
                    OnPropertyChanged("TBFlipBar");
                }
            }
        }

        [DisplayColumn("Vertical Partition", 27)]
        public bool? TBVerticalPartition
        {
            get { return _tBVerticalPartition; }
            set
            {
                if (!_tBVerticalPartition.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_tBVerticalPartition.HasValue == value.HasValue)
                {
                    OnPropertyChanging("TBVerticalPartition", _tBVerticalPartition, "_tBVerticalPartition");
                    _tBVerticalPartition = value;
                    OnPropertyChanged("TBVerticalPartition");
                }
            }
        }

        /// <summary>
        /// Nullable decimal dimensions use the same change test, so clearing a value to null counts
        /// as a change even if the old value was 0.
        /// </summary>
        [DisplayColumn("Length", 10)]
        public decimal? ItemLength
        {
            get { return _itemLength; }
            set
            {
                if (!_itemLength.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_itemLength.HasValue == value.HasValue)
                {
                    OnPropertyChanging("ItemLength", _itemLength, "_itemLength");
                    _itemLength = value;
                    OnPropertyChanged("ItemLength");
                }
            }
        }

        [DisplayColumn("Width", 11)]
        public decimal? ItemWidth
        {
            get { return _itemWidth; }
            set
            {
                if (!_itemWidth.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_itemWidth.HasValue == value.HasValue)
                {
                    OnPropertyChanging("ItemWidth", _itemWidth, "_itemWidth");
                    _itemWidth = value;
                    OnPropertyChanged("ItemWidth");
                }
            }
        }

        [DisplayColumn("Height", 12)]
        public decimal? ItemHeight
        {
            get { return _itemHeight; }
            set
            {
                if (!_itemHeight.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_itemHeight.HasValue == value.HasValue)
                {
                    OnPropertyChanging("ItemHeight", _itemHeight, "_itemHeight");
                    _itemHeight = value;
                    OnPropertyChanged("ItemHeight");
                }
            }
        }

        [DisplayColumn("Weight", 13)]
        public decimal? ItemWeight
        {
            get { return _itemWeight; }
            set
            {
                if (!_itemWeight.GetValueOrDefault().Equals(value.GetValueOrDefault()) || !_itemWeight.HasValue == value.HasValue)
                {
                    OnPropertyChanging("ItemWeight", _itemWeight, "_itemWeight");
                    _itemWeight = value;
                    OnPropertyChanged("ItemWeight");
                }
            }
        }
        #endregion
      
        /// <summary>
        /// The parameterless constructor does no set-up of its own; defaults for new objects come
        /// from DataPortal_Create.
        /// </summary>
        public OpportunityItem()
        {
        }
    
        // OpportunityId, SalesItemID, custominfo
        public OpportunityItem(string opportunityId, int salesItemID, string currentUsage, string defaultIssueQty)
        {
            // Writes the fields directly, so no change notification or rule check runs for these
            // four values. Convert.ToInt32 gives 0 for a null string and throws FormatException
            // for text that is not an integer.
            this._opportunityID = Convert.ToInt32(opportunityId);
            this._salesItemID = salesItemID;
            this._currentUsage = currentUsage;
            this._defaultIssueQty = defaultIssueQty;
        }

        /// <summary>
        /// Allows the ability to disable the startTracking event handler for the object.
        /// </summary>
        /// <param name="startTracking"></param>
        public OpportunityItem(bool startTracking)
            : base(startTracking)
        {

        }

        /// <summary>
        /// Returns the boxed current ID, which is 0 until an ID has been assigned.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
             return _opportunityItemID;
        }
    
        /// <summary>
        /// The returned name must match the indexer's case label for the ID field,
        /// "_opportunityItemID", so that the key value can be read and written by name.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_opportunityItemID";
        }




		#region IObjectHelper Members

		/// <summary>
		/// Gives name-based access to every mapped backing field, bypassing the property setters,
		/// so reads and writes here raise no notifications and run no rules.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				// Each case label is the backing-field name as written; a name with no case
				// reaches the default branch and throws.
				switch (memberName)
				{
case "_opportunityItemID": return this._opportunityItemID;
case "_opportunityID": return this._opportunityID;
case "_salesItemID": return this._salesItemID;
case "_currentUsage": return this._currentUsage;
case "_defaultIssueType": return this._defaultIssueType;
case "_defaultIssueQty": return this._defaultIssueQty;
case "_customerItemNumber": return this._customerItemNumber;
case "_endUserNumber": return this._endUserNumber;
case "_weeklyReplen": return this._weeklyReplen;
case "_biWeeklyReplen": return this._biWeeklyReplen;
case "_weeklyReplen2x": return this._weeklyReplen2x;
case "_weeklyReplen3x": return this._weeklyReplen3x;
case "_weeklyReplen4x": return this._weeklyReplen4x;
case "_weeklyReplen5x": return this._weeklyReplen5x;
case "_pSWeeklyBinsNeeded": return this._pSWeeklyBinsNeeded;
case "_pSBiWeeklyBinsNeeded": return this._pSBiWeeklyBinsNeeded;
case "_pSWeekly2xBinsNeeded": return this._pSWeekly2xBinsNeeded;
case "_pSWeekly3xBinsNeeded": return this._pSWeekly3xBinsNeeded;
case "_pSWeekly4xBinsNeeded": return this._pSWeekly4xBinsNeeded;
case "_pSWeekly5xBinsNeeded": return this._pSWeekly5xBinsNeeded;
case "_tBWeeklyCoilsNeeded": return this._tBWeeklyCoilsNeeded;
case "_tBBiWeeklyCoilsNeeded": return this._tBBiWeeklyCoilsNeeded;
case "_tBWeekly2xCoilsNeeded": return this._tBWeekly2xCoilsNeeded;
case "_tBWeekly3xCoilsNeeded": return this._tBWeekly3xCoilsNeeded;
case "_tBWeekly4xCoilsNeeded": return this._tBWeekly4xCoilsNeeded;
case "_tBWeekly5xCoilsNeeded": return this._tBWeekly5xCoilsNeeded;
case "_wSBinSizeWeekly": return this._wSBinSizeWeekly;
case "_wSBinSizeBiWeekly": return this._wSBinSizeBiWeekly;
case "_wSBinSize2xWeekly": return this._wSBinSize2xWeekly;
case "_wSBinSize3xWeekly": return this._wSBinSize3xWeekly;
case "_wSBinSize4xWeekly": return this._wSBinSize4xWeekly;
case "_wSBinSize5xWeekly": return this._wSBinSize5xWeekly;
case "_wSWeeklyBinsNeeded": return this._wSWeeklyBinsNeeded;
case "_wSBiWeeklyBinsNeeded": return this._wSBiWeeklyBinsNeeded;
case "_wSWeekly2xBinsNeeded": return this._wSWeekly2xBinsNeeded;
case "_wSWeekly3xBinsNeeded": return this._wSWeekly3xBinsNeeded;
case "_wSWeekly4xBinsNeeded": return this._wSWeekly4xBinsNeeded;
case "_wSWeekly5xBinsNeeded": return this._wSWeekly5xBinsNeeded;
case "_pLWeeklyBinsNeeded": return this._pLWeeklyBinsNeeded;
case "_pLBiWeeklyBinsNeeded": return this._pLBiWeeklyBinsNeeded;
case "_pLWeekly2xBinsNeeded": return this._pLWeekly2xBinsNeeded;
case "_pLWeekly3xBinsNeeded": return this._pLWeekly3xBinsNeeded;
case "_pLWeekly4xBinsNeeded": return this._pLWeekly4xBinsNeeded;
case "_pLWeekly5xBinsNeeded": return this._pLWeekly5xBinsNeeded;
case "_manufacturerName": return this._manufacturerName;
case "_mfrPartNumber": return this._mfrPartNumber;
case "_itemdescription": return this._itemdescription;
case "_pSBinSize": return this._pSBinSize;
case "_tBCoilSize": return this._tBCoilSize;
case "_tBCoilSlot": return this._tBCoilSlot;
case "_tBAccessories": return this._tBAccessories;
case "_tBType": return this._tBType;
case "_pLLockerSize": return this._pLLockerSize;
case "_pLMaxLockerCapacity": return this._pLMaxLockerCapacity;
case "_salesItemStatusNo": return this._salesItemStatusNo;
case "_notes": return this._notes;
case "_plPushover": return this._plPushover;
case "_ovrWeeklyReplen": return this._ovrWeeklyReplen;
case "_pSPieBin": return this._pSPieBin;
case "_usePSLocker": return this._usePSLocker;
case "_psLockerSizeType": return this._psLockerSizeType;
case "_psNoOfLockers": return this._psNoOfLockers;
case "_tBRiser": return this._tBRiser;
case "_tBFlipBar": return this._tBFlipBar;
case "_tBVerticalPartition": return this._tBVerticalPartition;
case "_itemHeight": return this._itemHeight;
case "_itemLength": return this._itemLength;
case "_itemWidth": return this._itemWidth;
case "_itemWeight": return this._itemWeight;
case "_pSSizingComplete": return this._pSSizingComplete;
case "_wSSizingComplete": return this._wSSizingComplete;
				// An unknown member name throws a general Exception that includes the name, so a
				// mapping that refers to a field with no case here fails as soon as that field is
				// read.
				default: throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			// Unboxes value to each field's exact type, so the boxed value must already have that
			// type. For example, a boxed long for "_tBType" throws InvalidCastException.
			set
			{
                // While loading, a null value is skipped and the field keeps its current value, so
                // a null column leaves non-nullable fields such as _tBType at their defaults.
                // Outside loading, null reaches the casts: it throws for (int) fields and stores
                // null in string and nullable fields.
                if (value == null && base.IsLoading)
                    return; 
				switch (memberName)
				{
					
// Field writes here go around OnPropertyChanging and OnPropertyChanged, so the object's change
// tracking sees no change from a value set through the indexer.
case "_opportunityItemID": this._opportunityItemID = (int) value; break;
case "_opportunityID": this._opportunityID = (int) value; break;
case "_salesItemID": this._salesItemID = (int) value; break;
case "_currentUsage": this._currentUsage = (string) value; break;
case "_defaultIssueType": this._defaultIssueType = (string) value; break;
case "_defaultIssueQty": this._defaultIssueQty = (string) value; break;
case "_customerItemNumber": this._customerItemNumber = (string) value; break;
case "_endUserNumber": this._endUserNumber = (string) value; break;
case "_weeklyReplen": this._weeklyReplen = (string) value; break;
case "_biWeeklyReplen": this._biWeeklyReplen = (string) value; break;
case "_weeklyReplen2x": this._weeklyReplen2x = (string) value; break;
case "_weeklyReplen3x": this._weeklyReplen3x = (string) value; break;
case "_weeklyReplen4x": this._weeklyReplen4x = (string) value; break;
case "_weeklyReplen5x": this._weeklyReplen5x = (string) value; break;
case "_pSWeeklyBinsNeeded": this._pSWeeklyBinsNeeded = (string) value; break;
case "_pSBiWeeklyBinsNeeded": this._pSBiWeeklyBinsNeeded = (string) value; break;
case "_pSWeekly2xBinsNeeded": this._pSWeekly2xBinsNeeded = (string) value; break;
case "_pSWeekly3xBinsNeeded": this._pSWeekly3xBinsNeeded = (string) value; break;
case "_pSWeekly4xBinsNeeded": this._pSWeekly4xBinsNeeded = (string) value; break;
case "_pSWeekly5xBinsNeeded": this._pSWeekly5xBinsNeeded = (string) value; break;
case "_tBBiWeeklyCoilsNeeded": this._tBBiWeeklyCoilsNeeded = (string) value; break;
case "_tBWeeklyCoilsNeeded": this._tBWeeklyCoilsNeeded = (string) value; break;
case "_tBWeekly2xCoilsNeeded": this._tBWeekly2xCoilsNeeded = (string) value; break;
case "_tBWeekly3xCoilsNeeded": this._tBWeekly3xCoilsNeeded = (string) value; break;
case "_tBWeekly4xCoilsNeeded": this._tBWeekly4xCoilsNeeded = (string) value; break;
case "_tBWeekly5xCoilsNeeded": this._tBWeekly5xCoilsNeeded = (string) value; break;
case "_wSBinSizeWeekly": this._wSBinSizeWeekly = (string) value; break;
case "_wSBinSizeBiWeekly": this._wSBinSizeBiWeekly = (string) value; break;
case "_wSBinSize2xWeekly": this._wSBinSize2xWeekly = (string) value; break;
case "_wSBinSize3xWeekly": this._wSBinSize3xWeekly = (string) value; break;
case "_wSBinSize4xWeekly": this._wSBinSize4xWeekly = (string) value; break;
case "_wSBinSize5xWeekly": this._wSBinSize5xWeekly = (string) value; break;
case "_wSWeeklyBinsNeeded": this._wSWeeklyBinsNeeded = (string) value; break;
case "_wSBiWeeklyBinsNeeded": this._wSBiWeeklyBinsNeeded = (string) value; break;
case "_wSWeekly2xBinsNeeded": this._wSWeekly2xBinsNeeded = (string) value; break;
case "_wSWeekly3xBinsNeeded": this._wSWeekly3xBinsNeeded = (string) value; break;
case "_wSWeekly4xBinsNeeded": this._wSWeekly4xBinsNeeded = (string) value; break;
case "_wSWeekly5xBinsNeeded": this._wSWeekly5xBinsNeeded = (string) value; break;
case "_pLWeeklyBinsNeeded": this._pLWeeklyBinsNeeded = (string) value; break;
case "_pLBiWeeklyBinsNeeded": this._pLBiWeeklyBinsNeeded = (string) value; break;
case "_pLWeekly2xBinsNeeded": this._pLWeekly2xBinsNeeded = (string) value; break;
case "_pLWeekly3xBinsNeeded": this._pLWeekly3xBinsNeeded = (string) value; break;
case "_pLWeekly4xBinsNeeded": this._pLWeekly4xBinsNeeded = (string) value; break;
case "_pLWeekly5xBinsNeeded": this._pLWeekly5xBinsNeeded = (string) value; break;
case "_manufacturerName": this._manufacturerName = (string) value; break;
case "_mfrPartNumber": this._mfrPartNumber = (string) value; break;
case "_itemdescription": this._itemdescription = (string) value; break;
case "_pSBinSize": this._pSBinSize = (string) value; break;
case "_tBCoilSize": this._tBCoilSize = (string) value; break;
case "_tBCoilSlot": this._tBCoilSlot = (string) value; break;
case "_tBAccessories": this._tBAccessories = (string) value; break;
case "_tBType": this._tBType = (int) value; break;
case "_pLLockerSize": this._pLLockerSize = (string) value; break;
case "_pLMaxLockerCapacity": this._pLMaxLockerCapacity = (int) value; break;
// Nullable casts accept either null or a boxed value of the underlying type; a boxed int for this
// byte? field would throw InvalidCastException.
case "_salesItemStatusNo": this._salesItemStatusNo = (byte?) value; break;
case "_notes": this._notes = (string) value; break;
case "_plPushover": this._plPushover = (bool?) value; break;
case "_pSPieBin": this._pSPieBin = (bool?) value; break;
case "_ovrWeeklyReplen": this._ovrWeeklyReplen = (int?) value; break;
case "_usePSLocker": this._usePSLocker = (bool?) value; break;
case "_psLockerSizeType": this._psLockerSizeType = (string) value; break;
case "_psNoOfLockers": this._psNoOfLockers = (int?) value; break;
case "_tBRiser": this._tBRiser = (bool?) value; break;
case "_tBFlipBar": this._tBFlipBar = (bool?) value; break;
case "_tBVerticalPartition": this._tBVerticalPartition = (bool?) value; break;
case "_itemHeight": this._itemHeight = (decimal?) value; break;
case "_itemLength": this._itemLength = (decimal?) value; break;
case "_itemWidth": this._itemWidth = (decimal?) value; break;
case "_itemWeight": this._itemWeight = (decimal?) value; break;
case "_pSSizingComplete": this._pSSizingComplete = (bool?) value; break;
case "_wSSizingComplete": this._wSSizingComplete = (bool?) value; break;
					// Mirrors the getter's default, so the getter and setter must list the same
					// field names to keep reads and writes working for every mapped field.
					default: throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

        #region Child Lists
        /// <summary>
        /// Owned child list of OpportunityItemDetail, obtained through GetRelatedChildList and the
        /// registered property info below. UpdateSizingWithSalesItem clears it and refills it.
        /// </summary>
        public WORMapperBusinessListBase<OpportunityItemDetail> OpportunityItemDetailList
        {
            get
            {
                return GetRelatedChildList<OpportunityItemDetail>(OpportunityItemDetailListProperty);
            }
        }
        /// <summary>
        /// The name passed to the PropertyInfo must match the property name
        /// OpportunityItemDetailList, which is how CSLA's registered-property lookup identifies it.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<OpportunityItemDetail>> OpportunityItemDetailListProperty = RegisterProperty<WORMapperBusinessListBase<OpportunityItemDetail>>(new global::Csla.PropertyInfo<WORMapperBusinessListBase<OpportunityItemDetail>>("OpportunityItemDetailList"));
    		#endregion



        #region IComparable<X> Members

        /// <summary>
        /// Orders items by OpportunityItemID alone; two items with equal IDs compare as equal
        /// whatever their other fields hold. Passing a null item throws NullReferenceException,
        /// because other's field is read directly.
        /// </summary>
        public int CompareTo(OpportunityItem other)
        {
            // For example, IDs 3 and 8 give -1, 8 and 3 give 1, and 5 and 5 give 0. Comparing with
            // > avoids the overflow that subtracting the IDs could cause.
            if (_opportunityItemID == other._opportunityItemID)
                return 0;
            else
            if (_opportunityItemID > other._opportunityItemID)
                return 1;
            else
                return -1;
        }
        #endregion
        
    }
}
