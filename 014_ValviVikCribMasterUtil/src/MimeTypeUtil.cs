/*
 * Guesses a file's MIME type either from a fixed extension table or by passing its first bytes, at
 * most 256, to urlmon's FindMimeFromData. Failures inside sniffing come back as the exception's
 * message text instead of being thrown, so a caller can receive a string that is not a MIME type.
 * Opening the file happens outside the try blocks, so a missing or unreadable file still throws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;

namespace ValviVik.CribMaster.Util
{
    public class MimeTypeUtil
    {
        [DllImport(@"urlmon.dll", CharSet = CharSet.Auto)]
        static extern uint FindMimeFromData(
            uint pBC, [MarshalAs(UnmanagedType.LPStr)] String pwzUrl,
            [MarshalAs(UnmanagedType.LPArray)]byte[] pBuffer,
            uint cbSize,
            [MarshalAs(UnmanagedType.LPStr)] String pwzMimeProposed,
            uint dwMimeFlags,
            out IntPtr ppwzMimeOut,
            uint dwReserved);

        /// <summary>
        /// Keys are uppercase with a leading dot to match the upper-cased Path.GetExtension result,
        /// e.g. "report.pdf" becomes ".PDF" and maps to application/pdf. The dictionary comparer is
        /// case-sensitive, so the upper-casing is required.
        /// </summary>
        private static Dictionary<String, String> MIMETypeMappings = new Dictionary<string, string>()
        {
	        { ".CMR", "text/plain" },
	        { ".CSV", "text/plain" },
	        { ".DOC", "application/msword" },
	        { ".FIX", "text/plain" },
	        { ".HTM", "text/html" },
	        { ".HTML", "text/html" },
	        { ".HTM4", "text/html" },
	        { ".PDF", "application/pdf" },
	        { ".RPT", "text/plain" },
	        { ".RTF", "application/rtf" },
	        { ".TAB", "text/plain" },
	        { ".TABT", "text/plain" },
	        { ".TXT", "text/plain" },
	        { ".WORD", "application/msword" },
	        { ".XLS", "application/excel" },
	        { ".XLS7", "application/excel" },
	        { ".XLS7T", "application/excel" },
	        { ".XLS8", "application/excel" },
	        { ".XLST", "application/excel" },
	        { ".XLS97", "application/excel" },
	        { ".XML", "text/xml" }
        };

        public static String CheckType(String filePath)
        {
            return CheckType(filePath, false);
        }
        /// <summary>
        /// When useMapping is false, as in the one-argument overload, the table is skipped. An
        /// extension missing from the table also falls through to content sniffing.
        /// </summary>
        public static String CheckType(String filePath, Boolean useMapping)
        {
            if (useMapping)
            {
                if (Path.HasExtension(filePath))
                {
                    string ext = Path.GetExtension(filePath).ToUpperInvariant();
                    if (MIMETypeMappings.ContainsKey(ext))
                        return MIMETypeMappings[ext];
                }
            }

            // For files shorter than 256 bytes, the rest of the buffer stays zero, and all 256
            // bytes are still passed on.
            byte[] buffer = new byte[256];
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                if (fs.Length >= 256)
                    fs.Read(buffer, 0, 256);
                else
                    fs.Read(buffer, 0, (int)fs.Length);
            }
            try
            {
                return CheckType(buffer);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// A null buffer yields the ArgumentNullException message as the return value rather than
        /// an exception.
        /// </summary>
        public static String CheckType(byte[] buffer)
        {
            if (buffer == null) return new ArgumentNullException("buffer").Message;

            try
            {
                IntPtr mimetype;
                // The size is the length of the buffer; CheckType(filePath) builds one of 256 bytes.
                FindMimeFromData(0, null, buffer, (uint)buffer.Length, null, 0, out mimetype, 0);
                IntPtr mimeTypePtr = mimetype;
                // The returned pointer is read as a UTF-16 string.
                return Marshal.PtrToStringUni(mimeTypePtr);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }


    }
}
