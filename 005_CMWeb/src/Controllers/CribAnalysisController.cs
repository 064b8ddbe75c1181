/*
 * Provides JSON endpoints for the crib analysis view. It returns the bins of one crib with stock
 * limits and descriptions, the user's allowed sites, the cribs of a site, and the current site and
 * crib from ContextHelper. Those ContextHelper values are the ones ConfigController's
 * crib-switching methods set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Mvc;
using CMWeb.Models;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI.Controllers;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.ReferenceData;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using System.CodeDom.Compiler;

namespace CMWeb.Controllers
{
    public class CribAnalysisController : BaseController
    {
        public ActionResult Analysis()
        {
            return View();
        }

        public JsonResult GetBinsFromCrib(int crib)
        {
            try
            {
                // Convert.ToInt16 throws OverflowException for a crib number above 32767 or below
                // -32768, which falls into the catch below.
                var b = STATION.GetList("CRIB={0}", "", Convert.ToInt16(crib));

                // Fields with no source on the station record are sent as null. Min carries
                // EffectiveOrderPoint, and ItemDescriptionType is null when the station has no
                // InventoryItem.
                var list = b.Select(s => new BinAnalysisDto
                {
                    Bin = s.Bin,
                    CribBin = s.CribBin,
                    Item = s.Item,
                    Crib = s.Crib,
                    BoardId = null,
                    Channel = null,
                    Max = s.Maximum,
                    Min = s.EffectiveOrderPoint,
                    Critical = s.CriticalPoint,
                    CurrentWeight = null,
                    UnitWeight = s.UnitWeight,
                    BinQuantity = s.BinQuantity,
                    Percentage = null,
                    Comments = s.Comments,
                    ScaleError = null,
                    LedState = null,
                    Image = null,
                    ItemDescriptionType = s.InventoryItem?.ItemTypeDescription,
                    Description1 = s.Description1,
                    Description2 = s.Description2,
                    BinType = s.BinType
                }).ToList();

                // The JsonResult is built directly, so it keeps the default DenyGet behaviour,
                // unlike the other endpoints here, which pass AllowGet. A failure in the second
                // Crib.Get lookup is also caught below.
                return new JsonResult { Data = new { bins = list, cribType = Crib.Get(crib).CribType} };
            }
            catch (Exception)
            {
                // Any exception produces a serialized HttpResponseMessage object as the JSON body;
                // the error is not set as the response's HTTP status.
                return Json(new HttpResponseMessage(HttpStatusCode.BadRequest));
            }
        }

        [HttpGet]
        public JsonResult GetAllowedSites()
        {
            // Site IDs come from the session's allowed site profiles, converted to strings.
            var sites = SessionVariables.AllowedSiteProfileList.Select(s => s.SiteID.ToString()).ToList();

            return Json(sites, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public JsonResult GetCribsForSite(string id)
        {
            // Returns every crib whose SITEID equals id, as strings of their CribMember values.
            var cribs = Crib.GetList("SITEID={0}", "", id);

            List<string> cribsForSite = cribs.Select(s => s.CribMember.ToString()).ToList();

            return Json(cribsForSite, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public JsonResult GetDefaults()
        {
            var defaults = new DefaultsDto()
            {
                SiteId = ContextHelper.SiteID,
                CribId = ContextHelper.CurrentCrib.ToString()
            };

            return Json(defaults, JsonRequestBehavior.AllowGet);
        }
    }
}
