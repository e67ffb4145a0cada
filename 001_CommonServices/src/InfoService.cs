/*
 * Watches GPS location and status events and turns them into UI-facing events for status messages,
 * speed alerts, alert sounds and drive detection. Event handlers write shared state (current
 * location, GPS status, drive flag), while a background loop started by the constructor reads it
 * every two seconds through Update, which refreshes the status message and, while GPS is
 * available, re-evaluates the speed alert. Speedcam alerts, successful reports, speed alerts and
 * trip changes also update the RateChecker counters. The speed limit service is optional and is
 * supplied later through SetSpeedLimitService; until then only the fixed speed alert mode can
 * fire.
 */
namespace CommonServices {
    using A;
    using Contracts;
    using Model;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Utils;
    
    
    /// <summary>
    ///    <para> Info service.</para>
    /// </summary>
    public class InfoService : IInfoService {
        
        private readonly IConfigurationService configurationService;
        
        private readonly IGeoLocationService locationService;
        
        private readonly IUserSettingsManager settingsManager;
        
        private readonly SpeedcamWarningManager speedcamWarningManager;
        
        private readonly TriplogService triplogService;
        
        /// <summary>
        /// Stays null until SetSpeedLimitService is called; every reader checks for null and then
        /// falls back to the fixed alert or to Unknown and zero results.
        /// </summary>
        private SpeedLimitService speedLimitService;
        
        /// <summary>
        /// Its token is passed to Task.Run and its wait handle paces the update loop; the loop ends
        /// only once this source is cancelled.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        
        /// <summary>
        /// Starts at DateTime.MinValue.
        /// </summary>
        private DateTime lastUpdate = DateTime.MinValue;
        
        /// <summary>
        /// Written by the GPS location handler and read by the loop; it may be null once an event
        /// passes a null location, which CheckSpeedAlert checks for.
        /// </summary>
        private GpsLocation currentLocation;
        
        private GpsStatusEnum gpsStatus;
        
        public RateChecker RateCheck;
        
        /// <summary>
        /// True while a speed alert has been raised and not yet cleared; lets each alert raise
        /// OnSpeedAlertChange(true, ...) once instead of on every loop tick.
        /// </summary>
        private bool speedAlertActive;
        
        /// <summary>
        /// Set when the alert sound plays and kept set until speed drops clearly below the alert
        /// speed, so one over-speed episode plays the sound only once.
        /// </summary>
        private bool alertSoundPlayed;
        
        /// <summary>
        /// Starts at Normal, the enum's zero value, so a first tick in the normal state raises no
        /// status event.
        /// </summary>
        private StatusState statusState;
        
        private bool driving;
        
        /// <summary>
        ///    <para> Initializes a new instance of the InfoService class.</para>
        /// </summary>
        /// <param name="networkService">  Network service.</param>
        /// <param name="locationService">  Location service.</param>
        /// <param name="configService">  Configuration service.</param>
        /// <param name="speedcamService">  Speedcam warning manager.</param>
        /// <param name="triplogService">  Triplog service.</param>
        /// <param name="deviceInfo">  Device info.</param>
        /// <param name="settingsManager">  Settings manager.</param>
        public InfoService(INetworkService networkService, IGeoLocationService locationService, IConfigurationService configService, SpeedcamWarningManager speedcamService, TriplogService triplogService, IDeviceInfoService deviceInfo, IUserSettingsManager settingsManager) {
            GpsLocation initialLocation;
            this.configurationService = configService;
            this.settingsManager = settingsManager;
            this.speedcamWarningManager = speedcamService;
            this.locationService = locationService;
            this.triplogService = triplogService;
            this.gpsStatus = GpsStatusEnum.Available;
            // The placeholder has speed 0, so no speed alert can fire before the first real fix
            // arrives.
            initialLocation = new GpsLocation();
            initialLocation.Accuracy = float.MaxValue;
            initialLocation.Speed = 0f;
            this.currentLocation = initialLocation;
            this.locationService.OnGpsLocationChanged += new GpsLocationChangedDelegate(this.HandleGpsLocationChanged);
            this.locationService.OnGpsStatusChanged += new GpsStatusChangedDelegate(this.HandleGpsStatusChanged);
            this.speedcamWarningManager.OnSpeedcamAlerted += new SpeedcamAlertedHandler(this.HandleSpeedcamAlerted);
            this.speedcamWarningManager.OnReportingComplete += new SpeedcamReportingCompleteHandler(this.HandleReportingComplete);
            this.cancellationTokenSource = new System.Threading.CancellationTokenSource();
            // RateChecker receives the settings manager and app version.
            this.RateCheck = new RateChecker(this.settingsManager, deviceInfo.AppVersion);
            if ((this.triplogService != null)) {
                // Seeds the trip distance from the triplog before any trip update arrives.
                this.RateCheck.TripDistance = this.triplogService.GetAllDistance();
                this.triplogService.OnTriplogUpdate += new OnTriplogUpdateHandler(this.HandleTriplogUpdate);
            }
            // Started last, after all handlers are attached and fields are set, so the first
            // Update sees a fully built object.
            Task.Run(new System.Action(this.RunUpdateLoop), this.cancellationTokenSource.Token);
        }
        /// <summary>
        ///    <para> Occurs when on status message change 
        /// <see cref="Contracts.OnStatusMessageChangeHandler" /> .</para>
        /// </summary>
        public event OnStatusMessageChangeHandler OnStatusMessageChange;
        
