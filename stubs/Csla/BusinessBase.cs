// Stand-in for CSLA .NET (Csla assembly): editable business objects (Csla.Core.BusinessBase and
// Csla.BusinessBase<T>): state flags, managed properties, undo, rules, authorization hooks and the
// DataPortal_* methods the data portal calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Csla.Core.FieldManager;
using Csla.Server;
using Csla.Validation;

namespace Csla.Core
{
    [Serializable]
    public abstract class BusinessBase : UndoableBase, IEditableBusinessObject, IEditableObject, ICloneable,
        IDataErrorInfo, IParent, IDataPortalTarget, IManageProperties, Csla.Security.IAuthorizeReadWrite
    {
        private bool _isNew = true;
        private bool _isDeleted;
        private bool _isDirty = true;
        [NotUndoable] private bool _isChild;
        [NotUndoable] private int _editLevelAdded;
        [NotUndoable] private bool _disableIEditableObject;
        [NotUndoable] [NonSerialized] private IParent _parent;
        [NotUndoable] [NonSerialized] private ValidationRules _validationRules;
        [NotUndoable] private BrokenRule[] _serializedBrokenRules;
        private FieldDataManager _fieldManager;

        protected BusinessBase()
        {
            InitializeBusinessRules();
        }

        #region State

        [Browsable(false)]
        public bool IsNew { get { return _isNew; } }

        [Browsable(false)]
        public virtual bool IsDeleted { get { return _isDeleted; } }

        [Browsable(false)]
        public virtual bool IsDirty
        {
            get { return IsSelfDirty || (_fieldManager != null && _fieldManager.GetChildren().Exists(c => ((ITrackStatus)c).IsDirty)); }
        }

        [Browsable(false)]
        public virtual bool IsSelfDirty
        {
            get { return _isDirty || (_fieldManager != null && _fieldManager.IsDirty()); }
        }

        [Browsable(false)]
        public virtual bool IsValid
        {
            get { return IsSelfValid && (_fieldManager == null || _fieldManager.IsValid()); }
        }

        [Browsable(false)]
        public virtual bool IsSelfValid { get { return ValidationRules.IsValid; } }

        [Browsable(false)]
        public virtual bool IsSavable { get { return IsDirty && IsValid; } }

        [Browsable(false)]
        public bool IsChild { get { return _isChild; } }

        protected void MarkAsChild() { _isChild = true; }

        protected virtual void MarkNew()
        {
            _isNew = true;
            _isDeleted = false;
            MarkDirty();
        }

        protected virtual void MarkOld()
        {
            _isNew = false;
            MarkClean();
        }

        protected void MarkDeleted()
        {
            _isDeleted = true;
            MarkDirty();
        }

        protected void MarkDirty() { MarkDirty(false); }

        protected void MarkDirty(bool suppressEvent)
        {
            _isDirty = true;
            if (!suppressEvent)
                OnUnknownPropertyChanged();
        }

        protected void MarkClean()
        {
            _isDirty = false;
            if (_fieldManager != null)
                _fieldManager.MarkClean();
            OnUnknownPropertyChanged();
        }

        protected void PropertyHasChanged(string propertyName)
        {
            ValidationRules.CheckRules(propertyName);
            MarkDirty(true);
            OnPropertyChanged(propertyName);
        }

        #endregion

        #region Parent, delete, edit

        [Browsable(false)]
        protected IParent Parent { get { return _parent; } }

        protected virtual void SetParent(IParent parent) { _parent = parent; }

        void IEditableBusinessObject.SetParent(IParent parent) { SetParent(parent); }

        int IEditableBusinessObject.EditLevelAdded
        {
            get { return _editLevelAdded; }
            set { _editLevelAdded = value; }
        }

        public virtual void Delete()
        {
            if (IsChild)
                throw new NotSupportedException("Can not directly mark a child object for deletion - use its parent collection");
            MarkDeleted();
        }

        internal void DeleteChild()
        {
            if (!IsChild)
                throw new NotSupportedException("Invalid for root objects - use Delete instead");
            BindingEdit = false;
            MarkDeleted();
        }

        void IEditableBusinessObject.DeleteChild() { DeleteChild(); }

        protected bool DisableIEditableObject
        {
            get { return _disableIEditableObject; }
            set { _disableIEditableObject = value; }
        }

        public void BeginEdit()
        {
            CopyState(EditLevel + 1);
        }

        public void CancelEdit()
        {
            UndoChanges(EditLevel - 1);
        }

        public void ApplyEdit()
        {
            AcceptChanges(EditLevel - 1);
            BindingEdit = false;
            _parent?.ApplyEditChild(this);
        }

        protected override void UndoChangesComplete()
        {
            BindingEdit = false;
            ValidationRules.CheckRules();
            OnUnknownPropertyChanged();
            base.UndoChangesComplete();
        }

        protected override void AcceptChangesComplete()
        {
            BindingEdit = false;
            base.AcceptChangesComplete();
        }

        void IEditableObject.BeginEdit()
        {
            if (!_disableIEditableObject && !BindingEdit)
            {
                BindingEdit = true;
                BeginEdit();
            }
        }

        void IEditableObject.CancelEdit()
        {
            if (!_disableIEditableObject && BindingEdit)
            {
                CancelEdit();
                if (IsNew && IsChild && EditLevel <= _editLevelAdded)
                    _parent?.RemoveChild(this);
            }
        }

        void IEditableObject.EndEdit()
        {
            if (!_disableIEditableObject && BindingEdit)
                ApplyEdit();
        }

        #endregion

        #region IParent

        void IParent.RemoveChild(IEditableBusinessObject child)
        {
            foreach (IPropertyInfo p in FieldManager.GetRegisteredProperties())
            {
                IFieldData data = FieldManager.GetFieldData(p);
                if (data != null && ReferenceEquals(data.Value, child))
                    FieldManager.RemoveField(p);
            }
        }

        void IParent.ApplyEditChild(IEditableBusinessObject child) { }

        protected virtual void OnChildChanged(object source, PropertyChangedEventArgs propertyArgs, ListChangedEventArgs listArgs)
        {
        }

        private void Child_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnChildChanged(sender, e, null);
        }

