/*
 * Serves transaction records through an MVC controller. The grid action stores item, crib and site
 * filters from the request in the controller session, then hands off to the base grid. The
 * property actions load a TRANS object into ActiveObject. Save copies the reason code and comment
 * from the posted editors into the transaction's new or most recent detail, then validates and
 * saves it. CancelTransactionCommand builds a canceller from a clone of the active transaction and
 * returns JSON with either success or the collected error text.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using DevExpress.Web.Mvc;
using PrireZa.Web.Base.Session;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base;
using Csla.WORMapper;
using System.Text;
using ValviVik.CribMaster.BOL.Managers.IssueManager;
using PrireZa.Web.Base.UI.Controllers;
using ValviVik.CribMaster.BOL;

namespace CMWeb.Controllers
{
    public class TransactionsController : PropertyBasePageController<TransactionsController, TRANS>, ICMModel, ICribContext, ISiteIDContext
    {
        public int GetCrib()
        {
            return ValviVik.CribMaster.BOL.ContextHelper.CurrentCrib;
        }
        public string GetSiteID()
        {
            return ContextHelper.SelectedSiteID;
        }
        /// <summary>
        ///  Grid displaying transaction data for a selected item
        /// </summary>
        /// <returns></returns>
        [AuthorizeAttribute]
        [CheckPermission]
        [LicenseSecurity]
        public override ViewResult GridProperties()
        {
            // The filters are stored before delegating to the base grid; a parameter missing from
            // the request is stored as null.
            CMSession.Controller["transItemFilter"] = this.Request.Params["item"];
            CMSession.Controller["transCribFilter"] = this.Request.Params["crib"];
            CMSession.Controller["transSiteFilter"] = this.Request.Params["site"];
            return base.GridProperties();
        }

        /// <summary>
        ///  Properties displaying transaction data for a selected item
        /// </summary>
        /// <returns></returns>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string Id, string param)
        {
            // The permission check is skipped when ObjectType is null; otherwise a user without
            // view or edit rights gets an exception instead of a view.
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(UserID + " does not have access to view this page.");

            ActiveObject = GetObject(Id, true);
            return View(ActiveObject);
        }
        
        [ValidateInput(false)]
        [HttpPost]
        public JsonResult Save(TRANS viewmodel)
        {
            // Editor values go into the detail first, so validation and IsConfirmNeeded both see
            // them.
            GetTransDetailValues(viewmodel);
            if (viewmodel.IsValid)
            {
                // When a confirmation is needed, nothing is saved and the posted object is
                // returned as it is.
                if (viewmodel.IsValid && !IsConfirmNeeded(viewmodel))
                    viewmodel = viewmodel.Save();
            }
            // Holds the saved object, or the unsaved one after failed validation or a pending
            // confirmation.
            ActiveObject = viewmodel;
            return Json(new SaveJsonResult(viewmodel));
        }

        #region Comments
        public ActionResult _PropertiesComments(string Id)
        {
            ActiveObject = TRANS.Get(Id);
            TRANSDETAIL detail = ActiveObject.NewOrMostRecentDetail;

            return PartialView(detail);
        }

        public void GetTransDetailValues(TRANS obj)
        {
            TRANSDETAIL detail = obj.NewOrMostRecentDetail;
            string str = EditorExtension.GetValue<string>("TransReasonCode");
            // If the reason-code editor posted nothing, the comment is left unchanged as well.
            if (str != null)
            {
                // The reason code is only replaced when it differs ignoring case, so posting
                // "scrap" over "SCRAP" keeps "SCRAP".
                if (!str.Equals(detail.TransReasonCode, StringComparison.CurrentCultureIgnoreCase))
                {
                    detail.TransReasonCode = str;
                }
                string strComment = EditorExtension.GetValue<string>("TransComment");
                // A missing comment is stored as an empty string rather than null.
                detail.TransComment = strComment ?? string.Empty;
            }
        }

        #endregion Comments

        [ValidateInput(false)]
        [HttpPost]
        public ActionResult CancelTransactionCommand(string id)
        {
            // Without an id, the cancel acts on the ActiveObject the controller already holds.
            if (!String.IsNullOrEmpty(id))
                this.ActiveObject = GetObject(id, false);

            StringBuilder sbError = new StringBuilder();
            if (!this.ActiveObject.IsCancelAllowed())
            {
                sbError.Append("Info:\n\r");
                sbError.Append(String.Format("{0}\n\r", "This transaction is not allowed to be cancelled."));
            }
            else
            {
                // The canceller receives a clone rather than the active transaction itself.
                TransactionCanceller tc = TransactionCanceller.Create(this.ActiveObject.Clone());

                if (tc.IsSavable)
                {
                    try
                    {
                        // An exception from saving becomes error text in the JSON instead of
                        // propagating.
                        tc = tc.Save();
                    }
                    catch (Exception ex)
                    {
                        sbError.Append("Error:\n\r");
                        sbError.Append(String.Format("{0}\n\r", ex.Message));
                    }
                }
                else
                {
                    sbError.Append("Error:\n\r");
                    foreach (Csla.Validation.BrokenRule rule in tc.BrokenRulesCollection)
                        sbError.Append(String.Format("{0}\n\r", rule.Description));
                }
            }

            // Success is true only when no info or error text was appended.
            return Json(new { Success = sbError.Length == 0, Error = sbError.ToString() });
        }
    }
}
