/*
 * Editable CSLA list of mapped business objects C, read from and saved to the database through the
 * TransactionContext for C's database key. Fetch accepts an ObjectQuery or the nested Criteria,
 * which becomes a parameterized query, and adds each row from an ObjectReader as an unchanged
 * item. Update runs in a transaction: OnSave, removal of items flagged for deferred delete,
 * deletion of DeletedList, saving of every remaining item, then OnSaved. New children come from a
 * parent IChildFactory or the default CreateChild and take the parent's key through
 * IChildForeignKey. Key lookup, parent and root navigation, edit-level checks and binding
 * descriptors cached per C complete the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using Csla.Core;
using Csla;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;
using ValviVik.CribMaster.Util;
using System.Reflection;
using Csla.Validation;
using System.IO;

namespace Csla.WORMapper
{
    /// <summary>
    /// C must be a WORMapperBusinessBase of itself, so every item has the Init, Update, Delete, key
    /// and debug members used below.
    /// </summary>
    [Serializable()]
    public class WORMapperBusinessListBase<C>
        : BusinessListBase<WORMapperBusinessListBase<C>, C>, 
        ITransactionable, ISimpleTransaction, ITrackStatus, IChild, IDirtyObject, IBusinessObjectCollection, ITypedList, IDebuggable
        where C : WORMapperBusinessBase<C>
    {
        #region Constructors
        public WORMapperBusinessListBase()
        {
        }
        #endregion 
        #region Methods
        /// <summary>
        /// New lists accept AddNew from the start; a subclass can override this.
        /// </summary>
        protected override void DataPortal_Create()
        {
            // Overridable by the implementing class
            this.AllowNew = true;
        }
        #endregion
        #region Criteria
        /// <summary>
        /// Query criteria that report C as the object type; the one-argument constructor ignores
        /// its value and passes empty where and sort clauses.
        /// </summary>
        [Serializable()]
        public class Criteria : ObjectQueryCriteria
        {
            public Criteria(string whereClause, string sortClause) : base(whereClause, sortClause)
            {}
            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex) : base(whereClause, sortClause, pageSize, pageIndex)
            {}
            public Criteria(string whereClause, string sortClause, int pageSize, int pageIndex, bool skipCounts) : base(whereClause, sortClause, pageSize, pageIndex, skipCounts)
            {}

            public Criteria(object val) : base("", "")
            {
            }
            public override Type DataObjectType
            {
                get { return typeof(C); }
            }
    }
        #endregion
        /// <summary>
        /// List-changed events stay off while rows are added and are turned back on in the finally
        /// block even when the read throws; AllowNew is set only after a fetch that did not throw.
        /// </summary>
        protected override void DataPortal_Fetch(object criteria)
        {
            try
            {
                this.RaiseListChangedEvents = false;
                TransactionContext transaction = TransactionContext.GetTransactionContext(WORMapperBusinessBase<C>.DatabaseKey);
                ObjectReader dr = null;
                if (criteria is ObjectQuery)
                {
                    dr = transaction.GetObjectReader((ObjectQuery)criteria);
                    // A null reader adds nothing and leaves the list empty.
                    if (dr != null)
                    {
                        using (dr)
                        {
                            this.Add(dr);
                        }
                    }
                }
                else if (criteria is Criteria)
                {
                    Parameter[] parameters = null;
                    // The criteria yield an ObjectQuery and fill its parameter values, and both go
                    // to the reader together.
                    ObjectQuery oq = ((Criteria)criteria).GetParameterizedObjectQuery(out parameters);
                    dr = transaction.GetObjectReader(oq, parameters);
                    if (dr != null)
                    {
                        using (dr)
                        {
                            this.Add(dr);
                        }
                    }
                }
                else
                {
                    throw new ArgumentException("Unsupported criteria type" + criteria.GetType());
                }
            }
            finally
            {
                this.RaiseListChangedEvents = true;
            }
            this.AllowNew = true;
        }

        protected override void DataPortal_Update()
        {
            try
            {
                this.RaiseListChangedEvents = false;
                // Update is passed as the work to run for C's database key; the deletes and saves
                // inside it all use the one TransactionContext it receives.
                TransactionContext.ExecuteInTransaction(WORMapperBusinessBase<C>.DatabaseKey, Update);
            }
            finally
            {
                this.RaiseListChangedEvents = true;
            }
        }
        public static C CreateChild()
        {
            C newChild = WORMapperBusinessBase<C>.CreateChild();
            return newChild;
        }
        public virtual WORMapperBusinessListBase<C> CloneForCreate()
        {
            // Each item of the clone is asked to MarkNewForCreate, when it has such a method; the
            // source list is not touched.
            WORMapperBusinessListBase<C> NewList = this.Clone();
            NewList.MarkNewForCreate();
            return NewList;
        }
        public virtual void MarkNewForCreate()
        {
            foreach (C businessObject in this)
            {
                MethodCaller.CallMethodIfImplemented(businessObject, "MarkNewForCreate");
            }
        }

        /// <summary>
        /// Every element must be a C, else the cast throws; items go through this.Add and so
        /// through InsertItem below.
        /// </summary>
        public void Add(IEnumerable list)
        {
            this.RaiseListChangedEvents = false;
            foreach (object value in list)
            {
                C newItem = (C)value;

                // we need to reset the obj status back to unchanged since CSLA will set the
                // status to new when we call .Add() below
                newItem.Init(true);

                // Add it to the list
                this.Add(newItem);
            }
            this.RaiseListChangedEvents = true;
        }
        protected virtual void OnSave(TransactionContext transaction)
        {
            // Overriden by developer
        }

        protected virtual void OnSaved(TransactionContext transaction)
        {
            // Overriden by developer
        }
        public virtual void Update(TransactionContext transaction)
        {
            // The steps keep this order: OnSave, removal of deferred deletes, deletes, saves, then
            // OnSaved.
            OnSave(transaction);
            if (typeof(IDeferredDelete).IsAssignableFrom(typeof(C)))
            {
                // The loop runs backwards so a removal does not shift the items still to be
                // checked; with three items where 0 and 2 are flagged, i = 2 and i = 0 are removed
                // and one item stays.
                for(int i = this.Count - 1;i >= 0;i--)
                {
                    if (((IDeferredDelete)this[i]).DeferredDelete)
                        this.RemoveAt(i);
                }
            }
            // Saved any deleted children
            foreach (C item in this.DeletedList)
            {
                item.Delete(transaction);
            }
            // Cleared after the deletes so the same objects are not deleted again on a later
            // Update.
            this.DeletedList.Clear();

            // Save any new & updated children
            foreach (C item in this)
            {
                // Each remaining item goes to SaveObject whatever its state; an override can
                // filter there.
                SaveObject(transaction, item);
            }
            OnSaved(transaction);
        }

        protected virtual void SaveObject(TransactionContext transaction, C businessObject)
        {
            // default behavior is to save the object whether new, changed, or existing
            businessObject.Update(transaction);
        }

        /// <summary>
        /// Every item gets the same rules and key.
        /// </summary>
        public void SetForeignKey(List<ReferentialIntegrityRule> rules, object key)
        {
            foreach (C businessObject in this)
            {
                businessObject.SetForeignKey(rules, key);
            }
        }
        [System.ComponentModel.Browsable(false)]
        public Type ObjectType
        {
            get { return typeof(C); }
        }
        #region IEditableRootList Members


        /// <summary>
        /// The flags change while list-changed events are off, so no notice goes out for these
        /// changes.
        /// </summary>
        public void SetReadOnly()
        {
            this.RaiseListChangedEvents = false;
            this.AllowEdit = false;
            this.AllowRemove = false;
            this.AllowNew = false;
            this.RaiseListChangedEvents = true;
        }

        #endregion

        #region Methods
        public static WORMapperBusinessListBase<C> Create()
        {
            return DataPortal.Create<WORMapperBusinessListBase<C>>();
        }
        public static WORMapperBusinessListBase<C> Get(ObjectQuery<C> criteria)
        {
            return DataPortal.Fetch<WORMapperBusinessListBase<C>>(criteria);
        }
        public static WORMapperBusinessListBase<C> Get(ObjectQueryCriteria criteria)
        {
            return DataPortal.Fetch<WORMapperBusinessListBase<C>>(criteria);

        }
        #endregion
        #region Properties
        protected string DatabaseKey
        {
            get {return WORMapperBusinessBase<C>.DatabaseKey;}
        }

        /// <summary>
        /// Linear search for the first item whose primary key, as text, equals theKey by ordinal
        /// comparison ignoring case; null when none matches. Key 42 matches "42", and "ab" matches
        /// "AB".
        /// </summary>
        public C FindKey(string theKey)
        {
            C obj = default(C);
            foreach(C businessObject in this)
            {
                if (string.Compare(businessObject.GetPrimaryKeyValue().ToString(),theKey,StringComparison.OrdinalIgnoreCase) == 0)
                {
                    obj = businessObject;
                    break;
                }
            }
            return obj;
        }
        /// <summary>
        /// A string goes to the text search; any other key is unboxed as int, so it must be a boxed
        /// int, and each item's key is turned into an int with Convert.ToInt32 before comparing.
        /// </summary>
        public C FindKey(object key)
        {
            C obj = default(C);
            if (key is string)
            {
                obj = this.FindKey((string)key);
            }
            else
            {
                int theKey = (int)key;
                foreach(C businessObject in this)
                {
                    if (theKey == Convert.ToInt32(businessObject.GetPrimaryKeyValue()))
                    {
                        obj = businessObject;
                        break;
                    }
                }
            }
            return obj;
        }
        /// <summary>
        /// Follows FindKey's rules for the key's type.
        /// </summary>
        public bool ContainsKey(object key)
        {
            return this.FindKey(key) == null ? false : true;
        }
        protected virtual void SetWORMapperCriteria(object businessCriteria, OPathQuery WORMapperCriteria)
        {
        }
        public void DebugOutputEditLevel()
        {
            this.DebugOutputEditLevel(true);
        }
        public void DebugOutputEditLevel(bool bShowChildren)
        {
            // For three items at edit level 1 the line reads "Edit Level is 1 for List type ...,
            // count 3: ", followed by each child's own output when asked.
            System.Diagnostics.Debug.WriteLine(string.Format("Edit Level is {2} for List type {0}, count {1}: ",
                Debug.TypeToString(this), this.Count, base.EditLevel));

            if (bShowChildren)
                foreach (C businessObject in this)
                {
                    businessObject.DebugOutputEditLevel();
                }
        }

        /// <summary>
        /// Stops at the first child whose own check fails; an empty list gives true.
        /// </summary>
        public bool DebugParentEditLevelMatchesChildren()
        {
            bool bResult = true;
            foreach (C businessObject in this)
            {
                if (!businessObject.DebugParentEditLevelMatchesChildren())
                {
                    bResult = false;
                    break;
                }
            }
            return bResult;
        }

        public int DebugGetEditLevel
        {
            get
            {
                return base.EditLevel;
            }
        }

        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            // The base runs first so a handler can supply the object; only when none did is one
            // made, by the parent when it is an IChildFactory that returns true, else by
            // CreateChild.
            base.OnAddingNew(e);

            if (e.NewObject == null)
            {
                C newChild = default(C);

                if (base.Parent is IChildFactory<C>)
                {
                    if (!((IChildFactory<C>)base.Parent).CreateChild(this, out newChild))
                        newChild = WORMapperBusinessListBase<C>.CreateChild();
                }
                else
                {
                    newChild = WORMapperBusinessListBase<C>.CreateChild();
                }

                e.NewObject = newChild;
            }
        }

        /// <summary>
        /// A child added through AddNew takes the parent's key and is told of its new parent (for
        /// example to number itself among its siblings).
        /// </summary>
        protected override object AddNewCore()
        {
            C child = (C)base.AddNewCore();
            // The child already holds the parent's key when OnNewParent runs.
            SetChildForeignKey(child);
            child.OnNewParent(this);
            return child;
        }

        /// <summary>
        /// A new child added to the list (Add as well as AddNew) takes the parent's key: a saved
        /// parent gives it to no child on its save.
        /// </summary>
        protected override void InsertItem(int index, C item)
        {
            // The base insert comes first; only new items take the parent's key, so fetched items
            // keep the key they were read with.
            base.InsertItem(index, item);
            if (item.IsNew)
                SetChildForeignKey(item);
        }

        /// <summary>
        /// Returns true only when the list's parent is a BusinessBase that implements
        /// IChildForeignKey and so was asked to set the key.
        /// </summary>
        private bool SetChildForeignKey(C child)
        {
            bool bSet = false;

            BusinessBase parent = this.GetParent() as BusinessBase;

            if (parent is IChildForeignKey)
            {
                ((IChildForeignKey)parent).SetChildForeignKey((ISimpleTransaction)child);
                bSet = true;
            }

            return bSet;
        }
        #endregion

        #region IChild Members

        public object GetParent()
        {
            return base.Parent;
        }
        bool IChild.IsChild
        {
            get { return base.IsChild; }
        }

        /// <summary>
        /// Climbs parents while each level is an IChild with a parent; a list without a parent
        /// returns itself.
        /// </summary>
        public object GetRootObject()
        {
            object parent = this;

            while (parent is IChild && ((IChild)parent).GetParent() != null)
            {
                parent = ((IChild)parent).GetParent();
            }

            return parent;
        }

        #endregion
        #region ITypedList Members

        /// <summary>
        /// Static, so one cache is shared by all lists of the same C; nothing here clears it once
        /// set.
        /// </summary>
        private static PropertyDescriptorCollection _properties;
        private PropertyDescriptorCollection CachedProperties
        {
            get
            {
                if (WORMapperBusinessListBase<C>._properties == null)
                    WORMapperBusinessListBase<C>._properties = TypeDescriptor.GetProperties(typeof(C), new List<Attribute> { new BrowsableAttribute(true) }.ToArray());

                return _properties;
            }
        }

        /// <summary>
        /// With null accessors and a filled cache, the cache comes back at once. Otherwise a sample
        /// item is used: the first item, or a child created with KeyGenerateType.none when the list
        /// is empty. With null or empty accessors and a custom type descriptor on the sample, its
        /// browsable properties fill the cache; with null accessors and no such descriptor, C's
        /// browsable properties from TypeDescriptor are cached; with entries, the first accessor's
        /// type is described and nothing is cached.
        /// </summary>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            C item = default(C);
            if (listAccessors == null && WORMapperBusinessListBase<C>._properties != null)
                return WORMapperBusinessListBase<C>._properties; // we already have the properties list ready to go, just return it
            else
            {
                if(this.Count == 0)
                {
                    item = WORMapperBusinessBase<C>.CreateChild(new WORMapperBusinessBase<C>.CreateCriteria(KeyGenerateType.none));
                }
                else
                    item = this[0];  // get the first item in the list so we can retrieve it's properties

                if ((listAccessors == null || listAccessors.Length == 0) && item is ICustomTypeDescriptor)
                {
                    WORMapperBusinessListBase<C>._properties = ((ICustomTypeDescriptor)item).GetProperties(new List<Attribute> { new BrowsableAttribute(true) }.ToArray());
                    return WORMapperBusinessListBase<C>._properties;
                }
                else
                {
                    if(listAccessors == null)  // We are not using a custom type descriptor
                        return CachedProperties;  // The object datasource could be requesting the properties more than once.
                    else
                        return ListBindingHelper.GetListItemProperties(listAccessors[0].PropertyType);
                }
            }
        }

        /// <summary>
        /// Always C's type name, whatever the accessors.
        /// </summary>
        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(C).Name;
        }

        #endregion

        #region IDirtyObject Members

        /// <summary>
        /// The argument is not used; the result is the list's IsDirty.
        /// </summary>
        public bool IsDirtyProperty(bool bIncludeChildren)
        {
            return base.IsDirty;
        }

        #endregion

        #region IBusinessObjectCollection Members

        IBusinessObject IBusinessObjectCollection.this[int nIndex]
        {
            // The cast succeeds only when the stored C implements IBusinessObject.
            get { return (IBusinessObject)this[nIndex]; }
        }

        #endregion
    }
}
