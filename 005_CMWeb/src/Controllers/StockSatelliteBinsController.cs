/*
 * Lists stations that can be stocked from another crib bin, so the user can set a transfer
 * quantity per row and process them. The list is held in controller session state. RefreshList
 * loads it, filtered by site access when filtering is on, and opens an edit level. Grid commands
 * and UpdateField change TsfQuantity in memory, and PROCESS commits and saves the list, then
 * reloads it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI;
using PrireZa.Web.Base;
using Csla.WORMapper;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.BOL;
using Csla;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.Data.Util;
using PrireZa.Web.Base.Session;
using Csla.Core;


namespace CMWeb.Controllers
{
    public class StockSatelliteBinsController : BaseController
    {
        #region Properties

        /// <summary>
        /// Kept in controller-scope session. It stays null until RefreshList runs.
        /// </summary>
        public StationForBuddiesList stationForBuddiesBindingSource
        {
            get { return CMSession.Controller["stationForBuddiesBindingSource"] as StationForBuddiesList; }
            set { CMSession.Controller["stationForBuddiesBindingSource"] = value; }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Action that renders the Index View.
        /// </summary>
        public ActionResult StockSatelliteBins()
        {
            // Every visit to the view reloads the list from the database.
            this.RefreshList();
            return View();
        }

        #endregion

        #region Partial Views

        public ActionResult _StationForBuddiesGrid()
        {
            return PartialView(stationForBuddiesBindingSource);
        }

        [HttpPost]
        public ActionResult _StationForBuddiesGrid(String cmd, String Id, String filter)
        {
            switch (cmd)
            {
                case "PROCESS":

                    // Commits the edit level opened in RefreshList before saving. The reload then
                    // opens a new one.
                    stationForBuddiesBindingSource.ApplyEdit();
                    stationForBuddiesBindingSource = stationForBuddiesBindingSource.Save();

                    this.RefreshList();
                    break;
                case "CHOOSEALL":

                    foreach (StationForBuddies item in stationForBuddiesBindingSource)
                    {
                        // Only rows with a positive OrderNowQuantity get it copied into
                        // TsfQuantity. Other rows keep their current value.
                        if (item.OrderNowQuantity > 0) item.TsfQuantity = item.OrderNowQuantity;
                    }

                    break;
                case "CLEARALL":

                    // Unknown commands fall through and just redraw the grid.
                    foreach (StationForBuddies item in stationForBuddiesBindingSource) item.TsfQuantity = null;

                    break;
            }

            return PartialView(stationForBuddiesBindingSource);
        }
        #endregion

        #region Private Methods

        private void RefreshList()
        {
            //Site Filter and SimpleSiteFilter processing
            if (SiteFilterManager.IsSiteFilteringActive || SiteFilterManager.IsSimpleSiteFilteringActive)
            {
                // Starting from "1=1" lets each later clause be appended with AND.
                SQLFilterBuilder sqlFilterBuilder = new SQLFilterBuilder("1=1");
                // A station's crib is either STATION.Crib or the part of StockFromCribBin before
                // the first '-'. For "C1-A05", that part is "C1".
                if (SiteFilterManager.IsSiteFilteringActive) sqlFilterBuilder.AppendWhereSQL("AND", "EXISTS (select * from vemployeesitecrib t2 where (STATION.Crib=t2.crib OR LEFT(STATION.StockFromCribBin, CHARINDEX('-', STATION.StockFromCribBin )-1)=t2.crib) AND t2.employeeid={0} AND t2.siteaccessoption <> 0 AND t2.CribAccessOption<> 0)", ContextHelper.UserID);
                // Keeps stations whose crib belongs to the selected site or to a site whose parent
                // is the selected site.
                if (!String.IsNullOrEmpty(ContextHelper.SelectedSiteID)) sqlFilterBuilder.AppendWhereSQL("AND", "EXISTS (SELECT * FROM CRIB INNER JOIN SITEPROFILE ON CRIB.SiteID=SITEPROFILE.SITEID WHERE (CRIB.CRIB=STATION.CRIB OR CRIB.CRIB=LEFT(STATION.StockFromCribBin, CHARINDEX('-', STATION.StockFromCribBin )-1)) AND (CRIB.SiteID={0} OR SITEPROFILE.PARENTSITEID={0}))", ContextHelper.SelectedSiteID);

                stationForBuddiesBindingSource = TransactionalObjectBusinessList<StationForBuddiesList, StationForBuddies, STATION>.GetList(sqlFilterBuilder.ToString(), "CRIBBIN");
            }
            else
                stationForBuddiesBindingSource = TransactionalObjectBusinessList<StationForBuddiesList, StationForBuddies, STATION>.GetAll("CRIBBIN");
            // Gives the ApplyEdit in PROCESS an edit level to commit.
            stationForBuddiesBindingSource.BeginEdit();
        }
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult UpdateField(String key, String value)
        {
            string Error = String.Empty;
            StationForBuddies stationForBuddie;
            try
            {
                // key must equal CribBin exactly. With no match, nothing changes and success is
                // still true.
                stationForBuddie = stationForBuddiesBindingSource.FirstOrDefault(q => q.CribBin == key);

                if (stationForBuddie != null)
                {
                    if (value == "DBLCLICK")
                    {
                        if (stationForBuddie != null && stationForBuddie.OrderNowQuantity > 0)
                        {
                            // A double-click toggles the quantity. With OrderNowQuantity 5 and
                            // TsfQuantity null, value becomes "5". With TsfQuantity 5, value
                            // becomes empty and the quantity is cleared.
                            value = (stationForBuddie.TsfQuantity ?? 0) > 0 ? string.Empty : stationForBuddie.OrderNowQuantity.ToString();
                        }
                    }
                    if (string.IsNullOrEmpty(value))
                        stationForBuddie.TsfQuantity = null;
                    else
                        stationForBuddie.TsfQuantity = Convert.ToInt32(value);

                }

            }
            catch (Exception ex)
            {
                Error = ex.Message;
            }

            // postback returns the resolved value so the client can show it.
            return Json(new { success = (String.IsNullOrEmpty(Error)), message = Error.ToString(), postback = value });
        }
        #endregion


    }
}
