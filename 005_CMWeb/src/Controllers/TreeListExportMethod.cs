/*
 * Signature for actions that export TreeList data using the given settings.
 */
using System.Web.Mvc;
using DevExpress.Web.Mvc;
namespace CMWeb.Controllers
{
    public delegate ActionResult TreeListExportMethod(TreeListSettings settings, object dataObject);

}
