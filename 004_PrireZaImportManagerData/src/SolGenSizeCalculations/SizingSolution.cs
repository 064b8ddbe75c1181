using System.Collections.Generic;
using System.Linq;

namespace PrireZa.ImportManager.Data.SolGenSizeCalculations
{
    /// <summary>
    /// The lockers one opportunity item needs in one locker size.
    /// </summary>
    public class SizeRequirement
    {
        public int OppItemID { get; set; }
        public LockerSize SizeType { get; set; }
        public int LockersRequired { get; set; }
    }

    /// <summary>
    /// One choice of a locker size per item. Lockers of the same size share drawers: a drawer of
    /// an N-locker size holds N lockers, so LockerDrawers is the sum over the sizes of the lockers
    /// of that size divided by N, rounded up.
    /// </summary>
    public class SizingSolution
    {
        public List<SizeRequirement> Items { get; private set; }

        public SizingSolution()
        {
            Items = new List<SizeRequirement>();
        }

        /// <summary>Lockers of the size that fit in one drawer (OneLocker 1 ... SixLocker 6).</summary>
        public static int LockersPerDrawer(LockerSize size)
        {
            switch (size)
            {
                case LockerSize.OneLocker: return 1;
                case LockerSize.TwoLocker: return 2;
                case LockerSize.ThreeLocker: return 3;
                case LockerSize.FourLocker: return 4;
                default: return 6;
            }
        }

        public int LockerDrawers
        {
            get
            {
                return Items.GroupBy(x => x.SizeType)
                    .Sum(g => (g.Sum(x => x.LockersRequired) + LockersPerDrawer(g.Key) - 1) / LockersPerDrawer(g.Key));
            }
        }

        /// <summary>For example "2 x OneLocker (2 lockers), 1 x SixLocker (4 lockers)".</summary>
        public string SolutionDescription
        {
            get
            {
                return string.Join(", ", Items.GroupBy(x => x.SizeType).OrderBy(g => g.Key).Select(g =>
                {
                    int lockers = g.Sum(x => x.LockersRequired);
                    int drawers = (lockers + LockersPerDrawer(g.Key) - 1) / LockersPerDrawer(g.Key);
                    return string.Format("{0} x {1} ({2} lockers)", drawers, g.Key, lockers);
                }));
            }
        }
    }

    public static class CartesianProductExtension
    {
        /// <summary>
        /// Every way to pick one element from each sequence, in order: {a,b} x {c} gives [a,c], [b,c].
        /// </summary>
        public static IEnumerable<IEnumerable<T>> CartesianProduct<T>(this IEnumerable<IEnumerable<T>> sequences)
        {
            IEnumerable<IEnumerable<T>> result = new[] { Enumerable.Empty<T>() };
            foreach (IEnumerable<T> sequence in sequences)
            {
                IEnumerable<T> s = sequence;
                result = result.SelectMany(prefix => s, (prefix, item) => prefix.Concat(new[] { item })).ToList();
            }
            return result;
        }
    }
}
