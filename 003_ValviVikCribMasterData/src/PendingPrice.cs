/*
 * Represents a scheduled price change for one bin: a quantity, consignment value, price type and
 * issue price, stamped with creation time and creating user. When its parent object is a STATION,
 * it works out how much of the bin's quantity is left after the pending prices queued ahead of it.
 * It updates its own issue price through the average-cost helper when its type is average cost. It
 * can then apply itself to the bin, moving the settings up to the primary bin when the station is
 * a secondary one. Foreign key assignment is overridden so that, under a secondary parent, a price
 * already pointing at the primary bin keeps that bin.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Diagnostics;

using ValviVik.CribMaster.Data.Util;

using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Serialization;
using Csla.WORMapper;
using Csla.WORMapper.Util;

using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
		/// <summary>
		/// </summary>
		[Serializable]
		[DataObject(true)]
		public class PendingPrice : PersistBase<PendingPrice>, IObjectHelper, IComparable<PendingPrice>
		{		
            #region Fields
            /// <summary>
            /// Backing fields; the nullable ones allow empty columns, and each field name is a key
            /// in the indexer below.
            /// </summary>
            private int _pendingPriceID;
            private string _cribBin;
            private int? _quantity;
            private int? _consignment;
            private int? _priceType;
            private DateTime? _dateCreated;
            private string _employeeID;
            private decimal? _issuePrice;
            #endregion

            #region "Factory Methods"
			protected override void DataPortal_Create()
			{
				// Base initialization runs first so these defaults land on a fully created object;
				// both go through the property setters and so raise change notifications.
				base.DataPortal_Create();
				DateCreated = DateTimeHelper.CurrentTime;
                EmployeeID = EMPLOYEE.GetCurrentUserId();
			}
			#endregion
			#region Optional Add/Attach instance Methods
            /// <summary>
            /// Computes the number of bins in the STATION to which this pending price applies, taking into account the number in the primary bin plus the sum of the number in all secondary bins earlier in the list than this object.
            /// </summary>
            /// <returns>A number t.</returns>
            public int ComputeQuantity()
            {
                // The result stays 0 when the parent object is not a STATION.
                int quantity = 0;

                if (GetBaseObject() is STATION)
                {
                    STATION s = (GetBaseObject() as STATION);
                    quantity = s.BinQuantity.GetValueOrDefault(0);

                    // Walks the station's pending list in order, subtracting every quantity up to
                    // and including this entry. For example, with BinQuantity 10 and entries of 3,
                    // 4 and 5, the second entry gets 10-3-4 = 3 and the third gets 10-12 = -2,
                    // clamped to 0. If this entry is not in the list, all quantities are
                    // subtracted.
                    foreach (PendingPrice pp in s.PendingPriceList)
                    {
                        quantity -= pp.Quantity.GetValueOrDefault(0);
                        // Equals decides where the walk stops, so the result depends on this
                        // object's position in the list; null quantities count as 0.
                        if (pp.Equals(this))
                        {
                            break;
                        }
                    }

                    if (quantity < 0) quantity = 0; 
                }
                return quantity;
            }

            internal void ComputeNewAverageCost(Csla.WORMapper.TransactionContext context, int nDelta, decimal nUnitCost, bool bDeltaAppliedToBin)
            {
                // Only average-cost prices change; any other type leaves IssuePrice as it is.
                if ( IsPriceType(PriceTypes.AverageCost) )
                {
                    int nNewQuantity = ComputeQuantity();

                    // When the delta has already been added to the bin it is taken back out, so
                    // the helper gets the quantity before and after the change. For example, a
                    // computed 12 with delta 5 passes 7 and 12.
                    if (bDeltaAppliedToBin)
                        nNewQuantity = nNewQuantity - nDelta;

                    // A null issue price goes into the helper as 0, and the helper's result
                    // replaces IssuePrice through its setter.
                    IssuePrice = Util.AverageCostComputers.ComputeNewAverageCost(IssuePrice.GetValueOrDefault(0), nNewQuantity, nNewQuantity + nDelta, nUnitCost);
                }
            }

            public bool IsPriceType(PriceTypes type)
            {
                // A null PriceType compares as 0, so it matches whichever PriceTypes member has
                // value 0.
                return (short)type == (PriceType.HasValue ? (short)PriceType : (short)0);
            }
 
            public void ApplyPriceChange(STATION s)
            {
                // Removes this entry from the list of the station passed in before any bin values
                // are written.
                s.PendingPriceList.Remove(this);

                // Price settings meant for a secondary bin are written to its primary bin instead.
                STATION sToUse = s.IsBinType(STATION.BinTypes.Secondary) ? s.PrimaryBin : s;
                
                sToUse.Consignment = Consignment;


                // With an issue price, both the override price and the price type are copied, with
                // a null type becoming 0; without one, both are cleared on the bin.
                if (IssuePrice.HasValue)
                {
                    sToUse.OverrideIssuePrice = IssuePrice;
                    sToUse.PriceType = PriceType.HasValue ? (short) PriceType : (short)0;
                }
                else
                {
                    sToUse.OverrideIssuePrice = null;
                    sToUse.PriceType = null;                
                }

                //update RecoveryRate and ReplacementCost for RecoveryManaged bins
                if (sToUse.IsRecoveryManaged)
                    sToUse.CalcRecoveryManagedValues();
                
                EventLog.LogAnEvent("Scheduled price change applied to bin '{0}: Price={1}, Type={2}, Consignment={3}",
                             EventLogTypes.Information, "Price Change",
                             sToUse.CribBin, sToUse.CribBin, IssuePrice, PriceType, Consignment);
                
                // Only a primary bin reached through a secondary one is saved here, in the
                // transaction for this object's DatabaseKey; when the target is the station passed
                // in, this method saves nothing.
                if (s != sToUse)
                    sToUse.Update(Csla.WORMapper.TransactionContext.GetTransactionContext(DatabaseKey));
            }

            protected override void SetForeignKey(ReferentialIntegrityRule rule, Object key)
            {

                // For the CRIBBIN key only: if the parent is a secondary bin and this price's
                // CribBin already equals that bin's primary CribBin, the base assignment is
                // skipped so the price stays attached to the primary bin.
                if (String.Equals("CRIBBIN", rule.ForeignColumnName))
                {
                    STATION s = GetBaseObject() as STATION;

                    if (s != null && s.IsBinType(STATION.BinTypes.Secondary) && String.Equals(s.PrimaryCribBin, CribBin))
                        return;
                }

                base.SetForeignKey(rule, key);
            }
 
            protected override void AddBusinessRules()
            {
                base.AddBusinessRules();
                // IssuePrice must be at least 0 and Quantity at least 1, checked with the nullable
                // variant of the integer minimum rule.
                ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new Csla.Validation.CommonRules.IntegerMinValueRuleArgs("IssuePrice", 0));
                ValidationRules.AddRule(CustomRules.NullableIntegerMinValue<int>, new Csla.Validation.CommonRules.IntegerMinValueRuleArgs("Quantity", 1));
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets or sets the Pending Price ID.
            /// </summary>
            /// <value>The Pending Price ID.</value>
            /// <remarks>
			///    Column 'PendingPriceID' is the Primary Key
            ///
			/// 	This column is an Identity or AutoNumber column on the DBMS.
			/// 	The application does not provide the value for the PendingPriceID property, therefore 
			///		the value is handled as if the column is ReadOnly.
            /// </remarks>
            [ReadOnly(true)]
            [DataObjectField(true, true)]
			public int PendingPriceID
			{
				get { return _pendingPriceID; }
                internal set
				{
					if( _pendingPriceID != value )
					{
						OnPropertyChanging("PendingPriceID", _pendingPriceID, "_pendingPriceID");
						_pendingPriceID = value;
						OnPropertyChanged("PendingPriceID");
					}
				}
			}


			/// <summary>
			/// Maximum length = 25
			/// </summary>
			public string CribBin
			{
				get { return _cribBin; }
				set
				{
					if( _cribBin != value)
					{
						OnPropertyChanging("CribBin", _cribBin, "_cribBin");
						_cribBin = value;
						OnPropertyChanged("CribBin");
					}
				}
			}


			public int? Quantity
			{
				get { return _quantity; }
				set
				{
					if( _quantity != value)
					{
						OnPropertyChanging("Quantity", _quantity, "_quantity");
						_quantity = value;
						OnPropertyChanged("Quantity");
					}
				}
			}


			public int? Consignment
			{
				get { return _consignment; }
				set
				{
					if( _consignment != value)
					{
						OnPropertyChanging("Consignment", _consignment, "_consignment");
						_consignment = value;
						OnPropertyChanged("Consignment");
					}
				}
			}


			public int? PriceType
			{
				get { return _priceType; }
				set
				{
					if( _priceType != value)
					{
						OnPropertyChanging("PriceType", _priceType, "_priceType");
						_priceType = value;
						OnPropertyChanged("PriceType");
					}
				}
			}


			/// <summary>
			/// Maximum length = 23
			/// </summary>
            [ReadOnly(true)]
			public DateTime ? DateCreated
			{
				get { return _dateCreated; }
                internal set
				{
					// The null checks make a change from null to a value, or from a value to null,
					// count as a change; equal values raise nothing.
					if ((_dateCreated == null && value != null) || _dateCreated != null && ! _dateCreated.Equals(value))
					{
						OnPropertyChanging("DateCreated", _dateCreated, "_dateCreated");
                        _dateCreated = value;
						// Milliseconds are stripped from the stored field after assignment, so the
						// value read back can differ from the value set.
						Utilities.StripMilliseconds(ref _dateCreated);
						OnPropertyChanged("DateCreated");
					}
				}
			}


			/// <summary>
			/// Maximum length = 10
			/// </summary>
			public string EmployeeID
			{
				get { return _employeeID; }
				set
				{
					if( _employeeID != value)
					{
						OnPropertyChanging("EmployeeID", _employeeID, "_employeeID");
						_employeeID = value;
						OnPropertyChanged("EmployeeID");
					}
				}
			}


			public decimal? IssuePrice
			{
				get { return _issuePrice; }
				set
				{
					if( _issuePrice != value)
					{
						OnPropertyChanging("IssuePrice", _issuePrice, "_issuePrice");
						_issuePrice = value;
						OnPropertyChanged("IssuePrice");
					}
				}
			}
            #endregion Properties

			#region Constructors
	
			/// <summary>
			/// Protected parameterless constructor for framework creation; the public overload
			/// passes startTracking to the base class.
			/// </summary>
			protected PendingPrice()
			{
			}

			public PendingPrice(bool startTracking) : base (startTracking)
			{

			}	
			#endregion

            #region Primary Key
			public override object GetPrimaryKeyValue() 
			{
				return _pendingPriceID;
			}
            protected override System.String GetPrimaryKeyMember()
            {
                return "_pendingPriceID";
            }
			#endregion

			#region IObjectHelper Members
			object IObjectHelper.this[string memberName] 
			{
				get 
				{
					switch ( memberName )
					{

						case "_pendingPriceID":
							return _pendingPriceID;
						case "_cribBin":
							return _cribBin;
						case "_quantity":
							return _quantity;
						case "_consignment":
							return _consignment;
						case "_priceType":
							return _priceType;
						case "_dateCreated":
							return _dateCreated;
						case "_employeeID":
							return _employeeID;
						case "_issuePrice":
							return _issuePrice;
						default:
							throw new Exception( string.Format( "Mapping: IObjectHelper Get is missing member case {0}", memberName ) );
					}
				}
				set 
				{
					// While loading, null column values are ignored and the field keeps its
					// current value; a boxed value of another type makes its cast throw.
					if(value == null && IsLoading)
						return;
					switch ( memberName )
					{

						case "_pendingPriceID":
							_pendingPriceID = (int) value;
							break;
						case "_cribBin":
							_cribBin = (string) value;
							break;
						case "_quantity":
							_quantity = (int?) value;
							break;
						case "_consignment":
							_consignment = (int?) value;
							break;
						case "_priceType":
							_priceType = (int?) value;
							break;
						case "_dateCreated":
							_dateCreated = (DateTime ?) value;
							break;
						case "_employeeID":
							_employeeID = (string) value;
							break;
						case "_issuePrice":
							_issuePrice = (decimal?) value;
							break;
						default:
							throw new Exception( string.Format( "Mapping: IObjectHelper Set is missing member case {0}", memberName ) );
					}
				}
			}

			#endregion

			#region "IComparable"
            // This is here to sort a list of items by their ID when the list is loaded
            public int CompareTo(PendingPrice other)
            {
                // Sorts by identity key only; other must not be null.
                return (_pendingPriceID == other._pendingPriceID) ? 0 :
                    (_pendingPriceID > other._pendingPriceID ? 1 : -1);
            }
			#endregion
		}
	
}
