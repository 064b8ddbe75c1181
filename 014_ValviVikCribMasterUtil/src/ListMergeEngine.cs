/*
 * Merges two sequences that are sorted in the same order by walking both in lockstep, like the
 * merge step of a merge sort. The abstract base class drives the two enumerators. It asks derived
 * classes to compare the current pair and to handle matched and unmatched items, and the
 * AdvanceFlag each handler returns says which side steps forward. The three-parameter class
 * forwards every step to an IListMergeEngine provider and compares the keys' CompareTo results.
 * SimpleMergeEngine takes its lists, comparison and match callback through a static factory. Items
 * pair correctly only when both inputs are sorted consistently with Compare.
 */
using System;
using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
    // 1. Left associated generic types goes first
    // 2. abstract base class, left before right
    // 3. advanced virutal function, left before right
    public abstract class ListMergeEngine<L, R>
    {
        /// <summary>
        /// Marked as flags so that left | right can be returned to step both enumerators after one
        /// call.
        /// </summary>
        [Flags]
        public enum AdvanceFlag { left = 1, right = 2 }
        /// <summary>
        /// Same sign convention as CompareTo: negative means the left item sorts first and is
        /// unmatched, positive means the right item is, and zero means a match.
        /// </summary>
        protected abstract int Compare(L leftItem, R rightItem);
        protected abstract AdvanceFlag MatchedItem(L leftItem, R rightItem);
        virtual protected AdvanceFlag UnmatchedLeftItem(L leftItem)
        {
            return AdvanceFlag.left;
        }
        virtual protected AdvanceFlag UnmatchedRightItem(R rightItem)
        {
            return AdvanceFlag.right;
        }
        protected abstract IEnumerable<L> GetLeftList();
        protected abstract IEnumerable<R> GetRightList();

        /// <summary>
        /// Example with left keys 1,3,4 and right keys 2,3,5: 1&lt;2 reports left 1, 3&gt;2 reports
        /// right 2, 3==3 matches, 4&lt;5 reports left 4, then left is exhausted and the tail loop
        /// reports right 5.
        /// </summary>
        virtual public void DoMerge()
        {
            var ellist = GetLeftList().GetEnumerator();
            var errlist = GetRightList().GetEnumerator();

            Boolean el = ellist.MoveNext();
            Boolean er = errlist.MoveNext();

            // A handler whose flag lacks the bit for its side leaves that enumerator where it is,
            // so the same item is compared again on the next round.
            while (el && er)
            {
                int comp = Compare(ellist.Current, errlist.Current);
                if (comp < 0)
                {
                    if ((UnmatchedLeftItem(ellist.Current) & AdvanceFlag.left) != 0) el = ellist.MoveNext();
                }
                else if (comp > 0)
                {
                    if ((UnmatchedRightItem(errlist.Current) & AdvanceFlag.right) != 0) er = errlist.MoveNext();
                }
                else
                {
                    AdvanceFlag af = MatchedItem(ellist.Current, errlist.Current);
                    if ((af & AdvanceFlag.left) != 0) el = ellist.MoveNext();
                    if ((af & AdvanceFlag.right) != 0) er = errlist.MoveNext();
                }
            }

            // Once one side runs out, every remaining item on the other side is reported as
            // unmatched, and the returned flag is ignored here.
            while (el)
            {
                this.UnmatchedLeftItem(ellist.Current);
                el = ellist.MoveNext();
            }

            while (er)
            {
                this.UnmatchedRightItem(errlist.Current);
                er = errlist.MoveNext();
            }

        }
    }

    public class ListMergeEngine<L, R, K> : ListMergeEngine<L, R> where K : IComparable
    {
        private IListMergeEngine<L, R, K> _listProvider;
        public ListMergeEngine(IListMergeEngine<L, R, K> listProvider)
        {
            this._listProvider = listProvider;
        }
        /// <summary>
        /// Leaves _listProvider null, so a derived type built this way has to override every member
        /// below that reads it.
        /// </summary>
        protected ListMergeEngine()
        {
            this._listProvider = null;
        }
        
        /// <summary>
        /// Compares extracted keys, e.g. left key 5 against right key 7 gives a negative result, so
        /// the left item is reported unmatched.
        /// </summary>
        protected override int Compare(L leftItem, R rightItem)
        {
            return _listProvider.GetLeftItemKey(leftItem).CompareTo(_listProvider.GetRightItemKey(rightItem));
        }
        override protected AdvanceFlag UnmatchedLeftItem(L leftItem)
        {
            _listProvider.UnmatchedLeftItem(leftItem);
            return AdvanceFlag.left;
        }

        override protected AdvanceFlag UnmatchedRightItem(R rightItem)
        {
            _listProvider.UnmatchedRightItem(rightItem);
            return AdvanceFlag.right;
        }
        /// <summary>
        /// Always steps both sides, so pairing is one to one: with left keys 3,3 and right key 3,
        /// only the first left 3 is matched and the second is compared against the next right item.
        /// </summary>
        override protected AdvanceFlag MatchedItem(L leftItem, R rightItem)
        {
            _listProvider.MatchedItems(leftItem, rightItem);

            return AdvanceFlag.left | AdvanceFlag.right;
        }
        protected override IEnumerable<L> GetLeftList()
        {
            return _listProvider.LeftList;
        }

        protected override IEnumerable<R> GetRightList()
        {
            return _listProvider.RightList;
        }
    }
    
    /// <summary>
    /// a simple list merge class, it groups IEnumerable list together and matches items according to a compare delegate.
    /// </summary>
    public class SimpleMergeEngine<L, R> : ListMergeEngine<L, R>
    {
        public delegate void MatchFunc(L arg1, R arg2);
        private Func<L, R, int> compare = null;
        protected Func<L, R, int> Comparer
        {
            get
            {
                return compare;
            }
            set
            {
                compare = value;
            }
        }

        private MatchFunc m_Match = null;
        private MatchFunc Matcher
        {
            get
            {
                return m_Match;
            }
            set
            {
                m_Match = value;
            }
        }

        IEnumerable<L> mLeftList = null;
        protected IEnumerable<L> LeftList
        {
            get
            {
                return mLeftList;
            }
            set
            {
                mLeftList = value;
            }
        }

        IEnumerable<R> mRightList = null;
        protected IEnumerable<R> RightList
        {
            get
            {
                return mRightList;
            }
            set
            {
                mRightList = value;
            }
        }
        /// <summary>
        /// Builds an engine from the given arguments and runs the merge at once.
        /// </summary>
        public static void DoMerge(IEnumerable<L> leftList, IEnumerable<R> rightList, Func<L, R, int> compare, MatchFunc match)
        {
            var merger = CreateMergeEngine<SimpleMergeEngine<L, R>>(leftList, rightList, compare, match);
            merger.DoMerge();
        }
        public static SimpleMergeEngine<L, R> CreateMergeEngine(IEnumerable<L> leftList, IEnumerable<R> rightList, Func<L, R, int> compare, MatchFunc match)
        {
            return CreateMergeEngine<SimpleMergeEngine<L, R>>(leftList, rightList, compare, match);
        }
        /// <summary>
        /// The object initializer sets the private properties after construction, which is why T
        /// needs a parameterless constructor; T can be a subclass that overrides the handlers.
        /// </summary>
        public static T CreateMergeEngine<T>(IEnumerable<L> leftList, IEnumerable<R> rightList, Func<L, R, int> compare, MatchFunc match) where T : SimpleMergeEngine<L, R>, new()
        {
            return new T
            {
                LeftList = leftList,
                RightList = rightList,
                Comparer = compare,
                Matcher = match
            };
        }
        protected override IEnumerable<L> GetLeftList()
        {
            return this.LeftList;
        }

        protected override IEnumerable<R> GetRightList()
        {
            return this.RightList;
        }

        protected override int Compare(L leftItem, R rightItem)
        {
            return Comparer(leftItem, rightItem);
        }

        /// <summary>
        /// With the default both-sides flag, pairing is one to one. Setting it to left lets one
        /// right item match several equal left items: left 3a,3b and right 3 give match(3a,3) and
        /// match(3b,3), and the right 3 is then reported unmatched by the tail loop.
        /// </summary>
        AdvanceFlag _matchAdvanceFlag = AdvanceFlag.left | AdvanceFlag.right;
        public AdvanceFlag MatchAdvanceFlag
        {
            get { 
                return this._matchAdvanceFlag; 
            }
            set
            {
                this._matchAdvanceFlag = value;
            }
        }
        /// <summary>
        /// When no Matcher is set, a match only advances by the configured flag.
        /// </summary>
        protected override AdvanceFlag MatchedItem(L leftItem, R rightItem)
        {

            if (this.Matcher != null)
            {
                Matcher(leftItem, rightItem);
                return _matchAdvanceFlag;
            }
            else
                return _matchAdvanceFlag;
        }



    }
}
