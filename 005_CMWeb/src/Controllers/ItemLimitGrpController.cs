/*
 * Adds no members; all behavior comes from the generic base controller, typed by itself and
 * ItemLimitGrp.
 */
using PrireZa.Web.Base.UI.Controllers;

namespace CMWeb.Controllers
{
    public class ItemLimitGrpController : PropertyBasePageController<ItemLimitGrpController, ValviVik.CribMaster.Data.ItemLimitGrp>
    {

    }
}
