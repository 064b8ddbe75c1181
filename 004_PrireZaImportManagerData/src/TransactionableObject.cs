using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;

using Csla;
using Csla.Validation;
using Csla.Data;
using Csla.Core;
using Csla.Core.FieldManager;

using ValviVik.CribMaster.Util;


using Csla.WORMapper;
using Csla.WORMapper.Internals;
using Csla.WORMapper.Validation;
using Csla.WORMapper.Util;

namespace PrireZa.ImportManager.Data
{
    /// <summary>
    /// This object is added as a transaction ability inherited from CSLA business bass
    /// </summary>    
    [Serializable()]
    public class TransactionableObject<T> : BusinessBase<T>, DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo, ISimpleTransaction, ICslaValidation, IChild, ISyncEditLevel, IRecheckRules
        where T : TransactionableObject<T>
    {
        #region Data members
        private Guid _objectId = Guid.NewGuid();

        /// <summary>
        /// Use this method if you need to store the original values into db before save it and the code will recover the original values
        /// after saving without hit database again and store the original values until next save. When Save in T object, the code will first store
        /// modify values into Dictionary list. And immediate recover the original values for this BO. The reason: CSLA frame inherent
        /// design issue for update BO null child, will return ClassNotInitializedException need to new child and attach to NameBO. Since we
        /// need to save original record into audit tables, that why code first save modify values, recover original values and save it.
        /// </summary>
        protected HybridDictionary _valueCache;
        private bool _autoBeginTrans = true;
        #endregion

        #region Constructor
        protected TransactionableObject()
        {}
        #endregion        

        /// <summary>
        /// Oct 2016: EditLevel concept sync with trnasaction level
        ///  Set False for SimlpeTransaction
        ///  CANNOT set to False for CSLA EditLevel
        /// </summary>
        protected virtual bool TokenRequired
        {
            get { return true; }
        }

        #region Create methods
        protected override void DataPortal_OnDataPortalInvoke(DataPortalEventArgs e)
        {
            base.DataPortal_OnDataPortalInvoke(e);
        }

        public static T Create()
        {
            T bo = DataPortal.Create<T>();
            return bo;
        }

        /// <summary>
        /// Create a child object. Sets the IsChild flag to true to prevent Save from being called. This object will be saved as a part of its parents save.
        /// </summary>
        /// <returns>This can not be done in constructor because Parent and IsChild have not been assigned so the DataPortal_Create could not reliablely know you are a child.</returns>
        public static T CreateChild()
        {
            T bo = DataPortal.Create<T>();
            // MarkAsChild must follow Create, so DataPortal_Create still runs as for a root
            // object.
            bo.MarkAsChild();
            return bo;
        }
        #endregion
        #region Methods to manage updates to the data source
        protected override object GetIdValue()
        {
            // The id is a per-instance Guid, not the database key. Copies made by Clone carry the
            // same id.
            return _objectId;
        }
        public object GetUniqueId()
        {
            return GetIdValue();
        }

        /// <summary>
        /// Use this method when object don't have Database Key property
        /// </summary>
        virtual internal string DatabaseKey
        {
            // Used as the TransactionContext key. Objects that do not override it share one
            // context under this value.
            get { return "Pending"; }
        }

        /// <summary>
        /// Maintain the constructor signature so the Save methods work correctly, regardless of the savelevel setting.
        /// </summary>
        protected TransactionContext BeginTransaction()
        {
            TransactionContext context = new TransactionContext(this.DatabaseKey);
            // Debug.Assert checks only in debug builds. Release builds open the transaction
            // without this check.
            System.Diagnostics.Debug.Assert(!context.TransactionInProgress, "Nested transactions not supported");
            context.BeginTrans();
            return context;
        }
        #endregion

        #region IEditableBusinessObject

        /// <summary>
        /// Oct 2016: Return CanReadProperty by default, even when not synchronize with CSLA EditLevel
        /// </summary>
        public override bool CanReadProperty(string propertyName)
        {
            // Authorization applies only on the client. On the data portal server every property
            // can be read, so data access code is not blocked by user roles.
            if (ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
                return base.CanReadProperty(propertyName);

            return true;
        }

        /// <summary>
        /// Oct 2016: Return CanWriteProperty by default, even when not synchronize with CSLA EditLevel
        /// </summary>
        public override bool CanWriteProperty(string propertyName)
        {
            // Writes follow the same rule as reads. Only the client checks CanWriteProperty.
            if (ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
                return base.CanWriteProperty(propertyName);

            return true;
        }
        #endregion
        #region Persistence overloads
        protected override void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e)
        {
            base.DataPortal_OnDataPortalInvokeComplete(e);
            // After Create, any values cached while defaults were set are dropped, so they are not
            // taken for originals.
            if (e.Operation == DataPortalOperations.Create)
                this.ClearConcurrencyCache();
        }

        protected override void DataPortal_Fetch(object criteria)
        {
            // Derived types must override fetch. The base never loads data.
            throw new NotSupportedException();
        }

        protected override void DataPortal_Update()
        {
            DoInsertOrUpdate();
        }

        protected override void DataPortal_Insert()
        {
            DoInsertOrUpdate();
        }

        /// <summary>
        /// Oct 2016: Implement default EditLevel based update by CSLA accept/reject transaction
        /// Modified T models By implement ISyncEditLevel interface
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool ForceUpdate
        {
            get { return false; }
        }
        #endregion

        /// <summary>
        /// Used only when the user is creating new records, via 'New' button on grid, or whenever
        /// he wants a new, empty record.
        /// 
        /// NOTE: This method must be the last step in the New process as it will mark the Business BaseObject
        /// as old and ready for editing.
        /// </summary>
        internal protected virtual void Init()
        {
            // MarkOld also clears the value cache. Anything set before Init is treated as
            // original, which is why Init must come last.
            this.MarkOld();
        }

        protected override void MarkOld()
        {
            base.MarkOld();
            this.ClearConcurrencyCache();
        }

        public virtual bool IsSaved()
        {
            // Saved means existing and without pending changes. A new object is never saved, even
            // when clean.
            return (!this.IsNew && !this.IsDirty);
        }

        public virtual void Update(TransactionContext transaction)
        {
            // Derived types must override Update. Every save path ends in this call.
            throw new NotSupportedException();
        }

        protected virtual void OnBeginTrans()
        {
        }

        /// <summary>
        /// When no transaction context present, default CSLA framework perform auto-start database transaction.
        /// Developer can disable CSLA start transaction by set AutoBeginTrans to false.
        /// When AutoBeginTrans set to false, you must perform Update call with a valid TransactionContext.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public virtual bool AutoBeginTrans
        {
            get { return this._autoBeginTrans; }
            protected set { this._autoBeginTrans = value; }
        }

        /// <summary>
        /// In this way, can send force Save a transaction. Developer can call Save(true) or Save(X=>X.xxx, true)
        /// to force update the BO. When set forceUpdate is true, the code will only have new and old two states values
        /// of BO. The original state is lost after Save. For previous reason, we can modify the Save to, Before forceUpdate,
        /// we will add values to Dictionary. After Save, restore back to these values.
        /// </summary>
        /// <param name="forceUpdate"></param>
        /// <returns></returns>
        public T Save(bool forceUpdate)
        {
            if (forceUpdate)
            {
                // MarkOld clears the value cache, so originals recorded before a forced save are
                // dropped. Even a new object is then treated as existing, and the save goes to
                // DataPortal_Update.
                this.MarkOld();
                // The true argument suppresses the change notification while the object is forced
                // dirty.
                this.MarkDirty(true);
            }
            return this.Save();
        }

        /// <summary>
        /// Oct 2016: Overrid CSLA Save 
        /// </summary>
        public override T Save()
        {
            T savedBusinessObject;

            // if this is a child, just use CSLA to save up the object graph
            if (this.IsChild || this.EditLevel > 0)
            {
                savedBusinessObject = base.Save();
                return savedBusinessObject;
            }

            // Deleted objects skip the validity check, so a broken rule never blocks a delete.
            if (this.IsValid == false && this.IsDeleted == false)
                throw new ValidationExceptionEx(this);

            // Clean objects are returned as they are without touching the database. OnSaved is
            // still raised for them.
            if (this.IsDirty)
                savedBusinessObject = (T)DataPortal.Update<TransactionableObject<T>>( this );
            else
                savedBusinessObject = (T)this;

            //Initializes business objects and brings them to a usable state after being saved to the database.
            base.OnSaved(savedBusinessObject);

            return savedBusinessObject;
        }

        /// <summary>
        /// Oct 2016: Refactory to implement EditLevel based update, SimpleTransaction based update
        /// </summary>
        private void DoInsertOrUpdate()
        {
            // only perform the save if needed
            if (this.IsDirty || ForceUpdate)
            {
                TransactionContext context = TransactionContext.GetTransactionContext(DatabaseKey);
                // When AutoBeginTrans is false or a transaction for this DatabaseKey is already
                // open, the update joins that context. It neither commits nor calls MarkOld, so
                // whoever opened the transaction owns the commit and the state reset.
                if (!AutoBeginTrans || context.TransactionInProgress)
                {
                    ((ISimpleTransaction)this).Update(context);
                }
                else
                {
                    // OnBeginTrans runs only when this object opens its own transaction, and
                    // before that transaction begins.
                    OnBeginTrans();
                    using (TransactionContext tc = BeginTransaction())
                    {
                        try
                        {
                            ((ISimpleTransaction)this).Update(tc);
                            tc.Commit();
                        }
                        catch
                        {
                            // Rolls back before rethrowing so no partial rows survive. The caller
                            // still sees the original exception.
                            tc.Rollback();
                            throw;
                        }
                        // MarkOld runs only after a successful commit. After a rollback the
                        // exception is rethrown first, so the object keeps its new or dirty state
                        // and its cached originals.
                        this.MarkOld();
                    }
                }
            }
        }

        /// <summary>
        /// RunLocal keeps create on the client. The base create does no database work.
        /// </summary>
        [Csla.RunLocalAttribute]
        protected override void DataPortal_Create()
        {            
        }

        /// <summary>
        /// Save and return a tuple as result                                                                
        /// </summary>
        /// <param name="resultBO"></param>
        /// <returns></returns>
        public bool Save(out T resultBO)
        {
            Exception innerException;
            return this.Save(out resultBO, out innerException);
        }

        /// <summary>
        /// Save and return a tuple as result
        /// </summary>
        /// <param name="resultBO"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool Save(out T resultBO, out Exception e)
        {
            SaveCommand command = new SaveCommand((T)this);
            command = DataPortal.Execute<SaveCommand>(command);
            // The result comes from the command the data portal returned, which can be a different
            // instance from this one. Callers should continue with resultBO.
            resultBO = command.Argument;
            e = command.SaveException;
            return command.SaveResult;
        }
        #region SaveCommand, CSLA3.8 workaround for SimpleTransaction
        [Serializable()]
        private class SaveCommand : TransactionalCommand<SaveCommand, T>
        {
            public SaveCommand(T bo)
            {
                this._arg = bo;
            }

            /// <summary>
            /// The command never opens its own transaction. Execute decides whether to join one or
            /// open one.
            /// </summary>
            public override bool AutoBeginTrans
            {
                get { return false; }
                set { throw new NotSupportedException(); }
            }

            private Exception saveException;
            public Exception SaveException
            {
                get { return this.saveException; }
                protected set { this.saveException = value; }
            }

            private bool saveResult;
            public bool SaveResult
            {
                get { return saveResult; }
                protected set { this.saveResult = value; }
            }

            protected override void Execute(TransactionContext context)
            {
                TransactionContext localContext = TransactionContext.GetTransactionContext(this._databaseKey);
                if (localContext.TransactionInProgress)
                {
                    ((TransactionableObject<T>)this._arg).Update(context);
                    this.SaveResult = true;
                }
                else
                {
                    using (TransactionContext tc = new TransactionContext(this._databaseKey))
                    {
                        tc.BeginTrans();
                        // Exceptions are caught here and never rethrown. Callers of Save(out ...)
                        // must check the returned bool rather than expect a throw.
                        try
                        {
                            ((TransactionableObject<T>)this._arg).Update(tc);
                            tc.Commit();
                            this.SaveResult = true;
                        }
                        catch (Exception ex)
                        {
                            // Only serializable exceptions are kept, because the command travels
                            // back through the data portal. Otherwise SaveException stays null
                            // while SaveResult is false.
                            if(ex.GetType().IsSerializable)
                                this.SaveException = ex;

                            tc.Rollback();
                            this.SaveResult = false;
                        }
                    }
                }
            }
        }
        #endregion

        #region IsDirty
        protected virtual void OnPropertyChanging(string propertyName, object oldValue, string memberfieldName)
        {
            // The true argument makes CSLA throw when writing is not allowed. The value is
            // therefore never cached for a refused write.
            CanWriteProperty(propertyName, true);

            if (this.IsNew == false && string.IsNullOrEmpty(propertyName) == false)
            {
                CacheValue(propertyName, oldValue);
            }
        }

        /// <summary>
        /// Save original object values to Dictionary list. This is to work around CSLA object design issue.
        /// Since we need to Save original values to database for audit tables, delay update child will throw 
        /// ObjectNotInitOrDirty exception, which means object need to New() and Attach() to NameBO, I don't
        /// want side effect. It is also very difficult to recover original values, it needs to change NameBO
        /// values first to make original child object IsDirty = true, then change back. So I add two methods
        /// into BusinessObject to resolve this code issue.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="oldValue"></param>
        protected void CacheValue(string propertyName, object oldValue)
        {
            // Only the first old value for each property is kept, so later edits before a save
            // never overwrite it. If Qty goes from 5 to 7 to 9, the cache still holds 5. Child
            // business objects are not cached, while null and value-type values are.
            if (!this.ValueCache.Contains(propertyName) && (oldValue == null || oldValue.GetType().IsValueType || !typeof(BusinessBase).IsAssignableFrom(oldValue.GetType())))
                this.ValueCache.Add(propertyName, oldValue);
        }

        /// <summary>
        /// Clear internal use concurrency cache, using in clone and handle concurrency
        /// </summary>
        public void ClearConcurrencyCache()
        {
            // The field is set to null after clearing, so ValueCache creates a new dictionary on
            // next use. IsDirtyProperty treats a null cache as no changes.
            if (object.ReferenceEquals(_valueCache, null) == false)
                _valueCache.Clear();

            _valueCache = null;
        }

        /// <summary>
        /// Concurrency cache is using internal to cache value during SAVE, you can check object IsDirty and use it
        /// handle concurrency issue
        /// </summary>
        protected HybridDictionary ValueCache
        {
            get
            {
                if (object.ReferenceEquals(_valueCache, null))
                    _valueCache = new HybridDictionary();

                return _valueCache;
            }
        }

        /// <summary>
        /// Reconstructs the original instance, such that it appears
        /// that the instance has not had any changes yet saved.
        /// </summary>
        protected T ReconstructOriginal()
        {
            // Get a copy of the current BOL
            T result = this.Clone();

            // If there are any saved values, use them to restore the original instance
            if (object.ReferenceEquals(_valueCache, null) == false && _valueCache.Count > 0)
            {
                foreach (object key in _valueCache.Keys)
                {
                    // Clone copies the current state, then each cached original is written back by
                    // property name. Every cache key must be a settable property of T.
                    ReflectHelper.SetPropertyValue(result, key.ToString(), _valueCache[key]);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies over any changed fields to the target object
        /// </summary>
        protected void CopyChangedFields(T target)
        {
            if (object.ReferenceEquals(_valueCache, null) == false && _valueCache.Count > 0)
            {
                foreach (object key in _valueCache.Keys)
                {
                    // Writes the cached original values onto target, not the current ones.
                    ReflectHelper.SetPropertyValue(target, key.ToString(), _valueCache[key]);
                }
            }
        }

        public bool IsDirtyProperty(string fieldMember)
        {
            object original;
            return IsDirtyProperty(fieldMember, out original);
        }

        /// <summary>
        /// Determines if the holded value from the property fieldMember differs from the original value.
        /// Based on this result you can discover if the property must be persisted or not.
        /// </summary>
        /// <param name="fieldMember">Property to be checked.</param>
        /// <param name="original">[Output] Return the original value.</param>
        /// <returns>True if dirty.</returns>
        public bool IsDirtyProperty(string fieldMember, out object original)
        {
            bool result = false;
            original = null;
            // Only properties with a cached original can be reported dirty. A value set back to
            // its original reports false: cached 5, current 5, and object.Equals compares the
            // boxed values as equal.
            if (_valueCache != null && _valueCache.Contains(fieldMember))
            {
                object originalValue = _valueCache[fieldMember];
                object newValue = ReflectHelper.GetPropertyValue(this, fieldMember);
                if (!object.Equals(originalValue, newValue))
                {
                    original = originalValue;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Oct 2016: Can retuen NameBaseObject or BO with BusinessBase, return null if no base object found
        /// </summary>
        /// <returns></returns>
        public BusinessBase GetBaseObject()
        {
            return GetAncestor(typeof(BusinessBase)) as BusinessBase;
        }

        /// <summary>
        /// Oct 2016: Get FirstOrdinaryObject type like NameBO, ProductBO
        /// </summary>
        /// <returns></returns>
        public object GetAncestor(Type findType)
        {
            return CslaHelper.GetAncestor(this, findType);
        }
        #endregion
        #region ManagableProperties
        /// <summary>
        /// Static in a generic class, so each closed type T has its own table. It is filled from
        /// the FieldManager of the first instance that asks for it.
        /// </summary>
        static Dictionary<string, IPropertyInfo> _propertyTable;

        Dictionary<string, IPropertyInfo> ISyncEditLevel.ManagedPropertyTable
        {
            get { return ManagedPropertyTable; }
        }

        internal Dictionary<string, IPropertyInfo> ManagedPropertyTable
        {
            get
            {
                if (_propertyTable == null)
                {
                    _propertyTable = new Dictionary<string, IPropertyInfo>();
                    LoadManagedPropertyTable();
                }

                return _propertyTable;
            }
        }

        /// <summary>
        /// Load and cache the properties table ourselves
        /// </summary>
        private void LoadManagedPropertyTable()
        {
            _propertyTable.Clear();
            List<IPropertyInfo> in_props = this.FieldManager.GetRegisteredProperties();
            foreach (IPropertyInfo info in in_props)
            {
                // Dictionary.Add throws on a duplicate name, so each registered property must have
                // a unique Name.
                _propertyTable.Add(info.Name, info);
            }
        }
        #endregion

        #region ISyncEditLevel

        /// <summary>
        /// Optimize children grab with no stack overflow
        /// Aug 28, 2013: To change from list.LINQ.OrderBy to iftr type, return only one BO type objects as childlist, other type BO will not be 
        ///  returned as BO children may lose original property value and cause diff values to database.
        ///  For example, product.CommodityBO.CommodityID original value will be reset to NullObject.custom property, with default commodity ID value.
        /// </summary>
        List<ISimpleTransaction> ISyncEditLevel.ActiveChildList
        {
            get
            {   // Aug 28, 2013 fixed: Why using LINQ? to create new sublist always overload box memory
                List<ISimpleTransaction> childObjects = new List<ISimpleTransaction>();
                // Only children implementing ISimpleTransaction are returned. Other children are
                // skipped.
                foreach (object item in this.FieldManager.GetChildren())
                {
                    ISimpleTransaction child = item as ISimpleTransaction;
                    if (child != null)
                    {
                        childObjects.Add(child);
                    }
                }

                return childObjects;
            }
        }

        FieldDataManager ISyncEditLevel.FieldManager
        {
            get { return this.FieldManager; }
        }

        void ISyncEditLevel.SyncEditLevel(IUndoableObject child)
        {
            // Nothing is synchronized at edit level 0 or for a null child.
            if (this.EditLevel == 0 || child == null)
                return;

            CslaHelper.ResetChildEditLevel(child, this.EditLevel, this.BindingEdit);
        }
        #endregion

        #region override CSLA BusoinessBase framework
        /// <summary>
        /// Oct 2016: Implement cache and SyncEditLevel only for non-virtual properties
        /// </summary>
        protected virtual bool OnCacheProperty(string propertyName)
        {
            return this.IsNew == false;
        }

        protected override void OnPropertyChanging(string propertyName)
        {
            base.OnPropertyChanging(propertyName);
            // Values are cached only for existing objects and only for registered properties of
            // value type or string. Nullable types count as value types.
            if (string.IsNullOrEmpty(propertyName) == false
                && OnCacheProperty(propertyName))
            {
                IPropertyInfo info;
                if (ManagedPropertyTable.TryGetValue(propertyName, out info)
                    // Property type is ValueType/String or BO with IsExcludeProperty=true, only cache value and SetEditLevel for it
                    && (info.Type.IsValueType || info.Type == typeof(string)))
                {
                    // ReadProperty returns the value before the change, because this override runs
                    // before the new value is stored.
                    this.CacheValue(propertyName, this.ReadProperty(info));
                }
            }
        }

        /// <summary>
        /// Clear child object by String
        /// </summary>
        public void ClearChildProperty(string propertyName)
        {
            IPropertyInfo info;
            // Names not registered as managed properties are ignored silently.
            if (ManagedPropertyTable.TryGetValue(propertyName, out info))
            {
                ClearChildProperty(info);
            }
        }

        /// <summary>
        /// Clear child object by PropertyInfo
        /// </summary>
        protected void ClearChildProperty(IPropertyInfo info)
        {
            // Set property to null, keep load/manage/delete by FieldManager infrastructure.
            // The system performs lazy initialization/load all with DependencyPropertyInfo and 
            // manages the cached properties object with FieldData, Children relationships.
            // Set NameBO null only set property field BO to null when no children in FieldData, on Update this BO, set property name to null
            // doesn't impact if child object has been modified or not. It completely deletes BO from cache, use NameValueBO to save different
            // heritance BO(BillTo/ShipTo) value.
            if (this.FieldManager.FieldExists(info))
            {
                // Runs only when the field already exists, so clearing never creates a child.
                // LoadProperty sets null without marking this object dirty.
                this.LoadProperty(info, null);
            }
        }
        #endregion

        #region TransactionableObject specific dependency property accessors
        /// <summary>
        /// Oct 2016: Helpers to set depenedency BO and load key property value, fixed BO load logical issue
        /// Optimzed dependency BO/KeyValue save logic for CribMaster BO implementation
        ///  
        ///  ValviVik.CribMaster.Data.Warehouse.WhsLocation.Get();
        ///  changed to Warehouse.NewWhsLocation() => not much work
        ///  WarehouseID => GetDependencyProperty(WarehouseIDProperty, bo => bo.Warehouse, whsLocationBO.WarehouseID)
        ///  WhsLocationID => SetDependencyProperty(WhsLocationIDProperty, value, WarehouseIDProperty, p => p.WareHouseID)
        ///  Fixed: CANNOT use SetProperty<T>(DependencyPropertyInfo<P, K> keyPropertyInfo, P objValue, PropertyInfo<K> relatedPropertyInfo);
        ///         Overrloading cause logical issue. Call SetProperty(DependencyPropertyInfo<WhsLocationExport_BO, Int32> WhsLocationIDProperty, 
        ///         WhsLocationExport_BO value, PropertyInfo<Int32> WarehouseIDProperty) but DependencyPropertyInfo is PropertyInfo<T> more domain specific type
        /// </summary>
        protected void SetDependencyProperty<P, K>( DependencyPropertyInfo<P, K> propertyInfo, P newValue, PropertyInfo<K> keyValuePropertyInfo )
            where P : WORMapperBusinessBase<P>
        {
            K keyValue;
            this.SetDependencyProperty( propertyInfo, newValue, out keyValue );
            // The key goes through SetProperty, so it counts toward IsDirty and its rules run like
            // any other change.
            this.SetProperty<K>( keyValuePropertyInfo, keyValue );
        }

        protected void SetDependencyProperty<P, K>( DependencyPropertyInfo<P, K> propertyInfo, P newValue, out K keyValue )
            where P : WORMapperBusinessBase<P>
        {
            // SetProperty goes first so that the field data exists before it is cast to
            // DependencyPropertyData.
            this.SetProperty( propertyInfo, newValue );

            // Set dependency KeyValue to internal field, avoid retrieve dependency BO
            DependencyPropertyData<P, K> data = (DependencyPropertyData<P, K>)this.FieldManager.GetFieldData( propertyInfo );
            // Is valid domain BO, use GetPrimaryKeyValue or TransValue to KeyValue property, CAUTION: TransValue only 32 bits
            bool MyKeyValueValid = newValue != null;
            // A null object stores default(K) as its key, which is 0 for an int key.
            if (MyKeyValueValid == false)
            {
                keyValue = default( K );
            }
            else
            {
                // This is an unboxing cast. It throws InvalidCastException if the primary key's
                // runtime type is not exactly K, for example a long key with an int K.
                keyValue = (K)newValue.GetPrimaryKeyValue();
            }
            // Keeping the key in the field data lets GetDependencyProperty return the held object
            // without reloading it.
            data.KeyValue = keyValue;
        }

        protected P GetDependencyProperty<P, K>( DependencyPropertyInfo<P, K> propertyInfo, K keyValue )
            where P : WORMapperBusinessBase<P>
        {
            DependencyPropertyData<P, K> data = this.FieldManager.GetFieldData( propertyInfo ) as DependencyPropertyData<P, K>;

            // A null key or the default key (0 for an int) means no linked record. Any loaded
            // object is unloaded and null is returned.
            if (keyValue != null &&(object.Equals( keyValue, default( K ) ) == false))
            {
                // Reload the BO when no field data exists, or the held key differs and the held BO is missing or already persisted
                bool reload;
                if (data == null)
                    reload = true;
                else if (object.Equals( data.KeyValue, keyValue ))
                    reload = false;
                else
                    reload = data.Value == null || data.Value.IsNew == false;

                if (reload == false)
                {
                    return this.GetProperty( propertyInfo );
                }

                // LoadProperty stores the fetched object without marking this object dirty or
                // running rules.
                P myData = WORMapperBusinessBase<P>.Get( keyValue );
                this.LoadProperty<P>( propertyInfo, myData );
                // Field data is read again because it may not have existed before LoadProperty
                // created it.
                data = (DependencyPropertyData<P, K>)this.FieldManager.GetFieldData( propertyInfo );
                data.KeyValue = keyValue;
                return myData;
            }
            else
            {
                if (data != null && data.Value != null)
                {
                    this.LoadProperty<P>( propertyInfo, default( P ) );
                    data.KeyValue = default( K );
                }
                return default( P );
            }
        }
        #endregion

        #region Validation and error handler
        public void GetPropertyError( string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info )
        {
            // Maps CSLA broken rules onto the DevExpress ErrorInfo so grid editors show them per
            // property.
            DXDataErrorInfo.GetPropertyError( this.BrokenRulesCollection, propertyName, info );
        }

        public void GetError( DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info )
        {
            DXDataErrorInfo.GetError( this.BrokenRulesCollection, info );
        }
        #endregion

        #region Helpers to handle BusinessBase and CommitTran

        /// <summary>
        /// Oct 2016: Log property sync EditLevel to debug output if System.Diagnostics.Debug.Listeners.Add
        /// </summary>
        public void DebugOutputEditLevel()
        {
            // Debug.WriteLine is compiled only into debug builds, so release builds write nothing.
            System.Diagnostics.Debug.WriteLine(string.Format("{0}{1} edit level is: {2}", Csla.WORMapper.Util.Debug.ToString(this), IsDirty ? " (dirty) " : "", this.EditLevel));
        }

        /// <summary>
        /// Oct 2016: Helpers to be added to transactional BusinessBase by CSLA v3.8
        /// refer Lab7 BO
        /// </summary>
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

        [System.ComponentModel.Browsable(false)]
        public int DebugGetEditLevel
        {
            get { return base.EditLevel; }
        }

        BrokenRulesCollection ICslaValidation.BrokenRulesCollection
        {
            get { return this.BrokenRulesCollection; }
        }

        ValidationRules ICslaValidation.ValidationRules
        {
            get { return this.ValidationRules; }
        }

        /// <summary>
        /// Get this BO owner Parent reference
        /// </summary>
        public object GetParent()
        {
            return this.Parent;
        }

        /// <summary>
        /// Expose CSLA IsChild status for this BO
        /// </summary>
        bool IChild.IsChild
        {
            get { return this.IsChild; }
        }
        #endregion

        /// <summary>
        /// Recheck business rules on demanded.
        /// </summary>
        public virtual void RecheckRules()
        {
            BrokenRulesAnalyzer.RecheckRules(this.ValidationRules, this.BrokenRulesCollection);
        }
    }
}
