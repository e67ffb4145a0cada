using Android.Content;
using GE;

namespace A
{
    class ScreenStateListener : BroadcastReceiver
    {
        public event ActionReceivedHandler UserPresent;

        public event ScreenStateChangedHandler ScreenStateChanged;

        public override void OnReceive(Context context, Android.Content.Intent intent)
        {
            if (intent.Action == BroadcastActions.UserPresent)
            {
                if (null != UserPresent)
                    UserPresent();
            }
            else if (intent.Action == BroadcastActions.ScreenOn)
            {
                // The two actions share one handler and differ only in the flag: true for screen
                // on, false for screen off.
                if (null != ScreenStateChanged)
                    ScreenStateChanged(true);
            }
            else if (intent.Action == BroadcastActions.ScreenOff)
            {
                if (null != ScreenStateChanged)
                    ScreenStateChanged(false);
            }
        }

        public void Register(Context context)
        {
            // Null context returns silently, so callers need not check first.
            if (context == null)
                return;
            
            context.RegisterReceiver(this, new IntentFilter(BroadcastActions.ScreenOn));
            context.RegisterReceiver(this, new IntentFilter(BroadcastActions.ScreenOff));
        }

        public void Unregister(Context context)
        {
            if (context == null)
                return;
            
            // One call removes every filter this receiver was registered with, including both
            // added in Register.
            context.UnregisterReceiver(this);
        }
        
    }
}
