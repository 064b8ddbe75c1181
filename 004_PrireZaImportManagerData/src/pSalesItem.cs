/*
 * Holds one sales item row: manufacturer and part identity, a customer item number, sizing fields
 * grouped by product, and physical dimensions. Each persisted field sits behind a property whose
 * setter ignores unchanged values and otherwise calls OnPropertyChanging with the old value and
 * field name, assigns, then calls OnPropertyChanged. The mapper reads and writes the fields
 * directly by name through the IObjectHelper indexer, which throws on any name it lacks.
 * SalesItemDetail rows are linked by SalesItemID and reached through a registered child list and a
 * filtered query. SalesItemExists looks for a duplicate row, and CompareTo orders items by
 * SalesItemID.
 */
namespace PrireZa.ImportManager.Data
{
    using System;
    using ValviVik.CribMaster.Data;
    using System.Data.SqlClient;
    using Wilson.ORMapper;
    using PrireZa.ImportManager.Data.Interfaces;
    using System.ComponentModel;

    /// <summary>
    /// DisplayColumn attributes below give most columns a header text and a number; SalesItemID and
    /// TBType have none.
    /// </summary>
    [Serializable()]
    [DataObject(true)]
    [Csla.WORMapper.Util.DatabaseKey("Pending")]
    public class pSalesItem : PersistBase<pSalesItem>, IHaveSizeAttributes, Wilson.ORMapper.IObjectHelper, IComparable<pSalesItem>
    {
	    #region Data Access

	    #region Create

		/// <summary>
		/// Called when a new business object is being created.
		/// </summary>
		protected override void DataPortal_Create()
		{
			base.DataPortal_Create();
		}

	    #endregion

	    #region Update

		/// <summary>
		/// Called when a business object is being updated.
		/// </summary>
		protected override void DataPortal_Update()
		{
			base.DataPortal_Update();
		}

	    #endregion

	    #endregion

	    #region Properties

	    #region Persistent Properties

		private int _salesItemID;

		private string _manufacturerName;

		private string _mfrPartNumber;

		private string _itemdescription;

		private string _pSBinSize;

		private string _tBCoilSize;

		private string _tBCoilSlot;

		private int _tBType;

		private string _wSBinSize;

		private string _pLLockerSize;

		/// <summary>
		/// Checked by AddBusinessRules against a minimum of 1; the field starts at 0 unless it is
		/// set or loaded.
		/// </summary>
		private int _pLMaxLockerCapacity;

		private string _defaultIssueType;

		private string _customerItemNumber;

		/// <summary>
		/// Nullable bools and decimals keep null apart from false or zero, and the loading
		/// null-skip in the indexer leaves them at their null default.
		/// </summary>
		private bool? _pSPieBin;

		private bool? _tBRiser;

		private bool? _tBFlipBar;

		private bool? _tBVerticalPartition;

		private string _notes;

		private decimal? _itemHeight;

		private decimal? _itemWidth;

		private decimal? _itemLength;

		private decimal? _itemWeight;

		/// <summary>
		/// auto-incrementing identifier.
		/// </summary>
		/// <value>The SalesItemID.</value>
        [DataObjectField(true, true)]
		public int SalesItemID
		{
			get
			{
				return _salesItemID;
			}
			set
			{
				// Skips equal values. For the string properties, == compares text, so assigning
				// equal text from another instance counts as unchanged.
				if (_salesItemID != value)
				{
					OnPropertyChanging("SalesItemID", _salesItemID, "_salesItemID");
					_salesItemID = value;
					this.OnPropertyChanged("SalesItemID");
				}
			}
		}

        /// <value>The ManufacturerName.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Mfr Name", 1)]
        public string ManufacturerName
		{
			get
			{
				return _manufacturerName;
			}
			set
			{
				if (_manufacturerName != value)
				{
					OnPropertyChanging("ManufacturerName", _manufacturerName, "_manufacturerName");
					_manufacturerName = value;
					this.OnPropertyChanged("ManufacturerName");
				}
			}
		}

