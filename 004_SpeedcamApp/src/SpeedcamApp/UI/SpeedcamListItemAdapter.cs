using Android.Graphics;
using Android.Views;

namespace SpeedcamApp
{
    /// <summary>
    /// Base of a camera entry drawn in a list: it keeps the camera id, and its distance and bearing
    /// difference, both the target values and the values currently shown. Subclasses supply the
    /// icon, opaque or transparent.
    /// </summary>
    internal abstract class SpeedcamListItemAdapter
    {
        protected SpeedcamListItemAdapter(LayoutInflater inflater, ViewGroup parent)
        {
        }

        /// <summary>
        /// Id of the camera.
        /// </summary>
        public int ItemId { get; protected set; }

        /// <summary>
        /// Distance in metres to the camera and bearing difference in degrees, as last reported.
        /// </summary>
        public double TargetDistance { get; set; }
        public double TargetBearingDiff { get; set; }

        /// <summary>
        /// Distance and bearing difference currently shown.
        /// </summary>
        public double CurrentDistance { get; set; }
        public double CurrentBearingDiff { get; set; }

        protected abstract Bitmap getDrawable(bool transparent);
    }
}
