using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Locations;
using Android.Provider;
using AndroidServices;
using Model;
using Xunit;

namespace Tests.AndroidServices
{
    [Collection("Android host")]
    public class GeoLocationServiceTests
    {
        private readonly AndroidHost host;

        public GeoLocationServiceTests(AndroidHost host)
        {
            this.host = host;
        }

        private LocationManager Locations
        {
            get { return (LocationManager)host.Context.GetSystemService(Context.LocationService); }
        }

        [Fact]
        public void GpsFixArrivesAsGpsLocationAndLostProviderIsReported()
        {
            var service = new AndroidGeoLocationService(host.Context, null);
            var fixes = new List<GpsLocation>();
            var providers = new List<(bool, string)>();
            service.OnGpsLocationChanged += fixes.Add;
            service.OnGpsProviderChanged += (enabled, provider) => providers.Add((enabled, provider));
            try
            {
                Locations.PushLocation(new Location(LocationManager.GpsProvider) { Latitude = 50.0755, Longitude = 14.4378, Speed = 13.9f, Bearing = 90.4f, Accuracy = 6f, Time = 1700000000000 });
                // This fix sets only the position; its missing accuracy is checked below.
                Locations.PushLocation(new Location(LocationManager.GpsProvider) { Latitude = 50.0756, Longitude = 14.4379 });
                // Only this change is reported; pushing fixes raises no provider event.
                Locations.SetProviderEnabled(LocationManager.GpsProvider, false);

                Assert.Equal(2, fixes.Count);
                // Bearing 90.4 comes back as the short 90, with the fraction dropped.
                Assert.Equal((50.0755, 14.4378, 13.9f, (short)90, 6f, 1700000000000L), (fixes[0].Lat, fixes[0].Lon, fixes[0].Speed, fixes[0].Bearing, fixes[0].Accuracy, fixes[0].Time));
                Assert.True(fixes[0].HasSpeed && fixes[0].HasBearing && fixes[0].HasAccuracy && !fixes[0].HasAltitude);
                // a fix without accuracy counts as the least accurate one
                Assert.Equal(float.MaxValue, fixes[1].Accuracy);
                Assert.Equal(50.0756, service.GetLastKnownLocation().Lat);
                Assert.Equal(new[] { (false, LocationManager.GpsProvider) }, providers);
                Assert.False(service.HasGpsEnabled());
            }
            finally
            {
                Locations.SetProviderEnabled(LocationManager.GpsProvider, true);
                service.DisableLocationUpdates();
            }
        }

        [Fact]
        public void MockGpsReplaysNmeaLogAsFixesInOrder()
        {
            var storage = new AndroidFileStorage("mockgps");
            storage.CreateDirectory("logs");
            // The GGA line and the first RMC line share 12:35:19.00 and make one fix. The void (V)
            // line and the line whose checksum Sentence did not compute give none, so six lines
            // yield three fixes.
            File.WriteAllLines(Path.Combine(storage.RootPath, "logs", "drive.nmea"), new[]
            {
                Sentence("GPGGA,123519.00,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,"),
                Sentence("GPRMC,123519.00,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W"),
                Sentence("GPRMC,123519.20,V,4807.050,N,01131.050,E,022.4,084.4,230394,003.1,W"),
                "$GPRMC,123519.30,A,4807.060,N,01131.060,E,022.4,084.4,230394,003.1,W*00",
                Sentence("GPRMC,123519.40,A,4807.100,N,01131.100,E,030.0,090.0,230394,003.1,W"),
                Sentence("GPRMC,123519.60,A,3351.600,S,15112.600,W,000.0,,230394,003.1,W"),
            });
            var received = new BlockingCollection<GpsLocation>();
            Settings.Secure.PutString(host.Context.ContentResolver, Settings.Secure.MockLocation, "1");
            AndroidGeoLocationService service = null;
            try
            {
                service = new AndroidGeoLocationService(host.Context, storage);
                service.OnGpsLocationChanged += received.Add;
                // With mock location on, the service demonstrates from the stored log.
                Assert.True(service.IsDemonstrating());

                var fixes = Enumerable.Range(0, 3).Select(_ => Next(received)).ToList();

                // Latitude is ddmm.mmm: 48 + 7.038/60 = 48.1173; longitude 01131.000 gives 11 +
                // 31/60 = 11.516667.
                Assert.Equal(48.1173, fixes[0].Lat, 4);
                Assert.Equal(11.516667, fixes[0].Lon, 5);
                // Speed comes in knots: 22.4 × 0.514444 ≈ 11.52 m/s.
                Assert.Equal(22.4f * 0.514444f, fixes[0].Speed, 3);
                // Altitude comes from the GGA sentence with the same time.
                Assert.Equal(545.4, fixes[0].Altitude, 3);
                // The RMC date 230394 is ddmmyy and is joined with 12:35:19 UTC.
                Assert.Equal(new DateTimeOffset(1994, 3, 23, 12, 35, 19, TimeSpan.Zero).ToUnixTimeMilliseconds(), fixes[0].Time);
                Assert.Equal(48.118333, fixes[1].Lat, 5);
                Assert.Equal(84, fixes[0].Bearing);
                Assert.Equal(90, fixes[1].Bearing);
                // S and W make the values negative: -(33 + 51.6/60) = -33.86 and -(151 + 12.6/60)
                // = -151.21.
                Assert.Equal((-33.86, -151.21), (Math.Round(fixes[2].Lat, 2), Math.Round(fixes[2].Lon, 2)));
                // An empty course field gives no bearing.
                Assert.False(fixes[2].HasBearing);
            }
            finally
            {
                Settings.Secure.PutString(host.Context.ContentResolver, Settings.Secure.MockLocation, "0");
                service?.DisableLocationUpdates();
            }
        }

        private static GpsLocation Next(BlockingCollection<GpsLocation> fixes)
        {
            // Fixes arrive asynchronously; each one is waited for up to 10 s.
            Assert.True(fixes.TryTake(out var fix, TimeSpan.FromSeconds(10)), "no fix came");
            return fix;
        }

        private static string Sentence(string body)
        {
            // The NMEA checksum is the XOR of every character between $ and *, written as two
            // uppercase hex digits.
            return "$" + body + "*" + body.Aggregate(0, (sum, c) => sum ^ c).ToString("X2");
        }
    }
}
