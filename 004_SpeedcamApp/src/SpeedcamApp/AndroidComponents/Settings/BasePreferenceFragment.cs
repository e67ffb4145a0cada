/*
 * Base for settings screens that are built from preference XML. It logs each lifecycle step under
 * the "LifeTime" tag with the concrete type name, and it paints the preference view with the
 * preference background color. It also maps the action bar Home button to Back. premiumActive is
 * read from the hosting MainActivity in both OnCreate and OnResume, so subclasses see the current
 * premium state whenever the screen returns. When the host isn't a MainActivity, premiumActive
 * keeps its previous value.
 */
using Android.App;
using Android.OS;
using Android.Preferences;
using Android.Util;
using Android.Views;
using Android.Widget;
using SpeedcamApp.Activities;
using SpeedcamApp.AndroidComponents.Teaser;

namespace SpeedcamApp.AndroidComponents.Settings
{
    public abstract class BasePreferenceFragment : PreferenceFragment
    {
        /// <summary>
        /// Starts false, so subclasses treat the user as non-premium until a MainActivity host
        /// reports otherwise.
        /// </summary>
        protected bool premiumActive = false;

        #region Fragment

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Log.Info("LifeTime", "OnCreate " + this.GetType().FullName);

            var mainActivity = this.Activity as MainActivity;
            if (mainActivity != null)
            {
                premiumActive = mainActivity.IsPremiumUser;
            }

            // Without this call, the fragment would not receive OnOptionsItemSelected for the Home
            // item.
            this.SetHasOptionsMenu(true);
        }

        public override void OnResume()
        {
            base.OnResume();
            Log.Info("LifeTime", "OnResume " + this.GetType().FullName);

            var mainActivity = this.Activity as MainActivity;
            if (mainActivity != null)
            {
                // Refreshed here because the premium state may have changed while another screen
                // was showing.
                premiumActive = mainActivity.IsPremiumUser;
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            Log.Info("LifeTime", "OnPause " + this.GetType().FullName);
        }

        public override void OnStop()
        {
            base.OnStop();
            Log.Info("LifeTime", "OnStop " + this.GetType().FullName);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home is the action bar's up button. It acts like pressing Back, and returning true
            // marks the item as handled.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.Activity.OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            //set background color of your setting window
            if (view != null)
            {
                view.SetBackgroundColor(Resources.GetColor(Resource.Color.preference_background_color));
            }

            return view;
        }
        #endregion
        /// <summary>
        /// Delegates to the host activity and does nothing when the host isn't a MainActivity.
        /// </summary>
        protected void ShowPremiumFragment(TeaserScreenEnum firstScreen)
        {
            var mainActivity = this.Activity as MainActivity;
            mainActivity?.ShowPremiumFragment(firstScreen);
        }
    }
}
