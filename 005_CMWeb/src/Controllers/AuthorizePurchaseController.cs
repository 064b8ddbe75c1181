/*
 * Runs a purchase-authorization screen over pending orders in three modes: purchase, return of one
 * item and pending rework. Each entry action records the mode and builds a Purchaser, and grid and
 * editor callbacks then read and change its order list and vendor list. The purchaser, the mode
 * and the binding sources (whose Current entries carry the selected order or vendor) live in the
 * page session, so they persist between callbacks. The fields _step, _status, _confirm and
 * _confirmType last only for one request. SubmitPurchase runs a step-numbered dialog in which the
 * client posts back a step and an answer until the purchase is either confirmed and saved or
 * stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data.Util;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Core;
using Csla.Validation;
using System.Text;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Util;
using System.Diagnostics;
using DevExpress.Web.Mvc;
using Csla.WORMapper.Validation;
using DevExpress.Data.Filtering;
using ValviVik.CribMaster.BOL.Properties;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.Util.Helper;
using PrireZa.Web.Base.UI;
using ValviVik.CribMaster.BOL.WxUser;
using PrireZa.Web.Base.Session;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Localization;
using SecurityManager = ValviVik.CribMaster.BOL.WxUser.SecurityManager;
using Debug = System.Diagnostics.Debug;

namespace CMWeb.Controllers {
    /// <summary>
    /// Implements ICMModel so that model binding for EachOrderData and AVendor resolves to rows of
    /// the session purchaser, and ISiteIDContext so that site-aware code can read the selected
    /// site.
    /// </summary>
    public class AuthorizePurchaseController : PropertyBasePageController<AuthorizePurchaseController, ValviVik.CribMaster.Data.PendingOrder>, ICMModel, ISiteIDContext {
        #region Constructor
        public AuthorizePurchaseController()
            : base() {
        }
        #endregion

        #region Properties
        /// <summary>
        /// PO numbers created by the last save in this request; null when the save created none,
        /// which SubmitPurchase turns into a "no PO created" reply.
        /// </summary>
        List<int> NewPOs = null;
        /// <summary>
        /// The default value means no status override; SubmitPurchase sets Requested for an approve
        /// post, and transfers are only offered while it is still the default.
        /// </summary>
        public POStatuses NewPOStatus { get; set; }
        public PurchaseActionType ActionType {
            get {
                // A missing session value means Purchase. The mode's name is part of each flag
                // session key below, so each mode keeps its own all-sites, all-buyers and
                // auto-purchase flags.
                return CMSession.Page["ActionType"] == null ? PurchaseActionType.Purchase : (PurchaseActionType)CMSession.Page["ActionType"];
            }
            set { CMSession.Page["ActionType"] = value; }
        }
        protected override Type ObjectType {
            get { return typeof(PendingOrder); }
        }
        /// <summary>
        /// The order last passed to HookEachOrderData, cleared again by UnhookEachOrderData.
        /// </summary>
        EachOrderData _hookedEachOrderData = null;
        /// <summary>
        /// Item number for which the crib-bin lookup list was last built.
        /// </summary>
        string _lastItemNumberForCribBin = null;
        /// <summary>
        /// Answer the client posted to the last prompt; the code treats "1" as yes.
        /// </summary>
        string _status;
        /// <summary>
        /// Prompt text to send back; any non-empty value makes SubmitPurchase return a confirmation
        /// reply instead of a result.
        /// </summary>
        string _confirm;
        /// <summary>
        /// Button set for the prompt: "YesNo" for transfers, "YesNoCancel" for the return question.
        /// </summary>
        string _confirmType;
        /// <summary>
        /// Stage of the submit dialog, read from the post and advanced by PurchaseItems,
        /// GenerateTransfers and CheckIndividualOrdersForErrors.
        /// </summary>
        int _step;
        /// <summary>
        /// Kept in the page session so every callback works on the same purchaser; it stays null
        /// until an entry action or CreatePurchaser has run.
        /// </summary>
        protected Purchaser _purchaser { get { return CMSession.Page["_purchaser"] as Purchaser; } set { CMSession.Page["_purchaser"] = value; } }
        private EachOrderData CurrentOrder {
            // The order selected in the grid or editor; several handlers dereference it without a
            // null check, so they expect a selection to exist.
            get { return ordersBindingSource.Current; }
        }
        #endregion

        #region ActionResult
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult AuthorizePurchase() {
            // Mode must be stored before CreatePurchaser, which reads ActionType to choose what
            // kind of purchaser to build.
            EnableVendorInfoEdit(false);
            ActionType = PurchaseActionType.Purchase;
            CreatePurchaser();
            SetPurchaserSettings(_purchaser);
            // The item filter is left in the page session under this key for the item lookup
            // editor of the order form.
            CMSession.Page["EachOrderData_ItemNumberFilter"] = _purchaser.GetItemFilter();
            return View(_purchaser);
        }
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult ReturnPurchase() {
            EnableVendorInfoEdit(false);
            ActionType = PurchaseActionType.ReturnOneItem;
            CreatePurchaser();
            // Drops any half-filled return from an earlier visit, so _ReturnOneItem starts with a
            // new object.
            CMSession.Page["_returnOneItem"] = null;
            CMSession.Page["EachOrderData_ItemNumberFilter"] = _purchaser.GetItemFilter();
            return View("AuthorizePurchase", _purchaser);
        }
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult PendingReworkToSupplier() {
            EnableVendorInfoEdit(false);
            ActionType = PurchaseActionType.PendingRework;
            CreatePurchaser();

            // Rework mode reuses the purchase view but stores no item filter.
            return View("AuthorizePurchase", _purchaser);
        }

        public ActionResult _AuthorizeGrid() {
            // Rebinding to the full list removes any supplier filter left from a previous POST.
            this.ordersBindingSource.DataSource = this._purchaser.EachOrderList;
            return this.PartialView(this.ordersBindingSource.DataSource);
        }
        public ActionResult _AltVendorGrid() {
            return this.PartialView(_purchaser.AVendorList);
        }
        [HttpPost]
        public ActionResult _AuthorizeGrid(string cmd, string Id, string filter, string flagAutoPurchase) {
            // This is whatever the grid last showed, which may be the supplier-filtered subset, so
            // ChooseAll and ClearAll only touch the visible rows.
            var orderList = ordersBindingSource.DataSource as IList<EachOrderData>;
            ViewData["cmd"] = cmd;
            switch (cmd) {
                case "delete":
                    // Id arrives as text and is compared to the integer order ID.
                    EachOrderData viewmodel = _purchaser.EachOrderList.First(x => x.ID == Convert.ToInt32(Id));
                    string message = "";
                    if (viewmodel != null) {
                        _purchaser.EachOrderList.Remove(viewmodel);
                        ordersBindingSource.DataSource = _purchaser.EachOrderList;
                    }
                    // Nothing adds to message, so a delete that gets this far reports success.
                    return Json(new {
                        success = (message.Length == 0),
                        message = message.ToString()
                    });
                case "ChooseAll":
                    // Rows that already have a quantity keep it; only empty rows get the suggested
                    // or original amount and are saved.
                    for (var i = 0; i < orderList.Count; i++) {
                        EachOrderData eachOrder = orderList[i];
                        if (!eachOrder.OrderQuantity.HasValue) {
                            SetPurchaseAmount(eachOrder);
                            _purchaser.EachOrderList.SaveItem(eachOrder);
                        }
                    }
                    break;
                case "ClearAll":
                    for (var i = 0; i < orderList.Count; i++) {
                        EachOrderData eachOrder = orderList[i];
                        // Clearing sets the quantity to null; the row is saved only if it stays
                        // valid without one.
                        if (eachOrder.OrderQuantity.HasValue) {
                            if (eachOrder.OrderQuantity.HasValue) {
                                eachOrder.OrderQuantity = null;
                                if (eachOrder.IsValid) {
                                    _purchaser.EachOrderList.SaveItem(eachOrder);
                                }
                                _purchaser.EachOrderList[i].OrderQuantity = null;
                            }
                        }
                    }
                    ordersBindingSource.DataSource = _purchaser.EachOrderList;
                    break;
                case "clearsupplierfilter":
                    ordersBindingSource.DataSource = _purchaser.EachOrderList;
                    break;
                default:
                    break;
            }

            // An empty filter or the "All Supplier[Sites]" entry means no filter. Otherwise only
            // orders whose vendor hash key equals the filter exactly are shown, and this runs
            // after the command, so a delete or ChooseAll still ends with the filtered view.
            if (!(cmd.Equals("clearsupplierfilter")) && !string.IsNullOrEmpty(filter) && !filter.Equals("All Supplier[Sites]")) {
                var list = new List<EachOrderData>();
                foreach (var eachOrderData in _purchaser.EachOrderList) {
                    if (string.Equals(filter, eachOrderData.GetVendorHashKey())) list.Add(eachOrderData);
                }
                ordersBindingSource.DataSource = list;
            }
            return this.PartialView(this.ordersBindingSource.DataSource);
        }

        void SetPurchaseAmount(EachOrderData orderData) {
            // A quantity the user already entered is never overwritten.
            if (orderData.OrderQuantity.HasValue) return;
            // Prefers the suggestion: suggested 12 and original 10 gives 12; with no suggestion it
            // gives 10.
            if (orderData.SuggestedQuantity.HasValue) orderData.OrderQuantity = orderData.SuggestedQuantity;
            else orderData.OrderQuantity = orderData.OriginalQuantity;
        }


        [HttpPost]
        public ActionResult _AuthorizePurchaseCallback(string Id, EachOrderData viewmodel, string flagAllBuyers, string flagAllSites, string flagAutoPurchase) {
            // A null flag means the client did not send it, and the stored value stays. Otherwise
            // only a case-insensitive "True" counts, so "true" gives true and any other text gives
            // false.
            if (flagAllBuyers != null) {
                this.IsAllBuyers = Boolean.TrueString.Equals(flagAllBuyers, StringComparison.CurrentCultureIgnoreCase);
            }
            if (flagAllSites != null) {
                this.IsAllSites = Boolean.TrueString.Equals(flagAllSites, StringComparison.CurrentCultureIgnoreCase);
            }
            if (flagAutoPurchase != null) {
                this.IsAutoPurchased = Boolean.TrueString.Equals(flagAutoPurchase, StringComparison.CurrentCultureIgnoreCase);
            }
            // The flags must be stored first: CreatePurchaser applies them through
            // SetPurchaserSettings when it builds the new purchaser and its list.
            CreatePurchaser();
            return this.PartialView(this._purchaser);
        }

        [HttpPost]
        public ActionResult SubmitPurchase(string status, string step, AVendor avendor) {
            _status = status;
            // A missing step means 0, the first post of a new submit dialog.
            _step = string.IsNullOrEmpty(step) ? 0 : Convert.ToInt32(step);
            if ("APPROVE".Equals(Request["newpostatus"])) {
                NewPOStatus = POStatuses.Requested;
                // The session purchaser also gets the status so that later rebuilds see it.
                _purchaser.NewPOStatus = NewPOStatus;
            }
            List<EachOrderData> list = _purchaser.EachOrderList.ToList();
            // Only rows with a positive quantity are submitted; a null quantity compares as false
            // and is left out, as are zero and negative values.
            Purchaser purchaser = _purchaser.ExtractSpecificList(list, x => x.OrderQuantity > 0, null);
            // May set _confirm, change _step and _status, save and rebuild the session purchaser,
            // or fill NewPOs and ViewData messages; the reply below depends on these side effects.
            PurchaseItems(purchaser);
            var validationMessages = new StringBuilder();
            if (!purchaser.IsValid) {
                validationMessages.Append("Error:\n\r");
                foreach (var brokenRule in purchaser.BrokenRulesCollection) {
                    validationMessages.Append(string.Format("{0}\n\r", brokenRule.Description));
                }
            }
            // Warning-level rules of the submitted purchaser; only the first broken object's rules
            // are sent to the client.
            var issues = BrokenObjectsCollection.Create(purchaser, RuleSeverity.Warning);
            var needConfirm = !(string.IsNullOrEmpty(_confirm));
            // The client can also ask for a confirmation; it only leads to a prompt when there is
            // at least one warning to show.
            if (Boolean.TrueString.Equals(Request.Params["doConfirm"], StringComparison.CurrentCultureIgnoreCase) && issues.Count > 0 && issues[0].BrokenRulesCollection.Count > 0) {
                needConfirm = true;
            }
            if (needConfirm) {
                // The reply sends step and status back so the client can repost the user's answer
                // and resume at the same stage; the property names must match the script that
                // reads them.
                return Json(new {
                    isValid = purchaser.IsValid,
                    doConfirm = needConfirm,
                    issues = (issues.Count == 0 ? null : issues[0].BrokenRulesCollection),
                    confirm = _confirm,
                    confirmType = _confirmType,
                    penelStatus = _status,
                    messageText = validationMessages.ToString(),
                    step = _step
                });
            } else {
                var msg = new StringBuilder();
                // No new POs. The generic message is added only when no transfer message exists,
                // so a run that only created transfers can still report success.
                if (NewPOs == null) {
                    if (ViewData["LookForTransfersMessage"] == null)
                        validationMessages.Append(MultiLanguageHelper.Localize("No_PO_Created"));
                    
                    if(ViewData["PurchaseItemsError"]!=null)
                        validationMessages.Append(ViewData["PurchaseItemsError"].ToString());

                    return Json(new {
                        success = (validationMessages.Length == 0),
                        poNos = "",
                        message = validationMessages.ToString(),
                        operationDetail = ViewData["LookForTransfersMessage"]
                    });
                } else {
                    foreach (var poNo in NewPOs) {
                        msg.AppendFormat(MultiLanguageHelper.Localize("PO_0_has_been_created") + "<BR />", poNo);
                    }
                    // Created POs are reported as the first and last number of the list rather
                    // than one by one.
                    return Json(new {
                        success = (validationMessages.Length == 0),
                        poNoFrom = NewPOs.FirstOrDefault(),
                        poNoTo = NewPOs.LastOrDefault(),
                        message = validationMessages.ToString(),
                        operationDetail = ViewData["LookForTransfersMessage"]
                    });
                }

            }
        }

        public ActionResult _OrderDetails() {
            // The details panel starts on the first vendor, or on none when the list is empty.
            aVendorBindingSource.Current = _purchaser.AVendorList.FirstOrDefault();
            ViewData.Model = aVendorBindingSource.Current;
            return this.PartialView("_OrderDetails");

        }

        [HttpPost]
        public ActionResult _OrderDetails(string key) {
            // key is a vendor hash key, matched ignoring case. An unknown key clears the vendor
            // source, and any non-empty key switches the panel to edit mode.
            if (_purchaser != null && _purchaser.AVendorList != null && !string.IsNullOrEmpty(key)) {
                var aVendorItem = (this.aVendorBindingSource.DataSource as AVendorEditableRootList)
                    .FirstOrDefault(q => q.HashKey.Equals(key, StringComparison.CurrentCultureIgnoreCase));
                if (aVendorItem == null) this.aVendorBindingSource.DataSource = null;
                else this.aVendorBindingSource.Current = aVendorItem;
                EnableVendorInfoEdit(true);
            }
            ViewData.Model = aVendorBindingSource.Current;
            return this.PartialView("_OrderDetails", ViewData.Model);
        }

        public ActionResult UpdateQty(string key, string field, string value) {
            var msg = new StringBuilder();
            // The key "-1" stands for the unsaved row that has no ID yet; any other key must parse
            // as an integer ID.
            var orderData = (key == "-1")
                ? _purchaser.EachOrderList.First(x => !x.ID.HasValue)
                : _purchaser.EachOrderList.First(x => x.ID == Convert.ToInt32(key));
            if (orderData != null) {
                // The text value is converted to an integer and saved into the session list at
                // once.
                orderData.OrderQuantity = Convert.ToInt32(value);
                _purchaser.EachOrderList.SaveItem(orderData);
            }
            return Json(new {
                success = (msg.Length == 0),
                message = msg.ToString()
            });
        }


        public void SetBindingSource(EachOrderData src) {
            // Public entry point for UpdateBindingSource.
            this.UpdateBindingSource(src);
            return;
        }

        protected void UpdateBindingSource(EachOrderData src) {
            // The order of steps matters: Current must be set before CheckControlEnabledStates
            // reads CurrentOrder, and LoadAltVendorList may change AltVendorNo before the view is
            // rendered.
            HookEachOrderData(src);
            ordersBindingSource.Current = src;
            //Load Alt Vendor List
            LoadAltVendorList(src);
            CheckControlEnabledStates();
            // New orders are marked manual, and a PendingOrderType of 0 becomes 1, the same
            // defaults InitNewOrder sets.
            if (src.IsNewOrder) {
                src.IsNewManualOrder = true;
                if (src.PendingOrderType == 0) src.PendingOrderType = 1;
            }
        }

        public void CheckControlEnabledStates() {
            // Starts from the page mode, but an IPendingOrderSelector ancestor of the selected
            // order takes precedence with its own action.
            var action = this.ActionType;
            var eachOrderData = CurrentOrder;
            if (eachOrderData != null) {
                var ancestor = eachOrderData.GetAncestor(typeof(IPendingOrderSelector)) as IPendingOrderSelector;
                if (ancestor != null) action = ancestor.Action;
            }
            bool hasAccessToInventory = SecurityManager.Global.CurrentUserHasAccessTo("Inventory:Add Item");
            // In rework and return modes the order editor is disabled; in other modes IsEnabled is
            // not set here.
            if ((action == PurchaseActionType.PendingRework || action == PurchaseActionType.ReturnOneItem)) {
                ViewData["IsEnabled"] = Boolean.FalseString;
            }
        }

        void HookEachOrderData(EachOrderData p) {
            // At most one order is held at a time; a new one first releases the previous one.
            UnhookEachOrderData();
            if (p != null) {
                _hookedEachOrderData = p;
            }
        }

        void UnhookEachOrderData() {
            if (_hookedEachOrderData != null) {
                _hookedEachOrderData = null;
            }
        }


        public ActionResult _EachOrderData(string ModelId) {
            // An empty id, an empty list or a non-numeric id leaves the selection as it was; a
            // numeric id with no match clears it.
            if (!(string.IsNullOrEmpty(ModelId))) {
                var keyLength = _purchaser.EachOrderList.Count;
                if (keyLength > 0) {
                    int number;
                    bool result = Int32.TryParse(ModelId, out number);
                    if (result) ordersBindingSource.Current = _purchaser.EachOrderList.FirstOrDefault(q => q.ID == number);
                }
            }
            CheckControlEnabledStates();
            if (CurrentOrder != null) {
                // Each broken rule is added twice under the same property key, once with its
                // description and once with its severity name, so the view can read both for a
                // field.
                foreach (var brokenRule in CurrentOrder.BrokenRulesCollection) {
                    ModelState.AddModelError(brokenRule.Property, brokenRule.Description);
                    ModelState.AddModelError(brokenRule.Property, brokenRule.Severity.ToString());
                }
            }
            return this.PartialView(CurrentOrder);
        }

        public ActionResult ValueChanged(string key, string field, string value) {
            var msg = new StringBuilder();
            // Same as UpdateQty but without the "-1" case, so the key must be a numeric ID of an
            // existing row.
            var orderData = _purchaser.EachOrderList.First(x => x.ID == Convert.ToInt32(key));

            orderData.OrderQuantity = Convert.ToInt32(value);
            _purchaser.EachOrderList.SaveItem(orderData);
            return Json(new {
                success = (msg.Length == 0),
                message = msg.ToString()
            });
        }
        [HttpPost]
        public JsonResult UpdateEachOrderData(string cmd, EachOrderData model, string ItemNumber, string VendorNumber, string AltVendorNo) {

            // Custom field values are read from the posted form before the command chooses the
            // order to work on.
            ViewBag.ModelType = typeof(EachOrderData);
            GetCustomFieldsValues(model);
            // "addnew" throws away the posted model and starts a new order filled with
            // InitNewOrder defaults.
            if ("addnew".Equals(cmd, StringComparison.CurrentCultureIgnoreCase)) {
                model = EachOrderData.Create();
                InitNewOrder(model);
                ordersBindingSource.Current = model;
            } else ordersBindingSource.Current = model;

            // cmd names the field that changed; other values apply no field-specific logic, and
            // the model is only validated and rebound.
            if ("itemnumber".Equals(cmd, StringComparison.CurrentCultureIgnoreCase)) {
                OnItemChanged();
            } else
                    if ("vendornumber".Equals(cmd, StringComparison.CurrentCultureIgnoreCase)) {
                VendorOrItemChanged();
                // After a vendor change an empty quantity becomes 1.
                CurrentOrder.OrderQuantity = CurrentOrder.OrderQuantity == null ? 1 : CurrentOrder.OrderQuantity;
            } else if ("altvendorno".Equals(cmd, StringComparison.CurrentCultureIgnoreCase)) {
                OnAltVendorNoChanged();
            } else if ("cribbin".Equals(cmd, StringComparison.CurrentCultureIgnoreCase)) {
                OnCribBinChanged();
            }

            // ModelState is rebuilt from the order's own rules, keeping only Error severity, so
            // warnings are not shown as field errors.
            this.ModelState.Clear();
            foreach (var brokenRule in CurrentOrder.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error)) {
                this.ModelState.AddModelError(brokenRule.Property, brokenRule.Description);
            }

            // Rebinding reloads the alt-vendor list and the control states for the model that ends
            // up current.
            SetBindingSource(model);
            return Json(new SaveJsonResult(CurrentOrder));
        }

        private void OnCribBinChanged() {
            {//Check Primary or AlternatVendor  
                // When the chosen station has a nonzero alternate-vendor override and a primary
                // vendor override object, its vendor fields replace those of the order.
                if (!string.IsNullOrEmpty(CurrentOrder.CribBin)) {
                    var station = STATION.Get(CurrentOrder.CribBin);
                    if (station != null && station.OvrAltVendorNo.GetValueOrDefault(0) != 0
                        && station.PrimaryVendorOverride != null) {
                        CurrentOrder.SetVendorFields(station.PrimaryVendorOverride);
                    }
                }
            }
        }

        private void cribBinPopupGridEdit_GetDataEvent(Object sender, GetDataEventArgs args) {
            var eachOrderData = CurrentOrder;
            if (eachOrderData != null) {
                // Stations offered for the crib-bin lookup depend on the purchaser's action; the
                // item number is kept so the list it was built for is known.
                var sql = eachOrderData.GetStationFilter(_purchaser.Action);
                args.DataSource = SiteFilterManager.GetList(typeof(STATION), sql, "CRIBBIN", null);
                _lastItemNumberForCribBin = eachOrderData.ItemNumber;
            }
        }

        /// <summary>
        /// Loads the alternate vendors for the order's vendor and item and makes sure AltVendorNo
        /// points to one of them. The list also goes into the session binding source, which is what
        /// the method returns, so for a null order it returns the list from the previous call.
        /// </summary>
        WORMapperReadOnlyListBase<VAltVendorWithBlanketPO> LoadAltVendorList(EachOrderData orderData) {
            WORMapperReadOnlyListBase<VAltVendorWithBlanketPO> retrunlist = null;
            if (orderData != null) {
                if (!String.IsNullOrEmpty(orderData.VendorNumber) && !String.IsNullOrEmpty(orderData.ItemNumber)) {
                    int specialOrderAltVendorNo = 0;
                    if (!String.IsNullOrEmpty(orderData.ItemNumber) && orderData.InventoryItem != null) {
                        // The inventory item's own alternate vendor, or 0 when the item has none.
                        specialOrderAltVendorNo = orderData.InventoryItem.AltVendorNo.HasValue ? orderData.InventoryItem.AltVendorNo.GetValueOrDefault() : 0;
                    }
                    retrunlist = AltVendor.GetAltVendorList(orderData.VendorNumber, orderData.ItemNumber, false, (orderData.AltVendorNo.HasValue ? orderData.AltVendorNo.GetValueOrDefault() : 0), specialOrderAltVendorNo);
                    // A current choice of 0, or one not in the list, is replaced: first by the
                    // item's own alternate vendor if listed, then by the first row, else by 0.
                    // Example: current 0, item 17 and list [17, 42] gives 17; item 0 and list [42,
                    // 55] gives 42; an empty list gives 0.
                    if (orderData.AltVendorNo.GetValueOrDefault() == 0
                        || retrunlist.FindKey(orderData.AltVendorNo as object) == null) {
                        // Checked only in debug builds: when the order uses the item's own vendor,
                        // the item's alternate vendor is expected in the list.
                        Debug.Assert(specialOrderAltVendorNo == 0 || !string.Equals(orderData.VendorNumber, orderData.InventoryItem.VendorNumber) || (retrunlist.FindKey(specialOrderAltVendorNo) != null));
                        if (specialOrderAltVendorNo != 0 && retrunlist.FindKey(specialOrderAltVendorNo) != null)
                            orderData.AltVendorNo = specialOrderAltVendorNo;
                        else if (retrunlist.Count > 0)
                            orderData.AltVendorNo = retrunlist[0].RecNumber;
                        else orderData.AltVendorNo = 0;
                    }
                    vAltVendorWithBlanketPOBindingSource.DataSource = retrunlist;
                } else {
                    // Without both a vendor and an item there is nothing to list, so the choice is
                    // reset to 0.
                    orderData.AltVendorNo = 0;
                    vAltVendorWithBlanketPOBindingSource.DataSource = null;
                }
            }
            return vAltVendorWithBlanketPOBindingSource.DataSource as WORMapperReadOnlyListBase<VAltVendorWithBlanketPO>;
        }

        public ActionResult AltVendorNo() {
            // Uses the order currently selected in the session.
            WORMapperReadOnlyListBase<VAltVendorWithBlanketPO> retrunlist = LoadAltVendorList(this.ordersBindingSource.Current);
            return PartialView("_AltVendorNo", retrunlist);
        }


        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(EachOrderData viewmodel) {
            var gridKey = string.Empty;
            GetCustomFieldsValues(viewmodel);
            // Nothing is stored when the order is invalid or still needs a confirmation; the reply
            // then carries its broken rules.
            if (viewmodel.IsValid && !IsConfirmNeeded(viewmodel)) {
                // Matches on the nullable ID, so a posted order without an ID matches the list row
                // that also has none.
                var eachOrder = _purchaser.EachOrderList.FirstOrDefault(x => x.ID == viewmodel.ID);
                if (eachOrder == null) {
                    _purchaser.EachOrderList.Add(viewmodel);
                    ordersBindingSource.Current = viewmodel;
                } else {
                    // The row found in the list is saved, not the posted object; new rows get
                    // their defaults first.
                    if (eachOrder.IsNew) InitNewOrder(eachOrder);
                    _purchaser.EachOrderList.SaveItem(eachOrder);
                    ordersBindingSource.Current = eachOrder;
                    // A posted order without an ID gets the ID of the last list row as its grid
                    // key, so the client can select the saved row.
                    if (!viewmodel.ID.HasValue && _purchaser.EachOrderList.Count > 0)
                        gridKey = _purchaser.EachOrderList.LastOrDefault().ID.ToString();
                }
            }
            return Json(new SaveJsonResult(viewmodel) { GridKey = gridKey });
        }

        public void GetCustomFieldsValues(EachOrderData obj) {
            // Custom fields defined for pending orders; none are applied when the list is null.
            var FieldsList = ValviVik.CribMaster.BOL.ContextHelper.CustomFieldManager.GetFieldList("PendingOrder");
            if (FieldsList != null) {
                foreach (var item in FieldsList) {
                    // Looks for the editor named after the column, then falls back to the name of
                    // the data source table.
                    string value = DevExpress.Web.Mvc.EditorExtension.GetValue<string>(item.ColumnName);
                    if (value == null && item.DataSrcTable != null)
                        value = DevExpress.Web.Mvc.EditorExtension.GetValue<string>(item.DataSrcTable);
                    // Only posted values are copied, onto the field of the same name ignoring
                    // case; fields with no posted value keep what they had.
                    if (value != null) {
                        var customfield = obj.FieldList.FirstOrDefault(x => x.Name.Equals(item.ColumnName, StringComparison.OrdinalIgnoreCase));
                        if (customfield != null) customfield.Value = value;
                    }
                }
            }
        }

        private void InitNewOrder(EachOrderData eachOrder) {
            // Defaults for a new manual order: PendingOrderType 1 when it is 0, quantity 1 when
            // empty, and the current crib when none is set.
            eachOrder.IsNewManualOrder = true;
            if (eachOrder.PendingOrderType == 0) eachOrder.PendingOrderType = 1;
            if (!eachOrder.OrderQuantity.HasValue) eachOrder.OrderQuantity = 1;
            if (string.IsNullOrEmpty(eachOrder.VendorNumber)) {
                // The vendor comes from the vendor selected in the details panel, else from the
                // last vendor kept in local settings, else stays empty.
                var aVendor = aVendorBindingSource.Current;
                if (aVendor != null) eachOrder.VendorNumber = aVendor.VendorNumber;
                else eachOrder.VendorNumber = LocalSettingsCache.Get("Purchasing", "LastVendor", string.Empty);
            }
            if (!eachOrder.Crib.HasValue) eachOrder.Crib = (short)ContextHelper.CurrentCrib;
        }

        private void OnItemChanged() {
            // Item data must be synced first so that the alt-vendor list is built for the new
            // item's vendor.
            CurrentOrder.SyncItemData();
            LoadAltVendorList(CurrentOrder);

            if (CurrentOrder != null && CurrentOrder.Crib.HasValue) {
                // When the user may not view the order's crib, the bin is cleared so a bin in that
                // crib cannot be kept.
                if (!SecurityMgrProxy.HasObjectPermission(typeof(Crib), PermissionType.View, Convert.ToInt32(CurrentOrder.Crib))) CurrentOrder.CribBin = string.Empty;
            }
        }

        private void OnAltVendorNoChanged() {
            // Copies vendor fields from the alternate-vendor record the order now points to.
            CurrentOrder.SetVendorFields(CurrentOrder.AltVendor);
        }

        private void VendorOrItemChanged() {
            // Picks a valid AltVendorNo for the new vendor through LoadAltVendorList.
            LoadAltVendorList(CurrentOrder);//method UpdateEachOrderData(cmd = vendornumber||itemnumber) will set New Alt Vendor No
        }

        private void EnableVendorInfoEdit(bool Value) {
            // Read by the views to decide whether vendor information may be edited.
            ViewBag.Enabled = Value;
        }


        #endregion

        #region ICMModel interface methods

        object ICMModel.Create(Type modelType) {
            object model = null;
            try {
                // Reuses a row that is still new so that repeated add requests bind to one blank
                // order, and adds one only when none exists.
                if (modelType.Equals(typeof(EachOrderData))) {
                    model = _purchaser.EachOrderList.FirstOrDefault(q => q.IsNew);
                    if (model == null) model = _purchaser.EachOrderList.AddNew();
                } else if (modelType.Equals(typeof(AVendor))) {
                    // Vendors are found by the HashKey request parameter; without one the model
                    // stays null.
                    String hashKey = Request.Params["HashKey"];
                    if (!string.IsNullOrEmpty(hashKey))
                        model = _purchaser.AVendorList.FirstOrDefault(q => q.HashKey == hashKey);
                } else {
                    model = ICMModelCreate(modelType);
                }
            } catch (Exception) {
            }
            return model;
        }
        object ICMModel.Get(Object key, Type modelType) {
            object model = null;
            try {
                if (modelType.Equals(typeof(EachOrderData))) {
                    var list = _purchaser.EachOrderList;
                    // The key is normalised first; orders match when the text of their ID equals
                    // it ignoring case, so key "15" finds ID 15.
                    key = CleanKey(key);
                    if (key != null)
                        model = list.FirstOrDefault(q => q.ID.ToString().Equals(key.ToString(), StringComparison.CurrentCultureIgnoreCase));
                } else if (modelType.Equals(typeof(AVendor))) {
                    String hashKey = Request.Params["HashKey"];
                    if (!string.IsNullOrEmpty(hashKey))
                        model = _purchaser.AVendorList.FirstOrDefault(q => q.HashKey == hashKey);
                } else {
                    model = ICMModelGet(key, modelType);
                }
            } catch (Exception) {
            }
            return model;
        }
        #endregion

        #region Purchaser methods
        private bool CheckForErrors(Purchaser purchaser) {
            // Set before the check so that a prompt raised here resumes at step 6, where an answer
            // of "1" skips the check.
            _step = 6; //Purchase
            // Returns true when the pre-purchase check produced something to confirm, which stops
            // the purchase for now.
            purchaser.PrePurchaseCheck();
            return IsConfirmNeeded(purchaser);
        }

        private void PurchaseItems(Purchaser purchaser) {
            // Surplus transfers are only offered early in the dialog, in Purchase mode, with no
            // status override, when the global TransferSurplus setting is on and the user has the
            // transfer right.
            if (_step <= 2 && purchaser.Action == PurchaseActionType.Purchase && NewPOStatus == default(POStatuses)
                && GlobalSettingsCache.Get("Purchasing", "TransferSurplus", false)
                && SecurityManager.Global.CurrentUserHasAccessTo("Transfers:Transfer Items")) {
                GenerateTransfers(ref purchaser);
            }
            // Buying runs on the first post (step 0) or after the transfer stages (5 and up);
            // steps 1 to 4 wait for transfer answers. The error check is skipped from step 7, or
            // at step 6 when the answer was "1". Example: step 5 runs the check and may stop at 6,
            // and step 6 with "1" buys.
            bool proceed = _step == 0 || _step >= 5;
            bool skipErrorCheck = _step >= 7 || (_step >= 6 && _status == "1");
            if (proceed && purchaser.IsValid && (skipErrorCheck || !CheckForErrors(purchaser))) {
                // Returns ask whether replacement stock is expected: with no answer yet the dialog
                // stops at step 8; with an answer, "1" adds the return to the original PO.
                if (purchaser.Action == PurchaseActionType.ReturnOneItem && _step <= 8) {
                    if (string.IsNullOrEmpty(_status)) {
                        _confirm = Resources.IDS_IFREPLACEMENTSTOCKISEXPECTED;
                        _confirmType = "YesNoCancel";
                        proceed = false;
                        _step = 8;
                    } else {
                        purchaser.AddToOriginalPOforReturns = _status == "1";
                    }
                }
                if (proceed) {
                    _step = 9;
                    // Save returns the saved purchaser, so the reference is replaced before vendor
                    // errors and new PO numbers are read.
                    purchaser = purchaser.Save();
                    foreach (var vendor in purchaser.AVendorList) {
                        if (!string.IsNullOrEmpty(vendor.ErrorMessage)) {
                            string error = vendor.ErrorMessage;
                            // A vendor error message is shortened at its first ":  " separator
                            // before it is added to the reply.
                            if (vendor.ErrorMessage.IndexOf(":  ") >= 0)
                                error = vendor.ErrorMessage.Substring(0, vendor.ErrorMessage.IndexOf(":  ") - 1);
                            ViewData["PurchaseItemsError"] = string.Concat(ViewData["PurchaseItemsError"],
                                string.Format("<BR />{0}<BR />{1}", string.Format(MultiLanguageHelper.Localize("Error_purchasing_for_vendor_0_"), vendor.VendorNumber), error));
                        }
                    }
                    if (purchaser.NewPONumberList.Count > 0) NewPOs = purchaser.NewPONumberList;
                    else NewPOs = null;
                    // The session purchaser is rebuilt so the grid reloads from stored data
                    // instead of the submitted copy.
                    CreatePurchaser();
                }
            }
        }

        /// <summary>
        /// purchaser is passed by ref because a successful transfer run replaces it with the
        /// generator's purchaser, which then goes on to be bought.
        /// </summary>
        private bool GenerateTransfers(ref Purchaser purchaser) {
            bool transfersCreated = false;
            // First visit: ask whether to look for transfers, move to step 2 and clear any earlier
            // answer.
            if (_step <= 1) {
                _confirm = Resources.IDS_LOOKFORTRANSFERS;
                _confirmType = "YesNo";
                _step = 2;
                _status = string.Empty;
            } else if (_step <= 4) {
                // On yes, the orders are checked at step 2 and transfers are generated once the
                // check passes or step 4 is reached. On any other answer transfers are skipped and
                // the dialog moves to step 5.
                if (_status == "1") {
                    if (_step == 4 || CheckIndividualOrdersForErrors(purchaser)) {
                        _step = 5;
                        var generator = PurchaseTransferGenerator.AutoTransfers(purchaser, true);
                        if (generator.TransferCount > 0 || generator.OffSiteCount > 0) {
                            string message;
                            if (generator.OffSiteCount > 0)
                                message = string.Format(Resources.IDS_ITEMSAVAILABLEOFFSITEANDTRANSFERSCREATED, generator.OffSiteCount, generator.TransferCount);
                            else message = string.Format(Resources.IDS_TRANSFERSCREATED, generator.TransferCount);
                            ViewData["LookForTransfersMessage"] = message;
                            transfersCreated = true;
                            purchaser = generator.Purchaser;
                        }
                    }
                } else {
                    _step = 5;
                }
            }
            return transfersCreated;
        }

        private bool CheckIndividualOrdersForErrors(Purchaser purchaser) {
            // Runs only at step 2. Each row with a positive quantity whose State lacks bit 4 has
            // its warnings added to _confirm, and the first row with errors stops the check with
            // false.
            if (_step == 2) {
                purchaser.PrePurchaseCheck();
                foreach (var eachOrder in purchaser.EachOrderList) {
                    string errors = string.Empty;
                    string messages = string.Empty;
                    if (((int)eachOrder.State & 4) != 4 && eachOrder.OrderQuantity > 0
                        && ExceptionHelper.ShowWarningsOrErrors(eachOrder, ref errors, ref messages)) {
                        _confirm = string.Concat(_confirm, messages, "\n\r");
                        if (!string.IsNullOrEmpty(errors)) return false;
                    }
                }
                // Step 5 when nothing needs confirming, otherwise step 4 so that the warnings are
                // shown.
                _step = string.IsNullOrEmpty(_confirm) ? 5 : 4;
            }
            return true;
        }

        public bool IsAllSites {
            get {
                // The session flag is first compared with the selected site: it is reset when
                // missing or when it disagrees with whether a site is selected.
                var result =   CMSession.Page["flag" + ActionType.ToString() + "PurchaseAllSites"] != null
&&  Boolean.TrueString.Equals(CMSession.Page["flag" + ActionType.ToString() + "PurchaseAllSites"].ToString(), StringComparison.CurrentCultureIgnoreCase);
                
                // The getter therefore reports true exactly when no site is selected; a stored
                // "True" while site "S1" is selected is rewritten to False.
                if (CMSession.Page["flag" + ActionType.ToString() + "PurchaseAllSites"] == null
                    || result != string.IsNullOrEmpty(ContextHelper.SelectedSiteID))
                    CMSession.Page["flag" + ActionType.ToString() + "PurchaseAllSites"] = string.IsNullOrEmpty(ContextHelper.SelectedSiteID);
                    
                return Boolean.TrueString.Equals(CMSession.Page["flag" + ActionType.ToString() + "PurchaseAllSites"].ToString(), StringComparison.CurrentCultureIgnoreCase);
            }
            set {
                // Turning all sites on clears the selected site; turning it off selects the user's
                // own site.
                ContextHelper.SelectedSiteID = value ? null : ContextHelper.SiteID;
                CMSession.Page["flag" + ActionType.ToString() + "PurchaseAllSites"] = string.IsNullOrEmpty(ContextHelper.SelectedSiteID);
            }
        }
        public bool IsAutoPurchased {
            get {
                // Kept in the user session rather than the page session, with one key per mode; a
                // missing value means false.
                return Session["flag" + ActionType.ToString() + "PurchaseAutoPurchased"] != null &&
                       Boolean.TrueString.Equals(Session["flag" + ActionType.ToString() + "PurchaseAutoPurchased"].ToString(), StringComparison.CurrentCultureIgnoreCase);
            }
            set { Session["flag" + ActionType.ToString() + "PurchaseAutoPurchased"] = value; }
        }
        public bool IsAllBuyers {
            get {
                // Same per-mode session flag scheme as IsAutoPurchased.
                return Session["flag" + ActionType.ToString() + "PurchaseAllBuyers"] != null &&
                       Boolean.TrueString.Equals(Session["flag" + ActionType.ToString() + "PurchaseAllBuyers"].ToString(), StringComparison.CurrentCultureIgnoreCase);
            }
            set { Session["flag" + ActionType.ToString() + "PurchaseAllBuyers"] = value; }
        }
        /// <summary>
        /// Not stored in the session; CreatePurchaser copies it from the previous purchaser so a
        /// batch carries over to the rebuilt one.
        /// </summary>
        protected Int32? BatchId { get; set; }

        void SetPurchaserSettings(Purchaser purchaser) {
            purchaser.AllBuyers = IsAllBuyers;
            PendingOrder.SelectionFlags flag = 0;
            // Purchase mode lists only reviewed orders, and all-sites adds the All flag: Purchase
            // with all sites gives ReviewedOnly|All, while a return at one site gives 0.
            if (ActionType == PurchaseActionType.Purchase)
                flag = PendingOrder.SelectionFlags.ReviewedOnly;
            purchaser.SelectionFlags = flag | (IsAllSites ? PendingOrder.SelectionFlags.All : (PendingOrder.SelectionFlags)0);
            purchaser.IncludeAutoPurchase = IsAutoPurchased;
            purchaser.BatchId = BatchId;
            // Returns always create Closed POs; other modes use NewPOStatus.
            if (purchaser.Action == PurchaseActionType.ReturnOneItem)
                purchaser.NewPOStatus = POStatuses.Closed;
            else purchaser.NewPOStatus = NewPOStatus;
        }
        #endregion

        #region Bind business object to controls
        void BindPurchaser() {
            ordersBindingSource.DataSource = _purchaser.EachOrderList;
            BindVendors();
        }

        void BindVendors() {
            AVendorEditableRootList vendors = _purchaser.AVendorList;
            // An empty vendor list clears the source so the details panel shows nothing.
            if (vendors.Count < 1) aVendorBindingSource.DataSource = null;
            else aVendorBindingSource.DataSource = vendors;
        }
        #endregion

        private void CreatePurchaser() {
            CreatePurchaser(ActionType);
        }

        private void CreatePurchaser(PurchaseActionType actionType) {
            // Keeps the batch of the purchaser being replaced.
            if (_purchaser != null) BatchId = _purchaser.BatchId;
            _purchaser = Purchaser.Create(actionType);
            SetPurchaserSettings(_purchaser);
            // Binding comes last so the sources point at the new purchaser's lists.
            BindPurchaser();
        }
        [HttpPost]
        public ActionResult ComputeCost() {
            var orderData = CurrentOrder;
            var msg = new StringBuilder();
            decimal zero = 0.0000M;
            msg.Clear();
            try {
                if (orderData != null) {
                    // CostFlag is reset to 0 before SetPrice recalculates the price; an
                    // exception's message is returned as the reply message.
                    orderData.CostFlag = 0;
                    orderData.SetPrice();
                }
            } catch (Exception ex) {
                msg.Append(ex.Message);
            }
            return Json(new {
                success = (msg.Length == 0),
                message = msg.ToString(),
                thisCost = (orderData == null || orderData.ThisCost == null) ? zero : orderData.ThisCost
            });
        }

        [HttpPost]
        public ActionResult SetPrimarySupplier(string item) {
            var msg = new StringBuilder();
            msg.Clear();
            ActiveObject = base.GetSelectedObject();
            // Works on the first order for the item; other orders for the same item are left as
            // they are.
            var itemOrder = _purchaser.EachOrderList.FirstOrDefault(x => x.ItemNumber == item);
            string vendorNumber = "";
            if (itemOrder != null && itemOrder.InventoryItem != null) {
                // The inventory item is reloaded so its current alternate vendor is used.
                INVENTRY.Refresh(itemOrder.InventoryItem);

                // Already the item's primary supplier: an empty reply tells the client nothing
                // changed.
                if (itemOrder.AltVendorNo == itemOrder.InventoryItem.AltVendorNo) return Json(new { });

                itemOrder.AltVendorNo = itemOrder.InventoryItem.AltVendorNo;
                vendorNumber = itemOrder.InventoryItem.VendorNumber;
            }
            return Json(new {
                message = msg.ToString(),
                VendorNumber = vendorNumber
            });
        }

        #region Vendor Model
        /// <summary>
        /// Binding sources are created on first use and then kept in the page session, so callbacks
        /// see the same Current and DataSource.
        /// </summary>
        public BindingSource<AVendor> vAltVendorWithBlanketPOBindingSource {
            get {
                if (CMSession.Page["vAltVendorWithBlanketPOBindingSource"] == null)
                    CMSession.Page["vAltVendorWithBlanketPOBindingSource"] = new BindingSource<AVendor>();
                return CMSession.Page["vAltVendorWithBlanketPOBindingSource"] as BindingSource<AVendor>;
            }
        }
        #endregion
        #region AVendor Model
        /// <summary>
        /// Holds the vendor list and the vendor selected in the details panel.
        /// </summary>
        public BindingSource<AVendor> aVendorBindingSource {
            get {
                if (CMSession.Page["aVendorBindingSource"] == null)
                    CMSession.Page["aVendorBindingSource"] = new BindingSource<AVendor>();
                return CMSession.Page["aVendorBindingSource"] as BindingSource<AVendor>;
            }
        }
        #endregion
        #region EachOrderData Model
        /// <summary>
        /// Holds the grid's orders and the selected order that CurrentOrder returns.
        /// </summary>
        public BindingSource<EachOrderData> ordersBindingSource {
            get {
                if (CMSession.Page["ordersBindingSource"] == null)
                    CMSession.Page["ordersBindingSource"] = new BindingSource<EachOrderData>();
                return CMSession.Page["ordersBindingSource"] as BindingSource<EachOrderData>;
            }
        }
        #endregion

        #region Return One Item (as short for DirectReturn)
        /// <summary>
        /// Holds the return being edited in the return form.
        /// </summary>
        public BindingSource<ReturnOneItem> returnOneItemBindingSource {
            get {
                if (CMSession.Page["returnOneItemBindingSource"] == null)
                    CMSession.Page["returnOneItemBindingSource"] = new BindingSource<ReturnOneItem>();
                return CMSession.Page["returnOneItemBindingSource"] as BindingSource<ReturnOneItem>;
            }
        }

        protected ReturnOneItem ReturnOneItemObject {
            // Created on demand by the return actions and cleared after a save or a new
            // ReturnPurchase.
            get { return CMSession.Page["_returnOneItem"] as ReturnOneItem; }
            set { CMSession.Page["_returnOneItem"] = value; }
        }
        public ActionResult _ReturnOneItem(string Id, string podetailId) {
            if (ReturnOneItemObject == null) ReturnOneItemObject = TransactionableObject<ReturnOneItem>.Create();
            returnOneItemBindingSource.Current = ReturnOneItemObject;
            SQLFilterBuilder sb = new SQLFilterBuilder();
            // Lists PO detail rows that were received or sent to inspection, are of type 0 or 1
            // and have not been returned yet.
            sb.Append(@"(Received IS NOT NULL OR ToInspectionDate IS NOT NULL) AND (Type = 0 OR Type = 1) AND ReturnedDate IS NULL");
            if (ReturnOneItemObject != null && !string.IsNullOrEmpty(ReturnOneItemObject.VendorNumber)) {
                // With a vendor chosen, the list is narrowed to that vendor.
                sb.AppendWhereSQL("AND", "VENDORNUMBER={0}", new object[] { ReturnOneItemObject.VendorNumber });
            }
            // TempData hands the filter and the newest-first sort to the lookup of the next
            // request.
            TempData["PODetailFilter"] = sb.GetFilterString();
            TempData["sort"] = "DATEORDERED DESC";
            return this.PartialView("_ReturnOneItem", ReturnOneItemObject);
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult UpdateReturnOneItem(string Id, string PODetailID) {
            if (ReturnOneItemObject == null) ReturnOneItemObject = TransactionableObject<ReturnOneItem>.Create();
            // Setting the PO detail fills the other fields read back below.
            ReturnOneItemObject.PODetailID = Convert.ToInt32(PODetailID);

            return Json(new {
                CribBin = ReturnOneItemObject.CribBin,
                Description1 = ReturnOneItemObject.Description1,
                Description2 = ReturnOneItemObject.Description2,
                OriginalQuantity = ReturnOneItemObject.OriginalQuantity,
                ReturnQuantity = ReturnOneItemObject.ReturnQuantity,
                OutsideQuantity = ReturnOneItemObject.BinQuantity,
                msg = ReturnOneItemObject.BrokenRulesCollection.ToList()
            });
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult ReturnOneItemData(string PODetailID, string ReturnQuantity) {
            if (ReturnOneItemObject == null) ReturnOneItemObject = TransactionableObject<ReturnOneItem>.Create();
            ReturnOneItemObject.PODetailID = Convert.ToInt32(PODetailID);
            ReturnOneItemObject.ReturnQuantity = Convert.ToInt32(ReturnQuantity);
            if (ReturnOneItemObject.IsValid) {
                // After a valid save the page switches to return mode and rebuilds the purchaser
                // so the new return shows in the grid; the object is then dropped so the next
                // return starts fresh.
                ActionType = PurchaseActionType.ReturnOneItem;
                ReturnOneItemObject.Save();
                CreatePurchaser();
                CMSession.Page["_returnOneItem"] = null;
                return Json(new {
                    success = true
                });
            } else return Json(new {
                success = ReturnOneItemObject.IsValid,
                msg = ReturnOneItemObject.BrokenRulesCollection.ToList()
            });
        }
        #endregion

        #region ISiteIDContext Members

        public string GetSiteID() {
            // Null or empty means all sites, the same test IsAllSites uses.
            return ContextHelper.SelectedSiteID;
        }
        #endregion
    }
}
