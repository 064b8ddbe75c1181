/*
 * Represents a recovery bill header record that is persisted through the Wilson ORMapper-based
 * base class. DataPortal_Create stamps the create date, the creating user, status 0 and the NEW_ID
 * placeholder number. OnSave replaces that placeholder on new bills with the site profile's next
 * recovery bill number, using the nested IDGenerator, which then writes the advanced number back
 * to the profile and saves it. Property setters raise changing and changed notifications and keep
 * the dependent dates in sync. The IObjectHelper indexer gives the mapper name-based access to
 * every field. AdjustForRecentChanges trims the lazily loaded detail list against last receipt and
 * issue dates and against consigned quantity.
 */
namespace ValviVik.CribMaster.Data
{
    using System;
    using System.Data.SqlTypes;
    using System.Xml.Serialization;
    using Csla;
    using Csla.WORMapper;
    using Csla.WORMapper.Util;
    using Csla.Core;
    using Csla.Validation;
    using Csla.Data;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using Wilson.ORMapper;

    using ValviVik.CribMaster.Data.Security;
    using ValviVik.CribMaster.Data.Util;
    using ValviVik.CribMaster.Util;


    /// <summary>
    /// Lists are sorted by RecBillCreateDate, newest first. Add, edit, delete and view each require
    /// their own named permission string.
    /// </summary>
    [Serializable()]
    [DefaultSort("RecBillCreateDate", DefaultSortType.Descending)]
    [Permission(PermissionType.Add, "Recovery Bill:Add")]
    [Permission(PermissionType.Edit, "Recovery Bill:Edit")]
    [Permission(PermissionType.Delete, "Recovery Bill:Delete")]
    [Permission(PermissionType.View, "Recovery Bill:View")]
    [System.ComponentModel.DataObject(true)]
    public class RecoveryBill : PersistBase<RecoveryBill>, IActiveRecord, IObjectHelper, IComparable<RecoveryBill>
    {
        /// <summary>
        /// AdjustForRecentChanges compares RecBillDateOption against these values, and a null
        /// option counts as DATETYPE_RECEIPT. BOTH runs the receipt check and then the issue check.
        /// </summary>
        public const int DATETYPE_RECEIPT = 0;
        public const int DATETYPE_ISSUE = 1;
        public const int DATETYPE_BOTH = 2;

        /// <summary>
        /// OnSave treats this value, or an empty or null number, as "no number yet" on a new bill
        /// and replaces it with a generated one.
        /// </summary>
        public const string NEW_ID = "*New*";

        #region Attributes

        /// <summary>
        /// Description helpers are created on first use by their properties and then reused; each
        /// one serves a single ID field.
        /// </summary>
        private LightWeightDescription<EMPLOYEE> _CreatedByDescription;
        private LightWeightDescription<EMPLOYEE> _ApprovedByDescription;
        private LightWeightDescription<EMPLOYEE> _InvoicedByDescription;
        private LightWeightDescription<VENDOR> _VendorName;

        /// <summary>
        /// Backing fields. Their names also appear as strings in OnPropertyChanging, IsDirtyField,
        /// GetPrimaryKeyMember and both IObjectHelper switches, so renaming a field means updating
        /// every one of those strings.
        /// </summary>
        private int _recoveryBillNo;
        private String _recBillSiteID;
        private String _recBillNumber;
        private String _recBillVendorNumber;
        private DateTime? _recBillStartDate;
        private DateTime? _recBillEndDate;
        private DateTime? _recBillCreateDate;
        private String _recBillCreatedByID;
        private DateTime? _recBillApproveDate;
        private String _recBillApprovedByID;
        private DateTime? _recBillInvoiceDate;
        private String _recBillInvoicedByID;
        private byte? _recBillStatusNo;
        private DateTime? _recBillStatusDate;
        private String _recBillComments;
        private byte? _recBillDateOption;
        #endregion

        #region Factory Methods
        /// <summary>
        /// Runs base creation first and then assigns defaults through the properties so that
        /// notifications fire. Changing RecBillStatusNo from null to 0 counts as a change (-1
        /// versus 0), so a new bill also gets RecBillStatusDate set to now.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();

