using System;
using System.IO;
using System.Text;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// A background processing job ("mark processing needed"), written as a fixed binary record
    /// into the image the server picks up (see MarkProcessingNeededFunctions). Layout, little
    /// endian: ProcessNeeded (int16), SParam (int32), LParam (int32), DParam (double), StrParam
    /// (StrParamLength bytes, zero terminated), TParam (double, OLE automation date).
    /// </summary>
    [Serializable]
    public class ProcessingNeeded
    {
        public const int StrParamLength = 256;

        public short ProcessNeeded { get; set; }
        public int SParam { get; set; }
        public int LParam { get; set; }
        public double DParam { get; set; }

        private readonly byte[] _strParam = new byte[StrParamLength];
        /// <summary>The string parameter as a zero terminated byte buffer of fixed length.</summary>
        public byte[] StrParam
        {
            get { return _strParam; }
        }

        public DateTime TParam { get; set; }

        public void WriteStream(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(ProcessNeeded);
            writer.Write(SParam);
            writer.Write(LParam);
            writer.Write(DParam);
            writer.Write(_strParam);
            writer.Write(TParam.ToOADate());
            writer.Flush();
        }
    }

    /// <summary>
    /// A pair of strings carried with a processing job (for a chosen report: S1 the friendly
    /// name, S2 the report file name). Written after the job record as two zero terminated
    /// buffers of ProcessingNeeded.StrParamLength bytes.
    /// </summary>
    [Serializable]
    public class ActionItem
    {
        public string S1 { get; set; }
        public string S2 { get; set; }

        public void WriteStream(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(ToBuffer(S1));
            writer.Write(ToBuffer(S2));
            writer.Flush();
        }

        private static byte[] ToBuffer(string s)
        {
            byte[] buffer = new byte[ProcessingNeeded.StrParamLength];
            if (!string.IsNullOrEmpty(s))
            {
                byte[] text = Encoding.Default.GetBytes(s);
                Array.Copy(text, buffer, Math.Min(text.Length, buffer.Length - 1));
            }
            return buffer;
        }
    }
}
