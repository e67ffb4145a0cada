namespace Model
{
    /// <summary>
    /// Cluster pin type
    /// </summary>
    public enum MapPinClusterType
    {
        /// <summary>
        /// Pin with only speedcam
        /// </summary>
        Cam = 0x0,
        /// <summary>
        /// Cluster pin with lowest density
        /// </summary>
        ClusterSmall,
        /// <summary>
        /// Cluster pin with medium density
        /// </summary>
        ClusterMedium,
        /// <summary>
        /// Cluster pin with high density
        /// </summary>
        ClusterLarge
    }

}
