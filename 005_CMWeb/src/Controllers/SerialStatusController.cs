/*
 * Adds no members: SerialStatus records are handled by the generic PropertyBasePageController base
 * under CheckPermission and LicenseSecurity.
 */
namespace CMWeb.Controllers
{
    #region Using Directives

    

    using System.Web.Mvc;

    using PrireZa.Web.Base.UI.Controllers;
    using PrireZa.Web.Base.UI.Attributes;

    using ValviVik.CribMaster.Data;

    #endregion

    [CheckPermission]
    [LicenseSecurity]
    public class SerialStatusController : PropertyBasePageController<SerialStatusController, SerialStatus>
    {
    }
}
