/*
 * Runs two session-backed workflows: moving stock from a crib bin into pending rework through an
 * ItemToRework object, and returning pending rework to a bin through a PendingToBin object. Each
 * workflow starts with a GET action that creates its object and stores it in CMSession.Controller.
 * The later load, combo-box and save actions read that stored object and never create one, so the
 * starting action must run first. Results return as JSON carrying validity, CSLA broken rules and
 * any exception text.
 */
namespace CMWeb.Controllers
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Web.Mvc;
    using System.Text;
    using PrireZa.Web.Base.UI.Controllers;
    using PrireZa.Web.Base.UI.Attributes;
    using PrireZa.Web.Base.Session;

    using ValviVik.CribMaster.BOL.Managers.Rework;
    using ValviVik.CribMaster.BOL;
    using ValviVik.CribMaster.BOL.Managers;
    using ValviVik.CribMaster.Data;
    using ValviVik.CribMaster.Data.Util;

    using Csla;

    using PrireZa.Web.Base;

    #endregion

    public class BinReworkController : PropertyBasePageController<BinReworkController, STATION>, ISiteIDContext
    {
        /// <summary>
        /// Holds exception text for the current save call; each save action resets it so earlier
        /// errors are not carried over.
        /// </summary>
        StringBuilder status = null;

        /// <summary>
        /// Stored in CMSession.Controller under "ItemToRework", so the object lives across requests
        /// rather than on this controller instance.
        /// </summary>
        private ItemToRework _itemToRework
        {
            get
            {
                return CMSession.Controller["ItemToRework"] as ItemToRework;
            }
            set
            {
                CMSession.Controller["ItemToRework"] = value;
            }
        }

        [LicenseSecurity]
        public ActionResult BinToPendingRework(string Id)
        {
            // Replaces any object left from an earlier visit, so each opening of the page starts a
            // fresh transaction.
            _itemToRework = TransactionableObject<ItemToRework>.Create();

            STATION station = null;
            // The station is preselected only when Id is given and STATION.Get finds a match;
            // otherwise the new object keeps its defaults.
            if (!string.IsNullOrEmpty(Id))
            {
                station = STATION.Get(Id);
                if (station != null)
                    _itemToRework.StationObject = station;
            }

            ViewData.Model = _itemToRework;

            if (!_itemToRework.IsValid)
            {
                // Only Error-severity rules reach ModelState, so warnings and information rules do
                // not mark the form invalid on first load.
                foreach (Csla.Validation.BrokenRule br in _itemToRework.BrokenRulesCollection.Where(q => q.Severity == Csla.Validation.RuleSeverity.Error).ToList())
                    ModelState.AddModelError(br.Property, br.Description);
            }

            return View(_itemToRework);
        }

        [HttpPost]
        public JsonResult LoadReworkBins(string CribBin)
        {
            // An empty CribBin keeps the bin already set on the session object.
            if (!string.IsNullOrEmpty(CribBin))
                _itemToRework.CribBin = CribBin;

            var reworkBins = _itemToRework.GetAvailableReworkBins();
            if (reworkBins.Count > 0)
            {
                var idx = reworkBins.IndexOf(_itemToRework.StationObject);
                // IndexOf gives -1 when the current station is not in the list, so this clamps to
                // the first bin: with bins [A, B, C], station B gives 1 and selects B, while an
                // unlisted station gives -1 and selects A.
                if (idx <= 0)
                    idx = 0;

                _itemToRework.ReworkStation = reworkBins[idx];

            }
            // Calls GetAvailableReworkBins again and keeps the result in page-scoped session under
            // "ReworkBins".
            CMSession.Page["ReworkBins"] = _itemToRework.GetAvailableReworkBins();

            return Json(new
            {
                IsValid = _itemToRework.IsValid,
                BrokenRules = _itemToRework.BrokenRulesCollection,
                Item = _itemToRework.ItemNumberToRework,
                Desc = _itemToRework.ItemDescriptionToRework,
                QtyOriginal = _itemToRework.Quantity
            });
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult SaveBinToPendingRework(string CribBin, string Quantity, string ReworkCribBin)
        {
            status = new StringBuilder();
            try
            {
                _itemToRework.CribBin = CribBin;
                // A non-numeric Quantity throws here; the catch below puts the message into
                // status, and the later assignments are skipped.
                _itemToRework.Quantity = Convert.ToInt32(Quantity);
                _itemToRework.ReworkCribBin = ReworkCribBin;

                if (_itemToRework.IsValid)
                {
                    STATION.Refresh(_itemToRework.StationObject);
                    // Save returns the saved instance, which is written back so session holds the
                    // persisted object.
                    _itemToRework = _itemToRework.Save();
                }
            }
            catch (Exception ex)
            {
                status.Append(ex.Message);
            }

            return Json(new
            {
                IsValid = _itemToRework.IsValid && status.Length == 0,
                BrokenRules = _itemToRework.BrokenRulesCollection,
                Status = status.ToString()

            });
        }

        public ActionResult _ReworkCribBinComboBox(string cribbin)
        {
            if (!string.IsNullOrEmpty(cribbin))
            {
                // CribBin is set only when it differs from the current value.
                if (_itemToRework.CribBin != cribbin)
                    _itemToRework.CribBin = cribbin;
            }
            ViewData["ListReworkCribBin"] = _itemToRework.GetAvailableReworkBins();
            return PartialView();
        }

        #region ISiteIDContext Members

        public string GetSiteID()
        {
            return ContextHelper.SelectedSiteID;
        }

        #endregion

        private PendingToBin _pendingToBin
        {
            get
            {
                return CMSession.Controller["PendingToBin"] as PendingToBin;
            }
            set
            {
                CMSession.Controller["PendingToBin"] = value;
            }
        }

        /// <summary>
        /// Unlike BinToPendingRework, this entry point also carries CheckPermission.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult PendingReworkBackToBin(string CribBin)
        {
            _pendingToBin = PendingToBin.Create();
            if (!string.IsNullOrEmpty(CribBin))
                _pendingToBin.CribBin = CribBin;

            ViewData.Model = _pendingToBin;

            if (!_pendingToBin.IsValid)
            {
                // Here every broken rule is copied, whatever its severity, unlike the Error-only
                // filter in BinToPendingRework.
                foreach (Csla.Validation.BrokenRule br in _pendingToBin.BrokenRulesCollection)
                {
                    ModelState.AddModelError(br.Property, br.Description);
                }
            }

            return View(_pendingToBin);
        }

        [HttpPost]
        public JsonResult LoadPendingReworkBackToBins(string CribBin)
        {
            if (!string.IsNullOrEmpty(CribBin))
                _pendingToBin.CribBin = CribBin;

            string Item = _pendingToBin.ItemNumber;
            // A null PendingRework is sent to the client as 0.
            int? QtyReworkPending = _pendingToBin.PendingRework.HasValue == false ? 0 : _pendingToBin.PendingRework;
            int QtyToRework = _pendingToBin.Quantity;
            string ItemDesc = _pendingToBin.ItemDescription;

            return Json(new
            {
                IsValid = _pendingToBin.IsValid,
                BrokenRules = _pendingToBin.BrokenRulesCollection,
                Item = Item,
                Desc = ItemDesc,
                QtyOriginal = QtyToRework,
                QtyPendingRework = QtyReworkPending
            });
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult SavePendingReworkBackToBin(string CribBin, string Quantity)
        {
            status = new StringBuilder();
            try
            {
                _pendingToBin.CribBin = CribBin;
                _pendingToBin.Quantity = Convert.ToInt32(Quantity);
                if (_pendingToBin.IsValid)
                    _pendingToBin = _pendingToBin.Save();
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's full ToString text, stack trace included, over the
                // outer message, unlike SaveBinToPendingRework.
                status.Append(ex.InnerException != null ? ex.InnerException.ToString() : ex.Message);
            }

            return Json(new
            {
                IsValid = _pendingToBin.IsValid && status.Length == 0,
                BrokenRules = _pendingToBin.BrokenRulesCollection,
                Status = status.ToString()

            });
        }
    }
}
