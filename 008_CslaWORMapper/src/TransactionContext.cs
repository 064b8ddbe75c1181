using System;
using System.Collections.Generic;
using System.Data;
using Wilson.ORMapper;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Threading;
using ValviVik.CribMaster.Util;
using Parameter = Wilson.ORMapper.Internals.Parameter;

namespace Csla.WORMapper
{
    /// <remarks>
    /// TransactionContext attaches itself to the current leaf of the current localContext object.
    /// When a Child transaction is created it creates its own objectSpace and attaches it to the current
    /// It is important therefore that a Child Transaction clone itself at the time that the nested Transaction context is created
    /// since the cloning operation is executed after the current Transaction context has been installed in the CallContext
    /// Further calls are correctly redirected to the Child Object Space until the transaction context is removed
    /// From the CallContext.
    /// When the child transaction releases the pointer to the Child ObjectSpace allowing it to revert to the original object space
    /// An advantage of this process is that an unspecified number of nested transaction levels can be supported
    /// and calls to any provider will automatically route themselves to the current level
    /// </remarks>
    public class TransactionContext : IDisposable
    {
        private ObjectSpace _objectSpace;
        private Transaction _transaction;
        private string _databaseKey;
        private int _threadId;
        private DateTime _startTime;
        private static ListDictionary _nullContextList;
        private List<TransactionContext> _enlisted;

        /// <summary>
        /// Gets/sets the object space used by this context
        /// </summary>
        public ObjectSpace ObjectSpace
        {
            get { return _objectSpace; }
            set { _objectSpace = value; }
        }

        /// <summary>
        /// Gets the database key of this context
        /// </summary>
        public string DatabaseKey
        {
            get { return _databaseKey; }
        }

        /// <summary>
        /// Gets the database provider of the object space
        /// </summary>
        public Provider DatabaseType
        {
            get { return _objectSpace.Context.Provider.Provider; }
        }

        /// <summary>
        /// Creates a new isolated transaction context for the database key
        /// </summary>
        public TransactionContext(string databaseKey)
            : this(databaseKey, Cfg.GetObjectSpace(databaseKey), IsolationType.Isolated)
        {
        }

        private TransactionContext(string databaseKey, ObjectSpace objectSpace)
            : this(databaseKey, objectSpace, IsolationType.Automatic)
        {
        }

        /// <summary>
        /// Isolated contexts, and every context created on the server, take the object space's
        /// isolated context, so their work does not mix with the shared object space.
        /// </summary>
        private TransactionContext(string databaseKey, ObjectSpace objectSpace, IsolationType isolationType)
        {
            _databaseKey = databaseKey;
            if (isolationType == IsolationType.Isolated || ApplicationContext.ExecutionLocation == ApplicationContext.ExecutionLocations.Server)
                _objectSpace = objectSpace.IsolatedContext;
            else
                _objectSpace = objectSpace;
        }

        /// <summary>
        /// The lazy creation here is not locked, so two threads arriving first could each create a
        /// list; only RegisterTransactionContext takes a lock on the list.
        /// </summary>
        private static ListDictionary NullContextList
        {
            get
            {
                if (_nullContextList == null)
                    _nullContextList = new ListDictionary();
                return _nullContextList;
            }
        }

        internal static void RemoveTransactionContext(string databaseKey)
        {
            NullContextList.Remove(databaseKey);
        }

        /// <summary>
        /// Any earlier shared context for the key is removed first, because ListDictionary.Add
        /// throws on a duplicate key.
        /// </summary>
        internal static void RegisterTransactionContext(string databaseKey, ObjectSpace objectSpace)
        {
            lock (NullContextList)
            {
                NullContextList.Remove(databaseKey);
                // The shared context keeps the object space it was given as is, since the Shared
                // type is neither Isolated nor Automatic; on the server the constructor still
                // switches it to the isolated context.
                NullContextList.Add(databaseKey, new TransactionContext(databaseKey, objectSpace, IsolationType.Shared));
            }
        }

