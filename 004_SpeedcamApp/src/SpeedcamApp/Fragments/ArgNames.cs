namespace SpeedcamApp.Fragments
{
    /// <summary>
    /// Names of the fragment arguments that the list screens hand to their detail screens. Each
    /// name is the key the detail screen reads.
    /// </summary>
    internal static class ArgNames
    {
        /// <summary>
        /// Path of the video to play; VideoPreviewFragment reads it in OnCreate.
        /// </summary>
        public const string VIDEO_URI = "VIDEOPATH";

        /// <summary>
        /// Id of the trip log to show (a long); TriplogDetailFragment reads it.
        /// </summary>
        public static readonly string TRIPLOG_ID = Constants.ExtraLogId;

        /// <summary>
        /// Id of the trip log being recorded (an int); TriplogDetailFragment reads it.
        /// </summary>
        public static readonly string CURRENT_TRIPLOG_ID = Constants.ExtraLoggingId;
    }
}
