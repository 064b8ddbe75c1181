/*
 * Holds one item row for a machine, keeping each column in a private field behind a property. Each
 * setter skips unchanged values; otherwise it reports the old value and field name through
 * OnPropertyChanging, assigns the field, then raises OnPropertyChanged. The mapper reads and
 * writes the same fields by field name through the IObjectHelper indexer, bypassing those
 * notifications, and GetPrimaryKeyMember names the key in that same field-name form. Business
 * rules add one coil check on DesiredSlot, and referential integrity ties MachineID to Machine.
 * Names the indexer has no case for are passed to the sheet member store.
 */
namespace PrireZa.ImportManager.Data
{
    using System;
    using ValviVik.CribMaster.Data;
    using System.Data.SqlClient;
    using Wilson.ORMapper;
    using PrireZa.ImportManager.Data.Interfaces;
    using System.ComponentModel;

    [Serializable()]
    [DataObject(true)]
    [Csla.WORMapper.Util.DatabaseKey("Pending")]
    public partial class pItem : PersistBase<pItem>, Wilson.ORMapper.IObjectHelper
    {
		#region Persistent Properties

		private int _itemID;

		private int _machineID;

		private string _itemNumber;

		private int _qtyPerBin;

		private int _TotalBins;

		private int _SlotSize;

		private int _min;

		private int _max;

		private decimal _issuePrice;

		private byte _coilType;

		private byte _coilPitch;

		private byte _desiredRow;

		private byte _desiredSlot;

		private bool _groupCoils;

		/// <summary>
		/// Runs the base rules first, then attaches the coil check to DesiredSlot, so a failure is
		/// reported under DesiredSlot even though the check also reads CoilType.
		/// </summary>
		protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            this.ValidationRules.AddRule<pItem>(CheckCoilCompatability, "DesiredSlot");
        }


