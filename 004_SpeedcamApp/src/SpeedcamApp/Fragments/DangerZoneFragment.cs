/*
 * Shows or hides the dangerZoneControl panel as zone alerts start and end, and hides it while the
 * main activity's warning dialog is up. Handlers attach to the warning manager and the activity in
 * OnResume and detach in OnPause, so events reach the fragment only while it is resumed. Each
 * visibility change is sent through RunOnUiThread and skipped when the fragment has no view.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using SpeedcamApp.AndroidComponents;
using Model;
using CommonServices;
using SpeedcamApp.Activities;

namespace SpeedcamApp.Fragments
{
    public class DangerZoneFragment : BaseFragment
    {
        public DangerZoneFragment()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_dangerzone, container, false);
            return view;
        }

        /// <summary>
        /// Warning-manager handlers attach only if MainService is ready at this moment. If it
        /// becomes ready later, zone events are missed until the next resume.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            if (MainService.Ready)
            {
                MainService.Instance.SpeedcamWarningManager.OnZoneAlerted += OnZoneAlerted;
                MainService.Instance.SpeedcamWarningManager.OnNoZoneAlerted += OnNoZoneAlerted;
            }

            var MainActivity = Activity as MainActivity;
            if (MainActivity != null)
            {
                MainActivity.OnWarningDialogVisible += OnWarningDialogVisible;
                MainActivity.OnWarningDialogGone += OnWarningDialogGone;
            }
        }

        /// <summary>
        /// Detaches the same handlers OnResume attached. Removing a handler that was never added
        /// leaves a C# event unchanged, so a skipped subscription is harmless here.
        /// </summary>
        public override void OnPause()
        {
            if (MainService.Ready)
            {
                MainService.Instance.SpeedcamWarningManager.OnZoneAlerted -= OnZoneAlerted;
                MainService.Instance.SpeedcamWarningManager.OnNoZoneAlerted -= OnNoZoneAlerted;
            }

            var MainActivity = Activity as MainActivity;
            if (MainActivity != null)
            {
                MainActivity.OnWarningDialogVisible -= OnWarningDialogVisible;
                MainActivity.OnWarningDialogGone -= OnWarningDialogGone;
            }
            base.OnPause();
        }

        /// <summary>
        /// The zone argument is not used. Any alert just shows the panel.
        /// </summary>
        private void OnZoneAlerted(DangerZone Z)
        {
            ShowDangerZone();
        }

        private void OnNoZoneAlerted()
        {
            HideDangerZone();
        }

        private void ShowDangerZone()
        {
            if (View != null)
                Activity.RunOnUiThread(new Action(ShowView));
        }

        private void HideDangerZone()
        {
            if (View != null)
                Activity.RunOnUiThread(new Action(HideView));
        }

        private void OnWarningDialogVisible()
        {
            HideDangerZone();
        }

        /// <summary>
        /// Re-shows the panel only if a zone is still alerted. A dialog that closes after the zone
        /// has ended leaves the panel hidden.
        /// </summary>
        private void OnWarningDialogGone()
        {
            if (MainService.Instance.AlertedZone != null)
                ShowDangerZone();
        }

        /// <summary>
        /// The using disposes only the managed wrapper that FindViewById returns, not the view in
        /// the layout.
        /// </summary>
        private void ShowView()
        {
            using (LinearLayout dangerZoneControl = View.FindViewById<LinearLayout>(Resource.Id.dangerZoneControl))
            {
                dangerZoneControl.Visibility = ViewStates.Visible;
            }
        }

        private void HideView()
        {
            using (LinearLayout dangerZoneControl = View.FindViewById<LinearLayout>(Resource.Id.dangerZoneControl))
            {
                dangerZoneControl.Visibility = ViewStates.Gone;
            }
        }
    }
}
