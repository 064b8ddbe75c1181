// Stand-in for CSLA .NET (Csla assembly): Csla.Utilities, attributes, ObjectCloner and
// Csla.Data.DataMapper.
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace Csla
{
    public enum CallType { Get, Let, Method, Set }

    public static class Utilities
    {
        /// <summary>Converts a value to the desired type (nullable, enum, string and IConvertible aware).</summary>
        public static object CoerceValue(Type desiredType, Type valueType, object oldValue, object value)
        {
            if (value == null || value == DBNull.Value)
                return desiredType.IsValueType && Nullable.GetUnderlyingType(desiredType) == null ? Activator.CreateInstance(desiredType) : null;
            if (desiredType.IsInstanceOfType(value))
                return value;
            Type target = Nullable.GetUnderlyingType(desiredType) ?? desiredType;
            if (target.IsEnum)
                return value is string s ? Enum.Parse(target, s) : Enum.ToObject(target, value);
            if (value is string str && str.Length == 0 && target != typeof(string))
                return target.IsValueType && desiredType == target ? Activator.CreateInstance(target) : null;
            if (target == typeof(Guid) && value is string g)
                return new Guid(g);
            TypeConverter converter = TypeDescriptor.GetConverter(target);
            if (!(value is IConvertible) && converter.CanConvertFrom(value.GetType()))
                return converter.ConvertFrom(value);
            return Convert.ChangeType(value, target);
        }

        public static D CoerceValue<D>(Type valueType, object oldValue, object value)
        {
            return (D)CoerceValue(typeof(D), valueType, oldValue, value);
        }

        /// <summary>Reads/writes a property or calls a method by name.</summary>
        public static object CallByName(object target, string methodName, CallType callType, params object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            switch (callType)
            {
                case CallType.Get:
                    return GetProperty(target.GetType(), methodName, flags).GetValue(target, null);
                case CallType.Let:
                case CallType.Set:
                    PropertyInfo p = GetProperty(target.GetType(), methodName, flags);
                    p.SetValue(target, CoerceValue(p.PropertyType, null, null, args[0]), null);
                    return null;
                default:
                    return target.GetType().GetMethod(methodName, flags).Invoke(target, args);
            }
        }

        private static PropertyInfo GetProperty(Type type, string name, BindingFlags flags)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (p != null)
                    return p;
            }
            throw new MissingMemberException(type.FullName, name);
        }

        /// <summary>The item type of a list type: the indexer's type, else the first generic argument.</summary>
        public static Type GetChildItemType(Type listType)
        {
            if (listType.IsArray)
                return listType.GetElementType();
            for (Type t = listType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType)
                {
                    Type def = t.GetGenericTypeDefinition();
                    if (def == typeof(System.Collections.Generic.List<>) || def == typeof(BindingList<>) ||
                        def == typeof(System.Collections.ObjectModel.Collection<>) || def == typeof(Core.ExtendedBindingList<>))
                        return t.GetGenericArguments()[0];
                }
            }
            var indexer = listType.GetProperty("Item", BindingFlags.Public | BindingFlags.Instance, null, null, new[] { typeof(int) }, null);
            if (indexer != null && indexer.PropertyType != typeof(object))
                return indexer.PropertyType;
            return null;
        }

        public static bool IsNumeric(object value)
        {
            return value != null && double.TryParse(value.ToString(), out _);
        }
    }

    /// <summary>Keeps a field out of n-level undo.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class NotUndoableAttribute : Attribute { }

    /// <summary>Marks a DataPortal_* method to run on the client (all calls run locally here).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RunLocalAttribute : Attribute { }
}

namespace Csla.Core
{
    /// <summary>Deep copy through binary serialization.</summary>
    public static class ObjectCloner
    {
        public static object Clone(object obj)
        {
            using (var buffer = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(buffer, obj);
                buffer.Position = 0;
                return formatter.Deserialize(buffer);
            }
        }
    }
}

namespace Csla.Serialization
{
    /// <summary>Serializes object graphs for the data portal.</summary>
    public interface ISerializationFormatter
    {
        void Serialize(Stream serializationStream, object graph);
        object Deserialize(Stream serializationStream);
    }

    /// <summary>Hands out the formatter the data portal uses (binary serialization).</summary>
    public static class SerializationFormatterFactory
    {
        private class BinaryFormatterWrapper : ISerializationFormatter
        {
            private readonly BinaryFormatter _formatter = new BinaryFormatter();
            public void Serialize(Stream serializationStream, object graph) { _formatter.Serialize(serializationStream, graph); }
            public object Deserialize(Stream serializationStream) { return _formatter.Deserialize(serializationStream); }
        }

        /// <summary>
        /// This stub always hands out the binary formatter, whatever the application's settings
        /// say, whereas CSLA .NET returns a NetDataContractSerializer wrapper when the
        /// application's settings ask for that formatter.
        /// </summary>
        public static ISerializationFormatter GetFormatter() { return new BinaryFormatterWrapper(); }
    }
}

namespace Csla.Data
{
    /// <summary>Copies property values between objects.</summary>
    public static class DataMapper
    {
        public static void Map(object source, object target, params string[] ignoreList)
        {
            Map(source, target, false, ignoreList);
        }

        public static void Map(object source, object target, bool suppressExceptions, params string[] ignoreList)
        {
            var ignore = new System.Collections.Generic.HashSet<string>(ignoreList ?? new string[0]);
            foreach (PropertyInfo sp in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (ignore.Contains(sp.Name) || !sp.CanRead || sp.GetIndexParameters().Length > 0)
                    continue;
                try
                {
                    PropertyInfo tp = target.GetType().GetProperty(sp.Name, BindingFlags.Public | BindingFlags.Instance);
                    if (tp == null || !tp.CanWrite)
                        continue;
                    tp.SetValue(target, Utilities.CoerceValue(tp.PropertyType, sp.PropertyType, null, sp.GetValue(source, null)), null);
                }
                catch (Exception ex)
                {
                    if (!suppressExceptions)
                        throw new ArgumentException(string.Format("Property copy failed ({0})", sp.Name), ex);
                }
            }
        }

        public static void Map(IDictionary source, object target, params string[] ignoreList)
        {
            foreach (DictionaryEntry entry in source)
            {
                string name = entry.Key.ToString();
                if (Array.IndexOf(ignoreList ?? new string[0], name) >= 0)
                    continue;
                PropertyInfo tp = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (tp != null && tp.CanWrite)
                    tp.SetValue(target, Utilities.CoerceValue(tp.PropertyType, null, null, entry.Value), null);
            }
        }
    }
}
