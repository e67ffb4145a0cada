/*
 * Runs as a started Android service that plans driving routes to saved places and counts the speed
 * cameras along them. ComputeRoute and ComputeRouteInfo are serialized by one semaphore. Each one
 * resolves place coordinates through GetPlacePosition, which uses the Places API client only when
 * a place lacks a valid position. Each then asks for directions and counts cameras by decoding the
 * route's encoded polylines and measuring each camera's distance to their segments. Results go
 * back through the place content provider and a RouteChangedAction broadcast that carries the
 * route as JSON. Other components reach the running service through the static Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Locations;
using Android.Gms.Common.Apis;
using Android.Gms.Common;
using Android.Gms.Location.Places;
using Android.Gms.Maps.Model;
using Java.Util.Concurrent;
using Android.Views;
using Android.Widget;
using Android.Net;

using CommonServices;
using AndroidServices;
using Model;
using Utils;

namespace SpeedcamApp.Widget
{
    [Service(Label = "RouteInfoService")]
    public class RouteInfoService: Service, IGoogleApiClientConnectionCallbacks, IGoogleApiClientOnConnectionFailedListener
    {
        public const string RouteChangedAction = "com.cyradex.speedcamapp.routechanged";
        public const string ExtraItemRouteInfo = "com.cyradex.speedcamapp.routeinfo";

        /// <summary>
        /// Assigned only in OnCreate, so it is null until the service has been created and then
        /// refers to the latest created instance.
        /// </summary>
        public static RouteInfoService Instance { get; private set; }

        /// <summary>
        /// Initial count of one, so only one ComputeRoute or ComputeRouteInfo runs at a time. That
        /// also keeps their place lookups from sharing the connect task and API client
        /// concurrently.
        /// </summary>
        private readonly SemaphoreSlim _sync = new SemaphoreSlim(1);

        private IGoogleApiClient _googleApiClient;
        /// <summary>
        /// Replaced before each Connect call and completed by the connection callbacks below, which
        /// wakes the waiting lookup.
        /// </summary>
        private TaskCompletionSource<bool> _googleApiClientConnectTask;
        private LocationManager _locationManager;
        private SpeedcamManager _speedcamManager;

        /// <summary>
        /// Static so that showing a new message cancels the one still on screen.
        /// </summary>
        private static Toast _toast;

        #region LifeCycle
        /// <summary>
        /// Returning null means clients cannot bind; the service is started and then used through
        /// Instance.
        /// </summary>
        public override IBinder OnBind(Intent intent) => null;

        public override void OnCreate()
        {
            base.OnCreate();

            Instance = this;

            // The manager answers the bounding-square camera queries made while counting cameras
            // on a polyline.
            _speedcamManager = new SpeedcamManager(
                loggingService: new AndroidLoggingService(this),
                networkService: new AndroidNetworkService(this),
                deviceInfoService: new SpeedcamApp.AndroidComponents.GoogleAnalyticsDeviceInfoPublisherAndroid(this),
                userSettingsManager: new UserSettingsManager(this),
                speedcamDatabaseHelper: new AndroidSpeedcamsSQLiteHelper()
            );

            // The client is built here but not connected; GetPlacePosition(string) connects it on
            // demand and disconnects after each lookup.
            var builder = new GoogleApiClientBuilder(Application.Context);
            builder.AddApi(Android.Gms.Location.Places.Places.GEO_DATA_API);
            builder.AddApi(Android.Gms.Location.Places.Places.PLACE_DETECTION_API);
            builder.AddConnectionCallbacks(this);
            builder.AddOnConnectionFailedListener(this);

            _googleApiClient = builder.Build();

            // If this comes back null, ComputeRoute returns early without doing anything.
            _locationManager = (LocationManager)Application.Context.GetSystemService(Application.LocationService);
            // Tells those who started this service to compute a route (DailyAlertsGcmService) that it is ready.
            SendBroadcast(new Intent(SpeedcamApp.AndroidComponents.MainService.TheAppServicesStartedAction));
        }
        #endregion

        public async Task ComputeRoute(PlaceData placeDest)
        {
            // Neither early exit touches the provider or shows a message.
            if (placeDest == null || _locationManager == null)
            {
                return;
            }

            // Because of ConfigureAwait(false), the code after this may run off the main thread,
            // which is why ShowToast posts to the main looper.
            await _sync.WaitAsync().ConfigureAwait(false);

            try
            {
                // Uses only the last known GPS fix; no new fix is requested, so a missing fix ends
                // in a toast and a cleared route.
                var lastLocation = _locationManager.GetLastKnownLocation(LocationManager.GpsProvider);
                if (lastLocation == null)
                {
                    ShowToast(Resource.String.error_computing_route_no_position);
                    ReportApproximatedRoute(placeDest);
                    return;
                }

                // A stored route is reused when it was started near the current position a short
                // while ago.
                if (placeDest.HasRoute())
                {
                    var currentLocation = new GeoPosition(GeoUtils.ToCyradexCoordinate(lastLocation.Latitude), GeoUtils.ToCyradexCoordinate(lastLocation.Longitude));
                    var placeLocation = new GeoPosition(GeoUtils.ToCyradexCoordinate(placeDest.LastRouteInfo.StartLat), GeoUtils.ToCyradexCoordinate(placeDest.LastRouteInfo.StartLon));

                    var computingStartDistance = currentLocation.DistanceToSqr(placeLocation);
                    var duration = DateTime.Now - placeDest.LastRouteInfo.StartTime;

                    // The distance is squared, so 250000 means 500 units. Example: start 300 units
                    // away and 3 minutes ago gives 90000 < 250000 and 3 < 5, so the route is kept.
                    // A null StartTime makes the comparison false, so the route is recomputed.
                    if (computingStartDistance < 250000 && duration?.TotalMinutes < 5)
                    {
                        // route is valid, reported manually
                        var contentValues = new ContentValues();
                        contentValues.Put(PlaceDataProvider.Columns.Refresh, false);

                        // Every provider update in this class uses id 0 and passes PlaceId as the
                        // selection string to pick the place row. Here only the refresh flag is
                        // cleared.
                        var uri = ContentUris.WithAppendedId(PlaceDataProvider.ContentUri, 0);
                        var rows = ContentResolver.Update(uri, contentValues, placeDest.PlaceId, null);

                        return;
                    }
                }

                // The tuple is only null-checked. The call matters because it fills
                // placeDest.Lat/Lon when they were missing, and the directions request below reads
                // those fields.
                var gpsPosition = await GetPlacePosition(placeDest);
                if (gpsPosition == null)
                {
                    ShowToast(Resource.String.error_computing_route_cannot_obtain_position);
                    ReportApproximatedRoute(placeDest);
                    return;
                }

                // try to find route
                var response = await GetGoogleDirections(lastLocation.Latitude, lastLocation.Longitude, placeDest.Lat, placeDest.Lon);
                if (response != null)
                {
                    var speedCams = GetSpeedCamsForRoute(response);
                    // The start place id is empty because the start is the current GPS position,
                    // not a saved place.
                    placeDest.LastRouteInfo = new RouteInfo(string.Empty, lastLocation.Latitude, lastLocation.Longitude, placeDest.PlaceId, placeDest.Lat, placeDest.Lon, response, speedCams);
                    var contentValues = new ContentValues();
                    // The route is stored as JSON with the refresh flag cleared, then broadcast so
                    // listeners get the same JSON.
                    contentValues.Put(PlaceDataProvider.Columns.RouteInfo, placeDest.LastRouteInfo.ToJson());
                    contentValues.Put(PlaceDataProvider.Columns.Refresh, false);

                    var uri = ContentUris.WithAppendedId(PlaceDataProvider.ContentUri, 0);
                    var rows = ContentResolver.Update(uri, contentValues, placeDest.PlaceId, null);

                    var intent = new Intent(RouteChangedAction);
                    intent.PutExtra(ExtraItemRouteInfo, placeDest.LastRouteInfo.ToJson());
                    SendBroadcast(intent);
                }
                else
                {
                    ShowToast(Resource.String.error_computing_route_no_response);
                    ReportApproximatedRoute(placeDest);
                    return;
                }
            }
            finally
            {
                _sync.Release();
            }
        }

        /// <summary>
        /// Plans a route between two saved places. Unlike ComputeRoute, it stores no route in the
        /// provider, although GetPlacePosition may store looked-up coordinates. It broadcasts and
        /// returns the route, or returns null if an input, a position or the directions are
        /// missing.
        /// </summary>
        public async Task<RouteInfo> ComputeRouteInfo(PlaceData placeStart, PlaceData placeDest)
        {
            if (placeStart == null || placeDest == null)
            {
                return null;
            }

            await _sync.WaitAsync().ConfigureAwait(false);

            try
            {
                var gpsStartPosition = await GetPlacePosition(placeStart);
                var gpsEndPosition = await GetPlacePosition(placeDest);

                if (gpsStartPosition == null || gpsEndPosition == null)
                {
                    return null;
                }

                // The Lat/Lon read here are valid only because the two GetPlacePosition calls
                // above filled them in when needed.
                var response = await GetGoogleDirections(placeStart.Lat, placeStart.Lon, placeDest.Lat, placeDest.Lon);

                if (response != null)
                {
                    var speedCams = GetSpeedCamsForRoute(response);
                    var routeInfo = new RouteInfo(placeStart.PlaceId, placeStart.Lat, placeStart.Lon, placeDest.PlaceId, placeDest.Lat, placeDest.Lon, response, speedCams);

                    var intent = new Intent(RouteChangedAction);
                    intent.PutExtra(ExtraItemRouteInfo, routeInfo.ToJson());
                    SendBroadcast(intent);
                    return routeInfo;
                }

                return null;
            }
            finally
            {
                _sync.Release();
            }
        }

        /// <summary>
        /// Called on each failure path of ComputeRoute. It stores an empty route and clears the
        /// refresh flag, so the place shows no route instead of a stale one.
        /// </summary>
        private void ReportApproximatedRoute(PlaceData placeDest)
        {
            var contentValues = new ContentValues();
            contentValues.Put(PlaceDataProvider.Columns.Refresh, false);
            contentValues.Put(PlaceDataProvider.Columns.RouteInfo, string.Empty);

            var uri = ContentUris.WithAppendedId(PlaceDataProvider.ContentUri, 0);
            var rows = ContentResolver.Update(uri, contentValues, placeDest.PlaceId, null);
        }

        /// <summary>
        /// Empty or whitespace resource text is skipped. The toast itself is posted to the main
        /// looper because callers may be on a thread-pool thread.
        /// </summary>
        private void ShowToast(int resourceId)
        {
            var msg = Resources.GetText(resourceId);
            if (string.IsNullOrWhiteSpace(msg))
            {
                return;
            }

            new Handler(Looper.MainLooper).Post(() =>
            {
                _toast?.Cancel();
                _toast = Toast.MakeText(Application.Context, msg, ToastLength.Short);
                _toast.SetGravity(GravityFlags.Center, 0, 0);
                _toast.Show();
            });
        }


        #region GooglePlaces

        public void OnConnected(Bundle p0)
        {
            // Completes the task that GetPlacePosition(string) awaits, resuming the lookup.
            _googleApiClientConnectTask.SetResult(true);
        }

        public void OnConnectionSuspended(int p0)
        {
            // Suspension also completes the wait with true, so the lookup does not hang.
            _googleApiClientConnectTask?.TrySetResult(true);
        }

        public void OnConnectionFailed(ConnectionResult p0)
        {
            // The false result is not read by the waiting lookup. It goes on to the request, and
            // any error there ends as a null result.
            _googleApiClientConnectTask?.TrySetResult(false);
        }

        /// <summary>
        /// Coordinates already valid on the place are returned directly. Otherwise they are looked
        /// up by PlaceId and written both onto the object and into the provider, so later calls
        /// skip the lookup.
        /// </summary>
        public async Task<Tuple<double, double>> GetPlacePosition(PlaceData place)
        {
            if (place == null)
            {
                return null;
            }

            if (place.IsValidPosition())
            {
                return new Tuple<double, double>(place.Lat, place.Lon);
            }
            else
            {
                var location = await GetPlacePosition(place.PlaceId);
                if (location == null)
                {
                    return null;
                }

                place.Lat = location.Item1;
                place.Lon = location.Item2;

                var contentValues = new ContentValues();
                contentValues.Put(PlaceDataProvider.Columns.PlaceLat, place.Lat);
                contentValues.Put(PlaceDataProvider.Columns.PlaceLon, place.Lon);

                var uri = ContentUris.WithAppendedId(PlaceDataProvider.ContentUri, 0);
                var rows = ContentResolver.Update(uri, contentValues, place.PlaceId, null);

                return new Tuple<double, double>(place.Lat, place.Lon);
            }
        }

        /// <summary>
        /// Returns the first matching place's coordinates, or null when there is no client, the
        /// request throws, or the result is unsuccessful or empty.
        /// </summary>
        public async Task<Tuple<double, double>> GetPlacePosition(string placeId)
        {
            if (_googleApiClient == null)
            {
                return null;
            }

            if (!_googleApiClient.IsConnected)
            {
                _googleApiClientConnectTask = new TaskCompletionSource<bool>();
                _googleApiClient.Connect();
                await _googleApiClientConnectTask.Task;
            }

            PlaceBuffer buffer = null;

            try
            {
                // Await blocks the calling thread for up to 60 seconds. The empty catch turns any
                // exception into a null buffer.
                var result = Android.Gms.Location.Places.Places.GeoDataApi.GetPlaceById(_googleApiClient, placeId).Await(60, TimeUnit.Seconds);
                buffer = result as PlaceBuffer;
            }
            catch
            { }
            finally
            {
                // Disconnecting here, even after a failure, means every lookup reconnects and
                // waits on a fresh connect task.
                _googleApiClient.Disconnect();
            }

            if (buffer == null)
            {
                return null;
            }

            if (!buffer.Status.IsSuccess || buffer.Count == 0)
            {
                return null;
            }

            var obj = buffer.Get(0);

            var place = obj.JavaCast<IPlace>().LatLng;

            // The buffer is released only after LatLng has been read from its first entry.
            buffer.Release();

            return new Tuple<double, double>(place.Latitude, place.Longitude);
        }
        #endregion

        #region GoogleDirections

        /// <summary>
        /// Any exception from the request becomes null, which ComputeRoute reports as no response.
        /// </summary>
        private async Task<GoogleDirectionResponse> GetGoogleDirections(double startLat, double startLon, double endLat, double endLon)
        {
            try
            {
                var googDirection = new GoogleDirection(new SpeedcamApp.AndroidComponents.GoogleAnalyticsDeviceInfoPublisherAndroid(this));
                var response = await googDirection.GetGmeDirection(startLat, startLon, endLat, endLon);

                return response;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Each route step's polyline is counted separately and the counts are summed; the overview
        /// polyline is used only when there are no steps. Duplicate cameras are removed within one
        /// polyline, not across steps.
        /// </summary>
        private int GetSpeedCamsForRoute(GoogleDirectionResponse googleDirectionResponse)
        {
            if (googleDirectionResponse == null)
            {
                return 0;
            }

            var routeSteps = googleDirectionResponse.GetRouteSteps();

            if (!routeSteps.Any())
            {
                return GetSpeedCamsForOverviewRoute(googleDirectionResponse.GetOverviewPolyline());
            }

            return routeSteps.Sum(r => GetSpeedCamsForOverviewRoute(r));
        }

        /// <summary>
        /// Splits the decoded points into chunks whose bounding square stays about 30000 units wide
        /// and high. It queries cameras once per chunk and counts distinct cameras within 50 units
        /// of any segment.
        /// </summary>
        private int GetSpeedCamsForOverviewRoute(string overviewPoly)
        {
            var poly = Decode(overviewPoly);
            if (poly == null || !poly.Any())
            {
                return 0;
            }

            var coordinates = poly.Select(p => new GeoPosition(GeoUtils.ToCyradexCoordinate(p.Latitude), GeoUtils.ToCyradexCoordinate(p.Longitude))).ToList();
            var speedcams = new Dictionary<int, Model.SpeedcamApp>();

            for (var start = 0; start < coordinates.Count; )
            {
                var searchingCamsFor = new GeoSquare(coordinates[start]);
                var end = start;
                end++;

                while (end < coordinates.Count)
                {
                    searchingCamsFor.Grow(coordinates[end]);
                    // A chunk stops growing only if more than two points remain after end. Example
                    // with 10 points: an oversize square at end=4 leaves 6, so the loop breaks. At
                    // end=8 only 2 remain, so the chunk absorbs the rest.
                    if (searchingCamsFor.GetWidth() > 30000 || searchingCamsFor.GetHeight() > 30000)
                    {
                        if (coordinates.Count - end > 2)
                        {
                            break;
                        }
                    }
                    end++;
                }

                // Result blocks until the camera query for this square finishes.
                var cams = this._speedcamManager.GetSpeedcamsMerged(searchingCamsFor).Result;
                // Tests segments from start up to end, pairing each point with the next one. The
                // next chunk begins at end.
                for (var i = start; i < end && i + 1 < coordinates.Count; ++i)
                {
                    foreach (var cam in cams.Speedcams)
                    {
                        // A camera already matched to an earlier segment or chunk is not tested
                        // again, so it counts once per polyline.
                        if (speedcams.ContainsKey(cam.SpeedcamId))
                        {
                            continue;
                        }

                        var camPos = new GeoPosition(cam.Latitude, cam.Longitude);
                        var dist = camPos.DistanceToSegmentSqr(coordinates[i], coordinates[i + 1]);

                        // less than 50meters
                        if (dist < (50 * 50))
                        {
                            speedcams.Add(cam.SpeedcamId, cam);
                        }
                    }
                }
                start = end;
            }

            // cleanup
            foreach (var item in poly)
            {
                item.Dispose();
            }
            poly.Clear();

            return speedcams.Count;
        }

        /// <summary>
        /// Decodes the well-known encoded polyline format. Each coordinate is a signed delta stored
        /// in 5-bit chunks offset by 63 and added to a running latitude and longitude. An empty
        /// string yields an empty list.
        /// </summary>
        public static List<LatLng> Decode(string encodedPath)
        {
            var len = encodedPath.Length;
            var path = new List<LatLng>();
            int index = 0, lat = 0, lng = 0;

            while (index < len)
            {
                var result = 1;
                var shift = 0;
                int b;
                do
                {
                    // Adding from a start of 1 with b offset by one more is equivalent to masking
                    // each 5-bit chunk. The loop continues while the chunk's continuation bit is
                    // set.
                    b = encodedPath[index++] - 63 - 1;
                    result += b << shift;
                    shift += 5;
                }
                while (b >= 0x1f);
                // The low bit carries the sign: odd values are negative (~(result >> 1)), and even
                // values are positive (result >> 1).
                lat += (result & 1) != 0 ? ~(result >> 1) : (result >> 1);

                result = 1;
                shift = 0;
                do
                {
                    b = encodedPath[index++] - 63 - 1;
                    result += b << shift;
                    shift += 5;
                } while (b >= 0x1f);
                lng += (result & 1) != 0 ? ~(result >> 1) : (result >> 1);

                // Values are in units of 1e-5 degrees, so an accumulated 3850000 becomes 38.5.
                path.Add(new LatLng(lat * 1e-5, lng * 1e-5));
            }

            return path;
        }
        #endregion
    }
}
