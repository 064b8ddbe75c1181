/*
 * Moves staged import data for employees, crib bins and six user-defined lookup lists into pending
 * records, then turns pending employee XML into EMPLOYEE objects that are either saved or checked
 * against their business rules. ImportPendingData picks an Import*Data method by an object-type
 * string. Each of those methods maps rows from a DataTable or, when none is given, from the shared
 * XmlHelper.xmlfile document, and hands every record to CreatePendingRecord while counting
 * rejections. CreateCribMasterRecord sends the same type strings to CreateCribMaster* methods,
 * which fill one shared dictionary of per-record results keyed by record Id and report good and
 * bad counts.
 */
using System;
using System.Collections;
using System.Xml.Linq;
using System.Data;
using System.Text;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using system = System.Data.SqlClient;

using ValviVik.CribMaster.Localization;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.NameValueLists;
using Microsoft.Win32;
using Csla;
using Csla.WORMapper;

using PrireZa.ImportManager.Data.Util;
using PrireZa.ImportManager.Data;

using PrireZa.ImportManager.Data.Manager;

using Csla.Core;
using System.Web.Mvc;
using System.Xml.Serialization;

using DevExpress.Data.Filtering;
using System.Net.NetworkInformation;
using System.Net.Sockets;

using PrireZa.Web.Base.Util.Helper;
using System.Data.SqlClient;

namespace PrireZa.Web.Base.Util
{
    public partial class Utilities
    {
        private static PrireZa.ImportManager.Data.SalesItemStatuses salesitemstatus;
        private const string NA = "N/A";

        #region ImportXMLData
        /// <summary>
        /// Chooses the import method from ObjectType and builds a localized summary from its
        /// counts. An ObjectType that matches no case leaves both counts at 0, so the message
        /// reports zero records uploaded and has no failure part. For example, 10 XML items with 2
        /// rejected give the uploaded message for 10 followed by the failure message for 2.
        /// </summary>
        public static string ImportPendingData(string ObjectType, string SiteID, int JobID)
        {
            // Because dt is null here, every Import*Data call below takes its XML branch and reads
            // from XmlHelper.xmlfile, not from a table.
            DataTable dt = null;  //Test purpose
            // The out parameter failed must have a value even when no case runs, so both counters
            // start at 0 and the message is still built.
            int importCount = 0;
            int failed = 0;

            switch (ObjectType)
            {
                case "pEmployee":
                    importCount = Utilities.ImportEmployeeData(SiteID, JobID, dt, out failed);
                    break;
                case "pStation":
                    importCount = Utilities.ImportStationData(SiteID, JobID, dt, out failed);
                    break;
                case "pUser1":
                    importCount = Utilities.ImportUser1Data(SiteID, JobID, dt, out failed);
                    break;
                case "pUser2":
                    importCount = Utilities.ImportUser2Data(SiteID, JobID, dt, out failed);
                    break;
                case "pUser3":
                    importCount = Utilities.ImportUser3Data(SiteID, JobID, dt, out failed);
                    break;
                case "pUser4":
                    importCount = Utilities.ImportUser4Data(SiteID, JobID, dt, out failed);
                    break;
                case "pUser5":
                    importCount = Utilities.ImportUser5Data(SiteID, JobID, dt, out failed);
                    break;
                case "pUser6":
                    importCount = Utilities.ImportUser6Data(SiteID, JobID, dt, out failed);
                    break;
            }

            StringBuilder message = new StringBuilder();
            // The localized resource is used as a format string, so its {0} placeholder receives
            // the total number of records read, including any that later failed.
            message.Append(string.Format(MultiLanguageHelper.Localize("_0_records_uploaded"), importCount));
            // The failure sentence is added only when at least one CreatePendingRecord call
            // returned false.
            if (failed > 0) message.Append(string.Format(MultiLanguageHelper.Localize("_0_records_FAILED_See_log_file_for_details"), failed));

            return message.ToString();
        }

