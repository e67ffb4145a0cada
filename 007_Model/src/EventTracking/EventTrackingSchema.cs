using System.Collections.Generic;

namespace Model.EventTracking
{
    /// <summary>
    /// Premium product type
    /// </summary>
    public enum PremiumProductType
    {
        /// <summary>
        /// Unknown is first and is therefore the default value.
        /// </summary>
        Unknown,
        Month,
        Year,
        Lifetime,
        PremiumCountry,
        PremiumCity,
        /// <summary>
        /// Subscription product whose period is not named.
        /// </summary>
        Subscription
    }

    /// <summary>
    /// Menu Item type enum
    /// </summary>
    public enum MainMenuItem
    {
        Triplog,
        Recordings,
        Settings,
        Navigation,
        Premium,
        Help,
        List,
        Dashboard,
        Map,
        HUD,
        Reporting,
        About,
        Exit
    }

    /// <summary>
    /// iFunPro Premium Features
    /// </summary>
    public enum PremiumFeature
    {
        Speedlimits,
        Speedcameras,
        Dashcam,
        HUD,
        Overlay,
        TTS
    }

}
