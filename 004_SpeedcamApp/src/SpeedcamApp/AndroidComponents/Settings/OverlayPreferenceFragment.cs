/*
 * Runs the overlay settings screen built from the overlay_settings XML. OnCreate loads the
 * entries, removes the accessibility-permission entry on API 21 and above, shows the stored
 * overlay size as a summary, and sets the title and action bar. OnResume registers the fragment as
 * a listener on the default shared preferences and OnPause unregisters it, so changes are handled
 * only while the screen is in front. The change handler refreshes list summaries, offers to enable
 * background mode when an overlay is switched on without it, and turns speed limits back off when
 * premiumActive is false. Clicking the speed-limit entry without premium opens a dialog leading to
 * the premium teaser.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using AndroidServices;
using Model;
using Model.EventTracking;
using SpeedcamApp.Activities;
using SpeedcamApp.AndroidComponents.Teaser;
using Utils;

namespace SpeedcamApp.AndroidComponents.Settings {
	public class OverlayPreferenceFragment : BasePreferenceFragment, ISharedPreferencesOnSharedPreferenceChangeListener {
		public const string FragmentTag = "OVERLAY_SETTINGS_FRAGMENT";

		// Keys of this screen's entries. The setting keys are those UserSettingsManager stores the
		// overlay values under; the speed-limit entry is the switch of OverlayShowSpeedlimits.
		private const string KeyOverlay = "pref_overlay";
		private const string KeyAccessibilityPermission = "pref_overlay_accessibility_permission";
		private const string KeyOverlaySize = "usersettings_overlay_size";
		private const string KeyOverlayEnabledGoogleMaps = "usersettings_overlay_enabledForGoogleMaps";
		private const string KeyOverlayEnabledOtherApps = "usersettings_overlay_enabledForOtherApps";
		private const string KeyOverlayShowSpeedlimits = "usersettings_overlay_speedlimitsEnabled";
		/// <summary>
		/// Same string as KeyOverlayShowSpeedlimits, so the click check and the change handler act
		/// on one entry.
		/// </summary>
		private const string KeyDisplayOverlaySpeedLimits = KeyOverlayShowSpeedlimits;

		public override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate(savedInstanceState);

			AddPreferencesFromResource(Resource.Xml.overlay_settings);
			// if Android 5 or above, hide accessibility settings
			if ((int)Build.VERSION.SdkInt >= 21) {
				// The pref_overlay entry must be a PreferenceScreen that directly holds the
				// permission entry, or the cast and removal fail.
				using (PreferenceScreen preferenceCategory = (PreferenceScreen)FindPreference(KeyOverlay)) {
					using (Preference preference = FindPreference(KeyAccessibilityPermission)) {
						preferenceCategory.RemovePreference(preference);
					}
				}
			}
			// The summary is set once here; later changes to list entries are reflected by
			// OnSharedPreferenceChanged.
			using (Preference preference = FindPreference(KeyOverlaySize)) {
				preference.Summary = ((BaseActivity)Activity).UserSettingsManager.OverlaySize;
			}

			Activity.SetTitle((int)Resource.String.action_overlay_settings);

			// show ActionBar
			if (Activity.ActionBar != null) {
				Activity.ActionBar.Show();
			}
		}

		/// <summary>
		/// The base handler runs whatever the premium state; the dialog is extra, and switching
		/// speed limits back off for non-premium users is left to OnSharedPreferenceChanged.
		/// </summary>
		public override bool OnPreferenceTreeClick(PreferenceScreen preferenceScreen, Preference preference) {
			if (preference.Key == KeyDisplayOverlaySpeedLimits) {
				if (!premiumActive) {
					var dialog = new AlertDialog.Builder(Activity)
						.SetIcon(Resource.Drawable.speedcam_detection_icon)
						.SetTitle(Resources.GetString(Resource.String.lbl_premiumOnly_dialog_title))
						.SetMessage(Resources.GetString(Resource.String.lbl_premiumOnlyScreen_subTitle))
						.SetCancelable(true)
						.SetPositiveButton(Resources.GetString(Resource.String.lbl_showPremium), (object sender, DialogClickEventArgs e) =>
						{
							// Yes records the locked-feature click before opening the overlay
							// teaser.
							MainService.Instance.EventTrackingService.LockedFeatureClicked(AppScreen.SettingsOverlay, PremiumFeature.Overlay);
							ShowPremiumFragment(TeaserScreenEnum.Overlay);
						})
						.SetNegativeButton(Resources.GetString(Resource.String.lbl_cancel), (sender, e) => { MainService.Instance.EventTrackingService.SetScreen(AppScreen.SettingsOverlay); })
						.Create();
					// The tracked screen is set to the dialog before it shows; the Cancel button
					// sets it back to the overlay settings screen.
					MainService.Instance.EventTrackingService.SetScreen(AppScreen.PremiumFeatureDialog);
					dialog.Show();
				}
			}

			return base.OnPreferenceTreeClick(preferenceScreen, preference);
		}

		/// <summary>
		/// Fires for every key in the default preferences while registered; for a key with no entry
		/// on this screen FindPreference returns null, the ListPreference test is false and only
		/// the key checks apply.
		/// </summary>
		public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key) {
			var settingsManager = ((BaseActivity)Activity).UserSettingsManager;

			using (var pref = FindPreference(key)) {
				if (pref is ListPreference) {
					var listPref = (ListPreference)pref;
					// Shows the readable label of the chosen value instead of its stored value.
					listPref.Summary = listPref.Entry;
				}

				if (key == KeyOverlayEnabledGoogleMaps || key == KeyOverlayEnabledOtherApps) {
					// The dialog appears only when background mode is off and at least one overlay
					// target is now on; switching a target off with both off shows nothing.
					if (!settingsManager.BackgroundEnabled) {
						if (settingsManager.OverlayEnabledForGoogleMaps || settingsManager.OverlayEnabledForOtherApps) {
							new AlertDialog.Builder(Activity)
								.SetIcon(Resource.Drawable.speedcam_detection_icon)
								.SetTitle(Resources.GetString(Resource.String.action_overlay_settings))
								.SetMessage(Resources.GetString(Resource.String.lbl_backgroundCheck_overlay_dialog_message))
								.SetCancelable(false)
								.SetPositiveButton(Resources.GetString(Resource.String.lbl_yes), (object sender, DialogClickEventArgs e) =>
								{
									// Yes keeps the overlay switches as they are and enables
									// background mode.
									settingsManager.BackgroundEnabled = true;
								})
								.SetNegativeButton(Resources.GetString(Resource.String.lbl_no), (sender, e) =>
								{
									// No turns both overlay targets off in the settings and on the
									// switches; unchecking a switch persists false and fires this
									// handler again, but with both targets off the check above
									// fails, so no second dialog appears.
									settingsManager.OverlayEnabledForGoogleMaps = false;
									settingsManager.OverlayEnabledForOtherApps = false;
									using (var overlayEnabledGoogleMapsPref = (SwitchPreference)FindPreference(KeyOverlayEnabledGoogleMaps))
									using (var overlayEnabledOtherAppsPref = (SwitchPreference)FindPreference(KeyOverlayEnabledOtherApps)) {
										overlayEnabledOtherAppsPref.Checked = false;
										if (overlayEnabledGoogleMapsPref != null) overlayEnabledGoogleMapsPref.Checked = false;
									}
								})
								.Create()
								.Show();
						}
					}
				}

				// Without premium any attempt to turn speed limits on is undone in the settings
				// and on the switch; the resulting change arrives with the value false, so the
				// inner check stops a repeat.
				if (key == KeyOverlayShowSpeedlimits && !premiumActive) {
					if (settingsManager.OverlayShowSpeedlimits) {
						settingsManager.OverlayShowSpeedlimits = false;
						using (var preference = FindPreference(KeyOverlayShowSpeedlimits) as SwitchPreference) {
							preference.Checked = false;
						}
					}
				}
			}
		}

		public override void OnResume() {
			base.OnResume();

			// Paired with the unregister in OnPause; changes made while paused are not handled
			// here.
			PreferenceManager.GetDefaultSharedPreferences(Activity).RegisterOnSharedPreferenceChangeListener(this);

			// Title and action bar are set again on every resume, not only on creation.
			Activity.SetTitle((int)Resource.String.action_overlay_settings);

			// show ActionBar
			if (Activity.ActionBar != null) {
				Activity.ActionBar.Show();
			}
		}

		public override void OnPause() {
			// Unregistered before base.OnPause so no change callback reaches a paused fragment.
			PreferenceManager.GetDefaultSharedPreferences(Activity).UnregisterOnSharedPreferenceChangeListener(this);
			base.OnPause();
		}
	}
}
