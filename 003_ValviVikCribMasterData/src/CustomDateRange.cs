/*
 * Holds one row of the CustomDateRange table: a named period with begin and end times, tagged with
 * a numeric range type whose settings come from CustomDateTypeList. Validation rules, run through
 * CSLA, check required values, date order, and that ranges of one type neither overlap nor enclose
 * each other. They also fill in default dates for a new row so it follows the latest range of its
 * type. Static helpers find the last, current or next range relative to a moment and write the
 * result into a DateRangeArgs. The mapper moves data in and out through the IObjectHelper indexer,
 * keyed by field name, which skips the property setters.
 */
#pragma warning disable CS1591
using System;
using System.ComponentModel;
using System.Diagnostics;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Data;
using Csla.WORMapper;
using Csla.Serialization;
using Csla.WORMapper.Util;
using Debug = System.Diagnostics.Debug;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.NameValueLists;
using Wilson.ORMapper;
using Csla.Validation;
using CslaValidation = Csla.Validation;

namespace ValviVik.CribMaster.Data
{
  /// <summary>
  /// Class derived from PersistBase which represents the DBA Custom Date Range
  /// </summary>
  /// <remarks>
  /// The underlying table is <i>CustomDateRange</i>
  /// </remarks>
  [Serializable]
  [DataObject(true)]
  public class CustomDateRange : PersistBase<CustomDateRange>, IObjectHelper, IComparable<CustomDateRange>
  {
    #region CSLA Client Related

    #region CSLA Custom Business Rules
    /// <summary>
    /// Overload for DataPortal_Create in CSLA
    /// The CSLA framework calls this method when a new object is created
    /// within the database to set default values
    /// </summary>
    protected override void DataPortal_Create()
    {
      // The base class must create the object before defaults are set. CheckRules runs afterwards
      // so that ComputeDefaultForRangeType can fill in the dates for type 0 and the required-field
      // errors show at once.
      base.DataPortal_Create();
      RangeType = 0;
      ValidationRules.CheckRules();
    }

    /// <summary>
    /// Returns true if scheduling is allowed for the given range type
    /// </summary>
    [DisplayColumn("Allow Report Scheduling", 5)]
    [Browsable(true)]
    public bool AllowRptScheduling
    {
      get
      {
        CanReadProperty("AllowRptScheduling", true);
        // A null RangeType is looked up as type 0.
        CustomDateType customDateType = CustomDateTypeList.GetList().Value(RangeType.GetValueOrDefault());
        // A null flag reads as 0, so only an explicit value of 1 allows scheduling.
        return (customDateType.AllowRptScheduling.GetValueOrDefault() == 1);
      }
    }

    /// <summary>
    /// Range type 20 is a single-day range: a begin of 08:15 on some day sets the end to 23:59:59
    /// on that same day. Any existing end is replaced.
    /// </summary>
    private void OnBeginDateChanged()
    {
      if (RangeType == 20 && BeginDate != null)
      {
        EndDate = new DateTime(BeginDate.Value.Year, BeginDate.Value.Month, BeginDate.Value.Day,
                  23, 59, 59);
      }
    }

    /// <summary>
    /// Adds object-specific business rules.
    /// </summary>
    /// <remarks>
    /// Csla wants these to go into the constructor,
    /// but that's just plane silly - the constructor
    /// is supposed to be for initialization, not
    /// ongoing business rules.  Thus, Csla added
    /// this method, which is to be used in their 
    /// place.
    /// </remarks>
    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();

      // Insert your custom rules after calling Base().
      // use ValidationRules.AddRule()

      // Remainder of rules are class specific
      // Required field rules
      ValidationRules.AddRule<CustomDateRange>(Csla.Validation.CommonRules.StringRequired,
                              "RangeName", 1);
      // BeginDate and EndDate are nullable, so StringRequired cannot test them; the nullable-value
      // rule reports a missing value instead.
      ValidationRules.AddRule<CustomDateRange>(CustomRules.ValueRequiredForNullableField<System.DateTime>,
                              "BeginDate", 1);
      ValidationRules.AddRule<CustomDateRange>(CustomRules.ValueRequiredForNullableField<System.DateTime>,
                              "EndDate", 1);
      ValidationRules.AddRule<CustomDateRange>(CustomRules.ValueRequiredForNullableField<Int32>,
                              "RangeType", 1);

