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
	/// Object representation of table PODETAILREASONCODE: a reason code that can be given on a purchase
	/// order line.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class PODetailReasonCode : PersistBase<PODetailReasonCode>, INameValueBase<string, string>, IObjectHelper, IComparable<PODetailReasonCode>
	{
		NameValueListBase<string, string>.NameValuePair INameValueBase<string, string>.ToNameValuePair()
		{
			return new NameValueListBase<string, string>.NameValuePair(_pODetailReasonCodeMember, _pODetailReasonDescription);
		}

		#region Business Properties

		private string _pODetailReasonCodeMember;
		private string _pODetailReasonDescription;

		[DataObjectField(true, false)]
		[ValviVik.CribMaster.Util.DisplayColumn("Reason Code", 0)]
		public string PODetailReasonCodeMember
		{
			get { return _pODetailReasonCodeMember; }
			set
			{
				if (_pODetailReasonCodeMember != value)
				{
					OnPropertyChanging("PODetailReasonCodeMember", _pODetailReasonCodeMember, "_pODetailReasonCodeMember");
					_pODetailReasonCodeMember = value;
					OnPropertyChanged("PODetailReasonCodeMember");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
		public string PODetailReasonDescription
		{
			get { return _pODetailReasonDescription; }
			set
			{
				if (_pODetailReasonDescription != value)
				{
					OnPropertyChanging("PODetailReasonDescription", _pODetailReasonDescription, "_pODetailReasonDescription");
					_pODetailReasonDescription = value;
					OnPropertyChanged("PODetailReasonDescription");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected PODetailReasonCode()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _pODetailReasonCodeMember;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_pODetailReasonCodeMember";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_pODetailReasonCodeMember":
						return _pODetailReasonCodeMember;
					case "_pODetailReasonDescription":
						return _pODetailReasonDescription;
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
					case "_pODetailReasonCodeMember":
						_pODetailReasonCodeMember = (string)value;
						break;
					case "_pODetailReasonDescription":
						_pODetailReasonDescription = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<PODetailReasonCode> Members

		public int CompareTo(PODetailReasonCode other)
		{
			return String.Compare(_pODetailReasonCodeMember, other._pODetailReasonCodeMember);
		}

		#endregion
	}
}
