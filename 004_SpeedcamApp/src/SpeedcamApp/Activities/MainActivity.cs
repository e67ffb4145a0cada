/*
 * Runs the main screen. It hosts a pager of dashboards and a shared container where menu screens,
 * premium teasers, trial notices, promos and speed-camera warnings are swapped in over the pager.
 * MainService events are re-raised through the activity's own events so dashboards can subscribe
 * here, and a speed-camera alert also opens a warning fragment unless the HUD page is current.
 * ShowDashboard switches between the pager and that container, so it is called every time a screen
 * is pushed or the back stack empties. OnCreate depends on order: the layout comes first, then the
 * purchase manager, because the trial checks, the menu adapter and the trial-expiry and promo
 * checks all read it.
 */
namespace SpeedcamApp.Activities
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Content.Res;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Locations;
    using Android.Net;
    using Android.OS;
    using Android.Support.V4.App;
    using Android.Support.V4.View;
    using Android.Support.V4.Widget;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using Android.Provider;
    using Android.Gms.Common;
    using Android.Gms.Common.Apis;
    using Android.Preferences;
    using AndroidServices;
    using CommonServices;
    using Contracts;
    using SpeedcamApp.AndroidComponents;
    using SpeedcamApp.AndroidComponents.Dashboards;
    using SpeedcamApp.AndroidComponents.Settings;
    using SpeedcamApp.AndroidComponents.Teaser;
    using SpeedcamApp.AndroidUtils;
    using SpeedcamApp.Fragments;
    using SpeedcamApp.Widget;
    using Model;
    using Model.EventTracking;
    using Utils;
    using Xamarin.InAppBilling;
    using CirclePageIndicator = SpeedcamApp.AndroidComponents.CirclePageIndicator;
    using InAppPurchaseManager = A.InAppPurchaseManager;
    using Resource = SpeedcamApp.Resource;
    using Constants = SpeedcamApp.Constants;
    using SpeedcamApp.AndroidComponents.Common;

    /// <summary>
    /// Handling Orientation and ScreenSize changes keeps the activity alive across rotation, so
    /// OnCreate runs again only for a real recreation. SingleTask means a relaunch reaches the
    /// existing instance through OnNewIntent rather than creating a second one.
    /// </summary>
    [Activity(Label = "@string/ApplicationName", Theme = "@style/AppTheme", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, LaunchMode = LaunchMode.SingleTask)]
    public class MainActivity : BaseActivity, DrawerLayout.IDrawerListener, ISharedPreferencesOnSharedPreferenceChangeListener, Android.Gms.Common.Apis.IGoogleApiClientConnectionCallbacks, Android.Gms.Common.Apis.IGoogleApiClientOnConnectionFailedListener, Android.Gms.Common.Apis.IResultCallback
    {
        [Obsolete("Toto je pozostatok stareho UI, treba vyhodit kompletne")]
        public class UiState
        {
            public string Icon { get; set; }
            public string textViewMainStatus { get; set; }
            public string textViewMainDistance { get; set; }
            public string textViewMainStreet { get; set; }
            public bool ReportButtonsVisible { get; set; }
            public string ReportStatusTitle { get; set; }
            public string ReportStatusSubtitle { get; set; }
        }

        /// <summary>
        /// Tags the location-settings resolution started in OnResult, so OnActivityResult can tell
        /// it apart from billing results, which get every other request code.
        /// </summary>
        private const int RESOLVE_CONNECTION_REQUEST_CODE = 2001;
        /// <summary>
        /// Static, so the guard holds across instances of this activity. It is set when the rate
        /// dialog is built and cleared by each of its three buttons.
        /// </summary>
        private static bool _ratterDialogVisible = false;
        /// <summary>
        /// CloseReport recognises report entries on the fragment back stack by these two names and
        /// pops only entries carrying one of them.
        /// </summary>
        private static string ReportMainBackStackName = "ReportMainBackStack";
        private static string ReportDetailBackStackName = "ReportDetailBackStack";
        /// <summary>
        /// Each of these events re-raises the matching MainService event through an Instance_
        /// handler below, so fragments subscribe to the activity rather than the service. An event
        /// is null while nobody is subscribed, which is why every raise is guarded.
        /// </summary>
        public event GpsLocationChangedDelegate OnGpsLocationChanged;
        public event Contracts.OnSpeedAlertChangeHeandler OnSpeedAlertChange;
        public event SpeedlimitChangeHandler OnSpeedLimitChange;
        public event BlackboxStatusChange OnBlackboxStatusChange;
        public event OnStatusMessageChangeHandler OnStatusMessageChange;
        public event SpeedcamAlertedHandler OnSpeedcamAlerted;
        public event NoSpeedcamAlertedHandler OnNoSpeedcamAlerted;
        public event ZoneAlertedHandler OnZoneAlerted;
        public event NoZoneAlerted OnNoZoneAlerted;
        public event OnWarningDialogGoneHandler OnWarningDialogGone;
        public event OnWarningDialogVisibleHandler OnWarningDialogVisible;
        public event OnTriplogUpdateHandler OnTriplogUpdate;
        public event OnTriplogsUpdateHandler OnTriplogsUpdate;
        public event OnDashboardSelectedHandler OnDashboardSelected;
        public event OnDriveDetectedHandler OnDriveDetected;
        /// <summary>
        /// Created by InitInAppPurcase during OnCreate. The properties below dereference it without
        /// a null check, so none of them may be read before that call.
        /// </summary>
        InAppPurchaseManager _inAppPurchaseManager;
        /// <summary>
        /// Speed of the most recent GPS fix, set to 0 when the fix is invalid.
        /// </summary>
        public float LastSpeed;
        private DateTime _lastLocationTime = DateTime.UtcNow;
        private ViewPager _viewPager = null;
        private CustomPagerAdapter _mainFragmentPagerAdapter = null;
        /// <summary>
        /// Mirrors whether the pager, rather than the overlay container, is showing. ShowDashboard
        /// is its only writer.
        /// </summary>
        private bool _dashboardVisible = true;
        /// <summary>
        /// Starting at MinValue makes the first back press always fall outside the 2000 ms exit
        /// window, so it only shows the toast.
        /// </summary>
        private DateTime _lastBackPressed = DateTime.MinValue;
        /// <summary>
        /// Set by CheckAppStart when it chooses a trial screen. CheckPromo reads it so it does not
        /// push a promo on top of that screen.
        /// </summary>
        private bool _isTrialExpired = false;
        private DrawerLayout _drawerLayout;
        private ListView _drawerList;
        /// <summary>
        /// Last DrawerLayout state from OnDrawerStateChanged. Menu clicks are ignored unless it
        /// equals StateIdle.
        /// </summary>
        private int _dragStatus;
        /// <summary>
        /// Orientation requested before the HUD mirror lock took effect, restored when mirroring
        /// ends. It stays Unspecified until the first lock.
        /// </summary>
        private ScreenOrientation _savedOriontation = ScreenOrientation.Unspecified;
        bool _warningVisible = false;
        /// <summary>
        /// The orientation is locked or restored only when the requested mirror state differs from
        /// this value, so repeated calls with the same value change nothing.
        /// </summary>
        private bool _hudMirrored = false;
        /// <summary>
        /// Built lazily by CheckGpsEnabled and reused on later calls, with a reconnect each time.
        /// </summary>
        private IGoogleApiClient _googleClient;

        internal InAppPurchaseManager InAppPurchaseManager
        {
            get { return _inAppPurchaseManager; }
        }

        /// <summary>
        /// Blocks like OnTrial until the premium state is known.
        /// </summary>
        internal bool IsPremiumUser
        {
            // Waits on the async check by reading Result, holding the calling thread until the
            // purchase manager answers.
            get { return _inAppPurchaseManager.IsPremiumAsync().Result; }
        }

        internal bool IsDashboardFragmentVisible
        {
            get { return _dashboardVisible; }
        }

        internal bool OnTrial
        {
            // Same blocking pattern as IsPremiumUser. SetupViewPager and InitSpeedAlertSettings
            // call it during OnCreate, so OnCreate waits for the trial state.
            get { return _inAppPurchaseManager.IsTrialActiveAsync().Result; }
        }

        /// <summary>
        /// Order matters. The layout is set before any FindViewById, and the purchase manager is
        /// created before the pager, the speed-alert defaults, the menu and the trial check, all of
        /// which consult it.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.Initialize();
            InitInAppPurcase();
            SetupViewPager();
            InitSpeedAlertSettings();
            // Must follow InitSpeedAlertSettings, which reads FirstLaunch to choose first-run
            // defaults. Clearing it earlier would skip those defaults.
            UserSettingsManager.FirstLaunch = false;
            SetupMenu();
            CheckAppStart();
            // Registers the crash detector only when blackbox auto-save is on. Later changes to
            // that setting go through OnSharedPreferenceChanged.
            InitCrashDetector();
            //it is not necessary to ask for GPS when changing device orientation
            if (bundle == null)
            {
                CheckGpsEnabled();
            }
            // CheckPromo is asynchronous, and OnCreate continues without waiting for its network
            // and promo steps.
            CheckPromo();
            // Passing false shows the rate dialog only when RateCheck reports the app as rateable.
            ShowRateDialog(false);
        }

        private void InitInAppPurcase()
        {
            _inAppPurchaseManager = new InAppPurchaseManager(this, MainService.Instance.LoggingService, new GoogleAnalyticsDeviceInfoPublisherAndroid(this), UserSettingsManager);
        }

        private void Initialize()
        {
            // The second argument is the mask. Passing 0 as the value clears the fullscreen flag,
            // so this line both sets and unsets fullscreen according to the setting.
            this.Window.SetFlags(UserSettingsManager.FullScreen ? WindowManagerFlags.Fullscreen : 0,
                WindowManagerFlags.Fullscreen);

            SetContentView(Resource.Layout.activity_main);
            // LayoutDirection exists only from API 17, so older devices keep the default
            // left-to-right layout.
            if ((int)Build.VERSION.SdkInt >= 17)
            {
                if (Window.DecorView != null)
                {
                    Window.DecorView.LayoutDirection = LocalizationHelper.IsLanguageRTL(UserSettingsManager.Language) ? LayoutDirection.Rtl : LayoutDirection.Ltr;
                }
            }

            if (this.ActionBar != null)
            {
                this.ActionBar.Hide();
            }
        }

        /// <summary>
        /// Wires the dashboard pager to its adapter and page indicator, picks the starting page,
        /// and attaches the PageSelected handler that saves the page and reports the screen.
        /// </summary>
        private void SetupViewPager()
        {
            _viewPager = FindViewById<ViewPager>(Resource.Id.mainViewPager);
            if (_viewPager != null)
            {
                // The adapter receives the pager itself as well as the fragment manager.
                // ShowDashboard, OnResume and SetLanguage later read dashboard fragments back
                // through GetItem.
                this._mainFragmentPagerAdapter = new CustomPagerAdapter(this.FragmentManager, this._viewPager);
                _viewPager.Adapter = _mainFragmentPagerAdapter;
                var pageIndicator = FindViewById<CirclePageIndicator>(Resource.Id.mainTitles);
                pageIndicator.SetViewPager(_viewPager);
				// With touch disabled, the indicator only displays the position and cannot be used
				// to change pages.
				pageIndicator.DisableTouch = true;

				var index = UserSettingsManager.Dashboard_LastPage;

                if (this._mainFragmentPagerAdapter != null)
                {
                    // On trial with blackbox auto-start, page 1 is shown first. The saved page is
                    // restored by the posted call at the end of this method, after the
                    // PageSelected handler exists.
                    if (this.OnTrial)
                    {
                        if (UserSettingsManager.BlackBox_AutoStart)
                        {
                            this._viewPager.SetCurrentItem(1, false);
                        }
                        else
                        {
                            this._viewPager.SetCurrentItem(index, false);
                        }
                    }
                    else
                    {
                        // Without a trial, recorder auto-start is switched off, so the blackbox
                        // page does not start recording on its own.
                        if (MainService.Instance.BlackboxVideoRecorder != null)
                        {
                            MainService.Instance.BlackboxVideoRecorder.autoStartDisabled = true;
                        }
                        this._viewPager.SetCurrentItem(index, false);
                    }
                    if (EventTrackingService != null) {
                        EventTrackingService.SetScreen(GetAppScreen(UserSettingsManager.Dashboard_LastPage));
                    }
                    // The initial SetCurrentItem calls run before PageSelected is subscribed, so
                    // the selection work for the first page is done here by hand: notify
                    // subscribers and set the HUD mirror state.
                    var fragemnt = this._mainFragmentPagerAdapter.GetItem(this._viewPager.CurrentItem) as DashboardFragment;
                    if (fragemnt != null)
                    {
                        if (OnDashboardSelected != null)
                        {
                            this.OnDashboardSelected(fragemnt.GetDashboardType());
                        }
                        // A HUD page re-applies its own mirror flag. Any other page forces
                        // mirroring off, which releases an orientation lock left from HUD.
                        if (fragemnt.GetDashboardType() == DashboardEnum.HUD)
                        {
                            HudMirrorModeChange(((HudFragment)fragemnt).IsMirrored);
                        }
                        else
                        {
                            HudMirrorModeChange(false);
                        }

                    }
                    // Runs on every page change. It notifies dashboard subscribers, moves the
                    // indicator, sets the mirror state, saves the page for the next launch and
                    // reports the screen.
                    this._viewPager.PageSelected += (object sender, ViewPager.PageSelectedEventArgs e) => {
                        DashboardFragment selectedFragment =
                            this._mainFragmentPagerAdapter.GetItem(e.Position) as DashboardFragment;
                        if (selectedFragment != null)
                        {
                            if (OnDashboardSelected != null)
                            {
                                this.OnDashboardSelected(selectedFragment.GetDashboardType());
                                var lp = pageIndicator.LayoutParameters as ViewGroup.MarginLayoutParams;
                                if (selectedFragment.GetDashboardType() == DashboardEnum.Map)
                                {
                                    // Lifts the page indicator by 20 dp on the map page. For
                                    // example, at density 2.625 ApplyDimension gives 52.5, and
                                    // Convert.ToInt32 rounds half to even, giving 52 px. Every
                                    // other page uses 0.
                                    lp.BottomMargin = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 20, Resources.DisplayMetrics));
                                }
                                else
                                {
                                    lp.BottomMargin = 0;
                                }
                            }
                            if (selectedFragment.GetDashboardType() == DashboardEnum.HUD)
                            {
                                HudMirrorModeChange(((HudFragment)selectedFragment).IsMirrored);
                            } else {
                                HudMirrorModeChange(false);
                            }
                        }

                        // Saved on every change, so the next SetupViewPager and ShowDashboard's
                        // screen tracking use this position.
                        UserSettingsManager.Dashboard_LastPage = e.Position;
                        if (EventTrackingService != null) {
                            EventTrackingService.SetScreen(GetAppScreen(e.Position));
                        }
                    };

					if (this.OnTrial)
                    {
                        if (UserSettingsManager.BlackBox_AutoStart)
                        {
                            // Posted, so it runs on a later pass of the message loop, after the
                            // pager has laid out with page 1. The PageSelected handler is attached
                            // by then and records the page.
                            this._viewPager.Post(() => this._viewPager.SetCurrentItem(index, false));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets alert defaults by license state. A trial on first launch starts with sound alerts.
        /// Without a trial, sound and voice alerts drop to Disabled and TTS is turned off; any
        /// other alert state is kept.
        /// </summary>
        private void InitSpeedAlertSettings()
        {
            if (this.OnTrial)
            {
                if (UserSettingsManager.FirstLaunch)
                {
                    UserSettingsManager.SpeedAlertState = SpeedAlertState.Sound;
                    return;
                }
            }
            else
            {
                if (UserSettingsManager.SpeedAlertState == SpeedAlertState.Sound || UserSettingsManager.SpeedAlertState == SpeedAlertState.Voice)
                {
                    UserSettingsManager.SpeedAlertState = SpeedAlertState.Disabled;
                }
                UserSettingsManager.TtsEnabled = false;
            }
        }

        private void InitCrashDetector()
        {
            if (UserSettingsManager.BlackBox_AutoSave)
            {
                if (MainService.Instance.CrashDetector != null)
                {
                    MainService.Instance.CrashDetector.Register();
                }
            }
        }

        /// <summary>
        /// These indexes must match the page order in CustomPagerAdapter: 0 speed, 1
        /// blackbox, 2 map, 3 HUD. Any other index is reported as the map.
        /// </summary>
        private AppScreen GetAppScreen(int position)
        {
            switch (position)
            {
                case 0:
                    return AppScreen.DashboardRadar;
                case 1:
                    return AppScreen.DashboardBlackbox;
                case 2:
                    return AppScreen.DashboardMap;
                case 3:
                    return AppScreen.DashboardHUD;
                default:
                    return AppScreen.DashboardMap;
            }
        }

        /// <summary>
        /// Each subscription here has a matching removal in ReleaseMainServiceEvents. Adding one
        /// without the other leaves the service holding a delegate into this activity.
        /// </summary>
        protected override void WireMainServiceEvents()
        {
                    MainService.Instance.OnGpsLocationChanged += Instance_OnGpsLocationChanged;
                    MainService.Instance.OnSpeedAlertChange += Instance_OnSpeedAlertChange;
                    MainService.Instance.OnSpeedLimitChange += Instance_OnSpeedLimitChange;

                    MainService.Instance.OnBlackboxStatusChange += Instance_OnBlackboxStatusChange;
                    MainService.Instance.OnStatusMessageChange += Instance_OnStatusMessageChange;

                    MainService.Instance.OnSpeedcamAlerted += Instance_OnSpeedcamAlerted;
                    MainService.Instance.OnNoSpeedcamAlerted += Instance_OnNoSpeedcamAlerted;
                    
                    MainService.Instance.OnZoneAlerted += Instance_OnZoneAlerted;
                    MainService.Instance.OnNoZoneAlerted += Instance_OnNoZoneAlerted;
                    
					MainService.Instance.OnDriveDetected += Instance_OnDriveDetected;
                    MainService.Instance.OnTriplogUpdate += Instance_OnTriplogUpdate;
                    MainService.Instance.OnTriplogsUpdate += Instance_OnTriplogsUpdate;
        }

        protected override void ReleaseMainServiceEvents()
        {
            MainService.Instance.OnGpsLocationChanged -= Instance_OnGpsLocationChanged;
            MainService.Instance.OnSpeedAlertChange -= Instance_OnSpeedAlertChange;
            MainService.Instance.OnSpeedLimitChange -= Instance_OnSpeedLimitChange;

            MainService.Instance.OnBlackboxStatusChange -= Instance_OnBlackboxStatusChange;
            MainService.Instance.OnStatusMessageChange -= Instance_OnStatusMessageChange;

            MainService.Instance.OnSpeedcamAlerted -= Instance_OnSpeedcamAlerted;
            MainService.Instance.OnNoSpeedcamAlerted -= Instance_OnNoSpeedcamAlerted;

            MainService.Instance.OnZoneAlerted -= Instance_OnZoneAlerted;
            MainService.Instance.OnNoZoneAlerted -= Instance_OnNoZoneAlerted;

			MainService.Instance.OnDriveDetected -= Instance_OnDriveDetected;
            MainService.Instance.OnTriplogUpdate -= Instance_OnTriplogUpdate;
            MainService.Instance.OnTriplogsUpdate -= Instance_OnTriplogsUpdate;
        }

        /// <summary>
        /// Builds the slide-out menu and sizes the menu button from the theme's action bar height.
        /// The drawer is locked closed, so only the button opens it.
        /// </summary>
        protected void SetupMenu()
        {
            // Fallback size in pixels, used when the theme does not resolve actionBarSize.
            int actionBarHeight = 96;
            var tv = new TypedValue();
            if ((int)Android.OS.Build.VERSION.SdkInt < 16)
            {
                ActionBar.DisplayOptions = ActionBarDisplayOptions.ShowHome | ActionBarDisplayOptions.ShowTitle;
            }

            if (Theme.ResolveAttribute(Android.Resource.Attribute.ActionBarSize, tv, true))
                actionBarHeight = TypedValue.ComplexToDimensionPixelSize(tv.Data, Resources.DisplayMetrics);

            _drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            // Locked closed, the drawer cannot be swiped open. The frame click handler below calls
            // OpenDrawer directly, which works despite the lock.
            _drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
            _drawerLayout.SetDrawerListener(this);
            _drawerList = FindViewById<ListView>(Resource.Id.left_drawer);
            // The menu adapter takes the purchase manager, so SetupMenu must run after
            // InitInAppPurcase.
            _drawerList.Adapter = new A.MenuAdapter(InAppPurchaseManager);
            _drawerList.ItemClick += drawerList_ItemClick;
            var frame = FindViewById<RelativeLayout>(Resource.Id.menuButtonFrame);
            // Disposing the view wrappers in finally releases only the managed references. The
            // views themselves stay in the layout, and the click handler keeps using the drawer
            // fields.
            try
            {
                var imageView = FindViewById<ImageView>(Resource.Id.menuButtonImageView);
                try
                {
                    if (frame != null && imageView != null)
                    {
                        var layoutParams = (RelativeLayout.LayoutParams)frame.LayoutParameters;
                        layoutParams.Width = actionBarHeight;
                        layoutParams.Height = actionBarHeight;
                        // Aligns the frame and the image to the layout's start edge through
                        // LayoutHelper, so the button sits on the right in right-to-left
                        // languages.
                        LayoutHelper.AlignParentStartSafe(frame);
                        LayoutHelper.AlignParentStartSafe(imageView);
                        var imageMrg = (ViewGroup.MarginLayoutParams)imageView.LayoutParameters;
                        imageMrg.Height = actionBarHeight / 2;
                        imageMrg.Width = actionBarHeight / 2;
                        frame.Click += (sender, args) => {
                            if (!_drawerLayout.IsDrawerOpen(_drawerList))
                            {
                                _drawerLayout.OpenDrawer(_drawerList);
                                if (EventTrackingService != null) {
                                    EventTrackingService.MenuOpened();
                                }
                            }
                        };
                    }
                }
                finally
                {
                    if (imageView != null)
                        imageView.Dispose();
                }
            }
            finally
            {
                if (frame != null)
                    frame.Dispose();
            }
        }

        internal void RestoreActionBar()
        {
            var frame = FindViewById<RelativeLayout>(Resource.Id.menuButtonFrame);
            try
            {
                var layoutParams = (RelativeLayout.LayoutParams)frame.LayoutParameters;

            }
            finally
            {
                if (frame != null)
                    frame.Dispose();
            }
        }

        /// <summary>
        /// Sets the drawer lock again after instance state is restored, keeping it closed to
        /// swipes. The null check covers a restore before SetupMenu has run.
        /// </summary>
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            if (_drawerLayout != null)
            {
                _drawerLayout.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed);
            }
        }

        public void OnDrawerClosed(View drawerView)
        {
        }

        public void OnDrawerOpened(View drawerView)
        {
        }

        public void OnDrawerSlide(View drawerView, float slideOffset)
        {
        }

        public void OnDrawerStateChanged(int newState)
        {
            // Only the state is kept. drawerList_ItemClick compares it with StateIdle to drop taps
            // that land while the drawer is still moving.
            _dragStatus = newState;
        }

        /// <summary>
        /// The clicked row position is cast straight to MenuID, so the adapter's row order must
        /// match that enum. A position without a case only closes the drawer.
        /// </summary>
        void drawerList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (_dragStatus != DrawerLayout.StateIdle)
                return;
            _drawerLayout.CloseDrawers();
            switch ((MenuID)e.Position)
            {

                case MenuID.Recordings:
                    {
                        var fragmentTransaction = FragmentManager.BeginTransaction();
                        // Each menu screen replaces the shared fragmentContainer and goes on a
                        // named back-stack entry. OnBackPressed pops these entries, and popping
                        // the last one returns to the dashboard.
                        var result = fragmentTransaction.Replace(Resource.Id.fragmentContainer, new VideoListFragment(), "VideoListFragmentTag");
                        LogHelper.AddToBackStack(fragmentTransaction, "VideoListBackStack");
                        fragmentTransaction.Commit();
                        // Hides the pager and shows the container. This also tells the current
                        // dashboard it is hidden and drops any HUD mirror lock.
                        ShowDashboard(false);
                        if (EventTrackingService != null) {
                            EventTrackingService.MenuItemClicked(MainMenuItem.Recordings);
                            EventTrackingService.SetScreen(AppScreen.RecordingsTemp);
                        }
                        break;
                    }
                case MenuID.Triplogs:
                    {
                        var fragmentTransaction = FragmentManager.BeginTransaction();
                        var result = fragmentTransaction.Replace(Resource.Id.fragmentContainer, new TriplogListFragment(), "TriplogsFragmentTag");
                        LogHelper.AddToBackStack(fragmentTransaction, "TriplogsBackStack");
                        fragmentTransaction.Commit();
                        ShowDashboard(false);
                        if (EventTrackingService != null) {
                            EventTrackingService.MenuItemClicked(MainMenuItem.Triplog);
                            EventTrackingService.SetScreen(AppScreen.TriplogList);
                        }
                        break;
                    }
                case MenuID.Settings:
                    {
                        var fragmentTransaction = FragmentManager.BeginTransaction();
                        var result = fragmentTransaction.Replace(Resource.Id.fragmentContainer, new MainPreferenceFragment(), "PreferenceFragmentTag");
                        LogHelper.AddToBackStack(fragmentTransaction, "PreferenceBackStack");
                        int x = fragmentTransaction.Commit();

                        ShowDashboard(false);
                        if (EventTrackingService != null) {
                            EventTrackingService.MenuItemClicked(MainMenuItem.Settings);
                            EventTrackingService.SetScreen(AppScreen.Settings);
                        }
                        break;
                    }
                // Navigation launches another app and pushes no fragment, so the dashboard stays
                // visible.
                case MenuID.Navigation:
                    if (EventTrackingService != null) {
                        EventTrackingService.MenuItemClicked(MainMenuItem.Navigation);
                    }
                    OpenNavigation();
                    break;
                case MenuID.Premium:
                    if (EventTrackingService != null) {
                        EventTrackingService.MenuItemClicked(MainMenuItem.Premium);
                    }
                    ShowPremiumFragment();
                    break;
                case MenuID.Help:
                {
                    var fragmentTransaction = FragmentManager.BeginTransaction();
                    var result = fragmentTransaction.Replace(Resource.Id.fragmentContainer, new HelpQuestionsFragment(), "HelpFragmentTag");
                    LogHelper.AddToBackStack(fragmentTransaction, "HelpBackStack");
                    int x = fragmentTransaction.Commit();
                    ShowDashboard(false);
                        if (EventTrackingService != null)
                        {
                            EventTrackingService.MenuItemClicked(MainMenuItem.Help);
                            EventTrackingService.SetScreen(AppScreen.Help);
                        }
                    break;
                }
            }
        }

        /// <summary>
        /// Prefers the service's last fix, then the geolocation service's last known location. If
        /// neither is valid, it sends a navigation URI with no destination.
        /// </summary>
        private void OpenNavigation()
        {
            var navIntent = new Intent(Intent.ActionView);
            if (MainService.Instance.LastLocation != null && MainService.Instance.LastLocation.IsValid())
            {
                // Coordinates go through string.Format with the current culture. They form the
                // query as latitude then longitude.
                navIntent.SetData(Android.Net.Uri.Parse(string.Format("google.navigation:q={0},{1}", MainService.Instance.LastLocation.Lat, MainService.Instance.LastLocation.Lon)));
            } else {
                var gpsLocation = MainService.Instance.GeoLocationService.GetLastKnownLocation();
                if (gpsLocation != null && gpsLocation.IsValid())
                {
                    navIntent.SetData(Android.Net.Uri.Parse(string.Format("google.navigation:q={0},{1}", gpsLocation.Lat, gpsLocation.Lon)));
                }
                else
                {
                    navIntent.SetData(Android.Net.Uri.Parse("google.navigation:"));
                }
            }
            // Starts the intent only if some installed app resolves it, so a device without a
            // navigation handler simply does nothing.
            if (navIntent.ResolveActivity(PackageManager) != null)
            {
                StartActivity(navIntent);
            }
        }

        public void ShowPremiumFragment()
        {
            ShowPremiumFragment(TeaserScreenEnum.HUD);
        }

        /// <summary>
        /// Wrapped in RunOnUiThread so background callers can use it. It also forces portrait,
        /// which stays until ShowDashboard(true) sets FullSensor again.
        /// </summary>
        public void ShowPremiumFragment(TeaserScreenEnum firstScreen)
        {
            RunOnUiThread(() =>
            {
                var fragmentTransaction = FragmentManager.BeginTransaction();
                var result = fragmentTransaction.Replace(Resource.Id.fragmentContainer, new PremiumFragment(firstScreen), "PremiumFragmentTag");
                LogHelper.AddToBackStack(fragmentTransaction, "PremiumBackStack");
                int x = fragmentTransaction.Commit();
                this.ShowDashboard(false);
                RequestedOrientation = ScreenOrientation.Portrait;
                if (EventTrackingService != null) {
                    // Reports a premium screen per teaser. A TeaserScreenEnum value without a case
                    // sets no screen.
                    switch (firstScreen)
                    {
                        case TeaserScreenEnum.Blackbox:
                            EventTrackingService.SetScreen(AppScreen.PremiumBlackbox);
                            break;
                        case TeaserScreenEnum.HUD:
                            EventTrackingService.SetScreen(AppScreen.PremiumHUD);
							break;
                        case TeaserScreenEnum.Overlay:
                            EventTrackingService.SetScreen(AppScreen.PremiumOverlay);
							break;
                        case TeaserScreenEnum.SpeedCameras:
                            EventTrackingService.SetScreen(AppScreen.PremiumSpeedcams);
							break;
                        case TeaserScreenEnum.Speedlimits:
                            EventTrackingService.SetScreen(AppScreen.PremiumSpeedlimits);
							break;
                        case TeaserScreenEnum.TTS:
                            EventTrackingService.SetScreen(AppScreen.PremiumTTS);
							break;
                    }
                }
            });
        }

        /// <summary>
        /// Opens the widget settings in the shared container. OnStart calls this for the
        /// widget-settings notification action.
        /// </summary>
        public void ShowWidgetSettings()
        {
            RunOnUiThread(() =>
            {
                var fragmentTransaction = FragmentManager.BeginTransaction();
                var result = fragmentTransaction.Replace(Resource.Id.fragmentContainer, new WidgetMainPreferenceFragment(), "WidgetMainPeferenceFragment");
                LogHelper.AddToBackStack(fragmentTransaction, "WidgetSettingsBackStack");
                int x = fragmentTransaction.Commit();
                this.ShowDashboard(false);

                if (EventTrackingService != null) {
                    EventTrackingService.SetScreen(AppScreen.SettingsWidget);
                }
            });
        }

        public bool DashboardVisible
        {
            get
            {
                return this._dashboardVisible;
            }
        }

        /// <summary>
        /// Switches between the dashboard pager (true) and the overlay container (false), and
        /// notifies the current dashboard through OnShown or OnHidden. Every path that pushes a
        /// screen calls it with false; back navigation that empties the stack calls it with true.
        /// </summary>
        public void ShowDashboard(bool show)
        {
            _dashboardVisible = show;
            if (show)
            {
                // FullSensor releases any orientation forced while overlays were shown, such as
                // the portrait lock of the premium screen.
                this.RequestedOrientation = ScreenOrientation.FullSensor;
                if (_drawerList != null)
                {
                    if (this._drawerList.Adapter != null)
                        _drawerList.Post(() => (_drawerList.Adapter as A.MenuAdapter).NotifyDataSetChanged());
                }
                if (_drawerLayout != null && (int)Build.VERSION.SdkInt >= 17)
                {
                    // In right-to-left languages the drawer is closed again after 500 ms when
                    // returning to the dashboard.
                    if (LocalizationHelper.IsLanguageRTL(UserSettingsManager.Language))
                        _drawerLayout.PostDelayed(() => _drawerLayout.CloseDrawers(), 500);
                }
            }
            if (this.ActionBar != null)
            {
                this.ActionBar.Hide();
            }
            var dash = FindViewById(Resource.Id.viewpager_dashboard);
            try
            {
                var fragment = FindViewById(Resource.Id.fragmentContainer);
                try
                {
                    // Invisible, unlike Gone, keeps both views measured, so switching back does
                    // not trigger a fresh layout of the pager.
                    dash.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
                    fragment.Visibility = !show ? ViewStates.Visible : ViewStates.Invisible;
                }
                finally
                {
                    if (fragment != null)
                        fragment.Dispose();
                }
            }
            finally
            {
                if (dash != null)
                    dash.Dispose();
            }

            // The current dashboard is told when it is hidden or shown. OnHidden turns mirror mode
            // off so the orientation lock is not kept on other screens.
            var selectedFragment = this._mainFragmentPagerAdapter.GetItem(_viewPager.CurrentItem) as DashboardFragment;
            if (selectedFragment != null)
            {
                if (show)
                {
                    selectedFragment.OnShown();
                    if (selectedFragment.GetDashboardType() == DashboardEnum.HUD)
                    {
                        HudMirrorModeChange(((HudFragment)selectedFragment).IsMirrored);
                    }
                    // Reports the dashboard screen from the saved page index rather than the
                    // pager's current item.
                    if (EventTrackingService != null) {
                        EventTrackingService.SetScreen(GetAppScreen(UserSettingsManager.Dashboard_LastPage));
                    }
                }
                else
                {
                    selectedFragment.OnHidden();
                    HudMirrorModeChange(false);
                }
            }
        }

        /// <summary>
        /// Writes each back-stack entry's index, id and name to the debug log. OnBackPressed and
        /// CloseReport use it before and after they change the stack.
        /// </summary>
        private void PrintState()
        {
            for (int i = 0; i < FragmentManager.BackStackEntryCount; ++i)
            {
                var entry = FragmentManager.GetBackStackEntryAt(i);
                LogHelper.Debug(string.Format("BACK_STACK_STATE: index={0},id={1},name={2}", i, entry.Id, entry.Name));
            }
        }

        /// <summary>
        /// Back is handled in priority order: pop an overlay screen, close the drawer, close a
        /// speed-camera warning, and finally exit only on a second press within two seconds.
        /// </summary>
        public override void OnBackPressed()
        {
            LogHelper.Debug("BACK_STACK_STATE :" + FragmentManager.BackStackEntryCount);
            PrintState();
            // Popping the only entry empties the stack, so the dashboard is shown again. The
            // preferences fragment is removed explicitly in case the pop did not take it out of
            // the container.
            if (FragmentManager.BackStackEntryCount == 1)
            {
                var popped = this.FragmentManager.PopBackStackImmediate();
                var fragment = FragmentManager.FindFragmentByTag("PreferenceFragmentTag");
                if (fragment != null)
                {
                    FragmentManager.BeginTransaction().Remove(fragment).Commit();
                }
                ShowDashboard(true);
            }
            else if (FragmentManager.BackStackEntryCount > 1)
            {
                // With deeper stacks, only the top screen is popped and the overlay container
                // stays visible.
                var popped = this.FragmentManager.PopBackStackImmediate();
            }
            else if (_drawerLayout.IsDrawerOpen(_drawerList))
            {
                this._drawerLayout.CloseDrawers();
            }
			else if (DashboardVisible && WarningVisible) {
				// A warning is closed by Back only while the dashboard is visible. An overlay
				// screen is dealt with first by the branches above.
				CloseWarningFragment();
			} else {
				// Example: a press at t = 0 s stores the time and shows a toast. A second press at
				// 1.5 s is under 2000 ms and exits; a press at 2.5 s only restarts the window.
				if ((System.DateTime.UtcNow - this._lastBackPressed) < TimeSpan.FromMilliseconds(2000))
				{
					// Ends the tracking session, deactivates and stops MainService, then finishes.
					// Exiting therefore stops background work too, not just the screen.
					MainService.Instance.EventTrackingService.ExitFromApp();
					MainService.Instance.EventTrackingService.EndSession(this);
                    MainService.Instance.Deactivate();
                    StopService(new Intent(this, typeof(MainService)));
					this.Finish();
				}
                else
                {
                    this._lastBackPressed = DateTime.UtcNow;
                    if (MainService.Ready)
                    {
                        MainService.Instance.ShowToast(Resource.String.ExitBackAgainToClose, ToastLength.Short);
                    }
                }
			}
            LogHelper.Debug("BACK_STACK_STATE :" + FragmentManager.BackStackEntryCount);
            PrintState();
        }

        /// <summary>
        /// Teaser intents open the matching premium screen right away. The intent is then stored so
        /// that code reading Intent, such as OnStart, sees this one and not the launch intent.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            if (intent.HasExtra(Constants.Extras.TEASER_SCREEN)) {
              // The integer extra is cast straight to TeaserScreenEnum. If the extra were absent,
              // the default 0 would be used.
              TeaserScreenEnum teaserScreen = (TeaserScreenEnum)intent.GetIntExtra(Constants.Extras.TEASER_SCREEN, 0);
              ShowPremiumFragment(teaserScreen);
            }
						Intent = intent;
        }

        /// <summary>
        /// Acts on notification intents. The extra is removed as soon as it is read, so a later
        /// OnStart with the same Intent does not repeat the action.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            var notificationClick = Intent.HasExtra(Constants.Extras.NOTIFICATION);
            if (notificationClick)
            {
                var type = Intent.GetIntExtra(Constants.Extras.NOTIFICATION, 0);
                Intent.RemoveExtra(Constants.Extras.NOTIFICATION);
				if (!string.IsNullOrEmpty(Intent.Action))
				{
					if (Intent.Action.Equals(WidgetConstants.MSG_WIDGET_SETTINGS))
					{
						// Pops only the top screen before opening widget settings, so one earlier
						// overlay is replaced rather than stacked under it.
						if (FragmentManager.BackStackEntryCount > 0)
						{
							var popped = FragmentManager.PopBackStackImmediate();
                            ShowDashboard(true);
						}
						ShowWidgetSettings();
					}
					else if (Intent.Action.Equals(WidgetConstants.MSG_SHOW_ROUTE_DETAIL))
					{
						if (Intent.HasExtra(WidgetConstants.EXTRA_ROUTE_INFO))
						{
							// The route is parsed from the JSON string extra before the UI-thread
							// work, and the parsed object is handed to the fragment.
							var routeInfo = RouteInfo.CreateFromJson(Intent.GetStringExtra(WidgetConstants.EXTRA_ROUTE_INFO));
							this.RunOnUiThread(() =>
							{
								var fragmentTransaction = FragmentManager.BeginTransaction();
								var result = fragmentTransaction.Replace(Resource.Id.fragmentContainer, new RouteDetailFragment(routeInfo), "RouteDetailFragmentTag");
								LogHelper.AddToBackStack(fragmentTransaction, "RouteDetailBackStack");
								int x = fragmentTransaction.Commit();
								this.ShowDashboard(false);
                                if (EventTrackingService != null) {
								    EventTrackingService.SetScreen(AppScreen.RouteDetail);
								    EventTrackingService.DailyAlertNotificationOpened();
                                }
							});
						}
					}
					else if (Intent.Action.Equals(WidgetConstants.MSG_OPEN_STOP_REASON))
					{
						if (Intent.HasExtra(WidgetConstants.EXTRA_EXTERNAL_ID))
						{
							if (FragmentManager.BackStackEntryCount > 0)
							{
								// Popping inclusively from the first entry's id clears the whole
								// back stack, so the stop-reason screen opens on its own.
								var popped = FragmentManager.PopBackStackImmediate(FragmentManager.GetBackStackEntryAt(0).Id, PopBackStackFlags.Inclusive);
								ShowDashboard(true);
							}
							var externalId = Intent.GetStringExtra(WidgetConstants.EXTRA_EXTERNAL_ID);
							this.RunOnUiThread(() =>
							{

								var fragmentTransaction = FragmentManager.BeginTransaction();
								fragmentTransaction.Replace(Resource.Id.fragmentContainer, new RouteDetailFragment(externalId), "RouteDetailFragmentTag");
								LogHelper.AddToBackStack(fragmentTransaction, "StopReasonBackStack");
								int x = fragmentTransaction.Commit();
								this.ShowDashboard(false);
                                if (EventTrackingService != null) {
								    EventTrackingService.SetScreen(AppScreen.RouteDetail);
                                }
							});
						}
					}
				}
            }
        }

        /// <summary>
        /// Subscriptions made here are undone in OnPause, so preference and billing callbacks reach
        /// only a resumed activity.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            PreferenceManager.GetDefaultSharedPreferences(this).RegisterOnSharedPreferenceChangeListener(this);
            // Replays a speed-camera alert that is still active in the service, so a warning
            // raised while the activity was away is shown on return.
            CheckLastSpeedcamDetected();
            if (this._viewPager != null)
            {
                var currentItem = this._viewPager.CurrentItem;
                // Posted so the dashboard fragment is reached after the pager has finished its
                // current layout pass. The page index is captured before posting.
                this._viewPager.Post(() =>
                {
                    if (this._mainFragmentPagerAdapter == null)
                        return;

                    var fragment = (DashboardFragment)this._mainFragmentPagerAdapter.GetItem(currentItem);
                    if (fragment != null)
                    {
                        fragment.OnShown();
                        if (this.OnDashboardSelected != null)
                        {
                            this.OnDashboardSelected(fragment.GetDashboardType());
                        }
                    }
                });
            }
            if (InAppPurchaseManager != null)
            {
                InAppPurchaseManager.ProductPurchased += OnProductPurchase;
                InAppPurchaseManager.PurchaseError += OnBillingError;
            }
        }

        /// <summary>
        /// Undoes each subscription from OnResume before calling base, so OnSharedPreferenceChanged
        /// and the billing handlers do not fire while paused.
        /// </summary>
        protected override void OnPause()
        {
            PreferenceManager.GetDefaultSharedPreferences(this).UnregisterOnSharedPreferenceChangeListener(this);
            if (InAppPurchaseManager != null)
            {
                InAppPurchaseManager.ProductPurchased -= OnProductPurchase;
                InAppPurchaseManager.PurchaseError -= OnBillingError;
            }
            base.OnPause();
        }

        /// <summary>
        /// Disconnects the purchase manager after base cleanup. The manager was created once in
        /// OnCreate.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_inAppPurchaseManager != null)
            {
                _inAppPurchaseManager.Disconnect();
            }
        }

        /// <summary>
        /// Forwards fixes to subscribers. An invalid fix has its speed forced to 0 on the passed
        /// object itself, so every subscriber sees 0 for it.
        /// </summary>
        void Instance_OnGpsLocationChanged(GpsLocation gl)
        {
			if (gl == null)
				return;
			if (!gl.IsValid()) {
				gl.Speed = 0;
			}
            _lastLocationTime = DateTime.UtcNow;
            LastSpeed = gl.Speed;
            if (OnGpsLocationChanged != null)
            {
                OnGpsLocationChanged(gl);
            }
        }

        void Instance_OnSpeedAlertChange(bool alert, bool lastCheck)
        {
            if (this.OnSpeedAlertChange != null)
            {
                OnSpeedAlertChange(alert, lastCheck);
            }
        }

        void Instance_OnSpeedLimitChange(float limit, Model.SpeedLimitSignType type)
        {
            if (this.OnSpeedLimitChange != null)
            {
                this.OnSpeedLimitChange(limit, type);
            }
        }

        /// <summary>
        /// Returns early when the service is not ready or has no recorder. In that case subscribers
        /// also miss the message, not just tracking.
        /// </summary>
        void Instance_OnBlackboxStatusChange(BlackboxMessage message)
        {
            if (!MainService.Ready || MainService.Instance.BlackboxVideoRecorder == null) {
                return;
            }

            if (OnBlackboxStatusChange != null) {
                OnBlackboxStatusChange(message);
            }
            // Each listed blackbox message maps to one tracking call. Any other message is
            // forwarded to subscribers but not tracked.
            switch (message)
            {
            case BlackboxMessage.RecordingStarted:
                EventTrackingService.BlackboxRecordingStarted();
                break;
            case BlackboxMessage.RecordingStoped:
                EventTrackingService.BlackboxRecordingStopped();
                break;
            case BlackboxMessage.VideoSaved:
                EventTrackingService.BlackboxRecordingSaved();
                break;
            case BlackboxMessage.SnapshotNotSupported:
                EventTrackingService.BlackboxSnapshotNotSupported();
                break;
            case BlackboxMessage.SnapshotSaved:
                EventTrackingService.BlackboxSnapshotSaved();
                break;
            case BlackboxMessage.CameraError:
                EventTrackingService.BlackboxCameraError();
                break;
            }
        }

        void Instance_OnStatusMessageChange(StatusMessageChangeEventArgs args)
        {
            if (OnStatusMessageChange != null)
            {
                OnStatusMessageChange(args);
            }
        }

        /// <summary>
        /// Forwards the alert, tracks it by camera type and origin, then shows the warning. Origin
        /// and type are read from the service's AlertedSpeedcam, not from the speedcam argument.
        /// </summary>
        void Instance_OnSpeedcamAlerted(Model.SpeedcamDistance speedcam, GpsLocation gpsLocation)
        {
            if (OnSpeedcamAlerted != null)
            {
                OnSpeedcamAlerted(speedcam, gpsLocation);
            }
			// Origin rule: offline cameras are Offline. Online cameras with Score above 0 are
			// OnlineCommunity, and those with Score 0 or below are OnlinePremium. For example, an
			// online camera with Score 0 is reported as OnlinePremium.
			Model.EventTracking.SpeedcamOrigin origin = Model.EventTracking.SpeedcamOrigin.Offline;
			if (!MainService.Instance.AlertedSpeedcam.Speedcam.IsOffline) {
				origin = MainService.Instance.AlertedSpeedcam.Speedcam.Score > 0 ? Model.EventTracking.SpeedcamOrigin.OnlineCommunity : Model.EventTracking.SpeedcamOrigin.OnlinePremium;
			}
            EventTrackingService.SpeedcamWarningShow(MainService.Instance.AlertedSpeedcam.Speedcam.Type, origin);
            ShowWarningFragment(speedcam, gpsLocation);
        }

		public bool WarningVisible {
			get {
				return _warningVisible;
			}
		}
		
        /// <summary>
        /// No warning fragment is shown while the HUD page is current. The alert still reaches
        /// subscribers through OnSpeedcamAlerted.
        /// </summary>
        void ShowWarningFragment(Model.SpeedcamDistance speedcam, GpsLocation gpsLocation)
        {
            var mainViewPager = this.FindViewById<ViewPager>(Resource.Id.mainViewPager);
            if (mainViewPager != null)
            {
                var fragmentPagerAdapter = mainViewPager.Adapter as CustomPagerAdapter;
                if (fragmentPagerAdapter != null)
                {
                    var fr = fragmentPagerAdapter.GetItem(mainViewPager.CurrentItem) as DashboardFragment;
                    if (fr != null) {
                        if (fr.GetDashboardType() == DashboardEnum.HUD) {
                            return;
                        }
                    }
                }
            }

            // The fragment goes into its own fragmentContainerWarning and not onto the back stack.
            // Confirm, dismiss and Back all close it through CloseWarningFragment.
            this.RunOnUiThread(() =>
            {
                var fragment = new WarningFragment(speedcam, gpsLocation);
                fragment.OnConfirmClicked += () => CloseWarningFragment();
                fragment.OnDismissClicked += () => CloseWarningFragment();
                var fragmentTransaction = FragmentManager.BeginTransaction();
                var result = fragmentTransaction.Replace(Resource.Id.fragmentContainerWarning, fragment, Constants.WarningFragmentTag);
                int x = fragmentTransaction.Commit();
				// The flag is set inside the UI-thread work. OnWarningDialogVisible below is
				// raised without waiting for it, so a subscriber may run before the flag changes.
				_warningVisible = true;
            });
            if (OnWarningDialogVisible != null) {
                OnWarningDialogVisible();
            }
        }

        void Instance_OnNoSpeedcamAlerted()
        {
            if (OnNoSpeedcamAlerted != null)
            {
                OnNoSpeedcamAlerted();
            }

			CloseWarningFragment();
        }

		/// <summary>
		/// The fragment is looked up by its tag on the UI thread, so calling this with no warning
		/// shown does nothing beyond raising OnWarningDialogGone.
		/// </summary>
		void CloseWarningFragment()
		{
			this.RunOnUiThread(() => {
				var fragment = FragmentManager.FindFragmentByTag(Constants.WarningFragmentTag);
				if (fragment != null) {
					int popped = FragmentManager.BeginTransaction().Remove(fragment).Commit();
				}
			});
			// Cleared right away, before the queued removal runs. OnBackPressed reads this flag to
			// decide whether Back closes a warning.
			_warningVisible = false;
            if (OnWarningDialogGone != null) {
                OnWarningDialogGone();
            }
		}

        /// <summary>
        /// Replays the alert only when the service holds an alerted camera and a valid last
        /// location.
        /// </summary>
        public void CheckLastSpeedcamDetected()
        {
            if (MainService.Instance.AlertedSpeedcam != null)
            {
                if (MainService.Instance.LastLocation != null)
                {
                    if (MainService.Instance.LastLocation.IsValid())
                    {
                        Instance_OnSpeedcamAlerted(MainService.Instance.AlertedSpeedcam, MainService.Instance.LastLocation);
                    }
                }
            }
        }

        void Instance_OnZoneAlerted(DangerZone zone)
        {
            if (this.OnZoneAlerted != null)
            {
                this.OnZoneAlerted(zone);
            }
        }

        void Instance_OnNoZoneAlerted()
        {
            if (this.OnNoZoneAlerted != null)
            {
                this.OnNoZoneAlerted();
            }
        }

        void Instance_OnTriplogUpdate(int triplogId)
        {
            if (this.OnTriplogUpdate != null)
            {
                this.OnTriplogUpdate(triplogId);
            }
        }

        void Instance_OnTriplogsUpdate()
        {
            if (this.OnTriplogsUpdate != null)
            {
                this.OnTriplogsUpdate();
            }
        }

        void Instance_OnDriveDetected(bool driveStarted)
        {
            if (this.OnDriveDetected != null)
            {
                this.OnDriveDetected(driveStarted);
            }
        }

        /// <summary>
        /// Report screens use ReportFragmentContainer and do not call ShowDashboard, so they open
        /// over the visible dashboard. Their entries still count in OnBackPressed.
        /// </summary>
        public void ShowReportFragment()
        {
            RunOnUiThread(() =>
            {
                var fragment = new ReportMainFragment();
                fragment.OnReportClicked += (reportButtonType) => {
                    this.OpenReportDetail(reportButtonType);
                };
                fragment.OnClose += () => {
                    this.CloseReport();
                };
                var transaction = FragmentManager.BeginTransaction();
                var result = transaction.Replace(Resource.Id.ReportFragmentContainer, fragment, "ReporMainFragmentTag");
                LogHelper.AddToBackStack(transaction, ReportMainBackStackName);
                var n = transaction.Commit();
            });
        }

        /// <summary>
        /// Replaces the main report screen in the same container under the detail back-stack name,
        /// so CloseReport can pop both entries.
        /// </summary>
        private void OpenReportDetail(ReportButtonType reportButtonType)
        {
            var fragment = new ReportDetailFragment(reportButtonType);
            fragment.OnClose += () => {
                this.CloseReport();
            };
            var transaction = FragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.ReportFragmentContainer, fragment, "ReportDetailFragmentTag");
            LogHelper.AddToBackStack(transaction, ReportDetailBackStackName);
            var n = transaction.Commit();
        }

        /// <summary>
        /// Removes both report fragments, then pops entries from the top while they carry a report
        /// back-stack name. It stops at the first entry with any other name.
        /// </summary>
        private void CloseReport()
        {
            RunOnUiThread(() => {
                PrintState();
                var fragment = this.FragmentManager.FindFragmentByTag("ReporMainFragmentTag");
                if (fragment != null)
                {
                    var n = this.FragmentManager.BeginTransaction().Remove(fragment).Commit();
                }
                fragment = this.FragmentManager.FindFragmentByTag("ReportDetailFragmentTag");
                if (fragment != null) {
                    var n = this.FragmentManager.BeginTransaction().Remove(fragment).Commit();
                }
                // Example: with a stack of preferences, report main and report detail, two pops
                // happen and the preferences entry stays. An empty stack skips the loop.
                while (this.FragmentManager.BackStackEntryCount > 0)
                {
                    var entry = this.FragmentManager.GetBackStackEntryAt(this.FragmentManager.BackStackEntryCount - 1);
                    if (entry.Name != ReportMainBackStackName && entry.Name != ReportDetailBackStackName)
                    {
                        break;
                    }
                    this.FragmentManager.PopBackStackImmediate();
                }
                PrintState();
            });
        }

        private void ShowWarningDialog()
        {
            if (this.OnWarningDialogVisible != null) {
                this.OnWarningDialogVisible();
            }
        }

        private void HideWarningDialog()
        {
            if (this.OnWarningDialogGone != null) {
                this.OnWarningDialogGone();
            }
        }

        /// <summary>
        /// Hides the page indicator while mirrored. On a change of mirror state, it either locks
        /// the orientation to the current rotation or restores the orientation saved before the
        /// lock.
        /// </summary>
        public void HudMirrorModeChange(bool mirrorred)
        {
            RunOnUiThread(() =>
            {
                var pageIndicator = FindViewById(Resource.Id.mainTitles);
                if (pageIndicator != null)
                {
                    pageIndicator.Visibility = mirrorred ? ViewStates.Invisible : ViewStates.Visible;
                }
            });

            if (mirrorred != _hudMirrored)
            {
                _hudMirrored = mirrorred;
                if (mirrorred)
                {
                    _savedOriontation = RequestedOrientation;
                    // True for rotations 0 and 180 on every device. The XOR below combines it with
                    // the current screen shape to tell phones from devices whose natural
                    // orientation is landscape.
                    bool orientationIsLandscape = (WindowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation0) || (WindowManager.DefaultDisplay.Rotation == SurfaceOrientation.Rotation180);
                    Rect sizeRect = new Rect();
                    WindowManager.DefaultDisplay.GetRectSize(sizeRect);
                    bool normalScreenSize = (sizeRect.Height() > sizeRect.Width()); //If height is larger we assume that device is a phone.

                    // Example: a phone upright at rotation 0 has height greater than width, so
                    // true XOR true is false and the first switch requests Portrait. A tablet at
                    // rotation 0 with width greater than height gives true XOR false, and the
                    // second switch requests Landscape.
                    bool landscapeC = orientationIsLandscape ^ normalScreenSize; //True or False
                    if (!landscapeC)
                    {
                        switch (WindowManager.DefaultDisplay.Rotation)
                        {
                            case SurfaceOrientation.Rotation0:
                                RequestedOrientation = ScreenOrientation.Portrait;
                            break;
                            case SurfaceOrientation.Rotation90:
                                RequestedOrientation = ScreenOrientation.Landscape;
                            break;
                            case SurfaceOrientation.Rotation180:
                                RequestedOrientation = ScreenOrientation.ReversePortrait;
                            break;
                            case SurfaceOrientation.Rotation270:
                                RequestedOrientation = ScreenOrientation.ReverseLandscape;
                            break;
                        }
                    }
                    else
                    {
                        switch (WindowManager.DefaultDisplay.Rotation)
                        {
                            case SurfaceOrientation.Rotation0:
                                RequestedOrientation = ScreenOrientation.Landscape;
                                break;
                            case SurfaceOrientation.Rotation90:
                                RequestedOrientation = ScreenOrientation.ReversePortrait;
                                break;
                            case SurfaceOrientation.Rotation180:
                                RequestedOrientation = ScreenOrientation.ReverseLandscape;
                                break;
                            case SurfaceOrientation.Rotation270:
                                RequestedOrientation = ScreenOrientation.Portrait;
                                break;
                        }
                    }
                }
                else
                {
                    // Restores what was requested before mirroring, which may be Unspecified if no
                    // lock was recorded.
                    RequestedOrientation = this._savedOriontation;
                }
            }
        }

        /// <summary>
        /// The location resolution result is passed only to base. Every other request code is
        /// logged and handed to the purchase manager.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != RESOLVE_CONNECTION_REQUEST_CODE)
            {
                LogHelper.Warning("IInAppComponent OnActivityResult unknown request code: " + requestCode + " result: " + resultCode);
                InAppPurchaseManager.HandleActivityResult(requestCode, resultCode, data);
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Keeps the crash detector and the blackbox folders in step with settings changed while
        /// the activity is resumed. Changes made while paused are not seen here.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // Registers or unregisters the crash detector to match the new auto-save value, but
            // only when the service is ready and has a detector.
            if (key == UserSettings.BlackBoxAutoSaveKey)
            {
                if (MainService.Ready)
                {
                    if (MainService.Instance.CrashDetector != null)
                    {
                        if (UserSettingsManager.BlackBox_AutoSave)
                        {
                            MainService.Instance.CrashDetector.Register();
                        }
                        else
                        {
                            MainService.Instance.CrashDetector.Unregister();
                        }
                    }
                }
            }
            else if (key == Constants.Settings.BlackboxVideoParameters || key == Constants.Settings.BlackboxSavingLocation)
            {
                // Video parameters and the save location both affect the folder layout, so the
                // recorder rebuilds its folders.
                if (MainService.Ready && MainService.Instance.BlackboxVideoRecorder != null)
                {
                    MainService.Instance.BlackboxVideoRecorder.InitFolders();
                }
            }
        }

        /// <summary>
        /// After the base class changes the language, each dashboard fragment that already has a
        /// view is sent the new configuration. Fragments without a view are skipped.
        /// </summary>
        public override void SetLanguage(string language)
        {
            base.SetLanguage(language);
            if (_mainFragmentPagerAdapter != null)
            {
                for (int i = 0; i < _mainFragmentPagerAdapter.Count; ++i)
                {
                    var fragment = _mainFragmentPagerAdapter.GetItem(i);
                    if (fragment != null)
                    {
                        if (fragment.View != null)
                        {
                            fragment.OnConfigurationChanged(this.Resources.Configuration);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks location settings through Play Services. If Play Services is unavailable, it
        /// shows the GPS dialog instead.
        /// </summary>
        public void CheckGpsEnabled()
        {
            if (GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this) != ConnectionResult.Success)
            {
                ShowGPSNOtEnabled();
                return;
            }

            if (_googleClient == null) {
                var builder = new GoogleApiClientBuilder(this);
                builder.AddApi(Android.Gms.Location.LocationServices.API);
                builder.AddConnectionCallbacks(this);
                builder.AddOnConnectionFailedListener(this);
                _googleClient = builder.Build();
            } else {
                // Disconnecting first makes the following Connect produce a fresh OnConnected, so
                // every call re-runs the settings check.
                if (_googleClient.IsConnected || _googleClient.IsConnecting) {
                    _googleClient.Disconnect();
                }
            }
            _googleClient.Connect();
        }

        /// <summary>
        /// Asks whether the current location settings satisfy a high-accuracy request. The answer
        /// arrives in OnResult.
        /// </summary>
        public void OnConnected(Android.OS.Bundle connectionHint)
        {
            var locationRequest = Android.Gms.Location.LocationRequest.Create();
            locationRequest.SetPriority(Android.Gms.Location.LocationRequest.PriorityHighAccuracy);

            var locationSettingsRequestBuilder = new Android.Gms.Location.LocationSettingsRequest.Builder()
                .SetAlwaysShow(true)
                .AddLocationRequest(locationRequest);

            var result = Android.Gms.Location.LocationServices.SettingsApi.CheckLocationSettings(_googleClient, locationSettingsRequestBuilder.Build());
            result.SetResultCallback(this);
        }

        /// <summary>
        /// Only ResolutionRequired leads to action: it starts the system dialog, whose result
        /// returns with RESOLVE_CONNECTION_REQUEST_CODE. Success, SettingsChangeUnavailable and
        /// other codes do nothing.
        /// </summary>
        public void OnResult(Java.Lang.Object p0)
        {
            var gpsResult = p0 as Android.Gms.Location.LocationSettingsResult;
            if (gpsResult != null)
            {
                switch (gpsResult.Status.StatusCode)
                {
                    case Android.Gms.Location.LocationSettingsStatusCodes.Success:
                    {
                        break;
                    }
                    case Android.Gms.Location.LocationSettingsStatusCodes.SettingsChangeUnavailable:
                    {
                        break;
                    }
                    case Android.Gms.Location.LocationSettingsStatusCodes.ResolutionRequired:
                    {
                        try
                        {
                            // A SendIntentException from starting the resolution is caught and
                            // ignored, so no dialog appears in that case.
                            gpsResult.Status.StartResolutionForResult(this, RESOLVE_CONNECTION_REQUEST_CODE);
                        }
                        catch (Android.Content.IntentSender.SendIntentException)
                        {
                        }
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
            }
        }

        public void OnConnectionSuspended(int cause)
        {
        }

        /// <summary>
        /// A failed client connection shows the same dialog as missing Play Services.
        /// </summary>
        public void OnConnectionFailed(Android.Gms.Common.ConnectionResult result)
        {
            ShowGPSNOtEnabled();
        }

        /// <summary>
        /// The positive button opens the system location settings. The negative button only
        /// dismisses the dialog.
        /// </summary>
        private void ShowGPSNOtEnabled()
        {
            var alert = new AlertDialog.Builder(this)
                .SetTitle(Resource.String.error)
                .SetMessage(Resource.String.gps_not_enabled)
                .SetPositiveButton(Resource.String.gps_not_enabled_show_settings, (object sender, DialogClickEventArgs e) => {
                    this.StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
                })
                .SetNegativeButton(Resource.String.gps_not_enabled_app_closes, (sender, args) => { })
                .Show();
        }

        #region Trial and Payments

        private void OnProductPurchase(int response, Purchase purchase, string productId, string developerPayload)
        {
            // Only purchases in the Purchased state get a thank-you dialog.
            if (purchase.PurchaseState != PurchaseState.Purchased)
            {
                return;
            }
            int messageId;
            // Each known product id maps to its own message. An unknown id returns without a
            // dialog.
            if (purchase.ProductId == InAppPurchaseManager.PassProductId)
            {
                messageId = Resource.String.purchase_message_speedcam;
            }
            else if (purchase.ProductId == InAppPurchaseManager.MediapassProductId)
            {
                messageId = Resource.String.purchase_message_warnings;
            }
            else if (purchase.ProductId == InAppPurchaseManager.DoublePassProductId)
            {
                messageId = Resource.String.purchase_message_speedcam_warnings;
            }
            else
            {
                return;
            }
            // The placeholder in the message is replaced with the configured app name.
            var message = Resources.GetString(messageId).Replace(Constants.PurchaseMessageAppname, Constants.PurchaseMessageAppnameReplacement);
            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.pref_thanks_title)
                .SetMessage(message)
                .SetPositiveButton(Resource.String.pref_thanks_ok, (sender, args) => { })
                .Show();
        }

        /// <summary>
        /// Shows a message chosen by billing response code.
        /// </summary>
        private void OnBillingError(int iabResponse)
        {
            int message;
            switch (iabResponse)
            {
                case 2: // service unavailable
                    message = Resource.String.purchase_error_message_service_unavailable;
                break;
                case 3: // billing unavailable
                    message = Resource.String.purchase_error_message_billing_unavailable;
                break;
                case 6: // error
                    message = Resource.String.purchase_error_message_bad_response;
                break;
                case 7: // item already owned
                    message = Resource.String.purchase_error_message_already_owned;
                break;
                // Any code without its own case, 0 and 1 included, gets the generic purchase error
                // message.
                default:
                    message = Resource.String.purchase_error_message;
                break;
            }
            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.pref_thanks_title)
                .SetMessage(message)
                .SetPositiveButton(Resource.String.pref_thanks_ok, (sender, args) => { })
                .Show();
        }
        #endregion

        /// <summary>
        /// Everything runs inside RunOnUiThread, so callers on any thread may use it. A forced call
        /// skips only the IsRateable check; readiness and the visible flag still apply.
        /// </summary>
        public void ShowRateDialog(bool forcedShow)
        {
            // Dialog cannot be shown in non UI thread
            this.RunOnUiThread(() =>
            {
                // With the service not ready, or a rate dialog already up, nothing is shown.
                if (!MainService.Ready) { return; }
                if (_ratterDialogVisible == true) { return; }

                var infoService = MainService.Instance.InfoService;
                // Missing info service or RateCheck also returns silently.
                if (infoService == null || infoService.RateCheck == null || (!forcedShow && !infoService.RateCheck.IsRateable()))
                    return;

                var messageBuilder = this.Resources.GetString(Resource.String.rate_the_app).Replace(
                    Constants.RateAppnameTag, this.Resources.GetString(Resource.String.ApplicationName)
                    );
                // The RateCheck status text is appended to the localized message.
                messageBuilder += infoService.RateCheck.GetStatus();
				_ratterDialogVisible = true;
                // SetCancelable(false) means one of the three buttons must close the dialog, so
                // each of them clears _ratterDialogVisible and disables RateCheck.
                var builder = new AlertDialog.Builder(this, AlertDialog.ThemeHoloDark)
                                .SetIcon(Resource.Drawable.Icon)
                                .SetTitle(this.Resources.GetString(Resource.String.rate_title))
                                .SetMessage(messageBuilder)
                                .SetCancelable(false)
                                .SetNegativeButton(this.Resources.GetString(Resource.String.no_way), delegate
                                {
                                    infoService.RateCheck.Enabled = false;
									_ratterDialogVisible = false;
								})
                                .SetPositiveButton(this.Resources.GetString(Resource.String.rate_now), delegate
                                {
                                    // Opens the store page for this app's package name.
                                    var uri = Android.Net.Uri.Parse("market://details?id=" + this.ApplicationContext.PackageName);
                                    var goToMarket = new Intent(Intent.ActionView, uri);
                                    this.StartActivity(goToMarket);
                                    infoService.RateCheck.Enabled = false;
									_ratterDialogVisible = false;
								})
                                .SetNeutralButton(this.Resources.GetString(Resource.String.cancel), delegate
                                {
                                    // Opens a mail chooser with a support subject. The body
                                    // carries the device user agent and device id from the
                                    // analytics publisher.
                                    var mailer = new GoogleAnalyticsDeviceInfoPublisherAndroid(this);
                                    var sendMail = new Intent(Intent.ActionSendto, Android.Net.Uri.FromParts("mailto", "support@mail.example", null));
                                    sendMail.PutExtra(Intent.ExtraSubject, "Speedcam Android - Support");
                                    sendMail.PutExtra(Intent.ExtraText, (
                                            System.Environment.NewLine + System.Environment.NewLine +
                                            this.Resources.GetString(Resource.String.pref_description_email) +
                                            System.Environment.NewLine + "DeviceID: " + mailer.DeviceUserAgent +
                                            System.Environment.NewLine + "DeviceID: " + mailer.DeviceID + "\n"));
                                    var intent = Intent.CreateChooser(sendMail, this.Resources.GetString(Resource.String.please_reply));
                                    this.StartActivity(intent);
                                    infoService.RateCheck.Enabled = false;
									_ratterDialogVisible = false;
								});
                builder.Create().Show();
            });
        }

		/// <summary>
		/// Once per phase, pushes a trial screen: a promo in the final 7 days before expiry, or a
		/// final notice after expiry. Premium users and trials without an expiry date see nothing.
		/// </summary>
		private void CheckAppStart()
		{
            // The continuation may run off the UI thread, so fragment work is sent through
            // RunOnUiThread.
            var checkTask = InAppPurchaseManager.IsPremiumAsync().ContinueWith((task) => {
                if (task.Result)
                {
                    return;
                }
                var trialExpiration = InAppPurchaseManager.GetTrialExpirationDate();
                if (trialExpiration == null)
                    return;

                if (!UserSettingsManager.TrialExtendExpirationShowed)
                {
                    // Example: with expiry at day 30, a launch on day 25 is after day 23 and
                    // before day 30, so the promo opens. On day 20 it is outside the window, and
                    // nothing is shown until day 23.
                    if ((System.DateTime.UtcNow < trialExpiration) && (System.DateTime.UtcNow > (trialExpiration - System.TimeSpan.FromDays(7))))
                    {
                        // Set before the UI work is queued, so CheckPromo can see it as early as
                        // possible.
                        _isTrialExpired = true;
                        RunOnUiThread(() =>
                        {
                            // Marks the promo as shown before pushing it, so it appears only once.
                            UserSettingsManager.TrialExtendExpirationShowed = true;
                            var fragmentTransaction = FragmentManager.BeginTransaction();
                            var result = fragmentTransaction.Replace(Resource.Id.fragmentContainer, new TrialExpiredFragment(Resource.Layout.fragment_trial_expires_promo), "TrialExpiredFragmentTag");
                            LogHelper.AddToBackStack(fragmentTransaction, "TrialExpiresPromoBackStack");
                            fragmentTransaction.Commit();
                            this.ShowDashboard(false);
                            if (EventTrackingService != null) {
                                EventTrackingService.SetScreen(AppScreen.TrialExtend);
                            }
                        });
                        return;
                    }
                }
                // Checked only when no extend screen was pushed in this run. The final notice
                // fires after expiry, once.
                if (!UserSettingsManager.TrialFinalExpirationShowed)
                {
                    // Fragment work runs on the UI thread, but this branch's screen tracking runs
                    // on the continuation's thread.
                    if (System.DateTime.UtcNow > trialExpiration)
                    {
                        _isTrialExpired = true;
                        RunOnUiThread(() => {
                            UserSettingsManager.TrialFinalExpirationShowed = true;
                            var fragmentTransaction = FragmentManager.BeginTransaction();
                            var result = fragmentTransaction.Replace(Resource.Id.fragmentContainer, new TrialExpiredFragment(Resource.Layout.fragment_trial_expires_final), "TrialExpiredFragmentTag");
                            LogHelper.AddToBackStack(fragmentTransaction, "TrialExpiresFinalBackStack");
                            fragmentTransaction.Commit();
                            this.ShowDashboard(false);
                        });
                        if (EventTrackingService != null) {
                            EventTrackingService.SetScreen(AppScreen.TrialExpired);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Shows the HTML promo for the user's active product if the promotion manager could
        /// display its URL, unless a trial screen was chosen.
        /// </summary>
        private async Task CheckPromo()
        {
            var promoManager = new PromoManager(new GoogleAnalyticsDeviceInfoPublisherAndroid(this), MainService.Instance.NetworkService, UserSettingsManager);
            // The promo is looked up by the active product id, so different license states can get
            // different promos.
            var promoId = await InAppPurchaseManager.GetActiveProductIdAsync();
            var promo = await promoManager.GetPromo(promoId);
            if (promo != null && !string.IsNullOrEmpty(promo.Url)) {
                var promotionManager = new HtmlPromotionManager(this);
                var wasShown = await promotionManager.TryShow(promo.Url);
                // Skipped when CheckAppStart already chose a trial screen. In that case the promo
                // is not marked as visited and can show on a later launch.
                if (wasShown && !this._isTrialExpired) {
                    RunOnUiThread(() => {
                        var fragmentTransaction = FragmentManager.BeginTransaction();
                        var result = fragmentTransaction.Replace(Resource.Id.fragmentContainer, new HtmlPromoFragment(promotionManager));
                        LogHelper.AddToBackStack(fragmentTransaction, "HtmlPromoBackStack");
                        fragmentTransaction.Commit();
                        this.ShowDashboard(false);
                        // Marked as visited only after the fragment is pushed. The id comes from
                        // the fetched promo.
                        promoManager.MarkPromoVisited(promo.Id);
                        MainService.Instance.EventTrackingService.SetScreen(AppScreen.HtmlPromo);
                    });
                }
            }
        }
    }
}
