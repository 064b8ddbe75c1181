/*
 * A read-only record of one RFID tag's state. The mapping layer fills its fields through the
 * string-keyed IObjectHelper indexer, and RFIDNO serves as both the primary key and the sort
 * order. The hand-written members work only from those fields: TAGTYPE classifies the tag by which
 * identifier is filled in, ToString builds a display label, and SerialIDIsForeignFugitive looks up
 * the tag's serial record and compares its crib with the one given.
 */
using Csla;
using Wilson.ORMapper;
using System.Collections.Generic;
using Csla.WORMapper;
using System;
using System.ComponentModel;
namespace ValviVik.CribMaster.Data
{
    [DataObject(true)]
    [Serializable()]

    public class VRFIDSTATUS : RetrieveBase<VRFIDSTATUS>, IObjectHelper, IComparable<VRFIDSTATUS>
    {


        #region My Code
        /// <summary>
        /// Casts the raw STATUS column straight to RFIDStatus and treats a null status as 0.
        /// Nothing checks the value, so a number with no named RFIDStatus member comes back as an
        /// unnamed enum value.
        /// </summary>
        public RFIDStatus BestGuessRFIDStatus()
        {
            return (RFIDStatus)(STATUS ?? 0);
        }
        /// <summary>
        /// The first non-empty identifier wins, in this order: EMPLOYEEID, CRIBBIN, SERIALID,
        /// ITEMNUMBER. For example, a row with both CRIBBIN and ITEMNUMBER set is reported as
        /// CribBin, not Item. Reordering these tests changes how such rows are classified.
        /// </summary>
        public RFID.TagTypes TAGTYPE
        {
            get
            {
                if (!String.IsNullOrEmpty(EMPLOYEEID)) return ValviVik.CribMaster.Data.RFID.TagTypes.Employee;
                else if (!String.IsNullOrEmpty(CRIBBIN)) return ValviVik.CribMaster.Data.RFID.TagTypes.CribBin;
                else if (!String.IsNullOrEmpty(SERIALID)) return ValviVik.CribMaster.Data.RFID.TagTypes.SerialID;
                else if (!String.IsNullOrEmpty(ITEMNUMBER)) return ValviVik.CribMaster.Data.RFID.TagTypes.Item;
                else return ValviVik.CribMaster.Data.RFID.TagTypes.Unknown;
            }
        }
        /// <summary>
        /// Returns true only when all of these hold: SERIALID is non-empty, ItemSerial.Get finds a
        /// record, that record's Status (null counts as 0) equals 1, its CribBin is non-empty, and
        /// STATION.CribOf maps that bin to a crib other than Crib. Every other case returns false.
        /// Each call does a fresh lookup, so avoid calling it in tight loops.
        /// </summary>
        public bool SerialIDIsForeignFugitive(int Crib)
        {
            bool ret = false;
            // With no serial ID there is nothing to look up, so the method returns false without
            // calling ItemSerial.Get.
            if (!String.IsNullOrEmpty(SERIALID)) 
            { 
                ItemSerial Serial = ItemSerial.Get(this.SERIALID);
                // When no serial record is found, ret stays false; the checks that follow are
                // never evaluated on a null record.
                if(Serial != null)
                    ret = ( Serial.Status.GetValueOrDefault(0) == 1 && !String.IsNullOrEmpty(Serial.CribBin) && STATION.CribOf(Serial.CribBin) != Crib);
            }
            return ret;
        }
        /// <summary>
        /// Builds a space-separated label from whichever fields are filled. A row with nothing
        /// filled returns an empty string. Example: CRIBBIN "A1" and SERIALID "S9" give "CribBin:
        /// A1 Serial ID: S9 ".
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder ret = new System.Text.StringBuilder();
            // CRIBBIN takes precedence, and SERIALIDCRIBBIN is shown only when CRIBBIN is empty,
            // so at most one CribBin entry ever appears.
            if (!String.IsNullOrEmpty(this.CRIBBIN))
            {
                ret.AppendFormat("CribBin: {0} ", this.CRIBBIN);
            }
            else if (!String.IsNullOrEmpty(this.SERIALIDCRIBBIN))
            {
                ret.AppendFormat("CribBin: {0} ", this.SERIALIDCRIBBIN);
            }
            if (!String.IsNullOrEmpty(this.SERIALID))
            {
                ret.AppendFormat("Serial ID: {0} ", this.SERIALID);
            }
            // The item part puts a line break before DESCRIPTION1. A null description formats as
            // an empty string, leaving just the break after the item number.
            if (!String.IsNullOrEmpty(this.ITEMNUMBER))
            {
                ret.AppendFormat("Item: {0}\r\n{1} ", this.ITEMNUMBER, this.DESCRIPTION1);
            }
            if (!String.IsNullOrEmpty(this.EMPLOYEEID))
            {
                ret.AppendFormat("Employee: {0} ", this.EMPLOYEEID);
            }

