/*
 * Binds UserController to the User2 record type; GetSiteID passes through the base controller's
 * selected site.
 */
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace CMWeb.Controllers
{
    public class User2Controller : UserController<User2Controller, User2>, ISiteIDContext
    {
        public string GetSiteID()
        {
            return base.GetSiteID();
        }
    }
}
