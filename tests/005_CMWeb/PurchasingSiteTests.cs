/*
 * Runs the purchasing screens end to end through a logged-in browser client on the shared site,
 * then reads the tables with SQL to confirm what the screens wrote or refused. Each test seeds its
 * own employee, supplier, item, bin and orders through Order, and uses codes of its own (PUR17,
 * V17 and so on) so that rows left by other tests don't get in the way. Tests move from page to
 * page by pulling link and form addresses out of the returned HTML with Link and Action, so they
 * follow the addresses a user's browser would. Menu also checks that the main menu offers the
 * screen before it is opened. Replies are checked for their JSON success flag and message text,
 * then for table values.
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
    /// The purchasing screens as a user runs them on the site: purchase orders and their lines
    /// (browse, edit, change the supplier, un-receive, return), returns to suppliers, and the
    /// screens the licence keeps closed on an unlicensed site.
    /// </summary>
    [Collection("Site")]
    public class PurchasingSiteTests
    {
        /// <summary>
        /// The site fixture that xUnit hands in for the "Site" collection; its database and logins
        /// are what every request and SQL check here goes through.
        /// </summary>
        readonly SiteFixture site;

        public PurchasingSiteTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>The address of the page's first link whose address holds the text (without the leading slash).</summary>
        static string Link(SitePage page, string part)
        {
            // The text is matched as a substring of the href, not as a whole address, so callers
            // that need one exact id check for the closing quote themselves, as the grid
            // assertions do.
            Match link = Regex.Match(page.Html, "href=\"([^\"]*" + Regex.Escape(part) + "[^\"]*)\"");
            // When nothing matches, the test fails here with the page's address in the message,
            // instead of passing an empty address on.
            Assert.True(link.Success, "No link to " + part + " on " + page.Address);
            // Decoding turns &amp; in query strings back into &, and dropping the leading slash
            // gives the same form as every address the tests pass to Get and Post.
            return HttpUtility.HtmlDecode(link.Groups[1].Value).TrimStart('/');
        }

        /// <summary>The action of the page's form whose address holds the text (without the leading slash).</summary>
        static string Action(SitePage page, string part)
        {
            // The whole page is decoded before matching, so the searched text can hold a literal &
            // or =, as callers do with "&value=True"; the action must begin with a slash, which is
            // left out of the capture.
            Match form = Regex.Match(HttpUtility.HtmlDecode(page.Html), "action=\"/([^\"]*" + Regex.Escape(part) + "[^\"]*)\"");
            Assert.True(form.Success, "No form to " + part + " on " + page.Address);
            return form.Groups[1].Value;
        }

        /// <summary>
        /// A supplier, an item in a bin of crib 1 holding the quantity, and a purchase order (number
        /// past the highest there is) of the supplier with one line of the item; the line received
        /// when asked. Gives the order number and the line id.
        /// </summary>
        int[] Order(string vendor, string item, string bin, int binQuantity, int quantity, bool received, int status = 0)
        {
            // INSERT IGNORE lets repeated calls with the same supplier, item and bin, and the
            // shared RECVE transaction type, skip rows that already exist instead of failing, so
            // one test can build several orders on one bin.
            site.Sql("INSERT IGNORE INTO VENDOR (VendorNumber, VendorName) VALUES (@0, @0);" +
                "INSERT IGNORE INTO INVENTRY (ItemNumber, Description1, TrackLotNumber) VALUES (@1, @1, 0);" +
                "INSERT IGNORE INTO STATION (CribBin, Crib, Bin, Item, BinQuantity) VALUES (@2, 1, @2, @1, @3);" +
                "INSERT IGNORE INTO TRANSTYPE (TransType, TypeDescription, QuantityFactor, BinQuantityFactor) VALUES ('RECVE', 'Receive', 1, 1)",
                vendor, item, bin, binQuantity);
            // The new order number is the highest existing one plus 10, or 10 on an empty table:
            // with orders up to 120 the next is 130. The gap leaves numbers with no order, which
            // the first test relies on when it asks for po + 5.
            int po = Convert.ToInt32(site.Sql("SELECT COALESCE(MAX(PONumber), 0) + 10 FROM PO"));
            // The header is created with Type 0 and the status the caller gives; the tests pass 1
            // for an order they treat as closed and 3 for one they treat as requested.
            site.Sql("INSERT INTO PO (PONumber, Vendor, SiteID, Type, POStatusNo, PODate) VALUES (@0, @1, 'DEFAULT', 0, @2, NOW())", po, vendor, status);
            // Received is stamped with NOW() when received is true and left NULL otherwise;
            // LAST_INSERT_ID in the same batch returns the new line's id.
            int line = Convert.ToInt32(site.Sql("INSERT INTO PODETAIL (PONumber, Item, ItemDescription, Crib, CribBin, Quantity, Cost, VendorNumber, DateOrdered, Received, Type) " +
                "VALUES (@0, @1, @1, 1, @2, @3, 2.5, @4, NOW(), IF(@5, NOW(), NULL), 0); SELECT LAST_INSERT_ID()", po, item, bin, quantity, vendor, received));
            return new[] { po, line };
        }

        /// <summary>
        /// The screen's address as the main menu offers it (in capitals), asked for as the
        /// controller spells it (the view files are found by exact case).
        /// </summary>
        static string Menu(SiteClient browser, string screen, string address)
        {
            // The home page must link to the capitalised address exactly, e.g.
            // href="/PURCHASING/GRIDPROPERTIES".
            Assert.Contains("href=\"" + screen + "\"", browser.Get("Go/Home/Index/").Html);
            // The mixed-case address must be the same letters: "/" + "Purchasing/GridProperties"
            // upper-cased gives "/PURCHASING/GRIDPROPERTIES"; the mixed-case form is the one
            // returned and fetched.
            Assert.Equal(screen, "/" + address.ToUpperInvariant());
            return address;
        }

        /// <summary>
        /// Walks the order grid through its status filters to one order, is refused an unknown
        /// supplier, then edits one line, deletes the other and saves, and last asks for an order
        /// number that has no row.
        /// </summary>
        [Fact]
        public void BuyerBrowsesThePurchaseOrdersAndEditsOneAnUnknownSupplierIsRefused()
        {
            site.AddEmployee("PUR17", "Pur12345");
            int[] first = Order("V17", "I17", "1-P17", 10, 5, false);
            int po = first[0];
            // A second line goes straight into PODETAIL with quantity 2, so the order has two
            // lines and the later delete shows in the result.
            object second = site.Sql("INSERT INTO PODETAIL (PONumber, Item, Crib, CribBin, Quantity, VendorNumber) VALUES (@0, 'I17', 1, '1-P17', 2, 'V17'); SELECT LAST_INSERT_ID()", po);
            SiteClient browser = site.LogIn("PUR17", "Pur12345");

            SitePage grid = browser.Get(Menu(browser, "/PURCHASING/GRIDPROPERTIES", "Purchasing/GridProperties"));
            Assert.Equal("Edit Purchase Orders", grid.Title);
            Assert.Contains("/Purchasing/Properties/" + po + "\"", grid.Html);
            // The status filter buttons: the order is ordered, not partly received.
            grid = browser.Get(Regex.Match(grid.Html, "href=\"/([^\"]*)\">Partial<").Groups[1].Value.Replace("&amp;", "&"));
            Assert.DoesNotContain("/Purchasing/Properties/" + po + "\"", grid.Html);
            grid = browser.Get(Regex.Match(grid.Html, "href=\"/([^\"]*)\">Ordered<").Groups[1].Value.Replace("&amp;", "&"));
            // Link asserts that the order is listed under the Ordered filter before opening it.
            SitePage order = browser.Get(Link(grid, "/Purchasing/Properties/" + po));
            Assert.Contains("I17", order.Html);

            SitePage refused = browser.Submit(order, Fields("Vendor", "NOPE17", "Comments", "never"));
            Assert.Contains("\"Success\":false", refused.Html);
            // Regex.Unescape undoes the JSON escapes and HtmlDecode the entities, so the plain
            // message text can be matched.
            Assert.Contains("Record of type VENDOR does not exist for Supplier value", HttpUtility.HtmlDecode(Regex.Unescape(refused.Html)));
            // Comments still NULL shows that the refused save wrote nothing to the order.
            Assert.Equal(DBNull.Value, site.Sql("SELECT Comments FROM PO WHERE PONumber = @0", po));

            // A line's quantity changed and another line removed on the page are saved with the order.
            browser.Post(Action(order, "UpdateField/?propertyname=Quantity_" + first[1] + "&"), Fields("value", "8"));
            browser.Post(Action(order, "_PODetailListDelete/" + po + "?childid=" + second + "&"), Fields());
            SitePage saved = browser.Submit(order, Fields("Vendor", "V17", "VendorPO", "SUP-17", "Comments", "rush"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal("SUP-17 rush", site.Sql("SELECT CONCAT(VendorPO, ' ', Comments) FROM PO WHERE PONumber = @0", po));
            // Only one quantity, 8, remains: the first line went from 5 to 8 and the second line,
            // quantity 2, is gone.
            Assert.Equal("8", site.Sql("SELECT GROUP_CONCAT(Quantity) FROM PODETAIL WHERE PONumber = @0", po));

            // po + 5 falls in the gap Order leaves between numbers, so no order has it.
            Assert.Equal("Record Not Found", browser.Get("Go/Purchasing/Properties/" + (po + 5)).Title);
        }

        /// <summary>
        /// Opens the change-supplier popup for a line of V18A's order, is refused a target order
        /// that is not V18B's, then moves the line to V18B's order and asks for the emptied order
        /// to be deleted.
        /// </summary>
        [Fact]
        public void BuyerMovesAnOpenLineToAnOrderOfAnotherSupplierAnOrderOfAnotherSupplierIsRefused()
        {
            site.AddEmployee("PUR18", "Pur12345");
            int[] from = Order("V18A", "I18", "1-P18", 10, 5, false);
            // The target order of the other supplier on the same item and bin; only its number is
            // kept.
            int to = Order("V18B", "I18", "1-P18", 10, 1, false)[0];
            SiteClient browser = site.LogIn("PUR18", "Pur12345");

            SitePage order = browser.Get("Go/Purchasing/Properties/" + from[0]);
            SitePage popup = browser.Get(Link(order, "/Purchasing/_ChangeSupplier/"));
            Assert.Contains("value=\"V18A\"", popup.Html);

            // The source order, which is V18A's, named as the target for supplier V18B.
            SitePage refused = browser.Submit(popup, Fields("chgsupplierVendorNumber", "V18B", "chgsupplierPONumber", from[0].ToString()));
            Assert.Contains("is not of supplier", refused.Html);
            // This reply's flag is spelled "success" in lower case, unlike the order page's
            // "Success".
            SitePage moved = browser.Submit(popup, Fields("chgsupplierVendorNumber", "V18B", "chgsupplierPONumber", to.ToString(), "DeleteExistingPO", "true"));
            Assert.Contains("\"success\":true", moved.Html);
            // The same line id now carries the target order and supplier, e.g. "140 V18B".
            Assert.Equal(to + " V18B", site.Sql("SELECT CONCAT(PONumber, ' ', VendorNumber) FROM PODETAIL WHERE Id = @0", from[1]));
            // The order left empty is deleted, as asked.
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM PO WHERE PONumber = @0", from[0]));
        }

        /// <summary>
        /// Checks that un-receive is offered and accepted only for a received line, and what taking
        /// the receipt back does to the line, the bin, the transactions and the order status.
        /// </summary>
        [Fact]
        public void ReceiverTakesBackTheReceiptOfALineALineNotReceivedIsRefused()
        {
            site.AddEmployee("PUR19", "Pur12345");
            int[] open = Order("V19", "I19", "1-P19", 10, 4, false);
            int[] done = Order("V19", "I19", "1-P19", 10, 4, true, 1);
            SiteClient browser = site.LogIn("PUR19", "Pur12345");

            // The line not received offers no un-receive, and the receipt it lacks is refused.
            Assert.DoesNotContain("/Purchasing/_UnReceiveConfirmation/", browser.Get("Go/Purchasing/Properties/" + open[0]).Html);
            // Posting straight to the data action checks that the server refuses it too, not only
            // that the page hides the link.
            SitePage refused = browser.Post("Go/Purchasing/UnReceiveData/", Fields("PODetailId", open[1].ToString()));
            Assert.Contains("\"success\":false", refused.Html);
            Assert.Contains("Line " + open[1] + " is not received.", refused.Html);

            // The received line of the closed order offers un-receive only: neither removal nor another supplier.
            SitePage closed = browser.Get("Go/Purchasing/Properties/" + done[0]);
            Assert.DoesNotContain("/Purchasing/_PODetailListDelete/", closed.Html);
            Assert.DoesNotContain("/Purchasing/_ChangeSupplier/", closed.Html);
            // The confirmation popup is opened first, as the page does before the un-receive is
            // posted.
            browser.Get(Link(closed, "/Purchasing/_UnReceiveConfirmation/"));
            SitePage taken = browser.Post("Go/Purchasing/UnReceiveData/", Fields("PODetailId", done[1].ToString()));
            Assert.Contains("\"success\":true", taken.Html);
            Assert.Equal(DBNull.Value, site.Sql("SELECT Received FROM PODETAIL WHERE Id = @0", done[1]));
            // The bin started at 10 and the line's 4 units come back out of it: 10 - 4 = 6; the
            // TRANS row of -4 is found by the order number as text in RelatedKey.
            Assert.Equal(6, site.Sql("SELECT BinQuantity FROM STATION WHERE CribBin = '1-P19'"));
            Assert.Equal(-4, site.Sql("SELECT Quantity FROM TRANS WHERE CribBin = '1-P19' AND RelatedKey = @0", done[0].ToString()));
            // A second un-receive of the line is refused and takes nothing more.
            Assert.Contains("Line " + done[1] + " is not received.", browser.Post("Go/Purchasing/UnReceiveData/", Fields("PODetailId", done[1].ToString())).Html);
            Assert.Equal(6, site.Sql("SELECT BinQuantity FROM STATION WHERE CribBin = '1-P19'"));
            // The closed order is partly received again.
            Assert.Equal((short)2, site.Sql("SELECT POStatusNo FROM PO WHERE PONumber = @0", done[0]));
        }

        /// <summary>
        /// For a serialized item, the un-receive needs as many serial ids chosen as the line
        /// received, and removes the chosen ids from the bin.
        /// </summary>
        [Fact]
        public void ReceiverTakesBackTheReceiptOfASerializedLineWithItsSerialIdsTooFewChosenIsRefused()
        {
            site.AddEmployee("PUR19S", "Pur12345");
            // The bin holds 3 and the line received 2; the item becomes serialized and three
            // serial ids are put in the bin.
            int[] done = Order("V19S", "I19S", "1-P19S", 3, 2, true);
            site.Sql("UPDATE INVENTRY SET Serialized = 1 WHERE ItemNumber = 'I19S';" +
                "INSERT INTO ITEMSERIAL (SerialID, ItemNumber, CribBin, Status) VALUES ('SN19A', 'I19S', '1-P19S', 1), ('SN19B', 'I19S', '1-P19S', 1), ('SN19C', 'I19S', '1-P19S', 1)");
            SiteClient browser = site.LogIn("PUR19S", "Pur12345");

            SitePage popup = browser.Get(Link(browser.Get("Go/Purchasing/Properties/" + done[0]), "/Purchasing/_UnReceiveConfirmation/"));
            Assert.Contains("Select the 2 serial ID(s) received.", popup.Html);
            Assert.Contains("<td>SN19C</td>", popup.Html);

            // One serial ID chosen of the two received is refused; the header chooses as many as were received.
            SitePage one = browser.Post(Action(popup, "chkSerialId_SN19B&value=True"), Fields());
            Assert.Contains("\"success\":false", one.Html);
            Assert.Contains("\"success\":false", browser.Post("Go/Purchasing/UnReceiveData/", Fields("PODetailId", done[1].ToString())).Html);
            // The header box chooses as many ids as the line received, reported back as
            // serialIDCount 2.
            SitePage all = browser.Post(Action(popup, "cmd=UnReceiveCheckHeader&value=True"), Fields());
            Assert.Contains("\"serialIDCount\":2", all.Html);
            Assert.Contains("\"success\":true", browser.Post("Go/Purchasing/UnReceiveData/", Fields("PODetailId", done[1].ToString())).Html);

            // Two of the three serial rows are gone, leaving SN19C, and the bin went from 3 to 3 -
            // 2 = 1.
            Assert.Equal("SN19C", site.Sql("SELECT GROUP_CONCAT(SerialID) FROM ITEMSERIAL WHERE ItemNumber = 'I19S'"));
            Assert.Equal(1, site.Sql("SELECT BinQuantity FROM STATION WHERE CribBin = '1-P19S'"));
        }

        /// <summary>
        /// Returns part of a received line through the return-one-item popup of an existing return
        /// order, within the quantity the line still has.
        /// </summary>
        [Fact]
        public void BuyerReturnsAReceivedLineOntoAnExistingReturnOrderMoreThanReceivedIsRefused()
        {
            site.AddEmployee("PUR20", "Pur12345");
            int[] bought = Order("V20", "I20", "1-P20", 10, 3, true);
            int returns = Order("V20", "I20", "1-P20", 10, 1, false)[0];
            // Type 2 turns this second order of the same supplier into the return order.
            site.Sql("UPDATE PO SET Type = 2 WHERE PONumber = @0", returns);
            SiteClient browser = site.LogIn("PUR20", "Pur12345");

            SitePage popup = browser.Get(Link(browser.Get("Go/Purchasing/Properties/" + returns), "/Purchasing/_ReturnOneItem/"));
            // 9 is outside 1 to 3, the quantity the line received.
            SitePage refused = browser.Submit(popup, Fields("PODetailId", bought[1].ToString(), "CribBin", "1-P20", "ReturnQuantity", "9"));
            Assert.Contains("The return quantity must be between 1 and 3.", refused.Html);
            SitePage returned = browser.Submit(popup, Fields("PODetailId", bought[1].ToString(), "CribBin", "1-P20", "ReturnQuantity", "2"));
            Assert.Contains("\"success\":true", returned.Html);
            // A second return is limited to what the first left of the line.
            Assert.Contains("The return quantity must be between 1 and 1.", browser.Submit(popup, Fields("PODetailId", bought[1].ToString(), "CribBin", "1-P20", "ReturnQuantity", "2")).Html);

            // The return shows as a line of -2; Quantity < 0 leaves out the +1 line that Order
            // gave the order. The bin went from 10 to 10 - 2 = 8.
            Assert.Equal(-2, site.Sql("SELECT Quantity FROM PODETAIL WHERE PONumber = @0 AND Item = 'I20' AND Quantity < 0", returns));
            Assert.Equal(8, site.Sql("SELECT BinQuantity FROM STATION WHERE CribBin = '1-P20'"));
        }

        /// <summary>
        /// Checks the order-line grid's status filters, refuses an unknown item on a line, saves a
        /// line's edits, and adds a new line from the order's page.
        /// </summary>
        [Fact]
        public void BuyerEditsAPurchaseOrderLineAnUnknownItemIsRefused()
        {
            site.AddEmployee("PUR21", "Pur12345");
            int line = Order("V21", "I21", "1-P21", 10, 5, false)[1];
            int closed = Order("V21", "I21", "1-P21", 10, 2, true, 1)[1];
            int requested = Order("V21", "I21", "1-P21", 10, 2, false, 3)[1];
            SiteClient browser = site.LogIn("PUR21", "Pur12345");

            // The status filter buttons: the closed order's line is closed, not deleted; the requested order's is not closed.
            Func<SitePage, string, SitePage> filter = (page, status) => browser.Get(HttpUtility.HtmlDecode(Regex.Match(page.Html, "href=\"/([^\"]*)\">" + status + "<").Groups[1].Value));
            SitePage grid = filter(browser.Get(Menu(browser, "/PURCHASINGORDERDETAIL/GRIDPROPERTIES", "PurchasingOrderDetail/GridProperties")), "Closed");
            Assert.Contains("/PurchasingOrderDetail/Properties/" + closed + "\"", grid.Html);
            Assert.DoesNotContain("/PurchasingOrderDetail/Properties/" + requested + "\"", grid.Html);
            Assert.DoesNotContain("/PurchasingOrderDetail/Properties/" + closed + "\"", filter(grid, "Deleted").Html);
            // Link asserts that the open line is listed under the Open filter before it is opened.
            SitePage properties = browser.Get(Link(filter(grid, "Open"), "/PurchasingOrderDetail/Properties/" + line));

            SitePage refused = browser.Submit(properties, Fields("Item", "NOPE21"));
            Assert.Contains("Record of type INVENTRY does not exist for Item value", HttpUtility.HtmlDecode(Regex.Unescape(refused.Html)));
            SitePage saved = browser.Submit(properties, Fields("Item", "I21", "Quantity", "7", "Comments", "two boxes"));
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal("7 two boxes", site.Sql("SELECT CONCAT(Quantity, ' ', Comments) FROM PODETAIL WHERE Id = @0", line));

            // A new line of the order, from the order's page.
            int po = Convert.ToInt32(site.Sql("SELECT PONumber FROM PODETAIL WHERE Id = @0", line));
            // -1 in the line address opens a form for a new line of that order.
            SitePage added = browser.Get(Link(browser.Get("Go/Purchasing/Properties/" + po), "/PurchasingOrderDetail/Properties/-1"));
            Assert.Contains("\"Success\":true", browser.Submit(added, Fields("Item", "I21", "CribBin", "1-P21", "Crib", "1", "Quantity", "3", "VendorNumber", "V21")).Html);
            // Ordered by id, the edited line comes first with 7, then the new line with 3.
            Assert.Equal("7,3", site.Sql("SELECT GROUP_CONCAT(Quantity ORDER BY Id) FROM PODETAIL WHERE PONumber = @0", po));
        }

        /// <summary>
        /// Purchases a pending return through the replacement-stock question, then returns a
        /// received line onto a return order of the supplier, refused beyond what the bin holds.
        /// </summary>
        [Fact]
        public void BuyerReturnsPurchasedItemsToTheSupplierMoreThanTheBinHoldsIsRefused()
        {
            site.AddEmployee("PUR13", "Pur12345");
            // The bin holds 2 while the line received 3, so a return of 3 is more than the bin
            // has.
            int[] bought = Order("V13", "I13", "1-P13", 2, 3, true);
            // A pending row of quantity 1 for the supplier, which the screen lists and then
            // purchases.
            site.Sql("INSERT INTO PENDINGORDER (ItemNumber, CribBin, Crib, VendorNumber, Quantity, NeedQuantity, Type, PendingOrderType) VALUES ('I13', '1-P13', 1, 'V13', 1, 1, 2, 1)");
            SiteClient browser = site.LogIn("PUR13", "Pur12345");

            SitePage screen = browser.Get(Menu(browser, "/AUTHORIZEPURCHASE/RETURNPURCHASE", "AuthorizePurchase/ReturnPurchase"));
            Assert.Equal("Return Purchased Items", screen.Title);

            // The pending return is purchased after the question whether replacement stock is
            // expected is answered (no): a closed return order of the supplier.
            Assert.Contains("<td>V13</td>", screen.Html);
            // Empty status and step bring back the question with step 8, and no return order
            // exists yet.
            SitePage asked = browser.Submit(screen, Fields("status", "", "step", ""));
            Assert.Contains("Is replacement stock expected?", asked.Html);
            Assert.Contains("\"step\":8", asked.Html);
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM PO WHERE Vendor = 'V13' AND Type = 2"));
            // The answer goes back with step 8 from the question's reply.
            SitePage purchased = browser.Submit(screen, Fields("status", "2", "step", "8"));
            Assert.Contains("\"success\":true", purchased.Html);
            // The purchased pending row becomes a return order with status 1 and a line of -1, and
            // the pending row is removed.
            Assert.Equal("1 -1", site.Sql("SELECT CONCAT(p.POStatusNo, ' ', d.Quantity) FROM PO p JOIN PODETAIL d ON d.PONumber = p.PONumber WHERE p.Vendor = 'V13' AND p.Type = 2"));
            Assert.Equal(0L, site.Sql("SELECT COUNT(*) FROM PENDINGORDER WHERE VendorNumber = 'V13'"));
            SitePage popup = browser.Get(Link(screen, "/_ReturnOneItem/"));
            // Submitting the line id brings back its bin, 1-P13.
            SitePage line = browser.Submit(popup, Fields("PODetailID", bought[1].ToString()));
            Assert.Contains("\"CribBin\":\"1-P13\"", line.Html);

            // The popup's data action is taken from the raw HTML and decoded just before posting.
            string data = Regex.Match(popup.Html, "action=\"/([^\"]*ReturnOneItemData[^\"]*)\"").Groups[1].Value;
            SitePage refused = browser.Post(HttpUtility.HtmlDecode(data), Fields("PODetailID", bought[1].ToString(), "ReturnQuantity", "3"));
            Assert.Contains("Bin '1-P13' holds only 2.", HttpUtility.HtmlDecode(Regex.Unescape(refused.Html)));
            SitePage returned = browser.Post(HttpUtility.HtmlDecode(data), Fields("PODetailID", bought[1].ToString(), "ReturnQuantity", "2"));
            Assert.Contains("\"success\":true", returned.Html);

            // A new return order of the supplier holds the line; the bin is empty.
            Assert.Equal("-1,-2", site.Sql("SELECT GROUP_CONCAT(d.Quantity ORDER BY d.Id) FROM PODETAIL d JOIN PO p ON p.PONumber = d.PONumber WHERE p.Vendor = 'V13' AND p.Type = 2"));
            Assert.Equal(0, site.Sql("SELECT BinQuantity FROM STATION WHERE CribBin = '1-P13'"));
        }

        /// <summary>
        /// Checks that three licence-gated screens are absent from the menu and refused while no
        /// site is defined.
        /// </summary>
        [Fact]
        public void ScreensTheLicenceGatesAreRefusedOnAnUnlicensedSite()
        {
            site.AddEmployee("PUR12", "Pur12345");
            SiteClient browser = site.LogIn("PUR12", "Pur12345");

            // Items to order, pending rework to suppliers and the review of requirements need a
            // licence that covers the sites and bins: none is on the menu, and each is refused,
            // even with no site defined.
            site.Sql("CREATE TABLE SITEPROFILE_AWAY AS SELECT * FROM SITEPROFILE; DELETE FROM SITEPROFILE");
            try
            {
                SitePage home = browser.Get("Go/Home/Index/");
                foreach (string screen in new[] { "AuthorizePurchase/AuthorizePurchase", "AuthorizePurchase/PendingReworkToSupplier", "Review/Review" })
                {
                    // The menu holds addresses in capitals, so the absence check ignores case.
                    Assert.DoesNotContain("\"/" + screen + "\"", home.Html, StringComparison.OrdinalIgnoreCase);
                    SitePage refused = browser.Get(screen);
                    Assert.Equal("Error", refused.Title);
                    Assert.Contains("Authorization Denied", refused.Html);
                }
            }
            finally
            {
                site.Sql("INSERT INTO SITEPROFILE SELECT * FROM SITEPROFILE_AWAY; DROP TABLE SITEPROFILE_AWAY");
            }
        }
    }
}
