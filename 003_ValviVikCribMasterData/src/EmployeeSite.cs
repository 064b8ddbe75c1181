/*
 * Holds one employee's access to one site, using plain backing fields for the mapped columns and a
 * CSLA managed DeferredDelete flag. New objects start with secondary site access. Validation
 * requires SiteAccessOption, keeps it between deny and secondary, and can reject deny or primary
 * under legacy compatibility. When employee security auditing is on and an audit user id is set,
 * saves and deletes write SecAuditHistory rows through SaveAuditData. Setters report changes under
 * the backing field name, the same key that IsDirtyField and the IObjectHelper indexer use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using Csla;
using Csla.Core;
using Csla.Core.FieldManager;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data;
using System.Xml.Serialization;
using Csla.Validation;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// EmployeeSite generated PersistBase class.
    /// </summary>

    [Serializable]
    [System.ComponentModel.DataObject(true)]
    public class EmployeeSite : PersistBase<EmployeeSite>, IDeferredDelete, IObjectHelper, IComparable<EmployeeSite>
    {
        private int _employeeSiteNo;
        private string _employeeID;
        private string _siteID;
        /// <summary>
        /// Nullable, so an unset value is caught by the required-value rule. SaveAuditData writes
        /// null as 0.
        /// </summary>
        private byte? _siteAccessOption;
        private byte? _cribAccessOption;

        #region Business Rule Generated Methods
        /// <summary>
        /// Sets the default access before checking rules. The value 2 lies inside the range and is
        /// not deny or primary, so a new object passes the SiteAccessOption rules.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
			_siteAccessOption = (byte)ACCESS_SECONDARY;
			this.ValidationRules.CheckRules();
		}

        #region DeferredDelete

        /// <summary>
        /// Allowed SiteAccessOption values. ACCESS_DENY and ACCESS_SECONDARY are the inclusive
        /// bounds of the range rules, so 0, 1 and 2 pass.
        /// </summary>
        public const byte ACCESS_DENY = 0;
        public const byte ACCESS_PRIMARY = 1;
        public const byte ACCESS_SECONDARY = 2;
        /// <summary>
        /// SecAuditType codes. A change is recorded as a removal of the old pairing followed by an
        /// addition of the current one.
        /// </summary>
        private const byte AUDIT_SITEACCESS_ADD = 11;
        private const byte AUDIT_SITEACCESS_REMOVE = 12;

        public bool DeferredDelete
        {
            get { return GetProperty(DeferredDeleteProperty); }
            set { SetProperty(DeferredDeleteProperty, value); }
        }
        #endregion

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<byte>, "SiteAccessOption");
            ValidationRules.AddRule(CustomRules.NullableMinValue<byte>, new Csla.Validation.CommonRules.MinValueRuleArgs<byte>("SiteAccessOption", EmployeeSite.ACCESS_DENY));
            ValidationRules.AddRule(CustomRules.NullableMaxValue<byte>, new Csla.Validation.CommonRules.MaxValueRuleArgs<byte>("SiteAccessOption", EmployeeSite.ACCESS_SECONDARY));
            ValidationRules.AddRule<EmployeeSite>(EmployeeSite.CompatibleAccess, "SiteAccessOption");
            // Rechecks the SiteAccessOption rules when DeferredDelete changes, because
            // CompatibleAccess lets deny or primary through once the record is flagged.
            ValidationRules.AddDependentProperty("DeferredDelete", "SiteAccessOption");
        }

        /// <summary>
        /// Fails only when every condition holds: the option is deny or primary, DeferredDelete is
        /// false, the object is new or its access option changed, and legacy compatibility is on.
        /// For example, a new record with option 1 gets the message formatted with "Primary", while
        /// option 0 gets "None".
        /// </summary>
        protected static bool CompatibleAccess(EmployeeSite target, Csla.Validation.RuleArgs e)
        {
            bool valid = true;
            if (((target.SiteAccessOption == EmployeeSite.ACCESS_DENY) || (target.SiteAccessOption == EmployeeSite.ACCESS_PRIMARY)) && !target.DeferredDelete && (target.IsNew || target.IsDirtyField("_siteAccessOption")))
            {
                if (GlobalSettingsCache.IsLegacyCompatible)
                {
                    e.Description = string.Format(Properties.Resource.IDS_MSG_INCOMPATIBLESITEACCESS, (target.SiteAccessOption == EmployeeSite.ACCESS_PRIMARY) ? "Primary" : "None");
                    valid = false;
                }

            }
            return valid;
        }

        /// <summary>
        /// Audits only when the AuditEmployeeSecurity option is true and an audit user id exists.
        /// For an existing record it first writes a removal for whatever changed, then always
        /// writes an addition for the current site and access option. A new record gets only the
        /// addition.
        /// </summary>
        protected override void OnSelfSaved(TransactionContext transaction)
        {
            if (ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get<bool>("Options", "AuditEmployeeSecurity", false) && !string.IsNullOrEmpty(EMPLOYEE.GetAuditUserId()))
            {
                if (!IsNew)
                {
                    object oldKeyValue;
                    // On a site change the removal targets the old site. It uses the old access
                    // option if that also changed, otherwise the current one.
                    if (IsDirtyField("_siteID", out oldKeyValue))
                    {
                        object oldValue;
                        byte? siteAccessOption;
                        if (IsDirtyField("_siteAccessOption", out oldValue))
                            siteAccessOption = (byte?)oldValue;
                        else
                            siteAccessOption = SiteAccessOption;

                        SaveAuditData(transaction, EmployeeSite.AUDIT_SITEACCESS_REMOVE, siteAccessOption, oldKeyValue.ToString());
                    }
                    else if (IsDirtyField("_siteAccessOption", out oldKeyValue))
                    {
                        // When only the access option changed, the removal keeps the current site
                        // with the old option.
                        SaveAuditData(transaction, EmployeeSite.AUDIT_SITEACCESS_REMOVE, (byte?)oldKeyValue, SiteID);
                    }
                }
                SaveAuditData(transaction, EmployeeSite.AUDIT_SITEACCESS_ADD, SiteAccessOption, SiteID);
            }
        }

        protected override void OnDeleted(TransactionContext transaction)
        {
            base.OnDeleted(transaction);
            // Runs after the base delete handling and records a removal of the deleted pairing
            // under the same audit conditions as saving.
            if (ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get<bool>("Options", "AuditEmployeeSecurity", false) && !string.IsNullOrEmpty(EMPLOYEE.GetAuditUserId()))
                SaveAuditData(transaction, EmployeeSite.AUDIT_SITEACCESS_REMOVE, SiteAccessOption, SiteID);
        }

        /// <summary>
        /// Inserts one history row through the given transaction, so it commits or rolls back with
        /// the save. DateTimeHelper.Now supplies the timestamp. A null access option is stored as
        /// 0.
        /// </summary>
        private void SaveAuditData(TransactionContext transaction, int AuditType, byte? siteAccessOption, string siteID)
        {
            transaction.ExecuteCommand("INSERT INTO SecAuditHistory(SiteID, EmployeeId, SecAuditType, SecAuditUID, SecAuditDate, SecScopeType) " +
               "VALUES({0}, {1}, {2}, {3}, {4}, {5})",
               siteID, EmployeeID, AuditType, EMPLOYEE.GetAuditUserId(), DateTimeHelper.Now, siteAccessOption.GetValueOrDefault());
        }
        #endregion

        [DataObjectField(true, true)]
        public int EmployeeSiteNo
        {
            get { return _employeeSiteNo; }
            set
            {
                if (_employeeSiteNo != value)
                {
                    // Fires only on an actual change and passes the old value with the backing
                    // field name that IsDirtyField looks up.
                    OnPropertyChanging("EmployeeSiteNo", _employeeSiteNo, "_employeeSiteNo");
                    _employeeSiteNo = value;
                    OnPropertyChanged("EmployeeSiteNo");
                }
            }
        }

        public string EmployeeID
        {
            get { return _employeeID; }
            set
            {
                if (_employeeID != value)
                {
                    OnPropertyChanging("EmployeeID", _employeeID, "_employeeID");
                    _employeeID = value;
                    OnPropertyChanged("EmployeeID");
                }
            }
        }

        public string SiteID
        {
            get { return _siteID; }
            set
            {
                if (_siteID != value)
                {
                    OnPropertyChanging("SiteID", _siteID, "_siteID");
                    _siteID = value;
                    OnPropertyChanged("SiteID");
                }
            }
        }

        public byte? SiteAccessOption
        {
            get { return _siteAccessOption; }
            set
            {
                if (_siteAccessOption != value)
                {
                    OnPropertyChanging("SiteAccessOption", _siteAccessOption, "_siteAccessOption");
                    _siteAccessOption = value;
                    OnPropertyChanged("SiteAccessOption");
                }
            }
        }

        public byte? CribAccessOption
        {
            get { return _cribAccessOption; }
            set
            {
                if (_cribAccessOption != value)
                {
                    OnPropertyChanging("CribAccessOption", _cribAccessOption, "_cribAccessOption");
                    _cribAccessOption = value;
                    OnPropertyChanged("CribAccessOption");
                }
            }
        }

        protected EmployeeSite()
        {
        }

        public EmployeeSite(bool startTracking)
            : base(startTracking)
        {
        }

        public override object GetPrimaryKeyValue()
        {
            return _employeeSiteNo;
        }

        /// <summary>
        /// Names the backing field rather than the property, matching the IObjectHelper member
        /// keys.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_employeeSiteNo";
        }

        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_employeeSiteNo": return _employeeSiteNo;
                    case "_employeeID": return _employeeID;
                    case "_siteID": return _siteID;
                    case "_siteAccessOption": return _siteAccessOption;
                    case "_cribAccessOption": return _cribAccessOption;
                }
                // Any member name outside the five mapped fields throws.
                throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
            }
            set
            {
                // While loading, a null value is ignored, so the field keeps its default.
                if (value == null && IsLoading)
                    return;
                switch (memberName)
                {
                    case "_employeeSiteNo": _employeeSiteNo = (int)value; return;
                    case "_employeeID": _employeeID = (string)value; return;
                    case "_siteID": _siteID = (string)value; return;
                    case "_siteAccessOption": _siteAccessOption = (byte?)value; return;
                    case "_cribAccessOption": _cribAccessOption = (byte?)value; return;
                }
                throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
            }
        }

        public int CompareTo(EmployeeSite other)
        {
            // Orders by EmployeeSiteNo alone.
            return _employeeSiteNo.CompareTo(other._employeeSiteNo);
        }

        /// <summary>
        /// DeferredDelete is the only CSLA managed property here. The mapped columns use plain
        /// fields.
        /// </summary>
        private static PropertyInfo<bool> DeferredDeleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));
    }
}
