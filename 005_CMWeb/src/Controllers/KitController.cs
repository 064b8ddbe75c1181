/*
 * Serves the kit screens of the web app: editing kit properties, selecting kits for routing,
 * assembling and disassembling kits, and inspecting kits. Much of the work is done on objects kept
 * in CMSession between requests rather than on request data alone. Selection filters and
 * quantities live in CMSession.Global; the assembler, disassembler, auto-assembler and transfer
 * manager live in CMSession.Controller; the inspected kit BOM lives in CMSession.Page. Entry
 * actions such as AssembleKit, DisassembleKit and InspectKit reset or load that state, and the
 * partial-view callbacks and JSON actions then change it step by step. Several JSON actions run
 * multi-step confirmation flows in which the client sends back a status or level string returned
 * by the previous call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ValviVik.CribMaster.Data;
using CMWeb.Models;
using DevExpress.Web.Mvc;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.Data.Util;
using System.Collections;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Localization;
using System.Reflection;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.BOL.Managers;
using System.Web.Configuration;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using DevExpress.Data.Filtering;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using Csla.Validation;
using Csla;
using KitManager = ValviVik.CribMaster.BOL.Managers.KitManager;

namespace CMWeb.Controllers
{
    public class KitController : PropertyBasePageController<KitController, ValviVik.CribMaster.Data.KIT>, ICMModel
    {
        #region BasePageController members
        /// <summary>
        /// Tells the base controller which type it loads and saves; Properties also passes it to
        /// the view through ViewBag.ModelType.
        /// </summary>
        protected override Type ObjectType { get { return typeof(KIT); } }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id)
        {
            // Loads the kit for id into ActiveObject and hands the same instance to the view as
            // its model.
            ActiveObject = GetObject(id, true);
            ViewData.Model = ActiveObject;
            ViewBag.ModelType = ObjectType;
            return View();
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(KIT viewmodel)
        {
            // A new line's kit: its setter is not public, so the binder leaves it.
            if (viewmodel.IsNew)
                UpdateField(viewmodel, "KitNumber", Request["KitNumber"]);
            // Custom fields and extended user data are copied from the posted editors into the kit
            // before SaveAndReturn, so they are saved together with the bound fields.
            GetCustomFieldsValues(viewmodel);
            GetExtendedData(viewmodel.ExtendUserDataObject);
            return SaveAndReturn(viewmodel);
        }

        /// <summary>
        /// Copies posted DevExpress editor values into the extended user data object by reflection.
        /// Editor ids run TemplateID, Data1 up to Data18, because i = 0 maps to TemplateID instead
        /// of Data0. A property is set only when it exists as a public instance property, is a
        /// writable string, and the posted value is not the literal text "null". Other properties
        /// are left unchanged.
        /// </summary>
        public void GetExtendedData(ExtendUserData obj)
        {            
            for (int i = 0; i <= 18; i++)
            {
                string id = "Data" + i;
                if (i==0)
                    id = "TemplateID";
                // Reads the editor value posted under this id in the current request.
                string value = DevExpress.Web.Mvc.EditorExtension.GetValue<string>(id);

                PropertyInfo propInfo = ReflectHelper.GetProperty(obj.GetType(), id, BindingFlags.Instance | BindingFlags.Public);
                if (propInfo != null && value != "null")
                {
                        if (propInfo.PropertyType.Equals(typeof(string)) && propInfo.CanWrite)
                            propInfo.SetValue(obj, value, null);
                }
            }
        }
        #endregion
        #region Kit selection on routing screen

        /// <summary>
        /// Optional extra SQL filter, kept in CMSession.Global, that GetKitList joins onto its base
        /// filter with AND.
        /// </summary>
        public static Csla.WORMapper.SQLFilterBuilder Filter
        {
            get { return CMSession.Global["KitController_KitFilter"] as Csla.WORMapper.SQLFilterBuilder; }
            set { CMSession.Global["KitController_KitFilter"] = value; }
        }

        /// <summary>
        /// Last list built by GetKitList, returned again while the filter matches _kitListFilter.
        /// </summary>
        static IList<INVENTRY> _kitList
        {
            get { return CMSession.Global["KitController_kitList"] as IList<INVENTRY>; }
            set { CMSession.Global["KitController_kitList"] = value; }
        }

        /// <summary>
        /// Components short of quantity, read by _KitInsufficientQtyGrid.
        /// </summary>
        public static IList<KitManager.KitEssence> KitShortage
        {
            get { return CMSession.Global["KitController_KitShortage"] as IList<KitManager.KitEssence>; }
            set { CMSession.Global["KitController_KitShortage"] = value; }
        }

        /// <summary>
        /// Quantities typed per item number in the kit selection grid. A read never returns null,
        /// because a missing or cleared entry is replaced with a new empty dictionary. Setting it
        /// to null is therefore how the popup and grid reset the quantities.
        /// </summary>
        public static Dictionary<string, int> KitQtyList
        {
            get
            {
                if (CMSession.Global["KitController_KitQtyList"]==null)
                    CMSession.Global["KitController_KitQtyList"] = new Dictionary<string, int>();
                return CMSession.Global["KitController_KitQtyList"] as Dictionary<string, int>;
            }
            set { CMSession.Global["KitController_KitQtyList"] = value; }
        }

        /// <summary>
        /// Builds the item list for the kit selection grid. With bItemsForKits false it keeps only
        /// active items of type Kit; with true it keeps any active item. A non-empty Filter is
        /// appended with AND. The list is loaded sorted by ITEMNUMBER and cached in _kitList. A
        /// later call returns the cached list when object.Equals reports the new builder equal to
        /// _kitListFilter and the list is still in session.
        /// </summary>
        public static IList<INVENTRY> GetKitList(bool bItemsForKits = false)
        {
            SQLFilterBuilder sbFilter = new SQLFilterBuilder();

            if (bItemsForKits)
                sbFilter.AppendFormat("INACTIVEITEM IS NULL OR INACTIVEITEM=0");
            else
                sbFilter.AppendFormat("ITEMTYPE={0} AND (INACTIVEITEM IS NULL OR INACTIVEITEM=0)", (int)ItemTypes.Kit);

            if (Filter != null && !Filter.IsEmpty)
            {
                sbFilter.AppendWhereSQL("AND", Filter);
            }

            if (object.Equals(sbFilter, _kitListFilter) && _kitList != null)
            {
                return _kitList;
            }

            _kitList = ObjectListFactory.GetPagedEditableRootList(typeof(INVENTRY), sbFilter.GetFilterString(), "ITEMNUMBER", sbFilter.Parameters) as IList<INVENTRY>;
            _kitListFilter = sbFilter;

            return _kitList;
        }

        /// <summary>
        /// Filter builder that produced the cached _kitList. Unlike the list, it is a static field
        /// and not a session value.
        /// </summary>
        static SQLFilterBuilder _kitListFilter = null;

        public ActionResult _KitSelectionPopup()
        {
            // Opening the popup starts with no quantities entered.
            KitQtyList = null;
            return PartialView();
        }

        public ActionResult _KitSelectionGrid(string refresh)
        {
            // Any non-empty refresh value also clears the entered quantities before the grid
            // reloads.
            if (!string.IsNullOrEmpty(refresh))
                KitQtyList = null;

            var kitList = GetKitList(false);

            ViewData.Model = kitList;
            // An empty or missing list shows the localized no-kits message instead of rows.
            if (kitList == null || kitList.Count <= 0)
                ViewData["NoKitItems"] = MultiLanguageHelper.Localize("No_Kit_items_found_that_can_be_used_at_this_time");
            return PartialView();
        }

        /// <summary>
        /// Stores one quantity from the selection grid. The editor name carries the item number
        /// after the txtqty_ prefix, so txtqty_A100 with value 3 sets KitQtyList["A100"] to 3,
        /// replacing any earlier entry. A non-numeric or out-of-range value, or a name shorter than
        /// the prefix, throws inside the try and comes back as hasError with the exception message.
        /// </summary>
        public JsonResult KitQtyUpdate(string propertyname, string value)
        {
            string message = string.Empty;

            try
            {
                string itemNum = propertyname.Substring("txtqty_".Length);
                if (KitQtyList.ContainsKey(itemNum))
                    KitQtyList[itemNum] = Convert.ToInt32(value);
                else
                    KitQtyList.Add(itemNum, Convert.ToInt32(value));
            }
            catch (Exception _e)
            {
                message = _e.Message;
            }

            return Json(new { hasError = !string.IsNullOrEmpty(message), message = message });
        }

        public ActionResult _KitInsufficientQtyPopUp()
        {
            return PartialView();
        }

        public ActionResult _KitInsufficientQtyGrid()
        {
            ViewData.Model = KitShortage;
            return PartialView();
        }
        #endregion
        #region Assembling

        /// <summary>
        /// Decides whether the components grid, the proposed transfers grid and Assembler act on
        /// Kitty or on KittyDisassemble. It reads as false until it is first set.
        /// </summary>
        public bool IsAssembling
        {
            get
            {
                if (CMSession.Controller["_bAssembling"] == null)
                    CMSession.Controller["_bAssembling"] = false;
                return (bool)CMSession.Controller["_bAssembling"];
            }

            set { CMSession.Controller["_bAssembling"] = value; }
        }

        /// <summary>
        /// Assembly object kept in session and created on first read when absent, so setting it to
        /// null makes the next read start a fresh one.
        /// </summary>
        public KitManager.KitAssembler Kitty
        { 
            get 
            {
                if (CMSession.Controller["_kitty"] == null)
                    CMSession.Controller["_kitty"] = TransactionableObject<KitManager.KitAssembler>.Create();
                return CMSession.Controller["_kitty"] as KitManager.KitAssembler;
            }
            set { CMSession.Controller["_kitty"] = value; }
        }

        /// <summary>
        /// Localized summary of the created transfers, set after a save and returned to the client
        /// by the auto-complete actions.
        /// </summary>
        public string CreatedTransfersMessage
        {
            get { return CMSession.Controller["CreatedTransfersMessage"] as string; }
            set { CMSession.Controller["CreatedTransfersMessage"] = value; }
        }

        /// <summary>
        /// Created on first read, from Kitty when assembling and from KittyDisassemble otherwise.
        /// The callbacks set it to null after the kit changes, so the next read rebuilds it from
        /// the current kit. InspectKitSave sets it directly from the inspected BOM.
        /// </summary>
        public AutoAssembler Assembler
        {
            get
            {
                if (CMSession.Controller["_autoAssembler"] == null)
                {
                    if (IsAssembling)
                        CMSession.Controller["_autoAssembler"] = AutoAssembler.Create(Kitty);
                    else
                        CMSession.Controller["_autoAssembler"] = AutoAssembler.Create(KittyDisassemble);
                }
                return CMSession.Controller["_autoAssembler"] as AutoAssembler;
            }
            set { CMSession.Controller["_autoAssembler"] = value; }
        }

        /// <summary>
        /// Transfer manager for the current transfer batch, built in GetAssemblerProperties or at
        /// level 0 of AssemblyAutoCompleteTransfer and reused by the later levels.
        /// </summary>
        public TransferManager TrnsfManager
        {
            get { return CMSession.Controller["_transferManager"] as TransferManager; }
            set { CMSession.Controller["_transferManager"] = value; }
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult AssembleKit(string id, string Cribbin)
        {
            // The mode must be set first, because Assembler and the shared grids choose Kitty or
            // KittyDisassemble from it.
            IsAssembling = true;
            ResetSessionKit();
            if (Kitty == null)
                Kitty = TransactionableObject<KitManager.KitAssembler>.Create();

            // id is the kit item number. An explicit crib bin is used when given; otherwise the
            // kit picks its default one.
            Kitty.ItemNumber = id;
            if (!string.IsNullOrEmpty(Cribbin))
                Kitty.CribBin = Cribbin;
            else
                Kitty.SetDefaultCribBin();

            // Clearing first drops the errors left by model binding. The kit's broken rules are
            // then copied into ModelState so the view shows them next to the fields.
            ModelState.Clear();
            if (!Kitty.IsValid)
            {
                foreach (var item in Kitty.BrokenRulesCollection)
                    ModelState.AddModelError(item.Property, item.Description);
            }

            return View(Kitty);
        }

        /// <summary>
        /// Drops all assembly, disassembly and transfer state from session. Kitty and
        /// KittyDisassemble come back as new objects on their next read, and Assembler is rebuilt
        /// from whichever one is current.
        /// </summary>
        private void ResetSessionKit()
        {
            Kitty = null;
            KittyDisassemble = null;
            Assembler = null;
            TrnsfManager = null;
            CreatedTransfersMessage = null;
        }

        /// <summary>
        /// Handles one edit on the assembly form and re-renders it. A non-empty itemNum selects
        /// another kit: crib bin and serial are cleared, quantity is reset to 1, and the default
        /// crib bin is chosen. Otherwise the action depends on whether cribBin matches the current
        /// crib bin.
        /// </summary>
        public ActionResult _AssembleKitCallback(string itemNum, string cribBin, string serialId, string quantity, string refresh)
        {
            // A non-empty refresh starts over in assembly mode with fresh session objects.
            if (!string.IsNullOrEmpty(refresh))
            {
                IsAssembling = true;
                ResetSessionKit();
            }

            if (!string.IsNullOrEmpty(itemNum))
            {
                Kitty.ItemNumber = itemNum;
                Kitty.CribBin = null;
                Kitty.SerialID = null;
                Kitty.Quantity = 1;

                Kitty.SetDefaultCribBin();
            }
            else 
            {
                // If the crib bin is unchanged, serial and quantity are taken from the request;
                // quantity "3" sets 3, while an empty quantity keeps the current value. If the
                // crib bin changed, it is stored and the serial is cleared. Empty strings are
                // stored as null.
                if (Kitty.CribBin == cribBin)
                {
                    Kitty.SerialID = string.IsNullOrEmpty(serialId) ? null : serialId;
                    Kitty.Quantity = string.IsNullOrEmpty(quantity) ? Kitty.Quantity : Convert.ToInt32(quantity);
                }
                else
                {
                    Kitty.CribBin = string.IsNullOrEmpty(cribBin) ? null : cribBin;
                    Kitty.SerialID = null;
                }
            }

            // The kit is prepared again after each change. The cached Assembler is dropped so it
            // is rebuilt from this state.
            Kitty.PrepareForAssembly();
            Assembler = null;
            
            ModelState.Clear();
            if (!Kitty.IsValid)
            {
                foreach (var item in Kitty.BrokenRulesCollection)
                    ModelState.AddModelError(item.Property, item.Description);
            }

            return PartialView(Kitty);
        }

        /// <summary>
        /// Shows the components of whichever object IsAssembling selects.
        /// </summary>
        public ActionResult _KitComponentsGrid()
        {
            if (IsAssembling)
                return PartialView(Kitty.KitBOMObject.Components);
            else
                return PartialView(KittyDisassemble.KitBOMObject.Components);

        }

        public ActionResult _ProposedTransfersGrid()
        {
            if (IsAssembling)
                return PartialView(Kitty.GetTransferRequestList());
            else
                return PartialView(KittyDisassemble.GetTransferRequestList());
        }

        /// <summary>
        /// Recomputes the proposed transfers from scratch for a valid kit. An invalid kit or an
        /// exception gives a non-empty message, so an empty message means success.
        /// </summary>
        [HttpPost]
        public JsonResult ComputeTransfers()
        {
            string message = string.Empty;

            try
            {
                if (Kitty.IsValid)
                {
                    DoComputeTransfers(bForceReset: true);
                }
                else
                    message = MultiLanguageHelper.Localize("TheModelIsNotValid");
            }
            catch (Exception _e)
            {
                message = _e.Message;
            }

            return Json(new { message = message });
        }

        /// <summary>
        /// Same as ComputeTransfers, but an existing transfer list is kept, so switching tabs does
        /// not redo the computation.
        /// </summary>
        [HttpPost]
        public JsonResult ComputeTransfersTabClick()
        {
            string message = string.Empty;

            try
            {
                if (Kitty.IsValid)
                {
                    DoComputeTransfers(bForceReset: false);
                }
                else
                    message = MultiLanguageHelper.Localize("TheModelIsNotValid");
            }
            catch (Exception _e)
            {
                message = _e.Message;
            }

            return Json(new { message = message });
        }

        /// <summary>
        /// Computes only when forced or when no transfers exist yet. Preparation runs before
        /// computing so the transfers reflect the current kit fields.
        /// </summary>
        private void DoComputeTransfers(bool bForceReset = false)
        {
            if (bForceReset || Kitty.TransferList.Count == 0)
            {
                Kitty.PrepareForAssembly();
                Kitty.ComputeTransfers();
            }
        }


        /// <summary>
        /// Returns the first broken rule that GetFirstBrokenRule finds for RuleSeverity.Warning on
        /// Kitty, or an empty message when it finds none.
        /// </summary>
        [HttpPost]
        public JsonResult CheckAssembleBrokenRules()
        {
            string brokenRuleMessage = string.Empty;

            BrokenRulesAnalyzer.GetFirstBrokenRule(Kitty, RuleSeverity.Warning, out brokenRuleMessage);

            return Json(new { message = brokenRuleMessage });
        }

        /// <summary>
        /// Saves the assembly and keeps the returned object as Kitty. The created-transfers message
        /// is then built from its transfer count, quantity and item number. A DataPortalException
        /// reports the message of the business exception it wraps, not its own.
        /// </summary>
        [HttpPost]
        public JsonResult SaveAssembleKit(string cribBin, string serialId, string quantity)
        {
            string errorMsg = string.Empty;

            try
            {
                Kitty = Kitty.Save();
                CreatedTransfersMessage = string.Format(MultiLanguageHelper.Localize("Created_0_tranffor_1_assembofitm_2"), Kitty.TransferList.Count, Kitty.Quantity, Kitty.ItemNumber);
            }
            catch (DataPortalException _ex)
            {
                errorMsg = _ex.BusinessException.Message;
            }
            catch (Exception _ex)
            {
                errorMsg = _ex.Message;
            }

            return Json(new { message = errorMsg });
        }

        public ActionResult _AssemblyTransferNotifyPopup()
        {
            return PartialView();
        }

        /// <summary>
        /// Applies the two client options to Assembler and returns the batch and kit identifiers
        /// with the created-transfers message. A trsfOption of "true" becomes TransferOption 1 and
        /// "false" becomes 0. A transfer manager for the batch is built only when serial ids are
        /// auto-selected; otherwise TrnsfManager stays null.
        /// </summary>
        public JsonResult GetAssemblerProperties(string autoSelectOption, string trsfOption)
        {
            Assembler.AutoSelectSerialId = Convert.ToBoolean(autoSelectOption);
            Assembler.TransferOption = (Convert.ToBoolean(trsfOption) ? 1 : 0);

            TrnsfManager = null;

            if (Assembler.AutoSelectSerialId)
            {
                // The batch id fills the {0} placeholder of the filter text.
                TrnsfManager = TransferManager.CreateForAutoComplete("TRANSFERBATCHID={0}", Assembler.AutoSelectSerialId, Assembler.TransferBatchId);
            }

            return Json(new 
            { 
                tranferid = Assembler.TransferBatchId,
                kititemnumber = Assembler.KitItemNumber,
                kitserialid = Assembler.KitSerialId,
                createdMessages = CreatedTransfersMessage
            });
        }

        /// <summary>
        /// Completes the assembly transfers in stages given by slevel; a stage may stop and return
        /// the level to resume from in a later call. Level 0 applies the options and loads the
        /// batch's transfers, level 1 checks validity and warnings, level 2 saves, and level 3
        /// counts transfers for the report. The final reply has level 4. Example: slevel 0 finding
        /// 2 serialized transfers without a serial id returns level 1 and failedSerialCount 2. A
        /// call with slevel 1 and scount 2 then returns level 3 without saving.
        /// </summary>
        public JsonResult AssemblyAutoCompleteTransfer(string scount, string slevel, string trsfOption, string autoSelectOption, string printAssmTrnsRpt, string printTransactionRpt)
        {
            string message = string.Empty;

            // Convert.ToInt16 turns a null string into 0, so a missing slevel starts at level 0.
            int level = Convert.ToInt16(slevel);
            int failedSerialCount = Convert.ToInt16(scount);
            int incompleteCount = 0;

            try
            {
                if (level == 0)
                {
                    Assembler.TransferOption = Convert.ToInt16(trsfOption);
                    Assembler.AutoSelectSerialId = Convert.ToBoolean(autoSelectOption);
                    Assembler.PrintTransferReport = Convert.ToBoolean(printAssmTrnsRpt);
                    Assembler.PrintTransactionReport = Convert.ToBoolean(printTransactionRpt);

                    TrnsfManager = null;
                    TrnsfManager = TransferManager.CreateForAutoComplete("TRANSFERBATCHID={0}", Assembler.AutoSelectSerialId, Assembler.TransferBatchId);
                    
                    // Counts serialized transfers that lack a serial id or move more than one
                    // unit. The assignment also sets failedSerialCount to 0 when none are found,
                    // so level 1 goes on to validation.
                    if ((failedSerialCount = TrnsfManager.TransferList.
                        Count(x => x.Serialized && (string.IsNullOrEmpty(x.SerialId) || x.Quantity > 1))) > 0)
                    {
                        message = string.Format(MultiLanguageHelper.Localize("TransfersDoNotYetHaveSerialID"), failedSerialCount);
                        return Json(new { message = message, level = 1, failedSerialCount = failedSerialCount });
                    }

                    // With no serial problems, the call falls through to level 1 in the same
                    // request.
                    level++;
                }

                // When a call starts here, TrnsfManager comes from session, so an earlier level 0
                // must have built it.
                if (level == 1)
                {
                    if (failedSerialCount == 0)
                    {
                        if (TrnsfManager.IsValid)
                        {
                            string brokenRuleMsg = string.Empty;
                            // A warning does not stop the save by itself. The reply returns level
                            // 2 with the warning, and a call with slevel 2 performs the save.
                            if (BrokenRulesAnalyzer.GetFirstBrokenRule(TrnsfManager, RuleSeverity.Warning, out brokenRuleMsg))
                            {
                                return Json(new { message = brokenRuleMsg, level = 2, failedSerialCount = failedSerialCount, transferBatchId = Assembler.TransferBatchId });
                            }

                        }
                        else
                        {
                            // An invalid manager returns its broken rules and skips saving by
                            // going straight to level 3.
                            return Json(new { brokenRules = Enumerable.ToList(TrnsfManager.BrokenRulesCollection), level = 3, transferBatchId = Assembler.TransferBatchId });

                        }
                    }
                    else
                    {
                        // A non-zero scount also skips saving and goes to level 3.
                        return Json(new { level = 3, transferBatchId = Assembler.TransferBatchId });
                    }

                    level++;
                }

                if (level == 2)
                {
                    // Save returns the saved manager, which replaces the session copy used for the
                    // counts below.
                    TrnsfManager = TrnsfManager.Save();

                    level++;
                }

                if (level == 3)
                {
                    // Counts are gathered only when the transfer report is to be printed. When the
                    // manager reports no incomplete transfers, the count of all transfers in the
                    // batch is used instead.
                    if (Assembler.PrintTransferReport)
                    {
                        incompleteCount = TrnsfManager.IncompleteTransferCount;
                        if (incompleteCount == 0)
                        {
                            incompleteCount = Transfers.Count("TRANSFERBATCHID={0}", Assembler.TransferBatchId);
                        }
                    }
                }
            }
            catch (DataPortalException _ex)
            {
                // For a DataPortalException, the message of the business exception it wraps
                // follows the localized prefix.
                message = MultiLanguageHelper.Localize("UnableToAssembleKit") + ". " + _ex.BusinessException.Message;
            }
            catch (Exception _ex)
            {
                message = MultiLanguageHelper.Localize("UnableToAssembleKit") + ". " + _ex.Message;
            }

            // TrnsfManager is read here outside the try block and may be missing from session.
            return Json(new
            {
                message = message,
                incompleteCount = incompleteCount,
                completeCount = TrnsfManager == null ? 0 : TrnsfManager.CompletedTransferCount,
                level = 4,
                transferbatchId = Assembler.TransferBatchId,
                kititemnumber = Assembler.KitItemNumber,
                kitserialid = Assembler.KitSerialId,
                createdMessages = CreatedTransfersMessage
            });
        }

        #endregion

        #region Inspect Kit
        /// <summary>
        /// Kit BOM under inspection, kept in CMSession.Page. LoadInspectKitBOM reloads it only when
        /// its key values change.
        /// </summary>
        public static KitManager.KitBOM InspectKitBOM
        {
            get { return CMSession.Page["InspectKitBOM"] as KitManager.KitBOM; }
            set { CMSession.Page["InspectKitBOM"] = value; }
        }

        /// <summary>
        /// Component last edited through KitInspectionUpdateField, cached so that consecutive edits
        /// of the same row skip the lookup.
        /// </summary>
        public KitManager.KitEssence currentKitBOM
        {
            get { return CMSession.Page["currentKitBOM"] as KitManager.KitEssence; }
            set { CMSession.Page["currentKitBOM"] = value; }
        }


        /// <summary>
        /// Remainder of the kitBOM request parameter after its first entry.
        /// </summary>
        public string kitBOMs
        {
            get { return CMSession.Page["kitBOMs"] as string; }
            set { CMSession.Page["kitBOMs"] = value; }
        }

        /// <summary>
        /// Full-page inspection view; _InspectKitPopup shows the same BOM as a partial view.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult InspectKit()
        {
            LoadInspectKitBOM();

            return View(InspectKitBOM);
        }

        public ActionResult _InspectKitPopup()
        {
            LoadInspectKitBOM();
            return PartialView(InspectKitBOM);
        }

        /// <summary>
        /// Works out which kit to inspect and loads its BOM into InspectKitBOM. The kitBOM
        /// parameter holds semicolon-separated entries of item,cribBin,quantity[,serial]. Without
        /// it, one entry is built from the routed Id: read as a STATION when ModelType names that
        /// type, and as an ItemSerial otherwise. The station form ends with a comma, which gives an
        /// empty serial, and asks for child kits to be exploded.
        /// </summary>
        private void LoadInspectKitBOM()
        {
            try
            {
                bool? bExplodeChildKits = null;

                string kitBOM = Convert.ToString(Request.Params["kitBOM"]);

                if (string.IsNullOrEmpty(kitBOM))
                {
                    if (Request.Params["ModelType"]!=null && "ValviVik.CribMaster.Data.STATION".Equals(Request.Params["ModelType"].ToString()))
                    {
                        STATION obj = WORMapperBusinessBase<STATION>.Get(RouteData.Values["Id"]);
                        if (obj != null)
                        {
                            kitBOM = string.Format("{0},{1},{2},", obj.Item, obj.CribBin, 1);
                            bExplodeChildKits = true;
                        }
                    }
                    else
                    {
                        ItemSerial serial = WORMapperBusinessBase<ItemSerial>.Get(RouteData.Values["Id"]);

                        if (serial != null)
                        {
                            kitBOM = string.Format("{0},{1},{2},{3}", serial.ItemNumber, serial.CribBin, 1, serial.SerialID);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(kitBOM))
                {
                    // Example: "K1,C1,2,S9;K2,C2,1," gives paramList K1, C1, 2, S9 and kitBOMs
                    // "K2,C2,1,". Without a semicolon IndexOf returns -1, so kitBOMs becomes the
                    // whole string.
                    string[] paramList = kitBOM.Split(';')[0].Split(',');

                    kitBOMs = kitBOM.Substring(kitBOM.IndexOf(';') + 1);

                    string kitItemNumber = paramList[0];

                    string cribBin = paramList[1];

                    // Fewer than three fields or a non-numeric quantity throws, and the catch
                    // below rethrows the exception to the calling action.
                    int quantity = Convert.ToInt32(paramList[2]);

                    string serialID = paramList.Count() > 3 ? paramList[3] : string.Empty;

                    // The BOM is fetched again only when the item, crib bin, quantity or serial
                    // differ from the loaded one; otherwise the edits made on the session BOM are
                    // kept.
                    if (InspectKitBOM == null || InspectKitBOM.KitItemNumber != kitItemNumber || InspectKitBOM.CribBin != cribBin || InspectKitBOM.Quantity != quantity || InspectKitBOM.KitSerialId != serialID)
                    {
                        KitManager.KitBOM.Criteria parameters = new KitManager.KitBOM.Criteria(kitItemNumber, cribBin, quantity, serialID);
                        // Explode is set only in the station case; otherwise the criteria keep
                        // their own default.
                        if (bExplodeChildKits.HasValue)
                            parameters.Explode = bExplodeChildKits.Value;
                        InspectKitBOM = KitManager.KitBOM.Get(parameters);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// DELETETRANSFERS replaces the BOM with the result of DeleteTransfers before the grid is
        /// drawn. ExplodeComponents is set to true before the components are shown.
        /// </summary>
        public ActionResult _InspectKitGrid(string cmd)
        {
            if (cmd == "DELETETRANSFERS")
                InspectKitBOM = InspectKitBOM.DeleteTransfers();
            InspectKitBOM.ExplodeComponents = true;
            return PartialView(InspectKitBOM.Components);
        }

        /// <summary>
        /// Applies one edit from the inspection grid. propertyname is field_uniqueId for component
        /// quantities, such as GoodQty_5, or a bare name for BOM-level settings. The component is
        /// looked up by unique id, case-insensitively, only when the id differs from currentKitBOM.
        /// The reply lists all five quantities of the current component, keyed in the same field_id
        /// form.
        /// </summary>
        public JsonResult KitInspectionUpdateField(string propertyname, string value)
        {
            string[] key = propertyname.Split('_');
            string message = string.Empty;

            Dictionary<string, int> updatedFieldsValue = new Dictionary<string, int>();

            try
            {
                // A name without an underscore keeps the previously selected component.
                if (key.Length > 1 && (this.currentKitBOM == null || !this.currentKitBOM.GetUniqueId().ToString().Equals(key[1], StringComparison.CurrentCultureIgnoreCase)))
                {
                    this.currentKitBOM=InspectKitBOM.Components.FirstOrDefault(q => q.GetUniqueId().ToString().Equals(key[1], StringComparison.CurrentCultureIgnoreCase));
                }

                // Quantities are parsed with Convert.ToInt32. A bad value throws and is reported
                // through hasError with the exception message.
                if (key[0] == "GoodQty")
                    currentKitBOM.GoodQty = Convert.ToInt32(value);
                else if (key[0] == "ScrapQty")
                    currentKitBOM.ScrapQty = Convert.ToInt32(value);
                else if (key[0] == "ReworkQty")
                    currentKitBOM.ReworkQty = Convert.ToInt32(value);
                else if (key[0] == "QtyIn")
                    currentKitBOM.QtyIn = Convert.ToInt32(value);
                else if (key[0] == "QtyOut")
                    currentKitBOM.QtyOut = Convert.ToInt32(value);

                else if (key[0] == "AssumeExpendablesScrapped")
                    InspectKitBOM.AssumeExpendablesScrapped = Convert.ToBoolean(value);
                else if (key[0] == "PrintTransferReport")
                    InspectKitBOM.PrintTransferReport = Convert.ToBoolean(value);
                else if (key[0] == "TransferComment")
                    InspectKitBOM.TransferComment = value;

                updatedFieldsValue.Add("GoodQty_" + currentKitBOM.GetUniqueId(), currentKitBOM.GoodQty);
                updatedFieldsValue.Add("ReworkQty_" + currentKitBOM.GetUniqueId(), currentKitBOM.ReworkQty);
                updatedFieldsValue.Add("ScrapQty_" + currentKitBOM.GetUniqueId(), currentKitBOM.ScrapQty);
                updatedFieldsValue.Add("QtyIn_" + currentKitBOM.GetUniqueId(), currentKitBOM.QtyIn);
                updatedFieldsValue.Add("QtyOut_" + currentKitBOM.GetUniqueId(), currentKitBOM.QtyOut);
            }
            catch (Exception _ex)
            {
                message = _ex.Message;
            }

            return Json(new { hasError = !string.IsNullOrEmpty(message), message = message, updatedFieldsValue = updatedFieldsValue.ToArray() });
        }

        /// <summary>
        /// Status protocol: an empty status is the first call. A serial in TransferPending returns a
        /// confirmation message together with that status value. Status "1" also prints the
        /// transfer report. "9" means done.
        /// </summary>
        public JsonResult InspectKitSave(string status)
        {
            bool bTransferCreated = false;
            string errorMsg = string.Empty;
            string messages = string.Empty;

            try
            {
                bool bPrintTransferReport = false;

                if (string.IsNullOrEmpty(status))
                {
                    // The pending check runs only when the BOM has a kit serial id. If that serial
                    // is in TransferPending, the call stops with a confirmation message and
                    // returns that status instead of generating transfers.
                    if (!string.IsNullOrEmpty(InspectKitBOM.KitSerialId))
                    {
                        ItemSerial sObj = InspectKitBOM.GetItemSerialObject();

                        if (sObj.IsAssemblyStatus(ItemSerial.AssemblyStatuses.TransferPending))
                        {
                            messages = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_CHANGEUNVERIFIEDKITWITHTRANSFERS, InspectKitBOM.KitSerialId, AssemblyStatusList.GetDescription((int)ItemSerial.AssemblyStatuses.TransferPending));
                            status = ((int)ItemSerial.AssemblyStatuses.TransferPending).ToString();
                        }
                    }
                }

                // A non-empty messages means confirmation is still needed, so nothing is generated
                // in this call.
                if (string.IsNullOrEmpty(messages))
                {
                    if (status == "1")
                        bPrintTransferReport = true;

                    // GenerateTransfers returns the updated BOM, which replaces the session copy.
                    InspectKitBOM = InspectKitBOM.GenerateTransfers(bPrintTransferReport);

                    // When a batch with transfers was created, Assembler is rebuilt from the
                    // inspected BOM so the auto-complete actions work on this batch.
                    if (InspectKitBOM.TransferBatchId != 0 && InspectKitBOM.TransferList.Count > 0)
                    {
                        bTransferCreated = true;

                        Assembler = AutoAssembler.Create(InspectKitBOM);

                        if (InspectKitBOM.TransferList != null && InspectKitBOM.TransferList.Count > 0)
                            CreatedTransfersMessage = string.Format(MultiLanguageHelper.Localize("Created_0_tranffor_1_assembofitm_2"), InspectKitBOM.TransferList.Count, InspectKitBOM.Quantity, InspectKitBOM.KitItemNumber);
                    }

                    // Status 9 is set even when no transfers were created; transferCreated tells
                    // the two cases apart.
                    status = "9";
                }
            }
            catch (Exception _ex)
            {
                errorMsg = _ex.Message;
            }

            return Json(new
            {
                success = status == "9",
                status = status,
                error = errorMsg,
                message = messages,
                transferCreated = bTransferCreated,
            });
        }

        /// <summary>
        /// Two-step completion of a serialized kit. With an empty status and an existing
        /// ItemSerial, it refuses when components are missing or when transfers for the kit serial
        /// still exist. Otherwise it returns a confirmation message with status 1. Status 1 sets
        /// the serial's assembly status to Completed, saves it and returns 9.
        /// </summary>
        public JsonResult InspectKitMarkComplete(string status)
        {
            string errorMsg = string.Empty;
            string messages = string.Empty;

            List<KitManager.KitEssence> missingComponents;

            try
            {
                ItemSerial sObj = InspectKitBOM.GetItemSerialObject();

                if (string.IsNullOrEmpty(status) && sObj != null)
                {        
                    if (InspectKitBOM.HasMissingComponents(out missingComponents))
                        errorMsg = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_ASSEMBLYCOMPONENTSMISSINGCANNOTMARKCOMPLETE, InspectKitBOM.KitSerialId, (int)KitDefManager.KitTypes.MRP, missingComponents[0].ItemNumber);
                    else if (Transfers.Count("KITSERIALID={0}", InspectKitBOM.KitSerialId) > 0)
                        errorMsg = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_ASSEMBLYCOMPONENTSMISSINGCANNOTMARKCOMPLETE, InspectKitBOM.KitSerialId, (int)KitDefManager.KitTypes.MRP, InspectKitBOM.CribBin, AssemblyStatusList.GetDescription((int)ItemSerial.AssemblyStatuses.Completed));
                }

                if (string.IsNullOrEmpty(errorMsg))
                {
                    if (string.IsNullOrEmpty(status))
                    {
                        messages = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MARKASSEMBLYCOMPLETE, InspectKitBOM.KitSerialId);
                        status = "1";
                    }
                    else if (status == "1")
                    {
                        sObj.AssemblyStatus = (byte)ItemSerial.AssemblyStatuses.Completed;
                        sObj.Save();
                        status = "9";
                    }
                }
            }
            catch (Exception _ex)
            {
                errorMsg = _ex.Message;
            }

            return Json(new
            {
                success = status == "9",
                status = status,
                error = errorMsg,
                message = messages,
            });
        }


        /// <summary>
        /// Two-step flow: an empty status asks to confirm the deletion by returning "2". Status "2"
        /// deletes the transfers of the kit serial and returns "9".
        /// </summary>
        public JsonResult InspectKitDeleteTransfers(string status)
        {
            string errorMsg = string.Empty;
            string messages = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(status))
                {
                    messages = MultiLanguageHelper.Localize("ConfirmTransferDeletion");
                    status = "2";
                }
                else if (status == "2")
                {
                    // DeleteTransfers returns the updated BOM, which is kept in session for the
                    // next grid refresh.
                    InspectKitBOM = InspectKitBOM.DeleteTransfers();
                    status = "9";
                }
            }
            catch (Exception _ex)
            {
                errorMsg = _ex.Message;
            }

            return Json(new
            {
                success = status == "9",
                status = status,
                error = errorMsg,
                message = messages,
            });
        }
        #endregion
        #region Disassemble Kit
        /// <summary>
        /// Disassembly object kept in session and created on first read when absent, in the same
        /// way as Kitty.
        /// </summary>
        public KitManager.KitDisassembler KittyDisassemble
        {
            get 
            {
                if (CMSession.Controller["_kitty_disassmbl"] == null)
                    CMSession.Controller["_kitty_disassmbl"] = TransactionableObject<KitManager.KitDisassembler>.Create();
                return CMSession.Controller["_kitty_disassmbl"] as KitManager.KitDisassembler;    
            }
            set { CMSession.Controller["_kitty_disassmbl"] = value; }
        }

        /// <summary>
        /// Id is taken as the crib bin of the kit to take apart; the serial is optional.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult DisassembleKit(string Id, string serialID)
        {
            // Disassembly mode must be set before the reset so that Assembler and the shared grids
            // use KittyDisassemble.
            IsAssembling = false;
            ResetSessionKit();
            
            // Components are read once before the crib bin is set and again after validation. If
            // the second read throws, the view still renders with the first list.
            ViewBag.KitComponents = KittyDisassemble.KitBOMObject.Components;
            KittyDisassemble.CribBin = Id;
            if (!string.IsNullOrEmpty(serialID))
                KittyDisassemble.SerialID = serialID;
            
            ModelState.Clear();
            if (!KittyDisassemble.IsValid)
            {
                foreach (var item in KittyDisassemble.BrokenRulesCollection)
                    ModelState.AddModelError(item.Property, item.Description);
            }

            try
            {
                ViewBag.KitComponents = KittyDisassemble.KitBOMObject.Components;
            }
            catch(Exception ex)
            {
                string errMessage = ex.Message;
            }

            return View(KittyDisassemble);
        }

        /// <summary>
        /// Re-renders the disassembly form after a crib bin or serial change. With the same crib
        /// bin, only the serial is taken from the request; with another crib bin, the new one is
        /// stored and the serial cleared. The object is then prepared again, and Assembler is
        /// dropped so it is rebuilt. Exceptions in this block are discarded, and the view shows the
        /// validation results with the components last read.
        /// </summary>
        public ActionResult _DisassembleKitCallback(string cribBin, string serialId, string refresh)
        {
            // refresh resets the session objects but, unlike the assembly callback, leaves
            // IsAssembling as it is.
            if (!string.IsNullOrEmpty(refresh))
                ResetSessionKit();

            try
            {
                ViewBag.KitComponents = KittyDisassemble.KitBOMObject.Components;

                if (KittyDisassemble.CribBin == cribBin)
                {
                    KittyDisassemble.SerialID = string.IsNullOrEmpty(serialId) ? null : serialId;
                }
                else
                {
                    KittyDisassemble.CribBin = string.IsNullOrEmpty(cribBin) ? null : cribBin;
                    KittyDisassemble.SerialID = null;
                }

                KittyDisassemble.PrepareForDisassembly();

                ViewBag.KitComponents = KittyDisassemble.KitBOMObject.Components;
            }
            catch(Exception ex)
            {
                string errMessage = ex.Message;
            }

            Assembler = null;
            
            ModelState.Clear();
            if (!KittyDisassemble.IsValid)
            {
                foreach (var item in KittyDisassemble.BrokenRulesCollection)
                    ModelState.AddModelError(item.Property, item.Description);
            }

            return PartialView(KittyDisassemble);
        }

        /// <summary>
        /// Returns the first warning-level broken rule of the disassembly together with its overall
        /// validity.
        /// </summary>
        [HttpPost]
        public JsonResult ValidateKittyDisassemble()
        {
            string brokenRuleMessage = string.Empty;

            BrokenRulesAnalyzer.GetFirstBrokenRule(KittyDisassemble, RuleSeverity.Warning, out brokenRuleMessage);

            return Json(new { message = brokenRuleMessage, IsValid = KittyDisassemble.IsValid });
        }

        /// <summary>
        /// Disassembly counterpart of ComputeTransfers: it always recomputes for a valid object,
        /// while the TabClick variant computes only when no transfers exist yet.
        /// </summary>
        [HttpPost]
        public JsonResult ComputeDisassembleTransfers()
        {
            string message = string.Empty;

            try
            {
                if (KittyDisassemble.IsValid)
                {
                    DoComputeDisassembleTransfers(bForceReset: true);
                }
                else
                    message = MultiLanguageHelper.Localize("TheModelIsNotValid");
            }
            catch (Exception _e)
            {
                message = _e.Message;
            }

            return Json(new { message = message });
        }

        [HttpPost]
        public JsonResult ComputeDisassembleTransfersTabClick()
        {
            string message = string.Empty;

            try
            {
                if (KittyDisassemble.IsValid)
                {
                    DoComputeDisassembleTransfers(bForceReset: false);
                }
                else
                    message = MultiLanguageHelper.Localize("TheModelIsNotValid");
            }
            catch (Exception _e)
            {
                message = _e.Message;
            }

            return Json(new { message = message });
        }

        /// <summary>
        /// Preparation runs before computing so the transfers match the current crib bin and
        /// serial.
        /// </summary>
        private void DoComputeDisassembleTransfers(bool bForceReset = false)
        {
            if (bForceReset || KittyDisassemble.TransferList.Count == 0)
            {
                KittyDisassemble.PrepareForDisassembly();
                KittyDisassemble.ComputeTransfers();
            }
        }

        /// <summary>
        /// Saves the disassembly and keeps the returned object. The created-transfers message uses
        /// the same localized text as assembly, and wrapped business exceptions are reported by
        /// their inner message.
        /// </summary>
        [HttpPost]
        public JsonResult SaveDisassembleKit(string cribBin, string serialId, string quantity)
        {
            string errorMsg = string.Empty;

            try
            {
                KittyDisassemble = KittyDisassemble.Save();
                CreatedTransfersMessage = string.Format(MultiLanguageHelper.Localize("Created_0_tranffor_1_assembofitm_2"), KittyDisassemble.TransferList.Count, KittyDisassemble.Quantity, KittyDisassemble.ItemNumber);
            }
            catch (DataPortalException _ex)
            {
                errorMsg = _ex.BusinessException.Message;
            }
            catch (Exception _ex)
            {
                errorMsg = _ex.Message;
            }

            return Json(new { message = errorMsg });
        }
        #endregion
    }
}
