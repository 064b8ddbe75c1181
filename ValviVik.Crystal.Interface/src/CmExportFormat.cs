namespace ValviVik.Crystal.Interface
{
    /// <summary>
    /// The export formats callers ask for. CmCrystal (001) names them in one set of names and
    /// CmCrystalReport (002) in another; where both name the same format (CmCrystalReport maps Html3
    /// to HTML 4.0, Html3_2 to HTML 3.2, Image to Word, ExcelWorkbook to tab-separated text,
    /// PrintableText to character-separated values, StructuredText to quoted comma-separated values
    /// and TabText to text), the two names share one value, so a request made with either name
    /// exports the same way.
    /// </summary>
    public enum CmExportFormat
    {
        Crystal,
        CrystalReports = Crystal,
        Pdf,
        PortableDocumentFormat = Pdf,
        Html3,
        Html40 = Html3,
        Html3_2,
        Html32 = Html3_2,
        Excel,
        ExcelBook,
        Xls,
        Excel2007,
        ExcelDataOnly,
        Xlsx,
        ExcelWorkbook,
        ExcelWorkbookData,
        Excel50,
        Excel50Tabular,
        Excel70,
        Excel70Tabular,
        Excel80,
        Excel80Tabular,
        Rtf,
        Image,
        PrintableText,
        StructuredText,
        TabText,
        Xml,
        StimulsoftReport,
        WordForWindows = Image,
        Text = TabText,
        TextForPrinter = TabText,
        TabSeparatedText = ExcelWorkbook,
        CharSeparatedValues = PrintableText,
        Csv = StructuredText
    }
}