        /// <summary>
        /// Returns the active transaction context for the database key, or the shared context when no transaction is active
        /// </summary>
        public static TransactionContext GetTransactionContext(string databasekey)
        {
            // An active transaction in the local context takes priority over the shared context
            // for the same key.
            TransactionContext context = GetCurrentTransaction(databasekey);
            if (context == null)
            {
                context = (TransactionContext)NullContextList[databasekey];
                if (context == null)
                {
                    // Called only for its side effect: fetching the object space is expected to
                    // register the shared context, so the lookup is retried afterwards.
                    Cfg.GetObjectSpace(databasekey);
                    context = (TransactionContext)NullContextList[databasekey];
                }
            }
            if (context == null)
                throw new InvalidOperationException(string.Format("Transaction context not initialized for database key '{0}'", databasekey));
            return context;
        }

        /// <summary>
        /// Gets the open transaction of this context
        /// </summary>
        public Transaction Transaction
        {
            get { return _transaction; }
        }

        /// <summary>
        /// Gets whether a transaction is active for the database key of this context
        /// </summary>
        public bool TransactionInProgress
        {
            // False both when this is the shared context and when CurrentTransaction falls back to
            // it because nothing is attached.
            get { return CurrentTransaction != NullTransaction; }
        }

        /// <summary>
        /// Gets the database provider
        /// </summary>
        public Provider Provider
        {
            get { return ObjectSpace.Context.Provider.Provider; }
        }

        public bool IsAccessDatabase()
        {
            return Provider == Provider.Access;
        }

        public bool IsOracleDatabase()
        {
            // The raw values 6 and 5 below are provider values with no named member used here;
            // they are matched as they stand.
            return Provider == Provider.Oracle || Provider == (Provider)6;
        }

        public bool IsSQLDatabase()
        {
            return Provider == Provider.MsSql || Provider == (Provider)5;
        }

        #region Event Service

        /// <summary>
        /// Enumeration specifying managed transaction types
        /// </summary>
        public enum TransactionType
        {
            /// <summary>
            /// Managed transaction begin
            /// </summary>
            Begin,
            /// <summary>
            /// Managed transaction commitment
            /// </summary>
            Commit,
            /// <summary>
            /// Managed transaction rollback
            /// </summary>
            Rollback
        }
        
        /// <summary>
        /// Payload class for a Transaction Event
        /// </summary>
        public class TransactionEventArgs 
        {
            #region public ctor

            /// <summary>
            /// Ctor for the TransactionEventArgs payload
            /// </summary>
            public TransactionEventArgs(TransactionContext context, TransactionType type)
            {
                Context = context;
                TransType = type;
            }

			#endregion

			#region public API

			/// <summary>
			/// Gets/sets the context that triggered the event
			/// </summary>
			public TransactionContext Context { get; protected set; }

			/// <summary>
			/// Gets/sets the transaction type which triggered the event
			/// </summary>
			public TransactionType TransType { get; protected set; }
			#endregion

		}
        /// <summary>
        /// Delegate for managed transaction events
        /// </summary>
        public delegate void TransactionEventHandler(object sender, TransactionEventArgs args);
        
        private static TransactionEventHandler _transactionEventHandler;
  
        /// <summary>
        /// Public event for notification of transaction events
        /// </summary>
        public static event TransactionEventHandler TransactionEvent
        {
              
            // Lock-free add: combine against a snapshot and retry until no other thread has
            // replaced the handler in between.
            add
            {

                // "Interlocked.CompareExchange" safely combines (adds) a delegate
                // to the TransactionEvent event. 

                TransactionEventHandler _temp2;
                TransactionEventHandler _temp1 = _transactionEventHandler;
                do
                {
                    _temp2 = _temp1;
                    TransactionEventHandler _temp3 = (TransactionEventHandler)System.Delegate.Combine(_temp2, value);
                    // CompareExchange returns the value it found; if that differs from the
                    // snapshot another thread changed the handler, so the loop retries with the
                    // new value.
                    _temp1 = System.Threading.Interlocked.CompareExchange(ref _transactionEventHandler, _temp3, _temp2);
                }
                while (_temp1 != _temp2);
            }

            remove
            {
                TransactionEventHandler _temp2;
                TransactionEventHandler _temp1 = _transactionEventHandler;
                do
                {
                    _temp2 = _temp1;
                    TransactionEventHandler _temp3 = (TransactionEventHandler)System.Delegate.Remove(_temp2, value);
                    _temp1 = System.Threading.Interlocked.CompareExchange(ref _transactionEventHandler, _temp3, _temp2);
                }
                while (_temp1 != _temp2);
            }

        }

