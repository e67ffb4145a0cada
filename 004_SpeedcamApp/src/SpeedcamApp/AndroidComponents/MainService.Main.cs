using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using A;
using AndroidServices;
using CommonServices;
using CommonServices.EventTracking;
using Contracts;
using Model;
using SpeedcamApp.Widget;
using Utils;

namespace SpeedcamApp.AndroidComponents
{
    /// <summary>
    /// The app's background service. It creates the services of the app, keeps them for the
    /// screens, and raises their events again under the names the screens subscribe to. It also
    /// gives the warnings their sound and voice, and shows the overlay while no screen is visible.
    /// </summary>
    [Service]
    public partial class MainService : Service
    {
        /// <summary>
        /// Broadcast once, at the end of OnCreate, after Ready is set. A receiver can then use
        /// Instance and its services.
        /// </summary>
        public const string TheAppServicesStartedAction = "com.cyradex.speedcamapp.APP_SERVICES_STARTED";

        /// <summary>
        /// Google Analytics property of the app; the real id is not part of this source.
        /// </summary>
        private const string GaTrackingId = "<tracking-id>";

        /// <summary>
        /// Set at the start of OnCreate, before any service exists, and cleared in OnDestroy. Check
        /// Ready before using a service through it.
        /// </summary>
        public static MainService Instance { get; private set; }

        /// <summary>
        /// True from the end of OnCreate until Deactivate: every service below exists.
        /// </summary>
        public static bool Ready { get; private set; }

        private UserSettingsManager userSettings;
        private IDeviceInfoService deviceInfo;
        private IConfigurationService configuration;
        private SoundManager soundManager;
        private SpeedcamOverlayManager overlayManager;
        /// <summary>
        /// Starts false, so until ActivityResumed is called the handlers treat the app as having no
        /// visible screen.
        /// </summary>
        private bool activityVisible;

        public AndroidLoggingService LoggingService { get; private set; }
        public AndroidFileStorage FileStorage { get; private set; }
        public AndroidNetworkService NetworkService { get; private set; }
        public AndroidGeoLocationService GeoLocationService { get; private set; }
        public AndroidGeocoderService GeocoderService { get; private set; }
        public SpeedcamManager SpeedcamManager { get; private set; }
        public SpeedcamWarningManager SpeedcamWarningManager { get; private set; }

        /// <summary>
        /// Speed limits are a premium feature: null until SetPremiumActive(true).
        /// </summary>
        public SpeedLimitService SpeedlimitService { get; private set; }
        public TriplogService TriplogService { get; private set; }
        public InfoService InfoService { get; private set; }
        public EventTrackingService EventTrackingService { get; private set; }
        public VoiceManager VoiceManager { get; private set; }
        public AndroidCrashDetector CrashDetector { get; private set; }
        public AndroidVideoRecorder BlackboxVideoRecorder { get; private set; }
        public BlackboxCloudService BlackboxCloudService { get; private set; }

        /// <summary>
        /// These last values let a screen that subscribes later read the current state without
        /// waiting for the next event. Each stays null or false until its first event.
        /// </summary>
        public GpsLocation LastLocation { get; private set; }
        public SpeedcamDistance AlertedSpeedcam { get; private set; }
        public DangerZone AlertedZone { get; private set; }
        public StatusMessageChangeEventArgs LastStatusMessage { get; private set; }

        /// <summary>
        /// The status shown on the main screen; it is the last status message.
        /// </summary>
        public StatusMessageChangeEventArgs MainActivityUiState => LastStatusMessage;
        public bool SpeedalertVisible { get; private set; }
        public bool LastDriveDetected { get; private set; }

        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event OnSpeedAlertChangeHeandler OnSpeedAlertChange;
        public event SpeedlimitChangeHandler OnSpeedLimitChange;
        public event SpeedlimitRoadChangeHandler OnSpeedLimitRoadChange;
        public event BlackboxStatusChange OnBlackboxStatusChange;
        public event OnStatusMessageChangeHandler OnStatusMessageChange;
        public event SpeedcamAlertedHandler OnSpeedcamAlerted;
        public event NoSpeedcamAlertedHandler OnNoSpeedcamAlerted;
        public event ZoneAlertedHandler OnZoneAlerted;
        public event NoZoneAlerted OnNoZoneAlerted;
        public event OnDriveDetectedHandler OnDriveDetected;
        public event OnTriplogUpdateHandler OnTriplogUpdate;
        public event OnTriplogsUpdateHandler OnTriplogsUpdate;

