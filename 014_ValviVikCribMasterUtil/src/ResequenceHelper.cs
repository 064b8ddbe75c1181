/*
 * Keeps the Sequence numbers of ISequence items consecutive and moves one item up or down by
 * trading numbers with its neighbour. Every operation copies the source into a new list, sorts it
 * with the comparison (by Sequence by default) and renumbers it from a start index. Moves
 * therefore change Sequence values without reordering the caller's collection. An instance stores
 * a source, a comparison and a start index so the same settings are reused.
 */
using System;
using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
    public class ResequenceHelper<T> where T: ISequence
    {
        private Comparison<T> _comparer = null;
        private int _nFirstIndex;
        private IList<T> _source;

        private ResequenceHelper(IList<T> source)
            : this(source, DefaultComparer, 1)
        {

        }

        private ResequenceHelper(IList<T> source, Comparison<T> comparer, int nFirstIndex)
        {
            _comparer = comparer;
            _nFirstIndex = nFirstIndex;
            _source = source;
        }

        public void MoveUp(T element)
        {
            MoveUp(_source, element, _nFirstIndex, _comparer);
        }

        public void MoveDown(T element)
        {
            MoveDown(_source, element, _nFirstIndex, _comparer);
        }

        public void Resequence()
        {
            // this will sort and resequence the collection
            GetSortedList(_source, true, _nFirstIndex, _comparer);
        }

        /// <summary>
        /// Orders by ascending Sequence, and equal numbers compare as 0.
        /// </summary>
        public static int DefaultComparer(T x, T y)
        {
            if (x.Sequence < y.Sequence) return -1;
            else if (x.Sequence > y.Sequence) return 1;
            else return 0;
        }

        public static List <T> GetSortedList(IList<T> source)
        {
            return GetSortedList(source, true);
        }

        public static List <T> GetSortedList(IList<T> source, bool bResequence)
        {
            return GetSortedList(source, bResequence, 1);
        }

        public static List<T> GetSortedList(IList<T> source, bool bResequence, int nStartIndex)
        {
            return GetSortedList(source, bResequence, nStartIndex, DefaultComparer);

        }

        public static List<T> GetSortedList(IList<T> source, bool bResequence, int nStartIndex, Comparison<T> compare)
        {
            // Sorting a copy leaves the order of the caller's list untouched.
            List<T> list = new List<T>(source);

            list.Sort(compare);

            if (bResequence)
                Resequence(list, nStartIndex);

            return list;
        }

        private static void  Resequence(List<T> source, int nStartIndex)
        {
            // Example: Sequence values 7, 3, 9 with start 1 sort to 3, 7, 9 and become 1, 2, 3.
            int nSequence = nStartIndex;
            foreach (T element in source)
            {
                element.Sequence = nSequence++;
            }
        }
        
        public static void MoveUp(IList<T> source, T element, int nStartIndex)
        {
            MoveUp(source, element, nStartIndex, DefaultComparer);
        }

        public static void MoveUp(IList<T> source, T element, int nStartIndex, Comparison<T> comparer)
        {
            // An item numbered 0 or less is left alone. Otherwise the list is renumbered first, so
            // the trade is always between consecutive numbers.
            if (element.Sequence > 0)
            {
                List<T> list = GetSortedList(source, true, nStartIndex, comparer);
                int nCurrentPos = list.IndexOf(element);

                if (nCurrentPos > 0)
                {
                    // Example with start 1: an item at 3 and its predecessor at 2 trade, giving
                    // the predecessor 3 and the item 2. An item in the first position does not
                    // move.
                    list[nCurrentPos - 1].Sequence++;
                    element.Sequence--;
                }
            }
        }

        public static void MoveDown(IList<T> source, T element, int nStartIndex)
        {
            MoveDown(source, element, nStartIndex, DefaultComparer);
        }

        public static void MoveDown(IList<T> source, T element, int nStartIndex, Comparison<T> comparer)
        {
            // After renumbering, the last position's number is Count - 1 + start. With 4 items
            // numbered from 1, an item at 4 does not move.
            List<T> list = GetSortedList(source, true, nStartIndex, comparer);
            if (element.Sequence < source.Count -1 + nStartIndex)
            {
                int nCurrentPos = list.IndexOf(element);

                // The neighbour in the next position drops by one and the item rises by one, so 2
                // and 3 become 3 and 2.
                if (nCurrentPos < source.Count - 1)
                {
                    list[nCurrentPos + 1].Sequence--;
                    element.Sequence++;
                }
            }
        }
    }
}
