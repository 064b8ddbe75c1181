// Stand-in for Crystal Reports' report engine (CrystalDecisions.CrystalReports.Engine): a report
// document that loads a report file (the stand-in's XML form, see ReportClientDocument), keeps what is
// set on it, prints its rows as plain text lines and exports its rows in the plain form the export
// format asks for (ReportWriter). It does not run queries or lay out pages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Web;
using CrystalDecisions.ReportAppServer.ClientDoc;
using CrystalDecisions.Shared;
using Ras = CrystalDecisions.ReportAppServer.DataDefModel;

// The viewers of the stand-in show the report's rows.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("CrystalDecisions.Windows.Forms")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("CrystalDecisions.Web")]

namespace CrystalDecisions.CrystalReports.Engine
{
    public class FieldDefinition
    {
        internal FieldDefinition(Ras.ISCRField field) { RasField = field; }
        internal readonly Ras.ISCRField RasField;
        public string Name { get { return RasField.Name; } }
        public string FormulaName { get { return RasField.FormulaForm; } }
    }

    public class FormulaFieldDefinition : FieldDefinition
    {
        internal FormulaFieldDefinition(Ras.ISCRFormulaField field) : base(field) { }
        public string Text { get { return ((Ras.ISCRFormulaField)RasField).Text; } }
    }

    public class ParameterFieldDefinition : FieldDefinition
    {
        internal ParameterFieldDefinition(Ras.ISCRField field) : base(field) { }
        public string ParameterFieldName { get { return RasField.Name; } }
    }

