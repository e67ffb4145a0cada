/*
 * Premium teaser screens, with fixed numeric values 0 to 5.
 */
namespace SpeedcamApp.AndroidComponents.Teaser
{
    public enum TeaserScreenEnum
    {
        HUD = 0,
        Blackbox = 1,
        Speedlimits = 2,
        SpeedCameras = 3,
        Overlay = 4,
        TTS = 5,
    }
}
