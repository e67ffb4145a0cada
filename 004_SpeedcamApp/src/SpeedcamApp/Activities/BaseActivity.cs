/*
 * Gives the app's activities shared behaviour: applying the full-screen setting, loading two
 * shared typefaces once, and forcing the UI locale to the stored language. On first launch the
 * device language is saved as the app language if it appears in the supported-language resource
 * array. On resume and pause, the activity notifies the main service and lets subclasses attach
 * and detach its events, but only when the service is ready and the activity is not an overlay.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Java.Util;
using AndroidServices;
using SpeedcamApp.AndroidComponents;
using Android.Graphics;
using Android.Views;
using CommonServices.EventTracking;
using System.Linq;

namespace SpeedcamApp.Activities
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public abstract class BaseActivity : Activity
    {
        /// <summary>
        /// The daily-alert notification opens the route detail with the route as JSON.
        /// </summary>
        public const string TheAction = SpeedcamApp.Widget.WidgetConstants.MSG_SHOW_ROUTE_DETAIL;
        public const string TheRouteInfoJson = SpeedcamApp.Widget.WidgetConstants.EXTRA_ROUTE_INFO;
        public static Typeface FontCyradex;
        public static Typeface FontRobotoLight;
        protected abstract void WireMainServiceEvents();
        protected abstract void ReleaseMainServiceEvents();
        /// <summary>
        /// When true, OnResume and OnPause return right after the base call, skipping the
        /// full-screen update and all main-service handling.
        /// </summary>
        protected bool OverlayActivity = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The second argument is the mask, so the full-screen flag is set when the setting is
            // on and cleared when it is off.
            Window.SetFlags(UserSettingsManager.FullScreen ? WindowManagerFlags.Fullscreen : 0, WindowManagerFlags.Fullscreen);

            InitializeFonts();

            if (UserSettingsManager.FirstLaunch)
            {
                string language = Resources.Configuration.Locale.Language;
                string[] supportedLanguages = Resources.GetStringArray(Resource.Array.supported_language_codes_array);

                // A device language missing from the array leaves the stored Language unchanged.
                if (supportedLanguages.Contains(language))
                    UserSettingsManager.Language = language;
            }

            // set up application language (just in case)
            SetLanguage(UserSettingsManager.Language);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (OverlayActivity) return;

            Window.SetFlags(UserSettingsManager.FullScreen ? WindowManagerFlags.Fullscreen : 0, WindowManagerFlags.Fullscreen);

            // Both wiring and releasing depend on MainService.Ready, so neither happens while the
            // service is not ready.
            if (MainService.Ready)
            {
                MainService.Instance.ActivityResumed();
                WireMainServiceEvents();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (OverlayActivity) return;

            if (MainService.Ready)
            {
                MainService.Instance.ActivityPaused();

                ReleaseMainServiceEvents();
            }
        }

        UserSettingsManager _userSettingsManager;
        /// <summary>
        /// Created on first access and then cached for the life of this activity instance.
        /// </summary>
        public UserSettingsManager UserSettingsManager => _userSettingsManager = _userSettingsManager ?? new UserSettingsManager(this);

        /// <summary>
        /// Null when the main service is not ready, so callers must check before use.
        /// </summary>
        public EventTrackingService EventTrackingService => MainService.Ready ? MainService.Instance.EventTrackingService : null;

        // method of displaying file size
        string getBytesReadable(long i) => (System.Convert.ToDouble(i) / 1048576).ToString(A.StringTable.Get(1));

        protected void InitializeFonts()
        {
            // The typefaces are static, so each is loaded once per process and shared by every
            // activity.
            if (FontCyradex == null)
            {
                FontCyradex = Typeface.CreateFromAsset(Assets, A.StringTable.Get(6));
            }

            if (FontRobotoLight == null)
            {
                FontRobotoLight = Typeface.CreateFromAsset(Assets, A.StringTable.Get(43));
            }
        }

        public virtual void SetLanguage(string language)
        {
            Configuration config = Resources.Configuration;
            config.Locale = new Locale(language);
            Resources.UpdateConfiguration(config, Resources.DisplayMetrics);
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            // Reapplies the stored language so a configuration change does not leave the system
            // locale in place.
            SetLanguage(UserSettingsManager.Language);

            base.OnConfigurationChanged(newConfig);
        }
    }
}
