using System;
using Wilson.ORMapper;
using Csla;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Defines a subset of mapped application data fields for a business entity.
    /// </summary>
    [Serializable]
    public class FieldSet<T> : ReadOnlyBase<T> where T : FieldSet<T>
    {
        #region Static Properties 

        private static string _DatabaseKey = "Base";

        /// <summary>
        /// Reading the table specification while it is empty triggers field registration for T,
        /// which is expected to populate it.
        /// </summary>
        private static string _TableSpecification;

        public static string TableSpecification
        {
            get
            {
                if (string.IsNullOrEmpty(_TableSpecification))
                    Core.FieldManager.FieldDataManager.GetConsolidatedList(typeof(T));

                return _TableSpecification;
            }
            protected set { _TableSpecification = value; }
        }

        public static string DatabaseKey
        {
            get { return _DatabaseKey; }
            protected set { _DatabaseKey = value; }
        }

        #endregion

        #region Static Methods 

        /// <summary>
        /// _nOrdinal is declared per closed generic type, so each FieldSet subtype numbers its own
        /// properties from 1 in declaration order; for example, the third registered property gets
        /// 3.
        /// </summary>
        protected static FieldMappedProperty<P> RegisterProperty<P>(FieldMappedProperty<P> info)
        {
            // The following insures that properties are read from the data reader in the same order
            // as they are declared in the class 
            info.Ordinal = ++_nOrdinal;

            return (FieldMappedProperty<P>)ReadOnlyBase<T>.RegisterProperty<P>(typeof (T), info);
        }

        /// <summary>
        /// The field values are filled from the reader in ordinal order, so the reader's columns
        /// have to follow the declaration order.
        /// </summary>
        internal static T Create(System.Data.IDataReader dr)
        {
            T entity = Activator.CreateInstance<T>();

            FieldSetHelper.LoadData(entity, dr);

            return entity;
        }

        public static FieldSetList<T> GetList(string filter)
        {
            return GetList(filter, string.Empty);
        }

        public static FieldSetList<T> GetList(string whereClause, string sortClause)
        {
            FieldSetList<T>.Criteria criteria = new FieldSetList<T>.Criteria(whereClause, sortClause);

            return FieldSetList<T>.Get(criteria);
        }

        public static FieldSetList<T> GetList(string whereClause, string sortClause, params object[] parameters)
        {
            FieldSetList<T>.Criteria criteria = new FieldSetList<T>.Criteria(whereClause, sortClause);
            criteria.Parameters = parameters;

            return FieldSetList<T>.Get(criteria);
        }


        /// <summary>
        /// Returns a set of FieldSet items that satisfy the specified criteria
        /// </summary>
        /// <param name="whereClause">Parameterized filter criteria for WHERE clause.</param>
        /// <param name="sortClause">Sort criteria for ORDER BY clause.</param>
        /// <param name="pageSize">Physical number of rows fetched with query. Zero is treated as no limit, same as supplying -1.</param>
        /// <param name="pageIndex">Logical page; specifying 2 (and 10 as pageSize) with a query selecting 100 rows would
        /// actually redefine the range of the result set to start at 11 and go on for 10 items.</param>
        /// <param name="parameters">Parameter values referenced in whereClause</param>
        public static FieldSetList<T> GetList(string whereClause, string sortClause, int pageSize, int pageIndex, params object[] parameters)
        {
            return FieldSetList<T>.Get(
                new FieldSetList<T>.Criteria(whereClause, sortClause, pageSize, pageIndex) { Parameters = parameters });
        }
        #endregion

        #region Static Ordinals 

        /// <summary>
        /// The counter is not reset, and nothing else guards it; it relies on the static property
        /// initialisers running once per type.
        /// </summary>
        private static int _nOrdinal = 0;

        #endregion

        public override string ToString()
        {
            return FieldSetHelper.ToString(this);
        }
    }
}
