/*
 * Drives a heads-up dashboard that shows the current speed, a rounded speed limit sign, speedcam
 * and danger-zone alerts, status icons and a premium teaser, on a layout that can be mirrored.
 * Events from MainActivity are subscribed in OnResume and removed in OnPause. The handlers check
 * Paused and dashboard visibility, then call the Display methods, which post their view changes
 * through View.Post. ChangeResolutionIfNeeded puts a portrait or landscape sub-layout into the
 * holder. Width changes reported by OnLayoutChange run ResizeTexts, which sets
 * mBigCircleResolution; DisplaySpeedLimit later uses that value to size the limit digits.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using CommonServices;
using Contracts;
using Model;
using Model.EventTracking;
using SpeedcamApp;
using SpeedcamApp.Activities;
using SpeedcamApp.AndroidComponents.Teaser;
using SpeedcamApp.AndroidUtils;
using Utils;

namespace SpeedcamApp.AndroidComponents.Dashboards
{
	/// <summary>
	/// Besides its dashboard role, the fragment listens for shared preference changes (only the
	/// unit system key matters) and for layout changes of the dashboard holder.
	/// </summary>
	public class HudFragment : DashboardFragment, ISharedPreferencesOnSharedPreferenceChangeListener, View.IOnLayoutChangeListener
	{
		/// <summary>
		/// Public flag that is copied into each newly inflated MirrorableLayout;
		/// MirrorableLayout_OnMirrorModeChange keeps it in step, so a portrait/landscape swap keeps
		/// the current mirror state.
		/// </summary>
		public bool IsMirrored;
		/// <summary>
		/// Parsed with Color.ParseColor on each use: red marks an active speed alert, green a
		/// normal speed, yellow the info and distance texts.
		/// </summary>
		private const string mRedHex = "#ff0000";
        private const string mGreenHex = "#00ff00";
        private const string mYellowHex = "#ffff00";

        /// <summary>
        /// Side length in pixels of both speed limit circles. Only ResizeTexts sets it, so it stays
        /// 0 until the first width change, and any font size DisplaySpeedLimit derives before then
        /// is 0.
        /// </summary>
        private int mBigCircleResolution;
        /// <summary>
        /// Holder width from the last OnLayoutChange that ran ResizeTexts; OnResumeDasboard sets it
        /// back to 0 so the next layout pass with a non-zero width resizes again.
        /// </summary>
        private int mLastWidth;
        /// <summary>
        /// Static reference set by the constructor, so Instance returns the most recently
        /// constructed HudFragment, whether or not it is attached.
        /// </summary>
        private static HudFragment mInstance;
        /// <summary>
        /// Records which sub-layout is in the holder; UNDEFINED matches neither orientation, so
        /// ChangeResolutionIfNeeded always inflates when it sees it.
        /// </summary>
        private HudResolutionType mResolutionType;

		/// <summary>
		/// Each construction replaces the static instance.
		/// </summary>
		public HudFragment()
		{
            mInstance = this;
		}

        public static HudFragment Instance
        {
            get { return mInstance; }
        }

        public override DashboardEnum GetDashboardType()
		{
			return DashboardEnum.HUD;
		}

		/// <summary>
		/// Inflates the outer shell, hooks this fragment to the holder's layout changes, then fills
		/// the holder with the sub-layout for the current orientation.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.HudFragment, container, false);
			// A retained instance keeps its fields, such as IsMirrored and mResolutionType, when
			// the activity is recreated; only the views are new.
			RetainInstance = true;
			var dashboardHolder = view.FindViewById<ViewGroup>(Resource.Id.HUD_DashboardHolder);
			if (dashboardHolder != null)
			{
                // Holder layout changes call OnLayoutChange, which is what triggers ResizeTexts.
                dashboardHolder.AddOnLayoutChangeListener(this);
			}
            // Needed because a retained instance may still hold PORTRAIT or LANDSCAPE from its
            // previous view; without the reset ChangeResolutionIfNeeded could return early and
            // leave the new holder empty.
            mResolutionType = HudResolutionType.UNDEFINED;
			ChangeResolutionIfNeeded(view, inflater, container);
			return view;
		}

		/// <summary>
		/// Subscriptions live only between OnResume and OnPause, so the handlers never run while
		/// the fragment is paused by the system; each += here has a matching -= in OnPause.
		/// </summary>
		public override void OnResume()
		{
			base.OnResume();
			((MainActivity)Activity).OnGpsLocationChanged += mMainActivity_OnGpsLocationChanged;
            ((MainActivity)Activity).OnSpeedLimitChange += mMainActivity_OnSpeedLimitChange;
            ((MainActivity)Activity).OnSpeedAlertChange += new OnSpeedAlertChangeHeandler(mMainActivity_OnSpeedAlertChange);
            ((MainActivity)Activity).OnStatusMessageChange += mMainActivity_OnStatusMessageChanged;
            ((MainActivity)Activity).OnSpeedcamAlerted += mMainActivity_OnSpeedcamAlerted;
            ((MainActivity)Activity).OnNoSpeedcamAlerted += mMainActivity_OnNoSpeedcamAlerted;
            ((MainActivity)Activity).OnZoneAlerted +=mMainActivity_OnZoneAlerted;
            ((MainActivity)Activity).OnNoZoneAlerted += mMainActivity_OnNoZoneAlerted;
            // Registered here and removed in OnPause, which is why OnSharedPreferenceChanged needs
            // no Paused check.
            PreferenceManager.GetDefaultSharedPreferences(Activity).RegisterOnSharedPreferenceChangeListener(this);
        }

        /// <summary>
        /// Removes every handler added in OnResume before calling base.OnPause, so no MainActivity
        /// event reaches this fragment after it pauses.
        /// </summary>
        public override void OnPause()
		{
            PreferenceManager.GetDefaultSharedPreferences(Activity).UnregisterOnSharedPreferenceChangeListener(this);
            ((MainActivity)Activity).OnGpsLocationChanged -= mMainActivity_OnGpsLocationChanged;
            ((MainActivity)Activity).OnSpeedLimitChange -= mMainActivity_OnSpeedLimitChange;
            ((MainActivity)Activity).OnSpeedAlertChange -= new OnSpeedAlertChangeHeandler(mMainActivity_OnSpeedAlertChange);
            ((MainActivity)Activity).OnStatusMessageChange -= mMainActivity_OnStatusMessageChanged;
            ((MainActivity)Activity).OnSpeedcamAlerted -= mMainActivity_OnSpeedcamAlerted;
            ((MainActivity)Activity).OnNoSpeedcamAlerted -= mMainActivity_OnNoSpeedcamAlerted;
            ((MainActivity)Activity).OnZoneAlerted -= mMainActivity_OnZoneAlerted;
            ((MainActivity)Activity).OnNoZoneAlerted -= mMainActivity_OnNoZoneAlerted;
            base.OnPause();
        }

        /// <summary>
        /// Returns early when the inflated sub-layout already matches the orientation. Otherwise it
        /// replaces the holder's child and sets up the new views again: mirror mode, info font and
        /// colors. Example: mResolutionType is PORTRAIT and the device turns to landscape, so
        /// isPortrait is false, neither early-exit test holds, and the landscape layout is
        /// inflated.
        /// </summary>
        private void ChangeResolutionIfNeeded(View view, LayoutInflater inflater, ViewGroup container)
        {
            var isPortrait = IsPortraitMode();
            if ((isPortrait && mResolutionType == HudResolutionType.PORTRAIT)
                || (!isPortrait && mResolutionType == HudResolutionType.LANDSCAPE))
                return;
            var dashboardHolder = view.FindViewById<ViewGroup>(Resource.Id.HUD_DashboardHolder);
            if (dashboardHolder == null)
                return;
            // Clearing first makes every FindViewById below resolve to views of the new sub-layout
            // instead of the old one.
            dashboardHolder.RemoveAllViews();
            if (isPortrait)
            {
                // Inflated with attachToRoot false and added explicitly, so the holder's layout
                // params are applied without attaching twice.
                dashboardHolder.AddView(inflater.Inflate(Resource.Layout.HudFragmentPortrait, dashboardHolder, false));
                mResolutionType = HudResolutionType.PORTRAIT;
            }
            else
            {
                dashboardHolder.AddView(inflater.Inflate(Resource.Layout.HudFragmentLandscape, dashboardHolder, false));
                mResolutionType = HudResolutionType.LANDSCAPE;
            }
            // The using blocks throughout release the managed wrappers returned by FindViewById;
            // the views themselves stay in the hierarchy.
            using (var speedlimitMetric = dashboardHolder.FindViewById(Resource.Id.HUD_Speedlimit_Metric))
            using (var speedlimitImperial = dashboardHolder.FindViewById(Resource.Id.HUD_Speedlimit_Imperial))
            {
                speedlimitMetric.AlignParentEndSafe();
                speedlimitImperial.AlignParentEndSafe();
            }

            // Each inflation creates a new MirrorableLayout, so the mirror state and the change
            // handler are set up again for it.
            var mirrorableLayout = dashboardHolder.FindViewById<MirrorableLayout>(Resource.Id.HUD_Layout);
            if (mirrorableLayout != null)
            {
                mirrorableLayout.MirroredMode = IsMirrored;
                mirrorableLayout.OnMirrorModeChange += MirrorableLayout_OnMirrorModeChange;
            }

            // set text colors
            using (var infoServiceMetric = dashboardHolder.FindViewById<TextView>(Resource.Id.HUD_InfoService_Metric))
            {
                // The info slot shows status icons as text (see UpdateInfoIcon), so it gets the
                // custom typeface here.
                infoServiceMetric.SetTextColor(Color.ParseColor(mYellowHex));
                infoServiceMetric.SetTypeface(BaseActivity.FontCyradex, TypefaceStyle.Normal);
            }
            using (var distanceValueText = dashboardHolder.FindViewById<TextView>(Resource.Id.HUD_WarningSignDistanceValue))
            {
                distanceValueText.SetTextColor(Color.ParseColor(mYellowHex));
            }
            
            dashboardHolder.Invalidate();
        }

        /// <summary>
        /// Stores the new state so the next re-inflation keeps it, and passes it to the host only
        /// when the host is a MainActivity.
        /// </summary>
        private void MirrorableLayout_OnMirrorModeChange(bool isMirrored)
        {
            IsMirrored = isMirrored;
            var activity = Activity as MainActivity;
            if (activity != null)
            {
                activity.HudMirrorModeChange(isMirrored);
            }
        }

        /// <summary>
        /// Redraws the whole dashboard from the current service and activity state, for use after
        /// resume or a layout swap, when earlier posted updates went to views that no longer exist.
        /// </summary>
        private void RefreshDashboard()
        {
            if (View == null)
                return;
            // A hidden dashboard gets blank limit texts, a background country check and the
            // premium teaser; a visible one gets the live data.
            if (((MainActivity)Activity).IsDashboardFragmentVisible)
            {
                if (MainService.Ready)
                {
                    DisplaySpeedLimit(MainService.Instance.InfoService.GetRealSpeedLimit(), MainService.Instance.InfoService.GetSignType());
                }
                else
                {
                    // A limit of 0 makes DisplaySpeedLimit hide both signs while the service is
                    // not ready.
                    DisplaySpeedLimit(0f, SpeedLimitSignType.Unknown);
                }
                DisplayPremiumFragmentIcon(false);
                // Order of precedence: disabled warnings hide the alert slot, an alerted speedcam
                // wins over a zone, and a null zone also hides the slot.
                if (!((BaseActivity)Activity).UserSettingsManager.WarningsEnabled)
                {
                    DisplaySpeedcamAlert(null);
                }
                else if (MainService.Instance.AlertedSpeedcam != null)
                {
                    DisplaySpeedcamAlert(MainService.Instance.AlertedSpeedcam);
                }
                else
                {
                    DisplayDangerZoneAlert(MainService.Instance.AlertedZone);
                }
                // Shown only when the last status message exists, is not GPSDisabled and carries
                // an icon; the glyph drawn is taken from MainActivityUiState.Icon.
                if (MainService.Ready && MainService.Instance.LastStatusMessage != null
                    && MainService.Instance.LastStatusMessage.Type != StatusMessageType.GPSDisabled
                    && !string.IsNullOrEmpty(MainService.Instance.LastStatusMessage.Icon))
                {
                    UpdateInfoIcon(MainService.Instance.MainActivityUiState.Icon);
                }
            }
            else
            {
                using (var speedLimitText = View.FindViewById<TextView>(Resource.Id.HUD_SpeedlimitMetricText))
                using (var speedLimitTextImp = View.FindViewById<TextView>(Resource.Id.HUD_SpeedlimitImperialText))
                {
                    speedLimitText.Text = string.Empty;
                    speedLimitTextImp.Text = string.Empty;
                }
                // CheckCountry starts on the thread pool and is not awaited; it posts its own UI
                // change when the geocoder answers.
                Task.Factory.StartNew<Task>(CheckCountry);
                DisplayPremiumFragmentIcon(true);
            }
            // Runs in both branches, so the speed text and its color are always refreshed with the
            // activity's last speed.
            HandleSpeedAlerts(((MainActivity)Activity).LastSpeed);
        }

        /// <summary>
        /// Re-checks orientation against mResolutionType, which may swap the sub-layout, then
        /// redraws, because a swap leaves the new views without data.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            ChangeResolutionIfNeeded(View, Activity.LayoutInflater, (ViewGroup)View);
            RefreshDashboard();
        }

        protected override void OnResumeDasboard()
        {
            base.OnResumeDasboard();
            // Forces the next non-zero width in OnLayoutChange to count as a change, so
            // ResizeTexts runs again after resuming.
            mLastWidth = 0;
            RefreshDashboard();
        }

        /// <summary>
        /// Null locations are ignored; otherwise the speed text and, while a speedcam is alerted,
        /// its distance are updated.
        /// </summary>
        private void mMainActivity_OnGpsLocationChanged(GpsLocation location)
        {
            if (location == null)
                return;
            HandleSpeedAlerts(location.Speed);
            DisplayDistanceLabel();
        }

        /// <summary>
        /// Both flags are ignored; HandleSpeedAlerts reads the alert state from MainService itself.
        /// </summary>
        private void mMainActivity_OnSpeedAlertChange(bool speedLimitAlert, bool speedCamAlert)
        {
            HandleSpeedAlerts(((MainActivity)Activity).LastSpeed);
        }

        /// <summary>
        /// Posts to the UI thread and checks Paused inside the posted action, since the post may
        /// run after the fragment has paused. The text turns red only when the speed is above 0,
        /// the service is ready and SpeedalertVisible is set; a speed of 0 stays green even with
        /// the alert flag set.
        /// </summary>
        private void HandleSpeedAlerts(float speed)
        {
            if (View == null)
                return;
            View.Post(() =>
            {
                if (Paused)
                    return;
                var valid = speed > 0 && MainService.Ready && MainService.Instance.SpeedalertVisible;
                var speedColor = Color.ParseColor(valid ? mRedHex : mGreenHex);
                using (var speedText = View.FindViewById<TextView>(Resource.Id.HUD_Speed_Metric))
                using (var speedTextImp = View.FindViewById<TextView>(Resource.Id.HUD_Speed_Imperial))
                {
                    if (((BaseActivity)Activity).UserSettingsManager.UnitSystem == UnitSystem.Metric)
                    {
                        // The large text holds the converted number; the HUD_Speed_Imperial view
                        // holds the unit label in both unit systems.
                        speedText.Text = UnitConversionUtils.MsToKmH(speed, true).ToString();
                        // The unit string resource is formatted with Environment.NewLine as its
                        // only argument.
                        speedTextImp.Text = string.Format(Resources.GetString(Resource.String.HUD_SpeedUnitMetric), System.Environment.NewLine);
                    }
                    else
                    {
                        speedText.Text = UnitConversionUtils.MsToMpH(speed, true).ToString();
                        speedTextImp.Text = string.Format(Resources.GetString(Resource.String.HUD_SpeedUnitImperial), System.Environment.NewLine);
                    }
                    speedText.SetTextColor(speedColor);
                    speedTextImp.SetTextColor(speedColor);
                }
                View.Invalidate();
            });
        }

        /// <summary>
        /// Does nothing while paused or when no speedcam is alerted. A nearest-speedcam distance of
        /// double.MaxValue counts as no distance and leaves the label alone. The label gets the
        /// rounded value plus "mi" for imperial or "km" otherwise, overwriting the FormatDistance
        /// text that DisplaySpeedcamAlert wrote into the same view.
        /// </summary>
        private void DisplayDistanceLabel()
        {
            if (Paused || MainService.Instance.AlertedSpeedcam == null)
                return;
            var distance = MainService.Instance.SpeedcamWarningManager.GetNearestSpeedcam().Distance;
            if (View != null && distance != double.MaxValue)
            {
                View.Post(() =>
                {
                    var unit = ((BaseActivity)Activity).UserSettingsManager.UnitSystem == UnitSystem.Imperial ? "mi" : "km";
                    // The distance is converted to decimal for RoundDistance, which also takes the
                    // unit system.
                    var roundDistance = UnitConversionUtils.RoundDistance(Convert.ToDecimal(distance), ((BaseActivity)Activity).UserSettingsManager.UnitSystem);
                    using (var alertDistance = View.FindViewById<TextView>(Resource.Id.HUD_WarningSignDistanceValue))
                    {
                        alertDistance.Text = string.Format("{0} {1}", roundDistance, unit);
                    }
                    View.Invalidate();
                });
            }
        }

        /// <summary>
        /// Updates dropped while paused are not queued; RefreshDashboard redraws the limit later
        /// from InfoService.
        /// </summary>
        void mMainActivity_OnSpeedLimitChange(float speedLimit, SpeedLimitSignType signType)
        {
            if (Paused)
                return;
            DisplaySpeedLimit(speedLimit, signType);
        }

        /// <summary>
        /// Posts the sign update and checks View again inside the action, because the view may be
        /// gone when the post runs. The limit in m/s is converted to the user's unit and rounded to
        /// a multiple of 5. The digit font scales with mBigCircleResolution and shrinks for three
        /// or more digits.
        /// </summary>
        private void DisplaySpeedLimit(float speedLimit, SpeedLimitSignType signType)
        {
            if (View == null)
                return;
            View.Post(() =>
            {
                if (View == null)
                    return;
                using (var bigCircle = View.FindViewById(Resource.Id.HUD_Speedlimit_Metric))
                using (var bigCicleIM = View.FindViewById(Resource.Id.HUD_Speedlimit_Imperial))
                {
                    // A limit of 0 or below means unknown, and both signs are hidden. In the
                    // switch, only MPH_NO_DISTANCE_UNDER_SIGN and US use the imperial sign,
                    // Unknown uses the metric circle, and any other sign type leaves the
                    // visibility as it was.
                    if (speedLimit <= 0)
                    {
                        bigCircle.Visibility = ViewStates.Invisible;
                        bigCicleIM.Visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        double speedLimitValue;
                        if (((BaseActivity)Activity).UserSettingsManager.UnitSystem == UnitSystem.Metric)
                        {
                            speedLimitValue = UnitConversionUtils.MsToKmH(speedLimit, true);
                            // Example: a converted 57.4 gives 57.4 / 5 = 11.48, which rounds to
                            // 11, so 55 is shown. Math.Round rounds halves to even, so 62.5 gives
                            // 12.5, then 12, then 60.
                            speedLimitValue = Math.Round(speedLimitValue / 5) * 5;
                        }
                        else
                        {
                            speedLimitValue = UnitConversionUtils.MsToMpH(speedLimit, true);
                            speedLimitValue = Math.Round(speedLimitValue / 5) * 5;
                        }

                        switch (signType)
                        {
                            case SpeedLimitSignType.MPH_NO_DISTANCE_UNDER_SIGN:
                            case SpeedLimitSignType.US:
                                bigCicleIM.Visibility = ViewStates.Visible;
                                bigCircle.Visibility = ViewStates.Invisible;
                                using (var speedlimitSign = View.FindViewById<ImageView>(Resource.Id.HUD_SpeedlimitImperialSign))
                                {
                                    // The sign image is set each time because
                                    // ShowHideCountryWarning may have replaced it with an
                                    // exclamation mark.
                                    speedlimitSign.SetImageResource(Resource.Drawable.SpeedlimitSignMpH);
                                }
                                using (var speedlimitText = View.FindViewById<TextView>(Resource.Id.HUD_SpeedlimitImperialText))
                                {
                                    speedlimitText.Text = speedLimitValue.ToString();
                                    // Example: with mBigCircleResolution 200, "100" gets 60 px and
                                    // "50" gets 90 px; the double ToString gives "50" with no
                                    // decimals.
                                    var speedlimitSize = (int)(speedlimitText.Text.Length > 2 ? mBigCircleResolution * 0.3f : mBigCircleResolution * 0.45f);
                                    speedlimitText.SetTextSize(ComplexUnitType.Px, speedlimitSize);
                                }
                                break;

                            case SpeedLimitSignType.Unknown:
                                {
                                    bigCicleIM.Visibility = ViewStates.Invisible;
                                    bigCircle.Visibility = ViewStates.Visible;
                                    // Restores the normal sign background, which
                                    // ShowHideCountryWarning may have replaced with
                                    // SpeedLimitAlert.
                                    bigCircle.SetBackgroundResource(Resource.Drawable.SpeedlimitSign);
                                    using (var speedLimitTextNumbers = View.FindViewById<TextView>(Resource.Id.HUD_SpeedlimitMetricText))
                                    {
                                        speedLimitTextNumbers.Text = speedLimitValue.ToString();
                                        // Same size rule as ResizeTexts: with a 200 px circle,
                                        // "120" gets 100 px and "80" gets 120 px.
                                        var speedlimitMetric = (int)(speedLimitTextNumbers.Text.Length > 2 ? mBigCircleResolution * 0.5f : mBigCircleResolution * 0.6f);
                                        speedLimitTextNumbers.SetTextSize(ComplexUnitType.Px, speedlimitMetric);
                                    }
                                    break;
                                }
                        }
                    }
                }

                View.Invalidate();
            });
        }

        /// <summary>
        /// The location argument is not used; alerts are ignored while paused or hidden, and
        /// RefreshDashboard shows the current one later.
        /// </summary>
        private void mMainActivity_OnSpeedcamAlerted(SpeedcamDistance alertedSpeedcam, GpsLocation location)
        {
            if (Paused || !((MainActivity)Activity).IsDashboardFragmentVisible)
                return;
            DisplaySpeedcamAlert(alertedSpeedcam);
        }

        private void mMainActivity_OnNoSpeedcamAlerted()
        {
            if (Paused || !((MainActivity)Activity).IsDashboardFragmentVisible)
                return;
            DisplaySpeedcamAlert(null);
        }

        /// <summary>
        /// Shares one slot with danger-zone alerts and status icons, so it always clears the info
        /// text first. A null speedcam hides the warning group. Otherwise the group is shown with
        /// the formatted distance and an icon chosen from the camera type.
        /// </summary>
        private void DisplaySpeedcamAlert(SpeedcamDistance speedcamDistance)
        {
            if (View == null)
                return;
            View.Post(() =>
            {
                using (var infoText = View.FindViewById<TextView>(Resource.Id.HUD_InfoService_Metric))
                {
                    infoText.Visibility = ViewStates.Invisible;
                    infoText.Text = string.Empty;
                }
                if (speedcamDistance == null)
                {
                    using (var aux = View.FindViewById(Resource.Id.HUD_WarningSignDistance))
                    {
                        aux.Visibility = ViewStates.Invisible;
                    }
                }
                else
                {
                    using (var auxDistance = View.FindViewById(Resource.Id.HUD_WarningSignDistance))
                    using (var signDistance = View.FindViewById<ImageView>(Resource.Id.HUD_WarningSignDistanceIcon))
                    using (var distanceText = View.FindViewById<TextView>(Resource.Id.HUD_WarningSignDistanceValue))
                    {
                        auxDistance.Visibility = ViewStates.Visible;
                        distanceText.Text = UnitConversionUtils.FormatDistance(speedcamDistance.Distance, ((BaseActivity)Activity).UserSettingsManager.UnitSystem).ToString();

                        // Several camera types share one icon; any type not listed gets the
                        // generic distance icon.
                        switch (speedcamDistance.Speedcam.Type)
                        {
                            case SpeedcamTypeEnum.SpeedCamera:
                            case SpeedcamTypeEnum.ARROW_MOBIL:
                            case SpeedcamTypeEnum.TEMPORARY_FIXED:
                                signDistance.SetImageResource(Resource.Drawable.HudWar_SignFixed);
                                break;
                            case SpeedcamTypeEnum.RED_LIGHT_POLICE:
                            case SpeedcamTypeEnum.RedLightCamera:
                                signDistance.SetImageResource(Resource.Drawable.HudWar_SignRLC);
                                break;
                            case SpeedcamTypeEnum.TRAFFIC_LIGHT_CAMERA_GEOPHOTO_BOTH:
                                signDistance.SetImageResource(Resource.Drawable.HudWar_SignHitBoth);
                                break;
                            case SpeedcamTypeEnum.ZoneSpeedCamera:
                                signDistance.SetImageResource(Resource.Drawable.HudWar_SignSection);
                                break;
                            case SpeedcamTypeEnum.AVERAGE_SPEED_CHECK_REAR_SIDE:
                                signDistance.SetImageResource(Resource.Drawable.HudWar_SignCategory);
                                break;
                            case SpeedcamTypeEnum.IN_CAR_CAMERA:
                                signDistance.SetImageResource(Resource.Drawable.HudWar_SignInc);
                                break;
                            case SpeedcamTypeEnum.DangerousPlace:
                                signDistance.SetImageResource(Resource.Drawable.HudWar_SignDanger);
                                break;
                            default:
                                signDistance.SetImageResource(Resource.Drawable.HudWar_Distance);
                                break;
                        }
                    }
                }

                View.Invalidate();
            });
        }

        private void mMainActivity_OnZoneAlerted(DangerZone dangerZone)
        {
            if (Paused || !((MainActivity)Activity).IsDashboardFragmentVisible)
                return;
            DisplayDangerZoneAlert(dangerZone);
        }

        private void mMainActivity_OnNoZoneAlerted()
        {
            if (Paused || !((MainActivity)Activity).IsDashboardFragmentVisible)
                return;
            DisplayDangerZoneAlert(null);
        }

        /// <summary>
        /// Uses the same warning group as speedcam alerts, so whichever of the two was posted last
        /// is what shows. Zones have no distance, so the distance text is cleared instead of
        /// filled.
        /// </summary>
        private void DisplayDangerZoneAlert(DangerZone dangerZone)
        {
            if (View == null)
                return;
            View.Post(() =>
            {
                using (var infoText = View.FindViewById<TextView>(Resource.Id.HUD_InfoService_Metric))
                {
                    infoText.Visibility = ViewStates.Invisible;
                    infoText.Text = string.Empty;
                }
                if (dangerZone == null)
                {
                    using (var auxDistance = View.FindViewById(Resource.Id.HUD_WarningSignDistance))
                    {
                        auxDistance.Visibility = ViewStates.Invisible;
                    }
                }
                else
                {
                    using (var auxDistanceSign = View.FindViewById(Resource.Id.HUD_WarningSignDistance))
                    using (var signDistance = View.FindViewById<ImageView>(Resource.Id.HUD_WarningSignDistanceIcon))
                    using (var distanceText = View.FindViewById<TextView>(Resource.Id.HUD_WarningSignDistanceValue))
                    {
                        auxDistanceSign.Visibility = ViewStates.Visible;
                        distanceText.Text = string.Empty;
                        // Zone types other than the two listed get the general danger-zone icon.
                        switch (dangerZone.Type)
                        {
                            case DangerZoneType.ZoneSpeedCamera:
                                signDistance.SetImageResource(Resource.Drawable.HudWar_SignFixed);
                                break;
                            case DangerZoneType.SECTION_MEASUREMENT:
                                signDistance.SetImageResource(Resource.Drawable.HudWar_SignHitBoth);
                                break;
                            default:
                                signDistance.SetImageResource(Resource.Drawable.HudWar_SignDangerZone);
                                break;
                        }
                    }
                }
                View.Invalidate();
            });
        }

        /// <summary>
        /// Handles a new status message: while the dashboard is hidden only the premium teaser is
        /// shown, and the message itself is ignored.
        /// </summary>
        private void mMainActivity_OnStatusMessageChanged(StatusMessageChangeEventArgs e)
        {
            if (Paused)
                return;
            if (!((MainActivity)Activity).IsDashboardFragmentVisible)
            {
                DisplayPremiumFragmentIcon(true);
                return;
            }
            // Any status message other than None or GPSDisabled that carries an icon takes
            // over the info slot. Otherwise the current speedcam or zone alert is shown again.
            if (e.Type != StatusMessageType.GPSDisabled && e.Type != StatusMessageType.None)
            {
                // A message without an icon falls through and shows the current alert again.
                if (!string.IsNullOrEmpty(e.Icon))
                {
                    UpdateInfoIcon(e.Icon);
                    return;
                }
            }
            // Hides the teaser before redrawing the alert; a null AlertedZone hides the warning
            // group.
            DisplayPremiumFragmentIcon(false);
            if (MainService.Instance.AlertedSpeedcam != null)
            {
                DisplaySpeedcamAlert(MainService.Instance.AlertedSpeedcam);
            }
            else
            {
                DisplayDangerZoneAlert(MainService.Instance.AlertedZone);
            }
        }

        /// <summary>
        /// Shows the icon string as text in the info view, whose custom typeface is set in
        /// ChangeResolutionIfNeeded. It hides the teaser image and the warning group, which share
        /// the same area.
        /// </summary>
        private void UpdateInfoIcon(string icon)
        {
            if (View == null)
                return;
            View.Post(() =>
            {
                using (var premiumImage = View.FindViewById(Resource.Id.HUD_InfoService_Imperial))
                using (var warningSign = View.FindViewById(Resource.Id.HUD_WarningSignDistance))
                using (var infoText = View.FindViewById<TextView>(Resource.Id.HUD_InfoService_Metric))
                {
                    premiumImage.Visibility = ViewStates.Invisible;
                    warningSign.Visibility = ViewStates.Invisible;
                    infoText.Visibility = ViewStates.Visible;
                    infoText.Text = icon;
                }
                View.Invalidate();
            });
        }

        /// <summary>
        /// Posts a visibility change for the teaser image. Showing it also hides the info text and
        /// warning group; hiding it leaves those two as they are, for the alert or icon code to
        /// set.
        /// </summary>
        private void DisplayPremiumFragmentIcon(bool show)
        {
            if(View == null)
            {
                return;
            }
            View.Post(() =>
            {
                using (var auxImage = View.FindViewById(Resource.Id.HUD_InfoService_Imperial))
                {
                    auxImage.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
                    // Tapping the teaser opens the premium screen for the HUD feature.
                    auxImage.Click += (sender, e) => OpenPremiumFragment(TeaserScreenEnum.HUD);
                }
                if (show)
                {
                    using (var infoText = View.FindViewById(Resource.Id.HUD_InfoService_Metric))
                    {
                        infoText.Visibility = ViewStates.Invisible;
                    }
                    using (var warningSign = View.FindViewById(Resource.Id.HUD_WarningSignDistance))
                    {
                        warningSign.Visibility = ViewStates.Invisible;
                    }
                }
                View.Invalidate();
            });
        }

        /// <summary>
        /// Opens the premium screen, then records a locked-feature click for the HUD dashboard.
        /// Only the HUD and Speedlimits screens are tracked; other values just open the screen, and
        /// nothing happens when the host is not a MainActivity.
        /// </summary>
        private void OpenPremiumFragment(TeaserScreenEnum screen)
        {
            MainActivity activity = Activity as MainActivity;
            if (activity != null)
            {
                activity.ShowPremiumFragment(screen);
                switch (screen)
                {
					case TeaserScreenEnum.HUD:
                        activity.EventTrackingService.LockedFeatureClicked(AppScreen.DashboardHUD, PremiumFeature.HUD);
						break;
                    case TeaserScreenEnum.Speedlimits:
                        activity.EventTrackingService.LockedFeatureClicked(AppScreen.DashboardHUD, PremiumFeature.Speedlimits);
                        break;
                }
            }
        }

        /// <summary>
        /// Only the unit system key is acted on. While the service is ready the speed is redrawn in
        /// the new unit, and the speed limit too when the dashboard is visible.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, String key)
        {
            if (View == null)
                return;
            if (key != Settings.Keys.UserSettings.UnitSystem)
                return;
            if (MainService.Ready)
            {
                if (((MainActivity)Activity).IsDashboardFragmentVisible)
                {
                    DisplaySpeedLimit(MainService.Instance.InfoService.GetRealSpeedLimit(), MainService.Instance.InfoService.GetSignType());
                }
                HandleSpeedAlerts(((MainActivity)Activity).LastSpeed);
            }
        }

        /// <summary>
        /// Runs off the UI thread. It returns quietly when the service is not ready, has no
        /// geocoder, or the last location is missing or invalid. The country code is lowercased and
        /// compared with "ru" and "us" to choose the warning variant. View, Activity and visibility
        /// are checked again after the await, since the fragment may have detached or the dashboard
        /// become visible in the meantime.
        /// </summary>
        private async Task CheckCountry()
        {
            if (!MainService.Ready || MainService.Instance.GeocoderService == null)
                return;
            var location = MainService.Instance.GeoLocationService.GetLastKnownLocation();
            if (location == null || !location.IsValid())
                return;
            var country = await MainService.Instance.GeocoderService.GetCountryCodeForLocation(location.Lat, location.Lon);
            var showWarning = country.ToLower().Equals("ru") || country.ToLower().Equals("us");
            if (View != null && Activity != null)
            {
                if (!((MainActivity)Activity).IsDashboardFragmentVisible)
                {
                    View.Post(() => ShowHideCountryWarning(showWarning));
                }
            }
        }

        /// <summary>
        /// Only width changes matter; a change in height alone is ignored. Example: holder width
        /// goes from 0 after resume to 1080, so mLastWidth becomes 1080 and one resize is posted.
        /// </summary>
        public void OnLayoutChange(View v, int left, int top, int right, int bottom,
                                   int oldLeft, int oldTop, int oldRight, int oldBottom)
        {
            if (mLastWidth != (right - left))
            {
                if (View == null)
                    return;
                mLastWidth = right - left;
                // Posted so ResizeTexts runs after the current layout pass, when the child widths
                // it reads are up to date.
                View.Post(ResizeTexts);
            }
        }

        /// <summary>
        /// Replaces the speed limit area on a hidden dashboard: the imperial sign with an
        /// exclamation mark when show is true, the metric circle with the SpeedLimitAlert
        /// background otherwise. Both signs open the Speedlimits premium screen when tapped. It
        /// runs only from CheckCountry's posted action.
        /// </summary>
        private void ShowHideCountryWarning(bool show)
        {
            using (var speedlimitImperial = View.FindViewById(Resource.Id.HUD_Speedlimit_Imperial))
            using (var speedlimitMetric = View.FindViewById(Resource.Id.HUD_Speedlimit_Metric))
            {
                speedlimitImperial.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
                speedlimitMetric.Visibility = show ? ViewStates.Invisible : ViewStates.Visible;
                speedlimitMetric.SetBackgroundResource(Resource.Drawable.SpeedLimitAlert);
                speedlimitImperial.Click += (sender, e) => OpenPremiumFragment(TeaserScreenEnum.Speedlimits);
                speedlimitMetric.Click += (sender, e) => OpenPremiumFragment(TeaserScreenEnum.Speedlimits);
            }

            using (var infoIcon = View.FindViewById<ImageView>(Resource.Id.HUD_SpeedlimitImperialSign))
            {
                infoIcon.SetImageResource(Resource.Drawable.ExclamationMark);
            }
        }

        /// <summary>
        /// Scales the HUD elements from the display size and the current view widths. Portrait uses
        /// the short side for the circles and at most half the long side for icons. Landscape uses
        /// 0.65 of the long side for circles and 0.35 of it for icons, capped at the short side.
        /// Example: 1000x1600 portrait gives bases 1000 and 800, so circles about 350 px; 1600x1000
        /// landscape gives 1040 and 560, so circles about 364 px.
        /// </summary>
        private void ResizeTexts()
        {
            if (View == null)
                return;
            bool isPortrait = IsPortraitMode();

            var displaySize = new Rect();
            Activity.WindowManager.DefaultDisplay.GetRectSize(displaySize);
            int displaySideBase = 0;
            int warningIconBaseSide = 0;
            if (isPortrait)
            {
                displaySideBase = Math.Min(displaySize.Width(), displaySize.Height());
                warningIconBaseSide = (int)(Math.Max(displaySize.Width(), displaySize.Height()) * 0.5f);
                warningIconBaseSide = Math.Min(displaySideBase, warningIconBaseSide);
            }
            else
            {
                displaySideBase = (int)(Math.Max(displaySize.Width(), displaySize.Height()) * 0.65f);
                warningIconBaseSide = (int)(Math.Max(displaySize.Width(), displaySize.Height()) * 0.35f);
                warningIconBaseSide = Math.Min(Math.Min(displaySize.Width(), displaySize.Height()), warningIconBaseSide);
            }

            using (var speedMetricText = View.FindViewById<TextView>(Resource.Id.HUD_Speed_Metric))
            using (var speedImperialText = View.FindViewById<TextView>(Resource.Id.HUD_Speed_Imperial))
            {
                // Sizes depend on each text view's measured width, which is why this runs after a
                // layout pass; the small unit label gets left padding of 0.2 of its width.
                speedMetricText.SetTextSize(ComplexUnitType.Px, speedMetricText.Width * 0.5f);
                speedImperialText.SetTextSize(ComplexUnitType.Px, speedImperialText.Width * 0.35f);
                var smallTextPadding = (int)(speedImperialText.Width * 0.2f);
                speedImperialText.SetPadding(smallTextPadding, 0, 0, 0);
                // Start and End gravity need API level 17, so older versions fall back to Left and
                // Right.
                if ((int)Build.VERSION.SdkInt >= 17)
                {
                    speedMetricText.Gravity = GravityFlags.CenterVertical | GravityFlags.End;
                    speedImperialText.Gravity = GravityFlags.CenterVertical | GravityFlags.Start;
                }
                else
                {
                    speedMetricText.Gravity = GravityFlags.CenterVertical | GravityFlags.Right;
                    speedImperialText.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
                }
            }

            // big circle resize
            mBigCircleResolution = (int)(displaySideBase * 0.35f);
            using (var bigCircle = View.FindViewById(Resource.Id.HUD_Speedlimit_Metric))
            {
                bigCircle.LayoutParameters.Height = mBigCircleResolution;
                bigCircle.LayoutParameters.Width = mBigCircleResolution;
            }
            using (var speedLimitText = View.FindViewById<TextView>(Resource.Id.HUD_SpeedlimitMetricText))
            {
                // Re-applies DisplaySpeedLimit's ratios to the text already shown, so a resize
                // keeps the digits in proportion to the new circle.
                var stringLength = (int)(speedLimitText.Text.Length > 2 ? mBigCircleResolution * 0.5f : mBigCircleResolution * 0.6f);
                speedLimitText.SetTextSize(ComplexUnitType.Px, stringLength);
            }

            // big circle resize
            using (var bigCircleImp = View.FindViewById(Resource.Id.HUD_Speedlimit_Imperial))
            {
                bigCircleImp.LayoutParameters.Height = mBigCircleResolution;
                bigCircleImp.LayoutParameters.Width = mBigCircleResolution;
            }
            using (var speedLimitTextImp = View.FindViewById<TextView>(Resource.Id.HUD_SpeedlimitImperialText))
            {
                var stringLengthImp = (int)(speedLimitTextImp.Text.Length > 2 ? mBigCircleResolution * 0.3f : mBigCircleResolution * 0.45f);
                speedLimitTextImp.SetTextSize(ComplexUnitType.Px, stringLengthImp);
            }

            using (var infoServiceImperial = View.FindViewById(Resource.Id.HUD_InfoService_Imperial))
            {
                // The teaser image, info glyph and speedcam icon all use 0.5 of the icon base in
                // portrait and 0.7 in landscape; with an 800 px base in portrait that is 400 px.
                var auxiliarInfoResolution = (int)(warningIconBaseSide * (isPortrait ? 0.5f : 0.7f));
                infoServiceImperial.LayoutParameters.Width = auxiliarInfoResolution;
                infoServiceImperial.LayoutParameters.Height = auxiliarInfoResolution;
            }

            using (var infoServiceMetric = View.FindViewById<TextView>(Resource.Id.HUD_InfoService_Metric))
            {
                infoServiceMetric.SetTextSize(ComplexUnitType.Px, warningIconBaseSide * (isPortrait ? 0.5f : 0.7f));
            }
            // Speedcam alert warning
            using (var speedcamWarning = View.FindViewById<ImageView>(Resource.Id.HUD_WarningSignDistanceIcon))
            {
                int warningMeasureSize = (int)(warningIconBaseSide * (isPortrait ? 0.5f : 0.7f));
                speedcamWarning.LayoutParameters.Width = warningMeasureSize;
                speedcamWarning.LayoutParameters.Height = warningMeasureSize;
            }

            using (var distanceValueText = View.FindViewById<TextView>(Resource.Id.HUD_WarningSignDistanceValue))
            {
                // Distance text is 0.2 of the icon base, for example 112 px for a 560 px landscape
                // base.
                distanceValueText.SetTextSize(ComplexUnitType.Px, warningIconBaseSide * 0.2f);
            }
            View.Invalidate();
        }

        /// <summary>
        /// Which sub-layout the holder contains; ChangeResolutionIfNeeded compares it with the
        /// current orientation to decide whether to inflate.
        /// </summary>
        private enum HudResolutionType
        {
            UNDEFINED = 0,
            PORTRAIT = 1,
            LANDSCAPE = 2,
        }
    }
}
