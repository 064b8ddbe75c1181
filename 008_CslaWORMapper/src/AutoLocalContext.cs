using System;
using System.Collections.Generic;
using Csla;

namespace Csla.WORMapper
{
    /// <summary>
    /// Automatically add and remove a local context item.
    /// Use the "using" code block to automatically remove the context
    /// at the end of the block.
    /// </summary>
    /// <typeparam name="T">Type of the object to store in localcache.</typeparam>
    public class AutoLocalContext<T> : IDisposable
    {
        string _name;

        /// <summary>
        /// Automatically removes this context at the end of a using block.
        /// </summary>
        /// <param name="value"></param>
        public AutoLocalContext(T value)
            : this(value, typeof(T).Name)
        {
        }

        /// <summary>
        /// Automatically removes this context at the end of a using block.
        /// </summary>
        /// <param name="value"></param>
        public AutoLocalContext(T value, string name)
        {
            _name = name;
            // Attach is virtual and called from the constructor. An override therefore runs before
            // a derived class's constructor body has set its own fields.
            Attach(value);
        }

        public static T GetCurrent() 
        {
            // The default key is the simple type name. Two types with the same Name in different
            // namespaces share one slot.
            return GetCurrent(typeof(T).Name);
        }

        public static T GetCurrent(string name)
        {

            // A missing or null entry yields default(T), such as null for reference types or 0 for
            // int.
            if (ApplicationContext.LocalContext[name] == null)
                return default(T);
            // The cast throws if another type stored a value under this name.
            return (T)ApplicationContext.LocalContext[name];
        }

        /// <summary>
        /// Name of the local context item.
        /// </summary>
        protected string Name
        {
            get { return _name; }
        }
        /// <summary>
        /// Attach the item to local context.
        /// </summary>
        /// <param name="value"></param>
        protected virtual void Attach(T value)
        {
            ApplicationContext.LocalContext[Name] = value;
        }
        /// <summary>
        /// Detaches the item from local context.
        /// </summary>
        protected virtual void Detach()
        {
            // Removes whatever is currently stored under the name, even if another instance
            // replaced this one's value.
            ApplicationContext.LocalContext.Remove(Name);
        }

        #region IDisposable Members

        /// <summary>
        /// Detaches the item from the context and cleans up.
        /// </summary>
        public void Dispose()
        {
            Detach();
            // Suppressing finalization keeps the finalizer from detaching a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor for object.
        /// </summary>
        ~AutoLocalContext()
        {
            // Exceptions are swallowed because an exception escaping a finalizer ends the process.
            try
            {
                Dispose();
            }
            catch { }
        }
        #endregion
    }
}
