// Part of the Stimulsoft Reports stand-in: the export formats (Stimulsoft.Report.StiExportFormat) and
// the exports (Stimulsoft.Report.Export). Each writes the rendered rows in the plainest form of its
// format: CSV, tab-separated data, an HTML table, a text-only PDF; the others as plain text.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Stimulsoft.Report
{
    /// <summary>
    /// Writes a report's rendered rows in one plain form per format, with no page layout, unlike
    /// Stimulsoft's exports, which lay out the report's pages; the PDF holds only the aligned text
    /// lines.
    /// </summary>
    public enum StiExportFormat { Pdf, Text, Rtf, Word2007, Excel, Csv, Data, Xml, Html }
}

namespace Stimulsoft.Report.Export
{
    public static class StiExportService
    {
        public static string ContentType(StiExportFormat format)
        {
            switch (format)
            {
                case StiExportFormat.Pdf: return "application/pdf";
                case StiExportFormat.Html: return "text/html";
                case StiExportFormat.Csv: return "text/csv";
                default: return "text/plain";
            }
        }

        public static string Extension(StiExportFormat format)
        {
            switch (format)
            {
                case StiExportFormat.Pdf: return ".pdf";
                case StiExportFormat.Html: return ".html";
                case StiExportFormat.Csv: return ".csv";
                default: return ".txt";
            }
        }

        public static void Export(StiReport report, StiExportFormat format, Stream stream)
        {
            if (format == StiExportFormat.Pdf)
            {
                StandIns.TextPdf.Write(TextLines(report), stream);
                return;
            }
            StreamWriter w = new StreamWriter(stream, new UTF8Encoding(false));
            switch (format)
            {
                case StiExportFormat.Csv:
                    foreach (StiRenderedRow r in report.Rows)
                        w.WriteLine(string.Join(",", r.Cells.Select(v => v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? v : "\"" + v.Replace("\"", "\"\"") + "\"")));
                    break;
                case StiExportFormat.Data:
                    foreach (StiRenderedRow r in report.Rows)
                        w.WriteLine(string.Join("\t", r.Cells.Select(OneLine)));
                    break;
                case StiExportFormat.Html:
                    w.Write(Html(report));
                    break;
                // Rtf, Word2007, Excel, Xml and Text all come out here as the same text lines,
                // where Stimulsoft writes each in its own file format.
                default:
                    foreach (string line in TextLines(report))
                        w.WriteLine(line);
                    break;
            }
            w.Flush();
        }

        /// <summary>The rows in columns as wide as their longest value (rows of one text are not put in columns).</summary>
        internal static List<string> TextLines(StiReport report)
        {
            List<StiRenderedRow> rows = report.Rows;
            int cols = rows.Select(r => r.Cells.Count).DefaultIfEmpty(0).Max();
            int[] width = Enumerable.Range(0, cols).Select(c => rows.Where(r => r.Cells.Count > 1 && c < r.Cells.Count).Select(r => OneLine(r.Cells[c]).Length).DefaultIfEmpty(0).Max()).ToArray();
            return rows.Select(r => string.Join(" ", r.Cells.Select((v, c) => r.Cells.Count > 1 ? OneLine(v).PadRight(width[c]) : OneLine(v))).TrimEnd()).ToList();
        }

        /// <summary>A page with the rows as a table: band rows in heading cells, data rows in data cells.</summary>
        internal static string Html(StiReport report)
        {
            List<StiRenderedRow> rows = report.Rows;
            int cols = rows.Select(r => r.Cells.Count).DefaultIfEmpty(0).Max();
            StringBuilder sb = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>")
                .Append(WebUtility.HtmlEncode(report.Title)).Append("</title></head><body>\n<table border=\"1\">\n");
            foreach (StiRenderedRow r in rows)
            {
                string cell = r.Data ? "td" : "th";
                string span = r.Cells.Count == 1 && cols > 1 ? " colspan=\"" + cols + "\"" : "";
                sb.Append("<tr>").Append(string.Concat(r.Cells.Select(v => "<" + cell + span + ">" + WebUtility.HtmlEncode(v) + "</" + cell + ">"))).Append("</tr>\n");
            }
            return sb.Append("</table>\n</body></html>\n").ToString();
        }

        private static string OneLine(string v)
        {
            return v.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ').Replace('\t', ' ');
        }
    }
}
