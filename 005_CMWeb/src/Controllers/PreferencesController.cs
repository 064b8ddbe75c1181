#region

using System.Text;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using ValviVik.CribMaster.Data;

#endregion

namespace CMWeb.Controllers
{

    public class PreferencesController : PropertyBasePageController<PreferencesController, Crib>
    {
        #region Properties Controls

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Preferences()
        {
            return View();
        }

        #endregion

        #region ActionItems

        [HttpPost]
        public JsonResult SavePreferences(string theme)
        {
            // Nothing is ever appended, so the response always has success true and an empty
            // errorMsg.
            var strBuild = new StringBuilder();

            //currently no error checking is done on the settings because they are always nullable
            PrireZa.Web.Base.UI.WxSystem.CurrentTheme = theme;

            return Json(new
            {
                success = strBuild.Length == 0,
                errorMsg = strBuild.ToString()

            }
            );
        }
        #endregion
    }
}