            return ret.ToString();
        }
        #endregion
        #region Generated Code
        /// <summary>
        /// Each field holds one column value. None has a public setter, so the only way to write
        /// them is through the IObjectHelper indexer, which looks them up by these exact field
        /// names.
        /// </summary>
        private string _rFID;
        private string _eMPLOYEEID;
        private string _iTEMNUMBER;
        private string _sERIALID;
        private short? _cRIB;
        private string _cRIBBIN;
        private string _lASTEMPLOYEE;
        private int? _lASTCRIB;
        private short? _sTATUS;
        private string _sERIALIDCRIBBIN;
        private int? _hOMECRIB;
        private DateTime? _lASTTRANSACTION;
        private int? _rEADCOUNT;
        private int? _sERIALSTATUS;
        /// <summary>
        /// RFIDNO is the only non-nullable key field. GetPrimaryKeyValue and CompareTo both read
        /// it.
        /// </summary>
        private int _rFIDNO;
        private int? _pARENTRFIDNO;
        private string _dESCRIPTION1;
        private string _dESCRIPTION2;
        private string _lASTEMPLOYEENAME;


        #region Properties


        public string RFID
        {
            get { return _rFID; }
        }

        public string EMPLOYEEID
        {
            get { return _eMPLOYEEID; }
        }

        public string ITEMNUMBER
        {
            get { return _iTEMNUMBER; }
        }

        public string SERIALID
        {
            get { return _sERIALID; }
        }

        public short? CRIB
        {
            get { return _cRIB; }
        }

        public string CRIBBIN
        {
            get { return _cRIBBIN; }
        }

        public string LASTEMPLOYEE
        {
            get { return _lASTEMPLOYEE; }
        }

        public int? LASTCRIB
        {
            get { return _lASTCRIB; }
        }

        public short? STATUS
        {
            get { return _sTATUS; }
        }

        public string SERIALIDCRIBBIN
        {
            get { return _sERIALIDCRIBBIN; }
        }

        public int? HOMECRIB
        {
            get { return _hOMECRIB; }
        }

        public DateTime? LASTTRANSACTION
        {
            get { return _lASTTRANSACTION; }
        }

        public int? READCOUNT
        {
            get { return _rEADCOUNT; }
        }

        public int? SERIALSTATUS
        {
            get { return _sERIALSTATUS; }
        }

        /// <summary>
        /// DataObjectField(true, false) marks RFIDNO as the primary key but not an identity column,
        /// for data-binding tools that read these attributes.
        /// </summary>
        [DataObjectField(true, false)]
        public int RFIDNO
        {
            get { return _rFIDNO; }
        }

        public int? PARENTRFIDNO
        {
            get { return _pARENTRFIDNO; }
        }

        public string DESCRIPTION1
        {
            get { return _dESCRIPTION1; }
        }

        public string DESCRIPTION2
        {
            get { return _dESCRIPTION2; }
        }

        public string LASTEMPLOYEENAME
        {
            get { return _lASTEMPLOYEENAME; }
        }

        #endregion

        #region Business Methods


        #endregion

        #region Constructors

        /// <summary>
        /// A protected constructor means code outside this class and its subclasses cannot create
        /// instances with new.
        /// </summary>
        protected VRFIDSTATUS() { } //Prevent direct creation

        #endregion

        #region Data Access

        /// <summary>
        /// Hands the base class the key value. It must read the same field that GetPrimaryKeyMember
        /// names.
        /// </summary>
        public override Object GetPrimaryKeyValue()
        {
            return _rFIDNO;
        }

