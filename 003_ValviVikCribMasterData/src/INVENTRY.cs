using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Debug = System.Diagnostics.Debug;
using Csla.Validation;
using Csla.WORMapper.Validation;
using System.Xml.Serialization;
#if !CSLA_NETCORE
using Csla.DataPortalClient;
#endif
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using System.Runtime.Serialization;

namespace ValviVik.CribMaster.Data
{
    [Serializable(), DataObject(true), DataContract, DisplayName("Item")]
    [Permission(PermissionType.Add, "Inventory:Add Item")]
    [Permission(PermissionType.Delete, "Inventory:Delete Item")]
    [Permission(PermissionType.Edit, "Inventory:Edit Item")]
    [Permission(PermissionType.View, "Inventory:View Item")]
    public class INVENTRY : ValviVik.CribMaster.Data.PersistBase<INVENTRY>, ISupportCustomFields, IRedFlagTotals, IActiveRecord, IChildFactory<STATION>, IAcceptRfidAssignment, IPrimaryDescription, ILinkedFiles, ISimpleTransaction, Csla.Core.ITrackStatus, IItemLimitParent, Wilson.ORMapper.IObjectHelper, IComparable<INVENTRY>
    {
        [NonSerialized, NotUndoable]
        SingleObjectCache<AltVendor> _primaryVendor;
        private WORMapperBusinessListBase<INVENTRY> _xREFItems;
        [NonSerialized, NotUndoable]
        SingleObjectCache<INVENTRY> _antiReworkItem;

        private string _itemNumber;
        private string _description1;
        private string _description2;
        private System.Nullable<decimal> _price;
        private System.Nullable<decimal> _monthToDate;
        private System.Nullable<decimal> _yearToDate;
        private System.Nullable<decimal> _weekToDate;
        private System.Nullable<decimal> _monthlyRedFlag;
        private System.Nullable<decimal> _yearlyRedFlag;
        private System.Nullable<decimal> _weeklyRedFlag;
        private System.Nullable<decimal> _lastYear;
        private string _shortDesc;
        private string _accessCode;
        private string _vendorNumber;
        private System.Nullable<short> _itemType;
        private string _itemClass;
        private string _reworkedItemNumber;
        private string _uPCCode;
        private string _comments;
        private System.Nullable<int> _serialized;
        private System.Nullable<short> _priceType;
        private string _manufacturer;
        private string _mfrNumber;
        private System.Nullable<int> _defaultQty;
        private System.Nullable<int> _useInPlantQuantity;
        private System.Nullable<int> _includeReworked;
        private string _special;
        private System.Nullable<short> _restricted;
        private System.Nullable<int> _receiveNewAsRework;
        private System.Nullable<byte> _allowMaintenance;
        private System.Nullable<bool> _trackUsage;
        private string _itemStatusCode;
        private System.Nullable<short> _checkOutTimeLimit;
        private System.Nullable<byte> _allowOvrTimeLimit;
        private bool _trackLotNumber;
        private System.Nullable<int> _cINo;
        private System.Nullable<int> _classNo;
        private System.Nullable<int> _cIRevision;
        private string _cINumber;
        private System.Nullable<bool> _linkCINumber;
        private System.Nullable<bool> _linkCIDescription1;
        private System.Nullable<bool> _linkCIDescription2;
        private System.Nullable<bool> _noInterSiteTransfers;
        private System.Nullable<short> _itemStockFromCrib;
        private System.Nullable<bool> _useCheckList;
        private string _buyerGroupID;
        private System.Nullable<System.DateTime> _inventryAdddate;
        private string _inventryAdduid;
        private System.Nullable<System.DateTime> _inventryUpdatedate;
        private string _inventryUpdateuid;
        private System.Nullable<byte> _itemFODControl;
        private System.Nullable<int> _altVendorNo;
        private System.Nullable<byte> _requiresInspection;
        private System.Nullable<short> _certifiedSystem;
        private System.Nullable<byte> _criticalItemOption;
        private System.Nullable<short> _locked;
        private System.Nullable<bool> _inactiveItem;
        private System.Nullable<int> _cycleCountClassNo;
        private string _issueUnitOfMeasure;
        private System.Nullable<byte> _autoScrapOption;

        public enum AutoScrapOptions
        {
            /// <summary>
            /// No auto-scrap
            /// </summary>
            None,
            /// <summary>
            /// At checkout due date
            /// </summary>
            DueDate,
            /// <summary>
            /// Immediately at issue or return
            /// </summary>
            Immediate
        }

        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            
            this.ItemType = (short)ValviVik.CribMaster.Data.ItemTypes.Expendable;
            this.InactiveItem = false;
            this.TrackLotNumber = false;
            this.TrackUsage = false;
            this.UseCheckList = false;
            this.WeekToDate = 0.0m;
            this.MonthToDate = 0.0m;
            this.YearToDate = 0.0m;

            this.ValidationRules.CheckRules();

            // Get cycle count default class no

            int? defaultClass = GlobalSettingsCache.Get("CycleCounting", "DefaultClassNo", 0);
            if (defaultClass != 0)
                this.CycleCountClassNo = defaultClass;
        }

        protected override bool GenerateKey()
        {
            _itemNumber = KeyGenerator.GetNextKey<INVENTRY>();
            base.CacheValue("_itemNumber", this._itemNumber);
            return true;
        }

        private void OnItemClassChanged()
        {
            if (!string.IsNullOrEmpty(ItemClass))
            {
                string buyerGroupID = WORMapperBusinessBase<ITEMCLASS>.GetField<string>("DEFAULTBUYERGROUPID", "ITEMCLASS", ItemClass);
                if (!string.IsNullOrEmpty(buyerGroupID))
                    BuyerGroupID = buyerGroupID;
            }
        }
        public override INVENTRY Save()
        {
            if(IsDirty && FieldManager.FieldExists(BinCollectionProperty) && BinCollection.IsDirty)
            {
                foreach (var station in BinCollection)
                    station.CheckForceRecalc();
            }
            return base.Save();
        }
        public override void Update(TransactionContext transaction)
        {
            bool commonItemDirty = (FieldManager.FieldExists(CommonItemObjectProperty) && CommonItemObject != null && CommonItemObject.IsDirty);
            CommonItem ci = null;
            if (commonItemDirty)
            {
                ci = CommonItemObject;
                ci.Update(transaction);
                CopyCNSFields(ci);
            }
            else if ((IsNew && CINo.GetValueOrDefault() != 0) || IsDirtyField("_cINo"))
            {
                if (CINo.GetValueOrDefault() != 0)
                {
                    ci = CommonItemObject;
                    Debug.Assert(ci != null);
                    if (ci != null)
                        CopyCNSFields(ci);
                    else
                        throw new InvalidOperationException(string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_TABLESFIELDSHASINVALIDDATAN, "INVENTRY", "CINO", this.CINo));
                }
                else if (!string.IsNullOrEmpty(CINumber))
                {
                    DetachCINumber();
                }
            }

            if (_LinkedKeywordString != null)
            {
                string[] stringList = _LinkedKeywordString.Replace(", ", ",").Split(',');

                var mergeEngine = new LinkedKeywordListMergeEngine(this, LinkedKeywordList.ToArray(), stringList);
                mergeEngine.DoMerge();
            }

            if (IsNew)
            {
                CheckDefaultItemType();
            }

