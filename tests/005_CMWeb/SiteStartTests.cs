using System.Collections.Generic;
using Xunit;

namespace ValviVik.Tests.Site
{
    /// <summary>The site as a user meets it: started by .ci/site-start, through its web server.</summary>
    [Collection("Site")]
    public class SiteStartTests
    {
        readonly SiteFixture site;

        public SiteStartTests(SiteFixture site)
        {
            this.site = site;
        }

        static Dictionary<string, string> Logon(string user, string password)
        {
            return new Dictionary<string, string> { { "UserName", user }, { "Password", password } };
        }

        [Fact]
        public void EmployeeLogsOnToTheMenuOfItsRightsAfterWrongLogonsAreRefusedMeetsTheErrorPagesAndLogsOff()
        {
            site.AddEmployee("START1", "Start123", "Reports:Kits");
            SiteClient browser = site.Client();

            // The site's address opens the login form; the home page too, before a log-on.
            SitePage login = browser.Get("");
            Assert.Equal(200, login.Status);
            Assert.Equal("Login", login.Title);
            Assert.Equal("/Account/Login", browser.Get("Go/Home/Index/").Address.AbsolutePath);

            SitePage refused = browser.Submit(login, Logon("START1", "wrong"));
            Assert.Equal("/Go/Account/Login/", refused.Address.AbsolutePath);
            Assert.Contains("<li>Enter User ID Password</li>", refused.Html);
            refused = browser.Submit(refused, Logon("", "Start123"));
            Assert.Contains("The UserName field is required.", refused.Html);

            // The main menu holds the screens of the employee's rights.
            SitePage home = browser.Submit(refused, Logon("start1", "Start123"));
            Assert.Equal("/Go/Home/Index/", home.Address.AbsolutePath);
            Assert.Equal("Main Menu", home.Title);
            Assert.Contains("href=\"/REPORTS/KitReport/KitReport\"", home.Html);
            Assert.DoesNotContain("/REPORTS/RedFlagReport/RedFlagReport", home.Html);

            // A page that does not exist ends on the not-found page.
            SitePage missing = browser.Get("Go/NoSuchScreen/Index/");
            Assert.Equal(404, missing.Status);
            Assert.Equal("/Home/PageNotFound", missing.Address.AbsolutePath);
            // A form posted without its anti-forgery token is refused on the error page, with the reason.
            SitePage error = browser.Post("Go/Account/ChangePassword/", new Dictionary<string, string> { { "OldPassword", "Start123" } });
            Assert.Equal(500, error.Status);
            Assert.Equal("Error", error.Title);
            Assert.Contains("anti-forgery form field", error.Html);

            Assert.Equal("/Go/Account/Login/", browser.Get("Go/Account/LogOff/").Address.AbsolutePath);
            Assert.Equal("/Account/Login", browser.Get("Go/Home/Index/").Address.AbsolutePath);
        }
    }
}
