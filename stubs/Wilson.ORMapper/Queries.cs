// Stand-in for Wilson ORMapper (Wilson.ORMapper assembly): queries, readers and object sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Wilson.ORMapper.Internals;

namespace Wilson.ORMapper
{
    /// <summary>A query of a mapped type: SQL where/sort/group clauses over the type's table, and a page.</summary>
    [Serializable]
    public class ObjectQuery
    {
        public ObjectQuery(Type objectType, string whereClause, string sortClause)
            : this(objectType, whereClause, sortClause, 0, 1, false, null) { }

        public ObjectQuery(Type objectType, string whereClause, string sortClause, int pageSize, int pageIndex)
            : this(objectType, whereClause, sortClause, pageSize, pageIndex, false, null) { }

        public ObjectQuery(Type objectType, string whereClause, string sortClause, int pageSize, int pageIndex, bool skipCounts)
            : this(objectType, whereClause, sortClause, pageSize, pageIndex, skipCounts, null) { }

        public ObjectQuery(Type objectType, string whereClause, string sortClause, int pageSize, int pageIndex, bool skipCounts, string groupClause)
        {
            ObjectType = objectType;
            WhereClause = whereClause ?? string.Empty;
            SortClause = sortClause ?? string.Empty;
            PageSize = pageSize < 0 ? 0 : pageSize;
            PageIndex = pageIndex < 1 ? 1 : pageIndex;
            SkipCounts = skipCounts;
            GroupClause = groupClause;
        }

        public Type ObjectType { get; private set; }
        public string WhereClause { get; private set; }
        public string SortClause { get; private set; }
        public int PageSize { get; private set; }
        public int PageIndex { get; private set; }
        public bool SkipCounts { get; private set; }
        public string GroupClause { get; private set; }
    }

    [Serializable]
    public class ObjectQuery<T> : ObjectQuery
    {
        public ObjectQuery() : base(typeof(T), null, null) { }
        public ObjectQuery(string whereClause) : base(typeof(T), whereClause, null) { }
        public ObjectQuery(string whereClause, string sortClause) : base(typeof(T), whereClause, sortClause) { }
        public ObjectQuery(string whereClause, string sortClause, int pageSize, int pageIndex) : base(typeof(T), whereClause, sortClause, pageSize, pageIndex) { }
    }

    /// <summary>
    /// A query in terms of the type's properties: "Name = ? AND Qty &gt; ?" with positional '?'
    /// values. Compile turns property names into columns and '?' into @P0, @P1 ...
    /// </summary>
    [Serializable]
    public class OPathQuery
    {
        public OPathQuery(Type objectType, string expression) : this(objectType, expression, null) { }

        public OPathQuery(Type objectType, string expression, string sort)
        {
            ObjectType = objectType;
            Expression = expression ?? string.Empty;
            Sort = sort ?? string.Empty;
        }

        public Type ObjectType { get; private set; }
        public string Expression { get; private set; }
        public string Sort { get; private set; }

        public ObjectQuery Compile(ObjectSpace objectSpace)
        {
            EntityMap map = objectSpace.Context.Mappings.Require(ObjectType);
            Commands commands = objectSpace.Context.Mappings.Commands(ObjectType);
            return new ObjectQuery(ObjectType, Translate(Expression, map, commands, true), Translate(Sort, map, commands, false));
        }

        private static string Translate(string text, EntityMap map, Commands commands, bool parameters)
        {
            int index = 0;
            return Regex.Replace(text, @"'(?:[^']|'')*'|\?|[A-Za-z_][A-Za-z0-9_]*", m =>
            {
                if (m.Value.StartsWith("'"))
                    return m.Value;
                if (m.Value == "?")
                    return parameters ? "@P" + (index++) : m.Value;
                FieldMap field = map.GetFieldMap(m.Value, true);
                if (field == null)
                    return m.Value;
                return field is LookupMap ? commands.GetDelimited(field.Field) : commands.GetDelimited(map.Table, field.Field);
            });
        }
    }

    [Serializable]
    public class OPathQuery<T> : OPathQuery
    {
        public OPathQuery(string expression) : base(typeof(T), expression) { }
        public OPathQuery(string expression, string sort) : base(typeof(T), expression, sort) { }
    }

