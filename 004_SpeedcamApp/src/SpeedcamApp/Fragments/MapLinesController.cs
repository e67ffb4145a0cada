/*
 * Draws on a Google map once it is ready and keeps a short trail of GPS fixes on it.
 * MapBaseController asks its MapFragment for the map asynchronously in its constructor and stores
 * it in OnMapReady; until then _map is null, so the Draw helpers must not be called.
 * GpsTrackerController adds one small blue circle per location update and removes the oldest, so
 * at most twenty stay on the map. UnregisterMap removes and disposes all of them.
 */
namespace SpeedcamApp.Fragments
{
    using System;
    using System.Collections.Generic;
    using Android.Content;
    using Android.Database;
    using Android.Gms.Maps;
    using Android.Gms.Maps.Model;
    using Android.Graphics;
    using Android.OS;
    using Android.Util;
    using Android.Views;
    using Model;
    using Android.Locations;
    using Android.App;
    using AndroidWeApi = Android.Webkit;
    using Location = Android.Locations.Location;
    using SpeedcamApp.Widget;

    internal abstract class MapBaseController : Java.Lang.Object, IOnMapReadyCallback
    {
        protected MapFragment _map_fragment;
        protected GoogleMap _map;

        /// <summary>
        /// With a null fragment no map is ever requested, so _map stays null and subclasses must
        /// check it before drawing.
        /// </summary>
        protected MapBaseController(MapFragment fragment)
        {
            _map_fragment = fragment;

            if (_map_fragment != null)
            {
                _map_fragment.GetMapAsync(this);
            }
        }

        public abstract void UnregisterMap();

        public abstract void UpdateCurrentGpsLocation(GpsLocation gpsLocationModel);

        public void OnMapReady(GoogleMap map)
        {
            _map = map;
        }

        /// <summary>
        /// Builds circle options and adds them to the current map. The radius is in meters, as
        /// Google Maps circles use, and zIndex orders this shape against other overlays, with
        /// higher values on top.
        /// </summary>
        protected Circle DrawCircle(LatLng center, double radius, Color color, float strokeWidht, float zIndex = 0.0f)
        {
            CircleOptions circleOptions = new CircleOptions();
            circleOptions.InvokeCenter(center);
            circleOptions.InvokeRadius(radius);
            circleOptions.InvokeStrokeWidth(strokeWidht);
            circleOptions.InvokeStrokeColor(color);
            circleOptions.InvokeZIndex(zIndex);

            return _map.AddCircle(circleOptions);
        }

        /// <summary>
        /// Same pattern as DrawCircle for an open line through the points in order; DrawPoly below
        /// closes the points into a polygon that has only a stroke set.
        /// </summary>
        protected Polyline DrawLine(LatLng[] points, Color color, float width, float zIndex = 0.0f)
        {
            PolylineOptions polyLine = new PolylineOptions();
            polyLine.InvokeColor(color);
            polyLine.InvokeWidth(width);
            polyLine.InvokeZIndex(zIndex);

            polyLine.Add(points);

            return _map.AddPolyline(polyLine);
        }

        protected Polygon DrawPoly(LatLng[] points, Color color, float width, float zIndex = 0.0f)
        {
            PolygonOptions polyOptions = new PolygonOptions();

            polyOptions.Add(points);
            polyOptions.InvokeStrokeColor(color);
            polyOptions.InvokeStrokeWidth(width);
            polyOptions.InvokeZIndex(zIndex);

            return _map.AddPolygon(polyOptions);
        }

    }

    internal class GpsTrackerController : MapBaseController
    {
        const int _MAX_LOCATION_POINTS = 20;
        readonly System.Collections.Generic.IList<Circle> _gps_track_points = new System.Collections.Generic.List<Circle>();

        public GpsTrackerController(MapFragment fragment) : base(fragment)
        {
        }

        public override void UpdateCurrentGpsLocation(GpsLocation gpsLocationModel)
        {
            // Skips updates until the map has arrived and the fragment has a view, because the
            // drawing is posted to that view's message queue.
            if (_map_fragment == null || _map_fragment.View == null || _map == null)
                return;

            // Posting runs the drawing on the UI thread, which map calls require.
            _map_fragment.View.Post(() =>
            {
                LatLng gpsLocation = new LatLng(gpsLocationModel.Lat, gpsLocationModel.Lon);
                _gps_track_points.Add(DrawCircle(gpsLocation, 1.0, Color.Blue, 1.0f, 1.0f));
                // Trims oldest first. With twenty circles present, the twenty-first fix raises the
                // count to 21, so the first circle is removed from the map and then from the list,
                // leaving 20.
                while (_gps_track_points.Count > _MAX_LOCATION_POINTS)
                {
                    _gps_track_points[0].Remove();
                    _gps_track_points.RemoveAt(0);
                }
            });
        }

        public override void UnregisterMap()
        {
            // Removes each circle from the map and releases its Java peer before the list is
            // cleared, so a later update starts a fresh trail.
            foreach (Circle circle in _gps_track_points)
            {
                circle.Remove();
                circle.Dispose();
            }
            _gps_track_points.Clear();
        }
    }
}
