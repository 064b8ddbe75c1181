/*
 * Copies one job's staged import rows from pending tables into the live tables. Update enlists a
 * local transaction context under the base class's database key. It then runs every per-table
 * import in a fixed order, or only the one named by ImportOneTable, and logs a completion event.
 * Each import loads the job's pending rows with status 0, 1 or null, finds or creates the matching
 * live record, copies the fields across and saves it on the local context. It then marks the
 * pending row Imported and saves that row on the caller's transaction. Station rows are the
 * exception: an invalid station is saved only if ResolveBrokenCribbinRules leaves no reportable
 * rule and a recheck then passes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Csla;
using Csla.Validation;
using Csla.WORMapper;
using Csla.Core;
using PrireZa.ImportManager.Data.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using Utilities = PrireZa.ImportManager.Data.Util.Utilities;



namespace PrireZa.ImportManager.Data
{
    [Serializable]
    public class ImportingObject : ValviVik.CribMaster.Data.Util.TransactionableObject<ImportingObject>
    {
        /// <summary>
        /// Starts every list empty, so the list properties return an empty list rather than null
        /// until a caller assigns one.
        /// </summary>
        protected ImportingObject()
        {
            _stationList = new List<pStation>();
            _employeeList =  new List<pEmployee>();
            _user1List = new List<pUser1>();
            _user2List =  new List<pUser2>();
            _user3List = new List<pUser3>();
            _user4List =  new List<pUser4>();
            _user5List =  new List<pUser5>();
            _user6List =  new List<pUser6>();
        }
        

        #region Attributes and SQL Constraints

        private List<pStation> _stationList;
        private List<pEmployee> _employeeList;

        private List<pUser1> _user1List;
        private List<pUser2> _user2List;
        private List<pUser3>  _user3List;
        private List<pUser4> _user4List;
        private List<pUser5> _user5List;
        private List<pUser6> _user6List;
        
        /// <summary>
        /// Backing field for ImportOneTable. Null or empty means Update imports all eight tables.
        /// </summary>
        private string gs;

        /// <summary>
        /// Registered with CSLA so JobId is stored through GetProperty/SetProperty rather than a
        /// plain field. It is 0 until set.
        /// </summary>
        private static PropertyInfo<Int32> JobIdProperty = RegisterProperty<Int32>(new PropertyInfo<Int32>("JobId"));

        protected override bool TokenRequired
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// When not empty, must exactly match one of Employee, Station or User1 to User6
        /// (case-sensitive). Any other value makes Update throw before any table is imported.
        /// </summary>
        public string ImportOneTable
        {
            get => gs;
            set => gs = value;
        }

        /// <summary>
        /// Each list setter stores the given reference as is, so the caller and this object share
        /// one list and null is accepted. The import path in Update reads none of these lists.
        /// </summary>
        public List<pStation> StationList
        {
            get
            {
                return _stationList;

            }
            set
            {
                _stationList = value;
            }
        }


        public List<pEmployee> EmployeeList
        {
            get
            {
                return _employeeList;
                     
            }
            set
            {
                _employeeList = value;
            }
        }

       
        public List<pUser1> User1List
        {
            get
            {
                return _user1List;
                   
            }
            set
            {
                _user1List = value;
            }
        }
        public List<pUser2> User2List
        {
            get
            {
                return _user2List;
              
            }
            set
            {
                _user2List = value;
            }
        }
        public List<pUser3> User3List
        {
            get
            {
                return _user3List;
               
            }
            set
            {
                _user3List = value;
            }
        }
        public List<pUser4> User4List
        {
            get
            {
                return _user4List;
              
            }
            set
            {
                _user4List = value;
            }
        }
        public List<pUser5> User5List
        {
            get
            {
                return _user5List;
                
            }
            set
            {
                _user5List = value;
            }
        }
        public List<pUser6> User6List
        {
            get
            {
                return _user6List;
                
            }
            set
            {
                _user6List = value;
            }
        }

        /// <summary>
        /// Fills the {0} placeholder of every pending-row query, so only that job's rows are
        /// imported. It is also written into the completion log entries.
        /// </summary>
        public Int32 JobId
        {
            get
            {
              return GetProperty<Int32>(JobIdProperty);
            }
            set
            {
                SetProperty(JobIdProperty, value);
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Update enlists with base.DatabaseKey, which calls the base class implementation rather
        /// than this override.
        /// </summary>
        protected override string DatabaseKey
        {
            get
            {
                
                return "Pending";
            }
        }

        public override void Update(TransactionContext transaction)
        {
            // Imports write live records through this enlisted context, while pending rows are
            // saved through the caller's transaction.
            var localTransaction =
                TransactionContext
                    .Enlist(base.DatabaseKey, transaction);
            if (string.IsNullOrEmpty(ImportOneTable))
            {
                // Full import order: User1 to User6, then stations, then employees. A throw from
                // any step stops the remaining ones and skips the log entry.
                User1Import(transaction, localTransaction);
                User2Import(transaction, localTransaction);
                User3Import(transaction, localTransaction);
                User4Import(transaction, localTransaction);
                User5Import(transaction, localTransaction);
                User6Import(transaction, localTransaction);
                STATIONImport(transaction, localTransaction);
                EMPLOYEEImport(transaction, localTransaction);
                EventLog.LogAnEvent("Import all records for Import Validator Job #{0} completed", EventLogTypes.Information,
                    "Import Validator", JobId.ToString(), JobId.ToString());
            }
            else
            {
                // A plain string switch, so matching is exact and case-sensitive: "station"
                // reaches the default and throws.
                switch (ImportOneTable)
                {
                    case "Employee":
                        EMPLOYEEImport(transaction, localTransaction);
                        break;
                    case "Station":
                        STATIONImport(transaction, localTransaction);
                        break;
                    case "User1":
                        User1Import(transaction, localTransaction);
                        break;
                    case "User2":
                        User2Import(transaction, localTransaction);
                        break;
                    case "User3":
                        User3Import(transaction, localTransaction);
                        break;
                    case "User4":
                        User4Import(transaction, localTransaction);
                        break;
                    case "User5":
                        User5Import(transaction, localTransaction);
                        break;
                    case "User6":
                        User6Import(transaction, localTransaction);
                        break;
                    default:
                        throw new InvalidOperationException("Invalid field value provided");
                }
                EventLog.LogAnEvent("Import {0} records for Import Validator Job #{1} completed", EventLogTypes.Information,
                    "Import Validator", JobId.ToString(), ImportOneTable, JobId.ToString());
            }
        }

        /// <summary>
        /// Same pattern as every User import. A live record found by the pending row's id is
        /// updated, otherwise a new one is created. In both cases the pending row is then marked
        /// Imported.
        /// </summary>
        private void User6Import(TransactionContext transaction, TransactionContext localTransaction)
        {
            // Selects this job's rows whose status is 1, 0 or null, ordered by User6Id. Rows
            // already at another status are not reprocessed.
            var opt6 =
                WORMapperBusinessBase<pUser6>
                    .GetEditableRootList(
                        "JobId={0} and (PendingRecStatusNo = 1 or PendingRecStatusNo = 0 or PendingRecStatusNo is null)",
                        "User6Id", JobId);
            for (var i = 0; i < opt6.Count; i++)
            {
                var orig = opt6[i];
                // Get is expected to return null when no live record has this id; a fresh record
                // is then created and filled by the copy below.
                var mod = ValviVik.CribMaster.Data.User6.Get(orig.User6ID)
                          ??
                          ValviVik.CribMaster.Data.User6.Create();
                Utilities.CopyUser6InfoData(orig, mod);
                // The live save comes before the pending row is marked. If it throws, the pending
                // row keeps its old status and is not saved.
                mod.Update(localTransaction);
                orig.PendingRecStatusNo = (int) PendingRecStatuses.Imported;
                orig.Update(transaction);
            }
        }

        private void User5Import(TransactionContext transaction, TransactionContext localTransaction)
        {
            // Same selection as the User6 import, keyed and ordered by User5Id.
            var opt6 =
                WORMapperBusinessBase<pUser5>
                    .GetEditableRootList(
                        "JobId={0} and (PendingRecStatusNo = 1 or PendingRecStatusNo = 0 or PendingRecStatusNo is null)",
                        "User5Id", JobId);
            for (var i = 0; i < opt6.Count; i++)
            {
                var orig = opt6[i];
                var mod = ValviVik.CribMaster.Data.User5.Get(orig.User5ID)
                          ??
                          ValviVik.CribMaster.Data.User5.Create();
                Utilities.CopyUser5InfoData(orig, mod);
                mod.Update(localTransaction);
                orig.PendingRecStatusNo = (int) PendingRecStatuses.Imported;
                orig.Update(transaction);
            }
        }

        private void User4Import(TransactionContext transaction, TransactionContext localTransaction)
        {
            // Same selection filter, ordered by User4Id, with the same copy-save-mark sequence per
            // row.
            var opt4 =
                WORMapperBusinessBase<pUser4>
                    .GetEditableRootList(
                        "JobId={0} and (PendingRecStatusNo = 1 or PendingRecStatusNo = 0 or PendingRecStatusNo is null)",
                        "User4Id", JobId);
            for (var i = 0; i < opt4.Count; i++)
            {
                var orig = opt4[i];
                var mod = ValviVik.CribMaster.Data.User4.Get(orig.User4ID)
                          ??
                          ValviVik.CribMaster.Data.User4.Create();
                Utilities.CopyUser4InfoData(orig, mod);
                mod.Update(localTransaction);
                orig.PendingRecStatusNo = (int) PendingRecStatuses.Imported;
                orig.Update(transaction);
            }
        }

        private void User3Import(TransactionContext transaction, TransactionContext localTransaction)
        {
            // Same selection filter, ordered by User3Id.
            var opt3 =
                WORMapperBusinessBase<pUser3>
                    .GetEditableRootList(
                        "JobId={0} and (PendingRecStatusNo = 1 or PendingRecStatusNo = 0 or PendingRecStatusNo is null)",
                        "User3Id", JobId);
            for (var i = 0; i < opt3.Count; i++)
            {
                var orig = opt3[i];
                var mod = ValviVik.CribMaster.Data.User3.Get(orig.User3ID)
                          ??
                          ValviVik.CribMaster.Data.User3.Create();
                Utilities.CopyUser3InfoData(orig, mod);
                mod.Update(localTransaction);
                orig.PendingRecStatusNo = (int) PendingRecStatuses.Imported;
                orig.Update(transaction);
            }

        }

        private void User2Import(TransactionContext transaction, TransactionContext localTransaction)
        {
            // Same selection filter, ordered by User2Id.
            var opt3 =
                WORMapperBusinessBase<pUser2>
                    .GetEditableRootList(
                        "JobId={0} and (PendingRecStatusNo = 1 or PendingRecStatusNo = 0 or PendingRecStatusNo is null)",
                        "User2Id", JobId);
            for (var i = 0; i < opt3.Count; i++)
            {
                var orig = opt3[i];
                var mod = ValviVik.CribMaster.Data.User2.Get(orig.User2ID)
                          ??
                          ValviVik.CribMaster.Data.User2.Create();
                Utilities.CopyUser2InfoData(orig, mod);
                mod.Update(localTransaction);
                orig.PendingRecStatusNo = (int) PendingRecStatuses.Imported;
                orig.Update(transaction);
            }
        }

        private void User1Import(TransactionContext transaction, TransactionContext localTransaction)
        {
            // Same selection filter, ordered by User1Id.
            var opt1 =
                WORMapperBusinessBase<pUser1>
                    .GetEditableRootList(
                        "JobId={0} and (PendingRecStatusNo = 1 or PendingRecStatusNo = 0 or PendingRecStatusNo is null)",
                        "User1Id", JobId);
            for (var i = 0; i < opt1.Count; i++)
            {
                var orig = opt1[i];
                var mod = ValviVik.CribMaster.Data.User1.Get(orig.User1ID)
                          ??
                          ValviVik.CribMaster.Data.User1.Create();
                Utilities.CopyUser1InfoData(orig, mod);
                mod.Update(localTransaction);
                orig.PendingRecStatusNo = (int) PendingRecStatuses.Imported;
                orig.Update(transaction);
            }
        }

        private void EMPLOYEEImport(TransactionContext transaction, TransactionContext localTransaction)
        {
            // Employees are ordered by EmpId and matched to live records by EmpId.
            var opt =
                WORMapperBusinessBase<pEmployee>
                    .GetEditableRootList(
                        "JobId={0} and (PendingRecStatusNo = 1 or PendingRecStatusNo = 0 or PendingRecStatusNo is null)",
                        "EmpId", JobId);
            for (var i = 0; i < opt.Count; i++)
            {
                var orig = opt[i];
                var mod = ValviVik.CribMaster.Data.EMPLOYEE.Get(orig.EmpId)
                          ??
                          ValviVik.CribMaster.Data.EMPLOYEE.Create();
                Utilities.CopyEmployeeData(orig, mod);
                mod.Update(localTransaction);
                orig.PendingRecStatusNo = (int) PendingRecStatuses.Imported;
                orig.Update(transaction);
            }
        }

        private void STATIONImport(TransactionContext transaction, TransactionContext localTransaction)
        {
            // Stations are ordered by BINTYPE then CRIBBIN, and matched to live stations by
            // CribBin.
            var opt =
                WORMapperBusinessBase<pStation>
                    .GetEditableRootList(
                        "JobId={0} and (PendingRecStatusNo = 1 or PendingRecStatusNo = 0 or PendingRecStatusNo is null)",
                        "BINTYPE, CRIBBIN", JobId);
            for (var i = 0; i < opt.Count; i++)
            {
                var orig = opt[i];
                var mod = ValviVik.CribMaster.Data.STATION.Get(orig.CribBin)
                          ??
                          ValviVik.CribMaster.Data.STATION.Create();
                Utilities.CopyStationData(orig, mod);
                 
                // Unlike the other imports, validity is checked before saving. An invalid station
                // is not saved directly.
                if (mod.IsValid)
                {
                    mod.Update(localTransaction);
                    orig.PendingRecStatusNo = (int) PendingRecStatuses.Imported;
                }
                else
                {
                    // Collects per-bin rule reports, but only the boolean result is used here. The
                    // dictionary is discarded after each row.
                    var rules = new Dictionary<string, Dictionary<string, string>>();
                    // False means no reportable broken rule remained. Side effects such as
                    // creating a missing Crib may have cleared the rule, so the rules are
                    // rechecked before a second validity test.
                    if (!ResolveBrokenCribbinRules(rules, mod, true, JobId.ToString()))
                    {
                        mod.RecheckRules();
                        if (mod.IsValid)
                        {
                            mod.Update(localTransaction);
                            orig.PendingRecStatusNo = (int) PendingRecStatuses.Imported;
                        }
                    }
                }

                // The pending row is saved in every case. If the station was not saved, its status
                // is unchanged, so the row is selected again on the next run.
                orig.Update(transaction);
            }
        }
        
        /// <summary>
        /// Walks the station's broken rules and records reportable ones in brs under the station's
        /// CribBin, keyed by property. It returns true if any rule was reportable. A Crib rule is
        /// never reported; when Importing, it instead creates and saves a Crib for s.Crib, named
        /// after the job's machine with that crib number if one exists. A PrimaryCribbin rule is
        /// hidden only when not importing and a pending station with that cribbin exists. Example:
        /// Crib plus one other rule, Importing true: the Crib is saved, the other rule is reported
        /// and true is returned, so the caller skips the save.
        /// </summary>
        private static bool ResolveBrokenCribbinRules(Dictionary<string, Dictionary<string, string>> brs, STATION s,
            bool Importing, string JobID)
        {
            var result = false;
            foreach (var br in s.BrokenRulesCollection)
            {
                // Creates the bin's entry on the first broken rule, so later lookups by s.CribBin
                // succeed.
                if (!brs.ContainsKey(s.CribBin))
                    brs[s.CribBin] = new Dictionary<string, string>();
                var include = true;

                // Property names are compared ordinal and case-insensitive, so "crib" and "CRIB"
                // both match.
                if (string.Compare(br.Property, "Crib", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    include = false;
                    if (Importing)
                    {
                        var tmpMachine = Crib.Create();
                        tmpMachine.CribMember = s.Crib;
                        var mtbMachine =
                            Machine.GetFirst("JobID = {0} AND CribNumber = {1}", "", JobID,
                                s.Crib);
                        if (mtbMachine != null)
                            tmpMachine.Name = mtbMachine.MachineName;
                        // Saved with its own Save call, not through either transaction context
                        // passed to the import.
                        tmpMachine.Save();
                    }
                }

                // When Importing is true, include ends up true on every path, so this rule is
                // always reported during import.
                if (string.Compare(br.Property, "PrimaryCribbin", StringComparison.OrdinalIgnoreCase) == 0)
                    if (pStation.GetFirst("Cribbin = {0}", "", s.PrimaryCribBin) != null)
                    {
                        include = false;
                        if (Importing)
                        {
                            // Reverses the exclusion just set, so during import an existing
                            // pending primary bin does not hide the rule.
                            include = true;
                        }
                    }

                if (include)
                {
                    // Only the first broken rule for a property is kept in the report for one bin.
                    if (!brs[s.CribBin].ContainsKey(br.Property))
                        brs[s.CribBin].Add(br.Property, br.Description);
                    // Set even when the property was already recorded, so a second rule on the
                    // same property still makes the result true.
                    result = true;
                }
            }

            // Reached with result false when every broken rule was a Crib rule or a hidden
            // PrimaryCribbin rule. The bin is then reported as valid.
            if (!result)
                brs[s.CribBin].Add("CribBin", "Valid");
            return result;
        }
        #endregion
    }
}
