/*
 * Serves the property page and grid for purchase order detail lines, working on the base class's
 * shared ActiveObject. Properties either creates a new line for the PO named in the request or
 * loads an existing one, and parks a new unsaved line in session so later AJAX calls such as
 * UpdateCribBin and Save work on the same instance. Every entry point that shows the form
 * recomputes the crib-bin station filter into the page session from the PO's purchase action and
 * the line's item. GetCriteria turns the grid's status toggle buttons into a SQL EXISTS clause
 * against PO.
 */
#pragma warning disable 1591

namespace CMWeb.Controllers
{
	using System;
	using System.Collections;
	using System.Text;
	using System.Web.Mvc;
	using PrireZa.Web.Base.UI.Attributes;
	using PrireZa.Web.Base.UI.Controllers;
	using PrireZa.Web.Base.Session;
	using ValviVik.CribMaster.BOL;

	using ValviVik.CribMaster.BOL.Managers;

	using ValviVik.CribMaster.BOL.Util;

	using ValviVik.CribMaster.Data;
    using DevExpress.Data.Filtering;
    using Csla.Core;
    using Csla.WORMapper;
    using ValviVik.CribMaster.Data.Util;
    
    public class PurchasingOrderDetailController : PropertyBasePageController<PurchasingOrderDetailController, PODETAIL>, PrireZa.Web.Base.ICMModel, ValviVik.CribMaster.Data.Util.ICribContext, ValviVik.CribMaster.Data.Util.ISiteIDContext
    {
        protected override Type ObjectType { get { return typeof(PODETAIL); } }

        /// <summary>
        /// Shared by UpdateCribBin and ComputeCost to collect exception text for their JSON
        /// replies; UpdateCribBin clears it and ComputeCost replaces it at the start of each call.
        /// </summary>
        private StringBuilder errorMessage = new StringBuilder();

		[CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id, string PONumber)
        {
            // Rejects the request by throwing when the user can neither view nor edit PODETAIL
            // objects.
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(this.UserID + " does not have access to view this page.");

            // An id of "-1" means a new detail line; the parent PO number is read from
            // Request.Params rather than from the PONumber argument.
            if (id == "-1")
            {
                var PurchasingOrder = PO.Get(Request.Params["PONumber"]);
                ActiveObject = PODETAIL.Create(PurchasingOrder);
                // Keeps the unsaved line in session, because a new line has no id that later calls
                // could use to load it again.
                Session["NewActiveObject"] = ActiveObject;
            }
            else
            {
                // Clears any new line left over from an earlier page, so UpdateCribBin does not
                // edit it instead of the loaded record.
                Session["NewActiveObject"] = null;
                ActiveObject = GetObject(id, true);
            }

            ViewData.Model = ActiveObject;
            if (ActiveObject != null)
            {
                CMSession.Page["PODetailCribBinFilter"] = EachOrderData.GetStationFilter(GetPurchaseAction(), ActiveObject.Item, ActiveObject.InventoryItem);
                // Copies the object's broken validation rules into ModelState so the view shows
                // them as field errors.
                foreach (var item in ActiveObject.BrokenRulesCollection)
                    ModelState.AddModelError(item.Property, item.Description);
            }

            return View();
        }

        public override ActionResult _Properties()
        {
            if (ActiveObject != null)
                CMSession.Page["PODetailCribBinFilter"] = EachOrderData.GetStationFilter(GetPurchaseAction(), ActiveObject.Item, ActiveObject.InventoryItem);
            return base._Properties();
        }

