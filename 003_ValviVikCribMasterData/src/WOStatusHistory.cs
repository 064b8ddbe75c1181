/*
 * Holds one entry of a work order's status history: the status number, when it was set, and the
 * employee id and name, keyed by WOStatusHistoryNo. Every property has either an internal setter
 * or none, so outside the assembly an entry is read-only. Its data comes in through the
 * IObjectHelper indexer or through code in the same assembly. No validation rules, lookups or
 * creation defaults are declared here.
 */
using System;
using Wilson.ORMapper;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.WORMapper;
using Csla.Validation;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;

namespace ValviVik.CribMaster.Data
{
    [Serializable(), System.ComponentModel.DataObject(true)]
    public class WOStatusHistory : PersistBase<WOStatusHistory>, IObjectHelper, IComparable<WOStatusHistory>
    {
        #region Attributes

        private int _wOStatusHistoryNo;
        private int? _wONo;
        private DateTime? _wOStatusDate;
        /// <summary>
        /// Nullable byte: it uses the same byte range as WOStatus.WOStatusNo but can also hold no
        /// status.
        /// </summary>
        private byte? _wOStatusNo;
        private string _wOEmployeeID;
        /// <summary>
        /// Written only through the indexer, since WOEmployeeName has no setter.
        /// </summary>
        private string _wOEmployeeName;

        #endregion

        #region Properties
        /// <summary>
        /// Primary key and identity per the DataObjectField flags, and the value GetPrimaryKeyValue
        /// returns.
        /// </summary>
        [System.ComponentModel.DataObjectField(true, true)]
        [System.ComponentModel.ReadOnly(true)]
        public int WOStatusHistoryNo
        {
            get
            {
                return this._wOStatusHistoryNo;
            }
            internal set
            {
                if (this._wOStatusHistoryNo != value)
                {
                    OnPropertyChanging("WOStatusHistoryNo", this._wOStatusHistoryNo, "_wOStatusHistoryNo");
                    this._wOStatusHistoryNo = value;

                    PropertyHasChanged("WOStatusHistoryNo");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int? WONo
        {
            get
            {
                return this._wONo;
            }
            internal set
            {
                if (!Nullable<int>.Equals(this._wONo, value))
                {
                    OnPropertyChanging("WONo", this._wONo, "_wONo");
                    this._wONo = value;

                    PropertyHasChanged("WONo");
                }
            }
        }

        [DisplayColumn("Date", 1)]
        [System.ComponentModel.ReadOnly(true)]
        public DateTime? WOStatusDate
        {
            get
            {
                return this._wOStatusDate;
            }
            internal set
            {
                // The change test sees the raw value. Utilities.StripMilliseconds then adjusts the
                // stored field in place before PropertyHasChanged, so notifications carry the
                // adjusted value.
                if (!Nullable<DateTime>.Equals(this._wOStatusDate, value))
                {
                    OnPropertyChanging("WOStatusDate", this._wOStatusDate, "_wOStatusDate");
                    this._wOStatusDate = value;
                    Utilities.StripMilliseconds(ref this._wOStatusDate);
                    PropertyHasChanged("WOStatusDate");
                }
            }
        }

        [DisplayColumn("Status", 0)]
        [System.ComponentModel.ReadOnly(true)]
        public byte? WOStatusNo
        {
            get
            {
                return this._wOStatusNo;
            }
            internal set
            {
                // Nullable<byte>.Equals treats two nulls as equal, so clearing an already empty
                // status raises no events.
                if (!Nullable<byte>.Equals(this._wOStatusNo, value))
                {
                    OnPropertyChanging("WOStatusNo", this._wOStatusNo, "_wOStatusNo");
                    this._wOStatusNo = value;

                    PropertyHasChanged("WOStatusNo");
                }
            }
        }

        [DisplayColumn("Employee", 2)]
        [System.ComponentModel.ReadOnly(true)]
        public string WOEmployeeID
        {
            get
            {
                return this._wOEmployeeID;
            }
            internal set
            {
                if (this._wOEmployeeID != value)
                {
                    OnPropertyChanging("WOEmployeeID", this._wOEmployeeID, "_wOEmployeeID");
                    this._wOEmployeeID = value;

                    PropertyHasChanged("WOEmployeeID");
                }
            }
        }

        [DisplayColumn("Name", 3)]
        public string WOEmployeeName
        {
            get
            {
                return this._wOEmployeeName;
            }
        }
        #endregion

        #region Constructors

        protected WOStatusHistory()
        {
        }

        /// <summary>
        /// Passes startTracking to the base. The protected constructor does not.
        /// </summary>
        public WOStatusHistory(bool startTracking)
            : base(startTracking)
        {
        }

        #endregion

        public override object GetPrimaryKeyValue()
        {
            return this._wOStatusHistoryNo;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_wOStatusHistoryNo";
        }

        #region IObjectHelper Members

        /// <summary>
        /// Names must match the private fields exactly, and GetPrimaryKeyMember returns one of
        /// them. An unknown name throws.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_wOStatusHistoryNo":
                        return this._wOStatusHistoryNo;
                    case "_wONo":
                        return this._wONo;
                    case "_wOStatusDate":
                        return this._wOStatusDate;
                    case "_wOStatusNo":
                        return this._wOStatusNo;
                    case "_wOEmployeeID":
                        return this._wOEmployeeID;
                    case "_wOEmployeeName":
                        return this._wOEmployeeName;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // During loading, nulls are skipped. Outside loading, a null for
                // _wOStatusHistoryNo fails the (int) unboxing. _wOStatusNo needs a boxed byte or
                // null, so a boxed int throws InvalidCastException.
                if (value == null && this.IsLoading)
                    return;

                switch (memberName)
                {
                    case "_wOStatusHistoryNo":
                        this._wOStatusHistoryNo = (int)value;
                        break;
                    case "_wONo":
                        this._wONo = (int?)value;
                        break;
                    case "_wOStatusDate":
                        this._wOStatusDate = (DateTime?)value;
                        break;
                    case "_wOStatusNo":
                        this._wOStatusNo = (byte?)value;
                        break;
                    case "_wOEmployeeID":
                        this._wOEmployeeID = (string)value;
                        break;
                    case "_wOEmployeeName":
                        this._wOEmployeeName = (string)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by history number, e.g. 7 against 3 yields 1, and equal numbers give 0.
        /// </summary>
        public int CompareTo(WOStatusHistory other)
        {
            // default to the primary key
            return this._wOStatusHistoryNo == other._wOStatusHistoryNo ? 0 :
                this._wOStatusHistoryNo > other._wOStatusHistoryNo ? 1 : -1;
        }

        #endregion
    }
}
