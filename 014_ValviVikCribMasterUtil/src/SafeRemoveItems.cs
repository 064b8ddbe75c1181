/*
 * Removes from a collection every item the predicate selects, collecting the matches in a separate
 * list first so the collection is never modified while it is being enumerated.
 */
using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
    public static class SafeRemoveItems<T>
    {
        public delegate bool Decide(T item);

        public static void Execute(ICollection<T> collection, Decide decide)
        {
            List<T> _removeList = new List<T>();
            foreach (T t in collection)
            {
                if (decide(t))
                    _removeList.Add(t);
            }

            // Each Remove drops one occurrence, so an item that appears twice matches twice and is
            // removed twice.
            foreach (T t in _removeList)
            {
                collection.Remove(t);
            }
            _removeList.Clear();
        }
    }
}
