/*
 * End-to-end tests for the Data Manager (import jobs, machines and their layouts) and the Item
 * Analyzer (item repository, opportunities), run against the running site as a logged-in browser
 * would use it. Each test creates its own employees and logs in as one of them. It then posts
 * forms and multipart uploads and checks both the HTML or JSON it gets back and the rows left in
 * the staging schema named after the fixture's database. The helpers build form dictionaries,
 * multipart bodies and in-memory ClosedXML workbooks, and they scrape links and forms from the
 * returned HTML with regular expressions, so a step can post exactly what a page offers. Many
 * posts come right after a GET of the page that hosts their form, in the order a user would click.
 * Each test uses employee codes, names and item numbers that no other test here uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using ClosedXML.Excel;
using Xunit;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The Data Manager (import jobs, machines) and the Item Analyzer (item repository,
    /// opportunities) as a user works them, through the site started by .ci/site-start.
    /// </summary>
    [Collection("Site")]
    public class DataManagerAndItemAnalyzerTests
    {
        /// <summary>
        /// Shared by every test in the "Site" collection, so all of them run against the same
        /// started site and database; the distinct codes each test uses are what keep their rows
        /// apart.
        /// </summary>
        readonly SiteFixture site;
        /// <summary>
        /// Name of the schema that holds staged records, used in every SQL check as pending +
        /// ".Job", pending + ".pItem", pending + ".OpportunityItem" and so on.
        /// </summary>
        readonly string pending;

        public DataManagerAndItemAnalyzerTests(SiteFixture site)
        {
            this.site = site;
            // Derived once per test instance from the fixture's database: a database named CM
            // gives CM_pending, so a check reads CM_pending.Job.
            pending = site.Database + "_pending";
        }

        /// <summary>
        /// Turns alternating names and values into posted fields: Form("a", "1", "b", "2") gives
        /// a=1 and b=2. A repeated name keeps its last value, an odd count throws at the missing
        /// value, and no arguments give the empty dictionary that the bare posts below send.
        /// </summary>
        static Dictionary<string, string> Form(params string[] pairs)
        {
            var fields = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                fields[pairs[i]] = pairs[i + 1];
            return fields;
        }

        /// <summary>Posts one file as the form field (multipart, as the upload control does) with the browser's cookies.</summary>
        SitePage Upload(SiteClient browser, string path, string field, string fileName, string content)
        {
            // The text goes out as its UTF-8 bytes; GetBytes adds no byte-order mark, so the CSV
            // header is the first thing the server reads.
            return Upload(browser, path, field, fileName, Encoding.UTF8.GetBytes(content));
        }

        /// <summary>
        /// Sends a one-part multipart body with no other form field. Anything else the server
        /// needs, such as the JobId and SiteId of the data-file uploads, has to travel in the
        /// path's query string.
        /// </summary>
        SitePage Upload(SiteClient browser, string path, string field, string fileName, byte[] content)
        {
            // A fresh GUID in its 32-hex-digit form gives each call its own boundary string.
            string boundary = "----cm" + Guid.NewGuid().ToString("N");
            // The part is laid out as the opening boundary line, its disposition and type headers,
            // a blank line, the raw file bytes, then CRLF and the closing boundary ending in two
            // dashes. The bytes are joined with LINQ rather than decoded and re-encoded, so a
            // binary workbook passes through unchanged.
            byte[] body = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field + "\"; filename=\"" + fileName +
                "\"\r\nContent-Type: application/octet-stream\r\n\r\n").Concat(content).Concat(Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n")).ToArray();
            // The same boundary is declared in the Content-Type, which is how the receiver finds
            // where the part starts and ends.
            return browser.Send(path, body, "multipart/form-data; boundary=" + boundary);
        }

        /// <summary>A workbook of one sheet per entry: its name and rows (the first the header); numbers as numbers, the rest text.</summary>
        static byte[] Workbook(params Tuple<string, string[][]>[] sheets)
        {
            // Both the workbook and the stream are disposed on return; only the copied byte array
            // leaves the method.
            using (var workbook = new XLWorkbook())
            using (var stream = new MemoryStream())
            {
                foreach (var sheet in sheets)
                {
                    // Item1 becomes the sheet's name. The workbook uploads below rely on it: the
                    // machine import names machines after their sheets, and the item upload shows
                    // up as "Items$".
                    IXLWorksheet ws = workbook.Worksheets.Add(sheet.Item1);
                    // Rows and cells are indexed from 0 here but from 1 in the sheet, so row 0,
                    // cell 0 lands in A1 and the header row is always sheet row 1.
                    for (int r = 0; r < sheet.Item2.Length; r++)
                        for (int c = 0; c < sheet.Item2[r].Length; c++)
                        {
                            double number;
                            // Parsing uses the invariant culture with NumberStyles.Float, so "2.5"
                            // and "7" are stored as numbers on any machine. "PO16", "N/A", "-" and
                            // the empty string fail the parse and are stored as text. Thousands
                            // separators are not accepted, so "1,000" would also stay text.
                            if (double.TryParse(sheet.Item2[r][c], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                                ws.Cell(r + 1, c + 1).SetValue(number);
                            else
                                ws.Cell(r + 1, c + 1).SetValue(sheet.Item2[r][c]);
                        }
                }
                // SaveAs writes the whole package into the stream; ToArray copies all of it
                // whatever the stream's position.
                workbook.SaveAs(stream);
                return stream.ToArray();
            }
        }

        /// <summary>The address of the page's first link whose address holds the text (without the leading slash).</summary>
        static string Link(SitePage page, string part)
        {
            // Matches against the raw HTML, so a part holding an ampersand must be written as
            // "&amp;", as the weigh-station links below are. Regex.Escape makes characters such as
            // "?" and "." literal. The capture drops the leading slash, so the result can be
            // passed straight to Get.
            Match link = Regex.Match(page.Html, "href=\"/([^\"]*" + Regex.Escape(part) + "[^\"]*)\"");
            // A page without such a link fails the test with the part and the page's address in
            // the message, not with an empty address.
            Assert.True(link.Success, "No link to " + part + " on " + page.Address);
            // Decoding turns "&amp;" in the captured address back into "&" before it is requested.
            return HttpUtility.HtmlDecode(link.Groups[1].Value);
        }

        /// <summary>
        /// Posts the page's form whose address holds the text as a browser does: its fields with the
        /// page's values (boxes only when checked, a list's first option), those given typed in.
        /// </summary>
        static SitePage Submit(SiteClient browser, SitePage page, string part, params string[] typed)
        {
            // Finds each form whose action starts with a slash and takes its body up to the first
            // closing form tag. The first form whose decoded action contains the part is chosen,
            // so "AddNewItem" picks the first such form on the page.
            Match form = Regex.Matches(page.Html, "<form[^>]*action=\"/([^\"]*)\"[^>]*>(.*?)</form>", RegexOptions.Singleline).Cast<Match>()
                .FirstOrDefault(f => HttpUtility.HtmlDecode(f.Groups[1].Value).Contains(part));
            Assert.True(form != null, "No form to " + part + " on " + page.Address);
            var fields = new Dictionary<string, string>();
            // Each input is read by name, type and value attributes; an attribute that is missing
            // yields an empty string, because a failed match's group value is empty.
            foreach (Match input in Regex.Matches(form.Groups[2].Value, "<input[^>]*>"))
            {
                string name = Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value, type = Regex.Match(input.Value, "type=\"([^\"]*)\"").Groups[1].Value;
                // Unnamed inputs and file inputs are skipped. A checkbox counts only when its tag
                // contains "checked". The first input of a name wins, so a later input with the
                // same name is ignored.
                if (name.Length > 0 && type != "file" && (type != "checkbox" || input.Value.Contains("checked")) && !fields.ContainsKey(name))
                    fields[name] = HttpUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            }
            // For each select, only an option placed directly after the opening tag, with nothing
            // but whitespace between them, is read. Its value attribute is posted if present,
            // otherwise its text, so a select overrides any input of the same name.
            foreach (Match select in Regex.Matches(form.Groups[2].Value, "<select[^>]*name=\"([^\"]*)\"[^>]*>\\s*<option( value=\"([^\"]*)\")?[^>]*>([^<]*)", RegexOptions.Singleline))
                fields[select.Groups[1].Value] = select.Groups[2].Success ? select.Groups[3].Value : select.Groups[4].Value;
            // Typed pairs are applied last and replace whatever the page gave. This is how
            // "status", "checkedItems" and the machine names below reach the server while the
            // page's other fields ride along.
            for (int i = 0; i < typed.Length; i += 2)
                fields[typed[i]] = typed[i + 1];
            // The form's action is decoded and posted as given, query string included, so pageId
            // values in the action reach the server.
            return browser.Post(HttpUtility.HtmlDecode(form.Groups[1].Value), fields);
        }

        /// <summary>
        /// Adds a job for the employee at the DEFAULT site through the grid's add-new post. The
        /// newest job is read back with MAX(JobID), so calling this twice for one employee returns
        /// the second job.
        /// </summary>
        int NewJob(SiteClient browser, string employee)
        {
            browser.Post("DataManager/Job/AddNewGridPage?cmd=addnew", Form("CMModelUpdate", "true", "SiteID", "DEFAULT", "EmployeeID", employee, "JobDate", "12/01/2026"));
            return Convert.ToInt32(site.Sql("SELECT MAX(JobID) FROM " + pending + ".Job WHERE EmployeeID = @0", employee));
        }

        /// <summary>
        /// Only DM16A holds the Data Manager right; DM16B is created without it so that the last
        /// step can show the refusal. The add and the update are posted straight to the grid's
        /// actions that the Jobs page is checked to offer.
        /// </summary>
        [Fact]
        public void ImportJobsAreListedPerSiteAddedAndEditedByTheEmployeeWithTheDataManagerRight()
        {
            site.AddEmployee("DM16A", "Dm16pass", "Misc:Data Manager (CMWeb)");
            site.AddEmployee("DM16B", "Dm16pass");
            SiteClient browser = site.LogIn("DM16A", "Dm16pass");

            Assert.Contains("href=\"/DataManager/Job/Jobs\"", browser.Get("Go/Home/Index/").Html);
            SitePage jobs = browser.Get("DataManager/Job/Jobs");
            Assert.Equal("Data Manager", jobs.Title);
            Assert.Contains("action=\"/DataManager/Job/AddNewGridPage?cmd=addnew\"", jobs.Html);

            // The add-new post answers with the refreshed grid, which already links to the new
            // job's properties page.
            SitePage grid = browser.Post("DataManager/Job/AddNewGridPage?cmd=addnew", Form("CMModelUpdate", "true", "SiteID", "DEFAULT", "EmployeeID", "DM16A", "JobDate", "11/30/2026"));
            // DM16A has only this one job, so the lookup needs no MAX, unlike NewJob.
            int job = Convert.ToInt32(site.Sql("SELECT JobID FROM " + pending + ".Job WHERE EmployeeID = 'DM16A'"));
            Assert.Contains("href=\"/DataManager/Job/Properties/" + job + "\"", grid.Html);
            Assert.Contains("11/30/2026", grid.Html);

            // The grid update uses the job's ID as gridkey. JobStatusNo is compared through
            // Convert.ToString, so the check holds whatever numeric type the column has.
            browser.Post("DataManager/Job/UpdateGridPage?gridkey=" + job, Form("CMModelUpdate", "true", "JobDate", "12/02/2026", "JobStatusNo", "1"));
            Assert.Equal("1", Convert.ToString(site.Sql("SELECT JobStatusNo FROM " + pending + ".Job WHERE JobID = @0", job)));

            // Several sites: the site choice lists them; the sites' grid shows the job under its site.
            site.Sql("INSERT INTO SITEPROFILE (SiteID, SiteDescription) VALUES ('DM16WEST', 'West 16')");
            // With a second site profile added, the assertions show the Sites address is the page
            // that answers, listing DM16WEST, rather than a different page.
            SitePage choice = browser.Get("DataManager/Site/Sites");
            Assert.Equal("/DataManager/Site/Sites", choice.Address.AbsolutePath);
            Assert.Contains("<td>DM16WEST</td>", choice.Html);
            SitePage sites = browser.Get("DataManager/Site/SiteGrid");
            Assert.Contains("<td>DEFAULT</td>", sites.Html);
            Assert.Contains("href=\"/DataManager/Job/Properties/" + job + "\"", sites.Html);

            // Without the right the screen is refused.
            SitePage refused = site.LogIn("DM16B", "Dm16pass").Get("DataManager/Job/Jobs");
            // DM16B is logged in separately; the denial comes back as a page titled Error, not as
            // a failed request.
            Assert.Equal("Error", refused.Title);
            Assert.Contains("Authorization Denied", refused.Html);
        }

        /// <summary>
        /// A whole import run on one job: the job is edited, CSV files are staged, the staged data
        /// is edited and rewritten, checked and imported. Each step reads the rows the previous one
        /// left.
        /// </summary>
        [Fact]
        public void AJobTakesCsvFilesIntoPendingRecordsThatAreEditedCheckedFoundAndReplacedAndImported()
        {
            site.AddEmployee("DM16C", "Dm16pass", "Misc:Data Manager (CMWeb)");
            SiteClient browser = site.LogIn("DM16C", "Dm16pass");
            int job = NewJob(browser, "DM16C");

            SitePage page = browser.Get("DataManager/Job/Properties/" + job);
            Assert.Equal("Job " + job, page.Title);
            Assert.Contains("name=\"pUser1ucDataFile\"", page.Html);
            // Posting the properties form with a new date keeps the user on the job's page, and
            // the date read back from the staged Job row is the one typed.
            Assert.Equal("Job " + job, browser.Submit(page, Form("JobDate", "12/24/2026")).Title);
            Assert.Equal(new DateTime(2026, 12, 24), Convert.ToDateTime(site.Sql("SELECT JobDate FROM " + pending + ".Job WHERE JobID = @0", job)));

            // Cost centers and employees from CSV files; another kind of file is refused.
            Assert.Contains("records uploaded", Upload(browser, "DataManager/Job/DataFileImport/pUser1?JobId=" + job + "&SiteId=DEFAULT", "pUser1ucDataFile", "cc.csv",
                "USER1VALUE,DESCRIPTION\r\nD16-1,Paint shop\r\nD16-2,Assembly line\r\n").Html);
            // Of the two employee rows, E16NEW is new while DM16C is the employee created above.
            // The rule check later counts one passing and one failing row, and the import writes
            // only the first.
            Assert.Equal(200, Upload(browser, "DataManager/Job/DataFileImport/pEmployee?JobId=" + job + "&SiteId=DEFAULT", "pEmployeeucDataFile", "emp.csv",
                "EMPID,LASTNAME,FIRSTNAME,EMPLOYEEPASSWORD,NAME,USER1,USER2,USER3,USER4,USER5,USER6,EMPLOYEELOCALID,EMPLOYEESITEID,EMPLOYEEACCESSLEVEL\r\n" +
                "E16NEW,Smith,Ann,pw1,Ann Smith,,,,,,,,DEFAULT,1\r\nDM16C,Old,Al,pw2,Already here,,,,,,,,DEFAULT,1\r\n").Status);
            // The body is valid CSV in the same layout as the accepted cost-center file; only the
            // .txt name differs, and the upload is refused.
            SitePage refused = Upload(browser, "DataManager/Job/DataFileImport/pUser1?JobId=" + job + "&SiteId=DEFAULT", "pUser1ucDataFile", "cc.txt", "USER1VALUE,DESCRIPTION\r\nD16-9,X\r\n");
            Assert.Contains("This feature only supports CSV files", refused.Html);

            // The pending grid for the User1 tab shows the uploaded rows. The absence of D16-9
            // shows the refused file staged nothing.
            SitePage pendingGrid = browser.Get("DataManager/Job/PendingDataTabControl/" + job + "?Tab=User1&pageId=Job_Properties_" + job);
            Assert.Contains("<td>Paint shop</td>", pendingGrid.Html);
            Assert.DoesNotContain("D16-9", pendingGrid.Html);
            object record = site.Sql("SELECT RecordID FROM " + pending + ".pUser1 WHERE User1ID = 'D16-1'");
            // The staged row is edited through its own RecordID, and the grid that comes back
            // already shows the new name.
            Assert.Contains("<td>Paint shop 2</td>", browser.Post("DataManager/User1/UpdateGridPage?RecordID=" + record, Form("CMModelUpdate", "true", "User1ID", "D16-1", "Name", "Paint shop 2")).Html);

            // Find and replace in the job's pending cost centers.
            SitePage replaced = browser.Post("DataManager/Job/FindReplaceExecute?pageId=Job_Properties_" + job, Form("table", "User1", "field", "Name", "findText", "line",
                "replaceText", "hall", "matchField", "false", "firstOccurrence", "false", "matchWord", "false", "caseSensitive", "false"));
            // With whole-field, first-occurrence-only, whole-word and case matching all off, every
            // "line" inside a Name is replaced. "Assembly line" becomes "Assembly hall", while
            // "Paint shop 2" holds no "line" and stays as it is.
            Assert.Contains("\"ok\":true", replaced.Html);
            Assert.Equal("Assembly hall", site.Sql("SELECT Name FROM " + pending + ".pUser1 WHERE User1ID = 'D16-2'"));
            // Naming a field the table does not have gives a JSON answer with ok false instead of
            // an error page.
            Assert.Contains("\"ok\":false", browser.Post("DataManager/Job/FindReplaceExecute?pageId=Job_Properties_" + job, Form("table", "User1", "field", "NoSuchField",
                "findText", "a", "replaceText", "b", "matchField", "false", "firstOccurrence", "false", "matchWord", "false", "caseSensitive", "false")).Html);

            // The rule check reviews the new records: an employee that exists already is broken.
            string check = browser.Get("DataManager/Job/ValidatePendingRecords/" + job + "?pageId=Job_Properties_" + job).Html;
            // The Employee line of the summary shows one passing and one failing record, matching
            // E16NEW and the already existing DM16C.
            Assert.Contains("<strong>Total Records Reviewed:</strong> 2", check);
            Assert.Contains("<div class='area-4'>Employee</div><div class='area-2 area-offset-4 import-success text-center'><span>1</span></div><div class='area-2 import-error text-center'><span>1</span></div>", check);

            // Importing the employees writes the new one to the product and marks it imported.
            Assert.Contains("importStarted", browser.Post("DataManager/Job/LoadingPartial/" + job + "?pageId=Job_Properties_" + job, Form("SingleImport", "Employee")).Html);
            // After the single Employee import the new employee is in the EMPLOYEE table, and its
            // staged row's PendingRecStatusNo reads 3.
            Assert.Equal("Ann Smith", site.Sql("SELECT Name FROM EMPLOYEE WHERE Id = 'E16NEW'"));
            Assert.Equal("3", Convert.ToString(site.Sql("SELECT PendingRecStatusNo FROM " + pending + ".pEmployee WHERE EmpId = 'E16NEW'")));
            // DM16C's Name is still its code, not the "Already here" of the uploaded row, so the
            // failing row did not overwrite the existing employee.
            Assert.Equal("DM16C", site.Sql("SELECT Name FROM EMPLOYEE WHERE Id = 'DM16C'"));

            // The cost centers go in too; the pending grid then shows them only while imported records are shown.
            browser.Post("DataManager/Job/LoadingPartial/" + job + "?pageId=Job_Properties_" + job, Form("SingleImport", "User1"));
            // The cost-center import carries the name produced by find and replace, which shows
            // that edits to staged rows reach the imported record.
            Assert.Equal("Assembly hall", site.Sql("SELECT Name FROM User1 WHERE Id = 'D16-2'"));
            // ShowImportedRecs decides whether imported staged rows are listed; D16-2, now
            // imported, appears only when it is true.
            Assert.DoesNotContain("D16-2", browser.Get("DataManager/User1/GridPage/" + job + "?ShowImportedRecs=false").Html);
            Assert.Contains("<td>D16-2</td>", browser.Get("DataManager/User1/GridPage/" + job + "?ShowImportedRecs=true").Html);
        }

        /// <summary>
        /// A machine of type 1 on the job: items are added to its layout, processed into staged
        /// pStation rows, shown in the report and exported. Process runs twice, once with a bad
        /// item and once with a good one.
        /// </summary>
        [Fact]
        public void AJobsProStockIsLaidOutWithItsItemsProcessedIntoPendingBinsPrintedAndExported()
        {
            site.AddEmployee("DM16D", "Dm16pass", "Misc:Data Manager (CMWeb)");
            SiteClient browser = site.LogIn("DM16D", "Dm16pass");
            int job = NewJob(browser, "DM16D");
            // The job's page is visited before its machine action is posted, as a user would; the
            // post carries the pageId of that page.
            browser.Get("DataManager/Job/Properties/" + job);

            // MachineType 1 and crib 1; ModelId and JobID both carry the job's ID. The answer is
            // the job's machine grid showing PS16.
            SitePage machines = browser.Post("DataManager/Job/AddNewMachine?pageId=Job_Properties_" + job, Form("CMModelUpdate", "true", "ModelId", job.ToString(), "JobID", job.ToString(),
                "MachineName", "PS16", "MachineType", "1", "CribNumber", "1"));
            int machine = Convert.ToInt32(site.Sql("SELECT MachineID FROM " + pending + ".Machine WHERE JobID = @0", job));
            Assert.Contains("<td>PS16</td>", machines.Html);

            // The layout page's title is the machine type's name followed by the machine's name.
            SitePage layout = browser.Get("DataManager/MachineConfig/Properties/" + machine);
            Assert.Equal("ProStock PS16", layout.Title);
            Assert.Contains("<td>56</td>", layout.Html);

            // An item without a slot size is not placed, and nothing is written.
            browser.Post("DataManager/MachineConfig/AddNewItem", Form("CMModelUpdate", "true", "MachineID", machine.ToString(), "ItemNumber", "IT16-0", "QtyPerBin", "5", "TotalBins", "1", "SlotSize", "0"));
            // With SlotSize 0 the Process report names the item as having no slot size, and the
            // count below shows no pStation row was written for the machine.
            Assert.Contains("Item IT16-0: no slot size", browser.Get("DataManager/MachineConfig/ProcessConfiguration").Html);
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".pStation WHERE MachineID = @0", machine)));

            // IT16-0 is deleted by its ItemID before the next add, so the totals that follow count
            // IT16-1 alone.
            object item = site.Sql("SELECT ItemID FROM " + pending + ".pItem WHERE ItemNumber = 'IT16-0'");
            browser.Post("DataManager/MachineConfig/DeleteItem", Form("ItemID", item.ToString()));
            // The totals come from bins times slot size: 2 bins of slot size 4 give "Total Slots:
            // 8" for the single item.
            SitePage items = browser.Post("DataManager/MachineConfig/AddNewItem", Form("CMModelUpdate", "true", "MachineID", machine.ToString(), "ItemNumber", "IT16-1",
                "QtyPerBin", "5", "TotalBins", "2", "SlotSize", "4"));
            Assert.Contains("Total Items: 1 Total Slots: 8", items.Html);
            Assert.DoesNotContain("IT16-0", items.Html);

            Assert.Contains("2 bins assigned to 1 drawers", browser.Get("DataManager/MachineConfig/ProcessConfiguration").Html);
            // Process writes one pStation row per bin, so the 2 bins of IT16-1 give 2 rows.
            Assert.Equal(2L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".pStation WHERE MachineID = @0 AND Item = 'IT16-1'", machine)));

            SitePage report = browser.Get("DataManager/MachineConfig/ReportViewerPartial");
            Assert.Contains("ProStock drawer layout: PS16 (crib 1)", report.Html);
            Assert.Contains("Slot 5: IT16-1 (4 slots)", report.Html);
            // Any PDF file begins with the bytes "%PDF", so this checks that the export answers
            // with a PDF document.
            Assert.StartsWith("%PDF", browser.Get("DataManager/MachineConfig/ExportProstockReport").Html);

            // Back on the job: the machine renamed, its items listed; another machine added and deleted.
            string jobPage = "?pageId=Job_Properties_" + job;
            // The job's page is visited again first, so the machine grid actions that follow are
            // posted from the job as in the first steps.
            browser.Get("DataManager/Job/Properties/" + job);
            // UpdateMachine renames by MachineID, and the grid it returns shows the new name.
            Assert.Contains("<td>PS16 main</td>", browser.Post("DataManager/Job/UpdateMachine" + jobPage, Form("CMModelUpdate", "true", "ModelId", job.ToString(), "MachineID", machine.ToString(),
                "MachineName", "PS16 main", "CribNumber", "1")).Html);
            // The item list for the machine still holds IT16-1 after the rename.
            Assert.Contains("<td>IT16-1</td>", browser.Get("DataManager/Job/MasterDetailItem?MachineID=" + machine).Html);
            browser.Post("DataManager/Job/AddNewMachine" + jobPage, Form("CMModelUpdate", "true", "ModelId", job.ToString(), "JobID", job.ToString(), "MachineName", "PS16 spare", "MachineType", "1", "CribNumber", "1"));
            // The spare is found by its name because the job now has two machines, so the query by
            // job alone would be ambiguous.
            object spare = site.Sql("SELECT MachineID FROM " + pending + ".Machine WHERE JobID = @0 AND MachineName = 'PS16 spare'", job);
            // The grid returned by the delete lists only the main machine.
            SitePage left = browser.Post("DataManager/Job/DeleteMachine" + jobPage, Form("ModelId", job.ToString(), "MachineID", spare.ToString()));
            Assert.DoesNotContain("PS16 spare", left.Html);
            Assert.Contains("<td>PS16 main</td>", left.Html);
        }

        /// <summary>
        /// Machines are built from one workbook of two sheets. The columns of a sheet set the type
        /// of machine it becomes, and each sheet's name becomes its machine's name.
        /// </summary>
        [Fact]
        public void AWorkbookMakesTheJobsMachinesAndAToolboxIsLaidOutByRowAndSlot()
        {
            site.AddEmployee("DM16E", "Dm16pass", "Misc:Data Manager (CMWeb)");
            SiteClient browser = site.LogIn("DM16E", "Dm16pass");
            int job = NewJob(browser, "DM16E");
            // The job's page carries the upload field the workbook import expects.
            Assert.Contains("name=\"ucParseConfigFile\"", browser.Get("DataManager/Job/Properties/" + job).Html);

            // One sheet per machine: a ProStock by order lines, a toolbox by its locations.
            byte[] workbook = Workbook(
                Tuple.Create("Lathe16", new[] {
                    new[] { "Description", "Order Number", "Quantity", "Unit Price ($)", "Comments", "Unit", "Account number", "Cost centre" },
                    new[] { "Insert 16", "PO16", "4", "2.5", "-", "EA", "A16", "D16" } }),
                Tuple.Create("Box16", new[] {
                    new[] { "Description", "Toolbox Location", "Serial Number", "On Hand Since", "Account number", "Cost centre" },
                    new[] { "Caliper 16", "R1-S2", "SN16", "", "A16", "D16" } }));
            // The workbook holds a sheet of order lines, which gives MachineType 1 with its order
            // number on the item, and a sheet of toolbox locations, which gives MachineType 2.
            Assert.Equal(200, Upload(browser, "DataManager/Job/MultipleFileImport/" + job, "ucParseConfigFile", "machines.xlsx", workbook).Status);
            Assert.Equal(1L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".Machine WHERE JobID = @0 AND MachineName = 'Lathe16' AND MachineType = 1", job)));
            Assert.Equal("Insert 16", site.Sql("SELECT i.Description FROM " + pending + ".pItem i JOIN " + pending + ".Machine m ON m.MachineID = i.MachineID WHERE m.JobID = @0 AND i.OrderNo = 'PO16'", job));
            int box = Convert.ToInt32(site.Sql("SELECT MachineID FROM " + pending + ".Machine WHERE JobID = @0 AND MachineName = 'Box16' AND MachineType = 2", job));
            // The toolbox sheet's location "R1-S2" is stored on the item as its CribBinNO.
            Assert.Equal("R1-S2", site.Sql("SELECT CribBinNO FROM " + pending + ".pItem WHERE MachineID = @0", box));

            SitePage toolbox = browser.Get("DataManager/MachineConfig/Properties/" + box);
            Assert.Equal("Toolbox Box16", toolbox.Title);
            // The toolbox opens with a RowCount of 6 in its form before any change.
            Assert.Contains("name=\"RowCount\" value=\"6\"", toolbox.Html);
            // The answer is the saved machine in JSON.
            Assert.Contains("\"RowCount\":8", browser.Post("DataManager/MachineConfig/UpdateToolbox", Form("key", box.ToString(), "field", "RowCount", "value", "8")).Html);
            // The database holds the value the JSON answer reported, which shows the answer
            // reflects what was saved.
            Assert.Equal(8, Convert.ToInt32(site.Sql("SELECT RowCount FROM " + pending + ".Machine WHERE MachineID = @0", box)));
            // Without a log-on the same update changes nothing.
            site.Client().Post("DataManager/MachineConfig/UpdateToolbox", Form("key", box.ToString(), "field", "RowCount", "value", "9"));
            // The client without a log-on sends 9, yet the stored value stays 8.
            Assert.Equal(8, Convert.ToInt32(site.Sql("SELECT RowCount FROM " + pending + ".Machine WHERE MachineID = @0", box)));

            // An item at row 2, slot 3 is placed there; one past the last slot is not placed.
            browser.Post("DataManager/MachineConfig/AddNewItem", Form("CMModelUpdate", "true", "MachineID", box.ToString(), "ItemNumber", "TB16-1", "TotalBins", "1", "DesiredRow", "2", "DesiredSlot", "3"));
            // Both items ask for row 2; the first for slot 3 and the second for slot 11.
            browser.Post("DataManager/MachineConfig/AddNewItem", Form("CMModelUpdate", "true", "MachineID", box.ToString(), "ItemNumber", "TB16-2", "TotalBins", "1", "DesiredRow", "2", "DesiredSlot", "11"));
            // The layout lists the placed item as row, slot and item number; TB16-2 is absent from
            // it altogether.
            SitePage layout = browser.Get("DataManager/MachineConfig/Toolbox");
            Assert.Contains("<tr><td>2</td><td>3</td><td>TB16-1</td></tr>", layout.Html);
            Assert.DoesNotContain("TB16-2", layout.Html);
            SitePage report = browser.Get("DataManager/MachineConfig/ReportViewerPartial");
            Assert.Contains("Toolbox layout: Box16 (crib 1)", report.Html);
            // The report's rows follow the RowCount of 8 set above, not the initial 6.
            Assert.Contains("<p>Row 8</p>", report.Html);
        }

        [Fact]
        public void RepositoryItemsAreSavedSizedUploadedAndBuiltFromTheCribsWhenTheyCanBeIdentified()
        {
            // IA16A is created without the Data Manager right; the repository screen needs no
            // extra right here.
            site.AddEmployee("IA16A", "Ia16pass");
            SiteClient browser = site.LogIn("IA16A", "Ia16pass");
            Assert.Contains("href=\"/ItemAnalyzer/Item/GridProperties\"", browser.Get("Go/Home/Index/").Html);

            SitePage screen = browser.Get("ItemAnalyzer/Item/GridProperties");
            Assert.Equal("Item Repository", screen.Title);
            Assert.Contains("action=\"/ItemAnalyzer/Item/SaveOpportunityItem?pageId=Item_GridProperties_\"", screen.Html);

            // A repository item needs a customer item number, or maker and part number with an
            // issue type. C16-1 qualifies by its customer number alone.
            SitePage saved = browser.Post("ItemAnalyzer/Item/SaveOpportunityItem?pageId=Item_GridProperties_", Form("CMModelUpdate", "true", "CustomerItemNumber", "C16-1",
                "ItemDescription", "Drill bit 16", "PLMaxLockerCapacity", "1"));
            Assert.Contains("\"success\":true", saved.Html);
            Assert.Equal("Drill bit 16", site.Sql("SELECT ItemDescription FROM " + pending + ".pSalesItem WHERE CustomerItemNumber = 'C16-1'"));
            Assert.Contains("<td>Drill bit 16</td>", browser.Get("ItemAnalyzer/Item/_SalesItemsList").Html);
            // C16-X is saved only to be deleted through the list's delete command, which answers
            // with success true.
            browser.Post("ItemAnalyzer/Item/SaveOpportunityItem?pageId=Item_GridProperties_", Form("CMModelUpdate", "true", "CustomerItemNumber", "C16-X", "ItemDescription", "Spare 16", "PLMaxLockerCapacity", "1"));
            object spare = site.Sql("SELECT SalesItemID FROM " + pending + ".pSalesItem WHERE CustomerItemNumber = 'C16-X'");
            // The list post carries cmd=delete and the SalesItemID as Id; the count that follows
            // shows the row is gone.
            Assert.Contains("\"success\":true", browser.Post("ItemAnalyzer/Item/_SalesItemsList", Form("cmd", "delete", "Id", spare.ToString())).Html);
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".pSalesItem WHERE CustomerItemNumber = 'C16-X'")));
            // The list's DeleteItem deletes the repository item it is given.
            browser.Post("ItemAnalyzer/Item/SaveOpportunityItem?pageId=Item_GridProperties_", Form("CMModelUpdate", "true", "CustomerItemNumber", "C16-Y", "ItemDescription", "Spare 16", "PLMaxLockerCapacity", "1"));
            spare = site.Sql("SELECT SalesItemID FROM " + pending + ".pSalesItem WHERE CustomerItemNumber = 'C16-Y'");
            // DeleteItem answers with the list, which no longer holds C16-Y.
            Assert.DoesNotContain("C16-Y", browser.Post("ItemAnalyzer/Item/DeleteItem", Form("SalesItemID", spare.ToString())).Html);
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".pSalesItem WHERE CustomerItemNumber = 'C16-Y'")));

            // Neither a customer item number nor maker and part number with an issue type: refused.
            browser.Get("ItemAnalyzer/Item/GridProperties");
            // The screen is visited again before the refused save. An empty customer number with
            // no maker data is answered with success false and an item-creation error, and no row
            // is written.
            SitePage refused = browser.Post("ItemAnalyzer/Item/SaveOpportunityItem?pageId=Item_GridProperties_", Form("CMModelUpdate", "true", "CustomerItemNumber", "",
                "ItemDescription", "Unknown 16", "PLMaxLockerCapacity", "1"));
            Assert.Contains("\"success\":false", refused.Html);
            Assert.Contains("Item Creation Error", refused.Html);
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".pSalesItem WHERE ItemDescription = 'Unknown 16'")));

            // The item's page: weigh station sizing criteria added and edited.
            int item = Convert.ToInt32(site.Sql("SELECT SalesItemID FROM " + pending + ".pSalesItem WHERE CustomerItemNumber = 'C16-1'"));
            // The criteria address is formatted twice, with AddSalesItemDetail and with
            // UpdateSalesItemDetail in the {0} place. Both keep the item's pageId and the
            // WeighStation filter.
            string criteria = "ItemAnalyzer/Item/{0}/" + item + "?pageId=Item_Properties_" + item + "&filter=WeighStation";
            Assert.Contains("value=\"Drill bit 16\"", browser.Get("ItemAnalyzer/Item/Properties/" + item).Html);
            // The add answers with the weigh-station grid, which shows the new bin size and
            // capacity side by side.
            Assert.Contains("<td>Small</td><td>20</td>", browser.Post(string.Format(criteria, "AddSalesItemDetail"), Form("CMModelUpdate", "true", "WSBinSize", "Small", "WSMaxBinCapacity", "20")).Html);
            object detail = site.Sql("SELECT SalesItemDetailID FROM " + pending + ".SalesItemDetail WHERE SalesItemID = @0", item);
            // The update names its row by SalesItemDetailID; the database check confirms the
            // stored size changed.
            Assert.Contains("<td>Large</td><td>40</td>", browser.Post(string.Format(criteria, "UpdateSalesItemDetail"), Form("CMModelUpdate", "true", "SalesItemDetailID", detail.ToString(), "WSBinSize", "Large", "WSMaxBinCapacity", "40")).Html);
            Assert.Equal("Large", site.Sql("SELECT WSBinSize FROM " + pending + ".SalesItemDetail WHERE SalesItemDetailID = @0", detail));

            // Items from a workbook: the header, its description row, then the items; one that names no item is not added.
            string[] columns = { "Manufacturer Name", "Manufacturer Part Number", "Description", "Default Issue Type", "Primary Item Number", "Length In Inches", "Width In Inches",
                "Height In Inches", "Weight In Pounds", "ProStock Bin Size", "Pie Bin?", "ToolBox Coil Size", "Single/Large/Dual/Mini V-Channel", "Riser?", "Flip Bar?",
                "Vertical Partition?", "ProLock Locker Size", "Max ProLock Locker Capacity (Put 1 for High Security)", "Notes" };
            // Each item row has the number in "Primary Item Number", the description in
            // "Description", and 1 for the locker capacity, with every other column empty.
            // row("U16-1", "Uploaded 16") therefore has three filled cells.
            Func<string, string, string[]> row = (number, description) => columns.Select(c => c == "Primary Item Number" ? number : c == "Description" ? description
                : c == "Max ProLock Locker Capacity (Put 1 for High Security)" ? "1" : "").ToArray();
            // The sheet has four rows: header, description row with each header in parentheses,
            // U16-1, and an item with an empty number.
            byte[] workbook = Workbook(Tuple.Create("Items", new[] { columns, columns.Select(c => "(" + c + ")").ToArray(), row("U16-1", "Uploaded 16"), row("", "Nameless 16") }));
            // The item with an empty number is reported as one failed row by the number the
            // message shows, while U16-1 goes in.
            Assert.Contains("Rows failed: 1. Failed row numbers: 13", Upload(browser, "ItemAnalyzer/Item/FileImport", "ucParseConfigFile", "items.xlsx", workbook).Html);
            Assert.Equal("Uploaded 16", site.Sql("SELECT ItemDescription FROM " + pending + ".pSalesItem WHERE CustomerItemNumber = 'U16-1'"));
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".pSalesItem WHERE ItemDescription = 'Nameless 16'")));
            // The upload is the user's own: its page shows it, another user's does not.
            Assert.Contains("<p id=\"uploaded\">Items$</p>", browser.Get("ItemAnalyzer/Item/GridProperties").Html);
            // A second user, IA16C, sees no uploaded marker on the same screen.
            site.AddEmployee("IA16C", "Ia16pass");
            Assert.DoesNotContain("id=\"uploaded\"", site.LogIn("IA16C", "Ia16pass").Get("ItemAnalyzer/Item/GridProperties").Html);

            // The repository built from the cribs' bins takes the toolbox item of crib 1 (its bin's position 10 sizes it whatever bin follows).
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, TrackLotNumber) VALUES ('TB16', 'Toolbox 16', 0); INSERT INTO STATION (CribBin, Crib, Bin, Item, BinCapacity) VALUES ('01-TB16', 1, 'TB-10', 'TB16', 10)");
            // An INVENTRY item and a STATION bin for crib 1 are set up before the builder runs; it
            // is started, its summary is read, and it saves with overwrite and prefersize false.
            Assert.Contains("\"success\":true", browser.Post("ItemAnalyzer/Item/StartSyncItemRepository", Form()).Html);
            Assert.Contains("items found in", browser.Post("ItemAnalyzer/Item/GetRepositoryBuilderSummary", Form()).Html);
            browser.Post("ItemAnalyzer/Item/SaveItemsToItemRepository", Form("overwrite", "false", "prefersize", "false"));
            Assert.Contains("updated", browser.Post("ItemAnalyzer/Item/GetSaveRepositoryStatus", Form()).Html);
            // Exactly one repository item with TB16 as its customer item number results.
            Assert.Equal(1L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".pSalesItem WHERE CustomerItemNumber = 'TB16'")));
        }

        /// <summary>
        /// An opportunity is taken through its whole cycle in one test: it is created, its items
        /// are added by form and by workbook, and it is reported, sized, calculated, approved,
        /// submitted, exported and deleted.
        /// </summary>
        [Fact]
        public void OpportunitiesAreAddedWithADescriptionAndTheirItemsSizedCalculatedApprovedSubmittedAndExported()
        {
            site.AddEmployee("IA16B", "Ia16pass");
            SiteClient browser = site.LogIn("IA16B", "Ia16pass");
            Assert.Contains("href=\"/ItemAnalyzer/Opportunity/Opportunities\"", browser.Get("Go/Home/Index/").Html);
            Assert.Equal("Solution Generator", browser.Get("ItemAnalyzer/Opportunity/Opportunities").Title);

            // The add answers with the list, already linking to the new opportunity; the creating
            // user is stored as its EmployeeID.
            SitePage list = browser.Post("ItemAnalyzer/Opportunity/AddNewOpportunity", Form("CMModelUpdate", "true", "Name", "Opp16", "OpportunityDescription", "Crib 16 study", "UsageType", "0"));
            int id = Convert.ToInt32(site.Sql("SELECT OpportunityID FROM " + pending + ".Opportunity WHERE Name = 'Opp16'"));
            Assert.Contains("href=\"/ItemAnalyzer/Opportunity/Properties/" + id + "\"", list.Html);
            Assert.Equal("IA16B", site.Sql("SELECT EmployeeID FROM " + pending + ".Opportunity WHERE OpportunityID = @0", id));

            // An empty description is refused with the form's error message, and no row is
            // written.
            SitePage refused = browser.Post("ItemAnalyzer/Opportunity/AddNewOpportunity", Form("CMModelUpdate", "true", "Name", "Opp16 none", "OpportunityDescription", "", "UsageType", "0"));
            Assert.Contains("Please, correct all errors.", refused.Html);
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".Opportunity WHERE Name = 'Opp16 none'")));

            SitePage page = browser.Get("ItemAnalyzer/Opportunity/Properties/" + id);
            Assert.Equal("Opportunity Opp16", page.Title);
            Assert.Contains("value=\"Crib 16 study\"", page.Html);
            SitePage saved = browser.Post("ItemAnalyzer/Opportunity/Save?pageId=Opportunity_Properties_" + id, Form("CMModelUpdate", "true", "Name", "Opp16",
                "OpportunityDescription", "Crib 16 study, second look", "UsageType", "0", "SafetyStockLevel", "1"));
            // The Save answer's JSON uses "Success" with a capital S; the next check confirms the
            // new description was stored.
            Assert.Contains("\"Success\":true", saved.Html);
            Assert.Equal("Crib 16 study, second look", site.Sql("SELECT OpportunityDescription FROM " + pending + ".Opportunity WHERE OpportunityID = @0", id));

            // An item of the opportunity, once; the same item again is refused.
            string pageId = "?pageId=Opportunity_Properties_" + id;
            // These fields are the ones the item form posts for a new item; ModelId "null" and
            // status "undefined" are sent as literal text.
            Dictionary<string, string> newItem = Form("CMModelUpdate", "true", "ModelId", "null", "status", "undefined", "CustomerItemNumber", "O16-1", "ItemDescription", "Reamer 16",
                "currentusage", "10", "DefaultIssueQty", "1", "PSBinSize", "N/A", "TBCoilSize", "N/A", "TBCoilSlot", "N/A", "PLLockerSize", "N/A", "PLMaxLockerCapacity", "1");
            // The first save succeeds. The page is visited again, and the same fields posted a
            // second time are answered with duplicateFound true, so the opportunity keeps one
            // O16-1 row.
            Assert.Contains("\"success\":true", browser.Post("ItemAnalyzer/Opportunity/SaveOpportunityItem" + pageId, newItem).Html);
            browser.Get("ItemAnalyzer/Opportunity/Properties/" + id);
            Assert.Contains("\"duplicateFound\":true", browser.Post("ItemAnalyzer/Opportunity/SaveOpportunityItem" + pageId, newItem).Html);
            int item = Convert.ToInt32(site.Sql("SELECT OpportunityItemID FROM " + pending + ".OpportunityItem WHERE OpportunityID = @0", id));
            Assert.Contains("<td>Reamer 16</td>", browser.Get("ItemAnalyzer/Opportunity/Properties/" + id).Html);

            // Items from a workbook: the header, its description row, then the items; one without a description is left out.
            string[] columns = { "Manufacturer", "Mfr Part Number", "Item Description", "Customer's Item #", "End-User Number", "PS Bin Size  (S, M, W, L)", "TB Coil Size  (2, 3, 4, 6)",
                "TB Coil Slot  (1, 2, 3, 4)", "PL Locker Size  (S, M, L)", "PL Max Locker Capacity", "Default Issue Type  (T, P, L)", "Default Issue Quantity", "Current Weekly Usage" };
            // Each row puts the customer item number and description in their columns, 7 as the
            // weekly usage, and leaves the issue quantity, locker capacity and PS bin size empty.
            // All other columns read N/A.
            Func<string, string, string[]> row = (number, description) => columns.Select(c => c == "Customer's Item #" ? number : c == "Item Description" ? description
                : c == "Current Weekly Usage" ? "7" : c == "Default Issue Quantity" || c == "PL Max Locker Capacity" || c.StartsWith("PS Bin") ? "" : "N/A").ToArray();
            // In the description row, the "Default Issue Q…" column is left empty and every other
            // header is wrapped in parentheses. It is followed by O16-2 and by O16-3, whose
            // description is empty.
            byte[] workbook = Workbook(Tuple.Create("Items", new[] { columns, columns.Select(c => c.StartsWith("Default Issue Q") ? "" : "(" + c + ")").ToArray(), row("O16-2", "Tap 16"), row("O16-3", "") }));
            Assert.Contains("records uploaded", Upload(browser, "ItemAnalyzer/Opportunity/FileImport" + pageId, "ucParseConfigFile", "items.xlsx", workbook).Html);
            // Workbook stores 7 as a number, and the staged CurrentUsage reads back as "7".
            Assert.Equal("7", site.Sql("SELECT CurrentUsage FROM " + pending + ".OpportunityItem WHERE OpportunityID = @0 AND CustomerItemNumber = 'O16-2' AND ItemDescription = 'Tap 16'", id));
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".OpportunityItem WHERE CustomerItemNumber = 'O16-3'")));

            // The results report for the ProStock: refused while an item has no ProStock size, then rendered on request.
            // (The site's temporary folder is this process's: the site was started from it.)
            browser.Post("ItemAnalyzer/Opportunity/UpdateField" + pageId, Form("propertyname", "cbMachineTypes", "value", "0"));
            // With cbMachineTypes set to 0, the report export answers with an error about items
            // without a size value while items still lack a size for that type.
            Assert.Contains("without a size value", browser.Post("ItemAnalyzer/Opportunity/Export" + pageId, Form("rpttype", "0", "hideProLock", "false")).Html);
            string exports = Path.Combine(Path.GetTempPath(), "CribMasterExports");
            // The files already in the exports folder are remembered, so the one this export
            // writes can be found by difference.
            string[] before = Directory.Exists(exports) ? Directory.GetFiles(exports) : new string[0];
            // The export form is posted from the opportunity's page with status typed as 1 and
            // every other field as the page gives it.
            string report = Submit(browser, browser.Get("ItemAnalyzer/Opportunity/Properties/" + id), "Opportunity/Export?", "status", "1").Html;
            Assert.Contains("Configuration Analysis by Machine: " + id + " Crib 16 study", report);
            Assert.Contains("<Cell>Prostock(s)</Cell>", report);
            // Single throws unless exactly one new file holds this opportunity's report title, so
            // a stray or missing file fails the test here. That file is then deleted.
            File.Delete(Directory.GetFiles(exports).Except(before).Single(f => File.ReadAllText(f).Contains("Configuration Analysis by Machine: " + id + " Crib 16 study")));
            // After this delete, O16-1 is the only item the opportunity has, because O16-3 was
            // never added and duplicates were refused.
            site.Sql("DELETE FROM " + pending + ".OpportunityItem WHERE CustomerItemNumber = 'O16-2'");

            // Its weigh station sizing.
            browser.Get("ItemAnalyzer/Opportunity/_OpportunityItemDetailGrid" + pageId + "&filter=WeighStation&OpportunityItemId=" + item);
            // The detail grid is requested before the add, as the page does. The add answers with
            // the grid, which shows the new row.
            Assert.Contains("<td>Small</td><td>20</td>", browser.Post("ItemAnalyzer/Opportunity/AddOpportunityItemDetail" + pageId + "&filter=WeighStation",
                Form("CMModelUpdate", "true", "OpportunityItemID", item.ToString(), "WSBinSize", "Small", "WSMaxBinCapacity", "20")).Html);
            object sizing = site.Sql("SELECT OpportunityItemDetailID FROM " + pending + ".OpportunityItemDetail WHERE OpportunityItemID = @0", item);
            // The update names its row by ModelId, not by the detail's ID field; the database
            // check confirms the size became Large.
            Assert.Contains("<td>Large</td><td>30</td>", browser.Post("ItemAnalyzer/Opportunity/UpdateOpportunityItemDetail" + pageId + "&filter=WeighStation",
                Form("CMModelUpdate", "true", "ModelId", sizing.ToString(), "WSBinSize", "Large", "WSMaxBinCapacity", "30")).Html);
            Assert.Equal("Large", site.Sql("SELECT WSBinSize FROM " + pending + ".OpportunityItemDetail WHERE OpportunityItemDetailID = @0", sizing));
            browser.Get("ItemAnalyzer/Opportunity/_OpportunityItemDetailGrid" + pageId + "&filter=WeighStation&OpportunityItemId=" + item);
            // The grid is visited again before the delete, and the count that follows shows the
            // item has no detail rows left.
            browser.Post("ItemAnalyzer/Opportunity/DeleteOpportunityItemDetail" + pageId + "&filter=WeighStation", Form("ModelId", sizing.ToString()));
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".OpportunityItemDetail WHERE OpportunityItemID = @0", item)));
            // controlName names the weigh-station checkbox, and the flag read back is
            // WSSizingComplete.
            Assert.Contains("\"success\":true", browser.Post("ItemAnalyzer/Opportunity/SizingComplete" + pageId, Form("opportunityItemID", item.ToString(), "sizingComplete", "true", "controlName", "chkWSSizingComplete")).Html);
            Assert.True(Convert.ToBoolean(site.Sql("SELECT WSSizingComplete FROM " + pending + ".OpportunityItem WHERE OpportunityItemID = @0", item)));
            browser.Post("ItemAnalyzer/Opportunity/UpdateSafetyStockLevel" + pageId, Form("key", id.ToString(), "field", "SafetyStockLevel", "value", "2"));
            // SafetyStockLevel is compared as text, so "2" matches whatever numeric type the
            // column uses.
            Assert.Equal("2", Convert.ToString(site.Sql("SELECT SafetyStockLevel FROM " + pending + ".Opportunity WHERE OpportunityID = @0", id)));

            // Calculation, approval, submission of the checked items to the repository, repository items taken in.
            Assert.Contains("<td>Total Space Consumed</td>", browser.Post("ItemAnalyzer/Opportunity/_OpportunityCalcList" + pageId, Form("freq", "1")).Html);
            // The approval answer names the approving user, IA16B, and the stored Approved value
            // reads 1.
            Assert.Contains("\"Approved\":\"IA16B\"", browser.Post("ItemAnalyzer/Opportunity/ApprovedChecked" + pageId, Form("Approved", "true")).Html);
            Assert.Equal("1", Convert.ToString(site.Sql("SELECT Approved FROM " + pending + ".Opportunity WHERE OpportunityID = @0", id)));
            // checkedItems is a JSON object from item ID to true; for item 42 it is {"42":true}.
            // The answer counts one submitted opportunity item.
            string submitted = Submit(browser, browser.Get("ItemAnalyzer/Opportunity/Properties/" + id), "Opportunity/Submit?", "checkedItems", "{\"" + item + "\":true}").Html;
            Assert.Contains("\"success\":true", submitted);
            Assert.Contains("\"NoofOpportunityItems\":1", submitted);
            int repositoryItem = Convert.ToInt32(site.Sql("SELECT SalesItemID FROM " + pending + ".pSalesItem WHERE CustomerItemNumber = 'O16-1'"));
            // Taking the repository item created for O16-1 back into the opportunity adds a second
            // O16-1 row, as the count of 2 shows.
            Assert.Contains("\"NoofRepositoryItemAdded\":1", browser.Post("ItemAnalyzer/Opportunity/AddRepositoryItemsOk" + pageId, Form("items", repositoryItem.ToString())).Html);
            Assert.Equal(2L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".OpportunityItem WHERE OpportunityID = @0 AND CustomerItemNumber = 'O16-1'", id)));

            // The results as a workbook in the site's Temp folder, a sheet per tab asked for.
            string file = Path.Combine(SiteFixture.SiteFolder, "Temp", "Opportunity-" + id + ".xlsx");
            // Any earlier file is deleted first so that only this export can satisfy the checks;
            // File.Delete does not throw when the file is absent.
            File.Delete(file);
            // Only tabs 1 and 3 are asked for, so the workbook has exactly those two sheets, in
            // that order.
            Assert.Contains("\"Success\":true", browser.Post("ItemAnalyzer/Opportunity/ExportToExcel" + pageId, Form("tab1", "0", "tab3", "1")).Html);
            using (var results = new XLWorkbook(file))
            {
                Assert.Equal(new[] { "Tab 1", "Tab 3" }, results.Worksheets.Select(w => w.Name).ToArray());
                // Cell B4 of Tab 1 holds the opportunity's description as last saved.
                Assert.Equal("Crib 16 study, second look", results.Worksheet("Tab 1").Cell("B4").GetString());
            }
            File.Delete(file);

            // Deleting the opportunity removes its row from the staging schema.
            browser.Post("ItemAnalyzer/Opportunity/DeleteOpportunity", Form("OpportunityID", id.ToString()));
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".Opportunity WHERE OpportunityID = @0", id)));
        }

        /// <summary>
        /// A type 1 machine and a type 2 toolbox are made on one job. Only the toolbox gets items,
        /// which are processed and imported into the crib.
        /// </summary>
        [Fact]
        public void AToolboxsItemsAddedOnItsPageAreProcessedIntoBinsPrintedAndImported()
        {
            site.AddEmployee("DM26A", "Dm26pass", "Misc:Data Manager (CMWeb)");
            SiteClient browser = site.LogIn("DM26A", "Dm26pass");
            int job = NewJob(browser, "DM26A");
            // PS26 gets its machine type from the first option the form's type list offers. Box26
            // has MachineType 2 typed in.
            Submit(browser, browser.Get("DataManager/Job/Properties/" + job), "AddNewMachine", "MachineName", "PS26", "CribNumber", "1");
            Submit(browser, browser.Get("DataManager/Job/Properties/" + job), "AddNewMachine", "MachineName", "Box26", "MachineType", "2", "CribNumber", "1");
            object prostock = site.Sql("SELECT MachineID FROM " + pending + ".Machine WHERE JobID = @0 AND MachineName = 'PS26'", job);
            object box = site.Sql("SELECT MachineID FROM " + pending + ".Machine WHERE JobID = @0 AND MachineName = 'Box26' AND MachineType = 2", job);

            // The ProStock's layout printed first; the toolbox's Print then shows the toolbox.
            SitePage layout = browser.Get("DataManager/MachineConfig/Properties/" + prostock);
            // Each machine's page links to its own report, so the report follows the machine whose
            // page was opened last.
            Assert.Contains("ProStock drawer layout: PS26", browser.Get(Link(layout, "ReportViewerPartial")).Html);
            layout = browser.Get("DataManager/MachineConfig/Properties/" + box);
            Assert.Contains("Toolbox layout: Box26 (crib 1)", browser.Get(Link(layout, "ReportViewerPartial")).Html);

            // An item at row 2, slot 3; a second one from the list the first add answers, its row and slot left as the page gives them.
            SitePage items = Submit(browser, layout, "AddNewItem", "ItemNumber", "TB26-1", "QtyPerBin", "4", "TotalBins", "1", "SlotSize", "1", "DesiredRow", "2", "DesiredSlot", "3");
            // The add answers with the item list, and its add form is what the second item is
            // posted from.
            Assert.Contains("<td>TB26-1</td>", items.Html);
            Assert.Contains("<td>TB26-2</td>", Submit(browser, items, "AddNewItem", "ItemNumber", "TB26-2", "QtyPerBin", "4", "TotalBins", "1", "SlotSize", "1").Html);
            // TB26-2 types no row or slot and takes what its page gives, which is stored as a
            // DesiredRow of 0.
            Assert.Equal(0, Convert.ToInt32(site.Sql("SELECT DesiredRow FROM " + pending + ".pItem WHERE MachineID = @0 AND ItemNumber = 'TB26-2'", box)));

            // Process writes a bin for the placed item; the report shows it.
            Assert.Contains("1 bins assigned to 6 rows", browser.Get(Link(layout, "ProcessConfiguration")).Html);
            // Only TB26-1 has a row and slot, so it is the one bin written. Its CribBin reads
            // 01-2-3 for crib 1, row 2, slot 3.
            Assert.Equal("01-2-3", site.Sql("SELECT CribBin FROM " + pending + ".pStation WHERE MachineID = @0 AND Item = 'TB26-1'", box));
            Assert.Contains("TB26-1", browser.Get(Link(layout, "ReportViewerPartial")).Html);

            // The job's import takes the bin into the crib.
            site.Sql("INSERT INTO INVENTRY (ItemNumber, Description1, TrackLotNumber) VALUES ('TB26-1', 'Toolbox 26', 0)");
            // TB26-1 is inserted into INVENTRY before the job's import form is posted with the
            // page's defaults. The STATION row that results holds the item in bin 01-2-3.
            Assert.Contains("importStarted", Submit(browser, browser.Get("DataManager/Job/Properties/" + job), "LoadingPartial").Html);
            Assert.Equal("TB26-1", site.Sql("SELECT Item FROM STATION WHERE CribBin = '01-2-3'"));
        }

        [Fact]
        public void AProStocksItemAndDrawerAreChangedOnItsPageBeforeProcess()
        {
            // The item's row and then the machine's drawers are changed from the pages' own forms
            // before Process runs.
            site.AddEmployee("DM40A", "Dm40pass", "Misc:Data Manager (CMWeb)");
            SiteClient browser = site.LogIn("DM40A", "Dm40pass");
            int job = NewJob(browser, "DM40A");
            Submit(browser, browser.Get("DataManager/Job/Properties/" + job), "AddNewMachine", "MachineName", "PS40", "CribNumber", "1");
            object machine = site.Sql("SELECT MachineID FROM " + pending + ".Machine WHERE JobID = @0", job);
            SitePage items = Submit(browser, browser.Get("DataManager/MachineConfig/Properties/" + machine), "AddNewItem", "ItemNumber", "IT40-1", "QtyPerBin", "5", "TotalBins", "2", "SlotSize", "4");

            // D9: the item's row takes its bins and slot size.
            Assert.Contains("Total Slots: 60", browser.SubmitForm(items, SiteFixture.Fields("TotalBins", "3", "SlotSize", "20"), "UpdateItem").Html);
            // The new totals come from 3 bins of slot size 20, which gives "Total Slots: 60", and
            // the stored TotalBins reads 3.
            Assert.Equal(3, Convert.ToInt32(site.Sql("SELECT TotalBins FROM " + pending + ".pItem WHERE MachineID = @0 AND ItemNumber = 'IT40-1'", machine)));

            // D10: the first of the two drawers cut to 10 slots; Process then finds no room for a bin.
            SitePage layout = browser.Get("DataManager/MachineConfig/Properties/" + machine);
            // The form posted is the page's UpdateDrawerNo form with value typed as 10, and the
            // drawer list then shows 10 beside 128.
            browser.SubmitForm(layout, SiteFixture.Fields("value", "10"), "UpdateDrawerNo");
            Assert.Contains("<td>128</td><td>10</td>", browser.Get("DataManager/MachineConfig/ProStockDrawerList").Html);
            // With the drawer cut to 10 slots, 3 bins of slot size 20 leave one bin without room,
            // and Process reports 1 of 3.
            Assert.Contains("Item IT40-1: 1 of 3 bins do not fit", browser.Get(Link(layout, "ProcessConfiguration")).Html);
        }

        [Fact]
        public void CsvFilesWithLfLineEndsAndQuotedHeadersAreStagedForTheJobAndItsMachines()
        {
            // Both files end their lines with a bare LF, and the cost-center file wraps its header
            // and first row in quotes.
            site.AddEmployee("DM26B", "Dm26pass", "Misc:Data Manager (CMWeb)");
            SiteClient browser = site.LogIn("DM26B", "Dm26pass");
            int job = NewJob(browser, "DM26B");
            SitePage page = browser.Get("DataManager/Job/Properties/" + job);

            // A machine's bin configuration: the file's rows become the items of a machine of the job named after it.
            Submit(browser, page, "AddNewMachine", "MachineName", "PS26B", "CribNumber", "1");
            // The job has one machine, so the machine query needs no name.
            object machine = site.Sql("SELECT MachineID FROM " + pending + ".Machine WHERE JobID = @0", job);
            SitePage layout = browser.Get("DataManager/MachineConfig/Properties/" + machine);
            // The upload address is scraped from the layout page's BinConfigImport form, not built
            // by hand.
            string upload = Regex.Match(layout.Html, "action=\"/([^\"]*BinConfigImport[^\"]*)\"").Groups[1].Value;
            Assert.Equal(200, Upload(browser, upload, "ucParseConfigFile", "Lathe26.csv",
                "Description,Order Number,Quantity,Unit Price ($),Comments,Unit,Account number,Cost centre\nInsert 26,PO26,4,2.5,-,EA,A26,D26\n").Status);
            // The file's rows land on a machine named Lathe26, after the file name. Quantity 4 is
            // stored as the item's OrderQty.
            Assert.Equal("4", Convert.ToString(site.Sql("SELECT i.OrderQty FROM " + pending + ".pItem i JOIN " + pending + ".Machine m ON m.MachineID = i.MachineID " +
                "WHERE m.JobID = @0 AND m.MachineName = 'Lathe26' AND i.Description = 'Insert 26'", job)));

            // Cost centers as a spreadsheet writes them.
            upload = Regex.Match(page.Html, "action=\"/([^\"]*DataFileImport/pUser2[^\"]*)\"").Groups[1].Value;
            // The pUser2 action is decoded before use because its query string joins values with
            // encoded ampersands.
            Upload(browser, HttpUtility.HtmlDecode(upload), "pUser2ucDataFile", "cc.csv", "\"USER2VALUE\",\"DESCRIPTION\"\n\"D26-1\",\"Tool room\"\nD26-2,Stores\n");
            Assert.Equal("Tool room", site.Sql("SELECT Name FROM " + pending + ".pUser2 WHERE JobID = @0 AND User2ID = 'D26-1'", job));
            // The unquoted second row is read just like the quoted one, so both quoting styles are
            // accepted in one file.
            Assert.Equal("Stores", site.Sql("SELECT Name FROM " + pending + ".pUser2 WHERE JobID = @0 AND User2ID = 'D26-2'", job));
        }

        [Fact]
        public void TheRepositoryBuildersProgressAndAnItemsCoilSlotAreTakenFromTheirScreens()
        {
            // The builder is started from the screen's own form, then its status is read once.
            site.AddEmployee("IA40A", "Ia40pass");
            SiteClient browser = site.LogIn("IA40A", "Ia40pass");
            SitePage screen = browser.Get("ItemAnalyzer/Item/GridProperties");

            // I4: the builder's progress, crib x of y, once the analysis has run.
            Assert.Contains("\"success\":true", browser.SubmitForm(screen, SiteFixture.Fields(), "StartSyncItemRepository").Html);
            // The backreference \1 requires both numbers to be equal: "Analyzing Crib 3 of 3"
            // matches, "2 of 3" does not. success false is part of the expected text.
            Assert.Matches("Analyzing Crib (\\d+) of \\1\",\"success\":false", browser.SubmitForm(screen, SiteFixture.Fields(), "GetRepositoryBuilderStatus").Html);

            // The coil slot of an item of coil size 10 chosen from the slot types of that size.
            browser.SubmitForm(screen, SiteFixture.Fields("CustomerItemNumber", "C40-1", "ItemDescription", "Coil 40", "TBCoilSize", "10", "PLMaxLockerCapacity", "1"), "SaveOpportunityItem");
            // A coil size of 10 is saved with the item, which is then opened on its page.
            object item = site.Sql("SELECT SalesItemID FROM " + pending + ".pSalesItem WHERE CustomerItemNumber = 'C40-1'");
            SitePage page = browser.Get("ItemAnalyzer/Item/Properties/" + item);
            // The slot choice for coil size 10 offers Mini V Channel among its options.
            Assert.Contains("<option>Mini V Channel</option>", page.Html);
            Assert.Contains("\"success\":true", browser.SubmitForm(page, SiteFixture.Fields("TBCoilSlot", "Dual"), "SaveOpportunityItem").Html);
            // Dual, typed into the page's save form, is what is stored as TBCoilSlot.
            Assert.Equal("Dual", site.Sql("SELECT TBCoilSlot FROM " + pending + ".pSalesItem WHERE SalesItemID = @0", item));
        }

        /// <summary>
        /// Adds an opportunity from the list page's form with the description "&lt;name&gt; study"
        /// and returns its ID. The lookup by name needs the name to be unique among staged
        /// opportunities.
        /// </summary>
        int NewOpportunity(SiteClient browser, string name)
        {
            Submit(browser, browser.Get("ItemAnalyzer/Opportunity/Opportunities"), "AddNewOpportunity", "Name", name, "OpportunityDescription", name + " study", "UsageType", "0");
            return Convert.ToInt32(site.Sql("SELECT OpportunityID FROM " + pending + ".Opportunity WHERE Name = @0", name));
        }

        [Fact]
        public void AnOpportunitysItemsComeFromAWorkbookWithNumbersAndAreMatchedToTheRepository()
        {
            // The opportunity's items come from a workbook whose issue quantity is a number, and
            // the item is then matched to a repository item.
            site.AddEmployee("IA26A", "Ia26pass");
            SiteClient browser = site.LogIn("IA26A", "Ia26pass");
            int id = NewOpportunity(browser, "Opp26A");
            SitePage page = browser.Get("ItemAnalyzer/Opportunity/Properties/" + id);

            // The header, its description row (the number columns left empty), then an item with numbers.
            string[] columns = { "Manufacturer", "Mfr Part Number", "Item Description", "Customer's Item #", "End-User Number", "PS Bin Size  (S, M, W, L)", "TB Coil Size  (2, 3, 4, 6)",
                "TB Coil Slot  (1, 2, 3, 4)", "PL Locker Size  (S, M, L)", "PL Max Locker Capacity", "Default Issue Type  (T, P, L)", "Default Issue Quantity", "Current Weekly Usage" };
            // "2" and "7" are stored as numbers by Workbook, while "N/A" and "T" stay text.
            string[] item = { "Mk26", "P26", "Cutter 26", "C26-1", "", "", "N/A", "N/A", "N/A", "1", "T", "2", "7" };
            // The description row leaves the PL Max and Default Issue Q columns empty, so those
            // columns in the description row hold no text.
            byte[] workbook = Workbook(Tuple.Create("Items", new[] { columns, columns.Select(c => c.StartsWith("PL Max") || c.StartsWith("Default Issue Q") ? "" : "(" + c + ")").ToArray(), item }));
            string upload = Regex.Match(page.Html, "action=\"/([^\"]*FileImport[^\"]*)\"").Groups[1].Value;
            // The upload address is taken from the page's FileImport form and decoded before it is
            // sent.
            Assert.Equal(200, Upload(browser, HttpUtility.HtmlDecode(upload), "ucParseConfigFile", "items.xlsx", workbook).Status);
            int oppItem = Convert.ToInt32(site.Sql("SELECT OpportunityItemID FROM " + pending + ".OpportunityItem WHERE OpportunityID = @0 AND CustomerItemNumber = 'C26-1'", id));
            // The issue quantity, given as the number 2, reads back as "2".
            Assert.Equal("2", site.Sql("SELECT DefaultIssueQty FROM " + pending + ".OpportunityItem WHERE OpportunityItemID = @0", oppItem));

            // The item is not in the repository; one of its maker, part and issue type comes in and is offered for the match.
            site.Sql("INSERT INTO " + pending + ".pSalesItem (ManufacturerName, MfrPartNumber, DefaultIssueType, CustomerItemNumber, ItemDescription, PSBinSize, PLMaxLockerCapacity) " +
                "VALUES ('Mk26', 'P26', 'T', 'R26', 'Repository 26', 'M', 1)");
            // The repository item shares Mk26, P26 and issue type T with the opportunity item. The
            // match grid the page links for that item offers R26.
            SitePage match = browser.Get(Link(browser.Get("ItemAnalyzer/Opportunity/Properties/" + id), "_GridSalesItemMatch/" + oppItem));
            Assert.Contains("<td>R26</td>", match.Html);
            // Its Match button gives the item the repository item's sizing.
            Assert.Contains("\"success\":true", Submit(browser, match, "UpdateOpportunityItem").Html);
            // Submitting the grid's UpdateOpportunityItem form copies the repository item's PS bin
            // size M onto the opportunity item.
            Assert.Equal("M", site.Sql("SELECT PSBinSize FROM " + pending + ".OpportunityItem WHERE OpportunityItemID = @0", oppItem));
        }

        [Fact]
        public void AnOpportunityItemsSizingCriteriaAreAddedDeletedAndMarkedComplete()
        {
            site.AddEmployee("IA26B", "Ia26pass");
            SiteClient browser = site.LogIn("IA26B", "Ia26pass");
            // The item is saved with the same fields the form posts, then the page is fetched
            // again so its sizing links are present.
            int id = NewOpportunity(browser, "Opp26B");
            browser.Get("ItemAnalyzer/Opportunity/Properties/" + id);
            browser.Post("ItemAnalyzer/Opportunity/SaveOpportunityItem?pageId=Opportunity_Properties_" + id, Form("CMModelUpdate", "true", "ModelId", "null", "status", "undefined",
                "CustomerItemNumber", "O26-1", "ItemDescription", "Reamer 26", "currentusage", "10", "DefaultIssueQty", "1", "PSBinSize", "N/A", "TBCoilSize", "N/A", "TBCoilSlot", "N/A",
                "PLLockerSize", "N/A", "PLMaxLockerCapacity", "1"));
            int item = Convert.ToInt32(site.Sql("SELECT OpportunityItemID FROM " + pending + ".OpportunityItem WHERE OpportunityID = @0", id));
            SitePage page = browser.Get("ItemAnalyzer/Opportunity/Properties/" + id);

            // A weigh station bin added and deleted on one visit of its grid.
            SitePage weighStation = Submit(browser, browser.Get(Link(page, "OpportunityItemId=" + item + "&amp;filter=WeighStation")), "AddOpportunityItemDetail", "WSBinSize", "Small", "WSMaxBinCapacity", "4");
            // The link is matched with "&amp;" because Link reads raw HTML. The weigh-station grid
            // the add answers with shows Small and 4.
            Assert.Contains("<td>Small</td><td>4</td>", weighStation.Html);
            // The delete form is taken from the grid the add returned, so both happen on one visit
            // of that grid.
            Assert.DoesNotContain("<td>Small</td>", Submit(browser, weighStation, "DeleteOpportunityItemDetail").Html);
            Assert.Equal(0L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".OpportunityItemDetail WHERE OpportunityItemID = @0", item)));

            // The weigh station's bins needed stay as its rows give them when a ProStock locker row is added.
            Submit(browser, weighStation, "AddOpportunityItemDetail", "WSBinSize", "Medium", "WSMaxBinCapacity", "4");
            // The value is read after the Medium row is added and compared again after a locker
            // row is added.
            object bins = site.Sql("SELECT WSWeeklyBinsNeeded FROM " + pending + ".OpportunityItem WHERE OpportunityItemID = @0", item);
            SitePage locker = browser.Get(Link(page, "OpportunityItemId=" + item + "&amp;filter=ProStockLocker"));
            Submit(browser, locker, "AddOpportunityItemDetail", "PSLockerSize", "S", "PSMaxLockerCapacity", "2");
            // Adding the locker row from its own grid leaves exactly one detail row with locker
            // size S.
            Assert.Equal(1L, Convert.ToInt64(site.Sql("SELECT COUNT(*) FROM " + pending + ".OpportunityItemDetail WHERE OpportunityItemID = @0 AND PSLockerSize = 'S'", item)));
            Assert.Equal(bins, site.Sql("SELECT WSWeeklyBinsNeeded FROM " + pending + ".OpportunityItem WHERE OpportunityItemID = @0", item));

            // Sizing complete, from the grid.
            Assert.Contains("\"success\":true", Submit(browser, locker, "SizingComplete", "sizingComplete", "true").Html);
            // The SizingComplete form of the locker grid sets PSSizingComplete, not the
            // weigh-station flag.
            Assert.True(Convert.ToBoolean(site.Sql("SELECT PSSizingComplete FROM " + pending + ".OpportunityItem WHERE OpportunityItemID = @0", item)));
        }

        [Fact]
        public void OpportunityItemIsMatchedToTheRepositoryItemOfItsManufacturersPartAndTakesItsSizes()
        {
            // The rows are inserted with fixed IDs. The opportunity item points at 2701, the local
            // item with no PS bin size, while 2702 shares its maker, part and issue type and has
            // size M.
            site.Sql("INSERT INTO " + pending + ".Opportunity (OpportunityID, Name, OpportunityDescription, UsageType) VALUES (2701, 'Opp27', 'Match 27', 0);" +
                "INSERT INTO " + pending + ".pSalesItem (SalesItemID, CustomerItemNumber, ItemDescription, ManufacturerName, MfrPartNumber, DefaultIssueType, PSBinSize) VALUES " +
                "(2701, 'M27-L', 'Local 27', 'Acme27', 'P27', 'T', NULL), (2702, 'M27-V', 'Vault 27', 'Acme27', 'P27', 'T', 'M');" +
                "INSERT INTO " + pending + ".OpportunityItem (OpportunityItemID, OpportunityID, SalesItemID, CustomerItemNumber, ItemDescription) VALUES (2703, 2701, 2701, 'M27-L', 'Local 27')");
            site.AddEmployee("IA27", "Ia27pass");
            SiteClient browser = site.LogIn("IA27", "Ia27pass");

            // The match link is the first _GridSalesItemMatch address on the opportunity's page;
            // the opportunity has only the one item.
            Match link = Regex.Match(browser.Get("ItemAnalyzer/Opportunity/Properties/2701").Html, "href=\"/(ItemAnalyzer/Opportunity/_GridSalesItemMatch[^\"]*)\"");
            Assert.True(link.Success);
            SitePage matches = browser.Get(HttpUtility.HtmlDecode(link.Groups[1].Value));
            // The pattern finds the M27-V cell, then the first form after it. It captures that
            // form's action, its SalesId, and its OppItemId, which may be empty because of \d*.
            Match vault = Regex.Match(matches.Html, "<td>M27-V</td>.*?<form action=\"/([^\"]*)\"[^>]*>.*?name=\"SalesId\" value=\"(\\d+)\".*?name=\"OppItemId\" value=\"(\\d*)\"", RegexOptions.Singleline);
            // If the row's form is not found, the page HTML becomes the failure message.
            Assert.True(vault.Success, matches.Html);
            SitePage matched = browser.Post(HttpUtility.HtmlDecode(vault.Groups[1].Value), Form("SalesId", vault.Groups[2].Value, "OppItemId", vault.Groups[3].Value));

            Assert.Contains("\"success\":true", matched.Html);
            // The match writes M onto the repository item 2701 that the opportunity item points
            // at, so that item takes the matched item's sizes.
            Assert.Equal("M", site.Sql("SELECT PSBinSize FROM " + pending + ".pSalesItem WHERE SalesItemID = 2701"));
        }
    }
}