        /// <summary>
        /// Builds one pEmployee per source row, tagged with JobId, and writes each row as a pending
        /// record. The return value counts every row read, not only the ones that were stored, and
        /// failed counts the rows that CreatePendingRecord refused. So with 5 rows and 1 refusal,
        /// the method returns 5 and failed is 1.
        /// </summary>
        public static int ImportEmployeeData(string SiteID, int JobId, DataTable dt, out int failed)
        {
            IList recs;
            failed = 0;

            recs = null;
            // A non-null table takes priority over the XML document. Field<string> gives null for
            // a DBNull cell and throws if a named column is absent, so the table must contain all
            // fifteen columns.
            if (dt != null)
            {
                recs = dt.AsEnumerable()
                    .Select((DataRow r) => new pEmployee
                    {
                        JobID = JobId,
                        EmpId = r.Field<string>("EMPID"),
                        LastName = r.Field<string>("LASTNAME"),
                        FirstName = r.Field<string>("FIRSTNAME"),
                        EmployeePassword = r.Field<string>("EMPLOYEEPASSWORD"),
                        Name = r.Field<string>("NAME"),
                        User1 = r.Field<string>("USER1"),
                        User2 = r.Field<string>("USER2"),
                        User3 = r.Field<string>("USER3"),
                        User4 = r.Field<string>("USER4"),
                        User5 = r.Field<string>("USER5"),
                        User6 = r.Field<string>("USER6"),
                        EmployeeLocalID = r.Field<string>("EMPLOYEELOCALID"),
                        EmployeeSiteID = r.Field<string>("EMPLOYEESITEID"),
                        EmployeeAccessLevel = r.Field<string>("EMPLOYEEACCESSLEVEL"),
                    })
                    .ToList();
            }
            else
            {
                // Each Item element in the shared document becomes one record. Element returns
                // null for a missing child, and reading .Value on that null throws, so every Item
                // must carry all of these tags or the whole list fails before anything is written.
                recs = XmlHelper.xmlfile
                     .Descendants("Item")
                     .Select((XElement x) => new pEmployee
                     {
                         JobID = JobId,
                         EmpId = x.Element("EMPID").Value,
                         LastName = x.Element("LASTNAME").Value ?? string.Empty,
                         FirstName = x.Element("FIRSTNAME").Value ?? string.Empty,
                         EmployeePassword = x.Element("EMPLOYEEPASSWORD").Value ?? string.Empty,
                         Name = x.Element("NAME").Value ?? string.Empty,
                         User1 = x.Element("USER1").Value ?? string.Empty,
                         User2 = x.Element("USER2").Value ?? string.Empty,
                         User3 = x.Element("USER3").Value ?? string.Empty,
                         User4 = x.Element("USER4").Value ?? string.Empty,
                         User5 = x.Element("USER5").Value ?? string.Empty,
                         User6 = x.Element("USER6").Value ?? string.Empty,
                         EmployeeLocalID = x.Element("EMPLOYEELOCALID").Value ?? string.Empty,
                         EmployeeSiteID = x.Element("EMPLOYEESITEID").Value ?? string.Empty,
                         EmployeeAccessLevel = x.Element("EMPLOYEEACCESSLEVEL").Value ?? string.Empty,
                     })
                    .ToList();
            }

            // Records are written one at a time, so a refused record does not stop the loop.
            // Records written before a refusal stay written.
            foreach (var item in recs)
                if (!PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<pEmployee>(item)) failed++;

            // This is recs.Count for the list that was built, so an empty table or an XML document
            // with no Item elements returns 0 with failed left at 0.
            return recs.Count;
        }

