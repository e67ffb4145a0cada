namespace Model
{
    /// <summary>
    /// Indicates the state of GPS satellite system
    /// </summary>
    public enum GpsStatusEnum
    {
        /// <summary>
        /// GPS state cannot be retrieved
        /// </summary>
        OutOfService = 1,

        /// <summary>
        /// GPS state cannot be retrieved at the moment
        /// </summary>
        TemporarilyUnavailable = 2,

        /// <summary>
        /// GPS system is available
        /// </summary>
        Available = 3,
    }

    /// <summary>
    /// Indicates the type of speedcam
    /// </summary>
    public enum SpeedcamTypeEnum
    {
        /// <summary>
        /// The numbers are not consecutive, so values should be kept exactly as they are rather
        /// than renumbered.
        /// </summary>
        SpeedCamera = 1,
        RedLightCamera = 2,
        ZoneSpeedCamera = 4,
        SpeedRedLightCamera = 6,
        CopsPlace = 9,
        InfoCamera = 10,
        DangerousPlace = 11,
        Traffic = 12,
        WeightCheck = 13,
        DistanceCheck = 14,
        Closure = 15,
        Schoolzone = 16,
        ARROW_MOBIL = 17,
        ARROW_MOBIL_TRAFFIC = 18,
        ARROW_MOBIL_PEDESTRIAN = 19,
        ARROW_MOBIL_SECTION = 20,

        /// <summary>
        /// Types that only the app's screens name (004). The server and the offline database have
        /// no known code for them, so they start at 101, clear of the server's range 1 to 20.
        /// Fixed camera combined with another check.
        /// </summary>
        FixedCombined = 101,
        /// <summary>Place where mobile cameras stand often.</summary>
        MobileFrequent = 102,
        /// <summary>Camera in a tunnel.</summary>
        Tunnel = 103,
        /// <summary>Accident.</summary>
        Accident = 104,
        /// <summary>Speed camera on a traffic-monitoring mast.</summary>
        SpeedcamOnTraffic = 105,
        /// <summary>Red-light camera that also measures speed (a caller pairs it with RedLightCamera).</summary>
        RedLightSpeedcam = 106,
        /// <summary>Speed camera of unknown kind.</summary>
        UnknownSpeedcam = 107,
        /// <summary>Time-based check of the maximum speed.</summary>
        TimeControlMaxSpeed = 108,
        /// <summary>Railway crossing camera.</summary>
        RailwayCrossing = 109,
        /// <summary>Traffic lights.</summary>
        TrafficLights = 110,
        /// <summary>Black box (shown with the dash-cam icon).</summary>
        BlackBox = 111,
        /// <summary>Comparison marker.</summary>
        Compare = 112,
        /// <summary>Police van.</summary>
        PoliceVan = 113,
        /// <summary>Hand-held (laser) speed check.</summary>
        HandHeld = 114,
        /// <summary>Hand-held speed check, 2013 kind.</summary>
        HandHeld2013 = 115,
        /// <summary>NastVigorVin camera.</summary>
        NastVigorVin = 116,
        /// <summary>Fixed camera facing forward.</summary>
        FixedForward = 117,
        /// <summary>Traffic warden.</summary>
        TrafficWarden = 118,
        /// <summary>Moving police officer.</summary>
        MovingPoliceMan = 119,
        /// <summary>Traffic-signal camera.</summary>
        TrafficSignal = 120,
        /// <summary>Light and speed camera (a caller pairs it with SpeedRedLightCamera).</summary>
        LightSpeed = 121,
        /// <summary>Temporary fixed camera.</summary>
        TEMPORARY_FIXED = 122,
        /// <summary>Red-light police check.</summary>
        RED_LIGHT_POLICE = 123,
        /// <summary>Traffic-light camera that photographs both ways.</summary>
        TRAFFIC_LIGHT_CAMERA_GEOPHOTO_BOTH = 124,
        /// <summary>Average-speed check, rear side.</summary>
        AVERAGE_SPEED_CHECK_REAR_SIDE = 125,
        /// <summary>In-car camera.</summary>
        IN_CAR_CAMERA = 126,
        /// <summary>Reported mobile speed check (report button ESPEED).</summary>
        ESpeed = 127,
        /// <summary>Reported safe zone.</summary>
        SafeZone = 128,
        /// <summary>Reported laser check.</summary>
        Laser = 129,
        /// <summary>Construction site.</summary>
        Construction = 130
    }

    /// <summary>
    /// Type of status message
    /// </summary>
    public enum StatusMessageType
    {
        /// <summary>
        /// None is zero, so a field of this type that has not been set reads as None.
        /// </summary>
        None = 0,
        WarningDisabled,
        GPSDisabled,
        GPSInaccurate,
        MockLocation,
        /// <summary>
        /// A message whose MessageLangKey is the literal text to show, not a language key.
        /// </summary>
        EXLICIT
        
    }

    /// <summary>
    /// State of speed alert
    /// </summary>
    public enum SpeedAlertState
    {
        /// <summary>
        /// Speed warning is disabled
        /// </summary>
        Disabled,

        /// <summary>
        /// Speed warning is enabled with fixed speed limit
        /// </summary>
        Fixed,

        /// <summary>
        /// Speed warning is enabled with real vs fixed difference
        /// </summary>
        RealFixedDiff,

        /// <summary>
        /// Speed warning is enabled with real vs percentual difference
        /// </summary>
        RealPercentualDiff,

        /// <summary>
        /// Speed warning is given as a sound (set for trial users on first launch)
        /// </summary>
        Sound,

        /// <summary>
        /// Speed warning is given by voice
        /// </summary>
        Voice,

        /// <summary>
        /// Speed warning is switched on by a premium purchase, mode not named
        /// </summary>
        Active
    } ;

    /// <summary>
    /// Type of speed limit sign
    /// </summary>
    public enum SpeedLimitSignType
    {
        /// <summary>
        /// Europe is zero and so is the default value.
        /// </summary>
        Europe = 0,
        US,
        Canada,
        UnitedKingdom,
        Unknown,
        /// <summary>
        /// Implied city limit (the speedometer shows it as a locked sign).
        /// </summary>
        City,
        /// <summary>
        /// Implied country-road limit (the speedometer shows it as a locked sign).
        /// </summary>
        CountryRoad,
        /// <summary>
        /// Mph sign without the distance plate under it.
        /// </summary>
        MPH_NO_DISTANCE_UNDER_SIGN
    }

    /// <summary>
    /// Available report button types. Indicates new speedcam type which user wants to report
    /// </summary>
    public enum ReportButtonType
    {
        /// <summary>
        /// Reports a speed camer
        /// </summary>
        Camera = 0,
        /// <summary>
        /// Reports a police presence
        /// </summary>
        Police,
        /// <summary>
        /// Reports a traffic jam
        /// </summary>
        Traffic,
        /// <summary>
        /// Reports an accident
        /// </summary>
         Accident,
        /// <summary>
        /// Reports a closure
        /// </summary>
        Closure,
        /// <summary>
        /// Reports a school zone
        /// </summary>
        SchoolZone,
        /// <summary>
        /// Reports a speed limit
        /// </summary>
        SpeedLimit,
        /// <summary>
        /// Reports bad weather
        /// </summary>
        BadWeather,
        /// <summary>
        /// Reports a road hazard
        /// </summary>
        RoadHazard,
        /// <summary>
        /// Reports a mobile speed check (sent as SpeedcamTypeEnum.ESpeed)
        /// </summary>
        ESPEED,
        /// <summary>
        /// Reports a laser check (sent as SpeedcamTypeEnum.Laser)
        /// </summary>
        LASER,
        /// <summary>
        /// Reports a safe zone (sent as SpeedcamTypeEnum.SafeZone)
        /// </summary>
        SAFEZONE
    }

    /// <summary>
    /// Values after Unknown are numbered implicitly; inserting or reordering members changes the
    /// value of every member after it.
    /// </summary>
    public enum AppScreen
    {
        Unknown = 0,
        TutorialWelcome, 
        TutorialFreeFeatures,
        TutorialPremiumHUD,
        TutorialPremiumBlackbox,
        TutorialPremiumSpeedlimits,
        TutorialPremiumSpeedcams,
        TutorialPremiumOverlay,
        TutorialPremiumTTS,
        TutorialTrialOffer,

        DashboardHUD,
        DashboardBlackbox,
        DashboardRadar,
        DashboardMap,

        TriplogList,
        TriplogDetailCurrent,
        TriplogDetail,

        RecordingsTemp, 
        RecordingsSaved,
        RecordingsCloud,
        RecordingDetail,

        Settings,
        SettingsAlerts,
        SettingsRegional,
        SettingsGeneral,
        SettingsOverlay,
        SettingsAbout,

        PremiumHUD,
        PremiumBlackbox,
        PremiumSpeedlimits,
        PremiumSpeedcams,
        PremiumOverlay,
        PremiumTTS,
        HtmlPromo,

        Overlay,
        PremiumFeatureDialog,
        TrialExtend,
        TrialExpired,
        SettingsWidget,

        RouteDetail,
        Help,

        Splash,
        MainActivity,
        ReportingActivity,
        ReportingSlidingPanel,
        ReportingInActivity,
        PremiumUpsellActivity,
        AutoActivationActivity,
        WaitingActivationScreen,
        DrivingModePanel,
        SearchCitySlidingpanel,
        AlertActivity,
        FavouriteSettingsSlidingpanel,
        SettingsSlidingpanel,
        MenuSlidingpanel,

        // Speedometer as tracked by its container: no parent, the two portrait layouts, and any
        // other (landscape) parent.
        Speedometer,
        PortraitSpeedometer,
        PortraitSpeedometer2,
        LandspaceSpeedometer,
        // Sound settings screen (SoundPreferenceFragment).
        SOUND_SETTINGS,
        // Speed alert setup screen (SpeedAlertSetupFragment).
        AppScreenSetupView
    }


    public enum UnitSystem
    {
        Metric = 0,
        Imperial
    }

    /// <summary>
    /// Codes are grouped by range; new values need to stay clear of the numbers already used.
    /// </summary>
    public enum ResultCode
    {
        Ok = 0,
        ServiceError = 100,
        NoData = 110,
        InvalidInput = 120,
        ForbiddenRegion = 130,
        ProxyError = 200,
        NotAllowed = 300,
        NotAuthorized = 400,
        SpeedcamIsAlreadyReported = 500,
        ExportInProgress = 510
    }

    /// <summary>
    /// Values are numbered implicitly, so members must not be reordered.
    /// </summary>
    public enum ReportingResult
    {
        Ok = 0,
        AbortedNoInternet,
        AbortedGPSInaccurate,
        AbortedGPSDisabled,
        AbortedWarningsDisabled,
        AbortedNotDriving,

        ServerError,
        NetworkError,
        ErrorNotAllowed,
        ErrorForbiddenRegion,
        AlreadyReported,
        ExportInProgress,
        SavedToNextExport,
        // Server rejected the report's address.
        AddressInvalid,
        // A camera of another type was already reported nearby.
        ReportedNear,
        // A camera was already reported, farther away.
        ReportedFar,
        // Outcome not known.
        Unknown,
    }


    /// <summary>
    /// Stored as a byte.
    /// </summary>
    public enum SpeedcamsMode : byte
    {
        Free = 0,
        All,
        Flat,
        /// <summary>
        /// Paid product other than the subscription. 3 is sent as SpeedcamsQuery.Premium; no
        /// server meaning is known for it.
        /// </summary>
        Basic
    }

    public enum PremiumExpiredEnum
    {
        None = 0,
        Trial,
        Subscription
    }

    /// <summary>
    /// Numbering starts at 1, so zero is not a defined purchase type.
    /// </summary>
    public enum InAppPurchaseType
    {
        MonthInApp = 1,
        YearInApp = 2,
        YearInAppSale = 3,
        TrialInApp = 4,
        LifetimeInApp = 5,
        YearInAppDiscount = 6,
        Sw3m = 7,
        Sw6m = 8,
        // Products of the store's other product ids. InAppService.InAppProductIds has no entry
        // for them, so RegisterPurchase fails for them as it does for TrialInApp.
        Subscription = 9,
        NoAds = 10,
        Mediapass = 11,
        DoublePass = 12
    }
}
