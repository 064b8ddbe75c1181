/*
 * Drives the site through SiteClient, a browser from the shared SiteFixture. Each test inserts its
 * rows with site.Sql, logs in a new employee, gets pages, submits their forms with Fields, and
 * then checks both the JSON or HTML answer and the rows the database holds. FormAt, ToolbarLink
 * and TextFields cut a page down to one form or link, so Submit posts the intended form. Many
 * screens only stage a change (a line removed, a batch entry edited, a status changed) against the
 * page's pageId; the change reaches the database only when the page itself is submitted
 * afterwards, often with empty Fields. All tests share one database, so each one uses ids of its
 * own.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static ValviVik.Tests.Site.SiteFixture;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The record screens of the crib as a user runs them on the site: cost centers, reservations,
    /// serial IDs, lot numbers, RFID tags, transactions, code tables, options, preferences, crib
    /// analysis and the grids' row menus and commands.
    /// </summary>
    [Collection("Site")]
    public class CribRecordsTests
    {
        /// <summary>
        /// The fixture is shared by every test in the "Site" collection, so rows and employees
        /// added by one test are still there for the next.
        /// </summary>
        readonly SiteFixture site;

        public CribRecordsTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Each employee gets the same password; the rights are passed on as "group:screen" strings
        /// and may be left out.
        /// </summary>
        SiteClient LogIn(string id, params string[] rights)
        {
            site.AddEmployee(id, "Pass1234", rights);
            return site.LogIn(id, "Pass1234");
        }

        void AddItem(string item, int serialized = 0, int trackLots = 0)
        {
            // @0 is used twice, so the item number doubles as its description. The two flags are
            // written as 0 or 1.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, Serialized, TrackLotNumber) VALUES (@0, @0, @1, @2)", item, serialized, trackLots);
        }

        /// <summary>The page from the form around the first place the text stands (Submit posts its first form).</summary>
        static SitePage FormAt(SitePage page, string text)
        {
            // Worked example: IndexOf finds the first place the text stands, and
            // LastIndexOf("<form", that index) finds the last form that opens at or before it. The
            // page is cut from there to its end, so its first form is the one around the text. If
            // the text or a form before it is absent, an index of -1 reaches LastIndexOf or
            // Substring and throws.
            return new SitePage(page.Status, page.Address, page.Html.Substring(page.Html.LastIndexOf("<form", page.Html.IndexOf(text))));
        }

        /// <summary>The address of the tool bar's link of that text.</summary>
        static string ToolbarLink(SitePage page, string text)
        {
            // The lazy match with Singleline stops at the first closing div after the tool bar's
            // opening, so the tool bar's links must all stand before that tag.
            string toolbar = Regex.Match(page.Html, "<div class=\"cm-toolbar\">.*?</div>", RegexOptions.Singleline).Value;
            // The text is inserted into the pattern unescaped and must be followed directly by
            // "<". The captured address has no leading slash, and HtmlDecode turns &amp; back into
            // & so the address can be fetched.
            return HttpUtility.HtmlDecode(Regex.Match(toolbar, "href=\"/([^\"]*)\">" + text + "<").Groups[1].Value);
        }

        /// <summary>The text fields of the first form of the page with their values, and those given.</summary>
        static Dictionary<string, string> TextFields(SitePage page, params string[] pairs)
        {
            var fields = new Dictionary<string, string>();
            string form = Regex.Match(page.Html, "<form.*?</form>", RegexOptions.Singleline).Value;
            // Only inputs whose type="text" comes before name and value, in that order, are read;
            // hidden and other inputs are not copied.
            foreach (Match input in Regex.Matches(form, "<input type=\"text\"[^>]*name=\"([^\"]*)\" value=\"([^\"]*)\""))
                fields[input.Groups[1].Value] = HttpUtility.HtmlDecode(input.Groups[2].Value);
            // The given pairs are applied last, so they override the values read from the form.
            foreach (var field in Fields(pairs))
                fields[field.Key] = field.Value;
            return fields;
        }

        [Fact]
        public void CostCenterIsAddedFromItsPageAfterAnEmptyIdIsRefused()
        {
            // This employee is given no rights.
            SiteClient browser = LogIn("R14USR");
            Assert.Equal(200, browser.Get("User1/GridProperties").Status);

            // Key -1 opens the form for a new record; an empty Id is refused with a JSON failure
            // and a message.
            SitePage refused = browser.Submit(browser.Get("User1/Properties/-1"), Fields("Id", "", "Name", "Paint shop"));
            Assert.Contains("\"Success\":false", refused.Html);
            Assert.Contains("ID required", refused.Html);

            SitePage saved = browser.Submit(browser.Get("User1/Properties/-1"), Fields("Id", "R14CC", "Name", "Paint shop"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal("Paint shop", site.Sql("SELECT Name FROM User1 WHERE Id = 'R14CC'"));
            // Once saved, the grid links to the new record's page by its id.
            Assert.Contains("/User1/Properties/R14CC\"", browser.Get("User1/GridProperties").Html);

            // An item restricted to the cost center is marked in its item list.
            AddItem("R14CCITEM");
            SitePage costCenter = browser.Get("User1/Properties/R14CC");
            // The pageId follows the pattern screen_action_key of the page opened above. ADD
            // stages the item against that page, and it is not stored until the page is saved.
            Assert.Contains("\"success\":true", browser.Post("Go/User1/UpdateAssignedItems/", Fields("pageId", "User1_Properties_R14CC", "cmd", "ADD", "key", "R14CCITEM")).Html);
            string items = browser.Get("Go/User1/_AssignedItemsGrid/?pageId=User1_Properties_R14CC&showRestrictedAssignedItemsOnly=true&btnRestrictIssue=true").Html;
            Assert.Contains("<td>R14CCITEM</td>", items);
            // The X cell marks the item as restricted to the cost center.
            Assert.Contains("<td>X</td>", items);
            // Submitting the page with no changed fields saves what was staged against its pageId,
            // and the item's row appears in UserItem1.
            Assert.Contains("\"Success\":true", browser.Submit(costCenter, Fields()).Html);
            Assert.Equal("R14CCITEM", site.Sql("SELECT ItemNumber FROM UserItem1 WHERE Id = 'R14CC'"));
        }

        [Fact]
        public void ReservationIsSavedWithAKnownStatusOnly()
        {
            // INSERT IGNORE leaves the status row alone when another test in the shared database
            // has already added it.
            site.Sql("INSERT IGNORE INTO RESERVATIONSTATUS (ReservationStatus, ReservationStatusDesc) VALUES (0, 'Open')");
            SiteClient browser = LogIn("R14RES");
            Assert.Equal(200, browser.Get("Reservation/GRIDPROPERTIES").Status);

            // No status row with value 9 exists, so the save is refused naming the missing record
            // type.
            SitePage refused = browser.Submit(browser.Get("Reservation/Properties/-1"), Fields("ReservationStatus", "9", "ReservedForEmployee", "R14RES"));
            Assert.Contains("Record of type ReservationStatus does not exist", refused.Html);

            SitePage saved = browser.Submit(browser.Get("Reservation/Properties/-1"), Fields("ReservationStatus", "0", "ReservedForEmployee", "R14RES"));
            Assert.Contains("\"Success\":true", saved.Html);
            // MAX picks this employee's newest reservation; the test creates only one.
            object number = site.Sql("SELECT MAX(ReservationNo) FROM RESERVATION WHERE ReservedForEmployee = 'R14RES'");
            // A reservation that was never saved would give DBNull here rather than a number.
            Assert.NotEqual(DBNull.Value, number);
            Assert.Contains("/Reservation/Properties/" + number + "\"", browser.Get("Reservation/GRIDPROPERTIES").Html);

            // A line of the reservation: an item that does not exist is refused.
            AddItem("R14RESITEM");
            // The bin key joins crib 1 and the bin name, and the bin holds the item with a
            // quantity of 4.
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-R14RES', 1, 'R14RES', 'R14RESITEM', 4)");
            SitePage reservation = browser.Get("Reservation/Properties/" + number);
            // The add-line link carries the reservation number as a query value; the number is
            // inserted into the pattern as text.
            Match add = Regex.Match(reservation.Html, "href=\"/([^\"]*ReservationDetail/Properties/-1\\?ReservationNo=" + number + ")\"");
            // An item number with no INVENTRY row is refused before anything is stored.
            refused = browser.Submit(browser.Get(add.Groups[1].Value), Fields("ReservationItemNumber", "R14NOITEM", "ReservationCribBin", "1-R14RES", "ReservationQuantity", "2"));
            Assert.Contains("Record of type INVENTRY does not exist", refused.Html);
            saved = browser.Submit(browser.Get(add.Groups[1].Value), Fields("ReservationItemNumber", "R14RESITEM", "ReservationCribBin", "1-R14RES", "ReservationQuantity", "2"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal(2, site.Sql("SELECT ReservationQuantity FROM RESERVATIONDETAIL WHERE ReservationNo = @0 AND ReservationItemNumber = 'R14RESITEM'", number));
            // The saved line shows on the reservation page with its bin.
            Assert.Contains(">1-R14RES<", browser.Get("Reservation/Properties/" + number).Html);

            // The status filters of the grid's tool bar: an open reservation is not among the closed ones.
            string link = "/Reservation/Properties/" + number + "\"";
            // The Closed filter link is read from the unfiltered grid; the Open and Clear Filter
            // links are read from the closed page's own tool bar.
            SitePage closed = browser.Get(ToolbarLink(browser.Get("Reservation/GRIDPROPERTIES"), "Closed"));
            Assert.DoesNotContain(link, closed.Html);
            SitePage open = browser.Get(ToolbarLink(closed, "Open"));
            // The open reservation appears again both under Open and once the filter is cleared.
            Assert.Contains(link, open.Html);
            Assert.Contains(link, browser.Get(ToolbarLink(closed, "Clear Filter")).Html);

            // A line removed from the reservation goes when it is saved.
            reservation = browser.Get("Reservation/Properties/" + number);
            // The reservation has a single line here, so the scalar query yields its number.
            object line = site.Sql("SELECT ReservationDetailNo FROM RESERVATIONDETAIL WHERE ReservationNo = @0", number);
            // An empty Error value means the removal was accepted; it is only staged against the
            // page.
            Assert.Contains("\"Error\":\"\"", browser.Post("Go/Reservation/DeleteReservationItemsGrid/", Fields("pageId", "Reservation_Properties_" + number, "Id", line.ToString())).Html);
            // The line goes from RESERVATIONDETAIL only when the reservation page is saved.
            Assert.Contains("\"Success\":true", browser.Submit(reservation, Fields()).Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM RESERVATIONDETAIL WHERE ReservationNo = @0", number));
        }

        [Fact]
        public void ReservationLineNumberedBeyondTheShortRangeOpensFromItsReservation()
        {
            site.Sql("INSERT IGNORE INTO RESERVATIONSTATUS (ReservationStatus, ReservationStatusDesc) VALUES (0, 'Open')");
            AddItem("R51RESITEM");
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-R51RES', 1, 'R51RES', 'R51RESITEM', 4)");
            SiteClient browser = LogIn("R51RES");
            // The reservation is created through its form, as in the test above.
            Assert.Contains("\"Success\":true", browser.Submit(browser.Get("Reservation/Properties/-1"), Fields("ReservationStatus", "0", "ReservedForEmployee", "R51RES")).Html);
            object number = site.Sql("SELECT MAX(ReservationNo) FROM RESERVATION WHERE ReservedForEmployee = 'R51RES'");
            Match add = Regex.Match(browser.Get("Reservation/Properties/" + number).Html, "href=\"/([^\"]*ReservationDetail/Properties/-1\\?ReservationNo=" + number + ")\"");
            // A line is added through the detail form that the reservation page links to.
            Assert.Contains("\"Success\":true", browser.Submit(browser.Get(add.Groups[1].Value), Fields("ReservationItemNumber", "R51RESITEM", "ReservationCribBin", "1-R51RES", "ReservationQuantity", "2")).Html);
            // A line numbered as the lines of a long-used database are.
            site.Sql("UPDATE RESERVATIONDETAIL SET ReservationDetailNo = 40051 WHERE ReservationNo = @0", number);

            // After the number is changed in the database, the reservation page must link the line
            // under its new, larger number, and that page must open with status 200 and show the
            // item.
            Match line = Regex.Match(browser.Get("Reservation/Properties/" + number).Html, "href=\"/([^\"]*ReservationDetail/Properties/40051)\"");
            Assert.True(line.Success);
            SitePage page = browser.Get(line.Groups[1].Value);
            Assert.Equal(200, page.Status);
            Assert.Contains("R51RESITEM", page.Html);
        }

        [Fact]
        public void SerialIdIsSavedForAKnownSerializedItemOnly()
        {
            // Only this item is marked serialized; the other is left plain.
            AddItem("R14SERITEM", serialized: 1);
            AddItem("R14PLAINITEM");
            SiteClient browser = LogIn("R14SER");
            Assert.Equal(200, browser.Get("SerialInformation/GRIDPROPERTIES").Status);

            SitePage refused = browser.Submit(browser.Get("SerialInformation/Properties/-1"), Fields("SerialID", "R14S1", "ItemNumber", "R14NOITEM"));
            // An unknown item number is refused first, naming the missing INVENTRY record.
            Assert.Contains("Record of type INVENTRY does not exist", refused.Html);
            refused = browser.Submit(browser.Get("SerialInformation/Properties/-1"), Fields("SerialID", "R14S1", "ItemNumber", "R14PLAINITEM"));
            // An existing item that is not serialized is refused with its own message.
            Assert.Contains("is not a serializable item type", refused.Html);

            SitePage saved = browser.Submit(browser.Get("SerialInformation/Properties/-1"), Fields("SerialID", "R14S2", "ItemNumber", "R14SERITEM", "SerialNumber", "SN-2"));
            Assert.Contains("\"Success\":true", saved.Html);
            // The serial number given in the form is stored with the serial id.
            Assert.Equal("SN-2", site.Sql("SELECT SerialNumber FROM ITEMSERIAL WHERE SerialID = 'R14S2'"));
        }

        [Fact]
        public void LotNumberIsSavedForAnItemTrackedByLotOnly()
        {
            AddItem("R14LOTITEM", trackLots: 1);
            AddItem("R14UNLOTITEM");
            SiteClient browser = LogIn("R14LOT");
            Assert.Equal(200, browser.Get("LotNumber/GRIDPROPERTIES").Status);

            SitePage refused = browser.Submit(browser.Get("LotNumber/Properties/-1"), Fields("LotNumberMember", "", "LotItemNumber", "R14LOTITEM"));
            // An empty lot number is refused even for an item that is tracked by lot.
            Assert.Contains("Lot Number required", refused.Html);
            refused = browser.Submit(browser.Get("LotNumber/Properties/-1"), Fields("LotNumberMember", "R14LOT0", "LotItemNumber", "R14UNLOTITEM"));
            // An item that is not tracked by lot is refused.
            Assert.Contains("is not tracked by lot number", refused.Html);

            SitePage saved = browser.Submit(browser.Get("LotNumber/Properties/-1"), Fields("LotNumberMember", "R14LOT1", "LotItemNumber", "R14LOTITEM", "LotTotalQuantity", "5"));
            Assert.Contains("\"Success\":true", saved.Html);
            // The lot is stored against the item.
            Assert.Equal("R14LOTITEM", site.Sql("SELECT LotItemNumber FROM LOTNUMBER WHERE LotNumber = 'R14LOT1'"));
        }

        [Fact]
        public void SerialItemStatusChangesToCheckedInWithABinOnlyAndItsHistoryShowsIt()
        {
            AddItem("R14STSITEM", serialized: 1);
            // The serial starts with status 0.
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, Status) VALUES ('R14STS', 'R14STSITEM', 0)");
            SiteClient browser = LogIn("R14STS");
            SitePage serial = browser.Get("SerialInformation/Properties/R14STS");
            string pageId = "SerialInformation_Properties_R14STS";
            // The status change screen belongs to the serial's page through this pageId, and its
            // list offers Checked In as value 1.
            SitePage change = browser.Get("Go/SerialInformation/_StatusChange/?pageId=" + pageId + "&Id=R14STS");
            Assert.Contains("<option value=\"1\" >Checked In</option>", change.Html);

            // Checked in needs a bin; the item has none yet.
            browser.Post("Go/SerialInformation/UpdateStatusSetter/", Fields("pageId", pageId, "propertyname", "Status", "value", "1"));
            // Confirming the change without a bin fails.
            Assert.Contains("\"success\":false", browser.Post("Go/SerialInformation/YesStatusChange/", Fields("pageId", pageId, "Id", "R14STS")).Html);

            // The bin is created for the item with a quantity of 0.
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-R14STS', 1, 'R14STS', 'R14STSITEM', 0)");
            // The bin is then set on the pending change, after which the confirmation succeeds.
            browser.Post("Go/SerialInformation/UpdateStatusSetter/", Fields("pageId", pageId, "propertyname", "CribBin", "value", "1-R14STS"));
            Assert.Contains("\"success\":true", browser.Post("Go/SerialInformation/YesStatusChange/", Fields("pageId", pageId, "Id", "R14STS")).Html);
            // Saving the serial page writes both the bin and status 1 to ITEMSERIAL.
            Assert.Contains("\"Success\":true", browser.Submit(serial, Fields()).Html);
            Assert.Equal("1-R14STS", site.Sql("SELECT CribBin FROM ITEMSERIAL WHERE SerialID = 'R14STS' AND Status = 1"));
            // The status change offers a new bin for the item, and clears the bin: checked in without one goes back to unassigned.
            change = browser.Get("Go/SerialInformation/_StatusChange/?pageId=" + pageId + "&Id=R14STS");
            // The new-bin popup is reached through the link on the status change screen, decoded
            // before it is fetched.
            SitePage popup = browser.Get(HttpUtility.HtmlDecode(Regex.Match(change.Html, "href=\"/([^\"]*/_AddCribBinPopUp[^\"]*)\"").Groups[1].Value));
            Assert.Contains("R14STSITEM", popup.Html);
            // Its Add Crib Bin opens the bin's form for that item and crib, which adds the bin.
            SitePage add = browser.Get(HttpUtility.HtmlDecode(Regex.Match(popup.Html, "href=\"/([^\"]*/_AddCribBinProperties[^\"]*)\"").Groups[1].Value));
            // The new bin key pads the crib to two digits ("01-") and is stored with crib 1 and
            // the serial's item.
            Assert.Contains("\"Success\":true", browser.SubmitForm(add, Fields("CribBin", "01-R14NEW", "Bin", "R14NEW"), "AddCribBin").Html);
            Assert.Equal("R14STSITEM", site.Sql("SELECT Item FROM STATION WHERE CribBin = '01-R14NEW' AND Crib = 1"));
            // The form around the clear-bin address is posted; its answer carries transaction id
            // "0".
            Assert.Contains("\"transactionID\":\"0\"", browser.Submit(FormAt(change, "/ClearCribBin"), Fields()).Html);

            SitePage history = browser.Get("Go/SerialInformation/_PropertiesStatusHistoryGrid/?pageId=" + pageId + "&Id=R14STS");
            // Saving the checked-in status wrote a history row with status 1, and the history grid
            // links to that row's page.
            object entry = site.Sql("SELECT SerialStatusHistoryNo FROM SERIALSTATUSHISTORY WHERE SerialId = 'R14STS' AND Status = 1");
            Assert.Contains("/StatusHistory/Properties/" + entry + "\"", history.Html);
            Assert.Equal(200, browser.Get("StatusHistory/Properties/" + entry).Status);
            // The status history screen has no screen entry of its own: it is refused.
            Assert.Contains("Authorization Denied", browser.Get("SerialInformation/StatusHistory/" + entry).Html);
        }

        [Fact]
        public void SerialUsageAndRfidHistoryRowsOpenTheirTransactionAndSighting()
        {
            AddItem("R44USEITEM", serialized: 1);
            // LAST_INSERT_ID returns the RFIDNo of the RFID row inserted just before it in the
            // same batch, so the sighting belongs to that tag and the two statements must stay in
            // this order.
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, Status) VALUES ('R44USE', 'R44USEITEM', 2);" +
                "INSERT INTO TRANS (Crib, Item, TypeDescription, Transdate, Quantity, IssuedTo, SerialID) VALUES (1, 'R44USEITEM', 'ISSUE', NOW(), 1, 'R44WHO', 'R44USE');" +
                "INSERT INTO RFID (RFID, SerialID) VALUES ('R44TAG', 'R44USE');" +
                "INSERT INTO RFIDLASTSEENHISTORY (RFIDNo, RFIDDateLastSeen, RFIDReaderName) VALUES (LAST_INSERT_ID(), NOW(), 'R44DOOR')");
            SiteClient browser = LogIn("R44USE");
            SitePage serial = browser.Get("SerialInformation/Properties/R44USE");
            // Each pair holds a tab's action name and the text expected on the page that its
            // grid's first row links to.
            foreach (string[] tab in new[] { new[] { "_CurrentUsage", "<dd>R44WHO</dd>" }, new[] { "_RFIDHistoryGrid", "value=\"R44DOOR\"" } })
            {
                // The tab's address is taken from the serial page and decoded before it is
                // fetched.
                SitePage grid = browser.Get(HttpUtility.HtmlDecode(Regex.Match(serial.Html, "href=\"/([^\"]*/" + tab[0] + "[^\"]*)\"").Groups[1].Value));
                // The first href after tbody is the first row's link; Singleline lets the lazy
                // match run across lines.
                Assert.Contains(tab[1], browser.Get(Regex.Match(grid.Html, "<tbody>.*?href=\"/([^\"]*)\"", RegexOptions.Singleline).Groups[1].Value).Html);
            }
        }

        [Fact]
        public void GaugeNextCertificationFollowsItsIntervalUnlessAnEarlierSpecialDateIsSet()
        {
            // Item type 3 is the type the Gauge filter of the serial grid lists, as a later test
            // shows.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, Serialized, TrackLotNumber, ItemType) VALUES ('R14GAUGEITEM', 'Caliper', 1, 0, 3)");
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, Status) VALUES ('R14GAUGE', 'R14GAUGEITEM', 0)");
            // Certified on 15 January, every 6 months.
            site.Sql("INSERT INTO GAUGE (SerialId, LastCertifyDate, CertifyIntervalBaseDate, OvrCertifyInterval, OvrCertifyIntervalType) VALUES ('R14GAUGE', '2026-01-15', '2026-01-15', 6, 1)");
            SiteClient browser = LogIn("R14GAU");
            SitePage gauge = browser.Get("SerialInformation/Properties/R14GAUGE");
            // Worked example: six months added to the base date gives the same day six months
            // later, written in month/day/year form.
            Assert.Contains("\"nextCertifyDate\":\"7/15/2026\"", browser.Submit(FormAt(gauge, "/NextCertifyDateCalc"), Fields()).Html);
            // The gauge form shows the interval of 6.
            Assert.Contains("value=\"6\"", FormAt(gauge, "Gauge_OvrCertifyInterval").Html);
            // Only the presence of the keys is checked, not their values.
            Assert.Contains("\"inactiveDays\":", browser.Submit(FormAt(gauge, "/RecalcInactiveDays"), Fields()).Html);
            // The repair count answer succeeds and carries a count.
            Assert.Contains("\"success\":true,\"count\":", browser.Submit(FormAt(gauge, "/RepairCalcCycleCount"), Fields()).Html);
            // The usage and sighting tabs of a gauge each render a grid table.
            foreach (string tab in new[] { "_CurrentUsage", "_RFIDHistoryGrid" })
                Assert.Contains("<table class=\"cm-grid\"", browser.Get(HttpUtility.HtmlDecode(Regex.Match(gauge.Html, "href=\"/([^\"]*/" + tab + "[^\"]*)\"").Groups[1].Value)).Html);

            SitePage special = FormAt(gauge, "Gauge_SpecialCertifyDate");
            // A value that is not a date is refused.
            Assert.Contains("\"success\":false", browser.Submit(special, Fields("value", "not a date")).Html);
            // A special date earlier than the one the interval gives becomes the next
            // certification date.
            Assert.Contains("\"nextCertifyDate\":\"3/1/2026\"", browser.Submit(special, Fields("value", "2026-03-01")).Html);
            Assert.Contains("\"Success\":true", browser.Submit(gauge, Fields()).Html);
            // After the page is saved, the stored next date is that special date; Sql returns it
            // as a DateTime.
            Assert.Equal(new DateTime(2026, 3, 1), site.Sql("SELECT NextCertifyDate FROM GAUGE WHERE SerialId = 'R14GAUGE'"));
        }

        [Fact]
        public void LotIsAddedFromTheLotPopupOfAnItemAndAnEmptyOneIsRefused()
        {
            AddItem("R14POPITEM", trackLots: 1);
            SiteClient browser = LogIn("R14POP");
            // The popup is opened directly with the item and a page id passed in the query.
            SitePage popup = browser.Get("Go/LotNumber/_LotNumberPopup/?ItemNumber=R14POPITEM&pageId=R14Issue");
            Assert.Contains("R14POPITEM", popup.Html);
            // An empty lot is refused in the popup just as on the lot form.
            Assert.Contains("Lot Number required", browser.Submit(popup, Fields("LotNumberMember", "")).Html);
            // A successful add answers with the new lot number.
            Assert.Contains("\"lotnumber\":\"R14POP1\"", browser.Submit(popup, Fields("LotNumberMember", "R14POP1")).Html);
            Assert.Equal("R14POPITEM", site.Sql("SELECT LotItemNumber FROM LOTNUMBER WHERE LotNumber = 'R14POP1'"));
            // Reopening the popup lists the new lot as a link.
            Assert.Contains(">R14POP1</a>", browser.Get("Go/LotNumber/_LotNumberPopup/?ItemNumber=R14POPITEM&pageId=R14Issue").Html);
        }

        [Fact]
        public void RfidTagIsDefinedByAnEmployeeWithTheRightOnly()
        {
            AddItem("R14RFIDITEM");
            // An employee without the RFID right gets an error page.
            SitePage denied = LogIn("R14RFN").Get("RFID/GRIDPROPERTIES");
            Assert.Equal("Error", denied.Title);
            Assert.Contains("Authorization Denied", denied.Html);

            // This employee is given the RFID right.
            SiteClient browser = LogIn("R14RFY", "Database Utilities:RFID Definitions");
            Assert.Equal(200, browser.Get("RFID/GRIDPROPERTIES").Status);
            SitePage refused = browser.Submit(browser.Get("RFID/Properties/-1"), Fields("RFIDMember", "", "ItemNumber", "R14RFIDITEM"));
            // An empty tag id is refused.
            Assert.Contains("RF ID required", refused.Html);
            SitePage saved = browser.Submit(browser.Get("RFID/Properties/-1"), Fields("RFIDMember", "R14TAG1", "ItemNumber", "R14RFIDITEM"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal("R14RFIDITEM", site.Sql("SELECT ItemNumber FROM RFID WHERE RFID = 'R14TAG1'"));

            // Its batch log: an entry removed is gone once the tag is saved.
            object tag = site.Sql("SELECT RFIDNo FROM RFID WHERE RFID = 'R14TAG1'");
            // Two batch entries are added for the tag, with quantities 3 and 4.
            site.Sql("INSERT INTO BATCHLOG (BatchRFIDNo, BatchSequenceNo, BatchCrib, BatchQuantity) VALUES (@0, 1, 1, 3), (@0, 2, 1, 4)", tag);
            object entry = site.Sql("SELECT BatchLogNo FROM BATCHLOG WHERE BatchRFIDNo = @0 AND BatchSequenceNo = 1", tag);
            object kept = site.Sql("SELECT BatchLogNo FROM BATCHLOG WHERE BatchRFIDNo = @0 AND BatchSequenceNo = 2", tag);
            SitePage page = browser.Get("RFID/Properties/" + tag);
            // The kept entry's form is found through its hidden origBatchLogNo field; TextFields
            // resubmits its text fields with only the quantity changed.
            SitePage update = FormAt(page, "name=\"origBatchLogNo\" value=\"" + kept + "\"");
            browser.Submit(update, TextFields(update, "BatchQuantity", "9"));
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields()).Html);
            // The edit reaches BATCHLOG once the tag page is saved.
            Assert.Equal(9, site.Sql("SELECT BatchQuantity FROM BATCHLOG WHERE BatchLogNo = @0", kept));
            // The page is reloaded so that the delete form reflects the log as saved.
            page = browser.Get("RFID/Properties/" + tag);
            // The form carrying the first entry's childid removes it; the removal is stored by the
            // save that follows.
            browser.Submit(FormAt(page, "name=\"childid\" value=\"" + entry + "\""), Fields());
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields()).Html);
            // Only the kept entry remains.
            Assert.Equal(1L, site.Sql("SELECT COUNT(*) FROM BATCHLOG WHERE BatchRFIDNo = @0", tag));
        }

        [Fact]
        public void RfidTagIsAssignedToALotFromItsRowMenuOnceAValidTagIsScanned()
        {
            AddItem("R14TAGITEM", trackLots: 1);
            site.Sql("INSERT INTO LOTNUMBER (LotNumber, LotItemNumber, LotInactive) VALUES ('R14TAGLOT', 'R14TAGITEM', 0)");
            string lot = site.Sql("SELECT LotNo FROM LOTNUMBER WHERE LotNumber = 'R14TAGLOT'").ToString();
            SiteClient browser = LogIn("R14TAG");
            // The lot grid's row menu links to the tag popup by the lot's number.
            Match link = Regex.Match(browser.Get("LotNumber/GRIDPROPERTIES").Html, "href=\"/([^\"]*_AssignTagsPopup/" + lot + "\\?[^\"]*)\"");
            SitePage popup = browser.Get(HttpUtility.HtmlDecode(link.Groups[1].Value));
            Assert.Contains("Only ONE tag is permitted", popup.Html);
            // The assign request names the lot and the tag to bind to it.
            var assign = Fields("pageId", "RFIDAssign_" + lot, "captureType", "LotNumber", "ID", lot, "status", "1", "tag", "E20000000000000000001414");

            // Before the tag has been added in the popup, assigning answers status -1.
            Assert.Contains("\"status\":-1", browser.Post("Go/RFID/btnAssignTagsClick/", assign).Html);
            // The malformed value is not added; the well-formed tag is.
            Assert.Contains("\"wasAdded\":false", browser.Submit(popup, Fields("tag", "R14-NOT-HEX")).Html);
            Assert.Contains("\"wasAdded\":true", browser.Submit(popup, Fields("tag", "E20000000000000000001414")).Html);
            // Once the tag is in the popup, the same request answers status 1 and binds the tag to
            // the lot and its item.
            Assert.Contains("\"status\":1", browser.Post("Go/RFID/btnAssignTagsClick/", assign).Html);
            Assert.Equal("R14TAGITEM", site.Sql("SELECT ItemNumber FROM RFID WHERE RFID = 'E20000000000000000001414' AND LotNo = @0", lot));
        }

        [Fact]
        public void RfidTagIsAssignedToASerialFromTheFormOfItsRowMenuPopup()
        {
            AddItem("R24TAGITEM", serialized: 1);
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, Status) VALUES ('R24TAGSER', 'R24TAGITEM', 0)");
            SiteClient browser = LogIn("R24TAG");
            // The serial grid's row menu links to the same popup, keyed by serial id.
            Match link = Regex.Match(browser.Get("SerialInformation/GRIDPROPERTIES").Html, "href=\"/([^\"]*_AssignTagsPopup/R24TAGSER\\?[^\"]*)\"");
            SitePage popup = browser.Get(HttpUtility.HtmlDecode(link.Groups[1].Value));
            Assert.Contains("\"wasAdded\":true", browser.Submit(popup, Fields("tag", "E20000000000000000002424")).Html);
            // The popup's own assign form is posted with the tag and an empty crib override.
            Assert.Contains("\"status\":1", browser.Submit(FormAt(popup, "/btnAssignTagsClick"), Fields("tag", "E20000000000000000002424", "overrideCribValue", "")).Html);
            Assert.Equal("R24TAGITEM", site.Sql("SELECT ItemNumber FROM RFID WHERE RFID = 'E20000000000000000002424' AND SerialID = 'R24TAGSER'"));
        }

        [Fact]
        public void RfidTagIsAddedToTheBinOfAnUnserializedItemBesideTheTagItHas()
        {
            AddItem("R51TAGITEM");
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-R51TAG', 1, 'R51TAG', 'R51TAGITEM', 4);" +
                "INSERT INTO RFID (RFID, CribBin, ItemNumber, Status) VALUES ('E20000000000000000005151', '1-R51TAG', 'R51TAGITEM', 0)");
            SiteClient browser = LogIn("R51TAG");
            // The bin grid's row menu links to the popup, keyed by the bin.
            Match link = Regex.Match(browser.Get("CribBin/CribBinGridProperties").Html, "href=\"/([^\"]*_AssignTagsPopup/1-R51TAG\\?[^\"]*)\"");
            SitePage popup = browser.Get(HttpUtility.HtmlDecode(link.Groups[1].Value));
            // Unlike the lot popup, which allows one tag, a bin allows several.
            Assert.Contains("Multiple Tag IDs are permitted", popup.Html);

            Assert.Contains("\"wasAdded\":true", browser.Submit(popup, Fields("tag", "E20000000000000000005152")).Html);
            Assert.Contains("\"status\":1", browser.Submit(FormAt(popup, "/btnAssignTagsClick"), Fields("tag", "E20000000000000000005152", "overrideCribValue", "")).Html);
            // The bin now holds its original tag and the new one.
            Assert.Equal(2L, site.Sql("SELECT COUNT(*) FROM RFID WHERE CribBin = '1-R51TAG'"));
        }

        [Fact]
        public void TransactionCommentIsSavedWithAKnownReasonAndABinlessOneIsNotCancelled()
        {
            site.Sql("INSERT IGNORE INTO TRANSREASON (TransReasonCode, TransReasonDescription) VALUES ('R14ADJ', 'Adjusted')");
            // The transaction is inserted without a crib bin.
            site.Sql("INSERT INTO TRANS (Crib, Item, Quantity, TypeDescription, Employee, Transdate) VALUES (1, 'R14TRITEM', 2, 'ISSUE', 'R14TRN', NOW())");
            object number = site.Sql("SELECT MAX(Transnumber) FROM TRANS WHERE Employee = 'R14TRN'");
            SiteClient browser = LogIn("R14TRN");
            Assert.Contains("/TRANSACTIONS/Properties/" + number + "\"", browser.Get("TRANSACTIONS/GRIDPROPERTIES").Html);

            // A reason code with no TRANSREASON row is refused.
            SitePage refused = browser.Submit(browser.Get("TRANSACTIONS/Properties/" + number), Fields("TransReasonCode", "R14NONE", "TransComment", "Counted"));
            Assert.Contains("\"Success\":false", refused.Html);
            SitePage saved = browser.Submit(browser.Get("TRANSACTIONS/Properties/" + number), Fields("TransReasonCode", "R14ADJ", "TransComment", "Counted"));
            Assert.Contains("\"Success\":true", saved.Html);
            // The comment is stored in TRANSDETAIL against the transaction's number.
            Assert.Equal("Counted", site.Sql("SELECT TransComment FROM TRANSDETAIL WHERE TransNo = @0", number));

            // Cancelling a transaction that has no bin fails, and the answer names the crib bin.
            SitePage cancel = browser.Post("Go/TRANSACTIONS/CancelTransactionCommand/", Fields("id", number.ToString()));
            Assert.Contains("Crib bin", cancel.Html);
            Assert.Contains("\"Success\":false", cancel.Html);
        }

        [Fact]
        public void CodeTableRecordsAreAddedAndChangedInTheirPagesAndDeleted()
        {
            site.Sql("INSERT INTO ITEMLIMITGRP (GrpName, GrpDescription, SiteID) VALUES ('R14GRP', 'Gloves', 'DEFAULT')");
            // The group's numeric key, as text, is the key in the grid's panel link.
            string key = site.Sql("SELECT ItemLimitGrpNo FROM ITEMLIMITGRP WHERE GrpName = 'R14GRP'").ToString();
            SiteClient browser = LogIn("R14SRC");
            Assert.Contains("/ItemLimitGrp/_Properties/" + key + "\">R14GRP</a>", browser.Get("ItemLimitGrp/GridProperties").Html);
            SitePage panel = browser.Get("ItemLimitGrp/_Properties/" + key);
            // All the panel's text fields are resubmitted, with only the description changed.
            Assert.Contains("\"Success\":true", browser.Submit(panel, TextFields(panel, "GrpDescription", "Mittens")).Html);
            Assert.Equal("Mittens", site.Sql("SELECT GrpDescription FROM ITEMLIMITGRP WHERE GrpName = 'R14GRP'"));

            // The delete is posted with the grid's pageId and takes effect at once, without a
            // separate save.
            SitePage deleted = browser.Post("Go/ItemLimitGrp/_Properties/", Fields("cmd", "delete", "Id", key, "pageId", "ItemLimitGrp_GridProperties_"));
            Assert.Contains("\"success\":true", deleted.Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM ITEMLIMITGRP WHERE GrpName = 'R14GRP'"));

            // The status reason codes' screen is guarded as a whole: a new code from the grid's "New", changed in its panel.
            Match add = Regex.Match(browser.Get("StatusReasonCode/GridProperties").Html, "href=\"/(StatusReasonCode/Properties/-1)\"");
            SitePage code = browser.Get(add.Groups[1].Value);
            Assert.Contains("\"Success\":true", browser.Submit(code, Fields("StatusReasonCodeMember", "R14BRK", "StatusReasonDescription", "Broken")).Html);
            // Status reason codes are keyed by the code itself, not by a number.
            Assert.Contains("/StatusReasonCode/_Properties/R14BRK\">R14BRK</a>", browser.Get("StatusReasonCode/GridProperties").Html);
            panel = browser.Get("StatusReasonCode/_Properties/R14BRK");
            Assert.Contains("\"Success\":true", browser.Submit(panel, TextFields(panel, "StatusReasonDescription", "Cracked")).Html);
            Assert.Equal("Cracked", site.Sql("SELECT StatusReasonDescription FROM STATUSREASONCODE WHERE StatusReasonCode = 'R14BRK'"));
        }

        /// <summary>The options form as the page fills it, with the crib and the values given.</summary>
        static Dictionary<string, string> Options(string crib, params string[] pairs)
        {
            // Worked example: Options("1", "DeadStockNotIssuedOffset", "61") gives crib 1, the
            // four sales and usage limits shown, and the offset 61; a pair whose name is already
            // set replaces that default.
            var fields = Fields("Crib", crib, "LimitSalesLower", "10", "LimitSalesUpper", "500", "LimitUsageLower", "5", "LimitUsageUpper", "100");
            foreach (var field in Fields(pairs))
                fields[field.Key] = field.Value;
            return fields;
        }

        [Fact]
        public void OptionsSwitchTheCurrentCribOfAnEmployeeWithAccessToItsSite()
        {
            // This employee is inserted directly, with no EMPLOYEESITE row, so it has no access to
            // a site.
            site.Sql("INSERT INTO EMPLOYEE (Id, Name, EmployeePassword, EmployeeAccessLevel) VALUES ('R14CFN', 'R14CFN', 'Pass1234', 3)");
            SiteClient noSite = site.LogIn("R14CFN", "Pass1234");
            // Saving options without site access is refused.
            Assert.Contains("\"errmsg\":\"Access Denied\"", noSite.Submit(noSite.Get("Config/Properties"), Options("1")).Html);

            site.AddEmployee("R14CFG", "Pass1234");
            // Access to site DEFAULT is granted with option 1.
            site.Sql("INSERT INTO EMPLOYEESITE (EmployeeID, SiteID, SiteAccessOption) VALUES ('R14CFG', 'DEFAULT', 1)");
            SiteClient browser = site.LogIn("R14CFG", "Pass1234");
            SitePage options = browser.Get("Config/Properties");
            Assert.Equal("Configuration", options.Title);
            // A crib that does not exist is refused.
            Assert.Contains("Invalid Crib Number", browser.Submit(options, Options("999")).Html);
            SitePage saved = browser.Submit(options, Options("1", "DeadStockNotIssuedOffset", "61"));
            Assert.Contains("\"siteid\":\"DEFAULT\",\"errmsg\":\"\"", saved.Html);
            // The offset is stored in GLOBALSETTINGS under its own key; Int is quoted with
            // backticks because it is a reserved word in MySQL.
            Assert.Equal(61, site.Sql("SELECT `Int` FROM GLOBALSETTINGS WHERE KeyName = 'Dashboard_DeadStockNotIssuedOffset'"));
            // The crib menu's "set as current crib": the same access rule.
            Assert.Contains("\"success\":true", browser.Post("Go/Config/SetCurrentCrib/", Fields("crib", "1")).Html);
            // The employee without a site is refused here too.
            Assert.Contains("\"err\":\"Access Denied\"", noSite.Post("Go/Config/SetCurrentCrib/", Fields("crib", "1")).Html);
        }

        [Fact]
        public void PreferencesKeepTheThemeChosen()
        {
            SiteClient browser = LogIn("R14PRF");
            // The home menu links to the preferences page.
            Assert.Contains("href=\"/Preferences/Preferences\"", browser.Get("Go/Home/Index/").Html);
            SitePage saved = browser.Submit(browser.Get("Preferences/Preferences"), Fields("theme", "R14Theme"));
            Assert.Contains("\"success\":true", saved.Html);
            // The chosen theme is shown again when the page is reopened.
            Assert.Contains("value=\"R14Theme\"", browser.Get("Preferences/Preferences").Html);
        }

        [Fact]
        public void CribAnalysisListsTheBinsOfACribAndNoneOfAnUnknownOne()
        {
            // A crib of its own with one bin, in site DEFAULT.
            site.Sql("INSERT INTO Crib (Crib, Name, SiteID) VALUES (814, 'Crib 814', 'DEFAULT')");
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('814-R14A', 814, 'R14A', 'R14ANITEM', 4)");
            SiteClient browser = LogIn("R14ANA");
            SitePage analysis = browser.Get("CribAnalysis/Analysis");
            Assert.Equal("Crib Analysis", analysis.Title);
            // Analysing the crib lists its bin in the JSON answer.
            Assert.Contains("\"CribBin\":\"814-R14A\"", browser.Submit(analysis, Fields("crib", "814")).Html);
            // An unknown crib gives an answer with no bins key at all.
            Assert.DoesNotContain("\"bins\"", browser.Submit(analysis, Fields("crib", "999")).Html);
            Assert.Contains("\"DEFAULT\"", browser.Get("Go/CribAnalysis/GetAllowedSites/").Html);
        }

        [Fact]
        public void UiReferencePagesOpen()
        {
            SiteClient browser = LogIn("R14UIR");
            // Each reference page's title equals its action name.
            foreach (string page in new[] { "Index", "KitchenSink", "CMIcons" })
                Assert.Equal(page, browser.Get("UIReference/" + page).Title);
        }

        [Fact]
        public void GridRowMenusOfferTheScreensOfTheCommandsThatFitTheRow()
        {
            // Type 4 is the kit and type 3 the caliper; the type is repeated on the bin and serial
            // rows below.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, Serialized, ItemType) VALUES ('R24KIT', 'Kit', 1, 4), ('R24CAL', 'Caliper', 1, 3)");
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity, ItemType) VALUES ('1-R24KIT', 1, 'R24KIT', 'R24KIT', 1, 4), ('1-R24CAL', 1, 'R24CAL', 'R24CAL', 1, 3)");
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, CribBin, Status, ItemType) VALUES ('R24KITS', 'R24KIT', '1-R24KIT', 1, 4), ('R24CALS', 'R24CAL', '1-R24CAL', 1, 3)");
            // A right granted in the crib, which setting it current asks for.
            site.AddEmployee("R24ROW", "Pass1234", "Reports:Kits");
            site.Sql("INSERT INTO EMPLOYEESITE (EmployeeID, SiteID, SiteAccessOption) VALUES ('R24ROW', 'DEFAULT', 1)");
            SiteClient browser = site.LogIn("R24ROW", "Pass1234");

            // A kit's serial opens its disassembly and inspection; a caliper's offers neither.
            SitePage serials = browser.Get("SerialInformation/GRIDPROPERTIES");
            // The caliper's rows offer neither kit command.
            Assert.DoesNotContain("/Kit/DisassembleKit/1-R24CAL", serials.Html);
            Assert.DoesNotContain("/Kit/InspectKit/R24CALS", serials.Html);
            // The kit serial's disassembly link carries its bin and the serial id in the query.
            Match disassemble = Regex.Match(serials.Html, "href=\"/([^\"]*Kit/DisassembleKit/1-R24KIT\\?serialID=R24KITS)\"");
            Assert.Contains("R24KIT", browser.Get(disassemble.Groups[1].Value).Html);
            Match inspect = Regex.Match(serials.Html, "href=\"/([^\"]*Kit/InspectKit/R24KITS\\?[^\"]*)\"");
            // The inspection page shows the item, its bin and its serial.
            Assert.Contains("<p>R24KIT 1-R24KIT 1 R24KITS</p>", browser.Get(HttpUtility.HtmlDecode(inspect.Groups[1].Value)).Html);

            // The bins: a kit's bin is assembled, any bin purged.
            SitePage bins = browser.Get("CribBin/CribBinGridProperties");
            // Assembly is offered only for the kit's bin.
            Assert.Contains("/Kit/AssembleKit/R24KIT?Cribbin=1-R24KIT\"", bins.Html);
            Assert.DoesNotContain("/Kit/AssembleKit/R24CAL", bins.Html);
            // A purge is offered for the caliper's bin as well, and the popup carries the
            // PurgeBinOk control.
            Match purge = Regex.Match(bins.Html, "href=\"/([^\"]*CribBin/_PurgeBinPopup/1-R24CAL)\"");
            Assert.Contains("PurgeBinOk", browser.Get(purge.Groups[1].Value).Html);

            // The cribs: set as the current crib.
            Assert.Contains("\"success\":true", browser.Submit(FormAt(browser.Get("Crib/GridProperties"), "SetCurrentCrib"), Fields()).Html);

            // The orders: their purchasing screens.
            site.Sql("INSERT INTO PO (PONumber, Vendor, SiteID, Type, POStatusNo, PODate) VALUES (92424, 'R24V', 'DEFAULT', 0, 1, NOW())");
            // The orders grid links to the receiving screen.
            Assert.Contains("href=\"/RECEIVEITEMS/RECEIVEITEMS\"", browser.Get("Purchasing/GridProperties").Html);

            // "New" where a screen has a new record only.
            Assert.DoesNotContain("/TRANSACTIONS/Properties/-1\"", browser.Get("TRANSACTIONS/GRIDPROPERTIES").Html);
            Assert.Contains("/Crib/Properties/-1\"", browser.Get("Crib/GridProperties").Html);
        }

        [Fact]
        public void ToolbarAddsACodeFiltersSerialsAndCancelsATransactionOfTheGrid()
        {
            site.Sql("INSERT INTO TRANS (Crib, Item, Quantity, TypeDescription, Employee, Transdate) VALUES (1, 'R24TRITEM', 2, 'ISSUE', 'R24TLB', NOW())");
            object number = site.Sql("SELECT MAX(Transnumber) FROM TRANS WHERE Employee = 'R24TLB'");
            SiteClient browser = LogIn("R24TLB");
            // The grid's cancel form is posted for a transaction with no bin; the answer names the
            // crib bin.
            SitePage cancel = browser.Submit(FormAt(browser.Get("TRANSACTIONS/GRIDPROPERTIES"), "CancelTransactionCommand"), Fields("id", number.ToString()));
            Assert.Contains("Crib bin", cancel.Html);

            // The serial IDs' filters: gauges only, then all again.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, Serialized, ItemType) VALUES ('R24TLBG', 'Caliper', 1, 3), ('R24TLBD', 'Drill', 1, 2)");
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, Status, ItemType) VALUES ('R24TLBGS', 'R24TLBG', 1, 3), ('R24TLBDS', 'R24TLBD', 1, 2)");
            // The Gauge filter lists the type 3 serial but not the type 2 one.
            SitePage gauges = browser.Get(ToolbarLink(browser.Get("SerialInformation/GRIDPROPERTIES"), "Gauge"));
            Assert.Contains("/SerialInformation/Properties/R24TLBGS\"", gauges.Html);
            Assert.DoesNotContain("/SerialInformation/Properties/R24TLBDS\"", gauges.Html);
            // Clearing the filter lists the type 2 serial again.
            Assert.Contains("/SerialInformation/Properties/R24TLBDS\"", browser.Get(ToolbarLink(gauges, "Clear Filter")).Html);

            // The toolbar's addnew form answers with an empty panel for a new group.
            SitePage panel = browser.Submit(FormAt(browser.Get("ItemLimitGrp/GridProperties"), "name=\"cmd\" value=\"addnew\""), Fields());
            // The panel's text fields are resubmitted with a name and description, which creates
            // the group.
            Assert.Contains("\"Success\":true", browser.Submit(panel, TextFields(panel, "GrpName", "R24GRP", "GrpDescription", "Boots")).Html);
            Assert.Equal("Boots", site.Sql("SELECT GrpDescription FROM ITEMLIMITGRP WHERE GrpName = 'R24GRP'"));
        }

        [Fact]
        public void SerialToolbarDurableAndKitFiltersListTheirItemTypes()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, Serialized, ItemType) VALUES ('R35SFD', 'Drill', 1, 2), ('R35SFK', 'Kit', 1, 4)");
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, Status, ItemType) VALUES ('R35SFDS', 'R35SFD', 1, 2), ('R35SFKS', 'R35SFK', 1, 4)");
            SiteClient browser = LogIn("R35SFL");
            // The Durable filter lists the type 2 serial but not the kit.
            SitePage durable = browser.Get(ToolbarLink(browser.Get("SerialInformation/GRIDPROPERTIES"), "Durable"));
            Assert.Contains("/SerialInformation/Properties/R35SFDS\"", durable.Html);
            Assert.DoesNotContain("/SerialInformation/Properties/R35SFKS\"", durable.Html);
            // Each filter is read from a freshly loaded, unfiltered grid.
            SitePage kits = browser.Get(ToolbarLink(browser.Get("SerialInformation/GRIDPROPERTIES"), "Kit"));
            Assert.Contains("/SerialInformation/Properties/R35SFKS\"", kits.Html);
            Assert.DoesNotContain("/SerialInformation/Properties/R35SFDS\"", kits.Html);
        }

        [Fact]
        public void RfidBatchLogEditsAndADeleteAreAllKeptBySave()
        {
            AddItem("R35RFITEM");
            site.Sql("INSERT INTO RFID (RFID, ItemNumber) VALUES ('R35TAG', 'R35RFITEM')");
            object tag = site.Sql("SELECT RFIDNo FROM RFID WHERE RFID = 'R35TAG'");
            // Three entries with quantities 3, 4 and 5 in sequence order.
            site.Sql("INSERT INTO BATCHLOG (BatchRFIDNo, BatchSequenceNo, BatchCrib, BatchQuantity) VALUES (@0, 1, 1, 3), (@0, 2, 1, 4), (@0, 3, 1, 5)", tag);
            object[] log = { site.Sql("SELECT BatchLogNo FROM BATCHLOG WHERE BatchRFIDNo = @0 AND BatchSequenceNo = 1", tag),
                site.Sql("SELECT BatchLogNo FROM BATCHLOG WHERE BatchRFIDNo = @0 AND BatchSequenceNo = 2", tag),
                site.Sql("SELECT BatchLogNo FROM BATCHLOG WHERE BatchRFIDNo = @0 AND BatchSequenceNo = 3", tag) };
            SiteClient browser = LogIn("R35RFB", "Database Utilities:RFID Definitions");
            SitePage page = browser.Get("RFID/Properties/" + tag);
            // All three changes are staged against the same loaded page before a single save.
            SitePage first = FormAt(page, "name=\"origBatchLogNo\" value=\"" + log[0] + "\"");
            browser.Submit(first, TextFields(first, "BatchQuantity", "7"));
            SitePage second = FormAt(page, "name=\"origBatchLogNo\" value=\"" + log[1] + "\"");
            browser.Submit(second, TextFields(second, "BatchQuantity", "8"));
            // The third entry is removed.
            browser.Submit(FormAt(page, "name=\"childid\" value=\"" + log[2] + "\""), Fields());
            Assert.Contains("\"Success\":true", browser.Submit(page, Fields()).Html);
            // Worked example: 3 and 4 become 7 and 8 while 5 is removed, so GROUP_CONCAT in
            // sequence order gives "7,8".
            Assert.Equal("7,8", site.Sql("SELECT GROUP_CONCAT(BatchQuantity ORDER BY BatchSequenceNo) FROM BATCHLOG WHERE BatchRFIDNo = @0", tag));
        }

        [Fact]
        public void ToolbarCancelActsOnTheTransactionChosen()
        {
            // Two transactions that differ only by their bin.
            site.Sql("INSERT INTO TRANS (Crib, CribBin, Item, Quantity, TypeDescription, Employee, Transdate) VALUES (1, '1-R35CA', 'R35CAITEM', 2, 'ISSUE', 'R35CAN', NOW()), (1, '1-R35CB', 'R35CAITEM', 2, 'ISSUE', 'R35CAN', NOW())");
            object a = site.Sql("SELECT Transnumber FROM TRANS WHERE CribBin = '1-R35CA'"), b = site.Sql("SELECT Transnumber FROM TRANS WHERE CribBin = '1-R35CB'");
            SiteClient browser = LogIn("R35CAN");
            // One cancel form serves both rows; the id field chooses the transaction, and each
            // answer names that row's bin.
            SitePage cancel = FormAt(browser.Get("TRANSACTIONS/GRIDPROPERTIES"), "CancelTransactionCommand");
            Assert.Contains("1-R35CA", browser.Submit(cancel, Fields("id", a.ToString())).Html);
            Assert.Contains("1-R35CB", browser.Submit(cancel, Fields("id", b.ToString())).Html);
        }

        [Fact]
        public void ColumnMenuExportsTheGridsRowsWithItsFilterAsCsvXlsxAndPdf()
        {
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, Serialized, ItemType) VALUES ('R35EXG', 'Caliper', 1, 3), ('R35EXD', 'Drill', 1, 2)");
            site.Sql("INSERT INTO ITEMSERIAL (SerialID, ItemNumber, Status, ItemType) VALUES ('R35EXGS', 'R35EXG', 1, 3), ('R35EXDS', 'R35EXD', 1, 2)");
            SiteClient browser = LogIn("R35EXP");
            SitePage gauges = browser.Get(ToolbarLink(browser.Get("SerialInformation/GRIDPROPERTIES"), "Gauge"));
            // The CSV export keeps the grid's Gauge filter, so the drill serial is left out.
            SitePage csv = browser.Submit(FormAt(gauges, "name=\"format\" value=\"CSV\""), Fields());
            Assert.Contains("R35EXGS", csv.Html);
            Assert.DoesNotContain("R35EXDS", csv.Html);
            // An XLSX file is a zip archive, whose content begins with "PK".
            Assert.StartsWith("PK", browser.Submit(FormAt(gauges, "name=\"format\" value=\"XLSX\""), Fields()).Html);
            SitePage pdf = browser.Submit(FormAt(gauges, "name=\"format\" value=\"PDF\""), Fields());
            Assert.StartsWith("%PDF", pdf.Html);
            // The serial id must also appear as plain text in the PDF's content.
            Assert.Contains("R35EXGS", pdf.Html);
        }

        [Fact]
        public void GridRowMenuOffersTheCommandsOfTheRowAndRemembersTheFilter()
        {
            AddItem("R14MENUITEM", trackLots: 1);
            site.Sql("INSERT INTO LOTNUMBER (LotNumber, LotItemNumber, LotInactive) VALUES ('R14MENU', 'R14MENUITEM', 0)");
            string key = site.Sql("SELECT LotNo FROM LOTNUMBER WHERE LotNumber = 'R14MENU'").ToString();
            SiteClient browser = LogIn("R14MNU");
            SitePage grid = browser.Get("LotNumber/GRIDPROPERTIES");
            // The row menu's tag link for the lot; &amp; is how the page writes the ampersand.
            Assert.Contains("/RFID/_AssignTagsPopup/" + key + "?pageId=RFIDAssign_" + key + "&amp;captureType=LotNumber\"", grid.Html);
            Assert.Contains("/LotNumber/Properties/" + key + "\">R14MENU</a>", grid.Html);

            string type = "ValviVik.CribMaster.Data.LotNumber";
            // The answer names the commands that are enabled for the row.
            string enabled = browser.Post("Go/UICommand/MenuItemEnabled/", Fields("name", "PropertyPageByKey", "key", key, "modelType", type)).Html;
            Assert.Contains("\"PropertyPageByKey\"", enabled);
            Assert.Contains("\"DeleteObjectRecord\"", enabled);
            // An unknown command name is answered with an error message.
            Assert.Contains("Could not process request!", browser.Post("Go/UICommand/UICommandInvoke/", Fields("name", "R14NoCommand", "key", key, "modelType", type)).Html);
            // A command run on the server for a row: where an item is.
            Assert.Contains("\"details\":\"/FindItem/FindItem/R14MENUITEM\"", browser.Post("Go/UICommand/UICommandInvoke/",
                Fields("name", "ShowItemLocation", "key", "R14MENUITEM", "modelType", "ValviVik.CribMaster.Data.INVENTRY")).Html);

            // The filter setting left by earlier runs is unknown, so the first toggle's result is
            // read and the second must return the opposite.
            bool first = browser.Post("Go/UICommand/RememberFilter/", Fields("name", "RememberFilter", "modelType", type)).Html.Contains("true");
            Assert.Contains(first ? "false" : "true", browser.Post("Go/UICommand/RememberFilter/", Fields("name", "RememberFilter", "modelType", type)).Html);
        }

        [Fact]
        public void ALineAddedToANewReservationIsSavedWithIt()
        {
            site.Sql("INSERT IGNORE INTO RESERVATIONSTATUS (ReservationStatus, ReservationStatusDesc) VALUES (0, 'Open')");
            AddItem("PLRESITEM");
            site.Sql("INSERT INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES ('1-PLRES', 1, 'PLRES', 'PLRESITEM', 4)");
            SiteClient browser = LogIn("PLRES");
            SitePage reservation = browser.Get("Reservation/Properties/-1");
            // A new reservation's add-line link carries a negative temporary number.
            Match add = Regex.Match(reservation.Html, "href=\"/([^\"]*ReservationDetail/Properties/-1\\?ReservationNo=-[0-9]+)\"");
            Assert.True(add.Success);
            // The line is saved against that temporary number first.
            Assert.Contains("\"Success\":true", browser.Submit(browser.Get(add.Groups[1].Value), Fields("ReservationItemNumber", "PLRESITEM", "ReservationCribBin", "1-PLRES", "ReservationQuantity", "3")).Html);
            // Saving the reservation stores it, and the line is then found joined to the
            // reservation under its real number.
            Assert.Contains("\"Success\":true", browser.Submit(reservation, Fields("ReservationStatus", "0", "ReservedForEmployee", "PLRES")).Html);
            // The join finds the line's quantity of 3 through the reservation's employee.
            Assert.Equal(3, site.Sql("SELECT d.ReservationQuantity FROM RESERVATIONDETAIL d JOIN RESERVATION r ON r.ReservationNo = d.ReservationNo WHERE r.ReservedForEmployee = 'PLRES'"));
        }
    }
}
