/*
 * Tests the web dashboard control by driving its page steps by hand. TestDashboard exposes
 * loading, callback handling and the client's initial options. Each test sets up a control, calls
 * Load, and then sends callbacks shaped like client requests, checking the answers as JSON text.
 * Dashboards come from the XML in DashboardStorageAdapterTests, either opened directly or served
 * from a MemoryDashboardStorage. Event handlers show what the control answers itself before asking
 * its storage or configurator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.DashboardCommon;
using DevExpress.DashboardWeb;
using DevExpress.DashboardWeb.Native;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.Web.Internal;
using Xunit;

namespace ValviVik.Tests.DevExpressDashboardWeb
{
    /// <summary>Opens the page-life-cycle steps of the control to the tests.</summary>
    public class TestDashboard : ASPxDashboard
    {
        /// <summary>
        /// Runs the control's load step. Tests call it before any callback, and settings conflicts
        /// surface here.
        /// </summary>
        public void Load() { OnLoad(EventArgs.Empty); }
        public string Callback(string action, string method, string data)
        {
            // The action string may carry its own query, so "DashboardAction&dashboardId=x" yields
            // the url "/DXDD.axd?action=DashboardAction&dashboardId=x".
            RaiseCallbackEvent(HtmlConvertor.ToJSON(new Hashtable { { "url", "/DXDD.axd?action=" + action }, { "method", method }, { "data", data } }));
            return (string)GetCallbackResult();
        }
        public object InitOption(string name)
        {
            // Scans the option names in order and returns the first match's value, or null when
            // the control does not send that option.
            var options = (IJSONCustomObject)this;
            for (int i = 0; i < options.PropertiesCount; i++)
                if (options.GetPropertyName(i) == name) return options.GetPropertyValue(i);
            return null;
        }
    }

    public class ASPxDashboardTests
    {
        [Fact]
        public void TwoDashboardSourcesConflict()
        {
            // A temporary file gives DashboardXmlPath a real path to read.
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, DashboardStorageAdapterTests.SalesXml);
                var dashboard = new TestDashboard { DashboardXmlPath = path };
                // Setting both an XML path and an opened dashboard is the conflict, and it is
                // reported at load, not when the properties are set.
                dashboard.OpenDashboard(DashboardStorageAdapterTests.SalesXml);
                var e = Assert.Throws<Exception>(() => dashboard.Load());
                Assert.Contains("Dashboard loading settings conflict", e.Message);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void OpenedDashboardIsTheOnlyOneAndIsServedToTheClient()
        {
            // The id set here is replaced: after loading, the control reports "DashboardID" and
            // turns off creating and opening dashboards.
            var dashboard = new TestDashboard { DashboardId = "other" };
            dashboard.OpenDashboard(DashboardStorageAdapterTests.SalesXml);
            dashboard.Load();

            Assert.Equal("DashboardID", dashboard.DashboardId);
            Assert.False(dashboard.AllowCreateNewDashboard);
            Assert.False(dashboard.AllowOpenDashboard);
            // The list holds the opened dashboard's id, and fetching that id returns XML
            // containing grid1.
            Assert.Contains("\"id\":\"DashboardID\"", dashboard.Callback("GetDashboardsAction", "GET", ""));
            Assert.Contains("grid1", dashboard.Callback("DashboardAction&dashboardId=DashboardID", "GET", ""));
        }

        [Fact]
        public void StorageEventsAnswerBeforeTheStorage()
        {
            var storage = new MemoryDashboardStorage();
            var dashboard = new TestDashboard();
            dashboard.SetDashboardStorage(storage);
            object loadingSender = null;
            // The handler supplies XML for "fromEvent", so the empty storage never has to answer
            // that id.
            dashboard.DashboardLoading += (s, e) =>
            {
                loadingSender = s;
                if (e.DashboardId == "fromEvent") e.DashboardXml = DashboardStorageAdapterTests.SalesXml;
            };
            var savedByEvent = new List<string>();
            dashboard.DashboardSaving += (s, e) =>
            {
                if (e.DashboardId.StartsWith("event")) { savedByEvent.Add(e.DashboardId); e.Handled = true; }
            };
            dashboard.Load();

            string json = dashboard.Callback("DashboardAction&dashboardId=fromEvent", "GET", "");
            Assert.Same(dashboard, loadingSender);
            Assert.Contains("chart1", json);

            // The same JSON is posted under two ids. The saving handler takes "eventOwned", so
            // only "stored" reaches the storage.
            dashboard.Callback("DashboardAction&dashboardId=eventOwned", "POST", json);
            dashboard.Callback("DashboardAction&dashboardId=stored", "POST", json);
            Assert.Equal(new[] { "eventOwned" }, savedByEvent);
            Assert.Equal(new[] { "stored" }, storage.Dashboards.Keys.ToArray());
        }

        [Fact]
        public void ConfiguratorEventsReachTheControlsHandlers()
        {
            var dashboard = new TestDashboard();
            dashboard.SetDashboardStorage(new MemoryDashboardStorage());
            object sender = null;
            dashboard.CustomPalette += (s, e) =>
            {
                sender = s;
                // Colours come back as ARGB integers written as strings, which is why the expected
                // values go through ToArgb.
                e.Palette = new DashboardPalette(new[] { Color.FromArgb(147, 24, 25), Color.Black });
            };
            dashboard.Load();

            // The answer is wrapped as the value of "p" so that JsonToXml gets an object with one
            // root element.
            XElement palette = JsonHelper.JsonToXml("{\"p\":" + dashboard.Callback("GetDashboardPaletteAction", "POST", "{\"dashboardId\":\"x\"}") + "}").Element("p");
            Assert.Same(dashboard, sender);
            Assert.Equal(new[] { Color.FromArgb(147, 24, 25).ToArgb().ToString(), Color.Black.ToArgb().ToString() },
                palette.Elements("Color").Select(c => c.Value).ToArray());

            // After Dispose the callback still answers, but the control's handler is no longer
            // reached, so sender stays null.
            dashboard.Dispose();
            sender = null;
            dashboard.Callback("GetDashboardPaletteAction", "POST", "{\"dashboardId\":\"x\"}");
            Assert.Null(sender);
        }

        [Fact]
        public void ConfiguratorModeServesNoCallbacks()
        {
            // In configurator mode, callbacks throw and isCallbackMode is not sent, while a
            // default control sends true.
            var dashboard = new TestDashboard { UseDashboardConfigurator = true };
            dashboard.Load();
            Assert.Throws<InvalidOperationException>(() => dashboard.Callback("GetDashboardsAction", "GET", ""));
            Assert.Null(dashboard.InitOption("isCallbackMode"));
            Assert.Equal(true, new TestDashboard().InitOption("isCallbackMode"));
        }

        [Fact]
        public void ClientConnectionListTellsOlapFromSql()
        {
            var dashboard = new TestDashboard();
            dashboard.SetConnectionStringsProvider(new RuntimeConnectionStringProvider(new Dictionary<string, DataConnectionParametersBase> {
                { "Cube", new OlapConnectionParameters("Provider=msolap") },
                { "Main", new CustomStringConnectionParameters("Server=127.0.0.1") } }));

            // Each connection is listed with its kind, Olap or Sql by parameter type; a control
            // without a provider sends an empty array.
            string json = HtmlConvertor.ToJSON(dashboard.InitOption("connectionStrings"));
            Assert.Contains("\"ConnectionName\":\"Cube\",\"DisplayName\":\"Cube\",\"Kind\":\"Olap\"", json);
            Assert.Contains("\"ConnectionName\":\"Main\",\"DisplayName\":\"Main\",\"Kind\":\"Sql\"", json);
            Assert.Equal("[]", HtmlConvertor.ToJSON(new TestDashboard().InitOption("connectionStrings")));
        }
    }
}