        /// <value>The MfrPartNumber.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Mfr Part Number", 1)]
        public string MfrPartNumber
		{
			get
			{
				return _mfrPartNumber;
			}
			set
			{
				if (_mfrPartNumber != value)
				{
					OnPropertyChanging("MfrPartNumber", _mfrPartNumber, "_mfrPartNumber");
					_mfrPartNumber = value;
					this.OnPropertyChanged("MfrPartNumber");
				}
			}
		}

        /// <value>The ItemDescription.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Description", 2)]
        public string ItemDescription
		{
			get
			{
				return _itemdescription;
			}
			set
			{
				if (_itemdescription != value)
				{
					OnPropertyChanging("ItemDescription", _itemdescription, "_itemdescription");
					_itemdescription = value;
					this.OnPropertyChanged("ItemDescription");
				}
			}
		}


        #region PROSTOCK ATTRIBUTES

        /// <value>The PSBinSize.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("ProStock Bin Size", 11)]
        public string PSBinSize
		{
			get
			{
				return _pSBinSize;
			}
			set
			{
				if (_pSBinSize != value)
				{
					OnPropertyChanging("PSBinSize", _pSBinSize, "_pSBinSize");
					_pSBinSize = value;
					this.OnPropertyChanged("PSBinSize");
				}
			}
		}


        /// <summary>
        /// PROSTOCK ONLY
        /// </summary>
        /// <value>The ProStockLockerSizingCollection.</value>
        public Csla.WORMapper.WORMapperBusinessListBase<SalesItemDetail> ProStockLockerSizingCollection
        {
            // The filter is built from the current SalesItemID, so on an item whose ID is still 0
            // it matches detail rows whose SalesItemID is 0.
            get{
                // Each read runs a new query rather than caching. Only detail rows with a positive
                // PSMaxLockerCapacity and a non-null PSLockerSize are returned. The filter column
                // is SalesItemID, matched against this item's SalesItemID.
                return Csla.WORMapper.WORMapperBusinessBase<SalesItemDetail>.GetList("SalesItemID = {0} AND PSMaxLockerCapacity > 0 AND PSLockerSize IS NOT NULL", "", SalesItemID);
            }
        }

        /// <value>The PSPieBin.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("ProStock Pie Bin", 18)]
        public bool? PSPieBin
		{
			get
			{
				return _pSPieBin;
			}
			set
			{
				// Lifted != treats null and false as different, so changing from null to false
				// does raise the notifications.
				if (_pSPieBin != value)
				{
					OnPropertyChanging("PSPieBin", _pSPieBin, "_pSPieBin");
					_pSPieBin = value;
					this.OnPropertyChanged("PSPieBin");
				}
			}
		}
        #endregion //PROSTOCK ATTRIBUTES

        #region TOOLBOX ATTRIBUTES

        /// <value>The TBCoilSize.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("ToolBox Coil Size", 12)]
        public string TBCoilSize
		{
			get
			{
				return _tBCoilSize;
			}
			set
			{
				if (_tBCoilSize != value)
				{
					OnPropertyChanging("TBCoilSize", _tBCoilSize, "_tBCoilSize");
					_tBCoilSize = value;
					this.OnPropertyChanged("TBCoilSize");
				}
			}
		}


        /// <value>The TBCoilSlot.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("ToolBox Coil Slot", 13)]
        public string TBCoilSlot
		{
			get
			{
				return _tBCoilSlot;
			}
			set
			{
				if (_tBCoilSlot != value)
				{
					OnPropertyChanging("TBCoilSlot", _tBCoilSlot, "_tBCoilSlot");
					_tBCoilSlot = value;
					this.OnPropertyChanged("TBCoilSlot");
				}
			}
		}