        /// <summary>
        /// Same pattern as ImportEmployeeData for the staged crib-bin rows (pStation, which the job
        /// import writes to STATION; the elements are its columns). CribBin is set after Crib and Bin,
        /// so pStation's rule puts them in step with it. The return value is the rows read,
        /// and failed holds those CreatePendingRecord rejected.
        /// </summary>
        public static int ImportStationData(string SiteID, int JobId, DataTable dt, out int failed)
        {
            IList recs;
            failed = 0;

            recs = null;
            if (dt != null)
            {
                // StopOrdering is the only field that is not a string. Its text goes through
                // GetBooleanValueFromString, and a null result becomes false, so a blank or
                // unrecognized value means ordering is not stopped.
                recs = dt.AsEnumerable()
                    .Select((DataRow r) => new pStation
                    {
                        JobID = JobId,
                        Comments = r.Field<string>("COMMENTS"),
                        Crib = r.Field<string>("CRIB"),
                        Bin = r.Field<string>("BIN"),
                        CribBin = r.Field<string>("CRIBBIN"),
                        Item = r.Field<string>("ITEM"),
                        BinQuantity = r.Field<string>("BINQUANTITY"),
                        Quantity = r.Field<string>("QUANTITY"),
                        StopOrdering = GetBooleanValueFromString(r.Field<string>("STOPORDERING")) ?? false,
                        OverrideOrderPoint = r.Field<string>("OVERRIDEORDERPOINT"),
                        Maximum = r.Field<string>("MAXIMUM"),
                        OverrideOrderQuantity = r.Field<string>("OVERRIDEORDERQUANTITY"),
                        OverrideAvgLeadTime = r.Field<string>("OVERRIDEAVGLEADTIME"),
                        OverrideMaxLeadTime = r.Field<string>("OVERRIDEMAXLEADTIME"),
                        OverrideMonthlyUsage = r.Field<string>("OVERRIDEMONTHLYUSAGE"),
                        OverrideSafetyStock = r.Field<string>("OVERRIDESAFETYSTOCK"),
                        BinCapacity = r.Field<string>("BINCAPACITY"),
                        MinOrder = r.Field<string>("MINORDER"),
                        StockFromCribBin = r.Field<string>("STOCKFROMCRIBBIN"),
                        CountType = r.Field<string>("COUNTTYPE"),
                        OverrideDefaultQty = r.Field<string>("OVERRIDEDEFAULTQTY"),
                        Consignment = r.Field<string>("CONSIGNMENT"),
                        OverrideIssuePrice = r.Field<string>("OVERRIDEISSUEPRICE"),
                        PriceType = r.Field<string>("PRICETYPE"),
                        StationAutoPurchase = r.Field<string>("STATIONAUTOPURCHASE"),
                        CriticalPoint = r.Field<string>("CRITICALPOINT"),
                        IsSurplus = r.Field<string>("ISSURPLUS"),
                        OverrideExcessFloor = r.Field<string>("OVERRIDEEXCESSFLOOR"),
                        BinType = r.Field<string>("BINTYPE"),
                        StationCheckOutTimeLimit = r.Field<string>("STATIONCHECKOUTTIMELIMIT"),
                        StorageSpace = r.Field<string>("STORAGESPACE"),
                        CribSpaceId = r.Field<string>("CRIBSPACEID"),
                        PrimaryCribBin = r.Field<string>("PRIMARYCRIBBIN"),
                        AutoDelete = r.Field<string>("AUTODELETE"),
                        FIFOTrackingOption = r.Field<string>("FIFOTRACKINGOPTION"),
                        OvrAltVendorNo = r.Field<string>("OVRALTVENDORNO"),
                        StopIssue = r.Field<string>("STOPISSUE"),
                        OvrCycleCountClassNo = r.Field<string>("OVRCYCLECOUNTCLASSNO"),
                        StationLotNo = r.Field<string>("STATIONLOTNO"),
                        ConsignmentOption = r.Field<string>("CONSIGNMENTOPTION")
                    })
                    .ToList();
            }
            else
            {
                // All crib-bin child tags must be present in each Item, as in the employee path.
                recs = XmlHelper.xmlfile
                     .Descendants("Item")
                     .Select((XElement x) => new pStation
                     {
                         JobID = JobId,
                         Comments = x.Element("COMMENTS").Value ?? string.Empty,
                         Crib = x.Element("CRIB").Value ?? string.Empty,
                         Bin = x.Element("BIN").Value ?? string.Empty,
                         CribBin = x.Element("CRIBBIN").Value ?? string.Empty,
                         Item = x.Element("ITEM").Value ?? string.Empty,
                         BinQuantity = x.Element("BINQUANTITY").Value ?? string.Empty,
                         Quantity = x.Element("QUANTITY").Value ?? string.Empty,
                         StopOrdering = GetBooleanValueFromString(x.Element("STOPORDERING").Value) ?? false,
                         OverrideOrderPoint = x.Element("OVERRIDEORDERPOINT").Value ?? string.Empty,
                         Maximum = x.Element("MAXIMUM").Value ?? string.Empty,
                         OverrideOrderQuantity = x.Element("OVERRIDEORDERQUANTITY").Value ?? string.Empty,
                         OverrideAvgLeadTime = x.Element("OVERRIDEAVGLEADTIME").Value ?? string.Empty,
                         OverrideMaxLeadTime = x.Element("OVERRIDEMAXLEADTIME").Value ?? string.Empty,
                         OverrideMonthlyUsage = x.Element("OVERRIDEMONTHLYUSAGE").Value ?? string.Empty,
                         OverrideSafetyStock = x.Element("OVERRIDESAFETYSTOCK").Value ?? string.Empty,
                         BinCapacity = x.Element("BINCAPACITY").Value ?? string.Empty,
                         MinOrder = x.Element("MINORDER").Value ?? string.Empty,
                         StockFromCribBin = x.Element("STOCKFROMCRIBBIN").Value ?? string.Empty,
                         CountType = x.Element("COUNTTYPE").Value ?? string.Empty,
                         OverrideDefaultQty = x.Element("OVERRIDEDEFAULTQTY").Value ?? string.Empty,
                         Consignment = x.Element("CONSIGNMENT").Value ?? string.Empty,
                         OverrideIssuePrice = x.Element("OVERRIDEISSUEPRICE").Value ?? string.Empty,
                         PriceType = x.Element("PRICETYPE").Value ?? string.Empty,
                         StationAutoPurchase = x.Element("STATIONAUTOPURCHASE").Value ?? string.Empty,
                         CriticalPoint = x.Element("CRITICALPOINT").Value ?? string.Empty,
                         IsSurplus = x.Element("ISSURPLUS").Value ?? string.Empty,
                         OverrideExcessFloor = x.Element("OVERRIDEEXCESSFLOOR").Value ?? string.Empty,
                         BinType = x.Element("BINTYPE").Value ?? string.Empty,
                         StationCheckOutTimeLimit = x.Element("STATIONCHECKOUTTIMELIMIT").Value ?? string.Empty,
                         StorageSpace = x.Element("STORAGESPACE").Value ?? string.Empty,
                         CribSpaceId = x.Element("CRIBSPACEID").Value ?? string.Empty,
                         PrimaryCribBin = x.Element("PRIMARYCRIBBIN").Value ?? string.Empty,
                         AutoDelete = x.Element("AUTODELETE").Value ?? string.Empty,
                         FIFOTrackingOption = x.Element("FIFOTRACKINGOPTION").Value ?? string.Empty,
                         OvrAltVendorNo = x.Element("OVRALTVENDORNO").Value ?? string.Empty,
                         StopIssue = x.Element("STOPISSUE").Value ?? string.Empty,
                         OvrCycleCountClassNo = x.Element("OVRCYCLECOUNTCLASSNO").Value ?? string.Empty,
                         StationLotNo = x.Element("STATIONLOTNO").Value ?? string.Empty,
                         ConsignmentOption = x.Element("CONSIGNMENTOPTION").Value ?? string.Empty
                     })
                    .ToList();
            }

            foreach (var item in recs)
                if (!PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<pStation>(item)) failed++;

            return recs.Count;
        }

