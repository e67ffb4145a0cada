using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using SpeedcamApp.AndroidComponents;
using SpeedcamApp.Widget;

namespace SpeedcamApp.Activities
{
    /// <summary>
    /// The launcher. It starts MainService, which MainActivity needs ready, then opens
    /// MainActivity with what the widget, the notification or autostart asked for, and closes.
    /// </summary>
    [Activity(Label = "@string/ApplicationName", MainLauncher = true, NoHistory = true, Theme = "@style/Theme.Splash")]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!MainService.Ready)
            {
                StartService(new Intent(this, typeof(MainService)));
            }

            var mainIntent = new Intent(this, typeof(MainActivity));
            if (Intent.Extras != null)
            {
                mainIntent.PutExtras(Intent.Extras);
            }
            var action = Intent.Action;
            // The widget's header asks for its settings, a route row for the route's detail.
            if (action == SpeedcamappWidgetProvider.AppWidgetEnabledAction)
            {
                action = WidgetConstants.MSG_WIDGET_SETTINGS;
            }
            else if (action == SpeedcamappWidgetProvider.AppWidgetUpdateAction && Intent.HasExtra(SpeedcamappWidgetProvider.ShowRoutePlaceIdKey))
            {
                var placeId = Intent.GetStringExtra(SpeedcamappWidgetProvider.ShowRoutePlaceIdKey);
                var place = new PlaceDataManager(this).GetPlaces().FirstOrDefault(x => x != null && x.PlaceId == placeId);
                action = WidgetConstants.MSG_SHOW_ROUTE_DETAIL;
                if (place != null && place.HasRoute())
                {
                    mainIntent.PutExtra(WidgetConstants.EXTRA_ROUTE_INFO, place.LastRouteInfo.ToJson());
                }
            }
            if (!string.IsNullOrEmpty(action) && action != Intent.ActionMain)
            {
                // MainActivity acts on the action only when it comes as a notification.
                mainIntent.SetAction(action);
                mainIntent.PutExtra(Constants.Extras.NOTIFICATION, 0);
            }
            StartActivity(mainIntent);
            Finish();
        }
    }
}
