using Android.Content;
using GE;

namespace A
{
    class HB : BroadcastReceiver
    {
        public event UB I;

        public event CB K;

        public override void OnReceive(Context context, Android.Content.Intent intent)
        {
            if (intent.Action == SE.I)
            {
                if (null != I)
                    I();
            }
            else if (intent.Action == SE.K)
            {
                // The two actions share one handler and differ only in the flag: true for SE.K,
                // false for SE.Q.
                if (null != K)
                    K(true);
            }
            else if (intent.Action == SE.Q)
            {
                if (null != K)
                    K(false);
            }
        }

        public void Q(Context context)
        {
            // Null context returns silently, so callers need not check first.
            if (context == null)
                return;
            
            Intent n = context.RegisterReceiver(this, new IntentFilter(SE.K));
            context.RegisterReceiver(this, new IntentFilter(SE.Q));
        }

        public void N(Context context)
        {
            if (context == null)
                return;
            
            // One call removes every filter this receiver was registered with, including both
            // added in Q.
            context.UnregisterReceiver(this);
        }
        
    }
}