        /// <summary>
        /// Maps each row's USER1VALUE to User1ID and DESCRIPTION to Name under JobId, then stores
        /// the rows through CreatePendingRecord. The return value and failed follow the same rules
        /// as in ImportEmployeeData.
        /// </summary>
        public static int ImportUser1Data(string SiteID, int JobId, DataTable dt, out int failed)
        {
            IList recs;
            failed = 0;

            recs = null;
            if (dt != null)
            {
                recs = dt.AsEnumerable()
                    .Select((DataRow r) => new pUser1
                    {
                        JobID = JobId,
                        User1ID = r.Field<string>("USER1VALUE"),
                        Name = r.Field<string>("DESCRIPTION"),
                    })
                    .ToList();
            }
            else
            {
                // Both USER1VALUE and DESCRIPTION must be present in every Item, because .Value on
                // a missing element throws before any record is created.
                recs = XmlHelper.xmlfile
                     .Descendants("Item")
                     .Select((XElement x) => new pUser1
                     {
                         JobID = JobId,
                         User1ID = x.Element("USER1VALUE").Value,
                         Name = x.Element("DESCRIPTION").Value ?? string.Empty,
                     })
                    .ToList();
            }

            foreach (var item in recs)
                if (!PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<pUser1>(item)) failed++;

            return recs.Count;
        }

