/*
 * Signature for callbacks that receive a new Android SCO audio state.
 */
using Android.Media;

namespace SpeedcamApp.AndroidComponents.BroadcastReceivers
{
    public delegate void ScoStateChangedDelegate(ScoAudioState state);
}
