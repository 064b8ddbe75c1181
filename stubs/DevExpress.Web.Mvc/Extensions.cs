// Stand-in for DevExpress.Web.Mvc's extensions: the helper entry point, the editors' model
// binder, values and uploads read from the request, the pivot drill-down and callback (a pivot's
// render runs its BeforeGetCallbackResult), plain HTML output (a table of the bound rows) where a
// view renders a grid or a pivot grid (a column without a caption is captioned by its field name
// split into words, as DevExpress does), and the grid's export of those rows as a CSV file, an XLSX
// workbook (ClosedXML) or a text-only PDF (stubs/Shared).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using DevExpress.Web.Internal;
using DevExpress.XtraPivotGrid;

namespace DevExpress.Web.Mvc {
    /// <summary>The site's DevExpress theme, set per request.</summary>
    public static class DevExpressHelper {
        [ThreadStatic] static string theme;
        public static string Theme { get { return theme; } set { theme = value; } }
    }

    /// <summary>The model binder of DevExpress editors: it binds the editors' posted values as MVC's default binder does.</summary>
    public class DevExpressEditorsBinder : DefaultModelBinder { }

    public static class EditorExtension {
        /// <summary>The posted value of the editor with this name, converted to T (default when absent or empty).</summary>
        public static T GetValue<T>(string name) {
            string text = HttpContext.Current.Request.Params[name];
            if(string.IsNullOrEmpty(text)) return default(T);
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }

    public static class UploadControlExtension {
        /// <summary>
        /// The files posted for the upload control with this name; each is checked against the
        /// settings and handed to the handlers, which may still mark it invalid. What the handlers
        /// answer (their CallbackData, or ErrorText) is written to the response.
        /// </summary>
        public static UploadedFile[] GetUploadedFiles(string name, UploadControlValidationSettings validationSettings, params EventHandler<FileUploadCompleteEventArgs>[] fileUploadCompleteHandlers) {
            HttpFileCollection posted = HttpContext.Current.Request.Files;
            var result = new List<UploadedFile>();
            for(int i = 0; i < posted.Count; i++) {
                if(posted.GetKey(i) != name && !posted.GetKey(i).StartsWith(name + "$", StringComparison.Ordinal)) continue;
                HttpPostedFile file = posted[i];
                var bytes = new byte[file.ContentLength];
                file.InputStream.Read(bytes, 0, bytes.Length);
                result.Add(Check(new UploadedFile(System.IO.Path.GetFileName(file.FileName), bytes, file.ContentType), validationSettings, fileUploadCompleteHandlers));
            }
            return result.ToArray();
        }
        internal static UploadedFile Check(UploadedFile file, UploadControlValidationSettings validationSettings, EventHandler<FileUploadCompleteEventArgs>[] handlers) {
            string error = validationSettings != null ? validationSettings.Validate(file) : null;
            file.IsValid = error == null;
            var args = new FileUploadCompleteEventArgs(file) { ErrorText = error };
            foreach(var handler in handlers ?? new EventHandler<FileUploadCompleteEventArgs>[0])
                if(handler != null) handler(null, args);
            file.IsValid = args.IsValid;
            HttpContext.Current.Response.Write(string.IsNullOrEmpty(args.ErrorText) ? args.CallbackData : args.ErrorText);
            return file;
        }
    }

    public static class PivotGridExtension {
        public static PivotDrillDownDataSource CreateDrillDownDataSource(PivotGridSettings settings, object dataObject, int columnIndex, int rowIndex) {
            return settings.CreateDrillDownDataSource(dataObject, columnIndex, rowIndex);
        }
    }

    public static class HtmlHelperExtension {
        public static ExtensionsFactory DevExpress(this HtmlHelper helper) { return new ExtensionsFactory(helper); }
    }
    public class ExtensionsFactory {
        readonly HtmlHelper helper;
        public ExtensionsFactory(HtmlHelper helper) { this.helper = helper; }
        public GridViewExtension GridView(GridViewSettings settings) { return new GridViewExtension(settings); }
        public PivotGridExtensionView PivotGrid(PivotGridSettings settings) { return new PivotGridExtensionView(settings); }
    }