      // Computed default values
      ValidationRules.AddRule<CustomDateRange>(ComputeDefaultForRangeType,
                              "RangeType", 1);

      // The overlap rules (3 to 6) run after the order check (2), so the database queries run only
      // on dates that are in order.
      ValidationRules.AddRule<CustomDateRange>(CheckDateOrder,
                              "EndDate", 2);
      ValidationRules.AddRule<CustomDateRange>(CheckOverlappedDates,
                              "BeginDate", 3);
      ValidationRules.AddRule<CustomDateRange>(CheckOverlappedDates,
                              "EndDate", 4);
      ValidationRules.AddRule<CustomDateRange>(CheckOverspannedDates,
                              "BeginDate", 5);
      ValidationRules.AddRule<CustomDateRange>(CheckOverspannedDates,
                              "EndDate", 6);

      // The flag makes each link work both ways: a change to BeginDate re-runs the EndDate rules
      // and the reverse. A change to RangeType re-runs the rules of both dates, because the
      // overlap queries filter by type.
      ValidationRules.AddDependentProperty("BeginDate", "EndDate", true);
      ValidationRules.AddDependentProperty("RangeType", "BeginDate", true);
      ValidationRules.AddDependentProperty("RangeType", "EndDate", true);
    }

    static protected bool CheckDateOrder(CustomDateRange target, RuleArgs e)
    {
      bool retVal = true;
      // The check is skipped while either date is missing; the required rules report that case.
      // Equal dates pass.
      if (target.BeginDate != null && target.EndDate != null)
      {
        if (target.BeginDate > target.EndDate)
        {
          e.Description = "The End Date cannot be earlier than the Begin Date";
          retVal = false;
        }
      }
      return retVal;
    }

    static protected bool CheckOverlappedDates(CustomDateRange target, RuleArgs e)
    {
      bool retVal = true;
      // The property is read by the name in e.PropertyName, so one method serves both BeginDate
      // and EndDate.
      DateTime? value = (DateTime?)ReflectHelper.GetPropertyValue(target, e.PropertyName);
      if (value != null)
      {
        bool match;
        // check for overlapped date ranges
        if (target.IsNew)
        {
          // The test counts saved ranges of the same type that contain the value, with both ends
          // inclusive. For example, a begin that equals an existing range's end counts as an
          // overlap.
          match =
            CustomDateRange.Count("RANGETYPE={0} AND BEGINDATE <= {1} AND ENDDATE >= {2}",
                                      target.RangeType.GetValueOrDefault(), value, value) > 0;
        }
        else
        {
          // A saved row is left out of its own count by its key; otherwise every saved range would
          // overlap itself.
          match =
            CustomDateRange.Count("RANGETYPE={0} AND BEGINDATE <= {1} AND ENDDATE >= {2} AND CUSTOMDATERANGENO <> {3}",
                                      target.RangeType.GetValueOrDefault(), value, value, target.CustomDateRangeNo) > 0;
        }
        if (match)
        {
          e.Description = String.Format("The value of '{0}' causes an overlap with an existing Date Range", e.PropertyName);
          // StopProcessing keeps the remaining rules for this property from running once an
          // overlap is found.
          e.StopProcessing = true;
          retVal = false;
        }
      }
      return retVal;
    }

    static protected bool ComputeDefaultForRangeType(CustomDateRange target, RuleArgs e)
    {
      bool retVal = true;
      // A null type is treated as 0, the same default that DataPortal_Create sets.
      Int32 rangeType = target.RangeType.GetValueOrDefault();
      // continue after the latest existing range of the same type
      if (rangeType != 20 && target.BeginDate == null)
      {
        // The query takes the latest end among saved ranges of this type. Example: a latest end at
        // midnight starting day 10 gives a begin at midnight starting day 11 and, if no end is
        // set, an end a day later.
        DateTime? maxEndDate = CustomDateRange.Max<DateTime>("EndDate", "RANGETYPE={0}", rangeType);

        // When no range of this type exists yet, nothing is filled in and the required rules
        // report the empty dates.
        if (maxEndDate != null)
        {
          target.BeginDate = maxEndDate.Value.AddDays(1);
          if (target.EndDate == null)
            target.EndDate = target.BeginDate.Value.AddDays(1.0);
        }
      }
      // The rule only supplies defaults and never fails.
      return retVal;
    }

