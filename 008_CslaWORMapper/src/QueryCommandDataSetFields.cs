/*
 * Runs a query through the CSLA data portal and returns its first result table, optionally limited
 * to named fields. The static Execute overloads build ObjectQueryCriteria from a filter string, a
 * SQLFilterBuilder or existing criteria. They resolve the database key from the criteria's data
 * object type and send the command. DataPortal_Execute then runs the query with that key and the
 * field list.
 */
using System;
using Csla;
using System.Data.SqlClient;
using Wilson.ORMapper;
using Csla.WORMapper;
using Wilson.ORMapper.Internals;
using System.Data;
using Csla.WORMapper.Util;

namespace Csla.WORMapper
{
	/// <summary>
    /// Command for returning a DataTable with the specified fields
	/// </summary>
	[Serializable()]
    public class QueryCommandDataSetFields : CommandWithArg<DataTable, QueryCommandDataSetFields, ObjectQueryCriteria>
	{
        string[] _fields;

        protected QueryCommandDataSetFields(ObjectQueryCriteria criteria, string databaseKey) : this(criteria, databaseKey, null) { }
        protected QueryCommandDataSetFields(ObjectQueryCriteria criteria, string databaseKey, string[] fields)
            : base(databaseKey, criteria)
        {
            _fields = fields;
        }

        public static DataTable Execute(ObjectQueryCriteria criteria)
        {
            return Execute(criteria, null);
        }
        /// <summary>
        /// Passing null, as the single-argument overload does, leaves _fields null, so the server
        /// calls GetDataSet without a field list.
        /// </summary>
        public static DataTable Execute(ObjectQueryCriteria criteria, params string[] fields)
        {
			string databaseKey = Cfg.GetDatabaseKey(criteria.DataObjectType);
			
            QueryCommandDataSetFields command = new QueryCommandDataSetFields(criteria, databaseKey, fields);

            // DataPortal.Execute returns the command instance that ran, which may be a copy sent
            // back from the server, so the result is read from the returned object.
            command = DataPortal.Execute<QueryCommandDataSetFields>(command);
            return command._result;
        }

        public static DataTable Execute<V>(SQLFilterBuilder filter, string sortClause, params string[] fields) where V : WORMapperBusinessBase<V> {
            // Nesting the criteria in WORMapperReadOnlyListBase<V> makes that list type the
            // ObjectType, from which DataObjectType and the database key are derived.
            return Execute(new WORMapperReadOnlyListBase<V>.Criteria(filter.GetFilterString(), sortClause) { Parameters = filter.Parameters }, fields);
        }
        public static DataTable Execute<V>(string[] fields, string filter, string sortClause, params object[] parameters) where V : WORMapperBusinessBase<V>
        {
            return Execute(new WORMapperReadOnlyListBase<V>.Criteria(filter, sortClause) { Parameters = parameters }, fields);
        }
        public static DataTable Execute<V>(string field, string filter, string sortClause, params object[] parameters) where V : WORMapperBusinessBase<V>
        {
            return Execute<V>(new string[] { field }, filter, sortClause, parameters);
        }

        #region Server-side code

        /// <summary>
        /// Called by the server-side DataPortal to run the query and load the result table.
        /// </summary>
        protected override void DataPortal_Execute()
		{
            TransactionContext context = TransactionContext.GetTransactionContext(_databaseKey);
            DataSet ds;

            if (_fields == null)
                ds = context.GetDataSet(_arg);
            else
                ds = context.GetDataSet(_arg, _fields);

            // A null DataSet, or one with no tables, yields a null result rather than an
            // exception; extra tables are ignored.
            if (ds != null && ds.Tables.Count>0)
                _result = ds.Tables[0];
            else
                _result = null;
        }
        #endregion
    }
}
