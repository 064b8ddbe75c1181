/*
 * Holds one extension row that ties an ItemNumber to an item limit group through ItemLimitGrpNo,
 * and is keyed by its own ItemLimitGrpExtNo. The public setters raise change notifications. The
 * mapper instead reads and writes the three fields by name through the IObjectHelper indexer,
 * bypassing those setters. DeferredDelete is a registered framework property, not a mapped field,
 * so it has no indexer case.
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
	public class ItemLimitGrpExt : PersistBase<ItemLimitGrpExt>, IDeferredDelete, Wilson.ORMapper.IObjectHelper, IComparable<ItemLimitGrpExt> {

		#region Constructors

		protected ItemLimitGrpExt() {
		}

		public ItemLimitGrpExt(bool startTracking) : base(startTracking) { 
		}

		#endregion

		#region PropertyInfo
		private static PropertyInfo<bool> DeferredDeleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));
		public bool DeferredDelete {
			get { return GetProperty(DeferredDeleteProperty); } 
			set { SetProperty(DeferredDeleteProperty, value);}
		}

		#endregion
		#region Properties

        private int _itemLimitGrpExtNo = default(int);
		[DataObjectField(true, true)]
		public int ItemLimitGrpExtNo {
			get { return _itemLimitGrpExtNo; }
			set {
				if (_itemLimitGrpExtNo != value) {
					OnPropertyChanging("ItemLimitGrpExtNo", _itemLimitGrpExtNo, "_itemLimitGrpExtNo");
					_itemLimitGrpExtNo = value;
					OnPropertyChanged("ItemLimitGrpExtNo");
				}
			}
		}
        /// <summary>
        /// Holds the parent group's number; ItemLimitGrp's referential rule joins on this column.
        /// </summary>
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
        private string _itemNumber = default(string);
		public string ItemNumber {
			get { return _itemNumber; }
			set {
				if (_itemNumber != value) {
					OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
					_itemNumber = value;
					OnPropertyChanged("ItemNumber");
				}
			}
		}
		#endregion

		#region Override
		public override object GetPrimaryKeyValue() {
			return _itemLimitGrpExtNo;
		}
		
		protected override string GetPrimaryKeyMember() {
			return "_itemLimitGrpExtNo";  
		}
		#endregion

		#region Object Mapping

		object Wilson.ORMapper.IObjectHelper.this[string memberName] {
            get {
				// An unmatched name falls out of the switch to the throw after it.
				switch (memberName) {
				case "_itemLimitGrpExtNo":
					return _itemLimitGrpExtNo;
				case "_itemLimitGrpNo":
					return _itemLimitGrpNo;
				case "_itemNumber":
					return _itemNumber;
				} 
				throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
			}
            set {
				// While loading, a null leaves the field untouched, so _itemNumber stays null and
				// both int fields stay 0. Outside loading, a null reaches the int casts and
				// throws.
				if (value == null && this.IsLoading) return; // prevent setting to null out of frustration
				switch (memberName) {
				case "_itemLimitGrpExtNo":
					_itemLimitGrpExtNo = (int)value;
					// Each case returns at once, so only an unknown name reaches the throw below.
					return;
				case "_itemLimitGrpNo":
					_itemLimitGrpNo = (int)value;
					return;
				case "_itemNumber":
					_itemNumber = (string)value;
					return;
				} 
				throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
			}
		}

		#endregion	
		/// <summary>
		/// Orders by ItemLimitGrpExtNo only, so two rows with the same number compare as 0 even if
		/// their other fields differ. The other argument must not be null.
		/// </summary>
		public int CompareTo(ItemLimitGrpExt other) {
			if(this._itemLimitGrpExtNo == other._itemLimitGrpExtNo) return 0;
			else if (this._itemLimitGrpExtNo > other._itemLimitGrpExtNo) return 1;
			else return -1;
		}
	}
}
