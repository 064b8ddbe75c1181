using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Ranger;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Core;
using Csla.Data;
using Wilson.ORMapper;
using System.Linq;

namespace ValviVik.CribMaster.Data
{
    [Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Add, null)]
    [Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Delete, "Reports:Schedule Reports")]
    [Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.View, "Reports:View Scheduled Reports")]
    [Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Edit, "Reports:Schedule Reports")]
    [Serializable]
    [DataObject(true)]

    public class ReportSchedule : PersistBase<ReportSchedule>, IPrimaryDescription, IObjectHelper, IComparable<ReportSchedule>
    {
        // The Mapped Properties

        /// <summary>
        /// Return name of column that holds the primary key of
        /// this database table
        /// </summary>
        /// <returns>Name of column holding the primary key</returns>
        protected override string GetPrimaryKeyMember()
        {
            return "_reportScheduleNo";
        }

        // unique mapped properties

        [DisplayColumn("No.", 10)]
        [DataObjectField(primaryKey: true, isIdentity: true)]
        [ReadOnly(true)]        
        public int ReportScheduleNo
        {
            get
            {
                return _reportScheduleNo;
            }
            internal set
            {
                if (!(_reportScheduleNo == value))
                {
                    this.OnPropertyChanging("ReportScheduleNo", this._reportScheduleNo, "_reportScheduleNo");
                    this._reportScheduleNo = value;
                    this.OnPropertyChanged("ReportScheduleNo");
                }
            }
        }
        [DisplayColumn("Run Interval", 2)]
        public byte ExecuteInterval
        {
            get
            {
                return _executeInterval;
            }
            set
            {
                if (!(_executeInterval == value))
                {
                    this.OnPropertyChanging("ExecuteInterval", this._executeInterval, "_executeInterval");
                    this._executeInterval = value;
                    OnExecuteIntervalChanged();
                    this.OnPropertyChanged("ExecuteInterval");
                }
            }
        }
        [DisplayColumn("Run Time", 4)]
        public string ExecuteTime
        {
            get
            {
                return _executeTime;
            }
            set
            {
                if (this._executeTime != value)
                {
                    this.OnPropertyChanging("ExecuteTime", this._executeTime, "_executeTime");
                    this._executeTime = value;
                    this.OnPropertyChanged("ExecuteTime");
                    // After its rule has put the time in hh:mm:ss, which the next run is computed from.
                    OnExecuteTimeChanged();
                }
            }
        }
        public string ParameterFileName
        {
            get
            {
                return _parameterFileName;
            }
            set
            {
                if (this._parameterFileName != value)
                {
                    this.OnPropertyChanging("ParameterFileName", this._parameterFileName, "_parameterFileName");
                    this._parameterFileName = value;
                    this.OnPropertyChanged("ParameterFileName");
                }
            }
        }
        public string PrinterName
        {
            get
            {
                return _printerName;
            }
            set
            {
                if (this._printerName != value)
                {
                    this.OnPropertyChanging("PrinterName", this._printerName, "_printerName");
                    this._printerName = value;
                    this.OnPropertyChanged("PrinterName");
                }
            }
        }
        [DisplayColumn("Server Print?", 7)]
        public bool? ServerPrint
        {
            get
            {
                return _serverPrint;
            }
            set
            {
                if (!(this._serverPrint == value))
                {
                    this.OnPropertyChanging("ServerPrint", this._serverPrint, "_serverPrint");
                    this._serverPrint = value;
                    this.OnPropertyChanged("ServerPrint");
                }
            }
        }
        public string FaxPhone
        {
            get
            {
                return _faxPhone;
            }
            set
            {
                if (this._faxPhone != value)
                {
                    this.OnPropertyChanging("FaxPhone", this._faxPhone, "_faxPhone");
                    this._faxPhone = value;
                    this.OnPropertyChanged("FaxPhone");
                }
            }
        }
        [DisplayColumn("Email To", 8)]
        public string EmailAddress
        {
            get
            {
                return _emailAddress;
            }
            set
            {
                if (this._emailAddress != value)
                {
                    this.OnPropertyChanging("EmailAddress", this._emailAddress, "_emailAddress");
                    this._emailAddress = value;
                    this.OnPropertyChanged("EmailAddress");
                }
            }
        }
        [DisplayColumn("Last Run", 6)]
        [ReadOnly(true)]
        public DateTime? LastExecuteDate
        {
            get
            {
                return _lastExecuteDate;
            }
            internal set
            {
                if (!(this._lastExecuteDate == value))
                {
                    this.OnPropertyChanging("LastExecuteDate", this._lastExecuteDate, "_lastExecuteDate");
                    this._lastExecuteDate = value;
                    Utilities.StripMilliseconds(ref _lastExecuteDate);
                    this.OnPropertyChanged("LastExecuteDate");
                }
            }
        }
        [DisplayColumn("Next Run", 5)]
        public DateTime? NextExecuteDate
        {
            get
            {
                return _nextExecuteDate;
            }
            set
            {
                if (!(this._nextExecuteDate == value))
                {
                    this.OnPropertyChanging("NextExecuteDate", this._nextExecuteDate, "_nextExecuteDate");
                    this._nextExecuteDate = value;
                    Utilities.StripMilliseconds(ref _nextExecuteDate);
                    this.OnPropertyChanged("NextExecuteDate");
                }
            }
        }
        [DisplayColumn("Created By", 1)]
        public string EmployeeID
        {
            get
            {
                return _employeeID;
            }
            set
            {
                if (this._employeeID != value)
                {
                    this.OnPropertyChanging("EmployeeID", this._employeeID, "_employeeID");
                    this._employeeID = value;
                    this.OnPropertyChanged("EmployeeID");
                }
            }
        }
        [DisplayColumn("Description", 0)]
        public string ReportDescription
        {
            get
            {
                return _reportDescription;
            }
            set
            {
                if (this._reportDescription != value)
                {
                    this.OnPropertyChanging("ReportDescription", this._reportDescription, "_reportDescription");
                    this._reportDescription = value;
                    this.OnPropertyChanged("ReportDescription");
                }
            }
        }
        [DisplayColumn("Custom Interval", 3)]
        public int? CustomDateType
        {
            get
            {
                return _customDateType;
            }
            set
            {
                if (!(this._customDateType == value))
                {
                    this.OnPropertyChanging("CustomDateType", this._customDateType, "_customDateType");
                    this._customDateType = value;
                    OnCustomDateTypeChanged();
                    this.OnPropertyChanged("CustomDateType");
                }
            }
        }
        [ReadOnly(true)]
        public int? BinaryImageNo
        {
            get
            {
                return _binaryImageNo;
            }
            internal set
            {
                if (!(this._binaryImageNo == value))
                {
                    this.OnPropertyChanging("BinaryImageNo", this._binaryImageNo, "_binaryImageNo");
                    this._binaryImageNo = value;
                    this.OnPropertyChanged("BinaryImageNo");
                }
            }
        }
        [DisplayColumn("Date Created", 9)]
        [ReadOnly(true)]        
        public DateTime? CreationDate
        {
            get
            {
                return _creationDate;
            }
            internal set
            {
                if (!(this._creationDate == value))
                {
                    this.OnPropertyChanging("CreationDate", this._creationDate, "_creationDate");
                    this._creationDate = value;
                    Utilities.StripMilliseconds(ref _creationDate);
                    this.OnPropertyChanged("CreationDate");
                }
            }
        }


        // The calculated Properties
        public static Func<int?, IRangerBO> RangerBOFactory = null;

        private static PropertyInfo<IRangerBO> RangerBOProperty = RegisterProperty<IRangerBO>(new PropertyInfo<IRangerBO>("RangerBO"));
        public IRangerBO RangerBO
        {
            get
            {
                if (!FieldManager.FieldExists(RangerBOProperty))
                {
                    LoadProperty(RangerBOProperty, RangerBOFactory(this.BinaryImageNo));
                    IsCppSchedule = GetSavedCppScheduleType();
                }
                return GetProperty(RangerBOProperty);
            }
            set 
            { 
              if (value != RangerBO) 
              {
                  SetProperty(RangerBOProperty, value);
                  IsCppSchedule = GetSavedCppScheduleType();
              }
           }
        }
        public bool IsCppSchedule { get; set; }

        bool GetSavedCppScheduleType()
        {
            return !(RangerBO.BinaryImageObject != null?RangerBO.BinaryImageObject.ImageSourceType == (int)BinaryImage.ImageSourceTypes.ScheduledReportNew:true);
        }

        public bool IsCustomInterval
        {
            get
            {
                return ((this._executeInterval) == 2);
            }
        }

        public override void Update(TransactionContext context)
        {
            if (RangerBO != null)
            {
                if (!IsCppSchedule)
                {
                    ((ISimpleTransaction)RangerBO).Update(context);
                    if (RangerBO.BinaryImageObject != null) BinaryImageNo = RangerBO.BinaryImageObject.BinaryImageNo;
                }
                else ValviVik.CribMaster.Util.MethodCaller.CallMethodIfImplemented(RangerBO, "MarkOld");
            }
            base.Update(context);
            Csla.WORMapper.Validation.BrokenRulesAnalyzer.RemoveBrokenRules(this.BrokenRulesCollection, Csla.Validation.RuleSeverity.Warning);
        }

        public override void Delete(TransactionContext transaction)
        {
            base.Delete(transaction);
            if (BinaryImageNo.GetValueOrDefault(0) != 0) WORMapperBusinessBase<BinaryImage>.Delete(transaction, BinaryImageNo.Value);
        }

        internal void UpdateScheduleDates(TransactionContext context, DateTime last, DateTime next)
        {
            LastExecuteDate= last;
            NextExecuteDate= next;
            base.Update(context);
        }

        public int NumberOfReportsChoosen
        {
            get
            {
                return RangerBO.ReportsChoosen.Count;
            }
        }

        public void NeedToRecountReportsChoosen()
        {
            ValidationRules.CheckRules("ReportsChoosen");
        }

        public void ReCheckRules()
        {
            ValidationRules.CheckRules();
        }

        void OnExecuteIntervalChanged()
        {
            RecomputeNextExecuteDate();
        }

        void OnExecuteTimeChanged()
        {
            RecomputeNextExecuteDate();
        }

        void OnCustomDateTypeChanged()
        {
            RecomputeNextExecuteDate();
        }

        public void RecomputeNextExecuteDate()
        {
            this.NextExecuteDate = GetNextScheduledReportDate((this.ExecuteInterval == 2)?(CustomDateType.Value + 20):this.ExecuteInterval, Csla.WORMapper.Util.DateTimeHelper.CurrentTime, this.ExecuteTime);
        }

        // Create-time defaults.
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            this.ExecuteInterval = 0;
            this.CreationDate = Csla.WORMapper.Util.DateTimeHelper.Now;
            this.EmployeeID = EMPLOYEE.CurrentUserIDProvider();
            ValidationRules.CheckRules();
        }

        public bool HasPermission(EMPLOYEE e)
        {
            bool hasPermission = true;
            if (RangerBO != null)
            {
                foreach (ChosenReport cr in RangerBO.ReportsChoosen)
                {
                    if (!cr.IsValid || string.IsNullOrEmpty(cr.ReportFilename))   hasPermission = false;
                    if (hasPermission)
                    {
                        Reports r = Reports.GetWithRptFileName(cr.ReportFilename);
                        if (r != null) hasPermission = e.HasPermission(r);
                    }
                    if (!hasPermission) break;
                }
            }
            return hasPermission;
        }        

        // business+validation rules
        protected static bool ValidActions(ReportSchedule target, Csla.Validation.RuleArgs e)
        {
            bool isValid = true;
            if (string.IsNullOrEmpty(target.EmailAddress) && !(target.ServerPrint.HasValue && (bool)target.ServerPrint))
            {
                e.Description = "A report schedule requires at least one action";
                e.StopProcessing = false;
                isValid = false;
            }
            return isValid;
        }
        protected static bool ValidEMail(ReportSchedule target, Csla.Validation.RuleArgs e)
        {
            bool isValid = true;
            return isValid;
        }
        protected static bool ValidLastRunDate(ReportSchedule target, Csla.Validation.RuleArgs e)
        {
            bool isValid = true;

            if (!(target.LastExecuteDate == null || target.LastExecuteDate <= DateTime.Now))
            {
                e.Description = "Last Executed in the future?";
                e.Severity = Csla.Validation.RuleSeverity.Information;
                isValid = false;
            }
            return isValid;
        }

        protected static bool ValidNextRunDate(ReportSchedule target, Csla.Validation.RuleArgs e)
        {
            bool isValid = true;
            if (target.ExecuteInterval == 0)
            {
                if (target.NextExecuteDate == null)
                {
                    e.Description = "Report will not run until a Next Run Date is Entered";
                    e.Severity = Csla.Validation.RuleSeverity.Information;
                }
            }
            else
            {
                // check that the next execute date is set
                // and is not in the past
                if (target.NextExecuteDate == null)
                {
                    e.Description = "This Schedule will not start until the Next Run Date is entered";
                    e.Severity = Csla.Validation.RuleSeverity.Warning;
                }
                else
                {
                    if (target.NextExecuteDate != null && target.NextExecuteDate < DateTime.Today)
                    {
                        e.Description = "Next Execute Date should not be in the past - report will run right away";
                        e.Severity = Csla.Validation.RuleSeverity.Warning;
                        isValid = false;
                    }
                }
            }
            return isValid;
        }

        protected static bool ValidExecuteTime(ReportSchedule target, Csla.Validation.RuleArgs e)
        {
            // Format string
            if (!string.IsNullOrEmpty(target.ExecuteTime))
            {
                // Get components
                string[] strArray = target.ExecuteTime.Split(':');
                int hours = 0;
                if (strArray.Length > 0)
                {
                    try
                    {
                        hours = Convert.ToInt32(strArray[0]);
                       }
                    catch 
                    { }
                }

                int mins = 0;
                if (strArray.Length > 1)
                {
                    try
                    {
                        mins = Convert.ToInt32(strArray[1]);
                    }
                    catch
                    { }
                }

                int secs = 0;
                if (strArray.Length > 2)
                {
                    try
                    {
                        secs = Convert.ToInt32(strArray[2]);
                    }
                    catch
                    { }
                }

                // Convert back
                target.ExecuteTime = string.Format("{0:00}:{1:00}:{2:00}", hours, mins, secs);
            }

            // Return valid
            return true;
        }

        protected static bool DefaultCustomType(ReportSchedule target, Csla.Validation.RuleArgs e)
        {
            if (target.ExecuteInterval == 2 && target.IsDirtyField("_executeInterval") )
            {
                if (!target.CustomDateType.HasValue)
                {
                    CustomDateType cdt = WORMapperBusinessBase<CustomDateType>.GetFirst("AllowRptScheduling = 1","CustomDateTypeNo");
                    if (cdt != null) target.CustomDateType = cdt.CustomDateTypeNo;
                }
            }
            return true;
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Add business rules that should be checked for both update and insert action
            ValidationRules.AddRule(Csla.Validation.CommonRules.StringRequired, "ReportDescription");
            ValidationRules.AddRule<ReportSchedule>(UniqueName,"ReportDescription");
            ValidationRules.AddRule<ReportSchedule>(ReportChosen, "ReportsChoosen");
            ValidationRules.AddRule<ReportSchedule>(ValidActions, "ServerPrint");
            ValidationRules.AddRule<ReportSchedule>(ValidActions, "EmailAddress");
            ValidationRules.AddRule<ReportSchedule>(ValidEMail, "EmailAddress");
            ValidationRules.AddRule<ReportSchedule>(ValidLastRunDate, "LastExecuteDate");
            ValidationRules.AddRule<ReportSchedule>(ValidNextRunDate, "NextExecuteDate");
            ValidationRules.AddRule<ReportSchedule>(DefaultCustomType, "ExecuteInterval");
            ValidationRules.AddRule<ReportSchedule>(ValidExecuteTime, "ExecuteTime");
            ValidationRules.AddRule<ReportSchedule>(CheckChangeIsCppSchedule,"IsCppSchedule");

            // Add dependent properties below so that this object will validate when they are changed
            ValidationRules.AddDependentProperty("ServerPrint", "EmailAddress", true);
        }

        protected static bool ReportChosen(ReportSchedule target, Csla.Validation.RuleArgs e)
        {
            bool isValid = true;
            if (target.NumberOfReportsChoosen == 0 && string.IsNullOrEmpty(target.RangerBO.ReportRptName))
            {
                isValid = false;
                e.Severity = Csla.Validation.RuleSeverity.Error;
                e.Description = "You need to choose at least one report to print on the General Tab";
            }
            return isValid;
        }

         protected static bool CheckChangeIsCppSchedule(ReportSchedule target, Csla.Validation.RuleArgs e)
        {
            bool isValid = true;
            if (target.IsDirtyProperty("IsCppSchedule"))
            {
                isValid = false;
                if (target.IsCppSchedule)
                {
                    // may never get here as IsCppSchedule in Ranger is false when creating new schedule, but have to be careful - 
                    // b/c it is not false when editing a new schedule
                    e.Severity = Csla.Validation.RuleSeverity.Error;
                    e.Description = "Cannot save old style report schedule";
                }
                else
                {
                    e.Severity = Csla.Validation.RuleSeverity.Warning;
                    e.Description = "Report will be saved in new format. You will no longer be able to edit the schedule with Cm 7.9 or earlier software";
                    isValid = false;
                }
            }
            else
            {
                if (target.IsCppSchedule)
                {
                    e.Description = "This is an old style report. Changes to report selection and criteria will not be saved.";
                    e.Severity = Csla.Validation.RuleSeverity.Information;
                    isValid = false;
                }
            }
            return isValid;
        }

        #region Report Filtering and management
        /// <summary>
        /// Runs the filtering command in the EMPLOYEE context
        /// This fetches AND FILTERS the full list of report schedules based on the passed employeed
        /// </summary>
         public static IList GetEmployeeFilteredReportScheduleList(string EmployeeId)
        {
            
             if (string.IsNullOrEmpty(EmployeeId)) EmployeeId = EMPLOYEE.GetCurrentUserId();
             return Csla.WORMapper.CommandWithArg<WORMapperEditableRootList<ReportSchedule>, GetEmployeeFilteredReportListCommand, string >.Execute(EmployeeId);
        }

        /// <summary>
        /// Command object of calling in the EMPLOYEE context
        /// This fetches AND FILTERS the full list of report schedules based on the passed employeed
        /// </summary>
        [Serializable]
        private class GetEmployeeFilteredReportListCommand : CommandWithArg<WORMapperEditableRootList<ReportSchedule>, GetEmployeeFilteredReportListCommand, string>
        {
            /// <summary>
            /// Executed by both the client and the server
            /// </summary>
            protected override void DataPortal_Execute()
            {
                _result = GetEmployeeFilteredReportScheduleList(WORMapperBusinessBase<EMPLOYEE>.Get(_arg));
            }

        }

        private static WORMapperEditableRootList<ReportSchedule> GetEmployeeFilteredReportScheduleList(EMPLOYEE e)
        {
            bool isAdmin = ReportSecurity.HasAllReportPermissions();
            if (e == null) e = WORMapperBusinessBase<EMPLOYEE>.Get(EMPLOYEE.GetCurrentUserId());
                WORMapperEditableRootList<ReportSchedule> list = WORMapperEditableRootList<ReportSchedule>.Create();
            if (e != null)
            {                
                WORMapperEditableRootList<ReportSchedule> rawList = WORMapperBusinessBase<ReportSchedule>.GetEditableRootList("");
                if (isAdmin) return rawList;
                foreach (ReportSchedule rs in rawList)
                {
                    if ((rs.RangerBO != null) && (rs.RangerBO.BinaryImageObject != null) && (rs.RangerBO.BinaryImageObject.ImageSourceType == (int)BinaryImage.ImageSourceTypes.ScheduledReportFile))
                    {
                        EventLog.LogAnEvent("Report Sechedule Deleted - Could not Process report parameters", EventLogTypes.Medium, "Schedule-Bad Deleted", rs.ReportDescription);
                        rs.Delete();
                        rs.Save();
                       }
                    else if (rs.RangerBO != null && rs.RangerBO.ReportsChoosen.Count>0)
                    {
                        if (rs.HasPermission(e)) list.Add(rs.Clone());
                    }
                }
            }
            return list;
        }
        #endregion

        #region Custom NXT day methods

        /// <summary>
        /// This method returns the Next Date, Including Time
        /// </summary>
        /// <param name="iIntervalType"></param>
        /// <param name="fromDateTime"></param>
        /// <param name="executeTime"></param>
        /// <returns></returns>
        public static DateTime? GetNextScheduledReportDate(int iIntervalType, DateTime? fromDateTime, String executeTime)
        {
            DateTime? dtFromDate = Csla.WORMapper.Util.DateTimeHelper.CurrentTime;
            DateTime? dtResult = null;

            // this is the value for time and runs on all types of schedules evaluated
            int hour = 0;
            int minute = 0;
            int second = 0;
            if (!string.IsNullOrEmpty(executeTime))
            {
                string[] args = executeTime.Split(':');
                hour = StringToInt(args[0]);
                minute = StringToInt(args[1]);
                second = StringToInt(args[2]);
            }

            if (iIntervalType >= 20)
            {
                CustomDateRange.DateRangeArgs args = new CustomDateRange.DateRangeArgs();
                args.RangeType = iIntervalType;
                CustomDateRange.GetThisCustomRangeDates(args);
                if (args.ToDate != null)
                {
                    dtResult = args.ToDate.Value.AddDays(1);
                    dtResult = new DateTime(dtResult.Value.Year, dtResult.Value.Month, dtResult.Value.Day, hour, minute, second);
                }
                else
                {
                    CustomDateRange.GetNextCustomRangeDates(args);
                    if (args.ToDate != null)
                    {
                        dtResult = args.ToDate.Value.AddDays(1);
                        dtResult = new DateTime(dtResult.Value.Year, dtResult.Value.Month, dtResult.Value.Day, hour, minute, second);
                    }
                    else dtResult = null;                        
                }
                return dtResult;
            }
            switch (iIntervalType)
            {
                case 3: // daily
                    dtResult = dtFromDate.Value.AddDays(1.00);
                    dtResult = new DateTime(dtResult.Value.Year, dtResult.Value.Month, dtResult.Value.Day, hour, minute, second);
                    break;

                case 14: // semimonthly
                    if (fromDateTime != null)
                    {
                        DateTime? dtScheduled = new DateTime(dtFromDate.Value.Year, dtFromDate.Value.Month, dtFromDate.Value.Day, fromDateTime.Value.Hour, fromDateTime.Value.Minute, fromDateTime.Value.Second);
                        if ((dtScheduled.Value.Day == 1 || dtScheduled.Value.Day == 16) && dtScheduled > dtFromDate)
                        {
                            dtScheduled = dtScheduled.Value.AddDays(-1.00);
                        }
                        dtFromDate = dtScheduled;
                    }
                    else
                    {
                        dtFromDate = new DateTime(dtFromDate.Value.Year, dtFromDate.Value.Month, dtFromDate.Value.Day);
                    }
                    int iDay = dtFromDate.Value.Day;
                    int iMonth = dtFromDate.Value.Month;
                    int iYear = dtFromDate.Value.Year;
                    if (iDay > 15)
                    {
                        iDay = 1;
                        if (iMonth < 12)
                            iMonth++;
                        else
                        {
                            iMonth = 1;
                            iYear++;
                        }
                    }
                    else iDay = 16;
                    dtResult = new DateTime(iYear, iMonth, iDay, hour, minute, second);
                    break;

                case 5: // monthly
                    if (fromDateTime != null)
                    {
                        DateTime? dtScheduled = new DateTime(dtFromDate.Value.Year, dtFromDate.Value.Month, dtFromDate.Value.Day, fromDateTime.Value.Hour, fromDateTime.Value.Minute, fromDateTime.Value.Second);
                        if ((dtScheduled.Value.Day == 1) && dtScheduled > dtFromDate)
                            dtScheduled = dtScheduled.Value.AddDays(-1.00);
                        dtFromDate = dtScheduled;
                    }
                    else
                    {
                        dtFromDate = new DateTime(dtFromDate.Value.Year, dtFromDate.Value.Month, dtFromDate.Value.Day);
                    }
                    iMonth = dtFromDate.Value.Month;
                    iYear = dtFromDate.Value.Year;
                    if (iMonth < 12)
                        iMonth++;
                    else
                    {
                        iMonth = 1;
                        iYear++;
                    }
                    dtResult = new DateTime(iYear, iMonth, 1, hour, minute, second);
                    break;

                case 6: // annual
                    dtResult = new DateTime(dtFromDate.Value.Year + 1, 1, 1, hour, minute, second);
                    break;

                case 1: // once
                    if (fromDateTime != null && fromDateTime < dtFromDate)
                        dtResult = null;
                    else
                        dtResult = fromDateTime;
                    break;

                case 0:
                    dtResult = null;
                    break;
                case 15: // hourly
                    {
                        // Schedule for next execution
                        DateTime dtExecute = dtFromDate.Value.AddHours(1.00);
                        dtResult = new DateTime(dtExecute.Year, 
                                              dtExecute.Month,
                                              dtExecute.Day,
                                              dtExecute.Hour, 
                                              minute, second);

                        // If the time we just calculated is in the past
                        // use one hour from now
                        if (dtResult < dtFromDate)
                            dtResult = dtExecute;
                    }
                    break;

                case 16: // every 5 minutes
                    dtResult = dtFromDate.Value.AddMinutes(5.00);
                    break;
                case 17: // every 10 minutes
                    dtResult = dtFromDate.Value.AddMinutes(10.00);
                    break;
                   
                default:
                    bool isBusinessWeek = (iIntervalType == 4);
                    int iDayWeekToday = (int)dtFromDate.Value.DayOfWeek + 1;
                    int iDayWeekNow = iDayWeekToday + 1;
                    if (fromDateTime != null)
                    {
                        dtResult = new DateTime(dtFromDate.Value.Year, dtFromDate.Value.Month, dtFromDate.Value.Day, 
                                                        hour, minute, second);
                        if (isBusinessWeek)
                        {
                            if (dtResult > dtFromDate)
                            {
                                // the current execute time has not passed
                                if (iDayWeekToday >= 2 && iDayWeekToday <= 6)
                                    iDayWeekNow = iDayWeekToday;
                                else
                                    iDayWeekNow = 2;
                            }
                            else
                            {
                                // the execute time has passed
                                if (iDayWeekToday < 6)
                                    iDayWeekNow = iDayWeekToday + 1;  // the next day
                                else
                                    iDayWeekNow = 2;  // Monday(2)
                            }
                        }
                    }
                    else
                    {
                        dtResult = new DateTime(dtFromDate.Value.Year, dtFromDate.Value.Month, dtFromDate.Value.Day, 
                                                        hour, minute, second);
                        if (isBusinessWeek)
                        {
                            if (iDayWeekToday < 6)
                                iDayWeekNow = iDayWeekToday + 1; // the next day    
                            else
                                iDayWeekNow = 2;  // Monday(2)
                        }
                    }                                                          
                    int iDayWeekAdd = iIntervalType - 6;
                    if (isBusinessWeek)
                    {
                        iDayWeekAdd = iDayWeekNow;
                    }
                    int iMoreDays = 0;
                    int diffDays = iDayWeekToday - iDayWeekAdd;
                    if (diffDays == 0)
                    {
                        iMoreDays = 0;  // the condition execute time has passed , but as/is the same day of week , so run next week
                        DateTime? currentTime = Csla.WORMapper.Util.DateTimeHelper.CurrentTime;
                        if (currentTime.Value.Hour > dtResult.Value.Hour || (currentTime.Value.Hour == dtResult.Value.Hour && currentTime.Value.Minute >= dtResult.Value.Minute))
                        {
                            if (isBusinessWeek)
                            {
                                iMoreDays = 1;
                                if (iDayWeekToday == 6) iMoreDays = iMoreDays + 2;
                            }
                            else
                                iMoreDays = 7;
                        }
                    }
                    else if (diffDays > 0)
                        iMoreDays = 7 - diffDays;
                    else
                        iMoreDays = -diffDays;

                    dtResult = dtResult.Value.AddDays(iMoreDays);
                    break;
            }                         
            return dtResult;
        }

        static int StringToInt(string strIn)
        {
            int result = 0;
            if (!string.IsNullOrEmpty(strIn))
            {
                try { result = Convert.ToInt32(strIn); }
                catch (Exception) {}
            }
            return result;
        }

        public static void GetNextReportDates(GetNextReportDatesArgs args)
        {
            ReportSchedule schedule = WORMapperBusinessBase<ReportSchedule>.Get(args.RptSchNo);
            if (schedule != null)
            {
                byte ExecuteInterval = 0;
                int? CustomDateType = 0;
                string ExecuteTime = string.Empty;
                if (args.ExecuteInterval != null)
                {
                    ExecuteInterval = args.ExecuteInterval.Value;
                    CustomDateType = args.CustomDateType;
                    ExecuteTime = args.ExecuteTime;
                }
                else
                {
                    ExecuteInterval = schedule.ExecuteInterval;
                    CustomDateType = schedule.CustomDateType;
                    ExecuteTime = schedule.ExecuteTime;
                }
                                                                                                    
                // Determine the next schedule date
                if (ExecuteInterval == 2)
                {
                    args.NextExecuteDate = GetNextScheduledReportDate((byte)(CustomDateType.Value + 20), schedule.NextExecuteDate, ExecuteTime);
                }
                else
                    args.NextExecuteDate = GetNextScheduledReportDate(ExecuteInterval, schedule.NextExecuteDate, ExecuteTime);

                // bump the last run date
                args.LastExecuteDate = Csla.WORMapper.Util.DateTimeHelper.CurrentTime;
            }
        }

        public class GetNextReportDatesArgs 
        {            
            public int RptSchNo { get; set; }
            public DateTime? LastExecuteDate = null;            
            public DateTime? NextExecuteDate = null;

            public byte? ExecuteInterval = null;
            public int? CustomDateType = null;
            public string ExecuteTime = null;
            public GetNextReportDatesArgs(int rptSchNo)
            {
                RptSchNo = rptSchNo;
            }
        }
        #endregion

        #region Not mapped

        [Browsable(false)]
        public string PrimaryDescription
        {
            get { return ReportDescription; }
        }

        #endregion

        #region Modified Do not edit
        // The member variables
        private int _reportScheduleNo;
        private byte _executeInterval;
        private string _executeTime;
        private string _parameterFileName;
        private string _printerName;
        private bool? _serverPrint;
        private string _faxPhone;
        private string _emailAddress;
        private DateTime? _lastExecuteDate;
        private DateTime? _nextExecuteDate;
        private string _employeeID;
        private string _reportDescription;
        private int? _customDateType;
        private int? _binaryImageNo;
        private DateTime? _creationDate;
        
        #region public methods
        public override object GetPrimaryKeyValue()
        {
            return _reportScheduleNo;
        }

        #endregion

        #region Private methods
        #region Constructors
        protected ReportSchedule() { }
        public ReportSchedule(bool startTracking) : base(startTracking) { }
        #endregion
        #endregion
        #endregion

        #region Do not edit

        #region IObjectHelper implementation
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_reportScheduleNo":
                        return this._reportScheduleNo;
                    case "_executeInterval":
                        return this._executeInterval;
                    case "_executeTime":
                        return this._executeTime;
                    case "_parameterFileName":
                        return this._parameterFileName;
                    case "_printerName":
                        return this._printerName;
                    case "_serverPrint":
                        return this._serverPrint;
                    case "_faxPhone":
                        return this._faxPhone;
                    case "_emailAddress":
                        return this._emailAddress;
                    case "_lastExecuteDate":
                        return this._lastExecuteDate;
                    case "_nextExecuteDate":
                        return this._nextExecuteDate;
                    case "_employeeID":
                        return this._employeeID;
                    case "_reportDescription":
                        return this._reportDescription;
                    case "_customDateType":
                        return this._customDateType;
                    case "_binaryImageNo":
                        return this._binaryImageNo;
                    case "_creationDate":
                        return this._creationDate;
                    default:
                        throw new Exception($"Mapping: IObjectHelper Get is missing member case {memberName}");
                }
            }
            set
            {
                if (value == null && IsLoading) return;
                switch (memberName)
                {
                    case "_reportScheduleNo":
                        this._reportScheduleNo = (int)value; 
                        break;
                    case "_executeInterval":
                        this._executeInterval = (byte)value; 
                        break;
                    case "_executeTime":
                        this._executeTime = (string)value; 
                        break;
                    case "_parameterFileName":
                        this._parameterFileName = (string)value; 
                        break;
                    case "_printerName":
                        this._printerName = (string)value; 
                        break;
                    case "_serverPrint":
                        this._serverPrint = (bool?)value; 
                        break;
                    case "_faxPhone":
                        this._faxPhone = (string)value; 
                        break;
                    case "_emailAddress":
                        this._emailAddress = (string)value; 
                        break;
                    case "_lastExecuteDate":
                        this._lastExecuteDate = (DateTime?)value; 
                        break;
                    case "_nextExecuteDate":
                        this._nextExecuteDate = (DateTime?)value; 
                        break;
                    case "_employeeID":
                        this._employeeID = (string)value; 
                        break;
                    case "_reportDescription":
                        this._reportDescription = (string)value; 
                        break;
                    case "_customDateType":
                        this._customDateType = (int?)value; 
                        break;
                    case "_binaryImageNo":
                        this._binaryImageNo = (int?)value; 
                        break;
                    case "_creationDate":
                        this._creationDate = (DateTime?)value; 
                        break;
                    default:
                        throw new Exception($"Mapping: IObjectHelper Set is missing member case {memberName}");
                }
            }
        }
        #endregion

        public int CompareTo(ReportSchedule other)
        {
            if (_reportScheduleNo == other._reportScheduleNo)
                return 0;
            else
                if (_reportScheduleNo > other._reportScheduleNo)
                return 1;
            else
                return -1;
        }
        #endregion
    }

}
