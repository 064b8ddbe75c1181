#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using Csla;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;

#endregion

namespace ValviVik.CribMaster.Data.Custom
{
    /// <summary>
    /// One row of a user value table (UDTxxx: key column UDFxxx, description column UDFxxxDescription,
    /// plus the custom fields the data dictionary lists for the table), or of any table read with
    /// SELECT * (an anonymous row, read only). The columns are held as strings by column name and
    /// are reached through the custom field indexer and the custom type descriptor.
    /// </summary>
    [Serializable]
    public class CustomTableData : BusinessBase<CustomTableData>, IWxCustomFields, ICustomTypeDescriptor
    {
        #region Criteria

        /// <summary>
        /// The table and its key and description columns; KeyValue names one row.
        /// </summary>
        [Serializable]
        public class Criteria
        {
            public string TableName { get; set; }
            public string KeyName { get; set; }
            public string ColumnName { get; set; }
            /// <summary>Rows read with SELECT *: no key, not editable.</summary>
            public bool IsAnonymous { get; set; }
            /// <summary>The custom field columns as ", TABLE.COLUMN" entries (see GetCustomFieldSelect).</summary>
            public string CustomFieldSelect { get; set; }
            public object KeyValue { get; set; }

            /// <summary>
            /// Reads the custom field select list of the table and keeps it in CustomFieldSelect.
            /// </summary>
            public string GetCustomFieldSelect()
            {
                CustomFieldSelect = DataDictionary.GetCustomFieldSelectList(TableName);
                return CustomFieldSelect;
            }

            /// <summary>
            /// A copy of these criteria naming one row.
            /// </summary>
            public Criteria ForKey(object keyValue)
            {
                Criteria c = (Criteria)MemberwiseClone();
                c.KeyValue = keyValue;
                return c;
            }
        }

        #endregion

        #region Custom field source

        /// <summary>
        /// Gives the custom fields (data dictionary rows) of a table. By default the DATADICTIONARY
        /// rows of that base table are read; UseFieldLists lets the business layer give its cache.
        /// </summary>
        internal static ICustomFieldProvider CustomFieldManager = new DataDictionaryFieldProvider();

        /// <summary>
        /// Makes the custom fields of a table come from the given source (for example the business
        /// layer's custom field cache), so one cache serves both.
        /// </summary>
        public static void UseFieldLists(Func<string, IList<DataDictionary>> getFieldList)
        {
            CustomFieldManager = getFieldList == null ? (ICustomFieldProvider)new DataDictionaryFieldProvider() : new DelegateFieldProvider(getFieldList);
        }

        private class DataDictionaryFieldProvider : ICustomFieldProvider
        {
            public List<DataDictionary> GetFieldList(string tableName)
            {
                return new List<DataDictionary>(DataDictionary.GetList("BaseTable={0}", "ColumnSequence", tableName));
            }
        }

        private class DelegateFieldProvider : ICustomFieldProvider
        {
            private readonly Func<string, IList<DataDictionary>> _getFieldList;
            public DelegateFieldProvider(Func<string, IList<DataDictionary>> getFieldList) { _getFieldList = getFieldList; }
            public List<DataDictionary> GetFieldList(string tableName)
            {
                IList<DataDictionary> list = _getFieldList(tableName);
                return list == null ? null : new List<DataDictionary>(list);
            }
        }

        #endregion

        #region Row data

        private Criteria _criteria;
        private List<string> _columns = new List<string>();
        private Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private string _originalKey;

        /// <summary>
        /// The criteria of this row (the list's criteria with this row's stored key).
        /// </summary>
        public Criteria RowCriteria
        {
            get { return _criteria == null ? null : _criteria.ForKey(IsNew ? Key : _originalKey); }
            set
            {
                _criteria = value;
                if (value != null && !value.IsAnonymous)
                {
                    AddColumn(value.KeyName);
                    AddColumn(value.ColumnName);
                }
            }
        }

        /// <summary>The key column value.</summary>
        public string Key
        {
            get { return _criteria == null ? null : this[_criteria.KeyName]; }
        }

        private void AddColumn(string column)
        {
            if (!string.IsNullOrEmpty(column) && !_columns.Exists(c => string.Equals(c, column, StringComparison.OrdinalIgnoreCase)))
                _columns.Add(column);
        }

        public static CustomTableData Create()
        {
            return DataPortal.Create<CustomTableData>();
        }

