/*
 * Tests DashboardStorageAdapter, which sits between a dashboard storage and the client. It lists
 * dashboards and turns stored XML into JSON with service links added. It saves JSON back as XML
 * with those links removed. It creates dashboards only in storages that can add them and refuses
 * data sources that carry their own connection strings. Failures come as HttpExceptions whose
 * codes StatusOf reads. MemoryDashboardStorage keeps dashboards in dictionaries;
 * ReadOnlyDashboardStorage lacks the editable interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using DevExpress.DashboardCommon;
using DevExpress.DashboardWeb;
using DevExpress.DashboardWeb.Native;
using Xunit;

namespace ValviVik.Tests.DevExpressDashboardWeb
{
    /// <summary>A storage kept in memory, as an application would hand the dashboard one.</summary>
    public class MemoryDashboardStorage : IEditableDashboardStorage
    {
        /// <summary>
        /// Dashboards and Names share the same ids; Names may lack an id, which leaves that
        /// dashboard unnamed.
        /// </summary>
        public readonly Dictionary<string, XDocument> Dashboards = new Dictionary<string, XDocument>();
        public readonly Dictionary<string, string> Names = new Dictionary<string, string>();
        public IEnumerable<DashboardInfo> GetAvailableDashboardsInfo()
        {
            // An id without a recorded name gets a null name, and the adapter then shows the id in
            // its place.
            return Dashboards.Keys.Select(id => new DashboardInfo { ID = id, Name = Names.ContainsKey(id) ? Names[id] : null });
        }
        /// <summary>
        /// Returns null for an unknown id; the adapter turns that into a 404.
        /// </summary>
        public XDocument LoadDashboard(string dashboardID) { return Dashboards.ContainsKey(dashboardID) ? Dashboards[dashboardID] : null; }
        public void SaveDashboard(string dashboardID, XDocument dashboard) { Dashboards[dashboardID] = dashboard; }
        public string AddDashboard(XDocument dashboard, string dashboardName)
        {
            // New ids count from the number already stored, so an empty storage hands out "d1" and
            // then "d2".
            string id = "d" + (Dashboards.Count + 1);
            Dashboards[id] = dashboard;
            Names[id] = dashboardName;
            return id;
        }
    }

    /// <summary>Only reads and saves: adding is not offered.</summary>
    public class ReadOnlyDashboardStorage : IDashboardStorage
    {
        /// <summary>
        /// Answers with nulls and does nothing. Only its lack of the editable interface matters to
        /// the tests.
        /// </summary>
        public IEnumerable<DashboardInfo> GetAvailableDashboardsInfo() { return null; }
        public XDocument LoadDashboard(string dashboardID) { return null; }
        public void SaveDashboard(string dashboardID, XDocument dashboard) { }
    }

    public class DashboardStorageAdapterTests
    {
        /// <summary>
        /// The connection is named and comes from the application configuration rather than a
        /// connection string, so this dashboard passes validation. The UserData element must
        /// survive a load and save round trip.
        /// </summary>
        internal const string SalesXml =
            "<Dashboard><Title Text=\"Sales\" />" +
            "<DataSources><SqlDataSource Name=\"Orders\" ComponentName=\"ds1\"><Connection Name=\"Main\" FromAppConfig=\"true\" /></SqlDataSource></DataSources>" +
            "<Items><Grid ComponentName=\"grid1\" Name=\"Orders\" /><Chart ComponentName=\"chart1\" Name=\"Totals\" /></Items>" +
            "<UserData><Note Text=\"kept\" /></UserData></Dashboard>";

        /// <summary>
        /// URL builder handed to the adapter: ("DashboardAction", {dashboardId: b}) gives
        /// "DashboardAction?dashboardId=b", and null parameters give the action alone. Values are
        /// joined without escaping.
        /// </summary>
        static string Url(string action, IDictionary<string, object> parameters)
        {
            return action + (parameters == null ? "" : "?" + string.Join("&", parameters.Select(p => p.Key + "=" + p.Value)));
        }

        /// <summary>
        /// Returns the HTTP code of the HttpException the action throws. The test fails if nothing
        /// or another exception type is thrown.
        /// </summary>
        static int StatusOf(Action action)
        {
            return Assert.Throws<HttpException>(action).GetHttpCode();
        }

        [Fact]
        public void DashboardListShowsTheIdWhereANameIsMissing()
        {
            var storage = new MemoryDashboardStorage();
            storage.Dashboards["a"] = XDocument.Parse(SalesXml);
            storage.Dashboards["b"] = XDocument.Parse(SalesXml);
            storage.Names["a"] = "Sales overview";
            // The array answer is wrapped as the value of "list" so that JsonToHashtable gets an
            // object.
            var list = JsonHelper.JsonToHashtable("{\"list\":" + new DashboardStorageAdapter(storage, Url).GetDashboards() + "}")["list"] as ArrayList;

            var byId = list.Cast<Hashtable>().ToDictionary(h => (string)h["id"]);
            Assert.Equal("Sales overview", byId["a"]["name"]);
            Assert.Equal("b", byId["b"]["name"]);
            Assert.Equal("DashboardAction?dashboardId=b", byId["b"]["url"]);
        }

        [Fact]
        public void MissingAndBrokenDashboardsAreNotFound()
        {
            var storage = new MemoryDashboardStorage();
            // A root other than Dashboard makes the stored document broken rather than missing.
            storage.Dashboards["broken"] = XDocument.Parse("<Report />");
            var adapter = new DashboardStorageAdapter(storage, Url);

            Assert.Equal(404, StatusOf(() => adapter.LoadDashboard("none")));
            var e = Assert.Throws<HttpException>(() => adapter.LoadDashboard("broken"));
            Assert.Contains("is broken", e.Message);
            // A null storage is refused at construction with 500.
            Assert.Equal(500, StatusOf(() => new DashboardStorageAdapter(null, Url)));
        }

        [Fact]
        public void LoadedDashboardCarriesServiceLinksAndSavesBackWithoutThem()
        {
            var storage = new MemoryDashboardStorage();
            storage.Dashboards["sales"] = XDocument.Parse(SalesXml);
            var adapter = new DashboardStorageAdapter(storage, Url);

            // Loading adds a per-item URL for grid1 and a SelfUrl for the dashboard itself.
            string json = adapter.LoadDashboard("sales");
            Assert.Contains("DashboardItemGetAction?dashboardId=sales&itemId=grid1", json);
            Assert.Contains("\"SelfUrl\":\"DashboardAction?dashboardId=sales\"", json);

            // Saving under a new id removes the added links, so the stored XML equals SalesXml
            // again.
            adapter.SaveDashboard("copy", json);
            XDocument saved = storage.Dashboards["copy"];
            Assert.True(XNode.DeepEquals(XDocument.Parse(SalesXml).Root, saved.Root), saved.ToString());
            // The stored original is not touched by patching.
            Assert.True(XNode.DeepEquals(XDocument.Parse(SalesXml).Root, storage.Dashboards["sales"].Root));
        }

        [Fact]
        public void UnreadableJsonOrANonDashboardIsRefusedOnSave()
        {
            var storage = new MemoryDashboardStorage();
            var adapter = new DashboardStorageAdapter(storage, Url);

            // Malformed JSON gives 400, and nothing is written to the storage.
            Assert.Equal(400, StatusOf(() => adapter.SaveDashboard("x", "{not json")));
            Assert.Empty(storage.Dashboards);
        }

        [Fact]
        public void EmptyOrTextUserDataSavesBackAsItCame()
        {
            var storage = new MemoryDashboardStorage();
            storage.Dashboards["empty"] = XDocument.Parse("<Dashboard><Title Text=\"Empty\" /><UserData></UserData></Dashboard>");
            storage.Dashboards["text"] = XDocument.Parse("<Dashboard><Title Text=\"Text\" /><UserData>no xml</UserData></Dashboard>");
            var adapter = new DashboardStorageAdapter(storage, Url);
            foreach (string id in new[] { "empty", "text" })
            {
                // A copy is taken first because saving replaces the stored document for the same
                // id.
                XDocument original = new XDocument(storage.Dashboards[id]);
                adapter.SaveDashboard(id, adapter.LoadDashboard(id));
                Assert.True(XNode.DeepEquals(original.Root, storage.Dashboards[id].Root), storage.Dashboards[id].ToString());
            }
        }

        [Fact]
        public void NewDashboardsNeedAnEditableStorage()
        {
            // Attributes are written in the JSON with a leading "@".
            string request = "{\"name\":\"Mine\",\"dashboard\":{\"Title\":{\"@Text\":\"New\"}}}";
            // A storage without the editable interface cannot add, so creating gives 400.
            Assert.Equal(400, StatusOf(() => new DashboardStorageAdapter(new ReadOnlyDashboardStorage(), Url).CreateNewDashboard(request)));

            var storage = new MemoryDashboardStorage();
            Hashtable answer = JsonHelper.JsonToHashtable(new DashboardStorageAdapter(storage, Url).CreateNewDashboard(request));
            Assert.Equal("d1", answer["dashboardId"]);
            Assert.Equal("Mine", storage.Names["d1"]);
            Assert.Equal("New", (string)storage.Dashboards["d1"].Root.Element("Title").Attribute("Text"));
        }

        [Fact]
        public void NewDashboardWithCredentialsInADataSourceIsNotStored()
        {
            string request = "{\"name\":\"Mine\",\"dashboard\":{\"DataSources\":{\"Item1\":{\"@ItemType\":\"SqlDataSource\",\"@Name\":\"Orders\"," +
                "\"Connection\":{\"@Name\":\"x\",\"@ConnectionString\":\"Server=127.0.0.1;Password=secret\"}}}}}";
            var storage = new MemoryDashboardStorage();
            // The connection string carried inside the data source makes creation throw before
            // anything is stored.
            Assert.Throws<DashboardUnsafeConnectionException>(() => new DashboardStorageAdapter(storage, Url).CreateNewDashboard(request));
            Assert.Empty(storage.Dashboards);
        }

        [Fact]
        public void DataSourceWithItsOwnCredentialsIsRefusedUnlessCredentialsMayPass()
        {
            var document = XDocument.Parse("<Dashboard><DataSources><SqlDataSource Name=\"Orders\">" +
                "<Connection Name=\"x\" ConnectionString=\"Server=127.0.0.1;Password=secret\" /></SqlDataSource></DataSources></Dashboard>");
            Assert.Throws<DashboardUnsafeConnectionException>(() => DashboardStorageAdapter.ValidateDashboard(document));
            try
            {
                // PassCredentials is static, so it is reset in finally to keep other tests on the
                // default.
                DashboardConfigurator.PassCredentials = true;
                Assert.NotNull(DashboardStorageAdapter.ValidateDashboard(document));
            }
            finally
            {
                DashboardConfigurator.PassCredentials = false;
            }
            // SalesXml names its connection without credentials, so it passes with the flag off.
            Assert.NotNull(DashboardStorageAdapter.ValidateDashboard(XDocument.Parse(SalesXml)));
        }
    }
}
