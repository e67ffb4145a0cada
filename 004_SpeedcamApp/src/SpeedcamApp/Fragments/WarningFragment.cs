/*
 * Shows a speed camera warning with an icon and type label, a progress bar that empties as the
 * camera gets closer, a distance label that moves along the bar, and confirm and dismiss buttons.
 * The constructor fixes the bar's full scale as the smaller of the current distance and the
 * warning manager's maximum. OnResume applies the orientation layout and camera info and
 * subscribes to GPS updates from MainService, and OnPause unsubscribes, so distance updates arrive
 * only while the fragment is resumed. Button taps rate the service's alerted camera on a
 * thread-pool thread, record a tracking event and raise OnConfirmClicked or OnDismissClicked.
 */
using System;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content.Res;
using Android.Content;
using Utils;
using Model;
using SpeedcamApp.AndroidComponents;
using Math = System.Math;
using SpeedcamApp.Activities;
using Contracts;
using Model.EventTracking;

namespace SpeedcamApp.Fragments
{
    public class WarningFragment : Fragment
    {
        public const string FragmentTag = "WARNING_FRAGMENT";
        public event OnConfirmClickedHandler OnConfirmClicked;
        public event OnDismissClickedHandler OnDismissClicked;
        /// <summary>
        /// Full scale of the progress bar in the distance units returned by DistanceBetweenPlaces;
        /// also the divisor that positions the distance label, so it is expected to stay above
        /// zero.
        /// </summary>
        public int _maxDistance { get; set; }
        Handler handler;
        public Model.SpeedcamApp _warnSpeedcam { get; set; }

        /// <summary>
        /// Starts from the manager's MaxWarnDistance and lowers it to the current distance when a
        /// valid location gives one, so a warning raised close to the camera starts with a full
        /// bar. Example: maximum 1000 and a distance of 640.3 give 640, since Convert.ToInt32
        /// rounds to the nearest integer.
        /// </summary>
        public WarningFragment(SpeedcamDistance speedcam, GpsLocation currentLocation)
        {
            _warnSpeedcam = speedcam.Speedcam;
            _maxDistance = MainService.Instance.SpeedcamWarningManager.MaxWarnDistance;
            if (currentLocation != null)
            {
                if (currentLocation != null && currentLocation.IsValid())
                {
                    // Camera coordinates pass through FromCyradexCoordinate before the distance
                    // call, while the GPS location's values are used as they are; the same pattern
                    // is repeated in UpdateWarningDistance.
                    var newDist = GeoUtils.DistanceBetweenPlaces(currentLocation.Lon, currentLocation.Lat,
                                        GeoUtils.FromCyradexCoordinate(speedcam.Speedcam.Longitude), GeoUtils.FromCyradexCoordinate(speedcam.Speedcam.Latitude));

                    // double.MaxValue is treated as no distance result, leaving the manager's
                    // maximum in place.
                    if (double.MaxValue != newDist)
                    {
                        _maxDistance = Math.Min(Convert.ToInt32(newDist), MainService.Instance.SpeedcamWarningManager.MaxWarnDistance);
                    }
                }
            }
        }

        /// <summary>
        /// Reapplies the orientation layout on a configuration change without inflating the view
        /// again.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            SetLayout(newConfig.Orientation);
        }


