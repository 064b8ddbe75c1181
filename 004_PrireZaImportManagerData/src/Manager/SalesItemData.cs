/*
 * Holds one pending sales item as a CSLA business object and saves it as two stored rows: a sales
 * item row for the part's identity and container sizes, and an opportunity item row for usage,
 * replenishment and containers-needed figures. Each value lives in a static registered
 * PropertyInfo field and is read and written through GetProperty and SetProperty. On save, Update
 * first writes the sales item so that a newly assigned SalesItemID is loaded back before the
 * opportunity row, which copies that ID, is written. A deleted object instead removes its
 * opportunity item rows by SalesItemID. Both writes share the TransactionContext passed in, and an
 * invalid row throws before any later write runs.
 */
namespace PrireZa.ImportManager.Data.Manager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using Debug = System.Diagnostics.Debug;
    using Csla;
    using Csla.WORMapper;
    using Csla.WORMapper.Util;
    using Csla.WORMapper.Validation;
    using Csla.Core;
    using ValviVik.CribMaster.Data;
    using ValviVik.CribMaster.Data.Util;
    using ValviVik.CribMaster.Util;

    /// <summary>
    /// Serializable so instances, with their registered field values, can be passed through the
    /// CSLA data portal, which Create and the delete path use.
    /// </summary>
    [Serializable]
    [DisplayName("Pending Sales Item")]
    public class SalesItemData : TransactionableObject<SalesItemData>, IPrimaryDescription, IForeignKeyRules, IPrimaryKey, IPersist
    {
        #region Data

        /// <summary>
        /// Every property below is backed by one of these static registrations; the string given is
        /// the name CSLA uses for change notification and rule results, so it must stay equal to
        /// the C# property it backs. ID is nullable, while OpportunityID and SalesItemID are plain
        /// ints that use 0 for a row not yet saved.
        /// </summary>
        private static PropertyInfo<int?> IDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("ID"));
        private static PropertyInfo<int> OpportunityIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OpportunityID"));
        private static PropertyInfo<int> SalesItemIDProperty = RegisterProperty<int>(new PropertyInfo<int>("SalesItemID"));
        private static PropertyInfo<string> ManufacturerNameProperty = RegisterProperty<string>(new PropertyInfo<string>("ManufacturerName"));
        private static PropertyInfo<string> MfrPartNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("MfrPartNumber"));
        private static PropertyInfo<string> ItemDescriptionProperty = RegisterProperty<string>(new PropertyInfo<string>("ItemDescription"));
        private static PropertyInfo<string> NotesProperty = RegisterProperty<string>(new PropertyInfo<string>("Notes"));
        private static PropertyInfo<string> CurrentUsageProperty = RegisterProperty<string>(new PropertyInfo<string>("CurrentUsage"));
        private static PropertyInfo<string> DefaultIssueTypeProperty = RegisterProperty<string>(new PropertyInfo<string>("DefaultIssueType"));
        /// <summary>
        /// The issue, replenishment, size, capacity and dimension values are all held as strings;
        /// nothing in this class parses them, so whatever text is supplied is stored and copied as
        /// given.
        /// </summary>
        private static PropertyInfo<string> DefaultIssueQtyProperty = RegisterProperty<string>(new PropertyInfo<string>("DefaultIssueQty"));
        private static PropertyInfo<string> CustomerItemNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("CustomerItemNumber"));
        private static PropertyInfo<string> EndUserNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("EndUserNumber"));
        /// <summary>
        /// WeeklyReplen through WeeklyReplen5x form a series of five replenishment frequencies; the
        /// same one-to-five pattern repeats below for each of the four container families with the
        /// PS, TB, WS and PL prefixes.
        /// </summary>
        private static PropertyInfo<string> WeeklyReplenProperty = RegisterProperty<string>(new PropertyInfo<string>("WeeklyReplen"));
        private static PropertyInfo<string> WeeklyReplen2xProperty = RegisterProperty<string>(new PropertyInfo<string>("WeeklyReplen2x"));
        private static PropertyInfo<string> WeeklyReplen3xProperty = RegisterProperty<string>(new PropertyInfo<string>("WeeklyReplen3x"));
        private static PropertyInfo<string> WeeklyReplen4xProperty = RegisterProperty<string>(new PropertyInfo<string>("WeeklyReplen4x"));
        private static PropertyInfo<string> WeeklyReplen5xProperty = RegisterProperty<string>(new PropertyInfo<string>("WeeklyReplen5x"));
        private static PropertyInfo<string> PSBinSizeProperty = RegisterProperty<string>(new PropertyInfo<string>("PSBinSize"));
        private static PropertyInfo<string> TBCoilSizeProperty = RegisterProperty<string>(new PropertyInfo<string>("TBCoilSize"));
        private static PropertyInfo<string> TBCoilSlotProperty = RegisterProperty<string>(new PropertyInfo<string>("TBCoilSlot"));
        private static PropertyInfo<string> WSBinSizeProperty = RegisterProperty<string>(new PropertyInfo<string>("WSBinSize"));
        private static PropertyInfo<string> WSMaxBinCapacityProperty = RegisterProperty<string>(new PropertyInfo<string>("WSMaxBinCapacity"));
        private static PropertyInfo<string> PLLockerSizeProperty = RegisterProperty<string>(new PropertyInfo<string>("PLLockerSize"));
        private static PropertyInfo<string> PLMaxLockerCapacityProperty = RegisterProperty<string>(new PropertyInfo<string>("PLMaxLockerCapacity"));
        private static PropertyInfo<string> PSWeeklyBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("PSWeeklyBinsNeeded"));
        private static PropertyInfo<string> PSWeekly2xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("PSWeekly2xBinsNeeded"));
        private static PropertyInfo<string> PSWeekly3xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("PSWeekly3xBinsNeeded"));
        private static PropertyInfo<string> PSWeekly4xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("PSWeekly4xBinsNeeded"));
        private static PropertyInfo<string> PSWeekly5xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("PSWeekly5xBinsNeeded"));
        private static PropertyInfo<string> TBWeeklyCoilsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("TBWeeklyCoilsNeeded"));
        private static PropertyInfo<string> TBWeekly2xCoilsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("TBWeekly2xCoilsNeeded"));
        private static PropertyInfo<string> TBWeekly3xCoilsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("TBWeekly3xCoilsNeeded"));
        private static PropertyInfo<string> TBWeekly4xCoilsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("TBWeekly4xCoilsNeeded"));
        private static PropertyInfo<string> TBWeekly5xCoilsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("TBWeekly5xCoilsNeeded"));
        private static PropertyInfo<string> WSWeeklyBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("WSWeeklyBinsNeeded"));
        private static PropertyInfo<string> WSWeekly2xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("WSWeekly2xBinsNeeded"));
        private static PropertyInfo<string> WSWeekly3xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("WSWeekly3xBinsNeeded"));
        private static PropertyInfo<string> WSWeekly4xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("WSWeekly4xBinsNeeded"));
        private static PropertyInfo<string> WSWeekly5xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("WSWeekly5xBinsNeeded"));
        private static PropertyInfo<string> PLWeeklyBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("PLWeeklyBinsNeeded"));
        private static PropertyInfo<string> PLWeekly2xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("PLWeekly2xBinsNeeded"));
        private static PropertyInfo<string> PLWeekly3xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("PLWeekly3xBinsNeeded"));
        private static PropertyInfo<string> PLWeekly4xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("PLWeekly4xBinsNeeded"));
        private static PropertyInfo<string> PLWeekly5xBinsNeededProperty = RegisterProperty<string>(new PropertyInfo<string>("PLWeekly5xBinsNeeded"));
        /// <summary>
        /// The dimension, weight and accessory fields from here down are held only on this object;
        /// neither UpdateSalesItem nor UpdateOpportunityItem copies them to a stored row.
        /// </summary>
        private static PropertyInfo<string> ItemLengthProperty = RegisterProperty<string>(new PropertyInfo<string>("ItemLength"));
        private static PropertyInfo<string> ItemWidthProperty = RegisterProperty<string>(new PropertyInfo<string>("ItemWidth"));
        private static PropertyInfo<string> ItemHeightProperty = RegisterProperty<string>(new PropertyInfo<string>("ItemHeight"));
        private static PropertyInfo<string> ItemWeightProperty = RegisterProperty<string>(new PropertyInfo<string>("ItemWeight"));
        private static PropertyInfo<string> TBRiserProperty = RegisterProperty<string>(new PropertyInfo<string>("TBRiser"));
        private static PropertyInfo<string> TBFlipBarProperty = RegisterProperty<string>(new PropertyInfo<string>("TBFlipBar"));
        private static PropertyInfo<string> TBVerticalPartitionProperty = RegisterProperty<string>(new PropertyInfo<string>("TBVerticalPartition"));
        private static PropertyInfo<string> PSPieBinProperty = RegisterProperty<string>(new PropertyInfo<string>("PSPieBin"));

        /// <summary>
        /// Pending order ID to which the item belongs.
        /// </summary>
		public int? ID
        {
            // SetProperty runs the rules registered for this property, so assigning ID re-checks
            // the KeyValueExists rule added in AddBusinessRules.
            get { return GetProperty(IDProperty); }
            set { SetProperty(IDProperty, value); }
        }

		/// <summary>
		/// Zero means no opportunity row exists yet: UpdateOpportunityItem then creates one and
		/// loads its ID back here after saving it.
		/// </summary>
		public int OpportunityID
		{
			get { return GetProperty( OpportunityIDProperty ); }
			set { SetProperty( OpportunityIDProperty, value ); }
		}

		/// <summary>
		/// Zero means no sales item row exists yet; UpdateSalesItem creates one and loads the
		/// generated ID back. Delete passes this value, not ID, to OpportunityItem.Delete.
		/// </summary>
		public int SalesItemID
		{
			get { return GetProperty(SalesItemIDProperty); }
			set { SetProperty(SalesItemIDProperty, value); }
		}

		[DisplayColumn("Manufacturer Name", 0)]
		public string ManufacturerName
		{
			get { return GetProperty(ManufacturerNameProperty); }
			set { SetProperty(ManufacturerNameProperty, value); }
		}

		[DisplayColumn("Manufacturer Part Number", 1)]
		public string MfrPartNumber
		{
			get { return GetProperty(MfrPartNumberProperty); }
			set { SetProperty(MfrPartNumberProperty, value); }
		}

		[DisplayColumn("Description", 2)]
		public string ItemDescription
		{
			get { return GetProperty(ItemDescriptionProperty); }
			set { SetProperty(ItemDescriptionProperty, value); }
		}

		public string Notes
		{
			get { return GetProperty(NotesProperty); }
			set { SetProperty(NotesProperty, value); }
		}

        /// <summary>
        /// Usage Type
        /// </summary>
		[DisplayColumn("Usage Type", 9)]
		public string CurrentUsage
        {
            get { return GetProperty(CurrentUsageProperty); }
            set { SetProperty(CurrentUsageProperty, value); }
        }

        /// <summary>
        /// Default Issue Type
        /// </summary>
        [DisplayColumn("Default Issue Type", 10)]
		public string DefaultIssueType
        {
            get { return GetProperty(DefaultIssueTypeProperty); }
            set { SetProperty(DefaultIssueTypeProperty, value); }
        }

        /// <summary>
        /// Default Issue Quantity
        /// </summary>
        [DisplayColumn("Default Issue Qty", 11)]
		public string DefaultIssueQty
        {
            get { return GetProperty(DefaultIssueQtyProperty); }
            set { SetProperty(DefaultIssueQtyProperty, value); }
        }

        /// <summary>
        /// Primary Item Number
        /// </summary>
        [DisplayColumn("Primary Item Number", 11)]
		public string CustomerItemNumber
        {
            // Written to the sales item row; EndUserNumber, the secondary number below, is copied
            // by neither update method.
            get { return GetProperty(CustomerItemNumberProperty); }
            set { SetProperty(CustomerItemNumberProperty, value); }
        }
        
        /// <summary>
        /// Secondary Item Number
        /// </summary>
        [DisplayColumn("Secondary Item Number", 11)]
		public string EndUserNumber
        {
            get { return GetProperty(EndUserNumberProperty); }
            set { SetProperty(EndUserNumberProperty, value); }
        }
        
        /// <summary>
        /// Weekly Replen Qty
        /// </summary>
        [DisplayColumn("Weekly Replen", 12)]
		public string WeeklyReplen
        {
            get { return GetProperty(WeeklyReplenProperty); }
            set { SetProperty(WeeklyReplenProperty, value); }
        }

        /// <summary>
        /// 2x Weekly Replen Qty
        /// </summary>
        [DisplayColumn("2X/Weekly Replen", 13)]
		public string WeeklyReplen2x
        {
            get { return GetProperty(WeeklyReplen2xProperty); }
            set { SetProperty(WeeklyReplen2xProperty, value); }
        }

        /// <summary>
        /// 3x Weekly Replen Qty
        /// </summary>
        [DisplayColumn("3X/Weekly Replen", 14)]
		public string WeeklyReplen3x
        {
            get { return GetProperty(WeeklyReplen3xProperty); }
            set { SetProperty(WeeklyReplen3xProperty, value); }
        }

        /// <summary>
        /// 4x Weekly Replen Qty
        /// </summary>
        [DisplayColumn("4X/Weekly Replen", 15)]
		public string WeeklyReplen4x
        {
            get { return GetProperty(WeeklyReplen4xProperty); }
            set { SetProperty(WeeklyReplen4xProperty, value); }
        }

        /// <summary>
        /// 5x Weekly Replen Qty
        /// </summary>
        [DisplayColumn("5X/Weekly Replen", 16)]
		public string WeeklyReplen5x
        {
            get { return GetProperty(WeeklyReplen5xProperty); }
            set { SetProperty(WeeklyReplen5xProperty, value); }
        }

        /// <summary>
        /// ProStock Bin Size
        /// </summary>
        [DisplayColumn("ProStock Bin Size", 17)]
		public string PSBinSize
        {
            // This size, together with TBCoilSize, TBCoilSlot, WSBinSize and PLLockerSize, is
            // copied to the sales item row rather than the opportunity row.
            get { return GetProperty(PSBinSizeProperty); }
            set { SetProperty(PSBinSizeProperty, value); }
        }

        /// <summary>
        /// ToolBox Coil Size
        /// </summary>
        [DisplayColumn("ToolBox Coil Size", 18)]
		public string TBCoilSize
        {
            get { return GetProperty(TBCoilSizeProperty); }
            set { SetProperty(TBCoilSizeProperty, value); }
        }
        
        /// <summary>
        /// ToolBox Type
        /// </summary>
        [DisplayColumn("ToolBox Type", 19)]
		public string TBCoilSlot
        {
            get { return GetProperty(TBCoilSlotProperty); }
            set { SetProperty(TBCoilSlotProperty, value); }
        }

        /// <summary>
        /// WeighStation Bin Size
        /// </summary>
        [DisplayColumn("WeighStation Bin Size", 20)]
		public string WSBinSize
        {
            get { return GetProperty(WSBinSizeProperty); }
            set { SetProperty(WSBinSizeProperty, value); }
        }

        /// <summary>
        /// Max Quantity per WS Bin
        /// </summary>
        [DisplayColumn("QTY / WS Bin", 21)]
		public string WSMaxBinCapacity
        {
            get { return GetProperty(WSMaxBinCapacityProperty); }
            set { SetProperty(WSMaxBinCapacityProperty, value); }
        }

        /// <summary>
        /// ProLock Locker Size
        /// </summary>
        [DisplayColumn("ProLock Locker Size", 22)]
		public string PLLockerSize
        {
            get { return GetProperty(PLLockerSizeProperty); }
            set { SetProperty(PLLockerSizeProperty, value); }
        }

        /// <summary>
        /// Max Quantity per ProLock Locker
        /// </summary>
        public string PLMaxLockerCapacity
        {
            // Has no DisplayColumn attribute, and like WSMaxBinCapacity it is not copied to either
            // stored row.
            get { return GetProperty(PLMaxLockerCapacityProperty); }
            set { SetProperty(PLMaxLockerCapacityProperty, value); }
        }

        /// <summary>
        /// Weekly ProStock Bins Needed
        /// </summary>
        [DisplayColumn("Weekly ProStock Bins Needed", 23)]
		public string PSWeeklyBinsNeeded
        {
            // The twenty containers-needed properties from here to PLWeekly5xBinsNeeded are copied
            // one-for-one to the opportunity row in UpdateOpportunityItem.
            get { return GetProperty(PSWeeklyBinsNeededProperty); }
            set { SetProperty(PSWeeklyBinsNeededProperty, value); }
        }

        /// <summary>
        /// Double ProStock Bins Needed (Double Weekly Replenishment)
        /// </summary>
        [DisplayColumn("2X/Week ProStock Bins Needed", 24)]
		public string PSWeekly2xBinsNeeded
        {
            get { return GetProperty(PSWeekly2xBinsNeededProperty); }
            set { SetProperty(PSWeekly2xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Triple ProStock Bins Needed (Triple Weekly Replenishment)
        /// </summary>
        [DisplayColumn("3X/Week ProStock Bins Needed", 25)]
		public string PSWeekly3xBinsNeeded
        {
            get { return GetProperty(PSWeekly3xBinsNeededProperty); }
            set { SetProperty(PSWeekly3xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Quadruple ProStock Bins Needed (Quadruple Weekly Replenishment)
        /// </summary>
		[DisplayColumn("4X/Week ProStock Bins Needed", 26)]
		public string PSWeekly4xBinsNeeded
        {
            get { return GetProperty(PSWeekly4xBinsNeededProperty); }
            set { SetProperty(PSWeekly4xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Quintuple ProStock Bins Needed (Quintuple Weekly Replenishment)
        /// </summary>
        [DisplayColumn("5X/Week ProStock Bins Needed", 27)]
		public string PSWeekly5xBinsNeeded
        {
            get { return GetProperty(PSWeekly5xBinsNeededProperty); }
            set { SetProperty(PSWeekly5xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Weekly Toolbox Coils Needed
        /// </summary>
        [DisplayColumn("Weekly Tlbx Coils Needed", 28)]
		public string TBWeeklyCoilsNeeded
        {
            get { return GetProperty(TBWeeklyCoilsNeededProperty); }
            set { SetProperty(TBWeeklyCoilsNeededProperty, value); }
        }

        /// <summary>
        /// Double Toolbox Coils Needed (Double Weekly Replenishment)
        /// </summary>
        [DisplayColumn("2X/Week Tlbx Coils Needed", 29)]
		public string TBWeekly2xCoilsNeeded
        {
            get { return GetProperty(TBWeekly2xCoilsNeededProperty); }
            set { SetProperty(TBWeekly2xCoilsNeededProperty, value); }
        }

        /// <summary>
        /// Triple Toolbox Coils Needed (Triple Weekly Replenishment)
        /// </summary>
        [DisplayColumn("3X/Week Tlbx Coils Needed", 30)]
		public string TBWeekly3xCoilsNeeded
        {
            get { return GetProperty(TBWeekly3xCoilsNeededProperty); }
            set { SetProperty(TBWeekly3xCoilsNeededProperty, value); }
        }

        /// <summary>
        /// Quadruple Toolbox Coils Needed (Quadruple Weekly Replenishment)
        /// </summary>
        [DisplayColumn("4X/Week Tlbx Coils Needed", 31)]
        public string TBWeekly4xCoilsNeeded
        {
            get { return GetProperty(TBWeekly4xCoilsNeededProperty); }
            set { SetProperty(TBWeekly4xCoilsNeededProperty, value); }
        }

        /// <summary>
        /// Quintuple Toolbox Coils Needed (Quintuple Weekly Replenishment)
        /// </summary>
        [DisplayColumn("5X/Week Tlbx Coils Needed", 32)]
		public string TBWeekly5xCoilsNeeded
        {
            get { return GetProperty(TBWeekly5xCoilsNeededProperty); }
            set { SetProperty(TBWeekly5xCoilsNeededProperty, value); }
        }

        /// <summary>
        /// Weekly Weightstation Bins Needed
        /// </summary>
        [DisplayColumn("Weekly WS Bins Needed", 33)]
		public string WSWeeklyBinsNeeded
        {
            get { return GetProperty(WSWeeklyBinsNeededProperty); }
            set { SetProperty(WSWeeklyBinsNeededProperty, value); }
        }

        /// <summary>
        /// Double Weightstation Bins Needed (Double Weekly Replenishment)
        /// </summary>
        [DisplayColumn("2X/Week WS Bins Needed", 34)]
		public string WSWeekly2xBinsNeeded
        {
            get { return GetProperty(WSWeekly2xBinsNeededProperty); }
            set { SetProperty(WSWeekly2xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Triple Weightstation Bins Needed (Triple Weekly Replenishment)
        /// </summary>
        [DisplayColumn("3X/Week WS Bins Needed", 35)]
		public string WSWeekly3xBinsNeeded
        {
            get { return GetProperty(WSWeekly3xBinsNeededProperty); }
            set { SetProperty(WSWeekly3xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Quadruple Weightstation Bins Needed (Quadruple Weekly Replenishment)
        /// </summary>
        [DisplayColumn("4X/Week WS Bins Needed", 36)]
		public string WSWeekly4xBinsNeeded
        {
            get { return GetProperty(WSWeekly4xBinsNeededProperty); }
            set { SetProperty(WSWeekly4xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Quintuple Weightstation Bins Needed (Quintuple Weekly Replenishment)
        /// </summary>
        [DisplayColumn("5X/Week WS Bins Needed", 37)]
		public string WSWeekly5xBinsNeeded
        {
            get { return GetProperty(WSWeekly5xBinsNeededProperty); }
            set { SetProperty(WSWeekly5xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Weekly ProLock Lockers Needed
        /// </summary>
        [DisplayColumn("Weekly ProLock Bins Needed", 38)]
		public string PLWeeklyBinsNeeded
        {
            get { return GetProperty(PLWeeklyBinsNeededProperty); }
            set { SetProperty(PLWeeklyBinsNeededProperty, value); }
        }

        /// <summary>
        /// Double ProLock Lockers Needed (Double Weekly Replenishment)
        /// </summary>
        [DisplayColumn("2X/Week ProLock Bins Needed", 39)]
		public string PLWeekly2xBinsNeeded
        {
            get { return GetProperty(PLWeekly2xBinsNeededProperty); }
            set { SetProperty(PLWeekly2xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Triple ProLock Lockers Needed (Triple Weekly Replenishment)
        /// </summary>
        [DisplayColumn("3X/Week ProLock Bins Needed", 40)]
		public string PLWeekly3xBinsNeeded
        {
            get { return GetProperty(PLWeekly3xBinsNeededProperty); }
            set { SetProperty(PLWeekly3xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Quadruple ProLock Lockers Needed (Quadruple Weekly Replenishment)
        /// </summary>
        [DisplayColumn("4X/Week ProLock Bins Needed", 41)]
		public string PLWeekly4xBinsNeeded
        {
            get { return GetProperty(PLWeekly4xBinsNeededProperty); }
            set { SetProperty(PLWeekly4xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Quintuple ProLock Lockers Needed (Quintuple Weekly Replenishment)
        /// </summary>
        [DisplayColumn("5X/Week ProLock Bins Needed", 42)]
		public string PLWeekly5xBinsNeeded
        {
            get { return GetProperty(PLWeekly5xBinsNeededProperty); }
            set { SetProperty(PLWeekly5xBinsNeededProperty, value); }
        }

        /// <summary>
        /// Item Length
        /// </summary>
        public string ItemLength
        {
            get { return GetProperty(ItemLengthProperty); }
            set { SetProperty(ItemLengthProperty, value); }
        }

        /// <summary>
        /// Item Width
        /// </summary>
        public string ItemWidth
        {
            get { return GetProperty(ItemWidthProperty); }
            set { SetProperty(ItemWidthProperty, value); }
        }

        /// <summary>
        /// Item Height
        /// </summary>
        public string ItemHeight
        {
            get { return GetProperty(ItemHeightProperty); }
            set { SetProperty(ItemHeightProperty, value); }
        }

        /// <summary>
        /// Item Weight
        /// </summary>
        public string ItemWeight
        {
            get { return GetProperty(ItemWeightProperty); }
            set { SetProperty(ItemWeightProperty, value); }
        }

        /// <summary>
        /// ToolBox Riser Needed?
        /// </summary>
        public string TBRiser
        {
            get { return GetProperty(TBRiserProperty); }
            set { SetProperty(TBRiserProperty, value); }
        }

        /// <summary>
        /// ToolBox Flip Bar Needed?
        /// </summary>
        public string TBFlipBar
        {
            get { return GetProperty(TBFlipBarProperty); }
            set { SetProperty(TBFlipBarProperty, value); }
        }

        /// <summary>
        /// ToolBox VerticalPartition Needed?
        /// </summary>
        public string TBVerticalPartition
        {
            get { return GetProperty(TBVerticalPartitionProperty); }
            set { SetProperty(TBVerticalPartitionProperty, value); }
        }

        /// <summary>
        /// PieBin?
        /// </summary>
        public string PSPieBin
        {
            get { return GetProperty(PSPieBinProperty); }
            set { SetProperty(PSPieBinProperty, value); }
        }

		#endregion


		#region Construction

		/// <summary>
		/// The parameterless constructor skips rule checking, so a new instance holds no rule
		/// results until a property is set or CheckRules is called; Create() returns an instance
		/// with rules already evaluated.
		/// </summary>
		public SalesItemData() : this( false )
		{
		}

		public SalesItemData( bool CheckRules )
		{
			// Turning off IEditableObject support stops data-binding controls from using
			// BeginEdit, CancelEdit and EndEdit on this object to snapshot and undo edits.
			DisableIEditableObject = true;

			// With CheckRules true every registered rule runs at once against the default values,
			// ID being null at this point.
			if( CheckRules )
				ValidationRules.CheckRules();
		}

        #region Factory Methods

        /// <summary>
        /// DataPortal.Create, called from Create(), ends here; it sets no values and only evaluates
        /// every rule, so the KeyValueExists result for the default null ID is known as soon as the
        /// object is returned.
        /// </summary>
        protected override void DataPortal_Create()
		{
			ValidationRules.CheckRules();
		}

		/// <summary>
        /// DataPortal Delete self
        /// </summary>
        protected override void DataPortal_DeleteSelf()
        {
			// A new object has no stored rows, so deleting it does nothing and opens no
			// transaction.
			if( IsNew == false )
			{
                // The database key is taken from the pSalesItem mapper, and the whole Delete runs
                // inside one transaction opened on it.
                string databaseName = WORMapperBusinessBase<pSalesItem>.DatabaseKey;
				// ExecuteInTransaction supplies the context that Delete hands on to
				// OpportunityItem.Delete.
				TransactionContext.ExecuteInTransaction( databaseName, ( context ) => Delete( context ) );
			}
		}

		/// <summary>
		/// Delete(internal)
		/// </summary>
		/// <param name="context"></param>
		internal void Delete( TransactionContext context )
        {
			// Checking IsNew again here lets Update and DeleteCommand call this method directly
			// without their own guard.
			if( IsNew == false )
			{
				// delete the item
				OpportunityItem.Delete( context, SalesItemID );
				// ID is set to 0 rather than null once the rows are removed; going through the
				// setter also re-runs the ID rule.
				ID = new int?( 0 );
				// MarkOld clears the new and dirty flags, leaving the object marked as neither new
				// nor changed after the delete.
				MarkOld();
			}
		}

		/// <summary>
		/// CreateInstance
		/// </summary>
		/// <returns></returns>
		public static SalesItemData Create()
        {
			// Going through the data portal rather than the constructor runs DataPortal_Create, so
			// rules are already checked on the returned object.
			return DataPortal.Create<SalesItemData>();
		}
		#endregion


		#region WORMapper DAO Opterations

		/// <summary>
		/// The sales item and opportunity rows live in the Pending database, so the transaction
		/// opened on Save is opened there (as ImportingObject does).
		/// </summary>
		protected override string DatabaseKey
		{
			get { return "Pending"; }
		}

		/// <summary>
		/// Update core method within the transaction
		/// </summary>
		/// <param name="context"></param>
		public override void Update( TransactionContext context )
		{
			// check if we are deleting
			if( IsDeleted )
			{
				// delete the object
				Delete( context );
				// Returning here skips both row updates, so a deleted object writes nothing else.
				return;
			}
			// Order matters: UpdateSalesItem may load a new SalesItemID, and UpdateOpportunityItem
			// copies SalesItemID into the opportunity row. Example: a new item with SalesItemID 0
			// is inserted, the created row's ID, say 57, is loaded back, and the opportunity row
			// then receives 57; with the calls reversed it would receive 0.
			UpdateSalesItem( context );
			// Both calls write through the same context, so the two rows go into the transaction
			// that context belongs to; an exception from UpdateSalesItem means this call is never
			// reached.
			UpdateOpportunityItem( context );
        }

		/// <summary>
		/// Update the opportunity item table
		/// </summary>
		/// <param name="context"></param>
		private void UpdateOpportunityItem( TransactionContext context )
		{
			// The existing row is looked up only when OpportunityID is non-zero; a zero ID and a
			// lookup that returns null both lead to a freshly created row.
			PrireZa.ImportManager.Data.OpportunityItem opportunity = null;

			// is there an existing ID
			if( OpportunityID != 0 )
				opportunity = PrireZa.ImportManager.Data.OpportunityItem.Get( OpportunityID );

			// if it doesn't exist yet, create one
			if( opportunity == null )	opportunity = OpportunityItem.Create();

			// update the fields
			opportunity.OpportunityID = OpportunityID;
			// For a new item this already holds the value UpdateSalesItem loaded back moments
			// earlier.
			opportunity.SalesItemID = SalesItemID;
			// Usage, default issue quantity, the five replenishment values and the twenty
			// containers-needed values go to this row; item identity, description, notes and sizes
			// go to the sales item row instead.
			opportunity.CurrentUsage = CurrentUsage;
			opportunity.DefaultIssueQty = DefaultIssueQty;
			opportunity.WeeklyReplen = WeeklyReplen;
			opportunity.WeeklyReplen2x = WeeklyReplen2x;
			opportunity.WeeklyReplen3x = WeeklyReplen3x;
			opportunity.WeeklyReplen4x = WeeklyReplen4x;
			opportunity.WeeklyReplen5x = WeeklyReplen5x;

			opportunity.PSWeeklyBinsNeeded = PSWeeklyBinsNeeded;
			opportunity.PSWeekly2xBinsNeeded = PSWeekly2xBinsNeeded;
			opportunity.PSWeekly3xBinsNeeded = PSWeekly3xBinsNeeded;
			opportunity.PSWeekly4xBinsNeeded = PSWeekly4xBinsNeeded;
			opportunity.PSWeekly5xBinsNeeded = PSWeekly5xBinsNeeded;

			opportunity.TBWeeklyCoilsNeeded = TBWeeklyCoilsNeeded;
			opportunity.TBWeekly2xCoilsNeeded = TBWeekly2xCoilsNeeded;
			opportunity.TBWeekly3xCoilsNeeded = TBWeekly3xCoilsNeeded;
			opportunity.TBWeekly4xCoilsNeeded = TBWeekly4xCoilsNeeded;
			opportunity.TBWeekly5xCoilsNeeded = TBWeekly5xCoilsNeeded;

			opportunity.WSWeeklyBinsNeeded = WSWeeklyBinsNeeded;
			opportunity.WSWeekly2xBinsNeeded = WSWeekly2xBinsNeeded;
			opportunity.WSWeekly3xBinsNeeded = WSWeekly3xBinsNeeded;
			opportunity.WSWeekly4xBinsNeeded = WSWeekly4xBinsNeeded;
			opportunity.WSWeekly5xBinsNeeded = WSWeekly5xBinsNeeded;

			opportunity.PLWeeklyBinsNeeded = PLWeeklyBinsNeeded;
			opportunity.PLWeekly2xBinsNeeded = PLWeekly2xBinsNeeded;
			opportunity.PLWeekly3xBinsNeeded = PLWeekly3xBinsNeeded;
			opportunity.PLWeekly4xBinsNeeded = PLWeekly4xBinsNeeded;
			opportunity.PLWeekly5xBinsNeeded = PLWeekly5xBinsNeeded;

			// update the opportunity
			if( opportunity.IsValid )
			{
				// see if it is a new record
				bool isNewTagRec = opportunity.IsNew;

				// now update the field
				opportunity.Update( context );

				// update the ID only if it was a new record
				if( isNewTagRec )
					LoadProperty( OpportunityIDProperty, opportunity.OpportunityID );

				// Before this point a new row's ID has been stored with LoadProperty, which sets
				// the value without marking this object dirty or re-running rules; IsNew was read
				// before Update so that choice rests on the row's state before saving. The assert
				// is compiled only into debug builds, and an invalid row throws
				// ValidationExceptionEx carrying that row instead.
				Debug.Assert( opportunity.OpportunityID != 0 );
			}
			else
				throw new ValidationExceptionEx( opportunity );
		}

        // update the item
        private void UpdateSalesItem(TransactionContext context)
        {
            // check if the sales item aleady exists
            PrireZa.ImportManager.Data.pSalesItem salesItem = null;

            // SalesItemID 0 means nothing has been saved yet, so no lookup is made; a non-zero ID
            // whose row is not found also falls through to Create.
            if (SalesItemID != 0)
                salesItem = PrireZa.ImportManager.Data.pSalesItem.Get(SalesItemID);

            // if it doesn't exist yet, create one
            if (salesItem == null) salesItem = PrireZa.ImportManager.Data.pSalesItem.Create();

            // update the fields
            salesItem.SalesItemID = SalesItemID;
            // Only the manufacturer, part number, description, customer item number, the container
            // size fields and notes go to this row; usage and containers-needed figures are
            // written by UpdateOpportunityItem.
            salesItem.ManufacturerName = ManufacturerName;
            salesItem.MfrPartNumber = MfrPartNumber;
            salesItem.ItemDescription = ItemDescription;
            salesItem.CustomerItemNumber = CustomerItemNumber;
            salesItem.PSBinSize = PSBinSize;
            salesItem.TBCoilSize = TBCoilSize;
            salesItem.TBCoilSlot = TBCoilSlot;
            salesItem.WSBinSize = WSBinSize;
            salesItem.PLLockerSize = PLLockerSize;
			salesItem.Notes = Notes;

			// update the sales item
			if( salesItem.IsValid )
            {
                // see if it is a new record
                bool isNewTagRec = salesItem.IsNew;    

                // now update the field
                salesItem.Update(context);

                // update the ID only if it was a new record
                if (isNewTagRec)
					LoadProperty(SalesItemIDProperty, salesItem.SalesItemID);

				// As in UpdateOpportunityItem, a new row's ID is loaded back before this
				// debug-only assert, and an invalid sales item throws ValidationExceptionEx
				// carrying that row, so Update never reaches the opportunity row.
				Debug.Assert(salesItem.SalesItemID != 0);
            }
			else
				throw new ValidationExceptionEx(salesItem);
        }
		#endregion


		#region DescriptionProperty

		string IPrimaryDescription.PrimaryDescription
		{
			// Example: SalesItemID 42 gives "SalesItem: 42 ", trailing space included; this text
			// is reachable only through the IPrimaryDescription interface.
			get { return String.Format("SalesItem: {0} ", SalesItemID); }
		}
		#endregion


		#region WORMapper - ToString

		/// <summary>
		/// Overrides Object.ToString()
		/// </summary>
		/// <returns>String</returns>
		public override string ToString()
		{
			// Returns just the ID: a null ID formats as an empty string, and an item that has been
			// deleted through Delete shows "0".
			return $"{ID}";
		}
		#endregion


		#region WORMapper - Business Rules

		/// <summary>
		/// Class identifies this object as supporting explicit rule checking.
		/// </summary>
		public void CheckRules()
		{
			// Public entry for re-running every rule, for callers that built the object with the
			// parameterless constructor or changed values through LoadProperty.
			ValidationRules.CheckRules();
		}

		/// <summary>
		/// Implements WORMapper Business Rules
		/// </summary>
		protected override void AddBusinessRules()
		{
			// Calling the base first keeps any rules it registers before this class adds its own.
			base.AddBusinessRules();
			// The KeyValueExists rule from the PendingOrder mapper is attached to ID, so ID is
			// checked as a PendingOrder key whenever rules run for that property.
			ValidationRules.AddRule( WORMapperBusinessBase<ValviVik.CribMaster.Data.PendingOrder>.KeyValueExists, IDProperty );
		}
		#endregion


		#region WORMapper - GetHashCode

		/// <summary>
		/// Required by Framework when a IEquatable type is used in a collection
		/// </summary>
		/// <returns>hash code of Property. </returns>
		public override int GetHashCode()
		{
			// The hash follows GetIdValue, so two instances whose GetIdValue results are equal
			// hash alike whatever their other values are.
			return GetIdValue().GetHashCode();
		}
		#endregion


		#region WORMapper - IPrimaryKey

		string IPrimaryKey.GetPrimaryKey()
		{
			// The key is reported as the ID column and its value as the nullable ID, so a new,
			// unsaved object yields null from GetPrimaryKeyValue.
			return "ID";
		}

		object IPrimaryKey.GetPrimaryKeyValue()
		{
			return ID;
		}
		#endregion


		#region WORMapper - IForeignKeyRules

		ForeignKeyReferenceList IForeignKeyRules.GetReferenceList()
		{
			// References are looked up against the pSalesItem type and this object's SalesItemID,
			// not against ID.
			return DataPortal.Fetch<ForeignKeyReferenceList>( new ForeignKeyReferenceList.Criteria( typeof( PrireZa.ImportManager.Data.pSalesItem ), SalesItemID ) );
		}
		#endregion

		/// <summary>
		/// Returns a read-only collection based on a where clause, order by clause, and parameters 
		/// </summary>
		/// <param name="whereClause">WHERE clause without the keyword 'WHERE' ( AND vendorid=? )</param>
		/// <param name="sortClause">ORDER BY clause without the keyword 'ORDER BY' ( ( CODE ) DESC )</param>
		/// <param name="parameters"> List of parameters</param>
		/// <returns></returns>
		public static IEnumerable<SalesItemData> GetReadOnlyList(string whereClause, string sortClause, params object[] parameters )
        {
			// Forwards the where clause, sort clause and parameters unchanged to the wider
			// overload, with fixed -1 and 1 arguments in between.
			return GetReadOnlyList( whereClause, sortClause, -1, 1, parameters );
		}


		#region WORMapper - GetPrimaryKeyProperty

		public string GetPrimaryKeyProperty()
		{
			// nameof keeps the returned name in step with the property if it is renamed; it names
			// SalesItemID, while IPrimaryKey reports ID.
			return nameof( SalesItemID );
		}

		#endregion

		#endregion

		/// <summary>
		/// Serializable so the command can be passed through the data portal; it carries the
		/// SalesItemData to delete as _arg.
		/// </summary>
		[Serializable]
		private class DeleteCommand : TransactionalCommand<DeleteCommand, SalesItemData>
		{
			protected override void Execute( TransactionContext context )
			{
				// Runs Delete with the command's transaction context, so the IsNew guard in Delete
				// still applies and a new object is left untouched.
				_arg.Delete( context );
			}
		}
	}
}
