namespace Model
{    
    /// <summary>
    /// Network type enummeration
    /// </summary>
    public enum NetworkTypeEnum
    {
        /// <summary>
        /// Network type cannot be retrieved
        /// </summary>
        NotDefined = 0,

        /// <summary>
        /// Network type is Wifi
        /// </summary>
        Wifi = 1,

        /// <summary>
        /// Network type is general mobile network
        /// </summary>
        MobileNetwork = 2,

        /// <summary>
        /// No network is connected
        /// </summary>
        Offline = 3
    }
}
