using System;
using System.ComponentModel;

using Csla;
using Csla.WORMapper;

using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Adds transactional support to the BusinessListBase.
    /// </summary>
    [Serializable()]
    public class TransactionalObjectBusinessList<T, C> : BusinessListBase<T, C>, IChild, IBusinessObjectCollection, ISimpleTransaction
        where T : TransactionalObjectBusinessList<T, C>
        where C : TransactionableObject<C>
    {
    
        /// <summary>
        /// When a transaction is already in progress, the update joins it and the caller owns
        /// commit and rollback. Otherwise a new transaction is begun, committed on success, and
        /// rolled back and rethrown on any exception.
        /// </summary>
        protected override void DataPortal_Update()
        {
            TransactionContext transaction = new TransactionContext(GlobalSettings.DatabaseKey);
            if (transaction.TransactionInProgress)
            {
                Update(transaction);
            }
            else
            {
                transaction.BeginTrans();
                using (transaction)
                {
                    try
                    {
                        Update(transaction);
                        transaction.Commit();
                    }
                    catch
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
        }

        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);

            // A child is created only when no AddingNew handler supplied one.
            if (e.NewObject == null) e.NewObject = CreateChild();
        }

        public static C CreateChild()
        {
            C child = DataPortal.CreateChild<C>();
            return child;
        }
        /// <summary>
        /// Override this function to receive notification before performing update operations in child. Doing 
        /// this allows access to Id properties of the parent container object *before* it has been saved.
        /// </summary>
        protected virtual void OnChildUpdate(TransactionContext transaction, C child)
        {
        }
        /// <summary>
        /// Override this funciton to receive notification after performing update operations in child. Do not
        /// use this unless you follow the remarks on OnChildUpdate -- which advises doing any required 
        /// maintenance *before* calling an update of the child.
        /// </summary>
        protected virtual void OnChildUpdated(TransactionContext transaction, C child)
        {
        }
        /// <summary>
        /// Updates all dirty children within the given transaction.
        /// </summary>
        /// <param name="transaction">
        /// Specifies a transaction context. Note that update operations to any CSLA object 
        /// must be wrapped in a try-catch that calls rollback in the case of an error. Use 
        /// a using statement together with a Commit call within the try statement to make sure
        /// that uncommitted transactions are rolled back automatically.
        /// </param>
        public virtual void Update(TransactionContext transaction)
        {
            // List change events are off while saving and are restored in the finally block, even
            // when a child throws. Only dirty children are written. The first exception stops the
            // loop, so later children are not written.
            try
            {
                RaiseListChangedEvents = false;
                foreach (C deletedChild in DeletedList)
                {
                    if (!deletedChild.IsNew)
                        UpdateChild(transaction, deletedChild);
                }
                DeletedList.Clear();
                for (int index = 0; index < Count; ++index)
                {
                    if (this[index].IsDirty)
                        UpdateChild(transaction, this[index]);
                }
            }
            finally
            {
                RaiseListChangedEvents = true;
            }
        }
        /// <summary>
        /// Updates a child object, provided for subclasses that need to inject before/after child update code.
        /// </summary>
        /// <param name="transaction">The (currently open) trasaction on which to run the update.</param>
        /// <param name="child">The child node to update.</param>

        protected virtual void UpdateChild(TransactionContext transaction, C child)
        {
            // The hook order lets a subclass set parent ids on the child before it is written.
            OnChildUpdate(transaction, child);
            child.Update(transaction);
            OnChildUpdated(transaction, child);
        }

        #region IChild Members

        object IChild.GetParent()
        {
            return this.Parent;
        }

        bool IChild.IsChild
        {
            get
            {
                return this.IsChild;
            }
        }

        #endregion

        #region IBusinessObjectCollection Members

        IBusinessObject IBusinessObjectCollection.this[int nIndex]
        {
            get { return this[nIndex]; }
        }
        #endregion
    }

}
