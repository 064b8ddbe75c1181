/*
 * Represents a named link to a Keyword, holding the keyword's number and a KeyName, and is keyed
 * by its own LinkedKeywordNo. KeywordObject resolves the parent Keyword from KeywordNo through
 * GetDependencyProperty, and KeywordValue reads through it. The referential rule joins the Keyword
 * table on KeywordNo with DRT_DELETEREF. Mapped fields move through the IObjectHelper indexer by
 * name; DeferredDelete and the parent object are registered properties outside it.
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
	public class LinkedKeyword : PersistBase<LinkedKeyword>, IDeferredDelete, Wilson.ORMapper.IObjectHelper, IComparable<LinkedKeyword> {

		#region Constructors

		protected LinkedKeyword() {
		}

		public LinkedKeyword(bool startTracking) : base(startTracking) { 
		}

		#endregion

		#region RelatedParents

		private static DependencyPropertyInfo<Keyword, int> KeywordObjectProperty = (DependencyPropertyInfo<Keyword, int>)RegisterProperty<Keyword>(new DependencyPropertyInfo<Keyword, int>("KeywordValue"));
		[Browsable(false)]
		public Keyword KeywordObject {
			get {
				// The current KeywordNo is passed on every read as the key for the parent lookup.
				return GetDependencyProperty<Keyword, int>(KeywordObjectProperty, this.KeywordNo);
			}
		}

		public string KeywordValue {
			get {
				// Returns String.Empty when no parent Keyword is found. A parent whose own
				// KeywordValue is null still yields null.
				return KeywordObject != null ? KeywordObject.KeywordValue : String.Empty;
			}
		}

		#endregion

		#region ReferentialIntegrity
#pragma warning disable 612, 618
		/// <summary>
		/// Replaces the base rules with a single rule pairing the Keyword table and the KeywordNo
		/// column.
		/// </summary>
		protected override void AddReferentialIntegrityRules() {
			IMPLEMENT_RELATEDTABLEEX("Keyword", "KeywordNo", IntegrityRule.DRT_DELETEREF);
		}
#pragma warning restore 612
		#endregion
		
		#region PropertyInfo
		private static PropertyInfo<bool> DeferredDeleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));
		public bool DeferredDelete {
			get { return GetProperty(DeferredDeleteProperty); } 
			set { SetProperty(DeferredDeleteProperty, value);}
		}

		#endregion
		#region Properties

        private int _linkedKeywordNo = default(int);
		[ReadOnly(true)]
		[DisplayColumn("No", 2)]
		[DataObjectField(true, true)]
		public int LinkedKeywordNo {
			get { return _linkedKeywordNo; }
			// The setter is internal, so the key is read-only to code outside this assembly.
			internal set {
				if (_linkedKeywordNo != value) {
					OnPropertyChanging("LinkedKeywordNo", _linkedKeywordNo, "_linkedKeywordNo");
					_linkedKeywordNo = value;
					OnPropertyChanged("LinkedKeywordNo");
				}
			}
		}
        private int _keywordNo = default(int);
		[DisplayColumn("Keyword No", 0)]
		public int KeywordNo {
			get { return _keywordNo; }
			// Changing KeywordNo changes which Keyword the next KeywordObject read looks up.
			set {
				if (_keywordNo != value) {
					OnPropertyChanging("KeywordNo", _keywordNo, "_keywordNo");
					_keywordNo = value;
					OnPropertyChanged("KeywordNo");
				}
			}
		}
        private string _keyName = default(string);
		[DisplayColumn("Name", 1)]
		public string KeyName {
			get { return _keyName; }
			set {
				if (_keyName != value) {
					OnPropertyChanging("KeyName", _keyName, "_keyName");
					_keyName = value;
					OnPropertyChanged("KeyName");
				}
			}
		}
		#endregion

		#region Override
		public override object GetPrimaryKeyValue() {
			return _linkedKeywordNo;
		}
		
		protected override string GetPrimaryKeyMember() {
			return "_linkedKeywordNo";  
		}
		#endregion

		#region Object Mapping

		object Wilson.ORMapper.IObjectHelper.this[string memberName] {
            get {
				switch (memberName) {
					case "_linkedKeywordNo":
						return _linkedKeywordNo;
					case "_keywordNo":
						return _keywordNo;
					case "_keyName":
						return _keyName;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
            set {
				// While loading, a null keeps _keyName null and both int fields at 0. Outside
				// loading, a null fails at the int casts.
				if (value == null && this.IsLoading) return; // prevent setting to null out of frustration

				switch (memberName) {
					case "_linkedKeywordNo":
						_linkedKeywordNo = (int)value;
						break;
					case "_keywordNo":
						_keywordNo = (int)value;
						break;
					case "_keyName":
						_keyName = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion	
		/// <summary>
		/// Orders by LinkedKeywordNo alone; the other argument must not be null.
		/// </summary>
		public int CompareTo(LinkedKeyword other) {
			if(this._linkedKeywordNo == other._linkedKeywordNo) return 0;
			else if (this._linkedKeywordNo > other._linkedKeywordNo) return 1;
			else return -1;
		}
	}
}
