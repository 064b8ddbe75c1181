/*
 * Serves the crib bin pages: the grid, the property page and its partial callbacks, all built on
 * STATION records. The record being edited lives in ActiveObject between requests, so a typical
 * path is Properties loading or creating a STATION, UpdateValue and UpdateField changing single
 * fields, and Save or AddCribBin checking and storing it. Quantity changes go through a
 * BinQuantityChanger attached to that STATION, and pending prices through its PendingPriceList.
 * Shared state sits in CMSession.Page, CMSession.Controller and CMSession.Global slots, covering
 * the all-cribs toggle, the selected crib, the primary bin filter and the purge object. Purging
 * runs in two steps, _PurgeBinPopup and then PurgeBinOk, which share the object stored in
 * CurrentPurgeBin.
 */
#region BOL
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
#endregion

#region BOL(Data)
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using Csla.WORMapper;
#endregion

#region CMWeb
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base;
#endregion

#region dotLess
using dotless.Core.Configuration;
using dotless.Core.Parser;
#endregion

#region DevExpress
using DevExpress.Web.Mvc;
#endregion

#region System
using System;
using System.Web.Mvc;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Csla;
using ValviVik.CribMaster.Util;
#endregion

#region System::Xml
using System.Xml.Linq;
#endregion
using System.Linq;

