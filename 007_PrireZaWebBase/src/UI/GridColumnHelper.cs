/*
 * Builds DevExpress MVC grid column settings for business object types and picks an editor for
 * each field, such as lookup combo boxes, check boxes, date pickers, spin editors and
 * permission-masked cost columns. The constructor fills a two-level dictionary, object type to
 * property name to Editor, from hard-coded registrations, user field columns and custom field
 * codes. StaticHelper keeps one such instance in CMSession.Global. SetDefaultColumns is the entry
 * point: it resolves the key field, orders and limits the visible columns, asks GetColumn for each
 * column, and caches the finished collection per user and grid name. GetColumn chooses between a
 * hyperlink, the registered Editor's creator and a fallback based on the property type, after
 * GetEditor has refreshed the Editor's field type and localized caption. Static tables also hold
 * per-type sort fields, active-record property names and SQL fragments that select active records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

using DevExpress.Data.Filtering;
using DevExpress.Web;
using DevExpress.Web.Mvc;

using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;

using PrireZa.Web.Base.Session;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Options;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.BOL;
using System.Linq;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data.Query;
using ValviVik.CribMaster.BOL.WxUser;
using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;
using CommonResources;
using System.Web;
using PrireZa.Web.Base.Util.Helper;
using ValviVik.CribMaster.BOL.Managers.Receiving;

namespace PrireZa.Web.Base.UI
{
    /// <summary>
    /// This class provides a zeroed base utility class to provide column editor setup for grids.
    /// </summary>
    public class GridColumnHelper : Dictionary<Type, Dictionary<string, GridColumnHelper.Editor>>
    {
        /// <summary>
        /// Upper limit on how many columns SetDefaultColumns leaves visible when it builds columns
        /// from scratch. A type with 12 positioned columns shows only the first 10, and a type with
        /// 4 shows all 4. Columns past the limit are still added to the grid but hidden, so they
        /// remain reachable through the customization window that SetDefaultColumns turns on.
        /// </summary>
        public const short MAX_COLUMNS = 10;

        // sort fields needing non-default sorts - example:  table.SetDefaultSort<PO>(new string[]{"PODate", "VendorPo", "PONumber", "Type", "POStatusNo"});
        public static Dictionary<Type, string[]> SortColumns = new Dictionary<Type, string[]>() {
                                                                                                   { typeof(PO), new[] { "PODate", "VendorPO", "PONumber", "Type", "POStatusNo" } }
                                                                                               };

        // contains a reference to the field which indicates if the record is active/inactive active record filter
        public static Dictionary<Type, string> IsActiveRecordColumn = new Dictionary<Type, string>() {
                                                                                                   { typeof(EMPLOYEE), "EmployeeInactive"},
                                                                                                   { typeof(INVENTRY), "InactiveItem"},
                                                                                                   { typeof(VENDOR), "VendorInactive"},
                                                                                                   { typeof(User1), "UserInactive"},
                                                                                                   { typeof(User2), "UserInactive"},
                                                                                                   { typeof(User3), "UserInactive"},
                                                                                                   { typeof(User4), "UserInactive"},
                                                                                                   { typeof(User5), "UserInactive"},
                                                                                                   { typeof(User6), "UserInactive"},
                                                                                                   { typeof(STATION), "InactiveItem"},
                                                                                                   { typeof(SiteProfile), "SiteInactive"},
                                                                                                   { typeof(LotNumber), "LotInactive"},
                                                                                                    { typeof(ReservationDetail),"IActiveRecord.IsActiveRecord"}
                                                                                               };
        // contains sql filters to select active records
        public static Dictionary<Type, string> InactiveFilter = new Dictionary<Type, string>() {
                                                                                                { typeof(Request), "(REQSTATUSNO NOT IN (5,6))"},
                                                                                                { typeof(EMPLOYEE), "(EMPLOYEEINACTIVE=0 OR EMPLOYEEINACTIVE IS NULL)"},
                                                                                                { typeof(INVENTRY), "(INACTIVEITEM=0 OR INACTIVEITEM IS NULL)"},
                                                                                                { typeof(Asset), "(ASSETINACTIVE=0 OR ASSETINACTIVE IS NULL)"},
                                                                                                { typeof(VENDOR), "(VENDORINACTIVE=0 OR VENDORINACTIVE IS NULL)"},
                                                                                                { typeof(IUserTableData), "(USERINACTIVE=0 OR USERINACTIVE IS NULL)"},
                                                                                                { typeof(User1), "(USERINACTIVE=0 OR USERINACTIVE IS NULL)"},
                                                                                                { typeof(User2), "(USERINACTIVE=0 OR USERINACTIVE IS NULL)"},
                                                                                                { typeof(User3), "(USERINACTIVE=0 OR USERINACTIVE IS NULL)"},
                                                                                                { typeof(User4), "(USERINACTIVE=0 OR USERINACTIVE IS NULL)"},
                                                                                                { typeof(User5), "(USERINACTIVE=0 OR USERINACTIVE IS NULL)"},
                                                                                                { typeof(User6), "(USERINACTIVE=0 OR USERINACTIVE IS NULL)"},
                                                                                                { typeof(WODef), "(WODEFINACTIVE=0 OR WODEFINACTIVE IS NULL)"},
                                                                                                { typeof(Task), "(TASKINACTIVE=0 OR TASKINACTIVE IS NULL)"},
                                                                                                { typeof(WODefSchedule), "(WODEFSCHEDULEINACTIVE=0 OR WODEFSCHEDULEINACTIVE IS NULL)"},
                                                                                                { typeof(SiteProfile), "(SITEINACTIVE=0 OR SITEINACTIVE IS NULL)"},
                                                                                                { typeof(LotNumber),"(LotInactive=0 OR LotInactive IS NULL)"},
                                                                                                { typeof(Reports),"(REPORTINACTIVE=0 OR REPORTINACTIVE IS NULL)"}
                                                                                              };

        /// <summary>
        /// Filled on the first call to GetTimeZoneList and reused afterwards. Because the field is
        /// static, every user and every grid in the process share the same list, and only setting
        /// it back to null makes the next call rebuild it.
        /// </summary>
        public static List<string> _timeZoneList;
        /// <summary>
        /// Filled on the first call to GetLanguageList and shared process-wide in the same way as
        /// the time zone list. Languages that appear in the bin folder after the first call are not
        /// picked up until this field is reset to null.
        /// </summary>
        public static List<CultureInfo> _languageList;

        /// <summary>
        /// Gets the cached grid columns.
        /// </summary>
        /// <value>
        /// The cached grid columns.
        /// </value>
        private static Dictionary<string, MVCxGridViewColumnCollection> CachedGridColumns
        {
            // Lazily creates the cache. The session key is the current user id followed by a fixed
            // suffix, so each user gets a separate dictionary of column collections keyed by grid
            // name. The first read for a user stores an empty dictionary, so callers never receive
            // null as long as the entry is not replaced by something of another type.
            get
            {
                if (CMSession.Global[ContextHelper.UserID + "GridColumnHelper_CachedGridColumns"] == null)
                    CMSession.Global[ContextHelper.UserID + "GridColumnHelper_CachedGridColumns"] = new Dictionary<string, MVCxGridViewColumnCollection>();
                // The value is read back from the session instead of returning a local variable.
                // The as cast yields null if an object of another type was ever stored under the
                // same key.
                return CMSession.Global[ContextHelper.UserID + "GridColumnHelper_CachedGridColumns"] as Dictionary<string, MVCxGridViewColumnCollection>;
            }
        }

        /// <summary>
        /// Gets the cached integrity rules.
        /// </summary>
        /// <value>
        /// The cached integrity rules.
        /// </value>
        private static Dictionary<Type, List<ReferentialIntegrityRule>> CachedIntegrityRules
        {
            // Uses the same per-user session pattern as CachedGridColumns. It maps each object
            // type to its foreign key rules, so GetColumn asks ReferentialIntegrityRules only once
            // per type for each user.
            get
            {
                if (CMSession.Global[ContextHelper.UserID + "GridColumnHelper_CachedIntegrityRules"] == null)
                    CMSession.Global[ContextHelper.UserID + "GridColumnHelper_CachedIntegrityRules"] = new Dictionary<Type, List<ReferentialIntegrityRule>>();
                return CMSession.Global[ContextHelper.UserID + "GridColumnHelper_CachedIntegrityRules"] as Dictionary<Type, List<ReferentialIntegrityRule>>;
            }
        }

        /// <summary>
        /// Static helper instance.
        /// </summary>
        /// <value>
        /// The static helper.
        /// </value>
        public static GridColumnHelper StaticHelper
        {
            // Unlike the two caches above, this key carries no user id. The first read runs the
            // whole constructor, including the custom field queries, and every later read of this
            // session store gets that same instance and its Editor objects. GetEditor writes
            // FieldType and DisplayName into those stored Editors, so each lookup overwrites the
            // values left by the one before.
            get
            {
                if (CMSession.Global["GridColumnHelper_StaticHelper"] == null)
                    CMSession.Global["GridColumnHelper_StaticHelper"] = new GridColumnHelper();
                return CMSession.Global["GridColumnHelper_StaticHelper"] as GridColumnHelper;

            }
        }

        #region Constructors
        /// <summary>
        /// Creates a clean base instance of this class.
        /// </summary>
        public GridColumnHelper()
        {
            // Registrations run in order, and Add keeps the first Editor registered for a given
            // type and property. A later Add for the same pair, including those made by the custom
            // field loops at the end, returns the existing Editor and leaves its list type and
            // creator unchanged. Overloads given only a list type get GetDefaultLookupEditor as
            // their creator, and those given a delegate use that delegate to build the column.
            Add(typeof(ActionCode), "IssueOption", typeof(ActionCodeIssueOptionList));
            Add(typeof(ActionCode), "OvrOrderOption", typeof(ReservationOrderOptionList));
            // When a business object type is given as the list type together with
            // GetPopupGridEdit, the column becomes a plain text box column. The object type is
            // still stored in the Editor, and its name is passed upper-cased to the static
            // GetPopupGridEdit overload.
            Add(typeof(AltVendor), "VendorNumber", typeof(VENDOR), GetPopupGridEdit);
            Add(typeof(AltVendor), "ItemNumber", typeof(INVENTRY), GetPopupGridEdit);
            // Each lambda captures the permission name and the display format. Users who hold the
            // permission get a numeric editor that shows currency with two decimals (c2). Other
            // users get a masked, read-only column with no filter cell. The same pattern repeats
            // for the cost and break quantity fields that follow.
            Add(typeof(AltVendor), "Cost", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "Cost1", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "Cost2", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "Cost3", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "Cost4", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "Cost5", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "Cost6", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "BreakQuantity1", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "BreakQuantity2", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "BreakQuantity3", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "BreakQuantity4", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "BreakQuantity5", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AltVendor), "BreakQuantity6", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            // GetNullableBoolCheckEdit suits bool and bool? properties. GetNullableCheckEdit<byte>
            // on the next lines maps checked and unchecked to the byte values 1 and 0 and makes
            // the column read-only.
            Add(typeof(AltVendor), "IsPrimaryVendor", GetNullableBoolCheckEdit);
            Add(typeof(AltVendor), "SalesTaxable", GetNullableCheckEdit<byte>);
            Add(typeof(AltVendor), "AutoPurchase", GetNullableCheckEdit<byte>);
            Add(typeof(AltVendor), "AllowAsSubstitute", GetNullableCheckEdit<byte>);
            // Registers a popup editor for each user table that is in use and marked as a table
            // entry, under this type's user field prefix. See AddUserFieldColumns for how the
            // field name is formed.
            AddUserFieldColumns(typeof(Asset));
            Add(typeof(AVendor), "Freight", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AVendor), "OrderTotal", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AVendor), "OrderWithTax", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AVendor), "SalesTax", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AVendor), "OrderMax", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(AVendor), "MinAmount", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(BatchLog), "BatchEmployee", typeof(EMPLOYEE), GetPopupGridEdit);
            Add(typeof(BatchLog), "BatchIssuedTo", typeof(EMPLOYEE), GetPopupGridEdit);
            Add(typeof(BatchLog), "BatchHomeCrib", typeof(Crib), GetPopupGridEdit);
            Add(typeof(BatchLog), "BatchStatusCode", typeof(BatchStatusCodeList));
            // GetLongDateTimeEditor displays and edits with the general date and long time pattern
            // G. The GetShortDateTimeEditor used elsewhere uses the short date pattern d, so those
            // columns show no time part.
            Add(typeof(BatchLog), "BatchStatusDate", GetLongDateTimeEditor);
            Add(typeof(BatchLog), "BatchTransDate", GetLongDateTimeEditor);
            AddUserFieldColumns(typeof(BatchLog));
            Add(typeof(BINFIFO), "BinFIFOType", typeof(BinFIFOTypeList));
            Add(typeof(BINFIFO), "BinFIFODate", GetLongDateTimeEditor);
            Add(typeof(CHECKOUT), "ItemType", typeof(ItemTypeList));
            // The type argument follows the storage type of the property: int here and byte for
            // CheckoutFODControl. Convert.ChangeType then produces 1 and 0 of exactly that type
            // for the checked and unchecked values.
            Add(typeof(CHECKOUT), "Serialized", this.GetNullableCheckEdit<int>);
            Add(typeof(CHECKOUT), "CheckoutFODControl", this.GetNullableCheckEdit<byte>);
            Add(typeof(CHECKOUT), "DateIssued", GetLongDateTimeEditor);
            Add(typeof(CHECKOUT), "DATEDUE", GetLongDateTimeEditor);
            Add(typeof(CommonItemAttributeValue), "AttributeTypeNo", typeof(AttributeTypeList));
            // Uses a numeric editor without a permission check, so every user sees the rate as
            // two-decimal currency. Decimal properties get a floating-point spin editor once
            // GetEditor has filled in FieldType.
            Add(typeof(CraftCode), "CraftHourlyRate", (x) => GetNumericEditor(x, "c2"));
            Add(typeof(Crib), "CribType", typeof(CribTypeList));
            Add(typeof(Crib), "SiteID", GetSiteProfileLookupEditor);
            Add(typeof(EachOrderData), "StationAutoPurchase", GetNullableBoolCheckEdit);
            Add(typeof(EachOrderData), "OrderQuantity", GetSpinEditorRepositoryItem);
            Add(typeof(EachOrderData), "Consignment", GetNullableBoolCheckEdit);
            Add(typeof(EachOrderData), "ItemType", typeof(ItemTypeList));
            // ThisCost is shown with four decimals (c4) and Cost on the next line with two (c2).
            // Both are guarded by the same Inventory:Cost Information permission.
            Add(typeof(EachOrderData), "ThisCost", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c4"));
            Add(typeof(EachOrderData), "Cost", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            // The badge number is masked only when the global HideBadgeNumber option is on and the
            // user lacks Misc:Security. When the option is off, the lambda returns null,
            // GetCustomEditor passes that null on, and GetColumn builds the column from its
            // type-based rules instead.
            Add(typeof(EMPLOYEE), "BadgeNumber", (x) => { return GlobalSettingsCache.Get("Options", "HideBadgeNumber", false) ? GetPermissionProtectedEditor(x, "Misc:Security") : null; });
            Add(typeof(EMPLOYEE), "EmployeeAccessLevel", typeof(EmployeeAccessLevelList));
            Add(typeof(EMPLOYEE), "EmployeeFODControl", typeof(EmployeeFODControlList));
            Add(typeof(EMPLOYEE), "EmployeeInactive", this.GetNullableCheckEdit<byte>);
            // The stored value is a culture name string, chosen from the languages found by
            // GetLanguageList.
            Add(typeof(EMPLOYEE), "DefaultLocale", (x) => GetLanguageLookupEditor(x));
            Add(typeof(EMPLOYEE), "LoginDisabled", GetNullableBoolCheckEdit);
            Add(typeof(EMPLOYEE), "GroupAccount", GetNullableBoolCheckEdit);
            // A self-reference: the EMPLOYEE column Supervisor uses EMPLOYEE as its own list type.
            Add(typeof(EMPLOYEE), "Supervisor", typeof(EMPLOYEE), GetPopupGridEdit);
            Add(typeof(EMPLOYEE), "WeekToDate", (x) => GetNumericEditor(x, "c2"));
            Add(typeof(EMPLOYEE), "MonthToDate", (x) => GetNumericEditor(x, "c2"));
            Add(typeof(EMPLOYEE), "YearToDate", (x) => GetNumericEditor(x, "c2"));
            AddUserFieldColumns(typeof(EMPLOYEE));
            Add(typeof(EventLog), "EventLogDate", GetLongDateTimeEditor);
            Add(typeof(EventLog), "EventLogType", typeof(EventLogTypeList));
            Add(typeof(INVENTRY), "AccessCode", typeof(AccessCodeList));
            Add(typeof(InKits), "Serialized", this.GetNullableCheckEdit<int>);
            Add(typeof(INVENTRY), "CycleCountClassNo", typeof(CycleCountClassList));
            Add(typeof(INVENTRY), "InactiveItem", GetNullableBoolCheckEdit);
            Add(typeof(INVENTRY), "ItemClass", typeof(ItemClassList));
            Add(typeof(INVENTRY), "ItemType", typeof(ItemTypeList));
            Add(typeof(INVENTRY), "ItemStatusCode", typeof(ItemStatusList));
            // Builds the normal PriceTypeList lookup and then makes it read-only for users without
            // Inventory:Cost Information. Unlike the cost columns, the value itself stays visible
            // to those users.
            Add(typeof(INVENTRY), "PriceType", typeof(PriceTypeList), (arg) =>
                                                    {
                                                        var column = GetDefaultLookupEditor(arg);
                                                        // The permission is checked each time the lambda
                                                        // runs, that is, on every GetColumn call through
                                                        // Editor.GetCustomEditor, not once when the
                                                        // registration is made.
                                                        if (!SecurityManager.Global.CurrentUserHasAccessTo("Inventory:Cost Information")) column.ReadOnly = true;
                                                        return column;
                                                    });
            Add(typeof(INVENTRY), "Serialized", this.GetNullableCheckEdit<int>);

            //cost fields should be permission protected
            Add(typeof(INVENTRY), "Price", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c4"));
            // GetIntegerMappedCheckEdit<byte> maps 1 and 0 the same way GetNullableCheckEdit<byte>
            // does, but it leaves the column editable.
            Add(typeof(ITEMCLASS), "ItemRestrictionOption", GetIntegerMappedCheckEdit<byte>);
            Add(typeof(ItemInventory), "Serialized", this.GetNullableCheckEdit<int>);
            Add(typeof(ItemInventory), "ItemType", typeof(ItemTypeList));
            Add(typeof(ItemInventory), "BinCount", GetSpinEditorRepositoryItem);
            Add(typeof(ItemInventory), "DateCounted", GetShortDateTimeEditor);
            Add(typeof(ItemInventory), "DateLastCount", GetShortDateTimeEditor);
            Add(typeof(ItemInventory), "DateDue", GetShortDateTimeEditor);
            Add(typeof(ItemInventory), "DateRequested", GetShortDateTimeEditor);
            Add(typeof(ItemRelationship), "Predefined", GetNullableBoolCheckEdit);
            Add(typeof(ItemRelationship), "RelationshipTypeId", typeof(RelationshipTypeList));
            Add(typeof(ItemRelationship), "RelatedQuantity", GetSpinEditorRepositoryItem);
            Add(typeof(ItemRelationship), "RelatedItemNumber", typeof(INVENTRY), GetPopupGridEdit);
            Add(typeof(ItemRelationship), "UsageType", typeof(UsageTypeList));
            Add(typeof(ItemSerial), "ItemType", typeof(ItemTypeList));
            Add(typeof(ItemSerial), "Status", typeof(SerialStatusList));
            // An explicit null display text overrides GetDefaultLookupEditor's rule of showing the
            // first list entry for empty values. The resource text is used with its angle brackets
            // removed, so a text written as <x> appears as x.
            Add(typeof(ItemSerial), "AssemblyStatus", typeof(AssemblyStatusList), arg => GetDefaultLookupEditor(arg, ValviVik.CribMaster.BOL.Properties.Resources.IDS_UNKNOWN.Replace("<", "").Replace(">", "")));
            Add(typeof(ItemSerial), "DateLastIssue", GetShortDateTimeEditor);
            Add(typeof(ItemSerial), "DateLastCount", GetShortDateTimeEditor);
            Add(typeof(ItemSerial), "StatusDate", GetShortDateTimeEditor);

            Add(typeof(GaugeCertify), "DateRecorded", GetShortDateTimeEditor);
            Add(typeof(GaugeCertify), "CertifyDate", GetShortDateTimeEditor);
            Add(typeof(KIT), "ItemNumber", typeof(INVENTRY), GetPopupGridEdit);
            Add(typeof(KIT), "ItemType", typeof(ItemTypeList));
            Add(typeof(KIT), "Serialized", this.GetNullableCheckEdit<int>);
            Add(typeof(License), "CheckInTime", GetLongDateTimeEditor);
            Add(typeof(License), "LicenseType", typeof(LicenseTypeList));
            Add(typeof(License), "RefreshTime", GetLongDateTimeEditor);
            Add(typeof(LoginHistory), "LoginEventType", typeof(LoginEventTypeList));
            Add(typeof(LoginHistory), "LoginEventType", GetLongDateTimeEditor);
            Add(typeof(LotNumber), "ItemType", typeof(ItemTypeList));
            Add(typeof(LotNumber), "LotInactive", GetNullableBoolCheckEdit);
            Add(typeof(NetStatX), "LogTime", GetLongDateTimeEditor);
            Add(typeof(NetStatX), "LastSyncDate", GetLongDateTimeEditor);

            Add(typeof(OptionValue), "IsOverride", GetNullableBoolCheckEdit);
            Add(typeof(OptionValue), "Locked", GetNullableBoolCheckEdit);


            Add(typeof(PendingOrder), "SuggestedQuantity", GetSpinEditorRepositoryItem);
            Add(typeof(PendingOrder), "Cost", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c4"));
            // DistCost is guarded by Misc:Distributor Cost. This permission is separate from the
            // one that guards the other PendingOrder cost columns.
            Add(typeof(PendingOrder), "DistCost", (x) => GetProtectedCostEditor(x, "Misc:Distributor Cost", "c4"));
            Add(typeof(PendingOrder), "TotalSuggestedCost", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(PendingOrder), "PendingOrderType", typeof(PendingOrderTypeList));
            Add(typeof(PO), "POStatusNo", typeof(POStatusList));
            Add(typeof(PO), "Type", typeof(POTypeList));
            Add(typeof(PO), "PODate", GetShortDateTimeEditor);
            Add(typeof(PO), "POStatusDate", GetShortDateTimeEditor);
            Add(typeof(PODETAIL), "Cost", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c4"));
            // The user field columns are registered before the date editors of PODETAIL. Order
            // matters only where names overlap, because the first registration for a property
            // wins.
            AddUserFieldColumns(typeof(PODETAIL));
            Add(typeof(PODETAIL), "DateOrdered", GetShortDateTimeEditor);
            Add(typeof(PODETAIL), "Received", GetShortDateTimeEditor);
            Add(typeof(PODETAIL), "ToInspectionDate", GetShortDateTimeEditor);
            Add(typeof(PODETAIL), "RequiredDate", GetShortDateTimeEditor);
            Add(typeof(PODETAIL), "PromisedDate", GetShortDateTimeEditor);
            Add(typeof(ReasonCode), "MachineStatus", typeof(WOReasonCodeStatusList));
            Add(typeof(ReceiveOneItem), "Cost", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c4"));
            AddUserFieldColumns(typeof(ReceiveOneItem));
            Add(typeof(ReceiveOneItem), "DateOrdered", GetShortDateTimeEditor);
            Add(typeof(ReceiveOneItem), "Received", GetShortDateTimeEditor);
            Add(typeof(ReceiveOneItem), "ToInspectionDate", GetShortDateTimeEditor);
            Add(typeof(ReceiveOneItem), "RequiredDate", GetShortDateTimeEditor);
            Add(typeof(ReceiveOneItem), "PromisedDate", GetShortDateTimeEditor);

            Add(typeof(RecoveryBill), "RecBillStatusNo", typeof(RecoveryBillStatusList));
            Add(typeof(Reports), "ReportAutoSelect", GetNullableBoolCheckEdit);
            Add(typeof(Reports), "ReportDisableSort", GetNullableBoolCheckEdit);
            Add(typeof(Reports), "ReportSectionId", typeof(ReportSectionList));
            Add(typeof(ReportSchedule), "ServerPrint", GetNullableBoolCheckEdit);
            Add(typeof(ReportSchedule), "NextExecuteDate", GetLongDateTimeEditor);
            Add(typeof(ReportSchedule), "LastExecuteDate", GetLongDateTimeEditor);
            Add(typeof(Reservation), "ReservationStatus", typeof(ReservationStatusList));
            Add(typeof(Reservation), "ReservationType", typeof(ReservationTypeList));
            AddUserFieldColumns(typeof(Reservation));
            Add(typeof(Reservation), "DateCreated", GetLongDateTimeEditor);
            Add(typeof(Reservation), "DateRequired", GetLongDateTimeEditor);
            Add(typeof(ReservationDetail), "ReservationDetailStatus", typeof(ReservationDetailStatusList));
            Add(typeof(ReservationHistory), "ReservationStatusNo", typeof(ReservationStatusList));
            Add(typeof(SerialStatusHistory), "Status", typeof(SerialStatusList));
            Add(typeof(SerialStatusHistory), "StatusDate", GetLongDateTimeEditor);
            Add(typeof(SiteProfile), "SiteDefaultLocale", (x) => GetLanguageLookupEditor(x));
            Add(typeof(SiteProfile), "SiteInactive", GetNullableBoolCheckEdit);
            // GetTimeZoneEditor fills a combo box with system time zone id strings, and the chosen
            // id string is the value stored.
            Add(typeof(SiteProfile), "SiteTimeZoneID", (x) => GetTimeZoneEditor(x));
            Add(typeof(STATION), "BinType", typeof(BinTypeList));
            Add(typeof(STATION), "PriceType", typeof(PriceTypeList));
            Add(typeof(STATION), "AutoDelete", GetNullableBoolCheckEdit);
            // Consignment, CountType and Serialized on STATION map to int 1 and 0 and stay
            // editable. Serialized on the other types uses the read-only
            // GetNullableCheckEdit<int>.
            Add(typeof(STATION), "Consignment", GetIntegerMappedCheckEdit<int>);
            Add(typeof(STATION), "CountType", GetIntegerMappedCheckEdit<int>);
            Add(typeof(STATION), "StationAutoPurchase", GetNullableBoolCheckEdit);
            Add(typeof(STATION), "IsSurplus", GetNullableBoolCheckEdit);
            Add(typeof(STATION), "FIFOTrackingOption", GetIntegerMappedCheckEdit<byte>);
            Add(typeof(STATION), "OverrideIssuePrice", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c2"));
            Add(typeof(STATION), "ItemType", typeof(ItemTypeList));
            Add(typeof(STATION), "InactiveItem", GetNullableBoolCheckEdit);
            Add(typeof(STATION), "Serialized", GetIntegerMappedCheckEdit<int>);
            Add(typeof(STATION), "StopOrdering", GetNullableBoolCheckEdit);
            Add(typeof(STATION), "StopIssue", GetNullableBoolCheckEdit);
            Add(typeof(TableAuditHistory), "AuditDate", GetLongDateTimeEditor);
            Add(typeof(TRANS), "Cost", (x) => GetProtectedCostEditor(x, "Inventory:Cost Information", "c4"));
            Add(typeof(TRANS), "Transdate", GetLongDateTimeEditor);
            Add(typeof(Transfers), "Serialized", this.GetNullableCheckEdit<int>);
            Add(typeof(Transfers), "DateOrdered", GetLongDateTimeEditor);
            Add(typeof(Transfers), "TransferStatus", typeof(TransferStatusList));
            Add(typeof(Transfers), "ItemType", typeof(ItemTypeList));
            Add(typeof(Transfers), "DateInitiated", GetLongDateTimeEditor);
            Add(typeof(VSecAuditHistory), "SecAuditDate", GetLongDateTimeEditor);
            Add(typeof(WO), "DateCreated", GetLongDateTimeEditor);
            Add(typeof(WO), "DateAssigned", GetLongDateTimeEditor);
            Add(typeof(WO), "DateDue", GetLongDateTimeEditor);
            Add(typeof(WO), "DateClosed", GetLongDateTimeEditor);
            Add(typeof(WO), "WOStatusNo", typeof(WOStatusList));
            Add(typeof(WO), "WOTypeNo", typeof(WOTypeList));
            AddUserFieldColumns(typeof(WO));
            Add(typeof(WODef), "WOTypeNo", typeof(WOTypeList));
            Add(typeof(WODef), "WOStatusNo", typeof(WOStatusList));
            AddUserFieldColumns(typeof(WODef));
            Add(typeof(WODefSchedule), "Priority", typeof(WODefSchedulePriorityList));
            Add(typeof(WODefSchedule), "IntervalType", typeof(IntervalTypeList));
            Add(typeof(WODefSchedule), "ReasonCode", typeof(ReasonCode), GetPopupGridEdit);
            Add(typeof(WOLabor), "WOLaborEmployeeID", typeof(EMPLOYEE), GetPopupGridEdit);
            Add(typeof(WOLabor), "WOLaborStartTime", GetLongDateTimeEditor);
            Add(typeof(WOLabor), "WOLaborEndTime", GetLongDateTimeEditor);
            Add(typeof(WOLocationHistory), "WOLocationId", typeof(WOLocation), GetPopupGridEdit);
            Add(typeof(WOLocationHistory), "WOLocationStartTime", GetLongDateTimeEditor);
            Add(typeof(WOLocationHistory), "WOLocationEndTime", GetLongDateTimeEditor);
            Add(typeof(WOStatusHistory), "WOStatusDate", GetLongDateTimeEditor);
            Add(typeof(WOStatusHistory), "WOStatusNo", typeof(WOStatusList));
            Add(typeof(WOTask), "WOTaskComplete", GetNullableBoolCheckEdit);
            Add(typeof(WOTaskItem), "WOTIComplete", GetNullableBoolCheckEdit);
            Add(typeof(WOTaskItem), "TaskQuantity", GetSpinEditorRepositoryItem);
            Add(typeof(WOTaskItem), "ItemNumber", typeof(INVENTRY), GetPopupGridEdit);
            Add(typeof(WOTaskItem), "TaskActionCode", typeof(ActionCode), GetPopupGridEdit);
            Add(typeof(WOTaskItem), "ActualActionCode", typeof(ActionCode), GetPopupGridEdit);
            Add(typeof(WOTaskItem), "WOTIStatusDate", GetShortDateTimeEditor);

            // Handles custom field codes that draw their values from another table, and gives each
            // one a popup editor. Codes are left out when they have no source table, a source
            // table whose name begins with UDT, or a joined table. Both the base table and the
            // source table must resolve to entity types, otherwise the code is skipped without
            // notice.
            foreach (var code in ContextHelper.CustomFieldManager.GetCustomFieldCodes(dd => !string.IsNullOrEmpty(dd.DataSrcTable) && !dd.DataSrcTable.StartsWith("UDT") && string.IsNullOrEmpty(dd.JoinedTable)))
            {
                var ccf = code;

                Type boType = DataHelper.Global.GetEntityType(ccf.BaseTable);
                Type listType = DataHelper.Global.GetEntityType(ccf.DataSrcTable);

                if (boType != null && listType != null)
                {
                    Add(boType, ccf.ColumnName, listType, GetPopupGridEdit);
                }
            }

            // Handles custom fields with neither a data source nor a joined table, and picks an
            // editor from the data type: Date gets the short date editor and Number gets the spin
            // editor. Every other data type gets no registration here, so GetColumn falls back to
            // its type-based rules for it.
            foreach (var code in ContextHelper.CustomFieldManager.GetCustomFieldCodes(dd => string.IsNullOrEmpty(dd.DataSrcTable) && string.IsNullOrEmpty(dd.JoinedTable)))
            {
                var ccf = code;
                Type boType = DataHelper.Global.GetEntityType(ccf.BaseTable);
                if (boType == null)
                    continue;
                if (ccf.DataType == DataDictionary.CustomFieldDataType.Date)
                {
                    // Base tables whose type cannot be resolved are skipped above.
                    Add(boType, ccf.ColumnName, GetShortDateTimeEditor);
                }
                else if (ccf.DataType == DataDictionary.CustomFieldDataType.Number)
                {
                    Add(boType, ccf.ColumnName, GetSpinEditorRepositoryItem);
                }
            }
        }
        #endregion

        // manage the column adding process
        #region Methods
        /// <summary>
        /// This method defines the default columns for all of our grids.
        /// It looks at all of our standard base class columns and adds them to the settings with some hard typed formatting
        /// controls.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="listType">Type of the list.</param>
        /// <param name="showHyperLink">if set to <c>true</c> [show hyper link].</param>
        /// <param name="showChildHyperLink">if set to <c>true</c> [show child hyper link].</param>
        /// <param name="applyFieldDisplayWidth">if set to <c>true</c> [apply field display width].</param>
        /// <param name="UseCache">if set to <c>true</c> the cached columns are used when available.</param>
        public static void SetDefaultColumns(GridViewSettings settings, Type listType, bool showHyperLink = true, bool showChildHyperLink = true, bool applyFieldDisplayWidth = false, bool UseCache = true)
        {
            
            #region Column Settings building

            // Records the list type's full name in the grid attribute ModelType. The customization
            // window is turned on so that users can bring back the columns that the visibility
            // limit further down hides.
            settings.Attributes["ModelType"] = listType.FullName.ToString();
            settings.SettingsBehavior.EnableCustomizationWindow = true;
          
            //setup your primary key, if no Primary Key has been setup - we will assume "Id".
            string PrimaryKeyName=null;
            // Key resolution runs only when the caller has not set KeyFieldName. A failure in
            // GetPrimaryKey is swallowed and leaves PrimaryKeyName null, in which case the key is
            // picked later from the columns.
            if (string.IsNullOrEmpty(settings.KeyFieldName))
            {
                try // this method can throw an exception if the method called does not have primary key setup
                {
                    PrimaryKeyName = DataHelper.Global.GetPrimaryKey(listType.Name);
                }
                catch (Exception)
                {
                }
                if (!string.IsNullOrEmpty(PrimaryKeyName))
                {
					// GetPrimaryKey returns a database column name, while the grid binds to
					// properties. The column info translates that name into the mapped property
					// name, which becomes the key field.
					var colInfo = DatabaseHelper.GetColumnInfo(listType, PrimaryKeyName);
                    PrimaryKeyName = colInfo.MappedPropertyName;
                    settings.KeyFieldName = colInfo.MappedPropertyName;
                }
            }

            // retrieve the grid view from a cached Columns data to avoid the slow retrieve
            if (UseCache && CachedGridColumns.ContainsKey(settings.Name))
            {
                // A cached collection is copied into the settings with Assign, which skips the
                // costly column build. The cache key is only settings.Name within the current
                // user's cache. Once a grid name is cached, the listType, hyperlink and width
                // arguments of later calls therefore no longer change the columns.
                settings.Columns.Assign(CachedGridColumns[settings.Name]);
                // When no key was resolved earlier, the column named Id (ignoring case) becomes
                // the key. If there is none, the first cached column's field name is used.
                if (string.IsNullOrEmpty(settings.KeyFieldName))
                    settings.KeyFieldName = settings.Columns.Cast<MVCxGridViewColumn>().Any(q => q.FieldName.Equals("Id", StringComparison.CurrentCultureIgnoreCase)) ? "Id" : settings.Columns.Cast<MVCxGridViewColumn>().First().FieldName;
            }
            else
            {
                // The list type's default sort order attribute is read here and applied further
                // down to the column whose name matches it.
                DefaultSortAttribute sortAttribute = null;
                if (listType != null)
                    sortAttribute = ObjectListFactory.GetDefaultSortOrderAttribute(listType);

                // GridViewManager supplies the columns together with their Sequence values. The
                // code below treats a negative Sequence as a column that has no set position.
                CachedColumnList columns = GridViewManager.GetDefaultColumns(listType);

                // Same key fallback as in the cached branch, applied to the freshly loaded
                // columns: Id if present, otherwise the first column.
                if (string.IsNullOrEmpty(settings.KeyFieldName))
                    settings.KeyFieldName = columns.Exists(q => q.FieldName.Equals("Id", StringComparison.CurrentCultureIgnoreCase)) ? "Id" : columns[0].FieldName;

                int i = 0;

                // process sort columns
                if (SortColumns.Keys.Contains(listType))
                {
                    i = 0;
                    // Types listed in SortColumns have the named fields renumbered 0, 1, 2 and so
                    // on, in the listed order, with names matched ignoring case. A name with no
                    // matching column is skipped without using up a number. For PO, PODate becomes
                    // 0, VendorPO 1, PONumber 2, and so on.
                    foreach (var scol in SortColumns[listType])
                    {
                        var c = columns.FirstOrDefault(q => q.FieldName.Equals(scol, StringComparison.CurrentCultureIgnoreCase));
                        if (c != null)
                            c.Sequence = i++;
                    }
                }

                // column Sequencing correction to put unsequenced columns after sequenced columns
                int maxSequence = columns.Count(q => q.Sequence >= 0);

                // maxSequence starts as the number of columns that have a position, and the
                // visible limit is the smaller of that count and MAX_COLUMNS. For example, 3
                // positioned columns give visCountMax 3, so only the first 3 columns in order are
                // shown; 15 positioned columns give 10.
                int visCountMax = (MAX_COLUMNS < maxSequence) ? MAX_COLUMNS : maxSequence;

                foreach (var col in columns.Where(q => q.Sequence < 0))
                {
                    var c = col;
                    // Each column without a position is placed after the others by increasing
                    // maxSequence before assigning it. With 3 positioned columns, the unpositioned
                    // ones get 4, 5, 6. After the loop, maxSequence holds the highest number
                    // handed out, and the visibility check inside the next loop compares against
                    // it.
                    c.Sequence = maxSequence = maxSequence + 1;
                }

                DataColumnInfoCollection colinfos = null;
                if (applyFieldDisplayWidth)
                    try
                    {
                        // Column sizes are loaded only when display widths are wanted. Any failure
                        // leaves colinfos null, and the loop then sets no widths at all.
                        colinfos = DatabaseHelper.GetColumnInfoCollection(listType);
                    }
                    catch { }

                // visCol counts only the columns that are actually added. Columns skipped by the
                // ShowColumns filter therefore do not use up the visible limit.
                short visCol = 0;
                foreach (var col in columns.OrderBy(q => q.Sequence))
                {
                    var c = col;
                    // When the grid has a ShowColumns attribute, a column whose field name it does
                    // not contain is left out of the grid entirely, not just hidden.
                    if ((settings.Attributes["ShowColumns"] != null) && (!settings.Attributes["ShowColumns"].Contains(c.FieldName)))
                        continue;

                    // Only the key field column is asked for a link, and only when showHyperLink
                    // is set. Child links to related records are decided inside GetColumn from the
                    // foreign key rules.
                    var newcol = StaticHelper.GetColumn(listType, c, showHyperLink && c.FieldName.Equals(settings.KeyFieldName, StringComparison.CurrentCultureIgnoreCase), showChildHyperLink);
                    // Turns off the timer that applies filter text while the user is typing. Text
                    // entered in the filter row then matches anywhere inside the value.
                    newcol.Settings.AllowAutoFilterTextInputTimer = DevExpress.Utils.DefaultBoolean.False;
                    newcol.Settings.AutoFilterCondition = AutoFilterCondition.Contains;
                    // Hides columns whose Sequence is above the highest number handed out during
                    // renumbering. Only a column that already had a larger Sequence can reach
                    // this. Example: positioned columns with Sequence 0, 1 and 8 plus two
                    // unpositioned ones, which get 4 and 5, leave the column with Sequence 8
                    // hidden.
                    if (maxSequence < c.Sequence)
                        newcol.Visible = false;

                    // set the filter mode for non combo box columns
                    if (newcol.ColumnType != MVCxGridViewColumnType.ComboBox)
                    {
                        // For columns that are not combo boxes, properties of any type other than
                        // string, bool, bool?, DateTime and DateTime? filter on their display
                        // text, so numbers are filtered in their formatted form. Those five types,
                        // and field names with no matching property, filter on the raw value.
                        var pType = listType.GetProperty(c.FieldName);
                        if ((pType != null) && (!pType.PropertyType.Equals(typeof(string)) && !pType.PropertyType.Equals(typeof(bool)) && !pType.PropertyType.Equals(typeof(bool?))
                                                                        && !pType.PropertyType.Equals(typeof(DateTime)) && !pType.PropertyType.Equals(typeof(DateTime?))))
                            newcol.Settings.FilterMode = ColumnFilterMode.DisplayText;
                        else
                            newcol.Settings.FilterMode = ColumnFilterMode.Value;
                    }

                    // default fields should be limited to 125 pixels. (pixels seems calibrated against 10pt font with minimal letters - non m)
                    if (applyFieldDisplayWidth && (colinfos != null))
                    {
                        // Widths follow the database column size. A size above 90 gives 350
                        // pixels, and a size above 25 up to 90 gives size times 4.5, so a size of
                        // 40 gives 180 pixels. A size of 25 or less, or a field with no matching
                        // column info, gives 125 pixels.
                        var colinfo = colinfos.FindMappedProperty(c.FieldName);
                        if ((colinfo != null) && (colinfo.ColumnSize > 25))
                            newcol.Width = System.Web.UI.WebControls.Unit.Pixel((colinfo.ColumnSize > 90) ? 350 : Convert.ToInt32(colinfo.ColumnSize * 4.5));
                        else
                            newcol.Width = System.Web.UI.WebControls.Unit.Pixel(125);
                    }

                    // apply the default sort
                    if (sortAttribute != null && c.FieldName.Equals(sortAttribute.ColumnName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The column named by the default sort attribute becomes the primary sort,
                        // ascending or descending as the attribute states.
                        newcol.SortIndex = 0;
                        newcol.SortOrder = (sortAttribute.SortType == DefaultSortType.Ascending) ? DevExpress.Data.ColumnSortOrder.Ascending : DevExpress.Data.ColumnSortOrder.Descending;
                    }

                    // Pre-incrementing keeps the first visCountMax added columns, in Sequence
                    // order, visible and hides every later one. Together with the earlier check, a
                    // column can be hidden for either reason.
                    if (++visCol > visCountMax)
                        newcol.Visible = false;

                    // Columns are added in Sequence order. After the loop, the settings' own
                    // column collection is stored in the per-user cache under the grid name, but
                    // only if no entry exists yet, so the first build for a user is the one that
                    // is kept.
                    settings.Columns.Add(newcol);
                }

                // enter grid view into cache to avoid slow framework repetitive action
                if (!CachedGridColumns.ContainsKey(settings.Name))
                    CachedGridColumns.Add(settings.Name, settings.Columns);
            }
            #endregion
        }

        #region Special Column Editors

        /// <summary>
        /// Returns the system time zone ids in the order TimeZoneInfo.GetSystemTimeZones gives
        /// them. The list is built once and the same instance is returned to every caller, so a
        /// change made by one caller is seen by all later ones.
        /// </summary>
        public static List<string> GetTimeZoneList()
        {
            if (_timeZoneList == null)
            {
                var list = TimeZoneInfo.GetSystemTimeZones();
                _timeZoneList = new List<string>(list.Count);

                foreach (var item in list)
                    _timeZoneList.Add(item.Id);
            }
            return _timeZoneList;
        }

        /// <summary>
        /// Gets the time zone editor.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        public static MVCxGridViewColumn GetTimeZoneEditor(Editor e)
        {
            // Combo box whose items are the time zone id strings. EncodeHtml is turned off so that
            // the span in the drop-down button text renders as markup, which the editor-dropdown
            // CSS class then styles.
            MVCxGridViewColumn col = new MVCxGridViewColumn(e.FieldName, e.DisplayName, MVCxGridViewColumnType.ComboBox);
            ComboBoxProperties props = col.PropertiesEdit as ComboBoxProperties;
            props.Items.AddRange(GetTimeZoneList());
            props.DropDownButton.Text = "<span class='editor-dropdown'></span>";
            props.EncodeHtml = false;
            return col;
        }

        /// <summary>
        /// Gets a CheckBoxProperties column setup for mapped ints
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        public static MVCxGridViewColumn GetIntegerMappedCheckEdit<T>(Editor e)
        {
            // Maps the checked state to 1 and the unchecked state to 0, both converted to T so
            // that they match the property's own type; a byte property needs T to be byte. The
            // column stays editable.
            MVCxGridViewColumn col = new MVCxGridViewColumn(e.FieldName, e.DisplayName, MVCxGridViewColumnType.CheckBox);
            CheckBoxProperties props = col.PropertiesEdit as CheckBoxProperties;
            props.ValueChecked = Convert.ChangeType(1, typeof(T));
            props.ValueUnchecked = Convert.ChangeType(0, typeof(T));
            return col;
        }

        /// <summary>
        /// Gets the spin editor for repository items.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <c>The <see cref="MVCxGridViewColumn"/> column setup</c>
        private static MVCxGridViewColumn GetSpinEditorRepositoryItem(Editor e)
        {
            // Used for quantity fields. A minimum of 0 stops negative entries, a maximum of
            // int.MaxValue leaves the top open, and the out-of-range warning is switched off so
            // the editor does not display it.
            MVCxGridViewColumn col = new MVCxGridViewColumn(e.FieldName, e.DisplayName, MVCxGridViewColumnType.SpinEdit);
            SpinEditProperties props = col.PropertiesEdit as SpinEditProperties;
            props.MinValue = 0;
            props.MaxValue = int.MaxValue;
            props.ShowOutOfRangeWarning = false;
            return col;
        }

        /// <summary>
        /// Gets the long date time editor.
        /// </summary>
        /// <returns>The <see cref="MVCxGridViewColumn"/> column setup</returns>
        private MVCxGridViewColumn GetLongDateTimeEditor(Editor e)
        {
            // Turning off EncodeHtml is needed because the drop-down button text is an HTML span.
            // The calendar navigation images are replaced with SVG files under ~/dist/img/editors.
            MVCxGridViewColumn col = new MVCxGridViewColumn(e.FieldName, e.DisplayName, MVCxGridViewColumnType.DateEdit);
            DateEditProperties props = col.PropertiesEdit as DateEditProperties;
            props.EditFormatString = "G";
            props.DisplayFormatString = "G";
            props.CalendarProperties.NextMonthImage.Url = "~/dist/img/editors/NextMonth.svg";
            props.CalendarProperties.NextYearImage.Url = "~/dist/img/editors/NextYear.svg";
            props.CalendarProperties.PrevMonthImage.Url = "~/dist/img/editors/PreviousMonth.svg";
            props.CalendarProperties.PrevYearImage.Url = "~/dist/img/editors/PreviousYear.svg";
            props.EncodeHtml = false;
            props.DropDownButton.Text = "<span class='editor-dropdown'></span>";
            return col;
        }

        /// <summary>
        /// Gets the short date time editor.
        /// </summary>
        /// <returns>The <see cref="MVCxGridViewColumn"/> column setup</returns>
        private MVCxGridViewColumn GetShortDateTimeEditor(Editor e)
        {
            // Uses the short date pattern d for both display and editing, so any time part is not
            // shown. Unlike the long editor, it keeps the default calendar images and drop-down
            // button.
            MVCxGridViewColumn col = new MVCxGridViewColumn(e.FieldName, e.DisplayName, MVCxGridViewColumnType.DateEdit);
            DateEditProperties props = col.PropertiesEdit as DateEditProperties;
            props.EditFormatString = "d";
            props.DisplayFormatString = "d";
            return col;
        }

        /// <summary>
        /// Gets a check box column for nullable boolean values.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        private MVCxGridViewColumn GetNullableBoolCheckEdit(Editor e)
        {
            // Builds the column through property setters rather than the typed constructor.
            // Filtering works on the display text, the same as the check box fallback in
            // GetColumn.
            MVCxGridViewColumn col = new MVCxGridViewColumn();
            col.ColumnType = MVCxGridViewColumnType.CheckBox;
            col.FieldName = e.FieldName;
            col.Caption = e.DisplayName;
            col.Settings.FilterMode = ColumnFilterMode.DisplayText;
            return col;
        }

        /// <summary>
        /// Starts from the nullable bool check box and maps checked and unchecked to 1 and 0
        /// converted to T, for flags stored as byte or int. Unlike GetIntegerMappedCheckEdit, the
        /// resulting column is read-only.
        /// </summary>
        private MVCxGridViewColumn GetNullableCheckEdit<T>(Editor e)
        {
            MVCxGridViewColumn col = GetNullableBoolCheckEdit(e);
            CheckBoxProperties props = col.PropertiesEdit as CheckBoxProperties;
            props.ValueChecked = Convert.ChangeType(1, typeof(T));
            props.ValueUnchecked = Convert.ChangeType(0, typeof(T));
            col.ReadOnly = true;
            return col;
        }

        /// <summary>
        /// Returns a plain column with only field name and caption when the user holds the
        /// permission. Otherwise the values are masked as password text, the filter row cell is
        /// turned off and editing is blocked.
        /// </summary>
        private static MVCxGridViewColumn GetPermissionProtectedEditor(Editor e, string permission)
        {
            MVCxGridViewColumn col = new MVCxGridViewColumn();
            col.FieldName = e.FieldName;
            col.Caption = e.DisplayName;
            if (!SecurityManager.Global.CurrentUserHasAccessTo(permission))
            {
                TextBoxProperties props = col.PropertiesEdit as TextBoxProperties;
                props.Password = true;
                col.Settings.AllowAutoFilter = DevExpress.Utils.DefaultBoolean.False;
                col.ReadOnly = true;
            }
            return col;
        }

        /// <summary>
        /// Gets the numeric editor.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <param name="format">The display format.</param>
        /// <returns></returns>
        private static MVCxGridViewColumn GetNumericEditor(Editor e, string format)
        {
            // Spin editor without increment buttons. It serves both the registered money fields
            // and, from GetColumn, plain short, int and decimal properties with format G29.
            // NumberType switches to Float only when FieldType is decimal. GetEditor fills
            // FieldType from the column attribute, and it stays null on editors that never pass
            // through GetEditor.
            MVCxGridViewColumn col = new MVCxGridViewColumn();
            col.ColumnType = MVCxGridViewColumnType.SpinEdit;
            SpinEditProperties props = col.PropertiesEdit as SpinEditProperties;
            props.SpinButtons.ShowIncrementButtons = false;
            col.FieldName = e.FieldName;
            col.Caption = e.DisplayName;
            if (e.FieldType != null && e.FieldType.Equals(typeof(decimal)))
                props.NumberType = SpinEditNumberType.Float;
            props.DisplayFormatString = format;
            return col;
        }

        /// <summary>
        /// Gets the protected cost editor.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <param name="permission">The permission.</param>
        private static MVCxGridViewColumn GetProtectedCostEditor(Editor e, string permission)
        {
            // The two-argument form uses the default format c2.
            return GetProtectedCostEditor(e, permission, "c2");
        }
        /// <summary>
        /// The permission is checked each time the column is built. Users with access get
        /// GetNumericEditor with the given format, where c2 is two-decimal currency and c4
        /// four-decimal. Others get a masked, read-only column with the filter cell turned off, the
        /// same as the denied case of GetPermissionProtectedEditor.
        /// </summary>
        private static MVCxGridViewColumn GetProtectedCostEditor(Editor e, string permission, string format)
        {
            MVCxGridViewColumn col = new MVCxGridViewColumn();
            if (!SecurityManager.Global.CurrentUserHasAccessTo(permission))
            {
                col.FieldName = e.FieldName;
                col.Caption = e.DisplayName;
                TextBoxProperties props = col.PropertiesEdit as TextBoxProperties;
                props.Password = true;
                col.Settings.AllowAutoFilter = DevExpress.Utils.DefaultBoolean.False;
                col.ReadOnly = true;
            }
            else
                col = GetNumericEditor(e, format);
            return col;
        }

        /// <summary>
        /// Masks values as password text and turns off the filter cell, but unlike the protected
        /// editors it leaves the column editable.
        /// </summary>
        private static MVCxGridViewColumn GetPasswordEditor(Editor e)
        {
            MVCxGridViewColumn col = new MVCxGridViewColumn();
            col.FieldName = e.FieldName;
            col.Caption = e.DisplayName;
            TextBoxProperties props = col.PropertiesEdit as TextBoxProperties;
            props.Password = true;
            col.Settings.AllowAutoFilter = DevExpress.Utils.DefaultBoolean.False;
            return col;
        }

        /// <summary>
        /// Adds the user field columns.
        /// </summary>
        private void AddUserFieldColumns(Type type)
        {
            // Walks the global user table list and registers a popup editor for each table that is
            // in use and marked as a table entry. The field name is the type's user field prefix
            // followed by the table's field name, replaced by the mapped property name when the
            // column info has one; without a prefix, the table's field name is used as is. The
            // list type is the entity type resolved from the table name.
            foreach (UserTableInfo table in UserTableInfoList.GlobalList)
            {
                var table1 = table;
                if (table1.IsUsed() && table1.IsTableEntry)
                {
                    string udPrefix = UserTableInfo.GetUserFieldPrefix(type.Name);
                    string fieldName;
                    if (!string.IsNullOrEmpty(udPrefix))
                        fieldName = udPrefix + table1.FieldName;
                    else
                        fieldName = table1.FieldName;

                    if (!string.IsNullOrEmpty(udPrefix))
                    {
                        // Column info is read again for every matching user table. A null
                        // collection, or a column that cannot be found, leaves the prefixed name
                        // in place.
                        var ccolls = DatabaseHelper.GetColumnInfoCollection(type);
                        if (ccolls != null)
                        {
                            var ccol = ccolls.FindColumn(fieldName);
                            if (ccol != null && !string.IsNullOrEmpty(ccol.MappedPropertyName))
                                fieldName = ccol.MappedPropertyName;
                        }
                    }

                    Add(type, fieldName, DataHelper.Global.GetEntityType(table1.Table), GetUserTablePopupGridEdit);
                }
            }
        }

        /// <summary>
        /// Gets the default lookup editor.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        public static MVCxGridViewColumn GetDefaultLookupEditor(Editor e)
        {
            // Passes no null text, so name value lists fall back to showing their first entry for
            // empty values.
            return GetDefaultLookupEditor(e, null);
        }

        /// <summary>
        /// Gets the default lookup editor with the specified null display text.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <param name="nulltext">The null display text.</param>
        /// <returns></returns>
        public static MVCxGridViewColumn GetDefaultLookupEditor(Editor e, string nulltext)
        {
            // Combo box bound to e.GetList() that shows each item's Value and stores its Key.
            // ValueType comes from e.FieldType, which GetEditor sets from the column attribute
            // before the creator runs.
            MVCxGridViewColumn col = new MVCxGridViewColumn(e.FieldName, e.DisplayName, MVCxGridViewColumnType.ComboBox);
            ComboBoxProperties props = col.PropertiesEdit as ComboBoxProperties;
            props.TextField = "Value";
            props.ValueField = "Key";
            AddClearButton(col);
            props.DropDownButton.Text = "<span class='editor-dropdown'></span>";
            props.EncodeHtml = false;
            props.ValueType = e.FieldType;
            // The list may come from a GetDataEvent handler, from a name value list's static
            // GetList, or from a site-filtered object query; Editor.GetList decides which.
            IList list = e.GetList();
            props.DataSource = list;

            // name value lists show their first entry for empty values
            if (string.IsNullOrEmpty(nulltext) && list != null && list.Count > 0
                && (list.GetType().IsSubclassOf(typeof(NameValueListBase<int, string>))
                    || list.GetType().IsSubclassOf(typeof(NameValueListBase<byte, string>))
                    || list.GetType().IsSubclassOf(typeof(NameValueListBase<short, string>))))
            {
                // The first-entry rule applies only when no text was given, the list has items,
                // and its type derives from a NameValueListBase keyed by int, byte or short with
                // string values. IsSubclassOf returns false for the base type itself. The first
                // entry's ToString becomes the text shown for empty values.
                nulltext = list[0].ToString();
            }
            props.NullDisplayText = nulltext;
            return col;
        }

        /// <summary>
        /// Adds a client side handler that clears the column filter.
        /// </summary>
        /// <param name="column">The column.</param>
        private static void AddClearButton(MVCxGridViewColumn column)
        {
            // Called by every lookup editor. It sets the drop-down button markup and a client-side
            // ButtonClick handler. When button 0 is clicked, the script takes the editor's client
            // name up to its last underscore as the grid's name, so an editor named grid1_x maps
            // to grid1, and it clears this column's filter by calling AutoFilterByColumn with
            // null. The field name is written into the script at build time, so the column must
            // already have its FieldName before this call.
            ComboBoxProperties props = column.PropertiesEdit as ComboBoxProperties;
            props.DropDownButton.Text = "<span class='editor-dropdown'></span>";
            props.EncodeHtml = false;
            props.ClientSideEvents.ButtonClick = "function (s,e) { if (e.buttonIndex == 0) { var grid=ASPxClientControl.Cast(s.name.substring(0, s.name.lastIndexOf('_')));  grid.AutoFilterByColumn('" + column.FieldName + "', null); } }";
        }

        /// <summary>
        /// Gets the list of available languages.
        /// </summary>
        /// <returns></returns>
        public static List<CultureInfo> GetLanguageList()
        {
            // Builds the list once. It takes the first subdirectory of the application base
            // directory whose name ends in bin, asks MultiLanguageHelper for the languages
            // available for the ATRMessage type there, and sorts them with SortUSEnglishFirst. If
            // no such directory exists, binPath is null and is passed on as it is.
            if (_languageList == null)
            {
                string binPath = Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory).FirstOrDefault(q => q.EndsWith("bin"));
                _languageList = new List<CultureInfo>(MultiLanguageHelper.GetAvailableLanguages(typeof(ATRMessage), binPath));
                _languageList.Sort(new Comparison<CultureInfo>(MultiLanguageHelper.SortUSEnglishFirst));
            }
            return _languageList;
        }

        /// <summary>
        /// Gets the language lookup editor.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        public static MVCxGridViewColumn GetLanguageLookupEditor(Editor e)
        {
            // Binds to the shared CultureInfo list. The text shown is DisplayName and the value
            // stored is the culture's Name string. The drop-down shows both as two columns with
            // localized headers, 50 and 25 pixels wide.
            MVCxGridViewColumn col = new MVCxGridViewColumn(e.FieldName, e.DisplayName, MVCxGridViewColumnType.ComboBox);
            ComboBoxProperties props = col.PropertiesEdit as ComboBoxProperties;
            AddClearButton(col);
            props.DisplayFormatString = "{0}";
            props.TextField = "DisplayName";
            props.ValueField = "Name";
            props.Columns.Add("DisplayName", MultiLanguageHelper.Localize("Language"), System.Web.UI.WebControls.Unit.Pixel(50));
            props.Columns.Add("Name", MultiLanguageHelper.Localize("ID"), System.Web.UI.WebControls.Unit.Pixel(25));
            props.ValueType = typeof(string);
            props.DropDownButton.Text = "<span class='editor-dropdown'></span>";
            props.EncodeHtml = false;
            props.DataSource = GetLanguageList();
            return col;
        }

        /// <summary>
        /// Gets the site profile lookup editor.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        public static MVCxGridViewColumn GetSiteProfileLookupEditor(Editor e)
        {
            // Queries SiteProfile through SiteFilterManager, with no filter builder and null
            // strings, each time the column is built. SITEID is both the text shown and the string
            // value stored.
            MVCxGridViewColumn col = new MVCxGridViewColumn(e.FieldName, e.DisplayName, MVCxGridViewColumnType.ComboBox);
            ComboBoxProperties props = col.PropertiesEdit as ComboBoxProperties;
            AddClearButton(col);
            props.TextField = "SITEID";
            props.ValueField = "SITEID";
            props.ValueType = typeof(string);
            props.DropDownButton.Text = "<span class='editor-dropdown'></span>";
            props.EncodeHtml = false;
            props.DataSource = SiteFilterManager.GetList(typeof(SiteProfile), (SQLFilterBuilder)null, (string)null, (string)null);
            return col;
        }
        #endregion



        /// <summary>
        /// Gets a popup edit box
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns>The <see cref="MVCxGridViewColumn"/> column setup</returns>
        private MVCxGridViewColumn GetPopupGridEdit(Editor e)
        {
            // Instance form used as a CreateEditorHandler. It passes the list type name,
            // upper-cased with the invariant culture (Crib becomes CRIB), and DisplayMember to the
            // static overload, so ObjectType has to be set on the Editor.
            MVCxGridViewColumn column = GetPopupGridEdit(e, e.ObjectType.Name.ToUpperInvariant(), e.DisplayMember);
            return column;
        }

        public static MVCxGridViewColumn GetPopupGridEdit(Editor e, string TableName, string DisplayMember)
        {
            // This overload ignores TableName and DisplayMember and returns a plain column of type
            // TextBox.
            MVCxGridViewColumn column = new MVCxGridViewColumn(e.FieldName, e.DisplayName, MVCxGridViewColumnType.TextBox);
            return column;
        }

        #region Editor Creation/Assignment
        /// <summary>
        /// Adds the specified data type to the <see cref="GridColumnHelper"/> instance and prepares a dynamic repository item
        /// for the specific field if a list type is supplied.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The <see cref="Editor"/> object for this property</returns>
        public Editor Add(Type dataType, string propertyName)
        {
            // Registers a property with no list type and no creator. GetCustomEditor then returns
            // null for it, so GetColumn builds the column from type-based rules, while GetEditor
            // still refreshes its caption and field type.
            return Add(dataType, propertyName, null, null);
        }

        /// <summary>
        /// Adds the specified data type to the <see cref="GridColumnHelper"/> instance and prepares a dynamic repository item
        /// for the specific field if a list type is supplied.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="creator">The creator.</param>
        /// <returns>The <see cref="Editor"/> object for this property</returns>
        public Editor Add(Type dataType, string propertyName, CreateEditorHandler creator)
        {
            // Suited to creators that need no list, such as the date, check box and numeric
            // editors.
            return Add(dataType, propertyName, null, creator);
        }

        /// <summary>
        /// Adds the specified data type to the <see cref="GridColumnHelper"/> instance and prepares a dynamic repository item
        /// for the specific field if a list type is supplied.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="listType">Type of the list.</param>
        /// <returns>The <see cref="Editor"/> object for this property</returns>
        public Editor Add(Type dataType, string propertyName, Type listType)
        {
            // Passing only a list type makes the default lookup combo box the creator.
            return Add(dataType, propertyName, listType, new CreateEditorHandler(GetDefaultLookupEditor));
        }

        /// <summary>
        /// Adds the specified data type to the <see cref="GridColumnHelper"/> instance and prepares a dynamic repository item
        /// for the specific field if a list type is supplied.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="listType">Type of the list.</param>
        /// <param name="creator">The creator.</param>
        /// <returns>The <see cref="Editor"/> object for this property</returns>
        public Editor Add(Type dataType, string propertyName, Type listType, CreateEditorHandler creator)
        {
            // Core overload. It creates the inner dictionary the first time a type is seen, then
            // adds an Editor for the property if none exists. Otherwise the existing Editor is
            // returned and the listType and creator passed in are discarded. Property names are
            // matched case-sensitively by the dictionary's default string comparer. The
            // Debug.WriteLine calls are compiled only into builds that define DEBUG.
            Editor Editor = null;

            if (!this.ContainsKey(dataType))
            {
                System.Diagnostics.Debug.WriteLine(string.Format("ColumnEditHelper: Adding type '{0}' to column edit table", dataType));
                base.Add(dataType, new Dictionary<string, Editor>());
            }

            System.Diagnostics.Debug.WriteLine(string.Format("ColumnEditHelper: Type '{0}' - Adding property '{1}' ({2}) to column edit table", dataType, propertyName, listType));

            if (!base[dataType].ContainsKey(propertyName))
            {
                base[dataType].Add(propertyName, Editor = new Editor(propertyName, listType, creator));
            }
            else
                Editor = base[dataType][propertyName];

            return Editor;
        }

        /// <summary>
        /// Gets the editor for the specified data type and property.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="propertyName">Name of the property.</param>
        public Editor GetEditor(Type dataType, string propertyName)
        {
            // Returns null when the type or property was never registered. For a found Editor, the
            // column attribute supplies the property type and the caption, which is localized; an
            // empty caption falls back to the property name. Any exception from the attribute
            // lookup is swallowed, and the Editor keeps its previous FieldType and DisplayName.
            // The new values are written into the stored Editor, so later callers see them.
            Editor value = null;
            Dictionary<string, Editor> listed = null;
            if (this.TryGetValue(dataType, out listed))
            {
                listed.TryGetValue(propertyName, out value);
            }

            // update the caption with the display name attribute
            if (value != null)
            {
                try
                {
                    var colattr = GridViewManager.GetColumAttribute(dataType, propertyName);

                    if ((colattr != null)
                            && (colattr.HasValue) 
                            && (colattr.Value.Key != null))
                    {
                        value.FieldType = colattr.Value.Key.PropertyType;
						value.DisplayName = MultiLanguageHelper.Localize((string.IsNullOrEmpty(colattr.Value.Value.Caption) ? colattr.Value.Key.Name : colattr.Value.Value.Caption));
                    }
                }
                catch (Exception)
                {
                }
            }
            return value;
        }

        /// <summary>
        /// Retrieves the column from the dictionary of column edit options - or builds it from general rules
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="column">The column.</param>
        /// <param name="showHyperlink">if set to <c>true</c> [show hyperlink].</param>
        /// <param name="showChildHyperLink">if set to <c>true</c> [show child hyper link].</param>
        public MVCxGridViewColumn GetColumn(Type dataType, CachedColumn column, bool showHyperlink = false, bool showChildHyperLink = false)
        {
            // Starts from a bare column. The steps below may turn it into a hyperlink, a
            // registered custom column, or a check box or numeric column chosen by type. The field
            // name and localized caption are set last and override anything a creator set.
            MVCxGridViewColumn newCol = new MVCxGridViewColumn();

            // fix up user fields and captions when database schema for user columns do not yet exist.
            int UdIndex = column.FieldName.IndexOf("User");
            // Handles field names that contain User after the first character. The tail starting
            // there (for a field EmpUser3, that is User3) is compared exactly with the user table
            // field names, and a match replaces the CachedColumn's caption with that table's name.
            // A name that begins with User at position 0 is left unchanged.
            if ((UdIndex > 0) &&
                (column.FieldName.Remove(0, UdIndex).StartsWith("User", StringComparison.CurrentCultureIgnoreCase)))
            {
                var userTable = UserTableInfoList.GlobalList.FirstOrDefault(q => q.FieldName == column.FieldName.Remove(0, UdIndex));
                if (userTable != null)
                    column.Caption = userTable.Name;
            }

            // check for a potential child list
            ReferentialIntegrityRule foreignRule = null;
            // Foreign key rules are loaded once per type and kept in the per-user
            // CachedIntegrityRules. The rule whose foreign column matches this field, ignoring
            // case, makes the column a link to that rule's primary type.
            if (showChildHyperLink)
            {
                List<ReferentialIntegrityRule> rules;
                if (!CachedIntegrityRules.TryGetValue(dataType, out rules))
                {
                    rules = ReferentialIntegrityRules.GetForeignKeyRules(dataType);
                    CachedIntegrityRules.Add(dataType, rules);
                }
                foreignRule = rules.Find(x => x.ForeignColumnName.Equals(column.FieldName, StringComparison.OrdinalIgnoreCase));
            }

            if (showHyperlink || (foreignRule != null))
            {
                PropertyPageInfo ppinfo;
                // The link target is the foreign rule's primary type when a rule was found,
                // otherwise the grid's own type. No link is made unless that type has a property
                // page entry and the user has view or edit permission; in that case the column
                // falls through to the editor logic below.
                if (PropertyPageHelper.LookupTable.TryGetValue((showChildHyperLink && foreignRule != null) ? foreignRule.PrimaryType : dataType, out ppinfo))
                if (PropertyPageHelper.HasViewOrEditPermission((showChildHyperLink && foreignRule != null) ? foreignRule.PrimaryType : dataType))
                {
                    // The UrlHelper is built from the current HttpContext and its route data, so
                    // this branch needs a live request.
                    HttpContextBase context = new HttpContextWrapper(HttpContext.Current);
                    System.Web.Mvc.UrlHelper urlHelper = new System.Web.Mvc.UrlHelper(new System.Web.Routing.RequestContext(context, System.Web.Routing.RouteTable.Routes.GetRouteData(context)));

                    newCol.ColumnType = MVCxGridViewColumnType.HyperLink;
                    var linkProps = newCol.PropertiesEdit as HyperLinkProperties;
                    // The doubled braces escape to a literal {0}, which the grid later fills with
                    // the row's field value. For example, an action path /Ctrl/Act gives
                    // /Ctrl/Act?id={0}. The format string is then HTML-encoded before it is
                    // assigned.
                    string url = string.Format("{0}?id={{0}}", urlHelper.Action(ppinfo.ActionName, ppinfo.ControllerName));

                    linkProps.NavigateUrlFormatString = HttpUtility.HtmlEncode(url);
                    linkProps.Style.CssClass = "dxBodyHyperlink";
                    linkProps.Style.Font.Underline = false;
                }
            }

            // we cannot apply the the lookup editor option to a hyperlink type column (so processing this with another if)
            if (newCol.ColumnType != MVCxGridViewColumnType.HyperLink)
            {
                // obtain any dynamic column edit options
                Editor editor = GetEditor(dataType, column.FieldName);

                MVCxGridViewColumn custom = null;
                if (editor != null)
                {
                    // create customcolumns if available
                    custom = editor.GetCustomEditor();
                }

                // A column from the registered Editor takes priority. If no Editor is registered,
                // or its creator returns null, the property type decides the column instead.
                if (custom != null)
                {
                    newCol = custom;
                }
                else
                {
                    // apply boolean column settings, or apply numeric editors for short, int and decimal columns
                    PropertyInfo pi = dataType.GetProperty(column.FieldName);
                    if (pi != null)
                    {
                        // Type-based fallback. bool, bool? and byte? become check boxes filtered
                        // by display text. short, int and decimal become numeric editors with
                        // format G29, which shows up to 29 significant digits. Other types, and
                        // names with no public property, keep the default column.
                        if (pi.PropertyType.Equals(typeof(bool)) || pi.PropertyType.Equals(typeof(bool?)) || pi.PropertyType.Equals(typeof(byte?)))
                        {
                            newCol.ColumnType = MVCxGridViewColumnType.CheckBox;
                            newCol.Settings.FilterMode = ColumnFilterMode.DisplayText;
                        }
                        else if ((pi.PropertyType.Equals(typeof(short)) || pi.PropertyType.Equals(typeof(int)) || pi.PropertyType.Equals(typeof(decimal))))
                        {
                            // A temporary Editor that carries only the field name and, as
                            // ObjectType, the grid's type. It is not added to the dictionary.
                            editor = new Editor(column.FieldName, dataType);
                            newCol = GetNumericEditor(editor, "G29");
                        }
                    }
                }
            }

            newCol.FieldName = column.FieldName;
            newCol.Caption = MultiLanguageHelper.Localize(column.Caption);

            return newCol;
        }

        /// <summary>
        /// Gets the type of the list for the specified field.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The <see cref="Type"/> of the list object, or null if not found.</returns>
        public Type GetListType(Type dataType, string propertyName)
        {
            // Returns the registered list or object type, or null when no Editor exists. Going
            // through GetEditor also refreshes that Editor's caption and field type.
            Editor editor = GetEditor(dataType, propertyName);
            if (editor != null)
                return editor.ObjectType;
            return null;
        }

        /// <summary>
        /// Gets the list for the specified field.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>The list of items for the repository item as an <see cref="IList"/>, even if receiving null</returns>
        public IList GetList(Type dataType, string propertyName)
        {
            // Calls a public static GetList with no arguments on the list type, including one
            // inherited from a base class because of FlattenHierarchy, and casts the result to
            // IList.
            Type editorType = GetListType(dataType, propertyName);
            var result = (IList)editorType.InvokeMember("GetList",
                BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod,
                null,
                null,
                null);
            return result;
        }

        /// <summary>
        /// Gets the names of the Property columns that are configured for this <see cref="GridColumnHelper"/>
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>List of strings representing columns supporting class specific formatting.</returns>
        public List<string> GetListedProperties(Type dataType)
        {
            // Returns a new list of the property names registered for the type, or an empty list
            // when the type has none, so callers can change it without touching the dictionary.
            var foundList = new List<string>();

            if (!this.ContainsKey(dataType))
                return foundList;

            foreach (var databaseColumn in this[dataType].Keys)
                foundList.Add(databaseColumn);

            return foundList;
        }


        #region Delegates
        /// <summary>
        /// Creator signature. It receives the Editor with FieldName, DisplayName and FieldType
        /// already refreshed by GetEditor, and returns the column to use, or null to let GetColumn
        /// fall back to its type-based rules.
        /// </summary>
        public delegate MVCxGridViewColumn CreateEditorHandler(Editor e);

        /// <summary>
        /// Builds the popup text box column and takes its caption from the user table whose
        /// FieldName equals the editor's field name exactly. A prefixed or mapped name does not
        /// match, so the default caption stays. GetColumn later overwrites the caption with the
        /// localized column caption in any case.
        /// </summary>
        private MVCxGridViewColumn GetUserTablePopupGridEdit(Editor arg)
        {
            var column = GetPopupGridEdit(arg);

            // update column caption from user defined names
            var userTable = UserTableInfoList.GlobalList.FirstOrDefault(q => q.FieldName == arg.FieldName);
            if (userTable != null) column.Caption = userTable.Name;
            return column;
        }

        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Holds what is needed to build one grid column for a registered property: the field name,
        /// the list or object type, a creator delegate, and the field type and caption that
        /// GetEditor fills in. The column is produced only on request through GetCustomEditor, and
        /// the lookup data through GetList, so nothing is built when the property is registered.
        /// </summary>
        public class Editor
        {
            #region Fields
            /// <summary>
            /// These backing fields stay null until GetEditor assigns them from the column
            /// attribute.
            /// </summary>
            private Type _fieldType;
            private string _displayName;
            #endregion

            #region Constructors
            /// <summary>
            /// The two-argument form makes GetDefaultLookupEditor the creator. The chained
            /// constructor already sets FieldName, ObjectType and AllowFilter.
            /// </summary>
            public Editor(string fieldName, Type type)
                : this(fieldName, type, GetDefaultLookupEditor)
            {
                FieldName = fieldName;
                ObjectType = type;
            }

            /// <summary>
            /// AllowFilter starts as true, while FieldType, DisplayName and DisplayMember start as
            /// null.
            /// </summary>
            public Editor(string fieldName, Type type, CreateEditorHandler creator)
            {
                FieldName = fieldName;
                ObjectType = type;
                Creator = creator;
                AllowFilter = true;
            }
            #endregion

            #region Events
            #region GetData
            /// <summary>
            /// Lets a subscriber supply the lookup list. GetList raises this event first and uses
            /// the returned DataSource when a handler sets Handled.
            /// </summary>
            public event GetDataEventHandler GetDataEvent;
            #endregion

            #region GetCustomRepositoryItem
            /// <summary>
            /// When any handler is attached, GetCustomEditor uses only this event and never calls
            /// Creator. It returns null if no handler sets Handled.
            /// </summary>
            internal event GetObjectEventHandler<MVCxGridViewColumn> GetCustomRepositoryItem;
            #endregion
            #endregion

            #region Properties
            /// <summary>
            /// Gets or sets the name of the field.
            /// </summary>
            /// <value>
            /// The name of the field.
            /// </value>
            public string FieldName { get; set; }

            /// <summary>
            /// Gets or sets the type of the field.
            /// </summary>
            /// <value>
            /// The type of the field.
            /// </value>
            public Type FieldType
            {
                get { return _fieldType; }
                set { _fieldType = value; }
            }

            /// <summary>
            /// Gets or sets the display name.
            /// </summary>
            /// <value>
            /// The display name.
            /// </value>
            public string DisplayName
            {
                get { return _displayName; }
                set { _displayName = value; }
            }
            /// <summary>
            /// Gets or sets the type of the object.
            /// </summary>
            /// <value>
            /// The type of the object.
            /// </value>
            public Type ObjectType { get; set; }

            /// <summary>
            /// Gets the creator.
            /// </summary>
            /// <value>
            /// The creator.
            /// </value>
            public CreateEditorHandler Creator { get; protected set; }

            /// <summary>
            /// Gets or sets a value indicating whether [allow filter].
            /// </summary>
            /// <value>
            ///   <c>true</c> if [allow filter]; otherwise, <c>false</c>.
            /// </value>
            public bool AllowFilter { get; internal set; }

            /// <summary>
            /// Gets or sets the display member.
            /// </summary>
            /// <value>
            /// The display member.
            /// </value>
            public string DisplayMember { get; set; }

            /// <summary>
            /// Gets or sets the tag object
            /// </summary>
            public object Tag { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether [override allow edit].
            /// </summary>
            /// <value>
            ///   <c>true</c> if [override allow edit]; otherwise, <c>false</c>.
            /// </value>
            public bool OverrideAllowEdit { get; set; }

            #endregion

            #region Methods
            /// <summary>
            /// Gets the list.
            /// </summary>
            /// <returns></returns>
            public IList GetList()
            {
                // A DataSource supplied by a handler that is not an IList comes back as null.
                var args = new GetDataEventArgs();
                if (GetDataEvent != null)
                {
                    GetDataEvent(this, args);
                    if (args.Handled)
                    {
                        return args.DataSource as IList;
                    }
                }
                IList result;
                // Types that are themselves lists, such as the name value lists, are asked for
                // their static GetList. Any other type is loaded as objects through
                // SiteFilterManager with empty filter strings and no parameters.
                if (typeof(IList).IsAssignableFrom(ObjectType))
                {
                    result = (IList)ObjectType.InvokeMember("GetList",
                        BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod,
                        null,
                        null,
                        null);
                }
                else
                {
                    result = SiteFilterManager.GetList(ObjectType, string.Empty, string.Empty, null, new object[] { });
                }
                return result;
            }

            /// <summary>
            /// Gets the custom editor.
            /// </summary>
            /// <returns>The custom <see cref="MVCxGridViewColumn"/>, or null if none is provided.</returns>
            public MVCxGridViewColumn GetCustomEditor()
            {
                // Creation runs inside a try block: any exception from the event handler or the
                // creator yields an empty read-only column instead of failing the grid. With no
                // handlers and a null Creator, the result is null.
                MVCxGridViewColumn custom = null;
                try
                {
                    if (GetCustomRepositoryItem != null)
                    {
                        var args = new GetObjectEventArgs<MVCxGridViewColumn>();
                        GetCustomRepositoryItem(this, args);
                        if (args.Handled)
                            custom = args.RequestedObject;
                    }
                    else if (Creator != null)
                        custom = Creator(this);
                }
                catch (Exception)
                {
                    custom = new MVCxGridViewColumn();
                    custom.ReadOnly = true;
                }
                return custom;
            }

            #endregion
        }
    }
}
