/*
 * Runs the speedcam API client and service against a local fake HTTP server. The tests check each
 * request's method, path, form fields and SHA-1 signature, and how answers, error codes and
 * offline states become results. Each test points the static API base address at the fake server
 * and restores it afterwards, through WithApi or an inline try/finally. Recorded request bodies
 * are parsed back as form data: the JSON field is compared with the input, and the hash field is
 * recomputed. The last test drives the warning manager's offline rating queue through network
 * return events.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using CommonServices;
using Model;
using Newtonsoft.Json.Linq;
using Tests.Support;
using Xunit;

namespace Tests.Common
{
    /// <summary>The API's base address is static: the tests that point it at a server stay in this class, which runs one test at a time.</summary>
    public class SpeedcamApiTests
    {
        /// <summary>
        /// Returns the lowercase hex SHA-1 of the text's UTF-8 bytes, which is the form the hash
        /// field is compared against; each test hashes the sent JSON text with a fixed suffix
        /// appended.
        /// </summary>
        private static string Sha1(string text)
        {
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        /// <summary>Runs the code with the API pointed at the server, then restores the address.</summary>
        private static async Task<T> WithApi<T>(FakeServer server, Func<Task<T>> run)
        {
            // The previous address is saved so the finally block can put it back even when run
            // throws, so later tests do not reach a disposed server.
            var saved = SpeedcamsApiHttpClient.apiBaseAddress;
            SpeedcamsApiHttpClient.apiBaseAddress = server.BaseAddress;
            try { return await run(); }
            finally { SpeedcamsApiHttpClient.apiBaseAddress = saved; }
        }

        /// <summary>
        /// Canned success answer with result 0, one camera with TimeToLive 10 and one zone with
        /// TimeToLive 5; the search test expects these to become expirations 10 and 5 minutes
        /// ahead.
        /// </summary>
        private const string SearchAnswer = "{\"result\":0,\"data\":{\"Latitude\":5008745,\"Longitude\":1442067,\"Radius\":5000," +
            "\"Speedcams\":[{\"SpeedcamId\":7,\"Type\":1,\"Latitude\":5008800,\"Longitude\":1442100,\"SpeedLimit\":50,\"TimeToLive\":10}]," +
            "\"Zones\":[{\"Id\":3,\"Type\":2,\"LatitudeMin\":5008000,\"LongitudeMin\":1441000,\"LatitudeMax\":5009000,\"LongitudeMax\":1443000,\"TimeToLive\":5}]}}";

        [Fact]
        public async Task CamerasAroundPositionAreSearchedWithSignedQuery()
        {
            using var server = new FakeServer(r => (200, SearchAnswer));
            var query = new SpeedcamsQuery { Latitude = 5008745, Longitude = 1442067, Radius = 5000, Premium = 1 };

            var result = await WithApi(server, () =>
                new SpeedcamService(new FakeNetwork(), new FakeLog(), "dev-1", "TestAgent/1.0").GetSpeedcamsAndZonesAsync(query));

            // Exactly one request is expected, a POST to a path that ends in the device id given
            // to the service.
            var request = Assert.Single(server.Requests);
            Assert.Equal("POST", request.Method);
            Assert.Equal("/speedcam/search/dev-1", request.Path);
            Assert.Contains("TestAgent/1.0", request.Headers["User-Agent"]);
            var form = HttpUtility.ParseQueryString(request.Body);
            var json = JObject.Parse(form["json"]);
            Assert.Equal("dev-1", (string)json["DeviceId"]);
            Assert.Equal(5008745, (int)json["Latitude"]);
            Assert.Equal(5000, (int)json["Radius"]);
            Assert.Equal(1, (int)json["Premium"]);
            // The hash is recomputed from the exact form text of json, not from a reserialized
            // object, so it holds only if the signed text and the sent text are identical.
            Assert.Equal(Sha1(form["json"] + "qwgn03nb3jgb85"), form["hash"]);

            var cam = Assert.Single(result.Speedcams);
            Assert.Equal(7, cam.SpeedcamId);
            Assert.Equal(SpeedcamTypeEnum.SpeedCamera, cam.Type);
            Assert.Equal(50f, cam.SpeedLimit);
            // Expiration is checked within a window: TimeToLive 10 must give a UTC time between 9
            // and 10 minutes ahead, which allows for time passed since the answer was read.
            Assert.InRange(cam.Expiration.Value, DateTime.UtcNow.AddMinutes(9), DateTime.UtcNow.AddMinutes(10));
            var zone = Assert.Single(result.Zones);
            Assert.Equal(3, zone.Id);
            Assert.Equal(DangerZoneType.ZoneSpeedCamera, zone.Type);
            Assert.Equal(5009000, zone.LatitudeMax);
            Assert.InRange(zone.Expiration.Value, DateTime.UtcNow.AddMinutes(4), DateTime.UtcNow.AddMinutes(5));
            // A successful search is expected to stamp the query with its download time.
            Assert.NotNull(query.LastDownloaded);
        }

        [Fact]
        public async Task FailedSearchGivesNoCameras()
        {
            // Result 100 makes the service return null and log an error that names ServiceError.
            using var refusing = new FakeServer(r => (200, "{\"result\":100}"));
            var log = new FakeLog();
            Assert.Null(await WithApi(refusing, () =>
                new SpeedcamService(new FakeNetwork(), log, "dev-1", "a").GetSpeedcamsAndZonesAsync(new SpeedcamsQuery())));
            Assert.Contains(log.Errors, e => e.StartsWith("Server returned Error ServiceError"));

            using var broken = new FakeServer(r => (500, ""));
            Assert.Null(await WithApi(broken, () =>
                new SpeedcamService(new FakeNetwork(), new FakeLog(), "dev-1", "a").GetSpeedcamsAndZonesAsync(new SpeedcamsQuery())));
            // An HTTP 500 also yields null, and the single recorded request shows the call is not
            // repeated.
            Assert.Single(broken.Requests);

            using var unused = new FakeServer(r => (200, SearchAnswer));
            Assert.Null(await WithApi(unused, () =>
                new SpeedcamService(new FakeNetwork { Internet = false }, new FakeLog(), "dev-1", "a").GetSpeedcamsAndZonesAsync(new SpeedcamsQuery())));
            // With no internet the service returns null and never contacts the server.
            Assert.Empty(unused.Requests);
        }

        [Fact]
        public async Task ReportIsSignedAndServerResultCodeReturned()
        {
            using var server = new FakeServer(r => (200, "{\"result\":500}"));
            var report = new SpeedcamAppReport { Type = 9, DeviceId = "dev-1", Latitude = 5008745, Longitude = 1442067, Accuracy = 8, Angle = 90, Country = "CZE" };

            var code = await WithApi(server, () => new SpeedcamsApiHttpClient("TestAgent/1.0").ReportSpeedcamAsync(report));

            // Result 500 comes back as SpeedcamIsAlreadyReported, so the report call returns the
            // server's code rather than a yes/no.
            Assert.Equal(ResultCode.SpeedcamIsAlreadyReported, code);
            var request = Assert.Single(server.Requests);
            Assert.Equal("/speedcam/report/dev-1", request.Path);
            var form = HttpUtility.ParseQueryString(request.Body);
            var json = JObject.Parse(form["report"]);
            Assert.Equal(9, (int)json["Type"]);
            Assert.Equal(1442067, (int)json["Longitude"]);
            Assert.Equal(90, (int)json["Angle"]);
            Assert.Equal("CZE", (string)json["Country"]);
            // Speed was never set, yet the serialized report still carries it as JSON null.
            Assert.Equal(JTokenType.Null, json["Speed"].Type);
            Assert.Equal(Sha1(form["report"] + "bgd5Frh36n53sgf"), form["hash"]);
        }

        [Fact]
        public async Task RatingIsSignedAndOkMeansAccepted()
        {
            int status = 0;
            // The lambda reads status when each request arrives, so changing it between calls
            // changes the answer.
            using var server = new FakeServer(r => (200, "{\"result\":" + status + "}"));
            var rate = new SpeedcamAppRate { Action = 2, Speedcam = new Model.SpeedcamApp { SpeedcamId = 7 } };
            // The client is built while the address points at the fake server; the later calls run
            // after WithApi has restored the address, and the test still expects them to reach the
            // fake server.
            var client = await WithApi(server, () => Task.FromResult(new SpeedcamsApiHttpClient("TestAgent/1.0")));

            Assert.True(await client.RateSpeedcamAsync("dev-1", rate));
            status = 300;
            Assert.False(await client.RateSpeedcamAsync("dev-1", rate));

            var request = server.Requests.First();
            Assert.Equal("/speedcam/rate/dev-1", request.Path);
            var form = HttpUtility.ParseQueryString(request.Body);
            // The rating is sent as a compact JSON object holding only the camera id and the
            // action.
            Assert.Equal("{\"SpeedcamId\":7,\"Action\":2}", form["rates"]);
            Assert.Equal(Sha1(form["rates"] + "r93n108b3jgb85"), form["hash"]);
        }

        [Fact]
        public void OfflineRatingStaysQueuedWhenItsSendFailsAndGoesWithTheNextNetwork()
        {
            int calls = 0;
            // The first request gets a 500 and every later one gets result 0.
            using var server = new FakeServer(r => ++calls == 1 ? (500, "") : (200, "{\"result\":0}"));
            var network = new FakeNetwork { Internet = false };
            var geo = new FakeGeo();
            // The manager starts offline, so the rating cannot be sent yet and has to be kept.
            var manager = new SpeedcamWarningManager(null, null, new FakeLog(), geo, geo, network, new FakeDevice(), new FakeSettings());
            manager.SpeedcamRate(new SpeedcamAppRate { Action = 1, Speedcam = new Model.SpeedcamApp { SpeedcamId = 7 } });
            var saved = SpeedcamsApiHttpClient.apiBaseAddress;
            SpeedcamsApiHttpClient.apiBaseAddress = server.BaseAddress;
            try
            {
                // The network's handler is async void: an exception that leaves it fails this test.
                network.Return();
                // SpinUntil waits up to 10 seconds because the send starts asynchronously from the
                // network event.
                Assert.True(SpinWait.SpinUntil(() => server.Requests.Count == 1, 10000));
                network.Return();
                // The second request shows that the rating whose first send failed stayed queued
                // and went out on the next return.
                Assert.True(SpinWait.SpinUntil(() => server.Requests.Count == 2, 10000));
            }
            finally { SpeedcamsApiHttpClient.apiBaseAddress = saved; }
        }
    }
}
