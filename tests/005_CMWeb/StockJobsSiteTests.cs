/*
 * Drives the crib's stock screens through the site's web server as a logged-on browser would, then
 * checks the rows each job leaves in the database: bin quantities in STATION, TRANS and
 * TRANSDETAIL rows, CHECKOUT lines, reservations, lots, serial IDs and purchase-order lines. Each
 * test seeds its own rows with SQL through the shared SiteFixture (Stock, LotStock, Order), logs
 * on a new employee with the rights it needs and opens the screen from the main menu. A screen
 * keeps its state in session objects under the page id read from its hidden field, and the later
 * posts carry that pageId, so a test's calls must come in the order a user would make them.
 * SendForm submits a page's own form with the values the HTML holds, while a direct Post sends
 * only the fields it lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The crib's stock jobs as a user runs them on the site: issue (pick list, item limits, work
    /// orders, kits, reservations), bin quantity changes, returns, receiving, scrap and inspection.
    /// Each test has items and bins of its own (named after the test's prefix) in crib 1.
    /// </summary>
    [Collection("Site")]
    public class StockJobsSiteTests
    {
        /// <summary>
        /// Shared by the tests of the Site collection; every SQL statement, log-on and employee
        /// goes through it.
        /// </summary>
        readonly SiteFixture site;

        public StockJobsSiteTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Alternating name, value pairs; an odd count throws IndexOutOfRangeException on the last
        /// name. A repeated name keeps its last value: Form("a", "1", "a", "2") gives a=2.
        /// </summary>
        static Dictionary<string, string> Form(params string[] fields)
        {
            var form = new Dictionary<string, string>();
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            return form;
        }

        /// <summary>The page id the screen keeps its session objects under (its forms post it).</summary>
        internal static string PageId(SitePage page)
        {
            // The hidden input must have its attributes in exactly this order (name, type, value);
            // otherwise the assertion fails instead of an empty id being returned.
            Match id = Regex.Match(page.Html, "name=\"pageId\" type=\"hidden\" value=\"([^\"]*)\"");
            Assert.True(id.Success, "no page id on " + page.Address);
            return id.Groups[1].Value;
        }

        /// <summary>
        /// Sends the page's form to the action (the first whose fields hold the text, when given) as
        /// a browser does: every field with the page's value (the selected option; a check box only
        /// when its name is given the value "ticked"), the values given in place of the page's; a GET
        /// form as its query.
        /// </summary>
        static SitePage SendForm(SiteClient browser, SitePage page, string action, string within, params string[] values)
        {
            // Values the test gives, by field name; they replace the page's values below and any
            // left over are appended.
            var given = Form(values);
            // The action must end the form's action path, with or without a trailing slash, and
            // each match runs to the first </form> after its tag. Forms are tried in page order
            // and the first that passes the within check is sent, so a page with several forms to
            // one action (one per grid row) needs within to pick the row.
            foreach (Match form in Regex.Matches(page.Html, "<form[^>]*action=\"/([^\"]*/" + action + "/?)\"[^>]*>(.*?)</form>", RegexOptions.Singleline))
            {
                // within is matched against the form's inner HTML, e.g. "value=\"1-LOTI1\"" picks
                // the row form of that crib bin.
                if (within != null && !form.Groups[2].Value.Contains(within))
                    continue;
                var fields = new List<KeyValuePair<string, string>>();
                // Only input and select elements are sent; any other element's value is left out
                // unless given.
                foreach (Match field in Regex.Matches(form.Groups[2].Value, "<input[^>]*>|<select[^>]*>.*?</select>", RegexOptions.Singleline))
                {
                    // An element without a name attribute is sent under the empty name.
                    string name = Regex.Match(field.Value, "name=\"([^\"]*)\"").Groups[1].Value, value;
                    // A list sends its selected option (else its first): the option's value, or its text.
                    string option = Regex.Match(field.Value, "<option selected[^>]*>[^<]*").Value;
                    // The selected option is found only when "selected" comes right after
                    // "<option"; otherwise the list's first option is sent.
                    if (option == "")
                        option = Regex.Match(field.Value, "<option[^>]*>[^<]*").Value;
                    // An input sends its value attribute, an option its value attribute when it
                    // has one, else the text after its tag: <option>LOTI1-B sends LOTI1-B. An
                    // input with no value attribute gives an empty group and so sends the empty
                    // string.
                    Match own = Regex.Match(option == "" ? field.Value : option, option == "" || option.Contains("value=") ? "value=\"([^\"]*)\"" : ">(.*)");
                    if (field.Value.Contains("type=\"checkbox\""))
                    {
                        // A check box is sent only when the test gives "ticked", and then with the
                        // box's own value, so the test needn't know the values; all boxes of that
                        // name are ticked, which the work-order test relies on to take both of its
                        // lines.
                        if (!given.TryGetValue(name, out value) || value != "ticked")
                            continue;
                        value = own.Groups[1].Value;
                    }
                    else if (!given.TryGetValue(name, out value))
                        value = HttpUtility.HtmlDecode(own.Groups[1].Value);
                    fields.Add(new KeyValuePair<string, string>(name, value));
                }
                // Given names with no field on the form are appended, such as cmd; a check box
                // given anything but "ticked" was skipped above and so is sent here with that
                // value.
                fields.AddRange(given.Where(v => !fields.Any(f => f.Key == v.Key)));
                // The captured path has no leading slash, matching the client's paths relative to
                // the site.
                string path = HttpUtility.HtmlDecode(form.Groups[1].Value);
                // Keys and values are URL-encoded and joined in field order; duplicate names, as
                // from several ticked boxes, are each sent.
                string query = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
                // Only a form tag with method="get" in lower case is sent as a query; every other
                // form is posted as UTF-8 urlencoded bytes.
                if (Regex.IsMatch(form.Value, "^<form[^>]*method=\"get\""))
                    return browser.Get(path + "?" + query);
                return browser.Send(path, Encoding.UTF8.GetBytes(query), "application/x-www-form-urlencoded");
            }
            // Reached only when no form matched; the message carries the whole page so a failing
            // test shows what was rendered.
            throw new InvalidOperationException("No form to " + action + " on " + page.Address + ":\n" + page.Html);
        }

        /// <summary>An item (type: 0 expendable, 2 durable, 4 kit) with a bin of it in crib 1.</summary>
        void Stock(string item, int type, string cribBin, int quantity)
        {
            // The description repeats the item number and the item doesn't track lots.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, ItemType, TrackLotNumber) VALUES (@0, @0, @1, 0)", item, type);
            // Without a crib bin only the item is made, as for the kit item that has no bin of its
            // own.
            if (cribBin != null)
                site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity, Quantity, DefaultQty, ItemType, Serialized) VALUES (@0, 1, @0, @1, @2, @2, 1, @3, 0)",
                    cribBin, item, quantity, type);
        }

        int BinQuantity(string cribBin)
        {
            // The column the stock jobs change; the tests compare it with the quantity seeded in
            // Stock.
            return Convert.ToInt32(site.Sql("SELECT BinQuantity FROM STATION WHERE CribBin = @0", cribBin));
        }

        /// <summary>A browser logged on as a new employee (with the rights), on the screen the main menu links to.</summary>
        SitePage OpenFromMenu(string employee, string link, out SiteClient browser, params string[] rights)
        {
            // The password is built from the name so a test can supply it again, as the item-limit
            // override does with PwLIM1.
            site.AddEmployee(employee, "Pw" + employee, rights);
            browser = site.LogIn(employee, "Pw" + employee);
            SitePage home = browser.Get("Go/Home/Index/");
            // The link must be on the menu first, so a missing right fails here rather than at the
            // screen.
            Assert.Contains("href=\"" + link + "\"", home.Html);
            // The leading slash is dropped because the client takes paths relative to the site.
            SitePage screen = browser.Get(link.TrimStart('/'));
            Assert.Equal(200, screen.Status);
            return screen;
        }

        /// <summary>The issue screen with the employee chosen to issue to.</summary>
        SitePage OpenIssue(string user, string issueTo, out SiteClient browser, out string pageId)
        {
            SitePage screen = OpenFromMenu(user, "/IssueItems/IssueItems", out browser);
            pageId = PageId(screen);
            // The employee issued to needs no rights; only its existence is checked by the screen.
            site.AddEmployee(issueTo, "x");
            // Names the employee in the screen's session under its page id; the pick list takes no
            // line before this, as the first issue test shows. WOID is sent empty.
            SitePage panel = browser.Post("Go/IssueItems/_IssueEmployeeCallback/", Form("pageId", pageId, "refreshPanel", "false", "EmployeeID", issueTo, "WOID", ""));
            // The panel echoes the employee in a field value only once it was accepted.
            Assert.Contains("value=\"" + issueTo + "\"", panel.Html);
            return screen;
        }

        [Fact]
        public void IssueItemsFromThePickListToAnEmployee()
        {
            // 5 in the bin: enough for the 2 issued, not for the 6 tried.
            Stock("ISS1-IT", 0, "1-ISS1", 5);
            SiteClient browser;
            SitePage screen = OpenFromMenu("ISS1", "/IssueItems/IssueItems", out browser);
            // The screen lists the bin before any employee is named.
            Assert.Contains("<td>1-ISS1</td>", screen.Html);
            string pageId = PageId(screen);

            // No line is taken before the employee to issue to is named; nothing is issued then.
            SitePage list = browser.Post("Go/IssueItems/_IssuePickList/", Form("pageId", pageId, "cmd", "add", "key", "1-ISS1", "issueRemaining", "false"));
            Assert.Contains("An employee ID is required.", list.Html);
            Assert.Contains("Please select an item to issue", browser.Post("Go/IssueItems/ItemIssueClick/", Form("pageId", pageId, "cmd", "issue", "status", "0")).Html);

            site.AddEmployee("ISS1-TO", "x");
            // The apostrophes arrive HTML-encoded as &#39;, hence the expected text.
            Assert.Contains("Employee &#39;NOBODY1&#39; does not exist.",
                browser.Post("Go/IssueItems/_IssueEmployeeCallback/", Form("pageId", pageId, "refreshPanel", "false", "EmployeeID", "NOBODY1")).Html);
            // ISS1-TO is accepted; from here the pick-list post takes the line.
            browser.Post("Go/IssueItems/_IssueEmployeeCallback/", Form("pageId", pageId, "refreshPanel", "false", "EmployeeID", "ISS1-TO"));
            list = browser.Post("Go/IssueItems/_IssuePickList/", Form("pageId", pageId, "cmd", "add", "key", "1-ISS1", "issueRemaining", "false"));
            Assert.Contains("<td>1-ISS1</td>", list.Html);

            // More than the bin holds is refused on the line.
            SitePage qty = browser.Post("Go/IssueItems/UpdateQty/", Form("pageId", pageId, "field", "Quantity_1-ISS1__", "value", "6"));
            Assert.Contains("\"isvalid\":false", qty.Html);
            Assert.Contains("Insufficient stock in bin", qty.Html);
            Assert.Contains("\"isvalid\":true", browser.Post("Go/IssueItems/UpdateQty/", Form("pageId", pageId, "field", "Quantity_1-ISS1__", "value", "2")).Html);

            // The issue empties the pick list, so the screen's page id stays usable for the check
            // below.
            Assert.Contains("\"status\":true", browser.Post("Go/IssueItems/ItemIssueClick/", Form("pageId", pageId, "cmd", "issue", "status", "0")).Html);
            // 5 seeded less the 2 issued leaves 3 in the bin, and one ISSUE row records the 2 to
            // ISS1-TO.
            Assert.Equal(3, BinQuantity("1-ISS1"));
            Assert.Equal(2, Convert.ToInt32(site.Sql("SELECT Quantity FROM TRANS WHERE TypeDescription = 'ISSUE' AND CribBin = '1-ISS1' AND IssuedTo = 'ISS1-TO'")));
            // The screen starts afresh: the pick list is empty again.
            Assert.DoesNotContain("<td>1-ISS1</td>", browser.Post("Go/IssueItems/_IssuePickList/", Form("pageId", pageId)).Html);
        }

        [Fact]
        public void IssueASerialIdAndReturnIt()
        {
            // A serialized item (type 3) whose bin holds 2 and two serial IDs, both with status 1
            // in the bin.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, ItemType, TrackLotNumber, Serialized) VALUES ('SER1-IT', 'Caliper', 3, 0, 1);" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity, Quantity, DefaultQty, ItemType, Serialized) VALUES ('1-SER1', 1, 'A', 'SER1-IT', 2, 2, 1, 3, 1);" +
                "INSERT INTO ITEMSERIAL (SerialID, ItemNumber, CribBin, Status) VALUES ('SER1-A', 'SER1-IT', '1-SER1', 1), ('SER1-B', 'SER1-IT', '1-SER1', 1)");
            SiteClient browser;
            string pageId;
            OpenIssue("SER1", "SER1-TO", out browser, out pageId);
            // The line takes a serial ID of the bin by itself; the user chooses the other from the bin's; a serial ID goes out one at a time.
            SitePage list = browser.Post("Go/IssueItems/_IssuePickList/", Form("pageId", pageId, "cmd", "add", "key", "1-SER1", "issueRemaining", "false"));
            // Which serial ID the line takes by itself isn't fixed, so the test reads it and
            // chooses the other.
            string taken = Regex.Match(list.Html, "<td>(SER1-[AB])").Groups[1].Value;
            Assert.NotEqual("", taken);
            string serial = taken == "SER1-A" ? "SER1-B" : "SER1-A";
            // The link is read from the markup, where & is written &amp;, so it is turned back
            // before the request.
            SitePage serials = browser.Get(Regex.Match(list.Html, "href=\"/(Go/IssueItems/_SerialIdGrid/[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&"));
            // The grid has one form per serial ID; within picks the row whose value is the chosen
            // one.
            Assert.Contains("\"isvalid\":true", SendForm(browser, serials, "SelectSerialID", "value=\"" + serial + "\"").Html);
            // Quantity 2 is refused for a serial ID; 1 is then set and issued.
            Assert.Contains("A serialized item is issued one at a time.",
                browser.Post("Go/IssueItems/UpdateQty/", Form("pageId", pageId, "field", "Quantity_1-SER1_" + serial + "_", "value", "2")).Html);
            browser.Post("Go/IssueItems/UpdateQty/", Form("pageId", pageId, "field", "Quantity_1-SER1_" + serial + "_", "value", "1"));
            Assert.Contains("\"status\":true", browser.Post("Go/IssueItems/ItemIssueClick/", Form("pageId", pageId, "cmd", "issue", "status", "0")).Html);
            // Status goes from the 1 seeded in the bin to 2 once issued, and the checkout names
            // the employee issued to.
            Assert.Equal(2, Convert.ToInt32(site.Sql("SELECT Status FROM ITEMSERIAL WHERE SerialID = @0", serial)));
            Assert.Equal("SER1-TO", site.Sql("SELECT Employee FROM CHECKOUT WHERE SerialID = @0", serial));

            // Returned by its serial ID: checked in to the bin again.
            pageId = PageId(browser.Get("RETURNITEMS/RETURNITEMS"));
            // Looked up by serial ID rather than employee; the grid's hidden gridkey carries the
            // checkout's numeric id.
            SitePage checkouts = browser.Post("Go/ReturnItems/_ReturnEmployeeCallback/", Form("pageId", pageId, "SerialID", serial, "AllCribs", "false"));
            string checkout = Regex.Match(checkouts.Html, "name=\"gridkey\" type=\"hidden\" value=\"(\\d+)\"").Groups[1].Value;
            browser.Post("Go/ReturnItems/AddItem/", Form("pageId", pageId, "cmd", "add", "gridkey", checkout, "returncode", "0"));
            Assert.Contains("Returned 1 of 1 items successfully", browser.Post("Go/ReturnItems/ReturnItemsClick/", Form("pageId", pageId, "cmd", "return", "status", "1")).Html);
            Assert.Equal(1, Convert.ToInt32(site.Sql("SELECT Status FROM ITEMSERIAL WHERE SerialID = @0", serial)));
            // The serial ID is back at status 1 and the bin at the 2 it was seeded with.
            Assert.Equal(2, BinQuantity("1-SER1"));
        }

        [Fact]
        public void EachPickListLineOfASerializedBinChoosesItsOwnSerialID()
        {
            // Three serial IDs in a bin of 3, so two lines can each hold one and a third stays
            // free.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, ItemType, TrackLotNumber, Serialized) VALUES ('SER2-IT', 'Caliper', 3, 0, 1);" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity, Quantity, DefaultQty, ItemType, Serialized) VALUES ('1-SER2', 1, 'A', 'SER2-IT', 3, 3, 1, 3, 1);" +
                "INSERT INTO ITEMSERIAL (SerialID, ItemNumber, CribBin, Status) VALUES ('SER2-A', 'SER2-IT', '1-SER2', 1), ('SER2-B', 'SER2-IT', '1-SER2', 1), ('SER2-C', 'SER2-IT', '1-SER2', 1)");
            SiteClient browser;
            string pageId;
            OpenIssue("SER2", "SER2-TO", out browser, out pageId);
            // The same bin is added twice, giving two lines.
            browser.Post("Go/IssueItems/_IssuePickList/", Form("pageId", pageId, "cmd", "add", "key", "1-SER2", "issueRemaining", "false"));
            SitePage list = browser.Post("Go/IssueItems/_IssuePickList/", Form("pageId", pageId, "cmd", "add", "key", "1-SER2", "issueRemaining", "false"));
            // Each line's serial ID cell is followed by the link to its own serial grid; exactly
            // two such cells are expected.
            MatchCollection lines = Regex.Matches(list.Html, "<td>(SER2-[ABC])\\s*<a href=\"/([^\"]*_SerialIdGrid[^\"]*)\"");
            Assert.Equal(2, lines.Count);
            // free is the one serial ID neither line holds: with A and B on the lines, C.
            string first = lines[0].Groups[1].Value, free = new[] { "SER2-A", "SER2-B", "SER2-C" }.Single(x => x != first && x != lines[1].Groups[1].Value);

            // The second line's list chooses for the second line; the serial ID the first line holds is refused.
            SitePage serials = browser.Get(HttpUtility.HtmlDecode(lines[1].Groups[2].Value));
            // The same form is sent twice: the refused choice leaves the line as it was, and the
            // free one is then accepted.
            Assert.Contains("The item with serial ID " + first + " is already on the list.", SendForm(browser, serials, "SelectSerialID", "value=\"" + first + "\"").Html);
            Assert.Contains("\"isvalid\":true", SendForm(browser, serials, "SelectSerialID", "value=\"" + free + "\"").Html);
            Assert.Contains("\"status\":true", browser.Post("Go/IssueItems/ItemIssueClick/", Form("pageId", pageId, "cmd", "issue", "status", "0")).Html);
            // MySQL's GROUP_CONCAT returns the sorted IDs joined by commas, e.g. "SER2-A,SER2-C"
            // when the first line held A and C was free; the second line's own first pick is not
            // among them.
            Assert.Equal(string.Join(",", new[] { first, free }.OrderBy(x => x)), site.Sql("SELECT GROUP_CONCAT(SerialID ORDER BY SerialID) FROM CHECKOUT WHERE Employee = 'SER2-TO'"));
        }

        [Fact]
        public void AnItemLimitStopsTheIssueUntilAnEmployeeWithThePasswordOverridesIt()
        {
            // A durable item (type 2), 5 in the bin.
            Stock("LIM1-IT", 2, "1-LIM1", 5);
            // LIM1-TO belongs to craft LIM1-C, which may take 1 of LIM1-IT per interval of 30, so
            // a line of 2 breaks the limit.
            site.Sql("INSERT INTO CRAFTCODE (CraftCode) VALUES ('LIM1-C'); INSERT INTO EMPLOYEECRAFT (CraftCode, EmployeeID) VALUES ('LIM1-C', 'LIM1-TO');" +
                "INSERT INTO ITEMLIMIT (CraftCode, ItemNumber, ItemLimit, ItemLimitInterval) VALUES ('LIM1-C', 'LIM1-IT', 1, 30)");
            SiteClient browser;
            string pageId;
            OpenIssue("LIM1", "LIM1-TO", out browser, out pageId);
            browser.Post("Go/IssueItems/_IssuePickList/", Form("pageId", pageId, "cmd", "add", "key", "1-LIM1", "issueRemaining", "false"));
            browser.Post("Go/IssueItems/UpdateQty/", Form("pageId", pageId, "field", "Quantity_1-LIM1__", "value", "2"));

            // The refusal names the bin whose line broke the limit; nothing is issued.
            SitePage refused = browser.Post("Go/IssueItems/ItemIssueClick/", Form("pageId", pageId, "cmd", "issue", "status", "0"));
            Assert.Contains("\"ItemLimit\":\"true\",\"CribBin\":\"1-LIM1\"", refused.Html);
            Assert.Contains("Item limit exceeded for item LIM1-IT: 1 allowed", refused.Html);

            // The pick list then links the override popup for that bin.
            Assert.Contains("href=\"/Go/IssueItems/_OverrideItemLimitPopup/?key=1-LIM1", browser.Get("Go/IssueItems/_IssuePickList/?pageId=" + pageId).Html);
            Assert.Contains("action=\"/Go/IssueItems/OverrideItemLimit/\"", browser.Get("Go/IssueItems/_OverrideItemLimitPopup/?key=1-LIM1&pageId=" + pageId).Html);
            // The override takes an employee ID and that employee's password; LIM1 is the issuing
            // user, with the password OpenFromMenu gave it.
            Assert.Contains("The password is not correct.", browser.Post("Go/IssueItems/OverrideItemLimit/", Form("pageId", pageId, "Id", "LIM1", "Pwd", "wrong")).Html);
            Assert.Contains("\"isvalid\":true", browser.Post("Go/IssueItems/OverrideItemLimit/", Form("pageId", pageId, "Id", "LIM1", "Pwd", "PwLIM1")).Html);

            // The second issue is sent with status 1 after the override.
            Assert.Contains("\"status\":true", browser.Post("Go/IssueItems/ItemIssueClick/", Form("pageId", pageId, "cmd", "issue", "status", "1")).Html);
            // 5 less 2 leaves 3 in the bin.
            Assert.Equal(3, BinQuantity("1-LIM1"));
            // A durable item stays checked out to the employee.
            Assert.Equal(2, Convert.ToInt32(site.Sql("SELECT Quantity FROM CHECKOUT WHERE Employee = 'LIM1-TO' AND CribBin = '1-LIM1'")));
        }

        [Fact]
        public void IssueTheItemsOfAWorkOrder()
        {
            Stock("WO1-IT", 0, "1-WO1", 5);
            Stock("WO1-IT2", 0, "1-WO1B", 5);
            // SET @wo keeps the new WONo from LAST_INSERT_ID so both task rows of the same batch
            // point at it: 3 of the first item, 2 of the second.
            site.Sql("INSERT INTO WO (WOID, WODescription) VALUES ('WO1-ID', 'Fix the press'); SET @wo = LAST_INSERT_ID();" +
                "INSERT INTO WOTASKITEM (WONo, ItemNumber, TaskQuantity, WOTIComplete) VALUES (@wo, 'WO1-IT', 3, 0), (@wo, 'WO1-IT2', 2, 0)");
            // The generated WONo is read back by WOID for the checks below.
            int woNo = Convert.ToInt32(site.Sql("SELECT WONo FROM WO WHERE WOID = 'WO1-ID'"));
            SiteClient browser;
            string pageId;
            SitePage screen = OpenIssue("WO1", "WO1-TO", out browser, out pageId);

            // The work order typed on the screen: an unknown one is not taken.
            Assert.Contains("\"id\":\"\"", SendForm(browser, screen, "ProcessWOEntry", null, "WOId", "NO-SUCH-WO").Html);
            Assert.Contains("\"id\":\"WO1-ID\",\"Number\":" + woNo, SendForm(browser, screen, "ProcessWOEntry", null, "WOId", "WO1-ID").Html);

            // The panel then links its items; both are ticked and go on the pick list with their quantities.
            SitePage panel = SendForm(browser, screen, "_IssueEmployeeCallback", null, "EmployeeID", "WO1-TO");
            SitePage items = browser.Get(HttpUtility.HtmlDecode(Regex.Match(panel.Html, "href=\"/(Go/IssueItems/WOItemSelection/[^\"]*)\"").Groups[1].Value));
            Assert.Contains("<td>WO1-IT</td><td>3</td>", items.Html);
            // WOTaskIDs "ticked" ticks every task box, so both items go on the pick list.
            SendForm(browser, items, "AddWOItems", null, "WOTaskIDs", "ticked");
            // The pick list is fetched with GET and the page id as query.
            SitePage list = browser.Get("Go/IssueItems/_IssuePickList/?pageId=" + pageId);
            Assert.Contains("<td>1-WO1</td><td>WO1-IT</td>", list.Html);
            Assert.Contains("<td>1-WO1B</td><td>WO1-IT2</td>", list.Html);

            // The issue carries each task's quantity: 3 and 2.
            Assert.Contains("\"status\":true", SendForm(browser, screen, "ItemIssueClick", null, "cmd", "issue").Html);
            // Both ISSUE rows carry the work order's WONo.
            Assert.Equal(woNo, Convert.ToInt32(site.Sql("SELECT WONo FROM TRANS WHERE CribBin = '1-WO1' AND TypeDescription = 'ISSUE' AND Quantity = 3")));
            Assert.Equal(woNo, Convert.ToInt32(site.Sql("SELECT WONo FROM TRANS WHERE CribBin = '1-WO1B' AND TypeDescription = 'ISSUE' AND Quantity = 2")));
            // 5 less the 3 of the task leaves 2.
            Assert.Equal(2, BinQuantity("1-WO1"));
        }

        [Fact]
        public void PickAKitToIssueItsComponents()
        {
            // The component has 3 in its bin; the kit item (type 4) has none.
            Stock("KITS1-C", 0, "1-KITS1", 3);
            Stock("KITS1-KIT", 4, null, 0);
            // One kit holds 2 of the component.
            site.Sql("INSERT INTO KIT (KitNumber, ItemNumber, Quantity, KitSequence) VALUES ('KITS1-KIT', 'KITS1-C', 2, 1)");
            SiteClient browser;
            string pageId;
            SitePage screen = OpenIssue("KITS1", "KITS1-TO", out browser, out pageId);

            // The kit popup is opened from the link the issue screen holds.
            SitePage lookup = browser.Get(Regex.Match(screen.Html, "href=\"/(Go/Kit/_KitSelectionPopup/[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&"));
            Assert.Contains("<td>KITS1-KIT</td>", lookup.Html);

            // Two kits need 4 of the component, the bin holds 3: the shortages are shown instead.
            browser.Post("Go/Kit/KitQtyUpdate/", Form("pageId", pageId, "propertyname", "txtqty_KITS1-KIT", "value", "2"));
            Assert.Contains("\"ShowShortagesPopup\":true", browser.Post("Go/IssueItems/KitSelectionOkay/", Form("pageId", pageId, "index", "0", "issueIncomplete", "False")).Html);
            // The shortage row reads component, needed, short: 2 kits of 2 need 4, the bin holds
            // 3, so 1 is short.
            Assert.Contains("<td>KITS1-C</td><td>4</td><td>1</td>", browser.Get("Go/Kit/_KitInsufficientQtyPopUp/?pageId=" + pageId).Html);

            // The popup is fetched again before the quantity is set to 1.
            browser.Get("Go/Kit/_KitSelectionPopup/?pageId=" + pageId);
            browser.Post("Go/Kit/KitQtyUpdate/", Form("pageId", pageId, "propertyname", "txtqty_KITS1-KIT", "value", "1"));
            // One kit needs 2 of the 3, so the components go on the pick list.
            Assert.Contains("\"status\":true", browser.Post("Go/IssueItems/KitSelectionOkay/", Form("pageId", pageId, "index", "0", "issueIncomplete", "False")).Html);
            SitePage list = browser.Post("Go/IssueItems/_IssuePickList/", Form("pageId", pageId));
            Assert.Contains("<td>1-KITS1</td><td>KITS1-C</td>", list.Html);
            // The component's line carries the kit's 2.
            Assert.Contains("value=\"2\"", list.Html);
        }

        [Fact]
        public void ReserveItemsThenIssueTheReservation()
        {
            // 6 in the bin, 4 of them reserved.
            Stock("RSV1-IT", 0, "1-RSV1", 6);
            SiteClient browser;
            string pageId;
            OpenIssue("RSV1", "RSV1-TO", out browser, out pageId);
            browser.Post("Go/IssueItems/_IssuePickList/", Form("pageId", pageId, "cmd", "add", "key", "1-RSV1", "issueRemaining", "false"));
            browser.Post("Go/IssueItems/UpdateQty/", Form("pageId", pageId, "field", "Quantity_1-RSV1__", "value", "4"));

            SitePage reserved = browser.Post("Go/IssueItems/ReserveItems/", Form("pageId", pageId));
            // The reservation number is read from the JSON answer; an empty match fails below.
            string reservation = Regex.Match(reserved.Html, "\"ReservationNo\":(\\d+)").Groups[1].Value;
            Assert.NotEqual("", reservation);
            Assert.Equal(4, Convert.ToInt32(site.Sql("SELECT ReservationQuantity FROM RESERVATIONDETAIL WHERE ReservationNo = @0 AND ReservationCribBin = '1-RSV1'", reservation)));
            // A reservation leaves the bin at its 6.
            Assert.Equal(6, BinQuantity("1-RSV1"));

            // Later: the reservation is picked from the list, printed, and issued.
            SitePage screen = browser.Get("IssueItems/IssueItems");
            pageId = PageId(screen);
            Assert.Contains("<td>" + reservation + "</td><td>RSV1-TO</td>", browser.Get("Go/IssueItems/_ReservationPopup/?pageId=" + pageId).Html);
            // An existing reservation answers with its own number as status; the unknown 999999
            // answers with an error.
            Assert.Contains("\"status\":" + reservation, browser.Post("Go/IssueItems/PrintReservationReport/", Form("pageId", pageId, "key", reservation)).Html);
            Assert.Contains("\"error\":", browser.Post("Go/IssueItems/PrintReservationReport/", Form("pageId", pageId, "key", "999999")).Html);
            // Selecting the reservation puts its lines on the pick list of this page id.
            Assert.Contains("\"status\":true,\"error\":\"\"", browser.Post("Go/IssueItems/ReservationSelectOkay/", Form("pageId", pageId, "key", reservation)).Html);
            Assert.Contains("<td>1-RSV1</td>", browser.Post("Go/IssueItems/_IssuePickList/", Form("pageId", pageId)).Html);

            Assert.Contains("\"status\":true", browser.Post("Go/IssueItems/ItemIssueClick/", Form("pageId", pageId, "cmd", "issue", "status", "0")).Html);
            // Issuing takes the 4 reserved: 6 less 4 leaves 2, and the detail records 4 actually
            // issued.
            Assert.Equal(2, BinQuantity("1-RSV1"));
            Assert.Equal(4, Convert.ToInt32(site.Sql("SELECT ReservationActualQuantity FROM RESERVATIONDETAIL WHERE ReservationNo = @0", reservation)));
            // Filled: the reservation is closed.
            Assert.Equal(3, Convert.ToInt32(site.Sql("SELECT ReservationStatus FROM RESERVATION WHERE ReservationNo = @0", reservation)));
        }

        [Fact]
        public void TheIssueOfALotTrackedItemWaitsForItsLot()
        {
            // A lot-tracked item (TrackLotNumber 1), 10 in its bin, with lots A of 4 and B of 6.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, ItemType, TrackLotNumber) VALUES ('LOTI1-IT', 'Glue', 0, 1);" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity, Quantity, DefaultQty, ItemType, Serialized) VALUES ('1-LOTI1', 1, 'A', 'LOTI1-IT', 10, 10, 1, 0, 0);" +
                "INSERT INTO LOTNUMBER (LotItemNumber, LotNumber, LotTotalQuantity, LotInactive) VALUES ('LOTI1-IT', 'LOTI1-A', 4, 0), ('LOTI1-IT', 'LOTI1-B', 6, 0)");
            // LotNo is the lot's generated key, which the lot form posts, not the lot number
            // LOTI1-B.
            string lot = site.Sql("SELECT LotNo FROM LOTNUMBER WHERE LotNumber = 'LOTI1-B'").ToString();
            SiteClient browser;
            string pageId;
            SitePage screen = OpenIssue("LOTI1", "LOTI1-TO", out browser, out pageId);
            // The pick list's row form for 1-LOTI1 adds the line.
            SendForm(browser, screen, "_IssuePickList", "value=\"1-LOTI1\"", "cmd", "add");

            // The issue asks the line's lot; the pick list then offers the item's lots (and the lot popup), not the item-limit override.
            Assert.Contains("\"LotNumber\":\"true\",\"ItemNumber\":\"LOTI1-IT\"", SendForm(browser, screen, "ItemIssueClick", null, "cmd", "issue").Html);
            Assert.Equal(10, BinQuantity("1-LOTI1"));
            SitePage list = browser.Get("Go/IssueItems/_IssuePickList/?pageId=" + pageId);
            Assert.Contains(">LOTI1-B</option>", list.Html);
            Assert.Contains("href=\"/Go/LotNumber/_LotNumberPopup/?ItemNumber=LOTI1-IT", list.Html);
            Assert.DoesNotContain("_OverrideItemLimitPopup", list.Html);
            // The lot form is the one on the pick list, sent with lot B's LotNo.
            Assert.Contains("\"status\":true", SendForm(browser, list, "LotNumberOkay", null, "lotNo", lot).Html);
            Assert.Contains("\"status\":true", SendForm(browser, screen, "ItemIssueClick", null, "cmd", "issue").Html);

            Assert.Equal(lot, site.Sql("SELECT LotNo FROM TRANS WHERE CribBin = '1-LOTI1' AND TypeDescription = 'ISSUE'").ToString());
            // The line was never given a quantity, and lot B's 6 drop by one to 5.
            Assert.Equal(5, Convert.ToInt32(site.Sql("SELECT LotTotalQuantity FROM LOTNUMBER WHERE LotNo = @0", lot)));
        }

        [Fact]
        public void ChangeABinQuantityFromTheIssueScreen()
        {
            Stock("ADJ1-IT", 0, "1-ADJ1", 5);
            SiteClient browser;
            SitePage screen = OpenFromMenu("ADJ1", "/IssueItems/IssueItems", out browser);
            string pageId = PageId(screen);
            // The bin changer is linked per crib bin from the screen.
            SitePage popup = browser.Get(Regex.Match(screen.Html, "href=\"/(Go/IssueItems/BinQtyChanger/1-ADJ1[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&"));
            Assert.Contains("action=\"/Go/IssueItems/YesBinQtyChngr/\"", popup.Html);

            // The whole form is kept and only NewBinQuantity changed between the two posts.
            var change = Form("pageId", pageId, "NewBinQuantity", "-1", "AdjustmentAmount", "0", "ReasonCode", "", "Comment", "recount", "LotNumber", "",
                "UnitCost", "1", "BinQtyConsignmentOption", "0", "IncludeAdjustment", "false", "UpdateLastCount", "false");
            SitePage refused = browser.Post("Go/IssueItems/YesBinQtyChngr/", change);
            Assert.Contains("\"status\":false", refused.Html);
            Assert.Contains("The bin quantity cannot be negative.", refused.Html);
            // The refused change leaves the bin at its 5.
            Assert.Equal(5, BinQuantity("1-ADJ1"));

            change["NewBinQuantity"] = "8";
            Assert.Contains("\"status\":true", browser.Post("Go/IssueItems/YesBinQtyChngr/", change).Html);
            // The change sets the bin to 8 and writes an ADJUS row whose detail carries the
            // comment.
            Assert.Equal(8, BinQuantity("1-ADJ1"));
            Assert.Equal("recount", site.Sql("SELECT d.TransComment FROM TRANS t JOIN TRANSDETAIL d ON d.TransNo = t.TransNumber WHERE t.CribBin = '1-ADJ1' AND t.TypeDescription = 'ADJUS'"));
        }

        /// <summary>A lot-tracked item with a bin of it in crib 1 and a lot; the lot's LotNo.</summary>
        string LotStock(string item, string cribBin, int quantity, string lotNumber)
        {
            // The item is durable (type 2), tracks lots, and the lot's total starts at the bin's
            // quantity.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, ItemType, TrackLotNumber) VALUES (@0, @0, 2, 1);" +
                "INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity, Quantity, DefaultQty, ItemType, Serialized) VALUES (@1, 1, @1, @0, @2, @2, 1, 2, 0);" +
                "INSERT INTO LOTNUMBER (LotItemNumber, LotNumber, LotTotalQuantity, LotInactive) VALUES (@0, @3, @2, 0)", item, cribBin, quantity, lotNumber);
            // The LotNo generated for the lot, read back by its lot number, so each call needs a
            // lot number of its own.
            return site.Sql("SELECT LotNo FROM LOTNUMBER WHERE LotNumber = @0", lotNumber).ToString();
        }

        [Fact]
        public void ReceiveALotTrackedItemIntoItsLot()
        {
            // The bin and the lot start empty; the order line is for 4.
            string lot = LotStock("RLT1-IT", "1-RLT1", 0, "RLT1-A");
            string line = Order(91039, "RLT1-IT", "1-RLT1", 4).ToString();
            SiteClient browser;
            SitePage screen = OpenFromMenu("RLT1", "/RECEIVEITEMS/RECEIVEITEMS", out browser);
            // The received quantity is set by line id, RecdQuantity 4.
            browser.Post("Go/ReceiveItems/ReceiveUpdateValue/", Form("pageId", PageId(screen), "key", line, "field", "RecdQuantity", "value", "4"));

            // The receive asks the line's lot and offers the item's lots.
            SitePage asked = SendForm(browser, screen, "ReceiveItemsClick", null, "cmd", "RECEIVE");
            Assert.Contains(">RLT1-A</option>", asked.Html);
            Assert.Equal(0, BinQuantity("1-RLT1"));
            // The lot form on the answer page posts the LotNo; the receive is then sent again.
            SendForm(browser, asked, "LotNumberOkay", null, "lotNo", lot);
            Assert.Contains("1 items received successfully", SendForm(browser, screen, "ReceiveItemsClick", null, "cmd", "RECEIVE").Html);
            // The 4 received go into the bin and the RECVE row carries the lot.
            Assert.Equal(4, BinQuantity("1-RLT1"));
            Assert.Equal(lot, site.Sql("SELECT LotNo FROM TRANS WHERE CribBin = '1-RLT1' AND TypeDescription = 'RECVE'").ToString());
        }

        [Fact]
        public void ReturnALotTrackedItemWithItsLot()
        {
            string lot = LotStock("RLR1-IT", "1-RLR1", 1, "RLR1-A");
            site.AddEmployee("RLR1-BY", "x");
            // The checkout is inserted directly, 1 out to RLR1-BY, whose id becomes the return's
            // gridkey.
            site.Sql("INSERT INTO CHECKOUT (Employee, Item, CribBin, Quantity, DateIssued) VALUES ('RLR1-BY', 'RLR1-IT', '1-RLR1', 1, NOW())");
            string checkout = site.Sql("SELECT Id FROM CHECKOUT WHERE Employee = 'RLR1-BY'").ToString();
            SiteClient browser;
            string pageId = PageId(OpenFromMenu("RLR1", "/RETURNITEMS/RETURNITEMS", out browser));
            browser.Post("Go/ReturnItems/_ReturnEmployeeCallback/", Form("pageId", pageId, "EmployeeID", "RLR1-BY", "AllCribs", "false"));
            Assert.Contains("\"item\":\"RLR1-IT\"", browser.Post("Go/ReturnItems/AddItem/", Form("pageId", pageId, "cmd", "add", "gridkey", checkout, "returncode", "0")).Html);

            // The return list offers the line's lots.
            SitePage list = browser.Get("Go/ReturnItems/_ReturnBinGrid/?pageId=" + pageId);
            Assert.Contains(">RLR1-A</option>", list.Html);
            // cmd OK confirms the lot chosen on the return list.
            SendForm(browser, list, "LotNumberDone", null, "lotNo", lot, "cmd", "OK");
            Assert.Contains("Returned 1 of 1 items successfully", browser.Post("Go/ReturnItems/ReturnItemsClick/", Form("pageId", pageId, "cmd", "return", "status", "1")).Html);
            // 1 in the bin plus the 1 returned makes 2, and the RETN row carries the lot.
            Assert.Equal(2, BinQuantity("1-RLR1"));
            Assert.Equal(lot, site.Sql("SELECT LotNo FROM TRANS WHERE CribBin = '1-RLR1' AND TypeDescription = 'RETN'").ToString());
        }

        [Fact]
        public void ReturnCheckedOutItemsAndNewStock()
        {
            // A durable item, 2 in the bin, and 3 checked out to RET1-BY.
            Stock("RET1-IT", 2, "1-RET1", 2);
            site.AddEmployee("RET1-BY", "x");
            site.Sql("INSERT INTO CHECKOUT (Employee, Item, CribBin, Quantity, DateIssued) VALUES ('RET1-BY', 'RET1-IT', '1-RET1', 3, NOW())");
            string checkout = site.Sql("SELECT Id FROM CHECKOUT WHERE Employee = 'RET1-BY'").ToString();
            SiteClient browser;
            // The menu links the screen in capitals.
            SitePage screen = OpenFromMenu("RET1", "/RETURNITEMS/RETURNITEMS", out browser);
            string pageId = PageId(screen);
            Assert.Contains("<td>1-RET1</td><td>RET1-IT</td>", screen.Html);

            Assert.Contains("Employee &#39;NOBODY2&#39; does not exist.",
                browser.Post("Go/ReturnItems/_ReturnEmployeeCallback/", Form("pageId", pageId, "EmployeeID", "NOBODY2", "AllCribs", "false")).Html);
            SitePage checkouts = browser.Post("Go/ReturnItems/_ReturnEmployeeCallback/", Form("pageId", pageId, "EmployeeID", "RET1-BY", "AllCribs", "false"));
            Assert.Contains("<td>RET1-BY</td><td>RET1-IT</td><td>1-RET1</td>", checkouts.Html);

            // The checkout's id is the grid key of the line to return; return code 0 returns it to
            // the bin.
            Assert.Contains("\"success\":true", browser.Post("Go/ReturnItems/AddItem/", Form("pageId", pageId, "cmd", "add", "gridkey", checkout, "returncode", "0")).Html);
            // 4 is refused, as only 3 are checked out; 2 are then returned.
            Assert.Contains("\"success\":false", browser.Post("Go/ReturnItems/ReturnUpdateValue/", Form("pageId", pageId, "key", checkout, "field", "Quantity", "value", "4")).Html);
            browser.Post("Go/ReturnItems/ReturnUpdateValue/", Form("pageId", pageId, "key", checkout, "field", "Quantity", "value", "2"));
            // New stock back into the bin (return code New) goes with it.
            browser.Post("Go/ReturnItems/AddItem/", Form("pageId", pageId, "cmd", "add", "gridkey", "1-RET1", "returncode", "1"));
            // The new-stock line has an empty cell where the employee would be.
            Assert.Contains("<td>RET1-IT</td><td></td><td>New</td>", browser.Get("Go/ReturnItems/_ReturnBinGrid/?pageId=" + pageId).Html);

            SitePage done = browser.Post("Go/ReturnItems/ReturnItemsClick/", Form("pageId", pageId, "cmd", "return", "status", "1"));
            Assert.Contains("Returned 2 of 2 items successfully", done.Html);
            // 2 seeded plus the 2 returned and the 1 of new stock make 5.
            Assert.Equal(5, BinQuantity("1-RET1"));
            // 3 checked out less the 2 returned leaves 1 on the checkout.
            Assert.Equal(1, Convert.ToInt32(site.Sql("SELECT Quantity FROM CHECKOUT WHERE Id = @0", checkout)));
            // One RETN row for the checkout and one RETNW row for the new stock.
            Assert.Equal(2L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM TRANS WHERE CribBin = '1-RET1' AND TypeDescription IN ('RETN', 'RETNW')")));
        }

        [Fact]
        public void AReturnToScrapNeedsAReasonAndLeavesTheBin()
        {
            // A durable item, 2 in the bin, 1 checked out, and a reason code to scrap with.
            Stock("RSC1-IT", 2, "1-RSC1", 2);
            site.AddEmployee("RSC1-BY", "x");
            site.Sql("INSERT INTO CHECKOUT (Employee, Item, CribBin, Quantity, DateIssued) VALUES ('RSC1-BY', 'RSC1-IT', '1-RSC1', 1, NOW());" +
                "INSERT INTO TRANSREASON (TransReasonCode) VALUES ('RSC1-BROKEN')");
            string checkout = site.Sql("SELECT Id FROM CHECKOUT WHERE Employee = 'RSC1-BY'").ToString();
            SiteClient browser;
            string pageId = PageId(OpenFromMenu("RSC1", "/RETURNITEMS/RETURNITEMS", out browser));
            browser.Post("Go/ReturnItems/_ReturnEmployeeCallback/", Form("pageId", pageId, "EmployeeID", "RSC1-BY", "AllCribs", "false"));
            // Return code 3 scraps the line.
            browser.Post("Go/ReturnItems/AddItem/", Form("pageId", pageId, "cmd", "add", "gridkey", checkout, "returncode", "3"));
            // The return list, posted with the scrap code, asks for a reason; the return then
            // fails while none is set.
            Assert.Contains("A reason code is required to scrap a returned item.", browser.Post("Go/ReturnItems/_ReturnBinGrid/", Form("pageId", pageId, "returncode", "3")).Html);
            Assert.DoesNotContain("Returned 1 of 1", browser.Post("Go/ReturnItems/ReturnItemsClick/", Form("pageId", pageId, "cmd", "return", "status", "1")).Html);

            // The reason is set on the line keyed by its checkout id.
            browser.Post("Go/ReturnItems/ReturnUpdateValue/", Form("pageId", pageId, "key", checkout, "field", "TransReasonCode", "value", "RSC1-BROKEN"));
            Assert.Contains("Returned 1 of 1 items successfully", browser.Post("Go/ReturnItems/ReturnItemsClick/", Form("pageId", pageId, "cmd", "return", "status", "1")).Html);
            // The scrapped item doesn't go into the bin: it stays at 2.
            Assert.Equal(2, BinQuantity("1-RSC1"));
            // The whole checkout of 1 is returned, so its row is gone.
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM CHECKOUT WHERE Employee = 'RSC1-BY'")));
            // The SCRAP row's detail carries the reason.
            Assert.Equal("RSC1-BROKEN", site.Sql("SELECT d.TransReasonCode FROM TRANS t JOIN TRANSDETAIL d ON d.TransNo = t.TransNumber WHERE t.CribBin = '1-RSC1' AND t.TypeDescription = 'SCRAP'"));
        }

        /// <summary>A purchase order of a supplier with one line into the bin; the line's id.</summary>
        int Order(int po, string item, string cribBin, int quantity, bool atInspection = false)
        {
            // The supplier is inserted only when missing, as the tests share it.
            site.Sql("INSERT INTO VENDOR (VendorNumber, VendorName) SELECT 'RCV-V', 'Supplier' FROM DUAL WHERE NOT EXISTS (SELECT * FROM VENDOR WHERE VendorNumber = 'RCV-V');" +
                "INSERT INTO PO (PONumber, POStatusNo, PODate, Vendor) VALUES (@0, 1, NOW(), 'RCV-V');" +
                "INSERT INTO PODETAIL (PONumber, Item, CribBin, Crib, Quantity, Cost, DateOrdered, VendorNumber, RequiresInspection, ToInspectionDate) VALUES (@0, @1, @2, 1, @3, 2.5, NOW(), 'RCV-V', @4, @5)",
                po, item, cribBin, quantity, atInspection ? 1 : 0, atInspection ? (object)DateTime.Now : null);
            // The line's id, read back by PO number, so each call needs a PO number not used
            // before.
            return Convert.ToInt32(site.Sql("SELECT Id FROM PODETAIL WHERE PONumber = @0", po));
        }

        [Fact]
        public void ReceiveAPurchaseOrderLineIntoItsBin()
        {
            // 1 in the bin, 4 on order.
            Stock("RCV1-IT", 0, "1-RCV1", 1);
            string line = Order(91001, "RCV1-IT", "1-RCV1", 4).ToString();
            SiteClient browser;
            SitePage screen = OpenFromMenu("RCV1", "/RECEIVEITEMS/RECEIVEITEMS", out browser);
            string pageId = PageId(screen);
            Assert.Contains("<td>91001</td><td>" + line + "</td><td>RCV1-IT</td>", screen.Html);

            Assert.Contains("Crib bin \\u0027NO-BIN\\u0027 does not exist.",
                browser.Post("Go/ReceiveItems/ReceiveUpdateValue/", Form("pageId", pageId, "key", line, "field", "CribBin", "value", "NO-BIN")).Html);
            // The line is set back to its own bin before the quantity.
            browser.Post("Go/ReceiveItems/ReceiveUpdateValue/", Form("pageId", pageId, "key", line, "field", "CribBin", "value", "1-RCV1"));
            // 3 of the 4 ordered come: the line is received with 3, the 1 left stays open on a line of its own.
            browser.Post("Go/ReceiveItems/ReceiveUpdateValue/", Form("pageId", pageId, "key", line, "field", "RecdQuantity", "value", "3"));
            Assert.Contains("1 items received successfully", browser.Post("Go/ReceiveItems/ReceiveItemsClick/", Form("pageId", pageId, "cmd", "RECEIVE")).Html);

            // 1 in the bin plus the 3 received makes 4.
            Assert.Equal(4, BinQuantity("1-RCV1"));
            // The line itself now holds 3 and is received; its RECVE row carries the PO number as
            // RelatedKey.
            Assert.Equal(3, Convert.ToInt32(site.Sql("SELECT Quantity FROM PODETAIL WHERE Id = @0 AND Received IS NOT NULL", line)));
            Assert.Equal("91001", site.Sql("SELECT RelatedKey FROM TRANS WHERE CribBin = '1-RCV1' AND TypeDescription = 'RECVE'"));
            // The new line keeps the 1 left, still open, and the screen lists it again.
            string rest = site.Sql("SELECT Id FROM PODETAIL WHERE PONumber = 91001 AND Received IS NULL AND Quantity = 1").ToString();
            Assert.Contains("<td>91001</td><td>" + rest + "</td>", browser.Get("RECEIVEITEMS/RECEIVEITEMS").Html);

            // A new bin for the line's item from the grid's popup: a bin outside the crib-bin pattern is refused.
            SitePage popup = browser.Get(Regex.Match(screen.Html, "href=\"/(Go/ReceiveItems/_AddCribBinPopUp[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&"));
            // 1-RCV1B is refused and 01-RCV1B accepted; the popup creates the bin for the line's
            // item.
            Assert.Contains("Crib-Bin does not match regular expression", browser.Submit(popup, Form("CribBin", "1-RCV1B", "Bin", "RCV1B")).Html);
            Assert.Contains("\"Success\":true", browser.Submit(popup, Form("CribBin", "01-RCV1B", "Bin", "RCV1B")).Html);
            Assert.Equal("RCV1-IT", site.Sql("SELECT Item FROM STATION WHERE CribBin = '01-RCV1B'"));
            // Its quantity (the changer reads the bin the popup left as the page's bin; here it only validates): a negative one is refused.
            SitePage qty = browser.Get(Regex.Match(popup.Html, "href=\"/(Go/ReceiveItems/BinQtyChanger/[^\"]*)\"").Groups[1].Value.Replace("&amp;", "&"));
            // -1 is refused and 6 accepted, yet the new bin stays at 0.
            Assert.Contains("\"Success\":false", browser.Submit(qty, Form("NewBinQuantity", "-1")).Html);
            Assert.Contains("\"Success\":true", browser.Submit(qty, Form("NewBinQuantity", "6")).Html);
            Assert.Equal(0, BinQuantity("01-RCV1B"));
        }

        [Fact]
        public void ReceiveALineFromTheListOfAllCribs()
        {
            // The bin starts empty; 2 are ordered.
            Stock("RAC1-IT", 0, "1-RAC1", 0);
            string line = Order(90990, "RAC1-IT", "1-RAC1", 2).ToString();
            SiteClient browser;
            SitePage screen = OpenFromMenu("RAC1", "/RECEIVEITEMS/RECEIVEITEMS", out browser);
            // The grid's form whose ALLCRIBS value matches switches the list to all cribs.
            SitePage all = SendForm(browser, screen, "_ReceiveItemsGrid", "value=\"ALLCRIBS\"", "cmd", "ALLCRIBS");
            // Each row of the list switched to carries its own line.
            SendForm(browser, all, "ReceiveUpdateValue", "name=\"key\" value=\"" + line + "\"", "value", "2");
            Assert.Contains("1 items received successfully", SendForm(browser, screen, "ReceiveItemsClick", null, "cmd", "RECEIVE").Html);
            // The 2 received go into the empty bin.
            Assert.Equal(2, BinQuantity("1-RAC1"));
        }

        [Fact]
        public void LinesSentToInspectionStayOutOfTheBinUntilTheyPass()
        {
            Stock("RIN1-IT", 0, "1-RIN1", 1);
            // RequiresInspection is set afterwards, so the line has no ToInspectionDate until it
            // is received.
            int required = Order(91006, "RIN1-IT", "1-RIN1", 2);
            site.Sql("UPDATE PODETAIL SET RequiresInspection = 1 WHERE Id = @0", required);
            // This line doesn't require inspection; it is sent there by hand.
            int asked = Order(91007, "RIN1-IT", "1-RIN1", 3);
            SiteClient browser;
            // The screen is opened with the right to inspect purchased items.
            SitePage screen = OpenFromMenu("RIN1", "/RECEIVEITEMS/RECEIVEITEMS", out browser, "Purchasing:Inspect Purchased Items");
            string pageId = PageId(screen);

            // A line that requires inspection goes there when received; another when sent there.
            browser.Post("Go/ReceiveItems/ReceiveUpdateValue/", Form("pageId", pageId, "key", required.ToString(), "field", "RecdQuantity", "value", "2"));
            Assert.Contains("1 items received successfully", browser.Post("Go/ReceiveItems/ReceiveItemsClick/", Form("pageId", pageId, "cmd", "RECEIVE")).Html);
            browser.Post("Go/ReceiveItems/ReceiveUpdateValue/", Form("pageId", pageId, "key", asked.ToString(), "field", "RecdQuantity", "value", "3"));
            Assert.Contains("1 items successfully sent to inspection", browser.Post("Go/ReceiveItems/ReceiveItemsClick/", Form("pageId", pageId, "cmd", "TOINSPECTION")).Html);
            // Neither line reaches the bin, which stays at its 1.
            Assert.Equal(1, BinQuantity("1-RIN1"));
            // Both lines are at inspection and neither received.
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM PODETAIL WHERE PONumber IN (91006, 91007) AND (ToInspectionDate IS NULL OR Received IS NOT NULL)")));

            // At inspection: one line is taken back to be received again, the other passes into the bin.
            SitePage inspect = browser.Get("RECEIVEITEMS/INSPECTRECEIPTS");
            pageId = PageId(inspect);
            Assert.Contains("<td>91006</td>", inspect.Html);
            // The line to take back is chosen by setting its received quantity.
            browser.Post("Go/ReceiveItems/ReceiveUpdateValue/", Form("pageId", pageId, "key", asked.ToString(), "field", "RecdQuantity", "value", "3"));
            Assert.Contains("1 items successfully cancelled from inspection", browser.Post("Go/ReceiveItems/ReceiveItemsClick/", Form("pageId", pageId, "cmd", "CANCELINSPECTION")).Html);
            // The line taken back has no ToInspectionDate; the cast gives null as well when the
            // column is DBNull.
            Assert.Null(site.Sql("SELECT ToInspectionDate FROM PODETAIL WHERE Id = @0", asked) as DateTime?);
            browser.Post("Go/ReceiveItems/ReceiveUpdateValue/", Form("pageId", pageId, "key", required.ToString(), "field", "RecdQuantity", "value", "2"));
            Assert.Contains("1 items received successfully", browser.Post("Go/ReceiveItems/ReceiveItemsClick/", Form("pageId", pageId, "cmd", "RECEIVE")).Html);
            // 1 in the bin plus the 2 passed makes 3, and the cancelled line is on the receive
            // screen again.
            Assert.Equal(3, BinQuantity("1-RIN1"));
            Assert.Contains("<td>91007</td>", browser.Get("RECEIVEITEMS/RECEIVEITEMS").Html);
        }

        [Fact]
        public void ScrapPartOfAReceivedLine()
        {
            // 1 in the bin, 6 on order.
            Stock("SCR1-IT", 0, "1-SCR1", 1);
            string line = Order(91002, "SCR1-IT", "1-SCR1", 6).ToString();
            SiteClient browser;
            SitePage screen = OpenFromMenu("SCR1", "/RECEIVEITEMS/RECEIVEITEMS", out browser);
            string pageId = PageId(screen);
            // The scrap popup starts at the line's full quantity, 6.
            Assert.Contains("name=\"ScrapQuantity\" type=\"text\" value=\"6\"", browser.Get("Go/ReceiveItems/_ConfirmScrapPopUp/?key=" + line + "&pageId=" + pageId).Html);

            SitePage refused = browser.Post("Go/ReceiveItems/UpdateConfirmScrapPopUp/", Form("pageId", pageId, "key", line, "ScrapQuantity", "7", "TransReasonCode", "null", "Comment", "x"));
            // 7 is above the line's 6, so it is refused with the range.
            Assert.Contains("The scrap quantity must be between 1 and 6.", refused.Html);
            // TransReasonCode is sent as the string "null".
            Assert.Contains("\"success\":true", browser.Post("Go/ReceiveItems/UpdateConfirmScrapPopUp/", Form("pageId", pageId, "key", line, "ScrapQuantity", "2", "TransReasonCode", "null", "Comment", "dented")).Html);

            // 6 ordered less 2 scrapped leaves 4 on the line; the SCRPR row carries the comment.
            Assert.Equal(4, Convert.ToInt32(site.Sql("SELECT Quantity FROM PODETAIL WHERE Id = @0", line)));
            Assert.Equal("dented", site.Sql("SELECT d.TransComment FROM TRANS t JOIN TRANSDETAIL d ON d.TransNo = t.TransNumber WHERE t.CribBin = '1-SCR1' AND t.TypeDescription = 'SCRPR'"));
            // Scrapping from receiving leaves the bin at its 1.
            Assert.Equal(1, BinQuantity("1-SCR1"));
        }

        [Fact]
        public void FailTheInspectionOfAReceiptIntoAReturnOrder()
        {
            // A durable item with an empty bin, and a line of 3 already at inspection.
            Stock("INS1-IT", 2, "1-INS1", 0);
            string line = Order(91003, "INS1-IT", "1-INS1", 3, true).ToString();
            // Without the right to inspect, the screen is refused.
            site.AddEmployee("INS1-NO", "PwINS1-NO");
            // Logged on without the inspection right, the screen answers with the error page and
            // shows no line.
            SitePage denied = site.LogIn("INS1-NO", "PwINS1-NO").Get("RECEIVEITEMS/INSPECTRECEIPTS");
            Assert.Equal("Error", denied.Title);
            Assert.Contains("Authorization Denied", denied.Html);
            Assert.DoesNotContain("91003", denied.Html);

            site.AddEmployee("INS1", "PwINS1", "Purchasing:Inspect Purchased Items");
            SiteClient browser = site.LogIn("INS1", "PwINS1");
            // With the right, the menu links the inspection screen.
            Assert.Contains("href=\"/RECEIVEITEMS/INSPECTRECEIPTS\"", browser.Get("Go/Home/Index/").Html);
            SitePage screen = browser.Get("RECEIVEITEMS/INSPECTRECEIPTS");
            Assert.Contains("<td>91003</td><td>" + line + "</td>", screen.Html);
            // No line chosen: nothing to fail.
            Assert.Contains("No line item selected", SendForm(browser, screen, "_JsonFailInspection", null).Html);

            // 1 of the 3 fails: it goes back to the supplier on a return order, the other 2 stay at inspection on a line of their own.
            SendForm(browser, screen, "ReceiveUpdateValue", "value=\"RecdQuantity\"", "value", "3");
            Assert.Contains("\"success\":true", SendForm(browser, screen, "_JsonFailInspection", null).Html);
            SitePage popup = browser.Get(HttpUtility.HtmlDecode(Regex.Match(screen.Html, "href=\"/([^\"]*/_FailInspection[^\"]*)\"").Groups[1].Value));
            // The popup shows where it is in the queue of lines to fail: 1 / 1.
            Assert.Contains("1 / 1", popup.Html);
            SitePage failed = SendForm(browser, popup, "UpdateFailReceiptsPopUp", null, "FailQuantity", "1", "TransReasonCode", "BAD", "AutoGenerateReturnPO", "true",
                "ReturnPODetailComment", "cracked", "command", "Yes");
            // The answer carries the first return order's number; an empty match fails below.
            string returnPO = Regex.Match(failed.Html, "\"startponumber\":(\\d+)").Groups[1].Value;
            Assert.NotEqual("", returnPO);

            // The original line keeps the 1 failed and is marked returned.
            Assert.NotNull(site.Sql("SELECT ReturnedDate FROM PODETAIL WHERE Id = @0 AND Quantity = 1", line) as DateTime?);
            // The 2 that didn't fail are split onto a new line, still at inspection, neither
            // returned nor received.
            Assert.Equal(1L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM PODETAIL WHERE PONumber = 91003 AND Quantity = 2 AND ToInspectionDate IS NOT NULL AND ReturnedDate IS NULL AND Received IS NULL")));
            // The return order is of type 2 and its line sends the 1 back as -1.
            Assert.Equal(2, Convert.ToInt32(site.Sql("SELECT Type FROM PO WHERE PONumber = @0", returnPO)));
            Assert.Equal(-1, Convert.ToInt32(site.Sql("SELECT Quantity FROM PODETAIL WHERE PONumber = @0 AND Item = 'INS1-IT'", returnPO)));
            // Nothing goes into the bin: it stays at 0.
            Assert.Equal(0, BinQuantity("1-INS1"));
            // The queue is done: another fail finds nothing to fail.
            Assert.Contains("\"success\":false", SendForm(browser, popup, "UpdateFailReceiptsPopUp", null, "FailQuantity", "1", "command", "Yes").Html);
            // The returned line leaves the inspection list; the rest stays on it.
            SitePage again = browser.Get("RECEIVEITEMS/INSPECTRECEIPTS");
            Assert.DoesNotContain("<td>91003</td><td>" + line + "</td>", again.Html);
            // The returned line is gone from the list while the order's other line remains.
            Assert.Contains("<td>91003</td>", again.Html);
        }

        [Fact]
        public void ReceiveTheLinesOfASupplierPONumber()
        {
            Stock("VPO1-IT", 0, "1-VPO1", 0);
            // Two lines of the same item on two orders; only the first gets a supplier PO number.
            string line = Order(91008, "VPO1-IT", "1-VPO1", 2).ToString();
            string other = Order(91009, "VPO1-IT", "1-VPO1", 3).ToString();
            // The supplier PO number goes on the first order's line, and that order's status is
            // set to 0.
            site.Sql("UPDATE PODETAIL SET VendorPONumber = 'VPO1-S', Type = 0 WHERE Id = @0; UPDATE PO SET POStatusNo = 0 WHERE PONumber = 91008", line);
            SiteClient browser;
            SitePage screen = OpenFromMenu("VPO1", "/RECEIVEITEMS/RECEIVEITEMS", out browser);
            // The second order's line is on the screen's list.
            Assert.Contains("<td>91009</td><td>" + other + "</td>", screen.Html);

            // The form whose markup holds vponum is sent with the supplier PO number; the list
            // then holds that order's line only.
            SitePage lines = SendForm(browser, screen, "ReceiveItems", "vponum", "vponum", "VPO1-S");
            Assert.Contains("<td>91008</td><td>" + line + "</td>", lines.Html);
            Assert.DoesNotContain("<td>91009</td>", lines.Html);
            // The Web API's open-order lines give the supplier's PO number too.
            Assert.Contains("\"VendorPONumber\":\"VPO1-S\"", browser.Get("api/SiteOrderingData/GetPODetailList?siteID=DEFAULT&crib=1&ltStatus=All").Html);
            // The line is chosen by its RecdQuantity on the filtered list and received from there.
            SendForm(browser, lines, "ReceiveUpdateValue", "value=\"RecdQuantity\"", "value", "2");
            Assert.Contains("1 items received successfully", SendForm(browser, lines, "ReceiveItemsClick", null, "cmd", "RECEIVE").Html);
            // The 2 received go into the empty bin.
            Assert.Equal(2, BinQuantity("1-VPO1"));
        }

        [Fact]
        public void TheInspectionPageOfOnePurchaseOrderListsItsLines()
        {
            Stock("POI1-IT", 0, "1-POI1", 0);
            // The order's one line, 2 at inspection.
            string line = Order(91004, "POI1-IT", "1-POI1", 2, true).ToString();
            // A second order with no lines, to show each page lists only its own order.
            site.Sql("INSERT INTO PO (PONumber, POStatusNo, PODate, Vendor) VALUES (91005, 1, NOW(), 'RCV-V')");
            site.AddEmployee("POI1", "PwPOI1");
            // This employee has no rights, yet the page answers 200.
            SiteClient browser = site.LogIn("POI1", "PwPOI1");

            SitePage page = browser.Get("Go/InspectReceipts/Properties/91004");
            Assert.Equal(200, page.Status);
            Assert.Contains("91004", page.Html);
            // The row reads line id, item, crib bin and quantity.
            Assert.Contains("<td>" + line + "</td><td>POI1-IT</td><td>1-POI1</td><td>2</td>", page.Html);
            // Another order's page lists its own lines (none here), not the first one's.
            Assert.DoesNotContain("POI1-IT", browser.Get("Go/InspectReceipts/Properties/91005").Html);
        }
    }
}
