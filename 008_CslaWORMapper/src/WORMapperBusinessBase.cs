using System;
using System.Reflection;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;
using Csla;
using Csla.Core;
using Csla.Core.FieldManager;
using Csla.Validation;
using Csla.Data;
using ValviVik.CribMaster.Util;
using Csla.WORMapper.Util;
using Csla.WORMapper.Internals;
using QueryHelper = Csla.WORMapper.Internals.QueryHelper;
using Csla.WORMapper.Validation;
using System.Data;
using DevExpress.XtraEditors.DXErrorProvider;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;

namespace Csla.WORMapper
{
    /// <summary>
    /// A base business class.
    /// </summary>
    /// <typeparam name="T">The concrete business type deriving from this base class.</typeparam>
    [Serializable]
    public abstract partial class WORMapperBusinessBase<T> : BusinessBase<T>, 
        ITransactionable, 
        IChild, 
        IChildForeignKey,
        ITransactionDelete,
        IMergable, 
        IDXDataErrorInfo, 
        IRecheckRules,
        ISimpleTransaction,
        IBusinessBase,
        IForeignKeyRules,
        IPrimaryKey,
        IBusinessObject,
        ISyncEditLevel,
        IDebuggable,
        IDirtyObject
        where T : WORMapperBusinessBase<T>
    {
        #region Business Methods

        /// <summary>
        /// This is not serialized or undoable, so after a round trip it holds the default enum
        /// value. It is read only during create.
        /// </summary>
        [NonSerialized]
        [NotUndoable]
        private KeyGenerateType _keyGenerateType;

        // the highly volatile version number of this object (not persisted)
        private int _version;

        /// <summary>
        /// The list of active relationships
        /// </summary>
        private List<ISimpleTransaction> _activeChildList;
        private static volatile Dictionary<string, IPropertyInfo> _propertyTable;
        /// <summary>
        /// The key names are cached per closed generic type T, not per instance.
        /// </summary>
        static string[] _primaryKeys;

        protected static object _syncLock = new object();

        /// <summary>
        /// This is static per T and is set by AddBusinessRules, so it holds the rules from the most
        /// recent rule setup.
        /// </summary>
        static List<ReferentialIntegrityRule> _childRules = null;

        /// <summary>
        /// The optional connection key value for this business entity type
        /// </summary>
        protected static string _databaseKey;

        /// <summary>
        /// ChangeFlag indicates that this object has been changed
        /// since it was constructed, loaded, or saved.
        /// </summary>
        protected bool _valueHasChanged = false;

        /// <summary>
        /// The collection value cache is used to store any changed values in order
        /// to attempt concurrency validation.
        /// </summary>
        protected HybridDictionary _valueCache;
        // Holds a reference to referential integrity rules for this type
        private static ReferentialIntegrityRulesManager _referentialIntegrityRulesManager;
        /// <summary>
        /// Generation number, used to verify that this is the most current object we have
        /// ostensibly for staleness
        /// </summary>
        private int _generation = 0;
        /// <summary>
        /// If 0 we either are the current or we have not been flagged stale, otherwise we have been
        /// flagged stale (Other generation is normalized to our generation
        /// </summary>
        private int _stale = 0;

        protected WORMapperBusinessBase()
        {
            _keyGenerateType = KeyGenerateType.generate;
            _version = 0;
            // IEditableObject is disabled, so data binding does not start or end edits on its own.
            // Edit levels are synchronized explicitly through SyncEditLevel.
            DisableIEditableObject = true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            // Equality depends on the identity value from GetIdValue, not on the reference. Two
            // separate instances with the same key are equal, and an object of another type is
            // never equal.
            if (obj is T)
            {
                // Check by Id value
                object oldIdValue = GetIdValue();
                T newObj = (T)obj;
                return object.Equals(oldIdValue, newObj.GetIdValue());
            }
            else
            {
                return false;
            }
        }

        #region 1.0 Data Access

        #region 1.0.1 DataPortal methods

        /// <summary>
        /// Create by key generation type
        /// </summary>
        protected override void DataPortal_Create()
        {
            // generate key if necessary (but we don't know the type of key yet, so don't do it if not
            // possible (Interger)
            Cfg.NotAllowedOnClient();

            // Key generation runs only for the generate mode. When GenerateKey is not overridden
            // and the map uses auto keys, building an EntityKey lets the mapper assign the key.
            if( _keyGenerateType == KeyGenerateType.generate)
            {
                if (!GenerateKey())
                {
                    if (EntityMap.KeyType == KeyType.Auto)
                    {
                        // use the ORMapper way...but make this hits the database twice, which we don't want, yet the current
                        // grid flow requires that the create be made first and persisted (so that it has a key)...argh
                        EntityKey newKey = new EntityKey( DefaultObjectSpace.Context, this, false );
                    }
                }
            }

            // While rules are suspended, the base create is skipped, so no default validation runs
            // for the new instance.
            if (!RuleSuspender.RulesSuspended())
                base.DataPortal_Create();
        }

        /// <summary>
        /// Allowing key generate type specification
        /// </summary>
        /// <param name="criteria"></param>
        protected virtual void DataPortal_Create(CreateCriteria criteria)
        {
            // A provided key is set by the caller after the create (STATION.Create(crib),
            // INVENTRY.CreateReworkedItem); only the generate mode makes one here.
            _keyGenerateType = criteria.GenerateType;

            DataPortal_Create();
        }

        /// <summary>
        /// Delete by filter criteria or individually by user action
        /// </summary>
        protected override void DataPortal_Delete(object criteria)
        {
            TransactionContext.ExecuteInTransaction(DatabaseKey, transaction => {
                Fetch(criteria, transaction);
                // Fetch sets a negative version when no row matches, so a missing record is
                // silently skipped rather than deleted.
                if (_version >= 0) {
                    // mark object as old so that it can be deleted
                    this.MarkOld();
                    this.Delete();  // mark it deleted
                    Delete( transaction );
                }
            });
        }

        /// <summary>
        /// Called from the base class
        /// </summary>
        protected override void DataPortal_DeleteSelf()
        {
            TransactionContext.ExecuteInTransaction(DatabaseKey, transaction =>  {
                // The instance is attached as unchanged so the object space can mark it for
                // deletion without an insert.
                transaction.ObjectSpace.StartTracking(this, InitialState.Unchanged);
                this.Delete(transaction);
            });
        }

        protected override void DataPortal_Fetch(object criteria)
        {
            Fetch(criteria, TransactionContext.GetTransactionContext(DatabaseKey));
        }

        /// <summary>
        /// Data Portal interface for new item creation
        /// </summary>
        protected override void DataPortal_Insert()
        {
            DoInsertOrUpdate();
        }

        /// <summary>
        /// Data portal interface for updating
        /// </summary>
        protected override void DataPortal_Update()
        {
            DoInsertOrUpdate();
        }

        /// <summary>
        /// Determines whether this instance is dirty.
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        public override bool IsDirty
        {
            get
            {
                // Dirty state includes any active child list, so a clean parent with an edited
                // child list still saves.
                return base.IsDirty || this.ActiveChildIsDirty;
            }
        }

        protected override void MarkOld()
        {
            base.MarkOld();
            // Clearing the concurrency cache along with the old state means the values last saved
            // become the baseline for the next edit.
            ClearConcurrencyCache();
        }

        #endregion

        #endregion

        #region 1.0.2 Field Access

        protected override void  OnPropertyChanged(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
			{
				// Managed properties get their rules checked by CSLA itself. Only properties not
				// registered with the field manager are checked here, to avoid running them twice.
				if( !this.ManagedPropertyTable.ContainsKey( propertyName ))
					this.ValidationRules.CheckRules(propertyName);

				// Any named change marks the object dirty. An empty or null name, as raised for
				// "all properties", does not.
				MarkDirty(true);
			}

            base.OnPropertyChanged(propertyName);
        }

        public override bool CanReadProperty(string propertyName)
        {
            // CAPSMED-4265 : While doing some WPF work (which uses Csla for PropertyChanged notifications below the windows
            // level), noticed a problem with Soft System values.  When autogenerating values (i.e. grid codes, mod lists etc)
            // for an entity, the generation of the value for a new record should not take place (since it is new and does not
            // have an Id Value yet)
            if( ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client )
                return base.CanReadProperty(propertyName);
            else
                return true;    // override this for data portal level
        }

        public override bool CanWriteProperty(string propertyName)
        {
            if (ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
                return base.CanWriteProperty(propertyName);
            else
            {
                // Note, in the event that the data value changes on a control (or is bound by the grid) you can (if necessary)
                // use the IsDirtyProperty command to determine if this should be changed or not, since this operates at the 
                // object level and will be conistent across forms, grids, etc.  But don't re-write the source!  CAPSMED-4720
                return true;// override this for data portal level
            }
        }

        #endregion

        /// <summary>
        /// The CSLA framework uses this opportunity to handle CSLA framework based exceptions for the object 
        /// before they are communicated to the client.  If you need to trap and handle exceptions thrown by
        /// your top-level code to provide better rollback support, then this would also be a good place to trap
        /// and handle those as well.
        /// 
        /// Note, you must override this virtual method in your own business object if you have intercepted (from
        /// this generic business class) an exception that has been thrown and need to handle it on the server
        /// </summary>
        /// <param name="ex"></param>
        protected override void DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex)
        {
           base.DataPortal_OnDataPortalException(e, ex);
        }
        #endregion

        // version property marks object as "dirty" any time it changes
        [Browsable(false)]
        [ReadOnly(true)]
        public virtual int Version
        {
            get { return _version; }
        }

        #region ISyncEditLevel

        List<ISimpleTransaction> ISyncEditLevel.ActiveChildList { get { return ActiveChildList; } }

        /// <summary>
        /// The list of active relationships
        /// </summary>
        [Browsable(false)]
        protected List<ISimpleTransaction> ActiveChildList
        {
            get
            {
                if (_activeChildList == null)
                {
                    _activeChildList = new List<ISimpleTransaction>();
                }
                return _activeChildList;
            }
        }

        /// <summary>
        /// Active child collection is dirty
        /// </summary>
        [Browsable(false)]
        public bool ActiveChildIsDirty
        {
            get
            {
                if (_activeChildList != null)
                {
                    foreach (ISimpleTransaction bb in _activeChildList)
                    {
                        if (bb.IsDirty)
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Called from the parent to which we have been attached to ensure that our edit levels are coordinated.
        /// Adapted from previous implementation that did this automatically
        /// </summary>
        /// <param name="child"></param>
        void ISyncEditLevel.SyncEditLevel( IUndoableObject child )
        {
            WORMapperBusinessBase<T>.SyncEditLevel(this, child);
        }

        Csla.Core.FieldManager.FieldDataManager ISyncEditLevel.FieldManager { get { return FieldManager; } }

        /// <summary>
        /// Called from the parent to which we have been attached to ensure that our edit levels are coordinated.
        /// Adapted from previous implementation that did this automatically 
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        public static void SyncEditLevel( WORMapperBusinessBase<T> parent, IUndoableObject child)
        {
            // A parent not in edit, with EditLevel 0, needs no sync. The child is left unchanged,
            // and null arguments are ignored.
            if (parent == null || parent.EditLevel == 0 || child == null)
                return;

            CslaHelper.ResetChildEditLevel(child, parent.EditLevel, parent.BindingEdit);
        }

        #endregion

        /// <summary>
        /// True if currently loading from DAO, data-binding, or setting a new id value. Used
        /// to prevent multiple modifications on load, etc.  This shouldn't be used for anything except
        /// determining behavior for loading, since these are temporal values and will only be true during
        /// a narrow slice of time while the object is loading
        /// </summary>
        [Browsable(false)]
        protected bool IsLoading
        {
            get { return false;
            }
        }

        /// <summary>
        /// True if currently within the IsDirty method call, for which only required fields should
        /// be checked for validity
        /// </summary>
        [Browsable(false)]
        protected virtual bool IsDirtyLookup
        {
            get { return false; }
        }

        #region Property List

        /// <summary>
        /// Retrieves a list of all the properties in the specified business type.
        /// </summary>
        public static DataColumnInfoCollection ColumnInfoCollection
        {
            get
            {
                return DatabaseHelper.GetColumnInfoCollection(DatabaseKey, typeof(T));
            }
        }

        #endregion

        #region 1.2 ITransactionable implementation

        /// <summary>
        /// Clear all field values in the object except the era/company.
        /// </summary>
        public void ClearRecord()
        {
            DataColumnInfoCollection columns = ColumnInfoCollection;

            // Copy new values
            T newO = Create();

            foreach (DataColumnInfo s in columns.Columns)
            {
                // Use ONLY non-foreign data columns
                if (!string.IsNullOrEmpty(s.MappedPropertyName) &&
                    string.IsNullOrEmpty(s.ForeignTableName) &&
                    !s.IsCustom)
                {
                    // set the property directly
                    ReflectHelper.SetPropertyValue(this, s.MappedPropertyName, ReflectHelper.GetPropertyValue(newO, s.MappedPropertyName));
                }
            }
        }

        public virtual void Update( TransactionContext transaction)
        {
            Update(transaction, true);
        }

        /// <summary>
        /// Inserts or updates a new record
        /// </summary>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public virtual void Update(TransactionContext transaction, bool bRenameReferences)
        {
            // Validation is checked before anything is tracked or written, so an invalid object
            // leaves the transaction untouched.
            CslaHelper.CheckIsValid(this);

            ObjectSpace objectSpace = transaction.ObjectSpace;
            bool bRenamed = false;
            EntityKey originalKey = null;
            EntityKey thisKey = null;
            T original;
            
            if (base.IsDirty)
            {
                // Our object has changed (i.e. it is in a dirty state)...
                var isDirtyLookup = IsDirtyLookup;
                if (!IsNew)
                {
                    // Locate the original to update
                    original = ReconstructOriginal();

                    // CAPSMED-4274 changed primary key of object.
                    // if the key has changed, then we need to insert it first!
                    thisKey = new EntityKey(objectSpace.Context, this, true);
                    originalKey = new EntityKey(objectSpace.Context, original, true);

                    // Keys are compared as mapper entity keys. A difference means the primary key
                    // was edited, so the row is saved under its old key first and renamed after
                    // the children are saved.
                    if (!thisKey.Equals(originalKey))
                    {
                        // The key will have to be renamed!
                        bRenamed = true;
                    }

                    // Track the original object for later persistence
                    objectSpace.StartTracking(original, InitialState.Unchanged);

                    // this is after modify, before save
                    OnSave(transaction);
                    
                    // Copy all modified fields to the original object
                    CopyChangedFields(original);

                    // The original carries the changed fields, including the new key. Resetting
                    // the key fields to the old key makes PersistChanges update the existing row
                    // instead of inserting a new one.
                    if (bRenamed)
                    {
                        // Restore key to original value
                        CopyKeyFields(originalKey.Value, (IObjectHelper)original);
                    }

                    // Note:  The Original is the object that will be updated!
                }
                else
                {
                    // A new object is persisted directly as an insert, so there is no original to
                    // reconstruct and no rename can occur.
                    original = (T)this;
                    // Track this new object for later persistence
                    objectSpace.StartTracking(this, InitialState.Inserted);

                    // CAPSMED-5814: Won't get called for new object if we call Update rather than Insert, and in most cases
                    // the objects will be created and used in a series of updates, not inserts (handqueues, etc.) in Operations
                    OnSave(transaction);        // before persistence
                }

                #region Optional Code Section - Audit Data
                // Audit data is written before the row is persisted. It is written only when the
                // type is auditable, rules exist for it, and the ambient AuditDisabled flag is not
                // set.
                if ((this is IAuditableTable) && (AuditRules.RulesExistFor(this.GetType())) && !(bool)AutoLocalContext<bool>.GetCurrent("AuditDisabled"))
                {
                    IAuditableTable t = (IAuditableTable)this;
                    t.SaveAuditData(transaction, AuditRules.GetRules(this.GetType(), false));

                    if (!IsNew)
                        t.CopyAuditFields((IAuditableTable)original);

                }
                #endregion

                // Only the original is persisted. For an existing object that is the reconstructed
                // clone, so this instance itself is never tracked by the object space here.
                transaction.Transaction.PersistChanges(original);

                // Stop tracking helps with soft system values where these objects need to be re-fetched to get the current value
                objectSpace.EndTracking(original);  

                // Stuff the key values
                UpdateChildForeignKeys();

                // The flag was captured before the save. When it is set, the stored row is fetched
                // again and its field values are copied into this instance. Otherwise, an update
                // copies the persisted original's fields back.
                if (isDirtyLookup)
                {
                    T t = this.Refresh();
                    t.CopyFields((T)this);
                }
                else
                {
                    if (!IsNew)
                        original.CopyFields((T)this);
                }

                OnSelfSaved(transaction);       // after persistence

                // handle concurrency issues
                this.MarkOld();

            } // if(object is dirty)

            // Children are saved even when this object itself is clean. Dirty children are saved
            // either way, unless OnSaveChild rejects them.
            if (_activeChildList != null)
            {
                foreach (ISimpleTransaction i in _activeChildList)
                {
                    if (i.IsDirty && OnSaveChild(i))
                    {
                        if (i.IsDeleted)
                        {
                            ((ITransactionDelete)i).Delete(transaction);
                        }
                        else
                        {
                            i.Update(transaction);
                        }
                    }
                }
            }

            // process child fields (object references)
            if (this.FieldManager.HasFields)
            {
                List<object> children = this.FieldManager.GetChildren();
                foreach (object o in children)
                {
                    ISimpleTransaction t = (ISimpleTransaction)o;
                    if (t.IsDirty && OnSaveChild(t))
                    {
                        if (t.IsDeleted)
                        {
                            ((ITransactionDelete)t).Delete(transaction);
                            ((IParent)this).RemoveChild((IEditableBusinessObject)o);
                        }
                        else
                        {
                            t.Update(transaction);
                        }
                    }
                }
            }

            // Handle this AFTER the save, so that we can re-read and obtain the key (if
            // necessary (is an update opertation)
            if (bRenamed)
            {
                // The thisKey value is the new key, captured before CopyKeyFields reset the
                // original. Rename also writes that key back into this instance.
                Rename(transaction, thisKey.Value);
                if (bRenameReferences)
                {
                    // References still hold the old key, so they are moved from originalKey to the
                    // new key.
                    RenameReferences(transaction, originalKey.Value);

                    // Executed after renaming includes other actions (audit, copying, etc.) that need to take place
                    OnRenamed(transaction, originalKey.Value, thisKey.Value);
                }

                // Remove the key change notification rule, since it is no longer applicable
                // (and executing it would cause a delete error due to the underlying record being
                // altered)
                BrokenRulesAnalyzer.RemoveBrokenRule(this.BrokenRulesCollection, "KeyChangeNotification");
            }
            OnSaved(transaction);       // after save to db and the objectspace, after rename (if changed PKs)
        }

        /// <summary>
        /// Updates all updated or inserted child relationships.
        /// </summary>
        protected void UpdateChildForeignKeys()
        {
            // child collection 
            if (IsNew && _activeChildList != null)
            {
                foreach (ISimpleTransaction bb in _activeChildList)
                {
                    // Only transactional children that are not being deleted receive the parent
                    // key. Deleted children keep their old foreign key.
                    if (bb is ITransactionable && !bb.IsDeleted)
                    {
                        SetChildForeignKey(bb);
                    }
                }
            }

            // child objects
            if (IsNew && FieldManager.HasFields)
            {
                List<object> children = this.FieldManager.GetChildren();
                foreach (object o in children)
                {
                    if (o is ITransactionable && !((ISimpleTransaction)o).IsDeleted)
                    {
                        SetChildForeignKey((ISimpleTransaction)o);
                    }
                }
            }
        }

        protected virtual void OnRenamed(TransactionContext transaction, object oldKey, object newKey)
        {
            // allow derived classes to update inline references that have to do otherwise than a simple update
        }

        /// <summary>
        /// A simple method to help put the value into the child records proper location
        /// </summary>
        /// <param name="child"></param>
        public virtual void SetChildForeignKey(ISimpleTransaction child)
        {
            ITransactionable o = (ITransactionable)child;

            // All rules where the child's type is the foreign side are applied, so a child linked
            // through several columns gets every column set to the same parent key.
            List<ReferentialIntegrityRule> rules = GetRulesForChildType(o.ObjectType);

            (o).SetForeignKey(rules, GetPrimaryKeyValue());
        }

        /// <summary>
        /// new parent has been associated on the child
        /// </summary>
        public virtual void OnNewParent(IParent parent)
        {
            MarkDirty();
        }

        // Observer Pattern to be added to object that is participating
        protected virtual bool OnCheckForeignKey(ReferentialIntegrityRule rule, object key)
        {
            // A missing parent key is accepted only for a new object or while ADOPTCHILDREN is
            // set, and only when this object sits in a list or under a keyed parent. In that case
            // the parent row may not exist yet.
            if ((IsNew || AutoLocalContext<bool>.GetCurrent("ADOPTCHILDREN")) && ((Parent is System.Collections.IList) || (Parent is IPrimaryKey)))
            {
                BusinessBase parent = GetBaseObject();

                if (parent != null)
                {
                    // The key is accepted when the nearest business ancestor is the rule's primary
                    // type and holds this exact key. Otherwise the check is left to the parent
                    // when it implements the validation hook.
                    if (parent.GetType() == rule.PrimaryType && parent is IPrimaryKey && object.Equals(key, ((IPrimaryKey)parent).GetPrimaryKeyValue()))
                    {
                        return true;
                    }
                    else if (parent is IValidateChildForeignKey)
                    {
                        return((IValidateChildForeignKey )parent).OnCheckForeignKey( this, rule, key);
                    }
                }
            }

            return false;
        }
        protected virtual bool OnMissingForeignKey(ReferentialIntegrityRule rule, object key)
        {
            bool cancel = false;

            return cancel;
        }

        /// <summary>
        /// Returns the business object type
        /// </summary>
        [Browsable(false)]
        [System.Web.Script.Serialization.ScriptIgnore]
        public Type ObjectType
        {
            get { return typeof(T); }
        }

        private void DoInsertOrUpdate()
        {
            // A clean object opens no transaction at all.
            if (IsDirty)
                TransactionContext.ExecuteInTransaction(DatabaseKey, Update);
        }

        /// <summary>
        /// Get the original primary key value (if it has been changed).  Returns the original value, or the current value of the property
        /// if it has not changed.
        /// </summary>
        /// <returns>The original primary key value, or (if unchanged) the same as would be returned by GetPrimaryKeyValue</returns>
        public virtual object GetOriginalPrimaryKeyValue()
        {
            object original;
            // While the key is edited and unsaved, this returns the loaded key, so lookups still
            // find the stored row.
            if (IsDirtyField(GetPrimaryKeyMember(), out original))
                return original;
            else
                return GetPrimaryKeyValue();
        }

        /// <summary>
        /// All business classes must implement this method in order to identify their primary key value
        /// </summary>
        /// <returns></returns>
        public virtual object GetPrimaryKeyValue()
        {
            return null;
        }

        protected virtual string GetPrimaryKeyMember()
        {
            return string.Empty;
        }

        public object GetPropertyValue( string property )
        {
            return ReflectHelper.GetPropertyValue(this, property);
        }

        protected override object GetIdValue()
        {
            object keyValue = GetPrimaryKeyValue();
            // A string key that was edited on a saved object yields "new/old" as its identity. For
            // example, a key changed from "A1" to "B2" yields "B2/A1". This keeps Equals distinct
            // between the renamed object and the stored row.
            if (!IsNew && keyValue != null && keyValue.GetType() == typeof(string))
            {
                // WOR key support/composite support: only applies if not new and dirty
                if (!IsNew && IsDirtyField(GetPrimaryKeyMember(), out object orig) && !string.IsNullOrEmpty(orig.ToString()))
                {
                    // when this object has a renamed key, update the GetIdValue method to return
                    // the combined key of first part + '/' + second part
                    // CAPSMED-5398
                    return keyValue.ToString() + '/' + orig.ToString();
                }
            }

            // When there is no key value, the CSLA unique id is used, so new keyless objects never
            // compare equal by identity.
            if (keyValue == null)
                keyValue = GetUniqueId();

            return keyValue;
        }

        #endregion

        #region Delete
        /// <summary>
        /// Overridden to allow custom delete verification
        /// </summary>
        public override void Delete()
        {
            if (this is ICheckDeleteConstraint)
            {
                // Allow the business class to perform a simple check to see if this
                // object is allowed to be removed from the database.  If not, 
                // an exception is thrown to allow an error message to be displayed
                ICheckDeleteConstraint item = (ICheckDeleteConstraint)this;

                string errorMessage;

                if (!item.CanDeleteObject(out errorMessage))
                {
                    throw new InvalidOperationException(errorMessage);
                }
            }

            base.Delete();
        }

        /// <summary>
        /// Deletes this record from the database.
        /// </summary>
        /// <param name="transaction">The context used for the delete</param>
        public virtual void Delete(TransactionContext transaction)
        {
            DeleteObject(transaction, true);
        }

        internal protected virtual void DeleteObject(TransactionContext transaction, bool bDeleteReferences)
        {
            // A new object has no row, so only its state is reset. References are deleted before
            // the row itself, so dependent rows do not block the delete.
            if (!IsNew)
            {
                if (bDeleteReferences)
                    DeleteReferences(transaction);

                transaction.ObjectSpace.StartTracking(this, InitialState.Unchanged);
                transaction.ObjectSpace.MarkForDeletion(this);
                transaction.Transaction.PersistChanges(this);
                OnDeleted(transaction);
            }
            MarkOld();
        }

        /// <summary>
        /// Deletes associated referential integrity records.
        /// </summary>
        /// <param name="transaction">The context used for the delete</param>
        public virtual void DeleteReferences(TransactionContext transaction)
        {
            foreach (ReferentialIntegrityRule rule in this.ReferentialIntegrityRules)
            {
                TransactionContext foreignContext = transaction;

                // Cross-schema references may be to multiple databases...
                string foreignDBKey = Cfg.GetDatabaseKey(rule.ForeignType);
                // A rule whose foreign type maps to another database key is run in a context
                // enlisted on that database, still inside the same outer transaction.
                if (!string.Equals(foreignDBKey, transaction.DatabaseKey))
                    foreignContext = TransactionContext.Enlist(foreignDBKey, transaction);

                DeleteReference(foreignContext, rule);
            }
        }

        /// <summary>
        /// Performs any required child object deletions
        /// </summary>
        /// <param name="context"></param>
        /// <param name="rule"></param>
        protected virtual void DeleteReference(TransactionContext context, ReferentialIntegrityRule rule)
        {
            rule.DeleteReferences(GetPrimaryKeyValue(), context);
        }

        #endregion

        public void Undelete()
        {
            if (IsDeleted)
            {
                // MarkNew clears the deleted flag. A record that was already saved is then marked
                // old again, so it ends up neither new nor deleted.
                bool isNew = IsNew;
                MarkNew();
                if (!isNew)
                    MarkOld();
            }
        }

        #region Retrieve

        /// <summary>
        /// Fetches the record from the database.
        /// </summary>
        /// <param name="businessCriteria">The criteria to use for locating the record.</param>
        /// <param name="context">The context used for the fetch</param>
        protected virtual void Fetch(object businessCriteria, TransactionContext context)
        {
            object id = GetUniqueIdentifier(businessCriteria);

            // When no row exists, the version is set to -1, which Get and DataPortal_Delete treat
            // as "not found".
            T record = context.GetObject<T>(id);
            if (record != null)
            {
                // make sure we don't copy primary table fields to ourself if it's a cached object,
                // or bad things will happen!!!
                record.CopyFields((T)this);
                Init();
            }
            else
                _version = -1;
        }

        #endregion

        /// <summary>
        /// Clone the item for certification
        /// </summary>
        /// <remarks>
        /// Call this method in preparation for submitting the record to wet-signature/modify while locked
        /// source object. The certification/update phase will use the cloned object to validate that nothing
        /// locked has changed.
        /// </remarks>
        public virtual T CloneForCreate()
        {
            return CloneForCreate(true);
        }

        /// <summary>
        /// Clone the item for certification
        /// </summary>
        /// <param name="bIncludeChildren">
        /// bool to indicates whether child objects and collections should be included 
        /// when cloning this object. 
        /// </param>
        /// <remarks>
        /// Call this method in preparation for submitting the record to wet-signature/modify while locked
        /// source object. The certification/update phase will use the cloned object to validate that nothing
        /// locked has changed.
        /// </remarks>
        public virtual T CloneForCreate( bool bIncludeChildren )
        {
            T t = this.Clone();

            t.MarkNewForCreate( bIncludeChildren);
            return t;
        }

        /// <summary>
        /// Copies an existing record as a new record
        /// </summary>
        /// <returns></returns>
        public T CopyForCreate()
        {
            return CopyForCreate(false);
        }

        /// <summary>
        /// Copies the data field properties of this object to the target object
        /// </summary>
        /// <param name="target">The object to copy to</param>
        /// <param name="ignoreList">Properties that are not copied</param>
        public void CopyDataFieldProperties(T target, params string[] ignoreList)
        {
            Utility.Map(this, target, ignoreList);
        }

        /// <summary>
        /// Note, use a more specific handler in your business class if the object needs
        /// to set other state (i.e. handqueues, work orders, non-persisted fields)
        /// </summary>
        public virtual void MarkNewForCreate()
        {
            MarkNewForCreate(true);
        }

        /// <summary>
        /// Mark the object as <c>new</c> in preparation for deleting by key. This method is useful for the
        /// situation where we have a confirmation dialog on the client. It mark the object as new (even if it
        /// is old) and then we flag it as deleted after confirmation.
        /// </summary>
        public void MarkNewBeforeDelete()
        {
            MarkNew();
            // Mark everything as not new, but not old either in order to force an update
            // (not needed now but would be if we have non-persisted properties)
            base.MarkClean();
        }

        /// <summary>
        /// Note, use a more specific handler in your business class if the object needs
        /// to set other state (i.e. handqueues, work orders, non-persisted fields)
        /// </summary>
        /// <param name="bIncludeChildren">bool to indicates whether child objects and collections should be copied</param>
        public virtual void MarkNewForCreate(bool bIncludeChildren)
        {
            MarkNew();
            MarkDirty(true);

            if (bIncludeChildren)
            {
                // Include the 'Active Child Lists' also in the Clone Process if They Present.
                if (_activeChildList != null)
                {
                    foreach (var obj in _activeChildList)
                    {
                        MethodCaller.CallMethodIfImplemented(obj, "MarkNewForCreate");
                    }
                }

                // CAPSMED-4210:  This method is used to mark the object as new (typically for copy versioning) and to mark the child relationships
                // as new as well, which copies the relationship.  You can override this behavior by overriding the clone method and using it to
                // call the base constructor with false (not to include the children!) and then creating them as a new child in the derived method
                if (FieldManager.HasFields)
                {
                    List<object> children = this.FieldManager.GetChildren();
                    foreach (object o in children)
                    {
                        MethodCaller.CallMethodIfImplemented(o, "MarkNewForCreate");
                    }
                }
            }
        }

        #region Database configuration

        /// <summary>
        /// Configured Server name for this entity type
        /// </summary>
        public static string DatabaseServerName
        {
            get { return Cfg.DatabaseServerName(DatabaseKey); }
        }

        public static void NotAllowedOnClient()
        {
            Cfg.NotAllowedOnClient();
        }

        /// <summary>
        /// Utility method to return the database key for this type
        /// </summary>
        public static string DatabaseKey
        {
            // WOR:  Choose the database given the type and provided context was specified
            get
            {
                return Cfg.GetDatabaseKey(typeof(T));
            }
        }

        public static string DefaultDatabaseKey
        {
            // WOR:  Choose the database given the type and provided context was specified
            get
            {
                if (_databaseKey == null)
                {
                    // Give the derived class a change to install their connection
                    MethodCaller.CallMethodIfImplemented(typeof(T), "SetDatabaseKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                }

                // we should get installed value now...
                return _databaseKey;
            }
        }

        /// <summary>
        /// Derived classes should implement this method to generate a key, if thay have the ability to
        /// do so.  This method will be called on create (for insert) to see if the key has been filled in.  If 
        /// or if key generation type was specified via the argument on the generic create.
        /// </summary>
        /// <returns></returns>
        protected virtual bool GenerateKey()
        {
            // Note, this method is called from the data portal to see if the user has already
            // implemented auto generated keys.  We can't call direct because the data portal does not want to be exposed to the type
            // of the business class []
            return false;
        }

        #endregion

        #region Additional configuration

        /// <summary>
        /// Stand-in for the DataPortal_Initialize()
        /// </summary>
        protected internal virtual void Init()
        {
            this.MarkOld();
        }

        /// <summary>
        /// Stand-in for the DataPortal_Initialize() method
        /// </summary>
        /// <param name="markAsChild">Determines whether to call 
        /// <see cref="Csla.Core.BusinessBase.MarkAsChild"/></param>
        protected internal virtual void Init(bool markAsChild)
        {
            if (!markAsChild)
                Init();
            else
            {
                MarkAsChild();
                Init();
            }
        }

        /// <summary>
        /// Returns the object identity (primary key)
        /// </summary>
        protected virtual object GetUniqueIdentifier(object businessCriteria)
        {
            // Is the parameter the same type as this primary key?
            if (businessCriteria is Criteria)
            {
                return ((Criteria)businessCriteria).Value;
            }
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Called before the DAO is saved to persist data (after the Insert/Update methods, but before
        /// Save is called on the underlying DAO.
        /// </summary>
        /// <param name="context"></param>
        protected virtual bool OnSaveChild(object child)
        {
            return true;
        }
        protected virtual void OnSave(TransactionContext transaction)
        {
        }

        protected virtual void OnSelfSaved(TransactionContext transaction)
        {
        }
        
        protected virtual void OnSaved(TransactionContext transaction)
        {
        }

        /// <summary>
        /// Final actions after updating or deleting the record. This does NOT occur when updating
        /// over existing data.
        /// </summary>
        /// <param name="context"></param>
        protected virtual void OnDeleted(TransactionContext transaction)
        {
            Cfg.RaiseOnDeleteObject(this);
        }

        /// <summary>
        /// Creates a new instance for the specified object type.
        /// </summary>
        public static T Create()
        {
            return DataPortal.Create<T>();
        }


        /// <summary>
        /// Gets the object with the specified primary key
        /// </summary>
        /// <param name="objectKey">The business object primary key</param>
        /// <returns>The instance of the object that has the specified primary key value</returns>
        public static T Get(object objectKey)
        {
            // 1.2.2.1 :  Cascade delete fixes..
            if (objectKey == null || (objectKey is string && ((string)objectKey).Length == 0))
                return default(T);

            T obj = DataPortal.Fetch<T>(new Criteria("", objectKey));
            // A negative version marks a fetch that found no row.
            if (obj._version < 0)
                return default(T);
            else
                return obj;
        }

        public static T GetFirst( string whereClause )
        {
            return GetFirst(whereClause, string.Empty);
        }

        public static T GetFirst( string whereClause, string sortClause )
        {
            return GetFirst( whereClause, sortClause, null );
        }

        public static T GetFirst(string whereClause, string sortClause, params object[] parameters)
        {
            // The criteria ask for one row on page 1, so only the first match by the sort clause
            // is read.
            WORMapperBusinessListBase<T>.Criteria criteria = new WORMapperBusinessListBase<T>.Criteria(whereClause, sortClause, 1, 1, true);
            criteria.Parameters = parameters;

            return CommandWithArg<T, RetrieveFirstCommand, ObjectQueryCriteria>.Execute(DefaultDatabaseKey, criteria);
        }

        /// <summary>
        /// Client can use this to get the latest information at any point. Not dependent upon KeyGenerateType or IsNew,
        /// but will utilize any information changed up to the call point (SA-2214)
        /// </summary>
        /// <returns></returns>
        public T Refresh()
        {
            object key;
            // When the key has been edited and not yet saved, the row is fetched by its stored
            // key. The new key is not in the database yet.
            if (!IsNew && IsDirtyField(GetPrimaryKeyMember(), out key) && !EntityKey.IsNull(key, false))
                return Get(key);

            return Get(GetPrimaryKeyValue());
        }

        #region Delete methods
        /// <summary>
        /// Deletes a record from the database by specifying the primary key value
        /// </summary>
        /// <param name="value">The value of the primary key column (string or int)</param>
        public static void Delete(TransactionContext context, object value)
        {
            // The filter uses only the first primary key column, so this form suits single-column
            // keys.
            Delete(context, PrimaryKey + "={0}", new object[] { value });
        }

        public static void Delete(TransactionContext context, string value)
        {
            Delete(context, PrimaryKey + "={0}", new object[] { value });
        }

        public static int Delete(TransactionContext context, string filter, params object[] values)
        {
            // CAPSMED-4209 : Stack overflow at the WOR level
            QueryHelper helper = QueryHelper.CreateForParameterizedSQL(typeof(T), context.ObjectSpace, filter, values);

            return context.ExecuteDelete(typeof(T), helper.WhereClause, helper.Parameters);
        }

        public static void DeleteByKey(object value)
        {
            DataPortal.Delete<T>(new Criteria("", value));
        }


        #endregion

        #region Delete direct methods

        public static void DeleteAllDirect(string whereClause)
        {
            // An empty filter is rejected so a missing clause cannot delete every row. Deleting
            // all rows needs an explicit always-true condition.
            if (string.IsNullOrEmpty(whereClause))
                // Safety check: avoid clearing out whole table unless specifically asked (you can pass "1==1" to do so)
                throw new System.ArgumentNullException();

            DeleteCommand.Execute(whereClause);
        }

        public static void DeleteAllDirect(string whereClause, params object[] parameters)
        {
            if (string.IsNullOrEmpty(whereClause))
                // Safety check: avoid clearing out whole table unless specifically asked (you can pass "1==1" to do so)
                throw new System.ArgumentNullException();

            DeleteCommand.Execute(whereClause, parameters);
        }
        #endregion

        #endregion 1200

        #region 1300 Navigational Methods

        /// <summary>
        /// This method retrieves all records from the datastore
        /// </summary>
        /// <example>
        /// Customer.GetAll();  // creates a collection of Customer retrieving all records based on logon, etc.
        /// </example>
        /// <returns></returns>
        public static WORMapperBusinessListBase<T> GetAll()
        {
            return GetAll(string.Empty);
        }

        /// <summary>
        /// This method retrieves all records from the datastore
        /// </summary>
        /// <example>
        /// Customer.GetAll();  // creates a collection of Customer retrieving all records based on logon, etc.
        /// </example>
        /// <returns></returns>
        public static WORMapperBusinessListBase<T> GetAll( string sortClause )
        {
            var criteria = new WORMapperBusinessListBase<T>.Criteria(null, sortClause);

            return WORMapperBusinessListBase<T>.Get(criteria);
        }


        public static WORMapperBusinessListBase<T> GetList(string whereClause)
        {
            return GetList(whereClause, string.Empty);
        }

        /// <summary>
        /// Returns a list of objects managed by the context that satisfy the where clause
        /// </summary>
        /// <param name="whereClause"></param>
        /// <returns></returns>
        public static WORMapperBusinessListBase<T> GetList(string whereClause, string sortClause)
        {
            var criteria = new WORMapperBusinessListBase<T>.Criteria(whereClause, sortClause);

            return WORMapperBusinessListBase<T>.Get(criteria);
        }

        /// <summary>
        /// Returns a list of objects managed by the connection that satisfy the where clause
        /// </summary>
        public static WORMapperBusinessListBase<T> GetList(string whereClause, string sortClause, params object[] parameters)
        {
            var criteria = new WORMapperBusinessListBase<T>.Criteria(whereClause, sortClause) { Parameters = parameters };

            var list = WORMapperBusinessListBase<T>.Get(criteria);
            return list;
        }

        /// <summary>
        /// A modified version of listing methods for classes that do not need to preserve dirty
        /// state/modifications (i.e. they are read-only business objects)
        /// </summary>
        /// <param name="whereClause">String containing the where clause</param>
        /// <returns></returns>
        public static WORMapperReadOnlyListBase<T> GetReadOnlyList(string whereClause)
        {
            return GetReadOnlyList(whereClause, string.Empty);
        }

        public static WORMapperReadOnlyListBase<T> GetReadOnlyList(string whereClause, string sortClause)
        {
            return GetReadOnlyList(whereClause, sortClause, null);
        }

        public static WORMapperReadOnlyListBase<T> GetReadOnlyList(string whereClause, string sortClause, params object[] parameters)
        {
            return GetReadOnlyList(whereClause, sortClause, -1, 1, parameters);
        }

        public static WORMapperReadOnlyListBase<T> GetReadOnlyList(string whereClause, string sortClause, int pageSize, int pageIndex, params object[] parameters)
        {
            return WORMapperReadOnlyListBase<T>.Get(new WORMapperReadOnlyListBase<T>.Criteria(whereClause, sortClause, pageSize, pageIndex, true)
            {
                Parameters = parameters
            });
        }

        public static WORMapperReadOnlyListBase<T> GetReadOnlyList(IEnumerable valueList)
        {
            return GetReadOnlyList(valueList, PrimaryKey);
        }

        public static WORMapperReadOnlyListBase<T> GetReadOnlyList(IEnumerable valueList, string filterField)
        {
            return WORMapperReadOnlyListBase<T>.Get(valueList, filterField);
        }

        /// <summary>
        /// Returns a list of objects managed by the context that satisfy the where clause
        /// </summary>
        /// <param name="whereClause">String containing the where clause</param>
        /// <returns></returns>
        public static WORMapperEditableRootList<T> GetEditableRootList(string whereClause)
        {
            return GetEditableRootList(whereClause, string.Empty);
        }

        /// <summary>
        /// Returns a list of objects managed by the context that satisfy the where clause
        /// </summary>
        /// <param name="whereClause">String containing the where clause</param>
        /// <returns></returns>
        public static WORMapperEditableRootList<T> GetEditableRootList(string whereClause, string sortClause)
        {
            WORMapperEditableRootList<T>.Criteria criteria = new WORMapperEditableRootList<T>.Criteria(whereClause, sortClause);

            return WORMapperEditableRootList<T>.Get(criteria);
        }

        /// <summary>
        /// Returns a list of objects managed by the connection that satisfy the where clause
        /// </summary>
        public static WORMapperEditableRootList<T> GetEditableRootList(string whereClause, string sortClause, params object[] parameters)
        {
            var criteria = new WORMapperEditableRootList<T>.Criteria(whereClause, sortClause) { Parameters = parameters };

            WORMapperEditableRootList<T> list = WORMapperEditableRootList<T>.Get(criteria);
            return list;
        }


        public static WORMapperEditableRootList<T> GetEditableRootList(string whereClause, string sortClause, int pageSize, int pageIndex, params object[] parameters)
        {
            var criteria = new WORMapperEditableRootList<T>.Criteria(whereClause, sortClause, pageSize, pageIndex) { Parameters = parameters };

            WORMapperEditableRootList<T> list = WORMapperEditableRootList<T>.Get(criteria);
            return list;
        }

        public static WORMapperEditableRootList<T> GetEditableRootList(ObjectQuery query)
        {
            WORMapperEditableRootList<T> list = WORMapperEditableRootList<T>.Get(query);
            return list;
        }

        #region Collection Accessors

        #region GetList Methods

        /// <summary>
        /// Returns all records of the specified type as a list that is kept
        /// in step with the edit level of this object.
        /// </summary>
        public WORMapperBusinessListBase<X> GetAll<X>() where X : WORMapperBusinessBase<X>
        {
            return GetAll<X>(string.Empty);
        }

        public WORMapperBusinessListBase<X> GetAll<X>(string sortClause) where X : WORMapperBusinessBase<X>
        {
            return GetList<X>(string.Empty, sortClause);
        }

        public WORMapperBusinessListBase<X> GetList<X>(string whereClause) where X : WORMapperBusinessBase<X>
        {
            return GetList<X>(whereClause, string.Empty);
        }

        public WORMapperBusinessListBase<X> GetList<X>(string whereClause, string sortClause, params object[] parameters) where X : WORMapperBusinessBase<X>
        {
            WORMapperBusinessListBase<X> list;
            // A new parent has no rows to relate, so an empty list is created. Either way the list
            // is registered, so it saves with this object and follows its edit level.
            if (IsNew)
            {
                list = WORMapperBusinessListBase<X>.Create();
            }
            else
            {
                var criteria = new WORMapperBusinessListBase<X>.Criteria(whereClause, sortClause);
                criteria.Parameters = parameters;

                list = WORMapperBusinessListBase<X>.Get(criteria);
            }

            ActiveChildList.Add(list);
            WORMapperBusinessBase<T>.SyncEditLevel(this, list);
            return list;
        }

        #endregion

        /// <summary>
        /// Gets rule from related business object type.
        /// </summary>
        /// <typeparam name="X">The type of business object to be retrieved.</typeparam>
        /// <returns>A list of related business object instances.</returns>
        public WORMapperBusinessListBase<X> GetRelatedList<X>()
            where X : WORMapperBusinessBase<X>
        {
            List<ReferentialIntegrityRule> irIntRules = RefIntRulesManager.GetRulesForForeignTable(typeof(X));
            // Without a column name, the first rule for the related type is used. When several
            // columns link the two types, the order of the rules decides which one is used.
            return GetRelatedList<X>(irIntRules[0]);
        }

        /// <summary>
        /// Returns a list of listingless objects related to the primary key value specified.
        /// </summary>
        /// <typeparam name="X">The type of business object to be retrieved.</typeparam>
        /// <param name="foreignColumnName">Name of the foreign table column that is to be 
        ///                                     matching the primary key value.</param>
        /// <returns>A list of related business object instances.</returns>
        /// <remarks>
        /// Note: Get the referential integrity rule using the name of the foreing key defined in the datastore.
        /// </remarks>
        public WORMapperBusinessListBase<X> GetRelatedList<X>(string foreignColumnName)
            where X : WORMapperBusinessBase<X>
        {
            return GetRelatedList<X>(foreignColumnName, null);
        }

        public WORMapperBusinessListBase<X> GetRelatedList<X>(string foreignColumnName, string sortExpression)
            where X : WORMapperBusinessBase<X>
        {
            ReferentialIntegrityRule irRule = RefIntRulesManager.GetRuleForForeignTable(typeof(X), foreignColumnName);

            if (irRule == null)
                throw new ArgumentException(string.Format("Could not locate referential integrity rule for column '{0}' in related type '{1}'", foreignColumnName, typeof(X).Name));

            return GetRelatedList<X>(irRule, sortExpression);
        }

        internal WORMapperBusinessListBase<X> GetRelatedList<X>(ReferentialIntegrityRule rule)
            where X: WORMapperBusinessBase<X>
        {
            return GetRelatedList<X>(rule, null);
        }

        internal WORMapperBusinessListBase<X> GetRelatedList<X>(ReferentialIntegrityRule rule, string sortExpression)
            where X : WORMapperBusinessBase<X>
        {
            WORMapperBusinessListBase<X> list = FetchRelatedList<X>(rule, sortExpression);

            // Set the parent, then add it to the interal list for "syncing" with the object when in an edit state
            ((IEditableCollection)list).SetParent(this);
            ActiveChildList.Add(list);
            WORMapperBusinessBase<T>.SyncEditLevel(this, list);

            return list;
        }


        internal WORMapperBusinessListBase<X> FetchRelatedList<X>(ReferentialIntegrityRule rule, string sortExpression)
            where X : WORMapperBusinessBase<X>
        {
            WORMapperBusinessListBase<X> list;
            if (IsNew)
            {
                list = WORMapperBusinessListBase<X>.Create();
            }
            else
            {
                // resolve the collection property name...
                string propertyName = WORMapperBusinessBase<X>.ResolveProperty(rule.FirstForeignColumnName);
                string filter = rule.GetChildListClause(propertyName);

                var criteria = new WORMapperBusinessListBase<X>.Criteria(filter, sortExpression);
                criteria.Parameters = new object[] { GetPrimaryKeyValue() };

                /* When the foreignkey type is CHAR (or VARCHAR), the WOR keeps the parameter type as 
                  * NVARCHAR, so cast the parameter to string
                  */
                if ((rule.Flags & IntegrityRule.DRT_REFISCHAR) == IntegrityRule.DRT_REFISCHAR)//Check whether the Parent's key is not null
                {
                    // A character foreign key is given a string parameter, so a numeric parent key
                    // still matches a CHAR or VARCHAR column.
                    criteria.Parameters[0] = criteria.Parameters[0].ToString();
                }

                // The filter provider may change the criteria before the list is fetched.
                if (Util.FilterProvider.ChildListFilterProvider != null)
                    Util.FilterProvider.ChildListFilterProvider.RaiseOnFilterEvent(this, this, rule, criteria);

                list = WORMapperBusinessListBase<X>.Get(criteria);
            }

            return list;
        }

        public WORMapperBusinessListBase<X> GetRelatedChildList<X>(PropertyInfo<WORMapperBusinessListBase<X>> property)
             where X : WORMapperBusinessBase<X>
        {
            // get child collection from field manager
            var result = GetCurrentRelatedChildList<X>(property);

            if (result == null)
            {// Check if the related list for this property was not created yet, then create it
                List<ReferentialIntegrityRule> irIntRules = RefIntRulesManager.GetRulesForForeignTable(typeof(X));
                result = GetRelatedChildList<X>(property, irIntRules[0]);
            }
            return result;
        }

        /// <summary>
        /// Returns the List based on Core List Properties design pattern
        /// </summary>
        public WORMapperBusinessListBase<X> GetRelatedChildList<X>(PropertyInfo<WORMapperBusinessListBase<X>> property, string foreignColumnName)
            where X : WORMapperBusinessBase<X>
        {
            return GetRelatedChildList(property, foreignColumnName, null);
        }

        public WORMapperBusinessListBase<X> GetRelatedChildList<X>(PropertyInfo<WORMapperBusinessListBase<X>> property, string foreignColumnName, string sortExpression)
            where X : WORMapperBusinessBase<X>
        {
            WORMapperBusinessListBase<X> result = GetCurrentRelatedChildList<X>(property);

            if (result == null)
            {
                ReferentialIntegrityRule irRule;
                // 1.2.2.1 :  Cascade delete fixes..  refine logic to use 
                if (!string.IsNullOrEmpty(foreignColumnName))
                {
                    irRule = RefIntRulesManager.GetRuleForForeignTable(typeof(X), foreignColumnName);
                }
                else
                {
                    // Use convention over configuration here, just return the first such rule if there is more than one, and no stipulation 
                    // as to which rule is wanted (i.e. there are a couple of places where X can have an FK of Y)
                    List<ReferentialIntegrityRule> irIntRules = RefIntRulesManager.GetRulesForForeignTable(typeof(X));
                    irRule = irIntRules[0];
                }

                if (irRule == null)
                    throw new ArgumentException(string.Format("Could not locate referential integrity rule for column '{0}' in related type '{1}'", foreignColumnName, typeof(X).Name));

                result = GetRelatedChildList(property, irRule, sortExpression);
            }
            return result;
        }

        internal WORMapperBusinessListBase<X> GetRelatedChildList<X>(PropertyInfo<WORMapperBusinessListBase<X>> property, ReferentialIntegrityRule rule)
            where X : WORMapperBusinessBase<X>
        {
            return GetRelatedChildList<X>(property, rule, null);
        }

        /// <summary>
        /// Gets a collection listing method implementing the CSP List Property standard
        /// </summary>
        internal WORMapperBusinessListBase<X> GetRelatedChildList<X>(PropertyInfo<WORMapperBusinessListBase<X>> property, ReferentialIntegrityRule rule, string sortExpression)
            where X : WORMapperBusinessBase<X>
        {
            // get child collection from field manager
            WORMapperBusinessListBase<X> result = GetCurrentRelatedChildList<X>(property);

            // didn't exist, so load it
            if (result == null)
            {
                // The list is fetched once and cached in the field manager. Later calls return the
                // same instance until ClearChildProperty drops it.
                result = FetchRelatedList<X>(rule, sortExpression);
                // store it in the field manager
                LoadProperty( property, result );
            }

            return result;
        }

        internal WORMapperBusinessListBase<X> GetCurrentRelatedChildList<X>(PropertyInfo<WORMapperBusinessListBase<X>> property)
            where X : WORMapperBusinessBase<X>
        {
            WORMapperBusinessListBase<X> result = null;

            if (FieldManager.FieldExists(property))
            {
                result = GetProperty(property);
            }
            return result;
        }

        #endregion  // list methods


        #endregion

        #region 1310 Managed Properties

        /// <summary>
        /// Returns the managed property table
        /// </summary>

        Dictionary<string, IPropertyInfo> ISyncEditLevel.ManagedPropertyTable { get { return ManagedPropertyTable; } }

        /// <summary>
        /// Returns the managed property table
        /// </summary>
        internal Dictionary<string, IPropertyInfo> ManagedPropertyTable
        {
            get
            {
                // This uses double-checked locking. The field is volatile, so other threads see
                // the table only after it has been assigned. It is shared by every instance of T,
                // and the first instance to ask fills it.
                if (_propertyTable == null)
                {
                    lock (_syncLock)
                    {
                        if (_propertyTable == null)
                        {
                            _propertyTable = new Dictionary<string, IPropertyInfo>();

                            LoadManagedPropertyTable();
                        }
                    }
                }

                return _propertyTable;
            }
        }

        /// <summary>
        /// Loads the managed property table with each item name and 
        /// an instance of IPropertyInfo for use in BusinessBase.
        /// </summary>
        private void LoadManagedPropertyTable()
        {
            _propertyTable.Clear();

            List<IPropertyInfo> pList = FieldManager.GetRegisteredProperties();

            foreach (IPropertyInfo p in pList)
            {
                _propertyTable.Add(p.Name, p);
            }
        }

        #endregion

        /// <summary>
        /// Clears a related child object reference.  This is helpful if the properties 
        /// involved are COrG style, since the white object does not blank out the red object id when set to null.
        /// This also results in the red reference staying "alive," which prevents it from being garbage collected.
        /// Use this to decouple references when needed.
        /// </summary>
        /// <param name="propertyName">String property name</param>
        public void ClearChildProperty(string propertyName)
        {
            IPropertyInfo property;
            if (ManagedPropertyTable.TryGetValue(propertyName, out property))
            {
                ClearChildProperty(property);
            }
        }

        /// <summary>
        /// Clears a related child object reference.  This is helpful if the properties 
        /// involved are COrG style, since the white object does not blank out the red object id when set to null.
        /// This also results in the red reference staying "alive," which prevents it from being garbage collected.
        /// </summary>
        /// <param name="info">Property Info</param>
        protected void ClearChildProperty(IPropertyInfo info)
        {
            if (FieldManager.FieldExists(info))
            {
                // The field is reset to null, so the next read of the property loads it again.
                LoadProperty(info, null);
            }
        }

        #region ClearChildProperty 

        /// <summary>
        /// Clears a related child object reference and fetch the same again and return that.
        /// </summary>
        /// <param name="propertyName">String property name</param>
        public object ReloadChildProperty(string propertyName)
        {
            ClearChildProperty(propertyName);
            return GetPropertyValue(propertyName);
        }

        #endregion

        #region Core Dependency Properties

        /// <summary>
        /// Sets a property who's value is defined through another object relationship, and
        /// stores that reference.
        /// </summary>
        /// <typeparam name="P"></typeparam>
        /// <param name="propertyInfo">The property to set</param>
        /// <param name="newValue">The new value</param>
        /// <param name="keyValuePropertyInfo">The key property to set that corresponds to the object value being set</param>
        protected void SetDependencyProperty<P, K>(DependencyPropertyInfo<P, K> propertyInfo, P newValue, PropertyInfo<K> keyValuePropertyInfo)
            where P : WORMapperBusinessBase<P>
        {
            K keyValue;
            SetDependencyProperty<P, K>(propertyInfo, newValue, out keyValue);

            // set the property on the base object to the result k (and notify)
            SetProperty(keyValuePropertyInfo, keyValue);
        }

        /// <summary>
        /// Sets a property who's value is defined through another object relationship, and
        /// stores that reference.
        /// </summary>
        /// <typeparam name="P"></typeparam>
        /// <param name="propertyInfo"></param>
        /// <param name="newValue"></param>
        /// <param name="keyValue"></param>
        protected void SetDependencyProperty<P, K>(DependencyPropertyInfo<P, K> propertyInfo, P newValue, out K keyValue)
            where P : WORMapperBusinessBase<P>
        {
            keyValue = LoadDependencyPropertyKey<P, K>(propertyInfo, newValue);

            // set the property on the base object (and notify) ...
            SetProperty(propertyInfo, newValue);
        }

        /// <summary>
        /// Loads a property who's value is defined through another object relationship, and
        /// stores that reference (Does not notify of the change).
        /// </summary>
        /// <typeparam name="P">The type of the property info</typeparam>
        /// <param name="propertyInfo">The property key to load</param>
        /// <param name="newValue">THe new property value</param>
        /// <param name="keyValue">The primary key value</param>
        protected void LoadDependencyProperty<P, K>(DependencyPropertyInfo<P, K> propertyInfo, P newValue, out K keyValue)
            where P : WORMapperBusinessBase<P>
        {
            keyValue = LoadDependencyPropertyKey<P, K>(propertyInfo, newValue);

            // load the property on the base object ...
            LoadProperty(propertyInfo, newValue);
        }

        /// <summary>
        /// Generic method to set key and load the indepdendency value
        /// </summary>
        /// <typeparam name="P"></typeparam>
        /// <typeparam name="K"></typeparam>
        /// <param name="propertyInfo"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private K LoadDependencyPropertyKey<P, K>(DependencyPropertyInfo<P, K> propertyInfo, P newValue)
            where P : WORMapperBusinessBase<P>
        {
            // Reading the property first creates its field data, so the cast below finds an entry.
            if (!FieldManager.FieldExists(propertyInfo))
                ReadProperty(propertyInfo);

            K keyValue;

            // store key part...
            DependencyPropertyData<P, K> fieldData = (DependencyPropertyData<P, K>)FieldManager.GetFieldData(propertyInfo);
            System.Diagnostics.Debug.Assert(fieldData != null);
            if (newValue == null)
            {
                keyValue = default(K);
            }
            else
            {
                // A null object gives the default key. For example, clearing a reference to an
                // int-keyed record stores 0 as the key.
                keyValue = (K)(object)newValue.GetPrimaryKeyValue();
            }

            fieldData.KeyValue = keyValue;

            return keyValue;
        }

        /// <summary>
        /// Does the inverse from SetDependencyProperty by retrieving the object given the key value.
        /// </summary>
        /// <typeparam name="P">The type of the property info</typeparam>
        /// <param name="propertyInfo">The property key to load</param>
        /// <param name="keyValue">The current Key Value</param>
        /// <returns>The object that is referenced by the key value</returns>
        protected P GetDependencyProperty<P, K>(DependencyPropertyInfo<P, K> propertyInfo, K keyValue)
            where P : WORMapperBusinessBase<P> 
        {
            return GetDependencyProperty<P, K>(propertyInfo, keyValue, key => WORMapperBusinessBase<P>.Get(key));
        }

        /// <summary>
        /// Sets a property who's value is defined through another object relationship, and
        /// stores that reference.
        /// </summary>
        /// <typeparam name="P"></typeparam>
        /// <param name="propertyInfo">The property to set</param>
        /// <param name="field">The field directly, since we use this for all I setters</param>
        /// <param name="newValue">The new value</param>
        /// <param name="keyValuePropertyInfo">The key property to set that corresponds to the object value being set</param>
        protected void SetDependencyProperty<P, K>(DependencyPropertyInfo<P, K> propertyInfo, ref P field, P newValue, PropertyInfo<K> keyValuePropertyInfo)
            where P : WORMapperBusinessBase<P>
        {
            K keyValue;
            SetDependencyProperty<P, K>(propertyInfo, ref field, newValue, out keyValue);

            // set the property on the base object to the result k (and notify)
            SetProperty(keyValuePropertyInfo, keyValue);
        }

        /// <summary>
        /// Sets a property who's value is defined through another object relationship, and
        /// stores that reference.
        /// </summary>
        /// <typeparam name="P"></typeparam>
        /// <param name="propertyInfo"></param>
        /// <param name="field"></param>
        /// <param name="newValue"></param>
        /// <param name="keyValue"></param>
        protected void SetDependencyProperty<P, K>(DependencyPropertyInfo<P, K> propertyInfo, ref P field, P newValue, out K keyValue)
            where P : WORMapperBusinessBase<P>
        {
            // set the property on the base object (and notify) ...
            SetProperty<P>(propertyInfo, ref field, newValue);

            DependencyPropertyData<P, K> data = (DependencyPropertyData<P, K>)FieldManager.GetFieldData(propertyInfo);

            // store key part...
            if (newValue == null)
            {
                keyValue = default(K);
            }
            else
            {
                keyValue = (K)newValue.GetPrimaryKeyValue();
            }

            data.KeyValue = keyValue;
        }

        #endregion

        #region Special C.R.U.D. methods

        /// <summary>
        /// Returns any value from any mapped type using just a single field value.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="keyValue"></param>
        public static V GetField<V>(string fieldName, object keyValue)
        {
            return SQLCommandScalar<T, V>.Execute(fieldName, keyValue);
        }

        /// <summary>
        /// Returns any value from any mapped type using just a single field value.TransactionContext
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="keyValue"></param>
        public static V GetField<V>(TransactionContext trans, string fieldName, object keyValue)
        {
            QueryHelper helper = QueryHelper.CreateForSelect(typeof(T), trans.ObjectSpace, fieldName, new string[] { PrimaryKey }, new object[] { keyValue });

            var result = helper.Select(trans);
            return (V)result;
        }

        /// <summary>
        /// Returns any value from any mapped type using just a single field value.
        /// </summary>
        /// <param name="fieldName">The field to select</param>
        /// <param name="filterField">The field to filter on</param>
        /// <param name="filterValue">The value to use for filtering the result</param>
        public static V GetField<V>(string fieldName, string filterField, object filterValue)
        {
            return SQLCommandScalar<T, V>.Execute(fieldName, filterField, filterValue);
        }

        /// <summary>
        /// Set any value for a given row
        /// </summary>
        public static void SetField(TransactionContext trans, string fieldName, object keyValue, object fieldValue)
        {
            QueryHelper helper = QueryHelper.CreateForUpdate(typeof(T), trans.ObjectSpace, fieldName, new string[] { PrimaryKey }, new object[] { keyValue }, fieldValue);
            helper.Execute(trans);
        }

        public static V GetField<V>(string fieldName, string[] filterFields, object[] filterValues)
        {
            return SQLCommandScalar<T, V>.Execute(fieldName, filterFields, filterValues);
        }

        protected internal static EntityMap EntityMap
        {
            get
            {
                NotAllowedOnClient();
                return DataHelper.Global.GetEntityMap(typeof(T), DefaultObjectSpace);
            }
        }

        public static string PrimaryKey
        {
            get
            {
                // the first primary key, if more than one...
                if (PrimaryKeys != null && PrimaryKeys.Length > 0)
                    return PrimaryKeys[0];

                return null;
            }
        }

        public static string[] PrimaryKeys
        {
            get
            {
                if (_primaryKeys == null)
                {
                    // Primary key names are resolved once per closed type T and cached statically
                    // for the life of the process.
                    _primaryKeys = Command<string[], PrimaryKeyCommand>.Execute();
                }

                return _primaryKeys;
            }
        }

        /// <summary>
        /// Returns the name of the primary key
        /// </summary>
        /// <returns></returns>
        public string GetPrimaryKey()
        {
            return PrimaryKey;
        }

        /// <summary>
        /// Provides a static means of returning the primary key property name, in the case where
        /// it does not match the table column name.
        /// </summary>
        /// <returns></returns>
        public string GetPrimaryKeyProperty()
        {
            return ResolveProperty(PrimaryKey);
        }

        /// <summary>
        /// The business type default object space.
        /// </summary>
        protected internal static ObjectSpace DefaultObjectSpace
        {
            get
            {
                return Cfg.GetObjectSpace(DatabaseKey);
            }
        }


        public static string ResolveProperty(string columnName)
        {
            // retrieve from cache and supply..blank if not valid..?
            return ColumnInfoCollection.ResolveProperty(typeof(T), columnName);
        }
        #endregion
        #region 1320 IsDirty / Field Accessors

        /// <summary>
        /// Two objects are equal if they have the same concrete type (this type only, not a subclass)
        /// and contain the same entity Id and Company/Era Id
        /// </summary>
        public static bool IsEqualOrHasSameKey(T obj1, T obj2)
        {
            // Two null arguments count as equal. Otherwise, different instances are compared by
            // primary key value, and a null key on the first object throws.
            if (obj1 == null && obj2 == null)
                return true;

            // If only one is null, then they can't be equal
            if (obj1 == null || obj2 == null)
                return false;

            // If the references are the same, then they are equal
            if (object.ReferenceEquals(obj1, obj2))
                return true;

            // Equal if they have the same logical id...
            return ((IPrimaryKey)obj1).GetPrimaryKeyValue().Equals(((IPrimaryKey)obj2).GetPrimaryKeyValue());
        }

        /// <summary>
        /// Override of OnPropertyChanging cache section to use the IManagedMember list
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void OnPropertyChanging(string propertyName)
        {
            base.OnPropertyChanging(propertyName);
                
            IPropertyInfo property;

            if (this.ManagedPropertyTable.TryGetValue(propertyName, out property))
            {
                // Old values are cached only for saved objects. New objects have no stored row to
                // check against or reconstruct.
                if (!IsNew)
                {
                    object oldValue = this.ReadProperty(property);
                    CacheValue(propertyName, oldValue);
                }

                _valueHasChanged = true;
            }
        }

        /// <summary>
        /// Override this method if you need to handle property changes from a custom getter/setter that still needs
        /// to cache old and new values
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanging(string propertyName, object oldValue, string memberfieldName)
        {
            // The write check runs with the throw flag set, so an unauthorized write fails before
            // anything is cached.
            CanWriteProperty( propertyName, true );

            if (!string.IsNullOrEmpty(propertyName))
            {
                // Did this object retrieved for update and is now being changed as
                // part of an update (not an insert) ... The control sequence is CAN(method is a write method) 
                // then CAN WRITE PROPERTY, so this happens before property changed and before MarkDirty
                if (!this.IsNew)
                    CacheValue(memberfieldName, oldValue);

                _valueHasChanged = true;
            }
        }
        #endregion

        /// <summary>
        /// Caches business values to ensure concurrency
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="oldValue"></param>
        protected void CacheValue(string propertyName, object oldValue)
        {
            if (!this.ValueCache.Contains(propertyName))
            {
                // Don't cache type BusinessBase and derived classes.
                if ((oldValue == null) || ((oldValue != null) && (oldValue.GetType().IsValueType || !typeof(BusinessBase).IsAssignableFrom(oldValue.GetType()))))
                {
                    // Only 1 time for each 
                    this.ValueCache.Add(propertyName, oldValue);
                }
            }
        }

        protected void ClearConcurrencyCache()
        {
            // clear the value cache, since the properties are now committed
            if (!object.ReferenceEquals(_valueCache, null))
                _valueCache.Clear();

            // The cache is dropped rather than emptied, so the ValueCache getter rebuilds it
            // lazily. IsDirtyField returns false until the next change.
            _valueCache = null;
            _valueHasChanged = false;
        }

        /// <summary>
        /// Sets up the column value cache context to track changes
        /// </summary>
        protected HybridDictionary ValueCache
        {
            get
            {
                // Set up HybridDictionary
                if (object.ReferenceEquals(_valueCache, null))
                {
                    // Set up a cache HybridDictionary
                    _valueCache = new HybridDictionary();
                }
                // Fill cache with original values
                return _valueCache;
            }
        }


        /// <summary>
        /// Locates and restores the original values to a prototypical instance 
        /// which can be checked for alterations that are out of sync with the database
        /// such as entities that have been updated or deleted in the mean time.
        /// </summary>
        protected T ReconstructOriginal()
        {
            // Note:  the clone method of a data table will not copy a previously detached
            // datarow because it does not understand the major version value.  We need
            // to simulate that behavior _before_ reconstitution of the original values.
            // Note:  Changed to simple clone...
            T original = this.Clone();
            IObjectHelper helper = (IObjectHelper)original;
            // The clone carries the current values, so each cached pre-edit value is written back
            // over it. The result is the row as it was when loaded. Keys starting with an
            // underscore are raw member fields, and all other keys must be mapped members of the
            // entity, so unmapped property names are skipped.
            if (!object.ReferenceEquals(_valueCache, null) && _valueCache.Count > 0)
            {
                string propertyName;
                // There are pending original values to restore...
                foreach (object key in _valueCache.Keys)
                {
                    propertyName = (string)key;
                    if (propertyName[0] == '_' || EntityMap.ContainsMember(propertyName))
                        helper[propertyName] = _valueCache[key];
                }
            }
            // Return prototype.
            return original;
        }

        protected void CopyChangedFields(T target)
        {
            if (!object.ReferenceEquals(_valueCache, null) && _valueCache.Count > 0)
            {
                IObjectHelper to = (IObjectHelper)this;
                IObjectHelper from = (IObjectHelper)target;
                string propertyName;

                // There are pending original values to restore...
                foreach (object key in _valueCache.Keys)
                {
                    propertyName = (string)key;
                    // This copies in the opposite direction to ReconstructOriginal. Only the
                    // members that were actually changed are copied from this object into the
                    // target. Every untouched column of the target keeps its loaded value.
                    if (propertyName[0] == '_' || EntityMap.ContainsMember(propertyName))
                        from[propertyName] = to[propertyName];
                }
            }
        }

        #region Dirty Property Methods

        /// <summary>
        /// Determines if the specified member field has been touched in this
        /// object.
        /// </summary>
        /// <param name="fieldMember">Name of property to check</param>
        /// <returns>True if the property value exists in the value cache.</returns>
        protected bool IsDirtyField(string fieldMember)
        {
            object original;
            return IsDirtyField(fieldMember, out original);
        }

        /// <summary>
        /// Determines if the specified member field has been touched in this
        /// object or returns the original value if so....
        /// </summary>
        /// <param name="fieldMember">Name of property to check</param>
        /// <returns>True if the property value exists in the value cache.</returns>
        protected bool IsDirtyField(string fieldMember, out object original)
        {
            bool bDirty = false;
            original = null;

            // IsDirty is false -- look to see if specified property has a cache entry.
            if (_valueCache != null && _valueCache.Contains(fieldMember))
            {
                object cachedValue = _valueCache[fieldMember];

                // Using a regular ole member field? Have to be touched, because 
                // any assignment is going to add to the value cache and set the 
                // member field, but that is not a sufficient indication
                // in itself -- have to check to see if the cached value matches the
                // affirmative change method call...
                object value;
                // A cached entry alone does not make a member dirty. The member is dirty only when
                // its current value differs from the cached original. For example, if a value is
                // set from 5 to 7 and back to 5, the member reports clean.
                if (fieldMember[0] == '_')
                    value = ((IObjectHelper)this)[fieldMember];
                else
                {
                    IPropertyInfo property;
                    if (this.ManagedPropertyTable.TryGetValue(fieldMember, out property))
                    {
                        // Re-read from CSLA as we may have unserialized....
                        value = ReadProperty(property);
                    }
                    else
                        value = ((IObjectHelper)this)[fieldMember];
                }

                // If there is a difference in values....
                if (!object.Equals(cachedValue, value))
                {
                    original = cachedValue;
                    bDirty = true;
                }
            }
            return bDirty;
        }


        /// <summary>
        /// Allow decendents to also report dirty state, as can be the case for objects
        /// loaded via data table adapters or mixed child objects.
        /// </summary>
        /// <returns>True if dirty</returns>
        public bool IsDirtyProperty(bool bIncludeChildren)
        {
            bool bDirty = _valueHasChanged;
            if (!bDirty && bIncludeChildren)
            {
                if (_activeChildList != null)
                {
                    foreach (ISimpleTransaction i in _activeChildList)
                    {
                        if (i is IDirtyObject && ((IDirtyObject)i).IsDirtyProperty(true))
                        {
                            bDirty = true;
                            break;
                        }
                    }
                }

                // process child fields (object references)
                if (!bDirty && FieldManager.HasFields)
                {
                    List<object> children = this.FieldManager.GetChildren();
                    foreach (object o in children)
                    {
                        if (o is IDirtyObject && ((IDirtyObject)o).IsDirtyProperty(true))
                        {
                            bDirty = true;
                            break;
                        }
                    }
                }
            }

            return bDirty;
        }
        public bool IsDirtyProperty(IPropertyInfo property)
        {
            IFieldData data = FieldManager.GetFieldData(property);
            if (data != null)
                return (data as ITrackStatus).IsDirty;

            return false;
        }

        public bool IsDirtyProperty(string property)
        {
            object original;
            return IsDirtyProperty(property, out original);
        }

        public bool IsDirtyProperty(string property, out object originalValue)
        {
            // use the primary table column info collection to resolve the base class column name for the property (assumes
            // that this field name is unchanged from the base class to the type, which is a decent assumption)
            bool bDirty = false;
            if (_valueCache != null)
            {
                // A property name is first mapped to its column's member field name, because the
                // cache is keyed by member field names in OnPropertyChanging. The name is used as
                // given only when no mapping exists.
                DataColumnInfo column = DatabaseHelper.GetColumnInfoCollection(DatabaseKey, GetType()).FindMappedProperty(property);
                if (column != null && !string.IsNullOrEmpty(column.MappedFieldName))
                    bDirty = IsDirtyField(column.MappedFieldName, out originalValue);
                else
                    bDirty = IsDirtyField(property, out originalValue);
            }
            else
                originalValue = null;

            return bDirty;
        }

        #endregion

        /// <summary>
        /// Copies all mapped, public fields from the source to the target object.
        /// Useful for transient objects with identity columns which are swapped out
        /// during updates to reflect the master properties persisted in the datastore.
        /// </summary>
        /// <param name="target">Object to copy to</param>
        protected void CopyFields(T target)
        {
            // CAPSMED-4427 : CopyFields breaks for old objects by copying read only type[0] to null mapped property
            // ...the code below is handler in the other assembly where it is changed to mapped field name => copy direct
            // CAPSMED-5365 : since these type cast to IObjectHelper, the target must be mapped field name, no?
            CopyFields(target, DatabaseHelper.GetMappedFieldList(typeof(T)));
        }

        /// <summary>
        /// Copies the specified fields to the target object.
        /// </summary>
        /// <remarks>
        /// The source cannot be readonly, since the source is a readonly type (it is copied
        /// by reference)!!!
        /// </remarks>
        /// <param name="target"></param>
        /// <param name="fieldList">A list of fields to copy.</param>
        protected void CopyFields(T target, IEnumerable<string> fieldList)
        {
            // Copies the mapped field, since that is how the helper returns
            // the data, we support only fields that are not readonly and are mapped types
            IObjectHelper from = (IObjectHelper)this;
            IObjectHelper to = (IObjectHelper)target;

            foreach (string fieldName in fieldList)
            {
                // This is a bit of a hack and bypasses confirmation.  Use with caution!!!
                to[fieldName] = from[fieldName];
            }
        }

        protected static void CopyKeyFields(Object key, IObjectHelper to)
        {
            // A scalar key fills the first key field. An array key fills the key fields in order,
            // so its length must match the number of key fields in the map.
            if (!key.GetType().IsArray)
                to[EntityMap.KeyFields[0].Member] = key;
            else
            {
                for (int i = 0; i < EntityMap.KeyFields.Length; i++)
                {
                    to[EntityMap.KeyFields[i].Member] = ((object[])key)[i];
                }
            }
        }

        #region 1.4.0 Methods: IMergable

        #region 1.4.1 General Methods

        /// <summary>
        /// Merges the server side referential integrity and all references into this object.
        /// </summary>
        /// <param name="source">The object to merge (same type as <c>destination</c>)</param>
        /// <returns>The concrete type, same as <c>destination</c> type</returns>
        /// <remarks>
        /// <para>
        /// Updates everything in the system to refer to the new values from the source. 
        /// </para>
        /// <para>
        /// Delete the source after completion. Typically used when the source and destination
        /// are two distinct black-box instances of the same identical work variant and company/era.
        /// </para>
        /// </remarks>
        public T Merge(T source)
        {
            return MergeCommand.Execute(source, (T)this);
        }

        #endregion

        #region 1.4.2 Supporting Methods

        protected virtual void MergeReferences(T source)
        {
            // NOTE:  Don't include merge in any outer transaction -- it uses the outermost transaction available
            // to determine if the command should fail/succeed.  Always commit the transaction so any other changes can 
            // be made safely..
            using (new AutoLocalContext<bool>(true, "MERGETRANSACTION"))
            {
                TransactionContext.ExecuteInTransaction(DatabaseKey, transaction =>
                {
                    MergeRuleReferences(transaction, source);
                }
                );
            }

        }

        /// <summary>
        /// Merges the rules
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="source"></param>
        protected virtual void MergeRuleReferences(TransactionContext trans, T source)
        {
            // Get the keys ...
            EntityKey destination = new EntityKey(trans.ObjectSpace.Context, this, true);
            EntityKey src = new EntityKey(trans.ObjectSpace.Context, source, true);

            foreach (ReferentialIntegrityRule rule in this.ReferentialIntegrityRules)
            {
                // execute the merge...
                rule.MergeReferences(src.Value, destination.Value, trans);
            }
        }

        protected virtual void OnMergeReferences(TransactionContext trans, T source)
        {
        }

        /// <summary>
        /// Attempts to perform a merge operation
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public object TryMerge(object source)
        {
            T s = source as T;
            if (s == null)
            {
                throw new Exception("Source and destination objects are different types");
            }

            // Merging a record into itself is refused, because equality is by identity value.
            if (this.Equals(s))
                throw new Exception("Source and destination are equal.  Please select a different object");

            T result = default(T);

            // try the merge (let the caller know if an error occured)
            try
            {
                result = Merge(s);
            }
            catch (SqlException)
            {
                    throw;
            }

            return result;
        }

        #endregion

        #endregion

        #region 1.5.0 Methods: ITransactionDelete

        #region 1.5.1 General Methods

        public static bool CanDeleteKey(object keyValue)
        {
            return CommandWithArg<bool, CanDeleteCommand, object>.Execute(keyValue);
        }

        /// <summary>
        /// Returns true if this object can be deleted (i.e. has no referential integrity which
        /// must be deleted first)
        /// </summary>
        /// <param name="context">The context storing the key value</param>
        /// <returns>False if references exist</returns>
        public static bool CanDeleteKey(TransactionContext context, object keyValue)
        {
            NotAllowedOnClient();
            bool bResult = true;

            foreach (ReferentialIntegrityRule rule in RefIntRulesManager.RulesList)
            {
                // Only rules flagged as required can block a delete. The first rule that still has
                // references ends the scan.
                if ((rule.Flags & IntegrityRule.DRT_REQUIRED) != 0)
                {
                    if (rule.GetReferenceCount(keyValue, context) > 0)
                    {
                        bResult = false;
                        break;
                    }
                }
            }

            return bResult;
        }

        #region 1.5.2 Supporting Methods

        /// <summary>
        /// Override to change criteria for foreign key list when deleting (omit certain keys, regardless of constraint
        /// setting.
        /// </summary>
        /// <returns></returns>
        public virtual ForeignKeyReferenceList GetReferenceList()
        {
            return DataPortal.Fetch<ForeignKeyReferenceList>(new ForeignKeyReferenceList.Criteria(typeof(T), GetPrimaryKeyValue()));
        }

        protected void Rename(TransactionContext trans, object newKeyValue)
        {
            QueryHelper helper = QueryHelper.CreateForRename(this, trans.ObjectSpace, newKeyValue);

            // After the row key is renamed in the database, the same key is written into this
            // instance, so the two stay in step.
            helper.Execute(trans);

            // maintain the newly named key in this class as well...
            CopyKeyFields(newKeyValue, (IObjectHelper)this);
        }

        #endregion

        #region IChildForeignKey

        /// <summary>
        /// Sets all of the foreign key values to the provided value. This is to ensure
        /// that there is a proper link between parent and child when saved, as these 
        /// values are not bound (and can't be implicitly bound to a parent value since
        /// the parent key values are uknown at creation time)
        /// </summary>
        /// <param name="rules"></param>
        /// <param name="key"></param>
        public void SetForeignKey(List<ReferentialIntegrityRule> rules, object key)
        {
            // Don't spoof foreign keys on objects that are not dirty in any way...
            if (IsDirty)
            {
                foreach (ReferentialIntegrityRule rule in rules)
                {
                    SetForeignKey(rule, key);
                }
            }
        }

        protected virtual void SetForeignKey(ReferentialIntegrityRule rule, object key)
        {
            // CAPSMED-4297 : Automatically update / populate the primary key on child records if the foreign key is unloaded
            // CAPSMED-4341 : Excellence - move 90 % of the fixes in a project back to the csla-wor-mapper
            // -> Use businessObject level attribute in both update/insert
            if ((rule.Flags & IntegrityRule.DRT_NOINITFOREIGNKEY) == 0)
            {
                // Use convention ("CodeProperty[ If Global then "" else WorkOrderNumber]")
                PropertyInfo foreignKey = rule.ForeignType.GetProperty(rule.ForeignColumnName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);

                if (key != null && (rule.Flags & IntegrityRule.DRT_REFISCHAR) != 0)
                    foreignKey.SetValue(this, key.ToString(), null);
                else
                    foreignKey.SetValue(this, key, null);
            }
        }

        #endregion

        /// <summary>
        /// Renames the primary key of all referencess to this type after 
        /// an <b>unexpected</b> change in the primary key.
        /// </summary>
        /// <param name="transaction">The transaction context</param>
        /// <param name="previousKeyValue">Previous Primary Key Value</param>
        public virtual void RenameReferences(TransactionContext transaction, object previousKeyValue)
        {
            // Get the keys ...
            EntityKey newKey = new EntityKey(transaction.ObjectSpace.Context, this, true);

            foreach (ReferentialIntegrityRule rule in this.ReferentialIntegrityRules)
            {
                TransactionContext foreignContext = transaction;
                // Only rules in the same schema are renamed. Rules for another schema are skipped
                // entirely, not enlisted.
                if (rule.InSameSchema)
                {
                    // NOTE:  If this rule is not in the same schema, then we need to obtain a new context, since the underlying
                    // table pertains to a different mapped object.
                    // Cross-schema references may be to multiple databases...
                    // Moved Cross-schema determination to the ReferentialIntegrityRule (IsLocalSchema flag) -- don't update these, since
                    // there is no local ORM mechanism to affect that, and WOR should be 1-1
                    string foreignDBKey = Cfg.GetDatabaseKey(rule.ForeignType);
                    if (!string.Equals(foreignDBKey, transaction.DatabaseKey))
                        foreignContext = TransactionContext.Enlist(foreignDBKey, transaction);

                    rule.RenameReferences(previousKeyValue, newKey.Value, foreignContext);
                }
            }
        }

        /// <summary>
        /// Returns a list of referential integrity rules that will convey key changes
        /// to the proper child.  Note that this method skips "in transaction" or cascading
        /// rule sets, as those are generally assumed to convey differently (i.e. use a different
        /// order or referential integrity which requires the object to be saved in between)
        /// </summary>
        /// <returns>The list of child keys to pass</returns>
        public List<ReferentialIntegrityRule> GetRulesForChildType(Type childType)
        {
            List<ReferentialIntegrityRule> rules = new List<ReferentialIntegrityRule>();

            foreach (ReferentialIntegrityRule rule in this.ReferentialIntegrityRules)
            {
                if (rule.ForeignType == childType)
                {
                    rules.Add(rule);
                }
            }
            return rules;
        }

        #endregion

        #endregion

        #region 1.6.0 Methods: Referential Integrity

        /// <summary>
        /// Returns an array of all referential integrity rules in this object
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        [System.Web.Script.Serialization.ScriptIgnore]
        public List<ReferentialIntegrityRule> ReferentialIntegrityRules
        {
            get
            {
                // Lazy:  Are we missing rules for this instance, because it hasnt set them up yet?  Add them...
                if (!Csla.WORMapper.Util.ReferentialIntegrityRules.RulesExistFor(this.GetType()))
                {
                    AddReferentialIntegrityRules();
                }

                // Return the shared rules collection...
                return RefIntRulesManager.RulesList;
            }
        }

        /// <summary>
        /// The referential integrity rules manager for this type
        /// </summary>
        [Browsable(false)]
        protected static ReferentialIntegrityRulesManager RefIntRulesManager
        {
            get
            {
                // Lazy setup...
                if (_referentialIntegrityRulesManager == null)
                {

                    // Don't care if rules for this instance are stored, the referential integrity rules can only see 
                    // reliably in the transient schema all objects that share the same model context (i.e. the same [mapping file] or containing
                    // dll -- any configured options etc should always be the same for a model context).  An exception is multiple company/era
                    // mapped types, but that will be handled outside the base object model mechanism (special sessions, context filtering, etc.)
                    _referentialIntegrityRulesManager = Csla.WORMapper.Util.ReferentialIntegrityRules.GetManager(typeof(T), true);
                }
                return _referentialIntegrityRulesManager;
            }

            set { _referentialIntegrityRulesManager = value; }
        }

        protected static ReferentialIntegrityRule AddRefIntRule(Type ForeignTable, string PropertyName, IntegrityRule Flags)
        {
            return RefIntRulesManager.AddRule(typeof(T), ForeignTable, PropertyName, Flags);
        }

        protected static ReferentialIntegrityRule IMPLEMENT_RELATEDTABLEEX(string ForeignTable, string PropertyName, IntegrityRule Flags)
        {
            // if the foreign table requires it (i.e. OID tables) then
            // add the "derived" part of this class (i.e. "C") to the related table so
            // that it correctly locates the data table (i.e. WorkOrderOID <---------> WorkOrderOIDC)
            if ((Flags & IntegrityRule.DRT_OFFSETTABLE) != 0)
            {
                // Types flagged DRT_OFFSETTABLE append the last character of this type's name to
                // the foreign table name. For example, type name "XC" with table "W" gives "WC".
                ForeignTable += ((typeof(T).Name).Substring((typeof(T).Name).Length - 1));
            }

            // try to lookup the type (note - only works for public types with unique names in the
            // base assembly for now)
            Type tableType = DataHelper.Global.GetEntityType(ForeignTable);

            if (tableType == null)
                throw new ArgumentException(string.Format("Invalid table '{0}' specified in referential integrity rule", ForeignTable));

            // add the rule to the shared rules collection...
            return AddRefIntRule(tableType, PropertyName, Flags);
        }

        protected virtual void AddReferentialIntegrityRules()
        {

        }
        #endregion

        #region Custom Retrieve Helpers

        #region custom retrieve helpers 1400
        /// <summary>
        /// This method returns the count of all records that match the where clause
        /// </summary>
        /// <param name="whereClause">The where clause to filter the results (excluding the WHERE keyword)</param>
        /// <example>WorkOrder.Count( "CustomerIndex={0} AND StatusType={1} AND Closed={2} ", 4, 1, 0 );</example>
        /// <returns>The number of records matching the where clause</returns>

        public static int Count(string whereClause, params object[] parameters)
        {
            // Create a QueryHelper and pass it to the count command
            return CommandWithArg<int, CountCommand, ObjectQueryCriteria>.Execute(new WORMapperBusinessListBase<T>.Criteria(whereClause, string.Empty) { Parameters = parameters });
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static int Count(ObjectQueryCriteria criteria)
        {
            // Create a QueryHelper and pass it to the count command
            return CommandWithArg<int, CountCommand, ObjectQueryCriteria>.Execute(criteria);
        }

        /// <summary>
        /// Returns a flag indicating whether or not the specified primary key value exists in the 
        /// target object type.
        /// </summary>
        /// <param name="objectKey">The primary key value</param>
        /// <returns></returns>
        public static bool Exists(object objectKey)
        {
            // Create a QueryHelper and pass it to the count command
            return CommandWithArg<bool, ExistsCommand, object>.Execute(DefaultDatabaseKey, objectKey);
        }


        /// <summary>
        /// Retrieves the sum of the assigned column value for the specified where clause.
        /// </summary>
        /// <param name="fieldName">The Sum field name (ex. InvoiceTotal)</param>
        /// <param name="whereClause">The where clause</param>
        public static V Sum<V>(string fieldName, string whereClause, params object[] parameters) where V : struct
        {
            // SUM over no rows gives null, which becomes zero of type V. Min and Max return null
            // instead.
            return (V)(Aggregate<V>("SUM", fieldName, whereClause, parameters) ?? (V)Convert.ChangeType(0, typeof(V)));
        }

        /// <summary>
        /// Retrieves the minimum value of the assigned column value for the specified where clause.
        /// </summary>
        /// <param name="fieldName">The minimum field name (ex. InvoiceTotal)</param>
        /// <param name="whereClause">The where clause</param>
        public static V? Min<V>(string fieldName, string whereClause, params object[] parameters) where V : struct
        {
            return Aggregate<V>("MIN", fieldName, whereClause, parameters);
        }


        /// <summary>
        /// Retrieves the maximum value of the assigned column value for the specified where clause.
        /// </summary>
        /// <param name="fieldName">The maximum field name</param>
        /// <param name="whereClause">The where clause</param>
        public static V? Max<V>(string fieldName, string whereClause, params object[] parameters) where V : struct
        {
            return Aggregate<V>("MAX", fieldName, whereClause, parameters);
        }

        /// <summary>
        /// Executes an aggregate retrieval against the underlying target table
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <param name="aggregate"></param>
        /// <param name="fieldName"></param>
        /// <param name="whereClause"></param>
        /// <returns></returns>
        public static V? Aggregate<V>(string aggregate, string fieldName, string whereClause, params object[] parameters) where V : struct
        {
            string selectClause = string.Format("{0}({1})", aggregate, fieldName);
            return GetScalar<V>(selectClause, whereClause, parameters);
        }

        public static V? GetScalar<V>(string selectClause, string whereClause, params object[] parameters) where V : struct
        {
            // The table name is taken from the type name, and the select and where text is
            // inserted as given. Callers must pass trusted column expressions and use placeholders
            // for values.
            string sql = string.Format("SELECT {0} FROM {1}", selectClause, typeof(T).Name);

            if (!string.IsNullOrEmpty(whereClause))
                sql += " WHERE " + whereClause;

            V? retVal = null;

            object result = SQLCommandScalarParams<T>.Execute(sql, DatabaseKey, parameters);

            // A database NULL and a missing result both give null. Other values are converted to
            // V.
            if (result != null && result != DBNull.Value)
            {
                retVal = (V)Convert.ChangeType(result, typeof(V));
            }

            return retVal;
        }

        #endregion custom retrieve helpers

        #endregion

        #region 1.4.0 Business Rule Creation

        /// <summary>
        /// Overridden to add the business rule methods
        /// </summary>
        protected override void AddBusinessRules()
        {
            Cfg.Logger.DebugFormat("ENTER - {0}.AddBusinessRules()", typeof(T).Name);

            // NOTE:  We need to remove the reference rule set to prevent wasted memory from excess data
            _referentialIntegrityRulesManager = null;

            base.AddBusinessRules();

            // As a convenience, the base business class will also allow you to configure your business object and
            // not install the validation of fields, key relationships or other core behaviors by using this class-level attribute.  If the
            // business class wants to use the validation features in the base class but does not want a feature shared
            // at the base class level (i.e. field length validation for a business class that will be included in the system
            // as a satellite object), it can supress that setting overidding this method.
            if (Attribute.IsDefined(typeof(T), typeof(ForceLocalAttribute)))
                return;

            WORMapperBusinessBase<T>.ColumnInfoCollection.AddFieldLengthValidationRules(ValidationRules, GetType());

            // Add generic validation rules (primary key validation, etc) all objects should have these
            AddKeyValidationRules();

            // referential integrity validation relationships from the base business rule/referential integrity
            // modification engine.  This information is pulled at runtime from the business class.
            List<ReferentialIntegrityRule> childRules = Csla.WORMapper.Util.ReferentialIntegrityRules.GetForeignKeyRules(GetType());
            // Foreign key rules are kept for CheckForeignKeyCase, including rules skipped below.
            _childRules = childRules;

            foreach (ReferentialIntegrityRule rule in childRules)
            {
                // CAPSMED-5134 : Allow individual key columns to be suspended from referential integrity (i.e. local tool...)
                // This is like the CSLA.NET ignore flags, but will be used at a deeper level to ensure that skip warning does
                // not get inadvertently set due to mixup with CSLA.NET (i.e. CSLA.NET is a generic reusable library)
                if ((rule.Flags & IntegrityRule.DRT_NORULE) == IntegrityRule.DRT_NORULE)
                    continue;

                // NOTE:  Moved removal of temporary objects to the webservice or client, since business class
                // should not be bound by CASE t1 WHEN/CASE t2 WHEN, since these should be treated as different keys.  Simply unloading the
                // object using the comparer at the UI level on save to avoid issues...

                // RESOLVE Foreign Key to the right property at runtime using convention for now...
                // This is the column/property that the indicated key is stored in.
                string foreignCol = ResolveProperty(rule.FirstForeignColumnName);

                // Now apply the rule of interest
                // Right here we hit a configuration item that is a stop gap akin to discontinue setup and is used when reusing objects (i.e. class
                // exists but particular column does not hit business rule validation)
                if (string.IsNullOrEmpty(rule.Condition))
                {
                    if (!string.IsNullOrEmpty(foreignCol))
                        ValidationRules.AddRule<T, ForeignKeyRuleArgs>(ForeignKeyExists, new ForeignKeyRuleArgs(foreignCol, rule));
                    else
                        throw new InvalidOperationException("Cannot resolve property for foreign key value " + rule.FirstForeignColumnName);
                }
            }
            Cfg.Logger.DebugFormat("EXIT - {0}.AddBusinessRules()", typeof(T).Name);
        }

        /// <summary>
        /// Causes foreign key case issues to be checked at runtime...
        /// </summary>
        protected void CheckForeignKeyCase()
        {
            // resolve the foreign field - assume the issue occurs on server side
            if (_childRules != null)
            {
                foreach (var rule in _childRules)
                {
                    string foreignField = ResolveProperty(rule.FirstForeignColumnName);

                    var foreignValue = GetPropertyValue(foreignField);
                    // Case is checked only for a foreign key value that was changed, or for a
                    // non-empty string on a new object.
                    if (IsDirtyProperty(foreignField) || (IsNew && foreignValue is string && !string.IsNullOrEmpty((string)foreignValue)))
                        rule.CheckForeignKeyCase(this, foreignField);
                }
            }

        }

        protected virtual void AddKeyValidationRules()
        {
            // Set up the primary key and check to see if the object is already present in the database (if so,
            // then fail the save on the key validation - similar to requiring and automatically checking the Id
            // value)
            if (!string.IsNullOrEmpty(PrimaryKey))
            {
                string primaryKey = ResolveProperty(PrimaryKey);

                if (!string.IsNullOrEmpty(primaryKey))
                    ValidationRules.AddRule<T>(UniqueName, primaryKey);
                else
                    throw new InvalidOperationException("Cannot resolve property for primary key value " + PrimaryKey);

                // Check character set for an illegal character 
                DataColumnInfo info = ColumnInfoCollection[PrimaryKey];
                // The character set and key change rules apply only to string keys. The character
                // set rule is a warning, so it does not make the object invalid.
                if (info != null && info.IsString)
                {
                    ValidationRules.AddRule<T, RuleArgs>(MatchesKeyCharacterSet, new RuleArgs(primaryKey, RuleSeverity.Warning));

                    // Add a rule for key changes!
                    ValidationRules.AddRule<T>(KeyChangeNotification, primaryKey);
                }
            }
        }

        /// <summary>
        /// Override this method in derived types as necessary, to set rule directives (should contain setting the scope name).
        /// </summary>
        protected virtual bool UniqueNameExists(ExistsCommand command, object propertyValue)
        {
            return command.ExecuteForType(typeof(T), propertyValue);
        }

        #region Validation Rules

        protected static bool MatchesKeyCharacterSet(T target, RuleArgs e)
        {
            string value = (string)target.GetPropertyValue(e.PropertyName);
            if (!string.IsNullOrEmpty(value) && !Utility.MatchesKeyCharacterSet(value))
            {
                e.Description = string.Format("Key/value '{0}' contains characters that may not be compatible with bar coding (upper case A-Z, 0-9, and special characters / . - + $ %).", value);
                return false;
            }

            return true;
        }

        public static bool KeyValueExists(object target, RuleArgs e)
        {
            // Target is the object which is pending save
            // pull the old value from the data store in read-only form
            object isPresent = ReflectHelper.GetPropertyValue(target, e.PropertyName);

            // A null or empty key passes. When the lookup matches a stored key that differs, for
            // example by trailing spaces, the property is replaced with the stored form.
            if (!EntityKey.IsNull(isPresent, false))
            {
                bool isRegistered = false;

                object replacementKeyValue;
                isRegistered = ReferentialIntegrityRule.PrimaryKeyExists(typeof(T), PrimaryKey, isPresent, out replacementKeyValue);

                // NOTE:  We need to modify the key in this case, since the record is checked by its first 'x' characters and
                // assigned a maximal length.  In this event, we may have a trailing space from the check, so we need to update
                // the rule to reflect the correct replacement key value.
                if (isRegistered && isPresent is string)
                {
                    // CAPSMED-5341 - don't set the key if it looks exactly the same (trailing spaces and all)
                    if (!replacementKeyValue.Equals(isPresent))
                    {
                        ReflectHelper.SetPropertyValue(target, e.PropertyName, replacementKeyValue);
                    }
                }

                if (!isRegistered)
                {
                    // CAPSMED-3552 exception converted to validation message...message helper?
                    e.Description = string.Format(Csla.WORMapper.Properties.Resources.IDS_MSG_RECORDNOTFOUND, typeof(T).Name, RuleArgs.GetPropertyName(target, e), isPresent);
                    return false;
                }
            }

            return true;
        }

        private static bool ForeignKeyExists(T target, ForeignKeyRuleArgs e)
        {
            // Target is the object which is pending save
            // pull the old value from the data store in read-only form
            object keyValue = e.ReferentialIntegityRule.GetPropertyValue(target, e.PropertyName);

            // CAPSMED-4280: Don't check the value if it is 0
            if (!EntityKey.IsNull(keyValue, false))
            {
                // Call the observer method (virtual in this class) to see if we can overlook this issue, which
                // could arise when the keys are uncommitted, as can be the case for an aggregation model, or a parent/child relationship.
                // CAPSMED-662 : This should not be true for MERGE operation
                if (!target.OnCheckForeignKey(e.ReferentialIntegityRule, keyValue))
                {
                    //there are times when we want an equivalence of the bo to exist, but not the primary row in the db

                    object replacementKeyValue;
                    bool isRegistered = e.ReferentialIntegityRule.PrimaryKeyExists(target, keyValue, out replacementKeyValue);
                    if (!isRegistered)
                    {
                        isRegistered = target.OnMissingForeignKey(e.ReferentialIntegityRule, keyValue);
                        if (!isRegistered)
                        {
                            e.Description = "Record of type " + e.ReferentialIntegityRule.PrimaryKeyTable + " does not exist for " + RuleArgs.GetPropertyName(target, e) + " value '" + keyValue + "'. Select an existing value.";
                            return false;
                        }
                    }
                    else
                    {
                        // A match whose stored form differs from the value entered is copied back,
                        // so the saved value matches the parent row exactly.
                        if (!replacementKeyValue.Equals(keyValue))
                        {
                            ReflectHelper.SetPropertyValue(target, e.PropertyName, replacementKeyValue);
                        }
                    }
                }
            }

            return true;
        }
        #endregion

        #endregion    // business rule creation

        #region IDXDataErrorInfo Members

        public void GetPropertyError(string propertyName, ErrorInfo info)
        {
            DXDataErrorInfo.GetPropertyError(this.BrokenRulesCollection, propertyName, info);
        }

        public void GetError(ErrorInfo info)
        {
            DXDataErrorInfo.GetError(this.BrokenRulesCollection, info);
        }

        #endregion

        /// <summary>
        /// Trims a field to fit into the specified database table.
        /// </summary>
        /// <param name="value">The value to be checked and trimmed.</param>
        /// <param name="fieldname">The name of the database field (mapped)</param>
        /// <returns></returns>
        public static string TrimToFitDatabaseField(string value, string fieldname)
        {
            return Utility.TrimToFitDatabaseField(typeof(T), value, fieldname);
        }

        /// <summary>
        /// Overridden to implement Core C.R.U.D. naming pattern
        /// </summary>
        /// <returns>A new, unchanged instance of the object</returns>
        public override T Save()
        {
            T result;

            if (IsChild || EditLevel > 0)
            {
                // Let the base handle child objects and objects that are still being edited
                result = base.Save();
            }

            if (!IsValid && !IsDeleted)
            {
                // prevent save of invalid data when disconnected, throw error about invalid data
                if (ValidationExceptionEx.UseValidateExceptionEx)
                {
                    throw new ValidationExceptionEx(this);
                }
                else
                {
                    // Call the base to allow the underlying base (in case of a malfunctioning IsValid handler)
                    // to handle...
                    result = base.Save();
                }
            }

            // The portal round trip runs only when this object or an active child list is dirty. A
            // clean object returns itself unchanged, and OnSaved is still raised for it below.
            if (IsDirty)
                result = (T)DataPortal.Update<WORMapperBusinessBase<T>>(this);
            else
                result = (T)this;

            // Call base method to run OnSaved etc for all child objects also
            base.OnSaved(result);

            // A different instance means the data portal returned a copy. The negated generation
            // of that copy is stored here, so a nonzero value marks this instance as superseded. A
            // zero value means the object is current or has never been flagged.
            if (!object.ReferenceEquals(result, this))
                _stale = -((WORMapperBusinessBase<T>)result)._generation;

            return result;
        }

        protected override void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e)
        {
            base.DataPortal_OnDataPortalInvokeComplete(e);

            // Only creates advance the generation. A successful update clears the change flag, so
            // IsDirtyProperty(false) reports clean until the next assignment.
            if (e.Operation == DataPortalOperations.Create)
                _generation++;
            else if (e.Operation == DataPortalOperations.Update)
                _valueHasChanged = false;
        }

        #region Debugging support

        #region IDebuggable region
        public void DebugOutputEditLevel()
        {
            System.Diagnostics.Debug.WriteLine(string.Format("{0}{1} edit level is: {2}", Csla.WORMapper.Util.Debug.ToString(this), IsDirty ? " (dirty) " : "", EditLevel));
            foreach (IDebuggable child in this.ActiveChildList)
            {
                child.DebugOutputEditLevel();
            }
        }

        public bool DebugParentEditLevelMatchesChildren()
        {
            bool isMatching = true;
            if (Parent != null)
            {
                if (!(Parent is IDebuggable))
                    return true;

                if (EditLevel != ((IDebuggable)Parent).DebugGetEditLevel)
                {
                    // Most likely, this was due to not adding the current item to the collection before 
                    // cancelling the edit (i.e. active child/ foreach/ add, but not BeginEdit yet...always
                    // use BeginEdit before adding anything...)
                    System.Diagnostics.Debug.WriteLine(string.Format(
                                        "Edit Level mismatch between {0}{1} (level {2}) and child {3} (level {4} ",
                                        Csla.WORMapper.Util.Debug.ToString(this), IsDirty ? " (dirty) " : "", EditLevel, Csla.WORMapper.Util.Debug.ToString(Parent),
                                        ((IDebuggable)Parent).DebugGetEditLevel));
                    isMatching = false;
                }
            }

            if (isMatching)
            {
                foreach (IDebuggable child in this.ActiveChildList)
                {
                    if (EditLevel != child.DebugGetEditLevel)
                    {
                        // Most likely, this was due to not adding the current item to the collection before 
                        // cancelling the edit (i.e. active child/ foreach/ add, but not BeginEdit yet...always
                        // use BeginEdit before adding anything...)
                        System.Diagnostics.Debug.WriteLine(string.Format(
                                            "Edit Level mismatch between {0} (level {1}) and child {2} (level {3} ",
                                            Csla.WORMapper.Util.Debug.ToString(this), EditLevel,
                                            Csla.WORMapper.Util.Debug.ToString(child), child.DebugGetEditLevel));
                        isMatching = false;
                        break;
                    }

                    if (!child.DebugParentEditLevelMatchesChildren())
                    {
                        isMatching = false;
                        break;
                    }
                }
            }

            return isMatching;
        }

        #endregion

        #region TS_DEBUG

        protected override void AcceptChangesComplete()
        {
            base.AcceptChangesComplete();
        }

        protected override void CopyingState()
        {
            base.CopyingState();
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

        [Browsable(false)]
        public int DebugGetEditLevel { get { return EditLevel; } }

        public object GetParent()
        {
            return Parent;
        }

        bool IChild.IsChild
        {
            get { return IsChild; }
        }

        public bool IsRoot { get { return object.ReferenceEquals(GetRootObject(), this); } }

        public object GetRootObject()
        {
            object root = this;
            // Parents are followed through IChild links until one has no parent. A parent that is
            // not IChild ends the walk.
            while (root is IChild && ((IChild)root).GetParent() != null)
                root = ((IChild)root).GetParent();

            return root;
        }

        /// <summary>
        /// Returns the first ancestor of the declared base type of the WOR mapper (a non-WOR mapper base class)
        /// </summary>
        /// <returns></returns>
        public BusinessBase GetBaseObject()
        {
            return GetAncestor(typeof(BusinessBase)) as BusinessBase;
        }

        /// <summary>
        /// Obtains the first ancestor (recursive; the parent then the parent of the parent...) from this object 
        /// IChild instance.
        /// </summary>
        /// <param name="findType">The type of object to be returned.</param>
        /// <returns>When no parent matching the criteria is found, null is returned.</returns>
        public object GetAncestor(Type findType)
        {
            // Forward the request to the Cslahelper class
            return CslaHelper.GetAncestor(this, findType);
        }

        #endregion

        public virtual void RecheckRules()
        {
            BrokenRulesAnalyzer.RecheckRules(this.ValidationRules, this.BrokenRulesCollection);
        }

        #region 1500 Inner Classes

        #region Internal Commands

        [Serializable]
        private class DeleteCommand : CommandWithArg<int, DeleteCommand, string>
        {
            private object[] _parameters;

            protected override void DataPortal_Execute()
            {
                TransactionContext trans = TransactionContext.GetTransactionContext(WORMapperBusinessBase<T>.DatabaseKey);
                _result = WORMapperBusinessBase<T>.Delete(trans, _arg, _parameters);
            }

            public static int Execute(string filter, params object[] parameters)
            {
                var command = new DeleteCommand()
                {
                    _databaseKey = WORMapperBusinessBase<T>.DatabaseKey,
                    _arg = filter,
                    _parameters = parameters
                };

                command = DataPortal.Execute<DeleteCommand>(command);
                return command._result;
            }
        }

        [Serializable]
        protected class RetrieveFirstCommand : CommandWithArg<T, RetrieveFirstCommand, ObjectQueryCriteria>
        {
            protected override void DataPortal_Execute()
            {
                Parameter[] parameters = null;
                ObjectQuery query = _arg.GetParameterizedObjectQuery(out parameters);

                using (ObjectReader reader = TransactionContext.GetTransactionContext(WORMapperBusinessBase<T>.DatabaseKey).GetObjectReader(query, parameters))
                {
                    // An empty result gives null. A found row is marked old through Init, so it
                    // saves as an update.
                    if (reader.HasObjects && reader.Read())
                    {
                        _result = (T)reader.Current();
                        _result.Init();
                    }
                    else
                        _result = null;
                }
            }

            public override string ToString()
            {
                return _arg.ToString();
            }
        }

        [Serializable]
        private class PrimaryKeyCommand : Command<string[], PrimaryKeyCommand>
        {
            public PrimaryKeyCommand()
                : base(WORMapperBusinessBase<T>.DatabaseKey)
            {
            }

            protected override void DataPortal_Execute()
            {
                ObjectSpace objectSpace = WORMapperBusinessBase<T>.DefaultObjectSpace;
                EntityMap map = DataHelper.Global.GetEntityMap(typeof(T), objectSpace);
                _result = DataHelper.Global.GetPrimaryKey(map);
            }

            public override string ToString() // help debugger CAPSMED-4187
            {
                return typeof(T).Name;
            }
        }

        [Serializable]
        public sealed class CreateCriteria
        {
            public object KeyValue { get; internal set; }
            public KeyGenerateType GenerateType { get; internal set; }

            public CreateCriteria(KeyGenerateType type)
            {
                GenerateType = type;
            }

            public CreateCriteria(object keyValue)
            {
                GenerateType = KeyGenerateType.provided;
                KeyValue = keyValue;
            }
        }

        /// <summary>
        /// The criteria for object retrieval.
        /// </summary>
        [Serializable]
        public class Criteria
        {
            private string _property = null;
            private object _value = null;

            public Criteria(string prop, object val)
            {
                _property = prop;
                _value = val;
            }

            public override string ToString()
            {
                return _value == null ? "(empty)" : _value.ToString();
            }

            public string Property
            {
                get { return _property; }
                set { _property = value; }
            }

            public object Value
            {
                get { return _value; }
                set { _value = value; }
            }
        }

        [Serializable]
        protected class MergeCommand : CommandBase
        {
            protected T _source;
            protected T _destination;          // aka the server-side reference

            public MergeCommand(T source, T destination)
            {
                // Objects with the same identity value cannot be merged, so the command fails at
                // construction, before anything reaches the data portal.
                bool bEquals = source.Equals(destination);
                if (bEquals)
                {
                    throw new Exception("Unable to merge: source and destination objects cannot be equal");
                }

                _source = source;
                _destination = destination;
            }

            public static T Execute(T source, T destination)
            {
                MergeCommand command = new MergeCommand(source, destination);

                command = DataPortal.Execute(command);

                // The destination returned is the instance that came back from the portal.
                return command._destination;
            }

            protected override void DataPortal_Execute()
            {
                _destination.MergeReferences(_source);
            }
        }

        [Serializable]
        private class CanDeleteCommand : CommandWithArg<bool, CanDeleteCommand, object>
        {
            protected override void DataPortal_Execute()
            {
                TransactionContext trans = TransactionContext.GetTransactionContext(WORMapperBusinessBase<T>.DatabaseKey);
                _result = WORMapperBusinessBase<T>.CanDeleteKey(trans, _arg);
            }
        }

        [Serializable]
        public class ExistsCommand : CommandWithArg<bool, ExistsCommand, object>
        {
            private string _fieldName;
            private Type _entityType = typeof(T);
            public string FieldName
            {
                get { return _fieldName; }
                set { _fieldName = value; }
            }

            public Type EntityType
            {
                get { return _entityType; }
                set { _entityType = value; }
            }

            public string Condition { get; set; }

            public bool ExecuteForType(Type entityType, object entityKey)
            {//Run this command on the server
                return ExecuteForType(entityType, WORMapperBusinessBase<T>.DefaultDatabaseKey, entityKey);
            }

            public bool ExecuteForType(Type entityType, string databaseKey, object entityKey)
            {//Run this command on the server
                _arg = entityKey;                    // previously _entityKey
                _entityType = entityType;            // previously _entityType
                _databaseKey = databaseKey;          
                ExistsCommand command = DataPortal.Execute<ExistsCommand>(this);
                return command._result;
            }

            protected override void DataPortal_Execute()
            {
                ObjectSpace space = Cfg.GetObjectSpace(_databaseKey);
                Commands cmds = space.Context.Mappings.Commands(_entityType);

                string fieldName;
                if(string.IsNullOrEmpty(_fieldName))
                {
                    // With no explicit field, the primary key is used. A key of another type, or a
                    // type with custom lookups, is qualified with its entity name.
                    if(!cmds.HasCustomLookups)
                        fieldName = (_entityType==typeof(T))? WORMapperBusinessBase<T>.PrimaryKey: _entityType.Name + "." + Csla.WORMapper.DataHelper.GetPrimaryKey(_entityType);
                    else
                        fieldName = (_entityType == typeof(T)) ? _entityType.Name + "." + WORMapperBusinessBase<T>.PrimaryKey : _entityType.Name + "." + Csla.WORMapper.DataHelper.GetPrimaryKey(_entityType);
                }
                else
                    fieldName = _fieldName;

                string whereClause = fieldName + " = {0}";

                if (!string.IsNullOrEmpty(Condition))
                    SQLHelper.AppendWhereSQL(ref whereClause, "AND", Condition);

                QueryHelper helper = QueryHelper.CreateForParameterizedSQL(_entityType, space, whereClause, new[] { _arg });
                Parameter[] parms = helper.Parameters;
                int retVal = Convert.ToInt32(TransactionContext.GetTransactionContext(_databaseKey).ExecuteScalar(cmds.RecordCount(helper.WhereClause), parms));

                // Any count above zero means the key exists.
                _result = (retVal > 0);
            }

            public override string ToString()
            {
                return _entityType.Name + ":" + (_arg == null ? "(none)" : _arg.ToString());
            }
        }

        [Serializable]
        private class CountCommand : CommandWithArg<int, CountCommand, ObjectQueryCriteria>
        {
            protected override void DataPortal_Execute()
            {
                QueryHelper helper;
                Parameter[] parameters;
                int retVal;

                Commands cmds = WORMapperBusinessBase<T>.DefaultObjectSpace.Context.Mappings.Commands(typeof(T));
                if (cmds == null)
                {
                    // Counting is refused when the type has no mapped commands.
                    ValviVik.CribMaster.Util.WxException.Throw("COUNT not allowed for unmapped type '{0}'", typeof(T).Name);
                }

                helper = QueryHelper.CreateForParameterizedSQL(typeof(T), WORMapperBusinessBase<T>.DefaultObjectSpace, _arg.WhereClause, _arg.Parameters);
                parameters = helper.Parameters;

                retVal = Convert.ToInt32(TransactionContext.GetTransactionContext(WORMapperBusinessBase<T>.DatabaseKey).ExecuteScalar(cmds.RecordCount(helper.WhereClause), parameters));
                _result = retVal;
            }

            public override string ToString()
            {
                return typeof(T).Name + ":" + SQLFilterBuilder.GetNativeSQLString(_arg.WhereClause, _arg.Parameters);
            }
        }
        #endregion

        #endregion
    }
}
