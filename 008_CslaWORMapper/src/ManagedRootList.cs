/*
 * Holds editable root objects in a list that can itself sit under a parent, reporting itself as a
 * child and walking up to the topmost object. New rows added through binding are created as data
 * portal children and parented to the list. ITrackStatus reports the base list's validity and
 * dirtiness.
 */
using System;
using System.ComponentModel;
using Csla;

namespace Csla.WORMapper
{
    [Serializable()]
    public class ManagedRootList<C> : EditableRootListBase<C>, IChild, Csla.Core.ITrackStatus
        where C : BusinessBase<C>
    {
        /// <summary>
        /// Set only through SetParent; IChild.IsChild is true only while this is non-null.
        /// </summary>
        private Csla.Core.IParent _parent;

        protected ManagedRootList()
        { }

        /// <summary>
        /// Returns the item requested by index. Overridden to return the items in the list.
        /// </summary>
        public override C SaveItem(int index)
        {
            // Returns the element as it is; no save call is made here.
            return (base[index]);
        }

        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);
            // The list creates and parents a child itself only when no handler has supplied an
            // object.
            if (e.NewObject == null)
            {
                C child = CreateChild();
                ((Csla.Core.IEditableBusinessObject)child).SetParent(this);
                e.NewObject = child;
            }
        }
        public static C CreateChild()
        {
            C child = DataPortal.CreateChild<C>();
            return child;
        }

        /// <summary>
        /// Gives access to the root object
        /// </summary>
        public object GetRootObject()
        {
            // Climbs IChild parents until it reaches one with no parent; a list without a parent
            // returns itself.
            object current = this;
            while (current is IChild  && ((IChild)current).GetParent() != null)
                current = ((IChild)current).GetParent();
            
            return current;
        }
        
        public void SetParent(Csla.Core.IParent parent)
        {
            this._parent = parent;
        }

        #region IChild Memebers
        
        object IChild.GetParent()
        {
            return _parent;
        }

        bool IChild.IsChild
        {
            get { return (this._parent != null); }
        }

        #endregion

        #region ITrackStatus

        /// <summary>
        /// IsSelfValid and IsSelfDirty reuse the whole list's values, and IsDeleted and IsNew
        /// always report false.
        /// </summary>
        bool Csla.Core.ITrackStatus.IsValid { get { return base.IsValid; } }
        bool Csla.Core.ITrackStatus.IsSelfValid { get { return base.IsValid; } }
        bool Csla.Core.ITrackStatus.IsDirty { get { return base.IsDirty; } }
        bool Csla.Core.ITrackStatus.IsSelfDirty { get { return base.IsDirty; } }
        bool Csla.Core.ITrackStatus.IsDeleted {get {return false;} }
        bool Csla.Core.ITrackStatus.IsNew { get { return false; } }
        #endregion
    }
}
