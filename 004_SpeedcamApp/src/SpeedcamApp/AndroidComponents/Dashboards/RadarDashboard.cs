/*
 * Shows a dashboard that combines a speedometer layout and a radar layout, stacked in portrait and
 * side by side in landscape, together with report and blackbox buttons. OnCreateView inflates the
 * shell and sizes the buttons. UpdateLayout runs from OnResume and on configuration changes; it
 * inflates or reuses the two inner views and adds them to DashboardParent. OnPause empties that
 * parent and removes the fragments the views host, so the next resume inflates them again.
 * OnResumeDasboard and OnPauseDasboard pass resume and pause on to the nested fragments, and the
 * blackbox button is visible only while the recorder is recording.
 */
using System;
using System.Diagnostics;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidServices;
using SpeedcamApp.Activities;

namespace SpeedcamApp.AndroidComponents.Dashboards
{
	public class RadarDashboard : DashboardFragment
	{
		private View _speedometerDashboardFragment;
		private View _radarFragment;
		/// <summary>
		/// Set by each constructor call, so Instance returns the most recently constructed
		/// dashboard, or null before any has been constructed.
		/// </summary>
		private static RadarDashboard _instance;

		public RadarDashboard()
		{
			_instance = this;
		}


		public static RadarDashboard Instance
		{
			get { return _instance; }
		}


		public override DashboardEnum GetDashboardType()
		{
			return DashboardEnum.Radar;
		}


		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View root = inflater.Inflate(Resource.Layout.RadarDashboard, container, false);
			// Keeps this fragment object, with its fields, across activity recreation such as a
			// rotation.
			RetainInstance = true;

			using (var btnShare = root.FindViewById<ImageView>(Resource.Id.RadarDashboard_ReportButton))
			{
				btnShare.Click += (sender, args) => ShowReportDialog();
			}

			var screenSize = new Rect();
			Activity.WindowManager.DefaultDisplay.GetRectSize(screenSize);
			// Buttons are an eighth of the shorter screen side but at least 60 dp. For example, a
			// 1080x1920 screen at density 3 gives 1080/8 = 135 px, which is raised to the 180 px
			// minimum.
			var buttonSize = Math.Min(screenSize.Width(), screenSize.Height()) / 8;

			var metrics = new DisplayMetrics();
			Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
			var minSize = (int)(metrics.Density * 60);
			buttonSize = Math.Max(buttonSize, minSize);

			using (var reportButton = root.FindViewById(Resource.Id.RadarDashboard_ReportButton))
			{
				// The existing LayoutParams are changed in place before the root is attached, so
				// the new size applies when it is first laid out.
				ViewGroup.LayoutParams reportButtonParams = reportButton.LayoutParameters;
				reportButtonParams.Width = buttonSize;
				reportButtonParams.Height = buttonSize;
			}

			using (var blackboxButton = root.FindViewById(Resource.Id.RadarDashboard_BlackboxButton))
			{
				ViewGroup.LayoutParams reportButtonParams = blackboxButton.LayoutParameters;
				reportButtonParams.Width = buttonSize;
				reportButtonParams.Height = buttonSize;
			}

			return root;
		}


		public override void OnResume()
		{
			base.OnResume();
			UpdateLayout();


			// The recorder is checked only when the service is ready; otherwise the blackbox
			// button keeps the visibility set in its layout.
			if (MainService.Ready)
			{
				if (MainService.Instance.BlackboxVideoRecorder != null)
				{
					using (var btn = View.FindViewById<ImageView>(Resource.Id.RadarDashboard_BlackboxButton))
					{
						btn.Visibility = MainService.Instance.BlackboxVideoRecorder.IsRecording ? ViewStates.Visible : ViewStates.Invisible;
						btn.Click += BlackboxButtonOnClick;
					}
				}
			}

			//subscribe
			var mainActivity = Activity as MainActivity;
			// Paired with the unsubscribe in OnPause, so the status handler runs only while the
			// fragment is resumed.
			if (mainActivity != null)
			{
				mainActivity.OnBlackboxStatusChange += OnBlackboxStatusChanged;
			}
		}



