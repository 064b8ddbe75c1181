/*
 * Tests the service pieces behind dashboard callbacks. These are which requests the handler
 * accepts, how exceptions become JSON responses, and how named runtime connections resolve. They
 * also cover how the data source wizard reads schema, how custom SQL is judged, and which names
 * client events are registered under. RecordingSchemaProvider answers with fixed tables and keeps
 * the connection it was given, so a test can check which connection the configurator resolved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using DevExpress.DashboardWeb;
using DevExpress.DashboardWeb.Native;
using DevExpress.DataAccess.ConnectionParameters;
using DevExpress.DataAccess.Sql;
using DevExpress.Xpo.DB;
using Xunit;

namespace ValviVik.Tests.DevExpressDashboardWeb
{
    /// <summary>A schema provider that lists fixed tables and remembers the connection it was asked about.</summary>
    public class RecordingSchemaProvider : IDBSchemaProviderEx
    {
        /// <summary>
        /// Last connection passed to GetTables; null until the first call.
        /// </summary>
        public SqlDataConnection Connection;
        public DBTable[] GetTables(SqlDataConnection connection, params string[] tableList)
        {
            Connection = connection;
            // An empty list returns both tables. Otherwise names match exactly, so ["ITEM"]
            // returns ITEM alone.
            return new[] { "ITEM", "CRIB" }.Where(t => tableList.Length == 0 || tableList.Contains(t)).Select(t => new DBTable(t)).ToArray();
        }
        public DBTable[] GetViews(SqlDataConnection connection, params string[] viewList) { return new DBTable[0]; }
        public void LoadColumns(SqlDataConnection connection, params DBTable[] tables)
        {
            // Adds one Int32 column named "ID" to every table it is given.
            foreach (DBTable t in tables) t.Columns.Add(new DBColumn("ID", true, "int", 0, DBColumnType.Int32));
        }
    }

    public class DashboardServiceTests
    {
        [Fact]
        public void HandlerTakesOnlyRequestsToDxddAxd()
        {
            var subscriber = new DashboardControlSubscriberBase(null);
            // The file name is matched without regard to case: "dxdd.AXD" is taken while
            // "DXDD.axd.js" is refused, so a longer name that only starts the same way does not
            // count.
            Assert.True(subscriber.RequestRecipient(new HttpRequest("", "http://127.0.0.1/app/dxdd.AXD", "action=x")));
            Assert.False(subscriber.RequestRecipient(new HttpRequest("", "http://127.0.0.1/app/DXDD.axd.js", "")));
        }

        [Fact]
        public void ErrorsAnswerAsJsonWithTheirStatus()
        {
            var writer = new StringWriter();
            var response = new HttpResponseWrapper(new HttpResponse(writer));
            // An HttpException keeps its status code, and its message is sent JSON-escaped. Any
            // other exception, as in the second case, gives 500.
            DashboardExceptionHelper.HandleException(new HttpException(404, "The dashboard \"x\" is not found."), response);
            Assert.Equal(404, response.StatusCode);
            Assert.Equal("application/json", response.ContentType);
            Assert.Equal("{\"Message\":\"The dashboard \\\"x\\\" is not found.\"}", writer.ToString());

            var other = new HttpResponseWrapper(new HttpResponse(new StringWriter()));
            DashboardExceptionHelper.HandleException(new InvalidOperationException("boom"), other);
            Assert.Equal(500, other.StatusCode);
        }

        [Fact]
        public void RuntimeConnectionsAreListedByNameAndUnknownNamesFail()
        {
            var main = new CustomStringConnectionParameters("Server=127.0.0.1");
            var provider = new RuntimeConnectionStringProvider(new Dictionary<string, DataConnectionParametersBase> { { "Main", main } });
            // Each name is described by itself. An unknown name throws KeyNotFoundException
            // instead of returning null.
            Assert.Equal(new Dictionary<string, string> { { "Main", "Main" } }, provider.GetConnectionDescriptions());
            Assert.Same(main, provider.GetDataConnectionParameters("Main"));
            Assert.Throws<KeyNotFoundException>(() => provider.GetDataConnectionParameters("Other"));
        }

        [Fact]
        public void SchemaIsReadForTheConnectionTheConfiguratorResolves()
        {
            var main = new CustomStringConnectionParameters("Server=127.0.0.1;Database=cm");
            var configurator = new DashboardConfigurator();
            configurator.SetConnectionStringsProvider(new RuntimeConnectionStringProvider(new Dictionary<string, DataConnectionParametersBase> { { "Main", main } }));
            var schema = new RecordingSchemaProvider();
            var configured = new List<string>();
            // Records each connection name the configurator asks handlers to configure. The test
            // expects only "Main", asked once.
            configurator.ConfigureDataConnection += (s, e) => configured.Add(e.ConnectionName);

            // The request names the connection and one table. The answer lists ITEM with its ID
            // column and leaves CRIB out.
            string json = new DataSourceWizardAdapter(configurator, schema).GetDBSchema("{\"connectionName\":\"Main\",\"tableName\":\"ITEM\"}");

            Assert.Same(main, schema.Connection.ConnectionParameters);
            Assert.Equal(new[] { "Main" }, configured);
            Assert.Contains("\"name\":\"ITEM\"", json);
            Assert.DoesNotContain("CRIB", json);
            Assert.Contains("\"name\":\"ID\"", json);
            Assert.Throws<ArgumentNullException>(() => new DataSourceWizardAdapter(configurator, null));
        }

        [Fact]
        public void CustomSqlVerdictStartsFromTheWizardsCheckAndHandlersHaveTheLastWord()
        {
            var configurator = new DashboardConfigurator();
            var validator = new DashboardServiceCustomQueryValidator(configurator);
            string message = null;
            // With no handlers, the wizard's own check decides: SELECT passes and DELETE fails.
            Assert.True(validator.Validate(null, "SELECT * FROM ITEM", ref message));
            Assert.False(validator.Validate(null, "DELETE FROM ITEM", ref message));

            var seen = new List<bool>();
            // Handlers see the wizard's verdict in e.Valid and may replace it. The SELECT arrives
            // as true and is set false for PASSWORD; the DELETE arrives as false and is set true.
            // That gives seen = [true, false].
            configurator.ValidateCustomSqlQuery += (s, e) => { seen.Add(e.Valid); e.Valid = !e.CustomSqlQuery.Sql.Contains("PASSWORD"); };
            Assert.False(validator.Validate(null, "SELECT PASSWORD FROM EMPLOYEE", ref message));
            Assert.True(validator.Validate(null, "DELETE FROM ITEM", ref message));
            Assert.Equal(new[] { true, false }, seen);
        }

        [Fact]
        public void ClientEventsAreRegisteredUnderTheNamesTheirHandlersUse()
        {
            var events = new DashboardDesignerClientSideEvents { ItemClick = "onItemClick", CustomDataCallback = "onData" };
            Dictionary<string, string> handlers = events.GetEventHandlers();
            Assert.Equal("onItemClick", handlers["ItemClick"]);
            Assert.Equal("onData", handlers["CustomDataCallback"]);
            // An event left unset is still registered, with an empty handler name, and no name
            // appears twice.
            Assert.Equal("", handlers["ItemBeforeWidgetDisposed"]);
            Assert.Equal(handlers.Count, handlers.Keys.Distinct().Count());
        }
    }
}
