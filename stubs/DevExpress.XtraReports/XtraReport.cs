// Stand-in for DevExpress's report engine (DevExpress.XtraReports.UI): a report of bands holding
// labels, printed as the labels' text one under the other (report header, then detail), as a PDF.
// No layout, data binding or designer.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace DevExpress.XtraReports.UI
{
    public class XRControl : Component
    {
        public virtual string Text { get; set; }
    }

    public class XRLabel : XRControl
    {
    }

    public class XRControlCollection : List<XRControl>
    {
    }

    public abstract class Band : Component
    {
        readonly XRControlCollection controls = new XRControlCollection();
        public XRControlCollection Controls { get { return controls; } }
        /// <summary>Where the band prints: headers before the detail.</summary>
        internal abstract int PrintOrder { get; }
    }

    public class ReportHeaderBand : Band
    {
        internal override int PrintOrder { get { return 0; } }
    }

    public class DetailBand : Band
    {
        internal override int PrintOrder { get { return 1; } }
    }

    public class BandCollection : List<Band>
    {
    }

    public class XtraReport : Component
    {
        readonly BandCollection bands = new BandCollection();
        public BandCollection Bands { get { return bands; } }
        public string DisplayName { get; set; }

        /// <summary>The printed lines: every label's text, band by band in print order.</summary>
        List<string> GetTextLines()
        {
            return bands.OrderBy(b => b.PrintOrder).SelectMany(b => b.Controls).Select(c => c.Text ?? string.Empty).ToList();
        }

        public void ExportToPdf(Stream stream)
        {
            StandIns.TextPdf.Write(GetTextLines(), stream);
        }
    }
}
