/*
 * Represents one supplier record as a persisted business object, together with the SQL filters
 * used to pick suppliers for an item. Each scalar property raises change notifications keyed by
 * its backing field's name, and the ORM reads and writes those same fields through the string
 * indexer. Home and catalog page links live as rows in the LinkedFiles child list, found by their
 * Description and cached in two fields. A day set for automatic purchasing is stored as a
 * seven-bit integer and also exposed as a day-name list. Saving advances the key generator for new
 * records and acts on a changed override build time.
 */
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using System;
using System.ComponentModel;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValviVik.Crystal.Interface;
using Csla.Validation;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    ///     class VENDOR
    /// </summary>
	[Serializable()]
    [Permission(PermissionType.View,   "Supplier:View Supplier")]
    [Permission(PermissionType.Add,    "Supplier:Add Supplier")]
    [Permission(PermissionType.Edit,   "Supplier:Edit Supplier")]
    [Permission(PermissionType.Delete, "Supplier:Delete Supplier")]
    [DataObject(true), DisplayName("Supplier")]
    public class VENDOR : PersistBase<VENDOR>, ISupportCustomFields, IPrimaryDescription, IActiveRecord, IPODeliveryInfo, ILinkedFiles, ISimpleTransaction, Csla.Core.ITrackStatus, Wilson.ORMapper.IObjectHelper, IComparable<VENDOR>
    {
        #region " Custom Methods "

        /// <summary>
        /// Text view of OvrAutoPurchaseDays; both directions go through the static converters
        /// below, so reading and writing round-trip only names those converters recognise.
        /// </summary>
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string OvrAutoPurchaseDaysList
        {
            get
            {
                return GetAutoPurchaseDaysList(OvrAutoPurchaseDays);
            }
            set
            {
                OvrAutoPurchaseDays = GetAutoPurchaseDays(value);
            }
        }

        /// <summary>
        /// Represented as a list of days
        /// </summary>
        internal static string GetAutoPurchaseDaysList(int? OvrAutoPurchaseDays)
        {
            // Null and zero both mean no days and give an empty string. Bit n stands for the
            // DayOfWeek with numeric value n, Sunday being bit 0.
            if (OvrAutoPurchaseDays.GetValueOrDefault() != 0)
            {
                StringBuilder result = new StringBuilder();
                int days = OvrAutoPurchaseDays.Value;
                // Only bits 0 to 6 are read; higher bits are ignored. Example: 34 is binary
                // 100010, so bits 1 and 5 give "Monday, Friday".
                for (int day = 0; day < 7; day++)
                {
                    if ((days & (1 << day)) != 0)
                    {
                        // Puts a separator before every name except the first, so the list never
                        // starts or ends with a comma.
                        if (result.Length > 0)
                            result.Append(", ");
                        result.Append(((DayOfWeek)day).ToString());
                    }
                }
                return result.ToString();
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Represented as an integer, as required.
        /// </summary>
        internal static int? GetAutoPurchaseDays(string value)
        {
            // Null or empty input gives null, not 0, so clearing the text clears the stored value.
            // A non-empty string with no recognised day gives 0.
            if (string.IsNullOrEmpty(value))
                return null;
            else
            {
                int result = 0;
                // add a space to the split, as well
                string[] days = value.Split(new char[] {',',' '}, StringSplitOptions.RemoveEmptyEntries);
                // Enum.IsDefined compares names exactly and is case-sensitive, so "monday" or
                // "Mon" is skipped silently rather than rejected. Repeated names set the same bit
                // once.
                foreach (string day in days)
                {
                    if (Enum.IsDefined(typeof(DayOfWeek), day))
                    {
                        DayOfWeek value2 = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), day);
                        // Example: "Monday, Friday" splits into "Monday" and "Friday", giving 2 |
                        // 32 = 34, the same value the list getter turns back into that text.
                        result |= 1 << (int)value2;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Cached link texts for the two page properties; null or empty means the cache is empty
        /// and the next read looks in LinkedFilesList again.
        /// </summary>
        private string _homePage;
        private string _catalogPage;
        
        public string HomePage
        {
            get
            {
                // An empty cache is filled from the first linked file whose Description is "Home
                // Page"; when there is none, null is returned and the lookup runs again on the
                // next read.
                if (string.IsNullOrEmpty(_homePage))
                {
                    _homePage = LinkedFileInfo("Home Page");
                }
                return _homePage;
            }
            set
            {
                // An existing link row is updated in place or removed, and the record is marked
                // dirty so the change is saved.
                LinkedFiles result = FindLinkedFile("Home Page");
                if (result != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        LinkedFilesList.Remove(result);
                    }
                    else
                    {
                        result.FileName = value;
                    }
                    MarkDirty();
                }
                else
                {
                    // With no existing row, only a non-empty value creates one; AddLinkedFile
                    // marks the record dirty itself. Setting an empty value when no row exists
                    // changes nothing but the cache.
                    if (!string.IsNullOrEmpty(value))
                    {
                        AddLinkedFile("Home Page", value);
                    }
                }
                // The cache always takes the new value, so a read right after an empty assignment
                // goes back to LinkedFilesList.
                _homePage = value;
            }
        }

        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string CatalogPage
        {
            get
            {
                // Same caching and lookup as HomePage, keyed on the Description "Catalog Page".
                if (string.IsNullOrEmpty(_catalogPage))
                {
                    _catalogPage = LinkedFileInfo("Catalog Page");
                }
                return _catalogPage;
            }
            set
            {
                // Mirrors the HomePage setter: update or remove an existing row, otherwise add a
                // row only for a non-empty value.
                LinkedFiles result = FindLinkedFile("Catalog Page");
                if (result != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        LinkedFilesList.Remove(result);
                    }
                    else
                    {
                        result.FileName = value;
                    }
                    MarkDirty();
                }
                else
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        AddLinkedFile("Catalog Page", value);
                    }
                }
                _catalogPage = value;
            }
        }

        /// <summary>
        /// Returns the FileName of the first linked file whose Description equals type exactly, or
        /// null when none matches. The result is the same as FindLinkedFile(type)?.FileName.
        /// </summary>
        public string LinkedFileInfo(string type)
        {
            string result = null;
            List<LinkedFiles> list = new List<LinkedFiles>();
            foreach (LinkedFiles item in LinkedFilesList)
            {
                if (item.Description == type)
                    list.Add(item);
            }
            if (list.Count >= 1)
            {
                result = list[0].FileName;
            }
            return result;
        }
        
        /// <summary>
        /// Returns lfiles for supplier of matching description type. 
        /// Meant to be used for finding a primary file for a given type, i.e. pdf catalog page.
        /// </summary>
        public LinkedFiles FindLinkedFile(string desc)
        {
            // Ordinal, case-sensitive match on Description; the first match in list order wins, so
            // duplicates after it are never returned.
            foreach (LinkedFiles file in LinkedFilesList)
            {
                if (file.Description == desc)
                    return file;
            }
            return null;
        }

        /// <summary>
        /// The type argument becomes the row's Description and desc becomes its FileName. The row
        /// is keyed to this supplier through LinkedTableType and the VendorNumber current at the
        /// time of the call.
        /// </summary>
        public void AddLinkedFile(string type, string desc)
        {
            LinkedFiles newFile = LinkedFiles.CreateChild();
            newFile.Description = type;
            newFile.FileName = desc;
            newFile.TableType = LinkedTableType;
            newFile.KeyName = VendorNumber;
            LinkedFilesList.Add(newFile);
            MarkDirty();
        }

        /// <summary>
        /// What type value to use when storing this file in the DB.
        /// </summary>
        public int LinkedTableType
        {
            // This same value appears as TableType=12 in the LinkedFiles referential integrity
            // rule, so the two must be changed together.
            get { return 12; }
        }

        /// <summary>
        /// Returns supplier item rows whose BlanketPONo is null or 0. It reads through
        /// AltVendorListWithDescriptions, so the first call may run the inventory description
        /// query.
        /// </summary>
        public IList<AltVendor> GetNoBlanketPOItems()
        {
            return (from x in this.AltVendorListWithDescriptions where x.BlanketPONo.GetValueOrDefault() == 0 select x).ToList();
        }

        /// <summary>
        /// Tracks whether inventory descriptions have been merged into AltVendorList; setting it
        /// back to false makes the next AltVendorListWithDescriptions read merge again.
        /// </summary>
        bool _descriptionsLoaded;
        public bool DescriptionsLoaded
        {
            get { return _descriptionsLoaded; }
            set
            { 
                // Raises PropertyHasChanged only when the value really changes.
                if (!_descriptionsLoaded.Equals(value))
                {
                    _descriptionsLoaded = value;
                    PropertyHasChanged("DescriptionsLoaded");
                }
            }
        }

        /// <summary>
        /// Fill in descriptions as needed.
        /// </summary>
        [Browsable(false)]
        public WORMapperBusinessListBase<AltVendor> AltVendorListWithDescriptions
        {
            get
            {
                var result = AltVendorList;
                // The merge runs once per load. It fetches read-only inventory rows that have an
                // ALTVENDOR row for this supplier, with VendorNumber passed as the {0} argument,
                // and merges them into the child list.
                if (!_descriptionsLoaded)
                {
                    var inventry = INVENTRY.GetReadOnlyList(
                        "EXISTS (SELECT * FROM ALTVENDOR WHERE ALTVENDOR.ITEMNUMBER=INVENTRY.ITEMNUMBER AND VENDORNUMBER={0})",
                        string.Empty,
                        this.VendorNumber);
                    AltVendor.DescriptionMerger.DoMerge(result, inventry);
                    // The field is set directly, so no change notification is raised when the
                    // merge finishes.
                    _descriptionsLoaded = true;
                }
                return result;
            }
        }

        public static SQLFilterBuilder GetSuppliersForItem(string ItemNumber, int PrimaryAltVendorNo, bool bLimitToPrimaryAndAlternate)
        {
            // An empty ItemNumber leaves the builder empty, so callers get no filter and all
            // suppliers qualify.
            SQLFilterBuilder where = new SQLFilterBuilder();
            if (!string.IsNullOrEmpty(ItemNumber))
            {
                where.Append("VENDORNUMBER IN (");

                // In limited mode a supplier qualifies when its item row is the given primary
                // record (RECNUMBER) or it allows substitution and its price is unexpired.
                // Otherwise any supplier with an ALTVENDOR row for the item qualifies.
                if (bLimitToPrimaryAndAlternate)
                {
                    // Oracle gets the (+) outer join syntax and other providers get LEFT OUTER
                    // JOIN. Both keep item rows that have no blanket PO, which the expiry filter
                    // then treats as BlanketPO columns being null.
                    if (DatabaseHelper.GetProvider(WORMapperBusinessBase<VENDOR>.DatabaseKey).IsOracleProvider)
                    {
                        where.AppendFormat("SELECT ALTVENDOR.VENDORNUMBER FROM ALTVENDOR, BLANKETPO WHERE ALTVENDOR.BLANKETPONO=BLANKETPO.BLANKETPONO (+) " +
                                        "AND ALTVENDOR.ITEMNUMBER = {0} AND (RECNUMBER= {1} OR (ALLOWASSUBSTITUTE = 1 AND ", ItemNumber, PrimaryAltVendorNo);
                    }
                    else
                    {
                            where.AppendFormat("SELECT ALTVENDOR.VENDORNUMBER FROM ALTVENDOR LEFT OUTER JOIN BLANKETPO ON ALTVENDOR.BLANKETPONO=BLANKETPO.BLANKETPONO " +
                                        "WHERE ALTVENDOR.ITEMNUMBER = {0} AND (RECNUMBER= {1} OR (ALLOWASSUBSTITUTE = 1 AND ", ItemNumber, PrimaryAltVendorNo);
                    }
                    where.Append(GetUnexpiredSuppliersFilter());
                    where.Append(")))");
                }
                else
                    where.AppendFormat("SELECT VENDORNUMBER FROM ALTVENDOR WHERE ALTVENDOR.ITEMNUMBER = {0})", ItemNumber);
            }
            return where;
        }

        /// <summary>
        /// Assumes the surrounding query has tables named AltVendor and BlanketPO in scope, as both
        /// callers in this class provide.
        /// </summary>
        public static SQLFilterBuilder GetUnexpiredSuppliersFilter()
        {
            SQLFilterBuilder where = new SQLFilterBuilder();
            // The same instant fills both placeholders, so the price test and the blanket PO test
            // compare against one moment.
            DateTime now = DateTimeHelper.Now; //Bug #30386 - Testing CMOrderStatus scheduled task.
            where.AppendFormat("(AltVendor.PRICEEXPIRATION >= {0} OR (AltVendor.PRICEEXPIRATION IS NULL AND (BlanketPO.EXPIRATIONDATE IS NULL OR BlanketPO.EXPIRATIONDATE >= {1})))", now, now);
            return where;
        }

        public static bool AlternateSuppliersExistForItem(string ItemNumber)
        {
            SQLFilterBuilder where = new SQLFilterBuilder();
            if (DatabaseHelper.GetProvider(WORMapperBusinessBase<VENDOR>.DatabaseKey).IsOracleProvider)
            {
                where.AppendFormat("SELECT COUNT(*) FROM AltVendor, BlanketPO WHERE AltVendor.BlanketPONo=BlanketPO.BlanketPONo (+) " +
                                   "AND AltVendor.ItemNumber = {0} AND AllowAsSubstitute = 1", ItemNumber);
            }
            else
            {
                where.AppendFormat("SELECT COUNT(*) FROM AltVendor LEFT OUTER JOIN BlanketPO ON AltVendor.BlanketPONo=BlanketPO.BlanketPONo " +
                                   "WHERE AltVendor.ItemNumber = {0} AND AllowAsSubstitute = 1", ItemNumber);
            }
            where.AppendWhereSQL("AND", GetUnexpiredSuppliersFilter());

            // Runs the count against the database right away; a result above zero means at least
            // one substitutable supplier with unexpired pricing exists for the item.
            int count = SQLCommandScalarParamsEx<int>.ExecuteScalar(where.GetFilterString(), where.Parameters);
            return count > 0;
        }

        /// <summary>
        /// A null EDIFormat never equals any format, so this returns false for it.
        /// </summary>
        public bool IsEDIFormat(EdiFormatType type)
        {
            return this.EDIFormat == (byte) type;
        }

        #endregion // " Custom Methods "

        #region " Custom Properties "
        [Browsable(false)]
        public string PrimaryDescription
        {
            get { return VendorName; }
        }

        bool IActiveRecord.IsActiveRecord
        {
            // Only an explicit true marks the record inactive; null and false both count as
            // active.
            get { return !this.VendorInactive.GetValueOrDefault() || this.VendorInactive == null; }
        }

        // IPODeliveryInfo interface properties
        OrderMethodType IPODeliveryInfo.OrderMethod
        {
            // A null OrderMethod is read as 0 and cast to OrderMethodType, and a null EDIFormat
            // likewise becomes EdiFormatType 0.
            get { return (OrderMethodType)this.OrderMethod.GetValueOrDefault(); }
        }
        EdiFormatType IPODeliveryInfo.EDIFormatType
        {
            get { return (EdiFormatType)this.EDIFormat.GetValueOrDefault(); }
        }
        string IPODeliveryInfo.EdiPhone
        {
            get { return this.EDIPhone; }
        }

        /// <summary>
        /// Primary key of the record. Every setter below follows the same steps: skip when the
        /// value is unchanged, report the old value and backing field name through
        /// OnPropertyChanging, assign, then raise OnPropertyChanged. The field name string must
        /// match the indexer case and any IsDirtyField call.
        /// </summary>
        [DisplayColumnAttribute("Supplier", 0)]
        [DataObjectField(true, false)]
        public string VendorNumber
        {
            get { return _vendorNumber; }
            set
            {
                if (_vendorNumber != value)
                {
                    OnPropertyChanging("VendorNumber", _vendorNumber, "_vendorNumber");
                    _vendorNumber = value;
                    OnPropertyChanged("VendorNumber");
                }
            }
        }
        [DisplayColumnAttribute("Supplier Name", 1)]
        public string VendorName
        {
            get { return _vendorName; }
            set
            {
                if (_vendorName != value)
                {
                    OnPropertyChanging("VendorName", _vendorName, "_vendorName");
                    _vendorName = value;
                    OnPropertyChanged("VendorName");
                }
            }
        }
        public string PurchaseAddress1
        {
            get { return _purchaseAddress1; }
            set
            {
                if (_purchaseAddress1 != value)
                {
                    OnPropertyChanging("PurchaseAddress1", _purchaseAddress1, "_purchaseAddress1");
                    _purchaseAddress1 = value;
                    OnPropertyChanged("PurchaseAddress1");
                }
            }
        }
        public string PurchaseAddress2
        {
            get { return _purchaseAddress2; }
            set
            {
                if (_purchaseAddress2 != value)
                {
                    OnPropertyChanging("PurchaseAddress2", _purchaseAddress2, "_purchaseAddress2");
                    _purchaseAddress2 = value;
                    OnPropertyChanged("PurchaseAddress2");
                }
            }
        }
        public string PurchaseCity
        {
            get { return _purchaseCity; }
            set
            {
                if (_purchaseCity != value)
                {
                    OnPropertyChanging("PurchaseCity", _purchaseCity, "_purchaseCity");
                    _purchaseCity = value;
                    OnPropertyChanged("PurchaseCity");
                }
            }
        }
        public string PurchaseState
        {
            get { return _purchaseState; }
            set
            {
                if (_purchaseState != value)
                {
                    OnPropertyChanging("PurchaseState", _purchaseState, "_purchaseState");
                    _purchaseState = value;
                    OnPropertyChanged("PurchaseState");
                }
            }
        }
        public string PurchaseZip
        {
            get { return _purchaseZip; }
            set
            {
                if (_purchaseZip != value)
                {
                    OnPropertyChanging("PurchaseZip", _purchaseZip, "_purchaseZip");
                    _purchaseZip = value;
                    OnPropertyChanged("PurchaseZip");
                }
            }
        }
        [DisplayColumnAttribute("Phone", 2)]
        public string Phone
        {
            get { return _phone; }
            set
            {
                if (_phone != value)
                {
                    OnPropertyChanging("Phone", _phone, "_phone");
                    _phone = value;
                    OnPropertyChanged("Phone");
                }
            }
        }
        [DisplayColumnAttribute("Fax", 3)]
        public string FaxPhone
        {
            get { return _faxPhone; }
            set
            {
                if (_faxPhone != value)
                {
                    OnPropertyChanging("FaxPhone", _faxPhone, "_faxPhone");
                    _faxPhone = value;
                    OnPropertyChanged("FaxPhone");
                }
            }
        }
        public string EDIPhone
        {
            get { return _eDIPhone; }
            set
            {
                if (_eDIPhone != value)
                {
                    OnPropertyChanging("EDIPhone", _eDIPhone, "_eDIPhone");
                    _eDIPhone = value;
                    OnPropertyChanged("EDIPhone");
                }
            }
        }
        public decimal? MinAmount
        {
            get { return _minAmount; }
            set
            {
                if (_minAmount != value)
                {
                    OnPropertyChanging("MinAmount", _minAmount, "_minAmount");
                    _minAmount = value;
                    OnPropertyChanged("MinAmount");
                }
            }
        }
        public short? OrderMethod
        {
            get { return _orderMethod; }
            set
            {
                if (_orderMethod != value)
                {
                    OnPropertyChanging("OrderMethod", _orderMethod, "_orderMethod");
                    _orderMethod = value;
                    OnPropertyChanged("OrderMethod");
                }
            }
        }
        public string Terms
        {
            get { return _terms; }
            set
            {
                if (_terms != value)
                {
                    OnPropertyChanging("Terms", _terms, "_terms");
                    _terms = value;
                    OnPropertyChanged("Terms");
                }
            }
        }
        public string VendorPO
        {
            get { return _vendorPO; }
            set
            {
                if (_vendorPO != value)
                {
                    OnPropertyChanging("VendorPO", _vendorPO, "_vendorPO");
                    _vendorPO = value;
                    OnPropertyChanged("VendorPO");
                }
            }
        }
        public int? POReleaseNumber
        {
            get { return _pOReleaseNumber; }
            set
            {
                if (_pOReleaseNumber != value)
                {
                    OnPropertyChanging("POReleaseNumber", _pOReleaseNumber, "_pOReleaseNumber");
                    _pOReleaseNumber = value;
                    OnPropertyChanged("POReleaseNumber");
                }
            }
        }
        /// <summary>
        /// The change check runs before StripMilliseconds, so the stored value has whole-second
        /// precision even when it came in with milliseconds.
        /// </summary>
        public DateTime? POExpiration
        {
            get { return _pOExpiration; }
            set
            {
                if (_pOExpiration != value)
                {
                    OnPropertyChanging("POExpiration", _pOExpiration, "_pOExpiration");
                    _pOExpiration = value;
                    Utilities.StripMilliseconds(ref _pOExpiration);
                    OnPropertyChanged("POExpiration");
                }
            }
        }
        public string POComment
        {
            get { return _pOComment; }
            set
            {
                if (_pOComment != value)
                {
                    OnPropertyChanging("POComment", _pOComment, "_pOComment");
                    _pOComment = value;
                    OnPropertyChanged("POComment");
                }
            }
        }
        public string Shipping
        {
            get { return _shipping; }
            set
            {
                if (_shipping != value)
                {
                    OnPropertyChanging("Shipping", _shipping, "_shipping");
                    _shipping = value;
                    OnPropertyChanged("Shipping");
                }
            }
        }
        public string Daterequired
        {
            get { return _daterequired; }
            set
            {
                if (_daterequired != value)
                {
                    OnPropertyChanging("Daterequired", _daterequired, "_daterequired");
                    _daterequired = value;
                    OnPropertyChanged("Daterequired");
                }
            }
        }
        public int? AvgBuildTime
        {
            get { return _avgBuildTime; }
            set
            {
                if (_avgBuildTime != value)
                {
                    OnPropertyChanging("AvgBuildTime", _avgBuildTime, "_avgBuildTime");
                    _avgBuildTime = value;
                    OnPropertyChanged("AvgBuildTime");
                }
            }
        }
        public int? OverrideBuildTime
        {
            get { return _overrideBuildTime; }
            set
            {
                if (_overrideBuildTime != value)
                {
                    OnPropertyChanging("OverrideBuildTime", _overrideBuildTime, "_overrideBuildTime");
                    _overrideBuildTime = value;
                    OnPropertyChanged("OverrideBuildTime");
                }
            }
        }
        public string ContactInfo
        {
            get { return _contactInfo; }
            set
            {
                if (_contactInfo != value)
                {
                    OnPropertyChanging("ContactInfo", _contactInfo, "_contactInfo");
                    _contactInfo = value;
                    OnPropertyChanged("ContactInfo");
                }
            }
        }
        [DisplayColumnAttribute("Comment", 4)]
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
        public string EMailAddress
        {
            get { return _eMailAddress; }
            set
            {
                if (_eMailAddress != value)
                {
                    OnPropertyChanging("EMailAddress", _eMailAddress, "_eMailAddress");
                    _eMailAddress = value;
                    OnPropertyChanged("EMailAddress");
                }
            }
        }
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
        public byte? EDIFormat
        {
            get { return _eDIFormat; }
            set
            {
                if (_eDIFormat != value)
                {
                    OnPropertyChanging("EDIFormat", _eDIFormat, "_eDIFormat");
                    _eDIFormat = value;
                    OnPropertyChanged("EDIFormat");
                }
            }
        }
        public string TPName
        {
            get { return _tPName; }
            set
            {
                if (_tPName != value)
                {
                    OnPropertyChanging("TPName", _tPName, "_tPName");
                    _tPName = value;
                    OnPropertyChanged("TPName");
                }
            }
        }
        /// <summary>
        /// Bit set of automatic purchase days, one bit per DayOfWeek value; OvrAutoPurchaseDaysList
        /// gives the same value as text.
        /// </summary>
        public int? OvrAutoPurchaseDays
        {
            get { return _ovrAutoPurchaseDays; }
            set
            {
                if (_ovrAutoPurchaseDays != value)
                {
                    OnPropertyChanging("OvrAutoPurchaseDays", _ovrAutoPurchaseDays, "_ovrAutoPurchaseDays");
                    _ovrAutoPurchaseDays = value;
                    OnPropertyChanged("OvrAutoPurchaseDays");
                }
            }
        }
        public string POPrinterName
        {
            get { return _pOPrinterName; }
            set
            {
                if (_pOPrinterName != value)
                {
                    OnPropertyChanging("POPrinterName", _pOPrinterName, "_pOPrinterName");
                    _pOPrinterName = value;
                    OnPropertyChanged("POPrinterName");
                }
            }
        }
        public bool? VendorInactive
        {
            get { return _vendorInactive; }
            set
            {
                if (_vendorInactive != value)
                {
                    OnPropertyChanging("VendorInactive", _vendorInactive, "_vendorInactive");
                    _vendorInactive = value;
                    OnPropertyChanged("VendorInactive");
                }
            }
        }
        public string OverrideRptRexPO
        {
            get { return _overrideRptRexPO; }
            set
            {
                if (_overrideRptRexPO != value)
                {
                    OnPropertyChanging("OverrideRptRexPO", _overrideRptRexPO, "_overrideRptRexPO");
                    _overrideRptRexPO = value;
                    OnPropertyChanged("OverrideRptRexPO");
                }
            }
        }
        /// <summary>
        /// As with POExpiration, milliseconds are stripped only after the change check.
        /// </summary>
        public DateTime? VendorAdddate
        {
            get { return _vendorAdddate; }
            set
            {
                if (_vendorAdddate != value)
                {
                    OnPropertyChanging("VendorAdddate", _vendorAdddate, "_vendorAdddate");
                    _vendorAdddate = value;
                    Utilities.StripMilliseconds(ref _vendorAdddate);
                    OnPropertyChanged("VendorAdddate");
                }
            }
        }
        public string VendorAdduid
        {
            get { return _vendorAdduid; }
            set
            {
                if (_vendorAdduid != value)
                {
                    OnPropertyChanging("VendorAdduid", _vendorAdduid, "_vendorAdduid");
                    _vendorAdduid = value;
                    OnPropertyChanged("VendorAdduid");
                }
            }
        }
        /// <summary>
        /// Milliseconds are stripped after assignment here as well.
        /// </summary>
        public DateTime? VendorUpdatedate
        {
            get { return _vendorUpdatedate; }
            set
            {
                if (_vendorUpdatedate != value)
                {
                    OnPropertyChanging("VendorUpdatedate", _vendorUpdatedate, "_vendorUpdatedate");
                    _vendorUpdatedate = value;
                    Utilities.StripMilliseconds(ref _vendorUpdatedate);
                    OnPropertyChanged("VendorUpdatedate");
                }
            }
        }
        public string VendorUpdateuid
        {
            get { return _vendorUpdateuid; }
            set
            {
                if (_vendorUpdateuid != value)
                {
                    OnPropertyChanging("VendorUpdateuid", _vendorUpdateuid, "_vendorUpdateuid");
                    _vendorUpdateuid = value;
                    OnPropertyChanged("VendorUpdateuid");
                }
            }
        }
        #endregion // " Custom Properties "

        #region " Private Fields "
        /// <summary>
        /// Each field name is the string used by the ORM indexer, OnPropertyChanging and
        /// dirty-field checks, so renaming a field means updating all of those strings.
        /// </summary>
        private string _vendorNumber;
        private string _vendorName;
        private string _purchaseAddress1;
        private string _purchaseAddress2;
        private string _purchaseCity;
        private string _purchaseState;
        private string _purchaseZip;
        private string _phone;
        private string _faxPhone;
        private string _eDIPhone;
        private decimal? _minAmount = null;
        private short? _orderMethod = null;
        private string _terms;
        private string _vendorPO;
        private int? _pOReleaseNumber = null;
        private DateTime? _pOExpiration = null;
        private string _pOComment;
        private string _shipping;
        private string _daterequired;
        private int? _avgBuildTime = null;
        private int? _overrideBuildTime = null;
        private string _contactInfo;
        private string _comments;
        private string _eMailAddress;
        private string _alertEMailAddress;
        private byte? _eDIFormat = null;
        private string _tPName;
        private int? _ovrAutoPurchaseDays = null;
        private string _pOPrinterName;
        private bool? _vendorInactive = null;
        private string _overrideRptRexPO;
        private DateTime? _vendorAdddate = null;
        private string _vendorAdduid;
        private DateTime? _vendorUpdatedate = null;
        private string _vendorUpdateuid;
        #endregion // " Private Fields "

        #region " Base Overrides "
        /// <summary>
        /// Defaults for a new record are set through the property setters, so they pass through the
        /// same change notification as user edits.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            OrderMethod = 0;
            AvgBuildTime = 0;
            VendorInactive = false;
        }
		protected override bool GenerateKey()
		{
			// Takes the next key from the generator and records it under the field name, since the
			// field is set directly and the property setter is bypassed.
			_vendorNumber = KeyGenerator.GetNextKey<VENDOR>();
			CacheValue("_vendorNumber", _vendorNumber);
			return true;
		}
        /// <summary>
        /// The base save runs first. Then a new record whose key field is dirty pushes that key
        /// back to the generator, so later generated keys move on past a key that was typed in by
        /// hand.
        /// </summary>
        override protected void OnSave(TransactionContext transaction)
        {
            base.OnSave(transaction);
            if(IsNew && IsDirtyField("_vendorNumber"))
            {
                KeyGenerator.SetNextKey<VENDOR>(_vendorNumber);
            }
            // Bug #28568
            if (IsDirtyField("_overrideBuildTime"))
            {
                // A positive override is copied into AvgBuildTime. Null, zero or a negative value
                // instead queues a RebuildBuildTime processing request for this supplier, so the
                // average is worked out again elsewhere.
                if (this.OverrideBuildTime > 0 )
                    this.AvgBuildTime = this.OverrideBuildTime;
                else
                    MarkProcessingNeededFunctions.MarkProcessingNeeded(ProcessingCodes.RebuildBuildTime, 0, 0, 0, VendorNumber);
            }
        }
        /// <summary>
        /// Registers each related table with its linking column and flags. The LinkedFiles rule
        /// adds TableType=12 to the key so that only this supplier's link rows match, and a flag
        /// value of 0 sets none of the flags.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            // Ref Integrity for Child Table AltVendor
            IMPLEMENT_RELATEDTABLEEX("AltVendor", "VendorNumber", IntegrityRule.DRT_REQUIRED | IntegrityRule.DRT_DELETEREF);
            // Ref Integrity for Child Table Inventry
            IMPLEMENT_RELATEDTABLEEX("Inventry", "VendorNumber", IntegrityRule.DRT_REQUIRED);
            // Ref Integrity for Child Table PendingOrder
            IMPLEMENT_RELATEDTABLEEX("PendingOrder", "VendorNumber", IntegrityRule.DRT_REQUIRED);
            // Ref Integrity for Child Table PO
            IMPLEMENT_RELATEDTABLEEX("PO", "Vendor", (IntegrityRule)0);
            // Ref Integrity for Child Table PODetail
            IMPLEMENT_RELATEDTABLEEX("PODetail", "VendorNumber", (IntegrityRule)0);
            // Ref Integrity for Child Table LinkedFiles
            IMPLEMENT_RELATEDTABLEEX("LinkedFiles", "KeyName\nTableType=12", IntegrityRule.DRT_REQUIRED | IntegrityRule.DRT_DELETEREF);
            // Ref Integrity for Child Table BlanketPO
            IMPLEMENT_RELATEDTABLEEX("BlanketPO", "VendorNumber", IntegrityRule.DRT_DELETEREF);
            // Ref Integrity for Child Table Crib
            IMPLEMENT_RELATEDTABLEEX("Crib", "CribVendorNumber", IntegrityRule.DRT_DELETEREF);
            // Ref Integrity for Child Table RecoveryBill
            IMPLEMENT_RELATEDTABLEEX("RecoveryBill", "RecBillVendorNumber", IntegrityRule.DRT_DELETEREF);
            // Ref Integrity for Child Table RequestDetail
            IMPLEMENT_RELATEDTABLEEX("RequestDetail", "ReqDetVendorNumber", IntegrityRule.DRT_REQUIRED);
        }
        /// <summary>
        /// Delegates to the static registration above.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            VENDOR.AddClassReferentialIntegrityRules();
        }
        #endregion

        #region " Custom Validation "
        #endregion // " Custom Validation "

        /// <summary>
        /// Protected, so other code can't build an instance with new.
        /// </summary>
        protected VENDOR()
        {
        }

        #region "Resource access "
        /// <summary>
        /// Both key overrides name _vendorNumber; the member string has to match the indexer case
        /// for that field.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _vendorNumber;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_vendorNumber";
        }
        #endregion

        /// <summary>
        /// Gives the ORM access to the backing fields by name, without the change notification of
        /// the properties. Names not listed fall through to the base handlers.
        /// </summary>
        object Wilson.ORMapper.IObjectHelper.this[string memberName]
        {
            get 
            {
                switch (memberName)
                {
                    case "_vendorNumber" : return _vendorNumber;
                    case "_vendorName" : return _vendorName;
                    case "_purchaseAddress1" : return _purchaseAddress1;
                    case "_purchaseAddress2" : return _purchaseAddress2;
                    case "_purchaseCity" : return _purchaseCity;
                    case "_purchaseState" : return _purchaseState;
                    case "_purchaseZip" : return _purchaseZip;
                    case "_phone" : return _phone;
                    case "_faxPhone" : return _faxPhone;
                    case "_eDIPhone" : return _eDIPhone;
                    case "_minAmount" : return _minAmount;
                    case "_orderMethod": return _orderMethod;
                    case "_terms" : return _terms;
                    case "_vendorPO" : return _vendorPO;
                    case "_pOReleaseNumber": return _pOReleaseNumber;
                    case "_pOExpiration" : return _pOExpiration;
                    case "_pOComment" : return _pOComment;
                    case "_shipping" : return _shipping;
                    case "_daterequired" : return _daterequired;
                    case "_avgBuildTime": return _avgBuildTime;
                    case "_overrideBuildTime": return _overrideBuildTime;
                    case "_contactInfo" : return _contactInfo;
                    case "_comments" : return _comments;
                    case "_eMailAddress" : return _eMailAddress;
                    case "_alertEMailAddress" : return _alertEMailAddress;
                    case "_eDIFormat": return _eDIFormat;
                    case "_tPName" : return _tPName;
                    case "_ovrAutoPurchaseDays": return _ovrAutoPurchaseDays;
                    case "_pOPrinterName" : return _pOPrinterName;
                    case "_vendorInactive": return _vendorInactive;
                    case "_overrideRptRexPO" : return _overrideRptRexPO;
                    case "_vendorAdddate" : return _vendorAdddate;
                    case "_vendorAdduid" : return _vendorAdduid;
                    case "_vendorUpdatedate" : return _vendorUpdatedate;
                    case "_vendorUpdateuid" : return _vendorUpdateuid;
                    default :
                        return IObjectHelperUnknownGet(memberName);
                }
            }
            set 
            {
                // While loading, a null column value is ignored, so the field keeps its initial
                // value, which is null for every field here.
                if (value == null && IsLoading) return;
                // Each cast needs the exact boxed type. For example, a boxed int given for
                // _orderMethod throws InvalidCastException, because unboxing needs a short.
                switch (memberName)
                {
                    case "_vendorNumber" : _vendorNumber = (string)value; break;
                    case "_vendorName" : _vendorName = (string)value; break;
                    case "_purchaseAddress1" : _purchaseAddress1 = (string)value; break;
                    case "_purchaseAddress2" : _purchaseAddress2 = (string)value; break;
                    case "_purchaseCity" : _purchaseCity = (string)value; break;
                    case "_purchaseState" : _purchaseState = (string)value; break;
                    case "_purchaseZip" : _purchaseZip = (string)value; break;
                    case "_phone" : _phone = (string)value; break;
                    case "_faxPhone" : _faxPhone = (string)value; break;
                    case "_eDIPhone" : _eDIPhone = (string)value; break;
                    case "_minAmount" : _minAmount = (decimal?)value; break;
                    case "_orderMethod": _orderMethod = (short?)value; break;
                    case "_terms" : _terms = (string)value; break;
                    case "_vendorPO" : _vendorPO = (string)value; break;
                    case "_pOReleaseNumber": _pOReleaseNumber = (int?)value; break;
                    case "_pOExpiration" : _pOExpiration = (DateTime?)value; break;
                    case "_pOComment" : _pOComment = (string)value; break;
                    case "_shipping" : _shipping = (string)value; break;
                    case "_daterequired" : _daterequired = (string)value; break;
                    case "_avgBuildTime": _avgBuildTime = (int?)value; break;
                    case "_overrideBuildTime": _overrideBuildTime = (int?)value; break;
                    case "_contactInfo" : _contactInfo = (string)value; break;
                    case "_comments" : _comments = (string)value; break;
                    case "_eMailAddress" : _eMailAddress = (string)value; break;
                    case "_alertEMailAddress" : _alertEMailAddress = (string)value; break;
                    case "_eDIFormat": _eDIFormat = (byte?)value; break;
                    case "_tPName" : _tPName = (string)value; break;
                    case "_ovrAutoPurchaseDays": _ovrAutoPurchaseDays = (int?)value; break;
                    case "_pOPrinterName" : _pOPrinterName = (string)value; break;
                    case "_vendorInactive": _vendorInactive = (bool?)value; break;
                    case "_overrideRptRexPO" : _overrideRptRexPO = (string)value; break;
                    case "_vendorAdddate" : _vendorAdddate = (DateTime?)value; break;
                    case "_vendorAdduid" : _vendorAdduid = (string)value; break;
                    case "_vendorUpdatedate" : _vendorUpdatedate = (DateTime?)value; break;
                    case "_vendorUpdateuid" : _vendorUpdateuid = (string)value; break;
                    default :
                        IObjectHelperUnknownSet(memberName, value);
                        break;
                }
            }
        }

        #region " Child Properties "

       /// <summary>
       /// Child collections come from GetRelatedChildList through a PropertyInfo registered once in
       /// a static field.
       /// </summary>
       [Browsable(false), ReadOnly(true)]
        public WORMapperBusinessListBase<AltVendor> AltVendorList
        {
            get
            {
                return GetRelatedChildList<AltVendor>(AltVendorListProperty);
            }
        }
        /// <summary>
        /// Registered when the type is initialised; the name given here must match the property
        /// name.
        /// </summary>
        private static readonly PropertyInfo<WORMapperBusinessListBase<AltVendor>> AltVendorListProperty = RegisterProperty<WORMapperBusinessListBase<AltVendor>>(new PropertyInfo<WORMapperBusinessListBase<AltVendor>>("AltVendorList"));




       [Browsable(false), ReadOnly(true)]
        public WORMapperBusinessListBase<BlanketPO> BlanketPOList
        {
            get
            {
                return GetRelatedChildList<BlanketPO>(BlanketPOListProperty);
            }
        }
        private static readonly PropertyInfo<WORMapperBusinessListBase<BlanketPO>> BlanketPOListProperty = RegisterProperty<WORMapperBusinessListBase<BlanketPO>>(new PropertyInfo<WORMapperBusinessListBase<BlanketPO>>("BlanketPOList"));




       /// <summary>
       /// Unlike the other child lists this one has no ReadOnly attribute, and the page link
       /// properties above add and remove rows in it.
       /// </summary>
       [Browsable(false)]
        public WORMapperBusinessListBase<LinkedFiles> LinkedFilesList
        {
            get
            {
                return GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty);
            }
        }
        private static readonly PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty = RegisterProperty<WORMapperBusinessListBase<LinkedFiles>>(new PropertyInfo<WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));




       [Browsable(false), ReadOnly(true)]
        public WORMapperBusinessListBase<PO> POList
        {
            get
            {
                return GetRelatedChildList<PO>(POListProperty);
            }
        }
        private static readonly PropertyInfo<WORMapperBusinessListBase<PO>> POListProperty = RegisterProperty<WORMapperBusinessListBase<PO>>(new PropertyInfo<WORMapperBusinessListBase<PO>>("POList"));




       [Browsable(false), ReadOnly(true)]
        public WORMapperBusinessListBase<PODETAIL> PODetailList
        {
            get
            {
                return GetRelatedChildList<PODETAIL>(PODetailListProperty);
            }
        }
        private static readonly PropertyInfo<WORMapperBusinessListBase<PODETAIL>> PODetailListProperty = RegisterProperty<WORMapperBusinessListBase<PODETAIL>>(new PropertyInfo<WORMapperBusinessListBase<PODETAIL>>("PODetailList"));




       [Browsable(false), ReadOnly(true)]
        public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
        {
            get
            {
                return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty);
            }
        }
        private static readonly PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));

        #endregion // " Child Properties "

        #region IComparable Members

        /// <summary>
        /// Orders suppliers by VendorNumber with string.Compare, which is culture-sensitive and
        /// puts a null number first. A null other argument throws NullReferenceException.
        /// </summary>
        public int CompareTo(VENDOR other)
        {
            return string.Compare(this._vendorNumber, other._vendorNumber);
        }

        #endregion
    }
}