        /// <summary>
        ///    <para> Occurs when on speed alert change 
        /// <see cref="Contracts.OnSpeedAlertChangeHeandler" /> .</para>
        /// </summary>
        public event OnSpeedAlertChangeHeandler OnSpeedAlertChange;
        
        /// <summary>
        ///    <para> Occurs when on speed alert play sound 
        /// <see cref="Contracts.OnSpeedAlertPlaySoundHandler" /> .</para>
        /// </summary>
        public event OnSpeedAlertPlaySoundHandler OnSpeedAlertPlaySound;
        
        /// <summary>
        ///    <para> Occurs when on drive detected 
        /// <see cref="Contracts.OnDriveDetectedHandler" /> .</para>
        /// </summary>
        public event OnDriveDetectedHandler OnDriveDetected;

        /// <summary>
        /// One tick of the background loop; the speed check is skipped while GPS is not available,
        /// since the location may be stale.
        /// </summary>
        private void Update() {
            this.UpdateStatusMessage();
            if ((this.gpsStatus == GpsStatusEnum.Available)) {
                this.CheckSpeedAlert();
            }
        }
        
        /// <summary>
        ///    <para> Sets the speed limit service.</para>
        /// </summary>
        /// <param name="speedLimitService">  Speed limit service.</param>
        public void SetSpeedLimitService(SpeedLimitService speedLimitService) {
            this.speedLimitService = speedLimitService;
        }
        
        /// <summary>
        /// On a move to any non-available status, an active speed alert is cleared at once rather
        /// than waiting for the next tick, which would skip the speed check. The status message is
        /// refreshed on every call, even when the status value did not change.
        /// </summary>
        private void HandleGpsStatusChanged(GpsStatusEnum status) {
            if ((this.gpsStatus != status)) {
                if (((status != GpsStatusEnum.Available) 
                            && (this.OnSpeedAlertChange != null))) {
                    this.OnSpeedAlertChange(false, false);
                    // The active flag is cleared only in this branch, together with raising the
                    // event.
                    this.speedAlertActive = false;
                }
                this.gpsStatus = status;
            }
            this.UpdateStatusMessage();
        }
        /// <summary>
        ///    <para> Stops the drive.</para>
        /// </summary>
        public void StopDrive() {
            this.driving = false;
        }
        
