/*
 * Drives the SOAP proxies reached through MobileViewServiceLocator against the server that the
 * StandInSite fixture runs on a local port. It checks each locator query, the monitoring and
 * permission services, asynchronous calls, certificate handling and error propagation. xUnit
 * creates one StandInSite for the whole class and passes it to each test's constructor, so every
 * test shares its port, credentials, data and reference time T0. Ids reduces a query result to
 * asset ids in the order the server returned them, so that order is part of each assertion.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Threading;
using System.Web.Services.Protocols;
using SelviRio.MobiView4.Api.Common;
using SelviRio.MobiView4.Api.Service.Locator;
using Xunit;

namespace ValviVik.Tests.SelviRio
{
    /// <summary>The 015 client's jobs, through MobileViewServiceLocator and its proxies, against the stand-in server.</summary>
    public class LocatorClientTests : IClassFixture<StandInSite>
    {
        readonly StandInSite site;
        readonly LocatorAPIService locator;

        public LocatorClientTests(StandInSite site)
        {
            this.site = site;
            // xUnit builds the class anew for each test, so this proxy is fetched per test while
            // site is shared.
            locator = site.Locator.GetLocatorAPIService();
        }

        static long[] Ids(LocatorQueryResultDTO result)
        {
            return result.locations.Select(l => l.asset.id).ToArray();
        }

        [Fact]
        public void LocatorConnectsOnlyWithValidSettings()
        {
            Assert.True(site.Locator.CheckConnectivity());
            // The service URL is composed from the fixture's host and port plus a fixed path.
            Assert.Equal("http://127.0.0.1:" + site.Port + "/asset-manager-web/services/LocatorAPIService", locator.Url);
            // Port 70000 exceeds the TCP maximum of 65535, so InitService is expected to report
            // failure rather than throw.
            MobileViewServiceLocator badPort = new MobileViewServiceLocator("127.0.0.1", 70000, StandInSite.User, StandInSite.Password, false);
            Assert.False(badPort.InitService(new SystemAPIService()));
        }

        [Fact]
        public void LocatesOneOrSeveralAssetsNow()
        {
            LocationDTO wrench = locator.findAssetCurrentLocation(1);
            Assert.Equal(10, wrench.map.id);
            Assert.Equal(2, wrench.map.area.id);
            Assert.Equal(1, wrench.map.area.parent.id);
            Assert.Equal(5, wrench.point.x);
            Assert.Equal(new long[] { 100 }, wrench.zones.Select(z => z.id));
            Assert.Equal("GW-A", wrench.gateway.name);
            Assert.Equal("T-501", wrench.tagDTO.serialNumber);
            // The timestamp is normalized to UTC before it is compared with T0 plus two hours.
            Assert.Equal(site.T0.AddHours(2), wrench.dateCreated.ToUniversalTime());

            // The spare drill has never been seen.
            Assert.Equal(new long[] { 1, 4 }, locator.findAssetsCurrentLocation(new long[] { 1, 4, 5 }).Select(l => l.asset.id));
        }

        [Fact]
        public void LocatesAssetsByAreaAndMapAPageAtATime()
        {
            Assert.Equal(new long[] { 1, 2, 3 }, Ids(locator.findAssetsCurrentLocationByArea(1, null)));
            Assert.Equal(new long[] { 4 }, Ids(locator.findAssetsCurrentLocationByArea(4, null)));
            Assert.Equal(new long[] { 4 }, Ids(locator.findAssetsCurrentLocationByMap(20, null)));

            // Page numbers start at 1. Page 2 of size 2 over the three assets in area 1 holds only
            // the third, and totalPages rounds 3/2 up to 2.
            LocatorQueryResultDTO second = locator.findAssetsCurrentLocationByArea(1, new QueryDTO { pageNumber = 2, pageSize = 2 });
            Assert.Equal(new long[] { 3 }, Ids(second));
            Assert.Equal(3, second.page.totalElements);
            Assert.Equal(2, second.page.totalPages);
        }

        [Fact]
        public void LocatesAssetsInAZone()
        {
            // Zone 100 holds only the wrench, matching the zones list from the single-asset query.
            Assert.Equal(new long[] { 1 }, Ids(locator.findAssetsCurrentLocationByZone(100, null)));
            // The caliper lies within the bench's bounds but outside its triangle.
            Assert.Equal(new long[] { 2 }, Ids(locator.findAssetsCurrentLocationByZone(101, null)));
        }

        [Fact]
        public void LocatesAssetsByCriteria()
        {
            Assert.Equal(new long[] { 2 }, Ids(locator.findAssetsCurrentLocationByCriteria(new AssetCriteriaDTO { name = "DRILL" }, null)));
            Assert.Equal(new long[] { 4 }, Ids(locator.findAssetsCurrentLocationByCriteria(
                new AssetCriteriaDTO { departmentId = 2, activityStatus = ActivityStatusDTO.ACTIVE }, null)));

            LocatorQueryResultDTO found = locator.findAssetsCurrentLocationBySearchCriteria(
                new AssetSearchCriteriaDTO { departmentIds = new long[] { 1 }, zoneIds = new long[] { 100, 101 } },
                new AssetEntitiesLayout { tags = true }, null);
            Assert.Equal(new long[] { 1, 2 }, Ids(found));
            // The layout asks only for tags, so the asset comes back with its tag but without its
            // department.
            Assert.Null(found.locations[0].asset.department);
            Assert.Equal(501, found.locations[0].asset.tags.Single().id);

            // Saved search 7: in Hall A, "or" in the name or description.
            Assert.Equal(new long[] { 1, 2 }, Ids(locator.findAssetsCurrentLocationBySavedSearch(7, null, null)));
        }

        [Fact]
        public void LocatesAssetsNearAPointNearestFirst()
        {
            PointDTO point = new PointDTO { x = 20, y = 2 };
            // Drill 2 away, caliper exactly 10 away; the wrench (15.3) and the jack (other map) are not.
            Assert.Equal(new long[] { 2, 3 }, Ids(locator.findAssetsNearPoint(10, point, 10, null, null)));
            // The distance check is inclusive: at radius 10 the caliper, exactly 10 away, is kept,
            // and at 9 it drops out.
            Assert.Equal(new long[] { 2 }, Ids(locator.findAssetsNearPoint(10, point, 9, null, null)));
            // Saved search 7 keeps drill and wrench; the second page of one holds the farther.
            Assert.Equal(new long[] { 1 }, Ids(locator.findAssetsNearPointBySavedSearch(10, point, 20, 7,
                null, new QueryDTO { pageNumber = 2, pageSize = 1 })));
        }

        [Fact]
        public void LocatesAssetsNearAnotherAsset()
        {
            // Results leave out the reference asset and come back nearest first: radius 10 reaches
            // only asset 3, and radius 20 adds asset 1.
            Assert.Equal(new long[] { 3 }, Ids(locator.findAssetsNearAsset(2, 10, null, null)));
            Assert.Equal(new long[] { 3, 1 }, Ids(locator.findAssetsNearAsset(2, 20, null, null)));
            Assert.Equal(new long[] { 1 }, Ids(locator.findAssetsNearAssetByCriteria(2, 20,
                new AssetSearchCriteriaDTO { text = "wrench" }, null, null)));
        }

        [Fact]
        public void ReadsLocationAndZoneHistory()
        {
            LocationDTO[] trail = locator.findAssetsHistoryLocation(null, null, 1);
            // With both bounds null the whole trail comes back oldest first, ending at the current
            // fix, x 5 on map 10.
            Assert.Equal(new long[] { 20, 10, 10, 10 }, trail.Select(l => l.map.id));
            Assert.Equal(new double[] { 1, 22, 15, 5 }, trail.Select(l => l.point.x));

            // The window from T0+20 to T0+90 minutes keeps only the two middle fixes.
            LocationDTO[] window = locator.findAssetsHistoryLocation(site.T0.AddMinutes(20), site.T0.AddMinutes(90), 1);
            Assert.Equal(new double[] { 22, 15 }, window.Select(l => l.point.x));

            Assert.Equal(new long[] { 101, 100 }, locator.findAssetsHistoryZone(null, null, 1).Select(z => z.id));
            // A start of T0+45 minutes drops zone 101, which was entered earlier, and leaves only
            // zone 100.
            Assert.Equal(new long[] { 100 }, locator.findAssetsHistoryZone(site.T0.AddMinutes(45), null, 1).Select(z => z.id));
        }

        [Fact]
        public void MonitorsTheAssetManagerAndItsGateways()
        {
            MonitoringAPIService monitoring = site.Locator.MonitoringAPIService;
            ProcessStatisticsDTO reads = monitoring.findAssetManagerStatistics().Single();
            // The four counters are total, success, failed and ignored, and 6+1+1 adds up to the
            // total of 8.
            Assert.Equal(new long?[] { 8, 6, 1, 1 }, new[] { reads.totalNumber, reads.numberOfSuccess, reads.numberOfFailed, reads.numberOfIgnored });

            GatewayInfoDTO[] gateways = monitoring.findAllGateways();
            Assert.Equal(new long[] { 1, 2 }, gateways.Select(g => g.gateway.id));
            Assert.Equal(new bool?[] { true, false }, gateways.Select(g => g.engineConnected));
            // The two gateways' totals, 6 and 2, add up to the asset manager's 8 reads.
            Assert.Equal(new long?[] { 6, 2 }, gateways.Select(g => g.processStatistics.Single().totalNumber));

            Assert.True(monitoring.findAllAssetManagers().Single().active);
        }

        [Fact]
        public void ListsPermissions()
        {
            PermissionDTO[] permissions = site.Locator.PermissionAPIService.finadAllPermissions();
            Assert.Equal(new[] { "ROLE_ADMIN", "ROLE_LOCATE" }, permissions.Select(p => p.authority));
        }

        [Fact]
        public void AsyncCallRaisesItsCompletedEvent()
        {
            findAssetsNearPointCompletedEventArgs near = null;
            findAssetCurrentLocationCompletedEventArgs missing = null;
            // Wait returns true only after two signals, one from each completed handler.
            CountdownEvent done = new CountdownEvent(2);
            locator.findAssetsNearPointCompleted += (sender, e) => { near = e; done.Signal(); };
            locator.findAssetCurrentLocationCompleted += (sender, e) => { missing = e; done.Signal(); };

            // The last argument is user state, which comes back unchanged as UserState on the
            // event arguments.
            locator.findAssetsNearPointAsync(10, new PointDTO { x = 20, y = 2 }, 10, null, null, "mine");
            locator.findAssetCurrentLocationAsync(999);
            // The 30-second bound stops a lost callback from hanging the test.
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));

            Assert.Equal("mine", near.UserState);
            Assert.Equal(new long[] { 2, 3 }, Ids(near.Result));
            // A failed asynchronous call does not throw. Its SoapException sits in Error, and
            // reading Result then throws TargetInvocationException.
            Assert.IsType<SoapException>(missing.Error);
            Assert.Throws<TargetInvocationException>(() => missing.Result);
        }

        [Fact]
        public void IgnoredCertificateNameErrorsCoverOnlyTheLocatorsHost()
        {
            // The locator's services are set up for 127.0.0.1; the check is the process's, for every HTTPS connection.
            RemoteCertificateValidationCallback check = ServicePointManager.ServerCertificateValidationCallback;
            try
            {
                // The callback was captured before the flag was set, and it still honours the flag
                // when called, so it reads the setting at call time.
                MobileViewServiceLocator.IgnoreSslCertificateErrors = true;
                Assert.True(check(WebRequest.Create("https://127.0.0.1:" + site.Port + "/"), null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
                // The same name mismatch on any other host is still rejected.
                Assert.False(check(WebRequest.Create("https://www.example.com/"), null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
            }
            finally
            {
                // Resetting in finally keeps this process-wide setting from leaking into other
                // tests.
                MobileViewServiceLocator.IgnoreSslCertificateErrors = false;
            }
        }

        [Fact]
        public void ServerRefusalsReachTheCaller()
        {
            // Refusals on the server side surface as SoapException and carry the server's message
            // text.
            SoapException unknown = Assert.Throws<SoapException>(() => locator.findAssetCurrentLocation(999));
            Assert.Contains("No asset with id 999", unknown.Message);
            Assert.Contains("has no location", Assert.Throws<SoapException>(() => locator.findAssetsNearAsset(5, 10, null, null)).Message);

            // A wrong password is refused at the HTTP level with 401, so it arrives as
            // WebException rather than SoapException.
            MobileViewServiceLocator intruder = new MobileViewServiceLocator("127.0.0.1", site.Port, StandInSite.User, "wrong", false);
            WebException refused = Assert.Throws<WebException>(() => intruder.LocatorAPIService.findAssetCurrentLocation(1));
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
        }
    }
}
