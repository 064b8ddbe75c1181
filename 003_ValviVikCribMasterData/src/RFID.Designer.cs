using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ComponentModel;
using Csla;
using Csla.Data;
using Wilson.ORMapper;
using Csla.WORMapper;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    public partial class RFID : PersistBase<RFID>, IComparable<RFID>
    {

        #region Member Variables

        private int _rFIDNo;

        private string _rFIDMember;

        private string _employeeID;

        private string _itemNumber;

        private string _serialID;

        private int?  _lotNo;

        private string _cribBin;

        private string _lastEmployee;

        private DateTime?  _lastTransaction;

        private int?  _lastCrib;

        private short?  _status;

        private int?  _readCount;

        private int?  _overrideCrib;

        private int?  _parentRFIDNo;

        private DateTime?  _rfidAdddate;

        private string _rfidAdduid;

        private DateTime?  _rfidUpdatedate;

        private string _rfidUpdateuid;

        private string _tID;

        #endregion

        #region Property Definitions
        #region DependencyObjects

        private static DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty =
            (DependencyPropertyInfo<INVENTRY, string>)
            RegisterProperty<INVENTRY>(
            new DependencyPropertyInfo<INVENTRY, string>("ItemObject"));

        private static DependencyPropertyInfo<STATION, string> STATIONObjectProperty =
            (DependencyPropertyInfo<STATION, string>)
            RegisterProperty<STATION>(
            new DependencyPropertyInfo<STATION, string>("BinObject"));

        private static DependencyPropertyInfo<ItemSerial, string> ItemSerialObjectProperty =
            (DependencyPropertyInfo<ItemSerial, string>)
            RegisterProperty<ItemSerial>(
            new DependencyPropertyInfo<ItemSerial, string>("ItemSerialObject"));


        private static DependencyPropertyInfo<LotNumber, int?> LotNumberObjectProperty =
            (DependencyPropertyInfo<LotNumber, int?>)
            RegisterProperty<LotNumber>(
            new DependencyPropertyInfo<LotNumber, int?>("LotNumberObject"));

        private static DependencyPropertyInfo<EMPLOYEE, string> EMPLOYEEObjectProperty =
            (DependencyPropertyInfo<EMPLOYEE, string>)
            RegisterProperty<EMPLOYEE>(
            new DependencyPropertyInfo<EMPLOYEE, string>("EmployeeObject"));


        #endregion
        #region Optimized Loading Child List Properties
        #region BatchLog
        [Browsable(false)]
        [ReadOnly(true)]
        public Csla.WORMapper.WORMapperBusinessListBase<BatchLog> BatchLogList
        {
            get { return GetRelatedChildList<BatchLog>(BatchLogListProperty); }
        }

        private static PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<BatchLog>> BatchLogListProperty =
            RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<BatchLog>>(
        new PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<BatchLog>>("BatchLogList"));
        #endregion
        #region RFID
        [Browsable(false)]
        public Csla.WORMapper.WORMapperBusinessListBase<RFID> RelatedRFIDList
        {
            get { return GetRelatedChildList<RFID>(RelatedRFIDListProperty); }
        }

        private static PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<RFID>> RelatedRFIDListProperty =
            RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<RFID>>(
        new PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<RFID>>("RelatedRFIDList"));
        #endregion
        #region RFIDLastSeenHistory
        [ReadOnly(true)]
        [Browsable(false)]
        public Csla.WORMapper.WORMapperBusinessListBase<RFIDLastSeenHistory> RFIDLastSeenHistoryList
        {
            get { return GetRelatedChildList<RFIDLastSeenHistory>(RFIDLastSeenHistoryListProperty); }
        }

        private static PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<RFIDLastSeenHistory>> RFIDLastSeenHistoryListProperty =
            RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<RFIDLastSeenHistory>>(
        new PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<RFIDLastSeenHistory>>("RFIDLastSeenHistoryList"));
        #endregion
        #region TableAuditHistory
        [ReadOnly(true)]
        [Browsable(false)]
        public Csla.WORMapper.WORMapperBusinessListBase<TableAuditHistory> AuditHistory
        {
            get { return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty); }
        }


        private static PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty =
            RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<TableAuditHistory>>(
        new PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
        #endregion
        #region TRANS
        [ReadOnly(true)]
        [Browsable(false)]
        public Csla.WORMapper.WORMapperBusinessListBase<TRANS> TransactionList
        {
            get { return GetRelatedChildList<TRANS>(TransactionListProperty); }
        }


        private static PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<TRANS>> TransactionListProperty =
            RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<TRANS>>(
        new PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<TRANS>>("TransactionList"));
        #endregion
        #endregion

		#region RFIDNo

        [DataObjectField(true, true)]
        [ReadOnly(true)]
        [DisplayColumn("RFID No", 0)]
        public int RFIDNo
        {
            get { return _rFIDNo; }
            internal set
            {            
                    if (_rFIDNo != value)
                    {
                        OnPropertyChanging("RFIDNo", _rFIDNo, "_rFIDNo");
                        _rFIDNo = value;
                        OnPropertyChanged("RFIDNo");
                    }
                
            }
        }
        #endregion

        #region RFIDMember

        [DisplayColumn("RF ID", 1)]
        public string RFIDMember
        {
            get { return _rFIDMember; }
            set
            {
                                if (_rFIDMember != value)
                    {
                        OnPropertyChanging("RFIDMember", _rFIDMember, "_rFIDMember");
                        _rFIDMember = value;
                        OnPropertyChanged("RFIDMember");
                    }
                
                
            }
        }

        #endregion

        #region EmployeeID
        [DisplayColumn("Employee ID", 2)]
        public string EmployeeID
        {
            get { return _employeeID; }
            set
            {
                                if (_employeeID != value)
                    {
                        OnPropertyChanging("EmployeeID", _employeeID, "_employeeID");
                        _employeeID = value;
                        OnPropertyChanged("EmployeeID");
                    }
                
            }
        }
        #endregion

        #region ItemNumber
        [DisplayColumn("Item Number", 4)]
        public string ItemNumber
        {
            get { return _itemNumber; }
            set
            {
                                if (_itemNumber != value)
                    {
                        OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
                        _itemNumber = value;
                        OnPropertyChanged("ItemNumber");
                    }
                
            }
        }

        #endregion

        #region SerialID
        [DisplayColumn("Serial Id", 6)]
        public string SerialID
        {
            get { return _serialID; }
            set
            {

                                if (_serialID != value)
                    {
                        OnPropertyChanging("SerialID", _serialID, "_serialID");
                        _serialID = value;
                        OnPropertyChanged("SerialID");
                        OnSerialIDChanged();
                    }
                
            }
        }
        #endregion

        #region LotNo
        public int? LotNo
        {
            get { return _lotNo; }
            set
            {                
                    if (_lotNo != value)
                    {
                        OnPropertyChanging("LotNo", _lotNo, "_lotNo");
                        _lotNo = value;
                        OnPropertyChanged("LotNo");
                    }
                
            }
        }
        #endregion

        #region CribBin
        [DisplayColumn("Crib-Bin", 8)]
        public string CribBin
        {
            get { return _cribBin; }
            set
            {
                                if (_cribBin != value)
                    {
                        OnPropertyChanging("CribBin", _cribBin, "_cribBin");
                        _cribBin = value;
                        OnPropertyChanged("CribBin");
                    }
                
            }
        }
        #endregion

        #region LastEmployee
        [ReadOnly(true)]
        public string LastEmployee
        {
            get { return _lastEmployee; }
            internal set
            {                
                    if (_lastEmployee != value)
                    {
                        OnPropertyChanging("LastEmployee", _lastEmployee, "_lastEmployee");
                        _lastEmployee = value;
                        OnPropertyChanged("LastEmployee");
                    }
                
            }
        }
        #endregion

        #region LastTransaction
        [ReadOnly(true)]
        [DisplayColumn("Last Transaction", 11)]
        public DateTime?  LastTransaction
        {
            get { return _lastTransaction; }
            internal set
            {                
                    if (_lastTransaction != value)
                    {
                        OnPropertyChanging("LastTransaction", _lastTransaction, "_lastTransaction");
                        _lastTransaction = value;
                        ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _lastTransaction);
                        OnPropertyChanged("LastTransaction");
                    }
                
            }
        }
        #endregion

        #region LastCrib
        [ReadOnly(true)]
        [DisplayColumn("Last Crib", 10)]
        public int?  LastCrib
        {
            get { return _lastCrib; }
            internal set
            {                
                    if (_lastCrib != value)
                    {
                        OnPropertyChanging("LastCrib", _lastCrib, "_lastCrib");
                        _lastCrib = value;
                        OnPropertyChanged("LastCrib");
                    }
                
            }
        }
        #endregion

        #region Status
        [DisplayColumn("Status", 9)]
        [ReadOnly(true)]
        public short?  Status
        {
            get { return _status; }
            internal set
            {                
                    if (_status != value)
                    {
                        OnPropertyChanging("Status", _status, "_status");
                        _status = value;
                        OnPropertyChanged("Status");
                    }
                
            }
        }
        #endregion

        #region ReadCount
        [DisplayColumn("Read Count", -1)]
        [ReadOnly(true)]
        public int?  ReadCount
        {
            get { return _readCount; }
            internal set
            {                
                    if (_readCount != value)
                    {
                        OnPropertyChanging("ReadCount", _readCount, "_readCount");
                        _readCount = value;
                        OnPropertyChanged("ReadCount");
                    }
                
            }
        }
        #endregion

        #region OverrideCrib
        [DisplayColumn("Override Crib", 12)]
        public int?  OverrideCrib
        {
            get { return _overrideCrib; }
            set
            {                
                    if (_overrideCrib != value)
                    {
                        OnPropertyChanging("OverrideCrib", _overrideCrib, "_overrideCrib");
                        _overrideCrib = value;
                        OnPropertyChanged("OverrideCrib");
                    }
                
            }
        }
        #endregion

        #region ParentRFIDNo
        [DisplayColumn("Parent RFID No", -1)]
        public int?  ParentRFIDNo
        {
            get { return _parentRFIDNo; }
            set
            {                
                    if (_parentRFIDNo != value)
                    {
                        OnPropertyChanging("ParentRFIDNo", _parentRFIDNo, "_parentRFIDNo");
                        _parentRFIDNo = value;
                        OnPropertyChanged("ParentRFIDNo");
                    }
                
            }
        }
        #endregion

        #region RfidAdddate
        public DateTime?  RfidAdddate
        {
            get { return _rfidAdddate; }
            set
            {                
                    if (_rfidAdddate != value)
                    {
                        OnPropertyChanging("RfidAdddate", _rfidAdddate, "_rfidAdddate");
                        _rfidAdddate = value;
                        ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _rfidAdddate);
                        OnPropertyChanged("RfidAdddate");
                    }
                
            }
        }
        #endregion

        #region RfidAdduid
        public string RfidAdduid
        {
            get { return _rfidAdduid; }
            set
            {                
                    if (_rfidAdduid != value)
                    {
                        OnPropertyChanging("RfidAdduid", _rfidAdduid, "_rfidAdduid");
                        _rfidAdduid = value;
                        OnPropertyChanged("RfidAdduid");
                    }
                
            }
        }
        #endregion

        #region RfidUpdatedate
        public DateTime?  RfidUpdatedate
        {
            get { return _rfidUpdatedate; }
            set
            {                
                    if (_rfidUpdatedate != value)
                    {
                        OnPropertyChanging("RfidUpdatedate", _rfidUpdatedate, "_rfidUpdatedate");
                        _rfidUpdatedate = value;
                        ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _rfidUpdatedate);
                        OnPropertyChanged("RfidUpdatedate");
                    }
                
            }
        }
        #endregion

        #region RfidUpdateuid
        public string RfidUpdateuid
        {
            get { return _rfidUpdateuid; }
            set
            {                
                    if (_rfidUpdateuid != value)
                    {
                        OnPropertyChanging("RfidUpdateuid", _rfidUpdateuid, "_rfidUpdateuid");
                        _rfidUpdateuid = value;
                        OnPropertyChanged("RfidUpdateuid");
                    }
                
            }
        }
        #endregion

        #region TID
        public string TID
        {
            get { return _tID; }
            set
            {                
                    if (_tID != value)
                    {
                        OnPropertyChanging("TID", _tID, "_tID");
                        _tID = value;
                        OnPropertyChanged("TID");
                    }
                
            }
        }
        #endregion
		#endregion

        #region Constructors
		protected RFID() : base()
		{
            
		}

		public RFID(bool startTracking) : base(startTracking)
		{
			
		}
		
        #endregion

        #region ObjectState functions
        public override object GetPrimaryKeyValue()
		{
            return _rFIDNo;
		}

        protected override string GetPrimaryKeyMember()
        {
            return "_rFIDNo";
        }
        #endregion

        #region IObjectHelper interface

        object IObjectHelper.this[string memberName]
        {
            get
            {                
                switch (memberName)
                {
                    
					case "_rFIDNo": return _rFIDNo;
                    
					case "_rFIDMember": return _rFIDMember;
                    
					case "_employeeID": return _employeeID;
                    
					case "_itemNumber": return _itemNumber;
                    
					case "_serialID": return _serialID;
                    
					case "_lotNo": return _lotNo;
                    
					case "_cribBin": return _cribBin;
                    
					case "_lastEmployee": return _lastEmployee;
                    
					case "_lastTransaction": return _lastTransaction;
                    
					case "_lastCrib": return _lastCrib;
                    
					case "_status": return _status;
                    
					case "_readCount": return _readCount;
                    
					case "_overrideCrib": return _overrideCrib;
                    
					case "_parentRFIDNo": return _parentRFIDNo;
                    
					case "_rfidAdddate": return _rfidAdddate;
                    
					case "_rfidAdduid": return _rfidAdduid;
                    
					case "_rfidUpdatedate": return _rfidUpdatedate;
                    
					case "_rfidUpdateuid": return _rfidUpdateuid;
                    
					case "_tID": return _tID;
                    default:
                        return IObjectHelperUnknownGet(memberName);
                }
            }    
            set 
            {
                if (value == null && IsLoading) return;
                
                switch (memberName)
                {
                    
					case "_rFIDNo":
						_rFIDNo = (int)value;
						break;
                    
					case "_rFIDMember":
						_rFIDMember = (string)value;
						break;
                    
					case "_employeeID":
						_employeeID = (string)value;
						break;
                    
					case "_itemNumber":
						_itemNumber = (string)value;
						break;
                    
					case "_serialID":
						_serialID = (string)value;
						break;
                    
					case "_lotNo":
						_lotNo = (int?)value;
						break;
                    
					case "_cribBin":
						_cribBin = (string)value;
						break;
                    
					case "_lastEmployee":
						_lastEmployee = (string)value;
						break;
                    
					case "_lastTransaction":
						_lastTransaction = (DateTime?)value;
						break;
                    
					case "_lastCrib":
						_lastCrib = (int?)value;
						break;
                    
					case "_status":
						_status = (short?)value;
						break;
                    
					case "_readCount":
						_readCount = (int?)value;
						break;
                    
					case "_overrideCrib":
						_overrideCrib = (int?)value;
						break;
                    
					case "_parentRFIDNo":
						_parentRFIDNo = (int?)value;
						break;
                    
					case "_rfidAdddate":
						_rfidAdddate = (DateTime?)value;
						break;
                    
					case "_rfidAdduid":
						_rfidAdduid = (string)value;
						break;
                    
					case "_rfidUpdatedate":
						_rfidUpdatedate = (DateTime?)value;
						break;
                    
					case "_rfidUpdateuid":
						_rfidUpdateuid = (string)value;
						break;
                    
					case "_tID":
						_tID = (string)value;
						break;
                    default:
                        IObjectHelperUnknownSet(memberName, value);
                        break;
                }
            }
        }
        #endregion
    
        #region IComparable<RFID> Members

        public int CompareTo(RFID other)
        {
            int retval = 0;
            if (_rFIDNo == other._rFIDNo) retval = 0;
            else
                if (_rFIDNo > other._rFIDNo) retval = 1;
                else
                    retval = -1;

            return retval;
        }

        #endregion

    }
}
