namespace SpeedcamApp.AndroidUtils
{
    /// <summary>
    /// Shared-preference keys that screens watch for changes.
    /// </summary>
    public static class Toolset
    {
        /// <summary>
        /// Key of the last known speed limit; the speedometer redraws its limit sign when it
        /// changes.
        /// </summary>
        public const string PremiumNavigationLastKnownSpeedLimit = "PremiumNavigationLastKnownSpeedLimit";
    }
}
