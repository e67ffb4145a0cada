/*
 * Shows the report menu. Each option raises OnReportClicked with its own ReportButtonType, and
 * OnClose is raised either when the root view is tapped or when a 10-second timer fires. The root
 * layout is rearranged for the orientation on resume and on every configuration change. The timer
 * is created in OnCreateView and cancelled in OnPause.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using Android.Content;
using Android.Graphics;
using AndroidServices;
using Utils;
using EventHub;
using Model;

namespace SpeedcamApp.Fragments
{
	// Represents fragment made by user click on report button
	public class ReportMainFragment : Fragment
	{
	    /// <summary>
	    /// Tag under which the fragment can be found in the fragment manager.
	    /// </summary>
	    public const string FragmentTag = "REPORT_MAIN_FRAGMENT";

		// Represents method executed when main fragment disapear
		public event OnCloseHandler OnClose;

		// Represent method executed when user click
		public event OnReportClickedHandler OnReportClicked;

		/// <summary>
		/// Root layout kept from OnCreateView so that its gravity and orientation can be changed on
		/// rotation.
		/// </summary>
		private LinearLayout mRoot;

        // Handler used to delay view closing, in order to prevent multiple clicks on report buttons
	    private Handler mHandler;

        public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override void OnConfigurationChanged(Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			UpdateSizeForOrientation (newConfig.Orientation);
		}

		/// <summary>
		/// Sizes the root view for the given orientation. Portrait stacks the options vertically at
		/// the bottom across the full width. Landscape lines them up horizontally and limits the
		/// width.
		/// </summary>
		void UpdateSizeForOrientation (Android.Content.Res.Orientation itentation)
		{
			// The same view and managed wrapper stay referenced by mRoot and stay on screen, so
			// the wrapper is not disposed here.
			var root = View.FindViewById<LinearLayout> (Resource.Id.RootView);
			{
				ViewGroup.LayoutParams layoutParams = root.LayoutParameters;

				if (itentation == Android.Content.Res.Orientation.Portrait) {
					if (mRoot != null) {
						mRoot.SetGravity (GravityFlags.Bottom);
						mRoot.Orientation = Android.Widget.Orientation.Vertical;
					}
					layoutParams.Width = ViewGroup.LayoutParams.MatchParent;
					layoutParams.Height = ViewGroup.LayoutParams.WrapContent;

				} else {
					if (mRoot != null) {
						mRoot.SetGravity (GravityFlags.Left | GravityFlags.CenterVertical);
						mRoot.Orientation = Android.Widget.Orientation.Horizontal;
					}
					// In landscape the width is 60% of the screen, for example 1920 px wide gives
					// 1152 px.
					layoutParams.Width = System.Convert.ToInt32 (Resources.DisplayMetrics.WidthPixels * 0.6f);
					layoutParams.Height = ViewGroup.LayoutParams.WrapContent;
				}
			}
		}

		public override void OnResume()
		{
			base.OnResume();
			// OnConfigurationChanged only fires on a change, so the current orientation is applied
			// here when the fragment first appears.
			UpdateSizeForOrientation (Resources.Configuration.Orientation);
        }
        public override void OnPause()
        {
            // Removes the pending timed close so that OnClose is not raised while the fragment is
            // paused.
            mHandler.RemoveCallbacks(OnDelayClose);
            base.OnPause();
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
            //  delayed fragment close for safety (user could break report before the task proceeds)
            mHandler = new Handler(inflater.Context.MainLooper);
		    // Schedules OnClose on the main looper after 10,000 ms.
		    mHandler.PostDelayed(OnDelayClose, 10000);

			View view = inflater.Inflate(Resource.Layout.ReportMainFragment, null);

			using (var reportOptionSpeedLimit = view.FindViewById<LinearLayout> (Resource.Id.ReportTargetsOptionSpeedLimit)) {
				// Raises the event only when there is a subscriber, otherwise the click does
				// nothing.
				reportOptionSpeedLimit.Click += (s, e) => {
					if (OnReportClicked != null) {
						OnReportClicked (ReportButtonType.SpeedLimit);
					}
				};
			}

			using (var reportOptionCamera = view.FindViewById<LinearLayout>(Resource.Id.ReportTargetsOptionCamera)) {
				reportOptionCamera.Click += (s, e) => {
					if (OnReportClicked != null) {
						OnReportClicked (ReportButtonType.Camera);
					}
				};
			}

			using (var reportOptionBadWeather = view.FindViewById<LinearLayout>(Resource.Id.ReportTargetsOptionBadWeather)) {
				reportOptionBadWeather.Click += (s, e) => {
					if (OnReportClicked != null) {
						OnReportClicked (ReportButtonType.BadWeather);
					}
				};
			} 

			using (var reportOptionTraffic = view.FindViewById<LinearLayout>(Resource.Id.ReportTargetsOptionTraffic)) {
				reportOptionTraffic.Click += (s, e) => {
					if (OnReportClicked != null) {
						OnReportClicked (ReportButtonType.Traffic);
					}
				};
			} 

			using (var reportOptionAccident = view.FindViewById<LinearLayout>(Resource.Id.ReportTargetsOptionAccident)) {
				reportOptionAccident.Click += (s, e) => {
					if (OnReportClicked != null) {
						OnReportClicked (ReportButtonType.Accident);
					}
				};
			}  

			using (var reportOptionRoadHazard = view.FindViewById<LinearLayout>(Resource.Id.ReportTargetsOptionRoadHazard)) {
				reportOptionRoadHazard.Click += (s, e) => {
					if (OnReportClicked != null) {
						OnReportClicked (ReportButtonType.RoadHazard);
					}
				};
			} 

            // A tap anywhere on the root closes the menu at once, through the same method the
            // timer uses.
            mRoot = view.FindViewById<LinearLayout> (Resource.Id.RootView);
            if (mRoot != null) {
                mRoot.Click += (s, e) => {
			        OnDelayClose();
                };
			}

			return view;
		}

	    /// <summary>
	    /// Shared by the timer and the root tap. It does nothing when no one is subscribed to
	    /// OnClose.
	    /// </summary>
	    private void OnDelayClose()
	    {
	        if (OnClose != null) {
	            OnClose();
	        }
	    }
    }
}
