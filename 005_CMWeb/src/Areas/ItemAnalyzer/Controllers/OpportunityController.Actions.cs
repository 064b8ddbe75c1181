/*
 * Serves the item-analysis screens for an opportunity: it lists, adds, edits and deletes
 * opportunities and their items, matches items against sales items, imports items from an uploaded
 * file and exports a rendered report. Most actions take the current opportunity id from
 * CMSession.Global["OpportunityID"], which _OpportunityItemsList sets when it is given an Id, and
 * several reload the item list with the query "opportunityid ={0}" to return it as a partial view.
 * Data objects are loaded with Get or GetList, changed, checked with IsValid and saved, and the
 * result of Save replaces the instance. The report frequency is kept in Session["RepFreq"], and
 * the machine types come from ActiveObject.MachineType as a comma-separated list. That list
 * decides whether usage is recalculated and whether Export warns about missing sizes. Errors are
 * caught and sent to views through ViewData["EditError"] or to the client as JSON messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Text; 
using System.Web.Mvc;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.ImportManager.Data;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.Util;
using PrireZa.Web.Base.Util.Helper;
using DevExpress.Data.Filtering;
using DevExpress.Web.Mvc;
using CMWeb.Areas.ItemAnalyzer.Models; 
using PrireZa.Web.Base;
using PrireZa.ImportManager.Data.Util;
using Csla;
using Csla.Validation;
using ValviVik.CribMaster.Localization; 
using Stimulsoft.Report;
using System.Xml;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.BOL.Managers;

namespace CMWeb.Areas.ItemAnalyzer.Controllers
{
    public partial class OpportunityController : PropertyBasePageController<OpportunityController, Opportunity>, ICMModel
    {
        /// <summary>
        /// gets calculation for OpportunityItem
        /// </summary>
        [System.Web.Mvc.HttpPost]
        public ActionResult _OpportunityCalcList(String freq, string machinetype)
        {
            // A non-null freq replaces the stored report frequency, and a null one keeps whatever
            // an earlier call left in Session["RepFreq"].
            if (freq != null)
                Session["RepFreq"] = freq; 
            // CalcTempDataset runs for the session's opportunity before CalcTable is handed to the
            // view, so the calculation must come first; ToString throws if the session holds no
            // opportunity id.
            CalcTempDataset(CMSession.Global["OpportunityID"].ToString() ,"");
            return PartialView(CalcTable);
        }

        /// <summary>
        /// Saves one edited field of the active opportunity and reports the outcome as JSON. Any
        /// exception becomes the message, so success is true only when nothing was thrown; a failed
        /// Save yields success false with e.Message.
        /// </summary>
        public override JsonResult UpdateField(string propertyname, string value)
        {
            string errMsg = string.Empty;
            try
            {
                // The machine-type combo box value is stored unchanged in MachineType, and other
                // actions split it on commas into ids; every other property name goes through the
                // base class mapping.
                if (propertyname.Equals("cbMachineTypes"))
                {
                    ActiveObject.MachineType = value;
                    // Save returns the saved object, so ActiveObject is replaced with it; keeping
                    // the old instance would leave later calls working on stale state.
                    ActiveObject = ActiveObject.Save(true);
                }
                else
                {
                    base.UpdateField(propertyname, value);
                    ActiveObject = ActiveObject.Save(true);
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
            }
            return Json(new { success = string.IsNullOrEmpty(errMsg), message = errMsg }); 
        }

        /// <summary>
        /// List all OpportunityItems
        /// </summary> 
        public ActionResult _OpportunityItemsList(string Id, String freq, string machinetype, string cmd)
        {
            // The report frequency is stored first, then the machine type, then a default
            // frequency of "1" if none was ever given, so later calls find a value in
            // Session["RepFreq"].
            if (freq != null)
                Session["RepFreq"] = freq; 
            // MachineType is changed only on the in-memory ActiveObject here; no Save is called in
            // this action.
            if (machinetype != null)
                ActiveObject.MachineType = machinetype; 
            if (Session["RepFreq"] == null)
                Session["RepFreq"] = "1"; 
            
            // With no Id the opportunity comes from the session. A given Id becomes the new
            // session opportunity and forces SELECTALL, so a freshly opened opportunity shows
            // every item checked.
            if (string.IsNullOrEmpty(Id))
                Id = CMSession.Global["OpportunityID"].ToString();
            else
            {
                CMSession.Global["OpportunityID"] = Id;
                cmd = "SELECTALL";
            }
            IList list = PrireZa.ImportManager.Data.OpportunityItem.GetList("opportunityid ={0}", string.Empty, CMSession.Global["OpportunityID"]);

            string[] machineTypeIds = ActiveObject.MachineType != null ? ActiveObject.MachineType.Split(',') : null;
            // When IsHSProLockChecked returns true for the selected machine types, the usage of
            // each item is recalculated from its CurrentUsage before it is listed; otherwise the
            // items are shown as loaded.
            bool isHSChecked = IsHSProLockChecked(machineTypeIds);
            
            if (isHSChecked)
            {
                foreach (OpportunityItem oppItem in list)
                {
                    PrireZa.Web.Base.Util.Utilities.CalcUsage(oppItem, oppItem.CurrentUsage, oppItem.OpportunityID.ToString(), isHSChecked);
                }
            }
            // checkedItems carries the client's selection as JSON, for example
            // {"12":true,"15":false}, and is used only when no cmd is given.
            string check = Request.Params["checkedItems"];

            // Process check all / uncheck all
            if (!string.IsNullOrEmpty(cmd))
            {
                // SELECTALL marks every listed item id as true; any other non-empty cmd clears the
                // selection to an empty dictionary.
                if (cmd == "SELECTALL")
                {
                    var checkedItems = new Dictionary<string, bool>();
                    foreach (var y in list.Cast<OpportunityItem>().ToList().Select(x => x.OpportunityItemID.ToString()))
                        checkedItems[y] = true;
                        // Runs once after the loop despite its indentation, because the foreach
                        // has no braces.
                        ViewData["CheckedItems"] = checkedItems;
                }
                else
                    ViewData["CheckedItems"] = new Dictionary<string, bool>();
            }
            else if (!string.IsNullOrEmpty(check))
            {
                ViewData["CheckedItems"] = new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize<Dictionary<string, bool>>(check);
            }
            
            // The item count is passed separately so the view can show it without counting the
            // model.
            ViewBag.countOppItems = list.Count;
             
            return PartialView(list);
        }
         
        /// <summary>
        /// Add a New Opportunity
        /// </summary>
        /// <param name="obj"></param>
        [System.Web.Mvc.HttpPost, System.Web.Mvc.ValidateInput(false)]
        public ActionResult AddNewOpportunity(
            [System.Web.Mvc.ModelBinder(typeof(CMModelBinder))] Opportunity obj)
        {
            // Invalid model state skips creation and appends every model error, with its
            // exception, to EditError. The posted object is kept in EditableObject so the form can
            // be shown again.
            if (ModelState.IsValid)
            {
                try
                {
                    Opportunity itemToEdit = Opportunity.Create();
                    // CreatePendingRecord hands back the stored record through itemToEdit, and its
                    // OpportunityID is passed to the view as OppNewId.
                    PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord(obj, out itemToEdit);
                    ViewData["OppNewId"] = itemToEdit.OpportunityID;
                }
                catch (Exception e)
                {
                    ViewData["EditError"] = e.Message;
                }

            }
            else {
                ViewData["EditError"] = "Please, correct all errors.";
                ViewData["EditableObject"] = obj;
                foreach (var error in ViewData.ModelState.Values.SelectMany(x => x.Errors))
                {
                    ViewData["EditError"] += string.Format("\n\r{0}\n\r{1}", error.ErrorMessage, error.Exception);
                }
            }
           
            // Return partial view  
            var list = Opportunity.GetAll();
            // Every outcome, success or error, returns the full opportunity list through
            // _LastOpportunities.
            return PartialView("_LastOpportunities", list);
        }
        
        /// <summary>
        /// Loads the opportunity by key and sets its safety stock level from a grid edit; an empty
        /// value clears the level to null.
        /// </summary>
        public void UpdateSafetyStockLevel(
                [System.Web.Mvc.ModelBinder(typeof(CMModelBinder))] Opportunity obj,
                int key, string field, string value)
        {
            obj = Opportunity.Get(key);
            // Convert.ToByte accepts only values from 0 to 255, so "300" or "abc" throws out of
            // this void action.
            if (string.IsNullOrEmpty(value))
                obj.SafetyStockLevel = null;
            else obj.SafetyStockLevel = Convert.ToByte(value); 
            // An object that fails its rules is left unsaved, and nothing is reported back to the
            // caller.
            if(obj.IsValid)
                obj = obj.Save();
        }
        /// <summary>
        /// Update Opportunity
        /// </summary>
        /// <param name="obj"></param> 
        [System.Web.Mvc.HttpPost, System.Web.Mvc.ValidateInput(false)]
        public ActionResult UpdateOpportunity(
            [System.Web.Mvc.ModelBinder(typeof(CMModelBinder))] Opportunity obj)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    // UpdatePendingRecord does the save, and any exception it throws is shown in
                    // EditError instead of failing the request.
                    PrireZa.ImportManager.Data.Util.Utilities.UpdatePendingRecord<Opportunity>(obj);

                }
                catch (Exception e)
                {
                    ViewData["EditError"] = e.Message;
                }

            }
            else {
                ViewData["EditError"] = "Please, correct all errors.";
            }

            // The list is reloaded after the update, so the grid shows the stored values whether
            // or not the update succeeded.
            var list = Opportunity.GetAll();
            return PartialView("_LastOpportunities", list); 

        }
        /// <summary>
        /// Delete an Opportunity
        /// </summary>
        /// <param name="OpportunityID">id of the Opportunity to delete</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpPost, System.Web.Mvc.ValidateInput(false)]
        public ActionResult DeleteOpportunity(int OpportunityID)
        {
            // Ids of zero or below skip the delete but still return the refreshed list.
            if (OpportunityID > 0)
            {
                try
                {
                    PrireZa.ImportManager.Data.Util.Utilities.DeletePendingObject<Opportunity>(OpportunityID); 
                }
                catch (Exception e)
                {
                    ViewData["EditError"] = e.Message;
                }
            }

            var list = Opportunity.GetAll();
            return PartialView("_LastOpportunities", list);
        }

        /// <summary>
        /// add a New OpportunityItem
        /// </summary>
        [System.Web.Mvc.HttpPost, System.Web.Mvc.ValidateInput(false)]
        public ActionResult AddNewItem(
            [System.Web.Mvc.ModelBinder(typeof(CMModelBinder))] OpportunityItem obj, 
            string CurrentUsage, string DefaultIssueQty)
        {

            // Without an opportunity in the session the id falls back to "0", so the item query
            // below looks up opportunity 0.
            string oppid = CMSession.Global["OpportunityID"] == null ? "0" : CMSession.Global["OpportunityID"].ToString(); 

            if (ModelState.IsValid)
            {
                try
                {
                    // An item is saved only when it has a description and a CurrentUsage argument
                    // was posted; otherwise nothing is stored and no error is set.
                    if (!string.IsNullOrEmpty(obj.ItemDescription) && !string.IsNullOrEmpty(CurrentUsage))
                    {
                        // Usage is recalculated from the posted CurrentUsage string only when the
                        // bound object's own CurrentUsage is also non-empty, and the HS flag
                        // passed is false.
                        if (!string.IsNullOrEmpty(obj.CurrentUsage)) 
                            PrireZa.Web.Base.Util.Utilities.CalcUsage(obj, CurrentUsage, oppid, false); 

                        if (obj.IsValid)
                        {
                            obj = obj.Save();
                        }
                    }
                }
                catch (Exception e)
                {
                    ViewData["EditError"] = e.Message;
                }

            }
            else {
                ViewData["EditError"] = "Please, correct all errors.";
                ViewData["EditableObject"] = obj;
                foreach (var error in ViewData.ModelState.Values.SelectMany(x => x.Errors))
                {
                    ViewData["EditError"] += string.Format("\n\r{0}\n\r{1}", error.ErrorMessage, error.Exception);
                }
            }
            // The list is reloaded for the session opportunity, so a failed add still shows the
            // current items.
            IList list = PrireZa.ImportManager.Data.OpportunityItem.GetList("opportunityid ={0}", string.Empty, oppid);

            return PartialView("_OpportunityItemsList", list);
        }

        /// <summary>
        /// Delete OppItems
        /// Called after deleting a record
        /// </summary>
        /// <param name="OpportunityItemID">id of the OpportunityItem to delete</param>
        /// <returns></returns>
        [System.Web.Mvc.HttpPost, System.Web.Mvc.ValidateInput(false)]
        public ActionResult DeleteItem(int OpportunityItemID)
        {
            // Same "0" fallback as AddNewItem, so the list below still renders when the session
            // holds no opportunity.
            string oppid = CMSession.Global["OpportunityID"] == null ? "0" : CMSession.Global["OpportunityID"].ToString(); 
            if (OpportunityItemID > 0)
            {
                try
                {
                    PrireZa.ImportManager.Data.Util.Utilities.DeletePendingObject<OpportunityItem>(OpportunityItemID);
                }
                catch (Exception e)
                {
                    ViewData["EditError"] = e.Message;
                }
            }

            IList list = PrireZa.ImportManager.Data.OpportunityItem.GetList("opportunityid ={0}", string.Empty, oppid);
            return PartialView("_OpportunityItemsList", list);
        }
                
        /// <summary>
        ///  Get the sales items matching an Opportunity's Item
        /// </summary> 
        public ActionResult _GridSalesItemMatch(String Id)
        {
            // The item's SalesItemID selects the linked sales item. When that item exists, its
            // maker, part and issue type drive the match instead of the values typed on the
            // opportunity item.
            var oppItem = OpportunityItem.Get(Id);
            var salesItem = pSalesItem.Get(oppItem.SalesItemID);

            // An item not yet in the repository is matched by its own maker, part and issue type.
            var list = pSalesItem.GetList("ManufacturerName = {0} and MfrPartNumber = {1} and DefaultIssueType = {2}", string.Empty,
                salesItem != null ? salesItem.ManufacturerName : oppItem.ManufacturerName, salesItem != null ? salesItem.MfrPartNumber : oppItem.MfrPartNumber,
                salesItem != null ? salesItem.DefaultIssueType : oppItem.DefaultIssueType);
            
            return PartialView("_GridSalesItemMatch", list);
        }  

        /// <summary>
        ///  Update Opportunity's Items
        /// </summary> 
        [System.Web.Mvc.HttpPost, System.Web.Mvc.ValidateInput(false)]
        public ActionResult UpdateOpportunityItem(string SalesId, string OppItemId)
        {
            // vaultItem is the sales item the user chose, and localItem is the sales item the
            // opportunity item already points to.
            var vaultItem  = pSalesItem.Get(SalesId);
            var oppItem    = OpportunityItem.Get(OppItemId);
            var localItem  = pSalesItem.Get(oppItem.SalesItemID);

            // An item not yet in the repository takes the chosen repository item's sizing itself.
            if (localItem == null)
            {
                oppItem.UpdateSizingWithSalesItem(vaultItem);
                if (oppItem.IsValid)
                    oppItem = oppItem.Save();
                return Json(new { success = oppItem.IsValid, msg = oppItem.BrokenRulesCollection.ToList() });
            }

            // Only the five size fields are copied from the chosen item; the maker, part and issue
            // type of the local item stay as they are.
            localItem.PSBinSize = vaultItem.PSBinSize;
            localItem.TBCoilSize = vaultItem.TBCoilSize;
            localItem.TBCoilSlot = vaultItem.TBCoilSlot;
            localItem.WSBinSize = vaultItem.WSBinSize;
            localItem.PLLockerSize = vaultItem.PLLockerSize;

            if (localItem.IsValid)
                localItem = localItem.Save();

            // After the sales item is saved, the first opportunity item linked to its SalesItemID
            // is reloaded and saved again, so it goes through its own rules after the sales item's
            // save.
            oppItem = OpportunityItem.GetFirst("[OpportunityItem].[SalesItemID] = {0}", string.Empty, localItem.SalesItemID); 

            if (oppItem.IsValid)
                oppItem = oppItem.Save();

            // The JSON reports the local sales item's validity and broken rules, not those of the
            // opportunity item.
            return Json(new {success = localItem.IsValid, msg = localItem.BrokenRulesCollection.ToList() });
        }  
        
       /// <summary>
       /// Builds the coil slot choices for a coil size and, for a stored item, the slot already
       /// selected.
       /// </summary>
       public ActionResult _TBCoilSlot(string Id, string CoilSize)
       {
           OpportunityItem oppItem =null;
            // Ids that are empty or start with "-" skip the lookup, so no TBCoilSlot is
            // preselected.
            if (!string.IsNullOrEmpty(Id) && !Id.StartsWith("-"))
            {
                oppItem = OpportunityItem.Get(Id);
                ViewData["TBCoilSlot"] = oppItem.TBCoilSlot;
            }
            
            List<string> coilSlotTypes = new List<string>();
            // Empty or "N/A" sizes give an empty choice list; any other text must parse as an
            // integer, or Convert.ToInt32 throws.
            if (!string.IsNullOrEmpty(CoilSize) && CoilSize != "N/A")
                coilSlotTypes = GetCoilSlotTypes(Convert.ToInt32(CoilSize));
            ViewData["CoilSlotTypes"] = coilSlotTypes.ToArray(); 
            return PartialView();
        }

        /// <summary>
        /// Maps a coil size to its slot types. A size without a case, such as 6, returns an empty
        /// list, and 10 returns Single, Large, Dual and Mini V Channel.
        /// </summary>
        private List<string> GetCoilSlotTypes(int p)
        {
            List<string> types = new List<string>();

            switch (p)
            {
                case 4:
                types.Add("Large");
                break;
                case 5:
                types.Add("Single");
                types.Add("Large");
                types.Add("Dual");
                break;
                case 7:
                types.Add("Single");
                types.Add("Large");
                types.Add("Dual");
                break;
                case 8:
                types.Add("Single");
                break;
                case 9:
                types.Add("Single");
                types.Add("Large");
                break;
                case 10:
                types.Add("Single");
                types.Add("Large");
                types.Add("Dual");
                types.Add("Mini V Channel");
                break;
                case 12:
                types.Add("Single");
                types.Add("Large");
                types.Add("Dual");
                break;
                case 15:
                types.Add("Single");
                types.Add("Large");
                types.Add("Dual");
                break;
                case 18:
                types.Add("Single");
                types.Add("Dual");
                break;
                case 20:
                types.Add("Mini V Channel");
                break;
                case 24:
                types.Add("Single");
                break;
                case 30:
                types.Add("Auger");
                break;
                case 32:
                types.Add("Single");
                types.Add("Mini V Channel");
                break;
            }
            return types;
        }

        public ActionResult FileImport()
        {
            // The opportunity id comes from ActiveObject when it is set, otherwise from the
            // session. It is assigned together with ApproveFlag before the upload is processed.
            UploadControlHelper.OpportunityId =ActiveObject != null 
                ? ActiveObject.OpportunityID
                : Convert.ToInt32(CMSession.Global["OpportunityID"]);

            UploadControlHelper.ApproveFlag = 0;
            // GetUploadedFiles reads the files posted by the ucParseConfigFile control, applies
            // ExcelValidationSettings and passes them to ucParseSalesItem_FileUploadComplete.
            DevExpress.Web.UploadedFile[] files = UploadControlExtension.GetUploadedFiles("ucParseConfigFile",
                UploadControlHelper.ExcelValidationSettings, UploadControlHelper.ucParseSalesItem_FileUploadComplete);

            // The action returns null, so it writes no view or JSON of its own.
            return null; 
        }

            public ActionResult CheckImportFile(string _status)
            {
                UploadControlHelper.OpportunityId =ActiveObject != null 
                    ? ActiveObject.OpportunityID
                    : Convert.ToInt32(CMSession.Global["OpportunityID"]);
                // _status is parsed into MatchingFlag and also kept as text in Status. A
                // non-numeric value makes Convert.ToInt32 throw before any data is uploaded, and
                // null gives 0.
                UploadControlHelper.MatchingFlag = Convert.ToInt32(_status);
                UploadControlHelper.Status = _status;

                // UploadData runs after the flags are set, and importedrows is read afterwards to
                // fill the localized count message.
                UploadControlHelper.UploadData();

                var returnedStatus = string.Format(MultiLanguageHelper.Localize("_0_records_uploaded"),
                    UploadControlHelper.importedrows);// importing success

                // The status is echoed back, so the client can relate the count message to the
                // request it sent.
                return Json(new { statusFromExcel = _status, returnedStatus = returnedStatus });
            }
                    
        /// <summary>
        ///  Get Sales Items Grid
        /// </summary> 
        public ActionResult _SalesItemGrid()
        {
            // Get model's list
            var list = pSalesItem.GetAll();

            // Return partial view
            return PartialView("_SalesItemGrid", list);
        }

        /// <summary>
        ///  Export the Opportunity's Items report
        /// </summary> 
        public ActionResult Export(string status, string rpttype, string hideProLock)
        {
            StringBuilder sb = new StringBuilder();
            // No "0" fallback is used here, so the session must already hold an opportunity id or
            // ToString throws.
            string oppid = CMSession.Global["OpportunityID"].ToString();

            IList list = PrireZa.ImportManager.Data.OpportunityItem.GetList("opportunityid ={0}", string.Empty, oppid);
            string[] machineTypeIds = ActiveObject.MachineType != null ? ActiveObject.MachineType.Split(',') : null;
            bool isMachineTypeValid = true;
            

            // ShowIndicator is called on each item before its BrokenRulesCollection is read. A
            // null status means the user has not yet confirmed, so broken rules are checked; any
            // non-null status skips the check.
            foreach (OpportunityItem item in list)
            {
                item.ShowIndicator();
                if (item.BrokenRulesCollection.Count > 0 && status == null)
                {
                    foreach (BrokenRule rule in item.BrokenRulesCollection)
                    {
                        // The first two characters of a rule's property are matched against
                        // MachineTypes values to get a machine type key. If the opportunity's
                        // split MachineType ids contain that key, the export stops with the prompt
                        // below.
                        if (machineTypeIds != null && machineTypeIds.Contains(string.Format("{0}", MachineTypes.FirstOrDefault(x => x.Value == rule.Property.Substring(0, 2)).Key)))
                            isMachineTypeValid = false;

                    }
                    if (!isMachineTypeValid)
                    {
                        {
                            sb.Append(item.BrokenRulesCollection[0].Description);
                            // The prompt is returned with the first broken rule's description, and
                            // a later call that carries a status skips this check.
                            return Json(new { project = "There are item(s) uploaded without a size value for the machine(s) specified for this opportunity. Would you still like to continue to export results?", failure = sb.ToString() });
                        }
                    }
                }
            }

            // Run Sti Report
            if (!rpttype.Equals("9", StringComparison.CurrentCultureIgnoreCase)) // SA rpttype = 9
            {
                // Report types other than "9" render a report; "4" uses the configuration analysis
                // template and any other value uses the by-machine template.
                var opp = Opportunity.Get(oppid);
                // Convert.ToBoolean needs "true" or "false" text in any case, and null gives
                // false.
                string xmlstring = GetXMLData(rpttype, Convert.ToBoolean(hideProLock));

                StiReport report = new StiReport();
                if (rpttype == "4")
                    report.Load(Server.MapPath("~/Content/Reports/ItemAnalyzer/IAConfigAnalysisRpt.mrt"));
                else
                    report.Load(Server.MapPath("~/Content/Reports/ItemAnalyzer/IAConfigAnalysisRptByMachine.mrt"));
                
                DataSet dataset = new DataSet();
                // The XML string is read into a DataSet whose tables become the report data under
                // the name XmlDataConnection.
                dataset.ReadXml(new XmlTextReader(new StringReader(xmlstring)));

                report.RegData("XmlDataConnection", dataset);

                report.Dictionary.Variables["OpportunityName"].Value = opp.OpportunityDescription;
                // The creator's name comes from the employee record of the opportunity's
                // EmployeeID, not from the opportunity itself.
                report.Dictionary.Variables["CreatedBy"].Value = EMPLOYEE.Get(opp.EmployeeID).Name;
                report.Dictionary.Variables["EndCustomerName"].Value = opp.Name;
                report.Dictionary.Variables["DateCreated"].Value = opp.OpportunityDate.ToString(); 
                report.Dictionary.Variables["OpportunityNumber"].Value = opp.OpportunityID.ToString(); 
                
                // Synchronize and Render follow the data registration and the variable
                // assignments, so the rendered document includes both.
                report.Dictionary.Synchronize();
                report.Render();

                // The report is saved to a temporary local file whose path is kept in
                // StiReportName. It is sent as a download named after the id, for example
                // Opportunity-42 plus the temp file's extension.
                string _filePath = TransportManager.GetTempExportFileName(0, TransportScheme.Local);
                report.SaveDocument(_filePath);
                CMSession.Global["StiReportName"] = _filePath;
                return File(_filePath, "application/octet-stream", "Opportunity-" + oppid + Path.GetExtension(_filePath));
            }

            // Only report type "9" reaches this line. sb is empty here because its one append is
            // followed by a return, so the result is success true with an empty project.
            return Json(new { success = sb.Length == 0,  project = sb.ToString() });
             

        }

        /// <summary>
        /// Returns the item detail form. "addnew" in any letter case creates an item bound to the
        /// session opportunity and keeps it in Session["OppItem"]; otherwise the item with Id is
        /// loaded.
        /// </summary>
        public ActionResult _OpportunityItemDetailData(string cmd, string Id)
        {
            string oppid = CMSession.Global["OpportunityID"] == null ? "0" : CMSession.Global["OpportunityID"].ToString();
            
            if("addnew".Equals(cmd, StringComparison.CurrentCultureIgnoreCase))
            {
                _oppItem = OpportunityItem.Create();
                _oppItem.OpportunityID = Convert.ToInt32(oppid);
                Session["OppItem"] = _oppItem;
                return PartialView(_oppItem); 
            }

            if (!string.IsNullOrEmpty(Id))
            {
                _oppItem = OpportunityItem.Get(Id);
                ViewData["OppItemId"] = Id;
                if (_oppItem != null)
                {
                    // Error-severity broken rules are copied into ModelState so the form shows
                    // them next to their properties; rules of other severities are left out.
                    foreach (var q in _oppItem.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error))
                        ModelState.AddModelError(q.Property, q.Description);
                }
            }
            // An empty Id passes _oppItem on as the field already holds it.
            return PartialView(_oppItem);
        }
        
        /// <summary>
        /// Edit OpportunityItems using code method
        /// </summary> 
        [System.Web.Mvc.HttpPost, System.Web.Mvc.ValidateInput(false)]
        public JsonResult SaveOpportunityItem(OpportunityItem viewmodel, string pageId,
            string currentusage, string defaultissueqty, string OpportunityItemID, string status)
        {
            string oppid = CMSession.Global["OpportunityID"] == null ? "0" : CMSession.Global["OpportunityID"].ToString();
            string[] machineTypeIds = ActiveObject.MachineType != null ? ActiveObject.MachineType.Split(',') : null;
            // The HS flag is worked out once from the opportunity's machine types and passed to
            // CalcUsage below.
            bool isHSChecked = IsHSProLockChecked(machineTypeIds);
            string message = string.Empty;
            bool duplicateFound = false;
            // IsNew is captured before any save, because the saved object returned by Save no
            // longer reports itself as new.
            bool newrecord = viewmodel.IsNew; 
            // An item that already exists for the opportunity is neither recalculated nor saved;
            // instead status becomes "-1" with the localized duplicate message.
            bool itemExists = OpportunityItem.OpportunityItemExists(viewmodel, viewmodel.OpportunityID);
            if(!itemExists)
            {
                if (!string.IsNullOrEmpty(currentusage))
                    PrireZa.Web.Base.Util.Utilities.CalcUsage(viewmodel, currentusage, oppid, isHSChecked);

                viewmodel.OpportunityID = Convert.ToInt32(oppid);
                if (viewmodel.IsValid)
                {
                    SalesItemStatuses salesItemStatus; 
                    byte? matchStatus;
                    // GetSalesItemMatch returns the matching sales item, if any, and reports
                    // through salesItemStatus how the entered data matched.
                    pSalesItem vaultItem = PrireZa.ImportManager.Data.Util.Utilities.GetSalesItemMatch(viewmodel, out salesItemStatus, out matchStatus, null);
                    // status carries the client's answer, and "undefined" means the question has
                    // not been asked yet. A Match with a found item then returns the override
                    // question and saves nothing. A repeated call with "1" takes the sales item's
                    // values, and any other value saves the entered ones.
                    if(salesItemStatus == SalesItemStatuses.Match && vaultItem != null && status == "undefined")
                    {
                        message = "We have detected a match between the current record and an existing vault record.<br>Do you want to override the current record with the vault's values?";
                        duplicateFound = true;
                    }
                    if(!duplicateFound)
                    {
                        // The match result is stored on the item as the byte value of the
                        // SalesItemStatuses enum.
                        viewmodel.SalesItemStatusNo = Convert.ToByte(salesItemStatus);
                        // With status "undefined" and a result other than Match, a found sales
                        // item still overwrites the maker, part, issue type, customer number and
                        // sizing.
                        if (vaultItem != null && (status == "1" || status == "undefined"))
                        {
                            viewmodel.ManufacturerName = vaultItem.ManufacturerName;
                            viewmodel.MfrPartNumber = vaultItem.MfrPartNumber;
                            viewmodel.DefaultIssueType = vaultItem.DefaultIssueType;
                            viewmodel.CustomerItemNumber = vaultItem.CustomerItemNumber;

                            viewmodel.UpdateSizingWithSalesItem(vaultItem);
                        }
                        viewmodel = viewmodel.Save();
                    }
                }
            }
            else
            {
                status = "-1";
                duplicateFound = true;
                message = MultiLanguageHelper.Localize("OppItemAlreadyExists");
            }     

            // success needs a valid item, no duplicate and an empty message. For example, a Match
            // prompt returns false with duplicateFound true and status still "undefined".
            return Json(new { success = viewmodel.IsValid && !duplicateFound && message.Length == 0, 
                    status = status, 
                    message = message, 
                    duplicateFound = duplicateFound,
                    opid = viewmodel.OpportunityItemID, 
                    rules = viewmodel.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error),
                    newRecord = newrecord
            });
        }


    }
}
