using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CommonServices;
using Model;
using SQLite;
using Stubs;
using Xunit;

namespace Tests.Common
{
    public class OfflineSpeedcamsTests
    {
        [Fact]
        public async Task CamerasAndZonesInsideTheBoxAreRead()
        {
            using var db = new TempSQLiteHelper();
            using (var sql = new SQLiteConnection(db.Path))
            {
                // Values follow the schema's column order. SPEEDCAM is (Id, Latitude, Longitude,
                // Type, Angle, BothWays, SpeedLimit, Osm). DANGER_ZONE is (Id, Type, SpeedLimit,
                // LatitudeMin, LongitudeMin, LatitudeMax, LongitudeMax).
                const string speedcam = "INSERT INTO SPEEDCAM VALUES (?, ?, ?, ?, ?, ?, ?, ?)", dangerZone = "INSERT INTO DANGER_ZONE VALUES (?, ?, ?, ?, ?, ?, ?)";
                sql.Execute(speedcam, 1, 5000000, 1400000, 2, 90, 1, 50, 1);
                sql.Execute(speedcam, 2, 5000000, 1600000, 1, null, 0, 80, 0);   // east of the box
                sql.Execute(speedcam, 3, 4800000, 1400000, 1, null, 0, 80, 0);   // south of the box
                // Zone 4 lies wholly inside the box.
                sql.Execute(dangerZone, 4, 2, 30, 4990000, 1390000, 5010000, 1410000);
                sql.Execute(dangerZone, 5, 2, 30, 4890000, 1390000, 5210000, 1410000); // max corner north of the box
            }
            var provider = new SQLiteOfflineSpeedcamsProvider(new FakeLog(), db);

            // Arguments are latitude from, latitude to, longitude from, longitude to. Cameras 2
            // and 3 fall outside on longitude and latitude respectively.
            var cam = Assert.Single(await provider.GetSpeedcams(4900000, 5100000, 1300000, 1500000));
            var zone = Assert.Single(await provider.GetZones(4900000, 5100000, 1300000, 1500000));

            Assert.Equal(1, cam.SpeedcamId);
            // Stored type 2 reads as RedLightCamera.
            Assert.Equal(SpeedcamTypeEnum.RedLightCamera, cam.Type);
            Assert.Equal((short)90, cam.Angle);
            // BothWays and Osm stored as 1 read as true, and every row from this provider is
            // marked offline.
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
            // With the file gone, IsDatabaseInPlace is false and the provider writes the bundled
            // database. It is 16384 bytes and returns no cameras even for the whole range.
            File.Delete(fresh.Path);
            Assert.Empty(await new SQLiteOfflineSpeedcamsProvider(new FakeLog(), fresh).GetSpeedcams(0, 9000000, 0, 9000000));
            Assert.Equal(16384, new FileInfo(fresh.Path).Length);

            // Without the SPEEDCAM table the query fails. The provider logs exactly one error and
            // returns an empty list instead of throwing.
            using var broken = new TempSQLiteHelper("DROP TABLE SPEEDCAM");
            var log = new FakeLog();
            Assert.Empty(await new SQLiteOfflineSpeedcamsProvider(log, broken).GetSpeedcams(0, 9000000, 0, 9000000));
            Assert.Single(log.Errors);
        }
    }

    /// <summary>
    /// The updater's address and its once-a-day check are static, shared with the app's tests,
    /// whose MainService starts an update on Wi-Fi: these tests run in the same collection.
    /// </summary>
    [Collection("Android host")]
    public class OfflineSpeedcamsUpdaterTests : IDisposable
    {
        /// <summary>
        /// A private static field, reset in the constructor so each test's first UpdateIfNeeded
        /// asks the server.
        /// </summary>
        private static readonly FieldInfo LastCheck = typeof(OfflineSpeedcamsUpdater).GetField("lastUpdateCheck", BindingFlags.NonPublic | BindingFlags.Static);

        private readonly string address = OfflineSpeedcamsUpdater.offlineCamerasAddress;
        private readonly string served = Path.GetTempFileName();
        private readonly SpeedcamDbServer server;
        /// <summary>
        /// The stored ETag starts at this value. The manager test waits until the updater replaces
        /// it.
        /// </summary>
        private readonly FakeSettings settings = new FakeSettings { OfflineSpeedcamsVersionETag = "0x8D2DAC9316D9118" };

