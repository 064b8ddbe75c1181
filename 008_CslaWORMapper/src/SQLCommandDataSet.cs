using System;
using System.Collections.Generic;
using System.Data;

using Csla;
using Wilson.ORMapper;

namespace Csla.WORMapper
{
    /// <summary>
    /// SQL Data Command object using CSLA command pattern for client/server connectivity.
    /// Produces an SQL value from SQLFilter object, returning a datatable as the result.
    /// </summary>
    /// <remarks>
    /// This class will execute the SQL on either the client or the server as appropriate.
    /// </remarks>
    [Serializable()]
    public class SQLCommandDataSet : SQLCommand<DataSet, SQLCommandDataSet>
    {
        /// <summary>
        /// The result is the whole DataSet, with every table returned.
        /// </summary>
        protected override void DataPortal_Execute()
        {
            TransactionContext trans = TransactionContext.GetTransactionContext(_databaseKey);

            // open a data adapter object, and return a dataset based on the stored
            // procedure call.
            _result = trans.GetDataSet(_sql);
        }
    }

    /// <summary>
    /// SQL Data Command object using CSLA command pattern for client/server connectivity.
    /// Produces an SQL value from SQLFilter object, extracts the first table in the 
    /// dataset, and returns that table as the result of the PortalExecute call.
    /// </summary>
    /// <remarks>
    /// This class will execute the SQL on either the client or the server as appropriate.
    /// </remarks>
    [Serializable()]
    public class SQLCommandDataTable : SQLCommand<DataTable, SQLCommandDataTable>
    {
        /// <summary>
        /// Only the first table is kept. A null or table-less DataSet gives a null result, not an
        /// empty table.
        /// </summary>
        protected override void DataPortal_Execute()
        {
            TransactionContext trans = TransactionContext.GetTransactionContext(_databaseKey);

            // open a data adapter object, and return a dataset based on the stored
            // procedure call.
            DataSet ds = trans.GetDataSet(_sql);

            // extract the first table in the dataset, and clear the dataset.
            if (ds != null && ds.Tables.Count > 0)
                _result = ds.Tables[0];
            else
                _result = null;
        }
    }

    /// <summary>
    /// Helper class used for DataArray - because weird behavior of [serializable]
    /// </summary>
    [Serializable()]
    public class DataArrayRow
    {
        /// <summary>
        /// The setter is internal, so only this assembly fills rows and callers can only read them.
        /// </summary>
        private object[] _data;

        public DataArrayRow(int nSize)
        {
            _data = new object[nSize];
        }

        public object this[int index]
        {
            get { return _data[index]; }
            internal set { _data[index] = value; }
        }
    }

    /// <summary>
    /// Represents a serializable version of a datatable that can
    /// be passed in data portal calls without a need for specialized
    /// type interop
    /// </summary>
    [Serializable()]
    public class DataArray
    {
        private DataArrayRow[] _data;

        /// <summary>
        /// DBNull cells are left as null, so readers test for null, not DBNull. Count is the number
        /// of rows.
        /// </summary>
        public DataArray(DataTable table)
        {
            _data = new DataArrayRow[table.Rows.Count];

            int index = 0;
            foreach (DataRow dr in table.Rows)
            {
                _data[index] = new DataArrayRow(table.Columns.Count);
                for (int nCol = 0; nCol < table.Columns.Count; nCol++)
                {
                    if (!(dr[nCol] is System.DBNull))
                        _data[index][nCol] = dr[nCol];
                }
                index++;
            }
        }

        public DataArrayRow this[int index]
        {
            get { return _data[index]; }
            set { _data[index] = value; }
        }

        public int Count
        {
            get { return _data.Length; }
        }
    }

    /// <summary>
    /// SQL Data Command object using CSLA command pattern for client/server connectivity.
    /// Produces an SQL value from SQLFilter object, and produces a serializable
    /// PRIMITIVE 2D array of values.
    /// </summary>
    /// <remarks>
    /// This class will execute the SQL on either the client or the server as appropriate.
    /// </remarks>
    [Serializable()]
    public class SQLCommandDataArray : SQLCommand<DataArray, SQLCommandDataArray>
    {
        protected override void DataPortal_Execute()
        {
            TransactionContext trans = TransactionContext.GetTransactionContext(_databaseKey);

            // open a data adapter object, and return a dataset based on the stored
            // procedure call.
            DataSet ds = trans.GetDataSet(_sql);

            // extract the first table in the dataset, and clear the dataset.
            if (ds != null && ds.Tables.Count > 0)
                _result = new DataArray(ds.Tables[0]);
            else
                _result = null;
        }
    }

    /// <summary>
    /// Represents a serializable version of a datatable that can
    /// be passed in data portal calls without a need for specialized
    /// type interop
    /// </summary>
    [Serializable()]
    public class DataObjectArray
    {
        private object[,] _data;

