/*
 * The four dashboards, with fixed values 0 to 3. MainActivity's dashboard-selected callback
 * receives one of these.
 */
using Android.Util;
using Android.Widget;
using Android.Content;

using SpeedcamApp.Widget;
using Android.OS;
using Android.Views.Animations;
using SpeedcamApp.AndroidComponents;
using Android.Views;

namespace SpeedcamApp
{
    public enum DashboardEnum
    {
        Radar = 0,
        Map = 1,
        Dashcam = 2,
        HUD = 3,
    }
}
