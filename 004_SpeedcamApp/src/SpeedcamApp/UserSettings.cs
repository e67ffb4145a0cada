namespace SpeedcamApp
{
    /// <summary>
    /// Preference keys of UserSettingsManager that screens watch for changes.
    /// </summary>
    internal static class UserSettings
    {
        public const string BlackBoxAutoSaveKey = "usersettings_blackbox_autoSave";
    }
}
