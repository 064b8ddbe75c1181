/*
 * Builds an Excel export of the current opportunity and offers a static builder for a
 * ConfigAnalysis XML document. ExportToExcel creates one ClosedXML worksheet for each non-blank
 * tab value in the request. Each sheet holds the opportunity's name, sort and description, a
 * summary table built from CalcTable rows, and the full opportunity item list. Digits in a tab
 * value choose the machine blocks: "0" ProStock, "1" ToolBox, "2" WeightStation, and "3" or "4"
 * ProLock. Headings and data are written under the same conditions and in the same order, which
 * keeps every value under its heading. ConvertToXML hands the body to a replenishment-frequency or
 * a machine generator, depending on the report type.
 */
using ClosedXML.Excel;
using PrireZa.ImportManager.Data;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI.Controllers;
using DevExpress.Web.Mvc;
using DevExpress.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ValviVik.CribMaster.Localization;
using CMWeb.Areas.ItemAnalyzer.Models;


using System.Linq;
using System.Xml.Linq;
using Csla;
using Csla.Data;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.Web.Mvc.Internal;
using DevExpress.DataAccess.Sql;
using DevExpress.Utils;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using PrireZa.Web.Base.Session;
using PrireZa.ImportManager.Data.SolGenSizeCalculations;
using Csla.WORMapper;
using System.Web;

namespace CMWeb.Areas.ItemAnalyzer.Controllers
{
    public partial class OpportunityController : PropertyBasePageController<OpportunityController, Opportunity>, ICMModel
    {

