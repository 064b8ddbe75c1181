/*
 * Maps one transaction reason record, keyed by its code and carrying a description, onto the
 * PersistBase persistence layer. The mapper reads and writes fields by name through the
 * IObjectHelper indexer. The same backing-field names are passed to OnPropertyChanging and
 * returned by GetPrimaryKeyMember, so those strings must stay in step with the indexer cases. A
 * static cache of reasons keyed by string is shared for lookups, and a referential rule ties the
 * code to the TransDetail table.
 */
using System;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using System.ComponentModel;             // Needed for DataObjectMethodAttribute and other References
using ValviVik.CribMaster.Data.Util;      // Needed for IPrimaryDescription
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [System.Runtime.Serialization.DataContractAttribute()]
    [DataObject(true)]
    public class TransReason : PersistBase<TransReason>, IPrimaryDescription, IObjectHelper, IComparable<TransReason>
    {
        /// <summary>
        /// Shared by every TransReason and built lazily by ReasonCodeCache, so read it only through
        /// that property.
        /// </summary>
        private static ObjectCache<TransReason, string> _reasonCodeCache;
        private string _transReasonCode;
        private string _transReasonDescription;
        #region Business Methods...
        #region Interface Implementations...
        /// <summary>
        /// Created on first access with AutoLoad switched on; each later access returns that same
        /// instance.
        /// </summary>
        public static ObjectCache<TransReason, string> ReasonCodeCache
        {
            get
            {
                if (_reasonCodeCache == null)
                {
                    _reasonCodeCache = new ObjectCache<TransReason, string>();
                    _reasonCodeCache.AutoLoad = true;
                }
                return _reasonCodeCache;
            }
        }
        #endregion
        #region Additional Referential Integrity 
        private static void AddClassReferentialIntegrityRules()
        {
            // Registers the TransReasonCode column of TransDetail as related to this record, with
            // the DRT_REQUIRED rule.
            IMPLEMENT_RELATEDTABLEEX("TransDetail", "TransReasonCode", IntegrityRule.DRT_REQUIRED);
        }
        /// <summary>
        /// Supplies this class's rules to the base class through the static helper.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }
        #endregion
        #region Inherits from IPrimaryDescription
        /// <summary>
        /// Uses the description as the display text; Browsable(false) keeps it out of property
        /// browsers.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string PrimaryDescription
        {
            get
            {
                return TransReasonDescription;
            }
        }

        #endregion
        #region Inherits from PersistBase

        /// <summary>
        /// DataObjectField marks the code as primary key but not an identity column.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [DisplayColumn("Code", 0)]
        [DataObjectField(true, false)]
        public string TransReasonCode
        {
            get { return _transReasonCode; }
            set
            {
                // The static string.Equals is null-safe and ordinal, so the change events fire
                // only on a real change: setting "A" twice raises them once.
                if (!string.Equals(_transReasonCode, value))
                {
                    // Passes the old value and the backing-field name, which matches the
                    // IObjectHelper case, before the field is replaced.
                    OnPropertyChanging("TransReasonCode", _transReasonCode, "_transReasonCode");
                    _transReasonCode = value;
                    OnPropertyChanged("TransReasonCode");
                }
            }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [DisplayColumn("Description", 1)]
        public string TransReasonDescription
        {
            get { return _transReasonDescription; }
            set
            {
                if (!string.Equals(_transReasonDescription, value))
                {
                    OnPropertyChanging("TransReasonDescription", _transReasonDescription, "_transReasonDescription");
                    _transReasonDescription = value;
                    OnPropertyChanged("TransReasonDescription");
                }
            }
        }

        #endregion

        #region Constructors...
        protected TransReason() { }
        #endregion

        #region Return Primary Key & Table Name...
        public override object GetPrimaryKeyValue()
        {
            return _transReasonCode;
        }
        /// <summary>
        /// Names the backing field, matching the indexer case below.
        /// </summary>
        protected override string GetPrimaryKeyMember() { return "_transReasonCode"; }
        #endregion
        #region IObjectHelper Implementation...
        /// <summary>
        /// Gives the mapper by-name access to the two backing fields; any other name throws in both
        /// get and set.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_transReasonCode":
                        return _transReasonCode;
                    case "_transReasonDescription":
                        return _transReasonDescription;
                    default: throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // While loading, a null value is ignored and the field keeps its current value,
                // which is null on a new instance.
                if (value == null && IsLoading) return;
                switch (memberName)
                {
                    case "_transReasonCode":
                        // The cast throws InvalidCastException if the mapper supplies a non-string
                        // value.
                        _transReasonCode = (string)value;
                        break;
                    case "_transReasonDescription":
                        _transReasonDescription = (string)value;
                        break;
                    default: throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        #endregion
        #endregion
        #region IComparable Implementation...
        /// <summary>
        /// Orders by code with string.Compare, which is culture-sensitive and puts a null code
        /// before any text; other must not be null.
        /// </summary>
        public int CompareTo(TransReason other)
        {
            return string.Compare(_transReasonCode, other._transReasonCode);
        }
        #endregion
    }
}
