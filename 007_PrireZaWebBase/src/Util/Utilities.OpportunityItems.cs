/*
 * Moves item data between opportunity line items and the sales item repository. Imported rows
 * become OpportunityItem records matched against existing sales items through GetSalesItemMatch.
 * An imported row is either one SalesItemData of strings or a DataTable sheet merged with a
 * pSalesItem template. CreatepSalesItemRecord goes the other way: it pushes an opportunity item
 * and its detail rows into a repository sales item via CreateSalesItem. Each match result is
 * written into the static salesitemstatus and salesitemsizestatus fields and read right after the
 * call, so every caller of these methods shares those fields. CopyFields carries mapped column
 * values between records of one type without touching the primary key.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Web.Configuration;

using ValviVik.CribMaster.Util;

using PrireZa.ImportManager.Data;
using PrireZa.ImportManager.Data.Manager;
using PrireZa.ImportManager.Data.Util;

using WW = PrireZa.Web.Base.Util;

namespace PrireZa.Web.Base.Util
{

    using Csla.WORMapper;
    using Csla.WORMapper.Util;

    using DevExpress.XtraCharts;

    using ImportManager.Data;

    using SalesItemData = PrireZa.ImportManager.Data.Manager.SalesItemData;

    public partial class Utilities
    {
        /// <summary>
        /// Pushes one opportunity item into the repository. It builds a pSalesItem from the item's
        /// fields and lets CreateSalesItem match or create and save it. It then merges the item's
        /// OpportunityItemDetail rows into that sales item's detail list and links the item back
        /// through SalesItemID. importedrows is counted up only when CreateSalesItem returns a
        /// record.
        /// </summary>
        public static void CreatepSalesItemRecord(OpportunityItem item, ref int importedrows, bool overwriterepository)
        {
            // Within this initializer a PLMaxLockerCapacity of 0 becomes 1, so this path never
            // hands the repository a zero locker capacity; any other value is copied as is.
            pSalesItem newLine = new pSalesItem
            {
                ManufacturerName = item.ManufacturerName,
                MfrPartNumber = item.MfrPartNumber,
                ItemDescription = item.ItemDescription,
                CustomerItemNumber = item.CustomerItemNumber,
                PSBinSize = item.PSBinSize,
                TBCoilSize = item.TBCoilSize,
                TBCoilSlot = item.TBCoilSlot,
                TBRiser = item.TBRiser,
                TBVerticalPartition = item.TBVerticalPartition,
                TBFlipBar = item.TBFlipBar,
                PLLockerSize = item.PLLockerSize,
                PLMaxLockerCapacity = item.PLMaxLockerCapacity == 0 ? 1 : item.PLMaxLockerCapacity,
                DefaultIssueType = item.DefaultIssueType,
                PSPieBin = item.PSPieBin,
                Notes = item.Notes,
                ItemHeight = item.ItemHeight,
                ItemLength = item.ItemLength,
                ItemWeight = item.ItemWeight,
                ItemWidth = item.ItemWidth
            };

            var salesItem = CreateSalesItem(newLine, overwriterepository);

            if (salesItem != null)
            {
                // Loads the opportunity item's own detail rows, with its OpportunityItemID filling
                // {0} of the filter.
                var details = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, item.OpportunityItemID);

                foreach (var oid in details)
                {
                    // && binds tighter than ||, so each size forms its own pair: a detail matches
                    // when it shares a non-empty WSBinSize, PSLockerSize or TBCoilSize with the
                    // opportunity detail. A size left empty on the opportunity side never matches,
                    // so a detail with all three empty always gets a new row.
                    var detail = salesItem.SalesItemDetailList.FirstOrDefault(
                        q =>
                        !string.IsNullOrEmpty(oid.WSBinSize) && q.WSBinSize == oid.WSBinSize
                        || !string.IsNullOrEmpty(oid.PSLockerSize) && q.PSLockerSize == oid.PSLockerSize
                        || !string.IsNullOrEmpty(oid.TBCoilSize) && q.TBCoilSize == oid.TBCoilSize);

                    // No existing detail shares a size, so a new child is added and given the
                    // parent's SalesItemID.
                    if (detail == null)
                    {
                        detail = salesItem.SalesItemDetailList.AddNew();
                        detail.SalesItemID = salesItem.SalesItemID;
                    }

                    // All seven values are copied inside one BeginEdit/ApplyEdit pair, so a
                    // matched row is overwritten with the opportunity values, empty ones included.
                    detail.BeginEdit();
                    detail.WSBinSize = oid.WSBinSize;
                    detail.PSLockerSize = oid.PSLockerSize;
                    detail.TBCoilSize = oid.TBCoilSize;
                    detail.WSMaxBinCapacity = oid.WSMaxBinCapacity;
                    detail.TBCoilSlot = oid.TBCoilSlot;
                    detail.PSBinSize = oid.PSBinSize;
                    detail.PSMaxLockerCapacity = oid.PSMaxLockerCapacity;
                    detail.ApplyEdit();
                }

                // The detail list is saved only when at least one opportunity detail was merged.
                if (details.Count > 0) salesItem.SalesItemDetailList.Save();

                // Links the opportunity item to the repository record and saves it; the saved
                // result is assigned only to the local item variable.
                item.SalesItemID = salesItem.SalesItemID;
                item = item.Save();
                importedrows++;
            }
        }

        /// <summary>
        /// Adds one imported row, given as strings, to the opportunity unless OpportunityItemExists
        /// reports it already there. Status "1" lets a repository match overwrite the imported
        /// descriptive and size fields. A match that returns a sales item always sets SalesItemID
        /// and copies that item's detail rules.
        /// </summary>
        private static void CreateOpportunityItem(int OpportunityId, SalesItemData item, string status)
        {
            IList salesitemlist = new List<OpportunityItem>();
            // An empty PLMaxLockerCapacity becomes 1 and empty dimensions become null; other
            // values go through Convert and throw on non-numeric text. The four flags are true
            // only for "Yes" in any letter case, so "No", "Y" or empty give false. SalesItemID
            // starts at 0.
            salesitemlist.Add(
                new OpportunityItem
                    {
                        OpportunityID = OpportunityId,
                        ManufacturerName = item.ManufacturerName,
                        MfrPartNumber = item.MfrPartNumber,
                        ItemDescription = item.ItemDescription,
                        CustomerItemNumber = item.CustomerItemNumber,
                        EndUserNumber = item.EndUserNumber,
                        PSBinSize = item.PSBinSize,
                        TBCoilSize = item.TBCoilSize,
                        TBCoilSlot = item.TBCoilSlot,
                        PLLockerSize = item.PLLockerSize,
                        PLMaxLockerCapacity = string.IsNullOrEmpty(item.PLMaxLockerCapacity) ? 1 : Convert.ToInt32(item.PLMaxLockerCapacity),
                        DefaultIssueType = item.DefaultIssueType,
                        ItemHeight = string.IsNullOrEmpty(item.ItemHeight) ? (decimal?)null : Convert.ToDecimal(item.ItemHeight),
                        ItemWeight = string.IsNullOrEmpty(item.ItemWeight) ? (decimal?)null : Convert.ToDecimal(item.ItemWeight),
                        ItemWidth = string.IsNullOrEmpty(item.ItemWidth) ? (decimal?)null : Convert.ToDecimal(item.ItemWidth),
                        ItemLength = string.IsNullOrEmpty(item.ItemLength) ? (decimal?)null : Convert.ToDecimal(item.ItemLength),
                        TBRiser = "Yes".Equals(item.TBRiser, StringComparison.CurrentCultureIgnoreCase),
                        TBFlipBar = "Yes".Equals(item.TBFlipBar, StringComparison.CurrentCultureIgnoreCase),
                        TBVerticalPartition = "Yes".Equals(item.TBVerticalPartition, StringComparison.CurrentCultureIgnoreCase),
                        PSPieBin = "Yes".Equals(item.PSPieBin, StringComparison.CurrentCultureIgnoreCase),
                        SalesItemID = 0,
                        CurrentUsage = item.CurrentUsage,
                        DefaultIssueQty = item.DefaultIssueQty
                    });

            // The list holds just the one item built above, so this loop runs once.
            foreach (OpportunityItem s in salesitemlist)
            {
                // An item already on this opportunity is skipped silently: nothing is created or
                // saved.
                if (!OpportunityItem.OpportunityItemExists(s, OpportunityId))
                {
                    // Matches by the opportunity item, and the outcome lands in the shared status
                    // fields read below.
                    pSalesItem objsalesmatch = PrireZa.ImportManager.Data.Util.Utilities.GetSalesItemMatch(s, out salesitemstatus, out salesitemsizestatus, null);
                    var newopp = OpportunityItem.Create();
                    // Copies every mapped column except the primary key from the built item into
                    // the fresh record.
                    CopyFields(s, newopp);

                    // Match fields win only when status is "1". With any other status the imported
                    // values stay, though SalesItemStatusNo still records the match and
                    // SalesItemID is still set after the first save.
                    if (salesitemstatus == SalesItemStatuses.Match && status == "1")
                    {
                        //If match then use all of the matches fields over those of the excel import
                        newopp.PLLockerSize = objsalesmatch.PLLockerSize;
                        newopp.PLMaxLockerCapacity = objsalesmatch.PLMaxLockerCapacity;
                        newopp.PSBinSize = objsalesmatch.PSBinSize;
                        newopp.TBCoilSlot = objsalesmatch.TBCoilSlot;
                        newopp.TBCoilSize = objsalesmatch.TBCoilSize;
                        newopp.PSPieBin = objsalesmatch.PSPieBin;
                        newopp.SalesItemID = objsalesmatch.SalesItemID;
                        newopp.TBRiser = objsalesmatch.TBRiser;
                        newopp.TBFlipBar = objsalesmatch.TBFlipBar;
                        newopp.TBVerticalPartition = objsalesmatch.TBVerticalPartition;
                        newopp.Notes = objsalesmatch.Notes;
                        newopp.ManufacturerName = objsalesmatch.ManufacturerName;
                        newopp.MfrPartNumber = objsalesmatch.MfrPartNumber;
                        newopp.DefaultIssueType = objsalesmatch.DefaultIssueType;
                        newopp.CustomerItemNumber = objsalesmatch.CustomerItemNumber;
                        newopp.ItemDescription = objsalesmatch.ItemDescription;
                    }

                    // Stores the match outcome as its byte value.
                    newopp.SalesItemStatusNo = Convert.ToByte(salesitemstatus);

                    // An invalid record is dropped, with no save and no error raised here.
                    if (newopp.IsValid)
                    {
                        // This first save comes before any detail row is built, and those rows
                        // read OpportunityItemID from the saved object; each later Save result
                        // likewise replaces newopp.
                        newopp = newopp.Save();

                        // Stays true unless a copied match rule already has the import's
                        // WSBinSize, in which case the separate bin-size row below is not added.
                        bool saveoppitemdetail = true;

                        //If match then create detail lines for all of the matches rules.
                        if (salesitemstatus == SalesItemStatuses.Match && objsalesmatch != null)
                        {
                            // Each repository rule becomes a child detail of the new item and
                            // keeps its SalesItemDetailID as the link back.
                            var salesitemdetaillist = SalesItemDetail.GetReadOnlyList("SalesItemID = {0}", string.Empty, objsalesmatch.SalesItemID);
                            foreach (SalesItemDetail salesitemdetail in salesitemdetaillist)
                            {
                                OpportunityItemDetail oppitemdet = OpportunityItemDetail.CreateChild();
                                oppitemdet.OpportunityItemID = newopp.OpportunityItemID;
                                oppitemdet.PSLockerSize = salesitemdetail.PSLockerSize;
                                oppitemdet.PSMaxLockerCapacity = salesitemdetail.PSMaxLockerCapacity;
                                oppitemdet.PSBinSize = salesitemdetail.PSBinSize;
                                oppitemdet.SalesItemDetailID = salesitemdetail.SalesItemDetailID;
                                oppitemdet.TBCoilSize = salesitemdetail.TBCoilSize;
                                oppitemdet.TBCoilSlot = salesitemdetail.TBCoilSlot;
                                oppitemdet.WSBinSize = salesitemdetail.WSBinSize;
                                oppitemdet.WSMaxBinCapacity = salesitemdetail.WSMaxBinCapacity;
                                // Example: an import WSBinSize of "A" with match rules "A" and "B"
                                // gives two copied rows and no third. An import of "C" gets a
                                // third row for "C" below.
                                if (item.WSBinSize == salesitemdetail.WSBinSize)
                                {
                                    saveoppitemdetail = false;
                                }
                                newopp.OpportunityItemDetailList.Add(oppitemdet);
                            }

                            // SalesItemID is set here for any match whatever the status, and the
                            // copied children are saved with the item.
                            newopp.SalesItemID = objsalesmatch.SalesItemID;
                            newopp = newopp.Save();
                        }

                        // Runs when there was no match or no copied rule had this bin size, and
                        // only for a non-empty import bin size.
                        if (saveoppitemdetail && !string.IsNullOrEmpty(item.WSBinSize))
                        {
                            // There is a specified bin size 
                            OpportunityItemDetail oppitemdet = OpportunityItemDetail.CreateChild();
                            oppitemdet.OpportunityItemID = newopp.OpportunityItemID;
                            oppitemdet.WSBinSize = item.WSBinSize;
                            // An empty capacity defaults to 1; non-numeric text throws.
                            oppitemdet.WSMaxBinCapacity = string.IsNullOrEmpty(item.WSMaxBinCapacity) ? 1 : Convert.ToInt32(item.WSMaxBinCapacity);
                            newopp.OpportunityItemDetailList.Add(oppitemdet);
                            newopp = newopp.Save();
                        }

                        //ensure the usage for the item is calculated
                        if (!string.IsNullOrEmpty(s.CurrentUsage))
                        {
                            // Usage is recalculated from the built item's CurrentUsage text after
                            // the details exist, with the opportunity ID passed as a string, and
                            // the item is saved once more.
                            CalcUsage(newopp, s.CurrentUsage, OpportunityId.ToString(), false);
                            newopp = newopp.Save();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the repository sales item matching obj, or starts a new one when there is no match
        /// and overwriterepository is false. It fills obj's NA sizes from that target, copies obj
        /// onto it and saves it if valid. The target is returned whether or not it was saved, so a
        /// caller gets an unsaved object when validation fails.
        /// </summary>
        public static pSalesItem CreateSalesItem(pSalesItem obj, bool overwriterepository)
        {
            // Matches by the pSalesItem with the opportunity item argument null; the outcome goes
            // to the shared status fields.
            pSalesItem objsalesmatch = PrireZa.ImportManager.Data.Util.Utilities.GetSalesItemMatch(null, out salesitemstatus, out salesitemsizestatus, obj);

            // With overwriterepository true and no match, whatever GetSalesItemMatch returned
            // stays the target.
            if (salesitemstatus != SalesItemStatuses.Match
                && !overwriterepository)
            {
                objsalesmatch = pSalesItem.Create();
            }

            // A size given as NA takes the target's value, so CopyFields below writes that value
            // back instead of NA. For a new record that is whatever pSalesItem.Create left there.
            if (obj.PSBinSize == Utilities.NA)
            {
                obj.PSBinSize = objsalesmatch.PSBinSize;
            }

            if (obj.TBCoilSize == Utilities.NA)
            {
                obj.TBCoilSize = objsalesmatch.TBCoilSize;
            }

            if (obj.PLLockerSize == Utilities.NA)
            {
                obj.PLLockerSize = objsalesmatch.PLLockerSize;
            }

            // All mapped columns of obj except its primary key overwrite the target, so a matched
            // record keeps its own key while taking the incoming values.
            CopyFields(obj, objsalesmatch);

            if (objsalesmatch.IsValid)
            {
                objsalesmatch = objsalesmatch.Save();
            }

            return objsalesmatch;
        }

        /// <summary>
        /// Turns each row of an import sheet into a pending OpportunityItem, using the pSalesItem
        /// as a template. Template values win over the sheet's unless they are NA, zero or without
        /// a value. The built items go to CreatePendingRecord and are not saved as opportunity
        /// items here.
        /// </summary>
        private static void CreateOpportunityItem(DataTable dt, int OpportunityId, pSalesItem item)
        {
            Opportunity opp = Opportunity.Get(OpportunityId);

            string usgtypecolname = string.Empty;

            // The opportunity's UsageType picks the sheet column read for usage. Any value other
            // than 0, 1 or 2 leaves the name empty, so usage then comes only from the template.
            switch (opp.UsageType)
            {
                case 0:
                    usgtypecolname = "Current Weekly Usage";
                    break;
                case 1:
                    usgtypecolname = "Current 1 Month Usage";
                    break;
                case 2:
                    usgtypecolname = "Current 12 Month Usage";
                    break;
            }

            IList itemlist = null;

            // A null table creates nothing. Field<T> throws when a named column is missing or
            // holds another type, so the sheet needs each fixed column named below. Coil Qty and
            // Locker Qty must be integers, and the four dimensions decimals.
            if (dt != null)
            {
                itemlist = (from p in dt.AsEnumerable()
                            select new OpportunityItem
                            {
                                // Example: a template ManufacturerName of NA with OEM No. "X"
                                // gives "X", an empty OEM No. keeps NA, and any other template
                                // value ignores the sheet. Sizes fall back to null instead of NA.
                                // PLMaxLockerCapacity uses Locker Qty only when the template holds
                                // 0, and an empty cell then gives 0. CurrentUsage prefers
                                // ActiveUsageCol's number as text.
                                OpportunityID = OpportunityId,
                                ManufacturerName = item.ManufacturerName != NA ? item.ManufacturerName : !string.IsNullOrEmpty(p.Field<string>("OEM No.")) ? p.Field<string>("OEM No.") : item.ManufacturerName,
                                MfrPartNumber = item.MfrPartNumber != NA ? item.MfrPartNumber : !string.IsNullOrEmpty(p.Field<string>("OEM Part No.")) ? p.Field<string>("OEM Part No.") : item.MfrPartNumber,
                                ItemDescription = item.ItemDescription != NA ? item.ItemDescription : !string.IsNullOrEmpty(p.Field<string>("Description")) ? p.Field<string>("Description") : item.ItemDescription,
                                CustomerItemNumber = item.CustomerItemNumber != NA ? item.CustomerItemNumber : !string.IsNullOrEmpty(p.Field<string>("End User Part No.")) ? p.Field<string>("End User Part No.") : item.CustomerItemNumber,
                                EndUserNumber = !string.IsNullOrEmpty(p.Field<string>("End User No.")) ? p.Field<string>("End User No.") : null,
                                PSBinSize = item.PSBinSize != NA ? item.PSBinSize : !string.IsNullOrEmpty(p.Field<string>("Bin Size")) ? p.Field<string>("Bin Size") : null,
                                TBCoilSize = item.TBCoilSize != NA ? item.TBCoilSize : !string.IsNullOrEmpty(p.Field<string>("Coil Size")) ? p.Field<string>("Coil Size") : null,
                                TBCoilSlot = !string.IsNullOrEmpty(item.TBCoilSlot) ? item.TBCoilSlot : Convert.ToString(p.Field<int?>("Coil Qty")),
                                PLLockerSize = item.PLLockerSize != NA ? item.PLLockerSize : !string.IsNullOrEmpty(p.Field<string>("Locker Size")) ? p.Field<string>("Locker Size") : null,
                                PLMaxLockerCapacity = item.PLMaxLockerCapacity != 0 ? item.PLMaxLockerCapacity : p.Field<int?>("Locker Qty").GetValueOrDefault(),
                                DefaultIssueType = item.DefaultIssueType,
                                ItemHeight = item.ItemHeight.HasValue ? item.ItemHeight : p.Field<decimal?>("Height"),
                                ItemWeight = item.ItemWeight.HasValue ? item.ItemWeight : p.Field<decimal?>("Weight"),
                                ItemWidth = item.ItemWidth.HasValue ? item.ItemWidth : p.Field<decimal?>("Width"),
                                ItemLength = item.ItemLength.HasValue ? item.ItemLength : p.Field<decimal?>("Depth"),
                                TBRiser = item.TBRiser.HasValue ? item.TBRiser : "Yes".Equals(p.Field<string>("Riser"), StringComparison.CurrentCultureIgnoreCase),
                                TBFlipBar = item.TBFlipBar.HasValue ? item.TBFlipBar : "Yes".Equals(p.Field<string>("Flip Bar"), StringComparison.CurrentCultureIgnoreCase),
                                TBVerticalPartition = item.TBVerticalPartition.HasValue ? item.TBVerticalPartition : "Yes".Equals(p.Field<string>("Vert Partition"), StringComparison.CurrentCultureIgnoreCase),
                                PSPieBin = item.PSPieBin.HasValue ? item.PSPieBin : "Yes".Equals(p.Field<string>("Pie Bin"), StringComparison.CurrentCultureIgnoreCase),
                                SalesItemID = 0,
                                CurrentUsage = item.ActiveUsageCol.HasValue ? item.ActiveUsageCol.ToString() : usgtypecolname != string.Empty && !string.IsNullOrEmpty(p.Field<string>(usgtypecolname)) ? p.Field<string>(usgtypecolname) : null,
                                DefaultIssueQty = string.IsNullOrEmpty(item.DefaultIssueQty) ? null : item.DefaultIssueQty
                            }).ToList();
            }

            if (itemlist != null)
            {
                foreach (OpportunityItem i in itemlist)
                {
                    // Each built item is handed to CreatePendingRecord one at a time.
                    PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<OpportunityItem>(i);
                }
            }
        }

        /// <summary>
        /// Copies values by reflection, driven by the column map of the source type. Nothing
        /// happens unless the source implements IPrimaryKey. The property named by GetPrimaryKey is
        /// skipped, as are unmapped columns and properties the destination lacks or cannot write.
        /// Each property is found on the destination type but read from the source, so both must be
        /// instances of that type, as in each call here.
        /// </summary>
        internal static void CopyFields(object obj, object destination)
        {
            DataColumnInfoCollection dnfc = DatabaseHelper.GetColumnInfoCollection(obj.GetType());

            if (obj is IPrimaryKey)
            {
                string pk = ((IPrimaryKey)obj).GetPrimaryKey();

                foreach (DataColumnInfo dnf in dnfc.Columns)
                {
                    string destpropname = dnf.MappedPropertyName;

                    if (destpropname != null)
                    {
                        PropertyInfo pi = ReflectHelper.GetProperty(destination.GetType(), destpropname, BindingFlags.Instance | BindingFlags.Public);

                        if (pi != null && pi.CanWrite)
                        {
                            if (pi.Name != pk)
                            {
                                object propertyvalue = pi.GetValue(obj, null);
                                pi.SetValue(destination, propertyvalue, null);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Updates the usage and issue quantity of one stored opportunity item, with every argument
        /// given as a string. An empty CurrentUsage still replaces the stored text but skips
        /// CalcUsage. An invalid result is not saved, and no error is raised here.
        /// </summary>
        public static void SaveOpportunityItem(string CurrentUsage, string DefaultIssueQty, string OpportunityItemID, string OpportunityId)
        {
            OpportunityItem i = OpportunityItem.Get(OpportunityItemID);
            i.CurrentUsage = CurrentUsage;
            i.DefaultIssueQty = DefaultIssueQty;

            if (!string.IsNullOrEmpty(CurrentUsage))
            {
                CalcUsage(i, CurrentUsage, OpportunityId, false);
            }

            if (i.IsValid)
            {
                i = i.Save();
            }
        }
    }
}