        #endregion

		/// <summary>
		/// Callbacks run at begin, commit and rollback; a callback that returns true is removed,
		/// and one that returns false stays for the next event.
		/// </summary>
		List<Func<TransactionType, bool>> _callbackList;

		public void QueueCallback(Func<TransactionType, bool> callback)
		{
			Cfg.NotAllowedOnClient();
			// Callbacks cannot be queued on the shared context because it never begins, commits or
			// rolls back.
			if (this == NullTransaction)
				throw new InvalidOperationException("Cannot do transactions on this transaction context");
			if (_callbackList == null)
				_callbackList = new List<Func<TransactionType, bool>>();
			_callbackList.Add(callback);
		}

		private void ProcessCallbackList(TransactionType type)
		{
			if (_callbackList != null)
			{
				int i = 0;
				// The index advances only when nothing was removed, so the item that shifts into
				// the removed slot is not skipped.
				while (i < _callbackList.Count)
				{
					if (_callbackList[i].Invoke(type))
						_callbackList.RemoveAt(i);
					else i++;
				}
			}
		}
        /// <summary>
        /// Begins a new transaction using the default isolation level (ReadCommitted) determined by the database provider
        /// </summary>
        /// <remarks>
        /// To begin a transaction you must obtain an instance of TransactionContext using the GetTransactionContext method first.
        /// Use the returned instance to get a new Transaction specific context to allow the framework to support distributed transactions.
        /// </remarks>
        /// <example>
        /// foo = GetTransactionContext(DatabaseKey);
        /// foo.BeginTransaction();
        /// .. do stuff
        /// foo.Commit()
        /// </example>
        public void BeginTrans()
        {
          

            try
            {
                // The shared context must never hold a transaction, because every caller without a
                // transaction of its own falls back to it.
                if (this == NullTransaction)
                    throw new InvalidOperationException("Cannot do transactions on this transaction context");

                // A transaction still open means a Commit or Rollback was missed; it is rolled
                // back before the error so the connection is not left in a pending state.
                if (_transaction != null)
                {
                    // Previous transaction was left open
                    Rollback();

                    throw new InvalidOperationException("Invalid attempt to open nested transaction detected. Previous transaction has been rolled back");
                }

				// create a new transaction (rejoining these two lines causes BC30518 on VS2003)
                _transaction = _objectSpace.BeginTransaction(DatabaseHelper.MinTransactionIsolationLevel(_objectSpace));
              
				// begin using this transaction
                AttachContext();
                ProcessCallbackList(TransactionType.Begin);

                // The start time is used only for the elapsed-time trace written on commit.
                _startTime = DateTime.Now;
            }
            catch (Exception)
            {
                // Clears the local context slot and the thread owner so that a failed begin cannot
                // block later attaches.
                DetachContext();
                throw;
            }

        }
		/// <summary>
		/// Commits changes to the database
		/// </summary>
		/// <remarks>
		/// This commits all changes that were pending in the current transaction.  If the application is not in a transaction
		/// (if BeginTransaction() was not called) this has no affect.
		/// </remarks>
		public void Commit()
		{
            TransactionContext mt;

            // Enlisted contexts are committed in reverse order of enlistment, before this one. If
            // one of them fails, this transaction is not committed and stays open.
            if (_enlisted != null)
            {
                while (_enlisted.Count > 0)
                {
                    mt = _enlisted[_enlisted.Count - 1];
                    _enlisted.RemoveAt(_enlisted.Count - 1);
                    mt.Commit();
                }
            }
			try
			{
				// Throws NullReferenceException when no transaction was begun; the finally block
				// still detaches.
				_transaction.Commit();
				
				TimeSpan elapsed = DateTime.Now - _startTime;

				Debug.WriteLine(string.Format("Transaction elapsed time: {0} [{1}]", elapsed, _databaseKey));

				_startTime = DateTime.Now;

				ProcessCallbackList(TransactionType.Commit);
			}
			finally
			{
				// Cleared whether or not the commit succeeded, so a failed commit cannot be
				// committed or rolled back a second time through this context.
				_transaction = null;
				DetachContext();
			}
		}
		/// <summary>
		/// Aborts the current transaction undoing all changes made to the database
		/// </summary>
		/// <remarks>
		/// This undoes all changes that were pending in the current transaction.  If the application is not in a transaction
		/// (if BeginTransaction() was not called) this has no affect.
		/// If an error occurs while attempting to roll back changes in an enlisted transaction this error is swallowed and ignored.
		/// </remarks>
		public void Rollback()
		{
            TransactionContext mt;

			
			try
			{
                if (_transaction != null)
                {
                    // Enlisted rollbacks run first and their failures are ignored, so one broken
                    // enlistment cannot stop this rollback.
                    if (_enlisted != null)
                    {
                        while (_enlisted.Count > 0)
                        {
                            mt = _enlisted[_enlisted.Count - 1];
                            _enlisted.RemoveAt(_enlisted.Count - 1);
                            try
                            {
                                mt.Rollback();
                            }
                            catch (Exception)
                            {
                                // Don't care about the outcome, we are rolling back anyway
                            }
                        }
                    }
				
					// Rollback database changes
					_transaction.Rollback();

					// Unlike Commit, a rollback raises the static TransactionEvent, and exceptions
					// from its handlers are swallowed.
					if (_transactionEventHandler != null)
					{
						try
						{
							_transactionEventHandler.Invoke(this, new TransactionEventArgs(this, TransactionType.Rollback));
						}
						catch 
						{
							// Any handled exceptions that arise during the process of handling the rollback notification
							// transaction event arguments are not reported back to the sender
						}
					}
					ProcessCallbackList(TransactionType.Rollback);

				}
			}
			finally
			{

				// The transaction is disposed even when the rollback throws; the context is then
				// detached.
				if (_transaction != null)
				{
					_transaction.Dispose();
					_transaction = null;
				}
				DetachContext();
			}
		}
        /// <summary>
        /// Aborts the current transaction using the root cause exception
        /// </summary>
        /// <remarks>
        /// Calls the generic Rollback method which undoes all changes that were pending in the current transaction.  
        /// If the application is not in a transaction (if BeginTransaction() was not called) this has no affect.
        ///  If an error occurs while performing the rollback, it is logged together with the exception e
        ///  and the rollback error is rethrown.
        /// </remarks>
        public void Rollback(Exception e)
        {
            try
            {
                if (_transaction != null)
                    Rollback();
            }
            catch (Exception)
            {
                // Logs the original exception e because the rollback failure rethrown next would
                // otherwise hide it.
                Cfg.Logger.Error("Failure occurred in transaction rollback after following exception:", e);
                throw;
            }
        }
        /// <summary>
        /// Joins a nested transaction to a transaction in progress in another context
        /// </summary>
        /// <remarks>
        /// Attempts to join an existing transaction in progress held by context. If no transaction is in progress
        /// starts a new transaction in the designated context. Once this method has been called the primary transaction owner
        /// must ensure it has begun a new transaction and retrieved the active transaction object with the GetTransactionContext
        /// call before using the Enlist method.
        /// 
        /// The active reference is compared to the primary transaction context to help eliminate cases of invalid 
        /// nested transaction in order to prevent incorrect operation.
        /// 
        /// This method may not be used from client and uses CallContext methods.
        /// 
        /// After calling this method, the caller MUST call GetTransactionContext. Call this method again after
        /// checking <see cref="TransactionInProgress" /> property. If the property is true, the first call to
        /// the method enlists a transaction started in the other context. The second call returns a actual
        /// transaction object which can be used in database operations. If the property is false, the first
        /// call starts a new transaction in another context. The second call returns an actual transaction
        /// object, which can be immediately used in other transaction operations.
        /// </remarks>
        /// <param name="databaseKey">DatabaseKey identifying other context</param>
        /// <param name="active">Active transaction from current context</param>
        public static TransactionContext Enlist(string databaseKey, TransactionContext active)
        {
            TransactionContext activeContext = null;
            bool created = false;

            try
            {
                // Returns the transaction already attached for the other key, or that key's shared
                // context when none is attached.
                activeContext = GetTransactionContext(databaseKey);

                if (activeContext.TransactionInProgress)
                {
                    // An open transaction can be joined only when one side already lists the other
                    // as enlisted; any other open transaction is treated as an unrelated nesting.
                    if (active._enlisted == null || !active._enlisted.Contains(activeContext.CurrentTransaction))
                    {
                        if (activeContext._enlisted == null ||
                            !activeContext._enlisted.Contains(active.CurrentTransaction))
                            throw new InvalidOperationException(
                                "Invalid attempt to enlist into open transaction detected");
                    }
                }
                else
                {
                    if (active._enlisted != null && active._enlisted.Contains(activeContext.CurrentTransaction))
                        throw new InvalidOperationException(
                            "Invalid attempt to enlist into open transaction detected");
                    // A fresh isolated context is started and recorded in the enlist list of
                    // active, so committing or rolling back active also finishes it.
                    activeContext = new TransactionContext(databaseKey);
                    created = true;
                    activeContext.BeginTrans();
                    if (active._enlisted == null)
                        active._enlisted = new List<TransactionContext>(1);
                    active._enlisted.Add(activeContext.CurrentTransaction);
                }
            }
            catch (Exception)
            {
                // Detaching releases the local-context slot and the thread owner held by a partly
                // started context.
                if (activeContext != null && created)
                    activeContext.DetachContext();

                throw;
            }
            // After a successful begin, CurrentTransaction is the context just attached for
            // databaseKey.
            return activeContext.CurrentTransaction;
        }