        private void Child_ListChanged(object sender, ListChangedEventArgs e)
        {
            OnChildChanged(sender, null, e);
        }

        private void HookChild(object value)
        {
            if (value is IEditableBusinessObject ebo)
            {
                ebo.SetParent(this);
                if (value is INotifyPropertyChanged npc)
                {
                    npc.PropertyChanged -= Child_PropertyChanged;
                    npc.PropertyChanged += Child_PropertyChanged;
                }
            }
            else if (value is IEditableCollection col)
            {
                col.SetParent(this);
                if (value is IBindingList bl)
                {
                    bl.ListChanged -= Child_ListChanged;
                    bl.ListChanged += Child_ListChanged;
                }
            }
            if (value is IUndoableObject undo)
            {
                while (undo.EditLevel < EditLevel)
                    undo.CopyState(undo.EditLevel + 1, false);
            }
        }

        /// <summary>The broken rules travel with the object (a copy keeps its warnings).</summary>
        [OnSerializing]
        private void OnSerializingHandler(StreamingContext context)
        {
            _serializedBrokenRules = _validationRules == null ? null : new List<BrokenRule>(_validationRules.GetBrokenRules()).ToArray();
        }

        [OnDeserialized]
        private void OnDeserializedHandler(StreamingContext context)
        {
            if (_fieldManager != null)
                foreach (object child in _fieldManager.GetChildren())
                    HookChild(child);
            InitializeBusinessRules();
            if (_serializedBrokenRules != null)
                foreach (BrokenRule rule in _serializedBrokenRules)
                    _validationRules.GetBrokenRules().Replace(rule.RuleName, rule.Property, rule);
            _serializedBrokenRules = null;
            OnDeserialized(context);
        }

        protected virtual void OnDeserialized(StreamingContext context) { }

        #endregion

        #region Validation and authorization

        private void InitializeBusinessRules()
        {
            _validationRules = new ValidationRules(this);
            ValidationRules.InitializeTypeRules(GetType(), AddBusinessRules);
            AddInstanceBusinessRules();
        }

        [Browsable(false)]
        protected ValidationRules ValidationRules
        {
            get
            {
                if (_validationRules == null)
                    InitializeBusinessRules();
                return _validationRules;
            }
        }

        protected virtual void AddBusinessRules() { }

        protected virtual void AddInstanceBusinessRules() { }

        [Browsable(false)]
        public virtual BrokenRulesCollection BrokenRulesCollection
        {
            get { return ValidationRules.GetBrokenRules(); }
        }

        /// <summary>Authorization hook: true unless a subclass refuses.</summary>
        public virtual bool CanReadProperty(string propertyName) { return true; }

        public bool CanReadProperty(string propertyName, bool throwOnFalse)
        {
            bool result = CanReadProperty(propertyName);
            if (throwOnFalse && !result)
                throw new System.Security.SecurityException(string.Format("Property get not allowed: {0}", propertyName));
            return result;
        }

        /// <summary>
        /// Always true in this stub. CSLA's version checks the property's authorization rules
        /// against the current user's roles.
        /// </summary>
        public virtual bool CanWriteProperty(string propertyName) { return true; }

