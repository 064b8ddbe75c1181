/*
 * Razor view engine whose view and partial view search formats and file extensions can be replaced
 * with caller-supplied lists.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace CMWeb
{
    internal class EnhancedViewLocationsViewEngine : RazorViewEngine
    {
        public EnhancedViewLocationsViewEngine()
            : this(null)
        { }

        public EnhancedViewLocationsViewEngine(IViewPageActivator viewPageActivator)
            : base(viewPageActivator)
        { }

        internal void SetFullViewFormats(List<string> viewFormats)
        {
            // Each setter replaces the base engine's whole list rather than adding to it, so
            // callers must pass every location they still want searched.
            ViewLocationFormats = viewFormats.ToArray();
        }

        internal void SetPartialViewFormats(List<string> viewFormats)
        {
            PartialViewLocationFormats = viewFormats.ToArray();
        }

        internal void SetFileExtensions(List<string> fileExtensions)
        {
            FileExtensions = fileExtensions.ToArray();
        }
    }
}