        /// <summary>
        /// The service is started, not bound; screens reach it through Instance.
        /// </summary>
        public override IBinder OnBind(Intent intent) => null;

        /// <summary>
        /// Services are built in dependency order. Each constructor gets only services made above
        /// it, so moving a line above one of its arguments passes null.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();
            Instance = this;

            userSettings = new UserSettingsManager(this);
            LoggingService = new AndroidLoggingService(this);
            FileStorage = new AndroidFileStorage(PackageName);
            deviceInfo = new GoogleAnalyticsDeviceInfoPublisherAndroid(this);
            configuration = new ConfigurationService();

            NetworkService = new AndroidNetworkService(this);
            // Unregistered in Deactivate.
            NetworkService.RegisterBroadcastReceiver();
            GeoLocationService = new AndroidGeoLocationService(this, FileStorage);
            GeoLocationService.OnGpsLocationChanged += HandleGpsLocationChanged;
            GeocoderService = new AndroidGeocoderService(this);

            TriplogService = new TriplogService(LoggingService, GeoLocationService, new AndroidTriplogSQLiteHelper());
            SpeedcamManager = new SpeedcamManager(LoggingService, NetworkService, deviceInfo, userSettings, new AndroidSpeedcamsSQLiteHelper());
            SpeedcamWarningManager = new SpeedcamWarningManager(SpeedcamManager, configuration, LoggingService, GeoLocationService, GeocoderService, NetworkService, deviceInfo, userSettings);
            InfoService = new InfoService(NetworkService, GeoLocationService, configuration, SpeedcamWarningManager, TriplogService, deviceInfo, userSettings);

            // Agents are called in this order.
            EventTrackingService = new EventTrackingService(new List<IEventTrackingAgent>
            {
                new InfinarioTrackingAgent(deviceInfo),
                new GaTrackingAgent(this, GaTrackingId, false),
                new AndroidLogTrackingAgent()
            }, LoggingService);

            soundManager = new SoundManager(this, userSettings);
            // TTS is set up from the settings read once here; later changes to them take effect
            // only through VoiceManager.
            VoiceManager = new VoiceManager(this, soundManager) { Enabled = userSettings.TtsEnabled };
            if (userSettings.TtsEnabled)
                VoiceManager.SetupTts(userSettings.TtsEngine, userSettings.TtsLanguage);
            CrashDetector = new AndroidCrashDetector(this);
            BlackboxVideoRecorder = new AndroidVideoRecorder(this, FileStorage, GeoLocationService, userSettings, CrashDetector, InfoService);
            BlackboxCloudService = new BlackboxCloudService(BlackboxVideoRecorder, userSettings, deviceInfo, LoggingService);
            // UnitSystem is read again in ActivityPaused.
            overlayManager = new SpeedcamOverlayManager(this, userSettings) { UnitSystem = userSettings.UnitSystem };

            // Wired only after every service exists, because the handlers use overlayManager,
            // soundManager and VoiceManager.
            WireServiceEvents();

            // Ready becomes true only after the wiring, and the broadcast follows it.
            Ready = true;
            SendBroadcast(new Intent(TheAppServicesStartedAction));
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Sticky: Android may restart the service with a null intent. The intent is not read
            // here.
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            // Deactivate runs before Instance is cleared; it does nothing if it already ran.
            Deactivate();
            Instance = null;
            base.OnDestroy();
        }

