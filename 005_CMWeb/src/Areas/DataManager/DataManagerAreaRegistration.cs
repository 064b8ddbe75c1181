/*
 * Registers the DataManager MVC area and its one route, whose URLs all begin with the area name.
 */
namespace CMWeb.Areas.DataManager
{
    using System.Web.Mvc;

    public class DataManagerAreaRegistration : AreaRegistration
    {
        #region Fields

        private const string DataManagerArea = "DataManager";

        #endregion Fields

        #region Properties

        public override string AreaName
        {
            get
            {
                return DataManagerArea;
            }
        }

        #endregion Properties

        #region Methods

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // Only action and id have defaults, so a URL must name a controller, and the namespace
            // limits controller lookup to this area's Controllers.
            context.MapRoute(DataManagerArea + "_default", DataManagerArea + "/{controller}/{action}/{id}", new { action = "Index", id = UrlParameter.Optional }, new[] { "CMWeb.Areas.DataManager.Controllers" });
        }

        #endregion Methods
    }
}
