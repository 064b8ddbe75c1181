/*
 * Persistent detail row for a sales item, tagged with database key "Pending". It has the same size
 * and capacity fields as OpportunityItemDetail, is keyed by SalesItemDetailID and links to its
 * sales item through SalesItemID. The ORM reads and writes fields through the name-keyed
 * IObjectHelper indexer rather than the change-notifying setters. The related pSalesItem comes
 * from a statically registered dependency property looked up by SalesItemID, unless the base
 * object is itself a pSalesItem.
 */
using System;
using ValviVik.CribMaster.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Xml.Serialization;
using Wilson.ORMapper;
using ValviVik.CribMaster;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using System.ComponentModel;
using ValviVik.CribMaster.Util;

namespace PrireZa.ImportManager.Data
{
    [Serializable]
    [DataObject(true)]
    [DatabaseKeyAttribute("Pending")]
    public class SalesItemDetail : PersistBase<SalesItemDetail>, IObjectHelper, IComparable<SalesItemDetail>
    {
        #region Private Members

        /// <summary>
        /// The exact names of these fields are the strings used by OnPropertyChanging,
        /// GetPrimaryKeyMember and both indexer switches, so renaming a field means updating every
        /// one of those strings.
        /// </summary>
        private int _salesItemDetailID;
        private int _salesItemID;
        private string _pSBinSize;
        private string _tBCoilSize;
        private string _tBCoilSlot;
        private string _wSBinSize;
        private int _wSMaxBinCapacity;
        private string _pSLockerSize;
        private int _pSMaxLockerCapacity;

        #endregion

        #region Override Methods


        /// <summary>
        /// This override and the two below only forward to PersistBase, so creation, update and
        /// business rules behave as the base class defines them.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
        }


