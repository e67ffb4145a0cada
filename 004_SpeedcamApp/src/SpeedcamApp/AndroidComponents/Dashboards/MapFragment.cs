/*
 * Shows a Google map dashboard that follows the device's GPS position with an arrow marker and an
 * animated camera. GPS fixes arrive through MainActivity's OnGpsLocationChanged in
 * GetPositionInfo. That method derives a bearing, sets the marker's interpolation target through
 * SetMarkerPosition and, while the camera is attached, queues a camera move through
 * MoveCameraToPosition. Two background loops are started in OnResume and cancelled in OnPause:
 * MarkerLoop steps the marker toward its target every 30 ms under _locker, and CameraLoop hands
 * the visible bounds captured in OnMapCameraChange to _blackBoxObserver. Camera animations pass
 * this fragment as their callback, so OnFinish chains straight into the next queued position. User
 * gestures detach the camera, and a delayed handler post reattaches it after MaxZoomTime when a
 * drive is detected.
 */
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidServices;
using Contracts;
using Model;
using SpeedcamApp.Activities;
using SpeedcamApp.AndroidComponents.CyradexServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Utils;

namespace SpeedcamApp.AndroidComponents.Dashboards {
    /// <summary>
    /// Acts as the ICancelableCallback for every AnimateCamera call that passes this, and as the
    /// IOnMapReadyCallback for GetMapAsync in WaitForFirstLayout. The constructor stores the most
    /// recently created instance in a static field.
    /// </summary>
    public class MapFragment : DashboardFragment, GoogleMap.ICancelableCallback, IOnMapReadyCallback {
        /// <summary>
        /// Delay before ResumeFollowingGps runs. It is started when the camera detaches, restarted
        /// on each touch release while detached, and started when a drive is detected.
        /// </summary>
        private const int MaxZoomTime = 10 * 1000; // 10 seconds
        private const string SpeedometerFragmentTag = "mapSpeedometer";
        /// <summary>
        /// Clamp range in milliseconds for both the camera animation duration and the marker
        /// interpolation span. Fixes 5 s apart animate over 2000 ms, and fixes 40 ms apart still
        /// animate over 100 ms.
        /// </summary>
        private const double MinAnimationDuration = 100;
        private const double MaxAnimationDuration = 2000;

        /// <summary>
        /// Guards the marker interpolation state (_fromLocation, _toLocation, times and bearings),
        /// which SetMarkerPosition writes on the caller's thread and MarkerLoop reads on a pool
        /// thread.
        /// </summary>
        private readonly object _locker = new object();
        /// <summary>
        /// Guards _cameraPosition, _cameraBearing, _duration and _mapIsMoving. It is also held
        /// around the zoom animations so they do not interleave with MoveToCurrentLocation.
        /// </summary>
        private readonly object _cancelableCallbackmoveToLocationLocker = new object();

        private GoogleMap _map;
        /// <summary>
        /// One interpolation segment: the marker travels from _fromLocation at _fromTime to
        /// _toLocation at _toTime. _fromBearing may be shifted by ±360 so the turn takes the
        /// shorter way.
        /// </summary>
        private LatLng _fromLocation;
        private LatLng _toLocation;

        private short _fromBearing;
        private short _toBearing;
        private DateTime _fromTime;
        private DateTime _toTime;

        /// <summary>
        /// -1 until a bearing is known. OnMapReady replaces it when the last location carries a
        /// bearing, and GetPositionInfo resets it on every valid fix.
        /// </summary>
        private short _bearing = -1;
        /// <summary>
        /// AdjustZoom uses _maxZoom as the lower bound (9.5) and _minZoom as the upper bound (18).
        /// OnMapReady narrows both to the levels the map supports.
        /// </summary>
        private float _maxZoom = 9.5f;
        private float _minZoom = 18;
        private float _zoom;
        private float _speed;
        /// <summary>
        /// In 2D the camera keeps the builder's default bearing and tilt. In 3D it is tilted 50
        /// degrees and rotated to the travel bearing.
        /// </summary>
        private bool _use2d = true;
        /// <summary>
        /// True while the user has moved the camera away from the marker. GPS fixes then update the
        /// marker but not the camera.
        /// </summary>
        private bool _cameraDetached;

        /// <summary>
        /// Pending camera target. MoveToCurrentLocation disposes and nulls it when it starts an
        /// animation, so a non-null value means a move is still waiting.
        /// </summary>
        private LatLng _cameraPosition;
        private short _cameraBearing;
        private double _duration;
        /// <summary>
        /// True from the start of an animation in MoveToCurrentLocation until OnCancel runs or a
        /// move is skipped. While it is set, MoveCameraToPosition only stores the target and leaves
        /// the animation to OnFinish.
        /// </summary>
        private bool _mapIsMoving;
        /// <summary>
        /// Time of the previous MoveCameraToPosition call. The gap since then becomes the next
        /// animation duration.
        /// </summary>
        private DateTime _durationStartTime;
        private DateTime _lastCameraAnimationTime;
        private LatLng _currentPosition;
        /// <summary>
        /// Visible bounds, limited to one degree per side, and the time they were taken. CameraLoop
        /// forwards them once they are more than 1 s old and then clears the timestamp.
        /// </summary>
        private LatLngBounds _mapBounds;
        private DateTimeOffset? _lastBoundsCheckTime = null;
        /// <summary>
        /// Start of the current tap window. Together with mapTouchConsecutiveCount it detects five
        /// quick taps, which toggle the map decorators.
        /// </summary>
        private DateTime _lastMapTouchTime = DateTime.Now;
        private Marker _currentMarker;
        private Handler _mainHandler;
        /// <summary>
        /// Holds the result of PostDelayed, so it is true while a ResumeFollowingGps post is
        /// believed pending.
        /// </summary>
        private bool _followGpsMoveTimerInitiated;
        private int mapTouchConsecutiveCount;

        /// <summary>
        /// Filled only by the five-tap gesture. While the list is non-empty the marker is dimmed
        /// and traffic is off.
        /// </summary>
        readonly List<SpeedcamApp.Fragments.MapBaseController> _mapDecorators = new List<SpeedcamApp.Fragments.MapBaseController>();

        MapTouchableFragment _mapFragment;
        A.MapMarkerController _blackBoxObserver;
        CancellationTokenSource _mapMarkerCancellation;
        CancellationTokenSource _mapCameraCancellation;

