using Android.Content;
using Android.OS;
using SpeedcamApp.Widget;

namespace SpeedcamApp.AndroidComponents.Settings
{
    /// <summary>
    /// Tells the home-screen widgets that the places changed, the same way the widget's own
    /// refresh alarm and buttons do.
    /// </summary>
    internal static class PlaceWidgetUpdater
    {
        /// <summary>
        /// Asks every widget to reload its list of places.
        /// </summary>
        public static void UpdateAll(Context context)
        {
            context.SendBroadcast(new Intent(SpeedcamappWidgetProvider.AppWidgetRefreshAction));
        }

        /// <summary>
        /// Recomputes the route to the place, from the start place when one is given and otherwise
        /// from the current position.
        /// </summary>
        public static void UpdatePlace(Context context, string placeId, string startPlaceId)
        {
            Bundle extras = null;
            if (!string.IsNullOrEmpty(startPlaceId))
            {
                extras = new Bundle();
                extras.PutString(PlaceDataProvider.ExtraPlaceIdKey, startPlaceId);
            }

            context.ContentResolver.Call(PlaceDataProvider.ContentUri, PlaceDataProvider.UpdateRouteInfoMethod, placeId, extras);
        }
    }
}
