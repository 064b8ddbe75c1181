using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Security;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Object representation of table EMPLOYEE: one employee (user) of the crib, with the security
	/// groups, crafts, site and crib access rows and personal grants that make up the permissions.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class EMPLOYEE : PersistBase<EMPLOYEE>, IPrimaryDescription, IObjectHelper, IComparable<EMPLOYEE>
	{
		#region Current user

		/// <summary>
		/// Gives the id that new records take as their owner (for example a report schedule's
		/// EmployeeID); by default the id of the logged-in user.
		/// </summary>
		public static Func<string> CurrentUserIDProvider = GetCurrentUserId;

		/// <summary>
		/// The employee id of the logged-in (authenticated) user, or an empty string when nobody is
		/// logged in.
		/// </summary>
		public static string GetCurrentUserId()
		{
			var user = ApplicationContext.User;
			if (user != null && user.Identity != null && user.Identity.IsAuthenticated)
				return user.Identity.Name ?? string.Empty;
			return string.Empty;
		}

		/// <summary>
		/// The id written into audit stamps and history; empty (nothing is audited) when nobody is
		/// logged in.
		/// </summary>
		public static string GetAuditUserId()
		{
			return GetCurrentUserId();
		}

		/// <summary>
		/// The name of the logged-in employee, or the id itself when no EMPLOYEE row has it.
		/// </summary>
		public static string GetCurrentUserName()
		{
			string id = GetCurrentUserId();
			if (string.IsNullOrEmpty(id))
				return string.Empty;
			EMPLOYEE e = Get(id);
			return e == null || string.IsNullOrEmpty(e.Name) ? id : e.Name;
		}

		#endregion

		#region Referential integrity

		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("EmployeeSite", "EmployeeID", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("EmployeeCrib", "EmployeeID", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("EmployeeCraft", "EmployeeID", IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("EmployeeSecurityExt", "EmployeeID", IntegrityRule.DRT_DELETEREF);
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		/// <summary>
		/// The add/update stamps of every audited table that has them hold employee ids; renaming an employee renames
		/// them, deleting one leaves them as history.
		/// </summary>
		public static void AddAuditReferentialIntegrityRules(IList<TableAudit> tableList)
		{
			foreach (TableAudit table in tableList)
			{
				Type type = string.IsNullOrEmpty(table.TableName) ? null : Csla.WORMapper.DataHelper.Global.GetEntityType(table.TableName);
				if (type == null || string.IsNullOrEmpty(Csla.WORMapper.DatabaseHelper.GetColumnInfoCollection(type).ResolveProperty(type, table.TableName + "Adduid")))
					continue;
				// The stamps' columns as the table names them (ALTVENDOR_AddUID for ALTVENDORAdduid).
				var columns = Csla.WORMapper.DatabaseHelper.GetColumnInfoCollection(type);
				IMPLEMENT_RELATEDTABLEEX(table.TableName, columns.GetColumnName(columns.ResolveProperty(type, table.TableName + "Adduid")), IntegrityRule.DRT_REFISCHAR);
				IMPLEMENT_RELATEDTABLEEX(table.TableName, columns.GetColumnName(columns.ResolveProperty(type, table.TableName + "Updateuid")), IntegrityRule.DRT_REFISCHAR);
			}
		}

		#endregion

		#region Related lists

		private static PropertyInfo<WORMapperBusinessListBase<EmployeeSite>> EmployeeSiteListProperty = RegisterProperty<WORMapperBusinessListBase<EmployeeSite>>(new PropertyInfo<WORMapperBusinessListBase<EmployeeSite>>("EmployeeSiteList"));
		/// <summary>
		/// The sites the employee has access to (EMPLOYEESITE).
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<EmployeeSite> EmployeeSiteList
		{
			get { return GetRelatedChildList<EmployeeSite>(EmployeeSiteListProperty); }
		}

		private static PropertyInfo<WORMapperBusinessListBase<EmployeeCrib>> EmployeeCribListProperty = RegisterProperty<WORMapperBusinessListBase<EmployeeCrib>>(new PropertyInfo<WORMapperBusinessListBase<EmployeeCrib>>("EmployeeCribList"));
		/// <summary>
		/// The cribs whose access differs from the site access (EMPLOYEECRIB).
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<EmployeeCrib> EmployeeCribList
		{
			get { return GetRelatedChildList<EmployeeCrib>(EmployeeCribListProperty); }
		}

		private static PropertyInfo<WORMapperBusinessListBase<EmployeeCraft>> EmployeeCraftListProperty = RegisterProperty<WORMapperBusinessListBase<EmployeeCraft>>(new PropertyInfo<WORMapperBusinessListBase<EmployeeCraft>>("EmployeeCraftList"));
		/// <summary>
		/// The employee's craft codes (EMPLOYEECRAFT).
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<EmployeeCraft> EmployeeCraftList
		{
			get { return GetRelatedChildList<EmployeeCraft>(EmployeeCraftListProperty); }
		}

		private static PropertyInfo<WORMapperBusinessListBase<EmployeeSecurityExt>> EmployeeSecurityExtListProperty = RegisterProperty<WORMapperBusinessListBase<EmployeeSecurityExt>>(new PropertyInfo<WORMapperBusinessListBase<EmployeeSecurityExt>>("EmployeeSecurityExtList"));
		/// <summary>
		/// Functions granted to or denied the employee directly (EMPLOYEESECURITYEXT).
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<EmployeeSecurityExt> EmployeeSecurityExtList
		{
			get { return GetRelatedChildList<EmployeeSecurityExt>(EmployeeSecurityExtListProperty); }
		}

		private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
		/// <summary>
		/// The audit history of the employee (audited tables only).
		/// </summary>
		[ReadOnly(true)]
		[Browsable(false)]
		public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
		{
			get { return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty); }
		}

		/// <summary>
		/// The security groups the employee holds for the given scope (EMPLOYEESECURITY.SCOPETYPE; a
		/// missing scope counts as primary).
		/// </summary>
		private IList<SecurityGrp> GetSecurityGroups(SecurityScope scope)
		{
			string filter = scope == SecurityScope.Primary
				? "EXISTS (SELECT * FROM EMPLOYEESECURITY WHERE EMPLOYEESECURITY.SECURITYGRPID = SECURITYGRP.SECURITYGRPID AND EMPLOYEESECURITY.EMPLOYEEID = {0} AND (EMPLOYEESECURITY.SCOPETYPE IS NULL OR EMPLOYEESECURITY.SCOPETYPE = {1}))"
				: "EXISTS (SELECT * FROM EMPLOYEESECURITY WHERE EMPLOYEESECURITY.SECURITYGRPID = SECURITYGRP.SECURITYGRPID AND EMPLOYEESECURITY.EMPLOYEEID = {0} AND EMPLOYEESECURITY.SCOPETYPE = {1})";
			return SecurityGrp.GetList(filter, string.Empty, _id, (int)scope);
		}

		[NonSerialized]
		private IList<SecurityGrp> _primarySecurityGroupList;
		[Browsable(false)]
		public IList<SecurityGrp> PrimarySecurityGroupList
		{
			get { return _primarySecurityGroupList ?? (_primarySecurityGroupList = GetSecurityGroups(SecurityScope.Primary)); }
		}

		[NonSerialized]
		private IList<SecurityGrp> _secondarySecurityGroupList;
		[Browsable(false)]
		public IList<SecurityGrp> SecondarySecurityGroupList
		{
			get { return _secondarySecurityGroupList ?? (_secondarySecurityGroupList = GetSecurityGroups(SecurityScope.Secondary)); }
		}

		#endregion

		#region Permissions

		[NonSerialized]
		private BitArray _permissions;
		/// <summary>
		/// The employee's rights where the primary scope applies (the own site), one bit per cached
		/// function (FunctionNames ordinals).
		/// </summary>
		[Browsable(false)]
		public BitArray Permissions
		{
			get { return _permissions ?? (_permissions = FunctionNames.GetPermissions(this, SecurityScope.Primary)); }
		}

		[NonSerialized]
		private BitArray _secondaryPermissions;
		private BitArray SecondaryPermissions
		{
			get { return _secondaryPermissions ?? (_secondaryPermissions = FunctionNames.GetPermissions(this, SecurityScope.Secondary)); }
		}

		/// <summary>
		/// Secondary access to a crib gives the secondary-scope rights there; any other access the
		/// primary ones.
		/// </summary>
		private BitArray GetPermissions(int crib)
		{
			return GetSiteCribAccessType(crib) == EmployeeSite.ACCESS_SECONDARY ? SecondaryPermissions : Permissions;
		}

		/// <summary>
		/// A report without REPORTSECURITY rows is open to all; otherwise one of its functions must be
		/// granted.
		/// </summary>
		public bool HasPermission(Reports report)
		{
			bool restricted = false;
			foreach (ReportSecurity rs in report.ReportSecurityList)
			{
				FunctionNames.Cache.CacheObj entry;
				restricted = true;
				if (FunctionNames.GetCache.LookupTable.TryGetValue(rs.FunctionId, out entry) && Permissions[entry._ordinal])
					return true;
			}
			return !restricted;
		}

		/// <summary>
		/// True when every function of the group (for example "Reports Plus") is granted in the crib;
		/// an unknown group is not granted.
		/// </summary>
		public bool HasAllPermissions(string functionGroup, int crib)
		{
			FunctionNames.Cache.CacheObj group;
			if (!FunctionNames.GetCache.StringLookupTable.TryGetValue(functionGroup, out group))
				return false;
			BitArray permissions = GetPermissions(crib);
			if (!permissions[group._ordinal])
				return false;
			if (group.ChildList != null)
				foreach (FunctionNames.Cache.CacheObj function in group.ChildList)
					if (!permissions[function._ordinal])
						return false;
			return true;
		}

		/// <summary>
		/// True when the employee holds some right in the crib (as HasPermission, a function the table
		/// does not list is granted: with none listed, every one is); with site security on, none where
		/// the crib's access is denied.
		/// </summary>
		public bool HasAnyPermission(int crib)
		{
			if (GlobalSettingsCache.CribSecurity && GetSiteCribAccessType(crib) == EmployeeSite.ACCESS_DENY)
				return false;
			if (FunctionNames.GetCache.Count == 0)
				return true;
			foreach (bool granted in GetPermissions(crib))
				if (granted)
					return true;
			return false;
		}

		/// <summary>
		/// True when the employee may take items of the access code: an item without one is open to
		/// all; otherwise the employee's access codes (AccessCode, one text holding them, read as the
		/// access codes' referential rule reads it) must hold the code.
		/// </summary>
		public bool CanAccessItem(string itemAccessCode)
		{
			return string.IsNullOrEmpty(itemAccessCode)
				|| (AccessCode ?? string.Empty).IndexOf(itemAccessCode, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		#endregion

		#region Site and crib access

		[NonSerialized]
		private EmployeeSiteCache _siteCache;
		private EmployeeSiteCache SiteCache
		{
			get
			{
				if (_siteCache == null)
					_siteCache = new EmployeeSiteCache();
				_siteCache.Attach(this);
				return _siteCache;
			}
		}

		/// <summary>
		/// The employee's access to a site (EmployeeSite.ACCESS_DENY, ACCESS_PRIMARY or ACCESS_SECONDARY),
		/// inherited from the parent site when the site has no row of its own.
		/// </summary>
		public byte GetSiteAccessType(string siteID)
		{
			return SiteCache.GetSiteAccessType(siteID);
		}

		/// <summary>
		/// The employee's access to a crib: the crib's own row, else the access to its site.
		/// </summary>
		public byte GetSiteCribAccessType(int crib)
		{
			return SiteCache.GetCribAccessType(crib);
		}

		/// <summary>
		/// The sites the employee may work in: every site when site security is off, else those the
		/// employee has access to.
		/// </summary>
		public IList<SiteProfile> GetSiteProfileList()
		{
			var sites = SiteProfile.GetList(string.Empty, "SiteID");
			if (!GlobalSettingsCache.CribSecurity)
				return sites;
			return sites.Where(s => GetSiteAccessType(s.SiteID) != EmployeeSite.ACCESS_DENY).ToList();
		}

		#endregion

		/// <summary>
		/// A password change to apply with this employee (for example from an import): it is written
		/// in the same transaction, after the employee row. Giving one makes the employee one to save.
		/// </summary>
		[Browsable(false)]
		public ISimpleTransaction PasswordChanger
		{
			get { return _passwordChanger; }
			set { _passwordChanger = value; if (value != null) MarkDirty(); }
		}
		private ISimpleTransaction _passwordChanger;

		protected override void OnSelfSaved(TransactionContext transaction)
		{
			base.OnSelfSaved(transaction);
			if (PasswordChanger != null)
			{
				PasswordChanger.Update(transaction);
				PasswordChanger = null;
			}
			_permissions = null;
			_secondaryPermissions = null;
			_primarySecurityGroupList = null;
			_secondarySecurityGroupList = null;
		}

		string IPrimaryDescription.PrimaryDescription
		{
			get { return _name; }
		}

		#region Business Properties

		private string _id;
		private string _name;
		private string _firstName;
		private string _lastName;
		private string _badgeNumber;
		private string _accessCode;
		private string _supervisor;
		private string _employeeSiteID;
		private string _employeeLocalID;
		private byte? _employeeAccessLevel;
		private byte? _employeeFODControl;
		private decimal? _employeeLaborRate;
		private bool? _employeeInactive;
		private string _employeePassword;
		private string _windowsUserName;
		private string _user1;
		private string _user2;
		private string _user3;
		private string _user4;
		private string _user5;
		private string _user6;
		private decimal? _monthToDate;
		private decimal? _weekToDate;
		private decimal? _yearToDate;
		private DateTime? _employeeAdddate;
		private string _employeeAdduid;
		private DateTime? _employeeUpdatedate;
		private string _employeeUpdateuid;

		[DataObjectField(true, false)]
		[ValviVik.CribMaster.Util.DisplayColumn("Employee ID", 0)]
		public string Id
		{
			get { return _id; }
			set
			{
				if (_id != value)
				{
					OnPropertyChanging("Id", _id, "_id");
					_id = value;
					OnPropertyChanged("Id");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Name", 1)]
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					OnPropertyChanging("Name", _name, "_name");
					_name = value;
					OnPropertyChanged("Name");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("First Name", 2)]
		public string FirstName
		{
			get { return _firstName; }
			set
			{
				if (_firstName != value)
				{
					OnPropertyChanging("FirstName", _firstName, "_firstName");
					_firstName = value;
					OnPropertyChanged("FirstName");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Last Name", 3)]
		public string LastName
		{
			get { return _lastName; }
			set
			{
				if (_lastName != value)
				{
					OnPropertyChanging("LastName", _lastName, "_lastName");
					_lastName = value;
					OnPropertyChanged("LastName");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Badge", 4)]
		public string BadgeNumber
		{
			get { return _badgeNumber; }
			set
			{
				if (_badgeNumber != value)
				{
					OnPropertyChanging("BadgeNumber", _badgeNumber, "_badgeNumber");
					_badgeNumber = value;
					OnPropertyChanged("BadgeNumber");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Access", -1)]
		public string AccessCode
		{
			get { return _accessCode; }
			set
			{
				if (_accessCode != value)
				{
					OnPropertyChanging("AccessCode", _accessCode, "_accessCode");
					_accessCode = value;
					OnPropertyChanged("AccessCode");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Supervisor", -1)]
		public string Supervisor
		{
			get { return _supervisor; }
			set
			{
				if (_supervisor != value)
				{
					OnPropertyChanging("Supervisor", _supervisor, "_supervisor");
					_supervisor = value;
					OnPropertyChanged("Supervisor");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Site", 5)]
		public string EmployeeSiteID
		{
			get { return _employeeSiteID; }
			set
			{
				if (_employeeSiteID != value)
				{
					OnPropertyChanging("EmployeeSiteID", _employeeSiteID, "_employeeSiteID");
					_employeeSiteID = value;
					OnPropertyChanged("EmployeeSiteID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Local ID", -1)]
		public string EmployeeLocalID
		{
			get { return _employeeLocalID; }
			set
			{
				if (_employeeLocalID != value)
				{
					OnPropertyChanging("EmployeeLocalID", _employeeLocalID, "_employeeLocalID");
					_employeeLocalID = value;
					OnPropertyChanged("EmployeeLocalID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Access Level", -1)]
		public byte? EmployeeAccessLevel
		{
			get { return _employeeAccessLevel; }
			set
			{
				if (_employeeAccessLevel != value)
				{
					OnPropertyChanging("EmployeeAccessLevel", _employeeAccessLevel, "_employeeAccessLevel");
					_employeeAccessLevel = value;
					OnPropertyChanged("EmployeeAccessLevel");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("F.O.D.", -1)]
		public byte? EmployeeFODControl
		{
			get { return _employeeFODControl; }
			set
			{
				if (_employeeFODControl != value)
				{
					OnPropertyChanging("EmployeeFODControl", _employeeFODControl, "_employeeFODControl");
					_employeeFODControl = value;
					OnPropertyChanged("EmployeeFODControl");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Labor Rate", -1)]
		public decimal? EmployeeLaborRate
		{
			get { return _employeeLaborRate; }
			set
			{
				if (_employeeLaborRate != value)
				{
					OnPropertyChanging("EmployeeLaborRate", _employeeLaborRate, "_employeeLaborRate");
					_employeeLaborRate = value;
					OnPropertyChanged("EmployeeLaborRate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Inactive", -1)]
		public bool? EmployeeInactive
		{
			get { return _employeeInactive; }
			set
			{
				if (_employeeInactive != value)
				{
					OnPropertyChanging("EmployeeInactive", _employeeInactive, "_employeeInactive");
					_employeeInactive = value;
					OnPropertyChanged("EmployeeInactive");
				}
			}
		}

		/// <summary>
		/// The stored password as the login writes it; never shown.
		/// </summary>
		public string EmployeePassword
		{
			get { return _employeePassword; }
			set
			{
				if (_employeePassword != value)
				{
					OnPropertyChanging("EmployeePassword", _employeePassword, "_employeePassword");
					_employeePassword = value;
					OnPropertyChanged("EmployeePassword");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Windows User", -1)]
		public string WindowsUserName
		{
			get { return _windowsUserName; }
			set
			{
				if (_windowsUserName != value)
				{
					OnPropertyChanging("WindowsUserName", _windowsUserName, "_windowsUserName");
					_windowsUserName = value;
					OnPropertyChanged("WindowsUserName");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User1", -1)]
		public string User1
		{
			get { return _user1; }
			set
			{
				if (_user1 != value)
				{
					OnPropertyChanging("User1", _user1, "_user1");
					_user1 = value;
					OnPropertyChanged("User1");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User2", -1)]
		public string User2
		{
			get { return _user2; }
			set
			{
				if (_user2 != value)
				{
					OnPropertyChanging("User2", _user2, "_user2");
					_user2 = value;
					OnPropertyChanged("User2");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User3", -1)]
		public string User3
		{
			get { return _user3; }
			set
			{
				if (_user3 != value)
				{
					OnPropertyChanging("User3", _user3, "_user3");
					_user3 = value;
					OnPropertyChanged("User3");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User4", -1)]
		public string User4
		{
			get { return _user4; }
			set
			{
				if (_user4 != value)
				{
					OnPropertyChanging("User4", _user4, "_user4");
					_user4 = value;
					OnPropertyChanged("User4");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User5", -1)]
		public string User5
		{
			get { return _user5; }
			set
			{
				if (_user5 != value)
				{
					OnPropertyChanging("User5", _user5, "_user5");
					_user5 = value;
					OnPropertyChanged("User5");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User6", -1)]
		public string User6
		{
			get { return _user6; }
			set
			{
				if (_user6 != value)
				{
					OnPropertyChanging("User6", _user6, "_user6");
					_user6 = value;
					OnPropertyChanged("User6");
				}
			}
		}

		public decimal? MonthToDate
		{
			get { return _monthToDate; }
			internal set
			{
				if (_monthToDate != value)
				{
					OnPropertyChanging("MonthToDate", _monthToDate, "_monthToDate");
					_monthToDate = value;
					OnPropertyChanged("MonthToDate");
				}
			}
		}

		public decimal? WeekToDate
		{
			get { return _weekToDate; }
			internal set
			{
				if (_weekToDate != value)
				{
					OnPropertyChanging("WeekToDate", _weekToDate, "_weekToDate");
					_weekToDate = value;
					OnPropertyChanged("WeekToDate");
				}
			}
		}

		public decimal? YearToDate
		{
			get { return _yearToDate; }
			internal set
			{
				if (_yearToDate != value)
				{
					OnPropertyChanging("YearToDate", _yearToDate, "_yearToDate");
					_yearToDate = value;
					OnPropertyChanged("YearToDate");
				}
			}
		}

		public DateTime? EmployeeAdddate
		{
			get { return _employeeAdddate; }
			internal set
			{
				if (_employeeAdddate != value)
				{
					OnPropertyChanging("EmployeeAdddate", _employeeAdddate, "_employeeAdddate");
					_employeeAdddate = value;
					OnPropertyChanged("EmployeeAdddate");
				}
			}
		}

		public string EmployeeAdduid
		{
			get { return _employeeAdduid; }
			internal set
			{
				if (_employeeAdduid != value)
				{
					OnPropertyChanging("EmployeeAdduid", _employeeAdduid, "_employeeAdduid");
					_employeeAdduid = value;
					OnPropertyChanged("EmployeeAdduid");
				}
			}
		}

		public DateTime? EmployeeUpdatedate
		{
			get { return _employeeUpdatedate; }
			internal set
			{
				if (_employeeUpdatedate != value)
				{
					OnPropertyChanging("EmployeeUpdatedate", _employeeUpdatedate, "_employeeUpdatedate");
					_employeeUpdatedate = value;
					OnPropertyChanged("EmployeeUpdatedate");
				}
			}
		}

		public string EmployeeUpdateuid
		{
			get { return _employeeUpdateuid; }
			internal set
			{
				if (_employeeUpdateuid != value)
				{
					OnPropertyChanging("EmployeeUpdateuid", _employeeUpdateuid, "_employeeUpdateuid");
					_employeeUpdateuid = value;
					OnPropertyChanged("EmployeeUpdateuid");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected EMPLOYEE()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _id;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_id";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_id":
						return _id;
					case "_name":
						return _name;
					case "_firstName":
						return _firstName;
					case "_lastName":
						return _lastName;
					case "_badgeNumber":
						return _badgeNumber;
					case "_accessCode":
						return _accessCode;
					case "_supervisor":
						return _supervisor;
					case "_employeeSiteID":
						return _employeeSiteID;
					case "_employeeLocalID":
						return _employeeLocalID;
					case "_employeeAccessLevel":
						return _employeeAccessLevel;
					case "_employeeFODControl":
						return _employeeFODControl;
					case "_employeeLaborRate":
						return _employeeLaborRate;
					case "_employeeInactive":
						return _employeeInactive;
					case "_employeePassword":
						return _employeePassword;
					case "_windowsUserName":
						return _windowsUserName;
					case "_user1":
						return _user1;
					case "_user2":
						return _user2;
					case "_user3":
						return _user3;
					case "_user4":
						return _user4;
					case "_user5":
						return _user5;
					case "_user6":
						return _user6;
					case "_monthToDate":
						return _monthToDate;
					case "_weekToDate":
						return _weekToDate;
					case "_yearToDate":
						return _yearToDate;
					case "_employeeAdddate":
						return _employeeAdddate;
					case "_employeeAdduid":
						return _employeeAdduid;
					case "_employeeUpdatedate":
						return _employeeUpdatedate;
					case "_employeeUpdateuid":
						return _employeeUpdateuid;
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
					case "_id":
						_id = (string)value;
						break;
					case "_name":
						_name = (string)value;
						break;
					case "_firstName":
						_firstName = (string)value;
						break;
					case "_lastName":
						_lastName = (string)value;
						break;
					case "_badgeNumber":
						_badgeNumber = (string)value;
						break;
					case "_accessCode":
						_accessCode = (string)value;
						break;
					case "_supervisor":
						_supervisor = (string)value;
						break;
					case "_employeeSiteID":
						_employeeSiteID = (string)value;
						break;
					case "_employeeLocalID":
						_employeeLocalID = (string)value;
						break;
					case "_employeeAccessLevel":
						_employeeAccessLevel = (byte?)value;
						break;
					case "_employeeFODControl":
						_employeeFODControl = (byte?)value;
						break;
					case "_employeeLaborRate":
						_employeeLaborRate = (decimal?)value;
						break;
					case "_employeeInactive":
						_employeeInactive = (bool?)value;
						break;
					case "_employeePassword":
						_employeePassword = (string)value;
						break;
					case "_windowsUserName":
						_windowsUserName = (string)value;
						break;
					case "_user1":
						_user1 = (string)value;
						break;
					case "_user2":
						_user2 = (string)value;
						break;
					case "_user3":
						_user3 = (string)value;
						break;
					case "_user4":
						_user4 = (string)value;
						break;
					case "_user5":
						_user5 = (string)value;
						break;
					case "_user6":
						_user6 = (string)value;
						break;
					case "_monthToDate":
						_monthToDate = (decimal?)value;
						break;
					case "_weekToDate":
						_weekToDate = (decimal?)value;
						break;
					case "_yearToDate":
						_yearToDate = (decimal?)value;
						break;
					case "_employeeAdddate":
						_employeeAdddate = (DateTime?)value;
						break;
					case "_employeeAdduid":
						_employeeAdduid = (string)value;
						break;
					case "_employeeUpdatedate":
						_employeeUpdatedate = (DateTime?)value;
						break;
					case "_employeeUpdateuid":
						_employeeUpdateuid = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<EMPLOYEE> Members

		public int CompareTo(EMPLOYEE other)
		{
			return String.Compare(_id, other._id);
		}

		#endregion
	}
}
