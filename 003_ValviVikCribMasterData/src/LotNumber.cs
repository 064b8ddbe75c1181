/*
 * Keeps one lot of an inventory item as a persisted record: its lot number text, dates, inactive
 * flag and running total quantity, keyed by LotNo. Transactions change the total through
 * AdjustLotNumber. It looks up a sign for the transaction type in LotTransFactors, applies it to
 * the total, stamps the last-transaction date, links or unlinks the transaction and saves the lot.
 * The rules registered in AddBusinessRules do four things: check that the item tracks lots, copy
 * the item's description, type and serialized value into read-only fields, keep lot numbers unique
 * per item, and flip the inactive flag as the total crosses zero according to global settings. The
 * mapper reads and writes the backing fields by name through the IObjectHelper indexer.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Validation;
using Wilson.ORMapper;
using System.Windows;

using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// LotNumber
	/// </summary>
	[Serializable()]
	[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.View, "Inventory:View Item")]
	[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Add, "Inventory:Add Item")]
	[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Edit, "Inventory:Edit Item")]
	[Csla.WORMapper.Util.Permission(Csla.WORMapper.Util.PermissionType.Delete, "Inventory:Delete Item")]
	[DataObject(true)]
	public class LotNumber : PersistBase<LotNumber>, ISupportCustomFields, Util.IPrimaryDescription, Util.IActiveRecord, Util.ILinkedFiles, Csla.WORMapper.ISimpleTransaction, Csla.Core.ITrackStatus, IObjectHelper, IComparable<LotNumber>
	{
		#region Fields

		/// <summary>
		/// Primary key; GetPrimaryKeyMember and the indexer both refer to it by the name "_lotNo".
		/// </summary>
		private int _lotNo;
		private string _lotItemNumber;
		private string _lotNumberMember;
		private DateTime? _lotCreationDate;
		private DateTime? _lotExpirationDate;
		private bool _lotInactive;
		private int? _lotTotalQuantity;
		private string _lotComments;
		private DateTime? _lotLastTransDate;
		/// <summary>
		/// These three have no setters: ItemMustTrackLotNumbers fills them from the lot's item each
		/// time that rule runs, and clears them when the item number is empty.
		/// </summary>
		private string _description1;
		private short? _itemType;
		private int? _serialized;

		#endregion

		#region Business Methods

		/// <summary>
		/// Standard constructor for when the object
		/// has been loaded from the database
		/// </summary>
		protected LotNumber()
		{}

        /// <summary>
        /// Passes startTracking straight to the base constructor; the protected parameterless
        /// constructor is the one used when loading.
        /// </summary>
        public LotNumber(bool startTracking)
            : base(startTracking)
        { }
			
		/// <summary>
		/// Returns the primary key value
		/// </summary>
		/// <returns></returns>
		public override object GetPrimaryKeyValue()
		{
            return _lotNo;
		}

		/// <summary>
		/// Returns the primary key field name (if available)
		/// </summary>
		/// <returns></returns>
		protected override string GetPrimaryKeyMember()
		{
			// Must match the "_lotNo" case in the IObjectHelper indexer, since that name is the
			// key for reading and writing the field.
			return "_lotNo";
		}
				
		
		/// <summary>
		/// Initializes a new lot number with the current creation date as an active lot.
		/// </summary>
		protected override void DataPortal_Create()
		{
			// Runs the base setup first, then stamps the creation date (the setter strips
			// milliseconds) and marks the new lot as active.
			base.DataPortal_Create();
            LotCreationDate = Csla.WORMapper.Util.DateTimeHelper.CurrentTime;
            LotInactive = false;
		}

		/// <summary>
		/// Registers the referential integrity rules for this class.
		/// See the AddReferentialIntegrityRules method.
		/// </summary>
		private static void AddClassReferentialIntegrityRules()
		{
			// Each call names a related table, the column in it that refers to this lot, and the
			// rule kind applied; LinkedFiles is matched on KeyName with an extra TableType
			// qualifier after the newline.
			IMPLEMENT_RELATEDTABLEEX("Trans","LotNo",IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("CheckOut","LotNo",IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("RFID","LotNo",IntegrityRule.DRT_NULLIFYREF);
			IMPLEMENT_RELATEDTABLEEX("LinkedFiles","KeyName\nTableType=18",IntegrityRule.DRT_DELETEREF);
		}

		/// <summary>
		/// See the AddClassReferentialIntegrityRules method.
		/// </summary>
		protected override void AddReferentialIntegrityRules()
		{
			// Call static method to improve performance of calling the same method over and over again.
			AddClassReferentialIntegrityRules();
		}

		/// <summary>
		/// Returns null when no item exists for the number; otherwise defers to the INVENTRY
		/// overload.
		/// </summary>
		public static LotNumber GetSingletonLotNo(string itemNumber)
		{
			INVENTRY item = INVENTRY.Get(itemNumber);
			if (item == null) return null;
			return GetSingletonLotNo(item);
		}
		
		public static LotNumber GetSingletonLotNo(INVENTRY item)
		{
			// Selects the item's lots that are not flagged inactive (null counts as active) and
			// that have no expiration date or one later than now.
			IList<LotNumber> lots = LotNumber.GetList("LOTITEMNUMBER={0} AND (LOTINACTIVE IS NULL OR LOTINACTIVE=0) AND (LOTEXPIRATIONDATE IS NULL OR LOTEXPIRATIONDATE > {1})",
														"", item.ItemNumber, DateTimeHelper.CurrentTime);
			// Only an unambiguous match is returned: with zero or two or more qualifying lots the
			// result is null.
			if (lots.Count == 1) return lots[0];
			return null;
		}
		
		/// <summary>
		/// Applies the transaction as an addition, not a removal.
		/// </summary>
		public void AdjustLotNumber(TRANS trans)
		{
			AdjustLotNumber( trans, false );
		}
		
		public void AdjustLotNumber(TRANS trans, bool remove)
		{
			// Does nothing, and saves nothing, when the transaction is null or belongs to a
			// different item.
			if (trans != null && LotItemNumber == trans.Item)
			{
				// An unknown type description yields a factor whose description is null; a null
				// description also matches the table's last entry, which has a null description.
				// Both cases throw before the total is touched.
				LotNumber.LotTransFactor factor = GetLotTransInfo( trans.TypeDescription );
				if (factor.TypeDescription == null) throw new Exception(); // should not happen. better already here than later
				// A null quantity counts as 0. Example: an Issue of 5 gives 5 * -1 = -5, and a
				// RECVE of 5 gives +5; removing that receive negates it to -5.
				int qty = trans.Quantity.GetValueOrDefault() * factor.Sign;
				if (remove) qty = -qty;
				// A null total is treated as 0, so a first receive of 5 sets it to 5; zero-sign
				// types such as TRIN leave the total unchanged.
				if (qty != 0) LotTotalQuantity = LotTotalQuantity.GetValueOrDefault(0) + qty;
				if (remove)
				{
					// On removal, the last-transaction date becomes the current time and the
					// transaction's link to the lot is cleared.
					LotLastTransDate = DateTimeHelper.CurrentTime;
					trans.LotNo = null;
				}
				else
				{
					// On addition, the lot takes the transaction's own date and the transaction is
					// pointed at this lot.
					LotLastTransDate = trans.Transdate;
					trans.LotNo = this.LotNo;
				}
				// Only the lot is saved here; the transaction's changed LotNo is left for the
				// caller to persist.
				this.Save();
			}
		}
		
		/// <summary>
		/// A positive total always reactivates the lot. Otherwise the Options/LotInactivation
		/// setting decides, defaulting to AtZeroByRemoveLot; other setting values leave the flag
		/// unchanged.
		/// </summary>
		private void CheckInactivateLotNumber()
		{
			if (LotTotalQuantity.GetValueOrDefault() > 0) LotInactive = false;
			else
			{
				switch( GlobalSettingsCache.Get( "Options", "LotInactivation", (int)Options.LotInactivationType.AtZeroByRemoveLot ) )
				{
					case (int)Options.LotInactivationType.AtZeroByRemoveLot: 
						// Inactive only at exactly 0: a negative or null total leaves the lot
						// active.
						LotInactive = (LotTotalQuantity == 0);
						break;
					case (int)Options.LotInactivationType.AtZeroByUsingLot: 
						// Any total that is not positive, including negative and null, inactivates
						// the lot.
						LotInactive = true;
						break;
				}
			}
		}
		
		public int RecalcOneLotperBinQuantity()
		{
			// Adds up the bin quantities of every station row assigned to this lot.
			return SQLCommandScalarParamsEx<int>.ExecuteScalar("SELECT SUM(BINQUANTITY) FROM STATION WHERE StationLotNo={0}",LotNo);
		}
		
		public bool IsOneLotperBin()
		{
			// True when no station holding this item has a positive bin quantity without a lot
			// assigned (lot null or 0).
			return STATION.GetFirst("ITEM={0} AND BINQUANTITY>0 AND (STATIONLOTNO IS NULL OR STATIONLOTNO=0)", String.Empty, LotItemNumber ) == null;
		}
		
		/// <summary>
		/// Pairs a transaction type description with the sign its quantity carries into the lot
		/// total: -1 lowers it, 1 raises it, 0 ignores it.
		/// </summary>
		public struct LotTransFactor {
			public LotTransFactor(string typeDesc, int sign) { TypeDescription = typeDesc; Sign = sign; }
			public string TypeDescription;
			public int Sign;
		};
		
		/// <summary>
		/// GetLotTransInfo compares descriptions without regard to case; the first matching entry
		/// wins.
		/// </summary>
		public static LotTransFactor[] LotTransFactors = new LotTransFactor[] {
			new LotTransFactor( "Issue", -1 ),
			new LotTransFactor( "ADJUS", -1 ),
			new LotTransFactor( "COUNT", -1 ),
			new LotTransFactor( "SCRPR", -1 ),
			new LotTransFactor( "SCRAP", -1 ),
			new LotTransFactor( "CANCL", -1 ),
			new LotTransFactor( "ISSUE", -1 ),
			new LotTransFactor( "ISSRT", 0 ),
			new LotTransFactor( "RETN", 0 ),
			new LotTransFactor( "RECVE", 1 ),
			new LotTransFactor( "TRIN", 0 ),
			new LotTransFactor( "TROUT", 0 ),
			new LotTransFactor( "TROX", -1 ),
			new LotTransFactor( "TRIX", -1 ),
			new LotTransFactor( "RETNW", -1 ),
			new LotTransFactor( null, 0 )
		};
		
		/// <summary>
		/// Linear search of LotTransFactors; with no match it returns a factor with a null
		/// description, which AdjustLotNumber rejects.
		/// </summary>
		public static LotTransFactor GetLotTransInfo(string typeDesc)
		{
			foreach( LotTransFactor factor in LotTransFactors )
			{
				if (String.Compare(factor.TypeDescription, typeDesc, true) == 0) return factor;
			}
			return new LotTransFactor(null, 0);
		}
		
		string Util.IPrimaryDescription.PrimaryDescription { get { return LotNumberMember; } }
		
		/// <summary>
		/// Identifies lots as the table type for linked files, matching the LinkedFilesList
		/// relation below.
		/// </summary>
		public int LinkedTableType { get { return (int)LinkedTableTypes.LotNo; } }

        #region Non-HBM - Added for offset indexer implementation
        private static PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty = RegisterProperty<Csla.WORMapper.WORMapperBusinessListBase<LinkedFiles>>(new PropertyInfo<Csla.WORMapper.WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));

        [Browsable(false)]
        public Csla.WORMapper.WORMapperBusinessListBase<LinkedFiles> LinkedFilesList
        {
            get
            {
                return GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty);
            }
        }
        #endregion // Non-HBM - Added for offset indexer implementation

        /// <summary>
        /// A lot counts as an active record exactly when its inactive flag is false.
        /// </summary>
        bool Util.IActiveRecord.IsActiveRecord { get { return !_lotInactive; } }
        
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			
			ValidationRules.AddRule(CommonRules.StringRequired, "LotNumberMember");
			ValidationRules.AddRule(CommonRules.StringRequired, "LotItemNumber");
			ValidationRules.AddRule<LotNumber>(ItemMustTrackLotNumbers,"LotItemNumber");
			ValidationRules.AddRule<LotNumber>(LotNumberMustBeUnique,"LotNumberMember");
			// Ties the two properties together, so editing either the lot number or the item
			// number reruns the uniqueness check.
			ValidationRules.AddDependentProperty("LotNumberMember", "LotItemNumber", true);
			// The rule requires LotTotalQuantity to be at least 0, at warning severity; see
			// LotNumberMinQuantity for when it actually fails.
			ValidationRules.AddRule<LotNumber, CommonRules.IntegerMinValueRuleArgs>(LotNumberMinQuantity, new CommonRules.IntegerMinValueRuleArgs("LotTotalQuantity", 0), RuleSeverity.Warning);
			// Both inactivation and activation rules run at information severity and always return
			// true, so they adjust LotInactive without ever blocking a save.
			ValidationRules.AddRule<LotNumber>(CheckInactivateLotNumber, "LotTotalQuantity", RuleSeverity.Information);
			ValidationRules.AddRule<LotNumber>(CheckActivateLotNumber, "LotTotalQuantity", RuleSeverity.Information);
		}
		
		protected static bool ItemMustTrackLotNumbers(LotNumber target, RuleArgs e)
		{
			bool ok = true;
			// An empty item number passes here; the StringRequired rule on LotItemNumber reports
			// it instead.
			if (!String.IsNullOrEmpty(target.LotItemNumber))
			{
				// An item number with no matching item passes as well, but the copied fields are
				// cleared.
				INVENTRY item = INVENTRY.Get(target.LotItemNumber);
				if (item != null)
				{
					if (!item.TrackLotNumber)
					{
						e.Description = String.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_ITEMS_0_ISNOTTRACKEDBYLOTNUMBER, target.LotItemNumber);
						ok = false;
					}
				}
				target._description1 = (item == null) ? string.Empty : item.Description1;
				target._itemType = (item == null) ? null : item.ItemType;
				target._serialized = (item == null) ? null : item.Serialized;
			}
			else
			{
				target._description1 = String.Empty;
				target._itemType = null;
				target._serialized = null;
			}
			return ok;
		}
		
		public static bool LotNumberMustBeUnique(LotNumber target, RuleArgs e)
		{
			bool ok = true;
			// Queries the database only for new lots or when the lot number or its item changed, so
			// saving an unchanged lot does not count itself as a duplicate.
			if (!String.IsNullOrEmpty(target.LotItemNumber) &&
				!String.IsNullOrEmpty(target.LotNumberMember) &&
				(target.IsNew || target.IsDirtyField("_lotNumberMember") || target.IsDirtyField("_lotItemNumber")))
			{
				// The database is counted for any existing lot with the same item and lot number;
				// one or more rows fails the rule.
				int count = LotNumber.Count("LOTITEMNUMBER={0} AND LOTNUMBER={1}",target.LotItemNumber,target.LotNumberMember);
				if (count > 0)
				{
					e.Description = String.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_LOTNUMBER_0_ALREADYEXISTSFORITEM_1_VALUEMUSTBEUNIQUE, target.LotNumberMember, target.LotItemNumber);
					ok = false;
				}
			}
			return ok;
		}
		
		protected static bool LotNumberMinQuantity(LotNumber target, RuleArgs e)
		{
			bool ok = true;
			object changedValue;
			// Fails only when all three hold: the total is negative, the EnforceLotQuantity
			// setting is on (default off), and the quantity field has changed.
			if (target.LotTotalQuantity.GetValueOrDefault() < 0 &&
				GlobalSettingsCache.Get("Options", "EnforceLotQuantity", false) &&
				target.IsDirtyField("_lotTotalQuantity", out changedValue))
			{
				if (Csla.ApplicationContext.LogicalExecutionLocation == Csla.ApplicationContext.LogicalExecutionLocations.Client)
				{
					 // if not all related transactions are preloaded (i.e. user must get to the toolbar for a second time)
					// there will be a client/server roundtrip, and we want a confirmation dialog
					ok = CustomRules.NullableIntegerMinValue<int>(target, e);
				}
				else
				{
					// Away from the client, the rule fails outright; the message includes the
					// value IsDirtyField returns, which CheckActivateLotNumber treats as the
					// quantity before the change.
					e.Description = String.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_LOTQUANTITYEXCEEDED,changedValue,target.LotNumberMember);
					ok = false;
				}
			}
			// Setting StopProcessing on failure keeps the remaining rules for this property from
			// running after it.
			e.StopProcessing = !ok;
			return ok;
		}

		protected static bool CheckInactivateLotNumber(LotNumber target, RuleArgs e)
		{
			bool ok = true;
			object changedValue;
			// A null total fails the comparison, so only a changed total of 0 or below reaches the
			// settings-based inactivation.
			if (target.LotTotalQuantity <= 0 &&
				target.IsDirtyField("_lotTotalQuantity", out changedValue))
			{				
				target.CheckInactivateLotNumber();
			}
			return ok;
		}

		protected static bool CheckActivateLotNumber(LotNumber target, RuleArgs e)
		{
			bool ok = true;
			object changedValue;
			// Reactivation needs four things: the LotActivation setting (default off), an inactive
			// lot, a changed non-null total, and either no earlier value or a total above it.
			// Example: an inactive lot at 0 receiving 10 gives 10 > 0 and becomes active.
			if (GlobalSettingsCache.Get("Options", "LotActivation", false) &&
				target != null &&
				target.LotInactive &&
				target.IsDirtyField("_lotTotalQuantity", out changedValue) &&
				target.LotTotalQuantity.HasValue &&
				(changedValue == null || target.LotTotalQuantity.GetValueOrDefault() > (int)changedValue))
			{				
				target.LotInactive = false;
			}
			return ok;
		}
		
		private static PropertyInfo<PagedEditableRootListBase<TRANS>> PagedTransactionListProperty = RegisterProperty<PagedEditableRootListBase<TRANS>>(new PropertyInfo<PagedEditableRootListBase<TRANS>>("PagedTransactionList"));

		[Browsable( false )]
		[ReadOnly(true)]
		public PagedEditableRootListBase<TRANS> PagedTransactionList
		{
			get
			{
			    // The filter is rebuilt on every read, but the list is fetched only on the first
			    // read (or when it is null); later reads reuse the cached list, even if LotNo has
			    // changed since.
			    SQLFilterBuilder filter = new SQLFilterBuilder();
			    filter.AppendFormat("LotNo={0}",LotNo);
			    TRANS.AppendTransactionFilter( filter );
			    if (!FieldManager.FieldExists(PagedTransactionListProperty) || ReadProperty(PagedTransactionListProperty) == null)
    			    LoadProperty(PagedTransactionListProperty, PagedEditableRootListBase<TRANS>.Get( filter.GetFilterString(), string.Empty, (object[])filter.Parameters ) );
                return GetProperty(PagedTransactionListProperty);
			}
		}
        #endregion

        #region Properties


        [DisplayColumn( "No.", 9 )]
        [ReadOnly(true)]
        [DataObjectField(true,true)]
		public int LotNo
        {
            get
            {
                return _lotNo;
            }
            internal set
            {
                // Skips the change notifications entirely when the value is unchanged.
                if (!(_lotNo == value))
                {
                    OnPropertyChanging("LotNo", _lotNo, "_lotNo");
                    _lotNo = value;

                    OnPropertyChanged("LotNo");
                }
            }
        }


        [DisplayColumn( "Item Number", 1 )]
		public string LotItemNumber
        {
            get
            {
                return _lotItemNumber;
            }
            set
            {
                if (!(_lotItemNumber == value))
                {
                    // Passes the old value and the backing field name before assigning; the field
                    // names match the ones the rules pass to IsDirtyField.
                    OnPropertyChanging("LotItemNumber", _lotItemNumber, "_lotItemNumber");
                    _lotItemNumber = value;

                    OnPropertyChanged("LotItemNumber");
                }
            }
        }


        [DisplayColumn( "Lot Number", 0 )]
		public string LotNumberMember
        {
            get
            {
                return _lotNumberMember;
            }
            set
            {
                if (!(_lotNumberMember == value))
                {
                    OnPropertyChanging("LotNumberMember", _lotNumberMember, "_lotNumberMember");
                    _lotNumberMember = value;

                    OnPropertyChanged("LotNumberMember");
                }
            }
        }


        [DisplayColumn( "Date Added", 6 )]
        [ReadOnly(true)]
		public DateTime? LotCreationDate
        {
            get
            {
                return _lotCreationDate;
            }
            internal set
            {
                if (_lotCreationDate != value)
                {
                    OnPropertyChanging("LotCreationDate", _lotCreationDate, "_lotCreationDate");
                    _lotCreationDate = value;
                    // Stripping happens after the equality test, so a value that differs only in
                    // milliseconds still counts as a change and is stored truncated.
                    Utilities.StripMilliseconds(ref _lotCreationDate);


                    OnPropertyChanged("LotCreationDate");
                }
            }
        }


        [DisplayColumn( "Expiration", 4 )]
		public DateTime? LotExpirationDate
        {
            get
            {
                return _lotExpirationDate;
            }
            set
            {
                if (_lotExpirationDate != value)
                {
                    OnPropertyChanging("LotExpirationDate", _lotExpirationDate, "_lotExpirationDate");
                    _lotExpirationDate = value;
                    Utilities.StripMilliseconds(ref _lotExpirationDate);


                    OnPropertyChanged("LotExpirationDate");
                }
            }
        }


        [DisplayColumn( "Inactive", 10 )]
		public bool LotInactive
        {
            get
            {
                return _lotInactive;
            }
            set
            {
                if (!(_lotInactive == value))
                {
                    OnPropertyChanging("LotInactive", _lotInactive, "_lotInactive");
                    _lotInactive = value;

                    OnPropertyChanged("LotInactive");
                }
            }
        }


        [DisplayColumn( "Quantity", 3 )]
		public int? LotTotalQuantity
        {
            get
            {
                return _lotTotalQuantity;
            }
            set
            {
                if (!(_lotTotalQuantity == value))
                {
                    OnPropertyChanging("LotTotalQuantity", _lotTotalQuantity, "_lotTotalQuantity");
                    _lotTotalQuantity = value;

                    OnPropertyChanged("LotTotalQuantity");
                }
            }
        }


        [DisplayColumn( "Comment", 7 )]
		public string LotComments
        {
            get
            {
                return _lotComments;
            }
            set
            {
                if (!(_lotComments == value))
                {
                    OnPropertyChanging("LotComments", _lotComments, "_lotComments");
                    _lotComments = value;

                    OnPropertyChanged("LotComments");
                }
            }
        }


        [DisplayColumn( "Last Trans", 8 )]
        [ReadOnly(true)]
		public DateTime? LotLastTransDate
        {
            get
            {
                return _lotLastTransDate;
            }
            internal set
            {
                if (_lotLastTransDate != value)
                {
                    OnPropertyChanging("LotLastTransDate", _lotLastTransDate, "_lotLastTransDate");
                    _lotLastTransDate = value;
                    Utilities.StripMilliseconds(ref _lotLastTransDate);


                    OnPropertyChanged("LotLastTransDate");
                }
            }
        }


        /// <summary>
        /// Read-only; filled from the item by ItemMustTrackLotNumbers, as are ItemType and
        /// Serialized.
        /// </summary>
        [DisplayColumn( "Description", 2 )]
        public string Description1
        {
            get
            {
                return _description1;
            }
        }


        [DisplayColumn( "Item Type", 5 )]
        public short? ItemType
        {
            get
            {
                return _itemType;
            }
        }


        public int? Serialized
        {
            get
            {
                return _serialized;
            }
        }
        #endregion	


        #region ObjectHelper
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch(memberName)
				{
					case "_lotNo": return _lotNo;
					case "_lotItemNumber": return _lotItemNumber;
					case "_lotNumberMember": return _lotNumberMember;
					case "_lotCreationDate": return _lotCreationDate;
					case "_lotExpirationDate": return _lotExpirationDate;
					case "_lotInactive": return _lotInactive;
					case "_lotTotalQuantity": return _lotTotalQuantity;
					case "_lotComments": return _lotComments;
					case "_lotLastTransDate": return _lotLastTransDate;
					case "_description1": return _description1;
					case "_itemType": return _itemType;
					case "_serialized": return _serialized;
				}

                // Names not listed fall through to the base handler rather than failing here.
                return IObjectHelperUnknownGet(memberName);
			}
			set
			{
				// for non-string fields, setting the value to null
				// means setting it to its default value (e.g. zero).
				// We don't want new instances to be first messed up.
				if (value == null && this.IsLoading) return;

				switch(memberName)
				{
					// Outside loading, setting a null to a non-nullable field such as _lotNo or
					// _lotInactive throws, because unboxing null to a value type fails.
					case "_lotNo": _lotNo = (int)value; break;
					case "_lotItemNumber": _lotItemNumber = (string)value; break;
					case "_lotNumberMember": _lotNumberMember = (string)value; break;
					case "_lotCreationDate": _lotCreationDate = (DateTime?)value; break;
					case "_lotExpirationDate": _lotExpirationDate = (DateTime?)value; break;
					case "_lotInactive": _lotInactive = (bool)value; break;
					case "_lotTotalQuantity": _lotTotalQuantity = (int?)value; break;
					case "_lotComments": _lotComments = (string)value; break;
					case "_lotLastTransDate": _lotLastTransDate = (DateTime?)value; break;
					case "_description1": _description1 = (string)value; break;
					case "_itemType": _itemType = (short?)value; break;
					case "_serialized": _serialized = (int?)value; break;
                    default:
                        IObjectHelperUnknownSet(memberName, value); break;
				}
			}
		}
        #endregion

		#region non-HBM Not generated by hbm2cs.
		
        #region Indexers
        private static PropertyInfo<WORMapperBusinessListBase<TRANS>> TransactionListProperty = RegisterProperty<WORMapperBusinessListBase<TRANS>>(new PropertyInfo<WORMapperBusinessListBase<TRANS>>("TransactionList"));

        [Browsable(false)]
        [ReadOnly(true)]
        public WORMapperBusinessListBase<TRANS> TransactionList
        {
            get
            {
                // Unlike PagedTransactionList, this is the related child list of transactions,
                // loaded without the extra transaction filter.
                return GetRelatedChildList<TRANS>(TransactionListProperty);
            }
        }
        #endregion // end Indexers

		#region IComparable<LotNumber> Members

		public int CompareTo(LotNumber other)
		{
			int val;
			// Orders by LotNo alone; a null other throws NullReferenceException.
			if ( _lotNo == other._lotNo ) val = 0;
			else if ( _lotNo > other._lotNo ) val = 1;
			else val = -1;
			return val;
		}
		#endregion

		#endregion
	}
}