        private void HandleGpsLocationChanged(GpsLocation location)
        {
            LastLocation = location;
            // The overlay speed updates only while no screen is visible and the speed overlay is
            // up.
            if (!activityVisible && overlayManager.SpeedOverlayActive)
                overlayManager.UpdateSpeed(location.Speed);
            // Raised after LastLocation is updated, so a handler reading LastLocation sees this
            // location.
            OnGpsLocationChanged?.Invoke(location);
        }

        private void WireServiceEvents()
        {
            InfoService.OnStatusMessageChange += args =>
            {
                // Stored before the event, so MainActivityUiState matches what the subscribers
                // get.
                LastStatusMessage = args;
                OnStatusMessageChange?.Invoke(args);
            };
            InfoService.OnSpeedAlertChange += (visible, fromSpeedLimit) =>
            {
                SpeedalertVisible = visible;
                // The overlay follows the alert only while no screen is visible.
                if (!activityVisible)
                    overlayManager.SetSpeedalert(visible);
                OnSpeedAlertChange?.Invoke(visible, fromSpeedLimit);
            };
            InfoService.OnSpeedAlertPlaySound += () => PlaySound(Resource.Raw.speedalert);
            InfoService.OnDriveDetected += driving =>
            {
                LastDriveDetected = driving;
                OnDriveDetected?.Invoke(driving);
            };

            SpeedcamWarningManager.OnSpeedcamAlerted += (speedcam, location) =>
            {
                // Sound and voice only for a camera that was not the one alerted before.
                bool isNew = AlertedSpeedcam == null || AlertedSpeedcam.Speedcam.SpeedcamId != speedcam.Speedcam.SpeedcamId;
                // Stored after the comparison. Later alerts with the same SpeedcamId stay silent
                // until OnNoSpeedcamAlerted clears it, even when they arrive as new objects.
                AlertedSpeedcam = speedcam;
                if (isNew)
                {
                    PlaySound(Resource.Raw.camwarning);
                    Speak(GetWarningTextId(speedcam.Speedcam.Type));
                }
                // The overlay warning needs no visible screen, the overlay for other apps, and
                // warnings turned on in it.
                if (!activityVisible && userSettings.OverlayEnabledForOtherApps && userSettings.OverlayShowWarnings)
                    overlayManager.ShowSpeedcamWarning(speedcam, location);
                OnSpeedcamAlerted?.Invoke(speedcam, location);
            };
            SpeedcamWarningManager.OnNoSpeedcamAlerted += () =>
            {
                // Cleared here, so the next alert sounds again, even for the same camera.
                AlertedSpeedcam = null;
                // Hidden whenever it is shown, whether or not a screen is visible.
                if (overlayManager.WarningOverlayActive)
                    overlayManager.HideSpeedcamWarning();
                OnNoSpeedcamAlerted?.Invoke();
            };
            SpeedcamWarningManager.OnZoneAlerted += zone =>
            {
                // Zones work the same way as cameras, compared by Id.
                if (AlertedZone == null || AlertedZone.Id != zone.Id)
                {
                    PlaySound(Resource.Raw.zonewarning);
                    Speak(Resource.String.TTS_dangerzoneWarning);
                }
                AlertedZone = zone;
                OnZoneAlerted?.Invoke(zone);
            };
            SpeedcamWarningManager.OnNoZoneAlerted += () =>
            {
                AlertedZone = null;
                OnNoZoneAlerted?.Invoke();
            };

            TriplogService.OnTriplogUpdate += triplogId => OnTriplogUpdate?.Invoke(triplogId);
            TriplogService.OnTriplogsUpdate += () => OnTriplogsUpdate?.Invoke();
            BlackboxVideoRecorder.OnBlackboxStatusChange += message => OnBlackboxStatusChange?.Invoke(message);
        }

        /// <summary>
        /// Called for each new SpeedLimitService. A stopped one is dropped with its handlers still
        /// attached.
        /// </summary>
        private void WireSpeedLimitEvents()
        {
            SpeedlimitService.OnSpeedlimitChange += (speedLimit, signType) =>
            {
                if (!activityVisible && userSettings.OverlayEnabledForOtherApps && userSettings.OverlayShowSpeedlimits)
                    overlayManager.ShowSpeedlimit(speedLimit, signType);
                OnSpeedLimitChange?.Invoke(speedLimit, signType);
            };
            SpeedlimitService.OnSpeedlimitRoadChange += () => OnSpeedLimitRoadChange?.Invoke();
        }

