/*
 * Serves three parameterless actions, each returning the view named after the action with no
 * model.
 */
using System.Web.Mvc;

namespace CMWeb.Controllers
{
    public class UIReferenceController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult KitchenSink()
        {
            return View();
        }

        public ActionResult CMIcons()
        {
            return View();
        }
    }
}
