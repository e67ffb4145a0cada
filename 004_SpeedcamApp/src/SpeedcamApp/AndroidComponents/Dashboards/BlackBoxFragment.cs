/*
 * Drives the dashcam dashboard: a camera preview surface, a nested speedometer, buttons for
 * record, snapshot, save and report, and a status line for camera errors. All camera work goes
 * through MainService.Instance.BlackboxVideoRecorder, with calls guarded by MainService.Ready and
 * a non-null recorder. OnCreateView builds the views once and sizes the buttons from the screen.
 * SetViews, which runs on resume, binds handlers according to IsPremiumUser and copies the
 * recorder's state into the views. The activity's status event is subscribed only between OnResume
 * and OnPause, and the preview surface is handed to the recorder in SurfaceCreated and withdrawn
 * in SurfaceDestroyed.
 */
using System;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidServices;
using SpeedcamApp.Activities;
using SpeedcamApp.AndroidComponents.Common;
using SpeedcamApp.AndroidComponents.Teaser;

namespace SpeedcamApp.AndroidComponents.Dashboards
{
    public class BlackBoxFragment : DashboardFragment, ISurfaceHolderCallback
    {
        public BlackBoxFragment() : base()
        {
            // The last constructed fragment becomes Instance, which CustomPagerAdapter reuses
            // instead of creating another.
            instance = this;
        }

        public override DashboardEnum GetDashboardType()
        {
            return DashboardEnum.Dashcam;
        }

        /// <summary>
        /// Tag of the nested speedometer, searched on FragmentManager first and on
        /// ChildFragmentManager as a fallback in the resume and pause hooks.
        /// </summary>
        private const string speedometerTag = "blackBoxSpeedometer";

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.BlackBoxDashboard, null, false);

            var speedometerTransaction = FragmentManager.BeginTransaction();
            // A speedometer left from an earlier view creation is removed in the same transaction,
            // so only one tagged speedometer exists after the commit.
            var oldSpeedometer = FragmentManager.FindFragmentByTag(speedometerTag);
            if (oldSpeedometer != null)
            {
                speedometerTransaction.Remove(oldSpeedometer);
            }
            speedometerTransaction.Add(Resource.Id.speedometerFrame, new SpeedometerFragment(), speedometerTag).Commit();

            {
                var surface = view.FindViewById<SurfaceView>(Resource.Id.previewSurfaceView);
                // Registering this fragment as the holder callback is what routes the preview
                // surface to the recorder through SurfaceCreated and SurfaceDestroyed.
                if (surface?.Holder != null)
                {
                    surface.Holder.AddCallback(this);
                }
                else
                {
                    using (var textView = View.FindViewById<TextView>(Resource.Id.videoStatusTextView))
                    {
                        textView.Text = GetString(Resource.String.CouldNotStartCamera);
                        textView.Visibility = ViewStates.Visible;
                    }
                }
            }

            using (var imageReport = view.FindViewById<ImageView>(Resource.Id.imageReport))
            {
                imageReport.Click += ImageReport_Click;
            }

            var point = new Rect();
            Activity.WindowManager.DefaultDisplay.GetRectSize(point);
            // Buttons get one eighth of the shorter screen edge, raised to at least 60
            // density-independent pixels; on a 1080x1920 screen at density 3 that is 1080/8 = 135
            // against a minimum of 180, so 180 px is used.
            int size = Math.Min(point.Width(), point.Height()) / 8;

            var metrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            int minSize = (int)(metrics.Density * 60);

            size = Math.Max(size, minSize);

            using (var videoRecordingImageView = view.FindViewById(Resource.Id.videoRecordingImageView))
            {
                var imageParams = videoRecordingImageView.LayoutParameters;
                imageParams.Width = size;
                imageParams.Height = size;
            }

            using (var takeSnapshotImageView = view.FindViewById(Resource.Id.takeSnapshotImageView))
            {
                var imageParams = takeSnapshotImageView.LayoutParameters;
                imageParams.Width = size;
                imageParams.Height = size;
            }

            using (var imageReportView = view.FindViewById(Resource.Id.imageReport))
            {
                var imageParams = imageReportView.LayoutParameters;
                imageParams.Width = size;
                imageParams.Height = size;
            }

