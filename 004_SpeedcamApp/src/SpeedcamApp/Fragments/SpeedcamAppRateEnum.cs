namespace SpeedcamApp.Fragments
{
    /// <summary>
    /// Values of SpeedcamAppRate.Action, the rating sent for an alerted camera. The field is an
    /// int, so these are int constants. SpeedcamWarningManager.SpeedcamRate removes a personal
    /// camera (negative id) when the action is 2, which is what dismissing it means.
    /// </summary>
    internal static class SpeedcamAppRateEnum
    {
        public const int Confirm = 1;
        public const int Dismiss = 2;
    }
}