    /// <summary>Writes bound rows as a plain HTML table: one header cell and one cell per column.</summary>
    public abstract class TableExtensionBase {
        protected object Model { get; private set; }
        protected abstract string Name { get; }
        protected abstract IList<KeyValuePair<string, string>> GetColumns(object firstRow);
        public TableExtensionBase Bind(object dataObject) { Model = dataObject; return this; }
        public MvcHtmlString GetHtml() {
            var texts = GetTexts();
            var table = new TagBuilder("table");
            table.MergeAttribute("id", Name ?? string.Empty);
            var html = new System.Text.StringBuilder("<thead><tr>");
            foreach(string caption in texts[0]) html.Append("<th>" + HttpUtility.HtmlEncode(caption) + "</th>");
            html.Append("</tr></thead><tbody>");
            foreach(string[] row in texts.Skip(1)) {
                html.Append("<tr>");
                foreach(string text in row)
                    html.Append("<td>" + HttpUtility.HtmlEncode(text) + "</td>");
                html.Append("</tr>");
            }
            table.InnerHtml = html.Append("</tbody>").ToString();
            return MvcHtmlString.Create(table.ToString());
        }
        /// <summary>The column captions, then each bound row's texts (GetHtml's table, the grid's exports).</summary>
        internal List<string[]> GetTexts() {
            var rows = (Model as IEnumerable ?? new object[0]).Cast<object>().ToList();
            var columns = GetColumns(rows.FirstOrDefault());
            var texts = new List<string[]> { columns.Select(c => c.Value).ToArray() };
            texts.AddRange(rows.Select(row => columns.Select(c => Convert.ToString(DataItemType.GetValue(row, c.Key), CultureInfo.CurrentCulture)).ToArray()));
            return texts;
        }
        protected static IList<KeyValuePair<string, string>> AllProperties(object row) {
            return row == null ? new List<KeyValuePair<string, string>>()
                : DataItemType.GetProperties(new[] { row }).Cast<PropertyDescriptor>().Select(p => new KeyValuePair<string, string>(p.Name, p.DisplayName == p.Name ? StandIns.FieldCaption.Of(p.Name) : p.DisplayName)).ToList();
        }
    }
    public class GridViewExtension : TableExtensionBase {
        readonly GridViewSettings settings;
        public GridViewExtension(GridViewSettings settings) { this.settings = settings; }
        protected override string Name { get { return settings.Name; } }
        public new GridViewExtension Bind(object dataObject) { base.Bind(dataObject); return this; }
        protected override IList<KeyValuePair<string, string>> GetColumns(object firstRow) {
            var columns = settings.Columns.OfType<GridViewDataColumn>().Where(c => c.Visible).ToList();
            return columns.Count == 0 ? AllProperties(firstRow)
                : columns.Select(c => new KeyValuePair<string, string>(c.FieldName, c.Caption ?? StandIns.FieldCaption.Of(c.FieldName))).ToList();
        }
        /// <summary>The grid's rows as a CSV file (settings.Name.csv): a header line of the captions, a line a row.</summary>
        public static ActionResult ExportToCsv(GridViewSettings settings, object dataObject) {
            var lines = new GridViewExtension(settings).Bind(dataObject).GetTexts()
                .Select(r => string.Join(",", r.Select(t => t.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? t : "\"" + t.Replace("\"", "\"\"") + "\"")));
            return File(settings, System.Text.Encoding.UTF8.GetBytes(string.Join("\r\n", lines) + "\r\n"), "text/csv", "csv");
        }
        /// <summary>The grid's rows as an XLSX workbook (settings.Name.xlsx): one sheet, the captions in its first row.</summary>
        public static ActionResult ExportToXlsx(GridViewSettings settings, object dataObject) {
            var texts = new GridViewExtension(settings).Bind(dataObject).GetTexts();
            using(var workbook = new ClosedXML.Excel.XLWorkbook())
            using(var stream = new System.IO.MemoryStream()) {
                var sheet = workbook.Worksheets.Add(string.IsNullOrEmpty(settings.Name) ? "Sheet1" : settings.Name);
                for(int r = 0; r < texts.Count; r++)
                    for(int c = 0; c < texts[r].Length; c++)
                        sheet.Cell(r + 1, c + 1).SetValue(texts[r][c]);
                workbook.SaveAs(stream);
                return File(settings, stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "xlsx");
            }
        }
        /// <summary>The grid's rows as a text-only PDF (settings.Name.pdf): the captions, then a line a row, cells apart by " | ".</summary>
        public static ActionResult ExportToPdf(GridViewSettings settings, object dataObject) {
            var lines = new GridViewExtension(settings).Bind(dataObject).GetTexts().Select(r => string.Join(" | ", r)).ToList();
            using(var stream = new System.IO.MemoryStream()) {
                StandIns.TextPdf.Write(lines, stream);
                return File(settings, stream.ToArray(), "application/pdf", "pdf");
            }
        }
        static ActionResult File(GridViewSettings settings, byte[] content, string contentType, string extension) {
            return new FileContentResult(content, contentType) { FileDownloadName = (string.IsNullOrEmpty(settings.Name) ? "GridView" : settings.Name) + "." + extension };
        }
    }
    public class PivotGridExtensionView : TableExtensionBase {
        readonly PivotGridSettings settings;
        public PivotGridExtensionView(PivotGridSettings settings) { this.settings = settings; }
        protected override string Name { get { return settings.Name; } }
        /// <summary>Binds the rows; a pivot's render answers its callback, so its BeforeGetCallbackResult runs on the bound pivot.</summary>
        public new PivotGridExtensionView Bind(object dataObject) {
            base.Bind(dataObject);
            if(settings.BeforeGetCallbackResult != null) {
                var pivot = new MVCxPivotGrid { DataSource = dataObject };
                foreach(var field in settings.Fields) pivot.Fields.Add(field);
                settings.BeforeGetCallbackResult(pivot, EventArgs.Empty);
            }
            return this;
        }
        protected override IList<KeyValuePair<string, string>> GetColumns(object firstRow) {
            return settings.Fields.Where(f => f.Visible).OrderBy(f => f.Area).ThenBy(f => f.AreaIndex)
                .Select(f => new KeyValuePair<string, string>(f.FieldName, f.Caption ?? StandIns.FieldCaption.Of(f.FieldName))).ToList();
        }
    }
}
