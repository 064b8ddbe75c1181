/*
 * Wraps an audited record and reads its added and updated user IDs and dates by member name
 * through the record's IObjectHelper indexer. User names are looked up in EMPLOYEE and cached per
 * ID, so repeated reads query again only after the ID changes.
 */
using System;
using System.Data.SqlClient;
using Csla.WORMapper;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data.Util
{
    public class AuditHistory
    {
        private IAuditRecordLevelDetail _object;
        private string _addedByName;
        private string _addedByNameUID;
        private string _UpdatedByName;
        private string _UpdatedByNameUID;

        public IAuditRecordLevelDetail Source
        {
            get { return _object; }
        }
        protected AuditHistory()
        {
        }
        public AuditHistory(IAuditRecordLevelDetail auditObject)
        {
            _object = auditObject;
        }
        public string AddedBy
        {
            // The source must also implement IObjectHelper, or this cast throws
            // InvalidCastException.
            get { return (string)((IObjectHelper)_object)[_object.AddUIDMemberName]; }    
         }
        public string UpdatedBy
        {
            get { return (string)((IObjectHelper)_object)[_object.UpdateUIDMemberName]; }   
        }
        public DateTime? AddDate
        {
            get { return (DateTime?)((IObjectHelper)_object)[_object.AddDateMemberName]; }
        }
        public DateTime? UpdateDate
        {
            get { return (DateTime?)((IObjectHelper)_object)[_object.UpdateDateMemberName]; }
        }
        public string AddedByName
        {
            get
            {
                // Both cache fields start null, so a null AddedBy matches and returns null without
                // a lookup; a different ID triggers a fresh lookup.
                if (_addedByNameUID != AddedBy)
                {
                    _addedByName = EMPLOYEE.GetField<string>("NAME", AddedBy);
                    _addedByNameUID = AddedBy;
                }
                return _addedByName;
            }
        }
        public string UpdatedByName
        {
            get
            {
                if (_UpdatedByNameUID != UpdatedBy)
                {
                    _UpdatedByName = EMPLOYEE.GetField<string>("NAME", UpdatedBy);
                    _UpdatedByNameUID = UpdatedBy;
                }
                return _UpdatedByName;
            }
        }
    }
}