            // Initialize Date Fields
            RecBillCreateDate = Csla.WORMapper.Util.DateTimeHelper.Now;
			// The creator is the current user's ID at creation time, not at save time.
			RecBillCreatedByID = EMPLOYEE.GetCurrentUserId();
            RecBillStatusNo = 0;
            // Setup missing values with placeholder
            RecBillNumber = NEW_ID; // Seed with '*New*' to allow validation rule 
        }

        #endregion

        #region Light-weight Descriptions
        /// <summary>
        /// Builds an EMPLOYEE description helper keyed on the "Name" column and looks up the raw
        /// created-by ID field.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string CreatedByDescription
        {
            get
            {
                if (_CreatedByDescription == null)
                    _CreatedByDescription = new LightWeightDescription<EMPLOYEE>("Name");

                return _CreatedByDescription.GetDescription(_recBillCreatedByID);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string ApprovedByDescription
        {
            get
            {
                if (_ApprovedByDescription == null)
                    _ApprovedByDescription = new LightWeightDescription<EMPLOYEE>("Name");

                // Same pattern as CreatedByDescription, but uses the approver ID, which can be
                // cleared to null by its setter.
                return _ApprovedByDescription.GetDescription(_recBillApprovedByID);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string InvoicedByDescription
        {
            get
            {
                if (_InvoicedByDescription == null)
                    _InvoicedByDescription = new LightWeightDescription<EMPLOYEE>("Name");

                return _InvoicedByDescription.GetDescription(_recBillInvoicedByID);
            }
        }

        /// <summary>
        /// Uses a helper keyed on the VENDOR "VendorName" column. It reads the vendor number
        /// through the public property, which returns the same field.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string VendorName
        {
            get
            {
                if (_VendorName == null)
                    _VendorName = new LightWeightDescription<VENDOR>("VendorName");

                return _VendorName.GetDescription(RecBillVendorNumber);
            }
        }

        #endregion

        #region Utility Properties

        /// <summary>
        /// Return's full object... to get description use LightWeight decription component.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public SiteProfile SiteProfile
        {
            // Only peeks at the site profile cache and never loads the profile. If RecBillSiteID
            // is not cached, this returns null, SiteDescription returns an empty string, and
            // IDGenerator yields an empty bill number and skips saving the next key.
            get
            {
                SiteProfile site;
                if (ValviVik.CribMaster.Data.SiteProfile.SiteProfileCache.PeekCache(RecBillSiteID, out site))
                    return site;
                else
                    return null;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string SiteDescription
        {
            // Each access to SiteProfile repeats the cache peek, so this getter looks up the cache
            // twice.
            get { return this.SiteProfile == null ? string.Empty : this.SiteProfile.SiteDescription; }
        }

        [Browsable(false)]
        public bool IsClosed
        {
            get
            {
                // A bill counts as closed when its status is Closed or Rejected.
                // IActiveRecord.IsActiveRecord returns exactly the opposite.
                return IsStatus(RecoveryBillStatus.Closed) || IsStatus(RecoveryBillStatus.Rejected);
            }
        }

        /// <summary>
        /// Convenience for test/compare Recovery Bill status value with enum.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool IsStatus(RecoveryBillStatus status)
        {
            // A null status is treated as 0 before the comparison, so a bill with no status
            // matches the enum member whose value is 0.
            return ((byte)(RecBillStatusNo ?? 0) == (byte)status);
        }
        #endregion

        #region Business/Calculated Properties

        /// <summary>
        /// Manage certain 'Set' property operations. For example when 'RecBillStatus' is manipulated, we must *sync* the date value.
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void OnPropertyChanged(string propertyName)
        {
            // Any changed notification for RecBillStatusNo stamps RecBillStatusDate. That setter
            // raises its own notification under the name "RecBillStatusDate", so this override
            // does not loop back on itself.
            if (propertyName.Equals("RecBillStatusNo"))
            {
                RecBillStatusDate = Csla.WORMapper.Util.DateTimeHelper.Now;
            }

            base.OnPropertyChanged(propertyName);
        }



        /// <summary>
        /// If UserID value changes to valid user ID then we're changing the approved status).
        /// </summary>
        private void OnChangeApprovedByID()
        {
            // A non-empty approver sets the approve date only when none exists yet. For example,
            // changing the approver from "A" to "B" keeps the date from "A". Clearing the approver
            // to null or an empty string also clears the date.
            if (!String.IsNullOrEmpty(RecBillApprovedByID))
            {
                if (RecBillApproveDate == null)
                    RecBillApproveDate = Csla.WORMapper.Util.DateTimeHelper.Now;
            }
            else
            {
                RecBillApproveDate = null;
            }
        }

        /// <summary>
        /// If Status changes then make sure the properties are in sync.
        /// </summary>
        private void OnChangeStatus()
        {
            // Called by the RecBillStatusNo setter after its changed notification, which has
            // already stamped the date through OnPropertyChanged, so the status date is set again
            // to the current time.
            RecBillStatusDate = Csla.WORMapper.Util.DateTimeHelper.Now;
        }

        /// <summary>
        /// Find the next available bill number from the site profile. If 'advance = true' then next number will be advanced.
        /// </summary>
        /// <param name="bAdvance">Advance try to next valid number.</param>
        private void GetNextBillNumber(bool bAdvance)
        {
            // The generic key calls go through the KeyGeneratorHelper base, which IDGenerator
            // overrides with the site profile lookup, the duplicate-number check and the profile
            // save.
            IDGenerator keys = new IDGenerator(this);

            this.RecBillNumber = keys.GetNextKey<RecoveryBill>();

            if (bAdvance)
            {
                // Advance to next key
                keys.SetNextKey<RecoveryBill>(keys.GenerateNextKeyValue(this.RecBillNumber));
            }
        }

        #endregion

        #region Business Rules
        /// <summary>
        /// On save retrieve next recovery bill number when a:) New invoice and b:) Number doesn't exist
        /// </summary>
        protected override void OnSave(TransactionContext transaction)
        {
            // Only new bills receive a generated number, and existing bills keep theirs. Numbering
            // runs before base.OnSave so that the number is in place when the base save logic
            // runs.
            if (IsNew)
            {
                if (String.IsNullOrEmpty(RecBillNumber) || RecBillNumber.Equals(NEW_ID))
                    GetNextBillNumber(true /* advance */);
            }

            base.OnSave(transaction);
        }

        /// <summary>
        /// Perform a post-processing adjustment of all the detail items. This is completed just prior to saving the invoice.
        /// </summary>
        public void AdjustForRecentChanges()
        {
            // Visits every detail line from last to first. Only lines with no transaction number
            // (null or 0) and a positive recovery quantity are adjusted. When RecBillCreateDate is
            // null, the lifted date comparisons are false, so only the consigned-quantity cap
            // applies.
            for (int i = RecoveryBillDetailList.Count - 1; i >= 0; i--)
            {
                RecoveryBillDetail d = RecoveryBillDetailList[i];
                if ((d.RecBillTransNo ?? 0) == 0 && d.RecoveryQuantity > 0)
                {
                    // Example: with the option set to BOTH and a detail whose last receipt is
                    // later than the create date, the quantity becomes 0. The issue check below is
                    // then skipped because the quantity is no longer positive.
                    if ((RecBillDateOption ?? DATETYPE_RECEIPT) == DATETYPE_RECEIPT || (RecBillDateOption == DATETYPE_BOTH))
                    {
                        if (d.DateLastReceipt > RecBillCreateDate)
                        {
                            d.AutoAdjust(0, 
                                String.Format("Quantity adjusted to zero per receipt on {0}", d.DateLastReceipt));
                        }
                    }
                    // Re-checks the quantity because the receipt step may already have set it to
                    // zero.
                    if (d.RecoveryQuantity > 0 && ((RecBillDateOption ?? DATETYPE_RECEIPT) == DATETYPE_ISSUE || (RecBillDateOption == DATETYPE_BOTH)))
                    {
                        if (d.DateLastIssue > RecBillCreateDate)
                        {
                            d.AutoAdjust(0, 
                                String.Format("Quantity adjusted to zero per issue on {0}", d.DateLastIssue));
                        }
                    }
                    // Caps the quantity at the consigned quantity, with null treated as 0. For
                    // example, a recovery quantity of 10 against a consigned quantity of 6 is
                    // adjusted to 6 with an explanatory message.
                    if (d.RecoveryQuantity > (d.EffectiveConsignedQuantity ?? 0))
                        d.AutoAdjust(d.EffectiveConsignedQuantity ?? 0,
                            String.Format("Quantity adjusted to {0} to match available consigned quantity", d.EffectiveConsignedQuantity));
                }
            }
        }

        /// <summary>
        /// Vendor and site are required strings. The status permission rule is attached to
        /// RecBillStatusNo, so it is evaluated for that property.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            //	Required
            ValidationRules.AddRule(CommonRules.StringRequired, "RecBillVendorNumber");
            // RecBillSiteID has an internal setter, so code outside this assembly cannot set it
            // and must get a bill whose site is already filled.
            ValidationRules.AddRule(CommonRules.StringRequired, "RecBillSiteID");

            ValidationRules.AddRule<RecoveryBill>(CheckStatusPermission, "RecBillStatusNo");

        }

        /// <summary>
        /// Checks only when the status field is dirty. Approved or Rejected requires "Recovery
        /// Bill:Approve", Closed requires "Recovery Bill:Close", and any other status passes. On
        /// failure, the message names the permission and the status description.
        /// </summary>
        protected static bool CheckStatusPermission(RecoveryBill target, RuleArgs e)
        {
            bool bIsValid = true;

            if(target.IsDirtyField("_recBillStatusNo"))
            {
                if (target.IsStatus(RecoveryBillStatus.Approved) || target.IsStatus(RecoveryBillStatus.Rejected))
                {
                    if (!SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Recovery Bill:Approve"))
                    {
                        e.Description = String.Format("Permission '{0}' required for status '{1}",
                                          "Recovery Bill:Approve",
                                          NameValueLists.RecoveryBillStatusList.GetDescription(target.RecBillStatusNo.Value));
                        bIsValid = false;
                    }
                }
                else if (target.IsStatus(RecoveryBillStatus.Closed))
                {
                    if (!SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Recovery Bill:Close"))
                    {
                        e.Description = String.Format("Permission '{0}' required for status '{1}",
                                          "Recovery Bill:Close",
                                          NameValueLists.RecoveryBillStatusList.GetDescription(target.RecBillStatusNo.Value));
                        bIsValid = false;
                    }
                }
            }

            return bIsValid;
        }

        private static void AddClassReferentialIntegrityRules()
        {
            // Registers the RecoveryBillDetail table, linked through its RecoveryBillNo column,
            // under the DRT_DELETEREF integrity rule.
            IMPLEMENT_RELATEDTABLEEX("RecoveryBillDetail", "RecoveryBillNo", IntegrityRule.DRT_DELETEREF);
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }
        #endregion

        #region IActiveRecord Members
        /// <summary>
        /// Explicit interface implementation. Reachable only through an IActiveRecord reference, it
        /// returns true unless the status is Closed or Rejected.
        /// </summary>
        bool IActiveRecord.IsActiveRecord
        {
            get { return !IsStatus(RecoveryBillStatus.Closed) && !IsStatus(RecoveryBillStatus.Rejected); }
        }
        #endregion

        #region Public Properties

        //#1#	Key no.	int	4
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.DataObjectField(true, true)]
        [DisplayColumn("No.", 16)]
        public int RecoveryBillNo
        {
            // Each property setter follows the same order: compare, call OnPropertyChanging with
            // the property name, old value and field name, assign, then call OnPropertyChanged.
            // Assigning an equal value raises nothing.
            get { return _recoveryBillNo; }
            // The key setter is internal, so only code in this assembly or the mapper path through
            // IObjectHelper changes it.
            internal set
            {
                if (_recoveryBillNo != value)
                {
                    OnPropertyChanging("RecoveryBillNo", _recoveryBillNo, "_recoveryBillNo");
                    _recoveryBillNo = value;
                    OnPropertyChanged("RecoveryBillNo");
                }
            }
        }

        //#2#	Site ID	varchar(10)	20
        [DisplayColumn("Site ID", 0)]
        [System.ComponentModel.ReadOnly(true)]
        public String RecBillSiteID
        {
            get { return _recBillSiteID; }
            internal set
            {
                if (_recBillSiteID != value)
                {
                    OnPropertyChanging("RecBillSiteID", _recBillSiteID, "_recBillSiteID");
                    _recBillSiteID = value;
                    OnPropertyChanged("RecBillSiteID");
                }
            }
        }

        //#3#	Invoice #	varchar(30)	60
        [DisplayColumn("Invoice #", 1)]
        public String RecBillNumber
        {
            get { return _recBillNumber; }
            set
            {
                if (_recBillNumber != value)
                {
                    OnPropertyChanging("RecBillNumber", _recBillNumber, "_recBillNumber");
                    _recBillNumber = value;
                    OnPropertyChanged("RecBillNumber");
                }
            }
        }

        //#4#	Vendor Nr.	varchar(30)	60
        [DisplayColumn("Supplier", 2)]
        public String RecBillVendorNumber
        {
            get { return _recBillVendorNumber; }
            set
            {
                if (_recBillVendorNumber != value)
                {
                    OnPropertyChanging("RecBillVendorNumber", _recBillVendorNumber, "_recBillVendorNumber");
                    _recBillVendorNumber = value;
                    OnPropertyChanged("RecBillVendorNumber");
                }
            }
        }

        //#5#	Start date	datetime	8
        [DisplayColumn("Start Date", 8)]
        [System.ComponentModel.ReadOnly(true)]
        public DateTime? RecBillStartDate
        {
            get { return _recBillStartDate; }
            internal set
            {
                if (_recBillStartDate != value)
                {
                    OnPropertyChanging("RecBillStartDate", _recBillStartDate, "_recBillStartDate");
                    _recBillStartDate = value;
                    // The field is passed by reference to StripMilliseconds after assignment and
                    // before the changed notification, so listeners see the value as that call
                    // leaves it. The inequality check compares against the stored value that call
                    // left behind.
                    ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _recBillStartDate);
                    OnPropertyChanged("RecBillStartDate");
                }
            }
        }

        //#6#	End date	datetime	8
        [DisplayColumn("End Date", 9)]
        [System.ComponentModel.ReadOnly(true)]
        public DateTime? RecBillEndDate
        {
            get { return _recBillEndDate; }
            internal set
            {
                if (_recBillEndDate != value)
                {
                    OnPropertyChanging("RecBillEndDate", _recBillEndDate, "_recBillEndDate");
                    _recBillEndDate = value;
                    ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _recBillEndDate);
                    OnPropertyChanged("RecBillEndDate");
                }
            }
        }

        //#7#	Create date	datetime	8
        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Create Date", 4)]
        public DateTime? RecBillCreateDate
        {
            get { return _recBillCreateDate; }
            // Set internally by DataPortal_Create. AdjustForRecentChanges compares detail receipt
            // and issue dates against this value.
            internal set
            {
                if (_recBillCreateDate != value)
                {
                    OnPropertyChanging("RecBillCreateDate", _recBillCreateDate, "_recBillCreateDate");
                    _recBillCreateDate = value;
                    ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _recBillCreateDate);
                    OnPropertyChanged("RecBillCreateDate");
                }
            }
        }

        //#8#	Created by	varchar(20)	40
        [DisplayColumn("Created By", 10)]
        public String RecBillCreatedByID
        {
            get { return _recBillCreatedByID; }
            // Defaults to the current user in DataPortal_Create but remains publicly settable.
            set
            {
                if (_recBillCreatedByID != value)
                {
                    OnPropertyChanging("RecBillCreatedByID", _recBillCreatedByID, "_recBillCreatedByID");
                    _recBillCreatedByID = value;
                    OnPropertyChanged("RecBillCreatedByID");
                }
            }
        }

        //#9#	Approve date	datetime	8
        [DisplayColumn("Approved Date", 11)]
        public DateTime? RecBillApproveDate
        {
            get { return _recBillApproveDate; }
            // Can be set directly, and is also set or cleared when RecBillApprovedByID changes.
            set
            {
                if (_recBillApproveDate != value)
                {
                    OnPropertyChanging("RecBillApproveDate", _recBillApproveDate, "_recBillApproveDate");
                    _recBillApproveDate = value;
                    ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _recBillApproveDate);
                    OnPropertyChanged("RecBillApproveDate");
                }
            }
        }

        //#10#	Approve by	varchar(20)	40
        [DisplayColumn("Approved By", 12)]
        public String RecBillApprovedByID
        {
            get { return _recBillApprovedByID; }
            set
            {
                if (_recBillApprovedByID != value)
                {
                    OnPropertyChanging("RecBillApprovedByID", _recBillApprovedByID, "_recBillApprovedByID");
                    _recBillApprovedByID = value;
                    OnPropertyChanged("RecBillApprovedByID");
                    // Runs after the changed notification, so the approve date is adjusted as a
                    // separate property change that raises its own notifications.
                    OnChangeApprovedByID();
                }
            }
        }

        //#11#	Check in date	datetime	8
        [DisplayColumn("Invoice Date", 13)]
        public DateTime? RecBillInvoiceDate
        {
            get { return _recBillInvoiceDate; }
            // Uses the same millisecond handling as the other date setters. It has no link to
            // RecBillInvoicedByID.
            set
            {
                if (_recBillInvoiceDate != value)
                {
                    OnPropertyChanging("RecBillInvoiceDate", _recBillInvoiceDate, "_recBillInvoiceDate");
                    _recBillInvoiceDate = value;
                    ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _recBillInvoiceDate);
                    OnPropertyChanged("RecBillInvoiceDate");
                }
            }
        }

        //#12#	Check in by	varchar(20)	40
        [DisplayColumn("Invoiced By", 14)]
        public String RecBillInvoicedByID
        {
            get { return _recBillInvoicedByID; }
            set
            {
                if (_recBillInvoicedByID != value)
                {
                    OnPropertyChanging("RecBillInvoicedByID", _recBillInvoicedByID, "_recBillInvoicedByID");
                    _recBillInvoicedByID = value;
                    OnPropertyChanged("RecBillInvoicedByID");
                }
            }
        }

        //#13#	Status	tinyint	1
        [DisplayColumn("Status", 7)]
        public byte? RecBillStatusNo
        {
            get { return _recBillStatusNo; }
            set
            {
                // Maps null to -1 so that null and 0 count as different values. The byte-to-int
                // promotion keeps -1 outside the 0–255 range of a byte.
                if ((_recBillStatusNo ?? -1) != (value ?? -1))
                {
                    OnPropertyChanging("RecBillStatusNo", _recBillStatusNo, "_recBillStatusNo");
                    _recBillStatusNo = value;
                    OnPropertyChanged("RecBillStatusNo");
                    // Runs after the changed notification, so the status date is stamped both by
                    // OnPropertyChanged and here.
                    OnChangeStatus();
                }
            }
        }

        //#14#	Status change date	datetime	8
        [System.ComponentModel.ReadOnly(true)]
        public DateTime? RecBillStatusDate
        {
            get { return _recBillStatusDate; }
            // Internal setter; it is set in response to status changes.
            internal set
            {
                if (_recBillStatusDate != value)
                {
                    OnPropertyChanging("RecBillStatusDate", _recBillStatusDate, "_recBillStatusDate");
                    _recBillStatusDate = value;
                    ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _recBillStatusDate);
                    OnPropertyChanged("RecBillStatusDate");
                }
            }
        }