        /// <summary>
        /// Fails with error severity when CoilType is non-zero and the slot is even; a CoilType of
        /// 0 passes any slot. Example: CoilType 1 with DesiredSlot 4 gives 4 % 2 = 0 and fails,
        /// while DesiredSlot 5 gives 1 and passes. Slot 0 counts as even, so a non-zero coil type
        /// with slot 0 also fails.
        /// </summary>
        protected static bool CheckCoilCompatability(pItem target, Csla.Validation.RuleArgs e)
        {
            bool returnValue = true;

            if (target.CoilType > 0)
            {
                if ((target.DesiredSlot % 2) == 0)
                {
                    returnValue = false;
                    e.Severity = Csla.Validation.RuleSeverity.Error;
                    e.Description = "Large/Dual coils must use odd numbered slots";
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Hands off to the static helper, which registers the single Machine rule for this class.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        private static void AddClassReferentialIntegrityRules()
        {
            // Ties MachineID to Machine with DRT_IGNOREREF, so adding or changing the link is
            // not blocked by this rule.
            AddRefIntRule(typeof(Machine), "MachineID", Csla.WORMapper.Util.IntegrityRule.DRT_IGNOREREF);
        }

		/// <summary>
		/// auto-incrementing identifier.
		/// </summary>
		/// <value>The ItemID.</value>
        [DataObjectField(true, true)]
		public int ItemID
		{
			get
			{
				return _itemID;
			}
			set
			{
				// Equal values return early, as in every setter below, so reassigning the same
				// value raises neither notification.
				if (_itemID != value)
				{
					OnPropertyChanging("ItemID", _itemID, "_itemID");
					_itemID = value;
					this.OnPropertyChanged("ItemID");
				}
			}
		}
        
		/// <value>The MachineID.</value>
		public int MachineID
		{
			get
			{
				return _machineID;
			}
			set
			{
				if (_machineID != value)
				{
					OnPropertyChanging("MachineID", _machineID, "_machineID");
					_machineID = value;
					this.OnPropertyChanged("MachineID");
				}
			}
		}
        
		/// <value>The ItemNumber.</value>
		public string ItemNumber
		{
			get
			{
				return _itemNumber;
			}
			set
			{
				if (_itemNumber != value)
				{
					OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
					_itemNumber = value;
					this.OnPropertyChanged("ItemNumber");
				}
			}
		}
        
		/// <value>The QtyPerBin.</value>
		public int QtyPerBin
		{
			get
			{

                // A stored value of zero or below reads back as 1. The field keeps the raw value,
                // and the mapper indexer returns that raw value rather than this floored one.
                return (_qtyPerBin > 0) ? _qtyPerBin : 1;
			}
			set
			{
				if (_qtyPerBin != value)
				{
					OnPropertyChanging("QtyPerBin", _qtyPerBin, "_qtyPerBin");
					_qtyPerBin = value;
					this.OnPropertyChanged("QtyPerBin");
				}
			}
		}
        
		/// <value>The TotalBins.</value>
		public int TotalBins
		{
			get
			{

                // Same floor as QtyPerBin: a loaded -3 reads as 1 here, while the field and the
                // indexer still hold -3.
                return (_TotalBins > 0) ? _TotalBins : 1;
			}
			set
			{
				if (_TotalBins != value)
				{
					OnPropertyChanging("TotalBins", _TotalBins, "_TotalBins");
					_TotalBins = value;
					this.OnPropertyChanged("TotalBins");
				}
			}
		}
        
		/// <value>The SlotSize.</value>
		public int SlotSize
		{
			get
			{
				return _SlotSize;
			}
			set
			{
				if (_SlotSize != value)
				{
					OnPropertyChanging("SlotSize", _SlotSize, "_SlotSize");
					_SlotSize = value;
					this.OnPropertyChanged("SlotSize");
				}
			}
		}
        
		/// <value>The MIN.</value>
		public int MIN
		{
			get
			{
				return _min;
			}
			set
			{
				if (_min != value)
				{
					OnPropertyChanging("MIN", _min, "_min");
					_min = value;
					this.OnPropertyChanged("MIN");
				}
			}
		}
        
		/// <value>The MAX.</value>
		public int MAX
		{
			get
			{
				return _max;
			}
			set
			{
				if (_max != value)
				{
					OnPropertyChanging("MAX", _max, "_max");
					_max = value;
					this.OnPropertyChanged("MAX");
				}
			}
		}
        
		/// <value>The IssuePrice.</value>
		public decimal IssuePrice
		{
			get
			{
				return _issuePrice;
			}
			set
			{
				if (_issuePrice != value)
				{
					OnPropertyChanging("IssuePrice", _issuePrice, "_issuePrice");
					_issuePrice = value;
					this.OnPropertyChanged("IssuePrice");
				}
			}
		}

		/// <summary>
		/// 0=Small 1=Large, 2=Dual
		/// </summary>
		/// <value>The CoilType.</value>
		public byte CoilType
		{
			get
			{
				return _coilType;
			}
			set
			{
				if (_coilType != value)
				{
					OnPropertyChanging("CoilType", _coilType, "_coilType");
					_coilType = value;
					this.OnPropertyChanged("CoilType");
				}
			}
		}

		/// <value>The CoilPitch.</value>
		public byte CoilPitch
		{
			get
			{
				return _coilPitch;
			}
			set
			{
				if (_coilPitch != value)
				{
					OnPropertyChanging("CoilPitch", _coilPitch, "_coilPitch");
					_coilPitch = value;
					this.OnPropertyChanged("CoilPitch");
				}
			}
		}

		/// <value>The DesiredRow.</value>
		public byte DesiredRow
		{
			get
			{
				return _desiredRow;
			}
			set
			{
				if (_desiredRow != value)
				{
					OnPropertyChanging("DesiredRow", _desiredRow, "_desiredRow");
					_desiredRow = value;
					this.OnPropertyChanged("DesiredRow");
				}
			}
		}

		/// <value>The DesiredSlot.</value>
		public byte DesiredSlot
		{
			get
			{
				return _desiredSlot;
			}
			set
			{
				if (_desiredSlot != value)
				{
					OnPropertyChanging("DesiredSlot", _desiredSlot, "_desiredSlot");
					_desiredSlot = value;
					this.OnPropertyChanged("DesiredSlot");
				}
			}
		}

		/// <value>The GroupCoils.</value>
		public bool GroupCoils
		{
			get
			{
				return _groupCoils;
			}
			set
			{
				if (_groupCoils != value)
				{
					OnPropertyChanging("GroupCoils", _groupCoils, "_groupCoils");
					_groupCoils = value;
					this.OnPropertyChanged("GroupCoils");
				}
			}
		}

		#endregion //Persistent Properties

		#region Parent/Child Properties

		#endregion //Parent/Child Properties
		#region Constructors

        public pItem()
		{
		}

		#endregion //Constructors


		
		#region Object Overrides
	
		/// <summary>
		/// Returns the key field boxed as an object; it must stay in step with the field named by
		/// GetPrimaryKeyMember.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _itemID;
		}

		/// <summary>
		/// Uses the field name rather than the property name, matching the case label the indexer
		/// uses for the key.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_itemID";
		}

		// This property is required by IObjectHelper, but we already have
		// a non-virtual way of handling this. 
		object Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			// Returns the raw field for each known name, without the floors that QtyPerBin and
			// TotalBins apply; any other name is looked up in the sheet members.
			get
			{
				switch (memberName)
				{

					case "_itemID": 
					{
						return _itemID;
					}

					case "_machineID": 
					{
						return _machineID;
					}

					case "_itemNumber": 
					{
						return _itemNumber;
					}

					case "_qtyPerBin":
					    {
					        return _qtyPerBin;
					    }
					    
                    case "_TotalBins":
                        {
                            return _TotalBins;
                        }

					case "_SlotSize": 
					{
						return _SlotSize;
					}

					case "_min": 
					{
						return _min;
					}

					case "_max": 
					{
						return _max;
					}

					case "_issuePrice": 
					{
						return _issuePrice;
					}

					case "_coilType": 
					{
						return _coilType;
					}

					case "_coilPitch": 
					{
						return _coilPitch;
					}

					case "_desiredRow": 
					{
						return _desiredRow;
					}

					case "_desiredSlot": 
					{
						return _desiredSlot;
					}

					case "_groupCoils": 
					{
						return _groupCoils;
					}

					default:
						return GetSheetMember(memberName);
				}
			}
			set
			{
				// While loading, a null value is skipped and the field keeps its default, e.g. 0
				// for _min or null for _itemNumber. Outside loading, a null reaches the casts
				// below, and unboxing null into the int, decimal, byte or bool fields throws.
				if(value == null && this.IsLoading)
					return;

				switch (memberName)
				{

					case "_itemID": 
					{
						// Assigning fields directly bypasses OnPropertyChanging and
						// OnPropertyChanged. Each unboxing cast needs the exact boxed type, so a
						// boxed long or short in place of int throws InvalidCastException.
						_itemID = (int)value;
						break;
					}
				
					case "_machineID": 
					{
						_machineID = (int)value;
						break;
					}
				
					case "_itemNumber": 
					{
						_itemNumber = (string)value;
						break;
					}

                    case "_qtyPerBin":
                        {
                            _qtyPerBin = (int)value;
                            break;
                        }
                    
                    case "_TotalBins":
                        {
                            _TotalBins = (int)value;
                            break;
                        }
				
					case "_SlotSize": 
					{
						_SlotSize = (int)value;
						break;
					}
				
					case "_min": 
					{
						_min = (int)value;
						break;
					}
				
					case "_max": 
					{
						_max = (int)value;
						break;
					}
				
					case "_issuePrice": 
					{
						_issuePrice = (decimal)value;
						break;
					}
				
					case "_coilType": 
					{
						// (byte)value likewise needs a boxed byte; a boxed int holding 1 does not
						// unbox here.
						_coilType = (byte)value;
						break;
					}
				
					case "_coilPitch": 
					{
						_coilPitch = (byte)value;
						break;
					}
				
					case "_desiredRow": 
					{
						_desiredRow = (byte)value;
						break;
					}
				
					case "_desiredSlot": 
					{
						_desiredSlot = (byte)value;
						break;
					}
				
					case "_groupCoils": 
					{
						_groupCoils = (bool)value;
						break;
					}
				
					default:
						// Unknown names are passed on to the sheet member store together with the
						// value, mirroring the getter's fallback.
						SetSheetMember(memberName, value);
						break;
				}
			}
		}

		#endregion //Object Overrides

    }
}
