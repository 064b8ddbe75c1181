/*
 * Declares a contract of read-write string properties for a user table row; it holds no logic, and
 * implementers supply the storage.
 */
using Wilson.ORMapper;

using PrireZa.ImportManager.Data.SolGenSizeCalculations;
using PrireZa.ImportManager.Data.ItemRepository;
using PrireZa.ImportManager.Data.Interfaces;

namespace PrireZa.ImportManager.Data.Util 
{
    public interface IUserTableData {
        #region public interface properties
        string AssetNo { get; set; }
        string Comments { get; set; }
        string DynamicFilterOption { get; set; }
        string ExcludeUnrestricted { get; set; }
        /// <summary>
        /// RecordID is a string here, while IRecordID declares an int RecordID, so a class
        /// implementing both must implement at least one of them explicitly.
        /// </summary>
        string RecordID { get; set; }
        string Id { get; set; }
        string LastYear { get; set; }
        string MonthlyRedFlag { get; set; }
        string MonthToDate { get; set; }
        string Name { get; set; }
        string UserInactive { get; set; }
        string WeeklyRedFlag { get; set; }
        string WeekToDate { get; set; }
        string YearlyRedFlag { get; set; }
        string YearToDate { get; set; }
        string UserSiteID { get; set; }
        string UserLocalID { get; set; }
        #endregion
    }
}
