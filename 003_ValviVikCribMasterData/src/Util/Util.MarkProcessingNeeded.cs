/*
 * Queues background work by saving records. DelayedUpdateBin saves a ServerJobXMLRequest, while
 * each MarkProcessingNeeded overload fills in defaults and ends in the eight-argument version.
 * That version packs a ProcessingNeeded header and any action items into a memory stream, then
 * saves the bytes as a BinaryImage typed as a server temporary file.
 */
using System;
using System.Collections.Generic;
using ValviVik.CribMaster.Data.Ranger;
using Csla.WORMapper;
using System.IO;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data.Util
{
    public static class MarkProcessingNeededFunctions
    {
        /// <summary>
        /// Packs the flags as an int and the quantity into the request, puts the bin key in its
        /// string parameter, and saves it at once.
        /// </summary>
        public static void DelayedUpdateBin(string key, int quantity, DelayedUpdateFlags flags)
        {
            var smj=ServerJobXMLRequest.Create(ProcessingCodes.UpdateBinRecord, (int)flags, quantity);
            smj.StringParam = key;
            smj.Save();
        }
        /// <summary>
        /// Defaults dParm to 0 and strParm to empty; the next overload then adds the current time
        /// and no action items.
        /// </summary>
        public static void MarkProcessingNeeded(ProcessingCodes processing, int sParm, int lParm)
        {
            MarkProcessingNeeded(processing, sParm, lParm, 0, string.Empty);
        }
        public static void MarkProcessingNeeded(ProcessingCodes processing, int sParm, int lParm,double dParm, string strParm)
        {
            MarkProcessingNeeded(processing, sParm, lParm, dParm, strParm, DateTime.Now, null, null);
        }

        /// <summary>
        /// A null tParm becomes the current time before delegating, and AI is passed as null.
        /// </summary>
        public static void MarkProcessingNeeded(ProcessingCodes processing, int sParm, int lParm, double dParm, string strParm, DateTime? tParm, List<ActionItem> AIS)
        {
            if (!tParm.HasValue)
                tParm = DateTime.Now;
            MarkProcessingNeeded(processing, sParm, lParm, dParm, strParm, tParm, null, AIS);
        }
        public static void MarkProcessingNeeded(ProcessingCodes processing, int sParm, int lParm, double dParm, string strParm, DateTime? tParm, ActionItem AI)
        {
            if (!tParm.HasValue)
                tParm = DateTime.Now;
            MarkProcessingNeeded(processing, sParm, lParm, dParm, strParm, tParm, AI, null);
        }

        /// <summary>
        /// tParm.Value is read without a check, so direct callers of this overload must pass a
        /// time; the other overloads substitute DateTime.Now.
        /// </summary>
        public static void MarkProcessingNeeded(ProcessingCodes processing, int sParm, int lParm, double dParm, string strParm, DateTime? tParm, ActionItem AI, List<ActionItem> AIS)
        {
            ProcessingNeeded p = new ProcessingNeeded();
            p.ProcessNeeded = (short)processing;
            p.SParam = sParm;
            p.LParam = lParm;
            p.DParam = dParm;
            if (!String.IsNullOrEmpty(strParm))
            {
                // Copies the low byte of each char but always leaves the last slot zero. With an
                // eight-byte buffer, "ABC" gives A, B, C and five zeros, and a ten-character
                // string keeps only its first seven. A null or empty string leaves the buffer
                // untouched.
                for (int x = 0; x < p.StrParam.Length; x++)
                {
                    if (x < p.StrParam.Length - 1 && x < strParm.Length)
                        p.StrParam[x] = (byte)strParm[x];
                    else
                        p.StrParam[x] = 0;
                }
            }
            p.TParam = tParm.Value;
            BinaryImage b = BinaryImage.Create();
            b.ImageSourceType = (int)BinaryImage.ImageSourceTypes.CMServerTmpFile;
            b.FileName = "Mpn";
            b.FileExt = "Tmp";
            b.ImageDescription = "Mpn Job";
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    p.WriteStream(ms);
                    // The single action item is written first, then each item of the list.
                    if (AI != null)
                        AI.WriteStream(ms);
                    if (AIS != null)
                        foreach (ActionItem item in AIS)
                            if (item != null)
                                item.WriteStream(ms);
                    // ToArray copies the bytes out before the using block disposes the stream, so
                    // Save works on that copy.
                    b.ImageData = ms.ToArray();
                }
                catch(Exception)
                {
                    throw;
                }
            }
            b.Save();
        }
        public static string ProcessingCodeDescription(ProcessingCodes pc)
        {
            return pc.ToString();
        }
    }
}
