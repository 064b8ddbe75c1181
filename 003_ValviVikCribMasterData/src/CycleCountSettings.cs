/*
 * Adds the behaviour for cycle count settings, which are kept per crib, with crib 0 holding the
 * default row for each class. It sets defaults for new records, copies and clones them, and saves
 * a settings row together with a class object that is still new. Start and end dates are
 * calculated by CycleCountStatisticsObj from the current settings, and OvrCycleStartDate can pin
 * the start. Validation rules check value ranges and date warnings and block a second row for the
 * same class and crib. Two static caches hold settings: ClassCache is filled explicitly by
 * LoadCache, while SettingsCache loads itself. GetCycleCountSettingsList(int) merges crib rows
 * over crib-0 rows.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Threading;

using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Core;
using Csla.Validation;

using Wilson.ORMapper;

using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;

namespace ValviVik.CribMaster.Data
{
    [DatabaseReset("OnDatabaseReset", "Base")]
    public partial class CycleCountSettings : PersistBase<CycleCountSettings>, IDeferredDelete, IComparable<CycleCountSettings>
    {
        #region Static Fields
        /// <summary>
        /// This shared counter hands out temporary keys to clones. It starts at -1 and counts
        /// downward, so each clone gets a different negative number.
        /// </summary>
        private static int _next = -1;

        /// <summary>
        /// This holds the crib-0 list loaded on first use. It is null until then, and becomes null
        /// again after OnDatabaseReset.
        /// </summary>
        private static WORMapperEditableRootList<CycleCountSettings> _defaults = null;

        /// <summary>
        /// This links the class object to CycleCountClassNo. The getter looks the object up by
        /// number, and the setter writes the object's number back into the field.
        /// </summary>
        private static DependencyPropertyInfo<CycleCountClass, int> CycleCountClassObjectProperty =
            (DependencyPropertyInfo<CycleCountClass, int>)RegisterProperty<CycleCountClass>(new DependencyPropertyInfo<CycleCountClass, int>("CycleCountClassObject"));

        #endregion

        #region Factory Methods

        #region Create Methods

        protected override void DataPortal_Create()
        {
            // The base create runs first, so the defaults below replace anything it has set, and
            // validation runs only once all of them are in place.
            base.DataPortal_Create();
            ExpectedAccuracy = 100;
            CycleEndDay = 1;
            CycleDuration = 12;
            SubCycleType = (Byte)SubCycleLength.Monthly;
            AutoScheduleOption = 1;
            BinSequenceOption = 0;
            AutoCountSerialIDBinOption = 0;
            AutoUpdateSerialIDOption = 0;

            DateTime date = DateTimeHelper.CurrentDate;
            // CycleDuration is counted in months here: with the default of 12, the end date is
            // today plus 12 months. AddMonths clamps the day to the length of the target month, so
            // the 31st moved into a 30-day month lands on the 30th.
            CycleEndDate = date.AddMonths(CycleDuration.Value);
            
            ValidationRules.CheckRules();
        }

        /// <summary>
        /// Clone this to create a new record.
        /// </summary>
        /// <param name="bIncludeChildren">true if children should be included.</param>
        /// <returns></returns>
        public override CycleCountSettings CloneForCreate(bool bIncludeChildren)
        {
            CycleCountSettings clone = base.CloneForCreate(bIncludeChildren);
            // _next is read before it is decremented, so the first clone gets -1, the next one -2,
            // and so on. The internal setter raises change notifications on the clone.
            clone.CycleCountSettingsNo = _next--;

            return clone;

        }

        /// <summary>
        /// Copy this object to target for updating.
        /// </summary>
        /// <param name="target">Target to update</param>
        public void CopyTo(CycleCountSettings target)
        {
            // The target's key is saved before CopyFields and written back afterwards, so the
            // target keeps its own identity whatever CopyFields copies.
            int iCycleCountSettingsNo = target._cycleCountSettingsNo;

            CopyFields(target);
            // The stamps are assigned through the internal setters, which raise notifications on
            // the target. The date is also passed through StripMilliseconds.
            target.CyclecountsettingsUpdatedate = DateTimeHelper.Now;
            target.CyclecountsettingsUpdateuid = EMPLOYEE.GetCurrentUserId();

            // The key is restored by writing the field directly, which bypasses the setter, so no
            // change notification is raised for it.
            target._cycleCountSettingsNo = iCycleCountSettingsNo;

            ValidationRules.CheckRules();
        }
        
        /// <summary>
        /// The first read loads the rows with Crib=0 and keeps them until ReloadDefaults or
        /// OnDatabaseReset runs. The check and the assignment are not locked.
        /// </summary>
        public static WORMapperEditableRootList<CycleCountSettings> Defaults
        {
            get
            {
                if (_defaults == null)
                {
                    _defaults = GetEditableRootList("Crib=0");
                }
                return _defaults;
            }
        }

        public static void ReloadDefaults()
        {
            // The list is replaced unconditionally, so callers holding the old list keep the old
            // objects.
            _defaults = GetEditableRootList("Crib=0");
        }

        #endregion

        protected override void CopyStateComplete()
        {
            base.CopyStateComplete();

            // This runs after the base state copy, so a copied object whose end date is missing or
            // already past is rolled forward at once.
            CheckDateRollover();

        }

        #region ORMapper Persistence Methods
        
        public override void Update(TransactionContext transaction)
        {
            CycleCountClass rootCycleCountClass = null;
            bool rootCycleCountClassWasNew = false;

            //
            // This bit is needed because we can add class that is new to settings 
            // inline, along with a settings, that is trying to reference it. So, we need to temporaryly save this, then save the 
            // settings, then resave the and class.
            //
            if (FieldManager.FieldExists(CycleCountClassObjectProperty) && CycleCountClassObject != null)
            {
                // The object is read only when its field already exists in the field manager.
                rootCycleCountClass = CycleCountClassObject;
                // IsNew is captured before base.Update, because the second save depends on the
                // class's state from before the first save.
                rootCycleCountClassWasNew = rootCycleCountClass.IsNew;
            }

            base.Update(transaction);

            // Once the class was new before the first save, its CycleCountClassNo is read after
            // that save and copied into this row. The row is then saved a second time within the
            // same transaction so that it stores this number.
            if (rootCycleCountClassWasNew)
            {
                CycleCountClassNo = rootCycleCountClass.CycleCountClassNo;
                base.Update(transaction);
            }

        }
        #endregion

        [Browsable(false)]
        public CycleCountClass CycleCountClassObject
        {
            get
            {
                // The lookup is keyed by the current CycleCountClassNo, so changing the number
                // changes which class object is returned.
                return GetDependencyProperty(CycleCountClassObjectProperty, CycleCountClassNo);
            }
            set
            {
                // Only a different instance is stored. The number returned by
                // SetDependencyProperty through its out parameter is then written into
                // CycleCountClassNo, which keeps the number and the object in step.
                if (!ReferenceEquals(value, CycleCountClassObject))
                {
                    int id;
                    SetDependencyProperty(CycleCountClassObjectProperty, value, out id);
                    CycleCountClassNo = id;
                }
            }
        }

        #region Parent Reference Methods

        protected override bool OnMissingForeignKey(ReferentialIntegrityRule rule, object key)
        {
            // A failed lookup of the class row is accepted when the missing key is the number of
            // the class object held in memory, which can be a class that is not yet saved.
            // Int32.Equals(object) matches only a boxed Int32 of the same value. Every other rule
            // is passed to the base.
            if (rule.ForeignColumnName == "CycleCountClassNo" && rule.ForeignKeyTable.Equals("CycleCountSettings", StringComparison.OrdinalIgnoreCase))
            {
                if (CycleCountClassObject != null && CycleCountClassObject.CycleCountClassNo.Equals(key))
                    return true;
            }
            return base.OnMissingForeignKey(rule, key);
        }

        #endregion

        #endregion

        #region Business Methods
        [Browsable(false)]
        public DateTime StartDate
        {
            get
            {
                // An override value always wins. Otherwise, the start is recalculated from the
                // current settings on every read.
                if (OvrCycleStartDate.HasValue)
                    return OvrCycleStartDate.Value;

                return CalcStartDate();
            }
            set
            {
                // Assigning the value that is already in effect does nothing. In particular,
                // assigning the calculated start does not turn the override on.
                if (!DateTime.Equals(StartDate, value))
                {
                    //Save it this way so that it will 
                    //get persisted. The settings takes
                    //into acccount nothal dates...
                    OvrCycleStartDate = value;
                    // A StartDate notification is raised in addition to the one for
                    // OvrCycleStartDate, so bindings and rules attached to StartDate see the
                    // change.
                    PropertyHasChanged("StartDate");
                }
            }
        }

        [Browsable(false)]
        public bool OverrideStartDate
        {
            get
            {
                return OvrCycleStartDate.HasValue;
            }
            set
            {
                // Turning the override on pins the start that is currently in effect. Turning it
                // off clears the override, and the start is calculated again.
                if (value)
                    OvrCycleStartDate = StartDate;
                else
                    OvrCycleStartDate = null;
            }
        }

        private DateTime CalcStartDate()
        {
            CycleCountStatisticsObj clsData = CalculateDates();

            return clsData.BeginDate;
        }

        private CycleCountStatisticsObj CalculateDates()
        {

            // A new statistics object is built from this instance on every call, so nothing is
            // cached between calls.
            CycleCountStatisticsObj clsData = new CycleCountStatisticsObj(this);

            clsData.CalcDates();

            return clsData;
        }

        /// <summary>
        /// A null end date or one before today triggers a recalculation. The comparison on a null
        /// value is false, which is why null is tested separately. The end date becomes the
        /// calculated EndDateTotal, and any start override is cleared.
        /// </summary>
        public void CheckDateRollover()
        {

            //If we are past the end date, update end date time
            if (CycleEndDate == null || CycleEndDate < DateTimeHelper.CurrentDate)
            {
                CycleCountStatisticsObj clsData = CalculateDates();
                CycleEndDate = clsData.EndDateTotal;
                OvrCycleStartDate = null;
            }

        }
        
        /// <summary>
        /// Gets the ID of the parent class.
        /// </summary>
        /// <value>The Class ID.</value>
        [Browsable(false)]
        public string CycleCountClassId
        {
            get
            {
                // This returns an empty string when no class object is found. ToString and both
                // list sorts use this value.
                return CycleCountClassObject == null ? string.Empty : CycleCountClassObject.CycleCountClassID;
            }
        }

        /// <summary>
        /// Gets the Description of the parent class.
        /// </summary>
        /// <value>The Class Description.</value>
        [Browsable(false)]
        public string Description
        {
            get
            {
                return CycleCountClassObject == null ? string.Empty : CycleCountClassObject.Description;
            }
        }
        /// <summary>
        /// The textual representation of this instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return CycleCountClassId;
        }

        #endregion

        /// <summary>
        /// The byte values run from Daily = 0 to Annually = 7 and are used as indexes into Days.
        /// </summary>
        public enum SubCycleLength : byte
        {
            Daily = 0,
            Weekly,
            BiWeekly,
            SemiMonthly,
            Monthly,
            Quarterly,
            SemiAnnually,
            Annually
        }
        /// <summary>
        /// This holds one day count per SubCycleLength member, in declaration order, so the two
        /// must stay aligned. For example, Monthly (4) gives 30 and Quarterly (5) gives 90.
        /// </summary>
        private static readonly int[] Days = new int[] { 1, 7, 14, 15, 30, 90, 180, 365 };

        public int GetSubcycleDuration()
        {
            // Null is treated as Daily (0). A byte cannot be negative, so only the upper bound is
            // checked, and 8 or more also falls back to index 0, which gives 1 day.
            int index = (SubCycleType ?? 0);
            if(index > Days.GetUpperBound(0))
            {
                index = 0;
            }
            return Days[index];
        }

        #region Database Cache

        /// <summary>
        /// The attribute on the class names this method by string, so the method must keep this
        /// name. _defaults is cleared without taking the lock. SettingsCache is not reset here.
        /// </summary>
        public static void OnDatabaseReset(string databaseKey)
        {
            _defaults = null;

            bool lockTaken = false;
            try
            {
                // Monitor.Enter with a lockTaken flag lets the finally block release the lock only
                // when it was actually acquired.
                Monitor.Enter(ClassCache, ref lockTaken);
                ClassCache.Clear();
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(ClassCache);
                }
            }
        }

        #region ClassCache

        private class SingletonClassCache
        {
            /// <summary>
            /// This single dictionary, keyed by CycleCountSettingsNo, is shared by every caller.
            /// All the code in this class that reads or changes it locks on the dictionary itself.
            /// </summary>
            internal static Dictionary<int, CycleCountSettings> _singleton = new Dictionary<int, CycleCountSettings>();
        }
        public static Dictionary<int, CycleCountSettings> ClassCache
        {
            get
            {
                return SingletonClassCache._singleton;
            }
        }

        public static void LoadCache(int crib)
        {
            // The filter loads this crib's rows, plus the crib-0 rows for classes that have no row
            // of their own in this crib. For example, if crib 5 has class 3 and crib 0 has classes
            // 3 and 4, the cache gets crib 5's class-3 row and crib 0's class-4 row.
            string filter = string.Format("CRIB={0} OR (CRIB=0 AND NOT EXISTS(SELECT * FROM CYCLECOUNTSETTINGS CCS2 WHERE CCS2.CRIB={0} AND CCS2.CYCLECOUNTCLASSNO = CYCLECOUNTSETTINGS.CYCLECOUNTCLASSNO))", crib);
            LoadCache(filter);
        }


        public static void LoadCache(string filter)
        {

            // The query runs before the lock is taken, so the database call never holds the lock.
            // Clearing and refilling then happen together under the lock.
            WORMapperBusinessListBase<CycleCountSettings> list = GetList(filter);

            bool lockTaken = false;
            try
            {
                Monitor.Enter(ClassCache, ref lockTaken);
                ClassCache.Clear();

                foreach (CycleCountSettings data in list)
                {
                    // Dictionary.Add throws on a repeated key. The keys here are primary key
                    // values.
                    ClassCache.Add(data.CycleCountSettingsNo, data);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(ClassCache);
                }
            }
        }

        public static int GetCycleCountSettingsList(ref List<CycleCountSettings> list)
        {
            // The caller's list must not be null. Its old contents are dropped, and it ends up
            // holding only the cached objects.
            list.Clear();

            bool lockTaken = false;
            try
            {
                Monitor.Enter(ClassCache, ref lockTaken);
                foreach (KeyValuePair<int, CycleCountSettings> pair in ClassCache)
                {
                    list.Add(pair.Value);
                }

            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(ClassCache);
                }
            }

            // The sort runs after the lock is released. It compares class IDs without regard to
            // case, and List.Sort keeps no order among equal IDs.
            list.Sort(delegate(CycleCountSettings a, CycleCountSettings b)
            {
                return string.Compare(a.CycleCountClassId, b.CycleCountClassId, true);
            });

            int nCount = list.Count;
            return nCount;
        }


        #endregion

        #region SettingsCache

        public static ObjectCache<CycleCountSettings, int> SettingsCache
        {
            get
            {
                return SingletonSettingCache._singleton;
            }
        }

        private class SingletonSettingCache
        {
            static SingletonSettingCache()
            {
                // AutoLoad is set before the cache is published, and the static constructor runs
                // only once, so every caller sees a configured cache.
                ObjectCache<CycleCountSettings, int> cache = new ObjectCache<CycleCountSettings, int>();
                cache.AutoLoad = true;
                _singleton = cache;
            }
            internal static ObjectCache<CycleCountSettings, int> _singleton;
        }


        /// <summary>
        /// Gets a list of cycle count settings.
        /// 
        /// NOTE: This does not use the ClassCache!
        /// 
        /// </summary>
        /// <param name="nCrib"></param>
        /// <returns></returns>
        public static List<CycleCountSettings> GetCycleCountSettingsList(int nCrib)
        {
            //Keep a sorted list
            List<CycleCountSettings> list = new List<CycleCountSettings>();

            // The dictionary is keyed by CycleCountClassNo. A row for this crib always overwrites
            // the entry, while a crib-0 row only fills an empty slot, so the result is the same
            // whatever order the rows come in. Rows for other cribs are skipped. For example, with
            // crib 5 given rows for classes 3 and 4 in crib 0, plus a row for class 3 in crib 5,
            // the list holds crib 5's class 3 and crib 0's class 4.
            HybridDictionary settingsDict = new HybridDictionary();

            //Use the cache, but we want a fresh list here...
            IList<CycleCountSettings> settings = SettingsCache.GetList();

            foreach (CycleCountSettings css in settings)
            {
                //Add the crib-specific settings...
                if (css.Crib == nCrib)
                {
                    settingsDict[css.CycleCountClassNo] = css;
                }
                else if (css.Crib == 0)
                {
                    //Add if there isn't one...
                    if (!settingsDict.Contains(css.CycleCountClassNo))
                        settingsDict[css.CycleCountClassNo] = css;
                }
            }

            //Add to list
            foreach (object o in settingsDict.Values)
            {
                list.Add((CycleCountSettings)o);
            }

            //Sort ascending by description
            list.Sort(delegate(CycleCountSettings a, CycleCountSettings b)
            {
                return string.Compare(a.CycleCountClassId, b.CycleCountClassId, true);
            });

            //Return from function
            return list;
        }

        #endregion
        #endregion

        #region Validation Rules
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // The ranges are CycleDuration 1 to 24, ExpectedAccuracy 1 to 100 and CycleEndDay 1 to
            // 31. Null fails each required rule.
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<DateTime>, "CycleEndDate");
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<int>, "CycleDuration");
            ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new CommonRules.MinValueRuleArgs<int>("CycleDuration", 1));
            ValidationRules.AddRule(CustomRules.NullableMaxValue<int>, new CommonRules.MaxValueRuleArgs<int>("CycleDuration", 24));
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<byte>, "ExpectedAccuracy");
            ValidationRules.AddRule(CustomRules.NullableMinValue<byte>, new CommonRules.MinValueRuleArgs<byte>("ExpectedAccuracy", 1));
            ValidationRules.AddRule(CustomRules.NullableMaxValue<byte>, new CommonRules.MaxValueRuleArgs<byte>("ExpectedAccuracy", 100));
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<byte>, "CycleEndDay");
            ValidationRules.AddRule(CustomRules.NullableMinValue<byte>, new CommonRules.MinValueRuleArgs<byte>("CycleEndDay", 1));
            ValidationRules.AddRule(CustomRules.NullableMaxValue<byte>, new CommonRules.MaxValueRuleArgs<byte>("CycleEndDay", 31));
            ValidationRules.AddRule<CycleCountSettings>(WarnInvalidEndDate, "CycleEndDate");
            ValidationRules.AddRule<CycleCountSettings>(WarnInvalidStartDate, "StartDate");
            // A change to the end date, the start override, the end day or the duration makes the
            // StartDate warning run again. A change to the duration also rechecks the end date.
            ValidationRules.AddDependentProperty("CycleEndDate", "StartDate");
            ValidationRules.AddDependentProperty("OvrCycleStartDate", "StartDate");
            ValidationRules.AddDependentProperty("CycleEndDay", "StartDate");
            ValidationRules.AddDependentProperty("CycleDuration", "StartDate");
            ValidationRules.AddDependentProperty("CycleDuration", "CycleEndDate");

            ValidationRules.AddRule<CycleCountSettings>(BlockDuplicateSettings, "CycleCountClassNo");
            // Changing the crib makes the duplicate check on CycleCountClassNo run again.
            ValidationRules.AddDependentProperty("Crib", "CycleCountClassNo");
            
        }

        protected static bool WarnInvalidStartDate(CycleCountSettings target, RuleArgs e)
        {
            bool isValid = true;
            // The comparison uses the current time, not just today's date, and it goes through the
            // StartDate getter, so a calculated start is checked as well. It is reported as a
            // Warning, not an Error.
            if (target.StartDate > DateTimeHelper.Now)
            {
                e.Description = Resource.IDS_MSG_STARTDATESHOULDBEEARLIERTHANCURRENTDATE;
                e.Severity = RuleSeverity.Warning;
                isValid = false;
            }
            return isValid;
        }

        protected static bool WarnInvalidEndDate(CycleCountSettings target, RuleArgs e)
        {
            //We want a warning...
            bool isValid = true;
            // A null end date makes the comparison false, and the required rule reports that case
            // instead. A null duration counts as one month. For example, with a duration of 12,
            // any end date more than 12 months from now gets the warning.
            if (target.CycleEndDate > DateTimeHelper.Now.AddMonths(target.CycleDuration ?? 1))
            {
                e.Description = string.Format(Resource.IDS_MSG_ENDDATESHOUNDBELESSTHAN1CYCLEFROMCURRENTDATE, target.CycleDuration ?? 1);
                e.Severity = RuleSeverity.Warning;
                isValid = false;
            }
            return isValid;

        }

        protected static bool BlockDuplicateSettings(CycleCountSettings target, RuleArgs e)
        {
            bool isValid = true;
            // The database is queried only when the class or crib field is dirty, so an unchanged
            // record is never counted.
            if (target.IsDirtyField("_cycleCountClassNo") || target.IsDirtyField("_crib"))
            {
                int count;
                if (target.IsNew)
                {
                    // A new row has no stored counterpart, so any existing row with the same class
                    // and crib is a duplicate.
                    count = Count("CYCLECOUNTCLASSNO={0} AND CRIB={1}", target.CycleCountClassNo, target.Crib);
                }
                else
                {
                    // An existing row leaves its own key out of the count, so saving it without
                    // changing the class or crib does not count it against itself.
                    count = Count("CYCLECOUNTCLASSNO={0} AND CRIB={1} AND CYCLECOUNTSETTINGSNO<>{2}", target.CycleCountClassNo, target.Crib, target.CycleCountSettingsNo);
                }

                if (count > 0)
                {
                    e.Description = string.Format("Cycle count settings already exist");
                    // Error severity is used here, unlike the two date warnings.
                    e.Severity = RuleSeverity.Error;
                    isValid = false;
                }
            }

            return isValid;
        }
        #endregion

        #region ORDBInfo Overides

        private static void AddClassReferentialIntegrityRules()
        {
            // This registers ItemInventory.CycleCountSettingsNo as a column that refers to this
            // table.
            IMPLEMENT_RELATEDTABLEEX("ItemInventory", "CycleCountSettingsNo", (IntegrityRule)0);
        }

        protected override void AddReferentialIntegrityRules()
        {
            // The per-instance override only delegates to the static registration.
            AddClassReferentialIntegrityRules();
        }

        #endregion
    }
}
