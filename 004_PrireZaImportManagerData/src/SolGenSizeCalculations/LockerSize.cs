/*
 * Enumerates locker size choices; each member's value is its implicit int position in the list.
 */
using Wilson.ORMapper;
using PrireZa.ImportManager.Data.ItemRepository;
using PrireZa.ImportManager.Data.Interfaces;

namespace PrireZa.ImportManager.Data.SolGenSizeCalculations
{
    #region Locker Equipment Information

    public enum LockerSize
    {
        OneLocker,
        TwoLocker,
        ThreeLocker,
        FourLocker,
        /// <summary>
        /// The value here is 4, not 6, because there is no five-locker member, so the number is not
        /// a locker count.
        /// </summary>
        SixLocker
    }
    #endregion
}