        /// <summary>
        /// Returns whether a transaction is in progress for the database key
        /// </summary>
        public static bool IsTransactionInProgress(string databaseKey)
        {
            Cfg.NotAllowedOnClient();
            TransactionContext context = GetCurrentTransaction(databaseKey);
            return context != null && context.TransactionInProgress;
        }

        private TransactionContext NullTransaction
        {
            get { return (TransactionContext)NullContextList[_databaseKey]; }
        }

        private static TransactionContext GetCurrentTransaction(string databaseKey)
        {
            Cfg.NotAllowedOnClient();
            TransactionContext context = (TransactionContext)ApplicationContext.LocalContext["Transaction:" + databaseKey];
            return context;
        }

        /// <summary>
        /// Falls back to the shared context, so this getter never returns null for a registered
        /// key.
        /// </summary>
        private TransactionContext CurrentTransaction
        {
            get
            {
                TransactionContext context = GetCurrentTransaction(_databaseKey);
                if (context == null)
                    context = GetTransactionContext(_databaseKey);
                return context;
            }
            set
            {
                Cfg.NotAllowedOnClient();
                // The local-context key must match the one read in GetCurrentTransaction, or
                // attached contexts become invisible.
                ApplicationContext.LocalContext["Transaction:" + _databaseKey] = value;
            }
        }

