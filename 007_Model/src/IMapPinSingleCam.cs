namespace Model
{
    /// <summary>
    ///  Represents a map pin with a single speedcam.
    /// </summary>
    public interface IMapPinSingleCam 
    {
        /// <summary>
        /// Retrieves the associated speedcam object.
        /// </summary>
        SpeedcamApp Speedcam { get; }
    }
}
