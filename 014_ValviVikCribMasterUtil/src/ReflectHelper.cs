/*
 * Reads and writes properties by name through reflection, either on an object's runtime type or on
 * a given type for static properties, and calls a GetPrimaryKeyValue method by name. Lookups that
 * find no property throw ArgumentException.
 */
using System;
using System.Reflection;

namespace ValviVik.CribMaster.Util
{
    public class ReflectHelper
    {
        public static object GetPropertyValue(object target, string property)
        {
            return GetPropertyValue(target, property, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
        }

        public static object GetPropertyValue(object target, string property, BindingFlags flags)
        {
            // Tries the given flags first, which default to public instance and case-insensitive.
            // If that fails it falls back to GetProperty with only the name, which matches public
            // instance or static properties by exact name.
            PropertyInfo pi = target.GetType().GetProperty(property, flags);
            if (pi == null)
                pi = target.GetType().GetProperty(property);
            if (pi != null)
            {
                return pi.GetValue(target, null);
            }
            else
                throw new ArgumentException("Invalid property name",property);
        }

        public static object GetPropertyValue(Type type, string property)
        {
            // FlattenHierarchy lets public static properties of base types be found, and the null
            // target reads a static value.
            PropertyInfo pi = type.GetProperty(property, BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
           
            if (pi != null)
            {
                return pi.GetValue(null, null);
            }
            else
                throw new ArgumentException(string.Format( "Invalid property name {0} for type {1}",property, type));
        }

        public static void SetPropertyValue(object target, string property, object newValue)
        {
            // The default flags omit IgnoreCase, but GetProperty retries case-insensitively when
            // the exact name is not found.
            SetPropertyValue(target, property, newValue, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
        }

        public static void SetPropertyValue(object target, string property, object newValue, BindingFlags flags)
        {
              Type type= target.GetType();
              SetPropertyValue(target, property, newValue, flags, type);
        }

        /// <summary>
        /// This overload takes the type to search separately from the target, so a caller can look
        /// the property up on a type other than the runtime type.
        /// </summary>
        public static void SetPropertyValue(object target, string property, object newValue, BindingFlags flags, Type type)
        {
            PropertyInfo pi = GetProperty(type, property, flags);
            if (pi != null)
            {
                pi.SetValue(target, newValue, null);
            }
            else
                throw new ArgumentException("Invalid property name", property);
        }

        public static PropertyInfo GetProperty(Type type, string property, BindingFlags flags)
        {
            PropertyInfo pi = type.GetProperty(property, flags);
            if( pi == null )
                pi = type.GetProperty(property, flags | BindingFlags.IgnoreCase);
            return pi;
        }

        public static object GetPrimaryKeyValue(object target)
        {
            // Invokes a public instance method named GetPrimaryKeyValue with no arguments, found
            // on the type or its bases.
            return target.GetType().InvokeMember("GetPrimaryKeyValue", BindingFlags.Instance|BindingFlags.Public |BindingFlags.FlattenHierarchy| BindingFlags.InvokeMethod, null, target, null);
        }
    }
}
