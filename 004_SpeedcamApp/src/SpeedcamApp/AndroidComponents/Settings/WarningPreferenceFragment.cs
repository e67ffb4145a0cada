/*
 * Shows the warning settings screen from an XML preference resource and responds to it in two
 * ways. Taps on certain entries open sub-screens or a premium dialog. Stored value changes update
 * summaries, log analytics events, toggle background settings, and start or stop
 * AndroidFloatingCarDataService. The change listener is registered in OnResume and removed in
 * OnPause, so value changes are handled only while the fragment is resumed. OnResume also rebuilds
 * the speed alert summary from UserSettingsManager on every resume, so the text reflects edits
 * made on sub-screens reached through the back stack.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Preferences;
using SpeedcamApp.Activities;
using SpeedcamApp.AndroidComponents.Teaser;
using Model;
using Android.Webkit;
using Utils;
using Model.EventTracking;
using AndroidServices;
using A;

namespace SpeedcamApp.AndroidComponents.Settings
{
    /// <summary>
    /// Warning settings fragment. Contains all warning channels and behaviours.
    /// </summary>
    public class WarningPreferenceFragment : BasePreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public const string FragmentTag = "WARNING_SETTINGS_FRAGMENT";

        public WarningPreferenceFragment() : base() { }

        /// <summary>
        /// Sets actiity title and views.
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The preference hierarchy must be inflated here, before any FindPreference call in
            // OnResume or the change listener, because those calls look entries up by key in it.
            AddPreferencesFromResource(Resource.Xml.WarningPreferences);
            Activity.SetTitle(Resource.String.Settings_Warnings);
            // ActionBar is null when the activity has no action bar, so Show is called only when
            // one exists.
            if (Activity.ActionBar != null)
            {
                Activity.ActionBar.Show();
            }
        }

        /// <summary>
        /// Displays sub-dialogs/settings views when necessary.
        /// </summary>
        /// <param name="preferenceScreen">Preference screen.</param>
        /// <param name="preference">Current preference.</param>
        /// <returns></returns>
        public override bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
        {
            var userSettings = ((BaseActivity)Activity).UserSettingsManager;
            if (preference.Key == XF.K(11831))
            {
                // User clicked on "Acoustic alarm"
                FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
                // Replacing the content frame and adding the transaction to the back stack lets
                // the back button pop the sub-screen and return here, which runs OnResume again
                // and refreshes the summary.
                fragmentTransaction.Replace(Resource.Id.contentFrame, new SpeedAlertSetupFragment(), XF.K(11888));
                fragmentTransaction.AddToBackStack(XF.K(11945));
                fragmentTransaction.Commit();
            }
            else if (preference.Key == XF.K(5240))
            {
                // User clicked on Voice warnings (Premium feature)
                if (premiumActive)
                {
                    // Premium feature
                    var fragmentTransaction = FragmentManager.BeginTransaction();
                    fragmentTransaction.Replace(Resource.Id.contentFrame, new VoiceSetupFragment(), XF.K(5360));
                    fragmentTransaction.AddToBackStack(XF.K(5401));
                    fragmentTransaction.Commit();
                }
                else
                {
                    // Show teaser screen if premium is not active
                    AlertDialog alert = new AlertDialog.Builder(Activity)
                        .SetIcon(Resource.Drawable.icon)
                        .SetTitle(Resources.GetString(Resource.String.PremiumNeededTitle))
                        .SetMessage(Resources.GetString(Resource.String.PremiumNeededMessage))
                        .SetCancelable(true)
                        .SetPositiveButton(Resources.GetString(Resource.String.UpgradeToPremium), delegate
                        {
                            // Opens the premium screen for the TTS feature. The locked-feature
                            // event is logged only when the host is a MainActivity whose tracking
                            // service is set.
                            this.ShowPremiumFragment(TeaserScreenEnum.TTS);
                            if (Activity is MainActivity)
                            {
                                if (((MainActivity)Activity).EventTrackingService != null)
                                {
                                    // Log to Analytics
                                    ((MainActivity)Activity).EventTrackingService.LockedFeatureClicked(AppScreen.SettingsAlerts, PremiumFeature.TTS);
                                }
                            }
                        })
                        .SetNegativeButton(Resources.GetString(Resource.String.Cancel), delegate
                        {
                            // Cancelling sets the tracked screen back to the alerts settings,
                            // reversing the switch made just before the dialog was shown.
                            MainService.Instance.EventTrackingService.SetScreen(AppScreen.SettingsAlerts);
                        })
                        .Create();
                    // The tracked screen is switched before Show, so the dialog is recorded as its
                    // own screen while it is open.
                    MainService.Instance.EventTrackingService.SetScreen(AppScreen.PremiumFeatureDialog);
                    alert.Show();
                }
            }
            // Both branches fall through to the base handler, so its default click behaviour still
            // runs and its result is returned.
            return base.OnPreferenceTreeClick(preferenceScreen, preference);
        }

        /// <summary>
        ///  Shared preferences value change listener.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // The using block disposes the managed wrapper of the found preference when the
            // handler ends. For a null result, both the ListPreference and SwitchPreference type
            // checks below are false.
            using (Preference pref = FindPreference(new Java.Lang.String(key)))
            {
                // Text changed
                if (pref is ListPreference)
                {
                    var listPref = (ListPreference)pref;
                    // A list preference shows the label of its selected entry as its summary, so
                    // picking an entry shows that entry's text, not its stored value.
                    pref.Summary = listPref.Entry;
                }

                var userSettings = ((BaseActivity)Activity).UserSettingsManager;

                if (key == XF.K(11976))
                {
                    using (var pingMapSwitchPreference = (SwitchPreference)FindPreference(new Java.Lang.String(XF.K(11976))))
                    {
                        // Only switching this preference off can prompt. Switching it on goes to
                        // the else branch, which just logs the new state.
                        if (!pingMapSwitchPreference.Checked)
                        {
                            // The prompt appears only while one of the two overlays is still
                            // enabled. Otherwise turning the switch off is only logged.
                            if (userSettings.OverlayEnabledForGoogleMaps || userSettings.OverlayEnabledForOtherApps)
                            {
                                // Ask user if he want to disable all background-mode related settings
                                var alert = new AlertDialog.Builder(Activity)
                                    .SetIcon(Resource.Drawable.icon)
                                    .SetTitle(Resources.GetString(Resource.String.Settings_Background_DialogTitle))
                                    .SetMessage(Resources.GetString(Resource.String.Settings_Background_DialogMessage))
                                    .SetCancelable(false)
                                    .SetPositiveButton(Resources.GetString(Resource.String.Yes), delegate
                                    {
                                        // Turn off background-mode
                                        userSettings.BackgroundEnabled = false;
                                        // Both overlay flags are cleared together with background
                                        // mode, so no overlay stays enabled once background mode
                                        // is off.
                                        userSettings.OverlayEnabledForGoogleMaps = false;
                                        userSettings.OverlayEnabledForOtherApps = false;
                                        // The switch is looked up again instead of reusing
                                        // pingMapSwitchPreference, because the outer using block
                                        // has already disposed that wrapper by the time a dialog
                                        // button is pressed.
                                        using (var materialSwitchPreference = (SwitchPreference)FindPreference(new Java.Lang.String(XF.K(11976))))
                                            materialSwitchPreference.Checked = false;
                                    })
                                    .SetNegativeButton(Resources.GetString(Resource.String.No), delegate
                                    {
                                        // Turn on background-mode
                                        using (var materialSwitchPreference = (SwitchPreference)FindPreference(new Java.Lang.String(XF.K(11976))))
                                            materialSwitchPreference.Checked = true;
                                        // Choosing No puts the switch back on and re-enables
                                        // background mode. Writing the checked value back changes
                                        // the stored value again, so this listener can run once
                                        // more and take the checked branch, which only logs.
                                        userSettings.BackgroundEnabled = true;
                                    })
                                    .Create();
                                // Show returns at once, and the chosen button's delegate runs
                                // later. The dialog is not cancelable, so one of the two buttons
                                // must be picked.
                                alert.Show();
                            }
                            else
                            {
                                // Tracking
                                if (Activity is BaseActivity)
                                {
                                    if (((BaseActivity)Activity).EventTrackingService != null)
                                    {
                                        // Log to Analytics
                                        ((BaseActivity)Activity).EventTrackingService.BackgroundModeSettingsChanged(pingMapSwitchPreference.Checked);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Tracking
                            if (Activity is BaseActivity)
                            {
                                // Logs the switch state, which is true in this branch, but only
                                // when a tracking service is available.
                                if (((BaseActivity)Activity).EventTrackingService != null)
                                {
                                    // Log to Analytics
                                    ((BaseActivity)Activity).EventTrackingService.BackgroundModeSettingsChanged(pingMapSwitchPreference.Checked);
                                }
                            }
                        }
                    }
                }
                if (key == XF.K(12031))
                {
                    // Logs this switch's new checked state as a warning settings change, again
                    // only for a BaseActivity host with a tracking service.
                    using (var settingsEnabledPingmapsColorPreference = (SwitchPreference)FindPreference(new Java.Lang.String(XF.K(12031))))
                    {
                        // Trace color preference changed
                        if (Activity is BaseActivity)
                        {
                            if (((BaseActivity)Activity).EventTrackingService != null)
                            {
                                // Log to Analytics
                                ((BaseActivity)Activity).EventTrackingService.WarningSettingsChanged(settingsEnabledPingmapsColorPreference.Checked);
                            }
                        }
                    }
                }
                // Update service if neccessary
                if (pref is SwitchPreference)
                {
                    // Only this key controls the service. Checked starts
                    // AndroidFloatingCarDataService and unchecked stops it, both through an
                    // explicit Intent for that type and only when the host is a BaseActivity.
                    if (key.Equals(XF.K(12074), StringComparison.InvariantCulture))
                    {
                        if (Activity is BaseActivity)
                        {
                            if (((SwitchPreference)pref).Checked)
                            {
                                var x = Activity.StartService(new Intent(Activity, typeof(AndroidFloatingCarDataService)));
                            }
                            else
                            {
                                var x = Activity.StopService(new Intent(Activity, typeof(AndroidFloatingCarDataService)));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resume listener callback. Updates texts.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            // Update text
            using (var speedAlertPreference = FindPreference(new Java.Lang.String(XF.K(11831))))
            {
                var resources = Resources;
                // Indexes the SpeedAlertModes array with the enum's numeric value, so the array
                // order must match SpeedAlertState. This text is replaced by the summary built
                // below.
                speedAlertPreference.Summary = resources.GetStringArray(Resource.Array.SpeedAlertModes)[(int)((BaseActivity)Activity).UserSettingsManager.SpeedAlertState];
                UserSettingsManager settings = ((BaseActivity)Activity).UserSettingsManager;
                string localizedUnit = string.Empty;
                // Any unit system other than Metric is shown in mph.
                if (settings.UnitSystem == UnitSystem.Metric)
                {
                    localizedUnit = resources.GetString(Resource.String.UnitKmh);
                }
                else
                {
                    localizedUnit = resources.GetString(Resource.String.UnitMph);
                }

                // Stays empty if the state matches none of the four cases below.
                string summary = string.Empty;
                switch (settings.SpeedAlertState)
                {
                    // Value in
                    case SpeedAlertState.Fixed:
                        {
                            // The value and unit are left out when SpeedAlertValue is 0 or below.
                            // For example, 0 leaves only the type label in the formatted text,
                            // while 80 with the metric system passes "80" and the km/h string.
                            summary = string.Format(XF.K(12137), GetText(Resource.String.Settings_Warning_Acoustic_Type_ValueIn), (settings.SpeedAlertValue > 0 ? settings.SpeedAlertValue.ToString() : string.Empty), (settings.SpeedAlertValue > 0 ? localizedUnit : string.Empty));
                        }
                        break;

                    // Value limit
                    case SpeedAlertState.RealFixedDiff:
                        {
                            summary = GetText(Resource.String.Settings_Warning_Acoustic_Type_ValueLimit);
                            // Nothing is appended for a zero difference. The prefix XF.K(12189) is
                            // passed only for positive values, because ToString already writes a
                            // minus sign for negative ones: 10 gives the prefix, "10" and the
                            // unit, while -5 gives an empty prefix and "-5".
                            if (settings.SpeedLimitValue != 0)
                            {
                                summary += string.Format(XF.K(12162), (settings.SpeedLimitValue > 0 ? XF.K(12189) : string.Empty), (settings.SpeedLimitValue.ToString()), (localizedUnit));
                            }
                        }
                        break;

                    // Percent limit
                    case SpeedAlertState.RealPercentualDiff:
                        {
                            summary = GetText(Resource.String.Settings_Warning_Acoustic_Type_ValueLimit);
                            if (settings.SpeedLimitPercent != 0)
                            {
                                // Follows the same pattern as the fixed difference, with
                                // SpeedLimitPercent as the number and XF.K(12192) in place of the
                                // speed unit.
                                summary += string.Format(XF.K(12162), (settings.SpeedLimitPercent > 0 ? XF.K(12189) : string.Empty), (settings.SpeedLimitPercent.ToString()), (XF.K(12192)));
                            }
                        }
                        break;

                    // Off
                    case SpeedAlertState.Disabled:
                        {
                            summary = GetText(Resource.String.Settings_Warning_Acoustic_Type_Off);
                        }
                        break;
                }

                speedAlertPreference.Summary = summary;
            }

            // Registering on every resume pairs with the removal in OnPause, so the handler runs
            // only while this screen is active.
            PreferenceManager.GetDefaultSharedPreferences(Activity).RegisterOnSharedPreferenceChangeListener(this);

            // Title and action bar are set again on every resume, not only in OnCreate, so they
            // are restored when the user returns here from a back-stack entry.
            Activity.SetTitle(Resource.String.Settings_Warnings);
            if (Activity.ActionBar != null)
            {
                Activity.ActionBar.Show();
            }
        }

        /// <summary>
        /// <see cref="Android.App.Fragment.OnPause"/>
        /// </summary>
        public override void OnPause()
        {
            // Removes the listener added in OnResume so that changes made while paused do not run
            // the handler, which relies on Activity and FindPreference.
            PreferenceManager.GetDefaultSharedPreferences(Activity).UnregisterOnSharedPreferenceChangeListener(this);
            base.OnPause();
        }
    }
}