		/// <value>The TBType.</value>
		public int TBType
		{
			get
			{
				return _tBType;
			}
			set
			{
				if (_tBType != value)
				{
					OnPropertyChanging("TBType", _tBType, "_tBType");
					_tBType = value;
					this.OnPropertyChanged("TBType");
				}
			}
		}

        /// <value>The WSBinSize.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("WeighStation Bin Size", 14)]
        public string WSBinSize
		{
			get
			{
				return _wSBinSize;
			}
			set
			{
				if (_wSBinSize != value)
				{
					OnPropertyChanging("WSBinSize", _wSBinSize, "_wSBinSize");
					_wSBinSize = value;
					this.OnPropertyChanged("WSBinSize");
				}
			}
		}

        #endregion //TOOLBOX ATTRIBUTES

        #region PROLOCK ATTRIBUTES

        /// <value>The PLLockerSize.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("ProLock Locker Size", 16)]
        public string PLLockerSize
		{
			get
			{
				return _pLLockerSize;
			}
			set
			{
				if (_pLLockerSize != value)
				{
					OnPropertyChanging("PLLockerSize", _pLLockerSize, "_pLLockerSize");
					_pLLockerSize = value;
					this.OnPropertyChanged("PLLockerSize");
				}
			}
		}

        /// <value>The PLMaxLockerCapacity.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Max ProLock Locker Capacity (Put 1 for High Security)", 17)]
        public int PLMaxLockerCapacity
		{
			get
			{
				return _pLMaxLockerCapacity;
			}
			set
			{
				if (_pLMaxLockerCapacity != value)
				{
					OnPropertyChanging("PLMaxLockerCapacity", _pLMaxLockerCapacity, "_pLMaxLockerCapacity");
					_pLMaxLockerCapacity = value;
					this.OnPropertyChanged("PLMaxLockerCapacity");
				}
			}
		}

        #endregion //PROLOCK ATTRIBUTES

        /// <value>The DefaultIssueType.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Default Issue Type", 4)]
        public string DefaultIssueType
		{
			get
			{
				return _defaultIssueType;
			}
			set
			{
				if (_defaultIssueType != value)
				{
					OnPropertyChanging("DefaultIssueType", _defaultIssueType, "_defaultIssueType");
					_defaultIssueType = value;
					this.OnPropertyChanged("DefaultIssueType");
				}
			}
		}

        /// <summary>
        /// Not stored: what an opportunity's sheet import takes for every row instead of the sheet's
        /// usage column, and the default issue quantity it gives every row.
        /// </summary>
        public int? ActiveUsageCol { get; set; }
        public string DefaultIssueQty { get; set; }

        /// <summary>
        /// Customer perferred primary item id
        /// </summary>
        /// <value>The CustomerItemNumber.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Primary Item Number", 1)]
        public string CustomerItemNumber
		{
			get
			{
				return _customerItemNumber;
			}
			set
			{
				if (_customerItemNumber != value)
				{
					OnPropertyChanging("CustomerItemNumber", _customerItemNumber, "_customerItemNumber");
					_customerItemNumber = value;
					this.OnPropertyChanged("CustomerItemNumber");
				}
			}
		}

        /// <value>The TBRiser.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Riser", 19)]
        public bool? TBRiser
		{
			get
			{
				return _tBRiser;
			}
			set
			{
				if (_tBRiser != value)
				{
					OnPropertyChanging("TBRiser", _tBRiser, "_tBRiser");
					_tBRiser = value;
					this.OnPropertyChanged("TBRiser");
				}
			}
		}


        /// <value>The TBFlipBar.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Flip Bar", 20)]
        public bool? TBFlipBar
		{
			get
			{
				return _tBFlipBar;
			}
			set
			{
				if (_tBFlipBar != value)
				{
					OnPropertyChanging("TBFlipBar", _tBFlipBar, "_tBFlipBar");
					_tBFlipBar = value;
					this.OnPropertyChanged("TBFlipBar");
				}
			}
		}