        /// <summary>
        /// Runs the action in a transaction, starting one when none is in progress
        /// </summary>
        public static void ExecuteInTransaction(string databaseKey, Action action)
        {
            ExecuteInTransaction(databaseKey, action, true);
        }

        /// <summary>
        /// Runs the action, starting a transaction when requested and none is in progress
        /// </summary>
        public static void ExecuteInTransaction(string databaseKey, Action action, bool beginTrans)
        {
            TransactionContext context = GetTransactionContext(databaseKey);
            // Work joins a transaction already open, or runs on the shared context when beginTrans
            // is false, and is then neither committed nor rolled back here.
            if (!beginTrans || context.TransactionInProgress)
            {
                action.Invoke(context);
            }
            else
            {
                using (TransactionContext transaction = new TransactionContext(databaseKey))
                {
                    transaction.BeginTrans();
                    try
                    {
                        action.Invoke(transaction);
                        // The action may have committed or rolled back itself, leaving
                        // _transaction null, so Commit is skipped in that case.
                        if (transaction._transaction != null)
                            transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        // Rolls back before rethrowing, and logs e if the rollback fails too;
                        // Dispose then finds no transaction left to roll back.
                        transaction.Rollback(e);
                        throw;
                    }
                }
            }
        }

        protected void AttachContext()
        {
            // The local-context slot is set before the thread check, so even a rejected attach has
            // already replaced the current transaction.
            CurrentTransaction = this;
            Debug.Assert(_threadId == 0);
            // A context may be attached by one thread at a time; DetachContext resets the owner to
            // 0.
            if (_threadId != 0)
                throw new InvalidOperationException(string.Format("Invalid attempt by thread {0} to attach transaction context held by thread {1}", Thread.CurrentThread.ManagedThreadId, _threadId));
            _threadId = Thread.CurrentThread.ManagedThreadId;
        }

