/*
 * Maps a reservation status row, a byte key with a text description, to an object. The nested
 * Statuses enum names the byte codes 0 through 5. The class declares a referential-integrity rule
 * between the Reservation table and this one. It exposes the key and the description through
 * internal-setter properties that raise change notifications. It gives field access by
 * backing-field name through IObjectHelper and converts itself into a name/value pair for list
 * building.
 */
using System;

using Wilson.ORMapper;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
	[Serializable]
    [System.ComponentModel.DataObject()]
	public class ReservationStatus : PersistBase<ReservationStatus>,
        INameValueBase<byte, string>, IObjectHelper, IComparable<ReservationStatus>
    {
        /// <summary>
        /// Typed as byte, so a member converts to and from ReservationStatusMember with a plain
        /// cast; a key outside 0 to 5 still casts but matches no named member.
        /// </summary>
        public enum Statuses : byte
        {
            Open = 0,
            Approved = 1,
            Partial = 2,
            Closed = 3,
            Rejected = 4,
            Deferred = 5
        };

        private byte _reservationStatusMember;

        /// <summary>
        /// The instance override below calls this; it passes the related table name, this table's
        /// name and the DRT_IGNOREREF rule to WORMapperBusinessBase.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            WORMapperBusinessBase<Data.ReservationStatus>.IMPLEMENT_RELATEDTABLEEX("Reservation", "ReservationStatus", IntegrityRule.DRT_IGNOREREF);
        }

        override protected void AddReferentialIntegrityRules()
        {
            ReservationStatus.AddClassReferentialIntegrityRules();
        }

        /// <summary>
        /// DataObjectField(true, false) marks the key as primary but not identity, unlike
        /// ReservationHistoryNo, which is both.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.DataObjectField(true, false)]
        public byte ReservationStatusMember
        {
            get
            {
                return this._reservationStatusMember;
            }
            internal set
            {
                // Assigning the current value raises no notification; the backing-field name
                // passed on the next line matches the indexer's key for this field.
                if (this._reservationStatusMember != value)
                {
                    this.OnPropertyChanging("ReservationStatusMember", this._reservationStatusMember, "_reservationStatusMember");
                    this._reservationStatusMember = value;
                    OnPropertyChanged("ReservationStatusMember");
                }
            }
        }

        private string _reservationStatusDesc;

        [System.ComponentModel.ReadOnly(true)]
        public string ReservationStatusDesc
        {
            get
            {
                return this._reservationStatusDesc;
            }
            internal set
            {
                if (this._reservationStatusDesc != value)
                {
                    this.OnPropertyChanging("ReservationStatusDesc", this._reservationStatusDesc, "_reservationStatusDesc");
                    this._reservationStatusDesc = value;
                    OnPropertyChanged("ReservationStatusDesc");
                }
            }
        }

        protected ReservationStatus()
        {
        }

        override public object GetPrimaryKeyValue()
        {
            return this._reservationStatusMember;
        }
        override protected string GetPrimaryKeyMember()
        {
            return "_reservationStatusMember";
        }

        /// <summary>
        /// Only the two backing-field names are recognised, and any other name throws in both get
        /// and set.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_reservationStatusMember":
                        return this._reservationStatusMember;
                    case "_reservationStatusDesc":
                        return this._reservationStatusDesc;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // While loading, a null leaves the field unchanged, so on a fresh object the
                // description stays null and the key stays 0.
                if (value == null && this.IsLoading) return;
                switch (memberName)
                {
                    case "_reservationStatusMember":
                        // This unboxing cast requires a boxed byte exactly and skips the change
                        // notifications that the property setter raises.
                        this._reservationStatusMember = (byte)value;
                        break;
                    case "_reservationStatusDesc":
                        this._reservationStatusDesc = (string)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        /// <summary>
        /// Pairs the byte key with the description, for example key 2 with its description text, so
        /// the status can be added to a NameValueListBase&lt;byte, string&gt;.
        /// </summary>
        public NameValueListBase<byte, string>.NameValuePair ToNameValuePair()
        {
            return new NameValueListBase<byte, string>.NameValuePair(this._reservationStatusMember, this._reservationStatusDesc);
        }

        /// <summary>
        /// Orders by the byte key alone, so sorting places statuses in ascending code order from 0
        /// upward.
        /// </summary>
        public int CompareTo(ReservationStatus other)
        {
            if (this._reservationStatusMember == other._reservationStatusMember) return 0;
            if (this._reservationStatusMember > other._reservationStatusMember) return 1;
            return -1;
        }
    }
}
