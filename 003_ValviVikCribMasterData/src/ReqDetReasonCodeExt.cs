/*
 * One link row between a reason code and a request status number. The row carries a
 * deferred-delete flag that the parent reason code sets and clears. The primary key member names
 * only the code field, while the id combines both parts so rows for the same code stay distinct.
 * The mapper moves the two fields through the string-keyed IObjectHelper indexer.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Reflection;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;
using Csla;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataObject(true)]
    public class ReqDetReasonCodeExt : PersistBase<ReqDetReasonCodeExt>, IDeferredDelete, IObjectHelper, IComparable<ReqDetReasonCodeExt>
    {
        #region Default generated code

        /// <summary>
        /// This foreign key is copied from the parent's code when the parent creates the row.
        /// </summary>
        private string _reqDetReasonCode = null;
        private int _reqDetStatusNo = 0;

        /// <summary>
        /// Part of IDeferredDelete; set and cleared by the parent's RemoveStatus and AddStatus
        /// rather than by removing the row from the list.
        /// </summary>
        public bool DeferredDelete
        {
            get { return GetProperty<bool>(DeferredDeleteProperty); }
            set { SetProperty<bool>(DeferredDeleteProperty, value); }
        }
        
        #region Primary key overrides

        /// <summary>
        /// Only the code is reported as the key value, so rows that differ only by status return
        /// the same value here.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _reqDetReasonCode;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_reqDetReasonCode";
        }

        /// <summary>
        /// Both key parts are joined with a comma so two rows that share a reason code but differ in
        /// status get distinct ids.
        /// </summary>
        protected override object GetIdValue()
        {
            // For example, code "A" with status 3 gives the id "A,3", and status 0 gives "A,0".
            return _reqDetReasonCode + "," + _reqDetStatusNo.ToString();
        }

        /// <summary>
        /// Both this and ReqDetStatusNo are marked as key parts, and neither is an identity column.
        /// </summary>
        [DataObjectField(true, false)]
        public string ReqDetReasonCode
        {
            get { return _reqDetReasonCode; }
            set
            {

                if ( _reqDetReasonCode != value)
                {

                    OnPropertyChanging("ReqDetReasonCode", _reqDetReasonCode, "_reqDetReasonCode");
                    _reqDetReasonCode = value;
                    PropertyHasChanged("ReqDetReasonCode");

                }
            }
        }

        #endregion
        
        [DataObjectField(true, false)]
        public int ReqDetStatusNo
        {
            get { return _reqDetStatusNo; }
            set
            {

                if ( _reqDetStatusNo != value)
                {
                    OnPropertyChanging("ReqDetStatusNo", _reqDetStatusNo, "_reqDetStatusNo");
                    _reqDetStatusNo = value;
                    PropertyHasChanged("ReqDetStatusNo");

                }
            }
        }


        #region Construction

        protected ReqDetReasonCodeExt()
        {
        }
        #endregion

		#region IObjectHelper Members

        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_reqDetReasonCode":
                        return _reqDetReasonCode;
                    case "_reqDetStatusNo":
                        return _reqDetStatusNo;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // make sure we should be in here - only mapping should be calling this property
                if (value == null && IsLoading == true)
                    return;

                switch (memberName)
                {
                    case "_reqDetReasonCode":
                        _reqDetReasonCode = (string)value;
                        break;
                    case "_reqDetStatusNo":
                        // Unboxing to int throws if a null arrives outside loading.
                        _reqDetStatusNo = (int)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

		#endregion

        #region IComparable<ReqDetReasonCodeExt> Members
        private static PropertyInfo<bool> DeferredDeleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));

        public int CompareTo(ReqDetReasonCodeExt other)
        {
            // Compares only the code, so rows that share a code but differ in status compare as
            // equal.
            return string.Compare(_reqDetReasonCode, other._reqDetReasonCode);
        }
        #endregion

        #endregion
    }
}
