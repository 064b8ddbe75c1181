/*
 * Represents one row of the Reports table as a change-tracked business object. Data reaches its
 * fields through an indexer that the mapper uses, keyed by field name. Callers edit its
 * ReportSecurity and ReportSite child lists through Add and Remove methods that only set or clear
 * a DeferredDelete flag. OnSave then drops the flagged children and recomputes ReportSiteOption
 * before the base save runs. A nested command builds one section's report list for an employee,
 * filtered by permissions and optionally by site access, and static helpers look reports up by
 * file name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Csla;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Csla.WORMapper;
using System.Data;
using System.Text;
namespace ValviVik.CribMaster.Data
{
    #region class Reports

    /// <summary>
    /// This is a generated <see cref="Reports"/> business object.
    /// This class is on table Reports.
    /// </summary>
    [System.Serializable]
    [System.ComponentModel.DataObject]
    public partial class Reports : PersistBase<Reports>, IActiveRecord, IComparable<Reports>
    {
        #region Fields

        /// <summary>
        /// Primary key; GetPrimaryKeyMember returns this field's name, so the mapper reads and
        /// writes it through the indexer under the key "_reportId".
        /// </summary>
        private int _reportId;
        private int _reportSectionId;
        private string _reportName;
        private string _reportFilename;
        private int? _reportSequence;
        private bool? _reportAutoSelect;
        private bool? _reportDisableSort;
        private string _reportHeader;
        private string _reportFooter;
        private int? _sensitivityLevel;
        private string _reportDescription;
        private byte? _interactiveOption;
        /// <summary>
        /// OnSave sets this to 1 when the site access list has any entry and to 0 otherwise; the
        /// site-filtered list query treats null or 0 as a report not restricted by site.
        /// </summary>
        private byte? _reportSiteOption;
        /// <summary>
        /// Null counts as active, both in IActiveRecord.IsActiveRecord and in the list queries,
        /// which match REPORTINACTIVE IS NULL OR 0.
        /// </summary>
        private bool? _reportInactive;
        private int? _renderCount;

        #endregion Fields

        #region Structure

        /// <summary>
        /// This class is used as a class-level command object for doing GetEmployeeFilteredList
        /// </summary>
        [System.Serializable]
        internal class GetEmployeeFilteredReportListCommand : Csla.WORMapper.CommandWithArg<
            IList<Reports>, 
            GetEmployeeFilteredReportListCommand, 
            string /*EMPLOYEEID*/,
            int /*SECTIONID*/,
            bool /*Enable Site Security*/
            >
        {
            /// <summary>
            /// The first argument is an employee id resolved with EMPLOYEE.Get; the second and
            /// third are the section id and the site-filter switch, and the built list becomes the
            /// command result.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                _result = GetEmployeeFilteredReportScheduleList(
                    EMPLOYEE.Get(_arg), _arg2, _arg3);
            }

            /// <summary>
            /// Doubles each single quote so the text can sit inside a single-quoted SQL literal,
            /// e.g. O'Neil becomes O''Neil; a null value converts to an empty string first.
            /// </summary>
            private static string QuoteSqlText(object value)
            {
                return Convert.ToString(value).Replace("'", "''");
            }

            /// <summary>
            /// Returns the active reports of one section that the employee may see; without site
            /// filtering one query is run, with it two queries (siteless reports and
            /// site-restricted reports) are merged.
            /// </summary>
            private static IList<Reports>
            GetEmployeeFilteredReportScheduleList(EMPLOYEE e, int sectionId, bool EnableSiteFilter)
            {
                // Computed once up front; when true, the per-report HasPermission checks are
                // skipped in both branches.
                bool bHasAllReportPermissions = ReportSecurity.HasAllReportPermissions();
                // A null employee falls back to the current user.
                if (e == null)
                    e = EMPLOYEE.Get(EMPLOYEE.GetCurrentUserId());
                // Collects the reports that pass the permission check and is the list returned in
                // every case except the all-permissions, non-site one.
                WORMapperEditableRootList<Reports> ll = WORMapperEditableRootList<Reports>.Create();
                Reports r;
                if (!EnableSiteFilter)
                {
                    // If no employee could be found even after the fallback, nothing is queried
                    // and the empty list is returned at the end.
                    if (e != null)
                    {                        
                        SQLFilterBuilder fb = new SQLFilterBuilder();
                        // Only the section and the inactive flag restrict this query, so an unset
                        // inactive flag counts as active.
                        fb.AppendFormat("REPORTSECTIONID={0} AND (REPORTINACTIVE IS NULL OR REPORTINACTIVE=0)", sectionId);
                        // Rows come back ordered by ReportId.
                        WORMapperReadOnlyListBase<Reports> rl = Reports.GetReadOnlyList(fb.GetFilterString(), "ReportId", fb.Parameters);
                        // With all permissions the read-only list itself is returned, after
                        // AllowEdit is switched on, instead of the editable list built below.
                        if (bHasAllReportPermissions)
                        {
                            rl.AllowEdit = true;
                            return rl;
                        }
                        // Otherwise each report is copied into the editable list only when the
                        // employee has permission for it.
                        foreach (Reports lr in rl)
                        {
                            r = lr;
                            if (e.HasPermission(r))
                                ll.Add(r);
                        }
                    }
                }
                else
                {
                    // First query: active reports of the section with no site restriction, meaning
                    // REPORTSITEOPTION is null or 0.
                    var fbReportsNoSiteID = string.Format("REPORTSECTIONID={0} AND (REPORTINACTIVE IS NULL OR REPORTINACTIVE=0) AND (REPORTSITEOPTION IS NULL OR REPORTSITEOPTION = 0)", sectionId);

                    StringBuilder sbReportsInSiteList = new StringBuilder();
                    // Second query: active reports of the section with REPORTSITEOPTION = 1 and at
                    // least one ReportSite row for the report; the EXISTS subquery opened here is
                    // finished and closed by the site clause appended next.
                    sbReportsInSiteList.Append(string.Format("REPORTSECTIONID={0} AND (REPORTINACTIVE IS NULL OR REPORTINACTIVE=0) AND REPORTSITEOPTION = 1 AND (EXISTS (SELECT * FROM reportsite WHERE Reports.ReportId=ReportSite.ReportId",
                        sectionId, e.Id));                    

                    // Without CribSecurity a ReportSite row qualifies when its site is the
                    // employee's own site or a site whose SITEPROFILE lists the employee's site as
                    // parent.
                    if (!GlobalSettingsCache.CribSecurity)
                        sbReportsInSiteList.Append(
                            string.Format(
                                " AND (ReportSite.SITEID='{0}' OR EXISTS (SELECT * FROM SITEPROFILE WHERE SITEPROFILE.SITEID=ReportSite.SITEID AND SITEPROFILE.PARENTSITEID='{0}'))))",
                                QuoteSqlText(e.EmployeeSiteID)));
                    else
                    {
                        // With CribSecurity a ReportSite row qualifies when VEMPLOYEESITE has that
                        // site for this employee with a non-zero site access option; the quoted
                        // employee id fills placeholder {1}.
                        sbReportsInSiteList.Append(
                            string.Format(
                                " AND EXISTS (select * from VEMPLOYEESITE t2 where ReportSite.SITEID=t2.siteid AND t2.employeeid='{1}' AND t2.siteaccessoption <> 0)))",
                                sectionId, QuoteSqlText(e.Id)));
                    }
                    // Both queries are run without an explicit sort order.
                    var sitelessRpts = Reports.GetReadOnlyList(fbReportsNoSiteID);
                    var hassitereports = Reports.GetReadOnlyList(sbReportsInSiteList.ToString());

                    // The permission check applies to site-restricted and siteless reports alike.
                    if (!bHasAllReportPermissions)
                    {
                        // Site-restricted reports are added first, so they precede the siteless
                        // ones in the result.
                        foreach (Reports lr in hassitereports)
                        {
                            r = lr;
                            if (e.HasPermission(r))
                                ll.Add(r);
                        }
                        foreach (Reports lr in sitelessRpts)
                        {
                            r = lr;
                            if (e.HasPermission(r))
                                ll.Add(r);
                        }
                    }
                    else
                    {
                        // With all permissions both lists are added unfiltered, in the same order
                        // as above.
                        ll.AddRange(hassitereports);
                        ll.AddRange(sitelessRpts);
                    }

                    return ll;
                }
                return ll;
            }
        }
        #endregion Structure

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Reports"/> class.
        /// </summary>
        protected Reports()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Reports"/> class.
        /// </summary>
        /// <param name="startTracking">A flag to indicate whether or not to start tracking.</param>
        public Reports(bool startTracking)
            : base(startTracking)
        {
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// A report is active unless ReportInactive is exactly true; null and false both count as
        /// active.
        /// </summary>
        bool IActiveRecord.IsActiveRecord
        {
            get
            {
                return ReportInactive != true;
            }
        }

        /// <summary>
        /// Marked as the key and as database generated through DataObjectField(true, true); the
        /// setter is internal, so only this assembly can assign the id.
        /// </summary>
        [DisplayColumn("No.", 9)]
        [DataObjectField(true, true)]
        [ReadOnly(true)]
        public int ReportId
        {
            get
            {
                return _reportId;
            }
            // Each property setter follows the same pattern: only on a real change it calls
            // OnPropertyChanging with the old value and the field name, assigns, then calls
            // OnPropertyChanged.
            internal set
            {
                // Assigning the current value raises no notifications.
                if (_reportId != value)
                {
                    OnPropertyChanging("ReportId", _reportId, "_reportId");
                    _reportId = value;
                    OnPropertyChanged("ReportId");
                }
            }
        }

        /// <summary>
        /// Must be non-zero and refer to an existing ReportSection, per the rules added in
        /// AddBusinessRules.
        /// </summary>
        [DisplayColumn("Report Section", 0)]
        public int ReportSectionId
        {
            get
            {
                return _reportSectionId;
            }
            set
            {
                if (_reportSectionId != value)
                {
                    OnPropertyChanging("ReportSectionId", _reportSectionId, "_reportSectionId");
                    _reportSectionId = value;
                    OnPropertyChanged("ReportSectionId");
                }
            }
        }

        /// <summary>
        /// Validated by the UniqueName rule registered in AddBusinessRules.
        /// </summary>
        [DisplayColumn("Report Name", 1)]
        public string ReportName
        {
            get
            {
                return _reportName;
            }
            set
            {
                if (_reportName != value)
                {
                    OnPropertyChanging("ReportName", _reportName, "_reportName");
                    _reportName = value;
                    OnPropertyChanged("ReportName");
                }
            }
        }

        /// <summary>
        /// Lookups by file name match on the bare name, and a duplicate name only produces a
        /// warning, not an error.
        /// </summary>
        [DisplayColumn("File Name", 2)]
        public string ReportFilename
        {
            get
            {
                return _reportFilename;
            }
            set
            {
                if (_reportFilename != value)
                {
                    OnPropertyChanging("ReportFilename", _reportFilename, "_reportFilename");
                    _reportFilename = value;
                    OnPropertyChanged("ReportFilename");
                }
            }
        }

        [DisplayColumn("Seq", 4)]
        public int? ReportSequence
        {
            get
            {
                return _reportSequence;
            }
            set
            {
                // Comparison of nullables means changing between null and a value also counts as a
                // change and raises notifications.
                if (_reportSequence != value)
                {
                    OnPropertyChanging("ReportSequence", _reportSequence, "_reportSequence");
                    _reportSequence = value;
                    OnPropertyChanged("ReportSequence");
                }
            }
        }

        [DisplayColumn("Auto-select", 8)]
        public bool? ReportAutoSelect
        {
            get
            {
                return _reportAutoSelect;
            }
            set
            {
                if (_reportAutoSelect != value)
                {
                    OnPropertyChanging("ReportAutoSelect", _reportAutoSelect, "_reportAutoSelect");
                    _reportAutoSelect = value;
                    OnPropertyChanged("ReportAutoSelect");
                }
            }
        }

        [DisplayColumn("No Sort", 5)]
        public bool? ReportDisableSort
        {
            get
            {
                return _reportDisableSort;
            }
            set
            {
                if (_reportDisableSort != value)
                {
                    OnPropertyChanging("ReportDisableSort", _reportDisableSort, "_reportDisableSort");
                    _reportDisableSort = value;
                    OnPropertyChanged("ReportDisableSort");
                }
            }
        }

        /// <summary>
        /// Header and footer have no DisplayColumn attribute, unlike most other properties.
        /// </summary>
        public string ReportHeader
        {
            get
            {
                return _reportHeader;
            }
            set
            {
                if (_reportHeader != value)
                {
                    OnPropertyChanging("ReportHeader", _reportHeader, "_reportHeader");
                    _reportHeader = value;
                    OnPropertyChanged("ReportHeader");
                }
            }
        }

        public string ReportFooter
        {
            get
            {
                return _reportFooter;
            }
            set
            {
                if (_reportFooter != value)
                {
                    OnPropertyChanging("ReportFooter", _reportFooter, "_reportFooter");
                    _reportFooter = value;
                    OnPropertyChanged("ReportFooter");
                }
            }
        }

        [DisplayColumn("Sensitivity Level", 6)]
        public int? SensitivityLevel
        {
            get
            {
                return _sensitivityLevel;
            }
            set
            {
                if (_sensitivityLevel != value)
                {
                    OnPropertyChanging("SensitivityLevel", _sensitivityLevel, "_sensitivityLevel");
                    _sensitivityLevel = value;
                    OnPropertyChanged("SensitivityLevel");
                }
            }
        }

        [DisplayColumn("Description", 3)]
        public string ReportDescription
        {
            get
            {
                return _reportDescription;
            }
            set
            {
                if (_reportDescription != value)
                {
                    OnPropertyChanging("ReportDescription", _reportDescription, "_reportDescription");
                    _reportDescription = value;
                    OnPropertyChanged("ReportDescription");
                }
            }
        }

        [DisplayColumn("Interactive Only", 7)]
        public byte? InteractiveOption
        {
            get
            {
                return _interactiveOption;
            }
            set
            {
                if (_interactiveOption != value)
                {
                    OnPropertyChanging("InteractiveOption", _interactiveOption, "_interactiveOption");
                    _interactiveOption = value;
                    OnPropertyChanged("InteractiveOption");
                }
            }
        }

        /// <summary>
        /// Public setter, but OnSave overwrites this value from the site access list count whenever
        /// that list has been loaded.
        /// </summary>
        public byte? ReportSiteOption
        {
            get
            {
                return _reportSiteOption;
            }
            set
            {
                if (_reportSiteOption != value)
                {
                    OnPropertyChanging("ReportSiteOption", _reportSiteOption, "_reportSiteOption");
                    _reportSiteOption = value;
                    OnPropertyChanged("ReportSiteOption");
                }
            }
        }

        [DisplayColumn("Inactive", 10)]
        public bool? ReportInactive
        {
            get
            {
                return _reportInactive;
            }
            set
            {
                if (_reportInactive != value)
                {
                    OnPropertyChanging("ReportInactive", _reportInactive, "_reportInactive");
                    _reportInactive = value;
                    OnPropertyChanged("ReportInactive");
                }
            }
        }

        /// <summary>
        /// Read-only for display and set only from within this assembly.
        /// </summary>
        [ReadOnly(true)]
        [DisplayColumn("Render Count", 11)]
        public int? RenderCount
        {
            get
            {
                return _renderCount;
            }
            internal set
            {
                if (_renderCount != value)
                {
                    OnPropertyChanging("RenderCount", _renderCount, "_renderCount");
                    _renderCount = value;
                    OnPropertyChanged("RenderCount");
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the primary key value.
        /// </summary>
        /// <returns>Value of the primary key.</returns>
        public override object GetPrimaryKeyValue()
        {
            // Returns the key boxed as an int.
            return _reportId;
        }

        /// <summary>
        /// Gets the primary key member name.
        /// The return value is the field name in the object.
        /// This will return null if there is no primary key.
        /// </summary>
        /// <returns>Property name.</returns>
        protected override string GetPrimaryKeyMember()
        {
            // Returns the field name, not the property name, because the indexer is keyed by field
            // names.
            return "_reportId";
        }

        #endregion Methods
    }

    #endregion class Reports
}

    #region IObjectHelper

namespace ValviVik.CribMaster.Data
{
    #region class Reports

    public partial class Reports : Wilson.ORMapper.IObjectHelper
    {
        #region IObjectHelper Members

        /// <summary>
        /// The mapper reads and writes fields by name through this indexer; the setter assigns
        /// fields directly, so loading a row raises no property change notifications.
        /// </summary>
        object Wilson.ORMapper.IObjectHelper.this[string memberName]
        {
            get
            {
                // Keys are the underscore field names; property names such as "ReportId" are not
                // accepted.
                switch (memberName)
                {
                    case "_reportId":
                        return _reportId;
                    case "_reportSectionId":
                        return _reportSectionId;
                    case "_reportName":
                        return _reportName;
                    case "_reportFilename":
                        return _reportFilename;
                    case "_reportSequence":
                        return _reportSequence;
                    case "_reportAutoSelect":
                        return _reportAutoSelect;
                    case "_reportDisableSort":
                        return _reportDisableSort;
                    case "_reportHeader":
                        return _reportHeader;
                    case "_reportFooter":
                        return _reportFooter;
                    case "_sensitivityLevel":
                        return _sensitivityLevel;
                    case "_reportDescription":
                        return _reportDescription;
                    case "_interactiveOption":
                        return _interactiveOption;
                    case "_reportSiteOption":
                        return _reportSiteOption;
                    case "_reportInactive":
                        return _reportInactive;
                    case "_renderCount":
                        return _renderCount;
                    default:
                        // An unknown member name throws instead of returning null.
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // While loading, a null column value leaves the field at its default (0 for the
                // int keys, null for the nullable fields); outside loading, a null for _reportId
                // or _reportSectionId fails when it is unboxed to int.
                if (value == null && this.IsLoading)
                    return;
                switch (memberName)
                {
                    case "_reportId":
                        // Unboxing casts need the exact boxed type, so for example a boxed long
                        // for this field throws InvalidCastException.
                        _reportId = (System.Int32)value;
                        break;
                    case "_reportSectionId":
                        _reportSectionId = (System.Int32)value;
                        break;
                    case "_reportName":
                        _reportName = (System.String)value;
                        break;
                    case "_reportFilename":
                        _reportFilename = (System.String)value;
                        break;
                    case "_reportSequence":
                        _reportSequence = (System.Int32?)value;
                        break;
                    case "_reportAutoSelect":
                        _reportAutoSelect = (System.Boolean?)value;
                        break;
                    case "_reportDisableSort":
                        _reportDisableSort = (System.Boolean?)value;
                        break;
                    case "_reportHeader":
                        _reportHeader = (System.String)value;
                        break;
                    case "_reportFooter":
                        _reportFooter = (System.String)value;
                        break;
                    case "_sensitivityLevel":
                        _sensitivityLevel = (System.Int32?)value;
                        break;
                    case "_reportDescription":
                        _reportDescription = (System.String)value;
                        break;
                    case "_interactiveOption":
                        // Likewise these byte fields need a boxed byte, not a boxed int.
                        _interactiveOption = (System.Byte?)value;
                        break;
                    case "_reportSiteOption":
                        _reportSiteOption = (System.Byte?)value;
                        break;
                    case "_reportInactive":
                        _reportInactive = (System.Boolean?)value;
                        break;
                    case "_renderCount":
                        _renderCount = (System.Int32?)value;
                        break;
                    default:
                        // Same guard as the getter for names not mapped here.
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion IObjectHelper Members

    }
        
    #endregion class Reports
}
#endregion IObjectHelper

namespace ValviVik.CribMaster.Data
{
    #region Related Children


    public partial class Reports
    {
        /// <summary>
        /// Child ReportSite rows of this report, hidden from property browsers; AddReportSite and
        /// RemoveReportSite edit this list and OnSave prunes it.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public WORMapperBusinessListBase<ReportSite> SiteAccessList
        {
            get
            {
                return GetRelatedChildList<ReportSite>(SiteAccessListProperty);
            }
        }

        /// <summary>
        /// OnSave checks this registration with FieldManager.FieldExists before touching the site
        /// list.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<ReportSite>> SiteAccessListProperty =
            RegisterProperty<WORMapperBusinessListBase<ReportSite>>(new PropertyInfo<WORMapperBusinessListBase<ReportSite>>
            ("SiteAccessList"));
    }


    #region class Reports

    public partial class Reports
    {
        /// <summary>
        /// Child ReportSecurity rows of this report, edited through AddReportSecurity and
        /// RemoveReportSecurity and pruned in OnSave.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public WORMapperBusinessListBase<ReportSecurity> ReportSecurityList
        {
            get
            {
                return GetRelatedChildList<ReportSecurity>(ReportSecurityListProperty);
            }
        }

        /// <summary>
        /// OnSave checks this registration with FieldManager.FieldExists before touching the
        /// security list.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<ReportSecurity>> ReportSecurityListProperty =
            RegisterProperty<WORMapperBusinessListBase<ReportSecurity>>(new PropertyInfo<WORMapperBusinessListBase<ReportSecurity>>
            ("ReportSecurityList"));
        #endregion class Reports
    }
        
    #endregion Related Children
}

#region ReportSecurity
namespace ValviVik.CribMaster.Data
{
    public partial class Reports
    {
        /// <summary>
        /// Linear scan of the security list; entries flagged DeferredDelete but not yet saved still
        /// count as assigned.
        /// </summary>
        public bool IsAssignedSecurity(int nFunctionId)
        {
            bool bAssigned = false;
            foreach (ReportSecurity t in ReportSecurityList)
            {
                if (t.FunctionId == nFunctionId)
                {
                    bAssigned = true;
                    break;
                }
            }
            return bAssigned;
        }

        /// <summary>
        /// Returns the first entry with the function id, including one flagged for deletion, or
        /// null when none matches.
        /// </summary>
        protected ReportSecurity FindReportSecurity(int functionId)
        {
            foreach (ReportSecurity t in ReportSecurityList)
            {
                if (t.FunctionId == functionId)
                    return t;
            }
            return null;
        }

        /// <summary>
        /// Adds at most one entry per function id: a missing one is created with this report's
        /// current ReportId, a flagged one is revived by clearing DeferredDelete, and a live one is
        /// left alone.
        /// </summary>
        public void AddReportSecurity(int functionId)
        {
            ReportSecurity sec = FindReportSecurity(functionId);
            if (sec == null)
            {
                ReportSecurity rs = ReportSecurityList.AddNew();
                rs.ReportId = ReportId;
                rs.FunctionId = functionId;
            }
            else if (sec.DeferredDelete)
                sec.DeferredDelete = false;
        }

        /// <summary>
        /// Only flags the entry; it leaves the list during OnSave, and an unknown function id does
        /// nothing.
        /// </summary>
        public void RemoveReportSecurity(int functionId)
        {
            ReportSecurity sec = FindReportSecurity(functionId);
            if (sec != null)
                sec.DeferredDelete = true;
        }
    }
}

#endregion ReportSecurity
#region SiteSecurity
namespace ValviVik.CribMaster.Data
{
    public partial class Reports
    {
        /// <summary>
        /// Site ids are compared with string ==, which is ordinal and case-sensitive; entries
        /// flagged for deletion are also found.
        /// </summary>
        protected ReportSite FindReportSite(string siteId)
        {
            foreach (ReportSite t in SiteAccessList)
            {
                if (t.SiteID == siteId)
                    return t;
            }
            return null;
        }

        /// <summary>
        /// Same add-or-revive logic as AddReportSecurity, so a site id never appears twice in the
        /// list.
        /// </summary>
        public void AddReportSite(string siteId)
        {
            ReportSite sec = FindReportSite(siteId);
            if (sec == null)
            {
                ReportSite rs = SiteAccessList.AddNew();
                rs.ReportId = ReportId;
                rs.SiteID = siteId;
            }
            else if (sec.DeferredDelete)
                sec.DeferredDelete = false;
        }

        /// <summary>
        /// Flags the site for removal at the next save; an unknown site id does nothing.
        /// </summary>
        public void RemoveReportSite(string siteId)
        {
            ReportSite sec = FindReportSite(siteId);
            if (sec != null)
                sec.DeferredDelete = true;
        }
    }
}

#endregion SiteSecurity
#region Referential Integrity

namespace ValviVik.CribMaster.Data
{
    public partial class Reports
    {
        // Cascade: Delete parent and all child rows when row in parent is deleted
        // Restrict: Delete not allowed if child rows exist
        // SetNulls: Delete parent and set child foreign key fields to null
        // DoNothing: Do nothing to child rows - may leave child rows dangling
        protected override void OnSave(TransactionContext transaction)
        {
            int i;
            // The security list is pruned only when its property field exists in the field
            // manager.
            if (FieldManager.FieldExists(ReportSecurityListProperty))
            {
                // Iterates backwards so RemoveAt never shifts entries not yet visited; with three
                // entries, removing index 2 and then 1 leaves index 0 untouched.
                for (i = ReportSecurityList.Count - 1; i >= 0; i--)
                {
                    if (ReportSecurityList[i].DeferredDelete)
                        ReportSecurityList.RemoveAt(i);
                }
            }
            // The site list is pruned, and the site option recomputed, only when its property
            // field exists in the field manager.
            if (FieldManager.FieldExists(SiteAccessListProperty))
            {
                for (i = SiteAccessList.Count - 1; i >= 0; i--)
                {
                    if (SiteAccessList[i].DeferredDelete)
                        SiteAccessList.RemoveAt(i);
                }
                // Computed after pruning, so removing the last site gives 0 and the report then
                // falls under the siteless query of the filtered list.
                ReportSiteOption = (byte)(SiteAccessList.Count > 0 ? 1 : 0);
            }
            // Runs last, so the base save sees the pruned lists and the recomputed
            // ReportSiteOption.
            base.OnSave(transaction);
        }

        /// <summary>
        /// Adds the class referential integrity rules.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            // Both child tables are related to this one by their ReportId column, the same value
            // AddReportSecurity and AddReportSite copy into new children, and both use rule
            // DRT_DELETEREF.
            Reports.IMPLEMENT_RELATEDTABLEEX("ReportSecurity", "ReportId", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
            Reports.IMPLEMENT_RELATEDTABLEEX("ReportSite", "ReportId", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
        }

        /// <summary>
        /// Adds the referential integrity rules.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        #region CustomRules Setup
        protected override void AddBusinessRules()
        {
            // Base rules are registered first, then the rules on ReportName, ReportSectionId and
            // ReportFilename.
            base.AddBusinessRules();

            ValidationRules.AddRule<Reports>(UniqueName, "ReportName");
            ValidationRules.AddRule(CustomRules.NonZeroValue, "ReportSectionId");
            ValidationRules.AddRule(WORMapperBusinessBase<ReportSection>.KeyValueExists, "ReportSectionId");
            // The file-name rule below is registered as a warning-only check.
            ValidationRules.AddRule<Reports>(RptNameWarningIfNotUnique, "ReportFilename");
        }
        /// <summary>
        /// Skips empty names; otherwise it looks for any other report with the same file name and,
        /// if one exists, breaks with Warning severity, which in CSLA does not make the object
        /// invalid.
        /// </summary>
        private static bool RptNameWarningIfNotUnique(Reports target, RuleArgs e)
        {
            if (!string.IsNullOrEmpty(target._reportFilename))
            {
                // Excludes this report by its own id; a new report whose id is still 0 is compared
                // against all stored rows.
                var rpt = Reports.GetFirst("ReportId <> {0} AND ReportFilename = {1}",
                    "ReportId", target._reportId, target._reportFilename);
                if (rpt != null)
                {
                    e.Description = string.Format("Report with file name '{0}' already exists. Use of duplicate report names may cause problems and is not recommended.", target._reportFilename);
                    e.Severity = RuleSeverity.Warning;
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
#endregion RI

#region Custom Methods
namespace ValviVik.CribMaster.Data
{
    public partial class Reports
    {
        /// <summary>
        /// Matches a stored file name equal to the bare name, or one matching a LIKE pattern made
        /// of DatabaseHelper.LikeCharacter, a backslash and the name.
        /// </summary>
        public static SQLFilterBuilder GetRptFileNameFilter(string rptFileName)
        {
            SQLFilterBuilder sfb = new SQLFilterBuilder();
            sfb.AppendFormat("ReportFilename={0} OR ReportFilename LIKE {1}", rptFileName, DatabaseHelper.LikeCharacter + '\\' + rptFileName);
            return sfb;
        }

        /// <summary>
        /// Strips any directory part first, e.g. "C:\Rpt\Stock.rpt" has its last backslash at index
        /// 6 and becomes "Stock.rpt"; a name without a backslash is used as is, and the lowest
        /// ReportId wins among matches.
        /// </summary>
        public static Reports GetWithRptFileName(string rptFileName)
        {
            int nPos = rptFileName.LastIndexOf('\\');
            if (nPos > -1)
                rptFileName = rptFileName.Substring(nPos + 1);
            SQLFilterBuilder sfb = GetRptFileNameFilter(rptFileName);
            return Reports.GetFirst(sfb.GetFilterString(), "ReportId", sfb.Parameters);
        }

        /// <summary>
        /// Returns the highest SensitivityLevel among reports matching the bare file name, or 0
        /// when no rows come back or the maximum is NULL, as it is when no report matches or all
        /// matches have no level.
        /// </summary>
        public static int GetSensitivity(string rptFileName)
        {
            int nSensitivity = 0;
            int nPos = rptFileName.LastIndexOf('\\');
            if (nPos > -1)
                rptFileName = rptFileName.Substring(nPos + 1);
            SQLFilterBuilder sfb = GetRptFileNameFilter(rptFileName);
            // Prepending the SELECT turns the filter into a full query while its parameters stay
            // unchanged.
            sfb.Insert(0, "Select Max(SensitivityLevel) FROM Reports Where ");
            DataTable dt = Csla.WORMapper.SQLCommandDataTableParams.Execute(sfb.GetFilterString(), DatabaseKey, sfb.Parameters);
            if (dt.Rows.Count > 0 && !DBNull.Value.Equals(dt.Rows[0][0]))
            {
                nSensitivity = Convert.ToInt32(dt.Rows[0][0]);
            }
            return nSensitivity;
        }
    }
}
#endregion Custom Methods


#region Csla Comparable
namespace ValviVik.CribMaster.Data
{
    public partial class Reports
    {
        /// <summary>
        /// Orders by ReportId only, e.g. comparing id 5 with id 9 gives -1; a null argument throws
        /// when its field is read.
        /// </summary>
        public int CompareTo(Reports other)
        {
            int nCompResult;
            if (_reportId == other._reportId)
                nCompResult = 0;
            else if (_reportId > other._reportId)
                nCompResult = 1;
            else
                nCompResult = -1;
            return nCompResult;
        }
    }
}
#endregion
