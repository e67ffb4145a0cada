using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;
using Resource = SpeedcamApp.Resource;

namespace A
{
    /// <summary>
    /// The map's info window for a marker: the default frame, filled with the marker's title and
    /// snippet in the speedcam info-window layout.
    /// </summary>
    partial class InfoWindowAdapter
    {
        /// <summary>
        /// Null leaves the frame to the map, which then asks GetInfoContents for the inside.
        /// </summary>
        public View GetInfoWindow(Marker marker)
        {
            return null;
        }

        /// <summary>
        /// A marker with neither title nor snippet gets no contents, so the map shows its default.
        /// </summary>
        public View GetInfoContents(Marker marker)
        {
            if (string.IsNullOrEmpty(marker.Title) && string.IsNullOrEmpty(marker.Snippet))
            {
                return null;
            }
            View view = layoutInflater.Inflate(Resource.Layout.SpeedcamMapInfoWindow, null);
            using (TextView title = view.FindViewById<TextView>(Resource.Id.speedcamCustomInfoWindowTitle))
            {
                title.Text = marker.Title;
            }
            using (TextView text = view.FindViewById<TextView>(Resource.Id.speedcamCustomInfoWindowText))
            {
                text.Text = marker.Snippet;
            }
            return view;
        }
    }
}
