namespace Model
{
    /// <summary>
    /// List of danger zone used in sctrictly favourite cops mode
    /// </summary>
    public enum DangerZoneType : byte
    {
        /// <summary>
        /// Datanger zones are only speedcams
        /// </summary>
        DangerZone = 1,
        /// <summary>
        /// Datanger zones are sppedcams + all other types
        /// </summary>
        ZoneSpeedCamera = 2,
        /// <summary>
        /// Datanger zones and favourite cops
        /// </summary>
        FavouriteCopsZone = 3,
        /// <summary>
        /// Section (average-speed) measurement zone. Named only by the app; the offline database
        /// has no known code for it, so the value is kept clear of 1 to 3.
        /// </summary>
        SECTION_MEASUREMENT = 101,
        /// <summary>
        /// Shifted lane markings (road works). No known database code.
        /// </summary>
        VerlaufendeFahrbahnmarkierung = 102,
        /// <summary>
        /// Construction site. No known database code.
        /// </summary>
        ComplaintsConstructionSiteSpeedKm0 = 103
    }
}
