/*
 * Binds UserController to the User5 record type; GetSiteID passes through the base controller's
 * selected site.
 */
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;

namespace CMWeb.Controllers
{
    public class User5Controller : UserController<User5Controller, User5>, ISiteIDContext
    {
        public string GetSiteID()
        {
            return base.GetSiteID();
        }
    }
}