    static protected bool CheckOverspannedDates(CustomDateRange target, RuleArgs e)
    {
      bool retVal = true;
      // The overlap rule tests only each endpoint, so a new range from day 1 to day 30 passes it
      // around an existing range from day 10 to day 12. This query catches that case by counting
      // saved ranges that lie wholly inside the new one.
      if (target.BeginDate != null && target.EndDate != null)
      {
        bool match;

        // check for spanned date ranges
        if (target.IsNew)
        {
          match =
            CustomDateRange.Count("RANGETYPE={0} AND BEGINDATE >= {1} AND ENDDATE <= {2}",
                                      target.RangeType.GetValueOrDefault(), target.BeginDate, target.EndDate) > 0;
        }
        else
        {
          match =
            CustomDateRange.Count("RANGETYPE={0} AND BEGINDATE >= {1} AND ENDDATE <= {2}  AND CUSTOMDATERANGENO <> {3}",
                                      target.RangeType.GetValueOrDefault(), target.BeginDate, target.EndDate, target.CustomDateRangeNo) > 0;
        }
        if (match)
        {
          e.Description = "The date range spans over an existing DateRange(s)";
          retVal = false;
        }

      }
      return retVal;
    }

    /// <summary>
    /// class for passing dates
    /// </summary>
    public class DateRangeArgs
    {
      /// <summary>
      /// Now defaults to the current time and RangeType to 0. Callers set them before calling one
      /// of the Get...CustomRangeDates helpers, which fill in RangeName, FromDate and ToDate.
      /// </summary>
      public DateRangeArgs()
      {
        this.Now = DateTimeHelper.CurrentTime;
        this.RangeType = 0;
      }

      public string RangeName { get; set; }
      public DateTime? FromDate { get; set; }
      public DateTime? ToDate { get; set; }
      public DateTime Now { get; set; }
      public Int32? RangeType { get; set; }
    }

    public static void GetLastCustomRangeDates(DateRangeArgs args)
    {
      Debug.Assert(args.RangeType == null || args.RangeType == 2 || args.RangeType >= 20);
      // Types of 20 and above map to the type 20 lower, so 21 searches type 1. Null, 2 and 20 all
      // search type 0.
      Int32? rangeType = 0;
      if (args.RangeType >= 20)
        rangeType = (args.RangeType - 20);
      // Matching ranges that began at or before Now come back newest first. Only the first two are
      // looked at.
      WORMapperReadOnlyListBase<CustomDateRange> rangeList =
        CustomDateRange.GetReadOnlyList("RangeType = {0} AND BeginDate <= {1}", "BeginDate DESC", 2, 1, rangeType, args.Now);

      CustomDateRange range = null;
      if (rangeList.Count > 0)
      {
        range = rangeList[0];
        // If the newest range is still running at Now, it is the current period, so the one before
        // it is the last. A newest range with no end is taken as the last.
        if (range.EndDate != null && range.EndDate.Value >= args.Now)
        {
          if (rangeList.Count > 1)
            range = rangeList[1];
          else
            range = null;
        }
      }

      if (range != null)
      {
        args.FromDate = range.BeginDate;
        args.ToDate = range.EndDate;
        args.RangeName = range.RangeName;
      }
      else
      {
        // When no range is found, the name is empty and both dates are null; callers can test
        // FromDate for null.
        args.RangeName = String.Empty;
        args.FromDate = null;
        args.ToDate = null;
      }
    }

