// Shared by the report-engine stand-ins (Crystal Reports, Stimulsoft Reports) and the DevExpress
// grid export, compiled into each: writes text lines as a plain PDF, with no layout beyond one line
// under the other.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace StandIns
{
    internal static class TextPdf
    {
        /// <summary>A PDF of A4 pages with the text lines in Courier, 60 lines a page.</summary>
        internal static void Write(List<string> lines, Stream stream)
        {
            List<List<string>> pages = new List<List<string>>();
            for (int i = 0; i == 0 || i < lines.Count; i += 60)
                pages.Add(lines.Skip(i).Take(60).ToList());
            List<string> objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Courier >>"
            };
            for (int i = 0; i < pages.Count; i++)
            {
                StringBuilder content = new StringBuilder("BT /F1 9 Tf 12 TL 36 806 Td\n");
                foreach (string l in pages[i])
                    content.Append('(').Append(new string(l.Select(c => c > 255 ? '?' : c).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            MemoryStream ms = new MemoryStream();
            Action<string> put = s => { byte[] b = latin1.GetBytes(s); ms.Write(b, 0, b.Length); };
            put("%PDF-1.4\n");
            List<long> offsets = new List<long>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(ms.Position);
                put((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = ms.Position;
            put("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n" + string.Concat(offsets.Select(o => o.ToString("D10") + " 00000 n \n")));
            put("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            ms.WriteTo(stream);
        }
    }
}
