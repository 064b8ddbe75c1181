using System;
#if NET20
#endif
using Csla.WORMapper;
using Csla.WORMapper.Util;
using System.Data;

namespace Csla.WORMapper
{
	/// <summary>
	/// This class is used for native SQL text statements, returning a DataTable object
	/// </summary>
	[Serializable()]
	public class SQLCommandDataTableParams : SQLCommand<DataTable, SQLCommandDataTableParams>
	{
        private object[] _parameters;
        protected SQLCommandDataTableParams(string sql, string databaseKey, params object[] parameters) : base(sql, databaseKey) {
            _parameters = parameters;
        }

        public static DataTable Execute(string sqlText, string databaseKey, params object[] parameters)
		{
            SQLCommandDataTableParams command = new SQLCommandDataTableParams(sqlText, databaseKey, parameters);
            command = DataPortal.Execute<SQLCommandDataTableParams>(command);
            return command._result;
		}

        #region Server-side code

        /// <summary>
        /// Called by the server-side DataPortal to run the statement and load the result table.
        /// </summary>
		protected override void DataPortal_Execute()
		{
			TransactionContext context = TransactionContext.GetTransactionContext(_databaseKey);
			DataSet ds = context.GetDataSet(_sql, _parameters);
			
			if (ds != null && ds.Tables.Count>0)
				_result = ds.Tables[0];
			else
				_result = null;
		}
		#endregion


        public override string ToString()
        {
            return Csla.WORMapper.SQLFilterBuilder.GetNativeSQLString(_sql, _parameters);
        }
	}
}
