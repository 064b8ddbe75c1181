namespace PrireZa.Web.Base.Resources {
    using System;
    
    
    public partial class WebKeywords {
        
        /// <summary>
        ///   Looks up a localized string similar to Bins To Sched..
        /// </summary>
        public static string BinsToSched {
            get {
                return ResourceManager.GetString("BinsToSched", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bin To.
        /// </summary>
        public static string BinTo {
            get {
                return ResourceManager.GetString("BinTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bin To Pending Rework.
        /// </summary>
        public static string BinToPendingRework {
            get {
                return ResourceManager.GetString("BinToPendingRework", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record bin for items marked as yield failures. Cannot select this if you&apos;re issuing kits..
        /// </summary>
        public static string BinToPendingRework_tooltip {
            get {
                return ResourceManager.GetString("BinToPendingRework_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bin Type.
        /// </summary>
        public static string BinType {
            get {
                return ResourceManager.GetString("BinType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bi-Weekly.
        /// </summary>
        public static string BiWeekly {
            get {
                return ResourceManager.GetString("BiWeekly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blanket Number.
        /// </summary>
        public static string BlanketNumber {
            get {
                return ResourceManager.GetString("BlanketNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blanket Purchase Order.
        /// </summary>
        public static string BlanketPO {
            get {
                return ResourceManager.GetString("BlanketPO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blanket PO Number.
        /// </summary>
        public static string BlanketPONumber {
            get {
                return ResourceManager.GetString("BlanketPONumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 10% Lowest Group Stock Index Items.
        /// </summary>
        public static string Bottom10ItemGroups {
            get {
                return ResourceManager.GetString("Bottom10ItemGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lowest 10% Sit.
        /// </summary>
        public static string Bottom10Items {
            get {
                return ResourceManager.GetString("Bottom10Items", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Box.
        /// </summary>
        public static string Box {
            get {
                return ResourceManager.GetString("Box", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Broken/Lost/Scrap.
        /// </summary>
        public static string Broken {
            get {
                return ResourceManager.GetString("Broken", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse...
        /// </summary>
        public static string Browse {
            get {
                return ResourceManager.GetString("Browse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculate Minimum $ Order Build Time.
        /// </summary>
        public static string BuildTimeMinDollarOrder {
            get {
                return ResourceManager.GetString("BuildTimeMinDollarOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Burn Qty.
        /// </summary>
        public static string BurnQuantity {
            get {
                return ResourceManager.GetString("BurnQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buyer.
        /// </summary>
        public static string Buyer {
            get {
                return ResourceManager.GetString("Buyer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buyer Group.
        /// </summary>
        public static string BuyerGroup {
            get {
                return ResourceManager.GetString("BuyerGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buyer Group ID.
        /// </summary>
        public static string BuyerGroupID {
            get {
                return ResourceManager.GetString("BuyerGroupID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buyer Groups.
        /// </summary>
        public static string BuyerGroups {
            get {
                return ResourceManager.GetString("BuyerGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buyer.
        /// </summary>
        public static string BuyerName {
            get {
                return ResourceManager.GetString("BuyerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calc now....
        /// </summary>
        public static string CalcNow {
            get {
                return ResourceManager.GetString("CalcNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculate Now.
        /// </summary>
        public static string CalculateNow {
            get {
                return ResourceManager.GetString("CalculateNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculation Cancelled.
        /// </summary>
        public static string CalculationCancelledByUser {
            get {
                return ResourceManager.GetString("CalculationCancelledByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculation Complete.
        /// </summary>
        public static string CalculationCompleted {
            get {
                return ResourceManager.GetString("CalculationCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrated By.
        /// </summary>
        public static string CalibratedBy {
            get {
                return ResourceManager.GetString("CalibratedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibration Date.
        /// </summary>
        public static string CalibrationDate {
            get {
                return ResourceManager.GetString("CalibrationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibration Interval (months).
        /// </summary>
        public static string CalibrationInterval {
            get {
                return ResourceManager.GetString("CalibrationInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrate Reason.
        /// </summary>
        public static string CalibrationReason {
            get {
                return ResourceManager.GetString("CalibrationReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrated to.
        /// </summary>
        public static string CalibrationReference {
            get {
                return ResourceManager.GetString("CalibrationReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibration Schedule.
        /// </summary>
        public static string CalibrationSchedule {
            get {
                return ResourceManager.GetString("CalibrationSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Camera.
        /// </summary>
        public static string Camera {
            get {
                return ResourceManager.GetString("Camera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel this transaction. System will return the inventory to previous quantity..
        /// </summary>
        public static string Cancel_tooltip {
            get {
                return ResourceManager.GetString("Cancel_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel Bin Recalculation.
        /// </summary>
        public static string CancelBinRecalculation {
            get {
                return ResourceManager.GetString("CancelBinRecalculation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel current transaction.
        /// </summary>
        public static string Cancelcurrenttransaction {
            get {
                return ResourceManager.GetString("Cancelcurrenttransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel Edit.
        /// </summary>
        public static string Canceledit {
            get {
                return ResourceManager.GetString("Canceledit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel Inspection.
        /// </summary>
        public static string CancelInspection {
            get {
                return ResourceManager.GetString("CancelInspection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancels the inspection. The item will not be inspected and you may inspect it again..
        /// </summary>
        public static string CancelInspection_tooltip {
            get {
                return ResourceManager.GetString("CancelInspection_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancelled.
        /// </summary>
        public static string Cancelled {
            get {
                return ResourceManager.GetString("Cancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel Transaction.
        /// </summary>
        public static string CancelTransaction {
            get {
                return ResourceManager.GetString("CancelTransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel Transaction.
        /// </summary>
        public static string CancelTransactionCommand_tooltip {
            get {
                return ResourceManager.GetString("CancelTransactionCommand_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot parse file. This feature only supports CSV files that match predefined standard..
        /// </summary>
        public static string Cannot_parse_file_This_feature_only_supports_CSV_files {
            get {
                return ResourceManager.GetString("Cannot_parse_file_This_feature_only_supports_CSV_files", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot perform assignment with the current item list..
        /// </summary>
        public static string CannotPerformAssignmentWithTheCurrentItemList {
            get {
                return ResourceManager.GetString("CannotPerformAssignmentWithTheCurrentItemList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Capacity.
        /// </summary>
        public static string Capacity {
            get {
                return ResourceManager.GetString("Capacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Captcha.
        /// </summary>
        public static string Captcha {
            get {
                return ResourceManager.GetString("Captcha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Case Sensitive.
        /// </summary>
        public static string CaseSensitive {
            get {
                return ResourceManager.GetString("CaseSensitive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Case Size.
        /// </summary>
        public static string CaseSize {
            get {
                return ResourceManager.GetString("CaseSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Case Size For Primary Supplier.
        /// </summary>
        public static string CaseSizeForPrimarySupplier {
            get {
                return ResourceManager.GetString("CaseSizeForPrimarySupplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Catalog/Page Number.
        /// </summary>
        public static string CatalogPage {
            get {
                return ResourceManager.GetString("CatalogPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Category.
        /// </summary>
        public static string Category {
            get {
                return ResourceManager.GetString("Category", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certification.
        /// </summary>
        public static string Certification {
            get {
                return ResourceManager.GetString("Certification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certification Notes.
        /// </summary>
        public static string CertificationNotes {
            get {
                return ResourceManager.GetString("CertificationNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certified By.
        /// </summary>
        public static string CertifiedBy {
            get {
                return ResourceManager.GetString("CertifiedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certified System.
        /// </summary>
        public static string CertifiedSystem {
            get {
                return ResourceManager.GetString("CertifiedSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certified System Options.
        /// </summary>
        public static string CertifiedSystemOptions {
            get {
                return ResourceManager.GetString("CertifiedSystemOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certify Cost.
        /// </summary>
        public static string CertifyCost {
            get {
                return ResourceManager.GetString("CertifyCost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certify Date.
        /// </summary>
        public static string CertifyDate {
            get {
                return ResourceManager.GetString("CertifyDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certify Form To Use.
        /// </summary>
        public static string CertifyFormToUse {
            get {
                return ResourceManager.GetString("CertifyFormToUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certify Interval (months).
        /// </summary>
        public static string CertifyInterval {
            get {
                return ResourceManager.GetString("CertifyInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certify Precision.
        /// </summary>
        public static string CertifyPrecision {
            get {
                return ResourceManager.GetString("CertifyPrecision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certify Reason.
        /// </summary>
        public static string CertifyReason {
            get {
                return ResourceManager.GetString("CertifyReason", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certifying to following Standards.
        /// </summary>
        public static string CertifyStandards {
            get {
                return ResourceManager.GetString("CertifyStandards", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changeable Status Reason Code.
        /// </summary>
        public static string ChangeableStatusReasonCode {
            get {
                return ResourceManager.GetString("ChangeableStatusReasonCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Password.
        /// </summary>
        public static string ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your password has been changed.
        /// </summary>
        public static string ChangePasswordComplete {
            get {
                return ResourceManager.GetString("ChangePasswordComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changes are not allowed to permission you don&apos;t have permission to mark..
        /// </summary>
        public static string Changes_are_not_allowed_to_permission_you_dont_have {
            get {
                return ResourceManager.GetString("Changes_are_not_allowed_to_permission_you_dont_have", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Selected Serial ID Status.
        /// </summary>
        public static string ChangeSerialIDStatus {
            get {
                return ResourceManager.GetString("ChangeSerialIDStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Site.
        /// </summary>
        public static string ChangeSite {
            get {
                return ResourceManager.GetString("ChangeSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change Supplier.
        /// </summary>
        public static string ChangeSupplier {
            get {
                return ResourceManager.GetString("ChangeSupplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checked In.
        /// </summary>
        public static string CheckedIn {
            get {
                return ResourceManager.GetString("CheckedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checked Out.
        /// </summary>
        public static string CheckedOut {
            get {
                return ResourceManager.GetString("CheckedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checked out Tool &amp; Gauge Report.
        /// </summary>
        public static string CheckedOutReport_tooltip {
            get {
                return ResourceManager.GetString("CheckedOutReport_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Canned Transaction Check Out Time Limit (Days).
        /// </summary>
        public static string CheckOutTimeLimit {
            get {
                return ResourceManager.GetString("CheckOutTimeLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non-Serializable Item Transaction Check Out Time Limit (Days).
        /// </summary>
        public static string CheckOutTimeLimitDays {
            get {
                return ResourceManager.GetString("CheckOutTimeLimitDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Rules.
        /// </summary>
        public static string CheckRules {
            get {
                return ResourceManager.GetString("CheckRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Look for issues with transfers.
        /// </summary>
        public static string CheckRules_tooltip {
            get {
                return ResourceManager.GetString("CheckRules_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check Transfers.
        /// </summary>
        public static string CheckTransfers {
            get {
                return ResourceManager.GetString("CheckTransfers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose All.
        /// </summary>
        public static string ChooseAll {
            get {
                return ResourceManager.GetString("ChooseAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This button will place the item count quantity for each displayed bin..
        /// </summary>
        public static string ChooseAll_tooltip {
            get {
                return ResourceManager.GetString("ChooseAll_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will place the item count quantity into the blank line..
        /// </summary>
        public static string ChooseAllToolTip {
            get {
                return ResourceManager.GetString("ChooseAllToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to C.I. No.
        /// </summary>
        public static string CINo {
            get {
                return ResourceManager.GetString("CINo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to City / State / Zip.
        /// </summary>
        public static string CityStateZip {
            get {
                return ResourceManager.GetString("CityStateZip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Class.
        /// </summary>
        public static string Class {
            get {
                return ResourceManager.GetString("Class", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Classification.
        /// </summary>
        public static string Classification {
            get {
                return ResourceManager.GetString("Classification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Class Name.
        /// </summary>
        public static string ClassName {
            get {
                return ResourceManager.GetString("ClassName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear.
        /// </summary>
        public static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clears user inputs on the current rows..
        /// </summary>
        public static string Clear_tooltip {
            get {
                return ResourceManager.GetString("Clear_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear All.
        /// </summary>
        public static string ClearAll {
            get {
                return ResourceManager.GetString("ClearAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This button will clear all of the bin quantities entered into the above grid..
        /// </summary>
        public static string ClearAll_tooltip {
            get {
                return ResourceManager.GetString("ClearAll_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will clear all the quantity that you currently have entered into the purchase quantity column..
        /// </summary>
        public static string ClearAllToolTip {
            get {
                return ResourceManager.GetString("ClearAllToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Filter.
        /// </summary>
        public static string ClearFilter {
            get {
                return ResourceManager.GetString("ClearFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clears filters from current view..
        /// </summary>
        public static string ClearFilter_tooltip {
            get {
                return ResourceManager.GetString("ClearFilter_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Filter Criteria.
        /// </summary>
        public static string ClearFilterCriteria {
            get {
                return ResourceManager.GetString("ClearFilterCriteria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will clear the filter that you have placed on the first column..
        /// </summary>
        public static string ClearFilterToolTip {
            get {
                return ResourceManager.GetString("ClearFilterToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Next Run Date.
        /// </summary>
        public static string ClearNextRunDate {
            get {
                return ResourceManager.GetString("ClearNextRunDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Order Quantity For All Displayed Items.
        /// </summary>
        public static string ClearOrderQuantityForAllDisplayedItems {
            get {
                return ResourceManager.GetString("ClearOrderQuantityForAllDisplayedItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Selections.
        /// </summary>
        public static string ClearSelections {
            get {
                return ResourceManager.GetString("ClearSelections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will clear item count quantity for each displayed bin..
        /// </summary>
        public static string ClearSelections_tooltip {
            get {
                return ResourceManager.GetString("ClearSelections_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Suggested Quantity For All Displayed Rows.
        /// </summary>
        public static string ClearSuggestedQuantityForAllDisplayedItems {
            get {
                return ResourceManager.GetString("ClearSuggestedQuantityForAllDisplayedItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click here or drag files to this area to upload.
        /// </summary>
        public static string Clickheretobrowsefiles {
            get {
                return ResourceManager.GetString("Clickheretobrowsefiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can pause and resume this process at any time by clicking the start and stop buttons on the top of the glass..
        /// </summary>
        public static string ClickStartToBegin {
            get {
                return ResourceManager.GetString("ClickStartToBegin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exits this dialog without saving changes..
        /// </summary>
        public static string Close_tooltip {
            get {
                return ResourceManager.GetString("Close_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Closed.
        /// </summary>
        public static string Closed {
            get {
                return ResourceManager.GetString("Closed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CMWeb.
        /// </summary>
        public static string CMWeb {
            get {
                return ResourceManager.GetString("CMWeb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CNS (Certified Nutrition Specialist).
        /// </summary>
        public static string CNS {
            get {
                return ResourceManager.GetString("CNS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code.
        /// </summary>
        public static string Code {
            get {
                return ResourceManager.GetString("Code", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code.
        /// </summary>
        public static string Codes {
            get {
                return ResourceManager.GetString("Codes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coil Depth.
        /// </summary>
        public static string CoilDepth {
            get {
                return ResourceManager.GetString("CoilDepth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coil Pitch.
        /// </summary>
        public static string CoilPitch {
            get {
                return ResourceManager.GetString("CoilPitch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coil Size.
        /// </summary>
        public static string CoilSize {
            get {
                return ResourceManager.GetString("CoilSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coil Type.
        /// </summary>
        public static string CoilType {
            get {
                return ResourceManager.GetString("CoilType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collapse.
        /// </summary>
        public static string Collapse {
            get {
                return ResourceManager.GetString("Collapse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collapse navigation.
        /// </summary>
        public static string CollapseNavigation {
            get {
                return ResourceManager.GetString("CollapseNavigation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This feature coming soon!.
        /// </summary>
        public static string ComingSoon {
            get {
                return ResourceManager.GetString("ComingSoon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General comments. Thesse are comments that do not appear on transfers..
        /// </summary>
        public static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comments.
        /// </summary>
        public static string Comments {
            get {
                return ResourceManager.GetString("Comments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Common Stocking Method.
        /// </summary>
        public static string CommonItem {
            get {
                return ResourceManager.GetString("CommonItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Common Item Number.
        /// </summary>
        public static string CommonItemNumber {
            get {
                return ResourceManager.GetString("CommonItemNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Common Item Numbers.
        /// </summary>
        public static string CommonItemNumbers {
            get {
                return ResourceManager.GetString("CommonItemNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Company.
        /// </summary>
        public static string Company {
            get {
                return ResourceManager.GetString("Company", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Complete.
        /// </summary>
        public static string Complete {
            get {
                return ResourceManager.GetString("Complete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Complete the current transfers..
        /// </summary>
        public static string Complete_tooltip {
            get {
                return ResourceManager.GetString("Complete_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Complete Transfer.
        /// </summary>
        public static string CompleteTransfer {
            get {
                return ResourceManager.GetString("CompleteTransfer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Complete Transfers.
        /// </summary>
        public static string CompleteTransfers {
            get {
                return ResourceManager.GetString("CompleteTransfers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Complete Transfers.
        /// </summary>
        public static string CompleteTransfers_tooltip {
            get {
                return ResourceManager.GetString("CompleteTransfers_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compute count date for serialized item bins.
        /// </summary>
        public static string Computecountdateforserializeditembins {
            get {
                return ResourceManager.GetString("Computecountdateforserializeditembins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compute Transfers.
        /// </summary>
        public static string ComputeTransfers {
            get {
                return ResourceManager.GetString("ComputeTransfers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compute Transfers.
        /// </summary>
        public static string ComputeTransfers_tooltip {
            get {
                return ResourceManager.GetString("ComputeTransfers_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get Condition.
        /// </summary>
        public static string CONDITION {
            get {
                return ResourceManager.GetString("CONDITION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration.
        /// </summary>
        public static string Configuration {
            get {
                return ResourceManager.GetString("Configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gets the ability to configur bins..
        /// </summary>
        public static string Configuration_tooltip {
            get {
                return ResourceManager.GetString("Configuration_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configure a Machine.
        /// </summary>
        public static string ConfigureaMachine {
            get {
                return ResourceManager.GetString("ConfigureaMachine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm.
        /// </summary>
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm data is valid and can be imported..
        /// </summary>
        public static string Confirmdataisvalidandcanbeimported {
            get {
                return ResourceManager.GetString("Confirmdataisvalidandcanbeimported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm Fail Inspection.
        /// </summary>
        public static string ConfirmFailInspection {
            get {
                return ResourceManager.GetString("ConfirmFailInspection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm Number.
        /// </summary>
        public static string ConfirmNumber {
            get {
                return ResourceManager.GetString("ConfirmNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm Password.
        /// </summary>
        public static string ConfirmPassword {
            get {
                return ResourceManager.GetString("ConfirmPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to confirm password.
        /// </summary>
        public static string ConfirmPasswordPlaceholder {
            get {
                return ResourceManager.GetString("ConfirmPasswordPlaceholder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm Quantity To Scrap.
        /// </summary>
        public static string ConfirmQuantityToScrap {
            get {
                return ResourceManager.GetString("ConfirmQuantityToScrap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm to delete this transfer!.
        /// </summary>
        public static string ConfirmTransferDeletion {
            get {
                return ResourceManager.GetString("ConfirmTransferDeletion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm Unreceive.
        /// </summary>
        public static string ConfirmUnreceive {
            get {
                return ResourceManager.GetString("ConfirmUnreceive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consign.
        /// </summary>
        public static string Consign {
            get {
                return ResourceManager.GetString("Consign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consigned.
        /// </summary>
        public static string Consigned {
            get {
                return ResourceManager.GetString("Consigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consigned Price.
        /// </summary>
        public static string ConsignedPrice {
            get {
                return ResourceManager.GetString("ConsignedPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consigned Qty.
        /// </summary>
        public static string ConsignedQty {
            get {
                return ResourceManager.GetString("ConsignedQty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consigned Quantity.
        /// </summary>
        public static string ConsignedQuantity {
            get {
                return ResourceManager.GetString("ConsignedQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consignment.
        /// </summary>
        public static string Consignment {
            get {
                return ResourceManager.GetString("Consignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consignment Bin.
        /// </summary>
        public static string ConsignmentBin {
            get {
                return ResourceManager.GetString("ConsignmentBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consignment Only.
        /// </summary>
        public static string ConsignmentOnly {
            get {
                return ResourceManager.GetString("ConsignmentOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consignment Option.
        /// </summary>
        public static string ConsignmentOption {
            get {
                return ResourceManager.GetString("ConsignmentOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Consignment Transaction.
        /// </summary>
        public static string ConsignmentTransaction {
            get {
                return ResourceManager.GetString("ConsignmentTransaction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact Info.
        /// </summary>
        public static string ContactInfo {
            get {
                return ResourceManager.GetString("ContactInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact Information.
        /// </summary>
        public static string ContactInformation {
            get {
                return ResourceManager.GetString("ContactInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continue Calibrating Gauges.
        /// </summary>
        public static string ContinueCalibratingGauge {
            get {
                return ResourceManager.GetString("ContinueCalibratingGauge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A corporation with highest market value, generally 500 billion or more, such as Coca cola, Berkshire Hathaway and JP Morgan Chase.
        /// </summary>
        public static string CorporationWithHighMarketValue {
            get {
                return ResourceManager.GetString("CorporationWithHighMarketValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost.
        /// </summary>
        public static string Cost {
            get {
                return ResourceManager.GetString("Cost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost (Most Expensive First).
        /// </summary>
        public static string Cost_MostExpensiveFirst {
            get {
                return ResourceManager.GetString("Cost_MostExpensiveFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Centers.
        /// </summary>
        public static string CostCenters {
            get {
                return ResourceManager.GetString("CostCenters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Each.
        /// </summary>
        public static string CostEach {
            get {
                return ResourceManager.GetString("CostEach", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Limit.
        /// </summary>
        public static string CostLimit {
            get {
                return ResourceManager.GetString("CostLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cost Per Issue.
        /// </summary>
        public static string CostPerIssue {
            get {
                return ResourceManager.GetString("CostPerIssue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not process request.
        /// </summary>
        public static string Could_not_process_request {
            get {
                return ResourceManager.GetString("Could_not_process_request", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Count Class.
        /// </summary>
        public static string CountClass {
            get {
                return ResourceManager.GetString("CountClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Count Date.
        /// </summary>
        public static string CountDate {
            get {
                return ResourceManager.GetString("CountDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Counted.
        /// </summary>
        public static string Counted {
            get {
                return ResourceManager.GetString("Counted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Counted Bins.
        /// </summary>
        public static string CountedBins {
            get {
                return ResourceManager.GetString("CountedBins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Counted Serial IDs.
        /// </summary>
        public static string CountedSerialIDs {
            get {
                return ResourceManager.GetString("CountedSerialIDs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Counter.
        /// </summary>
        public static string Counter {
            get {
                return ResourceManager.GetString("Counter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Count Type.
        /// </summary>
        public static string CountType {
            get {
                return ResourceManager.GetString("CountType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Craft.
        /// </summary>
        public static string Craft {
            get {
                return ResourceManager.GetString("Craft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Craft / Labor Code.
        /// </summary>
        public static string CraftCode {
            get {
                return ResourceManager.GetString("CraftCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Craft Codes.
        /// </summary>
        public static string CraftCode_tooltip {
            get {
                return ResourceManager.GetString("CraftCode_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Craft Code.
        /// </summary>
        public static string CraftCodeMember {
            get {
                return ResourceManager.GetString("CraftCodeMember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Craft Codes.
        /// </summary>
        public static string CraftCodes {
            get {
                return ResourceManager.GetString("CraftCodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Site.
        /// </summary>
        public static string CraftCodeSiteID {
            get {
                return ResourceManager.GetString("CraftCodeSiteID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Description.
        /// </summary>
        public static string CraftDescription {
            get {
                return ResourceManager.GetString("CraftDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Labor Rate (Hourly).
        /// </summary>
        public static string CraftHourlyRate {
            get {
                return ResourceManager.GetString("CraftHourlyRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Repository Items from CribMaster Bin Data.
        /// </summary>
        public static string Create_Repository_Items_from_CribMaster_Bin_Data {
            get {
                return ResourceManager.GetString("Create_Repository_Items_from_CribMaster_Bin_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created.
        /// </summary>
        public static string Created {
            get {
                return ResourceManager.GetString("Created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created &lt;0&gt; transaction for &lt;1&gt; assembly item &lt;2&gt;..
        /// </summary>
        public static string Created_0_tranffor_1_assembofitm_2 {
            get {
                return ResourceManager.GetString("Created_0_tranffor_1_assembofitm_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Created By.
        /// </summary>
        public static string CreatedBy {
            get {
                return ResourceManager.GetString("CreatedBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Like.
        /// </summary>
        public static string CreateLike {
            get {
                return ResourceManager.GetString("CreateLike", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create &amp; Modify Reports.
        /// </summary>
        public static string CreateModifyReports {
            get {
                return ResourceManager.GetString("CreateModifyReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New Measurements.
        /// </summary>
        public static string CreateMultipleNewMeasurements {
            get {
                return ResourceManager.GetString("CreateMultipleNewMeasurements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New Serial IDs.
        /// </summary>
        public static string CreateMultipleSerialIDs_Tooltip {
            get {
                return ResourceManager.GetString("CreateMultipleSerialIDs_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New Measurement.
        /// </summary>
        public static string CreateNewMeasurement {
            get {
                return ResourceManager.GetString("CreateNewMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New Purchase Order.
        /// </summary>
        public static string CreateNewPO {
            get {
                return ResourceManager.GetString("CreateNewPO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create / Modify Reports.
        /// </summary>
        public static string CreateReport {
            get {
                return ResourceManager.GetString("CreateReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Reservation.
        /// </summary>
        public static string CreateReservation {
            get {
                return ResourceManager.GetString("CreateReservation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Rework Bin.
        /// </summary>
        public static string CreateReworkBin {
            get {
                return ResourceManager.GetString("CreateReworkBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create Serial ID.
        /// </summary>
        public static string CreateSerialID {
            get {
                return ResourceManager.GetString("CreateSerialID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create New Serial IDs.
        /// </summary>
        public static string CreateSerialIDs_Tooltip {
            get {
                return ResourceManager.GetString("CreateSerialIDs_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creation Date.
        /// </summary>
        public static string CreationDate {
            get {
                return ResourceManager.GetString("CreationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib.
        /// </summary>
        public static string Crib {
            get {
                return ResourceManager.GetString("Crib", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib &lt;0&gt; does not exist..
        /// </summary>
        public static string Crib_0_does_not_exist {
            get {
                return ResourceManager.GetString("Crib_0_does_not_exist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib &lt;0&gt; skipped..
        /// </summary>
        public static string Crib_0_skipped {
            get {
                return ResourceManager.GetString("Crib_0_skipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Access.
        /// </summary>
        public static string Crib_Access {
            get {
                return ResourceManager.GetString("Crib_Access", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Access.
        /// </summary>
        public static string CribAccess {
            get {
                return ResourceManager.GetString("CribAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bin Number.
        /// </summary>
        public static string CribAlreadyExists {
            get {
                return ResourceManager.GetString("CribAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Area.
        /// </summary>
        public static string CribArea {
            get {
                return ResourceManager.GetString("CribArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Bin.
        /// </summary>
        public static string CribBin {
            get {
                return ResourceManager.GetString("CribBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Bin &lt;0&gt; could not be added, this may be because there is already an item in this cell or because the bin type does not match the bin location..
        /// </summary>
        public static string CribBin_0_could_not_be_added {
            get {
                return ResourceManager.GetString("CribBin_0_could_not_be_added", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Bin Grid Properties.
        /// </summary>
        public static string CribBin_CribBinGridProperties {
            get {
                return ResourceManager.GetString("CribBin_CribBinGridProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Bin.
        /// </summary>
        public static string CribBin_tooltip {
            get {
                return ResourceManager.GetString("CribBin_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bin Count.
        /// </summary>
        public static string CribBinCount {
            get {
                return ResourceManager.GetString("CribBinCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From Bin.
        /// </summary>
        public static string CribBinFrom {
            get {
                return ResourceManager.GetString("CribBinFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Bin Items Only.
        /// </summary>
        public static string CribbinItemsOnly {
            get {
                return ResourceManager.GetString("CribbinItemsOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Bin Properties.
        /// </summary>
        public static string CribBinPropertyPage {
            get {
                return ResourceManager.GetString("CribBinPropertyPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage Bins.
        /// </summary>
        public static string CribBins {
            get {
                return ResourceManager.GetString("CribBins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To Bin.
        /// </summary>
        public static string CribBinTo {
            get {
                return ResourceManager.GetString("CribBinTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Canned Transaction Check Out Time Limit (Days).
        /// </summary>
        public static string CribCheckOutTimeLimitDays {
            get {
                return ResourceManager.GetString("CribCheckOutTimeLimitDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From Crib.
        /// </summary>
        public static string CribFrom {
            get {
                return ResourceManager.GetString("CribFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Information.
        /// </summary>
        public static string CribInformation {
            get {
                return ResourceManager.GetString("CribInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Control Settings.
        /// </summary>
        public static string CriblevelFODControlSetting {
            get {
                return ResourceManager.GetString("CriblevelFODControlSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cribmaster.
        /// </summary>
        public static string Cribmaster {
            get {
                return ResourceManager.GetString("Cribmaster", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib.
        /// </summary>
        public static string CribMember {
            get {
                return ResourceManager.GetString("CribMember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locate Number.
        /// </summary>
        public static string CribNumber {
            get {
                return ResourceManager.GetString("CribNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Order Type.
        /// </summary>
        public static string CribOrderType {
            get {
                return ResourceManager.GetString("CribOrderType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Privileges.
        /// </summary>
        public static string CribPrivilges {
            get {
                return ResourceManager.GetString("CribPrivilges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Properties.
        /// </summary>
        public static string CribProperties {
            get {
                return ResourceManager.GetString("CribProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cribs.
        /// </summary>
        public static string Cribs {
            get {
                return ResourceManager.GetString("Cribs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Space.
        /// </summary>
        public static string CribSpace {
            get {
                return ResourceManager.GetString("CribSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To Crib.
        /// </summary>
        public static string CribTo {
            get {
                return ResourceManager.GetString("CribTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Type..
        /// </summary>
        public static string CribType {
            get {
                return ResourceManager.GetString("CribType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crib Vendor Number.
        /// </summary>
        public static string CribVendorNumber {
            get {
                return ResourceManager.GetString("CribVendorNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Critical Part.
        /// </summary>
        public static string CriticalPart {
            get {
                return ResourceManager.GetString("CriticalPart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Critical Point.
        /// </summary>
        public static string CriticalPoint {
            get {
                return ResourceManager.GetString("CriticalPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Free Form.
        /// </summary>
        public static string CrystalFreeForm {
            get {
                return ResourceManager.GetString("CrystalFreeForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current.
        /// </summary>
        public static string Current {
            get {
                return ResourceManager.GetString("Current", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Qty On Hand.
        /// </summary>
        public static string CurrentBinQuantity {
            get {
                return ResourceManager.GetString("CurrentBinQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location.
        /// </summary>
        public static string CurrentLocation {
            get {
                return ResourceManager.GetString("CurrentLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current Price.
        /// </summary>
        public static string CurrentPrice {
            get {
                return ResourceManager.GetString("CurrentPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current Usage.
        /// </summary>
        public static string CurrentUsage {
            get {
                return ResourceManager.GetString("CurrentUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current Usage.
        /// </summary>
        public static string CurrentUsuage {
            get {
                return ResourceManager.GetString("CurrentUsuage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom.
        /// </summary>
        public static string CUSTOM {
            get {
                return ResourceManager.GetString("CUSTOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Date Range.
        /// </summary>
        public static string CustomDateRange {
            get {
                return ResourceManager.GetString("CustomDateRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customer Item Number.
        /// </summary>
        public static string CustomerItemNumber {
            get {
                return ResourceManager.GetString("CustomerItemNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data Element.
        /// </summary>
        public static string CustomField {
            get {
                return ResourceManager.GetString("CustomField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Fields.
        /// </summary>
        public static string CustomFields {
            get {
                return ResourceManager.GetString("CustomFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cycle Count.
        /// </summary>
        public static string CycleCount {
            get {
                return ResourceManager.GetString("CycleCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cycle Count Class.
        /// </summary>
        public static string CycleCountClass {
            get {
                return ResourceManager.GetString("CycleCountClass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cycle Count Class No.
        /// </summary>
        public static string CycleCountClassNo {
            get {
                return ResourceManager.GetString("CycleCountClassNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cycle Counting.
        /// </summary>
        public static string CycleCounting {
            get {
                return ResourceManager.GetString("CycleCounting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cycle Counting Configuration.
        /// </summary>
        public static string CycleCounting_tooltip {
            get {
                return ResourceManager.GetString("CycleCounting_tooltip", resourceCulture);
            }
        }
    }
}