    public class Definitions<T> : IEnumerable<T>
    {
        private readonly List<T> _items;
        internal Definitions(IEnumerable<T> items) { _items = items.ToList(); }
        public int Count { get { return _items.Count; } }
        public T this[int index] { get { return _items[index]; } }
        public IEnumerator<T> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }
    }

    public class Table
    {
        private readonly Ras.ISCRTable _table;
        internal Table(Ras.ISCRTable table) { _table = table; }
        /// <summary>The name the report knows the table by (its alias).</summary>
        public string Name { get { return _table.Alias; } }
        public string Location { get { return _table.QualifiedName; } }
        public Definitions<FieldDefinition> Fields { get { return new Definitions<FieldDefinition>(_table.DataFields.Select(f => new FieldDefinition(f))); } }
    }

    public class Database
    {
        private readonly Ras.Database _database;
        internal Database(Ras.Database database) { _database = database; }
        public Definitions<Table> Tables { get { return new Definitions<Table>(_database.Tables.Select(t => new Table(t))); } }
    }

    public class DataDefinition
    {
        private readonly Ras.DataDefinition _def;
        internal DataDefinition(Ras.DataDefinition def) { _def = def; }
        public Definitions<FormulaFieldDefinition> FormulaFields { get { return new Definitions<FormulaFieldDefinition>(_def.FormulaFields.Select(f => new FormulaFieldDefinition(f))); } }
        public Definitions<ParameterFieldDefinition> ParameterFields { get { return new Definitions<ParameterFieldDefinition>(_def.ParameterItems.Select(p => new ParameterFieldDefinition(p))); } }
        public Definitions<Ras.Group> Groups { get { return new Definitions<Ras.Group>(_def.Groups); } }
        public string RecordSelectionFormula { get { return _def.RecordSelectionFormula; } }
    }

    public class PrintOptions
    {
        public string PrinterName { get; set; }
    }

    public class ReportDocument : Component
    {
        private ReportClientDocument _doc;

        public string FileName { get; set; }
        public bool IsLoaded { get { return _doc != null; } }
        public PrintOptions PrintOptions { get; } = new PrintOptions();

        /// <summary>True when the report file holds saved data; false also before Load.</summary>
        public bool HasSavedData { get { return _doc != null && _doc.HasSavedData; } }

        public ReportClientDocument ReportClientDocument { get { return Doc; } }
        public Database Database { get { return new Database(Doc.Database); } }
        public DataDefinition DataDefinition { get { return new DataDefinition(Doc.DataDefinition); } }

        internal ReportClientDocument Doc
        {
            get
            {
                // A report whose file is named (FileName) is loaded on first use.
                if (_doc == null && !string.IsNullOrEmpty(FileName))
                    Load(FileName);
                if (_doc == null)
                    throw new InvalidOperationException("Load report failed: no report is loaded.");
                return _doc;
            }
        }

        internal string Title { get { return Path.GetFileNameWithoutExtension(FileName ?? ""); } }

        /// <summary>A viewer's report source: a ReportDocument, or the path of a report file to load.</summary>
        internal static ReportDocument FromSource(object source)
        {
            ReportDocument report = source as ReportDocument;
            if (source is string)
            {
                report = new ReportDocument();
                report.Load((string)source);
            }
            else if (source != null && report == null)
                throw new ArgumentException("The report source is neither a report nor a report file.");
            return report;
        }

        public void Load(string filename)
        {
            ReportClientDocument doc = new ReportClientDocument();
            doc.Load(filename);
            FileName = filename;
            _doc = doc;
        }

        /// <summary>
        /// The real engine checks the tables' connections against the database here; the stand-in
        /// has no database to check against.
        /// </summary>
        public void VerifyDatabase()
        {
        }

        public void Close()
        {
            _doc = null;
        }

        public void Export(ExportOptions options)
        {
            DiskFileDestinationOptions disk = options.ExportDestinationOptions as DiskFileDestinationOptions;
            if (options.ExportDestinationType != ExportDestinationType.DiskFile || disk == null || string.IsNullOrEmpty(disk.DiskFileName))
                throw new ArgumentException("The export needs a disk file destination.");
            using (FileStream fs = File.Create(disk.DiskFileName))
                ReportWriter.Write(this, options.ExportFormatType, options.ExportFormatOptions, fs);
        }

        public void ExportToHttpResponse(ExportFormatType formatType, HttpResponse response, bool asAttachment, string attachmentName)
        {
            response.ClearContent();
            response.ContentType = ReportWriter.ContentType(formatType);
            response.AddHeader("Content-Disposition", string.Format("{0}; filename={1}{2}", asAttachment ? "attachment" : "inline", attachmentName, ReportWriter.Extension(formatType)));
            ReportWriter.Write(this, formatType, null, response.OutputStream);
            response.Flush();
        }

        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            PrinterSettings settings = new PrinterSettings { Copies = (short)nCopies, Collate = collated };
            if (!string.IsNullOrEmpty(PrintOptions.PrinterName))
                settings.PrinterName = PrintOptions.PrinterName;
            PrintToPrinter(settings, settings.DefaultPageSettings, false);
        }

        /// <summary>
        /// Prints the report's rows as text lines. Printing to a file writes the lines to the file as
        /// they are, the way a raw (text or label) printer driver passes them on.
        /// </summary>
        public void PrintToPrinter(PrinterSettings printerSettings, PageSettings pageSettings, bool reformatReportPageSettings)
        {
            List<string> lines = ReportWriter.PrintLines(this);
            if (printerSettings.PrintToFile)
            {
                File.WriteAllLines(printerSettings.PrintFileName, lines);
                return;
            }
            using (PrintDocument pd = new PrintDocument { PrinterSettings = printerSettings, DefaultPageSettings = pageSettings, DocumentName = Title })
            using (Font font = new Font(FontFamily.GenericMonospace, 9))
            {
                int next = 0;
                pd.PrintPage += (s, e) =>
                {
                    float y = e.MarginBounds.Top;
                    while (next < lines.Count && y + font.Height <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines[next++], font, Brushes.Black, e.MarginBounds.Left, y);
                        y += font.Height;
                    }
                    e.HasMorePages = next < lines.Count;
                };
                pd.Print();
            }
        }
    }
}
