/*
 * Serves the cycle-counting pages: it lists unreconciled inventory bins for one crib or for every
 * crib of the current site, records typed bin counts, adjusts bin quantities, schedules bins per
 * crib, and edits the site-wide cycle count settings and classes. Most state lives in
 * CMSession.Controller under fixed keys: the binding sources, the selected crib, the all-cribs
 * flag, the scheduler and the class being edited. Later requests therefore depend on earlier
 * actions having filled that state. The inventory list is loaded by _ItemInventoryList or
 * RefreshItemInventory, and UpdateBinCount, IsSerialized, InventoryItemClick and BinQtyChanger
 * then read it back. For configuration, CycleCountingConfig loads the settings list, the partial
 * views and UpdateField edit its current item, and Save persists the list and drops the cached
 * scheduler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.Util.Helper;
using Csla.Validation;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using CycleCountSettingsList = Csla.WORMapper.WORMapperBusinessListBase<ValviVik.CribMaster.Data.CycleCountSettings>;

namespace CMWeb.Controllers
{
    /// <summary>
    /// The controller implements ISiteIDContext explicitly, so the data-source helpers cast the
    /// controller to that interface to get the site ID that filters every list query.
    /// </summary>
    public class CycleCountingController : PropertyBasePageController<CycleCountingController, CycleCountClass>, ICMModel, ISiteIDContext
    {
        #region Full Cycle Counting

        #region Dataset Members

        /// <summary>
        /// These three flags are plain instance fields, not session entries, so they start true on
        /// each new controller instance. While all three stay true, AdditionalFilter adds nothing
        /// to the filter.
        /// </summary>
        private bool _showNeedsAdjust = true;
        private bool _showUncounted = true;
        private bool _showVerified = true;
        /// <summary>
        /// The all-cribs toggle is kept in session so that it survives between requests. A missing
        /// entry, or one that is not a bool, reads as false.
        /// </summary>
        private bool _allCribs
        {
            get { return CMSession.Controller["CycleCountAllCribs"] as bool? ?? false; }
            set { CMSession.Controller["CycleCountAllCribs"] = value; }
        }

        /// <summary>
        /// This field is static, so one value is shared by every controller instance in the
        /// application. Start writes it and Progress reads it.
        /// </summary>
        private static int progress;
        /// <summary>
        /// A missing session entry reads as crib 1. Any stored value goes through Convert.ToInt32,
        /// so both a boxed int and a numeric string work.
        /// </summary>
        int SelectedCrib
        {
            get { return CMSession.Controller["SelectedCrib"] == null ? 1 : Convert.ToInt32(CMSession.Controller["SelectedCrib"]); }
            set { CMSession.Controller["SelectedCrib"] = value; }
        }

        public bool ShowNeedsAdjust
        {
            get { return _showNeedsAdjust; }
            set { _showNeedsAdjust = value; }
        }

        public bool ShowUncounted
        {
            get { return _showUncounted; }
            set { _showUncounted = value; }
        }

        public bool ShowVerified
        {
            get { return _showVerified; }
            set { _showVerified = value; }
        }

        /// <summary>
        /// Each hidden category appends an AND NOT clause to the given filter. Needs adjust means
        /// counted with a BinCount that differs from ItemInventory.BinQuantity, uncounted means
        /// DateCounted is null, and verified means counted with matching quantities. Example: with
        /// only _showUncounted false, "DateReconciled IS NULL" becomes "DateReconciled IS NULL AND
        /// NOT DateCounted IS NULL".
        /// </summary>
        private string AdditionalFilter(string filter)
        {
            StringBuilder sb = new StringBuilder(filter);
            if (!_showNeedsAdjust) sb.Append(" AND NOT (DateCounted IS NOT NULL AND BinCount <> ItemInventory.BinQuantity)");
            if (!_showUncounted) sb.Append(" AND NOT DateCounted IS NULL");
            if (!_showVerified) sb.Append(" AND NOT (DateCounted IS NOT NULL AND BinCount = ItemInventory.BinQuantity)");
            return sb.ToString();
        }

        /// <summary>
        /// This overload loads every unreconciled row of the current site with no crib restriction.
        /// It is used in all-cribs mode and when no crib is resolved.
        /// </summary>
        private IList<ItemInventory> ItemInventoryDataSource()
        {
            string filter = "DateReconciled IS NULL";
            filter = AdditionalFilter(filter);
            return (IList<ItemInventory>)ValviVik.CribMaster.BOL.Managers.SiteFilterManager
                .GetList(typeof(ItemInventory), ((ISiteIDContext)this.ControllerContext.Controller).GetSiteID(), filter, null);
        }

        /// <summary>
        /// This overload builds a comma list for an IN clause. Example: cribs [3,7] gives "3,7,"
        /// and dropping the last character gives "DateReconciled IS NULL AND ItemInventory.Crib IN
        /// (3,7)".
        /// </summary>
        private IList<ItemInventory> ItemInventoryDataSource(List<int> cribs)
        {
            // An empty list must fall back here, because sb.Remove(-1, 1) on an empty builder
            // would throw ArgumentOutOfRangeException.
            if (cribs.Count == 0) return ItemInventoryDataSource();
            StringBuilder sb = new StringBuilder();
            foreach (int c in cribs)
            {
                sb.Append(c);
                sb.Append(',');
            }
            sb.Remove(sb.Length - 1, 1);
            string filter = string.Format("DateReconciled IS NULL AND ItemInventory.Crib IN ({0})", sb);
            filter = AdditionalFilter(filter);
            return (IList<ItemInventory>)ValviVik.CribMaster.BOL.Managers.SiteFilterManager
                .GetList(typeof(ItemInventory), ((ISiteIDContext)this.ControllerContext.Controller).GetSiteID(), filter, null);
        }

        /// <summary>
        /// The station chosen last by BinQtyChanger decides which changer is used. The changer is
        /// stored on that STATION object.
        /// </summary>
        STATION CurrentStation { get { return this.STATIONBindingSource.Current; } }

        /// <summary>
        /// This method reuses the changer already attached to the current station unless there is
        /// none or forceNew is set. Edit permission on BinQuantityChanger is checked only when a
        /// new one must be built, and a missing permission throws. With no current station it
        /// returns null and nothing is created.
        /// </summary>
        protected BinQuantityChanger GetSelectedBinQtyChger(bool forceNew = false)
        {
            BinQuantityChanger changer = BinQtyChger;
            if (changer == null || forceNew)
            {
                if (!ValviVik.CribMaster.Data.Security.SecurityMgrProxy.HasObjectPermission(typeof(BinQuantityChanger), Csla.WORMapper.Util.PermissionType.Edit))
                    throw new System.InvalidOperationException("Access is denied");
                if (CurrentStation != null)
                {
                    changer = BinQuantityChanger.Create(CurrentStation);
                    // The OnCreateObject hook runs before the changer is attached to the station,
                    // so an override sees the object before BinQtyChger can return it.
                    OnCreateObject(changer);
                    BinQtyChger = changer;
                    // The bitwise OR adds the full-cycle-count flag and keeps whatever count
                    // options Create already set.
                    BinQtyChger.CountOptions = BinQtyChger.CountOptions | InventoryManager.CountFlags.FullCycleCount;
                }
            }
            else
            {
                changer = BinQtyChger;
            }
            return changer;
        }

        /// <summary>
        /// The getter returns null when no station is current. The setter dereferences
        /// CurrentStation, so it is only assigned after the null check above.
        /// </summary>
        protected BinQuantityChanger BinQtyChger
        {
            get { return CurrentStation == null ? null : (BinQuantityChanger)CurrentStation.BinQuantityChanger; }
            set { CurrentStation.BinQuantityChanger = value; }
        }

        /// <summary>
        /// This binding source and the ones below are created lazily and stored in session, so one
        /// instance per session is shared across requests.
        /// </summary>
        public BindingSource<STATION> STATIONBindingSource
        {
            get
            {
                if (CMSession.Controller["STATIONBindingSource"] == null) CMSession.Controller["STATIONBindingSource"] = new BindingSource<STATION>();
                return CMSession.Controller["STATIONBindingSource"] as BindingSource<STATION>;
            }
        }

        public BindingSource<Crib> cribBindingSource
        {
            get
            {
                if (CMSession.Controller["CribBindingSource"] == null) CMSession.Controller["CribBindingSource"] = new BindingSource<Crib>();
                return CMSession.Controller["CribBindingSource"] as BindingSource<Crib>;
            }
        }

        /// <summary>
        /// When the session holds no scheduler, one is built for SelectedCrib (crib 1 by default)
        /// and cached. Assigning null, as Save does, forces a rebuild on the next read.
        /// </summary>
        protected BinScheduler BScheduler
        {
            get
            {
                BinScheduler binscheduler = CMSession.Controller["bscheduler"] as BinScheduler;
                if (binscheduler == null)
                {
                    binscheduler = ValviVik.CribMaster.BOL.Managers.BinScheduler.Create(SelectedCrib, true);
                    CMSession.Controller["bscheduler"] = binscheduler;
                }
                return binscheduler;
            }
            set { CMSession.Controller["bscheduler"] = value; }
        }

        /// <summary>
        /// The cached scheduler is reused only when Id matches its crib number as text. For
        /// example, "5" matches crib 5, but "05" does not and rebuilds. On a rebuild SelectedCrib
        /// is also updated, so later inventory refreshes default to this crib. A non-numeric Id
        /// throws FormatException from Convert.ToInt32.
        /// </summary>
        protected BinScheduler GetSelectedBinScheduler(string Id)
        {
            BinScheduler binscheduler = this.BScheduler;
            if (binscheduler == null || Id != binscheduler.CribNumber.ToString())
            {
                binscheduler = ValviVik.CribMaster.BOL.Managers.BinScheduler.Create(Convert.ToInt32(Id), true);
                BScheduler = binscheduler;
                SelectedCrib = Convert.ToInt32(Id);
            }
            else
            {
                binscheduler = this.BScheduler;
            }
            return binscheduler;
        }

        /// <summary>
        /// BindingSource object that stores a list of CycleCountSettings business object.
        /// </summary>
        public BindingSource<CycleCountSettings> cycleCountSettingBindingSource
        {
            get
            {
                if (CMSession.Controller["CycleCountBindingSource"] == null)
                    CMSession.Controller["CycleCountBindingSource"] = new BindingSource<CycleCountSettings>();
                return CMSession.Controller["CycleCountBindingSource"] as BindingSource<CycleCountSettings>;
            }
        }

        public BindingSource<ItemInventory> itemInventoryBindingSource
        {
            get
            {
                if (CMSession.Controller["ItemInventoryBindingSource"] == null)
                    CMSession.Controller["ItemInventoryBindingSource"] = new BindingSource<ItemInventory>();
                return CMSession.Controller["ItemInventoryBindingSource"] as BindingSource<ItemInventory>;
            }
        }

        protected CycleCountClass CycleCountClassItem
        {
            get { return CMSession.Controller["_cycleCountClassItem"] as CycleCountClass; }
            set { CMSession.Controller["_cycleCountClassItem"] = value; }
        }

        #endregion

        #region Helper Actions

        /// <summary>
        /// The all-cribs flag is passed to the view as a string through TempData, so the page can
        /// show the toggle state on first load.
        /// </summary>
        [CheckPermission, LicenseSecurity]
        public ActionResult CycleCounting()
        {
            TempData["flagCycleCountAllCribs"] = _allCribs.ToString();
            return View();
        }

        /// <summary>
        /// This action lists the cribs of the current site with an empty filter. It reads nothing
        /// from session and writes nothing to it.
        /// </summary>
        public ActionResult _CribGrid()
        {
            ViewBag.ModelType = typeof(Crib);
            IList<Crib> datasource = (IList<Crib>)ValviVik.CribMaster.BOL.Managers.SiteFilterManager
                .GetList(typeof(Crib), ((ISiteIDContext)this.ControllerContext.Controller).GetSiteID(), string.Empty, "Crib");;
            return PartialView(datasource);
        }

        /// <summary>
        /// The literal text "null" is treated like an empty crib. The crib is looked up by key and
        /// its CribMember value filters the list. If the crib does not resolve, the list stays
        /// empty and the unfiltered overload is used. Unlike the POST overload, this action does
        /// not change SelectedCrib.
        /// </summary>
        public ActionResult _ItemInventoryList(string crib)
        {
            if (!_allCribs)
            {
                List<int> cribs = new List<int>();
                if (!string.IsNullOrEmpty(crib) && crib != "null")
                {
                    var cr = Csla.WORMapper.WORMapperBusinessBase<Crib>.Get(Convert.ToInt32(crib));
                    if (cr != null)
                    {
                        cribs.Add(cr.CribMember);
                    }
                }
                this.itemInventoryBindingSource.DataSource = ItemInventoryDataSource(cribs);
            }
            else this.itemInventoryBindingSource.DataSource = ItemInventoryDataSource();
            return PartialView(this.itemInventoryBindingSource.DataSource);
        }

        /// <summary>
        /// This action saves the count on a freshly loaded item, then copies the same value onto
        /// the matching row in the cached session list. Later actions that read that list then see
        /// the new count without reloading it. An empty value stores a null count. A non-numeric
        /// value throws in Convert.ToInt32 and is reported as the message.
        /// </summary>
        public ActionResult UpdateBinCount(string key, string field, string value)
        {
            string error = null;
            string empnumber = null;
            string dateCounted = null;
            ItemInventory item = Csla.WORMapper.WORMapperBusinessBase<ItemInventory>.Get(key);
            try
            {
                item.BinCount = !string.IsNullOrEmpty(value) ? Convert.ToInt32(value) : default(int?);
                item.Save();
                IList<ItemInventory> datasource = this.itemInventoryBindingSource.DataSource as IList<ItemInventory>;
                ItemInventory itemDs = datasource.FirstOrDefault(x => x.CribBin == key);
                if (itemDs != null)
                {
                    itemDs.BinCount = !string.IsNullOrEmpty(value) ? Convert.ToInt32(value) : default(int?);
                }
                // The employee and count date come back from the saved item so the grid can show
                // them. A null DateCounted turns into an empty string and then into null.
                empnumber = string.IsNullOrEmpty(item.EmployeeNumber) ? null : item.EmployeeNumber;
                dateCounted = string.IsNullOrEmpty(item.DateCounted.ToString()) ? null : string.Format("{0}", Convert.ToDateTime(item.DateCounted).ToShortDateString());
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            // Broken rules are returned even when the save succeeds, so the client can show
            // warnings next to a successful save.
            return Json(new
            {
                success = string.IsNullOrEmpty(error),
                message = error,
                brokenRules = item.BrokenRulesCollection,
                empnumber = empnumber,
                datecounted = dateCounted
            });
        }

        /// <summary>
        /// This action reads only the cached list and never queries the store. Without a list or a
        /// matching key it returns slinked 0 and showind false. showind is true only when a count
        /// has been entered and it differs from ExpectedCount.
        /// </summary>
        public ActionResult IsSerialized(string id)
        {
            int slinked = 0;
            bool showind = false;
            IList<ItemInventory> itemds = this.itemInventoryBindingSource.DataSource as IList<ItemInventory>;
            if (itemds != null)
            {
                ItemInventory item = itemds.FirstOrDefault(x => x.CribBin == id);
                if (item != null)
                {
                    slinked = item.Serialized == null ? 0 : (int)item.Serialized;
                    showind = item.BinCount != null && item.BinCount != item.ExpectedCount ? true : false;
                }
            }
            return Json(new
            {
                slinked = slinked,
                showind = showind
            }
            );
        }

        /// <summary>
        /// For "markverified", BinCountValidator checks every listed row. Any rows it returns are
        /// sent back as bins so the client can act on them, and otherwise a plain success is
        /// returned. For "removeall", each listed row is deleted by key in the store, but the
        /// cached list itself is left as it was until the next reload.
        /// </summary>
        [HttpPost]
        public ActionResult InventoryItemClick(string cmd)
        {
            if (!string.IsNullOrEmpty(cmd))
            {
                IList<ItemInventory> datasource = this.itemInventoryBindingSource.DataSource as IList<ItemInventory>;
                if (cmd.Equals("markverified", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (datasource != null)
                    {
                        List<BinQuantityChangerArgs> argsList = BinCountValidator.ValidateBinCounts(datasource);
                        if (argsList.Count > 0)
                        {
                            string[] bins = argsList.Select(l => l.CribBin).ToArray();
                            return Json(new { success = "true", bins = bins });
                        }
                    }
                }
                else if (cmd.Equals("removeall", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The count is taken once before the loop, and a missing list gives 0
                    // iterations.
                    int count = datasource == null ? 0 : datasource.Count;
                    if (datasource != null)
                    {
                        for (int j = 0; j < count; j++)
                        {
                            Csla.WORMapper.WORMapperBusinessBase<ItemInventory>.DeleteByKey(datasource[j].CribBin);
                        }
                    }
                }
            }
            return Json(new { success = "true" });
        }

        /// <summary>
        /// This action simulates a long job. It steps the shared progress value through 0, 10, …,
        /// 90, with i=3 giving 3/10*100 = 30, sleeps 500 ms per step for about five seconds in all,
        /// then resets the value to 0 before returning.
        /// </summary>
        [HttpPost]
        public JsonResult Start()
        {
            int MaxProgress = 10;
            for (int i = 0; i < MaxProgress; i++)
            {
                progress = Convert.ToInt32(Convert.ToDouble(i) / Convert.ToDouble(MaxProgress) * 100);
                System.Threading.Thread.Sleep(500);
            }
            var resVal = new { Result = "ok" };
            progress = 0;
            return Json(resVal);
        }

        /// <summary>
        /// Used to get ajax progress of an operation.
        /// </summary>
        /// <returns>Json object.</returns>
        [HttpPost]
        public JsonResult Progress()
        {
            // The action returns whatever value Start last wrote. When no job is running, that
            // value is 0.
            var resVal = new { Result = progress };
            return Json(resVal);
        }

        /// <summary>
        /// The command runs first, and then the list is always reloaded, so "forcereload" and every
        /// other path end with fresh data. "allcribs" flips the session toggle, "autoschedule"
        /// schedules all cribs, and "remove" deletes one row by key. An unknown or empty cmd only
        /// reloads.
        /// </summary>
        [HttpPost]
        public ActionResult _ItemInventoryList(string cmd, string crib, string key)
        {
            IList<ItemInventory> datasource = this.itemInventoryBindingSource.DataSource as IList<ItemInventory>;
            if (!string.IsNullOrEmpty(cmd))
            {
                if (cmd.Equals("allcribs", StringComparison.CurrentCultureIgnoreCase))
                {
                    _allCribs = !_allCribs;
                    TempData["flagCycleCountAllCribs"] = _allCribs;
                }
                else if (cmd.Equals("autoschedule", StringComparison.CurrentCultureIgnoreCase))
                {
                    ValviVik.CribMaster.BOL.Managers.BinScheduler.AutoScheduleAllCribs(true);
                }
                else if (cmd.Equals("remove", StringComparison.CurrentCultureIgnoreCase))
                {
                    ItemInventory deletingitem = Csla.WORMapper.WORMapperBusinessBase<ItemInventory>.Get(key);
                    if (deletingitem != null)
                    {
                        // Delete only marks the object for deletion. The Save call that follows is
                        // what removes it from the store.
                        deletingitem.Delete();
                        deletingitem.Save();
                    }
                }
                else if (cmd.Equals("forcereload", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.itemInventoryBindingSource.DataSource = null;
                }
            }
            RefreshItemInventory(crib);
            // ShowIndicator is called on every row before its broken rules are read. Each rule
            // adds two errors under "spin" plus the bin key, first the description and then the
            // severity name, so the view can read both for the same cell.
            foreach (ItemInventory item in this.itemInventoryBindingSource.DataSource as System.Collections.IList)
            {
                item.ShowIndicator();
                if (item.BrokenRulesCollection.Count > 0)
                {
                    foreach (Csla.Validation.BrokenRule brokenRule in item.BrokenRulesCollection)
                    {
                        ModelState.AddModelError("spin" + item.CribBin, brokenRule.Description);
                        ModelState.AddModelError("spin" + item.CribBin, brokenRule.Severity.ToString());
                    }
                }
            }
            return PartialView(itemInventoryBindingSource.DataSource);
        }

        /// <summary>
        /// A usable crib argument replaces SelectedCrib in session. Otherwise the previous crib, or
        /// 1 by default, is reloaded. In all-cribs mode the crib argument is ignored and
        /// SelectedCrib is left unchanged.
        /// </summary>
        private void RefreshItemInventory(string crib)
        {
            if (!_allCribs)
            {
                if (!string.IsNullOrEmpty(crib) && crib != "null") SelectedCrib = Convert.ToInt32(crib);
                List<int> cribs = new List<int>();
                cribs.Add(SelectedCrib);
                itemInventoryBindingSource.DataSource = ItemInventoryDataSource(cribs);
            }
            else
            {
                itemInventoryBindingSource.DataSource = ItemInventoryDataSource();
            }
        }

        /// <summary>
        /// With an Id, the matching row's STATION becomes current. If its BinCount and BinQuantity
        /// are both set and differ, an args entry and ViewBag.NewQty carry the counted value as the
        /// new quantity. Without an Id, the first listed row's station is used. The changer is then
        /// taken from that station, created only if it has none.
        /// </summary>
        public ActionResult BinQtyChanger(string Id, string selectedKeys)
        {
            IList<ItemInventory> datasource = this.itemInventoryBindingSource.DataSource as IList<ItemInventory>;
            if (!string.IsNullOrEmpty(Id))
            {
                argsList = new List<BinQuantityChangerArgs>();
                ItemInventory item = datasource.FirstOrDefault(x => x.CribBin == Id);
                if (item != null) this.STATIONBindingSource.Current = Csla.WORMapper.WORMapperBusinessBase<STATION>.Get(item.CribBin);
                if (item != null && item.BinCount != null && item.BinQuantity != null && item.BinCount.Value != item.BinQuantity.Value)
                {
                    BinQuantityChangerArgs args = new BinQuantityChangerArgs(item.CribBin, item.BinCount.Value, true);
                    argsList.Add(args);
                    ViewBag.NewQty = item.BinCount.Value;
                }
            }
            else if (datasource.Count > 0)
            {
                this.STATIONBindingSource.Current = Csla.WORMapper.WORMapperBusinessBase<STATION>.Get(datasource[0].CribBin);
            }
            BinQuantityChanger changer = GetSelectedBinQtyChger();
            // initialize errors
            if (changer != null) {
                ModelState.Clear();
                foreach (Csla.Validation.BrokenRule rule in changer.BrokenRulesCollection) ModelState.AddModelError(rule.Property, rule.Description);
            }
            return PartialView("_BinQtyChanger", changer);
        }

        [HttpPost, ValidateInput(false)]
        public ActionResult YesBinQtyChngr(
            string AdjustmentAmount,
            string Comment,
            string BinQtyConsignmentOption,
            string IncludeAdjustment,
            string LotNumber,
            string NewBinQuantity,
            string ReasonCode,
            string UnitCost,
            string UpdateLastCount,
            string SelectedKeys, string PopUpAction)
        {
            StringBuilder errorInfo = new StringBuilder();
            ValviVik.CribMaster.Data.CMExecutionStatus status = null;
            try
            {
                // SelectedKeys is a comma-separated list of bin keys. For example, "A,B" gives two
                // keys.
                List<string> keys = SelectedKeys.Split(',').ToList();
                // The whole Request.Params collection is passed on, so the posted form fields
                // reach the manager by name, and the method's own string parameters are not read
                // here.
                status = ValviVik.CribMaster.BOL.Managers.BinQuantityChanger.YesChangeBinQtyCommand(keys, SiteHelper.GetCurrent(), Request.Params, true);
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when one exists, and the outer
                // message is used otherwise.
                if (ex.InnerException != null)
                    errorInfo.Append(ex.InnerException.Message);
                else
                    errorInfo.Append(ex.Message);
            }
            // Success needs no exception, a non-null status and a CompletionStatus of exactly "9".
            // When status is null, result falls back to 0 and brokenrules to an empty string.
            return Json(new { success = errorInfo.Length == 0 && status != null && status.CompletionStatus == "9",
                result = status == null ? 0 : status.Result,
                brokenrules = status == null ? string.Empty : status.BrokenRules,
                message = errorInfo.ToString()
            });
        }

        /// <summary>
        /// This empty hook is called once per newly created changer, before the changer is attached
        /// to the station.
        /// </summary>
        protected virtual void OnCreateObject(BinQuantityChanger newObject) { }

        /// <summary>
        /// Anything that is not an IList is ignored. An empty list makes RemoveAt(0) throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        void RemoveFirstListItem(object listObject)
        {
            IList list = listObject as IList;
            if (list != null) list.RemoveAt(0);
        }

        /// <summary>
        /// An empty Id renders the scheduler partial view with a null model. Otherwise the crib's
        /// scheduler is fetched or rebuilt through GetSelectedBinScheduler.
        /// </summary>
        public ActionResult BinScheduler(string Id)
        {
            BinScheduler bs = null;
            if (!string.IsNullOrEmpty(Id))
            {
                if (bs == null) bs = GetSelectedBinScheduler(Id);
            }
            return PartialView("_BinScheduler", bs);
        }

        /// <summary>
        /// Class is an index into StatisticsObjects. For example, "2" selects the third entry, and
        /// an index out of range throws. After selecting it, the scheduler's counters are returned
        /// so the client can redraw them.
        /// </summary>
        public ActionResult ClassificationChanged(string Id, string Class)
        {
            BinScheduler bs = null;
            if (!string.IsNullOrEmpty(Id))
            {
                bs = GetSelectedBinScheduler(Id);
                int ind = Convert.ToInt32(Class);
                bs.SelectedObject = bs.StatisticsObjects[ind];
            }
            return Json(new
            {
                success = bs.IsValid,
                cribno = bs.CribNumber,
                totalbins = bs.TotalBins,
                countedbins = bs.CountedBins,
                schedbins = bs.SchedBins,
                remainbins = bs.RemainBins,
                remaincycles = bs.RemainCycles,
                binstosched = bs.BinsToSched
            }
            );
        }

        /// <summary>
        /// Each command reuses or rebuilds the cached scheduler for CribNumber first.
        /// </summary>
        [HttpPost, ValidateInput(false)]
        public ActionResult BinSchedulerClick(
            string cmd,
            string confirmcmd,
            string Classification,
            string CribNumber,
            string TotalBins,
            string CountedBins,
            string SchedBins,
            string RemainBins,
            string RemainCycles,
            string BinsToSched
            )
        {
            StringBuilder errorInfo = new StringBuilder();
            BinScheduler bs = GetSelectedBinScheduler(CribNumber);
            if (!string.IsNullOrEmpty(cmd))
            {
                // "Ok" copies all six posted counters onto the scheduler. The scheduler is saved
                // only when ExceptionHelper reports no error, and otherwise the first error text
                // is returned in message.
                if (cmd.Equals("Ok", StringComparison.CurrentCultureIgnoreCase))
                {
                    bs.TotalBins = Convert.ToInt32(TotalBins);
                    bs.CountedBins = Convert.ToInt32(CountedBins);
                    bs.SchedBins = Convert.ToInt32(SchedBins);
                    bs.RemainBins = Convert.ToInt32(RemainBins);
                    bs.RemainCycles = Convert.ToInt32(RemainCycles);
                    bs.BinsToSched = Convert.ToInt32(BinsToSched);
                    string error = null;
                    if (ExceptionHelper.GetFirstError(bs, ref error))
                        errorInfo.Append(error);
                    else
                        bs.Save();
                }
                else if (cmd.Equals("ScheduleAll", StringComparison.CurrentCultureIgnoreCase))
                {
                    // This is a two-step confirmation. The first post has no confirmcmd and
                    // returns showmessage so the client can ask the user. The second post carries
                    // the answer: "yes" saves with CountBins.All, and any other answer saves with
                    // CountBins.Unscheduled.
                    if (confirmcmd != null)
                    {
                        // Schedule All schedules the crib's bins whatever count was typed for Ok.
                        bs = ValviVik.CribMaster.BOL.Managers.BinScheduler.Create(bs.CribNumber, false);
                        if (confirmcmd.Equals("yes", StringComparison.CurrentCultureIgnoreCase))
                        {
                            BinScheduler.CountBins Cnt = ValviVik.CribMaster.BOL.Managers.BinScheduler.CountBins.All;
                            bs.ApplyEdit();
                            bs = bs.Save(Cnt);
                        }
                        else
                        {
                            BinScheduler.CountBins Cnt = ValviVik.CribMaster.BOL.Managers.BinScheduler.CountBins.Unscheduled;
                            bs.ApplyEdit();
                            bs = bs.Save(Cnt);
                        }
                        return Json(new { success = "true" });
                    }
                    return Json(new { showmessage = "true" });
                }
                else if (cmd.Equals("Reset", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Dates are reset only on an explicit "yes". Any other answer, including a
                    // missing one, returns showresetmessage again.
                    if (confirmcmd != null && confirmcmd.Equals("yes", StringComparison.CurrentCultureIgnoreCase))
                    {
                        InventoryManager.ResetDate(bs.CribNumber);
                        return Json(new { success = "true", });
                    }
                    return Json(new { showresetmessage = "true" });
                }
            }
            return Json(new { success = errorInfo.Length == 0, message = errorInfo.ToString() });
        }
        #endregion

        #region CycleCountingConfig

        /// <summary>
        /// Prepares the List View for the User Interface.
        /// </summary>
        /// <returns>View result object.</returns>
        [CheckPermission, LicenseSecurity]
        public ActionResult CycleCountingConfig()
        {
            // populate the list object source
            cycleCountSettingBindingSource.DataSource = CycleCountSettings.GetList("Crib = 0");
            // set current item
            cycleCountSettingBindingSource.Current = ((CycleCountSettingsList)cycleCountSettingBindingSource.DataSource)[0];
            // initialize errors
            ModelState.Clear();
            // Index 0 of the loaded list becomes current, so at least one settings row must exist
            // for crib 0. ModelState then receives only that row's rules.
            foreach (Csla.Validation.BrokenRule rule in cycleCountSettingBindingSource.Current.BrokenRulesCollection) ModelState.AddModelError(rule.Property, rule.Description);
            return View(cycleCountSettingBindingSource.Current);
        }

        /// <summary>
        /// Used to initiate the save and validation process.
        /// </summary>
        /// <param name="pageId">Id of the current Web Page.</param>
        /// <returns>Json object that contains a boolean result and a error summary of all the business rules validation error.</returns>
        [HttpPost, ValidateInput(false)]
        public JsonResult Save(string pageId)
        {
            // The list is saved only when it is valid. After a save it is reloaded from the store
            // so that it reflects the persisted state. An invalid list is kept unsaved in session
            // so its errors can be reported.
            if (((CycleCountSettingsList)cycleCountSettingBindingSource.DataSource).IsValid)
            {
                ((CycleCountSettingsList)cycleCountSettingBindingSource.DataSource).Save();
                cycleCountSettingBindingSource.DataSource = null;
                cycleCountSettingBindingSource.DataSource = CycleCountSettings.GetList("Crib = 0");
            }
            List<BrokenRule> brokenRules = new List<BrokenRule>();
            // Broken objects are gathered with RuleSeverity.Warning, and their rules are sorted by
            // property and then by descending severity for the client's error summary.
            foreach (Csla.Core.BusinessBase bsObj in Csla.WORMapper.Validation.BrokenObjectsCollection.Create((CycleCountSettingsList)cycleCountSettingBindingSource.DataSource, Csla.Validation.RuleSeverity.Warning))
            {
                foreach (BrokenRule rule in bsObj.BrokenRulesCollection) brokenRules.Add(rule);
            }
            brokenRules = brokenRules.OrderBy(q => q.Property).ThenByDescending(q => q.Severity).ToList();
            // The cached scheduler is dropped so that the next BScheduler read rebuilds it from
            // the saved settings.
            BScheduler = null;
            return Json(new
            {
                success = ((CycleCountSettingsList)cycleCountSettingBindingSource.DataSource).IsValid,
                brokenrules = brokenRules
            });
        }

        /// <summary>
        /// Prepare the partial view for Insert and / or Update.
        /// </summary>
        /// <returns>Partial view result object.</returns>
        public ActionResult _CycleCountingAuditHistory()
        {
            // This partial view shows the current settings row as loaded by CycleCountingConfig or
            // chosen by _ScheduleCriteria. It does not load anything itself.
            return PartialView(cycleCountSettingBindingSource.Current);
        }

        /// <summary>
        /// Prepare the partial view for drop down list.
        /// </summary>
        /// <returns>Partial view result object.</returns>
        public ActionResult _CBCycleCountClassNoCallback()
        {
            // The list is loaded here only when the session has none, so this partial view also
            // works when the config page has not loaded the list first.
            if (cycleCountSettingBindingSource.DataSource == null)
                cycleCountSettingBindingSource.DataSource = CycleCountSettings.GetList("Crib = 0");
            if (cycleCountSettingBindingSource.Current != null)
                ViewData["CycleCountClassNo"] = cycleCountSettingBindingSource.Current.CycleCountClassNo;
            return PartialView("_CBCycleCountClassNoCallback", cycleCountSettingBindingSource.DataSource);
        }

        /// <summary>
        /// Prepare the partial view for Insert and / or Update.
        /// </summary>
        /// <returns>Partial view result object.</returns>
        public ActionResult _ScheduleCriteria(string CycleCountClassNo)
        {
            // determine active state
            if (!string.IsNullOrEmpty(CycleCountClassNo))
            {
                // The setting whose class number matches becomes current, and its class object
                // becomes ActiveObject. No match leaves Current null, and the next line then
                // fails.
                cycleCountSettingBindingSource.Current = ((CycleCountSettingsList)cycleCountSettingBindingSource.DataSource).Where(q => q.CycleCountClassNo == Convert.ToInt32(CycleCountClassNo)).FirstOrDefault();
                this.ActiveObject = cycleCountSettingBindingSource.Current.CycleCountClassObject;
                // set errors
                ModelState.Clear();
                foreach (Csla.Validation.BrokenRule rule in cycleCountSettingBindingSource.Current.BrokenRulesCollection) ModelState.AddModelError(rule.Property, rule.Description);
            }
            return PartialView("_ScheduleCriteria", cycleCountSettingBindingSource.Current);
        }

        /// <summary>
        /// "add" creates a new setting and class. "edit" loads the class of the matching setting.
        /// Any other command, or none, renders whatever class is already stored in session.
        /// </summary>
        public ActionResult _CycleClassEditor(string CycleClassNo, string cmd)
        {
            // determine active state
            if (!string.IsNullOrEmpty(cmd))
            {
                if (cmd.Equals("add", StringComparison.CurrentCultureIgnoreCase))
                {
                    CycleCountClassItem = AddCycleCountSetting();
                }
                else if (cmd.Equals("edit", StringComparison.CurrentCultureIgnoreCase))
                {
                    CycleCountSettings item = ((CycleCountSettingsList)cycleCountSettingBindingSource.DataSource).Where(q => q.CycleCountClassNo == Convert.ToInt32(CycleClassNo)).FirstOrDefault();
                    if (item != null) CycleCountClassItem = item.CycleCountClassObject;
                }
            }
            return PartialView("_CycleClassEditor", CycleCountClassItem);
        }

        /// <summary>
        /// This holds the settings number of the most recently added row. As an instance field it
        /// is not kept in session.
        /// </summary>
        private int _newSettingsNo = 0;

        /// <summary>
        /// A new settings row is cloned from the current one with CloneForCreate(false), added to
        /// the session list and given a new class object. That class is stored in session so that
        /// the editor and the POST handlers can reach it. Current must be non-null.
        /// </summary>
        private CycleCountClass AddCycleCountSetting()
        {
            CycleCountSettings cycleCountItem = cycleCountSettingBindingSource.Current.CloneForCreate(false);
            ((CycleCountSettingsList)cycleCountSettingBindingSource.DataSource).Add(cycleCountItem);

            cycleCountItem.CycleCountClassObject = CycleCountClass.Create();

            _newSettingsNo = cycleCountItem.CycleCountSettingsNo;
            CycleCountClassItem = cycleCountItem.CycleCountClassObject;
            return cycleCountItem.CycleCountClassObject;
        }


        [HttpPost, ValidateInput(false)]
        public ActionResult AddCycleCountSetting(
            string CycleCountClassID,
            string Desc,
            string Comments,
            string Cmd)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // Cancel goes to RemoveCycleCountSetting with this class's number. There a new,
                // invalid row is dropped from the list without a "delete" command.
                if (Cmd == "cancel") {
					int itm = CycleCountClassItem.CycleCountClassNo;
					return RemoveCycleCountSetting(itm.ToString());
				}
                // The edits are bracketed by BeginEdit and ApplyEdit. The class ID is changed only
                // when one is sent, while Desc and Comments always overwrite, even with null.
                CycleCountClassItem.BeginEdit();
                if (!string.IsNullOrEmpty(CycleCountClassID)) CycleCountClassItem.CycleCountClassID = CycleCountClassID;
                CycleCountClassItem.Description = Desc;
                CycleCountClassItem.Comments = Comments;
                CycleCountClassItem.ApplyEdit();
            }
            catch (Exception ex)
            {
                // Appending the exception object writes its full ToString text, including type and
                // stack trace, not only the message.
                sb.Append(ex);
            }
            return Json(new
            {
                success = sb.Length == 0 && CycleCountClassItem.IsValid,
                cmd = Cmd,
                message = sb.ToString(),
                brokenrules = CycleCountClassItem == null ? null : CycleCountClassItem.BrokenRulesCollection.ToList()
            });
        }

        [HttpPost, ValidateInput(false)]
        public ActionResult RemoveCycleCountSetting(string CycleClassNo)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // The setting whose class number matches becomes current, even when nothing ends
                // up being removed.
                cycleCountSettingBindingSource.Current = ((CycleCountSettingsList)cycleCountSettingBindingSource.DataSource).Where(x => x.CycleCountClassNo == Convert.ToInt32(CycleClassNo)).FirstOrDefault();
                CycleCountSettings item = cycleCountSettingBindingSource.Current;
                if (item != null && item.CycleCountClassObject != null)
                {
                    // A row is removed either on an explicit "delete" command in the request
                    // parameters or when it is new and still invalid, as on cancel. A class with a
                    // positive number is also loaded and deleted from the store. Afterwards the
                    // first remaining row, or null, becomes current.
                    if (Request.Params["cmd"] == "delete" || (item.IsNew && !item.IsValid))
                    {
                        ((CycleCountSettingsList)cycleCountSettingBindingSource.DataSource).Remove(item);
                        if (item.CycleCountClassNo > 0)
                        {
                            CycleCountClass i = CycleCountClass.Get(item.CycleCountClassNo);
                            i.Delete();
                            i.Save();
                        }
                        cycleCountSettingBindingSource.Current = ((CycleCountSettingsList)cycleCountSettingBindingSource.DataSource).FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append(ex);
            }

            return Json(new { success = sb.Length == 0, message = sb.ToString() });
        }

        /// <summary>
        /// Each known property name is converted and assigned inside a BeginEdit/ApplyEdit pair.
        /// For checkbox options, "true" in any letter case stores 1 and any other text stores 0. An
        /// unknown name changes nothing but still applies the edit. The start and end dates are
        /// returned so the client can refresh dates that follow from the change. Success requires
        /// no exception and no broken rules of any severity.
        /// </summary>
        public override JsonResult UpdateField(string propertyname, string value)
        {
            string error = null;
            string sdate = null;
            string edate = null;
            DevExpress.XtraEditors.DXErrorProvider.ErrorInfo errinfo = new DevExpress.XtraEditors.DXErrorProvider.ErrorInfo();
            CycleCountSettings settings = null;
            try
            {
                settings = cycleCountSettingBindingSource.Current;
                if (settings != null)
                {
                    settings.BeginEdit();
                    if (propertyname.Equals("AutoCountSerialIDBinOption", StringComparison.CurrentCultureIgnoreCase))
                        settings.AutoCountSerialIDBinOption = (Byte)((bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase)) ? 1 : 0);
                    else if (propertyname.Equals("AutoScheduleOption", StringComparison.CurrentCultureIgnoreCase))
                        settings.AutoScheduleOption = (Byte)((bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase)) ? 1 : 0);
                    else if (propertyname.Equals("AutoUpdateSerialIDOption", StringComparison.CurrentCultureIgnoreCase))
                        settings.AutoUpdateSerialIDOption = (Byte)((bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase)) ? 1 : 0);
                    else if (propertyname.Equals("ExpectedAccuracy", StringComparison.CurrentCultureIgnoreCase))
                        settings.ExpectedAccuracy = Convert.ToByte(value);
                    else if (propertyname.Equals("CycleDuration", StringComparison.CurrentCultureIgnoreCase))
                        settings.CycleDuration = Convert.ToInt32(value);
                    else if (propertyname.Equals("BinSequenceOption", StringComparison.CurrentCultureIgnoreCase))
                        settings.BinSequenceOption = Convert.ToByte(value);
                    else if (propertyname.Equals("CycleDuration", StringComparison.CurrentCultureIgnoreCase))
                        settings.CycleDuration = Convert.ToInt32(value);
                    else if (propertyname.Equals("CycleEndDate", StringComparison.CurrentCultureIgnoreCase))
                        settings.CycleEndDate = Convert.ToDateTime(value);
                    else if (propertyname.Equals("CycleEndDay", StringComparison.CurrentCultureIgnoreCase))
                        settings.CycleEndDay = Convert.ToByte(value);
                    else if (propertyname.Equals("HideExpectedCountOption", StringComparison.CurrentCultureIgnoreCase))
                        settings.HideExpectedCountOption = (Byte)((bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase)) ? 1 : 0);
                    else if (propertyname.Equals("OverrideStartDate", StringComparison.CurrentCultureIgnoreCase))
                        settings.OverrideStartDate = (bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase));
                    else if (propertyname.Equals("OvrCycleStartDate", StringComparison.CurrentCultureIgnoreCase))
                        settings.OvrCycleStartDate = Convert.ToDateTime(value);
                    else if (propertyname.Equals("StartDate", StringComparison.CurrentCultureIgnoreCase))
                        settings.StartDate = Convert.ToDateTime(value);
                    else if (propertyname.Equals("SubCycleType", StringComparison.CurrentCultureIgnoreCase))
                        settings.SubCycleType = Convert.ToByte(value);
                    settings.ApplyEdit();
                    sdate = settings.StartDate.ToString();
                    edate = settings.CycleEndDate.ToString();
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            return Json(new
            {
                success = string.IsNullOrEmpty(error) && settings != null && settings.BrokenRulesCollection.Count == 0,
                message = error,
                brokenrules = settings == null ? null : settings.BrokenRulesCollection,
                sdate = sdate,
                edate = edate
            }
            );
        }
        #endregion

        #region ISiteIDContext Members

        /// <summary>
        /// The site ID is read from ContextHelper.SelectedSiteID and used in every
        /// SiteFilterManager query on this controller.
        /// </summary>
        string ISiteIDContext.GetSiteID()
        {
            return ValviVik.CribMaster.BOL.ContextHelper.SelectedSiteID;
        }

        #endregion
        #endregion
        /// <summary>
        /// BinQtyChanger replaces this list on each call that has an Id, and it then holds at most
        /// one entry.
        /// </summary>
        private List<BinQuantityChangerArgs> argsList = null;

        /// <summary>
        /// The constructor is parameterless and sets no state. All working data comes from session
        /// or from the request.
        /// </summary>
        public CycleCountingController()
        {
        }
    }
}
