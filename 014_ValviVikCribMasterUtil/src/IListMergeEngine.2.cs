using System.Collections.Generic;

namespace ValviVik.CribMaster.Util
{
  /// <summary>
  /// Contract for pairing two lists by key: items whose keys match go to MatchedItems, the rest to
  /// the matching Unmatched callback.
  /// </summary>
  public interface IListMergeEngine<L, R, K>
  {
    IEnumerable<L> LeftList { get; }
    IEnumerable<R> RightList { get; }

    K GetLeftItemKey(L leftItem);
    K GetRightItemKey(R rightItem);

    void UnmatchedLeftItem(L leftItem);
    void UnmatchedRightItem(R rightITem);
    void MatchedItems(L leftItem, R rightItem);
  }
}