		public override void OnPause()
		{
			var mainActivity = Activity as MainActivity;
			if (mainActivity != null)
			{
				mainActivity.OnBlackboxStatusChange -= OnBlackboxStatusChanged;
			}


			//clear parent
			using (var gridParent = this.View.FindViewById<LinearLayout>(Resource.Id.DashboardParent))
			{
				// Emptying the parent first detaches both inner views from it before their
				// fragments are removed.
				gridParent.RemoveAllViews();
			}

			//detach fragments to not create nested fragments management
			if (_speedometerDashboardFragment != null)
			{
				if (_speedometerDashboardFragment.Parent != null)
				{
					((ViewGroup)_speedometerDashboardFragment.Parent).RemoveView(_speedometerDashboardFragment);
				}


				// The fragment declared in the inflated layout is looked up in the activity's
				// FragmentManager first, then in ChildFragmentManager, which exists only from API
				// 17 (JellyBeanMr1).
				var fragment = FragmentManager.FindFragmentById(Resource.Id.dashboardSpeedometer);

				if (fragment != null)
				{
					//Remove the fragment
					var t = FragmentManager.BeginTransaction()
										.Remove(fragment)
										.Commit();
				}
				else if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.JellyBeanMr1)
				{
					//If not found and we have nested fragments like now
					fragment = ChildFragmentManager.FindFragmentById(Resource.Id.dashboardSpeedometer);

					if (fragment != null)
					{
						//Remove the fragment
						var t = ChildFragmentManager.BeginTransaction()
										.Remove(fragment)
										.Commit();
					}
				}
				// Nulling the field makes UpdateLayout inflate a fresh speedometer layout on the
				// next resume instead of reusing a view whose fragment has been removed.
				_speedometerDashboardFragment = null;
			}

			if (_radarFragment != null)
			{
				if (_radarFragment.Parent != null)
				{
					((ViewGroup)_radarFragment.Parent).RemoveView(_radarFragment);
				}

				var fragment = FragmentManager.FindFragmentById(Resource.Id.dashboardRadar);

				if (fragment != null)
				{
					//Remove the fragment
					var t = FragmentManager.BeginTransaction()
										.Remove(fragment)
										.Commit();
				}
				else if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.JellyBeanMr1)
				{
					//If not found and we have nested fragments like now
					fragment = ChildFragmentManager.FindFragmentById(Resource.Id.dashboardRadar);

					if (fragment != null)
					{
						//Remove the fragment
						var t = ChildFragmentManager.BeginTransaction()
										.Remove(fragment)
										.Commit();
					}
				}

