/*
 * Builds a three-row capacity table for one opportunity: total space consumed, machines required,
 * and spare capacity for growth. It loads the opportunity's items once. It then counts
 * per-category items into page session state and writes locker drawer requirements back to the
 * items. Next it sums per-frequency space figures into a summary row and divides them by fixed
 * per-machine capacities. The results are appended to the shared CalcTable, which is cleared
 * first, so after a successful call it holds only these rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.Mvc;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.Session;
using PrireZa.ImportManager.Data;
using PrireZa.ImportManager.Data.SolGenSizeCalculations;
using Csla.WORMapper;
using PrireZa.Web.Base.Util;
using CMWeb.Areas.ItemAnalyzer.Models;
using DevExpress.Web.Mvc;


namespace CMWeb.Areas.ItemAnalyzer.Controllers
{
    public partial class OpportunityController : PropertyBasePageController<OpportunityController, Opportunity>, ICMModel
    {
        #region Methods
        /// <summary>
        /// Recomputes CalcTable for the opportunity whose key is Id. Id must parse as an integer
        /// for the drawer lookup further down. machinesType is a comma-separated machine list; when
        /// left empty, the active opportunity's MachineType is used instead.
        /// </summary>
        private void CalcTempDataset(string Id, string machinesType = "")
        {
            // Clearing first means an opportunity with no items ends with an empty table rather
            // than rows from an earlier call.
            CalcTable.Clear();

            #region Initialize variables from Opportunity, Ensure it exists

            // Every later step reads this single item set: the counts, the pushover check and the
            // summary sums.
            var db = OpportunityItem.GetList("opportunityid ={0}", string.Empty, Id).AsEnumerable();
            // The four count keys are nulled before recalculation, so if anything below throws,
            // the page does not keep counts from a previous call.
            CMSession.Page["PSTotalItems"] = null;
            CMSession.Page["TBTotalItems"] = null;
            CMSession.Page["WSTotalItems"] = null;
            CMSession.Page["PLTotalItems"] = null;

            // Per-item 0/1 flags, reassigned on every loop pass so that each item adds at most one
            // to each category total.
            var psBinRecords = 0;
            var tbCoilRecords = 0;
            var wsBinRecords = 0;
            var psLockerRecords = 0;
          
            // Running category totals, published to session after the loop.
            var PSTotalItems = 0;
            var TBTotalItems = 0;
            var WSTotalItems = 0;
            var PLTotalItems = 0;

            // Loads the opportunity only if no active object is set yet, so a caller that already
            // holds it avoids a second fetch.
            if (this.ActiveObject == null)
                this.ActiveObject = this.GetObject(Id);

            // An explicit machinesType argument wins over the stored one; a null stored
            // MachineType becomes an empty string, so the Contains and Split calls below never see
            // null.
            if (string.IsNullOrEmpty(machinesType) && this.ActiveObject != null)
                machinesType = this.ActiveObject.MachineType == null ? string.Empty : this.ActiveObject.MachineType;

           // Pushover mode needs two things: no machine list, or one containing neither "3" nor
           // "4"; and at least one item flagged PLPushover. For example, "1,2" with one flagged
           // item gives true, while "3,5" gives false whatever the flags say.
           var isPushover= (string.IsNullOrEmpty(machinesType) || (!machinesType.Contains("3") && !machinesType.Contains("4"))) && db.FirstOrDefault(q => q.PLPushover.HasValue && q.PLPushover.Value) != null;
           // Stored for the page so it can tell how the PS, TB and PL sums below were split.
           CMSession.Page["IsPushover"] = isPushover;
           
            // "1,3" splits to ["1","3"]; an empty string splits to a single empty element rather
            // than an empty array.
            string[] machines = machinesType.Split(',');
            // Computed once here rather than once per item inside the loop.
            var hsProLockChecked = IsHSProLockChecked(machines);
            
            // One pass counts the items that have a value in each category and optionally
            // recalculates usage.
            foreach (var item in db)
            { 
                // Runs only when the HS ProLock check returned true. It receives the item, its
                // current usage, its opportunity id as a string and the flag, and it runs before
                // that item is counted.
                if (hsProLockChecked) { Utilities.CalcUsage(item, item.CurrentUsage, item.OpportunityID.ToString(), hsProLockChecked); }
                // Any non-empty PSBinSize counts the item once toward PSTotalItems.
                psBinRecords = string.IsNullOrEmpty(item.PSBinSize) ? 0 : 1;
                tbCoilRecords = string.IsNullOrEmpty(item.TBCoilSize) ? 0 : 1;
                // WS presence comes from a per-item query against the detail records for a
                // non-null WSBinSize, not from a field on the item, so this is one database count
                // per item.
                if (OpportunityItemDetail.Count("OpportunityItemID = {0} AND WSBinSize IS NOT NULL", item.OpportunityItemID) > 0) wsBinRecords = 1; else wsBinRecords = 0;
                // PLLockerSize decides the PL count, the same way the PS and TB fields do.
                psLockerRecords = string.IsNullOrEmpty(item.PLLockerSize) ? 0 : 1;
                
                // Each total ends as the number of items flagged in that category; for example, 5
                // items of which 3 have a PSBinSize give 3.
                PSTotalItems = PSTotalItems + psBinRecords;
                TBTotalItems = TBTotalItems + tbCoilRecords;
                WSTotalItems = WSTotalItems + wsBinRecords;
                PLTotalItems = PLTotalItems + psLockerRecords;
            }
            // Published even when every count is zero, replacing the nulls set above.
            CMSession.Page["PSTotalItems"] = PSTotalItems;
            CMSession.Page["TBTotalItems"] = TBTotalItems;
            CMSession.Page["WSTotalItems"] = WSTotalItems;
            CMSession.Page["PLTotalItems"] = PLTotalItems;

           // Convert.ToInt32 throws FormatException on a non-numeric Id; a null Id converts to 0.
           var drawers = ProStockDrawerCalculation.GetDrawersForOpportunity(Convert.ToInt32(Id));
            // Stays 0 when no drawer result is returned, so the PS sums below then get nothing
            // added.
            int psLockerSpaces = 0;
           // Each locker drawer counts as 56 PS spaces; 3 drawers give 168, which is added to
           // every PS frequency total in the summary row.
           if(drawers!=null)
           { psLockerSpaces = drawers.LockerDrawers * 56;
               // Each size requirement maps to one opportunity item; these writes happen even if
               // the summary below later returns early.
               foreach (var sizeRequirement in drawers.Items)
               {
                   // Loads the item again by id rather than using the instance from the list read
                   // above.
                   var item = OpportunityItem.Get(sizeRequirement.OppItemID);
                   // SizeType is stored as its string form.
                   item.PSLockerSizeType = sizeRequirement.SizeType.ToString();
                   item.PSNoOfLockers = sizeRequirement.LockersRequired;
                   // The result of Save is assigned back to item, in keeping with the CSLA pattern
                   // where Save returns the saved object.
                   item = item.Save();

               }
                       
           }
            //fetching the Summary Row
            var summaryModel = (from x in db
                                group x by x.OpportunityID
                                    into g
                                    orderby g.Key
                                    select new CalcItemModel
                                               {
                                                   // Grouping by OpportunityID over items already
                                                   // filtered to one opportunity gives at most one
                                                   // group, so FirstOrDefault yields this row or null
                                                   // when there are no items. In pushover mode the PS
                                                   // and TB sums skip pushover-flagged items and the PL
                                                   // sums include only those items; with the flag off
                                                   // every item counts. WS sums always include every
                                                   // item, and an empty WS value is mapped to "0"
                                                   // because Convert.ToInt32 throws on an empty string.
                                                   // Locker spaces are added to the PS columns only.
                                                   Title = "Total Space Consumed",
                                                   PSBiWeeklyBinsNeeded = ((isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum( x=>Convert.ToInt32(x.PSBiWeeklyBinsNeeded)) : g.Sum(x => Convert.ToInt32(x.PSBiWeeklyBinsNeeded)))  +psLockerSpaces).ToString(),
                                                   PSWeeklyBinsNeeded = ((isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum( x=>Convert.ToInt32(x.PSWeeklyBinsNeeded)) : g.Sum(x => Convert.ToInt32(x.PSWeeklyBinsNeeded)))  + psLockerSpaces).ToString(),
                                                   PSWeekly2xBinsNeeded = ((isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum( x=>Convert.ToInt32(x.PSWeekly2xBinsNeeded)) : g.Sum(x => Convert.ToInt32(x.PSWeekly2xBinsNeeded))) + psLockerSpaces).ToString(),
                                                   PSWeekly3xBinsNeeded = ((isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum( x=>Convert.ToInt32(x.PSWeekly3xBinsNeeded)) : g.Sum(x => Convert.ToInt32(x.PSWeekly3xBinsNeeded))) + psLockerSpaces).ToString(),
                                                   PSWeekly4xBinsNeeded = ((isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum( x=>Convert.ToInt32(x.PSWeekly4xBinsNeeded)) : g.Sum(x => Convert.ToInt32(x.PSWeekly4xBinsNeeded))) + psLockerSpaces).ToString(),
                                                   PSWeekly5xBinsNeeded = ((isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum( x=>Convert.ToInt32(x.PSWeekly5xBinsNeeded)) : g.Sum(x => Convert.ToInt32(x.PSWeekly5xBinsNeeded))) + psLockerSpaces).ToString(),
                                                   TBBiWeeklyCoilsNeeded = isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum(x => Convert.ToInt32(x.TBBiWeeklyCoilsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.TBBiWeeklyCoilsNeeded)).ToString(),
                                                   TBWeeklyCoilsNeeded = isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum(x => Convert.ToInt32(x.TBWeeklyCoilsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.TBWeeklyCoilsNeeded)).ToString(),
                                                   TBWeekly2xCoilsNeeded = isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum(x => Convert.ToInt32(x.TBWeekly2xCoilsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.TBWeekly2xCoilsNeeded)).ToString(),
                                                   TBWeekly3xCoilsNeeded = isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum(x => Convert.ToInt32(x.TBWeekly3xCoilsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.TBWeekly3xCoilsNeeded)).ToString(),
                                                   TBWeekly4xCoilsNeeded = isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum(x => Convert.ToInt32(x.TBWeekly4xCoilsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.TBWeekly4xCoilsNeeded)).ToString(),
                                                   TBWeekly5xCoilsNeeded = isPushover ? g.Where(q => !q.PLPushover.HasValue || !q.PLPushover.Value).Sum(x => Convert.ToInt32(x.TBWeekly5xCoilsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.TBWeekly5xCoilsNeeded)).ToString(),
                                                   WSBiWeeklyBinsNeeded = g.Sum(x => Convert.ToInt32(string.IsNullOrEmpty(x.WSBiWeeklyBinsNeeded) ? "0" : x.WSBiWeeklyBinsNeeded)).ToString(),
                                                   WSWeeklyBinsNeeded = g.Sum(x => Convert.ToInt32(string.IsNullOrEmpty(x.WSWeeklyBinsNeeded) ? "0" : x.WSWeeklyBinsNeeded)).ToString(),
                                                   WSWeekly2xBinsNeeded = g.Sum(x => Convert.ToInt32(string.IsNullOrEmpty(x.WSWeekly2xBinsNeeded) ? "0" : x.WSWeekly2xBinsNeeded)).ToString(),
                                                   WSWeekly3xBinsNeeded = g.Sum(x => Convert.ToInt32(string.IsNullOrEmpty(x.WSWeekly3xBinsNeeded) ? "0" : x.WSWeekly3xBinsNeeded)).ToString(),
                                                   WSWeekly4xBinsNeeded = g.Sum(x => Convert.ToInt32(string.IsNullOrEmpty(x.WSWeekly4xBinsNeeded) ? "0" : x.WSWeekly4xBinsNeeded)).ToString(),
                                                   WSWeekly5xBinsNeeded = g.Sum(x => Convert.ToInt32(string.IsNullOrEmpty(x.WSWeekly5xBinsNeeded) ? "0" : x.WSWeekly5xBinsNeeded)).ToString(),
                                                   PLBiWeeklyBinsNeeded = isPushover ? g.Where(q => q.PLPushover.HasValue && q.PLPushover.Value).Sum(x => Convert.ToInt32(x.PLBiWeeklyBinsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.PLBiWeeklyBinsNeeded)).ToString(),
                                                   PLWeeklyBinsNeeded = isPushover ? g.Where(q => q.PLPushover.HasValue && q.PLPushover.Value).Sum(x => Convert.ToInt32(x.PLWeeklyBinsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.PLWeeklyBinsNeeded)).ToString(),
                                                   PLWeekly2xBinsNeeded = isPushover ? g.Where(q => q.PLPushover.HasValue && q.PLPushover.Value).Sum(x => Convert.ToInt32(x.PLWeekly2xBinsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.PLWeekly2xBinsNeeded)).ToString(),
                                                   PLWeekly3xBinsNeeded = isPushover ? g.Where(q => q.PLPushover.HasValue && q.PLPushover.Value).Sum(x => Convert.ToInt32(x.PLWeekly3xBinsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.PLWeekly3xBinsNeeded)).ToString(),
                                                   PLWeekly4xBinsNeeded = isPushover ? g.Where(q => q.PLPushover.HasValue && q.PLPushover.Value).Sum(x => Convert.ToInt32(x.PLWeekly4xBinsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.PLWeekly4xBinsNeeded)).ToString(),
                                                   PLWeekly5xBinsNeeded = isPushover ? g.Where(q => q.PLPushover.HasValue && q.PLPushover.Value).Sum(x => Convert.ToInt32(x.PLWeekly5xBinsNeeded)).ToString() : g.Sum(x => Convert.ToInt32(x.PLWeekly5xBinsNeeded)).ToString(),

                                               }).FirstOrDefault();

            // With no items there is no summary, so the method stops with CalcTable empty and
            // every session count at 0.
            if (summaryModel == null) return;
           // Machines per frequency are the rounded-up quotient of space over capacity per
           // machine: 560 for PS, 60 for TB and 24 for PL. For example, 1200 PS spaces give
           // ceil(2.14) = 3 machines, and 0 gives 0. No WS values are set on this row or the
           // growth row.
           var calcFormulaModel= new CalcItemModel
                                               {
                                                   Title = "Total Machines Required",
                                                   PSBiWeeklyBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PSBiWeeklyBinsNeeded) ) / 560).ToString(),
                                                   PSWeeklyBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PSWeeklyBinsNeeded)) / 560).ToString(),
                                                   PSWeekly2xBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PSWeekly2xBinsNeeded)) / 560).ToString(),
                                                   PSWeekly3xBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PSWeekly3xBinsNeeded)) / 560).ToString(),
                                                   PSWeekly4xBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PSWeekly4xBinsNeeded)) / 560).ToString(),
                                                   PSWeekly5xBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PSWeekly5xBinsNeeded) ) / 560).ToString(),
                                                   TBBiWeeklyCoilsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.TBBiWeeklyCoilsNeeded)) / 60).ToString(),
                                                   TBWeeklyCoilsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.TBWeeklyCoilsNeeded)) / 60).ToString(),
                                                   TBWeekly2xCoilsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.TBWeekly2xCoilsNeeded)) / 60).ToString(),
                                                   TBWeekly3xCoilsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.TBWeekly3xCoilsNeeded)) / 60).ToString(),
                                                   TBWeekly4xCoilsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.TBWeekly4xCoilsNeeded)) / 60).ToString(),
                                                   TBWeekly5xCoilsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.TBWeekly5xCoilsNeeded)) / 60).ToString(),
                                                   PLBiWeeklyBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PLBiWeeklyBinsNeeded)) / 24).ToString(),
                                                   PLWeeklyBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PLWeeklyBinsNeeded) ) / 24).ToString(),
                                                   PLWeekly2xBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PLWeekly2xBinsNeeded) ) / 24).ToString(),
                                                   PLWeekly3xBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PLWeekly3xBinsNeeded) ) / 24).ToString(),
                                                   PLWeekly4xBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PLWeekly4xBinsNeeded)) / 24).ToString(),
                                                   PLWeekly5xBinsNeeded = Math.Ceiling((Convert.ToDouble(summaryModel.PLWeekly5xBinsNeeded) ) / 24).ToString(),

                                               };

            //Calculating Total Capacity for Growth
            var growForm = new CalcItemModel
                               {
                                   Title = "Total Capacity for Growth",
                                   PSBiWeeklyBinsNeeded = Convert.ToDouble(summaryModel.PSBiWeeklyBinsNeeded) <= 0 ? "0" : "" + Math.Round(((560 *Convert.ToDouble(calcFormulaModel.PSBiWeeklyBinsNeeded) - Convert.ToDouble(summaryModel.PSBiWeeklyBinsNeeded)) / (560 *Convert.ToDouble(calcFormulaModel.PSBiWeeklyBinsNeeded)) * 100)) + "%",
                                   PSWeeklyBinsNeeded = Convert.ToDouble(summaryModel.PSWeeklyBinsNeeded) <= 0 ? "0" : "" + Math.Round(((560 *Convert.ToDouble(calcFormulaModel.PSWeeklyBinsNeeded) - Convert.ToDouble(summaryModel.PSWeeklyBinsNeeded)) / (560 *Convert.ToDouble(calcFormulaModel.PSWeeklyBinsNeeded)) * 100)) + "%",
                                   PSWeekly2xBinsNeeded = Convert.ToDouble(summaryModel.PSWeekly2xBinsNeeded) <= 0 ? "0" : "" + Math.Round(((560 *Convert.ToDouble(calcFormulaModel.PSWeekly2xBinsNeeded) - Convert.ToDouble(summaryModel.PSWeekly2xBinsNeeded)) / (560 *Convert.ToDouble(calcFormulaModel.PSWeekly2xBinsNeeded)) * 100)) + "%",
                                   PSWeekly3xBinsNeeded = Convert.ToDouble(summaryModel.PSWeekly3xBinsNeeded) <= 0 ? "0" : "" + Math.Round(((560 *Convert.ToDouble(calcFormulaModel.PSWeekly3xBinsNeeded) - Convert.ToDouble(summaryModel.PSWeekly3xBinsNeeded)) / (560 *Convert.ToDouble(calcFormulaModel.PSWeekly3xBinsNeeded)) * 100)) + "%",
                                   PSWeekly4xBinsNeeded = Convert.ToDouble(summaryModel.PSWeekly4xBinsNeeded) <= 0 ? "0" : "" + Math.Round(((560 *Convert.ToDouble(calcFormulaModel.PSWeekly4xBinsNeeded) - Convert.ToDouble(summaryModel.PSWeekly4xBinsNeeded)) / (560 *Convert.ToDouble(calcFormulaModel.PSWeekly4xBinsNeeded)) * 100)) + "%",
                                   PSWeekly5xBinsNeeded = Convert.ToDouble(summaryModel.PSWeekly5xBinsNeeded) <= 0 ? "0" : "" + Math.Round(((560 *Convert.ToDouble(calcFormulaModel.PSWeekly5xBinsNeeded) - Convert.ToDouble(summaryModel.PSWeekly5xBinsNeeded)) / (560 *Convert.ToDouble(calcFormulaModel.PSWeekly5xBinsNeeded)) * 100)) + "%",
                                   TBBiWeeklyCoilsNeeded = Convert.ToDouble(summaryModel.TBBiWeeklyCoilsNeeded) <= 0 ? "0" : "" + Math.Round((((60* Convert.ToDouble(calcFormulaModel.TBBiWeeklyCoilsNeeded)) - Convert.ToDouble(summaryModel.TBBiWeeklyCoilsNeeded)) / (60*Convert.ToDouble(calcFormulaModel.TBBiWeeklyCoilsNeeded)) * 100)) + "%",
                                   TBWeeklyCoilsNeeded = Convert.ToDouble(summaryModel.TBWeeklyCoilsNeeded) <= 0 ? "0" : "" + Math.Round(((60 *Convert.ToDouble(calcFormulaModel.TBWeeklyCoilsNeeded) - Convert.ToDouble(summaryModel.TBWeeklyCoilsNeeded)) / (60*Convert.ToDouble(calcFormulaModel.TBWeeklyCoilsNeeded)) * 100)) + "%",
                                   TBWeekly2xCoilsNeeded = Convert.ToDouble(summaryModel.TBWeekly2xCoilsNeeded) <= 0 ? "0" : "" + Math.Round(((60 *Convert.ToDouble(calcFormulaModel.TBWeekly2xCoilsNeeded) - Convert.ToDouble(summaryModel.TBWeekly2xCoilsNeeded)) / (60 *Convert.ToDouble(calcFormulaModel.TBWeekly2xCoilsNeeded)) * 100)) + "%",
                                   TBWeekly3xCoilsNeeded = Convert.ToDouble(summaryModel.TBWeekly3xCoilsNeeded) <= 0 ? "0" : "" + Math.Round(((60 *Convert.ToDouble(calcFormulaModel.TBWeekly3xCoilsNeeded) - Convert.ToDouble(summaryModel.TBWeekly3xCoilsNeeded)) / (60*Convert.ToDouble(calcFormulaModel.TBWeekly3xCoilsNeeded)) * 100)) + "%",
                                   TBWeekly4xCoilsNeeded = Convert.ToDouble(summaryModel.TBWeekly4xCoilsNeeded) <= 0 ? "0" : "" + Math.Round(((60 *Convert.ToDouble(calcFormulaModel.TBWeekly4xCoilsNeeded) - Convert.ToDouble(summaryModel.TBWeekly4xCoilsNeeded)) / (60 *Convert.ToDouble(calcFormulaModel.TBWeekly4xCoilsNeeded)) * 100)) + "%",
                                   TBWeekly5xCoilsNeeded = Convert.ToDouble(summaryModel.TBWeekly5xCoilsNeeded) <= 0 ? "0" : "" + Math.Round(((60 *Convert.ToDouble(calcFormulaModel.TBWeekly5xCoilsNeeded) - Convert.ToDouble(summaryModel.TBWeekly5xCoilsNeeded)) / (60 *Convert.ToDouble(calcFormulaModel.TBWeekly5xCoilsNeeded)) * 100)) + "%",
                                   PLBiWeeklyBinsNeeded = Convert.ToDouble(summaryModel.PLBiWeeklyBinsNeeded) <= 0 ? "0" : "" + Math.Round(((24 * Convert.ToDouble(calcFormulaModel.PLBiWeeklyBinsNeeded) - Convert.ToDouble(summaryModel.PLBiWeeklyBinsNeeded)) / (24 * Convert.ToDouble(calcFormulaModel.PLBiWeeklyBinsNeeded)) * 100)) + "%",
                                   PLWeeklyBinsNeeded = Convert.ToDouble(summaryModel.PLWeeklyBinsNeeded) <= 0 ? "0" : "" + Math.Round(((24 *Convert.ToDouble(calcFormulaModel.PLWeeklyBinsNeeded) - Convert.ToDouble(summaryModel.PLWeeklyBinsNeeded)) / (24 *Convert.ToDouble(calcFormulaModel.PLWeeklyBinsNeeded)) * 100)) + "%",
                                   PLWeekly2xBinsNeeded = Convert.ToDouble(summaryModel.PLWeekly2xBinsNeeded) <= 0 ? "0" : "" + Math.Round(((24 *Convert.ToDouble(calcFormulaModel.PLWeekly2xBinsNeeded) - Convert.ToDouble(summaryModel.PLWeekly2xBinsNeeded)) / (24*Convert.ToDouble(calcFormulaModel.PLWeekly2xBinsNeeded)) * 100)) + "%",
                                   PLWeekly3xBinsNeeded = Convert.ToDouble(summaryModel.PLWeekly3xBinsNeeded) <= 0 ? "0" : "" + Math.Round(((24 *Convert.ToDouble(calcFormulaModel.PLWeekly3xBinsNeeded) - Convert.ToDouble(summaryModel.PLWeekly3xBinsNeeded)) / (24 * Convert.ToDouble(calcFormulaModel.PLWeekly3xBinsNeeded)) * 100)) + "%",
                                   PLWeekly4xBinsNeeded = Convert.ToDouble(summaryModel.PLWeekly4xBinsNeeded) <= 0 ? "0" : "" + Math.Round(((24 *Convert.ToDouble(calcFormulaModel.PLWeekly4xBinsNeeded) - Convert.ToDouble(summaryModel.PLWeekly4xBinsNeeded)) / (24 * Convert.ToDouble(calcFormulaModel.PLWeekly4xBinsNeeded)) * 100)) + "%",
                                   PLWeekly5xBinsNeeded = Convert.ToDouble(summaryModel.PLWeekly5xBinsNeeded) <= 0 ? "0" : "" + Math.Round(((24 *Convert.ToDouble(calcFormulaModel.PLWeekly5xBinsNeeded) - Convert.ToDouble(summaryModel.PLWeekly5xBinsNeeded)) / (24 * Convert.ToDouble(calcFormulaModel.PLWeekly5xBinsNeeded)) * 100)) + "%",

                               };

            // Rows go in as totals, then machines, then growth; the growth row depends on both
            // rows before it. Growth per column is (capacity × machines − used) / (capacity ×
            // machines) × 100, rounded by Math.Round with its default to-even rule. For example,
            // 1200 PS spaces on 3 machines give (1680 − 1200) / 1680 = 28.57, shown as "29%". A
            // total of zero or less shows "0" with no percent sign, which also avoids dividing by
            // zero machines.
            CalcTable.Add(summaryModel);
            // The machines row sits second and holds whole-number counts as strings.
            CalcTable.Add(calcFormulaModel);
            // The growth row comes last; its values are percentage strings except where the guard
            // gives a bare "0".
            CalcTable.Add(growForm);
            #endregion
        }
        #endregion
    }
}