            base.Update(transaction);
        }
        private void CopyCNSFields(CommonItem ci)
        {
            CINo = ci.CINo;
            CINumber = ci.CINumber;
            CIRevision = ci.CIRevision;
            ClassNo = ci.ClassNo;
        }

        protected override void OnSave(TransactionContext transaction)
        {
            base.OnSave(transaction);
            if (IsNew && IsDirtyField("_itemNumber"))
            {
                KeyGenerator.SetNextKey<INVENTRY>(this._itemNumber);
            }

            if ((AltVendorNo ?? 0) < 0)
            {
                if (this.FindPrimaryAltVendor() == null)
                {
                    AltVendorNo = null;
                }
            }
        }
        protected override void OnSelfSaved(TransactionContext transaction)
        {
            base.OnSelfSaved(transaction);
            if (IsNew)
            {
                if (CycleCountClassNo != GlobalSettingsCache.Get("CycleCounting", "DefaultClassNo", 0))
                {
                    if (CycleCountClassNo == null)
                    {
                        string key = GlobalSettingsCache.KeyNameFromPair("CycleCounting", "DefaultClassNo");
                        GlobalSettings.DeleteByKey(key);
                        GlobalSettingsCache.Base.RemoveKey(key);
                    }
                    else
                    {
                        GlobalSettingsCache.Write("CycleCounting", "DefaultClassNo", CycleCountClassNo.Value);
                    }
                
                }
            }
            else if (IsItemType(ItemTypes.Kit))
            {
                if (GlobalSettingsCache.Get("Options", "AutoVerificationRequired", true))
                {
                    if (FieldManager.FieldExists(KitDetailsProperty) && KitDetails.IsDirty)
                    {
                        foreach (KIT kit in KitDetails)
                        {
                            if (kit.IsChangeVerificationRequired())
                            {
                                KIT.SetAssemblyStatusForKit(transaction, ItemNumber, ItemSerial.AssemblyStatuses.VerifyRequired);
                                break;
                            }
                        }
                    }
                }
            }
        }
        protected override void UndoChangesComplete()
        {
            base.UndoChangesComplete();
            this._primaryVendor = null;
        }

        public static INVENTRY CreateLike(CreateLikeOptions options)
        {
            
            INVENTRY fromInventory = options.CopyFromItem;
            INVENTRY reopluse = fromInventory.CopyForCreate();
            reopluse.ItemNumber = options.NewItemNumber;

            reopluse.ClassNo = null;
            reopluse.CINo = null;
            reopluse.CINumber = null;
            reopluse.CIRevision = null;
            reopluse.LinkCIDescription1 = null;
            reopluse.LinkCIDescription2 = null;
            reopluse.LinkCINumber = null;
            if (options.CopyPrimarySupplierData)
            {
                if (fromInventory.PrimaryVendor != null)
                {
                    reopluse.PrimaryVendor = fromInventory.PrimaryVendor.CopyForCreate();
                    reopluse.ValidationRules.CheckRules("AltVendorNo");
                }
            }
            else
            {
                reopluse.AltVendorNo = null;
                reopluse.VendorNumber = null;
                reopluse.BuyerGroupID = null;
            }
            AltVendor av = reopluse.PrimaryVendor;
            if (!options.CopyCustomFieldData && reopluse.CustomFields != null)
            {
                for (int index = 0; index < reopluse.CustomFields.Length; index++)
                    reopluse.CustomFields[index] = "";
            }

            if (fromInventory.IsItemType(ItemTypes.Gauge))
            {
                if (options.CopyCalibrationData)
                {
                    // This will copy the calibration data to the new Gauge
                    reopluse.InventoryGauge = fromInventory.InventoryGauge.CopyForCreate();
                    reopluse.InventoryGauge.ItemNumber = reopluse.ItemNumber;
                }
            }

            if (fromInventory.IsItemType(ItemTypes.Kit))
            {
                if(options.CopyKitData)
                {
                    foreach(KIT kit in fromInventory.KitDetails)
                    {
                        reopluse.KitDetails.Add(kit.GetCopy());
                    }
                }
                else
                {
                    reopluse.CertifiedSystem = 0;
                    reopluse.Locked = 0;
                }
            }
            return reopluse;
        }

        private void SyncAltVendor()
        {
           
            if (_primaryVendor != null && _primaryVendor.ObjectReference != null && (IsNew || FieldManager.FieldExists(AltVendorsProperty)))
            {
                AltVendor av = _primaryVendor.ObjectReference;
                int index = AltVendors.IndexOf(av);
                if (index >= 0)
                {
                    if (av.IsDirty)
                        AltVendors[index] = av;
                    else
                    {
                        _primaryVendor.ObjectReference = AltVendors[index];
                        PropertyHasChanged("PrimaryVendor");
                    }
                }
                else
                {
                    AltVendors.Add(av);
                }
            }
        }
        private AltVendor FindPrimaryAltVendor()
        {
            if (FieldManager.FieldExists(AltVendorsProperty))
            {
                if (this.AltVendorNo != null)
                {
                    foreach (AltVendor av in AltVendors)
                    {
                        if (av.RecNumber == this.AltVendorNo && AltVendorNo != null)
                        {
                            return av;
                        }
                    }
                }
            }
            else
            {
                AltVendor av = GetPrimaryVendor();
                return av;
            }
            return null;
        }
        public AltVendor FindVendor(VENDOR v, bool bAllowBlanketPO)
        {
            foreach (AltVendor av in AltVendors)
            {
                if (av.VendorNumber == v.VendorNumber && !(av.BlanketPONo.GetValueOrDefault() != 0 && !bAllowBlanketPO))
                {
                    return av;
                }
            }

            return null;
        }
        public AltVendor FindBlanketPO(BlanketPO bpo)
        {
            foreach (AltVendor av in AltVendors)
            {
                if (av.BlanketPONo == bpo.BlanketPONo)
                {
                    return av;
                }
            }

            return null;
        }
        public AltVendor AddVendor(VENDOR v)
        {
            AltVendor av = FindVendor(v, false);
            if (av == null)
            {
                av = AltVendor.CreateChild();
                AltVendors.Add(av);
                av.VendorNumber = v.VendorNumber;
                av.ItemNumber = this.ItemNumber;
            }
            return av;
        }
        public AltVendor AddVendor(BlanketPO bpo)
        {
            AltVendor av = FindBlanketPO(bpo);
            if (av == null)
            {
                av = AltVendor.CreateChild();
                AltVendors.Add(av);
                av.VendorNumber = bpo.VendorNumber;
                av.BlanketPONo = bpo.BlanketPONo;
                av.ItemNumber = this.ItemNumber;
            }
            return av;
        }

        /// <summary>
        /// Gets the primary vendor alt vendor. This property does not keep track of changes made to the alt vendor object. To do so you must use the PrimaryVendor property. GetPrimaryVendor is not appropriate for web applications.
        /// </summary>
        public AltVendor GetPrimaryVendor()
        {
            if (_altVendorNo.GetValueOrDefault(0) == 0)
                return null;
            if (_primaryVendor == null)
                _primaryVendor = new SingleObjectCache<AltVendor>();
            return _primaryVendor.GetObject(AltVendorNo);
        }
        /// <summary>
        /// Gets or sets the PrimaryVendor object.
        /// </summary>
        public AltVendor PrimaryVendor
        {
            get
            {
                return FindPrimaryAltVendor();
            }
            set
            {
                if (!object.ReferenceEquals(value, FindPrimaryAltVendor()))
                {
                    if (value == null)
                    {
                        _primaryVendor = null;
                        AltVendorNo = null;
                        VendorNumber = null;
                    }
                    else
                    {
                        AltVendorNo = value.RecNumber;
                        VendorNumber = value.VendorNumber;
                        if (_primaryVendor == null)
                            _primaryVendor = new SingleObjectCache<AltVendor>();
                        _primaryVendor.ObjectReference = value;
                        SyncAltVendor();
                    }
                    PropertyHasChanged("PrimaryVendor");
                }
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool CanChangedSerialized
        {
            get
            {
                return !IsItemType(ItemTypes.Gauge) && ValviVik.CribMaster.Data.ItemType.IsSerializableItemType(GetItemType());
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsSerialized
        {
            get { return Serialized != null && Serialized.Value != 0; }
        }
        [Browsable(true)]
        public bool IsCertifiedSystem
        {
            get { return (_certifiedSystem.GetValueOrDefault(0) == (short)1); }
        }

        public static ItemSerial.ReturnOptions GetSerialIdReturnOption(ItemTypes itemType)
        {
            if (itemType == ItemTypes.Gauge)
            {
                return (ItemSerial.ReturnOptions)GlobalSettingsCache.Get("Options", "GaugeReturnState", 0);
            }
            else
                return (ItemSerial.ReturnOptions)GlobalSettingsCache.Get("Options", "SIDReturnState", 0);
        }
        public ItemSerial.ReturnOptions GetSerialIdReturnOption()
        {
            return GetSerialIdReturnOption((ItemTypes)ItemType.GetValueOrDefault((short)ItemTypes.Expendable));
        }
        public static bool GetAllowReturnIfNoUniqueBinOption(ItemTypes itemType)
        {
            if (itemType == ItemTypes.Gauge)
                return GlobalSettingsCache.Get("Options", "GaugeReturnIfNoBin", false);
            else
                return GlobalSettingsCache.Get("Options", "SIDReturnIfNoBin", false);
        }
        public bool GetAllowReturnIfNoUniqueBinOption()
        {
            return GetAllowReturnIfNoUniqueBinOption((ItemTypes)ItemType.GetValueOrDefault((short)ItemTypes.Expendable));
        }
        /// <summary>
        /// Gets or sets the gauge calibration data.
        /// </summary>
        /// <value>The gauge data.</value>
        [Browsable(false)]
        public InventryGauge InventoryGauge
        {
            get
            {
                string itemNumber;
                if (!IsNew && IsDirtyField("_itemNumber", out object oldValue))
                    itemNumber = oldValue.ToString();
                else
                    itemNumber = ItemNumber;
                return GetDependencyProperty(InventryGaugeObjectProperty, itemNumber);
            }
            set
            {
                string oldValue;
                SetDependencyProperty(InventryGaugeObjectProperty, value, out oldValue);
                Debug.Assert(string.IsNullOrEmpty(oldValue) || oldValue == ItemNumber);
            }
        }

        /// <summary>
        /// Gets or sets the common item object.
        /// </summary>
        /// <value>The common item object.</value>
        [Browsable(false)]
        public CommonItem CommonItemObject
        {
            get
            {
                return GetDependencyProperty(CommonItemObjectProperty, CINo);
            }
            set
            {
                int? oldValue;
                SetDependencyProperty(CommonItemObjectProperty, value, out oldValue);
                CINo = oldValue;
            }
        }

        public INVENTRY DetachAndDelete()
        {
            return TransactionalCommand<DetachAndDeleteCommand, INVENTRY>.Execute(this);
        }

        public void DetachCINumber()
        {
            CINo = null;
            CIRevision = null;
            CINumber = null;
            ClassNo = null;
            LinkCIDescription1 = null;
            LinkCIDescription2 = null;
            LinkCINumber = null;
            CommonItemObject = null;
        }

        public void AddCommonItem()
        {
            CommonItem ci = CommonItem.CreateChild();
            this.CommonItemObject = ci;
        }

        public bool HasLinkedCINumber
        {
            get
            {
                if (this.CINo == null || this.CINo == 0)
                    return false;

                return true;
            }
        }

        public void CopyItemData()
        {
            {
                if (LinkCINumber.GetValueOrDefault(false))
                    this.ItemNumber = this.CommonItemObject.CINumber;

                if (LinkCIDescription1.GetValueOrDefault(false))
                    this.Description1 = this.CommonItemObject.CIDescription1;

                if (LinkCIDescription2.GetValueOrDefault(false))
                    this.Description2 = this.CommonItemObject.CIDescription2;
            }
        }

        public void CheckDefaultItemType()
        {
            if (this.ClassNo != null && this.ClassNo != 0)
            {
                ClassDef cl = ClassDef.Get(this.ClassNo ?? 0);
                if (cl != null && this.IsNew)
                {
                    if (cl.DefaultItemTypeNo != null && cl.DefaultItemTypeNo != 0)
                    {
                        ItemType = cl.DefaultItemTypeNo;
                        Serialized = (cl.DefaultSerialized.GetValueOrDefault() == true ? 1 : 0);
                    }
                    else
                    {
                        ClassDef ParentCL = ClassDef.Get(cl.ParentClassNo);
                        if (ParentCL != null && ParentCL.DefaultItemTypeNo != null && ParentCL.DefaultItemTypeNo != 0)
                        {
                            ItemType = ParentCL.DefaultItemTypeNo;
                            Serialized = (ParentCL.DefaultSerialized.GetValueOrDefault() == true ? 1 : 0);
                        }
                    }
                }
            }
        }
        public void GetXREFItems()
        {
            _xREFItems = GetList<INVENTRY>("ITEMNUMBER IN (SELECT RELATEDITEMNUMBER FROM ITEMRELATIONSHIP WHERE ITEMNUMBER = {0})",
                string.Empty,new object[]{this.ItemNumber });
        }

        [Browsable(false)]
        public WORMapperBusinessListBase<INVENTRY> XREFItems
        {
            get
            {
                GetXREFItems();
                return _xREFItems;
            }
        }
        public string ItemTypeDescription
        {
            get
            {
                if (_itemType.HasValue)
                    return ValviVik.CribMaster.Data.NameValueLists.ItemTypeList.GetList()[_itemType.Value].ToString();
                return string.Empty;
            }
        }
        [Browsable(false)]
        public decimal BaseCost
        {
            get
            {
                decimal baseCost = 0;
                if (PrimaryVendor != null)
                {
                    baseCost = PrimaryVendor.Cost.GetValueOrDefault(0);
                }
               
                return baseCost;
            }
        }
        [Browsable(false)]
        public decimal IssuePrice
        {
            get
            {
                decimal issuePrice = 0;
                if (this._price.HasValue)
                {
                    PriceTypes priceType = (PriceTypes)_priceType.GetValueOrDefault((short)PriceTypes.Fixed);
                    if (priceType == PriceTypes.Fixed || priceType == PriceTypes.AverageCost)
                        issuePrice = this._price.Value;
                    else 
                    {
                        decimal baseCost = BaseCost ;

                        if (priceType == PriceTypes.CostRatio)
                            issuePrice = baseCost * _price.Value;
                        else if (priceType == PriceTypes.Surcharge)
                            issuePrice = baseCost + _price.Value;
                        else if (priceType == PriceTypes.FIFO)
                            issuePrice = baseCost;
                    }
                }
                else
                    issuePrice = BaseCost;

                decimal globalCostRatio = GlobalSettingsCache.GlobalCostRatio;
                if (globalCostRatio > 0)
                    issuePrice*= globalCostRatio;
                
                return issuePrice;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsPriceTypeAllowed
        {
            get
            {
                return this._price != null;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsAutoScrapAllowed
        {
            get
            {
                return this.IsReturnable && !this.IsSerialized;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsLotTrackable
        {
            get
            {
                return IsLotNumberSupported(this);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsDurable
        {
            get
            {
                return this.IsItemType(ItemTypes.Durable);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsUsageTrackable
        {
            get
            {
                return this.IsReturnable;
            }
        }
        public static bool IsLotNumberSupported(INVENTRY pInventory)
        {
            return IsLotNumberSupported(pInventory.GetItemType(), pInventory.IsSerialized);
        }
        public static bool IsLotNumberSupported(ItemTypes type, bool IsSerialized)
        {
            if (type == ItemTypes.Expendable || (type == ItemTypes.Durable && !IsSerialized))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether [item return state] is one of Durable, Reworkable or Gauge.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsReturnable
        {
            get
            {
                return !this.IsItemType(ItemTypes.Expendable);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this item is returnable or allows FOD control.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [item return state] is one of Durable, Reworkable or Gauge; otherwise, <c>false</c>.
        /// </value>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsReturnableOrFOD
        {
            get
            {
                return this.IsReturnable || this.ItemFODControl.GetValueOrDefault(0) > 0;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool IsLockAllowed
        {
            get
            {
                return this.CertifiedSystem == 1;
            }
        }

        public bool IsItemType(ItemTypes type)
        {
            return ((short)type == this.ItemType.GetValueOrDefault((short)ItemTypes.Expendable));
        }

        public ItemTypes GetItemType()
        {
            short type = this.ItemType ?? (short) 0;
            if (Enum.IsDefined(typeof(ItemTypes),type))
                return (ItemTypes)type;
            else
                return ItemTypes.Expendable;
        }

        public bool IsPriceType(PriceTypes type)
        {
            return ((short)type == this.PriceType.GetValueOrDefault());
        }        public bool IsReworkedItem()
        {
            return WORMapperBusinessBase<INVENTRY>.Count("ReworkedItemNumber = {0}", ItemNumber) > 0;
        }

        public INVENTRY GetNewItemForReworkedItem()
        {
            return GetFirst("ReworkedItemNumber = {0}", string.Empty, ItemNumber);
        }

        public bool IsNewReworkableItem()
        {
            return this.IsItemType(ItemTypes.Reworkable) && !String.IsNullOrEmpty(this.ReworkedItemNumber);
        }

        public bool IsReceiveNewAsRework()
        {
            return this.IsItemType(ItemTypes.Reworkable) && this.ReceiveNewAsRework == 1;
        }

        [Browsable(false)]
        public INVENTRY ReworkItem
        {
            get
            {
                return GetDependencyProperty(ReworkItemObjectProperty, this.ReworkedItemNumber);
            }
            set
            {
                string oldNumber = this._reworkedItemNumber;

                SetDependencyProperty(ReworkItemObjectProperty, value, out _reworkedItemNumber);
                if (!string.Equals(oldNumber, this._reworkedItemNumber))
                {
                    string newValue = this._reworkedItemNumber;
                    this._reworkedItemNumber = oldNumber;
                    ReworkedItemNumber = newValue;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string ReworkItemDescription1
        {
            get { return this.ReworkItem != null ? this.ReworkItem.Description1 : string.Empty; }
        }

        /// <summary>
        /// Creates a new reworkable item number. The item number is created by the application
        /// by appending an "R" to the original item number. The item description is truncated
        /// to the system maximum and is appended with " Reworked". If the item is not
        /// reworkable an exception is thrown.
        /// </summary>
        /// <returns></returns>
        public INVENTRY CreateReworkedItem()
        {
            INVENTRY reworkedItem = null;
            //Create new reworked item INVENTRY record.
            if (this.ItemType != (short)ItemTypes.Reworkable)
            {
                throw new Exception(ValviVik.CribMaster.Data.Properties.Resource.IDS_ITEMISNOTTYPEREWORKABLE);
            }
            int columnSize = DatabaseHelper.GetColumnSize(typeof(INVENTRY), "ItemNumber");
            string newItemNumber = this.ItemNumber + "R";
            if (newItemNumber.Length > columnSize)
                newItemNumber = this.ItemNumber.Substring(0, columnSize - 1) + "R";

            bool exists = WORMapperBusinessBase<INVENTRY>.Exists(newItemNumber);
            if (!exists)
            {
                reworkedItem = Csla.DataPortal.Create<INVENTRY>(new WORMapperBusinessBase<INVENTRY>.CreateCriteria(KeyGenerateType.provided));
                reworkedItem.ItemNumber = newItemNumber;
            }
            else
            {
                reworkedItem = INVENTRY.Create();
            }
            reworkedItem.AccessCode = this.AccessCode;
            string description = string.IsNullOrEmpty(this.Description1) ? string.Empty : this.Description1;
            columnSize = DatabaseHelper.GetColumnSize(typeof(INVENTRY), "Description1");
            int maxLength = columnSize - description.Length;
            if (maxLength > 8)
                reworkedItem.Description1 = description + " Reworked";
            else if (maxLength > 3)
                reworkedItem.Description1 = description + " Rew";
            else if (maxLength > 2)
                reworkedItem.Description1 = description + " RR";
            else if (maxLength > 1)
                reworkedItem.Description1 = description + " R";
            else
                reworkedItem.Description1 = description.Substring(0, columnSize - 2) + " R";

            reworkedItem.Description2 = this.Description2;
            reworkedItem.ItemClass = this.ItemClass;
            reworkedItem.ItemType = this.ItemType;
            reworkedItem.ShortDesc = this.ShortDesc;
            reworkedItem.UPCCode = this.UPCCode;
            reworkedItem.DefaultQty = this.DefaultQty;
            this.ReworkItem = reworkedItem;

            return reworkedItem;
        }

        public INVENTRY GetAntiReworkItem()
        {
            if (!IsItemType(ItemTypes.Reworkable))
            {
                return null;
            }

            if(_antiReworkItem == null)
                _antiReworkItem = new SingleObjectCache<INVENTRY>();

            if (IsNewReworkableItem())
                return _antiReworkItem.GetObject(ReworkedItemNumber);

            if (_antiReworkItem.ObjectReference == null)
                _antiReworkItem.ObjectReference = GetNewItemForReworkedItem();

            return _antiReworkItem.ObjectReference;
        }

        /// <summary>
        /// Returns the reworked item number if it's defined or the reworkable item number if it is defined
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string NewOrReworkItemNumber
        {
            get
            {
                if (IsNewReworkableItem())
                    return this.ReworkedItemNumber;

                INVENTRY antiReworkItem = this.GetAntiReworkItem();
                return (antiReworkItem != null) ? antiReworkItem.ItemNumber : string.Empty;
            }
        }

        /// <summary>
        /// Returns the comment of the Reworked item or Reworkable item number
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string NewOrReworkItemComment
        {
            get
            {
                INVENTRY antiReworkItem = this.GetAntiReworkItem();
                return (antiReworkItem != null) ? antiReworkItem.Comments : string.Empty;
            }
        }

        /// <summary>
        /// Returns the description of the Reworked item or Reworkable item number
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string NewOrReworkItemDescription1
        {
            get
            {
                INVENTRY antiReworkItem = this.GetAntiReworkItem();
                return (antiReworkItem != null) ? antiReworkItem.Description1 : string.Empty;
            }
        }

        /// <summary>
        /// Updates WTD, MTD, YTD totals for for the item.
        /// </summary>
        /// <param name="context">The transaction context.</param>
        /// <param name="totalCost">The total cost.</param>
        public void UpdateTotals(TransactionContext context, decimal totalCost)
        {
            this.WeekToDate = (this.WeekToDate ?? 0m) + totalCost;
            this.MonthToDate = (this.MonthToDate ?? 0m) + totalCost;
            this.YearToDate = (this.YearToDate ?? 0m) + totalCost;

            this.Update(context);
        }


        /// <summary>
        /// Add Item to Kit.
        /// </summary>
        public KIT AddItemToKit()
        {
            KIT newKit = KitDetails.AddNew();
            FixKitSequence();
            return newKit;

        }

        /// <summary>
        /// Add Item to Kit.
        /// </summary>
        public void AddItemToKit(INVENTRY item, int quantity)
        {
            AddItemToKit(item.ItemNumber, quantity);
        }

        /// <summary>
        /// Add Item to Kit.
        /// </summary>
        public void AddItemToKit(string itemNumber, int quantity)
        {
            KIT newKit = this.KitDetails.AddNew();
            newKit.ItemNumber = itemNumber;
            newKit.Quantity = (short)quantity;
            FixKitSequence();
        }

        /// <summary>
        /// Removes item from kit.
        /// </summary>
        /// <param name="kit">kit item.</param>
        public void RemoveItemFromKit(KIT kit)
        {
            KitDetails.Remove(kit);
            FixKitSequence();
        }
        /// <summary>
        /// Fixes the kit sequence.
        /// </summary>
        public void FixKitSequence()
        {
            ResequenceHelper<KIT>.GetSortedList(KitDetails, true, 1);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string ItemStockFromCribDescription
        {
            get { return ItemStockFromCrib.GetValueOrDefault(0) == 0 ? string.Empty : Crib.GetCachedCribDescription(ItemStockFromCrib.Value); }
        }
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            ValidationRules.AddRule<INVENTRY>(NotAllowedIfKeyChanged, "ItemType", 1);
            ValidationRules.AddRule<INVENTRY>(NotAllowedIfKeyChanged, "Serialized");
            ValidationRules.AddRule<INVENTRY>(ItemTypeChangeRestriction, "ItemType", 2);
            ValidationRules.AddRule<INVENTRY>(SerializedChangeRestriction, "Serialized");
            ValidationRules.AddRule<INVENTRY>(SetDefaultPriceType, "Price");
            ValidationRules.AddDependentProperty("PriceType", "Price");
            ValidationRules.AddDependentProperty("ItemType", "Serialized", true);
            ValidationRules.AddDependentProperty("ItemNumber", "ItemType", true);
            ValidationRules.AddDependentProperty("ItemNumber", "Serialized", true);
            ValidationRules.AddRule<INVENTRY>(CheckInventryGauge, "ItemType", 3);
            ValidationRules.AddRule<INVENTRY>(UnlockUncertifiedSystem, "Locked");
            ValidationRules.AddRule<INVENTRY>(UnlockUncertifiedSystem, "CertifiedSystem");
            ValidationRules.AddDependentProperty("CertifiedSystem", "Locked", true);
            ValidationRules.AddRule<INVENTRY>(NoTrackUsageWithAutoScrap, "TrackUsage");
            ValidationRules.AddRule<INVENTRY>(NoTrackUsageWithAutoScrap, "AutoScrapOption");
            ValidationRules.AddDependentProperty("TrackUsage", "AutoScrapOption", true);

            ValidationRules.AddRule(CustomRules.NullableMinValue<int>, new Csla.Validation.CommonRules.MinValueRuleArgs<int>("DefaultQty", 1));
            ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("Price", 0m));
            ValidationRules.AddRule(CustomRules.NullableMinValue<short>, new Csla.Validation.CommonRules.MinValueRuleArgs<short>("CheckOutTimeLimit", 0));
            ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("MonthlyRedFlag", 0m));
            ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("YearlyRedFlag", 0m));
            ValidationRules.AddRule(CustomRules.NullableMinValue<decimal>, new Csla.Validation.CommonRules.MinValueRuleArgs<decimal>("WeeklyRedFlag", 0m));

            ValidationRules.AddRule<INVENTRY>(ReworkedItemNumberCleared, "ReworkedItemNumber", 1);
            ValidationRules.AddRule<INVENTRY>(SyncReworkedItemNumber, "ReworkedItemNumber", 2);
            ValidationRules.AddRule<INVENTRY>(CheckReworkedItemNumber, "ReworkedItemNumber", 3);
            ValidationRules.AddRule<INVENTRY>(WarnAlreadyReworked, "ReworkedItemNumber", 4);
            ValidationRules.AddRule<INVENTRY>(UseCINumberAsItemNumber, "LinkCINumber");
            ValidationRules.AddRule<INVENTRY>(UseCIDescription1AsDescription1, "LinkCIDescription1");
            ValidationRules.AddRule<INVENTRY>(UseCIDescription1AsDescription2, "LinkCIDescription2");
            ValidationRules.AddRule<INVENTRY>(MaxCheckoutTimeLimit, "CheckOutTimeLimit");
        }

        protected static bool UseCINumberAsItemNumber(INVENTRY target, RuleArgs e)
        {
            bool result = true;
            if (target.LinkCINumber == true)
            {
                CommonItem ci = CommonItem.Get(target.CINo);
                if (ci != null)
                    target.ItemNumber = ci.CINumber;
            }
            return result;

        }
        protected static bool UseCIDescription1AsDescription1(INVENTRY target, RuleArgs e)
        {
            bool result = true;
            if (target.LinkCIDescription1 == true)
            {
                CommonItem ci = CommonItem.Get(target.CINo);
                if (ci != null)
                    target.Description1 = ci.CIDescription1;
            }
            return result;

        }
        protected static bool UseCIDescription1AsDescription2(INVENTRY target, RuleArgs e)
        {
            bool result = true;
            if (target.LinkCIDescription2 == true)
            {
                CommonItem ci = CommonItem.Get(target.CINo);
                if (ci != null)
                    target.Description2 = ci.CIDescription2;
            }
            return result;

        }
        protected static bool ReworkedItemNumberCleared(INVENTRY target, RuleArgs e)
        {
            bool result = true;
            if (string.IsNullOrEmpty(target.ReworkedItemNumber) && target.IsDirtyField("_reworkedItemNumber"))
            {
                e.Description = ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_CLEARINGTHEREWORKEDITEMNUMBERMEANS;
                e.Severity = RuleSeverity.Warning;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The item number and the item type (or serialization) cannot change in one save: a
        /// renamed item keeps its type until the rename is saved.
        /// </summary>
        protected static bool NotAllowedIfKeyChanged(INVENTRY target, RuleArgs e)
        {
            string member = "_" + char.ToLowerInvariant(e.PropertyName[0]) + e.PropertyName.Substring(1);
            if (!target.IsNew && target.IsDirtyField("_itemNumber") && target.IsDirtyField(member))
            {
                e.Description = string.Format("{0} cannot be changed together with the item number", e.PropertyName);
                return false;
            }
            return true;
        }

        protected static bool ItemTypeChangeRestriction(INVENTRY target, RuleArgs e)
        {
            bool result = true;
            object oldValue = null;
            if (!target.IsNew && target.IsDirtyField("_itemType", out oldValue))
            {
                ItemTypes oldType = (ItemTypes)(short)Convert.ToInt32(oldValue);
                ItemTypes newType = (ItemTypes)(short)Convert.ToInt32(target._itemType);
                if (!WORMapperBusinessBase<INVENTRY>.CanDeleteKey(target._itemNumber))
                {
                    if (ValviVik.CribMaster.Data.ItemType.IsSerializableItemType(oldType) && ! ValviVik.CribMaster.Data.ItemType.IsSerializableItemType(newType))
                    {
                        if (target.SerialIDCollection.Count > 0)
                        {
                            e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_ITEMTYPEFORITEMCANNOTBECHANGEDTONONSERIALIZEDTYPE,
                                target._itemNumber, ValviVik.CribMaster.Data.NameValueLists.ItemTypeList.GetList()[(short)newType], target.SerialIDCollection.Count);
                            return false;
                        }
                    }
                    result = ValviVik.CribMaster.Data.ItemType.IsCompatibleItemType(oldType, newType);
                }
                if (!result)
                {
                    e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_ITEMTYPEFORITEM_0_CANNOTBECHANGEDFROM_1_TO_2,
                        target._itemNumber, ValviVik.CribMaster.Data.NameValueLists.ItemTypeList.GetList()[(short)oldType], ValviVik.CribMaster.Data.NameValueLists.ItemTypeList.GetList()[(short)newType]);
                    e.StopProcessing = true;
                }
            }
            return result;
        }

        protected static bool SerializedChangeRestriction(INVENTRY target, RuleArgs e)
        {
            bool result = true;

            bool newSerialized = target._serialized == 1;
            ItemTypes itemType = (ItemTypes)(short)Convert.ToInt32(target._itemType);
            // must be serialized if item is a gauge.
            if (newSerialized == false && itemType == ItemTypes.Gauge)
            {
                target.Serialized = 1;
            }
            else if (newSerialized == true && !ValviVik.CribMaster.Data.ItemType.IsSerializableItemType(itemType))
            {
                target.Serialized = 0;
            }
            else if (newSerialized == false && target.SerialIDCollection.Count > 0)
            {
                    e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_ITEM_0_MUSTBESERIALIZEDTHEREARE_1_SERIALIDWHICHEXISTFORTHISITEM,
                        target._itemNumber, target.SerialIDCollection.Count);
                    result = false;
                
            }
            return result;
        }
        protected static bool CheckInventryGauge(INVENTRY target, RuleArgs e)
        {
            bool result = true;
            if (!ValviVik.CribMaster.Data.Util.ImportContext.IsImportIntoTable(typeof(InventryGauge)))
            {
                if (target.IsItemType(ItemTypes.Gauge))
                {
                    if (target.InventoryGauge == null)
                    {
                        InventryGauge gauge = InventryGauge.Create();
                        target.InventoryGauge = gauge;
                        gauge.ItemNumber = target.ItemNumber;
                    }
                    else if (target.InventoryGauge.IsDeleted)
                    {
                        target.InventoryGauge.Undelete();
                    }

                }
                else
                {
                    if (target.InventoryGauge != null)
                    {
                        target.InventoryGauge.Delete();
                    }
                }
            }
            return result;
        }

        protected static bool SetDefaultPriceType(INVENTRY target, RuleArgs e)
        {
            bool result = true;
            if (target.Price.HasValue)
            {
                if (target.PriceType == null)
                    target.PriceType = (short)PriceTypes.Fixed;
            }
            else
                target.PriceType = null;
            return result;
        }

        protected static bool UnlockUncertifiedSystem(INVENTRY p_inventry, RuleArgs e)
        {
            if (p_inventry.CertifiedSystem < 1)
            {
                p_inventry.Locked = 0;
            }
            return true;
        }

        protected static bool CheckReworkedItemNumber(INVENTRY target, RuleArgs e)
        {
            bool result = true;
            if (!string.IsNullOrEmpty(target.ReworkedItemNumber) && target.IsDirtyField("_reworkedItemNumber"))
            {
                if (target.ItemNumber == target.ReworkedItemNumber)
                {
                    e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_REWORKITEMMUSTBEDIFFERENT, target.ReworkedItemNumber);
                    e.StopProcessing = true;
                    result = false;
                }
                else
                {
                    INVENTRY reworkItem = target.ReworkItem;
                    if (reworkItem != null && !reworkItem.IsItemType(ItemTypes.Reworkable))
                    {
                        e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_ITEM_0_ISNOTAREWORKABLEITEM,
                            reworkItem.ItemNumber);
                        e.StopProcessing = true;
                        result = false;
                    }

                }
            }

            return result;
        }
        protected static bool WarnAlreadyReworked(INVENTRY target, RuleArgs e)
        {
            bool result = true;
            if (!string.IsNullOrEmpty(target.ReworkedItemNumber) && target.IsDirtyField("_reworkedItemNumber"))
            {
                INVENTRY INVENTRY = target.GetNewItemForReworkedItem();
                if (INVENTRY != null)
                {

                    e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_ITEMALREADYUSEDASREWORKED,
                        target.ItemNumber, INVENTRY.ItemNumber);
                    e.Severity = RuleSeverity.Warning;
                    result = false;
                }
            }

            return result;

        }
        protected static bool SyncReworkedItemNumber(INVENTRY target, RuleArgs e)
        {
            bool result = true;
            if (!string.IsNullOrEmpty(target.ReworkedItemNumber) && target.IsDirtyField("_reworkedItemNumber"))
            {
                if (target.FieldManager.FieldExists(ReworkItemObjectProperty))
                {
                    INVENTRY reworkitem = target.ReadProperty<INVENTRY>(ReworkItemObjectProperty);
                    if(reworkitem != null && reworkitem.IsNew)
                        reworkitem.ItemNumber = target.ReworkedItemNumber;
                }
            }
            return result;
        }
        protected static bool NoTrackUsageWithAutoScrap(INVENTRY p_inventry, RuleArgs e)
        {
            bool result = true;

            if (p_inventry.TrackUsage != null && p_inventry.AutoScrapOption != null && p_inventry.TrackUsage == true && p_inventry.AutoScrapOption != 0)
            {
                result = false;
                e.Description = ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_YOUMAYNOTTRACKUSAGEONANITEMCODEDAUTOSCRAP;
                e.Severity = Csla.Validation.RuleSeverity.Error;
            }

            return result;
        }
        protected static bool MaxCheckoutTimeLimit(INVENTRY target, RuleArgs e)
        {
            int max;
            bool result = true;
            if (target.CheckOutTimeLimit > 0 && target.CheckOutTimeLimit > (max = GlobalSettingsCache.Get("Options", "OverdueLimitMax", 0)) && max > 0)
            {
                e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_0_MUSTBELESSTHANOREQUALTO_1, RuleArgs.GetPropertyName(e), max);
                result = false;
            }
            return result;
        }

        protected override bool OnMissingForeignKey(ReferentialIntegrityRule rule, object key)
        {
            if (rule.ForeignColumnName == "AltVendorNo" && rule.ForeignKeyTable.Equals("INVENTRY", StringComparison.OrdinalIgnoreCase))
            {
                if (this.AltVendors.ContainsKey(key))
                    return true;
            }
            else if (rule.ForeignColumnName == "ReworkedItemNumber")
            {
                if (FieldManager.FieldExists(ReworkItemObjectProperty))
                {
                    INVENTRY reworkitem = this.ReworkItem;
                    if (reworkitem != null && reworkitem.IsNew && object.Equals(reworkitem.ItemNumber, key))
                        return true;
                }
            }
            else if (rule.ForeignColumnName == "CINo")
            {
                if (FieldManager.FieldExists(CommonItemObjectProperty))
                {
                    CommonItem ci = this.CommonItemObject;
                    if (ci != null && ci.IsNew && object.Equals(ci.CINo, key))
                        return true;
                }
            }
            return base.OnMissingForeignKey(rule, key);
        }
        private static void AddClassReferentialIntegrityRules()
        {
            IMPLEMENT_RELATEDTABLEEX("AltVendor", "ItemNumber", (IntegrityRule)5122);
            IMPLEMENT_RELATEDTABLEEX("CheckOut", "Item", (IntegrityRule)1);
            IMPLEMENT_RELATEDTABLEEX("Events", "ItemNumber", (IntegrityRule)136);
            IMPLEMENT_RELATEDTABLEEX("ItemSerial", "ItemNumber", (IntegrityRule)1);
            IMPLEMENT_RELATEDTABLEEX("InventryGauge", "ItemNumber", (IntegrityRule)1026);
            IMPLEMENT_RELATEDTABLEEX("ItemInventory", "ItemNumber", (IntegrityRule)2);
            IMPLEMENT_RELATEDTABLEEX("Kit", "KitNumber", (IntegrityRule)2);
            IMPLEMENT_RELATEDTABLEEX("Kit", "ItemNumber", (IntegrityRule)1);
            IMPLEMENT_RELATEDTABLEEX("PODetail", "Item", (IntegrityRule)8);
            IMPLEMENT_RELATEDTABLEEX("PendingOrder", "ItemNumber", (IntegrityRule)2);
            IMPLEMENT_RELATEDTABLEEX("Station", "Item", (IntegrityRule)1);
            IMPLEMENT_RELATEDTABLEEX("Trans", "Item", (IntegrityRule)8);
            IMPLEMENT_RELATEDTABLEEX("Trans", "OldItem", (IntegrityRule)136);
            IMPLEMENT_RELATEDTABLEEX("Transfers", "ItemNumber", (IntegrityRule)1);
            IMPLEMENT_RELATEDTABLEEX("UserItem1", "ItemNumber", (IntegrityRule)2);
            IMPLEMENT_RELATEDTABLEEX("UserItem2", "ItemNumber", (IntegrityRule)2);
            IMPLEMENT_RELATEDTABLEEX("UserItem3", "ItemNumber", (IntegrityRule)2);
            IMPLEMENT_RELATEDTABLEEX("UserItem4", "ItemNumber", (IntegrityRule)2);
            IMPLEMENT_RELATEDTABLEEX("UserItem5", "ItemNumber", (IntegrityRule)2);
            IMPLEMENT_RELATEDTABLEEX("UserItem6", "ItemNumber", (IntegrityRule)2);

            IMPLEMENT_RELATEDTABLEEX("Inventry", "ReworkedItemNumber", (IntegrityRule)1);
            IMPLEMENT_RELATEDTABLEEX("LinkedFiles", "KeyName\nTableType=0", (IntegrityRule)6);
            IMPLEMENT_RELATEDTABLEEX("ExtendUserData", "UDKEY1\nTableType=0", (IntegrityRule)6);
            IMPLEMENT_RELATEDTABLEEX("ExtendUserData", "UDKEY2\nTableType=0", (IntegrityRule)6);
            IMPLEMENT_RELATEDTABLEEX("TaskItem", "TaskItemNumber", (IntegrityRule)12);
            IMPLEMENT_RELATEDTABLEEX("WOTaskItem", "ItemNumber", (IntegrityRule)5);
            IMPLEMENT_RELATEDTABLEEX("ItemLimit", "ItemNumber", (IntegrityRule)1026);
            IMPLEMENT_RELATEDTABLEEX("ReservationDetail", "ReservationItemNumber", (IntegrityRule)2);
            IMPLEMENT_RELATEDTABLEEX("LotNumber", "LotItemNumber", (IntegrityRule)8);
            IMPLEMENT_RELATEDTABLEEX("CheckList", "ItemNumber", (IntegrityRule)8);
            IMPLEMENT_RELATEDTABLEEX("Transfers", "OriginalItemNumber", (IntegrityRule)64);
            IMPLEMENT_RELATEDTABLEEX("ItemRelationship", "ItemNumber", (IntegrityRule)2);
            IMPLEMENT_RELATEDTABLEEX("ItemRelationship", "RelatedItemNumber", (IntegrityRule)32770);
            IMPLEMENT_RELATEDTABLEEX("ReservationDetail", "UsageItemNumber", (IntegrityRule)64);
            IMPLEMENT_RELATEDTABLEEX("Trans", "UsageItemNumber", (IntegrityRule)8);
            IMPLEMENT_RELATEDTABLEEX("Transfers", "UsageItemNumber", (IntegrityRule)5);
            IMPLEMENT_RELATEDTABLEEX("WODef", "OutputItemNumber", (IntegrityRule)5);
            IMPLEMENT_RELATEDTABLEEX("WO", "OutputItemNumber", (IntegrityRule)5);
            IMPLEMENT_RELATEDTABLEEX("RFID", "ItemNumber", (IntegrityRule)64);
            IMPLEMENT_RELATEDTABLEEX("RecoveryBillDetail", "RecBillItemNumber", (IntegrityRule)5);
            IMPLEMENT_RELATEDTABLEEX("RequestDetail", "ReqDetItemNumber", (IntegrityRule)5);
            IMPLEMENT_RELATEDTABLEEX("GlobalSettings", "String\nKeyName='Purchasing_ContractItemNumber'", (IntegrityRule)5);
            IMPLEMENT_RELATEDTABLEEX("ItemLimitGrpExt", "ItemNumber", (IntegrityRule)2);
            IMPLEMENT_RELATEDTABLEEX("ToolBagDetail", "ItemNumber", (IntegrityRule)6);
            IMPLEMENT_RELATEDTABLEEX("LinkedKeyword", "KeyName", (IntegrityRule)6);
            
            CommonItem.AddCNSRefIntRules();
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }
        [Browsable(false)]
        public string PrimaryDescription
        {
            get { return Description1; }
        }
        public IList<STATION> GetBinsInCrib(int? crib)
        {
            if (crib != null)
            {
                return STATION.GetList("Item={0} AND Crib={1}", "", this.ItemNumber, crib.Value);
            }
            return this.BinCollection;
        }

        bool IActiveRecord.IsActiveRecord
        {
            get { return !(_inactiveItem ?? false); }
        }

        bool IChildFactory<STATION>.CreateChild(IList<STATION> list, out STATION newChild)
        {
            newChild = STATION.CreateChild(new WORMapperBusinessBase<STATION>.CreateCriteria(KeyGenerateType.provided));
            return true;
        }

        public string FriendlyTypeName
        {
            get { return "Item"; }
        }

        public string GetId()
        {
            return ItemNumber;
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public PagedEditableRootListBase<TRANS> PagedTransactionList
        {
            get
            {
                SQLFilterBuilder f = new SQLFilterBuilder();
                f.AppendFormat("ITEM={0}", ItemNumber);
                TRANS.AppendTransactionFilter(f);
                if (!FieldManager.FieldExists(PagedTransactionListProperty) || ReadProperty(PagedTransactionListProperty) == null)
                    LoadProperty(PagedTransactionListProperty, PagedEditableRootListBase<TRANS>.Get(f.GetFilterString(), string.Empty, (object[])f.Parameters));
                return GetProperty(PagedTransactionListProperty);
            }
        }

        [Browsable(false)]
        public FieldSetList<Query.InKits> InKits
        {
            get
            {
                if (!FieldManager.FieldExists(InKitsProperty) || ReadProperty(InKitsProperty) == null)
                    LoadProperty(InKitsProperty, Query.InKits.GetList("KIT.ITEMNUMBER={0}",
                        "KITNUMBER", this.ItemNumber));
                return GetProperty(InKitsProperty);
            }
        }

        public int LinkedTableType
        {
            get { return 0; }
        }

        [Browsable(false)]
        public WORMapperBusinessListBase<LinkedFiles> LinkedFilesList
        {
            get
            {
                return GetRelatedChildList(LinkedFilesListProperty);
            }
        }

        IItemLimit IItemLimitParent.AddLimit(string CraftCode)
        {
            ITEMLIMIT newLimit = ItemLimits.AddNew();
            newLimit.CraftCode = CraftCode;
            return newLimit;
        }
        bool IItemLimitParent.IsGroup
        {
            get { return false; }
        }
        IEnumerable<IItemLimit> IItemLimitParent.GetLimitList()
        {
            return ItemLimits.AsEnumerable().Cast<IItemLimit>();
        }
        void IItemLimitParent.ResetLimitList()
        {
            ClearChildProperty(ItemLimitsProperty);
        }
        /// <summary>
        /// Gets the Item's Linked Keyword items
        /// </summary>
        public WORMapperBusinessListBase<LinkedKeyword> LinkedKeywordList
        {
            get { return GetRelatedChildList(LinkedKeywordListProperty); }
        }
        private string _LinkedKeywordString
        {
            get; set;
        }
        /// <summary>
        /// Comma-separated list of the item's keywords; not mapped to a database column.
        /// </summary>
        public string LinkedKeywordString
        {
            get
            {
                if (_LinkedKeywordString != null)
                    return _LinkedKeywordString;

                StringBuilder sb = new StringBuilder();
                if (LinkedKeywordList != null)
                {
                    foreach (var linkKeyword in LinkedKeywordList)
                        sb.Append(string.Format("{0},", linkKeyword.KeywordValue));
                }
                
                return sb.ToString();
            }
            set
            {
                SetProperty(LinkedKeywordStringProperty, value);
                if (_LinkedKeywordString != value)
                {
                    OnPropertyChanging("LinkedKeywordList");
                    _LinkedKeywordString = value;
                    OnPropertyChanged("LinkedKeywordList");
                }
            }
        }
        #region generated data access layer code. DO NOT EDIT BELOW THIS POINT.
        private static DependencyPropertyInfo<InventryGauge, string> InventryGaugeObjectProperty =
            RegisterProperty<InventryGauge, string>(p => p.InventoryGauge);

        private static DependencyPropertyInfo<CommonItem, int?> CommonItemObjectProperty =
            RegisterProperty<CommonItem, int?>(p => p.CommonItemObject);

        private static DependencyPropertyInfo<INVENTRY, string> ReworkItemObjectProperty =
            RegisterProperty<INVENTRY, string>(p => p.ReworkItem);

        private static PropertyInfo<PagedEditableRootListBase<TRANS>> PagedTransactionListProperty =
            RegisterProperty<PagedEditableRootListBase<TRANS>>(p => p.PagedTransactionList);

        private static PropertyInfo<FieldSetList<Query.InKits>> InKitsProperty =
            RegisterProperty<FieldSetList<Query.InKits>>(p => p.InKits);

        private static PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty =
            RegisterProperty<WORMapperBusinessListBase<LinkedFiles>>(c => c.LinkedFilesList);

        private static PropertyInfo<WORMapperBusinessListBase<LinkedKeyword>> LinkedKeywordListProperty =
            RegisterProperty<WORMapperBusinessListBase<LinkedKeyword>>(c => c.LinkedKeywordList);

        private static PropertyInfo<string> LinkedKeywordStringProperty =
            RegisterProperty<string>(c => c.LinkedKeywordString);

        private static PropertyInfo<WORMapperBusinessListBase<AltVendor>> AltVendorsProperty =
            RegisterProperty<WORMapperBusinessListBase<AltVendor>>(c => c.AltVendors);

        private static PropertyInfo<WORMapperBusinessListBase<CheckList>> CheckListProperty =
            RegisterProperty<WORMapperBusinessListBase<CheckList>>(c => c.CheckList);

        private static PropertyInfo<WORMapperBusinessListBase<ITEMLIMIT>> ItemLimitsProperty =
            RegisterProperty<WORMapperBusinessListBase<ITEMLIMIT>>(c => c.ItemLimits);

        private static PropertyInfo<WORMapperBusinessListBase<ItemRelationship>> ItemRelationshipsProperty =
            RegisterProperty<WORMapperBusinessListBase<ItemRelationship>>(c => c.ItemRelationships);

        private static PropertyInfo<WORMapperBusinessListBase<ItemRelationship>> WhereUsedRelationshipsProperty =
            RegisterProperty<WORMapperBusinessListBase<ItemRelationship>>(c => c.WhereUsedRelationships);

        private static PropertyInfo<WORMapperBusinessListBase<ItemSerial>> SerialIDCollectionProperty =
            RegisterProperty<WORMapperBusinessListBase<ItemSerial>>(c => c.SerialIDCollection);

        private static PropertyInfo<WORMapperBusinessListBase<KIT>> KitDetailsProperty =
            RegisterProperty<WORMapperBusinessListBase<KIT>>(c => c.KitDetails);

        private static PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinksProperty =
            RegisterProperty<WORMapperBusinessListBase<LinkedFiles>>(c => c.Links);

        private static PropertyInfo<WORMapperBusinessListBase<LotNumber>> LotNumberListProperty =
            RegisterProperty<WORMapperBusinessListBase<LotNumber>>(c => c.LotNumberList);

        private static PropertyInfo<WORMapperBusinessListBase<PODETAIL>> PurchasingHistoryProperty =
            RegisterProperty<WORMapperBusinessListBase<PODETAIL>>(c => c.PurchasingHistory);

        private static PropertyInfo<WORMapperBusinessListBase<ReservationDetail>> ReservationDetailListProperty =
            RegisterProperty<WORMapperBusinessListBase<ReservationDetail>>(c => c.ReservationDetailList);

        private static PropertyInfo<WORMapperBusinessListBase<STATION>> BinCollectionProperty =
            RegisterProperty<WORMapperBusinessListBase<STATION>>(c => c.BinCollection);

        private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty =
            RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(c => c.AuditHistory);

        private static PropertyInfo<WORMapperBusinessListBase<TRANS>> TransactionListProperty =
            RegisterProperty<WORMapperBusinessListBase<TRANS>>(c => c.TransactionList);

        #endregion generated data access layer code. DO NOT EDIT ABOVE THIS POINT.

        #region generated POCO code. DO NOT EDIT BELOW THIS POINT.

        [System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Item", 0)]
        [DataObjectField(true, false)]
        public string ItemNumber {
			get {
				return _itemNumber;
			}
			set {
				if (_itemNumber != value) {
					OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
					_itemNumber = value;
					OnPropertyChanged("ItemNumber");
				}
			}
		}
		
		[ValviVik.CribMaster.Util.DisplayColumn("Description", 3)]
		[System.Runtime.Serialization.DataMember]
		public string Description1 {
			get {
				return _description1;
			}
			set {
				if (_description1 != value) {
					OnPropertyChanging("Description1", _description1, "_description1");
					_description1 = value;
					OnPropertyChanged("Description1");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ValviVik.CribMaster.Util.DisplayColumn("Description2", 4)]
		public string Description2 {
			get {
				return _description2;
			}
			set {
				if (_description2 != value) {
					OnPropertyChanging("Description2", _description2, "_description2");
					_description2 = value;
					OnPropertyChanged("Description2");
				}
			}
		}
		
		[ValviVik.CribMaster.Util.DisplayColumn("Price", 19)]
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<decimal> Price {
			get {
				return _price;
			}
			set {
				if (_price != value) {
					OnPropertyChanging("Price", _price, "_price");
					_price = value;
					OnPropertyChanged("Price");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ReadOnly(true)]
		public System.Nullable<decimal> MonthToDate {
			get {
				return _monthToDate;
			}
			internal set {
				if (_monthToDate != value) {
					OnPropertyChanging("MonthToDate", _monthToDate, "_monthToDate");
					_monthToDate = value;
					OnPropertyChanged("MonthToDate");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ReadOnly(true)]
		public System.Nullable<decimal> YearToDate {
			get {
				return _yearToDate;
			}
			internal set {
				if (_yearToDate != value) {
					OnPropertyChanging("YearToDate", _yearToDate, "_yearToDate");
					_yearToDate = value;
					OnPropertyChanged("YearToDate");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ReadOnly(true)]
		public System.Nullable<decimal> WeekToDate {
			get {
				return _weekToDate;
			}
			internal set {
				if (_weekToDate != value) {
					OnPropertyChanging("WeekToDate", _weekToDate, "_weekToDate");
					_weekToDate = value;
					OnPropertyChanged("WeekToDate");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<decimal> MonthlyRedFlag {
			get {
				return _monthlyRedFlag;
			}
			set {
				if (_monthlyRedFlag != value) {
					OnPropertyChanging("MonthlyRedFlag", _monthlyRedFlag, "_monthlyRedFlag");
					_monthlyRedFlag = value;
					OnPropertyChanged("MonthlyRedFlag");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<decimal> YearlyRedFlag {
			get {
				return _yearlyRedFlag;
			}
			set {
				if (_yearlyRedFlag != value) {
					OnPropertyChanging("YearlyRedFlag", _yearlyRedFlag, "_yearlyRedFlag");
					_yearlyRedFlag = value;
					OnPropertyChanged("YearlyRedFlag");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<decimal> WeeklyRedFlag {
			get {
				return _weeklyRedFlag;
			}
			set {
				if (_weeklyRedFlag != value) {
					OnPropertyChanging("WeeklyRedFlag", _weeklyRedFlag, "_weeklyRedFlag");
					_weeklyRedFlag = value;
					OnPropertyChanged("WeeklyRedFlag");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ReadOnly(true)]
		public System.Nullable<decimal> LastYear {
			get {
				return _lastYear;
			}
			internal set {
				if (_lastYear != value) {
					OnPropertyChanging("LastYear", _lastYear, "_lastYear");
					_lastYear = value;
					OnPropertyChanged("LastYear");
				}
			}
		}
		
		[ValviVik.CribMaster.Util.DisplayColumn("Note", -1)]
		[System.Runtime.Serialization.DataMember]
		public string ShortDesc {
			get {
				return _shortDesc;
			}
			set {
				if (_shortDesc != value) {
					OnPropertyChanging("ShortDesc", _shortDesc, "_shortDesc");
					_shortDesc = value;
					OnPropertyChanged("ShortDesc");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public string AccessCode {
			get {
				return _accessCode;
			}
			set {
				if (_accessCode != value) {
					OnPropertyChanging("AccessCode", _accessCode, "_accessCode");
					_accessCode = value;
					OnPropertyChanged("AccessCode");
				}
			}
		}
		
        [ReadOnly(true)]
		[System.Runtime.Serialization.DataMember]
		[ValviVik.CribMaster.Util.DisplayColumn("Supplier", 6)]
		public string VendorNumber {
			get {
				return _vendorNumber;
			}
			internal set {
				if (_vendorNumber != value) {
					OnPropertyChanging("VendorNumber", _vendorNumber, "_vendorNumber");
					_vendorNumber = value;
					OnPropertyChanged("VendorNumber");
				}
			}
		}
		
		[ValviVik.CribMaster.Util.DisplayColumn("Type", 1)]
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<short> ItemType {
			get {
				return _itemType;
			}
			set {
				if (_itemType != value) {
					OnPropertyChanging("ItemType", _itemType, "_itemType");
					_itemType = value;
					OnPropertyChanged("ItemType");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Group", 2)]
		[System.Runtime.Serialization.DataMember]
		public string ItemClass {
			get {
				return _itemClass;
			}
			set {
				if (_itemClass != value) {
					OnPropertyChanging("ItemClass", _itemClass, "_itemClass");
					_itemClass = value;
					OnPropertyChanged("ItemClass");
                    OnItemClassChanged();
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public string ReworkedItemNumber {
			get {
				return _reworkedItemNumber;
			}
			set {
				if (_reworkedItemNumber != value) {
					OnPropertyChanging("ReworkedItemNumber", _reworkedItemNumber, "_reworkedItemNumber");
					_reworkedItemNumber = value;
					OnPropertyChanged("ReworkedItemNumber");
				}
			}
		}
		
		[ValviVik.CribMaster.Util.DisplayColumn("UPC Code", 5)]
		[System.Runtime.Serialization.DataMember]
		public string UPCCode {
			get {
				return _uPCCode;
			}
			set {
				if (_uPCCode != value) {
					OnPropertyChanging("UPCCode", _uPCCode, "_uPCCode");
					_uPCCode = value;
					OnPropertyChanged("UPCCode");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ValviVik.CribMaster.Util.DisplayColumn("Comment", 7)]
		public string Comments {
			get {
				return _comments;
			}
			set {
				if (_comments != value) {
					OnPropertyChanging("Comments", _comments, "_comments");
					_comments = value;
					OnPropertyChanged("Comments");
				}
			}
		}
		
		[ValviVik.CribMaster.Util.DisplayColumn("Serialized", 18)]
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<int> Serialized {
			get {
				return _serialized;
			}
			set {
				if (_serialized != value) {
					OnPropertyChanging("Serialized", _serialized, "_serialized");
					_serialized = value;
					OnPropertyChanged("Serialized");
				}
			}
		}
		
		[ValviVik.CribMaster.Util.DisplayColumn("Price Type", 15)]
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<short> PriceType {
			get {
				return _priceType;
			}
			set {
				if (_priceType != value) {
					OnPropertyChanging("PriceType", _priceType, "_priceType");
					_priceType = value;
					OnPropertyChanged("PriceType");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ValviVik.CribMaster.Util.DisplayColumn("Manufacturer", 8)]
		public string Manufacturer {
			get {
				return _manufacturer;
			}
			set {
				if (_manufacturer != value) {
					OnPropertyChanging("Manufacturer", _manufacturer, "_manufacturer");
					_manufacturer = value;
					OnPropertyChanged("Manufacturer");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ValviVik.CribMaster.Util.DisplayColumn("Mfr #", 9)]
		public string MfrNumber {
			get {
				return _mfrNumber;
			}
			set {
				if (_mfrNumber != value) {
					OnPropertyChanging("MfrNumber", _mfrNumber, "_mfrNumber");
					_mfrNumber = value;
					OnPropertyChanged("MfrNumber");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ValviVik.CribMaster.Util.DisplayColumn("Def. Issue Qty", -1)]
		public System.Nullable<int> DefaultQty {
			get {
				return _defaultQty;
			}
			set {
				if (_defaultQty != value) {
					OnPropertyChanging("DefaultQty", _defaultQty, "_defaultQty");
					_defaultQty = value;
					OnPropertyChanged("DefaultQty");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<int> UseInPlantQuantity {
			get {
				return _useInPlantQuantity;
			}
			set {
				if (_useInPlantQuantity != value) {
					OnPropertyChanging("UseInPlantQuantity", _useInPlantQuantity, "_useInPlantQuantity");
					_useInPlantQuantity = value;
					OnPropertyChanged("UseInPlantQuantity");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<int> IncludeReworked {
			get {
				return _includeReworked;
			}
			set {
				if (_includeReworked != value) {
					OnPropertyChanging("IncludeReworked", _includeReworked, "_includeReworked");
					_includeReworked = value;
					OnPropertyChanged("IncludeReworked");
				}
			}
		}
		
		[ValviVik.CribMaster.Util.DisplayColumn("Special", -1)]
		[System.Runtime.Serialization.DataMember]
		public string Special {
			get {
				return _special;
			}
			set {
				if (_special != value) {
					OnPropertyChanging("Special", _special, "_special");
					_special = value;
					OnPropertyChanged("Special");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<short> Restricted {
			get {
				return _restricted;
			}
			set {
				if (_restricted != value) {
					OnPropertyChanging("Restricted", _restricted, "_restricted");
					_restricted = value;
					OnPropertyChanged("Restricted");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<int> ReceiveNewAsRework {
			get {
				return _receiveNewAsRework;
			}
			set {
				if (_receiveNewAsRework != value) {
					OnPropertyChanging("ReceiveNewAsRework", _receiveNewAsRework, "_receiveNewAsRework");
					_receiveNewAsRework = value;
					OnPropertyChanged("ReceiveNewAsRework");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<byte> AllowMaintenance {
			get {
				return _allowMaintenance;
			}
			set {
				if (_allowMaintenance != value) {
					OnPropertyChanging("AllowMaintenance", _allowMaintenance, "_allowMaintenance");
					_allowMaintenance = value;
					OnPropertyChanged("AllowMaintenance");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<bool> TrackUsage {
			get {
				return _trackUsage;
			}
			set {
				if (_trackUsage != value) {
					OnPropertyChanging("TrackUsage", _trackUsage, "_trackUsage");
					_trackUsage = value;
					OnPropertyChanged("TrackUsage");
				}
			}
		}
		
		[ValviVik.CribMaster.Util.DisplayColumn("Status", 10)]
		[System.Runtime.Serialization.DataMember]
		public string ItemStatusCode {
			get {
				return _itemStatusCode;
			}
			set {
				if (_itemStatusCode != value) {
					OnPropertyChanging("ItemStatusCode", _itemStatusCode, "_itemStatusCode");
					_itemStatusCode = value;
					OnPropertyChanged("ItemStatusCode");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<short> CheckOutTimeLimit {
			get {
				return _checkOutTimeLimit;
			}
			set {
				if (_checkOutTimeLimit != value) {
					OnPropertyChanging("CheckOutTimeLimit", _checkOutTimeLimit, "_checkOutTimeLimit");
					_checkOutTimeLimit = value;
					OnPropertyChanged("CheckOutTimeLimit");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<byte> AllowOvrTimeLimit {
			get {
				return _allowOvrTimeLimit;
			}
			set {
				if (_allowOvrTimeLimit != value) {
					OnPropertyChanging("AllowOvrTimeLimit", _allowOvrTimeLimit, "_allowOvrTimeLimit");
					_allowOvrTimeLimit = value;
					OnPropertyChanged("AllowOvrTimeLimit");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ValviVik.CribMaster.Util.DisplayColumn("Track Lot #", -1)]
		public bool TrackLotNumber {
			get {
				return _trackLotNumber;
			}
			set {
				if (_trackLotNumber != value) {
					OnPropertyChanging("TrackLotNumber", _trackLotNumber, "_trackLotNumber");
					_trackLotNumber = value;
					OnPropertyChanged("TrackLotNumber");
				}
			}
		}
		
        [ReadOnly(true)]
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<int> CINo {
			get {
				return _cINo;
			}
			internal set {
				if (_cINo != value) {
					OnPropertyChanging("CINo", _cINo, "_cINo");
					_cINo = value;
					OnPropertyChanged("CINo");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ReadOnly(true)]
		public System.Nullable<int> ClassNo {
			get {
				return _classNo;
			}
			internal set {
				if (_classNo != value) {
					OnPropertyChanging("ClassNo", _classNo, "_classNo");
					_classNo = value;
					OnPropertyChanged("ClassNo");
				}
			}
		}
		
		[ReadOnly(true)]
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<int> CIRevision {
			get {
				return _cIRevision;
			}
			internal set {
				if (_cIRevision != value) {
					OnPropertyChanging("CIRevision", _cIRevision, "_cIRevision");
					_cIRevision = value;
					OnPropertyChanged("CIRevision");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ReadOnly(true)]
		[ValviVik.CribMaster.Util.DisplayColumn("C.N.S. #", 13)]
		public string CINumber {
			get {
				return _cINumber;
			}
			internal set {
				if (_cINumber != value) {
					OnPropertyChanging("CINumber", _cINumber, "_cINumber");
					_cINumber = value;
					OnPropertyChanged("CINumber");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<bool> LinkCINumber {
			get {
				return _linkCINumber;
			}
			set {
				if (_linkCINumber != value) {
					OnPropertyChanging("LinkCINumber", _linkCINumber, "_linkCINumber");
					_linkCINumber = value;
					OnPropertyChanged("LinkCINumber");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<bool> LinkCIDescription1 {
			get {
				return _linkCIDescription1;
			}
			set {
				if (_linkCIDescription1 != value) {
					OnPropertyChanging("LinkCIDescription1", _linkCIDescription1, "_linkCIDescription1");
					_linkCIDescription1 = value;
					OnPropertyChanged("LinkCIDescription1");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<bool> LinkCIDescription2 {
			get {
				return _linkCIDescription2;
			}
			set {
				if (_linkCIDescription2 != value) {
					OnPropertyChanging("LinkCIDescription2", _linkCIDescription2, "_linkCIDescription2");
					_linkCIDescription2 = value;
					OnPropertyChanged("LinkCIDescription2");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<bool> NoInterSiteTransfers {
			get {
				return _noInterSiteTransfers;
			}
			set {
				if (_noInterSiteTransfers != value) {
					OnPropertyChanging("NoInterSiteTransfers", _noInterSiteTransfers, "_noInterSiteTransfers");
					_noInterSiteTransfers = value;
					OnPropertyChanged("NoInterSiteTransfers");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<short> ItemStockFromCrib {
			get {
				return _itemStockFromCrib;
			}
			set {
				if (_itemStockFromCrib != value) {
					OnPropertyChanging("ItemStockFromCrib", _itemStockFromCrib, "_itemStockFromCrib");
					_itemStockFromCrib = value;
					OnPropertyChanged("ItemStockFromCrib");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<bool> UseCheckList {
			get {
				return _useCheckList;
			}
			set {
				if (_useCheckList != value) {
					OnPropertyChanging("UseCheckList", _useCheckList, "_useCheckList");
					_useCheckList = value;
					OnPropertyChanged("UseCheckList");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ValviVik.CribMaster.Util.DisplayColumn("Buyer Group", 16)]
		public string BuyerGroupID {
			get {
				return _buyerGroupID;
			}
			set {
				if (_buyerGroupID != value) {
					OnPropertyChanging("BuyerGroupID", _buyerGroupID, "_buyerGroupID");
					_buyerGroupID = value;
					OnPropertyChanged("BuyerGroupID");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ReadOnly(true)]
		public System.Nullable<System.DateTime> InventryAdddate {
			get {
				return _inventryAdddate;
			}
			internal set {
				if (_inventryAdddate != value) {
					OnPropertyChanging("InventryAdddate", _inventryAdddate, "_inventryAdddate");
					_inventryAdddate = value;
					Util.Utilities.StripMilliseconds(ref _inventryAdddate);
					OnPropertyChanged("InventryAdddate");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ReadOnly(true)]
		public string InventryAdduid {
			get {
				return _inventryAdduid;
			}
			internal set {
				if (_inventryAdduid != value) {
					OnPropertyChanging("InventryAdduid", _inventryAdduid, "_inventryAdduid");
					_inventryAdduid = value;
					OnPropertyChanged("InventryAdduid");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ReadOnly(true)]
		public System.Nullable<System.DateTime> InventryUpdatedate {
			get {
				return _inventryUpdatedate;
			}
			internal set {
				if (_inventryUpdatedate != value) {
					OnPropertyChanging("InventryUpdatedate", _inventryUpdatedate, "_inventryUpdatedate");
					_inventryUpdatedate = value;
					Util.Utilities.StripMilliseconds(ref _inventryUpdatedate);
					OnPropertyChanged("InventryUpdatedate");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ReadOnly(true)]
		public string InventryUpdateuid {
			get {
				return _inventryUpdateuid;
			}
			internal set {
				if (_inventryUpdateuid != value) {
					OnPropertyChanging("InventryUpdateuid", _inventryUpdateuid, "_inventryUpdateuid");
					_inventryUpdateuid = value;
					OnPropertyChanged("InventryUpdateuid");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<byte> ItemFODControl {
			get {
				return _itemFODControl;
			}
			set {
				if (_itemFODControl != value) {
					OnPropertyChanging("ItemFODControl", _itemFODControl, "_itemFODControl");
					_itemFODControl = value;
					OnPropertyChanged("ItemFODControl");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<int> AltVendorNo {
			get {
				return _altVendorNo;
			}
			set {
				if (_altVendorNo != value) {
					OnPropertyChanging("AltVendorNo", _altVendorNo, "_altVendorNo");
					_altVendorNo = value;
					OnPropertyChanged("AltVendorNo");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<byte> RequiresInspection {
			get {
				return _requiresInspection;
			}
			set {
				if (_requiresInspection != value) {
					OnPropertyChanging("RequiresInspection", _requiresInspection, "_requiresInspection");
					_requiresInspection = value;
					OnPropertyChanged("RequiresInspection");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<short> CertifiedSystem {
			get {
				return _certifiedSystem;
			}
			set {
				if (_certifiedSystem != value) {
					OnPropertyChanging("CertifiedSystem", _certifiedSystem, "_certifiedSystem");
					_certifiedSystem = value;
					OnPropertyChanged("CertifiedSystem");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<byte> CriticalItemOption {
			get {
				return _criticalItemOption;
			}
			set {
				if (_criticalItemOption != value) {
					OnPropertyChanging("CriticalItemOption", _criticalItemOption, "_criticalItemOption");
					_criticalItemOption = value;
					OnPropertyChanged("CriticalItemOption");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<short> Locked {
			get {
				return _locked;
			}
			set {
				if (_locked != value) {
					OnPropertyChanging("Locked", _locked, "_locked");
					_locked = value;
					OnPropertyChanged("Locked");
				}
			}
		}
		
		[ValviVik.CribMaster.Util.DisplayColumn("Inactive", 11)]
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<bool> InactiveItem {
			get {
				return _inactiveItem;
			}
			set {
				if (_inactiveItem != value) {
					OnPropertyChanging("InactiveItem", _inactiveItem, "_inactiveItem");
					_inactiveItem = value;
					OnPropertyChanged("InactiveItem");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ValviVik.CribMaster.Util.DisplayColumn("Count Class", 14)]
		public System.Nullable<int> CycleCountClassNo {
			get {
				return _cycleCountClassNo;
			}
			set {
				if (_cycleCountClassNo != value) {
					OnPropertyChanging("CycleCountClassNo", _cycleCountClassNo, "_cycleCountClassNo");
					_cycleCountClassNo = value;
					OnPropertyChanged("CycleCountClassNo");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		[ValviVik.CribMaster.Util.DisplayColumn("Unit Of Measure (Issue)", 12)]
		public string IssueUnitOfMeasure {
			get {
				return _issueUnitOfMeasure;
			}
			set {
				if (_issueUnitOfMeasure != value) {
					OnPropertyChanging("IssueUnitOfMeasure", _issueUnitOfMeasure, "_issueUnitOfMeasure");
					_issueUnitOfMeasure = value;
					OnPropertyChanged("IssueUnitOfMeasure");
				}
			}
		}
		
		[System.Runtime.Serialization.DataMember]
		public System.Nullable<byte> AutoScrapOption {
			get {
				return _autoScrapOption;
			}
			set {
				if (_autoScrapOption != value) {
					OnPropertyChanging("AutoScrapOption", _autoScrapOption, "_autoScrapOption");
					_autoScrapOption = value;
					OnPropertyChanged("AutoScrapOption");
				}
			}
		}
		
        protected INVENTRY() { /* Prevent direct creation */ }

        public override object GetPrimaryKeyValue() {
            return _itemNumber;
        }

        protected override string GetPrimaryKeyMember() {
            return "_itemNumber";
        }

        object Wilson.ORMapper.IObjectHelper.this[string memberName] {
            get {
                switch (memberName) {
                    case "_itemNumber":
                        return _itemNumber;
                    case "_description1":
                        return _description1;
                    case "_description2":
                        return _description2;
                    case "_price":
                        return _price;
                    case "_monthToDate":
                        return _monthToDate;
                    case "_yearToDate":
                        return _yearToDate;
                    case "_weekToDate":
                        return _weekToDate;
                    case "_monthlyRedFlag":
                        return _monthlyRedFlag;
                    case "_yearlyRedFlag":
                        return _yearlyRedFlag;
                    case "_weeklyRedFlag":
                        return _weeklyRedFlag;
                    case "_lastYear":
                        return _lastYear;
                    case "_shortDesc":
                        return _shortDesc;
                    case "_accessCode":
                        return _accessCode;
                    case "_vendorNumber":
                        return _vendorNumber;
                    case "_itemType":
                        return _itemType;
                    case "_itemClass":
                        return _itemClass;
                    case "_reworkedItemNumber":
                        return _reworkedItemNumber;
                    case "_uPCCode":
                        return _uPCCode;
                    case "_comments":
                        return _comments;
                    case "_serialized":
                        return _serialized;
                    case "_priceType":
                        return _priceType;
                    case "_manufacturer":
                        return _manufacturer;
                    case "_mfrNumber":
                        return _mfrNumber;
                    case "_defaultQty":
                        return _defaultQty;
                    case "_useInPlantQuantity":
                        return _useInPlantQuantity;
                    case "_includeReworked":
                        return _includeReworked;
                    case "_special":
                        return _special;
                    case "_restricted":
                        return _restricted;
                    case "_receiveNewAsRework":
                        return _receiveNewAsRework;
                    case "_allowMaintenance":
                        return _allowMaintenance;
                    case "_trackUsage":
                        return _trackUsage;
                    case "_itemStatusCode":
                        return _itemStatusCode;
                    case "_checkOutTimeLimit":
                        return _checkOutTimeLimit;
                    case "_allowOvrTimeLimit":
                        return _allowOvrTimeLimit;
                    case "_trackLotNumber":
                        return _trackLotNumber;
                    case "_cINo":
                        return _cINo;
                    case "_classNo":
                        return _classNo;
                    case "_cIRevision":
                        return _cIRevision;
                    case "_cINumber":
                        return _cINumber;
                    case "_linkCINumber":
                        return _linkCINumber;
                    case "_linkCIDescription1":
                        return _linkCIDescription1;
                    case "_linkCIDescription2":
                        return _linkCIDescription2;
                    case "_noInterSiteTransfers":
                        return _noInterSiteTransfers;
                    case "_itemStockFromCrib":
                        return _itemStockFromCrib;
                    case "_useCheckList":
                        return _useCheckList;
                    case "_buyerGroupID":
                        return _buyerGroupID;
                    case "_inventryAdddate":
                        return _inventryAdddate;
                    case "_inventryAdduid":
                        return _inventryAdduid;
                    case "_inventryUpdatedate":
                        return _inventryUpdatedate;
                    case "_inventryUpdateuid":
                        return _inventryUpdateuid;
                    case "_itemFODControl":
                        return _itemFODControl;
                    case "_altVendorNo":
                        return _altVendorNo;
                    case "_requiresInspection":
                        return _requiresInspection;
                    case "_certifiedSystem":
                        return _certifiedSystem;
                    case "_criticalItemOption":
                        return _criticalItemOption;
                    case "_locked":
                        return _locked;
                    case "_inactiveItem":
                        return _inactiveItem;
                    case "_cycleCountClassNo":
                        return _cycleCountClassNo;
                    case "_issueUnitOfMeasure":
                        return _issueUnitOfMeasure;
                    case "_autoScrapOption":
                        return _autoScrapOption;
                    default: return IObjectHelperUnknownGet(memberName);
                    }
            }
            set {
                if (value == null && IsLoading) return;
                switch (memberName) {
                    case "_itemNumber":
                        _itemNumber = (string)value;
                        break;
                    case "_description1":
                        _description1 = (string)value;
                        break;
                    case "_description2":
                        _description2 = (string)value;
                        break;
                    case "_price":
                        _price = (System.Nullable<decimal>)value;
                        break;
                    case "_monthToDate":
                        _monthToDate = (System.Nullable<decimal>)value;
                        break;
                    case "_yearToDate":
                        _yearToDate = (System.Nullable<decimal>)value;
                        break;
                    case "_weekToDate":
                        _weekToDate = (System.Nullable<decimal>)value;
                        break;
                    case "_monthlyRedFlag":
                        _monthlyRedFlag = (System.Nullable<decimal>)value;
                        break;
                    case "_yearlyRedFlag":
                        _yearlyRedFlag = (System.Nullable<decimal>)value;
                        break;
                    case "_weeklyRedFlag":
                        _weeklyRedFlag = (System.Nullable<decimal>)value;
                        break;
                    case "_lastYear":
                        _lastYear = (System.Nullable<decimal>)value;
                        break;
                    case "_shortDesc":
                        _shortDesc = (string)value;
                        break;
                    case "_accessCode":
                        _accessCode = (string)value;
                        break;
                    case "_vendorNumber":
                        _vendorNumber = (string)value;
                        break;
                    case "_itemType":
                        _itemType = (System.Nullable<short>)value;
                        break;
                    case "_itemClass":
                        _itemClass = (string)value;
                        break;
                    case "_reworkedItemNumber":
                        _reworkedItemNumber = (string)value;
                        break;
                    case "_uPCCode":
                        _uPCCode = (string)value;
                        break;
                    case "_comments":
                        _comments = (string)value;
                        break;
                    case "_serialized":
                        _serialized = (System.Nullable<int>)value;
                        break;
                    case "_priceType":
                        _priceType = (System.Nullable<short>)value;
                        break;
                    case "_manufacturer":
                        _manufacturer = (string)value;
                        break;
                    case "_mfrNumber":
                        _mfrNumber = (string)value;
                        break;
                    case "_defaultQty":
                        _defaultQty = (System.Nullable<int>)value;
                        break;
                    case "_useInPlantQuantity":
                        _useInPlantQuantity = (System.Nullable<int>)value;
                        break;
                    case "_includeReworked":
                        _includeReworked = (System.Nullable<int>)value;
                        break;
                    case "_special":
                        _special = (string)value;
                        break;
                    case "_restricted":
                        _restricted = (System.Nullable<short>)value;
                        break;
                    case "_receiveNewAsRework":
                        _receiveNewAsRework = (System.Nullable<int>)value;
                        break;
                    case "_allowMaintenance":
                        _allowMaintenance = (System.Nullable<byte>)value;
                        break;
                    case "_trackUsage":
                        _trackUsage = (System.Nullable<bool>)value;
                        break;
                    case "_itemStatusCode":
                        _itemStatusCode = (string)value;
                        break;
                    case "_checkOutTimeLimit":
                        _checkOutTimeLimit = (System.Nullable<short>)value;
                        break;
                    case "_allowOvrTimeLimit":
                        _allowOvrTimeLimit = (System.Nullable<byte>)value;
                        break;
                    case "_trackLotNumber":
                        _trackLotNumber = (bool)value;
                        break;
                    case "_cINo":
                        _cINo = (System.Nullable<int>)value;
                        break;
                    case "_classNo":
                        _classNo = (System.Nullable<int>)value;
                        break;
                    case "_cIRevision":
                        _cIRevision = (System.Nullable<int>)value;
                        break;
                    case "_cINumber":
                        _cINumber = (string)value;
                        break;
                    case "_linkCINumber":
                        _linkCINumber = (System.Nullable<bool>)value;
                        break;
                    case "_linkCIDescription1":
                        _linkCIDescription1 = (System.Nullable<bool>)value;
                        break;
                    case "_linkCIDescription2":
                        _linkCIDescription2 = (System.Nullable<bool>)value;
                        break;
                    case "_noInterSiteTransfers":
                        _noInterSiteTransfers = (System.Nullable<bool>)value;
                        break;
                    case "_itemStockFromCrib":
                        _itemStockFromCrib = (System.Nullable<short>)value;
                        break;
                    case "_useCheckList":
                        _useCheckList = (System.Nullable<bool>)value;
                        break;
                    case "_buyerGroupID":
                        _buyerGroupID = (string)value;
                        break;
                    case "_inventryAdddate":
                        _inventryAdddate = (System.Nullable<System.DateTime>)value;
                        break;
                    case "_inventryAdduid":
                        _inventryAdduid = (string)value;
                        break;
                    case "_inventryUpdatedate":
                        _inventryUpdatedate = (System.Nullable<System.DateTime>)value;
                        break;
                    case "_inventryUpdateuid":
                        _inventryUpdateuid = (string)value;
                        break;
                    case "_itemFODControl":
                        _itemFODControl = (System.Nullable<byte>)value;
                        break;
                    case "_altVendorNo":
                        _altVendorNo = (System.Nullable<int>)value;
                        break;
                    case "_requiresInspection":
                        _requiresInspection = (System.Nullable<byte>)value;
                        break;
                    case "_certifiedSystem":
                        _certifiedSystem = (System.Nullable<short>)value;
                        break;
                    case "_criticalItemOption":
                        _criticalItemOption = (System.Nullable<byte>)value;
                        break;
                    case "_locked":
                        _locked = (System.Nullable<short>)value;
                        break;
                    case "_inactiveItem":
                        _inactiveItem = (System.Nullable<bool>)value;
                        break;
                    case "_cycleCountClassNo":
                        _cycleCountClassNo = (System.Nullable<int>)value;
                        break;
                    case "_issueUnitOfMeasure":
                        _issueUnitOfMeasure = (string)value;
                        break;
                    case "_autoScrapOption":
                        _autoScrapOption = (System.Nullable<byte>)value;
                        break;
                    default: IObjectHelperUnknownSet(memberName, value);
                        break;
                }
            }
        }

        public WORMapperBusinessListBase<AltVendor> AltVendors {
            get {
                return GetRelatedChildList(AltVendorsProperty);
            }
        }

        public WORMapperBusinessListBase<CheckList> CheckList {
            get {
                return GetRelatedChildList(CheckListProperty);
            }
        }

        [Browsable(false)]
        public WORMapperBusinessListBase<ITEMLIMIT> ItemLimits {
            get {
                return GetRelatedChildList(ItemLimitsProperty);
            }
        }

        [Browsable(false)]
        public WORMapperBusinessListBase<ItemRelationship> ItemRelationships {
            get {
                return GetRelatedChildList(ItemRelationshipsProperty);
            }
        }

        [Browsable(false)]
        public WORMapperBusinessListBase<ItemRelationship> WhereUsedRelationships {
            get {
                return GetRelatedChildList(WhereUsedRelationshipsProperty, "RelatedItemNumber");
            }
        }

        public WORMapperBusinessListBase<ItemSerial> SerialIDCollection {
            get {
                return GetRelatedChildList(SerialIDCollectionProperty);
            }
        }

        [Browsable(false)]
        public WORMapperBusinessListBase<KIT> KitDetails {
            get {
                return GetRelatedChildList(KitDetailsProperty, "KitNumber", "KIT.KITSEQUENCE");
            }
        }

        [Browsable(false)]
        public WORMapperBusinessListBase<LinkedFiles> Links {
            get {
                return GetRelatedChildList(LinksProperty);
            }
        }

        [Browsable(false)]
        public WORMapperBusinessListBase<LotNumber> LotNumberList {
            get {
                return GetRelatedChildList(LotNumberListProperty);
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public WORMapperBusinessListBase<PODETAIL> PurchasingHistory {
            get {
                return GetRelatedChildList(PurchasingHistoryProperty);
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public WORMapperBusinessListBase<ReservationDetail> ReservationDetailList {
            get {
                return GetRelatedChildList(ReservationDetailListProperty, "ReservationItemNumber");
            }
        }

        public WORMapperBusinessListBase<STATION> BinCollection {
            get {
                return GetRelatedChildList(BinCollectionProperty);
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public WORMapperBusinessListBase<TableAuditHistory> AuditHistory {
            get {
                return GetRelatedChildList(AuditHistoryProperty);
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        public WORMapperBusinessListBase<TRANS> TransactionList {
            get {
                return GetRelatedChildList(TransactionListProperty);
            }
        }

        public int CompareTo(INVENTRY other) {
            return string.Compare(this._itemNumber, other._itemNumber);
        }

        #endregion
        [Serializable]
        private class DetachAndDeleteCommand : TransactionalCommand<DetachAndDeleteCommand, INVENTRY>
        {
            protected override void Execute(TransactionContext context)
            {
                CommonItem ci = CommonItem.Get(_arg.CommonItemObject.CINo);

                _arg.DetachCINumber();
                _arg.Update(context);
                if (ci != null)
                    ci.Delete(context);
            }
        }

        [Serializable]
        public class CreateLikeOptions : TransactionableObject<CreateLikeOptions>
        {
            protected CreateLikeOptions() { CopyPrimarySupplierData = true; }


            public static CreateLikeOptions Create(INVENTRY inv)
            {
                CreateLikeOptions c = DataPortal.Create<CreateLikeOptions>();
                c.CopyFromItem = inv;
                return c;
            }

            protected override void DataPortal_Create()
            {
                NewItemNumber = KeyGenerator.GetNextKey<INVENTRY>();
                ValidationRules.CheckRules();
            }

            #region Validation Rules
            protected override void AddBusinessRules()
            {
                base.AddBusinessRules();
                ValidationRules.AddRule(Csla.Validation.CommonRules.StringRequired, NewItemNumberProperty);
                ValidationRules.AddRule(Csla.Validation.CommonRules.StringRequired, CopyFromItemNumberProperty);

                ValidationRules.AddRule(Csla.WORMapper.Validation.CommonRules.DependencyPropertyKeyValueExists, new Csla.WORMapper.Validation.CommonRules.DependencyRuleArgs(CopyFromItemNumberProperty, INVENTRYObjectProperty));
                ValidationRules.AddRule(Csla.WORMapper.Validation.CommonRules.UniqueName<INVENTRY>, new Csla.WORMapper.Validation.CommonRules.ColumnNameRuleArgs(NewItemNumberProperty, "ItemNumber"));
                ValidationRules.AddRule<CreateLikeOptions>(CalibrationCopyNotImplemented, CopyCalibrationDataProperty);
            }

            protected static bool CalibrationCopyNotImplemented(CreateLikeOptions target, RuleArgs e)
            {
                bool result = true;
                if (target.CopyCalibrationData)
                {
                    e.Description = ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_COPYINGOFCALIBRATIONDATAISONLYPARTIALLYIMPLEMENTED;
                    e.Severity = RuleSeverity.Warning;
                    result = false;
                }
                return result;
            }

            #endregion


            #region Properties
            /// <summary>
            /// Gets or sets the new item number.
            /// </summary>
            /// <value>The new item number.</value>
            public string NewItemNumber
            {
                get { return GetProperty(NewItemNumberProperty); }
                set { SetProperty(NewItemNumberProperty, value); }
            }

            /// <summary>
            /// Gets or sets the copy from item number.
            /// </summary>
            /// <value>The copy from item number.</value>
            public string CopyFromItemNumber
            {
                get { return GetProperty(CopyFromItemNumberProperty); }
                set { SetProperty(CopyFromItemNumberProperty, value); }
            }

            /// <summary>
            /// Gets or sets the copy from item.
            /// </summary>
            /// <value>The copy from item.</value>
            [Browsable(false)]
            public INVENTRY CopyFromItem
            {
                get
                {
                    return GetDependencyProperty(INVENTRYObjectProperty, CopyFromItemNumber);
                }
                set
                {
                    SetDependencyProperty(INVENTRYObjectProperty, value, CopyFromItemNumberProperty);
                }
            }

            /// <summary>
            /// Gets the description1.
            /// </summary>
            /// <value>The description1.</value>
            public string Description1
            {
                get { return (CopyFromItem != null) ? CopyFromItem.Description1 : string.Empty; }
            }

            /// <summary>
            /// Gets the description2.
            /// </summary>
            /// <value>The description2.</value>
            public string Description2
            {
                get { return (CopyFromItem != null) ? CopyFromItem.Description2 : string.Empty; }
            }

            /// <summary>
            /// Gets or sets a value indicating whether to copy primary supplier data.
            /// </summary>
            /// <value>
            /// <c>true</c> if [copy primary supplier data]; otherwise, <c>false</c>.
            /// </value>
            public bool CopyPrimarySupplierData
            {
                get { return GetProperty(CopyPrimarySupplierDataProperty); }
                set { SetProperty(CopyPrimarySupplierDataProperty, value); }
            }

            /// <summary>
            /// Gets or sets a value indicating whether to copy custom fields.
            /// </summary>
            /// <value>
            /// 	<c>true</c> if copy custom fields; otherwise, <c>false</c>.
            /// </value>
            public bool CopyCustomFieldData
            {
                get { return GetProperty(CopyCustomFieldDataProperty); }
                set { SetProperty(CopyCustomFieldDataProperty, value); }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="CreateLikeOptions"/> is calibration.
            /// </summary>
            /// <value><c>true</c> if calibration; otherwise, <c>false</c>.</value>
            public bool CopyCalibrationData
            {
                get { return GetProperty(CopyCalibrationDataProperty); }
                set { SetProperty(CopyCalibrationDataProperty, value); }
            }

            /// <summary>
            /// Gets or sets a value indicating whether to copy the kit details.
            /// </summary>
            /// <value><c>true</c> if kit details are copied; otherwise, <c>false</c>.</value>
            public bool CopyKitData
            {
                get { return GetProperty(CopyKitDataProperty); }
                set { SetProperty(CopyKitDataProperty, value); }
            }

            #endregion

            #region  Business Methods
            private static PropertyInfo<string> NewItemNumberProperty =
                RegisterProperty<string>(p => p.NewItemNumber);

            private static PropertyInfo<string> CopyFromItemNumberProperty =
                RegisterProperty<string>(p => p.CopyFromItemNumber);

            private static DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty =
                RegisterProperty<INVENTRY, string>(p => p.CopyFromItem);

            private static PropertyInfo<bool> CopyPrimarySupplierDataProperty =
                RegisterProperty<bool>(p => p.CopyPrimarySupplierData);

            private static PropertyInfo<bool> CopyCustomFieldDataProperty =
                RegisterProperty<bool>(p => p.CopyCustomFieldData);

            private static PropertyInfo<bool> CopyCalibrationDataProperty =
                RegisterProperty<bool>(p => p.CopyCalibrationData);

            private static PropertyInfo<bool> CopyKitDataProperty =
                RegisterProperty<bool>(p => p.CopyKitData);


            #endregion

        }
        private class LinkedKeywordListMergeEngine : SimpleMergeEngine<LinkedKeyword, string>
        {
            public LinkedKeywordListMergeEngine(INVENTRY item, IList<LinkedKeyword> leftList, IList<string> rightList)
            {
                this.ItemObject = item;
                this.LeftList = leftList;
                this.RightList = rightList;
            }

            private INVENTRY ItemObject { get; set; }

            protected override int Compare(LinkedKeyword leftItem, string rightItem)
            {
                return string.Compare(((LinkedKeyword)leftItem).KeywordValue, rightItem);
            }

            protected override AdvanceFlag MatchedItem(LinkedKeyword leftItem, string rightItem)
            {
                return base.MatchedItem(leftItem, rightItem);
            }

            protected override AdvanceFlag UnmatchedLeftItem(LinkedKeyword leftItem)
            {
                ((LinkedKeyword)leftItem).DeferredDelete = true;
                return base.UnmatchedLeftItem(leftItem);
            }

            protected override AdvanceFlag UnmatchedRightItem(string rightItem)
            {
                if (!string.IsNullOrEmpty(rightItem))
                {
                    Keyword kw = Keyword.GetFirst("ObjectType={0} AND KeywordValue={1}", null, (int)Keyword.ObjectTypes.ItemNumber, rightItem);                    
                    if (kw == null)
                    {
                        kw = Keyword.Create();
                        kw.KeywordValue = rightItem;
                        kw.ObjectType = (byte)Keyword.ObjectTypes.ItemNumber;
                        kw = kw.Save();
                    }

                    LinkedKeyword lkw = ItemObject.LinkedKeywordList.AddNew();
                    lkw.KeyName = ItemObject.ItemNumber;
                    lkw.KeywordNo = kw.KeywordNo;
                }
                return base.UnmatchedRightItem(rightItem);


            }
        }
    }
}
