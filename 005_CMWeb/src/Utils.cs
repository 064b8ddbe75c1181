/*
 * Builds Stimulsoft reports for the web reports area. A report definition is loaded from disk or
 * from a report record, its saved data connections are replaced by one SQL connection from the
 * "Base" connection descriptor, and its dictionary is filled with SQL fragments that the report's
 * queries can splice in. Most setters turn a caller's comma-separated selection into an IN clause
 * through a matching Get...InClause builder and store it under a fixed variable name, using "1=1"
 * when nothing is selected. Other helpers produce WHERE conditions, SELECT expressions and header
 * text for the low-stock and overstock options, using NVL instead of ISNULL when the provider is
 * Oracle. SetGroupBands rewrites the group bands of a drill-down report, and a few helpers round
 * dates to month or year boundaries. A report is loaded first and then passed to the setters; the
 * class keeps no fields of its own.
 */
using Csla;
using Csla.WORMapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Globalization;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.BOL.WxUser;
using ValviVik.CribMaster.Localization;
using ValviVik.CribMaster.Data.Util;
using CMWeb.Areas.Reports.Models;
using System.IO;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using CMWeb.Areas.Reports.Controllers;
using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;

public static class Utils
{
    /// <summary>
    /// Loads the named report file from the configured data directory. An empty or null data path
    /// throws before any file is read, and the returned report's dictionary holds only the one SQL
    /// database added at the end.
    /// </summary>
    internal static StiReport LoadReport(string reportName)
    {
        StiReport report = new StiReport();

        string drive = GlobalSettingsCache.DataPath;
        if (string.IsNullOrEmpty(drive))
            throw new Exception("Data Directory/Path is null, you must set up a data location!");

        // Path.Combine returns reportName unchanged when it is a rooted path, so an absolute name
        // ignores the data directory.
        report.Load(Path.Combine(drive, reportName));

        // Connections saved in the template are cleared, so the report reads through the single
        // connection added next instead of one stored by the designer.
        report.Dictionary.Databases.Clear();

        // The connection string comes from the "Base" descriptor. The entry is added by name,
        // which is the name the template's data sources look up.
        report.Dictionary.Databases.Add(new StiSqlDatabase("CribMaster", Cfg.GetConnectionDescriptor("Base").ConnectionString));

        return report;
    }

    /// <summary>
    /// Loads the report described by a Reports record, which supplies the file name. The record's
    /// file is resolved to a full path before loading. Like the other overloads it replaces the
    /// data connections, and it also records the loaded file in a ReportFileName variable when the
    /// template has none.
    /// </summary>
    internal static StiReport LoadReport(int ReportID)
    {
        StiReport report = new StiReport();

        Reports report_ent = Reports.Get(ReportID);

        // The report's file where the report pages find it: the custom folder's copy, else the reports folder's.
        report.Load(ValviVik.CribMaster.BOL.Ranger.RangerBO.MakeFullReportName(report_ent.ReportFilename));

        report.Dictionary.Databases.Clear();

        // The variable is added only when absent, so a template that already declares
        // ReportFileName keeps its own definition. The value is the report's ReportFile after
        // loading.
        if (!report.Dictionary.Variables.Contains("ReportFileName"))
        {
            report.Dictionary.Variables.Add("Internal", "ReportFileName", report.ReportFile);
        }

        report.Dictionary.Databases.Add(new StiSqlDatabase("CribMaster", Cfg.GetConnectionDescriptor("Base").ConnectionString));

        return report;
    }

    /// <summary>
    /// Loads a report from a path relative to the web application, resolved with Server.MapPath, so
    /// it needs a live HttpContext.Current and fails outside a request. It also sets vConsignment
    /// from the consignment choice before replacing the data connections.
    /// </summary>
    internal static StiReport LoadReport(string reportName, int? consignment)
    {
        StiReport report = new StiReport();

        report.Load(HttpContext.Current.Server.MapPath(reportName));

        Utils.SetConsignmentVariable(consignment, report);

        report.Dictionary.Databases.Clear();

        report.Dictionary.Databases.Add(new StiSqlDatabase("CribMaster", Csla.WORMapper.Cfg.GetConnectionDescriptor("Base").ConnectionString));

        return report;
    }

