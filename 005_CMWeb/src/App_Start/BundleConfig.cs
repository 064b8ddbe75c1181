/*
 * Registers the site's script and stylesheet bundles with ASP.NET optimization. Each bundle maps a
 * virtual URL to an ordered list of files. The LESS bundle is compiled to CSS by LessTransform and
 * then minified, and the plain CSS bundle is minified. The script bundles get no transforms here.
 * The URL constants and the view dictionary are public, so pages can render the same paths that
 * are registered here.
 */
using System.Collections.Generic;
using System.Web.Optimization;

namespace CMWeb.App_Start
{
    public class BundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
            // Files in each bundle are concatenated in the order listed, so that order is the load
            // order on the page.
            var lessBundle = new Bundle(LessBundle).Include("~/Content/site.less");
            var jsBundle = new Bundle(JsBundle).Include(
                "~/Scripts/cldr.min.js",
                "~/Scripts/cldr/event.min.js",
                "~/Scripts/cldr/supplemental.min.js",
                "~/Scripts/globalize.min.js",
                "~/Scripts/globalize/message.min.js",
                "~/Scripts/globalize/number.min.js",
                "~/Scripts/globalize/currency.min.js",
                "~/Scripts/globalize/date.min.js",
                "~/Scripts/dx.viz-web.js");
            var invBundle = new Bundle(InvBundle).Include(
                        "~/Scripts/XDashboard/topmenu.js",
                        "~/Scripts/XDashboard/date.js",
                        "~/Scripts/XDashboard/switcher.js",
                        "~/Scripts/XDashboard/sharedWidgets.js",
                        "~/Scripts/XDashboard/invconcerns.js",
                        "~/Scripts/XDashboard/legend.js",
                        "~/Scripts/XDashboard/index.js"
            );
            var invMapBundle = new Bundle(InvMapBundle).Include(
                "~/Scripts/XDashboard/vectormap-data/world.js",
                "~/Scripts/XDashboard/vectormap-data/africa.js",
                "~/Scripts/XDashboard/vectormap-data/canada.js",
                "~/Scripts/XDashboard/vectormap-data/eurasia.js",
                "~/Scripts/XDashboard/vectormap-data/europe.js",
                "~/Scripts/XDashboard/vectormap-data/usa.js"
            );
            var analysisBundle = new Bundle(AnalysisBundle).Include("~/Scripts/CribAnalysis/AnalysisIndex.js");

            var cssBundle = new Bundle(CssBundle).Include(
                "~/Content/dx.common.css",
                 "~/Content/dx.light.compact.css"
            );
            // Transforms run in the order they are added: the LESS is compiled to CSS first and
            // then minified. Reversed, the minifier would receive LESS source.
            lessBundle.Transforms.Add(new LessTransform());
            lessBundle.Transforms.Add(new CssMinify());
            cssBundle.Transforms.Add(new CssMinify());
            bundles.Add(lessBundle);
            bundles.Add(analysisBundle);
            bundles.Add(jsBundle);
            bundles.Add(invBundle);
            bundles.Add(invMapBundle);
            bundles.Add(cssBundle);
            // Each key is a script file name and each value is the bundle URL that serves it. For
            // example, "performance" serves ~/Scripts/XDashboard/performance.js at
            // ~/bundles/performance, so a new entry needs a matching .js file.
            foreach (var pair in viewsBundles)
                bundles.Add(new Bundle(pair.Value).Include("~/Scripts/XDashboard/" + pair.Key + ".js"));

            bundles.Add(new Bundle(Jquery3Bundle).Include("~/Scripts/jquery-3.1.0.min.js"));
            bundles.Add(new Bundle(Lodash).Include("~/Scripts/lodash.min.js"));
            // Forces bundling and transforms even when the site is compiled in debug mode.
            BundleTable.EnableOptimizations = true;
        }

        /// <summary>
        /// Static initializers run before RegisterBundles is first called, so these values are
        /// ready even though they are declared after it.
        /// </summary>
        public static readonly Dictionary<string, string> viewsBundles = new Dictionary<string, string> {
            { "performance", "~/bundles/performance" },
            { "transvalue", "~/bundles/transvalue" },
            { "atrstatus", "~/bundles/atrstatus" },
            { "invvalue", "~/bundles/invvalue" },
            { "openorders", "~/bundles/openorders" },
        };
        public static readonly string LessBundle = "~/bundles/less";
        public static readonly string AnalysisBundle = "~/bundles/analysis";
        /// <summary>
        /// Because this path sits under ~/Content, relative URLs inside the bundled CSS resolve
        /// against that folder.
        /// </summary>
        public static readonly string CssBundle = "~/Content/bundles";
        public static readonly string JsBundle = "~/bundles/js";
        public static readonly string InvBundle = "~/bundles/invjs";
        public static readonly string InvMapBundle = "~/bundles/invmapjs";
        public static readonly string Jquery3Bundle = "~/bundles/jquery3";
        public static readonly string Lodash = "~/bundles/lodash";
    }
}
