/*
 * Represents one interval type row, keyed by a byte, with a description and an optional flag byte,
 * all behind internal setters. The setters raise OnPropertyChanging and OnPropertyChanged only
 * when the value actually changes. The IObjectHelper indexer moves field values by member name
 * without those notifications. AddReferentialIntegrityRules registers a single rule that links
 * this type to WODefSchedule. ToNameValuePair exposes the key and description as a pair for
 * name-value lists, and CompareTo orders instances by the byte key.
 */
using System;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Csla.Data;
using System.ComponentModel;
using Csla;
using Csla.Core;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [System.ComponentModel.DataObject]
    public class IntervalType : 
        PersistBase<IntervalType>
        , INameValueBase<byte, string>
        , IObjectHelper, IComparable<IntervalType>
    {
        /// <summary>
        /// This is the primary key field; DataObjectField(true, false) on IntervalTypeMember marks
        /// it as a key but not an identity.
        /// </summary>
        private byte _intervalTypeMember;
        private string _intervalDescription;
        private byte? _intervalFlag;

        #region Referential Integrity Methods

		/// <summary>
		/// Registers one rule through IMPLEMENT_RELATEDTABLEEX with "WODefSchedule", "IntervalType"
		/// and IntegrityRule.DRT_DELETEREF. The override below is its only caller in this class.
		/// </summary>
		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("WODefSchedule", "IntervalType", IntegrityRule.DRT_DELETEREF);
		}


		/// <summary>
		/// Call functions in current class and any base classes that define Referential Integrity Rules.
		/// </summary>
        protected override void AddReferentialIntegrityRules()
		{
			// No base implementation is called in this override, so the rules it adds come from
			// AddClassReferentialIntegrityRules alone.
			AddClassReferentialIntegrityRules();
		}

        #endregion


        #region IntervalTypeMember
        /// <summary>
        /// Defines what interval type is represented by this entity.
        /// </summary>
        /// <returns></returns>
        [ReadOnly(true)]
        [DataObjectField( true, false )]
        public byte IntervalTypeMember
        {
            get
            {
                return _intervalTypeMember;
            }
            internal set
            {
                if (_intervalTypeMember != value)
                {
                    OnPropertyChanging("IntervalTypeMember", _intervalTypeMember, "_intervalTypeMember");
                    _intervalTypeMember = value;
                    OnPropertyChanged("IntervalTypeMember");
                }
            }
        }
        #endregion

        #region IntervalDescription
        /// <summary>
        /// Name of the interval type.      
        /// </summary>
        /// <returns></returns>
        [ReadOnly(true)]
        public string IntervalDescription
        {
            get
            {
                return _intervalDescription;
            }
            internal set
            {
                if (_intervalDescription != value)
                {
                    OnPropertyChanging("IntervalDescription", _intervalDescription, "_intervalDescription");
                    _intervalDescription = value;
                    OnPropertyChanged("IntervalDescription");
                }
            }
        }
        #endregion

        #region IntervalFlag
        /// <summary>
        /// Unused - Reserved for future use.
        /// </summary>
        /// <returns></returns>
        [ReadOnly(true)]
        public byte? IntervalFlag
        {
            get
            {
                return _intervalFlag;
            }
            internal set
            {
                byte? nNewValue = value;
                // This is a lifted byte? comparison: null against null is equal, but null against
                // 0 is not, so setting 0 on an empty flag still raises both notifications.
                if (_intervalFlag != nNewValue)
                {
                    OnPropertyChanging("IntervalFlag", _intervalFlag, "_intervalFlag");
                    _intervalFlag = value;
                    OnPropertyChanged("IntervalFlag");
                }
            }
        }
        #endregion

        protected IntervalType()
        {
        }

        #region IObjectHelper Members
        public override object GetPrimaryKeyValue()
        {
            // Returns the byte key boxed. GetPrimaryKeyMember below must name the same field.
            return _intervalTypeMember;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_intervalTypeMember";
        }

        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_intervalTypeMember":
                        return _intervalTypeMember;
                    case "_intervalDescription":
                        return _intervalDescription;
                    case "_intervalFlag":
                        return _intervalFlag;
                    default:
                        throw new System.Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // During loading, a null value is skipped and the field keeps its value. Outside
                // loading, a null for "_intervalTypeMember" throws on the byte unboxing, while
                // "_intervalDescription" and "_intervalFlag" accept it.
                if (value == null && IsLoading)
                    return;
                switch (memberName)
                {
                    case "_intervalTypeMember":
                        // The boxed value must be a byte exactly; a boxed int such as 3 throws
                        // InvalidCastException rather than being narrowed.
                        _intervalTypeMember = (byte) value;
                        break;
                    case "_intervalDescription":
                        _intervalDescription = (string)value;
                        break;
                    case "_intervalFlag":
                        _intervalFlag = (byte?) value;
                        break;
                    default:
                        throw new System.Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        #endregion

        #region INameValuePair implementation

        public Csla.NameValueListBase<byte, string>.NameValuePair ToNameValuePair()
        {
            // The key and description go into the pair as they are, so a null description stays
            // null in the pair.
            return new Csla.NameValueListBase<byte, string>.NameValuePair(_intervalTypeMember, _intervalDescription);
        }

        #endregion

        #region IComparable<IntervalType> Members

        /// <summary>
        /// Compares the byte keys numerically: 2 against 5 gives -1, 5 against 2 gives 1, and equal
        /// keys give 0. other must not be null.
        /// </summary>
        public int CompareTo(IntervalType other)
        {
            int nResult;
            if (_intervalTypeMember == other._intervalTypeMember)
                nResult = 0;
            else if (_intervalTypeMember > other._intervalTypeMember)
                nResult = 1;
            else
                nResult = -1;
            return nResult;
        }

        #endregion

    }
}
