/*
 * Holds a finished export for the caller: the rewound stream with its content, the file name, the
 * file format and the content type; only this assembly can construct it.
 */
using System.IO;
namespace DevExpress.DashboardWeb.Native {
    public class ExportResponseInfo {
        internal ExportResponseInfo(Stream stream, string fileName, string fileFormat, string contentType) {
            Stream = stream;
            FileName = fileName;
            FileFormat = fileFormat;
            ContentType = contentType;
        }
        public Stream Stream { get; private set; }

        public string FileFormat { get; private set; }

        public string ContentType { get; private set; }

        public string FileName { get; private set; }
    }
}
