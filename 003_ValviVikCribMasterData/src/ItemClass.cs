/*
 * Defines the item group record, whose key is the number ItemClassNo but which other tables
 * reference by its name, ItemClass. Because of that, the referential rule, the reference lookup,
 * the merge and the rename on save all work by name, and a uniqueness rule guards the name. When
 * Save returns a new instance, the cached item class name/value list is invalidated. Fields are
 * reached by backing-field name through the IObjectHelper indexer.
 */
namespace ValviVik.CribMaster.Data
{
    using Csla;
    using Csla.Validation;
    using static Csla.Validation.CommonRules;
    using System;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using Wilson.ORMapper;
    using Csla.WORMapper;
    using Csla.WORMapper.Util;
    using ValviVik.CribMaster.Util;
    using Resource = ValviVik.CribMaster.Data.Properties.Resource;

    [Serializable, DataObject(true), DefaultSort("ItemClass", DefaultSortType.Ascending)]
    [DisplayName("Item Group")]
    public class ITEMCLASS: PersistBase<ITEMCLASS>, INameValueBase<string, ITEMCLASS>, IObjectHelper, IComparable<ITEMCLASS>
    {
        private int _itemClassNo;
        private string _itemClass;
        private string _itemClassDescription;
        private string _defaultBuyerGroupID;
        private byte? _itemRestrictionOption;

		public NameValueListBase<string, ITEMCLASS>.NameValuePair ToNameValuePair()
		{
			// The pair is keyed by the group name, not by ItemClassNo.
			return new NameValueListBase<string, ITEMCLASS>.NameValuePair(ItemClass, this);
		}

		static void AddClassReferentialIntegrityRules ()
		{
			// Registers Inventry as a table that references ITEMCLASS with the DRT_REQUIRED flag.
			// Setting the primary column to "ItemClass" makes rows match on the name rather than
			// the number.
			var rr = IMPLEMENT_RELATEDTABLEEX (
				"Inventry", "ITEMCLASS", IntegrityRule.DRT_REQUIRED);
			rr.SetPrimaryColumnName("ItemClass");
        }

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}




        public override ForeignKeyReferenceList GetReferenceList()
		{
			// Looks references up by the name, in line with the rule registered above.
			return DataPortal.Fetch<ForeignKeyReferenceList>(new ForeignKeyReferenceList.Criteria(this.GetType(), ItemClass));
		}

		protected override void OnSave(TransactionContext transaction)
		{
			// Base save work runs before any references are renamed.
			base.OnSave(transaction);

			// Item Class is used differently than ItemClassNo.  If its name changes, references remain by name, so need to fix them.
            object preVal;
            // IsDirtyField also returns the value held before the edit. For example, renaming
            // "Drills" to "Bits" rewrites every reference holding "Drills" to "Bits" through each
            // rule keyed on the ItemClass column, within the same transaction.
            if (IsDirtyField("_itemClass", out preVal))
            {
                foreach (ReferentialIntegrityRule rule in RefIntRulesManager.RulesList)
                {
                    if (rule.PrimaryColumnName == "ItemClass")
                    {
                        rule.RenameReferences(preVal, _itemClass, transaction);
                    }
                }
            }
		}