        /// <summary>
        /// Sizes are taken from screen pixels: portrait uses the width, landscape the height.
        /// Example: a 1080 px wide portrait screen gives 108 px top padding and 54 px text.
        /// </summary>
        private void SetLayout(Android.Content.Res.Orientation orientation)
        {
            if (View == null)
                return;

            using (var imgViewSpeedcam = View.FindViewById<ImageView>(SpeedcamApp.Resource.Id.imgViewSpeedcam))
            using (var txtSpeedcamType = View.FindViewById<TextView>(SpeedcamApp.Resource.Id.txtSpeedcamType))
            {
                if (orientation == Android.Content.Res.Orientation.Portrait)
                {
                    var topPadding = Convert.ToInt32((Resources.DisplayMetrics.WidthPixels) * 0.1f);
                    imgViewSpeedcam.SetPadding(0, topPadding, 0, 0);
                    txtSpeedcamType.SetTextSize(Android.Util.ComplexUnitType.Px, (Resources.DisplayMetrics.WidthPixels) * 0.05f);

                    using (var layoutWarningDistance = View.FindViewById<RelativeLayout>(SpeedcamApp.Resource.Id.layoutWarningDistance))
                    {
                        layoutWarningDistance.SetBackgroundResource(SpeedcamApp.Resource.Drawable.speedcam_layout_outer_background_portrait);
                        var layoutParams = layoutWarningDistance.LayoutParameters as RelativeLayout.LayoutParams;

                        // Passing 0 clears the opposite anchor rule, which matters when the same
                        // layout params carry over from the other orientation.
                        layoutParams.AddRule(LayoutRules.AlignParentBottom, 1);
                        layoutParams.AddRule(LayoutRules.AlignParentLeft, 0);
                        layoutParams.Width = ViewGroup.LayoutParams.MatchParent;
                        layoutParams.Height = Convert.ToInt32(Resources.DisplayMetrics.HeightPixels * 0.55f);
                    }

                    using (var leftSpace = View.FindViewById<Space>(SpeedcamApp.Resource.Id.leftSpace))
                    {
                        leftSpace.Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    var topPadding = Convert.ToInt32((Resources.DisplayMetrics.HeightPixels) * 0.1f);
                    imgViewSpeedcam.SetPadding(0, topPadding, 0, 0);
                    txtSpeedcamType.SetTextSize(Android.Util.ComplexUnitType.Px, (Resources.DisplayMetrics.HeightPixels) * 0.05f);

                    using (var layoutWarningDistance = View.FindViewById<RelativeLayout>(SpeedcamApp.Resource.Id.layoutWarningDistance))
                    {
                        layoutWarningDistance.SetBackgroundResource(SpeedcamApp.Resource.Drawable.speedcam_layout_outer_background_landscape);
                        var layoutParams = layoutWarningDistance.LayoutParameters as RelativeLayout.LayoutParams;

                        layoutParams.AddRule(LayoutRules.AlignParentBottom, 0);
                        layoutParams.AddRule(LayoutRules.AlignParentLeft, 1);
                        layoutParams.Width = Convert.ToInt32(Resources.DisplayMetrics.WidthPixels * 0.65f);
                        layoutParams.Height = ViewGroup.LayoutParams.MatchParent;
                    }

                    using (var leftSpace = View.FindViewById<Space>(SpeedcamApp.Resource.Id.leftSpace))
                    {
                        leftSpace.Visibility = ViewStates.Gone;
                    }
                }
            }

            // LayoutDirection exists from API level 17, so right-to-left mirroring is applied only
            // on those devices.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 17)
            {
                var baseActivity = Activity as BaseActivity;
                if (baseActivity != null)
                {
                    if (LocalizationHelper.IsLanguageRTL(baseActivity.UserSettingsManager.Language))
                    {
                        // For right-to-left languages the distance row and button row are mirrored
                        // and the button images pinned to the opposite sides.
                        using (var layoutDistance = View.FindViewById(SpeedcamApp.Resource.Id.layoutDistance))
                        using (var layoutUnderButton = View.FindViewById(SpeedcamApp.Resource.Id.layoutUnderButton))
                        {
                            layoutDistance.LayoutDirection = LayoutDirection.Rtl;
                            layoutUnderButton.LayoutDirection = LayoutDirection.Rtl;
                        }

                        using (var btnConfirm = View.FindViewById<ImageButton>(SpeedcamApp.Resource.Id.btnConfirm))
                        using (var btnDismiss = View.FindViewById<ImageButton>(SpeedcamApp.Resource.Id.btnDismiss))
                        {
                            btnConfirm.SetScaleType(ImageView.ScaleType.FitStart);
                            btnDismiss.SetScaleType(ImageView.ScaleType.FitEnd);
                        }
                    }
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(SpeedcamApp.Resource.Layout.Control_SpeedcamWarning, null);

            // Handler bound to the main looper of the inflating context.
            handler = new Handler(inflater.Context.MainLooper);
            using (var progressBarWarning = view.FindViewById<ProgressBar>(SpeedcamApp.Resource.Id.progressBarWarning))
            {
                // The bar starts full at the maximum distance and empties as the camera gets
                // closer.
                progressBarWarning.Max = _maxDistance;
                progressBarWarning.Progress = _maxDistance;
            }

            using (var btnConfirm = view.FindViewById<ImageButton>(SpeedcamApp.Resource.Id.btnConfirm))
            using (var btnDismiss = view.FindViewById<ImageButton>(SpeedcamApp.Resource.Id.btnDismiss))
            {
                btnConfirm.Click += _btnConfirmClick;
                btnDismiss.Click += _btnDismissClick;
            }

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            SetLayout(Resources.Configuration.Orientation);
            SetSpeedcamInfo();

            // Subscribing here and unsubscribing in OnPause keeps the service from calling into a
            // paused fragment.
            MainService.Instance.OnGpsLocationChanged += OnGpsLocationChanged;
        }



        public override void OnPause()
        {
            MainService.Instance.OnGpsLocationChanged -= OnGpsLocationChanged;

            base.OnPause();
        }

        /// <summary>
        /// Exceptions from an update are logged here instead of propagating back into the service
        /// that raised the GPS event.
        /// </summary>
        private void OnGpsLocationChanged(GpsLocation location)
        {
            if (location != null)
            {
                try
                {
                    UpdateWarningDistance(location);
                }
                catch (Exception ex)
                {
                    MainService.Instance.LoggingService.Error(ex.ToString());
                }
            }
        }

        private void _btnConfirmClick(object sender, EventArgs e)
        {
            _btnConfirmClicked();
        }

        /// <summary>
        /// Rating and tracking run on a thread-pool thread, so the click returns to the UI thread
        /// at once.
        /// </summary>
        void _btnConfirmClicked()
        {
            ThreadPool.QueueUserWorkItem(_btnConfirmAction);
        }

        private void _btnDismissClick(object sender, EventArgs e)
        {
            _btnDismissClicked();
        }

        private void _btnDismissClicked()
        {
            ThreadPool.QueueUserWorkItem(_btnDismissAction);
        }

        /// <summary>
        /// The rating uses the service's AlertedSpeedcam, not _warnSpeedcam, and is skipped when no
        /// camera is alerted. OnConfirmClicked is raised on this pool thread, so handlers that
        /// touch views must move to the UI thread themselves.
        /// </summary>
        private void _btnConfirmAction(object state)
        {
            if (MainService.Instance.AlertedSpeedcam != null)
            {
                var speedcamRate = new SpeedcamAppRate { Action = SpeedcamAppRateEnum.Confirm, Speedcam = MainService.Instance.AlertedSpeedcam.Speedcam };
                MainService.Instance.SpeedcamWarningManager.SpeedcamRate(speedcamRate);
            }

            var activity = Activity as MainActivity;
            if (activity != null)
            {
                activity.EventTrackingService.SpeedcamWarningUserAction(SpeedcamWarningUserAction.Confirm);
            }

            if (OnConfirmClicked != null)
                OnConfirmClicked();
        }
        /// <summary>
        /// Mirrors the confirm action with the Dismiss rating and tracking value; OnDismissClicked
        /// is likewise raised on the pool thread.
        /// </summary>
        private void _btnDismissAction(object state)
        {
            if (MainService.Instance.AlertedSpeedcam != null)
            {
                var speedcamRate = new SpeedcamAppRate { Action = SpeedcamAppRateEnum.Dismiss, Speedcam = MainService.Instance.AlertedSpeedcam.Speedcam };
                MainService.Instance.SpeedcamWarningManager.SpeedcamRate(speedcamRate);
            }

            var activity = Activity as MainActivity;
            if (activity != null)
            {
                activity.EventTrackingService.SpeedcamWarningUserAction(SpeedcamWarningUserAction.Dismiss);
            }

            if (OnDismissClicked != null)
                OnDismissClicked();
        }

        /// <summary>
        /// Runs on the UI thread through RunOnUiThread, so it can be called from any thread once
        /// the view exists. It also resets the bar to full and hides the distance label until the
        /// first GPS update places it.
        /// </summary>
        public void SetSpeedcamInfo()
        {
            Activity.RunOnUiThread(
                () =>
                {
                    using (var icSpeedcam = View.FindViewById<ImageView>(SpeedcamApp.Resource.Id.imgViewSpeedcam))
                    using (var txtSpeedcamType = View.FindViewById<TextView>(SpeedcamApp.Resource.Id.txtSpeedcamType))
                    {
                        switch (_warnSpeedcam.Type)
                        {
                            case SpeedcamTypeEnum.Traffic:
                                icSpeedcam.SetImageResource(SpeedcamApp.Resource.Drawable.traffic);
                                txtSpeedcamType.SetText(SpeedcamApp.Resource.String.speedcam_type_traffic);
                                break;
                            case SpeedcamTypeEnum.ARROW_MOBIL_TRAFFIC:
                                icSpeedcam.SetImageResource(SpeedcamApp.Resource.Drawable.trafficmobile);
                                txtSpeedcamType.SetText(SpeedcamApp.Resource.String.speedcam_type_mobiletraffic);
                                break;
                            case SpeedcamTypeEnum.FixedForward:
                                icSpeedcam.SetImageResource(SpeedcamApp.Resource.Drawable.fixed_forward);
                                txtSpeedcamType.SetText(SpeedcamApp.Resource.String.speedcam_type_fixed_forward);
                                break;
                            case SpeedcamTypeEnum.RedLightCamera:
                                icSpeedcam.SetImageResource(SpeedcamApp.Resource.Drawable.redlight);
                                txtSpeedcamType.SetText(SpeedcamApp.Resource.String.speedcam_type_redlight);
                                break;
                            case SpeedcamTypeEnum.ZoneSpeedCamera:
                                icSpeedcam.SetImageResource(SpeedcamApp.Resource.Drawable.section);
                                txtSpeedcamType.SetText(SpeedcamApp.Resource.String.speedcam_type_averagespeed);
                                break;
                            case SpeedcamTypeEnum.TrafficWarden:
                                icSpeedcam.SetImageResource(SpeedcamApp.Resource.Drawable.traffic_warden);
                                txtSpeedcamType.SetText(SpeedcamApp.Resource.String.speedcam_type_traffic_warden);
                                break;
                            // Camera types without their own case are shown with the fixed-rear
                            // icon and text.
                            default:
                                icSpeedcam.SetImageResource(SpeedcamApp.Resource.Drawable.fixed_rear);
                                txtSpeedcamType.SetText(SpeedcamApp.Resource.String.speedcam_type_fixed_rear);
                                break;
                        }
                    }

                    using (var progressBarWarning = View.FindViewById<ProgressBar>(SpeedcamApp.Resource.Id.progressBarWarning))
                    {
                        progressBarWarning.Max = _maxDistance;
                        progressBarWarning.Progress = _maxDistance;
                    }

                    using (var txtWarningDistance = View.FindViewById<TextView>(SpeedcamApp.Resource.Id.txtWarningDistance))
                    {
                        txtWarningDistance.Visibility = ViewStates.Invisible;
                    }
                }
            );
        }
        /// <summary>
        /// Sets the bar progress to the distance, writes the distance label and moves it vertically
        /// to match the bar's level, all on the UI thread. Returns without change when the location
        /// or alerted camera is missing, or when the distance is double.MaxValue.
        /// </summary>
        public void UpdateWarningDistance(GpsLocation currentLocation)
        {
            if (currentLocation == null || MainService.Instance.AlertedSpeedcam == null)
                return;

            var distance = GeoUtils.DistanceBetweenPlaces(currentLocation.Lon, currentLocation.Lat,
                                        GeoUtils.FromCyradexCoordinate(MainService.Instance.AlertedSpeedcam.Speedcam.Longitude), GeoUtils.FromCyradexCoordinate(MainService.Instance.AlertedSpeedcam.Speedcam.Latitude));

            if (!double.MaxValue.Equals(distance))
            {
                Activity.RunOnUiThread(() =>
                    {
                        using (var progressBarWarning = View.FindViewById<ProgressBar>(SpeedcamApp.Resource.Id.progressBarWarning))
                        {
                            progressBarWarning.Progress = Convert.ToInt32(distance);
                            using (var txtWarningDistance = View.FindViewById<TextView>(SpeedcamApp.Resource.Id.txtWarningDistance))
                            {
                                var baseActivity = Activity as BaseActivity;
                                if (baseActivity != null)
                                {
                                    // The unit text and rounding follow the user's unit system;
                                    // outside a BaseActivity the label shows only the rounded
                                    // number with no unit.
                                    var unitStr = baseActivity.UserSettingsManager.UnitSystem == UnitSystem.Imperial ? Localization.Messages.ModificationSpeedUnitMPH : Localization.Messages.ModificationSpeedUnit;
                                    var distanceInUnitSystem = UnitConversionUtils.RoundDistance(Convert.ToDecimal(distance), baseActivity.UserSettingsManager.UnitSystem);
                                    txtWarningDistance.Text = $"{distanceInUnitSystem} {unitStr}";
                                }
                                else
                                {
                                    txtWarningDistance.Text = Convert.ToInt32(distance).ToString("0");
                                }

                                // Clamping happens after the label text is set, so the text shows
                                // the true distance while the position stays inside the bar.
                                if (distance > _maxDistance)
                                {
                                    distance = _maxDistance;
                                }
                                // posY is the filled share of the bar's inner height. Example: max
                                // 500, distance 250, height 400 and no padding give posY 200; with
                                // Bottom at 400 the label's centre sits at 200, halfway up the
                                // bar.
                                var posY = (int)((distance / _maxDistance) * (progressBarWarning.Height - progressBarWarning.PaddingBottom - progressBarWarning.PaddingTop));
                                // Subtracting half the label height centres the label on the bar's
                                // current level.
                                txtWarningDistance.TranslationY = (progressBarWarning.Bottom - progressBarWarning.PaddingBottom - posY) - (txtWarningDistance.Height / 2);
                                txtWarningDistance.Visibility = ViewStates.Visible;
                            }
                        }
                    }
                    );
            }
        }
    }
}
