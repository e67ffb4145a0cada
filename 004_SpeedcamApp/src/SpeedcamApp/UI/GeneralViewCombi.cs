using Android.Graphics;
using Android.Views;

namespace SpeedcamApp
{
    /// <summary>
    /// Base of a warning entry drawn in a list: it keeps the id of the warned item, and its
    /// distance and bearing difference, both the target values and the values currently shown.
    /// Subclasses supply the icon, for the entry and for the overview.
    /// </summary>
    internal abstract class GeneralViewCombi
    {
        protected GeneralViewCombi(LayoutInflater inflater, ViewGroup list)
        {
        }

        /// <summary>
        /// Id of the warned item, for example the danger zone id.
        /// </summary>
        public int ItemId { get; protected set; }

        /// <summary>
        /// Distance in metres to the item and bearing difference in degrees, as last reported.
        /// </summary>
        public double TargetDistance { get; set; }
        public double TargetBearingDiff { get; set; }

        /// <summary>
        /// Distance and bearing difference currently shown.
        /// </summary>
        public double CurrentDistance { get; set; }
        public double CurrentBearingDiff { get; set; }

        protected abstract Bitmap GetBitmap(bool isOverView);
    }
}
