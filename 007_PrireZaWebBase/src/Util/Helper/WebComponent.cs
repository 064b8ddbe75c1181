/*
 * Types that hold a DevExpress grid's column layout so it can be cached and restored.
 * ColumnSortInfo records a field with its sort order, and CachedColumn holds a column's field
 * name, caption, display sequence and width. CachedColumnList gathers CachedColumns from
 * GridViewSettings and turns into a byte array and back with BinaryFormatter. Deserialization
 * accepts only the list and column types and returns null on any failure. CachedColumn's ordering
 * puts sequenced columns first, by sequence and then name, and columns with sequence -1 last.
 */
using System;
using System.Collections.Generic;

namespace PrireZa.Web.Base.Util.Helper
{
    /// <summary>
    /// Implements a grid's column sort entry.
    /// </summary>
    [Serializable]
    public sealed class ColumnSortInfo
    {
        /// <summary>
        /// The setters are private, so both values stay as given here for the life of the instance.
        /// </summary>
        public ColumnSortInfo(string fieldName, DevExpress.Data.ColumnSortOrder sortOrder)
        {
            FieldName = fieldName;
            SortOrder = sortOrder;
        }

        public string FieldName { get; private set; }
        public DevExpress.Data.ColumnSortOrder SortOrder { get; private set; }
    }

    /// <summary>
    /// Represents a grid's cached column object.
    /// </summary>
    [Serializable]
    public sealed class CachedColumn : IComparable<CachedColumn>
    {
        public string FieldName;
        public string Caption;
        public int Sequence;
        /// <summary>
        /// Width as a whole number, with -1 meaning no width was given.
        /// </summary>
        public int Width;

        public CachedColumn(string fieldName, string caption, int sequence) : this(fieldName, caption, sequence, -1)
        {
        }

        public CachedColumn(string fieldName, string caption, int sequence, int width)
        {
            this.FieldName = fieldName;
            this.Caption = caption;
            this.Sequence = sequence;
            this.Width = width;
        }

        public CachedColumn(string fieldName, string caption, int sequence, System.Web.UI.WebControls.Unit unit)
        {
            this.FieldName = fieldName;
            this.Caption = caption;
            this.Sequence = sequence;
            // An empty Unit gives -1; otherwise Convert.ToInt32 rounds the double Unit.Value to
            // the nearest integer, with halves going to the even one, e.g. 120.5 gives 120, and
            // the unit type, such as pixel or percent, is dropped.
            this.Width = unit.IsEmpty ? -1 : Convert.ToInt32(unit.Value);
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Produces e.g. "Qty[Quantity], Sequence=2, Width=-1"; the bracketed caption is left
            // out when it is null or empty.
            sb.Append(this.FieldName);
            if( !string.IsNullOrEmpty(this.Caption) )
                sb.AppendFormat("[{0}]", this.Caption);
            sb.AppendFormat(", Sequence={0}, Width={1}", this.Sequence, this.Width);

            return sb.ToString();
        }

        #region IComparable<CachedColumn> Members

        /// <summary>
        /// Sorting basis: negative column (handled in its own way), sequence, and then field name.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(CachedColumn other)
        {
            // Sequence -1 columns sort after every other column and, among themselves, by field
            // name, ordinal and case-insensitive; other sequences, including other negatives, sort
            // by number and then field name. E.g. (2,"B"), (-1,"a"), (0,"C"), (2,"A") sort as C,
            // A, B, a.
            if( other.Sequence == -1 )
            {
                if( this.Sequence == -1 )
                    return string.Compare(this.FieldName, other.FieldName, StringComparison.OrdinalIgnoreCase);
                else
                    return -1;
            }
            else if( this.Sequence == -1 )
            {
                if( other.Sequence == -1 )
                    return string.Compare(this.FieldName, other.FieldName, StringComparison.OrdinalIgnoreCase);
                else
                    return 1;
            }
            else
            {
                if( this.Sequence > other.Sequence )
                    return 1;
                else if( this.Sequence < other.Sequence )
                    return -1;
                else
                    return string.Compare(this.FieldName, other.FieldName, StringComparison.OrdinalIgnoreCase);
            }
        }

        #endregion IComparable<CachedColumn> Members
    }   //end of CachedColumn

