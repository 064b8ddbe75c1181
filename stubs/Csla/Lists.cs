// Stand-in for CSLA .NET (Csla assembly): editable child lists (BusinessListBase), lists of
// editable roots (EditableRootListBase), read-only lists, name/value lists and FilteredBindingList.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Csla.Core;
using Csla.Server;

namespace Csla
{
    /// <summary>Base of the list classes: the data portal hooks.</summary>
    [Serializable]
    public abstract class PortalList<C> : ExtendedBindingList<C>, IDataPortalTarget, IBusinessObject
    {
        protected virtual void DataPortal_Create() { }
        protected virtual void DataPortal_Fetch(object criteria) { throw new NotSupportedException("Invalid operation - fetch not allowed"); }
        protected virtual void DataPortal_Update() { throw new NotSupportedException("Invalid operation - update not allowed"); }
        protected virtual void DataPortal_Delete(object criteria) { throw new NotSupportedException("Invalid operation - delete not allowed"); }
        protected virtual void DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { }
        protected virtual void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }
        protected virtual void DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }
        protected virtual void Child_OnDataPortalInvoke(DataPortalEventArgs e) { }
        protected virtual void Child_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }
        protected virtual void Child_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }
        internal virtual void MarkListAsChild() { }

        void IDataPortalTarget.MarkAsChild() { MarkListAsChild(); }
        void IDataPortalTarget.MarkNew() { }
        void IDataPortalTarget.MarkOld() { }
        void IDataPortalTarget.DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { DataPortal_OnDataPortalInvoke(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { DataPortal_OnDataPortalInvokeComplete(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { DataPortal_OnDataPortalException(e, ex); }
        void IDataPortalTarget.Child_OnDataPortalInvoke(DataPortalEventArgs e) { Child_OnDataPortalInvoke(e); }
        void IDataPortalTarget.Child_OnDataPortalInvokeComplete(DataPortalEventArgs e) { Child_OnDataPortalInvokeComplete(e); }
        void IDataPortalTarget.Child_OnDataPortalException(DataPortalEventArgs e, Exception ex) { Child_OnDataPortalException(e, ex); }
    }

    /// <summary>
    /// An editable list of child objects: removed children go to DeletedList until saved, and
    /// BeginEdit/CancelEdit/ApplyEdit cascade to the children and restore the list's membership.
    /// </summary>
    [Serializable]
    public abstract class BusinessListBase<T, C> : PortalList<C>, IEditableCollection, IParent, ICloneable, ISavable, ITrackStatus
        where T : BusinessListBase<T, C>
        where C : IEditableBusinessObject
    {
        private List<C> _deletedList;
        private bool _isChild;
        // Copied with the list: the lists of a parent's saved copy belong to that copy.
        private IParent _parent;
        /// <summary>
        /// All Saved handlers are dropped when the list is serialized or cloned in this stub,
        /// unlike CSLA, which keeps serializable handlers and drops only the rest.
        /// </summary>
        [NonSerialized] private EventHandler<SavedEventArgs> _saved;
        private Stack<Tuple<List<C>, List<C>>> _stateStack = new Stack<Tuple<List<C>, List<C>>>();
        private bool _undoing;

        protected BusinessListBase()
        {
            AllowNew = true;
        }

        public event EventHandler<SavedEventArgs> Saved
        {
            add { _saved += value; }
            remove { _saved -= value; }
        }

        protected List<C> DeletedList
        {
            get { return _deletedList ?? (_deletedList = new List<C>()); }
        }

        public bool ContainsDeleted(C item) { return DeletedList.Contains(item); }

        #region Status

        public bool IsChild { get { return _isChild; } }

        protected void MarkAsChild() { _isChild = true; }

        internal override void MarkListAsChild() { MarkAsChild(); }

        public virtual bool IsDirty
        {
            get { return DeletedList.Count > 0 || this.Any(c => c.IsDirty); }
        }

        public virtual bool IsValid
        {
            get { return this.All(c => c.IsValid); }
        }

        public virtual bool IsSavable { get { return IsDirty && IsValid; } }

        bool ITrackStatus.IsSelfDirty { get { return IsDirty; } }
        bool ITrackStatus.IsSelfValid { get { return IsValid; } }
        bool ITrackStatus.IsDeleted { get { return false; } }
        bool ITrackStatus.IsNew { get { return false; } }

        protected IParent Parent { get { return _parent; } }

        protected virtual void SetParent(IParent parent) { _parent = parent; }

        void IEditableCollection.SetParent(IParent parent) { SetParent(parent); }

        #endregion

        #region Insert/remove

        protected override void InsertItem(int index, C item)
        {
            // A list of a parent makes what joins it its child (a row bound from a form and added),
            // so after the parent's save it is removed through the list like the rows fetched into it.
            if (_parent != null && item is Core.BusinessBase child && !child.IsChild)
                ((IDataPortalTarget)child).MarkAsChild();
            item.EditLevelAdded = EditLevel;
            item.SetParent(this);
            while (item.EditLevel < EditLevel)
                item.CopyState(item.EditLevel + 1, false);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            C child = this[index];
            base.RemoveItem(index);
            if (!_undoing)
                CopyToDeletedList(child);
        }

        protected override void SetItem(int index, C item)
        {
            C old = this[index];
            item.SetParent(this);
            base.SetItem(index, item);
            if (!ReferenceEquals(old, item) && !_undoing)
                CopyToDeletedList(old);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveItem(0);
            base.ClearItems();
        }

        private void CopyToDeletedList(C child)
        {
            // A new child that was never saved is dropped; an old one waits in DeletedList for the save.
            if (child.IsNew && child.EditLevelAdded >= EditLevel && EditLevel == 0)
                return;
            child.DeleteChild();
            if (!DeletedList.Contains(child))
                DeletedList.Add(child);
        }

        void IParent.RemoveChild(IEditableBusinessObject child)
        {
            Remove((C)child);
        }

        void IEditableCollection.RemoveChild(IEditableBusinessObject child)
        {
            Remove((C)child);
        }

        void IParent.ApplyEditChild(IEditableBusinessObject child) { }

        #endregion

        #region Undo

        protected int EditLevel { get { return _stateStack.Count; } }

        int IUndoableObject.EditLevel { get { return EditLevel; } }

        /// <summary>
        /// This stub allows BeginEdit, CancelEdit and ApplyEdit on a child list as well. CSLA's
        /// BusinessListBase throws NotSupportedException when any of them is called on a child
        /// list.
        /// </summary>
        public void BeginEdit() { ((IUndoableObject)this).CopyState(EditLevel + 1, false); }

        public void CancelEdit() { ((IUndoableObject)this).UndoChanges(EditLevel - 1, false); }

        public void ApplyEdit() { ((IUndoableObject)this).AcceptChanges(EditLevel - 1, false); }

        /// <summary>
        /// This stub ignores parentEditLevel and pushes a snapshot on every call. CSLA's list
        /// checks it against its own edit level and throws an UndoException when the two do not
        /// match.
        /// </summary>
        void IUndoableObject.CopyState(int parentEditLevel, bool parentBindingEdit)
        {
            _stateStack.Push(Tuple.Create(this.ToList(), DeletedList.ToList()));
            foreach (C child in this.Concat(DeletedList))
                child.CopyState(EditLevel, parentBindingEdit);
        }

        void IUndoableObject.UndoChanges(int parentEditLevel, bool parentBindingEdit)
        {
            if (_stateStack.Count == 0)
                return;
            var state = _stateStack.Pop();
            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            _undoing = true;
            try
            {
                base.ClearItems();
                foreach (C child in state.Item1.Concat(state.Item2))
                    while (child.EditLevel > EditLevel)
                        child.UndoChanges(child.EditLevel - 1, parentBindingEdit);
                foreach (C child in state.Item1)
                    base.InsertItem(Count, child);
                _deletedList = state.Item2;
            }
            finally
            {
                _undoing = false;
                RaiseListChangedEvents = raise;
            }
            ResetBindings();
        }

        void IUndoableObject.AcceptChanges(int parentEditLevel, bool parentBindingEdit)
        {
            if (_stateStack.Count == 0)
                return;
            _stateStack.Pop();
            foreach (C child in this.Concat(DeletedList))
            {
                while (child.EditLevel > EditLevel)
                    child.AcceptChanges(child.EditLevel - 1, parentBindingEdit);
                if (child.EditLevelAdded > EditLevel)
                    child.EditLevelAdded = EditLevel;
            }
            DeletedList.RemoveAll(c => c.IsNew);
        }

        #endregion

        #region Save and clone

        public virtual T Save()
        {
            if (IsChild)
                throw new NotSupportedException("Can not directly save a child list");
            if (EditLevel > 0)
                throw new Validation.ValidationException("Object is still being edited and can not be saved");
            if (!IsValid)
                throw new Validation.ValidationException("Object is not valid and can not be saved");
            T result = IsDirty ? DataPortal.Update<T>((T)this) : (T)this;
            _saved?.Invoke(this, new SavedEventArgs(result));
            return result;
        }

        object ISavable.Save() { return Save(); }
        void ISavable.SaveComplete(object newObject) { _saved?.Invoke(this, new SavedEventArgs(newObject)); }

        public T Clone() { return (T)ObjectCloner.Clone(this); }

        object ICloneable.Clone() { return Clone(); }

        [OnDeserialized]
        private void OnDeserializedList(StreamingContext context)
        {
            foreach (C child in this)
                child.SetParent(this);
        }

        #endregion
    }

    /// <summary>A list of editable root objects: each item is saved on its own (SaveItem), and removing an item deletes it.</summary>
    [Serializable]
    public abstract class EditableRootListBase<C> : PortalList<C>, IParent, ICloneable where C : IEditableBusinessObject, ISavable
    {
        [NonSerialized] private bool _activelySaving;

        protected EditableRootListBase()
        {
            AllowNew = true;
        }

        public bool IsDirty { get { return this.Any(c => c.IsDirty); } }

        public bool IsValid { get { return this.All(c => c.IsValid); } }

        public bool IsReadOnly { get; protected set; }

        /// <summary>Saves the item at the index and puts the saved object in its place.</summary>
        public virtual C SaveItem(int index)
        {
            C item = this[index];
            // This stub commits just one edit level before the save and does not restore it
            // afterwards. CSLA commits every level and copies the state back to the item's earlier
            // edit level once the save is done.
            if (item.EditLevel > 0)
                item.ApplyEdit();
            C saved = item;
            if (item.IsDirty)
            {
                _activelySaving = true;
                try
                {
                    saved = (C)item.Save();
                }
                finally
                {
                    _activelySaving = false;
                }
                if (!item.IsDeleted && index < Count)
                {
                    bool raise = RaiseListChangedEvents;
                    RaiseListChangedEvents = false;
                    base.SetItem(index, saved);
                    saved.SetParent(this);
                    RaiseListChangedEvents = raise;
                    OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
                }
            }
            return saved;
        }

        public C SaveItem(C item)
        {
            return SaveItem(IndexOf(item));
        }

        protected override void InsertItem(int index, C item)
        {
            item.SetParent(this);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            C item = this[index];
            if (!IsReadOnly && !_activelySaving && !item.IsNew)
            {
                // Removing a saved item deletes it from the database.
                ((Core.BusinessBase)(object)item).Delete();
                bool raise = RaiseListChangedEvents;
                RaiseListChangedEvents = false;
                SaveItem(index);
                RaiseListChangedEvents = raise;
            }
            base.RemoveItem(index);
        }

        void IParent.RemoveChild(IEditableBusinessObject child)
        {
            if (child.IsNew)
                Remove((C)child);
        }

        void IParent.ApplyEditChild(IEditableBusinessObject child)
        {
            if (!child.IsNew && child.IsDirty && child.IsValid)
                SaveItem((C)child);
        }

        object ICloneable.Clone() { return ObjectCloner.Clone(this); }

        [OnDeserialized]
        private void OnDeserializedList(StreamingContext context)
        {
            foreach (C child in this)
                child.SetParent(this);
        }
    }

    /// <summary>A read-only list of read-only objects.</summary>
    [Serializable]
    public abstract class ReadOnlyListBase<T, C> : ReadOnlyBindingList<C>, IDataPortalTarget, IReadOnlyCollection, ICloneable
        where T : ReadOnlyListBase<T, C>
    {
        protected virtual void DataPortal_Fetch(object criteria) { throw new NotSupportedException("Invalid operation - fetch not allowed"); }
        protected virtual void DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { }
        protected virtual void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }
        protected virtual void DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }

        void IDataPortalTarget.MarkAsChild() { }
        void IDataPortalTarget.MarkNew() { }
        void IDataPortalTarget.MarkOld() { }
        void IDataPortalTarget.DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { DataPortal_OnDataPortalInvoke(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { DataPortal_OnDataPortalInvokeComplete(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { DataPortal_OnDataPortalException(e, ex); }
        void IDataPortalTarget.Child_OnDataPortalInvoke(DataPortalEventArgs e) { }
        void IDataPortalTarget.Child_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }
        void IDataPortalTarget.Child_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }

        public T Clone() { return (T)ObjectCloner.Clone(this); }

        object ICloneable.Clone() { return Clone(); }
    }

    /// <summary>A read-only list of key/value pairs.</summary>
    [Serializable]
    public abstract class NameValueListBase<K, V> : ReadOnlyBindingList<NameValueListBase<K, V>.NameValuePair>, IDataPortalTarget, ICloneable
    {
        [Serializable]
        public class NameValuePair
        {
            public NameValuePair(K key, V value)
            {
                Key = key;
                Value = value;
            }

            public K Key { get; private set; }
            public V Value { get; private set; }

            public override string ToString() { return Convert.ToString(Value); }
        }

        /// <summary>Criteria naming the list type.</summary>
        [Serializable]
        protected class Criteria : CriteriaBase
        {
            public Criteria(Type collectionType) : base(collectionType) { }
        }

        public V Value(K key)
        {
            NameValuePair item = GetItemByKey(key);
            return item == null ? default(V) : item.Value;
        }

        public K Key(V value)
        {
            NameValuePair item = GetItemByValue(value);
            return item == null ? default(K) : item.Key;
        }

        public bool ContainsKey(K key) { return GetItemByKey(key) != null; }

        public bool ContainsValue(V value) { return GetItemByValue(value) != null; }

        public NameValuePair GetItemByKey(K key) { return this.FirstOrDefault(i => Equals(i.Key, key)); }

        public NameValuePair GetItemByValue(V value) { return this.FirstOrDefault(i => Equals(i.Value, value)); }

        protected virtual void DataPortal_Fetch(object criteria) { throw new NotSupportedException("Invalid operation - fetch not allowed"); }
        protected virtual void DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { }
        protected virtual void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }
        protected virtual void DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }

        void IDataPortalTarget.MarkAsChild() { }
        void IDataPortalTarget.MarkNew() { }
        void IDataPortalTarget.MarkOld() { }
        void IDataPortalTarget.DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { DataPortal_OnDataPortalInvoke(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { DataPortal_OnDataPortalInvokeComplete(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { DataPortal_OnDataPortalException(e, ex); }
        void IDataPortalTarget.Child_OnDataPortalInvoke(DataPortalEventArgs e) { }
        void IDataPortalTarget.Child_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }
        void IDataPortalTarget.Child_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }

        object ICloneable.Clone() { return ObjectCloner.Clone(this); }
    }

    /// <summary>Decides whether an item passes a filter.</summary>
    public delegate bool FilterProvider(object item, object filter);

    /// <summary>A filtered view over a list; changes go through to the source list.</summary>
    public class FilteredBindingList<T> : IList<T>, IBindingList, ICancelAddNew, ITypedList
    {
        private readonly IList<T> _list;
        private readonly List<int> _filterIndex = new List<int>();
        private PropertyDescriptor _filterBy;
        private object _filter;
        private bool _filtered;

        public FilteredBindingList(IList<T> list)
        {
            _list = list;
            if (_list is IBindingList bl)
                bl.ListChanged += SourceChanged;
        }

        public FilteredBindingList(IList<T> list, FilterProvider filterProvider) : this(list)
        {
            FilterProvider = filterProvider;
        }

        public FilterProvider FilterProvider { get; set; }

        public IList<T> SourceList { get { return _list; } }

        public bool IsFiltered { get { return _filtered; } }

        public event ListChangedEventHandler ListChanged;

        public void ApplyFilter(string propertyName, object filter)
        {
            PropertyDescriptor property = null;
            if (!string.IsNullOrEmpty(propertyName))
            {
                property = TypeDescriptor.GetProperties(typeof(T))[propertyName];
                if (property == null)
                    throw new ArgumentException("Property not found: " + propertyName);
            }
            ApplyFilter(property, filter);
        }

        public void ApplyFilter(PropertyDescriptor property, object filter)
        {
            _filterBy = property;
            _filter = filter;
            DoFilter();
        }

        public void RemoveFilter()
        {
            _filtered = false;
            _filter = null;
            _filterBy = null;
            _filterIndex.Clear();
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0));
        }

        private bool Passes(T item)
        {
            object value = _filterBy == null ? item : _filterBy.GetValue(item);
            if (FilterProvider != null)
                return FilterProvider(value, _filter);
            return value != null && _filter != null &&
                   value.ToString().StartsWith(_filter.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        private void DoFilter()
        {
            _filterIndex.Clear();
            for (int i = 0; i < _list.Count; i++)
                if (Passes(_list[i]))
                    _filterIndex.Add(i);
            _filtered = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, 0));
        }

        private void SourceChanged(object sender, ListChangedEventArgs e)
        {
            if (_filtered)
                DoFilter();
            else
                OnListChanged(e);
        }

        protected virtual void OnListChanged(ListChangedEventArgs e)
        {
            ListChanged?.Invoke(this, e);
        }

        private int SourceIndex(int index) { return _filtered ? _filterIndex[index] : index; }

        public int OriginalIndex(int filteredIndex) { return SourceIndex(filteredIndex); }

        public T this[int index]
        {
            get { return _list[SourceIndex(index)]; }
            set { _list[SourceIndex(index)] = value; }
        }

        public int Count { get { return _filtered ? _filterIndex.Count : _list.Count; } }

        public bool IsReadOnly { get { return _list.IsReadOnly; } }

        public int IndexOf(T item)
        {
            int i = _list.IndexOf(item);
            return _filtered ? _filterIndex.IndexOf(i) : i;
        }

        public void Insert(int index, T item) { _list.Insert(index, item); }

        public void RemoveAt(int index) { _list.RemoveAt(SourceIndex(index)); }

        public void Add(T item) { _list.Add(item); }

        public void Clear()
        {
            for (int i = Count - 1; i >= 0; i--)
                RemoveAt(i);
        }

        public bool Contains(T item) { return IndexOf(item) >= 0; }

        public void CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
                array[arrayIndex + i] = this[i];
        }

        public bool Remove(T item)
        {
            int i = IndexOf(item);
            if (i < 0) return false;
            RemoveAt(i);
            return true;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        #region IBindingList / IList

        private IBindingList Binding { get { return _list as IBindingList; } }

        object IList.this[int index] { get { return this[index]; } set { this[index] = (T)value; } }
        bool IList.IsFixedSize { get { return false; } }
        int IList.Add(object value) { Add((T)value); return IndexOf((T)value); }
        bool IList.Contains(object value) { return value is T t && Contains(t); }
        int IList.IndexOf(object value) { return value is T t ? IndexOf(t) : -1; }
        void IList.Insert(int index, object value) { Insert(index, (T)value); }
        void IList.Remove(object value) { Remove((T)value); }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        void ICollection.CopyTo(Array array, int index) { CopyTo((T[])array, index); }

        public bool AllowNew { get { return Binding != null && Binding.AllowNew; } }
        public bool AllowEdit { get { return Binding == null || Binding.AllowEdit; } }
        public bool AllowRemove { get { return Binding == null || Binding.AllowRemove; } }
        bool IBindingList.SupportsChangeNotification { get { return true; } }
        bool IBindingList.SupportsSearching { get { return true; } }
        bool IBindingList.SupportsSorting { get { return false; } }
        bool IBindingList.IsSorted { get { return false; } }
        PropertyDescriptor IBindingList.SortProperty { get { return null; } }
        ListSortDirection IBindingList.SortDirection { get { return ListSortDirection.Ascending; } }

        public object AddNew()
        {
            object item = Binding.AddNew();
            if (_filtered)
                _filterIndex.Add(_list.IndexOf((T)item));
            return item;
        }

        void IBindingList.AddIndex(PropertyDescriptor property) { }
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) { throw new NotSupportedException(); }
        void IBindingList.RemoveIndex(PropertyDescriptor property) { }
        void IBindingList.RemoveSort() { }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            for (int i = 0; i < Count; i++)
                if (Equals(property.GetValue(this[i]), key))
                    return i;
            return -1;
        }

        void ICancelAddNew.CancelNew(int itemIndex)
        {
            (_list as ICancelAddNew)?.CancelNew(SourceIndex(itemIndex));
        }

        void ICancelAddNew.EndNew(int itemIndex)
        {
            (_list as ICancelAddNew)?.EndNew(SourceIndex(itemIndex));
        }

        public virtual PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return TypeDescriptor.GetProperties(typeof(T));
        }

        public virtual string GetListName(PropertyDescriptor[] listAccessors) { return typeof(T).Name; }

        #endregion
    }
}
