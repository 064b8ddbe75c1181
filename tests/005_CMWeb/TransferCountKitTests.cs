/*
 * Drives the site's rework, cycle count, serial count, transfer, kit and satellite stock screens
 * through a SiteClient as a browser would, then checks both the answers and the database rows
 * through the shared SiteFixture. Each test adds its own employee, items, bins and cribs under a
 * prefix of its own, because all tests of the "Site" collection share one site and one database.
 * Send and Follow find forms and links in a page by address fragments and replay them. Many steps
 * post nearly empty forms whose result depends on earlier calls by the same browser, so the steps
 * inside a test must keep their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace ValviVik.Tests.Site
{
    /// <summary>The transfer, rework, cycle count and kit screens as a user runs them on the site.</summary>
    [Collection("Site")]
    public class TransferCountKitTests
    {
        /// <summary>
        /// The one fixture for the whole collection. Rows added by other tests stay in its
        /// database, so queries here filter on this test's own prefixes.
        /// </summary>
        readonly SiteFixture site;

        /// <summary>
        /// xUnit builds a new instance for each test but always hands it the same collection
        /// fixture.
        /// </summary>
        public TransferCountKitTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Pairs of name and value, read two at a time: an odd count throws on the missing value,
        /// and a repeated name keeps its last value. Form() with no pairs gives an empty
        /// dictionary, which posts an empty body.
        /// </summary>
        static Dictionary<string, string> Form(params string[] fields)
        {
            var form = new Dictionary<string, string>();
            for (int i = 0; i < fields.Length; i += 2)
                form[fields[i]] = fields[i + 1];
            return form;
        }

        /// <summary>
        /// What a browser sends with a form of the page: the first form whose action (or one of
        /// whose buttons' formaction) holds ACTION and whose HTML holds HOLDING, with its inputs as
        /// the page gives them (a box only when checked), each select's chosen (else first) option,
        /// then the fields given (what the user types, picks or the button pressed). A GET form
        /// sends them in the address.
        /// </summary>
        static SitePage Send(SiteClient browser, SitePage page, string action, string holding, params string[] fields)
        {
            // The body of each form runs to the first </form> after it (lazy match, Singleline so
            // it crosses line breaks). Forms are tried in page order and the first that fits wins.
            foreach (Match form in Regex.Matches(page.Html, "<form([^>]*)>(.*?)</form>", RegexOptions.Singleline))
            {
                string body = form.Groups[2].Value;
                // A button's formaction that holds ACTION takes precedence over the form's own
                // action. ACTION is escaped, so text such as
                // "RemoveSelectedSerials/?serialid=SIC-S2" is matched literally, and the match
                // ignores case.
                Match button = Regex.Match(body, "formaction=\"([^\"]*" + Regex.Escape(action) + "[^\"]*)\"", RegexOptions.IgnoreCase);
                // Without such a button the form's action attribute is used. It is null when the
                // form has none, and the next check then skips the form.
                string url = button.Success ? button.Groups[1].Value : Attribute(form.Groups[1].Value, "action");
                // A form is skipped when its address lacks ACTION or, if HOLDING is given, its
                // HTML lacks HOLDING. && binds tighter than ||, so a null HOLDING accepts any
                // form, and an empty ACTION matches every address because IndexOf of "" is 0.
                if (url == null || url.IndexOf(action, StringComparison.OrdinalIgnoreCase) < 0 || holding != null && !body.Contains(holding))
                    continue;
                // Inputs keep the first value of a name. Selects and the given fields later
                // overwrite by name.
                var values = new Dictionary<string, string>();
                foreach (Match input in Regex.Matches(body, "<input[^>]*>"))
                {
                    string name = Attribute(input.Value, "name");
                    // Only checkboxes are filtered: one counts only when its tag holds " checked".
                    // Any other input, hidden fields and buttons included, is sent with its value
                    // attribute, or with an empty string when it has none.
                    if (name != null && !values.ContainsKey(name) && (Attribute(input.Value, "type") != "checkbox" || input.Value.Contains(" checked")))
                        values[name] = Attribute(input.Value, "value") ?? string.Empty;
                }
                // Each select sends its option whose tag holds "selected", else its first option.
                // A select without options sends an empty string.
                foreach (Match select in Regex.Matches(body, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
                {
                    Match chosen = Regex.Match(select.Groups[2].Value, "<option[^>]*selected[^>]*>");
                    if (!chosen.Success)
                        chosen = Regex.Match(select.Groups[2].Value, "<option[^>]*>");
                    // The option's value attribute is sent, so options must carry one. The
                    // select's name is the dictionary key.
                    values[Attribute(select.Groups[1].Value, "name")] = chosen.Success ? Attribute(chosen.Value, "value") : string.Empty;
                }
                // The caller's fields go last and replace what the page gave. For example,
                // "Quantity", "60" overrides the page's own Quantity input.
                for (int i = 0; i < fields.Length; i += 2)
                    values[fields[i]] = fields[i + 1];
                // Entities such as &amp; are decoded, and the leading slash is dropped so the path
                // is resolved against the site's address, as SiteClient expects.
                url = HttpUtility.HtmlDecode(url).TrimStart('/');
                // A form whose method is GET sends its URL-encoded values as a query string on a
                // Get. Any other form is posted as form fields.
                if (string.Equals(Attribute(form.Groups[1].Value, "method"), "get", StringComparison.OrdinalIgnoreCase))
                    return browser.Get(url + "?" + string.Join("&", values.Select(v => HttpUtility.UrlEncode(v.Key) + "=" + HttpUtility.UrlEncode(v.Value))));
                return browser.Post(url, values);
            }
            // The whole page goes into the message so a failing test shows which forms the page
            // did have.
            throw new InvalidOperationException("No form for " + action + " on " + page.Address + ":\n" + page.Html);
        }

        /// <summary>The page a link of the page (its address holding ADDRESS) leads to.</summary>
        static SitePage Follow(SiteClient browser, SitePage page, string address)
        {
            // The first href that holds ADDRESS, ignoring case, is taken whole. ADDRESS is
            // escaped, so a trailing "?" or a "/" is matched literally.
            Match link = Regex.Match(page.Html, "href=\"([^\"]*" + Regex.Escape(address) + "[^\"]*)\"", RegexOptions.IgnoreCase);
            // A missing link fails the test with the page's HTML in the message, rather than
            // throwing.
            Assert.True(link.Success, "No link to " + address + " on " + page.Address + ":\n" + page.Html);
            // The link is decoded and made relative in the same way as form addresses in Send.
            return browser.Get(HttpUtility.HtmlDecode(link.Groups[1].Value).TrimStart('/'));
        }

        /// <summary>
        /// Reads a double-quoted attribute from a tag and returns null when it is absent.
        /// Single-quoted or unquoted attributes are not found.
        /// </summary>
        static string Attribute(string tag, string name)
        {
            // The whitespace before the name keeps "action" from matching inside "formaction", and
            // "value" from matching a name that ends in it. The first occurrence in the text wins.
            Match value = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            // The value is HTML-decoded, so a value such as "a&amp;b" is compared as "a&b".
            return value.Success ? HttpUtility.HtmlDecode(value.Groups[1].Value) : null;
        }

        /// <summary>An item and its bins in crib 1, "1-BIN" (quantity, maximum) each.</summary>
        void AddItem(string item, params object[] bins)
        {
            // TrackLotNumber as the product writes it (a NULL one fails the item's load).
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, TrackLotNumber) VALUES (@0, @0, 0)", item);
            // The bins come in threes: CribBin, quantity, maximum. Every bin is put in crib 1, and
            // its Bin is the CribBin from the third character on (MySQL SUBSTRING counts from 1),
            // so "1-RWKI" gives "RWKI". Only "1-" names fit. An incomplete last group throws.
            for (int i = 0; i < bins.Length; i += 3)
                site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity, Maximum) VALUES (@0, 1, SUBSTRING(@0, 3), @1, @2, @3)", bins[i], item, bins[i + 1], bins[i + 2]);
        }

        /// <summary>The transaction types the jobs write (a new database lists none).</summary>
        void AddTransTypes(params string[] types)
        {
            // INSERT IGNORE leaves a type that another test already added, so tests can run in any
            // order.
            foreach (string type in types)
                site.Sql("INSERT IGNORE INTO TRANSTYPE (TransType, TypeDescription) VALUES (@0, @0)", type);
        }

        /// <summary>
        /// Stock goes from a bin to the pending rework of its reworked item's bin, and then back.
        /// Both moves are bounded by what the source holds.
        /// </summary>
        [Fact]
        public void BinStockGoesToPendingReworkOfTheReworkedItemAndBackToItsBinButNoMoreThanThereIs()
        {
            // The employee is given no named rights. The screens used here are not among
            // SiteFixture.Functions.
            site.AddEmployee("M2RWK1", "Rwk123");
            AddTransTypes("REWRK");
            // The reworked item's bin starts empty with maximum 10; the item's own bin holds 50
            // with maximum 100.
            AddItem("RWK-R1", "1-RWKR", 0, 10);
            AddItem("RWK-I1", "1-RWKI", 50, 100);
            // Linking the item to its reworked item is what makes the screen offer 1-RWKR as the
            // rework bin.
            site.Sql("UPDATE INVENTRY SET ReworkedItemNumber = 'RWK-R1' WHERE ItemNumber = 'RWK-I1'");
            SiteClient browser = site.LogIn("M2RWK1", "Rwk123");

            // From the menu, the bin is loaded and its rework bin offered.
            SitePage screen = Follow(browser, browser.Get("Go/Home/Index/"), "/BinRework/BinToPendingRework");
            Assert.Equal("Bin To Pending Rework", screen.Title);
            // Posting the bin's Id loads it, and the answer page's forms are reused for the saves
            // that follow.
            screen = Send(browser, screen, "BinToPendingRework", null, "Id", "1-RWKI");
            Assert.Contains("<option value=\"1-RWKR\">1-RWKR</option>", screen.Html);
            // The upper bound is the 50 the bin holds, so 60 is refused and nothing moves.
            Assert.Contains("\"Description\":\"The quantity must be between 1 and 50.\"", Send(browser, screen, "SaveBinToPendingRework", null, "Quantity", "60").Html);
            Assert.Contains("\"IsValid\":true", Send(browser, screen, "SaveBinToPendingRework", null, "Quantity", "5").Html);
            // After moving 5: the item's bin holds 50 - 5 = 45 and the rework bin has 5 pending.
            Assert.Equal("45 5", site.Sql("SELECT CONCAT(i.BinQuantity, ' ', r.PendingRework) FROM STATION i, STATION r WHERE i.CribBin = '1-RWKI' AND r.CribBin = '1-RWKR'"));

            // The back-to-bin screen is opened directly by its query string, not from the menu.
            screen = browser.Get("BinRework/PendingReworkBackToBin?CribBin=1-RWKR");
            Assert.Equal("Pending to Rework Items BACK To Bin", screen.Title);
            // Item, description (AddItem writes the item number as its description) and the 5
            // pending.
            Assert.Contains("RWK-R1 RWK-R1 5", screen.Html);
            Assert.Contains("Bin \\u00271-RWKR\\u0027 has 5 pending rework.", browser.Post("Go/BinRework/SavePendingReworkBackToBin/", Form("CribBin", "1-RWKR", "Quantity", "9")).Html);
            Assert.Contains("\"IsValid\":true", browser.Post("Go/BinRework/SavePendingReworkBackToBin/", Form("CribBin", "1-RWKR", "Quantity", "3")).Html);
            // After 3 go back: the bin holds 0 + 3 = 3 and 5 - 3 = 2 stay pending.
            Assert.Equal("3 2", site.Sql("SELECT CONCAT(BinQuantity, ' ', PendingRework) FROM STATION WHERE CribBin = '1-RWKR'"));
        }

        /// <summary>A cycle count class counted in the crib (12 months a cycle); its number.</summary>
        object AddCycleCountClass(string id, int crib = 1)
        {
            // The class row is written first, and its generated number is read back by ID to link
            // the settings.
            site.Sql("INSERT INTO CYCLECOUNTCLASS (CycleCountClassID, Description) VALUES (@0, @0)", id);
            object classNo = site.Sql("SELECT CycleCountClassNo FROM CYCLECOUNTCLASS WHERE CycleCountClassID = @0", id);
            // Settings for the crib given, with duration 12 and accuracy 95. Crib 0 stands for
            // every crib, as the comments of the tests that pass it say.
            site.Sql("INSERT INTO CYCLECOUNTSETTINGS (Crib, CycleCountClassNo, CycleDuration, SubCycleType, ExpectedAccuracy) VALUES (@1, @0, 12, 0, 95)", classNo, crib);
            // Returned as the boxed value the query gives, ready to pass back into
            // SiteFixture.Sql.
            return classNo;
        }

        /// <summary>
        /// Two bins are scheduled, counted and verified, and the counts then become the bins'
        /// quantities.
        /// </summary>
        [Fact]
        public void BinsOfAClassAreScheduledCountedAndVerifiedAndTheCountsAdjustTheBins()
        {
            site.AddEmployee("M2CCT1", "Cct123");
            AddTransTypes("COUNT");
            // A class set up for every crib (crib 0, as the configuration screen makes it).
            object classNo = AddCycleCountClass("CCT-A", 0);
            // Two bins of one item: 20 and 7, both with maximum 50.
            AddItem("CCT-I1", "1-CCT1", 20, 50, "1-CCT2", 7, 50);
            site.Sql("UPDATE INVENTRY SET CycleCountClassNo = @0 WHERE ItemNumber = 'CCT-I1'", classNo);
            SiteClient browser = site.LogIn("M2CCT1", "Cct123");
            Assert.Contains("href=\"/CycleCounting/CycleCounting\"", browser.Get("Go/Home/Index/").Html);
            SitePage screen = browser.Get("CycleCounting/CycleCounting");
            Assert.Equal("Cycle Counting", screen.Title);

            // The scheduler of crib 1, on the class: more bins than it has are refused, its two bins are scheduled.
            SitePage scheduler = Follow(browser, screen, "BinScheduler/1");
            // The option value shown for "CCT-A " in the class list. It is the list's value, not
            // the class number returned above.
            string index = Regex.Match(scheduler.Html, "<option value=\"(\\d+)\"[^>]*>CCT-A ").Groups[1].Value;
            // The class change answers with the number of bins it covers: both bins of CCT-I1.
            Assert.Contains("\"totalbins\":2,", Send(browser, scheduler, "ClassificationChanged", null, "Class", index).Html);
            // The scheduler is opened again so that its TotalBins field shows the 2 set by the
            // class change.
            scheduler = Follow(browser, screen, "BinScheduler/1");
            Assert.Contains("name=\"TotalBins\" type=\"text\" value=\"2\"", scheduler.Html);
            // Asking for 9 of 2 is answered with status 200 and the message in the page, not with
            // an HTTP error.
            SitePage refused = Send(browser, scheduler, "BinSchedulerClick", null, "cmd", "Ok", "BinsToSched", "9");
            Assert.Equal(200, refused.Status);
            Assert.Contains("Only 2 bin(s) can still be scheduled.", refused.Html);
            Assert.Contains("\"success\":true", Send(browser, scheduler, "BinSchedulerClick", null, "cmd", "Ok", "BinsToSched", "2").Html);

            // The count sheet of the page holds both bins; one count differs, it is verified by changing the bin.
            const string page = "CycleCounting_CycleCounting_";
            // The count sheet of crib 1. Its pageId, the constant above, is what the posts below
            // name.
            SitePage sheet = browser.Get("Go/CycleCounting/CycleCounting/?crib=1");
            Assert.Contains("<td>1-CCT1</td><td>CCT-I1</td>", sheet.Html);
            Assert.Contains("<td>1-CCT2</td><td>CCT-I1</td>", sheet.Html);
            // 1-CCT1 is counted as 18 against the 20 it holds, and the answer stamps the employee
            // who counted.
            Assert.Contains("\"empnumber\":\"M2CCT1\"", browser.Post("Go/CycleCounting/UpdateBinCount/", Form("pageId", page, "key", "1-CCT1", "field", "BinCount", "value", "18")).Html);
            // 1-CCT2 is counted as 7, equal to the 7 it holds.
            browser.Post("Go/CycleCounting/UpdateBinCount/", Form("pageId", page, "key", "1-CCT2", "field", "BinCount", "value", "7"));
            // Mark verified lists only bins whose count differs from the bin: 1-CCT1 (18 vs 20),
            // but not 1-CCT2 (7 vs 7).
            string verify = browser.Post("Go/CycleCounting/InventoryItemClick/", Form("pageId", page, "cmd", "markverified")).Html;
            Assert.Contains("\"1-CCT1\"", verify);
            Assert.DoesNotContain("\"1-CCT2\"", verify);
            // The quantity changer opens on the counted 18.
            Assert.Contains("value=\"18\"", browser.Get("Go/CycleCounting/BinQtyChanger/1-CCT1?pageId=" + page).Html);
            // A negative quantity is refused, and the message is prefixed with the bin.
            Assert.Contains("1-CCT1: The bin quantity cannot be negative.", browser.Post("Go/CycleCounting/YesBinQtyChngr/", Form("pageId", page, "SelectedKeys", "1-CCT1", "NewBinQuantity", "-1")).Html);
            // Both bins are sent comma-separated without NewBinQuantity, so each takes its count.
            // The result is 2 bins changed.
            Assert.Contains("\"success\":true,\"result\":2", browser.Post("Go/CycleCounting/YesBinQtyChngr/", Form("pageId", page, "SelectedKeys", "1-CCT1,1-CCT2")).Html);
            // Ordered by CribBin: 1-CCT1 now 18 and 1-CCT2 7, both with a count date.
            Assert.Equal("18 7", site.Sql("SELECT GROUP_CONCAT(BinQuantity ORDER BY CribBin SEPARATOR ' ') FROM STATION WHERE Item = 'CCT-I1' AND DateLastCount IS NOT NULL"));
            // No unreconciled count rows are left for the item. COUNT(*) comes back as a long,
            // hence 0L.
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM ITEMINVENTORY WHERE ItemNumber = 'CCT-I1' AND DateReconciled IS NULL"));
        }

        /// <summary>
        /// Schedule All must still work after an Ok that was refused in the same scheduler.
        /// </summary>
        [Fact]
        public void ScheduleAllAfterARefusedOkSchedulesEveryBinOfTheCrib()
        {
            site.AddEmployee("M2CSA1", "Csa123");
            // INSERT IGNORE, because another test or an earlier run on the same database may have
            // added the crib.
            site.Sql("INSERT IGNORE INTO CRIB (Crib, Name, SiteID) VALUES (816, 'Crib 816', 'DEFAULT')");
            object classNo = AddCycleCountClass("CSA-A", 816);
            // The item is added without bins, since AddItem only puts bins in crib 1; the crib 816
            // bins are inserted below.
            AddItem("CSA-I1");
            site.Sql("UPDATE INVENTRY SET CycleCountClassNo = @0 WHERE ItemNumber = 'CSA-I1'", classNo);
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('816-CSA1', 816, 'CSA1', 'CSA-I1', 3), ('816-CSA2', 816, 'CSA2', 'CSA-I1', 4)");
            SiteClient browser = site.LogIn("M2CSA1", "Csa123");

            SitePage scheduler = Follow(browser, browser.Get("CycleCounting/CycleCounting"), "BinScheduler/816");
            // The refused Ok comes first on purpose: the Schedule All that follows runs after it.
            Assert.Contains("Only 2 bin(s) can still be scheduled.", Send(browser, scheduler, "BinSchedulerClick", null, "cmd", "Ok", "BinsToSched", "9").Html);
            // Here the answer gives success as the string "true", unlike the boolean that other
            // answers give.
            Assert.Contains("\"success\":\"true\"", Send(browser, scheduler, "BinSchedulerClick", null, "cmd", "ScheduleAll", "confirmcmd", "yes").Html);
            // One open count row for each of the two bins.
            Assert.Equal(2L, site.Sql("SELECT COUNT(*) FROM ITEMINVENTORY WHERE CribBin LIKE '816-CSA%' AND DateReconciled IS NULL"));
        }

        /// <summary>
        /// One user switching to all cribs must not change what a second user's count sheet shows.
        /// </summary>
        [Fact]
        public void AllCribsOnOneUsersCountSheetLeavesAnotherUsersSheetOnItsCrib()
        {
            site.AddEmployee("M2CAC1", "Cac123");
            site.AddEmployee("M2CAC2", "Cac123");
            site.Sql("INSERT IGNORE INTO CRIB (Crib, Name, SiteID) VALUES (818, 'Crib 818', 'DEFAULT')");
            AddItem("CAC-I1", "1-CAC1", 5, 10);
            // The count rows are inserted directly with a request date, so both bins are on the
            // sheets without scheduling.
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('818-CAC1', 818, 'CAC1', 'CAC-I1', 3);" +
                "INSERT INTO ITEMINVENTORY (CribBin, Crib, ItemNumber, Description1, BinQuantity, DateRequested) VALUES ('1-CAC1', 1, 'CAC-I1', 'CAC-I1', 5, NOW()), ('818-CAC1', 818, 'CAC-I1', 'CAC-I1', 3, NOW())");
            // Two browsers with their own cookies, each logged on as a different employee.
            SiteClient first = site.LogIn("M2CAC1", "Cac123"), second = site.LogIn("M2CAC2", "Cac123");

            SitePage sheet = first.Get("Go/CycleCounting/CycleCounting/?crib=1");
            // The crib 1 sheet does not show the crib 818 bin.
            Assert.DoesNotContain("<td>818-CAC1</td>", sheet.Html);
            // The form holding the "allcribs" button is chosen, and its answer now shows crib 818.
            Assert.Contains("<td>818-CAC1</td>", Send(first, sheet, "_ItemInventoryList", "value=\"allcribs\"", "cmd", "allcribs").Html);
            // The second user's sheet is read after the first user has switched.
            string other = second.Get("Go/CycleCounting/CycleCounting/?crib=1").Html;
            // The first user sends the same command again. The second user's sheet read above is
            // what the assertions check.
            Send(first, sheet, "_ItemInventoryList", "value=\"allcribs\"", "cmd", "allcribs");

            Assert.Contains("<td>1-CAC1</td>", other);
            Assert.DoesNotContain("<td>818-CAC1</td>", other);
        }

        /// <summary>
        /// Serials are counted by scanning, and Okay stamps the serials that stay counted.
        /// </summary>
        [Fact]
        public void SerialsOfTheCribAreCountedByScanAndTheCountStampsThemButAnUnknownSerialIsNotCounted()
        {
            site.AddEmployee("M2SIC1", "Sic123");
            object classNo = AddCycleCountClass("SIC-A");
            AddItem("SIC-I1", "1-SIC1", 2, 5);
            site.Sql("UPDATE INVENTRY SET CycleCountClassNo = @0 WHERE ItemNumber = 'SIC-I1'", classNo);
            // Two serials in the classed item's bin.
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, CribBin) VALUES ('SIC-S1', 'SIC-I1', '1-SIC1'), ('SIC-S2', 'SIC-I1', '1-SIC1')");
            // An item of no cycle count class is counted too.
            AddItem("SIC-I2", "1-SIC2", 1, 5);
            // A serial of the unclassed item; its scan below must succeed too.
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, CribBin) VALUES ('SIC-S3', 'SIC-I2', '1-SIC2')");
            SiteClient browser = site.LogIn("M2SIC1", "Sic123");
            Assert.Contains("href=\"/SerialItemCount/SerialItemCount\"", browser.Get("Go/Home/Index/").Html);

            SitePage screen = browser.Get("SerialItemCount/SerialItemCount");
            Assert.Equal("Serial Item Count", screen.Title);
            // Each row shows the serial, its item and its bin.
            Assert.Contains("<td>SIC-S1</td><td>SIC-I1</td><td>1-SIC1</td>", screen.Html);
            const string page = "SerialItemCount_SerialItemCount_";
            // Each known serial, including the unclassed item's, is accepted.
            foreach (string serial in new[] { "SIC-S1", "SIC-S2", "SIC-S3" })
                Assert.Contains("\"success\":true", Send(browser, screen, "ScanEnter", null, "barcode", serial).Html);
            // An unknown barcode is refused and not added to the counted list.
            Assert.Contains("\"success\":false", Send(browser, screen, "ScanEnter", null, "barcode", "SIC-NONE").Html);
            // The serial removed is the one whose Remove is pressed.
            Send(browser, browser.Get("Go/SerialItemCount/_CountedItemsGrid/?pageId=" + page), "RemoveSelectedSerials/?serialid=SIC-S2", null);
            // The counted grid, read again after SIC-S2's Remove was pressed.
            SitePage counted = browser.Get("Go/SerialItemCount/_CountedItemsGrid/?pageId=" + page);
            Assert.Contains("<td>SIC-S1</td>", counted.Html);
            Assert.Contains("<td>SIC-S3</td>", counted.Html);
            Assert.DoesNotContain("<td>SIC-S2</td>", counted.Html);

            // Okay commits the counted list. No fields are needed, since the list is held by the
            // earlier calls.
            Assert.Contains("\"success\":true", Send(browser, screen, "Okay", null).Html);
            // Only S1 and S3 get a count date: S2 was removed and SIC-NONE was never added.
            Assert.Equal("SIC-S1,SIC-S3", site.Sql("SELECT GROUP_CONCAT(SerialID ORDER BY SerialID) FROM ITEMSERIAL WHERE SerialID LIKE 'SIC-S%' AND DateLastCount IS NOT NULL"));
        }

        /// <summary>
        /// A class's duration is changed and a new class is added, but a duration over 24 months is
        /// refused.
        /// </summary>
        [Fact]
        public void ClassSettingsAreChangedAndANewClassAddedButACycleOverTwoYearsIsRefused()
        {
            site.AddEmployee("M2CCF1", "Ccf123");
            // Crib 0, the crib for which the test expects the new class's settings to be written
            // too.
            object classNo = AddCycleCountClass("CCF-A", 0);
            SiteClient browser = site.LogIn("M2CCF1", "Ccf123");
            Assert.Contains("href=\"/CycleCounting/CycleCountingConfig\"", browser.Get("Go/Home/Index/").Html);
            Assert.Equal("Cycle Counting Configuration", browser.Get("CycleCounting/CycleCountingConfig").Title);

            const string page = "CycleCounting_CycleCountingConfig_";
            // Loading the class by its number makes it the one that the field updates and Save act
            // on.
            Assert.Contains("<p>CCF-A CCF-A</p>", browser.Get("Go/CycleCounting/_ScheduleCriteria/?pageId=" + page + "&CycleCountClassNo=" + classNo).Html);
            // 60 months is refused, the limit being 24.
            Assert.Contains("Cycle Duration must be less than or equal to 24.", browser.Post("Go/CycleCounting/UpdateField/", Form("pageId", page, "propertyname", "CycleDuration", "value", "60")).Html);
            // Save repeats the refusal while 60 is still the held value.
            Assert.Contains("Cycle Duration must be less than or equal to 24.", browser.Post("Go/CycleCounting/Save/", Form("pageId", page)).Html);
            // A valid 6 replaces the refused value, and its answer is not checked.
            browser.Post("Go/CycleCounting/UpdateField/", Form("pageId", page, "propertyname", "CycleDuration", "value", "6"));

            // A new class takes the settings of the class chosen.
            Assert.Contains("name=\"CycleCountClassID\"", browser.Get("Go/CycleCounting/_CycleClassEditor/?cmd=add&pageId=" + page).Html);
            // The new class is added with its ID, description and the ok command.
            Assert.Contains("\"success\":true", browser.Post("Go/CycleCounting/AddCycleCountSetting/", Form("pageId", page, "CycleCountClassID", "CCF-B", "Desc", "Class B", "Cmd", "ok")).Html);
            Assert.Contains("\"success\":true", browser.Post("Go/CycleCounting/Save/", Form("pageId", page)).Html);
            // Class A was saved with 6.
            Assert.Equal(6, site.Sql("SELECT CycleDuration FROM CYCLECOUNTSETTINGS WHERE CycleCountClassNo = @0", classNo));
            // The new class got crib 0 and duration 6, the settings of the class loaded before it
            // was added.
            Assert.Equal("Class B 0 6", site.Sql("SELECT CONCAT(c.Description, ' ', s.Crib, ' ', s.CycleDuration) FROM CYCLECOUNTCLASS c JOIN CYCLECOUNTSETTINGS s ON s.CycleCountClassNo = c.CycleCountClassNo WHERE c.CycleCountClassID = 'CCF-B'"));
        }

        /// <summary>The transfer screen opened and filled in, field by field, with its forms, as the user enters them; the screen.</summary>
        static SitePage EnterTransfer(SiteClient browser, string item, string from, string to, string quantity)
        {
            // The page fetched once here supplies the forms for every field update.
            SitePage screen = browser.Get("TransferItems/TransferItems");
            // Each field goes through the form whose HTML holds value="NAME", that field's own
            // form, in the order item, from, to, quantity. Each answer must report success.
            foreach (var field in Form("ItemNumber", item, "CribBinFrom", from, "CribBinTo", to, "Quantity", quantity))
                Assert.Contains("\"Success\":true", Send(browser, screen, "UpdateField", "value=\"" + field.Key + "\"", "value", field.Value).Html);
            return screen;
        }

        /// <summary>
        /// A transfer can run at once or be scheduled, but never for more than the source bin
        /// holds.
        /// </summary>
        [Fact]
        public void ItemsAreTransferredNowOrScheduledButNotMoreThanTheBinHolds()
        {
            site.AddEmployee("M2TRF1", "Trf123");
            AddTransTypes("TROUT", "TRIN");
            // 10 in 1-TRF1 and nothing in 1-TRF2, both with maximum 50.
            AddItem("TRF-I1", "1-TRF1", 10, 50, "1-TRF2", 0, 50);
            SiteClient browser = site.LogIn("M2TRF1", "Trf123");
            Assert.Contains("href=\"/TransferItems/TransferItems\"", browser.Get("Go/Home/Index/").Html);
            Assert.Equal("Transfer Items", browser.Get("TransferItems/TransferItems").Title);

            SitePage screen = EnterTransfer(browser, "TRF-I1", "1-TRF1", "1-TRF2", "3");
            // The source grid lists the bin with its 10.
            Assert.Contains("<td>1-TRF1</td><td>TRF-I1</td><td>10</td>", browser.Get("Go/TransferItems/_FromLocationGrid/").Html);
            // Without a status the first press only asks for confirmation, naming the quantity 3.
            Assert.Contains("Complete the one-step transfer of 3 TRF-I1 from 1-TRF1 to 1-TRF2?", Send(browser, screen, "OnTransferNow", null).Html);
            // Not confirmed, the quantity is changed: the transfer confirmed then is of the new quantity.
            Send(browser, screen, "UpdateField", "value=\"Quantity\"", "value", "5");
            // Status 1 confirms, and the 5 entered after the question is what moves.
            Assert.Contains("Transfer of 5 TRF-I1 from 1-TRF1 to 1-TRF2 completed.", Send(browser, screen, "OnTransferNow", null, "status", "1").Html);
            // 10 - 5 = 5 left, and 0 + 5 = 5 arrived.
            Assert.Equal("5 5", site.Sql("SELECT GROUP_CONCAT(BinQuantity ORDER BY CribBin SEPARATOR ' ') FROM STATION WHERE Item = 'TRF-I1'"));

            screen = EnterTransfer(browser, "TRF-I1", "1-TRF1", "1-TRF2", "8");
            // Only 5 are left in the source, so scheduling 8 is refused.
            Assert.Contains("Bin \\u00271-TRF1\\u0027 holds only 5.", Send(browser, screen, "OnScheduleTransfer", null).Html);
            Send(browser, screen, "UpdateField", "value=\"Quantity\"", "value", "2");
            // 2 fits and is scheduled.
            Assert.Contains("of 2 TRF-I1 from 1-TRF1 to 1-TRF2 scheduled.", Send(browser, screen, "OnScheduleTransfer", null).Html);
            Assert.Contains("<td>TRF-I1</td><td>2</td><td>1-TRF1</td><td>1-TRF2</td>", browser.Get("Go/TransferItems/_TransfersGrid/").Html);
            // One scheduled row with status 0 and type 1, the values the test expects for a
            // scheduled transfer.
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM TRANSFERS WHERE ItemNumber = 'TRF-I1' AND Quantity = 2 AND TransferStatus = 0 AND TransferType = 1"));
        }

        /// <summary>
        /// A lot-tracked item needs its lot, both for Transfer Now and for completing a scheduled
        /// transfer.
        /// </summary>
        [Fact]
        public void ALotTrackedItemIsTransferredAndCompletedFromItsLot()
        {
            site.AddEmployee("M2TLT1", "Tlt123");
            AddTransTypes("TROUT", "TRIN");
            AddItem("TLT-I1", "1-TLT1", 10, 50, "1-TLT2", 0, 50);
            // The item is made lot-tracked, with one active lot of 10.
            site.Sql("UPDATE INVENTRY SET TrackLotNumber = 1 WHERE ItemNumber = 'TLT-I1';" +
                "INSERT INTO LOTNUMBER (LotItemNumber, LotNumber, LotTotalQuantity, LotInactive) VALUES ('TLT-I1', 'TLT-A', 10, 0)");
            // The lot's generated number, as text for the form posts.
            string lot = site.Sql("SELECT LotNo FROM LOTNUMBER WHERE LotNumber = 'TLT-A'").ToString();
            SiteClient browser = site.LogIn("M2TLT1", "Tlt123");

            // Transfer now refuses it without its lot, the second time asking for the item's lot; the source bins offer the item's lots.
            SitePage screen = EnterTransfer(browser, "TLT-I1", "1-TLT1", "1-TLT2", "3");
            // The first attempt without a lot is refused outright.
            Assert.Contains("A lot number is required for item", Send(browser, screen, "OnTransferNow", null, "status", "1").Html);
            // The second attempt answers that a lot is needed for the item.
            Assert.Contains("{\"LNValid\":\"true\",\"ItemNumber\":\"TLT-I1\"}", Send(browser, screen, "OnTransferNow", null, "status", "1").Html);
            // The source grid page offers the item's lots.
            SitePage from = browser.Get("Go/TransferItems/_FromLocationGrid/");
            Assert.Contains(">TLT-A</option>", from.Html);
            // The lot is chosen through the grid's form by its number.
            Send(browser, from, "LotNumberOkay", null, "lotNo", lot);
            // The third attempt completes: 10 - 3 = 7 in the source and 3 in the destination.
            Assert.Contains("completed.", Send(browser, screen, "OnTransferNow", null, "status", "1").Html);
            Assert.Equal("7 3", site.Sql("SELECT GROUP_CONCAT(BinQuantity ORDER BY CribBin SEPARATOR ' ') FROM STATION WHERE Item = 'TLT-I1'"));

            // Completing a scheduled one asks it too, on the complete transfers screen.
            object counter = ScheduleTransfer(browser, "TLT-I1", "1-TLT1", "1-TLT2", "2");
            // The scheduled transfer is chosen on the complete transfers screen.
            screen = ChooseTransfer(browser, counter);
            // COMPLETE first answers that a lot is needed.
            Assert.Contains("\"Status\":\"LotNumberRequired\"", Send(browser, screen, "CompleteOrInitiateTransfersClick", null, "cmd", "COMPLETE").Html);
            Send(browser, screen, "LotNumberOkay", null, "lotNo", lot);
            // After the lot is chosen it completes: 7 - 2 = 5 and 3 + 2 = 5.
            Assert.Contains("1 of 1 transfers processed successfully", Send(browser, screen, "CompleteOrInitiateTransfersClick", null, "cmd", "COMPLETE").Html);
            Assert.Equal("5 5", site.Sql("SELECT GROUP_CONCAT(BinQuantity ORDER BY CribBin SEPARATOR ' ') FROM STATION WHERE Item = 'TLT-I1'"));
        }

        /// <summary>A transfer scheduled on the transfer screen; its counter.</summary>
        object ScheduleTransfer(SiteClient browser, string item, string from, string to, string quantity)
        {
            // Scheduling must answer " scheduled." before the counter is read.
            Assert.Contains(" scheduled.", Send(browser, EnterTransfer(browser, item, from, to, quantity), "OnScheduleTransfer", null).Html);
            // The highest counter of the item is taken as the new transfer. This holds because
            // each test uses items of its own and schedules one transfer at a time.
            return site.Sql("SELECT MAX(Counter) FROM TRANSFERS WHERE ItemNumber = @0", item);
        }

        /// <summary>
        /// The page id of the complete transfers screen, used when a test posts to it directly.
        /// </summary>
        const string Transfers = "CompleteTransfers_CompleteTransfers_";

        /// <summary>The row of the transfer in the complete transfers list (its form's field).</summary>
        static string Row(object counter)
        {
            // The hidden Id input of the transfer's row. It selects that row's form in Send and
            // marks whether the transfer is listed.
            return "name=\"Id\" value=\"" + counter + "\"";
        }

        /// <summary>The complete transfers screen opened (on all cribs when asked) and the transfer chosen in its list (Select, Toggle); the screen.</summary>
        static SitePage ChooseTransfer(SiteClient browser, object counter, bool allCribs = false)
        {
            // The screen page is what the caller gets back, since the COMPLETE, TRACK and popup
            // forms are on it.
            SitePage screen = browser.Get("CompleteTransfers/CompleteTransfers");
            // With allCribs, the form holding the ALLCRIBS button is posted, and its answer
            // becomes the list the row is picked from.
            SitePage list = allCribs ? Send(browser, screen, "_TransferListGrid", "value=\"ALLCRIBS\"", "cmd", "ALLCRIBS") : screen;
            // The row's form is posted to select it. Its answer is not checked.
            Send(browser, list, "_TransferListGrid", Row(counter));
            // The row's toggle must answer with the transfer's quantity, showing it is now chosen.
            Assert.Contains("\"quantity\":", Send(browser, list, "ToggleTransfer/" + counter, Row(counter)).Html);
            return screen;
        }

        /// <summary>
        /// A scheduled transfer completes only with a quantity from 0 up to what was scheduled.
        /// </summary>
        [Fact]
        public void ScheduledTransferIsCompletedButNotWithMoreThanItWasScheduledFor()
        {
            site.AddEmployee("M2CTR1", "Ctr123");
            AddTransTypes("TROUT", "TRIN");
            AddItem("CTR-I1", "1-CTR1", 10, 50, "1-CTR2", 0, 50);
            SiteClient browser = site.LogIn("M2CTR1", "Ctr123");
            Assert.Contains("href=\"/CompleteTransfers/CompleteTransfers\"", browser.Get("Go/Home/Index/").Html);
            // Two transfers of the same item and bins: 4 and 1.
            object counter = ScheduleTransfer(browser, "CTR-I1", "1-CTR1", "1-CTR2", "4");
            object other = ScheduleTransfer(browser, "CTR-I1", "1-CTR1", "1-CTR2", "1");

            SitePage screen = ChooseTransfer(browser, counter);
            // 9 lies outside 0 to 4 and is refused.
            Assert.Contains("The quantity to transfer must be between 0 and 4.", Send(browser, screen, "UpdateField", null, "key", counter.ToString(), "propertyname", "TsfQuantity", "value", "9").Html);
            // Completing with the refused value ends in a cancel status, and no stock moves.
            Assert.Contains("\"Status\":\"CancelTransfer\"", Send(browser, screen, "CompleteOrInitiateTransfersClick", null, "cmd", "COMPLETE").Html);
            // The bins are unchanged: 10 and 0.
            Assert.Equal("10 0", site.Sql("SELECT GROUP_CONCAT(BinQuantity ORDER BY CribBin SEPARATOR ' ') FROM STATION WHERE Item = 'CTR-I1'"));

            // Only the transfer chosen is completed.
            Send(browser, screen, "UpdateField", null, "key", counter.ToString(), "propertyname", "TsfQuantity", "value", "4");
            // Only the chosen transfer of 4 completes: 1 of 1.
            Assert.Contains("1 of 1 transfers processed successfully", Send(browser, screen, "CompleteOrInitiateTransfersClick", null, "cmd", "COMPLETE").Html);
            // 10 - 4 = 6 and 0 + 4 = 4.
            Assert.Equal("6 4", site.Sql("SELECT GROUP_CONCAT(BinQuantity ORDER BY CribBin SEPARATOR ' ') FROM STATION WHERE Item = 'CTR-I1'"));
            screen = browser.Get("CompleteTransfers/CompleteTransfers");
            // The completed transfer has left the list, and the other one stays.
            Assert.DoesNotContain(Row(counter), screen.Html);
            Assert.Contains(Row(other), screen.Html);
        }

        /// <summary>
        /// A transfer in transit refuses deletion until it is reset. After that it is deleted with
        /// a reason.
        /// </summary>
        [Fact]
        public void TransferInTransitIsNotDeletedUntilItIsResetThenItIsDeletedWithItsReason()
        {
            site.AddEmployee("M2CTD1", "Ctd123");
            AddTransTypes("TROUT", "TRIN");
            AddItem("CTD-I1", "1-CTD1", 10, 50, "1-CTD2", 0, 50);
            SiteClient browser = site.LogIn("M2CTD1", "Ctd123");
            object counter = ScheduleTransfer(browser, "CTD-I1", "1-CTD1", "1-CTD2", "3");

            // Its returned page is not needed: the choice is held for the posts below, which name
            // the page id directly.
            ChooseTransfer(browser, counter);
            // INITIATE starts the transfer.
            Assert.Contains("1 of 1 transfers processed successfully", browser.Post("Go/CompleteTransfers/CompleteOrInitiateTransfersClick/", Form("pageId", Transfers, "cmd", "INITIATE")).Html);
            // The source bin has given up 3 (10 - 3 = 7), and the status is now 1.
            Assert.Equal("7 1", site.Sql("SELECT CONCAT(s.BinQuantity, ' ', t.TransferStatus) FROM STATION s, TRANSFERS t WHERE s.CribBin = '1-CTD1' AND t.Counter = @0", counter));
            // The confirmation shows counter, item, quantity and both bins.
            Assert.Contains("<p>" + counter + " CTD-I1 3 1-CTD1 1-CTD2</p>", browser.Get("Go/CompleteTransfers/_ConfirmTransferDeletion/" + counter + "?pageId=" + Transfers).Html);
            // Deletion is refused while the transfer is in transit.
            Assert.Contains("Transfer " + counter + " is in transit and cannot be deleted.", browser.Post("Go/CompleteTransfers/ConfirmTransferDeletionOk/", Form("pageId", Transfers, "Id", counter.ToString(), "ReasonCode", "")).Html);

            Assert.Contains("\"Success\":true", browser.Post("Go/CompleteTransfers/ResetTransfersClick/", Form("pageId", Transfers, "key", counter.ToString())).Html);
            // Reset returns the 3 (back to 10) and the status to 0.
            Assert.Equal("10 0", site.Sql("SELECT CONCAT(s.BinQuantity, ' ', t.TransferStatus) FROM STATION s, TRANSFERS t WHERE s.CribBin = '1-CTD1' AND t.Counter = @0", counter));
            // Deletion now succeeds with its reason code, and the row is gone.
            Assert.Contains("\"Success\":true", browser.Post("Go/CompleteTransfers/ConfirmTransferDeletionOk/", Form("pageId", Transfers, "Id", counter.ToString(), "ReasonCode", "DAMAGED")).Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM TRANSFERS WHERE Counter = @0", counter));
        }

        /// <summary>
        /// A transfer is tracked in the user's crib (1), but not when that crib is its source or
        /// destination.
        /// </summary>
        [Fact]
        public void TransferIsTrackedInTheCribOfTheUserButNotInItsOwnSourceCrib()
        {
            site.AddEmployee("M2CTT1", "Ctt123");
            AddTransTypes("TROUT", "TRIN");
            site.Sql("INSERT IGNORE INTO CRIB (Crib, Name, SiteID) VALUES (812, 'Crib 812', 'DEFAULT'), (813, 'Crib 813', 'DEFAULT')");
            AddItem("CTT-I1", "1-CTT1", 10, 50);
            // 10 in crib 812 and an empty bin in crib 813, for the second transfer.
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('812-CTT1', 812, 'CTT1', 'CTT-I1', 10), ('813-CTT1', 813, 'CTT1', 'CTT-I1', 0)");
            SiteClient browser = site.LogIn("M2CTT1", "Ctt123");

            // The tracking crib is the user's crib (1): a transfer from it is not tracked there.
            object fromHere = ScheduleTransfer(browser, "CTT-I1", "1-CTT1", "812-CTT1", "2");
            // The first transfer goes from crib 1, the tracking crib.
            SitePage screen = ChooseTransfer(browser, fromHere);
            // TRACK first asks for the tracking popup.
            Assert.Contains("\"Status\":\"TrackPopupRequired\"", Send(browser, screen, "CompleteOrInitiateTransfersClick", null, "cmd", "TRACK").Html);
            // The popup is fetched through its form on the screen.
            SitePage popup = Send(browser, screen, "_TrackTransferPopup", null);
            Assert.Contains("<p>Tracking Crib 1</p>", popup.Html);
            // Yes is refused because crib 1 is the source of this transfer.
            Assert.Contains("The tracking crib is the source or destination crib.", Send(browser, popup, "TrackTransferYes", null).Html);

            // Yes queues the transfer to track, Save tracks it.
            object between = ScheduleTransfer(browser, "CTT-I1", "812-CTT1", "813-CTT1", "2");
            // All cribs is needed here, since neither bin is in crib 1.
            screen = ChooseTransfer(browser, between, true);
            Send(browser, screen, "CompleteOrInitiateTransfersClick", null, "cmd", "TRACK");
            popup = Send(browser, screen, "_TrackTransferPopup", null);
            // The popup lists the transfer with item and both bins.
            Assert.Contains("<p>" + between + " CTT-I1 812-CTT1 813-CTT1</p>", popup.Html);
            // Yes queues it, and the answer gives success as the string "true".
            Assert.Contains("\"Success\":\"true\"", Send(browser, popup, "TrackTransferYes", null).Html);
            // Save tracks the queued transfer.
            Assert.Contains("1 of 1 transfers processed successfully", Send(browser, screen, "SaveTransferManager", null).Html);
            // Tracking crib 1, status 1, and the source bin holds 10 - 2 = 8.
            Assert.Equal("1 1 8", site.Sql("SELECT CONCAT(t.TrackingCrib, ' ', t.TransferStatus, ' ', s.BinQuantity) FROM TRANSFERS t, STATION s WHERE t.Counter = @0 AND s.CribBin = '812-CTT1'", between));
        }

        /// <summary>
        /// Choose All chooses the transfers that the all-cribs list brought in.
        /// </summary>
        [Fact]
        public void ChooseAllChoosesTheTransfersAllCribsBringsIn()
        {
            site.AddEmployee("M2CTA1", "Cta123");
            site.Sql("INSERT IGNORE INTO CRIB (Crib, Name, SiteID) VALUES (836, 'Crib 836', 'DEFAULT'), (837, 'Crib 837', 'DEFAULT')");
            AddItem("CTA-I1");
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('836-CTA1', 836, 'CTA1', 'CTA-I1', 10), ('837-CTA1', 837, 'CTA1', 'CTA-I1', 0)");
            SiteClient browser = site.LogIn("M2CTA1", "Cta123");
            // Neither bin is in the user's crib, so the default list does not show this transfer.
            object counter = ScheduleTransfer(browser, "CTA-I1", "836-CTA1", "837-CTA1", "3");

            // The all-cribs list shows it.
            SitePage all = Send(browser, browser.Get("CompleteTransfers/CompleteTransfers"), "_TransferListGrid", "value=\"ALLCRIBS\"", "cmd", "ALLCRIBS");
            Assert.Contains(Row(counter), all.Html);
            // Choose All is posted through the form holding its button.
            SitePage chosen = Send(browser, all, "_TransferListGrid", "value=\"CHOOSEALL\"", "cmd", "CHOOSEALL");
            // The row now appears with counter, item and two quantity columns, both 3.
            Assert.Contains("<td>" + counter + "</td><td>CTA-I1</td><td>3</td><td>3</td>", chosen.Html);
        }

        /// <summary>A kit item with its bin in crib 1 and a bill of materials of one component, QTY a kit.</summary>
        void AddKit(string kit, string component, int componentStock, int perKit)
        {
            // The component's bin holds the stock given, with maximum 50; the kit's bin starts
            // empty with maximum 10.
            AddItem(component, "1-" + component, componentStock, 50);
            AddItem(kit, "1-" + kit, 0, 10);
            // ItemType 4 is set on the kit item, the value the kit screens here are run against.
            site.Sql("UPDATE INVENTRY SET ItemType = 4 WHERE ItemNumber = @0", kit);
            // One bill of materials line with sequence 1 and PERKIT of the component in a kit.
            site.Sql("INSERT INTO KIT (KitNumber, ItemNumber, Quantity, KitSequence) VALUES (@0, @1, @2, 1)", kit, component, perKit);
        }

        /// <summary>
        /// A serialized transfer completes only once as many serial IDs are chosen as it moves.
        /// </summary>
        [Fact]
        public void SerializedTransferIsCompletedWithTheSerialIDsChosenButNotWithFewerThanItsQuantity()
        {
            site.AddEmployee("M2CTS1", "Cts123");
            AddTransTypes("TROUT", "TRIN");
            AddItem("CTS-I1", "1-CTS1", 3, 10, "1-CTS2", 0, 10);
            // The item is made serialized, with three serials in its source bin, each with status
            // 1.
            site.Sql("UPDATE INVENTRY SET Serialized = 1 WHERE ItemNumber = 'CTS-I1'");
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, CribBin, Status) VALUES ('CTS-S1', 'CTS-I1', '1-CTS1', 1), ('CTS-S2', 'CTS-I1', '1-CTS1', 1), ('CTS-S3', 'CTS-I1', '1-CTS1', 1)");
            SiteClient browser = site.LogIn("M2CTS1", "Cts123");
            object counter = ScheduleTransfer(browser, "CTS-I1", "1-CTS1", "1-CTS2", "2");

            // The chosen transfer is held for the direct posts with the page id.
            ChooseTransfer(browser, counter);
            // COMPLETE asks for serial IDs first.
            Assert.Contains("\"Status\":\"SerialIDRequired\"", browser.Post("Go/CompleteTransfers/CompleteOrInitiateTransfersClick/", Form("pageId", Transfers, "cmd", "COMPLETE")).Html);
            SitePage serials = browser.Get("Go/CompleteTransfers/_SerialIDSelectorPopup/?pageId=" + Transfers);
            // The popup shows item, bin and the count chosen so far, 0 of the 2 needed.
            Assert.Contains("<p>CTS-I1 1-CTS1 0 / 2</p>", serials.Html);
            Assert.Contains("<td>CTS-S3</td>", serials.Html);
            // S1 is chosen by posting its ID in the address.
            browser.Post("Go/CompleteTransfers/UpdateSelectedSerialIDList/CTS-S1", Form("pageId", Transfers));
            // Saving with 1 of 2 chosen is refused with both numbers.
            Assert.Contains("Select 2 serial ID(s); 1 selected.", browser.Post("Go/CompleteTransfers/SaveSerialID/", Form("pageId", Transfers, "flag", "COMPLETE")).Html);
            // S3 is chosen as the second serial.
            browser.Post("Go/CompleteTransfers/UpdateSelectedSerialIDList/CTS-S3", Form("pageId", Transfers));
            // The popup's Complete goes on into the page's Complete.
            Assert.Contains("2 of 2 transfers processed successfully", browser.Post("Go/CompleteTransfers/SaveSerialID/", Form("pageId", Transfers, "flag", "COMPLETE")).Html);
            // The chosen serials, S1 and S3, moved to 1-CTS2; S2 stayed in 1-CTS1.
            Assert.Equal("CTS-S1 1-CTS2,CTS-S2 1-CTS1,CTS-S3 1-CTS2", site.Sql("SELECT GROUP_CONCAT(CONCAT(SerialID, ' ', CribBin) ORDER BY SerialID) FROM ITEMSERIAL WHERE ItemNumber = 'CTS-I1'"));
            // 3 - 2 = 1 and 0 + 2 = 2.
            Assert.Equal("1 2", site.Sql("SELECT GROUP_CONCAT(BinQuantity ORDER BY CribBin SEPARATOR ' ') FROM STATION WHERE Item = 'CTS-I1'"));
        }

        /// <summary>
        /// A transfer goes into an empty bin of the same crib, but not into its own destination bin
        /// or a bin of another crib.
        /// </summary>
        [Fact]
        public void TransferGoesIntoAnEmptyBinGivenToItsItemButNotBackIntoTheBinItWasFor()
        {
            site.AddEmployee("M2CTU1", "Ctu123");
            AddTransTypes("TROUT", "TRIN");
            AddItem("CTU-I1", "1-CTU1", 5, 10, "1-CTU2", 0, 10);
            site.Sql("INSERT IGNORE INTO CRIB (Crib, Name, SiteID) VALUES (812, 'Crib 812', 'DEFAULT')");
            // Empty bins with no item: 1-CTU9 in crib 1, and 812-CTU9 in crib 812.
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin) VALUES ('1-CTU9', 1, 'CTU9'), ('812-CTU9', 812, 'CTU9')");
            SiteClient browser = site.LogIn("M2CTU1", "Ctu123");
            object counter = ScheduleTransfer(browser, "CTU-I1", "1-CTU1", "1-CTU2", "2");
            SitePage screen = ChooseTransfer(browser, counter);

            // The "?" after the counter keeps a counter such as 12 from matching the link of 123.
            SitePage popup = Follow(browser, screen, "_UnassignedBinLocationPopup/" + counter + "?");
            // The empty bin of crib 1 is offered, and the transfer's own destination is not.
            Assert.Contains("<td>1-CTU9</td>", popup.Html);
            Assert.DoesNotContain("<td>1-CTU2</td>", popup.Html);
            // A new bin is added in the transfer's crib, for its item.
            SitePage add = Follow(browser, popup, "_AddCribBinPopUp");
            // The add-bin popup comes filled in with the transfer's item.
            Assert.Contains("value=\"CTU-I1\"", add.Html);
            // Its quantity from the popup before it is saved (a negative one is refused), saved with the bin.
            SitePage qty = Follow(browser, add, "BinQtyChanger");
            // A negative quantity is refused.
            Assert.Contains("\"Success\":false", Send(browser, qty, "YesBinQtyChngr", null, "NewBinQuantity", "-1").Html);
            // 3 is accepted and held until the bin is saved.
            Assert.Contains("\"Success\":true", Send(browser, qty, "YesBinQtyChngr", null, "NewBinQuantity", "3").Html);
            // The add form is posted as a browser would, with every field from the page, given the
            // new bin's name.
            Assert.Contains("\"Success\":true", browser.SubmitForm(add, Form("CribBin", "01-CTU8", "Bin", "CTU8"), "AddCribBin").Html);
            // The 3 is saved with the new bin. Convert.ToInt32 keeps the check independent of the
            // numeric type the query returns.
            Assert.Equal(3, System.Convert.ToInt32(site.Sql("SELECT BinQuantity FROM STATION WHERE CribBin = '01-CTU8'")));
            // The bin saved, the changer's Yes (its button's cmd) saves the change at once.
            qty = Follow(browser, add, "BinQtyChanger");
            // The changer's cmd input, read from the page, is sent as the Yes button's command.
            // With the bin saved, 5 is written at once.
            Send(browser, qty, "YesBinQtyChngr", null, "NewBinQuantity", "5", "cmd", Regex.Match(qty.Html, "name=\"cmd\" value=\"([^\"]*)\"").Groups[1].Value);
            Assert.Equal(5, System.Convert.ToInt32(site.Sql("SELECT BinQuantity FROM STATION WHERE CribBin = '01-CTU8'")));
            // The bin the transfer is for already, and a bin of another crib, are no other location for it.
            Assert.DoesNotContain("\"CribBin\"", Send(browser, popup, "UnAssignedBinLocationPopupOk", null, "CribBin", "1-CTU2", "status", "1").Html);
            // The bin of crib 812 is refused in the same way.
            Assert.DoesNotContain("\"CribBin\"", Send(browser, popup, "UnAssignedBinLocationPopupOk", null, "CribBin", "812-CTU9", "status", "1").Html);
            // Without a status, choosing 1-CTU9 only asks to assign the item to it.
            Assert.Contains("Assign item CTU-I1 to bin 1-CTU9?", Send(browser, popup, "UnAssignedBinLocationPopupOk", null, "CribBin", "1-CTU9").Html);
            // Status 1 confirms, and the answer names the bin.
            Assert.Contains("\"CribBin\":\"1-CTU9\"", Send(browser, popup, "UnAssignedBinLocationPopupOk", null, "CribBin", "1-CTU9", "status", "1").Html);
            // The transfer now completes into 1-CTU9.
            Assert.Contains("1 of 1 transfers processed successfully", Send(browser, screen, "CompleteOrInitiateTransfersClick", null, "cmd", "COMPLETE").Html);
            // 1-CTU9 is given to the item and holds the 2.
            Assert.Equal("CTU-I1 2", site.Sql("SELECT CONCAT(Item, ' ', BinQuantity) FROM STATION WHERE CribBin = '1-CTU9'"));
            // The original destination is unchanged at 0.
            Assert.Equal(0, site.Sql("SELECT BinQuantity FROM STATION WHERE CribBin = '1-CTU2'"));
        }

        /// <summary>
        /// A kit line changes its component, but only to an item that exists.
        /// </summary>
        [Fact]
        public void KitLineIsChangedButNotToAnItemThatDoesNotExist()
        {
            site.AddEmployee("M2KDF1", "Kdf123");
            AddKit("KDF-K1", "KDF-C1", 10, 1);
            // The generated Id of the kit's one line.
            object line = site.Sql("SELECT Id FROM KIT WHERE KitNumber = 'KDF-K1'");
            SiteClient browser = site.LogIn("M2KDF1", "Kdf123");

            // The line's properties page opens by its Id.
            SitePage kit = browser.Get("Go/Kit/Properties/" + line);
            Assert.Equal("Kit", kit.Title);
            Assert.Contains("name=\"KitNumber\" type=\"text\" value=\"KDF-K1\"", kit.Html);
            // Submit posts the page's first form with its hidden fields. An unknown item is
            // refused with a JSON-escaped message.
            Assert.Contains("Record of type INVENTRY does not exist for Item value \\u0027KDF-NONE\\u0027.", browser.Submit(kit, Form("ItemNumber", "KDF-NONE", "Quantity", "3")).Html);
            Assert.Contains("\"Success\":true", browser.Submit(kit, Form("ItemNumber", "KDF-C1", "Quantity", "3", "KitDescription", "Three a kit")).Html);
            // Item, quantity and description of the line are saved together.
            Assert.Equal("KDF-C1 3 Three a kit", site.Sql("SELECT CONCAT(ItemNumber, ' ', Quantity, ' ', KitDescription) FROM KIT WHERE Id = @0", line));
        }

        /// <summary>
        /// Lines are added one after the other from the kit screen reached from the menu.
        /// </summary>
        [Fact]
        public void KitLinesAreAddedFromTheMenusKitScreenOneAfterTheOther()
        {
            site.AddEmployee("M2KDN1", "Kdn123");
            // The kit starts with one line: KDN-C1, 1 a kit.
            AddKit("KDN-K1", "KDN-C1", 10, 1);
            // Items without bins, used only as components.
            AddItem("KDN-C2");
            AddItem("KDN-C3");
            SiteClient browser = site.LogIn("M2KDN1", "Kdn123");

            // The kit screen is reached through the menu's link.
            SitePage kit = Follow(browser, browser.Get("Go/Home/Index/"), "/Kit/Properties");
            Assert.Equal("Kit", kit.Title);
            // The same page is posted twice with new kit, item, quantity and sequence values; each
            // post adds a line.
            Assert.Contains("\"Success\":true", Send(browser, kit, "Save", null, "KitNumber", "KDN-K1", "ItemNumber", "KDN-C2", "Quantity", "2", "KitSequence", "2").Html);
            Assert.Contains("\"Success\":true", Send(browser, kit, "Save", null, "KitNumber", "KDN-K1", "ItemNumber", "KDN-C3", "Quantity", "4", "KitSequence", "3").Html);
            // Ordered by item: the first line and the two added.
            Assert.Equal("KDN-C1 1,KDN-C2 2,KDN-C3 4", site.Sql("SELECT GROUP_CONCAT(CONCAT(ItemNumber, ' ', Quantity) ORDER BY ItemNumber) FROM KIT WHERE KitNumber = 'KDN-K1'"));
        }

        /// <summary>
        /// A kit is assembled by transfers of its components, but not when a component runs short.
        /// </summary>
        [Fact]
        public void KitIsAssembledByTransfersOfItsComponentsButNotWhenAComponentIsShort()
        {
            site.AddEmployee("M2KAS1", "Kas123");
            AddTransTypes("TROUT", "TRIN");
            // 10 components in stock and 3 a kit.
            AddKit("KAS-K1", "KAS-C1", 10, 3);
            SiteClient browser = site.LogIn("M2KAS1", "Kas123");
            Assert.Contains("href=\"/Kit/AssembleKit\"", browser.Get("Go/Home/Index/").Html);

            SitePage screen = browser.Get("Kit/AssembleKit/KAS-K1");
            Assert.Equal("Assemble Kit", screen.Title);
            // The kit's bin is filled in.
            Assert.Contains("name=\"cribBin\" type=\"text\" value=\"1-KAS-K1\"", screen.Html);
            // The bill of materials row: item, description and 3 a kit.
            Assert.Contains("<td>KAS-C1</td><td>KAS-C1</td><td>3</td>", screen.Html);

            // 4 kits need 12 and only 10 are there, so the component is short by 2. The message is
            // HTML here, hence &#39;.
            Assert.Contains("Component &#39;KAS-C1&#39; is short by 2.", browser.Get("Go/Kit/_AssembleKitCallback/?cribBin=1-KAS-K1&quantity=4").Html);
            Assert.Contains("Component \\u0027KAS-C1\\u0027 is short by 2.", browser.Post("Go/Kit/SaveAssembleKit/", Form()).Html);
            // 2 kits need 2 × 3 = 6. The callback's answer is not checked.
            browser.Get("Go/Kit/_AssembleKitCallback/?cribBin=1-KAS-K1&quantity=2");
            Assert.Contains("\"message\":\"\"", browser.Post("Go/Kit/ComputeTransfers/", Form()).Html);
            // The proposed transfer moves 6 from the component's bin to the kit's bin.
            Assert.Contains("<td>KAS-C1</td><td>6</td><td>1-KAS-C1</td><td>1-KAS-K1</td>", browser.Get("Go/Kit/_ProposedTransfersGrid/").Html);
            Assert.Contains("\"message\":\"\"", browser.Post("Go/Kit/SaveAssembleKit/", Form()).Html);
            // The saved transfer has type 3, the value the test expects for it.
            Assert.Equal("1-KAS-C1 1-KAS-K1 6", site.Sql("SELECT CONCAT(CribBinFrom, ' ', CribBinTo, ' ', Quantity) FROM TRANSFERS WHERE ItemNumber = 'KAS-C1' AND TransferType = 3"));

            // The transfers completed at once: the components go into the kits, the kits into their bin.
            Assert.Contains("\"completeCount\":1,\"level\":4", browser.Post("Go/Kit/AssemblyAutoCompleteTransfer/", Form("slevel", "0", "scount", "0", "trsfOption", "1", "autoSelectOption", "false", "printAssmTrnsRpt", "false", "printTransactionRpt", "false")).Html);
            // The components leave their bin (10 - 6 = 4), and 2 kits arrive in the kit's bin.
            Assert.Equal("4 2", site.Sql("SELECT CONCAT(c.BinQuantity, ' ', k.BinQuantity) FROM STATION c, STATION k WHERE c.CribBin = '1-KAS-C1' AND k.CribBin = '1-KAS-K1'"));
            // The completed transfers are removed.
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM TRANSFERS WHERE ItemNumber = 'KAS-C1'"));
        }

        /// <summary>
        /// Kits are also built when their component transfer is completed on the complete transfers
        /// screen.
        /// </summary>
        [Fact]
        public void KitsAreBuiltWhenTheirComponentTransfersAreCompletedOnCompleteTransfers()
        {
            site.AddEmployee("M2KAC1", "Kac123");
            AddTransTypes("TROUT", "TRIN");
            AddKit("KAC-K1", "KAC-C1", 10, 3);
            SiteClient browser = site.LogIn("M2KAC1", "Kac123");

            SitePage screen = browser.Get("Kit/AssembleKit/KAC-K1");
            // The callback form is the one holding the quantity input; quantity 2 needs 6
            // components.
            Send(browser, screen, "_AssembleKitCallback", "name=\"quantity\"", "quantity", "2");
            Assert.Contains("\"message\":\"\"", Send(browser, screen, "ComputeTransfers", null).Html);
            Assert.Contains("\"message\":\"\"", Send(browser, screen, "SaveAssembleKit", null).Html);
            // The notification offers auto completion, which is not used here.
            Assert.Contains("AssemblyAutoCompleteTransfer", Follow(browser, screen, "_AssemblyTransferNotifyPopup").Html);
            // The saved component transfer, which is completed below.
            object counter = site.Sql("SELECT Counter FROM TRANSFERS WHERE ItemNumber = 'KAC-C1' AND TransferType = 3");

            // Among the assembly transfers only, the component transfer is chosen and completed: the kits are built.
            SitePage transfers = browser.Get("CompleteTransfers/CompleteTransfers");
            // The default list does not show assembly transfers.
            Assert.DoesNotContain(Row(counter), transfers.Html);
            // The list is switched to assembly transfers.
            SitePage list = Send(browser, transfers, "_TransferListGrid", "value=\"ASSEMBLYTRANSFERS\"", "cmd", "ASSEMBLYTRANSFERS");
            // The transfer is selected and toggled, as in ChooseTransfer, on the list page.
            Send(browser, list, "_TransferListGrid", Row(counter));
            Send(browser, list, "ToggleTransfer/" + counter, Row(counter));
            Assert.Contains("1 of 1 transfers processed successfully", Send(browser, transfers, "CompleteOrInitiateTransfersClick", null, "cmd", "COMPLETE").Html);
            // As with auto completion: 10 - 6 = 4 components and 2 kits.
            Assert.Equal("4 2", site.Sql("SELECT CONCAT(c.BinQuantity, ' ', k.BinQuantity) FROM STATION c, STATION k WHERE c.CribBin = '1-KAC-C1' AND k.CribBin = '1-KAC-K1'"));
        }

        /// <summary>
        /// A kit is taken apart into its component bins, but only when a bin of a kit item is
        /// named.
        /// </summary>
        [Fact]
        public void KitIsTakenApartIntoItsComponentsBinsButOnlyFromABinOfAKit()
        {
            site.AddEmployee("M2KDA1", "Kda123");
            AddTransTypes("TROUT");
            // The component's bin starts empty at 3 a kit, and the kit's bin holds 2.
            AddKit("KDA-K1", "KDA-C1", 0, 3);
            site.Sql("UPDATE STATION SET BinQuantity = 2 WHERE CribBin = '1-KDA-K1'");
            SiteClient browser = site.LogIn("M2KDA1", "Kda123");
            Assert.Contains("href=\"/Kit/DisassembleKit\"", browser.Get("Go/Home/Index/").Html);
            Assert.Equal("Disassemble Kit", browser.Get("Kit/DisassembleKit").Title);

            // A component's bin is refused.
            Assert.Contains("A bin of a kit item is required.", browser.Get("Go/Kit/_DisassembleKitCallback/?cribBin=1-KDA-C1").Html);
            // Validation refuses while the refused bin is the one held.
            Assert.Contains("\"IsValid\":false", browser.Post("Go/Kit/ValidateKittyDisassemble/", Form()).Html);
            // The kit's bin loads the kit.
            SitePage kit = browser.Get("Go/Kit/_DisassembleKitCallback/?cribBin=1-KDA-K1");
            Assert.Contains("<p>KDA-K1</p>", kit.Html);
            Assert.Contains("\"message\":\"\"", browser.Post("Go/Kit/ComputeDisassembleTransfers/", Form()).Html);
            // One kit back gives 3 components, moved from the kit's bin to the component's bin.
            Assert.Contains("<td>KDA-C1</td><td>3</td><td>1-KDA-K1</td><td>1-KDA-C1</td>", browser.Get("Go/Kit/_ProposedTransfersGrid/").Html);
            Assert.Contains("\"message\":\"\"", browser.Post("Go/Kit/SaveDisassembleKit/", Form()).Html);
            // One of the 2 kits left the kit's bin.
            Assert.Equal(1, site.Sql("SELECT BinQuantity FROM STATION WHERE CribBin = '1-KDA-K1'"));
            // The transfer has type 4, the value the test expects for it.
            Assert.Equal("1-KDA-K1 1-KDA-C1 3", site.Sql("SELECT CONCAT(CribBinFrom, ' ', CribBinTo, ' ', Quantity) FROM TRANSFERS WHERE ItemNumber = 'KDA-C1' AND TransferType = 4"));
        }

        /// <summary>
        /// An inspected kit is marked complete only with all its components and no transfers left.
        /// </summary>
        [Fact]
        public void InspectedKitIsMarkedCompleteOnlyWithAllItsComponentsAndNoTransfersLeft()
        {
            site.AddEmployee("M2KIN1", "Kin123");
            // 10 components and 3 a kit.
            AddKit("KIN-K1", "KIN-C1", 10, 3);
            // One assembled kit serial in the kit's bin, with AssemblyStatus 2.
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, CribBin, AssemblyStatus) VALUES ('KIN-S1', 'KIN-K1', '1-KIN-K1', 2)");
            SiteClient browser = site.LogIn("M2KIN1", "Kin123");
            Assert.Contains("href=\"/Kit/InspectKit\"", browser.Get("Go/Home/Index/").Html);

            SitePage kit = browser.Get("Kit/InspectKit/KIN-S1");
            // The header line as the test expects it, ending with the serial.
            Assert.Contains("<p>KIN-K1 1-KIN-K1 1 KIN-S1</p>", kit.Html);
            // The component row: item, description and 3 a kit.
            Assert.Contains("<td>KIN-C1</td><td>KIN-C1</td><td>3</td>", kit.Html);
            // The component's key is read from the page's GoodQty_ field, to build the field names
            // posted below.
            string component = Regex.Match(kit.Html, "value=\"GoodQty_([^\"]*)\"").Groups[1].Value;
            // The page id of this kit's inspection page.
            const string page = "Kit_InspectKit_KIN_S1";

            // One of three is good: the kit lacks a component.
            browser.Post("Go/Kit/KitInspectionUpdateField/", Form("pageId", page, "propertyname", "GoodQty_" + component, "value", "1"));
            // With 1 good of 3, the kit lacks its component.
            Assert.Contains("cannot be marked complete: KIN-C1 is missing", browser.Post("Go/Kit/InspectKitMarkComplete/", Form("pageId", page)).Html);
            // Two are put in: the transfer into the kit is made, and while it stands the kit is not complete.
            browser.Post("Go/Kit/KitInspectionUpdateField/", Form("pageId", page, "propertyname", "QtyIn_" + component, "value", "2"));
            // Putting in 2 creates a transfer into the kit.
            Assert.Contains("\"transferCreated\":true", browser.Post("Go/Kit/InspectKitSave/", Form("pageId", page)).Html);
            // 2 from the component's bin into the kit's bin, tied to the kit serial.
            Assert.Equal("1-KIN-C1 1-KIN-K1 2", site.Sql("SELECT CONCAT(CribBinFrom, ' ', CribBinTo, ' ', Quantity) FROM TRANSFERS WHERE KitSerialId = 'KIN-S1'"));
            // While that transfer stands, the kit cannot be completed.
            Assert.Contains("cannot be marked complete: 1-KIN-K1 is missing or still has transfers", browser.Post("Go/Kit/InspectKitMarkComplete/", Form("pageId", page)).Html);
            // Delete asks first, then deletes the kit's transfers and leaves the kit as it was.
            Assert.Contains("Confirm to delete this transfer!", browser.Post("Go/Kit/InspectKitDeleteTransfers/", Form("pageId", page)).Html);
            // The confirmation value is read from the status input that follows the delete form's
            // address in the kit page.
            string confirm = Regex.Match(kit.Html, "InspectKitDeleteTransfers/\"[^>]*>.*?name=\"status\" value=\"([^\"]*)\"", RegexOptions.Singleline).Groups[1].Value;
            // With the status the deletion goes ahead.
            Assert.Contains("\"success\":true", browser.Post("Go/Kit/InspectKitDeleteTransfers/", Form("pageId", page, "status", confirm)).Html);
            // No transfers left, and the kit's AssemblyStatus is still 2. The LEFT JOIN yields a
            // count of 0 rather than no row.
            Assert.Equal("0 2", site.Sql("SELECT CONCAT(COUNT(t.KitSerialId), ' ', MAX(s.AssemblyStatus)) FROM ITEMSERIAL s LEFT JOIN TRANSFERS t ON t.KitSerialId = s.SerialID WHERE s.SerialID = 'KIN-S1'"));

            // The grid's delete-transfers command is posted as well. Its answer is not checked.
            browser.Post("Go/Kit/_InspectKitGrid/", Form("pageId", page, "cmd", "DELETETRANSFERS"));
            // Completion now asks for confirmation, and status 1 gives it.
            Assert.Contains("Mark assembly KIN-S1 complete?", browser.Post("Go/Kit/InspectKitMarkComplete/", Form("pageId", page)).Html);
            Assert.Contains("\"success\":true", browser.Post("Go/Kit/InspectKitMarkComplete/", Form("pageId", page, "status", "1")).Html);
            // Marked complete: AssemblyStatus is 0.
            Assert.Equal(0, Convert.ToInt32(site.Sql("SELECT AssemblyStatus FROM ITEMSERIAL WHERE SerialID = 'KIN-S1'")));
        }

        /// <summary>
        /// A satellite bin is stocked from its main bin; a bin stocked from no other is refused.
        /// </summary>
        [Fact]
        public void SatelliteBinIsStockedFromItsMainBinAndABinWithoutOneIsRefused()
        {
            site.AddEmployee("M2SAT1", "Sat123");
            // Main bin 50 of 100, satellite 2 of 10.
            AddItem("SAT-I1", "1-SATM", 50, 100, "1-SATS", 2, 10);
            // The link that makes 1-SATS a satellite of 1-SATM.
            site.Sql("UPDATE STATION SET StockFromCribBin = '1-SATM' WHERE CribBin = '1-SATS'");
            SiteClient browser = site.LogIn("M2SAT1", "Sat123");

            Assert.Contains("href=\"/StockSatelliteBins/StockSatelliteBins\"", browser.Get("Go/Home/Index/").Html);
            SitePage screen = browser.Get("StockSatelliteBins/StockSatelliteBins");
            Assert.Equal("Stock Satellite Bins", screen.Title);
            // Satellite, main bin, item, quantity 2, and the need 10 - 2 = 8.
            Assert.Contains("<td>1-SATS</td><td>1-SATM</td><td>SAT-I1</td><td>2</td><td>8</td>", screen.Html);

            // A double-click fills the bin's need; processing writes the transfer from its main bin.
            Assert.Contains("\"postback\":\"8\"", browser.Post("Go/StockSatelliteBins/UpdateField/", Form("key", "1-SATS", "value", "DBLCLICK")).Html);
            // Processing writes the transfer. Its answer is not checked, only the row.
            browser.Post("Go/StockSatelliteBins/_StationForBuddiesGrid/", Form("cmd", "PROCESS"));
            // 8 from the main bin, with type 2.
            Assert.Equal("1-SATM 8", site.Sql("SELECT CONCAT(CribBinFrom, ' ', Quantity) FROM TRANSFERS WHERE CribBinTo = '1-SATS' AND TransferType = 2"));

            // A quantity that is no number, and a bin that is stocked from none, are refused.
            Assert.Contains("\"success\":false", browser.Post("Go/StockSatelliteBins/UpdateField/", Form("key", "1-SATS", "value", "x")).Html);
            // The main bin is given a quantity, though it is stocked from no bin.
            browser.Post("Go/StockSatelliteBins/UpdateField/", Form("key", "1-SATM", "value", "5"));
            // Processing refuses it.
            Assert.Contains("Object is not valid and can not be saved", browser.Post("Go/StockSatelliteBins/_StationForBuddiesGrid/", Form("cmd", "PROCESS")).Html);
            // No transfer into the main bin was written.
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM TRANSFERS WHERE CribBinTo = '1-SATM'"));
        }
    }
}
