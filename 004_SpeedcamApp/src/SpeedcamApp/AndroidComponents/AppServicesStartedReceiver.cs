using Android.Content;

namespace SpeedcamApp.AndroidComponents
{
    /// <summary>
    /// Raises AppServicesStarted when the app's services announce that they have started
    /// (MainService.TheAppServicesStartedAction). The caller registers it for that action.
    /// </summary>
    public class AppServicesStartedReceiver : BroadcastReceiver
    {
        public delegate void AppServicesStartedHandler();

        public event AppServicesStartedHandler AppServicesStarted;

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == MainService.TheAppServicesStartedAction)
            {
                if (AppServicesStarted != null)
                {
                    AppServicesStarted();
                }
            }
        }
    }
}