        /// <summary>
        /// Reports a change of driving state only on transitions: an event with true fires when a
        /// valid fix reaches the speed threshold while not driving, and an event with false fires
        /// when a fix is missing, invalid or slower while driving. Repeated fixes in the same state
        /// raise nothing.
        /// </summary>
        private void HandleGpsLocationChanged(GpsLocation location) {
            this.currentLocation = location;
            if ((location != null)) {
                if (location.IsValid()) {
                    if ((location.Speed >= 2.7778f)) {
                        if (((this.OnDriveDetected != null) 
                                    && (this.driving == false))) {
                            this.driving = true;
                            this.OnDriveDetected(this.driving);
                        }
                        // Returns here even when already driving, so the stop branch below is
                        // reached only by null, invalid or slow fixes.
                        return;
                    }
                }
            }
            if (((this.OnDriveDetected != null) 
                        && this.driving)) {
                this.driving = false;
                this.OnDriveDetected(this.driving);
            }
        }
        
        private void HandleSpeedcamAlerted(SpeedcamDistance distance, GpsLocation location) {
            this.RateCheck.SpeedCamera = true;
        }
        
        /// <summary>
        /// Only successful reports count; other results leave the counter unchanged.
        /// </summary>
        private void HandleReportingComplete(ReportingResult result) {
            if ((result == ReportingResult.Ok)) {
                this.RateCheck.Reports = (this.RateCheck.Reports + 1);
            }
        }
        
        /// <summary>
        /// Ignores updates for any log other than the triplog's current one, and repeats for the
        /// trip already recorded, so the total distance is re-read once per new trip id.
        /// </summary>
        private void HandleTriplogUpdate(int logId) {
            if (((this.triplogService == null) 
                        || (this.triplogService.CurrentLogID != logId))) {
                return;
            }
            if ((this.RateCheck.CurrentTripId == logId)) {
                return;
            }
            this.RateCheck.CurrentTripId = logId;
            this.RateCheck.TripDistance = this.triplogService.GetAllDistance();
        }
        /// <summary>
        ///    <para> Gets the sign type.</para>
        /// </summary>
        /// <returns>
        ///    <para> sign type.</para>
        /// </returns>
        public SpeedLimitSignType GetSignType() {
            // Reports Unknown when no speed limit service is set or it is disabled.
            if (((this.speedLimitService == null) 
                        || (this.speedLimitService.Enabled == false))) {
                return SpeedLimitSignType.Unknown;
            }
            return this.speedLimitService.CurrentSignType;
        }
        /// <summary>
        ///    <para> Gets the real speed limit.</para>
        /// </summary>
        /// <returns>
        ///    <para> real speed limit.</para>
        /// </returns>
        public float GetRealSpeedLimit() {
            // Returns zero when the service is absent or disabled, and also for a limit that is
            // not positive; a NaN limit also returns zero, since NaN > 0 is false.
            if (((this.speedLimitService == null) 
                        || (this.speedLimitService.Enabled == false))) {
                return 0f;
            }
            float local = this.speedLimitService.CurrentSpeedLimit;
            if (((local > 0f) == false)) {
                return 0f;
            }
            return local;
        }
        