        /// <summary>
        /// Same mapping for the second lookup list: USER2VALUE becomes User2ID and DESCRIPTION
        /// becomes Name. It returns the number of rows read and sets failed to the number of
        /// refused pending writes.
        /// </summary>
        public static int ImportUser2Data(string SiteID, int JobId, DataTable dt, out int failed)
        {
            IList recs;
            failed = 0;

            recs = null;
            if (dt != null)
            {
                recs = dt.AsEnumerable()
                    .Select((DataRow r) => new pUser2
                    {
                        JobID = JobId,
                        User2ID = r.Field<string>("USER2VALUE"),
                        Name = r.Field<string>("DESCRIPTION"),
                    })
                    .ToList();
            }
            else
            {
                // Both child tags are required in each Item, for the same reason as in the other
                // XML branches.
                recs = XmlHelper.xmlfile
                     .Descendants("Item")
                     .Select((XElement x) => new pUser2
                     {
                         JobID = JobId,
                         User2ID = x.Element("USER2VALUE").Value,
                         Name = x.Element("DESCRIPTION").Value ?? string.Empty,
                     })
                    .ToList();
            }

            foreach (var item in recs)
                if (!PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<pUser2>(item)) failed++;

            return recs.Count;
        }

        /// <summary>
        /// Same mapping for the third lookup list: USER3VALUE becomes User3ID and DESCRIPTION
        /// becomes Name. It returns the rows read, with refusals counted in failed.
        /// </summary>
        public static int ImportUser3Data(string SiteID, int JobId, DataTable dt, out int failed)
        {
            IList recs;
            failed = 0;

            recs = null;
            if (dt != null)
            {
                recs = dt.AsEnumerable()
                    .Select((DataRow r) => new pUser3
                    {
                        JobID = JobId,
                        User3ID = r.Field<string>("USER3VALUE"),
                        Name = r.Field<string>("DESCRIPTION"),
                    })
                    .ToList();
            }
            else
            {
                recs = XmlHelper.xmlfile
                     .Descendants("Item")
                     .Select((XElement x) => new pUser3
                     {
                         JobID = JobId,
                         User3ID = x.Element("USER3VALUE").Value,
                         Name = x.Element("DESCRIPTION").Value ?? string.Empty,
                     })
                    .ToList();
            }

            foreach (var item in recs)
                if (!PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<pUser3>(item)) failed++;

            return recs.Count;
        }

