/*
 * Represents one per-craft limit inside an item limit group and exposes it through IItemLimit.
 * Limit maps to ItemLimit and Days maps to ItemLimitInterval. A row has data while either value is
 * set, and ShouldIBeDeleted reports the opposite. EmployeeCraftList is fetched on first read by
 * matching CraftCode, and SetChildForeignKey copies that same CraftCode onto EmployeeCraft
 * children, so the craft code links the two.
 */
using System;
using System.ComponentModel;
using System.Reflection;

using Csla;
using System.Data.SqlClient;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Csla.Validation;

using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data {
	[Serializable()]
	[DataObject(true)]
	public class ItemLimitGrpLimit : PersistBase<ItemLimitGrpLimit>, IItemLimit, IDeferredDelete, Wilson.ORMapper.IObjectHelper, IComparable<ItemLimitGrpLimit> {

		#region Constructors

		protected ItemLimitGrpLimit() {
		}

		public ItemLimitGrpLimit(bool startTracking) : base(startTracking) { 
		}

		#endregion

		#region PropertyInfo
		private static PropertyInfo<bool> DeferredDeleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));
		public bool DeferredDelete {
			get { return GetProperty(DeferredDeleteProperty); } 
			set { SetProperty(DeferredDeleteProperty, value);}
		}

		private static PropertyInfo<WORMapperBusinessListBase<EmployeeCraft>> EmployeeCraftListProperty = RegisterProperty<WORMapperBusinessListBase<EmployeeCraft>>(new PropertyInfo<WORMapperBusinessListBase<EmployeeCraft>>("EmployeeCraftList"));
		public WORMapperBusinessListBase<EmployeeCraft> EmployeeCraftList {
			get {
				// Reads without fetching first; a null means the list has not been loaded yet.
				var value = ReadProperty<WORMapperBusinessListBase<EmployeeCraft>>(EmployeeCraftListProperty);
				if (value == null) {
					// Asks EmployeeCraft.GetList for CRAFTCODE={0} with this.CraftCode as the
					// argument. LoadProperty stores the result, so later reads return it without
					// another query and keep the filter from the first access, even if CraftCode
					// changes afterwards.
					value = EmployeeCraft.GetList("CRAFTCODE={0}", string.Empty, this.CraftCode);
					LoadProperty<WORMapperBusinessListBase<EmployeeCraft>>(EmployeeCraftListProperty, value);
				}
				return value;
			}
		}

		#endregion
		/// <summary>
		/// Runs the base step first. Then, for EmployeeCraft children only, it copies this limit's
		/// CraftCode onto the child; other child types get only the base step.
		/// </summary>
		public override void SetChildForeignKey(ISimpleTransaction child) {
			base.SetChildForeignKey(child);
			EmployeeCraft target = child as EmployeeCraft;
			if(target != null) {
				target.CraftCode = this.CraftCode;
			}
		}
		#region Interface
		int IItemLimit.ItemLimitNo {
			get { return ItemLimitGrpLimitNo; }
		}

		Nullable<int> IItemLimit.Limit {
			get { return ItemLimit; }
			set { ItemLimit = value; }
		}

		Nullable<int> IItemLimit.Days {
			get { return ItemLimitInterval; }
			set { ItemLimitInterval = value; }
		}

		WORMapperBusinessListBase<EmployeeCraft> IItemLimit.EmployeeCraftList {
			get { return EmployeeCraftList; }
		}

		/// <summary>
		/// True while either ItemLimit or ItemLimitInterval has a value.
		/// </summary>
		bool IItemLimit.HaveData {
			get { return !ShouldIBeDeleted(); }
		}

		/// <summary>
		/// Always reports true and ignores assignments. It never reads or writes the nullable byte
		/// ItemLimitOption property below.
		/// </summary>
		bool IItemLimit.ItemLimitOption {
			get { return true; }
			set { }
		}

		#endregion

		/// <summary>
		/// True only when both values are null. For example, ItemLimit 5 with no interval gives
		/// false, and both null gives true. A zero still counts as a value, so ItemLimit 0 keeps
		/// the row.
		/// </summary>
		public bool ShouldIBeDeleted() {
			return !this.ItemLimit.HasValue && !this.ItemLimitInterval.HasValue;
		}

		#region Properties

        private int _itemLimitGrpLimitNo = default(int);
		[DataObjectField(true, true)]
		public int ItemLimitGrpLimitNo {
			get { return _itemLimitGrpLimitNo; }
			set {
				if (_itemLimitGrpLimitNo != value) {
					OnPropertyChanging("ItemLimitGrpLimitNo", _itemLimitGrpLimitNo, "_itemLimitGrpLimitNo");
					_itemLimitGrpLimitNo = value;
					OnPropertyChanged("ItemLimitGrpLimitNo");
				}
			}
		}
        private string _craftCode = default(string);
		public string CraftCode {
			get { return _craftCode; }
			set {
				// An equal value raises nothing. Otherwise OnPropertyChanging gets the old value
				// and the field name that the indexer uses as its key, then the field changes,
				// then OnPropertyChanged fires.
				if (_craftCode != value) {
					OnPropertyChanging("CraftCode", _craftCode, "_craftCode");
					_craftCode = value;
					OnPropertyChanged("CraftCode");
				}
			}
		}
        private int _itemLimitGrpNo = default(int);
		public int ItemLimitGrpNo {
			get { return _itemLimitGrpNo; }
			set {
				if (_itemLimitGrpNo != value) {
					OnPropertyChanging("ItemLimitGrpNo", _itemLimitGrpNo, "_itemLimitGrpNo");
					_itemLimitGrpNo = value;
					OnPropertyChanged("ItemLimitGrpNo");
				}
			}
		}
        private Nullable<int> _itemLimit = default(Nullable<int>);
		public Nullable<int> ItemLimit {
			get { return _itemLimit; }
			set {
				if (_itemLimit != value) {
					OnPropertyChanging("ItemLimit", _itemLimit, "_itemLimit");
					_itemLimit = value;
					OnPropertyChanged("ItemLimit");
				}
			}
		}
        private Nullable<int> _itemLimitInterval = default(Nullable<int>);
		public Nullable<int> ItemLimitInterval {
			get { return _itemLimitInterval; }
			set {
				if (_itemLimitInterval != value) {
					OnPropertyChanging("ItemLimitInterval", _itemLimitInterval, "_itemLimitInterval");
					_itemLimitInterval = value;
					OnPropertyChanged("ItemLimitInterval");
				}
			}
		}
        private Nullable<byte> _itemLimitIntervalType = default(Nullable<byte>);
		public Nullable<byte> ItemLimitIntervalType {
			get { return _itemLimitIntervalType; }
			set {
				if (_itemLimitIntervalType != value) {
					OnPropertyChanging("ItemLimitIntervalType", _itemLimitIntervalType, "_itemLimitIntervalType");
					_itemLimitIntervalType = value;
					OnPropertyChanged("ItemLimitIntervalType");
				}
			}
		}
        private Nullable<byte> _itemLimitOption = default(Nullable<byte>);
		public Nullable<byte> ItemLimitOption {
			get { return _itemLimitOption; }
			set {
				if (_itemLimitOption != value) {
					OnPropertyChanging("ItemLimitOption", _itemLimitOption, "_itemLimitOption");
					_itemLimitOption = value;
					OnPropertyChanged("ItemLimitOption");
				}
			}
		}
		#endregion

		#region Override
		public override object GetPrimaryKeyValue() {
			return _itemLimitGrpLimitNo;
		}
		
		protected override string GetPrimaryKeyMember() {
			return "_itemLimitGrpLimitNo";  
		}
		#endregion

		#region Object Mapping

		/// <summary>
		/// Lets the mapper get and set all seven fields by name, bypassing the notifying setters.
		/// An unknown name throws in both directions, so a new column needs two cases.
		/// </summary>
		object Wilson.ORMapper.IObjectHelper.this[string memberName] {
            get {
				switch (memberName) {
					case "_itemLimitGrpLimitNo":
						return _itemLimitGrpLimitNo;
					case "_craftCode":
						return _craftCode;
					case "_itemLimitGrpNo":
						return _itemLimitGrpNo;
					case "_itemLimit":
						return _itemLimit;
					case "_itemLimitInterval":
						return _itemLimitInterval;
					case "_itemLimitIntervalType":
						return _itemLimitIntervalType;
					case "_itemLimitOption":
						return _itemLimitOption;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
            set {
				// While loading, a null is ignored, so the nullable fields stay null and the two
				// int fields stay 0. Outside loading, a null reaches the casts, where the int
				// casts throw.
				if (value == null && this.IsLoading) return; // prevent setting to null out of frustration

				switch (memberName) {
					case "_itemLimitGrpLimitNo":
						_itemLimitGrpLimitNo = (int)value;
						break;
					case "_craftCode":
						_craftCode = (string)value;
						break;
					case "_itemLimitGrpNo":
						_itemLimitGrpNo = (int)value;
						break;
					case "_itemLimit":
						_itemLimit = (Nullable<int>)value;
						break;
					case "_itemLimitInterval":
						_itemLimitInterval = (Nullable<int>)value;
						break;
					case "_itemLimitIntervalType":
						// The boxed value must be exactly a byte; a boxed int here throws
						// InvalidCastException.
						_itemLimitIntervalType = (Nullable<byte>)value;
						break;
					case "_itemLimitOption":
						_itemLimitOption = (Nullable<byte>)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion	
		/// <summary>
		/// Orders by ItemLimitGrpLimitNo only; the other argument must not be null.
		/// </summary>
		public int CompareTo(ItemLimitGrpLimit other) {
			if(this._itemLimitGrpLimitNo == other._itemLimitGrpLimitNo) return 0;
			else if (this._itemLimitGrpLimitNo > other._itemLimitGrpLimitNo) return 1;
			else return -1;
		}
	}
}