        /// <summary>
        /// Works out an alert speed, compares it with the current location speed, and raises or
        /// clears the alert accordingly. In the two real-limit modes the limit comes from the speed
        /// limit service plus a tolerance; in Fixed mode the user's value is converted to the same
        /// units by the metric or imperial helper. Example: limit 20 with a 10 percent setting
        /// gives tolerance 2 and alert speed 22, so a speed of 22.5 raises the alert.
        /// </summary>
        private void CheckSpeedAlert() {
            bool fromSpeedLimit = false;
            GpsLocation location = this.currentLocation;
            float speedLimit = 0f;
            float tolerance = 0f;
            bool speedLimitAlert;
            int toleranceValue;
            if ((this.speedLimitService != null)) {
                speedLimitAlert = ((this.settingsManager.SpeedAlertState == SpeedAlertState.RealFixedDiff) 
                            || (this.settingsManager.SpeedAlertState == SpeedAlertState.RealPercentualDiff));
                // When the service is enabled but the alert mode is not a real-limit mode, an
                // alert left active from that earlier mode is cleared before the Fixed check below
                // can raise a new one.
                if (((this.speedLimitService.Enabled != speedLimitAlert) 
                            && ((speedLimitAlert == false) 
                            && this.speedAlertActive))) {
                    if ((this.OnSpeedAlertChange != null)) {
                        this.OnSpeedAlertChange(false, false);
                    }
                    this.speedAlertActive = false;
                }
                if (speedLimitAlert) {
                    speedLimit = this.speedLimitService.CurrentSpeedLimit;
                    fromSpeedLimit = true;
                    if ((this.settingsManager.SpeedAlertState == SpeedAlertState.RealPercentualDiff)) {
                        // Percent tolerance scales with the limit: limit 30 and percent 10 give 3.
                        tolerance = ((speedLimit * this.settingsManager.SpeedLimitPercent) 
                                    / 100f);
                    }
                    else {
                        toleranceValue = this.settingsManager.SpeedLimitValue;
                        // A fixed tolerance of zero leaves tolerance at 0, so the alert speed
                        // equals the limit.
                        if ((toleranceValue != 0)) {
                            if ((this.settingsManager.UnitSystem == UnitSystem.Metric)) {
                                tolerance = ((float) (UnitConversionUtils.KmHToMs(((double) toleranceValue), false)));
                            }
                            else {
                                tolerance = ((float) (UnitConversionUtils.MpHToMS(((double) toleranceValue), false)));
                            }
                        }
                    }
                }
            }
            // Fixed mode is used only when no real-limit value was taken, including when the speed
            // limit service is absent.
            if (((fromSpeedLimit == false) 
                        && (this.settingsManager.SpeedAlertState == SpeedAlertState.Fixed))) {
                if ((this.settingsManager.UnitSystem == UnitSystem.Metric)) {
                    speedLimit = ((float) (UnitConversionUtils.KmHToMs(((double) this.settingsManager.SpeedAlertValue), false)));
                }
                else {
                    speedLimit = ((float) (UnitConversionUtils.MpHToMS(((double) this.settingsManager.SpeedAlertValue), false)));
                }
            }
            // In Disabled mode, or when no limit is known, speedLimit stays 0 and the condition
            // below clears any active alert instead of raising one.
            float alertSpeed = (speedLimit + tolerance);
            if (((this.OnSpeedAlertChange != null) 
                        && (this.locationService != null))) {
                if (((this.settingsManager.SpeedAlertState != SpeedAlertState.Disabled) 
                            && (speedLimit > 0f)) 
                            && (location != null) && (location.Speed > alertSpeed)) {
                    // Only the transition to active records the alert in RateCheck, raises the
                    // event and tries the sound.
                    if ((this.speedAlertActive == false)) {
                        this.RateCheck.SpeedAlert = true;
                        this.OnSpeedAlertChange(true, fromSpeedLimit);
                        this.speedAlertActive = true;
                        this.PlaySpeedAlertSound();
                    }
                }
                else if (this.speedAlertActive) {
                    this.OnSpeedAlertChange(false, false);
                    this.speedAlertActive = false;
                }
            }
            // Hysteresis for the sound: with alert speed 22 the flag stays set while speed exceeds
            // 20.61111, and clears at or below it so the next alert can play the sound again.
            if (this.alertSoundPlayed && (location != null)) {
                this.alertSoundPlayed = (location.Speed > (alertSpeed - 1.38889));
            }
        }
        
        /// <summary>
        /// Plays only when sounds are enabled in settings and not already played for the current
        /// over-speed episode.
        /// </summary>
        private void PlaySpeedAlertSound() {
            if ((this.OnSpeedAlertPlaySound != null)) {
                if ((this.settingsManager.SoundsEnabled && (this.alertSoundPlayed == false))) {
                    this.OnSpeedAlertPlaySound();
                    this.alertSoundPlayed = true;
                }
            }
        }
        
