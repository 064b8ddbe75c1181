/*
 * Represents a work-order status row with a byte number and a description. It can turn itself into
 * a short-keyed name/value pair for lists. The Statuses enum names the numbers 0 to 8. The setters
 * are internal, fields are filled through the IObjectHelper indexer, and CompareTo orders rows by
 * number.
 */
using System;
using Wilson.ORMapper;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable(), System.ComponentModel.DataObject(true)]
    public class WOStatus : PersistBase<WOStatus>, INameValueBase<short, string>, IObjectHelper, IComparable<WOStatus>
    {
        /// <summary>
        /// Max shares the value 8 with Requested, so it marks the highest defined status.
        /// Converting 8 to text may yield either name.
        /// </summary>
        public enum Statuses
        {
            Open = 0,
            Assigned = 1,
            Scheduled = 2,
            Deferred = 3,
            PartsNeeded = 4,
            Closed = 5,
            Offsite = 6,
            Rejected = 7,
            Requested = 8,
            Max = 8
        }

        #region Attributes

        private byte _wOStatusNo;
        private string _wOStatusDescription;

        #endregion

        /// <summary>
        /// Widens the byte key to short for the pair, e.g. status 5 becomes (short)5 paired with
        /// its description.
        /// </summary>
        public NameValueListBase<short, string>.NameValuePair ToNameValuePair()
        {
            return new NameValueListBase<short, string>.NameValuePair((short)_wOStatusNo, _wOStatusDescription);
        }
        /// <summary>
        /// Declares one related-table rule, marked DRT_REQUIRED, on the WOStatusNo column of WO.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            IMPLEMENT_RELATEDTABLEEX("WO", "WOStatusNo", IntegrityRule.DRT_REQUIRED);
        }

        protected override void AddReferentialIntegrityRules()
        {
            WOStatus.AddClassReferentialIntegrityRules();
        }

        #region Properties

        [System.ComponentModel.DataObjectField(true, false)]
        [System.ComponentModel.ReadOnly(true)]
        public byte WOStatusNo
        {
            get
            {
                return this._wOStatusNo;
            }
            internal set
            {
                // An unchanged value returns early. Otherwise the old value is handed to
                // OnPropertyChanging before the assignment.
                if (this._wOStatusNo != value)
                {
                    OnPropertyChanging("WOStatusNo", this._wOStatusNo, "_wOStatusNo");
                    this._wOStatusNo = value;

                    PropertyHasChanged("WOStatusNo");
                }
            }
        }

        [System.ComponentModel.ReadOnly(true)]
        public string WOStatusDescription
        {
            get
            {
                return this._wOStatusDescription;
            }
            internal set
            {
                if (this._wOStatusDescription != value)
                {
                    OnPropertyChanging("WOStatusDescription", this._wOStatusDescription, "_wOStatusDescription");
                    this._wOStatusDescription = value;

                    PropertyHasChanged("WOStatusDescription");
                }
            }
        }

        #endregion

        #region Constructors

        protected WOStatus()
        {
        }

        #endregion

        public override object GetPrimaryKeyValue()
        {
            return this._wOStatusNo;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_wOStatusNo";
        }

        #region IObjectHelper Members

        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_wOStatusNo":
                        return this._wOStatusNo;
                    case "_wOStatusDescription":
                        return this._wOStatusDescription;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null during loading leaves the field untouched. The (byte) cast needs a boxed
                // byte exactly, so a boxed int throws InvalidCastException, and a null outside
                // loading throws as well.
                if (value == null && this.IsLoading)
                    return;

                switch (memberName)
                {
                    case "_wOStatusNo":
                        this._wOStatusNo = (byte)value;
                        break;
                    case "_wOStatusDescription":
                        this._wOStatusDescription = (string)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by status number, e.g. 2 against 5 yields -1.
        /// </summary>
        public int CompareTo(WOStatus other)
        {
            // default to the primary key
            return this._wOStatusNo == other._wOStatusNo ? 0 :
                this._wOStatusNo > other._wOStatusNo ? 1 : -1;
        }

        #endregion

	}
}