        /// <summary>
        /// Reads the current row of the reader (key, description and custom field columns).
        /// </summary>
        public void ReadData(Criteria criteria, IDataReader reader)
        {
            RowCriteria = criteria;
            ReadColumns(reader);
            _originalKey = Key;
            MarkOld();
        }

        /// <summary>
        /// Reads all columns of the current row of a table without key; the row stays read only.
        /// </summary>
        public void ReadAnonymousData(Criteria criteria, IDataReader reader)
        {
            RowCriteria = criteria;
            ReadColumns(reader);
            MarkOld();
        }

        private void ReadColumns(IDataReader reader)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                string column = reader.GetName(i);
                AddColumn(column);
                _values[column] = reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i));
            }
        }

        /// <summary>
        /// Called once the row is read: checks the rules on the values read.
        /// </summary>
        public void Init()
        {
            ValidationRules.CheckRules();
        }

        protected override object GetIdValue()
        {
            return _criteria == null ? null : (object)(_criteria.TableName + ":" + (IsNew ? Key : _originalKey));
        }

        #endregion

        #region IWxCustomFields

        public string this[string memberName]
        {
            get
            {
                string value;
                return _values.TryGetValue(memberName, out value) ? value : null;
            }
            set
            {
                if (_criteria != null && _criteria.IsAnonymous)
                    throw new NotSupportedException(string.Format("Rows of {0} are read only", _criteria.TableName));
                if (this[memberName] != value)
                {
                    AddColumn(memberName);
                    _values[memberName] = value;
                    PropertyHasChanged(memberName);
                }
            }
        }

        public void SetCustomField(int nIndex, string fieldValue)
        {
            this[_columns[nIndex]] = fieldValue;
        }

        public int CustomFieldCount
        {
            get { return _columns.Count; }
        }

        [NonSerialized]
        private CustomFieldList _fieldList;

        public CustomFieldList FieldList
        {
            get
            {
                if (_fieldList == null || _fieldList.Count != _columns.Count)
                {
                    _fieldList = new CustomFieldList();
                    foreach (string column in _columns)
                        _fieldList.Add(new CustomField(column, this));
                }
                return _fieldList;
            }
        }

        #endregion

        #region Validation Rules

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(KeyRequired, "Key");
        }

        private static bool KeyRequired(object target, RuleArgs e)
        {
            CustomTableData row = (CustomTableData)target;
            if (row._criteria == null || row._criteria.IsAnonymous || !string.IsNullOrEmpty(row.Key))
                return true;
            e.Description = string.Format("{0} is required", row._criteria.KeyName);
            return false;
        }

        #endregion

        #region Data Access

        protected override void DataPortal_Create()
        {
            ValidationRules.CheckRules();
        }

        protected override void DataPortal_Fetch(object criteria)
        {
            Criteria c = (Criteria)criteria;
            TransactionContext ctx = TransactionContext.GetTransactionContext(SchemaCategory.Base.ToString());
            string sql = string.Format("SELECT {0}, {1}{2} FROM {3} WHERE {0}={{0}}", c.KeyName, c.ColumnName,
                c.CustomFieldSelect ?? c.GetCustomFieldSelect(), c.TableName);
            using (IDataReader reader = ctx.GetDataReader(sql, c.KeyValue))
            {
                if (!reader.Read())
                    throw new InvalidOperationException(string.Format("No {0} row with {1} '{2}'", c.TableName, c.KeyName, c.KeyValue));
                ReadData(c, reader);
            }
            Init();
        }

        protected override void DataPortal_Insert()
        {
            TransactionContext.ExecuteInTransaction(SchemaCategory.Base.ToString(), delegate(TransactionContext trans)
            {
                StringBuilder names = new StringBuilder();
                StringBuilder values = new StringBuilder();
                object[] parameters = new object[_columns.Count];
                for (int i = 0; i < _columns.Count; i++)
                {
                    names.Append(i == 0 ? "" : ", ").Append(_columns[i]);
                    values.Append(i == 0 ? "" : ", ").Append("{" + i + "}");
                    parameters[i] = DbValue(_columns[i]);
                }
                trans.ExecuteCommand(string.Format("INSERT INTO {0} ({1}) VALUES ({2})", _criteria.TableName, names, values), parameters);
            });
            _originalKey = Key;
            MarkOld();
        }

        protected override void DataPortal_Update()
        {
            TransactionContext.ExecuteInTransaction(SchemaCategory.Base.ToString(), delegate(TransactionContext trans)
            {
                // A changed key is carried to the rows referring to it first.
                string key = Key;
                if (!string.Equals(key, _originalKey))
                    foreach (ReferentialIntegrityRule rule in ReferenceRules())
                        rule.RenameReferences(_originalKey, key, trans);

                StringBuilder sets = new StringBuilder();
                object[] parameters = new object[_columns.Count + 1];
                for (int i = 0; i < _columns.Count; i++)
                {
                    sets.Append(i == 0 ? "" : ", ").Append(_columns[i]).Append("={" + i + "}");
                    parameters[i] = DbValue(_columns[i]);
                }
                parameters[_columns.Count] = _originalKey;
                trans.ExecuteCommand(string.Format("UPDATE {0} SET {1} WHERE {2}={{{3}}}", _criteria.TableName, sets, _criteria.KeyName, _columns.Count), parameters);
            });
            _originalKey = Key;
            MarkOld();
        }

        protected override void DataPortal_DeleteSelf()
        {
            TransactionContext.ExecuteInTransaction(SchemaCategory.Base.ToString(), delegate(TransactionContext trans)
            {
                // References to the value are cleared (custom tables) or deleted by their rules.
                foreach (ReferentialIntegrityRule rule in ReferenceRules())
                    rule.DeleteReferences(_originalKey, trans);
                trans.ExecuteCommand(string.Format("DELETE FROM {0} WHERE {1}={{0}}", _criteria.TableName, _criteria.KeyName), _originalKey);
            });
            MarkNew();
        }

        private object DbValue(string column)
        {
            string value = this[column];
            return value == null ? (object)DBNull.Value : value;
        }

        private IEnumerable<ReferentialIntegrityRule> ReferenceRules()
        {
            if (Csla.WORMapper.Util.ReferentialIntegrityRules.RulesExistFor(_criteria.TableName))
                return Csla.WORMapper.Util.ReferentialIntegrityRules.GetManager(_criteria.TableName, false).RulesList;
            return new ReferentialIntegrityRule[0];
        }

        #endregion

        #region ICustomTypeDescriptor

        [NonSerialized]
        private static PropertyDescriptorCache _propCache = new PropertyDescriptorCache();

        AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        string ICustomTypeDescriptor.GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        TypeConverter ICustomTypeDescriptor.GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() { return TypeDescriptor.GetDefaultProperty(this, true); }
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        /// <summary>
        /// The row's columns, each as a string property, after the class's own properties.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return _propCache.GetPropertyDescriptorCollection(attributes, this, _columns);
        }

        #endregion
    }

    /// <summary>
    /// The rows of user value tables, read once per table and kept (validation list sources).
    /// </summary>
    public static class CustomTableDataCache
    {
        private static readonly Dictionary<string, CustomTableEditableRootList> _lists =
            new Dictionary<string, CustomTableEditableRootList>(StringComparer.OrdinalIgnoreCase);

        public static CustomTableEditableRootList GetCachedList(CustomTableEditableRootList.Criteria criteria)
        {
            string key = criteria.TableName + "|" + criteria.Condition;
            lock (_lists)
            {
                CustomTableEditableRootList list;
                if (!_lists.TryGetValue(key, out list))
                    _lists[key] = list = DataPortal.Fetch<CustomTableEditableRootList>(criteria);
                return list;
            }
        }

        /// <summary>
        /// Drops the kept rows (of one table, or all when tableName is null).
        /// </summary>
        public static void Invalidate(string tableName)
        {
            lock (_lists)
            {
                if (tableName == null)
                    _lists.Clear();
                else
                    foreach (string key in new List<string>(_lists.Keys))
                        if (key.StartsWith(tableName + "|", StringComparison.OrdinalIgnoreCase))
                            _lists.Remove(key);
            }
        }
    }

    /// <summary>
    /// A built-in table (the primary side, DataDictionary.DataSrcTable) referred to by a custom field
    /// column of another built-in table. The foreign value is read through the custom field indexer,
    /// as the column has no property.
    /// </summary>
    [Serializable]
    public class CustomToBuiltInTableReferentialIntegrityRule : ReferentialIntegrityRule
    {
        public CustomToBuiltInTableReferentialIntegrityRule(Type primaryType, Type foreignType, string columnName, IntegrityRule flags)
            : base(primaryType, foreignType, columnName, flags)
        {
        }

        public override object GetPropertyValue(IForeignKeyRules source, string property)
        {
            IWxCustomFields fields = source as IWxCustomFields;
            return fields != null ? fields[property] : base.GetPropertyValue(source, property);
        }

        public override Type GetForeignKeyColumnType()
        {
            return typeof(string);
        }
    }
}
