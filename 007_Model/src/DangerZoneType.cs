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
        FavouriteCopsZone = 3
    }
}
