/*
 * Serves the item-analyzer pages for pSalesItem records: it lists and deletes items, loads one
 * into the inherited ActiveObject for editing, and manages its detail rows split into
 * weigh-station and locker grids. Most edit actions either reload ActiveObject by Id or reuse the
 * one already held, then save through CSLA-style Save calls and re-render a partial grid. New
 * items are checked for required identifiers and duplicates before saving. One RepositoryBuilder
 * kept in application state runs background crib analysis and repository saves; clients start a
 * run and then poll the status actions for progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Csla.Validation;
using Csla.WORMapper.Util;
using PrireZa.ImportManager.Data;
using PrireZa.ImportManager.Data.Util;
using DevExpress.Web;
using DevExpress.Web.Mvc;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.Util.Helper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Localization;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.ImportManager.Data.ItemRepository;

namespace CMWeb.Areas.ItemAnalyzer.Controllers 
{
    public class ItemController : PropertyBasePageController<ItemController, pSalesItem>, ICMModel
    {
        /// <summary>
        /// Static, so both are shared by every request and user of this controller; Properties
        /// resets both to null whenever that page is opened.
        /// </summary>
        private static DataTable dt = null;
        private static List<pSalesItem> founditemList = null;

        /// <summary>
        /// Kept in page-scoped session under "OppItem"; the "as" cast yields null when nothing is
        /// stored or the stored value is another type.
        /// </summary>
        public pSalesItem _salesItem
        {
            get { return CMSession.Page["OppItem"] as pSalesItem; }
            set { CMSession.Page["OppItem"] = value; }
        }
        [AuthorizeAttribute]
        public override ViewResult GridProperties()
        {
            return View();
        }

        public ActionResult _SalesItemsList()
        {
            IList list = pSalesItem.GetAll();
            return PartialView(list);
        }

        /// <summary>
        /// A cmd of "delete" removes the item and answers with JSON; any other cmd just re-renders
        /// the full list. The Id conversion sits inside the try, so a non-numeric Id comes back as
        /// an error message rather than an unhandled exception.
        /// </summary>
        [HttpPost]
        public ActionResult _SalesItemsList(string cmd, string Id)
        {
            if (cmd == "delete")
            {
                string message = string.Empty;
                try
                {
                    Utilities.DeletePendingObject<pSalesItem>(Convert.ToInt32(Id));
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                }
                // success is true exactly when no exception text was captured, e.g. a failed
                // delete with message "x" gives success false and responseText "x".
                return Json(new { success = message.Length == 0, responseText = message.ToString() });
            }
            else
            {
                IList list = pSalesItem.GetAll();
                return PartialView(list);
            }
        }
        public ActionResult FileImport()
        {
            // The upload control's completion callback does the parsing; returning null makes MVC
            // send an empty response rather than a view.
            UploadedFile[] UploadedFiles = UploadControlExtension.GetUploadedFiles("ucParseConfigFile", UploadControlHelper.ExcelValidationSettings, UploadControlHelper.ucParsepSalesItem_FileUploadComplete);
            return null;
        }

        /// <summary>
        /// "addnew" starts a fresh item, otherwise a non-empty Id loads one; with neither, the
        /// ActiveObject already held is shown again.
        /// </summary>
        public ActionResult _SalesItemDetailData(string cmd, string Id)
        {
            if (cmd == "addnew")
            {
                ActiveObject = pSalesItem.Create();
            }
            else if(!string.IsNullOrEmpty(Id))
            {
                ActiveObject = pSalesItem.Get(Id);
            }
            if (ActiveObject != null)
            {
                // Only Error-severity broken rules go into ModelState, keyed by property, so
                // warnings are not shown as field errors.
                foreach (var error in ActiveObject.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error))
                    ModelState.AddModelError(error.Property, error.Description);
            }
            return PartialView(ActiveObject);
        }
        /// <summary>
        /// An empty Id reuses the current ActiveObject. Filter "WeighStation" shows rows with
        /// WSBinSize set; any other filter, including null, shows rows with PSLockerSize set.
        /// </summary>
        public ActionResult _SalesItemDetailGrid(string Id,string filter)
        {
            if (!string.IsNullOrEmpty(Id))
                ActiveObject = pSalesItem.Get(Id);
            ViewData["SalesItemID"] = ActiveObject.SalesItemID;
            if (ActiveObject != null && filter == "WeighStation")
            {
                ViewData["_SalesItemDetailList"] = ActiveObject.SalesItemDetailList.Where(x => x.WSBinSize != null);
                return PartialView("_WeighStationCriteriaGrid");
            }
            else
            {
                ViewData["_SalesItemDetailList"] = ActiveObject.SalesItemDetailList.Where(x => x.PSLockerSize != null);
                return PartialView("_ProStockLockerCriteriaGrid");
            }
        }

        [HttpPost]
        [ValidateInputAttribute(false)]
        public ActionResult AddSalesItemDetail(SalesItemDetail viewmodel, string pageId, string Id,string filter)
        {
            // Reloads from the database only when no ActiveObject is held, so an item already in
            // memory keeps its unsaved changes.
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
            {
                ActiveObject = pSalesItem.Get(Id);
            }
            if (ActiveObject != null)
            {
                // The row is stamped with the parent's key before validation and save.
                viewmodel.SalesItemID = ActiveObject.SalesItemID;
                // Save is called on the parent so the whole object graph is persisted; its return
                // value replaces ActiveObject because Save hands back the saved instance.
                if (ViewData.ModelState.IsValid && viewmodel.IsValid)
                    ActiveObject = ActiveObject.Save();

            }
            if (filter == "WeighStation")
            {
                ViewData["_SalesItemDetailList"] = ActiveObject.SalesItemDetailList.Where(x => x.WSBinSize != null);
                // Only the weigh-station grid receives the posted row back, for redisplay.
                ViewData["ViewModel"] = viewmodel;
                return PartialView("_WeighStationCriteriaGrid");
            }
            else
            {
                ViewData["_SalesItemDetailList"] = ActiveObject.SalesItemDetailList.Where(x => x.PSLockerSize != null);
                return PartialView("_ProStockLockerCriteriaGrid");
            }
        }
        [HttpPost]
        [ValidateInputAttribute(false)]
        public ActionResult DeleteSalesItemDetail(SalesItemDetail viewmodel, string pageId, string Id, string filter)
        {
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
            {
                ActiveObject = pSalesItem.Get(Id);
            }
            if (ActiveObject != null)
            {
                // The posted row is removed from the parent's detail list and the parent is saved
                // straight away, without a validity check.
                ActiveObject.SalesItemDetailList.Remove(viewmodel);
                ActiveObject = ActiveObject.Save();

            }
            if (filter == "WeighStation")
            {
                ViewData["_SalesItemDetailList"] = ActiveObject.SalesItemDetailList.Where(x => x.WSBinSize != null);
                ViewData["ViewModel"] = viewmodel;
                return PartialView("_WeighStationCriteriaGrid");
            }
            else
            {
                ViewData["_SalesItemDetailList"] = ActiveObject.SalesItemDetailList.Where(x => x.PSLockerSize != null);
                return PartialView("_ProStockLockerCriteriaGrid");
            }
        }
        [HttpPost]
        [ValidateInputAttribute(false)]
        public ActionResult UpdateSalesItemDetail(SalesItemDetail viewmodel, string pageId, string Id, string filter)
        {
            // The row is found by its key in the ActiveObject already held; Id is not used to
            // reload here.
            SalesItemDetail target = ActiveObject.SalesItemDetailList.FindKey(viewmodel.SalesItemDetailID);
            // BeginEdit takes a snapshot so the four copied values are committed by ApplyEdit only
            // when the row is savable.
            target.BeginEdit();
            target.WSBinSize = viewmodel.WSBinSize;
            target.WSMaxBinCapacity = viewmodel.WSMaxBinCapacity;
            target.PSLockerSize = viewmodel.PSLockerSize;
            target.PSMaxLockerCapacity = viewmodel.PSMaxLockerCapacity;
            if (target.IsSavable)
                target.ApplyEdit(); 
            
            // The parent is saved only when valid; otherwise the grid shows the edited, unsaved
            // values.
            if (ActiveObject.IsValid)
            ActiveObject = ActiveObject.Save();

            if (filter == "WeighStation")
            {
                ViewData["_SalesItemDetailList"] = ActiveObject.SalesItemDetailList.Where(x => x.WSBinSize != null);
                ViewData["ViewModel"] = viewmodel;
                return PartialView("_WeighStationCriteriaGrid");
            }
            else
            {
                ViewData["_SalesItemDetailList"] = ActiveObject.SalesItemDetailList.Where(x => x.PSLockerSize != null);
                return PartialView("_ProStockLockerCriteriaGrid");
            }
        }
        public ActionResult _TBCoilSlot(string Id, string CoilSize)
        {
            // Ids starting with "-" skip the load, and then no TBCoilSlot value is placed in
            // ViewData.
            if (!string.IsNullOrEmpty(Id) && !Id.StartsWith("-"))
            {
                ActiveObject = pSalesItem.Get(Id);
                ViewData["TBCoilSlot"] = ActiveObject.TBCoilSlot;
            }
            List<string> slotTypes = new List<string>();
            // Empty or "N/A" sizes give an empty slot list; any other value must parse as an
            // integer, or Convert.ToInt32 throws.
            if (!string.IsNullOrEmpty(CoilSize)&& CoilSize != "N/A")
                slotTypes = GetCoilSlotTypes(Convert.ToInt32(CoilSize));
            ViewData["CoilSlotTypes"] = slotTypes.ToArray();
            return PartialView();
        }
        /// <summary>
        /// Maps a coil size to its allowed slot names, e.g. 10 gives Single, Large, Dual and Mini V
        /// Channel, 4 gives only Large; a size not listed, such as 6, gives an empty list.
        /// </summary>
        private List<string> GetCoilSlotTypes(int p)
        {
            List<string> slotTypes = new List<string>();
            switch (p)
            {
                case 4: slotTypes.Add("Large");
                    break;
                case 5: slotTypes.Add("Single");
                    slotTypes.Add("Large");
                    slotTypes.Add("Dual");
                    break;
                case 7: slotTypes.Add("Single");
                    slotTypes.Add("Large");
                    slotTypes.Add("Dual");
                    break;
                case 8: slotTypes.Add("Single");
                    break;
                case 9: slotTypes.Add("Large");
                    break;
                case 10: slotTypes.Add("Single");
                    slotTypes.Add("Large");
                    slotTypes.Add("Dual");
                    slotTypes.Add("Mini V Channel");
                    break;
                case 12: slotTypes.Add("Single");
                    slotTypes.Add("Large");
                    slotTypes.Add("Dual");
                    break;
                case 15: slotTypes.Add("Single");
                    slotTypes.Add("Large");
                    slotTypes.Add("Dual");
                    break;
                case 18: slotTypes.Add("Single");
                    slotTypes.Add("Dual");
                    break;
                case 20: slotTypes.Add("Mini V Channel");
                    break;
                case 24: slotTypes.Add("Single");
                    break;
                case 30: slotTypes.Add("Auger");
                    break;
                case 32:
                    slotTypes.Add("Single");
                    slotTypes.Add("Mini V Channel");
                    break;
            }
            return slotTypes;
        }

        [HttpPost]
        [ValidateInputAttribute(false)]
        public JsonResult SaveOpportunityItem(pSalesItem viewmodel, string pageId)
        {
            string msg = string.Empty;
            if (viewmodel.IsValid)
            {
                // Without a customer item number the item needs both a manufacturer name or part
                // number and a default issue type. Example: no customer number, part number "A"
                // and no issue type fails; adding an issue type passes.
                if (viewmodel.CustomerItemNumber == null && ((viewmodel.ManufacturerName == null && viewmodel.MfrPartNumber == null) || viewmodel.DefaultIssueType == null))
                {
                    msg = MultiLanguageHelper.Localize("ItemCreationError");
                }
                if (msg == string.Empty)
                {
                    // The duplicate check runs only after the identifier rule passes, and the item
                    // is saved only when no match exists.
                    bool SalesItemExists = pSalesItem.SalesItemExists(viewmodel);
                    
                        if (!SalesItemExists)
                            viewmodel = viewmodel.Save();
                        else
                        {
                            msg = MultiLanguageHelper.Localize("OppItemAlreadyExists");
                        }
                }

            }
            // SalesItemID is read after the save, so a newly stored item returns its assigned key;
            // a rejected one returns the posted value.
            return Json(new { success = viewmodel.IsValid && msg.Length == 0, SalesItemID = viewmodel.SalesItemID, responseText = msg, BrokenRules = viewmodel.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error) });
        }

        public ActionResult _WSBinSizing(string Id)
        {
            ActiveObject = pSalesItem.Get(Id);
            // The detail list goes into ViewData only when rows exist; Id is passed through as
            // KeyValueTo.
            if (ActiveObject.SalesItemDetailList.Count > 0)
            ViewData["_SalesItemDetailList"] = ActiveObject.SalesItemDetailList.Where(x => x.WSBinSize != null);
            ViewData["KeyValueTo"] = Id;
            return PartialView();
        }
        public override JsonResult UpdateField(string propertyname, string value)
        {
            string strError = string.Empty;

            // Edits an OpportunityItem detail rather than a sales-item detail: the first
            // OpportunityItem linked to the active item's SalesItemID, and its row whose ID
            // matches the request's "key" parameter.
            OpportunityItem ActiveOpportunityItem = OpportunityItem.GetFirst("SalesItemID = {0}",string.Empty,ActiveObject.SalesItemID);
            OpportunityItemDetail dtls = ActiveOpportunityItem.OpportunityItemDetailList.
                FirstOrDefault(x=>x.OpportunityItemDetailID == Convert.ToInt32(Request.Params["key"]));
            dtls.BeginEdit();
            try
            {
                // Only WSBinSize is handled, matched case-insensitively; other property names
                // still save both objects unchanged.
                if (propertyname.Equals("WSBinSize", StringComparison.CurrentCultureIgnoreCase))
                    dtls.WSBinSize = value;
                if (dtls.IsSavable) dtls.ApplyEdit();
                // The opportunity item is saved before the active sales item; an exception in
                // either is returned as responseText.
                ActiveOpportunityItem = ActiveOpportunityItem.Save();
                ActiveObject = ActiveObject.Save();
            }
            catch (Exception e)
            {
                strError = e.Message;
            }

            // success reflects only the row's validity and broken rules, so it can be true even
            // when a save threw and responseText carries the error.
            var result = Json(new { success = dtls.IsValid && dtls.BrokenRulesCollection.Count == 0, BrokenRules = dtls.BrokenRulesCollection, responseText = strError });

            return result;
        }

        [HttpPost]
        [ValidateInputAttribute(false)]
        public ActionResult DeleteItem(int SalesItemID)
        {
            // Ids of zero or below skip the delete; either way the full list is re-rendered, with
            // any failure shown through EditError.
            if (SalesItemID > 0)
            {
                try
                {
                    Utilities.DeletePendingObject<pSalesItem>(SalesItemID);
                }
                catch (Exception ex)
                {
                    ViewData["EditError"] = ex.Message;
                }
            }
            IList list = pSalesItem.GetAll();

            return PartialView("_SalesItemsList", list);
        }
        [AuthorizeAttribute]
        public ActionResult Properties(string Id)
        {
            // The Id is stored in global session as OpportunityID for later requests.
            CMSession.Global["OpportunityID"] = Id;
            dt = null;
            founditemList = null;
            return View();
        }
        /// <summary>
        /// Copies each mapped column's property value from obj to destination, skipping the primary
        /// key so the copy keeps its own identity. Nothing is copied unless obj implements
        /// IPrimaryKey. Properties are looked up on the destination type but read from obj, so obj
        /// must be an instance of the type that declares each property, typically the same type.
        /// </summary>
        internal static void CopyFields(object obj, object destination)
        {
            var columnInfoCol = Csla.WORMapper.DatabaseHelper.GetColumnInfoCollection(obj.GetType());
            if (obj is IPrimaryKey)
            {
                string primaryKeyName = ((IPrimaryKey)obj).GetPrimaryKey();
                foreach (DataColumnInfo colInfo in columnInfoCol.Columns)
                {
                    string mappedProp = colInfo.MappedPropertyName;
                    if (mappedProp == null) continue;
                    //We don't want to copy the PK to the new object
                    var prop = ReflectHelper.GetProperty(destination.GetType(), mappedProp,
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    if (prop != null && prop.Name != primaryKeyName)
                    {
                        var value = prop.GetValue(obj, null);
                        prop.SetValue(destination, value, null);
                    }
                }
            }
        }
       
        public ActionResult MultipleFileImport()
        {
            // Same upload pipeline as FileImport, but with a different completion callback and a
            // partial view as the response.
            UploadedFile[] UploadedFiles = UploadControlExtension.GetUploadedFiles("ucParseConfigFile", UploadControlHelper.ExcelValidationSettings, UploadControlHelper.ucParseSalesItem_FileUploadComplete);
            return PartialView();
        }
        /// <summary>
        /// Lazily creates one RepositoryBuilder in application state, shared by every user and
        /// request, so its settings, progress and cancel flag are global.
        /// </summary>
        RepositoryBuilder ItemBuilder
        {
            get
            {
                if (HttpContext.Application["RepoBuilderObject"] == null)
                {
                    HttpContext.Application["RepoBuilderObject"] = new RepositoryBuilder();
                }
                return HttpContext.Application["RepoBuilderObject"] as RepositoryBuilder;
            }
        }
        public async Task<ActionResult> StartSyncItemRepository()
        {
            // The response is sent only after the awaited task completes; progress is read
            // meanwhile by other requests through GetRepositoryBuilderStatus.
            await Task.Run(() => ItemBuilder.AnalyzeAllCribsAsync());
            return Json(new { responseText = "Calculation Started...", success = true });
        }

        public ActionResult GetRepositoryBuilderStatus()
        {
            // Reports progress such as "Analyzing Crib 3 of 10"; success mirrors Processing, so a
            // polling client can stop once it turns false.
            return Json(new { responseText = $"Analyzing Crib {ItemBuilder.CribsAnalyzed } of {ItemBuilder.TotalCribs}", success = ItemBuilder.Processing });
        }

        public ActionResult GetRepositoryBuilderSummary()
        {
            return Json(new { responseText = ItemBuilder.LastMessage });
        }
       
        public async Task<ActionResult> SaveItemsToItemRepository(bool overwrite, bool prefersize)
        {
            // The options are set on the shared builder before saving: prefersize true picks
            // LargestSize, false picks SmallestSize.
            ItemBuilder.OverWriteExistingItems = overwrite;
            if (prefersize)
                ItemBuilder.MultipleSizePreference = RepositoryBuilder.MultipleSizeOption.LargestSize;
            else
                ItemBuilder.MultipleSizePreference = RepositoryBuilder.MultipleSizeOption.SmallestSize;

            await Task.Run(()=> ItemBuilder.SaveItemsToRepositotyAsync() );
            return Json(new { responseText = MultiLanguageHelper.Localize("SavingItems"), success = true });
        }

        public ActionResult GetSaveRepositoryStatus()
        {
            return Json(new { responseText = ItemBuilder.LastMessage, success = ItemBuilder.Processing });
        }
        public ActionResult CancelRepoBuilder()
        {
            // Cancels whichever run the shared builder has in progress, whoever started it.
            ItemBuilder.CancelAsync();
            return Json(new { responseText = MultiLanguageHelper.Localize("Cancelled") });
        }

        /// <summary>
        /// Supplies model instances for binding: a pSalesItem only on a POST without a cmd,
        /// returning the held ActiveObject (otherwise null). For a SalesItemDetail an existing
        /// unsaved row is reused before a new one is added, so repeated calls don't pile up blank
        /// rows. Any other type gives null.
        /// </summary>
        object ICMModel.Create(Type modelType)
        {
            object obj = null;
            if (modelType.Equals(typeof(pSalesItem)))
            {
                if (Request.HttpMethod == "POST" && Request["cmd"] == null)
                {
                    if (ActiveObject != null)
                        obj = ActiveObject;
                }
            }
            else if (modelType.Equals(typeof(SalesItemDetail)))
            {
                //creating models in onetomany relation
                obj = ActiveObject.SalesItemDetailList.FirstOrDefault(q => q.IsNew);
                if (obj == null)
                    obj = ActiveObject.SalesItemDetailList.AddNew();
            }
            return obj;
        }
        object ICMModel.Get(object key, Type modelType)
        {
            object obj = null;
            // Lookup by key is handed to the inherited ICMModelGet.
            obj = this.ICMModelGet(key, modelType);
            return obj;
        }
    }

}