        /// <summary>
        /// Indexed as [row, column]. Count gives rows only; the column count is not exposed.
        /// </summary>
        public DataObjectArray(DataTable table)
        {
            _data = new object[table.Rows.Count, table.Columns.Count];

            int index = 0;
            foreach (DataRow dr in table.Rows)
            {
                for (int nCol = 0; nCol < table.Columns.Count; nCol++)
                {
                    if (!(dr[nCol] is System.DBNull))
                        _data[index, nCol] = dr[nCol];
                }
                index++;
            }
        }

        public object this[int row, int column]
        {
            get { return _data[row, column]; }
        }

        public int Count
        {
            get { return _data.GetLength(0); }
        }
    }

    /// <summary>
    /// SQL Data Command object using CSLA command pattern for client/server connectivity.
    /// Produces an SQL value from SQLFilter object, and produces a simple 2D array
    /// of object values.
    /// </summary>
    /// <remarks>
    /// This class will execute the SQL on either the client or the server as appropriate.
    /// </remarks>
    [Serializable()]
    public class SQLCommandDataObjectArray : SQLCommand<DataObjectArray, SQLCommandDataObjectArray>
    {
        protected override void DataPortal_Execute()
        {
            TransactionContext trans = TransactionContext.GetTransactionContext(_databaseKey);

            // open a data adapter object, and return a dataset based on the stored
            // procedure call.
            DataSet ds = trans.GetDataSet(_sql);

            // extract the first table in the dataset, and clear the dataset.
            if (ds != null && ds.Tables.Count > 0)
                _result = new DataObjectArray(ds.Tables[0]);
            else
                _result = null;
        }
    }

    /// <summary>
    /// Represents a serializable version of a datatable that can
    /// be passed in data portal calls without a need for specialized
    /// type interop
    /// </summary>
    [Serializable()]
    public class DataEnumerableObject
    {
        int _columnsCount;
        List<object[]> _list;

        public DataEnumerableObject(DataTable table)
        {
            _columnsCount = table.Columns.Count;
            _list = new List<object[]>(table.Rows.Count);
            foreach (DataRow dr in table.Rows)
                _list.Add(GetObjectFromTableRow(dr));
        }

        /// <summary>
        /// This method will receive an IDataReader like a SqlDataReader, and will behave
        /// differently than the DataTable constructor. The records will be filled in one
        /// at a time instead of loading the entire result set at once. In the case of one record
        /// throwing an exception, that exception will terminate the enumeration and bubble the
        /// exception.
        /// </summary>
        public DataEnumerableObject(IDataReader reader)
        {
            // _columnsCount stays 0 until the first row is read. An empty reader leaves
            // ColumnsCount at 0 and Data empty.
            _list = new List<object[]>();
            while (reader.Read())
                _list.Add(GetObjectFromTableRow(reader));
        }

        private object[] GetObjectFromTableRow(DataRow dr)
        {
            object[] oRet = new object[_columnsCount];
            for (int nCol = 0; nCol < _columnsCount; nCol++)
            {
                if (!(dr[nCol] is System.DBNull))
                    oRet[nCol] = dr[nCol];
            }
            return oRet;
        }

        private object[] GetObjectFromTableRow(IDataReader dr)
        {
            // Fixed from the first row's FieldCount; later rows reuse it.
            if (_columnsCount == 0)
                _columnsCount = dr.FieldCount;
            object[] oRet = new object[_columnsCount];
            for (int nCol = 0; nCol < _columnsCount; nCol++)
            {
                if (!dr.IsDBNull(nCol))
                    oRet[nCol] = dr[nCol];
            }
            return oRet;
        }


        public int ColumnsCount
        {
            get { return _columnsCount; }
        }

        /// <summary>
        /// Returns the internal list itself, so changes made through it show up in this object.
        /// </summary>
        public List<object[]> Data
        {
            get { return _list; }
        }

        public int Count
        {
            get { return _list.Count; }
        }
    }

    [Serializable()]
    public class SQLCommandDataEnumerableObject : SQLCommand<IEnumerable<object[]>, SQLCommandDataEnumerableObject>
    {
        protected override void DataPortal_Execute()
        {
            TransactionContext trans = TransactionContext.GetTransactionContext(_databaseKey);

            // open a data adapter object, and return a dataset based on the stored
            // procedure call.
            DataSet ds = trans.GetDataSet(_sql);

            // extract the first table in the dataset, and clear the dataset.
            if (ds != null && ds.Tables.Count > 0)
            {
                DataEnumerableObject deo = new DataEnumerableObject(ds.Tables[0]);
                // Only the row list is returned, so the column count is lost.
                _result = deo.Data;
            }
            else
                _result = null;
        }
    }

