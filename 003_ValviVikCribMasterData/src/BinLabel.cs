/*
 * Holds one label row that the ORMapper stores. The static Create overloads copy values from a
 * station, item serial, employee, purchase-order detail or inventory record into a new instance
 * made by the base factory. Each public setter skips unchanged values and otherwise raises
 * OnPropertyChanging before assigning and OnPropertyChanged after. The IObjectHelper indexer reads
 * and writes the private fields by their field names, and "_id" is reported as the primary-key
 * member. BatchId is another name for UniqueLabelRun, and instances sort by Id.
 */
#region

using System;
using Csla.Core;
using Csla.WORMapper;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;

#endregion

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [System.ComponentModel.DataObject(true)]
    public class BinLabel : PersistBase<BinLabel>, IBatchId, IObjectHelper, IComparable<BinLabel>
    {
        #region Factory Methods

        public static BinLabel Create(STATION s)
        {
            // The base factory is used because the parameterless constructor is protected; values
            // are set through the public properties, so each one raises change events.
            var bl = WORMapperBusinessBase<BinLabel>.Create();
            bl.CribBin = s.CribBin;
            bl.ItemNumber = s.Item;
            bl.Description1 = s.Description1;
            bl.Description2 = s.Description2;

            // ShortDesc and UPCCode come only from the linked inventory item; when it is null they
            // stay null.
            if (s.InventoryItem != null)
            {
                bl.ShortDesc = s.InventoryItem.ShortDesc;
                bl.UPCCode = s.InventoryItem.UPCCode;
            }

            return bl;
        }

        /// <summary>
        /// The serial ID is stored in UPCCode, and both descriptions are left null.
        /// </summary>
        public static BinLabel Create(ItemSerial i)
        {
            var bl = WORMapperBusinessBase<BinLabel>.Create();
            bl.CribBin = i.CribBin;
            bl.ItemNumber = i.ItemNumber;
            bl.UPCCode = i.SerialID;
            return bl;
        }

        public static BinLabel Create(EMPLOYEE e)
        {
            var bl = WORMapperBusinessBase<BinLabel>.Create();
            // A null or empty badge falls back to the employee Id. Otherwise the badge is replaced
            // by "BadgeTooLong" only when it is longer than 12 and also longer than the ItemNumber
            // column size. For example, a 15-character badge with a column size of 12 becomes
            // "BadgeTooLong", but with a column size of 20 it is kept.
            if (String.IsNullOrEmpty(e.BadgeNumber))
                bl.ItemNumber = e.Id;
            else
            {
                //if the badge number is longer than the fieldlength add "BadgeTooLong" as item number value instead of the actual badgenumber
                if (e.BadgeNumber.Length > 12 && e.BadgeNumber.Length > DatabaseHelper.GetColumnSize(typeof (BinLabel), "ItemNumber"))
                    bl.ItemNumber = "BadgeTooLong";
                else
                    bl.ItemNumber = e.BadgeNumber;
            }

            bl.Description1 = e.Name;
            // The backing field is written directly, so unlike the other assignments here no
            // change events are raised for UPCCode.
            bl._uPCCode = e.Id;
            return bl;
        }

        /// <summary>
        /// The purchase-order item description goes into Description1.
        /// </summary>
        public static BinLabel Create(PODETAIL p)
        {
            var bl = WORMapperBusinessBase<BinLabel>.Create();
            bl.CribBin = p.CribBin;
            bl.ItemNumber = p.Item;
            bl.Description1 = p.ItemDescription;
            bl.Description2 = p.Description2;
            bl.UPCCode = p.UPCCode;
            return bl;
        }

        /// <summary>
        /// CribBin is not copied here and stays null.
        /// </summary>
        public static BinLabel Create(INVENTRY i)
        {
            var bl = WORMapperBusinessBase<BinLabel>.Create();
            bl.ItemNumber = i.ItemNumber;
            bl.Description1 = i.Description1;
            bl.Description2 = i.Description2;
            bl.UPCCode = i.UPCCode;

            return bl;
        }

        #endregion

        /// <summary>
        /// Reads and writes UniqueLabelRun. Setting BatchId therefore changes UniqueLabelRun and
        /// raises events under the name "UniqueLabelRun".
        /// </summary>
        public int? BatchId
        {
            get { return UniqueLabelRun; }
            set { UniqueLabelRun = value; }
        }

        #region Business Methods

        #region Public Properties

        /// <summary>
        /// DataObjectField(true, true) marks Id as both the primary key and an identity column. The
        /// setter is internal, so code outside this assembly can only read it.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.DataObjectField(true, true)]
        public int Id
        {
            get { return _id; }
            internal set
            {
                if (_id != value)
                {
                    // The old value and the backing field's name go to OnPropertyChanging together
                    // with the property name.
                    OnPropertyChanging("Id", _id, "_id");
                    _id = value;
                    // this is an internal property so raise the event yourself
                    OnPropertyChanged("Id");
                }
            }
        }

        public DateTime? DateOfRun
        {
            get { return _dateOfRun; }
            set
            {
                // Comparing nullable DateTime values is by value, so two nulls count as equal and
                // no events are raised.
                if (_dateOfRun != value)
                {
                    OnPropertyChanging("DateOfRun", _dateOfRun, "_dateOfRun");
                    //strip ms for compatibilty reasons with sqlserver
                    _dateOfRun = value;
                    // Works on the field in place through ref after it has been assigned. The
                    // change check above uses the value as passed in, before this step alters it.
                    Utilities.StripMilliseconds(ref _dateOfRun);
                    OnPropertyChanged("DateOfRun");
                }
            }
        }

        public int? UniqueLabelRun
        {
            get { return _uniqueLabelRun; }
            set
            {
                if (_uniqueLabelRun != value)
                {
                    OnPropertyChanging("UniqueLabelRun", _uniqueLabelRun, "_uniqueLabelRun");
                    _uniqueLabelRun = value;
                    OnPropertyChanged("UniqueLabelRun");
                }
            }
        }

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

        public string Description1
        {
            get { return _description1; }
            set
            {
                if (_description1 != value)
                {
                    OnPropertyChanging("Description1", _description1, "_description1");
                    _description1 = value;
                    OnPropertyChanged("Description1");
                }
            }
        }

        public string Description2
        {
            get { return _description2; }
            set
            {
                if (_description2 != value)
                {
                    OnPropertyChanging("Description2", _description2, "_description2");
                    _description2 = value;
                    OnPropertyChanged("Description2");
                }
            }
        }

        public string UPCCode
        {
            get { return _uPCCode; }
            set
            {
                if (_uPCCode != value)
                {
                    OnPropertyChanging("UPCCode", _uPCCode, "_uPCCode");
                    _uPCCode = value;
                    OnPropertyChanged("UPCCode");
                }
            }
        }

        public string ShortDesc
        {
            get { return _shortDesc; }
            set
            {
                if (_shortDesc != value)
                {
                    OnPropertyChanging("ShortDesc", _shortDesc, "_shortDesc");
                    _shortDesc = value;
                    OnPropertyChanged("ShortDesc");
                }
            }
        }

        /// <summary>
        /// None of the Create overloads sets Quantity, so it stays null unless it is set later or
        /// loaded.
        /// </summary>
        public int? Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity != value)
                {
                    OnPropertyChanging("Quantity", _quantity, "_quantity");
                    _quantity = value;
                    OnPropertyChanged("Quantity");
                }
            }
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Protected, so instances come from the Create overloads or the tracking constructor.
        /// </summary>
        protected BinLabel()
        {
            // prevent direct creation
        } // end of Constructor

        /// <summary>
        /// Passes startTracking straight to PersistBase.
        /// </summary>
        public BinLabel(bool startTracking) : base(startTracking)
        {
        } // end of Constructor

        #endregion

        #region Private Declarations

        private int _id;
        private DateTime? _dateOfRun;
        private int? _uniqueLabelRun;
        private string _cribBin;
        private string _itemNumber;
        private string _description1;
        private string _description2;
        private string _uPCCode;
        private string _shortDesc;
        private int? _quantity;
        #endregion

        #region Overrides

        /// <summary>
        /// Returns the key boxed as an int.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _id;
        }

        /// <summary>
        /// This string must match the "_id" case in the IObjectHelper indexer.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_id";
        }

        #endregion

        #region IObjectHelper Member

        /// <summary>
        /// Keys are private field names, not property names; for example "_itemNumber" works but
        /// "ItemNumber" throws. Both get and set bypass the property setters, so no change events
        /// are raised.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_id":
                        return _id;
                    case "_dateOfRun":
                        return _dateOfRun;
                    case "_uniqueLabelRun":
                        return _uniqueLabelRun;
                    case "_cribBin":
                        return _cribBin;
                    case "_itemNumber":
                        return _itemNumber;
                    case "_description1":
                        return _description1;
                    case "_description2":
                        return _description2;
                    case "_uPCCode":
                        return _uPCCode;
                    case "_shortDesc":
                        return _shortDesc;
                    case "_quantity":
                        return _quantity;
                    default:
                        throw new Exception("Mapping: IObjectHelper Get is missing member case " + memberName);
                }
            }
            set
            {
                // While IsLoading, a null value leaves the field as it is. Without this, a null
                // for "_id" would fail the (int) cast.
                if (value == null && IsLoading)
                    return;

                switch (memberName)
                {
                    case "_id":
                        // An unboxing cast needs a boxed int exactly; a boxed long or decimal
                        // throws InvalidCastException.
                        _id = (int) value;
                        break;
                    case "_dateOfRun":
                        _dateOfRun = (DateTime?) value;
                        break;
                    case "_uniqueLabelRun":
                        _uniqueLabelRun = (int?) value;
                        break;
                    case "_cribBin":
                        _cribBin = (string) value;
                        break;
                    case "_itemNumber":
                        _itemNumber = (string) value;
                        break;
                    case "_description1":
                        _description1 = (string) value;
                        break;
                    case "_description2":
                        _description2 = (string) value;
                        break;
                    case "_uPCCode":
                        _uPCCode = (string) value;
                        break;
                    case "_shortDesc":
                        _shortDesc = (string) value;
                        break;
                    case "_quantity":
                        // A non-null value must be a boxed int here as well.
                        _quantity = (int?) value;
                        break;
                    default:
                        throw new Exception("Mapping: IObjectHelper Set is missing member case " + memberName);
                }
            }
        }

        #endregion

        #region IComparable<BinLabel> Members

        /// <summary>
        /// Orders by _id only, so two labels with equal ids compare as 0 even if their other fields
        /// differ. For example, ids 5 and 3 give 1, and 3 and 5 give -1. The other label is
        /// dereferenced without a check, so it must not be null.
        /// </summary>
        public int CompareTo(BinLabel other)
        {
            if (_id == other._id)
                return 0;
            if (_id > other._id)
                return 1;

            return -1;
        }

        #endregion
    }
}
