using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using Csla.WORMapper;
using ValviVik.Crystal.Interface;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.BOL.Managers
{
    /// <summary>
    /// Where a report or file goes.
    /// </summary>
    public enum TransportScheme
    {
        Email = 0,
        LocalFileFolder = 1,
        ServerArchive = 2,
        Local = 3,
        Web = 4
    }

    /// <summary>
    /// Delivers files: by e-mail, into a folder, into the server archive (BINARYIMAGE rows) or
    /// to a web (ftp/http) address. A destination is written as a raw address:
    /// "mailto:a@b;c@d?subject=...&amp;type=PDF", "file:folder/name.pdf?type=PDF",
    /// "archive:name?type=PDF", "local:name", "ftp://user:password@host/path/name?type=PDF";
    /// an address without a scheme is a list of e-mail recipients.
    /// </summary>
    [Serializable]
    public class TransportManager
    {
        [Serializable]
        public class AddedFileInfo
        {
            public AddedFileInfo(string fileName, int sensitivity, bool deleteAfterSend)
            {
                FileName = fileName;
                Sensitivity = sensitivity;
                DeleteAfterSend = deleteAfterSend;
            }

            public string FileName { get; private set; }
            public int Sensitivity { get; private set; }
            public bool DeleteAfterSend { get; private set; }
        }

        /// <summary>
        /// A raw address taken apart: where it goes, the file name wanted and its format.
        /// </summary>
        [Serializable]
        public class ParseEMailAddressArgs
        {
            public ParseEMailAddressArgs(string rawAddress)
            {
                RawAddress = rawAddress;
                cmExportFormat = CmExportFormat.Pdf;
                DesiredExtension = ".pdf";
            }

            public string RawAddress { get; private set; }
            public TransportScheme ReportDisposition { get; internal set; }
            public string ExportFileName { get; internal set; }
            public string DesiredExtension { get; internal set; }
            public CmExportFormat cmExportFormat { get; internal set; }
            public string Recipients { get; internal set; }
            public string Subject { get; internal set; }
            public string WebAddress { get; internal set; }
            public string WebUsername { get; internal set; }
            public string WebPassword { get; internal set; }
            public string WebPath { get; internal set; }
        }

        static readonly Dictionary<string, KeyValuePair<CmExportFormat, string>> Formats =
            new Dictionary<string, KeyValuePair<CmExportFormat, string>>(StringComparer.OrdinalIgnoreCase)
            {
                { "PDF", new KeyValuePair<CmExportFormat, string>(CmExportFormat.Pdf, ".pdf") },
                { "XLS", new KeyValuePair<CmExportFormat, string>(CmExportFormat.Xls, ".xls") },
                { "XLSX", new KeyValuePair<CmExportFormat, string>(CmExportFormat.Xlsx, ".xlsx") },
                { "RTF", new KeyValuePair<CmExportFormat, string>(CmExportFormat.Rtf, ".rtf") },
                { "HTML", new KeyValuePair<CmExportFormat, string>(CmExportFormat.Html40, ".html") },
                { "MRT", new KeyValuePair<CmExportFormat, string>(CmExportFormat.StimulsoftReport, ".mdc") },
            };

        readonly List<AddedFileInfo> _files = new List<AddedFileInfo>();

        protected TransportManager()
        {
        }

        public static TransportManager Create()
        {
            return Create(TransportScheme.Email);
        }

        public static TransportManager Create(TransportScheme scheme)
        {
            return new TransportManager { Scheme = scheme, FileExportType = "PDF" };
        }

        public TransportScheme Scheme { get; set; }
        public string DecoratedFileName { get; set; }
        public string EMailRecipients { get; set; }
        public string EMailSubject { get; set; }
        public string EMailMessage { get; set; }
        public string FileExportType { get; set; }
        public string FileFilename { get; set; }
        public string WebAddress { get; set; }
        public string WebUsername { get; set; }
        public string WebPassword { get; set; }
        public string WebPath { get; set; }
        public string WebFilename { get; set; }
        public ParseEMailAddressArgs ParseEMailAddressParts { get; private set; }

        /// <summary>
        /// Takes a raw address apart into this manager's fields.
        /// </summary>
        public void ParseRawAddress(string rawAddress)
        {
            ParseEMailAddressArgs args = new ParseEMailAddressArgs(rawAddress);
            ParseEMailAddress(args);
            ParseEMailAddressParts = args;
            DecoratedFileName = rawAddress;
            Scheme = args.ReportDisposition;
            EMailRecipients = args.Recipients;
            if (!string.IsNullOrEmpty(args.Subject))
                EMailSubject = args.Subject;
            FileFilename = args.ExportFileName;
            FileExportType = Formats.FirstOrDefault(f => f.Value.Key == args.cmExportFormat).Key ?? "PDF";
            WebAddress = args.WebAddress;
            WebUsername = args.WebUsername;
            WebPassword = args.WebPassword;
            WebPath = args.WebPath;
            WebFilename = args.ReportDisposition == TransportScheme.Web ? args.ExportFileName : null;
        }

        /// <summary>
        /// Writes this manager's fields as a raw address (DecoratedFileName).
        /// </summary>
        public void BuildRawAddress()
        {
            string type = string.IsNullOrEmpty(FileExportType) ? "PDF" : FileExportType;
            switch (Scheme)
            {
                case TransportScheme.Email:
                    DecoratedFileName = string.Format("mailto:{0}?subject={1}&type={2}", EMailRecipients, Uri.EscapeDataString(EMailSubject ?? string.Empty), type);
                    break;
                case TransportScheme.LocalFileFolder:
                    DecoratedFileName = string.Format("file:{0}?type={1}", FileFilename, type);
                    break;
                case TransportScheme.ServerArchive:
                    DecoratedFileName = string.Format("archive:{0}?type={1}", FileFilename, type);
                    break;
                case TransportScheme.Local:
                    DecoratedFileName = string.Format("local:{0}?type={1}", FileFilename, type);
                    break;
                case TransportScheme.Web:
                    UriBuilder ub = new UriBuilder(WebAddress ?? string.Empty)
                    {
                        UserName = WebUsername ?? string.Empty,
                        Password = WebPassword ?? string.Empty,
                        Path = CombineUrl(WebPath, WebFilename),
                        Query = "type=" + type
                    };
                    DecoratedFileName = ub.Uri.ToString();
                    break;
            }
        }

        static string CombineUrl(string path, string file)
        {
            path = (path ?? string.Empty).Trim('/');
            return string.IsNullOrEmpty(path) ? (file ?? string.Empty) : path + "/" + file;
        }

        /// <summary>
        /// Takes a raw address apart (see the class).
        /// </summary>
        public static void ParseEMailAddress(ParseEMailAddressArgs args)
        {
            string raw = (args.RawAddress ?? string.Empty).Trim();
            string query = string.Empty;
            int q = raw.IndexOf('?');
            if (q >= 0)
            {
                query = raw.Substring(q + 1);
                raw = raw.Substring(0, q);
            }
            Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                parameters[eq >= 0 ? pair.Substring(0, eq) : pair] = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : string.Empty;
            }

            string type;
            KeyValuePair<CmExportFormat, string> format;
            if (parameters.TryGetValue("type", out type) && Formats.TryGetValue(type, out format))
            {
                args.cmExportFormat = format.Key;
                args.DesiredExtension = format.Value;
            }
            string subject;
            if (parameters.TryGetValue("subject", out subject))
                args.Subject = subject;

            if (raw.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
            {
                args.ReportDisposition = TransportScheme.Email;
                args.Recipients = raw.Substring(7);
            }
            else if (raw.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                args.ReportDisposition = TransportScheme.LocalFileFolder;
                args.ExportFileName = raw.Substring(5);
            }
            else if (raw.StartsWith("archive:", StringComparison.OrdinalIgnoreCase))
            {
                args.ReportDisposition = TransportScheme.ServerArchive;
                args.ExportFileName = raw.Substring(8);
            }
            else if (raw.StartsWith("local:", StringComparison.OrdinalIgnoreCase))
            {
                args.ReportDisposition = TransportScheme.Local;
                args.ExportFileName = raw.Substring(6);
            }
            else if (raw.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase) || raw.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || raw.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri = new Uri(raw);
                args.ReportDisposition = TransportScheme.Web;
                args.WebAddress = uri.GetLeftPart(UriPartial.Authority).Replace(uri.UserInfo + "@", string.Empty);
                string[] user = uri.UserInfo.Split(new[] { ':' }, 2);
                args.WebUsername = Uri.UnescapeDataString(user[0]);
                args.WebPassword = user.Length > 1 ? Uri.UnescapeDataString(user[1]) : null;
                string path = Uri.UnescapeDataString(uri.AbsolutePath).Trim('/');
                int slash = path.LastIndexOf('/');
                args.WebPath = slash >= 0 ? path.Substring(0, slash) : string.Empty;
                args.ExportFileName = slash >= 0 ? path.Substring(slash + 1) : path;
            }
            else
            {
                args.ReportDisposition = TransportScheme.Email;
                args.Recipients = raw;
            }
            if (!string.IsNullOrEmpty(args.ExportFileName) && string.IsNullOrEmpty(Path.GetExtension(args.ExportFileName)))
                args.ExportFileName += args.DesiredExtension;
        }

        /// <summary>
        /// The folder of temporary exports of a sensitivity level (a sub folder per level).
        /// </summary>
        public static string GetTempExportPath(int sensitivity)
        {
            string root = GlobalSettingsCache.Get("Advanced", "ExportPath", string.Empty);
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Path.GetTempPath(), "CribMasterExports");
            string path = sensitivity > 0 ? Path.Combine(root, "Level" + sensitivity) : root;
            Directory.CreateDirectory(path);
            return path;
        }

        public static string GetTempExportFileName(int sensitivity, TransportScheme disposition)
        {
            return Path.Combine(GetTempExportPath(sensitivity), Guid.NewGuid().ToString("N") + ".tmp");
        }

        public static string GetTempExportFileName(string reportName, TransportScheme disposition)
        {
            return GetTempExportFileName(Reports.GetSensitivity(reportName), disposition);
        }

        public static string GetTempFileNameFromGuid(string extension)
        {
            return Guid.NewGuid().ToString("N") + (extension ?? string.Empty);
        }

        public void AddFile(AddedFileInfo file)
        {
            _files.Add(file);
        }

        public IList<AddedFileInfo> Files { get { return _files; } }

        /// <summary>
        /// Delivers the files added (and the message) to the destination.
        /// </summary>
        public void Send()
        {
            switch (Scheme)
            {
                case TransportScheme.Email:
                    SendMail();
                    break;
                case TransportScheme.LocalFileFolder:
                case TransportScheme.Local:
                    CopyToFolder();
                    break;
                case TransportScheme.ServerArchive:
                    Archive();
                    break;
                case TransportScheme.Web:
                    Upload();
                    break;
            }
            foreach (AddedFileInfo f in _files.Where(f => f.DeleteAfterSend))
                TryDelete(f.FileName);
        }

        void SendMail()
        {
            if (string.IsNullOrEmpty(EMailRecipients))
                throw new InvalidOperationException("No e-mail recipient is given.");
            string host = GlobalSettingsCache.Get("EMail", "SMTPServer", string.Empty);
            if (string.IsNullOrEmpty(host))
                throw new InvalidOperationException("No mail server is set up (EMail/SMTPServer).");
            using (MailMessage message = new MailMessage())
            {
                message.From = new MailAddress(GlobalSettingsCache.Get("EMail", "FromAddress", "cribmaster@localhost"));
                foreach (string to in EMailRecipients.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                    message.To.Add(to.Trim());
                message.Subject = EMailSubject ?? string.Empty;
                message.Body = EMailMessage ?? string.Empty;
                foreach (AddedFileInfo f in _files)
                    message.Attachments.Add(new Attachment(f.FileName));
                using (SmtpClient client = new SmtpClient(host, GlobalSettingsCache.Get("EMail", "SMTPPort", 25)))
                    client.Send(message);
            }
        }

        void CopyToFolder()
        {
            if (string.IsNullOrEmpty(FileFilename))
                throw new InvalidOperationException("No destination file or folder is given.");
            string target = ExportManager.ExpandDateTimeTokens(FileFilename);
            bool isFolder = Directory.Exists(target) || string.IsNullOrEmpty(Path.GetExtension(target));
            string folder = isFolder ? target : Path.GetDirectoryName(target);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            foreach (AddedFileInfo f in _files)
            {
                string dest = isFolder || _files.Count > 1 ? Path.Combine(folder ?? string.Empty, Path.GetFileName(f.FileName)) : target;
                File.Copy(f.FileName, dest, true);
            }
        }

        void Archive()
        {
            foreach (AddedFileInfo f in _files)
            {
                string name = string.IsNullOrEmpty(FileFilename) ? Path.GetFileName(f.FileName) : ExportManager.ExpandDateTimeTokens(FileFilename);
                BinaryImage image = BinaryImage.LoadFile(f.FileName, EMailSubject ?? name, BinaryImage.ImageSourceTypes.ScheduledReportFile, 0, name);
                image.Save();
            }
        }

        void Upload()
        {
            if (string.IsNullOrEmpty(WebAddress))
                throw new InvalidOperationException("No web address is given.");
            using (WebClient client = new WebClient())
            {
                if (!string.IsNullOrEmpty(WebUsername))
                    client.Credentials = new NetworkCredential(WebUsername, WebPassword);
                foreach (AddedFileInfo f in _files)
                {
                    string name = string.IsNullOrEmpty(WebFilename) || _files.Count > 1 ? Path.GetFileName(f.FileName) : WebFilename;
                    client.UploadFile(WebAddress.TrimEnd('/') + "/" + CombineUrl(WebPath, name), f.FileName);
                }
            }
        }

        static void TryDelete(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// Runs a report export definition (.rex file): each "Sql=" line is a query whose rows are
    /// written to the "File=" it follows (tab separated; "Delimiter=" changes it).
    /// </summary>
    [Serializable]
    public class ExportManager
    {
        readonly Ranger.CmReportRequest _request;
        readonly List<KeyValuePair<string, string>> _exports = new List<KeyValuePair<string, string>>();
        readonly List<string> _filesWritten = new List<string>();
        string _delimiter = "\t";

        public ExportManager(Ranger.CmReportRequest request)
        {
            _request = request;
        }

        public string OverrideFileName { get; set; }

        /// <summary>
        /// Extra text added to every query's filter (from the report request).
        /// </summary>
        public string SelectionFilter { get; set; }

        public IEnumerable<string> FilesWritten { get { return _filesWritten; } }

        /// <summary>
        /// Replaces date tokens of a file name: %YYYY%, %MM%, %DD%, %HH%, %NN%, %SS%.
        /// </summary>
        public static string ExpandDateTimeTokens(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            DateTime now = DateTime.Now;
            return text.Replace("%YYYY%", now.ToString("yyyy")).Replace("%YY%", now.ToString("yy"))
                .Replace("%MM%", now.ToString("MM")).Replace("%DD%", now.ToString("dd"))
                .Replace("%HH%", now.ToString("HH")).Replace("%NN%", now.ToString("mm")).Replace("%SS%", now.ToString("ss"));
        }

        public void ReadRexFile(string rexFile)
        {
            string file = null;
            foreach (string line in File.ReadAllLines(rexFile))
            {
                string text = line.Trim();
                int eq = text.IndexOf('=');
                if (eq <= 0 || text.StartsWith(";"))
                    continue;
                string key = text.Substring(0, eq).Trim();
                string value = text.Substring(eq + 1).Trim();
                if (key.Equals("File", StringComparison.OrdinalIgnoreCase))
                    file = value;
                else if (key.Equals("Delimiter", StringComparison.OrdinalIgnoreCase))
                    _delimiter = value.Equals("TAB", StringComparison.OrdinalIgnoreCase) ? "\t" : value;
                else if (key.Equals("Sql", StringComparison.OrdinalIgnoreCase))
                    _exports.Add(new KeyValuePair<string, string>(file, value));
            }
        }

        public void Export()
        {
            if (_exports.Count > 0 && !Rule.CanExecuteSql())
                throw new InvalidOperationException("Export queries are not allowed (Options/AllowExportSQL).");
            int n = 0;
            foreach (KeyValuePair<string, string> export in _exports)
            {
                string name = OverrideFileName ?? export.Key ?? string.Format("Export{0}.txt", ++n);
                string path = Path.IsPathRooted(name) ? ExpandDateTimeTokens(name) : Path.Combine(TransportManager.GetTempExportPath(0), ExpandDateTimeTokens(name));
                DataTable table = SQLCommandDataTableParams.Execute(export.Value, "Base");
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(string.Join(_delimiter, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray()));
                foreach (DataRow row in table.Rows)
                    sb.AppendLine(string.Join(_delimiter, row.ItemArray.Select(v => Convert.ToString(v)).ToArray()));
                File.WriteAllText(path, sb.ToString());
                _filesWritten.Add(path);
            }
        }
    }

    /// <summary>
    /// Runs a fetch job (.fch file): each line "source=destination" copies the files matching
    /// the source pattern into the destination folder; returns how many were fetched.
    /// </summary>
    public static class FetchManager
    {
        public static int Fetch(string jobFile)
        {
            return FileJob.Run(jobFile);
        }
    }

    /// <summary>
    /// Runs a send job (.send file), in the same form as a fetch job.
    /// </summary>
    public static class SendManager
    {
        public static int Send(string jobFile)
        {
            return FileJob.Run(jobFile);
        }
    }

    internal static class FileJob
    {
        internal static int Run(string jobFile)
        {
            int count = 0;
            foreach (string line in File.ReadAllLines(jobFile))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0 || line.TrimStart().StartsWith(";"))
                    continue;
                string source = ExportManager.ExpandDateTimeTokens(line.Substring(0, eq).Trim());
                string destination = ExportManager.ExpandDateTimeTokens(line.Substring(eq + 1).Trim());
                string folder = Path.GetDirectoryName(source);
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                    continue;
                Directory.CreateDirectory(destination);
                foreach (string file in Directory.GetFiles(folder, Path.GetFileName(source)))
                {
                    File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), true);
                    count++;
                }
            }
            return count;
        }
    }
}
