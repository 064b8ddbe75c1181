/*
 * Recalculates a bin's reorder figures (safety stock, order point, order quantity, excess floor
 * and excess) and then brings its automatic pending orders in line with the result.
 * ComputeOrderNeed returns early for temporary bins, for secondary bins that name a primary, and
 * for bins without an item. Otherwise it reads purchasing settings from GlobalSettingsCache, sums
 * open transfers and reservations, and gets the vendor, cost and case size from CheckInventory. It
 * then clips the order by vendor minimums, price breaks, case size, months of supply and bin
 * capacity before it adds to, adjusts or trims the pending order list. A non-null StringBuilder
 * receives a text trace of the inputs.
 */
using System;
using System.Text;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.WORMapper.Validation;
using Wilson.ORMapper;

using ValviVik.CribMaster.Data.Properties;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Represents the crib bins that are available for use.
	/// </summary>
	/// <remarks>
	/// Bins inherit a majority of their columns from the <c>Station</c> table.  However, in addition to this, bins also contain a <see cref="CribObject"/>
	/// (a reference to which <see cref="Crib"/> the bin belongs to), a list of associated <see cref="PendingOrderList">Pending Orders</see>, and optionally a list of 
	/// <see cref="AltVendorList">Alternate Vendors</see> & a <see cref="RFIDAssignment"/>
	/// </remarks>
	public partial class STATION : PersistBase<STATION>, ISupportCustomFields, ICribContext, Wilson.ORMapper.IObjectSetKey, IAcceptRfidAssignment, IPrimaryDescription, ICheckDeleteConstraint, IActiveRecord, ISiteIDContext, ILinkedFiles
	{
		/// <summary>
		/// Calculates the item order needs.
		/// </summary>
		/// <param name="strOut">The string out.</param>
		/// <returns></returns>
		/// <remarks>
		/// given the itemnumber and the cribnum this procedure determines what should be ordered from the crib number when
		/// it gets low. It computes the safetystock, orderpoint, EOQ and ExcessFloor as well as the SuggestQuantity
		/// in addition it looks at pending.
		/// </remarks>
		public void ComputeOrderNeed(StringBuilder strOut)
		{
			// Every property assignment below, and every early return, happens inside this
			// RuleSuspender scope, which is disposed on every exit path.
			using (RuleSuspender suspend = new RuleSuspender())
			{
				// The builder is emptied so it holds only this call's trace. A null builder means
				// no trace is wanted, and every append below is guarded for that.
				if (strOut != null)
					strOut.Remove(0, strOut.Length);

				// The timestamp is set before any early return, so temporary, secondary and
				// item-less bins also record that they were recalculated.
				DateLastRecalculated = DateTimeHelper.CurrentTime;

				// A null BinType is read as 0, so an untyped bin takes whichever BinTypes member
				// has value 0.
				BinTypes binType = (BinTypes)(BinType ?? 0);

				// Temporary bins keep their stored order figures; only the timestamp and the
				// message change.
				if (binType == BinTypes.Temporary)
				{
					// no calcs for Temp bins
					if (strOut != null)
						strOut.Append(Resource.IDS_THISISATEMPORARYBIN);
					return;
				}

				// A secondary bin takes this path only when it names a primary. A secondary bin
				// with an empty PrimaryCribBin falls through and is sized like any other bin.
				if (binType == BinTypes.Secondary && !string.IsNullOrEmpty(PrimaryCribBin))
				{
					// The comparison ignores case. A bin that names itself as its own primary does
					// not queue a recalculation of itself. Otherwise the primary is queued with
					// the ComputeOrderNeed flag, because the primary's sums include this bin's
					// quantity, transfers and capacity.
					if (string.Compare(CribBin, PrimaryCribBin, true) != 0)
					{
						MarkProcessingNeededFunctions.DelayedUpdateBin(PrimaryCribBin, 0, DelayedUpdateFlags.ComputeOrderNeed);	// make primary bin recalc itself
					}
					// A secondary bin never orders on its own account; its need is folded into the
					// primary's pooled figures.
					OrderNowQuantity = 0;

					// no longer a primary bin, remove auto orders
					if (!string.IsNullOrEmpty(CribBin))
					{
						// Only Auto and OffSiteAvailable pendings are removed here. Manual and
						// other pending types stay on the list.
						RemovePendingOrders(delegate(PendingOrder po)
						{
							return po.IsPendingOrderType(PendingOrderType.Types.Auto)
								|| po.IsPendingOrderType(PendingOrderType.Types.OffSiteAvailable);
						});
					}

					if (strOut != null)
						strOut.Append("This is a Secondary Bin");
					return;
				}

				// With no item there is nothing to size, so the method stops; Auto and Rework
				// pendings are dropped when the bin has a CribBin key.
				if (string.IsNullOrEmpty(this.Item) || this.InventoryItem == null)
				{
					if (!string.IsNullOrEmpty(CribBin))
					{
						RemovePendingOrders(delegate(PendingOrder po)
						{
							// This filter compares the raw Type against Auto and Rework. The
							// secondary-bin branch instead uses IsPendingOrderType and removes
							// OffSiteAvailable, not Rework.
							return po.Type == (int)PendingOrderType.Types.Auto || po.Type == (int)PendingOrderType.Types.Rework;
						});
					}
					if (strOut != null)
						strOut.Append("This Bin has no Item Number");
					return;
				}

				// if we get here, we should have a bin with an item assigned to it
				int iMaxMonthsSupply = GlobalSettingsCache.Get("Purchasing", "MaxMonthsSupply", 12);
				// With AddShortFall on, the amount by which stock plus incoming sits below the
				// order point is added to the economic order quantity.
				bool fAddShortFall = GlobalSettingsCache.Get("Purchasing", "AddShortFall", 0) != 0;
				// TransferSurplus lets a crib-level or item-level stock-from-crib switch lead time
				// and order cost to the transfer settings below.
				bool fTransferSurplus = GlobalSettingsCache.Get("Purchasing", "TransferSurplus", 0) != 0;
				// Selects the safety stock variant in the switch further down; any value other
				// than 1 or 2 uses the default formula.
				int iSafetyStockFormula = GlobalSettingsCache.Get("Purchasing", "SafetyStockFormula", 0);
				int iAutoTransferCaseSize = GlobalSettingsCache.Get("Purchasing", "AutoTransferCaseSize", 0);
				int iAutoDeleteSysTransfers = GlobalSettingsCache.Get("Purchasing", "AutoDeleteSysTransfers", 0);
				// One day is added to MoreLeadDays and the result is clamped at zero. The default
				// 0 gives 1; a setting of -5 gives 0. This value only widens the reservation
				// lookahead windows.
				int iMoreLeadDays = Math.Max(0, 1 + GlobalSettingsCache.Get("Purchasing", "MoreLeadDays", 0));	// always a day more lead time

				// Decides which reservation query also gets the Default flag. Value 1 adds it to
				// ReservationAddQty and value 2 to ReservationMinQty; any other value adds it to
				// neither.
				int iReservationOrderOption = GlobalSettingsCache.Get("Purchasing", "DefaultReservationOrderOption", 1);
				// Transfer sums count only rows whose site is null, 0 or this site.
				int iCurrentSite = SiteProfile.GetCurrentSiteNo();

				// Accumulates quantity that must be covered on top of the order point: open
				// outbound transfers plus ReservationAddQty.
				int iAdditionalNeeds = 0;	// transfers out plus reserved quantity (see later)

				#region Transfers Out

				// what transfers may be out on order
				if (binType != BinTypes.Primary) 
				{
					// A non-primary bin counts only its own open outbound transfers, where a null
					// or 0 TransferStatus means open. The primary branch also pulls in every bin
					// whose PrimaryCribBin is this bin.
					TransfersOut = Transfers.Sum<int>("Quantity",
						"CribBinFrom = {0}" + 
						" AND (FromSiteNo = 0 OR FromSiteNo IS NULL OR FromSiteNo = {1})" +
						" AND (TransferStatus IS NULL OR TransferStatus=0)",
						this.CribBin, iCurrentSite);
				}
				else
				{
					// include the transfers out of the secondary bins
					TransfersOut = Transfers.Sum<int>("Quantity",
						"(CribBinFrom = {0} OR CribBinFrom IN(Select CribBin FROM Station WHERE Station.PrimaryCribBin = {1}))" +
						" AND (FromSiteNo = 0 OR FromSiteNo IS NULL OR FromSiteNo = {2})" +
						" AND (TransferStatus IS NULL OR TransferStatus=0)",
						CribBin, CribBin, iCurrentSite);
				}

				// A null TransfersOut adds nothing to the additional needs.
				if (TransfersOut != null)
					iAdditionalNeeds += (int)TransfersOut;

				#endregion

				#region Reservation Needed

				// A nonzero precalculated value replaces the query. A precalculated zero is
				// indistinguishable from "not precalculated", so it falls through to the query.
				if (_precalcedReservationAddQty != 0)
				{
					// optimization for Central Stocking Surplus bins (requires reservation query to run in ExpandBinToCentralStockingList)
					ReservationAddQty = _precalcedReservationAddQty;
				}
				else
				{
					// The lookahead passed here is 0 days when ReservationsUseLeadTime is 0.
					// Otherwise it is the override lead time, or the stored AvgLeadTime, plus
					// iMoreLeadDays; for example AvgLeadTime 10 with MoreLeadDays 0 gives 11.
					// AvgLeadTime is read before the lead time code below may overwrite it.
					ReservationAddQty = Reservation.GetOpenQuantity(CribBin,
						GlobalSettingsCache.Get("Purchasing", "OrderForOpenReservations", 0) != 0,
						BinType != null && BinType == (int)BinTypes.Primary,
						GlobalSettingsCache.Get("Purchasing", "ReservationsUseLeadTime", 1) == 0 ? 0 :
							(OverrideAvgLeadTime != null ? (int)OverrideAvgLeadTime : (AvgLeadTime ?? 0)) + iMoreLeadDays,
						Reservation.OrderOptionFlags.Additional |
							(iReservationOrderOption == 1 ? Reservation.OrderOptionFlags.Default : (Reservation.OrderOptionFlags)0));
				}

				#endregion

				#region Transfers In

				// Incoming transfers are summed without a TransferStatus filter. A primary bin
				// also counts transfers into its secondary bins.
				if (IsBinType(BinTypes.Primary))
				{
					TransfersIn = Transfers.Sum<int>("Quantity",
						"(CribBinTo = {0} OR CribBinTo IN(Select CribBin FROM Station WHERE Station.PrimaryCribBin = {1} ))" + 
						" AND (ToSiteNo = 0 OR ToSiteNo IS NULL OR ToSiteNo = {2})",
						CribBin, CribBin, iCurrentSite);
				}
				else
				{
					TransfersIn = Transfers.Sum<int>("Quantity",
						"CribBinTo = {0}" +
						" AND (ToSiteNo = 0 OR ToSiteNo IS NULL OR ToSiteNo = {1})",
						CribBin, iCurrentSite);
				}

				#endregion

				#region Get Cost

				// Starting at 0.1 keeps the carrying-cost denominator nonzero. CheckInventory may
				// replace the value through its ref parameter.
				decimal amtCost = (decimal).1;		// to avoid divide by 0
				int iCaseSize = 0;
				// Resolves to 0 when the bin has no crib object or the crib has no ordering type.
				int crOrderType = this.CribObject != null && this.CribObject.CribOrderType != null ? (int)this.CribObject.CribOrderType : 0;

				STATION otherBin = null;            // save the reworked bin if it exists (reused later)
				AltVendor vend = null;				// used much later
				bool fCheckMin = false;

				// CheckInventory fills in the vendor, unit cost and case size by ref. Its last
				// argument is true when the bin is stocked from another bin.
				fCheckMin = CheckInventory(ref vend, ref amtCost, ref iCaseSize,
					!string.IsNullOrEmpty(StockFromCribBin));

				#endregion

				#region Calc ToOrder

				// determine carrying cost as a percent monthly
				String strValue = GlobalSettingsCache.Get("Purchasing", "CarryCost", ".25");
				// double.TryParse sets its out value to 0 on failure. A non-numeric CarryCost
				// setting therefore yields 0, not 0.25, which sends the order quantity to the
				// non-EOQ formula.
				double dCarryCostPrcnt = 0.25;
				double.TryParse(strValue, out dCarryCostPrcnt);

				// Items with a nonzero CriticalItemOption take their ratio from
				// SafetyStockCritical instead of SafetyStock.
				if (!InventoryItem.CriticalItemOption.HasValue || InventoryItem.CriticalItemOption.Value == 0)
					strValue = GlobalSettingsCache.Get("Purchasing", "SafetyStock", ".70");
				else
					strValue = GlobalSettingsCache.Get("Purchasing", "SafetyStockCritical", ".70");

				// As with carrying cost, an unparseable ratio becomes 0 and produces zero computed
				// safety stock.
				double dSsRatio = 0.70;
				double.TryParse(strValue, out dSsRatio);

				// autoRework covers reworkable items with no ReworkedItemNumber. These items are
				// sized by PendingRework rather than by usage further down.
				bool reworkable = this.InventoryItem.IsItemType(ItemTypes.Reworkable);
				bool autoRework = reworkable && String.IsNullOrEmpty(this.InventoryItem.ReworkedItemNumber);

				// When the item has a reworked counterpart and IncludeReworked is set, otherBin is
				// the first bin in this crib that holds the reworked item. Its stock and orders
				// are pooled into this bin's figures below.
				if (reworkable && !string.IsNullOrEmpty(InventoryItem.ReworkedItemNumber) && (InventoryItem.IncludeReworked ?? 0) != 0)
				{
					otherBin = GetFirst("Item = {0} AND Crib = {1}", string.Empty,
										 InventoryItem.ReworkedItemNumber, Crib);
				}

				// compute this value based on what the ad-hoc usage is
				int iMosInUsage = 0;
				// ComputeAverageMonthlyUsage returns usage per month and reports in iMosInUsage
				// how many months were available. An override of 0 or more replaces the usage,
				// truncated to an integer; null or a negative override keeps the computed value.
				double iMoUsage = ComputeAverageMonthlyUsage(ref iMosInUsage);
				if (OverrideMonthlyUsage != null && OverrideMonthlyUsage > -1)
					iMoUsage = (int)OverrideMonthlyUsage;

				// get the lead time, default to 7 days
				// stocked from another bin or crib uses the transfer lead time, otherwise the ordering lead time
				double dLeadTime;
				// The transfer branch applies when the bin is stocked from another bin, or when
				// TransferSurplus is on and either the crib has a stock-from crib or the item's
				// stock-from crib is a different crib.
				if (!string.IsNullOrEmpty(StockFromCribBin)
							|| (fTransferSurplus
								&& ((CribObject != null && CribObject.CribStockFromCrib != null)
									|| (InventoryItem.ItemStockFromCrib != null && InventoryItem.ItemStockFromCrib != Crib))))
				{
					strValue = GlobalSettingsCache.Get("Purchasing", "CostOfTransfer", "2.50");
					// Lead time settings are in days. Dividing by 30 turns them into months so
					// they match monthly usage; for example 3 days gives 0.1 months. The stored
					// average and maximum are overwritten with the transfer lead time in days.
					dLeadTime = GlobalSettingsCache.Get("Purchasing", "LeadTimeTransfer", 3);
					dLeadTime /= (double)30;
					AvgLeadTime = (int)(GlobalSettingsCache.Get("Purchasing", "LeadTimeTransfer", 3));
					MaxLeadTime = (int)(GlobalSettingsCache.Get("Purchasing", "LeadTimeTransfer", 3));
				}
				else
				{
					strValue = GlobalSettingsCache.Get("Purchasing", "CostOfOrder", "2.00");
					dLeadTime = GlobalSettingsCache.Get("Purchasing", "LeadTime", 7);
					// A stored AvgLeadTime wins over the setting, with a floor of one day (1/30
					// month); a stored 0 becomes 1/30. MaxLeadTime is not changed on this path.
					if (AvgLeadTime != null)
					{
						dLeadTime = (double)AvgLeadTime / (double)30;
						if (dLeadTime < 1 / (double)30)
							dLeadTime = 1 / (double)30;
					}
					else
					{
						// Only when no average is stored are both the average and the maximum
						// seeded from the LeadTime setting.
						dLeadTime /= (double)30;
						AvgLeadTime = (int)(GlobalSettingsCache.Get("Purchasing", "LeadTime", 7));
						MaxLeadTime = (int)(GlobalSettingsCache.Get("Purchasing", "LeadTime", 7));
					}
				}
				// Parses whichever cost string the branch above chose, transfer or order. An
				// unparseable string gives 0.
				double dOrderCost = 2;
				double.TryParse(strValue, out dOrderCost);

				// An override of 0 or more replaces the lead time the formulas use. The stored
				// AvgLeadTime written above keeps its own value.
				if (OverrideAvgLeadTime != null && OverrideAvgLeadTime > -1)
				{
					dLeadTime = (double)OverrideAvgLeadTime / (double)30;
				}

				// get lead time to use for the ReservationMinQty
				if (_precalcedReservationMinnQty != 0)
				{
					// optimization for Central Stocking Surplus bins (requires reservation query to run in ExpandBinToCentralStockingList)
					ReservationMinQty = _precalcedReservationMinnQty;
				}
				else
				{
					// This second query uses the Minimum flag. Its lookahead reads AvgLeadTime
					// after the lead time code above, so it can differ from the first query's
					// window when that code seeded AvgLeadTime.
					ReservationMinQty = Reservation.GetOpenQuantity(CribBin,
						GlobalSettingsCache.Get("Purchasing", "OrderForOpenReservations", 0) != 0,
						BinType != null && BinType == (int)BinTypes.Primary,
						GlobalSettingsCache.Get("Purchasing", "ReservationsUseLeadTime", 1) == 0 ? 0 :
							(OverrideAvgLeadTime != null ? (int)OverrideAvgLeadTime : (AvgLeadTime ?? 0)) + iMoreLeadDays,
						Reservation.OrderOptionFlags.Minimum |
							(iReservationOrderOption == 2 ? Reservation.OrderOptionFlags.Default : (Reservation.OrderOptionFlags)0));
				}

				// Reservations gathered with the Minimum flag act as a floor on stock.
				// Reservations gathered with the Additional flag join iAdditionalNeeds and must be
				// covered above the order point.
				int reservationMinQty = ReservationMinQty ?? 0;
				iAdditionalNeeds += ReservationAddQty ?? 0;

				#region Get Max Lead Time

				double dLeadTimeMax;
				// Uses the override maximum, then the stored maximum, then 0, converted from days
				// to months. It is then raised to the average lead time, so the spread (max - avg)
				// used by formula 1 is never negative.
				dLeadTimeMax = OverrideMaxLeadTime ?? MaxLeadTime ?? 0;
				dLeadTimeMax /= (double)30;
				if (dLeadTimeMax < dLeadTime) // fix for inappropriate lead time going into the softwhere
					dLeadTimeMax = dLeadTime;

				#endregion Get Max Lead Time

				// determine Safety Stock Based on formula defined in settings.
				switch (iSafetyStockFormula)
				{
					// The dLeadTime factors cancel, so this is usage × ratio × (max - avg lead
					// months). Example: usage 30, ratio 0.7, avg 0.1, max 0.3 gives 4.2 + 0.5,
					// which truncates to 4. Equal lead times give 0.
					case 1: // variation 1
						SafetyStock = (int)(.5 + iMoUsage * dLeadTime * dSsRatio * (dLeadTimeMax - dLeadTime) / dLeadTime);
						break;
					case 2: // variation 2
						// Ignores lead time entirely. Example: usage 30, ratio 0.7 gives 21 + 0.5,
						// which truncates to 21.
						SafetyStock = (int)(iMoUsage * dSsRatio + .5);
						break;
					default: // 'variation 0'
						// Usage over the lead time scaled by the ratio. Example: 30 × 0.1 × 0.7 =
						// 2.1, plus 0.5, truncates to 2.
						SafetyStock = (int)(iMoUsage * dLeadTime * dSsRatio + .5);
						break;
				}

				// lest you get a negative
				if (SafetyStock < 0)
					SafetyStock = 0;

				// iSafety feeds the order point. The stored SafetyStock keeps the computed value
				// even when an override applies.
				int iSafety = (int)SafetyStock;

				// check for override safety stock
				if (OverrideSafetyStock != null && OverrideSafetyStock > -1)	// a negative value in oversafetystock means not manually set
				{
					// Only an override of 0 or more replaces the computed safety stock.
					iSafety = (int)OverrideSafetyStock;
				}

				// The order point is lead-time demand plus safety, with +0.8 rounding up any
				// fraction of 0.2 or more. Example: 30 × 0.1 = 3, plus 0.8, plus safety 2 gives
				// 5.8, which truncates to 5.
				OrderPoint = Math.Max(0, (int)(iMoUsage * dLeadTime + .8 + iSafety));

				// check against lead time plus safety, if no usage on lead time + safety, then order point is -1, 
				// never to be ordered automatically
				if (iMoUsage + iSafety + (UsageThisMonth ?? 0) == 0)	
					OrderPoint = -1;

				// check for override order point
				int iOrderPoint = (int)OrderPoint;
				// A non-null override replaces the order point whatever its sign, including the -1
				// sentinel set above for bins with no usage.
				if (OverrideOrderPoint != null)
				{
					iOrderPoint = (int)OverrideOrderPoint;
					// An override below -1 is copied into reservationMinQty when no minimum
					// reservations exist, so the reservation test below compares stock against
					// that negative value.
					if (iOrderPoint < -1 && reservationMinQty == 0)	// i guess if they override the order point we'll use their values
					{
						reservationMinQty = iOrderPoint;
					}
				}

				// A nonzero ForceOrder orders even when ignoreRecalcs is set and stock is above
				// the order point.
				int iForceOrder = ForceOrder ?? 0;		// added for special parts

				// Null Quantity and OnOrder are written back as 0, so these stored fields change
				// even when nothing is ordered.
				if (Quantity == null)
					Quantity = 0;
				if (OnOrder == null)
					OnOrder = 0;
				int iQuantity = (int)Quantity;
				// Incoming stock combines open purchase quantity with the incoming transfer total.
				int iOnOrder = (int)OnOrder + (int)TransfersIn;

				// include primary bin in pre-ordered calcs
				int iPrimaryBinQty = 0;
				int iPrimaryOrderedQty = 0;
				// A primary bin pools the quantity of every bin that names it as primary.
				if (IsBinType(BinTypes.Primary))
				{
					iPrimaryBinQty = Sum<int>("Quantity", "PrimaryCribBin={0}", CribBin);
					iQuantity += iPrimaryBinQty;
				}

				// For reworkable items, UseInPlantQuantity 1 replaces iQuantity with BinQuantity,
				// discarding the Quantity pooling above, and then re-pools BinQuantity from
				// secondaries and from otherBin. Without it, only otherBin's Quantity, secondary
				// quantities, on-order and incoming transfers are added.
				if (InventoryItem.IsItemType(ItemTypes.Reworkable))
				{
					if (InventoryItem.UseInPlantQuantity == 1)
					{
						iQuantity = BinQuantity ?? 0;

						#region include primary bin in pre-ordered calcs

						if (binType == BinTypes.Primary)
						{
							iPrimaryBinQty = 0;
							iPrimaryBinQty = Sum<int>("BinQuantity", "PrimaryCribBin={0}", CribBin);
							iQuantity += iPrimaryBinQty;
						}

						if (otherBin != null)
						{
							if (otherBin.BinQuantity != null)
								iQuantity += (int)otherBin.BinQuantity;

							if (otherBin.IsBinType(BinTypes.Primary))
							{
								iPrimaryBinQty = 0;
								iPrimaryBinQty = Sum<int>("BinQuantity", "PrimaryCribBin={0}", otherBin.CribBin);
								iQuantity += iPrimaryBinQty;
							}
						}

						#endregion
					}
					else if (otherBin != null)
					{
						if (otherBin.Quantity != null)
							iQuantity += (int)otherBin.Quantity;

						#region include primary bin in pre-ordered calcs

						if (otherBin.IsBinType(BinTypes.Primary))
						{
							iPrimaryBinQty = 0;
							iPrimaryBinQty = Sum<int>("Quantity", "PrimaryCribBin={0}", otherBin.CribBin);
							iQuantity += iPrimaryBinQty;
						}

						// include pre-Ordered amounts
						if (otherBin.OnOrder != null)
						{
							iOnOrder += (int)otherBin.OnOrder;
							if (otherBin.IsBinType(BinTypes.Primary))
							{
								iPrimaryOrderedQty = 0;
								iPrimaryOrderedQty = Sum<int>("OnOrder", "PrimaryCribBin={0}", otherBin.CribBin);
								iOnOrder += iPrimaryOrderedQty;
							}
						}

						#endregion

						// include pre-Ordered amounts
						int iTransfersInOther = 0;
						if (otherBin.IsBinType(BinTypes.Primary))
						{
							iTransfersInOther = Transfers.Sum<int>("Quantity",
								"(CribBinTo={0} OR CribBinTo IN(Select CribBin FROM Station WHERE Station.PrimaryCribBin={1}))" +
									" AND (ToSiteNo IS NULL OR ToSiteNo={2})",
									otherBin.CribBin,
									otherBin.CribBin,
									iCurrentSite);
						}
						else
						{
							iTransfersInOther = Transfers.Sum<int>("Quantity",
								"CribBinTo={0} AND (ToSiteNo IS NULL OR ToSiteNo={1})",
									otherBin.CribBin,
									iCurrentSite);
						}
						// The reworked bin's incoming transfers count as incoming for this bin.
						iOnOrder += iTransfersInOther;
					}
				}
				else if (InventoryItem.IsItemType(ItemTypes.Durable)
						 && (InventoryItem.UseInPlantQuantity == 1 || GlobalSettingsCache.Get("Purchasing", "DurableByBinQuantity", 0) != 0))
				{
					// durable with used in plant
					if (BinQuantity == null)
						BinQuantity = 0;
					// Durable items that use in-plant quantity, or all durables when
					// DurableByBinQuantity is on, are counted by BinQuantity. A null BinQuantity
					// is written back as 0.
					iQuantity = (int)BinQuantity;

					#region include primary bin in pre-ordered calcs

					if (binType == BinTypes.Primary)
					{
						iPrimaryBinQty = 0;
						iPrimaryBinQty = Sum<int>("BinQuantity", "PrimaryCribBin={0}", CribBin);
						iQuantity += iPrimaryBinQty;
					}

					#endregion
				}

				// determine what is in excess

				int iItemExcessQty = 0;
				// Shortfall below the order point. Example: order point 20, quantity 5, on order 3
				// gives 12. It stays 0 unless AddShortFall is set.
				if (fAddShortFall)
					iItemExcessQty = Math.Max(0, iOrderPoint - iQuantity - (iOnOrder));

				// EOQ computation
				int iMaxOrderQty = 0;
				// A months-of-supply setting of 0, or no usage, leaves the order uncapped at
				// int.MaxValue. Otherwise the cap is supply months of usage minus stock and
				// incoming plus needs, at least 1. Example: 10 × 12 - 30 - 10 + 5 = 85.
				if (iMaxMonthsSupply == 0 || iMoUsage <= 0)
					iMaxOrderQty = int.MaxValue;
				else if (iMoUsage > 0)
				{
					double MaxOrderCalc = (iMoUsage * iMaxMonthsSupply) - iQuantity - (iOnOrder) + iAdditionalNeeds;
					if (MaxOrderCalc < 1)
						iMaxOrderQty = 1;
					else
						iMaxOrderQty = (int)MaxOrderCalc;
				}

				// A positive Maximum fills the bin up to that level, and it turns off the
				// months-of-supply caps applied later.
				int iOverrideMax = 0;
				if (Maximum != null && Maximum > 0)
				{
					iOverrideMax = (int)Maximum;
				}

				// Keeps the pooled on-hand figure in a field.
				_quantityCalcedForOrderCheck = iQuantity;
				// check carry cost, if 0 use the old calc
				if (dCarryCostPrcnt * (double)amtCost <= 0)
					OrderQuantity = Math.Max(1, Math.Max(iOrderPoint - iQuantity - (iOnOrder), iOverrideMax - iQuantity - (iOnOrder)));
				else
				{
					// 24 is 2 × 12, which puts monthly usage on a yearly basis in the EOQ formula
					// quoted further down. Example: order cost 2, usage 30, carry 0.25, cost 4
					// gives 1440 + 0.5; its square root truncates to 37, and the shortfall is then
					// added.
					double dEOQ = 24 * dOrderCost * iMoUsage / (dCarryCostPrcnt * (double)amtCost) + .5;
					if (dEOQ < 1)
						OrderQuantity = Math.Max(1, iItemExcessQty);
					else
						OrderQuantity = (int)Math.Sqrt(dEOQ) + iItemExcessQty;
				}

				// An uncapped int.MaxValue never trims the order.
				if (iMaxOrderQty > 0 && OrderQuantity > iMaxOrderQty)
					OrderQuantity = iMaxOrderQty;

				// reservations and status
				_minOrderQuantity = iOrderPoint - Math.Max(0, iQuantity) - (iOnOrder) + iAdditionalNeeds + 1;
				if (_minOrderQuantity < 1)
					_minOrderQuantity = 1;

				// Ordering is suppressed when StopOrdering is true, the bin is surplus, the crib
				// is a surplus crib, or the item is inactive. A ForceOrder still overrides this.
				bool ignoreRecalcs = true;
				if (StopOrdering != true)
					ignoreRecalcs = false;

				if (IsSurplus != null && (bool)IsSurplus)
					ignoreRecalcs = true;

				if (crOrderType == (int)ValviVik.CribMaster.Data.Crib.OrderingType.SurplusCrib)
					ignoreRecalcs = true;

				if (InventoryItem.InactiveItem == true)
					ignoreRecalcs = true;

				// Added to support pre-printed reworkable cards
				// Items scanned in to a reworkable bin that do not have a reworkedItemNumber will generate a rework pendings
				if (autoRework && PendingRework != null && PendingRework > 0)
				{
					// Pre-printed rework cards order exactly the pending rework quantity.
					// UpdateNewStockOf is then called for this item and crib.
					OrderNowQuantity = PendingRework;

					UpdateNewStockOf(InventoryItem.ItemNumber, Crib);
				}
				else
				{
					#region ToOrder Checks

					// check against recalc status
					if (iForceOrder == 0 && ignoreRecalcs)
						OrderNowQuantity = 0;
					else if (iForceOrder != 0
							|| (iQuantity + (iOnOrder) - iAdditionalNeeds <= iOrderPoint || iQuantity + (iOnOrder) - iAdditionalNeeds < reservationMinQty))
					{
						// check against reservations on max
						if (iOverrideMax > 0)
						{
							// With a Maximum, the order is the largest of: the reservation-minimum
							// gap, the forced quantity, the order-point gap plus needs, and the
							// fill-to-maximum amount. Example: max 50, quantity 5, on order 3,
							// needs 2 gives 44.
							OrderNowQuantity = Math.Max(reservationMinQty - iQuantity - (iOnOrder) + iAdditionalNeeds,
													    Math.Max(iForceOrder,
														Math.Max(iOrderPoint - iQuantity - (iOnOrder) + iAdditionalNeeds,
															 iOverrideMax - iQuantity - (iOnOrder) + iAdditionalNeeds)));
						}
						else
						{
							// Without a Maximum, each CheckPriceBreak call gets one vendor tier's
							// break quantity and cost, from tier 1 to tier 6 in order, and can
							// update amtCost by ref.
							if (vend != null)
							{
								// compute monthly savings, (12 / .x monthly)
								// (cost/yearly-quantity)-cost/yearly = cost carrying cost yrly
								// EOQ=SQUARE((2*amtOrderCost*iMoUsage*12)/(amtCost*dCarryCostPrcnt))
								// TOTAL EOQ=(hk-h ws) /(2*hk*hs)  hk=cost of ordering hs=holding(carrying)/year hk=Demand9iMoUsage)*12

								// Pricebreak 1
								CheckPriceBreak(vend.BreakQuantity1, vend.Cost1, dOrderCost, dCarryCostPrcnt, ref amtCost, iItemExcessQty,
											 iMoUsage, iMaxOrderQty, _minOrderQuantity);

								// Pricebreak 2
								CheckPriceBreak(vend.BreakQuantity2, vend.Cost2, dOrderCost, dCarryCostPrcnt, ref amtCost, iItemExcessQty,
											 iMoUsage, iMaxOrderQty, _minOrderQuantity);

								// Pricebreak 3
								CheckPriceBreak(vend.BreakQuantity3, vend.Cost3, dOrderCost, dCarryCostPrcnt, ref amtCost, iItemExcessQty,
											 iMoUsage, iMaxOrderQty, _minOrderQuantity);

								// Pricebreak 4
								CheckPriceBreak(vend.BreakQuantity4, vend.Cost4, dOrderCost, dCarryCostPrcnt, ref amtCost, iItemExcessQty,
											 iMoUsage, iMaxOrderQty, _minOrderQuantity);

								// Pricebreak 5
								CheckPriceBreak(vend.BreakQuantity5, vend.Cost5, dOrderCost, dCarryCostPrcnt, ref amtCost, iItemExcessQty,
											 iMoUsage, iMaxOrderQty, _minOrderQuantity);

								// Pricebreak 6
								CheckPriceBreak(vend.BreakQuantity6, vend.Cost6, dOrderCost, dCarryCostPrcnt, ref amtCost, iItemExcessQty,
											 iMoUsage, iMaxOrderQty, _minOrderQuantity);
							}


							// determine final OrderNow Qty

							// the order must at least cover the reservations and additional needs
							if (!(OrderQuantity >= reservationMinQty + iAdditionalNeeds - iQuantity - (iOnOrder)))
							{
								// The order is raised so that reservations and additional needs
								// are covered after stock and incoming.
								OrderQuantity = reservationMinQty + iAdditionalNeeds - iQuantity - (iOnOrder);
							}

							// The shortfall is zero unless AddShortFall is on.
							OrderNowQuantity = OrderQuantity + iItemExcessQty;
						}
					}
					else
					{
						OrderNowQuantity = 0;
					}

					// Nonzero orders are adjusted in this order: vendor minimum, bin MinOrder,
					// override quantity, a floor at the order-point gap plus needs plus 1,
					// price-break bumps, case rounding, the supply cap, bin capacity, and finally
					// ForceOrder. For an order point below -1, the floor's extra term
					// -iOrderPoint-1 cancels it; with -5, -5 + 1 + 4 = 0.
					if (OrderNowQuantity != null && OrderNowQuantity != 0)
					{
						if (vend != null)
						{
							// The vendor minimum applies only when the bin buys from the vendor,
							// not when it is stocked from another bin.
							if (string.IsNullOrEmpty(StockFromCribBin) && vend.MinOrder != null && OrderNowQuantity < vend.MinOrder)
							{
								OrderNowQuantity = vend.MinOrder;
							}
						}

						//MinOrder
						if (MinOrder != null && OrderNowQuantity < MinOrder)
							OrderNowQuantity = MinOrder;

						//OverrideOrder

						if (OverrideOrderQuantity != null && OverrideOrderQuantity > 0)
							OrderNowQuantity = OverrideOrderQuantity;

						// check with unit
						if (OrderNowQuantity < (iOrderPoint - iQuantity - (iOnOrder) + iAdditionalNeeds + 1 + (iOrderPoint < -1 ? -iOrderPoint - 1 : 0)))
							OrderNowQuantity = (iOrderPoint - iQuantity - (iOnOrder) + iAdditionalNeeds + 1 + (iOrderPoint < -1 ? -iOrderPoint - 1 : 0));

						if (string.IsNullOrEmpty(StockFromCribBin) && vend != null)
						{
							// decOrderNow is the total price at the current quantity. Tiers are
							// checked from 6 down to 1, and a larger tier replaces the quantity
							// when it costs no more in total. Example: 90 units at 1.00 = 90
							// against 100 units at 0.85 = 85 gives 100.
							var decOrderNow = vend.GetCost((int)OrderNowQuantity)* (decimal)OrderNowQuantity;

							// a higher price break is used when it costs no more than the current quantity
							if (vend.BreakQuantity6 != null && vend.BreakQuantity6 > OrderNowQuantity && vend.Cost6 * vend.BreakQuantity6 <= decOrderNow)
								OrderNowQuantity = vend.BreakQuantity6;

							if (vend.BreakQuantity5 != null && vend.BreakQuantity5 > OrderNowQuantity && vend.Cost5 * vend.BreakQuantity5 <= decOrderNow)
								OrderNowQuantity = vend.BreakQuantity5;

							if (vend.BreakQuantity4 != null && vend.BreakQuantity4 > OrderNowQuantity && vend.Cost4 * vend.BreakQuantity4 <= decOrderNow)
								OrderNowQuantity = vend.BreakQuantity4;

							if (vend.BreakQuantity3 != null && vend.BreakQuantity3 > OrderNowQuantity && vend.Cost3 * vend.BreakQuantity3 <= decOrderNow)
								OrderNowQuantity = vend.BreakQuantity3;

							if (vend.BreakQuantity2 != null && vend.BreakQuantity2 > OrderNowQuantity && vend.Cost2 * vend.BreakQuantity2 <= decOrderNow)
								OrderNowQuantity = vend.BreakQuantity2;

							if (vend.BreakQuantity1 != null && vend.BreakQuantity1 > OrderNowQuantity && vend.Cost1 * vend.BreakQuantity1 <= decOrderNow)
								OrderNowQuantity = vend.BreakQuantity1;
						}

						// Rounds up to whole cases. Example: 37 with case 12 leaves remainder 1,
						// so 11 is added to give 48.
						int iCase = iCaseSize;

						if (iCase > 1)
						{
							int iRmndr = (int)OrderNowQuantity % iCase;
							if (iRmndr > 0)
							{
								OrderNowQuantity += iCase - iRmndr;
							}

							if (iOverrideMax == 0
								&& OrderNowQuantity > iMaxOrderQty)
							{
								// The cap is rounded down to whole cases, but never below one case
								// and never below the order-point gap plus 1 rounded up. Example:
								// cap 40 with case 12 gives 36.
								OrderNowQuantity = iMaxOrderQty;
								OrderNowQuantity -= OrderNowQuantity % iCase;
								if (OrderNowQuantity < iCase)
									OrderNowQuantity = iCase;
								if (OrderNowQuantity < iOrderPoint - iQuantity - (iOnOrder) + 1)
								{
									OrderNowQuantity = iOrderPoint - iQuantity - (iOnOrder) + 1;
									iRmndr = (int)OrderNowQuantity % iCase;
									if (iRmndr > 0)
									{
										OrderNowQuantity += iCase - iRmndr;
									}
								}
							}
						}
						else
						{
							// Without a case size, the supply cap still applies but never goes
							// below the order-point gap plus 1.
							if (iOverrideMax == 0 && OrderNowQuantity > iMaxOrderQty)
							{
								OrderNowQuantity = iMaxOrderQty;
								if (OrderNowQuantity < iOrderPoint - iQuantity - (iOnOrder) + 1)
									OrderNowQuantity = iOrderPoint - iQuantity - (iOnOrder) + 1;
							}
						}

						// A primary bin's capacity includes its secondaries' capacities. A
						// capacity of 0 or less means no limit.
						int iStockBinLimit = BinCapacity ?? 0;
						if (iStockBinLimit > 0 && binType == BinTypes.Primary)
							iStockBinLimit += Sum<int>("BinCapacity", "PrimaryCribBin={0}", CribBin);

						if (iStockBinLimit > 0 && (iQuantity + (iOnOrder) + OrderNowQuantity) > iStockBinLimit)
						{
							// The order is cut to the room left, rounded down to whole cases and
							// not below 0. An override quantity still wins. Example: capacity 100,
							// quantity 60, on order 20 gives 20, which becomes 12 with case 12.
							OrderNowQuantity = iStockBinLimit - iQuantity - (iOnOrder);

							if (iCase > 1)
							{
								// even number for unit size
								OrderNowQuantity -= OrderNowQuantity % iCase; // /divide to iCase, then * by iCase
							}
							if (OrderNowQuantity < 0)
								OrderNowQuantity = 0;
							if (OverrideOrderQuantity != null && OverrideOrderQuantity > 0)
								OrderNowQuantity = OverrideOrderQuantity;
						}
						// ForceOrder is applied last, so it overrides the capacity and supply caps
						// above.
						if (iForceOrder > 0)
							OrderNowQuantity = Math.Max(iForceOrder, iOrderPoint - iQuantity - (iOnOrder) + iAdditionalNeeds + 1);
					}
					// update on excess float qty
					double dAdjTypeFloat = 2;
					// The excess floor is this many months of usage, 2 by default. Example: usage
					// 30 gives 60.5, which truncates to 60. It is raised to order point + 1 unless
					// recalculation is suppressed.
					double.TryParse(GlobalSettingsCache.Get("Purchasing", "MonthsToExcessFloor", "2.00"), out dAdjTypeFloat);
					// Bins with fewer months of usage history than this report no computed excess.
					int iMinMoUsageComputeExcess = GlobalSettingsCache.Get("Purchasing", "MinUsageMonthsToComputeExcessFloor", 3);

					int iExcessFloor = (int)(iMoUsage * dAdjTypeFloat + .5);
					if (iExcessFloor < 0)
						iExcessFloor = 0;
					if (iExcessFloor < iOrderPoint + 1 && ignoreRecalcs == false)
						iExcessFloor = iOrderPoint + 1;

					ExcessFloor = iExcessFloor;

					// No excess is reported while ordering, or for a non-expendable item without
					// an override floor; such non-expendable bins also get a null ExcessFloor.
					// Expendable bins keep the floor computed above.
					if (OrderNowQuantity > 0 ||
					   (!InventoryItem.IsItemType(ItemTypes.Expendable)
						&& OverrideExcessFloor == null))
					{
						ExcessQuantity = 0;
						if (!InventoryItem.IsItemType(ItemTypes.Expendable))
							ExcessFloor = null;
					}
					else
					{
						if (OverrideExcessFloor != null)
						{
							// The override only affects the excess quantity computed below.
							// ExcessFloor already holds the computed floor.
							iExcessFloor = (int)OverrideExcessFloor;
							if (iExcessFloor < iOrderPoint + 1 && ignoreRecalcs == false)
								iExcessFloor = iOrderPoint + 1;
						}

						// These crib ordering types report a null excess rather than zero.
						switch (crOrderType)
						{
							case (int)ValviVik.CribMaster.Data.Crib.OrderingType.SurplusCrib:
							case (int)ValviVik.CribMaster.Data.Crib.OrderingType.ReworkCrib:
							case (int)ValviVik.CribMaster.Data.Crib.OrderingType.NoExcess:
							case (int)ValviVik.CribMaster.Data.Crib.OrderingType.CentralStocking:
								ExcessQuantity = null;
								break;
							default:
								if (IsSurplus != null && (bool)IsSurplus)
									ExcessQuantity = null;
								else
								{
									// ExcessIgnoreIncoming measures excess on on-hand stock only;
									// otherwise incoming counts too. Expendables are measured by
									// stored BinQuantity and other items by stored Quantity, not
									// by the pooled figure. Example: 100 + 10 - 60 - 5 = 45.
									if (GlobalSettingsCache.Get("Purchasing", "ExcessIgnoreIncoming", 0) != 0)
									{
										if (InventoryItem.IsItemType(ItemTypes.Expendable))
											ExcessQuantity = (BinQuantity ?? 0) - iExcessFloor - iAdditionalNeeds;
										else
											ExcessQuantity = (Quantity ?? 0) - iExcessFloor - iAdditionalNeeds;
									}
									else
									{
										if (InventoryItem.IsItemType(ItemTypes.Expendable))
											ExcessQuantity = (BinQuantity ?? 0) + iOnOrder - iExcessFloor - iAdditionalNeeds;
										else
											ExcessQuantity = (Quantity ?? 0) + iOnOrder - iExcessFloor - iAdditionalNeeds;
									}
									if (ExcessQuantity == null || ExcessQuantity < 0)
										ExcessQuantity = 0;
								}
								break;
						}

						// A computed, non-overridden floor needs at least the minimum number of
						// usage months. For example, 2 months against a minimum of 3 zeroes the
						// excess.
						if ((ExcessQuantity != null && ExcessQuantity != 0)
							&& OverrideExcessFloor == null && iMosInUsage < iMinMoUsageComputeExcess)
							ExcessQuantity = 0;
					}

					#endregion ToOrder Checks
				}

				#endregion Calc ToOrder

				#region Handle Pending Orders

				// check pending orders
				int ToOrder = (int)OrderNowQuantity;
				// Pending quantities are split into Manual ones, which are fixed and subtracted
				// from the order, and Auto, OffSiteAvailable and NoMoreTransfers ones, which can
				// be adjusted.
				int iAlternatePending = 0;
				int iOtherPendingQty = 0;
				int iPendingCount = 0;
				foreach (PendingOrder po in PendingOrderList)
				{
					if (po.IsPendingOrderType(PendingOrderType.Types.Auto)
					|| po.IsPendingOrderType(PendingOrderType.Types.Manual)
					|| po.IsPendingOrderType(PendingOrderType.Types.OffSiteAvailable)
					|| po.IsPendingOrderType(PendingOrderType.Types.NoMoreTransfers))
					{
						++iPendingCount;
						if (po.IsPendingOrderType(PendingOrderType.Types.Manual))
						{
							iOtherPendingQty += po.NeedQuantity ?? 0; // force orders cant change
						}
						else
						{
							iAlternatePending += po.NeedQuantity ?? 0;  // rest of the pending orders, including centralstocking, can become surplus
						}
					}
				}

				// manual pending orders are already counted and cannot be changed
				ToOrder -= iOtherPendingQty;

				// The case rounding and supply cap are applied again to the order net of manual
				// pendings.
				if (ToOrder > 0)
				{
					if (iCaseSize > 1)
					{
						// even number for unit size
						int irmndr = ToOrder % iCaseSize;
						if (irmndr > 0)
							ToOrder += iCaseSize - irmndr;

						if (iOverrideMax == 0 && ToOrder > iMaxOrderQty)
						{
							ToOrder = iMaxOrderQty;
							ToOrder -= ToOrder % iCaseSize;
							if (ToOrder < iCaseSize)
								ToOrder = iCaseSize;
							if (ToOrder < iOrderPoint - iQuantity - (iOnOrder) + 1 - iOtherPendingQty)
							{
								ToOrder = iOrderPoint - iQuantity - (iOnOrder) + 1 - iOtherPendingQty;
								irmndr = ToOrder % iCaseSize;
								if (irmndr > 0)
								{
									ToOrder += iCaseSize - irmndr;
								}
							}
						}
					}
					else
					{
						if (iOverrideMax == 0 && OrderNowQuantity > iMaxOrderQty)
						{
							OrderNowQuantity = iMaxOrderQty;
							if (ToOrder < iOrderPoint - iQuantity - (iOnOrder) + 1 - iOtherPendingQty)
								ToOrder = iOrderPoint - iQuantity - (iOnOrder) + 1 - iOtherPendingQty;
						}
					}

					// if there is a limit left check against the lower unit, max ON HAND
					if (binType != BinTypes.Primary
						&& BinCapacity != null && BinCapacity > 0
						&& iQuantity + iOnOrder + ToOrder - iOtherPendingQty > BinCapacity)
					{
						// For non-primary bins, the order is cut back to fit BinCapacity after
						// stock and incoming, rounded down to whole cases and not below 0. An
						// override quantity still wins.
						ToOrder = (int)BinCapacity - iQuantity - (iOnOrder);
						if (iCaseSize > 1)
							ToOrder -= ToOrder % iCaseSize;
						if (ToOrder < 0)
							ToOrder = 0;
						if (OverrideOrderQuantity != null && OverrideOrderQuantity > 0)
							ToOrder = (int)OverrideOrderQuantity;
					}

					// toorder is also set on the crib, but it doesnt account for order point of a bin
					if (iForceOrder > 0)
						ToOrder = Math.Max(iForceOrder, iOrderPoint - iQuantity - (iOnOrder) + iAdditionalNeeds + 1 - iOtherPendingQty);
				}
				// The final OrderNowQuantity is net of manual pendings and never negative.
				if (ToOrder < 0)
					ToOrder = 0;
				OrderNowQuantity = ToOrder;

				// Pendings are recalculated only with a vendor present. Auto-rework bins also need
				// a nonzero PendingRework; other bins need a nonzero order and must not be stocked
				// from another bin. Otherwise Auto and OffSiteAvailable pendings are dropped.
				bool recalcPendings;
				if (autoRework)
					recalcPendings = PendingRework != null && PendingRework != 0 && vend != null;
				else
					recalcPendings = ToOrder != 0 && string.IsNullOrEmpty(StockFromCribBin) && vend != null;

				if (!recalcPendings)
				{
					// remove pending orders if the stock count is sufficient
					RemovePendingOrders(delegate(PendingOrder po)
					{
						return po.IsPendingOrderType(PendingOrderType.Types.Auto)
							|| po.IsPendingOrderType(PendingOrderType.Types.OffSiteAvailable);
					});
				}
				else
				{
					// recalc pending orders
					int iP = ToOrder - iAlternatePending;
					// iP is the gap between the wanted order and the adjustable pendings. Example:
					// order 50 against an existing auto pending of 30 gives iP 20, which raises
					// that pending to 50.
					PendingOrder po = null;
					int iPoInd = 0;

					// Each pass finds the next pending that is not Manual, OpenTransfer or Temp,
					// starting from iPoInd.
					while (iP != 0)
					{
						// find an auto pending order
						for (; iPoInd < PendingOrderList.Count; ++iPoInd)
						{
							po = PendingOrderList[iPoInd];
							if (po.IsPendingOrderType(PendingOrderType.Types.Manual)
								|| po.IsPendingOrderType(PendingOrderType.Types.OpenTransfer)
								|| po.IsPendingOrderType(PendingOrderType.Types.Temp))
							{
								continue;
							}
							break;
						}

						// If none is left and more is needed, a new Auto pending carries the whole
						// remaining gap.
						if (iP > 0 && iPoInd >= PendingOrderList.Count)
						{
							// add auto pending order
							po = PendingOrderList.AddNew();
							po.PendingOrderType = (byte)PendingOrderType.Types.Auto;
							po.NeedQuantity = iP;
							iP = 0;
						}
						else
						{
							if (!autoRework)
							{
								// A result of zero removes the pending and ends the loop. A
								// negative result removes it and carries the remainder to the
								// pending that slides into the same index. Example: pendings 10
								// and 15 with iP -12 remove the first, and the second becomes 13.
								int newqty = (po.NeedQuantity ?? 0) + iP;
								if (newqty == 0)
								{
									PendingOrderList.Remove(po);
									break;
								}
								if (newqty < 0)
								{
									iP = newqty;
									PendingOrderList.Remove(po);
									if (iPoInd < PendingOrderList.Count)
										po = PendingOrderList[iPoInd];
									else
										po = null;
									continue;
								}

								po.NeedQuantity = newqty;
								iP = 0;
							}
						}

						if (autoRework)
						{
							// Rework pendings always hold exactly PendingRework.
							po.NeedQuantity = PendingRework ?? 0;
							po.Type = (int)PendingOrderType.Types.Rework;
							iP = 0;
						}
						else
						{
							po.Type = (int)PendingOrderType.Types.Auto;
						}
						po.ItemNumber = InventoryItem.ItemNumber;
						if (vend != null)
						{
							po.VendorNumber = vend.VendorNumber;
							po.VendorItemNumber = vend.VendorItemNumber;
							po.SalesTaxable = vend.SalesTaxable ?? 0;
							po.AltVendorNo = vend.RecNumber;
							// Priced at the pending's own need quantity through the vendor's cost
							// tiers.
							po.Cost = vend.GetCost(po.NeedQuantity ?? 0);
						}
						else
						{
							po.VendorNumber = null;
							po.VendorItemNumber = null;
							po.SalesTaxable = 0;
							po.AltVendorNo = null;
							po.Cost = 0;
						}
						po.CribBin = CribBin;
						po.Crib = Crib;
						po.Description1 = InventoryItem.Description1;
						po.Description2 = InventoryItem.Description2;
						po.Special = InventoryItem.Special;
						// Each pending carries the minimum that clears the order point plus needs.
						po.MinOrderQuantity = _minOrderQuantity;
						po.PendingOrderUPCCode = InventoryItem.UPCCode;
						po.RequiresInspection = (byte)(InventoryItem.RequiresInspection ?? 0);

						if (iP < 0)
						{
							if (++iPoInd < PendingOrderList.Count)
								po = PendingOrderList[iPoInd];
							else
								break;
						}
						else
							break;
					}
				}
				#endregion Handle Pending Orders

				// The trace prints lead time in months, usage, the min and max order formulas, and
				// the flags that shaped the result.
				if (strOut != null)
				{
					DateTime dt = DateTimeHelper.Now;

					strOut.Append(Resource.IDS_CRIBBIN + " - " + CribBin);
					strOut.Append(" Calc Analyze ");
					strOut.AppendLine(dt.ToString("G"));
					strOut.Append("\r\n");
					if (!string.IsNullOrEmpty(StockFromCribBin))
					{
						strOut.AppendFormat("Stock From Bin = {0}\r\n", StockFromCribBin);
					}
					else if (PrimaryVendor == null)
						strOut.Append("NO PRIMARY SUPPLIER\r\n");
					if (IsBinType(BinTypes.Primary))
						strOut.Append("PRIMARY BIN\r\n");
					if (crOrderType == (int)ValviVik.CribMaster.Data.Crib.OrderingType.SurplusCrib)
						strOut.Append("SURPLUS CRIB\r\n");
					strOut.AppendFormat("Avg Lead Time = {0}\tSaftey Stock Ratio {1}\r\n", dLeadTime, dSsRatio);
					strOut.AppendFormat("Monthly Usage = {0}\tCount of Usage Months Available = {1}\r\n", iMoUsage, iMosInUsage);
					strOut.AppendFormat("Min Order Quantity = {0}\tOrderPoint-max(0,Quantity)-OnOrder+AdditionalNeeds+1\r\n", _minOrderQuantity);
					// The uncapped int.MaxValue is above this threshold, so an unlimited maximum
					// is not printed.
					if (iMaxOrderQty < 10000000)
						strOut.AppendFormat("Max Order Quantity = {0}\t(MoUsage*MaxMonthsSupply)-Quantity-OnOrder+AdditionalNeeds\r\n", iMaxOrderQty);
					if (fAddShortFall)
					{
						strOut.AppendFormat("ADD Short Fall Qty = {0}\tOrderPoint-Quantity-OnOrder\r\n", iItemExcessQty);
					}
					// This capacity line is based on the stored Quantity and OnOrder, not on the
					// pooled figures used above.
					if (IsBinType(BinTypes.Primary)
						&& BinCapacity != null && BinCapacity > 0
						&& ((Quantity ?? 0) + (OnOrder ?? 0) + (OrderNowQuantity ?? 0)) > (BinCapacity ?? 0))
					{
						strOut.AppendFormat("Bin Capacity = {0}\r\n", BinCapacity);
					}
					if (ForceOrder > 0)
					{
						strOut.AppendFormat("Force Order = {0}\r\n", ForceOrder);
					}
					if (iCaseSize > 1)
					{
						strOut.AppendFormat("CaseSize = {0}\r\n", iCaseSize);
					}
				}
			}
		}

	}
}
