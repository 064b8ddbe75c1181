/*
 * Holds one reserved item line: item number, crib-bin, requested and actual quantities, and a
 * status byte. Its parent reservation, inventory item and station bin are resolved on demand
 * through dependency properties keyed by its own fields, and several read-only display columns are
 * copied from the item and bin. Setters raise change notifications and cascade: a new item
 * refreshes item lookups and may clear a bin that holds another item, and a new bin refreshes bin
 * quantities. Validation rules warn on short stock, keep the crib and status in step with the bin
 * and actual quantity, and block inactive items on the client. The IObjectHelper indexer reads and
 * writes fields by field-name strings, which must match those given to OnPropertyChanging and
 * IsDirtyField.
 */
using System.ComponentModel;
using Csla;
using System;
using System.Collections.Generic;
using Csla.Validation;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// This is a child/detail business object.
    /// </summary>
    [Serializable]
    [DataObject(true)]
    public partial class ReservationDetail : PersistBase<ReservationDetail>, ISupportCustomFields, IActiveRecord, IObjectHelper, IComparable<ReservationDetail>
    {
        #region Statuses
        /// <summary>
        /// Stored as a byte in ReservationDetailStatus; Unfilled is 0, so a status field left at
        /// its default reads as Unfilled, and the others follow as 1 through 4.
        /// </summary>
        public enum Statuses : byte
        {
            Unfilled = 0,
            Partial,
            Short,
            Complete,
            Deferred
        }
        #endregion

         #region Business Methods

        #region DataPortal methods
        /// <summary>
        /// Sets the defaults for a new detail: quantity one, the current crib, and status Unfilled,
        /// which is assigned last after the base create call.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create(); 
            ReservationQuantity = 1;
            ReservationCrib = (short)Crib.CurrentCribNo;
            base.DataPortal_Create();
            //now set the status
            ReservationDetailStatus = (byte)ReservationDetail.Statuses.Unfilled;
        }

        /// <summary>
        /// Initializes all needed properties for a valid reservation detail
        /// </summary>
        public void Initialize(int nCrib, string itemNumber, string CribBin, int nQuantity)
        {
            // Each assignment goes through its public setter, so the order matters: the bin is set
            // before the item, and setting the item afterward clears that bin again if the bin's
            // station holds a different item. Actual quantity 0 with status Unfilled matches what
            // SyncStatusWithActualQuantity derives for zero.
            ReservationQuantity = nQuantity;
            ReservationCrib = (short)nCrib;
            ReservationCribBin = CribBin;
            ReservationActualQuantity = 0;
            ReservationItemNumber = itemNumber;
            ReservationDetailStatus = (byte)ReservationDetail.Statuses.Unfilled;
        }

        #endregion

        #region ORMapper Property Access Methods
        #region ReservationObject
        /// <summary>
        /// Returns the Reservation that this ReservationDetail applies to.
        /// </summary>
        [Browsable(false)]
        public Reservation ReservationObject
        {
            get
            {
                // When the detail sits under a Reservation object, that parent is returned
                // directly; otherwise the reservation is fetched through the dependency property
                // keyed by ReservationNo.
                object obj = GetBaseObject();
                if (obj is Reservation)
                    return (Reservation)obj;

                return GetDependencyProperty<Reservation, int>(ReservationObjectProperty, ReservationNo);
            }
        }
        #endregion
        
        [Browsable(false)]
        public ReservationStatus.Statuses ReservationStatus
        {
            get
            {
                Reservation reservation = ReservationObject;
                // With no reservation resolved, 0 is cast to the enum instead of reading through a
                // null.
                return (ReservationStatus.Statuses)(reservation != null ? reservation.ReservationStatus : 0);
            }
        }

        public DateTime DateCreated
        {
            get
            {
                Reservation reservation = ReservationObject;
                // Falls back to DateTime.MinValue when no parent reservation resolves.
                return (reservation != null) ? reservation.DateCreated : DateTime.MinValue;
            }
        }

        public string ReservationComments
        {
            get
            {
                Reservation reservation = ReservationObject;
                // Empty string rather than null when no reservation resolves; the special
                // instructions below follow the same rule.
                return (reservation != null) ? reservation.ReservationComments : string.Empty;
            }
        }

        public string ReservationSpecialInstructions
        {
            get
            {
                Reservation reservation = ReservationObject;
                return (reservation != null) ? reservation.ReservationSpecialInstructions : string.Empty;
            }
        }

        public byte? ReservationWOCreateOption
        {
            get
            {
                Reservation reservation = ReservationObject;
                // Stays nullable: null both when the reservation leaves the option unset and when
                // no reservation resolves.
                return reservation != null ? reservation.ReservationWOCreateOption : null;
            }
        }
        #region Status Methods
        public bool IsDetailStatus(Statuses status)
        {
            // Compares the stored byte with the enum's numeric value; a stored 3, for example,
            // matches Statuses.Complete.
            return ReservationDetailStatus == (byte)status;
        }
        #endregion

        #region BinObject & objects it should contain
        #region BinObject
        /// <summary>
        /// Returns the STATION object associated with this reservation
        /// </summary>
        [Browsable(false)]
        public STATION BinObject
        {
            get
            {
                // Looked up by the current ReservationCribBin, so after the bin changes the lookup
                // uses the new key.
                return GetDependencyProperty<STATION, string>(STATIONObjectProperty, ReservationCribBin);
            }
        }
        #endregion
        /// <summary>
        /// Expects ItemObject to resolve, since both branches read its BinCollection. With allCribs
        /// the whole collection is copied into a new list; otherwise only bins whose Crib equals
        /// Crib.CurrentCribNo are kept, e.g. bins in cribs 1, 2 and 1 with current crib 1 yield the
        /// first and third.
        /// </summary>
        public List<STATION> GetBins(bool allCribs)
        {
            if (allCribs) return new List<STATION>(ItemObject.BinCollection);

            List<STATION> cribBins = new List<STATION>();
            foreach (STATION bin in ItemObject.BinCollection)
            {
                if (bin.Crib == Crib.CurrentCribNo)
                {
                    cribBins.Add(bin);
                }
            }
            return cribBins;
        }
        #endregion

        #region ItemObject & objects it should contain
        #region ItemObject
        /// <summary>
        /// Returns the INVENTRY object associated with this reservation
        /// </summary>
        [Browsable(false)]
        public INVENTRY ItemObject
        {
            get
            {
                // Keyed by ReservationItemNumber, so it follows whatever item number is currently
                // stored.
                return GetDependencyProperty<INVENTRY, string>(INVENTRYObjectProperty, ReservationItemNumber);
            }
            set
            {
                string itemNumber;
                // SetDependencyProperty hands back the assigned item's key through itemNumber;
                // storing it through the ReservationItemNumber setter rather than the field runs
                // the item-change handling that refreshes lookups and may clear the bin.
                SetDependencyProperty<INVENTRY, string>(INVENTRYObjectProperty, value, out itemNumber);
                ReservationItemNumber = itemNumber;
            }
        }

        /// <summary>
        /// Copies the display-only item columns from the resolved item, or blanks them when none
        /// resolves: strings become empty, the nullable item type becomes null. _serialized is not
        /// touched here and changes only through the IObjectHelper indexer.
        /// </summary>
        private void SetItemLookupFields(INVENTRY value)
        {
            if (value != null)
            {
                _description1 = value.Description1;
                _description2 = value.Description2;
                _itemClass = value.ItemClass;
                _itemType = value.ItemType;
            }
            else
            {
                _description1 = string.Empty;
                _description2 = string.Empty;
                _itemClass = string.Empty;
                _itemType = null;
            }
        }

        #endregion
        #endregion

        #region BinObject lookup fields
        /// <summary>
        /// Copies bin quantity and on-order from the station, or sets both to null when no station
        /// resolves, so the read-only BinQuantity and OnOrder columns follow the chosen bin.
        /// </summary>
        private void SetStationLookupFields(STATION value)
        {
            if (value != null)
            {
                _binQuantity = value.BinQuantity;
                _onOrder = value.OnOrder;
            }
            else
            {
                _binQuantity = null;
                _onOrder = null;
            }
        }
        #endregion

        #region OnPropertyChanged methods
        private void OnCribBinChanged()
        {
            // Runs after the new bin value is stored, so BinObject resolves against the new key.
            SetStationLookupFields(BinObject);
        }

        private void OnItemNumberChanged()
        {
            // Item lookups are refreshed first, then the bin is checked against the new item: the
            // bin stays only if the item is set and the bin's station either doesn't resolve or
            // holds that same item. Example: a bin holding item A is cleared when the item becomes
            // B, and also when the item is cleared.
            SetItemLookupFields(ItemObject);
            if (!string.IsNullOrEmpty(ReservationCribBin) 
                && (string.IsNullOrEmpty(ReservationItemNumber) || (BinObject != null && !ReservationItemNumber.Equals(BinObject.Item))))
            {
                // Goes through the setter, so OnCribBinChanged also refreshes the bin quantity
                // columns.
                ReservationCribBin = null;
            }
            // Raised last because the lookup fields written above have no setters and so send no
            // per-property notification of their own.
            OnUnknownPropertyChanged();
        }
        #endregion

        #region propTag property and accessors
        /// <summary>
        /// Tag is a registered managed property kept by the base class rather than a private field,
        /// and it is absent from the IObjectHelper indexer.
        /// </summary>
        private static PropertyInfo<object> TagProperty = RegisterProperty<object>(new PropertyInfo<object>("Tag"));
        public object Tag
        {
            get { return GetProperty(TagProperty); }
            set { SetProperty(TagProperty, value); }
        }
        #endregion

        #region Lightweight Descriptions
        #region OriginalItemDescription
        /// <summary>
        /// Returns the original item number description from the cached inventory
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string OriginalItemDescription
        {
            get
            {
                // Created on first read and reused; returns Description1 of the inventory row
                // whose key is OriginalItemNumber.
                if (_originalItemDescription == null) _originalItemDescription = new LightWeightDescription<INVENTRY>("Description1");

                return _originalItemDescription.GetDescription(_originalItemNumber);
            }
        }
        #endregion

        #region UsageItemDescription
        /// <summary>
        /// Returns the Usage item number description from the cached inventory
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string UsageItemDescription
        {
            get
            {
                // Same lazy pattern with its own instance, keyed by UsageItemNumber.
                if (_usageItemDescription == null) _usageItemDescription = new LightWeightDescription<INVENTRY>("Description1");

                return _usageItemDescription.GetDescription(_usageItemNumber);
            }
        }
        #endregion
        #endregion

        #region AddBusinessRules
        protected override void AddBusinessRules()
        {
            // Base rules are registered before the rules of this class.
            base.AddBusinessRules();

            #region ReservationCrib Rules
            // A detail whose crib is 0 is broken.
            ValidationRules.AddRule(CustomRules.NonZeroValue, "ReservationCrib");
            #endregion
            #region ReservationQuantity Rules
    		ValidationRules.AddRule<ReservationDetail>(WarnInsufficientQuantity, "ReservationQuantity");
			// Changing the bin reruns the quantity rules, since the stock that
			// WarnInsufficientQuantity checks comes from the bin.
			ValidationRules.AddDependentProperty("ReservationCribBin", "ReservationQuantity");
			#endregion
            #region ReservationItemNumber Rules
            ValidationRules.AddRule(CommonRules.StringRequired, "ReservationItemNumber");
			ValidationRules.AddRule<ReservationDetail>(BlockInactiveItem, "ReservationItemNumber");
			//ReservationItemNumber should validate when ReservationCribBin changes
    		ValidationRules.AddDependentProperty("ReservationCribBin", "ReservationItemNumber");
			//ReservationItemNumber should validate when ReservationQuantity changes
			ValidationRules.AddDependentProperty("ReservationQuantity", "ReservationItemNumber");
			#endregion
			#region ReservationCribBin Rules
			// This rule may fill an empty item number from the bin, which through the item setter
			// runs the item-change handling as well.
			ValidationRules.AddRule<ReservationDetail>(CribBinMustMatchItem, "ReservationCribBin");
			ValidationRules.AddRule<ReservationDetail>(SyncCribWithCribBin, "ReservationCribBin");
			#endregion
			#region ReservationActualQuantity Rules
			// The rule args name ReservationQuantity with a minimum of 1, so despite its region
			// this rule is attached to ReservationQuantity, not to the actual quantity.
			ValidationRules.AddRule<ReservationDetail, RuleArgs>(CheckReservationQuantity, new CommonRules.IntegerMinValueRuleArgs("ReservationQuantity", 1));
         	// The actual quantity may be zero but not negative.
         	ValidationRules.AddRule(CommonRules.IntegerMinValue, new CommonRules.IntegerMinValueRuleArgs("ReservationActualQuantity", 0));
            // Rederives the status from the actual quantity whenever that property's rules run.
            ValidationRules.AddRule<ReservationDetail>(SyncStatusWithActualQuantity, "ReservationActualQuantity");
			#endregion
    	}
        #endregion
        #region ValidationRules

        #region ReservationQuantity
        /// <summary>
        /// This rule cannot determine whether the quantity could become available in time.
        /// </summary>
        protected static bool WarnInsufficientQuantity(ReservationDetail target, RuleArgs e)
        {
			bool bOK = true;
        	// Checked only when a bin resolves, a positive quantity is asked for, and the detail
        	// is new or its quantity field changed, so an unchanged saved detail raises no
        	// warning.
        	if(target.BinObject != null && target.ReservationQuantity > 0 && (target.IsNew || target.IsDirtyField("_reservationQuantity")))
            {
                //check for staged materials
                int nOpenQuantity = Reservation.GetOpenQuantity(target.ReservationCribBin);

                // Available stock is the bin's quantity, with null counted as 0, minus what open
                // reservations already hold on this bin. Example: bin quantity 10 and open
                // quantity 4 give 6; a request of 8 warns, a request of 6 does not.
                int nBinQty = target.BinObject.BinQuantity.GetValueOrDefault() - nOpenQuantity;
                if (nBinQty < target.ReservationQuantity)
                {
					e.Description = (String.Format(Resource.IDS_MSG_RESERVATIONEXCEEDSQTY, 
						target.ReservationItemNumber, target.ReservationCribBin, nOpenQuantity));
					// Warning severity shows the message without making the object invalid through
					// this rule.
					e.Severity = RuleSeverity.Warning;
					bOK = false;
				}
			}
			return bOK;
        }
        #endregion

		#region ReservationCribBin
		protected static bool CribBinMustMatchItem(ReservationDetail target, RuleArgs e)
		{
			bool bOK = true;
			// An empty bin, or a bin that resolves to no station, passes.
			if(!String.IsNullOrEmpty(target.ReservationCribBin))
			{
				STATION sta = target.BinObject;
				if(sta != null)
				{
					// With no item chosen yet the bin decides it and the station's item is copied
					// in through the setter; otherwise a different item is an error, e.g. a bin
					// holding item A while item B is reserved.
					if(String.IsNullOrEmpty(target.ReservationItemNumber))
						target.ReservationItemNumber = sta.Item;
					else if(!target.ReservationItemNumber.Equals(sta.Item))
					{
						e.Description = (String.Format(Resource.IDS_MSG_BINDOESNOTCONTAINITEM, sta.CribBin, target.ReservationItemNumber));
						bOK = false;
					}
				}
			}
			return bOK;
		}
		protected static bool SyncCribWithCribBin(ReservationDetail target, RuleArgs e)
		{
			bool bOK = true;
			if(!String.IsNullOrEmpty(target.ReservationCribBin))
			{
				// For a non-empty bin the crib always follows the bin through STATION.CribOf,
				// replacing any crib set earlier.
				target.ReservationCrib = (short) STATION.CribOf(target.ReservationCribBin);
			}
			else if(target.IsNew)
			{
				// Only new details without a bin fall back to the current crib; saved ones keep
				// their stored crib.
				target.ReservationCrib = (short) Crib.CurrentCribNo;
			}
			return bOK;
		}
		#endregion

		#region ReservationActualQuantity
		protected static bool SyncStatusWithActualQuantity(ReservationDetail target, RuleArgs e)
		{
			bool bOK = true;
			
			// A Short status is left unchanged; otherwise actual 0 gives Unfilled, actual at or
			// above the requested quantity gives Complete, and anything between gives Partial.
			// Example: requested 5, actual 3 gives Partial, actual 5 or 6 gives Complete. A
			// Deferred status is replaced like the others.
			if(!target.IsDetailStatus(Statuses.Short))
			{
				if(target.ReservationActualQuantity == 0)
					target.ReservationDetailStatus = (byte) Statuses.Unfilled;
				else if(target.ReservationActualQuantity >= target.ReservationQuantity)
					target.ReservationDetailStatus = (byte) Statuses.Complete;
				else if(!target.IsDetailStatus(Statuses.Short))
					target.ReservationDetailStatus = (byte) Statuses.Partial;
			}
			return bOK;
		}
		#endregion

		#region ReservationItemNumber
		protected static bool BlockInactiveItem(ReservationDetail target, RuleArgs e)
		{
			bool bOK = true;
			// Runs only on the client, for a non-empty item number that resolves to an item, and
			// only when the detail is new or its item field changed.
			if(ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client
				&& !String.IsNullOrEmpty(target.ReservationItemNumber) && target.ItemObject != null
				&& (target.IsNew || target.IsDirtyField("_reservationItemNumber")))
			{
				// An inactive item may still be reserved up to the bin's quantity, with null
				// counted as 0. Example: bin quantity 3 lets a request of 3 pass and fails 4; when
				// no bin resolves, the check always fails.
				if (true == target.ItemObject.InactiveItem
					&& (target.BinObject == null || target.ReservationQuantity > target.BinObject.BinQuantity.GetValueOrDefault()))
				{
					e.Description = String.Format("Item {0} is inactive and cannot be reserved except to deplete available quantity", target.ReservationItemNumber);
					bOK = false;
				}
			}
			return bOK;
		}
		#endregion

		#region ReservationQuantity
		protected static bool CheckReservationQuantity(ReservationDetail target, RuleArgs e)
		{
			bool isValid = true;
            // On the client the minimum of 1 is enforced each time; elsewhere only a negative
            // quantity triggers the check, so there 0 passes and -1 fails.
            if (target.ReservationQuantity < 0 //check value first because it may not have been able to convert user input to int value
                || ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client)
			{
				// Delegates to CommonRules.IntegerMinValue, which takes the property name and
				// minimum from the args this rule was registered with.
				isValid = CommonRules.IntegerMinValue(target, e);
			}
		    return isValid;
		}
 		#endregion
		#endregion
		#region IActiveRecord
		bool IActiveRecord.IsActiveRecord
		{
			// Unfilled and Partial details count as active; Short, Complete and Deferred do not.
			get { return IsDetailStatus(Statuses.Unfilled) || IsDetailStatus(Statuses.Partial); }
		}
		#endregion IActiveRecord
		
		#endregion

		#endregion

		#region Properties
		/// <summary>
		/// DataObjectField(true, true) marks this as primary key and identity for data-bound
		/// components; the internal setter keeps assignment inside this assembly.
		/// </summary>
		[DataObjectField(true, true)]
		[DisplayColumn("ID", 19)]
		[ReadOnly(true)]
		public int ReservationDetailNo
		{
			get
			{
				return _reservationDetailNo;
			}
		    internal set
			{
                if (value != _reservationDetailNo)
                {
                    // The third argument is the backing field's name, the same string that
                    // IsDirtyField, GetPrimaryKeyMember and the IObjectHelper indexer use, so
                    // dirty tracking lines up by field.
                    OnPropertyChanging("ReservationDetailNo", _reservationDetailNo, "_reservationDetailNo");
                    _reservationDetailNo = value;
                    OnPropertyChanged("ReservationDetailNo");
				}
			}
		}

		[DisplayColumn("Reservation No", 0)]
		[ReadOnly(true)]
		public int ReservationNo
		{
			get
			{
				return _reservationNo;
			}
		    internal set
			{
                if (value != _reservationNo)
                {
                    // ReservationObject uses this number to fetch the parent when no Reservation
                    // object is attached.
                    OnPropertyChanging("ReservationNo", _reservationNo, "_reservationNo");
                    _reservationNo = value;
                    OnPropertyChanged("ReservationNo");
				}
			}
		}

		[DisplayColumn("Crib-Bin", 3)]
		public string ReservationCribBin
		{
            get { return _reservationCribBin; }
            set
			{
				  // String inequality compares text, so reassigning the same value raises no
				  // notifications and skips the bin refresh.
				  if (value != _reservationCribBin)
                {
                    OnPropertyChanging("ReservationCribBin", _reservationCribBin, "_reservationCribBin");
                    _reservationCribBin = value;
                    OnPropertyChanged("ReservationCribBin");
                    // Called after the new value is stored so the station lookup uses it.
                    OnCribBinChanged();
				}
			}
		}

		public short ReservationCrib
		{
            get { return _reservationCrib; }
            set
			{
				  // SyncCribWithCribBin also writes this property, keeping it consistent with the
				  // chosen bin.
				  if (value != _reservationCrib)
                {
                    OnPropertyChanging("ReservationCrib", _reservationCrib, "_reservationCrib");
                    _reservationCrib = value;
                    OnPropertyChanged("ReservationCrib");
				}
			}
		}

		[DisplayColumn("Item", 4)]
		public string ReservationItemNumber
		{
            get { return _reservationItemNumber; }
            set
			{
				  if (value != _reservationItemNumber)
                {
                    OnPropertyChanging("ReservationItemNumber", _reservationItemNumber, "_reservationItemNumber");
                    _reservationItemNumber = value;
						OnPropertyChanged("ReservationItemNumber");
						// This may clear the crib-bin, which then raises that property's own
						// change notifications.
						OnItemNumberChanged();
				}
			}
		}

		[DisplayColumn("Reserve Qty", 7)]
		public int ReservationQuantity
		{
            get { return _reservationQuantity; }
            set
			{
				  if (value != _reservationQuantity)
                {
                    // WarnInsufficientQuantity tests IsDirtyField with this same field name.
                    OnPropertyChanging("ReservationQuantity", _reservationQuantity, "_reservationQuantity");
                    _reservationQuantity = value;
                    OnPropertyChanged("ReservationQuantity");
				}
			}
		}

		[DisplayColumn("Actual Qty", 8)]
		[ReadOnly(true)]
		public int ReservationActualQuantity
		{
            get { return _reservationActualQuantity; }
		    // Assigned only within the assembly; SyncStatusWithActualQuantity derives the status
		    // from it.
		    internal set
			{
                if (value != _reservationActualQuantity)
                {
                    OnPropertyChanging("ReservationActualQuantity", _reservationActualQuantity, "_reservationActualQuantity");
                    _reservationActualQuantity = value;
                    OnPropertyChanged("ReservationActualQuantity");
				}
			}
		}

		[DisplayColumn("Serial Id", 15)]
		public string ReservationSerialID
		{
            get { return _reservationSerialID; }
            set
			{
				  if (value != _reservationSerialID)
                {
                    OnPropertyChanging("ReservationSerialID", _reservationSerialID, "_reservationSerialID");
                    _reservationSerialID = value;
                    OnPropertyChanged("ReservationSerialID");
				}
			}
		}

		[DisplayColumn("Priority", 6)]
		public byte? ReservationPriority
		{
            get { return _reservationPriority; }
            set
			{
				  // Nullable comparison is null-aware: null to null is no change, while null to 0
				  // is a change.
				  if (value != _reservationPriority)
                {
                    OnPropertyChanging("ReservationPriority", _reservationPriority, "_reservationPriority");
                    _reservationPriority = value;
                    OnPropertyChanged("ReservationPriority");
				}
			}
		}

		[DisplayColumn("Original Item", -1)]
		[ReadOnly(true)]
		public string OriginalItemNumber
		{
            get { return _originalItemNumber; }
		    // Read-only to outside code; OriginalItemDescription looks up its description by this
		    // value.
		    internal set
			{
                if (value != _originalItemNumber)
                {
                    OnPropertyChanging("OriginalItemNumber", _originalItemNumber, "_originalItemNumber");
                    _originalItemNumber = value;
                    OnPropertyChanged("OriginalItemNumber");
				}
			}
		}

		public byte? UsageType
		{
            get { return _usageType; }
            set
			{
				  if (value != _usageType)
                {
                    OnPropertyChanging("UsageType", _usageType, "_usageType");
                    _usageType = value;
                    OnPropertyChanged("UsageType");
				}
			}
		}

		[DisplayColumn("Usage CribBin", 18)]
		public string UsageCribBin
		{
            get { return _usageCribBin; }
            set
			{
				  if (value != _usageCribBin)
                {
                    OnPropertyChanging("UsageCribBin", _usageCribBin, "_usageCribBin");
                    _usageCribBin = value;
                    OnPropertyChanged("UsageCribBin");
				}
			}
		}

		[DisplayColumn("Usage Item Number", 17)]
		public string UsageItemNumber
		{
            get { return _usageItemNumber; }
            set
			{
				  if (value != _usageItemNumber)
                {
                    OnPropertyChanging("UsageItemNumber", _usageItemNumber, "_usageItemNumber");
                    _usageItemNumber = value;
                    OnPropertyChanged("UsageItemNumber");
				}
			}
		}

		[DisplayColumn("Status", 9)]
		public byte ReservationDetailStatus
		{
            get { return _reservationDetailStatus; }
            set
			{
				  // Normally derived by SyncStatusWithActualQuantity, but it can be set directly,
				  // e.g. to Short, which that rule then leaves alone.
				  if (value != _reservationDetailStatus)
                {
                    OnPropertyChanging("ReservationDetailStatus", _reservationDetailStatus, "_reservationDetailStatus");
                    _reservationDetailStatus = value;
                    OnPropertyChanged("ReservationDetailStatus");
				}
			}
		}

		[DisplayColumn("Comments", 14)]
		public string ReservationDetailComments
		{
            get { return _reservationDetailComments; }
            set
			{
				  if (value != _reservationDetailComments)
                {
                    OnPropertyChanging("ReservationDetailComments", _reservationDetailComments, "_reservationDetailComments");
                    _reservationDetailComments = value;
                    OnPropertyChanged("ReservationDetailComments");
				}
			}
		}

		public byte? OvrOrderOption
		{
            get { return _ovrOrderOption; }
            set
			{
				  if (value != _ovrOrderOption)
                {
                    OnPropertyChanging("OvrOrderOption", _ovrOrderOption, "_ovrOrderOption");
                    _ovrOrderOption = value;
                    OnPropertyChanged("OvrOrderOption");
				}
			}
		}

		[DisplayColumn("Description1", 11)]
		public string Description1
		{
            // This and the following lookup columns have only getters; their fields are filled by
            // the lookup helpers or by the mapper through the IObjectHelper indexer.
            get { return _description1; }
		}

		[DisplayColumn("Description2", 12)]
		public string Description2
		{
            get { return _description2; }
		}
		
		public int? Serialized
		{
            // _serialized is written only through the IObjectHelper indexer.
            get { return _serialized; }
		}

		public short? ItemType
		{
            get { return _itemType; }
		}

		[DisplayColumn("Group", 5)]
		public string ItemClass
		{
            get { return _itemClass; }
		}

		[DisplayColumn("Bin Qty", 10)]
		public int? BinQuantity
		{
            get { return _binQuantity; }
		}

		[DisplayColumn("On Order", 13)]
		public int? OnOrder
		{
            get { return _onOrder; }
		}
		#endregion

		#region Public
		#region Constructor
		/// <summary>
		/// Constructor is protected to force the use of factory methods exposed from Reservation.
		/// </summary>
		protected ReservationDetail() { }
		/// <summary>
		/// Passes startTracking to the base class, unlike the protected parameterless constructor.
		/// </summary>
		public ReservationDetail(bool startTracking) : base(startTracking) { }
		#endregion

		#region GetPrimaryKeyValue
		/// <summary>
		/// Returns the primary key value.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
            // Returns the identity value boxed; it is the field named by GetPrimaryKeyMember.
            return _reservationDetailNo;
		}
		#endregion
        #endregion

		#region Protected
		#region GetPrimaryKeyMember
		/// <summary>
		/// Returns the name of the primary key member.
		/// </summary>
		/// <example>
		/// Might return "_primaryKeyValue"
		/// </example>
		protected override string GetPrimaryKeyMember()
		{
			// Must be exactly a field name the IObjectHelper indexer recognizes, so the key can be
			// read and written by name.
			return "_reservationDetailNo";
		}
		#endregion
		#endregion

		#region Private
		#region Fields
		/// <summary>
		/// Description caches, null until the matching description property is first read.
		/// </summary>
		private LightWeightDescription<INVENTRY> _originalItemDescription;
		private LightWeightDescription<INVENTRY> _usageItemDescription;
		private int _reservationDetailNo;
		private int _reservationNo;
		private string _reservationCribBin;
		private short _reservationCrib;
		private string _reservationItemNumber;
		private int _reservationQuantity;
		private int _reservationActualQuantity;
		private string _reservationSerialID;
		private byte? _reservationPriority;
		private string _originalItemNumber;
		private byte? _usageType;
		private string _usageCribBin;
		private string _usageItemNumber;
		/// <summary>
		/// Holds a Statuses value as a byte; the default 0 reads as Unfilled.
		/// </summary>
		private byte _reservationDetailStatus;
		private string _reservationDetailComments;
		private byte? _ovrOrderOption;
		/// <summary>
		/// Lookup copies of item and bin data, not edited through public setters.
		/// </summary>
		private string _description1;
		private string _description2;
		private int? _serialized;
		private short? _itemType;
		private string _itemClass;
		private int? _binQuantity;
		private int? _onOrder;
		#endregion

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				// Maps member-name strings to fields; names not listed fall through to the base
				// class's unknown-member handler.
				switch (memberName)
				{
										case "_reservationDetailNo": return _reservationDetailNo;
										case "_reservationNo": return _reservationNo;
										case "_reservationCribBin": return _reservationCribBin;
										case "_reservationCrib": return _reservationCrib;
										case "_reservationItemNumber": return _reservationItemNumber;
										case "_reservationQuantity": return _reservationQuantity;
										case "_reservationActualQuantity": return _reservationActualQuantity;
										case "_reservationSerialID": return _reservationSerialID;
										case "_reservationPriority": return _reservationPriority;
										case "_originalItemNumber": return _originalItemNumber;
										case "_usageType": return _usageType;
										case "_usageCribBin": return _usageCribBin;
										case "_usageItemNumber": return _usageItemNumber;
										case "_reservationDetailStatus": return _reservationDetailStatus;
										case "_reservationDetailComments": return _reservationDetailComments;
										case "_ovrOrderOption": return _ovrOrderOption;
										case "_description1": return _description1;
										case "_description2": return _description2;
										case "_serialized": return _serialized;
										case "_itemType": return _itemType;
										case "_itemClass": return _itemClass;
										case "_binQuantity": return _binQuantity;
										case "_onOrder": return _onOrder;
															default:
						return IObjectHelperUnknownGet(memberName);
				}
			}
			set
			{
				// While loading, a null value is ignored and the field keeps its current value,
				// e.g. a null for _reservationQuantity leaves it at 0 instead of unboxing null
				// into an int.
				if (value == null && IsLoading) return;
				switch(memberName)
				{
										case "_reservationDetailNo":
						// Fields are written directly, bypassing the setters, so no change
						// notifications, dirty marks or lookup refreshes happen here.
						_reservationDetailNo = (int)value; //this is type safe from the generator
						break;
															case "_reservationNo":
						_reservationNo = (int)value; //this is type safe from the generator
						break;
															case "_reservationCribBin":
						_reservationCribBin = (string)value; //this is type safe from the generator
						break;
															case "_reservationCrib":
						// Each cast unboxes, so the value must already be the field's exact type;
						// a boxed int for this short field would throw InvalidCastException.
						_reservationCrib = (short)value; //this is type safe from the generator
						break;
															case "_reservationItemNumber":
						_reservationItemNumber = (string)value; //this is type safe from the generator
						break;
															case "_reservationQuantity":
						_reservationQuantity = (int)value; //this is type safe from the generator
						break;
															case "_reservationActualQuantity":
						_reservationActualQuantity = (int)value; //this is type safe from the generator
						break;
															case "_reservationSerialID":
						_reservationSerialID = (string)value; //this is type safe from the generator
						break;
															case "_reservationPriority":
						_reservationPriority = (byte?)value; //this is type safe from the generator
						break;
															case "_originalItemNumber":
						_originalItemNumber = (string)value; //this is type safe from the generator
						break;
															case "_usageType":
						_usageType = (byte?)value; //this is type safe from the generator
						break;
															case "_usageCribBin":
						_usageCribBin = (string)value; //this is type safe from the generator
						break;
															case "_usageItemNumber":
						_usageItemNumber = (string)value; //this is type safe from the generator
						break;
															case "_reservationDetailStatus":
						_reservationDetailStatus = (byte)value; //this is type safe from the generator
						break;
															case "_reservationDetailComments":
						_reservationDetailComments = (string)value; //this is type safe from the generator
						break;
															case "_ovrOrderOption":
						_ovrOrderOption = (byte?)value; //this is type safe from the generator
						break;
															case "_description1":
						_description1 = (string)value; //this is type safe from the generator
						break;
															case "_description2":
						_description2 = (string)value; //this is type safe from the generator
						break;
															case "_serialized":
						_serialized = (int?)value; //this is type safe from the generator
						break;
															case "_itemType":
						_itemType = (short?)value; //this is type safe from the generator
						break;
															case "_itemClass":
						_itemClass = (string)value; //this is type safe from the generator
						break;
															case "_binQuantity":
						_binQuantity = (int?)value; //this is type safe from the generator
						break;
															case "_onOrder":
						_onOrder = (int?)value; //this is type safe from the generator
						break;
															default:
						// Names not handled here go to the base class's unknown-member setter.
						IObjectHelperUnknownSet(memberName, value);
						break;
				}
			}
		}

		#endregion

		#region IComparable<ReservationDetail> Members
		public int CompareTo(ReservationDetail other)
		{
			// Orders ascending by ReservationDetailNo: 5 against 9 gives -1, 9 against 5 gives 1,
			// equal numbers give 0. No other field is compared, so details with the same number
			// compare equal.
			return _reservationDetailNo == other._reservationDetailNo ? 0 : (_reservationDetailNo > other._reservationDetailNo ? 1 : -1);
		}
		#endregion

		#region Dependency Properties and accessors
		/// <summary>
		/// The registered name matches the property that reads it, and the key type matches its
		/// key, the int ReservationNo.
		/// </summary>
		private static DependencyPropertyInfo<Reservation, int> ReservationObjectProperty = (DependencyPropertyInfo<Reservation, int>)RegisterProperty(new DependencyPropertyInfo<Reservation, int>("ReservationObject"));
		/// <summary>
		/// Keyed by the string ReservationCribBin and read by BinObject.
		/// </summary>
		private static DependencyPropertyInfo<STATION, string> STATIONObjectProperty = (DependencyPropertyInfo<STATION, string>) RegisterProperty(new DependencyPropertyInfo<STATION, string>("BinObject"));
		/// <summary>
		/// Keyed by the string ReservationItemNumber and read and written by ItemObject.
		/// </summary>
		private static DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty = (DependencyPropertyInfo<INVENTRY, string>) RegisterProperty(new DependencyPropertyInfo<INVENTRY, string>("ItemObject"));
		#endregion
		#endregion
	}
}
