/*
 * Holds one item limit record as a CSLA business object that the Wilson ORMapper loads and saves
 * through the IObjectHelper indexer, which reads and writes the backing fields directly by field
 * name. Public property setters raise change notifications, and validation rules cross-check the
 * limit, the days and the group option. The rules stand down while DeferredDelete is set, and
 * ShouldIBeDeleted reports a record holding neither a limit nor days. The EmployeeCraft children
 * are linked by CraftCode, both when the list is read and when child foreign keys are set.
 */
using System;
using Csla;
using Csla.Validation;
using System.Security.Principal;
using System.ComponentModel;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// ITEMLIMIT object BusinessBase
	/// </summary>
	[Serializable()]	
	[DataObject(true)]
	public class ITEMLIMIT : PersistBase<ITEMLIMIT>, IItemLimit, IDeferredDelete, IObjectHelper, IComparable<ITEMLIMIT>
	{ 
		private int _itemLimitNo;
		private string _craftCode;
		private string _itemNumber;
		private int? _itemLimit;
		private int? _itemLimitInterval;
		private byte? _itemLimitIntervalType;
		private byte? _itemLimitOption;

		/// <summary>
		/// True only when both ItemLimit and ItemLimitInterval are null; ItemLimitOption and
		/// CraftCode are ignored, so a record with option 1 but no limit and no days still counts
		/// as deletable.
		/// </summary>
		public bool ShouldIBeDeleted()
		{
			return !ItemLimit.HasValue && !ItemLimitInterval.HasValue;
		}

		/// <summary>
		/// Unlike the mapped values, DeferredDelete is a CSLA managed property, so it has no case
		/// in the IObjectHelper indexer; each of the three custom rules skips its check while it is
		/// true.
		/// </summary>
		private static PropertyInfo<bool> DeferredDeleteProperty =
			RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));
		public bool DeferredDelete
		{
			get { return GetProperty<bool>(DeferredDeleteProperty); }
			set { SetProperty<bool>(DeferredDeleteProperty, value); }
		}

		/// <summary>
		/// Sets the foreign key for the childs needed. This is a table specific override
		/// </summary>
		/// <param name="child"></param>
		public override void SetChildForeignKey( ISimpleTransaction child )
		{
			// Base handling runs first; EmployeeCraft children then receive this record's
			// CraftCode, so they are linked by craft code rather than by ItemLimitNo.
			base.SetChildForeignKey (child);

			var childitem = child as EmployeeCraft;
			if (childitem != null) {childitem.CraftCode = CraftCode;}
		}

		private static PropertyInfo<WORMapperBusinessListBase<EmployeeCraft>> EmployeeCraftListProperty =
			RegisterProperty<WORMapperBusinessListBase<EmployeeCraft>>(new PropertyInfo<WORMapperBusinessListBase<EmployeeCraft>>("EmployeeCraftList"));
		public WORMapperBusinessListBase<EmployeeCraft> EmployeeCraftList
		{
			get { 
				WORMapperBusinessListBase<EmployeeCraft> value = ReadProperty<WORMapperBusinessListBase<EmployeeCraft>>(EmployeeCraftListProperty);
				
				// Loaded on the first read with the filter CRAFTCODE={0} filled from the current
				// CraftCode, then cached in the managed property; a later CraftCode change does
				// not trigger another query.
				if (value == null) {
					value = EmployeeCraft.GetList("CRAFTCODE={0}", string.Empty, CraftCode);
					LoadProperty<WORMapperBusinessListBase<EmployeeCraft>>(EmployeeCraftListProperty, value);
				}

				return value;
			} 
		}

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			// Limit and days use the same minimum of 0 through NullableMinValue, each paired with
			// a rule requiring the other value when only one is given.
			ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new CommonRules.MinValueRuleArgs<int>("ItemLimit", 0));
			ValidationRules.AddRule<ITEMLIMIT>(CheckLimitRequired, "ItemLimit");
			ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new CommonRules.MinValueRuleArgs<int>("ItemLimitInterval", 0));
			ValidationRules.AddRule<ITEMLIMIT>(CheckDaysRequired, "ItemLimitInterval");
            ValidationRules.AddRule<ITEMLIMIT>(GroupRequired, "ItemLimitOption");
			// Each dependency re-runs the second property's rules when the first changes;
			// GroupRequired reads the limit, so ItemLimit and ItemLimitInterval changes must
			// recheck ItemLimitOption.
			ValidationRules.AddDependentProperty("ItemLimit", "ItemLimitOption");
			ValidationRules.AddDependentProperty("ItemLimitInterval", "ItemLimitOption");
			ValidationRules.AddDependentProperty("ItemLimit", "ItemLimitInterval", true);
			// Every custom rule tests DeferredDelete, so toggling it re-runs the rules on all
			// three value properties.
			ValidationRules.AddDependentProperty("DeferredDelete", "ItemLimit");
			ValidationRules.AddDependentProperty("DeferredDelete", "ItemLimitInterval");
			ValidationRules.AddDependentProperty("DeferredDelete", "ItemLimitOption");
		}

		protected static bool CheckDaysRequired(ITEMLIMIT target, RuleArgs e)
		{
			bool retVal = true;
			// Example: ItemLimit 5 with ItemLimitInterval null and no deferred delete reaches
			// ValueRequiredForNullableField, which gives the result; every other combination
			// passes.
			if (target.ItemLimit.HasValue && !target.ItemLimitInterval.HasValue  && !target.DeferredDelete)
			{
				retVal = CustomRules.ValueRequiredForNullableField<int>(target, e);
			}
			return retVal;
		}

		protected static bool CheckLimitRequired(ITEMLIMIT target, RuleArgs e)
		{
			bool retVal = true;
			// Mirror of CheckDaysRequired: days without a limit, for example interval 30 with
			// ItemLimit null, is handed to ValueRequiredForNullableField.
			if (!target.ItemLimit.HasValue && target.ItemLimitInterval.HasValue && !target.DeferredDelete)
			{
				retVal = CustomRules.ValueRequiredForNullableField<int>(target, e);
			}
			return retVal;
		}

		protected static bool GroupRequired(ITEMLIMIT target, RuleArgs e)
		{
			bool retVal = true;
			// Applies only when the option is nonzero and a limit exists; it reads the _itemLimit
			// field directly rather than the property.
			if (target.ItemLimitOption.GetValueOrDefault() != (byte)0 && target._itemLimit.HasValue && !target.DeferredDelete)
			{
				var inventry = target.GetAncestor(typeof(INVENTRY)) as INVENTRY;
                // With no INVENTRY ancestor the rule passes; it fails only when the ancestor's
                // ItemClass is null or empty, and the message names that item's number.
                if(inventry != null && string.IsNullOrEmpty(inventry.ItemClass))
                {
                    e.Description = string.Format("Item '{0}' does not have a group assigned to it", inventry.ItemNumber);
                    retVal = false;
                }
			}
			return retVal;
		}

		/// <summary>
		/// The interface members route through the public properties, so change notifications and
		/// rule checks still fire.
		/// </summary>
		int? IItemLimit.Limit
		{
			get { return ItemLimit; }
			set { ItemLimit = value; }
		}
		int? IItemLimit.Days
		{
			get { return ItemLimitInterval; }
			set { ItemLimitInterval = value; }
		}
		WORMapperBusinessListBase<EmployeeCraft> IItemLimit.EmployeeCraftList
		{
			get { return EmployeeCraftList; }
		}
		bool IItemLimit.HaveData
		{
		    get { return !ShouldIBeDeleted();}
		}
		
		bool IItemLimit.ItemLimitOption
		{
		    get { return ItemLimitOption.GetValueOrDefault() != (byte)0; }
		    // Any nonzero byte reads as true, so a stored 2 reads as true and is written back as
		    // 1.
		    set {ItemLimitOption = (byte)(value ? (byte)1 : (byte)0);}
		}


		#region Properties

        /// <summary>
        /// Marked as the key and identity column for data binding; only code within this assembly
        /// can set it.
        /// </summary>
        [System.ComponentModel.DataObjectField(true,true)]
		[ReadOnly(true)]
		public  int ItemLimitNo
		{
			get {return _itemLimitNo;}
			internal set
			{
				// Each setter acts only on a real change, passing the old value and the field name
				// to OnPropertyChanging before assigning.
				if(_itemLimitNo != value)
				{
					OnPropertyChanging("ItemLimitNo", _itemLimitNo, "_itemLimitNo");
					_itemLimitNo = value;
					OnPropertyChanged("ItemLimitNo");
				}
			}
		}
		
        [DisplayColumn("Craft Code", 0)]
		public  string CraftCode
		{
			get {return _craftCode;}
			set
			{
				if(_craftCode != value)
				{
					OnPropertyChanging("CraftCode", _craftCode, "_craftCode");
					_craftCode = value;
					OnPropertyChanged("CraftCode");
				}
			}
		}
		
		public  string ItemNumber
		{
			get {return _itemNumber;}
			set
			{
				if(_itemNumber != value)
				{
					OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
					_itemNumber = value;
					OnPropertyChanged("ItemNumber");
				}
			}
		}
		
        [DisplayColumn("Limit", 1)]
		public  System.Nullable<int> ItemLimit
		{
			get {return _itemLimit;}
			set
			{
                // Nullable comparison treats null against 5 as a change and null against null as
                // equal, so clearing an already empty limit raises nothing.
                if(_itemLimit != value)
				{
					OnPropertyChanging("ItemLimit", _itemLimit, "_itemLimit");
					_itemLimit = value;
					OnPropertyChanged("ItemLimit");
				}
			}
		}
		
        [DisplayColumn("Days", 2)]
		public  System.Nullable<int> ItemLimitInterval
		{
			get {return _itemLimitInterval;}
			set
			{
				if(_itemLimitInterval != value)
				{
					OnPropertyChanging("ItemLimitInterval", _itemLimitInterval, "_itemLimitInterval");
					_itemLimitInterval = value;
					OnPropertyChanged("ItemLimitInterval");
				}
			}
		}

		public  System.Nullable<byte> ItemLimitIntervalType
		{
			get {return _itemLimitIntervalType;}
			set
			{
				if(_itemLimitIntervalType != value)
				{
					OnPropertyChanging("ItemLimitIntervalType", _itemLimitIntervalType, "_itemLimitIntervalType");
					_itemLimitIntervalType = value;
					OnPropertyChanged("ItemLimitIntervalType");
				}
			}
		}
		
        [DisplayColumn("Group Limit", 3)]
		public  System.Nullable<byte> ItemLimitOption
		{
			get {return _itemLimitOption;}
			set
			{
				if(_itemLimitOption != value)
				{
					OnPropertyChanging("ItemLimitOption", _itemLimitOption, "_itemLimitOption");
					_itemLimitOption = value;
					OnPropertyChanged("ItemLimitOption");
				}
			}
		}
		#endregion

		#region Constructor

		protected ITEMLIMIT()
		{
		}
		public ITEMLIMIT(bool startTracking) : base (startTracking)
		{
		}
		#endregion
		
		#region Properties needed by Mapper
		/// <summary>
		/// The key member name returned below must match the indexer case that reads the same
		/// field.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return this._itemLimitNo;
		}
		protected override string GetPrimaryKeyMember()
		{
			return "_itemLimitNo";
		}
		
		
		/// <summary>
		/// Keys are backing field names, not property names, so the mapper bypasses the setters and
		/// their notifications.
		/// </summary>
		object IObjectHelper.this[string memberName] {		
			get {
				switch(memberName) {
				
					case "_itemLimitNo":
						return this._itemLimitNo;
				
					case "_craftCode":
						return this._craftCode;
				
					case "_itemNumber":
						return this._itemNumber;
				
					case "_itemLimit":
						return this._itemLimit;
				
					case "_itemLimitInterval":
						return this._itemLimitInterval;
				
					case "_itemLimitIntervalType":
						return this._itemLimitIntervalType;
				
					case "_itemLimitOption":
						return this._itemLimitOption;
				
					default:
						// Any field name without a case throws, so a new mapped field needs a case
						// in both the getter and the setter.
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
		
			set { 
				// There are lots of times when OM sets by calling this.  We really don't want to do
				// anything here since all values will be accounted for.
				if (value == null && IsLoading) return; 
				switch(memberName) {
					
						// Just set the value... tracking is turned off due to load
						
						case "_itemLimitNo":
							// Every nullable field accepts null here, but the int key cast throws
							// on null once loading has ended.
							this._itemLimitNo = (int)value; 
							break;
						
						case "_craftCode":
							this._craftCode = (string)value; 
							break;
						
						case "_itemNumber":
							this._itemNumber = (string)value; 
							break;
						
						case "_itemLimit":
							this._itemLimit = (int?)value; 
							break;
						
						case "_itemLimitInterval":
							this._itemLimitInterval = (int?)value; 
							break;
						
						case "_itemLimitIntervalType":
							this._itemLimitIntervalType = (byte?)value; 
							break;
						
						case "_itemLimitOption":
							this._itemLimitOption = (byte?)value; 
							break;
					
						default:
							throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion
		
		#region IComparable implementation
        public int CompareTo(ITEMLIMIT other) 
		{ 
			// Orders by ItemLimitNo alone; for example 3 against 7 gives -1 and 7 against 3 gives
			// 1.
			return (_itemLimitNo == other._itemLimitNo)
				? 0
				: (_itemLimitNo > other._itemLimitNo) 
					? 1 
					: -1;     
		}
		#endregion
		
	}
}
