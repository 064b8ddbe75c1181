namespace PrireZa.Web.Base.Resources {
    public partial class WebKeywords {

        public static string CycleCountingClassification {
            get {
                return ResourceManager.GetString("CycleCountingClassification", resourceCulture);
            }
        }
        
        public static string CycleCountingConfiguration {
            get {
                return ResourceManager.GetString("CycleCountingConfiguration", resourceCulture);
            }
        }
        
        public static string CycleCountingReport_tooltip {
            get {
                return ResourceManager.GetString("CycleCountingReport_tooltip", resourceCulture);
            }
        }
        
        public static string DailyLimit {
            get {
                return ResourceManager.GetString("DailyLimit", resourceCulture);
            }
        }
        
        public static string DasboardDesigner_tooltip {
            get {
                return ResourceManager.GetString("DasboardDesigner_tooltip", resourceCulture);
            }
        }
        
        public static string DashboardDesigner {
            get {
                return ResourceManager.GetString("DashboardDesigner", resourceCulture);
            }
        }
        
        public static string Dashboards {
            get {
                return ResourceManager.GetString("Dashboards", resourceCulture);
            }
        }
        
        public static string Dashboards_tooltip {
            get {
                return ResourceManager.GetString("Dashboards_tooltip", resourceCulture);
            }
        }
        
        public static string DashboardToolTipDeadstock {
            get {
                return ResourceManager.GetString("DashboardToolTipDeadstock", resourceCulture);
            }
        }
        
        public static string DashboardToolTipEmployeeUsage {
            get {
                return ResourceManager.GetString("DashboardToolTipEmployeeUsage", resourceCulture);
            }
        }
        
        public static string DashboardToolTipInventoryValue {
            get {
                return ResourceManager.GetString("DashboardToolTipInventoryValue", resourceCulture);
            }
        }
        
        public static string DashboardToolTipItemAndGroupUsage {
            get {
                return ResourceManager.GetString("DashboardToolTipItemAndGroupUsage", resourceCulture);
            }
        }
        
        public static string DashboardToolTipLowstock {
            get {
                return ResourceManager.GetString("DashboardToolTipLowstock", resourceCulture);
            }
        }
        
        public static string DashboardToolTipOverstock {
            get {
                return ResourceManager.GetString("DashboardToolTipOverstock", resourceCulture);
            }
        }
        
        public static string DashboardToolTipSiteUsage {
            get {
                return ResourceManager.GetString("DashboardToolTipSiteUsage", resourceCulture);
            }
        }
        
        public static string DashboardToolTipStockUsage {
            get {
                return ResourceManager.GetString("DashboardToolTipStockUsage", resourceCulture);
            }
        }
        
        public static string DashboardToolTipUDFUsage {
            get {
                return ResourceManager.GetString("DashboardToolTipUDFUsage", resourceCulture);
            }
        }
        
        public static string DashboardViewer {
            get {
                return ResourceManager.GetString("DashboardViewer", resourceCulture);
            }
        }
        
        public static string DashboardViewer_tooltip {
            get {
                return ResourceManager.GetString("DashboardViewer_tooltip", resourceCulture);
            }
        }
        
        public static string Data {
            get {
                return ResourceManager.GetString("Data", resourceCulture);
            }
        }
        
        public static string Data1 {
            get {
                return ResourceManager.GetString("Data1", resourceCulture);
            }
        }
        
        public static string Data10 {
            get {
                return ResourceManager.GetString("Data10", resourceCulture);
            }
        }
        
        public static string Data11 {
            get {
                return ResourceManager.GetString("Data11", resourceCulture);
            }
        }
        
        public static string Data12 {
            get {
                return ResourceManager.GetString("Data12", resourceCulture);
            }
        }
        
        public static string Data13 {
            get {
                return ResourceManager.GetString("Data13", resourceCulture);
            }
        }
        
        public static string Data14 {
            get {
                return ResourceManager.GetString("Data14", resourceCulture);
            }
        }
        
        public static string Data15 {
            get {
                return ResourceManager.GetString("Data15", resourceCulture);
            }
        }
        
        public static string Data16 {
            get {
                return ResourceManager.GetString("Data16", resourceCulture);
            }
        }
        
        public static string Data17 {
            get {
                return ResourceManager.GetString("Data17", resourceCulture);
            }
        }
        
        public static string Data18 {
            get {
                return ResourceManager.GetString("Data18", resourceCulture);
            }
        }
        
        public static string Data2 {
            get {
                return ResourceManager.GetString("Data2", resourceCulture);
            }
        }
        
        public static string Data3 {
            get {
                return ResourceManager.GetString("Data3", resourceCulture);
            }
        }
        
        public static string Data4 {
            get {
                return ResourceManager.GetString("Data4", resourceCulture);
            }
        }
        
        public static string Data5 {
            get {
                return ResourceManager.GetString("Data5", resourceCulture);
            }
        }
        
        public static string Data6 {
            get {
                return ResourceManager.GetString("Data6", resourceCulture);
            }
        }
        
        public static string Data7 {
            get {
                return ResourceManager.GetString("Data7", resourceCulture);
            }
        }
        
        public static string Data8 {
            get {
                return ResourceManager.GetString("Data8", resourceCulture);
            }
        }
        
        public static string Data9 {
            get {
                return ResourceManager.GetString("Data9", resourceCulture);
            }
        }
        
        public static string DataFile {
            get {
                return ResourceManager.GetString("DataFile", resourceCulture);
            }
        }
        
        public static string DataImporting {
            get {
                return ResourceManager.GetString("DataImporting", resourceCulture);
            }
        }
        
        public static string DataManagement {
            get {
                return ResourceManager.GetString("DataManagement", resourceCulture);
            }
        }
        
        public static string DataManager {
            get {
                return ResourceManager.GetString("DataManager", resourceCulture);
            }
        }
        
        public static string DataManager_tooltip {
            get {
                return ResourceManager.GetString("DataManager_tooltip", resourceCulture);
            }
        }
        
        public static string DataManagerBetaMessage {
            get {
                return ResourceManager.GetString("DataManagerBetaMessage", resourceCulture);
            }
        }
        
        public static string DataManagerHelp {
            get {
                return ResourceManager.GetString("DataManagerHelp", resourceCulture);
            }
        }
        
        public static string DataType {
            get {
                return ResourceManager.GetString("DataType", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string Dateadded {
            get {
                return ResourceManager.GetString("Dateadded", resourceCulture);
            }
        }
        
        public static string DateAssigned {
            get {
                return ResourceManager.GetString("DateAssigned", resourceCulture);
            }
        }
        
        public static string DateCertified {
            get {
                return ResourceManager.GetString("DateCertified", resourceCulture);
            }
        }
        
        public static string DateClosed {
            get {
                return ResourceManager.GetString("DateClosed", resourceCulture);
            }
        }
        
        public static string DateCreated {
            get {
                return ResourceManager.GetString("DateCreated", resourceCulture);
            }
        }
        
        public static string DateDue {
            get {
                return ResourceManager.GetString("DateDue", resourceCulture);
            }
        }
        
        public static string DateFrom {
            get {
                return ResourceManager.GetString("DateFrom", resourceCulture);
            }
        }
        
        public static string DateInitiated {
            get {
                return ResourceManager.GetString("DateInitiated", resourceCulture);
            }
        }
        
        public static string DateInService {
            get {
                return ResourceManager.GetString("DateInService", resourceCulture);
            }
        }
        
        public static string DateLastCount {
            get {
                return ResourceManager.GetString("DateLastCount", resourceCulture);
            }
        }
        
        public static string DateLastIssue {
            get {
                return ResourceManager.GetString("DateLastIssue", resourceCulture);
            }
        }
        
        public static string DateLastIssued {
            get {
                return ResourceManager.GetString("DateLastIssued", resourceCulture);
            }
        }
        
        public static string DateLastRecalculated {
            get {
                return ResourceManager.GetString("DateLastRecalculated", resourceCulture);
            }
        }
        
        public static string DateLastRecaulculated {
            get {
                return ResourceManager.GetString("DateLastRecaulculated", resourceCulture);
            }
        }
        
        public static string DateLastReceipt {
            get {
                return ResourceManager.GetString("DateLastReceipt", resourceCulture);
            }
        }
        
        public static string DateLocal {
            get {
                return ResourceManager.GetString("DateLocal", resourceCulture);
            }
        }
        
        public static string DateOrdered {
            get {
                return ResourceManager.GetString("DateOrdered", resourceCulture);
            }
        }
        
        public static string DatePromised {
            get {
                return ResourceManager.GetString("DatePromised", resourceCulture);
            }
        }
        
        public static string DateRange {
            get {
                return ResourceManager.GetString("DateRange", resourceCulture);
            }
        }
        
        public static string DateRecorded {
            get {
                return ResourceManager.GetString("DateRecorded", resourceCulture);
            }
        }
        
        public static string DateRemovedFromService {
            get {
                return ResourceManager.GetString("DateRemovedFromService", resourceCulture);
            }
        }
        
        public static string DateReqd {
            get {
                return ResourceManager.GetString("DateReqd", resourceCulture);
            }
        }
        
        public static string DateRequired {
            get {
                return ResourceManager.GetString("DateRequired", resourceCulture);
            }
        }
        
        public static string Dates {
            get {
                return ResourceManager.GetString("Dates", resourceCulture);
            }
        }
        
        public static string datetest {
            get {
                return ResourceManager.GetString("datetest", resourceCulture);
            }
        }
        
        public static string DateTo {
            get {
                return ResourceManager.GetString("DateTo", resourceCulture);
            }
        }
        
        public static string Dayofmonthforendofinventorycycle {
            get {
                return ResourceManager.GetString("Dayofmonthforendofinventorycycle", resourceCulture);
            }
        }
        
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        public static string DeadStock {
            get {
                return ResourceManager.GetString("DeadStock", resourceCulture);
            }
        }
        
        public static string Deadstock_tooltip {
            get {
                return ResourceManager.GetString("Deadstock_tooltip", resourceCulture);
            }
        }
        
        public static string DeadstockBy {
            get {
                return ResourceManager.GetString("DeadstockBy", resourceCulture);
            }
        }
        
        public static string DeadStockDashboard {
            get {
                return ResourceManager.GetString("DeadStockDashboard", resourceCulture);
            }
        }
        
        public static string DeadStockDashboardPreview {
            get {
                return ResourceManager.GetString("DeadStockDashboardPreview", resourceCulture);
            }
        }
        
        public static string DeadStockDate {
            get {
                return ResourceManager.GetString("DeadStockDate", resourceCulture);
            }
        }
        
        public static string DeadStockNotActiveSince_0 {
            get {
                return ResourceManager.GetString("DeadStockNotActiveSince_0", resourceCulture);
            }
        }
        
        public static string DefaultBuyerGroup {
            get {
                return ResourceManager.GetString("DefaultBuyerGroup", resourceCulture);
            }
        }
        
        public static string DefaultBuyerGroupID {
            get {
                return ResourceManager.GetString("DefaultBuyerGroupID", resourceCulture);
            }
        }
        
        public static string DefaultDashboard {
            get {
                return ResourceManager.GetString("DefaultDashboard", resourceCulture);
            }
        }
        
        public static string DefaultFIFO {
            get {
                return ResourceManager.GetString("DefaultFIFO", resourceCulture);
            }
        }
        
        public static string DefaultIssueQty {
            get {
                return ResourceManager.GetString("DefaultIssueQty", resourceCulture);
            }
        }
        
        public static string DefaultIssueType {
            get {
                return ResourceManager.GetString("DefaultIssueType", resourceCulture);
            }
        }
        
        public static string DefaultLanguage {
            get {
                return ResourceManager.GetString("DefaultLanguage", resourceCulture);
            }
        }
        
        public static string DefaultQty {
            get {
                return ResourceManager.GetString("DefaultQty", resourceCulture);
            }
        }
        
        public static string Defaults {
            get {
                return ResourceManager.GetString("Defaults", resourceCulture);
            }
        }
        
        public static string DefaultValue {
            get {
                return ResourceManager.GetString("DefaultValue", resourceCulture);
            }
        }
        
        public static string DefineMultipleMeasurements {
            get {
                return ResourceManager.GetString("DefineMultipleMeasurements", resourceCulture);
            }
        }
        
        public static string DefIssueQty {
            get {
                return ResourceManager.GetString("DefIssueQty", resourceCulture);
            }
        }
        
        public static string DefIssueQtyOverride {
            get {
                return ResourceManager.GetString("DefIssueQtyOverride", resourceCulture);
            }
        }
        
        public static string DelayedDatingOption {
            get {
                return ResourceManager.GetString("DelayedDatingOption", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string Delete_tooltip {
            get {
                return ResourceManager.GetString("Delete_tooltip", resourceCulture);
            }
        }
        
        public static string DeleteBin {
            get {
                return ResourceManager.GetString("DeleteBin", resourceCulture);
            }
        }
        
        public static string DeleteCraftCode {
            get {
                return ResourceManager.GetString("DeleteCraftCode", resourceCulture);
            }
        }
        
        public static string DeleteCrib {
            get {
                return ResourceManager.GetString("DeleteCrib", resourceCulture);
            }
        }
        
        public static string DeleteCribBin {
            get {
                return ResourceManager.GetString("DeleteCribBin", resourceCulture);
            }
        }
        
        public static string DeleteEmployee {
            get {
                return ResourceManager.GetString("DeleteEmployee", resourceCulture);
            }
        }
        
        public static string DeleteExistingPO {
            get {
                return ResourceManager.GetString("DeleteExistingPO", resourceCulture);
            }
        }
        
        public static string DeleteItemGroup {
            get {
                return ResourceManager.GetString("DeleteItemGroup", resourceCulture);
            }
        }
        
        public static string DeleteJob {
            get {
                return ResourceManager.GetString("DeleteJob", resourceCulture);
            }
        }
        
        public static string DeleteMachine_tooltip {
            get {
                return ResourceManager.GetString("DeleteMachine_tooltip", resourceCulture);
            }
        }
        
        public static string DeleteMessage {
            get {
                return ResourceManager.GetString("DeleteMessage", resourceCulture);
            }
        }
        
        public static string DeletePO {
            get {
                return ResourceManager.GetString("DeletePO", resourceCulture);
            }
        }
        
        public static string DeleteRecord {
            get {
                return ResourceManager.GetString("DeleteRecord", resourceCulture);
            }
        }
        
        public static string Deleterow {
            get {
                return ResourceManager.GetString("Deleterow", resourceCulture);
            }
        }
        
        public static string DeleteSerialIdRecord {
            get {
                return ResourceManager.GetString("DeleteSerialIdRecord", resourceCulture);
            }
        }
        
        public static string DeleteToolTip {
            get {
                return ResourceManager.GetString("DeleteToolTip", resourceCulture);
            }
        }
        
        public static string DeleteTransfers {
            get {
                return ResourceManager.GetString("DeleteTransfers", resourceCulture);
            }
        }
        
        public static string DeleteUser1 {
            get {
                return ResourceManager.GetString("DeleteUser1", resourceCulture);
            }
        }
        
        public static string DeliverTo {
            get {
                return ResourceManager.GetString("DeliverTo", resourceCulture);
            }
        }
        
        public static string Deny {
            get {
                return ResourceManager.GetString("Deny", resourceCulture);
            }
        }
        
        public static string DEPARTMENT {
            get {
                return ResourceManager.GetString("DEPARTMENT", resourceCulture);
            }
        }
        
        public static string Desc2 {
            get {
                return ResourceManager.GetString("Desc2", resourceCulture);
            }
        }
        
        public static string Descripción {
            get {
                return ResourceManager.GetString("Descripción", resourceCulture);
            }
        }
        
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        public static string Description1 {
            get {
                return ResourceManager.GetString("Description1", resourceCulture);
            }
        }
        
        public static string Description2 {
            get {
                return ResourceManager.GetString("Description2", resourceCulture);
            }
        }
        
        public static string DescriptionStem {
            get {
                return ResourceManager.GetString("DescriptionStem", resourceCulture);
            }
        }
        
        public static string DesignReport {
            get {
                return ResourceManager.GetString("DesignReport", resourceCulture);
            }
        }
        
        public static string DesiredRow {
            get {
                return ResourceManager.GetString("DesiredRow", resourceCulture);
            }
        }
        
        public static string DesiredSlot {
            get {
                return ResourceManager.GetString("DesiredSlot", resourceCulture);
            }
        }
        
        public static string DestinationPOSelection {
            get {
                return ResourceManager.GetString("DestinationPOSelection", resourceCulture);
            }
        }
        
        public static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }
        
        public static string DetermineDefaultSupplier {
            get {
                return ResourceManager.GetString("DetermineDefaultSupplier", resourceCulture);
            }
        }
        
        public static string Deviation {
            get {
                return ResourceManager.GetString("Deviation", resourceCulture);
            }
        }
        
        public static string DisassembleKit {
            get {
                return ResourceManager.GetString("DisassembleKit", resourceCulture);
            }
        }
        
        public static string DiscardOldTag {
            get {
                return ResourceManager.GetString("DiscardOldTag", resourceCulture);
            }
        }
        
        public static string DistCost {
            get {
                return ResourceManager.GetString("DistCost", resourceCulture);
            }
        }
        
        public static string DoNotProcessScheduledTransfers {
            get {
                return ResourceManager.GetString("DoNotProcessScheduledTransfers", resourceCulture);
            }
        }
        
        public static string Dontsuggestintersitetransfers {
            get {
                return ResourceManager.GetString("Dontsuggestintersitetransfers", resourceCulture);
            }
        }
        
        public static string DoYouWantToDelete_0_SelectedRecords {
            get {
                return ResourceManager.GetString("DoYouWantToDelete_0_SelectedRecords", resourceCulture);
            }
        }
        
        public static string DoYouWantToDeleteTheSelectedItem {
            get {
                return ResourceManager.GetString("DoYouWantToDeleteTheSelectedItem", resourceCulture);
            }
        }
        
        public static string DoYouWantToDeleteTheSelectedMachine {
            get {
                return ResourceManager.GetString("DoYouWantToDeleteTheSelectedMachine", resourceCulture);
            }
        }
        
        public static string DrawerType {
            get {
                return ResourceManager.GetString("DrawerType", resourceCulture);
            }
        }
        
        public static string DrilldownCharts {
            get {
                return ResourceManager.GetString("DrilldownCharts", resourceCulture);
            }
        }
        
        public static string DrilldownCharts_tooltip {
            get {
                return ResourceManager.GetString("DrilldownCharts_tooltip", resourceCulture);
            }
        }
        
        public static string DrilldownVisuals {
            get {
                return ResourceManager.GetString("DrilldownVisuals", resourceCulture);
            }
        }
        
        public static string DrilldownVisuals_tooltip {
            get {
                return ResourceManager.GetString("DrilldownVisuals_tooltip", resourceCulture);
            }
        }
        
        public static string Due {
            get {
                return ResourceManager.GetString("Due", resourceCulture);
            }
        }
        
        public static string DuplicateSalesItemSubmit {
            get {
                return ResourceManager.GetString("DuplicateSalesItemSubmit", resourceCulture);
            }
        }
        
        public static string Durable {
            get {
                return ResourceManager.GetString("Durable", resourceCulture);
            }
        }
        
        public static string DUTCH {
            get {
                return ResourceManager.GetString("DUTCH", resourceCulture);
            }
        }
        
        public static string Each {
            get {
                return ResourceManager.GetString("Each", resourceCulture);
            }
        }
        
        public static string Eachscanrepresents {
            get {
                return ResourceManager.GetString("Eachscanrepresents", resourceCulture);
            }
        }
        
        public static string EDI {
            get {
                return ResourceManager.GetString("EDI", resourceCulture);
            }
        }
        
        public static string EdiAddress {
            get {
                return ResourceManager.GetString("EdiAddress", resourceCulture);
            }
        }
        
        public static string EdiPhone {
            get {
                return ResourceManager.GetString("EdiPhone", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string Edit_tooltip {
            get {
                return ResourceManager.GetString("Edit_tooltip", resourceCulture);
            }
        }
        
        public static string Editlineitem {
            get {
                return ResourceManager.GetString("Editlineitem", resourceCulture);
            }
        }
        
        public static string EditLink {
            get {
                return ResourceManager.GetString("EditLink", resourceCulture);
            }
        }
        
        public static string EditMachine_tooltip {
            get {
                return ResourceManager.GetString("EditMachine_tooltip", resourceCulture);
            }
        }
        
        public static string EditPurchaseOrders {
            get {
                return ResourceManager.GetString("EditPurchaseOrders", resourceCulture);
            }
        }
        
        public static string EditPurchaseOrders_tooltip {
            get {
                return ResourceManager.GetString("EditPurchaseOrders_tooltip", resourceCulture);
            }
        }
        
        public static string EditReport {
            get {
                return ResourceManager.GetString("EditReport", resourceCulture);
            }
        }
        
        public static string Editreport_tooltip {
            get {
                return ResourceManager.GetString("Editreport_tooltip", resourceCulture);
            }
        }
        
        public static string Editrow {
            get {
                return ResourceManager.GetString("Editrow", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string EMailAddress {
            get {
                return ResourceManager.GetString("EMailAddress", resourceCulture);
            }
        }
        
        public static string EmailPlaceholder {
            get {
                return ResourceManager.GetString("EmailPlaceholder", resourceCulture);
            }
        }
        
        public static string EmailToFileFTPTo {
            get {
                return ResourceManager.GetString("EmailToFileFTPTo", resourceCulture);
            }
        }
        
        public static string EmplID {
            get {
                return ResourceManager.GetString("EmplID", resourceCulture);
            }
        }
        
        public static string Employee {
            get {
                return ResourceManager.GetString("Employee", resourceCulture);
            }
        }
        
        public static string Employee_Accessible {
            get {
                return ResourceManager.GetString("Employee_Accessible", resourceCulture);
            }
        }
        
        public static string Employee_All {
            get {
                return ResourceManager.GetString("Employee_All", resourceCulture);
            }
        }
        
        public static string Employee_has_Global_Access_Level {
            get {
                return ResourceManager.GetString("Employee_has_Global_Access_Level", resourceCulture);
            }
        }
        
        public static string Employee_None {
            get {
                return ResourceManager.GetString("Employee_None", resourceCulture);
            }
        }
        
        public static string Employee_tooltip {
            get {
                return ResourceManager.GetString("Employee_tooltip", resourceCulture);
            }
        }
        
        public static string EmployeeAccessLevel {
            get {
                return ResourceManager.GetString("EmployeeAccessLevel", resourceCulture);
            }
        }
        
        public static string EmployeeAssignments {
            get {
                return ResourceManager.GetString("EmployeeAssignments", resourceCulture);
            }
        }
        
        public static string EmployeeCard {
            get {
                return ResourceManager.GetString("EmployeeCard", resourceCulture);
            }
        }
        
        public static string EmployeeCardReports {
            get {
                return ResourceManager.GetString("EmployeeCardReports", resourceCulture);
            }
        }
        
        public static string EmployeeDataTemplate {
            get {
                return ResourceManager.GetString("EmployeeDataTemplate", resourceCulture);
            }
        }
        
        public static string EmployeeEMailAddress {
            get {
                return ResourceManager.GetString("EmployeeEMailAddress", resourceCulture);
            }
        }
        
        public static string EmployeeFODControl {
            get {
                return ResourceManager.GetString("EmployeeFODControl", resourceCulture);
            }
        }
        
        public static string EmployeeID {
            get {
                return ResourceManager.GetString("EmployeeID", resourceCulture);
            }
        }
        
        public static string EmployeeLaborRate {
            get {
                return ResourceManager.GetString("EmployeeLaborRate", resourceCulture);
            }
        }
        
        public static string EmployeeLocalID {
            get {
                return ResourceManager.GetString("EmployeeLocalID", resourceCulture);
            }
        }
        
        public static string EmployeeName {
            get {
                return ResourceManager.GetString("EmployeeName", resourceCulture);
            }
        }
        
        public static string EmployeePassword {
            get {
                return ResourceManager.GetString("EmployeePassword", resourceCulture);
            }
        }
        
        public static string EmployeePropertyPage {
            get {
                return ResourceManager.GetString("EmployeePropertyPage", resourceCulture);
            }
        }
        
        public static string EmployeeReport_tooltip {
            get {
                return ResourceManager.GetString("EmployeeReport_tooltip", resourceCulture);
            }
        }
        
        public static string EmployeeReports {
            get {
                return ResourceManager.GetString("EmployeeReports", resourceCulture);
            }
        }
        
        public static string Employees {
            get {
                return ResourceManager.GetString("Employees", resourceCulture);
            }
        }
        
        public static string EmployeeSiteID {
            get {
                return ResourceManager.GetString("EmployeeSiteID", resourceCulture);
            }
        }
        
        public static string EmployeeUsage {
            get {
                return ResourceManager.GetString("EmployeeUsage", resourceCulture);
            }
        }
        
        public static string EmployeeUsage_tooltip {
            get {
                return ResourceManager.GetString("EmployeeUsage_tooltip", resourceCulture);
            }
        }
        
        public static string EmployeeUsageBy {
            get {
                return ResourceManager.GetString("EmployeeUsageBy", resourceCulture);
            }
        }
        
        public static string EmployeeUsageDashboard {
            get {
                return ResourceManager.GetString("EmployeeUsageDashboard", resourceCulture);
            }
        }
        
        public static string EmployeeUsageDashboardPreview {
            get {
                return ResourceManager.GetString("EmployeeUsageDashboardPreview", resourceCulture);
            }
        }
        
        public static string Enableautomaticbinspacetracking {
            get {
                return ResourceManager.GetString("Enableautomaticbinspacetracking", resourceCulture);
            }
        }
        
        public static string EnableFIFOTrackin {
            get {
                return ResourceManager.GetString("EnableFIFOTrackin", resourceCulture);
            }
        }
        
        public static string EnableFODControl {
            get {
                return ResourceManager.GetString("EnableFODControl", resourceCulture);
            }
        }
        
        public static string EnablePreventiveMaintenance {
            get {
                return ResourceManager.GetString("EnablePreventiveMaintenance", resourceCulture);
            }
        }
        
        public static string EnableScheduledPriceChange {
            get {
                return ResourceManager.GetString("EnableScheduledPriceChange", resourceCulture);
            }
        }
        
        public static string EndCustomerName {
            get {
                return ResourceManager.GetString("EndCustomerName", resourceCulture);
            }
        }
        
        public static string Enddateforcurrentcycle {
            get {
                return ResourceManager.GetString("Enddateforcurrentcycle", resourceCulture);
            }
        }
        
        public static string EndingStatus {
            get {
                return ResourceManager.GetString("EndingStatus", resourceCulture);
            }
        }
        
        public static string EndTime {
            get {
                return ResourceManager.GetString("EndTime", resourceCulture);
            }
        }
        
        public static string EndTimeValue {
            get {
                return ResourceManager.GetString("EndTimeValue", resourceCulture);
            }
        }
        
        public static string EndUserNumber {
            get {
                return ResourceManager.GetString("EndUserNumber", resourceCulture);
            }
        }
        
        public static string ENGLISH {
            get {
                return ResourceManager.GetString("ENGLISH", resourceCulture);
            }
        }
        
        public static string EnterEmailAddress {
            get {
                return ResourceManager.GetString("EnterEmailAddress", resourceCulture);
            }
        }
        
        public static string EnterUserIDPassword {
            get {
                return ResourceManager.GetString("EnterUserIDPassword", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string Error_purchasing_for_vendor_0_ {
            get {
                return ResourceManager.GetString("Error_purchasing_for_vendor_0_", resourceCulture);
            }
        }
        
        public static string ErrorAdmin {
            get {
                return ResourceManager.GetString("ErrorAdmin", resourceCulture);
            }
        }
        
        public static string errorBinList {
            get {
                return ResourceManager.GetString("errorBinList", resourceCulture);
            }
        }
        
        public static string ErrorCreatingSerialID {
            get {
                return ResourceManager.GetString("ErrorCreatingSerialID", resourceCulture);
            }
        }
        
        public static string errorGrid {
            get {
                return ResourceManager.GetString("errorGrid", resourceCulture);
            }
        }
        
        public static string errorList {
            get {
                return ResourceManager.GetString("errorList", resourceCulture);
            }
        }
        
        public static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }
        
        public static string errorPickList {
            get {
                return ResourceManager.GetString("errorPickList", resourceCulture);
            }
        }
        
        public static string errorPOList {
            get {
                return ResourceManager.GetString("errorPOList", resourceCulture);
            }
        }
        
        public static string Errors {
            get {
                return ResourceManager.GetString("Errors", resourceCulture);
            }
        }
        
        public static string ErrorSubtitle {
            get {
                return ResourceManager.GetString("ErrorSubtitle", resourceCulture);
            }
        }
        
        public static string errorThisGaugeDoesNotUseUsage {
            get {
                return ResourceManager.GetString("errorThisGaugeDoesNotUseUsage", resourceCulture);
            }
        }
        
        public static string ErrorTitle {
            get {
                return ResourceManager.GetString("ErrorTitle", resourceCulture);
            }
        }
        
        public static string EstNextCertifyDate {
            get {
                return ResourceManager.GetString("EstNextCertifyDate", resourceCulture);
            }
        }
        
        public static string EvenlyDistributeItems {
            get {
                return ResourceManager.GetString("EvenlyDistributeItems", resourceCulture);
            }
        }
        
        public static string EventLog {
            get {
                return ResourceManager.GetString("EventLog", resourceCulture);
            }
        }
        
        public static string Examine {
            get {
                return ResourceManager.GetString("Examine", resourceCulture);
            }
        }
        
        public static string Examine_tooltip {
            get {
                return ResourceManager.GetString("Examine_tooltip", resourceCulture);
            }
        }
        
        public static string ExamineToolTip {
            get {
                return ResourceManager.GetString("ExamineToolTip", resourceCulture);
            }
        }
        
        public static string ExcessFloor {
            get {
                return ResourceManager.GetString("ExcessFloor", resourceCulture);
            }
        }
        
        public static string ExcessQuantityAvailable {
            get {
                return ResourceManager.GetString("ExcessQuantityAvailable", resourceCulture);
            }
        }
        
        public static string ExcessQuantityAvailableforotherbins {
            get {
                return ResourceManager.GetString("ExcessQuantityAvailableforotherbins", resourceCulture);
            }
        }
        
        public static string Exclude {
            get {
                return ResourceManager.GetString("Exclude", resourceCulture);
            }
        }
        
        public static string Excludecheckedoutitems {
            get {
                return ResourceManager.GetString("Excludecheckedoutitems", resourceCulture);
            }
        }
        
        public static string Execute {
            get {
                return ResourceManager.GetString("Execute", resourceCulture);
            }
        }
        
        public static string ExecuteSchedule {
            get {
                return ResourceManager.GetString("ExecuteSchedule", resourceCulture);
            }
        }
        
        public static string ExecuteScheduledReport {
            get {
                return ResourceManager.GetString("ExecuteScheduledReport", resourceCulture);
            }
        }
        
        public static string ExecutionInterval {
            get {
                return ResourceManager.GetString("ExecutionInterval", resourceCulture);
            }
        }
        
        public static string Expand {
            get {
                return ResourceManager.GetString("Expand", resourceCulture);
            }
        }
        
        public static string ExpectedAccuracy {
            get {
                return ResourceManager.GetString("ExpectedAccuracy", resourceCulture);
            }
        }
        
        public static string ExpectedCount {
            get {
                return ResourceManager.GetString("ExpectedCount", resourceCulture);
            }
        }
        
        public static string Expendable {
            get {
                return ResourceManager.GetString("Expendable", resourceCulture);
            }
        }
        
        public static string Expiration {
            get {
                return ResourceManager.GetString("Expiration", resourceCulture);
            }
        }
        
        public static string ExpirationDate {
            get {
                return ResourceManager.GetString("ExpirationDate", resourceCulture);
            }
        }
        
        public static string ExportToExcel {
            get {
                return ResourceManager.GetString("ExportToExcel", resourceCulture);
            }
        }

        public static string ExternalSupplierAccess {
            get {
                return ResourceManager.GetString("ExternalSupplierAccess", resourceCulture);
            }
        }
    }
}
