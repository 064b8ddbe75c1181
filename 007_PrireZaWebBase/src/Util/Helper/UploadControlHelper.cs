/*
 * Saves files posted through DevExpress upload controls under configured virtual folders, hands
 * most of them to an import or parsing step, and returns a status text to the client through the
 * event's callback data or error text. Each saved file gets a new GUID in its name or folder, so
 * two uploads with the same name never collide. The handlers read settings such as RuleFile,
 * JobId, SiteID or MatchingFlag from session-backed properties, so a page must set them in the
 * same session before the upload fires. The sales-item handler and UploadData share WorkDirectory,
 * MatchingFlag and Status. The handler parses first, and UploadData later parses the same saved
 * file again with whatever those entries hold, then clears them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using DevExpress.Web;
using DevExpress.Web.Mvc;
using ValviVik.CribMaster.Localization;

namespace PrireZa.Web.Base.Util.Helper
{
    public class UploadControlHelper
    {
        /// <summary>
        /// Composite format that joins a name and an extension: name "a" with ".csv" gives "a.csv",
        /// and an empty name leaves only the extension.
        /// </summary>
        private const string DataFileFormat = "{0}{1}";

        #region Properties

        /// <summary>
        /// Virtual folder for saved uploads. The "ImportUploadDirectory" app setting is used when
        /// present, otherwise "~/Temp/". File names are appended to it directly, so a configured
        /// value needs its trailing slash.
        /// </summary>
        private static string UploadDirectory
        {
            get
            {
                return ConfigurationManager.AppSettings["ImportUploadDirectory"] != null ? ConfigurationManager.AppSettings["ImportUploadDirectory"] : "~/Temp/";
            }
        }

        /// <summary>
        /// Virtual folder for linked files, taken from the "LinkedFilesDirectory" app setting or
        /// "~/LinkedFiles/", with the same trailing-slash rule.
        /// </summary>
        private static string LinkedFilesDirectory
        {
            get
            {
                return ConfigurationManager.AppSettings["LinkedFilesDirectory"] != null ? ConfigurationManager.AppSettings["LinkedFilesDirectory"] : "~/LinkedFiles/";
            }
        }

        /// <summary>
        /// The upload's state is the user's own, kept in the session under its name: an upload's
        /// callback and the action or later request that reads what it left run in that user's
        /// session, so another user's upload never takes the file, job or site.
        /// </summary>
        private static T UploadState<T>(string name)
        {
            // A missing entry yields default(T), which is null or 0. An entry stored with another
            // type makes the cast throw InvalidCastException. Needs HttpContext.Current with
            // session state.
            object value = HttpContext.Current.Session["UploadControlHelper_" + name];
            return value == null ? default(T) : (T)value;
        }

        private static void UploadState(string name, object value)
        {
            HttpContext.Current.Session["UploadControlHelper_" + name] = value;
        }

        public static string ImportObject { get { return UploadState<string>("ImportObject"); } set { UploadState("ImportObject", value); } }

        public static string RuleFile { get { return UploadState<string>("RuleFile"); } set { UploadState("RuleFile", value); } }

        /// <summary>
        /// The int entries read 0 until set, so a page that never sets JobId passes 0 to the import
        /// and parse calls.
        /// </summary>
        public static int JobId { get { return UploadState<int>("JobId"); } set { UploadState("JobId", value); } }

        public static int OpportunityId { get { return UploadState<int>("OpportunityId"); } set { UploadState("OpportunityId", value); } }

        public static int ApproveFlag { get { return UploadState<int>("ApproveFlag"); } set { UploadState("ApproveFlag", value); } }

        public static int MatchingFlag { get { return UploadState<int>("MatchingFlag"); } set { UploadState("MatchingFlag", value); } }

        public static int importedrows { get { return UploadState<int>("importedrows"); } set { UploadState("importedrows", value); } }

        public static string SiteID { get { return UploadState<string>("SiteID"); } set { UploadState("SiteID", value); } }

        public static string Status { get { return UploadState<string>("Status"); } set { UploadState("Status", value); } }

        /// <summary>
        /// Holds only the file name, without its folder, of the last upload saved in this session;
        /// each saving handler overwrites it.
        /// </summary>
        public static string SavedFile { get { return UploadState<string>("SavedFile"); } set { UploadState("SavedFile", value); } }

        public static string ObjectType { get { return UploadState<string>("ObjectType"); } set { UploadState("ObjectType", value); } }

        /// <summary>
        /// Holder for a list of file names and an input count that starts at 2.
        /// ClearImageCollection looks for one under the session key "Storage".
        /// </summary>
        public class UploadControlFilesStorage
        {
            List<string> files;

            public UploadControlFilesStorage()
            {
                files = new List<string>();
                FileInputCount = 2;
            }

            public int FileInputCount { get; set; }
            public List<string> Files
            {
                get { return files; }
            }
        }

        /// <summary>
        /// Holds the rows returned by the last sales-item parse, either in a handler or in
        /// UploadData; each parse replaces the list.
        /// </summary>
        public static List<string> uploadedList { get { return UploadState<List<string>>("uploadedList"); } set { UploadState("uploadedList", value); } }

        public static DataSet machineConfigurationDataSet { get { return UploadState<DataSet>("machineConfigurationDataSet"); } set { UploadState("machineConfigurationDataSet", value); } }

        #endregion

        #region Validation Settings

        /// <summary>
        /// These are static instances shared by every control that uses them, so changing a member
        /// affects all of those controls. The CSV and Excel settings each allow one extension and
        /// show the given text when another is chosen.
        /// </summary>
        public static readonly UploadControlValidationSettings CSVValidationSettings = new UploadControlValidationSettings
        {
            AllowedFileExtensions = new string[] { ".csv" },
            NotAllowedFileExtensionErrorText = "Extension not allowed, valid extensions are \"*.csv\"",
            ShowErrors = true
        };

        public static readonly UploadControlValidationSettings ExcelValidationSettings = new UploadControlValidationSettings
        {
            AllowedFileExtensions = new string[] { ".xlsx" },
            NotAllowedFileExtensionErrorText = "Extension not allowed, valid extensions are \"*.xlsx\"",
            ShowErrors = true
        };


        /// <summary>
        /// Only the extensions are set; the error text and ShowErrors keep the control's defaults.
        /// </summary>
        public static readonly UploadControlValidationSettings ImageValidationSettings = new UploadControlValidationSettings
        {
            AllowedFileExtensions = new string[] { ".gif", ".jpg", ".jpeg", ".png" }
        };
        #endregion

        #region Get Files
        public static void ClearImageCollection()
        {
            // Reads the unprefixed key "Storage", not an UploadState entry. If nothing or another
            // type is stored there, the as-cast gives null and nothing is cleared.
            UploadControlFilesStorage storage = HttpContext.Current.Session["Storage"] as UploadControlFilesStorage;
            if (storage != null)
                storage.Files.Clear();
        }
        #endregion

        #region Callback

        public static void ucCallbacks_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            if (e.UploadedFile.IsValid)
            {
                // With an empty name the format yields only the extension, so "photo.png" gives
                // "~/Temp/.png". This handler saves nothing; it only builds a URL.
                string resultFileName = UploadDirectory + string.Format(DataFileFormat, "", Path.GetExtension(e.UploadedFile.FileName));

                IUrlResolutionService urlResolver = sender as IUrlResolutionService;
                // When the sender resolves URLs, the client gets the path as a client URL with a
                // fresh GUID query value, so each returned URL differs from earlier ones.
                if (urlResolver != null)
                    e.CallbackData = urlResolver.ResolveClientUrl(resultFileName) + "?refresh=" + Guid.NewGuid().ToString();
            }
        }

        public static void ucDataFileImport_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            // There is no IsValid check here. RuleFile "Items" and "stock.csv" give
            // "~/Temp/Items-stock-<guid>.csv"; a null RuleFile concatenates as empty, giving
            // "~/Temp/-stock-<guid>.csv".
            string resultFileName = UploadDirectory + string.Format(DataFileFormat, RuleFile + "-" + Path.GetFileNameWithoutExtension(e.UploadedFile.FileName) + "-" + Guid.NewGuid(), Path.GetExtension(e.UploadedFile.FileName));
            e.UploadedFile.SaveAs(HttpContext.Current.Request.MapPath(resultFileName));
            SavedFile = Path.GetFileName(resultFileName);
            IUrlResolutionService urlResolver = sender as IUrlResolutionService;
            if (urlResolver != null)
            {
                // Integer division rounds the size down to whole kilobytes: 1500 bytes shows as
                // 1KB, and anything under 1024 bytes shows as 0KB.
                string size = string.Format("{0} ({1}) {2}KB", e.UploadedFile.FileName, e.UploadedFile.ContentType, e.UploadedFile.ContentLength / 1024);
                e.CallbackData = size;

            }
        }

        public static void ucDataManagerFileImport_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            string resultFileName = UploadDirectory + string.Format(DataFileFormat, RuleFile + "-" + Path.GetFileNameWithoutExtension(e.UploadedFile.FileName) + "-" + Guid.NewGuid(), Path.GetExtension(e.UploadedFile.FileName));
            e.UploadedFile.SaveAs(HttpContext.Current.Request.MapPath(resultFileName));
            SavedFile = Path.GetFileName(resultFileName);
            // The extension test runs after the save and compares upper-cased text, so ".csv" and
            // ".Csv" both pass. Any other extension makes the handler throw with a localized
            // message, and the file already written stays on disk.
            if (Path.GetExtension(SavedFile).ToUpperInvariant() != ".CSV") throw new InvalidOperationException(MultiLanguageHelper.Localize("Cannot_parse_file_This_feature_only_supports_CSV_files"));

            // ImportObject, ObjectType, SiteID and JobId all come from session and must be set
            // before this upload. The client receives the HTML-encoded file name, a "<br>", and
            // then what ImportPendingData returns.
            XmlHelper.XmlFileSave(ImportObject, resultFileName);
            e.CallbackData = string.Format(MultiLanguageHelper.Localize("File_0_has_been_processed") + "<br>", HttpUtility.HtmlEncode(e.UploadedFile.FileName)) + Utilities.ImportPendingData(ObjectType, SiteID, JobId);

        }

        public static void ucParseConfigFileImport_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            // A folder of its own per upload, so the saved name (a CSV's machine name) stays the file's.
            string resultFileName = UploadDirectory + Guid.NewGuid() + "/" + string.Format("{0}", Path.GetFileNameWithoutExtension(e.UploadedFile.FileName) + "-" + Path.GetExtension(e.UploadedFile.FileName));
            // SaveAs writes into an existing folder, so the GUID folder is created first;
            // CreateDirectory does nothing if the folder already exists. "M1.xlsx" is saved as
            // "~/Temp/<guid>/M1-.xlsx", with the dash before the extension.
            Directory.CreateDirectory(Path.GetDirectoryName(HttpContext.Current.Request.MapPath(resultFileName)));
            e.UploadedFile.SaveAs(HttpContext.Current.Request.MapPath(resultFileName));
            // SavedFile drops the GUID folder, so on its own it does not locate this file.
            SavedFile = Path.GetFileName(resultFileName);
            ExcelParser excelParser = new ExcelParser(resultFileName);
            e.CallbackData = String.Format(MultiLanguageHelper.Localize("File_0_has_been_processed") + "<br>", HttpUtility.HtmlEncode(e.UploadedFile.FileName)) + excelParser.ParseExcelFile(JobId, SiteID);
        }
        
        /// <summary>
        /// Holds the full virtual path of the saved sales-item file, not a folder. UploadData reads
        /// it to parse that file again.
        /// </summary>
        public static string WorkDirectory { get { return UploadState<string>("WorkDirectory"); } set { UploadState("WorkDirectory", value); } }

        /// <summary>
        /// Fills the ribbon with its default tabs, then removes whichever tab is at index 0.
        /// </summary>
        public static void HideFileTab(MVCxSpreadsheet spreadsheet)
        {
            spreadsheet.CreateDefaultRibbonTabs(true);
            RibbonTab ribtab = spreadsheet.RibbonTabs[0];
            spreadsheet.RibbonTabs.Remove(ribtab);
        }

        public static void ucParsepSalesItem_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            // "items.xlsx" is saved as "~/Temp/items-<guid>.xlsx", and that path is kept in
            // session.
            WorkDirectory = UploadDirectory + string.Format("{0}", Path.GetFileNameWithoutExtension(e.UploadedFile.FileName) + "-" + Guid.NewGuid() + Path.GetExtension(e.UploadedFile.FileName));
            e.UploadedFile.SaveAs(HttpContext.Current.Request.MapPath(WorkDirectory));
            SavedFile = Path.GetFileName(WorkDirectory);
            ExcelParser excelParser = new ExcelParser(WorkDirectory);
            int failedRows = 0;
            int succeededRows = 0;
            System.Text.StringBuilder NotIdentifiedColumns = new System.Text.StringBuilder();
            string IdentifiedCols = string.Empty;
            // The parser fills both counters and the builder through ref parameters, and the
            // returned rows go to session.
            uploadedList = excelParser.ParseExcelFile(ref succeededRows, ref failedRows, ref NotIdentifiedColumns);

            // The builder is expected to end in a comma, and cutting at the last comma turns
            // "Size,Color," into "Size,Color". Non-empty text with no comma makes LastIndexOf
            // return -1, and Substring then throws ArgumentOutOfRangeException.
            if (NotIdentifiedColumns.Length > 0)
                IdentifiedCols = NotIdentifiedColumns.ToString().Substring(0, NotIdentifiedColumns.ToString().LastIndexOf(","));
            else
                IdentifiedCols = string.Empty;
            // The three lines are joined with "\n\r". The failed-rows text receives both the count
            // and the column list, as {0} and {1}.
            e.CallbackData = string.Format(MultiLanguageHelper.Localize("File_0_has_been_processed"), e.UploadedFile.FileName)
                    + string.Format("\n\r" + MultiLanguageHelper.Localize("SucceededRowsInfo"), succeededRows)
                    + string.Format("\n\r" + MultiLanguageHelper.Localize("FailedRowsInfo"), failedRows, IdentifiedCols);
        }

        public static void ucParseSalesItem_FileUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            WorkDirectory = UploadDirectory + string.Format("{0}", Path.GetFileNameWithoutExtension(e.UploadedFile.FileName) + "-" + Guid.NewGuid() + Path.GetExtension(e.UploadedFile.FileName));
            e.UploadedFile.SaveAs(HttpContext.Current.Request.MapPath(WorkDirectory));
            SavedFile = Path.GetFileName(WorkDirectory);
            ExcelParser excelParser = new ExcelParser(WorkDirectory);
            int failedRows = 0;
            // overrideFlag starts from the session's MatchingFlag and comes back through ref. The
            // code treats 1 as the size conflict its error text describes.
            int overrideFlag = MatchingFlag;
            uploadedList = excelParser.ParseExcelFile(OpportunityId, ref failedRows, ref overrideFlag, Status);

            // On a conflict the message goes out as ErrorText and no CallbackData is set.
            // uploadedList and WorkDirectory stay in session, so UploadData can parse the same
            // file again.
            if (overrideFlag == 1)
            {
                e.ErrorText = "We have detected a conflict in the size values uploaded and the size values we matched from the repository." +
                              "Do you want to override the uploaded values with the values from the repository?";
            }
            else
            {
                // The number placed into "_0_records_uploaded" is the value the parser returned in
                // failedRows.
                e.CallbackData = string.Format(MultiLanguageHelper.Localize("File_0_has_been_processed"), HttpUtility.HtmlEncode(e.UploadedFile.FileName))
                        + string.Format("<br>" + MultiLanguageHelper.Localize("_0_records_uploaded"), failedRows);
            }
        }

        /// <summary>
        /// Re-parses the file at WorkDirectory with the session's current OpportunityId,
        /// MatchingFlag and Status, so it depends on a sales-item upload earlier in the same
        /// session. The count goes to importedrows. Status and MatchingFlag are then reset to empty
        /// and 0 for the next upload.
        /// </summary>
        public static void UploadData()
        {
            ExcelParser excelParser = new ExcelParser(WorkDirectory);
            int failedRows = 0;
            int overrideFlag = MatchingFlag;
            uploadedList = excelParser.ParseExcelFile(OpportunityId, ref failedRows, ref overrideFlag, Status);
            importedrows = failedRows;
            Status = string.Empty;
            MatchingFlag = 0;
        }

        public static void ucFileUpload_LinkedFilesUploadComplete(object sender, FileUploadCompleteEventArgs e)
        {
            // Invalid files are skipped without a save, a SavedFile change or any callback text.
            if (!e.UploadedFile.IsValid)
                return;
            // Uses the same GUID-suffixed naming as the sales-item uploads, but under
            // LinkedFilesDirectory.
            string resultFileName = LinkedFilesDirectory + string.Format("{0}", Path.GetFileNameWithoutExtension(e.UploadedFile.FileName) + "-" + Guid.NewGuid() + Path.GetExtension(e.UploadedFile.FileName));
            e.UploadedFile.SaveAs(HttpContext.Current.Request.MapPath(resultFileName));
            SavedFile = Path.GetFileName(resultFileName);
        }

        #endregion
    }
}