        /// <summary>
        /// Reports back as JSON instead of streaming the file: the client gets FileName and, on
        /// Success, can fetch the workbook saved under ~/Temp. Each sheet is driven by a request
        /// value named tab1 to tab5, read through Request by key. Any exception inside the try ends
        /// the export and becomes ErrorMessage with Success false.
        /// </summary>
        public JsonResult ExportToExcel(string tab1, string tab2, string tab3, string tab4, string tab5)
        {
            // Stays empty unless an exception is caught, and the JSON Success flag is derived from
            // it being empty.
            string fileNotFoundErrorMsg = string.Empty;
            // Example: OpportunityID 42 gives "Opportunity-42.xlsx". The same name is used for the
            // saved path and the JSON reply, so every export of one opportunity uses one file
            // name.
            string excelFileName = string.Format("Opportunity-{0}.xlsx", this.ActiveObject.OpportunityID);

            try
            {
                var wb = new XLWorkbook();
                // Called once, before any sheet is built and ahead of the loops that read
                // CalcTable; the empty second argument is passed as is.
                CalcTempDataset(this.ActiveObject.OpportunityID.ToString(), "");

                // Fetched once and reused for every sheet. When it is null, the SizeType column is
                // left out of both the ProStock header and the item data rows, so those two null
                // checks must stay in step.
                SizingSolution sizeSolution = ProStockDrawerCalculation.GetDrawersForOpportunity(this.ActiveObject.OpportunityID);

                // Tabs run from 1 to 5, and a blank value skips its tab without adding a sheet.
                // Sheet names therefore keep the request number: values only in tab2 and tab5 give
                // sheets "Tab 2" and "Tab 5".
                for (int tabIndex = 1; tabIndex <= 5; tabIndex++)
                {
                    // Request returns null for a missing key, and null and empty values both lead
                    // to the continue below.
                    string tabType = Convert.ToString(Request["tab" + tabIndex]);
                    if (string.IsNullOrEmpty(tabType))
                    {
                        continue;
                    }

                    // Each index is used once per workbook, so the "Tab N" names never collide.
                    var sheet = wb.Worksheets.Add("Tab " + tabIndex);
                    // Rows 2 to 4 of column A hold fixed labels, with the opportunity values
                    // beside them in column B. A1 stays empty but falls inside the bold range.
                    sheet.Cell("A2").Value = "Name";
                    sheet.Cell("A3").Value = "Sort By";
                    sheet.Cell("A4").Value = "Description";
                    sheet.Range("A1:A4").Style.Font.Bold = true;

                    sheet.Cell("B2").Value = this.ActiveObject.Name;
                    sheet.Cell("B3").Value = this.ActiveObject.SortBy;
                    sheet.Cell("B4").Value = this.ActiveObject.OpportunityDescription;

                    // row1 is the heading row of the summary table, row 3, and each machine title
                    // goes one row above it, in row 2. Columns start at 6 (F), and the
                    // post-incremented offset moves one column per heading.
                    int row1 = 3;
                    int copy_col_index = 6; // left indent by 5
                    int copy_col_index_offset = 0; // offset for each column offset

                    //0
                    if (tabType.Contains("0"))
                    {
                        // Tab values are matched by substring, so one value can carry several
                        // digits. For example, "02" writes the ProStock and WeightStation blocks
                        // side by side in this fixed order. The title adds a total from the page
                        // session and is written above the block's first column before the offset
                        // moves.
                        string machineText = " - " + System.Convert.ToString(PrireZa.Web.Base.Session.CMSession.Page["PSTotalItems"]) + " Items";
                        sheet.Cell(row1 - 1, copy_col_index + copy_col_index_offset).Value = MultiLanguageHelper.Localize("ProStock") + machineText; ;
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PSBiWeeklyBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PSWeeklyBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PSWeekly2xBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PSWeekly3xBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PSWeekly4xBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PSWeekly5xBinsNeeded");
                    }
                    //1
                    if (tabType.Contains("1"))
                    {
                        // Same layout, starting where the previous block ended. With "01",
                        // ProStock takes F2 and F3 to K3, and ToolBox puts its title in L2 and its
                        // headings in L3 to Q3.
                        string machineText = " - " + System.Convert.ToString(PrireZa.Web.Base.Session.CMSession.Page["TBTotalItems"]) + " Items";
                        sheet.Cell(row1 - 1, copy_col_index + copy_col_index_offset).Value = MultiLanguageHelper.Localize("ToolBox") + machineText;
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("TBBiWeeklyCoilsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("TBWeeklyCoilsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("TBWeekly2xCoilsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("TBWeekly3xCoilsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("TBWeekly4xCoilsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("TBWeekly5xCoilsNeeded");
                    }
                    //2
                    if (tabType.Contains("2"))
                    {
                        string machineText = " - " + System.Convert.ToString(PrireZa.Web.Base.Session.CMSession.Page["WSTotalItems"]) + " Items";
                        sheet.Cell(row1 - 1, copy_col_index + copy_col_index_offset).Value = MultiLanguageHelper.Localize("WeightStation") + machineText;
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("WSBiWeeklyBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("WSWeeklyBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("WSWeekly2xBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("WSWeekly3xBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("WSWeekly4xBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("WSWeekly5xBinsNeeded");
                    }
                    //3 & 4
                    if (tabType.Contains("3") || tabType.Contains("4"))
                    {
                        // Digits 3 and 4 share one ProLock block and the same PL values; only the
                        // title differs. When both digits appear, the block is still written once
                        // and the "3" title is used.
                        string machineText = " - " + System.Convert.ToString(PrireZa.Web.Base.Session.CMSession.Page["PLTotalItems"]) + " Items";
                        sheet.Cell(row1 - 1, copy_col_index + copy_col_index_offset).Value = tabType.Contains("3") ? MultiLanguageHelper.Localize("ProLockMedSecurity") + machineText : MultiLanguageHelper.Localize("ProLockHighSecurity") + machineText;
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PLBiWeeklyBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PLWeeklyBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PLWeekly2xBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PLWeekly3xBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PLWeekly4xBinsNeeded");
                        sheet.Cell(row1, copy_col_index + copy_col_index_offset++).Value = MultiLanguageHelper.Localize("PLWeekly5xBinsNeeded");
                    }

                    // The post-incremented offset ends one past the last heading, so rows 2 to 3
                    // are bolded up to one empty column beyond the blocks. With only "0", the
                    // offset ends at 6 and columns F to L are bold.
                    sheet.Range(row1 - 1, copy_col_index, row1, copy_col_index + copy_col_index_offset).Style.Font.Bold = true;
                    // Bolds column F from the heading row down to row 6, the first three data rows
                    // included.
                    sheet.Range(row1, copy_col_index, row1 + 3, copy_col_index).Style.Font.Bold = true;

                    // Data rows start one column to the left of the headings. Each row's Title
                    // lands in column E, and its values line up under the headings from F onward.
                    copy_col_index = 5; // left indent by one column
                    row1 += 1; // row 4 (data row)

                    // CalcTable row i goes to sheet row 4 + i. Values follow the same block order
                    // and conditions as the headings above, and that match is what keeps each
                    // value under its heading.
                    for (int i = 0; i < CalcTable.Count; i++)
                    {
                        // Reset for every row, so each row starts again at column E.
                        copy_col_index_offset = 0;
                        var item = CalcTable[i];
                        sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.Title;
                        //0
                        if (tabType.Contains("0"))
                        {
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PSBiWeeklyBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PSWeeklyBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PSWeekly2xBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PSWeekly3xBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PSWeekly4xBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PSWeekly5xBinsNeeded;
                        }
                        //1
                        if (tabType.Contains("1"))
                        {
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.TBBiWeeklyCoilsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.TBWeeklyCoilsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.TBWeekly2xCoilsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.TBWeekly3xCoilsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.TBWeekly4xCoilsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.TBWeekly5xCoilsNeeded;
                        }
                        //2
                        if (tabType.Contains("2"))
                        {
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.WSBiWeeklyBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.WSWeeklyBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.WSWeekly2xBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.WSWeekly3xBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.WSWeekly4xBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.WSWeekly5xBinsNeeded;
                        }
                        //3 & 4
                        if (tabType.Contains("3") || tabType.Contains("4"))
                        {
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PLBiWeeklyBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PLWeeklyBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PLWeekly2xBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PLWeekly3xBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PLWeekly4xBinsNeeded;
                            sheet.Cell(row1 + i, copy_col_index + copy_col_index_offset++).Value = item.PLWeekly5xBinsNeeded;
                        }
                    }

                    sheet.Cell("E11").Value = "Opportunity Item List";

                    // Item List
                    var OpportunityItemList = OpportunityItem.GetList("opportunityid ={0}", "", new object[] { ActiveObject.OpportunityID });
                    // The item list header sits in row 10 from column A, and copy_col_offset
                    // counts the columns written so far.
                    int r = 10; int c = 1;
                    int copy_col_offset = 0;

                    // The 18 fixed columns run from A to R, so the first machine block always
                    // starts at column S.
                    sheet.Cell(r, c + copy_col_offset++).Value = "#";
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PrimaryItemNumber");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("SecondaryItemNumber");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("ManufacturerName");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("MfrPartNumber");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("ItemDescription");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("Length (in.)");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("Width (in.)");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("Height (in.)");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("Weight (lbs)");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("CurrentUsage");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("DefaultIssueType");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("BiWeeklyReplen");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("WeeklyReplen");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("WeeklyReplen2x");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("WeeklyReplen3x");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("WeeklyReplen4x");
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("WeeklyReplen5x");
                    if (tabType.Contains("0"))
                    {
                        // ProStock adds 8 columns, or 9 when a sizing solution exists and SizeType
                        // is inserted after the bin size. The data loop checks sizeSolution the
                        // same way so that later columns do not shift.
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PSBinSize");
                        if (sizeSolution != null)
                            sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("SizeType");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PSPieBin");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PSBiWeeklyBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PSWeeklyBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PSWeekly2xBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PSWeekly3xBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PSWeekly4xBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PSWeekly5xBinsNeeded");
                    }
                    if (tabType.Contains("1"))
                    {
                        // ToolBox adds 11 columns: size, slot, three accessory flags and six coil
                        // counts.
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("TBCoilSize");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("TBCoilSlot");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("TBFlipBar");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("TBRiser");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("TBVerticalPartition");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("TBBiWeeklyCoilsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("TBWeeklyCoilsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("TBWeekly2xCoilsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("TBWeekly3xCoilsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("TBWeekly4xCoilsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("TBWeekly5xCoilsNeeded");
                    }
                    if (tabType.Contains("2"))
                    {
                        // WeightStation adds six columns, and the first two are bin sizes rather
                        // than counts. The data rows write WSBinSizeBiWeekly and WSBinSizeWeekly
                        // in the same two positions.
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("WSBinSizeBiWeekly");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("WSBinSizeWeekly");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("WSWeekly2xBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("WSWeekly3xBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("WSWeekly4xBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("WSWeekly5xBinsNeeded");
                    }
                    if (tabType.Contains("3") || tabType.Contains("4"))
                    {
                        // ProLock adds 8 columns, shared by digits 3 and 4 as in the summary
                        // table.
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PLLockerSize");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PLMaxLockerCapacity");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PLBiWeeklyBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PLWeeklyBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PLWeekly2xBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PLWeekly3xBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PLWeekly4xBinsNeeded");
                        sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("PLWeekly5xBinsNeeded");
                    }
                    // Notes is always last, so its column depends on which blocks were written.
                    // With only "1", the 18 fixed columns plus 11 ToolBox columns put Notes in
                    // column 30, which is AD.
                    sheet.Cell(r, c + copy_col_offset++).Value = MultiLanguageHelper.Localize("Notes");
                    // Bolds rows 9 and 10 from column A to one column past Notes, because the
                    // offset was incremented after Notes was written.
                    sheet.Range(r - 1, c, r, c + copy_col_offset).Style.Font.Bold = true;

                    // Item rows start at row 11, directly below the header.
                    r++; c = 1;
                    for (int i = 0; i < OpportunityItemList.Count; i++)
                    {
                        copy_col_offset = 0;
                        var item = OpportunityItemList[i];
                        // CellRight(n) counts from the row's column A, so CellRight(0) is column A
                        // itself. Each incremented offset moves one column right, mirroring the
                        // header positions.
                        var cell = sheet.Cell(r + i, c).CellRight(copy_col_offset++);
                        cell.Value = item.OpportunityItemID;
                        // The identifier and description cells are set to text type right after
                        // their values, so these six columns are stored as text.
                        cell.DataType = XLDataType.Text;
                        cell = sheet.Cell(r + i, c).CellRight(copy_col_offset++);
                        cell.Value = item.CustomerItemNumber;
                        cell.DataType = XLDataType.Text;
                        cell = sheet.Cell(r + i, c).CellRight(copy_col_offset++);
                        cell.Value = item.EndUserNumber;
                        cell.DataType = XLDataType.Text;
                        cell = sheet.Cell(r + i, c).CellRight(copy_col_offset++);
                        cell.Value = item.ManufacturerName;
                        cell.DataType = XLDataType.Text;
                        cell = sheet.Cell(r + i, c).CellRight(copy_col_offset++);
                        cell.Value = item.MfrPartNumber;
                        cell.DataType = XLDataType.Text;
                        cell = sheet.Cell(r + i, c).CellRight(copy_col_offset++);
                        cell.Value = item.ItemDescription;
                        cell.DataType = XLDataType.Text;
                        // Dimensions, usage and replenishment values are assigned without forcing
                        // a data type.
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.ItemLength;
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.ItemWidth;
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.ItemHeight;
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.ItemWeight;
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.CurrentUsage;
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.DefaultIssueType;
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.BiWeeklyReplen;
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.WeeklyReplen;
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.WeeklyReplen2x;
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.WeeklyReplen3x;
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.WeeklyReplen4x;
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.WeeklyReplen5x;

                        if (tabType.Contains("0"))
                        {
                            // Cells here must follow the header order exactly. A block present in
                            // the header but missing here, or the reverse, shifts every later
                            // column including Notes.
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PSBinSize;
                            if (sizeSolution != null)
                            {
                                // Finds the first sizing entry whose OppItemID equals this item's
                                // id. The scan runs once per item, so its cost grows with items
                                // times sizing entries.
                                bool foundSize = false;
                                foreach(SizeRequirement size in sizeSolution.Items)
                                {
                                    if (size.OppItemID == item.OpportunityItemID)
                                    {
                                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = size.SizeType;
                                        foundSize = true;
                                        break;
                                    }
                                }
                                // With no match, a null value still fills the SizeType column, so
                                // PSPieBin and the counts stay under their headings.
                                if (!foundSize)
                                    sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = null;
                            }
                            // The nullable flag becomes text: null gives an empty string, true
                            // gives "Yes" and false gives "No".
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PSPieBin == null ? string.Empty : item.PSPieBin == true ? "Yes" : "No";
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PSBiWeeklyBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PSWeeklyBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PSWeekly2xBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PSWeekly3xBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PSWeekly4xBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PSWeekly5xBinsNeeded;
                        }
                        if (tabType.Contains("1"))
                        {
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.TBCoilSize;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.TBCoilSlot;
                            // The three accessory flags use the same null, Yes and No mapping as
                            // PSPieBin.
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.TBFlipBar == null ? string.Empty : item.TBFlipBar == true ? "Yes" : "No";
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.TBRiser == null ? string.Empty : item.TBRiser == true ? "Yes" : "No";
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.TBVerticalPartition == null ? string.Empty : item.TBVerticalPartition == true ? "Yes" : "No";
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.TBBiWeeklyCoilsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.TBWeeklyCoilsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.TBWeekly2xCoilsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.TBWeekly3xCoilsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.TBWeekly4xCoilsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.TBWeekly5xCoilsNeeded;
                        }
                        if (tabType.Contains("2"))
                        {
                            // The two bin sizes come first here, matching the WeightStation header
                            // order.
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.WSBinSizeBiWeekly;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.WSBinSizeWeekly;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.WSWeekly2xBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.WSWeekly3xBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.WSWeekly4xBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.WSWeekly5xBinsNeeded;
                        }
                        if (tabType.Contains("3") || tabType.Contains("4"))
                        {
                            // Locker size and capacity come before the six counts, matching the
                            // ProLock header order.
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PLLockerSize;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PLMaxLockerCapacity;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PLBiWeeklyBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PLWeeklyBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PLWeekly2xBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PLWeekly3xBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PLWeekly4xBinsNeeded;
                            sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.PLWeekly5xBinsNeeded;
                        }
                        // Notes closes the row in the same column as its header.
                        sheet.Cell(r + i, c).CellRight(copy_col_offset++).Value = item.Notes;
                    }
                }

                // The app-relative Temp folder is mapped to a server path. The workbook is saved
                // only after every tab has been written, so an exception in an earlier step leaves
                // no new file, although the reply still names it.
                wb.SaveAs(Request.MapPath("~/Temp/" + excelFileName));
            }
            catch (Exception exp)
            {
                // Only the message is kept and the exception is not rethrown, so the caller always
                // receives a JSON result.
                fileNotFoundErrorMsg = exp.Message;
            }

            // Success is true exactly when no message was captured. FileName is sent either way.
            return Json(new
            {
                Success = String.IsNullOrEmpty(fileNotFoundErrorMsg),
                FileName = excelFileName,
                ErrorMessage = fileNotFoundErrorMsg
            });
        }

        /// <summary>
        /// Static, so it reads the opportunity id from CMSession.Global rather than from the
        /// controller's ActiveObject. reporttype "4" selects the replenishment-frequency generator,
        /// and any other value, null included, selects the machine generator.
        /// </summary>
        public static XDocument ConvertToXML(string reporttype, bool hideProLock, string[] repfreq, string[] machines, List<CalcItemModel> temp)
        {
            string[] myStringArray = new string[] { "\r\n" };
            // The declaration sets version 1.0, UTF-8 and standalone "no". The ConfigAnalysis root
            // is handed to the generators before it is attached to the document.
            XDocument xdoc = new XDocument(new XDeclaration("1.0", "UTF-8", "no"));
            XElement root = new XElement("ConfigAnalysis");
            XElement parent = null;
            if (reporttype == "4")
                parent = GenerateRepFreqXml(hideProLock, repfreq, machines, temp, root, parent);
            else
            {
                // Convert.ToInt32 turns a missing (null) session value into 0, which is then
                // passed to the sizing lookup.
                int oppid = Convert.ToInt32(CMSession.Global["OpportunityID"]);
                var sizingSolution = ProStockDrawerCalculation.GetDrawersForOpportunity(oppid);
                // machines is an array, so this Contains is the LINQ exact element match, unlike
                // the substring match on tab values in ExportToExcel. The sizing-solution overload
                // is used only when machine "0" is listed and a solution exists.
                if (machines.Contains("0") && sizingSolution != null)
                    parent = GenerateMachineXml(hideProLock, repfreq, machines, temp, root, parent, sizingSolution);
                else
                    parent = GenerateMachineXml(hideProLock, repfreq, machines, temp, root, parent);

            }
            // The document ends up with the declaration and this single root element.
            xdoc.Add(root);
            return xdoc;
        }
    }
}
