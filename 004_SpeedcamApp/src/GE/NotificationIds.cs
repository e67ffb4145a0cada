namespace GE
{
    /// <summary>
    /// Notification id of the daily route alert. It is fixed, so each alert replaces the previous
    /// one.
    /// </summary>
    internal static class NotificationIds
    {
        internal const int DailyRouteAlert = 1;
    }
}