        //#15#	Comments	varchar(200)	400
        [DisplayColumn("Comments", 15)]
        public String RecBillComments
        {
            get { return _recBillComments; }
            set
            {
                if (_recBillComments != value)
                {
                    OnPropertyChanging("RecBillComments", _recBillComments, "_recBillComments");
                    _recBillComments = value;
                    OnPropertyChanged("RecBillComments");
                }
            }
        }

        /// <summary>
        /// Has no DisplayColumn. Its only use in this class is choosing which date checks
        /// AdjustForRecentChanges applies.
        /// </summary>
        public byte? RecBillDateOption
        {
            get { return _recBillDateOption; }
            set
            {
                if ((_recBillDateOption ?? -1) != (value ?? -1))
                {
                    OnPropertyChanging("RecBillDateOption", _recBillDateOption, "_recBillDateOption");
                    _recBillDateOption = value;
                    OnPropertyChanged("RecBillDateOption");
                }
            }
        }
        #endregion

        #region RelatedSet methods - lazy loaded Collection

        /// <summary>
        /// The protected parameterless constructor keeps outside code on the factory methods and
        /// the tracking constructor.
        /// </summary>
        protected RecoveryBill() { /* Force use of Factory Methods */ }

        // called by NewChild
        public RecoveryBill(bool startTracking)
            : base(startTracking)
        {
        }

