using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Principal;
using System.Security.Permissions;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
	public partial class STATION
	{
		#region Promote To Primary Bin

		internal void PromoteToPrimaryCribBin(TransactionContext transaction)
		{
			WORMapperEditableRootList<STATION> binCollection
				= STATION.GetEditableRootList(
					"(ITEM={0} AND CRIBBIN <> {1}) AND ((BINTYPE IN ({2}, {3}) AND CRIB={4}) OR (PRIMARYCRIBBIN IN (SELECT CRIBBIN FROM STATION WHERE ITEM ={5} AND CRIB={6})))",
					string.Empty,
					new object[] { Item, CribBin, 3, 2, this.Crib, Item, this.Crib });
		
			// Lets start with adding existing non primary bins to our
			// list parameters, then primary bins.

			OrderingParameters parms = new OrderingParameters(this);

            int consAltVendorNo = 0;   // [a0q]
			
			// add non-primary bins to list params, 
			// delete pending price records
			// and update database
			foreach(STATION bin in binCollection)
			{
				// Non-primary bins are demoted before primary ones, so their ordering settings are
				// added to parms first.
				if (!bin.IsBinType(STATION.BinTypes.Primary))
					this.DemoteBin(transaction, bin, parms);
			}			

			// add primary bins to list params, 
			// delete pending price records
			// and update database
			foreach(STATION bin in binCollection)
			{
				if (bin.IsBinType(STATION.BinTypes.Primary))
				{
				    // [a0q]
				    if (consAltVendorNo == 0 && bin.OvrAltVendorNo.GetValueOrDefault() != 0 && bin.Crib == this.Crib)
				        consAltVendorNo = bin.OvrAltVendorNo.Value;
					this.DemoteBin(transaction, bin, parms);
				}
			}

			// copy ordering params to row being promoted
			parms.CopyTo(this);

			// Set row to promote ordering parms, broken rule and vendor
			this.PrimaryCribBin = null;
			if (consAltVendorNo != 0)  // [a0q]
			    this.OvrAltVendorNo = consAltVendorNo;  // [a0q]
			else  // [a0q]
			    this.SetDefaultVendor();
			
			this.Update(transaction);
			// The promotion warning is cleared only after the update succeeds; an exception above
			// leaves it in place.
			BrokenRulesAnalyzer.RemoveBrokenRule(BrokenRulesCollection, "WarnPrimaryCribBinPromotion");
} // PromoteToPrimaryCribBin()
		#endregion Promote To Primary Bin
        #region Transfer Usage

        /// <summary>
        /// This transfers the usage from one bin to another.
        /// So when you combine a consignment and non consignment bin
        /// it will add the usage from the non consignment bin into the
        /// consignment bin so you don't lose the usage.
        /// </summary>
        /// <param name="ToCribBin">The bin that this bin is going to be melded with
        /// <param name="bUpdate">Decides if the usage is to be updated or not
        /// when false update doesn't occur
        /// <returns>whether this was successful
        public bool TransferUsage(TransactionContext transaction, string ToCribBin, bool bUpdate)
        {
            STATION from = this;

            // retrieve the from bins info
            StationHistory fromStationHistory = StationHistory.Get(CribBin);

            // retrieve the to stations info
            STATION to = Get(ToCribBin);

            // if the to bin wasn't found throw an exception.
            if (to == null)
            {
                string strMessage = string.Format(Csla.WORMapper.Properties.Resources.IDS_MSG_VALUEFORTABLEDOESNOTEXIST, "STATION", ToCribBin);
                throw new ArgumentException(strMessage);
            }
            // The target history is created only when the source has history, so a missing target
            // history stays null and is not saved otherwise.
            StationHistory toStationHistory = StationHistory.Get(ToCribBin);

            // ck if to bin doesnt have station history and if not possible create one
            if (fromStationHistory != null)
            {
                if (toStationHistory == null)
                {
                    toStationHistory = StationHistory.Create();
                    toStationHistory.CribBin = to.CribBin;
                }

                // TRANSFER EACH PREVIOUS USAGE FROM THE FROM BIN TO THE TO BIN
                for (int i = 1; i <= 24; i++)
                {
                    string propName = "Prev" + i.ToString();
                    int? fromStationHistoryUsageData = (int?)fromStationHistory.GetPropertyValue(propName);

                    // if usage data for the prev was there get the to bins history                        
                    if (fromStationHistoryUsageData.HasValue)
                    {
                        int? toStationHistoryUsageData = (int?)toStationHistory.GetPropertyValue(propName);

                        // now set the to bins history with the data value and the from bins information
                        ReflectHelper.SetPropertyValue(
                            toStationHistory,
                            propName,
                            fromStationHistoryUsageData.Value + (toStationHistoryUsageData.HasValue ? toStationHistoryUsageData.GetValueOrDefault() : 0));
                    }                                           

                    // only clear out previous usage data if they specified to do so
                    if (bUpdate)
                        ReflectHelper.SetPropertyValue(fromStationHistory, propName, null);
                }
            }

            // base on if the to bin doesnt have usage this month do something
            if (!to.UsageThisMonth.HasValue
                && from.UsageThisMonth.HasValue)
            {
                // transfer our usage from the from bin into the to bins usage this month
                to.UsageThisMonth = from.UsageThisMonth;
            }
            else
            {
                // Reached when the target already has usage, or both are null; null plus 0 stays
                // null.
                to.UsageThisMonth = to.UsageThisMonth + (from.UsageThisMonth.HasValue ? from.UsageThisMonth.Value : 0);
            }

            // if specified then update the from bin.
            if (bUpdate)
            {
                // clear out from bins usage
                from.UsageThisMonth = null;

                // update the from record
                from.Update(transaction);
                if (fromStationHistory != null)
                    fromStationHistory.Update(transaction);
            }

            // update the to record
            to.Update(transaction);
            if (toStationHistory != null)
                toStationHistory.Update(transaction);

            // Start delayed updater for current bin so that order need is properly computed.
           to.DelayedUpdateBin(DelayedUpdateFlags.ComputeOrderNeed);

            // return success.
            return true;
        }

        #endregion Transfer Usage

        #region Single Unit Recovery Management & Consignment Options

        private void EnableRecoveryManagement(TransactionContext transaction, bool bEnable)
		{
			if (bEnable)
			{
				// Only a consignment bin with a positive bin quantity is handled
				if (BinQuantity > 0 && BinQuantity != null && IsConsignment)
				{
					BurnQuantity = BinQuantity;

					// Only the first pending price is considered; a second one is never checked.
					PendingPrice p = ( PendingPriceList.Count > 0 ? PendingPriceList[0] : null );

					if (p == null) 
					{
						p = PendingPriceList.AddNew();
						InitializePendingPrice(p);

						p.Consignment = 1;
                        if (PriceType != null)
                        {
                            p.PriceType = ( PriceType == null ? (int?)null : (int?)PriceType );
						    if (IsPriceType(PriceTypes.AverageCost))
						    {
							    p.IssuePrice = 0;
						    }
						    else
						    {
							    p.IssuePrice = this.OverrideIssuePrice;
						    }
                        }
					}
					else
					{
						// A duplicate request is allowed.
						// Don't allow change in recovery management status with pending price change.
						// This is a business rule.
						if (p.Quantity != BinQuantity
							|| p.Consignment != 1)
						{
							throw new InvalidOperationException(Properties.Resource.IDS_RECOVERYMANAGEMENTCANNOTBECHANGEDWHILESCHEDULEDPRICECHANGEISPENDING);
						}
					}
					
					// The burn transaction is priced at IssuePrice before OverrideIssuePrice is
					// set to it, e.g. 4 units at 2.50 cost 10.
					TRANS t = TRANS.Create(this, "TOBRN");
					t.Quantity = BurnQuantity;
					t.Cost = t.Quantity * this.IssuePrice;
					t.Update(transaction);

					OverrideIssuePrice = IssuePrice;
				}
				
				// Recovery values are recalculated and saved even when no burn occurred.
				this.CalcRecoveryManagedValues();
				Update(transaction);
			}
			else
			{
				if (BurnQuantity > 0
					&& BurnQuantity != null
					&& IsConsignment )
				{
					TRANS t = TRANS.Create(this, "TOBRN");
					// Disabling posts a negative burn of the same quantity, reversing the enable
					// transaction's quantity and cost.
					t.Quantity = -BurnQuantity;
					t.Cost = t.Quantity * this.IssuePrice;
					t.Update(transaction);

					PendingPrice p = ( PendingPriceList.Count > 0 ? PendingPriceList[0] : null );
					if (p != null)
					{
						// A pending price for a quantity larger than the burn blocks disabling;
						// otherwise its price is restored as the override and it is removed.
						if (p.Quantity.GetValueOrDefault() <= BurnQuantity)
						{
							// Should clear the pending price
							PendingPriceList.Remove(p);
							OverrideIssuePrice = p.IssuePrice;
						}
						else
						{
							throw new InvalidOperationException(Properties.Resource.IDS_RECOVERYMANAGEMENTCANNOTBECHANGEDWHILESCHEDULEDPRICECHANGEISPENDING);
						}
					}
					
					BurnQuantity = 0;
				}

				this.CalcRecoveryManagedValues();
				Update(transaction);
			}

			// The notification is cleared on both paths once the update has succeeded.
			BrokenRulesAnalyzer.RemoveBrokenRule(this.BrokenRulesCollection, "ConsignmentOptionChangeNotification");
		}
		#endregion Single Unit Recovery Management & Consignment Options

		#region Regenerate FIFO History

		public void RegenerateFIFOHistory()
		{
			BINFIFO childBinFifoData = null;
			
			// A null or non-positive bin quantity leaves the FIFO list empty, since it is cleared
			// first.
			int qtyRemaining = ( BinQuantity != null ? BinQuantity.GetValueOrDefault() : 0 );
			decimal newFIFOCost = 0;
			DateTime newFIFOTransDate = DateTimeHelper.Now;

			this.BinFIFOList.Clear();
			if (qtyRemaining > 0)
			{
				WORMapperReadOnlyListBase<TRANS> trans = TRANS.GetReadOnlyList(
					"CRIBBIN={0} AND ITEM={1} AND TYPEDESCRIPTION IN ('RECVE', 'ADJUS', 'COUNT', 'TRIN', 'TRIX')",
					"TRANSDATE DESC", 
					new object[] { this.CribBin, this.Item });

				// Transactions are walked newest first, so the layers cover the most recent
				// inbound stock until the bin quantity is used up; e.g. bin 10 with receipts of 6
				// then 8 (newest first) gives layers 6 and 4.
				foreach (TRANS tran in trans)
				{
					if (qtyRemaining <= 0)
						break;

					int qty = 0;

					if (tran.TypeDescription == "RECVE")
					{
						if (tran.Quantity > 0 && tran.Quantity != null)
							qty = (int)tran.Quantity;
					}
					else if (tran.TypeDescription == "ADJUS"
						     || tran.TypeDescription == "COUNT" 
						     || tran.TypeDescription == "TRIN"  
						     || tran.TypeDescription == "TRIX")
					{
						// For adjustments, counts and transfers only negative quantities become
						// layers, taken as their absolute value; positive ones are skipped.
						if (tran.Quantity < 0 && tran.Quantity != null)
							qty = (int)-tran.Quantity;
					}

					if (qty > 0)
					{
						decimal tranCost = (tran.Cost != null ? tran.Cost.GetValueOrDefault() : 0);
						int tranQty = (tran.Quantity != null ? tran.Quantity.GetValueOrDefault() : 0);
						// Cost is divided by the signed transaction quantity, so a negative
						// adjustment gives a negative quotient that is flipped below; e.g. cost
						// -30 over quantity -6 gives unit cost 5. A zero quantity never reaches
						// here because qty must be positive.
						decimal unitCost = tranCost / tranQty;
						if (unitCost < 0)
						    unitCost = -unitCost;
						//If quantity remaining has the same value as
						//the bin quantity, that would mean that the first batch
						//in FIFO is the latest transaction
						//The new fifo cost would be unit cost
						if (qtyRemaining == BinQuantity)
						{
							newFIFOCost = unitCost;
							newFIFOTransDate = (DateTime)tran.Transdate;
						}

						if (qty >= qtyRemaining)
						{
							qty = qtyRemaining;
							qtyRemaining = 0;
						}
						else
							qtyRemaining -= qty;

						childBinFifoData = BINFIFO.CreateChild();

						childBinFifoData.BinFIFOCribBin = tran.CribBin;
						childBinFifoData.BinFIFOType = (int)BINFIFO.BinFifoTypes.In;
						childBinFifoData.BinFIFOQuantity = qty;
						childBinFifoData.BinFIFODate = (DateTime)tran.Transdate;
						childBinFifoData.BinFIFOStatus = (int)BINFIFO.BinFifoStatuses.Current;
						childBinFifoData.BinFIFOCost = unitCost;
						childBinFifoData.BinFIFOTransNo = tran.Transnumber;

						this.BinFIFOList.Add(childBinFifoData);
					}
				}

				// Any quantity not explained by history becomes one extra layer with no
				// transaction number, dated and costed from the newest transaction found, or at
				// BaseCost and the current time when none qualified.
				if (qtyRemaining > 0)
				{
					//if qty remaining is same as bin quantity then the latest transaction was not located 
					//and it would not be important to calculate the latest cost from transaction cost/qty
					//since there are still remaining uncosted accounted for space in the bin
					//we should just use the bin cost
					if (qtyRemaining == BinQuantity)
					{
						newFIFOCost = BaseCost;
					}
					childBinFifoData = BINFIFO.CreateChild();
					childBinFifoData.BinFIFOCribBin = this.CribBin;
					childBinFifoData.BinFIFOType = (int)BINFIFO.BinFifoTypes.In;
					childBinFifoData.BinFIFOQuantity = qtyRemaining;
					childBinFifoData.BinFIFODate = newFIFOTransDate;
					childBinFifoData.BinFIFOStatus = (int)BINFIFO.BinFifoStatuses.Current;
					childBinFifoData.BinFIFOCost = newFIFOCost;

					this.BinFIFOList.Add(childBinFifoData);
				}
			}
		}


		#endregion Regenerate FIFO History

		#region Promote To Primary Bin Helper Functions

		/// <summary>
		/// Supporting subroutine of STATION.PromoteToPrimaryCribBin
		/// Note: Consignment bins are only bins that are going
		/// to be demoted and promoted and updated with this function!
		/// </summary>
		/// <param name="bin">The bin being demoted and promoted</param>
		/// <param name="parms">Contains the orderings parameters</param>
		private void DemoteBin(TransactionContext transaction, STATION bin, OrderingParameters parms)
		{
			// Secondary is one of the bin types the promotion query selects, so a demoted bin is
			// picked up again by a later promotion in the same crib.
			bin.BinType = (byte)BinTypes.Secondary; // clear the binType and set to alternate
			bin.PrimaryCribBin = CribBin; // clear primary and set to promoted

			// Clear the Vendor
			bin.StockFromCribBin = null;
			bin.OvrAltVendorNo = null;

			// Copy ordering parms
			parms.AddFrom(bin);

			// Settings are copied into parms before being cleared, so this order cannot be swapped
			// without losing them.
			OrderingParameters.ClearOrderingParameters(bin);
			
			// Pending price rows of the demoted bin are removed directly by SQL inside the same
			// transaction.
			transaction.ExecuteCommand("DELETE FROM PENDINGPRICE WHERE CRIBBIN={0}", bin.CribBin);

			//UPDATE RECORD
			bin.Update(transaction);
			bin.DelayedUpdateBin(DelayedUpdateFlags.ComputeOrderNeed);
}
		#endregion Promote To Primary Bin Helper Functions

	    public bool ComputeOrderNeedFlag
	    {
            get
            {
                return _computeOrderNeedFlag;
            }
            set
            {
                _computeOrderNeedFlag = value;
                // Setting false changes the field without raising a property change, so it alone
                // does not mark the object changed.
                if (value) 
                    PropertyHasChanged("ComputeOrderNeedFlag");
            }
	    }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
	    public int? QuantityForOrderCheck
	    {
	        get
	        {
	            // The check quantity is computed lazily on first read and cached while it has a
	            // value.
	            if (!_quantityCalcedForOrderCheck.HasValue)
                    ComputeOrderNeed();
	            return _quantityCalcedForOrderCheck;
            }
	    }

        #region Compute Order Need

        public void ComputeOrderNeed()
        {
            // Passes null to the overload; its meaning is defined there.
            ComputeOrderNeed(null);
        }

        #endregion
	} // STATION

} // ValviVik.CribMaster.Data
