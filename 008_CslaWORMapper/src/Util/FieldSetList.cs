using System;
using Csla;
using Csla.Server;
using Csla.Data;
using System.Data;
using Wilson.ORMapper;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Collection abstraction of a flat query result.
    /// </summary>
    /// <typeparam name="T">
    /// Type of the objects contained with the
    /// collection.</typeparam>
    /// <remarks>
    /// <para>
    /// A read-only collection of objects based on a flat 
    /// recordset result out of the database.
    /// </para>
    /// </remarks>
    [Serializable]
    public class FieldSetList<T> : ReadOnlyListBase<FieldSetList<T>, T>
        where T : FieldSet<T>
    {
        /// <summary>
        /// This method is called by the server side DataPortal
        /// to create a list of objects assuming that the data portal was called via the static factory method
        /// <see cref="Get(Criteria)">Get(Criteria)</see>. The list is loaded with the data specified
        /// by the passed in criteria.
        /// </summary>
        /// <param name="criteria">A <see cref="Criteria">Criteria</see> object to be used as the fetch criteria.</param>
        protected override void DataPortal_Fetch(object criteria)
        {
            // Any other criteria type is ignored, and the list stays empty.
            if (criteria is Criteria)
            {
                IDataReader dr = GetDataReader((Criteria)criteria);
                // The reader is disposed even when loading throws.
                using (dr)
                {
                    LoadDataReader(dr);
                }
            }
        }

        /// <summary>
        /// Returns a data reader over the rows matching the criteria.
        /// </summary>
        /// <param name="criteria">The search criteria.</param>
        public static IDataReader GetDataReader(Criteria criteria)
        {
            // Table text and database key come from FieldSet<T> statics, so every list of one T
            // queries the same tables.
            return FieldSetHelper.GetDataReader(
                typeof(T),
                FieldSet<T>.TableSpecification,
                FieldSet<T>.DatabaseKey,
                criteria);
        }

        /// <summary>
        /// Loading needs writes. IsReadOnly is set back in finally, so a failing row leaves the
        /// list read-only, holding the rows added before it.
        /// </summary>
        private void LoadDataReader(IDataReader dr)
        {
            try
            {
                IsReadOnly = false;
                while (dr.Read())
                {
                    T item = FieldSet<T>.Create(dr);
                    this.Add(item);
                }
            }
            finally
            {
                IsReadOnly = true;
            }
        }

        /// <summary>
        /// Fetches the list of objects matching the given criteria.
        /// </summary>
        /// <param name="listCriteria">The search criteria.</param>
        public static FieldSetList<T> Get(Criteria listCriteria)
        {
            // Goes through the data portal, which calls DataPortal_Fetch with this criteria.
            return DataPortal.Fetch<FieldSetList<T>>(listCriteria);
        }

        /// <summary>
        /// Holds Search criteria for the collection.
        /// </summary>
        [Serializable()]
        public class Criteria : ObjectQueryCriteria
        {
            /// <summary>
            /// Initializes a new instance of <see cref="Criteria">Criteria</see>. 
            /// </summary>
            /// <param name="whereClause">SQL-based where clause.</param>
            /// <param name="sortClause">SQL-based sort clause.</param>
            public Criteria(string whereClause, string sortClause)
                : base(whereClause, sortClause) { }

            /// <summary>
            /// Initializes a new instance of <see cref="Criteria">Criteria</see>. 
            /// </summary>
            /// <param name="whereClause">SQL-based where clause.</param>
            /// <param name="sortClause">SQL-based sort clause.</param>
            /// <param name="pageSize">integer value indicating the page size.</param>
            /// <param name="pageIndex">integer value indicating the page index.</param>
            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex)
                : base(whereClause, sortClause, pageSize, pageIndex) { }

            /// <summary>
            /// Initializes a new instance of <see cref="Criteria">Criteria</see>. 
            /// </summary>
            /// <param name="whereClause">SQL-based where clause.</param>
            /// <param name="sortClause">SQL-based sort clause.</param>
            /// <param name="pageSize">integer value indicating the page size.</param>
            /// <param name="pageIndex">integer value indicating the page index.</param>
            /// <param name="skipCounts">
            /// boolean value indicating if the method should skip counting the total records or not.
            /// </param>
            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex, bool skipCounts)
                : base(whereClause, sortClause, pageSize, pageIndex, skipCounts) { }

            /// <summary>
            /// Initializes a new instance of <see cref="Criteria">Criteria</see> with
            /// a criteria object to initialize from
            /// </summary>
            /// <param name="source">The criteria to copy from.</param>
            public Criteria(ObjectQueryCriteria source)
                : base(source.WhereClause, source.SortClause, source.PageSize, source.PageIndex, source.SkipCounts)
            {
                // The base constructor takes no parameters, so they are set here afterwards.
                Parameters = source.Parameters;
            }

            /// <summary>
            /// Return the target (persistent) object type
            /// </summary>
            public override System.Type DataObjectType
            {
                // Ties the criteria to T, the type whose rows the list holds.
                get
                {
                    return typeof(T);
                }
            }
        }
    }
}
