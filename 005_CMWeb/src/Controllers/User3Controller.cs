/*
 * Binds UserController to the User3 record type; GetSiteID passes through the base controller's
 * selected site.
 */
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace CMWeb.Controllers
{
    public class User3Controller : UserController<User3Controller, User3>, ISiteIDContext
    {
        public string GetSiteID()
        {
            return base.GetSiteID();
        }
    }
}