        /// <summary>
        /// The voice text of a camera's warning.
        /// </summary>
        private static int GetWarningTextId(SpeedcamTypeEnum type)
        {
            // Any other type, including one added later, gets the generic camera text.
            switch (type)
            {
                case SpeedcamTypeEnum.RedLightCamera:
                case SpeedcamTypeEnum.SpeedRedLightCamera:
                    return Resource.String.TTS_redLightCamWarning;
                case SpeedcamTypeEnum.CopsPlace:
                    return Resource.String.TTS_policeWarning;
                case SpeedcamTypeEnum.Schoolzone:
                    return Resource.String.TTS_schoolzoneWarning;
                case SpeedcamTypeEnum.Traffic:
                    return Resource.String.TTS_trafficWarning;
                case SpeedcamTypeEnum.Closure:
                    return Resource.String.TTS_closureWarning;
                case SpeedcamTypeEnum.DangerousPlace:
                    return Resource.String.TTS_dangerzoneWarning;
                default:
                    return Resource.String.TTS_speedCamWarning;
            }
        }

        /// <summary>
        /// async void: the caller cannot await or catch. Every exception must be caught here, or it
        /// escapes to the synchronization context.
        /// </summary>
        private async void PlaySound(int resourceId)
        {
            try
            {
                await soundManager.PlaySound(resourceId);
            }
            catch (Exception ex)
            {
                LoggingService.Error("Warning sound failed", ex);
            }
        }

        private async void Speak(int textId)
        {
            // Without a voice the warning is silent here; the sound is played separately.
            if (!VoiceManager.Available())
                return;
            try
            {
                await VoiceManager.Speak(textId);
            }
            catch (Exception ex)
            {
                LoggingService.Error("Voice warning failed", ex);
            }
        }

        public void ReportTrap(SpeedcamTypeEnum type, bool mySide)
        {
            SpeedcamWarningManager.ReportTrap(type, mySide);
        }

        public void ShowToast(int textId, ToastLength length)
        {
            // A Toast must be shown on the main looper. Posting lets this be called from any
            // thread.
            new Handler(MainLooper).Post(() => Toast.MakeText(this, textId, length).Show());
        }

        /// <summary>
        /// Speed limits run only while premium is active; without it the overlay shows the locked sign.
        /// </summary>
        public void SetPremiumActive(bool isActive)
        {
            // Created only when none exists, so a repeated true keeps the same instance and its
            // wiring.
            if (isActive && SpeedlimitService == null)
            {
                SpeedlimitService = new SpeedLimitService(LoggingService, GeoLocationService, FileStorage, deviceInfo, NetworkService, configuration, userSettings);
                WireSpeedLimitEvents();
            }
            else if (!isActive && SpeedlimitService != null)
            {
                SpeedlimitService.StopService();
                SpeedlimitService = null;
            }
            // Runs on every call, whether or not the service changed.
            overlayManager.SpeedlimitLock = !isActive;
            // Receives null while premium is inactive.
            SpeedcamWarningManager.SetSpeedLimitService(SpeedlimitService);
            InfoService.SetSpeedLimitService(SpeedlimitService);
        }

