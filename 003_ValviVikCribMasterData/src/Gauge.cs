/*
 * Holds the calibration and certification record of one serialized gauge, keyed by its serial id
 * and persisted through the Wilson ORMapper and CSLA base classes. Effective values such as the
 * certify interval, interval type, usage limit and reminder days come from the gauge's own
 * override fields first and then from the InventryGauge defaults. Those defaults are found through
 * the owning ItemSerial's item number. Date recalculation goes to GaugeDateCalculatorProxy,
 * triggered when the gauge gets an ItemSerial parent, on an explicit call, and by validation rules
 * chained to OvrCertifyInterval. Static helpers build SQL filter strings that let ItemSerial count
 * or list overdue gauges, and the IObjectHelper indexer lets the mapper read and write the backing
 * fields by name.
 */
using System;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
  /// <summary>
  /// Add IMPLEMENT_RELATEDTABLEEX functions to business object's AddClassReferentialIntegrityRules static function
  /// when ReferentialIntegrityOperation is used in attributes of properties for adding/updating/deleting methods.
  /// </summary>
  [Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.View, "Gauge:View Gauge")]
  [Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Edit, "Gauge:Edit Gauge")]
  [Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Add, "Gauge:Add Gauge")]
  [Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Delete, "Gauge:Delete Gauge")]
  [DataObject(true)]
  [Serializable]
  public class Gauge : PersistBase<Gauge>, ISerialized, Wilson.ORMapper.IObjectHelper, System.IComparable<Gauge>
  {

    /// <summary>
    /// The underlying type is short, matching the Int16? override and InventryGauge type fields.
    /// That lets IsValidIntervalType pass those values straight to Enum.IsDefined. Any stored
    /// number outside 0..4 is treated as no type by the effective-type reads.
    /// </summary>
    public enum IntervalTypes : short
    {
      /// <summary>
      /// time-based interval
      /// </summary>
      Days = 0,
      /// <summary>
      /// time-based interval
      /// </summary>
      Months = 1,
      /// <summary>
      /// time-based interval
      /// </summary>
      Years = 2,
      /// <summary>
      /// usage-based interval    
      /// </summary>
      DaysUsed = 3,
      /// <summary>
      /// usage-based interval    
      /// </summary>
      TimesUsed = 4
    }

    /// <summary>
    /// Reason codes for a calibration, numbered from None (0) to Reminder (4).
    /// </summary>
    public enum CalibrationReason
    {
        None = 0,
        Usage = 1,
        Scheduled = 2,
        New = 3,
        Reminder = 4,
    }

    /// <summary>
    /// A boxed Int16? with a value boxes as a plain short, which matches the enum's underlying
    /// type, so IsDefined works; changing IntervalTypes to another underlying type would make
    /// IsDefined throw. Example: 3 gives true (DaysUsed), 5 gives false, null gives false.
    /// </summary>
    public static bool IsValidIntervalType(Int16? intervalKey)
    {
        if (!intervalKey.HasValue)
            return false;
        else
            return Enum.IsDefined(typeof(IntervalTypes), intervalKey);
    }

    /// <summary>
    /// Excluded from CSLA undo snapshots, so cancelling an edit leaves the cached ItemSerial lookup
    /// in place.
    /// </summary>
    [NotUndoable]
    private SingleObjectCache<ItemSerial> _ItemSerialCacheObj;
    /// <summary>
    /// Filled on the first successful read of the InventryGauge property and kept afterwards;
    /// nothing in this class clears it.
    /// </summary>
    [NotUndoable]
    private InventryGauge _inventryGauge;

    /// <summary>
    /// Backing fields for the mapped columns; their names are the member strings used by
    /// GetPrimaryKeyMember and the IObjectHelper indexer, so renaming one means changing those
    /// strings too.
    /// </summary>
    private String _serialId;
    private Int16? _recType;
    private DateTime? _lastCertifyDate;
    private DateTime? _nextCertifyDate;
    private DateTime? _specialCertifyDate;
    private DateTime? _dateOutOfService;
    private DateTime? _certifyIntervalBaseDate;
    private Int16? _ovrCertifyInterval;
    private Int32? _ovrUsageBeforeNextCertify;
    private Int32? _usageSinceLastCertify;
    private Int16? _ovrReminderDays;
    private Int16? _certifyPending;
    private DateTime? _dateClockStart;
    private String _generalNote;
    private DateTime? _dateClockStop;
    private Int32? _inactiveDays;
    private Int16? _ovrCertifyIntervalType;
    private Int32? _ovrMaxInactiveDays;
    private DateTime? _gaugeAdddate;
    private String _gaugeAdduid;
    private DateTime? _gaugeUpdatedate;
    private String _gaugeUpdateuid;
    private Byte? _delayedDatingOption;

    /// <summary>
    /// Returns null for a null or empty serial id without touching the cache; otherwise it asks a
    /// lazily created SingleObjectCache for the ItemSerial with that id.
    /// </summary>
    protected ItemSerial GetItemSerialObject()
    {
      if (string.IsNullOrEmpty(_serialId))
      {
        return null;
      }
      else
      {
        // Created on demand, so a Gauge that never needs the lookup carries no cache.
        if (_ItemSerialCacheObj == null) _ItemSerialCacheObj = new SingleObjectCache<ItemSerial>();
        return _ItemSerialCacheObj.GetObject(_serialId);
      }
    }


    [System.ComponentModel.Browsable(false)]
    public ItemSerial SerialItem
    {
      get
      {
        // The attached parent is preferred over a fresh lookup, so unsaved changes on an in-memory
        // ItemSerial are seen, and a new ItemSerial that is not yet in the database still
        // resolves.
        var parent = GetBaseObject() as ItemSerial;
        if (parent != null) return parent;

        return GetItemSerialObject();
      }
    }

        /// <summary>
        /// Other parent types run only the base handling and leave the certification dates as they
        /// are.
        /// </summary>
        public override void OnNewParent(Csla.Core.IParent parent)
        {
            base.OnNewParent(parent);
            // when save a newly created Gauge, certification dates must be recalculated.
            if (parent is ItemSerial)
            {
                GaugeDateCalculatorProxy.Proxy.RecalcGaugeDates(this);
            }
        }

        /// <summary>
        /// Why do we need this? It's not the besthaviour in general, but intended here. When a Gauge is added when a Serial is a 
        /// new one, the referenz is missing, because the new Serial object does not have the Serial ID at this time. This
        /// ensures, that the Serial ID The user can not enter the Gauge data without a Serial.
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected override bool OnMissingForeignKey(ReferentialIntegrityRule rule, object key)
        {
            // Treats the missing foreign key as acceptable when an ancestor ItemSerial has a
            // changed SerialID equal to this gauge's SerialId, meaning the parent row is being
            // created with it. Any other case goes to the base check.
            var item = GetAncestor(typeof(ItemSerial)) as ItemSerial;
            if ((item != null) && item.IsDirtyProperty("SerialID") && item.SerialID == SerialId)
                return true;

            else
                return base.OnMissingForeignKey(rule, key);
        }


    [System.ComponentModel.Browsable(false)]
    public InventryGauge InventryGauge
    {
      get
      {

        // A null result from InventryGauge.Get leaves the field null, so each later read tries the
        // lookup again. With no SerialItem, the result stays null and every effective-value
        // property falls back to its default.
        if (_inventryGauge == null && SerialItem != null)
        {
          _inventryGauge = InventryGauge.Get(SerialItem.ItemNumber);
        }
        return _inventryGauge;
      }
    }

    /// <summary>
    /// Recalculate certification dates.
    /// </summary>
    public void RecalcGaugeDates()
    {
      // Same calculation that OnNewParent and the SetNextCertifyDate rule run; it reads the
      // effective interval values and dates of this object.
      GaugeDateCalculatorProxy.Proxy.RecalcGaugeDates(this);
    }

    /// <summary>
    /// set the gauge back to the default certification schedule.
    /// </summary>
    public void RemoveCertifyIntervalOverrides()
    {
        // The type field is cleared first and without notification, and the interval then goes
        // through its setter. When OvrCertifyIntervalTypeDependency reacts, it sees a null
        // interval and leaves the type null. The usage and reminder overrides are not touched.
        _ovrCertifyIntervalType = null;
        OvrCertifyInterval = null;
    }

    /// <summary>
    /// Return the effective certification interval by checking for an override.
    /// The Certification Interval type is time or usage by the type of interval.
    /// </summary>
    public Int16 CertifyInterval
    {
      get
      {
        // Units depend on CertifyIntervalType: days, months or years for time types, days used or
        // uses for usage types. Example: no override and InventryGauge interval 12 with type
        // Months gives 12 months; with no source at all the result is 0.
        if (OvrCertifyInterval.HasValue)
        {
            return OvrCertifyInterval.Value;
        }
        else
        {
            if (InventryGauge != null)
                return InventryGauge.CertifyInterval ?? 0;
            else
                return 0;
        }
      }
    }
      

    /// <summary>
    /// Get the effective ReminderDays value
    /// </summary>
    public Int16? ReminderDays
    {
      get
      {
        // Unlike CertifyInterval, a missing value stays null instead of becoming 0, and
        // IsDueWithinReminderPeriod then reports not due.
        Int16? days = OvrReminderDays;
        if (days != null)
          return OvrReminderDays;
        else
        {
          if (InventryGauge != null)
            return InventryGauge.ReminderDays;
          else
            return null;
        }
      }
    }

    /// <summary>
    /// compare reminder days and next certification date
    /// </summary>
    /// <returns></returns>
    public bool IsDueWithinReminderPeriod()
    {
      // Due when today plus the reminder days is strictly after NextCertifyDate. Example: next
      // certification in 10 days with 14 reminder days gives true, and with 7 reminder days gives
      // false. A date already passed gives true for any non-negative reminder. A missing date or
      // reminder gives false.
      bool due = false;
      if (NextCertifyDate.HasValue && ReminderDays.HasValue)
      {
        DateTime now = DateTimeHelper.CurrentDate;
        if (now.AddDays((double)ReminderDays.Value) > NextCertifyDate.Value)
        {
          due = true;
        }
      }
      return due;
    }

    /// <summary>
    /// Get the effective CertifyIntervalType value
    /// </summary>
    public Gauge.IntervalTypes CertifyIntervalType
    {
      get
      {
            // An override that is set but not a defined IntervalTypes value is ignored, not
            // rejected, and the InventryGauge type is used instead. The ?? 0 is only reached with
            // a value present, because IsValidIntervalType already required one.
            if (IsValidIntervalType(OvrCertifyIntervalType))
            {
                return (Gauge.IntervalTypes)(OvrCertifyIntervalType ?? 0);
            }
            else
            {
                if (InventryGauge != null && IsValidIntervalType(InventryGauge.CertifyIntervalType))
                    return (Gauge.IntervalTypes)InventryGauge.CertifyIntervalType.Value;
                else
                    return IntervalTypes.Days;
            }
        }
    }

        /// <summary>
        /// Static variant used with an explicit InventryGauge, which must not be null because it is
        /// dereferenced. It returns the interval type as an int, or -1 when none can be chosen.
        /// Unlike the CertifyIntervalType property, the override type is only considered when an
        /// override interval exists. With no override interval and no inventory interval, it
        /// returns -1 with pCertifyInterval null.
        /// </summary>
        public static int GetCertifyIntervalType(Gauge g, InventryGauge pIG,
            out Int32? pCertifyInterval, out Int32? pUsageBeforeNextCertify)
        {
            int nCertifyIntervalType = -1;
            pCertifyInterval = null;

            // CertifyInterval and Units
            if (g.OvrCertifyInterval == null)
            {
                if (pIG.CertifyInterval != null)
                {
                    pCertifyInterval = (Int32)pIG.CertifyInterval;
                    if (IsValidIntervalType(pIG.CertifyIntervalType))
                        nCertifyIntervalType = pIG.CertifyIntervalType.Value;
                }
            }
            else
            {
                // Example: override interval 30 with no override type and inventory type 1 returns
                // 1 (Months) with pCertifyInterval 30.
                pCertifyInterval = (Int32)g.OvrCertifyInterval;
                if (IsValidIntervalType(g.OvrCertifyIntervalType))
                    nCertifyIntervalType = g.OvrCertifyIntervalType.Value;
                else if (IsValidIntervalType(pIG.CertifyIntervalType))
                    nCertifyIntervalType = pIG.CertifyIntervalType.Value;
            }

            // UsageBeforeNextCertify
            if (nCertifyIntervalType == (short)Gauge.IntervalTypes.DaysUsed)
                pUsageBeforeNextCertify = 0; // unlimited
            else if (g.OvrUsageBeforeNextCertify != null)
                pUsageBeforeNextCertify = (Int32)g.OvrUsageBeforeNextCertify;
            else if (pIG.UsageBeforeNextCertify != null)
                pUsageBeforeNextCertify = (Int32)pIG.UsageBeforeNextCertify;
            else
                pUsageBeforeNextCertify = 0; // unlimited

            return nCertifyIntervalType;
        }

    /// <summary>
    /// Get the effective UsageBeforeNextCertify value
    /// </summary>
    public int CertifyIntervalMaxUsage
    {
      get
      {
        // For DaysUsed the interval count is itself the usage limit. Example: interval 90 with
        // type DaysUsed gives 90, and the override usage is not read.
        if (CertifyIntervalType == IntervalTypes.DaysUsed)
          return CertifyInterval;
        else if (OvrUsageBeforeNextCertify != null)
        {
          return (Int32)OvrUsageBeforeNextCertify;
        }
        else
        {
          if (InventryGauge != null)
            return InventryGauge.UsageBeforeNextCertify ?? 0;
          else
            return 0;
        }
      }
    }
    /// <summary>
    /// Return true if this is an inspected tool type (no certification needed)
    /// </summary>
    public bool InspectedTool
    {
      get
      {
        // The match is case-insensitive, so "inspected tool" also counts; with no InventryGauge
        // the answer is false.
        if (InventryGauge == null) return false;
        return string.Compare(InventryGauge.GaugeType, "Inspected Tool", true) == 0;
      }
    }

    /// <summary>
    /// The last certification date as a property.
    /// </summary>
    [ReadOnly(true)]
    public DateTime? GetLastCertifyDateProperty
    {
      get
      {
        // Each read runs the GaugeCertify query through GetLastCertification; nothing is cached
        // here.
        return GetLastCertifyDate();
      }
    }

    /// <summary>
    /// Returns the last certification date of the ItemSerial.
    /// </summary>
    /// <returns></returns>
    public DateTime? GetLastCertifyDate()
    {
      // The latest record is chosen by DateRecorded, so the date returned is the CertifyDate of
      // the most recently recorded row, not necessarily the greatest CertifyDate. Null when the
      // serial has no certification rows.
      GaugeCertify lastCertification = GetLastCertification();
      if (lastCertification != null)
      {
        return lastCertification.CertifyDate;
      }
      
      return null;
    }

    public static GaugeCertify GetLastCertification(string SerialId)
    {
      // The serial id is passed as a format argument to GetFirst rather than concatenated into the
      // filter text.
      GaugeCertify lastCertification = GaugeCertify.GetFirst("SerialId={0}", "DateRecorded DESC", SerialId);
      return lastCertification;
    }

    public GaugeCertify GetLastCertification()
    {
        return GetLastCertification(SerialId);
    }

    public bool CanReturnToService()
    {
      // A gauge with no certification history can always return to service; otherwise GaugeCertify
      // decides from the latest record's EndingStatus.
      GaugeCertify lastCertification = GetLastCertification();

      // an In Certification gauge can be returned to service, but an Out of Service gauge can't be returned yet.
      return lastCertification == null || GaugeCertify.CanReturnToService((int)lastCertification.EndingStatus.Value);
    }

    /// <summary>
    /// Refreshes the LastCertifyDate property
    /// </summary>
    public void RefreshLastCertifyDate()
    {
      // Goes through the internal setter, so change events are raised only when the value differs.
      // LastCertifyDate is registered as a dependent of CertifyIntervalBaseDate, so a rule check
      // on it also re-runs SetCertifyIntervalBaseDate.
      LastCertifyDate = GetLastCertifyDate();
    }

    /// <summary>
    /// Registers one related-table rule: GaugeCertify rows linked through their SerialID, with
    /// DRT_DELETEREF applied.
    /// </summary>
    private static void AddClassReferentialIntegrityRules()
    {
      IMPLEMENT_RELATEDTABLEEX("GaugeCertify", NameOf.Property<GaugeCertify>(x => x.SerialID), IntegrityRule.DRT_DELETEREF); 
    }

    protected override void AddReferentialIntegrityRules()
    {
      // Do nearly the same as in NotUsedAnymore table modell strategy, plus own business rules on GaugeCertify, because of state handling
      AddClassReferentialIntegrityRules(); // static function to be used anywhere in classlogic 
    }

        /// <summary>
        /// Counts overdue Calibrations in the data scope given by allCribs.
        /// </summary>
        /// <param name="allCribs">if set, all cribs are in the scope, else all cribs of current scenario</param>
        /// <returns></returns>
        public static int CountOverdueCalibrations(bool allCribs)
        {
            // Uses the current date as the cutoff, so the count changes over time without any data
            // change; false scopes it to Crib.CurrentCribNo.
            System.DateTime now = Csla.WORMapper.Util.DateTimeHelper.CurrentDate;
            string filter = OverdueCalibrationFilter(now, allCribs);
            return ItemSerial.Count(filter);
        }

        /// <summary>
        /// Returns the item serial items with the overdue calibrations in the data scope given by allCribs.
        /// </summary>
        /// <param name="allCribs">if set, all cribs are in the scope, else all cribs of current scenario</param>
        /// <returns></returns>
        public static WORMapperBusinessListBase<ItemSerial> GetOverdueItemSerials(bool allCribs)
        {
            System.DateTime now = Csla.WORMapper.Util.DateTimeHelper.CurrentDate;
            string filter = OverdueCalibrationFilter(now, allCribs);
            return ItemSerial.GetList(filter);
        }

        /// <summary>
        /// nCrib 0 means all cribs, the same as the bool overload with true.
        /// </summary>
        public static int CountOverdueCalibrations(int nCrib)
        {
            System.DateTime now = Csla.WORMapper.Util.DateTimeHelper.CurrentDate;
            string filter = OverdueCalibrationFilter(now, nCrib);
            return ItemSerial.Count(filter);
        }

        public static WORMapperBusinessListBase<ItemSerial> GetOverdueItemSerials(int nCrib)
        {
            System.DateTime now = Csla.WORMapper.Util.DateTimeHelper.CurrentDate;
            string filter = OverdueCalibrationFilter(now, nCrib);
            return ItemSerial.GetList(filter);
        }

        /// <summary>
        /// Create the filter string of an item serial query to get the overdue calibration items.
        /// </summary>
        /// <param name="refTime">        the reference time to calculate the TimeSpan (now)</param>
        /// <param name="nCrib">        0 if all cribs, else only gauges of the given crib</param>
        /// <returns></returns>
        public static string OverdueCalibrationFilter(System.DateTime refTime, int nCrib)
        {
            // Stays empty when nCrib is 0, so no crib restriction is added.
            string cribfilter = "";

            if (nCrib != 0)
            {
                string locStationfilter = Crib.GetAreaFilter(nCrib, "CRIB");
                string homecribfilter = Crib.GetAreaFilter(nCrib, "HOMECRIB");
                // A serial is in scope when its home crib matches the area filter, or when its
                // CRIBBIN belongs to a STATION whose CRIB matches.
                cribfilter = string.Format(" AND ({0} OR CRIBBIN IN (SELECT CRIBBIN FROM STATION WHERE {1}))", homecribfilter, locStationfilter);
            }
            // A SQL WHERE fragment for ItemSerial queries: the serial must have a GAUGE row whose
            // NEXTCERTIFYDATE is strictly before refTime, and a STATUS outside the four listed
            // codes. A NEXTCERTIFYDATE equal to refTime is not overdue, and a NULL one never
            // matches the SQL comparison.
            string strOverdueFilter = string.Format("SERIALID IN (SELECT SERIALID FROM GAUGE WHERE NEXTCERTIFYDATE < {0}) AND STATUS NOT IN ({1},{2},{3},{4}){5}", 
                DatabaseHelper.GetDateTimeString(refTime),
                7,
                4,
                9,
                8,
                cribfilter);

            return strOverdueFilter;
        }

        public static string OverdueCalibrationFilter(System.DateTime refTime, bool allCribs)
        {
            // If Crib.CurrentCribNo is itself 0, the false branch also yields the all-cribs
            // filter.
            return OverdueCalibrationFilter(refTime, allCribs ? 0 : Crib.CurrentCribNo);
        }

        public static string OverdueCalibrationFilter(bool allCribs)
        {
            // Convenience form using the current date as the cutoff.
            System.DateTime now = Csla.WORMapper.Util.DateTimeHelper.CurrentDate;
            return OverdueCalibrationFilter(now, allCribs);
        }

        public static string OverdueCalibrationFilter(int nCrib)
        {
            // Convenience form using the current date as the cutoff for one crib, or all cribs
            // when nCrib is 0.
            System.DateTime now = Csla.WORMapper.Util.DateTimeHelper.CurrentDate;
            return OverdueCalibrationFilter(now, nCrib);
        }

    protected override void AddBusinessRules()
    {
      
      // Base rules are registered first; the rules below are added after them.
      base.AddBusinessRules();
      // Rejects negative override intervals; NullableMinValue lets the override stay unset.
      this.ValidationRules.AddRule(CustomRules.NullableMinValue<Int16>, new CommonRules.MinValueRuleArgs<Int16>("OvrCertifyInterval", (Int16)0));
      this.ValidationRules.AddRule<Gauge>(OvrCertifyIntervalTypeDependency, "OvrCertifyIntervalType");
      // Bidirectional, so checking either override property re-runs the other one's rule.
      this.ValidationRules.AddDependentProperty("OvrCertifyInterval", "OvrCertifyIntervalType", true);

      // This rule and the two below always return true. They never make the object invalid and
      // exist for their side effects on dates and types.
      this.ValidationRules.AddRule<Gauge>(SetCertifyIntervalBaseDate, "CertifyIntervalBaseDate");
      this.ValidationRules.AddDependentProperty("LastCertifyDate", "CertifyIntervalBaseDate");
      // Date recalculation hangs off OvrCertifyInterval, and the three dependents below re-trigger
      // it when the interval type, base date or special date is checked.
      this.ValidationRules.AddRule<Gauge>(SetNextCertifyDate, "OvrCertifyInterval");
      this.ValidationRules.AddDependentProperty("CertifyIntervalType", "OvrCertifyInterval");
      this.ValidationRules.AddDependentProperty("CertifyIntervalBaseDate", "OvrCertifyInterval");
      this.ValidationRules.AddDependentProperty("SpecialCertifyDate", "OvrCertifyInterval");

    }

    protected static bool OvrCertifyIntervalTypeDependency(Gauge p_target, Csla.Validation.RuleArgs e)
    {
      bool rtn = true;

      // Fills in a missing override type whenever an override interval exists. Example: interval 6
      // with no type and inventory type 1 sets the type to 1 (Months); with no inventory type it
      // becomes Days (0). The inventory value is copied without an IsValidIntervalType check.
      if (p_target.OvrCertifyInterval != null && p_target.OvrCertifyIntervalType == null)
      {
        if (p_target.InventryGauge != null)
          p_target.OvrCertifyIntervalType = p_target.InventryGauge.CertifyIntervalType;
        if (p_target.OvrCertifyIntervalType == null)
          p_target.OvrCertifyIntervalType = (Int16)IntervalTypes.Days;
      }
      return rtn;
    }

    /// <summary>
    /// "To be beaten" rules compatible with Contractor: if last certification date is greater than certify interval base date set certify interval basedate to last certification date
    /// else if base date is set, leave it as is, otherwise fix to today
    /// </summary>        
    protected static bool SetCertifyIntervalBaseDate(Gauge target, Csla.Validation.RuleArgs e)
    {
        bool fit = true;
        // Milliseconds are stripped so the comparison matches the stored base date, whose setter
        // applies the same stripping.
        DateTime? lastCertify = target.LastCertifyDate == null ? null : // avoid inconsitancy caused by existing milliseconds
            (DateTime?)Utilities.StripMilliseconds((DateTime)target.LastCertifyDate);

      // A set base date with no last certification stays unchanged, because a lifted comparison
      // with null is false. A base date later than or equal to the last certification also stays.
      if (target.CertifyIntervalBaseDate == null || target.CertifyIntervalBaseDate < lastCertify)
      {
            // The base date becomes midnight of the last certification day, which still compares
            // as earlier on the next check. The same value is then assigned again, and the
            // setter's equality test suppresses any change event. With neither date present, today
            // is used.
            if (lastCertify != null)
                target.CertifyIntervalBaseDate = ((DateTime)lastCertify).Date;
            else
                target.CertifyIntervalBaseDate = DateTimeHelper.CurrentDate;
        }
      return fit;
    }


    protected static bool SetNextCertifyDate(Gauge target, Csla.Validation.RuleArgs e)
    {
      // Runs the full recalculation on every check of OvrCertifyInterval or its registered
      // dependents, and always reports the rule as passed.
      GaugeDateCalculatorProxy.Proxy.RecalcGaugeDates(target);
      return true;
    }

    public override Object GetPrimaryKeyValue()
    {
      // The raw field is returned, so an unsaved gauge whose serial id is not yet set has a null
      // key.
      return this._serialId;
    }

    protected override String GetPrimaryKeyMember()
    {
      // Must match both the field name and the indexer case so the mapper can read and write the
      // key.
      return "_serialId";
    }


    /// <summary>
    /// Read-only alias of SerialId.
    /// </summary>
    public String SerialIdProperty
    {
      get
      {
        return SerialId;
      }
    }

    /// <summary>
    /// Marked as the data key, not an identity column; the setter below passes the old value and
    /// the field name to OnPropertyChanging before assigning.
    /// </summary>
    [DataObjectField(true, false)]
    public String SerialId
    {
      get
      {
        return this._serialId;
      }
      set
      {
        if (this._serialId != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.SerialId), this._serialId, "_serialId");
          this._serialId = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.SerialId));
        }
      }
    }

    /// <summary>
    /// The internal setter keeps this read-only to callers outside the assembly, and the ReadOnly
    /// attribute keeps bound editors from changing it.
    /// </summary>
    [ReadOnly(true)]
    public Int16? RecType
    {
      get
      {
        return this._recType;
      }
      internal set
      {
        Int16? oldvalue = this._recType;
        if (oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.RecType), this._recType, "_recType");
          this._recType = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.RecType));
        }
      }
    }

    /// <summary>
    /// The equality check uses the raw incoming value, and the stored value is then passed through
    /// Utilities.StripMilliseconds. A value differing only in what that call removes still raises
    /// both change events. The other date setters follow the same order.
    /// </summary>
    [ReadOnly(true)]
    public DateTime? LastCertifyDate
    {
      get
      {
        return this._lastCertifyDate;
      }
      internal set
      {
        DateTime? oldvalue = this._lastCertifyDate;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.LastCertifyDate), this._lastCertifyDate, "_lastCertifyDate");
          this._lastCertifyDate = value;
          Utilities.StripMilliseconds(ref this._lastCertifyDate);
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.LastCertifyDate));
        }
      }
    }

    /// <summary>
    /// Nothing in this class assigns it except the IObjectHelper indexer. It is the value read by
    /// IsDueWithinReminderPeriod and corresponds to the NEXTCERTIFYDATE column used in the overdue
    /// filter.
    /// </summary>
    [ReadOnly(true)]
    public DateTime? NextCertifyDate
    {
      get
      {
        return this._nextCertifyDate;
      }
      internal set
      {
        DateTime? oldvalue = this._nextCertifyDate;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.NextCertifyDate), this._nextCertifyDate, "_nextCertifyDate");
          this._nextCertifyDate = value;
          Utilities.StripMilliseconds(ref this._nextCertifyDate);
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.NextCertifyDate));
        }
      }
    }

    /// <summary>
    /// Registered as a dependent of OvrCertifyInterval, so a rule check on it re-runs the date
    /// recalculation.
    /// </summary>
    public DateTime? SpecialCertifyDate
    {
      get
      {
        return this._specialCertifyDate;
      }
      set
      {
        DateTime? oldvalue = this._specialCertifyDate;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.SpecialCertifyDate), this._specialCertifyDate, "_specialCertifyDate");
          this._specialCertifyDate = value;
          Utilities.StripMilliseconds(ref this._specialCertifyDate);
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.SpecialCertifyDate));
        }
      }
    }

    /// <summary>
    /// Internal setter; like the other dates, it is stored after Utilities.StripMilliseconds.
    /// </summary>
    [ReadOnly(true)]
    public DateTime? DateOutOfService
    {
      get
      {
        return this._dateOutOfService;
      }
      internal set
      {
        DateTime? oldvalue = this._dateOutOfService;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.DateOutOfService), this._dateOutOfService, "_dateOutOfService");
          this._dateOutOfService = value;
          Utilities.StripMilliseconds(ref this._dateOutOfService);
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.DateOutOfService));
        }
      }
    }

    /// <summary>
    /// Also written by SetCertifyIntervalBaseDate. When that rule runs, a value set here that is
    /// earlier than LastCertifyDate gets moved forward to the last certification day.
    /// </summary>
    public DateTime? CertifyIntervalBaseDate
    {
      get
      {
        return this._certifyIntervalBaseDate;
      }
      set
      {
        DateTime? oldvalue = this._certifyIntervalBaseDate;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.CertifyIntervalBaseDate), this._certifyIntervalBaseDate, "_certifyIntervalBaseDate");
          this._certifyIntervalBaseDate = value;
          Utilities.StripMilliseconds(ref this._certifyIntervalBaseDate);
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.CertifyIntervalBaseDate));
        }
      }
    }

    /// <summary>
    /// Null means the InventryGauge interval applies; must be 0 or more, and setting it drives both
    /// the type-default rule and the date recalculation.
    /// </summary>
    public Int16? OvrCertifyInterval
    {
      get
      {
        return this._ovrCertifyInterval;
      }
      set
      {
        Int16? oldvalue = this._ovrCertifyInterval;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.OvrCertifyInterval), this._ovrCertifyInterval, "_ovrCertifyInterval");
          this._ovrCertifyInterval = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.OvrCertifyInterval));
        }
      }
    }

    /// <summary>
    /// Ignored whenever the effective type is DaysUsed, both by CertifyIntervalMaxUsage and by
    /// GetCertifyIntervalType.
    /// </summary>
    public Int32? OvrUsageBeforeNextCertify
    {
      get
      {
        return this._ovrUsageBeforeNextCertify;
      }
      set
      {
        Int32? oldvalue = this._ovrUsageBeforeNextCertify;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.OvrUsageBeforeNextCertify), this._ovrUsageBeforeNextCertify, "_ovrUsageBeforeNextCertify");
          this._ovrUsageBeforeNextCertify = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.OvrUsageBeforeNextCertify));
        }
      }
    }

    /// <summary>
    /// Plain counter with change notification; no rule in this class reads or adjusts it.
    /// </summary>
    public Int32? UsageSinceLastCertify
    {
      get
      {
        return this._usageSinceLastCertify;
      }
      set
      {
        Int32? oldvalue = this._usageSinceLastCertify;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.UsageSinceLastCertify), this._usageSinceLastCertify, "_usageSinceLastCertify");
          this._usageSinceLastCertify = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.UsageSinceLastCertify));
        }
      }
    }

    /// <summary>
    /// Null falls back to the InventryGauge value in ReminderDays.
    /// </summary>
    public Int16? OvrReminderDays
    {
      get
      {
        return this._ovrReminderDays;
      }
      set
      {
        Int16? oldvalue = this._ovrReminderDays;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.OvrReminderDays), this._ovrReminderDays, "_ovrReminderDays");
          this._ovrReminderDays = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.OvrReminderDays));
        }
      }
    }

    /// <summary>
    /// Internal setter; exposed read-only, like the other status fields of this class.
    /// </summary>
    [ReadOnly(true)]
    public Int16? CertifyPending
    {
      get
      {
        return this._certifyPending;
      }
      internal set
      {
        Int16? oldvalue = this._certifyPending;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.CertifyPending), this._certifyPending, "_certifyPending");
          this._certifyPending = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.CertifyPending));
        }
      }
    }

    /// <summary>
    /// Internal setter; stored after Utilities.StripMilliseconds, like the other dates.
    /// </summary>
    [ReadOnly(true)]
    public DateTime? DateClockStart
    {
      get
      {
        return this._dateClockStart;
      }
      internal set
      {
        DateTime? oldvalue = this._dateClockStart;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.DateClockStart), this._dateClockStart, "_dateClockStart");
          this._dateClockStart = value;
          Utilities.StripMilliseconds(ref this._dateClockStart);
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.DateClockStart));
        }
      }
    }

    /// <summary>
    /// String != compares by value, so assigning an equal string raises no events.
    /// </summary>
    public String GeneralNote
    {
      get
      {
        return this._generalNote;
      }
      set
      {
        String oldvalue = this._generalNote;
        if (oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.GeneralNote), this._generalNote, "_generalNote");
          this._generalNote = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.GeneralNote));
        }
      }
    }

    /// <summary>
    /// Internal setter; stored after Utilities.StripMilliseconds.
    /// </summary>
    [ReadOnly(true)]
    public DateTime? DateClockStop
    {
      get
      {
        return this._dateClockStop;
      }
      internal set
      {
        DateTime? oldvalue = this._dateClockStop;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.DateClockStop), this._dateClockStop, "_dateClockStop");
          this._dateClockStop = value;
          Utilities.StripMilliseconds(ref this._dateClockStop);
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.DateClockStop));
        }
      }
    }

    /// <summary>
    /// Internal setter; no code in this class computes it.
    /// </summary>
    [ReadOnly(true)]
    public Int32? InactiveDays
    {
      get
      {
        return this._inactiveDays;
      }
      internal set
      {
        Int32? oldvalue = this._inactiveDays;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.InactiveDays), this._inactiveDays, "_inactiveDays");
          this._inactiveDays = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.InactiveDays));
        }
      }
    }

    /// <summary>
    /// The setter accepts any short, including values outside IntervalTypes. Those values are then
    /// skipped by CertifyIntervalType and GetCertifyIntervalType.
    /// </summary>
    public Int16? OvrCertifyIntervalType
    {
      get
      {
        return this._ovrCertifyIntervalType;
      }
      set
      {
        Int16? oldvalue = this._ovrCertifyIntervalType;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.OvrCertifyIntervalType), this._ovrCertifyIntervalType, "_ovrCertifyIntervalType");
          this._ovrCertifyIntervalType = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.OvrCertifyIntervalType));
        }
      }
    }

    /// <summary>
    /// Plain override value with change notification; no effective-value property in this class
    /// reads it.
    /// </summary>
    public Int32? OvrMaxInactiveDays
    {
      get
      {
        return this._ovrMaxInactiveDays;
      }
      set
      {
        Int32? oldvalue = this._ovrMaxInactiveDays;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.OvrMaxInactiveDays), this._ovrMaxInactiveDays, "_ovrMaxInactiveDays");
          this._ovrMaxInactiveDays = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.OvrMaxInactiveDays));
        }
      }
    }

    /// <summary>
    /// Audit fields: this one and the three below have internal setters and are read-only to bound
    /// editors.
    /// </summary>
    [ReadOnly(true)]
    public DateTime? GaugeAdddate
    {
      get
      {
        return this._gaugeAdddate;
      }
      internal set
      {
        DateTime? oldvalue = this._gaugeAdddate;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.GaugeAdddate), this._gaugeAdddate, "_gaugeAdddate");
          this._gaugeAdddate = value;
          Utilities.StripMilliseconds(ref this._gaugeAdddate);
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.GaugeAdddate));
        }
      }
    }

    /// <summary>
    /// Audit user id for creation; internal setter only.
    /// </summary>
    [ReadOnly(true)]
    public String GaugeAdduid
    {
      get
      {
        return this._gaugeAdduid;
      }
      internal set
      {
        String oldvalue = this._gaugeAdduid;
        if (oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.GaugeAdduid), this._gaugeAdduid, "_gaugeAdduid");
          this._gaugeAdduid = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.GaugeAdduid));
        }
      }
    }

    /// <summary>
    /// Audit date of the last update; stored after Utilities.StripMilliseconds.
    /// </summary>
    [ReadOnly(true)]
    public DateTime? GaugeUpdatedate
    {
      get
      {
        return this._gaugeUpdatedate;
      }
      internal set
      {
        DateTime? oldvalue = this._gaugeUpdatedate;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.GaugeUpdatedate), this._gaugeUpdatedate, "_gaugeUpdatedate");
          this._gaugeUpdatedate = value;
          Utilities.StripMilliseconds(ref this._gaugeUpdatedate);
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.GaugeUpdatedate));
        }
      }
    }

    /// <summary>
    /// Audit user id for the last update; internal setter only.
    /// </summary>
    [ReadOnly(true)]
    public String GaugeUpdateuid
    {
      get
      {
        return this._gaugeUpdateuid;
      }
      internal set
      {
        String oldvalue = this._gaugeUpdateuid;
        if (oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.GaugeUpdateuid), this._gaugeUpdateuid, "_gaugeUpdateuid");
          this._gaugeUpdateuid = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.GaugeUpdateuid));
        }
      }
    }

    /// <summary>
    /// Stored as given; nothing in this class interprets the option value.
    /// </summary>
    public Byte? DelayedDatingOption
    {
      get
      {
        return this._delayedDatingOption;
      }
      set
      {
        Byte? oldvalue = this._delayedDatingOption;
        if ( oldvalue != value)
        {
          OnPropertyChanging(NameOf.Property<Gauge>(x => x.DelayedDatingOption), this._delayedDatingOption, "_delayedDatingOption");
          this._delayedDatingOption = value;
          OnPropertyChanged(NameOf.Property<Gauge>(x => x.DelayedDatingOption));
        }
      }
    }

    #region Wilson.ORMapper.IObjectHelper Implementation

    /// <summary>
    /// Protected, so other classes cannot create a Gauge with new.
    /// </summary>
    protected Gauge()
    {
    }

    /// <summary>
    /// The mapper's field access path writes the backing fields directly. It skips the property
    /// setters, so no change events are raised and no milliseconds are stripped. Any name not
    /// listed throws.
    /// </summary>
    Object IObjectHelper.this[String memberName]
    {
      get
      {
        switch (memberName)
        {
          case "_serialId": return _serialId;
          case "_recType": return _recType;
          case "_lastCertifyDate": return _lastCertifyDate;
          case "_nextCertifyDate": return _nextCertifyDate;
          case "_specialCertifyDate": return _specialCertifyDate;
          case "_dateOutOfService": return _dateOutOfService;
          case "_certifyIntervalBaseDate": return _certifyIntervalBaseDate;
          case "_ovrCertifyInterval": return _ovrCertifyInterval;
          case "_ovrUsageBeforeNextCertify": return _ovrUsageBeforeNextCertify;
          case "_usageSinceLastCertify": return _usageSinceLastCertify;
          case "_ovrReminderDays": return _ovrReminderDays;
          case "_certifyPending": return _certifyPending;
          case "_dateClockStart": return _dateClockStart;
          case "_generalNote": return _generalNote;
          case "_dateClockStop": return _dateClockStop;
          case "_inactiveDays": return _inactiveDays;
          case "_ovrCertifyIntervalType": return _ovrCertifyIntervalType;
          case "_ovrMaxInactiveDays": return _ovrMaxInactiveDays;
          case "_gaugeAdddate": return _gaugeAdddate;
          case "_gaugeAdduid": return _gaugeAdduid;
          case "_gaugeUpdatedate": return _gaugeUpdatedate;
          case "_gaugeUpdateuid": return _gaugeUpdateuid;
          case "_delayedDatingOption": return _delayedDatingOption;
          default: throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
        }
      }
      set
      {
        // While loading, a null column value is ignored, so the field keeps whatever it already
        // holds.
        if (value == null && IsLoading)
          return;
        switch (memberName)
        {
          // These are unboxing casts: the value must already be the exact type, so for example a
          // boxed Int32 for _recType throws InvalidCastException.
          case "_serialId": _serialId = (String)value; break;
          case "_recType": _recType = (Int16?)value; break;
          case "_lastCertifyDate": _lastCertifyDate = (DateTime?)value; break;
          case "_nextCertifyDate": _nextCertifyDate = (DateTime?)value; break;
          case "_specialCertifyDate": _specialCertifyDate = (DateTime?)value; break;
          case "_dateOutOfService": _dateOutOfService = (DateTime?)value; break;
          case "_certifyIntervalBaseDate": _certifyIntervalBaseDate = (DateTime?)value; break;
          case "_ovrCertifyInterval": _ovrCertifyInterval = (Int16?)value; break;
          case "_ovrUsageBeforeNextCertify": _ovrUsageBeforeNextCertify = (Int32?)value; break;
          case "_usageSinceLastCertify": _usageSinceLastCertify = (Int32?)value; break;
          case "_ovrReminderDays": _ovrReminderDays = (Int16?)value; break;
          case "_certifyPending": _certifyPending = (Int16?)value; break;
          case "_dateClockStart": _dateClockStart = (DateTime?)value; break;
          case "_generalNote": _generalNote = (String)value; break;
          case "_dateClockStop": _dateClockStop = (DateTime?)value; break;
          case "_inactiveDays": _inactiveDays = (Int32?)value; break;
          case "_ovrCertifyIntervalType": _ovrCertifyIntervalType = (Int16?)value; break;
          case "_ovrMaxInactiveDays": _ovrMaxInactiveDays = (Int32?)value; break;
          case "_gaugeAdddate": _gaugeAdddate = (DateTime?)value; break;
          case "_gaugeAdduid": _gaugeAdduid = (String)value; break;
          case "_gaugeUpdatedate": _gaugeUpdatedate = (DateTime?)value; break;
          case "_gaugeUpdateuid": _gaugeUpdateuid = (String)value; break;
          case "_delayedDatingOption": _delayedDatingOption = (Byte?)value; break;
          default: throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
        }
      }
    }
    #endregion


    /// <summary>
    /// Get Related GaugeCertify by class property.
    /// </summary>
    [ReadOnly(true)]
    [System.ComponentModel.Browsable(false)]
    public WORMapperBusinessListBase<GaugeCertify> GaugeCertifyList
    {
      get
      {
        // The list is obtained through the base class using the registered
        // GaugeCertifyListProperty below.
        return base.GetRelatedChildList<GaugeCertify>(GaugeCertifyListProperty);
      }
    }

    /// <summary>
    /// Registered once per type under the name "GaugeCertifyList"; the getter above depends on this
    /// registration.
    /// </summary>
    private static PropertyInfo<WORMapperBusinessListBase<GaugeCertify>> GaugeCertifyListProperty = RegisterProperty<WORMapperBusinessListBase<GaugeCertify>>(new PropertyInfo<WORMapperBusinessListBase<GaugeCertify>>("GaugeCertifyList"));

    /// <summary>
    /// Get Related TableAuditHistory by class property.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [ReadOnly(true)]
    public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
    {
      get
      {
        // Like GaugeCertifyList, resolved by the base class from the registered property below.
        return base.GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty);
      }
    }

    /// <summary>
    /// Registered under the name "AuditHistory" for the getter above.
    /// </summary>
    private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));

    public int CompareTo(Gauge other)
    {
      // Orders gauges by serial id with culture-sensitive string.Compare, where a null id sorts
      // before any non-null one.
      return string.Compare(this._serialId, other._serialId);
    }
  }
}
