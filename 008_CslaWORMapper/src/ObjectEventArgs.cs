/*
 * Event arguments that carry a single object of type T, exposed read-only as EventObject.
 */
using System;

namespace Csla.WORMapper
{
    public class ObjectEventArgs<T> : EventArgs
    {
        private T _object;

        public ObjectEventArgs(T obj)
        {
            _object = obj;
        }

        public T EventObject { get { return _object; } }

    }
}
