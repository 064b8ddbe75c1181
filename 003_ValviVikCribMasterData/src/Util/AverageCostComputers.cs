/*
 * Recomputes weighted average costs when a quantity change at a unit cost is applied to a bin, its
 * primary bin and the item. The shorter overloads take the item or primary bin from the bin and
 * call the main overload. That overload sets new bin issue prices, can pass the change on to
 * pending price changes, and for average-cost items saves dirty bins and then the item's new price
 * through the transaction context. Each per-object overload works out a previous quantity and
 * average, adds the delta and passes both to the plain formula overload.
 */
using System.Collections.Generic;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.Util
{
	public static class AverageCostComputers
	{
		public static void ComputeNewAverageCost(TransactionContext context, INVENTRY i, STATION s, STATION pPrimary, int nDelta, decimal nUnitCost)
		{
			// Pending price changes are not adjusted by this overload.
			ComputeNewAverageCost(context, i, s, pPrimary, nDelta, nUnitCost, false);
		}

		public static void ComputeNewAverageCost(TransactionContext context, INVENTRY i, STATION s, STATION pPrimary, int nDelta, decimal nUnitCost, bool bAdjustPP)
		{
			// With no bin, only the item step at the end runs.
			if(s != null)
			{
				PendingPrice pendingPrice;
				if(pPrimary != null)
				{
					if(pPrimary.IsPriceType(PriceTypes.AverageCost) || (i != null && i.IsPriceType(PriceTypes.AverageCost)))
						pPrimary.ResetPlantQuantity();
					// The primary bin is reset when either it or the item uses average cost, but
					// it only gets a new OverrideIssuePrice when it uses average cost itself.
					if(pPrimary.IsPriceType(PriceTypes.AverageCost))
						pPrimary.OverrideIssuePrice = ComputeNewAverageCost(pPrimary, nDelta, nUnitCost);
					// Pending prices are adjusted only when requested and the bin is recovery
					// managed; only the last pending change is passed the delta.
					if (bAdjustPP && pPrimary.IsRecoveryManaged)
					{
						pendingPrice = pPrimary.GetLastPendingPriceChange();
						if (pendingPrice != null)
							pendingPrice.ComputeNewAverageCost(context, nDelta, nUnitCost, false);
					}
				}

				// The requested bin gets the same treatment as the primary bin; a bin that is
				// its own primary is processed only once.
				if(!ReferenceEquals(s, pPrimary) && (s.IsPriceType(PriceTypes.AverageCost) || (i != null && i.IsPriceType(PriceTypes.AverageCost))))
				{
					s.ResetPlantQuantity();
				}
				if(!ReferenceEquals(s, pPrimary) && s.IsPriceType(PriceTypes.AverageCost))
				{
					s.OverrideIssuePrice = ComputeNewAverageCost(s, nDelta, nUnitCost);
				}
				if (bAdjustPP && !ReferenceEquals(s, pPrimary) && s.IsRecoveryManaged)
				{
					pendingPrice = s.GetLastPendingPriceChange();
					if (pendingPrice != null)
						pendingPrice.ComputeNewAverageCost(context, nDelta, nUnitCost, false);
				}
			}

			if(i != null && i.IsPriceType(PriceTypes.AverageCost))
			{
				// Bins are saved only for average-cost items; otherwise bins changed above stay
				// dirty for the caller to save.
				if (pPrimary != null && pPrimary.IsDirty)
				{
					pPrimary.Update(context);
				}
				if (s != null && s.IsDirty)
				{
					s.Update(context);
				}
				i.Price = ComputeNewAverageCost(i, nDelta, nUnitCost);
				i.Update(context);
			}
		}

		public static void ComputeNewAverageCost(TransactionContext context, STATION s, int nDelta, decimal nUnitCost)
		{
			//it will process the average cost no matter if the price type is per bin or not
			ComputeNewAverageCost(context, s.InventoryItem, s, s.PrimaryBin, nDelta, nUnitCost);
		}

		public static void ComputeNewAverageCost(TransactionContext context, INVENTRY i, STATION s, int nDelta, decimal nUnitCost)
		{
			ComputeNewAverageCost(context, i, s, s.PrimaryBin, nDelta, nUnitCost);
		}

		public static decimal ComputeNewAverageCost(INVENTRY r, int nDelta, decimal nUnitCost)
		{
			int nPrevQty = 0;
			decimal nNewAverage = 0;
			//PO Received, but not issue to Trans Pickup yet
			nPrevQty = STATION.Sum<int>("QUANTITY", "ITEM={0} AND NOT EXISTS (SELECT * FROM TRANSFERS INNER JOIN PODETAIL ON TRANSFERS.PODETAILID=PODETAIL.ID WHERE RECEIVED IS NULL AND TRACKINGCRIBBIN=STATION.CRIBBIN)", r.ItemNumber);
			int nPrevQtyPlusNew = nPrevQty + nDelta;
			// A null item price counts as 0.
			nNewAverage = ComputeNewAverageCost(r.Price ?? 0, nPrevQty, nPrevQtyPlusNew, nUnitCost);

			return nNewAverage;
		}

        public static decimal ComputeNewAverageCost(decimal nPrevAverage, int nPrevQuantity, int nNewQuantity, decimal nUnitCost)
		{
			decimal nCost = ((decimal)nPrevQuantity * nPrevAverage);
			decimal nNewAverage;

			// Example: 10 units at 5.00 plus 5 at 8.00 gives (5 × 8 + 50) / 15 = 6.00; when the
			// new quantity is 0 the average is 0, which avoids dividing by zero.
			if(nNewQuantity != 0)
			{
				decimal nTemp = ((nNewQuantity - nPrevQuantity) * nUnitCost) + nCost;
				nNewAverage = nTemp / nNewQuantity;
			}
			else
			{
				nNewAverage = 0;
			}

			return nNewAverage;
        }

        public static decimal ComputeNewAverageCost(STATION r, int nDelta, decimal nUnitCost)
		{
			int nPrevQty, nPrevQtyPlusNew;
			// A primary bin counts its own quantity plus every bin that names it as primary; other
			// bins use their own quantity, with null as 0.
			if(r.IsBinType(STATION.BinTypes.Primary))
			{
				nPrevQty = STATION.Sum<int>("QUANTITY", "CRIBBIN = {0} OR PRIMARYCRIBBIN = {1}", r.CribBin, r.CribBin);
				nPrevQtyPlusNew = nPrevQty + nDelta;
			}
			else
			{
				nPrevQty = r.Quantity.GetValueOrDefault(0);
				nPrevQtyPlusNew = nPrevQty + nDelta;
			}
			// A null OverrideIssuePrice counts as a previous average of 0.
			return ComputeNewAverageCost(r.OverrideIssuePrice.GetValueOrDefault(0), nPrevQty, nPrevQtyPlusNew, nUnitCost);
		}
    }
}
