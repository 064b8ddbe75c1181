/*
 * Imports records of user tables 4 to 6 from an XML batch of Item elements. The three wrappers
 * differ only in their type arguments and in the element that holds the record id, and each hands
 * the work to one generic method. That method reads every Item first. Then, for each item, it
 * builds a new table object, either saves it or records its broken rules in brs, and updates the
 * status of the item's pending row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Csla.WORMapper;
using PrireZa.ImportManager.Data;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace PrireZa.Web.Base.Util
{
    public partial class Utilities
    {
        // User tables 4 to 6 import as tables 1 to 3 do (Utilities.CribMasterRecords.cs): a valid record under
        // "Import" is saved and its pending row marked 3; otherwise the row is counted and marked
        // 1 (valid) or 2 (invalid).
        private static void CreateCribMasterUser4(string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
        {
            CreateCribMasterUserTable<User4, UserItem4, pUser4>("USER4ID", XmlData, Command, JobId, brs, out goodRecords, out badRecords);
        }

        private static void CreateCribMasterUser5(string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
        {
            CreateCribMasterUserTable<User5, UserItem5, pUser5>("USER5ID", XmlData, Command, JobId, brs, out goodRecords, out badRecords);
        }

        private static void CreateCribMasterUser6(string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
        {
            CreateCribMasterUserTable<User6, UserItem6, pUser6>("USER6ID", XmlData, Command, JobId, brs, out goodRecords, out badRecords);
        }

        /// <summary>
        /// T is the table object filled from each item; P is the pending-row type whose status is
        /// written back.
        /// </summary>
        private static void CreateCribMasterUserTable<T, U, P>(string idElement, string XmlData, string Command, string JobId, Dictionary<string, Dictionary<string, string>> brs, out int goodRecords, out int badRecords)
            where T : UserTable<T, U>
            where U : WORMapperBusinessBase<U>, IUserItemData
            where P : WORMapperBusinessBase<P>
        {
            // The out values start at zero, so a batch with no Item elements, or one where every
            // item is saved, reports 0 and 0; only unsaved items are counted.
            goodRecords = 0;
            badRecords = 0;
            XDocument doc = XDocument.Parse(XmlData);
            // ToList reads all items before any save, so an Item that lacks one of these elements
            // throws here and nothing from the batch is written. An empty red-flag element, such
            // as <WEEKLYREDFLAG/>, is converted from "0".
            var data = (from x in doc.Descendants("Item")
                        select new
                        {
                            // PendingRecNo stays as text; it is the key used to fetch the pending
                            // row when the item is not saved.
                            PendingRecNo = x.Element("PENDINGRECID").Value,
                            Id = x.Element(idElement).Value ?? string.Empty,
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
                T user = WORMapperBusinessBase<T>.Create();
                user.Id = p.Id;
                user.Name = p.Name;
                user.Comments = p.Comments;
                user.MonthlyRedFlag = Utilities.GetDecimalValueFromString(p.MonthlyRedFlag);
                user.YearlyRedFlag = Utilities.GetDecimalValueFromString(p.YearlyRedFlag);
                user.WeeklyRedFlag = Utilities.GetDecimalValueFromString(p.WeeklyRedFlag);
                user.UserLocalID = p.UserLocalID;
                user.UserSiteID = p.UserSiteID;

                P pendingData;
                // String Equals is ordinal and case-sensitive, so only the exact command "Import"
                // saves; any other command only validates and counts.
                if (user.IsValid && Command.Equals("Import"))
                {
                    // The instance returned by Save replaces user. Its Id, together with the job,
                    // then finds the pending row, rather than PendingRecNo.
                    user = user.Save();
                    pendingData = WORMapperBusinessBase<P>.GetFirst("Id= {0} and JOBID = {1}", string.Empty, user.Id, JobId);
                    ReflectHelper.SetPropertyValue(pendingData, "PendingRecStatusNo", (byte?)3);
                }
                else
                {
                    // The entry for this id is reset before the rules are resolved, so an id seen
                    // twice keeps only the rules of its last item. An item with broken rules
                    // counts as bad only when ResolveBrokenUserXRules returns true; otherwise it
                    // counts as good, like a valid item.
                    brs[user.Id] = new Dictionary<string, string>();
                    if (user.BrokenRulesCollection.Count > 0 && Utilities.ResolveBrokenUserXRules(brs, user.Id, user.BrokenRulesCollection))
                        badRecords += 1;
                    else
                        goodRecords += 1;

                    pendingData = WORMapperBusinessBase<P>.Get(p.PendingRecNo);
                    // The status follows IsValid alone, whichever count the item went to.
                    ReflectHelper.SetPropertyValue(pendingData, "PendingRecStatusNo", (byte?)(user.IsValid ? 1 : 2));
                }
                pendingData.Save();
            }
        }
    }
}
