using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using ClosedXML.Excel;
using ValviVik.CribMaster.Localization;

namespace PrireZa.Web.Base.Util.Helper
{
    /// <summary>
    /// Reads an uploaded workbook (.xlsx) into one table per sheet, named as a sheet reads through
    /// OLE DB ("Lathe$"), and hands the tables to the imports. A sheet's column names are the cells
    /// of its header row: the first row holding the import's key column. In the machine
    /// configuration a column whose cells are all numbers reads as double, all dates as DateTime,
    /// otherwise as text; the item uploads read text. A .csv file reads as one sheet named after it.
    /// </summary>
    public class ExcelParser
    {
        private readonly string _fileName;

        /// <summary>
        /// The file as the upload saved it: an application path ("~/Temp/x.xlsx") or a file path.
        /// </summary>
        public ExcelParser(string virtualPath)
        {
            _fileName = virtualPath.StartsWith("~") && HttpContext.Current != null
                ? HttpContext.Current.Request.MapPath(virtualPath)
                : virtualPath;
        }

        /// <summary>
        /// Data Manager machine configuration: each sheet is a machine of the job, a ProStock
        /// (rows by order number) or, when it has a "Toolbox Location" column, a toolbox; its rows
        /// become the machine's pending items. Gives the upload message.
        /// </summary>
        public string ParseExcelFile(int jobId, string siteId)
        {
            int rows = 0;
            int failed = 0;

            foreach (DataTable dt in ReadSheets("Description"))
            {
                bool toolbox = dt.Columns.Contains("Toolbox Location");
                var machine = Utilities.CreateMachineRecord(jobId, dt.TableName, (byte)(toolbox ? 2 : 1));
                int sheetFailed;
                if (toolbox)
                    Utilities.CreateToolBoxMachineRecord(machine, dt, out sheetFailed);
                else
                    Utilities.CreateProStockMachineItemRecord(machine, dt, out sheetFailed);
                rows += dt.Rows.Count;
                failed += sheetFailed;
            }

            StringBuilder message = new StringBuilder();
            message.Append(string.Format(MultiLanguageHelper.Localize("_0_records_uploaded"), rows));
            if (failed > 0) message.Append(string.Format(MultiLanguageHelper.Localize("_0_records_FAILED_See_log_file_for_details"), failed));
            return message.ToString();
        }

        /// <summary>
        /// Item repository upload (first sheet): counts the rows added and failed; the failed
        /// rows' numbers go to failedRowNumbers. Gives the sheet read.
        /// </summary>
        public List<string> ParseExcelFile(ref int succeededRows, ref int failedRows, ref StringBuilder failedRowNumbers)
        {
            DataTable dt = ReadSheets("Manufacturer Name", false).FirstOrDefault();
            if (dt == null)
                return new List<string>();

            Utilities.ImportpSalesItem(dt, ref succeededRows, ref failedRows, ref failedRowNumbers);
            return new List<string> { dt.TableName };
        }

        /// <summary>
        /// Opportunity items upload (first sheet) into the opportunity; overrideFlag comes back 1
        /// when uploaded sizes differ from the repository's. Gives the sheet read.
        /// </summary>
        public List<string> ParseExcelFile(int opportunityId, ref int failedRows, ref int overrideFlag, string status)
        {
            DataTable dt = ReadSheets("Manufacturer", false).FirstOrDefault();
            if (dt == null)
                return new List<string>();

            Utilities.ImportSalesItem(dt, opportunityId, ref failedRows, ref overrideFlag, status);
            return new List<string> { dt.TableName };
        }

        /// <summary>
        /// One table per sheet that has a header row (a row holding keyColumn; else the first row
        /// with a value). Rows after it are the data, empty rows left out.
        /// </summary>
        internal List<DataTable> ReadSheets(string keyColumn, bool typed = true)
        {
            List<DataTable> tables = new List<DataTable>();

            using (XLWorkbook workbook = Path.GetExtension(_fileName).Equals(".csv", StringComparison.OrdinalIgnoreCase) ? ReadCsv(_fileName) : new XLWorkbook(_fileName))
            {
                foreach (IXLWorksheet sheet in workbook.Worksheets)
                {
                    IXLRange range = sheet.RangeUsed();
                    if (range == null)
                        continue;

                    List<IXLRangeRow> rows = range.Rows().ToList();
                    int header = rows.FindIndex(r => r.Cells().Any(c => string.Equals(c.GetString().Trim(), keyColumn, StringComparison.OrdinalIgnoreCase)));
                    if (header < 0)
                        header = rows.FindIndex(r => !r.IsEmpty());

                    tables.Add(ToTable(sheet.Name + "$", rows[header], rows.Skip(header + 1).Where(r => !r.IsEmpty()).ToList(), typed));
                }
            }

            return tables;
        }

        /// <summary>
        /// A comma-separated file (CR LF or LF line ends, values in double quotes or not) as a
        /// workbook of one sheet named after the file as the upload saved it ("Lathe-.csv": Lathe);
        /// numbers as numbers, the rest text.
        /// </summary>
        private static XLWorkbook ReadCsv(string fileName)
        {
            XLWorkbook workbook = new XLWorkbook();
            string name = Path.GetFileNameWithoutExtension(fileName).TrimEnd('-');
            IXLWorksheet sheet = workbook.Worksheets.Add(name.Length > 31 ? name.Substring(0, 31) : name);
            string[] lines = File.ReadAllLines(fileName);
            for (int r = 0; r < lines.Length; r++)
            {
                string[] values = lines[r].Split(',');
                for (int c = 0; c < values.Length; c++)
                {
                    double number;
                    string value = values[c].Trim('"');
                    if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        sheet.Cell(r + 1, c + 1).SetValue(number);
                    else
                        sheet.Cell(r + 1, c + 1).SetValue(value);
                }
            }
            return workbook;
        }

        private static DataTable ToTable(string name, IXLRangeRow header, List<IXLRangeRow> rows, bool typed)
        {
            DataTable dt = new DataTable(name);
            int width = header.CellCount();

            for (int i = 1; i <= width; i++)
            {
                string columnName = header.Cell(i).GetString().Trim();
                if (columnName.Length == 0 || dt.Columns.Contains(columnName))
                    columnName = "F" + i;

                List<IXLCell> cells = rows.Select(r => r.Cell(i)).Where(c => !c.IsEmpty()).ToList();
                Type type = typeof(string);
                if (typed && cells.Count > 0 && cells.All(c => c.DataType == XLDataType.Number))
                    type = typeof(double);
                else if (typed && cells.Count > 0 && cells.All(c => c.DataType == XLDataType.DateTime))
                    type = typeof(DateTime);

                dt.Columns.Add(columnName, type);
            }

            foreach (IXLRangeRow row in rows)
            {
                DataRow dr = dt.NewRow();
                for (int i = 1; i <= width; i++)
                {
                    IXLCell cell = row.Cell(i);
                    if (cell.IsEmpty())
                        continue;

                    Type type = dt.Columns[i - 1].DataType;
                    if (type == typeof(double))
                        dr[i - 1] = cell.GetDouble();
                    else if (type == typeof(DateTime))
                        dr[i - 1] = cell.GetDateTime();
                    else if (cell.DataType == XLDataType.Number)
                        dr[i - 1] = cell.GetDouble().ToString(CultureInfo.InvariantCulture);
                    else
                        dr[i - 1] = cell.GetString();
                }
                dt.Rows.Add(dr);
            }

            return dt;
        }
    }
}