    public static void GetThisCustomRangeDates(DateRangeArgs args)
    {
      Debug.Assert(args.RangeType == null || args.RangeType == 2 || args.RangeType >= 20);
      CustomDateRange range = null;
      // Unlike the last and next helpers, this one queries args.RangeType as given, with no
      // mapping. It returns the earliest-starting range that contains Now.
      range = CustomDateRange.GetFirst("RangeType = {0} AND BeginDate <= {1} AND EndDate >= {1}", "BeginDate ASC",
                                        args.RangeType, args.Now);

      // If we didn't find a specific period, maybe it is a general request
      if (range == null && args.RangeType == 20)
      {
        // The type is fixed at 0 in this query, so the {0} argument is not used. Only Now fills
        // {1}.
        range = CustomDateRange.GetFirst("RangeType = 0 AND BeginDate <= {1} AND EndDate >= {1}", "BeginDate ASC",
                                        args.RangeType, args.Now);
      }

      if (range != null)
      {
        args.FromDate = range.BeginDate;
        args.ToDate = range.EndDate;
        args.RangeName = range.RangeName;
      }
      else
      {
        args.RangeName = String.Empty;
        args.FromDate = null;
        args.ToDate = null;
      }
    }

    public static void GetNextCustomRangeDates(DateRangeArgs args)
    {
      Debug.Assert(args.RangeType == null || args.RangeType == 2 || args.RangeType >= 20);
      Int32? rangeType = 0;
      if (args.RangeType >= 20)
        rangeType = (args.RangeType - 20);
      // The same type mapping as GetLastCustomRangeDates applies. The earliest range that starts
      // at or after Now is the next one, and a range that starts exactly at Now counts as next.
      CustomDateRange range = range = CustomDateRange.GetFirst("RangeType = {0} AND BeginDate >= {1}", "BeginDate ASC",
                                                rangeType, args.Now);
      if (range != null)
      {
        args.FromDate = range.BeginDate;
        args.ToDate = range.EndDate;
        args.RangeName = range.RangeName;
      }
      else
      {
        args.RangeName = String.Empty;
        args.FromDate = null;
        args.ToDate = null;
      }
    }

    #endregion

    #region Business Properties and Methods

    #region CustomDateRangeNo
    /// <summary>
    /// The value of the <i>CustomDateRangeNo</i> field, which is the primary key
    /// </summary>
    /// <remarks>
    /// Type of DBMS field = Int
    /// </remarks>
    [ReadOnlyAttribute(true), DataObjectFieldAttribute(true, true)]
    [DisplayColumn("ID", 0)]
    public Int32 CustomDateRangeNo
    {
      get { return _customDateRangeNo; }
      internal set
      {
        if (_customDateRangeNo != value)
        {
          // Each setter passes the old value and the field name before the change and raises the
          // change event only when the value really differs.
          OnPropertyChanging(nameof(CustomDateRangeNo),
            _customDateRangeNo, nameof(_customDateRangeNo));
          _customDateRangeNo = value;
          OnPropertyChanged(nameof(CustomDateRangeNo));
        }
      }
    }
    #endregion

    #region RangeType
    /// <summary>
    /// The value of the <i>RangeType</i> field
    /// </summary>
    /// <remarks>
    /// Type of DBMS field = Int
    /// </remarks>
    [DisplayColumn("Range Type", 1)]
    public Int32? RangeType
    {
      get { return _rangeType; }
      set
      {
        if (!_rangeType.Equals(value))
        {
          OnPropertyChanging(nameof(RangeType),
            _rangeType, nameof(_rangeType));
          _rangeType = value;
          OnPropertyChanged(nameof(RangeType));
        }
      }
    }
    #endregion

    #region RangeName
    /// <summary>
    /// The value of the <i>RangeName</i> field
    /// </summary>
    /// <remarks>
    /// Type of DBMS field = VarChar
    /// </remarks>
    [DisplayColumn("Range Name", 2)]
    public String RangeName
    {
      get { return _rangeName; }
      set
      {
        if (_rangeName != value)
        {
          OnPropertyChanging(nameof(RangeName),
            _rangeName, nameof(_rangeName));
          _rangeName = value;
          OnPropertyChanged(nameof(RangeName));
        }
      }
    }
    #endregion

