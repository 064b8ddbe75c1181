/*
 * A request reason code, keyed by its code string, with a description and a child list of
 * per-status rows. AddStatus and RemoveStatus link or unlink statuses by reusing rows and setting
 * or clearing their deferred-delete flag, so no duplicates are created. Changing the code calls
 * UpdateChildForeignKeys to keep the children in step. A static setup registers referential rules
 * against three dependent tables and a friendly-name handler. The mapper moves field values
 * through the string-keyed IObjectHelper indexer.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Validation;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using Csla;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataObject(true)]
    [DisplayName("Request Reason Code")]
    [Permission(PermissionType.View, "Purchasing:Research Requests")]
    [Permission(PermissionType.Save, "Purchasing:Research Requests")]
    [Permission(PermissionType.Delete, "Purchasing:Research Requests")]
    [Permission(PermissionType.Add, "Purchasing:Research Requests")]
    public class ReqDetReasonCode : PersistBase<ReqDetReasonCode>, IObjectHelper, IComparable<ReqDetReasonCode>
    {

        #region Default generated code
        /// <summary>
        /// The primary key. It starts as null until a code is assigned or loaded.
        /// </summary>
        private string _reqDetReasonCodeMember = null;
        private string _reqDetReasonDescription;

        /// <summary>
        /// Linear scan of the child list that returns the first row with this status number, or
        /// null when none matches.
        /// </summary>
        protected ReqDetReasonCodeExt FindStatus(int nStatus)
        {
            foreach (ReqDetReasonCodeExt dtl in ReqDetReasonCodeExtList)
            {
                if (dtl.ReqDetStatusNo == nStatus)
                    return dtl;
            }
            return null;
        }
        /// <summary>
        /// If the status already has a row, the row is reused, and a row flagged for deferred
        /// delete is revived. As a result, remove-then-add of status 5 restores the old row instead
        /// of adding a second one. A new row takes the current code as its foreign key.
        /// </summary>
        public void AddStatus(int nStatus)
        {
            ReqDetReasonCodeExt dtl = null;
            if ((dtl = FindStatus(nStatus)) == null)
            {
                dtl = ReqDetReasonCodeExtList.AddNew();
                dtl.ReqDetStatusNo = nStatus;
                dtl.ReqDetReasonCode = ReqDetReasonCodeMember;
            }
            else
                if (dtl.DeferredDelete)
                    dtl.DeferredDelete = false;

        }
        /// <summary>
        /// Only flags the row; an unknown status is ignored, and the row stays in the list until
        /// the deletion is carried out.
        /// </summary>
        public void RemoveStatus(int nStatus)
        {
            ReqDetReasonCodeExt dtl = FindStatus(nStatus);
            if (dtl != null)
            {
                dtl.DeferredDelete = true;
            }

        }


        #region Property handler to update the child foreign keys whenever the parent changes

        /// <summary>
        /// Called from the key setter after the change is recorded, so children receive the new
        /// code value.
        /// </summary>
        private void OnReqDetReasonCodeChanged()
        {

            UpdateChildForeignKeys();
        }

        #endregion
        
        #region ReferentialIntegrityRules

        /// <summary>
        /// To be called from the Referential Integrity Rules.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            // Register the name handler
            FriendlyPropertyNameLookup.RegisterNameHandler(typeof(ReqDetReasonCode), GetFriendlyPropertyName);


            // Add Referential Integrity Rules here for this object - this object is the parent/independant table.  The child/dependant is ReqDetReasonCodeExt
            IMPLEMENT_RELATEDTABLEEX("ReqDetReasonCodeExt", "ReqDetReasonCode", IntegrityRule.DRT_DELETEREF);
            // The same rule kind is registered for requests that reference this code.
            IMPLEMENT_RELATEDTABLEEX("RequestDetail", "ReqDetReasonCode", IntegrityRule.DRT_DELETEREF);
            // The status history table refers to this code through a differently named column,
            // ReqDetStatusReasonCode.
            IMPLEMENT_RELATEDTABLEEX("RequestStatusHistory", "ReqDetStatusReasonCode", IntegrityRule.DRT_DELETEREF);

        }

        /// <summary>
        /// The instance hook delegates to the static registration so the name handler and rules are
        /// set up in one place.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {

            AddClassReferentialIntegrityRules();

        }

        /// <summary>
        /// Prefers a name from the DisplayColumn attribute; when that yields nothing, it falls back
        /// to stripping the "ReqDet" prefix. It always reports success.
        /// </summary>
        private static bool GetFriendlyPropertyName(object target, string propertyName, out string friendlyName)
        {
            friendlyName = FriendlyPropertyNameLookup.ExtractNameFromDisplayColumnAttribute(typeof(ReqDetReasonCode), propertyName);

            if (string.IsNullOrEmpty(friendlyName))
                friendlyName = FriendlyPropertyNameLookup.StripPrefix("ReqDet", propertyName);

            return true;
        }

        #endregion
        
        #region Primary key overrides

        public override object GetPrimaryKeyValue()
        {
            return _reqDetReasonCodeMember;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_reqDetReasonCodeMember";
        }

        /// <summary>
        /// DataObjectField(true, false) marks this as the key but not an identity column, so the
        /// code is supplied by the caller.
        /// </summary>
        [DataObjectField(true, false)]
        [DisplayColumn("Code", 0)]
        public string ReqDetReasonCodeMember
        {
            get { return _reqDetReasonCodeMember; }
            set
            {

                if (_reqDetReasonCodeMember != value)
                {

                    OnPropertyChanging("ReqDetReasonCodeMember", _reqDetReasonCodeMember, "_reqDetReasonCodeMember");
                    _reqDetReasonCodeMember = value;
                    PropertyHasChanged("ReqDetReasonCodeMember");


                    // I am the parent with children or parent with lookup so notify
                    OnReqDetReasonCodeChanged();


                }
            }
        }

        #endregion
        
        [DisplayColumn("Description", 1)]
        public string ReqDetReasonDescription
        {
            get { return _reqDetReasonDescription; }
            set
            {

                if ( _reqDetReasonDescription != value)
                {

                    OnPropertyChanging("ReqDetReasonDescription", _reqDetReasonDescription, "_reqDetReasonDescription");
                    _reqDetReasonDescription = value;
                    PropertyHasChanged("ReqDetReasonDescription");

                }
            }
        }


        #region Construction

        protected ReqDetReasonCode()
        {
        }
        #endregion

		#region IObjectHelper Members

        /// <summary>
        /// The field-name strings here must match the key member string and the names passed to
        /// OnPropertyChanging.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_reqDetReasonCodeMember":
                        return _reqDetReasonCodeMember;
                    case "_reqDetReasonDescription":
                        return _reqDetReasonDescription;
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
                    case "_reqDetReasonCodeMember":
                        // Outside loading, a null is stored as a null code; while loading, a null
                        // leaves the field untouched.
                        _reqDetReasonCodeMember = (string)value;
                        break;
                    case "_reqDetReasonDescription":
                        _reqDetReasonDescription = (string)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        #endregion

        #region Objects

        #region IComparable<ReqDetReasonCode> Members
        /// <summary>
        /// Registered property that backs the child list; the getter obtains it through
        /// GetRelatedChildList.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<ReqDetReasonCodeExt>> ReqDetReasonCodeExtListProperty = RegisterProperty<WORMapperBusinessListBase<ReqDetReasonCodeExt>>(new PropertyInfo<WORMapperBusinessListBase<ReqDetReasonCodeExt>>("ReqDetReasonCodeExtList"));
        [Browsable(false)]
        public WORMapperBusinessListBase<ReqDetReasonCodeExt> ReqDetReasonCodeExtList
        {
            get { return GetRelatedChildList<ReqDetReasonCodeExt>(ReqDetReasonCodeExtListProperty); }
        }

        public int CompareTo(ReqDetReasonCode other)
        {
            // string.Compare puts a null code before any non-null code.
            return string.Compare(_reqDetReasonCodeMember, other._reqDetReasonCodeMember);
        }
        #endregion
        #endregion
        #endregion
    }
}
