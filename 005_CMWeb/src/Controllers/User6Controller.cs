/*
 * Binds UserController to the User6 record type; GetSiteID passes through the base controller's
 * selected site.
 */
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace CMWeb.Controllers
{
    public class User6Controller : UserController<User6Controller, User6>, ISiteIDContext
    {
        public string GetSiteID()
        {
            return base.GetSiteID();
        }
    }
}
