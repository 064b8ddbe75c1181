/*
 * Holds one link from an item to a related item, with a quantity, a sequence and a relationship
 * type, as a business object that PersistBase saves. Editable values go through setters that
 * report the old value and the backing field name, and those same field names are the keys the
 * IObjectHelper indexer reads and writes when rows are loaded or saved. Setting RelatedItemNumber
 * copies descriptive values from the related inventory record into read-only fields. The sequence
 * is filled in when the object joins a parent list, or from the database at save time if it is
 * still empty. Validation checks required values, self-reference and item type agreement.
 */
using System;
using System.ComponentModel;
using System.Linq;

using Csla.Core;
using Csla.Validation;
using Csla.WORMapper;
using Wilson.ORMapper;

using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataObject(true)]
    public class ItemRelationship : PersistBase<ItemRelationship>, ISupportCustomFields, 
        ISequence, IObjectHelper, IComparable<ItemRelationship>
    {
        #region Fields
        /// <summary>
        /// Primary key. GetPrimaryKeyValue returns it, and GetPrimaryKeyMember names this field by
        /// its string name.
        /// </summary>
        private int _itemRelationshipId;
        private string _itemNumber;
        private string _relatedItemNumber;
        private int? _relatedQuantity;
        private int? _precedence;
        private int? _relationshipTypeId;
        private string _relationshipCode;
        private string _comments;
        private string _specialInstructions;
        private int? _relationshipWODefNo;
        /// <summary>
        /// From here to _issueUnitOfMeasure the fields only have getters. They are filled either by
        /// OnRelatedItemChanged or by the mapper through the IObjectHelper setter.
        /// </summary>
        private string _description1;
        private string _description2;
        private string _mfrNumber;
        private int? _serialized;
        private string _manufacturer;
        private int? _defaultQty;
        private string _reworkedItemNumber;
        private short? _itemType;
        private string _itemClass;
        private string _invComments;
        private bool? _inactiveItem;
        private string _issueUnitOfMeasure;

        /// <summary>
        /// Registered once per type. The getter passes RelatedItemNumber as the key, so the
        /// INVENTRY object returned follows the current related item number.
        /// </summary>
        private static DependencyPropertyInfo<INVENTRY, string> RelatedItemObjectProperty =
            (DependencyPropertyInfo<INVENTRY, string>)RegisterProperty<INVENTRY>(
                new DependencyPropertyInfo<INVENTRY, string>("RelatedItemObject"));

        private static DependencyPropertyInfo<INVENTRY, string> ItemObjectProperty =
            (DependencyPropertyInfo<INVENTRY, string>)RegisterProperty<INVENTRY>(
                new DependencyPropertyInfo<INVENTRY, string>("ItemObject"));

        /// <summary>
        /// Keyed by the nullable RelationshipTypeId. The getter below supplies its own loader for
        /// this key.
        /// </summary>
        private static DependencyPropertyInfo<RelationshipType, int?> RelationshipTypeObjectProperty =
            (DependencyPropertyInfo<RelationshipType, int?>)RegisterProperty<RelationshipType>(
                new DependencyPropertyInfo<RelationshipType, int?>("RelationshipType"));
        #endregion

        #region Business Methods
        /// <summary>
        /// Initializes a new instance of the ItemRelationship class when creating a new instance.
        /// </summary>
        protected override void DataPortal_Create()
        {
            // The base create runs first so that the defaults below are not overwritten. They are
            // set through the public setters, so change notification runs for them.
            base.DataPortal_Create();
            //When New the Related Qty is 1
            RelatedQuantity = 1;
            // A new relationship starts with type id 1 and quantity 1. That quantity already meets
            // the minimum of 1 enforced in AddBusinessRules.
            RelationshipTypeId = 1;
        }

        #region Dependency properties


        [Browsable(false)]
        public INVENTRY RelatedItemObject
        {
            get { return GetDependencyProperty<INVENTRY, string>(RelatedItemObjectProperty, RelatedItemNumber); }
        }

        /// <summary>
        /// Called only from the RelatedItemNumber setter, after the new number is stored, so that
        /// RelatedItemObject resolves against the new key. It writes the backing fields directly,
        /// so these read-only properties raise no change events of their own.
        /// </summary>
        private void OnRelatedItemChanged()
        {
            var RelatedItemObj = RelatedItemObject;
            if (RelatedItemObj == null)
            {
                // No matching inventory record, for example when the number is cleared or unknown.
                // The copied values are reset so that data from the previous related item does not
                // remain.
                _description1 = string.Empty;
                _description2 = string.Empty;
                _mfrNumber = string.Empty;
                _serialized = null;
                _defaultQty = null;
                _reworkedItemNumber = string.Empty;
                _itemType = null;
                _invComments = null;
                _inactiveItem = null;
                _issueUnitOfMeasure = string.Empty;
            }
            else
            {
                _description1 = RelatedItemObj.Description1;
                _description2 = RelatedItemObj.Description2;
                _mfrNumber = RelatedItemObj.MfrNumber;
                _defaultQty = RelatedItemObj.DefaultQty;
                _reworkedItemNumber = RelatedItemObj.ReworkedItemNumber;
                _itemType = RelatedItemObj.ItemType;
                _invComments = RelatedItemObj.Comments;
                _inactiveItem = RelatedItemObj.InactiveItem;
                _issueUnitOfMeasure = RelatedItemObj.IssueUnitOfMeasure;
            }
        }


        [Browsable(false)]
        public INVENTRY ItemObject
        {
            get { return GetDependencyProperty<INVENTRY, string>(ItemObjectProperty, ItemNumber); }
        }

        /// <summary>
        /// Returns an empty string instead of null when ItemNumber has no inventory record. The
        /// ItemObject lookup runs twice per read.
        /// </summary>
        public string ItemDescription
        {
            get { return ItemObject == null ? string.Empty : ItemObject.Description1; }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public RelationshipType RelationshipTypeObject
        {
            get
            {
                // A null RelationshipTypeId is looked up as key 0. The object returned is a Clone
                // of the cache entry, not the entry itself.
                return GetDependencyProperty<RelationshipType, int?>
                    (
                        RelationshipTypeObjectProperty,
                        RelationshipTypeId,
                        key => RelationshipType.RelationshipTypeCache.ReadCache(key ?? 0).Clone()
                    );
            }
        }

        [DisplayColumn("Predefined", 8)]
        public bool Predefined
        {
            // Predefined is compared with true, so a null flag counts as false, the same as a
            // missing type object.
            get { return RelationshipTypeObject != null && RelationshipTypeObject.Predefined == true; }
        }

        [DisplayColumn("Usage Type", 9)]
        public int UsageType
        {
            get
            {
                // Both a missing type object and a null UsageType give 0.
                return RelationshipTypeObject == null ? 0 : RelationshipTypeObject.UsageType ?? 0;
            }
        }

        public bool IsPredefinedType(RelationshipType.PredefinedTypes type)
        {
            // A null RelationshipTypeId becomes 0 before the enum value is compared as an int. It
            // only matches an enum member whose value is 0.
            return (int)type == (RelationshipTypeId ?? 0);
        }
        #endregion

        /// <summary>
        /// Explicit interface member, reachable only through ISequence. Reading a null Precedence
        /// gives 0, and writing goes through the Precedence setter, so change notification runs.
        /// </summary>
        int ISequence.Sequence
        {
            get { return Precedence ?? 0; }
            set { Precedence = value; }
        }

        /// <summary>
        /// Places a relationship that joins a parent list at the end of the sequence. Example:
        /// existing precedences 1, 3 and null give max(1, 3, 0) + 1 = 4. An empty list, or a parent
        /// that is not an IList&lt;ItemRelationship&gt;, gives 1. Any existing Precedence is
        /// overwritten.
        /// </summary>
        public override void OnNewParent(IParent parent)
        {
            base.OnNewParent(parent);

            // Got this on New in Edit of ItemRelationships
            var parentList = parent as System.Collections.Generic.IList<ItemRelationship>;
            if (parentList != null && parentList.Count > 0)
            {
                // The new item may already be in the list when this runs. If so, its own
                // Precedence is included in the Max.
                Precedence = parentList.Max(x => x.Precedence ?? 0) + 1;
            }
            else
                Precedence = 1;
        }

        protected override void OnSave(TransactionContext transaction)
        {
            // Covers new rows that never got a sequence from OnNewParent. It asks the database for
            // the highest PRECEDENCE stored for this ItemNumber: 5 gives 6, and no rows or a NULL
            // max gives 0 + 1 = 1. The query runs inside the save transaction.
            if (IsNew && !Precedence.HasValue)
                Precedence = transaction.GetScalar<int>(
                    "SELECT MAX(PRECEDENCE) FROM ITEMRELATIONSHIP WHERE ITEMNUMBER={0}", ItemNumber).GetValueOrDefault(0) + 1;

            // Precedence must be set before the base save so the value is in place when the row is
            // written.
            base.OnSave(transaction);
        }
        #endregion

        #region Validation Rules
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Both item numbers are required. The self-reference check below skips an empty
            // RelatedItemNumber and leaves that case to this rule.
            ValidationRules.AddRule(CommonRules.StringRequired, "ItemNumber");
            ValidationRules.AddRule(CommonRules.StringRequired, "RelatedItemNumber");

            ValidationRules.AddRule<ItemRelationship>(RelatedItemNumberMustBeDifferent, "RelatedItemNumber");
            ValidationRules.AddRule<ItemRelationship>(WarnOnItemTypeMismatch, "RelatedItemNumber");

            // When ItemNumber changes, the RelatedItemNumber rules run again. Both the
            // self-reference check and the item type check read ItemNumber.
            ValidationRules.AddDependentProperty("ItemNumber", "RelatedItemNumber");

            // The first two rules reject null values. NullableMinValue then requires
            // RelatedQuantity to be at least 1 once it has a value, so 0 or a negative number
            // fails.
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "RelationshipTypeId");
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "RelatedQuantity");
            ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new CommonRules.MinValueRuleArgs<int>("RelatedQuantity", 1));
        }

        /// <summary>
        /// Fails when the item relates to itself. string.Equals is ordinal and case sensitive, so
        /// "A100" against "A100" fails but "a100" against "A100" passes.
        /// </summary>
        protected static bool RelatedItemNumberMustBeDifferent(ItemRelationship target, RuleArgs e)
        {
            bool ret = true;
            if (!string.IsNullOrEmpty(target.RelatedItemNumber) && 
                            string.Equals(target.ItemNumber, target.RelatedItemNumber))
            {
                e.Description = Properties.Resource.IDS_MSG_RELATEDITEMMUSTBEDIFFERENT;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Applies only to CrossReference and Substitute relationships that have a resolvable
        /// related item. It fails when the two items' types differ. Severity is Warning, so the
        /// message is reported without the Error severity used by the other rules.
        /// </summary>
        protected static bool WarnOnItemTypeMismatch(ItemRelationship target, RuleArgs e)
        {
            bool ret = true;
            if (target.RelatedItemObject != null && 
                (target.IsPredefinedType(RelationshipType.PredefinedTypes.CrossReference) ||
                target.IsPredefinedType(RelationshipType.PredefinedTypes.Substitute)))
            {
                // Reads the ITEMTYPE column for ItemNumber through INVENTRY.GetField, not through
                // ItemObject. The related item's type is read from RelatedItemObject, with null
                // treated as 0.
                var itemType = INVENTRY.GetField<short>("ITEMTYPE", target.ItemNumber);
                // The comparison is short against short. A related type of null becomes 0 and
                // matches only an item whose ITEMTYPE is 0.
                if (!itemType.Equals(target.RelatedItemObject.ItemType ?? 0))
                {
                    e.Description = string.Format(Properties.Resource.IDS_MSG_WARNRELATIONSHIPTYPEMISMATCH,
                        target.ItemNumber, target.RelatedItemNumber);
                    e.Severity = RuleSeverity.Warning;
                    ret = false;
                }
            }
            return ret;
        }
        #endregion

        #region Properties
        [ReadOnly(true)]
        [DataObjectField(true, true)]
        [DisplayColumn("No.", 10)]
        public int ItemRelationshipId
        {
            get { return _itemRelationshipId; }
            // The setter is internal, so only code in this assembly can change the key. Like every
            // setter here, it does nothing when the value is unchanged, and it passes
            // OnPropertyChanging the old value and the backing field name used by IObjectHelper.
            internal set
            {
                if (_itemRelationshipId != value)
                {
                    OnPropertyChanging("ItemRelationshipId", _itemRelationshipId, "_itemRelationshipId");
                    _itemRelationshipId = value;
                    OnPropertyChanged("ItemRelationshipId");
                }
            }
        }

        [DisplayColumn("Item", 0)]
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
                }
            }
        }

        [DisplayColumn("XREF Items", 1)]
        public string RelatedItemNumber
        {
            get { return _relatedItemNumber; }
            set
            {
                // The != comparison is ordinal. Changing only the letter case therefore still
                // counts as a change and refreshes the copied fields.
                if (_relatedItemNumber != value)
                {
                    OnPropertyChanging("RelatedItemNumber", _relatedItemNumber, "_relatedItemNumber");
                    _relatedItemNumber = value;
                    OnPropertyChanged("RelatedItemNumber");

                    // Runs after OnPropertyChanged. Listeners notified about RelatedItemNumber
                    // therefore still see the previous Description1 and the other copied values.
                    OnRelatedItemChanged();
                }
            }
        }

        [DisplayColumn("Qty", 5)]
        public int? RelatedQuantity
        {
            get { return _relatedQuantity; }
            set
            {
                // Lifted comparison on int?: going from null to 0 counts as a change, and going
                // from null to null does not.
                if (_relatedQuantity != value)
                {
                    OnPropertyChanging("RelatedQuantity", _relatedQuantity, "_relatedQuantity");
                    _relatedQuantity = value;
                    OnPropertyChanged("RelatedQuantity");
                }
            }
        }

        /// <summary>
        /// Used as the ordering value through ISequence. OnNewParent and OnSave fill it
        /// automatically, but a value set here is kept by OnSave.
        /// </summary>
        [DisplayColumn("Sequence", 6)]
        public int? Precedence
        {
            get { return _precedence; }
            set
            {
                if (_precedence != value)
                {
                    OnPropertyChanging("Precedence", _precedence, "_precedence");
                    _precedence = value;
                    OnPropertyChanged("Precedence");
                }
            }
        }

        [DisplayColumn("Relation Type", 2)]
        public int? RelationshipTypeId
        {
            get { return _relationshipTypeId; }
            set
            {
                if (_relationshipTypeId != value)
                {
                    OnPropertyChanging("RelationshipTypeId", _relationshipTypeId, "_relationshipTypeId");
                    _relationshipTypeId = value;
                    OnPropertyChanged("RelationshipTypeId");
                }
            }
        }

        [DisplayColumn("Relation Code", 7)]
        public string RelationshipCode
        {
            get { return _relationshipCode; }
            set
            {
                if (_relationshipCode != value)
                {
                    OnPropertyChanging("RelationshipCode", _relationshipCode, "_relationshipCode");
                    _relationshipCode = value;
                    OnPropertyChanged("RelationshipCode");
                }
            }
        }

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

        public string SpecialInstructions
        {
            get { return _specialInstructions; }
            set
            {
                if (_specialInstructions != value)
                {
                    OnPropertyChanging("SpecialInstructions", _specialInstructions, "_specialInstructions");
                    _specialInstructions = value;
                    OnPropertyChanged("SpecialInstructions");
                }
            }
        }

        public int? RelationshipWODefNo
        {
            get { return _relationshipWODefNo; }
            set
            {
                if (_relationshipWODefNo != value)
                {
                    OnPropertyChanging("RelationshipWODefNo", _relationshipWODefNo, "_relationshipWODefNo");
                    _relationshipWODefNo = value;
                    OnPropertyChanged("RelationshipWODefNo");
                }
            }
        }

        /// <summary>
        /// Description1 through IssueUnitOfMeasure have no setters. They change only through
        /// OnRelatedItemChanged or the IObjectHelper setter, and they are not covered by the
        /// validation rules.
        /// </summary>
        [DisplayColumn("Description1", 3)]
        public string Description1
        {
            get { return _description1; }
        }

        [DisplayColumn("Description2", 4)]
        public string Description2
        {
            get { return _description2; }
        }

        public string MfrNumber
        {
            get { return _mfrNumber; }
        }

        public int? Serialized
        {
            get { return _serialized; }
        }

        public string Manufacturer
        {
            get { return _manufacturer; }
        }

        public int? DefaultQty
        {
            get { return _defaultQty; }
        }

        public string ReworkedItemNumber
        {
            get { return _reworkedItemNumber; }
        }

        public short? ItemType
        {
            get { return _itemType; }
        }

        public string ItemClass
        {
            get { return _itemClass; }
        }

        public string InvComments
        {
            get { return _invComments; }
        }

        public bool? InactiveItem
        {
            get { return _inactiveItem; }
        }

        public string IssueUnitOfMeasure
        {
            get { return _issueUnitOfMeasure; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ItemRelationship class.
        /// </summary>
        protected ItemRelationship()
        { }

        /// <summary>
        /// startTracking is passed to the PersistBase constructor. The protected parameterless
        /// constructor serves code that builds instances without that argument.
        /// </summary>
        public ItemRelationship(bool startTracking)
            : base(startTracking)
        { }
        #endregion

        #region IPersistBase implementation
        public override object GetPrimaryKeyValue()
        {
            return _itemRelationshipId;
        }

        /// <summary>
        /// This string must match the key used for the same field in the IObjectHelper indexer and
        /// in the ItemRelationshipId setter.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_itemRelationshipId";
        }

        #endregion

        #region IObjectHelper
        /// <summary>
        /// Gives the mapper access to fields by their backing names. A name not in the switch goes
        /// to the base class in both the getter and the setter.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_itemRelationshipId":
                        return _itemRelationshipId;
                    case "_itemNumber":
                        return _itemNumber;
                    case "_relatedItemNumber":
                        return _relatedItemNumber;
                    case "_relatedQuantity":
                        return _relatedQuantity;
                    case "_precedence":
                        return _precedence;
                    case "_relationshipTypeId":
                        return _relationshipTypeId;
                    case "_relationshipCode":
                        return _relationshipCode;
                    case "_comments":
                        return _comments;
                    case "_specialInstructions":
                        return _specialInstructions;
                    case "_relationshipWODefNo":
                        return _relationshipWODefNo;
                    case "_description1":
                        return _description1;
                    case "_description2":
                        return _description2;
                    case "_mfrNumber":
                        return _mfrNumber;
                    case "_serialized":
                        return _serialized;
                    case "_manufacturer":
                        return _manufacturer;
                    case "_defaultQty":
                        return _defaultQty;
                    case "_reworkedItemNumber":
                        return _reworkedItemNumber;
                    case "_itemType":
                        return _itemType;
                    case "_itemClass":
                        return _itemClass;
                    case "_invComments":
                        return _invComments;
                    case "_inactiveItem":
                        return _inactiveItem;
                    case "_issueUnitOfMeasure":
                        return _issueUnitOfMeasure;
                    default:
                        return base.IObjectHelperUnknownGet(memberName);
                }
            }
            set
            {
                // Is a single object being loaded??
                if (value == null && IsLoading) return;

                switch (memberName)
                {
                    case "_itemRelationshipId":
                        // Unboxing needs the exact type: the value must be a boxed int, or a boxed
                        // short for _itemType. Otherwise the cast throws InvalidCastException.
                        _itemRelationshipId = (int)value;
                        break;
                    case "_itemNumber":
                        _itemNumber = (string)value;
                        break;
                    case "_relatedItemNumber":
                        // Writes the field directly, not through the RelatedItemNumber setter.
                        // Loading therefore does not run OnRelatedItemChanged, and the copied
                        // fields keep whatever values the mapper supplies.
                        _relatedItemNumber = (string)value;
                        break;
                    case "_relatedQuantity":
                        _relatedQuantity = (int?)value;
                        break;
                    case "_precedence":
                        _precedence = (int?)value;
                        break;
                    case "_relationshipTypeId":
                        _relationshipTypeId = (int?)value;
                        break;
                    case "_relationshipCode":
                        _relationshipCode = (string)value;
                        break;
                    case "_comments":
                        _comments = (string)value;
                        break;
                    case "_specialInstructions":
                        _specialInstructions = (string)value;
                        break;
                    case "_relationshipWODefNo":
                        _relationshipWODefNo = (int?)value;
                        break;
                    case "_description1":
                        _description1 = (string)value;
                        break;
                    case "_description2":
                        _description2 = (string)value;
                        break;
                    case "_mfrNumber":
                        _mfrNumber = (string)value;
                        break;
                    case "_serialized":
                        _serialized = (int?)value;
                        break;
                    case "_manufacturer":
                        _manufacturer = (string)value;
                        break;
                    case "_defaultQty":
                        _defaultQty = (int?)value;
                        break;
                    case "_reworkedItemNumber":
                        _reworkedItemNumber = (string)value;
                        break;
                    case "_itemType":
                        _itemType = (short?)value;
                        break;
                    case "_itemClass":
                        _itemClass = (string)value;
                        break;
                    case "_invComments":
                        _invComments = (string)value;
                        break;
                    case "_inactiveItem":
                        _inactiveItem = (bool?)value;
                        break;
                    case "_issueUnitOfMeasure":
                        _issueUnitOfMeasure = (string)value;
                        break;
                    default:
                        IObjectHelperUnknownSet(memberName, value);
                        break;
                }
            }
        }
        #endregion

        #region IComparable<ItemRelationship> Members

        /// <summary>
        /// Orders by ItemRelationshipId only: ids 3 and 7 give -1. Two new objects that both still
        /// have the default id 0 compare as equal even when every other field differs.
        /// </summary>
        public int CompareTo(ItemRelationship other)
        {
            if (_itemRelationshipId == other._itemRelationshipId)
                return 0;
            else if (_itemRelationshipId > other._itemRelationshipId)
                return 1;
            else
                return -1;
        }

        #endregion
    }
}
