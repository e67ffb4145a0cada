/*
 * Fake versions of the app's services (logging, network, location and geocoding, device info, user
 * settings and the native SQLite helper) let tests run without a device. Tests change
 * FakeNetwork's public fields to control what it reports, and read FakeLog's Errors to check what
 * was logged. TempSQLiteHelper creates a temp database with the two camera tables, then runs any
 * extra statements given to it. It tracks every connection it hands out and closes them all on
 * Dispose, before deleting the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Contracts;
using Model;
using SQLite;

namespace Tests.Common
{
    internal class FakeLog : ILoggingService
    {
        public readonly List<string> Errors = new List<string>();
        public void Debug(string text) { }
        public void Info(string text) { }
        public void Warn(string text) { }
        /// <summary>
        /// Stores message and exception text joined by a space; a null exception leaves a trailing
        /// space. The lock keeps appends from several threads from racing on the list.
        /// </summary>
        public void Error(string text, Exception exception = null) { lock (Errors) Errors.Add(text + " " + exception); }
    }

    internal class FakeNetwork : INetworkService
    {
        /// <summary>
        /// Internet starts true and Wifi false; setting them changes what the Has methods return
        /// but raises no event.
        /// </summary>
        public bool Internet = true, Wifi;
        public event NetworkStateHandler OnNetworkStateChanged;
        public bool HasInternetAccess() { return Internet; }
        public bool HasWifiAccess() { return Wifi; }
        /// <summary>
        /// Turns internet back on and raises OnNetworkStateChanged with true, false and Wifi, so
        /// subscribers get the same call as on a real change.
        /// </summary>
        public void Return() { Internet = true; OnNetworkStateChanged?.Invoke(true, false, NetworkTypeEnum.Wifi); }
    }

    internal class FakeGeo : IGeoLocationService, IGeocoderService
    {
        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event GpsStatusChangedDelegate OnGpsStatusChanged;
        public event GpsProviderChangedDelegate OnGpsProviderChanged;
        public event GpsReverseGeocodeLocationDelegate OnGpsLocationReverseGeocodeCompleted;
        /// <summary>
        /// Reports no last known location, GPS as enabled and no demo mode; none of the events are
        /// raised here.
        /// </summary>
        public GpsLocation GetLastKnownLocation() { return null; }
        public bool HasGpsEnabled() { return true; }
        public bool IsDemonstrating() { return false; }
        public void GetAddressInfoForLocation(int locationId, double latitude, double longitude) { }
        /// <summary>
        /// Completes at once with "CZE", whatever the coordinates.
        /// </summary>
        public System.Threading.Tasks.Task<string> GetCountryCodeForLocation(double latitude, double longitude) { return System.Threading.Tasks.Task.FromResult("CZE"); }
    }

    internal class FakeDevice : IDeviceInfoService
    {
        public string DeviceID { get { return "dev-1"; } }
        public string AppVersion { get { return "2.0"; } }
        public string DeviceUserAgent { get { return "TestAgent/1.0"; } }
        public string OsFamily { get { return "Android"; } }
        public string OsVersion { get { return "14"; } }
        public OSType OSType { get { return OSType.aOS; } }
    }

    internal class FakeSettings : IUserSettingsManager
    {
        public string Language { get; set; }
        public UnitSystem UnitSystem { get; set; }
        public bool SoundsEnabled { get; set; }
        public bool WarningsEnabled { get; set; }
        public SpeedAlertState SpeedAlertState { get; set; }
        public int SpeedAlertValue { get; set; }
        public int SpeedLimitValue { get; set; }
        public int SpeedLimitPercent { get; set; }
        public SpeedcamsMode SpeedcamsMode { get; set; }
        /// <summary>
        /// Only AppRatingCheck (true) and PersonalSpeedcamsData (empty) start with set values; the
        /// rest hold their type defaults.
        /// </summary>
        public bool AppRatingCheck { get; set; } = true;
        public string AppRatingVersion { get; set; }
        public DateTime AppRatingCheckLaunchTime { get; set; }
        public bool AppRatingSpeedCamera { get; set; }
        public bool AppRatingSpeedAlert { get; set; }
        public int AppRatingReportCount { get; set; }
        public double AppRatingTripDistance { get; set; }
        public string PersonalSpeedcamsData { get; set; } = "";
        public string VisitedPromos { get; set; }
        public string GeometrySyncData { get; set; }
        public string OfflineSpeedcamsVersionETag { get; set; }
    }

    /// <summary>The offline camera database in a temp file, made with the provider's schema.</summary>
    internal class TempSQLiteHelper : INativeSQLiteHelper, IDisposable
    {
        /// <summary>
        /// Each instance gets its own file name, so helpers never share a database.
        /// </summary>
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".db");
        private readonly List<SQLiteConnection> opened = new List<SQLiteConnection>();

        /// <summary>The schema, then the statements (without values) that change it.</summary>
        public TempSQLiteHelper(params string[] statements)
        {
            using (var db = new SQLiteConnection(Path))
            {
                db.Execute("CREATE TABLE SPEEDCAM (Id INTEGER PRIMARY KEY, Latitude INTEGER NOT NULL, Longitude INTEGER NOT NULL, Type INTEGER NOT NULL, Angle INTEGER, BothWays INTEGER NOT NULL, SpeedLimit INTEGER NOT NULL, Osm INTEGER NOT NULL)");
                db.Execute("CREATE TABLE DANGER_ZONE (Id INTEGER PRIMARY KEY, Type INTEGER NOT NULL, SpeedLimit INTEGER NOT NULL, LatitudeMin INTEGER NOT NULL, LongitudeMin INTEGER NOT NULL, LatitudeMax INTEGER NOT NULL, LongitudeMax INTEGER NOT NULL)");
                // Runs in order once both tables exist, so the statements can insert rows into
                // them or alter them.
                foreach (var sql in statements) db.Execute(sql);
            }
        }

        /// <summary>
        /// True from construction on, since the constructor creates the file.
        /// </summary>
        public bool IsDatabaseInPlace() { return File.Exists(Path); }

        public void SaveDatabase(Stream stream)
        {
            // File.Create replaces the existing database, and the copy starts at the stream's
            // current position.
            using (var file = File.Create(Path)) stream.CopyTo(file);
        }

        public SQLiteConnection GetConnection()
        {
            var c = new SQLiteConnection(Path);
            // Recorded so Dispose can close it; callers need not close it themselves.
            opened.Add(c);
            return c;
        }

        public void Dispose()
        {
            // Connections are closed before the file is deleted.
            foreach (var c in opened) c.Close();
            File.Delete(Path);
        }
    }
}
