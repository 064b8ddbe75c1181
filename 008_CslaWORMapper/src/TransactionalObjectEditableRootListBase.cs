using System;
using System.Web;
using System.Dynamic;
using System.Xml.Serialization;
using System.Windows;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla;
using Csla.Core;

using Csla.WORMapper;


namespace Csla.WORMapper
{
    /// <summary>
    /// Root list whose items save individually; it can also sit under a parent, set through
    /// SetParent.
    /// </summary>
    [Serializable()]
    public abstract class TransactionalObjectEditableRootListBase<T, C> : EditableRootListBase<C>, IChild, ITrackStatus
        where T : TransactionalObjectEditableRootListBase<T, C>
        where C : BusinessBase<C>, ISimpleTransaction
    {

        #region Static factory methods

        /// <summary>
        /// Called to create a new, empty list.
        /// </summary>
        /// <returns>A new collection object.</returns>
        public static T Create()
        {
            // Uses the parameterless constructor of T through reflection, since T has no new()
            // constraint here.
            return Activator.CreateInstance<T>();
        }

        #endregion
        #region Private fields

        private Csla.Core.IParent _parent;

        #endregion
        #region Constructor

        /// <summary>
        /// Protected constructor to block public constructor.
        /// </summary>
        protected TransactionalObjectEditableRootListBase()
        {
            RaiseListChangedEvents = true;
        }

        #endregion

        /// <summary>
        /// Called when a new item is added to the collection. Creates the
        /// child through the data portal when none was supplied.
        /// </summary>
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

        #region Data Access

        protected override void DataPortal_Fetch(object criteria)
        {
            // Base fetch is unsupported; derived lists supply their own query-driven fetch.
            throw new NotSupportedException();
        }

        #endregion

        #region Helper methods

        public object GetRootObject()
        {
            object candidate = this;
            // Walks up through parents until one is not IChild or has no parent; with no parent
            // set the list itself is returned.
            while (candidate is IChild && ((IChild)candidate).GetParent() != null)
                candidate = ((IChild)candidate).GetParent();
            return candidate;
        }

        public void SetParent(Csla.Core.IParent parent)
        {
            _parent = parent;
        }

        #endregion

        #region Implement IChild

        Object IChild.GetParent()
        {
            return _parent;
        }

        bool IChild.IsChild
        {
            // The list counts as a child only once a parent has been set.
            get { return (_parent != null); }
        }

        #endregion

        bool Csla.Core.ITrackStatus.IsValid
        {
            get { return base.IsValid; }
        }

        bool Csla.Core.ITrackStatus.IsSelfValid
        {
            get { return base.IsValid; } // we don't have any rules on ourselves, so aggregate validity
        }

        bool Csla.Core.ITrackStatus.IsDirty
        {
            get { return base.IsDirty; }
        }

        bool Csla.Core.ITrackStatus.IsSelfDirty
        {
            get { return base.IsDirty; } // we don't have any field of our own, so aggregate dirty
        }

        bool Csla.Core.ITrackStatus.IsDeleted
        {
            // Deleting the list as a whole is never tracked, so it never reports itself deleted.
            get { return false; }
        }

        bool Csla.Core.ITrackStatus.IsNew
        {
            get { return false; } // an EditableRootListBase is always an existing object
        }

    }
}
