/*
 * Validates staged user-defined and lookup records and, depending on the command, either saves
 * them or records why they fail. The three XML methods parse pending USER4, USER5 and USER6 items
 * and build the matching business object for each. An item that passes its rules under the
 * "Import" command is saved and its pending row is marked Imported. Any other item has its
 * broken-rule text collected into the shared brs map, is tallied as good or bad, and has its
 * pending row marked Valid or Broken. The CheckRules overloads copy one pending station, employee
 * or USER1/2/3 record into a fresh business object. Each returns a map keyed by that record's key,
 * holding either its resolved broken rules or a single "Valid" entry.
 */
namespace PrireZa.Web.Base.Util
{
    using PrireZa.ImportManager.Data;
    using PrireZa.ImportManager.Data.Util;
    using Csla;
    using Csla.Validation;
    using DevExpress.Data;
    using DevExpress.Data.Filtering;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using ValviVik.CribMaster.Data;

    /// <summary>
    /// The utilities.
    /// </summary>
    public partial class Utilities
    {

        #region Create USER4/5/6 from XML

        /// <summary>
        /// The create prireza user 4.
        /// </summary>
        /// <param name="XmlData">
        /// The xml data.
        /// </param>
        /// <param name="Command">
        /// The command.
        /// </param>
        /// <param name="JobId">
        /// The job id.
        /// </param>
        /// <param name="brs">
        /// The brs.
        /// </param>
        /// <param name="goodRecords">
        /// The good records.
        /// </param>
        /// <param name="badRecords">
        /// The bad records.
        /// </param>
        private static void CreatePrireZaUser4(string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
        {
            // Both counters start at zero. The Import branch below never changes them, so they
            // count only the items that went through the validation branch.
            goodRecords = 0;
            badRecords = 0;
            // Parse throws on malformed XML, so a bad payload stops the method before any record
            // is created or saved.
            XDocument doc = XDocument.Parse(XmlData);
            if (doc != null)
            {
                // Every Item must carry all nine child elements, because Element returns null for
                // a missing one and reading Value then throws. Since ToList runs the whole
                // projection first, that failure happens before any item in the batch is saved.
                // Empty red-flag values are replaced by "0" before conversion: MONTHLYREDFLAG ""
                // becomes "0", while "12.5" passes through unchanged.
                var items = doc.Descendants("Item").Select(
                      x => new
                      {
                          PendingRecNo = x.Element("PENDINGRECID").Value,
                          Id = x.Element("USER4ID").Value ?? string.Empty,
                          Name = x.Element("NAME").Value ?? string.Empty,
                          Comments = x.Element("COMMENTS").Value ?? string.Empty,
                          MonthlyRedFlag = string.Empty != x.Element("MONTHLYREDFLAG").Value ? x.Element("MONTHLYREDFLAG").Value : "0",
                          YearlyRedFlag = string.Empty != x.Element("YEARLYREDFLAG").Value ? x.Element("YEARLYREDFLAG").Value : "0",
                          WeeklyRedFlag = string.Empty != x.Element("WEEKLYREDFLAG").Value ? x.Element("WEEKLYREDFLAG").Value : "0",
                          UserLocalID = x.Element("USERLOCALID").Value ?? string.Empty,
                          UserSiteID = x.Element("USERSITEID").Value ?? string.Empty
                      }).ToList();
                User4 row4;
                foreach (var item in items)
                {
                    // A fresh business object is created per item, and IsValid and
                    // BrokenRulesCollection are read only after all eight properties below have
                    // been set.
                    row4 = User4.Create();

                    row4.Id = item.Id;
                    row4.Name = item.Name;
                    row4.Comments = item.Comments;
                    // The three red flags are converted from the strings defaulted in the
                    // projection, so an empty element arrives here as "0" rather than as an empty
                    // string.
                    row4.MonthlyRedFlag = GetDecimalValueFromString(item.MonthlyRedFlag);
                    row4.YearlyRedFlag = GetDecimalValueFromString(item.YearlyRedFlag);
                    row4.WeeklyRedFlag = GetDecimalValueFromString(item.WeeklyRedFlag);
                    row4.UserLocalID = item.UserLocalID;
                    row4.UserSiteID = item.UserSiteID;

                    // Both conditions must hold for a save. A valid item under any other command,
                    // or an invalid item under "Import", goes to the else branch. The comparison
                    // is ordinal and case-sensitive, so "import" does not save, and Command is
                    // read only when the row is valid.
                    if (row4.IsValid && Command.Equals("Import"))
                    {
                        // Save returns the persisted instance, and it is reassigned so the lookup
                        // below uses the saved object's Id.
                        row4 = row4.Save();
                        // Here the pending row is found by Id and JobId rather than by
                        // PENDINGRECID, so the match depends on the saved Id equalling the staged
                        // Id within this job; the row is then stamped Imported and saved.
                        var pUser4 = PrireZa.ImportManager.Data.pUser4.GetFirst("Id= {0} and JOBID = {1}", string.Empty, row4.Id, JobId);
                        pUser4.PendingRecStatusNo = (byte)PendingRecStatuses.Imported;
                        pUser4 = pUser4.Save();
                    }
                    else
                    {
                        // Assigning through the indexer replaces any earlier entry, so when two
                        // items in one batch share an Id, only the later item's entry survives.
                        // The empty inner map exists before ResolveBrokenUserXRules receives brs
                        // and this Id.
                        brs[row4.Id] = new Dictionary<string, string>();
                        // If rules are broken and ResolveBrokenUserXRules returns true, badRecords
                        // goes up by one; a false return, or no broken rules at all, adds to
                        // goodRecords. For example, one broken item returning true, one returning
                        // false and one clean item under a non-Import command give goodRecords 2
                        // and badRecords 1.
                        if (row4.BrokenRulesCollection.Count > 0)
                        {
                            if (ResolveBrokenUserXRules(brs, row4.Id, row4.BrokenRulesCollection))
                            {
                                badRecords = badRecords + 1;
                            }
                            else
                            {
                                goodRecords = goodRecords + 1;
                            }
                        }
                        else
                        {
                            goodRecords = goodRecords + 1;
                        }
                        // In this branch the pending row is fetched by its PENDINGRECID. Its
                        // status follows IsValid alone, so the good or bad count above and the
                        // stored status are decided separately.
                        var pUser4p = ImportManager.Data.pUser4.Get(item.PendingRecNo);
                        if (row4.IsValid)
                        {
                            pUser4p.PendingRecStatusNo = (byte)PendingRecStatuses.Valid;
                        }
                        else
                        {
                            pUser4p.PendingRecStatusNo = (byte)PendingRecStatuses.Broken;
                        }

                        // Save's return value is discarded; only the stored status matters here.
                        pUser4p.Save();
                    }
                }
            }
        }

        /// <summary>
        /// The create prireza user 5.
        /// </summary>
        /// <param name="XmlData">
        /// The xml data.
        /// </param>
        /// <param name="Command">
        /// The command.
        /// </param>
        /// <param name="JobId">
        /// The job id.
        /// </param>
        /// <param name="brs">
        /// The brs.
        /// </param>
        /// <param name="goodRecords">
        /// The good records.
        /// </param>
        /// <param name="badRecords">
        /// The bad records.
        /// </param>
        private static void CreatePrireZaUser5(string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
        {
            // Same flow as CreatePrireZaUser4, but reading USER5ID and working with User5 objects
            // and pUser5 pending rows; changes to one of the three methods need matching changes
            // in the others.
            goodRecords = 0;
            badRecords = 0;
            XDocument doc = XDocument.Parse(XmlData);
            if (doc != null)
            {
                // As in the USER4 path, every Item needs all nine elements, and empty red flags
                // default to "0" before conversion.
                var items = doc.Descendants("Item").Select(
                      x => new
                      {
                          PendingRecNo = x.Element("PENDINGRECID").Value,
                          Id = x.Element("USER5ID").Value ?? string.Empty,
                          Name = x.Element("NAME").Value ?? string.Empty,
                          Comments = x.Element("COMMENTS").Value ?? string.Empty,
                          MonthlyRedFlag = string.Empty != x.Element("MONTHLYREDFLAG").Value ? x.Element("MONTHLYREDFLAG").Value : "0",
                          YearlyRedFlag = string.Empty != x.Element("YEARLYREDFLAG").Value ? x.Element("YEARLYREDFLAG").Value : "0",
                          WeeklyRedFlag = string.Empty != x.Element("WEEKLYREDFLAG").Value ? x.Element("WEEKLYREDFLAG").Value : "0",
                          UserLocalID = x.Element("USERLOCALID").Value ?? string.Empty,
                          UserSiteID = x.Element("USERSITEID").Value ?? string.Empty
                      }).ToList();
                User5 row5;
                foreach (var item in items)
                {
                    row5 = User5.Create();

                    row5.Id = item.Id;
                    row5.Name = item.Name;
                    row5.Comments = item.Comments;
                    row5.MonthlyRedFlag = GetDecimalValueFromString(item.MonthlyRedFlag);
                    row5.YearlyRedFlag = GetDecimalValueFromString(item.YearlyRedFlag);
                    row5.WeeklyRedFlag = GetDecimalValueFromString(item.WeeklyRedFlag);
                    row5.UserLocalID = item.UserLocalID;
                    row5.UserSiteID = item.UserSiteID;


                    // A valid item is saved only under the exact, case-sensitive command "Import";
                    // everything else is validated and tallied without saving a User5.
                    if (row5.IsValid && Command.Equals("Import"))
                    {
                        row5 = row5.Save();
                        // The Imported stamp is looked up by the saved Id together with JobId, not
                        // by the item's PENDINGRECID.
                        var pUser5 = PrireZa.ImportManager.Data.pUser5.GetFirst("Id= {0} and JOBID = {1}", string.Empty, row5.Id, JobId);
                        pUser5.PendingRecStatusNo = (byte)PendingRecStatuses.Imported;
                        pUser5 = pUser5.Save();
                    }
                    else
                    {
                        // A repeated USER5ID in one batch overwrites the earlier entry in brs.
                        brs[row5.Id] = new Dictionary<string, string>();
                        if (row5.BrokenRulesCollection.Count > 0)
                        {
                            if (ResolveBrokenUserXRules(brs, row5.Id, row5.BrokenRulesCollection))
                            {
                                badRecords = badRecords + 1;
                            }
                            else
                            {
                                goodRecords = goodRecords + 1;
                            }
                        }
                        else
                        {
                            goodRecords = goodRecords + 1;
                        }
                        // The pending row's status is Valid or Broken according to IsValid,
                        // regardless of which counter was incremented.
                        var pUser5p = ImportManager.Data.pUser5.Get(item.PendingRecNo);
                        if (row5.IsValid)
                        {
                            pUser5p.PendingRecStatusNo = (byte)PendingRecStatuses.Valid;
                        }
                        else
                        {
                            pUser5p.PendingRecStatusNo = (byte)PendingRecStatuses.Broken;
                        }

                        pUser5p.Save();
                    }
                }
            }
        }

        /// <summary>
        /// The create prireza user 6.
        /// </summary>
        /// <param name="XmlData">
        /// The xml data.
        /// </param>
        /// <param name="Command">
        /// The command.
        /// </param>
        /// <param name="JobId">
        /// The job id.
        /// </param>
        /// <param name="brs">
        /// The brs.
        /// </param>
        /// <param name="goodRecords">
        /// The good records.
        /// </param>
        /// <param name="badRecords">
        /// The bad records.
        /// </param>
        private static void CreatePrireZaUser6(string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
        {
            // Same flow as CreatePrireZaUser4, but reading USER6ID and working with User6 objects
            // and pUser6 pending rows.
            goodRecords = 0;
            badRecords = 0;
            XDocument doc = XDocument.Parse(XmlData);
            if (doc != null)
            {
                // A missing child element in any Item throws while the list is built, before any
                // User6 is saved.
                var items = doc.Descendants("Item").Select(
                      x => new
                      {
                          PendingRecNo = x.Element("PENDINGRECID").Value,
                          Id = x.Element("USER6ID").Value ?? string.Empty,
                          Name = x.Element("NAME").Value ?? string.Empty,
                          Comments = x.Element("COMMENTS").Value ?? string.Empty,
                          MonthlyRedFlag = string.Empty != x.Element("MONTHLYREDFLAG").Value ? x.Element("MONTHLYREDFLAG").Value : "0",
                          YearlyRedFlag = string.Empty != x.Element("YEARLYREDFLAG").Value ? x.Element("YEARLYREDFLAG").Value : "0",
                          WeeklyRedFlag = string.Empty != x.Element("WEEKLYREDFLAG").Value ? x.Element("WEEKLYREDFLAG").Value : "0",
                          UserLocalID = x.Element("USERLOCALID").Value ?? string.Empty,
                          UserSiteID = x.Element("USERSITEID").Value ?? string.Empty
                      }).ToList();
                User6 row6;
                foreach (var item in items)
                {
                    row6 = User6.Create();

                    row6.Id = item.Id;
                    row6.Name = item.Name;
                    row6.Comments = item.Comments;
                    row6.MonthlyRedFlag = GetDecimalValueFromString(item.MonthlyRedFlag);
                    row6.YearlyRedFlag = GetDecimalValueFromString(item.YearlyRedFlag);
                    row6.WeeklyRedFlag = GetDecimalValueFromString(item.WeeklyRedFlag);
                    row6.UserLocalID = item.UserLocalID;
                    row6.UserSiteID = item.UserSiteID;


                    // Only a valid item under the exact command "Import" is saved; Command is not
                    // read when the row is invalid.
                    if (row6.IsValid && Command.Equals("Import"))
                    {
                        row6 = row6.Save();
                        var pUser6 = PrireZa.ImportManager.Data.pUser6.GetFirst("Id= {0} and JOBID = {1}", string.Empty, row6.Id, JobId);
                        pUser6.PendingRecStatusNo = (byte)PendingRecStatuses.Imported;
                        pUser6 = pUser6.Save();
                    }
                    else
                    {
                        // A repeated USER6ID in one batch overwrites the earlier entry in brs.
                        brs[row6.Id] = new Dictionary<string, string>();
                        if (row6.BrokenRulesCollection.Count > 0)
                        {
                            if (ResolveBrokenUserXRules(brs, row6.Id, row6.BrokenRulesCollection))
                            {
                                badRecords = badRecords + 1;
                            }
                            else
                            {
                                goodRecords = goodRecords + 1;
                            }
                        }
                        else
                        {
                            goodRecords = goodRecords + 1;
                        }
                        // Fetched by PENDINGRECID, unlike the Import branch, which matches on Id
                        // and JobId.
                        var pUser6p = ImportManager.Data.pUser6.Get(item.PendingRecNo);
                        if (row6.IsValid)
                        {
                            pUser6p.PendingRecStatusNo = (byte)PendingRecStatuses.Valid;
                        }
                        else
                        {
                            pUser6p.PendingRecStatusNo = (byte)PendingRecStatuses.Broken;
                        }

                        pUser6p.Save();
                    }
                }
            }
        }

        #endregion

        #region Check Broken Rules

        /// <summary>
        /// The check rules.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        /// <param name="JobID">
        /// The job id.
        /// </param>
        /// <returns>
        /// The broken rules.
        /// </returns>
        public static Dictionary<string, Dictionary<string, string>> CheckRules(PrireZa.ImportManager.Data.pStation obj, string JobID)
        {
            // Each call builds a new map holding one outer key, the station's CribBin.
            Dictionary<string, Dictionary<string, string>> BrokenRules = new Dictionary<string, Dictionary<string, string>>();
            STATION station = STATION.Create();
            // The pending station's data is copied into the new STATION before its rule collection
            // is read.
            PrireZa.ImportManager.Data.Util.Utilities.CopyStationData(obj, station);

            // CribBin must not be null, because the Dictionary indexer throws on a null key.
            BrokenRules[station.CribBin] = new Dictionary<string, string>();
            if (station.BrokenRulesCollection.Count > 0)
            {
                // ResolveBrokenCribbinRules receives the whole station, false and the job id,
                // unlike the user overloads, which pass only the key and the rule collection; any
                // return value is not used here.
                ResolveBrokenCribbinRules(BrokenRules, station, false, JobID);
            }
            else
            {
                // A record with no broken rules is reported by the single entry "CribBin" →
                // "Valid" rather than by an empty inner map.
                BrokenRules[station.CribBin].Add("CribBin", "Valid");
            }

            return BrokenRules;
        }

        /// <summary>
        /// The check rules.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        /// <param name="JobID">
        /// The job id.
        /// </param>
        /// <returns>
        /// The broken rules.
        /// </returns>
        public static Dictionary<string, Dictionary<string, string>> CheckRules(PrireZa.ImportManager.Data.pEmployee obj, string JobID)
        {
            Dictionary<string, Dictionary<string, string>> BrokenRules = new Dictionary<string, Dictionary<string, string>>();
            EMPLOYEE employee = EMPLOYEE.Create();
            // The employee business object is filled from the pending record before its rules are
            // inspected.
            PrireZa.ImportManager.Data.Util.Utilities.CopyEmployeeData(obj, employee);

            // The outer key is the employee Id, which must not be null for the indexer.
            BrokenRules[employee.Id] = new Dictionary<string, string>();
            if (employee.BrokenRulesCollection.Count > 0)
            {
                // The employee-specific resolver gets the employee object, false and the job id.
                ResolveBrokenEmployeeRules(BrokenRules, employee, false, JobID);
            }
            else
            {
                // A clean employee yields the single entry "Id" → "Valid".
                BrokenRules[employee.Id].Add("Id", "Valid");
            }

            return BrokenRules;
        }

        /// <summary>
        /// The check rules.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        /// <param name="JobID">
        /// The job id.
        /// </param>
        /// <returns>
        /// The broken rules.
        /// </returns>
        public static Dictionary<string, Dictionary<string, string>> CheckRules(PrireZa.ImportManager.Data.pUser1 obj, string JobID)
        {
            Dictionary<string, Dictionary<string, string>> BrokenRules = new Dictionary<string, Dictionary<string, string>>();
            // Unlike the station and employee overloads, the user overloads copy fields inline,
            // property by property, before the rules are read.
            User1 user1 = User1.Create();

            user1.Id = obj.User1ID;
            user1.Name = obj.Name;
            user1.Comments = obj.Comments;
            // The red flags go straight through Convert.ToDecimal, without the empty-to-"0"
            // default that the XML path applies.
            user1.MonthlyRedFlag = Convert.ToDecimal(obj.MonthlyRedFlag);
            user1.YearlyRedFlag = Convert.ToDecimal(obj.YearlyRedFlag);
            user1.WeeklyRedFlag = Convert.ToDecimal(obj.WeeklyRedFlag);
            user1.UserLocalID = obj.UserLocalID;
            user1.UserSiteID = obj.UserSiteID;

            // The result is keyed by User1ID; a null Id makes the indexer throw.
            BrokenRules[user1.Id] = new Dictionary<string, string>();
            if (user1.BrokenRulesCollection.Count > 0)
            {
                // The bool returned by ResolveBrokenUserXRules, which the XML path uses for
                // counting, is not used here.
                ResolveBrokenUserXRules(BrokenRules, user1.Id, user1.BrokenRulesCollection);
            }
            else
            {
                // With no broken rules, "Id" → "Valid" is the only entry for this key.
                BrokenRules[user1.Id].Add("Id", "Valid");
            }

            return BrokenRules;
        }

        /// <summary>
        /// The check rules.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        /// <param name="JobID">
        /// The job id.
        /// </param>
        /// <returns>
        /// The broken rules.
        /// </returns>
        public static Dictionary<string, Dictionary<string, string>> CheckRules(PrireZa.ImportManager.Data.pUser2 obj, string JobID)
        {
            Dictionary<string, Dictionary<string, string>> BrokenRules = new Dictionary<string, Dictionary<string, string>>();
            // Same steps as the User1 overload, with the key taken from User2ID.
            User2 user2 = User2.Create();

            user2.Id = obj.User2ID;
            user2.Name = obj.Name;
            user2.Comments = obj.Comments;
            user2.MonthlyRedFlag = Convert.ToDecimal(obj.MonthlyRedFlag);
            user2.YearlyRedFlag = Convert.ToDecimal(obj.YearlyRedFlag);
            user2.WeeklyRedFlag = Convert.ToDecimal(obj.WeeklyRedFlag);
            user2.UserLocalID = obj.UserLocalID;
            user2.UserSiteID = obj.UserSiteID;

            // A null User2ID makes the Dictionary indexer throw.
            BrokenRules[user2.Id] = new Dictionary<string, string>();
            if (user2.BrokenRulesCollection.Count > 0)
            {
                ResolveBrokenUserXRules(BrokenRules, user2.Id, user2.BrokenRulesCollection);
            }
            else
            {
                // A clean User2 is reported as "Id" → "Valid".
                BrokenRules[user2.Id].Add("Id", "Valid");
            }

            return BrokenRules;
        }

        /// <summary>
        /// The check rules.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        /// <param name="JobID">
        /// The job id.
        /// </param>
        /// <returns>
        /// The broken rules.
        /// </returns>
        public static Dictionary<string, Dictionary<string, string>> CheckRules(PrireZa.ImportManager.Data.pUser3 obj, string JobID)
        {
            Dictionary<string, Dictionary<string, string>> BrokenRules = new Dictionary<string, Dictionary<string, string>>();
            // Same steps as the User1 overload, with the key taken from User3ID.
            User3 user3 = User3.Create();

            user3.Id = obj.User3ID;
            user3.Name = obj.Name;
            user3.Comments = obj.Comments;
            user3.MonthlyRedFlag = Convert.ToDecimal(obj.MonthlyRedFlag);
            user3.YearlyRedFlag = Convert.ToDecimal(obj.YearlyRedFlag);
            user3.WeeklyRedFlag = Convert.ToDecimal(obj.WeeklyRedFlag);
            user3.UserLocalID = obj.UserLocalID;
            user3.UserSiteID = obj.UserSiteID;

            // A null User3ID makes the Dictionary indexer throw.
            BrokenRules[user3.Id] = new Dictionary<string, string>();
            if (user3.BrokenRulesCollection.Count > 0)
            {
                ResolveBrokenUserXRules(BrokenRules, user3.Id, user3.BrokenRulesCollection);
            }
            else
            {
                // A clean User3 is reported as "Id" → "Valid".
                BrokenRules[user3.Id].Add("Id", "Valid");
            }

            return BrokenRules;
        }
        #endregion
    }
}
