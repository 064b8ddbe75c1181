/*
 * Stores one bar-code mapping row, keyed by BarCodeMappingNo, with a source mask, a destination
 * mask, a Sequence, a byte MappingType and a SiteID. The DefaultSort attribute names Sequence
 * ascending, and the public Sequence property also satisfies ISequence, while CompareTo orders by
 * the key, so the two orderings can differ. Setters raise change notifications only when the value
 * actually changes, and the IObjectHelper indexer moves values in and out of the private fields by
 * field name without raising those notifications.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Csla.WORMapper;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Provides external argument mapping from a source mask to a destination mask
    /// </summary>
    [Serializable]
    [DataObject(true)]
    [DefaultSort("Sequence", DefaultSortType.Ascending)]
    public class BarCodeMapping : PersistBase<BarCodeMapping>, ISequence, IObjectHelper, IComparable<BarCodeMapping>
    {
        /// <summary>
        /// Key field. BarCodeMappingNo exposes it with a public setter, so any caller can change
        /// the key, and each change raises notifications.
        /// </summary>
        private int _barCodeMappingNo;
        private string _sourceMask;
        private string _destinationMask;
        /// <summary>
        /// Plain int, so ISequence reads and writes it directly, and a new instance starts at 0
        /// rather than null.
        /// </summary>
        private int _sequence;
        /// <summary>
        /// A byte field: the indexer unboxes it with (byte)value, so the value must arrive boxed as
        /// a byte, and a boxed int throws InvalidCastException.
        /// </summary>
        private byte _mappingType;
        private string _siteID;

        [DataObjectField(true, true)]
        public int BarCodeMappingNo
        {
            get { return this._barCodeMappingNo; }
            set
            {
                // Equal values are skipped, so writing the current key back raises neither
                // OnPropertyChanging nor OnPropertyChanged.
                if (this._barCodeMappingNo != value)
                {
                    OnPropertyChanging("BarCodeMappingNo", this._barCodeMappingNo, "_barCodeMappingNo");
                    _barCodeMappingNo = value;
                    OnPropertyChanged("BarCodeMappingNo");
                }
            }
        }

        [DisplayColumn("Source Mask", 0)]
        public string SourceMask
        {
            get { return this._sourceMask; }
            set
            {
                // String != compares by value, so assigning an equal but separate string instance
                // raises nothing.
                if (this._sourceMask != value)
                {
                    OnPropertyChanging("SourceMask", this._sourceMask, "_sourceMask");
                    _sourceMask = value;
                    OnPropertyChanged("SourceMask");
                }
            }
        }
        [DisplayColumn("Destination Mask", 1)]
        public string DestinationMask
        {
            get { return this._destinationMask; }
            set
            {
                if (this._destinationMask != value)
                {
                    OnPropertyChanging("DestinationMask", this._destinationMask, "_destinationMask");
                    _destinationMask = value;
                    OnPropertyChanged("DestinationMask");
                }
            }
        }
        [DisplayColumn("Sequence", 2)]
        public int Sequence
        {
            get { return this._sequence; }
            set
            {
                if (this._sequence != value)
                {
                    OnPropertyChanging("Sequence", this._sequence, "_sequence");
                    _sequence = value;
                    OnPropertyChanged("Sequence");
                }
            }
        }
        public byte MappingType
        {
            get { return this._mappingType; }
            set
            {
                if (this._mappingType != value)
                {
                    OnPropertyChanging("MappingType", this._mappingType, "_mappingType");
                    _mappingType = value;
                    OnPropertyChanged("MappingType");
                }
            }
        }

        public string SiteID
        {
            get { return this._siteID; }
            set
            {
                if (this._siteID != value)
                {
                    OnPropertyChanging("SiteID", this._siteID, "_siteID");
                    _siteID = value;
                    OnPropertyChanged("SiteID");
                }
            }
        }

        protected BarCodeMapping() { }
        /// <summary>
        /// Passes startTracking to the base unchanged; the protected parameterless constructor
        /// passes nothing.
        /// </summary>
        public BarCodeMapping(bool startTracking) : base(startTracking) { }

        public override object GetPrimaryKeyValue()
        {
            return _barCodeMappingNo;
        }

        protected override string GetPrimaryKeyMember()
        {
            // Must match the indexer's case label, because it is the field name and not the
            // property name.
            return "_barCodeMappingNo";
        }

        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_barCodeMappingNo":
                        return _barCodeMappingNo;
                    case "_sourceMask":
                        return _sourceMask;
                    case "_destinationMask":
                        return _destinationMask;
                    case "_sequence":
                        return _sequence;
                    case "_mappingType":
                        return _mappingType;
                    case "_siteID":
                        return _siteID;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null that arrives during IsLoading is skipped, so the field keeps its prior
                // value. A null outside loading makes the int and byte casts below throw
                // NullReferenceException, while the string fields accept it.
                if (value == null && IsLoading)
                    return;

                switch (memberName)
                {
                    case "_barCodeMappingNo":
                        _barCodeMappingNo = (int)value;
                        break;
                    case "_sourceMask":
                        _sourceMask = (string)value;
                        break;
                    case "_destinationMask":
                        _destinationMask = (string)value;
                        break;
                    case "_sequence":
                        _sequence = (int)value;
                        break;
                    case "_mappingType":
                        _mappingType = (byte)value;
                        break;
                    case "_siteID":
                        _siteID = (string)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        /// <summary>
        /// Orders by BarCodeMappingNo, not Sequence. Keys 2 and 5 with sequences 9 and 1 compare as
        /// -1, even though ordering by Sequence would put key 5 first.
        /// </summary>
        public int CompareTo(BarCodeMapping other)
        {
            return _barCodeMappingNo == other._barCodeMappingNo ? 0 : _barCodeMappingNo > other._barCodeMappingNo ? 1 : -1;
        }
    }
}
