/*
 * Hosts the widget list adapter: for each bound intent it creates a RemoteViewsFactory on the
 * application context and passes it the intent so the factory learns its widget id.
 */
using Android.App;
using Android.Content;
using Android.Widget;

namespace SpeedcamApp.Widget
{
    [Service(Exported = false, Permission = "android.permission.BIND_REMOTEVIEWS")]
    internal class RouteListService : RemoteViewsService
    {
        public RouteListService()
        {
        }

        public override RemoteViewsService.IRemoteViewsFactory OnGetViewFactory(Intent intent)
        {
            return new RemoteViewsFactory(this.ApplicationContext, intent);
        }
    }
}