namespace CMWeb.Controllers 
{
    public class CribBinController : PrireZa.Web.Base.UI.Controllers.PropertyBasePageController<CribBinController, STATION>, ISiteIDContext
    {
        #region Private Data
        /// <summary>
        /// Collects exception messages for the JSON replies of UpdateValue and YesBinQtyChngr.
        /// UpdateValue clears it before each use.
        /// </summary>
        StringBuilder errorMessage = new StringBuilder();
        /// <summary>
        /// Session key for the filter that limits the choice of primary bin.
        /// _PropertiesCribBinCallback writes it into CMSession.Global, while UpdateValue and
        /// UpdateField write it into CMSession.Page whenever the item or bin type changes.
        /// </summary>
        const string PRIMARYCRIBBINFILTER = "filterPrimaryCribBin";
        private static bool EnablePriceChange;
        /// <summary>
        /// Backed by CMSession.Page["AllCribs"], so the toggle survives between grid callbacks.
        /// Convert.ToBoolean returns false for a missing (null) entry, so the grid starts out
        /// filtered to SelectedCrib.
        /// </summary>
        private bool _allCribs
        {
            get
            {
                return Convert.ToBoolean(CMSession.Page["AllCribs"]);
            }
            set
            {
                CMSession.Page["AllCribs"] = value;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The base controller works from this type, and Properties uses it for its view/edit
        /// permission check.
        /// </summary>
        protected override Type ObjectType
        {
            get { return typeof(STATION); }
        }
        /// <summary>
        /// Returns the changer attached to ActiveObject and loads ActiveObject first if needed. One
        /// is created and attached only when none exists and the STATION is already stored. For a
        /// new STATION with no changer the result is null. Edit permission on BinQuantityChanger is
        /// checked on every creation, and PermissionException is thrown without it.
        /// </summary>
        protected ValviVik.CribMaster.BOL.Managers.BinQuantityChanger GetSelectedBinQtyChger()
        {
            if (ActiveObject == null)
                ActiveObject = GetSelectedObject();
            ValviVik.CribMaster.BOL.Managers.BinQuantityChanger binQtyChanger = BinQtyChger;
            if (binQtyChanger == null && !ActiveObject.IsNew)
            {
                // bin qty chanager is new for every request so you have to check for permission every time
                if (!ValviVik.CribMaster.Data.Security.SecurityMgrProxy.HasObjectPermission(typeof(ValviVik.CribMaster.BOL.Managers.BinQuantityChanger), Csla.WORMapper.Util.PermissionType.Edit))
                    throw new PrireZa.Web.Base.PermissionException();
                binQtyChanger = ValviVik.CribMaster.BOL.Managers.BinQuantityChanger.Create(ActiveObject);
                // Virtual hook, empty here, that runs on the new changer before it is attached to
                // the STATION.
                OnCreateObject(binQtyChanger);
                // Attaching through the property stores the changer on ActiveObject, so the next
                // call finds it and does not build another.
                BinQtyChger = binQtyChanger;
            }
            return binQtyChanger;
        }
        /// <summary>
        /// Has no storage of its own and reads and writes ActiveObject.BinQuantityChanger. The
        /// getter gives null when there is no ActiveObject. The setter needs ActiveObject to be
        /// set. Setting null, as UpdateValue does after an item change, makes
        /// GetSelectedBinQtyChger build a fresh changer.
        /// </summary>
        protected ValviVik.CribMaster.BOL.Managers.BinQuantityChanger BinQtyChger
        {
            get
            {
                return ActiveObject == null ? null : (ValviVik.CribMaster.BOL.Managers.BinQuantityChanger)ActiveObject.BinQuantityChanger;
            }
            set
            {
                ActiveObject.BinQuantityChanger = value as ValviVik.CribMaster.BOL.Managers.BinQuantityChanger;
            }
        }
        /// <summary>
        /// Created on first read and kept in the CMSession.Global slot "pendingPriceBindingSource".
        /// Later reads return that same instance.
        /// </summary>
        public PrireZa.Web.Base.BindingSource<PendingPrice> pendingPriceBindingSource
        {
            get
            {
                if (PrireZa.Web.Base.Session.CMSession.Global["pendingPriceBindingSource"] == null)
                    PrireZa.Web.Base.Session.CMSession.Global["pendingPriceBindingSource"] = new PrireZa.Web.Base.BindingSource<PendingPrice>();

                return PrireZa.Web.Base.Session.CMSession.Global["pendingPriceBindingSource"] as PrireZa.Web.Base.BindingSource<PendingPrice>;
            }
        }
        PendingPrice CurrentPrice
        {
            get { return pendingPriceBindingSource.Current; }
        }
        /// <summary>
        /// On first read it is seeded from ContextHelper.CurrentCrib and stored in
        /// CMSession.Controller. After that it keeps whatever value was last set, for example by
        /// the crib parameter of _CribBinGrid.
        /// </summary>
        public int SelectedCrib
        {
            get
            {
                if (PrireZa.Web.Base.Session.CMSession.Controller["SelectedCrib"] == null)
                    PrireZa.Web.Base.Session.CMSession.Controller["SelectedCrib"] = ValviVik.CribMaster.BOL.ContextHelper.CurrentCrib;
                return Convert.ToInt32(PrireZa.Web.Base.Session.CMSession.Controller["SelectedCrib"]);
            }
            set
            {
                PrireZa.Web.Base.Session.CMSession.Controller["SelectedCrib"] = value;
            }
        }

        #endregion

        #region Partial Callback Methods
        /// <summary>
        /// action method routes to the Targeted View
        /// </summary>
        /// <returns></returns>
        [PrireZa.Web.Base.UI.Attributes.CheckPermission]
        [PrireZa.Web.Base.UI.Controllers.LicenseSecurity]
        public ActionResult CribBinGridProperties()
        {
            // The view reads ViewBag.ModelType to know which record type the grid properties
            // describe.
            ViewBag.ModelType = typeof(STATION);
            return View();
        }
        protected virtual void OnCreateObject(ValviVik.CribMaster.BOL.Managers.BinQuantityChanger newObject)
        {
        }
        /// <summary>
        /// embed CribBin details into CribBin properties master page
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="param"></param>
        /// <returns>the CribBin edit/create page browsed by ID of the requested CribBin instance</returns>
        [PrireZa.Web.Base.UI.Attributes.CheckPermission]
        [PrireZa.Web.Base.UI.Controllers.LicenseSecurity]
        public ActionResult Properties(string Id, string param)
        {
            // The view/edit check runs before anything is loaded, so a user without rights never
            // gets a record built.
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(UserID + " does not have access to view this page.");
            // An explicit crib request parameter wins over the remembered crib. For example
            // "?crib=3" gives 3 whatever SelectedCrib holds. A non-numeric value makes
            // Convert.ToInt32 throw.
            int crib = Request.Params["crib"] != null ? Convert.ToInt32(Request.Params["crib"]) : SelectedCrib;
            // The Id "-1" asks for a new bin. It needs Add permission, and the NewCribBin and
            // NewItem request parameters can prefill the bin and item of the new STATION.
            if (Id == "-1")
            {
                if (!ValviVik.CribMaster.Data.Security.SecurityMgrProxy.HasObjectPermission(typeof(STATION), Csla.WORMapper.Util.PermissionType.Add))
                    throw new PrireZa.Web.Base.PermissionException();
                ActiveObject = STATION.Create(crib);
                if (Request.Params["NewCribBin"] != null)
                    ActiveObject.CribBin = Request.Params["NewCribBin"].ToString();
                if (Request.Params["NewItem"] != null)
                    ActiveObject.Item = Request.Params["NewItem"].ToString();
            }
            else
                ActiveObject = GetObject(Id, true) as STATION;
            // A null result from GetObject, such as an unknown Id, sends the user to the
            // RecordNotFound view instead of the property page.
            if (ActiveObject != null)
            {
                ViewData.Model = ActiveObject;
            }
            else
            {
                return View("RecordNotFound");
            }
            // A non-empty param names the tab the property page should open on.
            if (!string.IsNullOrEmpty(param))
                ViewData["SelectTab"] = param;
            return View();
        }
        /// <summary>
        /// regenerate CribBin properties partial page
        /// </summary>
        /// <param name="ModelId"></param>
        /// <param name="ActiveTab"></param>
        /// <returns>the CribBin properties partial page</returns>
        public ActionResult _PropertiesCribBinCallback(string ModelId, string ActiveTab)
        {
            // A ModelId reloads the record from storage. Without one, the STATION already held in
            // ActiveObject is rendered, and it must not be null here.
            if (!string.IsNullOrEmpty(ModelId))
                ActiveObject = STATION.Get(ModelId);
            ViewData.Model = ActiveObject;
            // Refreshes the primary bin filter for the reloaded record so the primary bin choice
            // matches its item and bin type.
            CMSession.Global[PRIMARYCRIBBINFILTER] = ActiveObject.GetPrimaryCribBinFilter();

            // TempData carries the active tab into the partial view of this request only.
            TempData["ActiveTab"] = ActiveTab;
            return PartialView(ActiveObject);
        }
        /// <summary>
        /// regenerate CribBin grid page
        /// </summary>
        /// <returns>the CribBin grid page</returns>
        public ActionResult _CribBinGrid(string crib, string cmd)
        {
            ViewBag.ModelType = typeof(STATION);
            // A crib argument also updates the remembered SelectedCrib, so later grid callbacks
            // without it stay on that crib.
            if (!string.IsNullOrEmpty(crib))
                SelectedCrib = Convert.ToInt32(crib);
            System.Collections.IList collectionObj = null;
            // The command "allcribs" flips the toggle and loads the list for the new state. For
            // example, with _allCribs false, the call sets it true and lists every STATION through
            // SiteFilterManager with no filter. Any other non-empty cmd leaves collectionObj null,
            // so the partial view gets a null model.
            if (!string.IsNullOrEmpty(cmd))
            {
                if (cmd.Equals("allcribs", StringComparison.CurrentCultureIgnoreCase))
                {
                    _allCribs = !_allCribs;
                    if (_allCribs)
                        collectionObj = SiteFilterManager.GetList(typeof(STATION), null);
                    else
                        collectionObj = SiteFilterManager.GetList(typeof(STATION), new SQLFilterBuilder("Crib = {0}", SelectedCrib));
                }
            }
            else
            {
                // With no command the current toggle decides: either no filter, or "Crib = {0}"
                // filled with SelectedCrib.
                if (_allCribs)
                    collectionObj = SiteFilterManager.GetList(typeof(STATION), null);
                else
                    collectionObj = SiteFilterManager.GetList(typeof(STATION), new SQLFilterBuilder("Crib = {0}", SelectedCrib));
            }
            return PartialView(collectionObj);
        }

        public ActionResult BinQtyChanger(string Id)
        {
            // An Id loads that bin. Otherwise the bin already in ActiveObject is used, or the
            // selected one when ActiveObject is empty.
            if (!string.IsNullOrEmpty(Id))
                ActiveObject = STATION.Get(Id);
            if (ActiveObject == null)
                ActiveObject = GetSelectedObject();
            // Registers BinQuantityChanger.Create as the quantity-change factory on STATION before
            // the changer is fetched for the popup.
            STATION.SetQuantityChangeFactory(ValviVik.CribMaster.BOL.Managers.BinQuantityChanger.Create);
            return this.PartialView("_BinQtyChanger", GetSelectedBinQtyChger());
        }
        /// <summary>
        /// insert/update PendingPrice into CribBin page when Price change
        /// </summary>
        /// <param name="flagEnablePriceChange"></param>
        /// <returns></returns>
        public ActionResult _ScheduledPriceChange(string flagEnablePriceChange)
        {
            // The model is the first pending price, or null. The flag "true" adds one when there
            // is none. Any other non-empty flag, for example "false", removes the first pending
            // price and clears the model. An empty flag only shows what already exists.
            if (ActiveObject == null)
                ActiveObject = GetSelectedObject();
            ViewData.Model = ActiveObject.PendingPriceList.FirstOrDefault();
            if (Boolean.TrueString.Equals(flagEnablePriceChange, StringComparison.CurrentCultureIgnoreCase))
            {
                if (ViewData.Model == null)
                {
                    PendingPrice item = ActiveObject.PendingPriceList.AddNew();
                    // InitializePendingPrice runs only when the new item's base object is a
                    // STATION.
                    STATION station = item.GetBaseObject() as STATION;
                    if (station != null) station.InitializePendingPrice(item);
                    // A scheduled price needs a quantity of at least one, so a null or 0 quantity
                    // becomes 1.
                    if (!item.Quantity.HasValue || item.Quantity.Value == 0)
                        item.Quantity = 1;
                    ViewData.Model = item;
                }
            }
            else if (!string.IsNullOrEmpty(flagEnablePriceChange))
            {
                PendingPrice item = ActiveObject.PendingPriceList.FirstOrDefault();
                ActiveObject.PendingPriceList.Remove(item);
                ViewData.Model = null;
            }
            return PartialView("_ScheduledPriceChange");
        }

        /// <summary>
        /// Method to get override check box flag according to selected EffectiveCycleCountClass Value
        /// </summary>
        /// <param name="CycleCountClass1"></param>
        /// <returns></returns>
        public JsonResult updateOverrideChkbox(string CycleCountClass1)
        {
            StringBuilder message = new StringBuilder();
            // This lookup sits outside the try, so an exception it throws is not turned into an
            // Error reply by the handler below.
            CycleCountClass ccClass = CycleCountClass.GetFirst("CycleCountClassID = {0}", null, CycleCountClass1);
            bool OverRideChecked = false;
            try
            {
                if (ActiveObject != null)
                {
                    // Assigning the effective class goes through the STATION's setter, and the
                    // override flag is read only afterwards. The reply therefore carries the flag
                    // as the STATION reports it after the change.
                    ActiveObject.EffectiveCycleCountClass = ccClass;
                    OverRideChecked = ActiveObject.OverrideCycleCount;
                }
            }
            catch (Exception ex)
            {
                message.Append(ex.Message);
            }
            return Json(
            new
            {
                Success = message.Length == 0,
                Error = message.ToString(),
                CheckStatus = OverRideChecked
            });

        }

        /// <summary>
        /// Method to get effctive crc from "Current EffCCc" dropdown based on overRideBoxCheckValue
        /// </summary>
        /// <param name="OverrideCycleCnt"></param>
        /// <returns></returns>
        public JsonResult updateEffectiveCycleCntClass(bool OverrideCycleCnt)
        {
            // Works the other way round from updateOverrideChkbox: it sets the override flag, then
            // reads back the ID of the effective class. With no ActiveObject the reply is a
            // success with an empty class ID.
            StringBuilder message = new StringBuilder();
            string EffCCc = string.Empty;

            try
            {

                if (ActiveObject != null)
                {
                    ActiveObject.OverrideCycleCount = OverrideCycleCnt;
                    EffCCc = ActiveObject.EffectiveCycleCountClass.CycleCountClassID;
                }
            }
            catch (Exception ex)
            {
                message.Append(ex.Message);
            }
            return Json(
            new
            {
                Success = message.Length == 0,
                Error = message.ToString(),
                CycleCountClass = EffCCc
            });
        }

        public JsonResult PendingPriceOkay(string EnableScheduledPriceChange, string SchedulePrice_Quantity, string SchedulePrice_IssuePrice, string SchedulePrice_PriceType, string SchedulePrice_Consignment)
        {
            StringBuilder message = new StringBuilder();
            try
            {
                // Only the first pending price of the active bin is edited. With none, nothing
                // changes and the reply is a success.
                PendingPrice pPrice = ActiveObject.PendingPriceList.FirstOrDefault();

                if (pPrice != null)
                {
                    // BeginEdit and ApplyEdit wrap the changes in one CSLA edit level, so they are
                    // committed to the object together.
                    pPrice.BeginEdit();

                    // An empty quantity means 1, and a blank price, price type or consignment
                    // clears that value to null. For example, SchedulePrice_Quantity "0" converts
                    // to 0, and the check below then raises it to 1.
                    pPrice.Quantity = string.IsNullOrEmpty(SchedulePrice_Quantity) ? 1 : Convert.ToInt32(SchedulePrice_Quantity);
                    if (string.IsNullOrEmpty(SchedulePrice_IssuePrice))
                        pPrice.IssuePrice = null;
                    else
                        pPrice.IssuePrice = Convert.ToDecimal(SchedulePrice_IssuePrice);
                    if (string.IsNullOrEmpty(SchedulePrice_PriceType))
                        pPrice.PriceType = null;
                    else
                        pPrice.PriceType = Convert.ToInt32(SchedulePrice_PriceType);
                    if (string.IsNullOrEmpty(SchedulePrice_Consignment))
                        pPrice.Consignment = null;
                    else
                        pPrice.Consignment = Convert.ToInt32(SchedulePrice_Consignment);
                    if (pPrice.Quantity == 0)
                        pPrice.Quantity = 1;

                    pPrice.ApplyEdit();
                }
            }
            catch (Exception ex)
            {
                message.Append(ex.Message);
            }
            return Json(new { Success = message.Length == 0, Error = message.ToString() });
        }

        /// <summary>
        /// action method YesBinQtyChanger
        /// </summary>
        /// <param name="viewmodel"></param>
        /// <param name="cmd"></param>
        /// <param name="AdjustmentAmount"></param>
        /// <param name="Comment"></param>
        /// <param name="BinQtyConsignmentOption"></param>
        /// <param name="IncludeAdjustment"></param>
        /// <param name="LotNumber"></param>
        /// <param name="NewBinQuantity"></param>
        /// <param name="ReasonCode"></param>
        /// <param name="UnitCost"></param>
        /// <param name="UpdateLastCount"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult YesBinQtyChngr(
            STATION viewmodel, string cmd, string AdjustmentAmount,
            string Comment, string BinQtyConsignmentOption, string IncludeAdjustment,
            string LotNumber, string NewBinQuantity, string ReasonCode, string UnitCost,
            string UpdateLastCount
            )
        {
            // The posted model replaces the session record. If it carries no changer,
            // GetSelectedBinQtyChger attaches one, which works only for a stored STATION.
            ActiveObject = viewmodel;

            if (ActiveObject.BinQuantityChanger == null)
                GetSelectedBinQtyChger();
            ValviVik.CribMaster.BOL.Managers.BinQuantityChanger binQtyChanger = (ValviVik.CribMaster.BOL.Managers.BinQuantityChanger)ActiveObject.BinQuantityChanger;

            try
            {
                // Convert.ToInt32 and Convert.ToBoolean turn a missing (null) field into 0 or
                // false. A non-numeric text throws, and its message lands in errorMessage.
                binQtyChanger.AdjustmentAmount = Convert.ToInt32(AdjustmentAmount);
                binQtyChanger.Comment = Comment;
                binQtyChanger.ConsignmentOption = Convert.ToInt32(BinQtyConsignmentOption);
                binQtyChanger.IncludeAdjustment = Convert.ToBoolean(IncludeAdjustment);
                binQtyChanger.LotNumber = LotNumber;
                binQtyChanger.NewBinQuantity = Convert.ToInt32(NewBinQuantity);
                binQtyChanger.ReasonCode = ReasonCode;
                decimal newUnitCost;
                // A unit cost that does not parse as a decimal, such as an empty field, leaves the
                // changer's current cost as it is.
                if (Decimal.TryParse(UnitCost, out newUnitCost))
                    binQtyChanger.UnitCost = newUnitCost;
                binQtyChanger.UpdateLastCount = Convert.ToBoolean(UpdateLastCount);
                ActiveObject.BinQuantityChanger = binQtyChanger;

                // Only the command "commit" stores anything. It goes through this controller's
                // Save action, so custom fields, usage history and the confirm check apply, and
                // its JSON result is dropped.
                if (cmd != null && cmd.Equals("commit", StringComparison.CurrentCultureIgnoreCase))
                    Save(ActiveObject);
            }
            catch (Exception ex)
            {
                errorMessage.Append(ex.Message);
            }

            // Success reflects the changer's own validity, not whether a save took place.
            return Json(
            new
            {
                Success = binQtyChanger.IsValid,
                BrokenRulesCollection = binQtyChanger.BrokenRulesCollection,
                Error = errorMessage.ToString()
            });
        }

        /// <summary>
        /// Copies the posted usage history for the 24 periods Prev1 to Prev24 from the DevExpress
        /// editors into StationHistory, using reflection on each period's property. A period is
        /// written only when a value was posted and it differs. For example, Prev3 posted as 7 with
        /// 5 stored is set to 7, and a period with no posted value is left alone.
        /// </summary>
        public void GetUsageHistoryValues(STATION obj)
        {
            for (int i = 1; i <= 24; i++)
            {
                string sPeriodID = string.Format("Prev{0}", i);
                int? qtyPrevPeriod = DevExpress.Web.Mvc.EditorExtension.GetValue<int?>(sPeriodID);
                if (qtyPrevPeriod.HasValue && qtyPrevPeriod != obj.StationHistory.GetPropertyValue(sPeriodID) as int?)
                    ReflectHelper.SetPropertyValue(obj.StationHistory, sPeriodID, qtyPrevPeriod);
            }
        }

        /// <summary>
        /// regenerate CribBin BinInformation partial page
        /// </summary>
        /// <returns>the CribBin BinInformation partial page</returns>
        [PrireZa.Web.Base.UI.Attributes.CheckPermission]
        [PrireZa.Web.Base.UI.Controllers.LicenseSecurity]
        public ActionResult _PropertiesBinInformation()
        {
            return View();
        }
        /// <summary>
        /// generate CribBin edit/create page when CribBin is created
        /// </summary>
        /// <returns>the CribBin edit/create page as it is created</returns>
        public ActionResult _AddCribBinProperties()
        {
            STATION station = null;

            // A non-empty "edit_cribbin" entry in TempData loads that bin. Otherwise
            // "addcrib_crib" creates a new STATION in that crib. "addcrib_itemnumber" then sets
            // the item on whichever was chosen.
            if (TempData["edit_cribbin"] != null && !string.IsNullOrEmpty(TempData["edit_cribbin"].ToString()))
                station = STATION.Get(TempData["edit_cribbin"].ToString()) as STATION;
            else if (TempData["addcrib_crib"] != null)
                station = STATION.Create(Convert.ToInt32(TempData["addcrib_crib"])) as STATION;
            if (TempData["addcrib_itemnumber"] != null)
                station.Item = TempData["addcrib_itemnumber"].ToString();

            ActiveObject = station;
            // The new or loaded record is rendered with the bin information view, not a view of
            // its own.
            return PartialView("_PropertiesBinInformation", ActiveObject);
        }
        /// <summary>
        /// action method AddCribBin into database
        /// </summary>
        /// <param name="viewmodel"></param>
        /// <param name="pageId"></param>
        /// <returns> 
        /// Success = CribBin.IsValid
        /// Broken = CribBin.BrokenRulesCollection(Error){'Severity', 'Rule', 'Description', 'ColumnName'}
        /// </returns>
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult AddCribBin(STATION viewmodel, string pageId)
        {
            // Custom field values are taken from the request before validation, so rules on them
            // are checked too.
            GetCustomFieldsValues(viewmodel);
            if (viewmodel.IsValid)
            {
                // Save returns a new object, so the saved copy replaces viewmodel and then
                // ActiveObject.
                viewmodel = viewmodel.Save();
            }
            ActiveObject = viewmodel;
            // Error lists only broken rules of Error severity, and warnings are left out.
            // ResultObjectId is the bin code of the saved object, or of the posted one if it was
            // not valid.
            return Json(
            new
            {
                Success = viewmodel.IsValid,
                ResultObjectId = viewmodel.CribBin.ToString(),
                Error = from q in viewmodel.BrokenRulesCollection where q.Severity == Csla.Validation.RuleSeverity.Error select q
            }
                );
        }

        /// <summary>
        /// action method Save properties of CribBin
        /// </summary>
        /// <param name="viewmodel"></param>
        /// <returns>
        /// result: brokenRulesCollection
        /// ResultObjectId: viewmodel.PropertiesId
        /// UpdateFields: Key Value Pair with UI element and related Model Values
        /// </returns>
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(STATION viewmodel)
        {
            // Holds the UI fields to refresh after the save. It stays empty when nothing is saved.
            Dictionary<string, string> list = new Dictionary<string, string>();
            GetCustomFieldsValues(viewmodel);
            GetUsageHistoryValues(viewmodel);
            // A posted CycleCountClassID is written onto the ID of the existing effective class
            // object. Nothing happens when the STATION has no effective class.
            if (Request.Params["CycleCountClassID"] != null && viewmodel.EffectiveCycleCountClass != null)
                viewmodel.EffectiveCycleCountClass.CycleCountClassID = Request.Params["CycleCountClassID"].ToString();
            // The save happens only when the record is valid and IsConfirmNeeded reports false.
            // Otherwise the reply carries the broken rules and no saved quantity.
            if (viewmodel.IsValid && !IsConfirmNeeded(viewmodel))
            {
                viewmodel = viewmodel.Save();
                // The saved quantity is sent back so the page can show it, with "0" when the
                // quantity is null.
                list.Add("Quantity", viewmodel.Quantity != null ? viewmodel.Quantity.ToString() : "0");
            }
            ActiveObject = viewmodel;
            return Json(new PrireZa.Web.Base.UI.Controllers.SaveJsonResult(viewmodel) { UpdateFields = list.ToArray() });
        }
        /// <summary>
        /// regenerate UsageHistory partial page
        /// </summary>
        /// <param name="Id"></param>
        /// <returns>the UsageHistory partial page</returns>
        public ActionResult _PropertiesUsageHistory(string Id)
        {
            // An Id loads a record only when no ActiveObject is held. The existing record always
            // wins.
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
                ActiveObject = GetObject(Id, false);
            // The view gets the table name and the parent STATION, while its model is the
            // StationHistory child.
            ViewData["TableName"] = "StationHistory";
            ViewBag.ParentModel = ActiveObject;
            return PartialView("_PropertiesUsageHistory", ActiveObject.StationHistory);
        }
        /// <summary>
        /// regenerate HistoryGrid partial page
        /// </summary>
        /// <param name="id"></param>
        /// <returns>the HistoryGrid partial page</returns>
        public ActionResult _HistoryGrid(string id)
        {
            // The grid is always built from the selected record, which replaces ActiveObject.
            ActiveObject = GetSelectedObject();
            return PartialView(ActiveObject);
        }
        /// <summary>
        /// Created on first read and kept in the CMSession.Controller slot "sTATIONBindingSource".
        /// </summary>
        public PrireZa.Web.Base.BindingSource<STATION> sTATIONBindingSource
        {
            get
            {
                if (PrireZa.Web.Base.Session.CMSession.Controller["sTATIONBindingSource"] == null)
                    PrireZa.Web.Base.Session.CMSession.Controller["sTATIONBindingSource"] = new PrireZa.Web.Base.BindingSource<STATION>();
                return PrireZa.Web.Base.Session.CMSession.Controller["sTATIONBindingSource"] as PrireZa.Web.Base.BindingSource<STATION>;
            }
        }
        [HttpPost]
        public ActionResult SubmitCalculateNow(string shiftFlag, string forceOrder, string cribBin)
        {
            StringBuilder message = new StringBuilder();
            message.Clear();
            string s = string.Empty;          
            STATION station = null;
            // With no cribBin the session record is used. Otherwise that bin is loaded, and
            // ActiveObject stays as it was.
            if (string.IsNullOrEmpty(cribBin))
                station = ActiveObject;
            else
                station = (STATION)GetObject(cribBin, false);
            try
            {
                if (station != null)
                {                   
                    // Plant quantity and on-order are reset before ComputeOrderNeed, so the order
                    // need is worked out from the reset values.
                    station.ResetPlantQuantity();
                    station.ResetOnOrder();

                    // With shiftFlag "true" the overload that collects warnings is used, and any
                    // text it writes is returned as Warning.
                    if (Boolean.TrueString.Equals(shiftFlag, StringComparison.CurrentCultureIgnoreCase))
                    {
                        StringBuilder warningMessage = new StringBuilder();
                        station.ComputeOrderNeed(warningMessage);
                        if (warningMessage.Length > 0) s = warningMessage.ToString();
                    }
                    else
                    {
                        station.ComputeOrderNeed();

                    }
                }
            }
            catch (Exception ex)
            {
                message.Append(ex.Message);
            }
            ViewData.Model = ActiveObject;

            // OrderNeedMessage carries the server's current time as text. forceOrder is echoed
            // back, or "0" when missing. orderNowQuantity is null when no station was found.
            return Json(
            new
            {
                Success = message.Length == 0,
                Error = message.ToString(),
                Warning = s,
                OrderNeedMessage = DateTime.Now.ToString(),
                forceOrder = (forceOrder == null) ? "0" : forceOrder,
                orderNowQuantity = station == null ? null : (object)station.OrderNowQuantity
            });

        }
        public ActionResult UpdateValue(string key, string field, string value)
        {
            // Key "-1" keeps the session record, which is the new bin not yet stored. Any other
            // key loads that bin.
            if (key != "-1")
                ActiveObject = GetObject(key, false);
            string tooltipOrCommand = string.Empty;
            string primaryBin = string.Empty;
            string binType = string.Empty;
            string cribbinMessage = string.Empty;
            errorMessage.Clear();
            if (ActiveObject != null)
            {
                try
                {
                    // The client sends the text "null" to clear a field. A missing value makes
                    // this comparison throw, and the reply carries the error.
                    if (value.Equals("null", StringComparison.CurrentCultureIgnoreCase)) value = null;
                    if (field.Equals("CribBin", StringComparison.CurrentCultureIgnoreCase))
                        ActiveObject.CribBin = value;
                    else if (field.Equals("Item", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Changing the item also reports IsReturnable. It re-registers the changer
                        // factory and drops the attached changer, so the next quantity popup
                        // builds one for the new item. It also refreshes the primary bin filter.
                        ActiveObject.Item = value;
                        cribbinMessage = Convert.ToString(ActiveObject.IsReturnable);
                        STATION.SetQuantityChangeFactory(ValviVik.CribMaster.BOL.Managers.BinQuantityChanger.Create);
                        BinQtyChger = null;
                        CMSession.Page[PRIMARYCRIBBINFILTER] = ActiveObject.GetPrimaryCribBinFilter();
                    }
                    // Field names other than CribBin and Item change nothing, but the reply still
                    // carries the current primary bin and bin type.
                    if (ActiveObject.PrimaryCribBin != null)
                        primaryBin = ActiveObject.PrimaryCribBin;
                    // BinType.Value is cast to the STATION.BinTypes enum so the name can be sent
                    // back. A bin type with no value throws here and is reported as the error.
                    STATION.BinTypes bin = (STATION.BinTypes)ActiveObject.BinType.Value;
                    binType = bin.ToString();
                    // The item description is returned as the tooltip text only on an item change,
                    // and an empty string is used when there is no description.
                    if (field.Equals("Item", StringComparison.CurrentCultureIgnoreCase) && ActiveObject.InventoryItem != null)
                        tooltipOrCommand = ActiveObject.InventoryItem.Description1 ?? string.Empty;
                }
                catch (Exception ex)
                {
                    errorMessage.Append(ex.Message);
                }
            }
            return Json(
                new
                {
                    Success = errorMessage.Length == 0,
                    Command = tooltipOrCommand,
                    BinType = binType,
                    PrimaryBin = primaryBin,
                    Error = errorMessage.ToString(),
                    ItemTooltip = true,
                    ReturnableField = cribbinMessage
                }
                );
        }
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult _CreateReworkBin(string Id, string Step)
        {
            // The session record is used if present, and Id loads one only when it is empty. A
            // missing or non-reworkable bin gets a null result.
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
                ActiveObject = GetObject(Id, false);
            if (ActiveObject == null || !ActiveObject.IsReworkable)
                return null;
            // Step works as a dialog state that the client sends back. Step 1 stops with a confirm
            // text when a bin for the reworked item number already exists in this crib. Step 2
            // stops with a warning when the item is itself a reworked item. Step 3 asks whether to
            // create a reworked item. Step 4 stops with a message when the rework item has not
            // been created. Otherwise it moves to 5.
            int step = Convert.ToInt32(Step);
            STATION rbin;
            string messageOut = string.Empty;
            string messageError = string.Empty;
            if (step == 1)
            {
                if (!string.IsNullOrEmpty(ActiveObject.InventoryItem.ReworkedItemNumber))
                {
                    rbin = STATION.GetFirst("ITEM={0} AND CRIB={1}", "CRIBBIN", ActiveObject.InventoryItem.ReworkedItemNumber, ActiveObject.Crib);
                    if (rbin != null)
                    {
                        messageOut = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_REWORKBINALREADYEXISTS, rbin.CribBin, ActiveObject.InventoryItem.ReworkedItemNumber);
                    }
                    else
                        step = 2;
                }
                else
                    step = 2;
            }
            if (step == 2)
            {
                if (ActiveObject.InventoryItem.IsReworkedItem())
                {
                    messageOut = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_WARNINGTHISBINMAYALREADYBEAREWORKBIN);
                }
                else
                    step = 3;
            }
            if (step == 3)
            {
                messageOut = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_CREATEANEWREWORKEDBINTO);
            }
            if (step == 4 && ActiveObject.InventoryItem.ReworkItem == null)
            {
                messageOut = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_THEREWORKITEMHASNOTBEENCREATED);
            }
            else if (step == 4 && ActiveObject.InventoryItem.ReworkItem != null)
                step = 5;
            // From step 5 on, a missing rework item is built from the refreshed inventory item. It
            // copies the fields listed below, adds "R" to the item number and adds " REWORKED" to
            // the descriptions. For example, item A100 becomes A100R.
            if (step >= 5 && ActiveObject.InventoryItem.ReworkItem == null)
            {
                ValviVik.CribMaster.Data.INVENTRY inventry = ActiveObject.InventoryItem.Refresh();
                ValviVik.CribMaster.Data.INVENTRY reworkedItem = ValviVik.CribMaster.Data.INVENTRY.Create();
                reworkedItem.AccessCode = inventry.AccessCode;
                reworkedItem.Description1 = inventry.Description1;
                reworkedItem.Description1 += " REWORKED";
                reworkedItem.Description2 = inventry.Description2;
                reworkedItem.ItemClass = inventry.ItemClass;
                reworkedItem.ItemNumber = inventry.ItemNumber;
                reworkedItem.ItemNumber += "R";
                reworkedItem.ItemType = inventry.ItemType;
                reworkedItem.Price = inventry.Price;
                reworkedItem.ShortDesc = inventry.ShortDesc;
                reworkedItem.ShortDesc += " REWORKED";
                reworkedItem.UPCCode = inventry.UPCCode;
                // At step 5 the new item is saved only when ShowWarningsOrErrors returns false,
                // and that call fills messageError and messageOut. At any step above 5 the item is
                // saved without this check.
                if (step > 5 || !PrireZa.Web.Base.Util.Helper.ExceptionHelper.ShowWarningsOrErrors(reworkedItem, ref messageError, ref messageOut))
                    reworkedItem = reworkedItem.Save();
                // The original item is linked to the reworked number only when no message was
                // produced, or at a step above 5.
                if (step > 5 || (string.IsNullOrEmpty(messageOut) && string.IsNullOrEmpty(messageError)))
                {
                    inventry.ReworkedItemNumber = reworkedItem.ItemNumber;
                    inventry = inventry.Save();
                }
            }
            // Success requires step 5 or higher and no messages. The bin code and item with "R"
            // added are returned for the client to fill in the new rework bin.
            return Json(
                new
                {
                    Success = (step >= 5 && string.IsNullOrEmpty(messageOut) && string.IsNullOrEmpty(messageError)),
                    Step = step,
                    Confirm = messageOut,
                    Message = messageError,
                    var_crib = ActiveObject.Crib,
                    var_cribBin = ActiveObject.CribBin + "R",
                    var_item = ActiveObject.Item + "R"
                }
                );
        }

        [HttpPost]
        public JsonResult ResetPlantQuantity(string Id)
        {
            // The selected record replaces ActiveObject, and the reset changes only the in-memory
            // object. This action does not save it.
            ActiveObject = (STATION)GetSelectedObject();
            if (ActiveObject != null)
            {
                ActiveObject.ResetPlantQuantity();
                ViewData.Model = ActiveObject;
                return Json(
                new
                {
                    Success = true
                }
                );
            }
            else
            {
                return Json(
                new
                {
                    Success = false,
                    Broken = new List<object>()
                });
            }
        }


        public override JsonResult UpdateField(string propertyname, string value)
        {
            string error = string.Empty;

            try
            {
                // The name carries a bin code after its first underscore, for example
                // "stopIssue_B12" for bin B12. That bin is loaded, changed and saved at once. A
                // code that itself contains an underscore is cut at it, and a name with no
                // underscore throws and is reported as the error.
                if (propertyname.StartsWith("stopIssue"))
                {
                    string cribbin = propertyname.Split(new char[] { '_' })[1];
                    STATION station = STATION.Get(cribbin);
                    if (station != null)
                    {
                        station.StopIssue = Convert.ToBoolean(value);
                        station = station.Save();
                        // If the saved bin is the one being edited, the saved copy replaces
                        // ActiveObject, so the edit page does not keep the older state.
                        if (ActiveObject != null && ActiveObject.CribBin == station.CribBin) ActiveObject = station;
                    }
                }
                else if (propertyname.StartsWith("stopOrdering"))
                {
                    string cribbin = propertyname.Split(new char[] { '_' })[1];
                    STATION station = STATION.Get(cribbin);
                    if (station != null)
                    {
                        station.StopOrdering = Convert.ToBoolean(value);
                        station = station.Save();
                        if (ActiveObject != null && ActiveObject.CribBin == station.CribBin) ActiveObject = station;
                    }
                }
                else if (ActiveObject != null)
                {
                    // A bin type change is applied as a byte and refreshes the primary bin filter.
                    // Any other property goes to the base UpdateField. With no ActiveObject,
                    // nothing changes and the reply is a success.
                    if (propertyname.Equals("BinType", StringComparison.CurrentCultureIgnoreCase) || propertyname.Equals("STATIONBinType", StringComparison.CurrentCultureIgnoreCase))
                    {
                        ActiveObject.BinType = Convert.ToByte(value);
                        CMSession.Page[PRIMARYCRIBBINFILTER] = ActiveObject.GetPrimaryCribBinFilter();
                    }
                    else
                        return base.UpdateField(propertyname, value);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            return Json(new { Success = string.IsNullOrEmpty(error), Error = error });
        }


        /// <summary>
        /// Supplies the site ID for ISiteIDContext from ContextHelper.SelectedSiteID.
        /// </summary>
        public string GetSiteID()
        {
            return ValviVik.CribMaster.BOL.ContextHelper.SelectedSiteID;
        }
        #region PurgeBin
        /// <summary>
        /// Kept in the CMSession.Controller slot "binPurge", so the popup and PurgeBinOk work on
        /// the same purge object.
        /// </summary>
        public ValviVik.CribMaster.BOL.Managers.BinManager.BinPurgeObject CurrentPurgeBin
        {
            get
            {
                return CMSession.Controller["binPurge"] as ValviVik.CribMaster.BOL.Managers.BinManager.BinPurgeObject;
            }
            set
            {
                CMSession.Controller["binPurge"] = value;
            }
        }

        public ActionResult _PurgeBinPopup(string Id)
        {
            ValviVik.CribMaster.BOL.Managers.BinManager.BinPurgeObject purge = null;
            // An Id starts a new purge object for that bin and stores it. Without an Id the popup
            // gets a null model, and any stored purge is left untouched.
            if (!string.IsNullOrEmpty(Id))
            {
                purge = ValviVik.CribMaster.Data.Util.TransactionableObject<ValviVik.CribMaster.BOL.Managers.BinManager.BinPurgeObject>.Create();
                purge.CribBin = Id;
                CurrentPurgeBin = purge;
            }
            return PartialView(purge);
        }

        public JsonResult PurgeBinOk(string reasonCode, int binOption, string status, int InvOption)
        {
            string error = string.Empty;
            string warning = string.Empty;
            // Status 1, or an empty status, runs the checks first. Status 2 saves without them.
            // Convert.ToInt16 sits outside the try, so a non-numeric status is not reported as an
            // Error reply.
            int s = Convert.ToInt16(string.IsNullOrEmpty(status) ? "1" : status);

            try
            {
                if (CurrentPurgeBin != null)
                {
                    CurrentPurgeBin.ReasonCode = reasonCode;
                    CurrentPurgeBin.BinOption = binOption;
                    CurrentPurgeBin.SerialOption = InvOption;
                    // When ShowWarningsOrErrors returns false, the status moves to 2 and the purge
                    // is saved in the same request. Otherwise status 1 is returned with the
                    // warning text for the client to confirm and send back as 2.
                    if (s == 1 && !PrireZa.Web.Base.Util.Helper.ExceptionHelper.ShowWarningsOrErrors(CurrentPurgeBin, ref error, ref warning))
                        s = 2;

                    if (s == 2)
                    {
                        CurrentPurgeBin.Save();
                    }
                }

            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            // Success needs both an empty error and an empty warning, and Message repeats the
            // warning. With no stored purge object nothing is saved, and the reply is a success
            // with the status unchanged.
            return Json(
                new
                {
                    Success = error.Length == 0 && warning.Length == 0,
                    Warning = warning,
                    Status = s.ToString(),
                    Message = warning,
                    Error = error
                }
                );
        }
        #endregion
        #endregion
    }
}