        /// <summary>
        /// _isTouched is set while a finger is on the map and blocks camera moves. _touchReleased
        /// is set on lift so that the next camera change event evaluates the gesture.
        /// </summary>
        bool _isTouched;
        bool _touchReleased;
        static MapFragment _instance;
        public MapFragment() {
            _instance = this;
        }

        public static MapFragment Instance =>_instance;

        public override DashboardEnum GetDashboardType() {
            return DashboardEnum.Map;
        }

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            _blackBoxObserver = new A.MapMarkerController();
        }

        /// <summary>
        /// Inflates the layout, adds the speedometer child under a tag that OnResumeDasboard and
        /// OnPauseDasboard look up, creates the main-thread handler used for the reattach timer,
        /// and sizes the five round buttons.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            var view = inflater.Inflate(Resource.Layout.FragmentMap, container, false);
            if (view is ViewGroup gp) {
                gp.RequestTransparentRegion(view);
            }
            var speedometerFragment = new SpeedometerFragment();
            var transaction = this.FragmentManager.BeginTransaction();
            transaction.Add(Resource.Id.speedometer, speedometerFragment, SpeedometerFragmentTag);
            transaction.Commit();

            _mainHandler = new Handler(inflater.Context.MainLooper);
            RetainInstance = true;

            // The button side is one eighth of the shorter screen side, but at least 60 dp. For
            // example, 1080x1920 at density 3 gives 1080/8 = 135 against a 180 px minimum, so 180
            // px is used.
            var displaySize = new Android.Graphics.Rect();
            Activity.WindowManager.DefaultDisplay.GetRectSize(displaySize);
            int curheight = Math.Min(displaySize.Width(), displaySize.Height());
            int maxheight = curheight / 8;
            DisplayMetrics dMetrics = new DisplayMetrics();
            Activity.WindowManager.DefaultDisplay.GetMetrics(dMetrics);
            int minheight= (int) (dMetrics.Density * 60);// 60 DP is minimum allowed button
            maxheight = Math.Max(maxheight, minheight);

            {
                // The width and height are changed on the existing LayoutParameters object before
                // the view is attached, so the first layout pass uses them.
                using(var icon = view.FindViewById(Resource.Id.btnMapZoomIn)) {
                    var layoutParams = icon.LayoutParameters;
                    layoutParams.Width = maxheight;
                    layoutParams.Height = maxheight;
                }
            }
            {
                using(var icon = view.FindViewById(Resource.Id.btnMapZoomOut)) {
                    var layoutParams = icon.LayoutParameters;
                    layoutParams.Width = maxheight;
                    layoutParams.Height = maxheight;
                }
            }
            {
                using(var icon = view.FindViewById(Resource.Id.btnToggleOnRoad)) {
                    var layoutParams = icon.LayoutParameters;
                    layoutParams.Width = maxheight;
                    layoutParams.Height = maxheight;
                }
            }
            {
                using(var icon = view.FindViewById(Resource.Id.imgReport)) {
                    var layoutParams = icon.LayoutParameters;
                    layoutParams.Width = maxheight;
                    layoutParams.Height = maxheight;
                }
            }
            {
                using(var icon = view.FindViewById(Resource.Id.imgRec)) {
                    var layoutParams = icon.LayoutParameters;
                    layoutParams.Width = maxheight;
                    layoutParams.Height = maxheight;
                }
            }

