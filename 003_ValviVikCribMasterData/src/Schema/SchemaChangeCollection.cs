/*
 * Defines schema-upgrade steps as SchemaChange subclasses. Each step keeps its inputs in the base
 * slots (Table, Field, FieldSize, RefName1, DataType), applies them in Update against the supplied
 * TransactionContext, and describes itself through Description. The field-size and nullability
 * changes read column metadata in OnBeginTrans and store it in proxy.ValueCache under
 * "FIELD_INFO", so OnBeginTrans must run before Update or those Updates do nothing. CustomChanges
 * holds static one-off steps that take the same (proxy, context) pair that
 * ExecuteFunctionSchemaChange passes to its delegate; several of them read their inputs back from
 * proxy.SchemaChange.
 */
using System;
using System.Security.Cryptography;

using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.Schema
{
	/// <summary>
	/// Upserts one SYSTEMVALUE row. A value type of 0 defines a category whose type number is
	/// _value; any other type adds value _value to that category.
	/// </summary>
	[Serializable]
	class SystemValueSchemaChange : SchemaChange
	{
		int _valueType;
		int _value;
		
		/// <summary>
		/// ValueName goes into the base as Table and is later saved as SVName. DCM_ADDSYSTEMVALUE
		/// is OR-ed in, so caller flags such as DCF_RESET survive alongside it.
		/// </summary>
		internal SystemValueSchemaChange(string ValueName, ChangeType operation, int valueType, int value, int rev)
			: base(ValueName, operation|ChangeType.DCM_ADDSYSTEMVALUE, rev)
		{
			_valueType = valueType;
			_value = value;
		}
		public override void Update(SchemaChangeProxy proxy, TransactionContext transaction)
		{
			// A reset applies only to a category definition. It deletes the category row and every
			// value filed under it, and the save below then recreates the category alone. For
			// example, type 0 and value 5 delete (SVTYPE=0, SVNUMBER=5) and then every row with
			// SVTYPE=5.
			if (_valueType == 0 && IsFlagSet(ChangeType.DCF_RESET))
			{
				transaction.ExecuteCommand("DELETE FROM SYSTEMVALUE WHERE SVTYPE=0 and SVNUMBER={0}", _value);
				transaction.ExecuteCommand("DELETE FROM SYSTEMVALUE WHERE SVTYPE={0}", _value);
			}
			// If a row for (type, number) already exists, only its name is overwritten. Running
			// the step again therefore leaves one row, not two.
			SystemValue sval = SystemValue.GetFirst("SVTYPE={0} AND SVNUMBER={1}", string.Empty, _valueType, _value);
			if (sval == null)
				sval = SystemValue.Create();
			sval.SVType = _valueType;
			sval.SVNumber = _value;
			sval.SVName = this.Table;
			sval.Save();
		}
		public override string Description
		{
			get
			{
				// Type 0 is worded as a new category, with _value shown as its type number.
				if (_valueType == 0)
					return string.Format("New system value category '{0}', type number {1}", Table, _value);
				else if (!string.IsNullOrEmpty(Field))
					return string.Format("Add system value {0}, name '{1}' to category type number {2}", _value, Table, _valueType);
				return string.Format("Add system value {0}, name '{1}', description '{2}' to category type number {3}", _value, Table, Field, _valueType);
			}
		}
	}

	/// <summary>
	/// Runs a supplied delegate as a schema step. The function name is stored as Table and
	/// DCM_EXECFUNCTION is OR-ed into the operation flags.
	/// </summary>
	[Serializable]
	class ExecuteFunctionSchemaChange : SchemaChange
	{
		SchemaChangeExecute _changeFunction;
		
		internal ExecuteFunctionSchemaChange(SchemaChangeExecute function, string functionname, ChangeType operation, int rev)
			: base(functionname, operation|ChangeType.DCM_EXECFUNCTION, rev)
		{
			_changeFunction = function;
		}
		public override void Update(SchemaChangeProxy proxy, TransactionContext transaction)
		{
			// The delegate receives the same proxy and transaction that Update was given, so its
			// commands run on that transaction.
			_changeFunction(proxy, transaction);
		}
		public override string Description
		{
			// A non-empty RefName1 is used as the description; otherwise the text names the
			// function stored in Table.
			get { return !string.IsNullOrEmpty(RefName1) ? RefName1 : string.Format("Execute internal function {0}", Table); }
		}
	}
	/// <summary>
	/// Registers a report file. The base slots are reused: fileName becomes Table, the section
	/// number becomes FieldSize, and the display name becomes RefName1.
	/// </summary>
	[Serializable]
	class AddReportSchemaChange : SchemaChange
	{
		/// <summary>
		/// Written to REPORTDISABLESORT as 1 when true and 0 when false.
		/// </summary>
		private bool _bNoSort;
		/// <summary>
		/// Convenience overload that leaves sorting enabled (bNoSort false).
		/// </summary>
		internal AddReportSchemaChange(int ReportSection, string description, string fileName, int rev)
			: this(ReportSection, description, fileName, rev, false)
		{
		}
		internal AddReportSchemaChange(int ReportSection, string description, string fileName, int rev, bool bNoSort)
			: base(fileName, ChangeType.DCM_CUSTOM, rev)
		{
			FieldSize = ReportSection;
			RefName1 = description;
			_bNoSort = bNoSort;
		}
		public override void Update(SchemaChangeProxy proxy, TransactionContext transaction)
		{
			// Inserts only when no row has the same section and file name. An existing report
			// keeps its name and sort flag, so re-running the step adds nothing.
			if (Reports.Count("REPORTSECTIONID={0} AND REPORTFILENAME={1}", FieldSize, Table) == 0)
				transaction.ExecuteCommand("INSERT INTO REPORTS(REPORTSECTIONID, REPORTFILENAME, REPORTNAME, REPORTDISABLESORT) VALUES ({0}, {1}, {2}, {3})",
					FieldSize, Table, RefName1, _bNoSort ? 1 : 0);
		}
		public override string Description
		{
			get { return string.Format("Add new report '{0}' (file: '{1}')", RefName1, Table); }
		}
	}
	/// <summary>
	/// Adds a transaction type, with the type code in Table and its description in Field.
	/// </summary>
	[Serializable]
	class AddTransTypeSchemaChange : SchemaChange
	{
		internal AddTransTypeSchemaChange(string type, string description, int rev)
			: base(type, description, ChangeType.DCM_ADDTRANSTYPE, DataTypeEnum.dbNone, 0, rev)
		{
		}
		public override void Update(SchemaChangeProxy proxy, TransactionContext transaction)
		{
			// An existing type is left as is, and its description is not updated from Field.
			TransType trantype = TransType.Get(Table);
			if (trantype == null)
			{
				trantype = TransType.Create();
				trantype.TransTypeMember = Table;
				trantype.TypeDescription = Field;
				trantype.Update(transaction);
			}
		}
		public override string Description
		{
			get { return string.Format("Add new transaction type '{0}' , '{1}'", Table, Field); }
		}
	}
	/// <summary>
	/// Resizes a column and always builds the type as dbText, with the new size held in FieldSize.
	/// </summary>
	[Serializable]
	class ChangeFieldSizeSchemaChange : SchemaChange
	{
		internal ChangeFieldSizeSchemaChange(string tableName, string FieldName, int nSize, int rev)
			: base(tableName, FieldName, ChangeType.DCM_CHGFIELDSIZE, DataTypeEnum.dbText, nSize, rev)
		{
		}
		/// <summary>
		/// Reads the current column metadata through the context for proxy.DatabaseKey and caches
		/// it. An entry already cached is kept and not refreshed.
		/// </summary>
		internal override void OnBeginTrans(SchemaChangeProxy proxy)
		{
			TransactionContext context = TransactionContext.GetTransactionContext(proxy.DatabaseKey);
			if(!proxy.ValueCache.Contains("FIELD_INFO"))
			{
				proxy.ValueCache["FIELD_INFO"] = DataHelper.GetDataColumnInfo(context, Table, Field);
			}
		}
		public override void Update(SchemaChangeProxy proxy, TransactionContext transaction)
		{
			// If the cache entry is missing or is not a DataColumnInfo, `as` yields null and the
			// step is skipped. A column already at the target size is also skipped, so the step
			// can be re-run.
			Csla.WORMapper.Util.DataColumnInfo colInfo = proxy.ValueCache["FIELD_INFO"] as Csla.WORMapper.Util.DataColumnInfo;
			if (colInfo != null && colInfo.ColumnSize != FieldSize)
			{
				// The type string is built with the target size. For example, FieldSize 50 on SQL
				// Server produces "ALTER TABLE T ALTER COLUMN F <text type of 50> NULL", and
				// Oracle uses MODIFY instead. A provider that matches none of the three checks
				// gets no statement.
				string sType = GetTypeString(transaction.Provider, DataType, FieldSize);
				if(transaction.IsSQLDatabase())
				{
					transaction.ExecuteCommand(string.Format("ALTER TABLE {0} ALTER COLUMN {1} {2} NULL", Table, Field, sType));
				}
				else if(transaction.IsOracleDatabase())
				{
					transaction.ExecuteCommand(string.Format("ALTER TABLE {0} MODIFY({1} {2})", Table, Field, sType));
				}
				else if(transaction.IsAccessDatabase())
				{
					transaction.ExecuteCommand(string.Format("ALTER TABLE {0} ALTER COLUMN {1} {2} NULL", Table, Field, sType));
				}
			}
		}
		public override string Description
		{
			get { return string.Format("Change size of field {0}.{1} to {2}", Table, Field, FieldSize); }
		}
	}
	/// <summary>
	/// Sets a column's nullability. The bool is encoded into FieldSize as 1 for NULL and 0 for NOT
	/// NULL, because the base constructor only takes an int.
	/// </summary>
	[Serializable]
	class SetFieldNullabilitySchemaChange : SchemaChange
	{
		internal SetFieldNullabilitySchemaChange(string tableName, string FieldName, DataTypeEnum type, bool bNull, int rev)
			: base(tableName, FieldName, ChangeType.DCM_SETFIELDTYPENULL, type, bNull ? 1 : 0, rev)
		{
		}
		/// <summary>
		/// Uses the same FIELD_INFO caching as the field-size change, so Update depends on this
		/// running first.
		/// </summary>
		internal override void OnBeginTrans(SchemaChangeProxy proxy)
		{
			TransactionContext context = TransactionContext.GetTransactionContext(proxy.DatabaseKey);
			if(!proxy.ValueCache.Contains("FIELD_INFO"))
			{
				proxy.ValueCache["FIELD_INFO"] = DataHelper.GetDataColumnInfo(context, Table, Field);
			}
		}
		public override void Update(SchemaChangeProxy proxy, TransactionContext transaction)
		{
			Csla.WORMapper.Util.DataColumnInfo colInfo = proxy.ValueCache["FIELD_INFO"] as Csla.WORMapper.Util.DataColumnInfo;
			bool bNull = FieldSize == 1;
			// Acts only when the current nullability differs from the target. The existing
			// ColumnSize is reused, so only nullability changes.
			if (colInfo != null && colInfo.Nullable != bNull)
			{
				string sType = GetTypeString(transaction.Provider, DataType, colInfo.ColumnSize);
				string sNull = GetNullTypeString();
				// Before tightening a column to NOT NULL, counts its NULL rows; any found abort
				// the step with InvalidOperationException before any ALTER is issued.
				if(!bNull)
				{
					// make sure there are no NULLs in this field already
					int? nRows = null;
					object result = transaction.ExecuteScalar(string.Format("SELECT COUNT(*) FROM {0} WHERE {1} IS NULL", Table, Field));
					if(result != null && result != DBNull.Value)
					{
						// COUNT(*) can come back as a different numeric type depending on the
						// provider, so it is converted rather than unboxed directly.
						nRows = (int)Convert.ChangeType(result, typeof(int));
					}

					// A null nRows (no scalar returned) makes the lifted comparison false, so it
					// is treated as having no NULL rows.
					if(nRows > 0 && nRows.HasValue)
						throw new System.InvalidOperationException(String.Format("Field '{0}' in the Table '{1}' can not set 'NOT NULL' since it has NULL field(s)", Table, Field));
				}
				// Oracle needs MODIFY syntax; every other provider gets ALTER COLUMN.
				if(transaction.IsOracleDatabase())
				{
					transaction.ExecuteCommand(string.Format("ALTER TABLE {0} MODIFY({1} {2} {3})", Table, Field, sType, sNull));
				}
				else
				{
					transaction.ExecuteCommand(string.Format("ALTER TABLE {0} ALTER COLUMN {1} {2} {3}", Table, Field, sType, sNull));
				}
			}
		}
		/// <summary>
		/// FieldSize 1 maps to "NULL"; any other value maps to "NOT NULL".
		/// </summary>
		private string GetNullTypeString()
		{
			return (FieldSize == 1) ? "NULL" : "NOT NULL";
		}
		public override string Description
		{
			get { return string.Format("Change nullability of field {0}.{1} to {2}", Table, Field, GetNullTypeString()); }
		}
	}

	/// <summary>
	/// One-off upgrade routines. Each takes the proxy and the active context, and some read their
	/// parameters from proxy.SchemaChange.
	/// </summary>
	internal static class CustomChanges
	{
		/// <summary>
		/// A missing setting reads as -1 and is left alone; only a stored revision above 700 is
		/// overwritten, with 631.
		/// </summary>
		public static void CorrectLegacyUpdateRevision(SchemaChangeProxy proxy, TransactionContext context)
		{
			int nRev = GlobalSettings.ReadSetting("Database", "UpdateRevision", -1);
			if(nRev > 700)
			{
				GlobalSettings.WriteSetting("Database", "UpdateRevision", 631);
			}
		}

		/// <summary>
		/// Uses proxy.SchemaChange.FieldSize as the interval number and Table as its description,
		/// and inserts only when that number is not already present.
		/// </summary>
		public static void AddReportScheduleInterval(SchemaChangeProxy proxy, TransactionContext context)
		{
			if (!ReportScheduleInterval.Exists(proxy.SchemaChange.FieldSize))
			{
				// On SQL Server, IDENTITY_INSERT must be ON for the insert to supply its own key
				// value.
				if (context.IsSQLDatabase())
					context.ExecuteCommand("SET IDENTITY_INSERT REPORTSCHEDULEINTERVAL ON");

				try
				{
					context.ExecuteCommand<ReportScheduleInterval>("INSERT INTO REPORTSCHEDULEINTERVAL(REPORTSCHEDULEINTERVALNO, INTERVALDESCRIPTION) VALUES({0}, {1})", proxy.SchemaChange.FieldSize, proxy.SchemaChange.Table);
				}
				finally
				{
					// Because this sits in finally, IDENTITY_INSERT OFF is attempted even when the
					// insert throws, and an error from OFF is caught here rather than raised.
					if (context.IsSQLDatabase())
					{
						try
						{
							context.ExecuteCommand("SET IDENTITY_INSERT REPORTSCHEDULEINTERVAL OFF");
						}
						catch (Exception ex)
						{
						}
					}
				}
			}
		}
		/// <summary>
		/// Deletes the "Recovery Billing" function entries by clearing the loaded list and saving
		/// it inside a BypassRequiredReferences scope, which `using` closes afterwards. Each table
		/// is then dropped only if its marker column exists, so a database without those tables
		/// issues no DROP.
		/// </summary>
		public static void CleanRecoveryBillingChanges(SchemaChangeProxy proxy, TransactionContext context)
		{
			WORMapperBusinessListBase<FunctionNames> fcnList = FunctionNames.GetList("FunctionGrpName={0}", string.Empty, "Recovery Billing");
			if(fcnList.Count > 0)
			{
				using(new Csla.WORMapper.Util.BypassRequiredReferences(typeof(FunctionNames)))
				{
					fcnList.Clear();
					fcnList.Update(context);
				}
			}

			if(SchemaChange.IsExistentField(context, "RecoveryBill", "RecVendorNumber"))
			{
				context.ExecuteCommand("DROP TABLE RECOVERYBILL");
			}
			if(SchemaChange.IsExistentField(context, "RecoveryBillDetail", "RecCribBin"))
			{
				context.ExecuteCommand("DROP TABLE RECOVERYBILLDETAIL");
			}
		}
		/// <summary>
		/// Creates the web-client license type only when it is absent, so re-running adds nothing.
		/// </summary>
		public static void AddWebLicenseType(SchemaChangeProxy proxy, TransactionContext context)
		{
			LicenseType lt = LicenseType.Get((int)LicType.lWebClient);
			if(lt == null)
			{
				lt = LicenseType.Create();
				lt.LicenseTypeMember = (int)LicType.lWebClient;
				lt.Description = "Web Client";
				lt.Update(context);
			}
		}
		/// <summary>
		/// Non-SQL Server databases always run VEmployeePermissions.sql. On SQL Server, a product
		/// version starting with "8." (SQL Server 2000) selects the _2000 script instead.
		/// </summary>
		public static void InstallVEmployeePermissions(SchemaChangeProxy proxy, TransactionContext context)
		{
			string fileName = "VEmployeePermissions.sql";
			if(context.IsSQLDatabase())
			{
				string sProdVer = context.ExecuteScalar("SELECT SERVERPROPERTY('PRODUCTVERSION')").ToString();
				if (sProdVer.StartsWith("8."))
					fileName = "VEmployeePermissions_2000.sql";
			}
			SchemaChange.ExecuteSQLFile(context, fileName);
		}
		/// <summary>
		/// Unconditional update by license type, so repeating it yields the same row.
		/// </summary>
		public static void RenameCMServerLicenseType(SchemaChangeProxy proxy, TransactionContext context)
		{
			context.ExecuteCommand("UPDATE LICENSETYPE SET DESCRIPTION = 'CM Agent' WHERE LICENSETYPE={0}", (int)LicType.lServer);
		}
		public static void RemoveDuplicateFunctionNames(SchemaChangeProxy proxy, TransactionContext context)
		{
			FunctionNames.RemoveDuplicates();
		}
		/// <summary>
		/// Needs the function ID cached under "Misc:Security" and throws if it is absent. Updates
		/// run in order and later ones overwrite earlier ones, so an employee matched by both a
		/// group-based rule and a per-crib rule keeps the per-crib level. Inactive employees
		/// (EMPLOYEEINACTIVE = 1) are never changed. Both branches end by copying stDepOnly
		/// security rows to stAllSites for employees at alCribMusterManagement, and NOT EXISTS
		/// keeps those inserts from duplicating rows.
		/// </summary>
		public static void InitializeEmployeeAccessLevel(SchemaChangeProxy proxy, TransactionContext context)
		{
			FunctionNames.Cache.CacheObj cacheObj;
			if (FunctionNames.GetCache.StringLookupTable.TryGetValue("Misc:Security", out cacheObj))
			{
				// nFcnID filters VEmployeePermissions to the security-admin function in the
				// per-crib updates below.
				int nFcnID = cacheObj._cacheObj.FunctionId;
				bool bCribSecurity = GlobalSettings.ReadSetting("Options", "EnableSiteFiltering", 0) != 0;
				bool bPerCrib = GlobalSettings.ReadSetting("Options", "CribSecurity", 0) != 0;
				
				// With site filtering on, employees at the default site get alSiteManagement from
				// group or grant membership, and employees at other sites get alSiteLimited.
				if(bCribSecurity)
				{
					// give all employees registered w/ a security group that give them security admin privieledges "unlimited" for default site
					context.ExecuteCommand("UPDATE EMPLOYEE SET EMPLOYEEACCESSLEVEL = {0} WHERE EMPLOYEESITEID = {1} AND (EMPLOYEEINACTIVE IS NULL OR EMPLOYEEINACTIVE <> 1) AND " +
                        "(EXISTS (SELECT * FROM EMPLOYEESECURITY es1 INNER JOIN SECURITYGRPACCESS sga1 on es1.SecurityGrpId = sga1.SecurityGrpId " +
						"WHERE es1.EmployeeID = EMPLOYEE.ID) OR EXISTS (SELECT * FROM EMPLOYEESECURITYEXT ese1 where ese1.EmployeeID = EMPLOYEE.ID and ese1.SecurityType = {2}))", 
						AccessLevels.alSiteManagement, SiteProfile.DEFAULTID, (int)ExtSecurityType.Grant);
					// give all employees registered w/ a security group that give them security admin privieledges "site" for custom sites
					context.ExecuteCommand("UPDATE EMPLOYEE SET EMPLOYEEACCESSLEVEL = {0} WHERE EMPLOYEESITEID <> {1} AND (EMPLOYEEINACTIVE IS NULL OR EMPLOYEEINACTIVE <> 1) AND " +
                        "(EXISTS (SELECT * FROM EMPLOYEESECURITY es1 INNER JOIN SECURITYGRPACCESS sga1 on es1.SecurityGrpId = sga1.SecurityGrpId " +
						"WHERE es1.EmployeeID = EMPLOYEE.ID) OR EXISTS (SELECT * FROM EMPLOYEESECURITYEXT ese1 where ese1.EmployeeID = EMPLOYEE.ID and ese1.SecurityType = {2}))",
						AccessLevels.alSiteLimited, SiteProfile.DEFAULTID, (int)ExtSecurityType.Grant);
					// Affects only default-site employees and runs after the group updates, so for
					// them the per-crib level replaces the group-based one.
					if (bPerCrib)
					{
						// give all employees registered w/ per-crib security admin privileges for admin function a "Crib" access level
						context.ExecuteCommand("UPDATE EMPLOYEE SET EMPLOYEEACCESSLEVEL = {0} WHERE EMPLOYEESITEID = {1} AND (EMPLOYEEINACTIVE IS NULL OR EMPLOYEEINACTIVE <> 1) AND " +
                            "EXISTS (SELECT * FROM VEmployeePermissions WHERE EMPLOYEEID = EMPLOYEE.ID AND FUNCTIONID={2} AND SCOPETYPE={3}) ", 
							AccessLevels.alCribMusterManagement, SiteProfile.DEFAULTID, nFcnID, ScopeTypes.stDepOnly);
					}
					else
					{
						// give all employees registered w/ per-crib security admin privileges for admin function a "Site" access level
						context.ExecuteCommand("UPDATE EMPLOYEE SET EMPLOYEEACCESSLEVEL = {0} WHERE EMPLOYEESITEID = {1} AND (EMPLOYEEINACTIVE IS NULL OR EMPLOYEEINACTIVE <> 1) AND " +
                            "EXISTS (SELECT * FROM VEmployeePermissions WHERE EMPLOYEEID = EMPLOYEE.ID AND FUNCTIONID={2} AND SCOPETYPE={3}) ",
							AccessLevels.alSiteLimited, SiteProfile.DEFAULTID, nFcnID, ScopeTypes.stAllSites);
					}
				}
				else
				{
					// set access level to Site for all employees w/ a security group that gives security manager privelidges
					context.ExecuteCommand("UPDATE EMPLOYEE SET EMPLOYEEACCESSLEVEL = {0} WHERE (EMPLOYEEINACTIVE IS NULL OR EMPLOYEEINACTIVE <> 1) AND " +
                        "(EXISTS (SELECT * FROM EMPLOYEESECURITY es1 INNER JOIN SECURITYGRPACCESS sga1 on es1.SecurityGrpId = sga1.SecurityGrpId " +
						"WHERE es1.EmployeeID = EMPLOYEE.ID) OR EXISTS (SELECT * FROM EMPLOYEESECURITYEXT ese1 where ese1.EmployeeID = EMPLOYEE.ID and ese1.SecurityType = {1}))", 
						AccessLevels.alSiteManagement, (int)ExtSecurityType.Grant);

					// A missing setting reads as 0 and enables the per-crib step; any non-zero
					// value keeps the group-based level alone.
					if (0 == GlobalSettings.ReadSetting("Options", "LegacySecurityCompatibility", 0))
					{
						if (bPerCrib)
						{
							// set access level to Crib for all employees w/ per-crib security manager privelidges
							context.ExecuteCommand("UPDATE EMPLOYEE SET EMPLOYEEACCESSLEVEL = {0} WHERE (EMPLOYEEINACTIVE IS NULL OR EMPLOYEEINACTIVE <> 1) AND " +
                                "EXISTS (SELECT * FROM VEmployeePermissions WHERE EMPLOYEEID = EMPLOYEE.ID AND FUNCTIONID={1} AND SCOPETYPE={2})", 
								AccessLevels.alCribMusterManagement, nFcnID, ScopeTypes.stDepOnly);
						}
						else
						{
							// set access level to Site for all employees w/ per-crib security manager privelidges
							context.ExecuteCommand("UPDATE EMPLOYEE SET EMPLOYEEACCESSLEVEL = {0} WHERE (EMPLOYEEINACTIVE IS NULL OR EMPLOYEEINACTIVE <> 1) AND " +
                                "EXISTS (SELECT * FROM VEmployeePermissions WHERE EMPLOYEEID = EMPLOYEE.ID AND FUNCTIONID={1} AND SCOPETYPE={2}) ", 
								AccessLevels.alSiteLimited, nFcnID, ScopeTypes.stAllSites);
						}
					}

				}
				// upgrade security group relationships such that they are cumulitive ("All" supercedes "Site")
				context.ExecuteCommand("INSERT INTO EMPLOYEESECURITY(EmployeeID, SecurityGrpId, ScopeType) " +
					"SELECT DISTINCT EmployeeId, SecurityGrpId, {0} FROM EmployeeSecurity WHERE ScopeType={1} AND " +
					"EXISTS (SELECT * FROM EMPLOYEE WHERE ID=EMPLOYEEID AND EMPLOYEEACCESSLEVEL={2}) AND " +
					"NOT EXISTS (SELECT * FROM EMPLOYEESECURITY t2 WHERE t2.EMPLOYEEID = EMPLOYEESECURITY.EMPLOYEEID AND t2.SecurityGrpId = EMPLOYEESECURITY.SecurityGrpId AND T2.SCOPETYPE={3})",
					ScopeTypes.stAllSites, ScopeTypes.stDepOnly, AccessLevels.alCribMusterManagement, ScopeTypes.stAllSites);
				// upgrade ext permissions such that they are cumulitive ("All" supercedes "Site")
				context.ExecuteCommand("INSERT INTO EMPLOYEESECURITYEXT(EmployeeID, FunctionId, SecurityType, ScopeType) " +
					"SELECT DISTINCT EmployeeId, FunctionId, SecurityType, {0} FROM EmployeeSecurityExt WHERE ScopeType={1} AND " +
					"EXISTS (SELECT * FROM EMPLOYEE WHERE ID=EMPLOYEEID AND EMPLOYEEACCESSLEVEL={2}) AND " +
					"NOT EXISTS (SELECT * FROM EMPLOYEESECURITYEXT t2 WHERE t2.EMPLOYEEID = EMPLOYEESECURITYEXT.EMPLOYEEID AND t2.FunctionId = EMPLOYEESECURITYEXT.FunctionId AND T2.SCOPETYPE={3})",
					ScopeTypes.stAllSites, ScopeTypes.stDepOnly, AccessLevels.alCribMusterManagement, ScopeTypes.stAllSites);
			}
			else
				throw new System.InvalidOperationException("Unable to retrieve ID for 'Misc:Security' administrator privilege");
		}
		/// <summary>
		/// Every site other than the default one that has no parent gets the default site as its
		/// parent. The default site stays parentless, and existing parents are kept.
		/// </summary>
		public static void InitializeParentSiteID(SchemaChangeProxy proxy, TransactionContext context)
		{
			context.ExecuteCommand("UPDATE SITEPROFILE SET PARENTSITEID = {0} WHERE PARENTSITEID IS NULL AND SITEID <> {1}", SiteProfile.DEFAULTID, SiteProfile.DEFAULTID);
		}
		/// <summary>
		/// Does nothing unless CribSecurity is set. EnableSiteFiltering then selects which
		/// SecurityCommands initializer runs.
		/// </summary>
		public static void UpgradePerCribSecurity(SchemaChangeProxy proxy, TransactionContext context)
		{
			bool bPerCrib = GlobalSettings.ReadSetting("Options", "CribSecurity", 0) != 0;
			if (bPerCrib)
			{
				bool bCribSecurity = GlobalSettings.ReadSetting("Options", "EnableSiteFiltering", 0) != 0;
				if (bCribSecurity)
					Data.Security.SecurityCommands.InitializeSiteFilteredPerCribSecurity(context, true, 2, false);
				else
					Data.Security.SecurityCommands.InitializeDefaultSiteAccessForPerCribSecurity(context);
			}
		}
		/// <summary>
		/// Throws before any change if no "Pending" connection is configured. The coil-type rows
		/// are written through a new "Base" context, not the context passed in.
		/// </summary>
		public static void EnableDataManagerFields(SchemaChangeProxy proxy, TransactionContext context)
		{
			if (Csla.WORMapper.Cfg.IsEmptyDatabaseConfiguration("Pending"))
				throw new System.InvalidOperationException("\"Pending Database\" is not defined. Please provide a connection string for the \"Pending\" database " +
					"in the <connectionStrings> section of your configuration file");

			TransactionContext DMContext = new TransactionContext("Base");

			DataDictionary.CreateCustomField("INVENTRY", "ProStockSlotSize", "Slot Size", 2, true, true, "ProStock Sizing Information", null, 2);
			DataDictionary.CreateCustomField("INVENTRY", "ToolboxCoilDepth", "Coil Depth", 2, true, true, "Toolbox Sizing Information", null, 2);
			DataDictionary.CreateCustomField("INVENTRY", "ToolboxCoilType", "Coil Type", 10, true, true, "Toolbox Sizing Information", "UDTToolBoxCoilType", null);
			DataDictionary.CreateCustomField("INVENTRY", "WeighStationItemWeight", "Item Weight (lbs)", 2, true, true, "Weigh Station Sizing Information", null, 2);
			DataDictionary.CreateCustomField("INVENTRY", "ProlockCount", "Locker Count", 2, true, true, "ProLock Sizing Information", null, 2);

			// TRUNCATE before the inserts means the coil-type table ends with exactly these three
			// rows, even when the step is re-run.
			DMContext.ExecuteCommand("TRUNCATE TABLE UDTToolboxCoilType");
			DMContext.ExecuteCommand("INSERT INTO UDTToolboxCoilType VALUES('SMALL','SMALL Coil')");
			DMContext.ExecuteCommand("INSERT INTO UDTToolboxCoilType VALUES('DUAL','DUAL Coil')");
			DMContext.ExecuteCommand("INSERT INTO UDTToolboxCoilType VALUES('LARGE','LARGE Coil')");
		}
		/// <summary>
		/// The column rename runs only on SQL Server, because it uses sp_rename; the four column
		/// drops run on every provider.
		/// </summary>
		public static void UpdatepSalesItem(SchemaChangeProxy proxy, TransactionContext context)
		{
			if(context.IsSQLDatabase())
			{
				context.ExecuteCommand("EXEC sp_rename 'pSalesItem.Description1' , 'ItemDescription', 'COLUMN'");
			}
			context.ExecuteCommand("ALTER TABLE pSalesItem DROP COLUMN AnnualUsage");
			context.ExecuteCommand("ALTER TABLE pSalesItem DROP COLUMN IssueUoM");
			context.ExecuteCommand("ALTER TABLE pSalesItem DROP COLUMN IssueUoMPkgQtyRate");
			context.ExecuteCommand("ALTER TABLE pSalesItem DROP COLUMN IssueUoMWeight");
		}
		/// <summary>
		/// The INSERTs have no column list, so each tuple must follow SYSTEMVALUE's column order.
		/// Unlike SystemValueSchemaChange, these inserts do not check for existing rows.
		/// </summary>
		public static void AddSolGenUsageTypes(SchemaChangeProxy proxy, TransactionContext context)
		{
			context.ExecuteCommand("INSERT INTO SYSTEMVALUE VALUES(1,0,'UsageType','Usage Type')");
			context.ExecuteCommand("INSERT INTO SYSTEMVALUE VALUES(0,1,'Weekly','Weekly Usage')");
			context.ExecuteCommand("INSERT INTO SYSTEMVALUE VALUES(1,1,'Monthly','Monthly Usage')");
			context.ExecuteCommand("INSERT INTO SYSTEMVALUE VALUES(2,1,'Annual','Annual Usage')");
		}
		/// <summary>
		/// Same positional insert pattern as the usage types, with the last column set to NULL.
		/// </summary>
		public static void AddSolGenStockLevelTypes(SchemaChangeProxy proxy, TransactionContext context)
		{
			context.ExecuteCommand("INSERT INTO SYSTEMVALUE VALUES(2,0,'Safety Stock', NULL)");
			context.ExecuteCommand("INSERT INTO SYSTEMVALUE VALUES(0,2,'Two Weeks', NULL)");
			context.ExecuteCommand("INSERT INTO SYSTEMVALUE VALUES(1,2,'Three Weeks', NULL)");
			context.ExecuteCommand("INSERT INTO SYSTEMVALUE VALUES(2,2,'One Month', NULL)");
		}

		/// <summary>
		/// Changes only rows whose type is NULL or 0 and whose DEVICEID contains at least three
		/// dots, as the LIKE pattern requires. Rows with any other type are left unchanged.
		/// </summary>
		public static void UpdateLPRDeviceRoutingType(SchemaChangeProxy proxy, TransactionContext context)
		{
			context.ExecuteCommand("UPDATE DEVICEROUTING SET DEVICETYPE = 3 WHERE (DEVICETYPE IS NULL OR DEVICETYPE = 0) AND DEVICEID LIKE '%.%.%.%'");
		}
	}

}
