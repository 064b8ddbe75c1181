// Stand-in for CSLA .NET (Csla assembly): registered (managed) properties and the field manager
// that holds their values per object, with dirty tracking and undo.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Csla.Core;
using Csla.Core.FieldManager;

namespace Csla
{
    /// <summary>Metadata of one managed property.</summary>
    [Serializable]
    public class PropertyInfo<T> : IPropertyInfo, IComparable
    {
        private readonly string _name;
        private readonly string _friendlyName;
        private readonly T _defaultValue;
        private int _index = -1;

        public PropertyInfo(string name) : this(name, null) { }

        public PropertyInfo(string name, string friendlyName)
            : this(name, friendlyName, typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T)) { }

        public PropertyInfo(string name, string friendlyName, T defaultValue)
        {
            _name = name;
            _friendlyName = friendlyName;
            _defaultValue = defaultValue;
        }

        public string Name { get { return _name; } }

        public virtual string FriendlyName { get { return string.IsNullOrEmpty(_friendlyName) ? _name : _friendlyName; } }

        public virtual T DefaultValue { get { return _defaultValue; } }

        public Type Type { get { return typeof(T); } }

        object IPropertyInfo.DefaultValue { get { return _defaultValue; } }

        int IPropertyInfo.Index { get { return _index; } set { _index = value; } }

        protected virtual IFieldData NewFieldData(string name)
        {
            return new FieldData<T>(name);
        }

        IFieldData IPropertyInfo.NewFieldData(string name)
        {
            return NewFieldData(name);
        }

        int IComparable.CompareTo(object obj)
        {
            return string.CompareOrdinal(Name, ((IPropertyInfo)obj).Name);
        }

        public override string ToString() { return _name; }
    }
}

namespace Csla.Core.FieldManager
{
    /// <summary>A managed property's value in one object.</summary>
    public interface IFieldData : ITrackStatus
    {
        string Name { get; }
        object Value { get; set; }
        void MarkClean();
    }

    [Serializable]
    public class FieldData<T> : IFieldData
    {
        private readonly string _name;
        private T _value;
        private bool _isDirty;

        public FieldData(string name) { _name = name; }

        public string Name { get { return _name; } }

        public virtual T Value
        {
            get { return _value; }
            set { _value = value; _isDirty = true; }
        }

        object IFieldData.Value
        {
            get { return _value; }
            // This stub converts a non-null value through Utilities.CoerceValue. CSLA's FieldData
            // only casts it to T, so a value of another type throws there.
            set { Value = value == null ? default(T) : (T)Utilities.CoerceValue(typeof(T), null, null, value); }
        }

        public virtual bool IsDirty
        {
            get { return _value is ITrackStatus child ? child.IsDirty : _isDirty; }
        }

        public virtual void MarkClean() { _isDirty = false; }

        bool ITrackStatus.IsValid { get { return !(_value is ITrackStatus c) || c.IsValid; } }
        bool ITrackStatus.IsSelfValid { get { return !(_value is ITrackStatus c) || c.IsSelfValid; } }
        bool ITrackStatus.IsSelfDirty { get { return IsDirty; } }
        bool ITrackStatus.IsDeleted { get { return _value is ITrackStatus c && c.IsDeleted; } }
        bool ITrackStatus.IsNew { get { return _value is ITrackStatus c && c.IsNew; } }
    }

    /// <summary>Holds the registered properties of each business type.</summary>
    internal static class PropertyInfoManager
    {
        private static readonly Dictionary<Type, List<IPropertyInfo>> _declared = new Dictionary<Type, List<IPropertyInfo>>();
        private static readonly Dictionary<Type, List<IPropertyInfo>> _consolidated = new Dictionary<Type, List<IPropertyInfo>>();

        public static P RegisterProperty<P>(Type objectType, P info) where P : IPropertyInfo
        {
            lock (_declared)
            {
                List<IPropertyInfo> list;
                if (!_declared.TryGetValue(objectType, out list))
                    _declared[objectType] = list = new List<IPropertyInfo>();
                if (list.Any(p => p.Name == info.Name))
                    throw new InvalidOperationException(string.Format("Property '{0}' is already registered for type {1}", info.Name, objectType));
                list.Add(info);
                _consolidated.Clear();
            }
            return info;
        }

        public static List<IPropertyInfo> GetConsolidatedList(Type objectType)
        {
            var chain = new List<Type>();
            for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
                FieldDataManager.ForceStaticFieldInit(t);
            lock (_declared)
            {
                List<IPropertyInfo> result;
                if (_consolidated.TryGetValue(objectType, out result))
                    return result;
                result = new List<IPropertyInfo>();
                foreach (Type t in chain)
                {
                    List<IPropertyInfo> list;
                    if (_declared.TryGetValue(t, out list))
                        result.AddRange(list.OrderBy(p => p.Name, StringComparer.Ordinal));
                }
                for (int i = 0; i < result.Count; i++)
                {
                    // A property shared by several types keeps the index of its declaring chain.
                    if (result[i].Index < 0)
                        result[i].Index = i;
                }
                _consolidated[objectType] = result;
                return result;
            }
        }
    }

