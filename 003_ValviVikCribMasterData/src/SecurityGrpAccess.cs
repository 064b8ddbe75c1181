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
	/// Object representation of table SECURITYGRPACCESS: one function granted to a security group.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class SecurityGrpAccess : PersistBase<SecurityGrpAccess>, IObjectHelper, IComparable<SecurityGrpAccess>
	{
		#region Business Properties

		private int _securityGrpAccessNo;
		private int _securityGrpId;
		private int _functionId;

		[DataObjectField(true, true)]
		public int SecurityGrpAccessNo
		{
			get { return _securityGrpAccessNo; }
			internal set
			{
				if (_securityGrpAccessNo != value)
				{
					OnPropertyChanging("SecurityGrpAccessNo", _securityGrpAccessNo, "_securityGrpAccessNo");
					_securityGrpAccessNo = value;
					OnPropertyChanged("SecurityGrpAccessNo");
				}
			}
		}

		public int SecurityGrpId
		{
			get { return _securityGrpId; }
			set
			{
				if (_securityGrpId != value)
				{
					OnPropertyChanging("SecurityGrpId", _securityGrpId, "_securityGrpId");
					_securityGrpId = value;
					OnPropertyChanged("SecurityGrpId");
				}
			}
		}

		public int FunctionId
		{
			get { return _functionId; }
			set
			{
				if (_functionId != value)
				{
					OnPropertyChanging("FunctionId", _functionId, "_functionId");
					_functionId = value;
					OnPropertyChanged("FunctionId");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected SecurityGrpAccess()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _securityGrpAccessNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_securityGrpAccessNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_securityGrpAccessNo":
						return _securityGrpAccessNo;
					case "_securityGrpId":
						return _securityGrpId;
					case "_functionId":
						return _functionId;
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
					case "_securityGrpAccessNo":
						_securityGrpAccessNo = (int)value;
						break;
					case "_securityGrpId":
						_securityGrpId = (int)value;
						break;
					case "_functionId":
						_functionId = (int)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<SecurityGrpAccess> Members

		public int CompareTo(SecurityGrpAccess other)
		{
			return _securityGrpAccessNo.CompareTo(other._securityGrpAccessNo);
		}

		#endregion
	}
}
