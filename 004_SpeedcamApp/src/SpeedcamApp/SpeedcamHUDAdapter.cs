/*
 * Supplies HUD list items for single speed cameras and chooses each item's icon from the camera's
 * type. Bitmaps are decoded once per type into a static cache that all items share, holding an
 * opaque and a transparent variant. getDrawable, the override of the base adapter's hook, returns
 * one of the two from that cache.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Model;
using System.Collections.Generic;
namespace SpeedcamApp
{
    class SpeedcamHUDAdapter : SpeedcamListItemAdapter
    {
        /// <summary>
        /// Cache keyed by camera type; each Pair holds the opaque bitmap as First and the
        /// transparent one as Second. Entries are added on first use and kept for the lifetime of
        /// the class.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Model.SpeedcamTypeEnum, global::Android.Util.Pair> drawables = new System.Collections.Generic.Dictionary<Model.SpeedcamTypeEnum, global::Android.Util.Pair>();
        private Model.SpeedcamTypeEnum type;

        public SpeedcamHUDAdapter(Model.SpeedcamDistance sp, Android.Views.LayoutInflater inflater, Android.Views.ViewGroup parent) 
            : base(inflater, parent)
        {
            this.ItemId = sp.Speedcam.SpeedcamId;
            this.type = sp.Speedcam.Type;
            // Target and current values start out equal, so there is no initial gap between them.
            this.TargetDistance = sp.Distance;
            this.TargetBearingDiff = sp.BearingDiff;
            this.CurrentBearingDiff = sp.BearingDiff;
            this.CurrentDistance = sp.Distance;
            // Only the first item of a given type decodes bitmaps; later items of that type reuse
            // the cached pair.
            if (!drawables.ContainsKey(type)) {
                int i = getDrawableIdForType(type, false);
                global::Android.Graphics.Bitmap bitmap = global::Android.Graphics.BitmapFactory.DecodeResource(inflater.Context.Resources, i);
                int j = getDrawableIdForType(type, true);
                global::Android.Graphics.Bitmap transparentBitmap = global::Android.Graphics.BitmapFactory.DecodeResource(inflater.Context.Resources, j);
                drawables.Add(type, new global::Android.Util.Pair(bitmap, transparentBitmap));
            }
        }

        /// <summary>
        /// Maps camera types onto shared icon pairs, e.g. RedLightCamera, RedLightSpeedcam and
        /// RailwayCrossing all use the redlight icons. Types not listed fall through to the
        /// speedtrap icons, the same pair CopsPlace uses.
        /// </summary>
        private static int getDrawableIdForType(SpeedcamTypeEnum type, bool transparent)
        {
            switch (type)
            {
                case SpeedcamTypeEnum.SpeedCamera:
                case SpeedcamTypeEnum.SpeedcamOnTraffic:
                    if (!transparent)

                        return Resource.Drawable.speedcam_50_ag;

                    return Resource.Drawable.speedcam_50_ag_transparent;

                case SpeedcamTypeEnum.SpeedRedLightCamera:
                case SpeedcamTypeEnum.UnknownSpeedcam:
                case SpeedcamTypeEnum.TimeControlMaxSpeed:
                    if (!transparent)

                        return Resource.Drawable.speedcam_50_r;

                    return Resource.Drawable.speedcam_50_r_transparent;

                case SpeedcamTypeEnum.CopsPlace:
                    if (!transparent)

                        return Resource.Drawable.speedtrap_50;

                    return Resource.Drawable.speedtrap_50_transparent;


                case SpeedcamTypeEnum.RedLightCamera:
                case SpeedcamTypeEnum.RedLightSpeedcam:
                case SpeedcamTypeEnum.RailwayCrossing:
                    if (!transparent)

                        return Resource.Drawable.redlight_50;

                    return Resource.Drawable.redlight_50_transparent;


                case SpeedcamTypeEnum.TrafficLights:
                    if (!transparent)

                        return Resource.Drawable.traffic_ligths_50;

                    return Resource.Drawable.traffic_ligths_50_transparent;


                case SpeedcamTypeEnum.BlackBox:
                    if (!transparent)

                        return Resource.Drawable.blackbox;

                    return Resource.Drawable.blackbox_transparent;


                case SpeedcamTypeEnum.Compare:
                    if (!transparent)

                        return Resource.Drawable.compare_thumb;

                    return Resource.Drawable.compare_thumb_transparent;
 
            }
            if (!transparent)
                return Resource.Drawable.speedtrap_50;

            return Resource.Drawable.speedtrap_50_transparent;
        }

        protected override Bitmap getDrawable(bool transparent)
        {
            // Relies on the constructor having cached an entry for this item's type. Pair holds
            // Java objects, so the result is cast back to Bitmap.
            return (Bitmap)(transparent ? drawables[type].Second : drawables[type].First);
        }
    }
}
