using Android.Content;
using Android.Net;

namespace Contracts.Services
{
    /// <summary>
    /// Tells whether the device has a connected network each time connectivity changes, from Start
    /// until Stop.
    /// </summary>
    public class NetworkChangeListener : BroadcastReceiver
    {
        public delegate void NetChanged(bool connected);

        public event NetChanged NetworkChanged;

        /// <summary>
        /// Reads the active network rather than the intent extras; no active network counts as
        /// disconnected.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action != ConnectivityManager.ConnectivityAction)
            {
                return;
            }

            var connManager = (ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            bool connected = connManager != null && connManager.ActiveNetworkInfo != null && connManager.ActiveNetworkInfo.IsConnected;

            if (NetworkChanged != null)
            {
                NetworkChanged(connected);
            }
        }

        public void Start(Context context)
        {
            if (context == null)
                return;

            context.RegisterReceiver(this, new IntentFilter(ConnectivityManager.ConnectivityAction));
        }

        public void Stop(Context context)
        {
            if (context == null)
                return;

            context.UnregisterReceiver(this);
        }
    }
}
