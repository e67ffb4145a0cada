/*
 * Builds the sound settings screen from the sounds preference XML. The text-to-speech and beep
 * entries are enabled only while the user settings report sounds enabled; this is checked at
 * creation and again whenever the sound switch changes. Tapping the text-to-speech entry opens
 * voice setup when premiumActive is set, or else shows a dialog offering the premium teaser, with
 * event tracking. The fragment listens to default shared preferences between OnResume and OnPause
 * to keep list summaries and dependent entries current.
 */
using Android.Content;
using Android.OS;
using Android.Preferences;
using SpeedcamApp.Activities;
using Model;
using Android.App;

namespace SpeedcamApp.AndroidComponents.Settings
{
    public class SoundPreferenceFragment : BasePreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public const string FragmentTag = "SOUNDS_SETTINGS_FRAGMENT";

        public SoundPreferenceFragment() : base() { }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AddPreferencesFromResource(Resource.Xml.sounds);

            // Without a BaseActivity or its settings manager, both entries keep the enabled state
            // given in the XML.
            BaseActivity activity = Activity as BaseActivity;
            if (activity != null)
            {
                if (activity.UserSettingsManager != null)
                {
                    using (var pref = this.FindPreference(new Java.Lang.String(Constants.SETTINGS_SOUNDS_TTS)))
                    {
                        pref.Enabled = activity.UserSettingsManager.SoundsEnabled;
                    }
                    using (var pref = this.FindPreference(new Java.Lang.String(Constants.SETTINGS_SOUNDS_BEEPS)))
                    {
                        pref.Enabled = activity.UserSettingsManager.SoundsEnabled;
                    }
                }
            }

            Activity.SetTitle(Resource.String.sound_settings);

            if (Activity.ActionBar != null)
            {
                Activity.ActionBar.Show();
            }
        }

        /// <summary>
        /// Only the text-to-speech key gets extra handling; every click still reaches the base
        /// handler.
        /// </summary>
        public override bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
        {
            var userSettingsManager = ((BaseActivity)Activity).UserSettingsManager;

            if (preference.Key == Constants.SETTINGS_SOUNDS_TTS)
            {
                if (premiumActive)
                {
                    // Replaces the current screen with voice setup and adds it to the back stack,
                    // so back returns here.
                    FragmentTransaction ft = FragmentManager.BeginTransaction();
                    ft.Replace(Resource.Id.fragment_container, new VoiceSetupFragment(), VoiceSetupFragment.FragmentTag);
                    ft.AddToBackStack(null);
                    ft.Commit();
                }
                else
                {
                    AlertDialog.Builder alertbuilder = new AlertDialog.Builder(Activity).SetIcon(Resource.Drawable.warning).SetTitle(Resources.GetString(Resource.String.attention)).SetMessage(Resources.GetString(Resource.String.tts_premium_recall)).SetCancelable(true);
                    alertbuilder.SetPositiveButton(Resources.GetString(Resource.String.activate), (sender, eia) =>
                    {
                        ShowPremiumFragment(SpeedcamApp.AndroidComponents.Teaser.TeaserScreenEnum.TTS);
                        MainActivity mainActivity = Activity as MainActivity;
                        if (mainActivity != null && mainActivity.EventTrackingService != null)
                            mainActivity.EventTrackingService.LockedFeatureClicked(AppScreen.SOUND_SETTINGS, Model.EventTracking.PremiumFeature.TTS);
                    });
                    alertbuilder.SetNegativeButton(Resources.GetString(Resource.String.close), (sender, eia) => { MainService.Instance.EventTrackingService.SetScreen(AppScreen.SOUND_SETTINGS); });
                    AlertDialog alert = alertbuilder.Create();
                    // The tracked screen switches to the premium dialog before it appears; the
                    // close button switches it back to sound settings.
                    MainService.Instance.EventTrackingService.SetScreen(AppScreen.PremiumFeatureDialog);
                    alert.Show();
                }
            }

            return base.OnPreferenceTreeClick(preferenceScreen, preference);
        }

        /// <summary>
        /// Runs for any key changed in the default shared preferences while registered. A list
        /// preference's summary is set to the text of its chosen entry.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            using (Preference preference = FindPreference(new Java.Lang.String(key)))
            {
                if (preference is ListPreference)
                {
                    var listPref = (ListPreference)preference;
                    preference.Summary = listPref.Entry;
                }

                BaseActivity overlayActivity = Activity as BaseActivity;
                if (overlayActivity == null || overlayActivity.UserSettingsManager == null)
                    return;

                // Reports the new switch state to tracking, then reapplies the enabled state of
                // the dependent entries from the settings manager.
                if (key == Constants.SETTINGS_SOUNDS_ENABLED_SWITCH)
                {
                    using (SwitchPreference toggle = (SwitchPreference)FindPreference(Constants.SETTINGS_SOUNDS_ENABLED_SWITCH))
                    {
                        if (overlayActivity.EventTrackingService != null)
                            overlayActivity.EventTrackingService.SoundSettingsChanged(toggle.Checked);
                    }

                    using (var pref = this.FindPreference(new Java.Lang.String(Constants.SETTINGS_SOUNDS_TTS)))
                    {
                        pref.Enabled = overlayActivity.UserSettingsManager.SoundsEnabled;
                    }
                    using (var pref = this.FindPreference(new Java.Lang.String(Constants.SETTINGS_SOUNDS_BEEPS)))
                    {
                        pref.Enabled = overlayActivity.UserSettingsManager.SoundsEnabled;
                    }
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            using (var preference = this.FindPreference(new Java.Lang.String(Constants.SETTINGS_SOUNDS_TTS)))
            {
                // The summary is recomputed from the TTS flag on every resume, including on return
                // from voice setup.
                preference.Summary = Resources.GetString(((BaseActivity)Activity).UserSettingsManager.TtsEnabled ? Resource.String.on : Resource.String.off);
            }
            // Registered here and removed in OnPause, so changes are handled only while the screen
            // is in the foreground.
            PreferenceManager.GetDefaultSharedPreferences(Activity).RegisterOnSharedPreferenceChangeListener(this);
            Activity.SetTitle(Resource.String.sound_settings);
            if (Activity.ActionBar != null)
            {
                Activity.ActionBar.Show();
            }
        }

        public override void OnPause()
        {
            PreferenceManager.GetDefaultSharedPreferences(Activity).UnregisterOnSharedPreferenceChangeListener(this);
            base.OnPause();
        }
    }
}
