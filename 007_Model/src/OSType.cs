namespace Model
{
    /// <summary>
    /// OperatingSystem type
    /// </summary>
    public enum OSType : byte
    {
        /// <summary>
        /// Android OS Type
        /// </summary>
        aOS = 1,
        /// <summary>
        /// iOS Type
        /// </summary>
        iOS = 2,
        /// <summary>
        /// Windows phone OS type
        /// </summary>
        WP = 3
    }
}
