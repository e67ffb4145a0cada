/*
 * Wraps the Android LocationManager to report GPS positions, provider changes and fix status to
 * subscribers through three events. The constructor may start replaying an NMEA log through a mock
 * GPS provider, then enables updates. Each location callback stores a new GpsLocation under
 * locationChangeLock and raises OnGpsLocationChanged. While updates are on, a background loop
 * zeroes a stale nonzero speed and re-raises the location event through a main-looper handler.
 * EnableLocationUpdates and DisableLocationUpdates pair up through locationUpdatesEnabled, which
 * also starts and stops that loop.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Provider;
using AndroidMockGspService;
using Contracts;
using Java.Lang;
using Model;


namespace AndroidServices
{
	/// <summary>
	/// Derives from Java.Lang.Object so the instance can be handed to Android as both the location
	/// listener and the GPS status listener.
	/// </summary>
	public sealed class AndroidGeoLocationService : Java.Lang.Object, IGeoLocationService, ILocationListener, GpsStatus.IListener
	{
		public event GpsLocationChangedDelegate OnGpsLocationChanged;
		public event GpsStatusChangedDelegate OnGpsStatusChanged;
		public event GpsProviderChangedDelegate OnGpsProviderChanged;


		private LocationManager _locationManager;
		/// <summary>
		/// Shared between the Android callback and the speed-check task, which both touch it under
		/// locationChangeLock; the same instance is passed to subscribers.
		/// </summary>
		private GpsLocation _lastKnownLocation;
		private bool _isGPSFix=false;
        /// <summary>
        /// UTC time of the last accepted callback, compared against a 3000 ms window both for fix
        /// status and for zeroing speed.
        /// </summary>
        private DateTime lastTimeLocationReceived;
        private bool locationUpdatesEnabled;
        private object locationChangeLock = new object();

        private ContextWrapper context;

		private AndroidMockGspService.NmeaGpsReader mockreader;

		private bool _isDemonstrating=false;
        private Handler mainThreadHandler;
        /// <summary>
        /// Non-null only while the speed loop runs; cancelling it ends the loop at its next wait.
        /// </summary>
        private System.Threading.CancellationTokenSource speedCheckCancelation;

		public AndroidGeoLocationService (ContextWrapper context,AndroidFileStorage fileStorage)
		{
		    this.context=context;
            locationUpdatesEnabled = false;
            _isDemonstrating = false;

            _locationManager = (LocationManager)context.GetSystemService(Context.LocationService);


			var isMockReader=false;
			var mockLocationsEnabledString = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.MockLocation);

			// Mock replay needs both the mock-location setting set to "1" and the mock permission
			// granted. GetString can return null, so it is compared with == rather than Equals.
			if (mockLocationsEnabledString == "1") {
				var permissionEnabled = context.CheckCallingOrSelfPermission ("android.permission.ACCESS_MOCK_LOCATION");
				if (permissionEnabled == Android.Content.PM.Permission.Granted) {
					isMockReader = true;
				}
			}

			if (isMockReader) {
				string mockLocationSource = null;

				// Replay uses the first .nmea file listed under the storage's "logs" folder,
				// joined to the storage root path; with no such file nothing is replayed and
				// _isDemonstrating stays false.
				if (fileStorage != null && fileStorage.DirectoryExists ("logs")) {
                    var files = fileStorage.GetFiles("logs", ".nmea");
					if (files!=null && files.Count > 0) {
						mockLocationSource = System.IO.Path.Combine (fileStorage.RootPath, files.First ());
					}	

					if (mockLocationSource != null) {
						_isDemonstrating = true;
						// The mock provider is created under the GPS provider name, the same
						// provider this service registers for below.
						var mockLocationProvider = new AndroidMockGspService.MockLocationProvider (LocationManager.GpsProvider, context);
						mockreader = new NmeaGpsReader (mockLocationProvider,mockLocationSource);
						mockreader.Demonstrate ();
					}
				}

			}

		    EnableLocationUpdates();
		}

        public void EnableLocationUpdates()
        {
            // The flag makes repeated calls no-ops; when the GPS provider is not listed the flag
            // stays false, so a later call tries again.
            if (!locationUpdatesEnabled)
            {
                // Passing false lists disabled providers too, so registration happens even while
                // the user has GPS switched off.
                var providers = _locationManager.GetProviders(false);
                if (providers != null && providers.Contains(LocationManager.GpsProvider))
                {
                    // Minimum interval 1000 ms and minimum distance 0, so updates are not filtered
                    // by movement.
                    _locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 1000, 0, this);
                    _locationManager.AddGpsStatusListener(this);
                    locationUpdatesEnabled = true;
                    //start speed checks, so we set speed to zero
                    StartZeroSpeedEventLoop();
                }
            }
        }

        public void DisableLocationUpdates()
        {
            if (locationUpdatesEnabled)
            {
                // Cancelling ends the speed loop, and clearing the handler keeps a tick already in
                // progress from posting.
                FinshZeroSpeedEventLoop();
                _locationManager.RemoveUpdates(this);
                _locationManager.RemoveGpsStatusListener(this);
                locationUpdatesEnabled = false;
            }
        }


		#region ILocationListener implementation

        public void OnLocationChanged(Android.Locations.Location location)
        {
            // Null locations are dropped without touching the stored location or the timestamp.
            if (location == null)
            {
                return;
            }

            lock (locationChangeLock)
            {
                // A fresh object replaces the previous one; a missing accuracy becomes
                // float.MaxValue, and the bearing is rounded to a short, e.g. 359.6 becomes 360.
                _lastKnownLocation = new GpsLocation
                {
                    Speed = location.Speed,
                    Lon = location.Longitude,
                    Lat = location.Latitude,
                    Accuracy = location.HasAccuracy ? location.Accuracy : float.MaxValue,
                    HasBearing = location.HasBearing,
                    Bearing = Convert.ToInt16(location.Bearing),
                    Time = location.Time,
                    Altitude = location.Altitude,
                    HasAltitude = location.HasAltitude,                    
                    HasAccuracy = location.HasAccuracy,
                    VerticalAccuracy = -1,
                    HasVerticalAccuracy = false,
                    HasSpeed = location.HasSpeed
                };

                lastTimeLocationReceived = DateTime.UtcNow;
            }

            // Raised outside the lock so subscriber code never runs while holding it.
            SendLocationChange();
        }

		public void OnProviderDisabled (string provider)
		{
			if (OnGpsProviderChanged != null) {
				OnGpsProviderChanged (false, provider);
			}
		}

		public void OnProviderEnabled (string provider)
		{
			if (OnGpsProviderChanged != null) {
				OnGpsProviderChanged (true, provider);
			}
		}

		public void OnStatusChanged (string provider, Availability status, Bundle extras)
		{ 
			if (OnGpsStatusChanged != null) {
				
				// Starts at Available, so any status not matched below is reported as Available.
				GpsStatusEnum result = GpsStatusEnum.Available;
				switch (status) {
				case Availability.OutOfService:
					result = GpsStatusEnum.OutOfService;
					break;
				case Availability.TemporarilyUnavailable:
					result = GpsStatusEnum.TemporarilyUnavailable;
					break;
				case Availability.Available:
					result = GpsStatusEnum.Available;
					break;		
				}
				OnGpsStatusChanged (result);
			}
		}
		#endregion

		public GpsLocation GetLastKnownLocation ()
		{
			if (_locationManager != null) {
				// Fallback order: the GPS provider's cached fix, then the network provider's, then
				// the best enabled provider for medium accuracy with no power limit.
				var location = _locationManager.GetLastKnownLocation (LocationManager.GpsProvider);

				if (location == null) {
					location = _locationManager.GetLastKnownLocation (LocationManager.NetworkProvider);
				}

				if (location == null) {
					var criteria = new Criteria ();
					criteria.Accuracy = Accuracy.Medium;
					criteria.PowerRequirement = Power.NoRequirement;
					var provider = _locationManager.GetBestProvider (criteria, true);
					if (!string.IsNullOrEmpty (provider)) {
						location = _locationManager.GetLastKnownLocation (provider);
					}				
				}

                // No provider has a cached fix; null is returned rather than the stored
                // _lastKnownLocation.
                if (location == null)
                {
                    return null;
                }

				// Unlike OnLocationChanged, Accuracy is copied as is even when HasAccuracy is
				// false.
				GpsLocation geoLocationResult=new GpsLocation
				{Lat=location.Latitude,
					Lon=location.Longitude,
					Speed=location.Speed,
                    Accuracy = location.Accuracy,
                    HasBearing = location.HasBearing,
                    Bearing = Convert.ToInt16(location.Bearing),
                    Time = location.Time,
                    Altitude = location.Altitude,
                    HasAltitude = location.HasAltitude,
                    HasAccuracy = location.HasAccuracy,
                    VerticalAccuracy = -1,
                    HasVerticalAccuracy = false,
                    HasSpeed = location.HasSpeed
				};

				return geoLocationResult;
			}

		    // Reached only when no location manager was obtained.
		    return _lastKnownLocation;
		}
			

		public bool HasGpsEnabled ()
		{
			if (_locationManager == null) {
				return false;
			}

			return _locationManager.IsProviderEnabled (LocationManager.GpsProvider);
		}

		public bool IsDemonstrating ()
		{
			return _isDemonstrating;
		}

		void GpsStatus.IListener.OnGpsStatusChanged (GpsEvent e)
		{
			switch (e) {
			case GpsEvent.SatelliteStatus:
				// A fix counts as current when the last location arrived under 3000 ms ago, e.g.
				// 2500 ms reports Available and 4000 ms reports OutOfService; before any location
				// the previous _isGPSFix value is kept.
				if (_lastKnownLocation != null)
				{
				    TimeSpan timeSinceLastFix = DateTime.UtcNow.Subtract(lastTimeLocationReceived);
				    _isGPSFix = timeSinceLastFix.TotalMilliseconds < 3000;
				}

				_locationManager.GetGpsStatus(null);
				if (_isGPSFix) {
					// A fix has been acquired.
					if (OnGpsStatusChanged != null) {
						
						OnGpsStatusChanged (GpsStatusEnum.Available);
					}
				} else {

					if (OnGpsStatusChanged != null) {
						OnGpsStatusChanged (GpsStatusEnum.OutOfService);
					}
					// The fix has been lost.
				}
				break;
			case GpsEvent.FirstFix:
				// FirstFix sets the flag directly without checking the timestamp.
				_isGPSFix = true;
				if (OnGpsStatusChanged != null) {
					OnGpsStatusChanged (GpsStatusEnum.Available);
				}
				break;
			}
		}

		public double GetDistanceBetween(double startLatitude, double startLongitude, double endLatitude, double endLongitude) {
			// Android writes the distance in meters into the first element, so a one-element array
			// suffices when only distance is wanted.
			var results = new float[1];
			Android.Locations.Location.DistanceBetween (startLatitude, startLongitude, endLatitude, endLongitude, results);
			return results [0];
		}


        private void StartZeroSpeedEventLoop()
        {
            // Bound to the main looper so the re-raised event runs on the main thread rather than
            // on the pool thread of the loop.
            mainThreadHandler = new Handler(context.MainLooper);
            speedCheckCancelation = new System.Threading.CancellationTokenSource();

            System.Threading.Tasks.Task.Run(() =>
            {
                while (true)
                {
                    var cancelationToken = speedCheckCancelation.Token;
                    // WaitOne returns true once cancellation is signalled, ending the task;
                    // otherwise it times out after 1000 ms and one check runs, so checks happen
                    // about once a second.
                    if (cancelationToken.WaitHandle.WaitOne(1000))
                    {
                        return;
                    }

                    bool sendLocationChange = false;
                    lock (locationChangeLock)
                    {
                        if (_lastKnownLocation != null)
                        {
                            // Example: the last fix reported 5 m/s at time T and nothing followed;
                            // the first tick after T+3000 ms sets Speed to 0 on the shared object
                            // and posts one event, and later ticks post nothing until a new
                            // nonzero reading arrives.
                            if (System.Math.Abs(_lastKnownLocation.Speed) > 0)
                            {
                                var timeSinceLastFix = DateTime.UtcNow.Subtract(lastTimeLocationReceived);
                                if (timeSinceLastFix.TotalMilliseconds > 3000)
                                {
                                    //no update in last 3 seconds and speed value isn't zero => we need to set speed = 0
                                    _lastKnownLocation.Speed = 0f;
                                    sendLocationChange = true;
                                }
                            }
                        }
                    }
                    // Posting happens after the lock is released.
                    if (sendLocationChange)
                    {
                        if (mainThreadHandler != null)
                        {
                            mainThreadHandler.Post(() =>
                            {
                                SendLocationChange();
                            });
                        }
                    }
                }
            }, speedCheckCancelation.Token);
        }

        private void FinshZeroSpeedEventLoop()
        {
            if (speedCheckCancelation == null)
            {
                return;
            }

            speedCheckCancelation.Cancel();
            speedCheckCancelation = null;
            mainThreadHandler = null;
        }

        /// <summary>
        /// Exceptions from subscribers are swallowed so they never propagate into the Android
        /// callback or the handler; subscribers get the shared instance, so they see later in-place
        /// speed resets.
        /// </summary>
        private void SendLocationChange()
        {
            try
            {
                if (OnGpsLocationChanged != null)
                {
                    OnGpsLocationChanged(_lastKnownLocation);
                }
            }
            catch
            {
                //ignored
            }
        }
	}
}
