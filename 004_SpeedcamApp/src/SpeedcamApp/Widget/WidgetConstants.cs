namespace SpeedcamApp.Widget
{
    /// <summary>
    /// What the widget and the daily-alert notification ask MainActivity to show: the intent
    /// actions and their extras.
    /// </summary>
    public static class WidgetConstants
    {
        /// <summary>
        /// The widget's header opens the widget settings.
        /// </summary>
        public const string MSG_WIDGET_SETTINGS = "com.cyradex.speedcamapp.WIDGET_SETTINGS";
        public const string MSG_SHOW_ROUTE_DETAIL = "com.cyradex.speedcamapp.SHOW_ROUTE_DETAIL";
        public const string MSG_OPEN_STOP_REASON = "com.cyradex.speedcamapp.OPEN_STOP_REASON";
        public const string EXTRA_ROUTE_INFO = "com.cyradex.speedcamapp.ROUTE_INFO";
        public const string EXTRA_EXTERNAL_ID = "com.cyradex.speedcamapp.EXTERNAL_ID";
    }
}
