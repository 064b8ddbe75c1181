/*
 * Groups several stock-room operations: purging a bin, storing an employee's default dashboard,
 * find-and-replace over pending import rows, checking the pending import schema, restocking
 * satellite bins by transfer, and counting the serialized items of a crib. The transactional
 * classes register CSLA validation rules in AddBusinessRules and do their database writes in
 * Update, which receives the TransactionContext to work in. Stock write-offs go through
 * StockHelper.NewTrans and StockHelper.Post with a signed quantity. FindAndReplace runs inside a
 * command object that opens, commits or rolls back its own transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.WORMapper.Validation;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.BOL.Util;

namespace ValviVik.CribMaster.BOL.Managers.BinManager
{
    /// <summary>
    /// Purges a bin: its stock is written off (an ADJUS transaction to zero) and, with BinOption
    /// 1, the bin is deleted; its serials are taken out of the bin (SerialOption 0) or scrapped
    /// (SerialOption 1).
    /// </summary>
    [Serializable]
    public class BinPurgeObject : TransactionableObject<BinPurgeObject>
    {
        string _cribBin;
        string _reasonCode;

        protected BinPurgeObject()
        {
        }

        public string CribBin
        {
            get { return _cribBin; }
            set { SetProperty("CribBin", ref _cribBin, value); }
        }

        public string ReasonCode { get { return _reasonCode; } set { SetProperty("ReasonCode", ref _reasonCode, value); } }
        /// <summary>
        /// Only the value 1 deletes the bin in Update; any other value keeps the emptied bin.
        /// </summary>
        public int BinOption { get; set; }
        /// <summary>
        /// The value 1 scraps every serial of the bin; any other value sets them to Unassigned.
        /// </summary>
        public int SerialOption { get; set; }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(BinPurgeable, "CribBin");
            // Priority 1 orders this warning after the priority-0 BinPurgeable rule on the same
            // property.
            ValidationRules.AddRule(StockWarning, "CribBin", 1);
        }

        /// <summary>
        /// Checks run in order and the first failure is reported: the bin exists (an empty CribBin
        /// counts as missing without a lookup), no transfer names it as either source or
        /// destination, and nothing is checked out from it.
        /// </summary>
        static bool BinPurgeable(object target, RuleArgs e)
        {
            BinPurgeObject p = (BinPurgeObject)target;
            STATION st = string.IsNullOrEmpty(p.CribBin) ? null : WORMapperBusinessBase<STATION>.Get(p.CribBin);
            if (st == null)
                return StockHelper.RuleFails(e, string.Format("Crib bin '{0}' does not exist.", p.CribBin));
            if (WORMapperBusinessBase<Transfers>.Count("CRIBBINFROM={0} OR CRIBBINTO={0}", p.CribBin) > 0)
                return StockHelper.RuleFails(e, string.Format("Crib bin '{0}' has pending transfers.", p.CribBin));
            if (WORMapperBusinessBase<CHECKOUT>.Count("CRIBBIN={0}", p.CribBin) > 0)
                return StockHelper.RuleFails(e, string.Format("Items of crib bin '{0}' are checked out.", p.CribBin));
            return true;
        }

        /// <summary>
        /// Warning severity shows the message to the user, but under CSLA only Error-severity rules
        /// make the object invalid, so a bin that still holds stock can still be purged.
        /// </summary>
        static bool StockWarning(object target, RuleArgs e)
        {
            BinPurgeObject p = (BinPurgeObject)target;
            STATION st = string.IsNullOrEmpty(p.CribBin) ? null : WORMapperBusinessBase<STATION>.Get(p.CribBin);
            if (st != null && st.BinQuantity.GetValueOrDefault() != 0)
            {
                e.Severity = RuleSeverity.Warning;
                return StockHelper.RuleFails(e, string.Format("Crib bin '{0}' still holds {1}; the stock is written off.", p.CribBin, st.BinQuantity.GetValueOrDefault()));
            }
            return true;
        }

        /// <summary>
        /// Steps run in this order so the write-off posts against the bin while it still exists.
        /// Example: a bin holding 5 gets an ADJUS transaction of 5 posted with -5, leaving 0. A bin
        /// at -3 gets a transaction of -3 posted with +3, also leaving 0.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            STATION station = StockHelper.GetStation(_cribBin);
            int qty = station.BinQuantity.GetValueOrDefault();
            if (qty != 0)
            {
                TRANS trans = StockHelper.NewTrans(station, "ADJUS", qty);
                // A reason code is copied onto the transaction detail only when one was given.
                if (!string.IsNullOrEmpty(_reasonCode))
                    trans.NewOrMostRecentDetail.TransReasonCode = _reasonCode;
                StockHelper.Post(transaction, station, trans, -qty, null);
            }
            // Each serial in the bin is visited in SERIALID order and gets the same status, chosen
            // by SerialOption.
            foreach (ItemSerial serial in WORMapperBusinessBase<ItemSerial>.GetList("CRIBBIN={0}", "SERIALID", _cribBin))
                StockHelper.SetSerialStatus(transaction, serial.SerialID, SerialOption == 1 ? GaugeStatuses.Scrapped : GaugeStatuses.Unassigned, null, null);
            if (BinOption == 1)
                WORMapperBusinessBase<STATION>.Delete(transaction, (object)_cribBin);
        }
    }
}

namespace ValviVik.CribMaster.BOL.Managers.DashboardManager
{
    /// <summary>
    /// The dashboard each employee starts with (kept with the employee's dashboard settings).
    /// </summary>
    public class DashboardManager
    {
        /// <summary>
        /// An empty subclass that gives the dashboard settings their own type for
        /// BinaryImageDictionary.Get&lt;Settings&gt;.
        /// </summary>
        [Serializable]
        class Settings : BinaryImageDictionary
        {
        }

        public static string GetDefaultDashboard(string employeeId, out bool startPage)
        {
            Settings s = BinaryImageDictionary.Get<Settings>(BinaryImage.ImageSourceTypes.Dashboard, employeeId);
            // StartPage is true only when the stored value is a bool set to true; any other value,
            // including null, gives false.
            startPage = s["StartPage"] is bool && (bool)s["StartPage"];
            // A stored value that is not a string comes back as null.
            return s["DefaultDashboard"] as string;
        }

        public static void SetDefaultDashboard(string employeeId, string dashboard, bool useAsStartPage)
        {
            if (string.IsNullOrEmpty(employeeId))
                throw new ArgumentException("An employee is required.");
            // Existing settings are read first and only two keys are overwritten before saving, so
            // other entries in the dictionary are written back as loaded.
            Settings s = BinaryImageDictionary.Get<Settings>(BinaryImage.ImageSourceTypes.Dashboard, employeeId);
            s["DefaultDashboard"] = dashboard;
            s["StartPage"] = useAsStartPage;
            s.Save(BinaryImage.ImageSourceTypes.Dashboard, employeeId);
        }
    }
}

namespace ValviVik.CribMaster.BOL.Managers
{
    /// <summary>
    /// Find and replace in a column of the pending import data of a job.
    /// </summary>
    [Serializable]
    public class FindAndReplace : BusinessBase<FindAndReplace>
    {
        /// <summary>
        /// Runs the replacement; the result is the number of rows changed.
        /// </summary>
        [Serializable]
        public class FindReplaceCommand : CommandWithArg<int, FindReplaceCommand, FindAndReplace>
        {
            /// <summary>
            /// The public constructor lets the command be created without an argument.
            /// </summary>
            public FindReplaceCommand()
            {
            }

            protected override void DataPortal_Execute()
            {
                // When no database key is set, the command works against the "Pending" database.
                using (TransactionContext context = new TransactionContext(_databaseKey ?? "Pending"))
                {
                    context.BeginTrans();
                    try
                    {
                        // The replacement runs inside the transaction and commits only after every
                        // row is written. Any failure rolls back all rows and rethrows the
                        // exception to the caller.
                        _result = _arg.Replace(context);
                        context.Commit();
                    }
                    catch (Exception ex)
                    {
                        context.Rollback(ex);
                        throw;
                    }
                }
            }
        }

        protected FindAndReplace()
        {
        }

        public static object Create()
        {
            // DataPortal_Create is empty, so every option starts at its default: false flags, null
            // texts and a job filter of 0.
            return DataPortal.Create<FindAndReplace>();
        }

        /// <summary>
        /// The mapped data type; its table name and its first key field are looked up from the
        /// object-space mappings.
        /// </summary>
        public Type Table { get; set; }
        public DataColumnInfo Field { get; set; }
        public string FindText { get; set; }
        public string ReplaceText { get; set; }
        public bool MatchWholeField { get; set; }
        public bool MatchWholeWord { get; set; }
        public bool FirstOccurrence { get; set; }
        public bool CaseSensitive { get; set; }
        /// <summary>
        /// The JOBID that limits both reading and updating to the rows of one import job.
        /// </summary>
        public int DataManagerJobFilter { get; set; }

        protected override void DataPortal_Create()
        {
        }

        /// <summary>
        /// Reads the job's rows, replaces the text in the column and writes back the rows that
        /// changed (values as parameters).
        /// </summary>
        internal int Replace(TransactionContext context)
        {
            // FindText must be non-empty, but ReplaceText may be null.
            if (Table == null || Field == null || string.IsNullOrEmpty(FindText))
                throw new InvalidOperationException("A table, a column and the text to find are required.");
            string table = context.ObjectSpace.Context.Mappings[Table].Table;
            string column = Field.ColumnName;
            // Rows are identified by the first key field only, together with JOBID.
            string key = context.ObjectSpace.Context.Mappings[Table].KeyFields.First().Field;
            // The doubled braces survive string.Format as {0}, which stays a parameter placeholder
            // bound to the job ID. Table and column names are formatted into the text.
            System.Data.DataTable rows = SQLCommandDataTableParams.Execute(string.Format("SELECT {0}, {1} FROM {2} WHERE JOBID={{0}}", key, column, table), "Pending", DataManagerJobFilter);
            int changed = 0;
            foreach (System.Data.DataRow row in rows.Rows)
            {
                // A value that is not a string, such as DBNull, becomes null and the row is
                // skipped.
                string value = row[1] as string;
                string replaced = ReplaceIn(value);
                // Rows whose text does not change are not written, so the count covers changed
                // rows only.
                if (value == null || replaced == value)
                    continue;
                // Placeholders {0}, {1} and {2} bind the new text, the row key and the job ID. The
                // affected-row count of each update is added to the total.
                changed += context.ExecuteCommand(string.Format("UPDATE {0} SET {1}={{0}} WHERE {2}={{1}} AND JOBID={{2}}", table, column, key), replaced, row[0], DataManagerJobFilter);
            }
            return changed;
        }

        internal string ReplaceIn(string value)
        {
            if (value == null)
                return null;
            StringComparison cmp = CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // Whole-field mode compares the entire value using the chosen case rule. Example:
            // FindText "abc" with case-insensitive matching turns "ABC" into ReplaceText but
            // leaves "ABCD" unchanged.
            if (MatchWholeField)
                return string.Equals(value, FindText, cmp) ? ReplaceText : value;
            // Escaping makes FindText match literally, so characters such as "." or "(" are not
            // read as regex syntax.
            string pattern = System.Text.RegularExpressions.Regex.Escape(FindText);
            // \b anchors the match at word boundaries, so "bolt" does not match inside "bolts".
            if (MatchWholeWord)
                pattern = @"\b" + pattern + @"\b";
            var options = CaseSensitive ? System.Text.RegularExpressions.RegexOptions.None : System.Text.RegularExpressions.RegexOptions.IgnoreCase;
            var regex = new System.Text.RegularExpressions.Regex(pattern, options);
            // Doubling "$" keeps the replacement literal, so "$1" is inserted as typed and not
            // read as a group reference. Example: in "a-a-a", replacing "a" with "b" gives "b-a-a"
            // with FirstOccurrence set and "b-b-b" without it.
            return FirstOccurrence ? regex.Replace(value, (ReplaceText ?? string.Empty).Replace("$", "$$"), 1) : regex.Replace(value, (ReplaceText ?? string.Empty).Replace("$", "$$"));
        }
    }

    public static class PendingSchemaMatcher
    {
        /// <summary>
        /// True when a custom field of a base table is missing from the pending import tables.
        /// </summary>
        public static bool SchemaMatchRequired()
        {
            // Any exception, such as an unreachable Pending database, makes the method report
            // false.
            try
            {
                TransactionContext context = TransactionContext.GetTransactionContext("Pending");
                // Every DataDictionary entry is read. Entries without a base table are skipped,
                // and the first column missing from the pending tables returns true.
                foreach (DataDictionary field in WORMapperBusinessBase<DataDictionary>.GetList(string.Empty))
                    if (!string.IsNullOrEmpty(field.BaseTable) && !DataHelper.IsExistentField(context, field.BaseTable, field.ColumnName))
                        return true;
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }
    }
}

namespace ValviVik.CribMaster.BOL.ReferenceData
{
    /// <summary>
    /// Access of an employee to a site or crib.
    /// </summary>
    public enum AccessType : byte
    {
        None = 0,
        Primary = 1,
        Secondary = 2
    }
}

namespace ValviVik.CribMaster.BOL
{
    /// <summary>
    /// A satellite bin restocked from its stock-from bin: how much it needs now and how much to
    /// transfer. Saving writes the transfer.
    /// </summary>
    [Serializable]
    public class StationForBuddies : BusinessBase<StationForBuddies>, ISimpleTransaction
    {
        /// <summary>
        /// The wrapped bin; every read-only property reads from it directly.
        /// </summary>
        STATION _station;
        /// <summary>
        /// The quantity to transfer on the next save; null or zero means no transfer.
        /// </summary>
        int? _tsfQuantity;

        protected StationForBuddies()
        {
        }

        internal static StationForBuddies Create(STATION station)
        {
            // MarkAsChild ties saving to the owning list. MarkOld sets IsNew to false, so the
            // wrapper counts as an existing object rather than one to insert.
            StationForBuddies b = new StationForBuddies { _station = station };
            b.MarkAsChild();
            b.MarkOld();
            return b;
        }

        public string CribBin { get { return _station.CribBin; } }
        public string StockFromCribBin { get { return _station.StockFromCribBin; } }
        public string ItemNumber { get { return _station.Item; } }
        public int BinQuantity { get { return _station.BinQuantity.GetValueOrDefault(); } }

        /// <summary>
        /// What the bin needs to reach its maximum.
        /// </summary>
        public int OrderNowQuantity
        {
            get
            {
                // A stored OrderNowQuantity wins. Otherwise the value is maximum minus bin
                // quantity, floored at 0. Example: maximum 10 and 4 on hand give 6, while 12 on
                // hand gives 0.
                return _station.OrderNowQuantity ?? Math.Max(0, _station.Maximum.GetValueOrDefault() - _station.BinQuantity.GetValueOrDefault());
            }
        }

        public int? TsfQuantity { get { return _tsfQuantity; } set { SetProperty("TsfQuantity", ref _tsfQuantity, value); } }

        protected override object GetIdValue()
        {
            // The crib bin identifies the object, for example for equality within the list.
            return _station.CribBin;
        }

        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule(SourceValid, "TsfQuantity");
        }

        /// <summary>
        /// Only a positive transfer quantity is checked, because Update ignores zero, negative and
        /// null quantities.
        /// </summary>
        static bool SourceValid(object target, RuleArgs e)
        {
            StationForBuddies b = (StationForBuddies)target;
            if (b.TsfQuantity.GetValueOrDefault() <= 0)
                return true;
            if (string.IsNullOrEmpty(b.StockFromCribBin))
                return StockHelper.RuleFails(e, string.Format("Bin '{0}' has no bin it is stocked from.", b.CribBin));
            return true;
        }

        /// <summary>
        /// Writes a SatelliteStocking transfer request from the stock-from bin to this bin, ordered
        /// now by the current employee. No stock quantity is posted here.
        /// </summary>
        public void Update(TransactionContext transaction)
        {
            if (_tsfQuantity.GetValueOrDefault() <= 0)
                return;
            STATION from = StockHelper.GetStation(_station.StockFromCribBin);
            Transfers t = Transfers.Create();
            t.ItemNumber = _station.Item;
            t.CribBinFrom = from.CribBin;
            t.CribFrom = from.Crib;
            t.CribBinTo = _station.CribBin;
            t.CribTo = _station.Crib;
            t.Quantity = _tsfQuantity;
            t.TransferType = (int)Transfers.TransferTypes.SatelliteStocking;
            t.TransferStatus = (byte)Managers.TransferRequest.TransferStatuses.None;
            t.DateOrdered = StockHelper.Now;
            t.OrderingEmployee = StockHelper.CurrentEmployeeId;
            t.Update(transaction);
            // Clearing the quantity keeps a second save from writing a duplicate transfer.
            _tsfQuantity = null;
        }
    }

    /// <summary>
    /// The satellite bins to restock.
    /// </summary>
    [Serializable]
    public class StationForBuddiesList : TransactionalObjectBusinessList<StationForBuddiesList, StationForBuddies, STATION>
    {
        public StationForBuddiesList()
        {
        }

        public override StationForBuddies CreateChild(STATION source)
        {
            return StationForBuddies.Create(source);
        }
    }

    /// <summary>
    /// Counts the serials of a crib: each serial found is added to the count (a cycle count
    /// detail row); saving stamps the counted serials' last count date and closes the count.
    /// </summary>
    [Serializable]
    public class SerialItemCountObject : TransactionableObject<SerialItemCountObject>
    {
        /// <summary>
        /// The crib number that scopes both lists through STATION.CRIB.
        /// </summary>
        int _crib;
        WORMapperBusinessListBase<ItemSerial> _itemSerialList;
        WORMapperBusinessListBase<CycleCountDetail> _cycleCountDetailList;
        /// <summary>
        /// When null, ReferenceDate returns StockHelper.Now at each read, so rows added at
        /// different moments get different dates.
        /// </summary>
        DateTime? _referenceDate;

        protected SerialItemCountObject()
        {
        }

        public new static SerialItemCountObject Create()
        {
            // The new modifier hides the base Create and counts the current crib.
            return Create(ContextHelper.CurrentCrib.ToString());
        }

        public static SerialItemCountObject Create(string id)
        {
            int crib;
            // An ID that is not a number falls back to the current crib.
            if (!int.TryParse(id, out crib))
                crib = ContextHelper.CurrentCrib;
            SerialItemCountObject o = new SerialItemCountObject { _crib = crib };
            o.Load();
            return o;
        }

        /// <summary>
        /// Replaces both lists with fresh database reads, so any detail rows not yet saved are
        /// discarded.
        /// </summary>
        void Load()
        {
            _itemSerialList = WORMapperBusinessBase<ItemSerial>.GetList("CRIBBIN IN (SELECT CRIBBIN FROM STATION WHERE CRIB={0})", "SERIALID", _crib);
            _cycleCountDetailList = WORMapperBusinessBase<CycleCountDetail>.GetList("SERIALID IS NOT NULL AND CRIBBIN IN (SELECT CRIBBIN FROM STATION WHERE CRIB={0})", "SERIALID", _crib);
        }

        public int Crib { get { return _crib; } }
        public WORMapperBusinessListBase<ItemSerial> ItemSerialList { get { return _itemSerialList; } }
        public WORMapperBusinessListBase<CycleCountDetail> CycleCountDetailList { get { return _cycleCountDetailList; } }

        public DateTime ReferenceDate
        {
            get { return _referenceDate ?? StockHelper.Now; }
            set { _referenceDate = value; }
        }

        public bool InCountedList(string serialId)
        {
            // Serial IDs are compared without regard to case.
            return _cycleCountDetailList.Any(d => string.Equals(d.SerialID, serialId, StringComparison.OrdinalIgnoreCase));
        }

        public IList<ItemSerial> CountedItems
        {
            // CountedItems and UncountedItems split the loaded serial list. A count row whose
            // serial is not in that list appears in neither.
            get { return _itemSerialList.Where(s => InCountedList(s.SerialID)).ToList(); }
        }

        public IList<ItemSerial> UncountedItems
        {
            get { return _itemSerialList.Where(s => !InCountedList(s.SerialID)).ToList(); }
        }

        /// <summary>
        /// This counts detail rows, which can differ from CountedItems.Count.
        /// </summary>
        public int TotalCounted { get { return _cycleCountDetailList.Count; } }

        public void AddSerialId(ItemSerial serial)
        {
            // Null and already-counted serials are ignored, so counting is idempotent.
            if (serial == null || InCountedList(serial.SerialID))
                return;
            // A serial scanned here but not loaded, for example one recorded in another crib's
            // bin, joins the serial list so it shows as counted.
            if (!_itemSerialList.Any(s => string.Equals(s.SerialID, serial.SerialID, StringComparison.OrdinalIgnoreCase)))
                _itemSerialList.Add(serial);
            // The first serial counted in a bin starts the bin's count (its count sheet line).
            if (serial.Station != null && serial.Station.GetCycleCountStatisticsObject(true) != null && !_cycleCountDetailList.Any(d => string.Equals(d.CribBin, serial.CribBin, StringComparison.OrdinalIgnoreCase)))
                CycleCountDetail.InitForSerialItemCount(serial.Station);
            CycleCountDetail detail = _cycleCountDetailList.AddNew();
            detail.SerialID = serial.SerialID;
            detail.CribBin = serial.CribBin;
            // The row takes ReferenceDate at the moment it is added.
            detail.DateCounted = ReferenceDate;
            // MarkDirty is needed because the list changes alone do not mark this object as
            // changed.
            MarkDirty();
        }

        /// <summary>
        /// Counts a serial by its ID; null when no such serial exists (or it is counted already).
        /// </summary>
        public ItemSerial AddSerialId(string serialId)
        {
            if (string.IsNullOrEmpty(serialId) || InCountedList(serialId))
                return null;
            // The loaded list is searched first and the database only on a miss. A serial unknown
            // to both ends as AddSerialId(null), which does nothing, so null is returned.
            ItemSerial serial = _itemSerialList.FirstOrDefault(s => string.Equals(s.SerialID, serialId, StringComparison.OrdinalIgnoreCase))
                ?? WORMapperBusinessBase<ItemSerial>.Get(serialId);
            AddSerialId(serial);
            return serial;
        }

        public ItemSerial AddByAltScanCode(string code)
        {
            // The first serial with that alternate scan code is used.
            ItemSerial serial = string.IsNullOrEmpty(code) ? null : WORMapperBusinessBase<ItemSerial>.GetFirst("ALTSCANCODE={0}", string.Empty, code);
            if (serial == null || InCountedList(serial.SerialID))
                return null;
            AddSerialId(serial);
            return serial;
        }

        public void RemoveSerialId(ItemSerial serial)
        {
            // By position: unsaved lines share one key, and Remove would take off the first of them.
            int index = serial == null ? -1 : _cycleCountDetailList.ToList().FindIndex(d => string.Equals(d.SerialID, serial.SerialID, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
                _cycleCountDetailList.RemoveAt(index);
            // The object is marked dirty even when no row matched.
            MarkDirty();
        }

        public void RemoveAllSerialIds()
        {
            // The list is copied first because removing items while enumerating the live list
            // would fail.
            foreach (CycleCountDetail d in _cycleCountDetailList.ToList())
                _cycleCountDetailList.Remove(d);
            MarkDirty();
        }

        /// <summary>
        /// Keeps the count so far (the counted serials) to go on later.
        /// </summary>
        public SerialItemCountObject PersistSerialIDList()
        {
            // Returns the same object so the call can be chained.
            PersistCycleCountDetailList();
            return this;
        }

        public void PersistCycleCountDetailList()
        {
            _cycleCountDetailList.Save();
            // Reloading after Save brings back the stored rows as saved (IsNew false), which is
            // what lets Update delete them later.
            Load();
        }

        /// <summary>
        /// Closes the count: the counted serials get their last count date, and the count rows go.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            foreach (CycleCountDetail d in _cycleCountDetailList.Where(x => !x.IsNew))
                WORMapperBusinessBase<CycleCountDetail>.Delete(transaction, (object)d.CycleCountDetailNo);
            foreach (ItemSerial serial in CountedItems)
            {
                ItemSerial row = WORMapperBusinessBase<ItemSerial>.Get(serial.SerialID);
                if (row == null)
                    continue;
                row.DateLastCount = ReferenceDate;
                row.Update(transaction);
            }
            // Reloading leaves the object showing the state after the count is closed.
            Load();
        }
    }
}
