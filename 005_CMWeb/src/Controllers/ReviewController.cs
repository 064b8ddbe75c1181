/*
 * Serves a purchasing review screen with three parts: a grid of pending orders, an edit form for
 * one pending order with its alternate supplier list, and a fill-crib-to-max popup. The grid list
 * and the current order live in binding sources kept in CMSession.Global. The all-sites flag lives
 * in CMSession.Page, the fill-to-max object lives in CMSession.Controller, and the auto-purchase
 * filter is a static field. Review and the POST form of _ReviewGrid rebuild AllOrders through
 * CreatePurchaseItemObject. _PendingOrderData and UpdatePendingOrder set the current order, which
 * ComputeCost, SetPrimarySupplier, UpdateQty and ICMModel.Create later read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using PrireZa.Web.Base;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.Data;
using Csla;
using Csla.Validation;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;

namespace CMWeb.Controllers
{
    public class ReviewController : PropertyBasePageController<ReviewController, PendingOrder>, ICMModel
    {
        /// <summary>
        /// Replaced on every CreatePurchaseItemObject call; its PendingOrders list becomes
        /// AllOrders.
        /// </summary>
        private ReviewOrdersSelector purchaseItemObject;
        /// <summary>
        /// Item number that CanChangeSupplier compares against before it queries VENDOR again.
        /// </summary>
        string _itemForAlternateSupplierCheck;
        /// <summary>
        /// Last answer from VENDOR.AlternateSuppliersExistForItem; CanChangeSupplier returns it
        /// unchanged when no new lookup is made.
        /// </summary>
        bool _alternateSuppliers;
        /// <summary>
        /// Static, so one value is shared by every controller instance and every user in the
        /// process. _ReviewGrid sets it and CreatePurchaseItemObject reads it.
        /// </summary>
        static bool isAutoPurchased = false;

        /// <summary>
        /// Null when LoadAltVendorList has cleared the data source or when it holds a list of
        /// another type.
        /// </summary>
        public IList<VAltVendorWithBlanketPO> AltVendorList
        {
            get
            {
                return vAltVendorWithBlanketPOBindingSource.DataSource as IList<VAltVendorWithBlanketPO>;
            }
        }

        private bool ShowAutoPurchase
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by CreatePurchaseItemObject; the grid commands delete, ChooseAll and ClearAll
        /// work on it, so it must be loaded earlier in the same request.
        /// </summary>
        WORMapperEditableRootList<PendingOrder> AllOrders
        {
            get;
            set;
        }

        /// <summary>
        /// The getter re-syncs the stored flag with ContextHelper.SelectedSiteID, so the result
        /// always equals "no site selected". Example: the flag is stored as "False" and
        /// SelectedSiteID is null; oldVal is false while IsNullOrEmpty is true, so the flag is
        /// rewritten as true and true is returned.
        /// </summary>
        public bool IsAllSites
        {
            get
            {
                var oldVal = CMSession.Page["flagReviewAllSites"] != null &&
                    bool.TrueString.Equals(CMSession.Page["flagReviewAllSites"].ToString(), StringComparison.CurrentCultureIgnoreCase);

                if (CMSession.Page["flagReviewAllSites"] == null || (oldVal != string.IsNullOrEmpty(ContextHelper.SelectedSiteID)))
                    CMSession.Page["flagReviewAllSites"] = string.IsNullOrEmpty(ContextHelper.SelectedSiteID);
                    
                return bool.TrueString.Equals(CMSession.Page["flagReviewAllSites"].ToString(), StringComparison.CurrentCultureIgnoreCase);
            }
            // True clears the selected site and false selects the user's own SiteID. The flag is
            // then recomputed from the selected site, so setting false still stores true when
            // SiteID itself is empty.
            set
            {
                if (value)
                    ContextHelper.SelectedSiteID = null;
                else
                    ContextHelper.SelectedSiteID = ContextHelper.SiteID;

                CMSession.Page["flagReviewAllSites"] = string.IsNullOrEmpty(ContextHelper.SelectedSiteID);
            }
        }

        protected override Type ObjectType
        {
            get { return typeof(PendingOrder); }
        }

        /// <summary>
        /// Created lazily under a fixed key, so later requests reuse the same grid list and the
        /// same Current order.
        /// </summary>
        public BindingSource<PendingOrder> pendingOrderBindingSource
        {
            get
            {
                if (CMSession.Global["pendingOrderBindingSource"] == null)
                    CMSession.Global["pendingOrderBindingSource"] = new BindingSource<PendingOrder>();

                return CMSession.Global["pendingOrderBindingSource"] as BindingSource<PendingOrder>;
            }
        }

        /// <summary>
        /// Holds the alternate supplier list for the current order and is filled by
        /// LoadAltVendorList; created lazily like the pending order source.
        /// </summary>
        public BindingSource<AVendor> vAltVendorWithBlanketPOBindingSource
        {
            get
            {
                if (CMSession.Global["vAltVendorWithBlanketPOBindingSource"] == null)
                    CMSession.Global["vAltVendorWithBlanketPOBindingSource"] = new BindingSource<AVendor>();

                return CMSession.Global["vAltVendorWithBlanketPOBindingSource"] as BindingSource<AVendor>;
            }
        }

        /// <summary>
        /// Null until _PendingOrderData or UpdatePendingOrder sets Current; the methods that use it
        /// either check for null or assume it is set.
        /// </summary>
        PendingOrder CurrentOrder
        {
            get { return pendingOrderBindingSource.Current; }
        }

        /// <summary>
        /// The first read creates an instance for the current crib's site and crib number.
        /// SiteIDChanged, CribChanged and AllCribsCheckChanged then change this cached instance
        /// instead of making a new one.
        /// </summary>
        public FillCribToMax FillCribToMaxCurrent
        {
            get
            {
                //since crib can have only one fill to max instance
                if (CMSession.Controller["fillCribToMaxCurrent"] == null)
                    CMSession.Controller["fillCribToMaxCurrent"] = FillCribToMax.Create(Crib.CurrentCrib.SiteID, Crib.CurrentCribNo);

                return CMSession.Controller["fillCribToMaxCurrent"] as FillCribToMax;
            }
        }

        [CheckPermission]
        [LicenseSecurity]
        public ViewResult Review()
        {
            // The view uses ModelType to pick the model whose fields it renders.
            ViewBag.ModelType = typeof(PendingOrder);

            // Reading IsAllSites can rewrite the session flag, so the value passed to the view
            // matches the site selection.
            TempData["flagAllSites"] = IsAllSites.ToString();

            CreatePurchaseItemObject(PurchaseActionType.Review);

            return View();
        }

        #region JsonPosts
        [HttpPost, ValidateInput(false)]
        public JsonResult Save(PendingOrder viewmodel)
        {
            // Runs before validation so that IsValid and IsConfirmNeeded see the full posted
            // object.
            GetCustomFieldsValues(viewmodel);

            // A model that is invalid or needs confirmation is returned unsaved along with its
            // rules; Save returns the persisted object, which replaces the local reference.
            if (viewmodel.IsValid && !IsConfirmNeeded(viewmodel))
            {
                viewmodel = viewmodel.Save();
            }

            // Kept whether or not the save ran; ICMModel.Get hands it back for POSTs with a
            // negative key.
            ActiveObject = viewmodel;

            return Json(new SaveJsonResult(viewmodel));
        }

        public ActionResult _PendingOrderData(string ModelId)
        {
            if (!string.IsNullOrEmpty(ModelId))
            {
                int orderID;
                // A non-numeric ModelId leaves Current unchanged, so the partial shows the order
                // that was current before. A numeric id is passed to PendingOrder.Get as the
                // original string.
                if (int.TryParse(ModelId, out orderID))
                    pendingOrderBindingSource.Current = PendingOrder.Get(ModelId);

                if (pendingOrderBindingSource.Current != null)
                {
                    LoadAltVendorList(CurrentOrder);
                }
            }

            ModelState.Clear();
            if (CurrentOrder != null)
            {
                ModelState.Clear();

                // Each broken rule adds two entries under the same property, first its description
                // and then its severity name, so the view can read both.
                foreach (var brokenRule in CurrentOrder.BrokenRulesCollection)
                {
                    ModelState.AddModelError(brokenRule.Property, brokenRule.Description);
                    ModelState.AddModelError(brokenRule.Property, brokenRule.Severity.ToString());   
                }
            }

            return PartialView(CurrentOrder);
        }

        [HttpPost]
        public JsonResult UpdatePendingOrder(string cmd, PendingOrder model, string ItemNumber, string VendorNumber, string AltVendorNo)
        {
            ViewBag.ModelType = typeof(PendingOrder);
            GetCustomFieldsValues(model);

            // "addnew" throws away the posted values and starts a manual order in the current crib
            // with suggested and needed quantities of 1.
            if ("addnew".Equals(cmd, StringComparison.CurrentCultureIgnoreCase))
            {
                model = PendingOrder.Create();
                model.SuggestedQuantity = 1;
                model.NeedQuantity = 1;
                model.Crib = (short)Crib.CurrentCribNo;
                model.PendingOrderType = (byte)PendingOrderType.Types.Manual;

                pendingOrderBindingSource.Current = model;
            }
            else
                pendingOrderBindingSource.Current = model;

            // The item command is checked on its own, outside the chain below. ItemChanged also
            // reloads the supplier list through VendorChanged.
            if ("itemnumber".Equals(cmd, StringComparison.CurrentCultureIgnoreCase))
            {
                ItemChanged();
            }

            if ("vendornumber".Equals(cmd, StringComparison.CurrentCultureIgnoreCase))
            {
                VendorChanged();

            }
            else if ("altvendorno".Equals(cmd, StringComparison.CurrentCultureIgnoreCase))
            {
                OnAltVendorNoChanged();
            }
            else if ("cribbin".Equals(cmd, StringComparison.CurrentCultureIgnoreCase))
            {
                OnCribBinChanged();
            }

            ModelState.Clear();

            // Only errors are reported back; warnings and information rules are left out of
            // ModelState here.
            foreach (var brokenRule in CurrentOrder.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error))
                ModelState.AddModelError(brokenRule.Property, brokenRule.Description);

            // The supplier list is reloaded for every command, so its default choice is reapplied
            // after any field change.
            if (CurrentOrder != null) LoadAltVendorList(CurrentOrder);

            return Json(new SaveJsonResult(CurrentOrder));
        }
        #endregion

        #region alternate suppliers
        bool CanChangeSupplier()
        {
            var currOrder = CurrentOrder;

            if (currOrder != null && !String.Equals(currOrder.ItemNumber, _itemForAlternateSupplierCheck) && currOrder.ItemObject != null)
            {
                _alternateSuppliers = VENDOR.AlternateSuppliersExistForItem(currOrder.ItemNumber);
            }
            return _alternateSuppliers;
        }
        #endregion

        #region Main Grid

        /// <summary>
        /// Does not reload; it shows whatever list the last CreatePurchaseItemObject or grid
        /// command left in the session.
        /// </summary>
        public ActionResult _ReviewGrid()
        {
            //load with last state
            return PartialView(pendingOrderBindingSource.DataSource);
        }

        [HttpPost]
        public ActionResult _ReviewGrid(string cmd, string Id, string flagAllSites, string flagAutoPurchase)
        {
            // A flag that is not posted keeps its previous value, both in the session and in the
            // static field.
            if (flagAllSites != null)
            {
                IsAllSites = bool.TrueString.Equals(flagAllSites, StringComparison.CurrentCultureIgnoreCase);
                TempData["flagAllSites"] = flagAllSites;
            }

            if (flagAutoPurchase != null)
            {
                isAutoPurchased = bool.TrueString.Equals(flagAutoPurchase, StringComparison.CurrentCultureIgnoreCase);
                TempData["flagAutoPurchase"] = flagAutoPurchase;
            }

            // Reloads AllOrders with the filters just set, so the commands below work on fresh
            // data.
            CreatePurchaseItemObject(PurchaseActionType.Review);

            var Orders = pendingOrderBindingSource.DataSource as IList<PendingOrder>;

            switch (cmd)
            {
                case "delete":
                    // Convert.ToInt32 throws on a non-numeric Id, and First throws when no order
                    // has that id.
                    var foundItem = AllOrders.First(x => x.Id == Convert.ToInt32(Id));
                    var message = string.Empty;
                    if (foundItem != null)
                    {
                        // Removes the order from the loaded list and rebinds it. message stays
                        // empty here, so the response reports success.
                        AllOrders.Remove(foundItem);
                        pendingOrderBindingSource.DataSource = AllOrders;
                    }

                    return Json(new
                    {
                        success = message.Length == 0,
                        message = message.ToString(),
                    });
                    
                case "ChooseAll":
                    // Only orders without a suggested quantity get one (their NeedQuantity), and
                    // each such order is saved through AllOrders.SaveItem. Orders already marked
                    // keep their quantity.
                    for (int i = 0; i < AllOrders.Count; ++i)
                    {
                        PendingOrder orderData = AllOrders[i];
                        if (!orderData.SuggestedQuantity.HasValue)
                        {
                            SetPurchaseAmount(orderData); 
                            AllOrders.SaveItem(orderData);
                        }
                    }
                    pendingOrderBindingSource.DataSource = AllOrders;
                    break;

                case "ClearAll":
                    // Orders is the same list that CreatePurchaseItemObject just bound. Each order
                    // with a quantity has it nulled and is saved one at a time.
                    for (int i = 0; i < Orders.Count; ++i)
                    {
                        PendingOrder orderData = Orders[i];
                        if (orderData.SuggestedQuantity.HasValue)
                        {
                            orderData.SuggestedQuantity = null;
                            AllOrders.SaveItem(orderData);
                        }
                    }
                    pendingOrderBindingSource.DataSource = AllOrders;
                    break;
            }

            return PartialView(pendingOrderBindingSource.DataSource);
        }

        /// <summary>
        /// Example: NeedQuantity 5 with SuggestedQuantity null becomes 5, while a SuggestedQuantity
        /// of 3 stays 3.
        /// </summary>
        void SetPurchaseAmount(PendingOrder orderData)
        {
            //don't change it if it's marked for purchase
            if (orderData.SuggestedQuantity == null)
                orderData.SuggestedQuantity = orderData.NeedQuantity;
        }

        /// <summary>
        /// field is not used. The quantity is saved at once, and exceptions from parsing or saving
        /// are not caught in this method.
        /// </summary>
        public ActionResult UpdateQty(string key, string field, string value)
        {
            StringBuilder sb = new StringBuilder();

            var foundItem = pendingOrderBindingSource.List.First(x => x.Id == Convert.ToInt32(key));

            // An empty value clears the quantity instead of setting it to zero.
            foundItem.SuggestedQuantity = !string.IsNullOrEmpty(value) ? Convert.ToInt32(value) : (int?)null;
            foundItem = foundItem.Save();

            // Save returns a new instance, and the current order may be a separate object for the
            // same id, so the quantity is copied over to keep the edit form in step with the grid.
            if (CurrentOrder != null && CurrentOrder.Id == foundItem.Id)
                CurrentOrder.SuggestedQuantity = foundItem.SuggestedQuantity;

            return Json(new
            {
                success = sb.Length == 0,
                message = sb.ToString(),
            });
        }

        #endregion

        #region FillToMax
        public ActionResult _FillCribToMaxPopup()
        {
            return PartialView(FillCribToMaxCurrent);
        }

        public ActionResult _FillBinToMaxGrid()
        {
            return PartialView(FillCribToMaxCurrent.BinList);
        }

        public ActionResult _SiteProfileComboBox()
        {
            return PartialView(SessionVariables.AllowedSiteProfileList);
        }

        [HttpPost]
        public JsonResult SiteIDChanged(string siteID)
        {
            string message = string.Empty;

            try
            {
                // The bin list is rebuilt only when the site really changes, which avoids a reload
                // for a repeated post.
                if (siteID != FillCribToMaxCurrent.SiteID)
                {
                    FillCribToMaxCurrent.SiteID = siteID;
                    FillCribToMaxCurrent.ResetBinList();
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }

            return Json(new
            {
                success = message.Length == 0,
                message = message.ToString(),
            });
        }

        [HttpPost]
        public JsonResult CribChanged(string crib)
        {
            string message = string.Empty;

            try
            {
                // A crib that is not numeric throws here and is reported as the message with
                // success false; in that case the bin list is not reset.
                FillCribToMaxCurrent.Crib = Convert.ToInt32(crib);
                FillCribToMaxCurrent.ResetBinList();
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }

            return Json(new
            {
                success = message.Length == 0,
                message = message.ToString(),
            });
        }

        [HttpPost]
        public JsonResult AllCribsCheckChanged(string allCribs)
        {
            string message = string.Empty;

            try
            {
                // Convert.ToBoolean accepts only "True" or "False" (case-insensitive) and
                // otherwise throws into the message path.
                FillCribToMaxCurrent.AllCribs = Convert.ToBoolean(allCribs);
                FillCribToMaxCurrent.ResetBinList();
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }

            return Json(new
            {
                success = message.Length == 0,
                message = message.ToString(),
            });
        }

        [HttpPost]
        public JsonResult ChooseAll()
        {
            string message = string.Empty;

            try
            {
                var binList = FillCribToMaxCurrent.BinList;
                // Each bin takes the quantity its own GetSuggestedQuantity computes; earlier
                // manual values are overwritten.
                foreach (var b in binList) b.SuggestedQuantity = b.GetSuggestedQuantity();
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }

            return Json(new
            {
                success = message.Length == 0,
                message = message.ToString(),
            });
        }

        [HttpPost]
        public JsonResult ClearAll()
        {
            string message = string.Empty;

            try
            {
                var binList = FillCribToMaxCurrent.BinList;
                foreach (var b in binList) b.SuggestedQuantity = null;
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }

            return Json(new
            {
                success = message.Length == 0,
                message = message.ToString(),
            });
        }

        [HttpPost]
        public JsonResult UpdateFillCribToMaxQty(string key, string value)
        {
            string message = string.Empty;

            try
            {
                var binList = FillCribToMaxCurrent.BinList;
                foreach (var b in binList)
                {
                    // Every bin whose CribBin matches the key is updated. An empty string fails
                    // with a format error, while a missing value (null) becomes 0.
                    if (b.CribBin == key) b.SuggestedQuantity = Convert.ToInt32(value);
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }

            return Json(new
            {
                success = message.Length == 0,
                message = message.ToString(),
            });
        }

        [HttpPost]
        public JsonResult ProcessFillCribUpToMax()
        {
            string message = string.Empty;
            string additionalInfo = string.Empty;

            try
            {
                var binList = FillCribToMaxCurrent.BinList;

                for (int i = 0; i < binList.Count; i++)
                {
                    // Only bins with a positive quantity are filled; null or zero compares false
                    // and is skipped. If DoFill throws partway, earlier bins are already filled
                    // and the list reset is skipped.
                    if (binList[i].SuggestedQuantity > 0) binList[i].DoFill();
                }

                // Rebuilds the list so the popup shows quantities after the fill.
                FillCribToMaxCurrent.ResetBinList();
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }

            return Json(new
            {
                success = message.Length == 0,
                message = message.ToString(),
            });
        }

        #endregion

        #region ICMModel
        object ICMModel.Create(Type modelType)
        {
            // On a POST for a PendingOrder, model binding fills the order already held in the
            // session instead of a new object.
            if (Request.HttpMethod == "POST" && CurrentOrder != null && modelType.Equals(typeof(PendingOrder)))
            {
                return CurrentOrder;
            }

            var className = typeof(WORMapperBusinessBase<>).MakeGenericType(modelType);

            // Otherwise the public static Create is called by reflection on WORMapperBusinessBase
            // closed over the requested type, with no arguments.
            return MethodCaller.CallMethod(className, "Create", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.InvokeMethod, new object[0]);
        }

        object ICMModel.Get(object key, Type modelType)
        {
            object ret;

            // A negative key marks an object that has not been saved yet, so the one kept by Save
            // is returned. A key that is not an int makes the comparison false.
            if (Request.HttpMethod == "POST" && (CleanKey(key) as int?) < 0 && ActiveObject != null)
            {
                return ActiveObject;
            }

            ret = null;
            if (modelType.Equals(typeof(PendingOrder)))
            {
                ret = GetObject(CleanKey(key), false);
            }
            else
            {
                //get primary key
                try
                {
                    // For other types, the key is read from the request field named by the type's
                    // static PrimaryKey property. Any failure leaves the passed key in place.
                    string primaryKey = (string)modelType.InvokeMember("PrimaryKey", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy, null, null, null);
                    key = CleanKey(Request.Params[primaryKey]);
                }
                catch { }

                try
                {
                    // Errors are swallowed, so a failed lookup returns null.
                    ret = MethodCaller.CallMethod(modelType, "Get", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.InvokeMethod, new object[] { key });
                }
                catch { }
            }

            return ret;
        }

        #endregion

        #region AltVendorList
        void OnAltVendorNoChanged()
        {
            // Copies vendor details from the selected alternate supplier into the order.
            CurrentOrder.SetVendorFields(CurrentOrder.AltVendor);
        }

        private void ItemChanged()
        {
            CurrentOrder.SyncItemData();
            VendorChanged();
        }

        private void VendorChanged()
        {
            LoadAltVendorList(CurrentOrder);
        }

        void OnCribBinChanged()
        {
            // A bin whose override supplier is null or 0 leaves the order's supplier as it is.
            if (!string.IsNullOrEmpty(CurrentOrder.CribBin))
            {
                STATION cribBin = STATION.Get(CurrentOrder.CribBin);
                if (cribBin != null && cribBin.OvrAltVendorNo.GetValueOrDefault(0) != 0)
                    CurrentOrder.AltVendorNo = cribBin.OvrAltVendorNo;
            }
        }

        private void LoadAltVendorList(PendingOrder orderData)
        {
            if (orderData != null)
            {
                // Both vendor and item are required; otherwise the supplier is reset to 0 and the
                // list is cleared.
                if (!string.IsNullOrEmpty(orderData.VendorNumber) && !string.IsNullOrEmpty(orderData.ItemNumber))
                {
                    int preferredSupplierNo = 0;
                    if (!String.IsNullOrEmpty(orderData.ItemNumber) && orderData.ItemObject != null)
                    {
                        // The item's own AltVendorNo is the preferred supplier, and 0 means there
                        // is none.
                        preferredSupplierNo = orderData.ItemObject.AltVendorNo.GetValueOrDefault(0);
                    }
                    WORMapperReadOnlyListBase<VAltVendorWithBlanketPO> avl = AltVendor.GetAltVendorList(orderData.VendorNumber, orderData.ItemNumber, true, orderData.AltVendorNo.GetValueOrDefault(), preferredSupplierNo);
                    // A supplier that is already set and is present in the list is kept. Otherwise
                    // the code picks the preferred supplier if it is listed, else the first row,
                    // else 0. Example: with no supplier set and preferred 12 in the list, 12 is
                    // chosen; if 12 is absent and the first row is 7, 7 is chosen.
                    if ((orderData.AltVendorNo.GetValueOrDefault(0) == 0) || (avl.FindKey(orderData.AltVendorNo) == null))
                    {
                        // In debug builds this asserts that when the order uses the item's own
                        // vendor, a preferred supplier must appear in the list.
                        System.Diagnostics.Debug.Assert(!(preferredSupplierNo != 0 && String.Equals(orderData.VendorNumber, orderData.ItemObject.VendorNumber)) || (avl.FindKey(preferredSupplierNo) != null));
                        if (preferredSupplierNo != 0 && avl.FindKey(preferredSupplierNo) != null)
                            orderData.AltVendorNo = preferredSupplierNo;
                        else
                            if (avl.Count > 0)
                                orderData.AltVendorNo = avl[0].RecNumber;
                            else
                                orderData.AltVendorNo = 0;
                    }
                    vAltVendorWithBlanketPOBindingSource.DataSource = avl;
                }
                else
                {
                    orderData.AltVendorNo = 0;
                    vAltVendorWithBlanketPOBindingSource.DataSource = null;
                }
            }
        }

        #endregion

        #region "Filter Logic for the Grid"

        private void CreatePurchaseItemObject(PurchaseActionType ActionTypeRequest)
        {
            purchaseItemObject = new ReviewOrdersSelector(ActionTypeRequest);
            purchaseItemObject.IncludeAutoPurchase = isAutoPurchased;

            PendingOrder.SelectionFlags flag = PendingOrder.SelectionFlags.ThisSite;

            //In the case of updating the supplier, the window needs to show all orders (include purchased and unpurchased) 
            //so that users can verify that the data has been properly updated.
            if (ActionTypeRequest == PurchaseActionType.ChangeSupplier)
                flag = PendingOrder.SelectionFlags.IncludePurchase;

            // The RMX role always sees only this site; other roles follow IsAllSites.
            if (WxSystem.ApplicationRole == ContextHelper.ApplicationRoleType.RMX)
                purchaseItemObject.SelectionFlags = PendingOrder.SelectionFlags.ThisSite;
            else
            {
                if (IsAllSites == false)
                    purchaseItemObject.SelectionFlags = PendingOrder.SelectionFlags.ThisSite;  // default
                else
                    purchaseItemObject.SelectionFlags = PendingOrder.SelectionFlags.All;
            }

            // Building PendingOrders runs the selection with the flags set above, including
            // IncludeAutoPurchase.
            AllOrders = purchaseItemObject.PendingOrders;

            pendingOrderBindingSource.DataSource = AllOrders;
        }
        #endregion

        #region "Costing Calculation for Grid

        public ActionResult ComputeCost()
        {
            PendingOrder purchaseData = CurrentOrder;

            StringBuilder sb = new StringBuilder();
            decimal costValue = 0.0000M;

            sb.Clear();

            try
            {
                if (purchaseData != null)
                {
                    // Errors are returned as the message. The cost falls back to 0 when there is
                    // no current order or its cost is null.
                    purchaseData.ComputeCost();
                }
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
            }

            return Json(new
            {
                message = sb.ToString(),
                cost = (purchaseData == null || purchaseData.Cost == null ? costValue : purchaseData.Cost)
            });
        }

        #endregion "Costing Calculation for Grid"

        #region "Submit Review for Grid"

        [HttpPost]
        public ActionResult SubmitReview()
        {
            bool success = true;
            string message = string.Empty;

            try
            {
                // The setting defaults to true when it is absent. The call flags auto-purchase
                // processing for the current crib and does not purchase anything in this request.
                if (GlobalSettingsCache.Get("Purchasing", "AutoPurchaseReviewedItems", true))
                    MarkProcessingNeededFunctions.MarkProcessingNeeded(ProcessingCodes.DoAutoPurchase, 2, Crib.CurrentCribNo);
            }
            catch(Exception ex)
            {
                success = false;
                message = ex.Message;
            }

            return Json(new
            {
                success = success,
                message = message
            });
        }
        #endregion "Submit Review for Grid"

        #region "Supplier Provided"

        [HttpPost]
        public ActionResult SetPrimarySupplier()
        {
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            PendingOrder purchaseData = CurrentOrder;
            string vendorNumber = "";
            string supplierName = "";

            try
            {
                if (purchaseData != null && purchaseData.ItemObject != null)
                {
                    // Refreshes the item so its AltVendorNo reflects what is stored, not the
                    // cached copy.
                    WORMapperBusinessBase<INVENTRY>.Refresh(purchaseData.ItemObject);

                    int? atAltVendorNo = purchaseData.AltVendorNo;
                    int? itAltVendorNo = purchaseData.ItemObject.AltVendorNo;

                    // Already the primary supplier, so an empty object is returned and nothing
                    // changes.
                    if (atAltVendorNo == itAltVendorNo)
                        return Json(new { });

                    purchaseData.AltVendorNo = purchaseData.ItemObject.AltVendorNo;
                    OnAltVendorNoChanged();

                    vendorNumber = purchaseData.ItemObject.VendorNumber;
                    supplierName = purchaseData.SupplierName;
                }
            }
            catch (Exception ex)
            {
                sb.Append(ex.Message);
                // Errors use the key msg, not message, so the client has to check both.
                return Json(new { msg = sb.ToString() });
            }

            return Json(new
            {
                message = sb.ToString(),
                vendorNumber = vendorNumber,
                vendorName = supplierName,
            });
        }

        #endregion
    }
}
