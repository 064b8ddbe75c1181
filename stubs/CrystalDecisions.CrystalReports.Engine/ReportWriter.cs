// Part of the Crystal Reports engine stand-in: writes a report's rows in the plain form of each export
// format (report file, text, tab- or character-separated values, Excel XML spreadsheet, HTML, RTF,
// a plain PDF of text lines, XML). Columns are the report's fields; rows are in the report's sort order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.ReportAppServer.DataDefModel;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    internal static class ReportWriter
    {
        internal static string Extension(ExportFormatType f)
        {
            switch (f)
            {
                case ExportFormatType.CrystalReport: return ".rpt";
                case ExportFormatType.RichText: return ".rtf";
                case ExportFormatType.WordForWindows: return ".doc";
                case ExportFormatType.Excel: case ExportFormatType.ExcelRecord: return ".xls";
                case ExportFormatType.HTML32: case ExportFormatType.HTML40: return ".htm";
                case ExportFormatType.Text: return ".txt";
                case ExportFormatType.CharacterSeparatedValues: return ".csv";
                case ExportFormatType.TabSeperatedText: return ".ttx";
                case ExportFormatType.Xml: return ".xml";
                default: return ".pdf";
            }
        }

        internal static string ContentType(ExportFormatType f)
        {
            switch (f)
            {
                case ExportFormatType.RichText: return "application/rtf";
                case ExportFormatType.WordForWindows: return "application/msword";
                case ExportFormatType.Excel: case ExportFormatType.ExcelRecord: return "application/vnd.ms-excel";
                case ExportFormatType.HTML32: case ExportFormatType.HTML40: return "text/html";
                case ExportFormatType.Text: case ExportFormatType.TabSeperatedText: return "text/plain";
                case ExportFormatType.CharacterSeparatedValues: return "text/csv";
                case ExportFormatType.Xml: return "text/xml";
                case ExportFormatType.PortableDocFormat: return "application/pdf";
                default: return "application/octet-stream";
            }
        }

        internal static string Heading(ISCRField f)
        {
            return string.IsNullOrEmpty(f.HeadingText) ? f.Name : f.HeadingText;
        }

        /// <summary>Rows as the printer gets them: the values of each row, separated by a space.</summary>
        internal static List<string> PrintLines(ReportDocument report)
        {
            return report.Doc.OrderedRows().Select(r => string.Join(" ", r).TrimEnd()).ToList();
        }

        /// <summary>Headings and rows in columns as wide as their longest value.</summary>
        internal static List<string> TextLines(ReportClientDocument doc)
        {
            List<string[]> rows = doc.OrderedRows();
            string[] head = doc.Columns.Select(Heading).ToArray();
            int[] width = head.Select((h, c) => rows.Select(r => c < r.Length ? r[c].Length : 0).Concat(new[] { h.Length }).Max()).ToArray();
            Func<string[], string> line = r => string.Join(" ", width.Select((w, c) => (c < r.Length ? r[c] : "").PadRight(w))).TrimEnd();
            return new[] { line(head) }.Concat(rows.Select(line)).ToList();
        }

        /// <summary>
        /// Every format is written from the report's rows and field headings alone, with no report
        /// layout, sections, formatting or pictures, where the Crystal Reports engine exports the
        /// formatted report.
        /// </summary>
        internal static void Write(ReportDocument report, ExportFormatType format, IFormatOptions options, Stream stream)
        {
            ReportClientDocument doc = report.Doc;
            if (format == ExportFormatType.CrystalReport)
            {
                doc.Save(stream);
                return;
            }
            if (format == ExportFormatType.PortableDocFormat)
            {
                // The PDF holds only the monospaced text lines of TextLines, not the rendered
                // report pages that Crystal Reports puts in its PDF export.
                StandIns.TextPdf.Write(TextLines(doc), stream);
                return;
            }
            List<string[]> rows = doc.OrderedRows();
            string[] head = doc.Columns.Select(Heading).ToArray();
            string title = report.Title;
            StreamWriter w = new StreamWriter(stream, new UTF8Encoding(false));
            switch (format)
            {
                case ExportFormatType.Text:
                    // Only LinesPerPage is read; CharactersPerInch is ignored, whereas Crystal
                    // Reports uses it to lay out the text export.
                    TextFormatOptions topt = options as TextFormatOptions;
                    List<string> lines = TextLines(doc);
                    for (int i = 0; i < lines.Count; i++)
                    {
                        if (topt != null && topt.LinesPerPage > 0 && i > 0 && i % topt.LinesPerPage == 0)
                            w.Write('\f');
                        w.WriteLine(lines[i]);
                    }
                    break;
                case ExportFormatType.TabSeperatedText:
                    foreach (string[] r in new[] { head }.Concat(rows))
                        w.WriteLine(string.Join("\t", r.Select(v => v.Replace('\t', ' '))));
                    break;
                case ExportFormatType.CharacterSeparatedValues:
                    // ExportMode is never read, so Standard and Legacy give the same output here,
                    // unlike Crystal Reports, whose two CSV modes lay out the output differently.
                    WriteCsv(doc, options as CharacterSeparatedValuesFormatOptions ?? new CharacterSeparatedValuesFormatOptions(), head, rows, w);
                    break;
                case ExportFormatType.Excel:
                case ExportFormatType.ExcelRecord:
                    // An Excel XML (SpreadsheetML) workbook is written, and ExcelRecord is written
                    // the same way as Excel, where Crystal Reports writes a binary Excel workbook.
                    WriteSpreadsheet(doc, title, head, rows, !(options is ExcelFormatOptions) || ((ExcelFormatOptions)options).ShowGridLines, w);
                    break;
                case ExportFormatType.HTML32:
                case ExportFormatType.HTML40:
                    w.WriteLine(format == ExportFormatType.HTML40 ? "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">" : "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 3.2 Final//EN\">");
                    w.WriteLine("<html><head><title>{0}</title></head><body>", WebUtility.HtmlEncode(title));
                    w.Write(HtmlTable(doc));
                    w.WriteLine("</body></html>");
                    break;
                case ExportFormatType.RichText:
                case ExportFormatType.WordForWindows:
                    w.Write(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20 {\b ");
                    w.Write(Rtf(string.Join("\t", head)));
                    w.WriteLine(@"}\par");
                    foreach (string[] r in rows)
                        w.WriteLine(Rtf(string.Join("\t", r)) + @"\par");
                    w.Write("}");
                    break;
                case ExportFormatType.Xml:
                    // A plain Report/Row/Field document is written instead of the Crystal Reports
                    // XML schema, and XmlExportFormatOptions (ExportSelection included) is not
                    // read.
                    new XElement("Report", new XAttribute("Name", title),
                        rows.Select(r => new XElement("Row", doc.Columns.Select((f, c) =>
                            new XElement("Field", new XAttribute("Name", f.FormulaForm.Trim('{', '}')), c < r.Length ? r[c] : ""))))).Save(w);
                    break;
                default:
                    throw new ArgumentException("No export format given: " + format);
            }
            w.Flush();
        }

        /// <summary>The report as an HTML table: a heading row and one row per record.</summary>
        internal static string HtmlTable(ReportClientDocument doc)
        {
            StringBuilder sb = new StringBuilder("<table border=\"1\">\n<tr>");
            foreach (ISCRField f in doc.Columns)
                sb.Append("<th>").Append(WebUtility.HtmlEncode(Heading(f))).Append("</th>");
            sb.Append("</tr>\n");
            foreach (string[] r in doc.OrderedRows())
                sb.Append("<tr>").Append(string.Concat(r.Select(v => "<td>" + WebUtility.HtmlEncode(v) + "</td>"))).Append("</tr>\n");
            return sb.Append("</table>\n").ToString();
        }

        /// <summary>
        /// Values wrapped in the delimiter (doubled inside a value) and joined by the separator. The
        /// headings are written unless report sections are left out; a group's value is written on a
        /// line of its own where it changes unless group sections are left out.
        /// </summary>
        private static void WriteCsv(ReportClientDocument doc, CharacterSeparatedValuesFormatOptions o, string[] head, List<string[]> rows, TextWriter w)
        {
            string d = o.Delimiter ?? "";
            Func<IEnumerable<string>, string> line = vs => string.Join(o.SeparatorText ?? "", vs.Select(v => d.Length == 0 ? v : d + v.Replace(d, d + d) + d));
            if (o.ReportSectionsOption != CsvExportSectionsOption.DoNotExport)
                w.WriteLine(line(head));
            int[] groupCols = doc.DataDefinition.Groups.Select(g => doc.Columns.IndexOf(g.ConditionField)).Where(c => c >= 0).ToArray();
            string[] last = null;
            foreach (string[] r in rows)
            {
                if (o.GroupSectionsOption != CsvExportSectionsOption.DoNotExport)
                    for (int g = 0; g < groupCols.Length; g++)
                        if (last == null || groupCols.Take(g + 1).Any(c => last[c] != r[c]))
                            w.WriteLine(line(new[] { r[groupCols[g]] }));
                w.WriteLine(line(r));
                last = r;
            }
        }

        private static void WriteSpreadsheet(ReportClientDocument doc, string title, string[] head, List<string[]> rows, bool gridLines, TextWriter w)
        {
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            XNamespace x = "urn:schemas-microsoft-com:office:excel";
            string sheet = new string((title.Length == 0 ? "Report" : title).Where(ch => "[]:*?/\\".IndexOf(ch) < 0).Take(31).ToArray());
            double n;
            Func<string, bool, XElement> cell = (v, number) => new XElement(ss + "Cell", new XElement(ss + "Data",
                new XAttribute(ss + "Type", number && double.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out n) ? "Number" : "String"), v));
            XDocument book = new XDocument(new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""),
                new XElement(ss + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", ss.NamespaceName),
                    new XElement(ss + "Worksheet", new XAttribute(ss + "Name", sheet),
                        new XElement(ss + "Table",
                            new XElement(ss + "Row", head.Select(h => cell(h, false))),
                            rows.Select(r => new XElement(ss + "Row", r.Select((v, c) => cell(v, c < doc.Columns.Count && doc.Columns[c].Type == CrFieldValueTypeEnum.crFieldValueTypeNumberField))))),
                        new XElement(x + "WorksheetOptions", gridLines ? null : new XElement(x + "DoNotDisplayGridlines")))));
            book.Save(w);
        }

        private static string Rtf(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c == '\t') sb.Append(@"\tab ");
                else if (c > 127) sb.Append(@"\u").Append((int)(short)c).Append('?');
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