				// Same reason as for the speedometer view: the radar layout is inflated again on
				// the next resume.
				_radarFragment = null;
			}

			// base.OnPause runs last, after the inner views and fragments are gone.
			base.OnPause();
		}


		public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			// A rotation rearranges the inner views that are still cached, without inflating them
			// again.
			UpdateLayout();
		}


		private void UpdateLayout()
		{
			//called in onresume..
			if (View == null)
			{
				// Without a view there is nothing to arrange yet.
				return;
			}
			var isPortrait = IsPortraitMode();

			using (var backgroundStatus = View.FindViewById(Resource.Id.DashboardStatusBackground))
			{
				backgroundStatus.SetBackgroundResource(isPortrait ? Resource.Drawable.Background_Gradient : Resource.Drawable.Background_Gradient_Horizontal);
			}

			using (var parent = View.FindViewById<LinearLayout>(Resource.Id.DashboardParent))
			{
				parent.RemoveAllViews();

				if (_speedometerDashboardFragment == null)
				{
					// Inflated against the parent so it gets LinearLayout params, but not
					// attached, so weights can be set before AddView.
					_speedometerDashboardFragment = Activity.LayoutInflater.Inflate(Resource.Layout.RadarSpeedometerDashboard, parent, false);
				}
				else if (_speedometerDashboardFragment.Parent != null)
				{
					((ViewGroup)_speedometerDashboardFragment.Parent).RemoveView(_speedometerDashboardFragment);
				}
				if (_radarFragment == null)
				{
					_radarFragment = Activity.LayoutInflater.Inflate(Resource.Layout.RadarRadarDashboard, parent, false);
				}
				else if (_radarFragment.Parent != null)
				{
					((ViewGroup)_radarFragment.Parent).RemoveView(_radarFragment);
				}



				// Portrait: a vertical layout with zero heights, so the 0.4/0.6 weights split the
				// height. On a 1600 px tall parent the speedometer gets 640 px and the radar 960
				// px.
				if (isPortrait)
				{
					parent.Orientation = Android.Widget.Orientation.Vertical;

					_speedometerDashboardFragment.LayoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
					_speedometerDashboardFragment.LayoutParameters.Height = 0;
					((LinearLayout.LayoutParams)_speedometerDashboardFragment.LayoutParameters).Weight = 0.4f;

					_radarFragment.LayoutParameters.Width = ViewGroup.LayoutParams.MatchParent;
					_radarFragment.LayoutParameters.Height = 0;
					((LinearLayout.LayoutParams)_radarFragment.LayoutParameters).Weight = 0.6f;

					parent.AddView(_speedometerDashboardFragment);
					parent.AddView(_radarFragment);
				}
				else
				{
					// Landscape: zero widths let the weights split the width 0.4/0.6. The
					// speedometer's height is 40% of the longer screen side (1920x1080 gives 768
					// px). The radar is added first, so it sits on the left.
					var screenSize = new Rect();
					Activity.WindowManager.DefaultDisplay.GetRectSize(screenSize);

					_speedometerDashboardFragment.LayoutParameters.Width = 0;
					_speedometerDashboardFragment.LayoutParameters.Height = (int)(Math.Max(screenSize.Width(), screenSize.Height()) * 0.4);
					((LinearLayout.LayoutParams)_speedometerDashboardFragment.LayoutParameters).Weight = 0.4f;

					_radarFragment.LayoutParameters.Width = 0;
					_radarFragment.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
					((LinearLayout.LayoutParams)_radarFragment.LayoutParameters).Weight = 0.6f;

					parent.Orientation = Android.Widget.Orientation.Horizontal;

					parent.AddView(_radarFragment);
					parent.AddView(_speedometerDashboardFragment);
				}
			}
		}


		protected override void OnResumeDasboard()
		{
			// Base runs first here, while OnPauseDasboard calls base last, so the nested fragments
			// resume after the dashboard and pause before it.
			base.OnResumeDasboard();

			//Call on nested
			var speedometerFragment = FragmentManager.FindFragmentById(Resource.Id.dashboardSpeedometer);

			// Same lookup order as in OnPause; if neither manager has the fragment, nothing is
			// resumed.
			if (speedometerFragment == null)
			{
				if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.JellyBeanMr1)
				{
					speedometerFragment = ChildFragmentManager.FindFragmentById(Resource.Id.dashboardSpeedometer);
				}
			}
			if (speedometerFragment != null)
			{
				((SpeedometerFragment)speedometerFragment).ResumeUpdate();
			}

			var radarFragment = FragmentManager.FindFragmentById(Resource.Id.dashboardRadar);

			if (radarFragment == null)
			{
				if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.JellyBeanMr1)
				{
					radarFragment = ChildFragmentManager.FindFragmentById(Resource.Id.dashboardRadar);
				}
			}

			if (radarFragment != null)
			{
				((Radar.RadarFragment)radarFragment).ResumeUpdate();
			}

			if (MainService.Ready)
			{
				if (MainService.Instance.BlackboxVideoRecorder != null)
				{
					// This path checks View for null before it touches the button.
					if (this.View != null)
					{
						using (var btn = View.FindViewById<ImageView>(Resource.Id.RadarDashboard_BlackboxButton))
						{
							btn.Visibility = MainService.Instance.BlackboxVideoRecorder.IsRecording ? ViewStates.Visible : ViewStates.Invisible;
						}
					}
				}
			}
		}



		protected override void OnPauseDasboard()
		{
			// Mirrors OnResumeDasboard: each nested fragment found in either manager gets
			// PauseUpdate.
			var speedometerFragment = FragmentManager.FindFragmentById(Resource.Id.dashboardSpeedometer);

			if (speedometerFragment == null)
			{
				if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.JellyBeanMr1)
				{
					//If not found and we have nested fragments like now
					speedometerFragment = ChildFragmentManager.FindFragmentById(Resource.Id.dashboardSpeedometer);

				}
			}
			if (speedometerFragment != null)
			{
				((SpeedometerFragment)speedometerFragment).PauseUpdate();
			}

			var radarFragment = FragmentManager.FindFragmentById(Resource.Id.dashboardRadar);

			if (radarFragment == null)
			{
				if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.JellyBeanMr1)
				{
					//If not found and we have nested fragments
					radarFragment = ChildFragmentManager.FindFragmentById(Resource.Id.dashboardRadar);

				}
			}
			if (radarFragment != null)
			{
				((Radar.RadarFragment)radarFragment).PauseUpdate();
			}

			base.OnPauseDasboard();
		}


		private void BlackboxButtonOnClick(object sender, EventArgs eventArgs)
		{
			// A save is requested only while a recording is in progress; in any other state the
			// tap does nothing.
			if (!MainService.Ready || MainService.Instance.BlackboxVideoRecorder == null)
			{
				return;
			}


			if (!MainService.Instance.BlackboxVideoRecorder.IsRecording)
			{
				return;
			}

			//Save
			MainService.Instance.BlackboxVideoRecorder.Save();
		}


		private void OnBlackboxStatusChanged(BlackboxMessage messageObj)
		{

			if (!MainService.Ready || MainService.Instance.BlackboxVideoRecorder == null)
			{
				return;
			}
			// IsRecording is read on the calling thread and captured. View.Post then applies it on
			// the view's UI thread, where the button is looked up again and skipped if it is
			// absent.
			var isRecording = MainService.Instance.BlackboxVideoRecorder.IsRecording;

			var changed = View.Post(() =>
			{
				var btn = View.FindViewById<ImageView>(Resource.Id.RadarDashboard_BlackboxButton);
				if (btn != null)
				{
					btn.Visibility = isRecording ? ViewStates.Visible : ViewStates.Invisible;
				}
			});


		}
	}
}