    [Serializable()]
    public class SQLDataListParams : ReadOnlyBase<SQLDataListParams>
    {
        /// <summary>
        /// Fixed to "Base", so this class always reads from that database key.
        /// </summary>
        private string _databaseKey = "Base";

        // List of Output Parameters
        List<object[]> _dataList;

        protected override void DataPortal_Fetch(object criteria)
        {
            TransactionContext trans = TransactionContext.GetTransactionContext(_databaseKey);
            IDataReader dr = null;
            // Accepts SQLFilterBuilder, ObjectQueryCriteria or a string, and any other type
            // throws. Null criteria reaches criteria.ToString() and throws NullReferenceException
            // instead.
            if (criteria is SQLFilterBuilder)
            {
                SQLFilterBuilder filter = (SQLFilterBuilder)criteria;
                if (filter.Parameters == null)
                    dr = trans.GetDataReader(filter.ToString());
                else
                    dr = trans.GetDataReader(filter.GetFilterString(), filter.Parameters);
            }
            else if (criteria is ObjectQueryCriteria)
            {
                ObjectQueryCriteria query = (ObjectQueryCriteria)criteria;
                if (query.Parameters == null)
                    dr = trans.GetDataReader(query.WhereClause);
                else
                    dr = trans.GetDataReader(query.WhereClause, query.Parameters);
            }
            else if (criteria is string)
            {
                dr = trans.GetDataReader((string)criteria);
            }
            else
                throw new System.InvalidProgramException("Unsupported criteria type - " + criteria.ToString());

            // Load the returned records and column values into an array.
            // Use DataEnumerableObject to handle loading the data into an array, rather
            // than implementing a custom data loader here.
            if (dr != null)
            {
                // Every row is copied into memory before the reader is disposed, and disposal
                // still happens if a row throws.
                using (dr)
                {
                    DataEnumerableObject deo = new DataEnumerableObject(dr);
                    _dataList = deo.Data;
                }
            }
            else
                _dataList = null;
        }

        public static List<object[]> Execute(SQLFilterBuilder filter)
        {
            return DataPortal.Fetch<SQLDataListParams>(filter)._dataList;
        }

        /// <summary>
        /// With no parameters the text is sent as a plain string; otherwise it is wrapped in a
        /// SQLFilterBuilder. A null paramList throws on Length.
        /// </summary>
        public static List<object[]> Execute(string sql, params object[] paramList)
        {
            SQLDataListParams dlp;
            if (paramList.Length == 0)
                dlp = DataPortal.Fetch<SQLDataListParams>(sql);
            else
            {
                SQLFilterBuilder filter = new SQLFilterBuilder(sql, paramList);
                dlp = DataPortal.Fetch<SQLDataListParams>(filter);
            }
            return dlp._dataList;
        }
    }

    /// <summary>
    /// SQL Scalar Command object using CSLA command pattern for client/server connectivity.
    /// Makes use of explicit parameter list instead of the SQLFilter.
    /// </summary>
    /// <remarks>
    /// This class will execute the SQL on either the client or the server as appropriate.
    /// </remarks>
    [Serializable()]
    public class SQLCommandScalarParams<T> : SQLCommand<object, SQLCommandScalarParams<T>> where T : WORMapperBusinessBase<T>
    {
        private object[] _parameters;

        /// <summary>
        /// The placeholders {0}, {1}… in sql stand for these parameters in order. T only supplies
        /// the mapped type for ExecuteScalar.
        /// </summary>
        protected SQLCommandScalarParams(string sql, string databaseKey,
           params object[] parameters)
           : base(sql, databaseKey)
        {
            _parameters = parameters;
        }

        public static object Execute(string sqlText, string databaseKey, params object[] parameters)
        {
            SQLCommandScalarParams<T> cmd = new SQLCommandScalarParams<T>(sqlText, databaseKey, parameters);
            cmd = DataPortal.Execute<SQLCommandScalarParams<T>>(cmd);
            return cmd._result;
        }

        public override string ToString()
        {
            return SQLFilterBuilder.GetNativeSQLString(_sql, _parameters);
        }

        protected override void DataPortal_Execute()
        {
            TransactionContext trans = TransactionContext.GetTransactionContext(_databaseKey);

            Internals.QueryHelper helper = Internals.QueryHelper.CreateForParameterizedSQL(typeof(T),
                trans.ObjectSpace, _sql, _parameters);
            // The whole formatted statement is passed as the where clause text, with its generated
            // parameters.
            _result = trans.ExecuteScalar(typeof(T), helper.WhereClause, helper.Parameters);
        }
    }