        /// <summary>
        /// The returned name must match the "_rFIDNO" case in the indexer exactly, since the two
        /// are paired by this string.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_rFIDNO";
        }
        #endregion

        #region IObjectHelper Members
        /// <summary>
        /// Maps each exact, case-sensitive field name to its field. Any name without a case throws,
        /// in both get and set, so a new field needs a case added in both accessors.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_rFID": return _rFID;
                    case "_eMPLOYEEID": return _eMPLOYEEID;
                    case "_iTEMNUMBER": return _iTEMNUMBER;
                    case "_sERIALID": return _sERIALID;
                    case "_cRIB": return _cRIB;
                    case "_cRIBBIN": return _cRIBBIN;
                    case "_lASTEMPLOYEE": return _lASTEMPLOYEE;
                    case "_lASTCRIB": return _lASTCRIB;
                    case "_sTATUS": return _sTATUS;
                    case "_sERIALIDCRIBBIN": return _sERIALIDCRIBBIN;
                    case "_hOMECRIB": return _hOMECRIB;
                    case "_lASTTRANSACTION": return _lASTTRANSACTION;
                    case "_rEADCOUNT": return _rEADCOUNT;
                    case "_sERIALSTATUS": return _sERIALSTATUS;
                    case "_rFIDNO": return _rFIDNO;
                    case "_pARENTRFIDNO": return _pARENTRFIDNO;
                    case "_dESCRIPTION1": return _dESCRIPTION1;
                    case "_dESCRIPTION2": return _dESCRIPTION2;
                    case "_lASTEMPLOYEENAME": return _lASTEMPLOYEENAME;
                    default: throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null that arrives while IsLoading is true is skipped, and the field keeps its
                // default. A null arriving outside loading is assigned, except for "_rFIDNO",
                // where unboxing null to Int32 throws.
                if (value == null && IsLoading) return;
                switch (memberName)
                {
                    case "_rFID": _rFID = (System.String)value; break;
                    case "_eMPLOYEEID": _eMPLOYEEID = (System.String)value; break;
                    case "_iTEMNUMBER": _iTEMNUMBER = (System.String)value; break;
                    case "_sERIALID": _sERIALID = (System.String)value; break;
                    // These casts are unboxing conversions, so the boxed value must be exactly
                    // that type. For example, _cRIB needs a boxed Int16, and a boxed Int32 would
                    // throw InvalidCastException.
                    case "_cRIB": _cRIB = (System.Int16?)value; break;
                    case "_cRIBBIN": _cRIBBIN = (System.String)value; break;
                    case "_lASTEMPLOYEE": _lASTEMPLOYEE = (System.String)value; break;
                    case "_lASTCRIB": _lASTCRIB = (System.Int32?)value; break;
                    case "_sTATUS": _sTATUS = (System.Int16?)value; break;
                    case "_sERIALIDCRIBBIN": _sERIALIDCRIBBIN = (System.String)value; break;
                    case "_hOMECRIB": _hOMECRIB = (System.Int32?)value; break;
                    case "_lASTTRANSACTION": _lASTTRANSACTION = (System.DateTime?)value; break;
                    case "_rEADCOUNT": _rEADCOUNT = (System.Int32?)value; break;
                    case "_sERIALSTATUS": _sERIALSTATUS = (System.Int32?)value; break;
                    case "_rFIDNO": _rFIDNO = (System.Int32)value; break;
                    case "_pARENTRFIDNO": _pARENTRFIDNO = (System.Int32?)value; break;
                    case "_dESCRIPTION1": _dESCRIPTION1 = (System.String)value; break;
                    case "_dESCRIPTION2": _dESCRIPTION2 = (System.String)value; break;
                    case "_lASTEMPLOYEENAME": _lASTEMPLOYEENAME = (System.String)value; break;
                    default: throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName)); ;
                }
            }
        }
        #endregion

        #region IComparable<VRFIDSTATUS> Members
        /// <summary>
        /// Sorts ascending by RFIDNO. Passing a null other throws, because its field is read
        /// directly.
        /// </summary>
        public int CompareTo(VRFIDSTATUS other)
        {
            return _rFIDNO.CompareTo(other._rFIDNO);

        }
        #endregion

        #endregion

    }
}
