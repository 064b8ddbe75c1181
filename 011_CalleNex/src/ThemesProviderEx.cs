/*
 * Extends the DevExpress ThemesProvider with a static list holding one theme name.
 */
using System.Collections.Generic;
using System.Web;
using DevExpress.Web.Internal;

namespace CalleNex {
    public class ThemesProviderEx : ThemesProvider {
        /// <summary>
        /// Public, static and mutable, so any caller's changes are seen process-wide.
        /// </summary>
        public static List<string> Themes = new List<string>(new string[] { "TorneTix2016" });

        public static void Register() {
        }
    }
}
