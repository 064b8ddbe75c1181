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
	/// Object representation of table SECURITYGRP: a security group; its SECURITYGRPACCESS rows name
	/// the functions the group may use.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class SecurityGrp : PersistBase<SecurityGrp>, IPrimaryDescription, IObjectHelper, IComparable<SecurityGrp>
	{
		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("SecurityGrpAccess", "SecurityGrpId", IntegrityRule.DRT_DELETEREF);
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		private static PropertyInfo<WORMapperBusinessListBase<SecurityGrpAccess>> AccessListProperty = RegisterProperty<WORMapperBusinessListBase<SecurityGrpAccess>>(new PropertyInfo<WORMapperBusinessListBase<SecurityGrpAccess>>("AccessList"));
		/// <summary>
		/// The functions granted to the group.
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<SecurityGrpAccess> AccessList
		{
			get { return GetRelatedChildList<SecurityGrpAccess>(AccessListProperty); }
		}

		/// <summary>
		/// True once AccessList has been read (so reading it again costs no query).
		/// </summary>
		[Browsable(false)]
		public bool IsAccessListLoaded
		{
			get { return FieldManager.FieldExists(AccessListProperty); }
		}

		string IPrimaryDescription.PrimaryDescription
		{
			get { return _securityGrpName; }
		}

		#region Business Properties

		private int _securityGrpId;
		private string _securityGrpName;

		[DataObjectField(true, true)]
		public int SecurityGrpId
		{
			get { return _securityGrpId; }
			internal set
			{
				if (_securityGrpId != value)
				{
					OnPropertyChanging("SecurityGrpId", _securityGrpId, "_securityGrpId");
					_securityGrpId = value;
					OnPropertyChanged("SecurityGrpId");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Security Group", 0)]
		public string SecurityGrpName
		{
			get { return _securityGrpName; }
			set
			{
				if (_securityGrpName != value)
				{
					OnPropertyChanging("SecurityGrpName", _securityGrpName, "_securityGrpName");
					_securityGrpName = value;
					OnPropertyChanged("SecurityGrpName");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected SecurityGrp()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _securityGrpId;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_securityGrpId";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_securityGrpId":
						return _securityGrpId;
					case "_securityGrpName":
						return _securityGrpName;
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
					case "_securityGrpId":
						_securityGrpId = (int)value;
						break;
					case "_securityGrpName":
						_securityGrpName = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<SecurityGrp> Members

		public int CompareTo(SecurityGrp other)
		{
			return _securityGrpId.CompareTo(other._securityGrpId);
		}

		#endregion
	}
}
