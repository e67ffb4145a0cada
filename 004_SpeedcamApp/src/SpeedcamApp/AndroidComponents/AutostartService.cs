/*
 * Watches for signs that the device is travelling in a car and then opens the app's main screen.
 * As a started Android service, it receives both activity-recognition results and GPS fixes as
 * intents sent to itself in OnStartCommand. Confident repeated activity detections, the screen
 * turning on, a switch to landscape or a new fix can each lead to TryStartApp, which launches only
 * when a recent, accurate fix shows enough speed. The _autostartActivated flag arms a single
 * launch: screen-off, OnCreate, activity detection or long slow travel arm it, and a launch
 * disarms it. Update checks pause or resume all listening through PauseService and ResumeService,
 * and the network state gates launching.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Content.Res;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using SpeedcamApp.Activities;
using System;
using System.Linq;
using Contracts.Services;

namespace SpeedcamApp.AndroidComponents
{
    /// <summary>
    /// Registered as an Android service; OnStartCommand returns Sticky, so the system may restart
    /// it after a kill with a null intent, which OnStartCommand skips.
    /// </summary>
    [Service]
    public class AutostartService : Service, IGoogleApiClientConnectionCallbacks, IGoogleApiClientOnConnectionFailedListener
    {
        /// <summary>
        /// GPS request parameters for ResumeService: fixes at most every 5000 ms and only after
        /// moving 20 m.
        /// </summary>
        private const int LOCATION_INTERVAL = 5000;
        private const int MIN_DISTANCE = 20;
        /// <summary>
        /// A fix counts as good speed in IsGoodSpeedReached only if its accuracy radius is under 50
        /// m and its speed is over 2.77 m/s, Android's speed unit, which is just under 10 km/h
        /// (2.77 × 3.6 = 9.97).
        /// </summary>
        private const float ACCURACY_REQUIRED = 50;
        private const float MIN_SPEED = 2.77f;
        /// <summary>
        /// Milliseconds, used twice: the maximum age of a fix in IsGoodSpeedReached, and how long
        /// slow travel must last in OnLocationChanged before autostart is armed.
        /// </summary>
        private const int MAX_UPDATE_TIME = 30000;
        /// <summary>
        /// Interval in milliseconds passed with each activity-recognition update request.
        /// </summary>
        private const int ACTIVATION_INTERVAL = 10000;

        /// <summary>
        /// Location.Time counts milliseconds since this UTC instant, so adding it to this instant
        /// gives the fix's wall-clock time.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Set at the end of OnCreate and cleared in OnDestroy; IsReady reports whether it is set.
        /// </summary>
        private static AutostartService _instance;

        private LocationManager _locationManager;
        private PendingIntent _locationPendingIntent;

        /// <summary>
        /// True between ResumeService and PauseService; each returns early when the flag already
        /// has the wanted value, and OnLocationChanged ignores fixes while it is false.
        /// </summary>
        private bool _started;
        /// <summary>
        /// Newest fix, kept for IsGoodSpeedReached; cleared on each resume so a fix from before a
        /// pause cannot trigger a launch.
        /// </summary>
        private Location _bestLocation;
        /// <summary>
        /// Starts from the charging state in OnCreate, then follows screen on and off events.
        /// </summary>
        private bool _screenOn;
        private Orientation _deviceOrientation;

        private A.ScreenStateListener _screenStateListener;
        private NetworkChangeListener _networkChangeListener;
        /// <summary>
        /// Gates TryStartApp; seeded in OnCreate from whether the device is interactive, then set
        /// by network change events.
        /// </summary>
        private bool _networkConnected;

        private AppUpdater _updater;

        private IGoogleApiClient _apiClient;
        /// <summary>
        /// Activity type scored by IsCarDetected and its running score; a change of type restarts
        /// the score at zero.
        /// </summary>
        private int _lastDectectedActivity;
        private int _detectedPointsCounter;

        /// <summary>
        /// Set while an update check has found an update; it blocks launches and keeps the service
        /// paused.
        /// </summary>
        private bool _autoStartPause;
        /// <summary>
        /// Arms a single launch; cleared by each launch and by PauseService.
        /// </summary>
        private bool _autostartActivated;
        /// <summary>
        /// When a slow fix was first seen while disarmed; cleared only by TryStartApp.
        /// </summary>
        private DateTime? _timestampMinSpeedReached;


        // static methods
        public static bool IsReady()
        {
            return _instance != null;
        }

        public override IBinder OnBind(Intent intent)
        {
            // Started service only; returning null means clients cannot bind to it.
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Null when the system restarts the sticky service without a pending intent.
            if (intent != null)
            {
                // Activity recognition and location updates both use an intent aimed at this
                // service, so each delivery is checked for both kinds of payload.
                if (ActivityRecognitionResult.HasResult(intent))
                {
                    ActivityRecognitionResult result = ActivityRecognitionResult.ExtractResult(intent);
                    if (result != null)
                    {
                        if (result.ProbableActivities != null)
                        {
                            if (result.ProbableActivities.Any())
                            {
                                // Logs each candidate as name, confidence and a bar, e.g. "still
                                // 80|walking 15|".
                                string msg = result.ProbableActivities.Aggregate(string.Empty, (l, a) => l + this.ActivityName(a.Type) + " " + a.Confidence + "|");
                                LogMessage(msg);

                                // While disarmed, the first listed activity that is not InVehicle
                                // is scored, and a score over 225 arms autostart.
                                if (!_autostartActivated)
                                {
                                    DetectedActivity activity = result.ProbableActivities.FirstOrDefault(a => a.Type != (int)DetectedActivity.InVehicle);
                                    if (activity != null)
                                    {
                                        _autostartActivated = this.IsCarDetected(activity.Type, result);
                                    }
                                }
                                else
                                {
                                    // While armed, type 0 is scored instead, and a score over 225
                                    // tries to launch the app.
                                    if (this.IsCarDetected(0, result))
                                    {
                                        LogMessage("CarDetected");
                                        TryStartApp();
                                    }
                                }
                            }
                        }
                    }
                }

                // A fix from the GPS request is read from this extra and handled as a location
                // change.
                if (intent.HasExtra(Android.Content.Context.LocationService))
                {
                    Location location = (Location)intent.GetParcelableExtra(Android.Content.Context.LocationService);
                    OnLocationChanged(location);
                }

            }
            // Sticky asks the system to recreate the service after it is killed.
            return StartCommandResult.Sticky;
        }

        /// <summary>
        /// Scores repeated detections of one activity type and returns true once the score passes
        /// 225. A detection with confidence above 75 adds its confidence; a missing or weaker one
        /// subtracts 80, never going below zero. Example: confidences 80, 80, 80 give 80, 160, 240,
        /// so the third returns true and resets the score; 80, miss, 80 gives 80, 0, 80. Both
        /// callers share the counter, so switching the type passed resets it.
        /// </summary>
        private bool IsCarDetected(int type, ActivityRecognitionResult result)
        {
            if (this._lastDectectedActivity != type)
            {
                this._detectedPointsCounter = 0;
                this._lastDectectedActivity = type;
            }

            bool carDetected = false;
            DetectedActivity currentActivity = result.ProbableActivities.FirstOrDefault(a => a.Type == type);
            if (currentActivity != null && currentActivity.Confidence > 75)
            {
                this._detectedPointsCounter += currentActivity.Confidence;
                if (this._detectedPointsCounter > 225) // ~ three detection in a row
                {
                    this._detectedPointsCounter = 0;
                    carDetected = true;
                }
            }
            else
            {
                this._detectedPointsCounter -= 80;
                this._detectedPointsCounter = Math.Max(this._detectedPointsCounter, 0);
            }
            return carDetected;
        }

        public override void OnCreate()
        {
            LogMessage("created");
            base.OnCreate();

            // Registering a null receiver only returns the last sticky battery broadcast, used to
            // seed _screenOn: charging, or full while plugged in, counts as on; a missing plug
            // extra reads -1 and counts as plugged.
            IntentFilter iFilter = new IntentFilter(Intent.ActionBatteryChanged);
            Intent batteryStatus = this.RegisterReceiver(null, iFilter);
            int status = batteryStatus.GetIntExtra(BatteryManager.ExtraStatus, -1);
            this._screenOn = status == (int)BatteryStatus.Charging;

            if (!this._screenOn)
            {
                if (status == (int)BatteryStatus.Full)
                {
                    int plugged = batteryStatus.GetIntExtra(BatteryManager.ExtraPlugged, -1);
                    this._screenOn = (plugged != 0);
                }
            }

            _deviceOrientation = this.Resources.Configuration.Orientation;


            // Only created here; ResumeService registers it and PauseService unregisters it.
            this._screenStateListener = new A.ScreenStateListener();
            this._screenStateListener.ScreenStateChanged += new A.ScreenStateChangedHandler(this.OnScreenStateChanged);

            this._locationManager = (LocationManager)this.GetSystemService(Android.Content.Context.LocationService);
            // Location fixes reach this service through this pending intent rather than a listener
            // callback.
            this._locationPendingIntent = PendingIntent.GetService(this.ApplicationContext, 0, new Intent(this, typeof(AutostartService)), PendingIntentFlags.UpdateCurrent);

            // Activity updates are requested once the client connects, in OnConnected or directly
            // in ResumeService.
            GoogleApiClientBuilder builder = new GoogleApiClientBuilder(this)
                .AddApi(ActivityRecognition.API)
                .AddConnectionCallbacks(this)
                .AddOnConnectionFailedListener(this);
            _apiClient = builder.Build();

            // The updater's result drives OnUpdateChecked, which pauses or resumes the service, so
            // ResumeService may also run from there.
            this._updater = new AppUpdater();
            this._updater.UpdateChecked += new UpChecked(OnUpdateChecked);
            _updater.Start(this);

            PowerManager power = (PowerManager)GetSystemService(Android.Content.Context.PowerService);
            if (power != null)
            {
                // IsInteractive exists from KitKat Watch on; older releases use IsScreenOn.
                this._networkConnected = (int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.KitkatWatch ? power.IsInteractive : power.IsScreenOn;
            }
            else
            {
                _networkConnected = true;
            }

            this._networkChangeListener = new NetworkChangeListener();
            this._networkChangeListener.NetworkChanged += new NetworkChangeListener.NetChanged(this.OnNetworkChanged);
            this._networkChangeListener.Start(this);
            // Set only after every component exists, so IsReady turns true once setup is complete.
            _instance = this;

            // When the main service is not running, listening starts at once with autostart armed.
            if (!MainService.Ready)
            {
                ResumeService();
                this._autostartActivated = true;
            }
        }

        /// <summary>
        /// Starts GPS, screen and activity listening; a second call while started does nothing.
        /// </summary>
        private void ResumeService()
        {
            if (this._started)
            {
                return;
            }

            _bestLocation = null;

            if (this._screenStateListener != null)
            {
                this._screenStateListener.Register(this);
            }

            if (this._locationManager != null)
            {
                if (this._locationPendingIntent != null)
                {
                    this._locationManager.RequestLocationUpdates(LocationManager.GpsProvider, LOCATION_INTERVAL, MIN_DISTANCE, this._locationPendingIntent);
                }
            }

            if (this._apiClient != null)
            {
                // Connect is asynchronous; the activity request follows in OnConnected.
                if (!this._apiClient.IsConnected)
                {
                    this._apiClient.Connect();
                }
                else
                {
                    var x = ActivityRecognition.ActivityRecognitionApi.RequestActivityUpdates(this._apiClient, ACTIVATION_INTERVAL, this.GetActivityDetectionPendingIntent());
                }
            }

            this._started = true;
            LogMessage("started service");
        }

        /// <summary>
        /// Stops all listening and disarms autostart; does nothing unless started. Activity updates
        /// are only removed while the client is connected.
        /// </summary>
        private void PauseService()
        {
            if (!this._started)
            {
                return;
            }

            this._started = false;
            this._autostartActivated = false;

            if (this._apiClient != null)
            {
                if (this._apiClient.IsConnected)
                {
                    var x = ActivityRecognition.ActivityRecognitionApi.RemoveActivityUpdates(this._apiClient, this.GetActivityDetectionPendingIntent());
                }
            }

            if (this._locationManager != null && this._locationPendingIntent != null)
            {
                this._locationManager.RemoveUpdates(this._locationPendingIntent);
            }

            if (this._screenStateListener != null)
            {
                this._screenStateListener.Unregister(this);
            }

            LogMessage("stopped service");
        }

        /// <summary>
        /// Only a change into landscape from another orientation, while armed and at good speed,
        /// tries a launch; the orientation is recorded in every case so later fixes see it.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            if (newConfig.Orientation == Orientation.Landscape)
            {
                if (this._autostartActivated && this._deviceOrientation != Orientation.Landscape)
                {
                    if (this.IsGoodSpeedReached())
                    {
                        LogMessage("CarDetected");
                        TryStartApp();
                    }
                }
            }

            this._deviceOrientation = newConfig.Orientation;
        }

        /// <summary>
        /// A launch is tried only on an off-to-on change while started; _screenOn is set last so
        /// the check sees the old state.
        /// </summary>
        private void OnScreenTurnedOn()
        {
            LogMessage("screen turned on");
            if (this._started)
            {
                if (!this._screenOn)
                {
                    if (this.IsGoodSpeedReached())
                    {
                        LogMessage("CarDetected");
                        TryStartApp();
                    }
                }
            }
            this._screenOn = true;
        }

        /// <summary>
        /// The screen receiver reports both actions through one handler: true for on, false for
        /// off.
        /// </summary>
        private void OnScreenStateChanged(bool screenOn)
        {
            if (screenOn)
            {
                this.OnScreenTurnedOn();
            }
            else
            {
                this.OnScreenTurnedOff();
            }
        }

        /// <summary>
        /// Turning the screen off arms autostart, so the next screen-on or qualifying fix can
        /// launch.
        /// </summary>
        private void OnScreenTurnedOff()
        {
            LogMessage("screen turned off");
            this._screenOn = false;
            this._autostartActivated = true;
        }

        /// <summary>
        /// Pauses first so location and activity updates are removed before the client disconnects.
        /// </summary>
        public override void OnDestroy()
        {
            LogMessage("destroyed");
            this.PauseService();

            if (this._updater != null)
            {
                this._updater.Stop(this);
            }

            if (this._networkChangeListener != null)
            {
                this._networkChangeListener.Stop(this);
            }

            if (this._apiClient != null)
            {
                this._apiClient.Disconnect();
            }

            if (this._screenStateListener != null)
            {
                // A new delegate for the same instance method removes the handler subscribed in
                // OnCreate.
                this._screenStateListener.ScreenStateChanged -= new A.ScreenStateChangedHandler(this.OnScreenStateChanged);
            }

            _instance = null;
            base.OnDestroy();
        }

        /// <summary>
        /// True only for a fix with accuracy under 50 m, speed over 2.77 and age under 30 s;
        /// missing accuracy or speed gives false. Example: a fix taken 20 s ago gives 20000 &lt;
        /// 30000 and passes; one 31 s old fails.
        /// </summary>
        private bool IsGoodSpeedReached()
        {
            if (this._bestLocation != null)
            {
                if (this._bestLocation.HasAccuracy)
                {
                    if (this._bestLocation.Accuracy < ACCURACY_REQUIRED)
                    {
                        if (this._bestLocation.HasSpeed)
                        {
                            if (this._bestLocation.Speed > MIN_SPEED)
                            {
                                return (DateTime.UtcNow - UnixEpoch.AddMilliseconds(this._bestLocation.Time)).TotalMilliseconds < MAX_UPDATE_TIME;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing while an update pause is active, the network is down or autostart is
        /// disarmed. Opens MainActivity when the main service is ready, otherwise SplashActivity;
        /// NewTask is required because a service starts it. Disarms afterwards, so one arming
        /// yields at most one launch.
        /// </summary>
        private void TryStartApp()
        {
            if (this._autoStartPause || !this._networkConnected || !this._autostartActivated)
            {
                return;
            }

            if (MainService.Ready)
            {
                Intent intent = new Intent(this, typeof(MainActivity));
                Intent flags = intent.AddFlags(ActivityFlags.NewTask);
                this.StartActivity(intent);
            }
            else
            {
                Intent intent = new Intent(this, typeof(SplashActivity));
                Intent flags = intent.AddFlags(ActivityFlags.NewTask);
                this.StartActivity(intent);
            }

            this._autostartActivated = false;
            this._timestampMinSpeedReached = null;
        }

        /// <summary>
        /// While disarmed, slow fixes time how long the slowness lasts; the check judges the
        /// previous fix, before the new one replaces it. Example: the first slow check stamps t =
        /// 0, and a slow check at t = 35 s gives 35000 &gt; 30000 and arms autostart. Fixes at good
        /// speed leave the stamp unchanged.
        /// </summary>
        public void OnLocationChanged(Location location)
        {
            if (!this._started)
            {
                return;
            }
            LogMessage("new location changed");

            if (!this._autostartActivated)
            {
                if ((this._bestLocation != null) && !this.IsGoodSpeedReached())
                {
                    if (!this._timestampMinSpeedReached.HasValue)
                    {
                        this._timestampMinSpeedReached = DateTime.Now;
                    }
                    else
                    {
                        var now = DateTime.Now;
                        var span = now - this._timestampMinSpeedReached;

                        if (span.Value.TotalMilliseconds > MAX_UPDATE_TIME)
                        {
                            this._autostartActivated = true;
                        }
                    }
                }
                this._bestLocation = location;
            }
            else
            {
                // While armed, the new fix is stored first so IsGoodSpeedReached judges it; a
                // launch is tried only with _screenOn set or in landscape.
                this._bestLocation = location;
                if (this._screenOn || this._deviceOrientation == Orientation.Landscape)
                {
                    if (this.IsGoodSpeedReached())
                    {
                        LogMessage("CarDetected");
                        TryStartApp();
                    }
                }
            }


        }

        /// <summary>
        /// Requests activity updates to the same pending intent as ResumeService.
        /// </summary>
        public void OnConnected(Bundle connectionHint)
        {
            LogMessage("onconnected");
            var x = ActivityRecognition.ActivityRecognitionApi.RequestActivityUpdates(this._apiClient, ACTIVATION_INTERVAL, this.GetActivityDetectionPendingIntent());
        }

        public void OnConnectionSuspended(int cause)
        {
            LogMessage("onconnectionsuspended");
            // Reconnects at once; OnConnected then requests activity updates again.
            this._apiClient.Connect();
        }

        public void OnConnectionFailed(Android.Gms.Common.ConnectionResult result)
        {
            // Failure is only logged, with no retry here.
            LogMessage("onconnectionfailed");
        }

        /// <summary>
        /// Same target service and request code 0 as _locationPendingIntent, so activity results
        /// also arrive in OnStartCommand; UpdateCurrent reuses a matching pending intent.
        /// </summary>
        private PendingIntent GetActivityDetectionPendingIntent()
        {
            Intent intent = new Intent(this, typeof(AutostartService));
            return PendingIntent.GetService(this, 0, intent, PendingIntentFlags.UpdateCurrent);
        }

        /// <summary>
        /// Names for the log line only; types not listed map to "unknown".
        /// </summary>
        private string ActivityName(int activityType)
        {
            switch (activityType)
            {
                case (int)DetectedActivity.Walking:
                    return "walking";
                case (int)DetectedActivity.Tilting:
                    return "tilting";
                case (int)DetectedActivity.OnFoot:
                    return "onfoot";
                case (int)DetectedActivity.InVehicle:
                    return "invehicle";
                case (int)DetectedActivity.Running:
                    return "running";
                case (int)DetectedActivity.OnBicycle:
                    return "onbicycle";
                case (int)DetectedActivity.Still:
                    return "still";
                default:
                    return "unknown";
            }
        }

        /// <summary>
        /// A found update pauses all listening and blocks launches; no update resumes listening.
        /// </summary>
        private void OnUpdateChecked(bool found)
        {
            string msg = "Update ";
            msg += (!found) ? "not found" : "found";

            LogMessage(msg);

            this._autoStartPause = found;

            if (this._autoStartPause)
            {
                this.PauseService();
            }
            else
            {
                this.ResumeService();
            }
        }

        /// <summary>
        /// Only records the state; TryStartApp reads it.
        /// </summary>
        private void OnNetworkChanged(bool connected)
        {
            string msg = "Network ";
            msg += (connected) ? "connected" : "disconnected";
            LogMessage(msg);
            this._networkConnected = connected;
        }

        private void LogMessage(string message)
        {
        }
    }
}
