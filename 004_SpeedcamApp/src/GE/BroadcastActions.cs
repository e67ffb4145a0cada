using Android.Content;

namespace GE
{
    /// <summary>
    /// Broadcast actions: the screen was unlocked, turned on or off, and the widget asked for
    /// a refresh.
    /// </summary>
    internal static class BroadcastActions
    {
        internal const string UserPresent = Intent.ActionUserPresent;
        internal const string ScreenOn = Intent.ActionScreenOn;
        internal const string ScreenOff = Intent.ActionScreenOff;
        internal const string WidgetRefresh = "com.cyradex.speedcamapp.widget.WIDGET_REFRESH";
    }
}