        /// <summary>
        /// Same mapping for the fourth lookup list: USER4VALUE becomes User4ID and DESCRIPTION
        /// becomes Name. The counting follows the other Import*Data methods.
        /// </summary>
        public static int ImportUser4Data(string SiteID, int JobId, DataTable dt, out int failed)
        {
            IList recs;
            failed = 0;

            recs = null;
            if (dt != null)
            {
                recs = dt.AsEnumerable()
                    .Select((DataRow r) => new pUser4
                    {
                        JobID = JobId,
                        User4ID = r.Field<string>("USER4VALUE"),
                        Name = r.Field<string>("DESCRIPTION"),
                    })
                    .ToList();
            }
            else
            {
                recs = XmlHelper.xmlfile
                     .Descendants("Item")
                     .Select((XElement x) => new pUser4
                     {
                         JobID = JobId,
                         User4ID = x.Element("USER4VALUE").Value,
                         Name = x.Element("DESCRIPTION").Value ?? string.Empty,
                     })
                    .ToList();
            }

            foreach (var item in recs)
                if (!PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<pUser4>(item)) failed++;

            return recs.Count;
        }

        /// <summary>
        /// Same mapping for the fifth lookup list: USER5VALUE becomes User5ID and DESCRIPTION
        /// becomes Name. The counting follows the other Import*Data methods.
        /// </summary>
        public static int ImportUser5Data(string SiteID, int JobId, DataTable dt, out int failed)
        {
            IList recs;
            failed = 0;

            recs = null;
            if (dt != null)
            {
                recs = dt.AsEnumerable()
                    .Select((DataRow r) => new pUser5
                    {
                        JobID = JobId,
                        User5ID = r.Field<string>("USER5VALUE"),
                        Name = r.Field<string>("DESCRIPTION"),
                    })
                    .ToList();
            }
            else
            {
                recs = XmlHelper.xmlfile
                     .Descendants("Item")
                     .Select((XElement x) => new pUser5
                     {
                         JobID = JobId,
                         User5ID = x.Element("USER5VALUE").Value,
                         Name = x.Element("DESCRIPTION").Value ?? string.Empty,
                     })
                    .ToList();
            }

            foreach (var item in recs)
                if (!PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<pUser5>(item)) failed++;

            return recs.Count;
        }

        /// <summary>
        /// Same mapping for the sixth lookup list: USER6VALUE becomes User6ID and DESCRIPTION
        /// becomes Name. It returns the rows read and counts refused writes in failed.
        /// </summary>
        public static int ImportUser6Data(string SiteID, int JobId, DataTable dt, out int failed)
        {
            IList recs;
            failed = 0;

            recs = null;
            if (dt != null)
            {
                recs = dt.AsEnumerable()
                    .Select((DataRow r) => new pUser6
                    {
                        JobID = JobId,
                        User6ID = r.Field<string>("USER6VALUE"),
                        Name = r.Field<string>("DESCRIPTION"),
                    })
                    .ToList();
            }
            else
            {
                recs = XmlHelper.xmlfile
                     .Descendants("Item")
                     .Select((XElement x) => new pUser6
                     {
                         JobID = JobId,
                         User6ID = x.Element("USER6VALUE").Value,
                         Name = x.Element("DESCRIPTION").Value ?? string.Empty,
                     })
                    .ToList();
            }

            foreach (var item in recs)
                if (!PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<pUser6>(item)) failed++;

            return recs.Count;
        }
        #endregion

        #region CreateCribMaseterRecord
        /// <summary>
        /// Sends the XML for one object type to its CreateCribMaster* method and returns the
        /// dictionary that method fills, keyed by record Id. An unknown ObjectType returns an empty
        /// dictionary with both counts at 0. The called method sets the counts through its own out
        /// parameters.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> CreateCribMasterRecord(string ObjectType, string XmlData, string Command, string JobId, out int goodRecCount, out int badRecCount)
        {
            Dictionary<string, Dictionary<string, string>> valid;
            goodRecCount = 0;
            badRecCount = 0;

            // This one dictionary instance is passed into the type-specific method, which adds
            // entries to it. The caller therefore sees whatever per-record results that method
            // recorded.
            valid = new Dictionary<string, Dictionary<string, string>>();
            switch (ObjectType)
            {
                case "pEmployee":
                    CreateCribMasterEmployee(XmlData, Command, JobId, valid, out goodRecCount, out badRecCount);
                    break;
                case "pStation":
                    CreateCribMasterCribBin(XmlData, Command, JobId, valid, out goodRecCount, out badRecCount);
                    break;
                case "pUser1":
                    CreateCribMasterUser1(XmlData, Command, JobId, valid, out goodRecCount, out badRecCount);
                    break;
                case "pUser2":
                    CreateCribMasterUser2(XmlData, Command, JobId, valid, out goodRecCount, out badRecCount);
                    break;
                case "pUser3":
                    CreateCribMasterUser3(XmlData, Command, JobId, valid, out goodRecCount, out badRecCount);
                    break;
                case "pUser4":
                    CreateCribMasterUser4(XmlData, Command, JobId, valid, out goodRecCount, out badRecCount);
                    break;
                case "pUser5":
                    CreateCribMasterUser5(XmlData, Command, JobId, valid, out goodRecCount, out badRecCount);
                    break;
                case "pUser6":
                    CreateCribMasterUser6(XmlData, Command, JobId, valid, out goodRecCount, out badRecCount);
                    break;
            }

            return valid;
        }

