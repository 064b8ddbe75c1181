#if !SILVERLIGHT
using System;
using Csla.Core;
using Csla.WORMapper;
using Csla.WORMapper.Internals;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;

namespace Csla.WORMapper
{
    #region ObjectQueryCriteria

	/// <summary>
	/// Encapsulates parameters for an object query through the data portal.
	/// </summary>
	[Serializable()]
	public class ObjectQueryCriteria {
		private string whereClause, sortClause;
        object[] _parameters;
        string groupClause;
        public object[] Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }
        public string WhereClause
        {
            get { return whereClause; }
        }
        public string SortClause
        {
            get { return sortClause; }
        }

        public int PageSize
        {
            get { return pageSize; }
        }

		private int pageSize = 0;
        public int PageIndex
        {
            get { return pageIndex; }
        }

		private int pageIndex = 1;
        public bool SkipCounts
        {
            get { return skipCounts; }
        }

		private bool skipCounts = false;
        public string GroupClause
        {
            get { return groupClause; }
            set { groupClause = value; }
        }

        /// <summary>
        /// Creates an instance of the class
        /// </summary>
        public ObjectQueryCriteria(SQLFilterBuilder filter)
        {
            Assign(filter);
        }

        internal void Assign(SQLFilterBuilder filter)
        {
            whereClause = filter.GetFilterString();
            this.Parameters = filter.Parameters;
        }

        public static implicit operator ObjectQueryCriteria(SQLFilterBuilder filter)
        {
            return new ObjectQueryCriteria(filter);
        }

		/// <summary>
		/// Creates an instance of the class
		/// </summary>
		/// <param name="whereClause">Where clause</param>
		/// <param name="sortClause">Sort clause</param>
        public ObjectQueryCriteria(string whereClause, string sortClause)
		{
            this.whereClause = whereClause == null ? string.Empty : whereClause;
            this.sortClause = sortClause == null ? string.Empty : sortClause;
			this.skipCounts = false;
		}

        public ObjectQueryCriteria(string whereClause, string sortClause, int pageSize, int pageIndex) : this(whereClause, sortClause)
        {
            this.pageSize = (pageSize < 0) ? 0 : pageSize;
            this.pageIndex = (pageIndex < 1) ? 1 : pageIndex;
            this.skipCounts = false;
        }
        public ObjectQueryCriteria(string whereClause, string sortClause, int pageSize, int pageIndex, bool skipCounts) : this(whereClause, sortClause)
        {
            this.pageSize = (pageSize < 0) ? 0 : pageSize;
            this.pageIndex = (pageIndex < 1) ? 1 : pageIndex;
            this.skipCounts = skipCounts;
        }

        public Wilson.ORMapper.ObjectQuery GetParameterizedObjectQuery(out Parameter[] parameters)
        {
            ObjectQuery objectQuery;
            if (_parameters == null || _parameters.Length == 0)
            {
                parameters = null;
                objectQuery = this.ObjectQuery;
            }
            else
            {
                Type entityType = this.DataObjectType;
                ObjectSpace objectSpace = DataHelper.Global.GetDefaultObjectSpace(entityType);

                Internals.QueryHelper helper = Internals.QueryHelper.CreateForParameterizedSQL(entityType, objectSpace, WhereClause, Parameters);
                parameters = helper.Parameters;
                objectQuery = new Wilson.ORMapper.ObjectQuery(entityType, helper.WhereClause, SortClause, PageSize, PageIndex, SkipCounts, groupClause);
            }
            return objectQuery;
        }


        /// <summary>
        /// The business object type that declares the criteria
        /// </summary>
        public virtual Type ObjectType
        {
            get 
            {
                Type type = GetType();
                return (type.DeclaringType);
            }
        }

        /// <summary>
        /// The data object type referenced by the criteria
        /// </summary>
        public virtual Type DataObjectType
        {
            get 
            {
                Type type = ObjectType;
                return type == null ? null : Utilities.GetChildItemType(type);
            }
        }


		/// <summary>
		/// Returns an officially initialized ObjectQuery, from the underlying criteria properties.
		/// </summary>
		public Wilson.ORMapper.ObjectQuery ObjectQuery {
			get {
                Cfg.NotAllowedOnClient();
				string whereC;
                Type type = this.DataObjectType;

                if (Parameters != null)
                {
                    ObjectSpace objectSpace = DataHelper.Global.GetDefaultObjectSpace(type);
                    whereC = Internals.QueryHelper.GetFormattedWhereClause(objectSpace, WhereClause, Parameters);
                }
                else
                {
                    whereC = WhereClause;
                }
				return new Wilson.ORMapper.ObjectQuery(type, whereC, SortClause, PageSize, PageIndex, SkipCounts, groupClause);
			}
		}

        public override bool Equals(object obj)
        {
            bool equals = false;

            if (Object.ReferenceEquals(obj, this))
                equals = true;
            else if (obj != null && obj.GetType() == this.GetType())
            {
                ObjectQueryCriteria other = (ObjectQueryCriteria)obj;
                if (String.Equals(whereClause, other.whereClause) && 
                    String.Equals(sortClause, other.sortClause) && 
                    pageIndex == other.pageIndex && 
                    pageSize == other.pageSize &&
                    skipCounts == other.skipCounts &&
                    groupClause == other.groupClause)
                {
                    if (Parameters == null && other.Parameters == null)
                        equals = true;
                    else if (Parameters != null && other.Parameters != null)
                    {
                        ArrayKeyComparer arrayKeyComparer = new ArrayKeyComparer();
                        equals = ((arrayKeyComparer.Compare(Parameters, other.Parameters)) == 0);
                    }
                }
            }

            return equals;
        }

        public override int GetHashCode()
        {
            int hashCode = 0;

            if (!String.IsNullOrEmpty(groupClause))
                hashCode = groupClause.GetHashCode();
            if (!String.IsNullOrEmpty(sortClause))
                hashCode = (hashCode << 1) ^ sortClause.GetHashCode();

            if (!String.IsNullOrEmpty(whereClause))
                hashCode = (hashCode << 1) ^ whereClause.GetHashCode();

            Type type = this.DataObjectType;
            if (type != null)
                hashCode = (hashCode << 1) ^ type.GetHashCode();

            type = this.ObjectType;
            if (type != null)
                hashCode = (hashCode << 1) ^ type.GetHashCode();

            hashCode = (hashCode << 1) ^ pageSize.GetHashCode();
            hashCode = (hashCode << 1) ^ pageIndex.GetHashCode();

            if (_parameters != null)
            {
                ArrayKeyComparer arrayKeyComparer = new ArrayKeyComparer();
                hashCode = (hashCode << 1) ^ arrayKeyComparer.GetHashCode(_parameters);
            }
            return hashCode;
        }

        public override string ToString()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            if (this.DataObjectType == null)
                stringBuilder.Append("(none)");
            else
                stringBuilder.Append(this.DataObjectType.Name);
            stringBuilder.Append(':');
            stringBuilder.Append(SQLFilterBuilder.GetNativeSQLString(this.WhereClause, this.Parameters));
            if (!String.IsNullOrEmpty(this.GroupClause))
            {
                stringBuilder.Append(" GROUP BY ");
                stringBuilder.Append(this.GroupClause);
            }
            if (!String.IsNullOrEmpty(this.SortClause))
            {
                stringBuilder.Append(" ORDER BY ");
                stringBuilder.Append(this.SortClause);
            }
            return stringBuilder.ToString();
        }
    }

    #endregion
}
#endif
