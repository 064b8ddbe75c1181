/*
 * RangerBO keeps the reports chosen for printing or scheduling and stores them as UTF-8 text in a
 * BinaryImage: five "#key=value" header lines, then one "file|name" line per report. Create(int?)
 * reads that text back and Update writes it. Before a report runs, RangerBO also prepares Crystal
 * or designer reports: the logon from the "Base" connection string, a combined selection formula,
 * the PO number and the printer. CmReportRequest describes one print, export or send job and owns
 * a fresh RangerBO. GetFirstCrrSingle, then repeated GetNextCrrSingle calls, turn the ranger's
 * chosen reports into one request per report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Csla.WORMapper;
using ValviVik.Crystal.Interface;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Ranger;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.BOL.Managers;

namespace ValviVik.CribMaster.BOL.Ranger
{
    /// <summary>
    /// The reports chosen (in a report section) for printing or scheduling, and how a report is
    /// set up before it runs: database logon, selection, PO number, printer.
    /// </summary>
    [Serializable]
    public class RangerBO : TransactionableObject<RangerBO>, IRangerBO
    {
        /// <summary>
        /// Holds the reports in the order chosen; Update writes them in this order and Create reads
        /// them back the same way.
        /// </summary>
        ChosenReportsList _reportsChoosen;
        /// <summary>
        /// Null until a saved image is loaded or the first Update creates one.
        /// </summary>
        BinaryImage _binaryImage;
        int _sectionId;
        /// <summary>
        /// Employee stamped on a newly created image; when null, Update uses the logged-on user
        /// instead.
        /// </summary>
        string _employeeForSiteFilter;

        /// <summary>
        /// Objects come from Create, which also builds the chosen-reports list.
        /// </summary>
        protected RangerBO()
        {
        }

        public new static RangerBO Create()
        {
            return new RangerBO { _reportsChoosen = ChosenReportsList.Create() };
        }

        /// <summary>
        /// The chooser saved in a binary image (the chosen reports, one "file|name" a line, and
        /// its section, selection and the criteria lookups' choices).
        /// </summary>
        public static RangerBO Create(int? binaryImageNo)
        {
            // With no image number, the result is an empty chooser with section 0.
            RangerBO r = Create();
            if (binaryImageNo.HasValue)
            {
                r._binaryImage = WORMapperBusinessBase<BinaryImage>.Get(binaryImageNo.Value);
                if (r._binaryImage != null && r._binaryImage.ImageData != null)
                {
                    // Blank lines are dropped and the '\r' that AppendLine may leave is trimmed
                    // per line. For example, "#section=4" gives Substring(9) = "4".
                    string[] lines = Encoding.UTF8.GetString(r._binaryImage.ImageData).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string line in lines)
                    {
                        // Only parts[0] is tested for headers. The selection line is taken from
                        // the whole line instead, so a formula containing '|' is kept intact. A
                        // report line without '|' uses its file name as the friendly name:
                        // "stock.rpt" gives file and name "stock.rpt".
                        string[] parts = line.TrimEnd('\r').Split('|');
                        // A section that does not parse leaves _sectionId at 0.
                        if (parts[0].StartsWith("#section=", StringComparison.Ordinal))
                            int.TryParse(parts[0].Substring(9), out r._sectionId);
                        else if (parts[0].StartsWith("#selection=", StringComparison.Ordinal))
                            r.SomeSelectionFormula = line.TrimEnd('\r').Substring(11);
                        else if (parts[0].StartsWith("#transtype=", StringComparison.Ordinal))
                            r.TransType = parts[0].Substring(11);
                        else if (parts[0].StartsWith("#itemtype=", StringComparison.Ordinal))
                            r.ItemType = parts[0].Substring(10);
                        else if (parts[0].StartsWith("#itemclass=", StringComparison.Ordinal))
                            r.ItemClass = parts[0].Substring(11);
                        else
                            r._reportsChoosen.Add(ChosenReport.Create(parts[0], parts.Length > 1 ? parts[1] : parts[0]));
                    }
                }
            }
            // This runs after every setter call the load made.
            r.MarkOld();
            return r;
        }

        /// <summary>
        /// Setting the image marks the object dirty. ReportsChoosen returns the live list, so
        /// adding through it does not call MarkDirty; AddReport does.
        /// </summary>
        public BinaryImage BinaryImageObject { get { return _binaryImage; } set { _binaryImage = value; MarkDirty(); } }
        public ChosenReportsList ReportsChoosen { get { return _reportsChoosen; } }
        /// <summary>
        /// Unlike the other setters, this one does not mark the object dirty.
        /// </summary>
        public int SectionId { get { return _sectionId; } set { _sectionId = value; } }

        /// <summary>
        /// Non-null only when exactly one report is chosen; null for none or several.
        /// </summary>
        public string ReportRptName
        {
            get { return _reportsChoosen.Count == 1 ? _reportsChoosen[0].ReportFilename : null; }
        }

        public void SetEmployeeForSiteFilter(string employeeID)
        {
            _employeeForSiteFilter = employeeID;
        }

        public void AddReport(Reports r)
        {
            // Each added report overwrites the section, so the last one added decides it.
            _sectionId = r.ReportSectionId;
            // Duplicates are detected by file name, ignoring case; MarkDirty still runs when one
            // is skipped.
            if (!_reportsChoosen.Any(c => string.Equals(c.ReportFilename, r.ReportFilename, StringComparison.OrdinalIgnoreCase)))
                _reportsChoosen.Add(ChosenReport.Create(r.ReportFilename, r.ReportName));
            MarkDirty();
        }

        /// <summary>
        /// Saves the chosen reports, section, selection and lookups into the chooser's binary image.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            // Only the first save sets the source type, owner and creation time; later saves reuse
            // the same image.
            if (_binaryImage == null)
            {
                _binaryImage = BinaryImage.Create();
                _binaryImage.ImageSourceType = (int)BinaryImage.ImageSourceTypes.ScheduledReportNew;
                _binaryImage.EmployeeID = _employeeForSiteFilter ?? ContextHelper.UserID;
                _binaryImage.DateCreated = Csla.WORMapper.Util.DateTimeHelper.Now;
            }
            // Writes exactly the format Create parses. A null value is written as "#transtype=",
            // so it reads back as an empty string, not null.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("#section=" + _sectionId);
            sb.AppendLine("#selection=" + SomeSelectionFormula);
            sb.AppendLine("#transtype=" + TransType);
            sb.AppendLine("#itemtype=" + ItemType);
            sb.AppendLine("#itemclass=" + ItemClass);
            foreach (ChosenReport c in _reportsChoosen)
                sb.AppendLine(c.ReportFilename + "|" + c.ReportFriendlyName);
            _binaryImage.ImageData = Encoding.UTF8.GetBytes(sb.ToString());
            // The size is the UTF-8 byte count, not the character count.
            _binaryImage.ImageSize = _binaryImage.ImageData.Length;
            _binaryImage.Update(transaction);
        }

        #region Report runner

        string _someSelectionFormula;
        public string SomeSelectionFormula { get { return _someSelectionFormula; } set { _someSelectionFormula = value; MarkDirty(); } }

        /// <summary>The criteria lookups' choices (transaction type, item type, item class), kept with the selection.</summary>
        string _transType, _itemType, _itemClass;
        public string TransType { get { return _transType; } set { _transType = value; MarkDirty(); } }
        public string ItemType { get { return _itemType; } set { _itemType = value; MarkDirty(); } }
        public string ItemClass { get { return _itemClass; } set { _itemClass = value; MarkDirty(); } }
        public int PONumber { get; set; }
        public string Printer { get; set; }
        public string OutputFileName { get; set; }
        public bool RFIDLabel { get; set; }

        /// <summary>
        /// Criteria the report pages give: the start of the range (From), the first sort field
        /// (Sequence1) and, for a user table report, the table's number (UserReportNo).
        /// </summary>
        public string From { get; set; }
        public string Sequence1 { get; set; }
        public int UserReportNo { get; set; }

        /// <summary>
        /// Gives the report the logon of the main database.
        /// </summary>
        public void CrystalLogon(ICmCrystal report)
        {
            // A missing connection string becomes empty, so no keys are found and every logon
            // value is empty.
            DbConnectionStringBuilder cs = new DbConnectionStringBuilder { ConnectionString = Cfg.GetConnectionString("Base") ?? string.Empty };
            report.SetLogOnInfo(Value(cs, "Data Source", "Server"), Value(cs, "Initial Catalog", "Database"),
                Value(cs, "User ID", "Uid"), Value(cs, "Password", "Pwd"), ContextHelper.DatabaseType.ToString());
            // The logon is set before the selection. An empty combined selection leaves the
            // report's own formula untouched.
            string selection = SelectionFor(report.GetSelectionFormula());
            if (!string.IsNullOrEmpty(selection))
                report.SetSelectionFormula(selection);
        }

        /// <summary>
        /// Tries the key first, then the alternate. DbConnectionStringBuilder matches keys ignoring
        /// case. For example, "Server=srv;Database=cm" gives server "srv" through the alternates.
        /// </summary>
        static string Value(DbConnectionStringBuilder cs, string key, string alternate)
        {
            object v;
            if (cs.TryGetValue(key, out v) || cs.TryGetValue(alternate, out v))
                return Convert.ToString(v);
            return string.Empty;
        }

        /// <summary>
        /// The report's own selection and the chosen one together; a PO report selects its PO.
        /// </summary>
        string SelectionFor(string own)
        {
            // Each part is parenthesised and the parts are joined with AND. For example, own
            // "{A.X}=1", chosen "{B.Y}>2" and PONumber 7 give "({A.X}=1) AND ({B.Y}>2) AND
            // {PO.PONUMBER} = 7".
            List<string> parts = new List<string>();
            if (!string.IsNullOrEmpty(own))
                parts.Add("(" + own + ")");
            if (!string.IsNullOrEmpty(SomeSelectionFormula))
                parts.Add("(" + SomeSelectionFormula + ")");
            if (PONumber > 0)
                parts.Add(string.Format("{{PO.PONUMBER}} = {0}", PONumber));
            return string.Join(" AND ", parts.ToArray());
        }

        /// <summary>
        /// Sets up a designer (.mrt) report: database connection and the selection as variable
        /// (an empty selection selects every row).
        /// </summary>
        public void SetupReport(Stimulsoft.Report.StiReport report, string friendlyName)
        {
            // Unlike Crystal, the designer report gets the selection as a variable, with "1=1"
            // standing for every row.
            Managers.ReportDesigner.CMReport.SetupStimulsoftConnection(report);
            report.Dictionary.Variables.Add("SelectionFormula", string.IsNullOrEmpty(SomeSelectionFormula) ? "1=1" : SomeSelectionFormula);
            // The PO and report-name variables are added only when there is a value to give.
            if (PONumber > 0)
                report.Dictionary.Variables.Add("PONumber", PONumber);
            if (!string.IsNullOrEmpty(friendlyName))
                report.Dictionary.Variables.Add("ReportName", friendlyName);
        }

        public void SetUpReport(ExportManager export)
        {
            export.SelectionFilter = SomeSelectionFormula;
        }

        public void SetUpPrinter(ICmCrystal report)
        {
            // The entry labelled as the default printer leaves the report's own printer in place.
            if (!string.IsNullOrEmpty(Printer) && Printer != Properties.Resources.IDS_DEFAULTPRINTERFORREPORT)
                report.SetPrinter(string.Empty, Printer, string.Empty);
        }

        public void SetupPrinterWithOriginalFilename(ICmCrystal report, string rptName)
        {
            SetUpPrinter(report);
        }

        /// <summary>
        /// Counts one more run of the report.
        /// </summary>
        public void UpdateReportUsageCount(string friendlyName)
        {
            // Looked up by friendly name, not file name. With no matching row nothing is counted.
            // A null count counts as 0, so the first run stores 1.
            Reports r = WORMapperBusinessBase<Reports>.GetFirst("REPORTNAME={0}", string.Empty, friendlyName);
            if (r == null)
                return;
            r.RenderCount = r.RenderCount.GetValueOrDefault() + 1;
            r.Save();
        }

        #endregion

        #region Report files

        public static string GetCustomPath()
        {
            return GlobalSettingsCache.CustomPath;
        }

        /// <summary>
        /// The full name of a report file: the custom folder's copy when there is one, else the
        /// standard reports folder's.
        /// </summary>
        public static string MakeFullReportName(string reportName)
        {
            // Empty and rooted names are returned unchanged.
            if (string.IsNullOrEmpty(reportName) || Path.IsPathRooted(reportName))
                return reportName;
            string custom = GetCustomPath();
            if (!string.IsNullOrEmpty(custom))
            {
                string customFile = Path.Combine(custom, reportName);
                if (File.Exists(customFile))
                    return customFile;
            }
            // The fallback is returned without checking that the file exists; FullReportNameExists
            // does that check. For example, with "a.rpt" missing from the custom folder, the
            // result is DataPath\Reports\a.rpt.
            return Path.Combine(Path.Combine(GlobalSettingsCache.DataPath ?? string.Empty, "Reports"), reportName);
        }

        public static bool FullReportNameExists(ref string fullName, string reportName)
        {
            // fullName is overwritten even when the answer is false.
            fullName = MakeFullReportName(reportName);
            return !string.IsNullOrEmpty(fullName) && File.Exists(fullName);
        }

        /// <summary>
        /// Whether reports print on this machine rather than through the data portal.
        /// </summary>
        public static bool PrintLocally()
        {
            // Defaults to true when the local setting is absent.
            return LocalSettingsCache.Get("Options", "PrintLocally", true);
        }

        /// <summary>
        /// Takes a formula field "{[schema.]table.field}" apart; returns the field, or empty when
        /// it is not of that form.
        /// </summary>
        public static string ParseFormulaField(string formulaField, ref string table, ref string field, ref string schema)
        {
            // Braces are optional and so is the schema. For example, "{dbo.PO.PONUMBER}" gives
            // schema "dbo.", table "PO" and field "PONUMBER", while "{PO.PONUMBER}" gives an empty
            // schema. On no match the ref arguments keep their values.
            Match m = Regex.Match(formulaField ?? string.Empty, @"^\{?\s*(?:([A-Za-z_][\w]*)\.)?([A-Za-z_][\w]*)\.([A-Za-z_][\w]*)\s*\}?$");
            if (!m.Success)
                return string.Empty;
            schema = m.Groups[1].Success ? m.Groups[1].Value + "." : string.Empty;
            table = m.Groups[2].Value;
            field = m.Groups[3].Value;
            return field;
        }

        /// <summary>
        /// The report's selection as a SQL condition ("AND ..."), fields "{T.F}" read as T.F;
        /// empty when the report selects everything.
        /// </summary>
        public static string GetTrackingSelectionCriteria(ICmCrystal report)
        {
            string selection = report.GetSelectionFormula();
            if (string.IsNullOrEmpty(selection))
                return string.Empty;
            // For example, "{PO.STATUS} = \"OPEN\"" becomes " AND (PO.STATUS = 'OPEN')", with a
            // leading AND so it can be appended to an existing WHERE.
            string sql = Regex.Replace(selection, @"\{([\w\.]+)\}", "$1").Replace("\"", "'");
            return " AND (" + sql + ")";
        }

        #endregion
    }

    /// <summary>
    /// A request to print, export or send a report.
    /// </summary>
    [Serializable]
    public class CmReportRequest
    {
        /// <summary>
        /// Filled by callers through PONumbers, or by CheckPO from the selection.
        /// </summary>
        readonly List<int> _poNumbers = new List<int>();
        /// <summary>
        /// A flat list of formula names and values in alternating order, which Setup consumes in
        /// pairs.
        /// </summary>
        readonly List<string> _formulas = new List<string>();
        /// <summary>
        /// Cursor into the ranger's chosen reports; -1 means nothing has been handed out yet.
        /// </summary>
        int _single = -1;

        public CmReportRequest(string reportString)
        {
            // The string reads as "file|selection|code|email". For example, "po.rpt|{PO.PONUMBER}
            // = 12|3" gives print code 3 and a null e-mail. A non-numeric code leaves ThePrintCode
            // at its default.
            string[] parts = (reportString ?? string.Empty).Split('|');
            RptName = parts[0];
            SelectionFormula = parts.Length > 1 ? parts[1] : null;
            int code;
            if (parts.Length > 2 && int.TryParse(parts[2], out code))
                ThePrintCode = (PrintCode)code;
            EMailAddress = parts.Length > 3 ? parts[3] : null;
            Init();
        }

        public CmReportRequest(string rptName, string selectionFormula, PrintCode printCode, string printer)
        {
            RptName = rptName;
            SelectionFormula = selectionFormula;
            ThePrintCode = printCode;
            Printer = printer;
            Init();
        }

        public CmReportRequest(string rptName, PrintCode printCode) : this(rptName, printCode, null) { }

        public CmReportRequest(string rptName, PrintCode printCode, string selectionFormula) : this(rptName, printCode, selectionFormula, null) { }

        public CmReportRequest(string rptName, PrintCode printCode, string selectionFormula, string eMailAddress)
            : this(rptName, printCode, selectionFormula, eMailAddress, null) { }

        public CmReportRequest(string rptName, PrintCode printCode, string selectionFormula, string eMailAddress, string rangeLabel, params string[] formulaValues)
        {
            RptName = rptName;
            ThePrintCode = printCode;
            SelectionFormula = selectionFormula;
            EMailAddress = eMailAddress;
            RptFriendlyName = rangeLabel;
            if (formulaValues != null)
                _formulas.AddRange(formulaValues);
            Init();
        }

        /// <summary>
        /// Every constructor ends here: the new RangerBO has no chosen reports and the export
        /// format starts as Pdf.
        /// </summary>
        void Init()
        {
            RangerBO1 = RangerBO.Create();
            ExportFormat = CmExportFormat.Pdf;
        }

        public string RptName { get; set; }
        public string RptFriendlyName { get; set; }
        public RangerBO RangerBO1 { get; set; }
        public List<int> PONumbers { get { return _poNumbers; } }
        public string EMailAddress { get; set; }
        public string OutputFileName { get; set; }
        public string Printer { get; set; }
        public string SelectionFormula { get; set; }
        public PrintCode ThePrintCode { get; set; }
        public string AgentDescription { get; set; }
        public string CustomFormatFile { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public bool IsForExport { get; set; }
        public CmExportFormat ExportFormat { get; set; }

        /// <summary>
        /// Not serialized; a deserialized request has no viewer.
        /// </summary>
        [NonSerialized] object _myViewer;

        public object MyViewer { get { return _myViewer; } set { _myViewer = value; } }

        /// <summary>
        /// Sets the formula values given with the request ("name", "value" pairs) on the report.
        /// </summary>
        public void Setup(ICmCrystal report)
        {
            // An odd trailing name without a value is ignored, and pairs with an empty name are
            // skipped.
            for (int i = 0; i + 1 < _formulas.Count; i += 2)
                if (!string.IsNullOrEmpty(_formulas[i]))
                    report.SetStringFormula(_formulas[i], _formulas[i + 1]);
            if (!string.IsNullOrEmpty(RptFriendlyName))
                report.SetRptFriendlyName(RptFriendlyName);
        }

        /// <summary>
        /// A PO report selects its purchase orders: the PO numbers are taken from a selection
        /// "{PO.PONUMBER} = n" when none were given.
        /// </summary>
        public void CheckPO()
        {
            // PO numbers already present are kept as they are. Otherwise every match is added:
            // "{PO.PONUMBER} = 5 OR {PO.PONUMBER}=6" gives 5 and 6.
            if (_poNumbers.Count > 0 || string.IsNullOrEmpty(SelectionFormula))
                return;
            foreach (Match m in Regex.Matches(SelectionFormula, @"\{PO\.PONUMBER\}\s*=\s*(\d+)", RegexOptions.IgnoreCase))
                _poNumbers.Add(int.Parse(m.Groups[1].Value));
        }

        /// <summary>
        /// One request per report chosen in the ranger (or this request alone).
        /// </summary>
        public CmReportRequest GetFirstCrrSingle()
        {
            // Resetting the cursor lets the same request be iterated again from the start.
            _single = -1;
            return GetNextCrrSingle();
        }

        public CmReportRequest GetNextCrrSingle()
        {
            ChosenReportsList chosen = RangerBO1 == null ? null : RangerBO1.ReportsChoosen;
            // With no chosen reports, the first call returns this request (the cursor moves from
            // -1 to 0) and every later call returns null.
            if (chosen == null || chosen.Count == 0)
                return _single++ < 0 ? this : null;
            _single++;
            // For example, with two chosen reports the calls return copies for index 0 and 1, then
            // null.
            if (_single >= chosen.Count)
                return null;
            // MemberwiseClone makes a shallow copy. Each copy shares RangerBO1 and the PO-number
            // and formula lists with this request; only the report name and friendly name differ.
            CmReportRequest r = (CmReportRequest)MemberwiseClone();
            r.RptName = chosen[_single].ReportFilename;
            r.RptFriendlyName = chosen[_single].ReportFriendlyName;
            return r;
        }
    }

    /// <summary>
    /// A list of report requests.
    /// </summary>
    [Serializable]
    public class CmCrystalList : List<CmReportRequest>
    {
    }
}
