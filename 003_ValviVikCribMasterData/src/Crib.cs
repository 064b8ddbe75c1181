/*
 * Defines the persistent crib record: its mapped columns, the defaults for a new row, key
 * generation, validation and referential integrity rules, and the lazily loaded child lists and
 * linked objects. A static cache of cribs, built on first use, backs the current-crib lookup. That
 * lookup goes through a provider chosen from application settings. Most area helpers read cribs
 * from this cache and then build SQL conditions that cover one crib or every crib sharing its area
 * name. Saving runs through Update, which first deletes or inserts the attached user override so
 * the crib row holds the right override number, then passes control to the base save. A check
 * guarded by an interlocked flag adds missing crib type rows before a crib's type is changed
 * through a transactional command.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Configuration;

using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Validation;
using Csla.Data;

using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Options;
using ValviVik.CribMaster.Data.NameValueLists;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Business class for Database table Crib
    /// </summary>
    [Serializable()]
    [DataContract()]
    [DataObject(true)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:ElementMustBeginWithUpperCaseLetter", Justification = "Abbreviation is part of property name.")]
    [Permission(PermissionType.View, "Crib:View Crib")]
    [Permission(PermissionType.Edit, "Crib:Edit Crib")]
    [Permission(PermissionType.Add, "Crib:Add Crib")]
    [Permission(PermissionType.Delete, "Crib:Delete Crib")]
    public class Crib : PersistBase<Crib>, ISupportCustomFields, ICribContext, IPrimaryDescription, ISiteIDContext, ILinkedFiles, ISimpleTransaction, Csla.Core.ITrackStatus, IUserOverride, ISettingsTemplate, IObjectHelper, IComparable<Crib>
    {
        #region Business Methods

        //---------------------------------------------------------------------
        private List<int> _areaCribList;
        /// <summary>
        /// Shared by every Crib instance. It is created on first access through CribCache and read
        /// by CurrentCrib, GetCachedCrib and the static area helpers.
        /// </summary>
        private static ObjectCache<Crib, short> _cribCache;
        /// <summary>
        /// Zero until CheckCribTypes claims it with an interlocked compare-exchange. It is set back
        /// to zero when that check throws, so a later call can try again.
        /// </summary>
        private static int _checkCribType;

        /// <summary>
        /// Primary key. GetPrimaryKeyValue returns it and GetPrimaryKeyMember names it, and bin
        /// prefixes, area filters and CompareTo all read it.
        /// </summary>
        private short _cribMember;
        private string _name;
        private short? _cribType;
        private string _comments;
        private int? _user1;
        private int? _user2;
        private string _labelPrinterName;
        /// <summary>
        /// When null or empty the crib stands alone, and the area filters and InSameArea fall back
        /// to comparing crib numbers only.
        /// </summary>
        private string _cribArea;
        private string _siteID;
        private short? _returnToCrib;
        private string _alertEMailAddress;
        private byte? _cribOrderType;
        private short? _cribStockFromCrib;
        private string _cribTelephone;
        private bool? _transferInPackageSize;
        private bool? _requireWOForIssue;
        private bool? _enableSiteTransfers;
        private short? _cribCheckOutTimeLimit;
        private byte? _orderReviewOption;
        private byte? _trackSpaceOption;
        /// <summary>
        /// Nullable. GetPrimaryCrib treats null, zero and negative values alike and returns the
        /// crib's own number in their place.
        /// </summary>
        private int? _primaryCrib;
        private byte? _itemCentricOption;
        private byte? _binTypeOption;
        private byte? _autoDeleteOption;
        private string _cribVendorNumber;
        private byte? _cribVendorOption;
        private DateTime? _cribAdddate;
        private string _cribAdduid;
        private DateTime? _cribUpdatedate;
        private string _cribUpdateuid;
        private byte? _cribFODOption;
        private string _nextSeqBin;
        /// <summary>
        /// OnSelfSaved checks this field's dirty flag by the string "_deviceComputerName", so that
        /// string and this field name must stay in step.
        /// </summary>
        private string _deviceComputerName;
        /// <summary>
        /// Links the crib to its UserOverride row. Update sets or clears it while saving the
        /// attached override.
        /// </summary>
        private int? _cribUserOverrideNo;
        private int? _cribSettingsTemplateNo;
        private int? _deviceCrib;
        private string _aTRAlertEmailAddress;

        /// <summary>
        /// Byte-backed, the same width as the nullable byte CribOrderType column. Its values run
        /// from 0 to 4.
        /// </summary>
        public enum OrderingType : byte
        {
            Normal = 0,
            SurplusCrib = 1, // Send excess Stock
            ReworkCrib = 2, // Send rework orders
            NoExcess = 3, // never send excess stock (aka don't send damaged or excess stock)
            CentralStocking = 4, // Don't allow orders to cribs other than Ord To Crib
        }

        /// <summary>
        /// Protected, so code outside the class hierarchy cannot construct a crib directly. New
        /// records get their defaults in DataPortal_Create.
        /// </summary>
        protected Crib()
        {
        }

        /// <summary>
        /// Initialize a new crib with default values.
        /// </summary>
        protected override void DataPortal_Create()
        {
            // The base initialisation runs first, so the values assigned below are applied on top
            // of whatever it sets.
            base.DataPortal_Create();

            // Type and order type start at zero, the same value IsCribType and IsCribOrderType use
            // for a null column.
            CribType = 0;
            CribOrderType = 0;

            // When there is no default site profile, SiteID stays null, and the StringRequired
            // rule on SiteID then reports it.
            SiteProfile defaultSite = SiteProfile.DefaultSiteProfile;
            if (defaultSite != null)
                SiteID = defaultSite.SiteID;

            // The vendor option starts at zero and the FOD option at one, so IsFODControl for a
            // new crib follows the CribFODOptions member whose value is 1.
            CribVendorOption = 0;
            CribFODOption = 1;
        }

        /// <summary>
        /// Assign the next free crib number.
        /// </summary>
        /// <returns>False if no crib number is left.</returns>
        protected override bool GenerateKey()
        {
            // Reads the largest CRIB value with an empty filter. An empty table yields null, which
            // becomes 0, so the first crib gets number 1. With a maximum of 41 the new crib gets
            // 42.
            short nMaxCrib = WORMapperBusinessBase<Crib>.Max<short>("CRIB", string.Empty).GetValueOrDefault((short)0);
            // CribMember is a short, so a maximum of 32767 leaves no room. Key generation then
            // reports failure instead of adding one and wrapping to a negative number.
            if (nMaxCrib >= short.MaxValue)
                return false;

            CribMember = (short)(nMaxCrib + 1);
            return true;
        }

        /// <summary>
        /// Log when an employee resets the device computer name.
        /// </summary>
        protected override void OnSelfSaved(TransactionContext transaction)
        {
            // Base processing runs before the device name check below.
            base.OnSelfSaved(transaction);

            // Logs only when three things hold: the name is now null or empty, the field changed
            // in this save, and a current user id exists. Clearing an already empty name, or
            // saving with no signed-in employee, writes nothing.
            if (string.IsNullOrEmpty(DeviceComputerName) &&
                IsDirtyField("_deviceComputerName") &&
                !string.IsNullOrEmpty(EMPLOYEE.GetCurrentUserId()))
            {
                // The crib's ToString text, its number and the current user id are the arguments
                // for the message placeholders.
                EventLog.LogAnEvent("Device computer name for crib {0} reset by employee '{1}'", EventLogTypes.Information,
                    "Crib Device Reset", this.ToString(), CribMember, EMPLOYEE.GetCurrentUserId());
            }
        }

        /// <summary>
        /// Registers the lookup that resolves CribVendorNumber to a VENDOR object. CribVendorObject
        /// reads through it.
        /// </summary>
        private static DependencyPropertyInfo<VENDOR, string> VENDORObjectProperty =
            (DependencyPropertyInfo<VENDOR, string>)RegisterProperty<VENDOR>(new DependencyPropertyInfo<VENDOR, string>("CribVendorObject"));

        /// <summary>
        /// The attached object from the VendorNumber to Vendor
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VENDOR CribVendorObject
        {
            get
            {
                // Resolves the vendor on each read from the current CribVendorNumber, through the
                // registered dependency property.
                return GetDependencyProperty(VENDORObjectProperty,
                    this.CribVendorNumber);
            }
        }

        public string CribVendorName
        {
            get
            {
                // Returns an empty string when no vendor resolves, including when CribVendorNumber
                // is null or unmatched.
                if (CribVendorObject == null)
                    return string.Empty;
                else
                    return CribVendorObject.VendorName;
            }
        }

        /// <summary>
        /// Registers the lookup from PrimaryCrib to another Crib record of the same table.
        /// </summary>
        private static DependencyPropertyInfo<Crib, Int32?> CribObjectProperty =
            (DependencyPropertyInfo<Crib, Int32?>)RegisterProperty<Crib>(new DependencyPropertyInfo<Crib, Int32?>("PrimaryCribObject"));

        /// <summary>
        /// The attached object from PrimaryCrib to Crib
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Crib PrimaryCribObject
        {
            get
            {
                // Resolves on each read from the current PrimaryCrib value.
                return GetDependencyProperty(CribObjectProperty,
                    this.PrimaryCrib);
            }
        }

        public string PrimaryCribName
        {
            get
            {
                // Empty string when PrimaryCrib is null or does not resolve to a crib.
                if (PrimaryCribObject == null)
                    return string.Empty;
                else
                    return PrimaryCribObject.Name;
            }
        }

        /// <summary>
        /// Determine if the Crib is set to autodelete when empty.
        /// </summary>
        public bool IsAutoDelete()
        {
            // Null counts as 0, so only a stored positive value turns auto delete on. For example,
            // 1 or 2 returns true, and null or 0 returns false.
            int nAutoDeleteOption = AutoDeleteOption.GetValueOrDefault(0);

            return (0 < nAutoDeleteOption);
        }

        /// <summary>
        /// Is FOD control enabled for an item in this crib by employee
        /// </summary>
        /// <param name="item"></param>
        /// <param name="employee"></param>
        /// <returns></returns>
        public bool IsFODControl(INVENTRY item, EMPLOYEE employee)
        {
            // Stays false for an option value that matches no case in the switch.
            bool bFODControl = false;

            // A null option is read as 0 and cast to CribFODOptions, so it follows whichever
            // member has that value.
            switch ((CribFODOptions)CribFODOption.GetValueOrDefault((Byte)0))
            {
                case CribFODOptions.Disable:
                    bFODControl = false;
                    break;
                case CribFODOptions.ItemAndEmployee:
                    // Both flags must be positive. A null flag on either the item or the employee
                    // counts as 0 and turns control off. The Disable and All cases read neither
                    // argument, so they accept nulls.
                    if (item.ItemFODControl.GetValueOrDefault((byte)0) > 0 &&
                        employee.EmployeeFODControl.GetValueOrDefault((Byte)0) > 0)
                        bFODControl = true;
                    else
                        bFODControl = false;
                    break;
                case CribFODOptions.Employee:
                    // Only the employee's flag is read here. The item argument is not touched and
                    // may be null.
                    if (employee.EmployeeFODControl.GetValueOrDefault((Byte)0) > 0)
                        bFODControl = true;
                    else
                        bFODControl = false;
                    break;
                case CribFODOptions.Item:
                    // Only the item's flag is read here. The employee argument is not touched and
                    // may be null.
                    if (item.ItemFODControl.GetValueOrDefault((byte)0) > 0)
                        bFODControl = true;
                    else
                        bFODControl = false;
                    break;
                case CribFODOptions.All:
                    // Control applies whatever the item and employee flags are.
                    bFODControl = true;
                    break;
            }
            return (bFODControl);
        }

        /// <summary>
        /// Determine if crib is of the specified type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsCribType(CribTypes type)
        {
            // A null CribType is compared as 0, so an unset crib matches the type whose value is
            // 0.
            return ((short)type == CribType.GetValueOrDefault(0));
        }

        /// <summary>
        /// Determine if crib is of the specified ordering type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsCribOrderType(CribOrderTypes type)
        {
            // Same null-as-zero rule as IsCribType, applied to the byte order type.
            return ((byte)type == CribOrderType.GetValueOrDefault((byte)0));
        }

        /// <summary>
        /// Determine if crib is of the specified default issue vendor
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsVendorOptionType(CribVendorOptions type)
        {
            // Same null-as-zero rule, applied to the vendor option.
            return ((byte)type == CribVendorOption.GetValueOrDefault((byte)0));
        }

        /// <summary>
        /// Determine if crib is configured for item centric bins.
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsItemCentric
        {
            get
            {
                // Null becomes 0, and any positive value makes the crib item centric.
                // IsBinTypeAllowed uses this to choose which bin types to reject.
                int nOption = ItemCentricOption.GetValueOrDefault((byte)0);
                return (0 < nOption);
            }
        }

        /// <summary>
        /// Get bin prefix used to identify a bin physically located in this crib.
        /// </summary>
        /// <returns>The crib id, right justified to 2 characters followed by a dash.</returns>
        public string GetCribBinPrefix()
        {
            // Pads to at least two digits. Crib 5 gives "05-", crib 12 gives "12-", and crib 123
            // gives "123-", because D2 sets a minimum width, not a maximum.
            return string.Format("{0:D2}-", CribMember);
        }

        /// <summary>
        /// Returns the crib associated with the primary bin of an item centric crib
        /// </summary>
        /// <returns></returns>
        public int GetPrimaryCrib()
        {
            // A null PrimaryCrib makes the lifted comparison false, so the crib's own number is
            // returned. Crib 3 with PrimaryCrib 7 returns 7, while null or 0 returns 3.
            return ((PrimaryCrib > 0) ? PrimaryCrib.Value : CribMember);
        }

        /// <summary>
        /// Registers each table and column that stores a crib number, one call per pair, together
        /// with the IntegrityRule given for it.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            // Cribs that are directly attached to the database with CribMember fields.

            IMPLEMENT_RELATEDTABLEEX("Station", "Crib", IntegrityRule.DRT_REQUIRED);

            IMPLEMENT_RELATEDTABLEEX("Trans", "Crib", IntegrityRule.DRT_NULLIFYREF);
            IMPLEMENT_RELATEDTABLEEX("PendingOrder", "Crib", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("PODetail", "Crib", IntegrityRule.DRT_NULLIFYREF);

            IMPLEMENT_RELATEDTABLEEX("ItemInventory", "Crib", IntegrityRule.DRT_DELETEREF);
            // These entries pass a rule value of zero cast to IntegrityRule rather than a named
            // member.
            IMPLEMENT_RELATEDTABLEEX("Inventry", "ItemStockFromCrib", (IntegrityRule)0);
            // Entries that name the Crib table itself cover other crib rows pointing at this one,
            // through ReturnToCrib, CribStockFromCrib, PrimaryCrib and DeviceCrib.
            IMPLEMENT_RELATEDTABLEEX("Crib", "ReturnToCrib", (IntegrityRule)0);

            IMPLEMENT_RELATEDTABLEEX("Crib", "CribStockFromCrib", (IntegrityRule)0);

            IMPLEMENT_RELATEDTABLEEX("Transfers", "TrackingCrib", IntegrityRule.DRT_REQUIRED);

            IMPLEMENT_RELATEDTABLEEX("BatchLog", "BatchCrib", IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("BatchLog", "BatchHomeCrib", IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("CribSpace", "Crib", IntegrityRule.DRT_REQUIRED);

            IMPLEMENT_RELATEDTABLEEX("Crib", "PrimaryCrib", IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("CribSpace", "Crib", IntegrityRule.DRT_DELETEREF); // Purge space information with the crib or if linked record is delete.                

            IMPLEMENT_RELATEDTABLEEX("ItemSerial", "HomeCrib", IntegrityRule.DRT_REQUIRED);

            IMPLEMENT_RELATEDTABLEEX("WO", "PartsCrib", (IntegrityRule)0);
            IMPLEMENT_RELATEDTABLEEX("WODefSchedule", "PartsCrib", (IntegrityRule)0);

            IMPLEMENT_RELATEDTABLEEX("SecAuditHistory", "Crib", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("CycleCountSettings", "Crib", IntegrityRule.DRT_DELETEREF);

            // Two columns of one table are registered by separate calls, one rule per column.
            IMPLEMENT_RELATEDTABLEEX("NetStatX", "StationNumber", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("NetStatX", "StationOwner", IntegrityRule.DRT_DELETEREF);

            // The column argument holds a newline between the key column name and a further term.
            // Both are passed as one string.
            IMPLEMENT_RELATEDTABLEEX("LinkedFiles", "KeyName\nTableType=10", IntegrityRule.DRT_DELETEREF);

            IMPLEMENT_RELATEDTABLEEX("DeviceRouting", "DeviceCrib", IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("EmployeeCrib", "Crib", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("Request", "ReqCrib", IntegrityRule.DRT_REQUIRED);

            IMPLEMENT_RELATEDTABLEEX("RFID", "OverrideCrib", IntegrityRule.DRT_REQUIRED);

            // SetCribType stores a crib's DeviceCrib, so this entry covers cribs whose device crib
            // is this one.
            IMPLEMENT_RELATEDTABLEEX("Crib", "DeviceCrib", IntegrityRule.DRT_REQUIRED);
        }

        /// <summary>
        /// Load the Referential Integrity definitions into the RelatedTableList.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            // Delegates to the static registration, so the rule list lives in a single method.
            AddClassReferentialIntegrityRules();
        }

        /// <summary>
        /// Provider of current crib.
        /// </summary>
        public static ICurrentCribProvider Provider
        {
            get
            {
                // Built on first use and kept in a static field, so every later read returns the
                // same provider until the setter replaces it.
                if (_provider == null)
                {
                    string strType = CurrentCribProvider;
                    // A configured value is treated as a type name, loaded with Type.GetType and
                    // created through its parameterless constructor. The created object must
                    // implement ICurrentCribProvider, or the cast throws InvalidCastException.
                    if (!string.IsNullOrEmpty(strType))
                    {
                        Type type = Type.GetType(strType);
                        _provider = (ICurrentCribProvider)Activator.CreateInstance(type);
                    }
                    else
                    {
                        // With no setting, the built-in CurrentCribProvider type is created.
                        _provider = new CurrentCribProvider();
                    }
                }

                return _provider;
            }
            set
            {
                // Assigning replaces the provider for the whole process. Assigning null makes the
                // next read build one again from the settings.
                _provider = value;
            }
        }
        private static ICurrentCribProvider _provider = null;

        /// <summary>
        /// Name of type to be used as the current crib provider.
        /// </summary>
        public static string CurrentCribProvider
        {
            get
            {
                // Reads the "CurrentCribProvider" key from appSettings. A missing key gives null,
                // which is turned into an empty string so the caller needs only one emptiness
                // check.
                string strCrib = ConfigurationManager.AppSettings["CurrentCribProvider"];
                if (string.IsNullOrEmpty(strCrib))
                    strCrib = string.Empty;

                return strCrib;
            }
        }




        /// <summary>
        /// Gets an Int32 value of the CribMember of the CurrentCrib.
        /// </summary>
        [Browsable(false)]
        public static int CurrentCribNo
        {
            // Asks the provider on every read. Nothing here caches the number.
            get { return Provider.CurrentCrib; }
        }

        /// <summary>
        /// Gets a Crib object of the CurrentCrib.
        /// </summary>
        [Browsable(false)]
        public static Crib CurrentCrib
        {
            // The provider's number is narrowed to short to match the cache key. Callers in this
            // class check for a null result.
            get { return CribCache.ReadCache((short)CurrentCribNo); }
        }

        public static Crib GetCachedCrib(int nCrib)
        {
            // Zero or negative numbers return null without reading the cache.
            return (0 < nCrib) ? CribCache.ReadCache((short)nCrib) : null;
        }

        public static string GetCachedCribDescription(int nCrib)
        {
            // Zero returns an empty string at once. A negative or uncached crib also yields an
            // empty string, through the null check below.
            if (0 == nCrib) return string.Empty;

            Crib crib = GetCachedCrib(nCrib);
            return (crib == null) ? string.Empty : crib.Name;
        }

        /// <summary>
        /// Append a cached area filter to a SQL string with AND.
        /// If the cached CurrentCrib is in an area, the resulting AreaFilter will be over the entire area,
        /// otherwise it will be a filter on the CurrentCrib only.
        /// </summary>
        /// <param name="strFilter">SQL string to be appended with area filter.</param>
        public static void AppendCurrentAreaFilter(ref string strFilter)
        {
            // Builds the current crib's area condition on the CRIB column and joins it to the
            // given string with AND through the SQL helper.
            SQLHelper.AppendWhereSQL(ref strFilter, "AND", Crib.GetCurrentAreaFilter());
        }

        /// <summary>
        /// Append the AreaFilter to a SQL string with AND.
        /// If the CurrentCrib is in an area, the resulting AreaFilter will be over the entire area,
        /// otherwise it will be a filter on the CurrentCrib only.
        /// </summary>
        /// <param name="strFilter">SQL string to be appended with area filter.</param>
        public void AppendAreaFilter(ref string strFilter)
        {
            // Uses the column name "Crib" with no extra format text, so only the area condition is
            // appended.
            AppendAreaFilter(ref strFilter, "Crib", string.Empty, null);
        }

        /// <summary>
        /// Append a cached area filter to a SQL string with AND.
        /// If the current CurrentCrib is in an area, the resulting AreaFilter will be over the entire area,
        /// otherwise it will be a filter on the CurrentCrib only.
        /// </summary>
        /// <param name="strFilter">SQL string to be appended with area filter.</param>
        ///<param name="strFieldName">filter field name</param>
        public static void AppendCurrentAreaFilter(SQLFilterBuilder strFilter, string strFieldName)
        {
            // Builds from the current crib number. If that crib is not cached, the condition
            // covers the single number only.
            strFilter.AppendWhereSQL("AND", Crib.GetAreaCribListFilter(Crib.CurrentCribNo, strFieldName));
        }

        /// <summary>
        /// Append the AreaFilter to a SQL string with AND.
        /// If the CurrentCrib is in an area, the resulting AreaFilter will be over the entire area,
        /// otherwise it will be a filter on the Crib only.
        /// </summary>
        /// <param name="strFilter">SQL string to be appended with area filter.</param>
        public void AppendAreaFilter(SQLFilterBuilder strFilter)
        {
            // The column name defaults to "CRIB".
            AppendAreaFilter(strFilter, "CRIB");
        }

        /// <summary>
        /// Append the AreaFilter to a SQL string with AND.
        /// If the CurrentCrib is in an area, the resulting AreaFilter will be over the entire area,
        /// otherwise it will be a filter on the CurrentCrib only.
        /// </summary>
        /// <param name="strFilter">SQL string to be appended with area filter.</param>
        ///<param name="strFieldName">filter field name</param>
        public void AppendAreaFilter(SQLFilterBuilder strFilter, string strFieldName)
        {
            // Uses this instance's own area list, not the current crib's.
            strFilter.AppendWhereSQL("AND", GetAreaCribListFilter(strFieldName));
        }

        /// <summary>
        /// Append the AreaFilter to a SQL string with AND.
        /// If the CurrentCrib is in an area, the resulting AreaFilter will be over the entire area,
        /// otherwise it will be a filter on the CurrentCrib only.
        /// </summary>
        /// <param name="strFilter">SQL string to be appended with area filter.</param>
        /// <param name="strFieldName">Field name which shall be used with the AREA Field for filtering records.</param>
        /// <param name="strFormat">format string</param>
        /// <param name="parameters">parameters as string</param>
        public void AppendAreaFilter(ref string strFilter, string strFieldName, string strFormat, params object[] parameters)
        {
            // Computed first because every branch below appends it.
            string strAreaFilter = GetAreaFilter(strFieldName);

            string strFilterText = string.Empty;
            if (!string.IsNullOrEmpty(strFormat))
            {
                // Format text is expanded only when non-empty; otherwise the parameters are
                // ignored.
                strFilterText = string.Format(strFormat, parameters);
            }

            // Example: strFilter "A=1", strFormat "B={0}" with parameter 2, and crib 3 with no
            // area give "A=1 AND (B=2) AND Crib=3".
            if (!string.IsNullOrEmpty(strFilter))
            {
                if (!string.IsNullOrEmpty(strFilterText))
                {
                    strFilter = strFilter + " AND (" + strFilterText + ")";
                }

                strFilter = strFilter + " AND " + strAreaFilter;
            }
            else
            {
                // With an empty incoming filter, the format text, if any, becomes the filter and
                // is wrapped. "B=2" turns into "(B=2) AND Crib=3", and with no text at all the
                // result is just "Crib=3".
                if (!string.IsNullOrEmpty(strFilterText))
                {
                    strFilter = strFilterText;
                }

                if (!string.IsNullOrEmpty(strFilter))
                    strFilter = "(" + strFilter + ") AND " + strAreaFilter;
                else
                    strFilter = strAreaFilter;
            }
        }

        /// <summary>
        /// Filter for this crib or all cribs in the same area.
        /// </summary>
        /// <returns>The filter clause</returns>
        public string GetAreaFilter()
        {
            // Uses the column name "Crib".
            return GetAreaFilter("Crib");
        }

        /// <summary>
        /// Filter for this crib or all cribs in the same area.
        /// </summary>
        /// <param name="strFieldName">filter field name</param>
        /// <returns>The filter clause</returns>
        public string GetAreaFilter(string strFieldName)
        {
            string strAreaFilter;
            // A crib with no area gives an equality such as "Crib=5". A crib in an area gives the
            // IN list of every crib with that area name.
            if (string.IsNullOrEmpty(_cribArea))
            {
                strAreaFilter = string.Format("{0}={1}", strFieldName, _cribMember);
            }
            else
            {
                // The list comes from GetAreaCribListFilter, which keeps the crib numbers on this
                // instance after the first call.
                strAreaFilter = GetAreaCribListFilter(strFieldName).ToString();
            }
            return strAreaFilter;
        }

        /// <summary>
        /// Filter for this crib or all cribs in the same area.
        /// </summary>
        /// <param name="nCrib">Crib number</param>
        /// <param name="strFieldName">filter field name</param>
        /// <returns>The filter clause</returns>
        public static string GetAreaFilter(int nCrib, string strFieldName)
        {
            // Falls back to a plain equality when the crib is not cached, so no area is looked up
            // in that case.
            Crib crib = Crib.GetCachedCrib(nCrib);
            if (crib == null)
                return string.Format("{0}={1}", strFieldName, nCrib);
            else
                return crib.GetAreaFilter(strFieldName);
        }

        /// <summary>
        /// Get the unique areas recognized by the system
        /// </summary>
        /// <returns></returns>
        public static List<string> GetCribAreasList()
        {
            // Reads every crib row with a non-null area. The loop then drops repeats, so each name
            // appears once, in the order the rows arrive.
            Csla.WORMapper.WORMapperReadOnlyListBase<Crib> areaList = Csla.WORMapper.WORMapperBusinessBase<Crib>.GetReadOnlyList("CRIBAREA IS NOT NULL", "CRIBAREA");
            List<string> areas = new List<string>(areaList.Count);
            foreach (Crib area in areaList)
            {
                // Contains uses ordinary case-sensitive string equality, so names that differ only
                // in case are kept as separate areas.
                if (!areas.Contains(area.CribArea))
                    areas.Add(area.CribArea);
            }
            return areas;
        }

        public static List<int> GetAreaCribList(int nCrib)
        {
            // An uncached crib, or one with no area, gives a one-element list holding just the
            // given number.
            Crib crib = Crib.GetCachedCrib(nCrib);
            if (crib != null && !string.IsNullOrEmpty(crib.CribArea))
                return GetAreaCribList(crib.CribArea);
            else
                return new List<int>(new int[] { nCrib });
        }

        public List<int> GetAreaCribList()
        {
            // Works like the static overload but uses this instance's own area and number.
            if (!string.IsNullOrEmpty(CribArea))
                return GetAreaCribList(CribArea);
            else
                return new List<int>(new int[] { CribMember });
        }

        public static List<int> GetAreaCribList(string area)
        {
            // Queries the database on each call for cribs whose CRIBAREA equals the given name. A
            // name with no rows gives an empty list.
            Csla.WORMapper.WORMapperReadOnlyListBase<Crib> cribList = Csla.WORMapper.WORMapperBusinessBase<Crib>.GetReadOnlyList("CRIBAREA={0}", "CRIB", area);
            List<int> cribNums = new List<int>(cribList.Count);
            foreach (Crib crib in cribList)
            {
                cribNums.Add(crib.CribMember);
            }
            return cribNums;
        }

        /// <summary>
        /// Filter for this crib or all cribs in the same area.
        /// </summary>
        /// <param name="strFieldName">filter field name</param>
        /// <returns>The filter clause</returns>
        public SQLFilterBuilder GetAreaCribListFilter(string strFieldName)
        {
            // Fetched once per instance and reused. A later change to CribArea on the same
            // instance does not refresh it.
            if (_areaCribList == null)
                _areaCribList = GetAreaCribList();

            return GetCribListFilter(_areaCribList, strFieldName);
        }

        /// <summary>
        /// Filter for this crib or all cribs in the same area.
        /// </summary>
        /// <param name="nCrib">Crib number</param>
        /// <param name="strFieldName">filter field name</param>
        /// <returns>The filter clause</returns>
        public static SQLFilterBuilder GetAreaCribListFilter(int nCrib, string strFieldName)
        {
            // The static form looks the crib up through the cache on every call and keeps nothing
            // between calls.
            return GetCribListFilter(GetAreaCribList(nCrib), strFieldName);
        }

        public static SQLFilterBuilder GetCribListFilter(System.Collections.IList cribList, string strFieldName)
        {
            // The builder starts from the column name, so the operators appended below follow it
            // directly.
            SQLFilterBuilder strFilter = new SQLFilterBuilder(strFieldName);

            // One crib gives an equality, for example "CRIB=7". Any other count gives an IN list,
            // so cribs 3, 4 and 9 give "CRIB IN (3,4,9)".
            if (cribList.Count == 1)
            {
                strFilter.AppendFormat("={0}", cribList[0]);
            }
            else
            {
                strFilter.Append(" IN (");
                for (int ii = 0; ii < cribList.Count; ii++)
                    strFilter.AppendFormat("{0},", cribList[ii]);

                // Removes the trailing comma left by the loop. An empty list leaves no comma, and
                // the result is "CRIB IN ()".
                if (cribList.Count > 0)
                    strFilter.Remove(strFilter.Length - 1, 1);

                strFilter.Append(')');
            }

            return strFilter;
        }

        public static bool InSameArea(int crib, int otherCrib)
        {
            // Equal numbers count as the same area even when neither crib is cached.
            if (crib == otherCrib)
                return true;

            Crib thisCrib = GetCachedCrib(crib);
            // An uncached first crib returns false.
            return (thisCrib != null && thisCrib.InSameArea(otherCrib));
        }

        public bool InSameArea(int otherCrib)
        {
            return InSameArea(GetCachedCrib(otherCrib));
        }

        public bool InSameArea(Crib otherCrib)
        {
            // Null, which includes an uncached crib passed through the int overload, is never in
            // the same area.
            if (otherCrib == null)
                return false;

            // True for the same crib number. Otherwise true only when this crib has an area and
            // the other crib's area equals it under a culture-sensitive, case-sensitive
            // comparison. A crib without an area matches only itself.
            return (_cribMember == otherCrib.CribMember ||
                (!string.IsNullOrEmpty(_cribArea) && 0 == string.Compare(otherCrib.CribArea, _cribArea)));
        }

        /// <summary>
        /// Get the crib area of the current crib.
        /// </summary>
        /// <returns>Crib area name or an empty string if the current crib does not belong to an area.</returns>
        public static string GetCurrentArea()
        {
            // CurrentCrib is read twice, and each read goes through the provider and the cache.
            return (CurrentCrib == null) ? string.Empty : CurrentCrib.CribArea;
        }

        /// <summary>
        /// Get CribMember filter of all cribs in the same area as the current crib.
        /// 
        /// Use when database records are associated with a crib and trans must contain
        /// records from all cribs in the same area.
        /// </summary>
        /// <returns>crib number of the current crib</returns>
        public static string GetCurrentAreaFilter()
        {
            // Uses the column name "CRIB".
            return GetCurrentAreaFilter("CRIB");
        }

        /// <summary>
        /// Get filter of all cribs in the same area as the current crib.
        /// </summary>
        /// <param name="strFieldName">Field name to use in the filter.</param>
        /// <returns></returns>
        public static string GetCurrentAreaFilter(string strFieldName)
        {
            // Without a cached current crib, the condition is a plain equality on the provider's
            // number.
            if (CurrentCrib == null)
                return string.Format("{0}={1}", strFieldName, CurrentCribNo);
            else
                return CurrentCrib.GetAreaFilter(strFieldName);
        }

        public string CribOrArea
        {
            get
            {
                // Example: area "North" gives "Area 'North'", while crib 12 with no area gives
                // "12".
                if (!string.IsNullOrEmpty(CribArea))
                    return string.Format("Area '{0}'", CribArea);

                return CribMember.ToString();
            }
        }

        //---------------------------------------------------------------------
        protected static ObjectCache<Crib, short> CribCache
        {
            get
            {
                // Created on first access. The settings below are applied before the cache is
                // stored in the static field.
                if (_cribCache == null)
                {
                    ObjectCache<Crib, short> cache = new ObjectCache<Crib, short>();
                    // Automatic loading is off. GetAllCachedCribs passes its own load flag to
                    // GetList instead.
                    cache.AutoLoad = false;
                    cache.Capacity = 0; // there will be relatively few Crib records.
                    cache.FlushOnTransactionRollback = true;

                    _cribCache = cache;
                }

                return _cribCache;
            }
        }

        public static IList<Crib> GetAllCachedCribs(bool bLoadAll)
        {
            // The flag goes straight to the cache's GetList.
            return CribCache.GetList(bLoadAll);
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Determine if the bin type is valid for the specified crib.
        /// </summary>
        /// <param name="nCrib">crib member id</param>
        /// <param name="nBinType">bin type to check</param>
        /// <returns>True if the bin type is valid.</returns>
        public static bool IsBinTypeAllowed(int nCrib, STATION.BinTypes nBinType)
        {
            // Starts as allowed. Only a cached crib with a nonzero BinTypeOption can reject a bin
            // type.
            bool bAllowed = true;
            Crib crib = GetCachedCrib(nCrib);
            
            if (crib != null && crib.BinTypeOption.GetValueOrDefault() != 0)
            {
                if (crib.IsItemCentric)
                {
                    // Item-centric cribs reject Normal bins, and reject Primary bins when the crib
                    // points at a different primary crib. Crib 3 with PrimaryCrib 7 rejects
                    // Primary, while crib 3 with no PrimaryCrib accepts it.
                    if ((nBinType == STATION.BinTypes.Normal) || 
                        ((nBinType == STATION.BinTypes.Primary) && (crib.GetPrimaryCrib() != crib.CribMember)))
                    {
                        bAllowed = false;
                    }
                }
                else
                {
                    // Cribs that are not item centric reject Primary and Secondary bins and accept
                    // every other type.
                    if ((nBinType == STATION.BinTypes.Primary) ||
                        (nBinType == STATION.BinTypes.Secondary))
                    {
                        bAllowed = false;
                    }
                }
            }

            return bAllowed;
        }

        /// <summary>
        /// Number of transfers out of this crib that have not been completed.
        /// </summary>
        [Browsable(false)]
        public int TransfersOut
        {
            get
            {
                // Runs a count query on every read and caches nothing.
                return WORMapperBusinessBase<Transfers>.Count(string.Format("CribFrom={0}", _cribMember));
            }
        }

        /// <summary>
        /// Get ATR email address, if no address, return AOR address.
        /// </summary>
        /// <returns>email address</returns>
        public string GetATRAlertEMailAddress()
        {
            // A null or empty ATR address falls back to AlertEMailAddress, which may itself be
            // null.
            return (!string.IsNullOrEmpty(ATRAlertEmailAddress)) ? ATRAlertEmailAddress : AlertEMailAddress;
        }

        //---------------------------------------------------------------------

        private static PropertyInfo<OptionValueList> OptionValueListProperty =
            RegisterProperty<OptionValueList>(new PropertyInfo<OptionValueList>("OptionValueList"));

        public OptionValueList OptionValueList
        {
            get
            {
                // Loaded on first read from the crib number and the effective template number. A
                // later template change does not reload a list that is already loaded.
                if (!FieldManager.FieldExists(OptionValueListProperty) ||
                    ReadProperty(OptionValueListProperty) == null)
                {
                    OptionValueList values = OptionValueList.GetOptionListForCrib(this.CribMember, this.SettingsTemplateNo);
                    LoadProperty(OptionValueListProperty, values);
                }
                return GetProperty(OptionValueListProperty);
            }
        }

        /// <summary>
        /// Get the settings template number associated with this crib.
        /// If crib doesn't specify an override, use the site's setting otherwise null.
        /// </summary>
        public int? SettingsTemplateNo
        {
            get
            {
                // The crib's own value wins, then the site's value. The result is null when the
                // crib has none and SiteID resolves to no profile.
                if (CribSettingsTemplateNo.HasValue)
                    return CribSettingsTemplateNo;

                // SiteProfile looks up SiteID on each read, so this path looks it up twice.
                if (SiteProfile != null)
                    return SiteProfile.SiteSettingsTemplateNo;

                return null;
            }

            set
            {
                 // Writes only the crib's own column, so setting null makes the crib fall back to
                 // the site's template again.
                 CribSettingsTemplateNo = value;
            }
        }

        //---------------------------------------------------------------------

        void ISettingsTemplate.AttachOption(ATRSettings value)
        {
            // Ties the settings object to this crib by its number.
            value.Crib = (int)CribMember;
        }

        //----------------------------------------------------------------------------
        protected override void AddBusinessRules()
        {
            // Base rules are added before the crib-specific rules below.
            base.AddBusinessRules();

            // Add other validation rules
            ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<short>, new CommonRules.IntegerMinValueRuleArgs("CribMember", 1));
            // Once a crib is saved its number cannot change, which keeps the key fixed for the
            // rows registered in the integrity rules.
            ValidationRules.AddRule<Crib>(CustomRules.AllowPropertyChangeOnlyIfNew<Crib>, "CribMember");
            ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<short>, new CommonRules.IntegerMinValueRuleArgs("CribCheckOutTimeLimit", 0));
            // SiteID must be non-empty, and the HasSiteAccess rule also runs on it.
            ValidationRules.AddRule(CommonRules.StringRequired, "SiteID");
            ValidationRules.AddRule(CustomRules.HasSiteAccess, "SiteID");
            // Both alert address properties use the same address validation rule.
            ValidationRules.AddRule(CustomRules.ValidateEMailAddress, "AlertEMailAddress");
            ValidationRules.AddRule(CustomRules.ValidateEMailAddress, "ATRAlertEmailAddress");
        }

        //----------------------------------------------------------------------------

        /// <summary>
        /// Gets the formatted crib key value and name for display use.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string CribWithName
        {
            get
            {
                // Example: crib 12 named "Main" gives "12 - Main".
                return string.Format("{0} - {1}", CribMember, Name);
            }
        }

        public short? PrimaryCribShort
        {
            get
            {
                // Converts between the int column and a short view. Null maps to null in both
                // directions.
                return (PrimaryCrib != null) ? (short)PrimaryCrib.GetValueOrDefault() : (short?)null;
            }
            set
            {
                PrimaryCrib = (value != null) ? (int)value.GetValueOrDefault() : (int?)null;
            }
        }

        [Browsable(false)]
        public SiteProfile SiteProfile
        {
            get
            {
                // Looks the profile up by SiteID on every read.
                return SiteProfile.Get(SiteID);
            }
        }

        public string SiteDescription
        {
            get
            {
                SiteProfile siteProfile = this.SiteProfile;
                // Empty when SiteID resolves to no profile.
                return (siteProfile == null) ? string.Empty : siteProfile.SiteDescription;
            }
        }

        #region ICribContext Members

        /// <summary>
        /// Get the CribMember from this crib context.
        /// </summary>
        /// <returns>Crib number.</returns>
        public int GetCrib()
        {
            // Widens the short crib number to int.
            return CribMember;
        }

        #endregion

        #region IPrimaryDescription Members

        string IPrimaryDescription.PrimaryDescription
        {
            get
            {
                // Name serves as the record's primary description.
                return Name;
            }
        }

        #endregion

        #region IPagedTransactionListProvider Members

        /// <summary>
        /// The attached transactions with paging support.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public PagedEditableRootListBase<TRANS> PagedTransactionList
        {
            get
            {
                // The condition is rebuilt on every read, but the list loads only when absent, so
                // later reads return the first list.
                SQLFilterBuilder strWhere = new SQLFilterBuilder();

                strWhere.AppendFormat("CRIB={0}", CribMember);

                // The transaction filter hook adds its own conditions to the builder before the
                // list is fetched.
                TRANS.AppendTransactionFilter(strWhere);

                if (!FieldManager.FieldExists(PagedTransactionListProperty) ||
                    ReadProperty(PagedTransactionListProperty) == null)
                    LoadProperty(PagedTransactionListProperty, PagedEditableRootListBase<TRANS>.Get(strWhere.GetFilterString(), string.Empty, strWhere.Parameters));
                return GetProperty(PagedTransactionListProperty);
            }
        }
        /// <summary>
        /// Static registration shared by all instances. The loaded list itself is stored per
        /// instance.
        /// </summary>
        private static PropertyInfo<PagedEditableRootListBase<TRANS>> PagedTransactionListProperty =
            RegisterProperty<PagedEditableRootListBase<TRANS>>(new PropertyInfo<PagedEditableRootListBase<TRANS>>("PagedTransactionList"));

        #endregion

        #region ISiteIDContext Members

        public string GetSiteID()
        {
            return SiteID;
        }

        #endregion

        #region ILinkedFiles Members

        public int LinkedTableType
        {
            // A fixed value taken from LinkedTableTypes.Crib.
            get { return (int)LinkedTableTypes.Crib; }
        }
        #endregion

        /// <summary>
        /// All PODETAIL records for this crib
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public WORMapperReadOnlyListBase<PODETAIL> PODetailList
        {
            get
            {
                // Unlike the paged lists, this reads the stored value directly and loads by crib
                // number only when it is null.
                WORMapperReadOnlyListBase<PODETAIL> list = ReadProperty(PODetailListProperty);
                if (list == null)
                {
                    list = Csla.WORMapper.WORMapperBusinessBase<PODETAIL>.GetReadOnlyList("CRIB={0}", string.Empty, this.CribMember);
                    LoadProperty(PODetailListProperty, list);
                }
                return list;
            }
        }
        private static PropertyInfo<WORMapperReadOnlyListBase<PODETAIL>> PODetailListProperty =
            RegisterProperty<WORMapperReadOnlyListBase<PODETAIL>>(new PropertyInfo<WORMapperReadOnlyListBase<PODETAIL>>("PODetailList"));
       
        //-----------------------------------------------------------
        /// <summary>
        /// All PODETAIL records with paging support
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public PagedEditableRootListBase<PODETAIL> PagedPODetailList
        {
            get
            {

                // Loaded on first read and reused afterwards, so rows added later are not seen by
                // this instance.
                if (!FieldManager.FieldExists(PagedPagedPODetailListListProperty) ||
                    ReadProperty(PagedPagedPODetailListListProperty) == null)
                    LoadProperty(PagedPagedPODetailListListProperty, PagedEditableRootListBase<PODETAIL>.Get("CRIB={0}", string.Empty, this.CribMember));
                return GetProperty(PagedPagedPODetailListListProperty);
            }
        }
        private static PropertyInfo<PagedEditableRootListBase<PODETAIL>> PagedPagedPODetailListListProperty =
        RegisterProperty<PagedEditableRootListBase<PODETAIL>>(new PropertyInfo<PagedEditableRootListBase<PODETAIL>>("PagedPODetailList"));

        //---------------------------------------------------------------------
        private static KeyValuePair<CribTypes, string>[] _cribTypes = new KeyValuePair<CribTypes, string>[]
        {
            new KeyValuePair<CribTypes, string>(CribTypes.ProLock, "CribMaster ProLock"), 
            new KeyValuePair<CribTypes, string>(CribTypes.ModuLock, "CribMaster ModuLock"), 
            new KeyValuePair<CribTypes, string>(CribTypes.CabLock, "CribMaster CabLock"), 
            new KeyValuePair<CribTypes, string>(CribTypes.AMSToolbox, "AMS Toolbox"), 
            new KeyValuePair<CribTypes, string>(CribTypes.Hybrid, "Hybrid AccuCab/WeighStation"), 
            new KeyValuePair<CribTypes, string>(CribTypes.MagLockOne, "MagLock One"), 
            new KeyValuePair<CribTypes, string>(CribTypes.MultiStoreEL, "MultiStore EL"),
            new KeyValuePair<CribTypes, string>(CribTypes.ToolCube, "ToolCube"), 
            new KeyValuePair<CribTypes, string>(CribTypes.RFIDKiosk, "RFID Kiosk"),
            new KeyValuePair<CribTypes, string>(CribTypes.PointOfUse, "Point of Use"),
            new KeyValuePair<CribTypes, string>(CribTypes.eDrawerGen2, "eDrawer Gen2"),
            new KeyValuePair<CribTypes, string>(CribTypes.RFIDKanban, "RFID Kanban"),
            new KeyValuePair<CribTypes, string>(CribTypes.FreeStock, "FreeStock"),
            new KeyValuePair<CribTypes, string>(CribTypes.WalkInWeighStation, "Walk-in WeighStation"),
            new KeyValuePair<CribTypes, string>(CribTypes.ExpressToolbox, "Express Toolbox"),
            new KeyValuePair<CribTypes, string>(CribTypes.eCab, "eCab"),
            new KeyValuePair<CribTypes, string>(CribTypes.FlexSense, "FlexSense"),
        };

        /// <summary>
        /// Makes sure CRIBTYPE holds a row for each entry of the _cribTypes table, working inside
        /// the caller's transaction.
        /// </summary>
        private static void CheckCribTypes(TransactionContext context)
        {
            // Only the caller that flips the flag from 0 to 1 does the work. Concurrent and later
            // callers return at once, and after a run that does not throw, the check does not
            // repeat in this process.
            if (0 == System.Threading.Interlocked.CompareExchange(ref _checkCribType, 1, 0))
            {
                try
                {
                    // Perhaps update CRIBTYPE table to contain new values.
                    Type enumType = typeof(CribTypes);
                    Array cribTypes = Enum.GetValues(enumType);

                    // Finds the highest CribTypes value, so the count covers the whole range from
                    // 0 to that value.
                    CribTypes maxType = System.Linq.Enumerable.Max(System.Linq.Enumerable.Cast<CribTypes>(cribTypes));
                    // A null count makes the comparison below false, and no rows are added.
                    int? cnt = context.GetScalar<int>("SELECT COUNT(*) FROM CRIBTYPE WHERE CRIBTYPE >= 0 AND CRIBTYPE <= {0}", (int)maxType);

                    // Just check if we have enough record to equal the CribTypes.
                    if (cnt < cribTypes.Length)
                    {
                        // Only types listed in _cribTypes can be added. Each is fetched by key and
                        // created with its description only when missing, so existing rows are
                        // left as they are.
                        foreach (KeyValuePair<CribTypes, string> kvp in _cribTypes)
                        {
                            CribType cribType = WORMapperBusinessBase<CribType>.Get((int)kvp.Key);
                            if (cribType == null)
                            {
                                cribType = WORMapperBusinessBase<CribType>.Create();
                                cribType.CribTypeMember = (int)kvp.Key;
                                cribType.Description = kvp.Value;
                                cribType.Update(context);
                            }
                        }

                        // Invalidates the crib type list cache after the inserts, so later reads
                        // of that list see the new rows.
                        CribTypeList.InvalidateCache();
                    }
                }
                catch (Exception)
                {
                    // Clears the flag before rethrowing, so the next caller repeats the check
                    // after a failure.
                    _checkCribType = 0;

                    throw;
                }
            }
        }

        /// <summary>
        /// The three arguments are the crib number, the new type and the device crib.
        /// </summary>
        [Serializable]
        private class UpdateCribTypeCommand : TransactionalCommand<UpdateCribTypeCommand, int, int, int?> // crib, new type, device crib
        {
            protected override void Execute(TransactionContext context)
            {
                // Crib type rows are checked first, in the same transaction, before the crib is
                // given its new type.
                Crib.CheckCribTypes(context);

                // An unknown crib number stops the command with InvalidOperationException.
                Crib crib = Crib.Get(_arg);
                if (crib == null)
                    throw new InvalidOperationException("Invalid crib specified");

                // The type is narrowed to short for the column.
                crib.CribType = (short)_arg2;
                // A device crib equal to the crib itself is stored as null. Crib 4 with device 4
                // clears it, and crib 4 with device 9 stores 9.
                crib.DeviceCrib = (_arg == _arg3) ? (int?)null : _arg3;

                // Saved through the command's transaction context.
                crib.Update(context);
            }
        }
        
        /// <summary>
        /// Set the crib type and the device crib of a crib.
        /// </summary>
        /// <param name="nCrib">Crib number.</param>
        /// <param name="nCribType">New crib type.</param>
        /// <param name="nDeviceCrib">Device crib; cleared when it equals the crib itself.</param>
        public static void SetCribType(int nCrib, int nCribType, int? nDeviceCrib)
        {
            // Runs UpdateCribTypeCommand with the three arguments in this order.
            TransactionalCommand<UpdateCribTypeCommand, int, int, int?>.Execute(nCrib, nCribType, nDeviceCrib);
        }

        //---------------------------------------------------------------------
        private static DependencyPropertyInfo<UserOverride, int?> UserOverrideObjectProperty =
            (DependencyPropertyInfo<UserOverride, int?>)RegisterProperty<UserOverride>(new DependencyPropertyInfo<UserOverride, int?>("UserOverrideObject"));

        /// <summary>
        /// The attached object from the CribUserOverrideNo to UserOverride
        /// </summary>
        [Browsable(false)]
        public UserOverride UserOverrideObject
        {
            get
            {
                // Resolves from the current CribUserOverrideNo.
                return GetDependencyProperty(UserOverrideObjectProperty,
                    this.CribUserOverrideNo);
            }
            set
            {
                int? nOverrideNo;
                // The dependency property hands back the key of the assigned object. It is copied
                // into CribUserOverrideNo so the number and the object stay in step.
                SetDependencyProperty(UserOverrideObjectProperty, value, out nOverrideNo);
                CribUserOverrideNo = nOverrideNo;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the object references its own UserOverride object.
        /// If the UserOverride object doesn't exist on setting to true, a new one is created.
        /// If the object already exists, it is marked for deletion on setting to false.
        /// </summary>
        public bool IsUserOverride
        {
            get
            {
                // True only with a nonzero override number and an attached override that is not
                // pending deletion.
                return CribUserOverrideNo.GetValueOrDefault(0) != 0 && (UserOverrideObject != null && !UserOverrideObject.DeferredDelete);
            }
            set
            {
                // Compares against the computed state, so setting the current value again does
                // nothing and raises no change.
                if (value != this.IsUserOverride)  // Only if the value has changed
                {
                    if (value)
                    {
                        // Turning the override on reuses one that is pending deletion by clearing
                        // its flag, or otherwise creates a new child override. A new one gets its
                        // number when Update saves it.
                        if (UserOverrideObject == null)
                            UserOverrideObject = UserOverride.CreateChild() as UserOverride;
                        else
                            UserOverrideObject.DeferredDelete = false; // in case the parent was deleted.
                    }
                    else if (UserOverrideObject != null)
                        UserOverrideObject.DeferredDelete = true; // Object got deleted when parent was updated.

                    // Raised under the computed property's name, since no backing field of that
                    // name exists.
                    this.PropertyHasChanged("IsUserOverride");
                }
            }
        }

        /// <summary>
        /// Return bindable list of entries
        /// </summary>
        /// <returns>A Generic list of UserTableInfo.UserTableInfoEntry objects</returns>
        public System.Collections.Generic.IList<UserOverride.UserOverrrideEntry> GetBindableList()
        {
            // Without an override the result is an empty list rather than null.
            if (IsUserOverride)
            {
                System.Collections.Generic.IList<UserOverride.UserOverrrideEntry> entries = UserOverrideObject.GetBindableList();

                if (SiteProfile != null && SiteProfile.IsUserOverride)
                {
                    // fill in the inherited field so the UI can display them in a shaded color if
                    // the user hasn't masked that field.

                    UserTableInfoList list = SiteProfile.GetUserTableInfo();
                    // Matches by position: entry i receives the site's info i. The override list
                    // must therefore have at least as many entries as the site list.
                    for (int i = 0; i < list.Count; i++)
                    {
                        entries[i].InheritedUserTableInfo = list[i];
                    }
                }

                return entries;
            }
            else
            {
                // DAB-2124 - Current Crib doesn't have overrides, return an empty list
                // so the crib filter on forms will know how to handle this situation

                return new List<UserOverride.UserOverrrideEntry>(0);
            }
        }

        /// <summary>
        /// Gets a copy of the effective values for this Crib.  If the Crib
        /// has an user override, these values will reflect them; otherwise
        /// they will be inherited from the site profile.
        ///
        /// To determine whether this Crib has an override, check the
        /// IsUserOverride property.
        /// </summary>
        public UserTableInfoList GetUserTableInfo()
        {
            return GetUserTableInfo(true);
        }

        /// <summary>
        /// Gets effective values for this Crib either with or without user overrides.
        /// 
        /// </summary>
        /// <param name="IncludeOverrides"></param>
        /// <returns></returns>
        internal UserTableInfoList GetUserTableInfo(bool IncludeOverrides)
        {
            UserTableInfoList tableInfoList;

            // Uses the site's values when the site has overrides. Otherwise it uses a clone of the
            // global list, so applying crib overrides leaves the global list unchanged.
            if (SiteProfile != null && SiteProfile.IsUserOverride)
                tableInfoList = SiteProfile.GetUserTableInfo();
            else
                tableInfoList = UserTableInfoList.GlobalList.Clone();

            // Update the user table info for this crib
            if (IncludeOverrides && IsUserOverride)
                ValviVik.CribMaster.Data.UserOverride.ApplyOverrides(UserOverrideObject.GetBindableList(), tableInfoList);

            // With IncludeOverrides false, the crib's own override is skipped and only site or
            // global values are returned.
            return tableInfoList;
        }

        /// <summary>
        /// Gets the effective values for a specific Crib.  If the Crib's
        /// SiteProfile has user overrides enabled, these values will reflect them; otherwise
        /// they will be global values.
        ///
        /// Does not load the Crib instance over the network.
        /// 
        /// To determine whether this Crib has an override, check the
        /// IsUserOverride property.
        ///
        /// To access overrides specific to this crib, instantiate a Crib object with
        /// this crib number, and access the property IsUserOverride.
        /// 
        /// To access site overrides, either do a Crib object with this crib's SiteID, or
        /// query this Crib object's SiteProfile object.
        ///
        /// To access global overrides, directly query the GlobalList object of
        /// UserTableInfo using the static UserTableInfo.GlobalList property.
        /// </summary>
        public static UserTableInfoList GetUserTableInfo(int nCrib)
        {
            // Runs through a command whose execute step finds the crib in the cache rather than
            // loading it.
            return CommandWithArg<UserTableInfoList, GetUserTableInfoCommand, int>.Execute(nCrib);
        }

        [Serializable()]
        private class GetUserTableInfoCommand : CommandWithArg<UserTableInfoList, GetUserTableInfoCommand, int>
        {
            protected override void DataPortal_Execute()
            {
                // Reads the cache only. An uncached crib raises InvalidOperationException with the
                // record-not-found message.
                Crib crib = Crib.GetCachedCrib(_arg);
                if (crib != null)
                    _result = crib.GetUserTableInfo();
                else
                    throw new System.InvalidOperationException(string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_RECORDNOTFOUND, "CRIB", _arg));
            }
        }

        /// <summary>
        /// Called when part deletion detects a missing foreign that matches a
        /// rule in class RelatedTableList. Allows classes to return false to
        /// ignore the integrity rule throw a ReferentialIntegrityException.
        /// </summary>
        /// <param name="rule">The related table integrity rule for this column.</param>
        /// <param name="key">The foreign key value.</param>
        /// <returns>False to throw an exception; True to let the user object instance
        /// decide what do to.</returns>
        protected override bool OnMissingForeignKey(ReferentialIntegrityRule rule, object key)
        {
            // Only missing keys whose primary type is UserOverride get special handling here.
            if (rule.PrimaryType == typeof(UserOverride))
            {
                if (FieldManager.FieldExists(UserOverrideObjectProperty))
                {
                    UserOverride value = this.UserOverrideObject;
                    // A missing key is accepted when it matches a new, unsaved override attached
                    // to this crib, because Update saves that override before the crib row.
                    if (value != null && value.IsNew && object.Equals(value.UserOverrideNo, key))
                        return true;
                }
            }

            // Every other case goes to the base handling.
            return base.OnMissingForeignKey(rule, key);
        }

        /// <summary>
        /// Intercept updates to process the UserOverride object.
        /// </summary>
        /// <param name="transaction"></param>
        public override void Update(TransactionContext transaction)
        {
            // Checks the field first, so an override that was never loaded is not fetched just to
            // be saved.
            if (FieldManager.FieldExists(UserOverrideObjectProperty))
            {
                UserOverride value = this.UserOverrideObject;
                // Overrides that are not dirty are skipped.
                if (value != null && value.IsDirty)
                {
                    if (value.IsDeleted || value.DeferredDelete)
                    {
                        // The override is deleted first, then the number and cached object are
                        // cleared, so the crib row saved below no longer refers to it.
                        value.DeleteNoReferences(transaction);

                        CribUserOverrideNo = null;
                        LoadProperty(UserOverrideObjectProperty, null);
                    }
                    else if (value.IsNew)
                    {
                        // A new override is saved first, so its generated number exists before the
                        // crib row stores it.
                        value.Update(transaction);

                        // The assertion runs only in debug builds.
                        System.Diagnostics.Debug.Assert(value.UserOverrideNo > 0);

                        CribUserOverrideNo = value.UserOverrideNo;
                    }
                }
            }

            // The crib row is saved last, after the override number is settled.
            base.Update(transaction);
        }
        //---------------------------------------------------------------------

        [Browsable(false)]
        [ReadOnly(true)]
        public Csla.WORMapper.WORMapperBusinessListBase<EmployeeCrib> EmployeeCribList
        {
            get
            {
                // Child lists load through the shared related-list helper, keyed by each list's
                // registered property.
                return GetRelatedChildList<EmployeeCrib>(EmployeeCribListProperty);
            }
        }
        //---------------------------------------------------------------------
        private static PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<EmployeeCrib>> EmployeeCribListProperty =
            RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<EmployeeCrib>>(new PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<EmployeeCrib>>("EmployeeCribList"));
        //---------------------------------------------------------------------

        [Browsable(false)]
        public Csla.WORMapper.WORMapperBusinessListBase<CribSpace> CribSpaceList
        {
            get
            {
                // Same related-list loading, for CribSpace rows.
                return GetRelatedChildList<CribSpace>(CribSpaceListProperty);
            }
        }

        private static PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<CribSpace>> CribSpaceListProperty =
            RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<CribSpace>>(new PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<CribSpace>>("CribSpaceList"));

        [Browsable(false)]
        public Csla.WORMapper.WORMapperBusinessListBase<CycleCountSettings> CycleCountSettingsList
        {
            get
            {
                // Same related-list loading, for CycleCountSettings rows.
                return GetRelatedChildList<CycleCountSettings>(CycleCountSettingsListProperty);
            }
        }
        //---------------------------------------------------------------------
        private static PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<CycleCountSettings>> CycleCountSettingsListProperty =
            RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<CycleCountSettings>>(new PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<CycleCountSettings>>("CycleCountSettingsList"));
        //---------------------------------------------------------------------

        [Browsable(false)]
        public Csla.WORMapper.WORMapperBusinessListBase<LinkedFiles> LinkedFilesList
        {
            get
            {
                // Same related-list loading, for LinkedFiles rows.
                return GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty);
            }
        }
        //---------------------------------------------------------------------
        private static PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty =
            RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<LinkedFiles>>(new PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));
        //---------------------------------------------------------------------
        public Csla.WORMapper.WORMapperBusinessListBase<STATION> BinList
        {
            get
            {
                // Returns the related STATION rows through the same helper.
                return GetRelatedChildList<STATION>(BinListProperty);
            }
        }
        private static PropertyInfo<WORMapperBusinessListBase<STATION>> BinListProperty =
            RegisterProperty<WORMapperBusinessListBase<STATION>>(new PropertyInfo<WORMapperBusinessListBase<STATION>>("BinList"));
        //---------------------------------------------------------------------

        [ReadOnly(true)]
        [Browsable(false)]
        public Csla.WORMapper.WORMapperBusinessListBase<TableAuditHistory> AuditHistory
        {
            get
            {
                // Returns the related TableAuditHistory rows through the same helper.
                return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty);
            }
        }

        //---------------------------------------------------------------------
        private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty =
            RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
        //---------------------------------------------------------------------

        [ReadOnly(true)]
        [Browsable(false)]
        public Csla.WORMapper.WORMapperBusinessListBase<TRANS> TransactionList
        {
            get
            {
                // Returns the related TRANS rows, without the paging or the extra transaction
                // filter used by PagedTransactionList.
                return GetRelatedChildList<TRANS>(TransactionListProperty);
            }
        }

        //---------------------------------------------------------------------
        private static PropertyInfo<WORMapperBusinessListBase<TRANS>> TransactionListProperty =
            RegisterProperty<WORMapperBusinessListBase<TRANS>>(new PropertyInfo<WORMapperBusinessListBase<TRANS>>("TransactionList"));
        //---------------------------------------------------------------------

        #endregion

        //------------------------------------------------------------------------------------------------------
        #region Data Properties

        [DataObjectField(true, false)]
        [ValviVik.CribMaster.Util.DisplayColumn("Crib", 0)]
        [DataMember]
        public short CribMember
        {
            get { return _cribMember; }
            // Every column setter follows one pattern: skip when the value is unchanged, report
            // the old value and field name, assign, then raise the change. The field name passed
            // must match the IObjectHelper key for that field.
            set
            {
                if (_cribMember != value)
                {
                    OnPropertyChanging("CribMember", _cribMember, "_cribMember");
                    _cribMember = value;
                    OnPropertyChanged("CribMember");
                }
            }
        }

        [DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Name", 1)]
        public string Name
        {
            get { return _name; }
            set
            {
                // Name feeds the primary description, CribWithName and the cached description
                // lookups.
                if (_name != value)
                {
                    OnPropertyChanging("Name", _name, "_name");
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        [DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Type", 6)]
        public short? CribType
        {
            get { return _cribType; }
            set
            {
                // IsCribType compares against this value, with null read as 0.
                if (_cribType != value)
                {
                    OnPropertyChanging("CribType", _cribType, "_cribType");
                    _cribType = value;
                    OnPropertyChanged("CribType");
                }
            }
        }

        [DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Comment", 4)]
        public string Comments
        {
            get { return _comments; }
            set
            {
                if (_comments != value)
                {
                    OnPropertyChanging("Comments", _comments, "_comments");
                    _comments = value;
                    OnPropertyChanged("Comments");
                }
            }
        }

        [DataMember]
        public int? User1
        {
            get { return _user1; }
            set
            {
                if (_user1 != value)
                {
                    OnPropertyChanging("User1", _user1, "_user1");
                    _user1 = value;
                    OnPropertyChanged("User1");
                }
            }
        }

        [DataMember]
        public int? User2
        {
            get { return _user2; }
            set
            {
                if (_user2 != value)
                {
                    OnPropertyChanging("User2", _user2, "_user2");
                    _user2 = value;
                    OnPropertyChanged("User2");
                }
            }
        }

        [DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Label Printer", 3)]
        public string LabelPrinterName
        {
            get { return _labelPrinterName; }
            set
            {
                if (_labelPrinterName != value)
                {
                    OnPropertyChanging("LabelPrinterName", _labelPrinterName, "_labelPrinterName");
                    _labelPrinterName = value;
                    OnPropertyChanged("LabelPrinterName");
                }
            }
        }

        [ValviVik.CribMaster.Util.DisplayColumn("Area", 2)]
        [DataMember]
        public string CribArea
        {
            get { return _cribArea; }
            set
            {
                // Changing the area does not clear the area list already kept on this instance.
                if (_cribArea != value)
                {
                    OnPropertyChanging("CribArea", _cribArea, "_cribArea");
                    _cribArea = value;
                    OnPropertyChanged("CribArea");
                }
            }
        }

        [DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Site", 5)]
        public string SiteID
        {
            get { return _siteID; }
            set
            {
                // SiteID drives SiteProfile, SiteDescription and the settings template fallback.
                if (_siteID != value)
                {
                    OnPropertyChanging("SiteID", _siteID, "_siteID");
                    _siteID = value;
                    OnPropertyChanged("SiteID");
                }
            }
        }

        [DataMember]
        public short? ReturnToCrib
        {
            get { return _returnToCrib; }
            set
            {
                if (_returnToCrib != value)
                {
                    OnPropertyChanging("ReturnToCrib", _returnToCrib, "_returnToCrib");
                    _returnToCrib = value;
                    OnPropertyChanged("ReturnToCrib");
                }
            }
        }

        [DataMember]
        public string AlertEMailAddress
        {
            get { return _alertEMailAddress; }
            set
            {
                if (_alertEMailAddress != value)
                {
                    OnPropertyChanging("AlertEMailAddress", _alertEMailAddress, "_alertEMailAddress");
                    _alertEMailAddress = value;
                    OnPropertyChanged("AlertEMailAddress");
                }
            }
        }

        [DataMember]
        public byte? CribOrderType
        {
            get { return _cribOrderType; }
            set
            {
                if (_cribOrderType != value)
                {
                    OnPropertyChanging("CribOrderType", _cribOrderType, "_cribOrderType");
                    _cribOrderType = value;
                    OnPropertyChanged("CribOrderType");
                }
            }
        }

        [DataMember]
        public short? CribStockFromCrib
        {
            get { return _cribStockFromCrib; }
            set
            {
                if (_cribStockFromCrib != value)
                {
                    OnPropertyChanging("CribStockFromCrib", _cribStockFromCrib, "_cribStockFromCrib");
                    _cribStockFromCrib = value;
                    OnPropertyChanged("CribStockFromCrib");
                }
            }
        }

        [DataMember]
        public string CribTelephone
        {
            get { return _cribTelephone; }
            set
            {
                if (_cribTelephone != value)
                {
                    OnPropertyChanging("CribTelephone", _cribTelephone, "_cribTelephone");
                    _cribTelephone = value;
                    OnPropertyChanged("CribTelephone");
                }
            }
        }

        [DataMember]
        public bool? TransferInPackageSize
        {
            get { return _transferInPackageSize; }
            set
            {
                if (_transferInPackageSize != value)
                {
                    OnPropertyChanging("TransferInPackageSize", _transferInPackageSize, "_transferInPackageSize");
                    _transferInPackageSize = value;
                    OnPropertyChanged("TransferInPackageSize");
                }
            }
        }

        [DataMember]
        public bool? RequireWOForIssue
        {
            get { return _requireWOForIssue; }
            set
            {
                if (_requireWOForIssue != value)
                {
                    OnPropertyChanging("RequireWOForIssue", _requireWOForIssue, "_requireWOForIssue");
                    _requireWOForIssue = value;
                    OnPropertyChanged("RequireWOForIssue");
                }
            }
        }

        [DataMember]
        public bool? EnableSiteTransfers
        {
            get { return _enableSiteTransfers; }
            set
            {
                if (_enableSiteTransfers != value)
                {
                    OnPropertyChanging("EnableSiteTransfers", _enableSiteTransfers, "_enableSiteTransfers");
                    _enableSiteTransfers = value;
                    OnPropertyChanged("EnableSiteTransfers");
                }
            }
        }

        [DataMember]
        public short? CribCheckOutTimeLimit
        {
            get { return _cribCheckOutTimeLimit; }
            set
            {
                if (_cribCheckOutTimeLimit != value)
                {
                    OnPropertyChanging("CribCheckOutTimeLimit", _cribCheckOutTimeLimit, "_cribCheckOutTimeLimit");
                    _cribCheckOutTimeLimit = value;
                    OnPropertyChanged("CribCheckOutTimeLimit");
                }
            }
        }

        [DataMember]
        public byte? OrderReviewOption
        {
            get { return _orderReviewOption; }
            set
            {
                if (_orderReviewOption != value)
                {
                    OnPropertyChanging("OrderReviewOption", _orderReviewOption, "_orderReviewOption");
                    _orderReviewOption = value;
                    OnPropertyChanged("OrderReviewOption");
                }
            }
        }

        [DataMember]
        public byte? TrackSpaceOption
        {
            get { return _trackSpaceOption; }
            set
            {
                if (_trackSpaceOption != value)
                {
                    OnPropertyChanging("TrackSpaceOption", _trackSpaceOption, "_trackSpaceOption");
                    _trackSpaceOption = value;
                    OnPropertyChanged("TrackSpaceOption");
                }
            }
        }

        [DataMember]
        public int? PrimaryCrib
        {
            get { return _primaryCrib; }
            set
            {
                // Read by GetPrimaryCrib, PrimaryCribShort and PrimaryCribObject.
                if (_primaryCrib != value)
                {
                    OnPropertyChanging("PrimaryCrib", _primaryCrib, "_primaryCrib");
                    _primaryCrib = value;
                    OnPropertyChanged("PrimaryCrib");
                }
            }
        }

        [DataMember]
        public byte? ItemCentricOption
        {
            get { return _itemCentricOption; }
            set
            {
                // Any positive value makes IsItemCentric true.
                if (_itemCentricOption != value)
                {
                    OnPropertyChanging("ItemCentricOption", _itemCentricOption, "_itemCentricOption");
                    _itemCentricOption = value;
                    OnPropertyChanged("ItemCentricOption");
                }
            }
        }

        [DataMember]
        public byte? BinTypeOption
        {
            get { return _binTypeOption; }
            set
            {
                // A nonzero value turns on the checks in IsBinTypeAllowed.
                if (_binTypeOption != value)
                {
                    OnPropertyChanging("BinTypeOption", _binTypeOption, "_binTypeOption");
                    _binTypeOption = value;
                    OnPropertyChanged("BinTypeOption");
                }
            }
        }

        [DataMember]
        public byte? AutoDeleteOption
        {
            get { return _autoDeleteOption; }
            set
            {
                if (_autoDeleteOption != value)
                {
                    OnPropertyChanging("AutoDeleteOption", _autoDeleteOption, "_autoDeleteOption");
                    _autoDeleteOption = value;
                    OnPropertyChanged("AutoDeleteOption");
                }
            }
        }

        [DataMember]
        public string CribVendorNumber
        {
            get { return _cribVendorNumber; }
            set
            {
                // Keys the vendor lookup behind CribVendorObject and CribVendorName.
                if (_cribVendorNumber != value)
                {
                    OnPropertyChanging("CribVendorNumber", _cribVendorNumber, "_cribVendorNumber");
                    _cribVendorNumber = value;
                    OnPropertyChanged("CribVendorNumber");
                }
            }
        }

        [DataMember]
        public byte? CribVendorOption
        {
            get { return _cribVendorOption; }
            set
            {
                if (_cribVendorOption != value)
                {
                    OnPropertyChanging("CribVendorOption", _cribVendorOption, "_cribVendorOption");
                    _cribVendorOption = value;
                    OnPropertyChanged("CribVendorOption");
                }
            }
        }

        [DataMember]
        [ReadOnly(true)]
        public DateTime? CribAdddate
        {
            get { return _cribAdddate; }
            internal set
            {
                if (_cribAdddate != value)
                {
                    OnPropertyChanging("CribAdddate", _cribAdddate, "_cribAdddate");
                    _cribAdddate = value;
                    // Milliseconds are stripped after assignment, so the change check above
                    // compares the value as given.
                    ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _cribAdddate);
                    OnPropertyChanged("CribAdddate");
                }
            }
        }

        [DataMember]
        [ReadOnly(true)]
        public string CribAdduid
        {
            get { return _cribAdduid; }
            internal set
            {
                if (_cribAdduid != value)
                {
                    OnPropertyChanging("CribAdduid", _cribAdduid, "_cribAdduid");
                    _cribAdduid = value;
                    OnPropertyChanged("CribAdduid");
                }
            }
        }

        [ReadOnly(true)]
        [DataMember]
        public DateTime? CribUpdatedate
        {
            get { return _cribUpdatedate; }
            internal set
            {
                if (_cribUpdatedate != value)
                {
                    OnPropertyChanging("CribUpdatedate", _cribUpdatedate, "_cribUpdatedate");
                    _cribUpdatedate = value;
                    // Milliseconds are stripped the same way as for CribAdddate.
                    ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _cribUpdatedate);
                    OnPropertyChanged("CribUpdatedate");
                }
            }
        }

        [DataMember]
        [ReadOnly(true)]
        public string CribUpdateuid
        {
            get { return _cribUpdateuid; }
            internal set
            {
                if (_cribUpdateuid != value)
                {
                    OnPropertyChanging("CribUpdateuid", _cribUpdateuid, "_cribUpdateuid");
                    _cribUpdateuid = value;
                    OnPropertyChanged("CribUpdateuid");
                }
            }
        }

        [DataMember]
        public byte? CribFODOption
        {
            get { return _cribFODOption; }
            set
            {
                // IsFODControl reads this value, with null read as 0.
                if (_cribFODOption != value)
                {
                    OnPropertyChanging("CribFODOption", _cribFODOption, "_cribFODOption");
                    _cribFODOption = value;
                    OnPropertyChanged("CribFODOption");
                }
            }
        }

        [DataMember]
        public string NextSeqBin
        {
            get { return _nextSeqBin; }
            set
            {
                if (_nextSeqBin != value)
                {
                    OnPropertyChanging("NextSeqBin", _nextSeqBin, "_nextSeqBin");
                    _nextSeqBin = value;
                    OnPropertyChanged("NextSeqBin");
                }
            }
        }

        [DataMember]
        public string DeviceComputerName
        {
            get { return _deviceComputerName; }
            set
            {
                // Clearing this value is what OnSelfSaved logs once the save completes.
                if (_deviceComputerName != value)
                {
                    OnPropertyChanging("DeviceComputerName", _deviceComputerName, "_deviceComputerName");
                    _deviceComputerName = value;
                    OnPropertyChanged("DeviceComputerName");
                }
            }
        }

        [DataMember]
        public int? CribUserOverrideNo
        {
            get { return _cribUserOverrideNo; }
            set
            {
                // Update rewrites this value when it deletes or inserts the attached override.
                if (_cribUserOverrideNo != value)
                {
                    OnPropertyChanging("CribUserOverrideNo", _cribUserOverrideNo, "_cribUserOverrideNo");
                    _cribUserOverrideNo = value;
                    OnPropertyChanged("CribUserOverrideNo");
                }
            }
        }

        [DataMember]
        public int? CribSettingsTemplateNo
        {
            get { return _cribSettingsTemplateNo; }
            set
            {
                // SettingsTemplateNo returns this value when it is set, ahead of the site's value.
                if (_cribSettingsTemplateNo != value)
                {
                    OnPropertyChanging("CribSettingsTemplateNo", _cribSettingsTemplateNo, "_cribSettingsTemplateNo");
                    _cribSettingsTemplateNo = value;
                    OnPropertyChanged("CribSettingsTemplateNo");
                }
            }
        }

        [DataMember]
        public int? DeviceCrib
        {
            get { return _deviceCrib; }
            set
            {
                // SetCribType stores null here when the device crib equals the crib itself.
                if (_deviceCrib != value)
                {
                    OnPropertyChanging("DeviceCrib", _deviceCrib, "_deviceCrib");
                    _deviceCrib = value;
                    OnPropertyChanged("DeviceCrib");
                }
            }
        }

        /// <summary>
        /// This property has no DataMember attribute, so DataContract serialization leaves it out,
        /// unlike the other columns.
        /// </summary>
        public string ATRAlertEmailAddress
        {
            get { return _aTRAlertEmailAddress; }
            set
            {
                if (_aTRAlertEmailAddress != value)
                {
                    OnPropertyChanging("ATRAlertEmailAddress", _aTRAlertEmailAddress, "_aTRAlertEmailAddress");
                    _aTRAlertEmailAddress = value;
                    OnPropertyChanged("ATRAlertEmailAddress");
                }
            }
        }

        public override object GetPrimaryKeyValue()
        {
            // Returns the boxed short key.
            return _cribMember;
        }

        protected override string GetPrimaryKeyMember()
        {
            // Names the field, not a column, matching the keys used by the IObjectHelper indexer.
            return "_cribMember";
        }

        object IObjectHelper.this[string memberName]
        {
            get
            {
                // Maps field names to their boxed values. Unknown names go to the base helper.
                switch (memberName)
                {
                    case "_cribMember": return _cribMember;
                    case "_name": return _name;
                    case "_cribType": return _cribType;
                    case "_comments": return _comments;
                    case "_user1": return _user1;
                    case "_user2": return _user2;
                    case "_labelPrinterName": return _labelPrinterName;
                    case "_cribArea": return _cribArea;
                    case "_siteID": return _siteID;
                    case "_returnToCrib": return _returnToCrib;
                    case "_alertEMailAddress": return _alertEMailAddress;
                    case "_cribOrderType": return _cribOrderType;
                    case "_cribStockFromCrib": return _cribStockFromCrib;
                    case "_cribTelephone": return _cribTelephone;
                    case "_transferInPackageSize": return _transferInPackageSize;
                    case "_requireWOForIssue": return _requireWOForIssue;
                    case "_enableSiteTransfers": return _enableSiteTransfers;
                    case "_cribCheckOutTimeLimit": return _cribCheckOutTimeLimit;
                    case "_orderReviewOption": return _orderReviewOption;
                    case "_trackSpaceOption": return _trackSpaceOption;
                    case "_primaryCrib": return _primaryCrib;
                    case "_itemCentricOption": return _itemCentricOption;
                    case "_binTypeOption": return _binTypeOption;
                    case "_autoDeleteOption": return _autoDeleteOption;
                    case "_cribVendorNumber": return _cribVendorNumber;
                    case "_cribVendorOption": return _cribVendorOption;
                    case "_cribAdddate": return _cribAdddate;
                    case "_cribAdduid": return _cribAdduid;
                    case "_cribUpdatedate": return _cribUpdatedate;
                    case "_cribUpdateuid": return _cribUpdateuid;
                    case "_cribFODOption": return _cribFODOption;
                    case "_nextSeqBin": return _nextSeqBin;
                    case "_deviceComputerName": return _deviceComputerName;
                    case "_cribUserOverrideNo": return _cribUserOverrideNo;
                    case "_cribSettingsTemplateNo": return _cribSettingsTemplateNo;
                    case "_deviceCrib": return _deviceCrib;
                    case "_aTRAlertEmailAddress": return _aTRAlertEmailAddress;
                    default: return IObjectHelperUnknownGet(memberName);
                }
            }
            set
            {
                // Nulls arriving while loading are dropped, so fields keep their current values.
                // Outside loading, a null for _cribMember cannot be unboxed to short and throws.
                if (value == null && IsLoading)
                    return;

                switch (memberName)
                {
                    // Each cast needs the exact boxed type; for example, a boxed int for
                    // _cribMember throws InvalidCastException.
                    case "_cribMember": _cribMember = (short)value; break;
                    case "_name": _name = (string)value; break;
                    case "_cribType": _cribType = (short?)value; break;
                    case "_comments": _comments = (string)value; break;
                    case "_user1": _user1 = (int?)value; break;
                    case "_user2": _user2 = (int?)value; break;
                    case "_labelPrinterName": _labelPrinterName = (string)value; break;
                    case "_cribArea": _cribArea = (string)value; break;
                    case "_siteID": _siteID = (string)value; break;
                    case "_returnToCrib": _returnToCrib = (short?)value; break;
                    case "_alertEMailAddress": _alertEMailAddress = (string)value; break;
                    case "_cribOrderType": _cribOrderType = (byte?)value; break;
                    case "_cribStockFromCrib": _cribStockFromCrib = (short?)value; break;
                    case "_cribTelephone": _cribTelephone = (string)value; break;
                    case "_transferInPackageSize": _transferInPackageSize = (bool?)value; break;
                    case "_requireWOForIssue": _requireWOForIssue = (bool?)value; break;
                    case "_enableSiteTransfers": _enableSiteTransfers = (bool?)value; break;
                    case "_cribCheckOutTimeLimit": _cribCheckOutTimeLimit = (short?)value; break;
                    case "_orderReviewOption": _orderReviewOption = (byte?)value; break;
                    case "_trackSpaceOption": _trackSpaceOption = (byte?)value; break;
                    case "_primaryCrib": _primaryCrib = (int?)value; break;
                    case "_itemCentricOption": _itemCentricOption = (byte?)value; break;
                    case "_binTypeOption": _binTypeOption = (byte?)value; break;
                    case "_autoDeleteOption": _autoDeleteOption = (byte?)value; break;
                    case "_cribVendorNumber": _cribVendorNumber = (string)value; break;
                    case "_cribVendorOption": _cribVendorOption = (byte?)value; break;
                    case "_cribAdddate": _cribAdddate = (DateTime?)value; break;
                    case "_cribAdduid": _cribAdduid = (string)value; break;
                    case "_cribUpdatedate": _cribUpdatedate = (DateTime?)value; break;
                    case "_cribUpdateuid": _cribUpdateuid = (string)value; break;
                    case "_cribFODOption": _cribFODOption = (byte?)value; break;
                    case "_nextSeqBin": _nextSeqBin = (string)value; break;
                    case "_deviceComputerName": _deviceComputerName = (string)value; break;
                    case "_cribUserOverrideNo": _cribUserOverrideNo = (int?)value; break;
                    case "_cribSettingsTemplateNo": _cribSettingsTemplateNo = (int?)value; break;
                    case "_deviceCrib": _deviceCrib = (int?)value; break;
                    case "_aTRAlertEmailAddress": _aTRAlertEmailAddress = (string)value; break;
                    default: IObjectHelperUnknownSet(memberName, value); break;
                }
            }
        }

        #endregion

        //------------------------------------------------------------------------------------------------------
        #region IComparable<Crib> Members

        public int CompareTo(Crib other)
        {
            // Orders by crib number, ascending: 3 comes before 7, and equal numbers compare as 0.
            if (this._cribMember == other._cribMember)
                return 0;
            else if (this._cribMember > other._cribMember)
                return 1;
            return -1;
        }

        #endregion
    }
}
