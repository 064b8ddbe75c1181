/*
 * Runs SQL text through the CSLA data portal. The generic SQLCommand base creates V with a
 * possibly non-public parameterless constructor, stores the SQL and database key, and returns the
 * _result written by V's DataPortal_Execute. SQLCommandParams and SQLCommandScalarStringParams
 * build themselves directly with positional parameters. On the portal side they look up the
 * TransactionContext for their key and return either an int from ExecuteCommand or a scalar
 * converted to string.
 */
using System;
using Csla;

namespace Csla.WORMapper
{
    /// <summary>
    /// Suport base for a custom CSLA-style command with SQL specified as query parameter
    /// </summary>
    [Serializable()]
    public class SQLCommand<T, V>: CommandBase
        where V: SQLCommand<T, V>
    {
        protected string _sql;
        protected internal T _result;
        protected string _databaseKey;

        /// <summary>
        /// Gives an empty SQL string and the "Base" key; Execute overwrites both.
        /// </summary>
        protected SQLCommand()
            :this(string.Empty, "Base")
        {
        }

        protected SQLCommand(string sql, string databaseKey)
        {
            _sql = sql;
            this._databaseKey = databaseKey;
        }

        public static T Execute(string sqlText)
        {
            return Execute(sqlText, "Base");
        }

        public static T Execute(string sqlText, string databaseKey)
        {
            // The true argument lets Activator use a non-public constructor, such as the protected
            // one above.
            V command = Activator.CreateInstance(typeof(V), true) as V; 
            command._databaseKey = databaseKey;
            command._sql = sqlText;
            V result = DataPortal.Execute<V>(command);
            return result._result;
        }

        /// <summary>
        /// Returns the raw SQL without any parameter values.
        /// </summary>
        public override string ToString()
        {
            return _sql;
        }

        protected override void DataPortal_Execute()
        {
            throw new NotImplementedException("Method DataPortal_Execute() must be implemented in derived class");
        }
    }

    [Serializable()]
    public class SQLCommandParams: SQLCommand<int, SQLCommandParams>
    {
        /// <summary>
        /// Positional values for the SQL; passed unchanged to ExecuteCommand and to
        /// SQLFilterBuilder for ToString.
        /// </summary>
        private object[] _parameters;

        protected SQLCommandParams(string sql, string databaseKey, params object[] parameters)
            : base(sql, databaseKey)
        {
            _parameters = parameters;
        }

        public static int Execute(string sqlText, params object[] parameters)
        {
            // Uses the "Base" database key. ExecuteEx takes the key first so a string parameter
            // is not mistaken for a key.
            return ExecuteEx("Base", sqlText, parameters);
        }

        public static int ExecuteEx(string databaseKey, string sqlText, params object[] parameters)
        {
            // Constructed directly, so the parameter array reaches the protected constructor.
            SQLCommandParams command = new SQLCommandParams(sqlText, databaseKey, parameters);
            SQLCommandParams result = DataPortal.Execute<SQLCommandParams>(command);
            return result._result;
        }

        protected override void DataPortal_Execute()
        {
            TransactionContext tc = TransactionContext.GetTransactionContext(_databaseKey);
            _result = tc.ExecuteCommand(_sql , _parameters);
        }

        /// <summary>
        /// Renders the SQL together with its parameters by way of
        /// SQLFilterBuilder.GetNativeSQLString.
        /// </summary>
        public override string ToString()
        {
            return SQLFilterBuilder.GetNativeSQLString(_sql, _parameters);
        }
    }

    [Serializable()]
    public class SQLCommandScalarStringParams : SQLCommand<string, SQLCommandScalarStringParams>
    {
        private object[] _parameters;

        protected SQLCommandScalarStringParams(string sql, string databaseKey, params object[] parameters)
            : base(sql, databaseKey)
        {
            _parameters = parameters;
        }

        static public string Execute(string sqlText, params object[] parameters)
        {
            return ExecuteEx("Base", sqlText, parameters);
        }

        static public string ExecuteEx(string databaseKey, string sqlText, params object[] parameters)
        {
            SQLCommandScalarStringParams command = new SQLCommandScalarStringParams(sqlText, databaseKey, parameters);
            SQLCommandScalarStringParams result = DataPortal.Execute<SQLCommandScalarStringParams>(command);
            return result._result;
        }
        public override string ToString()
        {
            return SQLFilterBuilder.GetNativeSQLString(_sql, _parameters);
        }

        protected override void DataPortal_Execute()
        {
            TransactionContext tc = TransactionContext.GetTransactionContext(_databaseKey);
            // The SQL and parameters go through QueryHelper against the context's object space,
            // and its WhereClause and Parameters are what ExecuteScalar receives.
            Internals.QueryHelper qh = Internals.QueryHelper.CreateForParameterizedSQL(null, tc.ObjectSpace, _sql, _parameters);
            object rslt = tc.ExecuteScalar(null, qh.WhereClause, qh.Parameters);
            // A null or DBNull scalar becomes String.Empty; any other value uses its ToString, so
            // a numeric 42 returns "42".
            if (rslt != null && rslt != DBNull.Value)
            {
                _result = rslt.ToString();
            }
            else
                _result = String.Empty;
        }
    }
}
