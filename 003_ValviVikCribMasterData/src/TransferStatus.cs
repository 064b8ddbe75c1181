/*
 * Maps a read-only transfer status lookup row, an integer number paired with a description, for
 * use in CSLA name-value lists. The mapper fills fields through the IObjectHelper indexer by
 * backing-field name, the same names given to OnPropertyChanging and GetPrimaryKeyMember. Records
 * sort by number, and the nested TransferStatusValues enum names seven states numbered 0 to 6.
 */
using System;
using Csla.WORMapper;
using Wilson.ORMapper;
using System.ComponentModel;             // Needed for DataObjectMethodAttribute and other References

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataObject(true)]
    public class TransferStatus : PersistBase<TransferStatus>, INameValueBase<int, string>, IObjectHelper, IComparable<TransferStatus>
    {
        private int _transferStatusNo;
        private string _transferStatusDescription;
        #region Business Methods...
        #region Interface Implementations...
        /// <summary>
        /// Pairs the status number as the key with its description as the value.
        /// </summary>
        public Csla.NameValueListBase<int, string>.NameValuePair ToNameValuePair()
        {
            return new Csla.NameValueListBase<int, string>.NameValuePair(_transferStatusNo, _transferStatusDescription);
        }
        #endregion

        #region Inherits from PersistBase
        /// <summary>
        /// Primary key but not an identity column; the setter is internal, and ReadOnly(true) shows
        /// the property as non-editable in designers.
        /// </summary>
        [DataObjectField(true, false)]
        [System.ComponentModel.ReadOnly(true)]
        public int TransferStatusNo
        {
            get { return _transferStatusNo; }
            internal set
            {
                // int.Equals compares by value, so assigning the current number raises no change
                // events.
                if (!_transferStatusNo.Equals(value))
                {
                    OnPropertyChanging("TransferStatusNo", _transferStatusNo, "_transferStatusNo");
                    _transferStatusNo = value;
                    OnPropertyChanged("TransferStatusNo");
                }
            }
        }
        [System.ComponentModel.ReadOnly(true)]
        public string TransferStatusDescription
        {
            get { return _transferStatusDescription; }
            internal set
            {
                if (!string.Equals(_transferStatusDescription, value))
                {
                    OnPropertyChanging("TransferStatusDescription", _transferStatusDescription, "_transferStatusDescription");
                    _transferStatusDescription = value;
                    OnPropertyChanged("TransferStatusDescription");
                }
            }
        }

        #endregion

        #region Constructors...
        protected TransferStatus() { }
        #endregion

        #region Return Primary Key & Table Name...
        public override object GetPrimaryKeyValue()
        {
            // Returned boxed as object; a new instance reports 0 until a number is loaded or set.
            return _transferStatusNo;
        }
        protected override string GetPrimaryKeyMember() { return "_transferStatusNo"; }
        #endregion
        #region IObjectHelper Implementation...
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_transferStatusNo":
                        return _transferStatusNo;
                    case "_transferStatusDescription":
                        return _transferStatusDescription;
                    default: throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null during loading is skipped, which leaves the number at 0 on a new
                // instance. Outside loading, a null for _transferStatusNo throws when it is
                // unboxed.
                if (value == null && IsLoading) return;
                switch (memberName)
                {
                    case "_transferStatusNo":
                        // Requires a boxed int; a boxed short or long would throw
                        // InvalidCastException.
                        _transferStatusNo = (int)value;
                        break;
                    case "_transferStatusDescription":
                        _transferStatusDescription = (string)value;
                        break;
                    default: throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        #endregion
        #endregion
        #region IComparable Implementation...
        public int CompareTo(TransferStatus other)
        {
            // Returns -1, 0 or 1 by direct comparison rather than by subtraction, so int.MinValue
            // against 1 compares without overflow; other must not be null.
            return _transferStatusNo == other._transferStatusNo ? 0 : _transferStatusNo > other._transferStatusNo ? 1 : -1;
        }
        #endregion
        /// <summary>
        /// Defintion of transfer statis values
        /// </summary>
        public enum TransferStatusValues
        {
            /// <summary>
            /// TransferTotal row state = Open
            /// </summary>
            Open = 0,
            /// <summary>
            /// TransferTotal row state = InTransit
            /// </summary>
            InTransit = 1,
            /// <summary>
            /// TransferTotal row state = Approved
            /// </summary>
            Approved = 2,
            /// <summary>
            /// TransferTotal row state = OffSite
            /// </summary>
            OffSite = 3,
            /// <summary>
            /// TransferTotal row state = Complete
            /// </summary>
            Complete=4,
            /// <summary>
            /// TransferTotal row state = Cancelled
            /// </summary>
            Cancelled = 5,
            /// <summary>
            /// TransferTotal row state = Delete
            /// </summary>
            Delete=6,
        }
    }
}
