using System;
using System.ComponentModel;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Object representation of table CLASSDEF (common numbering system): an item class; a minor class
	/// names its major class in ParentClassNo, and the codes and sequence build generated item numbers.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	[DatabaseKey("CNS")]
	public class ClassDef : PersistBase<ClassDef>, IObjectHelper, IComparable<ClassDef>
	{
		static ClassDef()
		{
			// Class definitions live in the common numbering system database.
			_SchemaCategory = SchemaCategory.CNS;
		}

		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("AttributeDef", "AttributeClassNo", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("ClassKeyword", "ClassNo", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("CommonItem", "ClassNo", IntegrityRule.DRT_REQUIRED);
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		private static PropertyInfo<WORMapperBusinessListBase<AttributeDef>> AttributeDefListProperty = RegisterProperty<WORMapperBusinessListBase<AttributeDef>>(new PropertyInfo<WORMapperBusinessListBase<AttributeDef>>("AttributeDefList"));
		/// <summary>
		/// The attribute definitions of this (minor) class.
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<AttributeDef> AttributeDefList
		{
			get { return GetRelatedChildList<AttributeDef>(AttributeDefListProperty); }
		}

		/// <summary>
		/// The highest attribute sequence used in the class, 0 when it has none.
		/// </summary>
		public int GetMaxAttributeSequence()
		{
			int max = 0;
			foreach (AttributeDef def in AttributeDefList)
				max = Math.Max(max, def.AttributeSequence.GetValueOrDefault());
			return max;
		}

		#region Business Properties

		private int _classNo;
		private string _className;
		private int? _parentClassNo;
		private string _classIDCode;
		private string _classDesc1Code;
		private string _classDesc2Code;
		private short? _defaultItemTypeNo;
		private bool? _defaultSerialized;
		private bool? _useSeqID;
		private int? _nextSeqID;
		private int? _minSeqDigits;

		[DataObjectField(true, true)]
		public int ClassNo
		{
			get { return _classNo; }
			internal set
			{
				if (_classNo != value)
				{
					OnPropertyChanging("ClassNo", _classNo, "_classNo");
					_classNo = value;
					OnPropertyChanged("ClassNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Class", 0)]
		public string ClassName
		{
			get { return _className; }
			set
			{
				if (_className != value)
				{
					OnPropertyChanging("ClassName", _className, "_className");
					_className = value;
					OnPropertyChanged("ClassName");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Parent Class", 1)]
		public int? ParentClassNo
		{
			get { return _parentClassNo; }
			set
			{
				if (_parentClassNo != value)
				{
					OnPropertyChanging("ParentClassNo", _parentClassNo, "_parentClassNo");
					_parentClassNo = value;
					OnPropertyChanged("ParentClassNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("ID Code", 2)]
		public string ClassIDCode
		{
			get { return _classIDCode; }
			set
			{
				if (_classIDCode != value)
				{
					OnPropertyChanging("ClassIDCode", _classIDCode, "_classIDCode");
					_classIDCode = value;
					OnPropertyChanged("ClassIDCode");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description Code", 3)]
		public string ClassDesc1Code
		{
			get { return _classDesc1Code; }
			set
			{
				if (_classDesc1Code != value)
				{
					OnPropertyChanging("ClassDesc1Code", _classDesc1Code, "_classDesc1Code");
					_classDesc1Code = value;
					OnPropertyChanged("ClassDesc1Code");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description2 Code", 4)]
		public string ClassDesc2Code
		{
			get { return _classDesc2Code; }
			set
			{
				if (_classDesc2Code != value)
				{
					OnPropertyChanging("ClassDesc2Code", _classDesc2Code, "_classDesc2Code");
					_classDesc2Code = value;
					OnPropertyChanged("ClassDesc2Code");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Default Item Type", -1)]
		public short? DefaultItemTypeNo
		{
			get { return _defaultItemTypeNo; }
			set
			{
				if (_defaultItemTypeNo != value)
				{
					OnPropertyChanging("DefaultItemTypeNo", _defaultItemTypeNo, "_defaultItemTypeNo");
					_defaultItemTypeNo = value;
					OnPropertyChanged("DefaultItemTypeNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Serialized", -1)]
		public bool? DefaultSerialized
		{
			get { return _defaultSerialized; }
			set
			{
				if (_defaultSerialized != value)
				{
					OnPropertyChanging("DefaultSerialized", _defaultSerialized, "_defaultSerialized");
					_defaultSerialized = value;
					OnPropertyChanged("DefaultSerialized");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Sequential ID", -1)]
		public bool? UseSeqID
		{
			get { return _useSeqID; }
			set
			{
				if (_useSeqID != value)
				{
					OnPropertyChanging("UseSeqID", _useSeqID, "_useSeqID");
					_useSeqID = value;
					OnPropertyChanged("UseSeqID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Next ID", -1)]
		public int? NextSeqID
		{
			get { return _nextSeqID; }
			set
			{
				if (_nextSeqID != value)
				{
					OnPropertyChanging("NextSeqID", _nextSeqID, "_nextSeqID");
					_nextSeqID = value;
					OnPropertyChanged("NextSeqID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Digits", -1)]
		public int? MinSeqDigits
		{
			get { return _minSeqDigits; }
			set
			{
				if (_minSeqDigits != value)
				{
					OnPropertyChanging("MinSeqDigits", _minSeqDigits, "_minSeqDigits");
					_minSeqDigits = value;
					OnPropertyChanged("MinSeqDigits");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected ClassDef()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _classNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_classNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_classNo":
						return _classNo;
					case "_className":
						return _className;
					case "_parentClassNo":
						return _parentClassNo;
					case "_classIDCode":
						return _classIDCode;
					case "_classDesc1Code":
						return _classDesc1Code;
					case "_classDesc2Code":
						return _classDesc2Code;
					case "_defaultItemTypeNo":
						return _defaultItemTypeNo;
					case "_defaultSerialized":
						return _defaultSerialized;
					case "_useSeqID":
						return _useSeqID;
					case "_nextSeqID":
						return _nextSeqID;
					case "_minSeqDigits":
						return _minSeqDigits;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A database null read while loading leaves the field at its default.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_classNo":
						_classNo = (int)value;
						break;
					case "_className":
						_className = (string)value;
						break;
					case "_parentClassNo":
						_parentClassNo = (int?)value;
						break;
					case "_classIDCode":
						_classIDCode = (string)value;
						break;
					case "_classDesc1Code":
						_classDesc1Code = (string)value;
						break;
					case "_classDesc2Code":
						_classDesc2Code = (string)value;
						break;
					case "_defaultItemTypeNo":
						_defaultItemTypeNo = (short?)value;
						break;
					case "_defaultSerialized":
						_defaultSerialized = (bool?)value;
						break;
					case "_useSeqID":
						_useSeqID = (bool?)value;
						break;
					case "_nextSeqID":
						_nextSeqID = (int?)value;
						break;
					case "_minSeqDigits":
						_minSeqDigits = (int?)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<ClassDef> Members

		public int CompareTo(ClassDef other)
		{
			return _classNo.CompareTo(other._classNo);
		}

		#endregion
	}
}
