/*
 * Plays a recorded video and overlays the location, speed and time that match the current playback
 * position. OnCreate reads the video path from the fragment arguments and, when the service and
 * its recorder are available, loads that video's location metadata. When the video is prepared,
 * playback starts, the first location is shown at once, and a background loop then refreshes the
 * overlay every 200 ms until OnPause cancels its token. A layout listener resizes the info panel
 * whenever the video view's size changes.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Model;
using SpeedcamApp.AndroidComponents;
using SpeedcamApp.Activities;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Threading;
using System.Diagnostics;
using Android.Content.PM;
using Utils;

namespace SpeedcamApp.Fragments
{
    public class VideoPreviewFragment : BaseFragment, View.IOnLayoutChangeListener
    {
        public const string FragmentTag = "VIDEO_VIEW_FRAGMENT";

        private MediaController _mediaController;
        private VideoView _videoView;
        private VideoMetadata _metadata;
        private TextView _txtInfo;
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Last measured size of the video view; OnLayoutChange compares against these so the info
        /// panel is resized only when the size actually changes.
        /// </summary>
        private string _videoPath;
        private int _width;
        private int _height;

        public VideoPreviewFragment() { }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without arguments the path stays null, and the metadata lookup and SetVideoPath
            // below receive that null.
            var args = Arguments;
            if (args != null)
            {
                _videoPath = args.GetString("VIDEOPATH");
            }

            // Created with the fragment instance. OnPause cancels it, which ends the metadata loop
            // started when the video is prepared; a cancelled one is replaced on the next prepare.
            _cancellationTokenSource = new CancellationTokenSource();

            _mediaController = new MediaController(Activity);

            // Metadata is loaded only when the service is ready and has a recorder; otherwise
            // _metadata stays null and the Prepared handler skips the overlay and the refresh loop
            // entirely.
            if (MainService.Ready)
            {
                if (MainService.Instance.BlackboxVideoRecorder != null)
                {
                    _metadata = MainService.Instance.BlackboxVideoRecorder.GetMetadata(_videoPath);
                }
            }

            if (Activity.ActionBar != null)
            {
                Activity.ActionBar.Hide();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Page_VideoPreview, null);

            _txtInfo = view.FindViewById<TextView>(Resource.Id.LocationInfo);

            _videoView = view.FindViewById<VideoView>(Resource.Id.VideoView);

            if (_videoView != null)
            {
                // Puts the video surface in the media overlay layer so it is drawn above other
                // surfaces in the window.
                _videoView.SetZOrderMediaOverlay(true);

                _mediaController.SetAnchorView(_videoView);
                _mediaController.SetMediaPlayer(_videoView);

                _videoView.SetMediaController(_mediaController);
                _videoView.AddOnLayoutChangeListener(this);

                // The overlay only starts once playback can begin, so CurrentPosition read by the
                // loop is meaningful from its first pass.
                _videoView.Prepared += (sender, e) =>
                {
                    _videoView.Start();

                    _mediaController.Show();

                    if (_metadata == null)
                        return;

                    if (!_metadata.Locations.Any())
                        return;

                    var metaLocation = _metadata.Locations.First();
                    ShowLocationInfo(metaLocation, metaLocation.Time);

                    // A token cancelled by an earlier OnPause would end a new loop at once, so it
                    // is swapped for a fresh source before starting another loop.
                    if (_cancellationTokenSource.IsCancellationRequested)
                    {
                        _cancellationTokenSource.Dispose();
                        _cancellationTokenSource = new CancellationTokenSource();
                    }

                    // This overload passes the token as the state object, which ProcessMetadata
                    // casts back; LongRunning gives the endless loop its own thread instead of
                    // holding a pool thread.
                    Task.Factory.StartNew(ProcessMetadata, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning);
                };

                _videoView.Completion += (sender, e) =>
                {
                    // Seeking to the end after completion keeps the last frame on screen.
                    _videoView.SeekTo(_videoView.Duration);
                };

                _videoView.SetVideoPath(_videoPath);
            }

            return view;
        }

        /// <summary>
        /// Each pass takes the first location as base time and walks forward, keeping the last
        /// location whose offset from the base is not past the playback position. Example:
        /// locations at base, base+1000 ms and base+2000 ms with position 1500 ms keep the
        /// base+1000 entry and show time base+1.5 s. The loop watches the token it was started
        /// with, not the field.
        /// </summary>
        void ProcessMetadata(object state)
        {
            var token = (CancellationToken)state;

            while (true)
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                if (_videoView != null)
                {
                    var metaLocationEnumerator = _metadata.Locations.GetEnumerator();

                    metaLocationEnumerator.Reset();
                    metaLocationEnumerator.MoveNext();

                    var metaLocation = metaLocationEnumerator.Current;

                    var currentPosition = _videoView.CurrentPosition;
                    var baseTime = metaLocation.Time;

                    while (metaLocationEnumerator.MoveNext())
                    {
                        // Null entries are skipped so the previous valid location stays selected.
                        if (metaLocationEnumerator.Current == null)
                            continue;

                        var diffMs = (metaLocationEnumerator.Current.Time - baseTime).TotalMilliseconds;
                        if (diffMs > currentPosition)
                            break;

                        metaLocation = metaLocationEnumerator.Current;
                    }

                    ShowLocationInfo(metaLocation, baseTime.AddMilliseconds(currentPosition));
                }

                // The event is never set, so WaitOne always runs to its 200 ms timeout and simply
                // paces the loop.
                using (var evtWaitHandle = new ManualResetEvent(false))
                {
                    evtWaitHandle.WaitOne(TimeSpan.FromMilliseconds(200));
                }
            }
        }

        /// <summary>
        /// Formats the overlay as time, coordinates and speed. Speed is added only when the host is
        /// a MainActivity, converted with MsToKmH or MsToMpH by the user's unit system; a missing
        /// or invalid location shows the not-available text instead of coordinates.
        /// </summary>
        protected void ShowLocationInfo(VideoLocation metaLocation, DateTimeOffset locTime)
        {
            var timeStr = locTime.ToString("yyyyMMdd HH:mm:ss.fff");
            var velocityStr = String.Empty;
            var locationStr = String.Empty;

            if (metaLocation.Location != null)
            {
                if (metaLocation.Location.IsValid())
                {
                    locationStr = $"{GeoUtils.FormatLatitude(metaLocation.Location.Lat)} {GeoUtils.FormatLongitude(metaLocation.Location.Lon)}";

                    var baseActivity = Activity as MainActivity;
                    if (baseActivity != null)
                    {
                        if (baseActivity.UserSettingsManager.UnitSystem == UnitSystem.Metric)
                        {
                            velocityStr = UnitConversionUtils.MsToKmH(metaLocation.Location.Speed, false).ToString("0");
                            velocityStr = velocityStr + Resources.GetString(Resource.String.kmh);
                        }
                        else
                        {
                            velocityStr = UnitConversionUtils.MsToMpH(metaLocation.Location.Speed, false).ToString("0");
                            velocityStr = velocityStr + Resources.GetString(Resource.String.mph);
                        }
                    }

                    // Posted to the UI thread because this method is also called from the
                    // background metadata loop.
                    Activity.RunOnUiThread(() =>
                    {
                        _txtInfo.Text = $"{timeStr}" + " " + $"{locationStr}" + " " + $"{velocityStr}";
                    });

                    return;
                }
            }

            Activity.RunOnUiThread(() =>
            {
                _txtInfo.Text = $"{timeStr}" + " " + Resources.GetString(Resource.String.general_location_notavailable) + " " + $"{velocityStr}";
            });
        }

        public override void OnPause()
        {
            // Stops the refresh loop; the next Prepared event creates a new token source.
            _cancellationTokenSource.Cancel();

            base.OnPause();
        }

        /// <summary>
        /// A taller-than-wide view gets half its width for the info panel, a wider one a third:
        /// 1080x1920 gives 540, 1920x1080 gives 640.
        /// </summary>
        public void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
        {
            var width = right - left;
            var height = bottom - top;

            if (_width != width || _height != height)
            {
                _width = width;
                _height = height;

                using (var txtInfo = View.FindViewById(Resource.Id.LocationInfoLayout))
                {
                    if (_height > _width)
                    {
                        txtInfo.LayoutParameters.Width = _width / 2;
                    }
                    else
                    {
                        txtInfo.LayoutParameters.Width = _width / 3;
                    }
                }
            }
        }
    }
}
