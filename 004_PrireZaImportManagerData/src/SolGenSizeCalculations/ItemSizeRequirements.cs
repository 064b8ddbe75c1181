using System;
using System.Collections.Generic;
using PrireZa.ImportManager.Data;

namespace PrireZa.ImportManager.Data.SolGenSizeCalculations
{
    /// <summary>
    /// The lockers an opportunity item needs per locker size: for each of its ProStock locker
    /// sizing rows (PSLockerSize names a LockerSize, PSMaxLockerCapacity the pieces one locker
    /// holds), the weekly replenishment divided by the capacity, rounded up. A size without a row,
    /// or a row whose PSLockerSize names no LockerSize, needs 0 lockers; of two rows of one size
    /// the one needing fewer lockers counts.
    /// </summary>
    public class ItemSizeRequirements
    {
        private OpportunityItem _oppItem;
        private Dictionary<LockerSize, int> _needed;

        public OpportunityItem OppItem
        {
            get { return _oppItem; }
            set { _oppItem = value; _needed = null; }
        }

        public int OneDoorLockersNeeded { get { return Needed(LockerSize.OneLocker); } }
        public int TwoDoorLockersNeeded { get { return Needed(LockerSize.TwoLocker); } }
        public int ThreeDoorLockersNeeded { get { return Needed(LockerSize.ThreeLocker); } }
        public int FourDoorLockersNeeded { get { return Needed(LockerSize.FourLocker); } }
        public int SixDoorLockersNeeded { get { return Needed(LockerSize.SixLocker); } }

        private int Needed(LockerSize size)
        {
            if (_needed == null)
            {
                _needed = new Dictionary<LockerSize, int>();
                int weekly = _oppItem.GetWeeklyReplenValue();
                foreach (OpportunityItemDetail detail in _oppItem.ProStockLockerSizingCollection)
                {
                    string name = Array.Find(Enum.GetNames(typeof(LockerSize)),
                        n => string.Equals(n, detail.PSLockerSize, StringComparison.OrdinalIgnoreCase));
                    if (name == null || detail.PSMaxLockerCapacity <= 0)
                        continue;
                    LockerSize detailSize = (LockerSize)Enum.Parse(typeof(LockerSize), name);
                    int lockers = (weekly + detail.PSMaxLockerCapacity - 1) / detail.PSMaxLockerCapacity;
                    int known;
                    if (!_needed.TryGetValue(detailSize, out known) || lockers < known)
                        _needed[detailSize] = lockers;
                }
            }
            int result;
            return _needed.TryGetValue(size, out result) ? result : 0;
        }
    }
}
