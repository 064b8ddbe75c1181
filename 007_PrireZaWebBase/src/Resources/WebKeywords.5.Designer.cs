namespace PrireZa.Web.Base.Resources {
    using System;
    
    
    /// <summary>
    ///   Klasa zasobu wiązania silnie typizowanego itp.
    ///   Tego typu został wygenerowany automatycznie za pomocą narzędzia takiego jak ResGen
    ///   lub Visual Studio.
    ///   Aby dodać lub usunąć składową, należy edytować plik WebKeywords.resx, a następnie
    ///   ponownie uruchomić narzędzie ResGen z opcją /str lub ponownie skompilować projekt programu VS.
    /// </summary>
    // Ta klasa została wygenerowana automatycznie za pomocą klasy StronglyTypedResourceBuilder
    // klasa przez narzędzie takie jak ResGen lub Visual Studio.
    // Aby dodać lub usunąć składową, edytuj plik ResX, a następnie przebuduj plik ResX.
    // uruchomić narzędzie ResGen przy użyciu opcji /str lub Przebuduj projekt programu VS.
    public partial class WebKeywords {
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Details.
        /// </summary>
        public static string OrderDetails {
            get {
                return ResourceManager.GetString("OrderDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ordered.
        /// </summary>
        public static string Ordered {
            get {
                return ResourceManager.GetString("Ordered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Information.
        /// </summary>
        public static string OrderInformation {
            get {
                return ResourceManager.GetString("OrderInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ordering Employee.
        /// </summary>
        public static string OrderingEmployee {
            get {
                return ResourceManager.GetString("OrderingEmployee", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ordering Type.
        /// </summary>
        public static string OrderingType {
            get {
                return ResourceManager.GetString("OrderingType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Instructions.
        /// </summary>
        public static string OrderInstructions {
            get {
                return ResourceManager.GetString("OrderInstructions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Now.
        /// </summary>
        public static string OrderNow {
            get {
                return ResourceManager.GetString("OrderNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Now Quantity.
        /// </summary>
        public static string OrderNowQuantity {
            get {
                return ResourceManager.GetString("OrderNowQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Option.
        /// </summary>
        public static string OrderOption {
            get {
                return ResourceManager.GetString("OrderOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Point.
        /// </summary>
        public static string OrderPoint {
            get {
                return ResourceManager.GetString("OrderPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Point Override.
        /// </summary>
        public static string OrderPointOverride {
            get {
                return ResourceManager.GetString("OrderPointOverride", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Quantity.
        /// </summary>
        public static string OrderQuantity {
            get {
                return ResourceManager.GetString("OrderQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Quantity Override.
        /// </summary>
        public static string OrderQuantityOverride {
            get {
                return ResourceManager.GetString("OrderQuantityOverride", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Orders.
        /// </summary>
        public static string Orders {
            get {
                return ResourceManager.GetString("Orders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Total.
        /// </summary>
        public static string OrderTotal {
            get {
                return ResourceManager.GetString("OrderTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Order Type.
        /// </summary>
        public static string OrderType {
            get {
                return ResourceManager.GetString("OrderType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ordr.
        /// </summary>
        public static string Ordr {
            get {
                return ResourceManager.GetString("Ordr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Orginal PO Detail.
        /// </summary>
        public static string OrginalPODetail {
            get {
                return ResourceManager.GetString("OrginalPODetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Original Address.
        /// </summary>
        public static string OriginalAddress {
            get {
                return ResourceManager.GetString("OriginalAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Original Item.
        /// </summary>
        public static string OriginalItem {
            get {
                return ResourceManager.GetString("OriginalItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Original Order Details.
        /// </summary>
        public static string OriginalOrderDetails {
            get {
                return ResourceManager.GetString("OriginalOrderDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Original Price.
        /// </summary>
        public static string OriginalPrice {
            get {
                return ResourceManager.GetString("OriginalPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Original Promised Date.
        /// </summary>
        public static string OriginalPromisedDate {
            get {
                return ResourceManager.GetString("OriginalPromisedDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Original Qty.
        /// </summary>
        public static string OriginalQty {
            get {
                return ResourceManager.GetString("OriginalQty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Original Quantity.
        /// </summary>
        public static string OriginalQuantity {
            get {
                return ResourceManager.GetString("OriginalQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Original Seq #.
        /// </summary>
        public static string OriginalSeqNo {
            get {
                return ResourceManager.GetString("OriginalSeqNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Original W.O. #.
        /// </summary>
        public static string OriginalWONumber {
            get {
                return ResourceManager.GetString("OriginalWONumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Other.
        /// </summary>
        public static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Other Crib &amp; Bin.
        /// </summary>
        public static string OtherCribBin {
            get {
                return ResourceManager.GetString("OtherCribBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Outgoing automatic transfers in increments of Default Issue Quantity.
        /// </summary>
        public static string OutgoingautomatictransfersinincrementsofDefaultIssueQuantity {
            get {
                return ResourceManager.GetString("OutgoingautomatictransfersinincrementsofDefaultIssueQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Out of Service.
        /// </summary>
        public static string OutofService {
            get {
                return ResourceManager.GetString("OutofService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Manually changed to indicate that the item is no longer in use but, until the on hand quantity is 0 the normal min-max will be used..
        /// </summary>
        public static string OutofService_tooltip {
            get {
                return ResourceManager.GetString("OutofService_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Out of Stock.
        /// </summary>
        public static string OutOfStock {
            get {
                return ResourceManager.GetString("OutOfStock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Over.
        /// </summary>
        public static string Over {
            get {
                return ResourceManager.GetString("Over", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override.
        /// </summary>
        public static string Override {
            get {
                return ResourceManager.GetString("Override", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Auto Purchase Days.
        /// </summary>
        public static string OverrideAutoPurchaseDays {
            get {
                return ResourceManager.GetString("OverrideAutoPurchaseDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Avg LeadTime.
        /// </summary>
        public static string OverrideAvgLeadTime {
            get {
                return ResourceManager.GetString("OverrideAvgLeadTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Crib.
        /// </summary>
        public static string OverrideCrib {
            get {
                return ResourceManager.GetString("OverrideCrib", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Default Qty.
        /// </summary>
        public static string OverrideDefaultQty {
            get {
                return ResourceManager.GetString("OverrideDefaultQty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Employee ID.
        /// </summary>
        public static string OverrideEmployeeID {
            get {
                return ResourceManager.GetString("OverrideEmployeeID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Employee Password.
        /// </summary>
        public static string OverrideEmployeePassword {
            get {
                return ResourceManager.GetString("OverrideEmployeePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Issue Price.
        /// </summary>
        public static string OverrideIssuePrice {
            get {
                return ResourceManager.GetString("OverrideIssuePrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Issue Price.
        /// </summary>
        public static string OverrideIssuePrice1 {
            get {
                return ResourceManager.GetString("OverrideIssuePrice1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Max LeadTime.
        /// </summary>
        public static string OverrideMaxLeadTime {
            get {
                return ResourceManager.GetString("OverrideMaxLeadTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override MIN.
        /// </summary>
        public static string OverrideMIN {
            get {
                return ResourceManager.GetString("OverrideMIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Monthly Usage.
        /// </summary>
        public static string OverrideMonthlyUsage {
            get {
                return ResourceManager.GetString("OverrideMonthlyUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Order Point.
        /// </summary>
        public static string OverrideOrderPoint {
            get {
                return ResourceManager.GetString("OverrideOrderPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Order Quantity.
        /// </summary>
        public static string OverrideOrderQuantity {
            get {
                return ResourceManager.GetString("OverrideOrderQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override to force usage of REX on PO forms..
        /// </summary>
        public static string OverrideRptRexForPO {
            get {
                return ResourceManager.GetString("OverrideRptRexForPO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override Safety Stock.
        /// </summary>
        public static string OverrideSafetyStock {
            get {
                return ResourceManager.GetString("OverrideSafetyStock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override settings for the classification in the crib.
        /// </summary>
        public static string Overridesettingsfortheclassificationinthecrib {
            get {
                return ResourceManager.GetString("Overridesettingsfortheclassificationinthecrib", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override SF.
        /// </summary>
        public static string OverrideSF {
            get {
                return ResourceManager.GetString("OverrideSF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Override user defined field configuration for this crib.
        /// </summary>
        public static string Overrideuserdefinedfieldconfigurationforthiscrib {
            get {
                return ResourceManager.GetString("Overrideuserdefinedfieldconfigurationforthiscrib", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Overstock.
        /// </summary>
        public static string Overstock {
            get {
                return ResourceManager.GetString("Overstock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do The QOH of the items in the crib exceeds the items maximum..
        /// </summary>
        public static string Overstock_tooltip {
            get {
                return ResourceManager.GetString("Overstock_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Overstock Basis.
        /// </summary>
        public static string OverstockBasis {
            get {
                return ResourceManager.GetString("OverstockBasis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Overstock By.
        /// </summary>
        public static string OverstockBy {
            get {
                return ResourceManager.GetString("OverstockBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Over Stock Dashboard.
        /// </summary>
        public static string OverStockDashboard {
            get {
                return ResourceManager.GetString("OverStockDashboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Over Stock Dashboard Preview.
        /// </summary>
        public static string OverStockDashboardPreview {
            get {
                return ResourceManager.GetString("OverStockDashboardPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Over/Under.
        /// </summary>
        public static string OverUnder {
            get {
                return ResourceManager.GetString("OverUnder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Overview.
        /// </summary>
        public static string Overview {
            get {
                return ResourceManager.GetString("Overview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Ovr Value.
        /// </summary>
        public static string OvrValue {
            get {
                return ResourceManager.GetString("OvrValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Owned Price.
        /// </summary>
        public static string OwnedPrice {
            get {
                return ResourceManager.GetString("OwnedPrice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Owned Quantity.
        /// </summary>
        public static string OwnedQuantity {
            get {
                return ResourceManager.GetString("OwnedQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Page not found.
        /// </summary>
        public static string PageNotfound {
            get {
                return ResourceManager.GetString("PageNotfound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Parameters.
        /// </summary>
        public static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Parent History.
        /// </summary>
        public static string ParentHistory {
            get {
                return ResourceManager.GetString("ParentHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Parent ID.
        /// </summary>
        public static string ParentID {
            get {
                return ResourceManager.GetString("ParentID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do ParentNodeId.
        /// </summary>
        public static string ParentNodeId {
            get {
                return ResourceManager.GetString("ParentNodeId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Parent Site.
        /// </summary>
        public static string ParentSite {
            get {
                return ResourceManager.GetString("ParentSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Parent Site.
        /// </summary>
        public static string ParentSiteID {
            get {
                return ResourceManager.GetString("ParentSiteID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Partial.
        /// </summary>
        public static string Partial {
            get {
                return ResourceManager.GetString("Partial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Partially Filled.
        /// </summary>
        public static string PartiallyFilled {
            get {
                return ResourceManager.GetString("PartiallyFilled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Password.
        /// </summary>
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Password expiration.
        /// </summary>
        public static string PasswordExpiration {
            get {
                return ResourceManager.GetString("PasswordExpiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Your password expires in.
        /// </summary>
        public static string PasswordExpire {
            get {
                return ResourceManager.GetString("PasswordExpire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Your password has expired and must be changed.
        /// </summary>
        public static string PasswordExpiredchange {
            get {
                return ResourceManager.GetString("PasswordExpiredchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Password has been changed..
        /// </summary>
        public static string Passwordhasbeenchanged {
            get {
                return ResourceManager.GetString("Passwordhasbeenchanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Password (6-40 characters).
        /// </summary>
        public static string PasswordPlaceholder {
            get {
                return ResourceManager.GetString("PasswordPlaceholder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Please enter your password..
        /// </summary>
        public static string PasswordValidation {
            get {
                return ResourceManager.GetString("PasswordValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pending.
        /// </summary>
        public static string PENDING {
            get {
                return ResourceManager.GetString("PENDING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pending Data.
        /// </summary>
        public static string PendingData {
            get {
                return ResourceManager.GetString("PendingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pending Order.
        /// </summary>
        public static string PendingOrder {
            get {
                return ResourceManager.GetString("PendingOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pending Order Detail.
        /// </summary>
        public static string PendingOrderDetail {
            get {
                return ResourceManager.GetString("PendingOrderDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pending Order Property Page.
        /// </summary>
        public static string PendingOrderPropertyPage {
            get {
                return ResourceManager.GetString("PendingOrderPropertyPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pending Orders.
        /// </summary>
        public static string PendingOrders {
            get {
                return ResourceManager.GetString("PendingOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pending Orders Report.
        /// </summary>
        public static string PendingOrdersReport_tooltip {
            get {
                return ResourceManager.GetString("PendingOrdersReport_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pending Order Type.
        /// </summary>
        public static string PendingOrderType {
            get {
                return ResourceManager.GetString("PendingOrderType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pending Rework.
        /// </summary>
        public static string PendingRework {
            get {
                return ResourceManager.GetString("PendingRework", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pending to Rework Items BACK To Bin.
        /// </summary>
        public static string PendingReworkBackToBin {
            get {
                return ResourceManager.GetString("PendingReworkBackToBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do When checked and assigned qty to rework is =&gt; assigned qty, all Units Assigned R.  will be issued back to bin automatically without tracking..
        /// </summary>
        public static string PendingReworkBackToBin_tooltip {
            get {
                return ResourceManager.GetString("PendingReworkBackToBin_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pending to Rework Items to Supplier.
        /// </summary>
        public static string PendingReworkToSupplier {
            get {
                return ResourceManager.GetString("PendingReworkToSupplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do When checked and assigned qty to Rework is =&gt; assigned qty, all Units Assigned to R. will move to Pend Supp Rework automatically..
        /// </summary>
        public static string PendingReworkToSupplier_tooltip {
            get {
                return ResourceManager.GetString("PendingReworkToSupplier_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Percentage over maximum (maximum + (maximum*x)) ex. maximum 12, percent over 50%, 12+ (12*.5) = 18.
        /// </summary>
        public static string PercentageOverMaximum {
            get {
                return ResourceManager.GetString("PercentageOverMaximum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Period.
        /// </summary>
        public static string Period {
            get {
                return ResourceManager.GetString("Period", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Phone.
        /// </summary>
        public static string Phone {
            get {
                return ResourceManager.GetString("Phone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Phone Number.
        /// </summary>
        public static string PhoneNumber {
            get {
                return ResourceManager.GetString("PhoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Phone Numbers.
        /// </summary>
        public static string PhoneNumbers {
            get {
                return ResourceManager.GetString("PhoneNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pick Item.
        /// </summary>
        public static string PickItem {
            get {
                return ResourceManager.GetString("PickItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do This will do the same as Alternate-Add and then remove all of the identified alternates into the list.  This keeps the primary in the crib net.
        /// </summary>
        public static string PickListAdd_tooltip {
            get {
                return ResourceManager.GetString("PickListAdd_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do This will do the same as Alternate-Add and then remove all of the identified alternates into the list.  This removes the primary from the crib net.
        /// </summary>
        public static string PickListRemove_tooltip {
            get {
                return ResourceManager.GetString("PickListRemove_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Plant Quantity.
        /// </summary>
        public static string PlantQuantity {
            get {
                return ResourceManager.GetString("PlantQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Please confirm the details of the item(s) that failed inspection below.
        /// </summary>
        public static string Please_confirm_the_details_of_the_items_that_failed_inspection_below {
            get {
                return ResourceManager.GetString("Please_confirm_the_details_of_the_items_that_failed_inspection_below", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Please select From Month.
        /// </summary>
        public static string PleaseSelectFromMonth {
            get {
                return ResourceManager.GetString("PleaseSelectFromMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Please select From Year.
        /// </summary>
        public static string PleaseSelectFromYear {
            get {
                return ResourceManager.GetString("PleaseSelectFromYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Please select To Month.
        /// </summary>
        public static string PleaseSelectToMonth {
            get {
                return ResourceManager.GetString("PleaseSelectToMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Please select To Year.
        /// </summary>
        public static string PleaseSelectToYear {
            get {
                return ResourceManager.GetString("PleaseSelectToYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Please Select TransUser field.
        /// </summary>
        public static string PleaseSelectTransUserField {
            get {
                return ResourceManager.GetString("PleaseSelectTransUserField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro-Lock Size - The size of standard Pro-Lock lockers you would like to configure, in width (inches) x depth (inches) x height (inches). Default locker size is 18 x 12 x 6.25.
        /// </summary>
        public static string PLLockerSize {
            get {
                return ResourceManager.GetString("PLLockerSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro-Lock Maximum Locker Capacity - If the &apos;Estimated Number&apos; of lockers needed, is exceeded, laterals will automatically be split to 11 row lockers and additional items will be placed in the standard lockers..
        /// </summary>
        public static string PLMaxLockerCapacity {
            get {
                return ResourceManager.GetString("PLMaxLockerCapacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro-Lock # - The item number of pieces will be allowed to pushover the Pro-Lock locker size of 10..
        /// </summary>
        public static string PLPushover {
            get {
                return ResourceManager.GetString("PLPushover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Plug Qty.
        /// </summary>
        public static string PlQty {
            get {
                return ResourceManager.GetString("PlQty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PM.
        /// </summary>
        public static string PM {
            get {
                return ResourceManager.GetString("PM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do ForgotPassword.
        /// </summary>
        public static string pnlForgotPassword {
            get {
                return ResourceManager.GetString("pnlForgotPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO.
        /// </summary>
        public static string PO {
            get {
                return ResourceManager.GetString("PO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO {0} has been created..
        /// </summary>
        public static string PO_0_has_been_created {
            get {
                return ResourceManager.GetString("PO_0_has_been_created", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Approval Limit.
        /// </summary>
        public static string POApprovalLimit {
            get {
                return ResourceManager.GetString("POApprovalLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Approved.
        /// </summary>
        public static string POApproved_tooltip {
            get {
                return ResourceManager.GetString("POApproved_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Approver ID.
        /// </summary>
        public static string POApproverId {
            get {
                return ResourceManager.GetString("POApproverId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Buyer ID.
        /// </summary>
        public static string POBuyerID {
            get {
                return ResourceManager.GetString("POBuyerID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Closed.
        /// </summary>
        public static string POClosed_tooltip {
            get {
                return ResourceManager.GetString("POClosed_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Comment.
        /// </summary>
        public static string POComment {
            get {
                return ResourceManager.GetString("POComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Created By ID.
        /// </summary>
        public static string PoCreatedByID {
            get {
                return ResourceManager.GetString("PoCreatedByID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Date.
        /// </summary>
        public static string PODate {
            get {
                return ResourceManager.GetString("PODate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Detail.
        /// </summary>
        public static string PODetail {
            get {
                return ResourceManager.GetString("PODetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Detail ID.
        /// </summary>
        public static string PODetailID {
            get {
                return ResourceManager.GetString("PODetailID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Detail Reason Codes.
        /// </summary>
        public static string PODetailReasonCodes {
            get {
                return ResourceManager.GetString("PODetailReasonCodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Detail Report.
        /// </summary>
        public static string PODetailReport_tooltip {
            get {
                return ResourceManager.GetString("PODetailReport_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Detail Reports.
        /// </summary>
        public static string PODetailReports {
            get {
                return ResourceManager.GetString("PODetailReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Error.
        /// </summary>
        public static string POError_tooltip {
            get {
                return ResourceManager.GetString("POError_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO History.
        /// </summary>
        public static string POHistory {
            get {
                return ResourceManager.GetString("POHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Items.
        /// </summary>
        public static string POItems {
            get {
                return ResourceManager.GetString("POItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do POLISH.
        /// </summary>
        public static string POLISH {
            get {
                return ResourceManager.GetString("POLISH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO No.
        /// </summary>
        public static string PONo {
            get {
                return ResourceManager.GetString("PONo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Notes.
        /// </summary>
        public static string PONotes {
            get {
                return ResourceManager.GetString("PONotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Num.
        /// </summary>
        public static string PONum {
            get {
                return ResourceManager.GetString("PONum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Number.
        /// </summary>
        public static string PONumber {
            get {
                return ResourceManager.GetString("PONumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Number Prefix.
        /// </summary>
        public static string PONumberPrefix {
            get {
                return ResourceManager.GetString("PONumberPrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Ordered.
        /// </summary>
        public static string POOrdered_tooltip {
            get {
                return ResourceManager.GetString("POOrdered_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Partial.
        /// </summary>
        public static string POPartial_tooltip {
            get {
                return ResourceManager.GetString("POPartial_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Printer.
        /// </summary>
        public static string POPrinter {
            get {
                return ResourceManager.GetString("POPrinter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Property Page.
        /// </summary>
        public static string POPropertyPage {
            get {
                return ResourceManager.GetString("POPropertyPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Quantity.
        /// </summary>
        public static string POQuantity {
            get {
                return ResourceManager.GetString("POQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Quote.
        /// </summary>
        public static string POQuote_tooltip {
            get {
                return ResourceManager.GetString("POQuote_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Rejected.
        /// </summary>
        public static string PORejected_tooltip {
            get {
                return ResourceManager.GetString("PORejected_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Reports.
        /// </summary>
        public static string POReports {
            get {
                return ResourceManager.GetString("POReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Requested.
        /// </summary>
        public static string PORequested_tooltip {
            get {
                return ResourceManager.GetString("PORequested_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Requestor ID.
        /// </summary>
        public static string PORequestorID {
            get {
                return ResourceManager.GetString("PORequestorID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Seq.
        /// </summary>
        public static string POSeq {
            get {
                return ResourceManager.GetString("POSeq", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Sequence.
        /// </summary>
        public static string POSequence {
            get {
                return ResourceManager.GetString("POSequence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Status.
        /// </summary>
        public static string POStatus {
            get {
                return ResourceManager.GetString("POStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Status No.
        /// </summary>
        public static string POStatusNo {
            get {
                return ResourceManager.GetString("POStatusNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Post data to PrireZa database.
        /// </summary>
        public static string PostdatatoPrirezadatabase {
            get {
                return ResourceManager.GetString("PostdatatoPrirezadatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Post Measurement.
        /// </summary>
        public static string PostMeasurement {
            get {
                return ResourceManager.GetString("PostMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Type.
        /// </summary>
        public static string POType {
            get {
                return ResourceManager.GetString("POType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do PO Type Desc.
        /// </summary>
        public static string POTypeDescription {
            get {
                return ResourceManager.GetString("POTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Precedence.
        /// </summary>
        public static string Precedence {
            get {
                return ResourceManager.GetString("Precedence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Predefined.
        /// </summary>
        public static string Predefined {
            get {
                return ResourceManager.GetString("Predefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Preferences.
        /// </summary>
        public static string Preferences_tooltip {
            get {
                return ResourceManager.GetString("Preferences_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Preferred / Default Supplier Options.
        /// </summary>
        public static string PreferredDefaultSupplierOptions {
            get {
                return ResourceManager.GetString("PreferredDefaultSupplierOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Default.
        /// </summary>
        public static string PreferredSupplier {
            get {
                return ResourceManager.GetString("PreferredSupplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Prefix.
        /// </summary>
        public static string Prefix {
            get {
                return ResourceManager.GetString("Prefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pre-Measurement.
        /// </summary>
        public static string PreMeasurement {
            get {
                return ResourceManager.GetString("PreMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Preview.
        /// </summary>
        public static string Preview {
            get {
                return ResourceManager.GetString("Preview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Preview.
        /// </summary>
        public static string Preview_tooltip {
            get {
                return ResourceManager.GetString("Preview_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Preview Dashboard.
        /// </summary>
        public static string PreviewDashboard_tooltip {
            get {
                return ResourceManager.GetString("PreviewDashboard_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Preview Report.
        /// </summary>
        public static string PreviewReport {
            get {
                return ResourceManager.GetString("PreviewReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Show Preview Report.
        /// </summary>
        public static string PreviewReport_tooltip {
            get {
                return ResourceManager.GetString("PreviewReport_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Previous.
        /// </summary>
        public static string Previous {
            get {
                return ResourceManager.GetString("Previous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Go to Previous record.
        /// </summary>
        public static string Previous_tooltip {
            get {
                return ResourceManager.GetString("Previous_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Previous History.
        /// </summary>
        public static string PreviousHistory {
            get {
                return ResourceManager.GetString("PreviousHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Previous Usage.
        /// </summary>
        public static string PreviousUsage {
            get {
                return ResourceManager.GetString("PreviousUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Price.
        /// </summary>
        public static string Price {
            get {
                return ResourceManager.GetString("Price", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Price Break.
        /// </summary>
        public static string PriceBreak {
            get {
                return ResourceManager.GetString("PriceBreak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Price Change.
        /// </summary>
        public static string PriceChange {
            get {
                return ResourceManager.GetString("PriceChange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Price Expiration.
        /// </summary>
        public static string PriceExpiration {
            get {
                return ResourceManager.GetString("PriceExpiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Price Type.
        /// </summary>
        public static string PriceType {
            get {
                return ResourceManager.GetString("PriceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Primary.
        /// </summary>
        public static string Primary {
            get {
                return ResourceManager.GetString("Primary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Primary Bin.
        /// </summary>
        public static string PrimaryBin {
            get {
                return ResourceManager.GetString("PrimaryBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Primary Crib.
        /// </summary>
        public static string PrimaryCrib {
            get {
                return ResourceManager.GetString("PrimaryCrib", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Primary Crib &amp; Bin.
        /// </summary>
        public static string PrimaryCribBin {
            get {
                return ResourceManager.GetString("PrimaryCribBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Primary Crib.
        /// </summary>
        public static string PrimaryCribShort {
            get {
                return ResourceManager.GetString("PrimaryCribShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Primary Item#.
        /// </summary>
        public static string PrimaryItemNumber {
            get {
                return ResourceManager.GetString("PrimaryItemNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Primary Supplier.
        /// </summary>
        public static string PrimarySupplier {
            get {
                return ResourceManager.GetString("PrimarySupplier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Primary Supplier Blanket.
        /// </summary>
        public static string PrimarySupplierBlanket {
            get {
                return ResourceManager.GetString("PrimarySupplierBlanket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Primary Vendor Case Size.
        /// </summary>
        public static string PrimaryVendorCaseSize {
            get {
                return ResourceManager.GetString("PrimaryVendorCaseSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print.
        /// </summary>
        public static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Kit Netting Report.
        /// </summary>
        public static string Print_Kit_Netting_Report {
            get {
                return ResourceManager.GetString("Print_Kit_Netting_Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Kit Setup Report.
        /// </summary>
        public static string Print_Kit_Setup_Report {
            get {
                return ResourceManager.GetString("Print_Kit_Setup_Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print.
        /// </summary>
        public static string Print_tooltip {
            get {
                return ResourceManager.GetString("Print_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Assm Tran Short Rpt.
        /// </summary>
        public static string PrintAssmTranShortRpt {
            get {
                return ResourceManager.GetString("PrintAssmTranShortRpt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Bin Label Report.
        /// </summary>
        public static string PrintBinLabel {
            get {
                return ResourceManager.GetString("PrintBinLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Codes.
        /// </summary>
        public static string PrintCodes {
            get {
                return ResourceManager.GetString("PrintCodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Count.
        /// </summary>
        public static string PrintCount {
            get {
                return ResourceManager.GetString("PrintCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Options.
        /// </summary>
        public static string PrintOptions {
            get {
                return ResourceManager.GetString("PrintOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Preview Bin Reports.
        /// </summary>
        public static string PrintPreviewBinReports {
            get {
                return ResourceManager.GetString("PrintPreviewBinReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Preview Employee Card Reports.
        /// </summary>
        public static string PrintReviewEmployeeCardReports {
            get {
                return ResourceManager.GetString("PrintReviewEmployeeCardReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Preview Employee Reports.
        /// </summary>
        public static string PrintReviewEmployeeReports {
            get {
                return ResourceManager.GetString("PrintReviewEmployeeReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Preview Transaction Reports.
        /// </summary>
        public static string PrintReviewTransactionReports {
            get {
                return ResourceManager.GetString("PrintReviewTransactionReports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Transfer Report.
        /// </summary>
        public static string PrintTransferReport {
            get {
                return ResourceManager.GetString("PrintTransferReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Print Trans Rpt For Comp Assm Trans.
        /// </summary>
        public static string PrintTransRptForComplAssmTrans {
            get {
                return ResourceManager.GetString("PrintTransRptForComplAssmTrans", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Priority.
        /// </summary>
        public static string Priority {
            get {
                return ResourceManager.GetString("Priority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Process.
        /// </summary>
        public static string Process {
            get {
                return ResourceManager.GetString("Process", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Process.
        /// </summary>
        public static string Process_tooltip {
            get {
                return ResourceManager.GetString("Process_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Processing....
        /// </summary>
        public static string Processing {
            get {
                return ResourceManager.GetString("Processing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Project Calibration Dates.
        /// </summary>
        public static string ProjectCalibrationDates {
            get {
                return ResourceManager.GetString("ProjectCalibrationDates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro-Lock {0} Items.
        /// </summary>
        public static string ProLock_0_Items {
            get {
                return ResourceManager.GetString("ProLock_0_Items", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro Lock - High Security.
        /// </summary>
        public static string ProLockHighSecurity {
            get {
                return ResourceManager.GetString("ProLockHighSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro Lock - Medium Security.
        /// </summary>
        public static string ProLockMedSecurity {
            get {
                return ResourceManager.GetString("ProLockMedSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Promised.
        /// </summary>
        public static string Promised {
            get {
                return ResourceManager.GetString("Promised", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Promised Date.
        /// </summary>
        public static string PromisedDate {
            get {
                return ResourceManager.GetString("PromisedDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Promised Date Revision.
        /// </summary>
        public static string PromisedDateRevision {
            get {
                return ResourceManager.GetString("PromisedDateRevision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Promsied Date.
        /// </summary>
        public static string PromsiedDate {
            get {
                return ResourceManager.GetString("PromsiedDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Properties.
        /// </summary>
        public static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Properties.
        /// </summary>
        public static string Properties_tooltip {
            get {
                return ResourceManager.GetString("Properties_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Properties.
        /// </summary>
        public static string PropertiesToolTip {
            get {
                return ResourceManager.GetString("PropertiesToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Proposed Transfers.
        /// </summary>
        public static string ProposedTransfers {
            get {
                return ResourceManager.GetString("ProposedTransfers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro-Stock {0} Items.
        /// </summary>
        public static string ProStock_0_Items {
            get {
                return ResourceManager.GetString("ProStock_0_Items", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro-Stock Locker.
        /// </summary>
        public static string ProStockLocker {
            get {
                return ResourceManager.GetString("ProStockLocker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro-Stock Locker Sizing.
        /// </summary>
        public static string ProStockLockerSizing {
            get {
                return ResourceManager.GetString("ProStockLockerSizing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro-Stock Options.
        /// </summary>
        public static string ProStockOptions {
            get {
                return ResourceManager.GetString("ProStockOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Proximity-Consecutive Bin Number.
        /// </summary>
        public static string Proximity_ConsecutiveBinNumber {
            get {
                return ResourceManager.GetString("Proximity_ConsecutiveBinNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Bin Size - The size of standard Pro-Locker you would like to configure.
        /// </summary>
        public static string PSBinSize {
            get {
                return ResourceManager.GetString("PSBinSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro-Stock Locker - The size of all lockers within Pro-Stock in width x depth x height. locker size default is = W 18 X D 12 X H 6.25.
        /// </summary>
        public static string PSLockerSize {
            get {
                return ResourceManager.GetString("PSLockerSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro-Stock Maximum Locker Capacity- If the &quot;Estimated Number&quot; of lockers needed, is exceeded, laterals will automatically be split to 11 row lockers and additional items will be placed in the standard lockers.
        /// </summary>
        public static string PSMaxLockerCapacity {
            get {
                return ResourceManager.GetString("PSMaxLockerCapacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Pro-Stock Bin# - The max. Number of pieces that any item that can be place in one locker..
        /// </summary>
        public static string PSPieBin {
            get {
                return ResourceManager.GetString("PSPieBin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase.
        /// </summary>
        public static string Purchase {
            get {
                return ResourceManager.GetString("Purchase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase.
        /// </summary>
        public static string Purchase_tooltip {
            get {
                return ResourceManager.GetString("Purchase_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Address 1.
        /// </summary>
        public static string PurchaseAddress1 {
            get {
                return ResourceManager.GetString("PurchaseAddress1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Address 2.
        /// </summary>
        public static string PurchaseAddress2 {
            get {
                return ResourceManager.GetString("PurchaseAddress2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase City.
        /// </summary>
        public static string PurchaseCity {
            get {
                return ResourceManager.GetString("PurchaseCity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Order.
        /// </summary>
        public static string PurchaseOrder {
            get {
                return ResourceManager.GetString("PurchaseOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Order Detail.
        /// </summary>
        public static string PurchaseOrderDetail {
            get {
                return ResourceManager.GetString("PurchaseOrderDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Order Detaills.
        /// </summary>
        public static string PurchaseOrderDetaills {
            get {
                return ResourceManager.GetString("PurchaseOrderDetaills", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Order Detail Properties.
        /// </summary>
        public static string PurchaseOrderDetailProperties {
            get {
                return ResourceManager.GetString("PurchaseOrderDetailProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Order Details.
        /// </summary>
        public static string PurchaseOrderDetails {
            get {
                return ResourceManager.GetString("PurchaseOrderDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Order Details.
        /// </summary>
        public static string PurchaseOrderDetails_tooltip {
            get {
                return ResourceManager.GetString("PurchaseOrderDetails_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Order Properties.
        /// </summary>
        public static string PurchaseOrderProperties {
            get {
                return ResourceManager.GetString("PurchaseOrderProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Orders.
        /// </summary>
        public static string PurchaseOrders {
            get {
                return ResourceManager.GetString("PurchaseOrders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Orders.
        /// </summary>
        public static string PurchaseOrders_tooltip {
            get {
                return ResourceManager.GetString("PurchaseOrders_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase State.
        /// </summary>
        public static string PurchaseState {
            get {
                return ResourceManager.GetString("PurchaseState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Visible.
        /// </summary>
        public static string PurchaseVisible {
            get {
                return ResourceManager.GetString("PurchaseVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchase Postal Code.
        /// </summary>
        public static string PurchaseZip {
            get {
                return ResourceManager.GetString("PurchaseZip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg znaków podobny do Purchasing.
        /// </summary>
        public static string Purchasing {
            get {
                return ResourceManager.GetString("Purchasing", resourceCulture);
            }
        }
    }
}
