using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Managers.SerialItemManager;
using ValviVik.CribMaster.BOL.WxUser;

namespace ValviVik.CribMaster.BOL
{
    /// <summary>
    /// Session and application context of the running program: who is logged on, which crib and
    /// site are current, which role the application plays. Per-session values are kept in the web
    /// session when there is one, else in this process (the report agent and other programs).
    /// </summary>
    public static class ContextHelper
    {
        public enum ApplicationRoleType
        {
            None = 0,
            WxUser,
            CribMasterAdmin,
            CribMasterUser,
            Controller,
            Site,
            CmAgent,
            RMX,
            ItemAnalyzer,
            WS,
            PocketNurseCrib,
            Requisition
        }

        static readonly Dictionary<string, object> _processValues = new Dictionary<string, object>();
        static ApplicationRoleType _applicationRole = ApplicationRoleType.None;
        static CustomFieldManager _customFieldManager;
        static bool _transactionLicensing = true;

        /// <summary>
        /// The hooks that 003 leaves for this layer are installed once, on first use of the
        /// context (Application_Start touches it first).
        /// </summary>
        static ContextHelper()
        {
            InstallHooks();
        }

        internal static void InstallHooks()
        {
            if (SecurityMgrProxy.SecurityMgr == null)
                SecurityMgrProxy.SecurityMgr = new WxUser.SecurityManager.CurrentUserPermissions();
            STATION.SetQuantityChangeFactory(BinQuantityChanger.Create);
            ItemSerial.StatusSetterFactory = s => StatusSetter.Create(s);
            ItemSerial.AdditionalRulesProxy = new ItemSerialRules();
            GaugeDateCalculatorProxy.Proxy = new GaugeDateCalculator();
            ReportSchedule.RangerBOFactory = id => Ranger.RangerBO.Create(id);
        }

        static object GetValue(string key)
        {
            HttpContext http = HttpContext.Current;
            if (http != null && http.Session != null)
                return http.Session["ContextHelper." + key];
            lock (_processValues)
            {
                object value;
                return _processValues.TryGetValue(key, out value) ? value : null;
            }
        }

        static void SetValue(string key, object value)
        {
            HttpContext http = HttpContext.Current;
            if (http != null && http.Session != null)
            {
                http.Session["ContextHelper." + key] = value;
                return;
            }
            lock (_processValues)
                _processValues[key] = value;
        }

        /// <summary>
        /// The role the application plays (web user, administrator, agent...). None until resolved.
        /// </summary>
        public static ApplicationRoleType ApplicationRole
        {
            get { return _applicationRole; }
            set { _applicationRole = value; }
        }

