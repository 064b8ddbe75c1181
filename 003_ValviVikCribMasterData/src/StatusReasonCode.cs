/*
 * Defines a persisted status reason code, a string key plus a description, with a static, lazily
 * created lookup cache used to turn codes into descriptions. Saves or deletes through the data
 * portal clear this cache and the SerialStatus cache. Each code also owns a child list of
 * StatusReasonCodeExt rows that link it to serial status numbers. AddStatus and RemoveStatus edit
 * that list by setting or clearing DeferredDelete rather than dropping rows.
 */
using System;
using System.ComponentModel;
using Csla;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// The same permission string is attached to each of the four permission types, so one
    /// permission covers add, edit, delete and view.
    /// </summary>
    [Serializable]
    [DataObject(true)]
    [Csla.WORMapper.Util.PermissionAttribute(Csla.WORMapper.Util.PermissionType.Add, "Misc:Define Status Reason Codes")]
    [Csla.WORMapper.Util.PermissionAttribute(Csla.WORMapper.Util.PermissionType.Edit, "Misc:Define Status Reason Codes")]
    [Csla.WORMapper.Util.PermissionAttribute(Csla.WORMapper.Util.PermissionType.Delete, "Misc:Define Status Reason Codes")]
    [Csla.WORMapper.Util.PermissionAttribute(Csla.WORMapper.Util.PermissionType.View, "Misc:Define Status Reason Codes")]
    public class StatusReasonCode : PersistBase<StatusReasonCode>, IPrimaryDescription, Wilson.ORMapper.IObjectHelper, System.IComparable<StatusReasonCode>
    {
        /// <summary>
        /// Shared by all instances; it is created on first access through StatusReasonCodeCache.
        /// </summary>
        static Csla.WORMapper.Util.ObjectCache<StatusReasonCode, string> _StatusReasonCodeCache;
        public static Csla.WORMapper.Util.ObjectCache<StatusReasonCode, string> StatusReasonCodeCache
        {
            get 
            {
	            // The cast to object makes this a reference null test, bypassing any == operator
	            // that ObjectCache may define.
	            if((object) _StatusReasonCodeCache == null)
                {
                    // AutoLoad is set when the cache is created, before it is first returned.
                    _StatusReasonCodeCache = new Csla.WORMapper.Util.ObjectCache<StatusReasonCode, string>()
                    {
                        AutoLoad = true
                    };
                }

                return _StatusReasonCodeCache;
            }
        }
        /// <summary>
        /// Clears cached data after deletes and updates, so the next reads fetch current rows
        /// instead of stale descriptions.
        /// </summary>
        protected override void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e)
        {
            base.DataPortal_OnDataPortalInvokeComplete(e);

            if(e.Operation == DataPortalOperations.Delete || e.Operation == DataPortalOperations.Update)
            {
                StatusReasonCodeCache.ClearCache();
                // The SerialStatus cache is cleared too, so its cached data is refreshed along
                // with these codes.
                SerialStatus.SerialStatusCache.ClearCache();
            }
        }

        /// <summary>
        /// Returns the description for a code, or an empty string when the code is null or empty or
        /// the cache returns nothing for it.
        /// </summary>
        public static string GetReasonCodeDescription(string reasonCode)
        {
            if (string.IsNullOrEmpty(reasonCode))
                return string.Empty;

            var srcd = StatusReasonCodeCache.ReadCache(reasonCode);

            if (srcd == null)
                return string.Empty;

            return srcd.StatusReasonDescription;
        }

        /// <summary>
        /// Linear search of the child list by status number; it returns the first match or null.
        /// Rows flagged DeferredDelete still match.
        /// </summary>
        protected StatusReasonCodeExt FindStatus(int nStatus)
        {
            foreach (StatusReasonCodeExt es in StatusReasonCodeExtList)
            {
                if (es.SerialStatusNo == nStatus)
                    return es;
            }

            return null;
        }
        /// <summary>
        /// Keeps at most one row per status number: calling AddStatus(3) twice adds one row. After
        /// RemoveStatus(3), AddStatus(3) just clears the flag again.
        /// </summary>
        public void AddStatus(int nStatus)
        {
            StatusReasonCodeExt es = null;

            if ((es = FindStatus(nStatus)) == null)
            {
                es = StatusReasonCodeExtList.AddNew();
                es.SerialStatusNo = nStatus;
                // The child row takes this object's key, so the key should be set before statuses
                // are added.
                es.StatusReasonCode = StatusReasonCodeMember;
            }
            else if (es.DeferredDelete == true)
                es.DeferredDelete = false;
        }

        /// <summary>
        /// Flags the row with DeferredDelete instead of removing it from the list; an unknown
        /// status number does nothing.
        /// </summary>
        public void RemoveStatus(int nStatus)
        {
            StatusReasonCodeExt es = FindStatus(nStatus);
            if (es != null)
            {
                es.DeferredDelete = true;
            }
        }

        /// <summary>
        /// Registers the three related tables that refer to StatusReasonCode, each with its
        /// integrity rule type.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            IMPLEMENT_RELATEDTABLEEX("SerialStatusHistory", "StatusReasonCode", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("StatusReasonCodeExt", "StatusReasonCode", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("ItemSerial", "StatusReasonCode", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        #region MapPrimaryKey
        private string _statusReasonCodeMember = null;

        [System.ComponentModel.Browsable(false)]
        public string PrimaryDescription
        {
            get
            {
                return StatusReasonDescription;
            }
        }

        [DataObjectField(true, false)]
        [ValviVik.CribMaster.Util.DisplayColumn("Reason Code", 0)]
        public string StatusReasonCodeMember
        {
            get
            {
                return _statusReasonCodeMember;
            }

            set
            {
                if (_statusReasonCodeMember != value)
                {
                    OnPropertyChanging("StatusReasonCodeMember", _statusReasonCodeMember, "_statusReasonCodeMember");
                    _statusReasonCodeMember = value;
                    OnPropertyChanged("StatusReasonCodeMember");
                }
            }
        }
        #endregion
        #region MapMembers
        private string _statusReasonDescription = null;

        [ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
        public string StatusReasonDescription
        {
            get
            {
                return _statusReasonDescription;
            }

            set
            {
                if (_statusReasonDescription != value)
                {
                    OnPropertyChanging("StatusReasonDescription", _statusReasonDescription, "_statusReasonDescription");
                    _statusReasonDescription = value;
                    OnPropertyChanged("StatusReasonDescription");
                }
            }
        }
        #endregion
        protected StatusReasonCode()
        {
        }
        #region GetPrimaryKeyValue
        public override object GetPrimaryKeyValue()
        {
            return _statusReasonCodeMember;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_statusReasonCodeMember";
        }
        #endregion
        #region GetHelperMember
        object Wilson.ORMapper.IObjectHelper.this[string memberName]
        {
            get
            {
                switch(memberName)
                {
                    case "_statusReasonCodeMember":
                        return _statusReasonCodeMember;
                    case "_statusReasonDescription":
                        return _statusReasonDescription;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }

            set
            {
                if(value == null && IsLoading)
                    return; // don't care about nulls while loading (Wilson uses them)

                switch(memberName)
                {
                    case "_statusReasonCodeMember":
                        _statusReasonCodeMember = (string) value;
                        break;
                    case "_statusReasonDescription":
                        _statusReasonDescription = (string) value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        #endregion
        #region Related Records
        /// <summary>
        /// Registered once, statically, so GetRelatedChildList can find the child list by this
        /// property.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<StatusReasonCodeExt>> StatusReasonCodeExtListProperty = RegisterProperty<WORMapperBusinessListBase<StatusReasonCodeExt>>(new PropertyInfo<WORMapperBusinessListBase<StatusReasonCodeExt>>("StatusReasonCodeExtList"));

        [System.ComponentModel.Browsable(false)]
        public WORMapperBusinessListBase<StatusReasonCodeExt> StatusReasonCodeExtList
        {
            get 
            {
                return GetRelatedChildList<StatusReasonCodeExt>(StatusReasonCodeExtListProperty);
            }
        }
        #endregion
        #region Referential integrity rules
        #endregion
        #region IComparable
        /// <summary>
        /// Orders by the code key with string.Compare; the other code must not be null, because its
        /// field is read directly.
        /// </summary>
        public int CompareTo(StatusReasonCode other)
        {
            return string.Compare(_statusReasonCodeMember, other._statusReasonCodeMember);
        }
        #endregion
    }
}
