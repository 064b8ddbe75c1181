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
	/// Object representation of table BUYERGROUP: a buyer group code and its description.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class BuyerGroup : PersistBase<BuyerGroup>, INameValueBase<string, string>, IObjectHelper, IComparable<BuyerGroup>
	{
		NameValueListBase<string, string>.NameValuePair INameValueBase<string, string>.ToNameValuePair()
		{
			return new NameValueListBase<string, string>.NameValuePair(_buyerGroupMember, _buyerGroupDescription);
		}

		#region Business Properties

		private string _buyerGroupMember;
		private string _buyerGroupDescription;

		[DataObjectField(true, false)]
		[ValviVik.CribMaster.Util.DisplayColumn("Buyer Group", 0)]
		public string BuyerGroupMember
		{
			get { return _buyerGroupMember; }
			set
			{
				if (_buyerGroupMember != value)
				{
					OnPropertyChanging("BuyerGroupMember", _buyerGroupMember, "_buyerGroupMember");
					_buyerGroupMember = value;
					OnPropertyChanged("BuyerGroupMember");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
		public string BuyerGroupDescription
		{
			get { return _buyerGroupDescription; }
			set
			{
				if (_buyerGroupDescription != value)
				{
					OnPropertyChanging("BuyerGroupDescription", _buyerGroupDescription, "_buyerGroupDescription");
					_buyerGroupDescription = value;
					OnPropertyChanged("BuyerGroupDescription");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected BuyerGroup()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _buyerGroupMember;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_buyerGroupMember";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_buyerGroupMember":
						return _buyerGroupMember;
					case "_buyerGroupDescription":
						return _buyerGroupDescription;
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
					case "_buyerGroupMember":
						_buyerGroupMember = (string)value;
						break;
					case "_buyerGroupDescription":
						_buyerGroupDescription = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<BuyerGroup> Members

		public int CompareTo(BuyerGroup other)
		{
			return String.Compare(_buyerGroupMember, other._buyerGroupMember);
		}

		#endregion
	}
}
