/*
 * Holds one process-wide permissions implementation in a static slot and forwards every instance
 * member to it, so an instance of this class behaves exactly like whatever was assigned to
 * SecurityMgr. The static HasObjectPermission overloads decide per entity type. They pick a crib,
 * refuse non-save operations on view types, then read PermissionAttribute entries, asking the
 * assigned manager only when an attribute names permissions. SecurityMgr must be assigned before
 * any instance member is used, because each one forwards through it without a null check.
 */
using System;
using ValviVik.CribMaster.Util;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data.Security
{
    /// <summary>
    /// Security manager proxy provides access to the shared security manager
    /// It is the current implementation of the shared security manager
    /// </summary>
    public class SecurityMgrProxy : ICurrentUserPermissions
    {
        #region Data
        /// <summary>
        /// The field is shared by all instances and all threads, and assigning it replaces the
        /// implementation for every caller.
        /// </summary>
        private static ICurrentUserPermissions _securityMgr = null;
        #endregion


        #region Security Mgr Instance

        public static ICurrentUserPermissions SecurityMgr
        {
            set
            {
                _securityMgr = value;
            }
            get
            {
                return _securityMgr;
            }
        }

        #endregion

        #region ICurrentUserPermissions Members

        public bool CurrentUserHasAccessTo(string name)
        {
            return _securityMgr.CurrentUserHasAccessTo(name);
        }

        public bool CurrentUserHasAccessTo(string name, int nCrib)
        {
            return _securityMgr.CurrentUserHasAccessTo(name, nCrib);
        }

        public bool CurrentUserHasAccessToCrib(string CribOrCribBin)
        {
            return _securityMgr.CurrentUserHasAccessToCrib(CribOrCribBin);
        }

        public bool CurrentUserHasAccessToCrib(int Crib)
        {
            return _securityMgr.CurrentUserHasAccessToCrib(Crib);
        }

        public EMPLOYEE CurrentEmployee
        {
            get
            {
                return _securityMgr.CurrentEmployee;
            }
        }

        public bool UserHasPermission(string employeeId, string permission)
        {
            return _securityMgr.UserHasPermission(employeeId, permission);
        }

        public bool UserHasPermission(string employeeId, string permission, int nCrib)
        {
            return _securityMgr.UserHasPermission(employeeId, permission, nCrib);
        }

        public void AppendCribAccessFilterEx(ref string strFilter, string pFieldName, string[] PrivilegeList)
        {
            _securityMgr.AppendCribAccessFilterEx(ref strFilter, pFieldName, PrivilegeList);
        }

        public void AppendCribAccessFilterEx(Csla.WORMapper.SQLFilterBuilder strFilter, string pFieldName, string[] PrivilegeList)
        {
            _securityMgr.AppendCribAccessFilterEx(strFilter, pFieldName, PrivilegeList);
        }

        public bool IsInteractive
        {
            get { return _securityMgr.IsInteractive; }
        }


        #endregion

        #region Object permissions
        public static bool HasObjectPermission(object entity, PermissionType type)
        {
            int nCrib;
            // An entity that knows its crib supplies it; otherwise the current crib number is
            // used.
            if (entity is ICribContext) {
                nCrib = ((ICribContext)entity).GetCrib();
            } else nCrib = Crib.CurrentCribNo;
            // A null entity is denied. This check comes after the crib lookup, which still reads
            // the current crib.
            if (entity == null) return false;
            return HasObjectPermission(entity.GetType(), type, nCrib);
        }

        public static bool HasObjectPermission(Type entityType, PermissionType type)
        {
            return HasObjectPermission(entityType, type, Crib.CurrentCribNo);
        }

        public static bool HasObjectPermission(Type entityType, PermissionType type, int nCrib)
        {
            // The result starts as allowed, so the check passes when no manager is assigned, the
            // type is null or the type has no PermissionAttribute.
            bool result = true;
            // only save permission is checked on views
            if (type != PermissionType.Save) {
                // Views may only be saved; any other permission on a view is refused, even when no
                // manager is assigned.
                if (IsView(entityType)) return false;
            }
            if (SecurityMgr != null)
            {
                if (entityType != null)
                {
                    // Check for permission on the given type
                    object[] attributes = entityType.GetCustomAttributes(
                        typeof (PermissionAttribute), false);
                    if (attributes.Length > 0)
                    {
                        result = HasObjectPermission(attributes, type, nCrib);
                        // A denied Save falls back to the Edit attribute. Example: a type with a
                        // Save attribute the user lacks and an Edit attribute the user holds is
                        // allowed to save. A type with only an Edit attribute never reaches this
                        // fallback for Save, because the missing Save attribute already yields
                        // true.
                        if (!result && type == PermissionType.Save) 
                            result = HasObjectPermission(attributes, PermissionType.Edit, nCrib);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only the first attribute whose type matches decides. Null permissions deny, an empty
        /// string allows, and anything else is checked against the manager for the given crib. If
        /// no attribute matches, access is allowed.
        /// </summary>
        private static bool HasObjectPermission(
            object[] attributes, PermissionType type, int nCrib)
        {
            bool result = false;
            bool found = false;
            foreach (object attribute in attributes)
            {
                PermissionAttribute permission =
                    (PermissionAttribute) attribute;

                if (permission.PermissionType == type)
                {
                    found = true;
                    if (permission.Permissions == null)
                    {
                        result = false;
                    }
                    else if (permission.Permissions == string.Empty)
                    {
                        result = true;
                    }
                    else
                    {
                        result = SecurityMgr.CurrentUserHasAccessTo(
                            permission.Permissions, nCrib);
                    }
                    break;
                }
            }
            if (!found) return true;
            return result;
        }

        private static bool IsView(Type entityType)
        {
            // A view is a type derived from the generic retrieve base without also deriving from
            // the persist base.
            return TypeHelper.IsSubclassOfRawGeneric(typeof (RetrieveBase<>), entityType) &&
            !TypeHelper.IsSubclassOfRawGeneric(typeof (PersistBase<>), entityType);    
        }
        #endregion


        public void VerifyTransactionPermission(TRANS pTrans)
        {
            _securityMgr.VerifyTransactionPermission(pTrans);
        }
        
    }
}
