using System;
using System.Linq.Expressions;
using Csla.Validation;
using Wilson.ORMapper.Internals;
using Csla.WORMapper.Properties;

namespace Csla.WORMapper
{
    public abstract partial class WORMapperBusinessBase<T>
    {
        /// <summary>
        /// Identity of this instance for objects without a key value. It is kept through undo, so
        /// an object keeps its identity while edited.
        /// </summary>
        [NotUndoable]
        private Guid _uniqueId;

        /// <summary>
        /// Returns an id unique to this instance (and to its clones), assigned on first use.
        /// </summary>
        protected internal virtual object GetUniqueId()
        {
            if (_uniqueId == Guid.Empty)
                _uniqueId = Guid.NewGuid();
            return _uniqueId;
        }

        /// <summary>
        /// Creates a new instance that is a child of a list or another object.
        /// </summary>
        public static T CreateChild()
        {
            T child = DataPortal.Create<T>();
            child.MarkAsChild();
            return child;
        }

        /// <summary>
        /// Creates a new child instance with the given key generation.
        /// </summary>
        public static T CreateChild(CreateCriteria criteria)
        {
            T child = DataPortal.Create<T>(criteria);
            child.MarkAsChild();
            return child;
        }

        /// <summary>
        /// Copies an existing record as a new record: a newly created object (a child one when it
        /// is to go into a child list) holding this object's mapped values but its own key.
        /// </summary>
        /// <param name="asChild">True when the copy is added to a child list</param>
        public T CopyForCreate(bool asChild)
        {
            T copy = asChild ? CreateChild() : Create();
            CopyDataFieldProperties(copy, PrimaryKeys);
            return copy;
        }

        /// <summary>
        /// Returns the object referenced by the key value, reading it through the getter only when
        /// the key differs from the one the loaded object was read for.
        /// </summary>
        /// <param name="propertyInfo">The property holding the object</param>
        /// <param name="keyValue">The current key value</param>
        /// <param name="getter">Reads the object for a key</param>
        protected P GetDependencyProperty<P, K>(DependencyPropertyInfo<P, K> propertyInfo, K keyValue, Func<K, P> getter)
            where P : WORMapperBusinessBase<P>
        {
            DependencyPropertyData<P, K> data = FieldManager.GetFieldData(propertyInfo) as DependencyPropertyData<P, K>;

            // A null or default key (0 for an int) means no referenced record, but for a new
            // object set under that key (its key comes with its first save).
            bool newHeld = data != null && data.Value != null && data.Value.IsNew && object.Equals(data.KeyValue, keyValue);
            if ((keyValue == null || object.Equals(keyValue, default(K))) && !newHeld)
            {
                if (data != null && data.Value != null)
                {
                    LoadProperty(propertyInfo, default(P));
                    data.KeyValue = default(K);
                }
                return default(P);
            }

            // An object set for this key, or a new one not yet saved, is kept.
            if (data != null && (object.Equals(data.KeyValue, keyValue) || (data.Value != null && data.Value.IsNew)))
                return ReadProperty(propertyInfo);

            P value = getter(keyValue);
            LoadProperty(propertyInfo, value);
            ((DependencyPropertyData<P, K>)FieldManager.GetFieldData(propertyInfo)).KeyValue = keyValue;
            return value;
        }

        /// <summary>
        /// As GetDependencyProperty(propertyInfo, keyValue), also keeping the object in the
        /// caller's own field.
        /// </summary>
        protected P GetDependencyProperty<P, K>(DependencyPropertyInfo<P, K> propertyInfo, ref P cache, K keyValue)
            where P : WORMapperBusinessBase<P>
        {
            cache = GetDependencyProperty<P, K>(propertyInfo, keyValue);
            return cache;
        }

        /// <summary>
        /// Registers a property holding an object read by its key (see GetDependencyProperty),
        /// named by the property the expression reads.
        /// </summary>
        protected static DependencyPropertyInfo<P, K> RegisterProperty<P, K>(Expression<Func<T, object>> propertyLambda)
        {
            Expression body = propertyLambda.Body is UnaryExpression ? ((UnaryExpression)propertyLambda.Body).Operand : propertyLambda.Body;
            return (DependencyPropertyInfo<P, K>)RegisterProperty<P>(new DependencyPropertyInfo<P, K>(((MemberExpression)body).Member.Name));
        }

        /// <summary>
        /// Caches the old value of a member whose field is named after the property ("Id" is
        /// kept in "_id").
        /// </summary>
        protected void OnPropertyChanging(string propertyName, object oldValue)
        {
            OnPropertyChanging(propertyName, oldValue, "_" + char.ToLowerInvariant(propertyName[0]) + propertyName.Substring(1));
        }

        /// <summary>
        /// Reads the item's row again into the same object (for values the database changed
        /// past the object, such as those a procedure or trigger set), leaving it clean.
        /// </summary>
        public static void Refresh(T item)
        {
            T fresh = item.Refresh();
            fresh.CopyFields(item);
            item.MarkOld();
        }

        /// <summary>
        /// Breaks when the value is already used by another record of the type. Only a new object,
        /// or a saved one whose value was changed, is checked: a saved object's own row holds its
        /// unchanged value.
        /// </summary>
        protected static bool UniqueName(T target, RuleArgs e)
        {
            object value = target.GetPropertyValue(e.PropertyName);
            if (EntityKey.IsNull(value, false) || !(target.IsNew || target.IsDirtyProperty(e.PropertyName)))
                return true;

            ExistsCommand command = new ExistsCommand();
            string column = ColumnInfoCollection.GetColumnName(e.PropertyName);
            if (!string.Equals(column, PrimaryKey, StringComparison.OrdinalIgnoreCase))
                command.FieldName = column;

            if (target.UniqueNameExists(command, value))
            {
                e.Description = string.Format(Resources.IDS_MSG_RECORDALREADYEXISTS, typeof(T).Name, RuleArgs.GetPropertyName(target, e), value);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tells (as information, which does not block the save) that the key of a saved record
        /// was changed, so saving renames the record and its references.
        /// </summary>
        protected static bool KeyChangeNotification(T target, RuleArgs e)
        {
            object original;
            if (!target.IsNew && target.IsDirtyProperty(e.PropertyName, out original) && !EntityKey.IsNull(original, false))
            {
                e.Severity = RuleSeverity.Information;
                e.Description = string.Format(Resources.IDS_MSG_KEYWILLBERENAMED, typeof(T).Name, original, target.GetPropertyValue(e.PropertyName));
                return false;
            }
            return true;
        }
    }
}
