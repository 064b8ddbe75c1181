 /*
  * Builds a common item's attribute values by merging the attribute definitions of its class with
  * the values stored for the item, and derives the item number and two descriptions from that
  * list. Fetching goes through the data portal with a private Criteria, which LoadAttributeValues
  * turns into two lists sorted by definition number. ValueMerger adds one child per definition,
  * plus orphan children for stored values whose definition lies outside the class. The generation
  * methods read class codes, attribute settings and CNS settings through CommonItemMgr, and with
  * the commit flag they also advance sequence counters.
  */
 using System;
 using System.Collections.Generic;
 using System.Linq;
 using Csla;
 using Csla.WORMapper;
 using Csla.WORMapper.Util;
 using ValviVik.CribMaster.Util;

 namespace ValviVik.CribMaster.Data.Util
 {
     /// <summary>
     /// Editable Root List class for CommonItemAttributeValue
     /// </summary>
     [Serializable]
     public class CommonItemAttributeValueList :
         TransactionalObjectBusinessList<CommonItemAttributeValueList, CommonItemAttributeValue>,
         ITransactionable, ISimpleTransaction, Csla.Core.ITrackStatus
     {
         #region Overrides
         #region DataPortal
         /// <summary>
         /// Only the private Criteria type is accepted; anything else, null included, throws
         /// ArgumentException before any query runs.
         /// </summary>
         protected override void DataPortal_Fetch(object criteria)
         {
             if (criteria is Criteria)
             {
                 Criteria selectionCriteria = (Criteria)criteria;
                 LoadAttributeValues(selectionCriteria.ClassNo, selectionCriteria.CINo);
             }
             else
             {
                 throw new ArgumentException("Unsuppported criteria type");
             }
         }

         /// <summary>
         /// Fills this list from storage. ciNo may be null, as GetList(classNo) passes, and is then
         /// handed to the value query as null. List-changed events stay off during the fill and are
         /// switched back on in the finally block, even when a query or the merge throws.
         /// </summary>
         internal void LoadAttributeValues(int classNo, int? ciNo)
         {
             // No events
             RaiseListChangedEvents = false;

             try
             {
                 // Get complete list of attributes for the given class
                 WORMapperReadOnlyListBase<AttributeDef> attributeList = AttributeDef.GetReadOnlyList("ATTRIBUTECLASSNO={0}", "ATTRIBUTEDEFNO", classNo);

                 // Get the values for the ci
                 WORMapperReadOnlyListBase<AttributeValue> valueList =
                     AttributeValue.GetReadOnlyList("ATTRIBUTECINO={0}", "ATTRIBUTEDEFNO", ciNo);
                 // Both queries sort by ATTRIBUTEDEFNO, the key the merge comparer compares, so
                 // definitions and values reach the merge in matching order.
                 ValueMerger.MergeValues(this, attributeList, valueList, ciNo);
             }
             finally
             {
                 RaiseListChangedEvents = true;
             }
         }

         /// <summary>
         /// Updates the specified child
         /// </summary>
         /// <param name="transaction">The transaction</param>
         /// <param name="child">The child</param>
         protected override void UpdateChild(Csla.WORMapper.TransactionContext transaction, CommonItemAttributeValue child)
         {
             // Children are saved against the owning CommonItem; with no parent, or a parent of
             // another type, the save stops with InvalidOperationException.
             CommonItem parent = Parent as CommonItem;
             if (parent == null)
                 throw new InvalidOperationException();
             child.Update(transaction, parent);
         }
         #endregion DataPortal
         #endregion Overrides
         #region Public Methods
         /// <summary>
         /// The generation methods test this value with ==, so fNew and fCommit take effect only as
         /// single values. fRegenerate and combined values take the path that is neither new nor
         /// committing.
         /// </summary>
         [Flags]
         public enum GenerateFlags
         {
             fRegenerate = 1,
             fNew = 2,
             fCommit = 4
         }

         /// <summary>
         /// Returns the stored CINumber untouched when the item's override flag is true; a null or
         /// false flag goes on to ComputeItemNumber.
         /// </summary>
         public string GenerateItemNumber(CommonItem pCI, GenerateFlags nFlags)
         {
             if (pCI.CINumberOvr == true)
             {
                 return pCI.CINumber;
             }
             else
             {
                 return ComputeItemNumber(pCI, nFlags);
             }
         }

         /// <summary>
         /// The CNS SequenceType setting picks the mode: 1 gives a global prefix plus sequence, and
         /// any other value builds from class codes, class sequences and attribute values. Only the
         /// attribute path is uppercased and can fall back to the stored CINumber; the sequence
         /// paths return before either step.
         /// </summary>
         public string ComputeItemNumber(CommonItem pCI, GenerateFlags nFlags)
         {
             string strItemNo = String.Empty;
             ClassDef MinorClass = pCI.MinorClassDefObject;
             ClassDef MajorClass = pCI.MajorClassDefObject;
             if (CommonItemMgr.GetSequenceOption() == 1)
             {
                 // Restart means find any existing
                 string strSequentialSuffix = String.Empty;
                 bool bRestart = false;
                 // Unless a new number is asked for, an item that already holds a sequence keeps
                 // it, so regenerating does not use up another one.
                 if (nFlags != GenerateFlags.fNew && pCI.CIGenSequence != null)
                 {
                     CommonItemMgr.GetSequentialSuffix(out strSequentialSuffix, (long) pCI.CIGenSequence.GetValueOrDefault(0), CommonItemMgr.GetSequencePrecision());
                     bRestart = true;
                 }

                 if (!bRestart)
                 {
                     // Without fCommit the next global number is only previewed and the stored
                     // counter is left alone; with fCommit the counter advances and the number is
                     // also recorded on the item.
                     long nNextSeqID = CommonItemMgr.GetNextSequence(nFlags == GenerateFlags.fCommit);
                     if (nFlags == GenerateFlags.fCommit)
                     {
                         pCI.CIGenSequence = (int) nNextSeqID;
                     }

                     CommonItemMgr.GetSequentialSuffix(out strSequentialSuffix, nNextSeqID, CommonItemMgr.GetSequencePrecision());
                 }
                 // Example: prefix T, precision 4 and sequence 17 give T0017.
                 strItemNo = CommonItemMgr.GetSequencePrefix() + strSequentialSuffix;
                 return strItemNo;
             } else {
                 // Per-class mode starts with the minor class code, or ? when there is no minor
                 // class. The minor class's sequence suffix follows if that class uses one, and
                 // the major class code, or ?, goes in front.
                 bool bAppendedMinorSeq = false;

                 if (MinorClass == null)
                     strItemNo = "?";
                 else
                     strItemNo = MinorClass.ClassIDCode;
                 string strSuffix = String.Empty;
                 bAppendedMinorSeq = MinorClass != null && AppendSequentialSuffix(out strSuffix, MinorClass, pCI, nFlags);

                 if (bAppendedMinorSeq)
                     strItemNo += strSuffix;

                 if (MajorClass == null)
                     strItemNo = "?" + strItemNo;
                 else
                     strItemNo = MajorClass.ClassIDCode + strItemNo;
                 // A minor class sequence ends the number. Otherwise the major class sequence is
                 // tried, and attribute values are appended only when neither class uses
                 // sequences.
                 if (bAppendedMinorSeq)
                     return strItemNo;

                 // If we didn't append the minor, try the major
                 if (MajorClass != null && AppendSequentialSuffix(out strSuffix, MajorClass, pCI, nFlags))
                 {
                     strItemNo += strSuffix;
                     return strItemNo;
                 }
             
                 // Values are taken in ValueList order, not sorted by AttributeSequence as the
                 // descriptions are. An empty value or a gen type of 0 adds nothing. A null gen
                 // type is not skipped by that test, so its ID code is still appended, though no
                 // case in the switch matches.
                 foreach (var v in pCI.ValueList)
                 {
                     AttributeDef av = v.AttributeDefObject;
                     if (string.IsNullOrEmpty(v.Value) || av.ValueIDGenType == 0)
                     {
                         continue;
                     }

                     if (!string.IsNullOrEmpty(av.AttributeIDCode))
                     {
                         strItemNo += av.AttributeIDCode;
                     }
                     switch (av.ValueIDGenType.GetValueOrDefault(0))
                     {
                         case CommonItemMgr.GEN_TYPE_PREFIX:
                             // A value longer than ValueIDLen is cut to that length; with a null
                             // ValueIDLen the comparison is false and the whole value is kept.
                             // Example: value 10000, length 3 and ID code W add W100.
                             if (v.Value.Length > av.ValueIDLen)
                                 strItemNo += v.Value.Substring(0, av.ValueIDLen.Value);
                             else
                                 strItemNo += v.Value;
                             break;
                         case CommonItemMgr.GEN_TYPE_ALL:
                             strItemNo += v.Value;
                             break;
                         case CommonItemMgr.GEN_TYPE_ABBREVIATION:
                             strItemNo += v.GetAbbreviation();
                             break;
                         case CommonItemMgr.GEN_TYPE_NUMBER:
                             strItemNo += v.GetNumber(av.ValueIDLen.GetValueOrDefault(0));
                             break;
                     }
                 }
                 // Uppercase?
                 if (CommonItemMgr.CNSUpperCaseID())
                     strItemNo = strItemNo.ToUpperInvariant();
                 // Did we have nothing?
                 if (string.IsNullOrEmpty(strItemNo))
                     return pCI.CINumber;

                 return strItemNo;
             }
         }

         /// <summary>
         /// Returns the stored text when the override flag is true. Otherwise it builds a class
         /// prefix and then one piece per attribute value in AttributeSequence order. Each value is
         /// rendered by FormatValue, or by FormatValueEx when the attribute's Desc1 code holds %s
         /// and serves as the template.
         /// </summary>
         public string GenerateDescription1(CommonItem pCI)
         {
             if (pCI.CIDescription1Ovr == true)
                 return pCI.CIDescription1;

             // Information we need: class description, attribute identifier, and value

             ClassDef MinorClass = pCI.MinorClassDefObject;
             // A missing class gives placeholder text rather than an empty string, so the prefix
             // still shows that the class is absent.
             string strMinorClass;
             if (MinorClass == null)
                 strMinorClass = "<No minor class>";
             else
                 strMinorClass = MinorClass.ClassDesc1Code;

             ClassDef MajorClass = pCI.MajorClassDefObject;
             string strMajorClass;
             if (MajorClass == null)
                 strMajorClass = "<No major class>";
             else
                 strMajorClass = MajorClass.ClassDesc1Code;

             string strDescription = String.Empty;
             CommonItemMgr.BuildDescriptionPrefix(strMajorClass, strMinorClass, out strDescription);
             
             // An empty SeparatorChar setting, the default, means a single space goes between
             // values.
             string strSeparator = GlobalSettingsCache.Get("CNS", "SeparatorChar", String.Empty);
             int nSequence = 0; // This will also be used to figure out if a CMA should get a separator character

             // Add for each attribute on the class
             foreach (CommonItemAttributeValue v in pCI.ValueList.OrderBy(x => x.AttributeSequence))
             {
                 // The counter rises before the skip test, so skipped values still count. Every
                 // value after the first in sequence order gets a separator, even when all earlier
                 // ones were skipped.
                 ++nSequence;
                 AttributeDef av = v.AttributeDefObject;
                 // A gen type of 0 leaves the attribute out of this description; a null gen type
                 // passes this test and is formatted as type 0.
                 if (string.IsNullOrEmpty(v.Value) || av.ValueDesc1GenType == 0)
                 {
                     continue;
                 }

                 if (nSequence > 1)
                     strDescription += String.IsNullOrEmpty(strSeparator) ? " " : strSeparator;

                 if (!string.IsNullOrEmpty(av.AttributeDesc1Code))
                 {
                     // A %s template produces the whole piece, so both the code= label and
                     // FormatValue are skipped.
                     if (av.AttributeDesc1Code.Contains("%s"))
                     {
                         strDescription += v.FormatValueEx(av.AttributeDesc1Code, av.ValueDesc1GenType.GetValueOrDefault(0));
                         continue; // Go right into the strDescription value
                     }
                     else
                     {
                         strDescription += av.AttributeDesc1Code + "=";
                     }
                 }
                 strDescription += v.FormatValue(av.ValueDesc1GenType.GetValueOrDefault(0));

             }

             // Uppercasing follows UpperCaseDescription1, which is on unless set off. TrimEnd
             // drops trailing spaces, such as the one the default prefix ends with when no value
             // follows.
             if (!string.IsNullOrEmpty(strDescription))
             {
                 if (GlobalSettingsCache.Get("CNS", "UpperCaseDescription1", true))
                     strDescription = strDescription.ToUpperInvariant();
                 strDescription = strDescription.TrimEnd();
             }
             return strDescription;
         }

         /// <summary>
         /// Follows the same steps as GenerateDescription1, but with the Desc2 class codes,
         /// attribute codes, gen types and lengths. Values without a %s template are rendered by
         /// the switch below, under the same rules as the item number, instead of by FormatValue.
         /// </summary>
         public string GenerateDescription2(CommonItem pCI)
         {
             if (pCI.CIDescription2Ovr == true)
                 return pCI.CIDescription2;

             // Information we need: class description, attribute identifier, and value

             ClassDef MinorClass = pCI.MinorClassDefObject;
             string strMinorClass;
             if (MinorClass == null)
                 strMinorClass = "<No minor class>";
             else
                 strMinorClass = MinorClass.ClassDesc2Code;

             ClassDef MajorClass = pCI.MajorClassDefObject;
             string strMajorClass;
             if (MajorClass == null)
                 strMajorClass = "<No major class>";
             else
                 strMajorClass = MajorClass.ClassDesc2Code;

             string strDescription = String.Empty;
             CommonItemMgr.BuildDescriptionPrefix(strMajorClass, strMinorClass, out strDescription);

             string strSeparator = GlobalSettingsCache.Get("CNS", "SeparatorChar", String.Empty);
             // Counted the same way as in GenerateDescription1: skipped values still raise it, so
             // any value after the first in sequence order gets a separator.
             int nSequence = 0; // This will also be used to figure out if a CMA should get a separator character

             // Add for each attribute on the class
             foreach (CommonItemAttributeValue v in pCI.ValueList.OrderBy(x => x.AttributeSequence))
             {
                 AttributeDef av = v.AttributeDefObject;
                 ++nSequence;
                 if (string.IsNullOrEmpty(v.Value) || av.ValueDesc2GenType == 0)
                 {
                     continue;
                 }

                 if (nSequence > 1)
                     strDescription += String.IsNullOrEmpty(strSeparator) ? " " : strSeparator;

                 if (!string.IsNullOrEmpty(av.AttributeDesc2Code))
                 {
                     if (av.AttributeDesc2Code.Contains("%s"))
                     {
                         strDescription += v.FormatValueEx(av.AttributeDesc2Code, av.ValueDesc2GenType.GetValueOrDefault(0));
                         continue; // Go right into the strDescription value append
                     }
                     else
                     {
                         strDescription += av.AttributeDesc2Code + "=";
                     }
                 }
                 // A null gen type passes the skip test and arrives here as 0, matching no case,
                 // so only the separator and any code= label are added.
                 switch (av.ValueDesc2GenType.GetValueOrDefault(0))
                 {
                     case CommonItemMgr.GEN_TYPE_PREFIX:
                         // Same truncation as the item number, using ValueDesc2Len; the null check
                         // repeats the earlier skip test.
                         if (!string.IsNullOrEmpty(v.Value) && v.Value.Length > av.ValueDesc2Len)
                             strDescription += v.Value.Substring(0, av.ValueDesc2Len.Value);
                         else
                             strDescription += v.Value;
                         break;
                     case CommonItemMgr.GEN_TYPE_ALL:
                         strDescription += v.Value;
                         break;
                     case CommonItemMgr.GEN_TYPE_ABBREVIATION:
                         strDescription += v.GetAbbreviation();
                         break;
                     case CommonItemMgr.GEN_TYPE_NUMBER:
                         strDescription  += v.GetNumber(av.ValueDesc2Len.GetValueOrDefault(0));
                         break;
                 }
             }
             if (!string.IsNullOrEmpty(strDescription))
             {
                 // Controlled by UpperCaseDescription2, which is on unless set off.
                 if (GlobalSettingsCache.Get("CNS", "UpperCaseDescription2", true))
                     strDescription = strDescription.ToUpperInvariant();
                 strDescription = strDescription.TrimEnd();
             }
             return strDescription;
         }

         /// <summary>
         /// Returns false with an empty suffix when the class does not use sequence IDs. Otherwise
         /// the suffix is the item's existing sequence, unless fNew is asked for, or else the
         /// class's NextSeqID, zero-padded to MinSeqDigits. Only fCommit records that number on the
         /// item, increments the class counter and may save the class. Example: NextSeqID 7 and
         /// MinSeqDigits 3 give 007 and, on commit, leave NextSeqID at 8.
         /// </summary>
         public bool AppendSequentialSuffix(out string suffix, ClassDef r, CommonItem pCI, GenerateFlags nFlags)
         {
             bool bAppended = false; // Added an ID
             suffix = String.Empty;

             if (r.UseSeqID == true)
             {
                 bool bRestart = false;
                 if (nFlags != GenerateFlags.fNew && pCI.CIGenSequence != null)
                 {
                     CommonItemMgr
                         .GetSequentialSuffix(out suffix, pCI.CIGenSequence.Value, r.MinSeqDigits.GetValueOrDefault(0));
                     bRestart = true;
                 }

                 if (!bRestart)
                 {
                     if (nFlags == GenerateFlags.fCommit)
                         pCI.CIGenSequence = r.NextSeqID.GetValueOrDefault(0);
                     CommonItemMgr
                         .GetSequentialSuffix(out suffix, r.NextSeqID.GetValueOrDefault(0), r.MinSeqDigits.GetValueOrDefault(0));
                     if (nFlags == GenerateFlags.fCommit)
                     {
                         r.NextSeqID = r.NextSeqID.GetValueOrDefault(0) + 1;
                         // The class is saved here when its CommonItem ancestor is not this item,
                         // or when running at the client logical location. A class under this item
                         // on the server is not saved by this call.
                         if (r.GetAncestor(typeof(CommonItem)) != pCI ||
                             ApplicationContext.LogicalExecutionLocation ==
                             ApplicationContext.LogicalExecutionLocations.Client)
                             r.Save();
                     }
                 }
                 bAppended = true;
             }
             else {
                 suffix = String.Empty;
             }
             return bAppended;
         }
         #endregion Public Methods
         #region Factory Methods

         /// <summary>
         /// Returns list of attributes
         /// </summary>
         public static CommonItemAttributeValueList GetList(int classNo)
         {
             // Passes a null item number through Criteria to LoadAttributeValues.
             return
                 DataPortal.Fetch<CommonItemAttributeValueList>(new Criteria(classNo, null));
         }

         /// <summary>
         /// Returns attributes list
         /// </summary>
         public static CommonItemAttributeValueList GetList(int classNo, int cINo)
         {
             return
                 DataPortal.Fetch<CommonItemAttributeValueList>(new Criteria(classNo, cINo));
         }

         // For Transactions.
         #endregion Factory Methods
         #region ITransactionable Members

         public void SetForeignKey(List<ReferentialIntegrityRule> rules, object key)
         {
             // Gives every child the new item key, converted to int; the rules list is not used.
             // Convert.ToInt32 turns a null key into 0 and throws on a key it cannot convert.
             foreach (CommonItemAttributeValue v in this)
             {
                 v.AttributeCINo = Convert.ToInt32(key);
             }
         }
         #endregion ITransactionable Members
         #region ISimpleTransaction Members
         public Type ObjectType
         {
             get { return (typeof (CommonItemAttributeValue)); }
         }
         #endregion ISimpleTransaction Members
         #region Private Classes
         /// <summary>
         /// Merges definitions (left) with stored values (right), compared by definition number. It
         /// adds one child per definition and one orphan child per value whose definition is not in
         /// the class list.
         /// </summary>
         private class ValueMerger : SimpleMergeEngine<AttributeDef, AttributeValue>
         {
             private CommonItemAttributeValueList _list;
             private int? _CINo;

             public static void MergeValues(CommonItemAttributeValueList output, IList<AttributeDef> left,
                 IList<AttributeValue> right, int? CINo)
             {
                 // Matched pairs go through the static delegate, which captures output and CINo
                 // directly. The unmatched overrides read the instance fields instead, so _list
                 // and _CINo must be set before DoMerge.
                 ValueMerger engine = CreateMergeEngine<ValueMerger>(left, right,
                     delegate(AttributeDef x, AttributeValue y)
                     {
                         // A value with a null definition number compares as 0.
                         return x.AttributeDefNo.CompareTo(y.AttributeDefNo.GetValueOrDefault(0));
                     },
                     delegate(AttributeDef x, AttributeValue y)
                     {
                         AddValue(output, x, y, false, CINo);
                     });
                 engine._list = output;
                 engine._CINo = CINo;
                 // Merge this set
                 engine.DoMerge();
             }


             static CommonItemAttributeValue AddValue(CommonItemAttributeValueList output, AttributeDef x, AttributeValue y,
                 bool isOrphan, int? CINo)
             {
                 CommonItemAttributeValue value = CommonItemAttributeValue.Create(x, y, isOrphan, CINo);
                 output.Add(value);
                 return value;
             }

             /// <summary>
             /// A definition with no stored value still gets a child, built with a null value, so
             /// every attribute of the class appears in the list.
             /// </summary>
             protected override AdvanceFlag UnmatchedLeftItem(AttributeDef leftItem)
             {
                 AddValue(_list, leftItem, null, false, _CINo);
                 return base.UnmatchedLeftItem(leftItem);
             }

             protected override AdvanceFlag UnmatchedRightItem(AttributeValue rightItem)
             {

                 // The definition is fetched by its number alone, outside the class list. If
                 // found, the value is added as an orphan; if not, loading stops with WxException
                 // quoting the value's key.
                 AttributeDef attribute = AttributeDef.Get(rightItem.AttributeDefNo);
                 if (attribute != null)
                 {
                     CommonItemAttributeValue value = AddValue(_list, attribute, rightItem, true, _CINo);
                     value.IsOrphan = true;
                 }
                 else
                 {
                     throw new WxException(
                         String.Format(
                             "Attribute value with key [{0}] has an invalid attribute definition. This item cannot be loaded",
                             rightItem.AttributeValueNo));
                 }

                 return base.UnmatchedRightItem(rightItem);
             }
         }

         /// <summary>
         /// Serializable so it can pass through the data portal. The one-argument constructor
         /// leaves CINo null, and so does GetList(classNo) through the two-argument one.
         /// </summary>
         [Serializable]
         private class Criteria
         {
             public Criteria(int classNo)
             {
                 ClassNo = classNo;
             }

             public Criteria(int classNo, int? cINo)
             {
                 ClassNo = classNo;
                 CINo = cINo;
             }

             public int ClassNo { get; protected set; }
             public int? CINo { get; protected set; }
         }
         #endregion Private Classes
     }
 }
