namespace PrireZa.Web.Base.Resources {
    public partial class WebKeywords {
        
        public static string SampleUser3Import {
            get {
                return ResourceManager.GetString("SampleUser3Import", resourceCulture);
            }
        }
        
        public static string SampleUser4Import {
            get {
                return ResourceManager.GetString("SampleUser4Import", resourceCulture);
            }
        }
        
        public static string SampleUser5Import {
            get {
                return ResourceManager.GetString("SampleUser5Import", resourceCulture);
            }
        }
        
        public static string SampleUser6Import {
            get {
                return ResourceManager.GetString("SampleUser6Import", resourceCulture);
            }
        }
        
        public static string Sat {
            get {
                return ResourceManager.GetString("Sat", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string Save_Repository_Items {
            get {
                return ResourceManager.GetString("Save_Repository_Items", resourceCulture);
            }
        }
        
        public static string Save_tooltip {
            get {
                return ResourceManager.GetString("Save_tooltip", resourceCulture);
            }
        }
        
        public static string Saved_0_records {
            get {
                return ResourceManager.GetString("Saved_0_records", resourceCulture);
            }
        }
        
        public static string Saveedit {
            get {
                return ResourceManager.GetString("Saveedit", resourceCulture);
            }
        }
        
        public static string SaveForceOrder {
            get {
                return ResourceManager.GetString("SaveForceOrder", resourceCulture);
            }
        }
        
        public static string SaveItemRepositotyDescription {
            get {
                return ResourceManager.GetString("SaveItemRepositotyDescription", resourceCulture);
            }
        }
        
        public static string SaveItems {
            get {
                return ResourceManager.GetString("SaveItems", resourceCulture);
            }
        }
        
        public static string SaveItemsCancelledByUser {
            get {
                return ResourceManager.GetString("SaveItemsCancelledByUser", resourceCulture);
            }
        }
        
        public static string SaveQtyToolTip {
            get {
                return ResourceManager.GetString("SaveQtyToolTip", resourceCulture);
            }
        }
        
        public static string SaveReport {
            get {
                return ResourceManager.GetString("SaveReport", resourceCulture);
            }
        }
        
        public static string SaveToolTip {
            get {
                return ResourceManager.GetString("SaveToolTip", resourceCulture);
            }
        }
        
        public static string Saving_Item_0_1_of_2 {
            get {
                return ResourceManager.GetString("Saving_Item_0_1_of_2", resourceCulture);
            }
        }
        
        public static string SavingItems {
            get {
                return ResourceManager.GetString("SavingItems", resourceCulture);
            }
        }
        
        public static string ScanEnterSerialID {
            get {
                return ResourceManager.GetString("ScanEnterSerialID", resourceCulture);
            }
        }
        
        public static string ScanOneTagBarcode {
            get {
                return ResourceManager.GetString("ScanOneTagBarcode", resourceCulture);
            }
        }
        
        public static string ScanTag {
            get {
                return ResourceManager.GetString("ScanTag", resourceCulture);
            }
        }
        
        public static string ScanTagBarcodes {
            get {
                return ResourceManager.GetString("ScanTagBarcodes", resourceCulture);
            }
        }
        
        public static string SchedBins {
            get {
                return ResourceManager.GetString("SchedBins", resourceCulture);
            }
        }
        
        public static string Schedule {
            get {
                return ResourceManager.GetString("Schedule", resourceCulture);
            }
        }
        
        public static string ScheduleAll {
            get {
                return ResourceManager.GetString("ScheduleAll", resourceCulture);
            }
        }
        
        public static string ScheduleBins {
            get {
                return ResourceManager.GetString("ScheduleBins", resourceCulture);
            }
        }
        
        public static string ScheduleBins_tooltip {
            get {
                return ResourceManager.GetString("ScheduleBins_tooltip", resourceCulture);
            }
        }
        
        public static string Schedulebinsaccordingto {
            get {
                return ResourceManager.GetString("Schedulebinsaccordingto", resourceCulture);
            }
        }
        
        public static string ScheduleBinsforCycleCounting {
            get {
                return ResourceManager.GetString("ScheduleBinsforCycleCounting", resourceCulture);
            }
        }
        
        public static string ScheduleCriteria {
            get {
                return ResourceManager.GetString("ScheduleCriteria", resourceCulture);
            }
        }
        
        public static string Scheduled {
            get {
                return ResourceManager.GetString("Scheduled", resourceCulture);
            }
        }
        
        public static string ScheduledCriteria {
            get {
                return ResourceManager.GetString("ScheduledCriteria", resourceCulture);
            }
        }
        
        public static string ScheduledReports {
            get {
                return ResourceManager.GetString("ScheduledReports", resourceCulture);
            }
        }
        
        public static string ScheduledReports_tooltip {
            get {
                return ResourceManager.GetString("ScheduledReports_tooltip", resourceCulture);
            }
        }
        
        public static string ScheduleName {
            get {
                return ResourceManager.GetString("ScheduleName", resourceCulture);
            }
        }
        
        public static string ScheduleReport {
            get {
                return ResourceManager.GetString("ScheduleReport", resourceCulture);
            }
        }
        
        public static string ScheduleReportToolTip {
            get {
                return ResourceManager.GetString("ScheduleReportToolTip", resourceCulture);
            }
        }
        
        public static string ScheduleTransfer {
            get {
                return ResourceManager.GetString("ScheduleTransfer", resourceCulture);
            }
        }
        
        public static string ScheduleTransfer_tooltip {
            get {
                return ResourceManager.GetString("ScheduleTransfer_tooltip", resourceCulture);
            }
        }
        
        public static string Scope {
            get {
                return ResourceManager.GetString("Scope", resourceCulture);
            }
        }
        
        public static string Scrap {
            get {
                return ResourceManager.GetString("Scrap", resourceCulture);
            }
        }
        
        public static string Scrap_tooltip {
            get {
                return ResourceManager.GetString("Scrap_tooltip", resourceCulture);
            }
        }
        
        public static string ScrapItem {
            get {
                return ResourceManager.GetString("ScrapItem", resourceCulture);
            }
        }
        
        public static string ScrapItem_tooltip {
            get {
                return ResourceManager.GetString("ScrapItem_tooltip", resourceCulture);
            }
        }
        
        public static string ScrappedStatus {
            get {
                return ResourceManager.GetString("ScrappedStatus", resourceCulture);
            }
        }
        
        public static string ScrapQty {
            get {
                return ResourceManager.GetString("ScrapQty", resourceCulture);
            }
        }
        
        public static string ScrapQuantity {
            get {
                return ResourceManager.GetString("ScrapQuantity", resourceCulture);
            }
        }
        
        public static string ScreenLabel {
            get {
                return ResourceManager.GetString("ScreenLabel", resourceCulture);
            }
        }
        
        public static string ScreenLabelOverride {
            get {
                return ResourceManager.GetString("ScreenLabelOverride", resourceCulture);
            }
        }
        
        public static string SearchMode {
            get {
                return ResourceManager.GetString("SearchMode", resourceCulture);
            }
        }
        
        public static string Secondary {
            get {
                return ResourceManager.GetString("Secondary", resourceCulture);
            }
        }
        
        public static string SecondaryItemNumber {
            get {
                return ResourceManager.GetString("SecondaryItemNumber", resourceCulture);
            }
        }
        
        public static string SecondaryUnits {
            get {
                return ResourceManager.GetString("SecondaryUnits", resourceCulture);
            }
        }
        
        public static string Security {
            get {
                return ResourceManager.GetString("Security", resourceCulture);
            }
        }
        
        public static string SecurityAccessCodes {
            get {
                return ResourceManager.GetString("SecurityAccessCodes", resourceCulture);
            }
        }
        
        public static string SecurityGroup {
            get {
                return ResourceManager.GetString("SecurityGroup", resourceCulture);
            }
        }
        
        public static string SecurityGroupDescription {
            get {
                return ResourceManager.GetString("SecurityGroupDescription", resourceCulture);
            }
        }
        
        public static string SecurityHistory {
            get {
                return ResourceManager.GetString("SecurityHistory", resourceCulture);
            }
        }
        
        public static string Select_Items {
            get {
                return ResourceManager.GetString("Select_Items", resourceCulture);
            }
        }
        
        public static string Select_items_to_be_issued_to_this_work_order {
            get {
                return ResourceManager.GetString("Select_items_to_be_issued_to_this_work_order", resourceCulture);
            }
        }
        
        public static string SelectAction {
            get {
                return ResourceManager.GetString("SelectAction", resourceCulture);
            }
        }
        
        public static string SelectACustomReport {
            get {
                return ResourceManager.GetString("SelectACustomReport", resourceCulture);
            }
        }
        
        public static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }
        
        public static string SelectDestinationLocation {
            get {
                return ResourceManager.GetString("SelectDestinationLocation", resourceCulture);
            }
        }
        
        public static string SelectedQuantity {
            get {
                return ResourceManager.GetString("SelectedQuantity", resourceCulture);
            }
        }
        
        public static string SelectedSerialIDCount {
            get {
                return ResourceManager.GetString("SelectedSerialIDCount", resourceCulture);
            }
        }
        
        public static string SelectFile {
            get {
                return ResourceManager.GetString("SelectFile", resourceCulture);
            }
        }
        
        public static string SelectItemToReturn {
            get {
                return ResourceManager.GetString("SelectItemToReturn", resourceCulture);
            }
        }
        
        public static string SelectItemToTransfer {
            get {
                return ResourceManager.GetString("SelectItemToTransfer", resourceCulture);
            }
        }
        
        public static string SelectPrintReservation {
            get {
                return ResourceManager.GetString("SelectPrintReservation", resourceCulture);
            }
        }
        
        public static string SelectReportToEdit {
            get {
                return ResourceManager.GetString("SelectReportToEdit", resourceCulture);
            }
        }
        
        public static string SelectSerialIDToBeTransferred {
            get {
                return ResourceManager.GetString("SelectSerialIDToBeTransferred", resourceCulture);
            }
        }
        
        public static string SelectSite {
            get {
                return ResourceManager.GetString("SelectSite", resourceCulture);
            }
        }
        
        public static string SelectSourceLocation {
            get {
                return ResourceManager.GetString("SelectSourceLocation", resourceCulture);
            }
        }
        
        public static string SelectVDTFile {
            get {
                return ResourceManager.GetString("SelectVDTFile", resourceCulture);
            }
        }
        
        public static string SelectWorkOrder {
            get {
                return ResourceManager.GetString("SelectWorkOrder", resourceCulture);
            }
        }
        
        public static string SemiAnnual {
            get {
                return ResourceManager.GetString("SemiAnnual", resourceCulture);
            }
        }
        
        public static string SendGaugesToCalibration {
            get {
                return ResourceManager.GetString("SendGaugesToCalibration", resourceCulture);
            }
        }
        
        public static string SendRawMaterialWithOrder {
            get {
                return ResourceManager.GetString("SendRawMaterialWithOrder", resourceCulture);
            }
        }
        
        public static string SensitivityLevel {
            get {
                return ResourceManager.GetString("SensitivityLevel", resourceCulture);
            }
        }
        
        public static string Seq {
            get {
                return ResourceManager.GetString("Seq", resourceCulture);
            }
        }
        
        public static string Sequence {
            get {
                return ResourceManager.GetString("Sequence", resourceCulture);
            }
        }
        
        public static string Sequence1 {
            get {
                return ResourceManager.GetString("Sequence1", resourceCulture);
            }
        }
        
        public static string Sequence2 {
            get {
                return ResourceManager.GetString("Sequence2", resourceCulture);
            }
        }
        
        public static string Sequence3 {
            get {
                return ResourceManager.GetString("Sequence3", resourceCulture);
            }
        }
        
        public static string Sequence4 {
            get {
                return ResourceManager.GetString("Sequence4", resourceCulture);
            }
        }
        
        public static string SerialDurable_tooltip {
            get {
                return ResourceManager.GetString("SerialDurable_tooltip", resourceCulture);
            }
        }
        
        public static string SerialGauge_tooltip {
            get {
                return ResourceManager.GetString("SerialGauge_tooltip", resourceCulture);
            }
        }
        
        public static string SerialID {
            get {
                return ResourceManager.GetString("SerialID", resourceCulture);
            }
        }
        
        public static string SerialID_tooltip {
            get {
                return ResourceManager.GetString("SerialID_tooltip", resourceCulture);
            }
        }
        
        public static string SerialIDEmployee {
            get {
                return ResourceManager.GetString("SerialIDEmployee", resourceCulture);
            }
        }
        
        public static string SerialIdExpirationDate {
            get {
                return ResourceManager.GetString("SerialIdExpirationDate", resourceCulture);
            }
        }
        
        public static string SerialIDLabel {
            get {
                return ResourceManager.GetString("SerialIDLabel", resourceCulture);
            }
        }
        
        public static string SerialIDSelectorPopupMessage {
            get {
                return ResourceManager.GetString("SerialIDSelectorPopupMessage", resourceCulture);
            }
        }
        
        public static string SerialIDStatus {
            get {
                return ResourceManager.GetString("SerialIDStatus", resourceCulture);
            }
        }
        
        public static string SerialIDsToCreate {
            get {
                return ResourceManager.GetString("SerialIDsToCreate", resourceCulture);
            }
        }
        
        public static string SerialInformation {
            get {
                return ResourceManager.GetString("SerialInformation", resourceCulture);
            }
        }
        
        public static string SerialInspected_tooltip {
            get {
                return ResourceManager.GetString("SerialInspected_tooltip", resourceCulture);
            }
        }
        
        public static string SerialItemCount {
            get {
                return ResourceManager.GetString("SerialItemCount", resourceCulture);
            }
        }
        
        public static string SerialItemInitialization {
            get {
                return ResourceManager.GetString("SerialItemInitialization", resourceCulture);
            }
        }
        
        public static string Serialized {
            get {
                return ResourceManager.GetString("Serialized", resourceCulture);
            }
        }
        
        public static string Serialized_tooltip {
            get {
                return ResourceManager.GetString("Serialized_tooltip", resourceCulture);
            }
        }
        
        public static string SerializedItem {
            get {
                return ResourceManager.GetString("SerializedItem", resourceCulture);
            }
        }
        
        public static string SerialKit_tooltip {
            get {
                return ResourceManager.GetString("SerialKit_tooltip", resourceCulture);
            }
        }
        
        public static string SerialLabelReport_tooltip {
            get {
                return ResourceManager.GetString("SerialLabelReport_tooltip", resourceCulture);
            }
        }
        
        public static string SerialLabelReports {
            get {
                return ResourceManager.GetString("SerialLabelReports", resourceCulture);
            }
        }
        
        public static string SerialNumber {
            get {
                return ResourceManager.GetString("SerialNumber", resourceCulture);
            }
        }
        
        public static string SerialOption {
            get {
                return ResourceManager.GetString("SerialOption", resourceCulture);
            }
        }
        
        public static string SerialStatusHistory {
            get {
                return ResourceManager.GetString("SerialStatusHistory", resourceCulture);
            }
        }
        
        public static string ServerPrint {
            get {
                return ResourceManager.GetString("ServerPrint", resourceCulture);
            }
        }
        
        public static string SessionExpiring {
            get {
                return ResourceManager.GetString("SessionExpiring", resourceCulture);
            }
        }
        
        public static string SetAsCurrentCrib {
            get {
                return ResourceManager.GetString("SetAsCurrentCrib", resourceCulture);
            }
        }
        
        public static string SetCurrentTime {
            get {
                return ResourceManager.GetString("SetCurrentTime", resourceCulture);
            }
        }
        
        public static string SetPoint {
            get {
                return ResourceManager.GetString("SetPoint", resourceCulture);
            }
        }
        
        public static string SetPoint_Starting {
            get {
                return ResourceManager.GetString("SetPoint_Starting", resourceCulture);
            }
        }
        
        public static string SetPointstarting {
            get {
                return ResourceManager.GetString("SetPointstarting", resourceCulture);
            }
        }
        
        public static string SFOverride {
            get {
                return ResourceManager.GetString("SFOverride", resourceCulture);
            }
        }
        
        public static string ShelfCount {
            get {
                return ResourceManager.GetString("ShelfCount", resourceCulture);
            }
        }
        
        public static string ShipInsts {
            get {
                return ResourceManager.GetString("ShipInsts", resourceCulture);
            }
        }
        
        public static string ShippingInstructions {
            get {
                return ResourceManager.GetString("ShippingInstructions", resourceCulture);
            }
        }
        
        public static string ShippingInstructs {
            get {
                return ResourceManager.GetString("ShippingInstructs", resourceCulture);
            }
        }
        
        public static string ShippingInsutrctions {
            get {
                return ResourceManager.GetString("ShippingInsutrctions", resourceCulture);
            }
        }
        
        public static string ShipToAddress {
            get {
                return ResourceManager.GetString("ShipToAddress", resourceCulture);
            }
        }
        
        public static string Shortage {
            get {
                return ResourceManager.GetString("Shortage", resourceCulture);
            }
        }
        
        public static string Show_Inactive {
            get {
                return ResourceManager.GetString("Show_Inactive", resourceCulture);
            }
        }
        
        public static string Show_only_items_that_are_part_of_this_group {
            get {
                return ResourceManager.GetString("Show_only_items_that_are_part_of_this_group", resourceCulture);
            }
        }
        
        public static string ShowBlanketPOList {
            get {
                return ResourceManager.GetString("ShowBlanketPOList", resourceCulture);
            }
        }
        
        public static string ShowCribPrivilges {
            get {
                return ResourceManager.GetString("ShowCribPrivilges", resourceCulture);
            }
        }
        
        public static string ShowImported {
            get {
                return ResourceManager.GetString("ShowImported", resourceCulture);
            }
        }
        
        public static string ShowInactive {
            get {
                return ResourceManager.GetString("ShowInactive", resourceCulture);
            }
        }
        
        public static string ShowInactive_tooltip {
            get {
                return ResourceManager.GetString("ShowInactive_tooltip", resourceCulture);
            }
        }
        
        public static string ShowItemLocation {
            get {
                return ResourceManager.GetString("ShowItemLocation", resourceCulture);
            }
        }
        
        public static string ShowReport {
            get {
                return ResourceManager.GetString("ShowReport", resourceCulture);
            }
        }
        
        public static string ShowReservationsForAllCribsAreas {
            get {
                return ResourceManager.GetString("ShowReservationsForAllCribsAreas", resourceCulture);
            }
        }
        
        public static string ShowSupplierListOnly {
            get {
                return ResourceManager.GetString("ShowSupplierListOnly", resourceCulture);
            }
        }
        
        public static string SignedInAs {
            get {
                return ResourceManager.GetString("SignedInAs", resourceCulture);
            }
        }
        
        public static string SignOut {
            get {
                return ResourceManager.GetString("SignOut", resourceCulture);
            }
        }
        
        public static string Site {
            get {
                return ResourceManager.GetString("Site", resourceCulture);
            }
        }
        
        public static string Site_permission_is_denied {
            get {
                return ResourceManager.GetString("Site_permission_is_denied", resourceCulture);
            }
        }
        
        public static string SiteAccess {
            get {
                return ResourceManager.GetString("SiteAccess", resourceCulture);
            }
        }
        
        public static string SiteAccessNone {
            get {
                return ResourceManager.GetString("SiteAccessNone", resourceCulture);
            }
        }
        
        public static string SiteAccessPrimary {
            get {
                return ResourceManager.GetString("SiteAccessPrimary", resourceCulture);
            }
        }
        
        public static string SiteAccessSecondary {
            get {
                return ResourceManager.GetString("SiteAccessSecondary", resourceCulture);
            }
        }
        
        public static string SiteBuyerID {
            get {
                return ResourceManager.GetString("SiteBuyerID", resourceCulture);
            }
        }
        
        public static string SiteCompanyName {
            get {
                return ResourceManager.GetString("SiteCompanyName", resourceCulture);
            }
        }
        
        public static string SiteCribAccessOption {
            get {
                return ResourceManager.GetString("SiteCribAccessOption", resourceCulture);
            }
        }
        
        public static string SiteDescription {
            get {
                return ResourceManager.GetString("SiteDescription", resourceCulture);
            }
        }
        
        public static string SiteFaxPhone {
            get {
                return ResourceManager.GetString("SiteFaxPhone", resourceCulture);
            }
        }
        
        public static string SiteGroup {
            get {
                return ResourceManager.GetString("SiteGroup", resourceCulture);
            }
        }
        
        public static string SiteGroupID {
            get {
                return ResourceManager.GetString("SiteGroupID", resourceCulture);
            }
        }
        
        public static string SiteID {
            get {
                return ResourceManager.GetString("SiteID", resourceCulture);
            }
        }
        
        public static string SiteInactive {
            get {
                return ResourceManager.GetString("SiteInactive", resourceCulture);
            }
        }
        
        public static string SiteInformation {
            get {
                return ResourceManager.GetString("SiteInformation", resourceCulture);
            }
        }
        
        public static string SITELOCATION {
            get {
                return ResourceManager.GetString("SITELOCATION", resourceCulture);
            }
        }
        
        public static string SiteMap {
            get {
                return ResourceManager.GetString("SiteMap", resourceCulture);
            }
        }
        
        public static string SiteName {
            get {
                return ResourceManager.GetString("SiteName", resourceCulture);
            }
        }
        
        public static string SiteNo {
            get {
                return ResourceManager.GetString("SiteNo", resourceCulture);
            }
        }
        
        public static string SiteOvrAutoPurchaseDays {
            get {
                return ResourceManager.GetString("SiteOvrAutoPurchaseDays", resourceCulture);
            }
        }
        
        public static string SitePhone {
            get {
                return ResourceManager.GetString("SitePhone", resourceCulture);
            }
        }
        
        public static string SitePOApprovalOption {
            get {
                return ResourceManager.GetString("SitePOApprovalOption", resourceCulture);
            }
        }
        
        public static string SitePOApproverID {
            get {
                return ResourceManager.GetString("SitePOApproverID", resourceCulture);
            }
        }
        
        public static string SitePOComment {
            get {
                return ResourceManager.GetString("SitePOComment", resourceCulture);
            }
        }
        
        public static string SitePOEMailAddress {
            get {
                return ResourceManager.GetString("SitePOEMailAddress", resourceCulture);
            }
        }
        
        public static string SitePrefix {
            get {
                return ResourceManager.GetString("SitePrefix", resourceCulture);
            }
        }
        
        public static string SiteProfile {
            get {
                return ResourceManager.GetString("SiteProfile", resourceCulture);
            }
        }
        
        public static string SiteProfile_tooltip {
            get {
                return ResourceManager.GetString("SiteProfile_tooltip", resourceCulture);
            }
        }
        
        public static string SiteProfiles {
            get {
                return ResourceManager.GetString("SiteProfiles", resourceCulture);
            }
        }
        
        public static string Sites {
            get {
                return ResourceManager.GetString("Sites", resourceCulture);
            }
        }
        
        public static string SiteShipping {
            get {
                return ResourceManager.GetString("SiteShipping", resourceCulture);
            }
        }
        
        public static string SiteTfrNo {
            get {
                return ResourceManager.GetString("SiteTfrNo", resourceCulture);
            }
        }
        
        public static string SiteTransferBatchId {
            get {
                return ResourceManager.GetString("SiteTransferBatchId", resourceCulture);
            }
        }
        
        public static string SiteTransferNo {
            get {
                return ResourceManager.GetString("SiteTransferNo", resourceCulture);
            }
        }
        
        public static string SiteUsage {
            get {
                return ResourceManager.GetString("SiteUsage", resourceCulture);
            }
        }
        
        public static string SiteUsage_tooltip {
            get {
                return ResourceManager.GetString("SiteUsage_tooltip", resourceCulture);
            }
        }
        
        public static string SiteUsageBy {
            get {
                return ResourceManager.GetString("SiteUsageBy", resourceCulture);
            }
        }
        
        public static string SiteUsageDashboard {
            get {
                return ResourceManager.GetString("SiteUsageDashboard", resourceCulture);
            }
        }
        
        public static string SiteUsageDashboardPreview {
            get {
                return ResourceManager.GetString("SiteUsageDashboardPreview", resourceCulture);
            }
        }
        
        public static string SiteWebLicenseCount {
            get {
                return ResourceManager.GetString("SiteWebLicenseCount", resourceCulture);
            }
        }
        
        public static string Size_0_is_different_than_repository_value_1 {
            get {
                return ResourceManager.GetString("Size_0_is_different_than_repository_value_1", resourceCulture);
            }
        }
        
        public static string SizingComplete {
            get {
                return ResourceManager.GetString("SizingComplete", resourceCulture);
            }
        }
        
        public static string SlotSize {
            get {
                return ResourceManager.GetString("SlotSize", resourceCulture);
            }
        }
        
        public static string SN {
            get {
                return ResourceManager.GetString("SN", resourceCulture);
            }
        }
        
        public static string SOFTWARE_TITLE {
            get {
                return ResourceManager.GetString("SOFTWARE_TITLE", resourceCulture);
            }
        }
        
        public static string SolutionGenerator {
            get {
                return ResourceManager.GetString("SolutionGenerator", resourceCulture);
            }
        }
        
        public static string SomeItemsCouldNotBeAssigned {
            get {
                return ResourceManager.GetString("SomeItemsCouldNotBeAssigned", resourceCulture);
            }
        }
        
        public static string SortBy {
            get {
                return ResourceManager.GetString("SortBy", resourceCulture);
            }
        }
        
        public static string SPANISH {
            get {
                return ResourceManager.GetString("SPANISH", resourceCulture);
            }
        }
        
        public static string Special {
            get {
                return ResourceManager.GetString("Special", resourceCulture);
            }
        }
        
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        public static string StartAReport {
            get {
                return ResourceManager.GetString("StartAReport", resourceCulture);
            }
        }
        
        public static string Startdateforcurrentcycle {
            get {
                return ResourceManager.GetString("Startdateforcurrentcycle", resourceCulture);
            }
        }
        
        public static string StartImport {
            get {
                return ResourceManager.GetString("StartImport", resourceCulture);
            }
        }
        
        public static string StartingCalculation {
            get {
                return ResourceManager.GetString("StartingCalculation", resourceCulture);
            }
        }
        
        public static string StartingDrawerNo {
            get {
                return ResourceManager.GetString("StartingDrawerNo", resourceCulture);
            }
        }
        
        public static string StartingLabel {
            get {
                return ResourceManager.GetString("StartingLabel", resourceCulture);
            }
        }
        
        public static string StartTime {
            get {
                return ResourceManager.GetString("StartTime", resourceCulture);
            }
        }
        
        public static string StationAutoPurchase {
            get {
                return ResourceManager.GetString("StationAutoPurchase", resourceCulture);
            }
        }
        
        public static string StationComments {
            get {
                return ResourceManager.GetString("StationComments", resourceCulture);
            }
        }
        
        public static string StationLotNo {
            get {
                return ResourceManager.GetString("StationLotNo", resourceCulture);
            }
        }
        
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        public static string StatusDate {
            get {
                return ResourceManager.GetString("StatusDate", resourceCulture);
            }
        }
        
        public static string StatusHistory {
            get {
                return ResourceManager.GetString("StatusHistory", resourceCulture);
            }
        }
        
        public static string StatusHistoryID {
            get {
                return ResourceManager.GetString("StatusHistoryID", resourceCulture);
            }
        }
        
        public static string StatusReasonCode {
            get {
                return ResourceManager.GetString("StatusReasonCode", resourceCulture);
            }
        }
        
        public static string StatusReasonCodes {
            get {
                return ResourceManager.GetString("StatusReasonCodes", resourceCulture);
            }
        }
        
        public static string Stock {
            get {
                return ResourceManager.GetString("Stock", resourceCulture);
            }
        }
        
        public static string StockFromBin {
            get {
                return ResourceManager.GetString("StockFromBin", resourceCulture);
            }
        }
        
        public static string StockFromCrib {
            get {
                return ResourceManager.GetString("StockFromCrib", resourceCulture);
            }
        }
        
        public static string StockFromCribBin {
            get {
                return ResourceManager.GetString("StockFromCribBin", resourceCulture);
            }
        }
        
        public static string StockoutItemUsage {
            get {
                return ResourceManager.GetString("StockoutItemUsage", resourceCulture);
            }
        }
        
        public static string StockoutUsage {
            get {
                return ResourceManager.GetString("StockoutUsage", resourceCulture);
            }
        }
        
        public static string StockSatelliteBins {
            get {
                return ResourceManager.GetString("StockSatelliteBins", resourceCulture);
            }
        }
        
        public static string StockSatelliteBins_tooltip {
            get {
                return ResourceManager.GetString("StockSatelliteBins_tooltip", resourceCulture);
            }
        }
        
        public static string StockUsage {
            get {
                return ResourceManager.GetString("StockUsage", resourceCulture);
            }
        }
        
        public static string StockUsage_tooltip {
            get {
                return ResourceManager.GetString("StockUsage_tooltip", resourceCulture);
            }
        }
        
        public static string StockUsageAboveBelowAverage {
            get {
                return ResourceManager.GetString("StockUsageAboveBelowAverage", resourceCulture);
            }
        }
        
        public static string StockUsageBy {
            get {
                return ResourceManager.GetString("StockUsageBy", resourceCulture);
            }
        }
        
        public static string StockUsageDashboard {
            get {
                return ResourceManager.GetString("StockUsageDashboard", resourceCulture);
            }
        }
        
        public static string StockUsageDashboardPreview {
            get {
                return ResourceManager.GetString("StockUsageDashboardPreview", resourceCulture);
            }
        }
        
        public static string StopIssue {
            get {
                return ResourceManager.GetString("StopIssue", resourceCulture);
            }
        }
        
        public static string StopOrdering {
            get {
                return ResourceManager.GetString("StopOrdering", resourceCulture);
            }
        }
        
        public static string Subject {
            get {
                return ResourceManager.GetString("Subject", resourceCulture);
            }
        }
        
        public static string Submit {
            get {
                return ResourceManager.GetString("Submit", resourceCulture);
            }
        }
        
        public static string Submit_tooltip {
            get {
                return ResourceManager.GetString("Submit_tooltip", resourceCulture);
            }
        }
        
        public static string SubmitTooltip {
            get {
                return ResourceManager.GetString("SubmitTooltip", resourceCulture);
            }
        }
        
        public static string Substitute {
            get {
                return ResourceManager.GetString("Substitute", resourceCulture);
            }
        }
        
        public static string SubstituteToolTip {
            get {
                return ResourceManager.GetString("SubstituteToolTip", resourceCulture);
            }
        }
        
        public static string SucceededRowsInfo {
            get {
                return ResourceManager.GetString("SucceededRowsInfo", resourceCulture);
            }
        }
        
        public static string Successful {
            get {
                return ResourceManager.GetString("Successful", resourceCulture);
            }
        }
        
        public static string successSave {
            get {
                return ResourceManager.GetString("successSave", resourceCulture);
            }
        }
        
        public static string SuggestedQty {
            get {
                return ResourceManager.GetString("SuggestedQty", resourceCulture);
            }
        }
        
        public static string Sun {
            get {
                return ResourceManager.GetString("Sun", resourceCulture);
            }
        }
        
        public static string Supervisor {
            get {
                return ResourceManager.GetString("Supervisor", resourceCulture);
            }
        }
        
        public static string Supplier {
            get {
                return ResourceManager.GetString("Supplier", resourceCulture);
            }
        }
        
        public static string Supplier_tooltip {
            get {
                return ResourceManager.GetString("Supplier_tooltip", resourceCulture);
            }
        }
        
        public static string SupplierBlanketPOSelection {
            get {
                return ResourceManager.GetString("SupplierBlanketPOSelection", resourceCulture);
            }
        }
        
        public static string SupplierID {
            get {
                return ResourceManager.GetString("SupplierID", resourceCulture);
            }
        }
        
        public static string SupplierItem {
            get {
                return ResourceManager.GetString("SupplierItem", resourceCulture);
            }
        }
        
        public static string SupplierItemNo {
            get {
                return ResourceManager.GetString("SupplierItemNo", resourceCulture);
            }
        }
        
        public static string SupplierItemNumber {
            get {
                return ResourceManager.GetString("SupplierItemNumber", resourceCulture);
            }
        }
        
        public static string SupplierLogin {
            get {
                return ResourceManager.GetString("SupplierLogin", resourceCulture);
            }
        }
        
        public static string SupplierName {
            get {
                return ResourceManager.GetString("SupplierName", resourceCulture);
            }
        }
        
        public static string SupplierNo {
            get {
                return ResourceManager.GetString("SupplierNo", resourceCulture);
            }
        }
        
        public static string SupplierPO {
            get {
                return ResourceManager.GetString("SupplierPO", resourceCulture);
            }
        }
        
        public static string SupplierProperties {
            get {
                return ResourceManager.GetString("SupplierProperties", resourceCulture);
            }
        }
    }
}
