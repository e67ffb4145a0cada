/*
 * Turns Android broadcasts into two C# events. Connectivity changes raise OnConnectivityAction.
 * Multi-item share broadcasts, and broadcasts whose action is this class's full type name, raise
 * OnDataShare. Callers subscribe to the events, call TryRegisterIn with a context, and later call
 * TryUnregisterIn with that same context.
 */
using Android.App;
using Android.Content;
using Android.Net;

namespace SpeedcamApp.AndroidComponents.Receivers
{
    class MyReceiver: BroadcastReceiver
    {
        public delegate void OnConnectivityActionCallback();
        public delegate void OnDataShareCallback();

        public event OnConnectivityActionCallback OnConnectivityAction;
        public event OnDataShareCallback OnDataShare;

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == ConnectivityManager.ConnectivityAction)
            {
                this.OnConnectivityAction?.Invoke();
            }

            // The second action is the runtime type's full name, the same string registered in
            // TryRegisterIn, so any sender broadcasting that name triggers OnDataShare.
            if (intent.Action == Intent.ActionSendMultiple || intent.Action == this.GetType().FullName)
            {
                this.OnDataShare?.Invoke();
            }
        }

        public void TryRegisterIn(Context context)
        {
            if (context == null)
            {
                return;
            }
            // The same receiver is registered three times, once per action, and each of these
            // broadcasts reaches OnReceive.
            context.RegisterReceiver(this, new IntentFilter(ConnectivityManager.ConnectivityAction));
            context.RegisterReceiver(this, new IntentFilter(Intent.ActionSendMultiple));
            context.RegisterReceiver(this, new IntentFilter(this.GetType().FullName));
        }

        public void TryUnregisterIn(Context context)
        {
            if (context == null)
            {
                return;
            }
            // One call removes this receiver from all three filters added by TryRegisterIn.
            context.UnregisterReceiver(this);
        }
    }
}
