/*
 * Container screen that places the settings child fragment, shows a dialog when there is no
 * internet access, and acts on pause and stop. On each resume it sets the title, action bar and
 * options menu, and checks connectivity once MainService is ready. On pause it asks the service to
 * send the daily alert, or clears the route alert sent flag when the service is not ready. When
 * the container itself is being removed, it also removes the child that it added.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using SpeedcamApp.Activities;
using SpeedcamApp.Fragments;
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content.PM;
using Uri = Android.Net.Uri;
using Android.Content;
using Model.EventTracking;
using SpeedcamApp.AndroidComponents.Teaser;
using Model;
using Fragment = Android.App.Fragment;
using AndroidServices;
using Android.Preferences;
using Android.Views.InputMethods;

namespace SpeedcamApp.AndroidComponents.Settings
{
    /// <summary>
    /// Container screen for widget and alert settings. It hosts SettingsFragment and warns
    /// when there is no internet access.
    /// </summary>
    public class WidgetMainPreferenceFragment : BaseFragment
    {
        public const string FragmentTag = "WIDGET_MAIN_SETTINGS_FRAGMENT";

        public WidgetMainPreferenceFragment()
        {
        }

        public override View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container,
                                              Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_widget_container, null, false);

            // The child is added with the parent's FragmentManager rather than a child manager, so
            // OnStop must remove it by hand, and one that the manager restored is not added again.
            if (this.FragmentManager.FindFragmentByTag(SettingsFragment.TAG) == null)
            {
                this.FragmentManager.BeginTransaction().Add(Resource.Id.widgetcontainer, new SettingsFragment(), SettingsFragment.TAG).Commit();
            }
            
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            Activity.SetTitle(Resource.String.checkbox_widget_and_alerts);
            if (Activity.ActionBar != null)
            {
                Activity.ActionBar.Show();
            }
            // This is set again on each resume, together with the title and the action bar.
            SetHasOptionsMenu(true);

            // No connectivity check is made until MainService is ready. A missing NetworkService
            // counts as having no internet.
            if (MainService.Ready)
            {
                if (MainService.Instance.NetworkService == null || !MainService.Instance.NetworkService.HasInternetAccess())
                {
                    AlertDialog.Builder noInternetDialog = new AlertDialog.Builder(Activity)
                             .SetIcon(Resource.Drawable.speedcam5)
                             .SetTitle(Resources.GetString(Resource.String.checkbox_widget_and_alerts))
                             .SetMessage(Resources.GetString(Resource.String.alert_main_text2))
                             .SetCancelable(true)
                             .SetPositiveButton(Resources.GetString(Resource.String.yes_continue), (s, e) => { });
                    var noInternetAlert = noInternetDialog.Create();
                    noInternetAlert.Show();
                }
            }
        }

        public override void OnPause()
        {
            if (MainService.Ready)
            {
                MainService.Instance.SendDailyAlert();
            }
            else
            {
                var baseActivity = Activity as BaseActivity;
                if ((baseActivity != null) && (baseActivity.UserSettingsManager != null))
                {
                    // RouteAlertsDataSent is set to false whenever the daily alert cannot be sent
                    // because the service is not ready.
                    baseActivity.UserSettingsManager.RouteAlertsDataSent = false;
                }
            }

            base.OnPause();
        }

        public override void OnStop()
        {
            // Runs only when this fragment is being removed, not on an ordinary stop such as the
            // app going to the background.
            if (this.IsRemoving)
            {
                try
                {
                    var fragment = this.FragmentManager.FindFragmentByTag(SettingsFragment.TAG);
                    if (fragment != null)
                    {
                        if (fragment.IsAdded)
                        {
                            // Removes the child only if it is still attached. Any exception from
                            // the lookup or the transaction is caught and ignored, so base.OnStop
                            // is still called.
                            this.FragmentManager.BeginTransaction().Remove(fragment).Commit();
                        }
                    }
                }
                catch
                {

                }
            }

            base.OnStop();
        }
    }
}
