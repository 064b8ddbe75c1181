/*
 * Defines the steps of a database schema upgrade and applies them. Each SchemaChange holds one
 * step: a target (table, script file, permission group or SQL text), a field, an operation code
 * with flag bits, a data type, a size, a revision and two reference names. Update switches on the
 * operation to add a column, run a script file or inline SQL, insert lookup or report-section
 * rows, or add, rename or remove permission entries, all within the caller's TransactionContext. A
 * SchemaChangeProxy carries a shared ValueCache that the derived classes' OnBeginTrans overrides
 * fill with current column sizes. ExecuteSQLCommand and EnableAuditSchemaChange.Update read those
 * sizes back, so OnBeginTrans must run before Update for them to apply.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Configuration;
using System.Reflection;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using WORMapper = Csla.WORMapper;

namespace ValviVik.CribMaster.Data.Schema
{
	/// <summary>
	/// One upgrade step, identified by an ordinal assigned at construction. Its fields are stored
	/// as given, and Update reads them according to the operation, so _table may hold a table name,
	/// a script file name, a permission group, a report section name or a raw SQL statement.
	/// </summary>
	[Serializable()]
	public 
    class SchemaChange : TransactionableObject<SchemaChange>
	{
        /// <summary>
        /// Shared counter behind _nIndex. Each new instance takes the current value and then
        /// increments it, so the first change built in a process gets 2000, the next 2001, and so
        /// on in construction order.
        /// </summary>
        private static int _indexGenerator = 2000;

        /// <summary>
        /// Optional callback held by a change. This class only stores it and exposes it through
        /// ChangeProc; it never invokes it itself.
        /// </summary>
        internal delegate bool SchemaChangeProc();
        private int _nIndex;
		private string _table;
		private string _field;
		/// <summary>
		/// Holds one operation code combined with flag bits (DCF_FLAGMASK bits and
		/// DCF_COMPATIBILITYCHANGE). Read it through Operation, ChangeFlags or IsFlagSet rather
		/// than comparing it directly.
		/// </summary>
		private ChangeType _operation;
		private DataTypeEnum _nType;
		/// <summary>
		/// Meaning depends on the operation. It is the column size for an added field, and also the
		/// DEFAULT or initial value when DCF_DEFAULTVALUE or DCF_INITVALUE is set. It is the
		/// section id for report sections and the numeric value for DCM_ADDSTATUS.
		/// </summary>
		private int _lSize;
		private int _rev;
        /// <summary>
        /// Reference names whose meaning depends on the operation. For a text field they are the
        /// table and column whose size is copied; for DCM_ADDSTATUS, the id and name columns; for
        /// permission changes, the source group and function to copy or rename from.
        /// </summary>
        private string _refName1;
        private string _refName2;
        private SchemaChangeProc _pfnChange;

		internal SchemaChange(string table, string field, ChangeType operation, DataTypeEnum nType, int lSize, int rev)
            : this(table, field, operation, nType, lSize, rev, string.Empty, string.Empty)
		{
		}

		/// <summary>
		/// Script-file form: the file name goes into _table, the field is empty, the type is
		/// dbNone, the size is zero and there is no callback.
		/// </summary>
		internal SchemaChange(string strFileName, ChangeType operation, int rev)
            : this(strFileName, String.Empty, operation, DataTypeEnum.dbNone, 0, rev, 
                string.Empty, string.Empty, null)
		{
		}
        internal SchemaChange(string table, string field, ChangeType operation, 
            DataTypeEnum nType, int lSize, int rev,
            string refName1, string refName2)
            : this(table, field, operation, nType, lSize, rev, refName1, refName2, null)
        {
        }

        /// <summary>
        /// Every other constructor chains here, so each instance built in any way consumes exactly
        /// one ordinal from _indexGenerator.
        /// </summary>
        internal SchemaChange(string table, string field, ChangeType operation,
            DataTypeEnum nType, int lSize, int rev,
            string refName1, string refName2, SchemaChangeProc pfnChange)
        {
            _nIndex = _indexGenerator++;
            _table = table;
            _field = field;
            _operation = operation;
            _nType = nType;
            _lSize = lSize;
            _rev = rev;
            _refName1 = refName1;
            _refName2 = refName2;
            _pfnChange = pfnChange;
        }

        protected override bool TokenRequired
        {
            get {return false;}
        }
        /// <summary>
        /// The construction ordinal, not the table or revision, is the identity given to the base
        /// class, so two otherwise identical changes stay distinct.
        /// </summary>
        protected override object GetIdValue()
        {
            return _nIndex;
        }

        /// <summary>
        /// Returns the construction ordinal, not _rev, so it reflects creation order rather than
        /// the revision number.
        /// </summary>
        public int RevisionOrdinalNumber
        {
            get {return _nIndex;}
        }

        public int Revision
        {
            get {return _rev;}
        }

        public bool IsCompatibilityChange
        {
            // A mask test on the compatibility bit alone; the operation code and the other flags
            // do not affect the result.
            get { return (_operation & ChangeType.DCF_COMPATIBILITYCHANGE) == ChangeType.DCF_COMPATIBILITYCHANGE; }
        }

        public ChangeType Operation
        {
            get 
            {
                // Removes every DCF_FLAGMASK bit and the compatibility bit, leaving only the bare
                // code that Description and Update switch on. The flags stay in _operation for the
                // handlers to test.
                return _operation & ~(ChangeType.DCF_FLAGMASK | ChangeType.DCF_COMPATIBILITYCHANGE); 
            }
        }
        public ChangeType ChangeFlags
        {
            get
            {
                return _operation & ChangeType.DCF_FLAGMASK;
            }
        }
        /// <summary>
        /// The debug assert requires flag to contain at least one DCF_FLAGMASK bit. The method
        /// returns true if any bit of flag is set, not only when all of them are.
        /// </summary>
        internal bool IsFlagSet(ChangeType flag)
        {
            System.Diagnostics.Debug.Assert((flag & ChangeType.DCF_FLAGMASK) != 0);
            return (_operation & flag) != 0; 
        }

        /// <summary>
        /// Builds readable text from the same fields Update uses, with the same meaning per
        /// operation. Codes without a case fall back to 'operation: refName1, refName2'. It is
        /// virtual so EnableAuditSchemaChange can replace it.
        /// </summary>
        public virtual string Description
        {
            get
            {
                switch(Operation)
                {
                case ChangeType.DCM_ADDFIELD:
                    return string.Format("Add field '{0}' to table '{1}', type {2}, size {3}'", 
                        _field, _table, _nType.ToString(), _lSize);
                case ChangeType.DCM_ADDVIEW:
                    return string.Format("Add or replace database view (script file '{0}')", _table);
                case ChangeType.DCM_EXECFILE:
                    return string.Format("Execute SQL script file '{0}'", _table);
                case ChangeType.DCM_ADDACCESS:
                    return string.Format("Add new permission '{0}', '{1}'", _table, _field);
                case ChangeType.DCM_ADDREPORTSECTION:
                    return string.Format("Add new report section '{0}", _table);
                case ChangeType.DCM_ADDSTATUS:
                    return string.Format("Add new numeric value {0} ('{1}') to table {2}", _lSize, _field, _table);
                case ChangeType.DCM_ADDSYSTEMVALUE:
                    return string.Format("Add database table (script file '{0}')", _table);
                case ChangeType.DCM_EXECSQL:
                    return string.Format("Execute internal SQL: {0}", _table);
                case ChangeType.DCM_REMOVEACCESS:
                    return string.Format("Remove permission '{0}', '{1}'", _table, _field);
                case ChangeType.DCM_RENAMEACCESS:
                    return string.Format("Rename permission '{0}', '{1}' to '{2}', '{3}'", _refName1, _refName2, _table, _field);
                }
                return string.Format("{0}: {1}, {2}", Operation, _refName1, _refName2);
            }
        }
        /// <summary>
        /// The setters on Table, FieldSize, RefName1 and RefName2 are protected internal, so code
        /// in this assembly or in subclasses can adjust a change after it is built.
        /// </summary>
        public string Table
		{
			get {return _table;}
            protected internal set { _table = value; }
		}
		internal string Field
		{
			get {return _field;}
		}
        internal DataTypeEnum DataType
        {
            get { return _nType; }
        }

        public int FieldSize
		{
			get {return _lSize;}
            protected internal set {_lSize = value;}
		}
        public string RefName1
        {
            get { return _refName1; }
            protected internal set { _refName1 = value; }
        }
        public string RefName2
        {
            get { return _refName2; }
            protected internal set { _refName2 = value; }
        }
        internal SchemaChangeProc ChangeProc
        {
            get { return _pfnChange; }
        }

        /// <summary>
        /// Hook that receives the proxy before updates run. The base version ignores the proxy; the
        /// derived classes override it to fill proxy.ValueCache with the column sizes they need
        /// later.
        /// </summary>
        internal virtual void OnBeginTrans(SchemaChangeProxy proxy)
        {
            OnBeginTrans();
        }
		/// <summary>
		/// Dispatches on the code with flags stripped; each handler then tests the flags it needs.
		/// All work goes through the given transaction. An unsupported code throws
		/// NotImplementedException, and its message shows the raw _operation with flags included.
		/// The proxy is unused here but lets overrides reach ValueCache.
		/// </summary>
		public virtual void Update(SchemaChangeProxy proxy, WORMapper.TransactionContext transaction)
		{
			switch(Operation)
			{
			case ChangeType.DCM_ADDFIELD:
				AddField(transaction);
				break;
            case ChangeType.DCM_EXECFILE:
            case ChangeType.DCM_ADDSYSTEMVALUE:
            case ChangeType.DCM_ADDVIEW:
				ExecuteSQLFile(transaction);
				break;
            case ChangeType.DCM_ADDACCESS:
                AddFunction(transaction);
                break;
            case ChangeType.DCM_ADDREPORTSECTION:
                AddReportSection(transaction);
                break;
            case ChangeType.DCM_ADDSTATUS:
                AddNumericValue(transaction);
                break;
            case ChangeType.DCM_EXECSQL:
                // For DCM_EXECSQL, Table holds the complete SQL statement, which is executed
                // unchanged.
                transaction.ExecuteCommand(Table);
                break;
            case ChangeType.DCM_REMOVEACCESS:
                RemoveFunction(transaction);
                break;
            case ChangeType.DCM_RENAMEACCESS:
                RenameFunction(transaction);
                break;
			default:
				throw new NotImplementedException(string.Format("Revision type {0} not implemented", _operation));
			}
		}

        internal static bool IsExistentTable(WORMapper.TransactionContext transaction, string tableName)
        {
            return WORMapper.DataHelper.IsExistentTable(transaction, tableName);
        }
        internal static bool IsExistentField(WORMapper.TransactionContext transaction, string tableName, string fieldName)
        {
            return WORMapper.DataHelper.IsExistentField(transaction, tableName, fieldName);
        }
        /// <summary>
        /// Adds a nullable column only when the table exists and the column does not. An existing
        /// column is left as it is, with no type or size check, so rerunning is a no-op. A missing
        /// table throws.
        /// </summary>
        private void AddField(WORMapper.TransactionContext transaction)
        {
            if (IsExistentTable(transaction, _table))
            {
                if(!IsExistentField(transaction, _table, _field))
                {
                    int columnSize = _lSize;
                    // For text columns with a reference table in _refName1, the width is copied
                    // from that reference column (_refName2) and _lSize is not used as the size.
                    if (_nType == DataTypeEnum.dbText && !string.IsNullOrEmpty(_refName1))
                    {
                        WORMapper.Util.DataColumnInfo ci = WORMapper.DataHelper.GetDataColumnInfo(transaction, _refName1, _refName2);
                        // If the reference column's information cannot be read, the change aborts
                        // rather than falling back to _lSize.
                        if (ci == null) throw new InvalidOperationException(
                            string.Format("Unable to retrieve column information for field {0}.{1}", _refName1, _refName2));
                         columnSize = ci.ColumnSize; 
                    }
                    string strColDef = GetTypeString(transaction.Provider, _nType, columnSize);
                    // No DEFAULT clause is written for the Jet provider. Oracle databases get
                    // 'DEFAULT n'; others get 'DEFAULT n WITH VALUES'. For example, dbInteger with
                    // _lSize 0 on a non-Oracle server gives 'smallint DEFAULT 0 WITH VALUES'.
                    if (transaction.Provider != Provider.Jet)
                    {
                        if ((_operation & ChangeType.DCF_DEFAULTVALUE) == ChangeType.DCF_DEFAULTVALUE)
                        {
                            string strDefaultValue = transaction.IsOracleDatabase()
                                ? string.Format(" DEFAULT {0}", _lSize)
                                : string.Format(" DEFAULT {0} WITH VALUES", _lSize);
                            strColDef += strDefaultValue;
                        }
                    }
                    // Example: table TOOLS, field QTY and dbLong on a non-Oracle provider with no
                    // flags give 'ALTER TABLE TOOLS ADD QTY int NULL'.
                    string strSQL = string.Format("ALTER TABLE {0} ADD {1} {2} NULL", _table, _field, strColDef);
                    transaction.ExecuteCommand(strSQL);
                    // DCF_INITVALUE writes _lSize into every existing row once the column exists.
                    // Unlike the DEFAULT clause, it also runs on Jet.
                    if ((_operation & ChangeType.DCF_INITVALUE) == ChangeType.DCF_INITVALUE)
                    {
                        strSQL = string.Format("UPDATE {0} SET {1} = {2}", _table, _field, _lSize);
                        transaction.ExecuteCommand(strSQL);
                    }
                    if ((_operation & ChangeType.DCF_INDEXFIELD) == ChangeType.DCF_INDEXFIELD)
                    {
                        // Index names follow IX_<table>_<field>; for example, table TOOLS and
                        // field QTY give IX_TOOLS_QTY.
                        string strIdxName = string.Format("IX_{0}_{1}", _table, _field);
                        strSQL = string.Format("CREATE INDEX {0} ON {1}({2})", strIdxName, _table, _field);
                        transaction.ExecuteCommand(strSQL);
                    }
                }
            }
            else
                throw new InvalidOperationException(
                    string.Format("Cannot add field '{0}' to table '{1}'. Table does not exist.", _field, _table));

        }
        private static bool IsOracleProvider(Provider nDBMSType)
        {
            return (nDBMSType == Provider.Oracle) || (nDBMSType == Provider.OracleManaged);
        }

        /// <summary>
        /// Maps a DataTypeEnum to a column type for the given provider. nSize matters only for
        /// text, where it is the length, and for Oracle decimals, where it is the scale. For
        /// example, dbDecimal with nSize 2 gives 'number(38, 2)' on Oracle, 'DECIMAL(19,4)' on the
        /// generic ODBC and OLE providers, and 'float' elsewhere. Any type without a case,
        /// including dbNone, throws NotSupportedException.
        /// </summary>
        public static string GetTypeString(Provider nDBMSType, DataTypeEnum nType, int nSize)
        {
            switch(nType)
            {
            case DataTypeEnum.dbInteger:
                if (IsOracleProvider(nDBMSType)) return "number(5, 0)";
                return "smallint";
            case DataTypeEnum.dbLong:
                if (IsOracleProvider(nDBMSType)) return "number(11, 0)";
                return "int";
            case DataTypeEnum.dbDouble:
            case DataTypeEnum.dbDecimal:
                if(IsOracleProvider(nDBMSType))
                {
                    if (nSize > 0) //floating format
                        return string.Format("number(38, {0})", nSize);
                    return "number(38,4)";
                }
                if (nDBMSType == Provider.GenericOdbc || nDBMSType == Provider.GenericOle)
                { // Extremely poor decimal implementation
                    return "DECIMAL(19,4)";
                }
                return "float";
            case DataTypeEnum.dbText:
                // Text uses the same varchar syntax for every provider, with nSize as the length.
                return string.Format("varchar ({0})", nSize);
            case DataTypeEnum.dbDate:
                return (IsOracleProvider(nDBMSType)) ? "DATE" : "DATETIME";
            case DataTypeEnum.dbBoolean:
                return (IsOracleProvider(nDBMSType)) ? "NUMBER(1,0)" : "BIT";
            case DataTypeEnum.dbByte:
                switch(nDBMSType)
                {
                case Provider.Jet:
                    return "byte";
                case Provider.Oracle:
                case Provider.OracleManaged:
                    return "number(3,0)";
                default:
                    return "tinyint";
                }
            default:
                throw new NotSupportedException(string.Format("Field type '{0}' not supported", nType));
            }
        }

        /// <summary>
        /// From revision 743 on, the section is read or created through the ReportSection business
        /// object with _lSize as id and _table as name, so an existing section is renamed. Earlier
        /// revisions use the legacy insert instead.
        /// </summary>
        private void AddReportSection(WORMapper.TransactionContext transaction)
        {
            if (Revision >= 743)
            {
                ReportSection rs = WORMapper.WORMapperBusinessBase<ReportSection>.Get(_lSize);
                if(rs == null)
                {
                    rs = WORMapper.WORMapperBusinessBase<ReportSection>.Create();
                    rs.ReportSectionId = _lSize;
                    rs.ReportSectionName = _table;
                }
                else
                {
                    rs.ReportSectionName = _table;
                }
                rs.Update(transaction);
            }
            else AddReportSection_Legacy(transaction);
        }
        /// <summary>
        /// Inserts only when no section with id _lSize exists; an existing section keeps its
        /// current name.
        /// </summary>
        private void AddReportSection_Legacy(WORMapper.TransactionContext transaction)
        {
            if (!(WORMapper.WORMapperBusinessBase<ReportSection>.Exists(_lSize)))
            {
                transaction.ExecuteCommand<ReportSection>(
                    "INSERT INTO REPORTSECTION(ReportSectionId, ReportSectionName) VALUES({0}, {1})",
                    _lSize, _table);
            }
        }

        /// <summary>
        /// Inserts a lookup row into Table, with id column RefName1 and name column RefName2,
        /// unless a row with id FieldSize already exists. A null count is treated as zero. The SQL
        /// is built so that names are substituted now and '{0}' remains a placeholder for the
        /// value. For example, Table STATUS, RefName1 ID and FieldSize 5 give 'SELECT COUNT(*) FROM
        /// STATUS WHERE ID={0}' with 5 as the argument.
        /// </summary>
        private void AddNumericValue(WORMapper.TransactionContext transaction)
        {
            string strCountSQL = string.Format(
                "SELECT COUNT(*) FROM {0} WHERE {1}=", Table, RefName1) + "{0}";
            int? nCount = transaction.GetScalar<int>(strCountSQL, FieldSize);
            if ((nCount ?? 0) == 0)
            {
                // The doubled braces survive this Format call as {0} and {1}, which ExecuteCommand
                // then fills with _lSize and _field.
                string strInsertSQL = string.Format(
                    "INSERT INTO {0} ({1}, {2}) VALUES ({{0}}, {{1}})",
                    Table, RefName1, RefName2);
                transaction.ExecuteCommand(strInsertSQL, _lSize, _field);
            }
        }
        private void ExecuteSQLFile(WORMapper.TransactionContext transaction)
        {
            ExecuteSQLFile(transaction, _table);
        }

        /// <summary>
        /// Relative names are resolved through SchemaChangeMgr.GetSQLFilePath for the transaction's
        /// provider, so each provider can have its own script. The file is read as lines and split
        /// into batches; each batch goes to ExecuteSQLCommand, and the separator line itself is
        /// dropped. If a batch returns false, meaning a CREATE TABLE for an existing table, the
        /// rest of the file is skipped.
        /// </summary>
        internal static void ExecuteSQLFile(WORMapper.TransactionContext transaction, string fileName){
            if (!Path.IsPathRooted(fileName) )
                fileName = SchemaChangeMgr.GetSQLFilePath(fileName, transaction.Provider);

            string[] strCommandList = File.ReadAllLines(fileName);
            System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();
            for (int nIndex = 0; nIndex < strCommandList.Length; ++nIndex)
            {
                string line = strCommandList[nIndex].TrimEnd();
                if (line.Length >= 2 && line.StartsWith("GO")
                    || line.Length >= 1 && line.StartsWith("/") && (line.Length < 2 || line[1] != '*')
                    )
                {
                    if (!ExecuteSQLCommand(transaction, sbSQL.ToString()))
                        return;
                    sbSQL = new System.Text.StringBuilder();
                }
                else
                    sbSQL.AppendLine(line);
            }
            // The text after the last separator runs only if it contains something other than
            // whitespace, and its return value is not checked.
            if (sbSQL.Length > 0)
            {
                string strSql = sbSQL.ToString();
                if (!StringUtility.IsWhiteSpace(strSql))
                    ExecuteSQLCommand(transaction, sbSQL.ToString());
            }
            
        }
        /// <summary>
        /// Characters that end the table name read after CREATE TABLE.
        /// </summary>
        private static char[] _endChars = new char[] { ' ', '\r', '\n', '\t' };

        /// <summary>
        /// Execute a single SQL Statement.
        /// </summary>
        /// <param name="transaction">current transaction</param>
        /// <param name="strSQL">SQL Statement for execution</param>
        /// <returns>false if table already exists.</returns>
        private static bool ExecuteSQLCommand(WORMapper.TransactionContext transaction, string strSQL)
        {
            // For CREATE VIEW, the view name is the text between the keyword and the first
            // whole-word 'AS', with any column list removed. For example, 'CREATE VIEW V_TOOLS (A,
            // B) AS SELECT ...' gives V_TOOLS. Dropping the view first makes the script an
            // add-or-replace.
            int nPos = strSQL.IndexOf("CREATE VIEW");
            if (nPos >= 0)
            {
                nPos += "CREATE VIEW".Length;
                int nLen = new System.Text.RegularExpressions.Regex(@"\bAS\b").Match(strSQL, nPos).Index - nPos;
                string strView = strSQL.Substring(nPos, nLen).Trim();
                nPos = strView.IndexOf('(');
                if (nPos > 0)
                    strView = strView.Substring(0, nPos).Trim(); // Remove Column list
                // A failed DROP is ignored as long as the transaction is still valid; if the
                // failure invalidated the transaction, the exception is rethrown.
                try
                {
                    transaction.ExecuteCommand("DROP VIEW " + strView);
                }
                catch (Exception)
                {
                    if (!transaction.Transaction.IsValid)
                        throw;
                }

                // On Jet, the view is not created through SQL. The current transaction is
                // committed, then the text after the first ' AS' in the batch is passed with the
                // connection string to the static CreateView of the helper type by reflection. A
                // new transaction is then begun, so earlier work in this upgrade is already
                // committed. SchemaChangeProxy.Current must be set for the connection string
                // lookup.
                if (transaction.Provider == Provider.Jet)
                {
                    System.Type queryHelper = SQLFileSchemaChange.GetJetQueryHelper();

                    transaction.Commit();
                    nPos = strSQL.IndexOf(" AS");
                    string strDefinition = strSQL.Substring(nPos + " AS".Length).Trim();
                    string strConnectionString = WORMapper.Cfg.GetConnectionString(SchemaChangeProxy.Current.DatabaseKey);
                    MethodCaller.CallMethod(queryHelper, "CreateView", BindingFlags.Static,
                        new object[] { strConnectionString, strView, strDefinition });
                    transaction.BeginTrans();
                    return true;
                }
            }
            // The table name runs from one character past the keyword up to the next space, tab or
            // line break; for example, 'CREATE TABLE TOOLS (' gives TOOLS. If that table exists,
            // nothing is executed and false is returned, which makes ExecuteSQLFile stop
            // processing the file.
            nPos = strSQL.IndexOf("CREATE TABLE");
            if (nPos >= 0)
            {
                nPos += "CREATE TABLE".Length + 1; //Plus 1 to skip space
                int nLen = strSQL.IndexOfAny(_endChars, nPos) - nPos;
                string strTable = strSQL.Substring(nPos, nLen);
                if (IsExistentTable(transaction, strTable)) return false;
            }
            // On SQL databases, %FLOAT% becomes DECIMAL(19,4); on other providers the text is left
            // as it is.
            if (transaction.IsSQLDatabase() && strSQL.Contains("%FLOAT%"))
            {
                strSQL = strSQL.Replace("%FLOAT%", "DECIMAL(19,4)");
            }
            // Size placeholders are filled from the ValueCache that
            // SQLFileSchemaChange.OnBeginTrans populates. With no current proxy or no cached
            // entry, the placeholder stays in the SQL. For example, a cached item number column of
            // size 30 turns 'varchar(%ITEMNUMBERSIZE%)' into 'varchar(30)'.
            if (SchemaChangeProxy.Current != null)
            {
                WORMapper.Util.DataColumnInfo ci;
                if (strSQL.Contains("%ITEMNUMBERSIZE%"))
                {
                    ci = SchemaChangeProxy.Current.ValueCache["ITEMNUMBER_INFO"] as WORMapper.Util.DataColumnInfo;
                    if(ci != null)
                        strSQL = strSQL.Replace("%ITEMNUMBERSIZE%", ci.ColumnSize.ToString());
                }
                if (strSQL.Contains("%SERIALIDSIZE%"))
                {
                    ci = SchemaChangeProxy.Current.ValueCache["SERIALID_INFO"] as WORMapper.Util.DataColumnInfo;
                    if (ci != null)
                        strSQL = strSQL.Replace("%SERIALIDSIZE%", ci.ColumnSize.ToString());
                }
                if (strSQL.Contains("%ITEMCLASSSIZE%"))
                {
                    ci = SchemaChangeProxy.Current.ValueCache["ITEMCLASS_INFO"] as WORMapper.Util.DataColumnInfo;
                    if (ci != null)
                        strSQL = strSQL.Replace("%ITEMCLASSSIZE%", ci.ColumnSize.ToString());
                }
            }

			transaction.ExecuteCommand(strSQL);
            return true;
        }
        /// <summary>
        /// Ensures that a group row (_table with a null FunctionName) and a permission row (_table,
        /// _field) exist in FunctionNames, both typed with _nType cast to byte. It then sets access
        /// on them. DCF_GRANTALLACCESS gives the permission to every security group. Otherwise,
        /// when _refName1 names a source, access is copied from that source. With neither, no
        /// access rows are written. It always returns true.
        /// </summary>
        private  bool AddFunction(WORMapper.TransactionContext transaction)
        {
            // Debug-only check that the revision is above 308.
            System.Diagnostics.Debug.Assert(_rev > 308);
            //ADD OR CONFIRM FUNC GROUP
            bool blnFuncGrpAdded = false;
            int nFuncGrpId;
            FunctionNames fnFnc;
            if (null == (fnFnc = WORMapper.WORMapperBusinessBase<FunctionNames>.GetFirst("FunctionGrpName = {0} AND FunctionName IS NULL", string.Empty, _table)))
            {
                fnFnc = WORMapper.WORMapperBusinessBase<FunctionNames>.Create();
                fnFnc.FunctionGrpName = _table;
                fnFnc.FunctionType = (byte)_nType;
                fnFnc.Update(transaction);
                nFuncGrpId = fnFnc.FunctionId;
                blnFuncGrpAdded = true;
            }
            else
            {
                nFuncGrpId = fnFnc.FunctionId;
            }

            int nFuncId;
            if (null == (fnFnc = WORMapper.WORMapperBusinessBase<FunctionNames>.GetFirst("FunctionGrpName = {0} AND FunctionName = {1}", string.Empty, _table,_field)))
            {
                fnFnc = WORMapper.WORMapperBusinessBase<FunctionNames>.Create();
                fnFnc.FunctionGrpName = _table;
                fnFnc.FunctionName = _field;
                fnFnc.FunctionType = (byte)_nType;
                fnFnc.Update(transaction);
                nFuncId = fnFnc.FunctionId;
            }
            else
            {
                nFuncId = fnFnc.FunctionId;
            }
            if (IsFlagSet(ChangeType.DCF_GRANTALLACCESS))
            {
                // Deleting first means a rerun leaves exactly one row per security group rather
                // than duplicates.
                WORMapper.WORMapperBusinessBase<SecurityGrpAccess>.Delete(transaction, "FunctionID = {0}", nFuncId);
                transaction.ExecuteCommand<SecurityGrpAccess>(
                    string.Format("INSERT INTO SECURITYGRPACCESS (SECURITYGRPID, FUNCTIONID) " + 
                    " SELECT SECURITYGRPID, {0} FROM SECURITYGRP", nFuncId));
            }
            else if (!string.IsNullOrEmpty(_refName1))
            {
                if(IsFlagSet(ChangeType.DCF_COPYFGRPACCESS))
                {
                    // Debug builds expect the group to have been created by this same call when
                    // group access is copied.
                    System.Diagnostics.Debug.Assert(blnFuncGrpAdded);
                    //Add all permissions of the copied permission group
                    if (null != (fnFnc = WORMapper.WORMapperBusinessBase<FunctionNames>.GetFirst("FunctionGrpName = {0} AND FunctionName IS NULL", string.Empty, _refName1)))
                    {
                        WORMapper.WORMapperBusinessBase<SecurityGrpAccess>.Delete(transaction, "FunctionID = {0}", nFuncGrpId);
                        transaction.ExecuteCommand<SecurityGrpAccess>(
                            "INSERT INTO SECURITYGRPACCESS (SECURITYGRPID, FUNCTIONID) " +
                            " SELECT SECURITYGRPID, {0} FROM SECURITYGRPACCESS WHERE FUNCTIONID = {1} ", 
                        nFuncGrpId, fnFnc.FunctionId);
                    }
                    
                }
                // Get Copied Permissions
                if (null != (fnFnc = WORMapper.WORMapperBusinessBase<FunctionNames>.GetFirst("FunctionGrpName = {0} AND FunctionName = {1}", string.Empty, _refName1, _refName2)))
                {
                    // Id of the source group's own row (FunctionName null), or 0 if it is absent;
                    // it is the second id the copy query reads access from.
                    int summaryFunId = WORMapper.WORMapperBusinessBase<FunctionNames>.GetScalar<int>("FUNCTIONID", "FUNCTIONGRPNAME = {0} AND FUNCTIONNAME IS NULL", _refName1) ?? 0;
                    WORMapper.WORMapperBusinessBase<SecurityGrpAccess>.Delete(transaction, "FunctionID = {0}", nFuncId);

                    string strSQL;
                    strSQL = string.Format(
                        "INSERT INTO SECURITYGRPACCESS (SECURITYGRPID, FUNCTIONID) " +
                        " SELECT DISTINCT SECURITYGRPID, {0} FROM SECURITYGRPACCESS s1 " + 
                        "WHERE FUNCTIONID = {{0}} OR FUNCTIONID = {{1}} " +
                        "AND NOT EXISTS (SELECT * FROM SECURITYGRPACCESS s2 " +
                            "WHERE s1.SECURITYGRPID = s2.SECURITYGRPID "+
                            "and s2.functionid = {{2}})", nFuncId);

                    // Arguments fill {0}, {1} and {2} in order: the source permission id, the
                    // source group id and the new group id. The permission id for the new rows was
                    // already placed in the text by Format.
                    transaction.ExecuteCommand<SecurityGrpAccess>(strSQL, fnFnc.FunctionId, summaryFunId, nFuncGrpId); // Add New Access

                    // Per-employee settings for the new permission are replaced with copies of the
                    // source permission's rows, keeping their security and scope types.
                    WORMapper.WORMapperBusinessBase<EmployeeSecurityExt>.Delete(transaction, "FunctionID = {0}", nFuncId);

                    strSQL = string.Format("INSERT INTO EMPLOYEESECURITYEXT (EMPLOYEEID, FUNCTIONID, SECURITYTYPE, SCOPETYPE) " +
                        " SELECT EMPLOYEEID, {0}, SECURITYTYPE, SCOPETYPE FROM EMPLOYEESECURITYEXT WHERE FUNCTIONID = {{0}} ", nFuncId, fnFnc.FunctionId);
                    transaction.ExecuteCommand<EmployeeSecurityExt>(strSQL, fnFnc.FunctionId);
                    
                }
            }
            return true;
        }
        /// <summary>
        /// With no RefName2, the whole group is renamed: every FunctionNames row in group RefName1,
        /// including the group row itself, moves to group _table in one list update. With RefName2,
        /// only that permission moves to (_table, _field), and a missing source is skipped. It
        /// returns true in both cases.
        /// </summary>
        private  bool RenameFunction(WORMapper.TransactionContext transaction)
        {
            if (string.IsNullOrEmpty(RefName2))
            {
                WORMapper.WORMapperBusinessListBase<FunctionNames> list = 
                    WORMapper.WORMapperBusinessBase<FunctionNames>.GetList("FunctionGrpName = {0}", string.Empty, RefName1);
                foreach (FunctionNames func in list)
                    func.FunctionGrpName = _table;
                list.Update(transaction);
            }
            else
            {
                FunctionNames fn;
                if (null != (fn = WORMapper.WORMapperBusinessBase<FunctionNames>.GetFirst("FunctionGrpName = {0} AND FunctionName = {1}", string.Empty, RefName1, RefName2)))
                {
                    fn.FunctionGrpName = _table;
                    fn.FunctionName = _field;
                    fn.Update(transaction);
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes the (_table, _field) permission if it exists. The delete runs inside a
        /// BypassRequiredReferences scope for FunctionNames that ends right after it. A missing
        /// permission is not treated as an error.
        /// </summary>
        private  bool RemoveFunction(WORMapper.TransactionContext transaction)
        {
            FunctionNames fn = WORMapper.WORMapperBusinessBase<FunctionNames>.GetFirst("FunctionGrpName = {0} AND FunctionName = {1}",
                string.Empty, _table,_field);
            FunctionNames fnFnc = fn;
            if (null != fn)
                using (new WORMapper.Util.BypassRequiredReferences(typeof(FunctionNames)))
                {
                    fnFnc.Delete(transaction);
                }
            return true;
        }
    }
    /// <summary>
    /// Script-file change that caches the item number, item class and serial id column sizes before
    /// the transaction, so ExecuteSQLCommand can fill the size placeholders in its scripts. Update
    /// and Description are inherited.
    /// </summary>
    [Serializable()]
    class SQLFileSchemaChange : SchemaChange
    {
        /// <summary>
        /// Helper assembly handle, loaded on first use and shared by all instances.
        /// </summary>
        private static System.Reflection.Assembly _adoxBridge = null;
        internal SQLFileSchemaChange(string FileName, ChangeType operation, int rev)
            : base(FileName, operation, rev)
        {
        }
        /// <summary>
        /// Loads the helper assembly by partial name only once and returns the cached handle
        /// afterwards. The Type.GetType call passes throwOnError true, so an unresolvable helper
        /// type throws before the null check runs.
        /// </summary>
        internal static System.Reflection.Assembly GetADOXBridge()
        {
            if (_adoxBridge == null)
            {
                _adoxBridge = System.Reflection.Assembly.LoadWithPartialName("ADOXBridge");
                Type jetQueryHelperType = Type.GetType("ADOXBridge.JetQueryHelper,ADOXBridge", true);
                if (_adoxBridge == null)
                    throw new InvalidOperationException("Could not load required ADOXBridge assembly");
            }
            return _adoxBridge;
        }
        /// <summary>
        /// Returns the type whose static CreateView ExecuteSQLCommand calls for Jet views, or null
        /// if the loaded assembly has no such type.
        /// </summary>
        internal static Type GetJetQueryHelper()
        {
            return GetADOXBridge().GetType("ADOXBridge.JetQueryHelper");
        }
        /// <summary>
        /// Uses the transaction context for the INVENTRY business type's database key rather than
        /// the proxy's key. Each entry is filled only when absent, so each lookup runs once per
        /// cache, even if it stored null.
        /// </summary>
        internal override void OnBeginTrans(SchemaChangeProxy proxy)
        {
            WORMapper.TransactionContext transaction = WORMapper.TransactionContext.GetTransactionContext(WORMapper.WORMapperBusinessBase<INVENTRY>.DatabaseKey); 
            if (!proxy.ValueCache.Contains("ITEMNUMBER_INFO"))
            {

                proxy.ValueCache["ITEMNUMBER_INFO"] = WORMapper.DataHelper.GetDataColumnInfo(transaction, "INVENTRY", "ITEMNUMBER");
            }
            if (!proxy.ValueCache.Contains("ITEMCLASS_INFO"))
            {
                
                proxy.ValueCache["ITEMCLASS_INFO"] = WORMapper.DataHelper.GetDataColumnInfo(transaction, "INVENTRY", "ITEMCLASS"); 
            }
            if (!proxy.ValueCache.Contains("SERIALID_INFO"))
            {
                
                proxy.ValueCache["SERIALID_INFO"] = WORMapper.DataHelper.GetDataColumnInfo(transaction, "ITEMSERIAL", "SERIALID"); 
            }
            
        }
    }
    /// <summary>
    /// Turns on auditing for table Table. The Fields option adds four audit columns through nested
    /// DCM_ADDFIELD changes, and Setting inserts a TableAudit row if there is none. Both options
    /// are set unless the constructor with flags is used.
    /// </summary>
    [Serializable()]
    class EnableAuditSchemaChange : SchemaChange
    {
        /// <summary>
        /// Bit flags selecting which parts Update performs; combine them with |.
        /// </summary>
        [Flags()]
        public enum ChangeOption
        {
            None = 0,
            Fields = 0x01,
            Setting = 0x02
        }
        private ChangeOption _change;
        private SchemaCategory _schema;
        internal EnableAuditSchemaChange(string FileName, ChangeType operation, int rev, SchemaCategory nSchema)
            : this(FileName, operation, rev, nSchema, ChangeOption.Fields | ChangeOption.Setting)// All
        { }
        /// <summary>
        /// With no schema given, the table is in the base database.
        /// </summary>
        internal EnableAuditSchemaChange(string FileName, ChangeType operation, int rev)
            : this(FileName, operation, rev, SchemaCategory.Base)
        { }
        /// <summary>
        /// FileName is the table to audit; it lands in Table through the base constructor for
        /// script files.
        /// </summary>
        internal EnableAuditSchemaChange(string FileName, ChangeType operation, int rev, SchemaCategory nSchema, ChangeOption flags)
            : base(FileName, operation, rev)
        {
            SchemaId = nSchema;
            Flags = flags;
        }
        private ChangeOption Flags
        {
            get { return _change; }
            set { _change = value; }
        }
        public SchemaCategory SchemaId
        {
            get { return _schema; }
            protected set { _schema = value; }
        }
        /// <summary>
        /// Caches the EMPLOYEE ID column information once per proxy, so the user id audit columns
        /// can match its width.
        /// </summary>
        internal override void OnBeginTrans(SchemaChangeProxy proxy)
        {
            WORMapper.TransactionContext transaction = WORMapper.TransactionContext.GetTransactionContext(WORMapper.WORMapperBusinessBase<EMPLOYEE>.DatabaseKey);
            if (!proxy.ValueCache.Contains("EMPLOYEEID_INFO"))
            {
                proxy.ValueCache["EMPLOYEEID_INFO"] = WORMapper.DataHelper.GetDataColumnInfo(transaction, "EMPLOYEE", "ID");
            }
        }
        public override void Update(SchemaChangeProxy proxy, WORMapper.TransactionContext transaction)
        {
            if ((Flags & ChangeOption.Fields) != ChangeOption.None)
            {
                // The user id columns take the cached EMPLOYEE ID width, or 12 when the cache has
                // no usable entry. Each nested change follows AddField rules: the table must exist
                // and existing columns are skipped. Each also consumes an ordinal. For example,
                // table TOOLS gains TOOLS_AddDate, TOOLS_AddUID, TOOLS_UpdateDate and
                // TOOLS_UpdateUID.
                int size;
                WORMapper.Util.DataColumnInfo ci = proxy.ValueCache["EMPLOYEEID_INFO"] as WORMapper.Util.DataColumnInfo;
                if (ci != null) size = ci.ColumnSize;
                else size = 12;
                SchemaChange op = null;
                op = new SchemaChange(Table, Table + "_AddDate", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDate, 0, Revision);
                op.Update(proxy, transaction);
                op = new SchemaChange(Table, Table + "_AddUID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, size, Revision);
                op.Update(proxy, transaction);
                op = new SchemaChange(Table, Table + "_UpdateDate", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDate, 0, Revision);
                op.Update(proxy, transaction);
                op = new SchemaChange(Table, Table + "_UpdateUID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, size, Revision);
                op.Update(proxy, transaction);
            }
            if ((Flags & ChangeOption.Setting) != ChangeOption.None)
            {
                // Currently the 'Exists' function doesn't work
                WORMapper.WORMapperBusinessBase<TableAudit>.ExistsCommand exists = new WORMapper.WORMapperBusinessBase<TableAudit>.ExistsCommand();
                // The existence check and the new row both use the proxy's database key and the
                // upper-case table name, so they address matching records.
                if (!exists.ExecuteForType(typeof(TableAudit), proxy.DatabaseKey, Table.ToUpperInvariant()))
                {
                    TableAudit table = WORMapper.WORMapperBusinessBase<TableAudit>.Create();
                    table.OverrideDatabaseKey = proxy.DatabaseKey;
                    table.TableName = Table.ToUpperInvariant();
                    table.TableAuditType = 1; // On
                    table.TableAuditType = (byte)SchemaId;

                    // We assume that the lack of a UniqueName implies future insertion, and try to avoid the 
                    // broken rule when we know there isn't one.
                    // NOTE: It is also possible that the insert compresses and ends up doing nothing...
                    // NOTE: For no-unique upgrade - we assume there is never an UPDATE. Otherwise a broken rule would occur
                    WORMapper.Validation.BrokenRulesAnalyzer.RemoveBrokenRule(table.BrokenRulesCollection, "UniqueName");
                    table.Update(transaction);
                }

            }
        }
        /// <summary>
        /// Replaces the inherited text, which for this script-file form would otherwise fall to the
        /// generic fallback.
        /// </summary>
        public override string Description
        {
            get { return string.Format("Enable auditing support for table '{0}'", Table); }
        }

    }
}
