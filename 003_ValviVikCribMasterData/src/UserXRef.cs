/*
 * Maps a cross-reference row that links a from identifier to a to identifier, each with an
 * optional byte type code, under a numeric identity key. The property setters raise change events
 * only on real changes. The mapper reads and writes fields by backing-field name through the
 * IObjectHelper indexer. Names the indexer does not know go to the inherited
 * IObjectHelperUnknownGet and IObjectHelperUnknownSet instead of throwing. Foreign-key assignment
 * from referential rules is limited to the ToID column.
 */
using System;
using Csla.WORMapper;
using Wilson.ORMapper;
using System.ComponentModel;             // Needed for DataObjectMethodAttribute and other References


namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataObject(true)]
    public class UserXRef : PersistBase<UserXRef>, ISupportCustomFields, IObjectHelper, IComparable<UserXRef>
    {
        private int _userXRefNo;
        private string _fromID;
        private Nullable<byte> _fromIDType;
        private string _toID;
        private Nullable<byte> _toIDType;
        #region Referential Integrity Overrides
        /// <summary>
        /// Only a rule whose foreign column is exactly ToID reaches the base. For a rule on FromID
        /// or any other column, base.SetForeignKey never runs.
        /// </summary>
        protected override void SetForeignKey(Csla.WORMapper.Util.ReferentialIntegrityRule rule, object key)
        {
            if (rule.ForeignColumnName.Equals("ToID"))
                base.SetForeignKey(rule, key);
        }
        #endregion
        #region Inherits from PersistBase

        /// <summary>
        /// DataObjectField marks this as both primary key and identity; the internal setter keeps
        /// outside code from changing it.
        /// </summary>
        [DataObjectField(true, true)]
        [System.ComponentModel.ReadOnly(true)]
        public int UserXRefNo
        {
            get { return _userXRefNo; }
            internal set
            {
                if (!_userXRefNo.Equals(value))
                {
                    OnPropertyChanging("UserXRefNo", _userXRefNo, "_userXRefNo");
                    _userXRefNo = value;
                    OnPropertyChanged("UserXRefNo");
                }
            }
        }
        /// <summary>
        /// Plain public setters, unlike the number, so any caller may set both ends and their
        /// types.
        /// </summary>
        public string FromID
        {
            get { return _fromID; }
            set
            {
                if (!string.Equals(_fromID, value))
                {
                    OnPropertyChanging("FromID", _fromID, "_fromID");
                    _fromID = value;
                    OnPropertyChanged("FromID");
                }
            }
        }
        /// <summary>
        /// Null means no type is stored; the static Equals treats null over null as no change, so
        /// no events fire.
        /// </summary>
        public Nullable<byte> FromIDType
        {
            get { return _fromIDType; }
            set
            {
                if (!Nullable<byte>.Equals(_fromIDType, value))
                {
                    OnPropertyChanging("FromIDType", _fromIDType, "_fromIDType");
                    _fromIDType = value;
                    OnPropertyChanged("FromIDType");
                }
            }
        }
        public string ToID
        {
            get { return _toID; }
            set
            {
                if (!string.Equals(_toID, value))
                {
                    OnPropertyChanging("ToID", _toID, "_toID");
                    _toID = value;
                    OnPropertyChanged("ToID");
                }
            }
        }
        public Nullable<byte> ToIDType
        {
            get { return _toIDType; }
            set
            {
                if (!Nullable<byte>.Equals(_toIDType, value))
                {
                    OnPropertyChanging("ToIDType", _toIDType, "_toIDType");
                    _toIDType = value;
                    OnPropertyChanged("ToIDType");
                }
            }
        }

        #endregion

        #region Return Primary Key & Table Name...
        /// <summary>
        /// Returned boxed; it stays 0 until the mapper loads or sets a number.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _userXRefNo;
        }
        protected override string GetPrimaryKeyMember() { return "_userXRefNo"; }
        #endregion
        #region IObjectHelper Implementation...
        /// <summary>
        /// Handles the five mapped fields, and passes any other name to the inherited
        /// unknown-member handlers instead of throwing.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_userXRefNo":
                        return _userXRefNo;
                    case "_fromID":
                        return _fromID;
                    case "_fromIDType":
                        return _fromIDType;
                    case "_toID":
                        return _toID;
                    case "_toIDType":
                        return _toIDType;
                    default:
                        return IObjectHelperUnknownGet(memberName);
                }
            }
            set
            {
                // During loading a null is dropped before the switch, so the handler for an
                // unknown member never sees a load-time null.
                if (value == null && IsLoading) return;
                switch (memberName)
                {
                    case "_userXRefNo":
                        // Needs a boxed int; a null here outside loading throws when it is
                        // unboxed.
                        _userXRefNo = (int)value;
                        break;
                    case "_fromID":
                        _fromID = (string)value;
                        break;
                    case "_fromIDType":
                        _fromIDType = (Nullable<byte>)value;
                        break;
                    case "_toID":
                        _toID = (string)value;
                        break;
                    case "_toIDType":
                        _toIDType = (Nullable<byte>)value;
                        break;
                    default:
                        IObjectHelperUnknownSet(memberName, value);
                        break;
                }
            }
        }
        #endregion
        #region IComparable Implementation...
        /// <summary>
        /// Three-way comparison of the numbers without subtraction, which avoids overflow; other
        /// must not be null.
        /// </summary>
        public int CompareTo(UserXRef other)
        {
            return _userXRefNo == other._userXRefNo ? 0 : _userXRefNo > other._userXRefNo ? 1 : -1;
        }
        #endregion
        #region Constructors...
        /// <summary>
        /// Protected, so outside code must use the public overload, which forwards startTracking to
        /// the base constructor.
        /// </summary>
        protected UserXRef() : base() { }
        public UserXRef(bool startTracking) : base(startTracking) { }
        #endregion
    }
}