        protected void DetachContext()
        {
            // Also drops callbacks and enlistments without running them, so whatever is pending is
            // discarded on detach.
            CurrentTransaction = null;
            if (_callbackList != null)
                _callbackList.Clear();
            _callbackList = null;
            _enlisted = null;
            _threadId = 0;
        }

        /// <summary>
        /// All data calls below route through CurrentTransaction, not through this instance, so
        /// they act on whatever transaction is attached for the key.
        /// </summary>
        public T GetObject<T>(object objectKey) where T : WORMapperBusinessBase<T>
        {
            TransactionContext context = CurrentTransaction;
            T result;
            if (context.Transaction == null)
                result = context.ObjectSpace.GetObject<T>(objectKey);
            else
                result = context.Transaction.GetObject<T>(objectKey);
            if (result != null)
                result.Init();
            return result;
        }

        public object GetObject(Type type, object objectKey)
        {
            TransactionContext context = CurrentTransaction;
            object result;
            if (context.Transaction == null)
                result = context.ObjectSpace.GetObject(type, objectKey);
            else
                result = context.Transaction.GetObject(type, objectKey);
            if (result != null)
                ValviVik.CribMaster.Util.MethodCaller.CallMethodIfImplemented(result, "Init", new object[0]);
            return result;
        }

        public IDataReader GetDataReader(Type entityType, CommandInfo commandInfo, string sqlStatement, params Parameter[] parameters)
        {
            TransactionContext context = CurrentTransaction;
            if (context.Transaction == null)
                return context.ObjectSpace.Context.Connection.GetDataReader(entityType, commandInfo, sqlStatement, parameters);
            else
                return context.Transaction.GetDataReader(entityType, commandInfo, sqlStatement, parameters);
        }

        public IDataReader GetDataReader(string sqlStatement, params object[] parameters)
        {
            Internals.QueryHelper helper = Internals.QueryHelper.CreateForParameterizedSQL(null, ObjectSpace, sqlStatement, parameters);
            Parameter[] queryParameters = helper.Parameters;
            // The command information value 5 and a null entity type are passed through unchanged
            // to the reader.
            return GetDataReader(null, (CommandInfo)5, helper.WhereClause, queryParameters);
        }

