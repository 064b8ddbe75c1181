namespace PrireZa.Web.Base.Resources {
    using System;
    
    
    public partial class WebKeywords {
        

        /// <summary>
        ///   Looks up a localized string similar to Job Status.
        /// </summary>
        public static string JobStatus {
            get {
                return ResourceManager.GetString("JobStatus", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Key.
        /// </summary>
        public static string Key {
            get {
                return ResourceManager.GetString("Key", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Key Name.
        /// </summary>
        public static string KeyName {
            get {
                return ResourceManager.GetString("KeyName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Key Value.
        /// </summary>
        public static string KeyValue {
            get {
                return ResourceManager.GetString("KeyValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Kit.
        /// </summary>
        public static string Kit {
            get {
                return ResourceManager.GetString("Kit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Kit Component Properties.
        /// </summary>
        public static string KitComponentProperties {
            get {
                return ResourceManager.GetString("KitComponentProperties", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Kit Components.
        /// </summary>
        public static string KitComponents {
            get {
                return ResourceManager.GetString("KitComponents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kit Deficiency Type.
        /// </summary>
        public static string KitDeficiencyType {
            get {
                return ResourceManager.GetString("KitDeficiencyType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kit Description.
        /// </summary>
        public static string KitDescription {
            get {
                return ResourceManager.GetString("KitDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kit Item Detail.
        /// </summary>
        public static string KitItemDetail {
            get {
                return ResourceManager.GetString("KitItemDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kit Item Number.
        /// </summary>
        public static string KitItemNumber {
            get {
                return ResourceManager.GetString("KitItemNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kit Lookup.
        /// </summary>
        public static string KitLookup {
            get {
                return ResourceManager.GetString("KitLookup", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Kit Lookup.
        /// </summary>
        public static string KitLookupToolTip {
            get {
                return ResourceManager.GetString("KitLookupToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Kit Number.
        /// </summary>
        public static string KitNumber {
            get {
                return ResourceManager.GetString("KitNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kit Quantity.
        /// </summary>
        public static string KitQuantity {
            get {
                return ResourceManager.GetString("KitQuantity", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Kit Reports.
        /// </summary>
        public static string KitReport_tooltip {
            get {
                return ResourceManager.GetString("KitReport_tooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Kit Reports.
        /// </summary>
        public static string KitReports {
            get {
                return ResourceManager.GetString("KitReports", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 
        ///		Kit SerialID.
        /// </summary>
        public static string KitSerialID {
            get {
                return ResourceManager.GetString("KitSerialID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Label Printer.
        /// </summary>
        public static string LabelPrinter {
            get {
                return ResourceManager.GetString("LabelPrinter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Label Printer.
        /// </summary>
        public static string LabelPrinterName {
            get {
                return ResourceManager.GetString("LabelPrinterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Labels.
        /// </summary>
        public static string Labels {
            get {
                return ResourceManager.GetString("Labels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to .
        /// </summary>
        public static string LaborRate {
            get {
                return ResourceManager.GetString("LaborRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Language.
        /// </summary>
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last.
        /// </summary>
        public static string Last {
            get {
                return ResourceManager.GetString("Last", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last Calibration.
        /// </summary>
        public static string LastCalibration {
            get {
                return ResourceManager.GetString("LastCalibration", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last Certification Date.
        /// </summary>
        public static string LastCertifyDate {
            get {
                return ResourceManager.GetString("LastCertifyDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Counted .
        /// </summary>
        public static string LastCounted {
            get {
                return ResourceManager.GetString("LastCounted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Issue Date.
        /// </summary>
        public static string LastIssue {
            get {
                return ResourceManager.GetString("LastIssue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Name.
        /// </summary>
        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last Recalculation Date.
        /// </summary>
        public static string LastRecalcDate {
            get {
                return ResourceManager.GetString("LastRecalcDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Receipt Date.
        /// </summary>
        public static string LastReceipt {
            get {
                return ResourceManager.GetString("LastReceipt", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last Run Date.
        /// </summary>
        public static string LastRunDate {
            get {
                return ResourceManager.GetString("LastRunDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Seen .
        /// </summary>
        public static string LastSeenDate {
            get {
                return ResourceManager.GetString("LastSeenDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Summary Date.
        /// </summary>
        public static string LastSummaryDate {
            get {
                return ResourceManager.GetString("LastSummaryDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Transaction .
        /// </summary>
        public static string LastTrans {
            get {
                return ResourceManager.GetString("LastTrans", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last Transaction Date.
        /// </summary>
        public static string LastTransaction {
            get {
                return ResourceManager.GetString("LastTransaction", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last year.
        /// </summary>
        public static string LastYear {
            get {
                return ResourceManager.GetString("LastYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Bin Transfer.
        /// </summary>
        public static string lbBinOption {
            get {
                return ResourceManager.GetString("lbBinOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Results.
        /// </summary>
        public static string lblResult {
            get {
                return ResourceManager.GetString("lblResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total Tags.
        /// </summary>
        public static string lblTotalTags {
            get {
                return ResourceManager.GetString("lblTotalTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allow Serialized Inventory Transfer.
        /// </summary>
        public static string lbSerializedInvOption {
            get {
                return ResourceManager.GetString("lbSerializedInvOption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Leave Gauge in Calibration Status Pending.
        /// </summary>
        public static string LeaveGaugeInCalibrationStatusPending {
            get {
                return ResourceManager.GetString("LeaveGaugeInCalibrationStatusPending", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Length of inventory cycle (days).
        /// </summary>
        public static string Lengthofinventorycycle {
            get {
                return ResourceManager.GetString("Lengthofinventorycycle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Length of inventory subcycle (days).
        /// </summary>
        public static string Lengthofinventorysubcycle {
            get {
                return ResourceManager.GetString("Lengthofinventorysubcycle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Less than 1 Hour.
        /// </summary>
        public static string LessThan1Hour {
            get {
                return ResourceManager.GetString("LessThan1Hour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limit.
        /// </summary>
        public static string Limit {
            get {
                return ResourceManager.GetString("Limit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Security Level.
        /// </summary>
        public static string LimitDisplayToCrib {
            get {
                return ResourceManager.GetString("LimitDisplayToCrib", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limited Display to.
        /// </summary>
        public static string LimitedDisplayTo {
            get {
                return ResourceManager.GetString("LimitedDisplayTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limits.
        /// </summary>
        public static string Limits {
            get {
                return ResourceManager.GetString("Limits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Links.
        /// </summary>
        public static string Links {
            get {
                return ResourceManager.GetString("Links", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to List.
        /// </summary>
        public static string list {
            get {
                return ResourceManager.GetString("list", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading.
        /// </summary>
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local ID.
        /// </summary>
        public static string LocalID {
            get {
                return ResourceManager.GetString("LocalID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Locations.
        /// </summary>
        public static string Locations {
            get {
                return ResourceManager.GetString("Locations", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Locked.
        /// </summary>
        public static string Locked {
            get {
                return ResourceManager.GetString("Locked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locker Count.
        /// </summary>
        public static string LockerCount {
            get {
                return ResourceManager.GetString("LockerCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locker Size.
        /// </summary>
        public static string LockerSize {
            get {
                return ResourceManager.GetString("LockerSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login.
        /// </summary>
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Click here to Login.
        /// </summary>
        public static string Login_tooltip {
            get {
                return ResourceManager.GetString("Login_tooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Login Disabled.
        /// </summary>
        public static string LoginDisabled {
            get {
                return ResourceManager.GetString("LoginDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login Log.
        /// </summary>
        public static string LoginLog {
            get {
                return ResourceManager.GetString("LoginLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logoff.
        /// </summary>
        public static string LogOff {
            get {
                return ResourceManager.GetString("LogOff", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Logout.
        /// </summary>
        public static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Click here to Logout.
        /// </summary>
        public static string Logout_tooltip {
            get {
                return ResourceManager.GetString("Logout_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Long Description.
        /// </summary>
        public static string LongDescription {
            get {
                return ResourceManager.GetString("LongDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lot No.
        /// </summary>
        public static string LotNo {
            get {
                return ResourceManager.GetString("LotNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lot Number.
        /// </summary>
        public static string LotNumber {
            get {
                return ResourceManager.GetString("LotNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lot Number.
        /// </summary>
        public static string LotNumber_tooltip {
            get {
                return ResourceManager.GetString("LotNumber_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lot Number Assigned.
        /// </summary>
        public static string LotNumberAssigned {
            get {
                return ResourceManager.GetString("LotNumberAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lot Numbers.
        /// </summary>
        public static string LotNumbers {
            get {
                return ResourceManager.GetString("LotNumbers", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Low Stock.
        /// </summary>
        public static string Lowstock {
            get {
                return ResourceManager.GetString("Lowstock", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Low Stock view.
        /// </summary>
        public static string Lowstock_tooltip {
            get {
                return ResourceManager.GetString("Lowstock_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Low Stock Dashboard.
        /// </summary>
        public static string LowStockDashboard {
            get {
                return ResourceManager.GetString("LowStockDashboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Low Stock Dashboard Preview.
        /// </summary>
        public static string LowStockDashboardPreview {
            get {
                return ResourceManager.GetString("LowStockDashboardPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Machine.
        /// </summary>
        public static string Machine {
            get {
                return ResourceManager.GetString("Machine", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Machine Configuration.
        /// </summary>
        public static string MachineConfiguration {
            get {
                return ResourceManager.GetString("MachineConfiguration", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to MachineConfiguration.
        /// </summary>
        public static string MachineConfiguration_tooltip {
            get {
                return ResourceManager.GetString("MachineConfiguration_tooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Machine Configuration Options.
        /// </summary>
        public static string MachineConfigurationOptions {
            get {
                return ResourceManager.GetString("MachineConfigurationOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Machine ID.
        /// </summary>
        public static string MachineID {
            get {
                return ResourceManager.GetString("MachineID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Machine Name.
        /// </summary>
        public static string MachineName {
            get {
                return ResourceManager.GetString("MachineName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Machines.
        /// </summary>
        public static string Machines {
            get {
                return ResourceManager.GetString("Machines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Machine.SN.
        /// </summary>
        public static string MACHINESN {
            get {
                return ResourceManager.GetString("MACHINESN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Machine Type.
        /// </summary>
        public static string MachineType {
            get {
                return ResourceManager.GetString("MachineType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Machine Types.
        /// </summary>
        public static string MachineTypes {
            get {
                return ResourceManager.GetString("MachineTypes", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mail PO to.
        /// </summary>
        public static string MailPOTo {
            get {
                return ResourceManager.GetString("MailPOTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mail To.
        /// </summary>
        public static string MailTo {
            get {
                return ResourceManager.GetString("MailTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main Menu.
        /// </summary>
        public static string MainMenu {
            get {
                return ResourceManager.GetString("MainMenu", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Manage.
        /// </summary>
        public static string Manage {
            get {
                return ResourceManager.GetString("Manage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Click here to Manage.
        /// </summary>
        public static string Manage_tooltip {
            get {
                return ResourceManager.GetString("Manage_tooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Manufacturer.
        /// </summary>
        public static string Manufacturer {
            get {
                return ResourceManager.GetString("Manufacturer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manufacturer Name.
        /// </summary>
        public static string ManufacturerName {
            get {
                return ResourceManager.GetString("ManufacturerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manufacturer Number.
        /// </summary>
        public static string ManufacturerNumber {
            get {
                return ResourceManager.GetString("ManufacturerNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Manufacturer Part Number.
        /// </summary>
        public static string ManufacturerPartNumber {
            get {
                return ResourceManager.GetString("ManufacturerPartNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark Complete.
        /// </summary>
        public static string MarkComplete {
            get {
                return ResourceManager.GetString("MarkComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark Complete.
        /// </summary>
        public static string MarkComplete_tooltip {
            get {
                return ResourceManager.GetString("MarkComplete_tooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mark Verified.
        /// </summary>
        public static string MarkVerified {
            get {
                return ResourceManager.GetString("MarkVerified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark Verified.
        /// </summary>
        public static string MarkVerified_tooltip {
            get {
                return ResourceManager.GetString("MarkVerified_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Master Gauge ID.
        /// </summary>
        public static string MasterGaugeID {
            get {
                return ResourceManager.GetString("MasterGaugeID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Match Whole Field.
        /// </summary>
        public static string MatchWholeField {
            get {
                return ResourceManager.GetString("MatchWholeField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Match Whole Word.
        /// </summary>
        public static string MatchWholeWord {
            get {
                return ResourceManager.GetString("MatchWholeWord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max.
        /// </summary>
        public static string MAX {
            get {
                return ResourceManager.GetString("MAX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum.
        /// </summary>
        public static string Maximum {
            get {
                return ResourceManager.GetString("Maximum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum file size (MB).
        /// </summary>
        public static string Maximumfilesize {
            get {
                return ResourceManager.GetString("Maximumfilesize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Inactive Days.
        /// </summary>
        public static string MaxInactiveDays {
            get {
                return ResourceManager.GetString("MaxInactiveDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Lead Time.
        /// </summary>
        public static string MaxLeadTime {
            get {
                return ResourceManager.GetString("MaxLeadTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Lead Time Days.
        /// </summary>
        public static string MaxLeadTimeDays {
            get {
                return ResourceManager.GetString("MaxLeadTimeDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Months.
        /// </summary>
        public static string MaxMonths {
            get {
                return ResourceManager.GetString("MaxMonths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum Months Supply Allowed.
        /// </summary>
        public static string MaxMonthsSupplyAllowed {
            get {
                return ResourceManager.GetString("MaxMonthsSupplyAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max On Hand.
        /// </summary>
        public static string MaxOnHand {
            get {
                return ResourceManager.GetString("MaxOnHand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Usage.
        /// </summary>
        public static string MaxUsage {
            get {
                return ResourceManager.GetString("MaxUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Value.
        /// </summary>
        public static string MaxValue {
            get {
                return ResourceManager.GetString("MaxValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click here to Open Side Menu.
        /// </summary>
        public static string Menu_tooltip {
            get {
                return ResourceManager.GetString("Menu_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages.
        /// </summary>
        public static string Messages {
            get {
                return ResourceManager.GetString("Messages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mfr.
        /// </summary>
        public static string Mfr {
            get {
                return ResourceManager.GetString("Mfr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mfr Number.
        /// </summary>
        public static string MfrNumber {
            get {
                return ResourceManager.GetString("MfrNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mfr Part No.
        /// </summary>
        public static string MfrPartNumber {
            get {
                return ResourceManager.GetString("MfrPartNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min.
        /// </summary>
        public static string MIN {
            get {
                return ResourceManager.GetString("MIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min Amount.
        /// </summary>
        public static string MinAmount {
            get {
                return ResourceManager.GetString("MinAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min Dollar Amount.
        /// </summary>
        public static string MinDollarAmount {
            get {
                return ResourceManager.GetString("MinDollarAmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min Order.
        /// </summary>
        public static string MinOrder {
            get {
                return ResourceManager.GetString("MinOrder", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Min Value.
        /// </summary>
        public static string MinValue {
            get {
                return ResourceManager.GetString("MinValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Misc.
        /// </summary>
        public static string Misc {
            get {
                return ResourceManager.GetString("Misc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model.
        /// </summary>
        public static string Model {
            get {
                return ResourceManager.GetString("Model", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mon.
        /// </summary>
        public static string Mon {
            get {
                return ResourceManager.GetString("Mon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly.
        /// </summary>
        public static string Monthly {
            get {
                return ResourceManager.GetString("Monthly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly RedFlag.
        /// </summary>
        public static string MonthlyRedFlag {
            get {
                return ResourceManager.GetString("MonthlyRedFlag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly Usage.
        /// </summary>
        public static string MonthlyUsage {
            get {
                return ResourceManager.GetString("MonthlyUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly Usage Computed.
        /// </summary>
        public static string MonthlyUsageComputed {
            get {
                return ResourceManager.GetString("MonthlyUsageComputed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monthly Usage Override.
        /// </summary>
        public static string MonthlyUsageOverride {
            get {
                return ResourceManager.GetString("MonthlyUsageOverride", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to MonthToDate.
        /// </summary>
        public static string MonthToDate {
            get {
                return ResourceManager.GetString("MonthToDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to More .
        /// </summary>
        public static string More {
            get {
                return ResourceManager.GetString("More", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to More Report Criteria.
        /// </summary>
        public static string MoreReportCriteria {
            get {
                return ResourceManager.GetString("MoreReportCriteria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Most Time Since Last Counted.
        /// </summary>
        public static string MostTimeSinceLastCounted {
            get {
                return ResourceManager.GetString("MostTimeSinceLastCounted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move Down.
        /// </summary>
        public static string MoveDown {
            get {
                return ResourceManager.GetString("MoveDown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move To PO.
        /// </summary>
        public static string MoveToPO {
            get {
                return ResourceManager.GetString("MoveToPO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move Up.
        /// </summary>
        public static string MoveUp {
            get {
                return ResourceManager.GetString("MoveUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mtd Usage.
        /// </summary>
        public static string MTDUsage {
            get {
                return ResourceManager.GetString("MTDUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple Item Transfer.
        /// </summary>
        public static string MultipleItemTransfer {
            get {
                return ResourceManager.GetString("MultipleItemTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple Tag IDs are permitted.
        /// </summary>
        public static string MultipleTagsPermitted {
            get {
                return ResourceManager.GetString("MultipleTagsPermitted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        public static string MVLocation {
            get {
                return ResourceManager.GetString("MVLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locations at.
        /// </summary>
        public static string MVLocationTime {
            get {
                return ResourceManager.GetString("MVLocationTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial.
        /// </summary>
        public static string MVSerial {
            get {
                return ResourceManager.GetString("MVSerial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tag Id.
        /// </summary>
        public static string MVTagId {
            get {
                return ResourceManager.GetString("MVTagId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature.
        /// </summary>
        public static string MVTemperature {
            get {
                return ResourceManager.GetString("MVTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to My Account.
        /// </summary>
        public static string MyAccount {
            get {
                return ResourceManager.GetString("MyAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to My Dashboards.
        /// </summary>
        public static string MyDashboards {
            get {
                return ResourceManager.GetString("MyDashboards", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Dashboard.
        /// </summary>
        public static string MyDashboards_Edit {
            get {
                return ResourceManager.GetString("MyDashboards_Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click here to Edit Dashboard.
        /// </summary>
        public static string MyDashboards_Edit_tooltip {
            get {
                return ResourceManager.GetString("MyDashboards_Edit_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to My Dashboards.
        /// </summary>
        public static string MyDashboards_tooltip {
            get {
                return ResourceManager.GetString("MyDashboards_tooltip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name and ID.
        /// </summary>
        public static string NameandID {
            get {
                return ResourceManager.GetString("NameandID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Net Transaction Cost.
        /// </summary>
        public static string NetTransactionCost {
            get {
                return ResourceManager.GetString("NetTransactionCost", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to New.
        /// </summary>
        public static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Bin.
        /// </summary>
        public static string NewBin {
            get {
                return ResourceManager.GetString("NewBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Bin Quantity.
        /// </summary>
        public static string NewBinQty {
            get {
                return ResourceManager.GetString("NewBinQty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Consignment Setting.
        /// </summary>
        public static string NewConsignmentSetting {
            get {
                return ResourceManager.GetString("NewConsignmentSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Crib.
        /// </summary>
        public static string NewCrib {
            get {
                return ResourceManager.GetString("NewCrib", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Item.
        /// </summary>
        public static string NewItem {
            get {
                return ResourceManager.GetString("NewItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to New Job Details Field.
        /// </summary>
        public static string NewJobField {
            get {
                return ResourceManager.GetString("NewJobField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Link.
        /// </summary>
        public static string NewLink {
            get {
                return ResourceManager.GetString("NewLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Location.
        /// </summary>
        public static string NewLocation {
            get {
                return ResourceManager.GetString("NewLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Password.
        /// </summary>
        public static string NewPassword {
            get {
                return ResourceManager.GetString("NewPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your Password must be at least 8 characters containing
        ///the following: capital letter, lower case letter, and a number.
        /// </summary>
        public static string NewPasswordPlaceholder {
            get {
                return ResourceManager.GetString("NewPasswordPlaceholder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Price Type.
        /// </summary>
        public static string NewPriceType {
            get {
                return ResourceManager.GetString("NewPriceType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to New Property.
        /// </summary>
        public static string NewPropertyToolTip {
            get {
                return ResourceManager.GetString("NewPropertyToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Name.
        /// </summary>
        public static string NewReport {
            get {
                return ResourceManager.GetString("NewReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Serial ID Created:.
        /// </summary>
        public static string NewSerialIDCreated {
            get {
                return ResourceManager.GetString("NewSerialIDCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Name.
        /// </summary>
        public static string NewToolTip {
            get {
                return ResourceManager.GetString("NewToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click here to go to next PrireZa record.
        /// </summary>
        public static string Next_tooltip {
            get {
                return ResourceManager.GetString("Next_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Bill Number.
        /// </summary>
        public static string NextBillNumber {
            get {
                return ResourceManager.GetString("NextBillNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Bin ID.
        /// </summary>
        public static string NextBinID {
            get {
                return ResourceManager.GetString("NextBinID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Next Projected Calibration Date.
        /// </summary>
        public static string NextCalibProjected {
            get {
                return ResourceManager.GetString("NextCalibProjected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Next Calibration Date.
        /// </summary>
        public static string NextCalibrationDate {
            get {
                return ResourceManager.GetString("NextCalibrationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Certification Date.
        /// </summary>
        public static string NextCertifyDate {
            get {
                return ResourceManager.GetString("NextCertifyDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Recovery Bill Number.
        /// </summary>
        public static string NextRecoveryBillNumber {
            get {
                return ResourceManager.GetString("NextRecoveryBillNumber", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Next Run Date.
        /// </summary>
        public static string NextRunDate {
            get {
                return ResourceManager.GetString("NextRunDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Sequencial Bin #.
        /// </summary>
        public static string NextSeqBin {
            get {
                return ResourceManager.GetString("NextSeqBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next Serial ID .
        /// </summary>
        public static string NextSerialId {
            get {
                return ResourceManager.GetString("NextSerialId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        public static string No_Abbreviated {
            get {
                return ResourceManager.GetString("No_Abbreviated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No bins found that can be used at this time!.
        /// </summary>
        public static string No_Bins {
            get {
                return ResourceManager.GetString("No_Bins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Items For Kit found that can be used at this time!.
        /// </summary>
        public static string No_Items_For_Kit_found_that_can_be_used_at_this_time {
            get {
                return ResourceManager.GetString("No_Items_For_Kit_found_that_can_be_used_at_this_time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Kit items found that can be used at this time!.
        /// </summary>
        public static string No_Kit_items_found_that_can_be_used_at_this_time {
            get {
                return ResourceManager.GetString("No_Kit_items_found_that_can_be_used_at_this_time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No license available for site: {0}.
        /// </summary>
        public static string No_license_available_for_site_0 {
            get {
                return ResourceManager.GetString("No_license_available_for_site_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No PO Created.
        /// </summary>
        public static string No_PO_Created {
            get {
                return ResourceManager.GetString("No_PO_Created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Return POs Created.
        /// </summary>
        public static string No_Return_POs_Created {
            get {
                return ResourceManager.GetString("No_Return_POs_Created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Tabs were Found or Loaded.
        /// </summary>
        public static string No_tabs_were_found_or_loaded {
            get {
                return ResourceManager.GetString("No_tabs_were_found_or_loaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Auto Delivery.
        /// </summary>
        public static string NoAutoDelivery {
            get {
                return ResourceManager.GetString("NoAutoDelivery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No bins found for : {0} in current crib area(s).
        /// </summary>
        public static string Nobinfoundforitem_0_incurrentcrib_area {
            get {
                return ResourceManager.GetString("Nobinfoundforitem_0_incurrentcrib_area", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Blanket PO.
        /// </summary>
        public static string NoBlanketPO {
            get {
                return ResourceManager.GetString("NoBlanketPO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No Issue.
        /// </summary>
        public static string NoDaysSinceLastIssue {
            get {
                return ResourceManager.GetString("NoDaysSinceLastIssue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node Description.
        /// </summary>
        public static string NodeDescription {
            get {
                return ResourceManager.GetString("NodeDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Node Id.
        /// </summary>
        public static string NodeId {
            get {
                return ResourceManager.GetString("NodeId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No First.
        /// </summary>
        public static string NoFirst {
            get {
                return ResourceManager.GetString("NoFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Inter-site Transfers Permitted.
        /// </summary>
        public static string NoInterSiteTransfers {
            get {
                return ResourceManager.GetString("NoInterSiteTransfers", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Non Consigned.
        /// </summary>
        public static string NonConsigned {
            get {
                return ResourceManager.GetString("NonConsigned", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to NonConsignmentOnly.
        /// </summary>
        public static string NonConsignmentOnly {
            get {
                return ResourceManager.GetString("NonConsignmentOnly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string none {
            get {
                return ResourceManager.GetString("none", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non - Primary Crib Privileges.
        /// </summary>
        public static string NonPrimaryCribPrivileges {
            get {
                return ResourceManager.GetString("NonPrimaryCribPrivileges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No records were created!.
        /// </summary>
        public static string NoRecordsWereCreated {
            get {
                return ResourceManager.GetString("NoRecordsWereCreated", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Normal.
        /// </summary>
        public static string Normal {
            get {
                return ResourceManager.GetString("Normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Second.
        /// </summary>
        public static string NoSecond {
            get {
                return ResourceManager.GetString("NoSecond", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No Sort.
        /// </summary>
        public static string NoSort {
            get {
                return ResourceManager.GetString("NoSort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Active Since.
        /// </summary>
        public static string NotActiveSince {
            get {
                return ResourceManager.GetString("NotActiveSince", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note.
        /// </summary>
        public static string Note {
            get {
                return ResourceManager.GetString("Note", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notes.
        /// </summary>
        public static string Notes {
            get {
                return ResourceManager.GetString("Notes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notice.
        /// </summary>
        public static string Notice {
            get {
                return ResourceManager.GetString("Notice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oops! {0}.
        /// </summary>
        public static string notificationError {
            get {
                return ResourceManager.GetString("notificationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notice! {0}.
        /// </summary>
        public static string notificationGeneral {
            get {
                return ResourceManager.GetString("notificationGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notice! {0}.
        /// </summary>
        public static string notificationInfo {
            get {
                return ResourceManager.GetString("notificationInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notifications.
        /// </summary>
        public static string Notifications_tooltip {
            get {
                return ResourceManager.GetString("Notifications_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Success! {0}.
        /// </summary>
        public static string notificationSuccess {
            get {
                return ResourceManager.GetString("notificationSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning! {0}.
        /// </summary>
        public static string notificationWarning {
            get {
                return ResourceManager.GetString("notificationWarning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Notify Message.
        /// </summary>
        public static string NotifyMessage {
            get {
                return ResourceManager.GetString("NotifyMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Issued Since.
        /// </summary>
        public static string NotIssuedSince {
            get {
                return ResourceManager.GetString("NotIssuedSince", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Issued Since Date is required.
        /// </summary>
        public static string NotIssuedSinceDateisrequired {
            get {
                return ResourceManager.GetString("NotIssuedSinceDateisrequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Used.
        /// </summary>
        public static string NotUsed {
            get {
                return ResourceManager.GetString("NotUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deny.
        /// </summary>
        public static string NPDeny {
            get {
                return ResourceManager.GetString("NPDeny", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grant.
        /// </summary>
        public static string NPGrant {
            get {
                return ResourceManager.GetString("NPGrant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number.
        /// </summary>
        public static string Number {
            get {
                return ResourceManager.GetString("Number", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Number of labels.
        /// </summary>
        public static string NumberOfLabels {
            get {
                return ResourceManager.GetString("NumberOfLabels", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to # of Measurements.
        /// </summary>
        public static string NumberOfMeasurements {
            get {
                return ResourceManager.GetString("NumberOfMeasurements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ok.
        /// </summary>
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Okay.
        /// </summary>
        public static string Okay {
            get {
                return ResourceManager.GetString("Okay", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Click here to Okay.
        /// </summary>
        public static string Okay_tooltip {
            get {
                return ResourceManager.GetString("Okay_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Old Bin Quantity.
        /// </summary>
        public static string OldBinQty {
            get {
                return ResourceManager.GetString("OldBinQty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Old Password.
        /// </summary>
        public static string OldPassword {
            get {
                return ResourceManager.GetString("OldPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter your old password.
        /// </summary>
        public static string OldPasswordPlaceholder {
            get {
                return ResourceManager.GetString("OldPasswordPlaceholder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One Case.
        /// </summary>
        public static string OneCase {
            get {
                return ResourceManager.GetString("OneCase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One Item.
        /// </summary>
        public static string OneItem {
            get {
                return ResourceManager.GetString("OneItem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to One Serial ID per EMPTY bin is permitted.
        /// </summary>
        public static string OneSerialIdPerEmptyBin {
            get {
                return ResourceManager.GetString("OneSerialIdPerEmptyBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One Time Only.
        /// </summary>
        public static string OneTimeOnly {
            get {
                return ResourceManager.GetString("OneTimeOnly", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to In This order Report One Time Only.
        /// </summary>
        public static string OneTimeSelection {
            get {
                return ResourceManager.GetString("OneTimeSelection", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Only Access.
        /// </summary>
        public static string OnlyAccess {
            get {
                return ResourceManager.GetString("OnlyAccess", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Only ONE tag is permitted.
        /// </summary>
        public static string OnlyOneTagPermitted {
            get {
                return ResourceManager.GetString("OnlyOneTagPermitted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to On Order.
        /// </summary>
        public static string OnOrder {
            get {
                return ResourceManager.GetString("OnOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Order At Rework.
        /// </summary>
        public static string OnOrderAtRework {
            get {
                return ResourceManager.GetString("OnOrderAtRework", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Order Rework.
        /// </summary>
        public static string OnOrderRework {
            get {
                return ResourceManager.GetString("OnOrderRework", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opening Status.
        /// </summary>
        public static string OpeningStatus {
            get {
                return ResourceManager.GetString("OpeningStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Linked File.
        /// </summary>
        public static string OpenLinkedFile {
            get {
                return ResourceManager.GetString("OpenLinkedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Not Received.
        /// </summary>
        public static string OpenNotReceived {
            get {
                return ResourceManager.GetString("OpenNotReceived", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open Pages.
        /// </summary>
        public static string OpenPages {
            get {
                return ResourceManager.GetString("OpenPages", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open Options Page.
        /// </summary>
        public static string OpenPropertiesPage {
            get {
                return ResourceManager.GetString("OpenPropertiesPage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This opportunity item with item number {0} already exists for the current crib {1}!.
        /// </summary>
        public static string OppItemAlreadyExists {
            get {
                return ResourceManager.GetString("OppItemAlreadyExists", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Opp.Desc.
        /// </summary>
        public static string OpportunityDescription {
            get {
                return ResourceManager.GetString("OpportunityDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opportunity Detail.
        /// </summary>
        public static string OpportunityDetail {
            get {
                return ResourceManager.GetString("OpportunityDetail", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Opportunity ID.
        /// </summary>
        public static string OpportunityID {
            get {
                return ResourceManager.GetString("OpportunityID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opportunity Items.
        /// </summary>
        public static string OpportunityItems {
            get {
                return ResourceManager.GetString("OpportunityItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opportunity Name.
        /// </summary>
        public static string OpportunityName {
            get {
                return ResourceManager.GetString("OpportunityName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optional.
        /// </summary>
        public static string Optional {
            get {
                return ResourceManager.GetString("Optional", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Options.
        /// </summary>
        public static string Options {
            get {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click here to Open Options.
        /// </summary>
        public static string Options_tooltip {
            get {
                return ResourceManager.GetString("Options_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order Contact.
        /// </summary>
        public static string OrderContact {
            get {
                return ResourceManager.GetString("OrderContact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ordered.
        /// </summary>
        public static string Orderd {
            get {
                return ResourceManager.GetString("Orderd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Order Detail.
        /// </summary>
        public static string OrderDetail {
            get {
                return ResourceManager.GetString("OrderDetail", resourceCulture);
            }
        }
    }
}