            return view;
        }

        public override void OnConfigurationChanged(Configuration newConfig) {
            base.OnConfigurationChanged(newConfig);
            UpdateButtonsPosition(newConfig.Orientation);
        }

        //Landscape - Portrait buttons management
        void UpdateButtonsPosition(Android.Content.Res.Orientation orientation) {
            // Also called from OnResume, when the view may not exist.
            if (View is null)
                return;
            using(var btnMapZoomOut = View.FindViewById(Resource.Id.btnMapZoomOut))
            using(var imgToggleOnRoad = View.FindViewById<ImageView>(Resource.Id.btnToggleOnRoad)) {
                var zoomOutParams = btnMapZoomOut.LayoutParameters as RelativeLayout.LayoutParams;
                var btnToggleOnRoadParams = imgToggleOnRoad.LayoutParameters as RelativeLayout.LayoutParams;
                if (orientation == Android.Content.Res.Orientation.Landscape) {
                    zoomOutParams.BottomMargin = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 30, Resources.DisplayMetrics));
                    zoomOutParams.AddRule(LayoutRules.Above, 0);
                    zoomOutParams.AddRule(LayoutRules.AlignParentBottom, 1);
                    btnToggleOnRoadParams.AddRule(LayoutRules.AlignParentRight, 0);
                    btnToggleOnRoadParams.AddRule(LayoutRules.LeftOf, Resource.Id.btnMapZoomOut);
                } else {
                    zoomOutParams.BottomMargin = Convert.ToInt32(TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, Resources.DisplayMetrics));
                    zoomOutParams.AddRule(LayoutRules.Above, Resource.Id.btnToggleOnRoad);
                    zoomOutParams.AddRule(LayoutRules.AlignParentBottom, 0);
                    btnToggleOnRoadParams.AddRule(LayoutRules.AlignParentRight, 1);
                    btnToggleOnRoadParams.AddRule(LayoutRules.LeftOf, 0);
                }
            }   
        }

        /// <summary>
        /// The cancellation sources must be created before the loops start, because both loops read
        /// the token from the fields on every iteration. ResumeFollowingGps runs at once, so an
        /// ongoing drive reattaches the camera.
        /// </summary>
        public override void OnResume() {
            base.OnResume();
            UpdateButtonsPosition(Resources.Configuration.Orientation);
            SetListeners();
            var mainActivity = (Activity as MainActivity);
            if (mainActivity is not null) {
                mainActivity.OnBlackboxStatusChange += OnBlackBoxChange;
                mainActivity.OnGpsLocationChanged += GetPositionInfo;
                mainActivity.OnDriveDetected += MapFragment_OnDriveDetected;
            }
            // Fresh sources are needed because OnPause cancelled the previous ones, and a
            // cancelled token would end a new loop immediately.
            _mapCameraCancellation = new CancellationTokenSource();
            _mapMarkerCancellation = new CancellationTokenSource();
            StartMapUpdates();
            StartMapMarkerUpdates();
            ResumeFollowingGps();
        }

        /// <summary>
        /// Undoes OnResume: switches decorators off, removes the marker so that SetMarkerPosition
        /// creates a new one later, detaches from _blackBoxObserver, stops both loops at their next
        /// wait and unsubscribes from activity events.
        /// </summary>
        public override void OnPause() {
            if (haveMapDecorator) {
                EnableMapDecorators(false);
            }
            if (_currentMarker is not null) {
                _currentMarker.Remove();
                _currentMarker.Dispose();
                _currentMarker = null;
            }
            if (_blackBoxObserver is not null) {
                _blackBoxObserver.ClusterClicked -= BlackBoxSquareReceived;
                _blackBoxObserver.Release();
            }

            if (_mapCameraCancellation is not null)
                _mapCameraCancellation.Cancel();

            if (_mapMarkerCancellation is not null)
                _mapMarkerCancellation.Cancel();
            var mainActivity = (Activity as MainActivity);

            if (mainActivity is not null) {
                mainActivity.OnBlackboxStatusChange -= OnBlackBoxChange;
                mainActivity.OnGpsLocationChanged -= GetPositionInfo;
                mainActivity.OnDriveDetected -= MapFragment_OnDriveDetected;
            }
            // Drops a pending reattach so it cannot fire while the fragment is paused.
            _mainHandler.RemoveCallbacks(ResumeFollowingGps);
            _followGpsMoveTimerInitiated = false;
            base.OnPause();
        }

        public override void OnStop() {
            // With _map null, MoveToCurrentLocation and SetMarkerPosition do nothing, and
            // WaitForFirstLayout requests the map again.
            _map = null;
            base.OnStop();
        }

        private void SetListeners() {
            // The recording indicator is shown only when the service is ready and a recorder
            // exists.
            if (MainService.Ready) {
                if (MainService.Instance.BlackboxVideoRecorder is not null) {
                    using(var imgRec = View.FindViewById<ImageView>(Resource.Id.imgRec)) {
                        imgRec.Visibility = MainService.Instance.BlackboxVideoRecorder.IsRecording ? ViewStates.Visible : ViewStates.Invisible;
                        imgRec.Click += OnBlackboxClick;
                    }
                }
            }
            using(var imgReport = View.FindViewById<ImageView>(Resource.Id.imgReport))
                imgReport.Click += OnBtnReportRoadObjectsClick;
            using(var btnMapZoomIn = View.FindViewById(Resource.Id.btnMapZoomIn))
                btnMapZoomIn.Click += OnReducirZoom;
            using(var btnMapZoomOut = View.FindViewById(Resource.Id.btnMapZoomOut))
                btnMapZoomOut.Click += OnAumentarZoom;
            using(var btnToggleOnRoad = View.FindViewById<ImageView>(Resource.Id.btnToggleOnRoad))
                btnToggleOnRoad.Click += BtnToggleOnRoad_Click;
            UpdateAutoFollowUi();
            // Posting defers the map fragment lookup until the view's message queue runs, after
            // the layout exists.
            View.Post(WaitForFirstLayout);
        }

        /// <summary>
        /// Setting _duration to 1 ms makes the next camera move an immediate jump. Clearing
        /// _fromLocation makes MarkerLoop snap the marker to its target instead of sliding from a
        /// stale position.
        /// </summary>
        protected override void OnResumeDasboard() {
            base.OnResumeDasboard();
            _duration = 1;
            if (_fromLocation is not null)
                _fromLocation.Dispose();
            _fromLocation = null;
            MoveToCurrentLocation();
            if (this.FragmentManager is null) return;

            // The speedometer is looked up by tag in FragmentManager first and then, on API 17 and
            // later, in ChildFragmentManager.
            var fragment = FragmentManager.FindFragmentByTag(SpeedometerFragmentTag);
            if (fragment is null) {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 17) {
                    // fall back to the child fragment manager
                    fragment = ChildFragmentManager.FindFragmentByTag(SpeedometerFragmentTag);
                }
            }
            if (fragment is not null) {
                ((SpeedometerFragment) fragment).ResumeUpdate();
            }
        }
        protected override void OnPauseDasboard() {
            // Touch flags are cleared so a gesture interrupted by the pause does not block camera
            // moves later.
            _isTouched = false;
            _touchReleased = false;
            
            var fragment = FragmentManager.FindFragmentByTag(SpeedometerFragmentTag);
            if (fragment is null) {
                if ((int)Android.OS.Build.VERSION.SdkInt >= 17) {
                    // fall back to the child fragment manager
                    fragment = ChildFragmentManager.FindFragmentByTag(SpeedometerFragmentTag);
                }
            }
            if (fragment is not null) {
                ((SpeedometerFragment)fragment).PauseUpdate();
            }

            base.OnPauseDasboard();
        }

        /// <summary>
        /// Clearing the touch flags lets the next GPS fix move the camera again.
        /// </summary>
        internal override void FollowGpsBtnClicked() {
            base.FollowGpsBtnClicked();
            _isTouched = false;
            _touchReleased = false;
        }

        /// <summary>
        /// Detaches the camera, which starts the reattach timer, and animates it to fit the clicked
        /// square with 100 px padding.
        /// </summary>
        private void BlackBoxSquareReceived(GeoSquare square) {
            SetCameraDetached(true);
            using(var latLngFrom = new LatLng(GeoUtils.FromCyradexCoordinate(square.LatitudeFrom), GeoUtils.FromCyradexCoordinate(square.LongitudeFrom)))
            using(var latLngTo = new LatLng(GeoUtils.FromCyradexCoordinate(square.LatitudeTo), GeoUtils.FromCyradexCoordinate(square.LongitudeTo)))
            using(var mapBounds = new LatLngBounds(latLngFrom, latLngTo)) {
                CameraUpdate cu = CameraUpdateFactory.NewLatLngBounds(mapBounds, 100);
                _map.AnimateCamera(cu);
            }
        }

        /// <summary>
        /// Reads the recording state on the event's thread, then changes the image on the UI thread
        /// through View.Post.
        /// </summary>
        private void OnBlackBoxChange(BlackboxMessage message) {
            if (!MainService.Ready || MainService.Instance.BlackboxVideoRecorder is null) return;

            var recording = MainService.Instance.BlackboxVideoRecorder.IsRecording;
            View.Post(()=> {
                var imgRec = View.FindViewById<ImageView>(Resource.Id.imgRec);
                if (imgRec is not null) imgRec.Visibility = recording ? ViewStates.Visible : ViewStates.Invisible;
            });
        }

        /// <summary>
        /// Saves only while recording; otherwise the click does nothing.
        /// </summary>
        private void OnBlackboxClick(object sender, EventArgs e) {
            if (!MainService.Ready || MainService.Instance.BlackboxVideoRecorder is null) return;

            if (MainService.Instance.BlackboxVideoRecorder.IsRecording)
                MainService.Instance.BlackboxVideoRecorder.Save();
        }

        /// <summary>
        /// Clamps the zoom into [_maxZoom, _minZoom] and saves it to user settings. With the
        /// defaults, 20 becomes 18 and 5 becomes 9.5.
        /// </summary>
        private void AdjustZoom(float newValue) {
            if (newValue > _minZoom)
                newValue = _minZoom;
            else if (newValue < _maxZoom)
                newValue = _maxZoom;
            _zoom = newValue;
            if ((Activity is BaseActivity a))
                a.UserSettingsManager.Dashboard_MapZoom = _zoom;
        }

        /// <summary>
        /// Runs when an animation started with this callback is interrupted. The pending target is
        /// discarded and _mapIsMoving cleared, so the next MoveCameraToPosition starts a new
        /// animation at once.
        /// </summary>
        public void OnCancel() {
            lock (_cancelableCallbackmoveToLocationLocker) {
                if (_cameraPosition is not null) _cameraPosition.Dispose();
                _cameraPosition = null;
                _mapIsMoving = false;
            }
        }
        /// <summary>
        /// Chains to the next queued target. If none was stored during the animation,
        /// MoveToCurrentLocation just clears _mapIsMoving.
        /// </summary>
        public void OnFinish() {
            MoveToCurrentLocation();
        }

        /// <summary>
        /// Stores the target and works out the animation length from the gap since the previous
        /// call. Fixes 1 s apart give 1000 ms, 3 s apart give 2000 ms, and 50 ms apart give 100 ms;
        /// immediate moves use 1000 ms.
        /// </summary>
        private void MoveCameraToPosition(double latitude, double longitude, short cameraBearing, bool immediate) {
            lock (_cancelableCallbackmoveToLocationLocker) {
                if (_cameraPosition is not null) {
                    // The existing LatLng wrapper is updated in place rather than replaced.
                    _cameraPosition.Latitude = latitude;
                    _cameraPosition.Longitude = longitude;
                } else {
                    _cameraPosition = new LatLng(latitude, longitude);
                }
                _cameraBearing = cameraBearing;
                if (immediate) {
                    _mapIsMoving = false;
                    _duration = 1000;
                } else {
                    _duration = (DateTime.Now - _durationStartTime).TotalMilliseconds;
                    if (_duration > MaxAnimationDuration)
                        _duration = MaxAnimationDuration;
                    else if (_duration < MinAnimationDuration)
                        _duration = MinAnimationDuration;
                }
                _durationStartTime = DateTime.Now;
            }
            // An animation starts only when none is running, or when the last one started more
            // than 2.5 s ago even though _mapIsMoving is still set. Otherwise OnFinish picks up
            // the stored target.
            if (!_mapIsMoving || (DateTime.Now - _lastCameraAnimationTime).TotalMilliseconds > 2500)
                MoveToCurrentLocation();
        }

        /// <summary>
        /// Skipped while paused, touched, with no target or with no map, and _mapIsMoving is
        /// cleared so a later call can start again.
        /// </summary>
        private void MoveToCurrentLocation() {
            lock (_cancelableCallbackmoveToLocationLocker) {
                if (Paused || _isTouched || _cameraPosition is null || _map is null) {
                    _mapIsMoving = false;
                    return;
                }
                var cam = CameraPosition.InvokeBuilder();
                cam.Target(_cameraPosition);
                cam.Zoom(_zoom);
                if (!_use2d) {
                    cam.Tilt(50);
                    cam.Bearing(_cameraBearing);
                }
                CameraUpdate loc = CameraUpdateFactory.NewCameraPosition(cam.Build());
                _mapIsMoving = true;
                // The target is consumed after it has been built into the update, so an OnFinish
                // with no newer fix does not animate again.
                if (_cameraPosition is not null) _cameraPosition.Dispose();
                _cameraPosition = null;
                _lastCameraAnimationTime = DateTime.Now;
                _map.AnimateCamera(loc, (int)_duration, this);
            }
        }

        /// <summary>
        /// Evaluates a gesture only once after a touch release. It snaps the zoom into range, then
        /// detaches the camera if the map was rotated more than 20 degrees away from the marker or
        /// panned beyond a speed-dependent tolerance. Every call also stores the visible bounds for
        /// CameraLoop.
        /// </summary>
        private void OnMapCameraChange(object sender, GoogleMap.CameraChangeEventArgs e) {
            if (_map is null || _map.Projection is null || _map.Projection.VisibleRegion is null)
                return;
            if (_touchReleased) {
                _touchReleased = false;
                AdjustZoom(e.Position.Zoom);

                //Recalc zoom to proper one if sensitivity worked badly
                if (!e.Position.Zoom.Equals(_zoom)) {
                    bool lockTaken = false;
                    try {
                        Monitor.Enter(_cancelableCallbackmoveToLocationLocker, ref lockTaken);
                        var cam = _map.CameraPosition;
                        var cBuilder = new CameraPosition.Builder(cam);
                        cBuilder.Zoom(_zoom);
                        CameraUpdate loc = CameraUpdateFactory.NewCameraPosition(cBuilder.Build());
                        _map.AnimateCamera(loc, this);
                    } finally {
                        if (lockTaken) Monitor.Exit(_cancelableCallbackmoveToLocationLocker);
                    }
                }
                // While the camera is already detached, each release restarts the 10 s reattach
                // timer instead.
                if (!_cameraDetached) {
                    var p = _currentMarker is not null ? _currentMarker.Position : _currentPosition;
                    if (p is not null) {
                        // In 2D the camera stays north-up, so the marker's rotation is compared
                        // with 0.
                        var markerRot = _use2d ? 0 : (_currentMarker is not null ? _currentMarker.Rotation : _bearing);

                        var rotDelta = e.Position.Bearing - markerRot;

                        // The raw difference is used; for example, a camera bearing of 30 against
                        // a marker at 5 gives 25 and detaches.
                        if (Math.Abs(rotDelta) > 20) {
                            SetCameraDetached(true);
                        } else {
                            float[] results = new float[3];
                            // Location.DistanceBetween puts the distance in metres into
                            // results[0].
                            Android.Locations.Location.DistanceBetween(e.Position.Target.Latitude, e.Position.Target.Longitude, p.Latitude, p.Longitude, results);

                            // The tolerance grows with speed so normal camera lag is not taken as
                            // a pan. At 15 m/s it is 10 + 30 = 40 m.
                            var toleranceMeters = 10f + 2 * _speed;

                            if (results[0] > toleranceMeters)
                                SetCameraDetached(true);
                        }
                    } else {
                        SetCameraDetached(true);
                    }
                } else {
                    _mainHandler.RemoveCallbacks(ResumeFollowingGps);
                    _followGpsMoveTimerInitiated = _mainHandler.PostDelayed(ResumeFollowingGps, MaxZoomTime);
                }
            }

            LatLngBounds b = _map.Projection.VisibleRegion.LatLngBounds;

            // Each side is limited to one degree around the centre. A 3-degree span centred at
            // longitude 10 becomes 9.5 to 10.5; the bounds' LatLng objects are changed in place.
            var lngD = b.Northeast.Longitude - b.Southwest.Longitude;
            if (lngD > 1) {
                double lon = b.Center.Longitude;
                b.Northeast.Longitude = lon + 0.5;
                b.Southwest.Longitude = lon - 0.5;
            }
            var latD = b.Northeast.Latitude - b.Southwest.Latitude;
            if (latD > 1) {
                double lat = b.Center.Latitude;
                b.Northeast.Latitude = lat + 0.5;
                b.Southwest.Latitude = lat - 0.5;
            }

            // CameraLoop waits until this timestamp is more than 1 s old before forwarding the
            // bounds.
            _lastBoundsCheckTime = DateTime.Now;
            _mapBounds = b;
        }

        /// <summary>
        /// Reattaches only while the service reports a detected drive; otherwise the camera stays
        /// where the user left it.
        /// </summary>
        private void ResumeFollowingGps() {
            if (MainService.Instance.LastDriveDetected) {
                SetCameraDetached(false);
            }
        }

        /// <summary>
        /// Does nothing when the state is unchanged. Detaching replaces any pending reattach with a
        /// new 10 s post, and attaching cancels it.
        /// </summary>
        private void SetCameraDetached(bool detached) {
            if (_cameraDetached == detached)
                return;
            _cameraDetached = detached;
            UpdateAutoFollowUi();
            if (detached) {
                _mainHandler.RemoveCallbacks(ResumeFollowingGps);
                _followGpsMoveTimerInitiated = _mainHandler.PostDelayed(ResumeFollowingGps, MaxZoomTime);
            } else {
                _mainHandler.RemoveCallbacks(ResumeFollowingGps);
                _followGpsMoveTimerInitiated = false;
            }
        }

        /// <summary>
        /// When the camera is detached and a GPS position exists, the first press only reattaches.
        /// Otherwise the press flips 2D/3D and saves the choice. Either way the camera moves at
        /// once (1000 ms), to the GPS position or, without one, to the current camera target.
        /// </summary>
        private void ToggleMapMode() {
            if (_cameraDetached && _currentPosition is not null) {
                SetCameraDetached(false);
            } else {
                _use2d = !_use2d;
                if (Activity is BaseActivity a)
                    a.UserSettingsManager.Dashboard_Map3D = !_use2d;
            }
            UpdateAutoFollowUi();

            if (_currentPosition is null) {
                if (_map is null) return;
                var c = _map.CameraPosition.Target;
                var b = (short)_map.CameraPosition.Bearing;

                MoveCameraToPosition(c.Latitude, c.Longitude, b, true);
            } else {
                MoveCameraToPosition(_currentPosition.Latitude, _currentPosition.Longitude, _bearing, true);
            }
        }

        /// <summary>
        /// Picks one of four backgrounds from mode and detached state, and sets it on the UI
        /// thread.
        /// </summary>
        private void UpdateAutoFollowUi() {
            View.Post(() => {
                using(var toggleButtonImage = View.FindViewById<ImageView>(Resource.Id.btnToggleOnRoad)) {
                    if (_use2d) {
                        toggleButtonImage.SetBackgroundResource(_cameraDetached ? Resource.Drawable.eye_map_button_follow_states_center : Resource.Drawable.eye_map_button_follow_states);
                    } else {
                        toggleButtonImage.SetBackgroundResource(_cameraDetached ? Resource.Drawable.eye_map_button_follow_states_style_1_center : Resource.Drawable.eye_map_button_follow_states_style_1);
                    }
                }
            });
        }

        /// <summary>
        /// Creates the marker lazily on the UI thread, then under _locker sets up the next
        /// interpolation segment from the marker's current position to the new one. Because the
        /// creation is posted, the first call may still see no marker and leave _fromLocation null,
        /// so MarkerLoop snaps directly.
        /// </summary>
        private void SetMarkerPosition(LatLng position, short bearing) {
            if (!Paused) {
                if (_currentMarker is null && _map is not null) {
                    View.Post(() => {
                        // Re-checked because several posts can be queued before the first one
                        // runs.
                        if (_currentMarker is not null) return;

                        var opt = new MarkerOptions();
                        opt.Anchor(0.5f, 0.5f);
                        opt.Flat(true);
                        opt.SetIcon(BitmapDescriptorFactory.FromResource(Resource.Drawable.mileLia_navigation_arrow));
                        opt.SetPosition(position);
                        opt.SetRotation((float)bearing);
                        if (haveMapDecorator) {
                            // Dimmed to match EnableMapDecorators when decorators are already
                            // active.
                            opt.SetAlpha(0.3f);
                        }
                        _currentMarker = _map.AddMarker(opt);
                    });
                    _fromTime = DateTime.Now;
                }
            }

            lock (_locker) {
                if (_currentMarker is not null) {
                    if (_fromLocation is not null) {
                        _fromLocation.Latitude = _currentMarker.Position.Latitude;
                        _fromLocation.Longitude = _currentMarker.Position.Longitude;
                    } else {
                        _fromLocation = _currentMarker.Position;
                    }
                }
                if (_toLocation is not null) {
                    _toLocation.Latitude = position.Latitude;
                    _toLocation.Longitude = position.Longitude;
                } else {
                    _toLocation = new LatLng(position.Latitude, position.Longitude);
                }

                // The segment lasts as long as the gap since the previous fix, clamped to 100–2000
                // ms, so the marker arrives roughly when the next fix is due.
                var t = DateTime.Now - _fromTime;
                _fromTime = DateTime.Now;
                if (t.TotalMilliseconds > MaxAnimationDuration) {
                    t = TimeSpan.FromMilliseconds(MaxAnimationDuration);
                } else if (t.TotalMilliseconds < MinAnimationDuration) {
                    t = TimeSpan.FromMilliseconds(MinAnimationDuration);
                }
                _toTime = _fromTime.Add(t);

                _fromBearing = _toBearing;
                _toBearing = bearing;

                // Keeps the turn under 180 degrees. From 350 to 10 gives a difference of 340, so
                // from becomes -10 and the marker turns -10→10. From 10 to 350 makes from 370 and
                // the turn 370→350.
                if (Math.Abs(_toBearing - _fromBearing) > 180) {
                    if (_toBearing > _fromBearing) {
                        _fromBearing += 360;
                    } else {
                        _fromBearing -= 360;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through View.Post from MarkerLoop; the marker may have been
        /// removed by OnPause in between.
        /// </summary>
        private void UpdateMarkerPosition(double latitude, double longitude, short bearing) {
            if (_currentMarker is null)
                return;
            using (var position = new LatLng(latitude, longitude)) {
                _currentMarker.Position = position;
            }
            _currentMarker.Rotation = bearing;
        }

        private bool haveMapDecorator => _mapDecorators.Any();

        /// <summary>
        /// Enabling needs the map fragment and does nothing if decorators already exist. It adds
        /// three decorators, turns traffic off and dims the marker. Disabling unregisters and
        /// disposes each decorator, then restores traffic and full opacity.
        /// </summary>
        private void EnableMapDecorators(bool enable) {
            if (enable) {
                if (_mapDecorators.Any()) {
                    return;
                }
                if (_mapFragment is null) {
                    return;
                }

                _mapDecorators.Add(new A.GooglePlayMapRoadsDecorator(_mapFragment));
                _mapDecorators.Add(new GooglePlayServices.GooglePlayMapReportsDecorator(_mapFragment));
                _mapDecorators.Add(new GooglePlayServices.GooglePlayMapPoisDecorator(_mapFragment));

                _map.TrafficEnabled = false;

                if (_currentMarker is not null)
                    _currentMarker.Alpha = 0.3f;
            } else {
                foreach (var dec in _mapDecorators) {
                    dec.UnregisterMap();
                    dec.Dispose();
                }
                _mapDecorators.Clear();
                _map.TrafficEnabled = true;
                if (_currentMarker is not null) {
                    _currentMarker.Alpha = 1.0f;
                }
            }
        }
        /// <summary>
        /// Counts clicks on the map container. A click more than 2 s after the window start opens a
        /// new window with count 1; the window start is not moved by later clicks, so all five must
        /// fall within 2 s of the first.
        /// </summary>
        private void MapFragmentTouched(object sender, EventArgs e) {
            var now = DateTime.Now;
            if (now.Subtract(_lastMapTouchTime).TotalMilliseconds > MaxAnimationDuration) {
                _lastMapTouchTime = now;
                mapTouchConsecutiveCount = 1;
            } else {
                mapTouchConsecutiveCount++;
            }
        }
        /// <summary>
        /// Toggles the decorators on a map click only when exactly five container clicks fall
        /// within the current 2 s window, then resets the count.
        /// </summary>
        private void MapClicked(object sender, GoogleMap.MapClickEventArgs e) {
            if (mapTouchConsecutiveCount != 5) {
                return;
            }

            if (DateTime.Now.Subtract(_lastMapTouchTime).TotalMilliseconds < MaxAnimationDuration) {
                EnableMapDecorators(!haveMapDecorator);
                mapTouchConsecutiveCount = 0;
            }
        }
        /// <summary>
        /// Configures gestures and layers, narrows the zoom limits, and places the camera from the
        /// last known location. It then matches the saved 2D/3D mode, reports the initial state,
        /// places the marker and subscribes to camera changes and clicks.
        /// </summary>
        public void OnMapReady(GoogleMap map) {
            _map = map;
            if (_map is null) return;
            _map.SetIndoorEnabled(true);
            _map.BuildingsEnabled = true;
            _map.TrafficEnabled = true;
            _map.UiSettings.CompassEnabled = false;
            _map.UiSettings.MyLocationButtonEnabled = false;
            _map.UiSettings.RotateGesturesEnabled = true;
            _map.UiSettings.ScrollGesturesEnabled = true;
            _map.UiSettings.TiltGesturesEnabled = false;
            _map.UiSettings.ZoomControlsEnabled = false;
            _map.UiSettings.ZoomGesturesEnabled = true;
            _map.UiSettings.MapToolbarEnabled = false;

            // For example, a map maximum of 21 leaves the upper bound at 18, while a maximum of 17
            // lowers it to 17.
            if (_map.MaxZoomLevel < _minZoom)
                _minZoom = _map.MaxZoomLevel;
            if (_map.MinZoomLevel > _maxZoom)
                _maxZoom = _map.MinZoomLevel;

            if (_blackBoxObserver is not null) {
                _blackBoxObserver.Initialize(_mapFragment, _map);
                _blackBoxObserver.ClusterClicked += BlackBoxSquareReceived;
            }
            var baseActivity = Activity as BaseActivity;
            var lastLocation = MainService.Instance.GeoLocationService.GetLastKnownLocation();
            if (lastLocation is not null) {
                if (lastLocation.IsValid()) {
                    if (_currentPosition is not null) {
                        _currentPosition.Latitude = lastLocation.Lat;
                        _currentPosition.Longitude = lastLocation.Lon;
                    } else {
                        _currentPosition = new LatLng(lastLocation.Lat, lastLocation.Lon);
                    }

                    if (lastLocation.HasBearing) {
                        _bearing = lastLocation.Bearing;
                    }

                    // Fits a ±0.075 degree box into a square of the larger view side, which gives
                    // a starting zoom. This is skipped while the view has no size yet.
                    int screenSize = Math.Max(View.Width, View.Height);
                    if (screenSize > 0) {
                        var latLngBoundsBuilder = new LatLngBounds.Builder();
                        using(var latLngFrom = new LatLng(lastLocation.Lat - 0.075, lastLocation.Lon - 0.075))
                        using(var latLngTo = new LatLng(lastLocation.Lat + 0.075, lastLocation.Lon + 0.075)) {
                            latLngBoundsBuilder.Include(latLngFrom);
                            latLngBoundsBuilder.Include(latLngTo);
                            using(var mapBounds = latLngBoundsBuilder.Build()) {
                                _map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(mapBounds, screenSize, screenSize, 0));
                            }
                        }
                    }
                    // A saved zoom of 0 counts as unset, so the zoom from the box fit is used and
                    // clamped.
                    if (baseActivity is null || baseActivity.UserSettingsManager.Dashboard_MapZoom.Equals(0f)) {
                        var zoom = _map.CameraPosition.Zoom;
                        AdjustZoom(zoom);
                    } else {
                        AdjustZoom((Activity as BaseActivity).UserSettingsManager.Dashboard_MapZoom);
                    }

                    using(var latLng = new LatLng(lastLocation.Lat, lastLocation.Lon)) {
                        var cam = CameraPosition.InvokeBuilder();
                        cam.Target(latLng);
                        cam.Zoom(_zoom);
                        CameraUpdateFactory.NewCameraPosition(cam.Build());
                        _map.MoveCamera(CameraUpdateFactory.NewCameraPosition(cam.Build()));
                    }
                } else
                    AdjustZoom(_maxZoom);
            } else
                AdjustZoom(_maxZoom);
            if (baseActivity is not null) {
                // The saved mode differs from the current one when Dashboard_Map3D equals _use2d.
                // ToggleMapMode then flips it as long as the camera is attached.
                if (baseActivity.UserSettingsManager.Dashboard_Map3D == _use2d) {
                    ToggleMapMode();
                }
                baseActivity.EventTrackingService.MapInitialized(Convert.ToInt32(baseActivity.UserSettingsManager.Dashboard_MapZoom).ToString(), (baseActivity.UserSettingsManager.Dashboard_Map3D ? MileLiaEvents.MapMode3d : MileLiaEvents.MapMode2d));
            }

            if (_currentPosition is not null) {
                // _toBearing is seeded so the first interpolation segment does not turn from 0.
                _toBearing = _bearing;
                SetMarkerPosition(_currentPosition, _bearing);
            }
            _map.CameraChange += OnMapCameraChange;
            _map.MapClick += MapClicked;
            if (View is not null) {
                using(var mapContainer = View.FindViewById(Resource.Id.mapContainer))
                    mapContainer.Click += MapFragmentTouched;
            }
        }

        private void OnBtnReportRoadObjectsClick(object sender, EventArgs e) {
            ShowReportDialog();
        }

        /// <summary>
        /// Bound to btnMapZoomIn. Raises the zoom level by 1 up to _minZoom, stops the running
        /// animation and animates to the new zoom around the current camera target.
        /// </summary>
        private void OnReducirZoom(object sender, EventArgs e) {
            if (_map is null) return;
            // Already at the upper limit: nothing happens.
            if (!(_zoom < _minZoom)) return;
            AdjustZoom(_zoom + 1f);
            bool f = false;
            try {
                Monitor.Enter(_cancelableCallbackmoveToLocationLocker, ref f);
                _map.StopAnimation();
                var cam = _map.CameraPosition;
                var cBuilder = new CameraPosition.Builder(cam);
                cBuilder.Zoom(_zoom);
                CameraUpdate loc = CameraUpdateFactory.NewCameraPosition(cBuilder.Build());
                _map.AnimateCamera(loc, this);
            } finally {
                if (f) Monitor.Exit(_cancelableCallbackmoveToLocationLocker);
            }
        }

        /// <summary>
        /// Bound to btnMapZoomOut. Lowers the zoom level by 1; at exactly _maxZoom it still runs,
        /// and AdjustZoom clamps 9.5 - 1 = 8.5 back to 9.5.
        /// </summary>
        private void OnAumentarZoom(object sender, EventArgs e) {
            if (_map is null) return;
            if (_zoom < _maxZoom) return;
            AdjustZoom(_zoom - 1f);
            bool f = false;
            try {
                Monitor.Enter(_cancelableCallbackmoveToLocationLocker, ref f);
                _map.StopAnimation();
                var cam = _map.CameraPosition;
                var cBuilder = new CameraPosition.Builder(cam);
                cBuilder.Zoom(_zoom);
                CameraUpdate loc = CameraUpdateFactory.NewCameraPosition(cBuilder.Build());
                _map.AnimateCamera(loc, this);
            } finally {
                if (f) Monitor.Exit(_cancelableCallbackmoveToLocationLocker);
            }
        }

        private void BtnToggleOnRoad_Click(object sender, EventArgs e) {
            ToggleMapMode();
        }

        /// <summary>
        /// Finds the map fragment, first through FragmentManager and then on API 17 and later
        /// through ChildFragmentManager. It hooks the touch event and requests the map only when
        /// none is held.
        /// </summary>
        private void WaitForFirstLayout() {
            _mapFragment = FragmentManager.FindFragmentById<MapTouchableFragment>(Resource.Id.map);
            if (_mapFragment is null && (int)Android.OS.Build.VERSION.SdkInt >= 17) {
                _mapFragment = ChildFragmentManager.FindFragmentById<MapTouchableFragment>(Resource.Id.map);
            }
            if (_mapFragment is null) return;
            _mapFragment.OnMapTouch += MapFramentTouchEvent;
            if (_map is null) _mapFragment.GetMapAsync(this);
        }

        /// <summary>
        /// A touch start blocks camera moves. The end sets _touchReleased, so the next
        /// OnMapCameraChange decides whether the gesture detached the camera.
        /// </summary>
        private void MapFramentTouchEvent(bool start) {
            if (start) {
                _isTouched = true;
                _touchReleased = false;
            } else {
                _isTouched = false;
                _touchReleased = true;
            }
        }

        private void StartMapMarkerUpdates() {
            // Because the token is passed, the task does not start at all if OnPause has already
            // cancelled it.
            var t = Task.Run(MarkerLoop, _mapMarkerCancellation.Token);
        }
        /// <summary>
        /// Every 30 ms, under _locker, computes the marker position for the current time and posts
        /// it to the UI thread. Once past _toTime, or without a start point, the marker snaps to
        /// the target and the target is released, so the loop idles until the next fix.
        /// </summary>
        private void MarkerLoop() {
            while (!_mapMarkerCancellation.Token.WaitHandle.WaitOne(30)) {
                bool lockTaken = false;
                try {
                    Monitor.Enter(_locker, ref lockTaken);
                    if (!Paused && _currentMarker is not null && _toLocation is not null) {
                        var diffTime = DateTime.Now - _fromTime;
                        var diff = diffTime.TotalMilliseconds;
                        double lat;
                        double lng;
                        short bearing;
                        if (DateTime.Now > _toTime || _fromLocation is null) {
                            lat = _toLocation.Latitude;
                            lng = _toLocation.Longitude;
                            bearing = _toBearing;

                            _toLocation.Dispose();
                            _toLocation = null;
                        } else {
                            // Fraction of the segment elapsed. 300 ms into a 1000 ms segment gives
                            // 0.3, so latitude = from + 0.3 × (to − from).
                            var diffTime2 = (float)diff / (_toTime - _fromTime).TotalMilliseconds;
                            lat = _fromLocation.Latitude + (_toLocation.Latitude - _fromLocation.Latitude) * diffTime2;
                            lng = _fromLocation.Longitude + (_toLocation.Longitude - _fromLocation.Longitude) * diffTime2;
                            if (_toBearing < _fromBearing) {
                                bearing = (short)(_fromBearing + (_toBearing - _fromBearing) * diffTime2);
                            } else {
                                bearing = (short)(_fromBearing + (_toBearing - _fromBearing) * diffTime2);
                            }
                            // Brings the shifted bearings from SetMarkerPosition back into range;
                            // for example, -10 becomes 350 and 370 becomes 10.
                            if (bearing < 0) {
                                bearing += 360;
                            } else if (bearing > 360) {
                                bearing -= 360;
                            }
                        }

                        View.Post(()=>UpdateMarkerPosition(lat, lng, bearing));
                    }
                } finally {
                    if (lockTaken) Monitor.Exit(_locker);
                }
            }
        }
        private void StartMapUpdates() {
            var t = Task.Run(CameraLoop, _mapCameraCancellation.Token);
        }
        /// <summary>
        /// Every 100 ms checks whether bounds stored by OnMapCameraChange have stayed unchanged for
        /// more than 1 s. If so, it converts them with GeoUtils.ToCyradexCoordinate and passes them
        /// once to _blackBoxObserver.ChangeVisibleArea.
        /// </summary>
        private void CameraLoop() {
            while (!_mapCameraCancellation.Token.WaitHandle.WaitOne(100)) {
                if (_blackBoxObserver is not null && _lastBoundsCheckTime.HasValue) {
                    var diff = DateTimeOffset.Now - _lastBoundsCheckTime;
                    var diffMs = diff.Value.TotalMilliseconds;
                    // if the time since the last bounds check is too big (more than 1s)
                    if (diffMs > 1000) {
                        var gBounds = new GeoSquare {
                            LatitudeFrom = GeoUtils.ToCyradexCoordinate(_mapBounds.Southwest.Latitude),
                            LatitudeTo = GeoUtils.ToCyradexCoordinate(_mapBounds.Northeast.Latitude),
                            LongitudeFrom = GeoUtils.ToCyradexCoordinate(_mapBounds.Southwest.Longitude),
                            LongitudeTo = GeoUtils.ToCyradexCoordinate(_mapBounds.Northeast.Longitude)
                        };

                        _blackBoxObserver.ChangeVisibleArea(gBounds);
                        // Clearing the timestamp makes each settled camera position forwarded only
                        // once.
                        _lastBoundsCheckTime = null;
                    }
                }
            }
        }
        /// <summary>
        /// A detected drive starts the reattach timer unless one is pending; the end of a drive
        /// cancels it.
        /// </summary>
        private void MapFragment_OnDriveDetected(bool driveDetected) {
            if(driveDetected) {
                if(!_followGpsMoveTimerInitiated) {
                    _followGpsMoveTimerInitiated = _mainHandler.PostDelayed(ResumeFollowingGps, MaxZoomTime);
                }
            } else {
                _mainHandler.RemoveCallbacks(ResumeFollowingGps);
                _followGpsMoveTimerInitiated = false;
            }
        }

        /// <summary>
        /// Bearing rules: a GPS bearing is used above 1.15 m/s. Below that speed the previous
        /// target bearing is kept. Without a GPS bearing but with movement, the bearing from the
        /// previous position to the new one is computed, and on the very first such fix it stays 0.
        /// </summary>
        private void GetPositionInfo(GpsLocation gpsLocation) {
            if (gpsLocation is null || !gpsLocation.IsValid()) {
                return;
            }
            // The first fix moves the camera immediately rather than with a gap-derived duration.
            bool first = _currentPosition is null;

            _bearing = 0; // default camera bearing

            if (!gpsLocation.HasBearing)
            {
                if (!gpsLocation.IsValid() || gpsLocation.Speed < 1.15) // 4 kmh
                {
                    _bearing = _toBearing;
                }
                else if (_currentPosition is not null)
                {
                    var mPos = new GeoPosition(GeoUtils.ToCyradexCoordinate(_currentPosition.Latitude), GeoUtils.ToCyradexCoordinate(_currentPosition.Longitude));
                    var toPos = new GeoPosition(GeoUtils.ToCyradexCoordinate(gpsLocation.Lat), GeoUtils.ToCyradexCoordinate(gpsLocation.Lon));
                    _bearing = (short)mPos.BearingTo(toPos);
                }
            }
            else
            {
                _bearing = gpsLocation.Speed > 1.15 ? gpsLocation.Bearing : _toBearing; // 4 kmh
            }

            if (_currentPosition is not null)
            {
                _currentPosition.Latitude = gpsLocation.Lat;
                _currentPosition.Longitude = gpsLocation.Lon;
            }
            else
            {
                _currentPosition = new LatLng(gpsLocation.Lat, gpsLocation.Lon);
            }

            SetMarkerPosition(_currentPosition, _bearing);

            // The camera follows only while it is attached and no finger is on the map.
            if (!_cameraDetached && !_isTouched)
            {
                MoveCameraToPosition(gpsLocation.Lat, gpsLocation.Lon, _bearing, first);
            }
            // A negative speed is ignored, and the previous value stays in use for the detach
            // tolerance.
            if (gpsLocation.Speed >= 0)
                _speed = gpsLocation.Speed;

            // Every valid fix is passed to each active decorator.
            foreach (var decorator in _mapDecorators) {
                decorator.UpdateCurrentGpsLocation(gpsLocation);
            }
        }
    }
}
