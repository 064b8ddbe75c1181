/*
 * Collects reflection and serialization helpers. It builds property lookups that ignore case and
 * finds open generic types in a base-class chain. It also does BinaryFormatter round trips, where
 * Serialize fills a stream, Deserialize rewinds and reads it, and Clone chains the two into a deep
 * copy. It can walk the InnerException chain with a predicate to find the first exception that
 * fails a test.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ValviVik.CribMaster.Util
{
    public class TypeHelper
    {
        /// <summary>
        /// Maps each uppercased public instance property name to its PropertyInfo and skips
        /// properties marked [Browsable(false)]. It throws when the type has no public instance
        /// properties, or when two names differ only in case, such as "Name" and "NAME".
        /// </summary>
        public static Hashtable GetUpperCasePropertyTable(Type aType)
        {
            PropertyInfo[] aProps = null;
            aProps = aType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            if (aProps == null || aProps.Length == 0)
                throw new Exception("Class " + aType.Name + " has no bindable properties");
            // intial capicity is set to exactly the number of properties
            Hashtable aPropertiesTable = new Hashtable(aProps.Length);
            foreach (PropertyInfo aProp in aProps)
            {
                object[] attributes = aProp.GetCustomAttributes(typeof(BrowsableAttribute), true);
                if (attributes.Length > 0)
                {
                    BrowsableAttribute ba = attributes[0] as BrowsableAttribute;
                    if (ba != null && !ba.Browsable) continue;
                }


                string upper = aProp.Name.ToUpperInvariant();
                // Debug.Assert runs only in debug builds.
                Debug.Assert(!upper.Contains("CUSTOMFIELD"));
                if (aPropertiesTable.ContainsKey(upper))
                {
                    throw new Exception("Class " + aType.Name + " contains duplicate property " + aProp.Name);
                }
                aPropertiesTable.Add(upper, aProp);
            }

            return aPropertiesTable;
        }
        /// <summary>
        /// Returns the property name in its declared casing, e.g. "name" gives "Name", or null if
        /// there is no match. If the case-insensitive lookup is ambiguous, it falls back to an
        /// exact-case match.
        /// </summary>
        public static string GetCaseInsensitivePropertyName(Type type, string property)
        {
            PropertyInfo pr = null;
            try
            {
                pr = type.GetProperty(property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            }
            catch(AmbiguousMatchException)
            {
                pr = type.GetProperty(property, BindingFlags.Public | BindingFlags.Instance);
            }
            if (pr != null)
                return pr.Name;
            else
                return null;
        }

        /// <summary>
        /// Pass generic as an open definition such as typeof(List&lt;&gt;). toCheck itself is
        /// tested first, then each base class in turn, so both List&lt;int&gt; and a class derived
        /// from it return true. Interfaces are not examined.
        /// </summary>
        public static bool IsSubclassOfRawGeneric(Type generic, Type toCheck)
        {
            while (toCheck != null && toCheck != typeof(object))
            {
                var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur)
                {
                    return true;
                }
                toCheck = toCheck.BaseType;
            }
            return false;
        }

        public static Stream Serialize(object source)
        {
            IFormatter formatter = new BinaryFormatter();
            // The returned MemoryStream is left positioned at its end and belongs to the caller.
            Stream stream = new MemoryStream();
            formatter.Serialize(stream, source);
            return stream;
        }

        public static T Deserialize<T>(Stream stream)
        {
            IFormatter formatter = new BinaryFormatter();
            // The stream is rewound first, so a stream returned by Serialize can be passed in
            // directly.
            stream.Position = 0;
            return (T)formatter.Deserialize(stream);
        }

        public static T Clone<T>(object source)
        {
            // The whole object graph must be serializable. T must be compatible with the runtime
            // type of source, or the cast throws InvalidCastException.
            return Deserialize<T>(Serialize(source));
        }


        /// <summary>
        /// Serializes the whole object graph, so any failure in it gives false. The stream produced
        /// is discarded.
        /// </summary>
        public static bool CanSerialize(Object ex)
        {
            try
            {
                var stream = Serialize(ex);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsSerializable(Exception e, out Exception failed)
        {
            // Checks only that each exception type carries the [Serializable] flag, not that its
            // field values serialize. CanSerialize runs an actual serialization.
            return ValidateException(e, out failed, temp => temp.GetType().IsSerializable);
        }

        /// <summary>
        /// Follows the InnerException chain outward-in and stops at the first exception that decide
        /// rejects; that exception is returned in failed. A null e, or a chain where every
        /// exception passes, returns true with failed set to null.
        /// </summary>
        public static bool ValidateException(Exception e, out Exception failed, Func<Exception, bool> decide)
        {
            bool valid = true;
            Exception current = e;
            while (valid && current != null)
            {
                valid = decide(current);
                if (valid)
                    current = current.InnerException;
            }
            if (valid)
                failed = null;
            else
                failed = current;
            return valid;

        }

        public static bool IsSerializable(Exception e)
        {
            Exception failed;
            return IsSerializable(e, out failed);
        }
    }
}
