/*
 * Stores one statistics record: a date, a type code, a decimal value and an optional crib, bin
 * count, bin name and item number, keyed by StatisticsID. Property setters raise change
 * notifications only when the value really changes. The IObjectHelper indexer moves values between
 * fields and storage by field name. Records sort by StatisticsID, ascending by default and through
 * CompareTo.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;
using Csla;
using Csla.Security;
using Csla.WORMapper;
using static Csla.WORMapper.Cfg;
using Csla.WORMapper.Validation;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Csla.Data;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Permission attributes: Add takes no role, Delete names the writeCribMaster role, and View is
    /// declared twice with a null role.
    /// </summary>
    [Serializable()]
    [DataObject]
    [DefaultSort("STATISTICSID", DefaultSortType.Ascending)]
    [Permission(PermissionType.Add)]
    [Permission(PermissionType.Delete, "writeCribMaster")]
    [Permission(PermissionType.View, (string)null)]
    [Permission(PermissionType.View, (string)null)]
    public class CribStatistics : PersistBase<CribStatistics>, IObjectHelper, IComparable<CribStatistics>
    {
        /// <summary>
        /// Key field; StatisticsDate is the first display column and this id is the last.
        /// </summary>
        private int _statisticsID;
        private int? _statisticsType;
        private int? _crib;
        private int? _binCount;
        private DateTime? _statisticsDate;
        private decimal? _statisticsValue;
        private string _cribBin;
        private string _itemNumber;

        #region Presentation Properties

        /// <summary>
        /// Key column marked as identity, shown read-only. Its internal setter raises events only
        /// on a real change.
        /// </summary>
        [ReadOnly(true)]
        [DisplayColumn("No.", 6)]
        [DataObjectField(true, true)]
        public int StatisticsID
        {
            get
            {
                return _statisticsID;
            }
            internal set
            {
                if (!(_statisticsID == value))
                {
                    this.OnPropertyChanging("StatisticsID", _statisticsID, "_statisticsID");
                    _statisticsID = value;
                    OnPropertyChanged("StatisticsID");
                }
            }
        }

        [DisplayColumn("Type", 4)]
        public int? StatisticsType
        {
            get
            {
                return _statisticsType;
            }
            set
            {
                // Comparing both the coalesced value and HasValue catches null to 0 and 0 to null
                // as changes, although both coalesce to 0.
                if ((this._statisticsType ?? default(int)) != (value ?? default(int)) || this._statisticsType.HasValue != value.HasValue)
                {
                    this.OnPropertyChanging("StatisticsType", _statisticsType, "_statisticsType");
                    _statisticsType = value;
                    OnPropertyChanged("StatisticsType");
                }
            }
        }

        public int? Crib
        {
            get
            {
                return _crib;
            }
            set
            {
                if ((this._crib ?? default(int)) != (value ?? default(int)) || this._crib.HasValue != value.HasValue)
                {
                    this.OnPropertyChanging("Crib", _crib, "_crib");
                    _crib = value;
                    OnPropertyChanged("Crib");
                }
            }
        }

        [DisplayColumn("# of bins", 1)]
        public int? BinCount
        {
            get
            {
                return _binCount;
            }
            set
            {
                if ((this._binCount ?? default(int)) != (value ?? default(int)) || this._binCount.HasValue != value.HasValue)
                {
                    this.OnPropertyChanging("BinCount", _binCount, "_binCount");
                    _binCount = value;
                    OnPropertyChanged("BinCount");
                }
            }
        }

        [DisplayColumn("Date", 0)]
        public DateTime? StatisticsDate
        {
            get
            {
                return _statisticsDate;
            }
            set
            {
                // Null-ness is compared first, and values only when the old one is set. So null to
                // null is no change, while null to a date, or a date to null, is.
                if (this._statisticsDate.HasValue != value.HasValue || 
                    (this._statisticsDate.HasValue && (this._statisticsDate ?? default(DateTime)) != (value ?? default(DateTime))))
                {
                    this.OnPropertyChanging("StatisticsDate", _statisticsDate, "_statisticsDate");
                    _statisticsDate = value;
                    // The new value goes by ref to Util.Utilities.StripMilliseconds after
                    // assignment and before the change event, so listeners see the adjusted value.
                    Util.Utilities.StripMilliseconds(ref _statisticsDate);
                    OnPropertyChanged("StatisticsDate");
                }
            }
        }

        [DisplayColumn("Value", 5)]
        public decimal? StatisticsValue
        {
            get
            {
                return _statisticsValue;
            }
            set
            {
                // Decimal equality ignores scale, so replacing 1.00 with 1.0 raises no change.
                if ((this._statisticsValue ?? default(decimal)) != (value ?? default(decimal)) || this._statisticsValue.HasValue != value.HasValue)
                {
                    this.OnPropertyChanging("StatisticsValue", _statisticsValue, "_statisticsValue");
                    _statisticsValue = value;
                    OnPropertyChanged("StatisticsValue");
                }
            }
        }

        [DisplayColumn("Crib/Bin", 2)]
        public string CribBin
        {
            get
            {
                return _cribBin;
            }
            set
            {
                // Plain string equality is ordinal and case-sensitive, so "a" to "A" counts as a
                // change; null to empty also counts.
                if (_cribBin != value)
                {
                    this.OnPropertyChanging("CribBin", _cribBin, "_cribBin");
                    _cribBin = value;
                    OnPropertyChanged("CribBin");
                }
            }
        }

        [DisplayColumn("Item Number", 3)]
        public string ItemNumber
        {
            get
            {
                return _itemNumber;
            }
            set
            {
                if (_itemNumber != value)
                {
                    this.OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
                    _itemNumber = value;
                    OnPropertyChanged("ItemNumber");
                }
            }
        }

        #endregion

        #region Constructors
        protected CribStatistics() { }
        /// <summary>
        /// startTracking is passed on to PersistBase unchanged.
        /// </summary>
        public CribStatistics(bool startTracking)
            : base(startTracking)
        { }
        #endregion

        #region IObjectHelper
        public override object GetPrimaryKeyValue()
        {
            return _statisticsID;
        }

        /// <summary>
        /// This field name must match the key case in the indexer below.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_statisticsID";
        }

        /// <summary>
        /// Maps storage field names to fields; an unknown name throws in both get and set.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_statisticsID":
                        return _statisticsID;
                    case "_statisticsType":
                        return _statisticsType;
                    case "_crib":
                        return _crib;
                    case "_binCount":
                        return _binCount;
                    case "_statisticsDate":
                        return _statisticsDate;
                    case "_statisticsValue":
                        return _statisticsValue;
                    case "_cribBin":
                        return _cribBin;
                    case "_itemNumber":
                        return _itemNumber;
                    default:
                        throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // During loading a null leaves the field unchanged, which keeps the int cast of
                // _statisticsID from failing on a null.
                if (value == null && base.IsLoading)
                    return;

                switch (memberName)
                {
                    case "_statisticsID":
                        // Indexer writes bypass the property setters, so no change events fire and
                        // StatisticsDate is stored without the millisecond adjustment.
                        _statisticsID = (int)value;
                        break;
                    case "_statisticsType":
                        _statisticsType = (int?)value;
                        break;
                    case "_crib":
                        _crib = (int?)value;
                        break;
                    case "_binCount":
                        _binCount = (int?)value;
                        break;
                    case "_statisticsDate":
                        _statisticsDate = (DateTime?)value;
                        break;
                    case "_statisticsValue":
                        _statisticsValue = (decimal?)value;
                        break;
                    case "_cribBin":
                        _cribBin = (string)value;
                        break;
                    case "_itemNumber":
                        _itemNumber = (string)value;
                        break;
                    default:
                        throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        #endregion


        #region IComparable<CribStatistics>

        /// <summary>
        /// Orders by StatisticsID alone; equal ids compare as 0, and a null argument throws.
        /// </summary>
        public int CompareTo(CribStatistics other)
        {
            return this._statisticsID == other._statisticsID ? 0 : this._statisticsID > other._statisticsID ? 1 : -1;
        }

        #endregion
    }
}