        /// <value>The TBVerticalPartition.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Vertical Partition", 21)]
        public bool? TBVerticalPartition
		{
			get
			{
				return _tBVerticalPartition;
			}
			set
			{
				if (_tBVerticalPartition != value)
				{
					OnPropertyChanging("TBVerticalPartition", _tBVerticalPartition, "_tBVerticalPartition");
					_tBVerticalPartition = value;
					this.OnPropertyChanged("TBVerticalPartition");
				}
			}
		}

		/// <value>The Notes.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Notes", 22)]
        public string Notes
		{
			get
			{
				return _notes;
			}
			set
			{
				if (_notes != value)
				{
					OnPropertyChanging("Notes", _notes, "_notes");
					_notes = value;
					this.OnPropertyChanged("Notes");
				}
			}
		}

		/// <value>The ItemHeight.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Height", 23)]
		public decimal? ItemHeight
		{
			get
			{
				return _itemHeight;
			}
			set
			{
				// Decimal equality ignores scale, so changing 2.0 to 2.00 counts as no change and
				// raises nothing.
				if (_itemHeight != value)
				{
					OnPropertyChanging("ItemHeight", _itemHeight, "_itemHeight");
					_itemHeight = value;
					this.OnPropertyChanged("ItemHeight");
				}
			}
		}

        /// <value>The ItemWidth.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Width", 24)]
		public decimal? ItemWidth
		{
			get
			{
				return _itemWidth;
			}
			set
			{
				if (_itemWidth != value)
				{
					OnPropertyChanging("ItemWidth", _itemWidth, "_itemWidth");
					_itemWidth = value;
					this.OnPropertyChanged("ItemWidth");
				}
			}
		}


        /// <value>The ItemLength.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Length", 25)]
		public decimal? ItemLength
		{
			get
			{
				return _itemLength;
			}
			set
			{
				if (_itemLength != value)
				{
					OnPropertyChanging("ItemLength", _itemLength, "_itemLength");
					_itemLength = value;
					this.OnPropertyChanged("ItemLength");
				}
			}
		}



        /// <value>The ItemWeight.</value>
        [ValviVik.CribMaster.Util.DisplayColumn("Weight", 26)]
		public decimal? ItemWeight
		{
			get
			{
				return _itemWeight;
			}
			set
			{
				if (_itemWeight != value)
				{
					OnPropertyChanging("ItemWeight", _itemWeight, "_itemWeight");
					_itemWeight = value;
					this.OnPropertyChanged("ItemWeight");
				}
			}
		}


		#endregion //Persistent Properties


		#region Parent/Child Properties

		private static Csla.PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<SalesItemDetail>> ProStockLockerSizingCollectionProperty = RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<SalesItemDetail>>(new Csla.PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<SalesItemDetail>>("ProStockLockerSizeCollection"));

		/// <summary>
		/// Registered once for the type as a static. The SalesItemDetailList getter passes it to
		/// GetRelatedChildList to obtain the SalesItemDetail children.
		/// </summary>
		private static Csla.PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<SalesItemDetail>> SalesItemDetailListProperty = RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<SalesItemDetail>>(new Csla.PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<SalesItemDetail>>("SalesItemDetailList"));

        public Csla.WORMapper.WORMapperBusinessListBase<SalesItemDetail> SalesItemDetailList
		{
			get
			{
				return GetRelatedChildList<SalesItemDetail>(SalesItemDetailListProperty);
			}
		}

		#endregion //Parent/Child Properties

	    #endregion //Properties

		#region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="pSalesItem"/> class.
        /// </summary>
        public pSalesItem()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="pSalesItem"/> class with the specified startTracking.
        /// </summary>
        public pSalesItem(bool startTracking):base(startTracking)
        {
        }

	    #endregion

	    #region Object Overrides
		
		/// <summary>
		/// Returns the key field boxed; it must match the field that GetPrimaryKeyMember names.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _salesItemID;
		}