        protected override void DataPortal_Update()
        {
            base.DataPortal_Update();
        }


        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
        }


        #endregion

        #region Initialization

        /// <summary>
        /// The method body is empty, so this type registers no referential integrity rules of its
        /// own.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
        }


        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Registered once per type when static fields initialize. The name "SalesItemObject"
        /// matches the property below, and the int type argument matches SalesItemID, the key
        /// passed at lookup.
        /// </summary>
        private static DependencyPropertyInfo<pSalesItem, int> SalesItemObjectProperty = (DependencyPropertyInfo<pSalesItem, int>) RegisterProperty<pSalesItem>(new DependencyPropertyInfo<pSalesItem, int>("SalesItemObject"));


        /// <summary>
        /// Browsable(false) hides the property from property grids. Each read passes the current
        /// SalesItemID to GetDependencyProperty.
        /// </summary>
        [Browsable(false)]
        public pSalesItem SalesItemObject
        {
            get
            {
                DependencyPropertyInfo<pSalesItem, int> prop = SalesItemObjectProperty;
                return GetDependencyProperty<pSalesItem, int>(prop, SalesItemID);
            }
        }


        /// <remarks>Return the SalesItemObject.</remarks>
        public pSalesItem GetSalesItemObject()
        {
            // GetBaseObject is tried first. The as cast yields null when that object is null or
            // not a pSalesItem, and only then is the dependency-property lookup used.
            pSalesItem tmp = GetBaseObject() as pSalesItem;
            if (tmp == null)
                tmp = SalesItemObject;

            return tmp;
        }


        /// <summary>
        /// DataObjectField(true, true) marks the property as primary key and identity for
        /// data-bound designers. GetPrimaryKeyValue and CompareTo both use this ID.
        /// </summary>
        [DataObjectField(true, true)]
        public int SalesItemDetailID
        {
            get
            {
                return this._salesItemDetailID;
            }
            set
            {
                // Assigning the current value raises neither event. When the value differs,
                // OnPropertyChanging receives the old value and the backing-field name before the
                // field is overwritten.
                if (this._salesItemDetailID != value)
                {
                    OnPropertyChanging("SalesItemDetailID", this._salesItemDetailID, "_salesItemDetailID");
                    this._salesItemDetailID = value;
                    OnPropertyChanged("SalesItemDetailID");
                }
            }
        }

        /// <summary>
        /// Flagged as primary key and identity like SalesItemDetailID, and it also serves as the
        /// lookup key for SalesItemObject. GetPrimaryKeyValue uses only SalesItemDetailID.
        /// </summary>
        [DataObjectField(true, true)]
        public int SalesItemID
        {
            get
            {
                return this._salesItemID;
            }
            set
            {
                if (this._salesItemID != value)
                {
                    OnPropertyChanging("SalesItemID", this._salesItemID, "_salesItemID");
                    this._salesItemID = value;
                    OnPropertyChanged("SalesItemID");
                }
            }
        }

        /// <summary>
        /// The DisplayColumnAttribute arguments are a heading and a position. Positions 11 to 17
        /// run through the size and capacity properties below in declaration order.
        /// </summary>
        [DisplayColumnAttribute("ProStock Bin Size", 11)]
        public string PSBinSize
        {
            get
            {
                return this._pSBinSize;
            }
            set
            {
                if (this._pSBinSize != value)
                {
                    OnPropertyChanging("PSBinSize", this._pSBinSize, "_pSBinSize");
                    this._pSBinSize = value;
                    OnPropertyChanged("PSBinSize");
                }
            }
        }

        [DisplayColumnAttribute("ToolBox Coil Size", 12)]
        public string TBCoilSize
        {
            get
            {
                return this._tBCoilSize;
            }
            set
            {
                if (this._tBCoilSize != value)
                {
                    OnPropertyChanging("TBCoilSize", this._tBCoilSize, "_tBCoilSize");
                    this._tBCoilSize = value;
                    OnPropertyChanged("TBCoilSize");
                }
            }
        }

        /// <summary>
        /// Shown as the coil slot column, after TBCoilSize in display order.
        /// </summary>
        [DisplayColumnAttribute("ToolBox Coil Slot", 13)]
        public string TBCoilSlot
        {
            get
            {
                return this._tBCoilSlot;
            }
            set
            {
                if (this._tBCoilSlot != value)
                {
                    OnPropertyChanging("TBCoilSlot", this._tBCoilSlot, "_tBCoilSlot");
                    this._tBCoilSlot = value;
                    OnPropertyChanged("TBCoilSlot");
                }
            }
        }

        [DisplayColumnAttribute("WeighStation Bin Size", 14)]
        public string WSBinSize
        {
            get
            {
                return this._wSBinSize;
            }
            set
            {
                if (this._wSBinSize != value)
                {
                    OnPropertyChanging("WSBinSize", this._wSBinSize, "_wSBinSize");
                    this._wSBinSize = value;
                    OnPropertyChanged("WSBinSize");
                }
            }
        }

        /// <summary>
        /// The field is an int, so an unassigned capacity reads as 0 rather than null. The indexer
        /// setter skips a null during loading and leaves the existing value in place.
        /// </summary>
        [DisplayColumnAttribute("Max WS Bin Capacity", 15)]
        public int WSMaxBinCapacity
        {
            get
            {
                return this._wSMaxBinCapacity;
            }
            set
            {
                if (this._wSMaxBinCapacity != value)
                {
                    OnPropertyChanging("WSMaxBinCapacity", this._wSMaxBinCapacity, "_wSMaxBinCapacity");
                    this._wSMaxBinCapacity = value;
                    OnPropertyChanged("WSMaxBinCapacity");
                }
            }
        }

        [DisplayColumnAttribute("ProStock Locker Size", 16)]
        public string PSLockerSize
        {
            get
            {
                return this._pSLockerSize;
            }
            set
            {
                if (this._pSLockerSize != value)
                {
                    OnPropertyChanging("PSLockerSize", this._pSLockerSize, "_pSLockerSize");
                    this._pSLockerSize = value;
                    OnPropertyChanged("PSLockerSize");
                }
            }
        }

        /// <summary>
        /// The heading asks users to enter 1 for high security. Nothing in this class checks or
        /// interprets that value.
        /// </summary>
        [DisplayColumnAttribute("Max ProLock Locker Capacity (Put 1 for High Security)", 17)]
        public int PSMaxLockerCapacity
        {
            get
            {
                return this._pSMaxLockerCapacity;
            }
            set
            {
                if (this._pSMaxLockerCapacity != value)
                {
                    OnPropertyChanging("PSMaxLockerCapacity", this._pSMaxLockerCapacity, "_pSMaxLockerCapacity");
                    this._pSMaxLockerCapacity = value;
                    OnPropertyChanged("PSMaxLockerCapacity");
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Both constructors forward to PersistBase. The bool overload passes startTracking through
        /// unchanged, and its effect is decided by the base class.
        /// </summary>
        public SalesItemDetail() : base()
        {}


        public SalesItemDetail(bool startTracking) : base(startTracking)
        {}

        #endregion

        #region Public Methods

        #region IPrimaryKeyProvider Members

        /// <summary>
        /// Returns the ID boxed as an int, which is 0 until something assigns it.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _salesItemDetailID;
        }


        /// <summary>
        /// The returned name must be the backing field that GetPrimaryKeyValue reads, since the
        /// string names a field, not a property.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_salesItemDetailID";
        }

        #endregion

        #endregion

        #region IObjectHelper Members

        /// <summary>
        /// Gives the mapper field access by name. The getter boxes the int fields. An unknown name
        /// throws an exception that includes the name, instead of returning null.
        /// </summary>
        object IObjectHelper.this [string memberName]
        {
            get
            {
                switch(memberName)
                {
                    case "_salesItemDetailID":
                        return _salesItemDetailID;
                    case "_salesItemID":
                        return _salesItemID;
                    case "_pSBinSize":
                        return _pSBinSize;
                    case "_tBCoilSize":
                        return _tBCoilSize;
                    case "_tBCoilSlot":
                        return _tBCoilSlot;
                    case "_wSBinSize":
                        return _wSBinSize;
                    case "_wSMaxBinCapacity":
                        return _wSMaxBinCapacity;
                    case "_pSLockerSize":
                        return _pSLockerSize;
                    case "_pSMaxLockerCapacity":
                        return _pSMaxLockerCapacity;

                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null while loading is skipped, so the int fields keep their current value. At
                // any other time, a null reaching an (int) cast throws.
                if (value == null && IsLoading )
                    return;
                // These assignments write the fields directly, so neither OnPropertyChanging nor
                // OnPropertyChanged runs on this path.
                switch(memberName)
                {
                    case "_salesItemDetailID":
                        _salesItemDetailID = (int) value;
                        break;
                    case "_salesItemID":
                        _salesItemID = (int) value;
                        break;
                    case "_pSBinSize":
                        _pSBinSize = (string) value;
                        break;
                    case "_tBCoilSize":
                        _tBCoilSize = (string) value;
                        break;
                    case "_tBCoilSlot":
                        _tBCoilSlot = (string) value;
                        break;
                    case "_wSBinSize":
                        _wSBinSize = (string) value;
                        break;
                    case "_wSMaxBinCapacity":
                        _wSMaxBinCapacity = (int) value;
                        break;
                    case "_pSLockerSize":
                        _pSLockerSize = (string) value;
                        break;
                    case "_pSMaxLockerCapacity":
                        _pSMaxLockerCapacity = (int)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion

        #region IComparable<SalesItemDetail> Members

        public int CompareTo(SalesItemDetail other)
        {
            // Returns exactly -1, 0 or 1 rather than a difference. For IDs 12 and 7, the values
            // are unequal and 12 > 7 is true, so the result is 1.
            return _salesItemDetailID == other._salesItemDetailID
                ? 0
                : (_salesItemDetailID > other._salesItemDetailID
                    ? 1
                    : -1);
        }

        #endregion
    }
}
