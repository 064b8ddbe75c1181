/*
 * Registers the ItemAnalyzer MVC area, so URLs of the form ItemAnalyzer/{controller}/{action}/{id}
 * reach this area's controllers, with action defaulting to Index and id optional.
 */
namespace CMWeb.Areas.ItemAnalyzer
{
    using System.Web.Mvc;

    public class ItemAnalyzerAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "ItemAnalyzer";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            // The namespace list limits matching to controllers in
            // CMWeb.Areas.ItemAnalyzer.Controllers, so same-named controllers elsewhere are not
            // picked.
            context.MapRoute(
                "ItemAnalyzer_default",
                "ItemAnalyzer/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional },
                new string[] { "CMWeb.Areas.ItemAnalyzer.Controllers" }
            );
        }
    }
}
