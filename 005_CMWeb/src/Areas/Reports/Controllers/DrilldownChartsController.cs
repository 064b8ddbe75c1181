/*
 * Supplies the picker partials that attach to report grids: employees limited to the signed-in
 * user's sites, item types, bin types, item classes, site IDs and transaction types. Most actions
 * fetch a name-value list and pass it straight to a partial view. Employee builds a site filter
 * from the current employee's site profiles. ItemClass puts a no-group entry at the top of its
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

using PrireZa.Web.Base.UI.Controllers;

using Csla;
using Csla.WORMapper;

using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.NameValueLists;

namespace CMWeb.Areas.Reports.Controllers
{
    /// <summary>
    ///     Defines Ranger/Drilldown components, which are attached to a grid
    /// </summary>
    public class DrilldownChartsController : BaseController
     {
        /// <summary>
        /// Starts as null; ItemType copies it into TempData under ItemTypes.
        /// </summary>
        protected internal static object _itemTypes = null;

        /// <summary>
        /// The members take the values 0 through 3 in declaration order.
        /// </summary>
        public enum GridTotals
        {
            NT = 0,
            GT,
            CT,
            RT,
        }   // End enum GridTotals

        /// <summary>
        /// Delivers the employee component
        /// </summary>
        public ActionResult Employee()
        {
            EMPLOYEE emp = EMPLOYEE.Get(UserID);
            string siteid = emp.EmployeeSiteID;
            IList sites = emp.GetSiteProfileList() as IList;
            IList<SiteProfile> siteprofile = sites as IList<SiteProfile>;

            // With two profiles whose site IDs are S1 and S2, the loop writes S1,S2, and the
            // trailing comma is then removed. Wrapping the result gives EMPLOYEESITEID IN (S1,S2).
            SQLFilterBuilder filter = new SQLFilterBuilder();

            // More than one profile produces an IN list, and exactly one produces an equality test
            // on that site. With no profiles, the value after the equals sign is left empty.
            if (siteprofile.Count > 1)
            {
                foreach (SiteProfile row in siteprofile)
                    filter.AppendFormat("{0},", row.SiteID);

                filter.Remove((filter.Length - 1), 1);

                filter.Insert(0, "EMPLOYEESITEID IN (");

                filter.Append(")");
            }
            else
                filter.AppendFormat("EMPLOYEESITEID={0}", siteprofile.Count == 0 ? string.Empty : siteprofile[0].SiteID);
            
            // The built filter text goes straight into the employee lookup list, with Name passed
            // alongside it.
            return PartialView("_Employee", ObjectListFactory.GetLookupList(typeof(EMPLOYEE), filter.ToString(), "Name"));
        }

        public ActionResult ItemType()
        {
            TempData["ItemTypes"] = _itemTypes;
            
            IList list = WORMapperNameValueListBase<short, string, ItemType, ItemTypeList>.GetList();

            return PartialView("_ItemType", list);
        }

        public ActionResult BinType()
        {
            IList list = WORMapperNameValueListBase<int, string, SystemValue, BinTypeList>.GetList();

            return PartialView("_BinType", list);
        }

        public ActionResult ItemClass()
        {
            // RefreshList runs before GetList, so the list read next comes after the refresh.
            WORMapperNameValueListBase<string, ITEMCLASS, ITEMCLASS, ItemClassList>.RefreshList();
            
            List<NameValueListBase<string, ITEMCLASS>.NameValuePair> pair = new List<NameValueListBase<string, ITEMCLASS>.NameValuePair>();
            
            pair.AddRange(WORMapperNameValueListBase<string, ITEMCLASS, ITEMCLASS, ItemClassList>.GetList() as IEnumerable<NameValueListBase<string, ITEMCLASS>.NameValuePair>);
            
            // Inserting at index 0 places the (None) entry, an item class NGP described as No
            // Groups, ahead of every fetched class.
            pair.Insert(0, new NameValueListBase<string, ITEMCLASS>.NameValuePair("(None)", new ITEMCLASS(false) { ItemClass = "NGP", ItemClassDescription = "No Groups" }));
           
            return PartialView("_ItemClass", pair);
        }

        public ActionResult SiteIDGrid()
        {
            EMPLOYEE emp = EMPLOYEE.Get(UserID);
            string siteid = emp.EmployeeSiteID;
            IList sites = emp.GetSiteProfileList() as IList;
            IList<SiteProfile> siteprofile = sites as IList<SiteProfile>; ;

            // The partial receives the untyped site profile list, not the typed view of it.
            return PartialView("_SiteID", sites);
        }

        public ActionResult TransType()
        {
            IList list = WORMapperNameValueListBase<string, string, TransType, TransTypeList>.GetList();

            return PartialView("_TransType", list);
        }
    }   // End Class DrilldownChartsController
}
