/*
 * Callback signatures for a chosen folder path and for a clicked switch preference.
 */
using Android.Preferences;

namespace SpeedcamApp.AndroidComponents.Settings
{
    public delegate void DirectorySelected(string folder);

    public delegate void OnSwitchClickedHandler(SwitchPreference pref);
}