		/// <summary>
		/// Uses the field name, matching the indexer's case label for the key.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_salesItemID";
		}

		// This property is required by IObjectHelper, but we already have
		// a non-virtual way of handling this. 
		object Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			get
			{
				// An unmapped name throws here, whereas pItem forwards such names to its sheet
				// members, so every persisted field needs a case in both accessors. ActiveUsageCol
				// and DefaultIssueQty have no case, so they are not reachable through this
				// indexer.
				switch (memberName)
				{

					case "_salesItemID": 
					{
						return _salesItemID;
					}

					case "_manufacturerName": 
					{
						return _manufacturerName;
					}

					case "_mfrPartNumber": 
					{
						return _mfrPartNumber;
					}

					case "_itemdescription": 
					{
						return _itemdescription;
					}

					case "_pSBinSize": 
					{
						return _pSBinSize;
					}

					case "_tBCoilSize": 
					{
						return _tBCoilSize;
					}

					case "_tBCoilSlot": 
					{
						return _tBCoilSlot;
					}

					case "_tBType": 
					{
						return _tBType;
					}

					case "_wSBinSize": 
					{
						return _wSBinSize;
					}

					case "_pLLockerSize": 
					{
						return _pLLockerSize;
					}

					case "_pLMaxLockerCapacity": 
					{
						return _pLMaxLockerCapacity;
					}

					case "_defaultIssueType": 
					{
						return _defaultIssueType;
					}

					case "_customerItemNumber": 
					{
						return _customerItemNumber;
					}

					case "_pSPieBin": 
					{
						return _pSPieBin;
					}

					case "_tBRiser": 
					{
						return _tBRiser;
					}

					case "_tBFlipBar": 
					{
						return _tBFlipBar;
					}

					case "_tBVerticalPartition": 
					{
						return _tBVerticalPartition;
					}

					case "_notes": 
					{
						return _notes;
					}

					case "_itemHeight": 
					{
						return _itemHeight;
					}

					case "_itemLength": 
					{
						return _itemLength;
					}

					case "_itemWidth": 
					{
						return _itemWidth;
					}

					case "_itemWeight": 
					{
						return _itemWeight;
					}

					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// While loading, a null leaves the field at its default. Outside loading,
				// (string)null, (bool?)null and (decimal?)null are valid and clear those fields,
				// but unboxing null into the int fields throws.
				if(value == null && this.IsLoading)
					return;

				switch (memberName)
				{

					case "_salesItemID": 
					{
						// Assigns without notifications. The unboxing needs a boxed int exactly; a
						// boxed long throws InvalidCastException.
						_salesItemID = (int)value;
						break;
					}
				
					case "_manufacturerName": 
					{
						_manufacturerName = (string)value;
						break;
					}
				
					case "_mfrPartNumber": 
					{
						_mfrPartNumber = (string)value;
						break;
					}
				
					case "_itemdescription": 
					{
						_itemdescription = (string)value;
						break;
					}
				
					case "_pSBinSize": 
					{
						_pSBinSize = (string)value;
						break;
					}
				
					case "_tBCoilSize": 
					{
						_tBCoilSize = (string)value;
						break;
					}
				
					case "_tBCoilSlot": 
					{
						_tBCoilSlot = (string)value;
						break;
					}
				
					case "_tBType": 
					{
						_tBType = (int)value;
						break;
					}
				
					case "_wSBinSize": 
					{
						_wSBinSize = (string)value;
						break;
					}
				
					case "_pLLockerSize": 
					{
						_pLLockerSize = (string)value;
						break;
					}
				
					case "_pLMaxLockerCapacity": 
					{
						_pLMaxLockerCapacity = (int)value;
						break;
					}
				
					case "_defaultIssueType": 
					{
						_defaultIssueType = (string)value;
						break;
					}
				
					case "_customerItemNumber": 
					{
						_customerItemNumber = (string)value;
						break;
					}
				
					case "_pSPieBin": 
					{
						// Accepts a boxed bool or null; a boxed int throws InvalidCastException.
						_pSPieBin = (bool?)value;
						break;
					}
				
					case "_tBRiser": 
					{
						_tBRiser = (bool?)value;
						break;
					}
				
					case "_tBFlipBar": 
					{
						_tBFlipBar = (bool?)value;
						break;
					}
				
					case "_tBVerticalPartition": 
					{
						_tBVerticalPartition = (bool?)value;
						break;
					}
				
					case "_notes": 
					{
						_notes = (string)value;
						break;
					}
				
					case "_itemHeight": 
					{
						_itemHeight = (decimal?)value;
						break;
					}
				
					case "_itemLength": 
					{
						_itemLength = (decimal?)value;
						break;
					}
				
					case "_itemWidth": 
					{
						_itemWidth = (decimal?)value;
						break;
					}
				
					case "_itemWeight": 
					{
						_itemWeight = (decimal?)value;
						break;
					}
				
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion //Object Overrides
		

        /// <param name="salesItem"></param>
        public static bool SalesItemExists(pSalesItem salesItem)
        {
            // Finds another row, excluded by its different SalesItemID, that either has the same
            // CustomerItemNumber, or has no CustomerItemNumber and agrees on manufacturer, part
            // number and issue type. A stored null in any of those three counts as a match.
            // Example: a stored row with ManufacturerName A, MfrPartNumber null, DefaultIssueType
            // X and no customer number matches a candidate A / P1 / X, so the method returns true.
            pSalesItem returnValue = Csla.WORMapper.WORMapperBusinessBase<pSalesItem>.GetFirst("(((ManufacturerName = {0} OR ManufacturerName IS NULL) AND (MfrPartNumber = {1} OR MfrPartNumber IS NULL) AND (DefaultIssueType = {2} OR DefaultIssueType IS NULL) AND (CustomerItemNumber IS NULL)) OR CustomerItemNumber = {3}) AND SalesItemID <> {4}", "", salesItem.ManufacturerName, salesItem.MfrPartNumber, salesItem.DefaultIssueType, salesItem.CustomerItemNumber, salesItem.SalesItemID);

            // Only whether some row was found is reported, not which one.
            return (returnValue != null);
        }

        
		#region Referential Integrity Rules

        /// <summary>
        /// Ties SalesItemDetail rows to this class by their SalesItemID, in the same DRT_IGNOREREF
        /// mode that pItem uses for Machine.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            
            AddRefIntRule(typeof(SalesItemDetail), "SalesItemID", Csla.WORMapper.Util.IntegrityRule.DRT_IGNOREREF);
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }
        
		#endregion //Referential Integrity Rules


        #region CheckRules

        protected override void AddBusinessRules()
        {
            // Registers the referential rule only while RefIntRulesManager's list is empty, so
            // running AddBusinessRules again does not add the SalesItemDetail rule a second time.
            if (RefIntRulesManager.RulesList.Count == 0)
                AddReferentialIntegrityRules();

            base.AddBusinessRules();
            // Registers a minimum of 1 for PLMaxLockerCapacity through
            // CustomRules.NullableIntegerMinValue, passing the property name and the limit in
            // IntegerMinValueRuleArgs.
            this.ValidationRules.AddRule(ValviVik.CribMaster.Data.CustomRules.NullableIntegerMinValue<int>, new Csla.Validation.CommonRules.IntegerMinValueRuleArgs("PLMaxLockerCapacity", 1));
        }

        #endregion

        #region IComparable<pSalesItem> Members

        /// <summary>
        /// Implementation of IComparable interface
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(pSalesItem other)
        {
            // Orders by SalesItemID alone, so two items with equal IDs compare as 0 whatever their
            // other fields. other must not be null, because its field is read directly. Example:
            // IDs 7 and 3 give 1, and IDs 3 and 7 give -1.
            if(_salesItemID == other._salesItemID) return 0;
            if(_salesItemID > other._salesItemID) return 1;
            return -1;
        }

        #endregion

    }
}
