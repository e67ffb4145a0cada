using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Annotation;
using Android.App;
using Android.Content;
using Android.Gms.Ads.Identifier;
using Android.Gms.Common;
using Android.Locations;
using Android.OS;
using Android.Util;
using AndroidServices;
using Contracts;
using EventHub;
using Model;
using Utils;
using Utils.Cryptography;

namespace SpeedcamApp.AndroidComponents
{
    [Service(Label = "Speed Cameras Service")]
    public class AndroidFloatingCarDataService : Service
    {
        private const String FcdServerUrl = "https://fcd.example/spd";
        private const int FcdRequestTimeout = 5000;
        private const int FcdTimeCorrectionInterval = 60000;

        private const long LocationUpdateTime = 1000;
        private const long AccurateFcdIntervalTime = 8000;
        private const long AccurateFcdIntervalDistance = 10;
        private const long BadFcdIntervalDistance = 10;
        private const float AccurateFcdRequiredAccuracy = 20;
        private const double KilometerInMeters = 1000;

        private EventHubClient _eventHubClient;
        private static readonly object _lastTagsLock = new object();
        private static readonly object _lastFcdEntitiesLock = new object();
        private AndroidClockService _clockService;
        private AndroidGeocoderService _geocoderService;
        private AndroidNetworkService _networkService;
        private LocationManager _locationManager;
        private PendingIntent _locationPendingIntent;
        private Handler _handlerTag;
        private Action _runnableTag;
        private Handler _handlerTimeCorrection;
        private Action _runnableTimeCorrection;
        private DateTime _lastLoadedCyradexTime;
        private long _lastLocalElapsedRealtimeTime;
        private string _osFamily;
        private string _osVersion;
        private string _appVersion;
        private string _deviceSpecialId;
        private string _deviceName;
        private string _advertisingId;
        private string _sessionGuid;
        private NetworkTypeEnum _networkType;
        private ComputedLocationData _lastLocation;
        private ComputedLocationData _previousLocation;
        private long _badFcdsNumber;
        private long _accurateFcdsNumber;
        private long _lastFcdLocalElapsedRealtimeTime;
        private string _lastCountryCode;
        private ComputedLocationData _lastGeocodedLocation;
        private List<FcdEntity> _lastFcdEntities;