    /// <summary>
    /// Stores the low-stock condition for the given flag combination in vBinQtyFlag. An unsupported
    /// combination throws inside GetLowstockWhereClause, and no variable is added.
    /// </summary>
    internal static void SetBinQtyFlagVariable(int binQtyFlag, StiReport report)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();
        f.Append(Utils.GetLowstockWhereClause(binQtyFlag));
        report.Dictionary.Variables.Add("vBinQtyFlag", f.ToString());
    }

    /// <summary>
    /// Maps the consignment choice to vConsignment. 0 gives an always-true condition that still
    /// names the Consignment column, 1 keeps consignment rows only, and 2 keeps rows where
    /// Consignment is null or 0. Null or any other value gives plain "1=1", so unlike
    /// GetConsignmentWhereClause this never throws.
    /// </summary>
    internal static void SetConsignmentVariable(int? consignment, StiReport report)
    {
        switch (consignment)
        {
            case 0:
                report.Dictionary.Variables.Add("vConsignment", " (1=1 or Consignment = 1)");
                break;
            case 1:
                report.Dictionary.Variables.Add("vConsignment", " (Consignment = 1)");
                break;
            case 2:
                report.Dictionary.Variables.Add("vConsignment", " (Consignment is null or consignment = 0)");
                break;
            default:
                report.Dictionary.Variables.Add("vConsignment", "1=1");
                break;
        }
    }

    /// <summary>
    /// Stores in vUDFs the AND-joined UDF tests that GetDrillDownUDFsInClause builds from a
    /// '|'-separated list, or "1=1" for null or empty input. A malformed entry or an invalid UDF
    /// name throws before the variable is added.
    /// </summary>
    internal static void SetDrillDownUDFsVariables(string csv, StiReport report)
    {
        if (!string.IsNullOrEmpty(csv))
        {
            SQLFilterBuilder f = new SQLFilterBuilder();
            f.Append(Utils.GetDrillDownUDFsInClause(csv));
            report.Dictionary.Variables.Add("vUDFs", f.ToString());
        }
        else
        {
            report.Dictionary.Variables.Add("vUDFs", "1=1");
        }
    }

    internal static void SetOverstockBasisVariable(int overstockBasis, StiReport report)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();
        f.Append(Utils.GetOverstockBasisWhereClause(overstockBasis));
        report.Dictionary.Variables.Add("vOverstockBasis", f.ToString());
    }

    /// <summary>
    /// Returns the zero-based position of the first entry in paths equal to fieldName, or -1 when
    /// none matches. String == is ordinal and case-sensitive. For paths {"Site","Crib","Item"},
    /// "Crib" gives 1 and "Bin" gives -1, and an empty array gives -1.
    /// </summary>
    internal static int GetDrillDownlevel(String fieldName, String[] paths)
    {
        int level = 0;
        Boolean found = false;
        foreach (String s in paths)
        {
            if (fieldName == s)
            {
                found = true;
                break;
            }
            else
                level++;
        }
        if (found)
            return level;
        else
            return -1;
    }

    /// <summary>
    /// Follows the same pattern as the other CSV setters: vItemValues gets a UDFValue IN list, or
    /// "1=1" when nothing is selected.
    /// </summary>
    internal static void SetUDFValuesVariable(string csv, StiReport report)
    {
        if (!string.IsNullOrEmpty(csv))
        {
            SQLFilterBuilder f = new SQLFilterBuilder();
            f.Append(Utils.GetUDFFielValueInClause(csv));
            report.Dictionary.Variables.Add("vItemValues", f.ToString());
        }
        else
        {
            report.Dictionary.Variables.Add("vItemValues", "1=1");
        }
    }

    /// <summary>
    /// vItemClasses gets the item-class condition. GetItemClassInClause has its own fallback for
    /// empty input, but this method never reaches it because empty input is turned into "1=1" here
    /// first.
    /// </summary>
    internal static void SetItemClassVariable(string csv, StiReport report)
    {
        if (!string.IsNullOrEmpty(csv))
        {
            SQLFilterBuilder f = new SQLFilterBuilder();
            f.Append(Utils.GetItemClassInClause(csv));
            report.Dictionary.Variables.Add("vItemClasses", f.ToString());
        }
        else
        {
            report.Dictionary.Variables.Add("vItemClasses", "1=1");
        }
    }

    /// <summary>
    /// vItemTypes gets an ItemType IN list of integers. Ambiguous qualifies the column as
    /// ItemType.ItemType, and a non-integer entry throws FormatException before the variable is
    /// added.
    /// </summary>
    internal static void SetItemTypeVariable(string csv, StiReport report, bool Ambiguous = false)
    {
        if (!string.IsNullOrEmpty(csv))
        {
            SQLFilterBuilder f = new SQLFilterBuilder();
            f.Append(Utils.GetItemTypeInClause(csv, Ambiguous));
            report.Dictionary.Variables.Add("vItemTypes", f.ToString());
        }
        else
        {
            report.Dictionary.Variables.Add("vItemTypes", "1=1");
        }
    }

    /// <summary>
    /// vBinTypes gets a BinType IN list. Every entry must parse as an Int32, or Convert throws.
    /// </summary>
    internal static void SetBinTypeVariable(string csv, StiReport report)
    {
        if (!string.IsNullOrEmpty(csv))
        {
            SQLFilterBuilder f = new SQLFilterBuilder();
            f.Append(Utils.GetBinTypeInClause(csv));
            report.Dictionary.Variables.Add("vBinTypes", f.ToString());
        }
        else
        {
            report.Dictionary.Variables.Add("vBinTypes", "1=1");
        }
    }

    /// <summary>
    /// vSiteIDs and vSites (see SetSitesVariable) come from two builders that give the same
    /// "(SiteID in (...))" shape, differing only in keyword case. Entries are inserted verbatim, so
    /// any quoting must already be in the CSV.
    /// </summary>
    internal static void SetSiteIDsVariable(string csv, StiReport report)
    {
        if (!string.IsNullOrEmpty(csv))
        {
            SQLFilterBuilder f = new SQLFilterBuilder();
            f.Append(Utils.GetSiteIDInClause(csv));
            report.Dictionary.Variables.Add("vSiteIDs", f.ToString());
        }
        else
        {
            report.Dictionary.Variables.Add("vSiteIDs", "1=1");
        }
    }

    /// <summary>
    /// vTransTypes filters on TypeDescription. Entries are inserted as given, so each text value
    /// must already carry its SQL quotes.
    /// </summary>
    internal static void SetTransTypeVariable(string csv, StiReport report)
    {
        if (!string.IsNullOrEmpty(csv))
        {
            SQLFilterBuilder f = new SQLFilterBuilder();
            f.Append(Utils.GetTransTypeInClause(csv));
            report.Dictionary.Variables.Add("vTransTypes", f.ToString());
        }
        else
        {
            report.Dictionary.Variables.Add("vTransTypes", "1=1");
        }
    }

    /// <summary>
    /// Unlike the CSV setters, these two have no empty fallback: the value always comes from the
    /// percentage, and 0 means the plain Maximum.
    /// </summary>
    internal static void SetPercentageOverMaximumWhereVariable(StiReport report, int percentageOverMaximum)
    {
        report.Dictionary.Variables.Add("vPercentageOverMaximumWhere", Utils.GetPercentageOverMaximumWhereClause(percentageOverMaximum));
    }

    /// <summary>
    /// Pairs with the WHERE variable above. Both use the same 1 + pct/100 factor, so the displayed
    /// Threshold equals the limit the filter compared against.
    /// </summary>
    internal static void SetPercentageOverMaximumSelectVariable(StiReport report, int percentageOverMaximum)
    {
        report.Dictionary.Variables.Add("vPercentageOverMaximumSelect", Utils.GetPercentaeOverMaximumSelectColumn(percentageOverMaximum));
    }

    /// <summary>
    /// Uses the one-argument GetSiteInClause, so the SiteID column is not qualified with a table
    /// name.
    /// </summary>
    internal static void SetSitesVariable(string csv, StiReport report)
    {
        if (!string.IsNullOrEmpty(csv))
        {
            SQLFilterBuilder f = new SQLFilterBuilder();
            f.Append(Utils.GetSiteInClause(csv));
            report.Dictionary.Variables.Add("vSites", f.ToString());
        }
        else
        {
            report.Dictionary.Variables.Add("vSites", "1=1");
        }
    }

    /// <summary>
    /// vEmployeeIDs gets an EmployeeID IN list, with entries inserted verbatim.
    /// </summary>
    internal static void SetEmployeeIDsVariable(string csv, StiReport report)
    {
        if (!string.IsNullOrEmpty(csv))
        {
            SQLFilterBuilder f = new SQLFilterBuilder();
            f.Append(Utils.GetEmployeeInClause(csv));
            report.Dictionary.Variables.Add("vEmployeeIDs", f.ToString());
        }
        else
        {
            report.Dictionary.Variables.Add("vEmployeeIDs", "1=1");
        }
    }

    /// <summary>
    /// Turns one UDF value into a SQL literal after trimming it. Digit-only text stays bare; text
    /// already wrapped in single quotes, with every inner quote doubled, stays as it is; anything
    /// else is wrapped in quotes with each quote doubled. So " 42 " gives 42, 'abc' stays 'abc',
    /// O'Brien gives 'O''Brien', and empty input gives ''.
    /// </summary>
    private static string ToSqlLiteral(string value)
    {
        string v = value.Trim();
        // Only ASCII digits count, so a signed or decimal value such as -5 or 1.5 is quoted as
        // text.
        if (v.Length > 0 && v.All(c => c >= '0' && c <= '9'))
            return v;
        // If removing every doubled quote pair leaves no single quote, the inner text is already
        // escaped. The value 'it's' fails this test and is re-escaped as '''it''s'''.
        if (v.Length >= 2 && v[0] == '\'' && v[v.Length - 1] == '\'' && !v.Substring(1, v.Length - 2).Replace("''", "").Contains("'"))
            return v;
        return "'" + v.Replace("'", "''") + "'";
    }

    /// <summary>
    /// Builds "(TypeDescription in (a,b))" from the CSV, inserting each entry exactly as split,
    /// spaces included. Null or empty input returns an empty builder, not an always-true condition,
    /// which is why the setter checks for empty input itself.
    /// </summary>
    internal static SQLFilterBuilder GetTransTypeInClause(string transTypeCSV)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        if (!string.IsNullOrEmpty(transTypeCSV))
        {
            string[] transTypes = transTypeCSV.Split(',');

            f.Append("(TypeDescription in (");
            string last = transTypes.Last();
            foreach (string str in transTypes)
            {
                f.AppendFormat("{0}", str);
                // A comma follows every entry that differs from the last one, so the list ends
                // without a trailing comma.
                if (!str.Equals(last))
                    f.Append(",");
            }
            f.Append("))");
        }

        return f;
    }

    /// <summary>
    /// Has the same shape as the transaction-type builder, for the SiteID column. Split always
    /// yields at least one element, so the count check always passes and the closing "))" always
    /// matches the opening text.
    /// </summary>
    internal static SQLFilterBuilder GetSiteIDInClause(string SideIDCSV)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        if (!string.IsNullOrEmpty(SideIDCSV))
        {
            string[] siteIDs = SideIDCSV.Split(',');

            if (siteIDs.Count() > 0)
            {
                f.Append("(SiteID in (");
                string last = siteIDs.Last();
                foreach (string str in siteIDs)
                {
                    f.AppendFormat("{0}", str);
                    if (!str.Equals(last))
                        f.Append(",");
                }
            }
            f.Append("))");

        }

        return f;
    }

    /// <summary>
    /// Parses every entry to an int first, so a bad entry throws FormatException before anything is
    /// appended. The parsed numbers, not the raw text, go into the list, so " 3" is written as 3.
    /// </summary>
    internal static SQLFilterBuilder GetItemTypeInClause(string ItemTypeCSV, bool Ambiguous = false)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        if (!string.IsNullOrEmpty(ItemTypeCSV))
        {
            int[] itemTypes = ItemTypeCSV.Split(',').Select(n => Convert.ToInt32(n)).ToArray();

            if (itemTypes.Count() > 0)
            {
                if (Ambiguous)
                    f.Append("(ItemType.ItemType in (");
                else
                    f.Append("(ItemType in (");

                int last = itemTypes.Last();
                foreach (int id in itemTypes)
                {
                    f.AppendFormat("{0}", id);
                    if (!id.Equals(last))
                        f.Append(",");
                }
            }
            f.Append("))");
        }

        return f;
    }

    /// <summary>
    /// Uses the same integer handling as the item-type builder, for the BinType column; empty input
    /// returns an empty builder.
    /// </summary>
    internal static SQLFilterBuilder GetBinTypeInClause(string BinTypeCSV)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();
        if (!string.IsNullOrEmpty(BinTypeCSV))
        {
            int[] binTypes = BinTypeCSV.Split(',').Select(n => Convert.ToInt32(n)).ToArray();

            if (binTypes.Count() > 0)
            {
                f.Append("(BinType in (");
                int last = binTypes.Last();
                foreach (int i in binTypes)
                {
                    f.AppendFormat("{0}", i);
                    if (!i.Equals(last))
                        f.Append(",");
                }
            }
            f.Append("))");
        }

        return f;
    }

    /// <summary>
    /// Builds the item-class condition, treating the pseudo-entry "(None)" as "no item class".
    /// Empty input gives an always-true clause, and "(None)" alone gives ITEMCLASS IS NULL. A mix
    /// such as 'A',(None),'B' gives "(ItemClass in ('A','B') OR ITEMCLASS IS NULL)". The match on
    /// "(None)" is exact, so a quoted or padded form is treated as a real class.
    /// </summary>
    internal static SQLFilterBuilder GetItemClassInClause(string itemClassesCSV)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        if (string.IsNullOrEmpty(itemClassesCSV))
            f.Append("(1=1 or ItemClass = 'x')");
        else
        {
            // Check for only (None)
            string[] itemClasses = itemClassesCSV.Split(',');

            if (itemClasses.Count() == 1 && itemClasses[0] == "(None)")
            {
                f.Append("(ITEMCLASS IS NULL)");
            }
            else
            {
                f.Append("(ItemClass in (");
                // This flag marks whether or not to add the special clause at the end
                bool noneChosen = false;

                // The comma test compares against the last real class, so a (None) at the end of
                // the list leaves no trailing comma.
                string last = itemClasses.LastOrDefault(s => !s.Equals("(None)"));
                foreach (string str in itemClasses)
                {
                    // Don't add "(None)" to the list of classes since it's not an actual item class
                    if (str.Equals("(None)"))
                    {
                        noneChosen = true;
                    }
                    else
                    {
                        f.AppendFormat("{0}", str);
                        if (!str.Equals(last))
                            f.Append(",");
                    }
                }

                // Closes the IN list only. The outer parenthesis is closed after the optional null
                // test, so the OR stays inside it.
                f.Append(")");

                if (noneChosen)
                    f.Append(" OR ITEMCLASS IS NULL");

                f.Append(")");
            }
        }

        return f;
    }

    /// <summary>
    /// Builds "(UDFValue IN (...))" with entries inserted verbatim; empty input yields an empty
    /// builder.
    /// </summary>
    internal static SQLFilterBuilder GetUDFFielValueInClause(string UDFValueCSV)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        if (!string.IsNullOrEmpty(UDFValueCSV))
        {
            string[] UDFValues = UDFValueCSV.Split(',');
            f.Append("(UDFValue IN (");
            string last = UDFValues.Last();
            foreach (string str in UDFValues)
            {
                f.AppendFormat("{0}", str);
                if (!str.Equals(last))
                    f.Append(",");
            }

            f.Append("))");
        }

        return f;
    }

    /// <summary>
    /// Builds an AND of per-UDF tests from a '|'-separated list of Name=Value entries, so
    /// "Color=Red|Size=(None)" becomes "(Color = 'Red' AND Size IS NULL)". Names are checked
    /// character by character, and values pass through ToSqlLiteral. An entry without '=' makes
    /// Remove throw ArgumentOutOfRangeException.
    /// </summary>
    internal static SQLFilterBuilder GetDrillDownUDFsInClause(string UDFValuesCSV)
    {
        // Returns an empty filter rather than "1=1"; SetDrillDownUDFsVariables writes the
        // always-true text itself.
        if (string.IsNullOrEmpty(UDFValuesCSV))
            return "";

        string[] values = UDFValuesCSV.Split('|');

        string filter = "(";

        foreach (string str in values)
        {
            // The name is everything before the first '=' and the value is everything after it, so
            // any later '=' signs stay in the value.
            string udfName = str.Remove(str.IndexOf('=')).Trim();
            // Only letters, digits, underscores and dots are accepted. A table-qualified name such
            // as Item.Color passes, while spaces or quotes throw ArgumentException.
            if (!udfName.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.'))
                throw new ArgumentException("Invalid UDF name.");
            // The test looks at the whole entry, so any entry whose text contains "(None)" becomes
            // an IS NULL test and its value is ignored.
            if (str.Contains("(None)"))
            {
                filter += string.Format("{0} IS NULL AND ", udfName);
            }
            else
                filter += string.Format("{0} = {1} AND ", udfName, ToSqlLiteral(str.Substring(str.IndexOf('=') + 1)));
        }

        // Drops the final " AND " (five characters). Every loop pass either appends one or throws,
        // so there is always one to drop.
        filter = filter.Remove(filter.Length - 5);
        filter += ")";

        return filter;
    }

    /// <summary>
    /// Table-qualified variant: it writes "T.SiteID IN (a,b)" without the outer parentheses that
    /// the one-argument overload adds. tablename is inserted as given.
    /// </summary>
    internal static SQLFilterBuilder GetSiteInClause(string SiteIDCSV, string tablename)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        if (!string.IsNullOrEmpty(SiteIDCSV))
        {
            string[] siteIDs = SiteIDCSV.Split(',');
            f.Append(string.Format("{0}.SiteID IN (", tablename));
            string last = siteIDs.Last();
            foreach (string id in siteIDs)
            {
                f.AppendFormat("{0}", id);
                if (!id.Equals(last))
                    f.Append(",");
            }
            f.Append(")");
        }

        return f;
    }

    internal static SQLFilterBuilder GetSiteInClause(string SiteIDCSV)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        if (!string.IsNullOrEmpty(SiteIDCSV))
        {
            string[] siteIDs = SiteIDCSV.Split(',');
            f.Append("(SiteID IN (");
            string last = siteIDs.Last();
            foreach (string id in siteIDs)
            {
                f.AppendFormat("{0}", id);
                if (!id.Equals(last))
                    f.Append(",");
            }
            f.Append("))");
        }

        return f;
    }

    /// <summary>
    /// Restricts rows to the sites in the current employee's site profiles, optionally qualified by
    /// tablename. Several profiles give SiteID IN ('A','B'), one gives SiteID = 'A', and none gives
    /// "1=0". A null profile list gives an empty string, meaning no restriction text at all. Each
    /// SiteID is wrapped in single quotes here, unlike in the CSV builders.
    /// </summary>
    internal static string GetSiteIDFilterString(string tablename = "")
    {
        string filter = string.Empty;

        //Get current empployee site profiles
        IList<SiteProfile> siteProfList = null;
        // The profile list is fetched once for the null test and again for use, so each call reads
        // it twice.
        if (SecurityManager.Global.CurrentEmployee.GetSiteProfileList() != null)
        {
            siteProfList = SecurityManager.Global.CurrentEmployee.GetSiteProfileList();

            if (siteProfList.Count > 1)
            {
                StringBuilder str = new StringBuilder();
                if (string.IsNullOrEmpty(tablename))
                    str.Append("SiteID IN (");
                else
                    str.Append(string.Format("{0}.SiteID IN (", tablename));

                // A comma follows every profile except the last, decided by position rather than
                // by comparing values.
                for (int j = 0; j < siteProfList.Count; j++)
                {
                    str.Append(string.Format("'{0}'", siteProfList[j].SiteID));
                    if ((j + 1) == siteProfList.Count)
                    {
                        continue;
                    }
                    else
                    {
                        str.Append(",");
                    }
                }
                str.Append(")");
                filter = str.ToString();
            }
            else if (siteProfList.Count == 1)
                filter = string.IsNullOrEmpty(tablename) ? string.Format("SiteID = '{0}'", siteProfList[0].SiteID) : string.Format("{0}.SiteID = '{1}'", tablename, siteProfList[0].SiteID);
            else
                // No site profile: the employee sees no site's rows.
                filter = "1=0";
        }
        return filter;
    }

    /// <summary>
    /// Builds "(Crib in (...))". Each entry goes through Convert.ToInt16, so leading zeros and
    /// surrounding spaces are dropped ("007" gives 7), and anything outside -32768..32767 throws
    /// OverflowException.
    /// </summary>
    internal static SQLFilterBuilder GetCribInClause(string CribCSV)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        if (!string.IsNullOrEmpty(CribCSV))
        {
            string[] cribIDs = CribCSV.Split(',');

            if (cribIDs.Count() > 0)
            {
                f.Append("(Crib in (");
                string last = cribIDs.Last();
                foreach (string str in cribIDs)
                {
                    f.AppendFormat("{0}", (Convert.ToInt16(str)));
                    // The comma test uses the raw entry text, while the value written is the
                    // converted number.
                    if (!str.Equals(last))
                        f.Append(",");
                }
            }
            f.Append("))");

        }

        return f;
    }

    /// <summary>
    /// Builds an EmployeeID IN list with entries inserted verbatim; empty input gives an empty
    /// builder.
    /// </summary>
    internal static SQLFilterBuilder GetEmployeeInClause(string EmployeeIDCSV)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        if (!string.IsNullOrEmpty(EmployeeIDCSV))
        {
            string[] empIDs = EmployeeIDCSV.Split(',');

            f.Append("(EmployeeID IN (");
            string last = empIDs.Last();
            foreach (string id in empIDs)
            {
                f.AppendFormat("{0}", id);
                if (!id.Equals(last))
                    f.Append(",");
            }
            f.Append("))");
        }

        return f;
    }

    /// <summary>
    /// Gives the same consignment conditions as SetConsignmentVariable, without the leading space.
    /// Here null counts as 0, and any other value throws IndexOutOfRangeException instead of
    /// falling back to "1=1".
    /// </summary>
    internal static SQLFilterBuilder GetConsignmentWhereClause(int? idx)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        switch (idx ?? 0)
        {
            case 0:
                // The "1=1 or" form keeps every row while still naming the Consignment column.
                f.AppendFormat("(1=1 or Consignment = {0})", 1);
                break;
            case 1:
                f.AppendFormat("(Consignment = {0})", 1);
                break;
            case 2:
                f.AppendFormat("(Consignment is null or consignment = {0})", 0);
                break;
            default:
                throw new IndexOutOfRangeException("Invalid consignment index. Valid values are 0,1,2.");
        }

        return f;
    }

    /// <summary>
    /// pct raises the limit by that percentage: 20 gives factor 1.2, so a Maximum of 10 becomes 12
    /// after ROUND and CAST. Invariant culture keeps the decimal separator a dot whatever the
    /// server culture, since a comma would change the SQL. A negative pct lowers the limit.
    /// </summary>
    internal static string GetPercentageOverMaximumWhereClause(int pct)
    {
        // if 0, just return station Quantity > Maximum.
        // otherwise, pct is used as a percentage.

        String s;
        if (pct == 0)
            s = "(Station.Quantity > Maximum)";
        else
            s = String.Format(CultureInfo.InvariantCulture, "(Station.Quantity > (CAST(ROUND(Maximum * {0} ,0) AS INT)))", (1 + (Convert.ToSingle(pct) / 100)));

        return s;
    }

    /// <summary>
    /// Builds the low-stock condition for a combination of eBinQtyFlag values. Each of the seven
    /// non-empty combinations of AtZero, BelowCritical and BelowMin has its own clause, and any
    /// other value throws.
    /// </summary>
    internal static SQLFilterBuilder GetLowstockWhereClause(int binQtyFlag)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        String nv = "ISNULL";
        // Oracle names the null-coalescing function NVL; other providers get ISNULL.
        if (DatabaseHelper.GetProvider().IsOracleProvider)
            nv = "NVL";

        switch ((LowstockReportModel.eBinQtyFlag)binQtyFlag)
        {
            case LowstockReportModel.eBinQtyFlag.AtZero:
                // Every case also requires the effective order point (OverrideOrderPoint when not
                // null, else OrderPoint) to differ from -1, so such rows are left out whatever the
                // flags.
                f.Append(String.Format("((BinQuantity = 0) AND {0}(OverrideOrderPoint, OrderPoint) <> -1)", nv));
                break;
            case LowstockReportModel.eBinQtyFlag.BelowCritical:
                f.Append(String.Format("((binquantity < CriticalPoint) AND {0}(OverrideOrderPoint, OrderPoint) <> -1)", nv));
                break;
            case LowstockReportModel.eBinQtyFlag.BelowMin:
                f.Append(String.Format("((binquantity < {0}(OverrideOrderPoint, OrderPoint)) AND {0}(OverrideOrderPoint, OrderPoint) <> -1)", nv));
                break;
            case LowstockReportModel.eBinQtyFlag.AtZero | LowstockReportModel.eBinQtyFlag.BelowCritical:
                f.Append(String.Format("(((BinQuantity = 0) OR (binquantity < CriticalPoint)) AND {0}(OverrideOrderPoint, OrderPoint) <> -1)", nv));
                break;
            case LowstockReportModel.eBinQtyFlag.AtZero | LowstockReportModel.eBinQtyFlag.BelowMin:
                f.Append(String.Format("(((BinQuantity = 0) OR (binquantity < {0}(OverrideOrderPoint, OrderPoint))) AND {0}(OverrideOrderPoint, OrderPoint) <> -1)", nv));
                break;
            case LowstockReportModel.eBinQtyFlag.BelowCritical | LowstockReportModel.eBinQtyFlag.BelowMin:
                f.Append(String.Format("(((binquantity < CriticalPoint) OR (binquantity < {0}(OverrideOrderPoint, OrderPoint))) AND {0}(OverrideOrderPoint, OrderPoint) <> -1)", nv));
                break;
            case LowstockReportModel.eBinQtyFlag.AtZero | LowstockReportModel.eBinQtyFlag.BelowCritical | LowstockReportModel.eBinQtyFlag.BelowMin:
                f.Append(String.Format("(((binquantity < {0}(OverrideOrderPoint, OrderPoint)) or (binquantity < CriticalPoint) or (BinQuantity = 0)) and {0}(OverrideOrderPoint, OrderPoint) <> -1)", nv));
                break;
            default:
                throw new Exception("Invalid BinQty option");
        }

        return f;
    }

    /// <summary>
    /// Returns the localized labels for the same seven flag combinations as GetLowstockWhereClause,
    /// joined by ", " in a fixed AtZero, BelowCritical, BelowMin order. It throws for the same
    /// values, so the header text and the filter accept the same input.
    /// </summary>
    internal static string GetBinQtyReportHeaderClause(int binQtyFlag)
    {
        String txt = "";

        switch ((LowstockReportModel.eBinQtyFlag)binQtyFlag)
        {
            case LowstockReportModel.eBinQtyFlag.AtZero:
                txt = MultiLanguageHelper.Localize("AtZero");
                break;
            case LowstockReportModel.eBinQtyFlag.BelowCritical:
                txt = MultiLanguageHelper.Localize("BelowCritical");
                break;
            case LowstockReportModel.eBinQtyFlag.BelowMin:
                txt = MultiLanguageHelper.Localize("BelowMin");
                break;
            case LowstockReportModel.eBinQtyFlag.AtZero | LowstockReportModel.eBinQtyFlag.BelowCritical:
                txt = MultiLanguageHelper.Localize("AtZero") + ", " + MultiLanguageHelper.Localize("BelowCritical");
                break;
            case LowstockReportModel.eBinQtyFlag.AtZero | LowstockReportModel.eBinQtyFlag.BelowMin:
                txt = MultiLanguageHelper.Localize("AtZero") + ", " + MultiLanguageHelper.Localize("BelowMin");
                break;
            case LowstockReportModel.eBinQtyFlag.BelowCritical | LowstockReportModel.eBinQtyFlag.BelowMin:
                txt = MultiLanguageHelper.Localize("BelowCritical") + ", " + MultiLanguageHelper.Localize("BelowMin");
                break;
            case LowstockReportModel.eBinQtyFlag.AtZero | LowstockReportModel.eBinQtyFlag.BelowCritical | LowstockReportModel.eBinQtyFlag.BelowMin:
                txt = MultiLanguageHelper.Localize("AtZero") + ", " + MultiLanguageHelper.Localize("BelowCritical") + ", " + MultiLanguageHelper.Localize("BelowMin");
                break;
            default:
                throw new Exception("Invalid BinQty option");
        }

        return txt;
    }

    /// <summary>
    /// Compares stock plus on-order against average usage, the hard maximum, or either one. Values
    /// outside the three handled combinations throw.
    /// </summary>
    internal static SQLFilterBuilder GetOverstockBasisWhereClause(int overstockBasis)
    {
        SQLFilterBuilder f = new SQLFilterBuilder();

        switch ((OverstockReportModel.eOverstockBasisOption)overstockBasis)
        {
            case OverstockReportModel.eOverstockBasisOption.AvgUsage:
                f.Append("(Quantity + OnOrder) > AvgUsage");
                break;
            case OverstockReportModel.eOverstockBasisOption.HardMax:
                f.Append("(Quantity + OnOrder) > Maximum");
                break;
            case OverstockReportModel.eOverstockBasisOption.HardMax | OverstockReportModel.eOverstockBasisOption.AvgUsage:
                f.Append("(Quantity + OnOrder) > AvgUsage OR (Quantity + OnOrder) > Maximum");
                break;
            default:
                throw new Exception("Invalid Overstock Basis option");
        }

        return f;
    }

    /// <summary>
    /// Gives the overstock quantity for the SELECT list. In the combined option the CASE subtracts
    /// the smaller of AvgUsage and Maximum. With Quantity 10, OnOrder 5, AvgUsage 8 and Maximum 12,
    /// overstock is 15 - 8 = 7, in line with the OR filter, where exceeding the lower limit is
    /// enough.
    /// </summary>
    internal static string GetOverstockQtyClause(int overstockBasis)
    {
        string txt = "";

        switch ((OverstockReportModel.eOverstockBasisOption)overstockBasis)
        {
            case OverstockReportModel.eOverstockBasisOption.AvgUsage:
                txt = "(Quantity + OnOrder - AvgUsage) AS Overstock ";
                break;
            case OverstockReportModel.eOverstockBasisOption.HardMax:
                txt = "(Quantity + OnOrder - Maximum) AS Overstock ";
                break;
            case OverstockReportModel.eOverstockBasisOption.HardMax | OverstockReportModel.eOverstockBasisOption.AvgUsage:
                txt = "(Quantity + OnOrder - (CASE WHEN AvgUsage < Maximum THEN AvgUsage ELSE Maximum END)) AS Overstock ";
                break;
            default:
                throw new Exception("Invalid Overstock Basis option");
        }

        return txt;
    }

    /// <summary>
    /// Maps the replenishment cycle values 1, 2, 4, 12, 26 and 52 to localized label keys. Any
    /// other value throws, whereas GetOverstockBasisCriteriaString falls back to its 12-month text.
    /// </summary>
    internal static string GetAverageUsageOptionName(int replCycle)
    {
        string txt = "";

        switch (replCycle)
        {
            case 1:
                txt = MultiLanguageHelper.Localize("Yearly");
                break;
            case 2:
                txt = MultiLanguageHelper.Localize("SemiAnnual");
                break;
            case 4:
                txt = MultiLanguageHelper.Localize("Quarterly");
                break;
            case 12:
                txt = MultiLanguageHelper.Localize("Monthly");
                break;
            case 26:
                txt = MultiLanguageHelper.Localize("BiWeekly");
                break;
            case 52:
                txt = MultiLanguageHelper.Localize("Weekly");
                break;
            default:
                throw new Exception("Invalid Replenishment Cycle option");
        }

        return txt;
    }

    /// <summary>
    /// Gives the overstock value per row: unit price TotalPrice/Quantity times the overstock
    /// quantity, using the same formula as GetOverstockQtyClause, with a null result turned into 0.
    /// With TotalPrice 100, Quantity 10, OnOrder 5 and Maximum 8 under HardMax, the value is 10 * 7
    /// = 70.
    /// </summary>
    internal static string GetOverstockValueClause(int overstockBasis)
    {
        string txt = "";
        String nv = "ISNULL";
        if (DatabaseHelper.GetProvider().IsOracleProvider)
            nv = "NVL";

        switch ((OverstockReportModel.eOverstockBasisOption)overstockBasis)
        {
            case OverstockReportModel.eOverstockBasisOption.AvgUsage:
                txt = String.Format("{0}((TotalPrice/Quantity) * (Quantity + OnOrder - AvgUsage), 0) AS Value", nv);
                break;
            case OverstockReportModel.eOverstockBasisOption.HardMax:
                txt = String.Format("{0}((TotalPrice/Quantity) * (Quantity + OnOrder - Maximum), 0) AS Value", nv);
                break;
            case OverstockReportModel.eOverstockBasisOption.HardMax | OverstockReportModel.eOverstockBasisOption.AvgUsage:
                txt = String.Format("{0}((TotalPrice/Quantity) * (Quantity + OnOrder - (CASE WHEN AvgUsage < Maximum THEN AvgUsage ELSE Maximum END)), 0) AS Value", nv);
                break;
            default:
                throw new Exception("Invalid Overstock Basis option");
        }

        return txt;
    }

    /// <summary>
    /// Uses the same per-row expression as GetOverstockValueClause, wrapped in SUM for grouped
    /// queries. Nulls are replaced with 0 before summing.
    /// </summary>
    internal static string GetOverstockSumValueClause(int overstockBasis)
    {
        string txt = "";
        String nv = "ISNULL";
        if (DatabaseHelper.GetProvider().IsOracleProvider)
            nv = "NVL";

        switch ((OverstockReportModel.eOverstockBasisOption)overstockBasis)
        {
            case OverstockReportModel.eOverstockBasisOption.AvgUsage:
                txt = String.Format("SUM({0}((TotalPrice/Quantity) * (Quantity + OnOrder - AvgUsage) , 0)) AS Value", nv);
                break;
            case OverstockReportModel.eOverstockBasisOption.HardMax:
                txt = String.Format("SUM({0}((TotalPrice/Quantity) * (Quantity + OnOrder - Maximum) , 0)) AS Value", nv);
                break;
            case OverstockReportModel.eOverstockBasisOption.HardMax | OverstockReportModel.eOverstockBasisOption.AvgUsage:
                txt = String.Format("SUM({0}((TotalPrice/Quantity) * (Quantity + OnOrder - (CASE WHEN AvgUsage < Maximum THEN AvgUsage ELSE Maximum END)) , 0)) AS Value", nv);
                break;
            default:
                throw new Exception("Invalid Overstock Basis option");
        }

        return txt;
    }

    /// <summary>
    /// Turns a CSV of indexes into a comma-joined list of the matching entries of lst; for types
    /// "0,2" it returns lst[0] and lst[2] joined by a comma. Each index goes through
    /// Convert.ToInt16, so a non-numeric entry throws, and an out-of-range index makes the list
    /// indexer throw.
    /// </summary>
    internal static string GetReportHeaderClause(IList lst, string types)
    {

        string strType = "";
        string[] TypeArray = types.Split(',');
        foreach (string type in TypeArray)
            strType += lst[Convert.ToInt16(type)].ToString() + ",";

        // Removes the trailing comma added after the last entry.
        if (strType.Length > 0)
            strType = strType.Remove(strType.Length - 1);
        return strType;
    }

    /// <summary>
    /// Gives the total excess value for a summary: units above the threshold times
    /// VItemCostWithBOM.COST, summed. pct 0 uses Maximum; otherwise it uses the same rounded
    /// Maximum * (1 + pct/100) limit as the WHERE clause. So pct 20 with Maximum 10, Quantity 15
    /// and COST 2 gives (15 - 12) * 2 = 6 for that row.
    /// </summary>
    internal static SQLFilterBuilder GetOverstockSummaryValue(int pct)
    {
        // if 0, just return station Quantity > Maximum.
        // otherwise, pct is used as a percentage.
        string expression;
        if (pct == 0)
            expression = "SUM((STATION.Quantity - Maximum) * VItemCostWithBOM.COST) AS Value ";
        else
            expression = String.Format(CultureInfo.InvariantCulture, "SUM((STATION.Quantity - CAST(ROUND(Maximum * {0} ,0) AS INT)) * VItemCostWithBOM.COST) AS Value ", (1 + (Convert.ToSingle(pct) / 100)));

        return expression;
    }

    /// <summary>
    /// Per-row form of GetOverstockSummaryValue, without SUM; the excess count and the cost factor
    /// are the same.
    /// </summary>
    internal static string GetOverstockDetailValue(int pct)
    {
        // if 0, just return station Quantity > Maximum.
        // otherwise, pct is used as a percentage.
        string expression;
        if (pct == 0)
            expression = "((STATION.Quantity - Maximum) * VItemCostWithBOM.COST) AS Value ";
        else
            expression = String.Format(CultureInfo.InvariantCulture, "(STATION.Quantity - CAST(ROUND(Maximum * {0} ,0) AS INT)) * VItemCostWithBOM.COST AS Value ", (1 + (Convert.ToSingle(pct) / 100)));

        return expression;
    }

    /// <summary>
    /// Threshold column showing the limit that GetPercentageOverMaximumWhereClause uses for the
    /// same pct.
    /// </summary>
    internal static string GetPercentaeOverMaximumSelectColumn(int pct)
    {
        string txt;

        // If 0, just return hard maximum
        if (pct == 0)
            txt = "Maximum AS Threshold ";
        else
            txt = String.Format(CultureInfo.InvariantCulture, "(CAST(ROUND(Maximum * {0} ,0) AS INT)) AS Threshold ", (1 + (Convert.ToSingle(pct) / 100)));

        return txt;
    }

    /// <summary>
    /// Moves to the 1st of the month, adds one month and steps back a day, so month length and leap
    /// years come from DateTime itself; any day of February in a leap year gives the 29th. The time
    /// of day is dropped, and the result has Unspecified kind.
    /// </summary>
    internal static DateTime LastDayOfMonth(DateTime dt)
    {
        dt = new DateTime(dt.Year, dt.Month, 1);
        dt = dt.AddMonths(1);
        dt = dt.AddDays(-1);
        return dt;
    }

    /// <summary>
    /// Keeps only the year and month; the time of day is dropped and the kind becomes Unspecified.
    /// </summary>
    internal static DateTime FirstDayOfMonth(DateTime dt)
    {
        dt = new DateTime(dt.Year, dt.Month, 1);
        return dt;
    }

    internal static DateTime FirstDayOfYear(DateTime dt)
    {
        dt = new DateTime(dt.Year, 1, 1);
        return dt;
    }

    /// <summary>
    /// Sets up the two group levels of a drill-down report from the drill path, the current drill
    /// level, the user field and the totals mode. The template must contain GroupHeaderBand1/2,
    /// GroupFooterBand1/2, GroupHeaderText1/2 and GroupFooterText10/20. A missing or differently
    /// typed component makes the as-cast null, and the first use then throws. Each active level
    /// groups on "{source.field}", with "field: '{source.field}'" as header and "field
    /// '{source.field}' Total:" as footer; an unused level has both bands disabled.
    /// </summary>
    internal static void SetGroupBands(String[] path, int maindrilldownlvl, String userfield, DrilldownChartsController.GridTotals totalsmode, StiReport report, String source)
    {
        var h1band = report.GetComponentByName("GroupHeaderBand1") as Stimulsoft.Report.Components.StiGroupHeaderBand;
        var h2band = report.GetComponentByName("GroupHeaderBand2") as Stimulsoft.Report.Components.StiGroupHeaderBand;
        var f1band = report.GetComponentByName("GroupFooterBand1") as Stimulsoft.Report.Components.StiGroupFooterBand;
        var f2band = report.GetComponentByName("GroupFooterBand2") as Stimulsoft.Report.Components.StiGroupFooterBand;

        // Grand
        if (totalsmode == DrilldownChartsController.GridTotals.GT)
        {
            // Grand totals: level 1 groups on the first path entry, with any entry containing
            // "Crib" collapsed to the Crib field.
            String a = path[0].Contains("Crib") ? "Crib" : path[0];
            // Doubled braces in the format string produce literal braces, so source "Data" and
            // field "Crib" give the expression {Data.Crib}.
            h1band.Condition = new Stimulsoft.Report.Components.StiGroupConditionExpression(String.Format("{{{0}.{1}}}", source, a));
            (report.GetComponentByName("GroupHeaderText1") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0}: '{{{1}.{0}}}'", a, source);
            (report.GetComponentByName("GroupFooterText10") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0} '{{{1}.{0}}}' Total:", a, source);

            // (None) level
            if (path.Length > 1)
            {
                // When both of the first two entries are crib-related, level 2 groups on Item so
                // it does not repeat level 1's Crib grouping. A crib-related second entry on its
                // own groups on Crib, and any other entry is used as is.
                if (path[1].Contains("Crib") && a.Contains("Crib"))
                {
                    a = "Item";
                }
                else if (path[1].Contains("Crib"))
                {
                    a = "Crib";
                }
                else
                {
                    a = path[1];
                }

                h2band.Condition = new Stimulsoft.Report.Components.StiGroupConditionExpression(String.Format("{{{0}.{1}}}", source, a));
                (report.GetComponentByName("GroupHeaderText2") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0}: '{{{1}.{0}}}'", a, source);
                (report.GetComponentByName("GroupFooterText20") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0} '{{{1}.{0}}}' Total:", a, source);
            }
            else
            {
                // A one-entry path leaves nothing for level 2, so both of its bands are switched
                // off.
                f2band.Enabled = false;
                h2band.Enabled = false;
            }

        }
        // Without grand
        else
        {
            // Item none level
            if (maindrilldownlvl == 0)
            {
                // At the top drill level the user field picks a single grouping. A site field
                // groups by Crib, a crib-bin field turns off both levels, and another crib field
                // groups by SiteID. CribBin is tested before Crib because "CribBin" also contains
                // "Crib". A field matching none of these leaves the template's bands unchanged.
                if (userfield.Contains("Site"))
                {
                    // site -> crib

                    String a = "Crib";
                    h1band.Condition = new Stimulsoft.Report.Components.StiGroupConditionExpression(String.Format("{{{0}.{1}}}", source, a));
                    (report.GetComponentByName("GroupHeaderText1") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0}: '{{{1}.{0}}}'", a, source);
                    (report.GetComponentByName("GroupFooterText10") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0} '{{{1}.{0}}}' Total:", a, source);

                    f2band.Enabled = false;
                    h2band.Enabled = false;
                }
                else if (userfield.Contains("CribBin"))
                {
                    f1band.Enabled = false;
                    h1band.Enabled = false;
                    f2band.Enabled = false;
                    h2band.Enabled = false;
                }
                else if (userfield.Contains("Crib"))
                {
                    String a = "SiteID";
                    h1band.Condition = new Stimulsoft.Report.Components.StiGroupConditionExpression(String.Format("{{{0}.{1}}}", source, a));
                    (report.GetComponentByName("GroupHeaderText1") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0}: '{{{1}.{0}}}'", a, source);
                    (report.GetComponentByName("GroupFooterText10") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0} '{{{1}.{0}}}' Total:", a, source);

                    f2band.Enabled = false;
                    h2band.Enabled = false;
                }
            }
            // non-none level
            else if (maindrilldownlvl > 0)
            {
                // bring i back to the correct index
                int j = path.Length - 1 - maindrilldownlvl, pathCount = 0, cribIndex = GetDrillDownlevel("CribBin", path);
                // cribIndex is the exact position of "CribBin". When it lies at or before the
                // drill level, no band is set here, pathCount stays 0, and both levels are
                // switched off below.
                if ((cribIndex < 0) || (cribIndex > maindrilldownlvl)) // skip group headers/footers if non crib or crib was before the drill down
                {
                    // check for none drill down level 1 to not dislay CribBin
                    if(maindrilldownlvl == 1 && path.Length > 1 && (path[0].Contains("Site") || path[0].Contains("Crib")))
                    {
                        // Here j is path.Length - 2, so j is 0 exactly for a two-entry path. Level
                        // 1 then groups on Item if both entries are site or crib fields, on Crib
                        // after a site, and on SiteID after a crib.
                        if (j == 0) // path.length - path.length + 1(for non bin) = 1, index = 0
                        {
                            String f = "";
                             pathCount++;

                            if (path[0].Contains("Site") || path[0].Contains("Crib"))
                            {
                                if (path[1].Contains("Site") || path[1].Contains("Crib"))
                                    f = "Item";
                                else if (path[0].Contains("Site"))
                                    f = "Crib";
                                else
                                    f = "SiteID";
                            }
                            
                            h1band.Condition = new Stimulsoft.Report.Components.StiGroupConditionExpression(String.Format("{{{0}.{1}}}", source, f));
                            (report.GetComponentByName("GroupHeaderText1") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0}: '{{{1}.{0}}}'", f, source);
                            (report.GetComponentByName("GroupFooterText10") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0} '{{{1}.{0}}}' Total:", f, source);
         
                        }
                        else if (path[path.Length - j].Contains("CribBin"))
                        {
                            // For longer paths, the entry at index path.Length - j, which is index
                            // 2, decides level 1. A crib-bin entry there turns off every band, and
                            // pathCount stays 0.
                            h1band.Enabled = false;
                            f1band.Enabled = false;
                            h2band.Enabled = false;
                            f2band.Enabled = false;
                        }
                        else
                        {
                            // Otherwise level 1 groups on that entry, and level 2 stays unused
                            // because pathCount only reaches 1.
                            String f = path[path.Length - j];
                            pathCount++;

                            h1band.Condition = new Stimulsoft.Report.Components.StiGroupConditionExpression(String.Format("{{{0}.{1}}}", source, f));
                            (report.GetComponentByName("GroupHeaderText1") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0}: '{{{1}.{0}}}'", f, source);
                            (report.GetComponentByName("GroupFooterText10") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0} '{{{1}.{0}}}' Total:", f, source);
         

                        }
                    }
                    else
                    {
                        // General case: walks indexes from maindrilldownlvl + 1 to the end of the
                        // path, skipping entries exactly equal to "CribBin". The first remaining
                        // entry fills level 1, the second fills level 2, and any further entries
                        // get no band. For path {"Item","Site","Crib","Emp"} at level 1, j starts
                        // at 2, so Crib goes to level 1 and Emp to level 2.
                        for (; (path.Length - j) < path.Length; j--)
                        {
                            String a = path[path.Length - j];
                            if(a != "CribBin")
                            {
                                switch (++pathCount)
                                {
                                    case 1:
                                        h1band.Condition = new Stimulsoft.Report.Components.StiGroupConditionExpression(String.Format("{{{0}.{1}}}", source, a));
                                        (report.GetComponentByName("GroupHeaderText1") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0}: '{{{1}.{0}}}'", a, source);
                                        (report.GetComponentByName("GroupFooterText10") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0} '{{{1}.{0}}}' Total:", a, source);
                                        break;
                                    case 2:
                                        h2band.Condition = new Stimulsoft.Report.Components.StiGroupConditionExpression(String.Format("{{{0}.{1}}}", source, a));
                                        (report.GetComponentByName("GroupHeaderText2") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0}: '{{{1}.{0}}}'", a, source);
                                        (report.GetComponentByName("GroupFooterText20") as Stimulsoft.Report.Components.StiText).Text = String.Format("{0} '{{{1}.{0}}}' Total:", a, source);
                                        break;
                                }
                            }
                        }
                    }
                }
                // pathCount counts the levels filled above. Fewer than two switches off level 2,
                // and none switches off level 1 as well, whatever the template had enabled.
                if (pathCount < 2)
                {
                    f2band.Enabled = false;
                    h2band.Enabled = false;
                }
                if (pathCount < 1)
                {
                    h1band.Enabled = false;
                    f1band.Enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Returns a plain-English, non-localized description of the overstock rule for report headers.
    /// overstockBasis 2 gives the usage-only text, 4 the hard-max-only text, and any other value
    /// the combined text. In the usage texts, an unknown replenishment cycle falls back to the
    /// 12-month wording instead of throwing.
    /// </summary>
    internal static string GetOverstockBasisCriteriaString(int overstockBasis, int replenishmentCycle)
    {
        string txt = "";

        if (overstockBasis == 2)
        {
            switch (replenishmentCycle)
            {
                case 1:
                    txt = "Quantity + On Order > Prev 12 Month Usage";
                    break;
                case 2:
                    txt = "Quantity + On Order > Semiannual Average Usage";
                    break;
                case 4:
                    txt = "Quantity + On Order > Quarterly Average Usage";
                    break;
                case 12:
                    txt = "Quantity + On Order > Monthly Average Usage";
                    break;
                case 26:
                    txt = "Quantity + On Order > Bi-Weekly Average Usage";
                    break;
                case 52:
                    txt = "Quantity + On Order > Weekly Average Usage";
                    break;
                default:
                    txt = "Quantity + On Order > Prev 12 Month Usage";
                    break;
            }
        }
        else if (overstockBasis == 4)
            txt = "Quantity + On Order > Hard Max";
        else
        {
            switch (replenishmentCycle)
            {
                case 1:
                    txt = "(Quantity + On Order > Hard Max) OR (Quantity + On Order > Prev 12 Month Usage)";
                    break;
                case 2:
                    txt = "(Quantity + On Order > Hard Max) OR (Quantity + On Order > Semiannual Average Usage)";
                    break;
                case 4:
                    txt = "(Quantity + On Order > Hard Max) OR (Quantity + On Order > Quarterly Average Usage)";
                    break;
                case 12:
                    txt = "(Quantity + On Order > Hard Max) OR (Quantity + On Order > Monthly Average Usage)";
                    break;
                case 26:
                    txt = "(Quantity + On Order > Hard Max) OR (Quantity + On Order > Bi-Weekly Average Usage)";
                    break;
                case 52:
                    txt = "(Quantity + On Order > Hard Max) OR (Quantity + On Order > Weekly Average Usage)";
                    break;
                default:
                    txt = "(Quantity + On Order > Hard Max) OR (Quantity + On Order > Prev 12 Month Usage)";
                    break;
            }
        }

        return txt;
    }
    /// <summary>
    /// Parses a hyphen-separated string whose parts are read as month, day, then year. Null, empty,
    /// or text without exactly three parts gives the current time minus 60 days, keeping the time
    /// of day. Non-numeric parts throw FormatException, and an impossible date throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static DateTime GetDateFromString(string deaddate)
    {
        DateTime dt;
        if (string.IsNullOrEmpty(deaddate) || deaddate.Split(new char[] { '-' }).Length != 3)
        {
            dt = DateTime.Now.Subtract(TimeSpan.FromDays(Convert.ToInt32(60)));
        }
        else
        {
            string[] str = deaddate.Split(new char[] { '-' });
            dt = new DateTime(Convert.ToInt32(str[2]), Convert.ToInt32(str[0]), Convert.ToInt32(str[1]));
        }
        return dt;
    }

}
