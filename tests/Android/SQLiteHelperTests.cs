using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Locations;
using AndroidServices;
using CommonServices;
using SQLite;
using Xunit;

namespace Tests.AndroidServices
{
    [Collection("Android host")]
    public class SQLiteHelperTests
    {
        private readonly AndroidHost host;

        public SQLiteHelperTests(AndroidHost host)
        {
            this.host = host;
        }

        [Fact]
        public void TripFromGpsFixesIsStoredInTheTriplogDatabaseAndReadBack()
        {
            var locations = (LocationManager)host.Context.GetSystemService(Context.LocationService);
            var geo = new AndroidGeoLocationService(host.Context, null);
            var helper = new AndroidTriplogSQLiteHelper();
            try
            {
                var triplog = new TriplogService(new AndroidLoggingService(host.Context), geo, helper);
                var start = DateTimeOffset.UtcNow.AddMinutes(-1).ToUnixTimeMilliseconds();
                for (int i = 0; i < 3; i++)
                    locations.PushLocation(new Location(LocationManager.GpsProvider) { Latitude = 50.0 + i * 0.001, Longitude = 14.4, Speed = 15f, Time = start + i * 1000 });
                var id = triplog.CurrentLogID;
                triplog.CloseCurrentLog();

                Assert.True(helper.IsDatabaseInPlace());
                Assert.StartsWith(host.Home, helper.GetConnection().DatabasePath);
                var trip = new TriplogService(new AndroidLoggingService(host.Context), geo, new AndroidTriplogSQLiteHelper()).GetTriplog(id);
                Assert.Equal(222.4, trip.Distance, 0);
                Assert.Equal(15f, trip.MaxSpeed);
                Assert.Equal(new[] { 50.0, 50.001, 50.002 }, triplog.GetLogPoints(id).Select(p => Math.Round(p.Location.Lat, 3)));
            }
            finally
            {
                geo.DisableLocationUpdates();
            }
        }

        [Fact]
        public void SpeedcamsDatabaseIsSavedThenOpenedReadOnly()
        {
            var source = Path.Combine(host.Home, "download.db");
            using (var db = new SQLiteConnection(source))
            {
                db.Execute("CREATE TABLE cams (id INTEGER, speed INTEGER)");
                db.Execute("INSERT INTO cams VALUES (1, 50), (2, 90)");
            }
            var helper = new AndroidSpeedcamsSQLiteHelper();
            Assert.False(helper.IsDatabaseInPlace());

            using (var stream = new MemoryStream(File.ReadAllBytes(source)) { Position = 5 })
                helper.SaveDatabase(stream);

            Assert.True(helper.IsDatabaseInPlace());
            var connection = helper.GetConnection();
            Assert.Same(connection, new AndroidSpeedcamsSQLiteHelper().GetConnection());
            Assert.Equal(140, connection.ExecuteScalar<int>("SELECT SUM(speed) FROM cams"));
            Assert.Throws<SQLiteException>(() => connection.Execute("DELETE FROM cams"));
        }
    }
}