        public override void OnCreate()
        {
            base.OnCreate();

            // Without opt-in the service stops at once. Because it returns here, every field stays
            // null, which is why OnDestroy and the helpers check for null.
            var settingsManager = new UserSettingsManager(this);
            if (!settingsManager.HelpImproveTraffic)
            {
                StopSelf();
                return;
            }

            _eventHubClient = new EventHubClient(new FcdEventHubClientSettings());
            _clockService = new AndroidClockService();
            _geocoderService = new AndroidGeocoderService(this);
            _networkService = new AndroidNetworkService(this);
            _networkService.RegisterBroadcastReceiver();
            _networkService.OnNetworkStateChanged += NetworkState;
            var settings = new GoogleAnalyticsDeviceInfoPublisherAndroid(this);
            _deviceSpecialId = settings.DeviceSpecialID;
            if (!String.IsNullOrEmpty(_deviceSpecialId))
            {
                // Only an MD5 hash of the device id is sent, never the raw value. An empty id
                // stays as it is.
                _deviceSpecialId = MD5.GetHashString(_deviceSpecialId);
            }
            _lastLoadedCyradexTime = DateTime.MinValue;
            _lastLocalElapsedRealtimeTime = 0;
            _appVersion = settings.AppVersion;
            _osFamily = settings.OsFamily;
            _osVersion = settings.OsVersion;
            _deviceName = settings.DeviceName;
            new RetreiveIdentifierTask(this).Execute();
            // The session id is renewed in SendFcdsTask after 20 minutes without a successful
            // send.
            _sessionGuid = GenerateID();
            _networkType = NetworkTypeEnum.NotDefined;
            _lastLocation = null;
            _previousLocation = null;
            _lastFcdLocalElapsedRealtimeTime = 0;
            _badFcdsNumber = 0;
            _accurateFcdsNumber = 0;
            _lastCountryCode = null;
            _lastGeocodedLocation = null;
            _lastFcdEntities = new List<FcdEntity>();
            _locationManager = GetSystemService(Context.LocationService) as LocationManager;
            // Location updates are delivered through this PendingIntent back to the service
            // itself. OnStartCommand then reads the fix from the "location" extra.
            _locationPendingIntent = PendingIntent.GetService(ApplicationContext, 0, new Intent(this, typeof(AndroidFloatingCarDataService)), PendingIntentFlags.CancelCurrent);
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            if (intent?.Extras?.Get("location") is Location location)
            {
                SaveLocation(location);
            }

            // Sticky lets the system restart the service after it is killed. A restart may deliver
            // a null intent, which the null-conditional chain handles.
            return StartCommandResult.Sticky;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnDestroy()
        {
            if (_networkService != null)
            {
                _networkService.OnNetworkStateChanged -= NetworkState;
                _networkService.UnregisterBroadcastReceiver();
                _networkService = null;
            }

            RemoveLocationUpdates();
            StopTagHandlerLoop();
            StopTimeCorrectionHandlerLoop();
            _eventHubClient?.Dispose();

            base.OnDestroy();
        }

        private void StartLocationUpdates()
        {
            _locationManager?.RequestLocationUpdates(LocationManager.GpsProvider, LocationUpdateTime, 0, _locationPendingIntent);
        }

        private void RemoveLocationUpdates()
        {
            _locationManager?.RemoveUpdates(_locationPendingIntent);
        }

        private async Task StartFcdSender()
        {
            if (_eventHubClient != null)
            {
                await _eventHubClient.ConnectAsync(30000);
            }
        }

        private async Task DestroyFcdSender()
        {
            if (_eventHubClient != null)
            {
                await _eventHubClient.CloseAsync();
            }
        }

        [TargetApi(Value = 18)]
        private static bool IsMock(Location location)
        {
            return Build.VERSION.SdkInt >= BuildVersionCodes.JellyBeanMr2 && location.IsFromMockProvider;
        }

        private void SaveLocation(Location location)
        {
            // Only real GPS fixes within 20 m accuracy are kept. Mock, network and accuracy-less
            // fixes are ignored and do not affect either counter.
            if (IsMock(location) || !location.HasAccuracy || (location.Accuracy > AccurateFcdRequiredAccuracy) || location.Provider == null || !location.Provider.Equals(LocationManager.GpsProvider))
            {
                return;
            }

            // Elapsed realtime is used for intervals because it keeps running in sleep and is not
            // changed by wall-clock adjustments. UtcNow is kept separately as the local date.
            long timestampMillis = _clockService.ElapsedRealtime;
            DateTime date = DateTime.UtcNow;
            lock (_lastTagsLock)
            {
                // A fix counts as accurate when it follows the previous stored fix within
                // AccurateFcdIntervalTime (8 s) of elapsed realtime. The first fix, or the first
                // after the stored fixes were cleared, also counts as accurate. Each outcome
                // resets the other counter.
                if (_lastLocation == null || _lastLocation.TimestampMillis == 0 || timestampMillis - _lastLocation.TimestampMillis < AccurateFcdIntervalTime)
                {
                    _accurateFcdsNumber++;
                    _badFcdsNumber = 0;
                }
                else
                {
                    _accurateFcdsNumber = 0;
                    _badFcdsNumber++;
                }

                if (_lastLocation != null)
                {
                    _previousLocation = _lastLocation;
                }
                _lastLocation = new ComputedLocationData(location, timestampMillis, date, _networkType);
            }

            // The equality test fires only once per run of accurate fixes. The tenth consecutive
            // accurate fix starts the loops, and later fixes leave the counter above the
            // threshold, so the loops are not started again.
            if (_accurateFcdsNumber == AccurateFcdIntervalDistance)
            {
                new CorrectCyradexTimeTask(this).Execute();
                StartTagHandlerLoop();
                StartTimeCorrectionHandlerLoop();
            }

            // After ten consecutive late fixes the loops stop and the unsent records are dropped.
            // Stopping the tag loop also clears both stored fixes, so the next fix starts a fresh
            // accurate run.
            if (_badFcdsNumber == BadFcdIntervalDistance)
            {
                StopTagHandlerLoop();
                StopTimeCorrectionHandlerLoop();
                lock (_lastFcdEntitiesLock)
                {
                    _lastFcdEntities.Clear();
                }
            }
        }

        private void NetworkState(Boolean isConnected, Boolean isConnectionChanged, NetworkTypeEnum networkType)
        {
            _networkType = networkType;
            // Location updates run only while there is internet access. Losing access stops
            // everything and discards the queued records, so nothing is buffered for a later
            // connection.
            if (_networkService.HasInternetAccess())
            {
                // This blocks the calling thread until the connection attempt finishes, which can
                // take up to 30 s.
                StartFcdSender().Wait();
                StartLocationUpdates();
            }
            else
            {
                RemoveLocationUpdates();
                StopTagHandlerLoop();
                StopTimeCorrectionHandlerLoop();
                DestroyFcdSender().Wait();
                lock (_lastFcdEntitiesLock)
                {
                    _lastFcdEntities.Clear();
                }
            }
        }

        private void StartTagHandlerLoop()
        {
            if (_handlerTag == null)
            {
                _handlerTag = new Handler();
                // The first run is delayed by LocationUpdateTime, and each run re-posts itself.
                // The null check keeps a second start from creating a parallel loop.
                _handlerTag.PostDelayed(_runnableTag = () => ComputeAndSaveFcd(), LocationUpdateTime);
            }
        }

        private void StopTagHandlerLoop()
        {
            if (_handlerTag != null)
            {
                if (_runnableTag != null)
                {
                    // Removing every callback on this handler cancels the pending re-post, so the
                    // loop ends.
                    _handlerTag.RemoveCallbacksAndMessages(null);
                }

                _handlerTag = null;
                lock (_lastTagsLock)
                {
                    _previousLocation = null;
                    _lastLocation = null;
                }
            }
        }

        private void StartTimeCorrectionHandlerLoop()
        {
            if (_handlerTimeCorrection == null)
            {
                _handlerTimeCorrection = new Handler();
                _handlerTimeCorrection.PostDelayed(_runnableTimeCorrection = () => CorrectCyradexTime(), FcdTimeCorrectionInterval);
            }
        }

        private void StopTimeCorrectionHandlerLoop()
        {
            if (_handlerTimeCorrection != null)
            {
                if (_runnableTimeCorrection != null)
                {
                    _handlerTimeCorrection.RemoveCallbacksAndMessages(null);
                }

                _handlerTimeCorrection = null;
            }
        }

        private static string GenerateID()
        {
            return Guid.NewGuid().ToString().Replace("-", "");
        }

        private void ComputeAndSaveFcd()
        {
            new ComputeAndSaveFcdTask(this).Execute(new object());
            // The loop re-posts every second no matter whether the task produced a record.
            _handlerTag.PostDelayed(_runnableTag, LocationUpdateTime);
        }

        private void CorrectCyradexTime()
        {
            new SendFcdsTask(this).Execute(new object());
            // Despite its name, this loop sends the queued records every 60 s. The server time
            // itself is fetched only when an accurate run begins.
            _handlerTimeCorrection.PostDelayed(_runnableTimeCorrection, FcdTimeCorrectionInterval);
        }

        private class ComputedLocationData
        {
            public Location Location { get; private set; }
            public long TimestampMillis { get; private set; }
            public DateTime Date { get; private set; }
            public NetworkTypeEnum NetworkType { get; private set; }
            public double ComputedSpeed { get; set; }
            public double ComputedBearing { get; set; }

            public ComputedLocationData(Location location, long timestampMillis, DateTime date, NetworkTypeEnum networkType)
            {
                Location = location;
                TimestampMillis = timestampMillis;
                Date = date;
                NetworkType = networkType;
            }

            public ComputedLocationData(ComputedLocationData src)
            {
                // The location is copied, so the record built from it does not share the platform
                // object that the tag loop keeps replacing.
                Location = new Location(src.Location);
                TimestampMillis = src.TimestampMillis;
                Date = src.Date;
                NetworkType = src.NetworkType;
            }
        }

        /// <summary>
        /// Fetches the advertising id off the main thread and stores it when done. Records sent
        /// before this finishes carry no advertising id.
        /// </summary>
        private class RetreiveIdentifierTask : AsyncTask<object, object, string>
        {
            private AndroidFloatingCarDataService _serviceHandler;

            public RetreiveIdentifierTask(AndroidFloatingCarDataService handler)
            {
                _serviceHandler = handler;
            }

            protected override string RunInBackground(params object[] @params)
            {
                var adId = string.Empty;

                try
                {
                    adId = AdvertisingIdClient.GetAdvertisingIdInfo(_serviceHandler).Id;
                }
                catch (GooglePlayServicesRepairableException e)
                {
                    e.PrintStackTrace();
                }
                catch (GooglePlayServicesNotAvailableException e)
                {
                    e.PrintStackTrace();
                }
                catch(Exception e)
                {
                    Log.Error("ADVERTISING-ID", e.Message);
                }
                
                // On any failure the advertising id stays an empty string.
                return adId;
            }

            protected override void OnPostExecute(string adId)
            {
                _serviceHandler._advertisingId = adId;
            }
        }
        
        private class CorrectCyradexTimeTask : AsyncTask<object, object, string>
        {
            private AndroidFloatingCarDataService _serviceHandler;

            public CorrectCyradexTimeTask(AndroidFloatingCarDataService handler)
            {
                _serviceHandler = handler;
            }

            protected override string RunInBackground(params object[] @params)
            {
                try
                {
                    return DownloadDataAsync().Result;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }

            private static async Task<string> DownloadDataAsync()
            {
                var result = string.Empty;
                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://lab-speedcamera.cyradex.com/spd_time_info");
                request.Timeout = FcdRequestTimeout;
                request.ReadWriteTimeout = FcdRequestTimeout;

                using (var response = await request.GetResponseAsync())
                {
                    using (var stream = response?.GetResponseStream())
                    {
                        if (stream != null)
                        {
                            using (var sr = new System.IO.StreamReader(stream))
                            {
                                result = sr.ReadToEnd();
                            }
                        }
                    }
                }
                return result;
            }

            protected override void OnPostExecute(String response)
            {
                // On an empty response, or one without a parseable "time" line, both fields are
                // reset. SyncDate then falls back to the minimum date rather than using a stale
                // offset.
                var timeFromCyradex = DateTime.MinValue;
                var loadedWhen = 0L;
                if (!string.IsNullOrEmpty(response))
                {
                    var items = response.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var data in items)
                    {
                        // The line is split at the first colon only, so the value may itself
                        // contain colons.
                        var parsedData = data.Split(new[] { ':' }, 2);
                        if (parsedData.Length >= 2)
                        {
                            var key = parsedData[0];
                            var value = parsedData[1];
                            if (string.Compare(key, "time", StringComparison.Ordinal) == 0 && int.TryParse(value, out var result))
                            {
                                timeFromCyradex = CyradexTime.ConvertToDateTime(result);
                                loadedWhen = _serviceHandler._clockService.ElapsedRealtime;
                            }
                        }
                    }
                }
                _serviceHandler._lastLoadedCyradexTime = timeFromCyradex;
                _serviceHandler._lastLocalElapsedRealtimeTime = loadedWhen;
            }
        }

        private class ComputeAndSaveFcdTask : AsyncTask<object, object, object>
        {
            private AndroidFloatingCarDataService _serviceHandler;

            public ComputeAndSaveFcdTask(AndroidFloatingCarDataService handler)
            {
                _serviceHandler = handler;
            }

            protected override object RunInBackground(params object[] @params)
            {
                ComputedLocationData computedLocation;
                lock (_lastTagsLock)
                {
                    if (_serviceHandler._lastLocation == null || _serviceHandler._previousLocation == null)
                    {
                        return null;
                    }

                    var results = new float[2];
                    Location.DistanceBetween(_serviceHandler._previousLocation.Location.Latitude, _serviceHandler._previousLocation.Location.Longitude, _serviceHandler._lastLocation.Location.Latitude, _serviceHandler._lastLocation.Location.Longitude, results);
                    var distance = results[0];
                    var bearing = results[1];
                    // The start bearing from DistanceBetween is in -180..180. This maps it to
                    // 0..360, e.g. -90 becomes 270.
                    if (bearing < 0f)
                    {
                        bearing += 360f;
                    }
                    // KilometerInMeters doubles here as milliseconds per second: a 2500 ms gap
                    // becomes 2.5 s, and 25 m over 2.5 s gives 3.6 * 10 = 36 km/h.
                    var seconds = (_serviceHandler._lastLocation.TimestampMillis - _serviceHandler._previousLocation.TimestampMillis) / (double)KilometerInMeters;
                    // Metres per second times 3.6 gives km/h. The gap between two stored fixes is
                    // never zero, because each fix replaces the last, but it can be as short as
                    // the provider's update rate allows.
                    var speed = 3.6 * distance / seconds;
                    computedLocation = new ComputedLocationData(_serviceHandler._previousLocation) { ComputedSpeed = speed, ComputedBearing = bearing };
                    // Clearing the previous fix means each pair of fixes yields at most one
                    // record; the next record waits until two more fixes have arrived.
                    _serviceHandler._previousLocation = null;
                }

                string countryCode;
                try
                {
                    countryCode = _serviceHandler._geocoderService.GetCountryCode(computedLocation.Location.Latitude, computedLocation.Location.Longitude);
                }
                catch (Exception)
                {
                    countryCode = null;
                }

                if (String.IsNullOrEmpty(countryCode))
                {
                    // If the geocoder gives no country, the last known code is reused while the
                    // fix is within 1 km of the last geocoded point.
                    if (!string.IsNullOrEmpty(_serviceHandler._lastCountryCode) && _serviceHandler._lastGeocodedLocation != null)
                    {
                        var distanceArray = new float[1];
                        Location.DistanceBetween(_serviceHandler._lastGeocodedLocation.Location.Latitude, _serviceHandler._lastGeocodedLocation.Location.Longitude, computedLocation.Location.Latitude, computedLocation.Location.Longitude, distanceArray);
                        var distance = distanceArray[0];
                        if (distance < KilometerInMeters)
                        {
                            countryCode = _serviceHandler._lastCountryCode;
                        }
                    }
                    if (String.IsNullOrEmpty(countryCode))
                    {
                        var task = _serviceHandler._geocoderService.GetCountryCodeForLocation(computedLocation.Location.Latitude, computedLocation.Location.Longitude);
                        // The lookup waits at most FcdRequestTimeout. If it times out or returns
                        // nothing, the geocoding cache is cleared and no record is produced for
                        // this fix.
                        if (!task.Wait(FcdRequestTimeout) || String.IsNullOrEmpty(task.Result))
                        {
                            _serviceHandler._lastCountryCode = null;
                            _serviceHandler._lastGeocodedLocation = null;
                            return new object();
                        }
                        _serviceHandler._lastCountryCode = countryCode = task.Result;
                        _serviceHandler._lastGeocodedLocation = computedLocation;
                    }
                }
                else
                {
                    _serviceHandler._lastCountryCode = countryCode;
                    _serviceHandler._lastGeocodedLocation = computedLocation;
                }

                // Location.Time is in milliseconds. Adding half of LocationUpdateTime and dividing
                // by it rounds to the nearest second, e.g. 1700000000600 gives 1700000001. Times
                // beyond 2147483647000 would overflow the int cast, so those fall back to Unix
                // time 0.
                var sensorDate = computedLocation.Location.Time <= 2147483647000 ?
                    UnixTime.ConvertToDateTime((int)((computedLocation.Location.Time + (LocationUpdateTime / 2)) / LocationUpdateTime)) :
                    UnixTime.ConvertToDateTime(0);
                var networkType = FcdUtils.ConvertNetworkType(computedLocation.NetworkType);
                var newFcd = new FcdEntity()
                {
                    SyncDate = (_serviceHandler._lastLoadedCyradexTime > DateTime.MinValue &&
                                _serviceHandler._lastLocalElapsedRealtimeTime > 0) ?
                            _serviceHandler._lastLoadedCyradexTime.AddMilliseconds(computedLocation.TimestampMillis - _serviceHandler._lastLocalElapsedRealtimeTime) :
                            CyradexTime.MinDateTime,
                    SensorDate = sensorDate > CyradexTime.MinDateTime ? sensorDate : CyradexTime.MinDateTime,
                    LocalDate = computedLocation.Date > CyradexTime.MinDateTime ? computedLocation.Date : CyradexTime.MinDateTime,
                    Latitude = computedLocation.Location.Latitude,
                    Longitude = computedLocation.Location.Longitude,
                    Altitude = computedLocation.Location.HasAltitude ? computedLocation.Location.Altitude : -1d,
                    HorizontalAccuracy = computedLocation.Location.HasAccuracy ? computedLocation.Location.Accuracy : -1f,
                    VerticalAccuracy = -1d,
                    Bearing = computedLocation.Location.HasBearing ? computedLocation.Location.Bearing : -1f,
                    ComputedBearing = computedLocation.ComputedBearing,
                    Speed = computedLocation.Location.HasSpeed ? computedLocation.Location.Speed * 3.6 : -1d,
                    ComputedSpeed = computedLocation.ComputedSpeed,
                    CountryCode = countryCode,
                    Foreground = -1,
                    NetworkType = networkType
                };
                lock (_lastFcdEntitiesLock)
                {
                    _serviceHandler._lastFcdEntities.Add(newFcd);
                }
                return new object();
            }
        }

        private class SendFcdsTask : AsyncTask<object, object, bool>
        {
            private AndroidFloatingCarDataService _serviceHandler;

            public SendFcdsTask(AndroidFloatingCarDataService handler)
            {
                _serviceHandler = handler;
            }

            protected override bool RunInBackground(params object[] @params)
            {
                List<FcdEntity> fcdEntities = new List<FcdEntity>();
                lock (_lastFcdEntitiesLock)
                {
                    // An empty queue skips the send, so the last-send time and the session id stay
                    // unchanged.
                    if (_serviceHandler._lastFcdEntities.Count == 0)
                    {
                        return false;
                    }
                    fcdEntities.AddRange(_serviceHandler._lastFcdEntities);
                    // The batch is taken out before sending, so records from a failed send are not
                    // retried.
                    _serviceHandler._lastFcdEntities.Clear();
                }

                // A gap of more than 20 minutes since the last successful send starts a new
                // session id for this batch.
                if (_serviceHandler._lastFcdLocalElapsedRealtimeTime + 20 * 60 * 1000 < _serviceHandler._clockService.ElapsedRealtime)
                {
                    _serviceHandler._sessionGuid = GenerateID();
                }

                bool result;
                try
                {
                    result = SendFcdsAysnc(fcdEntities).Result;
                }
                catch (Exception)
                {
                    return false;
                }

                return result;
            }

            private async Task<bool> SendFcdsAysnc(IEnumerable<FcdEntity> fcdEntities)
            {
                var properties = FcdUtils.PrepareProperties(_serviceHandler._deviceSpecialId, _serviceHandler._appVersion, _serviceHandler._osFamily, _serviceHandler._deviceName, _serviceHandler._osVersion, _serviceHandler._advertisingId);
                var serializedFcds = FcdUtils.SerializeFcdEntities(fcdEntities);
                return await _serviceHandler._eventHubClient.SendAsync(_serviceHandler._sessionGuid, properties, serializedFcds, 30000);
            }

            protected override void OnPostExecute(bool result)
            {
                if (result)
                {
                    // Only a successful send moves the session timer forward.
                    _serviceHandler._lastFcdLocalElapsedRealtimeTime = _serviceHandler._clockService.ElapsedRealtime;
                }
            }
        }
    }
}
