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
	/// Object representation of table SECAUDITHISTORY: one security audit entry (a change of an
	/// employee's site, crib, group or function access, by whom and when). VSecAuditHistory shows these
	/// rows with their names; the site, crib and function rules delete the entries of a deleted record.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class SecAuditHistory : PersistBase<SecAuditHistory>, IObjectHelper, IComparable<SecAuditHistory>
	{
		#region Business Properties

		private int _secAuditHistoryNo;
		private DateTime? _secAuditDate;
		private byte? _secAuditType;
		private string _secAuditUID;
		private string _employeeId;
		private byte? _secScopeType;
		private string _siteID;
		private int? _cRIB;
		private int? _functionId;
		private int? _securityGrpId;
		private string _auditDescriptor1;
		private string _auditDescriptor2;

		[DataObjectField(true, true)]
		public int SecAuditHistoryNo
		{
			get { return _secAuditHistoryNo; }
			internal set
			{
				if (_secAuditHistoryNo != value)
				{
					OnPropertyChanging("SecAuditHistoryNo", _secAuditHistoryNo, "_secAuditHistoryNo");
					_secAuditHistoryNo = value;
					OnPropertyChanged("SecAuditHistoryNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Date", 0)]
		public DateTime? SecAuditDate
		{
			get { return _secAuditDate; }
			set
			{
				if (_secAuditDate != value)
				{
					OnPropertyChanging("SecAuditDate", _secAuditDate, "_secAuditDate");
					_secAuditDate = value;
					OnPropertyChanged("SecAuditDate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Type", 1)]
		public byte? SecAuditType
		{
			get { return _secAuditType; }
			set
			{
				if (_secAuditType != value)
				{
					OnPropertyChanging("SecAuditType", _secAuditType, "_secAuditType");
					_secAuditType = value;
					OnPropertyChanged("SecAuditType");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Changed By", 2)]
		public string SecAuditUID
		{
			get { return _secAuditUID; }
			set
			{
				if (_secAuditUID != value)
				{
					OnPropertyChanging("SecAuditUID", _secAuditUID, "_secAuditUID");
					_secAuditUID = value;
					OnPropertyChanged("SecAuditUID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Employee", 3)]
		public string EmployeeId
		{
			get { return _employeeId; }
			set
			{
				if (_employeeId != value)
				{
					OnPropertyChanging("EmployeeId", _employeeId, "_employeeId");
					_employeeId = value;
					OnPropertyChanged("EmployeeId");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Scope", 4)]
		public byte? SecScopeType
		{
			get { return _secScopeType; }
			set
			{
				if (_secScopeType != value)
				{
					OnPropertyChanging("SecScopeType", _secScopeType, "_secScopeType");
					_secScopeType = value;
					OnPropertyChanged("SecScopeType");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Site", 5)]
		public string SiteID
		{
			get { return _siteID; }
			set
			{
				if (_siteID != value)
				{
					OnPropertyChanging("SiteID", _siteID, "_siteID");
					_siteID = value;
					OnPropertyChanged("SiteID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Crib", 6)]
		public int? Crib
		{
			get { return _cRIB; }
			set
			{
				if (_cRIB != value)
				{
					OnPropertyChanging("Crib", _cRIB, "_cRIB");
					_cRIB = value;
					OnPropertyChanged("Crib");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Function", 7)]
		public int? FunctionId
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

		[ValviVik.CribMaster.Util.DisplayColumn("Group", 8)]
		public int? SecurityGrpId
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

		[ValviVik.CribMaster.Util.DisplayColumn("Descriptor", 9)]
		public string AuditDescriptor1
		{
			get { return _auditDescriptor1; }
			set
			{
				if (_auditDescriptor1 != value)
				{
					OnPropertyChanging("AuditDescriptor1", _auditDescriptor1, "_auditDescriptor1");
					_auditDescriptor1 = value;
					OnPropertyChanged("AuditDescriptor1");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Descriptor 2", 10)]
		public string AuditDescriptor2
		{
			get { return _auditDescriptor2; }
			set
			{
				if (_auditDescriptor2 != value)
				{
					OnPropertyChanging("AuditDescriptor2", _auditDescriptor2, "_auditDescriptor2");
					_auditDescriptor2 = value;
					OnPropertyChanged("AuditDescriptor2");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected SecAuditHistory()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _secAuditHistoryNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_secAuditHistoryNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_secAuditHistoryNo":
						return _secAuditHistoryNo;
					case "_secAuditDate":
						return _secAuditDate;
					case "_secAuditType":
						return _secAuditType;
					case "_secAuditUID":
						return _secAuditUID;
					case "_employeeId":
						return _employeeId;
					case "_secScopeType":
						return _secScopeType;
					case "_siteID":
						return _siteID;
					case "_cRIB":
						return _cRIB;
					case "_functionId":
						return _functionId;
					case "_securityGrpId":
						return _securityGrpId;
					case "_auditDescriptor1":
						return _auditDescriptor1;
					case "_auditDescriptor2":
						return _auditDescriptor2;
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
					case "_secAuditHistoryNo":
						_secAuditHistoryNo = (int)value;
						break;
					case "_secAuditDate":
						_secAuditDate = (DateTime?)value;
						break;
					case "_secAuditType":
						_secAuditType = (byte?)value;
						break;
					case "_secAuditUID":
						_secAuditUID = (string)value;
						break;
					case "_employeeId":
						_employeeId = (string)value;
						break;
					case "_secScopeType":
						_secScopeType = (byte?)value;
						break;
					case "_siteID":
						_siteID = (string)value;
						break;
					case "_cRIB":
						_cRIB = (int?)value;
						break;
					case "_functionId":
						_functionId = (int?)value;
						break;
					case "_securityGrpId":
						_securityGrpId = (int?)value;
						break;
					case "_auditDescriptor1":
						_auditDescriptor1 = (string)value;
						break;
					case "_auditDescriptor2":
						_auditDescriptor2 = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<SecAuditHistory> Members

		public int CompareTo(SecAuditHistory other)
		{
			return _secAuditHistoryNo.CompareTo(other._secAuditHistoryNo);
		}

		#endregion
	}
}
