/*
 * Base for dashboard screens that tracks whether a dashboard is visible. The host calls OnShown
 * and OnHidden as dashboards switch. Those calls fire the OnResumeDasboard and OnPauseDasboard
 * hooks only on a real state change, and OnPause forces the hidden state. It also offers helpers
 * for opening the report screen and for detecting portrait layout.
 */
#region

using SpeedcamApp.Fragments;
using Android.Content;
using Android.Graphics;
using SpeedcamApp.Activities;
#endregion

namespace SpeedcamApp.AndroidComponents.Dashboards
{
    public abstract class DashboardFragment : BaseFragment
    {
        public abstract DashboardEnum GetDashboardType();

        internal DashboardFragment()
        {
            // Starting paused means the first OnShown call resumes the dashboard. This constructor
            // value overrides the false initializer on _paused.
            Paused = true;
        }

        private bool _paused = false;

        internal bool Paused
        {
            get
            {
                return _paused;
            }
            private set
            {
                _paused = value;
            }
        }

        /// <summary>
        /// Calling OnShown repeatedly is harmless, because the resume hook runs only on a
        /// paused-to-shown transition. OnHidden mirrors this for pausing.
        /// </summary>
        internal void OnShown()
        {
            if (!Paused)
            {
                return;
            }
            Paused = false;
            this.OnResumeDasboard();
        }

        internal void OnHidden()
        {
            if (Paused)
            {
                return;
            }
            Paused = true;
            OnPauseDasboard();
        }

        public override void OnPause()
        {
            // Pauses the dashboard if it is shown, so the next OnShown resumes the
            // dashboard again.
            OnHidden();
            base.OnPause();
        }

        protected virtual void OnResumeDasboard()
        {
        }

        protected virtual void OnPauseDasboard()
        {
        }

        internal virtual void UpdateSpeedLimitProgress()
        {
        }

        /// <summary>
        /// The follow-GPS button was pressed; a dashboard with a map resets its touch state here.
        /// </summary>
        internal virtual void FollowGpsBtnClicked()
        {
        }

        /// <summary>
        /// Does nothing unless the hosting activity is a MainActivity.
        /// </summary>
        public void ShowReportDialog()
        {
            var mainActivity = this.Activity as MainActivity;
            if (mainActivity != null)
            {
                mainActivity.ShowReportFragment();
            }
        }

        /// <summary>
        /// When rotation and display size disagree, the display size wins, so the result always
        /// equals height &gt; width. For example, a natural-landscape tablet at Rotation0 with
        /// 1280x800 suggests portrait by rotation, but the size flips the result to false.
        /// </summary>
        protected bool IsPortraitMode()
        {
            bool isScreenOrientationPortrait = this.Activity.WindowManager.DefaultDisplay.Rotation == Android.Views.SurfaceOrientation.Rotation0
                                        || this.Activity.WindowManager.DefaultDisplay.Rotation == Android.Views.SurfaceOrientation.Rotation180;

            var realSize = new Rect();
            this.Activity.WindowManager.DefaultDisplay.GetRectSize(realSize);
            bool isDisplayOrientationPortrait = realSize.Height() > realSize.Width();

            if (isScreenOrientationPortrait != isDisplayOrientationPortrait)
            {
                isScreenOrientationPortrait = !isScreenOrientationPortrait;
            }

            return isScreenOrientationPortrait;
        }
    }
}
