// Stand-in for CSLA .NET (Csla assembly): property-change notification and n-level undo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Csla.Core
{
    /// <summary>Raises PropertyChanged/PropertyChanging; the handlers are not serialized.</summary>
    [Serializable]
    public abstract class BindableBase : INotifyPropertyChanged, INotifyPropertyChanging
    {
        [NonSerialized] private PropertyChangedEventHandler _propertyChanged;
        [NonSerialized] private PropertyChangingEventHandler _propertyChanging;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        public event PropertyChangingEventHandler PropertyChanging
        {
            add { _propertyChanging += value; }
            remove { _propertyChanging -= value; }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnUnknownPropertyChanged()
        {
            OnPropertyChanged(string.Empty);
        }

        protected virtual void OnPropertyChanging(string propertyName)
        {
            _propertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }
    }

    /// <summary>
    /// N-level undo: CopyState pushes a snapshot of the object's undoable fields (every instance field
    /// of the business class chain but those marked NotUndoable/NonSerialized and delegates); child
    /// objects held in fields (IUndoableObject) take part by cascading instead of being copied.
    /// </summary>
    [Serializable]
    public abstract class UndoableBase : BindableBase, IUndoableObject
    {
        /// <summary>
        /// Not serialized here, so a serialized copy of an object, such as a Clone, starts at
        /// EditLevel 0. In CSLA the undo state stack goes with the object.
        /// </summary>
        [NonSerialized] private Stack<Dictionary<FieldInfo, object>> _states;

        private Stack<Dictionary<FieldInfo, object>> _stateStack
        {
            get { return _states ?? (_states = new Stack<Dictionary<FieldInfo, object>>()); }
        }
        [NotUndoable] private bool _bindingEdit;

        [NonSerialized] private static readonly Dictionary<Type, List<FieldInfo>> _fieldCache = new Dictionary<Type, List<FieldInfo>>();

        protected internal int EditLevel
        {
            get { return _stateStack.Count; }
        }

        int IUndoableObject.EditLevel { get { return EditLevel; } }

        protected bool BindingEdit
        {
            get { return _bindingEdit; }
            set { _bindingEdit = value; }
        }

        protected virtual void CopyingState() { }
        protected virtual void CopyStateComplete() { }
        protected virtual void UndoingChanges() { }
        protected virtual void UndoChangesComplete() { }
        protected virtual void AcceptingChanges() { }
        protected virtual void AcceptChangesComplete() { }

        internal static List<FieldInfo> GetUndoableFields(Type type)
        {
            lock (_fieldCache)
            {
                List<FieldInfo> result;
                if (_fieldCache.TryGetValue(type, out result))
                    return result;
                result = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(UndoableBase); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) ||
                            Attribute.IsDefined(f, typeof(NotUndoableAttribute)))
                            continue;
                        result.Add(f);
                    }
                }
                _fieldCache[type] = result;
                return result;
            }
        }

        protected internal void CopyState(int parentEditLevel)
        {
            ((IUndoableObject)this).CopyState(parentEditLevel, false);
        }

        /// <summary>
        /// The snapshot keeps each field's value by reference. A mutable value that is not an
        /// IUndoableObject, such as a list or an array, therefore stays shared with the live field,
        /// and undo restores the reference but not its contents. CSLA serializes the snapshot
        /// instead. parentEditLevel is also ignored here, while CSLA throws an UndoException when
        /// it is not above the current EditLevel.
        /// </summary>
        void IUndoableObject.CopyState(int parentEditLevel, bool parentBindingEdit)
        {
            CopyingState();
            var state = new Dictionary<FieldInfo, object>();
            foreach (FieldInfo f in GetUndoableFields(GetType()))
            {
                object value = f.GetValue(this);
                if (value is IUndoableObject child && !ReferenceEquals(child, this))
                    child.CopyState(EditLevel + 1, parentBindingEdit);
                state[f] = value;
            }
            _stateStack.Push(state);
            CopyStateComplete();
        }

        protected internal void UndoChanges(int parentEditLevel)
        {
            ((IUndoableObject)this).UndoChanges(parentEditLevel, false);
        }

        /// <summary>
        /// parentEditLevel is ignored here, as it is in AcceptChanges. CSLA throws an UndoException
        /// when a non-empty stack's EditLevel minus one differs from it.
        /// </summary>
        void IUndoableObject.UndoChanges(int parentEditLevel, bool parentBindingEdit)
        {
            UndoingChanges();
            if (_stateStack.Count > 0)
            {
                var state = _stateStack.Pop();
                foreach (var entry in state)
                {
                    entry.Key.SetValue(this, entry.Value);
                    if (entry.Value is IUndoableObject child && !ReferenceEquals(child, this))
                    {
                        while (child.EditLevel > EditLevel)
                            child.UndoChanges(child.EditLevel - 1, parentBindingEdit);
                    }
                }
            }
            UndoChangesComplete();
        }

        protected internal void AcceptChanges(int parentEditLevel)
        {
            ((IUndoableObject)this).AcceptChanges(parentEditLevel, false);
        }

        void IUndoableObject.AcceptChanges(int parentEditLevel, bool parentBindingEdit)
        {
            AcceptingChanges();
            if (_stateStack.Count > 0)
            {
                _stateStack.Pop();
                foreach (FieldInfo f in GetUndoableFields(GetType()))
                {
                    if (f.GetValue(this) is IUndoableObject child && !ReferenceEquals(child, this))
                    {
                        while (child.EditLevel > EditLevel)
                            child.AcceptChanges(child.EditLevel - 1, parentBindingEdit);
                    }
                }
            }
            AcceptChangesComplete();
        }
    }

    /// <summary>
    /// BindingList with the CSLA additions the lists use (AddRange, RemoveItem hooks).
    /// </summary>
    [Serializable]
    public class ExtendedBindingList<T> : BindingList<T>
    {
        public void AddRange(IEnumerable<T> range)
        {
            foreach (T item in range)
                Add(item);
        }
    }

    /// <summary>BindingList that refuses changes while IsReadOnly is true.</summary>
    [Serializable]
    public abstract class ReadOnlyBindingList<C> : ExtendedBindingList<C>, IBusinessObject
    {
        private bool _isReadOnly = true;

        protected ReadOnlyBindingList()
        {
            AllowEdit = false;
            AllowRemove = false;
            AllowNew = false;
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            protected set { _isReadOnly = value; }
        }

        protected override void ClearItems()
        {
            if (IsReadOnly) throw new NotSupportedException("Clear is an invalid operation");
            bool old = AllowRemove;
            AllowRemove = true;
            base.ClearItems();
            AllowRemove = old;
        }

        protected override object AddNewCore()
        {
            if (IsReadOnly) throw new NotSupportedException("Insert is an invalid operation");
            return base.AddNewCore();
        }

        protected override void InsertItem(int index, C item)
        {
            if (IsReadOnly) throw new NotSupportedException("Insert is an invalid operation");
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            if (IsReadOnly) throw new NotSupportedException("Remove is an invalid operation");
            bool old = AllowRemove;
            AllowRemove = true;
            base.RemoveItem(index);
            AllowRemove = old;
        }

        protected override void SetItem(int index, C item)
        {
            if (IsReadOnly) throw new NotSupportedException("Change is an invalid operation");
            base.SetItem(index, item);
        }
    }
}
