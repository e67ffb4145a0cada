/*
 * Turns Bluetooth SCO audio state broadcasts into OnScoStateChange events for its subscribers.
 */
using Android.Content;
using Android.Media;

namespace SpeedcamApp.AndroidComponents.BroadcastReceivers
{
    public class ScoStateReceiver : BroadcastReceiver
    {
        public event ScoStateChangedDelegate OnScoStateChange;
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent == null)
                return;
            // A missing extra yields -1, which Android defines as the SCO error state, so
            // subscribers still receive a value.
            var state = (ScoAudioState)intent.GetIntExtra(AudioManager.ExtraScoAudioState, -1);
            OnScoStateChange?.Invoke(state);
        }
    }
}
