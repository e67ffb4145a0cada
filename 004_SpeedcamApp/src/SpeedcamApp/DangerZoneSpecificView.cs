/*
 * Builds a list row for one danger zone, copying its id, distance and bearing difference into the
 * base view's target and current values. Each zone type's two icons, one for the overview and one
 * for the specific view, are decoded from resources once and cached in a static map shared by all
 * instances. The overridden GetBitmap then picks the cached icon by the overview flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Graphics = Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using View = Android.Views.View;
using Java.Lang;

namespace SpeedcamApp
{
    internal class DangerZoneSpecificView : GeneralViewCombi
    {
        private readonly DangerZoneType _dangerZoneType;
        /// <summary>
        /// Keyed by zone type: First holds the specific-view bitmap and Second the overview bitmap.
        /// The constructor fills an entry before GetBitmap reads it.
        /// </summary>
        private static readonly Dictionary<DangerZoneType, Pair> Overviewpairs = new Dictionary<DangerZoneType, Pair>();

        public DangerZoneSpecificView(DangerZone dangerZone, LayoutInflater inflater, ViewGroup list) : base(inflater, list)
        {
            ItemId = dangerZone.Id;
            _dangerZoneType = dangerZone.Type;
            TargetDistance = dangerZone.Distance;
            TargetBearingDiff = dangerZone.BearingDiff;
            // The current values start out equal to the targets.
            CurrentBearingDiff = dangerZone.BearingDiff;
            CurrentDistance = dangerZone.Distance;
            // Only the first instance of a type decodes bitmaps; later instances of that type
            // reuse the cached pair.
            if (!Overviewpairs.ContainsKey(_dangerZoneType))
            {
                var iconId = GetIconIdByDangerZone(_dangerZoneType, false);
                var bmpSpecific = Graphics.BitmapFactory.DecodeResource(inflater.Context.Resources, iconId);
                var iconIdOverview = GetIconIdByDangerZone(_dangerZoneType, true);
                var bmpSpecificOverview = Graphics.BitmapFactory.DecodeResource(inflater.Context.Resources, iconIdOverview);
                Overviewpairs.Add(_dangerZoneType, new Pair(bmpSpecific, bmpSpecificOverview));
            }
        }

        private static int GetIconIdByDangerZone(DangerZoneType dangerZone, bool isOverviewIcon)
        {
            switch (dangerZone)
            {
                case DangerZoneType.DangerZone:
                    return isOverviewIcon ? Resource.Drawable.radar_danger_orange : Resource.Drawable.radar_danger_blue;

                case DangerZoneType.VerlaufendeFahrbahnmarkierung:
                    return isOverviewIcon ? Resource.Drawable.radar_speedcam_orange : Resource.Drawable.radar_speedcam_blue;

                case DangerZoneType.ComplaintsConstructionSiteSpeedKm0:
                    return isOverviewIcon ? Resource.Drawable.radar_police_orange : Resource.Drawable.radar_police_blue;

                // Unlisted types fall back to the same icons as DangerZoneType.DangerZone.
                default:
                    return isOverviewIcon ? Resource.Drawable.radar_danger_orange : Resource.Drawable.radar_danger_blue;
            }
        }

        protected override Graphics.Bitmap GetBitmap(bool isOverView)
        {
            // The cast is needed because Pair holds its members as Java objects.
            return ((Graphics.Bitmap) (isOverView
                ? Overviewpairs[_dangerZoneType].Second
                : Overviewpairs[_dangerZoneType].First));
        }
    }
}
