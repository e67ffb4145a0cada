namespace SpeedcamApp.AndroidComponents.Settings
{
    /// <summary>
    /// Keys of the preferences the settings screens read and watch. The user-setting keys are the
    /// ones UserSettingsManager stores the values under.
    /// </summary>
    public static class Keys
    {
        public static class UserSettings
        {
            public const string SpeedAlertState = "usersettings_speedalerttype";
            public const string SpeedAlertValue = "usersettings_speedalert";
            public const string SpeedLimitValue = "usersettings_speedlimitvalue";
            public const string SpeedLimitPercent = "usersettings_speedlimitpercent";
            public const string UnitSystem = "usersettings_unitsystem";

            /// <summary>
            /// The screen entry that opens the tolerance slider; it stores no value of its own.
            /// </summary>
            public const string SpeedLimitSlider = "usersettings_speedlimitslider";
        }
    }
}
