using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Model;

namespace SpeedcamApp.AndroidComponents.Radar
{
    /// <summary>
    /// A danger zone on the radar: orange for the zone being warned about, blue otherwise.
    /// </summary>
    internal class RadarClassDangerZone : RadarItemBaseClass
    {
        private readonly Resources _resources;

        public RadarClassDangerZone(DangerZone dangerZone, LayoutInflater layoutInflater, ViewGroup viewGroup)
            : base(dangerZone.Id, dangerZone.Distance, dangerZone.BearingDiff, layoutInflater, viewGroup)
        {
            _resources = layoutInflater.Context.Resources;
        }

        protected override Bitmap GetImage(bool isMirrored)
        {
            return GetCachedImage(_resources, isMirrored ? Resource.Drawable.radar_danger_orange : Resource.Drawable.radar_danger_blue);
        }
    }
}
