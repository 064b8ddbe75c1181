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
	/// Object representation of table CHECKLIST: a check-list line of an item.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class CheckList : PersistBase<CheckList>, IObjectHelper, IComparable<CheckList>
	{
		#region Business Properties

		private int _checkListNo;
		private string _itemNumber;
		private string _checkListDescription;

		[DataObjectField(true, true)]
		public int CheckListNo
		{
			get { return _checkListNo; }
			internal set
			{
				if (_checkListNo != value)
				{
					OnPropertyChanging("CheckListNo", _checkListNo, "_checkListNo");
					_checkListNo = value;
					OnPropertyChanged("CheckListNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Item", 0)]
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

		[ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
		public string CheckListDescription
		{
			get { return _checkListDescription; }
			set
			{
				if (_checkListDescription != value)
				{
					OnPropertyChanging("CheckListDescription", _checkListDescription, "_checkListDescription");
					_checkListDescription = value;
					OnPropertyChanged("CheckListDescription");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected CheckList()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _checkListNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_checkListNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_checkListNo":
						return _checkListNo;
					case "_itemNumber":
						return _itemNumber;
					case "_checkListDescription":
						return _checkListDescription;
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
					case "_checkListNo":
						_checkListNo = (int)value;
						break;
					case "_itemNumber":
						_itemNumber = (string)value;
						break;
					case "_checkListDescription":
						_checkListDescription = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<CheckList> Members

		public int CompareTo(CheckList other)
		{
			return _checkListNo.CompareTo(other._checkListNo);
		}

		#endregion
	}
}
