/*
 * Defines the business object for one custom-field definition stored in the DATADICTIONARY table.
 * Each definition names a base table, a column of the form "UDF" + suffix, an optional validation
 * table, a label, a category and a field-security flag. Business rules derive the column and
 * validation-table names from the suffix. Saving adds any missing column, creates a user
 * validation table when needed, and maintains the two security function entries. Deleting drops
 * the column once no definition references it. Schema status for a list is found by merging the
 * sorted list against one catalog query per provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Linq;
using System.Linq.Expressions;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;
using Csla;
using Csla.Data;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Custom;
using ValviVik.CribMaster.Data.Schema;
using static ValviVik.CribMaster.Data.Security.SecurityMgrProxy;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// CSLA business object that stores custom-field metadata in plain fields the ORM reads and
	/// writes through the IObjectHelper indexer. It also keeps a few CSLA managed properties that
	/// are derived or loaded lazily from those fields. Static helpers cache the allowed validation
	/// tables and the tables that support custom fields.
	/// </summary>
	[Serializable()]
	[System.ComponentModel.DataObject(true)]
	public class DataDictionary : PersistBase<DataDictionary>, IObjectHelper, IComparable<DataDictionary>
	{
		#region Business Methods

		#region Public constants

		/// <summary>
		/// DataPortal_Create assigns this category to every newly created definition. Init
		/// substitutes the resource placeholder IDS_NONE when the category is empty, and
		/// CategoryRequired rejects both an empty category and that placeholder.
		/// </summary>
		public static readonly string DEFAULT_CATEGORY = "General";
		/// <summary>
		/// This is the function group name of the security entries. It also prefixes the security
		/// strings, so BaseTable "PARTS" with ColumnName "UDF1" gives "Custom Fields:PARTS/UDF1 -
		/// Define Values" and "Custom Fields:PARTS/UDF1 - Edit Values".
		/// </summary>
		public const string CFLABEL = "Custom Fields";
		public const string DEFINEVALUES = "Define Values";
		public const string EDITVALUES = "Edit Values";

		#endregion

		#region CSLA Properties

		/// <summary>
		/// The default length is 20. For a fetched object the getter replaces it with the real
		/// column size read from the schema, the first time the value is read.
		/// </summary>
		private static PropertyInfo<int> FieldLengthProperty = RegisterProperty<int>(new PropertyInfo<int>("FieldLength", "Field Length", 20));

		/// <summary>
		/// The suffix is not a stored field. When it has not been set, the getter derives it by
		/// stripping the "UDF" prefix from ColumnName.
		/// </summary>
		private static PropertyInfo<string> ColumnSuffixProperty = RegisterProperty<string>(new PropertyInfo<string>("ColumnSuffix"));

		/// <summary>
		/// The validation type is not stored either. When it has not been set, the getter infers it
		/// from JoinedTable and DataSrcTable and then keeps the inferred value.
		/// </summary>
		private static PropertyInfo<int> ValidationTableTypeProperty = RegisterProperty<int>(new PropertyInfo<int>("ValidationTableType"));

		/// <summary>
		/// Starts as Unknown. The per-item CheckSchemaStatus queries the database only while the
		/// status is still Unknown.
		/// </summary>
		private static PropertyInfo<SchemaStatusType> SchemaStatusProperty = RegisterProperty<SchemaStatusType>(new PropertyInfo<SchemaStatusType>("SchemaStatus", "Schema Status", SchemaStatusType.Unknown));

		/// <summary>
		/// Both lists are null until first requested, then filled once by their Load methods and
		/// returned as the same list object on every later call.
		/// </summary>
		private static List<string> _builtinValidationTables = null;
		private static List<string> _customFieldTables = null;

		protected override void DataPortal_Create()
		{
			base.DataPortal_Create();
			Category = DEFAULT_CATEGORY;
		}

		/// <summary>
		/// The placeholder is assigned before base.Init, so a definition loaded without a category
		/// shows IDS_NONE and fails CategoryRequired until a real category is chosen.
		/// </summary>
		protected override void Init()
		{
			if (string.IsNullOrEmpty(_category))
				_category = ValviVik.CribMaster.Data.Properties.Resource.IDS_NONE;
			base.Init();
		}

		/// <summary>
		/// Create a new custom field or update an existing one
		/// </summary>
		/// <remarks>
		/// Ideally, a call to this method should be equivalnet to executing a utility to
		/// stage the field and making a call to publish changes to the database.
		/// 
		/// This method is generally called from a field maintenace utility to create
		/// and stage new fields, or update the properties available via that utility
		/// such as editing labels and permissions, and the source and destination
		/// specification assuming the field isn't already in use. The field length can
		/// only be changed if the field doesn't exist, and the grid display option can
		/// always be changed.
		/// 
		/// This method can also be utilized to automate the creation of custom fields from
		/// an installation. It should be noted that the caller is responsible for correctly
		/// supplying the baseTable and suffix values. At some point, it might be nice to
		/// expand the validation of the arguments supplied, but at the moment the caller
		/// is responsible.
		/// </remarks>
		public static DataDictionary CreateCustomField(string baseTable, string suffix, string label, int length, bool bEnforceSecurity, bool bShowInGrid, string category,
			string srcTable, short? dataType)
		{
			// Looks up an existing definition by base table and the column name "UDF" + suffix;
			// suffix "7" looks for "UDF7". When none exists, a new object is created, and only
			// that new object receives the identity, length and source settings below.
			DataDictionary fld = DataDictionary.GetFirst("BaseTable={0} AND ColumnName={1}", string.Empty, baseTable, "UDF" + suffix);
			if (null == fld)
				fld = DataDictionary.Create();

			// BaseTable, ColumnName and FieldLength cannot change on a saved definition: the
			// AllowPropertyChangeOnlyIfNew and CannotChangeExistingFieldLength rules would break
			// the object. These assignments are therefore limited to new objects.
			if (fld.IsNew)
			{
				fld.BaseTable = baseTable;
				fld.ColumnSuffix = suffix;
				fld.FieldLength = length;
				fld.DataSrcTable = srcTable;
				fld.JoinedTable = srcTable;
				fld.ColumnDataType = dataType;
			}
			// These settings apply to new and existing fields alike. DisplayOption is stored as 1
			// to show the field in the grid and 0 to hide it.
			fld.ColumnLabel = label;
			fld.FieldSecEnforced = bEnforceSecurity;
			fld.DisplayOption = (byte)(bShowInGrid ? 1 : 0);
			fld.Category = category;
			// Save runs the validation rules and the OnSave schema work. Callers must use the
			// returned object, because a CSLA save returns the updated instance.
			return fld.Save();
		}

		/// <summary>
		/// Same upsert as the overload above, but a new field gets no source or validation table.
		/// Its ColumnDataType stays null, which DataType reads as Text.
		/// </summary>
		public static DataDictionary CreateCustomField(string baseTable, string suffix, string label, int length, bool bEnforceSecurity, bool bShowInGrid, string category)
		{
			DataDictionary fld = DataDictionary.GetFirst("BaseTable={0} AND ColumnName={1}", string.Empty, baseTable, "UDF" + suffix);
			if (null == fld)
				fld = DataDictionary.Create();

			if (fld.IsNew)
			{
				fld.BaseTable = baseTable;
				fld.ColumnSuffix = suffix;
				fld.FieldLength = length;
			}
			fld.ColumnLabel = label;
			fld.FieldSecEnforced = bEnforceSecurity;
			fld.DisplayOption = (byte)(bShowInGrid ? 1 : 0);
			fld.Category = category;
			return fld.Save();
		}

		/// <summary>
		/// A null ColumnDataType reads as Text. The setter writes only when the effective value
		/// differs, so assigning Text to a null column type leaves it null and does not dirty the
		/// object.
		/// </summary>
		[DisplayColumn("Editor Type", 12)]
		public CustomFieldDataType DataType
		{
			get
			{
				return (CustomFieldDataType)ColumnDataType.GetValueOrDefault((short)CustomFieldDataType.Text);
			}
			set
			{
				if (ColumnDataType.GetValueOrDefault((short)CustomFieldDataType.Text) != (short)value)
					ColumnDataType = (short)value;
			}
		}

		[DisplayColumn("Length", 5)]
		public int FieldLength
		{
			get
			{
				// The lazy load runs only for saved objects whose length was never set. It maps
				// BaseTable to an entity type and reads that column's size. When the type or the
				// column info is missing, the registered default of 20 is returned instead.
				if (!IsNew && !FieldManager.FieldExists(FieldLengthProperty))
				{
					Type entityType = Csla.WORMapper.DataHelper.Global.GetEntityType(BaseTable);
					if (entityType != null)
					{
						DataColumnInfo dci = DatabaseHelper.GetColumnInfo(entityType, ColumnName);
						if (dci != null)
							LoadProperty<int>(FieldLengthProperty, dci.ColumnSize);
					}
				}
				return GetProperty<int>(FieldLengthProperty);
			}
			set
			{
				SetProperty<int>(FieldLengthProperty, value);
			}
		}

		[DisplayColumn("Field Suffix", 1)]
		public string ColumnSuffix
		{
			get
			{
				// Example: ColumnName "UDF12" loads suffix "12". When ColumnName is empty or lacks
				// the prefix, nothing is loaded and the property's default is returned.
				if (!FieldManager.FieldExists(ColumnSuffixProperty))
				{
					if (!string.IsNullOrEmpty(ColumnName) && ColumnName.StartsWith("UDF"))
					{
						LoadProperty<string>(ColumnSuffixProperty, ColumnName.Substring(3));
					}
				}
				return GetProperty<string>(ColumnSuffixProperty);
			}
			set
			{
				SetProperty<string>(ColumnSuffixProperty, value);
			}
		}

		/// <summary>
		/// A "UDT" validation table keys on "UDF" plus the same tail, so "UDT12" gives "UDF12". Any
		/// other joined table keys on this field's own ColumnName.
		/// </summary>
		public string GetJoinedTableKeyColumn()
		{
			string column = GetUDTTableKeyColumn(JoinedTable);
			if (string.IsNullOrEmpty(column))
				column = ColumnName;

			return column;
		}

		/// <summary>
		/// The caller must pass a non-null name, since StartsWith is called on it directly. Names
		/// without the "UDT" prefix return an empty string.
		/// </summary>
		public static string GetUDTTableKeyColumn(string tableName)
		{
			string column = string.Empty;

			if (tableName.StartsWith("UDT"))
			{
				string suffix = tableName.Substring(3);
				column = "UDF" + suffix;
			}

			return column;
		}

		/// <summary>
		/// "UDT12" gives "UDF12Description"; any other table gives ColumnName + "Description". That
		/// is the description column CreateValidationTable creates next to the key.
		/// </summary>
		public string GetJoinedTableDescriptionColumn()
		{
			string column = GetUDTTableDescriptionColumn(JoinedTable);
			if (string.IsNullOrEmpty(column))
				column = ColumnName + "Description";

			return column;
		}

		public static string GetUDTTableDescriptionColumn(string tableName)
		{
			string column = string.Empty;

			if (tableName.StartsWith("UDT"))
			{
				string suffix = tableName.Substring(3);
				column = "UDF" + suffix + "Description";
			}

			return column;
		}

		/// <summary>
		/// These three resolvers share one precedence. A non-empty JoinedTable always wins; a
		/// DataSrcTable counts only when it starts with "UDT"; otherwise the result is an empty
		/// string.
		/// </summary>
		public string GetUDTTableKeyColumn()
		{
			if (!string.IsNullOrEmpty(JoinedTable))
				return GetJoinedTableKeyColumn();
			else if (!string.IsNullOrEmpty(DataSrcTable) && DataSrcTable.StartsWith("UDT"))
				return GetUDTTableKeyColumn(DataSrcTable);
			else
				return string.Empty;
		}

		public string GetUDTTableName()
		{
			if (!string.IsNullOrEmpty(JoinedTable))
				return JoinedTable;
			else if (!string.IsNullOrEmpty(DataSrcTable) && DataSrcTable.StartsWith("UDT"))
				return DataSrcTable;
			else
				return string.Empty;
		}

		public string GetUDTTableDescriptionColumn()
		{
			if (!string.IsNullOrEmpty(JoinedTable))
				return GetJoinedTableDescriptionColumn();
			else if (!string.IsNullOrEmpty(DataSrcTable) && DataSrcTable.StartsWith("UDT"))
				return GetUDTTableDescriptionColumn(DataSrcTable);
			else
				return string.Empty;
		}

		/// <summary>
		/// The list is served from CustomTableDataCache, keyed by the criteria below. It throws
		/// when the field has no user validation table.
		/// </summary>
		public object GetValidationListDataSource()
		{
			return CustomTableDataCache.GetCachedList(GetValidationListCriteria());
		}

		/// <summary>
		/// The criteria name the validation table, its key column and its description column, using
		/// the same precedence as the UDT resolvers. A built-in DataSrcTable without the "UDT"
		/// prefix is rejected with InvalidOperationException.
		/// </summary>
		public CustomTableEditableRootList.Criteria GetValidationListCriteria()
		{
			if (!string.IsNullOrEmpty(JoinedTable))
			{
				return new CustomTableEditableRootList.Criteria(JoinedTable, GetJoinedTableKeyColumn(), GetJoinedTableDescriptionColumn());
			}
			else if (!string.IsNullOrEmpty(DataSrcTable) && DataSrcTable.StartsWith("UDT"))
			{
				return new CustomTableEditableRootList.Criteria(DataSrcTable, GetUDTTableKeyColumn(DataSrcTable), GetUDTTableDescriptionColumn(DataSrcTable));
			}
			else
				throw new InvalidOperationException(string.Format("Validation table for column '{0}' not allowed for this type of editor", this.ColumnName));
		}

		[DisplayColumn("Validation Type", 1)]
		public int ValidationTableType
		{
			get
			{
				// The inference runs only once; after loading, later changes to JoinedTable or
				// DataSrcTable do not recompute it. Order matters: a JoinedTable means a user
				// table even when DataSrcTable is also set.
				if (!FieldManager.FieldExists(ValidationTableTypeProperty))
				{
					int valType;
					if (!string.IsNullOrEmpty(JoinedTable))
						valType = (int)ValidationTableTypes.UserTable;
					else if (!string.IsNullOrEmpty(DataSrcTable))
						valType = (int)ValidationTableTypes.CribMasterTable;
					else
						valType = (int)ValidationTableTypes.None;
					LoadProperty<int>(ValidationTableTypeProperty, valType);
				}
				return GetProperty<int>(ValidationTableTypeProperty);
			}
			set
			{
				SetProperty<int>(ValidationTableTypeProperty, value);
			}
		}

		/// <summary>
		/// The schema status of this custom field as compared to its BaseTable.
		/// </summary>
		[Browsable(false)]
		public SchemaStatusType SchemaStatus
		{
			// The setter is protected, so only this class and its nested SchemaStatusComputer
			// assign the status.
			get
			{
				return GetProperty<SchemaStatusType>(SchemaStatusProperty);
			}
			protected set
			{
				SetProperty<SchemaStatusType>(SchemaStatusProperty, value);
			}
		}

		/// <summary>
		/// Verification that the table and column named in this DataDictionary item exists in the database
		/// and sets the SchemaStatus property accordingly.
		/// </summary>
		/// <param name="context">
		/// The transaction context that the verification shall be performed against.
		/// </param>
		protected void CheckSchemaStatus(TransactionContext context)
		{
			// A status already resolved to Valid or Invalid is kept, so repeated calls cost no
			// further queries.
			if (SchemaStatus == SchemaStatusType.Unknown)
			{
				if (Csla.WORMapper.DataHelper.IsExistentField(context, BaseTable, ColumnName))
					SchemaStatus = SchemaStatusType.Valid;
				else
					SchemaStatus = SchemaStatusType.Invalid;
			}
		}

		/// <summary>
		/// For each item in the list, check the schema status.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="list"></param>
		public static void CheckSchemaStatus(TransactionContext context, IList<DataDictionary> list)
		{
			// SQL Server and Oracle resolve the whole list with one catalog query and a sorted
			// merge. Any other provider runs one existence query per item. Either way, every item
			// not Valid afterwards is written to debug output.
			Provider provider = context.Provider;
			if (provider == Provider.MSSqlServer || provider == Provider.MSSqlServerCE)
			{
				CheckMSSQLSchemaStatus(context, list);
			}
			else if (provider == Provider.OracleDirect || provider == Provider.OracleClient)
			{
				CheckOraclechemaStatus(context, list);
			}
			else
			{
				foreach (DataDictionary dditem in list)
				{
					dditem.CheckSchemaStatus(context);
				}
			}
			foreach (DataDictionary dditem in list)
			{
				if (dditem.SchemaStatus != SchemaStatusType.Valid)
				{
					System.Diagnostics.Debug.WriteLine(string.Format("CUSTOM FIELD {0}.{1} has schema status of {2}", dditem.BaseTable, dditem.ColumnName, dditem.SchemaStatus));
				}
			}
		}

		public static void CheckMSSQLSchemaStatus(TransactionContext context, IList<DataDictionary> list)
		{
			// The inner join returns only definitions whose column exists. Rows are ordered by
			// base table and column name so that SchemaStatusComputer can merge them against its
			// list sorted the same way.
			const string CheckSqlServerSql =
			@"SELECT DICTIONARYID, BASETABLE, COLUMNNAME, TABLE_NAME AS SCHEMATABLE, COLUMN_NAME AS SCHEMACOLUMN "
		  + @"FROM DATADICTIONARY DD INNER JOIN INFORMATION_SCHEMA.COLUMNS UC ON BASETABLE=TABLE_NAME AND COLUMNNAME = COLUMN_NAME "
		  + @"ORDER BY BASETABLE, COLUMNNAME";

			DataSet dataSet = context.GetDataSet(CheckSqlServerSql);
			SchemaStatusComputer.Check(list, dataSet);
		}

		public static void CheckOraclechemaStatus(TransactionContext context, IList<DataDictionary> list)
		{
			// Column names are compared with UPPER because Oracle stores unquoted identifiers in
			// upper case. The owner filter keeps other schemas' tables of the same name from being
			// matched; {0} receives the owner found by GetOracleDefaultTableOwner.
			const string CheckOracleSql =
			@"SELECT DICTIONARYID, BASETABLE, COLUMNNAME, TABLE_NAME AS SCHEMATABLE, COLUMN_NAME AS SCHEMACOLUMN "
		  + @"FROM DATADICTIONARY, ALL_TAB_COLUMNS WHERE BASETABLE=TABLE_NAME AND UPPER(COLUMNNAME) = COLUMN_NAME AND owner = {0} "
		  + @"ORDER BY SCHEMATABLE, SCHEMACOLUMN";

			string tableOwner = GetOracleDefaultTableOwner(context);

			DataSet dataSet = context.GetDataSet(CheckOracleSql, tableOwner);
			SchemaStatusComputer.Check(list, dataSet);
		}

		/// <summary>
		///  Determine for Oracle provider what table owner should be considered the
		///  default if a table owner is not explicitly specified in a query.
		/// </summary>
		internal static string GetOracleDefaultTableOwner(TransactionContext context)
		{
			string dflTableOwner = string.Empty;
			string currentUser = string.Empty;

			// First choice: when the session's current schema differs from the current user, the
			// schema is the owner. Example: user APPUSER with current schema OWNER gives "OWNER".
			DataSet detailSet = context.GetDataSet("select SYS_CONTEXT('USERENV','CURRENT_SCHEMA'), SYS_CONTEXT('USERENV','CURRENT_USER') FROM DUAL");
			if (detailSet.Tables.Count > 0
				&& detailSet.Tables[0].Rows.Count == 1)
			{
				string cs = detailSet.Tables[0].Rows[0][0] as string;
				currentUser = detailSet.Tables[0].Rows[0][1] as string;
				if (!string.Equals(cs, currentUser))
					dflTableOwner = cs;
			}
			if (string.IsNullOrEmpty(dflTableOwner))
			{
				// Second choice: the owner of a DATADICTIONARY synonym. NVL over MAX always yields
				// one value, and with no synonym that value is USER.
				dflTableOwner = (context.ExecuteScalar("SELECT /*+ RULE */ NVL(MAX(TABLE_OWNER),USER) FROM USER_SYNONYMS WHERE TABLE_NAME = 'DATADICTIONARY'")).ToString();
			}
			if (string.IsNullOrEmpty(dflTableOwner))
			{
				// Last resort: the current user read in the first query, which is empty when that
				// query did not return exactly one row.
				dflTableOwner = currentUser;
			}

			return dflTableOwner;
		}

		/// <summary>
		/// Compare two CustomFiled objects by table and column name
		/// </summary>
		private static int CompareByTableAndColumn(DataDictionary x, DataDictionary y)
		{
			// Ordinal, case-insensitive comparison of table and then column. SchemaStatusComputer
			// sorts its list with this, and the merge requires it to agree with
			// SchemaStatusComputer.Compare.
			int cmp = string.Compare(x.BaseTable, y.BaseTable, StringComparison.OrdinalIgnoreCase);
			if (cmp == 0)
				cmp = string.Compare(x.ColumnName, y.ColumnName, StringComparison.OrdinalIgnoreCase);

			return cmp;
		}

		/// <summary>
		/// Produce the label for the new security entry
		/// </summary>
		public string GetCFSecEntryLabelDV()
		{
			// Example: BaseTable "PARTS" and ColumnName "UDF1" give "PARTS/UDF1 - Define Values".
			// This text is also the FunctionName used to find the security entry.
			string label = this.BaseTable + "/" + this.ColumnName + " - " + DataDictionary.DEFINEVALUES;
			return label;
		}

		/// <summary>
		/// Produce the label for the new security entry
		/// </summary>
		public string GetCFSecEntryLabelEV()
		{
			// Produces the edit-values counterpart, for example "PARTS/UDF1 - Edit Values". It is
			// matched by FunctionName the same way.
			string label = this.BaseTable + "/" + this.ColumnName + " - " + DataDictionary.EDITVALUES;
			return label;
		}

		/// <summary>
		/// Prefixes the label with the group and a colon to form the key passed to
		/// SecurityMgr.CurrentUserHasAccessTo.
		/// </summary>
		public string GetEditValueSecString()
		{
			string secEntryLabel = CFLABEL + ":" + GetCFSecEntryLabelEV();
			return secEntryLabel;
		}

		public string GetDefineValueSecString()
		{
			string secEntryLabel = CFLABEL + ":" + GetCFSecEntryLabelDV();
			return secEntryLabel;
		}

		/// <summary>
		/// A null or false FieldSecEnforced allows everyone. Only when security is enforced does
		/// the current user need the define-values entry.
		/// </summary>
		public bool CanDefineValues()
		{
			return !FieldSecEnforced.GetValueOrDefault(false)
					|| SecurityMgr.CurrentUserHasAccessTo(GetDefineValueSecString());
		}

		/// <summary>
		/// A field with a LookupTable can never have its values edited, whatever the security
		/// settings. Otherwise the same enforcement check applies, using the edit-values entry.
		/// </summary>
		public bool CanEditValues()
		{
			return string.IsNullOrEmpty(this.LookupTable)
					&& (!FieldSecEnforced.GetValueOrDefault(false)
						|| SecurityMgr.CurrentUserHasAccessTo(GetEditValueSecString()));
		}

		/// <summary>
		/// The first call runs the command through the data portal. Later calls return the cached,
		/// sorted, upper-cased list.
		/// </summary>
		public static List<string> GetValidationTables()
		{
			if (_builtinValidationTables == null)
				LoadValidationTables();

			return _builtinValidationTables;
		}

		private static void LoadValidationTables()
		{
			_builtinValidationTables = GetValidationTablesCommand.Execute(string.Empty);
		}

		[Serializable]
		private class GetValidationTablesCommand : CommandWithArg<List<string>, GetValidationTablesCommand, string>
		{
			#region Method Containers

			/// <summary>
			/// A table qualifies when its ORM key is user-assigned, or composite for the STATION
			/// table only, and its first key field is a string. Types whose names contain
			/// SESSIONDATA are skipped. An exception from any single mapping is swallowed, so that
			/// type is omitted and the scan continues.
			/// </summary>
			protected override void DataPortal_Execute()
			{
				List<string> tableList = new List<string>();
				ObjectSpace ctx = WORMapperBusinessBase<DataDictionary>.DefaultObjectSpace;

				// Enumerate through types known by mappings looking for
				// single column keys that are string data type.
				foreach (object nameTypeObj in ctx.Context.Mappings.Types)
				{
					string nameType = nameTypeObj.ToString();
					if (nameType.ToUpperInvariant().Contains("SESSIONDATA"))
						continue;

					try
					{
						EntityMap em = ctx.Context.Mappings[nameType];
						if (em.KeyType == KeyType.User || (em.KeyType == KeyType.Composite  && em.Table.Equals("STATION", StringComparison.OrdinalIgnoreCase)))
						{
							if (em.KeyFields[0].MemberType == typeof(string))
							{
								tableList.Add(em.Table.ToUpperInvariant());
							}
						}
					}
					catch{}
				}
				tableList.Sort();
				_result = tableList;
			}
			#endregion

		}

		/// <summary>
		/// Case-insensitive membership test; a null name matches nothing and returns false.
		/// </summary>
		public static bool AllowedValidationTable(string p)
		{
			return null != GetValidationTables().FirstOrDefault(x => x.Equals(p, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Returns a fragment meant to be appended to an existing SELECT list, covering only fields
		/// whose schema status is Valid. Two valid fields on PARTS give ", PARTS.UDF1, PARTS.UDF2".
		/// No fields, or no valid ones, give an empty string.
		/// </summary>
		public static string GetCustomFieldSelectList(string tableName)
		{
			List<DataDictionary> list = CustomTableData.CustomFieldManager.GetFieldList(tableName);
			if (list != null && list.Count > 0)
			{
				StringBuilder select = new StringBuilder();
				foreach (DataDictionary fld in list)
				{
					if (fld.SchemaStatus == SchemaStatusType.Valid)
						select.AppendFormat(", {0}.{1}", fld.BaseTable, fld.ColumnName);
				}
				return select.ToString();
			}
			else
				return string.Empty;
		}

		public static List<string> GetCustomFieldTables()
		{
			if (_customFieldTables == null)
				LoadCustomFieldTables();

			return _customFieldTables;
		}

		/// <summary>
		/// Every non-generic, non-interface type in this assembly that implements
		/// ISupportCustomFields contributes its upper-cased type name as a table name. Distinct
		/// JoinedTable values from the database are added as stored, and the combined list is
		/// sorted.
		/// </summary>
		private static void LoadCustomFieldTables()
		{
			_customFieldTables = new List<string>();

			Type[] types = null;
			types = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
			foreach (Type type in types)
			{
				if (typeof(ISupportCustomFields).IsAssignableFrom(type) &&
					!type.IsGenericType && !type.IsInterface)
					_customFieldTables.Add(type.Name.ToUpperInvariant());
			}

			DataTable dt = SQLCommandDataTable.Execute("SELECT DISTINCT(JOINEDTABLE) FROM DATADICTIONARY WHERE JOINEDTABLE IS NOT NULL");
			foreach (DataRow dr in dt.Rows)
			{
				_customFieldTables.Add(dr[0].ToString());
			}

			_customFieldTables.Sort();
		}

		/// <summary>
		/// Case-insensitive, so "parts" matches "PARTS" from the type scan.
		/// </summary>
		public static bool CustomFieldsSupportedForTable(string p)
		{
			return null != GetCustomFieldTables().FirstOrDefault(x => x.Equals(p, StringComparison.OrdinalIgnoreCase));
		}
		#endregion

		#region Save Customization

		/// <summary>
		/// Stores the value's string form in the slot given by CustomFieldIndex. The value must not
		/// be null because ToString is called on it.
		/// </summary>
		internal void SetCustomFieldValue(object target, object value)
		{
			((IWxCustomFields)target).SetCustomField(CustomFieldIndex, value.ToString());
		}

		internal int CustomFieldIndex
		{
			get
			{
				return _customFieldIndex;
			}
			set
			{
				_customFieldIndex = value;
			}
		}
		/// <summary>
		/// Holds -1 until a caller assigns the slot this field uses on the target.
		/// </summary>
		private int _customFieldIndex = -1;

		#endregion // Save Customization

		/// <summary>
		/// Scans an existing data dictionary looking for fields marked as LUTs and manages their
		/// referential integrity rules.
		/// </summary>
		/// <param name="list"></param>
		public static void AddCustomReferentialIntegrityRules(IList<DataDictionary> list)
		{
			// Each definition registers at most one rule. User validation tables register a
			// CustomReferentialIntegrityRule, and built-in source tables register a
			// CustomToBuiltInTableReferentialIntegrityRule. Definitions with neither table
			// register nothing.
			foreach(DataDictionary item in list)
			{
				if (!string.IsNullOrEmpty(item.JoinedTable) || (!string.IsNullOrEmpty(item.DataSrcTable) && item.DataSrcTable.StartsWith("UDT")))
				{
					CustomReferentialIntegrityRule rule = new CustomReferentialIntegrityRule(item);
					
					// An unresolved base table fails a debug assertion and is skipped, so no rule
					// is added for it.
					if (rule.ForeignType == null)
					{
						System.Diagnostics.Debug.Assert(false, string.Format("Unknown table '{0}' for custom field '{1}", item.BaseTable, item.ColumnName));
					}
					else
					{
						// JoinedTable takes precedence over DataSrcTable. For "UDT5" the primary
						// column is "UDF5", and the rule is registered with that table's manager,
						// which is created on demand.
						string tableName = !string.IsNullOrEmpty(item.JoinedTable) ? item.JoinedTable : item.DataSrcTable;
						rule.SetPrimaryColumnName(DataDictionary.GetUDTTableKeyColumn(tableName));
						Csla.WORMapper.Util.ReferentialIntegrityRules.GetManager(tableName, true).AddRule(rule);
						// Column info is checked only for mapped entity types; CustomTableData
						// rows are excluded.
						if (rule.ForeignType != typeof(CustomTableData))
							DatabaseHelper.CheckColumnInfo(rule.ForeignType, rule.ForeignColumnName);
					}
				}
				else if (!string.IsNullOrEmpty(item.DataSrcTable))
				{
					// A built-in source table gets a rule that uses IntegrityRule.DRT_DELETEREF against
					// the base table's custom column. The rule is added only when both tables map
					// to entity types.
					Type primaryType = Csla.WORMapper.DataHelper.Global.GetEntityType(item.DataSrcTable);
					if (primaryType!=null)
					{
						Type foreignType = Csla.WORMapper.DataHelper.Global.GetEntityType(item.BaseTable);
						if (foreignType != null)
						{
							Csla.WORMapper.Util.ReferentialIntegrityRules.GetManager(item.DataSrcTable, true).AddRule(
								new CustomToBuiltInTableReferentialIntegrityRule(primaryType, foreignType, 
								item.ColumnName, IntegrityRule.DRT_DELETEREF));
						}
					}
				}
			}
		}
		#endregion

		#region Update override to consider category

		public override void Update(TransactionContext transaction)
		{
			object oldValue;
			// When the category's original value was the IDS_NONE placeholder from Init, the
			// cached original is reset to null before the base update runs.
			if (IsDirtyField("_category", out oldValue)
				&& ValviVik.CribMaster.Data.Properties.Resource.IDS_NONE.Equals(oldValue))
				ValueCache["_category"] = null; // this will be ignored

			base.Update(transaction);
		}

		protected override void OnSave(TransactionContext transaction)
		{
			// Schema changes run in the same transaction as the dictionary row. The new column
			// always uses the text type at FieldLength, whatever DataType says. Example: PARTS,
			// UDF3, length 20 gives "ALTER TABLE PARTS ADD UDF3 <text(20)> NULL".
			base.OnSave(transaction);

			if (!Csla.WORMapper.DataHelper.IsExistentField(transaction, BaseTable, ColumnName))
			{
				CheckIdentifier(BaseTable);
				CheckIdentifier(ColumnName);
				// use some default type
				string typeString = SchemaChange.GetTypeString(transaction.Provider, ValviVik.CribMaster.Data.Schema.DataTypeEnum.dbText, FieldLength);
				transaction.ExecuteCommand(string.Format("ALTER TABLE {0} ADD {1} {2} NULL", BaseTable, ColumnName, typeString));
			}

			// The validation table is created only for a new field or a changed JoinedTable, and
			// only if that table does not already exist. An existing table is reused unchanged.
			if ((IsNew || IsDirtyField("_joinedTable"))
				&& !string.IsNullOrEmpty(JoinedTable)
				&& !Csla.WORMapper.DataHelper.IsExistentTable(transaction, JoinedTable))
			{
				CreateValidationTable(transaction);
			}

			// A new field needs entries only when security is on. For an existing field, any
			// change to the flag lets UpdateSecurityEntry decide whether to add or remove the
			// entries.
			if ((IsNew && FieldSecEnforced.GetValueOrDefault(false))
				|| IsDirtyField("_fieldSecEnforced"))
				UpdateSecurityEntry(transaction);
		}

		protected void CreateValidationTable(TransactionContext transaction)
		{
			CheckIdentifier(JoinedTable);
			CheckIdentifier(ColumnName);
			string typeString = SchemaChange.GetTypeString(transaction.Provider, ValviVik.CribMaster.Data.Schema.DataTypeEnum.dbText, FieldLength);
			// Example: UDT3 with UDF3 gives "CREATE TABLE UDT3 (UDF3 <text> CONSTRAINT UDT3_PK
			// PRIMARY KEY, UDF3Description VARCHAR(50) NULL)". These are the key and description
			// columns the UDT resolvers expect.
			string createTableCmd = string.Format("CREATE TABLE {0} ({1} {2} CONSTRAINT {0}_PK PRIMARY KEY, {1}Description VARCHAR(50) NULL)",
				JoinedTable, ColumnName, typeString);
			transaction.ExecuteCommand(createTableCmd);
		}

		/// <summary>
		/// Ensures a table or column name can be placed into a schema command as is.
		/// </summary>
		private static void CheckIdentifier(string name)
		{
			// Empty or null names pass. Otherwise the name must start with a letter or underscore
			// followed only by letters, digits, _, $ or #: "UDF_1" passes, "UDF 1" throws.
			if (!string.IsNullOrEmpty(name)
				&& !System.Text.RegularExpressions.Regex.IsMatch(name, @"^[A-Za-z_][A-Za-z0-9_$#]*$"))
				throw new InvalidOperationException(string.Format("'{0}' is not a valid table or column name", name));
		}

		protected override void OnDeleted(TransactionContext transaction)
		{
			base.OnDeleted(transaction);

			// Definitions with a LookupTable are left alone: no column is dropped and no security
			// entries are removed.
			if (string.IsNullOrEmpty(LookupTable))
			{
				// It isn't clear if the dictionary is also being updated in this transaction, so
				// check to see if we should delete the actual column.
				int count = DataDictionary.Count("BASETABLE={0} AND COLUMNNAME={1}", BaseTable, ColumnName);
				// The column is dropped only when no definition row still names this table and
				// column. The security entries are removed either way.
				if (count == 0)
				{
					if (Csla.WORMapper.DataHelper.IsExistentField(transaction, BaseTable, ColumnName))
					{
						CheckIdentifier(BaseTable);
						CheckIdentifier(ColumnName);
						transaction.ExecuteCommand(string.Format("ALTER TABLE {0} DROP COLUMN {1}", BaseTable, ColumnName));
					}
				}

				RemoveSecurityEntry(transaction);
			}
		}

		/// <summary>
		/// Update the security settings for this dictionary object prior to update or insert.
		/// </summary>
		/// <param name="transaction"></param>
		private void UpdateSecurityEntry(TransactionContext transaction)
		{
			// A deleted object, or one with security off or null, has its entries removed; all
			// others have both entries created or refreshed.
			if (this.IsDeleted || !FieldSecEnforced.GetValueOrDefault(false))
			{
				RemoveSecurityEntry(transaction);
			}
			else
			{
				MakeSecurityEntry(transaction);
			}
		}

		private void MakeSecurityEntry(TransactionContext transaction)
		{
			// Each entry is looked up by its label and reused when present, so repeated saves
			// update one row per label instead of adding duplicates. Both are written through the
			// supplied transaction.
			FunctionNames fnames = FunctionNames.GetFirst("FunctionName={0}", string.Empty, GetCFSecEntryLabelDV());
			if (null == fnames)
				fnames = FunctionNames.Create();

			fnames.FunctionGrpName = CFLABEL;
			fnames.FunctionType = 0;
			fnames.FunctionName = GetCFSecEntryLabelDV();
			fnames.Update(transaction);

			fnames = FunctionNames.GetFirst("FunctionName={0}", string.Empty, GetCFSecEntryLabelEV());
			if (null == fnames)
				fnames = FunctionNames.Create();

			fnames.FunctionGrpName = CFLABEL;
			fnames.FunctionType = 0;
			fnames.FunctionName = GetCFSecEntryLabelEV();
			fnames.Update(transaction);
		}

		private void RemoveSecurityEntry(TransactionContext transaction)
		{
			// Derive the label for this dictionary object.
			// Delete the label from the entities used to store entry permissions

			SQLFilterBuilder criteria = new SQLFilterBuilder();
			// The IDs are captured before the function rows are deleted, so the OR filter can
			// still remove the matching employee and group access rows. When neither entry exists,
			// the filter stays empty and nothing is deleted.
			FunctionNames fnames = FunctionNames.GetFirst("FunctionName={0}", string.Empty, GetCFSecEntryLabelDV());
			if (null != fnames)
				criteria.AppendFormat("FunctionId={0}", fnames.FunctionId);

			fnames = FunctionNames.GetFirst("FunctionName={0}", string.Empty, GetCFSecEntryLabelEV());
			if (null != fnames)
				criteria.AppendWhereSQL("OR", "FunctionId={0}", fnames.FunctionId);

			if (!criteria.IsEmpty)
			{
				FunctionNames.DeleteAllDirect("FunctionName={0}", GetCFSecEntryLabelDV());
				FunctionNames.DeleteAllDirect("FunctionName={0}", GetCFSecEntryLabelEV());
				EmployeeSecurityExt.DeleteAllDirect(criteria.GetFilterString(), (object[])criteria.Parameters);
				SecurityGrpAccess.DeleteAllDirect(criteria.GetFilterString(), (object[])criteria.Parameters);
			}
		}
		#endregion

		#region Business Rules

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			// Required strings: base table, suffix, derived column name and label. The category
			// has its own rule, which also rejects the IDS_NONE placeholder.
			ValidationRules.AddRule(CommonRules.StringRequired, "BaseTable");
			ValidationRules.AddRule(CommonRules.StringRequired, "ColumnSuffix");
			ValidationRules.AddRule(CommonRules.StringRequired, "ColumnName");
			ValidationRules.AddRule(CommonRules.StringRequired, "ColumnLabel");
			ValidationRules.AddRule<DataDictionary>(CategoryRequired, "Category");

			// Base table and column name are fixed once the definition is saved.
			ValidationRules.AddRule<DataDictionary>(CustomRules.AllowPropertyChangeOnlyIfNew<DataDictionary>, "BaseTable");
			ValidationRules.AddRule<DataDictionary>(CustomRules.AllowPropertyChangeOnlyIfNew<DataDictionary>, "ColumnName");

			// TableMustExist reads whichever property it is attached to, so one method covers both
			// BaseTable and DataSrcTable.
			ValidationRules.AddRule<DataDictionary>(TableMustExist, "BaseTable");
			ValidationRules.AddRule<DataDictionary>(TableMustExist, "DataSrcTable");
			ValidationRules.AddRule<DataDictionary>(TableMustSupportCustomFields, "BaseTable");
			// The priorities order the suffix rules. Priority 1 sets ColumnName, priority 2 then
			// checks the new name for uniqueness, and priority 3 issues the restart warning.
			// Changing BaseTable reruns all three.
			ValidationRules.AddRule<DataDictionary>(SyncColumnAndTableName, ColumnSuffixProperty, 1);
			ValidationRules.AddRule<DataDictionary>(UniqueFieldName, ColumnSuffixProperty, 2);
			ValidationRules.AddRule<DataDictionary>(WarnRestartRequired, ColumnSuffixProperty, 3);
			ValidationRules.AddDependentProperty("BaseTable", "ColumnSuffix");

			// Changing the validation type reruns the suffix rules, so JoinedTable is set or
			// cleared. It also reruns the DataSrcTable rules, so the source table is validated or
			// cleared.
			ValidationRules.AddRule<DataDictionary>(WarnValidationTableChangeRestartRequired, "JoinedTable");
			ValidationRules.AddDependentProperty(ValidationTableTypeProperty, ColumnSuffixProperty);

			ValidationRules.AddRule<DataDictionary>(SyncValidationTableKeyField, "DataSrcTable");
			ValidationRules.AddDependentProperty("ValidationTableType", "DataSrcTable");

			// Length must lie between 1 and 255 inclusive, and it cannot change once the field
			// exists.
			ValidationRules.AddRule(CommonRules.IntegerMinValue, new CommonRules.IntegerMinValueRuleArgs(FieldLengthProperty, 1));
			ValidationRules.AddRule(CommonRules.IntegerMaxValue, new CommonRules.IntegerMaxValueRuleArgs(FieldLengthProperty, 255));
			ValidationRules.AddRule<DataDictionary>(CannotChangeExistingFieldLength, FieldLengthProperty);
			// A null ColumnName fails its pattern check, while a null JoinedTable passes, since a
			// validation table is optional.
			ValidationRules.AddRule(CommonRules.RegExMatch, new CommonRules.RegExRuleArgs("ColumnName", "UDF.*", CommonRules.RegExRuleArgs.NullResultOptions.ReturnFalse));
			ValidationRules.AddRule(CommonRules.RegExMatch, new CommonRules.RegExRuleArgs("JoinedTable", "UDT.*", CommonRules.RegExRuleArgs.NullResultOptions.ReturnTrue));

			ValidationRules.AddRule<DataDictionary>(WarnPermissionChangeRestartRequired, "FieldSecEnforced");

			ValidationRules.AddRule<DataDictionary>(PreventCustomEditorsOnDerivedTable, "DataType");
		}

		/// <summary>
		/// If any change to the FieldSuffix property (which can only be used when adding a new
		/// custom data field), then display a message that the application must be restarted.
		/// </summary>
		protected static bool WarnRestartRequired(DataDictionary target, RuleArgs e)
		{
			bool valid = true;
			// We actually know that this is property ColumnSuffixProperty going in, but it
			// really doesn't matter.
			if (target.IsNew
				&& !string.IsNullOrEmpty(target.ColumnName)
				&& !string.IsNullOrEmpty(target.BaseTable)
				&& DataDictionary.CustomFieldsSupportedForTable(target.BaseTable))
			{
				// Warning severity reports the message without making the object invalid in CSLA.
				// The restart notice is therefore shown while save is still allowed.
				e.Severity = RuleSeverity.Warning;
				e.Description = string.Format("Custom field '{0}' in table '{1}' will not be available until the application is restarted", target.ColumnName, target.BaseTable);
				valid = false;
			}
			return valid;
		}

		protected static bool WarnValidationTableChangeRestartRequired(DataDictionary target, RuleArgs e)
		{
			bool valid = true;
			// && binds tighter than ||, so this reads as (new with a JoinedTable) or JoinedTable
			// changed. A new field without a validation table gets no warning.
			if (target.IsNew && !string.IsNullOrEmpty(target.JoinedTable) || target.IsDirtyField("_joinedTable"))
			{
				e.Severity = RuleSeverity.Warning;
				e.Description = string.Format("Validation table change for field '{0}' in table '{1}' will not take effect until the application is restarted.{2}",
								target.ColumnName, target.BaseTable, ApplicationRestartRequiredException.IsWebServiceRestartMessage);
				valid = false;
			}
			return valid;
		}

		protected static bool WarnPermissionChangeRestartRequired(DataDictionary target, RuleArgs e)
		{
			bool valid = true;
			object oldValue;
			// Example: an existing field going from null to false has a null old value and a false
			// new value, so no warning. Going from false to true, or from true to false, warns.
			if ((target.IsNew && target.FieldSecEnforced.GetValueOrDefault(false))
				|| (target.IsDirtyField("_fieldSecEnforced", out oldValue) && (oldValue!=null || target.FieldSecEnforced.GetValueOrDefault(false))))
			{
				e.Severity = RuleSeverity.Warning;
				e.Description = string.Format("Permission enforcement change for field '{0}' in table '{1}' will not take effect until the application is restarted.{2}",
								target.ColumnName, target.BaseTable, ApplicationRestartRequiredException.IsWebServiceRestartMessage);
				valid = false;
			}
			return valid;
		}

		protected static bool SyncColumnAndTableName(DataDictionary target, RuleArgs e)
		{
			bool valid = true;
			// Always valid; this rule exists for its side effects. Suffix "12" with a user-table
			// type sets ColumnName "UDF12" and JoinedTable "UDT12". Any other type clears
			// JoinedTable to null.
			target.ColumnName = "UDF" + target.ColumnSuffix;
			if (target.ValidationTableType == (int)ValidationTableTypes.UserTable)
			{
				target.JoinedTable = "UDT" + target.ColumnSuffix;
			}
			else
				target.JoinedTable = null;
			return valid;
		}

		protected static bool SyncValidationTableKeyField(DataDictionary target, RuleArgs e)
		{
			bool valid = true;
			// For a built-in table type, DataSrcTable must be non-empty and on the allowed list,
			// and DataSrcField becomes that table's primary key. Any other type clears both source
			// values to empty strings.
			if (target.ValidationTableType == (short)ValidationTableTypes.CribMasterTable)
			{
				if (!string.IsNullOrEmpty(target.DataSrcTable))
				{
					// We don't store all the valid tables in the database, so we have to
					// check indirectly for a valid table name.
					if (DataDictionary.AllowedValidationTable(target.DataSrcTable))
					{
						target.DataSrcField = Csla.WORMapper.DataHelper.Global.GetPrimaryKey(target.DataSrcTable);
					}
					else
					{
						e.Description = string.Format("Table '{0}' not allowed as validation table", target.DataSrcTable);
						valid = false;
					}
				}
				else
				{
					e.Description = "Validation type requires a value in this field";
					valid = false;
				}
			}
			else
			{
				target.DataSrcTable = string.Empty;
				target.DataSrcField = string.Empty;
			}
			return valid;
		}

		protected static bool TableMustExist(DataDictionary target, RuleArgs e)
		{
			bool valid = true;
			// Empty names pass; a required-field rule reports missing values separately.
			string tableName = target.GetPropertyValue(e.PropertyName) as string;
			if (!string.IsNullOrEmpty(tableName))
			{
				if (!Csla.WORMapper.DataHelper.Global.IsExistentTable(tableName))
				{
					e.Description = string.Format("Table '{0}' does not exist.", tableName);
					valid = false;
				}
			}
			return valid;
		}

		protected static bool TableMustSupportCustomFields(DataDictionary target, RuleArgs e)
		{
			bool valid = true;
			if (!string.IsNullOrEmpty(target.BaseTable))
			{
				if (!CustomFieldsSupportedForTable(target.BaseTable))
				{
					e.Description = string.Format("Custom fields are not supported for table '{0}'", target.BaseTable);
					valid = false;
				}
			}
			return valid;
		}

		protected static bool UniqueFieldName(DataDictionary target, RuleArgs e)
		{
			bool valid = true;
			// Checked only for new objects or a changed suffix, and it relies on ColumnName
			// already being set by the priority-1 rule. On Access a name used in any table
			// conflicts; on other providers only the same table counts. UDF3 on PARTS while TOOLS
			// has UDF3 fails only on Access.
			if (!string.IsNullOrEmpty(target.ColumnSuffix)
				&& (target.IsNew || target.IsDirtyProperty("ColumnSuffix")))
			{
				DataDictionary existingField;
				if (DatabaseHelper.GetProvider().Provider == Provider.Access)
				{
					// A name col can't have the same suffix as a key col. The key col is based on the table name.
					// Case variations for table names are not a problem.
					existingField = DataDictionary.GetFirst("COLUMNNAME={0}", "BASETABLE", target.ColumnName);
				}
				else
				{
					// If not unique then one column is referencing data from a different table which
					// is not what we want.
					existingField = DataDictionary.GetFirst("COLUMNNAME={0} AND BASETABLE={1}", string.Empty, target.ColumnName, target.BaseTable);
				}
				if (existingField != null)
				{
					e.Description = string.Format("Column name {0} is already being used in table {1}", existingField.ColumnName, existingField.BaseTable);
					valid = false;
				}
			}
			return valid;
		}

		protected static bool CannotChangeExistingFieldLength(DataDictionary target, RuleArgs e)
		{
			bool valid = true;

			// Prevent user from changing the length of an existing field name
		
			if (!target.IsNew && target.IsDirtyProperty(FieldLengthProperty.Name))
			{
				// This means user is trying to change the field length of an existing field
				e.Description = string.Format("Cannot change field length for existing field '{0}' in table '{1}'", target.ColumnName, target.BaseTable);
				valid = false;
			}

			return valid;
		}

		protected static bool PreventCustomEditorsOnDerivedTable(DataDictionary target, RuleArgs e)
		{
			bool valid = true;

			// Fields with either kind of validation table must keep ColumnDataType null or 0
			// (Text); Date (1) and Number (2) are rejected.
			if ((!string.IsNullOrEmpty(target.JoinedTable)  || !string.IsNullOrEmpty(target.DataSrcTable))
				&& (target.ColumnDataType.GetValueOrDefault(0) != 0))
			{
				e.Severity = RuleSeverity.Error;
				e.Description = "Date or Number editors cannot be used when values are stored in another table.";
				valid = false;
			}

			return valid;
		}

		protected static bool CategoryRequired(DataDictionary target, RuleArgs e)
		{
			bool valid = true;

			// The message is formatted with the current category, which may be the placeholder
			// itself.
			if (string.IsNullOrEmpty(target.Category)
				|| target.Category.Equals(ValviVik.CribMaster.Data.Properties.Resource.IDS_NONE))
			{
				e.Severity = RuleSeverity.Error;
				e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_STRINGREQUIRED, target.Category);
				valid = false;
			}

			return valid;
		}
		#endregion

		#region Data Properties

		/// <summary>
		/// Plain fields read and written by the ORM through the IObjectHelper indexer. Setters pass
		/// the old value and the field name to OnPropertyChanging, which is the name IsDirtyField
		/// checks later, for example "_joinedTable".
		/// </summary>
		private int _dictionaryID;
		private string _baseTable;
		private string _joinedTable;
		private string _columnName;
		private short? _columnDataType;
		private string _columnLabel;
		private short? _columnSequence;
		private string _dataSrcTable;
		private string _dataSrcField;
		private bool? _fieldSecEnforced;
		private byte? _displayOption;
		private string _category;
		private string _lookupField;
		private string _lookupTable;
		private string _lookupKey;

		/// <summary>
		/// The key column, marked as the data object's primary key and identity. Its setter is
		/// internal and it is shown read-only.
		/// </summary>
		[DataObjectField(true, true)]
		[DisplayColumn("ID", 11)]
		[ReadOnly(true)]
		public int DictionaryID
		{
			get { return _dictionaryID; }
			internal set
			{
				if (_dictionaryID != value)
				{
					OnPropertyChanging("DictionaryID", _dictionaryID, "_dictionaryID");
					_dictionaryID = value;
					OnPropertyChanged("DictionaryID");
				}
			}
		}

		[DisplayColumn("Table Name", 0)]
		public string BaseTable
		{
			get { return _baseTable; }
			set
			{
				if (_baseTable != value)
				{
					OnPropertyChanging("BaseTable", _baseTable, "_baseTable");
					_baseTable = value;
					OnPropertyChanged("BaseTable");
				}
			}
		}

		/// <summary>
		/// Set by SyncColumnAndTableName from the suffix, or directly by CreateCustomField; it is
		/// read-only to outside callers.
		/// </summary>
		[DisplayColumn("User Validation Table", 6)]
		[ReadOnly(true)]
		public string JoinedTable
		{
			get { return _joinedTable; }
			internal set
			{
				if (_joinedTable != value)
				{
					OnPropertyChanging("JoinedTable", _joinedTable, "_joinedTable");
					_joinedTable = value;
					OnPropertyChanged("JoinedTable");
				}
			}
		}

		/// <summary>
		/// Derived as "UDF" + ColumnSuffix by SyncColumnAndTableName; the setter is internal.
		/// </summary>
		[DisplayColumn("Field Name", 4)]
		[ReadOnly(true)]
		public string ColumnName
		{
			get { return _columnName; }
			internal set
			{
				if (_columnName != value)
				{
					OnPropertyChanging("ColumnName", _columnName, "_columnName");
					_columnName = value;
					OnPropertyChanged("ColumnName");
				}
			}
		}

		/// <summary>
		/// Null or 0 means Text, 1 Date and 2 Number, following CustomFieldDataType; DataType is
		/// the typed view.
		/// </summary>
		public short? ColumnDataType
		{
			get { return _columnDataType; }
			set
			{
				if (_columnDataType != value)
				{
					OnPropertyChanging("ColumnDataType", _columnDataType, "_columnDataType");
					_columnDataType = value;
					OnPropertyChanged("ColumnDataType");
				}
			}
		}

		[DisplayColumn("Label", 3)]
		public string ColumnLabel
		{
			get { return _columnLabel; }
			set
			{
				if (_columnLabel != value)
				{
					OnPropertyChanging("ColumnLabel", _columnLabel, "_columnLabel");
					_columnLabel = value;
					OnPropertyChanged("ColumnLabel");
				}
			}
		}

		public short? ColumnSequence
		{
			get { return _columnSequence; }
			set
			{
				if (_columnSequence != value)
				{
					OnPropertyChanging("ColumnSequence", _columnSequence, "_columnSequence");
					_columnSequence = value;
					OnPropertyChanged("ColumnSequence");
				}
			}
		}

		[DisplayColumn("CribMaster Table", 7)]
		public string DataSrcTable
		{
			get { return _dataSrcTable; }
			set
			{
				if (_dataSrcTable != value)
				{
					OnPropertyChanging("DataSrcTable", _dataSrcTable, "_dataSrcTable");
					_dataSrcTable = value;
					OnPropertyChanged("DataSrcTable");
				}
			}
		}

		/// <summary>
		/// Filled with the source table's primary key by SyncValidationTableKeyField, or cleared by
		/// it.
		/// </summary>
		[DisplayColumn("CribMaster Field", 8)]
		[ReadOnly(true)]
		public string DataSrcField
		{
			get { return _dataSrcField; }
			internal set
			{
				if (_dataSrcField != value)
				{
					OnPropertyChanging("DataSrcField", _dataSrcField, "_dataSrcField");
					_dataSrcField = value;
					OnPropertyChanged("DataSrcField");
				}
			}
		}

		[DisplayColumn("Enable Field Security", 10)]
		public bool? FieldSecEnforced
		{
			get { return _fieldSecEnforced; }
			set
			{
				if (_fieldSecEnforced != value)
				{
					OnPropertyChanging("FieldSecEnforced", _fieldSecEnforced, "_fieldSecEnforced");
					_fieldSecEnforced = value;
					OnPropertyChanged("FieldSecEnforced");
				}
			}
		}

		[DisplayColumn("Grid Display", 9)]
		public byte? DisplayOption
		{
			get { return _displayOption; }
			set
			{
				if (_displayOption != value)
				{
					OnPropertyChanging("DisplayOption", _displayOption, "_displayOption");
					_displayOption = value;
					OnPropertyChanged("DisplayOption");
				}
			}
		}

		[DisplayColumn("Category", 2)]
		public string Category
		{
			get { return _category; }
			set
			{
				if (_category != value)
				{
					OnPropertyChanging("Category", _category, "_category");
					_category = value;
					OnPropertyChanged("Category");
				}
			}
		}

		[DisplayColumn("Lookup Field", -1)]
		public string LookupField
		{
			get { return _lookupField; }
			set
			{
				if (_lookupField != value)
				{
					OnPropertyChanging("LookupField", _lookupField, "_lookupField");
					_lookupField = value;
					OnPropertyChanged("LookupField");
				}
			}
		}

		/// <summary>
		/// A non-empty lookup table blocks value editing. It skips the column drop and security
		/// cleanup on delete, and it makes a field without a schema column count as Valid.
		/// </summary>
		[DisplayColumn("Lookup Table/View", -1)]
		public string LookupTable
		{
			get { return _lookupTable; }
			set
			{
				if (_lookupTable != value)
				{
					OnPropertyChanging("LookupTable", _lookupTable, "_lookupTable");
					_lookupTable = value;
					OnPropertyChanged("LookupTable");
				}
			}
		}

		[DisplayColumn("Lookup Key", 12)]
		public string LookupKey
		{
			get { return _lookupKey; }
			set
			{
				if (_lookupKey != value)
				{
					OnPropertyChanging("LookupKey", _lookupKey, "_lookupKey");
					_lookupKey = value;
					OnPropertyChanged("LookupKey");
				}
			}
		}

		#endregion

		#region Constructors

		protected DataDictionary()
		{ }

		/// <summary>
		/// Applications must use TrackingEvents attribute on the entity class or set this
		/// constructor to true. Otherwise changes won't be reported to the client.
		/// </summary>
		public DataDictionary(bool startTracking)
						: base(startTracking)
		{
		}

		#endregion Constructors

		#region Object Implementation
		/// <summary>
		/// GetPrimaryKeyValue returns this member and GetPrimaryKeyMember names it; the name must
		/// match a case in the indexer.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _dictionaryID;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_dictionaryID";
		}

		/// <summary>
		/// Writes assign the raw fields directly, so no change events or rules fire. Unknown member
		/// names throw. Values must already have the field's exact type, because unboxing casts do
		/// not convert, for example an int into a short? field.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_dictionaryID":
						return _dictionaryID;
					case "_baseTable":
						return _baseTable;
					case "_joinedTable":
						return _joinedTable;
					case "_columnName":
						return _columnName;
					case "_columnDataType":
						return _columnDataType;
					case "_columnLabel":
						return _columnLabel;
					case "_columnSequence":
						return _columnSequence;
					case "_dataSrcTable":
						return _dataSrcTable;
					case "_dataSrcField":
						return _dataSrcField;
					case "_fieldSecEnforced":
						return _fieldSecEnforced;
					case "_displayOption":
						return _displayOption;
					case "_category":
						return _category;
					case "_lookupField":
						return _lookupField;
					case "_lookupTable":
						return _lookupTable;
					case "_lookupKey":
						return _lookupKey;
				}

				throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
			}
			set
			{
				// If there is a load attempt with a value of null we shouldn't try to assign the property
				// Cast on a null value to a value type will throw an exception
				if (value == null && IsLoading)
					return;
				// During loading, a null value is skipped and the field keeps its current value.
				// Outside loading, null is cast normally, which succeeds for nullable and string
				// fields.
				switch (memberName)
				{
					case "_dictionaryID":
						_dictionaryID = (int)value;
						break;
					case "_baseTable":
						_baseTable = (string)value;
						break;
					case "_joinedTable":
						_joinedTable = (string)value;
						break;
					case "_columnName":
						_columnName = (string)value;
						break;
					case "_columnDataType":
						_columnDataType = (short?)value;
						break;
					case "_columnLabel":
						_columnLabel = (string)value;
						break;
					case "_columnSequence":
						_columnSequence = (short?)value;
						break;
					case "_dataSrcTable":
						_dataSrcTable = (string)value;
						break;
					case "_dataSrcField":
						_dataSrcField = (string)value;
						break;
					case "_fieldSecEnforced":
						_fieldSecEnforced = (bool?)value;
						break;
					case "_displayOption":
						_displayOption = (byte?)value;
						break;
					case "_category":
						_category = (string)value;
						break;
					case "_lookupField":
						_lookupField = (string)value;
						break;
					case "_lookupTable":
						_lookupTable = (string)value;
						break;
					case "_lookupKey":
						_lookupKey = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));

				}
			}
		}

		/// <summary>
		/// Orders by DictionaryID only. Unsaved objects all hold 0 and compare equal, and the
		/// argument must not be null.
		/// </summary>
		public int CompareTo(DataDictionary other)
		{
			int returnValue;

			if (this._dictionaryID == other._dictionaryID)
				returnValue = 0;
			else if (this._dictionaryID > other._dictionaryID)
				returnValue = 1;
			else returnValue = -1;

			return returnValue;
		}
		#endregion
		#region SchemaStatusComputer class

		/// <summary>
		/// A class that manages the merge of two lists to determine the schema status of each
		/// item in the left list represents a field in the right list. The left list supplies
		/// the identity of the item and must be pre-sorted, and the call merely serves to update
		/// the schema status property of each item.
		/// </summary>
		internal class SchemaStatusComputer : ListMergeEngine<DataDictionary, DataRow>
		{
			#region Initialization

			/// <summary>
			/// Checks the schema status of each item in the list.
			/// </summary>
			/// <param name="source">The left list containing the items to be checked. Typically of type DataDictionary.</param>
			/// <param name="target">A dataset containing existing schema information.</param>
			public static void Check(IList<DataDictionary> source, DataSet target)
			{
				// Only the first table of the DataSet is used.
				SchemaStatusComputer computer = new SchemaStatusComputer(source, target.Tables[0].Rows);
				computer.DoMerge();
			}

			private SchemaStatusComputer(IList<DataDictionary> source, DataRowCollection target)
			{
				// The copy is sorted so the caller's list order is untouched. The items themselves
				// are shared, so status changes land on the caller's objects.
				this.Source = new List<DataDictionary>(source);
				Source.Sort(CompareByTableAndColumn);
				this.Target = target;
			}
			#endregion

			#region Properties

			private List<DataDictionary> Source
			{
				get;
				set;
			}

			private DataRowCollection Target
			{
				get;
				set;
			}

			#endregion Properties

			#region ListMergeEngine implementation

			protected override IEnumerable<DataDictionary> GetLeftList()
			{
				return Source;
			}

			protected override IEnumerable<DataRow> GetRightList()
			{
				return GetRows();
			}

			/// <summary>
			/// Adapts the non-generic DataRowCollection to the typed sequence the merge engine
			/// expects.
			/// </summary>
			private IEnumerable<DataRow> GetRows()
			{
				foreach (DataRow row in Target)
				{
					yield return row;
				}
			}

			/// <summary>
			/// Uses the same ordinal, case-insensitive order as CompareByTableAndColumn, read
			/// against the SCHEMATABLE and SCHEMACOLUMN aliases of both catalog queries.
			/// </summary>
			protected override int Compare(DataDictionary leftItem, DataRow rightItem)
			{
				int cmp = string.Compare(leftItem.BaseTable, (string)rightItem["SCHEMATABLE"], StringComparison.OrdinalIgnoreCase);
				if (cmp == 0)
				{
					cmp = string.Compare(leftItem.ColumnName, (string)rightItem["SCHEMACOLUMN"], StringComparison.OrdinalIgnoreCase);
				}
				return cmp;
			}

			protected override AdvanceFlag MatchedItem(DataDictionary leftItem, DataRow rightItem)
			{
				// A catalog row for the definition's column marks it Valid, and both sides
				// advance.
				leftItem.SchemaStatus = DataDictionary.SchemaStatusType.Valid;
				return AdvanceFlag.left | AdvanceFlag.right;
			}

			protected override AdvanceFlag UnmatchedLeftItem(DataDictionary leftItem)
			{
				// With no catalog row, a field is Invalid unless it has a LookupTable, in which
				// case it is counted as Valid. The advance decision is left to the base engine.
				if (string.IsNullOrEmpty(leftItem.LookupTable))
					leftItem.SchemaStatus = DataDictionary.SchemaStatusType.Invalid;
				else
					leftItem.SchemaStatus = DataDictionary.SchemaStatusType.Valid;
				return base.UnmatchedLeftItem(leftItem);
			}

			#endregion

		}
		#endregion
		#region Enums
		/// <summary>
		/// Unknown is the initial value and means not yet checked; the bulk merge and the per-item
		/// check replace it.
		/// </summary>
		public enum SchemaStatusType
		{
			Unknown = -1,
			Invalid = 0,
			Valid = 1
		}

		/// <summary>
		/// Stored in ColumnDataType as a short. Only Text (0) is allowed when the field uses a
		/// validation table.
		/// </summary>
		public enum CustomFieldDataType
		{
			Text = 0,
			Date,
			Number
		}
		#endregion
	}
}