    /// <summary>
    /// SQL Scalar Command object using CSLA command pattern for client/server connectivity.
    /// Produces a single value from SQL built with SQLFilter.
    /// </summary>
    /// <remarks>
    /// This class will execute the SQL on either the client or the server as appropriate.
    /// </remarks>
    [Serializable()]
    public class SQLCommandScalar<T, V> : CommandBase where T : WORMapperBusinessBase<T>
    {
        // List of Input Parameters
        private string _fieldName;
        private string[] _filterFieldNames;
        private object[] _filterFieldValues;

        // List of Output Parameters
        private V _result;

        // front doors...
        public static V Execute(string fieldName, object keyValue)
        {
            // Filters on T's primary key column.
            return Execute(fieldName, WORMapperBusinessBase<T>.PrimaryKey, keyValue);
        }

        public static V Execute(string fieldName, string filterField, object filterValue)
        {
            string[] names = new string[] { filterField };
            return Execute(fieldName, names, new object[] { filterValue });
        }

        public static V Execute(string fieldName, string[] filterFields, object[] filterValues)
        {
            // The object initializer fills the private fields before the portal call, and they
            // travel with the serialized command.
            SQLCommandScalar<T, V> result = DataPortal.Execute<SQLCommandScalar<T, V>>(new SQLCommandScalar<T, V>()
            {
                _fieldName = fieldName,
                _filterFieldNames = filterFields,
                _filterFieldValues = filterValues
            });
            return result._result;
        }

        /// <summary>
        /// Only for display. It uses the type name as the table and inlines the values unquoted,
        /// while DataPortal_Execute uses the mapped table name and parameters.
        /// </summary>
        public override string ToString()
        {
            SQLFilterBuilder select = new SQLFilterBuilder();
            select.Append("SELECT ");
            select.Append(_fieldName);
            select.Append(" FROM ");
            select.Append(typeof(T).Name);
            select.Append(" WHERE ");
            for (int i = 0; i < _filterFieldNames.Length; i++)
            {
                if (i > 0)
                    select.Append(" AND ");
                select.Append(_filterFieldNames[i]);
                select.AppendFormat("={0}", _filterFieldValues[i]);
            }

            return select.ToString();
        }

        protected override void DataPortal_Execute()
        {
            TransactionContext trans = TransactionContext.GetTransactionContext(WORMapperBusinessBase<T>.DatabaseKey);

            Internals.QueryHelper helper = Internals.QueryHelper.CreateForSelect(typeof(T), trans.ObjectSpace,
                _fieldName, _filterFieldNames, _filterFieldValues);
            object oRetObj = helper.Select(trans);
            // The raw scalar is converted to V through DataHelper.GetValueOrDefault.
            _result = Csla.WORMapper.DataHelper.GetValueOrDefault<V>(oRetObj);
        }
    }

    /// <summary>
    /// SQL Command object using CSLA command pattern for client/server connectivity.
    /// Produces a number.
    /// </summary>
    /// <remarks>
    /// This class will execute the SQL on either the client or the server as appropriate.
    /// If the command is being executed on the server, it will use a direct data connection,
    /// bypassing the DAB.
    /// It should only be used when a client specifically cannot use the DAB for a particular
    /// reason.
    /// </remarks>
    [Serializable()]
    public class SQLCommand : SQLCommand<int, SQLCommand>
    {
        protected override void DataPortal_Execute()
        {
            // Goes straight to the object space instead of a TransactionContext; the result is
            // ExecuteCommand's integer return value.
            ObjectSpace os = Cfg.GetObjectSpace(_databaseKey);
            _result = os.ExecuteCommand(_sql);
        }
    }

    /// <summary>
    /// SQL Scalar Command object using CSLA command pattern for client/server connectivity.
    /// </summary>
    /// <remarks>
    /// This class will execute the SQL on either the client or the server as appropriate.
    /// If the command is being executed on the server, it will use a direct data connection,
    /// bypassing the DAB.
    /// It should only be used when a client specifically cannot use the DAB for a particular
    /// reason.
    /// </remarks>
    [Serializable()]
    public class SQLCommandScalar : SQLCommand<object, SQLCommandScalar>
    {
        public SQLCommandScalar()
        {
        }

        protected SQLCommandScalar(string sql, string databaseKey)
            : base(sql, databaseKey)
        {
        }

        public static object Execute(string sqlText, string databaseKey)
        {
            // Delegates to the generic base Execute, with this class as the command type.
            return SQLCommand<object, SQLCommandScalar>.Execute(sqlText, databaseKey);
        }

        protected override void DataPortal_Execute()
        {
            TransactionContext trans = TransactionContext.GetTransactionContext(_databaseKey);
            _result = trans.ExecuteScalar(_sql);
        }

        public override string ToString()
        {
            return this._sql;
        }
    }
}
