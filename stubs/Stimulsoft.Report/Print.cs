// Part of the Stimulsoft Reports stand-in: print settings (Stimulsoft.Report.Print) and the record of
// what was printed (the stand-in sends nothing to a printer).
using System.Collections.Generic;

namespace Stimulsoft.Report.Print
{
    public class StiPrinterSettings
    {
        /// <summary>Null for the default printer.</summary>
        public string PrinterName { get; set; }
        public short Copies { get; set; } = 1;
    }

    public class StiPrintJob
    {
        public string PrinterName { get; set; }
        public short Copies { get; set; }
        public List<string> Lines { get; set; }
    }
}
