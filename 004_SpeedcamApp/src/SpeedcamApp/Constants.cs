namespace SpeedcamApp
{
    /// <summary>
    /// Keys and request codes shared by the update flow and permission handling; each request code
    /// is distinct so results can be told apart.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Keys of the sound settings screen: the master sound switch and the voice and beep
        /// entries that follow it. The switch and voice keys are those UserSettingsManager stores
        /// SoundsEnabled and TtsEnabled under.
        /// </summary>
        public const string SETTINGS_SOUNDS_ENABLED_SWITCH = "usersettings_sound";
        public const string SETTINGS_SOUNDS_TTS = "usersettings_tts";
        public const string SETTINGS_SOUNDS_BEEPS = "usersettings_sound_beeps";

        /// <summary>
        /// Fragment arguments of the trip log detail screen: the log shown, and the log being
        /// recorded when the list was built.
        /// </summary>
        public static readonly string ExtraLogId = "TRIPLOG_ID";
        public static readonly string ExtraLoggingId = "CURRENT_TRIPLOG_ID";

        public static class UPDATE_MODE
        {
            public static readonly string TITLE = "title";
            public static readonly string MESSAGE = "message";
            public static readonly string URL = "url";
            public static readonly string OPTIONALINSTALL = "optionalInstall";
        }

        public static class REQUESTCODE
        {
            public static readonly int PERMISSION = 1000;
            public static readonly int INSTALL = 1001;
            public static readonly int UPDATE = 1002;
        }

        /// <summary>
        /// Extras of the intents that open MainActivity.
        /// </summary>
        public static class Extras
        {
            public const string NOTIFICATION = "notification";
            public const string TEASER_SCREEN = "teaserScreen";
        }

        /// <summary>
        /// Preference keys whose change rebuilds the blackbox recorder's folders.
        /// </summary>
        public static class Settings
        {
            public const string BlackboxVideoParameters = "usersettings_blackbox_videoQuality";
            public const string BlackboxSavingLocation = "usersettings_blackbox_customFolder";
        }

        public const string WarningFragmentTag = "WarningFragmentTag";

        /// <summary>
        /// The app-name placeholder in the purchase and rating texts, and what replaces it.
        /// </summary>
        public const string PurchaseMessageAppname = "{appname}";
        public const string PurchaseMessageAppnameReplacement = "SpeedcamApp";
        public const string RateAppnameTag = "{appname}";
    }
}
