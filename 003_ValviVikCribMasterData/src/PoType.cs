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
	/// Object representation of table POTYPE: a purchase order type (the numbers of Types) and its
	/// description.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class PoType : PersistBase<PoType>, INameValueBase<int, string>, IObjectHelper, IComparable<PoType>
	{
		/// <summary>
		/// PO.TYPE values: an ordinary purchase order, a request for quotation, a return to the supplier.
		/// </summary>
		public enum Types
		{
			PO = 0,
			RQ = 1,
			Return = 2
		}

		NameValueListBase<int, string>.NameValuePair INameValueBase<int, string>.ToNameValuePair()
		{
			return new NameValueListBase<int, string>.NameValuePair(_poTypeMember, _poTypeDescription);
		}

		#region Business Properties

		private int _poTypeMember;
		private string _poTypeDescription;

		[DataObjectField(true, false)]
		[ValviVik.CribMaster.Util.DisplayColumn("Type", 0)]
		public int PoTypeMember
		{
			get { return _poTypeMember; }
			set
			{
				if (_poTypeMember != value)
				{
					OnPropertyChanging("PoTypeMember", _poTypeMember, "_poTypeMember");
					_poTypeMember = value;
					OnPropertyChanged("PoTypeMember");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
		public string PoTypeDescription
		{
			get { return _poTypeDescription; }
			set
			{
				if (_poTypeDescription != value)
				{
					OnPropertyChanging("PoTypeDescription", _poTypeDescription, "_poTypeDescription");
					_poTypeDescription = value;
					OnPropertyChanged("PoTypeDescription");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected PoType()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _poTypeMember;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_poTypeMember";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_poTypeMember":
						return _poTypeMember;
					case "_poTypeDescription":
						return _poTypeDescription;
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
					case "_poTypeMember":
						_poTypeMember = (int)value;
						break;
					case "_poTypeDescription":
						_poTypeDescription = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<PoType> Members

		public int CompareTo(PoType other)
		{
			return _poTypeMember.CompareTo(other._poTypeMember);
		}

		#endregion
	}
}
