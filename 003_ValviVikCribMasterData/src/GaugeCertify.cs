/*
 * Represents one gauge calibration record, holding its dates, people, statuses, master gauges and
 * per-measurement detail rows, and keeps the owning gauge's counters and due dates in step when
 * the record is saved. Create(Gauge) builds a new record from a gauge and its calibration
 * reference, with one detail row per reference measurement. Validation rules compare the stored
 * opening and ending statuses against statuses derived from those detail rows, and check the
 * master gauge choices. Update writes the record and then the gauge in the same transaction. The
 * IObjectHelper indexer gives the mapper access to the private fields by field name, and
 * IsDirtyField and GetPrimaryKeyMember use the same field names.
 */
using System;
using System.ComponentModel;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using Csla.Validation;
using CommonRules = Csla.Validation.CommonRules;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Security;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using System.Collections.Generic;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Business object for a gauge certification (calibration) record.
    /// </summary>
    [Serializable]
    [DisplayName("Gauge Certification")]
    [DataObject(true)]
    [Permission((PermissionType)0, "Transaction:Certify Gauges")]
    [Permission((PermissionType)1, "Transaction:Certify Gauges")]
    [Permission((PermissionType)2, "Transaction:Certify Gauges")]
    [Permission((PermissionType)3, "Gauge:View Gauge")]    
    public class GaugeCertify : PersistBase<GaugeCertify>, ISupportCustomFields, ISerialized, Csla.WORMapper.Validation.ICheckDeleteConstraint, ILinkedFiles, Csla.WORMapper.ISimpleTransaction, Csla.Core.ITrackStatus, IObjectHelper, IComparable<GaugeCertify>
    {
        #region Business Methods

        /// <summary>
        /// Stored in OpeningStatus and EndingStatus as short; Fail is 0 and the other members count
        /// up from it, so reordering them changes the meaning of saved values.
        /// </summary>
        public enum CertifyStatus : short { Fail = (short)0, Pass, Unknown, Override }
        /// <summary>
        /// Stored in CertifyReason as short. DataPortal_Create sets Scheduled as the default.
        /// </summary>
        public enum CertifyReasons : short { Scheduled = (short)0, Usage, Other, New }


        private string _serialID;
        private int _id;
        private DateTime? _certifyDate;
        private string _certifiedBy;
        private string _reviewedBy;
        /// <summary>
        /// The three status and reason fields hold CertifyStatus or CertifyReasons values cast to
        /// short; null means not yet chosen.
        /// </summary>
        private short? _certifyReason;
        private short? _openingStatus;
        private short? _endingStatus;
        private string _generalNotes;
        /// <summary>
        /// Snapshot of the gauge's inactive-days and usage counters taken when a new record is
        /// first saved, before Update zeroes them on the gauge.
        /// </summary>
        private int? _previousInactiveDays;
        private int? _previousUsage;
        private int? _calibrationReferenceID;
        private string _masterGaugeID;
        private DateTime? _dateRecorded;
        private string _altMasterGaugeID;
        

        /// <summary>
        /// Builds an unsaved record for the gauge. The serial id, recorded date, certify date and,
        /// for an authenticated user, CertifiedBy are filled in. When the gauge's calibration
        /// reference exists, its id is copied and one GaugeCertifyDetail child is added per
        /// GaugeMeasurement in that reference. CertifyDate is set from DateRecorded after
        /// DateRecorded's setter has run, so both hold the same adjusted value.
        /// </summary>
        public static GaugeCertify Create(Gauge gauge)
        {
            var result = GaugeCertify.Create();
            result.SerialID = gauge.SerialId;
            result.DateRecorded = DateTimeHelper.Now;
            result.CertifyDate = result.DateRecorded;
            if (Csla.ApplicationContext.User.Identity.IsAuthenticated)
                result.CertifiedBy = Csla.ApplicationContext.User.Identity.Name;

            CalibrationReference calRef = gauge.InventryGauge.CalibrationReferenceObject;
            if (calRef != null)
            {
                result.CalibrationReferenceID = calRef.CalibrationReferenceID;
                IList<GaugeMeasurement> measList = calRef.GaugeMeasurementList;
                foreach (GaugeMeasurement meas in measList)
                {
                    result.GaugeCertifyDetailList.Add(GaugeCertifyDetail.CreateChild(meas));
                }
            }
            // A null usage counter on the gauge is stored as 0 here. Update overwrites this value
            // when the record is first saved.
            result.PreviousUsage = gauge.UsageSinceLastCertify ?? 0;
            // Marks the record itself clean. As a result Update(transaction) skips it, through its
            // IsDirty test, unless something is changed after creation.
            result.MarkClean();

            return result;
        }

        /// <summary>
        /// Runs the base create, then sets the default recorded date and a Scheduled reason.
        /// Create(Gauge) later overwrites DateRecorded with its own timestamp.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            DateRecorded = DateTimeHelper.Now;
            CertifyReason = (short) CertifyReasons.Scheduled;
        }

        protected override void DataPortal_Update()
        {
            base.DataPortal_Update();
            // Rules are re-run after the base update, so broken rules reflect the state after the
            // base update.
            ValidationRules.CheckRules();
        }

        /// <summary>
        /// Does nothing for an unchanged record. For a dirty one, the gauge is loaded by SerialID.
        /// On first save the gauge's counters are copied into this record and then reset to zero.
        /// The record is written, the gauge's due dates are recalculated, and the gauge is written
        /// with the same transaction. Edits to a saved record still recalculate and save the gauge
        /// but leave its counters alone.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            if (IsDirty)
            {
                Gauge gauge = Gauge.Get(SerialID);

                // If this certification record has not yet been persisted, then reset
                // the gauge values tracking time since last calibration.
                if (IsNew)
                {
                    PreviousInactiveDays = gauge.InactiveDays;
                    PreviousUsage = gauge.UsageSinceLastCertify;
                    gauge.InactiveDays = 0;
                    gauge.UsageSinceLastCertify = 0;
                }

                // The counters are already copied and reset at this point, so the stored
                // PreviousInactiveDays and PreviousUsage are the pre-reset gauge values.
                base.Update(transaction);
               
                // Recalc and update gauge next-due and overdue dates.
                GaugeDateCalculatorProxy.Proxy.RecalcGaugeDates(gauge);
                gauge.Update(transaction);
            }
            
        }

        #region Object references

        [Browsable(false)]
        public CalibrationReference CalReference
        {
            get
            {
                return GetDependencyProperty(CalibrationReferenceObjectProperty, CalibrationReferenceID);
            }
        }

        /// <summary>
        /// Read-only mirror of SerialID.
        /// </summary>
        public string SerialIdProperty
        {
            get { return SerialID; }
        }
        /// <summary>
        /// Returns an empty string rather than null when no ItemSerial is found for SerialID.
        /// ItemDescription and the master gauge descriptions follow the same pattern.
        /// </summary>
        public string ItemNumber
        {
            get { return ItemSerialObject != null ? ItemSerialObject.ItemNumber : ""; }
        }
        public string ItemDescription
        {
            get { return ItemSerialObject != null ? ItemSerialObject.ItemDescription1 : ""; }
        }

        [Browsable(false)]
        public ItemSerial ItemSerialObject
        {
            get
            {
                return GetDependencyProperty(ItemSerialObjectProperty, SerialID);
            }
            // Writes the key into _serialID through the out parameter, so SerialID's setter and
            // its change notices are not run by this path.
            internal set
            {
                SetDependencyProperty(ItemSerialObjectProperty, value, out _serialID);
            }
        }


        [Browsable(false)]
        public ItemSerial MasterGauge
        {
            get
            {
                return GetDependencyProperty(MasterGaugeObjectProperty, MasterGaugeID);
            }
            set
            {
                SetDependencyProperty(MasterGaugeObjectProperty, value, out _masterGaugeID);
            }
        }

        public string MasterGaugeDescription
        {
            get { return MasterGauge != null ? MasterGauge.ItemDescription1 : ""; }
        }


        [Browsable(false)]
        public ItemSerial AltMasterGauge
        {
            get
            {
                return GetDependencyProperty(AltMasterGaugeObjectProperty, AltMasterGaugeID);
            }
            set
            {
                SetDependencyProperty(AltMasterGaugeObjectProperty, value, out _altMasterGaugeID);
            }
        }

        public string AltMasterGaugeDescription
        {
            get { return AltMasterGauge != null ? AltMasterGauge.ItemDescription1 : ""; }
        }
        #endregion

        /// <summary>
        /// A record is locked only when the global option Options/LockCalibrationRecords is on
        /// (false when unset), the serial item exists, and CertifyDate is set and falls on or
        /// before the item's StatusDate. For example, a certify date one day before the item's
        /// status date is locked, and a certify date one day after it is not.
        /// ICheckDeleteConstraint.CanDeleteObject uses this to refuse deletion.
        /// </summary>
        public bool IsLocked()
        {
            bool result = false;
            if (GlobalSettingsCache.Get("Options", "LockCalibrationRecords", false))
            {
                ItemSerial itemSerial = this.ItemSerialObject;
                if (itemSerial != null)
                {
                    result = (CertifyDate <= itemSerial.StatusDate && CertifyDate.HasValue);
                }
            }
            return result;
        }

        /// <summary>
        /// Casts the int to CertifyStatus. Any value that is not Pass or Override, including
        /// numbers outside the enum, returns false.
        /// </summary>
        public static bool CanReturnToService(int status)
        {
            return CanReturnToService((CertifyStatus)status);
        }

        /// <summary>
        /// Only Pass and Override allow a return to service. Fail and Unknown both return false.
        /// </summary>
        public static bool CanReturnToService(CertifyStatus status)
        {
            if (status == CertifyStatus.Pass) return true;
            if (status == CertifyStatus.Override) return true;
            return false;
        }


        #region Validation and Business Rules

        /// <summary>
        /// Adds referential integrity rules for GaugeCertify class.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            // Detail rows are related through their GaugeCertifyID column. Linked files are
            // matched by KeyName and the TableType=3 filter, which is the same number
            // LinkedTableType returns. The two flags are combined with a bitwise OR.
            IMPLEMENT_RELATEDTABLEEX("GaugeCertifyDetail", "GaugeCertifyID", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("LinkedFiles", "KeyName\nTableType=3", IntegrityRule.DRT_NULLIFYREF | IntegrityRule.DRT_DELETEREF);
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        /// <summary>
        /// Adds the business rules for GaugeCertify class.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Add validation rules.
            ValidationRules.AddRule(CommonRules.StringRequired, "SerialID");
            // The CertifyDate, OpeningStatus and EndingStatus rules take the property name plus
            // the display text used in messages. Because these fields are nullable, StringRequired
            // cannot be used for them.
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<DateTime>,
                new RuleArgs("CertifyDate", "Calibration Date"));
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<short>,
                new RuleArgs("OpeningStatus", "Pre-calibration certification status"));
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<short>,
                new RuleArgs("EndingStatus", "Post-calibration certification status"));
            // The three "different" rules compare ids only. The two "must be gauge" rules also
            // need the ItemSerial lookup to find an item; an id that matches no item passes them.
            ValidationRules.AddRule<GaugeCertify>(MasterGaugeMustBeGauge, "MasterGaugeID");
            ValidationRules.AddRule<GaugeCertify>(MasterGaugeMustBeDifferent, "MasterGaugeID");
            ValidationRules.AddRule<GaugeCertify>(AltMasterGaugeMustBeGauge, "AltMasterGaugeID");
            ValidationRules.AddRule<GaugeCertify>(AltMasterGaugeMustBeDifferent, "AltMasterGaugeID");
            ValidationRules.AddRule<GaugeCertify>(MasterGaugeCannotMatchAltMasterGauge, "AltMasterGaugeID");
            // Marks the two master gauge ids as dependent, with the final argument true, so
            // changing either one re-checks the rules of the other. Without this, clearing a clash
            // by editing MasterGaugeID would leave the broken rule on AltMasterGaugeID.
            ValidationRules.AddDependentProperty("MasterGaugeID", "AltMasterGaugeID", true);
            // The two consistency rules carry explicit priorities, so CSLA orders them against the
            // other rules on the same properties.
            ValidationRules.AddRule<GaugeCertify>(CheckOpeningStatus,
                "OpeningStatus", RulePriority.High);

            ValidationRules.AddRule<GaugeCertify>(CheckEndingStatus,
                "EndingStatus", RulePriority.Normal + 1);
            ValidationRules.AddRule<GaugeCertify>(CheckOverridePermission,
                "EndingStatus");
            
        }

        /// <summary>
        /// Applies only when the calibration reference has measurements. Unknown is always
        /// accepted; any other value must equal GetPreCalibrationStatus(). A null OpeningStatus
        /// also compares unequal and fails here, in addition to its required-field rule.
        /// </summary>
        protected static bool CheckOpeningStatus(GaugeCertify target,
            RuleArgs e)
        {
            bool result = true;
            if (target.CalReference != null && target.CalReference.GaugeMeasurementList.Count > 0)
            {
                if (target.OpeningStatus != (Int16)CertifyStatus.Unknown &&
                    target.OpeningStatus != (short?)target.GetPreCalibrationStatus())
                {
                    e.Description = "Status is inconsistent with recorded measurements.";
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Starts at Pass when the calibration reference has measurements, otherwise at Unknown. It
        /// then walks the detail rows and stops at the first one that decides the result. A row
        /// with no pre-measurement gives Unknown, even if a later row would fail. A row below
        /// MinValue or above MaxValue gives Fail. For example, with rows limited to 1.00–2.00,
        /// pre-measurements 1.50 and 2.10 give Fail on the second row. If the reference has
        /// measurements but there are no detail rows, the result is Pass.
        /// </summary>
        public CertifyStatus GetPreCalibrationStatus()
        {
            CertifyStatus status;
            if (CalReference != null && CalReference.GaugeMeasurementList.Count > 0)
                status = CertifyStatus.Pass;
            else
                status = CertifyStatus.Unknown;

            foreach (GaugeCertifyDetail detail in GaugeCertifyDetailList)
            {
                if (!detail.PreMeasurement.HasValue)
                {
                    status = CertifyStatus.Unknown;
                    break;
                }
                if ((detail.PreMeasurement < detail.MinValue)
                    || (detail.PreMeasurement > detail.MaxValue))
                {
                    status = CertifyStatus.Fail;
                    break;
                }
            }
            return status;
        }

        /// <summary>
        /// Override skips the check, so an overridden status is never compared with the
        /// measurements; CheckOverridePermission governs it instead. Otherwise, when the reference
        /// has measurements, EndingStatus must equal GetPostCalibrationStatus(), and a null
        /// EndingStatus fails.
        /// </summary>
        protected static bool CheckEndingStatus(GaugeCertify target,
            RuleArgs e)
        {
            bool result = true;

            if (target.EndingStatus != (Int16)CertifyStatus.Override)
            {
                if (target.CalReference != null && target.CalReference.GaugeMeasurementList.Count > 0)
                {
                    if (target.EndingStatus != (short)target.GetPostCalibrationStatus())
                    {
                        e.Description = "Status is inconsistent with recorded measurements.";
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same starting value as GetPreCalibrationStatus. Each row is judged on its
        /// post-measurement, or on its pre-measurement when no post value was taken. A row with
        /// neither gives Unknown and stops the loop. For example, with limits 1.0–2.0, a row with
        /// pre 2.3 and post 1.8 is judged on 1.8 and passes. A row with only pre 0.9 gives Fail.
        /// </summary>
        public CertifyStatus GetPostCalibrationStatus()
        {
            CertifyStatus status;
            // Declared outside the loop. Every row that gets past the first test assigns it before
            // the range check.
            Decimal? valueToValidate = null;
            if (CalReference != null && CalReference.GaugeMeasurementList.Count > 0)
                status = CertifyStatus.Pass;
            else
                status = CertifyStatus.Unknown;

            foreach (GaugeCertifyDetail detail in GaugeCertifyDetailList)
            {
                if (!detail.PostMeasurement.HasValue && !detail.PreMeasurement.HasValue)
                {
                    status = CertifyStatus.Unknown;
                    break;
                }
                if (detail.PostMeasurement.HasValue)
                {
                    valueToValidate = detail.PostMeasurement;
                }
                else if (detail.PreMeasurement.HasValue)
                {
                    valueToValidate = detail.PreMeasurement;
                }
                else
                {
                    status = CertifyStatus.Fail;
                    break;
                }
                if (valueToValidate < detail.MinValue
                    || valueToValidate > detail.MaxValue)
                {
                    status = CertifyStatus.Fail;
                    break;
                }
            }
            return status;
        }

        /// <summary>
        /// Runs only when EndingStatus is Override and the _endingStatus field is dirty. A stored
        /// override that is reloaded and left unchanged is therefore not re-checked against the
        /// current user. The permission name is the inventory gauge's permission category followed
        /// by ":Override Certification Status". With no ItemSerial or no InventryGauge, the rule
        /// passes.
        /// </summary>
        protected static bool CheckOverridePermission(GaugeCertify target,
            RuleArgs e)
        {
            bool result = true;
            if (target.EndingStatus == (Int16)CertifyStatus.Override
                && target.IsDirtyField("_endingStatus"))
            {
                var inventoryGauge = (target.ItemSerialObject == null) 
                        ? null : target.ItemSerialObject.InventryGauge;
                if (inventoryGauge != null)
                {
                    if (!SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(
                        inventoryGauge.GetPermissionCategory()
                        + ":Override Certification Status"))
                    {
                        e.Description = "Override not permitted";
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Both this rule and the alternate version pass when the id is empty or no ItemSerial is
        /// found for it. They fail only when an item is found and it is not of type Gauge.
        /// </summary>
        protected static bool MasterGaugeMustBeGauge(GaugeCertify target, RuleArgs e)
        {
            bool result = true;
            if (!String.IsNullOrEmpty(target.MasterGaugeID) && target.MasterGauge != null)
            {
                if (!target.MasterGauge.IsItemType(ItemTypes.Gauge))
                {
                    e.Description = "1st Master Gauge must be of type gauge";
                    result = false;
                }
            }
            return result;
        }

        protected static bool AltMasterGaugeMustBeGauge(GaugeCertify target, RuleArgs e)
        {
            bool result = true;
            if (!String.IsNullOrEmpty(target.AltMasterGaugeID) && target.AltMasterGauge != null)
            {
                if (!target.AltMasterGauge.IsItemType(ItemTypes.Gauge))
                {
                    e.Description = "Master gauge must be of type gauge";
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Stops the calibrated gauge from being its own master. The comparison is an ordinal
        /// string equality, so ids differing only in case are treated as different.
        /// </summary>
        protected static bool MasterGaugeMustBeDifferent(GaugeCertify target, RuleArgs e)
        {
            bool result = true;
            if (!String.IsNullOrEmpty(target.MasterGaugeID)
                && target.MasterGaugeID == target.SerialID)
            {
                e.Description = "The 1st Master Gauge cannot be the same as the calibrated gauge.";
                result = false;
            }
            return result;
        }

        protected static bool AltMasterGaugeMustBeDifferent(GaugeCertify target, RuleArgs e)
        {
            bool result = true;
            if (!String.IsNullOrEmpty(target.AltMasterGaugeID)
                && target.AltMasterGaugeID == target.SerialID)
            {
                e.Description = "The 2nd Master Gauge cannot be the same as the calibrated gauge.";
                result = false;
            }
            return result;
        }

        /// <summary>
        /// An empty AltMasterGaugeID always passes. So two empty ids are allowed, but any non-empty
        /// value equal to MasterGaugeID fails.
        /// </summary>
        protected static bool MasterGaugeCannotMatchAltMasterGauge(GaugeCertify target, RuleArgs e)
        {
            bool result = true;
            if (!String.IsNullOrEmpty(target.AltMasterGaugeID)
                && target.AltMasterGaugeID == target.MasterGaugeID)
            {
                e.Description = "The 2nd Master Gauge cannot be the same as the 1st Master Gauge.";
                result = false;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Deletion is refused exactly when IsLocked() is true. The message is empty when deletion
        /// is allowed and the locked-record resource text when it is not.
        /// </summary>
        bool ICheckDeleteConstraint.CanDeleteObject(out string message)
        {
            bool canDelete = !IsLocked();
            message = canDelete ? String.Empty : Properties.Resource.IDS_MSG_CALIBRATIONRECORDLOCKED;
            return canDelete;
        }

        #endregion

        #region ISupportCustomFields Members

        /// <summary>
        /// Identifies this object's rows in linked and custom field tables. The value must stay
        /// equal to the TableType filter in AddClassReferentialIntegrityRules.
        /// </summary>
        public int LinkedTableType
        {
            get { return 3; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property setters follow one pattern. They skip equal values, call OnPropertyChanging
        /// with the old value and the backing field name, assign, and then call OnPropertyChanged.
        /// The field name passed is the key IsDirtyField and the IObjectHelper indexer use.
        /// </summary>
        public string SerialID
        {
            get { return _serialID; }
            set
            {
                if (_serialID != value)
                {
                    OnPropertyChanging( "SerialID", _serialID, nameof(_serialID));
                    _serialID = value;
                    OnPropertyChanged("SerialID");
                }
            }
        }

        /// <summary>
        /// Marked as the primary key and an identity column for data binding. The setter is
        /// internal, so code outside the assembly cannot set it.
        /// </summary>
        [DataObjectField(true, true)]
        [ReadOnly(true)]
        [DisplayColumn("ID", 4)]
        public int Id
        {
            get { return _id; }
            internal set
            {
                if (_id != value)
                {
                    OnPropertyChanging("Id", _id, nameof(_id));
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        [DisplayColumn("Date Certified", 1)]
        public DateTime? CertifyDate
        {
            get { return _certifyDate; }
            set
            {
                if (_certifyDate != value)
                {
                    OnPropertyChanging("CertifyDate", _certifyDate, nameof(_certifyDate));
                    _certifyDate = value;
					// The value is adjusted after the inequality test. So the change notice fires
					// based on the unadjusted value, while the stored value is the adjusted one.
					Utilities.StripMilliseconds(ref _certifyDate);
                    OnPropertyChanged("CertifyDate");
                }
            }
        }

        [DisplayColumn("Certified By", 2)]
        public string CertifiedBy
        {
            get { return _certifiedBy; }
            set
            {
                if (_certifiedBy != value)
                {
                    OnPropertyChanging("CertifiedBy", _certifiedBy, nameof(_certifiedBy));
                    _certifiedBy = value;
                    OnPropertyChanged("CertifiedBy");
                }
            }
        }

        public string ReviewedBy
        {
            get { return _reviewedBy; }
            set
            {
                if (_reviewedBy != value)
                {
                    OnPropertyChanging("ReviewedBy", _reviewedBy, nameof(_reviewedBy));
                    _reviewedBy = value;
                    OnPropertyChanged("ReviewedBy");
                }
            }
        }

        public short? CertifyReason
        {
            get { return _certifyReason; }
            set
            {
                if (_certifyReason != value)
                {
                    OnPropertyChanging("CertifyReason", _certifyReason, nameof(_certifyReason));
                    _certifyReason = value;
                    OnPropertyChanged("CertifyReason");
                }
            }
        }

        public short? OpeningStatus
        {
            get { return _openingStatus; }
            set
            {
                if (_openingStatus != value)
                {
                    OnPropertyChanging("OpeningStatus", _openingStatus, nameof(_openingStatus));
                    _openingStatus = value;
                    OnPropertyChanged("OpeningStatus");
                }
            }
        }

        public short? EndingStatus
        {
            get { return _endingStatus; }
            set
            {
                if (_endingStatus != value)
                {
                    OnPropertyChanging("EndingStatus", _endingStatus, nameof(_endingStatus));
                    _endingStatus = value;
                    OnPropertyChanged("EndingStatus");
                }
            }
        }

        [DisplayColumn("General Notes", 3)]
        public string GeneralNotes
        {
            get { return _generalNotes; }
            set
            {
                if (_generalNotes != value)
                {
                    OnPropertyChanging("GeneralNotes", _generalNotes, nameof(_generalNotes));
                    _generalNotes = value;
                    OnPropertyChanged("GeneralNotes");
                }
            }
        }

        /// <summary>
        /// PreviousInactiveDays, PreviousUsage and CalibrationReferenceID have internal setters;
        /// Update and Create(Gauge) fill them, not users.
        /// </summary>
        [ReadOnly(true)]
        public int? PreviousInactiveDays
        {
            get { return _previousInactiveDays; }
            internal set
            {
                if (_previousInactiveDays != value)
                {
                    OnPropertyChanging("PreviousInactiveDays", _previousInactiveDays, nameof(_previousInactiveDays));
                    _previousInactiveDays = value;
                    OnPropertyChanged("PreviousInactiveDays");
                }
            }
        }

        [ReadOnly(true)]
        public int? PreviousUsage
        {
            get { return _previousUsage; }
            internal set
            {
                if (_previousUsage != value)
                {
                    OnPropertyChanging("PreviousUsage", _previousUsage, nameof(_previousUsage));
                    _previousUsage = value;
                    OnPropertyChanged("PreviousUsage");
                }
            }
        }

        [ReadOnly(true)]
        public int? CalibrationReferenceID
        {
            get { return _calibrationReferenceID; }
            internal set
            {
                if (_calibrationReferenceID != value)
                {
                    OnPropertyChanging("CalibrationReferenceID", _calibrationReferenceID, nameof(_calibrationReferenceID));
                    _calibrationReferenceID = value;
                    OnPropertyChanged("CalibrationReferenceID");
                }
            }
        }

        public string MasterGaugeID
        {
            get { return _masterGaugeID; }
            set
            {
                if (_masterGaugeID != value)
                {
                    OnPropertyChanging("MasterGaugeID", _masterGaugeID, nameof(_masterGaugeID));
                    _masterGaugeID = value;
                    OnPropertyChanged("MasterGaugeID");
                }
            }
        }

        [ReadOnly(true)]
        [DisplayColumn("Date Recorded", 0)]
        public DateTime? DateRecorded
        {
            get { return _dateRecorded; }
            internal set
            {
                if (_dateRecorded != value)
                {
                    OnPropertyChanging("DateRecorded", _dateRecorded, nameof(_dateRecorded));
                    _dateRecorded = value;
					// Adjusted like CertifyDate, so Create(Gauge) copies the adjusted value into
					// CertifyDate.
					Utilities.StripMilliseconds(ref _dateRecorded);
                    OnPropertyChanged("DateRecorded");
                }
            }
        }

        public string AltMasterGaugeID
        {
            get { return _altMasterGaugeID; }
            set
            {
                if (_altMasterGaugeID != value)
                {
                    OnPropertyChanging("AltMasterGaugeID", _altMasterGaugeID, nameof(_altMasterGaugeID));
                    _altMasterGaugeID = value;
                    OnPropertyChanged("AltMasterGaugeID");
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Non-public constructor; other code creates instances through Create or the tracking
        /// constructor.
        /// </summary>
        protected GaugeCertify() {}

        /// <summary>
        /// Initializes a new instance of the class <see cref="GaugeCertify"/>.
        /// </summary>
        public GaugeCertify(bool startTracking)
            : base(startTracking)
        {
        }

        #endregion
        #region ORMapping

        /// <summary>
        /// Returns the key value, and GetPrimaryKeyMember names the field that holds it. The name
        /// must match the "_id" case in the indexer below.
        /// </summary>
        public override Object GetPrimaryKeyValue() { return _id; }
        protected override string GetPrimaryKeyMember() { return "_id"; }
        /// <summary>
        /// Gives the mapper access to fields by backing field name, without reflection. Names not
        /// listed fall through to the base class's unknown-member handlers.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_serialID": return _serialID;
                    case "_id": return _id;
                    case "_certifyDate": return _certifyDate;
                    case "_certifiedBy": return _certifiedBy;
                    case "_reviewedBy": return _reviewedBy;
                    case "_certifyReason": return _certifyReason;
                    case "_openingStatus": return _openingStatus;
                    case "_endingStatus": return _endingStatus;
                    case "_generalNotes": return _generalNotes;
                    case "_previousInactiveDays": return _previousInactiveDays;
                    case "_previousUsage": return _previousUsage;
                    case "_calibrationReferenceID": return _calibrationReferenceID;
                    case "_masterGaugeID": return _masterGaugeID;
                    case "_dateRecorded": return _dateRecorded;
                    case "_altMasterGaugeID": return _altMasterGaugeID;
                    default: return IObjectHelperUnknownGet(memberName);
                }
            }
            set
            {
                // While the base is loading, a null column value is ignored and the field keeps
                // its current value. Outside loading, a null for "_id" would fail to unbox to int.
                if (value == null && base.IsLoading) return;
                switch (memberName)
                {
                    // Writes go straight to the fields, so no change notices or property setter
                    // logic run. For example, dates set here are not passed through
                    // StripMilliseconds.
                    case "_serialID": _serialID = (string)value; break;
                    case "_id": _id = (int)value; break;
                    case "_certifyDate": _certifyDate = (DateTime?)value; break;
                    case "_certifiedBy": _certifiedBy = (string)value; break;
                    case "_reviewedBy": _reviewedBy = (string)value; break;
                    case "_certifyReason": _certifyReason = (Int16?)value; break;
                    case "_openingStatus": _openingStatus = (Int16?)value; break;
                    case "_endingStatus": _endingStatus = (Int16?)value; break;
                    case "_generalNotes": _generalNotes = (string)value; break;
                    case "_previousInactiveDays": _previousInactiveDays = (int?)value; break;
                    case "_previousUsage": _previousUsage = (int?)value; break;
                    case "_calibrationReferenceID": _calibrationReferenceID = (int?)value; break;
                    case "_masterGaugeID": _masterGaugeID = (string)value; break;
                    case "_dateRecorded": _dateRecorded = (DateTime?)value; break;
                    case "_altMasterGaugeID": _altMasterGaugeID = (string)value; break;
                    default: IObjectHelperUnknownSet(memberName, value); break;
                }
            }
        }
        #endregion
        #region Descendents
        #region Property name variables

        /// <summary>
        /// Registers the lookups used by CalReference, ItemSerialObject, MasterGauge and
        /// AltMasterGauge. The first type argument is the related object and the second is the key
        /// type read from this record.
        /// </summary>
        private static DependencyPropertyInfo<CalibrationReference, int?> CalibrationReferenceObjectProperty = (DependencyPropertyInfo<CalibrationReference, int?>)RegisterProperty(
                            new DependencyPropertyInfo<CalibrationReference, int?>("CalReference"));

        private static DependencyPropertyInfo<ItemSerial, string> ItemSerialObjectProperty = (DependencyPropertyInfo<ItemSerial, string>)RegisterProperty(
                    new DependencyPropertyInfo<ItemSerial, string>("SerialItem"));

        private static DependencyPropertyInfo<ItemSerial, string> MasterGaugeObjectProperty = (DependencyPropertyInfo<ItemSerial, string>)RegisterProperty(
                    new DependencyPropertyInfo<ItemSerial, string>("MasterGauge"));

        private static DependencyPropertyInfo<ItemSerial, string> AltMasterGaugeObjectProperty = (DependencyPropertyInfo<ItemSerial, string>)RegisterProperty(
                    new DependencyPropertyInfo<ItemSerial, string>("AltMasterGauge"));

        /// <summary>
        /// Backing registrations for the two child lists exposed below.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<GaugeCertifyDetail>> GaugeCertifyDetailListProperty = RegisterProperty<WORMapperBusinessListBase<GaugeCertifyDetail>>(new PropertyInfo<WORMapperBusinessListBase<GaugeCertifyDetail>>("GaugeCertifyDetailList"));
        private static PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty = RegisterProperty<WORMapperBusinessListBase<LinkedFiles>>(new PropertyInfo<WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));
        #endregion
        

        /// <summary>
        /// Gets a list of <see cref="GaugeCertifyDetail"/> occurring along with <see cref="GaugeCertify"/> (<see cref="WORMapperBusinessListBase{GaugeCertifyDetail}"/>).
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public WORMapperBusinessListBase<GaugeCertifyDetail> GaugeCertifyDetailList
        {
            get
            {
                return GetRelatedChildList<GaugeCertifyDetail>(GaugeCertifyDetailListProperty);
            }
        }

        [Browsable(false)]
        public WORMapperBusinessListBase<LinkedFiles> LinkedFilesList
        {
            get
            {
                return GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty);
            }
        }



        #endregion
        #region IComparable<GaugeCertify> Members
        /// <summary>
        /// Orders records by Id ascending. Records with equal ids compare as 0, so this ordering
        /// treats them as the same position.
        /// </summary>
        public int CompareTo(GaugeCertify other)
        {
            return _id == other._id ? 0 : _id > other._id ? 1 : -1;
        }
        #endregion
    }
}
