using System;
using System.Collections.Generic;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Class to wrap a single business object and manage it as an editable child.
    /// Unlike the standard Csla.DataPortal.HostProxy, which requires the wrapped child to implement IEditableBusinessObject exclusively,
    /// this class will treat the child as an IEditableBusinessObject, IEditableCollection, OR an IReadOnlyCollection depending on
    /// which interface the child object exposes.
    /// <remarks>
    /// This class has very limited capabilities to support editing the reference to the child object, it simply manages the lifetime of
    /// the child object and will recursively traverse further up the object hierarchy if the child is another SingleObjectCache instance.
    /// The user is responsible for creating, disposing, and knowing when to Accept/Reject/Undo the child object.
    /// </remarks>
    /// </summary>
	[Serializable]
    [Obsolete("Register a DependencyPropertyInfo for object T instead")]
    public partial class SingleObjectCache<T> : Csla.Core.IUndoableObject
        where T : WORMapperBusinessBase<T>
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public SingleObjectCache() { }

        /// <summary>
        /// Construct a SingleObjectCache containing a reference to a business object
        /// </summary>
        /// <param name="objectRef">Reference to a business object to be cached</param>
        public SingleObjectCache(T objectRef)
        {
            this.ObjectReference = objectRef;
        }

        /// <summary>
        /// Conversion operator to simulate delegation to the contained business object.
        /// A NULL SingleObjectCache<T> instance will convert to a NULL business object.
        /// </summary>
        /// <param name="value"> instance of SingleObjectCache<T> to be converted to the contained business object</param>
        /// <returns>the cached business object, or NULL if the cache is empty</returns>
        public static explicit operator T(SingleObjectCache<T> value)
        {
            // An explicit cast from a null cache gives null instead of throwing.
            return value == null ? (T)null : value.ObjectReference;
        }

        T _object = null;
        object _objectKey = null;

        /// <summary>
        /// Reference the cached business object.
        /// </summary>
        public T ObjectReference
        {
            get { return _object; }
            set
            {
                _object = value;
                // Setting null leaves the previous key in place, so ObjectKey can still hold the
                // old object's key.
                if (_object != null) _objectKey = ((WORMapperBusinessBase<T>)_object).GetPrimaryKeyValue();
            }
        }

		/// <summary>
		/// Get primary key value identifying the object referenced by this SingleObjectCache<T>
		/// </summary>
        public object ObjectKey
        {
            get { return _objectKey; }
        }

        /// <summary>
        /// Given a data/foreign key, determine if the cached business object must be updated, and if so, replace it.
        /// Callers should use this method to ensure that the cached business object is updated when the referencing key changes.
        /// </summary>
        /// <param name="currentKey">the foreign/data-bound key used to determine the associated business object</param>
        /// <returns>the cached business object if it is current, otherwise a reference to a new object resulting from the change in parent/key value</returns>
        public T GetObject(object currentKey)
        {
            return GetObject(null, currentKey);
        }

        /// <summary>
        /// Given a data/foreign key, returns the cached business object when it was read for that key, else reads the object
        /// for the key (none for a null or empty key) and makes it the reference, managed by the parent when one is given.
        /// </summary>
        /// <param name="parent">the object holding this cache, or null</param>
        /// <param name="currentKey">the foreign/data-bound key used to determine the associated business object</param>
        public T GetObject(ISyncEditLevel parent, object currentKey)
        {
            if (currentKey == null || (currentKey is string && ((string)currentKey).Length == 0))
            {
                if (_object != null)
                    SetObjectReference(parent, null);
                return null;
            }

            if (_object == null || !object.Equals(currentKey, _objectKey))
                SetObjectReference(parent, WORMapperBusinessBase<T>.Get(currentKey));
            return _object;
        }

        /// <summary>
        /// Test to see if a ISyncEditLevel(((IMappedBusinessObject)parent).ConcreteObject) declares this SingleObjectCache instance transient
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        protected bool IsManagedBy(ISyncEditLevel parent)
        {
            foreach (Csla.Core.IPropertyInfo prop in parent.ManagedPropertyTable.Values)
            {
                // Any managed property whose declared type is this exact cache type counts, not
                // only the one that holds this instance.
                if (prop.Type == this.GetType())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Setter for business object reference that manages edit levels correctly
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        public void SetObjectReference(ISyncEditLevel parent, T child)
        {
            // Unlike the ObjectReference setter, a null child clears the key here.
            if (child == null) _objectKey = null; else _objectKey = ((WORMapperBusinessBase<T>)child).GetPrimaryKeyValue();
            T old = _object;
            if (parent != null)
            {
                // For a cache held in a managed property only the edit level and parent are
                // synced, and the parent's child list is left as it is.
                if (IsManagedBy(parent))
                {
                    //Allow Limited Editability: we cannot directly control the class/type of child object,
                    //but we can manage the edit level to allow for AcceptChanges/UndoChanges/EndEdit/CancelEdit to be used.
                    //In this case we silently ignore any changes to the object reference.
                    if (child != null)
                    {
                        // The child's edit level is matched to the parent before linking, so later
                        // undo and accept calls reach both at the same level.
                        parent.SyncEditLevel(child);
                        if (parent is Core.IParent)
                        {
                            ((Csla.Core.IEditableBusinessObject)child).SetParent((Core.IParent)parent);
                        }
                    }
                }
                else
                {
                    //remove old child from list of children
                    if (old != null && parent.ActiveChildList.Contains(old))
                    {
                        // The old child is removed first so that replacing a reference never
                        // leaves two children in the list.
                        parent.ActiveChildList.Remove(old);
                    }

                    // Manage a new reference
                    if (child != null)
                    {
                        parent.SyncEditLevel(child);
                        // add new child to list of children
                        parent.ActiveChildList.Add(child);
                        if ((parent is Csla.Core.IParent))
                        {
                            ((Csla.Core.IEditableBusinessObject)child).SetParent((Csla.Core.IParent)parent);
                        }
                    }
                }
            }
            // The reference is stored last and always, whether the child was null or had a parent.
            _object = child;
        }

        #region IUndoableObject Members

        int Core.IUndoableObject.EditLevel
        {
            // An empty cache reports edit level 0.
            get { return (_object == null) ? 0 : ((Csla.Core.IUndoableObject)_object).EditLevel; }
        }

        void Core.IUndoableObject.CopyState(int parentEditLevel, bool parentBindingEdit)
        {
            if (_object != null)
                ((Csla.Core.IUndoableObject)_object).CopyState(parentEditLevel, parentBindingEdit);
        }

        void Core.IUndoableObject.UndoChanges(int parentEditLevel, bool parentBindingEdit)
        {
            if (_object != null)
            {
                ((Csla.Core.IUndoableObject)_object).UndoChanges(parentEditLevel, parentBindingEdit);
                // Undo can restore earlier key values, so the cached key is read again to match
                // the restored object.
                _objectKey = _object.GetPrimaryKeyValue();
            }
        }

        void Core.IUndoableObject.AcceptChanges(int parentEditLevel, bool parentBindingEdit)
        {
            if (_object != null)
            {
                ((Csla.Core.IUndoableObject)_object).AcceptChanges(parentEditLevel, parentBindingEdit);
            }
        }

        #endregion
    }
}
