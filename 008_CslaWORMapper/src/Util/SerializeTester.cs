using Csla.Serialization;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Used to determine the size of serialized objects for analyzing transmission overhead
    /// </summary>
    public static class SerializeTester
    {
        /// <summary>
        /// Decompress reads in chunks of this size, 256 KB.
        /// </summary>
        private const int BUF_SIZE = 262144;

        /// <summary>
        /// Serializes the object using the default method
        /// </summary>
        /// <param name="obj"></param>
        public static void TrySerialize(Object obj)
        {
        }

        /// <summary>
        /// Calculates the time required to perform Deflate Compression on the input
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="nInterations"></param>
        public static void TrySerializeTimedDeflate(Object obj, int nInterations)
        {
            // serialize the object
            byte[] bytes;
            // Serialization runs once, outside the timed loops, so only compression time is
            // measured.
            using (MemoryStream mStream = new MemoryStream())
            {
                ISerializationFormatter formatter = SerializationFormatterFactory.GetFormatter();
                formatter.Serialize(mStream, obj);
                mStream.Position = 0;
                Debug.WriteLine(String.Format("Successfully serialized object type {0} {1} into {2} bytes", obj.GetType(), obj.ToString(), mStream.Length));
                bytes = mStream.ToArray();
            }

            // compress it using Deflate
            Int64 bytesBefore = 0, bytesAfter = 0;
            DateTime start = DateTime.Now;
            for (int i = 0; i < nInterations; i++)
            {
                byte[] comprBytes = Compress(bytes);
                bytesBefore += bytes.GetLength(0);
                bytesAfter += comprBytes.GetLength(0);
            }
            DateTime end = DateTime.Now;

            decimal pctSaved;
            // The figure is the compressed size as a percent of the input: 400 bytes from 1000
            // gives 40, not the share saved.
            if (bytesBefore == 0) pctSaved = 0; else pctSaved = (decimal)bytesAfter / (decimal)bytesBefore * 100;
            double seconds = (end - start).TotalMilliseconds / 1000;
            Debug.WriteLine(String.Format("Object type {0}, {1} iterations total of {2} bytes, Deflate compressed into {3} bytes ({4:G4}%), ({5:G4} seconds)", obj.GetType(), nInterations, bytesBefore, bytesAfter, pctSaved, seconds));

            bytesBefore = 0; bytesAfter = 0;

            // compress it using LZF

            // Because LZF fails with 'output buffer full' exceptions if the output buffer size is 0
            // and cannot take a special 'run-length output buffer size estimation' argument to avoid this exception,
            // if the data to be compressed cannot actually be compressed, pre-allocate the destination buffer to a size
            // larger than the fixed size, 100 bytes would suffice for all standard CSLA objects
            int dstBufSize = (int)Math.Max(100, bytes.GetLength(0) * 1.2);
            start = DateTime.Now;
            for (int i = 0; i < nInterations; i++)
            {
                byte[] comprBytes = new byte[dstBufSize];
                int ncomprBytes = CompressLZF(bytes, comprBytes);
                // A result of 0 means the compressed data did not fit in the output buffer.
                if (ncomprBytes == 0)
                    throw new InvalidOperationException("Compression buffer exceeded");
                bytesBefore += bytes.GetLength(0);
                bytesAfter += ncomprBytes;
            }
            if (bytesBefore == 0) pctSaved = 0; else pctSaved = (decimal)bytesAfter / (decimal)bytesBefore * 100;
            end = DateTime.Now;
            seconds = (end - start).TotalMilliseconds / 1000;
            Debug.WriteLine(String.Format("Object type {0}, {1} iterations total of {2} bytes, LZF compressed into {3} bytes ({4:G4}%), ({5:G4} seconds)", obj.GetType(), nInterations, bytesBefore, bytesAfter, pctSaved, seconds));
        }

        /// <summary>
        /// Calculates the time required to perform Deflate uncompression on the input
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="nInterations"></param>
        public static void TrySerializeTimedInflate(Object obj, int nInterations)
        {
            // serialize the object
            byte[] bytes;
            using (MemoryStream mStream = new MemoryStream())
            {
                ISerializationFormatter formatter = SerializationFormatterFactory.GetFormatter();
                formatter.Serialize(mStream, obj);
                mStream.Position = 0;
                Debug.WriteLine(String.Format("Successfully serialized object type {0} {1} into {2} bytes", obj.GetType(), obj.ToString(), mStream.Length));
                bytes = mStream.ToArray();
            }

            // uncompress it using Deflate
            DateTime start = DateTime.Now;
            // Compression happens after start is set, so the Deflate timing includes one
            // compression as well as the decompressions.
            byte[] comprBytes = Compress(bytes);
            Int64 bytesBefore = 0, bytesAfter = 0;
            for (int i = 0; i < nInterations; i++)
            {
                byte[] incomprBytes = Decompress(comprBytes);
                bytesBefore += comprBytes.GetLength(0);
                bytesAfter += incomprBytes.GetLength(0);
            }
            DateTime end = DateTime.Now;

            decimal pctSaved;
            if (bytesBefore == 0) pctSaved = 0; else pctSaved = (decimal)bytesAfter / (decimal)bytesBefore * 100;
            double seconds = (end - start).TotalMilliseconds / 1000;
            Debug.WriteLine(String.Format("Object type {0}, {1} iterations total of {2} bytes, Deflate uncompressed into {3} bytes ({4:G4}%), ({5:G4} seconds)", obj.GetType(), nInterations, bytesBefore, bytesAfter, pctSaved, seconds));

            // uncompress it using LZF
            bytesBefore = 0; bytesAfter = 0;

            // Because LZF fails with 'output buffer full' exceptions if the output buffer size is 0
            // and cannot take a special 'run-length output buffer size estimation' argument to avoid this exception,
            // size the output buffer larger than the entire original buffer, as for the timed Deflate test
            comprBytes = new byte[(int)Math.Max(100, bytes.GetLength(0) * 1.2)];
            int ncomprBytes = CompressLZF(bytes, comprBytes);
            if (ncomprBytes == 0)
                throw new InvalidOperationException("Compression buffer exceeded");

            int incomprBytesLen = bytes.GetLength(0); // prep work
            start = DateTime.Now;
            Lzf.LZF compr = new Lzf.LZF();
            for (int i = 0; i < nInterations; i++)
            {
                byte[] incomprBytes = new byte[incomprBytesLen];
                int n = compr.Decompress(comprBytes, ncomprBytes, incomprBytes, incomprBytesLen);
                if (n == 0)
                    throw new InvalidOperationException("Compression buffer exceeded");
                bytesBefore += ncomprBytes;
                bytesAfter += incomprBytesLen;
            }
            if (bytesBefore == 0) pctSaved = 0; else pctSaved = (decimal)bytesAfter / (decimal)bytesBefore * 100;
            end = DateTime.Now;
            seconds = (end - start).TotalMilliseconds / 1000;
            Debug.WriteLine(String.Format("Object type {0}, {1} iterations total of {2} bytes, LZF uncompressed into {3} bytes ({4:G4}%), ({5:G4} seconds)", obj.GetType(), nInterations, bytesBefore, bytesAfter, pctSaved, seconds));
        }

        /// <summary>
        /// See http://www.codeproject.com/dotnet/Compression_In_NET.asp
        /// </summary>
        /// <param name="bytes"></param>
        public static byte[] Compress(byte[] bytes)
        {
            using (MemoryStream ostream = new MemoryStream())
            {
                // leaveOpen is true so that disposing the DeflateStream flushes the last block but
                // leaves ostream readable for ToArray.
                using (DeflateStream compressedzipStream = new DeflateStream(ostream, CompressionMode.Compress, true))
                {
                    compressedzipStream.Write(bytes, 0, bytes.Length);
                }
                return ostream.ToArray();
            }
        }

        /// <summary>
        /// See http://www.codeproject.com/dotnet/Compression_In_NET.asp
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static byte[] Decompress(byte[] bytes)
        {
            MemoryStream input = new MemoryStream(bytes);
            MemoryStream output = new MemoryStream();

            // The input stream stays open afterward; both streams hold memory only and are left to
            // be collected.
            using (DeflateStream dstream = new DeflateStream(input, CompressionMode.Decompress, true))
            {
                int nblocks;
                byte[] writeData = new byte[BUF_SIZE];
                // Reading stops when Read returns 0, at the end of the compressed data.
                while ((nblocks = dstream.Read(writeData, 0, BUF_SIZE)) > 0)
                {
                    output.Write(writeData, 0, nblocks);
                }
            }

            // Reset stream and return uncompressed data to caller.
            output.Seek(0, SeekOrigin.Begin);
            return output.ToArray();
        }

        /// <summary>
        /// http://www.csharphelp.com/archives3/archive683.html
        /// </summary>
        /// <returns>the number of bytes stored in destination</returns>
        public static int CompressLZF(byte[] bytes, byte[] destination)
        {
            Lzf.LZF compr = new Lzf.LZF();
            // The whole destination length is offered, and a return of 0 means the result did not
            // fit.
            return compr.Compress(bytes, bytes.GetLength(0), destination, destination.GetLength(0));
        }

        /// <summary>
        /// http://www.csharphelp.com/archives3/archive683.html
        /// </summary>
        /// <returns>the number of bytes stored in destination</returns>
        public static int DecompressLZF(byte[] bytes, byte[] destination)
        {
            Lzf.LZF compr = new Lzf.LZF();
            return compr.Decompress(bytes, bytes.GetLength(0), destination, destination.GetLength(0));
        }
    }
}
