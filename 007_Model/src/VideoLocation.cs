using System;

namespace Model
{
    /// <summary>
    /// Video location and when it was recorded
    /// </summary>
    public class VideoLocation
    {
        /// <summary>
        /// Video location
        /// </summary>
        public GpsLocation Location { get; set; }

        /// <summary>
        /// Time of the video frame in current position
        /// </summary>
        public DateTimeOffset Time { get; set; }

        /// <summary>
        /// COnstructor for video location
        /// </summary>
        public VideoLocation()
        {
            // The current local time is a default that callers can overwrite.
            Time = DateTimeOffset.Now;
        }

        /// <summary>
        /// Constructor video location with locaiton initializer
        /// </summary>
        /// <param name="gpsLocation">Gets the video location</param>
        public VideoLocation(GpsLocation gpsLocation):this()
        {
            Location = gpsLocation;
           
        }
    }
}
