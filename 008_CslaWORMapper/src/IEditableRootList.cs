/*
 * A list of mapped business objects that can save one item, chosen by item or by index.
 */
using System.Collections.Generic;
using Csla.Core;

namespace Csla.WORMapper
{
    public interface IEditableRootList<T> : IList<T> where T : WORMapperBusinessBase<T>
    {
        T SaveItem(T item);
        T SaveItem(int index);
    }
}
