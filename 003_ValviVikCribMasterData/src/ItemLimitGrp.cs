/*
 * Represents an item limit group record and offers it to callers as an IItemLimitParent. The
 * Wilson mapper reads and writes the six backing fields by field name through the IObjectHelper
 * indexer, which bypasses the notifying public setters. Two child lists, extension rows and
 * per-craft limits, come from GetRelatedChildList. The class rule links both child tables to the
 * group by their ItemLimitGrpNo column. Through IItemLimitParent, callers can add, list or reset
 * the per-craft limits without naming ItemLimitGrpLimit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;

using Csla;
using System.Data;
using System.Data.SqlClient;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Csla.Validation;

using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data {

	[Serializable()]
	[DisplayName("Item Limit Group")]
	[Permission(PermissionType.Add, "Inventory:Edit Item")]
	[Permission(PermissionType.Edit, "Inventory:Edit Item")]
	[Permission(PermissionType.Delete, "Inventory:Edit Item")]
	[Permission(PermissionType.View, "Inventory:View Item")]
	[DataObject(true)]
	public class ItemLimitGrp : PersistBase<ItemLimitGrp>, IItemLimitParent, Wilson.ORMapper.IObjectHelper, IComparable<ItemLimitGrp> {

		#region Constructors

		protected ItemLimitGrp() {
		}

		public ItemLimitGrp(bool startTracking) : base(startTracking) { 
		}

		#endregion

		#region RelatedChildren

		private static PropertyInfo<WORMapperBusinessListBase<ItemLimitGrpExt>> ItemLimitGrpExtListProperty = RegisterProperty<WORMapperBusinessListBase<ItemLimitGrpExt>>(new PropertyInfo<WORMapperBusinessListBase<ItemLimitGrpExt>>("ItemLimitGrpExtList"));
		public WORMapperBusinessListBase<ItemLimitGrpExt> ItemLimitGrpExtList {
			get {
				return GetRelatedChildList<ItemLimitGrpExt>(ItemLimitGrpExtListProperty);
			}
		}

		private static PropertyInfo<WORMapperBusinessListBase<ItemLimitGrpLimit>> ItemLimitGrpLimitListProperty = RegisterProperty<WORMapperBusinessListBase<ItemLimitGrpLimit>>(new PropertyInfo<WORMapperBusinessListBase<ItemLimitGrpLimit>>("ItemLimitGrpLimitList"));
		public WORMapperBusinessListBase<ItemLimitGrpLimit> ItemLimitGrpLimitList {
			get {
				return GetRelatedChildList<ItemLimitGrpLimit>(ItemLimitGrpLimitListProperty);
			}
		}

		#endregion

		#region ReferentialIntegrity
#pragma warning disable 612, 618
		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("ItemLimitGrpLimit", "ItemLimitGrpNo", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("ItemLimitGrpExt", "ItemLimitGrpNo", IntegrityRule.DRT_DELETEREF);
		}
#pragma warning restore 612

		protected override void AddReferentialIntegrityRules() {
			base.AddReferentialIntegrityRules();
		}
		#endregion

		#region Interface
		IItemLimit IItemLimitParent.AddLimit(string CraftCode) {
			// AddNew is defined on BindingList<T>, which is why the cast is needed. The list
			// creates the new limit and appends it, so the limit is already in this group's list
			// when CraftCode is set. It is returned typed as IItemLimit.
			ItemLimitGrpLimit limit = ((BindingList<ItemLimitGrpLimit>)ItemLimitGrpLimitList).AddNew();
			limit.CraftCode = CraftCode;
			return limit;
		}

		bool IItemLimitParent.IsGroup {
			// Always true for this class, so IItemLimitParent callers can tell a group from a
			// parent that returns false.
			get { return true; }
		}

		IEnumerable<IItemLimit> IItemLimitParent.GetLimitList() {
			// Each element is treated as IItemLimit, which works because ItemLimitGrpLimit
			// implements that interface.
			return ItemLimitGrpLimitList.AsEnumerable().Cast<IItemLimit>();
		}

		void IItemLimitParent.ResetLimitList() {
			ClearChildProperty(ItemLimitGrpLimitListProperty);
		}

		#endregion
		
		#region Properties

        private int _itemLimitGrpNo = default(int);
		[DisplayColumn("No.", 5)]
		[DataObjectField(true, true)]
		public int ItemLimitGrpNo {
			get { return _itemLimitGrpNo; }
			set {
				// Assigning an equal value does nothing and raises no events. Otherwise
				// OnPropertyChanging receives the old value and the backing field name, then the
				// field changes, then OnPropertyChanged fires. Every setter in this class follows
				// that order.
				if (_itemLimitGrpNo != value) {
					OnPropertyChanging("ItemLimitGrpNo", _itemLimitGrpNo, "_itemLimitGrpNo");
					_itemLimitGrpNo = value;
					OnPropertyChanged("ItemLimitGrpNo");
				}
			}
		}
        private string _siteID = null;
		[DisplayColumn("Site ID", 1)]
		public string SiteID {
			get { return _siteID; }
			set {
				if (_siteID != value) {
					OnPropertyChanging("SiteID", _siteID, "_siteID");
					_siteID = value;
					OnPropertyChanged("SiteID");
				}
			}
		}
        private string _grpName = default(string);
		[DisplayColumn("Name", 0)]
		public string GrpName {
			get { return _grpName; }
			set {
				if (_grpName != value) {
					OnPropertyChanging("GrpName", _grpName, "_grpName");
					_grpName = value;
					OnPropertyChanged("GrpName");
				}
			}
		}
        private string _grpDescription = default(string);
		[DisplayColumn("Description", 2)]
		public string GrpDescription {
			get { return _grpDescription; }
			set {
				if (_grpDescription != value) {
					OnPropertyChanging("GrpDescription", _grpDescription, "_grpDescription");
					_grpDescription = value;
					OnPropertyChanged("GrpDescription");
				}
			}
		}
        private string _grpComments = null;
		[DisplayColumn("Comments", 3)]
		public string GrpComments {
			get { return _grpComments; }
			set {
				if (_grpComments != value) {
					OnPropertyChanging("GrpComments", _grpComments, "_grpComments");
					_grpComments = value;
					OnPropertyChanged("GrpComments");
				}
			}
		}
        /// <summary>
        /// Has three states: null, true or false. Because nullables are compared, a change from
        /// null to false counts as a change.
        /// </summary>
        private Nullable<bool> _grpInactive = default(Nullable<bool>);
		[DisplayColumn("Inactive", 4)]
		public Nullable<bool> GrpInactive {
			get { return _grpInactive; }
			set {
				if (_grpInactive != value) {
					OnPropertyChanging("GrpInactive", _grpInactive, "_grpInactive");
					_grpInactive = value;
					OnPropertyChanged("GrpInactive");
				}
			}
		}
		#endregion

		#region Override
		/// <summary>
		/// Returns the raw int field. GetPrimaryKeyMember names that same field with the string the
		/// indexer uses, so the two must change together.
		/// </summary>
		public override object GetPrimaryKeyValue() {
			return _itemLimitGrpNo;
		}
		
		protected override string GetPrimaryKeyMember() {
			return "_itemLimitGrpNo";  
		}
		#endregion

		#region Object Mapping

		/// <summary>
		/// The mapper works through field names, not property names, so no change events fire here.
		/// An unknown name throws in both get and set, so a new mapped field needs a case in each.
		/// </summary>
		object Wilson.ORMapper.IObjectHelper.this[string memberName] {
            get {
				switch (memberName) {
					case "_itemLimitGrpNo":
						return _itemLimitGrpNo;
					case "_siteID":
						return _siteID;
					case "_grpName":
						return _grpName;
					case "_grpDescription":
						return _grpDescription;
					case "_grpComments":
						return _grpComments;
					case "_grpInactive":
						return _grpInactive;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
            set {
				// While loading, a null leaves the field as it was: the strings and GrpInactive
				// stay null and _itemLimitGrpNo stays 0. Outside loading, a null reaches the
				// casts, where (int)null throws.
				if (value == null && this.IsLoading) return; // prevent setting to null out of frustration

				switch (memberName) {
					case "_itemLimitGrpNo":
						// Unboxing needs the exact type, so a boxed long here throws
						// InvalidCastException instead of converting.
						_itemLimitGrpNo = (int)value;
						break;
					case "_siteID":
						_siteID = (string)value;
						break;
					case "_grpName":
						_grpName = (string)value;
						break;
					case "_grpDescription":
						_grpDescription = (string)value;
						break;
					case "_grpComments":
						_grpComments = (string)value;
						break;
					case "_grpInactive":
						_grpInactive = (Nullable<bool>)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion	

		/// <summary>
		/// Orders by ItemLimitGrpNo alone; for example, 3 against 7 gives -1. The other argument
		/// must not be null, because its field is read directly.
		/// </summary>
		public int CompareTo(ItemLimitGrp other) {
			if(this._itemLimitGrpNo == other._itemLimitGrpNo) return 0;
			else if (this._itemLimitGrpNo > other._itemLimitGrpNo) return 1;
			else return -1;
		}
	}
}
