/*
 * Settings screen, built from the preferences XML resource, that shows the configured home and
 * work places and edits two commute alert times. Place names come from a content-provider call and
 * are refreshed when the "ListPlaces" shared preference changes while the fragment is resumed.
 * Alert times and their switches are read from and written to the hosting BaseActivity's
 * UserSettingsManager, with times kept as minutes since midnight and shown as HH:mm. Clicking a
 * place opens PlaceSearchFragment; clicking an alert opens a TimePickerDialog whose callback
 * stores the new time and enables the alert.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Java.Lang;

using SpeedcamApp.AndroidComponents.Settings;
using SpeedcamApp.Activities;
using SpeedcamApp.Widget;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Provider;
using Android;
using Android.Content.PM;
using System.Linq;
using static Android.Preferences.Preference;
using Android.Locations;
using Android.Gms.Maps.Model;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using AndroidServices;
using Utils;

namespace SpeedcamApp
{
    class SettingsFragment : BasePreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public const string TAG = "WIDGET_SETTINGS_FRAGMENT";
        #region Android life cycle

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AddPreferencesFromResource(Resource.Xml.preferences);

            // Summaries for BtnHome and BtnWork are filled in as soon as the preferences exist.
            UpdateLocationList();
        }

        public override void OnResume()
        {
            base.OnResume();


            // Without a BaseActivity host or its settings manager, the alert summaries keep their
            // XML values and no switch handlers are attached.
            if (Activity is BaseActivity)
            {
                if (((BaseActivity)Activity).UserSettingsManager != null)
                {
                    var summerTimePref = (AppSwitchPreference)FindPreference(new Java.Lang.String("AlertTime"));

                    if (summerTimePref != null)
                    {
                        // Minutes since midnight become a clock time: 450 gives today plus 7 h 30
                        // min, shown as "07:30".
                        summerTimePref.Summary = DateTime.Today.Add(TimeSpan.FromMinutes (((BaseActivity)Activity).UserSettingsManager.HomeToWorkAlertTime)).ToString ("HH:mm");                       
                        summerTimePref.OnSwitchClicked += OnHomeToWorkSwitchStateChange;
                       
                    }

                    var emergencyCallPref = (AppSwitchPreference)FindPreference(new Java.Lang.String("WorkToHomeAlertTime"));

                    if (emergencyCallPref!=null)
                    {
                        emergencyCallPref.Summary = DateTime.Today.Add(TimeSpan.FromMinutes(((BaseActivity)Activity).UserSettingsManager.WorkToHomeAlertTime)).ToString("HH:mm");                       
                        emergencyCallPref.OnSwitchClicked += OnWorkToHomeSwitchStateChange;
                    }
                }
            }

            // Registered here and removed in OnPause, so place changes are picked up only while
            // the screen is in front.
            PreferenceManager.GetDefaultSharedPreferences(Activity).RegisterOnSharedPreferenceChangeListener(this);
        }

        public override void OnPause()
        {
            PreferenceManager.GetDefaultSharedPreferences(Activity).UnregisterOnSharedPreferenceChangeListener(this);
            base.OnPause();
        }
        #endregion

        /// <summary>
        /// Copies the switch's checked state into the home-to-work enabled flag; without a
        /// BaseActivity host or settings manager nothing is stored.
        /// </summary>
        private void OnHomeToWorkSwitchStateChange (SwitchPreference p)
        {
            Activity activity = (Activity as BaseActivity); if (activity == null) return;
            var widget = ((BaseActivity)Activity).UserSettingsManager; if (widget == null) return;
            widget.HomeToWorkAlertEnabed = p.Checked;
            
        }

        private void OnWorkToHomeSwitchStateChange (SwitchPreference p)
        {
            Activity activity = (Activity as BaseActivity); if (activity == null) return;
            var widget = ((BaseActivity)Activity).UserSettingsManager; if (widget == null) return;
            widget.WorkToHomeAlertEnabed = p.Checked;
          
        }

        #region Event driven methods

        public override bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
        {
            // Both place buttons open the same PlaceSearchFragment in helperLayout; the back stack
            // entry lets Back return to the settings.
            if (preference.Key == "BtnHome")
            {               
                FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.helperLayout, new PlaceSearchFragment(), "PlaceSearchFragment");
                fragmentTransaction.AddToBackStack(null);
                fragmentTransaction.Commit();
            }
            else if (preference.Key == "BtnWork")
            {
                FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
                fragmentTransaction.Replace(Resource.Id.helperLayout, new PlaceSearchFragment(), "PlaceSearchFragment");
                fragmentTransaction.AddToBackStack(null);
                fragmentTransaction.Commit();
            }
            else if (preference.Key == "AlertTime")
            {
                var activity = Activity as BaseActivity;
                if (activity != null && activity.UserSettingsManager != null)
                {
                    var widget = activity.UserSettingsManager;

                    var switchPref = preference as AppSwitchPreference;
                    // The switch is synced to the stored flag before the picker opens.
                    if (switchPref != null) switchPref.Checked = widget.HomeToWorkAlertEnabed;

                    // Stored minutes are split into hour and minute: 1125 gives 1125/60 = 18 and
                    // 1125%60 = 45. The last argument false shows a 12-hour picker.
                    var dialog = new TimePickerDialog(Activity, HomeToWorkTimePickerCallback, widget.HomeToWorkAlertTime / 60, widget.HomeToWorkAlertTime % 60, false);
                    dialog.SetTitle("Home -> Work Alert");          
                    dialog.Show();                
                }
            }
            else if (preference.Key == "WorkToHomeAlertTime")
            {
                var activity = Activity as BaseActivity;
                if (activity != null && activity.UserSettingsManager != null)
                {
                    var widget = activity.UserSettingsManager;

                    var switchPref = preference as AppSwitchPreference;
                    if (switchPref != null) switchPref.Checked = widget.WorkToHomeAlertEnabed;

                    var dialog = new TimePickerDialog(Activity, WorkToHomeTimePickerCallback, widget.WorkToHomeAlertTime / 60, widget.WorkToHomeAlertTime % 60, false);
                    dialog.SetTitle("Work -> Home Alert");
                    dialog.Show();                
                }
            }


            // Every key, handled here or not, is still passed to the base class.
            return base.OnPreferenceTreeClick(preferenceScreen, preference);
        }

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // Only the "ListPlaces" key triggers a refresh; other changes are ignored here.
            if (key == "ListPlaces")
            {
                UpdateLocationList();
            }
        }

        #endregion

        #region methods

        private void UpdateLocationList()
        {
            List<PlaceData> Pdata = new List<PlaceData>();

            // The provider is called by method name and returns a bundle whose "places" entry
            // holds one JSON string per place.
            var locs = Activity.ContentResolver.Call(PlaceDataProvider.ContentUri, PlaceDataProvider.GetPlacesMethod, null, null);

            IList<string> jsonlocations = locs.GetStringArrayList("places");

            foreach (string loc in jsonlocations)
            {
                // Entries that CreateFromJson turns into null are skipped.
                var l = PlaceData.CreateFromJson(loc);
                if (l != null)
                {                    
                    Pdata.Add(l);
                }
            }


            // The using block disposes the managed wrapper of the preference once its summary is
            // set.
            using (var pref = FindPreference(new Java.Lang.String("BtnHome")))
            { 
	            // With several home places the first in provider order is shown; with none, the
	            // "not configured" text is used.
	            if (Pdata.Any (I => I.Type == PlaceType.Home))
	            {
	                pref.Summary = Pdata.First(I => I.Type == PlaceType.Home).Name;
	            }
	            else
	            {
	                pref.Summary = Resources.GetText(Resource.String.pref_place_not_configured);
	            }
	        }

            using (var pref = FindPreference(new Java.Lang.String("BtnWork")))
			{
		        if (Pdata.Any(I => I.Type == PlaceType.Work))
		        {
                    pref.Summary = Pdata.First(I => I.Type == PlaceType.Work).Name;
		        }
		        else
		        {
		            pref.Summary = Resources.GetText(Resource.String.pref_place_not_configured);
		        }
		    }
        }


        
        private void HomeToWorkTimePickerCallback(object sender, TimePickerDialog.TimeSetEventArgs e)
        {       
           
            Activity activity = (Activity as BaseActivity); if (activity == null) return ;
            var widget = ((BaseActivity)Activity).UserSettingsManager; if (widget == null) return ;

            // Picking a time also turns the alert on.
            widget.HomeToWorkAlertEnabed = true;
            // Stored as minutes since midnight: 18:45 becomes 18*60+45 = 1125.
            widget.HomeToWorkAlertTime = e.HourOfDay * 60 + e.Minute;

            var pref = (AppSwitchPreference)FindPreference(new Java.Lang.String("AlertTime"));
            if (pref != null)
            {
                pref.Summary = DateTime.Today.Add(TimeSpan.FromMinutes(widget.HomeToWorkAlertTime)).ToString("HH:mm");
                pref.OnSwitchClicked += OnHomeToWorkSwitchStateChange;
                // Checked is set so the switch matches the enabled flag just stored.
                pref.Checked = true;
            }
        }

        private void WorkToHomeTimePickerCallback(object sender, TimePickerDialog.TimeSetEventArgs e)
        {

            Activity activity = (Activity as BaseActivity); if (activity == null) return ;
            var widget = ((BaseActivity)Activity).UserSettingsManager; if (widget == null) return ;

            widget.WorkToHomeAlertEnabed = true;
            // As for home-to-work, the alert is enabled and 07:05 is stored as 7*60+5 = 425
            // minutes.
            widget.WorkToHomeAlertTime = e.HourOfDay * 60 + e.Minute;

            var pref = (AppSwitchPreference)FindPreference(new Java.Lang.String("WorkToHomeAlertTime"));
            if (pref != null)
            {
                pref.Summary = DateTime.Today.Add(TimeSpan.FromMinutes(widget.WorkToHomeAlertTime)).ToString("HH:mm");
                pref.OnSwitchClicked += OnWorkToHomeSwitchStateChange;
                pref.Checked = true;
            }

        }

        #endregion
    }
}
