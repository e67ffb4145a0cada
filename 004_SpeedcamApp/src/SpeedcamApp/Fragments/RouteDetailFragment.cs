/*
 * Shows one route on a Google map with its travel time, traffic delay and warning count, and keeps
 * the marker layer in step with the area the user is looking at. The route comes from the
 * constructor or, given a place ID, from the place data provider in OnCreate. Each OnResume asks
 * for the map again, and OnMapReady configures it and builds the marker and warning controllers;
 * OnPause tears them down and drops the map. Camera changes record a clamped visible area, and a
 * background loop hands it to the marker controller after a second without movement. Route
 * broadcasts for the same start or end place replace the route and rebuild the warnings.
 */
namespace SpeedcamApp.Fragments
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Android.App;
    using Android.Content;
    using Android.Database;
    using Android.Gms.Maps;
    using Android.Gms.Maps.Model;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using Android.Views.Animations;
    using Contracts;
    using Model;
    using SpeedcamApp.Activities;
    using SpeedcamApp.Widget;

    public class RouteDetailFragment : Fragment, IOnMapReadyCallback
    {
        public const string FragmentTag = "ROUTE_DETAIL_FRAGMENT";
        const string RouteDetailFragmentId = "routeDetailMapFragmentContainer";
        MapFragment _route_map_fragment;
        GoogleMap _map;
        RouteInfo _route_info;
        A.MapMarkerController _lines_controller;
        UI.UiRouteProperties _map_warnings_controller;
        /// <summary>
        /// Created anew on each resume and cancelled on pause; its token ends the ZoomAutoUpdate
        /// loop.
        /// </summary>
        CancellationTokenSource CTS;
        /// <summary>
        /// Set by every camera change and cleared once the area has been handed on; null means no
        /// update is pending.
        /// </summary>
        DateTimeOffset? lastUpdateTimestamp;
        /// <summary>
        /// The last visible area, cut to at most one degree per side, read by the background loop.
        /// </summary>
        LatLngBounds visibleWorldBounds;
        readonly string _place_ID;
        RouteBroadcastReceiver routeReceiver;
        /// <summary>
        /// The view the button handlers were attached to; a different view gets fresh handlers.
        /// </summary>
        View _buttons_view;

        public RouteDetailFragment(RouteInfo info)
        {
            _route_info = info;
        }

        /// <summary>
        /// Only the place ID is kept here; OnCreate loads the route for it.
        /// </summary>
        public RouteDetailFragment(string placeId)
        {
            _place_ID = placeId;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (_route_info == null)
            {
                if (!string.IsNullOrWhiteSpace(_place_ID))
                {
                    // Asks the place data provider for the place by ID. The reply bundle carries
                    // the place as JSON under GetPlaceKey, and that place's last route becomes the
                    // route shown.
                    Bundle data = this.Activity.ContentResolver.Call(PlaceDataProvider.ContentUri, PlaceDataProvider.GetPlaceMethod, _place_ID, null);
                    PlaceData place = PlaceData.CreateFromJson(data.GetString(PlaceDataProvider.GetPlaceKey));
                    _route_info = place.LastRouteInfo;
                }
            }

            // register broadcast receiver
            this.routeReceiver = new RouteBroadcastReceiver();
            // Registered once per fragment instance and unregistered in OnDestroy; the handler
            // itself is hooked only between OnResume and OnPause.
            this.Activity.RegisterReceiver(this.routeReceiver, new IntentFilter(RouteInfoService.RouteChangedAction));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.layout_route_detail, container, false);

            // The map fragment is added under a tag so OnResume can find it again after OnStop has
            // dropped the reference.
            _route_map_fragment = MapFragment.NewInstance();
            var transaction = FragmentManager.BeginTransaction();
            transaction.Add(Resource.Id.routeDetailMapFragmentContainer, _route_map_fragment, RouteDetailFragment.RouteDetailFragmentId);
            transaction.Commit();

            var groupView = rootView as ViewGroup;
            if (groupView != null)
                groupView.RequestTransparentRegion(groupView);

            return rootView;
        }

        public override void OnResume()
        {
            base.OnResume();

            // SetupButtons runs on every resume but adds its Click handlers only once per view.
            SetupButtons();
            MapViewSetup();
            InitZoomAutoUpdate();

            if (this.routeReceiver != null)
                this.routeReceiver.OnRouteChanged += RouteChanged;

            // Creates the marker controller here only if a map is already held; otherwise
            // CreateMapLinesController does it once OnMapReady runs.
            if (_map != null && _lines_controller == null)
            {
                _lines_controller = new A.MapMarkerController();
                _lines_controller.Initialize(_route_map_fragment, _map);
                _lines_controller.ClusterClicked += MapZoomToBounds;
            }

            // After OnStop the field is null, so the map fragment is looked up again by its tag.
            if (_route_map_fragment == null && FragmentManager.FindFragmentByTag(RouteDetailFragment.RouteDetailFragmentId) != null)
                _route_map_fragment = FragmentManager.FindFragmentByTag(RouteDetailFragment.RouteDetailFragmentId).JavaCast<MapFragment>();

            // OnPause clears _map, so every resume requests the map again and OnMapReady rebuilds
            // the controllers.
            if (_route_map_fragment != null && _map == null)
            {
                _route_map_fragment.GetMapAsync(this);
            }
        }

        public override void OnPause()
        {
            // Controllers are torn down before the map is dropped because they were built on that
            // map instance.
            DestroyMapLinesController();
            _map = null;

            if (this.routeReceiver != null)
                this.routeReceiver.OnRouteChanged -= RouteChanged;

            // Cancelling signals the token's wait handle, so ZoomAutoUpdate returns at its next
            // 100 ms wait.
            if (CTS != null)
                CTS.Cancel();

            base.OnPause();
        }

        public override void OnStop()
        {
            base.OnStop();

            if (_route_map_fragment != null)
            {
                // Disposes the managed wrapper of the map fragment and forces a collection;
                // OnDestroy does the same if this has not run.
                _route_map_fragment.Dispose();
                _route_map_fragment = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Needs both the map fragment and the map. Each controller is created only when absent, so
        /// repeated calls keep the existing ones. The marker controller's ClusterClicked event
        /// moves the camera to the clicked cluster's bounds.
        /// </summary>
        void CreateMapLinesController()
        {
            if (_route_map_fragment == null || _map == null)
                return;

            if (_lines_controller == null)
            {
                _lines_controller = new A.MapMarkerController();
                _lines_controller.Initialize(_route_map_fragment, _map);
                _lines_controller.ClusterClicked += MapZoomToBounds;
            }

            if (_map_warnings_controller == null)
            {
                _map_warnings_controller = new UI.UiRouteProperties();
                _map_warnings_controller.Update(_route_map_fragment, _map, _route_info);
            }
        }

        /// <summary>
        /// Reverse of CreateMapLinesController: warnings are cleared from the map, and the marker
        /// controller is unhooked before Release so no click reaches this fragment after it is
        /// released.
        /// </summary>
        void DestroyMapLinesController()
        {
            if (_map_warnings_controller != null)
            {
                _map_warnings_controller.Clear();
                _map_warnings_controller = null;
            }

            if (_lines_controller != null)
            {
                _lines_controller.ClusterClicked -= MapZoomToBounds;
                _lines_controller.Release();
                _lines_controller = null;
            }
        }

        public override void OnDestroy()
        {
            Activity.UnregisterReceiver(this.routeReceiver);

            if (_route_map_fragment != null)
            {
                _route_map_fragment.Dispose();
                _route_map_fragment = null;
                System.GC.Collect();
            }

            base.OnDestroy();
        }

        void SetupButtons()
        {
            if (this.View == null || this.View == _buttons_view)
                return;

            _buttons_view = this.View;

            // The zoom buttons step one level from the current camera zoom; ZoomMap clamps the
            // value and ignores steps that change nothing.
            using (var buttonZoomIn = this.View.FindViewById(Resource.Id.buttonZoomIn))
            {
                buttonZoomIn.Click += delegate
                {
                    if (_map == null)
                        return;

                    ZoomMap(_map.CameraPosition.Zoom + 1.0f);
                };
            }

            using (var buttonZoomOut = this.View.FindViewById(Resource.Id.buttonZoomOut))
            {
                buttonZoomOut.Click += delegate
                {
                    if (_map == null)
                        return;

                    ZoomMap(_map.CameraPosition.Zoom - 1.0f);
                };
            }

            using (var buttonResetOrientation = this.View.FindViewById(Resource.Id.buttonResetOrientation))
            {
                buttonResetOrientation.Click += delegate
                {
                    if (_map == null)
                        return;

                    CameraPosition cameraPosition = _map.CameraPosition;
                    // Animates back to north-up over 500 ms, but only when the map is rotated.
                    if (cameraPosition.Bearing > 0.0f)
                    {
                        cameraPosition.Bearing = 0.0f;
                        _map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition), 500, null);
                    }
                };
            }

            using (var buttonTraffic = this.View.FindViewById(Resource.Id.buttonTraffic))
            {
                buttonTraffic.Click += delegate
                {
                    if (_map == null)
                        return;

                    // Toggles the traffic layer and swaps the button background to show the new
                    // state.
                    _map.TrafficEnabled = !_map.TrafficEnabled;
                    using (var button = View.FindViewById(Resource.Id.buttonTraffic))
                    {
                        button.SetBackgroundResource((_map.TrafficEnabled) ? Resource.Drawable.core_traffic_button : Resource.Drawable.core_traffic_button_disable);
                    }
                };
            }

            using (var buttonRefreshWarnings = this.View.FindViewById(Resource.Id.buttonRefresh))
            {
                buttonRefreshWarnings.Click += OnRefreshButtonClick;
            }
        }

        void InitZoomAutoUpdate()
        {
            // Each resume starts a new loop with its own token; the previous loop was stopped by
            // the cancel in OnPause.
            this.CTS = new CancellationTokenSource();
            Task.Run(() => ZoomAutoUpdate(), this.CTS.Token);
        }

        /// <summary>
        /// Runs on every camera change. Each side of the visible box that is wider than one degree
        /// is cut to one degree around its center. For example, a longitude span from 10.0 to 12.0
        /// has center 11.0 and becomes 10.5 to 11.5; latitude is treated the same way. The box and
        /// the current time are then stored for ZoomAutoUpdate.
        /// </summary>
        void OnMapsZoomChanged(object sender, GoogleMap.CameraChangeEventArgs changeEvent)
        {
            if (_map == null || _map.Projection == null || _map.Projection.VisibleRegion == null)
                return;

            LatLngBounds visibleRegion = _map.Projection.VisibleRegion.LatLngBounds;
            if (visibleRegion == null)
                return;

            if ((visibleRegion.Northeast.Longitude - visibleRegion.Southwest.Longitude) > 1.0)
            {
                double centerLongitude = visibleRegion.Center.Longitude;
                visibleRegion.Northeast.Longitude = centerLongitude + 0.5;
                visibleRegion.Southwest.Longitude = centerLongitude - 0.5;
            }

            if ((visibleRegion.Northeast.Latitude - visibleRegion.Southwest.Latitude) > 1.0)
            {
                double centerLatitude = visibleRegion.Center.Latitude;
                visibleRegion.Northeast.Latitude = centerLatitude + 0.5;
                visibleRegion.Southwest.Latitude = centerLatitude - 0.5;
            }

            this.visibleWorldBounds = visibleRegion;
            this.lastUpdateTimestamp = DateTime.Now;
        }

        /// <summary>
        /// Accepts a broadcast route when its end place matches the current one, or failing that
        /// its start place; it is ignored only when both differ. Nothing happens before a route is
        /// loaded or while the fragment has no view.
        /// </summary>
        void RouteChanged(RouteInfo info)
        {
            if (_route_info == null)
                return;

            if (!_route_info.EndPlaceID.Equals(info.EndPlaceID))
            {
                if (!_route_info.StartPlaceID.Equals(info.StartPlaceID))
                    return;
            }

            if (this.View == null)
                return;

            _route_info = info;
            // The refresh is posted to the view's queue so it runs on the UI thread.
            this.View.Post(() => OnNewRouteReceived());
        }

        /// <summary>
        /// Fills the three text views from the current route. It creates the warnings controller
        /// when the map is ready and none exists; OnNewRouteReceived clears that controller first
        /// so the new route gets drawn.
        /// </summary>
        void MapViewSetup()
        {
            if (_route_info != null && View != null)
            {
                using (var durationText = View.FindViewById<TextView>(Resource.Id.textViewRouteDuration))
                {
                    durationText.Text = RouteInfo.GetTravelTime(Resources, _route_info.RouteTime);
                }

                using (var trafficText = View.FindViewById<TextView>(Resource.Id.textViewRouteTraffic))
                {
                    trafficText.Text = RouteInfo.GetDelayTime(Resources, _route_info.DelayTime);
                }
                using (var warningsText = View.FindViewById<TextView>(Resource.Id.textViewWarnings))
                {
                    warningsText.Text = RouteInfo.GetWarningsCount(Resources, _route_info.WarningsCount);
                }
                if (_route_map_fragment != null && _map != null && _map_warnings_controller == null)
                {
                    _map_warnings_controller = new UI.UiRouteProperties();
                    _map_warnings_controller.Update(_route_map_fragment, _map, _route_info);
                }
            }
        }

        /// <summary>
        /// Called by the map fragment after GetMapAsync. It sets the map's layers and gestures,
        /// hooks camera changes to feed the visible-area tracking, and then builds the controllers
        /// that needed the map.
        /// </summary>
        public void OnMapReady(GoogleMap map)
        {
            _map = map;
            if (_map == null)
                return;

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
            _map.CameraChange += OnMapsZoomChanged;

            CreateMapLinesController();
        }

        void ZoomMap(float zoom)
        {
            if (_map == null)
                return;

            // Clamps the zoom to the map's allowed range and skips the animation when the zoom
            // would not change. For example, at the maximum level the zoom-in button asks for one
            // more level, which clamps back to the current value, so the method returns.
            if (zoom > _map.MaxZoomLevel)
            {
                zoom = _map.MaxZoomLevel;
            }
            else if (zoom < _map.MinZoomLevel)
            {
                zoom = _map.MinZoomLevel;
            }

            CameraPosition cameraPosition = _map.CameraPosition;
            if (cameraPosition.Zoom.Equals(zoom))
                return;

            cameraPosition.Zoom = zoom;
            _map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition), 500, null);
        }

        void MapZoomToBounds(GeoSquare bounds)
        {
            if (_map == null)
                return;

            // The GeoSquare holds coordinates in the GeoUtils format, which are converted back to
            // degrees; From is the southwest corner and To the northeast. The bounds animate with
            // 100 pixels of padding.
            using (LatLng bottomLeft = new LatLng(Utils.GeoUtils.FromCyradexCoordinate(bounds.LatitudeFrom), Utils.GeoUtils.FromCyradexCoordinate(bounds.LongitudeFrom)))
            using (LatLng topRight = new LatLng(Utils.GeoUtils.FromCyradexCoordinate(bounds.LatitudeTo), Utils.GeoUtils.FromCyradexCoordinate(bounds.LongitudeTo)))
            using (LatLngBounds mapBounds = new LatLngBounds(bottomLeft, topRight))
            {
                var update = CameraUpdateFactory.NewLatLngBounds(mapBounds, 100);
                _map.AnimateCamera(update);
            }
        }

        /// <summary>
        /// Background loop that waits 100 ms per pass until the token is cancelled. Once the marker
        /// controller exists and the last recorded camera change is more than a second old, it
        /// converts the stored box to a GeoSquare and hands it to ChangeVisibleArea. It then clears
        /// the timestamp, so one settled view produces one update. A camera move every half second
        /// keeps postponing it.
        /// </summary>
        void ZoomAutoUpdate()
        {
            Task.Delay(2000);

            while (true)
            {
                if (CTS.Token.WaitHandle.WaitOne(100))
                {
                    return;
                }

                if (this._lines_controller == null || !this.lastUpdateTimestamp.HasValue)
                    continue;

                double millisecondsSinceLastUpdate = ((DateTimeOffset)DateTime.Now - this.lastUpdateTimestamp.Value).TotalMilliseconds;
                if (millisecondsSinceLastUpdate > 1000.0)
                {
                    GeoSquare queryBounds = new GeoSquare()
                    {
                        LatitudeFrom = Utils.GeoUtils.ToCyradexCoordinate(this.visibleWorldBounds.Southwest.Latitude),
                        LatitudeTo = Utils.GeoUtils.ToCyradexCoordinate(this.visibleWorldBounds.Northeast.Latitude),
                        LongitudeFrom = Utils.GeoUtils.ToCyradexCoordinate(this.visibleWorldBounds.Southwest.Longitude),
                        LongitudeTo = Utils.GeoUtils.ToCyradexCoordinate(this.visibleWorldBounds.Northeast.Longitude)
                    };
                    this._lines_controller.ChangeVisibleArea(queryBounds);
                    this.lastUpdateTimestamp = null;
                }
            }
        }

        void OnNewRouteReceived()
        {
            // Stops the spin started by the refresh button, then discards the warnings controller
            // so MapViewSetup builds one for the new route.
            using (var buttonRefreshWarnings = View.FindViewById(Resource.Id.buttonRefresh))
            {
                buttonRefreshWarnings.ClearAnimation();
            }

            if (this._map_warnings_controller != null)
            {
                this._map_warnings_controller.Clear();
                this._map_warnings_controller = null;
            }

            MapViewSetup();
        }

        void OnRefreshButtonClick(object sender, EventArgs e)
        {
            using (View button = View.FindViewById(Resource.Id.buttonRefresh))
            {
                // Asks for the route between the current end and start places. The icon keeps
                // spinning until a matching route broadcast reaches OnNewRouteReceived.
                SpeedcamappWidgetProvider.ShowRouteAction(this.Activity.ApplicationContext, _route_info.EndPlaceID, _route_info.StartPlaceID);

                var anim = AnimationUtils.LoadAnimation(this.Activity, Resource.Animation.refresh_warnings);
                // A repeat count of -1 repeats the animation indefinitely.
                anim.RepeatCount = -1;
                button.StartAnimation(anim);
            }
        }
    }
}
