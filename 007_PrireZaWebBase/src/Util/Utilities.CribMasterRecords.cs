/*
 * Turns pending import rows, delivered as XML, into crib-bin (STATION) objects and User1, User2
 * and User3 objects, then either saves them or only validates them, depending on the command
 * string. Each method reads every "Item" element into an anonymous record and copies its text into
 * a newly created object through the Utilities string-conversion helpers. It then checks the
 * object's validation state. When a row is not saved on the "Import" path, the method writes rule
 * messages into the caller's brs dictionary, counts good and bad rows through the out parameters
 * and writes a status number back to the matching pending record. Entries in brs are keyed by crib
 * bin or user id, so a repeated key replaces the earlier row's messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireZa.ImportManager.Data;
using DevExpress.Web.Mvc;
using System.Xml.Linq;
using System.IO;
using DevExpress.Web;
using ValviVik.CribMaster.Data;
using PrireZa.Web.Base.Repository;
using Csla.Validation;
using Csla.WORMapper;
using Csla;

namespace PrireZa.Web.Base.Util
{
    public partial class Utilities
    {
        /// <summary>
        /// Handles crib-bin rows. Each "Item" must carry every child element listed below under its
        /// upper-case name, because .Value is read on each lookup with no check for a missing
        /// element. goodRecords and badRecords change only when Command is not "Import".
        /// </summary>
        private static void CreateCribMasterCribBin(string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
        {
            // The out parameters must be assigned before any return. Because the Import branch
            // never increments them, an Import run always reports 0 good and 0 bad.
            goodRecords = 0;
            badRecords = 0;
            // XDocument.Parse throws on malformed XML, so a bad payload stops the whole batch
            // before any row is handled.
            XDocument doc = XDocument.Parse(XmlData);

            if(doc != null)
            {
                // Names are written in mixed case and passed through ToUpperInvariant, so
                // "CribBin" looks up CRIBBIN. XML names are case-sensitive, so the source must
                // emit upper-case tags. Several fields get a default when their text is empty: "0"
                // for numeric codes and "false" for flags. ToList runs the whole query before the
                // loop starts, so a row with a missing element throws before any row of this batch
                // is saved.
                var crbs = (from x in doc.Descendants("Item")
                            select new
                            {
                                // PENDINGRECID stays as text. It is used only to fetch the pending
                                // row that receives a status in the validate branch.
                                PendingRecNo = x.Element("PENDINGRECID").Value,
                                CribBin = x.Element("CribBin".ToUpperInvariant()).Value,
                                Comments = x.Element("Comments".ToUpperInvariant()).Value,
                                Crib = string.Empty != x.Element("Crib".ToUpperInvariant()).Value ? x.Element("Crib".ToUpperInvariant()).Value : "0",
                                Bin = x.Element("Bin".ToUpperInvariant()).Value,
                                Item = x.Element("Item".ToUpperInvariant()).Value,
                                BinQuantity = x.Element("BinQuantity".ToUpperInvariant()).Value,
                                Quantity = x.Element("Quantity".ToUpperInvariant()).Value,
                                StopOrdering = x.Element("StopOrdering".ToUpperInvariant()).Value,
                                OverrideOrderPoint = x.Element("OverrideOrderPoint".ToUpperInvariant()).Value,
                                Maximum = x.Element("Maximum".ToUpperInvariant()).Value,
                                OverrideOrderQuantity = x.Element("OverrideOrderQuantity".ToUpperInvariant()).Value,
                                OverrideAvgLeadTime = x.Element("OverrideAvgLeadTime".ToUpperInvariant()).Value,
                                OverrideMaxLeadTime = x.Element("OverrideMaxLeadTime".ToUpperInvariant()).Value,
                                OverrideMonthlyUsage = x.Element("OverrideMonthlyUsage".ToUpperInvariant()).Value,
                                OverrideSafetyStock = x.Element("OverrideSafetyStock".ToUpperInvariant()).Value,
                                BinCapacity = x.Element("BinCapacity".ToUpperInvariant()).Value,
                                MinOrder = x.Element("MinOrder".ToUpperInvariant()).Value,
                                StockFromCribBin = x.Element("StockFromCribBin".ToUpperInvariant()).Value,
                                CountType = string.Empty != x.Element("CountType".ToUpperInvariant()).Value ? x.Element("CountType".ToUpperInvariant()).Value : "0",
                                OverrideDefaultQty = x.Element("OverrideDefaultQty".ToUpperInvariant()).Value,
                                Consignment = string.Empty != x.Element("Consignment".ToUpperInvariant()).Value ? x.Element("Consignment".ToUpperInvariant()).Value : "0",
                                OverrideIssuePrice = x.Element("OverrideIssuePrice".ToUpperInvariant()).Value,
                                PriceType = string.Empty != x.Element("PriceType".ToUpperInvariant()).Value ? x.Element("PriceType".ToUpperInvariant()).Value : "0",
                                StationAutoPurchase = string.Empty != x.Element("StationAutoPurchase".ToUpperInvariant()).Value ? x.Element("StationAutoPurchase".ToUpperInvariant()).Value : "false",
                                CriticalPoint = x.Element("CriticalPoint".ToUpperInvariant()).Value,
                                IsSurplus = string.Empty != x.Element("IsSurplus".ToUpperInvariant()).Value ? x.Element("IsSurplus".ToUpperInvariant()).Value : "false",
                                OverrideExcessFloor = x.Element("OverrideExcessFloor".ToUpperInvariant()).Value,
                                BinType = string.Empty != x.Element("BinType".ToUpperInvariant()).Value ? x.Element("BinType".ToUpperInvariant()).Value : "0",
                                StationCheckOutTimeLimit = string.Empty != x.Element("StationCheckOutTimeLimit".ToUpperInvariant()).Value ? x.Element("StationCheckOutTimeLimit".ToUpperInvariant()).Value : "0",
                                StorageSpace = string.Empty != x.Element("StorageSpace".ToUpperInvariant()).Value ? x.Element("StorageSpace".ToUpperInvariant()).Value : "0",
                                CribSpaceId = x.Element("CribSpaceId".ToUpperInvariant()).Value,
                                PrimaryCribBin = x.Element("PrimaryCribBin".ToUpperInvariant()).Value ?? string.Empty,
                                AutoDelete = string.Empty != x.Element("AutoDelete".ToUpperInvariant()).Value ? x.Element("AutoDelete".ToUpperInvariant()).Value : "false",
                                FIFOTrackingOption = string.Empty != x.Element("FIFOTrackingOption".ToUpperInvariant()).Value ? x.Element("FIFOTrackingOption".ToUpperInvariant()).Value : "0",
                                OvrAltVendorNo = x.Element("OvrAltVendorNo".ToUpperInvariant()).Value,
                                StopIssue = string.Empty != x.Element("StopIssue".ToUpperInvariant()).Value ? x.Element("StopIssue".ToUpperInvariant()).Value : "false",
                                OvrCycleCountClassNo = x.Element("OvrCycleCountClassNo".ToUpperInvariant()).Value,
                                StationLotNo = x.Element("StationLotNo".ToUpperInvariant()).Value,
                                ConsignmentOption = string.Empty != x.Element("ConsignmentOption".ToUpperInvariant()).Value ? x.Element("ConsignmentOption".ToUpperInvariant()).Value : "0"
                            }).ToList();

                foreach (var p in crbs)
                {
                    // A new STATION is created for each Item, and nothing carries over from one
                    // row to the next.
                    STATION pos = STATION.Create();
                    pos.CribBin = p.CribBin;
                    pos.Comments = p.Comments;
                    // Crib has two fallbacks. Empty text became "0" in the query, and if the
                    // helper still yields null for the text, Crib is set to 1.
                    pos.Crib = Utilities.GetShortValueFromString(p.Crib) != null ? (Utilities.GetShortValueFromString(p.Crib).Value) : (short)1;
                    pos.Bin = p.Bin;
                    pos.Item = p.Item;
                    pos.MinOrder = Utilities.GetIntegerValueFromString(p.MinOrder);
                    // A null from the boolean helper becomes false here. The later flags take the
                    // helper's result as it is.
                    pos.StopOrdering = Utilities.GetBooleanValueFromString(p.StopOrdering) != null ? (Utilities.GetBooleanValueFromString(p.StopOrdering).Value) : false;
                    pos.OverrideOrderPoint = Utilities.GetIntegerValueFromString(p.OverrideOrderPoint);
                    pos.Maximum = Utilities.GetIntegerValueFromString(p.Maximum);
                    pos.OverrideOrderQuantity = Utilities.GetIntegerValueFromString(p.OverrideOrderQuantity);
                    pos.OverrideAvgLeadTime = Utilities.GetIntegerValueFromString(p.OverrideAvgLeadTime);
                    pos.OverrideMaxLeadTime = Utilities.GetIntegerValueFromString(p.OverrideMaxLeadTime);
                    pos.OverrideMonthlyUsage = Utilities.GetIntegerValueFromString(p.OverrideMonthlyUsage);
                    pos.OverrideSafetyStock = Utilities.GetIntegerValueFromString(p.OverrideSafetyStock);
                    pos.BinCapacity = Utilities.GetIntegerValueFromString(p.BinCapacity);                    
                    pos.StockFromCribBin = p.StockFromCribBin;
                    // CountType and Consignment use GetIntValueFromString, while the other integer
                    // fields use GetIntegerValueFromString. Keep each field on its current helper,
                    // because the property type must match what that helper returns.
                    pos.CountType = Utilities.GetIntValueFromString(p.CountType);
                    pos.OverrideDefaultQty = Utilities.GetIntegerValueFromString(p.OverrideDefaultQty);                    
                    pos.Consignment = Utilities.GetIntValueFromString(p.Consignment);
                    pos.OverrideIssuePrice = Utilities.GetDecimalValueFromString(p.OverrideIssuePrice);
                    pos.PriceType = Utilities.GetShortValueFromString(p.PriceType);
                    pos.StationAutoPurchase = Utilities.GetBooleanValueFromString(p.StationAutoPurchase);
                    pos.CriticalPoint = Utilities.GetIntegerValueFromString(p.CriticalPoint);
                    pos.IsSurplus = Utilities.GetBooleanValueFromString(p.IsSurplus);
                    pos.OverrideExcessFloor = Utilities.GetIntegerValueFromString(p.OverrideExcessFloor);
                    // BinType, FIFOTrackingOption and ConsignmentOption go through the byte
                    // helper. Each of them was defaulted to "0" in the query when its element was
                    // empty.
                    pos.BinType = Utilities.GetByteValueFromString(p.BinType);
                    pos.StationCheckOutTimeLimit = Utilities.GetShortValueFromString(p.StationCheckOutTimeLimit);
                    pos.StorageSpace = Utilities.GetShortValueFromString(p.StorageSpace);
                    pos.CribSpaceId = Utilities.GetIntegerValueFromString(p.CribSpaceId);
                    // PrimaryCribBin is copied as raw text, so an empty element gives an empty
                    // string.
                    pos.PrimaryCribBin = p.PrimaryCribBin;
                    pos.AutoDelete = Utilities.GetBooleanValueFromString(p.AutoDelete);
                    pos.FIFOTrackingOption = Utilities.GetByteValueFromString(p.FIFOTrackingOption);
                    pos.OvrAltVendorNo = Utilities.GetIntegerValueFromString(p.OvrAltVendorNo);
                    pos.StopIssue = Utilities.GetBooleanValueFromString(p.StopIssue);
                    pos.OvrCycleCountClassNo = Utilities.GetIntegerValueFromString(p.OvrCycleCountClassNo);
                    pos.StationLotNo = Utilities.GetIntegerValueFromString(p.StationLotNo);
                    pos.ConsignmentOption = Utilities.GetByteValueFromString(p.ConsignmentOption);

                    // This replaces any messages already stored for this crib bin, so a second
                    // Item with the same CribBin discards the first one's entries. Because the
                    // dictionary is always new, the Add of "CribBin" below can never hit an
                    // existing key.
                    brs[pos.CribBin] = new Dictionary<string, string>();
                    // The comparison is exact and case-sensitive, so "import" or any other value
                    // takes the validate branch.
                    if (Command.Equals("Import"))
                    {
                        // On the Import path, this method does not touch the counters or the
                        // pending record; a valid row just goes to SaveStationRecord with the job
                        // id.
                        if (pos.IsValid)
                            Utilities.SaveStationRecord(JobId, pos);
                        else
                        {
                            // An invalid row gets one resolution attempt, with the flag argument
                            // set to true (the validate branch passes false). The row is
                            // re-checked and possibly saved only when the resolver returns true. A
                            // row that stays invalid is dropped without any count.
                            if (Utilities.ResolveBrokenCribbinRules(brs, pos, true, JobId))
                            {
                                // IsValid reflects the last rule run. Without RecheckRules, any
                                // property changes the resolver made to pos would not be seen by
                                // the check below.
                                pos.RecheckRules();
                                if (pos.IsValid)
                                    Utilities.SaveStationRecord(JobId, pos);
                            }
                        }
                    }
                    else
                    {
                        // invalidRecord marks a row that has broken rules but for which the
                        // resolver returned false. Such a row still counts as good and later
                        // receives status 1.
                        bool invalidRecord = false;
                        if (pos.BrokenRulesCollection.Count > 0)
                        {
                            // The resolver's return value decides the count. Example: three rows,
                            // one clean, one broken with the resolver returning false, one broken
                            // with it returning true. The result is goodRecords 2 and badRecords
                            // 1, and only the last row gets status 2.
                            if (Utilities.ResolveBrokenCribbinRules(brs, pos, false, JobId))
                                badRecords += 1;
                            else
                            {
                                goodRecords += 1;
                                invalidRecord = true;
                            }
                        }
                        else
                        {
                            goodRecords += 1;
                            // A clean row gets a single "CribBin" → "Valid" entry so that it also
                            // appears in brs.
                            brs[pos.CribBin].Add("CribBin", "Valid");
                        }

                        // The pending row is fetched by the PENDINGRECID value read from the same
                        // Item.
                        var pendingData = pStation.Get(p.PendingRecNo);

                        // pos.IsValid is read again here. A row counted bad by the resolver is
                        // still invalid, so it falls to status 2.
                        if (pos.IsValid || invalidRecord)
                            pendingData.PendingRecStatusNo = 1;
                        else
                            pendingData.PendingRecStatusNo = 2;

                        // The status is written back once for each Item on this path.
                        pendingData.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Handles User1 rows with the same contract as the crib-bin method, except for the Import
        /// case. Here an invalid row on the Import path is not repaired. It falls into the else
        /// branch, where it is counted and its pending row is marked.
        /// </summary>
        private static void CreateCribMasterUser1(string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
        {
            goodRecords = 0;
            badRecords = 0;
            // A malformed payload throws here before any user is created.
            XDocument doc = XDocument.Parse(XmlData);
            if (doc != null)
            {
                var data = (from x in doc.Descendants("Item")
                            select new
                            {
                                // PENDINGRECID, USER1ID and the other children must exist with
                                // these exact upper-case names. The three red-flag fields default
                                // to "0" when empty, so the decimal helper always receives text.
                                PendingRecNo = x.Element("PENDINGRECID").Value,
                                Id = x.Element("USER1ID").Value ?? string.Empty,
                                Name = x.Element("NAME").Value ?? string.Empty,
                                Comments = x.Element("COMMENTS").Value ?? string.Empty,
                                MonthlyRedFlag = string.Empty != x.Element("MONTHLYREDFLAG").Value ? x.Element("MONTHLYREDFLAG").Value : "0",
                                YearlyRedFlag = string.Empty != x.Element("YEARLYREDFLAG").Value ? x.Element("YEARLYREDFLAG").Value : "0",
                                WeeklyRedFlag = string.Empty != x.Element("WEEKLYREDFLAG").Value ? x.Element("WEEKLYREDFLAG").Value : "0",
                                UserLocalID = x.Element("USERLOCALID").Value ?? string.Empty,
                                UserSiteID = x.Element("USERSITEID").Value ?? string.Empty
                            }).ToList();

                foreach (var p in data)
                {
                    // A new User1 is created for each row, and only the fields read above are set.
                    var user1 = User1.Create();
                    user1.Id = p.Id;
                    user1.Name = p.Name;
                    user1.Comments = p.Comments;
                    user1.MonthlyRedFlag = Utilities.GetDecimalValueFromString(p.MonthlyRedFlag);
                    user1.YearlyRedFlag = Utilities.GetDecimalValueFromString(p.YearlyRedFlag);
                    user1.WeeklyRedFlag = Utilities.GetDecimalValueFromString(p.WeeklyRedFlag);
                    user1.UserLocalID = p.UserLocalID;
                    user1.UserSiteID = p.UserSiteID;

                    // Both conditions must hold. With Command "Import" and an invalid user,
                    // control goes to the else branch, so that row is counted and its pending row
                    // gets status 2.
                    if (user1.IsValid && Command.Equals("Import"))
                    {
                        // CSLA Save returns the saved object, so the variable is reassigned and
                        // the Id read next comes from that instance.
                        user1 = user1.Save();
                        // On this path, the pending row is located by user id and job id rather
                        // than by PENDINGRECID. It takes the first match and gets status 3.
                        var pendingData = pUser1.GetFirst("Id= {0} and JOBID = {1}", string.Empty, user1.Id, JobId);
                        pendingData.PendingRecStatusNo = 3;
                        pendingData = pendingData.Save();
                    }
                    else
                    {
                        // This replaces earlier messages for the same id, so when ids are
                        // duplicated only the last row's messages remain.
                        brs[user1.Id] = new Dictionary<string, string>();
                        if (user1.BrokenRulesCollection.Count > 0)
                        {
                            // A true result from the resolver counts the row as bad, and false
                            // counts it as good.
                            if (Utilities.ResolveBrokenUserXRules(brs, user1.Id, user1.BrokenRulesCollection))
                                badRecords += 1;
                            else
                                goodRecords += 1;
                        }
                        else
                            goodRecords += 1;

                        // Outside the Import success path, the pending row is found by
                        // PENDINGRECID instead of by id.
                        var pendingData = pUser1.Get(p.PendingRecNo);

                        // Unlike the crib-bin method, the status ignores the resolver. Example: a
                        // broken user for which the resolver returns false is counted good but
                        // still gets status 2.
                        if (user1.IsValid)
                            pendingData.PendingRecStatusNo = 1;
                        else
                            pendingData.PendingRecStatusNo = 2;

                        // The status is saved for every row that was not imported.
                        pendingData.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Handles User2 rows exactly as User1 rows are handled, reading USER2ID and using User2
        /// and pUser2.
        /// </summary>
        private static void CreateCribMasterUser2(string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
        {
            goodRecords = 0;
            badRecords = 0;
            XDocument doc = XDocument.Parse(XmlData);
            if (doc != null)
            {
                var data = (from x in doc.Descendants("Item")
                            select new
                            {
                                // Every child must be present. The red-flag fields default to "0"
                                // when empty.
                                PendingRecNo = x.Element("PENDINGRECID").Value,
                                Id = x.Element("USER2ID").Value ?? string.Empty,
                                Name = x.Element("NAME").Value ?? string.Empty,
                                Comments = x.Element("COMMENTS").Value ?? string.Empty,
                                MonthlyRedFlag = string.Empty != x.Element("MONTHLYREDFLAG").Value ? x.Element("MONTHLYREDFLAG").Value : "0",
                                YearlyRedFlag = string.Empty != x.Element("YEARLYREDFLAG").Value ? x.Element("YEARLYREDFLAG").Value : "0",
                                WeeklyRedFlag = string.Empty != x.Element("WEEKLYREDFLAG").Value ? x.Element("WEEKLYREDFLAG").Value : "0",
                                UserLocalID = x.Element("USERLOCALID").Value ?? string.Empty,
                                UserSiteID = x.Element("USERSITEID").Value ?? string.Empty
                            }).ToList();

                foreach (var p in data)
                {
                    // A new User2 is created for each row.
                    var user2 = User2.Create();
                    user2.Id = p.Id;
                    user2.Name = p.Name;
                    user2.Comments = p.Comments;
                    user2.MonthlyRedFlag = Utilities.GetDecimalValueFromString(p.MonthlyRedFlag);
                    user2.YearlyRedFlag = Utilities.GetDecimalValueFromString(p.YearlyRedFlag);
                    user2.WeeklyRedFlag = Utilities.GetDecimalValueFromString(p.WeeklyRedFlag);
                    user2.UserLocalID = p.UserLocalID;
                    user2.UserSiteID = p.UserSiteID;
                    
                    // On the Import path only valid users are saved; an invalid one is counted and
                    // marked in the else branch.
                    if (user2.IsValid && Command.Equals("Import"))
                    {
                        // The object returned by Save replaces the local one before its Id is
                        // used.
                        user2 = user2.Save();
                        // The first pending row matching this id and job gets status 3.
                        var pendingData = pUser2.GetFirst("Id= {0} and JOBID = {1}", string.Empty, user2.Id, JobId);
                        pendingData.PendingRecStatusNo = 3;
                        pendingData = pendingData.Save();
                    }
                    else
                    {

                        // A duplicate user id replaces the earlier row's messages.
                        brs[user2.Id] = new Dictionary<string, string>();
                        if (user2.BrokenRulesCollection.Count > 0)
                        {
                            // A true result from the resolver means a bad row, and false means a
                            // good one.
                            if (Utilities.ResolveBrokenUserXRules(brs, user2.Id, user2.BrokenRulesCollection))
                                badRecords += 1;
                            else
                                goodRecords += 1;
                        }
                        else
                            goodRecords += 1;

                        // The pending row is located by the PENDINGRECID value from the same Item.
                        var pendingData = pUser2.Get(p.PendingRecNo);

                        // The status depends only on IsValid: 1 when the user is valid, 2
                        // otherwise.
                        if (user2.IsValid)
                            pendingData.PendingRecStatusNo = 1;
                        else
                            pendingData.PendingRecStatusNo = 2;

                        // The status is written once for each row on this path.
                        pendingData.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Handles User3 rows exactly as User1 rows are handled, reading USER3ID and using User3
        /// and pUser3.
        /// </summary>
        private static void CreateCribMasterUser3(string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
        {
            goodRecords = 0;
            badRecords = 0;
            XDocument doc = XDocument.Parse(XmlData);
            if (doc != null)
            {
                var data = (from x in doc.Descendants("Item")
                            select new
                            {
                                // Every child must be present. The red-flag fields default to "0"
                                // when empty.
                                PendingRecNo = x.Element("PENDINGRECID").Value,
                                Id = x.Element("USER3ID").Value ?? string.Empty,
                                Name = x.Element("NAME").Value ?? string.Empty,
                                Comments = x.Element("COMMENTS").Value ?? string.Empty,
                                MonthlyRedFlag = string.Empty != x.Element("MONTHLYREDFLAG").Value ? x.Element("MONTHLYREDFLAG").Value : "0",
                                YearlyRedFlag = string.Empty != x.Element("YEARLYREDFLAG").Value ? x.Element("YEARLYREDFLAG").Value : "0",
                                WeeklyRedFlag = string.Empty != x.Element("WEEKLYREDFLAG").Value ? x.Element("WEEKLYREDFLAG").Value : "0",
                                UserLocalID = x.Element("USERLOCALID").Value ?? string.Empty,
                                UserSiteID = x.Element("USERSITEID").Value ?? string.Empty
                            }).ToList();

                foreach (var p in data)
                {
                    // A new User3 is created for each row.
                    var user3 = User3.Create();
                    user3.Id = p.Id;
                    user3.Name = p.Name;
                    user3.Comments = p.Comments;
                    user3.MonthlyRedFlag = Utilities.GetDecimalValueFromString(p.MonthlyRedFlag);
                    user3.YearlyRedFlag = Utilities.GetDecimalValueFromString(p.YearlyRedFlag);
                    user3.WeeklyRedFlag = Utilities.GetDecimalValueFromString(p.WeeklyRedFlag);
                    user3.UserLocalID = p.UserLocalID;
                    user3.UserSiteID = p.UserSiteID;

                    // Only valid rows with Command "Import" are saved; all others are counted and
                    // marked below.
                    if (user3.IsValid && Command.Equals("Import"))
                    {
                        // The object returned by Save replaces the local one.
                        user3 = user3.Save();
                        // The first pending row matching this id and job gets status 3.
                        var pendingData = pUser3.GetFirst("Id= {0} and JOBID = {1}", string.Empty, user3.Id, JobId);
                        pendingData.PendingRecStatusNo = 3;
                        pendingData = pendingData.Save();
                    }
                    else
                    {
                        // A duplicate user id replaces the earlier row's messages.
                        brs[user3.Id] = new Dictionary<string, string>();
                        if (user3.BrokenRulesCollection.Count > 0)
                        {
                            // A true result from the resolver means a bad row, and false means a
                            // good one.
                            if (Utilities.ResolveBrokenUserXRules(brs, user3.Id, user3.BrokenRulesCollection))
                                badRecords += 1;
                            else
                                goodRecords += 1;
                        }
                        else
                            goodRecords += 1;

                        // The pending row is located by the PENDINGRECID value from the same Item.
                        var pendingData = pUser3.Get(p.PendingRecNo);

                        // The status is 1 when the user is valid and 2 otherwise, whatever the
                        // resolver returned.
                        if (user3.IsValid)
                            pendingData.PendingRecStatusNo = 1;
                        else
                            pendingData.PendingRecStatusNo = 2;

                        // The status is written once for each row on this path.
                        pendingData.Save();
                    }
                }
            }
        }
    }
}