        /// <summary>
        /// Parses the pending employee XML and builds one EMPLOYEE per Item. When Command is
        /// "Import" and the record is valid, it saves the employee and marks the matching pending
        /// row with status 3. Otherwise it records a result in brs, tries to resolve broken rules,
        /// counts the record as good or bad, and sets the pending row to Valid or Broken.
        /// </summary>
        private static void CreateCribMasterEmployee(string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
        {
            goodRecords = 0;
            badRecords = 0;

            // XDocument.Parse throws on malformed XML, so a bad payload ends the call before
            // either counter changes.
            var doc = XDocument.Parse(XmlData);

            if (doc != null)
            {
                // PENDINGRECID is read only to find the pending row again on the validation path.
                // The other tags mirror the ones staged by ImportEmployeeData, and each must be
                // present in every Item.
                var items = doc.Descendants("Item")
                    .Select((XElement x) => new
                    {
                        PendingRecNo = x.Element("PENDINGRECID").Value,
                        Id = x.Element("EMPID").Value,
                        LastName = x.Element("LASTNAME").Value ?? string.Empty,
                        FirstName = x.Element("FIRSTNAME").Value ?? string.Empty,
                        Password = x.Element("EMPLOYEEPASSWORD").Value ?? string.Empty,
                        Name = x.Element("NAME").Value ?? string.Empty,
                        User1 = x.Element("USER1").Value ?? string.Empty,
                        User2 = x.Element("USER2").Value ?? string.Empty,
                        User3 = x.Element("USER3").Value ?? string.Empty,
                        User4 = x.Element("USER4").Value ?? string.Empty,
                        User5 = x.Element("USER5").Value ?? string.Empty,
                        User6 = x.Element("USER6").Value ?? string.Empty,
                        EmployeeLocalID = x.Element("EMPLOYEELOCALID").Value ?? string.Empty,
                        EmployeeSiteID = x.Element("EMPLOYEESITEID").Value ?? string.Empty,
                        EmployeeAccessLevel = x.Element("EMPLOYEEACCESSLEVEL").Value ?? string.Empty
                    }
                    ).ToList();


                EMPLOYEE newRecord;
                ValviVik.CribMaster.BOL.WxUser.PasswordChanger passwordChanger;
                byte empAccessLevel;

                foreach (var item in items)
                {
                    // A new EMPLOYEE is created for each item, so properties from one record never
                    // carry over to the next.
                    newRecord = EMPLOYEE.Create();
                    //POPULATE PROPERTY
                    newRecord.Id = item.Id;
                    newRecord.LastName = item.LastName;
                    newRecord.FirstName = item.FirstName;
                    newRecord.Name = item.Name;
                    newRecord.User1 = item.User1;
                    newRecord.User2 = item.User2;
                    newRecord.User3 = item.User3;
                    newRecord.User4 = item.User4;
                    newRecord.User5 = item.User5;
                    newRecord.User6 = item.User6;
                    newRecord.EmployeeSiteID = item.EmployeeSiteID;
                    newRecord.EmployeeLocalID = item.EmployeeLocalID;

                    //ADD INIT PASSWORD CHANGE
                    passwordChanger = ValviVik.CribMaster.BOL.WxUser.PasswordChanger.Create();
                    // The same text goes into the new and verification fields, so the two always
                    // match. The credential is built from the record that was just filled in, so
                    // Id and the names must be set before this point.
                    passwordChanger.NewPasswd = item.Password;
                    passwordChanger.VerificationPasswd = item.Password;
                    passwordChanger.Credential = ValviVik.CribMaster.BOL.WxUser.WxCredential.Create(newRecord, false);
                    newRecord.PasswordChanger = passwordChanger;

                    // An empty access level leaves the property at whatever EMPLOYEE.Create gave
                    // it. Only a non-empty value is translated and parsed.
                    if (!string.IsNullOrEmpty(item.EmployeeAccessLevel))
                    {
                        // A non-empty access level that does not parse as a byte (0..255) falls
                        // back to 4. A level name is first translated to its key, so an unknown
                        // name becomes 4, and "300" also becomes 4 because it overflows a byte.
                        if (!byte.TryParse(PrireZa.ImportManager.Data.Util.Utilities.TranslateAccessCode(item.EmployeeAccessLevel), out empAccessLevel)) empAccessLevel = 4;
                        newRecord.EmployeeAccessLevel = empAccessLevel;
                    }

                    // Both conditions must hold before anything is saved. An invalid record, or
                    // any record when Command is not "Import", takes the validation branch
                    // instead.
                    if (newRecord.IsValid && Command.Equals("Import"))
                    {
                        // Save returns the stored instance, and newRecord is replaced with it. The
                        // Id used in the lookup below therefore comes from the saved object.
                        newRecord = newRecord.Save();

                        //UPDATE THE STATUS FIELD OF PENDING EMP TABLE to 3
                        pEmployee pendingRec = WORMapperBusinessBase<pEmployee>.GetFirst("EmpId= {0} and JOBID = {1}", string.Empty, newRecord.Id, JobId);
                        // 3 is written as a literal here, while the validation path uses
                        // PendingRecStatuses values. A change to that enum does not reach this
                        // line.
                        pendingRec.PendingRecStatusNo = 3;
                        pendingRec = pendingRec.Save();
                    }
                    else
                    {
                        bool isOk = false;

                        // Assigning through the indexer replaces any earlier entry for the same
                        // Id. If two Items share an EMPID, only the later one's results remain in
                        // brs.
                        brs[newRecord.Id] = new Dictionary<string, string>();

                        if (newRecord.BrokenRulesCollection.Count > 0)
                        {
                            // A true result means the broken rules could not be resolved, so the
                            // record counts as bad. A false result counts it as good and sets
                            // isOk, which lets the status below become Valid even though IsValid
                            // is still false.
                            if (ResolveBrokenEmployeeRules(brs, newRecord, false, JobId))//If could not resolve bad rule then assign to function else mark as isOK 
                                badRecords++;
                            else
                            {
                                goodRecords++;
                                isOk = true;
                            }
                        }
                        else
                        {
                            goodRecords++;
                            // A record with no broken rules gets a single "Id" entry marked
                            // "Valid". The inner dictionary was created fresh a few lines above,
                            // so Add cannot meet a duplicate key.
                            brs[newRecord.Id].Add("Id", "Valid");
                        }

                        // This lookup uses the PENDINGRECID value read from the XML, which ties
                        // the status to the exact staged row the Item came from.
                        pEmployee pending = WORMapperBusinessBase<pEmployee>.Get(item.PendingRecNo);
                        // The status is Valid if the record passes its rules or its broken rules
                        // were resolved. Otherwise it is Broken, and that result is saved for
                        // every item on this path.
                        if (newRecord.IsValid || isOk)
                            pending.PendingRecStatusNo = (byte)PendingRecStatuses.Valid;
                        else
                            pending.PendingRecStatusNo = (byte)PendingRecStatuses.Broken;

                        pending.Save();
                    }
                }
            }
        }
        #endregion
    }
}
