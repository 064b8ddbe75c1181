/*
 * Validates imported user, employee and station records and turns their CSLA broken rules into a
 * nested dictionary, keyed first by record ID or crib bin and then by property name, with an ("Id"
 * or "CribBin", "Valid") entry when no error-level rule remains. Alongside this it parses strings
 * into nullable numbers and creates machine, pending item and opportunity item records from
 * imported DataTables. In the sales item import, the ref MatchingFlag decides whether rows are
 * matched against existing sales items before they are written, and it carries the match result
 * back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ImportUtilities = PrireZa.ImportManager.Data.Util.Utilities;

using Csla;
using Csla.Core;
using Csla.Validation;
using ValviVik.CribMaster.Data;
using PrireZa.ImportManager.Data;
using System.Collections;

namespace PrireZa.Web.Base.Util
{
    public partial class Utilities
    {
        /// <summary>
        /// Copies the pending User4 fields onto a newly created User4 data object and reports the
        /// broken rules that object holds after the assignments; the returned dictionary has
        /// exactly one outer entry, keyed by the copied ID.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> CheckRules(pUser4 obj, string JobID)
        {
            Dictionary<string, Dictionary<string, string>> userbrs = new Dictionary<string, Dictionary<string, string>>();

            ValviVik.CribMaster.Data.User4 da = ValviVik.CribMaster.Data.User4.Create();
            da.Id = obj.User4ID;
            da.Name = obj.Name;
            da.Comments = obj.Comments;
            da.MonthlyRedFlag = Convert.ToDecimal(obj.MonthlyRedFlag);
            da.YearlyRedFlag = Convert.ToDecimal(obj.YearlyRedFlag);
            da.WeeklyRedFlag = Convert.ToDecimal(obj.WeeklyRedFlag);
            da.UserLocalID = obj.UserLocalID;
            da.UserSiteID = obj.UserSiteID;

            // The inner dictionary is created before the check so both branches can add to it.
            userbrs[da.Id] = new Dictionary<string, string>();
            // If the object has only warning or information rules, the resolver still ends by
            // adding ("Id", "Valid").
            if (da.BrokenRulesCollection.Count > 0)
                ResolveBrokenUserXRules(userbrs, da.Id, da.BrokenRulesCollection);
            else
                userbrs[da.Id].Add("Id", "Valid");

            return userbrs;
        }
        /// <summary>
        /// Same steps as the User4 overload, applied to a pending User5 record and a User5 data
        /// object.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> CheckRules(pUser5 obj, string JobID)
        {
            Dictionary<string, Dictionary<string, string>> userbrs = new Dictionary<string, Dictionary<string, string>>();

            ValviVik.CribMaster.Data.User5 da = ValviVik.CribMaster.Data.User5.Create();
            da.Id = obj.User5ID;
            da.Name = obj.Name;
            da.Comments = obj.Comments;
            da.MonthlyRedFlag = Convert.ToDecimal(obj.MonthlyRedFlag);
            da.YearlyRedFlag = Convert.ToDecimal(obj.YearlyRedFlag);
            da.WeeklyRedFlag = Convert.ToDecimal(obj.WeeklyRedFlag);
            da.UserLocalID = obj.UserLocalID;
            da.UserSiteID = obj.UserSiteID;

            userbrs[da.Id] = new Dictionary<string, string>();
            if (da.BrokenRulesCollection.Count > 0)
                ResolveBrokenUserXRules(userbrs, da.Id, da.BrokenRulesCollection);
            else
                userbrs[da.Id].Add("Id", "Valid");

            return userbrs;
        }
        /// <summary>
        /// Same steps as the User4 overload, applied to a pending User6 record and a User6 data
        /// object.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> CheckRules(pUser6 obj, string JobID)
        {
            Dictionary<string, Dictionary<string, string>> userbrs = new Dictionary<string, Dictionary<string, string>>();

            ValviVik.CribMaster.Data.User6 da = ValviVik.CribMaster.Data.User6.Create();
            da.Id = obj.User6ID;
            da.Name = obj.Name;
            da.Comments = obj.Comments;
            da.MonthlyRedFlag = Convert.ToDecimal(obj.MonthlyRedFlag);
            da.YearlyRedFlag = Convert.ToDecimal(obj.YearlyRedFlag);
            da.WeeklyRedFlag = Convert.ToDecimal(obj.WeeklyRedFlag);
            da.UserLocalID = obj.UserLocalID;
            da.UserSiteID = obj.UserSiteID;

            userbrs[da.Id] = new Dictionary<string, string>();
            if (da.BrokenRulesCollection.Count > 0)
                ResolveBrokenUserXRules(userbrs, da.Id, da.BrokenRulesCollection);
            else
                userbrs[da.Id].Add("Id", "Valid");

            return userbrs;
        }

        /// <summary>
        /// Adds each Error-severity rule as (property, description) under userId and returns true
        /// when at least one was added, so true here means errors were found; Dictionary.Add throws
        /// if two error rules name the same property.
        /// </summary>
        private static bool ResolveBrokenUserXRules(Dictionary<string, Dictionary<string, string>> brs, string userId, BrokenRulesCollection brokeRules)
        {
            bool valid = false;
            if (brokeRules.Count > 0)
            {
                foreach (BrokenRule br in brokeRules)
                {
                    // Creates the inner dictionary on demand, so a caller does not have to create
                    // it first.
                    if (!brs.ContainsKey(userId))
                        brs[userId] = new Dictionary<string, string>();

                    // Warning and information rules are skipped and never reach the result.
                    if (br.Severity == RuleSeverity.Error)
                    {
                        brs[userId].Add(br.Property, br.Description);
                        valid = true;
                    }
                }
            }

            // For example, a collection holding a single Warning rule adds nothing in the loop, so
            // the entry receives ("Id", "Valid") and the method returns false.
            if (valid == false)
                brs[userId].Add("Id", "Valid");

            return valid;
        }
        /// <summary>
        /// Saves the station first, then looks up the pending station row with the same CribBin in
        /// this job and marks it Imported, so the pending row is only flagged after the save has
        /// returned.
        /// </summary>
        private static void SaveStationRecord(string JobId, STATION s)
        {
            s = s.Save();
            pStation ps = pStation.GetFirst("CribBin= {0} and JOBID = {1}", string.Empty, s.CribBin, JobId);
            ps.PendingRecStatusNo = (Byte)PendingRecStatuses.Imported;
            ps = ps.Save();
        }

        /// <summary>
        /// Same reporting as ResolveBrokenUserXRules, keyed by the employee Id, except that a
        /// broken User1 to User6 rule is ignored when a pending user record with that ID already
        /// exists in the same job.
        /// </summary>
        private static bool ResolveBrokenEmployeeRules(Dictionary<string, Dictionary<string, string>> brs, EMPLOYEE s, bool Importing, string JobID)
        {
            bool valid = false;
            foreach (BrokenRule br in s.BrokenRulesCollection)
            {
                if (!brs.ContainsKey(s.Id))
                    brs[s.Id] = new Dictionary<string, string>();


                bool isValidUsercreated = true;
                // The prefix test ignores case but the switch needs an exact match, so a property
                // such as "UserName" or "user1" reaches no case and its rule is still counted.
                if (br.Property.StartsWith("User", StringComparison.CurrentCultureIgnoreCase))
                {
                    switch (br.Property)
                    {
                        case "User1":
                            // A pending record found for this job sets the flag to false, so the
                            // rule is left out of the result.
                            isValidUsercreated = pUser1.GetFirst("User1ID= {0} and JOBID = {1}", string.Empty, s.User1, JobID) == null;
                            break;
                        case "User2":
                            isValidUsercreated = pUser2.GetFirst("User2ID= {0} and JOBID = {1}", string.Empty, s.User2, JobID) == null;
                            break;
                        case "User3":
                            isValidUsercreated = pUser3.GetFirst("User3ID= {0} and JOBID = {1}", string.Empty, s.User3, JobID) == null;
                            break;
                        case "User4":
                            isValidUsercreated = pUser4.GetFirst("User4ID= {0} and JOBID = {1}", string.Empty, s.User4, JobID) == null;
                            break;
                        case "User5":
                            isValidUsercreated = pUser5.GetFirst("User5ID= {0} and JOBID = {1}", string.Empty, s.User5, JobID) == null;
                            break;
                        case "User6":
                            isValidUsercreated = pUser6.GetFirst("User6ID= {0} and JOBID = {1}", string.Empty, s.User6, JobID) == null;
                            break;
                    }
                }

                // Example: an Error rule on "User3" whose s.User3 value has a pending pUser3 row
                // in JobID is dropped, while the same rule with no pending row is added and makes
                // the method return true.
                if (isValidUsercreated && br.Severity == RuleSeverity.Error)
                {
                    brs[s.Id].Add(br.Property, br.Description);
                    valid = true;
                }
            }

            if (valid == false)
                brs[s.Id].Add("Id", "Valid");

            return valid;
        }

        /// <summary>
        /// Reports a station's error rules keyed by CribBin, with two exceptions: a "Crib" rule is
        /// never reported, and a "PrimaryCribbin" rule is hidden outside an import when a pending
        /// station with that crib bin already exists.
        /// </summary>
        private static bool ResolveBrokenCribbinRules(Dictionary<string, Dictionary<string, string>> brs, STATION s, bool Importing, string JobID)
        {
            bool valid = false;
            foreach (BrokenRule br in s.BrokenRulesCollection)
            {
                if (!brs.ContainsKey(s.CribBin))
                    brs[s.CribBin] = new Dictionary<string, string>();

                bool isValidUsercreated = true;
                if (string.Compare(br.Property, "Crib", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Even when Importing is false, the "Crib" rule is suppressed; only the crib
                    // creation below depends on Importing.
                    isValidUsercreated = false;
                    if (Importing)
                    {
                        // During an import, a new Crib is created for the station's crib number
                        // and, when one exists, named after the machine with that crib number in
                        // this job.
                        Crib cc = Crib.Create();

                        cc.CribMember = s.Crib;

                        Machine m = Machine.GetFirst("JobID = {0} AND CribNumber = {1}", "", JobID, s.Crib);
                        if (m != null)
                            cc.Name = m.MachineName;

                        cc.Save();
                    }
                }
                if (string.Compare(br.Property, "PrimaryCribbin", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // This lookup filters on the crib bin only, not on JobID, so a pending station
                    // from any job counts.
                    if (pStation.GetFirst("Cribbin = {0}", "", s.PrimaryCribBin) != null)
                    {
                        isValidUsercreated = false;
                        if (Importing)
                        {
                            // During an import the rule is counted again, so it is only hidden for
                            // a non-import check.
                            isValidUsercreated = true;
                        }
                    }
                }
                if (isValidUsercreated && br.Severity == RuleSeverity.Error)
                {
                    brs[s.CribBin].Add(br.Property, br.Description);
                    valid = true;
                }
            }

            // Unlike the user and employee resolvers, the marker key here is "CribBin", not "Id".
            if (valid == false)
                brs[s.CribBin].Add("CribBin", "Valid");

            return valid;
        }


        /// <summary>
        /// Gets the Integer value if string is correct
        /// </summary>
        /// <param name="value"></param>
        /// <returns>Returns null if string val is incorrect</returns>
        private static int? GetIntegerValueFromString(string value)
        {
            try
            {
                // Null or empty input returns null without conversion; a FormatException or
                // OverflowException from Convert is caught below and also gives null.
                if (string.IsNullOrEmpty(value))
                    return null;
                else
                    return Convert.ToInt32(value);
            }
            catch
            { return null; }
        }
        /// <summary>
        /// Gets the decimal value if string is correct
        /// </summary>
        /// <param name="value"></param>
        /// <returns>Returns null if string val is incorrect</returns>
        private static decimal? GetDecimalValueFromString(string value)
        {
            try
            {
                // Example: "12.5" converts under the current culture, "abc" throws and yields
                // null, and "" yields null before any conversion.
                if (string.IsNullOrEmpty(value))
                    return null;
                else
                    return Convert.ToDecimal(value);
            }
            catch
            { return null; }
        }
        /// <summary>
        /// Gets the boolean value if string is correct
        /// </summary>
        /// <param name="value"></param>
        /// <returns>Returns null if string val is incorrect</returns>
        private static bool? GetBooleanValueFromString(string value)
        {
            try
            {
                // Convert.ToBoolean accepts only "True" or "False" in any case, with surrounding
                // white space allowed; "1" or "yes" throws and yields null.
                if (string.IsNullOrEmpty(value))
                    return null;
                else
                    return Convert.ToBoolean(value);
            }
            catch
            { return null; }
        }
        /// <summary>
        /// Gets the byte value if string is correct
        /// </summary>
        /// <param name="value"></param>
        /// <returns>Returns null if string val is incorrect</returns>
        private static byte? GetByteValueFromString(string value)
        {
            try
            {
                // Values outside 0 to 255 overflow, so "300" yields null and so does "-1".
                if (string.IsNullOrEmpty(value))
                    return null;
                else
                    return Convert.ToByte(value);
            }
            catch
            { return null; }
        }
        /// <summary>
        /// Gets the short value if string is correct
        /// </summary>
        /// <param name="value"></param>
        /// <returns>Returns null if string val is incorrect</returns>
        private static short? GetShortValueFromString(string value)
        {
            try
            {
                // Values outside -32768 to 32767 overflow and yield null.
                if (string.IsNullOrEmpty(value))
                    return null;
                else
                    return Convert.ToInt16(value);
            }
            catch
            { return null; }
        }
        /// <summary>
        /// Gets the integer value if string is correct
        /// </summary>
        /// <param name="value"></param>
        /// <returns>Returns null if string val is incorrect</returns>
        private static int? GetIntValueFromString(string value)
        {
            try
            {
                // Same parsing as GetIntegerValueFromString: empty gives null, and any text
                // Convert.ToInt32 rejects also gives null.
                if (string.IsNullOrEmpty(value))
                    return null;
                else
                    return Convert.ToInt32(value);
            }
            catch
            { return null; }
        }

        /// <summary>
        /// Maps each DataTable row to a pending item for the given machine with IssueType 1, then
        /// writes every item through CreatePendingRecord and counts the writes that return false in
        /// failed.
        /// </summary>
        public static void CreateProStockMachineItemRecord(Machine m, DataTable dt, out int failed)
        {
            failed = 0;
            IList list = null;
            if (dt != null)
            {
                // Column names must match exactly, because row.Field throws for an unknown column.
                list = (from row in dt.AsEnumerable()
                        select new pItem()
                        {
                            // A null Quantity becomes the empty string through Convert.ToString
                            // and gives 0; otherwise Convert.ToInt32 rounds to even, so 2.5
                            // becomes 2 and 3.5 becomes 4.
                            Description = row.Field<string>("Description"),
                            OrderNo = row.Field<string>("Order Number"),
                            OrderQty = string.IsNullOrEmpty(Convert.ToString(row.Field<double?>("Quantity"))) ? 0 : Convert.ToInt32(row.Field<double?>("Quantity")),
                            UnitPrice = row.Field<Double?>("Unit Price ($)"),
                            Comments = row.Field<string>("Comments"),
                            Unit = row.Field<string>("Unit"),
                            MachineID = m.MachineID,
                            IssueType = 1,
                            AccountNo = row.Field<string>("Account number"),
                            CostCenter = row.Field<string>("Cost centre")
                        }).ToList();
            }
            // A failed item does not stop the loop, so failed ends as the number of rejected rows
            // out of the whole table.
            foreach (var item in list)
                if (!ImportUtilities.CreatePendingRecord<pItem>(item))
                    failed++;
        }
        /// <summary>
        /// Same flow as CreateProStockMachineItemRecord, but it maps toolbox columns: location into
        /// CribBinNO, plus serial number and on-hand date.
        /// </summary>
        public static void CreateToolBoxMachineRecord(Machine m, DataTable dt, out int failed)
        {
            failed = 0;
            IList list = null;
            if (dt != null)
            {
                list = (from row in dt.AsEnumerable()
                        select new pItem()
                        {
                            Description = row.Field<string>("Description"),
                            CribBinNO = row.Field<string>("Toolbox Location"),
                            SerialNo = row.Field<string>("Serial Number"),
                            OnHandSince = row.Field<DateTime?>("On Hand Since"),
                            MachineID = m.MachineID,
                            AccountNo = row.Field<string>("Account number"),
                            CostCenter = row.Field<string>("Cost centre")
                        }).ToList();
            }
            foreach (var item in list)
                if (!ImportUtilities.CreatePendingRecord<pItem>(item))
                    failed++;
        }
        /// <summary>
        /// Builds a machine for one imported sheet: the name is the tab name with every "$"
        /// removed, so "Tools$" becomes "Tools", with status 0 and crib number 1.
        /// </summary>
        public static Machine CreateMachineRecord(int JobId, string tabName, byte? machineType)
        {
            Machine m = Machine.Create();

            m.MachineName = tabName.Replace("$", string.Empty);
            m.MachineType = machineType;
            m.ProcessingStatus = Convert.ToByte(0);
            m.JobID = JobId;
            m.CribNumber = 1;

            // An invalid machine is returned unsaved, so the caller gets back either the saved
            // instance or the original object with its broken rules.
            if (m.IsValid)
                m = m.Save();

            return m;
        }
        /// <summary>
        /// Imports all sales items from the opportunity file.
        /// </summary>
        /// <param name="dt">Datatable of SalesItems</param>
        public static void ImportSalesItem(DataTable dt, int OpportunityId, ref int importedrows, ref int MatchingFlag, string Status)
        {
            // Reads the opportunity first, because its UsageType chooses the column copied into
            // CurrentUsage for every row.
            IList list = null;
            Opportunity opportunity = Opportunity.Get(OpportunityId);
            string usgtypecolname = string.Empty;
            // UsageType selects the usage column read for every item. Any value other than 0, 1
            // or 2 leaves the name empty.
            switch (opportunity.UsageType)
            {
                case 0:
                    usgtypecolname = "Current Weekly Usage";
                    break;
                case 1:
                    usgtypecolname = "Current 1 Month Usage";
                    break;
                case 2:
                    usgtypecolname = "Current 12 Month Usage";
                    break;
            }
            if (dt != null)
            {
                // CurrentUsage is formatted with the invariant culture, and DefaultIssueQty turns
                // empty text into "0" while non-numeric text makes Convert.ToInt32 throw.
                list = (from row in dt.AsEnumerable()
                        select new PrireZa.ImportManager.Data.Manager.SalesItemData
                        {
                            ManufacturerName = row.Field<string>("Manufacturer"),
                            MfrPartNumber = row.Field<string>("Mfr Part Number"),
                            ItemDescription = row.Field<string>("Item Description"),
                            CustomerItemNumber = row.Field<string>("Customer's Item #"),
                            EndUserNumber = row.Field<string>("End-User Number"),
                            PSBinSize = row.Field<string>("PS Bin Size  (S, M, W, L)"),
                            TBCoilSize = row.Field<string>("TB Coil Size  (2, 3, 4, 6)"),
                            TBCoilSlot = row.Field<string>("TB Coil Slot  (1, 2, 3, 4)"),
                            PLLockerSize = row.Field<string>("PL Locker Size  (S, M, L)"),
                            PLMaxLockerCapacity = row.Field<string>("PL Max Locker Capacity"),
                            DefaultIssueType = row.Field<string>("Default Issue Type  (T, P, L)"),
                            DefaultIssueQty = (string.IsNullOrEmpty(row.Field<string>("Default Issue Quantity")) ? 0 : Convert.ToInt32(row.Field<string>("Default Issue Quantity"))).ToString(),
                            CurrentUsage = Convert.ToString(row[usgtypecolname], System.Globalization.CultureInfo.InvariantCulture)
                        }).ToList();
            }
            // The first mapped row is removed before anything is written, so it is never imported
            // or matched.
            list.RemoveAt(0);

            // A nonzero MatchingFlag sets both flags true, so every row that has a description and
            // a usage is written without matching; a zero flag turns matching on.
            int rowcount = 1;
            bool ContinueWriteIfFound = System.Convert.ToBoolean(MatchingFlag);
            bool retVal = false;
            bool isMatchingFlagIsZero = System.Convert.ToBoolean(MatchingFlag);
            foreach (PrireZa.ImportManager.Data.Manager.SalesItemData si in list)
            {
                // Rows lacking a description or usage are skipped and do not advance the row
                // count.
                if (!string.IsNullOrEmpty(si.ItemDescription) && !string.IsNullOrEmpty(si.CurrentUsage))
                {
                    // The check runs only while the ref flag is still 0. Once a size match sets it
                    // to 1, retVal stays true, so that row and every later row are skipped.
                    if (MatchingFlag == 0 && !isMatchingFlagIsZero)
                        retVal = CheckOpportunityItem(OpportunityId, si,ref MatchingFlag);
                    if (isMatchingFlagIsZero || !(ContinueWriteIfFound || retVal))
                    {
                        // Example of zero-flag mode: row A has no match and is written, row B
                        // already exists and is skipped, and row C matches on size, which sets
                        // MatchingFlag to 1 and skips C and everything after it.
                        CreateOpportunityItem(OpportunityId, si, Status);
                        ContinueWriteIfFound = false;
                        // The post-increment means importedrows equals the number of rows written,
                        // 1 then 2 then 3, and it is left unchanged if none are written.
                        importedrows = rowcount++;
                    }
                    if (ContinueWriteIfFound)
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Builds one opportunity item from the row, using 1 when PLMaxLockerCapacity is empty, and
        /// returns true when the item already exists for the opportunity or a sales item matches it
        /// with sizes. Only the size match sets matchingFlag to 1.
        /// </summary>
        private static bool CheckOpportunityItem(int OpportunityId,PrireZa.ImportManager.Data.Manager.SalesItemData item,ref int matchingFlag)
        {
            IList list = new List<OpportunityItem>();
            list.Add(new OpportunityItem
            {
                OpportunityID = OpportunityId,
                ManufacturerName = item.ManufacturerName,
                MfrPartNumber = item.MfrPartNumber,
                ItemDescription = item.ItemDescription,
                CustomerItemNumber = item.CustomerItemNumber,
                EndUserNumber = item.EndUserNumber,
                PSBinSize = item.PSBinSize,
                TBCoilSize = item.TBCoilSize,
                TBCoilSlot = item.TBCoilSlot,
                PLLockerSize = item.PLLockerSize,
                PLMaxLockerCapacity = string.IsNullOrEmpty(item.PLMaxLockerCapacity) ? 1 : Convert.ToInt32(item.PLMaxLockerCapacity),
                DefaultIssueType = item.DefaultIssueType,
                SalesItemID = 0,
                CurrentUsage = item.CurrentUsage,
                DefaultIssueQty = item.DefaultIssueQty
            });
            foreach (OpportunityItem oi in list)
            {
                // An existing item returns true without touching matchingFlag, so the caller skips
                // that row and checks the next row again.
                if (!OpportunityItem.OpportunityItemExists(oi, OpportunityId))
                {
                    pSalesItem psi = ImportUtilities.GetSalesItemMatch(oi, out salesitemstatus, out salesitemsizestatus, null);
                    if (salesitemsizestatus == 1) // 1: the sizes matched exactly as well (GetSalesItemMatch)
                    {
                        matchingFlag = 1;
                        return true;
                    }
                }

                else
                { return true; }
            }
            // Reached when there is no size match: the flag is reset to 0 so the caller keeps
            // matching and writes this row.
            matchingFlag = 0;
            return false;
        }

    }
}
