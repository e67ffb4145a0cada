/*
 * Builds the General settings screen. It fills the unit-system list with localized metric and
 * imperial entries and the current value, adds a system-language choice on API 17 and later, and
 * enables the sound-type and sound-output entries only when sounds are on. Tapping the sound-type
 * entry opens voice setup for premium users; other users get an upgrade dialog that leads to the
 * TTS teaser. While the fragment is resumed, a shared-preference listener applies changes to
 * language, unit system, sound switch, full screen and autostart. It applies them to the activity,
 * the user settings or the autostart service.
 */
using System;
using A;
using SpeedcamApp.Activities;
using SpeedcamApp.AndroidComponents;
using SpeedcamApp.AndroidComponents.Settings;
using SpeedcamApp.Widget;
using Android.Preferences;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Utils;
using Java.Lang;
using Android;
using SpeedcamApp.AndroidComponents.Teaser;
using System.Collections.Generic;
using System.Linq;
using AndroidServices;
using Model;
using Model.EventTracking;

namespace SpeedcamApp.AndroidComponents.Settings
{
    public class GeneralPreferenceFragment : BasePreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public const string FragmentTag = "GENERAL_SETTINGS_FRAGMENT";

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AddPreferencesFromResource(Resource.Xml.ui_general_preferences);

            var userSettingsManager = ((BaseActivity)Activity).UserSettingsManager;

            // Entries and entry values are paired by position, metric first and imperial second.
            // The current value is the integer of UnitSystem formatted as text. If it matches none
            // of the entry values, ListPreference.Entry is null and so is the summary.
            using (var speedAlertPref = (ListPreference)FindPreference(new Java.Lang.String(XF.K(3759))))
            {
                var entries = new[] { Resources.GetString(Resource.String.settings_metric), Resources.GetString(Resource.String.settings_imperial) };
                speedAlertPref.SetEntries(entries);
                speedAlertPref.SetEntryValues(new[] { XF.K(5514), XF.K(20607) });
                speedAlertPref.Value = ((int)userSettingsManager.UnitSystem).ToString(XF.K(5514));
                speedAlertPref.Summary = speedAlertPref.Entry;
            }


            using (ListPreference languagePref = (ListPreference)FindPreference(new Java.Lang.String(XF.K(20610))))
            {
                // Below API 17 the list keeps only the entries from the XML resource, so no
                // system-language choice is offered.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 17) //Android 4.2
                {
                    List<string> entries = languagePref.GetEntries().ToList();
                    List<string> entryValues = languagePref.GetEntryValues().ToList();

                    // The system choice is appended last so the existing entries keep their
                    // positions and their pairing with entryValues.
                    entries.Add(Resources.GetString(Resource.String.settings_system));
                    entryValues.Add(XF.K(20653));

					languagePref.SetEntries(entries.ToArray());
                    languagePref.SetEntryValues(entryValues.ToArray());
                }

                languagePref.Summary = languagePref.Entry;
            }


            BaseActivity baseActivity = Activity as BaseActivity;
            if (baseActivity != null) //maybe we start from warningactivity...
            {
                if (baseActivity.UserSettingsManager != null)
                {
                    // Both sound entries follow SoundsEnabled. OnSharedPreferenceChanged applies
                    // the same rule whenever the sound switch flips.
                    using (var soundTypePref = FindPreference(new Java.Lang.String(XF.K(5240))))
                        soundTypePref.Enabled = baseActivity.UserSettingsManager.SoundsEnabled;

                    using (var soundOutputPref = FindPreference(new Java.Lang.String(XF.K(5287))))
                        soundOutputPref.Enabled = baseActivity.UserSettingsManager.SoundsEnabled;
                }
            }
            
            Activity.SetTitle(Resource.String.settings_menu_general);

