/*
 * Shared string constants: property category names and resource name prefixes for images, scripts,
 * CSS and HTML.
 */
namespace DevExpress.DashboardWeb.Native {
    public static class Constants {
        public const string CategoryData = "Data";
        public const string CategoryClientSide = "Client-Side";
        public const string CategoryBehavior = "Behavior";
        public const string CategoryAppearance = "Appearance";
        public const string CategoryDashboardStorage = "Dashboard Storage";
        /// <summary>
        /// Each prefix ends with a dot, so a resource file name can be appended directly to it.
        /// </summary>
        public const string ClientResourcesImagesPath = "DevExpress.DashboardWeb.Images.";
        public const string ClientResourcesScriptsPath = "DevExpress.DashboardWeb.Scripts.";
        public const string ClientResourcesCssPath = "DevExpress.DashboardWeb.Css.";
        public const string ClientResourcesHtmlPath = "DevExpress.DashboardWeb.Html.";
    }
}
