using System.Collections.Generic;

namespace Csla.WORMapper
{
    /// <summary>
    /// WORMapperBusinessListBase checks its parent for this when a new row is added. newChild is
    /// not used when false is returned.
    /// </summary>
    public interface IChildFactory<T> where T: WORMapperBusinessBase<T>
    {
        /// <summary>
        /// Replaces normal CSLA function of CreateChild used when Add() is called.
        /// </summary>
        /// <returns>True if child was created.  Indicates not to create the child using the default function.</returns>
        bool CreateChild(IList<T> list, out T newChild);
    }
}
