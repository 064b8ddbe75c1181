/*
 * MVC controller that lists opportunities, shows and saves a single one, and renders its partial
 * views and calculation list. The opportunity ID is kept in the global session store: Properties,
 * Save and _OpportunityData write it, and _OpportunityCalcList reads it back when no Id is given.
 * Calculation rows live in the page session store under "calcTable", so they carry over from one
 * request to the next. Both Properties and _OpportunityCalcList call CalcTempDataset before
 * rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using DevExpress.Web.Mvc;
using PrireZa.ImportManager.Data;
using PrireZa.Web.Base;
using Csla.Server;
using System.Net.Http;
using Csla.WORMapper;
using System.Xml.Linq;
using Csla;
using CMWeb.Areas.ItemAnalyzer.Models;
using ClosedXML.Excel;
using PrireZa.Web.Base.UI.Controllers;

namespace CMWeb.Areas.ItemAnalyzer.Controllers {
    public partial class OpportunityController : PrireZa.Web.Base.UI.Controllers.PropertyBasePageController<OpportunityController, Opportunity>, ICMModel {
        public static XDocument xmlfile;

        #region Variable declaration
        public OpportunityItem _oppItem
        {
            // The "as" cast gives null when the key is unset or holds a value of another type.
            get { return PrireZa.Web.Base.Session.CMSession.Page["OppItem"] as OpportunityItem; }
            set { PrireZa.Web.Base.Session.CMSession.Page["OppItem"] = value; }
        }

        public List<CalcItemModel> CalcTable 
        {
            // The list stays in the page session, so items added to the returned instance carry
            // over to later requests without calling the setter.
            get { 
                // create a list when it doesn't exist
                if (PrireZa.Web.Base.Session.CMSession.Page["calcTable"] == null)
                    PrireZa.Web.Base.Session.CMSession.Page["calcTable"] = new List<CalcItemModel>();
                return PrireZa.Web.Base.Session.CMSession.Page["calcTable"] as List<CalcItemModel>;
            }
            set { PrireZa.Web.Base.Session.CMSession.Page["calcTable"] = value; }            
        }
        #endregion

        [System.Web.Mvc.Authorize]
        public ViewResult Opportunities()
        {
            // Opening the list page clears RepFreq, while _OpportunityCalcList sets it to "1".
            Session["RepFreq"] = null;
            return View();
        }

        /// <summary>
        /// Opportunity Properties
        /// </summary>
        /// <returns>Partial View</returns>
        [System.Web.Mvc.Authorize]
        public ActionResult Properties(string Id)
        {
            PrireZa.Web.Base.Session.CMSession.Global["OpportunityID"] = Id;
            // Loading, checking the business rules and setting the upload helper's ID all happen
            // before CalcTempDataset runs for the same Id.
            ActiveObject = WORMapperBusinessBase<Opportunity>.Get(Id);
            ActiveObject.CheckBusinessRules();
            PrireZa.Web.Base.Util.Helper.UploadControlHelper.OpportunityId = ActiveObject.OpportunityID;
            CalcTempDataset(Id, "");
            return View(ActiveObject);
        }

        /// <summary>
        /// Save Opportunity Properies
        /// </summary>
        /// <returns>Json Result</returns>
        
        [System.Web.Mvc.HttpPost][ValidateInput(false)]
        public JsonResult Save(Opportunity viewmodel)
        {
            string GridKey = string.Empty;

            // The object is saved only when it is valid and needs no confirmation. Otherwise the
            // unsaved view model, with its broken rules, still becomes ActiveObject and is
            // returned.
            if (viewmodel.IsValid && !IsConfirmNeeded(viewmodel))
            {
                viewmodel = viewmodel.Save();  //save the opportunity
            }
            ActiveObject = viewmodel;
            PrireZa.Web.Base.Session.CMSession.Global["OpportunityID"] = ActiveObject.OpportunityID;
            // GridKey is never assigned after its declaration, so it is always sent as an empty
            // string.
            return Json(new SaveJsonResult(viewmodel) { GridKey = GridKey });
        }

        /// <summary>
        /// Get all Opportunities
        /// </summary>
        public ActionResult _LastOpportunities()
        {
            WORMapperBusinessListBase<Opportunity> opproperties;

            opproperties = WORMapperBusinessBase<Opportunity>.GetAll();
            return PartialView("_LastOpportunities", opproperties);

        }

        /// <summary>
        /// To determine the operation is add new, otherwise return currently selected properties.
        /// </summary>
        /// <returns>Partial View</returns>
        public ActionResult _OpportunityData(string cmd, string Id)
        {
            // IDs starting with "-" are not stored in the session. For example, "-3" leaves the
            // stored ID unchanged, although it still parses as an integer below and is loaded.
            if (!string.IsNullOrEmpty(Id) && !Id.StartsWith("-"))
                PrireZa.Web.Base.Session.CMSession.Global["OpportunityID"] = Id;

            if (Request.Params["RowIndex"] != null)
                PrireZa.Web.Base.Session.CMSession.Global["RowIndex"] = Request.Params["RowIndex"];

            // For "addnew", the current ActiveObject is rendered unchanged, in any letter case.
            if ("addnew".Equals(cmd, StringComparison.CurrentCultureIgnoreCase))
            {
                return PartialView(ActiveObject);
            }

            else
            {
                // A non-numeric Id such as "abc" keeps the previous ActiveObject. An empty Id
                // takes the first opportunity, which is null when none exist.
                if (!String.IsNullOrEmpty(Id))
                {
                    int n;
                    bool isNumeric = int.TryParse(Id, out n);
                    if (isNumeric)
                        ActiveObject = WORMapperBusinessBase<Opportunity>.Get(Id);
                }
                else
                    ActiveObject = WORMapperBusinessBase<Opportunity>.GetAll().FirstOrDefault();

                return PartialView(ActiveObject);
            }
        }

        /// <summary>
        /// Calculate Opportunity
        /// </summary>
        public ActionResult _OpportunityCalcList(string Id)
        {

            Session["RepFreq"] = "1";//reset the report to usage history

            
            // An empty Id depends on an earlier request having stored OpportunityID; if none has,
            // ToString is called on null and throws.
            if (string.IsNullOrEmpty(Id))
                Id = PrireZa.Web.Base.Session.CMSession.Global["OpportunityID"].ToString();
            else
                PrireZa.Web.Base.Session.CMSession.Global["OpportunityID"] = Id;

            //aggregate items as necessary and create a temp dataset to be used for calc and report generation
            CalcTempDataset(Id, "");
            
            // The view receives the session list after CalcTempDataset has run for this Id.
            return PartialView( CalcTable);
        }

        
    }
}
