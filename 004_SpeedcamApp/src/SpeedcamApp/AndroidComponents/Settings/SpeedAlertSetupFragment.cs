/*
 * Shows and edits the speed alert settings: the alert mode list, a fixed alert speed entry and a
 * speed limit slider entry. CreateSettings builds the screen from the stored settings and removes
 * whichever entries the current mode does not use. OnPreferenceTreeClick opens the dialogs that
 * edit the values. OnSharedPreferenceChanged refreshes the summaries once a value is stored, and
 * rebuilds the screen after a mode change. That listener is registered only between OnResume and
 * OnPause. The mode held in cachedSpeedAlertState lets a limit mode chosen without premium be
 * rolled back to the mode that was active before.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SpeedcamApp.Activities;
using AndroidServices;
using Model;
using Contracts;
using Android.Preferences;
using Model.EventTracking;
using SpeedcamApp.AndroidComponents.Teaser;
using Android.Locations;

namespace SpeedcamApp.AndroidComponents.Settings
{
    public class SpeedAlertSetupFragment : BasePreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public const string FragmentTag = "SPEEDALERT_SETTINGS_FRAGMENT";

        /// <summary>
        /// Mode in force before the user's latest pick in the mode list; OnSharedPreferenceChanged
        /// restores it when a limit mode is chosen without premium.
        /// </summary>
        private SpeedAlertState cachedSpeedAlertState;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The base screen is loaded first; CreateSettings then adds the speed alert entries on
            // top of it.
            AddPreferencesFromResource(Resource.Xml.PreferenceFragment);
            CreateSettings();
            Activity.SetTitle(Resource.String.label_speedalerts);
            if (Activity.ActionBar != null)
            {
                Activity.ActionBar.Show();
            }
        }

        private void CreateSettings()
        {
            // Adds the full set of speed alert entries. The two Set calls below then remove those
            // the mode does not use, so this order must hold.
            this.AddPreferencesFromResource(Resource.Xml.SpeedAlertFragment);
            var userSettingsManager = ((BaseActivity)Activity).UserSettingsManager;

            this.cachedSpeedAlertState = userSettingsManager.SpeedAlertState;

            using (var speedAlertState = (ListPreference)this.FindPreference(new Java.Lang.String(Keys.UserSettings.SpeedAlertState)))
            {
                // The list stores the enum's integer value as a string, so the stored mode must be
                // converted before it can select the matching entry.
                speedAlertState.Value = ((int)userSettingsManager.SpeedAlertState).ToString();
                speedAlertState.Summary = speedAlertState.Entry;
            }

            // The fixed speed entry stays only in Fixed mode; otherwise it is removed from the
            // screen.
            this.SetSpeedAlertPicker(userSettingsManager.SpeedAlertState == SpeedAlertState.Fixed);

            // Both limit modes share one slider entry: RealFixedDiff edits an absolute amount and
            // RealPercentualDiff edits a percentage.
            this.SetSpeedLimitSlider(premiumActive && (userSettingsManager.SpeedAlertState == SpeedAlertState.RealPercentualDiff
                                         || userSettingsManager.SpeedAlertState == SpeedAlertState.RealFixedDiff));
        }

        /// <summary>
        /// Removes the fixed speed and slider entries so that a following CreateSettings can add
        /// them back and decide again which to keep for the new mode. Entries that are already gone
        /// are skipped.
        /// </summary>
        private void RemoveSettings()
        {
            using (var pref = this.FindPreference(new Java.Lang.String(Keys.UserSettings.SpeedAlertValue)))
            {
                if (pref != null)
                {
                    var result = this.PreferenceScreen.RemovePreference(pref);
                }
            }

            using (var pref = this.FindPreference(new Java.Lang.String(Keys.UserSettings.SpeedLimitSlider)))
            {
                if (pref != null)
                {
                    var result = this.PreferenceScreen.RemovePreference(pref);
                }
            }
        }

        public void SetSpeedAlertPicker(bool enabled)
        {
            using (Preference pref = this.FindPreference(new Java.Lang.String(Keys.UserSettings.SpeedAlertValue)))
            {
                // A null here means the entry was already removed by an earlier call.
                if (pref == null)
                    return;

                if (!enabled)
                {
                    var result = this.PreferenceScreen.RemovePreference(pref);
                    return;
                }

                var userSettingsManager = ((BaseActivity)Activity).UserSettingsManager;
                
                var speed = userSettingsManager.SpeedAlertValue;
                // Zero means no speed was stored yet, so a default is used: 40 for metric and 25
                // otherwise. For example, an unset imperial value shows as "25" followed by the
                // mph label.
                if (speed == 0)
                {
                    speed = userSettingsManager.UnitSystem == UnitSystem.Metric ? 40 : 25;
                }

                pref.Summary = speed + "";
                if (userSettingsManager.UnitSystem == UnitSystem.Metric)
                {
                    pref.Summary += " " + Resources.GetString(Resource.String.label_kmh);
                }
                else
                {
                    pref.Summary += " " + Resources.GetString(Resource.String.label_mph);
                }

                // Stores the shown value, so a default chosen above becomes the saved alert speed.
                userSettingsManager.SpeedAlertValue = speed;
            }
        }

        public void SetSpeedLimitSlider(bool enabled)
        {
            using (Preference pref = this.FindPreference(new Java.Lang.String(Keys.UserSettings.SpeedLimitSlider)))
            {
                // A null here means the slider was already removed by an earlier call.
                if (pref == null)
                    return;

                if (!enabled)
                {
                    var result = this.PreferenceScreen.RemovePreference(pref);
                    return;
                }

                var userSettingsManager = ((BaseActivity)Activity).UserSettingsManager;
                    
                // RealFixedDiff shows an amount with a unit, for example "10 km/h". Any other limit
                // mode shows a percentage, for example "15 %".
                if (userSettingsManager.SpeedAlertState == SpeedAlertState.RealFixedDiff)
                {
                    var speedLimit = userSettingsManager.SpeedLimitValue;
                    pref.Summary = speedLimit + "";
                    if (userSettingsManager.UnitSystem == UnitSystem.Metric)
                    {
                        pref.Summary += " " + Resources.GetString(Resource.String.label_kmh);
                    }
                    else
                    {
                        pref.Summary += " " + Resources.GetString(Resource.String.label_mph);
                    }
                }
                else
                {
                    pref.Summary = userSettingsManager.SpeedLimitPercent + " %";
                }
            }
        }

        public override bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
        {
            var userSettingsManager = ((BaseActivity)Activity).UserSettingsManager;

            // Clicking the mode list happens before a new mode is chosen, so this records the mode
            // to fall back to if the choice is rejected.
            if (preference.Key == Keys.UserSettings.SpeedAlertState)
            {
                this.cachedSpeedAlertState = userSettingsManager.SpeedAlertState;
            }
            else if(preference.Key == Keys.UserSettings.SpeedAlertValue)
            {
                // The picker opens at the stored speed in the user's unit system and is tagged
                // with the setting key.
                ResolutionPickerDialog picker = new ResolutionPickerDialog(Activity, userSettingsManager.UnitSystem, userSettingsManager.SpeedAlertValue);

                picker.Show(FragmentManager, Keys.UserSettings.SpeedAlertValue);
            }
            else if (preference.Key == Keys.UserSettings.SpeedLimitSlider)
            {
                // The slider reads and writes the limit values through the settings manager
                // itself; the stored change then reaches OnSharedPreferenceChanged.
                SpeedlimitSlider speedLimitSlider = new SpeedlimitSlider(Activity, userSettingsManager);
                speedLimitSlider.Show(FragmentManager, Keys.UserSettings.SpeedLimitSlider);
            }
            // The base handler runs for every click, including the three handled above.
            return base.OnPreferenceTreeClick(preferenceScreen, preference);
        }

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // Keys with no entry on this screen give null; the finally block disposes the
            // reference only when one was found.
            var pref = this.FindPreference(new Java.Lang.String(key));

            try
            {
                if (pref is ListPreference)
                {
                    ListPreference listPref = (ListPreference)pref;

                    // List entries show their chosen label as the summary, so the summary follows
                    // each new selection.
                    listPref.Summary = listPref.Entry;
                }

                var userSettingsManager = ((BaseActivity)Activity).UserSettingsManager;

                if (key == Keys.UserSettings.SpeedAlertState)
                {
                    var backToOldValue = false;
                    // Without premium, both limit modes are rolled back to the cached mode. Fixed
                    // and any other mode pass unchanged.
                    if (!this.premiumActive)
                    {
                        if (userSettingsManager.SpeedAlertState == SpeedAlertState.RealPercentualDiff
                        || userSettingsManager.SpeedAlertState == SpeedAlertState.RealFixedDiff)
                        {
                            userSettingsManager.SpeedAlertState = this.cachedSpeedAlertState;
                            backToOldValue = true;
                        }
                    }

                    // The screen is rebuilt after every mode change, so the fixed speed entry and
                    // the slider match the mode now stored.
                    this.RemoveSettings();
                    this.CreateSettings();

                    if (backToOldValue)
                    {
                        // Highlight list item if checked before
                        using (ListPreference speedAlertState = (ListPreference)this.FindPreference(new Java.Lang.String(Keys.UserSettings.SpeedAlertState)))
                        {
                            // After a rollback, the list is set back to the restored mode so that
                            // the rejected mode does not stay highlighted.
                            speedAlertState.Value = ((int)userSettingsManager.SpeedAlertState).ToString();
                            speedAlertState.Summary = speedAlertState.Entry;
                        }

                        AlertDialog.Builder helpDialog = new AlertDialog.Builder(Activity)
                                     .SetIcon(Resource.Drawable.speedcam5)
                                     .SetTitle(Resources.GetString(Resource.String.alert_premiumrequired))
                                     .SetMessage(Resources.GetString(Resource.String.alert_premiumrequiredspeed))
                                     .SetCancelable(true)
                                     .SetPositiveButton(Resources.GetString(Resource.String.label_gopremium), GoPremiumClickHandler)
                                     .SetNegativeButton(Resources.GetString(Resource.String.label_cancel), NotNowClickHandler);

                        // The tracked screen switches to the premium dialog while it is shown;
                        // both dialog buttons set it again.
                        MainService.Instance.EventTrackingService.SetScreen(AppScreen.PremiumFeatureDialog);

                        helpDialog.Create().Show();
                    }
                }

                if (key == Keys.UserSettings.SpeedAlertValue)
                {
                    SetSpeedAlertPicker(userSettingsManager.SpeedAlertState == SpeedAlertState.Fixed);
                    // Each stored alert speed is reported to event tracking as a string.
                    MainService.Instance.EventTrackingService.ManualSpeedalertChanged(userSettingsManager.SpeedAlertValue.ToString());
                }

                // A change to either limit value refreshes the slider summary, which shows the
                // amount or the percentage depending on the mode.
                if (key == Keys.UserSettings.SpeedLimitValue || key == Keys.UserSettings.SpeedLimitPercent)
                {
                    SetSpeedLimitSlider((userSettingsManager.SpeedAlertState == SpeedAlertState.RealPercentualDiff || userSettingsManager.SpeedAlertState == SpeedAlertState.RealFixedDiff));
                }
            }
            finally
            {
                if (pref != null)
                {
                    pref.Dispose();
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Change notifications arrive only while the fragment is resumed; OnPause unregisters
            // this listener again.
            PreferenceManager.GetDefaultSharedPreferences(Activity).RegisterOnSharedPreferenceChangeListener(this);

            Activity.SetTitle(Resource.String.label_speedalerts);
            if (Activity.ActionBar != null)
            {
                Activity.ActionBar.Show();
            }
          }

        public override void OnPause()
        {
            // The listener is removed before the base pause, so changes made while paused do not
            // update this screen.
            PreferenceManager.GetDefaultSharedPreferences(Activity).UnregisterOnSharedPreferenceChangeListener(this);
            
            base.OnPause();
        }

        void NotNowClickHandler(object sender, DialogClickEventArgs e)
        {
            // Declining the premium offer moves the tracked screen back to the setup view.
            MainService.Instance.EventTrackingService.SetScreen(AppScreen.AppScreenSetupView);
        }

        void GoPremiumClickHandler(object sender, DialogClickEventArgs e)
        {
            this.ShowPremiumFragment(TeaserScreenEnum.Speedlimits);
            // Locked feature tracking runs only when the host is MainActivity and it has a
            // tracking service; the premium screen is shown in any case.
            var mainActivity = Activity as MainActivity;
            if (mainActivity != null)
            {
                var eventTrackingService = mainActivity.EventTrackingService;
                if (eventTrackingService != null)
                {
                    eventTrackingService.LockedFeatureClicked(AppScreen.AppScreenSetupView, PremiumFeature.Speedlimits);
                }
            }
        }
    }
}
