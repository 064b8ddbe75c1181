 /*
  * Holds the codes and helpers shared by item number and description generation. These are numeric
  * codes for link options, attribute types, gen types and sequence modes, readers for CNS settings
  * with their defaults, zero-padded sequence formatting, the global sequence counter, a type
  * compatibility check and the class description prefix. Every member is static, and each settings
  * reader goes back to its settings cache on every call.
  */
 using System;
 using Csla;
 namespace ValviVik.CribMaster.Data.Util
 {
     public class CommonItemMgr
     {

         #region Inventory defines
         public const int OPTION_LINK_NONE = 0;
         public const int OPTION_LINK_ITEMNUMBER = 1;
         public const int OPTION_LINK_ALL = 2;

         public const int ATTRIBUTE_TYPE_TEXT = 0;
         public const int ATTRIBUTE_TYPE_INTEGER = 1;
         public const int ATTRIBUTE_TYPE_DECIMAL = 2;
         public const int ATTRIBUTE_TYPE_FRACTION = 3;

         /// <summary>
         /// Gen types choose how an attribute value enters an item number or description: 0 leaves
         /// it out, 1 keeps a prefix, 2 the whole value, 3 an abbreviation and 4 a number.
         /// </summary>
         public const int GEN_TYPE_NONE = 0;
         public const int GEN_TYPE_PREFIX = 1;
         public const int GEN_TYPE_ALL = 2;
         public const int GEN_TYPE_ABBREVIATION = 3;
         public const int GEN_TYPE_NUMBER = 4;

         /// <summary>
         /// ComputeItemNumber tests the SequenceType setting against 1, the global mode, and treats
         /// every other value as per class.
         /// </summary>
         public const int SEQ_TYPE_PERCLASS = 0;
         public const int SEQ_TYPE_GLOBAL = 1;
         #endregion
         #region Public Methods
         #region CNS Settings
         /// <summary>
         /// Read from GlobalSettingsCache, unlike the other CNS readers here, which use
         /// CNSSettingsCache; off by default.
         /// </summary>
         public static bool IsEnabled()
         {
             return GlobalSettingsCache.Get("CNS", "Enable", false);
         }

         public static int GetSequenceOption()
         {
             // Defaults to 0, which gives per-class sequences.
             return CNSSettingsCache.Get("CNS", "SequenceType", 0);
         }

         public static int GetSequencePrecision()
         {
             // Defaults to 0, which adds no zero padding.
             return CNSSettingsCache.Get("CNS", "MinSeqDigits", 0);
         }

         public static string GetSequencePrefix()
         {
             return CNSSettingsCache.Get("CNS", "SeqIDPrefix", String.Empty);
         }

         public static string strClassFormat
         {
             get
             {
                 return CNSSettingsCache.Get("CNS", "ClassFormatString", String.Empty);
             }
         }
         public static bool CNSUpperCaseID()
         {
             return CNSSettingsCache.Get("CNS", "UpperCaseID", true);
         }

         #endregion
         #region Sequence Generation
         public static void GetSequentialSuffix(out String strSuffix, long nNextSeqID, int nPrecision)
         {

             // The D format zero-pads to at least nPrecision digits and never cuts longer numbers.
             // Example: 17 with precision 4 gives 0017, and with precision 0 gives 17.
             strSuffix = String.Format("{0:D" + nPrecision.ToString() + "}", nNextSeqID);
         }

         // Assumes sequential item numbers START at the end of the string
         public static bool GetSequentialSuffix(out String strSuffix, String ItemNumber, int nPrecision)
         {
             // Scans back from the end while characters are digits. No trailing digit, an empty
             // string included, returns false with an empty suffix. Example: AB0042 with precision
             // 6 gives 000042. An all-digit string uses the whole string, and more digits than a
             // long holds make Convert.ToInt64 throw.
             int nDigitStart;

             for (nDigitStart = ItemNumber.Length - 1; nDigitStart >= 0 && Char.IsDigit(ItemNumber[nDigitStart]); nDigitStart--) ;

             if (nDigitStart == ItemNumber.Length - 1)
             {
                 // Empty
                 strSuffix = String.Empty;
                 return false;
             }

             long nNextSeqID = Convert.ToInt64(ItemNumber.Substring(nDigitStart + 1));

             GetSequentialSuffix(out strSuffix, nNextSeqID, nPrecision);

             return true;
         }

         public static long GetNextSequence(bool bCommit)
         {
             // Returns the value read before any increment. With bCommit, the next value is
             // written back through GlobalSettingsCache.CNS, cast to int.
             long nNextSeqID = CNSSettingsCache.Get("CNS", "NextSeqID", 0);
             if (bCommit)
             {
                 GlobalSettingsCache
                     .CNS
                     .WriteSetting("CNS", "NextSeqID", (int)(nNextSeqID + 1));
             }
             return nNextSeqID;
         }
         #endregion
         #region static methods

         /// <summary>
         /// Each row is an ordered pair of attribute type and other type that counts as compatible;
         /// the -1 row ends the scan in IsTypeCompatible.
         /// </summary>
         private static int[,] CompatibleTypeTable =
             { 
				{ ATTRIBUTE_TYPE_DECIMAL, ATTRIBUTE_TYPE_INTEGER }, // Upcasting is important
				{ ATTRIBUTE_TYPE_FRACTION, ATTRIBUTE_TYPE_INTEGER },
				{ ATTRIBUTE_TYPE_DECIMAL, ATTRIBUTE_TYPE_FRACTION },
				{ -1, -1 }
			};

         /// <summary>
         /// The check is one-way: decimal against integer is compatible, but integer against
         /// decimal is not. Equal types and a text attribute type are always accepted.
         /// </summary>
         public static bool IsTypeCompatible(int AttributeType, int OtherType)
         {
             bool bRet;

             if (AttributeType == OtherType || AttributeType == ATTRIBUTE_TYPE_TEXT) // Text refers to uncommitted item attributes
                 return true;
             bRet = false;
             for (int i = 0; CompatibleTypeTable[i, 0] >= 0; i++)
             {
                 if (CompatibleTypeTable[i, 0] == AttributeType && CompatibleTypeTable[i, 1] == OtherType)
                 {
                     bRet = true;
                     break;
                 }
             }
             return (bRet);
         }

         /// <summary>
         /// With no ClassFormatString, joins major and minor with a space, drops empty parts, and
         /// ends with a space when anything was added: BOLT and HEX give BOLT HEX plus a trailing
         /// space. With a format, both parts empty give an empty prefix. Otherwise %1 and %2 are
         /// replaced by major and minor, and a format holding neither is used as it stands.
         /// </summary>
         public static void BuildDescriptionPrefix(string strMajor, string strMinor, out string strPrefix)
         {
             strPrefix = string.Empty;
             if (string.IsNullOrEmpty(strClassFormat))
             {
                 // Default method: Append with a space
                 strPrefix = strMajor;
                 if (!string.IsNullOrEmpty(strMinor))
                 {
                     if (!string.IsNullOrEmpty(strPrefix))
                         strPrefix += ' ';
                     strPrefix += strMinor;
                 }
                 if (!string.IsNullOrEmpty(strPrefix))
                 {
                     strPrefix += ' ';
                 }
             }
             else
             {
                 if (string.IsNullOrEmpty(strMajor) && string.IsNullOrEmpty(strMinor))
                 {
                     return;//prefix is empty
                 }
                 // Otherwise we'll format the prefix
                 String strFormat = strClassFormat;
                 if (strFormat.Contains("%1") || strFormat.Contains("%2"))
                 {
                     strFormat = strFormat.Replace("%1", strMajor);
                     strFormat = strFormat.Replace("%2", strMinor);
                 }                 
                strPrefix += strFormat;
                
             }
         }
         #endregion
         #endregion
     }
 }
