using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CommonServices;
using Model;
using Tests.Support;
using Xunit;

namespace Tests.Common
{
    public class OfflineSpeedcamsTests
    {
        [Fact]
        public async Task CamerasAndZonesInsideTheBoxAreRead()
        {
            using var db = new TempSQLiteHelper(
                "INSERT INTO SPEEDCAM VALUES (1, 5000000, 1400000, 2, 90, 1, 50, 1)",
                "INSERT INTO SPEEDCAM VALUES (2, 5000000, 1600000, 1, NULL, 0, 80, 0)",   // east of the box
                "INSERT INTO SPEEDCAM VALUES (3, 4800000, 1400000, 1, NULL, 0, 80, 0)",   // south of the box
                "INSERT INTO DANGER_ZONE VALUES (4, 2, 30, 4990000, 1390000, 5010000, 1410000)",
                "INSERT INTO DANGER_ZONE VALUES (5, 2, 30, 4890000, 1390000, 5210000, 1410000)"); // max corner north of the box
            var provider = new SQLiteOfflineSpeedcamsProvider(new FakeLog(), db);

            var cam = Assert.Single(await provider.GetSpeedcams(4900000, 5100000, 1300000, 1500000));
            var zone = Assert.Single(await provider.GetZones(4900000, 5100000, 1300000, 1500000));

            Assert.Equal(1, cam.SpeedcamId);
            Assert.Equal(SpeedcamTypeEnum.RedLightCamera, cam.Type);
            Assert.Equal((short)90, cam.Angle);
            Assert.True(cam.BothWays && cam.Osm && cam.IsOffline);
            Assert.Equal(50f, cam.SpeedLimit);
            Assert.Equal(4, zone.Id);
            Assert.Equal(4990000, zone.LatitudeMin);
            Assert.True(zone.IsOffline);
            // Both bounds are inclusive.
            Assert.Single(await provider.GetSpeedcams(5000000, 5000000, 1400000, 1400000));
        }

        [Fact]
        public async Task BundledDatabaseIsCopiedOnFirstUseAndBrokenOneGivesNothing()
        {
            using var fresh = new TempSQLiteHelper();
            File.Delete(fresh.Path);
            Assert.Empty(await new SQLiteOfflineSpeedcamsProvider(new FakeLog(), fresh).GetSpeedcams(0, 9000000, 0, 9000000));
            Assert.Equal(16384, new FileInfo(fresh.Path).Length);

            using var broken = new TempSQLiteHelper("DROP TABLE SPEEDCAM");
            var log = new FakeLog();
            Assert.Empty(await new SQLiteOfflineSpeedcamsProvider(log, broken).GetSpeedcams(0, 9000000, 0, 9000000));
            Assert.Single(log.Errors);
        }
    }

    public class OfflineSpeedcamsUpdaterTests
    {
        /// <summary>Sends what is asked of the updater's hard-coded address to the local server instead.</summary>
        private class ToServer : DelegatingHandler
        {
            private readonly string baseAddress;
            public Uri Asked;
            public ToServer(string baseAddress) : base(new HttpClientHandler()) { this.baseAddress = baseAddress; }
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
            {
                Asked = request.RequestUri;
                request.RequestUri = new Uri(new Uri(baseAddress), request.RequestUri.PathAndQuery);
                return base.SendAsync(request, token);
            }
        }

        private static readonly FieldInfo LastCheck = typeof(OfflineSpeedcamsUpdater).GetField("lastUpdateCheck", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// The download address is written into the code and its client is private: no setting points it
        /// elsewhere, so the client is given a handler that sends to the server.
        /// </summary>
        private static OfflineSpeedcamsUpdater Updater(FakeServer server, FakeSettings settings, SQLiteOfflineSpeedcamsProvider provider, out ToServer handler)
        {
            var updater = new OfflineSpeedcamsUpdater(new FakeLog(), settings, provider);
            handler = new ToServer(server.BaseAddress);
            typeof(OfflineSpeedcamsUpdater).GetField("httpClient", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(updater, new HttpClient(handler));
            LastCheck.SetValue(null, DateTime.MinValue);
            return updater;
        }

        [Fact]
        public async Task UpdateSendsETagAndNotModifiedKeepsDatabase()
        {
            using var server = new FakeServer(r => (304, ""));
            using var db = new TempSQLiteHelper("INSERT INTO SPEEDCAM VALUES (1, 5000000, 1400000, 2, 90, 1, 50, 1)");
            var before = File.ReadAllBytes(db.Path);
            var settings = new FakeSettings { OfflineSpeedcamsVersionETag = "0x8D2DAC9316D9118" };
            var provider = new SQLiteOfflineSpeedcamsProvider(new FakeLog(), db);
            var updater = Updater(server, settings, provider, out var handler);
            bool updated = false;
            updater.OnOfflineSpeedcamsDatabaseUpdated += () => updated = true;

            await updater.UpdateIfNeeded();
            await updater.UpdateIfNeeded();   // at most once a day

            Assert.Equal("https://api.roadwatch.example/offlinecams/cameras.db", handler.Asked.ToString());
            var request = Assert.Single(server.Requests);
            Assert.Equal("GET", request.Method);
            Assert.Equal("\"0x8D2DAC9316D9118\"", request.Headers["If-None-Match"]);
            Assert.False(updated);
            Assert.Equal("0x8D2DAC9316D9118", settings.OfflineSpeedcamsVersionETag);
            Assert.Equal(before, File.ReadAllBytes(db.Path));
            Assert.Single(await provider.GetSpeedcams(4900000, 5100000, 1300000, 1500000));
        }

        [Fact]
        public async Task NewDatabaseReplacesFileAndItsETagIsSentNextDay()
        {
            using var server = new FakeServer(r => (200, "new database"));
            server.ResponseHeaders["ETag"] = "\"v2\"";
            using var db = new TempSQLiteHelper();
            var settings = new FakeSettings { OfflineSpeedcamsVersionETag = "v1" };
            var updater = Updater(server, settings, new SQLiteOfflineSpeedcamsProvider(new FakeLog(), db), out _);
            bool updated = false;
            updater.OnOfflineSpeedcamsDatabaseUpdated += () => updated = true;

            await updater.UpdateIfNeeded();
            Assert.True(updated);
            Assert.Equal("new database", File.ReadAllText(db.Path));
            Assert.Equal("v2", settings.OfflineSpeedcamsVersionETag);

            LastCheck.SetValue(null, DateTime.UtcNow.AddDays(-1.1));
            await updater.UpdateIfNeeded();
            Assert.Equal(2, server.Requests.Count);
            Assert.Contains("\"v2\"", server.Requests[1].Headers["If-None-Match"]);
        }
    }
}
