/*
 * Five persisted RFID record types derive from PersistBase: tag activity, transactions, count
 * sessions, count details and last-seen history. Each type follows the same pattern. Every
 * property wraps a private field; when the incoming value differs, the setter calls
 * OnPropertyChanging with the property name, old value and field name, assigns, then calls
 * OnPropertyChanged. An explicit IObjectHelper indexer reads and writes the same fields by their
 * field-name strings, without those notifications, and GetPrimaryKeyMember returns one of those
 * strings. CompareTo orders instances by their integer key alone.
 */
using System;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Data;
using System.ComponentModel;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
    // Data for a single read of an RFID tag at a crib
    [Serializable][DataObject(true)]
    public class RFIDACTIVITY : PersistBase<RFIDACTIVITY>, IObjectHelper, IComparable<RFIDACTIVITY>
    {
        /// <summary>
        /// DataObjectField(true, true) flags this as primary key and identity for
        /// System.ComponentModel data binding, and ReadOnly(true) marks it read-only to designers.
        /// The internal setter keeps code outside this assembly from assigning it. Assigning 7 over
        /// a stored 7 raises neither notification.
        /// </summary>
        private Int32       _rFIDActivityNo;  [DataObjectField(true, true)][ReadOnly(true)]    public Int32  RFIDActivityNo { get { return _rFIDActivityNo; } internal set { if (_rFIDActivityNo != value) { OnPropertyChanging("RFIDActivityNo", _rFIDActivityNo, "_rFIDActivityNo"); _rFIDActivityNo = value; OnPropertyChanged("RFIDActivityNo"); } } }
        /// <summary>
        /// Nullable, unlike the other two fields here. It shares its name and Int32 type with the
        /// RFIDTRANS key. Every setter in this class is internal.
        /// </summary>
        private Int32?      _rFIDTransNo;     [ReadOnly(true)]    public Int32? RFIDTransNo     { get { return _rFIDTransNo; } internal set { if (_rFIDTransNo != value) { OnPropertyChanging("RFIDTransNo", _rFIDTransNo, "_rFIDTransNo"); _rFIDTransNo = value; OnPropertyChanged("RFIDTransNo"); } } }
        /// <summary>
        /// String != compares content, so assigning an equal string from another source raises no
        /// notifications.
        /// </summary>
        private String      _rFID;            [ReadOnly(true)]    public String RFID            { get { return _rFID; } internal set { if (_rFID != value) { OnPropertyChanging("RFID", _rFID, "_rFID"); _rFID = value; OnPropertyChanged("RFID"); } } }

        /// <summary>
        /// The parameterless constructor is protected. Code outside the class hierarchy must use
        /// the bool overload, which hands startTracking to PersistBase.
        /// </summary>
        protected RFIDACTIVITY() {}
        public RFIDACTIVITY(bool startTracking) : base(startTracking) {}

        /// <summary>
        /// Returns the key boxed as object. The string from GetPrimaryKeyMember must match a case
        /// in the indexer below, or any lookup of the key through that indexer throws.
        /// </summary>
        public override object GetPrimaryKeyValue() { return _rFIDActivityNo; }
        protected override string GetPrimaryKeyMember() { return "_rFIDActivityNo"; }

        #region IObjectHelper Members

        /// <summary>
        /// The keys are the private field names, not the property names: "_rFID" resolves, while
        /// "RFID" falls through and throws.
        /// </summary>
        object IObjectHelper. this [ string memberName ] 
        { 
            get {
                switch ( memberName )
                {
                    case "_rFIDActivityNo": return _rFIDActivityNo; 
                    case "_rFIDTransNo":    return _rFIDTransNo; 
                    case "_rFID":           return _rFID; 
                }
                // Reached only when no case matched, because every case returns. The message
                // carries the unknown member name.
                throw new Exception("Mapping: IObjectHelper Get is missing member case " + memberName); 
            }
            set {
                // While IsLoading is true, a null is dropped and the field keeps its current value
                // (0 or null on a fresh object). Outside loading, a null reaching the Int32 cast
                // throws NullReferenceException, while the nullable and string cases store null.
                if ( value == null && IsLoading ) return;
                switch ( memberName ) 
				{
                    // Unboxing requires a boxed Int32 exactly: a boxed Int64 or Int16 throws
                    // InvalidCastException rather than converting. These writes bypass the
                    // property setters, so no change notifications fire.
                    case "_rFIDActivityNo": _rFIDActivityNo = (Int32)value; break;
                    case "_rFIDTransNo":    _rFIDTransNo = (Int32?)value; break;
                    case "_rFID":           _rFID = (String)value; break;
                    default:                    throw new Exception("Mapping: IObjectHelper Set is missing member case " + memberName); 
                }
            }
        }

        #endregion

        // IComparable<T> members
        public int CompareTo(RFIDACTIVITY other) 
        {
            // Orders by key only, so two rows with equal keys compare 0 whatever their other
            // fields hold. Comparing instead of subtracting avoids overflow: keys Int32.MinValue
            // and 1 give -1, where subtraction would wrap to a positive result. A null other
            // throws NullReferenceException.
            return (( _rFIDActivityNo == other._rFIDActivityNo ) ? 0 : ( _rFIDActivityNo  > other._rFIDActivityNo ? 1 : -1 )); 
        }

    }

    // Monitoring response data of an RFID tag during a count session
    [Serializable][DataObject(true)]
    public class RFIDCountDetail : PersistBase<RFIDCountDetail>, IObjectHelper, IComparable<RFIDCountDetail>
    {
        /// <summary>
        /// Same key pattern as the other classes: internal setter, primary-key and identity flags,
        /// and notifications only on a real change.
        /// </summary>
        private Int32     _rFIDCountDetailNo;     [DataObjectField(true, true)][ReadOnly(true)]   public Int32 RFIDCountDetailNo { get { return _rFIDCountDetailNo; } internal set { if (_rFIDCountDetailNo != value) { OnPropertyChanging("RFIDCountDetailNo", _rFIDCountDetailNo, "_rFIDCountDetailNo"); _rFIDCountDetailNo = value; OnPropertyChanged("RFIDCountDetailNo"); } } }
        /// <summary>
        /// The setter is public, unlike the key. The field shares its name and type with the
        /// RFIDCountSession key, and being non-nullable it reads 0 until assigned.
        /// </summary>
        private Int32     _rFIDCountSessionNo;  public Int32 RFIDCountSessionNo { get { return _rFIDCountSessionNo; } set { if (_rFIDCountSessionNo != value) { OnPropertyChanging("RFIDCountSessionNo", _rFIDCountSessionNo, "_rFIDCountSessionNo"); _rFIDCountSessionNo = value; OnPropertyChanged("RFIDCountSessionNo"); } } }
        private String    _rFID;                public String RFID { get { return _rFID; } set { if (_rFID != value) { OnPropertyChanging("RFID", _rFID, "_rFID"); _rFID = value; OnPropertyChanged("RFID"); } } }
        /// <summary>
        /// != on Int32? treats null and 0 as different, so moving Hits from null to 0 raises both
        /// notifications.
        /// </summary>
        private Int32?    _hits;                public Int32? Hits { get { return _hits; } set { if (_hits != value) { OnPropertyChanging("Hits", _hits, "_hits"); _hits = value; OnPropertyChanged("Hits"); } } }
        /// <summary>
        /// After assignment, the field itself is passed by ref to Utilities.StripMilliseconds.
        /// Whatever that call writes back is what gets stored and announced by OnPropertyChanged.
        /// The unchanged check runs on the incoming value, before that call.
        /// </summary>
        private DateTime? _firstSeen;           public DateTime? FirstSeen { get { return _firstSeen; } set { if (_firstSeen != value) { OnPropertyChanging("FirstSeen", _firstSeen, "_firstSeen"); _firstSeen = value; Utilities.StripMilliseconds(ref _firstSeen); OnPropertyChanged("FirstSeen"); } } }
        private DateTime? _lastSeen;            public DateTime? LastSeen { get { return _lastSeen; } set { if (_lastSeen != value) { OnPropertyChanging("LastSeen", _lastSeen, "_lastSeen"); _lastSeen = value; Utilities.StripMilliseconds(ref _lastSeen); OnPropertyChanged("LastSeen"); } } }

        /// <summary>
        /// Protected for the class hierarchy. Other callers use the bool overload, which passes
        /// startTracking through to PersistBase.
        /// </summary>
        protected RFIDCountDetail() {}
        public RFIDCountDetail(bool startTracking) : base(startTracking) {}

        public override object GetPrimaryKeyValue() { return _rFIDCountDetailNo; }
        /// <summary>
        /// This string is the indexer key for the primary key field, so renaming the field means
        /// changing both places.
        /// </summary>
        protected override string GetPrimaryKeyMember() { return "_rFIDCountDetailNo"; }

        #region IObjectHelper Members

        /// <summary>
        /// This getter throws from a default case inside the switch, where the other classes throw
        /// after it; the effect is the same.
        /// </summary>
        object IObjectHelper. this [ string memberName ] 
        { 
            get {
                switch ( memberName )
                {
                    case "_rFIDCountDetailNo":     return _rFIDCountDetailNo; 
                    case "_rFIDCountSessionNo":    return _rFIDCountSessionNo; 
                    case "_rFID":                  return _rFID; 
                    case "_hits":                  return _hits;
                    case "_firstSeen":             return _firstSeen; 
                    case "_lastSeen":              return _lastSeen; 
					default:					   throw new Exception("Mapping: IObjectHelper Get is missing member case " + memberName);
                }
            }
            set {
                // A null is skipped only while IsLoading is true. Afterwards a null for
                // _rFIDCountDetailNo or _rFIDCountSessionNo throws at the unboxing cast.
                if ( value == null && IsLoading ) return;
                switch ( memberName ) 
				{
                    case "_rFIDCountDetailNo": _rFIDCountDetailNo = (Int32)value;  break;
                    case "_rFIDCountSessionNo": _rFIDCountSessionNo = (Int32)value;  break;
                    case "_rFID": _rFID = (String)value;  break;
                    case "_hits": _hits = (Int32?)value;  break;
                    // This direct write does not run the Utilities.StripMilliseconds call made by
                    // the FirstSeen setter, so the field keeps exactly the value supplied here.
                    // The same holds for _lastSeen.
                    case "_firstSeen": _firstSeen = (DateTime?)value;  break;
                    case "_lastSeen": _lastSeen = (DateTime?)value;  break;
                    default:                    throw new Exception("Mapping: IObjectHelper Set is missing member case " + memberName); 
                }
            }
        }

        #endregion

        // IComparable<T> members
        public int CompareTo(RFIDCountDetail other) 
        {
            // Key-only ordering by detail number. Sorting a list of details groups nothing by
            // session or tag.
            return (( _rFIDCountDetailNo == other._rFIDCountDetailNo ) ? 0 : ( _rFIDCountDetailNo  > other._rFIDCountDetailNo ? 1 : -1 )); 
        }

    }

    // Summary data of an RFID count
    [Serializable][DataObject(true)]
    public class RFIDCountSession : PersistBase<RFIDCountSession>, IObjectHelper, IComparable<RFIDCountSession>
    {
        /// <summary>
        /// Identity key with an internal setter. Its field name and type match RFIDCountDetail's
        /// session number field.
        /// </summary>
        private Int32     _rFIDCountSessionNo;     [DataObjectField(true, true)][ReadOnly(true)]    public Int32 RFIDCountSessionNo { get { return _rFIDCountSessionNo; } internal set { if (_rFIDCountSessionNo != value) { OnPropertyChanging("RFIDCountSessionNo", _rFIDCountSessionNo, "_rFIDCountSessionNo"); _rFIDCountSessionNo = value; OnPropertyChanged("RFIDCountSessionNo"); } } }
        /// <summary>
        /// Non-nullable, so a null reaching this field through the indexer outside loading fails
        /// the unboxing cast. Until set, it reads 0.
        /// </summary>
        private Int32     _crib;      public Int32 Crib { get { return _crib; } set { if (_crib != value) { OnPropertyChanging("Crib", _crib, "_crib"); _crib = value; OnPropertyChanged("Crib"); } } }
        private String    _employeeID;            public String EmployeeID { get { return _employeeID; } set { if (_employeeID != value) { OnPropertyChanging("EmployeeID", _employeeID, "_employeeID"); _employeeID = value; OnPropertyChanged("EmployeeID"); } } }
        /// <summary>
        /// Like the other time setters, it assigns first and then passes the field by ref to
        /// Utilities.StripMilliseconds before raising OnPropertyChanged.
        /// </summary>
        private DateTime? _scheduledTime;                     public DateTime? ScheduledTime { get { return _scheduledTime; } set { if (_scheduledTime != value) { OnPropertyChanging("ScheduledTime", _scheduledTime, "_scheduledTime"); _scheduledTime = value; Utilities.StripMilliseconds(ref _scheduledTime); OnPropertyChanged("ScheduledTime"); } } }

        protected RFIDCountSession() {}
        public RFIDCountSession(bool startTracking) : base(startTracking) {}

        public override object GetPrimaryKeyValue() { return _rFIDCountSessionNo; }
        /// <summary>
        /// Must match the "_rFIDCountSessionNo" case in the indexer below.
        /// </summary>
        protected override string GetPrimaryKeyMember() { return "_rFIDCountSessionNo"; }

        #region IObjectHelper Members

        /// <summary>
        /// Lookup is by private field name; each of the four fields has one get and one set case.
        /// </summary>
        object IObjectHelper. this [ string memberName ] 
        { 
            get {
                switch ( memberName )
                {
                    case "_rFIDCountSessionNo":     return _rFIDCountSessionNo;
                    case "_crib":                   return _crib; 
                    case "_employeeID":             return _employeeID; 
                    case "_scheduledTime":          return _scheduledTime; 
                }
                throw new Exception("Mapping: IObjectHelper Get is missing member case " + memberName); 
            }
            set {
                // The loading-time null skip leaves _crib at 0 and _employeeID at null on a fresh
                // object.
                if ( value == null && IsLoading ) return;
                switch ( memberName ) 
				{
                    case "_rFIDCountSessionNo":  _rFIDCountSessionNo = (Int32)value;  break;
                    case "_crib":                _crib = (Int32)value;  break;
                    case "_employeeID":          _employeeID = (String)value;  break;
                    // The DateTime? cast accepts a boxed DateTime or null, and the write skips the
                    // Utilities.StripMilliseconds call that the property setter makes.
                    case "_scheduledTime":       _scheduledTime = (DateTime?)value;  break;
                    default:                    throw new Exception("Mapping: IObjectHelper Set is missing member case " + memberName); 
                }
            }
        }

        #endregion

        // IComparable<T> members
        public int CompareTo(RFIDCountSession other) 
        {
            // Compares session numbers only; a null argument throws NullReferenceException.
            return (( _rFIDCountSessionNo == other._rFIDCountSessionNo ) ? 0 : ( _rFIDCountSessionNo  > other._rFIDCountSessionNo ? 1 : -1 )); 
        }
    }

    // A monitored by last date / time seen at an RFID Receptor
    [Serializable] [DataObject(true)]
    public class RFIDLastSeenHistory : PersistBase<RFIDLastSeenHistory>, IObjectHelper, IComparable<RFIDLastSeenHistory> 
    { 	
        /// <summary>
        /// Three public int constants with the values 0, 1 and 2; no member of this class reads
        /// them.
        /// </summary>
        public const int TRACKING_DISABLED = 0;
        public const int TRACKING_SERIALIZED = 1;
        public const int TRACKING_ALL = 2;

        /// <summary>
        /// Unlike the other classes, the fields are declared apart from their properties. Their
        /// names are the strings used by the indexer and GetPrimaryKeyMember.
        /// </summary>
        private Int32 _rFIDLastSeenHistoryNo;
        private Int32 _rFIDNo;
        private String _rFIDReaderName;
        private DateTime? _rFIDDateLastSeen;
        private String _rFIDNotation;
        private DateTime? _rFIDDateFirstSeen;

        /// <summary>
        /// DisplayColumnAttribute takes a label and an integer. Across the five attributed
        /// properties the integers are 0 through 4, with this key at 3; RFIDNo carries no such
        /// attribute.
        /// </summary>
        [ReadOnly(true)]
        [DisplayColumnAttribute("No.", 3)]
        [DataObjectField(true, true)]
        public Int32 RFIDLastSeenHistoryNo 
        { 
            get { return _rFIDLastSeenHistoryNo; } 
            internal set 
            { 
                // The equality guard means re-assigning the current key raises no notifications.
                // OnPropertyChanging receives the old value before the field is overwritten.
                if (_rFIDLastSeenHistoryNo != value)
                {
                    OnPropertyChanging("RFIDLastSeenHistoryNo", _rFIDLastSeenHistoryNo, "_rFIDLastSeenHistoryNo");
                    _rFIDLastSeenHistoryNo = value;
                    OnPropertyChanged("RFIDLastSeenHistoryNo");
                }
            } 
        }

        /// <summary>
        /// Public setter, no display attribute and no ReadOnly flag. Being non-nullable, it is 0
        /// until assigned.
        /// </summary>
        public Int32 RFIDNo 
        { 
            get { return _rFIDNo; } 
            set 
            { 
                if (_rFIDNo != value)
                {
                    OnPropertyChanging("RFIDNo", _rFIDNo, "_rFIDNo");
                    _rFIDNo = value;
                    OnPropertyChanged("RFIDNo");
                }
            } 
        }
        
        [DisplayColumnAttribute("Name", 0)]
        public String RFIDReaderName 
        { 
            get { return _rFIDReaderName; } 
            set 
            {
                // String != compares content, so an equal reader name raises nothing; null versus
                // any string counts as a change.
                if (_rFIDReaderName != value)
                {
                    OnPropertyChanging("RFIDReaderName", _rFIDReaderName, "_rFIDReaderName");
                    _rFIDReaderName = value;
                    OnPropertyChanged("RFIDReaderName");
                }
            } 
        }
        
        [DisplayColumnAttribute("Last Seen Date", 1)]
        public DateTime? RFIDDateLastSeen 
        { 
            get { return _rFIDDateLastSeen; }
            set 
            {
                if (_rFIDDateLastSeen != value)
                {
                    OnPropertyChanging("RFIDDateLastSeen", _rFIDDateLastSeen, "_rFIDDateLastSeen");
                    _rFIDDateLastSeen = value; 
                    // Runs after assignment and before OnPropertyChanged, so listeners see the
                    // value as left by Utilities.StripMilliseconds rather than the raw input.
                    Utilities.StripMilliseconds(ref _rFIDDateLastSeen);
                    OnPropertyChanged("RFIDDateLastSeen");
                }
            } 
        }
        
        [DisplayColumnAttribute("Comment", 2)]
        public String RFIDNotation 
        { 
            get { return _rFIDNotation; } 
            set 
            {
                // An equal comment string raises no notifications, the same content rule as
                // RFIDReaderName.
                if (_rFIDNotation != value)
                {
                    OnPropertyChanging("RFIDNotation", _rFIDNotation, "_rFIDNotation");
                    _rFIDNotation = value;
                    OnPropertyChanged("RFIDNotation");
                }
            } 
        }

        [DisplayColumnAttribute("First Seen Date", 4)]
        public DateTime? RFIDDateFirstSeen 
        { 
            get { return _rFIDDateFirstSeen; } 
            set 
            {
                if (_rFIDDateFirstSeen != value)
                {
                    OnPropertyChanging("RFIDDateFirstSeen", _rFIDDateFirstSeen, "_rFIDDateFirstSeen");
                    _rFIDDateFirstSeen = value;
                    // Same ordering as RFIDDateLastSeen: assign, call Utilities.StripMilliseconds
                    // on the field by ref, then notify.
                    Utilities.StripMilliseconds(ref _rFIDDateFirstSeen); 
                    OnPropertyChanged("RFIDDateFirstSeen");
                }
            } 
        }
   
        /// <summary>
        /// Protected parameterless constructor. Outside code uses the bool overload, which forwards
        /// startTracking to PersistBase.
        /// </summary>
        protected RFIDLastSeenHistory(){}
        public RFIDLastSeenHistory(bool startTracking) : base( startTracking ) {}

        public override object GetPrimaryKeyValue() { return _rFIDLastSeenHistoryNo; }
        /// <summary>
        /// The returned name must stay in step with the "_rFIDLastSeenHistoryNo" case in the
        /// indexer.
        /// </summary>
        protected override string GetPrimaryKeyMember() { return "_rFIDLastSeenHistoryNo"; }

        #region IObjectHelper Members

        /// <summary>
        /// Six field-name keys map to the six backing fields. Any other name throws from whichever
        /// accessor is used.
        /// </summary>
        object IObjectHelper. this [ string memberName ] 
        { 
            get {
                switch ( memberName )
                {
                    case "_rFIDLastSeenHistoryNo":  return _rFIDLastSeenHistoryNo; 
                    case "_rFIDNo":                 return _rFIDNo; 
                    case "_rFIDReaderName":         return _rFIDReaderName; 
                    case "_rFIDDateLastSeen":       return _rFIDDateLastSeen; 
                    case "_rFIDNotation":           return _rFIDNotation; 
                    case "_rFIDDateFirstSeen":      return _rFIDDateFirstSeen; 
                }
                throw new Exception("Mapping: IObjectHelper Get is missing member case " + memberName); 
            }
            set {
                // Outside loading, a null for _rFIDLastSeenHistoryNo or _rFIDNo throws at the
                // unboxing cast. The string and DateTime? fields accept null.
                if ( value == null && IsLoading ) return;
                switch ( memberName ) 
				{
                    case "_rFIDLastSeenHistoryNo":  _rFIDLastSeenHistoryNo = (Int32)value;  break;
                    case "_rFIDNo":                 _rFIDNo = (Int32)value;  break;
                    case "_rFIDReaderName":         _rFIDReaderName = (String)value;  break;
                    case "_rFIDDateLastSeen":       _rFIDDateLastSeen = (DateTime?)value;  break;
                    case "_rFIDNotation":           _rFIDNotation = (String)value;  break;
                    case "_rFIDDateFirstSeen":      _rFIDDateFirstSeen = (DateTime?)value;  break;
                    default:                    throw new Exception("Mapping: IObjectHelper Set is missing member case " + memberName); 
                }
            }
        }

        #endregion

        // IComparable<T> members
        public int CompareTo(RFIDLastSeenHistory other) 
        {
            // Orders by history number only; reader name and dates play no part.
            return (( _rFIDLastSeenHistoryNo == other._rFIDLastSeenHistoryNo ) ? 0 : ( _rFIDLastSeenHistoryNo  > other._rFIDLastSeenHistoryNo ? 1 : -1 )); 
        }

    }

    // Transaction/summary of an RFID tag read
    [Serializable][DataObject(true)]
    public class RFIDTRANS : PersistBase<RFIDTRANS>, IObjectHelper, IComparable<RFIDTRANS>
    {
        /// <summary>
        /// Every property in this class has an internal setter and ReadOnly(true). Code outside the
        /// assembly can read these values but not assign them.
        /// </summary>
        private Int32     _rFIDTransNo;   [DataObjectField(true, true)]   [ReadOnly(true)]    public Int32 RFIDTransNo { get { return _rFIDTransNo; } internal set { if (_rFIDTransNo != value) { OnPropertyChanging("RFIDTransNo", _rFIDTransNo, "_rFIDTransNo"); _rFIDTransNo = value; OnPropertyChanged("RFIDTransNo"); } } }
        /// <summary>
        /// CaptureDate also passes its field by ref to Utilities.StripMilliseconds after
        /// assignment, before OnPropertyChanged. The setter is internal.
        /// </summary>
        private DateTime? _captureDate;   [ReadOnly(true)]    public DateTime? CaptureDate { get { return _captureDate; } internal set { if (_captureDate != value) { OnPropertyChanging("CaptureDate", _captureDate, "_captureDate"); _captureDate = value; Utilities.StripMilliseconds(ref _captureDate); OnPropertyChanged("CaptureDate"); } } }
        private String    _location;    [ReadOnly(true)]    public String Location { get { return _location; } internal set { if (_location != value) { OnPropertyChanging("Location", _location, "_location"); _location = value; OnPropertyChanged("Location"); } } }
        private String    _direction;    [ReadOnly(true)]    public String Direction { get { return _direction; } internal set { if (_direction != value) { OnPropertyChanging("Direction", _direction, "_direction"); _direction = value; OnPropertyChanged("Direction"); } } }
        private Int32?    _tagCount;    [ReadOnly(true)]    public Int32? TagCount { get { return _tagCount; } internal set { if (_tagCount != value) { OnPropertyChanging("TagCount", _tagCount, "_tagCount"); _tagCount = value; OnPropertyChanged("TagCount"); } } }
        /// <summary>
        /// Held as a plain string; nothing in this class parses or validates it.
        /// </summary>
        private String    _xMLText;    [ReadOnly(true)]    public String XMLText { get { return _xMLText; } internal set { if (_xMLText != value) { OnPropertyChanging("XMLText", _xMLText, "_xMLText"); _xMLText = value; OnPropertyChanged("XMLText"); } } }
        /// <summary>
        /// Four separate nullable integers. Each is compared and notified on its own, so setting
        /// one leaves the others untouched.
        /// </summary>
        private Int32?    _image1No;    [ReadOnly(true)]    public Int32? Image1No { get { return _image1No; } internal set { if (_image1No != value) { OnPropertyChanging("Image1No", _image1No, "_image1No"); _image1No = value; OnPropertyChanged("Image1No"); } } }
        private Int32?    _image2No;    [ReadOnly(true)]    public Int32? Image2No { get { return _image2No; } internal set { if (_image2No != value) { OnPropertyChanging("Image2No", _image2No, "_image2No"); _image2No = value; OnPropertyChanged("Image2No"); } } }
        private Int32?    _image3No;    [ReadOnly(true)]    public Int32? Image3No { get { return _image3No; } internal set { if (_image3No != value) { OnPropertyChanging("Image3No", _image3No, "_image3No"); _image3No = value; OnPropertyChanged("Image3No"); } } }
        private Int32?    _image4No;    [ReadOnly(true)]    public Int32? Image4No { get { return _image4No; } internal set { if (_image4No != value) { OnPropertyChanging("Image4No", _image4No, "_image4No"); _image4No = value; OnPropertyChanged("Image4No"); } } }

        /// <summary>
        /// Protected for the class hierarchy. Outside code uses the bool overload, which passes
        /// startTracking to PersistBase.
        /// </summary>
        protected RFIDTRANS() {}
        public RFIDTRANS(bool startTracking) : base(startTracking) {}

        public override object GetPrimaryKeyValue() { return _rFIDTransNo; }
        protected override string GetPrimaryKeyMember() { return "_rFIDTransNo"; }

        #region IObjectHelper Members

        /// <summary>
        /// Ten field-name cases, one per backing field. A name missing here throws, so adding a
        /// field means adding both a get and a set case.
        /// </summary>
        object IObjectHelper. this [ string memberName ] 
        { 
            get {
                switch ( memberName )
                {
                    case "_rFIDTransNo":     return _rFIDTransNo;
                    case "_captureDate":     return _captureDate;
                    case "_location":        return _location; 
                    case "_direction":       return _direction; 
                    case "_tagCount":        return _tagCount; 
                    case "_xMLText":         return _xMLText; 
                    case "_image1No":        return _image1No; 
                    case "_image2No":        return _image2No; 
                    case "_image3No":        return _image3No; 
                    case "_image4No":        return _image4No; 
                }
                throw new Exception("Mapping: IObjectHelper Get is missing member case " + memberName); 
            }
            set {
                // A loading-time null is dropped, so _rFIDTransNo stays 0 and the other fields
                // stay null on a fresh object.
                if ( value == null && IsLoading ) return;
                switch ( memberName ) 
				{
                    case "_rFIDTransNo":     _rFIDTransNo = (Int32)value;  break;
                    // Written directly, without the Utilities.StripMilliseconds call the
                    // CaptureDate setter makes, and without notifications.
                    case "_captureDate":     _captureDate = (DateTime?)value;  break;
                    case "_location":        _location = (String)value;  break;
                    case "_direction":       _direction = (String)value;  break;
                    case "_tagCount":        _tagCount = (Int32?)value;  break;
                    case "_xMLText":         _xMLText = (String)value;  break;
                    case "_image1No":        _image1No = (Int32?)value;  break;
                    case "_image2No":        _image2No = (Int32?)value;  break;
                    case "_image3No":        _image3No = (Int32?)value;  break;
                    case "_image4No":        _image4No = (Int32?)value;  break;
                    default:                    throw new Exception("Mapping: IObjectHelper Set is missing member case " + memberName); 
                }
            }
        }

        #endregion

        // IComparable<T> members
        public int CompareTo(RFIDTRANS other) 
        {
            // Key-only comparison by transaction number; Int32.MinValue against 1 still yields -1
            // because no subtraction is done.
            return (( _rFIDTransNo == other._rFIDTransNo ) ? 0 : ( _rFIDTransNo  > other._rFIDTransNo ? 1 : -1 )); 
        }

    }
}