        public ObjectReader<T> GetObjectReader<T>(string whereClause, string sortClause, params object[] parameters) where T : WORMapperBusinessBase<T>
        {
            TransactionContext context = CurrentTransaction;
            Internals.QueryHelper helper = Internals.QueryHelper.CreateForParameterizedSQL(typeof(T), context.ObjectSpace, whereClause, parameters);
            Parameter[] queryParameters = helper.Parameters;
            ObjectQuery<T> query = new ObjectQuery<T>(helper.WhereClause, sortClause);
            return context.ObjectSpace.Context.GetObjectReader<T>(context.Transaction, query, true, queryParameters);
        }

        internal ObjectSet GetObjectSet(ObjectQueryCriteria criteria)
        {
            TransactionContext context = CurrentTransaction;
            Parameter[] parameters = null;
            ObjectQuery query = criteria.GetParameterizedObjectQuery(out parameters);
            ObjectReader reader = context.GetObjectReader(query, parameters);
            return context.ObjectSpace.Context.GetObjectSet(reader);
        }

        public ObjectReader GetObjectReader(ObjectQuery objectQuery)
        {
            TransactionContext context = CurrentTransaction;
            return context.ObjectSpace.Context.GetObjectReader(context.Transaction, objectQuery, true);
        }

        public ObjectReader GetObjectReader(ObjectQuery objectQuery, params Parameter[] parameters)
        {
            TransactionContext context = CurrentTransaction;
            return context.ObjectSpace.Context.GetObjectReader(context.Transaction, objectQuery, true, parameters);
        }

        public ObjectReader GetObjectReader(OPathQuery query, params object[] parameters)
        {
            TransactionContext context = CurrentTransaction;
            return context.ObjectSpace.Context.GetObjectReader(context.Transaction, query.Compile(context.ObjectSpace), true, parameters);
        }

        private int ExecuteInternal(string sqlStatement, params Parameter[] parameters)
        {
            TransactionContext context = CurrentTransaction;
            if (context.Transaction == null)
                return context.ObjectSpace.ExecuteCommand(sqlStatement, parameters);
            else
                return context.Transaction.ExecuteCommand(sqlStatement, parameters);
        }

        [Obsolete("Use non-generic form of this function")]
        public int ExecuteCommand<T>(string sqlStatement, params object[] values)
        {
            return ExecuteCommand(sqlStatement, values);
        }

        public int ExecuteCommand(string sqlStatement, params object[] values)
        {
            Internals.QueryHelper helper = Internals.QueryHelper.CreateForParameterizedSQL(null, ObjectSpace, sqlStatement, values);
            return ExecuteInternal(helper.WhereClause, helper.Parameters);
        }

        public int ExecuteDelete(Type objectType, string whereClause)
        {
            TransactionContext context = CurrentTransaction;
            if (context.Transaction == null)
                return context.ObjectSpace.ExecuteDelete(objectType, whereClause);
            else
                return context.Transaction.ExecuteDelete(objectType, whereClause);
        }

        internal int ExecuteDelete(Type objectType, string whereClause, params Parameter[] parameters)
        {
            TransactionContext context = CurrentTransaction;
            if (context.Transaction == null)
                return context.ObjectSpace.ExecuteDelete(objectType, whereClause, parameters);
            else
                return context.Transaction.ExecuteDelete(objectType, whereClause, parameters);
        }

        public object ExecuteScalar(string sqlStatement)
        {
            TransactionContext context = CurrentTransaction;
            if (context.Transaction == null)
                return context.ObjectSpace.ExecuteScalar(sqlStatement);
            else
                return context.Transaction.ExecuteScalar(sqlStatement);
        }

        internal object ExecuteScalar(string sqlStatement, params Parameter[] parameters)
        {
            return ExecuteScalar((Type)null, sqlStatement, parameters);
        }

        internal object ExecuteScalar(Type type, string sqlStatement, params Parameter[] parameters)
        {
            // The type argument is not passed on; null is always sent to the lower call.
            TransactionContext context = CurrentTransaction;
            if (context.Transaction == null)
                return context.ObjectSpace.ExecuteScalar((Type)null, sqlStatement, parameters);
            else
                return context.Transaction.ExecuteScalar((Type)null, sqlStatement, parameters);
        }

