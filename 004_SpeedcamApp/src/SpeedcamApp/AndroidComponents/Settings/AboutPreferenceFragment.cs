using System;

using Android;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Preferences;

using A;
using SpeedcamApp.AndroidComponents;
using SpeedcamApp.AndroidComponents.Settings;
using SpeedcamApp.AndroidComponents.Teaser;
using SpeedcamApp.Activities;
using SpeedcamApp.Fragments;
using SpeedcamApp.Widget;
using Java.Lang;

namespace SpeedcamApp.AndroidComponents.Settings
{
    public class AboutPreferenceFragment : BasePreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public const string FragmentTag = "ABOUT_SETTINGS_FRAGMENT";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AddPreferencesFromResource(Resource.Xml.ui_about_preferences);

            var userSettingsManager = ((BaseActivity)Activity).UserSettingsManager;

            var appInfo = new GoogleAnalyticsDeviceInfoPublisherAndroid(Activity);
            // The version entry's summary comes from the same device-info object that supplies the
            // user agent and device ID for the feedback body.
            using (Preference versionPref = FindPreference(new Java.Lang.String(XF.K(20750))))
                versionPref.Summary = appInfo.AppVersion;

            using (Preference feedbackPref = FindPreference(new Java.Lang.String(XF.K(20783))))
            {
                // The SENDTO intent gets its target Uri from Uri.FromParts. The null fragment
                // argument leaves that Uri with only a scheme and a scheme-specific part.
                var intent = new Intent(Android.Content.Intent.ActionSendto, Android.Net.Uri.FromParts(XF.K(17494), XF.K(17507), null));
                intent.PutExtra(Android.Content.Intent.ExtraSubject, XF.K(17550));
                // The body opens with two blank lines, then the tech-data heading, the user agent
                // and the device ID, each on its own line.
                var mailIntent = intent.PutExtra(Android.Content.Intent.ExtraText, System.Environment.NewLine +
                    System.Environment.NewLine + Resources.GetString(Resource.String.settings_reporttechdata) + 
                    System.Environment.NewLine + XF.K(17567) + appInfo.DeviceUserAgent +
                    System.Environment.NewLine + XF.K(17576) + appInfo.DeviceID + XF.K(12297));

                // The chooser lets the user pick the sending app. The preference framework starts
                // this intent when the entry is tapped, so no click handler is written for it.
                feedbackPref.Intent = Android.Content.Intent.CreateChooser(intent, Resources.GetString(Resource.String.settings_feedback_chooser));
            }

            Activity.SetTitle(Resource.String.settings_menu_about);

            // ActionBar is null for activities that have no action bar, so the bar is shown only
            // when one exists.
            if (Activity.ActionBar != null)
                Activity.ActionBar.Show();
        }

        public override bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
        {
            var userSettingsManager = ((BaseActivity)Activity).UserSettingsManager;

            if (preference.Key == XF.K(20818))
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.mainFrame, new SpeedcamApp.UI.Settings.CopyrightsSettingsFragment(), XF.K(20877));
                transaction.AddToBackStack(XF.K(20934));
                transaction.Commit();
            }

            return base.OnPreferenceTreeClick(preferenceScreen, preference);
        }

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // Only list preferences are refreshed, so their summary shows the selected entry's
            // text rather than its stored value.
            using (Preference preference = FindPreference(new Java.Lang.String(key)))
            {
                if (preference is ListPreference)
                {
                    ListPreference listPreference = (ListPreference)preference;
                    listPreference.Summary = listPreference.Entry;
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // The listener is registered here and removed in OnPause, so changes made while the
            // fragment is paused do not update summaries.
            PreferenceManager.GetDefaultSharedPreferences(Activity).RegisterOnSharedPreferenceChangeListener(this);
        }

        public override void OnPause()
        {

            PreferenceManager.GetDefaultSharedPreferences(Activity).UnregisterOnSharedPreferenceChangeListener(this);
            base.OnPause();
        }
    }
}
