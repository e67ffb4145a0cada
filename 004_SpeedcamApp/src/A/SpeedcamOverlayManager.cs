/*
 * Binds the abstract overlay manager to this app's resources. Each overridden property hands the
 * base class a layout, view, drawable or string id for the speed, speed-limit, report button,
 * toggle or camera warning overlays. The two methods turn a SpeedcamDistance into a localized type
 * label and a warning icon id, both resolved through the base class's serviceContext.
 */
using System;
using System.Text;
using AndroidServices;
using Model;
using Android.Content;
using Contracts;
using Android.Graphics.Drawables;
using A;

namespace A
{
    class SpeedcamOverlayManager : AOverlayManager
    {
        public SpeedcamOverlayManager(ContextWrapper context, IOverlaySettings settings)
            : base(context, settings)
        {
        }

        /// <summary>
        /// Ids for the current speed overlay: its layout, its background view, two background
        /// drawables, and the speed and unit text views.
        /// </summary>
        protected override int ResourceId_Layout_SpeedOverlay { get { return Resource.Layout.SpeedOverlay; } }
        protected override int ResourceId_SpeedOverlayBackground { get { return Resource.Id.SpeedOverlayBackground; } }
        protected override int DrawableId_SpeedOverlayBackground { get { return Resource.Drawable.speedalert_background_ex; } }
        protected override int DrawableId_SpeedOverlayBackground_Speedalert { get { return Resource.Drawable.speedalert_background; } }
        protected override int ResourceId_textSpeed { get { return Resource.Id.textSpeed; } }
        protected override int ResourceId_textSpeedUnits { get { return Resource.Id.textSpeedUnits; } }

        protected override int ResourceId_Layout_SpeedlimitOverlay { get { return Resource.Layout.SpeedlimitOverlay; } }
        protected override int ResourceId_textSpeedLimit { get { return Resource.Id.textSpeedLimit; } }
        /// <summary>
        /// Sign drawables come in USA and EU styles, each with a lock variant; choosing among them
        /// is not done here.
        /// </summary>
        protected override int ResourceId_Drawable_speed_limit_usa { get { return Resource.Drawable.speed_limit_usa; } }
        protected override int ResourceId_Drawable_speed_limit_eu { get { return Resource.Drawable.speed_limit_eu; } }
        protected override int ResourceId_Drawable_speed_limit_lock_usa { get { return Resource.Drawable.speed_limit_lock_usa; } }
        protected override int ResourceId_Drawable_speed_limit_lock_eu { get { return Resource.Drawable.speed_limit_lock_eu; } }
        protected override int ResourceId_SignSpeedLimit { get { return Resource.Id.SignSpeedLimit; } }

        protected override int ResourceId_Layout_ReportButtonOverlay { get { return Resource.Layout.ReportButtonOverlay; } }
        protected override int ResourceId_ReportButton { get { return Resource.Id.ReportButton; } }

        protected override int ResourceId_Layout_ToggleOverlay { get { return Resource.Layout.ToggleOverlay; } }
        protected override int ResourceId_ToggleButton { get { return Resource.Id.ToggleButton; } }
        protected override int ResourceId_Darawable_ToggleButtonHide { get { return Resource.Drawable.button_down_collapsed; } }
        protected override int ResourceId_Darawable_ToggleButtonShow { get { return Resource.Drawable.button_up_expanded; } }
        protected override int ResourceId_Drawable_DragRect { get { return Resource.Drawable.drag_markers; } }

        protected override int ResourceId_Layout_SpeedcamWarningOverlay { get { return Resource.Layout.SpeedcamWarningOverlay; } }
        protected override int ResourceId_imageWarningIcon { get { return Resource.Id.imageWarningIcon; } } 
        protected override int ResourceId_textWarningStreet { get { return Resource.Id.textWarningStreet; } }
        protected override int ResourceId_textWarningDistance { get { return Resource.Id.textWarningDistance; } }

        /// <summary>
        /// The label is the string resource whose name GetTypeName returns, looked up through
        /// ResourceHelper in serviceContext.
        /// </summary>
        protected override string GetSpeedcamTypeTranslation(SpeedcamDistance speedcam)
        {
            return SpeedCamerasApp.Utilities.ResourceHelper.GetStringByName(serviceContext, speedcam.GetTypeName());
        }

        /// <summary>
        /// A null entry, a null camera or any type not listed below falls back to the generic app
        /// icon, so a drawable id is always returned.
        /// </summary>
        protected override int GetSpeedcamTypeImageIconId(SpeedcamDistance speedcam)
        {
            if (speedcam == null || speedcam.Speedcam == null)
            {
                return Resource.Drawable.icon;
            }

            switch (speedcam.Speedcam.Type)
            {
                case SpeedcamTypeEnum.PoliceVan:
                    return Resource.Drawable.alert_van;
                case SpeedcamTypeEnum.HandHeld:
                    return Resource.Drawable.alert_laser;
                case SpeedcamTypeEnum.HandHeld2013:
                    return Resource.Drawable.alert_police;
                case SpeedcamTypeEnum.ARROW_MOBIL:
                    return Resource.Drawable.alert_policecar;
                case SpeedcamTypeEnum.NastVigorVin:
                    return Resource.Drawable.alert_yellow_camera;
                case SpeedcamTypeEnum.SpeedRedLightCamera:
                    return Resource.Drawable.alert_camtrafficlight;
                default:
                    return Resource.Drawable.icon;
            }
        }

        /// <summary>
        /// Each read fetches the unit string again from serviceContext's resources rather than
        /// caching it.
        /// </summary>
        protected override string Lang_speedunits_Kmh { get { return serviceContext.Resources.GetString(Resource.String.speedunit_kmh); } }
        protected override string Lang_speedunits_Mph { get { return serviceContext.Resources.GetString(Resource.String.speedunit_mph); } }
    }
}
