/*
 * Checks that ThemesProviderEx.Register leaves the Themes list holding only TorneTix2016, and that
 * an instance can be used as a DevExpress ThemesProvider.
 */
using CalleNex;
using DevExpress.Web.Internal;
using Xunit;

namespace ValviVik.Tests.CalleNex
{
    public class ThemesProviderExTests
    {
        [Fact]
        public void RegisteringKeepsTheSitesOneTheme()
        {
            ThemesProviderEx.Register();
            Assert.Equal(new[] { "TorneTix2016" }, ThemesProviderEx.Themes);
            Assert.IsAssignableFrom<ThemesProvider>(new ThemesProviderEx());
        }
    }
}
