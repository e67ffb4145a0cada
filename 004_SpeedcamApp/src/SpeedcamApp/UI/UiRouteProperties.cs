/*
 * Draws one route on a Google map: end and start markers with place icons and an info snippet, a
 * camera fit, and the route polyline drawn step by step. Update clears all earlier drawing and
 * then calls ChangeRouteInfo. ChangeRouteInfo posts the marker and camera work to the map
 * fragment's view and starts DrawRouteAsync on a thread-pool task. That task decodes polylines off
 * the UI thread and posts each map change back through View.Post. map, mapFragment and updateToken
 * are shared state. Clear cancels the token and nulls the map references, and the draw loop, the
 * polyline actions and the camera action recheck them before touching the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using SpeedcamApp.Widget;

namespace SpeedcamApp.UI
{
    class UiRouteProperties
    {
        MapFragment mapFragment;
        GoogleMap map;
        RouteInfo routeInfo;
        /// <summary>
        /// Bounds of the whole decoded overview route. They are set by DrawRouteAsync and read
        /// later by the posted MoveCameraToBounds.
        /// </summary>
        LatLngBounds locationsBounds;
        Polyline overview;
        /// <summary>
        /// One polyline per drawn route step. Posted draw actions add to the list, and Clear
        /// removes the lines from the map.
        /// </summary>
        readonly List<Polyline> segments = new List<Polyline>();
        /// <summary>
        /// Camera padding in pixels. Update sets it to the height of the marker_start bitmap, which
        /// leaves room for markers that sit at the edge of the bounds.
        /// </summary>
        int mapPadding;
        Marker startMarker;
        Marker endMarker;
        /// <summary>
        /// Belongs to the current draw run. ChangeRouteInfo replaces it, and Clear cancels it.
        /// </summary>
        CancellationTokenSource updateToken;

        /// <summary>
        /// Always clears first. With a null mapFragment it stops there, leaving nothing drawn. The
        /// marker_start bitmap is decoded only to measure its height and is disposed straight
        /// after.
        /// </summary>
        internal void Update(MapFragment mapFragment, GoogleMap map, RouteInfo routeInfo)
        {
            Clear();
            this.mapFragment = mapFragment;
            this.map = map;
            if (this.mapFragment == null)
            {
                return;
            }
            using (var imgBliz = BitmapFactory.DecodeResource(this.mapFragment.Resources, Resource.Drawable.marker_start))
            {
                mapPadding = imgBliz.Height;
            }
            this.ChangeRouteInfo(routeInfo);
        }

        /// <summary>
        /// Removes markers and polylines from the map and disposes their wrappers. Calling it again
        /// does nothing more, because each field is nulled and the list is emptied.
        /// </summary>
        internal void Clear()
        {
            // Cancelling stops a pending draw task from starting, and a running draw loop stops at
            // its next check, even when Update sets a new map and fragment right after.
            if (this.updateToken != null)
            {
                this.updateToken.Cancel();
                this.updateToken = null;
            }
            foreach (var segment in this.segments)
            {
                segment.Remove();
                segment.Dispose();
            }
            this.segments.Clear();
            if (this.overview != null)
            {
                this.overview.Remove();
                this.overview.Dispose();
                this.overview = null;
            }
            if (this.locationsBounds != null)
            {
                // The bounds are only a value and were never added to the map, so they are
                // disposed without Remove.
                this.locationsBounds.Dispose();
                this.locationsBounds = null;
            }
            if (this.startMarker != null)
            {
                this.startMarker.Remove();
                this.startMarker = null;
            }
            if (this.endMarker != null)
            {
                this.endMarker.Remove();
                this.endMarker = null;
            }
            // Setting these to null makes pending posted actions skip their work until Update sets
            // them again.
            this.map = null;
            this.mapFragment = null;
        }

        /// <summary>
        /// A null routeInfo leaves the current drawing untouched. Otherwise the route is stored
        /// before the map check, so it is kept even when there is no map or fragment view to draw
        /// on yet.
        /// </summary>
        void ChangeRouteInfo(RouteInfo routeInfo)
        {
            if (routeInfo == null)
            {
                return;
            }
            this.routeInfo = routeInfo;
            if (this.mapFragment == null ||
                this.mapFragment.View == null ||
                this.map == null)
            {
                return;
            }
            // The posted action runs later on the view's UI thread and reads this.routeInfo at
            // that time, not at posting time.
            this.mapFragment.View.Post(() =>
            {
                var locationsBoundsBuilder = new LatLngBounds.Builder();

                var markerOptions = new MarkerOptions();
                // The anchor (0.5, 1) puts the icon's bottom centre on the coordinate, so the icon
                // sits on the point like a pin.
                markerOptions
                    .Anchor(0.5f, 1)
                    .SetAlpha(0.8f)
                    .Draggable(false);

                using (var endPosition = new LatLng(this.routeInfo.EndLat, this.routeInfo.EndLon))
                {
                    locationsBoundsBuilder.Include(endPosition);
                    markerOptions.SetPosition(endPosition);
                }

                // Looks up the end place through the app's content provider call and parses the
                // returned JSON to get the place's name and type.
                var loc_Path = this.mapFragment.Activity.ContentResolver.Call(PlaceDataProvider.ContentUri, PlaceDataProvider.GetPlaceMethod, this.routeInfo.EndPlaceID, null);
                var endLocation = PlaceData.CreateFromJson(loc_Path.GetString(PlaceDataProvider.GetPlaceKey));
                markerOptions.SetTitle(endLocation.Name);
                int endRes;
                // Work and Home get their own icons. Any other type falls back to the generic
                // marker.
                switch (endLocation.Type)
                {
                    case PlaceType.Work:
                        endRes = Resource.Drawable.ic_work;
                        break;
                    case PlaceType.Home:
                        endRes = Resource.Drawable.ic_home;
                        break;
                    default:
                        endRes = Resource.Drawable.marker;
                        break;
                }
                markerOptions.SetIcon(BitmapDescriptorFactory.FromResource(endRes));
                if (this.mapFragment != null)
                {
                    var resources = this.mapFragment.Resources;
                    // Three snippet lines, joined by newlines: travel time, delay and warnings
                    // count.
                    markerOptions.SetSnippet(
                        RouteInfo.GetTravelTime(resources, this.routeInfo.RouteTime) + "\n" +
                        RouteInfo.GetDelayTime(resources, this.routeInfo.DelayTime) + "\n" +
                        RouteInfo.GetWarningsCount(resources, this.routeInfo.WarningsCount));
                }

                if (this.map != null)
                {
                    this.endMarker = this.map.AddMarker(markerOptions);
                }
                if (endMarker != null)
                {
                    // Opens the info window right away, so the snippet shows without a tap.
                    this.endMarker.ShowInfoWindow();
                }
                markerOptions.Dispose();
                var startMarker = new MarkerOptions();
                startMarker.Anchor(0.5f, 1);
                startMarker.SetAlpha(0.8f);
                startMarker.Draggable(false);
                var newStartPos = new LatLng(this.routeInfo.StartLat, this.routeInfo.StartLon);
                var locationsBuilder = locationsBoundsBuilder.Include(newStartPos);
                var res = Resource.Drawable.marker_start;
                // The start place ID is optional. Without it, or when the lookup gives null, the
                // start keeps the marker_start icon with its bottom anchor.
                if (!string.IsNullOrEmpty(routeInfo.StartPlaceID))
                {
                    var loc_Path1 = this.mapFragment.Activity.ContentResolver.Call(PlaceDataProvider.ContentUri, PlaceDataProvider.GetPlaceMethod, this.routeInfo.StartPlaceID, null);
                    var startLocation = PlaceData.CreateFromJson(loc_Path1.GetString(PlaceDataProvider.GetPlaceKey));
                    if (startLocation != null)
                    {
                        // Any looked-up start place is centred on the point. Only Work and Home
                        // change the icon; other types keep marker_start but still get the centred
                        // anchor.
                        startMarker.Anchor(0.5f, 0.5f);
                        switch (startLocation.Type)
                        {
                            case PlaceType.Work:
                                res = Resource.Drawable.ic_work;
                                break;
                            case PlaceType.Home:
                                res = Resource.Drawable.ic_home;
                                break;
                        }
                    }
                }
                startMarker.SetIcon(BitmapDescriptorFactory.FromResource(res));
                startMarker.SetPosition(newStartPos);
                if (this.map != null)
                {
                    this.startMarker = this.map.AddMarker(startMarker);
                }
                startMarker.Dispose();
                if (this.map != null)
                {
                    // Fits both markers in view. The route bounds move posted by DrawRouteAsync is
                    // queued later, so it normally runs after this one and replaces this fit.
                    using (var bounds = locationsBuilder.Build())
                    {
                        this.map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, this.mapPadding));
                    }
                }
            });
            // Cancels any earlier run before a new token is made, so only the newest run's token
            // stays live.
            if (updateToken != null)
            {
                updateToken.Cancel();
            }
            updateToken = new CancellationTokenSource();
            var token = updateToken.Token;
            // Passing the token to Task.Run keeps the task from starting if it is cancelled first.
            // Once running, the loop checks the token itself.
            Task.Run(() => DrawRouteAsync(token), token);
        }

        /// <summary>
        /// Runs on the thread pool and changes the map only through View.Post. The first phase uses
        /// the overview line to set locationsBounds and move the camera. The second phase turns
        /// each encoded step into one polyline.
        /// </summary>
        async Task DrawRouteAsync(CancellationToken token)
        {
            if (this.routeInfo.EncodedOverviewRoute != null)
            {
                var line = RouteInfoService.Decode(this.routeInfo.EncodedOverviewRoute);
                if (line != null && line.Any())
                {
                    var locationsBoundsBuilder = new LatLngBounds.Builder();
                    foreach (var position in line)
                    {
                        locationsBoundsBuilder.Include(position);
                    }
                    this.locationsBounds = locationsBoundsBuilder.Build();
                    // The decoded points are disposed once the bounds are built from them.
                    foreach (var position in line)
                    {
                        position.Dispose();
                    }
                    line.Clear();

                    if (this.mapFragment != null)
                    {
                        if (this.mapFragment.View != null && this.map != null)
                        {
                            this.mapFragment.View.Post(MoveCameraToBounds);
                        }
                    }
                }
            }

            LatLng prevEnd = null;
            foreach (var encodedSegment in this.routeInfo.EncodedRouteSteps)
            {
                PolylineOptions segmentOptions = null;
                Action drawAction = null;

                // The 10 ms pause spaces out the steps so the line appears bit by bit. Each pause
                // is followed by the check that notices a cancel or a Clear.
                await Task.Delay(10);

                // Ends the whole run. Steps already posted still check the token and the map
                // themselves.
                if (token.IsCancellationRequested ||
                    this.mapFragment == null ||
                    this.mapFragment.View == null ||
                    this.map == null)
                {
                    break;
                }

                // Empty or undecodable steps are skipped and leave prevEnd unchanged, so the next
                // drawn step still joins the last step that was drawn.
                if (!string.IsNullOrEmpty(encodedSegment))
                {
                    var segment = RouteInfoService.Decode(encodedSegment);
                    if (segment != null && segment.Any())
                    {
                        if (prevEnd != null)
                        {
                            // Starting with the previous step's joining point makes consecutive
                            // polylines connect without a gap.
                            segment.Insert(0, prevEnd);
                        }
                        segmentOptions = new PolylineOptions();
                        var mediumPurple = new Color(0x93, 0x70, 0xdb);
                        segmentOptions
                            .Add(segment.ToArray())
                            .InvokeWidth(10)
                            .InvokeColor((int)mediumPurple);

                        if (prevEnd != null)
                        {
                            prevEnd.Dispose();
                            prevEnd = null;
                        }
                        // Keeps the second-to-last point rather than the last, so the next
                        // polyline starts one point back and overlaps this step's final stretch.
                        // For points A, B and C, the next step begins at B.
                        prevEnd = new LatLng(segment[segment.Count - 2].Latitude, segment[segment.Count - 2].Longitude);

                        // The points are disposed once the options and prevEnd have been built
                        // from them.
                        foreach (var position in segment)
                        {
                            position.Dispose();
                        }
                        segment.Clear();

                        if (this.mapFragment != null)
                        {
                            if (this.mapFragment.View != null &&
                                this.map != null)
                            {
                                // Runs later on the UI thread, so it rechecks the map and the
                                // token. segmentOptions is disposed whether or not the line was
                                // added.
                                drawAction = () =>
                                {
                                    if (this.map != null && !token.IsCancellationRequested)
                                    {
                                        segments.Add(this.map.AddPolyline(segmentOptions));
                                    }
                                    segmentOptions.Dispose();
                                };
                                this.mapFragment.View.Post(drawAction);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Posted from DrawRouteAsync. Does nothing when Clear has already run or the overview
        /// produced no bounds.
        /// </summary>
        void MoveCameraToBounds()
        {
            if (this.map != null)
            {
                if (this.locationsBounds != null)
                {
                    this.map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(this.locationsBounds, this.mapPadding));
                }
            }
        }
    }
}
