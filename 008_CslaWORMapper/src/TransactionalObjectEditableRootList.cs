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
    /// <summary>
    /// Root list loaded from mapped records of S, each wrapped into an editable child C by
    /// CreateChild.
    /// </summary>
    [Serializable()]
    public abstract class TransactionalObjectEditableRootList<T, C, S> : TransactionalObjectEditableRootListBase<T, C>
        where T : TransactionalObjectEditableRootList<T, C, S>, new()
        where C : BusinessBase<C>, ISimpleTransaction
        where S : WORMapperBusinessBase<S>
    {
        #region factory methods
        public abstract C CreateChild(S source);
        #region Criteria

        /// <summary>
        /// Criteria that tells the Fetch method which objects to load.
        /// </summary>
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
            /// The value is ignored; empty where and sort clauses select every record of S.
            /// </summary>
            public Criteria(object val)
                : base("", "")
            {
            }

            public override Type DataObjectType
            {
                // Binds the where and sort clauses to the mapped type S.
                get { return typeof(S); }
            }
        }
        #endregion
       
        protected TransactionalObjectEditableRootList()
        {
            RaiseListChangedEvents = true;
        }

        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);

            if (e.NewObject == null)
            {
                // the list didn't create the child so create it now
                C child = DataPortal.Create<C>();
                e.NewObject = child;
            }
        }

        /// <summary>
        /// Get all instances of class "C"
        /// </summary>
        /// <param name="sortClause">Sort Clause</param>
        /// <returns>List of instances of class "C"</returns>
        /// <example>Obj.GetAll(useSort? "SortClause": null);
        /// </example>
        public static T GetAll(string sortClause)
        {
            // A null where clause means no filter, so every record is returned in the given order.
            Criteria criteria = new Criteria(null, sortClause);
            return DataPortal.Fetch<T>(criteria);

        }
        /// <summary>
        ///  Get all instances of class "C", according to "whereClause" criteria
        /// </summary>
        /// <param name="whereClause">Where Clause</param>
        /// <example>obj.GetList(useWhere? "Where Clause": null);
        /// </example>
        public static T GetList(string whereClause)
        {
            // An empty sort clause leaves ordering to the data store.
            return GetList(whereClause, string.Empty);
        }
        /// <summary>
        /// Get all instances of class "C", according to "whereClause" criteria
        /// </summary>
        public static T GetList(string whereClause, string sortClause)
        {
            Criteria criteria = new Criteria(whereClause, sortClause);
            return DataPortal.Fetch<T>(criteria);
        }

        /// <summary>
        /// Get all instances of class "C", according to "whereClause" criteria and parameters. 
        /// Parameters should replace "?" char in the Where Clause. for example obj.GetList("A = ? and B = ?", aValue, bValue);
        /// </summary>
        public static T GetList(string whereClause, string sortClause, params object[] parameters)
        {
            // Parameters are matched to "?" marks in the where clause by position.
            return DataPortal.Fetch<T>(new Criteria(whereClause, sortClause) { Parameters = parameters });
        }
        #endregion

        #region Data Access

        protected override void DataPortal_Fetch(object criteria)
        {
            // Criteria of any other type load nothing.
            if (criteria is Criteria)
            {
                // The context is resolved from the database key configured for S, so the reader
                // runs on the store that maps S.
                TransactionContext tx = TransactionContext.GetTransactionContext(Csla.WORMapper.Cfg.GetDatabaseKey(typeof(S)));

                ObjectQuery query;
                Parameter[] parameters = null;
                query = ((Criteria)criteria).GetParameterizedObjectQuery(out parameters);
                // Disposing the reader closes it once all rows are wrapped; children must not keep
                // it.
                using (ObjectReader reader = tx.GetObjectReader(query, parameters))
                {
                    Add(reader);
                }
            }
        }

        public void Add(System.Collections.IEnumerable list)
        {
            // Events are muted for the bulk load so bindings refresh once; an exception leaves
            // them muted.
            this.RaiseListChangedEvents = false;
            foreach (object row in list)
            {
                // Every row must be an S; any other type throws an invalid cast.
                S source = (S)row;
                // Init(false) prepares the record for a root list, in contrast to true in the
                // child list.
                source.Init(false);
                C obj = CreateChild(source);
                Add(obj);
            }
            RaiseListChangedEvents = true;
        }

        #endregion
    }

    



}
