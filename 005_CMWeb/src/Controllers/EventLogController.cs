namespace CMWeb.Controllers
{
    #region Using Directives

    using System.Web.Mvc;

    using PrireZa.Web.Base.UI.Controllers;
    using PrireZa.Web.Base.UI.Attributes;
    using ValviVik.CribMaster.Data;

    #endregion

    /// <summary>
    /// The event log (EVENTS): the grid of the logged events and an entry's page.
    /// </summary>
    [CheckPermission]
    [LicenseSecurity]
    public class EventLogController : PropertyBasePageController<EventLogController, ValviVik.CribMaster.Data.EventLog>
    {
    }
}
