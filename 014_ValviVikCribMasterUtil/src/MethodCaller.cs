/*
 * Finds a method by name on a type or one of its base types and calls it, either on an object or
 * statically. Each public entry point completes the caller's binding flags with Complete, looks
 * the method up with Find and calls it through Invoke. Invoke rethrows the called method's own
 * exception rather than the reflection wrapper. The CallMethod overloads throw
 * MissingMethodException when nothing matches, and the CallMethodIfImplemented overloads return
 * null instead. A null result therefore means either that no method was found or that the method
 * returned null or was void.
 */
using System;
using System.Reflection;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// Calls methods by name through reflection.
    /// </summary>
    public static class MethodCaller
    {
        /// <summary>
        /// When no visibility flag is given, both public and non-public members are searched, and
        /// when neither Static nor Instance is given, Instance is used; so BindingFlags.Static
        /// becomes Static, Public, NonPublic and FlattenHierarchy.
        /// </summary>
        private static BindingFlags Complete(BindingFlags flags)
        {
            if ((flags & (BindingFlags.Public | BindingFlags.NonPublic)) == 0)
                flags |= BindingFlags.Public | BindingFlags.NonPublic;
            if ((flags & (BindingFlags.Static | BindingFlags.Instance)) == 0)
                flags |= BindingFlags.Instance;
            return flags | BindingFlags.FlattenHierarchy;
        }

        private static MethodInfo Find(Type type, string methodName, BindingFlags flags, object[] args)
        {
            // Parameter types come from the arguments' runtime types, and a null argument counts
            // as object, so an exact match for a string parameter fails and the name-only lookup
            // below is needed.
            Type[] types = Array.ConvertAll(args ?? new object[0], a => a == null ? typeof(object) : a.GetType());
            MethodInfo method = null;
            // Each level is searched with DeclaredOnly, from the given type up its base types, so
            // a derived declaration wins over a base one, and private base methods, which lookup
            // on the derived type does not return, are still reached.
            for (Type t = type; t != null && method == null; t = t.BaseType)
            {
                try
                {
                    // The exact match by argument types comes first, then a lookup by name alone,
                    // which throws AmbiguousMatchException when that level declares several
                    // overloads of the name; catching it leaves method null so the loop moves on
                    // to the base type.
                    method = t.GetMethod(methodName, flags | BindingFlags.DeclaredOnly, null, types, null)
                             ?? t.GetMethod(methodName, flags | BindingFlags.DeclaredOnly);
                }
                catch (AmbiguousMatchException)
                {
                    method = null;
                }
            }
            return method;
        }

        private static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                // A null argument array becomes empty, so a parameterless method can be called
                // with none.
                return method.Invoke(target, args ?? new object[0]);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                // This rethrows the called method's own exception with its original stack trace;
                // the throw after it only ends the catch block, since this line always throws.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Calls the (static) method of the type; throws when it does not exist.
        /// </summary>
        public static object CallMethod(Type type, string methodName, BindingFlags flags, params object[] args)
        {
            MethodInfo method = Find(type, methodName, Complete(flags), args);
            if (method == null)
                throw new MissingMethodException(type.FullName, methodName);
            return Invoke(method, null, args);
        }

        /// <summary>
        /// Calls the object's method; throws when it does not exist.
        /// </summary>
        public static object CallMethod(object obj, string methodName, params object[] args)
        {
            // A null obj fails here with NullReferenceException, and only instance methods, public
            // or not, are searched.
            MethodInfo method = Find(obj.GetType(), methodName, Complete(BindingFlags.Instance), args);
            if (method == null)
                throw new MissingMethodException(obj.GetType().FullName, methodName);
            return Invoke(method, obj, args);
        }

        /// <summary>
        /// Calls the object's method when it has one; returns null otherwise.
        /// </summary>
        public static object CallMethodIfImplemented(object obj, string methodName, params object[] args)
        {
            // Unlike CallMethod, a null object gives null without any lookup.
            if (obj == null)
                return null;
            MethodInfo method = Find(obj.GetType(), methodName, Complete(BindingFlags.Instance), args);
            return method == null ? null : Invoke(method, obj, args);
        }

        /// <summary>
        /// Calls the type's (static) method when it has one; returns null otherwise.
        /// </summary>
        public static object CallMethodIfImplemented(Type type, string methodName, BindingFlags flags, params object[] args)
        {
            // For a null type, Find's loop never runs, so this returns null instead of throwing.
            MethodInfo method = Find(type, methodName, Complete(flags), args);
            return method == null ? null : Invoke(method, null, args);
        }
    }
}