        /// <summary>
        /// Return primary key 
        /// </summary>
        /// <returns></returns>
        public override object GetPrimaryKeyValue()
        {
            // Returns the boxed integer key. A bill that has not been saved returns whatever value
            // the field holds, 0 by default.
            return _recoveryBillNo;
        }

        /// <summary>
        /// Return member name associated with primary key
        /// </summary>
        /// <returns></returns>
        protected override string GetPrimaryKeyMember()
        {
            // This string must match the field name handled by the IObjectHelper indexer.
            return "_recoveryBillNo";
        }

        

        #region IObjectHelper Members
        /// <summary>
        /// The mapper reads and writes fields by name through this indexer, bypassing the property
        /// setters, so no notifications or date side effects occur. An unknown name throws.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_recoveryBillNo":
                        return _recoveryBillNo;
                    case "_recBillSiteID":
                        return _recBillSiteID;
                    case "_recBillNumber":
                        return _recBillNumber;
                    case "_recBillVendorNumber":
                        return _recBillVendorNumber;
                    case "_recBillStartDate":
                        return _recBillStartDate;
                    case "_recBillEndDate":
                        return _recBillEndDate;
                    case "_recBillCreateDate":
                        return _recBillCreateDate;
                    case "_recBillCreatedByID":
                        return _recBillCreatedByID;
                    case "_recBillApproveDate":
                        return _recBillApproveDate;
                    case "_recBillApprovedByID":
                        return _recBillApprovedByID;
                    case "_recBillInvoiceDate":
                        return _recBillInvoiceDate;
                    case "_recBillInvoicedByID":
                        return _recBillInvoicedByID;
                    case "_recBillStatusNo":
                        return _recBillStatusNo;
                    case "_recBillStatusDate":
                        return _recBillStatusDate;
                    case "_recBillComments":
                        return _recBillComments;
                    case "_recBillDateOption":
                        return _recBillDateOption;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // During loading, a null value is skipped and the field keeps its current value.
                // Outside loading, a null value for "_recoveryBillNo" would fail when unboxed to
                // int.
                if (value == null && IsLoading == true)
                    return;

        
                switch (memberName)
                {
                    case "_recoveryBillNo":
                        // The casts need exactly matching boxed types. For example, a boxed int
                        // passed for "_recBillStatusNo" fails the byte? cast with an
                        // InvalidCastException.
                        _recoveryBillNo = (int)value;
                        break;
                    case "_recBillSiteID":
                        _recBillSiteID = (String)value;
                        break;
                    case "_recBillNumber":
                        _recBillNumber = (String)value;
                        break;
                    case "_recBillVendorNumber":
                        _recBillVendorNumber = (String)value;
                        break;
                    case "_recBillStartDate":
                        _recBillStartDate = (DateTime?)value;
                        break;
                    case "_recBillEndDate":
                        _recBillEndDate = (DateTime?)value;
                        break;
                    case "_recBillCreateDate":
                        _recBillCreateDate = (DateTime?)value;
                        break;
                    case "_recBillCreatedByID":
                        _recBillCreatedByID = (String)value;
                        break;
                    case "_recBillApproveDate":
                        _recBillApproveDate = (DateTime?)value;
                        break;
                    case "_recBillApprovedByID":
                        _recBillApprovedByID = (String)value;
                        break;
                    case "_recBillInvoiceDate":
                        _recBillInvoiceDate = (DateTime?)value;
                        break;
                    case "_recBillInvoicedByID":
                        _recBillInvoicedByID = (String)value;
                        break;
                    case "_recBillStatusNo":
                        _recBillStatusNo = (byte?)value;
                        break;
                    case "_recBillStatusDate":
                        _recBillStatusDate = (DateTime?)value;
                        break;
                    case "_recBillComments":
                        _recBillComments = (String)value;
                        break;
                    case "_recBillDateOption":
                        _recBillDateOption = (byte?)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }
        #endregion

