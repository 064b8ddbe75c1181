using System;
using System.ComponentModel;
using System.Linq;
using Csla.WORMapper;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Builds random CRIBBIN values of the form prefix, dash, zero-padded digits, sized to fit the
    /// CRIBBIN column.
    /// </summary>
    public class BinGenerator
    {
        /// <summary>
        /// Maximum number of attempts that are allowed when generating new cribbin numbers
        /// for a new STATION entry
        /// </summary>
        private const int MaxNewCribBinAttempts = 100;

        /// <summary>
        /// Lazily created and shared by all callers, so successive bins come from one sequence
        /// rather than from instances seeded close together in time.
        /// </summary>
        private static Random _generator = null;
        [Browsable(false)]
        private static Random Generator
        {
            get
            {
                if(_generator == null)
                {
                    _generator = new Random();
                }
                return _generator;
            }
        }

        /// <summary>
        /// Get the length of the cribbin column
        /// </summary>
        /// <returns></returns>
        public static int GetCribBinSize()
        {
            return Csla.WORMapper.DatabaseHelper.GetColumnSize(typeof(STATION), "CRIBBIN");
        }

        /// <summary>
        /// Get the length of the assigned bin for the given crib. This length will differ between item-centric and
        /// area-centric cribs, because in item-centric cribs the crib is part of the bin. Since cribs are not generated 
        /// until all area bins are generated, we'll always use the number of characters required for a new crib number (which is 2, 
        /// unless you have > 99 areas, in which case the new crib number would be larger)
        /// </summary>
        /// <param name="nCrib"></param>
        /// <returns></returns>
        public static int GetBinSizeForCrib(int nCrib)
        {
            // One character goes to the separator, and the crib part takes at least two
            // characters. For example, a 12-character column with crib 7 leaves 12 - 1 - 2 = 9,
            // and with crib 1234 it leaves 12 - 1 - 4 = 7.
            return GetCribBinSize() - 1 - (nCrib < MaxNewCribBinAttempts ? 2 : nCrib.ToString().Length);        //subtract 1 for separator
        }

        /// <summary>
        /// Returns the room left after the prefix and separator, clamped to 0..6. For example, a
        /// 12-character column with prefix "AB" gives 9, which is capped to 6. A null prefix throws
        /// here.
        /// </summary>
        public static int GetDefaultSuffixSize(string Prefix)
        {
            // subtract 1 for separator
            int size = BinGenerator.GetCribBinSize();

            size -= (1 + Prefix.Length);
            if(size < 0) size = 0;
            if(size > 6) size = 6;
            return size;
        }

        /// <summary>
        /// Does NOT enforce uniqueness
        /// </summary>
        /// <param name="Prefix"></param>
        /// <returns></returns>
        public static string GenerateRandomCribBinWithPrefix(string Prefix)
        {
            int number;
            string retVal;

            string sanitizedPrefix = Prefix;
            if(!string.IsNullOrEmpty(sanitizedPrefix)) sanitizedPrefix = sanitizedPrefix.TrimEnd(new char[] { '-' });

            // The size is measured on the untrimmed prefix, so trailing dashes still count against
            // the column width.
            int SuffixSize = BinGenerator.GetDefaultSuffixSize(Prefix);

            // A zero suffix size means nothing fits, and callers treat the empty string as a
            // failed attempt.
            if(SuffixSize <= 0) return String.Empty;

            // The upper bound is exclusive. A size of 6 gives 0..999999, so D6 padding always
            // yields exactly six digits.
            number = BinGenerator.Generator.Next((int)Math.Pow(10d, (double)SuffixSize));
            string szNum = string.Format("{0:D" + SuffixSize.ToString() + "}", number);
            if(szNum.Length > SuffixSize)
            {
                szNum = szNum.Substring(szNum.Length - SuffixSize);
            }

            retVal = String.Concat(sanitizedPrefix, '-', szNum);
            return retVal;
        }

        public static bool GenerateUniqueCribBinWithPrefix(string Prefix, out string CribBin, int maxNewCribBinAttempts)
        {
            return GenerateUniqueCribBinWithPrefix(Prefix, out CribBin, maxNewCribBinAttempts, 
                i => STATION.Exists(i));
        }

        public static bool GenerateUniqueCribBinWithPrefix(string Prefix, out string CribBin, int maxNewCribBinAttempts, Func<string, bool> existenceTest)
        {
            string sCribBin=String.Empty;
            bool binUnique = false;

            // A negative count asks for the default. Suffixes shorter than two digits get only 10
            // tries, since there are few distinct values to draw from.
            if(maxNewCribBinAttempts < 0)
                maxNewCribBinAttempts = (BinGenerator.GetDefaultSuffixSize(Prefix) < 2 ? 10 : BinGenerator.MaxNewCribBinAttempts);

            for(int attempt=0; !binUnique && attempt < maxNewCribBinAttempts; ++attempt)
            {
                sCribBin = GenerateRandomCribBinWithPrefix(Prefix);
                // An empty result never passes, so a prefix that fills the column exhausts every
                // attempt and returns false.
                if(!string.IsNullOrEmpty(sCribBin) && !existenceTest(sCribBin))
                    binUnique = true;
            }

            // On failure the out value is empty rather than the last colliding candidate.
            if(binUnique)
                CribBin = sCribBin;
            else
                CribBin = String.Empty;

            return binUnique;
        }
    }
}
