using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;

namespace SpeedcamApp.AndroidComponents.Radar
{
    /// <summary>
    /// A blip of the radar screen: the A.RadarItem animation and drawing, plus the state the radar
    /// fragment works out for each frame.
    /// </summary>
    internal abstract class RadarItemBaseClass : A.RadarItem
    {
        /// <summary>
        /// Metres covered by the radar; the outer ring stands for 30 km.
        /// </summary>
        private const double RadarRange = 30000;

        /// <summary>
        /// Decoded once per drawable and shared by every item for the life of the process.
        /// </summary>
        private static readonly Dictionary<int, Bitmap> ImageCache = new Dictionary<int, Bitmap>();

        /// <summary>
        /// One of the items the fragment ranks nearest ahead.
        /// </summary>
        public bool IsHighPriority { get; set; }

        /// <summary>
        /// Set by the fragment on each frame when the item falls inside the radar view.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// The item is within the radar's range.
        /// </summary>
        public bool ShowInRadar
        {
            get { return CurrentDistance <= RadarRange; }
        }

        /// <summary>
        /// A new item starts at its place instead of moving out from the centre.
        /// </summary>
        protected RadarItemBaseClass(int itemId, double distance, double bearingDiff, LayoutInflater layoutInflater, ViewGroup viewGroup)
            : base(layoutInflater, viewGroup)
        {
            ItemId = itemId;
            CurrentDistance = distance;
            CurrentBearingDiff = bearingDiff;
            SetTarget(distance, bearingDiff);
        }

        protected static Bitmap GetCachedImage(Resources resources, int drawableId)
        {
            lock (ImageCache)
            {
                Bitmap bitmap;
                if (!ImageCache.TryGetValue(drawableId, out bitmap))
                {
                    bitmap = BitmapFactory.DecodeResource(resources, drawableId);
                    ImageCache.Add(drawableId, bitmap);
                }
                return bitmap;
            }
        }
    }
}