            using (var imageRectBack = view.FindViewById(Resource.Id.imageRectBack))
            {
                var imageParams = imageRectBack.LayoutParameters;
                imageParams.Width = size;
                imageParams.Height = size;
            }
            using (var viewJiggle = view.FindViewById(Resource.Id.viewJiggle))
            using (var textView = view.FindViewById<TextView>(Resource.Id.textViewJiggle))
            {
                // The jiggle panel is three buttons square, with text half a button high and
                // bottom padding of a fifth; at size 180 that gives 540 px, 90 px text and 36 px
                // padding.
                var viewParams = viewJiggle.LayoutParameters;
                viewParams.Width = size * 3;
                viewParams.Height = size * 3;
                textView.SetTextSize(ComplexUnitType.Px, size * 0.5f);
                textView.SetPadding(0, 0, 0, (int)(size * 0.2f));
            }

            return view;
        }

        public override void OnResume()
        {
            SetViews();

            ((MainActivity) Activity).OnBlackboxStatusChange += MainActivity_OnBlackboxStatusChange;
            base.OnResume();
        }

        public override void OnPause()
        {
            ((MainActivity) Activity).OnBlackboxStatusChange -= MainActivity_OnBlackboxStatusChange;
            base.OnPause();
        }

        private void MainActivity_OnBlackboxStatusChange(BlackboxMessage message)
        {
            // A fragment whose view is gone ignores the event.
            if (View == null)
                return;

            if ((!MainService.Ready) || (MainService.Instance.BlackboxVideoRecorder == null))
                return;

            // The recording and error flags are read before posting, so the posted block shows the
            // state as it was when the event fired; View.Post runs the view changes on the UI
            // thread.
            var recording = MainService.Instance.BlackboxVideoRecorder.IsRecording;

            var error = MainService.Instance.BlackboxVideoRecorder.CameraError;

            View.Post(() =>
            {
                var recImageView = View.FindViewById<ImageView>(Resource.Id.videoRecordingImageView);
                if (recImageView != null)
                {
                    // buttonOnA marks recording and buttonOffC stopped. The save button,
                    // imageRectBack, is visible only while recording, which matches
                    // ImageRectBack_Click saving only during a recording.
                    recImageView.SetImageResource(recording ? Resource.Drawable.buttonOnA : Resource.Drawable.buttonOffC);
                }

                var imageRectBack = View.FindViewById<ImageView>(Resource.Id.imageRectBack);
                if (imageRectBack != null)
                {
                    imageRectBack.Visibility = recording ? ViewStates.Visible : ViewStates.Invisible;
                }

                var textView = View.FindViewById<TextView>(Resource.Id.videoStatusTextView);
                if (textView != null)
                {
                    if (error)
                    {
                        textView.Text = GetString(Resource.String.CouldNotStartCamera);
                        textView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        textView.Visibility = ViewStates.Gone;
                    }
                }
            });
        }

        /// <summary>
        /// Each call re-registers the click handlers once; it runs from OnResume and from
        /// OnResumeDasboard.
        /// </summary>
        private void SetViews()
        {
            // Premium users get the jiggle overlay hidden and live record and save controls. For
            // other users, taps on the overlay and on the record button open the premium teaser
            // instead.
            if (((MainActivity) Activity).IsPremiumUser)
            {
                using (var view = View.FindViewById(Resource.Id.viewJiggle))
                {
                    view.Visibility = ViewStates.Gone;
                }

                // When the service or recorder is not ready, the premium controls keep their
                // layout defaults and get no handlers until the next SetViews call.
                if (MainService.Ready)
                {
                    if (MainService.Instance.BlackboxVideoRecorder != null)
                    {
                        using (var imageRectBack = View.FindViewById<ImageView>(Resource.Id.imageRectBack))
                        {
                            imageRectBack.Visibility = MainService.Instance.BlackboxVideoRecorder.IsRecording ? ViewStates.Visible : ViewStates.Invisible;
                            imageRectBack.Click -= ImageRectBack_Click;
                            imageRectBack.Click += ImageRectBack_Click;
                        }

                        using (var imageView = View.FindViewById<ImageView>(Resource.Id.videoRecordingImageView))
                        {
                            imageView.SetImageResource(MainService.Instance.BlackboxVideoRecorder.IsRecording ? Resource.Drawable.buttonOnA : Resource.Drawable.buttonOffC);
                            imageView.Click -= VideoRecordingImageViewOnClick;
                            imageView.Click += VideoRecordingImageViewOnClick;
                        }
                    }
                }
            }
            else
            {
                using (var viewTop = View.FindViewById(Resource.Id.viewJiggle))
                using (var viewBottom = View.FindViewById(Resource.Id.videoRecordingImageView))
                {
                    viewTop.Click -= FreemiumTop_Click;
                    viewTop.Click += FreemiumTop_Click;
                    viewBottom.Click -= FreemiumBottom_Click;
                    viewBottom.Click += FreemiumBottom_Click;
                }
            }

            using (var takeSnapshotImageView = View.FindViewById<ImageView>(Resource.Id.takeSnapshotImageView))
            {
                takeSnapshotImageView.Click -= TakeSnapshotImageViewOnClick;
                takeSnapshotImageView.Click += TakeSnapshotImageViewOnClick;
            }

            // A camera error shows the message and returns early; every other path, including a
            // service that is not ready or a missing recorder, hides the status text.
            using (var textView = View.FindViewById<TextView>(Resource.Id.videoStatusTextView))
            {
                if (MainService.Ready)
                {
                    if (MainService.Instance.BlackboxVideoRecorder != null)
                    {
                        if (MainService.Instance.BlackboxVideoRecorder.CameraError)
                        {
                            textView.Text = GetString(Resource.String.CouldNotStartCamera);
                            textView.Visibility = ViewStates.Visible;
                            return;
                        }
                    }
                }
                textView.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Both freemium handlers do the same thing: they open the Blackbox teaser and log a locked
        /// Dashcam click. Because of the null-conditional casts, nothing happens when Activity is
        /// not a MainActivity.
        /// </summary>
        private void FreemiumTop_Click(object sender, EventArgs e)
        {
            (Activity as MainActivity)?.ShowPremiumFragment(TeaserScreenEnum.Blackbox);
            (Activity as MainActivity)?.EventTrackingService.LockedFeatureClicked(Model.AppScreen.DashboardBlackbox, Model.EventTracking.PremiumFeature.Dashcam);
        }

        private void FreemiumBottom_Click(object sender, EventArgs e)
        {
            (Activity as MainActivity)?.ShowPremiumFragment(TeaserScreenEnum.Blackbox);
            (Activity as MainActivity)?.EventTrackingService.LockedFeatureClicked(Model.AppScreen.DashboardBlackbox, Model.EventTracking.PremiumFeature.Dashcam);
        }

        /// <summary>
        /// Snapshot taps are dropped while the service or recorder is unavailable.
        /// </summary>
        private void TakeSnapshotImageViewOnClick(object sender, EventArgs eventArgs)
        {
            if ((!MainService.Ready) || (MainService.Instance.BlackboxVideoRecorder == null))
                return;

            MainService.Instance.BlackboxVideoRecorder.TakeSnapshot();
        }

        /// <summary>
        /// Recording toggles on the recorder's current state. This handler does not change the
        /// button image; MainActivity_OnBlackboxStatusChange and SetViews do that.
        /// </summary>
        private void VideoRecordingImageViewOnClick(object sender, EventArgs eventArgs)
        {
            if ((!MainService.Ready) || (MainService.Instance.BlackboxVideoRecorder == null))
                return;

            if (MainService.Instance.BlackboxVideoRecorder.IsRecording)
            {
                MainService.Instance.BlackboxVideoRecorder.StopRecording(true);
            }
            else
            {
                MainService.Instance.BlackboxVideoRecorder.StartRecording();
            }
        }

        /// <summary>
        /// Save is requested only while recording; taps at other times do nothing.
        /// </summary>
        private void ImageRectBack_Click(object sender, EventArgs eventArgs)
        {
            if ((!MainService.Ready) || (MainService.Instance.BlackboxVideoRecorder == null))
                return;

            if (MainService.Instance.BlackboxVideoRecorder.IsRecording)
            {
                MainService.Instance.BlackboxVideoRecorder.Save();
            }
        }

        private void ImageReport_Click(object sender, EventArgs eventArgs)
        {
            ShowReportDialog();
        }

        /// <summary>
        /// The orientation update task is started but not awaited. The jiggle text is reset later
        /// through View.Post, only when a view exists.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            if (MainService.Ready)
            {
                if (MainService.Instance.BlackboxVideoRecorder != null)
                {
                    var task = MainService.Instance.BlackboxVideoRecorder.UpdatePreviewOrientation();
                }
            }

            if (View != null)
            {
                View.Post(() =>
                {
                    using (var textView = View.FindViewById<TextView>(Resource.Id.textViewJiggle))
                    {
                        textView.Text = Resources.GetString(Resource.String.Jiggle1);
                    }
                });
            }
        }

        /// <summary>
        /// Size and format changes need no action; the recorder receives the holder only on
        /// creation.
        /// </summary>
        public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height)
        {
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            if (MainService.Ready)
            {
                if (MainService.Instance.BlackboxVideoRecorder != null)
                {
                    // Once the recorder has the surface, the continuation pauses the preview again
                    // if Paused is set, so a surface created while the dashboard is hidden does
                    // not leave the preview running.
                    var task = MainService.Instance.BlackboxVideoRecorder.SetPreviewSurfaceHolder(holder)
                                               .ContinueWith((t) =>
                                               {
                                                   if (Paused)
                                                   {
                                                       var task1 = MainService.Instance.BlackboxVideoRecorder.PausePreview();
                                                   }
                                               });
                }
            }
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            if (MainService.Ready)
            {
                if (MainService.Instance.BlackboxVideoRecorder != null)
                {
                    // Passing null detaches the recorder from a surface that is being destroyed.
                    var task = MainService.Instance.BlackboxVideoRecorder.SetPreviewSurfaceHolder(null);
                }
            }
        }

        /// <summary>
        /// The preview is resumed only when no recording is running; during a recording the preview
        /// is left as it is. SetViews then refreshes handlers and state, and the speedometer
        /// resumes its updates.
        /// </summary>
        protected override void OnResumeDasboard()
        {
            base.OnResumeDasboard();

            if (MainService.Ready)
            {
                if (MainService.Instance.BlackboxVideoRecorder != null)
                {
                    if (!MainService.Instance.BlackboxVideoRecorder.IsRecording)
                    {
                        var task = MainService.Instance.BlackboxVideoRecorder.ResumePreview();
                    }
                }
            }

            SetViews();

            var speedometerFragment = FragmentManager.FindFragmentByTag(speedometerTag);
            // OnCreateView added the speedometer through FragmentManager. ChildFragmentManager,
            // which exists from API 17 (JellyBeanMr1), is searched only when that lookup fails.
            if (speedometerFragment == null)
            {
                if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.JellyBeanMr1)
                {
                    speedometerFragment = ChildFragmentManager.FindFragmentByTag(speedometerTag);
                }
            }
            if (speedometerFragment != null)
            {
                ((SpeedometerFragment) speedometerFragment).ResumeUpdate();
            }
        }

        /// <summary>
        /// Pauses the preview whether or not a recording is running, then pauses the speedometer;
        /// the base hook runs last, the reverse of the resume order.
        /// </summary>
        protected override void OnPauseDasboard()
        {
            if (MainService.Ready)
            {
                if (MainService.Instance.BlackboxVideoRecorder != null)
                {
                    MainService.Instance.BlackboxVideoRecorder.PausePreview();
                }
            }

            var speedometerFragment = FragmentManager.FindFragmentByTag(speedometerTag);
            if (speedometerFragment == null)
            {
                if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.JellyBeanMr1)
                {
                    speedometerFragment = ChildFragmentManager.FindFragmentByTag(speedometerTag);
                }
            }
            if (speedometerFragment != null)
            {
                ((SpeedometerFragment) speedometerFragment).PauseUpdate();
            }

            base.OnPauseDasboard();
        }

        /// <summary>
        /// Static reference to the last constructed fragment. Nothing here clears it, so it can
        /// outlive the fragment's view.
        /// </summary>
        private static BlackBoxFragment instance;

        public static BlackBoxFragment Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
