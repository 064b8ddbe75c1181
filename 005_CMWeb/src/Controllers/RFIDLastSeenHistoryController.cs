/*
 * Adds no members: RFIDLastSeenHistory records use the generic PropertyBasePageController base,
 * and only LicenseSecurity applies, with no CheckPermission.
 */
namespace CMWeb.Controllers
{
    #region Using Directives

    

    using System.Web.Mvc;

    using PrireZa.Web.Base.UI.Controllers;
    using PrireZa.Web.Base.UI.Attributes;

    using ValviVik.CribMaster.Data;

    #endregion

    [LicenseSecurity]
    public class RFIDLastSeenHistoryController : PropertyBasePageController<RFIDLastSeenHistoryController, RFIDLastSeenHistory>
    {
    }
}
