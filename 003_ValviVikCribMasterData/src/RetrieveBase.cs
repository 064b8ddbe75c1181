/*
 * Generic base for mapped entities. It gives each entity type T its own static schema category,
 * type-level permission checks, type-descriptor hooks and fixed-length custom fields. Because
 * statics are per closed type, every entity class keeps its own list of custom field names,
 * name-to-index map and property descriptor cache. SetCustomFieldList supplies the names, and
 * CustomFieldMap turns them into indexes on demand. Each instance stores values in a string array
 * sized from that list, reachable by alias, by index, through IWxCustomFields and as CustomField
 * wrappers in FieldList. The IObjectHelperUnknown hooks send member names that the mapping does
 * not list to these custom fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Csla;
using Csla.Core;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Validation;
using static Csla.Validation.RuleArgs;
using Wilson.ORMapper;
using ComponentModel = System.ComponentModel;

using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Security;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Base class adds business rules and decorations and implements persistence interface.
	/// </summary>
	[Serializable]
    public abstract class RetrieveBase<T> : WORMapperBusinessBase<T>, ComponentModel.ICustomTypeDescriptor, IWxCustomFields  where T : RetrieveBase<T>
	{
        /// <summary>
        /// Static in a generic class, so each T has its own value; SetDatabaseKey and the tracking
        /// constructor of PersistBase read it.
        /// </summary>
        public static SchemaCategory _SchemaCategory = SchemaCategory.Base;

        public static SchemaCategory GetSchemaCategory()
        {
            return _SchemaCategory;
        }

        /// <summary>
        /// A static constructor runs once per closed generic type, so these registrations repeat
        /// for each entity type T that is used. All three categories map this assembly, and CNS and
        /// WH each use their own config file.
        /// </summary>
        static RetrieveBase()
        {
            //Establish all our "well know" alias files mappings.
            Cfg.RegisterMappingAssembly(SchemaCategory.Base.ToString(), Assembly.GetExecutingAssembly());
            Cfg.RegisterMappingAssembly(SchemaCategory.CNS.ToString(), Assembly.GetExecutingAssembly(), "CNS.config");
            Cfg.RegisterMappingAssembly(SchemaCategory.WH.ToString(), Assembly.GetExecutingAssembly(), "DW.config");
        }

        protected override object GetUniqueId()
        {
            return GetInstanceId();
        }

        /// <summary>
        /// Guid.Empty means not assigned yet. The field is not marked NonSerialized, so an assigned
        /// ID travels with the serialized object.
        /// </summary>
        protected System.Guid _uniqueId = System.Guid.Empty;

        public System.Guid GetInstanceId()
        {
            // Assigned on first request, so two instances have different IDs even when their
            // primary keys are equal.
            if (Guid.Empty == _uniqueId)
                _uniqueId = Guid.NewGuid();

            return _uniqueId;
        }

        /// <summary>
        /// _databaseKey is derived from _SchemaCategory only here (unless T carries a DatabaseKey
        /// attribute, whose key it keeps), so call this again after changing the category or the
        /// key keeps its earlier value.
        /// </summary>
        protected static void SetDatabaseKey()
        {
            object[] keys = typeof(T).GetCustomAttributes(typeof(DatabaseKeyAttribute), false);
            _databaseKey = keys.Length > 0 ? ((DatabaseKeyAttribute)keys[0]).DatabaseKey : _SchemaCategory.ToString (); 
        }

        protected override void AddBusinessRules()
        {
            //allow base class to do whatever standard adds if any.
            base.AddBusinessRules();

            // The default friendly-name handler is registered once per T, and any handler already
            // registered for T stays.
            if (!FriendlyPropertyNameLookup.IsRegistered(typeof(T)))
            {
                FriendlyPropertyNameLookup.RegisterNameHandler(
                    typeof(T),
                    new GetFriendlyPropertyNameHandler(FriendlyPropertyNameLookup.DefaultGetFriendlyPropertyName)
                    );
            }
        }

        public RetrieveBase ()
        {
        }

        #region SECURITY

        //Object level permission checks.
        public static bool HasObjectPermission(PermissionType type)
		{
			// The check is made against type T, not an instance, so every object of T gets the
			// same answer.
			return (SecurityMgrProxy.HasObjectPermission (typeof (T), type));
		}

		public static bool CanViewObject() 
		{
			// Edit permission implies view, so a user with Edit but without View still passes.
			return CanEditObject() || HasObjectPermission (PermissionType.View);
		}

		public static bool CanEditObject()
		{
			return HasObjectPermission (PermissionType.Edit);
		}

		public static bool CanAddObject()
		{
			return HasObjectPermission (PermissionType.Add);
		}

		public static bool CanDeleteObject()
		{
			return HasObjectPermission (PermissionType.Delete);
		}

        #endregion




        #region TYPE DESCRIPTOR

        /// <summary>
        /// Passing true makes TypeDescriptor skip this custom descriptor, which keeps these methods
        /// from calling themselves again.
        /// </summary>
        ComponentModel.AttributeCollection ComponentModel.ICustomTypeDescriptor.GetAttributes()
        {
            return ComponentModel.TypeDescriptor.GetAttributes(this, true);
        }
        string ComponentModel.ICustomTypeDescriptor.GetClassName()
        {
            return ComponentModel.TypeDescriptor.GetClassName(this, true);
        }
        string ComponentModel.ICustomTypeDescriptor.GetComponentName()
        {
            return ComponentModel.TypeDescriptor.GetComponentName(this, true);
        }
        ComponentModel.TypeConverter ComponentModel.ICustomTypeDescriptor.GetConverter()
        {
            return ComponentModel.TypeDescriptor.GetConverter(this, true);
        }
        ComponentModel.EventDescriptor ComponentModel.ICustomTypeDescriptor.GetDefaultEvent()
        {
            return ComponentModel.TypeDescriptor.GetDefaultEvent(this, true);
        }
        ComponentModel.PropertyDescriptor ComponentModel.ICustomTypeDescriptor.GetDefaultProperty()
        {
            return ComponentModel.TypeDescriptor.GetDefaultProperty(this, true);
        }
        object ComponentModel.ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return ComponentModel.TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        ComponentModel.EventDescriptorCollection ComponentModel.ICustomTypeDescriptor.GetEvents()
        {
            return ComponentModel.TypeDescriptor.GetEvents(this, true);
        }
        ComponentModel.EventDescriptorCollection ComponentModel.ICustomTypeDescriptor.GetEvents(Attribute[] atttributes)
        {
            return ComponentModel.TypeDescriptor.GetEvents(this, atttributes, true);
        }
        object ComponentModel.ICustomTypeDescriptor.GetPropertyOwner(ComponentModel.PropertyDescriptor pd)
        {
            return this;
        }
        ComponentModel.PropertyDescriptorCollection ComponentModel.ICustomTypeDescriptor.GetProperties()
        {
            // Without attributes only the reflected properties come back, with no custom fields;
            // custom fields are added only by the overload that takes attributes.
            ComponentModel.PropertyDescriptorCollection pdc = ComponentModel.TypeDescriptor.GetProperties(this, true);
            return pdc;
        }
        ComponentModel.PropertyDescriptorCollection ComponentModel.ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            ComponentModel.PropertyDescriptorCollection pdc = this.GetPropertyDescriptorCollection(attributes);
            return pdc;
        }
        protected virtual ComponentModel.PropertyDescriptorCollection GetPropertyDescriptorCollection(Attribute[] attributes)
        {
            // One cache per T, created on the first request and shared by every instance of T.
            if (_propCache == null)
                _propCache = new Custom.PropertyDescriptorCache();

            return _propCache.GetPropertyDescriptorCollection(attributes, this, _CustomFieldNames);
        }
        //custom type descriptor
        private static Custom.PropertyDescriptorCache _propCache = null;

        #endregion


        #region Fixed Length Custom Fields

        private string[] _customFields = null;

        [ComponentModel.Browsable(false)]
        public string[] CustomFields
        {
            get 
            {
                // Allocated on first read with one slot per custom field name; stays null when T
                // has no names.
                if (_customFields == null && CustomFieldCount > 0)
                    _customFields = new string[CustomFieldCount];
                return _customFields; 
            }
        }

        [ComponentModel.Browsable(false)]
        public static int CustomFieldNameCount
        {
            // GetLength(0) is the length of the one-dimensional name array, which is zero until
            // SetCustomFieldList supplies names.
            get { return _CustomFieldNames == null ? 0 : _CustomFieldNames.GetLength(0); }
        }

        [ComponentModel.Browsable(false)]
        public int CustomFieldCount
        {
            get { return CustomFieldNameCount; }
        }

        public void SetCustomField(string aliasName, string fieldValue)
        {
            // An unknown alias throws KeyNotFoundException; when there are no custom fields,
            // CustomFields is null and this throws NullReferenceException.
            this.CustomFields[CustomFieldMap[aliasName]] = fieldValue;
        }

        public void SetCustomField(int nIndex, string fieldValue)
        {
            // nIndex must lie between 0 and CustomFieldCount - 1.
            this.CustomFields[nIndex] = fieldValue;
        }

        string GetCustomField(int nIndex)
        {
            return this.CustomFields[nIndex];
        }

        string GetCustomField(string aliasName)
        {
            return this.CustomFields[CustomFieldMap[aliasName]];
        }

        [ComponentModel.Browsable(false)]
        string IWxCustomFields.this[string aliasName]
        {
            get { return GetCustomField(aliasName); }
            set
            {
                // Notifications fire only for a real change, and the alias serves as both property
                // name and member name.
                if (GetCustomField(aliasName) != value)
                {
                    OnPropertyChanging(aliasName, GetCustomField(aliasName), aliasName);
                    SetCustomField(aliasName, value);
                    OnPropertyChanged(aliasName);
                }
            }
        }

        /// <summary>
        /// Not serialized, so after deserialization the list is rebuilt from the current names on
        /// first access.
        /// </summary>
        [NonSerialized] private CustomFieldList _fieldList = null;
        [ComponentModel.Browsable(false)]
        public CustomFieldList FieldList
        {
            get 
            {
                if (_fieldList == null)
                {
                    _fieldList = new CustomFieldList();

                    for (int i = 0; i < CustomFieldNameCount; i++)
                    {
                        // Each wrapper holds this instance and one name, in the order of the name
                        // list.
                        _fieldList.Add(new CustomField(RetrieveBase<T>._CustomFieldNames[i], this));
                    }
                }

                return _fieldList;
            }
        }
        #endregion

        #region CustomField Mapping
        protected static string[] _CustomFieldNames = null;
        protected static volatile Dictionary<string, int> _customFieldMap = null;

        /// <summary>
        /// Handles member names the mapping does not list by treating them as custom field aliases
        /// when T has any.
        /// </summary>
        protected virtual object IObjectHelperUnknownGet(string memberName)
        {
            if (this.CustomFieldCount > 0)
                return this.GetCustomField(memberName);
            else
                throw new Exception(string.Format("IObjectHelperUnknownGet request for unknown custom field '{0}'", memberName));
        }

        /// <summary>
        /// The value must be a string or null; any other type throws InvalidCastException in the
        /// cast below.
        /// </summary>
        protected virtual void IObjectHelperUnknownSet(string memberName, object o)
        {
            if (this.CustomFieldCount > 0)
            {
                SetCustomField(memberName, (string)o);
            }
            else
                throw new Exception(string.Format("IObjectHelperUnknownSet request for unknown custom field '{0}'", memberName));
        }
        protected static Dictionary<string, int> CustomFieldMap
        {
            get
            {
                // Double-checked under _syncLock, so the map is built only if it is still null
                // once the lock is held.
                if (_customFieldMap == null)
                {
                    lock (_syncLock)
                    {
                        if (_customFieldMap == null)
                        {
                            // Maps each name to its array slot, e.g. names {"X","Y"} give X→0 and
                            // Y→1; a repeated name makes Dictionary.Add throw ArgumentException.
                            _customFieldMap = new Dictionary<string, int>(CustomFieldNameCount);

                            for (int i = 0; i < CustomFieldNameCount; i++)
                            {
                                _customFieldMap.Add(_CustomFieldNames[i], i);
                            }
                        }
                    }
                }
                return _customFieldMap;
            }
        }

        public static void SetCustomFieldList(string[] fieldNames)
        {
            //only will be used to reassign the list at startup (and load time)
            if (_customFieldMap != null)
            {
                // Clearing and dropping the old map makes the next CustomFieldMap access rebuild
                // it from the new names.
                _customFieldMap.Clear();
                _customFieldMap = null;
            }

            _CustomFieldNames = fieldNames;
        }
        #endregion
    }
}
