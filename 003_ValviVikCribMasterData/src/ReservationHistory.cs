/*
 * Maps one reservation status history row to an object keyed by ReservationHistoryNo. Public
 * properties are read-only outside the assembly, and their internal setters call
 * OnPropertyChanging with the old value and the backing-field name before the write, then
 * OnPropertyChanged after it. The IObjectHelper indexer reads and writes the same fields by those
 * backing-field names, the same strings that GetPrimaryKeyMember returns. It writes without
 * raising either notification. CompareTo orders records by history number alone.
 */
using System;

using Wilson.ORMapper;

using ValviVik.CribMaster.Data.Util;

using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [System.ComponentModel.DataObject]
    public partial class ReservationHistory : PersistBase<ReservationHistory>
        , IObjectHelper, IComparable<ReservationHistory>
    {
        /// <summary>
        /// Primary key, returned boxed by GetPrimaryKeyValue; DataObjectField(true, true) on its
        /// property marks it as both key and identity.
        /// </summary>
        private int _reservationHistoryNo;
        
        /// <summary>
        /// The nullable fields start as null and stay null when the indexer receives a null while
        /// IsLoading is true.
        /// </summary>
        private int? _reservationNo;

        private string _reservationEmployeeId;

        private DateTime? _reservationStatusDate;

        private byte? _reservationStatusNo;

        /// <summary>
        /// Its property has no setter, so the indexer is the only code here that assigns this
        /// field.
        /// </summary>
        private string _reservationEmployeeName;

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("No.", 4)]
        [System.ComponentModel.DataObjectField(true, true)]
        public int ReservationHistoryNo
        {
            get
            {
                return this._reservationHistoryNo;
            }
            internal set
            {
                // The equality check means that assigning the current value raises neither
                // notification; the third argument names the backing field, which matches the
                // indexer's keys.
                if (this._reservationHistoryNo != value)
                {
                    this.OnPropertyChanging("ReservationHistoryNo", this._reservationHistoryNo, "_reservationHistoryNo");
                    this._reservationHistoryNo = value;
                    this.OnPropertyChanged("ReservationHistoryNo");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int? ReservationNo
        {
            get
            {
                return this._reservationNo;
            }
            internal set
            {
                // This is a lifted nullable comparison: null to 5 counts as a change, but null to
                // null does not.
                if (this._reservationNo != value)
                {
                    OnPropertyChanging("ReservationNo", this._reservationNo, "_reservationNo");
                    this._reservationNo = value;
                    this.OnPropertyChanged("ReservationNo");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Employee ID", 2)]
        public string ReservationEmployeeId
        {
            get
            {
                return this._reservationEmployeeId;
            }
            internal set
            {
                if (this._reservationEmployeeId != value)
                {
                    OnPropertyChanging("ReservationEmployeeId", this._reservationEmployeeId, "_reservationEmployeeId");
                    this._reservationEmployeeId = value;
                    OnPropertyChanged("ReservationEmployeeId");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Date", 1)]
        public DateTime? ReservationStatusDate
        {
            get
            {
                return this._reservationStatusDate;
            }
            internal set
            {
                if (this._reservationStatusDate != value)
                {
                    OnPropertyChanging("ReservationStatusDate", this._reservationStatusDate, "_reservationStatusDate");
                    this._reservationStatusDate = value;
                    // The field is passed by ref so the utility can adjust the stored value in
                    // place after the raw assignment, and OnPropertyChanged runs only after that
                    // adjustment. The inequality check above compares the stored, already adjusted
                    // value with the incoming raw one.
                    Utilities.StripMilliseconds(ref _reservationStatusDate);
                    OnPropertyChanged("ReservationStatusDate");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Status", 0)]
        public byte? ReservationStatusNo
        {
            get
            {
                return this._reservationStatusNo;
            }
            internal set
            {
                if (this._reservationStatusNo != value)
                {
                    OnPropertyChanging("ReservationStatusNo", this._reservationStatusNo, "_reservationStatusNo");
                    this._reservationStatusNo = value;
                    OnPropertyChanged("ReservationStatusNo");
                }
            }
        }

        [DisplayColumn("Name", 3)]
        public string ReservationEmployeeName
        {
            get
            {
                return this._reservationEmployeeName;
            }
        }

        /// <summary>
        /// Public construction goes through the startTracking overload, which hands the flag to
        /// PersistBase.
        /// </summary>
        protected ReservationHistory()
        {
        }

        public ReservationHistory(bool startTracking)
            : base(startTracking)
        {
        }

        override public object GetPrimaryKeyValue()
        {
            return this._reservationHistoryNo;
        }
        override protected string GetPrimaryKeyMember()
        {
            return "_reservationHistoryNo";
        }

        /// <summary>
        /// Gives field access by backing-field name; in both get and set, an unrecognised name
        /// throws instead of being ignored.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_reservationHistoryNo":
                        return this._reservationHistoryNo;
                    case "_reservationNo":
                        return _reservationNo;
                    case "_reservationEmployeeId":
                        return _reservationEmployeeId;
                    case "_reservationStatusDate":
                        return _reservationStatusDate;
                    case "_reservationStatusNo":
                        return _reservationStatusNo;
                    case "_reservationEmployeeName":
                        return _reservationEmployeeName;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // While IsLoading is true, a null is dropped and the field keeps what it holds: on
                // a fresh object a nullable field stays null and the int key stays 0.
                if (value == null && this.IsLoading) return;
                switch (memberName)
                {
                    case "_reservationHistoryNo":
                        // These are direct unboxing casts, so value must already be the field's
                        // exact type, and the write bypasses both change notifications.
                        this._reservationHistoryNo = (int)value;
                        break;
                    case "_reservationNo":
                        this._reservationNo = (int?)value;
                        break;
                    case "_reservationEmployeeId":
                        this._reservationEmployeeId = (string)value;
                        break;
                    case "_reservationStatusDate":
                        this._reservationStatusDate = (DateTime?)value;
                        break;
                    case "_reservationStatusNo":
                        this._reservationStatusNo = (byte?)value;
                        break;
                    case "_reservationEmployeeName":
                        this._reservationEmployeeName = (string)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        /// <summary>
        /// Compares history numbers only: a record numbered 5 against one numbered 9 returns -1,
        /// and equal numbers return 0 whatever the other fields hold.
        /// </summary>
        public int CompareTo(ReservationHistory other)
        {
            if (this._reservationHistoryNo == other._reservationHistoryNo) return 0;
            if (this._reservationHistoryNo > other._reservationHistoryNo) return 1;
            return -1;
        }
    }
}
