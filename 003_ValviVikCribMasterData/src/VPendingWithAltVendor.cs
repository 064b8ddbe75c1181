/*
 * Holds one read-only row of pending-order and alternate-vendor data, with about eighty nullable
 * fields exposed through getter-only properties. The only writer is the Wilson.ORMapper
 * IObjectHelper indexer at the bottom, which reads or sets a field by its exact private field name
 * string. The primary key is _id: GetPrimaryKeyValue and GetPrimaryKeyMember report it, and
 * CompareTo orders rows by it. Code that sees the row as IAltVendorData gets a Cost derived from
 * two fields: the alternate-vendor cost if positive, else the base cost if positive, else zero.
 */
namespace ValviVik.CribMaster.Data
{
    #region AUTO GENERATED CODE - DO NOT MODIFY

    using System;
	using System.ComponentModel;

	using ValviVik.CribMaster.Data;

	/// <summary>
	/// Serializable lets every private field below go through runtime serialization, and
	/// DataObject(true) offers the class to design-time data-source tools; neither attribute
	/// changes how the fields are filled.
	/// </summary>
	[ Serializable ]
	[ DataObject( true ) ]
	public class VPendingWithAltVendor : RetrieveBase< VPendingWithAltVendor >, ValviVik.CribMaster.Data.Util.IAltVendorData , Wilson.ORMapper.IObjectHelper
	, IComparable< VPendingWithAltVendor >
	{
        /// <summary>
        /// Explicit interface member, so it is reached only through an IAltVendorData reference;
        /// the public Cost property below returns the raw _cost instead. Worked example: _aVCost
        /// 12.50 and _cost 10 gives 12.50; _aVCost null or 0 and _cost 10 gives 10; both null, zero
        /// or negative gives 0.
        /// </summary>
        Nullable<decimal> ValviVik.CribMaster.Data.Util.IAltVendorData.Cost
        {
            get
            {
                // Lifted comparison: a null _aVCost makes "> 0" false rather than throwing, so
                // nulls, zeros and negatives all fall through to the next check.
                if (_aVCost > 0)
                    return _aVCost;
                else
                    if (_cost > 0)
                    return _cost;

                // The declared type is nullable but this path never yields null; callers receive 0
                // when neither cost is positive.
                return 0;

            }
        }
						#region props

        /// <summary>
        /// Every property here is marked ReadOnly(true) and has no setter, so grids and binding
        /// treat the columns as read-only; values arrive only through the IObjectHelper indexer
        /// setter.
        /// </summary>
        [ReadOnly( true )]
        public Nullable< Int16 > AutoPurchase
		{
			get { return _autoPurchase; }
		}
   		[ReadOnly( true )]
   		public Nullable< Boolean > StationAutoPurchase
		{
			get { return _stationAutoPurchase; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > BinCapacity
		{
			get { return _binCapacity; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > BreakQuantity1
		{
			get { return _breakQuantity1; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > BreakQuantity2
		{
			get { return _breakQuantity2; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > BreakQuantity3
		{
			get { return _breakQuantity3; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > BreakQuantity4
		{
			get { return _breakQuantity4; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > BreakQuantity5
		{
			get { return _breakQuantity5; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > BreakQuantity6
		{
			get { return _breakQuantity6; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > CaseSize
		{
			get { return _caseSize; }
		}
   		/// <summary>
   		/// Cost1 to Cost6 and DistCost are plain pass-throughs; the interface Cost above reads only
   		/// _aVCost and _cost and ignores these.
   		/// </summary>
   		[ReadOnly( true )]
   		public Nullable< Decimal > Cost1
		{
			get { return _cost1; }
		}
   		[ReadOnly( true )]
   		public Nullable< Decimal > Cost2
		{
			get { return _cost2; }
		}
   		[ReadOnly( true )]
   		public Nullable< Decimal > Cost3
		{
			get { return _cost3; }
		}
   		[ReadOnly( true )]
   		public Nullable< Decimal > Cost4
		{
			get { return _cost4; }
		}
   		[ReadOnly( true )]
   		public Nullable< Decimal > Cost5
		{
			get { return _cost5; }
		}
   		[ReadOnly( true )]
   		public Nullable< Decimal > Cost6
		{
			get { return _cost6; }
		}
   		[ReadOnly( true )]
   		public Nullable< System.DateTime > DatePromised
		{
			get { return _datePromised; }
		}
   		[ReadOnly( true )]
   		public Nullable< System.DateTime > DateRequired
		{
			get { return _dateRequired; }
		}
   		/// <summary>
   		/// DataObjectField(true, false) marks Id as the primary key and not an identity column for
   		/// data-source tools; it matches the "_id" member named by GetPrimaryKeyMember.
   		/// </summary>
   		[DataObjectField( true, false )]
        [ReadOnly( true )]
        public Int32 Id
		{
			// Unlike most members, _id is a non-nullable Int32, so an unloaded row reports 0
			// rather than null.
			get { return _id; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > NeedQuantity
		{
			get { return _needQuantity; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > Quantity
		{
			get { return _quantity; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > PendingRework
		{
			get { return _pendingRework; }
		}
   		[ReadOnly( true )]
   		public String ReworkedItemNumber
		{
			get { return _reworkedItemNumber; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int16 > AVSalesTaxable
		{
			get { return _aVSalesTaxable; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int16 > SalesTaxable
		{
			get { return _salesTaxable; }
		}
   		[ReadOnly( true )]
   		public String ShortDesc
		{
			get { return _shortDesc; }
		}
   		[ReadOnly( true )]
   		public String BinComment
		{
			get { return _binComment; }
		}
   		[ReadOnly( true )]
   		public String CribBin
		{
			get { return _cribBin; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > StationQuantity
		{
			get { return _stationQuantity; }
		}
   		[ReadOnly( true )]
   		public String StockFromCribBin
		{
			get { return _stockFromCribBin; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > Type
		{
			get { return _type; }
		}
   		[ReadOnly( true )]
   		public String UPCCode
		{
			get { return _uPCCode; }
		}
   		[ReadOnly( true )]
   		public String AltVendorComment
		{
			get { return _altVendorComment; }
		}
   		/// <summary>
   		/// Returns _cost as stored, including null, zero or negative; only the IAltVendorData.Cost
   		/// path applies the fallback to zero.
   		/// </summary>
   		[ReadOnly( true )]
   		public Nullable< Decimal > Cost
		{
			get { return _cost; }
		}
   		/// <summary>
   		/// Raw alternate-vendor cost; a positive value here takes priority in IAltVendorData.Cost.
   		/// </summary>
   		[ReadOnly( true )]
   		public Nullable< Decimal > AVCost
		{
			get { return _aVCost; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > AVMinOrder
		{
			get { return _aVMinOrder; }
		}
   		[ReadOnly( true )]
   		public String ItemClass
		{
			get { return _itemClass; }
		}
   		[ReadOnly( true )]
   		public String Description1
		{
			get { return _description1; }
		}
   		[ReadOnly( true )]
   		public String Description2
		{
			get { return _description2; }
		}
   		[ReadOnly( true )]
   		public String ItemNumber
		{
			get { return _itemNumber; }
		}
   		[ReadOnly( true )]
   		public String Special
		{
			get { return _special; }
		}
   		[ReadOnly( true )]
   		public String VendorItemNumber
		{
			get { return _vendorItemNumber; }
		}
   		[ReadOnly( true )]
   		public String VendorNumber
		{
			get { return _vendorNumber; }
		}
   		[ReadOnly( true )]
   		public String Comments
		{
			get { return _comments; }
		}
   		[ReadOnly( true )]
   		public String InventryComment
		{
			get { return _inventryComment; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > MinOrder
		{
			get { return _minOrder; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > OriginalPODetail
		{
			get { return _originalPODetail; }
		}
   		[ReadOnly( true )]
   		public String ConfirmNumber
		{
			get { return _confirmNumber; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > AvgLeadTime
		{
			get { return _avgLeadTime; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int16 > Crib
		{
			get { return _crib; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > CostFlag
		{
			get { return _costFlag; }
		}
   		[ReadOnly( true )]
   		public Nullable< Decimal > DistCost
		{
			get { return _distCost; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > WONo
		{
			get { return _wONo; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > OverrideAvgLeadTime
		{
			get { return _overrideAvgLeadTime; }
		}
   		[ReadOnly( true )]
   		public Nullable< System.DateTime > PriceExpiration
		{
			get { return _priceExpiration; }
		}
   		[ReadOnly( true )]
   		public String PendingOrderUPCCode
		{
			get { return _pendingOrderUPCCode; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > Consignment
		{
			get { return _consignment; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > PendingOrderBatchID
		{
			get { return _pendingOrderBatchID; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > AltVendorNo
		{
			get { return _altVendorNo; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > CINo
		{
			get { return _cINo; }
		}
   		[ReadOnly( true )]
   		public String CINumber
		{
			get { return _cINumber; }
		}
   		[ReadOnly( true )]
   		public Nullable< Byte > PendingOrderType
		{
			get { return _pendingOrderType; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > MinOrderQuantity
		{
			get { return _minOrderQuantity; }
		}
   		[ReadOnly( true )]
   		public String BuyerGroupID
		{
			get { return _buyerGroupID; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > SuggestedQuantity
		{
			get { return _suggestedQuantity; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > BlanketPONo
		{
			get { return _blanketPONo; }
		}
   		[ReadOnly( true )]
   		public String BlanketNumber
		{
			get { return _blanketNumber; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > UsageThisMonth
		{
			get { return _usageThisMonth; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > MonthlyUsage
		{
			get { return _monthlyUsage; }
		}
   		[ReadOnly( true )]
   		public Nullable< System.DateTime > ExpirationDate
		{
			get { return _expirationDate; }
		}
   		[ReadOnly( true )]
   		public Nullable< Byte > RequiresInspection
		{
			get { return _requiresInspection; }
		}
   		[ReadOnly( true )]
   		public Nullable< Boolean > ItemWithOrder
		{
			get { return _itemWithOrder; }
		}
   		[ReadOnly( true )]
   		public String User1
		{
			get { return _user1; }
		}
   		[ReadOnly( true )]
   		public String User2
		{
			get { return _user2; }
		}
   		[ReadOnly( true )]
   		public String User3
		{
			get { return _user3; }
		}
   		[ReadOnly( true )]
   		public String User4
		{
			get { return _user4; }
		}
   		[ReadOnly( true )]
   		public String User5
		{
			get { return _user5; }
		}
   		[ReadOnly( true )]
   		public String User6
		{
			get { return _user6; }
		}
   		[ReadOnly( true )]
   		public String UnitOfMeasure
		{
			get { return _unitOfMeasure; }
		}
   		[ReadOnly( true )]
   		public Nullable< Byte > AllowAsSubstitute
		{
			get { return _allowAsSubstitute; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int16 > ItemType
		{
			get { return _itemType; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > OverrideMonthlyUsage
		{
			get { return _overrideMonthlyUsage; }
		}
   		[ReadOnly( true )]
   		public Nullable< Int32 > ReqDetNo
		{
			get { return _reqDetNo; }
		}
   		[ReadOnly( true )]
   		public Nullable< System.DateTime > PendingOrderDate
		{
			get { return _pendingOrderDate; }
		}
		#region Private/Protected Instance fields

		/// <summary>
		/// Each field name below is also a string key in both switches of the indexer; renaming a
		/// field without renaming its two case labels makes the mapper's get and set throw for that
		/// member.
		/// </summary>
		private Nullable< Int16 > _autoPurchase;
		/// <summary>
		/// bool? is the same type as Nullable&lt;Boolean&gt;, which is the cast the indexer setter
		/// uses for this field.
		/// </summary>
		private bool? _stationAutoPurchase;
		private Nullable< Int32 > _binCapacity;
		private Nullable< Int32 > _breakQuantity1;
		private Nullable< Int32 > _breakQuantity2;
		private Nullable< Int32 > _breakQuantity3;
		private Nullable< Int32 > _breakQuantity4;
		private Nullable< Int32 > _breakQuantity5;
		private Nullable< Int32 > _breakQuantity6;
		private Nullable< Int32 > _caseSize;
		private Nullable< Decimal > _cost1;
		private Nullable< Decimal > _cost2;
		private Nullable< Decimal > _cost3;
		private Nullable< Decimal > _cost4;
		private Nullable< Decimal > _cost5;
		private Nullable< Decimal > _cost6;
		private Nullable< System.DateTime > _datePromised;
		private Nullable< System.DateTime > _dateRequired;
		/// <summary>
		/// Only non-nullable field; it starts at 0 and the setter's cast for "_id" needs a boxed
		/// Int32.
		/// </summary>
		private Int32 _id;
		private Nullable< Int32 > _needQuantity;
		private Nullable< Int32 > _quantity;
		private Nullable< Int32 > _pendingRework;
		private string _reworkedItemNumber;
		private Nullable< Int16 > _aVSalesTaxable;
		private Nullable< Int16 > _salesTaxable;
		private string _shortDesc;
		private string _binComment;
		private string _cribBin;
		private Nullable< Int32 > _stationQuantity;
		private string _stockFromCribBin;
		private Nullable< Int32 > _type;
		private string _uPCCode;
		private string _altVendorComment;
		private Nullable< Decimal > _cost;
		private Nullable< Decimal > _aVCost;
		private Nullable< Int32 > _aVMinOrder;
		private string _itemClass;
		private string _description1;
		private string _description2;
		private string _itemNumber;
		private string _special;
		private string _vendorItemNumber;
		private string _vendorNumber;
		private string _comments;
		private string _inventryComment;
		private Nullable< Int32 > _minOrder;
		private Nullable< Int32 > _originalPODetail;
		private string _confirmNumber;
		private Nullable< Int32 > _avgLeadTime;
		private Nullable< Int16 > _crib;
		private Nullable< Int32 > _costFlag;
		private Nullable< Decimal > _distCost;
		private Nullable< Int32 > _wONo;
		private Nullable< Int32 > _overrideAvgLeadTime;
		private Nullable< System.DateTime > _priceExpiration;
		private string _pendingOrderUPCCode;
		private Nullable< Int32 > _consignment;
		private Nullable< Int32 > _pendingOrderBatchID;
		private Nullable< Int32 > _altVendorNo;
		private Nullable< Int32 > _cINo;
		private string _cINumber;
		private Nullable< Byte > _pendingOrderType;
		private Nullable< Int32 > _minOrderQuantity;
		private string _buyerGroupID;
		private Nullable< Int32 > _suggestedQuantity;
		private Nullable< Int32 > _blanketPONo;
		private string _blanketNumber;
		private Nullable< Int32 > _usageThisMonth;
		private Nullable< Int32 > _monthlyUsage;
		private Nullable< System.DateTime > _expirationDate;
		private Nullable< Byte > _requiresInspection;
		private bool? _itemWithOrder;
		private string _user1;
		private string _user2;
		private string _user3;
		private string _user4;
		private string _user5;
		private string _user6;
		private string _unitOfMeasure;
		private Nullable< Byte > _allowAsSubstitute;
		private Nullable< Int16 > _itemType;
		private Nullable< Int32 > _overrideMonthlyUsage;
		private Nullable< Int32 > _reqDetNo;
		private Nullable< System.DateTime > _pendingOrderDate;
		#endregion

#endregion

		#region Constructors/Finalizer

		/// <summary>
		/// Empty body, so every field keeps its default (null references, null nullables, and 0 for
		/// _id) until the indexer setter fills it; being protected, it cannot be called with new
		/// from outside the class and its subclasses.
		/// </summary>
		protected VPendingWithAltVendor()
		{
		}


		/// <summary>
		/// Returns _id boxed as an Int32, the same value the Id property exposes.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return this._id; 
		}

		/// <summary>
		/// The returned string must match the indexer's "_id" case label, since that is the key
		/// used to read and write the primary key by name.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_id";
		}public int CompareTo(VPendingWithAltVendor other)
		{
			// Orders rows by ascending _id, for example 3 against 7 gives -1, 7 against 3 gives 1,
			// and equal ids give 0, so two rows with the same key compare as equal; a null other
			// throws NullReferenceException when other._id is read.
			if (this._id == other._id)
			{
				return 0;
			}
			else if (this._id > other._id)
			{
				return 1;
			}
			return -1; 
		}
		#endregion
	
		/// <summary>
		/// Get/Set Member by string name.
		/// Use this to avoid actually knowing the internals of the object.
		/// </summary>
		/// <exception cref="Exception">Throws Exception if member doesn't exist</exception>
		Object Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			// Looks a field up by its exact, case-sensitive private name, so "_cost" works but
			// "Cost" or "_Cost" reach the default and throw. Nullable fields come back boxed: a
			// null value gives a null reference, and a value gives its underlying type, for
			// example Int16 rather than Nullable<Int16>.
			get 
			{ 
				// The getter and setter list the same member names in the same order; a field
				// added to the class needs a case in both switches.
				switch (memberName)
				{
					case "_autoPurchase":
						return _autoPurchase;
					
						case "_stationAutoPurchase":
						return _stationAutoPurchase;
					
						case "_binCapacity":
						return _binCapacity;
					
						case "_breakQuantity1":
						return _breakQuantity1;
					
						case "_breakQuantity2":
						return _breakQuantity2;
					
						case "_breakQuantity3":
						return _breakQuantity3;
					
						case "_breakQuantity4":
						return _breakQuantity4;
					
						case "_breakQuantity5":
						return _breakQuantity5;
					
						case "_breakQuantity6":
						return _breakQuantity6;
					
						case "_caseSize":
						return _caseSize;
					
						case "_cost1":
						return _cost1;
					
						case "_cost2":
						return _cost2;
					
						case "_cost3":
						return _cost3;
					
						case "_cost4":
						return _cost4;
					
						case "_cost5":
						return _cost5;
					
						case "_cost6":
						return _cost6;
					
						case "_datePromised":
						return _datePromised;
					
						case "_dateRequired":
						return _dateRequired;
					
						case "_id":
						// _id is never null, so this case always returns a boxed Int32, 0 for a
						// row not yet loaded.
						return _id;
					
						case "_needQuantity":
						return _needQuantity;
					
						case "_quantity":
						return _quantity;
					
						case "_pendingRework":
						return _pendingRework;
					
						case "_reworkedItemNumber":
						return _reworkedItemNumber;
					
						case "_aVSalesTaxable":
						return _aVSalesTaxable;
					
						case "_salesTaxable":
						return _salesTaxable;
					
						case "_shortDesc":
						return _shortDesc;
					
						case "_binComment":
						return _binComment;
					
						case "_cribBin":
						return _cribBin;
					
						case "_stationQuantity":
						return _stationQuantity;
					
						case "_stockFromCribBin":
						return _stockFromCribBin;
					
						case "_type":
						return _type;
					
						case "_uPCCode":
						return _uPCCode;
					
						case "_altVendorComment":
						return _altVendorComment;
					
						case "_cost":
						return _cost;
					
						case "_aVCost":
						return _aVCost;
					
						case "_aVMinOrder":
						return _aVMinOrder;
					
						case "_itemClass":
						return _itemClass;
					
						case "_description1":
						return _description1;
					
						case "_description2":
						return _description2;
					
						case "_itemNumber":
						return _itemNumber;
					
						case "_special":
						return _special;
					
						case "_vendorItemNumber":
						return _vendorItemNumber;
					
						case "_vendorNumber":
						return _vendorNumber;
					
						case "_comments":
						return _comments;
					
						case "_inventryComment":
						return _inventryComment;
					
						case "_minOrder":
						return _minOrder;
					
						case "_originalPODetail":
						return _originalPODetail;
					
						case "_confirmNumber":
						return _confirmNumber;
					
						case "_avgLeadTime":
						return _avgLeadTime;
					
						case "_crib":
						return _crib;
					
						case "_costFlag":
						return _costFlag;
					
						case "_distCost":
						return _distCost;
					
						case "_wONo":
						return _wONo;
					
						case "_overrideAvgLeadTime":
						return _overrideAvgLeadTime;
					
						case "_priceExpiration":
						return _priceExpiration;
					
						case "_pendingOrderUPCCode":
						return _pendingOrderUPCCode;
					
						case "_consignment":
						return _consignment;
					
						case "_pendingOrderBatchID":
						return _pendingOrderBatchID;
					
						case "_altVendorNo":
						return _altVendorNo;
					
						case "_cINo":
						return _cINo;
					
						case "_cINumber":
						return _cINumber;
					
						case "_pendingOrderType":
						return _pendingOrderType;
					
						case "_minOrderQuantity":
						return _minOrderQuantity;
					
						case "_buyerGroupID":
						return _buyerGroupID;
					
						case "_suggestedQuantity":
						return _suggestedQuantity;
					
						case "_blanketPONo":
						return _blanketPONo;
					
						case "_blanketNumber":
						return _blanketNumber;
					
						case "_usageThisMonth":
						return _usageThisMonth;
					
						case "_monthlyUsage":
						return _monthlyUsage;
					
						case "_expirationDate":
						return _expirationDate;
					
						case "_requiresInspection":
						return _requiresInspection;
					
						case "_itemWithOrder":
						return _itemWithOrder;
					
						case "_user1":
						return _user1;
					
						case "_user2":
						return _user2;
					
						case "_user3":
						return _user3;
					
						case "_user4":
						return _user4;
					
						case "_user5":
						return _user5;
					
						case "_user6":
						return _user6;
					
						case "_unitOfMeasure":
						return _unitOfMeasure;
					
						case "_allowAsSubstitute":
						return _allowAsSubstitute;
					
						case "_itemType":
						return _itemType;
					
						case "_overrideMonthlyUsage":
						return _overrideMonthlyUsage;
					
						case "_reqDetNo":
						return _reqDetNo;
					
						case "_pendingOrderDate":
						return _pendingOrderDate;
					
						default:
						// Any name without a case label, including null, lands here and raises a
						// plain Exception whose message carries the requested name.
						throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}",memberName));
				}
			}
			// Each case casts the object straight to the field's type, which in C# is an unboxing
			// cast: the boxed value must be exactly the underlying type. For example, a boxed
			// Int32 passed for "_autoPurchase" (Nullable<Int16>) throws InvalidCastException; no
			// numeric conversion is done.
			set 
			{

              // While IsLoading is true a null value leaves the field unchanged, so it keeps its
              // default or an earlier value. Outside loading, a null clears nullable and string
              // fields but fails for "_id", because unboxing null to Int32 throws
              // NullReferenceException.
              if (value == null && IsLoading == true)
              {
                // ignore: something is trying to set the value to null while it is being loaded from the database
                return;
              }

				// The null check above runs before this switch, so during loading a null with an
				// unknown member name returns quietly instead of reaching the default case.
				switch (memberName)
				{
					case "_autoPurchase":
						// Needs a boxed Int16 or null; a boxed Int32 or Byte throws
						// InvalidCastException even if the number would fit.
						_autoPurchase = (Nullable< Int16 >) value;
						break ;
					
						case "_stationAutoPurchase":
						// Needs a boxed Boolean; integers such as 0 or 1 are not converted and
						// throw InvalidCastException.
						_stationAutoPurchase = (Nullable< Boolean >) value;
						break ;
					
						case "_binCapacity":
						_binCapacity = (Nullable< Int32 >) value;
						break ;
					
						case "_breakQuantity1":
						_breakQuantity1 = (Nullable< Int32 >) value;
						break ;
					
						case "_breakQuantity2":
						_breakQuantity2 = (Nullable< Int32 >) value;
						break ;
					
						case "_breakQuantity3":
						_breakQuantity3 = (Nullable< Int32 >) value;
						break ;
					
						case "_breakQuantity4":
						_breakQuantity4 = (Nullable< Int32 >) value;
						break ;
					
						case "_breakQuantity5":
						_breakQuantity5 = (Nullable< Int32 >) value;
						break ;
					
						case "_breakQuantity6":
						_breakQuantity6 = (Nullable< Int32 >) value;
						break ;
					
						case "_caseSize":
						_caseSize = (Nullable< Int32 >) value;
						break ;
					
						case "_cost1":
						// Decimal fields take only a boxed Decimal; a boxed Double such as 12.5
						// throws InvalidCastException.
						_cost1 = (Nullable< Decimal >) value;
						break ;
					
						case "_cost2":
						_cost2 = (Nullable< Decimal >) value;
						break ;
					
						case "_cost3":
						_cost3 = (Nullable< Decimal >) value;
						break ;
					
						case "_cost4":
						_cost4 = (Nullable< Decimal >) value;
						break ;
					
						case "_cost5":
						_cost5 = (Nullable< Decimal >) value;
						break ;
					
						case "_cost6":
						_cost6 = (Nullable< Decimal >) value;
						break ;
					
						case "_datePromised":
						_datePromised = (Nullable< System.DateTime >) value;
						break ;
					
						case "_dateRequired":
						_dateRequired = (Nullable< System.DateTime >) value;
						break ;
					
						case "_id":
						// Non-nullable unboxing: a boxed Int32 sets the key, a boxed Int64 throws
						// InvalidCastException, and null outside loading throws
						// NullReferenceException.
						_id = (Int32) value;
						break ;
					
						case "_needQuantity":
						_needQuantity = (Nullable< Int32 >) value;
						break ;
					
						case "_quantity":
						_quantity = (Nullable< Int32 >) value;
						break ;
					
						case "_pendingRework":
						_pendingRework = (Nullable< Int32 >) value;
						break ;
					
						case "_reworkedItemNumber":
						// String casts are reference casts, so null clears the field and any
						// non-string object throws InvalidCastException.
						_reworkedItemNumber = (String) value;
						break ;
					
						case "_aVSalesTaxable":
						_aVSalesTaxable = (Nullable< Int16 >) value;
						break ;
					
						case "_salesTaxable":
						_salesTaxable = (Nullable< Int16 >) value;
						break ;
					
						case "_shortDesc":
						_shortDesc = (String) value;
						break ;
					
						case "_binComment":
						_binComment = (String) value;
						break ;
					
						case "_cribBin":
						_cribBin = (String) value;
						break ;
					
						case "_stationQuantity":
						_stationQuantity = (Nullable< Int32 >) value;
						break ;
					
						case "_stockFromCribBin":
						_stockFromCribBin = (String) value;
						break ;
					
						case "_type":
						_type = (Nullable< Int32 >) value;
						break ;
					
						case "_uPCCode":
						_uPCCode = (String) value;
						break ;
					
						case "_altVendorComment":
						_altVendorComment = (String) value;
						break ;
					
						case "_cost":
						// One of the two fields read by IAltVendorData.Cost; setting it to 0 or a
						// negative value makes that property fall back to _aVCost or zero.
						_cost = (Nullable< Decimal >) value;
						break ;
					
						case "_aVCost":
						// A positive value stored here takes priority over _cost in
						// IAltVendorData.Cost.
						_aVCost = (Nullable< Decimal >) value;
						break ;
					
						case "_aVMinOrder":
						_aVMinOrder = (Nullable< Int32 >) value;
						break ;
					
						case "_itemClass":
						_itemClass = (String) value;
						break ;
					
						case "_description1":
						_description1 = (String) value;
						break ;
					
						case "_description2":
						_description2 = (String) value;
						break ;
					
						case "_itemNumber":
						_itemNumber = (String) value;
						break ;
					
						case "_special":
						_special = (String) value;
						break ;
					
						case "_vendorItemNumber":
						_vendorItemNumber = (String) value;
						break ;
					
						case "_vendorNumber":
						_vendorNumber = (String) value;
						break ;
					
						case "_comments":
						_comments = (String) value;
						break ;
					
						case "_inventryComment":
						_inventryComment = (String) value;
						break ;
					
						case "_minOrder":
						_minOrder = (Nullable< Int32 >) value;
						break ;
					
						case "_originalPODetail":
						_originalPODetail = (Nullable< Int32 >) value;
						break ;
					
						case "_confirmNumber":
						_confirmNumber = (String) value;
						break ;
					
						case "_avgLeadTime":
						_avgLeadTime = (Nullable< Int32 >) value;
						break ;
					
						case "_crib":
						_crib = (Nullable< Int16 >) value;
						break ;
					
						case "_costFlag":
						_costFlag = (Nullable< Int32 >) value;
						break ;
					
						case "_distCost":
						_distCost = (Nullable< Decimal >) value;
						break ;
					
						case "_wONo":
						_wONo = (Nullable< Int32 >) value;
						break ;
					
						case "_overrideAvgLeadTime":
						_overrideAvgLeadTime = (Nullable< Int32 >) value;
						break ;
					
						case "_priceExpiration":
						_priceExpiration = (Nullable< System.DateTime >) value;
						break ;
					
						case "_pendingOrderUPCCode":
						_pendingOrderUPCCode = (String) value;
						break ;
					
						case "_consignment":
						_consignment = (Nullable< Int32 >) value;
						break ;
					
						case "_pendingOrderBatchID":
						_pendingOrderBatchID = (Nullable< Int32 >) value;
						break ;
					
						case "_altVendorNo":
						_altVendorNo = (Nullable< Int32 >) value;
						break ;
					
						case "_cINo":
						_cINo = (Nullable< Int32 >) value;
						break ;
					
						case "_cINumber":
						_cINumber = (String) value;
						break ;
					
						case "_pendingOrderType":
						// Byte fields need a boxed Byte; an Int16 or Int32 value of the same
						// number throws InvalidCastException.
						_pendingOrderType = (Nullable< Byte >) value;
						break ;
					
						case "_minOrderQuantity":
						_minOrderQuantity = (Nullable< Int32 >) value;
						break ;
					
						case "_buyerGroupID":
						_buyerGroupID = (String) value;
						break ;
					
						case "_suggestedQuantity":
						_suggestedQuantity = (Nullable< Int32 >) value;
						break ;
					
						case "_blanketPONo":
						_blanketPONo = (Nullable< Int32 >) value;
						break ;
					
						case "_blanketNumber":
						_blanketNumber = (String) value;
						break ;
					
						case "_usageThisMonth":
						_usageThisMonth = (Nullable< Int32 >) value;
						break ;
					
						case "_monthlyUsage":
						_monthlyUsage = (Nullable< Int32 >) value;
						break ;
					
						case "_expirationDate":
						_expirationDate = (Nullable< System.DateTime >) value;
						break ;
					
						case "_requiresInspection":
						_requiresInspection = (Nullable< Byte >) value;
						break ;
					
						case "_itemWithOrder":
						// Same rule as "_stationAutoPurchase": the value must be a boxed Boolean
						// or null.
						_itemWithOrder = (Nullable< Boolean >) value;
						break ;
					
						case "_user1":
						_user1 = (String) value;
						break ;
					
						case "_user2":
						_user2 = (String) value;
						break ;
					
						case "_user3":
						_user3 = (String) value;
						break ;
					
						case "_user4":
						_user4 = (String) value;
						break ;
					
						case "_user5":
						_user5 = (String) value;
						break ;
					
						case "_user6":
						_user6 = (String) value;
						break ;
					
						case "_unitOfMeasure":
						_unitOfMeasure = (String) value;
						break ;
					
						case "_allowAsSubstitute":
						_allowAsSubstitute = (Nullable< Byte >) value;
						break ;
					
						case "_itemType":
						_itemType = (Nullable< Int16 >) value;
						break ;
					
						case "_overrideMonthlyUsage":
						_overrideMonthlyUsage = (Nullable< Int32 >) value;
						break ;
					
						case "_reqDetNo":
						_reqDetNo = (Nullable< Int32 >) value;
						break ;
					
						case "_pendingOrderDate":
						// Last case; a member added to the class after this one also needs a case
						// in the getter switch.
						_pendingOrderDate = (Nullable< System.DateTime >) value;
						break ;
					
						default:
						// Mirrors the getter's default: an unmapped name raises Exception with the
						// name in its message and leaves every field unchanged.
						throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}",memberName));
				}
			}
		}
	}

    #endregion
}
