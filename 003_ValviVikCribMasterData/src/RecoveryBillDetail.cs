/*
 * Holds one line of a recovery bill: a crib bin, its item, quantity snapshots, recovery quantity,
 * price and comments. A line is usually built from a STATION by CreateChild. SyncItemData and
 * SyncCribBinData then pull item and bin data through the ItemObject and BinObject dependency
 * lookups, which are keyed by item number and crib bin. The rules registered in AddBusinessRules
 * check that bin and item agree, keep quantities within the consigned amount, and recompute the
 * extended price. A nonzero RecBillTransNo marks the line as invoiced: it locks the crib bin,
 * quantity and price, and switches the displayed quantities to the snapshot stored on the line.
 * The ORM reads and writes the backing fields by name through the IObjectHelper indexer, not
 * through the property setters.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Validation;
using Wilson.ORMapper;
using Csla.WORMapper;
using System.Net.Mail;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Properties;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// RecoveryBillDetail Object
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DataObject(true)]
    public class RecoveryBillDetail : PersistBase<RecoveryBillDetail>, IObjectHelper, IComparable<RecoveryBillDetail>
    {
        #region Business Methods
        #region Private members

        int _recoveryBillDetailNo;
        int _recoveryBillNo;
        string _recBillCribBin;
        string _recBillItemNumber;
        /// <summary>
        /// Snapshot of the bin and consigned quantities taken when the line is created or synced
        /// from its bin. The Effective quantity properties show these for new or invoiced lines.
        /// </summary>
        int? _recBillBinQuantity;
        int? _recBillConsignedQuantity;
        int? _recoveryQuantity;
        decimal? _recoveryPrice;
        decimal? _recoveryPriceExt;
        string _recBillDetailComments;
        int? _recBillTransNo;
        string _description1;
        string _description2;
        short? _itemType;
        DateTime? _dateLastReceipt;
        DateTime? _dateLastIssue;
        /// <summary>
        /// Current bin values, set only through the IObjectHelper indexer. They are shown for saved
        /// lines that are not yet invoiced.
        /// </summary>
        int? _currentBinQuantity;
        int? _currentConsignedQuantity;

        #endregion

        #region Create a New child object

        /// <summary>
        /// Copies the station's crib bin, item, both quantities and recovery price through the
        /// property setters, so each change is tracked like a user edit. RecoveryQuantity is left
        /// unset, so RecoveryPriceExt has nothing to multiply until a quantity is given.
        /// </summary>
        public static RecoveryBillDetail CreateChild(STATION sourceStation)
        {
            var result = CreateChild();

            result.RecBillCribBin = sourceStation.CribBin;
            result.RecBillItemNumber = sourceStation.Item;
            result.RecBillBinQuantity = sourceStation.BinQuantity;
            result.RecBillConsignedQuantity = sourceStation.ConsignedQuantity;
            result.RecoveryPrice = sourceStation.RecoveryPrice;

            return result;
        }

        #endregion Create a New child object

        #region Recovery bill properties

        /// <summary>
        /// A line counts as closed when it has its own nonzero transaction number. Otherwise it
        /// takes the closed state of the parent RecoveryBill found by GetBaseObject. With no parent
        /// bill it is open.
        /// </summary>
        private bool IsClosed
        {
            get
            {
                bool closed = false;

                if(RecBillTransNo.GetValueOrDefault(0) != 0)
                    closed = true;
                else
                {
                    var bill = GetBaseObject() as RecoveryBill;
                    if(bill != null)
                        closed = bill.IsClosed;
                }

                return closed;
            }
        }

        #endregion Recovery bill properties

        #region Child Factory Methods

        #endregion Child Factory Methods

        #region Adjust Quantities and Comment

        /// <summary>
        /// Sets the recovery quantity and records why in an "[AUTO: &lt;short date&gt; reason]"
        /// tag. Any earlier tag is replaced at the same position rather than appended again.
        /// Example: "Short count [AUTO: &lt;old date&gt; old]" is stripped to "Short count" with
        /// index 11, then " [AUTO: &lt;today&gt; reason]" is inserted at 11. The result is passed
        /// to TrimToFitDatabaseField together with the field name.
        /// </summary>
        internal void AutoAdjust(int quantity, string reason)
        {
            string comment = string.Format("[AUTO: {0} {1}]", Csla.WORMapper.Util.DateTimeHelper.Now.ToShortDateString(), reason);

            int index;
            string baseComment = StripAutoComment(RecBillDetailComments, out index);
            if(string.IsNullOrEmpty(baseComment))
            {
                RecBillDetailComments = TrimToFitDatabaseField(comment, "RecBillDetailComments");
            }
            else
            {
                // No earlier tag was found, so the new tag goes at the end of the existing text.
                // The ' ' prefix below separates it from that text.
                if(index < 0)
                    index = baseComment.Length;
                RecBillDetailComments = TrimToFitDatabaseField(
                    baseComment.Insert(index, index > 0 ? ' ' + comment : comment),
                    "RecBillDetailComments");
            }

            RecoveryQuantity = quantity;
        }

        /// <summary>
        /// Returns the comment text with the auto tag removed and, in nIndex, where the removed
        /// text began. nIndex is -1 when the comment is empty or has no tag. The parameter hides
        /// the property of the same name, so all reads here use the argument.
        /// </summary>
        string StripAutoComment(string RecBillDetailComments, out int nIndex)
        {
            nIndex = -1;
            if(string.IsNullOrEmpty(RecBillDetailComments))
                return string.Empty;

            nIndex = RecBillDetailComments.IndexOf("[AUTO: ");
            if(nIndex < 0)
                return RecBillDetailComments;

            // Steps back over one whitespace character before the tag so that it is removed too.
            // AutoAdjust puts back exactly one space when it reinserts the tag.
            if(nIndex > 0 && char.IsWhiteSpace(RecBillDetailComments[nIndex-1]))
                --nIndex;

            // The removal runs from the tag start to the last ']' in the whole string. If no ']'
            // follows the tag, everything from the tag onward is dropped instead.
            int nEnd = RecBillDetailComments.LastIndexOf(']');
            if(nEnd > nIndex)
                return RecBillDetailComments.Remove(nIndex, nEnd - nIndex + 1);
            else
                return RecBillDetailComments.Substring(0, nIndex);
        }


        #endregion Adjust Quantities and Comment

        #region Object Properties

        [System.ComponentModel.Browsable(false)]
        public INVENTRY ItemObject
        {
            // Resolves the INVENTRY record whose key is the current RecBillItemNumber, through the
            // dependency property registered at the bottom of the class.
            get { return GetDependencyProperty(INVENTRYObjectProperty, RecBillItemNumber); }
        }

        [System.ComponentModel.Browsable(false)]
        public STATION BinObject
        {
            // Resolves the STATION record keyed by the current RecBillCribBin.
            get { return GetDependencyProperty(STATIONObjectProperty, RecBillCribBin); }
        }

        /// <summary>
        /// Refreshes the cached descriptions and item type from the item record. If the current bin
        /// holds a different item, the crib bin is cleared through its setter, so the change is
        /// tracked and the crib bin rules see it. The cached fields are written directly and raise
        /// no change notification.
        /// </summary>
        public void SyncItemData()
        {
            var item = ItemObject;
            if(item != null)
            {
                _description1 = item.Description1;
                _description2 = item.Description2;
                _itemType = item.ItemType;

                var station = BinObject;
                // Clear crib bin if it isn't the proper one for the item
                if(station != null && !string.Equals(station.Item, RecBillItemNumber))
                    RecBillCribBin = null;
            }
            else
            {
                _description1 = null;
                _description2 = null;
                _itemType = null;
            }
        }

        /// <summary>
        /// Refreshes the bin and consigned snapshots and the last issue and receipt dates from the
        /// bin record, or clears them all when no bin is found. The fields are written directly
        /// rather than through the setters, so no change notification is raised for them.
        /// </summary>
        public void SyncCribBinData()
        {
            STATION station = BinObject;
            if(station != null)
            {
                _recBillBinQuantity = station.BinQuantity;
                _recBillConsignedQuantity = station.ConsignedQuantity; 
                _dateLastIssue = station.DateLastIssue; 
                _dateLastReceipt = station.DateLastReceipt; 
            }
            else
            {
                _recBillBinQuantity = null;
                _recBillConsignedQuantity = null;
                _dateLastIssue = null; 
                _dateLastReceipt = null; 
            }
        }

        [DisplayColumn("Cust. Owned Qty.", -1)]
        public int? OwnedQuantity
        {
            // Effective bin quantity minus effective consigned quantity, with a null consigned
            // amount treated as 0. Example: 10 in the bin and 4 consigned gives 6. A null bin
            // quantity makes the result null.
            get
            {
                var binQuantity = EffectiveBinQuantity;
                var consignedQuantity = EffectiveConsignedQuantity;
                return binQuantity - consignedQuantity.GetValueOrDefault(0);
            }
        }

        [DisplayColumn("Bin Qty", 5)]
        public int? EffectiveBinQuantity
        {
            // New or invoiced lines show the stored snapshot; saved open lines show
            // CurrentBinQuantity. Example: a saved line with no transaction number, a snapshot of
            // 8 and a current value of 5 shows 5.
            get { return (IsNew || RecBillTransNo.GetValueOrDefault(0) != 0) ? RecBillBinQuantity : CurrentBinQuantity; }
        }

        [DisplayColumn("Consign Qty", 6)]
        public int? EffectiveConsignedQuantity
        {
            // Uses the same choice between snapshot and current value as EffectiveBinQuantity,
            // applied to the consigned quantities.
            get { return (IsNew || RecBillTransNo.GetValueOrDefault(0) != 0) ? RecBillConsignedQuantity : CurrentConsignedQuantity; }            
        }

        #endregion Object Properties

        #region Validation Rules

        protected override bool IsDirtyLookup
        {
            get
            {
                // True for a new line once either crib bin or item number is filled in, and for
                // any line whose crib bin or item backing field is dirty. A new line with both
                // values empty gives false.
                return (IsNew && !(string.IsNullOrEmpty(_recBillCribBin) && string.IsNullOrEmpty(_recBillItemNumber))) || IsDirtyField("_recBillCribBin") || IsDirtyField("_recBillItemNumber");
            }
        }

        protected override void AddBusinessRules()
        {
            // Base rules are added first, and the rules below follow them.
            base.AddBusinessRules();

            // All unbilled recovery bill items must have a valid crib and bin combination
            ValidationRules.AddRule(CommonRules.StringRequired, "RecBillCribBin");

            // All unbilled recovery bill items must have a valid item number
            ValidationRules.AddRule(CommonRules.StringRequired, "RecBillItemNumber");

            // Bin must be enabled for recovery management
            ValidationRules.AddRule<RecoveryBillDetail>(BinMustUseRecoveryManagement, "RecBillCribBin");

            // Crib/Bin may not be changed after item has been invoiced
            ValidationRules.AddRule<RecoveryBillDetail>(BlockCribBinChangesAfterInvoice, "RecBillCribBin");

            // Crib/Bin may not be duplicated on another open recovery bill
            ValidationRules.AddRule<RecoveryBillDetail>(WarnDuplicateCribBin, "RecBillCribBin");

            // Quantity can't exceed the number consigned
            ValidationRules.AddRule<RecoveryBillDetail>(RecoveryQtyCannotExceedConsigned, "RecoveryQuantity");

            // Quantity can't be changed once invoiced
            ValidationRules.AddRule<RecoveryBillDetail>(BlockQuantityChangesAfterInvoice, "RecoveryQuantity");

            // If the consigned quantity changes, check that the recovery quantity is still valid
            ValidationRules.AddDependentProperty("RecBillConsignedQuantity", "RecoveryQuantity");

            // The crib/bin number must match the item number
            ValidationRules.AddRule<RecoveryBillDetail>(CribBinMustMatchItem, "RecBillItemNumber");

            // If the crib/bin changes, the item number also needs to be checked
            ValidationRules.AddDependentProperty("RecBillCribBin", "RecBillItemNumber");

            // Keep recovery price extended in sync with recovery quantity
            ValidationRules.AddRule<RecoveryBillDetail>(SyncExtPrice, "RecoveryQuantity");
            // Both RecBillConsignedQuantity and RecoveryPrice are declared dependents of
            // RecoveryQuantity. A price change therefore reruns SyncExtPrice, and a consigned
            // change reruns the limit check.
            ValidationRules.AddDependentProperty("RecoveryPrice", "RecoveryQuantity");

            // Don't allow changes to price after invoice
            ValidationRules.AddRule<RecoveryBillDetail>(BlockPriceChangesAfterInvoice, "RecoveryPrice");
        }

        #region Business Rules

        /// <summary>
        /// Quantity cannot exceed consigned quantity
        /// </summary>
        protected static bool RecoveryQtyCannotExceedConsigned(RecoveryBillDetail target, RuleArgs e)
        {
            // Fails only when a recovery quantity is set and is greater than the effective
            // consigned quantity, with a null consigned amount counted as 0. Example: quantity 5
            // with consigned null fails, and quantity 3 with consigned 4 passes. A null quantity
            // passes, because the lifted comparison yields false.
            bool result = true;

            var quantity = target.RecoveryQuantity;
            var consigned = target.EffectiveConsignedQuantity;
            if(quantity > consigned.GetValueOrDefault(0) && quantity.HasValue)
            {
                e.Description = string.Format("Recovery quantity {0} cannot exceed consigned quantity {1}",
                    target.RecoveryQuantity,
                    target.EffectiveConsignedQuantity);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Synchronize extended price with price and quantity
        /// </summary>
        protected static bool SyncExtPrice(RecoveryBillDetail target, RuleArgs e)
        {
            // Always passes; the rule exists for its side effect of recomputing the extended
            // total. Example: price 2.50 times quantity 4 sets 10.00. Either value being null sets
            // null. The internal setter is used, so the change is tracked.
            target.RecoveryPriceExt = (target.RecoveryPrice.HasValue && target.RecoveryQuantity.HasValue) ? target.RecoveryPrice.Value * target.RecoveryQuantity.Value : (decimal?)null;
            return true;
        }

        /// <summary>
        /// Data must be crib and bin controlled
        /// </summary>
        protected static bool BinMustUseRecoveryManagement(RecoveryBillDetail target, RuleArgs e)
        {
            // Passes when no bin record resolves, so an unknown bin is not reported by this rule.
            // It fails only for a found bin whose IsRecoveryManaged is false.
            bool result = true;

            if(target.BinObject != null)
            {
                if(!target.BinObject.IsRecoveryManaged)
                {
                    e.Description = string.Format("Bin '{0}' is not configured to use recovery management", target.RecBillCribBin);
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Crib/Bin may not be changed after item has been invoiced
        /// </summary>
        protected static bool BlockCribBinChangesAfterInvoice(RecoveryBillDetail target, RuleArgs e)
        {
            bool result = true;

            // Fails only when the line carries a nonzero transaction number and the crib bin
            // backing field is marked dirty. A null transaction number counts as 0, meaning not
            // invoiced.
            if(target.RecBillTransNo.GetValueOrDefault(0) != 0 && target.IsDirtyField("_recBillCribBin"))
            {
                e.Description = "Changes not allowed after item has been invoiced";
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Adjustment quantity may not be changed after item has been invoiced
        /// </summary>
        protected static bool BlockQuantityChangesAfterInvoice(RecoveryBillDetail target, RuleArgs e)
        {
            bool result = true;

            // Applies the same invoiced-and-dirty test as the crib bin rule, to the recovery
            // quantity field.
            if(target.RecBillTransNo.GetValueOrDefault(0) != 0 && target.IsDirtyField("_recoveryQuantity"))
            {
                e.Description = "Changes not allowed after item has been invoiced";
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Price may not be changed after item has been invoiced
        /// </summary>
        protected static bool BlockPriceChangesAfterInvoice(RecoveryBillDetail target, RuleArgs e)
        {
            bool result = true;

            // Applies the same invoiced-and-dirty test, to the recovery price field.
            if(target.RecBillTransNo.GetValueOrDefault(0) != 0 && target.IsDirtyField("_recoveryPrice"))
            {
                e.Description = "Changes not allowed after item has been invoiced";
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Inform the user that this crib/bin is already listed on another open recovery bill
        /// </summary>
        protected static bool WarnDuplicateCribBin(RecoveryBillDetail target, RuleArgs e)
        {
            // Runs only for new lines or a changed crib bin, and only when a crib bin is set. It
            // adds the saved detail rows on bills with status 0, 1 or 2 that use the same bin
            // (excluding this line's own row number) to the matching lines in the parent bill's
            // in-memory list. The rule reports with Warning severity, which in CSLA does not make
            // the object invalid. The message counts this line too: one other open use gives
            // "There are 2 open recovery bill items".
            bool result = true;

            if((target.IsNew || target.IsDirtyField("_recBillCribBin")) && !string.IsNullOrEmpty(target.RecBillCribBin))
            {
                // check open bills - note we're not instantiating the bill detail business objects and persisting the entire graph here like we normally do
                var cnt = RecoveryBillDetail.Count("RECBILLCRIBBIN={0} AND RECOVERYBILLDETAILNO <> {1} AND EXISTS (SELECT * FROM RECOVERYBILL WHERE RECOVERYBILLDETAIL.RECOVERYBILLNO = RECOVERYBILL.RECOVERYBILLNO AND RECBILLSTATUSNO IN (0,1,2))", target._recBillCribBin, target.RecoveryBillDetailNo);

                // check unsaved objects
                var bill = target.GetBaseObject() as RecoveryBill;
                if(bill != null)
                {
                    cnt += bill.RecoveryBillDetailList.Count(x => !x.Equals(target) && x.RecBillCribBin == target.RecBillCribBin && (x.IsNew || target.IsDirtyField("_recBillCribBin")));
                }

                if(cnt > 0)
                {
                    e.Description = string.Format("There are {0} open recovery bill items for bin '{1}'",
                        cnt+1, target.RecBillCribBin);
                    e.Severity = RuleSeverity.Warning;
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Crib/bin must contain the item
        /// </summary>
        protected static bool CribBinMustMatchItem(RecoveryBillDetail target, RuleArgs e)
        {
            // Checked only when an item number is present and the line is new or its crib bin or
            // item field is dirty. It passes when no bin resolves. Otherwise it fails when the
            // bin's item differs from this line's item, using an ordinal comparison, and the
            // message comes from the resource string.
            bool result = true;

            if(!string.IsNullOrEmpty(target.RecBillItemNumber) && (target.IsNew || target.IsDirtyField("_recBillCribBin") || target.IsDirtyField("_recBillItemNumber")))
            {
                if(target.BinObject != null)
                {
                    if(!string.Equals(target.RecBillItemNumber, target.BinObject.Item))
                    {
                        e.Description = string.Format(Resource.IDS_MSG_BINDOESNOTCONTAINITEM, target.RecBillCribBin, target.RecBillItemNumber);
                        result = false;
                    }
                }
            }

            return result;
        }

        #endregion Business Rules

        #endregion Validation Rules

        #region ORMapped Properties

        /// <summary>
        /// Primary key of the line; DataObjectField(true, true) marks it as both key and identity
        /// for data binding. It is settable only inside the assembly.
        /// </summary>
        [System.ComponentModel.DataObjectField(true, true)]
        [System.ComponentModel.ReadOnly(true)]
        public int RecoveryBillDetailNo
        {
            get { return _recoveryBillDetailNo; }
            internal set
            {
                if(_recoveryBillDetailNo != value)
                {
                    OnPropertyChanging("RecoveryBillDetailNo", _recoveryBillDetailNo, "_recoveryBillDetailNo");
                    _recoveryBillDetailNo = value;
                    OnPropertyChanged("RecoveryBillDetailNo");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int RecoveryBillNo
        {
            get { return _recoveryBillNo; }
            internal set
            {
                if(_recoveryBillNo != value)
                {
                    OnPropertyChanging("RecoveryBillNo", _recoveryBillNo, "_recoveryBillNo");
                    _recoveryBillNo = value;
                    OnPropertyChanged("RecoveryBillNo");
                }
            }
        }

        /// <summary>
        /// Each setter follows the same pattern. It acts only on a real change, calls
        /// OnPropertyChanging with the old value and the backing field name before assigning, and
        /// calls OnPropertyChanged after. That field name is what IsDirtyField is later asked
        /// about.
        /// </summary>
        [DisplayColumn("Crib/Bin", 0)]
        public string RecBillCribBin
        {
            get { return _recBillCribBin; }
            set
            {
                if(_recBillCribBin != value)
                {
                    OnPropertyChanging("RecBillCribBin", _recBillCribBin, "_recBillCribBin");
                    _recBillCribBin = value;
                    OnPropertyChanged("RecBillCribBin");
                }
            }
        }

        [DisplayColumn("Item Number", 1)]
        public string RecBillItemNumber
        {
            get { return _recBillItemNumber; }
            set
            {
                if(_recBillItemNumber != value)
                {
                    OnPropertyChanging("RecBillItemNumber", _recBillItemNumber, "_recBillItemNumber");
                    _recBillItemNumber = value;
                    OnPropertyChanged("RecBillItemNumber");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int? RecBillBinQuantity
        {
            get { return _recBillBinQuantity; }
            internal set
            {
                // Nullable values are compared by value and by HasValue, so going from null to 0
                // counts as a change even though both defaults are 0.
                if(_recBillBinQuantity.GetValueOrDefault() != value.GetValueOrDefault() || _recBillBinQuantity.HasValue != value.HasValue)
                {
                    OnPropertyChanging("RecBillBinQuantity", _recBillBinQuantity, "_recBillBinQuantity");
                    _recBillBinQuantity = value;
                    OnPropertyChanged("RecBillBinQuantity");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int? RecBillConsignedQuantity
        {
            get { return _recBillConsignedQuantity; }
            internal set
            {
                if(_recBillConsignedQuantity.GetValueOrDefault() != value.GetValueOrDefault() || _recBillConsignedQuantity.HasValue != value.HasValue)
                {
                    OnPropertyChanging("RecBillConsignedQuantity", _recBillConsignedQuantity, "_recBillConsignedQuantity");
                    _recBillConsignedQuantity = value;
                    OnPropertyChanged("RecBillConsignedQuantity");
                }
            }
        }

        [DisplayColumn("Recovery Qty", 2)]
        public int? RecoveryQuantity
        {
            get { return _recoveryQuantity; }
            set
            {
                if(_recoveryQuantity.GetValueOrDefault() != value.GetValueOrDefault() || _recoveryQuantity.HasValue != value.HasValue)
                {
                    OnPropertyChanging("RecoveryQuantity", _recoveryQuantity, "_recoveryQuantity");
                    _recoveryQuantity = value;
                    OnPropertyChanged("RecoveryQuantity");
                }
            }
        }

        [DisplayColumn("Recovery Price", 3)]
        public decimal? RecoveryPrice
        {
            get { return _recoveryPrice; }
            set
            {
                if(_recoveryPrice.GetValueOrDefault() != value.GetValueOrDefault() || _recoveryPrice.HasValue != value.HasValue)
                {
                    OnPropertyChanging("RecoveryPrice", _recoveryPrice, "_recoveryPrice");
                    _recoveryPrice = value;
                    OnPropertyChanged("RecoveryPrice");
                }
            }
        }

        [DisplayColumn("Recovery Total", 4)]
        [System.ComponentModel.ReadOnly(true)]
        public decimal? RecoveryPriceExt
        {
            get { return _recoveryPriceExt; }
            internal set
            {
                // Set by SyncExtPrice; the setter is internal, so outside code cannot write a
                // total that disagrees with price times quantity.
                if(_recoveryPriceExt.GetValueOrDefault() != value.GetValueOrDefault() || _recoveryPriceExt.HasValue != value.HasValue)
                {
                    OnPropertyChanging("RecoveryPriceExt", _recoveryPriceExt, "_recoveryPriceExt");
                    _recoveryPriceExt = value;
                    OnPropertyChanged("RecoveryPriceExt");
                }
            }
        }

        [DisplayColumn("Comments", 11)]
        public string RecBillDetailComments
        {
            get { return _recBillDetailComments; }
            set
            {
                if(_recBillDetailComments != value)
                {
                    OnPropertyChanging("RecBillDetailComments", _recBillDetailComments, "_recBillDetailComments");
                    _recBillDetailComments = value;
                    OnPropertyChanged("RecBillDetailComments");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int? RecBillTransNo
        {
            get { return _recBillTransNo; }
            internal set
            {
                // A nonzero value marks the line as invoiced. The Effective quantities, the three
                // block rules and IsClosed all test it this way.
                if(_recBillTransNo.GetValueOrDefault() != value.GetValueOrDefault() || _recBillTransNo.HasValue != value.HasValue)
                {
                    OnPropertyChanging("RecBillTransNo", _recBillTransNo, "_recBillTransNo");
                    _recBillTransNo = value;
                    OnPropertyChanged("RecBillTransNo");
                }
            }
        }

        [DisplayColumn("Description1", 7)]
        public string Description1
        {
            // Description1, Description2 and ItemType are read-only; SyncItemData and the indexer
            // fill them.
            get { return _description1; }
        }

        [DisplayColumn("Description2", -1)]
        public string Description2
        {
            get { return _description2; }
        }

        public short? ItemType
        {
            get { return _itemType; }
        }

        [DisplayColumn("Last Receipt", 9)]
        public DateTime? DateLastReceipt
        {
            get { return _dateLastReceipt; }
        }

        [DisplayColumn("Last Issue", 10)]
        public DateTime? DateLastIssue
        {
            get { return _dateLastIssue; }
        }

        public int? CurrentBinQuantity
        {
            get { return _currentBinQuantity; }
        }

        public int? CurrentConsignedQuantity
        {
            get { return _currentConsignedQuantity; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Protected, so new lines come from the factory methods.
        /// </summary>
        protected RecoveryBillDetail() { /* Prevent direct creation */ }
        /// <summary>
        /// The flag is passed to the base constructor unchanged.
        /// </summary>
        public RecoveryBillDetail(bool startTracking) : base(startTracking) {}
        #endregion Constructors

        #region PersistBase Overrides

        public override object GetPrimaryKeyValue()
        {
            // Returns the boxed detail number. GetPrimaryKeyMember names its backing field, which
            // must match a case in the indexer below.
            return _recoveryBillDetailNo;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_recoveryBillDetailNo";
        }

        #endregion PersistBase Overrides
        #endregion

        #region IObjectHelper Implementation
        /// <summary>
        /// Lets the mapper read and write the backing fields by field name. This bypasses the
        /// setters and so raises no change notifications. Any name not listed throws.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch(memberName)
                {
                    case "_recoveryBillDetailNo":
                        return _recoveryBillDetailNo;
                    case "_recoveryBillNo":
                        return _recoveryBillNo;
                    case "_recBillCribBin":
                        return _recBillCribBin;
                    case "_recBillItemNumber":
                        return _recBillItemNumber;
                    case "_recBillBinQuantity":
                        return _recBillBinQuantity;
                    case "_recBillConsignedQuantity":
                        return _recBillConsignedQuantity;
                    case "_recoveryQuantity":
                        return _recoveryQuantity;
                    case "_recoveryPrice":
                        return _recoveryPrice;
                    case "_recoveryPriceExt":
                        return _recoveryPriceExt;
                    case "_recBillDetailComments":
                        return _recBillDetailComments;
                    case "_recBillTransNo":
                        return _recBillTransNo;
                    case "_description1":
                        return _description1;
                    case "_description2":
                        return _description2;
                    case "_itemType":
                        return _itemType;
                    case "_dateLastReceipt":
                        return _dateLastReceipt;
                    case "_dateLastIssue":
                        return _dateLastIssue;
                    case "_currentBinQuantity":
                        return _currentBinQuantity;
                    case "_currentConsignedQuantity":
                        return _currentConsignedQuantity;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // Skip setting null values while loading
                if(value == null && IsLoading)
                    return;
                switch(memberName)
                {
                    // Each cast requires the value to be boxed as exactly that type or null. For
                    // example, a boxed long for an int member throws InvalidCastException.
                    case "_recoveryBillDetailNo":
                        _recoveryBillDetailNo = (int)value;
                        break;
                    case "_recoveryBillNo":
                        _recoveryBillNo = (int)value;
                        break;
                    case "_recBillCribBin":
                        _recBillCribBin = (string)value;
                        break;
                    case "_recBillItemNumber":
                        _recBillItemNumber = (string)value;
                        break;
                    case "_recBillBinQuantity":
                        _recBillBinQuantity = (int?)value;
                        break;
                    case "_recBillConsignedQuantity":
                        _recBillConsignedQuantity = (int?)value;
                        break;
                    case "_recoveryQuantity":
                        _recoveryQuantity = (int?)value;
                        break;
                    case "_recoveryPrice":
                        _recoveryPrice = (decimal?)value;
                        break;
                    case "_recoveryPriceExt":
                        _recoveryPriceExt = (decimal?)value;
                        break;
                    case "_recBillDetailComments":
                        _recBillDetailComments = (string)value;
                        break;
                    case "_recBillTransNo":
                        _recBillTransNo = (int?)value;
                        break;
                    case "_description1":
                        _description1 = (string)value;
                        break;
                    case "_description2":
                        _description2 = (string)value;
                        break;
                    case "_itemType":
                        _itemType = (short?)value;
                        break;
                    case "_dateLastReceipt":
                        _dateLastReceipt = (DateTime?)value;
                        break;
                    case "_dateLastIssue":
                        _dateLastIssue = (DateTime?)value;
                        break;
                    case "_currentBinQuantity":
                        _currentBinQuantity = (int?)value;
                        break;
                    case "_currentConsignedQuantity":
                        _currentConsignedQuantity = (int?)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion

        #region IComparable<RecoveryBillDetail> Members

        /// <summary>
        /// Orders lines by detail number in ascending order. Lines with equal numbers compare as
        /// equal.
        /// </summary>
        public int CompareTo(RecoveryBillDetail other)
        {
            if(_recoveryBillDetailNo == other._recoveryBillDetailNo) return 0;
            return (_recoveryBillDetailNo > other._recoveryBillDetailNo) ? 1 : -1;
        }

        #endregion

        #region CSLA Framework

        /// <summary>
        /// The registered names match the ItemObject and BinObject properties, which pass these
        /// descriptors to GetDependencyProperty along with their string keys.
        /// </summary>
        private static DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty = (DependencyPropertyInfo<INVENTRY, string>)RegisterProperty<INVENTRY>(new DependencyPropertyInfo<INVENTRY, string>("ItemObject"));
        private static DependencyPropertyInfo<STATION, string> STATIONObjectProperty = (DependencyPropertyInfo<STATION, string>)RegisterProperty<STATION>(new DependencyPropertyInfo<STATION, string>("BinObject"));

        #endregion CSLA Framework
    }
}
