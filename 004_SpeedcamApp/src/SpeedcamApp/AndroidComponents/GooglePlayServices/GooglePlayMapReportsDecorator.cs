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
    /// Map layer of the cameras the warning manager is tracking around the driver: one dot per
    /// camera, red for the camera being warned about and black for the others. It is redrawn on
    /// every fix.
    /// </summary>
    internal class GooglePlayMapReportsDecorator : MapBaseController
    {
        private const double DotRadius = 10;

        private readonly IList<Circle> _speedcamDots = new List<Circle>();

        public GooglePlayMapReportsDecorator(MapFragment fragment) : base(fragment)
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
        /// Removes every dot from the map and empties the list.
        /// </summary>
        public override void UnregisterMap()
        {
            foreach (Circle dot in _speedcamDots)
            {
                dot.Remove();
                dot.Dispose();
            }
            _speedcamDots.Clear();
        }

        private void Refresh()
        {
            if (_map == null || !MainService.Ready || MainService.Instance.SpeedcamWarningManager == null)
                return;

            UnregisterMap();

            var alerted = MainService.Instance.AlertedSpeedcam;
            foreach (SpeedcamDistance speedcam in MainService.Instance.SpeedcamWarningManager.GetActualSpeedcams().ToList())
            {
                bool isAlerted = alerted != null && alerted.Speedcam.SpeedcamId == speedcam.Speedcam.SpeedcamId;
                using (var center = new LatLng(GeoUtils.FromCyradexCoordinate(speedcam.Speedcam.Latitude), GeoUtils.FromCyradexCoordinate(speedcam.Speedcam.Longitude)))
                {
                    _speedcamDots.Add(DrawCircle(center, DotRadius, isAlerted ? Color.Red : Color.Black, 2, 10));
                }
            }
        }
    }
}