        /// <summary>
        /// Roles that run crib transactions: every role but the reporting/analysis ones.
        /// </summary>
        public static bool ApplicationAllowsCribTransactions
        {
            get
            {
                switch (ApplicationRole)
                {
                    case ApplicationRoleType.Controller:
                    case ApplicationRoleType.ItemAnalyzer:
                    case ApplicationRoleType.WS:
                        return false;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// The current crib; shared with 003's current crib provider so data code sees the same.
        /// </summary>
        public static int CurrentCrib
        {
            get
            {
                object value = GetValue("CurrentCrib");
                if (value is int)
                {
                    if (Crib.Provider.CurrentCrib != (int)value)
                        Crib.Provider.CurrentCrib = (int)value;
                    return (int)value;
                }
                return Crib.Provider.CurrentCrib;
            }
            set
            {
                SetValue("CurrentCrib", value);
                Crib.Provider.CurrentCrib = value;
            }
        }

        /// <summary>
        /// The site of the current crib (the site the user works in).
        /// </summary>
        public static string SiteID
        {
            get
            {
                string siteId = GetValue("SiteID") as string;
                if (string.IsNullOrEmpty(siteId))
                {
                    Crib crib = Crib.GetCachedCrib(CurrentCrib);
                    siteId = (crib != null && !string.IsNullOrEmpty(crib.SiteID)) ? crib.SiteID : SiteProfile.DEFAULTID;
                }
                return siteId;
            }
            set { SetValue("SiteID", value); }
        }

        /// <summary>
        /// The site chosen in the site drop-down; null means all sites.
        /// </summary>
        public static string SelectedSiteID
        {
            get { return GetValue("SelectedSiteID") as string; }
            set { SetValue("SelectedSiteID", value); }
        }

        /// <summary>
        /// The identity of the logged-on user: the principal's, or (in a web session, whose
        /// requests each start with the forms principal) the one logged on in this session.
        /// </summary>
        internal static WxIdentity CurrentIdentity
        {
            get
            {
                var user = Csla.ApplicationContext.User;
                WxIdentity identity = user == null ? null : user.Identity as WxIdentity;
                if (identity == null)
                {
                    WxPrincipal principal = GetValue("Principal") as WxPrincipal;
                    identity = principal == null ? null : principal.Identity as WxIdentity;
                }
                return identity != null && identity.IsAuthenticated ? identity : null;
            }
        }

        internal static void SetPrincipal(WxPrincipal principal)
        {
            HttpContext http = HttpContext.Current;
            if (http != null && http.Session != null)
                SetValue("Principal", principal);
        }

        /// <summary>
        /// Employee id of the logged-on user; empty when nobody is logged on.
        /// </summary>
        public static string UserID
        {
            get
            {
                WxIdentity identity = CurrentIdentity;
                if (identity != null)
                    return identity.EmployeeId;
                var user = Csla.ApplicationContext.User;
                if (user == null || user.Identity == null || !user.Identity.IsAuthenticated)
                    return string.Empty;
                return user.Identity.Name ?? string.Empty;
            }
        }

        public static bool IsEnterprise
        {
            get { return Licence.IsEnterprise; }
        }

        public static bool IsPMLicensed
        {
            get { return Licence.IsPMLicensed; }
        }

        static CMLicenseManager Licence
        {
            get
            {
                CMLicenseManager manager = GetValue("Licence") as CMLicenseManager;
                if (manager == null)
                {
                    manager = new CMLicenseManager();
                    manager.Initialize();
                    SetValue("Licence", manager);
                }
                return manager;
            }
        }

        /// <summary>
        /// The database provider of the main database key.
        /// </summary>
        public static Wilson.ORMapper.Provider DatabaseType
        {
            get { return DatabaseHelper.GetProvider().Provider; }
        }

        public static CustomFieldManager CustomFieldManager
        {
            get
            {
                if (_customFieldManager == null)
                    _customFieldManager = new CustomFieldManager();
                return _customFieldManager;
            }
        }

        /// <summary>
        /// Web sessions do not count licences per transaction.
        /// </summary>
        public static void DisableTransactionLicensing()
        {
            _transactionLicensing = false;
        }

        internal static bool TransactionLicensing
        {
            get { return _transactionLicensing; }
        }
    }

    /// <summary>
    /// Cache of the custom (user defined) fields of each table, read from DATADICTIONARY.
    /// </summary>
    public class CustomFieldManager
    {
        readonly object _lock = new object();
        Dictionary<string, List<DataDictionary>> _byTable = new Dictionary<string, List<DataDictionary>>(StringComparer.OrdinalIgnoreCase);
        List<DataDictionary> _all = new List<DataDictionary>();

        /// <summary>
        /// Reread every custom field of the database key and register their referential rules.
        /// </summary>
        public void ReloadCustomFields(string databaseKey)
        {
            List<DataDictionary> all = WORMapperBusinessBase<DataDictionary>.GetList(string.Empty, "BaseTable, ColumnName").ToList();
            DataDictionary.AddCustomReferentialIntegrityRules(all);
            lock (_lock)
            {
                _all = all;
                _byTable = all.GroupBy(d => d.BaseTable ?? string.Empty, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// The custom fields of one table (by table name or entity name); empty when none.
        /// </summary>
        public List<DataDictionary> GetFieldList(string tableName)
        {
            lock (_lock)
            {
                List<DataDictionary> list;
                if (tableName != null && _byTable.TryGetValue(tableName, out list))
                    return new List<DataDictionary>(list);
                return new List<DataDictionary>();
            }
        }

        public IEnumerable<DataDictionary> GetCustomFieldCodes(Func<DataDictionary, bool> filter)
        {
            lock (_lock)
                return (filter == null ? _all : _all.Where(filter)).ToList();
        }
    }

    /// <summary>
    /// Access option of an employee to a crib (EMPLOYEECRIB.CRIBACCESSOPTION), and Global for the
    /// employee access level that reaches all cribs.
    /// </summary>
    public enum EmployeeCribAccess : byte
    {
        None = 0,
        Primary = 1,
        Secondary = 2,
        Global = 3
    }

    /// <summary>
    /// Access option of an employee to a site (EMPLOYEESITE.SITEACCESSOPTION).
    /// </summary>
    public enum SiteCribAccess : byte
    {
        None = 0,
        Primary = 1,
        Secondary = 2,
        Denied = 3
    }

    /// <summary>
    /// The rules this layer adds to a serial item (ItemSerial throws without them): its status
    /// change rules stay on the StatusSetter that StatusSetterFactory makes, so none of its own.
    /// </summary>
    class ItemSerialRules : IAddBusinessRulesProxy
    {
        public void AddBusinessRules(Csla.Validation.ValidationRules rules)
        {
        }
    }

    /// <summary>
    /// Geographic position of an address, asked of the outside geocoding web service that the
    /// "GeoCodeServiceUrl" setting names: the address goes as its "address" parameter, the answer
    /// is an XML GeocodeResponse (status, and a result's formatted_address and geometry/location
    /// lat and lng).
    /// </summary>
    [Serializable]
    public class GeoCode
    {
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string FormattedAddress { get; set; }

        public static GeoCode GetCoordenates(string address)
        {
            string service = System.Configuration.ConfigurationManager.AppSettings["GeoCodeServiceUrl"];
            if (string.IsNullOrEmpty(service))
                throw new InvalidOperationException("No geocoding service is set (GeoCodeServiceUrl).");
            var answer = new System.Xml.XmlDocument();
            using (var client = new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 })
                answer.LoadXml(client.DownloadString(service + (service.Contains("?") ? "&" : "?") + "address=" + Uri.EscapeDataString(address ?? string.Empty)));
            System.Xml.XmlNode status = answer.SelectSingleNode("/GeocodeResponse/status");
            System.Xml.XmlNode result = answer.SelectSingleNode("/GeocodeResponse/result");
            if (status == null || status.InnerText != "OK" || result == null)
                throw new InvalidOperationException(string.Format("The address '{0}' was not found ({1}).", address, status == null ? string.Empty : status.InnerText));
            return new GeoCode
            {
                Latitude = double.Parse(result.SelectSingleNode("geometry/location/lat").InnerText, System.Globalization.CultureInfo.InvariantCulture),
                Longitude = double.Parse(result.SelectSingleNode("geometry/location/lng").InnerText, System.Globalization.CultureInfo.InvariantCulture),
                FormattedAddress = result.SelectSingleNode("formatted_address").InnerText
            };
        }
    }

    public static class Rule
    {
        /// <summary>
        /// Whether report exports may run their pre/post SQL statements (global option).
        /// </summary>
        public static bool CanExecuteSql()
        {
            return GlobalSettingsCache.Get("Options", "AllowExportSQL", false);
        }
    }

    public class YourPurchasingOrders
    {
        /// <summary>
        /// The PO status numbers (POSTATUSNO) that the PO lines' status filter buttons select, in
        /// the order of the buttons, which are labelled with the members' names.
        /// </summary>
        public enum Status
        {
            OPEN = (int)POStatuses.Ordered,
            DELETED = (int)POStatuses.Rejected,
            CANCELED = (int)POStatuses.Rejected,
            CLOSED = (int)POStatuses.Closed,
            PRINTED = (int)POStatuses.Approved,
            COMPLETE = (int)POStatuses.Closed,
            BACKORDER = (int)POStatuses.Partial,
            PARTLYCOMPLETE = (int)POStatuses.Partial
        }
    }

    public static class BarCodeResolver
    {
        /// <summary>
        /// Splits a scanned code into its prefix type ("$S" alternate scan code, "$I" item...) and
        /// the value after it. A code without a "$x" prefix comes back with an empty type and the
        /// whole code as value.
        /// </summary>
        public static string GetBarCodeID(string barcode, ref string serial)
        {
            if (!string.IsNullOrEmpty(barcode) && barcode.Length > 2 && barcode[0] == '$' && char.IsLetter(barcode[1]))
            {
                serial = barcode.Substring(2);
                return barcode.Substring(0, 2).ToUpperInvariant();
            }
            serial = barcode;
            return string.Empty;
        }
    }
}