    /// <summary>
    /// Represents a grid's cached organization richlistview column objects.
    /// </summary>
    [Serializable]
    public class CachedColumnList : List<CachedColumn>
    {
        /// <summary>
        /// Serialized with the list, so its value survives Serialize and Deserialize; newly
        /// constructed lists start with true.
        /// </summary>
        bool _autoBestFitColumns = true;

        /// <summary>
        /// Not serialized, and BinaryFormatter runs no field initializers, so a deserialized list
        /// starts with IsDirty false.
        /// </summary>
        [NonSerialized]
        private bool _dirty = false;

        public CachedColumnList()
        {
        }

        public CachedColumnList(DevExpress.Web.Mvc.GridViewSettings view)
            : this(view, false)
        {
        }

        public CachedColumnList(DevExpress.Web.Mvc.GridViewSettings view, bool bIncludeSort)
        {
            GetColumnInfo(view, bIncludeSort);
        }

        internal void GetColumnInfo(DevExpress.Web.Mvc.GridViewSettings view, bool bIncludeSort)
        {
            AddViewColumns(view);
        }   //end of GetColumnInfo

        public void AddViewColumns(DevExpress.Web.Mvc.GridViewSettings view)
        {
            // Any columns already in the list are dropped first, so a second call replaces the
            // contents rather than appending to them.
            this.Clear();

            // foreach casts each column to GridViewDataColumn, so a column of any other kind
            // throws InvalidCastException; VisibleIndex becomes Sequence, and the Unit width goes
            // through CachedColumn's Unit constructor.
            foreach (DevExpress.Web.GridViewDataColumn column in view.Columns)
            {
                CachedColumn cachedColumn = new CachedColumn(column.FieldName, column.Caption, column.VisibleIndex, column.Width);
                this.Add(cachedColumn);
            }
        }

        public bool AutoBestFitColumns
        {
            get
            {
                return _autoBestFitColumns;
            }
            set
            {
                _autoBestFitColumns = value;
            }
        }

        public bool IsDirty
        {
            get
            {
                return (_dirty);
            }
            set
            {
                _dirty = value;
            }
        }

        #region Serialization

        /// <summary>
        /// Restricts deserialization to the cached column types.
        /// </summary>
        private sealed class CachedColumnBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Only the type name is checked and assemblyName is ignored; any other type throws,
            /// which Deserialize catches and turns into a null result.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(CachedColumnList).FullName)
                    return typeof(CachedColumnList);
                if (typeName == typeof(CachedColumn).FullName)
                    return typeof(CachedColumn);
                if (typeName == typeof(CachedColumn[]).FullName)
                    return typeof(CachedColumn[]);
                if (typeName == typeof(List<CachedColumn>).FullName)
                    return typeof(List<CachedColumn>);

                throw new System.Runtime.Serialization.SerializationException("Unexpected type " + typeName);
            }
        }

        public static byte[] Serialize(CachedColumnList list)
        {
            using (System.IO.MemoryStream s = new System.IO.MemoryStream())
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // Writes the columns and AutoBestFitColumns; IsDirty is not written.
                bf.Serialize(s, list);

                return s.ToArray();
            }
        }

        public static CachedColumnList Deserialize(byte[] bytes)
        {
            // Null input gives null.
            if( bytes == null )
                return null;

            using( System.IO.MemoryStream s = new System.IO.MemoryStream(bytes) )
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Binder = new CachedColumnBinder();
                try
                {
                    // A stream whose root object is not a CachedColumnList gives null through the
                    // as cast.
                    CachedColumnList list = bf.Deserialize(s) as CachedColumnList;

                    return list;
                }
                catch
                {
                    // Any failure, such as corrupt bytes or a rejected type, also gives null, so
                    // callers cannot tell a missing layout from an unreadable one.
                    return null;
                }
            }
        }

        #endregion Serialization

        /// <summary>
        /// Returns the highest display sequence among the cached columns, or -1 if there is none.
        /// </summary>
        /// <returns></returns>
        internal int GetMaxDisplaySequence()
        {
            int nMaxDisplaySequence = -1;
            this.ForEach(delegate(CachedColumn item)
                {
                    // E.g. sequences 3, -1 and 5 give 5; an empty list keeps the starting -1.
                    if (item.Sequence > nMaxDisplaySequence)
                        nMaxDisplaySequence = item.Sequence;
                });

            return nMaxDisplaySequence;
        }   //end of GetMaxDisplaySequence

    }
}