        protected override void MergeRuleReferences(TransactionContext trans, ITEMCLASS source)
		{
            foreach (ReferentialIntegrityRule rule in ReferentialIntegrityRules)
			{
				// Moves the source group's name references onto this group's name for every rule.
				rule.MergeReferences(source.ItemClass, ItemClass, trans);
			}
		}

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Checks that the group name is not already taken.
            ValidationRules.AddRule<ITEMCLASS>(UniqueName, "ItemClass");
        }

        public override ITEMCLASS Save()
        {
            var retVal = base.Save();
            // The cache is invalidated only when Save returns an object other than this one; a
            // save that returns the same instance leaves the cached list as it was.
            if (!System.Object.ReferenceEquals(retVal, this))
            {
            	NameValueLists.ItemClassList.InvalidateCache();
            }
            return retVal;
        }

		public override string ToString()
		{
			return this.ItemClass;        
		}

        public bool ByteFriendlyItemOption
        {
            // Null and 0 read as false, and any other byte reads as true; the setter writes back 1
            // or 0.
            get { return Convert.ToBoolean(ItemRestrictionOption ?? 0); }
            set { ItemRestrictionOption = Convert.ToByte(value); }
        }

        #region Properties

        /// <summary>
        /// Marked as primary key and identity, and read-only to the UI. The setter is internal, so
        /// the value is normally filled by the indexer during loading.
        /// </summary>
        [DataObjectField(true, true), ReadOnly(true)]
        public int ItemClassNo
        {
            get { return _itemClassNo; }
            internal set
            {
                if (_itemClassNo != value)
                {
                    this.OnPropertyChanging("ItemClassNo", this._itemClassNo, "_itemClassNo");
                    this._itemClassNo = value;
                    this.OnPropertyChanged("ItemClassNo");
                }
            }
        }
        [DisplayColumn ("Group", 0)]
		public string ItemClass
        {
            get { return _itemClass; }
            set
            {
                if (_itemClass != value)
                {
                    this.OnPropertyChanging("ItemClass", this._itemClass, "_itemClass");
                    this._itemClass = value;
                    this.OnPropertyChanged("ItemClass");
                }
            }
        }
        [DisplayColumn("Description", 1)]
		public string ItemClassDescription
        {
            get { return _itemClassDescription; }
            set
            {
                if (_itemClassDescription != value)
                {
                    this.OnPropertyChanging("ItemClassDescription", this._itemClassDescription, "_itemClassDescription");
                    this._itemClassDescription = value;
                    this.OnPropertyChanged("ItemClassDescription");
                }
            }
        }
        [DisplayColumn("Default Buyer Group", 2)]
		public string DefaultBuyerGroupID
        {
            get { return _defaultBuyerGroupID; }
            set
            {
                if (_defaultBuyerGroupID != value)
                {
                    this.OnPropertyChanging("DefaultBuyerGroupID", this._defaultBuyerGroupID, "_defaultBuyerGroupID");
                    this._defaultBuyerGroupID = value;
                    this.OnPropertyChanged("DefaultBuyerGroupID");
                }
            }
        }
        [DisplayColumn ("Allow Overdue Issue", 3)]
		public byte? ItemRestrictionOption
        {
            get { return _itemRestrictionOption; }
            set
            {
                if (_itemRestrictionOption != value)
                {
                    this.OnPropertyChanging("ItemRestrictionOption", this._itemRestrictionOption, "_itemRestrictionOption");
                    this._itemRestrictionOption = value;
                    this.OnPropertyChanged("ItemRestrictionOption");
                }
            }
        }
		#endregion

		#region Constructors

		protected ITEMCLASS ()
		{ /* require use of factory methods */ 
        }
		/// <summary>
		/// Public constructor that passes the startTracking flag on to the base class.
		/// </summary>
		public ITEMCLASS (bool startTracking) : base(startTracking)
		{
		}

		#endregion

		public override Object GetPrimaryKeyValue()
		{
			// Persistence keys on the number even though references elsewhere use the name.
			return this._itemClassNo;
		}
		protected override string GetPrimaryKeyMember()
		{
			return "_itemClassNo";
		}
		object IObjectHelper.this[String memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_itemClassNo": return _itemClassNo;
					case "_itemClass": return _itemClass;
					case "_itemClassDescription": return _itemClassDescription;
					case "_defaultBuyerGroupID": return _defaultBuyerGroupID;
					case "_itemRestrictionOption": return _itemRestrictionOption;
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// Nulls are ignored during loading. Outside loading, a null for _itemClassNo fails
				// the non-nullable Int32 unbox.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_itemClassNo": _itemClassNo = (Int32)value; break;
					case "_itemClass": _itemClass = (String)value; break;
					case "_itemClassDescription": _itemClassDescription = (String)value; break;
					case "_defaultBuyerGroupID": _defaultBuyerGroupID = (String)value; break;
					case "_itemRestrictionOption": _itemRestrictionOption = (Byte?)value; break;
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#region Extra Methods

		public new int CompareTo(ITEMCLASS other)
		{
			// Orders by ItemClassNo, not by name, although the DefaultSort attribute sorts lists
			// by ItemClass.
			return _itemClassNo == other._itemClassNo ? 0 : _itemClassNo > other._itemClassNo ? 1 : -1;
		}

		#endregion
	}
}