        public override ActionResult _Properties(string cmd, string Id)
        {
            // The partial-view callback may arrive before ActiveObject is set, so it falls back to
            // the grid's selected object.
            if (ActiveObject == null)
                ActiveObject = GetSelectedObject();
            if (ActiveObject != null)
                CMSession.Page["PODetailCribBinFilter"] = EachOrderData.GetStationFilter(GetPurchaseAction(), ActiveObject.Item, ActiveObject.InventoryItem);

            return base._Properties(cmd, Id);
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(PODETAIL viewmodel)
        {
            // Custom field values are gathered into the posted model before saving; the new-line
            // session entry is then dropped so later calls stop using it.
            GetCustomFieldsValues(viewmodel);
            var result = SaveAndReturn(viewmodel, null);
            Session["NewActiveObject"] = null;
            return result;
        }

        public ActionResult UpdateCribBin(string value)
        {
            errorMessage.Clear();
            SQLFilterBuilder filter = null;
            try
            {
                // A pending new line in session takes precedence over whatever ActiveObject
                // already holds.
                if (Session["NewActiveObject"] != null)
                {
                    this.ActiveObject = Session["NewActiveObject"] as PODETAIL;
                }
                if (ActiveObject != null)
                {
                    // The order matters: the item is set first, the station filter is built from
                    // that new item, and SyncItemData then uses the filter to refresh the line's
                    // item-dependent data.
                    ActiveObject.Item = value;
                    filter = EachOrderData.GetStationFilter(GetPurchaseAction(), ActiveObject.Item, ActiveObject.InventoryItem);
                    ActiveObject.SyncItemData(filter);
                    CMSession.Page["PODetailCribBinFilter"] = filter;
                    ViewData.Model = ActiveObject;
                    // Old errors are cleared so only the rules broken after the item change are
                    // reported.
                    this.ModelState.Clear();
                    foreach (var item in ActiveObject.BrokenRulesCollection)
                        this.ModelState.AddModelError(item.Property, item.Description);
                }
            }
            catch (Exception ex)
            {
                // On failure the reply holds only the message, without CribBin or vendoritem.
                errorMessage.Append(ex.Message);
                return Json(new
                {
                    errorMessage = errorMessage.ToString()
                });
            }
            return Json(new
            {
                errorMessage = errorMessage.ToString(),
                CribBin = ActiveObject.CribBin,
                vendoritem = ActiveObject.VendorItemNumber

            });
        }

        private PurchaseActionType GetPurchaseAction()
        {
            // Defaults to PO; only a PO of type RQ yields RQ, and any other type stays PO.
            var action = PurchaseActionType.PO;
            if (ActiveObject.PO.IsPOType(PoType.Types.PO))
                action = PurchaseActionType.PO;
            else if (ActiveObject.PO.IsPOType(PoType.Types.RQ))
                action = PurchaseActionType.RQ;

            return action;
        }
        public ActionResult ComputeCost()
        {
            errorMessage = new System.Text.StringBuilder();
            errorMessage.Clear();

            // Returned as the cost when the object's Cost is null.
            var usdNul0 = 0.0000m;
            try
            {
                if (ActiveObject == null)
                    ActiveObject = GetSelectedObject();
                if (ActiveObject != null)
                {
                    ActiveObject.ComputeCost();
                }
            }
            catch (Exception ex)
            {
                errorMessage.Append(ex.Message);
            }

            ViewData.Model = ActiveObject;
            return Json(new
            {
                errorMessage = errorMessage.ToString(),
                Cost = (ActiveObject.Cost == null) ? usdNul0 : ActiveObject.Cost,
            });
        }

        public override CriteriaOperator GetCriteria(out string fixedCriteria)
        {
            string filterString = string.Empty;
            CriteriaOperator op = null;
            fixedCriteria = string.Empty;

            // filterButtons is a comma-separated list of name:value pairs read by position, so it
            // needs at least eight entries in this order: OPEN, DELETED, CANCELED, CLOSED,
            // PRINTED, COMPLETE, BACKORDER, PARTLYCOMPLETE. For example
            // "a:true,b:False,c:False,d:True,e:False,f:False,g:False,h:False" selects OPEN and
            // CLOSED, since the comparison ignores case.
            string buttons = Request.Params["filterButtons"] == null ? string.Empty : Request.Params["filterButtons"].ToString();
            // For the gridproperties action with no buttons posted, the flags saved by an earlier
            // call are reused.
            if (string.IsNullOrEmpty(buttons) && Request.RequestContext.RouteData.Values["Action"].ToString().ToLowerInvariant().Contains("gridproperties"))
                buttons = LocalSettingsCache.Get("PODETAIL", "ViewFlags", string.Empty);

            if (!string.IsNullOrEmpty(buttons))
            {
                ArrayList statusNumbers = new ArrayList();
                var statusParams = buttons.Split(',');
                if (bool.TrueString.Equals(statusParams[0].Split(':')[1], StringComparison.CurrentCultureIgnoreCase))
                    statusNumbers.Add((int)YourPurchasingOrders.Status.OPEN);
                if (bool.TrueString.Equals(statusParams[1].Split(':')[1], StringComparison.CurrentCultureIgnoreCase))
                    statusNumbers.Add((int)YourPurchasingOrders.Status.DELETED);
                if (bool.TrueString.Equals(statusParams[2].Split(':')[1], StringComparison.CurrentCultureIgnoreCase))
                    statusNumbers.Add((int)YourPurchasingOrders.Status.CANCELED);
                if (bool.TrueString.Equals(statusParams[3].Split(':')[1], StringComparison.CurrentCultureIgnoreCase))
                    statusNumbers.Add((int)YourPurchasingOrders.Status.CLOSED);
                if (bool.TrueString.Equals(statusParams[4].Split(':')[1], StringComparison.CurrentCultureIgnoreCase))
                    statusNumbers.Add((int)YourPurchasingOrders.Status.PRINTED);
                if (bool.TrueString.Equals(statusParams[5].Split(':')[1], StringComparison.CurrentCultureIgnoreCase))
                    statusNumbers.Add((int)YourPurchasingOrders.Status.COMPLETE);
                if (bool.TrueString.Equals(statusParams[6].Split(':')[1], StringComparison.CurrentCultureIgnoreCase))
                    statusNumbers.Add((int)YourPurchasingOrders.Status.BACKORDER);
                if (bool.TrueString.Equals(statusParams[7].Split(':')[1], StringComparison.CurrentCultureIgnoreCase))
                    statusNumbers.Add((int)YourPurchasingOrders.Status.PARTLYCOMPLETE);

                // With no status checked no status filter is built; a clear-filter request is
                // flagged to the view instead.
                if (statusNumbers.Count > 0)
                    op = new DevExpress.Data.Filtering.InOperator("POStatusNo", statusNumbers);
                else if (Request.Params["isClearFilter"] != null)
                    ViewData["IsClearFilter"] = true;

                // The status criterion is wrapped in a subquery, giving e.g. "exists (select *
                // from PO where PODetail.PONumber = PO.PONumber AND <status clause>)"; op is then
                // set to null so the condition is returned only through fixedCriteria.
                if (!string.IsNullOrEmpty(filterString) || !ReferenceEquals(op, null))
                {
                    string sqlWhere = "PODetail.PONumber = PO.PONumber";
                    if (!string.IsNullOrEmpty(filterString))
                        Csla.WORMapper.SQLHelper.AppendWhereSQL(ref sqlWhere, "AND", filterString);
                    if (!ReferenceEquals(op, null))
                        Csla.WORMapper.SQLHelper.AppendWhereSQL(ref sqlWhere, "AND", Csla.WORMapper.SQLHelper.GetWhereClause(op));
                    filterString = string.Format("exists (select * from PO where {0})", sqlWhere);

                    op = null;
                }

                fixedCriteria = filterString;

                // Saves the button state so the next gridproperties request can fall back to it.
                LocalSettingsCache.Write("PODETAIL", "ViewFlags", buttons);
            }

            return op;
        }

		/// <summary>
		/// Supplies the current crib from ContextHelper for the crib-context interface.
		/// </summary>
		public int GetCrib()
        {
            return ContextHelper.CurrentCrib;
        }

        /// <summary>
        /// Supplies the selected site ID from ContextHelper for the site-context interface.
        /// </summary>
        public string GetSiteID()
        {
            return ContextHelper.SelectedSiteID;
        }
    }
}
#pragma warning restore 1591
