/*
 * Holds one persisted record per crib bin: a string key plus twenty-four nullable integer slots,
 * each exposed as its own property and also together through the Prev array. The ORM reads and
 * writes the private fields by name through the IObjectHelper indexer, so each field name string
 * there and in the property setters must match its field exactly. Saving on the client collects
 * recalculation flags in _ForceRecalc. After a save, OnSaved hands those flags with the bin key to
 * STATION.DelayedUpdateBin and then clears them.
 */
using System;
using System.ComponentModel;
using Csla;
using Wilson.ORMapper;
using Csla.WORMapper;
using System.Data.SqlClient;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Rows are identified by CribBin alone. Sorting with CompareTo and both primary key overrides
    /// use that same field.
    /// </summary>
    [Serializable]
    [DataObject(true)]
    public class StationHistory: PersistBase<StationHistory>, IObjectHelper, IComparable<StationHistory>
    {
        /// <summary>
        /// Primary key value, returned by GetPrimaryKeyValue and named by GetPrimaryKeyMember as
        /// "_cribBin".
        /// </summary>
        private string _cribBin = null;
        /// <summary>
        /// Slots _prev1 through _prev24 start as null and stay null unless loaded or assigned; null
        /// is a distinct state from zero throughout this class.
        /// </summary>
        private int? _prev1 = null;
        private int? _prev2 = null;
        private int? _prev3 = null;
        private int? _prev4 = null;
        private int? _prev5 = null;
        private int? _prev6 = null;
        private int? _prev7 = null;
        private int? _prev8 = null;
        private int? _prev9 = null;
        private int? _prev10 = null;
        private int? _prev11 = null;
        private int? _prev12 = null;
        private int? _prev13 = null;
        private int? _prev14 = null;
        private int? _prev15 = null;
        private int? _prev16 = null;
        private int? _prev17 = null;
        private int? _prev18 = null;
        private int? _prev19 = null;
        private int? _prev20 = null;
        private int? _prev21 = null;
        private int? _prev22 = null;
        private int? _prev23 = null;
        private int? _prev24 = null;

        /// <summary>
        /// Gives indexed access to all twenty-four slots, so callers can loop over them instead of
        /// naming each property.
        /// </summary>
        public int?[] Prev 
        { 
            get 
            {
                // Sized 25 rather than 24 so that the array index equals the slot number: Prev[3]
                // is _prev3 and Prev[24] is _prev24.
                var ret = new int?[25];
                // Slot 0 has no backing field and is always null, so loops over the array should
                // start at 1.
                ret[0] = null;
                ret[1] = _prev1;
                ret[2] = _prev2;
                ret[3] = _prev3;
                ret[4] = _prev4;
                ret[5] = _prev5;
                ret[6] = _prev6;
                ret[7] = _prev7;
                ret[8] = _prev8;
                ret[9] = _prev9;
                ret[10] = _prev10;
                ret[11] = _prev11;
                ret[12] = _prev12;
                ret[13] = _prev13;
                ret[14] = _prev14;
                ret[15] = _prev15;
                ret[16] = _prev16;
                ret[17] = _prev17;
                ret[18] = _prev18;
                ret[19] = _prev19;
                ret[20] = _prev20;
                ret[21] = _prev21;
                ret[22] = _prev22;
                ret[23] = _prev23;
                ret[24] = _prev24;

                // A new array is built on every get, so writing into the returned array never
                // changes the object or marks it changed; use the PrevN setters for that.
                return ret; 
            } 
        }

        /// <summary>
        /// Adds recalculation flags before the normal save when the object has changes and runs at
        /// the client logical location. A save made elsewhere adds no flags here.
        /// </summary>
        public override StationHistory Save()
        {
            // Both conditions are required: an unchanged object adds no flags, and neither does a
            // save outside the client location.
            if(IsDirty && ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
            {
                // Uses |= so these flags combine with any already pending in _ForceRecalc rather
                // than replacing them.
                _ForceRecalc |= Util.DelayedUpdateFlags.ComputeOrderNeed;

                // A new record also asks for RebuildLeadTime. Example: a new, dirty object saved
                // on the client ends with ComputeOrderNeed | RebuildLeadTime; an existing one ends
                // with ComputeOrderNeed only.
                if(IsNew)
                    _ForceRecalc |= Util.DelayedUpdateFlags.RebuildLeadTime;
            }

            // The result of base.Save is returned unchanged, so callers should continue with the
            // returned object.
            return base.Save();
        }

        /// <summary>
        /// Runs after persistence and consumes the flags gathered by Save, passing them on for the
        /// saved bin.
        /// </summary>
        protected override void OnSaved(TransactionContext transaction)
        {
            // The base handling runs first, before the bin update below is requested.
            base.OnSaved(transaction);

            // Zero means no flags were set, so a save that added none requests no bin update.
            if (_ForceRecalc != 0)
            {
                // Passes the key together with the combined flags, so one call covers every reason
                // gathered since the last save.
                STATION.DelayedUpdateBin(CribBin, _ForceRecalc);
            }

            // Cleared even when nothing was sent, so flags from this save cannot carry over into a
            // later one.
            _ForceRecalc = 0;
        }

        #region MapPrimaryKey
        /// <summary>
        /// DataObjectField(true, false) marks CribBin as the primary key and not an identity
        /// column.
        /// </summary>
        [DataObjectField(true, false)]
        public string CribBin
        {
            get
            {
                return _cribBin;
            }

            set
            {
                // String equality: assigning the current value raises no change notifications.
                if (_cribBin != value)
                {
                    // Passes the old value and the field name, which must match the "_cribBin" key
                    // used by the IObjectHelper indexer.
                    OnPropertyChanging("CribBin", _cribBin, "_cribBin");
                    _cribBin = value;
                    OnPropertyChanged("CribBin");
                }
            }
        }
        #endregion
        #region MapMembers
        /// <summary>
        /// Every PrevN property follows this pattern: the getter returns the field and the setter
        /// raises change notifications only when the value differs.
        /// </summary>
        public int? Prev1
        {
            get
            {
                return _prev1;
            }

            set
            {
                // Lifted nullable comparison: null versus 5 counts as a change, null versus null
                // does not, and 5 versus 5 does not.
                if (_prev1 != value)
                {
                    // The third argument must be the literal field name, the same string the
                    // IObjectHelper indexer switches on.
                    OnPropertyChanging("Prev1", _prev1, "_prev1");
                    _prev1 = value;
                    OnPropertyChanged("Prev1");
                }
            }
        }
        public int? Prev2
        {
            get
            {
                return _prev2;
            }

            set
            {
                if (_prev2 != value)
                {
                    OnPropertyChanging("Prev2", _prev2, "_prev2");
                    _prev2 = value;
                    OnPropertyChanged("Prev2");
                }
            }
        }
        public int? Prev3
        {
            get
            {
                return _prev3;
            }

            set
            {
                if (_prev3 != value)
                {
                    OnPropertyChanging("Prev3", _prev3, "_prev3");
                    _prev3 = value;
                    OnPropertyChanged("Prev3");
                }
            }
        }
        public int? Prev4
        {
            get
            {
                return _prev4;
            }

            set
            {
                if (_prev4 != value)
                {
                    OnPropertyChanging("Prev4", _prev4, "_prev4");
                    _prev4 = value;
                    OnPropertyChanged("Prev4");
                }
            }
        }
        public int? Prev5
        {
            get
            {
                return _prev5;
            }

            set
            {
                if (_prev5 != value)
                {
                    OnPropertyChanging("Prev5", _prev5, "_prev5");
                    _prev5 = value;
                    OnPropertyChanged("Prev5");
                }
            }
        }
        public int? Prev6
        {
            get
            {
                return _prev6;
            }

            set
            {
                if (_prev6 != value)
                {
                    OnPropertyChanging("Prev6", _prev6, "_prev6");
                    _prev6 = value;
                    OnPropertyChanged("Prev6");
                }
            }
        }
        public int? Prev7
        {
            get
            {
                return _prev7;
            }

            set
            {
                if (_prev7 != value)
                {
                    OnPropertyChanging("Prev7", _prev7, "_prev7");
                    _prev7 = value;
                    OnPropertyChanged("Prev7");
                }
            }
        }
        public int? Prev8
        {
            get
            {
                return _prev8;
            }

            set
            {
                if (_prev8 != value)
                {
                    OnPropertyChanging("Prev8", _prev8, "_prev8");
                    _prev8 = value;
                    OnPropertyChanged("Prev8");
                }
            }
        }
        public int? Prev9
        {
            get
            {
                return _prev9;
            }

            set
            {
                if (_prev9 != value)
                {
                    OnPropertyChanging("Prev9", _prev9, "_prev9");
                    _prev9 = value;
                    OnPropertyChanged("Prev9");
                }
            }
        }
        public int? Prev10
        {
            get
            {
                return _prev10;
            }

            set
            {
                if (_prev10 != value)
                {
                    OnPropertyChanging("Prev10", _prev10, "_prev10");
                    _prev10 = value;
                    OnPropertyChanged("Prev10");
                }
            }
        }
        public int? Prev11
        {
            get
            {
                return _prev11;
            }

            set
            {
                if (_prev11 != value)
                {
                    OnPropertyChanging("Prev11", _prev11, "_prev11");
                    _prev11 = value;
                    OnPropertyChanged("Prev11");
                }
            }
        }
        public int? Prev12
        {
            get
            {
                return _prev12;
            }

            set
            {
                if (_prev12 != value)
                {
                    OnPropertyChanging("Prev12", _prev12, "_prev12");
                    _prev12 = value;
                    OnPropertyChanged("Prev12");
                }
            }
        }
        public int? Prev13
        {
            get
            {
                return _prev13;
            }

            set
            {
                if (_prev13 != value)
                {
                    OnPropertyChanging("Prev13", _prev13, "_prev13");
                    _prev13 = value;
                    OnPropertyChanged("Prev13");
                }
            }
        }
        public int? Prev14
        {
            get
            {
                return _prev14;
            }

            set
            {
                if (_prev14 != value)
                {
                    OnPropertyChanging("Prev14", _prev14, "_prev14");
                    _prev14 = value;
                    OnPropertyChanged("Prev14");
                }
            }
        }
        public int? Prev15
        {
            get
            {
                return _prev15;
            }

            set
            {
                if (_prev15 != value)
                {
                    OnPropertyChanging("Prev15", _prev15, "_prev15");
                    _prev15 = value;
                    OnPropertyChanged("Prev15");
                }
            }
        }
        public int? Prev16
        {
            get
            {
                return _prev16;
            }

            set
            {
                if (_prev16 != value)
                {
                    OnPropertyChanging("Prev16", _prev16, "_prev16");
                    _prev16 = value;
                    OnPropertyChanged("Prev16");
                }
            }
        }
        public int? Prev17
        {
            get
            {
                return _prev17;
            }

            set
            {
                if (_prev17 != value)
                {
                    OnPropertyChanging("Prev17", _prev17, "_prev17");
                    _prev17 = value;
                    OnPropertyChanged("Prev17");
                }
            }
        }
        public int? Prev18
        {
            get
            {
                return _prev18;
            }

            set
            {
                if (_prev18 != value)
                {
                    OnPropertyChanging("Prev18", _prev18, "_prev18");
                    _prev18 = value;
                    OnPropertyChanged("Prev18");
                }
            }
        }
        public int? Prev19
        {
            get
            {
                return _prev19;
            }

            set
            {
                if (_prev19 != value)
                {
                    OnPropertyChanging("Prev19", _prev19, "_prev19");
                    _prev19 = value;
                    OnPropertyChanged("Prev19");
                }
            }
        }
        public int? Prev20
        {
            get
            {
                return _prev20;
            }

            set
            {
                if (_prev20 != value)
                {
                    OnPropertyChanging("Prev20", _prev20, "_prev20");
                    _prev20 = value;
                    OnPropertyChanged("Prev20");
                }
            }
        }
        public int? Prev21
        {
            get
            {
                return _prev21;
            }

            set
            {
                if (_prev21 != value)
                {
                    OnPropertyChanging("Prev21", _prev21, "_prev21");
                    _prev21 = value;
                    OnPropertyChanged("Prev21");
                }
            }
        }
        public int? Prev22
        {
            get
            {
                return _prev22;
            }

            set
            {
                if (_prev22 != value)
                {
                    OnPropertyChanging("Prev22", _prev22, "_prev22");
                    _prev22 = value;
                    OnPropertyChanged("Prev22");
                }
            }
        }
        public int? Prev23
        {
            get
            {
                return _prev23;
            }

            set
            {
                if (_prev23 != value)
                {
                    OnPropertyChanging("Prev23", _prev23, "_prev23");
                    _prev23 = value;
                    OnPropertyChanged("Prev23");
                }
            }
        }
        /// <summary>
        /// Last slot; it fills index 24 of the Prev array.
        /// </summary>
        public int? Prev24
        {
            get
            {
                return _prev24;
            }

            set
            {
                if (_prev24 != value)
                {
                    OnPropertyChanging("Prev24", _prev24, "_prev24");
                    _prev24 = value;
                    OnPropertyChanged("Prev24");
                }
            }
        }
        #endregion
        /// <summary>
        /// Pending recalculation flags: set by Save, read and cleared by OnSaved. As a field of a
        /// Serializable class, it is part of the object's serialized state.
        /// </summary>
        private Util.DelayedUpdateFlags _ForceRecalc = 0;
        /// <summary>
        /// Protected, so code outside the class hierarchy cannot create instances with new.
        /// </summary>
        protected StationHistory()
        {
        }
        #region GetPrimaryKeyValue
        /// <summary>
        /// Returns the key value itself; it is null until CribBin is set or loaded.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _cribBin;
        }

        /// <summary>
        /// Must name the key field exactly as the indexer's case label does, because the mapper
        /// uses this string to reach the key.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_cribBin";
        }
        #endregion
        #region GetHelperMember
        /// <summary>
        /// Name-based field access for the ORM: each case string is a private field name, not a
        /// property name.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                // Reading gives the raw field values without change notifications; a nullable slot
                // with no value comes back as null.
                switch(memberName)
                {
                    case "_cribBin":
                        return _cribBin;
                    case "_prev1":
                        return _prev1;
                    case "_prev2":
                        return _prev2;
                    case "_prev3":
                        return _prev3;
                    case "_prev4":
                        return _prev4;
                    case "_prev5":
                        return _prev5;
                    case "_prev6":
                        return _prev6;
                    case "_prev7":
                        return _prev7;
                    case "_prev8":
                        return _prev8;
                    case "_prev9":
                        return _prev9;
                    case "_prev10":
                        return _prev10;
                    case "_prev11":
                        return _prev11;
                    case "_prev12":
                        return _prev12;
                    case "_prev13":
                        return _prev13;
                    case "_prev14":
                        return _prev14;
                    case "_prev15":
                        return _prev15;
                    case "_prev16":
                        return _prev16;
                    case "_prev17":
                        return _prev17;
                    case "_prev18":
                        return _prev18;
                    case "_prev19":
                        return _prev19;
                    case "_prev20":
                        return _prev20;
                    case "_prev21":
                        return _prev21;
                    case "_prev22":
                        return _prev22;
                    case "_prev23":
                        return _prev23;
                    case "_prev24":
                        return _prev24;
                    // Any name without a case throws, so a newly added field needs a case here and
                    // in the setter.
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }

            set
            {
                // While loading, a null value returns early, so the field keeps whatever it held
                // before. On a fresh object every field already starts as null.
                if(value == null && IsLoading)
                    return; // don't care about nulls while loading (Wilson uses them)

                // Writes go straight to the fields and raise no change notifications, unlike the
                // public property setters.
                switch(memberName)
                {
                    case "_cribBin":
                        // The value must be a string or null; any other type throws
                        // InvalidCastException.
                        _cribBin = (string) value;
                        break;
                    case "_prev1":
                        // A boxed int unboxes into int?, and null, reaching here only outside
                        // loading, clears the slot; any other boxed type throws.
                        _prev1 = (int?) value;
                        break;
                    case "_prev2":
                        _prev2 = (int?) value;
                        break;
                    case "_prev3":
                        _prev3 = (int?) value;
                        break;
                    case "_prev4":
                        _prev4 = (int?) value;
                        break;
                    case "_prev5":
                        _prev5 = (int?) value;
                        break;
                    case "_prev6":
                        _prev6 = (int?) value;
                        break;
                    case "_prev7":
                        _prev7 = (int?) value;
                        break;
                    case "_prev8":
                        _prev8 = (int?) value;
                        break;
                    case "_prev9":
                        _prev9 = (int?) value;
                        break;
                    case "_prev10":
                        _prev10 = (int?) value;
                        break;
                    case "_prev11":
                        _prev11 = (int?) value;
                        break;
                    case "_prev12":
                        _prev12 = (int?) value;
                        break;
                    case "_prev13":
                        _prev13 = (int?) value;
                        break;
                    case "_prev14":
                        _prev14 = (int?) value;
                        break;
                    case "_prev15":
                        _prev15 = (int?) value;
                        break;
                    case "_prev16":
                        _prev16 = (int?) value;
                        break;
                    case "_prev17":
                        _prev17 = (int?) value;
                        break;
                    case "_prev18":
                        _prev18 = (int?) value;
                        break;
                    case "_prev19":
                        _prev19 = (int?) value;
                        break;
                    case "_prev20":
                        _prev20 = (int?) value;
                        break;
                    case "_prev21":
                        _prev21 = (int?) value;
                        break;
                    case "_prev22":
                        _prev22 = (int?) value;
                        break;
                    case "_prev23":
                        _prev23 = (int?) value;
                        break;
                    case "_prev24":
                        _prev24 = (int?) value;
                        break;
                    default:
                        // The same missing-case failure as the getter, for writes.
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        #endregion
        #region Related Records

        #endregion
        #region Referential integrity rules
        #endregion
        #region IComparable
        /// <summary>
        /// Orders records by CribBin with culture-sensitive string.Compare; a null key sorts before
        /// any non-null key. The other record must not be null, because its field is read directly.
        /// </summary>
        public int CompareTo(StationHistory other)
        {
            return string.Compare(_cribBin, other._cribBin);
        }
        #endregion
    }
}