        public bool CanWriteProperty(string propertyName, bool throwOnFalse)
        {
            bool result = CanWriteProperty(propertyName);
            if (throwOnFalse && !result)
                throw new System.Security.SecurityException(string.Format("Property set not allowed: {0}", propertyName));
            return result;
        }

        /// <summary>
        /// Always true in this stub. CSLA's version checks the method's authorization rules against
        /// the current user's roles.
        /// </summary>
        public virtual bool CanExecuteMethod(string methodName) { return true; }

        string IDataErrorInfo.Error
        {
            get { return IsSelfValid ? string.Empty : ValidationRules.GetBrokenRules().ToString(RuleSeverity.Error); }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                BrokenRule rule = ValidationRules.GetBrokenRules().GetFirstBrokenRule(columnName);
                return rule == null ? string.Empty : rule.Description;
            }
        }

        #endregion

        #region Managed properties

        [Browsable(false)]
        protected FieldDataManager FieldManager
        {
            get
            {
                if (_fieldManager == null)
                    _fieldManager = new FieldDataManager(GetType());
                return _fieldManager;
            }
        }

        protected P GetProperty<P>(PropertyInfo<P> propertyInfo)
        {
            if (!CanReadProperty(propertyInfo.Name))
                return propertyInfo.DefaultValue;
            return ReadProperty(propertyInfo);
        }

        protected P GetProperty<P>(PropertyInfo<P> propertyInfo, P field)
        {
            return CanReadProperty(propertyInfo.Name) ? field : propertyInfo.DefaultValue;
        }

        protected P GetProperty<P>(string propertyName, P field, P defaultValue)
        {
            return CanReadProperty(propertyName) ? field : defaultValue;
        }

        protected object GetProperty(IPropertyInfo propertyInfo)
        {
            return CanReadProperty(propertyInfo.Name) ? ReadProperty(propertyInfo) : propertyInfo.DefaultValue;
        }

        /// <summary>Reads the value without authorization; a first read creates the field with its default.</summary>
        protected P ReadProperty<P>(PropertyInfo<P> propertyInfo)
        {
            return (P)FieldManager.GetOrCreateFieldData(propertyInfo).Value;
        }

        protected object ReadProperty(IPropertyInfo propertyInfo)
        {
            return FieldManager.GetOrCreateFieldData(propertyInfo).Value;
        }

        protected void SetProperty<P>(PropertyInfo<P> propertyInfo, P newValue)
        {
            SetProperty((IPropertyInfo)propertyInfo, newValue);
        }

        protected void SetProperty(IPropertyInfo propertyInfo, object newValue)
        {
            CanWriteProperty(propertyInfo.Name, true);
            object oldValue = ReadProperty(propertyInfo);
            if (Equals(oldValue, newValue))
                return;
            OnPropertyChanging(propertyInfo.Name);
            FieldManager.SetFieldData(propertyInfo, newValue);
            HookChild(newValue);
            PropertyHasChanged(propertyInfo.Name);
        }

        protected void SetProperty<P>(PropertyInfo<P> propertyInfo, ref P field, P newValue)
        {
            SetProperty(propertyInfo.Name, ref field, newValue);
        }

        protected void SetProperty<P>(string propertyName, ref P field, P newValue)
        {
            CanWriteProperty(propertyName, true);
            if (Equals(field, newValue))
                return;
            OnPropertyChanging(propertyName);
            field = newValue;
            HookChild(newValue);
            PropertyHasChanged(propertyName);
        }

        protected void LoadProperty<P>(PropertyInfo<P> propertyInfo, P newValue)
        {
            LoadProperty((IPropertyInfo)propertyInfo, newValue);
        }

        protected void LoadProperty(IPropertyInfo propertyInfo, object newValue)
        {
            FieldManager.LoadFieldData(propertyInfo, newValue);
            HookChild(newValue);
        }

        /// <summary>The managed properties registered for the type and its base types.</summary>
        public static IList<IPropertyInfo> GetPropertyListCache(Type objectType)
        {
            return PropertyInfoManager.GetConsolidatedList(objectType);
        }

        bool IManageProperties.HasManagedProperties { get { return FieldManager.HasFields; } }
        List<IPropertyInfo> IManageProperties.GetManagedProperties() { return FieldManager.GetRegisteredProperties(); }
        object IManageProperties.ReadProperty(IPropertyInfo propertyInfo) { return ReadProperty(propertyInfo); }
        void IManageProperties.LoadProperty(IPropertyInfo propertyInfo, object newValue) { LoadProperty(propertyInfo, newValue); }

        #endregion

        #region Identity and cloning

        protected virtual object GetIdValue() { return null; }

        public override string ToString()
        {
            object id = GetIdValue();
            return id == null ? base.ToString() : id.ToString();
        }

        object ICloneable.Clone() { return GetClone(); }

        protected virtual object GetClone()
        {
            return ObjectCloner.Clone(this);
        }

        #endregion

        #region Data portal methods

        protected virtual void DataPortal_Create()
        {
            ValidationRules.CheckRules();
        }

        protected virtual void DataPortal_Fetch(object criteria)
        {
            throw new NotSupportedException("Invalid operation - fetch not allowed");
        }

        protected virtual void DataPortal_Insert()
        {
            throw new NotSupportedException("Invalid operation - insert not allowed");
        }

        protected virtual void DataPortal_Update()
        {
            throw new NotSupportedException("Invalid operation - update not allowed");
        }

        protected virtual void DataPortal_DeleteSelf()
        {
            throw new NotSupportedException("Invalid operation - delete not allowed");
        }

        protected virtual void DataPortal_Delete(object criteria)
        {
            throw new NotSupportedException("Invalid operation - delete not allowed");
        }

        protected virtual void DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { }

        protected virtual void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }

        protected virtual void DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }

        protected virtual void Child_Create()
        {
            ValidationRules.CheckRules();
        }

        protected virtual void Child_OnDataPortalInvoke(DataPortalEventArgs e) { }

        protected virtual void Child_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }

        protected virtual void Child_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }

        void IDataPortalTarget.MarkAsChild() { MarkAsChild(); }
        void IDataPortalTarget.MarkNew() { MarkNew(); }
        void IDataPortalTarget.MarkOld() { MarkOld(); }
        void IDataPortalTarget.DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { DataPortal_OnDataPortalInvoke(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { DataPortal_OnDataPortalInvokeComplete(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { DataPortal_OnDataPortalException(e, ex); }
        void IDataPortalTarget.Child_OnDataPortalInvoke(DataPortalEventArgs e) { Child_OnDataPortalInvoke(e); }
        void IDataPortalTarget.Child_OnDataPortalInvokeComplete(DataPortalEventArgs e) { Child_OnDataPortalInvokeComplete(e); }
        void IDataPortalTarget.Child_OnDataPortalException(DataPortalEventArgs e, Exception ex) { Child_OnDataPortalException(e, ex); }

        #endregion
    }
}

namespace Csla
{
    /// <summary>Editable root or child object of type T.</summary>
    [Serializable]
    public abstract class BusinessBase<T> : Core.BusinessBase, Core.ISavable where T : BusinessBase<T>
    {
        [NonSerialized] [NotUndoable] private EventHandler<Core.SavedEventArgs> _saved;

        public event EventHandler<Core.SavedEventArgs> Saved
        {
            add { _saved += value; }
            remove { _saved -= value; }
        }

        protected static PropertyInfo<P> RegisterProperty<P>(PropertyInfo<P> info)
        {
            return PropertyInfoManager.RegisterProperty(typeof(T), info);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(Type objectType, PropertyInfo<P> info)
        {
            return PropertyInfoManager.RegisterProperty(objectType, info);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(System.Linq.Expressions.Expression<Func<T, object>> propertyLambda)
        {
            var body = propertyLambda.Body is System.Linq.Expressions.UnaryExpression u ? u.Operand : propertyLambda.Body;
            return RegisterProperty(new PropertyInfo<P>(((System.Linq.Expressions.MemberExpression)body).Member.Name));
        }

        public override bool Equals(object obj)
        {
            if (obj is T)
            {
                object id = GetIdValue();
                if (id == null)
                    return ReferenceEquals(this, obj);
                return id.Equals(((T)obj).GetIdValue());
            }
            return false;
        }

        public override int GetHashCode()
        {
            object id = GetIdValue();
            return id == null ? base.GetHashCode() : id.GetHashCode();
        }

        public virtual T Clone()
        {
            return (T)GetClone();
        }

        public virtual T Save()
        {
            if (IsChild)
                throw new NotSupportedException("Can not directly save a child object");
            if (EditLevel > 0)
                throw new Validation.ValidationException("Object is still being edited and can not be saved");
            if (!IsValid && !IsDeleted)
                throw new Validation.ValidationException("Object is not valid and can not be saved");
            T result = IsDirty ? DataPortal.Update<T>((T)this) : (T)this;
            OnSaved(result);
            return result;
        }

        public T Save(bool forceUpdate)
        {
            if (forceUpdate && IsNew)
            {
                MarkOld();
                MarkDirty();
            }
            return Save();
        }

        object Core.ISavable.Save() { return Save(); }
        void Core.ISavable.SaveComplete(object newObject) { OnSaved((T)newObject); }

        protected void OnSaved(T newObject)
        {
            _saved?.Invoke(this, new Core.SavedEventArgs(newObject));
        }
    }
}