        public object ExecuteProcedure(SelectProcedure procedure)
        {
            TransactionContext context = CurrentTransaction;
            if (context.Transaction == null)
                return context.ObjectSpace.ExecuteProcedure(procedure);
            else
                return context.Transaction.ExecuteProcedure(procedure);
        }

        public V? GetScalar<V>(string sqlStatement, params object[] parameters) where V : struct
        {
            TransactionContext context = CurrentTransaction;
            Internals.QueryHelper helper = Internals.QueryHelper.CreateForParameterizedSQL(null, context.ObjectSpace, sqlStatement, parameters);
            object value = ExecuteScalar(helper.WhereClause, helper.Parameters);
            V? result = null;
            // Both null and DBNull map to a null result; any other value is converted, so 12L read
            // as an int gives 12.
            if (value != null && value != DBNull.Value)
                result = (V)Convert.ChangeType(value, typeof(V));
            return result;
        }

        internal int ExecuteUpdate(Type objectType, string whereClause, string updateClause, params Parameter[] parameters)
        {
            // The update clause must not contain the text "!Csla".
            Debug.Assert(!updateClause.Contains("!Csla"));
            TransactionContext context = CurrentTransaction;
            if (context.Transaction == null)
                return context.ObjectSpace.ExecuteUpdate(objectType, whereClause, updateClause, parameters);
            else
                return context.Transaction.ExecuteUpdate(objectType, whereClause, updateClause, parameters);
        }

        public DataSet GetDataSet(string sql)
        {
            TransactionContext context = CurrentTransaction;
            if (context.Transaction == null)
                return context.ObjectSpace.GetDataSet(sql);
            else
                return context.Transaction.GetDataSet(sql);
        }

        public DataSet GetDataSet(string sql, params object[] values)
        {
            TransactionContext context = CurrentTransaction;
            Internals.QueryHelper helper = Internals.QueryHelper.CreateForParameterizedSQL(null, context.ObjectSpace, sql, values);
            if (context.Transaction == null)
                return context.ObjectSpace.GetDataSet(helper.WhereClause, helper.Parameters);
            else
                return context.Transaction.GetDataSet(helper.WhereClause, helper.Parameters);
        }

        public DataSet GetDataSet(ObjectQueryCriteria criteria)
        {
            TransactionContext context = CurrentTransaction;
            Parameter[] parameters;
            ObjectQuery query = criteria.GetParameterizedObjectQuery(out parameters);
            if (context.Transaction == null)
                return context.ObjectSpace.GetDataSet(query, parameters);
            else
                return context.Transaction.GetDataSet(query, parameters);
        }

        public DataSet GetDataSet(ObjectQueryCriteria criteria, string[] selectFields)
        {
            TransactionContext context = CurrentTransaction;
            Parameter[] parameters;
            ObjectQuery query = criteria.GetParameterizedObjectQuery(out parameters);
            if (context.Transaction == null)
                return context.ObjectSpace.GetDataSet(query, selectFields, parameters);
            else
                return context.Transaction.GetDataSet(query, selectFields, parameters);
        }

        public void Dispose()
        {
            // An open transaction is rolled back on dispose, so a using block that exits without
            // Commit undoes its work.
            if (_transaction != null)
            {
                Rollback();
            }
            if (_objectSpace != null)
            {
                _objectSpace = null;
            }
            GC.SuppressFinalize(this);
        }

        ~TransactionContext()
        {
            // Finalizer exceptions are swallowed because they would otherwise end the process.
            try
            {
                Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Delegate for work executed in a transaction context
        /// </summary>
        public delegate void Action(TransactionContext context);

        /// <summary>
        /// Specifies how the object space of a context is shared
        /// </summary>
        public enum IsolationType
        {
            Shared = 0,
            Isolated = 1,
            Automatic = 2,
        }
    }
}
