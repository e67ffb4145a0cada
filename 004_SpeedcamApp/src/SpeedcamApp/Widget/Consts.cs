namespace AndroidServices
{
    /// <summary>
    /// Constants of the Android log output.
    /// </summary>
    internal static class Consts
    {
        /// <summary>
        /// Tag of the app's Android log lines, the same one LogHelper writes under.
        /// </summary>
        public const string TAG = "SpeedcamApp";
    }
}