    #region BeginDate
    /// <summary>
    /// The value of the <i>BeginDate</i> field
    /// </summary>
    /// <remarks>
    /// Type of DBMS field = DateTime
    /// </remarks>
    [DisplayColumn("Begin Date", 3)]
    public DateTime? BeginDate
    {
      get { return _beginDate; }
      set
      {
        if (!_beginDate.Equals(value))
        {
          OnPropertyChanging(nameof(BeginDate),
            _beginDate, nameof(_beginDate));
          _beginDate = value;
          // Milliseconds are removed after assignment, so the stored value can differ from the
          // value that was assigned.
          Utilities.StripMilliseconds(ref _beginDate);
          OnPropertyChanged(nameof(BeginDate));
          // This runs after the change event, so a type-20 end date is recomputed whenever
          // BeginDate changes through this setter.
          OnBeginDateChanged();
        }
      }
    }
    #endregion

    #region EndDate
    /// <summary>
    /// The value of the <i>EndDate</i> field
    /// </summary>
    /// <remarks>
    /// Type of DBMS field = DateTime
    /// </remarks>
    [DisplayColumn("End Date", 4)]
    public DateTime? EndDate
    {
      get { return _endDate; }
      set
      {
        if (!_endDate.Equals(value))
        {
          OnPropertyChanging(nameof(EndDate),
            _endDate, nameof(_endDate));
          _endDate = value;
          Utilities.StripMilliseconds(ref _endDate);
          OnPropertyChanged(nameof(EndDate));
        }
      }
    }
    #endregion


    #region Private Fields

    /// <summary>
    /// The field names below must match the strings in GetPrimaryKeyMember and the IObjectHelper
    /// indexer.
    /// </summary>
    private Int32 _customDateRangeNo = 0;
    private Int32? _rangeType = null;
    private String _rangeName;
    private DateTime? _beginDate = null;
    private DateTime? _endDate = null;


    #endregion
    #region Construction and overrides
    /// <summary>
    /// Constructor is protected to allow
    /// FetchAll to build a sparsely populated
    /// business object
    /// </summary>
    protected CustomDateRange() { }

    /// <summary>
    /// Constructor
    /// </summary>
    public CustomDateRange(bool startTracking)
      : base(startTracking)
    { }

    /// <summary>
    /// Overload for GetPrimaryKeyValue
    /// </summary>
    public override object GetPrimaryKeyValue()
    {
      return this._customDateRangeNo;
    }

    protected override string GetPrimaryKeyMember()
    {
      // This name must match the indexer case for the key field, because the mapper uses it to
      // reach that field.
      return "_customDateRangeNo";
    }
    #endregion

    #region IObjectHelper Members

    /// <summary>
    /// The mapper reads and writes fields here by field name, skipping the setters. No change
    /// events fire, milliseconds are not removed and OnBeginDateChanged does not run.
    /// </summary>
    object IObjectHelper.this[string memberName]
    {
      get
      {
        switch (memberName)
        {
          case "_customDateRangeNo":
            return this._customDateRangeNo;
          case "_rangeType":
            return this._rangeType;
          case "_rangeName":
            return this._rangeName;
          case "_beginDate":
            return this._beginDate;
          case "_endDate":
            return this._endDate;
          default:
            // An unmapped name throws instead of returning null, so a mapping error shows up at
            // once.
            throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
        }
      }
      set
      {
        // new records must have non-null value otherwise
        // sql update will fail
        bool isLoading = (bool)base.IsLoading;
        // While loading, a null column value is skipped, so the field keeps its default.
        if (value == null && isLoading)
          return;
        switch (memberName)
        {
          case "_customDateRangeNo":
            // Each cast needs the boxed value to be exactly the field's type: a boxed Int64 for
            // the key would throw.
            this._customDateRangeNo = (Int32)value;
            break;
          case "_rangeType":
            this._rangeType = (Int32?)value;
            break;
          case "_rangeName":
            this._rangeName = (String)value;
            break;
          case "_beginDate":
            this._beginDate = (DateTime?)value;
            break;
          case "_endDate":
            this._endDate = (DateTime?)value;
            break;
          default:
            throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
        }
      }
    }
    #endregion

    #region IComparable<CustomDateRange> Members

    public int CompareTo(CustomDateRange other)
    {
      // Ranges are ordered by key alone, not by date. other must not be null.
      return (_customDateRangeNo == other._customDateRangeNo) ? 0
                 : ((_customDateRangeNo > other._customDateRangeNo) ? 1
                 : -1);

    }

    #endregion

    #endregion
    #endregion
  }
}
