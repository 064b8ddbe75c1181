/*
 * Represents a keyword: a typed text value with its own number, which LinkedKeyword rows point to
 * through KeywordNo. The class rule ties the LinkedKeyword table to it on KeywordNo with
 * DRT_DELETEREF, and a validation rule rejects blank values. The mapper reaches the three fields
 * by name through the IObjectHelper indexer, while the public setters raise change notifications.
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
	public class Keyword : PersistBase<Keyword>, Wilson.ORMapper.IObjectHelper, IComparable<Keyword> {

		/// <summary>
		/// OBJECTTYPE: what a keyword value names.
		/// </summary>
		public enum ObjectTypes
		{
			/// <summary>
			/// This is the only defined value. ObjectType is stored as a plain int, so compare it
			/// against (int)ObjectTypes.ItemNumber; it can hold numbers outside this enum.
			/// </summary>
			ItemNumber = 0
		}

		#region Constructors

		protected Keyword() {
		}

		public Keyword(bool startTracking) : base(startTracking) { 
		}

		#endregion

		#region RelatedChildren

		private static PropertyInfo<WORMapperBusinessListBase<LinkedKeyword>> LinkedKeywordsProperty = RegisterProperty<WORMapperBusinessListBase<LinkedKeyword>>(new PropertyInfo<WORMapperBusinessListBase<LinkedKeyword>>("LinkedKeywords"));
		public WORMapperBusinessListBase<LinkedKeyword> LinkedKeywords {
			get {
				return GetRelatedChildList<LinkedKeyword>(LinkedKeywordsProperty);
			}
		}

		#endregion

		#region ReferentialIntegrity
#pragma warning disable 612, 618
		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("LinkedKeyword", "KeywordNo", IntegrityRule.DRT_DELETEREF);
		}
#pragma warning restore 612

		/// <summary>
		/// Applies the static class rule directly; base.AddReferentialIntegrityRules is not called
		/// here.
		/// </summary>
		protected override void AddReferentialIntegrityRules() {
			Keyword.AddClassReferentialIntegrityRules();
		}
		#endregion
		
		#region Properties

        private int _keywordNo = default(int);
		[ReadOnly(true)]
		[Browsable(false)]
		[DataObjectField(true, true)]
		public int KeywordNo {
			get { return _keywordNo; }
			// The setter is internal, so code outside this assembly can read the key but not
			// assign it. ReadOnly and Browsable(false) also keep it out of bound editors.
			internal set {
				if (_keywordNo != value) {
					OnPropertyChanging("KeywordNo", _keywordNo, "_keywordNo");
					_keywordNo = value;
					OnPropertyChanged("KeywordNo");
				}
			}
		}
        private int _objectType = default(int);
		[DisplayColumn("Type", 2)]
		public int ObjectType {
			get { return _objectType; }
			set {
				if (_objectType != value) {
					OnPropertyChanging("ObjectType", _objectType, "_objectType");
					_objectType = value;
					OnPropertyChanged("ObjectType");
				}
			}
		}
        private string _keywordValue = default(string);
		[DisplayColumn("Value", 1)]
		public string KeywordValue {
			get { return _keywordValue; }
			set {
				if (_keywordValue != value) {
					OnPropertyChanging("KeywordValue", _keywordValue, "_keywordValue");
					_keywordValue = value;
					OnPropertyChanged("KeywordValue");
				}
			}
		}
		#endregion

		#region Override
		public override object GetPrimaryKeyValue() {
			return _keywordNo;
		}
		
		protected override string GetPrimaryKeyMember() {
			return "_keywordNo";  
		}
		#endregion

		#region AddBusinessRules

		protected override void AddBusinessRules() {
			base.AddBusinessRules();
			// Marks KeywordValue broken when it is null, empty or only whitespace; for example, "
			// " fails and "drill" passes. The base rules are added before this one.
			ValidationRules.AddRule<Keyword>(new RuleHandler<Keyword, RuleArgs>((Keyword target, RuleArgs a) => {
				return !String.IsNullOrWhiteSpace(target.KeywordValue);
			}), "KeywordValue");
		}

		#endregion

		#region Object Mapping

		object Wilson.ORMapper.IObjectHelper.this[string memberName] {
            get {
				switch (memberName) {
					case "_keywordNo":
						return _keywordNo;
					case "_objectType":
						return _objectType;
					case "_keywordValue":
						return _keywordValue;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
            set {
				// While loading, a null leaves _keywordValue null and the int fields at 0. Outside
				// loading, a null fails at the int casts.
				if (value == null && this.IsLoading) return; // prevent setting to null out of frustration

				switch (memberName) {
					case "_keywordNo":
						_keywordNo = (int)value;
						break;
					case "_objectType":
						_objectType = (int)value;
						break;
					case "_keywordValue":
						_keywordValue = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion	
		/// <summary>
		/// Orders by KeywordNo alone; the other argument must not be null.
		/// </summary>
		public int CompareTo(Keyword other) {
			if(this._keywordNo == other._keywordNo) return 0;
			else if (this._keywordNo > other._keywordNo) return 1;
			else return -1;
		}
	}
}
