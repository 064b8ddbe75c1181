/*
 * Loads a list of CSLA child objects through the Wilson ORMapper and saves them all in one
 * transaction. The static factories build a Criteria whose data type is S and pass it to the data
 * portal. DataPortal_Fetch turns that criteria into a parameterized query, reads the S rows, and
 * Add wraps each row in a C through the abstract CreateChild. On save, DataPortal_Update runs
 * Update inside a transaction for S's database key. Update calls OnSave, passes each removed item
 * to DeleteObject, saves the rest, clears DeletedList and then calls OnSaved.
 */
using System;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Xml.Serialization;
using System.Windows;
using System.ComponentModel;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;

using Csla;
using Csla.Core;
namespace Csla.WORMapper
{
	[Serializable()]
    public abstract class TransactionalObjectBusinessList<T, C, S> : BusinessListBase<T, C>, IChild
        where T : TransactionalObjectBusinessList<T, C, S>, new()
        where C : BusinessBase<C>, ISimpleTransaction
        where S : WORMapperBusinessBase<S>
    {
        #region factory methods
        /// <summary>
        /// Subclasses map one loaded S row to its child object; Add calls this once per row, after
        /// Init(true).
        /// </summary>
        public abstract C CreateChild(S source);

        [Serializable()]
        public class Criteria : ObjectQueryCriteria
        {
            public Criteria(string whereClause, string sortClause)
                : base(whereClause, sortClause)
            { }
            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex)
                : base(whereClause, sortClause, pageSize, pageIndex)
            { }
            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex, bool skipCounts)
                : base(whereClause, sortClause, pageSize, pageIndex, skipCounts)
            { }
            /// <summary>
            /// The val argument is not used; the criteria gets empty where and sort clauses.
            /// </summary>
            public Criteria(object val)
                : base("", "")
            { 
            }

            /// <summary>
            /// Tells ObjectQueryCriteria which mapped type to query, here S.
            /// </summary>
            public override Type DataObjectType
            {
                get { return typeof(S); }
            }
        }
       
        protected TransactionalObjectBusinessList()
        {
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Uses T's new() constraint, so the list starts empty and nothing goes through the data
        /// portal.
        /// </summary>
        public static T Create()
        {
            return new T();
        }

        /// <summary>
        /// Called when a new item is added to the collection. Creates the
        /// child through the data portal when none was supplied.
        /// </summary>
        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);

            // When no handler supplied an object, the child is built by DataPortal.Create so that
            // C's own create logic runs.
            if (e.NewObject == null)
            {
                // the list didn't create the child so create it now
                C child = DataPortal.Create<C>();
                e.NewObject = child;
            }
        }

        public static T GetAll(string sortClause)
        {
            // Passes a null where clause, so only the sort clause shapes the query.
            Criteria criteria = new Criteria(null, sortClause);
            return DataPortal.Fetch<T>(criteria);
        }

        public static T GetList(string whereClause)
        {
            return GetList(whereClause, string.Empty);
        }

        public static T GetList(string whereClause, string sortClause)
        {
            Criteria criteria = new Criteria(whereClause, sortClause);
            return DataPortal.Fetch<T>(criteria);
        }

        public static T GetList(string whereClause, string sortClause, params object[] parameters)
        {
            return DataPortal.Fetch<T>(new Criteria(whereClause, sortClause) { Parameters = parameters });
        }

		protected override void DataPortal_Fetch(object criteria)
		{
			// Criteria of any other type are ignored, which leaves the list empty.
			if (criteria is Criteria)
            {
                // Picks the transaction context by the database key configured for S.
                TransactionContext tx = TransactionContext.GetTransactionContext(Csla.WORMapper.Cfg.GetDatabaseKey(typeof(S)));

                ObjectQuery query;
                Parameter[] parameters = null;
                // Returns the query and fills parameters through the out argument.
                query = ((Criteria)criteria).GetParameterizedObjectQuery(out parameters);
                // The reader is disposed only after Add has enumerated every row.
                using (ObjectReader reader = tx.GetObjectReader(query, parameters))
                {
                    Add(reader);
                }
            }
		}

        public void Add(System.Collections.IEnumerable list)
        {
            // Turns events off so that each single Add raises no ListChanged; they are turned back
            // on after the loop.
            this.RaiseListChangedEvents = false;
            foreach (object row in list)
            {
                // Each row must be an S, or the cast throws InvalidCastException.
                S source = (S)row;
                // Passes true here, where the editable root list passes false.
                source.Init(true);
                C obj = CreateChild(source);
                Add(obj);
            }
            RaiseListChangedEvents = true;
        }

        #region Update

        protected override void DataPortal_Update()
        {
            try
            {
                this.RaiseListChangedEvents = false;
                // Update runs as the transaction's action; the finally block turns events back on
                // even if it throws.
                TransactionContext.ExecuteInTransaction(WORMapperBusinessBase<S>.DatabaseKey, new TransactionContext.Action(Update));
            }
            finally
            {
                RaiseListChangedEvents = true;
            }
        }

        protected virtual void OnSave(TransactionContext transaction) { }

        protected virtual void OnSaved(TransactionContext transaction) { }

        /// <summary>
        /// Deletes run before saves, and DeletedList is cleared only after both loops finish, so if
        /// any call throws, the deleted items stay listed.
        /// </summary>
        public virtual void Update(TransactionContext transaction)
        {
            OnSave(transaction);
            foreach (C obj in DeletedList)
            {
                DeleteObject(transaction, obj);
            }

            foreach (C obj in this)
            {
                SaveObject(transaction, obj);
            }

            DeletedList.Clear();
            OnSaved(transaction);
        }

        protected virtual void SaveObject(TransactionContext transaction, C businessObject)
        {
            // Delegates to C's Update with the same transaction, so every item commits or rolls
            // back together.
            businessObject.Update(transaction);
        }

        protected virtual void DeleteObject(TransactionContext transaction, C businessObject)
        {
            // By default any removed item makes Update throw, so subclasses that allow removal
            // must override this.
            throw new NotSupportedException();
        }

        #endregion

        #endregion

        #region Implement IChild

        Object IChild.GetParent()
        {
            return this.Parent;
        }

        bool IChild.IsChild
        {
            get { return IsChild; }
        }

        #endregion
    }
}
