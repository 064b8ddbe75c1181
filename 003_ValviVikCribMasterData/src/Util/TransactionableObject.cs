namespace ValviVik.CribMaster.Data.Util
{
    using System;
    using System.ComponentModel;
    using System.Security.Cryptography;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Reflection;



    using Csla;
    using Csla.WORMapper;
    using Csla.Serialization;
    using Csla.WORMapper.Validation;
    using Csla.WORMapper.Util;
    using Csla.Core;
    using Csla.Core.FieldManager;
    using Csla.WORMapper.Internals;

    using ValviVik.CribMaster.Util;



    /// <summary>
    /// Base class for business objects that are saved inside a database transaction.
    /// </summary>
    [Serializable()]
    public partial class TransactionableObject<T> : BusinessBase<T>, DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo, ISimpleTransaction,
        ICslaValidation, Csla.WORMapper.IChild, Csla.WORMapper.IBusinessObject, ISyncEditLevel, IRecheckRules
        where T : TransactionableObject<T>
    {
        #region additional overrides

        /// <summary>
        /// Return true if the objects are equal.  Override to impliment value semantics.  Note this usually
        /// also requires overriding GetHashCode
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality uses only the per-instance object id, not field values. Null or an object
            // of another type is never equal.
            if (!(obj is T)) return false;

            object o = GetIdValue();
            T obx = (T)obj;

            return object.Equals(o, obx.GetIdValue());
        }



        /// <summary>
        /// Create a new business object through the data portal.
        /// </summary>
        /// <returns>The newly created business object.</returns>
        public static T Create()
        {
            T bo = DataPortal.Create<T>();   
            return bo;
        }

        // Called for newly created child objects
        public static T CreateChild()
        {
            T t = DataPortal.Create<T>();

            // Marking as child means a later Save goes through the base Save first.
            t.MarkAsChild();

            T bo = t;
            
            return bo;
        }


        public virtual T CloneForCreate()
        {
            // The clone carries this object's id, which Equals and the undo cache rely on. The
            // next step replaces it so the copy counts as a separate object.
            T bo = (T)this.GetClone();


            // Reset the PK of the new object
            ((TransactionableObject<T>)(object)bo)._objectId = System.Guid.NewGuid();

            return bo;
        }

        #endregion


        #region constructor overrides

        protected TransactionableObject()
        {
        }

        #endregion



        #region basic property handling overrides

        /// <summary>
        /// Get a unique Id for objects of this type
        /// </summary>
        /// <returns>Unique Id</returns>
        protected override object GetIdValue()
        {
            // We need to satisfy CSLA concurrency concerns here -  If we are cachine a BO we
            // need to not allow two copies with the same Guid key to be undo-cached by CSLA
            return _objectId;
        }

        public object GetUniqueId()
        {
            return this.GetIdValue();
        }


        // To Id a unique TransactionContext
        protected internal virtual string DatabaseKey
        {
            get 
            {
                // This key selects the TransactionContext. Every class that does not override it
                // shares "Base", so a nested save of such a class joins the outer transaction in
                // DoInsertOrUpdate.
                return "Base";
            }
        }

        /// <summary>
        /// Begin a transaction
        /// </summary>
        /// <returns></returns>
        protected TransactionContext BeginTransaction()
        {
            TransactionContext context = new TransactionContext(this.DatabaseKey);

            // The assert exists only in debug builds. Release builds go straight on to BeginTrans.
            // DoInsertOrUpdate only calls this method when no transaction is in progress for the
            // key.
            System.Diagnostics.Debug.Assert(!context.TransactionInProgress, "Nested transactions not supported");
            context.BeginTrans();

            return context;
        }

        /// <summary>
        /// Provide public access to the standard CSLA method.  We have to call this from events outside of the inheritance tree
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public override bool CanReadProperty(string propertyName)
        {
            // On the client the base authorization rules apply. In any other logical location
            // every property is readable, so data access code is not held back by per-user rules.
            if (Csla.ApplicationContext.LogicalExecutionLocation == Csla.ApplicationContext.LogicalExecutionLocations.Client)
                return base.CanReadProperty(propertyName);

            return true;
        }

        /// <summary>
        /// Provide public access to the standard CSLA method.  We have to call this from events outside of the inheritance tree
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public override bool CanWriteProperty(string propertyName)
        {
            // Writes follow the same rule as reads: checked on the client only.
            if (Csla.ApplicationContext.LogicalExecutionLocation == Csla.ApplicationContext.LogicalExecutionLocations.Client)
                return base.CanWriteProperty(propertyName);

            return true;
        }
        #endregion



        #region DataPortal overrides

        /// <summary>
        /// Override to turn off the licence token check for this class.
        /// </summary>
        protected virtual bool TokenRequired
        {
            get { return true; }
        }

        /// <summary>
        /// Override the base DataPortalEvent to handle TokenProxy checking
        /// </summary>
        /// <param name="e"></param>
        protected override void DataPortal_OnDataPortalInvoke(DataPortalEventArgs e)
        {
            base.DataPortal_OnDataPortalInvoke(e);
            // The base handler runs first. The token check applies only to updates, only when this
            // class requires a token, and only if a check delegate has been registered. With no
            // delegate set, updates proceed.
            if (e.Operation == DataPortalOperations.Update && this.TokenRequired && TokenProxy.CheckTokenDelegate != null)
            {
                // A failed check throws before DataPortal_Update runs, so nothing is written.
                if (!TokenProxy.CheckTokenDelegate())
                    throw new InvalidOperationException("Internal licensing error");
            }
        }

        /// <summary>
        /// Clear the concurrency cache after a create.
        /// </summary>
        /// <param name="e"></param>
        protected override void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e)
        {
            base.DataPortal_OnDataPortalInvokeComplete(e);
            // Values set during creation are not kept as originals.
            if (e.Operation == DataPortalOperations.Create)
                ClearConcurrencyCache();
        }



        /// <summary>
        /// DataPortal_Fetch method isn't supported
        /// </summary>
        protected override void DataPortal_Fetch(object criteria)
        {
            // Fetch through the data portal always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Attempt an update.  If an InternalUpdate is required, that will be called.  Make sure
        /// to override this method and call Save for every child object that uses a different database context.
        /// Override hierachy should look like PARENT --> Child --> GrandChild.  No cycles ot hings break seriously.
        /// </summary>
        protected override void DataPortal_Update()
        {
            // Handle dirty and force update logic
            DoInsertOrUpdate();
        }

        /// <summary>
        /// Insert and Update share one path. Whether anything is written depends on IsDirty and
        /// ForceUpdate, not on which one the portal chose.
        /// </summary>
        protected override void DataPortal_Insert()
        {
            // Handle dirty and force update logic
            DoInsertOrUpdate();
        }


        /// <summary>
        /// Override to control how an object is persisted, but not perform the persistence itself.
        /// </summary>
        [Browsable(false)]
        public virtual bool ForceUpdate
        {
            // Returning true makes DoInsertOrUpdate write even when the object is not dirty.
            get { return false; }
        }
        #endregion


        #region IsSaved handling

        /// <summary>
        /// Be sure to call base.Init if you override this to handle de-serialized object creation
        /// </summary>
        protected internal virtual void Init()
        {
            // This marks a de-serialized object as existing, and MarkOld also empties the value
            // cache.
            MarkOld();
        }

        /// <summary>
        /// MarkOld is called when an object is inserted or modified.  This is a good place 
        /// to clear the concurrency cache.  If the object remains active,  we don't want stale cache entries, so
        /// we clear the cache.
        /// </summary>
        protected override void MarkOld()
        {
            // The base call comes first. The cached originals describe the state before the save;
            // left in place, IsDirtyProperty and ReconstructOriginal would compare against them.
            base.MarkOld();

            ClearConcurrencyCache();
        }

        /// <summary>
        /// Check immutable fields to see if object has been saved.
        /// Implimentor must check all relevant fields.
        /// </summary>
        /// <returns></returns>
        public virtual bool IsSaved()
        {
            // If it is new or dirty it is not saved
            return !this.IsNew && !this.IsDirty;
        }
        #endregion



        #region DB helper methods

        /// <summary>
        /// Writes the object inside the given transaction; every save path ends here, so a
        /// derived type that saves anything overrides it.
        /// </summary>
        public virtual void Update(TransactionContext transaction)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This is called only for root objects that open their own transaction, just before the
        /// transaction begins.
        /// </summary>
        protected virtual void OnBeginTrans()
        {
        }


        [Browsable(false)]
        public virtual bool AutoBeginTrans
        {
            // Defaults to true. When false, Update runs without opening a transaction.
            get { return _autoBeginTrans; }
            protected set { _autoBeginTrans = value; }
        }

        public T Save(bool forceUpdate)
        {
            // MarkOld clears IsNew and the value cache. MarkDirty(true) then marks the object
            // dirty without raising change events, so an unchanged object still goes through the
            // update path as an existing record.
            if (forceUpdate)
            {
                MarkOld();
                this.MarkDirty(true);
            }  

            return this.Save();
        }


        public override T Save()
        {
            // handle uncommitted edit on _this_ object
            if (this.IsChild || this.EditLevel > 0)
            {
                // Children and objects with an open edit go through the base Save, which applies
                // CSLA's own checks for those states before anything below runs.
                base.Save();
            }

            // Invalid objects are refused unless they are marked for deletion, so a delete goes
            // ahead even with broken rules.
            if (!this.IsValid && !this.IsDeleted)
                throw new ValidationExceptionEx(this);

            // A clean object is not sent to the data portal. The same instance is returned, and
            // OnSaved still fires with it. Callers must use the returned object, because the
            // portal may return a different instance.
            T savedBO = null;

            // can't save if not dirty... nothing to do
            if (this.IsDirty)
                savedBO = (T)DataPortal.Update<TransactionableObject<T>>(this);
            else
                savedBO = (T)(object)this;

            base.OnSaved(savedBO);


            return savedBO;
        }

        /// <summary>
        /// Common creation logic
        /// </summary>
        private void DoInsertOrUpdate()
        {
            // Nothing is written, and MarkOld is not called, unless the object is dirty or
            // ForceUpdate is true.
            if (this.IsDirty || this.ForceUpdate)
            {
                // This context tells whether an outer save already has a transaction open for the
                // same DatabaseKey.
                TransactionContext hasTransaction = TransactionContext.GetTransactionContext(this.DatabaseKey);

                // Does this object control its own transaction context, and do we have one available?
                // Does the context need to be committed, or disposed of outside this method?
                if (!this.AutoBeginTrans || hasTransaction.TransactionInProgress)
                {
                    ((ISimpleTransaction)this).Update(hasTransaction);
                }
                else // This is the root object
                {
                    this.OnBeginTrans();

                    // Start the transaction at the App controller level
                    // During BeginTransaction, database-specific values will be looked up.
                    using (TransactionContext context = this.BeginTransaction())
                    {
                        // Commit only happens after Update returns. Any exception rolls back and
                        // rethrows, so MarkOld below is skipped and the object stays dirty.
                        try
                        {
                            ((ISimpleTransaction)this).Update(context);
                            context.Commit();
                        }
                        catch (Exception ex)
                        {
                            context.Rollback(ex);
                            throw;
                        }
                    }
                }


                // On the joined path this runs once this object's Update returns, before the owner
                // of the transaction commits.
                this.MarkOld();
            }
        }

        #endregion



        /// <summary>
        /// RunLocal keeps creation on the client. The empty body leaves default values in place.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Do nothing, but this is here so no designer-created subclasses will need to know ct contents.
        }

        #region SaveResult pattern implimentation

        /// <summary>
        /// Instead of calling Save() on the desired BO, call the static method on the BO to save it with this 
        /// alternate method (I'm trying to have the thing like a VB6 save call which returns false on any
        /// save error, but not throw an exception).  This method will return 
        /// a new SaveResult instance that will be filled with the appropriate information 
        /// about the completion of the save.
        /// </summary>
        /// <param name="resultBO">Result object.</param>
        /// <returns>Save success.</returns>
        public bool Save(out T resultBO)
        {
            System.Exception e;
            return this.Save(out resultBO, out e);
        }

        public bool Save(out T resultBO, out System.Exception e)
        {
            SaveCommand cmd = new SaveCommand((T)this);

            cmd = DataPortal.Execute<SaveCommand>(cmd);

            // resultBO is the argument as it came back through the portal, which may not be this
            // instance.
            resultBO = cmd.Argument;
            e = cmd.SaveException;

            return cmd.SaveResult;
        }

        

        /// <summary>
        /// The command implementation
        /// </summary>
        [Serializable()]
        class SaveCommand : Csla.WORMapper.TransactionalCommand<SaveCommand, T>
        {
            System.Exception _ex = null;
            private bool _saveResult = false;

            public SaveCommand(T bo)
            {
                this._arg = bo;
            }

            /// <summary>
            /// This command has a problem if it is used for nested save calls.  During the nested calls, the
            /// datbaase transaction will be committed before the BO underlying table is saved.  So, in effect,
            /// from a child context, application transaction atomocity has been violated.
            /// </summary>
            public override bool AutoBeginTrans
            {
                // This is fixed at false; setting it throws.
                get { return false; }
                set { throw new NotSupportedException(); }
            }

            /// <summary>
            /// Returns the exception thrown during the save call, if an exeption was thrown.  Otherwise
            /// returns null.  Null may also be returned from serailizing a non-serializable exception.
            /// </summary>
            public System.Exception SaveException
            {
                get { return this._ex; }
                protected set { this._ex = value; }
            }

            public bool SaveResult
            {
                get { return this._saveResult; }
                protected set { this._saveResult = value; }
            }

            /// <summary>
            /// This method overrides the base, so that we get a new independent transaction in fully serialized environments.
            /// </summary>
            /// <param name="context"></param>
            protected override void Execute(TransactionContext context)
            {
                TransactionContext thisContext = TransactionContext.GetTransactionContext(this._databaseKey);

                
                // This joins the running transaction. Commit and rollback are left to its owner,
                // and exceptions propagate out of Execute.
                if(thisContext.TransactionInProgress)
                {
                    ((TransactionableObject<T>)((T)this._arg)).Update(context);
                    this.SaveResult = true;
                }
                else
                {
                    // IN this method, the database context must be local because execution could occur on the
                    // client
                    using (TransactionContext transaction = new TransactionContext(this._databaseKey))
                    {
                        // A local context opens its own transaction, independent of any outer
                        // save.
                        transaction.BeginTrans();

                        try
                        {
                            ((TransactionableObject<T>)((T)this._arg)).Update(transaction);
                            transaction.Commit();
                            this.SaveResult = true;
                        }
                        catch (System.Exception ex)
                        {
                            // The exception is kept only if its type is serializable, so the
                            // command can travel back through the portal. Otherwise SaveException
                            // stays null while SaveResult is false.
                            if (ex.GetType().IsSerializable)
                                this.SaveException = ex;

                            // The transaction is rolled back and the failure is reported through
                            // SaveResult. The exception is not rethrown.
                            transaction.Rollback();
                            this.SaveResult = false;
                        }
                    }
                }
            }
        }


        #endregion

        
        #region Save Value caching methods



        /// <summary>
        /// This method should be overridden by the subclass (and perhaps its ancestors) 
        /// to provide correct behaviors for edit levels and for caching changed property values.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="oldValue"></param>
        /// <param name="memberfieldName"></param>
        protected virtual void OnPropertyChanging(string propertyName, object oldValue, string memberfieldName)
        {
            // The true flag makes the base check throw when the write is not authorised, before
            // any value is cached.
            base.CanWriteProperty(propertyName, true);

            // If we are in an edit already, cache the current value for the benifit of cancelEdit
            if (!this.IsNew && !string.IsNullOrEmpty(propertyName))
            {
                CacheValue(propertyName, oldValue);
            }
        }


        /// <summary>
        /// Cache the original value of a property.  Child object values are not cached.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="oldValue"></param>
        protected void CacheValue(string propertyName, object oldValue)
        {
            // Only the first old value per property is kept, so the cache holds the value as of
            // the last MarkOld. For example, a change from 5 to 7 to 9 caches 5. Null and value
            // types are cached; child business objects are not.
            if (!ValueCache.Contains(propertyName) && (oldValue == null || oldValue.GetType().IsValueType || !typeof(BusinessBase).IsAssignableFrom(oldValue.GetType())))
                ValueCache.Add(propertyName, oldValue);
        }


        /// <summary>
        /// The dictionary is dropped as well as cleared. The next ValueCache access creates a fresh
        /// one.
        /// </summary>
        public void ClearConcurrencyCache()
        {
            if (!object.ReferenceEquals(_originalValues, null))
                _originalValues.Clear();

            _originalValues = null;
        }

        protected HybridDictionary ValueCache
        {
            get 
            {
                // The dictionary is created lazily, so objects that never cache a value keep null.
                if (object.ReferenceEquals(_originalValues, null))
                    _originalValues = new HybridDictionary(); 

                return _originalValues;
            }
        }

        protected T ReconstructOriginal()
        {
            // Start with current clone
            T copy = base.Clone();

            // Restore with rollback cache  (This implimentation is over 3/4 of gthe total execution times
            // for a BO Save, too speed this up we would need to simply insure the values that Can Change
            // (meaning the values other than the PK and inseperable FKs are initialized at the database level.
            if (!object.ReferenceEquals(_originalValues, null))
                if (_originalValues.Count > 0)
                {
                    foreach (object key in _originalValues.Keys)
                    {
                        // Cache keys are used as property names through reflection, so they must
                        // match public property names. Properties that were never cached keep
                        // their current values in the copy.
                        ReflectHelper.SetPropertyValue(copy, key.ToString(), _originalValues[key]);
                    }
                }

            return copy; 
        }


        /// <summary>
        /// Copy all scalar field values from this instance to thetarget object.  Note that this
        /// includes ALL changed values and their underlying original values.  It is not recommended
        /// that you use this to update new expansions of a BO over an already existing one unless you fully
        /// understand the consquences.  
        /// </summary>
        /// <param name="target"></param>
        protected void CopyChangedFields(T target)
        {
            if (!object.ReferenceEquals(_originalValues, null))
                if (_originalValues.Count > 0)
                {
                    foreach (object key in _originalValues.Keys)
                    {
                        // This writes the original values, not the current ones, onto the target.
                        ReflectHelper.SetPropertyValue(target, key.ToString(), _originalValues[key]);
                    }
                }
        }


        /// <summary>
        /// 
        /// We need to return the ORIGINAL record, which might bet he erconstructed value
        /// </summary>
        /// <param name="fieldMember"></param>
        /// <returns></returns>
        public bool IsDirtyProperty(string fieldMember)
        {
            object original;
            return IsDirtyProperty(fieldMember, out original);
        }

        public bool IsDirtyProperty(string fieldMember, out object original)
        {
            bool isDirty = false;
            original = null;

            // A property that was never cached counts as clean, including every property of a new
            // object.
            if (_originalValues != null && _originalValues.Contains(fieldMember))
            {
                // The comparison uses object.Equals, so a property changed from 5 to 7 and back to
                // 5 stays in the cache but reports clean, and original stays null.
                object cachedOriginal = _originalValues[fieldMember];
                object currentValue = ReflectHelper.GetPropertyValue(this, fieldMember);

                // ValueCache WILL retain changes that have been backedout.
                // That's why we need to test actual equality of the original values,
                // not simply whether or not they exist in the cache.
                if (!object.Equals(cachedOriginal, currentValue))
                {
                    original = cachedOriginal;
                    isDirty = true;
                }
            }

            return isDirty;
        }

        /// <summary>
        /// Return the root business base.
        /// </summary>
        /// <returns></returns>
        public BusinessBase GetBaseObject()
        {
            return this.GetAncestor(typeof(BusinessBase)) as BusinessBase;
        }



        /// <summary>
        /// Return the first ancestor of the given type.
        /// </summary>
        /// <returns></returns>
        public object GetAncestor(Type findType)
        {
            return CslaHelper.GetAncestor(this, findType);
        }
        #endregion

        #region EditLevel solution




        #region IEditLevelManager and EditLevel behavior

        /// <summary>
        /// This property results in caching of the managed property table which no other mechanism provides.
        /// (Except maybe for ClassInfo)
        /// </summary>
        Dictionary<string, IPropertyInfo> ISyncEditLevel.ManagedPropertyTable
        {
            get
            {
                return this.ManagedPropertyTable;
            }
        }

        internal Dictionary<string, IPropertyInfo> ManagedPropertyTable
        {
            get
            {
                // The table is built once on first access and kept in a static field. Because the
                // class is generic, each T gets its own table, shared by all instances of that T.
                if (_propertyTable == null)
                {
                    // create property table
                    _propertyTable = new Dictionary<string, IPropertyInfo>();

                    // get list of managed properties
                    LoadManagedPropertyTable();
                }
                return _propertyTable;
            }
        }

        private void LoadManagedPropertyTable()
        {
            _propertyTable.Clear();


            List<Csla.Core.IPropertyInfo> infolis = this.FieldManager.GetRegisteredProperties();

            foreach (IPropertyInfo val in infolis)
            {
                // Add throws if two registered properties share a name.
                _propertyTable.Add(val.Name, val);
            }
        }





        
        List<ISimpleTransaction> ISyncEditLevel.ActiveChildList
        {
            get
            {
                // A new list is built on each call, holding only children that implement
                // ISimpleTransaction.
                List<ISimpleTransaction> children = new List<ISimpleTransaction>() ;

                ISimpleTransaction trans;

                foreach (object child in base.FieldManager.GetChildren())
                {
                    trans = child as ISimpleTransaction;

                    if (trans != null)
                        children.Add(trans);
                }

                return children;
            }
        }

        FieldDataManager ISyncEditLevel.FieldManager
        {
            get { return this.FieldManager; }
        }

        void ISyncEditLevel.SyncEditLevel(IUndoableObject child)
        {
            // Importantly, will elset the child's edit level to zero if our level is zero.  That's 
            // needed so that we don't reuse old cached values in EditLevelSync
            if (this.EditLevel == 0 || child == null)
                return;

            // The child takes this object's edit level and binding-edit flag.
            CslaHelper.ResetChildEditLevel(child, this.EditLevel, this.BindingEdit);
        }
        #endregion

        /// <summary>
        /// Correct the notion that base behaviors are proper in an edit level context - that copy state is
        /// needed or that that ReadProperty cache (and using the ValueCache back end for it here) are needed.
        /// CSLA requires us to read what properties have to be ReadProperty from the PropertyInfo list.
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void OnPropertyChanging(string propertyName)
        {
            base.OnPropertyChanging(propertyName);

            // Only managed properties of value type or string are cached. ReadProperty reads them
            // without an authorization check. Other properties need the three-argument overload.
            if (!string.IsNullOrEmpty(propertyName) && this.OnCacheProperty(propertyName)) 
            {
                IPropertyInfo info;
                if (this.ManagedPropertyTable.TryGetValue(propertyName, out info))
                    if (info.Type.IsValueType || info.Type == typeof(string))
                        this.CacheValue(propertyName, this.ReadProperty(info));
            }
        }



        /// <summary>
        /// If they are going to ET on this BO, there is no reason to go through the process of walking the entire property list of
        /// scalar properties and caching them.  Allow the class designer to turn this functionality off, if it is safe to do so.
        /// </summary>
        /// <returns></returns>
        protected virtual bool OnCacheProperty(string propertyName)
        {
            // By default only existing objects cache values. Returning false stops caching, so
            // IsDirtyProperty then reports clean and ReconstructOriginal keeps current values for
            // those properties.
            return !this.IsNew;
        }

        #endregion


        #region EditLevel - behavioral convenience - move to common base class

        public void ClearChildProperty(string propertyName)
        {
            IPropertyInfo info;
            // Names not in the managed table are ignored.
            if (this.ManagedPropertyTable.TryGetValue(propertyName, out info))
            {
                this.ClearChildProperty(info);
            }
        }

        protected void ClearChildProperty(IPropertyInfo info)
        {
            // Only fields that already exist are cleared. LoadProperty sets null without marking
            // the object dirty.
            if (this.FieldManager.FieldExists(info))
            {
                this.LoadProperty(info, null);
            }
        }
        #endregion

        #region Dependency Properties Support

        /// <summary>
        /// 
        /// </summary>
        /// <typeparam name="P"></typeparam>
        /// <typeparam name="K"></typeparam>
        /// <param name="propertyInfo"></param>
        /// <param name="newValue"></param>
        /// <param name="keyValuePropertyInfo"></param>
        protected void SetDependencyProperty<P, K>(DependencyPropertyInfo<P, K> propertyInfo, 
            P newValue, PropertyInfo<K> keyValuePropertyInfo)
            where P : WORMapperBusinessBase<P>
        {
            K keyValue;
            SetDependencyProperty(propertyInfo, newValue, out keyValue);

            // Fun problem - the dependent object might share the PK value of this object due to different PK names.
            SetProperty(keyValuePropertyInfo, keyValue);
        }
        

        protected void SetDependencyProperty<P, K>(DependencyPropertyInfo<P, K> propertyInfo, P newValue, out K keyValue)
            where P : WORMapperBusinessBase<P>
        {
            base.SetProperty<P>(propertyInfo, newValue);

            DependencyPropertyData<P, K> keyData = base.FieldManager.GetFieldData(propertyInfo) as DependencyPropertyData<P, K>;

            // A null related object gives default(K) as the key, for example 0 for an int key.
            keyValue = (newValue == null ? default(K) : (K)newValue.GetPrimaryKeyValue());
            // The field must be registered as a DependencyPropertyData; the as-cast gives null for
            // any other field data, and this line then throws.
            keyData.KeyValue = keyValue;
        }


        protected P GetDependencyProperty<P, K>(DependencyPropertyInfo<P, K> propertyInfo, K keyValue)
            where P : WORMapperBusinessBase<P>
        {
            DependencyPropertyData<P, K> keyData = base.FieldManager.GetFieldData(propertyInfo)
                as DependencyPropertyData<P, K>;


            // No key value, so break the lazy loading link
            if (keyValue == null || object.Equals(keyValue, default(K)))
            {
                if (keyData != null && keyData.Value != null)
                {
                    this.LoadProperty<P>(propertyInfo, null);
                    keyData.KeyValue = default(K);
                }

                return null;
            }

            // The related object is loaded again when there is no field data yet, or when the key
            // has changed and the held object is either absent or already saved. A new, unsaved
            // related object is kept even when the key differs, so an assignment that has not been
            // saved yet is not replaced from the database.
            if (keyData == null || !object.Equals(keyData.KeyValue, keyValue) &&    // The key has changed and no unsaved value was set
                        (keyData.Value == null || !keyData.Value.IsNew))
            {
                // Perform "lazy" instantiation behavior
                P tmpRelatedBO;

                tmpRelatedBO = WORMapperBusinessBase<P>.Get(keyValue);
                this.LoadProperty<P>(propertyInfo, tmpRelatedBO);

                // The field data is read again because LoadProperty may have created it. The old
                // reference can be null on the first load.
                keyData = base.FieldManager.GetFieldData(propertyInfo) as DependencyPropertyData<P, K>;
                keyData.KeyValue = keyValue;

                return tmpRelatedBO;
            }
            
            // Everything is good, return the current value of the child
            return this.GetProperty<P>(propertyInfo); 
        }
        #endregion

        #region DatXtraEditorsDXErrorProvider.IDXDataErrorInfo support

        public void GetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            DXDataErrorInfo.GetPropertyError(this.BrokenRulesCollection, propertyName, info);
        }

        public void GetError(DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            DXDataErrorInfo.GetError(this.BrokenRulesCollection, info);
        }

        #endregion 


        #region legacy stuff





        public void DebugOutputEditLevel()
        {
            System.Diagnostics.Debug.WriteLine(string.Format("{0}{1} edit level is: {2}", Csla.WORMapper.Util.Debug.ToString(this),
                this.IsDirty ? " (dirty) " : "", this.EditLevel));
        }

        #endregion






        #region framework

        protected override void AcceptChangesComplete()
        {
            base.AcceptChangesComplete();
        }

        protected override void CopyStateComplete()
        {
            base.CopyStateComplete();
        }

        protected override void UndoChangesComplete()
        {
            base.UndoChangesComplete();
        }
        #endregion

        #region internal debugging

        [Browsable(false)]
        public int DebugGetEditLevel
        {
            get
            {
                return EditLevel;
            }
        }
        #endregion

        #region ICslaValidation implimentation
        Csla.Validation.BrokenRulesCollection ICslaValidation.BrokenRulesCollection
        {
            get { return this.BrokenRulesCollection; }
        }

        Csla.Validation.ValidationRules ICslaValidation.ValidationRules
        {
            get 
            {
                return base.ValidationRules;
            }
        }
        #endregion


        #region IChild Members

        public object GetParent()
        {
            return Parent;
        }

        bool Csla.WORMapper.IChild.IsChild
        {
            get { return this.IsChild; }
        }
        #endregion

        #region ICheckRules Members

        public virtual void RecheckRules()
        {
            BrokenRulesAnalyzer.RecheckRules(this.ValidationRules, this.BrokenRulesCollection);
        }

        #endregion


        #region register properties helper

        /// <summary>
        /// Register a field mapped property and start assigning field ordinal values
        /// </summary>
        /// <typeparam name="P"></typeparam>
        /// <param name="info"></param>
        /// <returns></returns>
        protected static FieldMappedProperty<P> RegisterProperty<P>(FieldMappedProperty<P> info)
        {
            // The ordinal is one past the highest already registered for T, so registration order
            // fixes the ordinals. For example, if the highest is 4, the next property gets 5.
            info.Ordinal = GetMaxOrdinal() + 1;
            return (FieldMappedProperty<P>)RegisterProperty<P>(typeof(T), info);
        }

        /// <summary>
        /// Register a property holding an object read by its key (see GetDependencyProperty), named
        /// by the property the expression reads.
        /// </summary>
        protected static DependencyPropertyInfo<P, K> RegisterProperty<P, K>(System.Linq.Expressions.Expression<Func<T, object>> propertyLambda)
        {
            System.Linq.Expressions.Expression body = propertyLambda.Body is System.Linq.Expressions.UnaryExpression ? ((System.Linq.Expressions.UnaryExpression)propertyLambda.Body).Operand : propertyLambda.Body;
            return (DependencyPropertyInfo<P, K>)RegisterProperty<P>(new DependencyPropertyInfo<P, K>(((System.Linq.Expressions.MemberExpression)body).Member.Name));
        }

        /// <summary>
        /// Get the maximum field ordinal currently in use
        /// </summary>
        /// <returns></returns>
        private static int GetMaxOrdinal()
        {
            IList<IPropertyInfo> infoList = BusinessBase.GetPropertyListCache(typeof(T));
            return FieldSetHelper.GetMaxOrdinal(infoList);
        }
        #endregion


        #region custom data members

        /// <summary>
        /// This is the ORIGINAL values of property changes by name
        /// </summary>
        protected HybridDictionary _originalValues = null;
        

        /// <summary>
        /// Every instace of TransactionableObject gets an object ID at creation.
        /// w/o it there is a lot of extra complexity introduced by having to balance outer
        /// and inner object pointers.
        /// </summary>
        private Guid _objectId = System.Guid.NewGuid();


        private bool _autoBeginTrans = true;


        /// <summary>
        /// Cache of the managed properties by name
        /// </summary>
        static Dictionary<string, IPropertyInfo> _propertyTable = null;
        #endregion
    }
}
