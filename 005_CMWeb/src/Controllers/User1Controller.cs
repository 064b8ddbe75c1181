/*
 * Binds UserController to the User1 record type; GetSiteID passes through the base controller's
 * selected site.
 */
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace CMWeb.Controllers
{
    public class User1Controller : UserController<User1Controller, User1>, ISiteIDContext
    {
        public string GetSiteID()
        {
            return base.GetSiteID();
        }
    }
}
