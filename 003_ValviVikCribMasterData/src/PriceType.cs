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
	/// Object representation of table PRICETYPE: a price type (the numbers of PriceTypes) and its
	/// description.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class PriceType : PersistBase<PriceType>, INameValueBase<short, string>, IObjectHelper, IComparable<PriceType>
	{
		NameValueListBase<short, string>.NameValuePair INameValueBase<short, string>.ToNameValuePair()
		{
			return new NameValueListBase<short, string>.NameValuePair(_priceTypeMember, _priceTypeDesc);
		}

		#region Business Properties

		private short _priceTypeMember;
		private string _priceTypeDesc;

		[DataObjectField(true, false)]
		public short PriceTypeMember
		{
			get { return _priceTypeMember; }
			set
			{
				if (_priceTypeMember != value)
				{
					OnPropertyChanging("PriceTypeMember", _priceTypeMember, "_priceTypeMember");
					_priceTypeMember = value;
					OnPropertyChanged("PriceTypeMember");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Price Type", 0)]
		public string PriceTypeDesc
		{
			get { return _priceTypeDesc; }
			set
			{
				if (_priceTypeDesc != value)
				{
					OnPropertyChanging("PriceTypeDesc", _priceTypeDesc, "_priceTypeDesc");
					_priceTypeDesc = value;
					OnPropertyChanged("PriceTypeDesc");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected PriceType()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _priceTypeMember;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_priceTypeMember";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_priceTypeMember":
						return _priceTypeMember;
					case "_priceTypeDesc":
						return _priceTypeDesc;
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
					case "_priceTypeMember":
						_priceTypeMember = (short)value;
						break;
					case "_priceTypeDesc":
						_priceTypeDesc = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<PriceType> Members

		public int CompareTo(PriceType other)
		{
			return _priceTypeMember.CompareTo(other._priceTypeMember);
		}

		#endregion
	}
}