    /// <summary>The objects a query returned, read one by one (all rows are fetched when it opens).</summary>
    public class ObjectReader : IEnumerable, IDisposable
    {
        private readonly List<object> _objects;
        private int _position = -1;

        internal ObjectReader(Type objectType, List<object> objects, int pageIndex, int pageCount, int totalCount)
        {
            ObjectType = objectType;
            _objects = objects;
            PageIndex = pageIndex;
            PageCount = pageCount;
            TotalCount = totalCount;
        }

        public Type ObjectType { get; private set; }
        public int PageIndex { get; private set; }
        public int PageCount { get; private set; }
        public int TotalCount { get; private set; }
        public bool HasObjects { get { return _objects.Count > 0; } }
        internal List<object> Objects { get { return _objects; } }

        public bool Read()
        {
            if (_position + 1 >= _objects.Count)
                return false;
            _position++;
            return true;
        }

        public object Current()
        {
            return _position >= 0 && _position < _objects.Count ? _objects[_position] : null;
        }

        public IEnumerator GetEnumerator()
        {
            while (Read())
                yield return Current();
        }

        /// <summary>
        /// Close and Dispose do nothing in this stub, since every row is already in the list; in
        /// Wilson ORMapper the reader holds an open data reader and its connection until it is
        /// closed.
        /// </summary>
        public void Close() { }

        public void Dispose() { }
    }

    public class ObjectReader<T> : ObjectReader, IEnumerable<T>
    {
        internal ObjectReader(ObjectReader reader)
            : base(reader.ObjectType, reader.Objects, reader.PageIndex, reader.PageCount, reader.TotalCount) { }

        public new T Current() { return (T)base.Current(); }

        public new IEnumerator<T> GetEnumerator()
        {
            while (Read())
                yield return Current();
        }
    }

    /// <summary>A page of objects, indexed by position and by key.</summary>
    [Serializable]
    public class ObjectSet : IList
    {
        private readonly List<object> _items = new List<object>();
        private readonly List<object> _keys = new List<object>();

        public ObjectSet(Type objectType, int pageIndex, int pageCount, int totalCount)
        {
            ObjectType = objectType;
            PageIndex = pageIndex;
            PageCount = pageCount;
            TotalCount = totalCount;
        }

        public Type ObjectType { get; private set; }
        public int PageIndex { get; private set; }
        public int PageCount { get; private set; }
        public int TotalCount { get; private set; }

        internal void Add(object key, object item)
        {
            _keys.Add(key);
            _items.Add(item);
        }

        /// <summary>The position of the object filed under the key (-1 when absent).</summary>
        public int IndexOfKey(object key)
        {
            for (int i = 0; i < _keys.Count; i++)
                if (KeysEqual(_keys[i], key))
                    return i;
            return -1;
        }

        private static bool KeysEqual(object a, object b)
        {
            if (a is object[] x && b is object[] y)
                return x.SequenceEqual(y);
            return Equals(a, b);
        }

        /// <summary>Puts the object in the place of the one under oldKey, filed under newKey.</summary>
        public void Replace(object oldKey, object newKey, object item)
        {
            int i = IndexOfKey(oldKey);
            if (i < 0)
                throw new ArgumentException("Key not found in the object set");
            _keys[i] = newKey;
            _items[i] = item;
        }

        public object GetKey(int index) { return _keys[index]; }

        public object this[int index]
        {
            get { return _items[index]; }
            set { _items[index] = value; }
        }

        public int Count { get { return _items.Count; } }
        public bool IsReadOnly { get { return false; } }
        public bool IsFixedSize { get { return false; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return this; } }

        public int Add(object value)
        {
            Add(null, value);
            return _items.Count - 1;
        }

        public void Clear() { _items.Clear(); _keys.Clear(); }
        public bool Contains(object value) { return _items.Contains(value); }
        public int IndexOf(object value) { return _items.IndexOf(value); }
        public void Insert(int index, object value) { _items.Insert(index, value); _keys.Insert(index, null); }
        public void Remove(object value) { int i = IndexOf(value); if (i >= 0) RemoveAt(i); }
        public void RemoveAt(int index) { _items.RemoveAt(index); _keys.RemoveAt(index); }
        public void CopyTo(Array array, int index) { ((ICollection)_items).CopyTo(array, index); }
        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }
}
