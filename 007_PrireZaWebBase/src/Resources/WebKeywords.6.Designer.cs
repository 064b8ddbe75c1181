namespace PrireZa.Web.Base.Resources {
    public partial class WebKeywords {
        
        public static string Purchasing_tooltip {
            get {
                return ResourceManager.GetString("Purchasing_tooltip", resourceCulture);
            }
        }
        
        public static string PurchasingDataTemplate {
            get {
                return ResourceManager.GetString("PurchasingDataTemplate", resourceCulture);
            }
        }
        
        public static string PurchasingInfo {
            get {
                return ResourceManager.GetString("PurchasingInfo", resourceCulture);
            }
        }
        
        public static string PurchasingOrderDetail {
            get {
                return ResourceManager.GetString("PurchasingOrderDetail", resourceCulture);
            }
        }
        
        public static string PurgeBin {
            get {
                return ResourceManager.GetString("PurgeBin", resourceCulture);
            }
        }
        
        public static string PurgeBinLocation {
            get {
                return ResourceManager.GetString("PurgeBinLocation", resourceCulture);
            }
        }
        
        public static string Qty {
            get {
                return ResourceManager.GetString("Qty", resourceCulture);
            }
        }
        
        public static string QtyAvailable {
            get {
                return ResourceManager.GetString("QtyAvailable", resourceCulture);
            }
        }
        
        public static string QtyIn {
            get {
                return ResourceManager.GetString("QtyIn", resourceCulture);
            }
        }
        
        public static string QtyOut {
            get {
                return ResourceManager.GetString("QtyOut", resourceCulture);
            }
        }
        
        public static string QtyPerBin {
            get {
                return ResourceManager.GetString("QtyPerBin", resourceCulture);
            }
        }
        
        public static string Quantity {
            get {
                return ResourceManager.GetString("Quantity", resourceCulture);
            }
        }
        
        public static string Quantity_for_UPC_or_other_code_0_incremented_from_1_to_2 {
            get {
                return ResourceManager.GetString("Quantity_for_UPC_or_other_code_0_incremented_from_1_to_2", resourceCulture);
            }
        }
        
        public static string QuantityForOrderCheck {
            get {
                return ResourceManager.GetString("QuantityForOrderCheck", resourceCulture);
            }
        }
        
        public static string QuantityRemainingatCurrentPrice {
            get {
                return ResourceManager.GetString("QuantityRemainingatCurrentPrice", resourceCulture);
            }
        }
        
        public static string Quarterly {
            get {
                return ResourceManager.GetString("Quarterly", resourceCulture);
            }
        }
        
        public static string Quote {
            get {
                return ResourceManager.GetString("Quote", resourceCulture);
            }
        }
        
        public static string Rate {
            get {
                return ResourceManager.GetString("Rate", resourceCulture);
            }
        }
        
        public static string Reason {
            get {
                return ResourceManager.GetString("Reason", resourceCulture);
            }
        }
        
        public static string ReasonCode {
            get {
                return ResourceManager.GetString("ReasonCode", resourceCulture);
            }
        }
        
        public static string Recalculate {
            get {
                return ResourceManager.GetString("Recalculate", resourceCulture);
            }
        }
        
        public static string RecalculateAllBins {
            get {
                return ResourceManager.GetString("RecalculateAllBins", resourceCulture);
            }
        }
        
        public static string RecalculateAllGaugeDates {
            get {
                return ResourceManager.GetString("RecalculateAllGaugeDates", resourceCulture);
            }
        }
        
        public static string RecalculateOrdering {
            get {
                return ResourceManager.GetString("RecalculateOrdering", resourceCulture);
            }
        }
        
        public static string Recd {
            get {
                return ResourceManager.GetString("Recd", resourceCulture);
            }
        }
        
        public static string Receipt {
            get {
                return ResourceManager.GetString("Receipt", resourceCulture);
            }
        }
        
        public static string ReceiptReport_tooltip {
            get {
                return ResourceManager.GetString("ReceiptReport_tooltip", resourceCulture);
            }
        }
        
        public static string ReceiptReports {
            get {
                return ResourceManager.GetString("ReceiptReports", resourceCulture);
            }
        }
        
        public static string Receive {
            get {
                return ResourceManager.GetString("Receive", resourceCulture);
            }
        }
        
        public static string Receive_tooltip {
            get {
                return ResourceManager.GetString("Receive_tooltip", resourceCulture);
            }
        }
        
        public static string Received {
            get {
                return ResourceManager.GetString("Received", resourceCulture);
            }
        }
        
        public static string ReceivedDate {
            get {
                return ResourceManager.GetString("ReceivedDate", resourceCulture);
            }
        }
        
        public static string ReceivedIntoBin {
            get {
                return ResourceManager.GetString("ReceivedIntoBin", resourceCulture);
            }
        }
        
        public static string ReceivedItemsOnly {
            get {
                return ResourceManager.GetString("ReceivedItemsOnly", resourceCulture);
            }
        }
        
        public static string ReceivedStatus {
            get {
                return ResourceManager.GetString("ReceivedStatus", resourceCulture);
            }
        }
        
        public static string ReceiveExternalOrders {
            get {
                return ResourceManager.GetString("ReceiveExternalOrders", resourceCulture);
            }
        }
        
        public static string ReceiveNewAsRework {
            get {
                return ResourceManager.GetString("ReceiveNewAsRework", resourceCulture);
            }
        }
        
        public static string ReceiveOrdersandRework {
            get {
                return ResourceManager.GetString("ReceiveOrdersandRework", resourceCulture);
            }
        }
        
        public static string ReceiveOrdersAndRework_tooltip {
            get {
                return ResourceManager.GetString("ReceiveOrdersAndRework_tooltip", resourceCulture);
            }
        }
        
        public static string ReceiveOrdersRework {
            get {
                return ResourceManager.GetString("ReceiveOrdersRework", resourceCulture);
            }
        }
        
        public static string Recent {
            get {
                return ResourceManager.GetString("Recent", resourceCulture);
            }
        }
        
        public static string Recent_tooltip {
            get {
                return ResourceManager.GetString("Recent_tooltip", resourceCulture);
            }
        }
        
        public static string RecentActivity {
            get {
                return ResourceManager.GetString("RecentActivity", resourceCulture);
            }
        }
        
        public static string RecentlyClosed {
            get {
                return ResourceManager.GetString("RecentlyClosed", resourceCulture);
            }
        }
        
        public static string RecentToolTip {
            get {
                return ResourceManager.GetString("RecentToolTip", resourceCulture);
            }
        }
        
        public static string RecNumber {
            get {
                return ResourceManager.GetString("RecNumber", resourceCulture);
            }
        }
        
        public static string RecomputeNextSchedule {
            get {
                return ResourceManager.GetString("RecomputeNextSchedule", resourceCulture);
            }
        }
        
        public static string ReconcileBatchTransaction {
            get {
                return ResourceManager.GetString("ReconcileBatchTransaction", resourceCulture);
            }
        }
        
        public static string RecordID {
            get {
                return ResourceManager.GetString("RecordID", resourceCulture);
            }
        }
        
        public static string RecordInformation {
            get {
                return ResourceManager.GetString("RecordInformation", resourceCulture);
            }
        }
        
        public static string RecordNotFound {
            get {
                return ResourceManager.GetString("RecordNotFound", resourceCulture);
            }
        }
        
        public static string records {
            get {
                return ResourceManager.GetString("records", resourceCulture);
            }
        }
        
        public static string recordsimported {
            get {
                return ResourceManager.GetString("recordsimported", resourceCulture);
            }
        }
        
        public static string RecoveryManaged {
            get {
                return ResourceManager.GetString("RecoveryManaged", resourceCulture);
            }
        }
        
        public static string RecoveryManagement {
            get {
                return ResourceManager.GetString("RecoveryManagement", resourceCulture);
            }
        }
        
        public static string RecoveryManagementSummary {
            get {
                return ResourceManager.GetString("RecoveryManagementSummary", resourceCulture);
            }
        }
        
        public static string RecoveryMgt {
            get {
                return ResourceManager.GetString("RecoveryMgt", resourceCulture);
            }
        }
        
        public static string RecoveryVendorNumber {
            get {
                return ResourceManager.GetString("RecoveryVendorNumber", resourceCulture);
            }
        }
        
        public static string RedFlag {
            get {
                return ResourceManager.GetString("RedFlag", resourceCulture);
            }
        }
        
        public static string RedFlagReport_tooltip {
            get {
                return ResourceManager.GetString("RedFlagReport_tooltip", resourceCulture);
            }
        }
        
        public static string Reference {
            get {
                return ResourceManager.GetString("Reference", resourceCulture);
            }
        }
        
        public static string ReferenceDate {
            get {
                return ResourceManager.GetString("ReferenceDate", resourceCulture);
            }
        }
        
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        public static string Refresh_tooltip {
            get {
                return ResourceManager.GetString("Refresh_tooltip", resourceCulture);
            }
        }
        
        public static string RefreshGrid {
            get {
                return ResourceManager.GetString("RefreshGrid", resourceCulture);
            }
        }
        
        public static string Register {
            get {
                return ResourceManager.GetString("Register", resourceCulture);
            }
        }
        
        public static string Rejected {
            get {
                return ResourceManager.GetString("Rejected", resourceCulture);
            }
        }
        
        public static string RelatedColumn {
            get {
                return ResourceManager.GetString("RelatedColumn", resourceCulture);
            }
        }
        
        public static string RelatedKey {
            get {
                return ResourceManager.GetString("RelatedKey", resourceCulture);
            }
        }
        
        public static string RelationCode {
            get {
                return ResourceManager.GetString("RelationCode", resourceCulture);
            }
        }
        
        public static string RelationshipCode {
            get {
                return ResourceManager.GetString("RelationshipCode", resourceCulture);
            }
        }
        
        public static string RelationshipTypeId {
            get {
                return ResourceManager.GetString("RelationshipTypeId", resourceCulture);
            }
        }
        
        public static string RelationType {
            get {
                return ResourceManager.GetString("RelationType", resourceCulture);
            }
        }
        
        public static string Release {
            get {
                return ResourceManager.GetString("Release", resourceCulture);
            }
        }
        
        public static string RemainBins {
            get {
                return ResourceManager.GetString("RemainBins", resourceCulture);
            }
        }
        
        public static string RemainCycles {
            get {
                return ResourceManager.GetString("RemainCycles", resourceCulture);
            }
        }
        
        public static string RememberMe {
            get {
                return ResourceManager.GetString("RememberMe", resourceCulture);
            }
        }
        
        public static string ReminderDays {
            get {
                return ResourceManager.GetString("ReminderDays", resourceCulture);
            }
        }
        
        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        
        public static string Remove_tooltip {
            get {
                return ResourceManager.GetString("Remove_tooltip", resourceCulture);
            }
        }
        
        public static string RemoveAll {
            get {
                return ResourceManager.GetString("RemoveAll", resourceCulture);
            }
        }
        
        public static string RemoveAll_tooltip {
            get {
                return ResourceManager.GetString("RemoveAll_tooltip", resourceCulture);
            }
        }
        
        public static string RemoveFromActiveItemList {
            get {
                return ResourceManager.GetString("RemoveFromActiveItemList", resourceCulture);
            }
        }
        
        public static string RemoveFromActiveList {
            get {
                return ResourceManager.GetString("RemoveFromActiveList", resourceCulture);
            }
        }
        
        public static string RemoveGaugeFromService {
            get {
                return ResourceManager.GetString("RemoveGaugeFromService", resourceCulture);
            }
        }
        
        public static string RemoveItem {
            get {
                return ResourceManager.GetString("RemoveItem", resourceCulture);
            }
        }
        
        public static string Removelineitem {
            get {
                return ResourceManager.GetString("Removelineitem", resourceCulture);
            }
        }
        
        public static string RemoveLink {
            get {
                return ResourceManager.GetString("RemoveLink", resourceCulture);
            }
        }
        
        public static string RemoveLinkTo_0_FileName_1 {
            get {
                return ResourceManager.GetString("RemoveLinkTo_0_FileName_1", resourceCulture);
            }
        }
        
        public static string RemovePendingOrderItem_0_Quantity_1 {
            get {
                return ResourceManager.GetString("RemovePendingOrderItem_0_Quantity_1", resourceCulture);
            }
        }
        
        public static string RemoveProStockLockerSize_0 {
            get {
                return ResourceManager.GetString("RemoveProStockLockerSize_0", resourceCulture);
            }
        }
        
        public static string RemoveSelectedSerialIDsFromList_Tooltip {
            get {
                return ResourceManager.GetString("RemoveSelectedSerialIDsFromList_Tooltip", resourceCulture);
            }
        }
        
        public static string RemoveToolTip {
            get {
                return ResourceManager.GetString("RemoveToolTip", resourceCulture);
            }
        }
        
        public static string RemoveWeighstationSize_0 {
            get {
                return ResourceManager.GetString("RemoveWeighstationSize_0", resourceCulture);
            }
        }
        
        public static string RenderAdobe {
            get {
                return ResourceManager.GetString("RenderAdobe", resourceCulture);
            }
        }
        
        public static string RepairCalCycle {
            get {
                return ResourceManager.GetString("RepairCalCycle", resourceCulture);
            }
        }
        
        public static string ReplaceText {
            get {
                return ResourceManager.GetString("ReplaceText", resourceCulture);
            }
        }
        
        public static string ReplCycle {
            get {
                return ResourceManager.GetString("ReplCycle", resourceCulture);
            }
        }
        
        public static string ReplenishmentFrequency {
            get {
                return ResourceManager.GetString("ReplenishmentFrequency", resourceCulture);
            }
        }
        
        public static string RepoMultiOptionQtyFalse {
            get {
                return ResourceManager.GetString("RepoMultiOptionQtyFalse", resourceCulture);
            }
        }
        
        public static string RepoMultiOptionQtyTrue {
            get {
                return ResourceManager.GetString("RepoMultiOptionQtyTrue", resourceCulture);
            }
        }
        
        public static string RepoOvrFalse {
            get {
                return ResourceManager.GetString("RepoOvrFalse", resourceCulture);
            }
        }
        
        public static string RepoOvrTrue {
            get {
                return ResourceManager.GetString("RepoOvrTrue", resourceCulture);
            }
        }
        
        public static string Report {
            get {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }
        
        public static string ReportByMachine {
            get {
                return ResourceManager.GetString("ReportByMachine", resourceCulture);
            }
        }
        
        public static string ReportByReportFreq {
            get {
                return ResourceManager.GetString("ReportByReportFreq", resourceCulture);
            }
        }
        
        public static string ReportCriteria {
            get {
                return ResourceManager.GetString("ReportCriteria", resourceCulture);
            }
        }
        
        public static string ReportDesigner {
            get {
                return ResourceManager.GetString("ReportDesigner", resourceCulture);
            }
        }
        
        public static string ReportFileName {
            get {
                return ResourceManager.GetString("ReportFileName", resourceCulture);
            }
        }
        
        public static string ReportName {
            get {
                return ResourceManager.GetString("ReportName", resourceCulture);
            }
        }
        
        public static string ReportNamerequired {
            get {
                return ResourceManager.GetString("ReportNamerequired", resourceCulture);
            }
        }
        
        public static string Reports {
            get {
                return ResourceManager.GetString("Reports", resourceCulture);
            }
        }
        
        public static string Reports_tooltip {
            get {
                return ResourceManager.GetString("Reports_tooltip", resourceCulture);
            }
        }
        
        public static string ReportSchedule {
            get {
                return ResourceManager.GetString("ReportSchedule", resourceCulture);
            }
        }
        
        public static string ReportSection {
            get {
                return ResourceManager.GetString("ReportSection", resourceCulture);
            }
        }
        
        public static string Repository {
            get {
                return ResourceManager.GetString("Repository", resourceCulture);
            }
        }
        
        public static string Req2 {
            get {
                return ResourceManager.GetString("Req2", resourceCulture);
            }
        }
        
        public static string ReqDetNo {
            get {
                return ResourceManager.GetString("ReqDetNo", resourceCulture);
            }
        }
        
        public static string RequestDetail {
            get {
                return ResourceManager.GetString("RequestDetail", resourceCulture);
            }
        }
        
        public static string RequestDetails {
            get {
                return ResourceManager.GetString("RequestDetails", resourceCulture);
            }
        }
        
        public static string Requested {
            get {
                return ResourceManager.GetString("Requested", resourceCulture);
            }
        }
        
        public static string RequestedBy {
            get {
                return ResourceManager.GetString("RequestedBy", resourceCulture);
            }
        }
        
        public static string RequestFailed {
            get {
                return ResourceManager.GetString("RequestFailed", resourceCulture);
            }
        }
        
        public static string Requestor {
            get {
                return ResourceManager.GetString("Requestor", resourceCulture);
            }
        }
        
        public static string RequestReasonCodes {
            get {
                return ResourceManager.GetString("RequestReasonCodes", resourceCulture);
            }
        }
        
        public static string Requests {
            get {
                return ResourceManager.GetString("Requests", resourceCulture);
            }
        }
        
        public static string RequestSentToCMAgent {
            get {
                return ResourceManager.GetString("RequestSentToCMAgent", resourceCulture);
            }
        }
        
        public static string Required {
            get {
                return ResourceManager.GetString("Required", resourceCulture);
            }
        }
        
        public static string RequiredDate {
            get {
                return ResourceManager.GetString("RequiredDate", resourceCulture);
            }
        }
        
        public static string RequireInspection {
            get {
                return ResourceManager.GetString("RequireInspection", resourceCulture);
            }
        }
        
        public static string Requireorderreviewbeforeordersforthecribareprocessed {
            get {
                return ResourceManager.GetString("Requireorderreviewbeforeordersforthecribareprocessed", resourceCulture);
            }
        }
        
        public static string RequiresInspection {
            get {
                return ResourceManager.GetString("RequiresInspection", resourceCulture);
            }
        }
        
        public static string RequireWorkOrderwhenissuingitemsfromthiscrib {
            get {
                return ResourceManager.GetString("RequireWorkOrderwhenissuingitemsfromthiscrib", resourceCulture);
            }
        }
        
        public static string Res {
            get {
                return ResourceManager.GetString("Res", resourceCulture);
            }
        }
        
        public static string Reservation {
            get {
                return ResourceManager.GetString("Reservation", resourceCulture);
            }
        }
        
        public static string Reservation_0_generated_for_1_items {
            get {
                return ResourceManager.GetString("Reservation_0_generated_for_1_items", resourceCulture);
            }
        }
        
        public static string ReservationCribBin {
            get {
                return ResourceManager.GetString("ReservationCribBin", resourceCulture);
            }
        }
        
        public static string ReservationItemDetail {
            get {
                return ResourceManager.GetString("ReservationItemDetail", resourceCulture);
            }
        }
        
        public static string ReservationItems {
            get {
                return ResourceManager.GetString("ReservationItems", resourceCulture);
            }
        }
        
        public static string ReservationNeedsAdditional {
            get {
                return ResourceManager.GetString("ReservationNeedsAdditional", resourceCulture);
            }
        }
        
        public static string ReservationNeedsMinimum {
            get {
                return ResourceManager.GetString("ReservationNeedsMinimum", resourceCulture);
            }
        }
        
        public static string ReservationNo {
            get {
                return ResourceManager.GetString("ReservationNo", resourceCulture);
            }
        }
        
        public static string ReservationQuantity {
            get {
                return ResourceManager.GetString("ReservationQuantity", resourceCulture);
            }
        }
        
        public static string Reservations {
            get {
                return ResourceManager.GetString("Reservations", resourceCulture);
            }
        }
        
        public static string ReservationSpecialInstructions {
            get {
                return ResourceManager.GetString("ReservationSpecialInstructions", resourceCulture);
            }
        }
        
        public static string ReservationToolTip {
            get {
                return ResourceManager.GetString("ReservationToolTip", resourceCulture);
            }
        }
        
        public static string ReservationType {
            get {
                return ResourceManager.GetString("ReservationType", resourceCulture);
            }
        }
        
        public static string ReservationTypes {
            get {
                return ResourceManager.GetString("ReservationTypes", resourceCulture);
            }
        }
        
        public static string ReservationWOCreateOption {
            get {
                return ResourceManager.GetString("ReservationWOCreateOption", resourceCulture);
            }
        }
        
        public static string Reserve {
            get {
                return ResourceManager.GetString("Reserve", resourceCulture);
            }
        }
        
        public static string Reserved {
            get {
                return ResourceManager.GetString("Reserved", resourceCulture);
            }
        }
        
        public static string ReservedWebLicenses {
            get {
                return ResourceManager.GetString("ReservedWebLicenses", resourceCulture);
            }
        }
        
        public static string ReserveQty {
            get {
                return ResourceManager.GetString("ReserveQty", resourceCulture);
            }
        }
        
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        public static string Reset_tooltip {
            get {
                return ResourceManager.GetString("Reset_tooltip", resourceCulture);
            }
        }
        
        public static string ResetItem {
            get {
                return ResourceManager.GetString("ResetItem", resourceCulture);
            }
        }
        
        public static string ResetToolTip {
            get {
                return ResourceManager.GetString("ResetToolTip", resourceCulture);
            }
        }
        
        public static string ResetTransfer {
            get {
                return ResourceManager.GetString("ResetTransfer", resourceCulture);
            }
        }
        
        public static string ResetTransfer_tooltip {
            get {
                return ResourceManager.GetString("ResetTransfer_tooltip", resourceCulture);
            }
        }
        
        public static string RestockTransfers {
            get {
                return ResourceManager.GetString("RestockTransfers", resourceCulture);
            }
        }
        
        public static string Restricted {
            get {
                return ResourceManager.GetString("Restricted", resourceCulture);
            }
        }
        
        public static string Restricted_tooltip {
            get {
                return ResourceManager.GetString("Restricted_tooltip", resourceCulture);
            }
        }
        
        public static string RestrictedItem {
            get {
                return ResourceManager.GetString("RestrictedItem", resourceCulture);
            }
        }
        
        public static string RestrictedToolTip {
            get {
                return ResourceManager.GetString("RestrictedToolTip", resourceCulture);
            }
        }
        
        public static string RestrictIssue {
            get {
                return ResourceManager.GetString("RestrictIssue", resourceCulture);
            }
        }
        
        public static string RestrictIssue_Tooltip {
            get {
                return ResourceManager.GetString("RestrictIssue_Tooltip", resourceCulture);
            }
        }
        
        public static string RestrictTypesBinCreated {
            get {
                return ResourceManager.GetString("RestrictTypesBinCreated", resourceCulture);
            }
        }
        
        public static string Restricttypesofbinsthatcanbecreatedinthiscrib {
            get {
                return ResourceManager.GetString("Restricttypesofbinsthatcanbecreatedinthiscrib", resourceCulture);
            }
        }
        
        public static string Return {
            get {
                return ResourceManager.GetString("Return", resourceCulture);
            }
        }
        
        public static string Return_allowed_only_to_home_crib {
            get {
                return ResourceManager.GetString("Return_allowed_only_to_home_crib", resourceCulture);
            }
        }
        
        public static string Return_anywhere_with_automatic_transfer_back_to_Home_Crib {
            get {
                return ResourceManager.GetString("Return_anywhere_with_automatic_transfer_back_to_Home_Crib", resourceCulture);
            }
        }
        
        public static string Return_anywhere_with_Home_Crib_assignment_change_to_return_location {
            get {
                return ResourceManager.GetString("Return_anywhere_with_Home_Crib_assignment_change_to_return_location", resourceCulture);
            }
        }
        
        public static string ReturnChooseAll_tooltip {
            get {
                return ResourceManager.GetString("ReturnChooseAll_tooltip", resourceCulture);
            }
        }
        
        public static string Returned {
            get {
                return ResourceManager.GetString("Returned", resourceCulture);
            }
        }
        
        public static string Returned_0_of_1_items_successfully {
            get {
                return ResourceManager.GetString("Returned_0_of_1_items_successfully", resourceCulture);
            }
        }
        
        public static string ReturnedItems {
            get {
                return ResourceManager.GetString("ReturnedItems", resourceCulture);
            }
        }
        
        public static string ReturnGaugesFromCalibration {
            get {
                return ResourceManager.GetString("ReturnGaugesFromCalibration", resourceCulture);
            }
        }
        
        public static string ReturnItem {
            get {
                return ResourceManager.GetString("ReturnItem", resourceCulture);
            }
        }
        
        public static string ReturnItem_tooltip {
            get {
                return ResourceManager.GetString("ReturnItem_tooltip", resourceCulture);
            }
        }
        
        public static string ReturnItemPopup {
            get {
                return ResourceManager.GetString("ReturnItemPopup", resourceCulture);
            }
        }
        
        public static string ReturnItems {
            get {
                return ResourceManager.GetString("ReturnItems", resourceCulture);
            }
        }
        
        public static string ReturnItems_tooltip {
            get {
                return ResourceManager.GetString("ReturnItems_tooltip", resourceCulture);
            }
        }
        
        public static string ReturnNew {
            get {
                return ResourceManager.GetString("ReturnNew", resourceCulture);
            }
        }
        
        public static string ReturnNewItem {
            get {
                return ResourceManager.GetString("ReturnNewItem", resourceCulture);
            }
        }
        
        public static string ReturnNewItem_tooltip {
            get {
                return ResourceManager.GetString("ReturnNewItem_tooltip", resourceCulture);
            }
        }
        
        public static string ReturnOneBinQuantity {
            get {
                return ResourceManager.GetString("ReturnOneBinQuantity", resourceCulture);
            }
        }
        
        public static string ReturnOption {
            get {
                return ResourceManager.GetString("ReturnOption", resourceCulture);
            }
        }
        
        public static string ReturnPODetailComment {
            get {
                return ResourceManager.GetString("ReturnPODetailComment", resourceCulture);
            }
        }
        
        public static string ReturnProcess_tooltip {
            get {
                return ResourceManager.GetString("ReturnProcess_tooltip", resourceCulture);
            }
        }
        
        public static string ReturnPurchase {
            get {
                return ResourceManager.GetString("ReturnPurchase", resourceCulture);
            }
        }
        
        public static string ReturnPurchasedItem {
            get {
                return ResourceManager.GetString("ReturnPurchasedItem", resourceCulture);
            }
        }
        
        public static string ReturnPurchasedItems {
            get {
                return ResourceManager.GetString("ReturnPurchasedItems", resourceCulture);
            }
        }
        
        public static string ReturnPurchasedItems_tooltip {
            get {
                return ResourceManager.GetString("ReturnPurchasedItems_tooltip", resourceCulture);
            }
        }
        
        public static string ReturnPurchaseItem {
            get {
                return ResourceManager.GetString("ReturnPurchaseItem", resourceCulture);
            }
        }
        
        public static string ReturnPurchaseItem_tooltip {
            get {
                return ResourceManager.GetString("ReturnPurchaseItem_tooltip", resourceCulture);
            }
        }
        
        public static string ReturnQuantity {
            get {
                return ResourceManager.GetString("ReturnQuantity", resourceCulture);
            }
        }
        
        public static string ReturnResetItem_tooltip {
            get {
                return ResourceManager.GetString("ReturnResetItem_tooltip", resourceCulture);
            }
        }
        
        public static string ReturnToCrib {
            get {
                return ResourceManager.GetString("ReturnToCrib", resourceCulture);
            }
        }
        
        public static string ReturnToJob {
            get {
                return ResourceManager.GetString("ReturnToJob", resourceCulture);
            }
        }
        
        public static string ReturnToJob_tooltip {
            get {
                return ResourceManager.GetString("ReturnToJob_tooltip", resourceCulture);
            }
        }
        
        public static string Review {
            get {
                return ResourceManager.GetString("Review", resourceCulture);
            }
        }
        
        public static string Review_tooltip {
            get {
                return ResourceManager.GetString("Review_tooltip", resourceCulture);
            }
        }
        
        public static string ReviewedBy {
            get {
                return ResourceManager.GetString("ReviewedBy", resourceCulture);
            }
        }
        
        public static string ReviewItemsforOrder {
            get {
                return ResourceManager.GetString("ReviewItemsforOrder", resourceCulture);
            }
        }
        
        public static string ReviewOrderingRequirements {
            get {
                return ResourceManager.GetString("ReviewOrderingRequirements", resourceCulture);
            }
        }
        
        public static string ReviewPurchaseOrdersReqStatus {
            get {
                return ResourceManager.GetString("ReviewPurchaseOrdersReqStatus", resourceCulture);
            }
        }
        
        public static string Revision {
            get {
                return ResourceManager.GetString("Revision", resourceCulture);
            }
        }
        
        public static string RevoeryManagementSummary {
            get {
                return ResourceManager.GetString("RevoeryManagementSummary", resourceCulture);
            }
        }
        
        public static string Rework {
            get {
                return ResourceManager.GetString("Rework", resourceCulture);
            }
        }
        
        public static string Reworkable {
            get {
                return ResourceManager.GetString("Reworkable", resourceCulture);
            }
        }
        
        public static string ReworkCribBin {
            get {
                return ResourceManager.GetString("ReworkCribBin", resourceCulture);
            }
        }
        
        public static string ReworkedItemNumber {
            get {
                return ResourceManager.GetString("ReworkedItemNumber", resourceCulture);
            }
        }
        
        public static string ReworkQty {
            get {
                return ResourceManager.GetString("ReworkQty", resourceCulture);
            }
        }
        
        public static string RFID {
            get {
                return ResourceManager.GetString("RFID", resourceCulture);
            }
        }
        
        public static string RFID_Label {
            get {
                return ResourceManager.GetString("RFID_Label", resourceCulture);
            }
        }
        
        public static string RFID_No_Label {
            get {
                return ResourceManager.GetString("RFID_No_Label", resourceCulture);
            }
        }
        
        public static string RFIDDefinitions {
            get {
                return ResourceManager.GetString("RFIDDefinitions", resourceCulture);
            }
        }
        
        public static string RFIDDefinitions_tooltip {
            get {
                return ResourceManager.GetString("RFIDDefinitions_tooltip", resourceCulture);
            }
        }
        
        public static string RFIDHistory {
            get {
                return ResourceManager.GetString("RFIDHistory", resourceCulture);
            }
        }
        
        public static string RFIDLastSeenHistory {
            get {
                return ResourceManager.GetString("RFIDLastSeenHistory", resourceCulture);
            }
        }
        
        public static string RFIDNo {
            get {
                return ResourceManager.GetString("RFIDNo", resourceCulture);
            }
        }
        
        public static string RFIDNumberProperties {
            get {
                return ResourceManager.GetString("RFIDNumberProperties", resourceCulture);
            }
        }
        
        public static string RFIDTagCapture {
            get {
                return ResourceManager.GetString("RFIDTagCapture", resourceCulture);
            }
        }
        
        public static string RuleFile {
            get {
                return ResourceManager.GetString("RuleFile", resourceCulture);
            }
        }
        
        public static string RunUnits {
            get {
                return ResourceManager.GetString("RunUnits", resourceCulture);
            }
        }
        
        public static string RunUnitsHistory {
            get {
                return ResourceManager.GetString("RunUnitsHistory", resourceCulture);
            }
        }
        
        public static string SafetyStock {
            get {
                return ResourceManager.GetString("SafetyStock", resourceCulture);
            }
        }
        
        public static string SafetyStockLevel {
            get {
                return ResourceManager.GetString("SafetyStockLevel", resourceCulture);
            }
        }
        
        public static string SafetyStockOverride {
            get {
                return ResourceManager.GetString("SafetyStockOverride", resourceCulture);
            }
        }
        
        public static string SaleItems {
            get {
                return ResourceManager.GetString("SaleItems", resourceCulture);
            }
        }
        
        public static string SalesRangeLimits {
            get {
                return ResourceManager.GetString("SalesRangeLimits", resourceCulture);
            }
        }
        
        public static string SalesTaxable {
            get {
                return ResourceManager.GetString("SalesTaxable", resourceCulture);
            }
        }
        
        public static string SalesTaxPercent {
            get {
                return ResourceManager.GetString("SalesTaxPercent", resourceCulture);
            }
        }
        
        public static string Sample {
            get {
                return ResourceManager.GetString("Sample", resourceCulture);
            }
        }
        
        public static string SampleCribBinImport {
            get {
                return ResourceManager.GetString("SampleCribBinImport", resourceCulture);
            }
        }
        
        public static string SampleEmployeeImport {
            get {
                return ResourceManager.GetString("SampleEmployeeImport", resourceCulture);
            }
        }
        
        public static string SampleFileImport {
            get {
                return ResourceManager.GetString("SampleFileImport", resourceCulture);
            }
        }
        
        public static string SampleSalesItem {
            get {
                return ResourceManager.GetString("SampleSalesItem", resourceCulture);
            }
        }
        
        public static string SampleUser1Import {
            get {
                return ResourceManager.GetString("SampleUser1Import", resourceCulture);
            }
        }
        
        public static string SampleUser2Import {
            get {
                return ResourceManager.GetString("SampleUser2Import", resourceCulture);
            }
        }
    }
}
