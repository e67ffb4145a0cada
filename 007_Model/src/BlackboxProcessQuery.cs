namespace Model
{
    /// <summary>
    /// Request constructed from device to obtain current values for Blackbox
    /// Main use intended for Web applications. All information necessary to recreate
    /// devices status reasonably accurately
    /// </summary>
    public class BlackboxProcessQuery
    {
        /// <summary>
        /// Every property starts unset (null or false) until the caller assigns it.
        /// </summary>
        public BlackboxProcessQuery()
        {
        }

        public string DeviceId { get; set; }

        public string Culture { get; set; }

        public bool ImperialUnits { get; set; }
    }
}
