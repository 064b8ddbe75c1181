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
	/// Object representation of table CLASSKEYWORD (common numbering system): a keyword attached to an
	/// item class.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	[DatabaseKey("CNS")]
	public class ClassKeyword : PersistBase<ClassKeyword>, IObjectHelper, IComparable<ClassKeyword>
	{
		static ClassKeyword()
		{
			// Class keywords live in the common numbering system database.
			_SchemaCategory = SchemaCategory.CNS;
		}

		#region Business Properties

		private int _classKeywordNo;
		private int? _classNo;
		private string _keyword;

		[DataObjectField(true, true)]
		public int ClassKeywordNo
		{
			get { return _classKeywordNo; }
			internal set
			{
				if (_classKeywordNo != value)
				{
					OnPropertyChanging("ClassKeywordNo", _classKeywordNo, "_classKeywordNo");
					_classKeywordNo = value;
					OnPropertyChanged("ClassKeywordNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Class", 0)]
		public int? ClassNo
		{
			get { return _classNo; }
			set
			{
				if (_classNo != value)
				{
					OnPropertyChanging("ClassNo", _classNo, "_classNo");
					_classNo = value;
					OnPropertyChanged("ClassNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Keyword", 1)]
		public string Keyword
		{
			get { return _keyword; }
			set
			{
				if (_keyword != value)
				{
					OnPropertyChanging("Keyword", _keyword, "_keyword");
					_keyword = value;
					OnPropertyChanged("Keyword");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected ClassKeyword()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _classKeywordNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_classKeywordNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_classKeywordNo":
						return _classKeywordNo;
					case "_classNo":
						return _classNo;
					case "_keyword":
						return _keyword;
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
					case "_classKeywordNo":
						_classKeywordNo = (int)value;
						break;
					case "_classNo":
						_classNo = (int?)value;
						break;
					case "_keyword":
						_keyword = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<ClassKeyword> Members

		public int CompareTo(ClassKeyword other)
		{
			return _classKeywordNo.CompareTo(other._classKeywordNo);
		}

		#endregion
	}
}