        public OfflineSpeedcamsUpdaterTests()
        {
            server = new SpeedcamDbServer(served);
            OfflineSpeedcamsUpdater.offlineCamerasAddress = server.Address;
            LastCheck.SetValue(null, DateTime.MinValue);
        }

        public void Dispose()
        {
            server.Dispose();
            OfflineSpeedcamsUpdater.offlineCamerasAddress = address;
            File.Delete(served);
        }

        private static void NextDay()
        {
            // 1.1 days back clears a one-day interval with room for the time the test itself
            // takes.
            LastCheck.SetValue(null, DateTime.UtcNow.AddDays(-1.1));
        }

        [Fact]
        public async Task OnWifiSpeedcamManagerInstallsTheServedDatabaseAndStoresItsETag()
        {
            using (var database = new TempSQLiteHelper())
            {
                using (var db = new SQLiteConnection(database.Path))
                {
                    db.Execute("INSERT INTO SPEEDCAM VALUES (?, ?, ?, ?, ?, ?, ?, ?)", 1, 5000000, 1400000, 1, null, false, 50, false);
                    db.Execute("INSERT INTO SPEEDCAM VALUES (?, ?, ?, ?, ?, ?, ?, ?)", 2, 5001000, 1401000, 2, 90, true, 80, true);
                }
                // The served file is a complete database with the schema and two cameras. It is
                // copied only after the connection is closed.
                File.Copy(database.Path, served, true);
            }
            using var device = new TempSQLiteHelper();

            var manager = new SpeedcamManager(new FakeLog(), new FakeNetwork { Wifi = true }, new FakeDevice(), settings, device);
            // The update runs in the background after construction. This polls up to 200 × 50 ms =
            // 10 s for the stored ETag to change.
            for (int i = 0; i < 200 && settings.OfflineSpeedcamsVersionETag == "0x8D2DAC9316D9118"; i++)
                await Task.Delay(50);

            Assert.NotEqual("0x8D2DAC9316D9118", settings.OfflineSpeedcamsVersionETag);
            var cams = await manager.GetOfflineSpeedcams(new GeoSquare { LatitudeFrom = 4900000, LatitudeTo = 5100000, LongitudeFrom = 1300000, LongitudeTo = 1500000 });
            // Both cameras exist only in the served file, so finding them shows the manager reads
            // the installed download.
            Assert.Equal(new[] { 1, 2 }, cams.Select(c => c.SpeedcamId).OrderBy(id => id));
        }

        [Fact]
        public async Task TheServerIsAskedOnceADay()
        {
            using var device = new TempSQLiteHelper();
            var updater = new OfflineSpeedcamsUpdater(new FakeLog(), settings, new SQLiteOfflineSpeedcamsProvider(new FakeLog(), device));
            // The served contents need not be a database, because these tests only compare file
            // text.
            File.WriteAllText(served, "database 1");
            await updater.UpdateIfNeeded();
            File.WriteAllText(served, "database 2");

            await updater.UpdateIfNeeded();
            // A second call on the same day downloads nothing, so the device file still holds the
            // first contents.
            Assert.Equal("database 1", File.ReadAllText(device.Path));

            NextDay();
            await updater.UpdateIfNeeded();
            Assert.Equal("database 2", File.ReadAllText(device.Path));
        }

        [Fact]
        public async Task StoredETagBringsNotModifiedAndKeepsTheDatabase()
        {
            using var device = new TempSQLiteHelper();
            var updater = new OfflineSpeedcamsUpdater(new FakeLog(), settings, new SQLiteOfflineSpeedcamsProvider(new FakeLog(), device));
            int updates = 0;
            updater.OnOfflineSpeedcamsDatabaseUpdated += () => updates++;
            File.WriteAllText(served, "database 1");
            await updater.UpdateIfNeeded();
            var etag = settings.OfflineSpeedcamsVersionETag;
            // A fresh download would replace this with "database 1". It survives only if the
            // stored ETag brings a not-modified answer.
            File.WriteAllText(device.Path, "kept");

            NextDay();
            await updater.UpdateIfNeeded();

            // The event fires only for the first download.
            Assert.Equal(1, updates);
            Assert.Equal(etag, settings.OfflineSpeedcamsVersionETag);
            Assert.Equal("kept", File.ReadAllText(device.Path));
        }
    }
}