        /// <summary>
        /// Sends the home-to-work and work-to-home route alerts the user has turned on, once after
        /// each change of their settings.
        /// </summary>
        public async void SendDailyAlert()
        {
            // The flag is set only after every enabled request succeeded, so a failure leaves it
            // false and the next call sends both again.
            if (userSettings.RouteAlertsDataSent)
                return;
            var places = new PlaceDataManager(this);
            // The first valid place of each type is used. Without both places nothing is sent and
            // the flag stays as it was.
            var home = places.GetPlaces(PlaceType.Home).FirstOrDefault(x => x != null && x.IsValidPosition());
            var work = places.GetPlaces(PlaceType.Work).FirstOrDefault(x => x != null && x.IsValidPosition());
            if (home == null || work == null)
                return;
            try
            {
                using (var client = new SpeedometerApiHttpClient(deviceInfo.DeviceUserAgent, false))
                {
                    // Starts true: with neither alert enabled, nothing is sent and the flag is set
                    // anyway.
                    bool sent = true;
                    // DailyAlertsGcmService answers WorkToHomeId with home to work and HomeToWorkId
                    // with work to home, so each id is registered for that direction.
                    if (userSettings.HomeToWorkAlertEnabed)
                        sent &= await client.UpdateRouteAlertProfile(GetRouteAlertQuery(DailyAlertsGcmService.WorkToHomeId, home, work, userSettings.HomeToWorkAlertTime));
                    // &= does not short-circuit, so this request is sent even when the first one
                    // failed.
                    if (userSettings.WorkToHomeAlertEnabed)
                        sent &= await client.UpdateRouteAlertProfile(GetRouteAlertQuery(DailyAlertsGcmService.HomeToWorkId, work, home, userSettings.WorkToHomeAlertTime));
                    // An exception skips this line, so the flag stays false.
                    userSettings.RouteAlertsDataSent = sent;
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error("Daily alert was not sent", ex);
            }
        }

        private UpdateRouteAlertProfileQuery GetRouteAlertQuery(string alertName, PlaceData origin, PlaceData destination, int alertTime)
        {
            // alertTime must fit in a short (-32768 to 32767). A larger value wraps: 40000 becomes
            // -25536.
            return new UpdateRouteAlertProfileQuery
            {
                DeviceId = deviceInfo.DeviceID,
                AlertName = alertName,
                OriginLatitude = GeoUtils.ToCyradexCoordinate(origin.Lat),
                OriginLongitude = GeoUtils.ToCyradexCoordinate(origin.Lon),
                DestinationLatitude = GeoUtils.ToCyradexCoordinate(destination.Lat),
                DestinationLongitude = GeoUtils.ToCyradexCoordinate(destination.Lon),
                AlertTime = (short)alertTime,
                AlertOnWeekend = userSettings.WeekendAlert,
                TimeZoneIana = TimeZoneInfo.Local.Id
            };
        }

        /// <summary>
        /// A screen is visible: the overlay gives way to it.
        /// </summary>
        public void ActivityResumed()
        {
            // Set before the overlays stop, so handlers running after this no longer draw on them.
            activityVisible = true;
            overlayManager.StopAllOverlays();
        }

        /// <summary>
        /// No screen is visible: the overlay shows the speed over other apps, if the user wants it.
        /// </summary>
        public void ActivityPaused()
        {
            activityVisible = false;
            // Read again here, so a unit change made while a screen was visible reaches the
            // overlay.
            overlayManager.UnitSystem = userSettings.UnitSystem;
            // Only the speed overlay starts here; warnings and speed limits appear when their
            // events arrive.
            if (userSettings.OverlayEnabledForOtherApps && userSettings.OverlayShowSpeed)
                overlayManager.ShowSpeedOverlay();
        }

        /// <summary>
        /// Stops the services: GPS, network watch, overlay, voice, sound and the service itself.
        /// </summary>
        public void Deactivate()
        {
            // Makes repeated calls do nothing. OnDestroy calls this again after StopSelf.
            if (!Ready)
                return;
            // Cleared first, so a nested call returns at the guard. Instance stays set until
            // OnDestroy.
            Ready = false;
            GeoLocationService.DisableLocationUpdates();
            NetworkService.UnregisterBroadcastReceiver();
            // Null while premium is inactive.
            SpeedlimitService?.StopService();
            overlayManager.StopAllOverlays();
            VoiceManager.Shutdown();
            soundManager.Deactivate();
            // Last, after everything is stopped; it leads to OnDestroy.
            StopSelf();
        }
    }
}