            if (Activity.ActionBar != null)
                Activity.ActionBar.Show();
        }

        /// <summary>
        /// Only resets the tracked screen to Settings, replacing the PremiumFeatureDialog screen
        /// that was set just before the dialog was shown.
        /// </summary>
        static void OnCancelClicked(object sender, DialogClickEventArgs e)
        {
			MainService.Instance.EventTrackingService.SetScreen(AppScreen.Settings);
        }

        /// <summary>
        /// Opens the TTS teaser. It records the locked-feature click only when the host is a
        /// MainActivity that has a tracking service.
        /// </summary>
        void OnUpgradeClicked(object sender, DialogClickEventArgs e)
        {
            ShowPremiumFragment(TeaserScreenEnum.TTS);

            MainActivity mainActivity = Activity as MainActivity;
            if (mainActivity != null)
            {
                if (mainActivity.EventTrackingService != null)
                    mainActivity.EventTrackingService.LockedFeatureClicked(AppScreen.Settings, PremiumFeature.TTS);
            }
        }

        public override bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
        {
            var userSettingsManager = ((BaseActivity)Activity).UserSettingsManager;

            if (preference.Key == XF.K(5240))
            {
                // With premiumActive set, voice setup replaces mainFrame and joins the back stack.
                // Otherwise the upgrade dialog is built with this class's two button handlers.
                if (premiumActive)
                {
                    var transaction = FragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.mainFrame, new VoiceSetupFragment(), XF.K(5360));
                    transaction.AddToBackStack(XF.K(5401));
                    transaction.Commit();
                }
                else
                {
                    var dialog = new AlertDialog.Builder(Activity)
                        .SetIcon(Resource.Drawable.ic_warning)
                        .SetTitle(Resources.GetString(Resource.String.alert_notavailable_premiumfeature_title))
                        .SetMessage(Resources.GetString(Resource.String.alert_notavailable_ttssettings_message))
                        .SetCancelable(true)
                        .SetPositiveButton(Resources.GetString(Resource.String.alert_notavailable_premiumfeature_button_upgrade), OnUpgradeClicked)
                        .SetNegativeButton(Resources.GetString(Resource.String.alert_notavailable_premiumfeature_button_cancel), OnCancelClicked)
						.Create();
					// The screen is switched to the dialog before it is shown. The cancel handler
					// later switches it back to Settings.
					MainService.Instance.EventTrackingService.SetScreen(AppScreen.PremiumFeatureDialog);
                    dialog.Show();
                }
            }

            // Both branches still call the base handler, which returns the click result to the
            // framework.
            return base.OnPreferenceTreeClick(preferenceScreen, preference);
        }

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            using (Preference preference = FindPreference(new Java.Lang.String(key)))
            {
                // The summary refresh runs before the activity check, so list summaries update
                // even when the host is not a BaseActivity.
                if (preference is ListPreference)
                {
                    ListPreference listPreference = (ListPreference)preference;
                    listPreference.Summary = listPreference.Entry;
                }

				var baseActivity = Activity as BaseActivity;
				// Every key-specific branch below needs the user settings, so nothing else runs
				// without them.
				if (baseActivity == null || baseActivity.UserSettingsManager == null)
					return;

				var userSettingsManager = baseActivity.UserSettingsManager;

                if (key == XF.K(20610))
                {
                    using (var languagePref = (ListPreference)FindPreference(new Java.Lang.String(XF.K(20610))))
                    {
                        //apply language first
						((BaseActivity)Activity).SetLanguage(languagePref.Value);

						// The LayoutDirection property exists only from API 17, hence the version
						// check. An RTL language flips the whole window.
						if ((int)Android.OS.Build.VERSION.SdkInt >= 17)
							Activity.Window.DecorView.LayoutDirection = LocalizationHelper.IsLanguageRTL(languagePref.Value) ? Android.Views.LayoutDirection.Rtl : Android.Views.LayoutDirection.Ltr;
                        //reload preference-page with new values
                        var transaction = Activity.FragmentManager.BeginTransaction();
                        // The transaction is not added to the back stack, so the rebuilt page
                        // takes this fragment's place without adding an extra Back step.
                        transaction.Replace(Resource.Id.mainFrame, new GeneralPreferenceFragment());
                        transaction.Commit();
                    }
                }

                if (key == XF.K(3759))
                {
                    using (var speedAlertPref = (ListPreference)FindPreference(new Java.Lang.String(XF.K(3759))))
                    {
                        if (baseActivity != null)
                        {
                            if (baseActivity.EventTrackingService != null)
                                baseActivity.EventTrackingService.UnitsystemChanged(userSettingsManager.UnitSystem);
                        }

                        // The alert value is reset for the new unit: switching to Metric sets 40
                        // and any other unit sets 25. The speed limit is converted by GuiHelpers
                        // rather than reset.
                        userSettingsManager.SpeedAlertValue = userSettingsManager.UnitSystem == UnitSystem.Metric ? 40 : 25;
                        userSettingsManager.SpeedLimitValue = GuiHelpers.GetSpeedForCurrentUnit(userSettingsManager.SpeedLimitValue, userSettingsManager.UnitSystem);
                    }
                }

                if (key == XF.K(5422))
                {
                    using (var soundEnabledPref = (SwitchPreference)FindPreference(new Java.Lang.String(XF.K(5422))))
                    {
                        // The tracking event reports the switch's checked state. The dependent
                        // entries below are then enabled from UserSettingsManager.SoundsEnabled.
                        if (baseActivity.EventTrackingService != null)
                            baseActivity.EventTrackingService.SoundSettingsChanged(soundEnabledPref.Checked);
                    }

                    using (Preference soundPref = FindPreference(new Java.Lang.String(XF.K(5240))))
                        soundPref.Enabled = baseActivity.UserSettingsManager.SoundsEnabled;

                    using (Preference soundPref = FindPreference(new Java.Lang.String(XF.K(5287))))
                        soundPref.Enabled = baseActivity.UserSettingsManager.SoundsEnabled;
                }

                if (key == XF.K(20658))
                {
                    // The mask is Fullscreen, so only that bit changes. When FullScreen is true
                    // the bit is set. When it is false, NotFullscreen masked by Fullscreen is
                    // zero, so the bit is cleared.
                    Activity.Window.SetFlags(userSettingsManager.FullScreen ? WindowManagerFlags.Fullscreen : WindowManagerFlags.NotFullscreen, WindowManagerFlags.Fullscreen);
                }

                if (key == XF.K(20705))
                {
					// With autostart on, the service is started only when
					// AutostartService.IsReady() is false. With autostart off, the service is
					// stopped unconditionally.
					if (userSettingsManager.AutoStart)
					{
                        if (!AutostartService.IsReady())
						    Activity.StartService(new Intent(Activity.BaseContext, typeof(AutostartService)));
					}
					else
						Activity.StopService(new Intent(Activity.BaseContext, typeof(AutostartService)));
                }
            }


        }

        public override void OnResume()
        {
            base.OnResume();

            BaseActivity baseActivity = Activity as BaseActivity;
            if (baseActivity != null) //maybe we start from warningactivity...
            {
                if (baseActivity.UserSettingsManager != null)
                {
                    using (Preference pref = FindPreference(new Java.Lang.String(XF.K(5240))))
                    {
                        // The summary is rebuilt on each resume, so a change made in voice setup
                        // appears on return. It shows the disabled text when TTS is off, otherwise
                        // the TTS language name. It is empty when TTS is on but no name is set.
                        var summary = string.Empty;
                        if (!baseActivity.UserSettingsManager.TtsEnabled)
                            summary = GetText(Resource.String.settings_tts_disabled);
                        else
                        {
                            if (!string.IsNullOrEmpty(baseActivity.UserSettingsManager.TtsLanguageName))
                                summary = baseActivity.UserSettingsManager.TtsLanguageName;
                        }

                        pref.Summary = summary;
                    }
                }
            }

            // The listener is registered only after the summary is set and is removed in OnPause,
            // so it is active only while the screen is in the foreground.
            PreferenceManager.GetDefaultSharedPreferences(Activity).RegisterOnSharedPreferenceChangeListener(this);
        }

        public override void OnPause()
        {
            // The listener is removed before base.OnPause runs.
            PreferenceManager.GetDefaultSharedPreferences(Activity).UnregisterOnSharedPreferenceChangeListener(this);
            base.OnPause();
        }
    }
}
