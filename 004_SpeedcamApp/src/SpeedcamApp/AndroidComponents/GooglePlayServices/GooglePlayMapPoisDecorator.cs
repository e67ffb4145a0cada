using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Model;
using SpeedcamApp.Fragments;
using Utils;

namespace SpeedcamApp.AndroidComponents.GooglePlayServices
{
    /// <summary>
    /// Map layer of the danger zones the warning manager is tracking around the driver: the
    /// outline of each zone, red for the zone being warned about and blue for the others. It is
    /// redrawn on every fix.
    /// </summary>
    internal class GooglePlayMapPoisDecorator : MapBaseController
    {
        private readonly IList<Polygon> _zoneOutlines = new List<Polygon>();

        public GooglePlayMapPoisDecorator(MapFragment fragment) : base(fragment)
        {
        }

        public override void UpdateCurrentGpsLocation(GpsLocation gpsLocationModel)
        {
            if (_map_fragment == null || _map_fragment.View == null || _map == null)
                return;

            // Shapes may only be changed on the UI thread.
            _map_fragment.View.Post(Refresh);
        }

        /// <summary>
        /// Removes every outline from the map and empties the list.
        /// </summary>
        public override void UnregisterMap()
        {
            foreach (Polygon outline in _zoneOutlines)
            {
                outline.Remove();
                outline.Dispose();
            }
            _zoneOutlines.Clear();
        }

        private void Refresh()
        {
            if (_map == null || !MainService.Ready || MainService.Instance.SpeedcamWarningManager == null)
                return;

            UnregisterMap();

            var alerted = MainService.Instance.AlertedZone;
            foreach (DangerZone zone in MainService.Instance.SpeedcamWarningManager.GetActualZones().ToList())
            {
                // Corners go around the zone's rectangle in order, so the outline does not cross
                // itself.
                LatLng[] corners = new LatLng[4]
                {
                    new LatLng(GeoUtils.FromCyradexCoordinate(zone.LatitudeMin), GeoUtils.FromCyradexCoordinate(zone.LongitudeMin)),
                    new LatLng(GeoUtils.FromCyradexCoordinate(zone.LatitudeMin), GeoUtils.FromCyradexCoordinate(zone.LongitudeMax)),
                    new LatLng(GeoUtils.FromCyradexCoordinate(zone.LatitudeMax), GeoUtils.FromCyradexCoordinate(zone.LongitudeMax)),
                    new LatLng(GeoUtils.FromCyradexCoordinate(zone.LatitudeMax), GeoUtils.FromCyradexCoordinate(zone.LongitudeMin))
                };
                bool isAlerted = alerted != null && alerted.Id == zone.Id;
                _zoneOutlines.Add(DrawPoly(corners, isAlerted ? Color.Red : Color.Blue, 2, 10));
                foreach (LatLng corner in corners)
                {
                    corner.Dispose();
                }
            }
        }
    }
}
