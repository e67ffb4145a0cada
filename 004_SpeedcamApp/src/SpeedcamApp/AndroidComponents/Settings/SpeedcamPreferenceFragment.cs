/*
 * Builds two settings screens from preference XML: a dashcam screen whose list choices are filled
 * at runtime from what the device and camera report, and a main settings screen that routes taps
 * to sub-screens. Each fragment loads its XML and sets values in OnCreate. Each registers for
 * shared-preference changes in OnResume and unregisters in OnPause, so change callbacks only
 * arrive while the screen is active. Stored values are read through the host activity's
 * UserSettingsManager. MainService.Instance supplies the video recorder, file storage and event
 * tracking calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;

using AndroidServices;
using Model;
using Android.Util;
using Android.Gms.Analytics;
using System.Text;
using Android.Hardware;
using Android.Media;
using System.Globalization;
using Java.Lang;
using Android.Net;
using Android.Widget;
using Android.Runtime;
using SpeedcamApp.Activities;

namespace SpeedcamApp.AndroidComponents.Settings
{
    /// <summary>
    /// Dashcam settings for loop length, recording quality, snapshot resolution and custom folder;
    /// each summary shows the current choice and is rewritten when a matching key changes.
    /// </summary>
    public class DashcamPreferenceFragment : BasePreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public const string FragmentTag = "DASHCAM_SETTINGS_FRAGMENT";
        /// <summary>
        /// True while the notice dialog from OnPreferenceTreeClick is open; its OK button and its
        /// dismiss event both clear it.
        /// </summary>
        bool disable_dialog;

        public DashcamPreferenceFragment()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AddPreferencesFromResource(Resource.Xml.DashcamPreferences);

            // The cast assumes the host activity derives from BaseActivity; any other host throws
            // InvalidCastException here.
            var settingsManager = ((BaseActivity)Activity).UserSettingsManager;


            // Clears the mute-sounds setting each time this screen is created.
            settingsManager.BlackBox_MuteSounds = false;

            // Entries are the labels shown and entry values are the stored strings; ListPreference
            // pairs them by index, so both arrays must keep the same length and order.
            using (var chk_Enable_Loop = ((ListPreference)FindPreference(new Java.Lang.String("pref_blackbox_loop_duration"))))
            {
                string[] loop;
                loop = new string[] { "1", "2", "5" };
                string[] entries;
                // Each label is the number, a space and the localized minutes string, e.g. "5"
                // becomes "5 " followed by that string.
                entries = loop.Select(s => s + " " + Resources.GetString(Resource.String.minutes)).ToArray();

                chk_Enable_Loop.SetEntries(entries);
                chk_Enable_Loop.SetEntryValues(loop);
                // Entry is found by matching Value against the entry values, so the summary shows
                // the stored duration's label; a stored duration other than 1, 2 or 5 matches
                // nothing and Entry comes back null.
                chk_Enable_Loop.Value = settingsManager.BlackBox_LoopDuration.ToString();

                chk_Enable_Loop.Summary = chk_Enable_Loop.Entry;
            }


            using (var pref_video_res = ((ListPreference)FindPreference(new Java.Lang.String("pref_blackbox_video_quality"))))
            {

                // Two parallel lists: display text "WIDTHxHEIGHT" from each profile, and the
                // CamcorderQuality code as a string, which becomes the stored value. Each
                // supported profile appends to both at once, so their indices stay aligned.
                var supportedResolutions = new List<string>();
                var supportedResolutionQuality = new List<string>();

                // The order of these checks fixes the list order: CIF, QCIF, QVGA, 480p, 720p,
                // 1080p, 2160p. A profile the device lacks is skipped.
                if (CamcorderProfile.HasProfile(CamcorderQuality.Cif))
                {
                    var p = CamcorderProfile.Get(CamcorderQuality.Cif);
                    if (p != null)
                    {
                        supportedResolutions.Add(string.Format("{0}x{1}", p.VideoFrameWidth, p.VideoFrameHeight));
                        supportedResolutionQuality.Add(((int)CamcorderQuality.Cif).ToString());
                    }
                }
                if (CamcorderProfile.HasProfile(CamcorderQuality.Qcif))
                {
                    var p = CamcorderProfile.Get(CamcorderQuality.Qcif);
                    if (p != null)
                    {
                        supportedResolutions.Add(string.Format("{0}x{1}", p.VideoFrameWidth, p.VideoFrameHeight));
                        supportedResolutionQuality.Add(((int)CamcorderQuality.Qcif).ToString());
                    }
                }
                // QVGA is only queried on SDK 15 and up.
                if ((int)(global::Android.OS.Build.VERSION.SdkInt) >= 15)
                {
                    if (CamcorderProfile.HasProfile(CamcorderQuality.Qvga))
                    {
                        var p = CamcorderProfile.Get(CamcorderQuality.Qvga);
                        if (p != null)
                        {
                            supportedResolutions.Add(string.Format("{0}x{1}", p.VideoFrameWidth, p.VideoFrameHeight));
                            supportedResolutionQuality.Add(((int)CamcorderQuality.Qvga).ToString());
                        }
                    }
                }
                if (CamcorderProfile.HasProfile(CamcorderQuality.Q480p))
                {
                    var p = CamcorderProfile.Get(CamcorderQuality.Q480p);
                    if (p != null)
                    {
                        supportedResolutions.Add(string.Format("{0}x{1}", p.VideoFrameWidth, p.VideoFrameHeight));
                        supportedResolutionQuality.Add(((int)CamcorderQuality.Q480p).ToString());
                    }
                }

                if (CamcorderProfile.HasProfile(CamcorderQuality.Q720p))
                {
                    var p = CamcorderProfile.Get(CamcorderQuality.Q720p);
                    if (p != null)
                    {
                        supportedResolutions.Add(string.Format("{0}x{1}", p.VideoFrameWidth, p.VideoFrameHeight));
                        supportedResolutionQuality.Add(((int)CamcorderQuality.Q720p).ToString());
                    }
                }

                if (CamcorderProfile.HasProfile(CamcorderQuality.Q1080p))
                {
                    var p = CamcorderProfile.Get(CamcorderQuality.Q1080p);
                    if (p != null)
                    {
                        supportedResolutions.Add(string.Format("{0}x{1}", p.VideoFrameWidth, p.VideoFrameHeight));
                        supportedResolutionQuality.Add(((int)CamcorderQuality.Q1080p).ToString());
                    }
                }

                // 2160p is only queried on SDK 21 and up.
                if ((int)(global::Android.OS.Build.VERSION.SdkInt) >= 21)
                {
                    if (CamcorderProfile.HasProfile(CamcorderQuality.Q2160p))
                    {
                        var p = CamcorderProfile.Get(CamcorderQuality.Q2160p);
                        if (p != null)
                        {
                            supportedResolutions.Add(string.Format("{0}x{1}", p.VideoFrameWidth, p.VideoFrameHeight));
                            supportedResolutionQuality.Add(((int)CamcorderQuality.Q2160p).ToString());
                        }
                    }
                }

                // If the device reports none of these profiles, both arrays are empty and the list
                // offers no choices.
                pref_video_res.SetEntries(supportedResolutions.ToArray());
                pref_video_res.SetEntryValues(supportedResolutionQuality.ToArray());
                // The stored quality is matched by its integer code, not by the resolution text.
                pref_video_res.Value = settingsManager.BlackBox_VideoQuality.ToString();

                pref_video_res.Summary = pref_video_res.Entry;
            }

            // Snapshot sizes come from the camera itself, so they are only filled in when the
            // service is ready and has a recorder; otherwise the preference keeps what the XML
            // defines.
            if (MainService.Ready)
            {
                if (MainService.Instance.BlackboxVideoRecorder != null)
                {
                    // The camera is obtained asynchronously. The continuation is not guaranteed to
                    // run on the UI thread, so it only reads the size list there and posts the
                    // preference update with RunOnUiThread.
                    var tsk = MainService.Instance.BlackboxVideoRecorder.GetCameraInstance()
                        .ContinueWith((t) =>
                        {
                            // A faulted or cancelled task, or a null camera, leaves the snapshot
                            // list untouched.
                            if (t.Status == TaskStatus.RanToCompletion)
                            {
                                if (t.Result != null)
                                {
                                    var cameraSizes = t.Result.GetParameters().SupportedPictureSizes.ToList();
                                    Activity.RunOnUiThread(() =>
                                    {
                                        using (var pref_video_snapshot = (ListPreference)FindPreference(new Java.Lang.String("pref_blackbox_snapshot_resolution")))
                                        {
                                            // Sorted ascending by pixel area, e.g. 640x480
                                            // (307200) comes before 1280x720 (921600).
                                            cameraSizes.Sort((s, top) => (s.Width * s.Height).CompareTo(top.Width * top.Height));

                                            if (cameraSizes.Any())
                                            {
                                                // Entry text and stored value are the same "WxH"
                                                // string, formatted with the invariant culture so
                                                // digits do not depend on the device locale.
                                                var resolutions = cameraSizes.Select(s => s.Width.ToString(CultureInfo.InvariantCulture) + "x" + s.Height.ToString(CultureInfo.InvariantCulture)).ToArray();
                                                pref_video_snapshot.SetEntries(resolutions);
                                                pref_video_snapshot.SetEntryValues(resolutions);
                                                // The preference is enabled only when at least one
                                                // size was found; the summary below is set either
                                                // way from the stored resolution.
                                                pref_video_snapshot.Enabled = true;
                                            }
                                            pref_video_snapshot.Summary = settingsManager.BlackBox_SnapshotResolution;
                                        }
                                    });
                                }
                            }
                        });

                }
            }


            Activity.SetTitle(Resource.String.camera_record);
            if (Activity.ActionBar != null)
                Activity.ActionBar.Show();
        }

        #region ISharedPreferencesOnSharedPreferenceChangeListener Members

        /// <summary>
        /// Called for every shared-preference key while registered. Any ListPreference first gets
        /// its chosen entry as summary. The key checks below then overwrite some summaries with
        /// text built from UserSettingsManager and send tracking events.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            var settingsManager = ((BaseActivity)Activity).UserSettingsManager;
            // FindPreference returns null for keys not on this screen; the type check below is
            // false for null, so such keys go straight to the key comparisons.
            using (var pref = FindPreference(new Java.Lang.String(key)))
            {
                if (pref is ListPreference)
                {
                    var LstPref = (ListPreference)pref;
                    pref.Summary = LstPref.Entry;
                }

                // The snapshot summary is the raw stored resolution string rather than the list
                // entry.
                if (key == "pref_blackbox_snapshot_resolution")
                {
                    using (var pref_folder = ((ListPreference)FindPreference(new Java.Lang.String("pref_blackbox_snapshot_resolution"))))
                    {
                        pref_folder.Summary = settingsManager.BlackBox_SnapshotResolution;
                        // Tracking receives the stored resolution string unchanged.
                        MainService.Instance.EventTrackingService.SnapshotResolutionChanged(settingsManager.BlackBox_SnapshotResolution);
                    }
                }

                if (key == "pref_blackbox_loop_duration")
                {
                    using (var pref_folder = ((ListPreference)FindPreference(new Java.Lang.String("pref_blackbox_loop_duration"))))
                    {
                        // The summary uses the localized minutes string, while the tracking label
                        // always uses " min", e.g. "2 min".
                        pref_folder.Summary = settingsManager.BlackBox_LoopDuration.ToString() + " " + Resources.GetString(Resource.String.minutes);
                        MainService.Instance.EventTrackingService.BlackboxLoopDurationChanged(settingsManager.BlackBox_LoopDuration.ToString() + " min");
                    }
                }
                // A change to either the toggle or the folder path refreshes the folder dialog's
                // summary: the custom path when the toggle is on, otherwise the default-folder
                // string.
                if (key == "pref_blackbox_use_custom_folder" || key == "pref_blackbox_custom_folder")
                {
                    using (var pref_folder = FindPreference(new Java.Lang.String("pref_blackbox_custom_folder_dialog")))
                    {
                        pref_folder.Summary = settingsManager.BlackBox_UseCustomFolder ? settingsManager.BlackBox_CustomFolder : Resources.GetString(Resource.String.default_folder);
                    }
                }
            }
        }
        #endregion

        public override bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
        {
            // While the flag is set, neither the notice nor the folder dialog opens; the base
            // handler still runs at the end.
            if (!disable_dialog)
            {
                // Touching loop or quality first shows a notice, which blocks further dialogs
                // until it is closed. The base click handling still runs, so the list itself
                // opens as well.
                if (preference.Key == "pref_blackbox_loop_duration" || preference.Key == "pref_blackbox_video_quality")
                {
                    var builder = new AlertDialog.Builder(this.Activity)
                    .SetIcon(Resource.Drawable.icon_camera_record_disable_orange_50)
                    .SetTitle(Resources.GetString(Resource.String.dashcam_optimal))
                    .SetMessage(Resources.GetString(Resource.String.dashcam_optimal_message))
                    .SetCancelable(true)
                    .SetPositiveButton(this.Resources.GetString(Resource.String.ok), (sender, e) =>
                                       {
                        disable_dialog = false;
                    });
                    var dialog = builder.Create();
                    // The dialog is cancelable, so it can close without OK being pressed; clearing
                    // the flag on dismiss covers those cases too.
                    dialog.DismissEvent += (sender, e) => disable_dialog = false;
                    dialog.Show();
                    // Set after Show, so later taps on these two keys are ignored until the notice
                    // closes.
                    disable_dialog = true;
                }
                else if (preference.Key == "pref_blackbox_custom_folder_dialog")
                {
                    var activity = this.Activity as BaseActivity;
                    if (activity != null)
                    {
                        var folderDialog = new UsingDirDialog(activity.UserSettingsManager,
                                                               (MainService.Ready ? MainService.Instance.FileStorage : null));
                        folderDialog.Show(this.FragmentManager, "folder_dialog");
                    }
                }
            }
            return base.OnPreferenceTreeClick(preferenceScreen, preference);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Paired with the unregister call in OnPause, so callbacks arrive only while this
            // fragment is resumed.
            PreferenceManager.GetDefaultSharedPreferences(Activity).RegisterOnSharedPreferenceChangeListener(this);
        }

        public override void OnPause()
        {
            // Unregistered before base.OnPause, so no change callback reaches a paused fragment.
            PreferenceManager.GetDefaultSharedPreferences(Activity).UnregisterOnSharedPreferenceChangeListener(this);
            base.OnPause();
        }
    }

    /// <summary>
    /// Top-level settings list. Each sub-screen key swaps in a new fragment on the back stack, and
    /// a language change since creation rebuilds this fragment on resume.
    /// </summary>
    public class MainPreferenceFragment : BasePreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public const string FragmentTag = "SETTINGS_FRAGMENT";

        public MainPreferenceFragment()
        {
        }

        /// <summary>
        /// Language captured in OnCreate; OnResume compares it with the current setting.
        /// </summary>
        private string language;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AddPreferencesFromResource(Resource.Xml.MainPreferences);

            var settingsManager = ((BaseActivity)Activity).UserSettingsManager;

            language = settingsManager.Language;

            using (var chkPrefSendLogFile = ((Preference)FindPreference(new Java.Lang.String("pref_send_log_file"))))
            {
                // The bug-report preference carries a chooser wrapping a SENDTO intent with
                // mailto: data, a subject from resources and a fixed recipient; the framework
                // launches it when the preference is tapped.
                var i = new Intent(Intent.ActionSendto);
                i.SetData(global::Android.Net.Uri.Parse("mailto:"));
                i.PutExtra(Intent.ExtraSubject, Resources.GetString(Resource.String.prefs_report_a_bug_email_subject));
                i.PutExtra(Intent.ExtraEmail, new[] { "support@speedcam-app.example" });

                chkPrefSendLogFile.Intent = Intent.CreateChooser(i, Resources.GetString(Resource.String.prefs_report_a_bug));
            }

            Activity.SetTitle(Resource.String.settings);
            if (Activity.ActionBar != null)
                Activity.ActionBar.Show();
        }

        #region ISharedPreferencesOnSharedPreferenceChangeListener Members

        /// <summary>
        /// Registered while resumed, but no key triggers any action here.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
        }

        #endregion

        /// <summary>
        /// Each branch replaces fragment_container with a new sub-screen and adds the transaction
        /// to the back stack under "SETTINGS_FRAGMENT", so Back returns to this list. General,
        /// About, Alerts and Appearance also report their screen to event tracking; Dashcam and
        /// Widget do not.
        /// </summary>
        public override bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference)
        {
            if (preference.Key == "pref_general_enter_dialog")
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.fragment_container, new GeneralPreferenceFragment(), "GeneralPreferenceFragment");
                transaction.AddToBackStack("SETTINGS_FRAGMENT");
                transaction.Commit();
                MainService.Instance.EventTrackingService.SetScreen(AppScreen.SettingsGeneral);
            }
            else if (preference.Key == "pref_about_enter_dialog")
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.fragment_container, new AboutPreferenceFragment(), "AboutPreferenceFragment");
                transaction.AddToBackStack("SETTINGS_FRAGMENT");
                var res = transaction.Commit();
                MainService.Instance.EventTrackingService.SetScreen(AppScreen.SettingsAbout);
            }
            else if (preference.Key == "pref_warning_enter_dialog")
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.fragment_container, new WarningPreferenceFragment(), "WarningPreferenceFragment");
                transaction.AddToBackStack("SETTINGS_FRAGMENT");
                var res = transaction.Commit();
                MainService.Instance.EventTrackingService.SetScreen(AppScreen.SettingsAlerts);
            }
            else if (preference.Key == "pref_appearance_enter_dialog")
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.fragment_container, new OverlayPreferenceFragment(), "OverlayPreferenceFragment");
                transaction.AddToBackStack("SETTINGS_FRAGMENT");
                transaction.Commit();
                MainService.Instance.EventTrackingService.SetScreen(AppScreen.Overlay);
            }
            else if (preference.Key == "pref_dashcam_enter_dialog")
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.fragment_container, new DashcamPreferenceFragment(), DashcamPreferenceFragment.FragmentTag);
                transaction.AddToBackStack(MainPreferenceFragment.FragmentTag);
                var res = transaction.Commit();
            }
            else if (preference.Key == "pref_widget_enter_button")
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.fragment_container, new WidgetMainPreferenceFragment(), "WidgetMainPreferenceFragment");
                transaction.AddToBackStack("SETTINGS_FRAGMENT");
                transaction.Commit();
            }

            // Runs for every key, including the ones handled above.
            return base.OnPreferenceTreeClick(preferenceScreen, preference);
        }

        public override void OnResume()
        {
            base.OnResume();
            PreferenceManager.GetDefaultSharedPreferences(Activity).RegisterOnSharedPreferenceChangeListener(this);
            var settingsManager = ((BaseActivity)Activity).UserSettingsManager;
            // A changed language replaces this fragment with a new instance, without a back-stack
            // entry, so the preference XML is loaded again. The new instance records the current
            // language in its own OnCreate, so its OnResume finds the two equal and does not
            // replace itself again.
            if (this.language != settingsManager.Language)
            {
                var transaction = Activity.FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.fragment_container, new MainPreferenceFragment(), MainPreferenceFragment.FragmentTag);
                var res = transaction.Commit();
            }
            Activity.SetTitle(Resource.String.settings);
            // Reports the settings screen on every resume, including a return from a sub-screen by
            // Back.
            MainService.Instance.EventTrackingService.SetScreen(AppScreen.Settings);
        }

        public override void OnPause()
        {
            PreferenceManager.GetDefaultSharedPreferences(Activity).UnregisterOnSharedPreferenceChangeListener(this);
            base.OnPause();
        }
    }
}
