/*
 * Shows the current speed and a speed limit sign as a square widget whose sizes come from the
 * screen dimensions. OnCreateView reads the layout direction, sizes the child views through
 * SetupViewSizes and sets the root's own size. OnResume subscribes to MainActivity's location,
 * speed alert and speed limit events, but their handlers do nothing until ResumeUpdate sets
 * _resumed; PauseUpdate clears it again. Premium users see the speed limit from MainService; other
 * users get clickable signs that open the premium offer, and a background country lookup picks
 * which of the two signs is visible.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Preferences;
using Android.Util;
using Android.Views;
using Android.Widget;
using Contracts;
using Model;
using Model.EventTracking;
using Utils;
using SpeedcamApp.Activities;
using SpeedcamApp.AndroidUtils;

namespace SpeedcamApp.AndroidComponents
{
    public class SpeedometerFragment : Fragment, ISharedPreferencesOnSharedPreferenceChangeListener
    {
		/// <summary>
		/// Indicates if user is currently on this screen (fragment is visible to user)
		/// </summary>
        private bool _resumed = false;
        #region private variables
        /// <summary>
        /// Side length in pixels of both speed limit signs, set by SetupViewSizes and used by
        /// ShowSpeedLimit to scale the limit text; it stays zero until SetupViewSizes has run.
        /// </summary>
        protected int speedLimitSignSize;

        /// <summary>
        /// Only read on API 17 and above; on older versions it keeps its default value.
        /// SetupViewSizes treats any value other than Ltr as right-to-left.
        /// </summary>
        private LayoutDirection _currentLayoutDirection;
        #endregion

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Starts as not resumed, so events are ignored until ResumeUpdate is called.
            _resumed = false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The layout direction API exists only from API level 17, so older devices skip this
            // read.
            if ((int) Android.OS.Build.VERSION.SdkInt >= 17)
            {
                _currentLayoutDirection = Activity.Window.DecorView.LayoutDirection;
            }
              
            var rootView = inflater.Inflate(Resource.Layout.Speedometer, container, false);

            // Must run after the layout direction is read above, because the border padding side
            // depends on it.
            SetupViewSizes(rootView);

            var displayMetrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            int widgetSize = GetIdealSize();
            // One fifth of the widget matches the padding SetupViewSizes puts on the border view,
            // so the root leaves room for it. For widgetSize 360, addition is 72 and the root is
            // 432 by 432, plus a 10dp margin on every side.
            int addition = widgetSize / 5;
             // 10dp
            var _marginWidthHeight = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, displayMetrics));

            var rp = new RelativeLayout.LayoutParams(widgetSize + addition,widgetSize + addition);
            rp.SetMargins(_marginWidthHeight, _marginWidthHeight, _marginWidthHeight, _marginWidthHeight);
            
            rootView.LayoutParameters = rp;

            rootView.AlignParentEndSafe();

            return rootView;
        }

        /// <summary>
        /// Returns one third of the shorter display side, but never less than 120dp. For a 480x800
        /// display at density 1.5 this gives max(160, 180) = 180; for 1080x1920 at density 3 both
        /// terms are 360. Using the shorter side keeps the result the same in portrait and
        /// landscape.
        /// </summary>
        private int GetIdealSize() {

            Rect sizes = new Rect();
            Activity.WindowManager.DefaultDisplay.GetRectSize(sizes);
            int minHalfWidget = (Math.Min(sizes.Width(), sizes.Height())) / 3;
          
            DisplayMetrics displayMetrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            int minHalfWidget120Dp = (int)(displayMetrics.Density * 120);

            return Math.Max(minHalfWidget, minHalfWidget120Dp);
        }

        /// <summary>
        /// Derives every child size from GetIdealSize. It runs from OnCreateView and again from
        /// ResumeUpdate when the layout direction changes. Each using block disposes only the
        /// managed wrapper returned by FindViewById; the Android view stays in the layout.
        /// </summary>
        protected virtual void SetupViewSizes(View rootView) {
            DisplayMetrics displayMetrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
            int _120Dp;

            int widgetSize = GetIdealSize();

            using (View speedLimitWardBorder = rootView.FindViewById(Resource.Id.speedWardBorder))
            {
                int _dpAddition = widgetSize / 5;

                // Pads the border on its top and end side, so the speed circle sits at the start
                // and the sign can overlap the corner. For widgetSize 360 the padding is 72 on the
                // right in left-to-right layouts and on the left otherwise.
                if (_currentLayoutDirection == LayoutDirection.Ltr)
                {
                    speedLimitWardBorder.SetPadding(0, _dpAddition, _dpAddition, 0);
                }
                else {
                    speedLimitWardBorder.SetPadding(_dpAddition, _dpAddition, 0, 0);
                }
            }

            using (RelativeLayout speedLayout = rootView.FindViewById<RelativeLayout>(Resource.Id.speedLayout)) {
                speedLayout.LayoutParameters.Width = widgetSize;
                speedLayout.LayoutParameters.Height = widgetSize;
            }
                            
            using (TextView speedTextView = rootView.FindViewById<TextView>(Resource.Id.speedValue))
            using (TextView unitTextView = rootView.FindViewById<TextView>(Resource.Id.speedUnit))
            {
                // For widgetSize 360: the speed text is 180px with 18px bottom padding, and the
                // unit text is 45px.
                int _halfSize = widgetSize / 2;

                speedTextView.SetTextSize(ComplexUnitType.Px, _halfSize);

                speedTextView.SetPadding(0, 0, 0, _halfSize / 10);

                Rect temp = new Rect();
                // Measures the digit glyph at the text size just set, so the unit's top padding of
                // half the widget plus half a digit height places the unit just below the number.
                speedTextView.Paint.GetTextBounds("0", 0, 1, temp);

                unitTextView.SetTextSize(ComplexUnitType.Px, _halfSize / 4);

                unitTextView.SetPadding(0, _halfSize + temp.Height() / 2, 0, 0);
            }

            // The sign has a 65dp floor. For widgetSize 360 at density 3 this gives max(180, 195)
            // = 195 pixels.
            _120Dp = (int)(displayMetrics.Density * 65);
            speedLimitSignSize = Math.Max(widgetSize / 2, _120Dp);

            using (View speedLimitParent = rootView.FindViewById(Resource.Id.speedLimitParent))
            {
                speedLimitParent.LayoutParameters.Width = speedLimitSignSize;                   
                speedLimitParent.LayoutParameters.Height = speedLimitSignSize;
                speedLimitParent.AlignEndSafe(Resource.Id.speedWardBorder);
            }

            using (View speedLimitUnlockParent = rootView.FindViewById(Resource.Id.speedLimitUnlockParent))
            {
                speedLimitUnlockParent.LayoutParameters.Width = speedLimitSignSize;
                speedLimitUnlockParent.LayoutParameters.Height = speedLimitSignSize;
                speedLimitUnlockParent.AlignEndSafe(Resource.Id.speedWardBorder);
              
            }
                           
            using (TextView speedLimitTextView = rootView.FindViewById<TextView>(Resource.Id.speedLimitValue))
            {
                // These text sizes are only initial; ShowSpeedLimit resets them from
                // speedLimitSignSize once a limit is shown.
                int _requiredTextSize = (int)(widgetSize * 0.6f);
                speedLimitTextView.SetTextSize(ComplexUnitType.Px, _requiredTextSize);
                speedLimitTextView.SetPadding(0, 0, 0, (int)(_requiredTextSize * 0.6f));
            }

            using (TextView speedLimitUnlockTextView = rootView.FindViewById<TextView>(Resource.Id.speedLimitUnlockValue))
            {
                int _requiredTextSize = (int)(widgetSize * 0.5f);
                speedLimitUnlockTextView.SetTextSize(ComplexUnitType.Px, _requiredTextSize);
                // A negative bottom padding shifts the text downward inside the sign.
                speedLimitUnlockTextView.SetPadding(0, 0, 0, (int)(-_requiredTextSize * 0.5f));
            }
        }

        /// <summary>
        /// The casts require the host activity to be MainActivity. Subscribing here does not set
        /// _resumed, so the handlers stay silent until ResumeUpdate; OnPause removes these same
        /// subscriptions.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            ((MainActivity)Activity).OnGpsLocationChanged += OnNewLocation;
            ((MainActivity)Activity).OnSpeedAlertChange += OnShowSpeedAlert;
            ((MainActivity)Activity).OnSpeedLimitChange += OnSpeedLimitChange;

            InitLayout();

            // Registered after InitLayout, so preference callbacks only arrive once the initial
            // state has been drawn.
            PreferenceManager.GetDefaultSharedPreferences(Activity).RegisterOnSharedPreferenceChangeListener(this);
        }

        public override void OnPause()
        {
            // The listener and the three handlers are removed before base.OnPause, which undoes
            // every registration made in OnResume.
            PreferenceManager.GetDefaultSharedPreferences(Activity).UnregisterOnSharedPreferenceChangeListener(this);
            ((MainActivity)Activity).OnGpsLocationChanged -= OnNewLocation;
            ((MainActivity)Activity).OnSpeedAlertChange -= OnShowSpeedAlert;
            ((MainActivity)Activity).OnSpeedLimitChange -= OnSpeedLimitChange;

            base.OnPause();
        }

        /// <summary>
        /// Does nothing if already resumed. Otherwise it re-sizes the views if the layout direction
        /// changed since it was last read, redraws through InitLayout, and only then lets the event
        /// handlers act.
        /// </summary>
        public void ResumeUpdate()
        {
            if (_resumed)
                return;

            if ((int)Android.OS.Build.VERSION.SdkInt >= 17)
            {
                if (_currentLayoutDirection != Activity.Window.DecorView.LayoutDirection) {
                    _currentLayoutDirection = Activity.Window.DecorView.LayoutDirection;
                    // Passes the existing root view, so the new padding side is applied without
                    // inflating again.
                    SetupViewSizes(View);
                }
            }
                        
            InitLayout();
           
            _resumed = true;
        }

        /// <summary>
        /// InitLayout calls this on every resume. Removing the handler before adding it keeps
        /// exactly one subscription per sign.
        /// </summary>
        protected virtual void SetupUnlock()
        {
			if (View == null)
				return;

            using (var speedLimitUnlockParent = View.FindViewById(Resource.Id.speedLimitUnlockParent))
            using (var speedLimit = View.FindViewById(Resource.Id.speedLimitParent))
            {
                // This keeps a single handler for a free user across InitLayout calls. Clicking either sign
                // opens the premium offer.
                speedLimit.Click -= SpeedLimitUnlock;
                speedLimitUnlockParent.Click -= SpeedLimitUnlock;
                speedLimit.Click += SpeedLimitUnlock;
                speedLimitUnlockParent.Click += SpeedLimitUnlock;
            }
        }

        /// <summary>
        /// Premium users get the real limit from MainService, or hidden signs if the service is not
        /// ready. Free users get clickable, empty signs and an asynchronous country lookup. Both
        /// paths then refresh the alert border and the last known speed.
        /// </summary>
        protected void InitLayout()
        {
            var isPremium = ((MainActivity)Activity).IsPremiumUser;

            if (isPremium)
            {
                if (MainService.Ready)
                {											
                    ShowSpeedLimit(MainService.Instance.InfoService.GetRealSpeedLimit(), MainService.Instance.InfoService.GetSignType());
                }
                else {
                    // A speed of zero makes ShowSpeedLimit hide both signs.
                    ShowSpeedLimit(0, SpeedLimitSignType.Unknown);
                }
            }
            else {
                SetupUnlock();

                if (View != null)
                {
                    using (var textSpeedLimitFree = View.FindViewById<TextView>(Resource.Id.speedLimitValue))
                    using (var textSpeedLimitFreeWithUnlock = View.FindViewById<TextView>(Resource.Id.speedLimitUnlockValue))
                    {
                        // Free users see the sign artwork without a number.
                        textSpeedLimitFree.Text = string.Empty;                       
                        textSpeedLimitFreeWithUnlock.Text = string.Empty;
                    }
                }

                // ask GeoIP service for country
                var task = Task.Run(async () => {

                    // This runs on a thread pool thread and nobody awaits it. Without a ready
                    // service, a geocoder or a valid last location, the sign visibility is left
                    // unchanged.
                    if (MainService.Ready && MainService.Instance.GeocoderService != null)
                    {
						GpsLocation loc = MainService.Instance.GeoLocationService.GetLastKnownLocation();
						if (loc != null && loc.IsValid())
                        {
                            var geoResult = await MainService.Instance.GeocoderService.GetCountryCodeForLocation(loc.Lat, loc.Lon);

                            var countryIso = geoResult;

                            // The comparison ignores case. A true value makes ShowHideUnlock show
                            // the blue unlock sign; any other country shows the red one.
                            var hidden = countryIso.ToLower().Equals("pl") || countryIso.ToLower().Equals("unknown-country-code");

                            // Checks again after the await, since the view or the premium state
                            // may have changed meanwhile. Post moves the visibility change onto
                            // the UI thread.
                            if (View != null && Activity != null && !((MainActivity)Activity).IsPremiumUser)
                                View.Post(() => ShowHideUnlock(hidden));

                        }
                    }
                });
            }

            ShowSpeedAlert(MainService.Ready && MainService.Instance.SpeedalertVisible);

            ShowCurrentSpeed(((MainActivity)Activity).LastSpeed);
        }

        /// <summary>
        /// Opens the premium screen and, when tracking is available, records which speedometer
        /// container hosted the click. A detached view is reported as the plain Speedometer screen.
        /// </summary>
        protected void SpeedLimitUnlock(object sender, EventArgs eventArgs)
        {
            var mainActivity = Activity as MainActivity;

            if (mainActivity != null)
            {
                mainActivity.ShowPremiumFragment(Teaser.TeaserScreenEnum.Speedlimits);

                if (mainActivity.EventTrackingService != null) {
                    var screen = AppScreen.Speedometer;
                    if (View.Parent != null)
                    {
                        var viewId = ((ViewGroup)View.Parent).Id;

                        // must match layour ids
                        if (viewId == Resource.Id.portraitSpeedometerLayout)
                            screen = AppScreen.PortraitSpeedometer;
                        else if (viewId == Resource.Id.portraitSpeedometerLayout2)
                            screen = AppScreen.PortraitSpeedometer2;
                        else
                            screen = AppScreen.LandspaceSpeedometer;
                    }

                    mainActivity.EventTrackingService.LockedFeatureClicked(screen, PremiumFeature.Speedlimits);
                }
            }         
        }

        /// <summary>
        /// Only silences the event handlers; the subscriptions remain until OnPause.
        /// </summary>
        public void PauseUpdate()
        {
            _resumed = false;
        }

        /// <summary>
        /// Post runs the update on the UI thread, and View?. skips it once the view is gone.
        /// </summary>
        private void OnNewLocation(GpsLocation location)
        {
            if (!_resumed)
                return;

            View?.Post(() => ShowCurrentSpeed(location.Speed));
        }

        /// <summary>
        /// Converts the speed from meters per second to km/h or mph according to the unit setting.
        /// Format "0" rounds to a whole number, and the unit label is refreshed so it matches the
        /// number.
        /// </summary>
        protected virtual void ShowCurrentSpeed(float speed)
        {
            if (View == null)
                return;

            using (TextView speedValue = View.FindViewById<TextView>(Resource.Id.speedValue))
            {

                if (((BaseActivity)Activity).UserSettingsManager.UnitSystem == UnitSystem.Metric)
                    speedValue.Text = (UnitConversionUtils.MsToKmH(speed, true)).ToString("0");
                else
                    speedValue.Text = (UnitConversionUtils.MsToMpH(speed, true)).ToString("0");
            }

            using (TextView speedUnit = View.FindViewById<TextView>(Resource.Id.speedUnit))
            {
                speedUnit.Text  = Resources.GetString(((BaseActivity)Activity).UserSettingsManager.UnitSystem == UnitSystem.Metric ? Resource.String.kmh : Resource.String.mph);
            }
        }

        private void OnShowSpeedAlert(bool show, bool isSpeedAlertVoiceMuted)
        {
            if (!_resumed)
                return;

            View?.Post(() => ShowSpeedAlert(show));
        }

        protected virtual void ShowSpeedAlert(bool show)
        {
            if (View == null)
                return;

            using (ViewGroup speedLayout = View.FindViewById<ViewGroup>(Resource.Id.speedLayout))
                speedLayout.SetBackgroundResource(show ? Resource.Drawable.speed_ward_border_red : Resource.Drawable.speed_ward_border_white);
        }

        private void OnSpeedLimitChange(float speed, SpeedLimitSignType signType)
        {
            if (!_resumed)
                return;

            View?.Post(() => ShowSpeedLimit(speed, signType));
        }

		#region private methods
        /// <summary>
        /// A speed of zero or below hides both signs. Otherwise City and CountryRoad show the blue
        /// sign and Unknown shows the red one. Any other sign type leaves visibility unchanged.
        /// </summary>
        private void ShowSpeedLimit(float speed, SpeedLimitSignType signType)
        {
			if (View == null)
				return;

            using (View speedLimitParent = View.FindViewById(Resource.Id.speedLimitParent))
            using (View speedLimitUnlock = View.FindViewById(Resource.Id.speedLimitUnlockParent))
            {
                // hide speed limit sign
                if (speed <= 0)
                {
                    speedLimitParent.Visibility = ViewStates.Invisible;
                    speedLimitUnlock.Visibility = ViewStates.Invisible;
                    return;
                }

                // normalize the speed limit value
                double speedLimit = 0;
                // Rounds to the nearest multiple of 5, with ties going to the even multiple. A
                // converted 50.04 gives 10.008, which rounds to 10, so 50 is shown. A tie such as
                // 62.5 gives 12.5, which rounds to 12, so 60 is shown, while 67.5 rounds to 14 and
                // shows 70.
                if (((BaseActivity)Activity).UserSettingsManager.UnitSystem == UnitSystem.Metric)
                {
                    speedLimit = UnitConversionUtils.MsToKmH(speed, true);
                    speedLimit = Math.Round(speedLimit / 5, 0, MidpointRounding.ToEven) * 5;
                }
                else
                {
                    speedLimit = UnitConversionUtils.MsToMpH(speed, true);
                    speedLimit = Math.Round(speedLimit / 5, 0, MidpointRounding.ToEven) * 5;
                }


                switch (signType)
                {
                    case SpeedLimitSignType.City:
                    case SpeedLimitSignType.CountryRoad:
                        speedLimitUnlock.Visibility = ViewStates.Visible;
                        speedLimitParent.Visibility = ViewStates.Invisible;

                        using (ImageView speedLimitUnlockSign = View.FindViewById<ImageView>(Resource.Id.speedLimitUnlockSign))
                        {
                            speedLimitUnlockSign.SetImageResource(Resource.Drawable.ic_sign_blue);
                        }

                        using (TextView speedLimitUnlockValue = View.FindViewById<TextView>(Resource.Id.speedLimitUnlockValue))
                        {
                            speedLimitUnlockValue.Text = speedLimit.ToString("0");

                            // Three-digit limits use smaller text. With speedLimitSignSize 195,
                            // two digits give 97px and three give 87px; the bottom padding is
                            // -97/20, which integer division truncates to -4.
                            var textSize = (int)(speedLimitSignSize * (speedLimitUnlockValue.Text.Length > 2 ? 0.45f : 0.5f));
                            speedLimitUnlockValue.SetTextSize(ComplexUnitType.Px, textSize);
                            speedLimitUnlockValue.SetPadding(0, 0, 0, -textSize/20);
                        }
                        break;                   
                    case SpeedLimitSignType.Unknown:
                        speedLimitParent.Visibility = ViewStates.Visible;
                        speedLimitUnlock.Visibility = ViewStates.Invisible;

                        using (ImageView speedLimitSign = View.FindViewById<ImageView>(Resource.Id.speedLimitSign))
                        {
                            speedLimitSign.SetImageResource(Resource.Drawable.ic_sign_red);
                        }

                        using (TextView speedLimitValue = View.FindViewById<TextView>(Resource.Id.speedLimitValue))
                        {
                            speedLimitValue.Text = speedLimit.ToString("0");
                            // On the red sign, 195 gives 117px for two digits and 97px for three.
                            var textSize = (int)(speedLimitSignSize * (speedLimitValue.Text.Length > 2 ? 0.5f : 0.6f));
                            speedLimitValue.SetTextSize(ComplexUnitType.Px, textSize);
                            speedLimitValue.SetPadding(0, 0, 0, (int)(-textSize * 0.04f));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Shows the blue unlock sign when hidden is true and the red one otherwise. Both images
        /// are replaced with unlock artwork in either case.
        /// </summary>
        private void ShowHideUnlock(bool hidden) {
			if (View == null)
				return;

            using (View speedLimitUnlock = View.FindViewById(Resource.Id.speedLimitUnlockParent))
            using (View speedLimit = View.FindViewById(Resource.Id.speedLimitParent))
            {
                speedLimitUnlock.Visibility = hidden ? ViewStates.Visible : ViewStates.Invisible;
                speedLimit.Visibility = hidden ? ViewStates.Invisible : ViewStates.Visible;
            }
            
            using (ImageView speedLimitCountrySign = View.FindViewById<ImageView>(Resource.Id.speedLimitSign))
            {
                speedLimitCountrySign.SetImageResource(Resource.Drawable.ic_unlock_red_bg);
            }

            using (ImageView speedLimitUnlockCountrySign = View.FindViewById<ImageView>(Resource.Id.speedLimitUnlockSign))
            {
                speedLimitUnlockCountrySign.SetImageResource(Resource.Drawable.ic_unlock_blue_bg);
            }
        }

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {

            // Ignored while paused or without a view, the same as the event handlers.
            if (View == null || !_resumed)
                return;

            // Only this one preference key triggers a refresh; changes to other keys are ignored.
            if (key != Toolset.PremiumNavigationLastKnownSpeedLimit)
                return;

			// Nothing is redrawn until MainService is ready. Free users only get the speed
			// refresh, so their unlock signs stay as they are.
			if (MainService.Ready)
            {
                if (((MainActivity)Activity).IsPremiumUser)
                {
                    ShowSpeedLimit(MainService.Instance.InfoService.GetRealSpeedLimit(), MainService.Instance.InfoService.GetSignType());
                }

                ShowCurrentSpeed(((MainActivity)Activity).LastSpeed);
            }
        }
		#endregion
    }
}
