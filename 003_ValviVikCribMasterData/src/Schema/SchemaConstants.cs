namespace ValviVik.CribMaster.Data.Schema
{
    /// <summary>
    /// EMPLOYEE.EMPLOYEEACCESSLEVEL values written by the security upgrade (the "Employee Access
    /// Level Type" system values: 1 Limited = crib, 2 General = site, 3 Global = all sites).
    /// </summary>
    internal static class AccessLevels
    {
        public const int alCribMusterManagement = 1;
        public const int alSiteLimited = 2;
        public const int alSiteManagement = 3;
    }

    /// <summary>
    /// SCOPETYPE of EMPLOYEESECURITY/EMPLOYEESECURITYEXT rows: 0 the employee's own site (or
    /// department) only, 1 all sites.
    /// </summary>
    internal static class ScopeTypes
    {
        public const int stDepOnly = 0;
        public const int stAllSites = 1;
    }

    /// <summary>
    /// The system value categories (SYSTEMVALUE.SVTYPE) that schema changes add values to; the same
    /// numbers the name/value lists read (AutoScrapOptionList 37 ... EmployeeAccessLevelList 42).
    /// </summary>
    internal static class SystemValueType
    {
        public const int SecAuditAction = 30;
        public const int AutoScrapOption = 37;
        public const int RecoveryBillStatus = 38;
        public const int RequestStatus = 39;
        public const int RequestDetailStatus = 40;
        public const int CribStatisticsType = 41;
        public const int EmployeeAccessLevel = 42;
    }

    /// <summary>
    /// Report sections (REPORTSECTION.REPORTSECTIONID) that schema changes add or file reports under.
    /// </summary>
    internal enum Report
    {
        RPT_Inventory_Report = 1,
        RPT_Bin_Labels = 2,
        RPT_Labels_Bin_Label = 3,
        RPT_Batch_Log = 4,
        RPT_PO_Receipt = 5,
        RPT_Purchase_Order = 6,
        RPT_Start_Page = 7,
        RPT_Request_Detail = 8,
        RPT_RFID_Activity = 9,
        RPT_Dashboard = 10
    }
}
