using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Model;

namespace SpeedcamApp.AndroidComponents.Radar
{
    /// <summary>
    /// A camera on the radar. Its image shows the kind of camera: orange for the camera being
    /// warned about, blue otherwise.
    /// </summary>
    internal class RadarClassPoint : RadarItemBaseClass
    {
        private readonly Resources _resources;
        private readonly int _imageBlue;
        private readonly int _imageOrange;

        public RadarClassPoint(SpeedcamDistance speedcam, LayoutInflater layoutInflater, ViewGroup viewGroup)
            : base(speedcam.Speedcam.SpeedcamId, speedcam.Distance, speedcam.BearingDiff, layoutInflater, viewGroup)
        {
            // The resources are kept from the inflater's context because GetImage runs after
            // construction and needs them to load the drawable.
            _resources = layoutInflater.Context.Resources;
            switch (speedcam.Speedcam.Type)
            {
                // Both red-light kinds share one pair of images.
                case SpeedcamTypeEnum.RedLightCamera:
                case SpeedcamTypeEnum.SpeedRedLightCamera:
                    _imageBlue = Resource.Drawable.radar_redlight_blue;
                    _imageOrange = Resource.Drawable.radar_redlight_orange;
                    break;
                case SpeedcamTypeEnum.CopsPlace:
                    _imageBlue = Resource.Drawable.radar_police_blue;
                    _imageOrange = Resource.Drawable.radar_police_orange;
                    break;
                case SpeedcamTypeEnum.DangerousPlace:
                    _imageBlue = Resource.Drawable.radar_danger_blue;
                    _imageOrange = Resource.Drawable.radar_danger_orange;
                    break;
                case SpeedcamTypeEnum.Traffic:
                    _imageBlue = Resource.Drawable.radar_traffic_blue;
                    _imageOrange = Resource.Drawable.radar_traffic_orange;
                    break;
                case SpeedcamTypeEnum.Closure:
                    _imageBlue = Resource.Drawable.radar_closure_blue;
                    _imageOrange = Resource.Drawable.radar_closure_orange;
                    break;
                case SpeedcamTypeEnum.Schoolzone:
                    _imageBlue = Resource.Drawable.radar_school_blue;
                    _imageOrange = Resource.Drawable.radar_school_orange;
                    break;
                // Every other type falls back to the speedcam images, so both image fields are set
                // whatever the type.
                default:
                    _imageBlue = Resource.Drawable.radar_speedcam_blue;
                    _imageOrange = Resource.Drawable.radar_speedcam_orange;
                    break;
            }
        }

        /// <summary>
        /// isMirrored picks the orange image, otherwise the blue one; both ids were fixed from the
        /// camera's type in the constructor.
        /// </summary>
        protected override Bitmap GetImage(bool isMirrored)
        {
            return GetCachedImage(_resources, isMirrored ? _imageOrange : _imageBlue);
        }
    }
}
