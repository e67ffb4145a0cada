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
        ARROW_MOBIL_SECTION = 20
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
        MockLocation
        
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
        RealPercentualDiff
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
        Unknown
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
        SchoolZone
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
        MenuSlidingpanel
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
    }


    /// <summary>
    /// Stored as a byte.
    /// </summary>
    public enum SpeedcamsMode : byte
    {
        Free = 0,
        All,
        Flat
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
        Sw6m = 8
    }
}