    /// <summary>Values of the managed properties of one object.</summary>
    [Serializable]
    public class FieldDataManager : IUndoableObject
    {
        private readonly Type _businessObjectType;
        [NonSerialized] private List<IPropertyInfo> _properties;
        private Dictionary<string, IFieldData> _fieldData = new Dictionary<string, IFieldData>();
        private Stack<Dictionary<string, IFieldData>> _stateStack = new Stack<Dictionary<string, IFieldData>>();

        internal FieldDataManager(Type businessObjectType)
        {
            _businessObjectType = businessObjectType;
        }

        /// <summary>Runs the static initialisers of the type, so that its properties are registered.</summary>
        public static void ForceStaticFieldInit(Type type)
        {
            if (type != null && !type.ContainsGenericParameters)
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }

        public static List<IPropertyInfo> GetConsolidatedList(Type type)
        {
            return PropertyInfoManager.GetConsolidatedList(type);
        }

        public List<IPropertyInfo> GetRegisteredProperties()
        {
            if (_properties == null)
                _properties = PropertyInfoManager.GetConsolidatedList(_businessObjectType);
            return new List<IPropertyInfo>(_properties);
        }

        public bool HasFields
        {
            get { return GetRegisteredProperties().Count > 0; }
        }

        public bool FieldExists(IPropertyInfo propertyInfo)
        {
            return _fieldData.ContainsKey(propertyInfo.Name);
        }

        public IFieldData GetFieldData(IPropertyInfo propertyInfo)
        {
            IFieldData data;
            _fieldData.TryGetValue(propertyInfo.Name, out data);
            return data;
        }

        internal IFieldData GetOrCreateFieldData(IPropertyInfo propertyInfo)
        {
            IFieldData data;
            if (!_fieldData.TryGetValue(propertyInfo.Name, out data))
            {
                data = propertyInfo.NewFieldData(propertyInfo.Name);
                data.Value = propertyInfo.DefaultValue;
                data.MarkClean();
                _fieldData[propertyInfo.Name] = data;
            }
            return data;
        }

        internal void SetFieldData(IPropertyInfo propertyInfo, object value)
        {
            GetOrCreateFieldData(propertyInfo).Value = value;
        }

        internal void LoadFieldData(IPropertyInfo propertyInfo, object value)
        {
            IFieldData data = GetOrCreateFieldData(propertyInfo);
            data.Value = value;
            data.MarkClean();
        }

        internal void RemoveField(IPropertyInfo propertyInfo)
        {
            _fieldData.Remove(propertyInfo.Name);
        }

        public bool IsFieldDirty(IPropertyInfo propertyInfo)
        {
            IFieldData data = GetFieldData(propertyInfo);
            return data != null && data.IsDirty;
        }

        public List<object> GetChildren()
        {
            return _fieldData.Values.Select(d => d.Value)
                .Where(v => v is IEditableBusinessObject || v is IEditableCollection).ToList();
        }

        public bool IsDirty()
        {
            return _fieldData.Values.Any(d => d.IsDirty);
        }

        public bool IsValid()
        {
            return _fieldData.Values.All(d => !(d.Value is ITrackStatus) || ((ITrackStatus)d.Value).IsValid);
        }

        public void MarkClean()
        {
            foreach (IFieldData d in _fieldData.Values)
            {
                if (!(d.Value is ITrackStatus))
                    d.MarkClean();
            }
        }

        #region IUndoableObject

        public int EditLevel { get { return _stateStack.Count; } }

        /// <summary>
        /// parentEditLevel is ignored here, as in UndoChanges and AcceptChanges. CSLA compares it
        /// with the field manager's own edit level and throws an UndoException when they do not
        /// match.
        /// </summary>
        void IUndoableObject.CopyState(int parentEditLevel, bool parentBindingEdit)
        {
            var state = new Dictionary<string, IFieldData>();
            foreach (var entry in _fieldData)
            {
                if (entry.Value.Value is IUndoableObject child)
                    child.CopyState(EditLevel + 1, parentBindingEdit);
                var copy = (IFieldData)Activator.CreateInstance(entry.Value.GetType(), entry.Value.Name);
                CopyFieldData(entry.Value, copy);
                state[entry.Key] = copy;
            }
            _stateStack.Push(state);
        }

        private static void CopyFieldData(IFieldData from, IFieldData to)
        {
            // The whole field object is copied (value, dirty flag and any extra members).
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                              System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly)
                        f.SetValue(to, f.GetValue(from));
        }

        void IUndoableObject.UndoChanges(int parentEditLevel, bool parentBindingEdit)
        {
            if (_stateStack.Count == 0)
                return;
            _fieldData = _stateStack.Pop();
            foreach (IFieldData d in _fieldData.Values)
            {
                if (d.Value is IUndoableObject child)
                    while (child.EditLevel > EditLevel)
                        child.UndoChanges(child.EditLevel - 1, parentBindingEdit);
            }
        }

        void IUndoableObject.AcceptChanges(int parentEditLevel, bool parentBindingEdit)
        {
            if (_stateStack.Count == 0)
                return;
            _stateStack.Pop();
            foreach (IFieldData d in _fieldData.Values)
            {
                if (d.Value is IUndoableObject child)
                    while (child.EditLevel > EditLevel)
                        child.AcceptChanges(child.EditLevel - 1, parentBindingEdit);
            }
        }

        #endregion
    }
}
