namespace SpeedcamApp.AndroidComponents.CyradexServices
{
    /// <summary>
    /// Values sent with the map's tracking events.
    /// </summary>
    public static class MileLiaEvents
    {
        /// <summary>Map mode of MapInitialized: flat, north up.</summary>
        public const string MapMode2d = "2D";

        /// <summary>Map mode of MapInitialized: tilted, turning with the heading.</summary>
        public const string MapMode3d = "3D";
    }
}