        // Property
        private static PropertyInfo<WORMapperBusinessListBase<RecoveryBillDetail>> RecoveryBillDetailListProperty = RegisterProperty<WORMapperBusinessListBase<RecoveryBillDetail>>(new PropertyInfo<WORMapperBusinessListBase<RecoveryBillDetail>>("RecoveryBillDetailList"));



        // accessor
        [System.ComponentModel.Browsable(false)]
        public WORMapperBusinessListBase<RecoveryBillDetail> RecoveryBillDetailList
        {
            // Returns the detail list registered through RecoveryBillDetailListProperty by way of
            // the base GetRelatedChildList. AdjustForRecentChanges iterates this list.
            get
            {
                return GetRelatedChildList<RecoveryBillDetail>(RecoveryBillDetailListProperty);
            }
        }

        // standard compareto method
        public int CompareTo(RecoveryBill other)
        {
            // Orders bills by key only, so two new bills with key 0 compare as equal. A null
            // argument throws when the method reads its key.
            if (_recoveryBillNo == other._recoveryBillNo)
                return 0;
            else if (_recoveryBillNo > other._recoveryBillNo)
                return 1;
            else
                return -1;
        }
        #endregion

        #region IDGenerator
        /// <summary>
        /// Supplies the bill-specific behaviour to KeyGeneratorHelper: the next number comes from
        /// the bill's cached site profile, duplicates are checked against all stored bill numbers,
        /// and the advanced number is saved back to the profile.
        /// </summary>
        private class IDGenerator : CribMaster.Data.Util.KeyGeneratorHelper
        {
            #region ctor();

