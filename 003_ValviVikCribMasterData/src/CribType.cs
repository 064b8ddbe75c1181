/*
 * Lookup record pairing an integer code with a description, exposed as a name/value pair keyed by
 * Int16. Crib rows refer to it through their CribType column under a DRT_DELETEREF integrity rule.
 * Values arrive through the IObjectHelper indexer, and both property setters are internal.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;
using Csla;
using Csla.WORMapper;
using static Csla.WORMapper.Cfg;
using Csla.WORMapper.Validation;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Csla.Data;
using Csla.Validation;

namespace ValviVik.CribMaster.Data
{
    [Serializable()]
    [DataObject]
    public class CribType : PersistBase<CribType>, INameValueBase<Int16, string>, IObjectHelper, IComparable<CribType>
    {
        private int _cribTypeMember;
        private string _description;

        #region Business Methods
        /// <summary>
        /// Casts the int code to Int16 without a range check. In C#'s default unchecked context, a
        /// code above 32767 wraps; for example, 32768 becomes -32768.
        /// </summary>
        public Csla.NameValueListBase<Int16, string>.NameValuePair ToNameValuePair()
        {
            return new Csla.NameValueListBase<Int16, string>.NameValuePair((Int16)this._cribTypeMember, this._description);
        }

        #endregion

        // Utilizing the CSLA.WORMapper's ClassReferentialIntegrityRule
        private static void AddClassReferentialIntegrityRules()
        {
            // Declares that Crib rows reference this table through their CribType column, under
            // the DRT_DELETEREF rule.
            IMPLEMENT_RELATEDTABLEEX("Crib", "CribType", IntegrityRule.DRT_DELETEREF);
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        #region Presentation Properties

        /// <summary>
        /// Marked as primary key but not identity, unlike the id columns of the other records.
        /// </summary>
        [DataObjectField(true, false)]
        [ReadOnly(true)]
        public int CribTypeMember
        {
            get
            {
                return _cribTypeMember;
            }
            internal set
            {
                if (!(_cribTypeMember == value))
                {
                    this.OnPropertyChanging("CribTypeMember", _cribTypeMember, "_cribTypeMember");
                    _cribTypeMember = value;
                    OnPropertyChanged("CribTypeMember");
                }
            }
        }

        [ReadOnly(true)]
        public string Description
        {
            get
            {
                return _description;
            }
            internal set
            {
                if (_description != value)
                {
                    this.OnPropertyChanging("Description", _description, "_description");
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Unlike the other records, there is no public constructor taking startTracking.
        /// </summary>
        protected CribType() { }
        #endregion

        #region IObjectHelper
        public override object GetPrimaryKeyValue()
        {
            return _cribTypeMember;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_cribTypeMember";
        }

        /// <summary>
        /// Maps the two storage field names to fields; any other name throws.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_cribTypeMember":
                        return _cribTypeMember;
                    case "_description":
                        return _description;
                    default:
                        throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // While loading, a null leaves the field unchanged, so the int cast of
                // _cribTypeMember never sees a null.
                if (value == null && base.IsLoading)
                    return;

                switch (memberName)
                {
                    case "_cribTypeMember":
                        _cribTypeMember = (int)value;
                        break;
                    case "_description":
                        _description = (string)value;
                        break;
                    default:
                        throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        #endregion


        #region IComparable<CribType>

        /// <summary>
        /// Orders by the code alone, and a null argument throws.
        /// </summary>
        public int CompareTo(CribType other)
        {
            return this._cribTypeMember == other._cribTypeMember ? 0 : this._cribTypeMember > other._cribTypeMember ? 1 : -1;
        }

        #endregion
    }
}
