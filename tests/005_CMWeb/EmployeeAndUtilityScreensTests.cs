/*
 * Drives the employee, event log, find item and import screens through a logged-in SiteClient, and
 * checks each result in the returned HTML or JSON and again in the database through the shared
 * SiteFixture. Each test logs in as its own E37 employee and opens its screen through Menu, which
 * also proves the main menu links to it. FormAt and Tab narrow a page to one form or follow a
 * tab's link, so SubmitForm posts the form a browser would post.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static ValviVik.Tests.Site.SiteFixture;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The employees, event log, find item and imports screens of the main menu as a user runs them.
    /// </summary>
    [Collection("Site")]
    public class EmployeeAndUtilityScreensTests
    {
        readonly SiteFixture site;

        public EmployeeAndUtilityScreensTests(SiteFixture site)
        {
            this.site = site;
        }

        SiteClient LogIn(string id)
        {
            site.AddEmployee(id, "Pass1234");
            return site.LogIn(id, "Pass1234");
        }

        /// <summary>The page of the menu's address, which the main menu offers.</summary>
        static SitePage Menu(SiteClient browser, string address)
        {
            // The home menu must link to the address exactly, leading slash included; the slash is
            // then trimmed because Get takes addresses relative to the site.
            Assert.Contains("href=\"" + address + "\"", browser.Get("Go/Home/Index/").Html);
            return browser.Get(address.TrimStart('/'));
        }

        /// <summary>The page from the form around the first place the text stands.</summary>
        static SitePage FormAt(SitePage page, string text)
        {
            // Finds the text, searches backwards from there for the nearest "<form", and keeps the
            // HTML from that tag on, so the form around the text becomes the first form of the
            // page; the text must be present.
            return new SitePage(page.Status, page.Address, page.Html.Substring(page.Html.LastIndexOf("<form", page.Html.IndexOf(text))));
        }

        /// <summary>The tab of the properties page of that name.</summary>
        static SitePage Tab(SiteClient browser, SitePage page, string tab)
        {
            // Takes the first link whose path ends in "/<tab>/?" plus a query, drops its leading
            // slash and HTML-decodes it, so "&amp;" in the query becomes "&" before the request.
            return browser.Get(HttpUtility.HtmlDecode(Regex.Match(page.Html, "href=\"/([^\"]*/" + tab + "/\\?[^\"]*)\"").Groups[1].Value));
        }

        [Fact]
        public void EmployeeIsAddedEditedOnItsTabsLogsOnAndIsDeleted()
        {
            // The cross-reference row points at E37NEW before that employee exists, so the cost
            // centers tab can list E37XR once the employee is saved.
            site.Sql("INSERT INTO CRAFTCODE (CraftCode, CraftDescription) VALUES ('E37CR', 'Welder'); INSERT INTO ACCESSCODE (AccessCode) VALUES ('E37AC');" +
                "INSERT INTO USERXREF (FromID, FromIDType, ToID, ToIDType) VALUES ('E37NEW', 7, 'E37XR', 1)");
            SiteClient browser = LogIn("E37ADM");
            SitePage grid = Menu(browser, "/EMPLOYEE/GridProperties");
            SitePage added = browser.Get(HttpUtility.HtmlDecode(Regex.Match(grid.Html, "href=\"/(Employee/Properties/-1)\"").Groups[1].Value));
            Assert.Contains("\"Success\":true", browser.SubmitForm(added, Fields("Id", "E37NEW", "Name", "New hand", "newPassword", "Hand1234"), "Save").Html);

            SitePage page = browser.Get("EMPLOYEE/Properties/E37NEW");
            SitePage costCenters = Tab(browser, page, "tabCostCenters");
            Assert.Contains("<td>E37XR</td>", costCenters.Html);
            Assert.Contains("\"Success\":true", browser.SubmitForm(costCenters, Fields("User1", "E37CC"), "Save").Html);
            Assert.Contains("\"Success\":true", browser.SubmitForm(Tab(browser, page, "tabAccess"), Fields("EmployeeAccessLevel", "3", "AccessCode", "E37AC"), "Save").Html);
            // The craft, crib and site tabs answer with their refreshed grid, so each is checked
            // by the row it now lists; crib access option 2 is listed as "Secondary".
            Assert.Contains("<td>E37CR</td>", browser.SubmitForm(Tab(browser, page, "tabCraftCodes"), Fields("craftCode", "E37CR"), "tabCraftCodes").Html);
            Assert.Contains("<td>Secondary</td>", browser.SubmitForm(Tab(browser, page, "tabCribAccess"), Fields("crib", "1", "cribAccessOption", "2"), "tabCribAccess").Html);
            Assert.Contains("<td>DEFAULT</td>", browser.SubmitForm(Tab(browser, page, "tabSiteAccess"), Fields("siteID", "DEFAULT", "siteAccessOption", "1"), "tabSiteAccess").Html);
            Assert.Contains("\"Success\":true", browser.SubmitForm(page, Fields("Name", "Old hand"), "Save").Html);
            // CONCAT_WS joins the saved values in order: name, User1, access level, access code,
            // craft code, crib 1 option and site option; the inner joins give no row if any tab's
            // row is missing.
            Assert.Equal("Old hand|E37CC|3|E37AC|E37CR|2|1", site.Sql("SELECT CONCAT_WS('|', e.Name, e.User1, e.EmployeeAccessLevel, e.AccessCode, c.CraftCode, r.CribAccessOption, s.SiteAccessOption) " +
                "FROM EMPLOYEE e JOIN EMPLOYEECRAFT c ON c.EmployeeID = e.Id JOIN EMPLOYEECRIB r ON r.EmployeeID = e.Id AND r.Crib = 1 JOIN EMPLOYEESITE s ON s.EmployeeID = e.Id WHERE e.Id = 'E37NEW'"));
            Assert.Equal(200, Tab(browser, page, "tabHistory").Status);
            Assert.Equal(200, Tab(browser, page, "tabTransactions").Status);

            // A separate login with the password set on the new-record form shows the new employee
            // can log on; the client it returns is not used.
            site.LogIn("E37NEW", "Hand1234");

            // An employee can't delete its own record.
            grid = browser.Get("EMPLOYEE/GridProperties");
            Assert.Contains("\"success\":false", browser.SubmitForm(FormAt(grid, "name=\"Id\" value=\"E37ADM\""), Fields(), "_Properties").Html);
            Assert.Contains("\"success\":true", browser.SubmitForm(FormAt(grid, "name=\"Id\" value=\"E37NEW\""), Fields(), "_Properties").Html);
            // COUNT(*) comes back as a 64-bit integer, so the expected value is 0L; compared as
            // objects, an int 0 would not be equal.
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM EMPLOYEE WHERE Id = 'E37NEW'"));
        }

        [Fact]
        public void EventLogEntryIsListedAndOpened()
        {
            site.Sql("INSERT INTO EVENTS (EventLogDate, EventLogType, EventLogTitle, EventLogMessage) VALUES (NOW(), 1, 'E37 title', 'E37 message')");
            object no = site.Sql("SELECT EventLogNo FROM EVENTS WHERE EventLogTitle = 'E37 title'");
            SiteClient browser = LogIn("E37EVT");
            SitePage grid = Menu(browser, "/EventLog/GridProperties");
            Assert.Contains("href=\"/Go/EventLog/Properties/" + no + "\"", grid.Html);
            Assert.Contains("value=\"E37 message\"", browser.Get("EventLog/Properties/" + no).Html);
        }

        [Fact]
        public void ItemIsLocatedFromTheMenuAndAnOrderRowAndItsBinsPrinted()
        {
            // Two bins hold the item, 7 in 1-E37A and 2 in 1-E37B; the pending order on 1-E37A is
            // the order row the return purchase screen acts on.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1) VALUES ('E37ITEM', 'E37ITEM');" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-E37A', 1, 'E37A', 'E37ITEM', 7), ('1-E37B', 1, 'E37B', 'E37ITEM', 2);" +
                "INSERT INTO PENDINGORDER (ItemNumber, CribBin, Crib, VendorNumber, Quantity, NeedQuantity, Type, PendingOrderType) VALUES ('E37ITEM', '1-E37A', 1, 'E37V', 1, 1, 2, 1)");
            SiteClient browser = LogIn("E37FND");
            SitePage found = browser.SubmitForm(Menu(browser, "/FindItem/FindItem"), Fields("id", "E37ITEM"), "FindItem");
            Assert.Contains("<td>1-E37A</td>", found.Html);
            Assert.Contains("<td>7</td>", found.Html);

            SitePage returns = browser.Get("AuthorizePurchase/ReturnPurchase");
            SitePage command = browser.SubmitForm(FormAt(returns, "value=\"ShowItemLocation\""), Fields(), "UICommandInvoke");
            // The "details" address from the command's JSON answer, without its leading slash, so
            // it can be compared with the find item path and fetched as is.
            string location = Regex.Match(command.Html, "\"details\":\"/([^\"]*)\"").Groups[1].Value;
            Assert.Equal("FindItem/FindItem/E37ITEM", location);
            // Posting with the "FindItem/E37ITEM" action gives the printed list, which must
            // include the second bin and hold no form.
            SitePage printed = browser.SubmitForm(browser.Get(location), Fields(), "FindItem/E37ITEM");
            Assert.Contains("<td>1-E37B</td>", printed.Html);
            Assert.DoesNotContain("<form", printed.Html);
        }

        [Fact]
        public void UploadedFileIsQueuedAsItsImportRequest()
        {
            SiteClient browser = LogIn("E37IMP");
            SitePage imports = Menu(browser, "/Import/Imports");
            Assert.Contains("Employees", imports.Html);
            // The upload control's post: the chosen import and the file (multipart).
            string boundary = "----cm37";
            // Three parts, each opened by "--" plus the boundary: rule name Employee, an empty
            // email, and e37.csv with two CSV lines; the closing boundary ends with an extra "--".
            string body = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"ruleFile\"\r\n\r\nEmployee\r\n" +
                "--" + boundary + "\r\nContent-Disposition: form-data; name=\"email\"\r\n\r\n\r\n" +
                "--" + boundary + "\r\nContent-Disposition: form-data; name=\"ucDataFile\"; filename=\"e37.csv\"\r\nContent-Type: text/csv\r\n\r\nEMPID,NAME\r\nE37X,X\r\n--" + boundary + "--\r\n";
            SitePage queued = browser.Send(Regex.Match(imports.Html, "<form action=\"/([^\"]*)\" enctype").Groups[1].Value, System.Text.Encoding.UTF8.GetBytes(body), "multipart/form-data; boundary=" + boundary);
            Assert.Contains("is queued for import", queued.Html);
            // The queued request is stored as bytes in BINARYIMAGE under the uploading employee;
            // read as ASCII, its second string parameter starts with the rule name and the file's
            // base name.
            Assert.Contains("<stringparam2>Employee-e37-", System.Text.Encoding.ASCII.GetString((byte[])site.Sql("SELECT ImageData FROM BINARYIMAGE WHERE EmployeeID = 'E37IMP'")));
        }
    }
}
