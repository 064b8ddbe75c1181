using System;
using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// Contract for pairing two lists by key: items whose keys match go to MatchedItems, the rest to
    /// the matching Unmatched callback.<para/>
    /// K is the key type, and it has to be comparable, so that two list can be sorted.
    /// L is the left side item type.
    /// R is the right side item type.
    /// Justification for this design: <para/>
    /// 1. Because no delegate allowed at here, so the interface style is best.<para/>
    /// 2. There's no any relation ship between key and left/right object, so extract the key method is a must.<para/>
    /// 3. We need freedom to manipulate the matched combination, typically—it does nothing, so make it abstract is enough.<para/>
    /// 4. no parameter in constructor wanted ,so it can be automatically initialized.<para/>
    /// 5. list will also be initialized by the method in the interface.
    /// </summary>
    public interface IListMergeEngine<L, R, K> where K : IComparable
    {
        /// <summary>
        /// The engine compares the left key against the right key with CompareTo on every
        /// comparison, so key extraction should be cheap.
        /// </summary>
        K GetLeftItemKey(L leftItem);
        K GetRightItemKey(R rightItem);
        /// <summary>
        /// Called once for each equal-key pair. Both lists advance afterwards.
        /// </summary>
        void MatchedItems(L leftItem, R rightItem);
        void UnmatchedLeftItem(L leftItem);
        void UnmatchedRightItem(R rightItem);

        /// <summary>
        /// Enumerated once per merge. Must be sorted ascending by GetLeftItemKey.
        /// </summary>
        IEnumerable<L> LeftList
        {
            get;
        }
        /// <summary>
        /// Enumerated once per merge. Must be sorted ascending by GetRightItemKey, using the same
        /// ordering as the left list.
        /// </summary>
        IEnumerable<R> RightList
        {
            get;
        }
    }

   
}
