/*
 * Serves the web pages for purchase orders: a grid of POs, one PO's properties with its detail
 * lines and audit history, and dialogs that change a line's supplier, un-receive a received line
 * or return an item. Most actions first load the PO into ActiveObject when it is null and an id is
 * given, then work on that object and its PODetailList in memory. Dialog state is kept in session
 * between requests: the change-supplier and un-receive objects in CMSession.Global, the return
 * object in CMSession.Page. A dialog's partial view therefore has to be requested before the JSON
 * actions that read the same object. The Ajax actions answer with JSON holding a success flag and
 * either broken rules or error text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.Runtime.CompilerServices;

using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;

using Csla.Validation;
using Csla.WORMapper;
using Csla.Core;
using Csla.WORMapper.Util;

using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.DXErrorProvider;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace CMWeb.Controllers
{
    public class PurchasingController : PropertyBasePageController<PurchasingController, PO>, ISiteIDContext
    {
        /// <summary>
        /// PO is the type used for the permission check in Properties and as the settings key in
        /// GetCriteria.
        /// </summary>
        protected override Type ObjectType
        {
            get { return typeof(PO); }
        }

        /// <summary>
        /// Held in global session so the object built by _ChangeSupplier is reused by
        /// ChangeSupplierData on a later request. It is null until one of them creates it.
        /// </summary>
        protected ChangePODetailSupplier ActiveChangePODetailSupplier
        {
            get { return CMSession.Global["_changePODetailSupplier"] as ChangePODetailSupplier; }
            set { CMSession.Global["_changePODetailSupplier"] = value; }
            
        }
        /// <summary>
        /// Shared by every un-receive action. _UnReceiveConfirmation or UnReceiveData must create
        /// it first, because the serial-id and field actions read it without a null check.
        /// </summary>
        protected UnReceiveOneItem ActiveUnReceiveOneItem
        {
            get { return CMSession.Global["_unReceiveOneItem"] as UnReceiveOneItem; }
            set { CMSession.Global["_unReceiveOneItem"] = value; }
        }

        public ReturnOneItemExistingPO CurrentItem
        {
            // Built lazily from the active PO's number the first time it is read. If neither the
            // page slot nor ActiveObject is set, the getter returns null.
            get
            {
                if (CMSession.Page["ReturnOneItemBindingSource"] == null && ActiveObject != null)
                    CMSession.Page["ReturnOneItemBindingSource"] = ReturnOneItemExistingPO.Create(ActiveObject.PONumber);
                return CMSession.Page["ReturnOneItemBindingSource"] as ReturnOneItemExistingPO;
            }
            set { CMSession.Page["ReturnOneItemBindingSource"] = value; }
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Index()
        {
            return View();
        }

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id)
        {
            // The check only runs when ObjectType is set. A user without view or edit rights gets
            // an exception and no view.
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(UserID + " does not have access to view this page.");

            // A lookup that finds nothing shows the RecordNotFound view instead of a page with a
            // null model.
            ActiveObject = GetObject(id, true);
            if (ActiveObject == null) return View("RecordNotFound");
            ViewData.Model = ActiveObject;
            return View();
        }

        [Authorize]
        [CheckPermission]
        [LicenseSecurity]
        public override ViewResult GridProperties()
        {
            // In the Requisition application role, the grid only shows POs in Requested status.
            // Every other role gets the base grid.
            if (WxSystem.ApplicationRole == ValviVik.CribMaster.BOL.ContextHelper.ApplicationRoleType.Requisition)
            {
                ViewBag.ModelType = typeof(PO);
                // Clearing the grid session on a full page load makes GetRequestedPOList rebuild
                // the grid. The _GridProperties callback skips this and reuses the cached grid.
                ClearGridSession();
                GetRequestedPOList();
                return View();
            }

            return base.GridProperties();
        }


        public override ActionResult _GridProperties()
        {
            if (WxSystem.ApplicationRole == ValviVik.CribMaster.BOL.ContextHelper.ApplicationRoleType.Requisition)
            {
                ViewBag.ModelType = typeof(PO);
                GetRequestedPOList();
                return PartialView();
            }
            return base._GridProperties();
        }

        private void GetRequestedPOList()
        {
            // The grid is only built when none is cached, so repeated callbacks keep the same rows
            // until the grid session is cleared.
            if (ActiveGrid == null)
            {
                // The empty string turns into a builder here, and AppendFormat then adds a
                // condition on POStatusNo.
                SQLFilterBuilder filter = string.Empty;
                filter.AppendFormat("POStatusNo = {0}", POStatuses.Requested);
                ActiveGrid = GetSelectedTypeGrid<PO>(PermissionType.Edit, filter);

                // If no PO is active yet, the first row of a non-empty grid becomes the active PO,
                // so the properties pane has something to show.
                if (ActiveGrid != null && ActiveObject == null && ActiveGrid.Count > 0)
                    ActiveObject = GetObject(ActiveGrid.Cast<PO>().FirstOrDefault().GetOriginalPrimaryKeyValue(), false);
            }
            ViewData["GridList"] = ActiveGrid;
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(PO viewmodel)
        {
            return SaveAndReturn(viewmodel, null);
        }

        public ActionResult _PODetailList(string Id)
        {
            // The id is only used when no PO is active, so an ActiveObject already in session
            // takes precedence over the id passed in.
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
                ActiveObject = GetObject(Id, false);

            // Convert.ToBoolean returns false for a missing (null) refresh parameter and throws on
            // text that is neither true nor false. With refresh=true the cached detail list is
            // cleared so that it is read again.
            if (Convert.ToBoolean(Request["refresh"]))
                ActiveObject.ClearChildProperty("PODetailList");

            ViewBag.ParentModel = ActiveObject;
            return PartialView(ActiveObject.PODetailList);
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult _PODetailListDelete(string Id, string childid)
        {
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
                ActiveObject = GetObject(Id, false);

            try
            {
                // Removal only changes the in-memory list of the active PO. An unknown childid
                // finds nothing and leaves the list as it is.
                PODETAIL remove = ActiveObject.PODetailList.FindKey(childid);

                if (remove != null)
                    ActiveObject.PODetailList.Remove(remove);
            }
            catch (Exception e)
            {
                // An error does not end the request. It is passed to the grid view through
                // EditError, and the list is still rendered.
                ViewData["EditError"] = e.Message;
            }
            ViewBag.ParentModel = ActiveObject;
            return PartialView("_PODetailList", ActiveObject.PODetailList);
        }

        public ActionResult _AuditDetailList(string Id)
        {
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
                ActiveObject = GetObject(Id, false);

            ViewBag.ParentModel = ActiveObject;
            return PartialView(ActiveObject.AuditHistory);
        }

        public ActionResult _ChangeSupplier(string Id, string gridPODetailId)
        {
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
                ActiveObject = GetObject(Id, false);

            if (!string.IsNullOrEmpty(gridPODetailId) && (ActiveChangePODetailSupplier == null || !ActiveChangePODetailSupplier.PODetailID.GetValueOrDefault().ToString().Equals(gridPODetailId)))
                ActiveChangePODetailSupplier = ChangePODetailSupplier.Create(Convert.ToInt32(gridPODetailId));

            if (ActiveChangePODetailSupplier != null)
            {
                // Each broken rule adds two errors under the same key, "chgsupplier" plus the
                // property name. The first holds the description, the second the severity as text.
                ModelState.Clear();
                foreach (BrokenRule brokenRule in ActiveChangePODetailSupplier.BrokenRulesCollection)
                {
                    ModelState.AddModelError("chgsupplier" + brokenRule.Property, brokenRule.Description);
                    ModelState.AddModelError("chgsupplier" + brokenRule.Property, brokenRule.Severity.ToString());
                }
            }
            return PartialView("_ChangeSupplier", ActiveChangePODetailSupplier);
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult ChangeSupplierData(string chgsupplierPODetailId, string chgsupplierVendorNumber, string chgsupplierAltVendorNo, string chgsupplierPONumber, string CreateNewPO, string DeleteExistingPO)
        {

            // Same rule as in _ChangeSupplier. Either a line id must be posted or an object must
            // already be in session.
            if (!string.IsNullOrEmpty(chgsupplierPODetailId) && (ActiveChangePODetailSupplier == null || !ActiveChangePODetailSupplier.PODetailID.GetValueOrDefault().ToString().Equals(chgsupplierPODetailId)))
                ActiveChangePODetailSupplier = ChangePODetailSupplier.Create(Convert.ToInt32(chgsupplierPODetailId));

            ActiveChangePODetailSupplier.VendorNumber = chgsupplierVendorNumber;
            // "none" gives 0, an empty value gives null and anything else is parsed. For example,
            // "none" becomes 0, "" becomes null and "3" becomes 3.
            if (chgsupplierAltVendorNo == "none")
                ActiveChangePODetailSupplier.AltVendorNo = 0;
            else
                ActiveChangePODetailSupplier.AltVendorNo = string.IsNullOrEmpty(chgsupplierAltVendorNo) ? default(int?) : Convert.ToInt32(chgsupplierAltVendorNo);
            ActiveChangePODetailSupplier.PONumber = string.IsNullOrEmpty(chgsupplierPONumber) ? default(int?) : Convert.ToInt32(chgsupplierPONumber);
            // Convert.ToBoolean reads a missing flag as false.
            ActiveChangePODetailSupplier.CreateNewPO = Convert.ToBoolean(CreateNewPO);
            ActiveChangePODetailSupplier.DeleteExistingPO = Convert.ToBoolean(DeleteExistingPO);

            // The object is only saved when valid. Either way, the rules checked after the
            // assignments go back so the dialog can show them.
            if (ActiveChangePODetailSupplier.IsValid)
                ActiveChangePODetailSupplier.Save();

            return Json(new
            {
                success = ActiveChangePODetailSupplier.IsValid,
                BrokenRules = ActiveChangePODetailSupplier.BrokenRulesCollection.ToList()
            });
        }

        /// <summary>
        /// Supplies the selected site through ISiteIDContext.
        /// </summary>
        public string GetSiteID()
        {
            return ContextHelper.SelectedSiteID;
        }

        public ActionResult _UnReceiveConfirmation(string Id, string gridPODetailId)
        {
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
                ActiveObject = GetObject(Id, false);

            // The line is fetched before the id is checked. It is only used when a new un-receive
            // object has to be built.
            PODETAIL selectedPODETAIL = PODETAIL.Get(gridPODetailId);

            if (!string.IsNullOrEmpty(gridPODetailId) && (ActiveUnReceiveOneItem == null || !ActiveUnReceiveOneItem.PODetailID.ToString().Equals(gridPODetailId)))
                ActiveUnReceiveOneItem = UnReceiveOneItem.Create(selectedPODETAIL);

            if (ActiveUnReceiveOneItem != null)
            {
                ModelState.Clear();
                foreach (BrokenRule brokenRule in ActiveUnReceiveOneItem.BrokenRulesCollection)
                {
                    // A LotNo rule is keyed by the bare property name, matching the lot field. All
                    // other rules get the "UnreceiveConfirmation_" prefix.
                    if (brokenRule.Property == "LotNo")
                        ModelState.AddModelError(brokenRule.Property, brokenRule.Description);
                    else
                        ModelState.AddModelError("UnreceiveConfirmation_" + brokenRule.Property, brokenRule.Description);
                }
            }
            return PartialView("_UnReceiveConfirmation", ActiveUnReceiveOneItem);
        }

        public ActionResult _UnReceiveSelectedSerialIdGrid()
        {
            // Passes the selected serial ids and whether all available ones are selected, so the
            // grid can tick its rows and header box. For example, 3 selected of 3 available sets
            // AllSelected.
            ViewData["SelectedSerialIDList"] = ActiveUnReceiveOneItem.SelectedSerialIDList.Select(q => q.SerialID).ToArray();
            ViewData["AllSelected"] = ActiveUnReceiveOneItem.SelectedSerialIDList.Count == ActiveUnReceiveOneItem.AllSerialIdsAvailable.Count;
            return PartialView(ActiveUnReceiveOneItem.AllSerialIdsAvailable);
        }

        public JsonResult UnReceiveCheckSerialId(string cmd, string value)
        {
            // The header box selects or clears every serial id. Any other command names one box:
            // for example, "chkSerialId_A12" refers to serial "A12".
            if (cmd.Equals("UnReceiveCheckHeader", StringComparison.CurrentCultureIgnoreCase))
            {
                if (bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase))
                    ActiveUnReceiveOneItem.ChooseAllAvailableSerialIds();
                else
                    ActiveUnReceiveOneItem.SelectedSerialIDList.Clear();
            }
            else
            {
                string serialId = cmd.Replace("chkSerialId_", "");
                ItemSerial itemSerial = ActiveUnReceiveOneItem.AllSerialIdsAvailable.FirstOrDefault(q => q.SerialID == serialId);
                if (bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase))
                    ActiveUnReceiveOneItem.SelectedSerialIDList.Add(itemSerial);
                else
                    ActiveUnReceiveOneItem.SelectedSerialIDList.Remove(itemSerial);
            }
            // This is called after every change, before the validity, the count and the
            // SelectedSerialIDCount message are read into the reply.
            ActiveUnReceiveOneItem.MarkSerialIDCountChanged();
            return Json(new
            {
                success = ActiveUnReceiveOneItem.IsValid,
                checkAll = ActiveUnReceiveOneItem.SelectedSerialIDList.Count == ActiveUnReceiveOneItem.AllSerialIdsAvailable.Count,
                serialIDCount = ActiveUnReceiveOneItem.SelectedSerialIDCount,
                errorMessage = ActiveUnReceiveOneItem.BrokenRulesCollection.GetFirstMessage("SelectedSerialIDCount")
            });
        }

        public JsonResult UnReceiveUpdateField(string propertyname, string value)
        {
            // Update field value
            string errorText = string.Empty;
            try
            {
               // Only LotNo is handled. An empty value clears it to null. Text that is not a
               // number throws, and the exception's message is returned as serverError.
               if (propertyname.Equals("LotNo", StringComparison.CurrentCultureIgnoreCase))
                    ActiveUnReceiveOneItem.LotNo = string.IsNullOrEmpty(value) ? default(int?) : Convert.ToInt32(value);
               
            }
            catch (Exception e)
            {
                errorText = e.Message;
            }

            return Json(new
            {
                success = ActiveUnReceiveOneItem.IsValid,
                errorMessage = ActiveUnReceiveOneItem.BrokenRulesCollection.GetFirstMessage("LotNo"),
                serverError = errorText
            });
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult UnReceiveData(string PODetailId)
        {
            // The line is looked up from the posted id. A new un-receive object is only built when
            // none is stored or the stored one is for another line.
            PODETAIL selectedPODETAIL = PODETAIL.Get(PODetailId);
            PO selectedPO = PO.Get(selectedPODETAIL.PONumber);
            if (!string.IsNullOrEmpty(PODetailId) && (ActiveUnReceiveOneItem == null || !ActiveUnReceiveOneItem.PODetailID.ToString().Equals(PODetailId)))
                ActiveUnReceiveOneItem = UnReceiveOneItem.Create(selectedPODETAIL);

            // The rules are checked again: a line un-received since is refused.
            ActiveUnReceiveOneItem.MarkSerialIDCountChanged();
            // Only a valid object is saved. The reply always carries the rules as they stand after
            // the check.
            if (ActiveUnReceiveOneItem.IsValid)
            {
                ActiveUnReceiveOneItem.Save();

            }
            return Json(new
            {
                success = ActiveUnReceiveOneItem.IsValid,
                BrokenRules = ActiveUnReceiveOneItem.BrokenRulesCollection.ToList()
            });
        }


        public ActionResult _ReturnOneItem(string Id)
        {
            if (ActiveObject == null && !string.IsNullOrEmpty(Id))
                ActiveObject = GetObject(Id, false);

            // Lists lines that have been received or sent to inspection, have Type 0 or 1 and have
            // no return date. When the current item has a vendor, only that vendor's lines are
            // listed.
            SQLFilterBuilder filter = new SQLFilterBuilder("(Received IS NOT NULL OR ToInspectionDate IS NOT NULL) AND (Type = 0 OR Type = 1) AND ReturnedDate IS NULL");
            if (CurrentItem != null && !string.IsNullOrEmpty(CurrentItem.VendorNumber))
                filter.AppendWhereSQL("AND", "VENDORNUMBER={0}", CurrentItem.VendorNumber);

            // The filter is stored in page session under this key rather than being applied in
            // this action.
            CMSession.Page["ReturnOneItemGetDataEvent"] = filter;
            return PartialView("_ReturnOneItem", CurrentItem);
        }

        // ReturnOneItem for existing PO
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult AddReturnItem(string PODetailId, string CribBin, string ReturnQuantity)
        {
            // Convert.ToInt32 reads a missing value as 0 and throws on non-numeric text. The
            // exception is not caught here.
            CurrentItem.PODetailID = Convert.ToInt32(PODetailId);
            CurrentItem.CribBin = CribBin;
            CurrentItem.ReturnQuantity = Convert.ToInt32(ReturnQuantity);

            // The return is only saved when its rules pass. The reply always lists the broken
            // rules, empty on success.
            if (CurrentItem.IsValid)
                CurrentItem.Save();

            return Json(new
            {
                success = CurrentItem.IsValid,
                BrokenRules = CurrentItem.BrokenRulesCollection.ToList()
            });
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult CanEnableDisableItemButtons(string Id)
        {
            System.Text.StringBuilder errInfo = new System.Text.StringBuilder();
            errInfo.Clear();

            // Every button starts enabled. An empty id, or the literal text "null", leaves all
            // three enabled.
            bool EnableUnreceiveButtons = true;
            bool EnableRemoveButtons = true;
            bool EnableChangeSupplierButtons = true;
            
            try
            {
                if (!string.IsNullOrEmpty(Id) && !Id.Equals("null", StringComparison.CurrentCultureIgnoreCase))
                {
                    PODETAIL selectedPODETAIL = PODETAIL.Get(Id);
                    PO selectedPO = PO.Get(selectedPODETAIL.PONumber);
                    if (selectedPODETAIL != null)
                    {
                        // Each button is decided on its own by the PO's rule for this line.
                        if (!selectedPO.CanUnreceive(selectedPODETAIL))
                            EnableUnreceiveButtons = false;
                        if (!selectedPO.CanRemove(selectedPODETAIL))
                            EnableRemoveButtons = false;
                        if (!selectedPO.CanChangeSupplier(selectedPODETAIL))
                            EnableChangeSupplierButtons = false;
                    }
                }
            }
            catch (Exception e)
            {
                // An error marks the reply as failed and sends its message. The flags keep
                // whatever values they had when it was thrown.
                errInfo.Append(e.Message);
            }

            return Json(new
            {
                success = errInfo.Length == 0,
                errormessage = errInfo.ToString(),
                enableUnreceiveButtons = EnableUnreceiveButtons,
                enableRemoveButtons = EnableRemoveButtons,
                enableChangeSupplierButtons = EnableChangeSupplierButtons

            });
        }


        //Override metod
        public override JsonResult UpdateField(string propertyname, string value)
        {
            // Update field value
            String errorText = null;
            ErrorInfo errorInfo = new ErrorInfo();
            
            try
            {
                // The line id follows the first underscore. For example, "Quantity_42" gives "42".
                // Without an underscore, IndexOf gives -1, so the whole name is parsed and the
                // parse error is returned as serverError.
                var id = propertyname.Substring(propertyname.IndexOf("_") + 1);
                // The id is parsed inside the predicate, so an empty detail list never parses it.
                var x = ActiveObject.PODetailList.FirstOrDefault(q => q.Id == Convert.ToInt32(id));
                if (x != null)
                {
                    // The quantity change is made inside an edit level on the in-memory line.
                    // Saving the PO is left to Save.
                    x.BeginEdit();
                    x.Quantity = Convert.ToInt32(value);
                    x.ApplyEdit();
                }
            }
            catch (Exception e)
            {
                errorText = e.Message;
            }
            // success needs both the caught error text and errorInfo's text to be empty.
            JsonResult returnVal=Json(new
             {
                 success = String.IsNullOrEmpty(errorText) && String.IsNullOrEmpty(errorInfo.ErrorText),
                 serverError = errorText,
                 errorMessage = errorInfo.ErrorText
             });
            return returnVal;
        }

        public override CriteriaOperator GetCriteria(out string fixedCriteria)
        {
            CriteriaOperator criteria = null;
            fixedCriteria = string.Empty;

            // Without a filterButtons parameter, the last filter kept in local settings for PO is
            // used.
            string selFilter = Request.Params["filterButtons"] == null ? string.Empty : Request.Params["filterButtons"].ToString();

            if (string.IsNullOrEmpty(selFilter))
                selFilter = LocalSettingsCache.Get(ObjectType.Name, "ViewFlags", string.Empty);

            if (!string.IsNullOrEmpty(selFilter))
            {
                ArrayList statusFilterList = new ArrayList();
                // The filter must hold eight comma-separated "name:value" pairs. Only their
                // position and the part after the colon count, and fewer than eight parts throw.
                // For example, "a:true,b:false,c:true,d:false,e:false,f:false,g:false,h:false"
                // selects Ordered and Partial.
                string[] parsedFilterParam = selFilter.Split(',');
                bool newPO = bool.TrueString.Equals(parsedFilterParam[0].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool cancelled = bool.TrueString.Equals(parsedFilterParam[1].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool partiallyReceived = bool.TrueString.Equals(parsedFilterParam[2].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool received = bool.TrueString.Equals(parsedFilterParam[3].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool closed = bool.TrueString.Equals(parsedFilterParam[4].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool replenished = bool.TrueString.Equals(parsedFilterParam[5].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool requested = bool.TrueString.Equals(parsedFilterParam[6].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);
                bool kitted = bool.TrueString.Equals(parsedFilterParam[7].Split(':')[1], StringComparison.CurrentCultureIgnoreCase);

                if (newPO) statusFilterList.Add(POStatuses.Ordered);
                if (cancelled) statusFilterList.Add(POStatuses.Rejected);
                if (partiallyReceived) statusFilterList.Add(POStatuses.Partial);
                // Both the received and the closed flags add the Closed status.
                if (received) statusFilterList.Add(POStatuses.Closed);
                if (closed) statusFilterList.Add(POStatuses.Closed);
                if (replenished) statusFilterList.Add(POStatuses.Replenished);
                if (requested) statusFilterList.Add(POStatuses.Requested);
                if (kitted) statusFilterList.Add(POStatuses.Kitted);

                CriteriaOperator inClause = null;

                // With no flag set, no IN clause is built, and fixedCriteria stays empty.
                if (statusFilterList.Count > 0)
                    inClause = new InOperator("POStatusNo", statusFilterList);

                if (Request.Params["isClearFilter"] != null)
                    ViewData["IsClearFilter"] = true;

                fixedCriteria = string.Empty;
                // The status list becomes a SQL where fragment in fixedCriteria, for example
                // POStatusNo IN (Ordered, Partial). The returned criteria object stays null.
                if (!ReferenceEquals(inClause, null))
                    SQLHelper.AppendWhereSQL(ref fixedCriteria, "AND", SQLHelper.GetWhereClause(inClause));

                // The filter used is saved, so a later request without filterButtons applies it
                // again.
                LocalSettingsCache.Write(ObjectType.Name, "ViewFlags", selFilter);
            }
            return criteria;
        }
    }
}
