/*
 * Represents one FIFO layer of stock in a crib bin as a mapped business object that tracks
 * changes. Each property setter raises change events only when the value really differs. The
 * IObjectHelper indexer lets the mapper read and write the backing fields by their string names
 * without those events. A layer links to a TRANS row through BinFIFOTransNo, and InitialQty and
 * TypeDescription are derived from that row. TotalCost multiplies the unit cost by the layer's
 * quantity. A newly created layer is stamped with the current time and validated at once, so a
 * missing Crib-Bin already shows as a broken rule before any edit.
 */
using System;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla;
using Csla.Data;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Core;
using Csla.Validation;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Configuration for BINFIFO.
	/// </summary>
	[System.SerializableAttribute()]
	[System.ComponentModel.DataObjectAttribute(true)]
	public class BINFIFO : PersistBase<BINFIFO>, IObjectHelper, IComparable<BINFIFO>
	{
		/// <summary>
		/// BINFIFOTYPE of a layer: stock that came into the bin (the BINFIFOTYPE table describes
		/// the values).
		/// </summary>
		public enum BinFifoTypes : byte
		{
			/// <summary>
			/// Stored as a byte in BinFIFOType; a new object's byte field defaults to 0, which
			/// equals In.
			/// </summary>
			In = 0
		}

		/// <summary>
		/// BINFIFOSTATUS of a layer: still holding stock.
		/// </summary>
		public enum BinFifoStatuses : byte
		{
			/// <summary>
			/// Stored as a byte in BinFIFOStatus; the field's default of 0 equals Current.
			/// </summary>
			Current = 0
		}

        /// <summary>
        /// Backing fields are addressed by their exact names in OnPropertyChanging, in the
        /// IObjectHelper indexer and in GetPrimaryKeyMember, so renaming one means updating every
        /// such string.
        /// </summary>
        private System.Nullable<int> _binFIFOTransNo;
		private string _binFIFOCribBin;
		private byte _binFIFOType;
        private Int32 _binFIFOQuantity;

		private DateTime _binFIFODate;

		private byte _binFIFOStatus;

        private System.Nullable<decimal> _binFIFOCost;

		private int _binFIFONo;
		
		/// <summary>
		/// Returns an instance built by the protected parameterless constructor, which sets no
		/// fields itself. This method does not call DataPortal_Create, so it does not stamp
		/// BinFIFODate or check the rules.
		/// </summary>
		public static BINFIFO NullReference()
		{
			BINFIFO retVal = new BINFIFO();

			return retVal;
		}

        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            // Set after the base create so the date reflects creation time; CheckRules then runs,
            // so rules such as the required Crib-Bin are already broken on a fresh object.
            BinFIFODate = DateTimeHelper.Now;
            ValidationRules.CheckRules();
        }

        [Browsable(false)]
        public TRANS TransObject
        {
            get
            {
                // Resolves the TRANS through the registered TRANSObjectProperty using the current
                // BinFIFOTransNo; the result may be null, which InitialQty and TypeDescription
                // both allow for.
                return GetDependencyProperty(TRANSObjectProperty, this.BinFIFOTransNo);
            }
        }

        [Browsable(true)]
        public int? InitialQty
        {
            get
            {
                // Abs makes a negative transaction quantity positive, so -5 gives 5; a null
                // Quantity gives 0, and a missing TRANS gives null.
                return this.TransObject != null ? System.Math.Abs(this.TransObject.Quantity.GetValueOrDefault()) : (int?)null;
            }
        }

        [Browsable(true)]
        public string TypeDescription
        {
            get
            {
                // With no linked TRANS this returns an empty string rather than null.
                return this.TransObject == null ? string.Empty : this.TransObject.TypeDescription;
            }
        }

        [Browsable(true)]
        public decimal TotalCost
        {
            get
            {
                // A null cost counts as 0: cost 2.50 with quantity 4 gives 10.00, and no cost with
                // quantity 4 gives 0.
                return this.BinFIFOCost.GetValueOrDefault() * this.BinFIFOQuantity;
            }
        }

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			// Rules name properties by string, so these must match the property names exactly.
			ValidationRules.AddRule(CommonRules.StringRequired, "BinFIFOCribBin");

            // A quantity of 0 passes this rule; any negative quantity breaks it.
            ValidationRules.AddRule(CommonRules.IntegerMinValue, new CommonRules.IntegerMinValueRuleArgs("BinFIFOQuantity", 0));
		}

		[DisplayColumnAttribute("Trans No.", 5)]
		public System.Nullable<int> BinFIFOTransNo
		{
			get
			{
				return _binFIFOTransNo;
			}
			set
			{
				// The static Equals treats two nulls as equal, so assigning null over null raises
				// no events.
				if (!System.Nullable<int>.Equals(_binFIFOTransNo, value))
				{
					OnPropertyChanging("BinFIFOTransNo", _binFIFOTransNo, "_binFIFOTransNo");
					_binFIFOTransNo = value;
					OnPropertyChanged("BinFIFOTransNo");
				}
			}
		}

		[DisplayColumnAttribute("Crib-Bin", 0)]
		public string BinFIFOCribBin
		{
			get
			{
				return _binFIFOCribBin;
			}
			set
			{
				if (_binFIFOCribBin != value)
				{
					OnPropertyChanging("BinFIFOCribBin", _binFIFOCribBin, "_binFIFOCribBin");
					_binFIFOCribBin = value;
					OnPropertyChanged("BinFIFOCribBin");
				}
			}
		}

		[DisplayColumnAttribute("Type", 4)]
		public byte BinFIFOType
		{
			get
			{
				return _binFIFOType;
			}
			set
			{
				if (!byte.Equals(_binFIFOType, value))
				{
					OnPropertyChanging("BinFIFOType", _binFIFOType, "_binFIFOType");
					_binFIFOType = value;
					OnPropertyChanged("BinFIFOType");
				}
			}
		}


        [DisplayColumnAttribute("Quantity", 1)]
        public Int32 BinFIFOQuantity
        {
            get
            {
                return _binFIFOQuantity;
            }
            set
            {
                if (!Int32.Equals(_binFIFOQuantity, value))
                {
                    OnPropertyChanging("BinFIFOQuantity", _binFIFOQuantity, "_binFIFOQuantity");
                    _binFIFOQuantity = value;
                    OnPropertyChanged("BinFIFOQuantity");
                }
            }
        }

		[DisplayColumnAttribute("Date", 3)]
		public DateTime BinFIFODate
		{
			get
			{
				return _binFIFODate;
			}
			set
			{
				if (!DateTime.Equals(_binFIFODate, value))
				{
					OnPropertyChanging("BinFIFODate", _binFIFODate, "_binFIFODate");
					_binFIFODate = value;
                    // The stored field is passed by reference to StripMilliseconds after
                    // assignment, so whatever that call leaves is what the getter returns; the
                    // change test above compares the incoming value before this step.
                    Util.Utilities.StripMilliseconds(ref _binFIFODate);
					OnPropertyChanged("BinFIFODate");
				}
			}
		}

		public byte BinFIFOStatus
		{
			get
			{
				return _binFIFOStatus;
			}
			set
			{
				if (!byte.Equals(_binFIFOStatus, value))
				{
					OnPropertyChanging("BinFIFOStatus", _binFIFOStatus, "_binFIFOStatus");
					_binFIFOStatus = value;
					OnPropertyChanged("BinFIFOStatus");
				}
			}
		}

		[DisplayColumnAttribute("Cost", 2)]
		public System.Nullable<decimal> BinFIFOCost
		{
			get
			{
				return _binFIFOCost;
			}
			set
			{
				if (!System.Nullable<decimal>.Equals(_binFIFOCost, value))
				{
					OnPropertyChanging("BinFIFOCost", _binFIFOCost, "_binFIFOCost");
					_binFIFOCost = value;
					OnPropertyChanged("BinFIFOCost");
				}
			}
		}

		/// <summary>
		/// DataObjectField marks this as primary key and identity, so the store generates the
		/// number; the setter is internal.
		/// </summary>
		[ReadOnly(true)]
		[DataObjectField(true, true)]
		[DisplayColumnAttribute("No.", 6)]
		public int BinFIFONo
		{
			get
			{
				return _binFIFONo;
			}
			internal set
			{
				if (!int.Equals(_binFIFONo, value))
				{
					OnPropertyChanging("BinFIFONo", _binFIFONo, "_binFIFONo");
					_binFIFONo = value;
					OnPropertyChanged("BinFIFONo");
				}
			}
		}


        /// <summary>
        /// Registers the TransObject dependency keyed by a nullable int; TransObject reads it with
        /// BinFIFOTransNo.
        /// </summary>
        private static DependencyPropertyInfo<TRANS, int?> TRANSObjectProperty =
            (DependencyPropertyInfo<TRANS, int?>)RegisterProperty<TRANS>(new DependencyPropertyInfo<TRANS, int?>("TransObject"));

		/// <summary>
		/// The parameterless constructor is protected, so outside code uses the startTracking
		/// constructor instead.
		/// </summary>
		protected BINFIFO()
		{
			// Prevent direct creation
		}

		public BINFIFO(bool startTracking)
			:
			base(startTracking)
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _binFIFONo;
		}

		protected override string GetPrimaryKeyMember()
		{
			// Names the field, not the property, matching the case label the mapper uses in the
			// indexer.
			return "_binFIFONo";
		}

		object IObjectHelper.this[string memberName]
		{
			get
			{
				// An unknown name throws rather than returning null, so a newly mapped column
				// needs a matching case here and in the setter.
				switch(memberName)
				{
					case "_binFIFOTransNo":
						return _binFIFOTransNo;
					case "_binFIFOCribBin":
						return _binFIFOCribBin;
					case "_binFIFOType":
						return _binFIFOType;
					case "_binFIFOQuantity":
						return _binFIFOQuantity;
					case "_binFIFODate":
						return _binFIFODate;
					case "_binFIFOStatus":
						return _binFIFOStatus;
					case "_binFIFOCost":
						return _binFIFOCost;
					case "_binFIFONo":
						return _binFIFONo;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// While loading, a null from the store leaves the field as it is; this also keeps
				// value-type fields such as _binFIFOQuantity from unboxing null, which would throw
				// NullReferenceException.
				if (value == null && IsLoading)
					// For mapper to bypass setting a value that was null to begin with.
					return; 

				// Fields are written directly here, so no change events fire and no validation
				// rules run.
				switch(memberName)
				{
					case "_binFIFOTransNo":
						_binFIFOTransNo = (System.Nullable<int>)value;
						break;
					case "_binFIFOCribBin":
						_binFIFOCribBin = (string)value;
						break;
					case "_binFIFOType":
						_binFIFOType = (byte)value;
						break;
					case "_binFIFOQuantity":
						_binFIFOQuantity = (int)value;
						break;
					case "_binFIFODate":
						_binFIFODate = (DateTime)value;
						break;
					case "_binFIFOStatus":
						_binFIFOStatus = (byte)value;
						break;
					case "_binFIFOCost":
						_binFIFOCost = (System.Nullable<decimal>)value;
						break;
					case "_binFIFONo":
						_binFIFONo = (int)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		/// <summary>
		/// Compare this BINFIFO with another BINFIFO based on integer ordering of BinFIFONo. 
		/// Returns 0 when the BinFIFONo's are the same, 1 when this BINFIFO is greater, and -1 when this BINFIFO is lesser.
		/// </summary>
		public int CompareTo(BINFIFO other)
		{
			// Orders by BinFIFONo only, so 7 against 3 gives 1; other must be non-null, or the
			// field access throws NullReferenceException.
			return this._binFIFONo == other._binFIFONo
				? 0
				: this._binFIFONo > other._binFIFONo ? 1 : -1;
		}
	}
}
