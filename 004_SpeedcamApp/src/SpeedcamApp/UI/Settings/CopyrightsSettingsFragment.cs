using Android.App;
using Android.OS;
using SpeedcamApp.AndroidComponents.Settings;

namespace SpeedcamApp.UI.Settings
{
    class CopyrightsSettingsFragment : BasePreferenceFragment
    {
        public const string Tag = "COPYRIGHTS_SETTINGS_FRAGMENT";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AddPreferencesFromResource(Resource.Xml.copyrightsSettings);
            Activity.SetTitle(Resource.String.title_licenses);
            if (Activity.ActionBar != null)
            {
                Activity.ActionBar.Show();
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // The title and action bar are set again on resume so they come back when this screen
            // is returned to after another screen changed them.
            Activity.SetTitle(Resource.String.title_licenses);
            if (Activity.ActionBar != null)
            {
                Activity.ActionBar.Show();
            }
        }
    }
}
