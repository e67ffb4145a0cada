using Android.Content;

namespace GE
{
    /// <summary>
    /// Broadcast actions: the screen was unlocked (I), turned on (K) or off (Q), and the widget
    /// asked for a refresh (N).
    /// </summary>
    internal static class SE
    {
        internal const string I = Intent.ActionUserPresent;
        internal const string K = Intent.ActionScreenOn;
        internal const string Q = Intent.ActionScreenOff;
        internal const string N = "com.cyradex.speedcamapp.widget.WIDGET_REFRESH";
    }
}
