using System;
using System.ComponentModel;
using Csla.WORMapper.Util;
using DevExpress.Data;

namespace Csla.WORMapper
{
    public partial class PagedEditableRootListBase<T>
    {
        /// <summary>
        /// Saves the item in the row that holds it.
        /// </summary>
        public T SaveItem(T item)
        {
            return SaveItem(GetRowIndexByObjectReference(item));
        }

        /// <summary>
        /// Deletes the row's object from the database; the cached pages and the count are dropped,
        /// so the list reads the rows again.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (!AllowRemove)
                throw new NotSupportedException();
            T item = this[index];
            item.Delete();
            SaveItem(index);
            InvalidateCache(true);
            DoListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        /// <summary>
        /// Puts an object edited outside the list into the row with its key and saves it there;
        /// an object whose key is not in the loaded rows is saved on its own and the list reloaded.
        /// </summary>
        public IPrimaryKey ApplyEdit(IPrimaryKey obj)
        {
            int index = ((IListServer)this).GetRowIndexByKey(obj.GetPrimaryKeyValue());
            if (index >= 0)
            {
                this[index] = (T)obj;
                return SaveItem(index);
            }
            T saved = ((T)obj).Save();
            InvalidateCache(true);
            return saved;
        }
    }
}