        /// <summary>
        /// Picks one status by priority: GPS disabled, then GPS inaccurate, then warnings disabled,
        /// then demonstration, then normal. An event is raised only when the chosen state differs
        /// from the stored one, so repeated ticks in the same state stay silent. Each non-normal
        /// branch returns early, so lower-priority checks are skipped.
        /// </summary>
        private void UpdateStatusMessage() {
            if ((this.locationService != null)) {
                if ((this.locationService.HasGpsEnabled() == false)) {
                    if ((this.statusState != StatusState.GpsDisabled)) {
                        this.statusState = StatusState.GpsDisabled;
                        StatusMessageChangeEventArgs args = new StatusMessageChangeEventArgs();
                        args.GpsDisabled = true;
                        args.Icon = CharacterUtils.GpsStatusOff;
                        args.MessageLangKey = TH.F(548);
                        args.Type = StatusMessageType.GPSDisabled;
                        if ((this.OnStatusMessageChange != null)) {
                            this.OnStatusMessageChange(args);
                        }
                    }
                    return;
                }
            }
            if (this.speedcamWarningManager.GPSInaccurate) {
                if ((this.statusState != StatusState.GpsInaccurate)) {
                    this.statusState = StatusState.GpsInaccurate;
                    StatusMessageChangeEventArgs args = new StatusMessageChangeEventArgs();
                    args.Icon = CharacterUtils.GpsStatusOff;
                    args.MessageLangKey = TH.F(595);
                    args.Type = StatusMessageType.GPSInaccurate;
                    if ((this.OnStatusMessageChange != null)) {
                        this.OnStatusMessageChange(args);
                    }
                    // An inaccurate fix also cancels an active speed alert, since the speed behind
                    // it is not reliable.
                    if (((this.OnSpeedAlertChange != null) 
                                && this.speedAlertActive)) {
                        this.OnSpeedAlertChange(false, false);
                        this.speedAlertActive = false;
                    }
                }
                return;
            }
            if ((this.settingsManager.WarningsEnabled == false)) {
                if ((this.statusState != StatusState.WarningsDisabled)) {
                    this.statusState = StatusState.WarningsDisabled;
                    StatusMessageChangeEventArgs args = new StatusMessageChangeEventArgs();
                    args.Icon = CharacterUtils.WarningsDisabled;
                    args.MessageLangKey = TH.F(642);
                    args.Type = StatusMessageType.WarningDisabled;
                    if ((this.OnStatusMessageChange != null)) {
                        this.OnStatusMessageChange(args);
                    }
                }
                return;
            }
            if ((this.locationService != null)) {
                if (this.locationService.IsDemonstrating()) {
                    if ((this.statusState != StatusState.Demonstrating)) {
                        this.statusState = StatusState.Demonstrating;
                        StatusMessageChangeEventArgs args = new StatusMessageChangeEventArgs();
                        args.GpsDisabled = true;
                        args.Icon = CharacterUtils.GpsStatusOk;
                        args.MessageLangKey = TH.F(699);
                        args.Type = StatusMessageType.MockLocation;
                        if ((this.OnStatusMessageChange != null)) {
                            this.OnStatusMessageChange(args);
                        }
                    }
                    return;
                }
            }
            if ((this.statusState != StatusState.Normal)) {
                this.statusState = StatusState.Normal;
                StatusMessageChangeEventArgs args = new StatusMessageChangeEventArgs();
                // The normal state clears the icon and message key, which tells listeners to hide
                // the status message.
                args.Icon = string.Empty;
                args.MessageLangKey = string.Empty;
                args.Type = StatusMessageType.None;
                if ((this.OnStatusMessageChange != null)) {
                    this.OnStatusMessageChange(args);
                }
            }
        }

        private void RunUpdateLoop() {
            bool cancelled;
            do {
                this.Update();
                // Sleeps 2000 ms between ticks; WaitOne returns true as soon as the token is
                // cancelled, which ends the loop without waiting out the full interval.
                cancelled = this.cancellationTokenSource.Token.WaitHandle.WaitOne(2000);
            }
            while ((cancelled == false));
        }
        
        /// <summary>
        /// Last status reported through OnStatusMessageChange; used only to suppress repeat events
        /// for the same state.
        /// </summary>
        private enum StatusState {
            
            Normal = 0,
            
            GpsDisabled = 1,
            
            GpsInaccurate = 2,
            
            WarningsDisabled = 3,
            
            Demonstrating = 4,
        }
    }
}