            public IDGenerator(RecoveryBill rb) { this.RecoveryBill = rb; }

            #endregion

            #region RecoveryBill

            /// <summary>
            /// Holds the bill whose site profile provides and receives the numbers. It is set once
            /// in the constructor.
            /// </summary>
            private RecoveryBill eg = null;
            public RecoveryBill RecoveryBill
            {
                get
                { return eg; }

                protected set
                { eg = value; }
            }
            #endregion

            #region KeyValueExists<T>();

            /// <summary>
            /// Counts stored bills whose RECBILLNUMBER equals the key, across all sites; the type
            /// parameter T is not used.
            /// </summary>
            public override bool KeyValueExists<T>(String key)
            {
                return WORMapperBusinessBase<RecoveryBill>.Count("RECBILLNUMBER={0}", key) > 0;
            }

            #endregion

            #region PreIncrementKey/AutoSaveKey

            /// <summary>
            /// Fixed values that KeyGeneratorHelper reads: pre-increment is off and auto-save of
            /// the key is on.
            /// </summary>
            public override bool PreIncrementKey { get { return false; } }
            public override bool AutoSaveKey { get { return true; } }
            #endregion

            #region GetNextKey(group);

            /// <summary>
            /// The Group argument is ignored. The result is the site profile's next recovery bill
            /// number, or an empty string when the profile is not cached.
            /// </summary>
            public override String GetNextKey(String Group)
            {
                return this.RecoveryBill.SiteProfile == null ? string.Empty : this.RecoveryBill.SiteProfile.NextRecoveryBillNumber;
            }

            #endregion

            #region SetNextKey<T>();

            /// <summary>
            /// Cache changes next key value into profile.
            /// </summary>
            public override void SetNextKey<T>(String key)
            {
                // Writes the key into the cached site profile and calls Save on it right away.
                // Nothing happens when the profile is not cached.
                if (this.RecoveryBill.SiteProfile != null)
                {
                    this.RecoveryBill.SiteProfile.NextRecoveryBillNumber = key;
                    this.RecoveryBill.SiteProfile.Save();
                }
            }
            #endregion
        }
        #endregion

    }
}
