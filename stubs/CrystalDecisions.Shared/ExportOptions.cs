// Stand-in for Crystal Reports' CrystalDecisions.Shared export options: it keeps what the caller sets;
// ReportDocument.Export (CrystalDecisions.CrystalReports.Engine stand-in) reads it and writes the file.
namespace CrystalDecisions.Shared
{
    /// <summary>
    /// Lacks members of the Crystal Reports enum, such as EditableRTF and ExcelWorkbook, so those
    /// formats cannot be asked for.
    /// </summary>
    public enum ExportFormatType
    {
        NoFormat, CrystalReport, RichText, WordForWindows, Excel, PortableDocFormat, HTML32, HTML40,
        ExcelRecord, Text, CharacterSeparatedValues, TabSeperatedText, Xml
    }

    /// <summary>
    /// Only a disk file destination exists here; Crystal Reports also offers mail and Exchange
    /// folder destinations.
    /// </summary>
    public enum ExportDestinationType { NoDestination, DiskFile }

    public enum CsvExportMode { Standard, Legacy }

    public enum CsvExportSectionsOption { Export, ExportIsolated, DoNotExport }

    public interface IFormatOptions { }

    public class ExcelFormatOptions : IFormatOptions
    {
        public bool ShowGridLines { get; set; }
    }

    public class ExcelDataOnlyFormatOptions : IFormatOptions { }

    public class CharacterSeparatedValuesFormatOptions : IFormatOptions
    {
        public string SeparatorText { get; set; } = ",";
        public string Delimiter { get; set; } = "\"";
        public CsvExportMode ExportMode { get; set; }
        public CsvExportSectionsOption ReportSectionsOption { get; set; }
        public CsvExportSectionsOption GroupSectionsOption { get; set; }
    }

    /// <summary>
    /// The HTML export writes to the export's disk file; the file and folder names are kept as set.
    /// </summary>
    public class HTMLFormatOptions : IFormatOptions
    {
        public bool HTMLEnableSeparatedPages { get; set; }
        public string HTMLFileName { get; set; }
        public string HTMLBaseFolderName { get; set; }
    }

    public class PdfRtfWordFormatOptions : IFormatOptions { }

    public class PdfFormatOptions : PdfRtfWordFormatOptions { }

    public class TextFormatOptions : IFormatOptions
    {
        public float CharactersPerInch { get; set; }
        /// <summary>0: no page breaks; otherwise a form feed after that many lines.</summary>
        public int LinesPerPage { get; set; }
    }

    public class XmlExportFormatOptions : IFormatOptions
    {
        public int ExportSelection { get; set; }
    }

    public interface IDestinationOptions { }

    public class DiskFileDestinationOptions : IDestinationOptions
    {
        public string DiskFileName { get; set; }
    }

    public class ExportOptions
    {
        public ExportFormatType ExportFormatType { get; set; }
        public IFormatOptions ExportFormatOptions { get; set; }
        public ExportDestinationType ExportDestinationType { get; set; }
        public IDestinationOptions ExportDestinationOptions { get; set; }

        public static ExcelFormatOptions CreateExcelFormatOptions() { return new ExcelFormatOptions(); }
        public static ExcelDataOnlyFormatOptions CreateDataOnlyExcelFormatOptions() { return new ExcelDataOnlyFormatOptions(); }
        public static CharacterSeparatedValuesFormatOptions CreateCharacterSeparatedValuesFormatOptions() { return new CharacterSeparatedValuesFormatOptions(); }
        public static HTMLFormatOptions CreateHTMLFormatOptions() { return new HTMLFormatOptions(); }
        public static PdfRtfWordFormatOptions CreatePdfRtfWordFormatOptions() { return new PdfRtfWordFormatOptions(); }
        public static PdfFormatOptions CreatePdfFormatOptions() { return new PdfFormatOptions(); }
        public static TextFormatOptions CreateTextFormatOptions() { return new TextFormatOptions(); }
        public static XmlExportFormatOptions CreateXmlExportFormatOptions() { return new XmlExportFormatOptions(); }
        public static DiskFileDestinationOptions CreateDiskFileDestinationOptions() { return new DiskFileDestinationOptions(); }
    }
}
