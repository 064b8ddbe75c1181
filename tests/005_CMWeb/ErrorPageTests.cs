using System.Text.RegularExpressions;
using Xunit;
using static ValviVik.Tests.Site.SiteFixture;

namespace ValviVik.Tests.Site
{
    /// <summary>The site's error pages and messages as a user meets them.</summary>
    [Collection("Site")]
    public class ErrorPageTests
    {
        readonly SiteFixture site;

        public ErrorPageTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void AnErrorIsAnsweredWithOnePageOrItsMessageAndARefusedPathEndsOnTheErrorPageWithoutAnOldHeading()
        {
            site.AddEmployee("PLERR", "Err12345");
            SiteClient browser = site.LogIn("PLERR", "Err12345");
            SitePage page = browser.Post("Go/Account/ChangePassword/", Fields("OldPassword", "Err12345"));
            Assert.Equal(500, page.Status);
            Assert.Single(Regex.Matches(page.Html, "<html"));
            SitePage message = browser.Post("Go/Account/ChangePassword/", Fields("OldPassword", "Err12345", "X-Requested-With", "XMLHttpRequest"));
            Assert.Contains("anti-forgery form field", message.Html);
            Assert.DoesNotContain("<html", message.Html);

            // A missing page leaves its error in the session; a path with '<' (no session yet) ends on the error page of its own.
            Assert.Equal(404, browser.Get("Go/PlNoSuchScreen/Index/").Status);
            SitePage refused = browser.Get("Go/Home/Index/<pl");
            Assert.Equal("/Home/Error", refused.Address.AbsolutePath);
            Assert.Equal("Error", refused.Title);
            Assert.DoesNotContain("PlNoSuchScreen", refused.Html);
            // A forbidden path (403) ends on the error page too, not in a loop of redirects to itself.
            Assert.Equal("/Home/Error", browser.Get("Web.config").Address.AbsolutePath);
        }
    }
}
