namespace GE
{
    /// <summary>
    /// Notification id of the daily route alert. It is fixed, so each alert replaces the previous
    /// one.
    /// </summary>
    internal static class LE
    {
        internal const int K = 1;
    }
}
