/*
 * Compiles a bundle's combined LESS source into CSS with dotless, as a bundle transform.
 */
using dotless.Core;
using dotless.Core.configuration;
using dotless.Core.Input;
using System.Web.Optimization;

namespace CMWeb.App_Start
{
    public class LessTransform : IBundleTransform
    {
        public void Process(BundleContext context, BundleResponse response)
        {
            // Sets VirtualFileReader as the LESS source reader.
            var config = new DotlessConfiguration { LessSource = typeof(VirtualFileReader) };
            response.Content = Less.Parse(response.Content, config);
            // The output is now CSS, so the response is marked as text/css.
            response.ContentType = "text/css";
        }
    }
}
