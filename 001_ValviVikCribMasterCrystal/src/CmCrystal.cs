/*
 * Produces report output through two engines, the ICmCrystal interface built by a configurable
 * factory and Stimulsoft .mrt reports, and also runs .rex exports, .fch fetches and .send jobs.
 * The public View*, Print*, Export* and Render* methods choose a path from the report name's
 * extension, the request's PrintCode and RangerBO.PrintLocally(). Remote paths send the
 * CmReportRequest through CommandWithArg.Execute, so RptFileWithData or StiFileWithData does the
 * work in DataPortal_Execute and returns bytes plus a desired file name, which the caller writes
 * back to disk. Most paths loop once per entry in PONumbers, or once when the list is empty. The
 * factory type and the server-print switch are read from app settings once and cached in static
 * fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Configuration;
using Stimulsoft.Report;

using Csla.WORMapper;
using Csla.WORMapper.Util;

using ValviVik.Crystal.Interface;

using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Ranger;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Util;

using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Ranger;

namespace ValviVik.CribMaster.Crystal
{
    /// <summary>
    /// Holds only static members; the private constructor declared below prevents instances.
    /// </summary>
    public class CmCrystal
    {
        /// <summary>
        /// Result of the data-portal commands: the produced file as bytes plus the name the caller
        /// should save it under. It is marked Serializable so it can be returned through
        /// CommandWithArg.Execute.
        /// </summary>
        [Serializable]
        protected class ExportReturnInfo
        {
            public byte[] FileData
            {
                get { return _fileData; }
                set { _fileData = value; }
            }

            public string FileNameDesired
            {
                get { return _fileNameDesired; }
                set { _fileNameDesired = value; }
            }

            private byte[] _fileData = null;
            /// <summary>
            /// This backing field is public, unlike _fileData, because C# cannot pass a property by
            /// ref; the commands pass _result._fileNameDesired straight to ExportForExport as its
            /// ref argument.
            /// </summary>
            public string _fileNameDesired = string.Empty;

        }

        /// <summary>
        /// Data-portal command for reports built through the ICmCrystal factory. It opens the
        /// report named by the request, applies logon and request setup, exports it to a file, and
        /// returns that file's bytes and desired name in an ExportReturnInfo. The file itself is
        /// deleted before returning.
        /// </summary>
        [Serializable]
        private class RptFileWithData : CommandWithArg<ExportReturnInfo, RptFileWithData, CmReportRequest>
        {
            protected override void DataPortal_Execute()
            {
                StaticLogger<Debug>.LogDebug("RptFileWithData: DataPortal_Execute()");
                // Both checks run before any report object is created, so a malformed request
                // fails without touching the report engine.
                if (_arg == null)
                    throw new ArgumentNullException();
                if (_arg.RangerBO1 == null)
                    throw new ArgumentException();
                _arg.CheckPO();
                // The created report is disposed in the outer finally, so every exit below,
                // including the parameter refusal, releases it.
                ICmCrystal cRpt = Create(_arg.RangerBO1);
                try
                {
                    if (cRpt == null)
                        throw new InvalidOperationException("No crystal interface created");

                    StaticLogger<Debug>.LogDebug("RptFileWithData: iCmCrystal created");

                    string f = string.Empty;
                    try
                    {
                        StaticLogger<Debug>.LogDebug("RptFileWithData: iCmCrystal (before SelectionFormula)");
                        // The request's selection formula is copied onto RangerBO1 before logon
                        // and Setup, so the setup steps below see it.
                        _arg.RangerBO1.SomeSelectionFormula = _arg.SelectionFormula;

                        StaticLogger<Debug>.LogDebug("RptFileWithData: iCmCrystal (before MakeFullReportName)");
                        string s = RangerBO.MakeFullReportName(_arg.RptName);
                        StaticLogger<Debug>.LogDebug("RptFileWithData: iCmCrystal (before SetRptName with name: {0})", s);

                        cRpt.SetRptName(s);
                        StaticLogger<Debug>.LogDebug("RptFileWithData: iCmCrystal (before open)");
                        cRpt.Open();
                        StaticLogger<Debug>.LogDebug("RptFileWithData: iCmCrystal open");
                        // Reports that declare parameters are refused on this path. The wording
                        // depends only on PrintLocally(), and RptFriendlyName is shown when set,
                        // otherwise RptName.
                        if (cRpt.GetNParams() > 0)
                        {
                            if (RangerBO.PrintLocally())
                                throw new Exception(string.Format("Reports requiring parameters must use the Preview window - {0}", (string.IsNullOrEmpty(_arg.RptFriendlyName) ? _arg.RptName : _arg.RptFriendlyName)));
                            else
                                throw new Exception(string.Format("Reports requiring parameters may not be used with a DataPortal - {0}", (string.IsNullOrEmpty(_arg.RptFriendlyName) ? _arg.RptName : _arg.RptFriendlyName)));
                        }

                        _arg.RangerBO1.CrystalLogon(cRpt);
                        StaticLogger<Debug>.LogDebug("RptFileWithData: iCmCrystal logon complete");
                        _arg.Setup(cRpt);
                        _result = new ExportReturnInfo();
                        // With IsForExport, ExportForExport applies the report's export-tracking
                        // formulas and always writes to a temp file because wantTmpFile is true.
                        // It also fills _result._fileNameDesired by ref. If that name stays empty,
                        // the temp file's bare name is used instead. Without IsForExport, the
                        // report is exported in the request's ExportFormat to a fresh temp file.
                        if (_arg.IsForExport)
                        {
                            StaticLogger<Debug>.LogDebug("RptFileWithData: before export");
                            TransportManager.AddedFileInfo tfi = ExportForExport(cRpt, _arg.OutputFileName, ref _result._fileNameDesired, true);
                            StaticLogger<Debug>.LogDebug("RptFileWithData: after export");
                            f = tfi.FileName;
                            if (string.IsNullOrEmpty(_result.FileNameDesired))
                                _result.FileNameDesired = Path.GetFileName(tfi.FileName);
                        }
                        else
                        {
                            StaticLogger<Debug>.LogDebug("RptFileWithData: before export (2)");
                            f = Path.GetTempFileName();
                            cRpt.Export(_arg.ExportFormat, f);
                            StaticLogger<Debug>.LogDebug("RptFileWithData: after export (2)");
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures are logged and rethrown as a chain of plain Exceptions built by
                        // PlainException, which keeps each message and the nesting but drops the
                        // original exception types and stack traces.
                        StaticLogger<Debug>.LogErrorException(e.Message, e);
                        throw PlainException(e);
                    }
                    // f is still empty here only if neither branch assigned it.
                    if (string.IsNullOrEmpty(f))
                        throw new InvalidOperationException("Temporary file name for report was not generated");
                    // The whole file is read into FileData in one Read call, and the finally
                    // deletes it whether or not the read succeeds. Only the bytes travel back to
                    // the caller.
                    FileStream fs = new FileStream(f, FileMode.Open);
                    using (fs)
                    {
                        _result.FileData = new Byte[fs.Length];
                        try
                        {
                            StaticLogger<Debug>.LogDebug("RptFileWithData: before stream read");
                            StreamReader stream = new StreamReader(fs);
                            fs.Read(_result.FileData, 0, (int)fs.Length);
                            StaticLogger<Debug>.LogDebug("RptFileWithData: after stream read");
                        }
                        catch (System.Runtime.Serialization.SerializationException)
                        {
                            throw;
                        }
                        finally
                        {
                            fs.Close();
                            File.Delete(f);
                        }
                    }
                }
                finally
                {
                    if (cRpt != null)
                    {
                        cRpt.Dispose();
                    }
                }
            }

        }


        /// <summary>
        /// Data-portal command for Stimulsoft reports. It returns either the rendered document
        /// itself or an exported file, chosen by IsForExport.
        /// </summary>
        [Serializable]
        private class StiFileWithData : CommandWithArg<ExportReturnInfo, StiFileWithData, CmReportRequest>
        {
            protected override void DataPortal_Execute()
            {
                if (_arg == null)
                    throw new ArgumentNullException();
                if (_arg.RangerBO1 == null)
                    throw new ArgumentException();
                string f = string.Empty;
                _result = new ExportReturnInfo();

                // LoadReport fetches the stored template and sets up its connection; SetupReport
                // then applies RangerBO1's settings and the friendly name.
                Stimulsoft.Report.StiReport cRpt = CmCrystal.LoadReport(_arg.RptName);

                _arg.RangerBO1.SetupReport(cRpt, _arg.RptFriendlyName);

                // Without IsForExport, the rendered document is returned as bytes. Callers reload
                // those bytes with LoadDocument to print, show or print to file. With IsForExport,
                // the Stimulsoft ExportForExport overload writes a file, which is read back and
                // deleted.
                if (!_arg.IsForExport)
                {
                    cRpt.Render();
                    _result.FileData = cRpt.SaveDocumentToByteArray();
                }
                else
                {
                    TransportManager.AddedFileInfo tfi = ExportForExport(cRpt, _arg.OutputFileName, ref _result._fileNameDesired, true);
                    if (string.IsNullOrEmpty(_result.FileNameDesired))
                        _result.FileNameDesired = Path.GetFileName(tfi.FileName);

                    // If ExportForExport returned no file name, FileData is left null and only
                    // FileNameDesired is set.
                    if (!string.IsNullOrEmpty(tfi.FileName))
                    {
                        FileStream fs = new FileStream(tfi.FileName, FileMode.Open);
                        using (fs)
                        {
                            _result.FileData = new Byte[fs.Length];
                            try
                            {
                                StreamReader stream = new StreamReader(fs);
                                fs.Read(_result.FileData, 0, (int)fs.Length);
                            }
                            catch (System.Runtime.Serialization.SerializationException)
                            {
                                throw;
                            }
                            finally
                            {
                                fs.Close();
                                File.Delete(tfi.FileName);
                            }
                        }
                    }
                }
            }
        }

        #region Fields

        /// <summary>
        /// Assembly-qualified type name of the ICmCrystalFactory to use when the CmCrystalFactory
        /// app setting is missing or empty.
        /// </summary>
        private const string DefaultCrystalInterfaceProvider = "ValviVik.Crystal.Crystal2008.CmCrystalFactory,CMCrystal2008";
        /// <summary>
        /// Created on first use of CrystalInterfaceFactory and then shared by every Create,
        /// CreateViewer and CreateCrystalControl call for the life of the process.
        /// </summary>
        private static ICmCrystalFactory _crystalFactory;
        private static string _crystalInterfaceProvider = string.Empty;
        /// <summary>
        /// Null until AllowServerPrint first reads the setting; afterwards it holds the cached
        /// answer.
        /// </summary>
        private static bool? _allowServerPrint;

        #endregion

        private CmCrystal()
        {
        }

        /// <summary>
        /// Marker type passed as the generic argument to StaticLogger in the LogDebug and
        /// LogErrorException calls above.
        /// </summary>
        private class Debug : StaticLogger<CmCrystal.Debug> 
        { 
            public Debug() { }
        }

        /// <summary>
        /// Reads the CmCrystalFactory app setting only on the first call and falls back to
        /// DefaultCrystalInterfaceProvider. The chosen name is stored, so later configuration
        /// changes are not seen.
        /// </summary>
        private static string CrystalInterfaceFactoryName
        {
            get
            {
                if (string.IsNullOrEmpty(_crystalInterfaceProvider))
                {
                    var factoryName = ConfigurationManager.AppSettings["CmCrystalFactory"];
                    if (string.IsNullOrEmpty(factoryName))
                        factoryName = DefaultCrystalInterfaceProvider;
                    _crystalInterfaceProvider = factoryName;
                }
                return _crystalInterfaceProvider;
            }
        }

        /// <summary>
        /// Type.GetType is called with throwOnError true, so a type name that cannot be resolved
        /// raises here on first use. Activator.CreateInstance needs a public parameterless
        /// constructor on that type.
        /// </summary>
        private static ICmCrystalFactory CrystalInterfaceFactory
        {
            get
            {
                if (_crystalFactory == null)
                {
                    var factoryName = CrystalInterfaceFactoryName;
                    if (!string.IsNullOrEmpty(factoryName))
                    {
                        var factoryType = Type.GetType(factoryName, true);
                        _crystalFactory = (ICmCrystalFactory)Activator.CreateInstance(factoryType);
                    }
                }

                return _crystalFactory;
            }
        }

        /// <summary>
        /// Each call returns a new report object from the shared factory. Callers in this class
        /// dispose it themselves, several of them with a using block.
        /// </summary>
        public static ICmCrystal Create(RangerBO therangerbo)
        {
            return CrystalInterfaceFactory.CreateReport();
        }

        public static ICmCrystalViewer CreateViewer()
        {
            return CrystalInterfaceFactory.CreateViewer();
        }

        /// <summary>
        /// GetCmReportRequest later turns a control like this into a request and keeps it as the
        /// request's viewer.
        /// </summary>
        public static ICmCrystalControl CreateCrystalControl(string filename)
        {
            return CrystalInterfaceFactory.CreateControl(filename);
        }

        /// <summary>
        /// Rebuilds the chain recursively with messages only. For example, an exception "A" whose
        /// inner exception is "B" becomes new Exception("A", new Exception("B")). The innermost
        /// exception is the one without an InnerException.
        /// </summary>
        private static Exception PlainException(Exception e)
        {
            if (e.InnerException == null)
                return new Exception(e.Message);
            else
                return new Exception(e.Message, PlainException(e.InnerException));
        }

        /// <summary>
        /// Exports an ICmCrystal report to disk, wrapped in the export-tracking rules stored as
        /// report formulas. It narrows the selection formula before export and updates tracking
        /// rows or the last-export date afterwards. The target is either a temp file or the desired
        /// name worked out from decoratedFileName, and it is returned with the report's sensitivity
        /// level.
        /// </summary>
        private static TransportManager.AddedFileInfo ExportForExport(ICmCrystal cRpt, string decoratedFileName, ref string fileNameDesired, bool wantTmpFile)
        {
            if (cRpt.GetNParams() > 0)
            {
                if (RangerBO.PrintLocally())
                    throw new Exception(string.Format("Reports requiring parameters must use the Preview window - {0}", cRpt.GetRptName()));
                else
                    throw new Exception(string.Format("Reports requiring parameters may not be used with a DataPortal - {0}", cRpt.GetRptName()));
            }
            string replaceSql = null;
            string exportDateTable = null;
            string tweakDateValueString = null;
            // executeTime is captured once, before the export. It serves as the upper bound of
            // this run's date filter and as the value stored for the next run.
            DateTime executeTime = DateTimeHelper.CurrentTime;
            string tableName = string.Empty;
            // These report formulas steer tracking. Only the first non-empty one among
            // ExportTrackingField, ExportTrackingFieldString, TrackExportDate and PreExportSQL
            // chooses the branch below.
            string formulaFieldName = cRpt.GetFormula("ExportTrackingField");
            string trackingFieldName = cRpt.GetFormula("ExportTrackingFieldString");
            string preExportSql = cRpt.GetFormula("PreExportSQL");
            string trackExportDate = cRpt.GetFormula("TrackExportDate");

            // Numeric tracking: untracked rows that match the report's tracking criteria are set
            // to 2 before export, and the selection formula is narrowed to value 2. Rows that
            // receive a null marker after this update wait for a later run. The post-export step
            // then turns every 2 into 1.
            if (!string.IsNullOrEmpty(formulaFieldName))
            {
                tableName = string.Empty;
                string qualifyingSchema = string.Empty;
                // ParseFormulaField returns the field name and, by ref, fills tableName,
                // formulaFieldName and qualifyingSchema. An empty result skips both the update and
                // the narrowing.
                trackingFieldName = RangerBO.ParseFormulaField(formulaFieldName, ref tableName, ref formulaFieldName, ref qualifyingSchema);
                if (!string.IsNullOrEmpty(trackingFieldName))
                {
                    replaceSql = string.Format("Update {0}{1} SET {2} = 2 WHERE {2} IS NULL {3}", tableName, qualifyingSchema, trackingFieldName, RangerBO.GetTrackingSelectionCriteria(cRpt));
                    SQLCommand<int, SQLCommand>.Execute(replaceSql);
                    tweakDateValueString = string.Format("{{{0}.{1}}} = 2", tableName, formulaFieldName);
                }
            }
            else if (!string.IsNullOrEmpty(trackingFieldName))
            {
                tableName = string.Empty;
                string qualifyingSchema = string.Empty;
                trackingFieldName = RangerBO.ParseFormulaField(trackingFieldName, ref tableName, ref formulaFieldName, ref qualifyingSchema);
                if (!string.IsNullOrEmpty(trackingFieldName))
                {
                    if (!string.IsNullOrEmpty(preExportSql))
                    {
                        if (Rule.CanExecuteSql())
                            SQLCommand<int, SQLCommand>.Execute(preExportSql.Substring(1, preExportSql.Length - 2));
                    }
                    else
                    {
                        replaceSql = string.Format("Update {0}{1} SET {2} = 'N' WHERE {2} IS NULL {3}", tableName, qualifyingSchema, trackingFieldName, RangerBO.GetTrackingSelectionCriteria(cRpt));
                        SQLCommand<int, SQLCommand>.Execute(replaceSql);
                        tweakDateValueString = string.Format("{{{0}.{1}}} = 'N'", tableName, formulaFieldName);
                    }
                }
            }
            else if (!string.IsNullOrEmpty(trackExportDate))
            {
                // The value is split at its first period, and quotes are stripped from both
                // halves. For example, "Orders.ShipDate" with surrounding quotes gives
                // exportDateTable Orders and trackExportDate ShipDate. Without a period,
                // exportDateTable stays null and the field text is used unchanged.
                int periodLocation = trackExportDate.IndexOf('.');
                if (periodLocation > 0)
                {
                    exportDateTable = trackExportDate.Substring(0, periodLocation);
                    int quoteMarkLocation = exportDateTable.IndexOf('"');
                    if (quoteMarkLocation > -1)
                        exportDateTable = exportDateTable.Substring(quoteMarkLocation + 1);
                    trackExportDate = trackExportDate.Substring(periodLocation + 1);
                    quoteMarkLocation = trackExportDate.IndexOf('"');
                    if (quoteMarkLocation > -1)
                        trackExportDate = trackExportDate.Substring(0, quoteMarkLocation);

                }
                // The last export time is read from the RptDate settings section under the table
                // name. On first use the default "1/1/80" is parsed with invariant culture as 1
                // January 1980.
                string dateTimeString = GlobalSettingsCache.Get("RptDate", exportDateTable, "1/1/80");
                DateTime lastDateTime = DateTime.Parse(dateTimeString, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                // The filter keeps values after the stored time and up to executeTime, each
                // written as comma-separated DateTime parts such as DateTime(1980,1,1,0,0,0). The
                // stored time is then moved to executeTime, so consecutive runs neither overlap
                // nor leave a gap.
                tweakDateValueString = string.Format("{0} > DateTime({1}) and {0} <= DateTime({2})", trackExportDate, lastDateTime.ToString("yyyy,M,d,H,m,s"), executeTime.ToString("yyyy,M,d,H,m,s"));
            }
            else if (!string.IsNullOrEmpty(preExportSql))
            {
                // This branch is reached only when no tracking formula is set; PreExportSQL runs
                // if Rule.CanExecuteSql() allows it.
                if (!string.IsNullOrEmpty(preExportSql) && Rule.CanExecuteSql())
                    SQLCommand<int, SQLCommand>.Execute(preExportSql.Substring(1, preExportSql.Length - 2));

            }


            // The tracking condition is ANDed onto any existing selection formula. For example,
            // original A and condition B become "(A) AND (B)"; with no original formula, B alone
            // is set.
            if (!string.IsNullOrEmpty(tweakDateValueString))
            {
                string originalSelectionFormula = cRpt.GetSelectionFormula();
                if (!string.IsNullOrEmpty(originalSelectionFormula))
                    tweakDateValueString = string.Format("({0}) AND ({1})", originalSelectionFormula, tweakDateValueString);
                cRpt.SetSelectionFormula(tweakDateValueString);
            }
            // Store Report Sensitivity Level
            int sensitivityLevel = Reports.GetSensitivity(cRpt.GetRptName());


            // Parse EMail Address
            TransportManager.ParseEMailAddressArgs parsedArgs = new TransportManager.ParseEMailAddressArgs(decoratedFileName);
            TransportManager.ParseEMailAddress(parsedArgs);

            // Get temporary file name
            string tempFile;
            // The temp name loses its last four characters and gains the parsed DesiredExtension.
            // For example, a name ending ".tmp" with DesiredExtension ".pdf" ends ".pdf".
            tempFile = TransportManager.GetTempExportFileName(sensitivityLevel, parsedArgs.ReportDisposition);
            tempFile = tempFile.Substring(0, tempFile.Length - 4) + parsedArgs.DesiredExtension;

            // Get desired fully qualified name - this could be blank if TransportScheme is email
            if (!string.IsNullOrEmpty(parsedArgs.ExportFileName))
            {
                // A name that includes a directory is used as given, with its extension replaced
                // when DesiredExtension is set. A bare name goes under the temp export path for
                // this sensitivity level, after its date/time tokens are expanded.
                if (Path.GetDirectoryName(parsedArgs.ExportFileName).Length > 0)
                {
                    fileNameDesired = parsedArgs.ExportFileName;
                    if (!string.IsNullOrEmpty(parsedArgs.DesiredExtension))
                    {

                        fileNameDesired = Path.ChangeExtension(fileNameDesired, parsedArgs.DesiredExtension);
                    }
                }
                else
                    fileNameDesired = Path.Combine(TransportManager.GetTempExportPath(sensitivityLevel), Utility.ExpandDateTimeTokens(parsedArgs.ExportFileName));
                // Any existing file at the target is deleted first. If the delete throws, the
                // export falls back to the temp file.
                try
                {
                    File.Delete(fileNameDesired);
                }
                catch (Exception)
                {
                    wantTmpFile = true;
                }
            }
            else
                wantTmpFile = true;

            // When the caller passes wantTmpFile true, the temp file is forced even though
            // fileNameDesired was still worked out and is passed back by ref.
            if (wantTmpFile || string.IsNullOrEmpty(fileNameDesired))
                cRpt.Export(parsedArgs.cmExportFormat, tempFile);
            else
                cRpt.Export(parsedArgs.cmExportFormat, fileNameDesired);

            // Post-export steps: PostExportSQL, if present and allowed, replaces all tracking
            // finalisation below, including the stored last-export date.
            string postExportSql = cRpt.GetFormula("PostExportSQL");
            if (!string.IsNullOrEmpty(postExportSql))
            {
                if (Rule.CanExecuteSql())
                    SQLCommand<int, SQLCommand>.Execute(postExportSql.Substring(1, postExportSql.Length - 2));
            }
            else
            {
                // String tracking is the case where ExportTrackingField is empty. Every row still
                // marked 'N' receives the current time as yyyy-MM-dd HH:mm:ss text.
                // formulaFieldName holds the field name that ParseFormulaField set by ref before
                // the export.
                if (!string.IsNullOrEmpty(trackingFieldName) && string.IsNullOrEmpty(cRpt.GetFormula("ExportTrackingField")))
                {
                    string qualifyingSchema = string.Empty;
                    trackingFieldName = RangerBO.ParseFormulaField(formulaFieldName, ref tableName, ref formulaFieldName, ref qualifyingSchema);
                    if (!string.IsNullOrEmpty(trackingFieldName))
                    {
                        replaceSql = string.Format("Update {0} SET {1} = '{2}' WHERE {1} = 'N'", tableName, formulaFieldName, DateTimeHelper.CurrentTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        SQLCommand<int, SQLCommand>.Execute(replaceSql);
                    }
                }
                else if (!string.IsNullOrEmpty(formulaFieldName))
                {

                    string qualifyingSchema = string.Empty;
                    // Numeric tracking: the field is re-parsed from ExportTrackingField, and
                    // pending rows marked 2 become 1.
                    trackingFieldName = RangerBO.ParseFormulaField(cRpt.GetFormula("ExportTrackingField"), ref tableName, ref formulaFieldName, ref qualifyingSchema);
                    if (!string.IsNullOrEmpty(trackingFieldName))
                    {
                        replaceSql = string.Format("Update {0} SET {1} = 1 WHERE {1} = 2", tableName, formulaFieldName);
                        SQLCommand<int, SQLCommand>.Execute(replaceSql);
                    }
                }
                // Record date that export happended for next time
                else
                {
                    // Date tracking: executeTime is stored with invariant "G" formatting, the
                    // format that the next run parses back at the RptDate read above.
                    if (!string.IsNullOrEmpty(exportDateTable))
                        GlobalSettingsCache.Write("RptDate", exportDateTable, executeTime.ToString("G", System.Globalization.DateTimeFormatInfo.InvariantInfo));
                }
            }

            if (wantTmpFile || string.IsNullOrEmpty(fileNameDesired))
                return new TransportManager.AddedFileInfo(tempFile, sensitivityLevel, true);
            else
                return new TransportManager.AddedFileInfo(fileNameDesired, sensitivityLevel, true);
        }

        /// <summary>
        /// Exports on the local machine without the data portal. ICmCrystal reports run once per
        /// PONumbers entry, or once if there are none. A .mrt report runs once. Each result is
        /// exported through ExportForExport with wantTmpFile false, so output lands at the desired
        /// name when that name can be cleared.
        /// </summary>
        private static List<TransportManager.AddedFileInfo> ExportReportRequestLocal(CmReportRequest crr)
        {
            TransportManager.ParseEMailAddressArgs parsedArgs = new TransportManager.ParseEMailAddressArgs(crr.EMailAddress);
            List<TransportManager.AddedFileInfo> addedFiles = new List<TransportManager.AddedFileInfo>();

            if (Path.GetExtension(crr.RptName).ToUpperInvariant() != ".MRT")
            {
                // The condition i == 0 || i < Count makes the body run once with an empty list; a
                // list of 3 gives i = 0, 1, 2.
                for (int i = 0; i == 0 || i < crr.PONumbers.Count; i++)
                {
                    if (crr.PONumbers.Count > 0)
                        crr.RangerBO1.PONumber = crr.PONumbers[i];
                    ICmCrystal cRpt = Create(crr.RangerBO1);
                    using (cRpt)
                    {
                        crr.CheckPO();
                        crr.RangerBO1.SomeSelectionFormula = crr.SelectionFormula;
                        cRpt.SetRptName(RangerBO.MakeFullReportName(crr.RptName));
                        cRpt.Open();
                        if (cRpt.GetNParams() > 0)
                        {
                            throw new Exception(string.Format("Reports requiring parameters must use the Preview window - {0}", (string.IsNullOrEmpty(crr.RptFriendlyName) ? crr.RptName : crr.RptFriendlyName)));
                        }
                        crr.RangerBO1.CrystalLogon(cRpt);
                        crr.Setup(cRpt);
                        crr.IsForExport = true;
                        string discard = string.Empty;
                        // The print count is incremented for each pass whose PONumber is positive,
                        // before the export runs.
                        if (crr.RangerBO1.PONumber > 0)
                            POManager.IncrementPrintCount(crr.RangerBO1.PONumber);

                        // Output naming: the first pass uses the e-mail address with its date/time
                        // tokens expanded, if one is given. Later PO passes use "PO Seq
                        // <number><extension>". Otherwise an existing OutputFileName is kept on
                        // the first pass, or a GUID-based name decorated by EmbellishFileName is
                        // used.
                        if ((i == 0) && !string.IsNullOrEmpty(crr.EMailAddress))
                        {
                            TransportManager.ParseEMailAddress(parsedArgs);
                            crr.OutputFileName = ExportManager.ExpandDateTimeTokens(crr.EMailAddress);
                        }
                        else if (crr.PONumbers.Count > i)
                            crr.OutputFileName = string.Format("PO Seq {0}{1}", crr.RangerBO1.PONumber, parsedArgs.DesiredExtension);
                        else if (i != 0 || string.IsNullOrEmpty(crr.OutputFileName))
                        {
                            crr.OutputFileName = TransportManager.GetTempFileNameFromGuid(parsedArgs.DesiredExtension);
                            crr.OutputFileName = CmCrystal.EmbellishFileName(crr.OutputFileName, crr.ExportFormat);
                        }
                        addedFiles.Add(ExportForExport(cRpt, crr.OutputFileName, ref discard, false));
                    }
                }
            }
            else
            {
                // The .mrt path has no PO loop and no parameter check; naming follows the same
                // e-mail-first, then existing-name, then GUID rules.
                crr.IsForExport = true;

                Stimulsoft.Report.StiReport cRpt = LoadReport(crr.RptName);
                crr.RangerBO1.SetupReport(cRpt, crr.RptFriendlyName);

                string discard = string.Empty;
                if (!string.IsNullOrEmpty(crr.EMailAddress))
                {
                    TransportManager.ParseEMailAddress(parsedArgs);
                    crr.OutputFileName = ExportManager.ExpandDateTimeTokens(crr.EMailAddress);
                }
                else
                {
                    if (string.IsNullOrEmpty(crr.OutputFileName))
                    {
                        crr.OutputFileName = TransportManager.GetTempFileNameFromGuid(parsedArgs.DesiredExtension);
                        crr.OutputFileName = CmCrystal.EmbellishFileName(crr.OutputFileName, crr.ExportFormat);
                    }
                }

                using (cRpt)
                {
                    addedFiles.Add(ExportForExport(cRpt, crr.OutputFileName, ref discard, false));
                }
            }

            return addedFiles;
        }

        /// <summary>
        /// Stimulsoft counterpart of the export above. It omits the parameter check and the
        /// export-tracking formulas, works out the same temp and desired names from
        /// decoratedFileName, renders the report and writes it.
        /// </summary>
        private static TransportManager.AddedFileInfo ExportForExport(Stimulsoft.Report.StiReport cRpt, string decoratedFileName, ref string fileNameDesired, bool wantTmpFile)
        {
            int sensitivityLevel = Reports.GetSensitivity(cRpt.ReportFile);

            // Parse EMail Address
            TransportManager.ParseEMailAddressArgs parsedArgs = new TransportManager.ParseEMailAddressArgs(decoratedFileName);
            TransportManager.ParseEMailAddress(parsedArgs);

            // Get temporary file name
            string tempFile;
            tempFile = TransportManager.GetTempExportFileName(sensitivityLevel, parsedArgs.ReportDisposition);
            tempFile = tempFile.Substring(0, tempFile.Length - 4) + parsedArgs.DesiredExtension;

            // Get desired fully qualified name - this could be blank if TransportScheme is email
            if (!string.IsNullOrEmpty(parsedArgs.ExportFileName))
            {
                if (Path.GetDirectoryName(parsedArgs.ExportFileName).Length > 0)
                {
                    fileNameDesired = parsedArgs.ExportFileName;
                    if (!string.IsNullOrEmpty(parsedArgs.DesiredExtension))
                    {

                        fileNameDesired = Path.ChangeExtension(fileNameDesired, parsedArgs.DesiredExtension);
                    }
                }
                else
                    fileNameDesired = Path.Combine(TransportManager.GetTempExportPath(sensitivityLevel), Utility.ExpandDateTimeTokens(parsedArgs.ExportFileName));
                try
                {
                    File.Delete(fileNameDesired);
                }
                catch (Exception)
                {
                    wantTmpFile = true;
                }
            }
            else
                wantTmpFile = true;

            if (wantTmpFile || string.IsNullOrEmpty(fileNameDesired))
            {
                cRpt.Render();
                cRpt.ExportDocument(GetStiFormat(parsedArgs.cmExportFormat), tempFile);
            }
            else
            {
                cRpt.Render();
                // A desired file in StimulsoftReport format is saved natively with SaveDocument;
                // every other format goes through ExportDocument using GetStiFormat.
                if(parsedArgs.cmExportFormat == CmExportFormat.StimulsoftReport)
                    cRpt.SaveDocument(fileNameDesired);
                else
                    cRpt.ExportDocument(GetStiFormat(parsedArgs.cmExportFormat), fileNameDesired);
            }

            if (wantTmpFile || string.IsNullOrEmpty(fileNameDesired))
                return new TransportManager.AddedFileInfo(tempFile, sensitivityLevel, true);
            else
                return new TransportManager.AddedFileInfo(fileNameDesired, sensitivityLevel, true);
        }


        /// <summary>
        /// Maps the application's export formats onto Stimulsoft's. All six Excel variants collapse
        /// to Excel, and both HTML versions to Html. Tab- and char-separated text map to Data, and
        /// Word to Word2007. Any format not listed, including PortableDocumentFormat, falls to Pdf.
        /// </summary>
        private static Stimulsoft.Report.StiExportFormat GetStiFormat(CmExportFormat format)
        {
            switch (format)
            {
                case CmExportFormat.Text:
                    return Stimulsoft.Report.StiExportFormat.Text;
                case CmExportFormat.Csv:
                    return Stimulsoft.Report.StiExportFormat.Csv;
                case CmExportFormat.Excel50:
                    return Stimulsoft.Report.StiExportFormat.Excel;
                case CmExportFormat.Excel50Tabular:
                    return Stimulsoft.Report.StiExportFormat.Excel;
                case CmExportFormat.Excel70:
                    return Stimulsoft.Report.StiExportFormat.Excel;
                case CmExportFormat.Excel70Tabular:
                    return Stimulsoft.Report.StiExportFormat.Excel;
                case CmExportFormat.Excel80:
                    return Stimulsoft.Report.StiExportFormat.Excel;
                case CmExportFormat.Excel80Tabular:
                    return Stimulsoft.Report.StiExportFormat.Excel;
                case CmExportFormat.Html40:
                    return Stimulsoft.Report.StiExportFormat.Html;
                case CmExportFormat.Html32:
                    return Stimulsoft.Report.StiExportFormat.Html;
                case CmExportFormat.Rtf:
                    return Stimulsoft.Report.StiExportFormat.Rtf;
                case CmExportFormat.TabSeparatedText:
                    return Stimulsoft.Report.StiExportFormat.Data;
                case CmExportFormat.CharSeparatedValues:
                    return Stimulsoft.Report.StiExportFormat.Data;
                case CmExportFormat.WordForWindows:
                    return Stimulsoft.Report.StiExportFormat.Word2007;
                case CmExportFormat.Xml:
                    return Stimulsoft.Report.StiExportFormat.Xml;
                default:
                    return Stimulsoft.Report.StiExportFormat.Pdf;
            }
        }



        /// <summary>
        /// Prefixes a format tag and forces a matching extension. For example, "abc.tmp" with
        /// PortableDocumentFormat becomes "Pdf:abc.tmp" and then "Pdf:abc.Pdf". The result is used
        /// as a decorated name that ExportForExport parses. Formats not listed return nameIn
        /// unchanged.
        /// </summary>
        public static string EmbellishFileName(string nameIn, CmExportFormat format)
        {
            string result = nameIn;
            if (format == CmExportFormat.CrystalReports)
            {
                result = "Rpt:" + nameIn;
                result = Path.ChangeExtension(result, ".Rpt");
            }
            else if (format == CmExportFormat.PortableDocumentFormat)
            {
                result = "Pdf:" + nameIn;
                result = Path.ChangeExtension(result, ".Pdf");
            }
            else if (format == CmExportFormat.Xml)
            {
                result = "Xml:" + nameIn;
                result = Path.ChangeExtension(result, ".Xml");
            }
            else if (format == CmExportFormat.WordForWindows)
            {
                result = "Doc:" + nameIn;
                result = Path.ChangeExtension(result, ".Doc");
            }
            else if (format == CmExportFormat.Csv)
            {
                result = "Csv:" + nameIn;
                result = Path.ChangeExtension(result, ".Csv");
            }
            else if (format == CmExportFormat.TextForPrinter)
            {
                result = "Txt:" + nameIn;
                result = Path.ChangeExtension(result, ".Txt");
            }
            else if (format == CmExportFormat.StimulsoftReport)
            {
                result = "Sti:" + nameIn;
                result = Path.ChangeExtension(result, ".mrt");
            }

            return result;
        }

        /// <summary>
        /// Exports one request and returns the files it produced. The extension chooses the path.
        /// .rex, .fch and .send are checked before PrintLocally(), so they never take the local
        /// path. In local mode, neither the remote .rpt path nor the remote .mrt path runs. Any
        /// other extension in remote mode returns an empty list.
        /// </summary>
        public static List<TransportManager.AddedFileInfo> ExportReportRequest(CmReportRequest crr)
        {
            List<TransportManager.AddedFileInfo> addedFiles = new List<TransportManager.AddedFileInfo>();
            string extension = Path.GetExtension(crr.RptName).ToUpperInvariant();

            if (extension == ".REX")
            {
                // Runs the .rex export once per PONumbers entry, or once if empty, and adds every
                // file the ExportManager wrote, all tagged with the report's sensitivity level.
                for (int i = 0; i == 0 || i < crr.PONumbers.Count; i++)
                {
                    if (crr.PONumbers.Count > 0)
                        crr.RangerBO1.PONumber = crr.PONumbers[i];
                    ExportManager em = new ExportManager(crr);
                    crr.RangerBO1.SetUpReport(em);
                    em.ReadRexFile(RangerBO.MakeFullReportName(crr.RptName));
                    em.Export();

                    int sensitivityLevel = Reports.GetSensitivity(crr.RptName);
                    foreach (string tempFile in em.FilesWritten)
                    {
                        addedFiles.Add(new TransportManager.AddedFileInfo(tempFile, sensitivityLevel, false));
                    }
                }
            }
            else if (extension == ".FCH")
            {
                // Fetch and send jobs run for their side effects and add no files to the result.
                FetchManager.Fetch(RangerBO.MakeFullReportName(crr.RptName));
            }
            else if (extension == ".SEND")
            {
                SendManager.Send(RangerBO.MakeFullReportName(crr.RptName));
            }
            else if (RangerBO.PrintLocally())
            {
                // Local mode hands the request to ExportReportRequestLocal for every extension
                // other than the three above.
                addedFiles.AddRange(ExportReportRequestLocal(crr));
            }
            else if (extension == ".RPT")
            {

                // Remote .rpt export: for each PO the print count is incremented before the
                // command runs, so a failing export still counts as printed.
                for (int i = 0; i == 0 || i < crr.PONumbers.Count; i++)
                {
                    if (crr.PONumbers.Count > 0)
                        crr.RangerBO1.PONumber = crr.PONumbers[i];

                    crr.CheckPO();

                    string discard = string.Empty;

                    crr.IsForExport = true;
                    if (crr.PONumbers.Count > 0)
                        POManager.IncrementPrintCount(crr.PONumbers[i]);

                    // The request, including RangerBO1 with the PONumber just set, is sent to
                    // RptFileWithData with IsForExport true. The returned bytes are written on
                    // this side.
                    ExportReturnInfo i2 = CommandWithArg<ExportReturnInfo, RptFileWithData, CmReportRequest>.Execute(crr);

                    // When the command returned no desired name, a temp export name for the Email
                    // scheme is used; otherwise the desired name's date/time tokens are expanded
                    // here.
                    if (string.IsNullOrEmpty(i2.FileNameDesired))
                        discard = TransportManager.GetTempExportFileName(crr.RptName, TransportScheme.Email);
                    else
                        discard = ExportManager.ExpandDateTimeTokens(i2.FileNameDesired);

                    // Deleting first and then creating means output replaces any earlier file of
                    // the same name.
                    File.Delete(discard);
                    FileStream fs = File.Create(discard, 4096, FileOptions.None);
                    using (fs)
                    {
                        fs.Write(i2.FileData, 0, i2.FileData.Length);
                        fs.Close();
                    }
                    addedFiles.Add(new TransportManager.AddedFileInfo(discard, Reports.GetSensitivity(crr.RptName), true));
                }
            }
            else if (extension == ".MRT")
            {
                string discard = string.Empty;

                crr.IsForExport = true;

                // Remote .mrt export runs once, regardless of PONumbers, and saves the returned
                // bytes the same way as the .rpt branch.
                ExportReturnInfo i2 = CommandWithArg<ExportReturnInfo, StiFileWithData, CmReportRequest>.Execute(crr);

                if (string.IsNullOrEmpty(i2.FileNameDesired))
                    discard = TransportManager.GetTempExportFileName(crr.RptName, TransportScheme.Email);
                else
                    discard = ExportManager.ExpandDateTimeTokens(i2.FileNameDesired);

                File.Delete(discard);
                FileStream fs = File.Create(discard, 4096, FileOptions.None);
                using (fs)
                {
                    fs.Write(i2.FileData, 0, i2.FileData.Length);
                    fs.Close();
                }

                addedFiles.Add(new TransportManager.AddedFileInfo(discard, Reports.GetSensitivity(crr.RptName), true));
            }

            return addedFiles;
        }

        /// <summary>
        /// Walks the request's chain of single-report requests from GetFirstCrrSingle through
        /// GetNextCrrSingle and concatenates each export's files.
        /// </summary>
        public static List<TransportManager.AddedFileInfo> ExportReportsChosen(CmReportRequest crr)
        {
            List<TransportManager.AddedFileInfo> addedFiles = new List<TransportManager.AddedFileInfo>();
            for (CmReportRequest r = crr.GetFirstCrrSingle(); r != null; r = r.GetNextCrrSingle())
            {
                addedFiles.AddRange(ExportReportRequest(r));
            }
            return addedFiles;
        }

        /// <summary>
        /// Server printing is disabled only when the AllowServerPrint setting is exactly "false",
        /// in any letter case. A missing or different value allows it. The answer is cached, so
        /// later configuration edits are ignored.
        /// </summary>
        private static bool AllowServerPrint
        {
            get
            {
                if (!_allowServerPrint.HasValue)
                {
                    string allow = ConfigurationManager.AppSettings["AllowServerPrint"];
                    if (string.Equals(allow, "false", StringComparison.OrdinalIgnoreCase))
                        _allowServerPrint = false;
                    else
                        _allowServerPrint = true;
                }
                return _allowServerPrint.Value;
            }
        }

        /// <summary>
        /// Prints ICmCrystal reports directly on this machine, once per PONumbers entry or once if
        /// empty.
        /// </summary>
        private static void PrintReportRequestLocal(CmReportRequest crr)
        {
            string hostname = System.Net.Dns.GetHostName();
            // The request is refused on hosts whose name starts with "RptSrv" (case-insensitive)
            // or when server printing is disabled. The refusal is logged as an event and the
            // method returns without an exception.
            if (hostname.StartsWith("RptSrv", StringComparison.CurrentCultureIgnoreCase) || !AllowServerPrint)
            {
                EventLog.LogAnEvent("Print Request refused for CMOL/CMAgent servers", EventLogTypes.Information, "Print Refused", string.IsNullOrEmpty(crr.AgentDescription) ? crr.RptFriendlyName : crr.AgentDescription);
                return;
            }
            for (int i = 0; i == 0 || i < crr.PONumbers.Count; i++)
            {
                if (crr.PONumbers.Count > 0)
                    crr.RangerBO1.PONumber = crr.PONumbers[i];
                ICmCrystal cRpt = Create(crr.RangerBO1);
                using (cRpt)
                {
                    crr.CheckPO();
                    crr.RangerBO1.SomeSelectionFormula = crr.SelectionFormula;
                    cRpt.SetRptName(RangerBO.MakeFullReportName(crr.RptName));
                    cRpt.Open();
                    if (cRpt.GetNParams() > 0)
                        throw new Exception(string.Format("Reports requiring parameters must use the Preview window - {0}", (string.IsNullOrEmpty(crr.RptFriendlyName) ? crr.RptName : crr.RptFriendlyName)));
                    crr.RangerBO1.CrystalLogon(cRpt);
                    crr.Setup(cRpt);

                    // A printer named on the request overrides RangerBO1's before SetUpPrinter
                    // applies it to the report.
                    if (!string.IsNullOrEmpty(crr.Printer))
                        crr.RangerBO1.Printer = crr.Printer;

                    crr.RangerBO1.SetUpPrinter(cRpt);

                    try
                    {
                        cRpt.PrintToPrinter(1, false, 0, 0);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Trouble printing to printer - check default print", e);
                    }

                }
            }

            // Print counts are incremented only after every pass has printed; an exception in any
            // pass skips all of them.
            foreach (int po in crr.PONumbers)
                POManager.IncrementPrintCount(po);
        }

        /// <summary>
        /// Prints one request, or previews it, depending on its print code and the report name's
        /// extension.
        /// </summary>
        public static void PrintReportRequest(CmReportRequest crr)
        {
            // CrxView is resolved into a concrete code from the local Options/PrintPreview
            // setting, which defaults to false and so to printing. The resolved code is written
            // back onto the request.
            if (crr.ThePrintCode == PrintCode.CrxView)
            {
                if (LocalSettingsCache.Get("Options", "PrintPreview", false))
                    crr.ThePrintCode = PrintCode.CrxPreview;
                else
                    crr.ThePrintCode = PrintCode.CrxPrint;
            }

            if (crr.ThePrintCode == PrintCode.CrxPreview)
            {
                ViewReportRequest(crr);
            }
            else
            {
                string extension = Path.GetExtension(crr.RptName).ToUpperInvariant();

                // .rex output is simply exported. .fch and .send first update the report's usage
                // count under its friendly name.
                if (extension == ".REX")
                {
                    ExportManager em = new ExportManager(crr);
                    crr.RangerBO1.SetUpReport(em);
                    em.ReadRexFile(RangerBO.MakeFullReportName(crr.RptName));
                    em.Export();
                }
                else if (extension == ".FCH")
                {
                    crr.RangerBO1.UpdateReportUsageCount(crr.RptFriendlyName);
                    FetchManager.Fetch(RangerBO.MakeFullReportName(crr.RptName));
                }
                else if (extension == ".SEND")
                {
                    crr.RangerBO1.UpdateReportUsageCount(crr.RptFriendlyName);
                    SendManager.Send(RangerBO.MakeFullReportName(crr.RptName));
                }
                else if (extension == ".RPT" && RangerBO.PrintLocally())
                {
                    PrintReportRequestLocal(crr);
                }
                else if (extension == ".RPT")
                {
                    // Remote .rpt printing applies the same host and setting refusal as the local
                    // path.
                    string hostname = System.Net.Dns.GetHostName();
                    if (hostname.StartsWith("RptSrv", StringComparison.CurrentCultureIgnoreCase) || !AllowServerPrint)
                    {
                        EventLog.LogAnEvent("Print Request refused for CMOL/CMAgent servers", EventLogTypes.Information, "Print Refused", string.IsNullOrEmpty(crr.AgentDescription) ? crr.RptFriendlyName : crr.AgentDescription);
                        return;
                    }

                    for (int i = 0; i == 0 || i < crr.PONumbers.Count; i++)
                    {
                        if (crr.PONumbers.Count > 0)
                            crr.RangerBO1.PONumber = crr.PONumbers[i];
                        ICmCrystal cRpt = Create(crr.RangerBO1);

                        using (cRpt)
                        {
                            crr.CheckPO();
                            // The command's output is saved to RangerBO1.OutputFileName, or to a
                            // temp export name when that is empty. File.Create overwrites an
                            // existing file.
                            string f = crr.RangerBO1.OutputFileName;
                            if (string.IsNullOrEmpty(crr.RangerBO1.OutputFileName))
                                f = TransportManager.GetTempExportFileName(0, TransportScheme.Email);

                            FileStream fs = File.Create(f, 4096, FileOptions.None);
                            using (fs)
                            {
                                // RptFileWithData runs with crr as it stands; this method does not
                                // set IsForExport, so the command's export branch follows the
                                // caller's value.
                                ExportReturnInfo i2 = CommandWithArg<ExportReturnInfo, RptFileWithData, CmReportRequest>.Execute(crr);
                                fs.Write(i2.FileData, 0, i2.FileData.Length);
                                fs.Close();
                            }

                            // The downloaded file is opened locally as the report to print, so the
                            // server's output is printed here.
                            cRpt.SetRptName(f);
                            cRpt.Open();
                            cRpt.RFIDReport = crr.RangerBO1.RFIDLabel;

                            if (cRpt.GetNParams() > 0)
                            {
                                if (RangerBO.PrintLocally())
                                    throw new Exception(string.Format("Reports requiring parameters must use the Preview window - {0}", (string.IsNullOrEmpty(crr.RptFriendlyName) ? crr.RptName : crr.RptFriendlyName)));
                                else
                                    throw new Exception(string.Format("Reports requiring parameters may not be used with a DataPortal - {0}", (string.IsNullOrEmpty(crr.RptFriendlyName) ? crr.RptName : crr.RptFriendlyName)));
                            }
                            // The local copy is deleted only after Open has read it.
                            File.Delete(f);

                            if (!string.IsNullOrEmpty(crr.Printer))
                                crr.RangerBO1.Printer = crr.Printer;

                            // The original report name is passed alongside, since the report
                            // object now points at the downloaded file.
                            crr.RangerBO1.SetupPrinterWithOriginalFilename(cRpt, crr.RptName);

                            try
                            {
                                cRpt.PrintToPrinter(1, false, 0, 0);
                            }
                            catch (Exception e)
                            {
                                throw new Exception("Trouble printing to printer - check default printer", e);
                            }

                        }
                    }

                    foreach (int po in crr.PONumbers)
                        POManager.IncrementPrintCount(po);
                }
                else if (extension == ".MRT")
                {
                    // IsForExport false makes StiFileWithData return the rendered document, which
                    // is reloaded with LoadDocument and printed.
                    crr.IsForExport = false;
                    ExportReturnInfo i2 = CommandWithArg<ExportReturnInfo, StiFileWithData, CmReportRequest>.Execute(crr);

                    Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
                    report.LoadDocument(i2.FileData);
                    // A specific printer is set only when RangerBO1's printer differs from the
                    // resource's default-printer label; otherwise the report's own printer
                    // settings stay.
                    if (crr.RangerBO1.Printer != ValviVik.CribMaster.BOL.Properties.Resources.IDS_DEFAULTPRINTERFORREPORT)
                    {
                        report.PrinterSettings = new Stimulsoft.Report.Print.StiPrinterSettings { PrinterName = crr.RangerBO1.Printer };
                    }

                    report.Print(true);
                    foreach (int po in crr.PONumbers)
                        POManager.IncrementPrintCount(po);
                }
            }
        }

        public static void PrintReportsChosen(CmReportRequest crr)
        {
            for (CmReportRequest r = crr.GetFirstCrrSingle(); r != null; r = r.GetNextCrrSingle())
                PrintReportRequest(r);
        }

        /// <summary>
        /// Opens each ICmCrystal report in a viewer on this machine, one per PONumbers entry or one
        /// if empty. The report object is handed to the viewer and is not disposed here.
        /// </summary>
        private static void ViewReportRequestLocal(CmReportRequest crr)
        {
            for (int i = 0; i == 0 || i < crr.PONumbers.Count; i++)
            {
                if (crr.PONumbers.Count > 0)
                    crr.RangerBO1.PONumber = crr.PONumbers[i];
                ICmCrystal cRpt = Create(crr.RangerBO1);
                cRpt.SetRptFriendlyName(crr.RptFriendlyName);

                crr.CheckPO();
                crr.RangerBO1.SomeSelectionFormula = crr.SelectionFormula;
                cRpt.SetRptName(RangerBO.MakeFullReportName(crr.RptName));
                cRpt.Open();
                // A viewer attached to the request, set by GetCmReportRequest, is reused;
                // otherwise a new one is created for each pass.
                ICmCrystalViewer cViewer = (ICmCrystalViewer)crr.MyViewer;
                if (cViewer == null)
                    cViewer = CreateViewer();
                cViewer.SetReportSource(cRpt);
                crr.RangerBO1.CrystalLogon(cRpt);
                crr.Setup(cRpt);
                crr.RangerBO1.SetUpPrinter(cRpt);
                cViewer.Show(cRpt);
            }
        }

        /// <summary>
        /// Shows one request on screen. It throws under the CmAgent role, because viewing needs a
        /// desktop session. The extension chooses between .rex export opened in Notepad, fetch,
        /// local viewer, rendered Stimulsoft preview, and download-then-view.
        /// </summary>
        public static void ViewReportRequest(CmReportRequest crr)
        {
            string[] parts;
            if (ContextHelper.ApplicationRole == ContextHelper.ApplicationRoleType.CmAgent)
                throw new Exception("Cannot use report viewer from CmAgent");

            // With PO numbers present, only the part of RptName before the first '+' is kept. For
            // example, "PO.Rpt+Extra" becomes "PO.Rpt". The request is changed in place.
            if (crr.PONumbers.Count > 0)
            {
                parts = crr.RptName.Split(new char[] { '+' });
                crr.RptName = parts[0];
            }
            string extension = Path.GetExtension(crr.RptName).ToUpperInvariant();

            if (extension == ".REX")
            {
                ExportManager em = new ExportManager(crr);
                crr.RangerBO1.SetUpReport(em);
                em.ReadRexFile(RangerBO.MakeFullReportName(crr.RptName));
                em.Export();

                foreach (string s in em.FilesWritten)
                {
                    // Each file the export wrote is opened in Notepad through Shell.Execute, which
                    // ignores launch failures.
                    Shell.Execute("Notepad.Exe", "open", s);
                }
            }
            else if (extension == ".FCH")
            {
                FetchManager.Fetch(RangerBO.MakeFullReportName(crr.RptName));
            }
            else if (RangerBO.PrintLocally() && extension != ".MRT")
            {
                // In local mode every extension except .mrt, including .send, goes to the local
                // viewer.
                ViewReportRequestLocal(crr);
            }
            else if (extension == ".MRT")
            {
                // The .mrt report is rendered through StiFileWithData and shown as a rendered
                // document, without the viewer interface.
                crr.IsForExport = false;
                ExportReturnInfo i2 = CommandWithArg<ExportReturnInfo, StiFileWithData, CmReportRequest>.Execute(crr);
                Stimulsoft.Report.StiReport report = GetStimulsoftFromExportReturnInfo(i2);
                report.Show();
            }
            else
            {
                // Remote view: the command's output is saved to a file, opened as the report, and
                // the file is deleted after Open. The viewer is then chosen as in the local path.
                for (int i = 0; i == 0 || i < crr.PONumbers.Count; i++)
                {
                    if (crr.PONumbers.Count > 0)
                        crr.RangerBO1.PONumber = crr.PONumbers[i];
                    ICmCrystal cRpt = Create(crr.RangerBO1);
                    cRpt.SetRptFriendlyName(crr.RptFriendlyName);
                    crr.CheckPO();
                    string f = crr.RangerBO1.OutputFileName;
                    if (string.IsNullOrEmpty(crr.RangerBO1.OutputFileName))
                        f = TransportManager.GetTempExportFileName(0, TransportScheme.Email);
                    FileStream fs = File.Create(f, 4096, FileOptions.None);
                    using (fs)
                    {
                        ExportReturnInfo i2 = CommandWithArg<ExportReturnInfo, RptFileWithData, CmReportRequest>.Execute(crr);
                        fs.Write(i2.FileData, 0, i2.FileData.Length);
                        fs.Close();
                    }

                    cRpt.SetRptName(f);
                    cRpt.Open();
                    File.Delete(f);
                    ICmCrystalViewer cViewer = (ICmCrystalViewer)crr.MyViewer;
                    if (cViewer == null)
                        cViewer = CreateViewer();
                    cViewer.SetReportSource(cRpt);
                    if (!string.IsNullOrEmpty(crr.Printer))
                        crr.RangerBO1.Printer = crr.Printer;
                    crr.RangerBO1.SetUpPrinter(cRpt);
                    cViewer.Show(cRpt);
                }
            }
        }

        public static void ViewReportsChosen(CmReportRequest crr)
        {
            for (CmReportRequest r = crr.GetFirstCrrSingle(); r != null; r = r.GetNextCrrSingle())
                ViewReportRequest(r);
        }

        /// <summary>
        /// Carries out every action the print code asks for, such as view, print, fetch, send,
        /// local export and e-mail, and returns the files produced. It returns null when the print
        /// code needs the CmAgent role and this process is not running under it. Several flags
        /// combine, so one call can, for example, both print and e-mail.
        /// </summary>
        public static List<TransportManager.AddedFileInfo> RenderReportRequest(CmReportRequest crr)
        {
            List<TransportManager.AddedFileInfo> addedFiles = new List<TransportManager.AddedFileInfo>();
            TransportManager tm = null;

            string extension = string.Empty;
            if (!string.IsNullOrEmpty(crr.RptName))
                extension = Path.GetExtension(crr.RptName).ToUpperInvariant();

            bool doREX = (extension == ".REX");
            bool doFCH = (extension == ".FCH");
            bool doRPT = (extension == ".RPT" || extension == ".MRT");
            bool doSEND = (extension == ".SEND");
            bool doLocalHost = (ContextHelper.ApplicationRole == ContextHelper.ApplicationRoleType.CmAgent);
            // The PrintCode values are treated as bit flags; for example, a code containing CrxEdi
            // sets doEDI and doEMail and clears doPrint.
            bool doEDI = (((int)crr.ThePrintCode & (int)(PrintCode.CrxEdi | PrintCode.StmEdi)) != 0);
            bool doPO = (crr.PONumbers.Count > 0);
            bool doAgentOnly = (((int)crr.ThePrintCode & (int)(PrintCode.StmPrint | PrintCode.StmExport | PrintCode.StmSendByEmail | PrintCode.StmEdi)) != 0);
            bool doView = (((int)crr.ThePrintCode & (int)PrintCode.CrxPreview) != 0 && !doLocalHost);
            bool doPrint = (((int)crr.ThePrintCode & (int)(PrintCode.CrxPrint | PrintCode.StmPrint)) != 0 && !doEDI);
            bool doEMail = (((int)crr.ThePrintCode & (int)(PrintCode.CrxEmail | PrintCode.CrxEdi | PrintCode.StmSendByEmail | PrintCode.StmEdi)) != 0);
            // Local files are always produced for .rex; for other reports only when something is
            // to be e-mailed or delivered.
            bool doLocalFile = (doREX ? true : doEMail);

            // Returning null here, rather than an empty list, is what RenderReportsChosen and
            // RenderList check for.
            if (!doLocalHost && doAgentOnly)
                return null;

            // CustomFormatFile replaces RptName, and EDI or PO requests without a name get default
            // report names. The extension flags above were computed before these assignments and
            // are not recomputed.
            if (!string.IsNullOrEmpty(crr.CustomFormatFile))
                crr.RptName = crr.CustomFormatFile;
            if (doEDI && string.IsNullOrEmpty(crr.RptName))
                crr.RptName = "EDI.Rex";
            else if (doPO && string.IsNullOrEmpty(crr.RptName))
                crr.RptName = "PO.Rpt";
            if (doView)
                CmCrystal.ViewReportRequest(crr);
            if (doPrint)
            {
                // Only .rpt and .mrt reports are printed; the PO event is logged on the agent even
                // when the report type did not print.
                if (doRPT)
                    CmCrystal.PrintReportRequest(crr);
                if (doPO && doLocalHost)
                    EventLog.LogAnEvent("Agent Print PO {0}", EventLogTypes.Error, "Agent Print PO", crr.PONumbers[0].ToString(), crr.PONumbers[0]);
            }
            if (doFCH)
            {
                int newFiles = FetchManager.Fetch(RangerBO.MakeFullReportName(crr.RptName));
                if (doLocalHost && newFiles > 0)
                    EventLog.LogAnEvent("Agent Fetched {0} File(s)", EventLogTypes.Error, "Agent Fetch", newFiles.ToString(), newFiles);
            }
            if (doSEND)
            {
                int newFiles = SendManager.Send(RangerBO.MakeFullReportName(crr.RptName));
                if (doLocalHost && newFiles > 0)
                    EventLog.LogAnEvent("Agent Sent {0} File(s)", EventLogTypes.Error, "Agent Send", newFiles.ToString(), newFiles);
            }

            if (doEMail)
            {
                tm = TransportManager.Create(TransportScheme.Email);
                tm.ParseRawAddress(crr.EMailAddress);

                // The parsed disposition can cancel e-mail. LocalFileFolder keeps the local files.
                // ServerArchive also drops local files for everything except .rex.
                if (tm.ParseEMailAddressParts.ReportDisposition == TransportScheme.LocalFileFolder)
                    doEMail = false;
                else if (tm.ParseEMailAddressParts.ReportDisposition == TransportScheme.ServerArchive)
                {
                    doEMail = false;
                    if (!doREX)
                        doLocalFile = false;
                }
                // On the agent, the Advanced/DisableServerEMail setting cancels e-mail whose
                // disposition is Email.
                if (doLocalHost && tm.ParseEMailAddressParts.ReportDisposition == TransportScheme.Email && GlobalSettingsCache.Get("Advanced", "DisableServerEMail", false))
                    doEMail = false;
            }

            if (doLocalFile)
            {
                if (!string.IsNullOrEmpty(crr.RptName))
                {
                    if (doREX)
                    {
                        ExportManager em = new ExportManager(crr);
                        if (string.IsNullOrEmpty(crr.RangerBO1.SomeSelectionFormula) && !string.IsNullOrEmpty(crr.SelectionFormula))
                            crr.RangerBO1.SomeSelectionFormula = crr.SelectionFormula;

                        crr.RangerBO1.SetUpReport(em);
                        // When delivery goes to a local folder with its own file name, that name
                        // overrides the .rex file's output name.
                        if (tm != null && tm.Scheme == TransportScheme.LocalFileFolder && !string.IsNullOrEmpty(tm.FileFilename))
                            em.OverrideFileName = tm.FileFilename;
                        em.ReadRexFile(RangerBO.MakeFullReportName(crr.RptName));
                        em.Export();

                        int sensitivityLevel = Reports.GetSensitivity(crr.RptName);
                        foreach (string tempFile in em.FilesWritten)
                        {
                            addedFiles.Add(new TransportManager.AddedFileInfo(tempFile, sensitivityLevel, false));
                        }
                    }
                    else if (doRPT)
                        addedFiles.AddRange(ExportReportRequest(crr));
                }
            }

            if (doEMail)
            {
                tm.EMailMessage = crr.Message;
                if (string.IsNullOrEmpty(tm.EMailSubject))
                    tm.EMailSubject = crr.Subject;

                // MaxAttachmentSize 0 means no limit. For example, with 1000000 a 1.5 MB file is
                // skipped and logged rather than attached. The limit applies only when the scheme
                // is Email.
                int maxBytes = GlobalSettingsCache.Get("Advanced", "MaxAttachmentSize", 0);
                foreach (TransportManager.AddedFileInfo tfi in addedFiles)
                {
                    if (tm.Scheme == TransportScheme.Email && maxBytes > 0)
                    {
                        FileInfo f = new FileInfo(tfi.FileName);
                        if (f.Length > maxBytes)
                        {
                            EventLog.LogAnEvent("EMail Attachment {0} too large {1}", EventLogTypes.Error, "EMail Attachment", Path.GetFileName(tfi.FileName), tfi.FileName, f.Length);
                            continue;
                        }
                    }
                    tm.AddFile(tfi);
                }
                // The message is sent even if no files were attached; the agent then logs a
                // message-only event.
                tm.Send();
                if (doLocalHost && doPO)
                    EventLog.LogAnEvent("Agent Sent PO {0}", EventLogTypes.Error, "Agent Send PO", crr.PONumbers[0].ToString(), crr.PONumbers[0]);
                else if (doLocalHost)
                {
                    if (addedFiles.Count == 0)
                        EventLog.LogAnEvent("Agent Sent Message", EventLogTypes.Error, "Agent Send EMail", crr.EMailAddress);
                    else if (addedFiles.Count == 1)
                        EventLog.LogAnEvent("Agent Sent File - {0}", EventLogTypes.Error, "Agent Send File", crr.EMailAddress, addedFiles[0].FileName);
                    else
                        EventLog.LogAnEvent("Agent Sent {0} Files Starting With - {1}", EventLogTypes.Error, "Agent Send File", crr.EMailAddress, addedFiles.Count, addedFiles[0].FileName);
                }
            }
            // On the agent, a local export that was not e-mailed logs only the first file's name.
            if (doLocalHost && doLocalFile && !doEMail && addedFiles.Count > 0)
                EventLog.LogAnEvent("Agent Exported {0}", EventLogTypes.Error, "Agent Export", Path.GetFileName(addedFiles[0].FileName), addedFiles[0].FileName);

            return addedFiles;
        }

        /// <summary>
        /// Without RangerBO1 or chosen reports, the request is rendered as a single report, and a
        /// null result is passed straight through. Otherwise each single-report request in the
        /// chain is rendered, and null results are skipped.
        /// </summary>
        public static List<TransportManager.AddedFileInfo> RenderReportsChosen(CmReportRequest crr)
        {
            if (crr.RangerBO1 == null || crr.RangerBO1.ReportsChoosen.Count == 0)
                return RenderReportRequest(crr);

            List<TransportManager.AddedFileInfo> addedFiles = new List<TransportManager.AddedFileInfo>();
            for (CmReportRequest r = crr.GetFirstCrrSingle(); r != null; r = r.GetNextCrrSingle())
            {
                List<TransportManager.AddedFileInfo> rendered = RenderReportRequest(r);
                if (rendered != null)
                    addedFiles.AddRange(rendered);
            }

            return addedFiles;
        }

        public static void PrintList(CmCrystalList cmCrystalList)
        {
            foreach (CmReportRequest r in cmCrystalList)
                PrintReportRequest(r);
        }

        /// <summary>
        /// Each list entry is expanded through its chain of chosen reports before exporting.
        /// </summary>
        public static List<TransportManager.AddedFileInfo> ExportList(CmCrystalList cmCrystalList)
        {
            List<TransportManager.AddedFileInfo> addedFiles = new List<TransportManager.AddedFileInfo>();
            foreach (CmReportRequest r in cmCrystalList)
                addedFiles.AddRange(ExportReportsChosen(r));
            return addedFiles;
        }

        public static void ViewList(CmCrystalList cmCrystalList)
        {
            foreach (CmReportRequest r in cmCrystalList)
                ViewReportRequest(r);
        }

        public static List<TransportManager.AddedFileInfo> RenderList(CmCrystalList cmCrystalList)
        {
            List<TransportManager.AddedFileInfo> addedFiles = new List<TransportManager.AddedFileInfo>();
            // Null results from agent-only requests are skipped, so the list holds only files
            // actually produced.
            foreach (CmReportRequest r in cmCrystalList)
            {
                List<TransportManager.AddedFileInfo> rendered = RenderReportsChosen(r);
                if (rendered != null)
                    addedFiles.AddRange(rendered);
            }
            return addedFiles;
        }

        public static void AutoDeliverList(CmCrystalList cmCrystalList)
        {
            foreach (CmReportRequest r in cmCrystalList)
            {
            }
        }

        // New flavor methods ------------------------------------------------------

        public static void PrintOneRecordReport(string reportFile, string aSelectionFormula, PrintCode printCode, string printer)
        {
            // All overloads end here. Omitted arguments default to CrxPrint and an empty printer
            // name.
            PrintReportRequest(new CmReportRequest(reportFile, aSelectionFormula, printCode, printer));
        }

        public static void PrintOneRecordReport(string reportFile, string aSelectionFormula, PrintCode printCode)
        {
            PrintOneRecordReport(reportFile, aSelectionFormula, printCode, "");
        }

        public static void PrintOneRecordReport(string reportFile, string aSelectionFormula)
        {
            PrintOneRecordReport(reportFile, aSelectionFormula, PrintCode.CrxPrint, "");
        }

        public static void PrintOneRecordReport(string reportFile, string TableDotField, string value, PrintCode printCode)
        {
            // Builds a quoted equality formula. For example, "Item.ItemNo" with value "A1" gives
            // {Item.ItemNo}='A1'.
            PrintOneRecordReport(reportFile, string.Format("{{{0}}}='{1}'", TableDotField, value), printCode);
        }

        public static void PrintOneRecordReport(string reportFile, string TableDotField, string Value)
        {
            PrintOneRecordReport(reportFile, string.Format("{{{0}}}='{1}'", TableDotField, Value));
        }

        public static void PrintOneRecordReport(string reportFile, string TableDotField, int value, PrintCode printCode)
        {
            // Integer values are left unquoted. For example, "Item.Id" with 42 gives {Item.Id}=42.
            PrintOneRecordReport(reportFile, string.Format("{{{0}}}={1}", TableDotField, value), printCode);
        }

        public static void PrintOneRecordReport(string reportFile, string TableDotField, int Value)
        {
            PrintOneRecordReport(reportFile, string.Format("{{{0}}}={1}", TableDotField, Value));
        }

        public static void PrintAReport(string reportFile, PrintCode printCode, string aSelectionFormula, string eMailAddress, string rangeLabel, string aFormula, string aValue, string bFormula, string bValue, string cFormula, string cValue)
        {
            // Each PrintAReport overload only builds a CmReportRequest from its arguments and
            // passes it to PrintReportRequest.
            PrintReportRequest(new CmReportRequest(reportFile, printCode, aSelectionFormula, eMailAddress, rangeLabel, aFormula, aValue, bFormula, bValue, cFormula, cValue));
        }

        public static void PrintAReport(string reportFile, PrintCode printCode, string aSelectionFormula, string eMailAddress, string rangeLabel, string aFormula, string aValue, string bFormula, string bValue)
        {
            PrintReportRequest(new CmReportRequest(reportFile, printCode, aSelectionFormula, eMailAddress, rangeLabel, aFormula, aValue, bFormula, bValue));
        }

        public static void PrintAReport(string reportFile, PrintCode printCode, string aSelectionFormula, string eMailAddress, string rangeLabel, string aFormula, string aValue)
        {
            PrintReportRequest(new CmReportRequest(reportFile, printCode, aSelectionFormula, eMailAddress, rangeLabel, aFormula, aValue));
        }

        public static void PrintAReport(string reportFile, PrintCode printCode, string aSelectionFormula, string eMailAddress, string rangeLabel)
        {
            PrintReportRequest(new CmReportRequest(reportFile, printCode, aSelectionFormula, eMailAddress, rangeLabel));
        }

        public static void PrintAReport(string reportFile, PrintCode printCode, string aSelectionFormula, string eMailAddress)
        {
            PrintReportRequest(new CmReportRequest(reportFile, printCode, aSelectionFormula, eMailAddress));
        }

        public static void PrintAReport(string reportFile, PrintCode printCode, string aSelectionFormula)
        {
            PrintReportRequest(new CmReportRequest(reportFile, printCode, aSelectionFormula));
        }

        public static void PrintAReport(string reportFile, PrintCode printCode)
        {
            PrintReportRequest(new CmReportRequest(reportFile, printCode));
        }

        public static void PrintAReportIfExists(string reportFile, PrintCode printCode, string aSelectionFormula, string eMailAddress, string rangeLabel)
        {
            string discard = null;
            // The report is printed only when FullReportNameExists finds it; the resolved name
            // returned in discard is not used.
            if (RangerBO.FullReportNameExists(ref discard, reportFile))
                PrintAReport(reportFile, printCode, aSelectionFormula, eMailAddress, rangeLabel);
        }

        public static void PrintAReportIfExists(string reportFile, PrintCode printCode, string aSelectionFormula)
        {
            string discard = null;
            if (RangerBO.FullReportNameExists(ref discard, reportFile))
                PrintAReport(reportFile, printCode, aSelectionFormula);
        }

        public static CmReportRequest GetCmReportRequest(ICmCrystalControl ic)
        {
            // The control's report string becomes the request. The control is kept as MyViewer, so
            // viewing the request reuses it, and RemoveFluff runs after the string has been read.
            CmReportRequest crr = new CmReportRequest(ic.GetReportString());
            crr.MyViewer = ic;
            ic.RemoveFluff();
            return crr;
        }

        #region Advanced Shipping Notice Methods

        /// <summary>
        /// Produces printer command text for an .rpt or .mrt label report by running it through the
        /// data portal. An .rpt result is loaded from a temp file and asked for its command; an
        /// .mrt result is printed to a file and read back. Any other extension returns null.
        /// </summary>
        public static string GetReportZPL(CmReportRequest crr)
        {
            string extension = Path.GetExtension(crr.RptName).ToUpperInvariant();

            switch (extension)
            {
                case ".RPT":
                    var cRpt = Create(crr.RangerBO1);
                    // RFIDLabel is set on RangerBO1 before the command runs, so the request sent
                    // through the data portal carries it.
                    crr.RangerBO1.RFIDLabel = true;
                    ExportReturnInfo i2 = CommandWithArg<ExportReturnInfo, RptFileWithData, CmReportRequest>.Execute(crr);
                    // A GUID in the name gives each call its own temp file, so concurrent calls do
                    // not collide.
                    string zplFilename = string.Format("CM-RFID-{0}.zpl", Guid.NewGuid().ToString());
                    string zplPath = Path.Combine(Path.GetTempPath(), zplFilename);
                    FileStream fs = File.Create(zplPath, 4096, FileOptions.None);
                    using (fs)
                    {
                        fs.Write(i2.FileData, 0, i2.FileData.Length);
                        fs.Close();
                    }
                    cRpt.SetRptName(zplPath);
                    cRpt.RFIDReport = true;
                    cRpt.SetPrinter(null, crr.Printer, null);
                    File.Delete(zplPath);
                    return cRpt.GetZPLCommand();
                case ".MRT":
                    i2 = CommandWithArg<ExportReturnInfo, StiFileWithData, CmReportRequest>.Execute(crr);
                    var stiRpt = GetStimulsoftFromExportReturnInfo(i2);
                    zplFilename = string.Format("CM-RFID-{0}.zpl", Guid.NewGuid().ToString());
                    zplPath = Path.Combine(Path.GetTempPath(), zplFilename);
                    // Printing to a file on the named printer captures the printer's raw output in
                    // zplPath, which is read as text and then deleted.
                    var printerSettings = new System.Drawing.Printing.PrinterSettings();
                    printerSettings.PrinterName = crr.Printer;
                    printerSettings.PrintToFile = true;
                    printerSettings.PrintFileName = zplPath;
                    stiRpt.Print(false, printerSettings);
                    var zplString = File.ReadAllText(zplPath);
                    File.Delete(zplPath);
                    return zplString;
            }

            return null;
        }

        /// <summary>
        /// Reports whether a printer's driver name contains either of the two driver-name strings
        /// checked below, ignoring case. The report's default-printer label is first replaced by
        /// the system default printer's name. No matching printer returns false.
        /// </summary>
        public static bool PrinterSupportsZPL(string printername)
        {
            bool result = false;

            if (printername == "(default printer for report)")
            {
                var defaultPrintser = new System.Drawing.Printing.PrinterSettings();
                printername = defaultPrintser.PrinterName;
            }

            // Backslashes and single quotes are escaped for the WQL string literal. For example,
            // \\srv\Lbl's becomes \\\\srv\\Lbl\'s.
            printername = printername.Replace("\\", "\\\\").Replace("'", "\\'");

            // http://forums.asp.net/t/1567750.aspx/1
            var query = String.Format("SELECT DriverName from Win32_Printer where Name = '{0}'", printername);
            var searcher = new System.Management.ManagementObjectSearcher(query);
            var coll = searcher.Get();
            // Any matching printer whose driver name contains either string makes the result true.
            foreach (System.Management.ManagementObject printer in coll)
            {
                var drivername = printer.GetPropertyValue("DriverName") as string;
                if ((drivername.IndexOf("Zebra", StringComparison.CurrentCultureIgnoreCase) > -1) || (drivername.IndexOf("ZDesigner", StringComparison.CurrentCultureIgnoreCase) > -1))
                {
                    result = true;
                }
            }

            return result;

        }

        public static class Shell
        {
            /// <summary>
            /// Starts fileName through the shell with the given verb, defaulting to "open", and
            /// parameter as arguments. Any exception from Process.Start is caught and ignored, so
            /// callers never see a launch failure.
            /// </summary>
            public static void Execute(string fileName, string command, string parameter)
            {
                if (string.IsNullOrEmpty(command))
                    command = "open";
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(fileName);
                psi.UseShellExecute = true;
                psi.Verb = command;
                psi.Arguments = parameter;
                psi.ErrorDialog = true;

                try
                {
                    System.Diagnostics.Process.Start(psi);
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Loads bytes produced by SaveDocumentToByteArray as a rendered document, ready to show or
        /// print without rendering again.
        /// </summary>
        private static Stimulsoft.Report.StiReport GetStimulsoftFromExportReturnInfo(ExportReturnInfo eri)
        {
            var result = new Stimulsoft.Report.StiReport();
            result.LoadDocument(eri.FileData);
            return result;
        }

        /// <summary>
        /// Fetches the stored report template bytes through the GetStiReportCommand data-portal
        /// command, loads them as a template rather than a rendered document, and sets up the
        /// report's connection.
        /// </summary>
        internal static Stimulsoft.Report.StiReport LoadReport(string reportName)
        {
            var cRpt = new Stimulsoft.Report.StiReport();
            var fileData = CommandWithArg<byte[], BOL.Managers.ReportDesigner.CMReport.GetStiReportCommand, string>.Execute(reportName);
            cRpt.Load(fileData);
            BOL.Managers.ReportDesigner.CMReport.SetupStimulsoftConnection(cRpt);
            return cRpt;
        }

        /// <summary>
        /// Previews an .mrt report by loading, setting up and showing it in this process, without
        /// the StiFileWithData command.
        /// </summary>
        public static void PreviewStimulsoftReport(CmReportRequest crr)
        {
            var cRpt = LoadReport(crr.RptName);
            crr.RangerBO1.SetupReport(cRpt, crr.RptFriendlyName);
            cRpt.Show();
        }
    }

    #endregion

}
