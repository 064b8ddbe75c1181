using System;
#if NET20
#endif
using System.Security.Principal;
using Csla;
using System.Data.SqlClient;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.WORMapper.Internals;

namespace Csla.WORMapper {
	/// <summary>
    /// This class is used for native SQL text statements, returning scalar value.
	/// </summary>
	[Serializable()]
    public class SQLCommandScalarParamsEx<V> : SQLCommand<V?, SQLCommandScalarParamsEx<V>> where V : struct
	{
        object[] _parameters;
        protected internal SQLCommandScalarParamsEx(string sql, string databaseKey, params object[] parameters) : base(sql, databaseKey) { 
            _parameters = parameters;
        }

        public static V ExecuteScalar(string sqlText, params object[] parameters)
        {
            V? result = Execute(sqlText, parameters);
            if (!result.HasValue || !result.HasValue)
                return default(V);
            else
                return result.Value;
        }

        public static V? Execute(string sqlText, params object[] parameters) {
            return ExecuteEx("Base", sqlText, parameters);
        }

        public static V? ExecuteEx(string databaseKey, string sqlText, params object[] parameters) {
            SQLCommandScalarParamsEx<V> command = new SQLCommandScalarParamsEx<V>(sqlText, databaseKey, parameters); 

            command = DataPortal.Execute<SQLCommandScalarParamsEx<V>>(command);
            return command._result;
        }

        #region Server-side code

        /// <summary>
        /// Called by the server-side DataPortal to run the statement and load the scalar result.
        /// </summary>
		protected override void DataPortal_Execute()
		{
			TransactionContext context = TransactionContext.GetTransactionContext(_databaseKey);
            QueryHelper helper = QueryHelper.CreateForParameterizedSQL(null, context.ObjectSpace, _sql, _parameters);
            object value = context.ExecuteScalar(null, helper.WhereClause, helper.Parameters);

			_result = null;
			if (value != null && value != DBNull.Value) {
                _result = (V)Convert.ChangeType(value, typeof(V));
			}
		}
		#endregion

        public override string ToString()
        {
            return Csla.WORMapper.SQLFilterBuilder.GetNativeSQLString(_sql, _parameters);
        }
    }
}
