using System;
using System.Collections.Generic;
using System.Linq;

namespace Model
{
    /// <summary>
    /// Encapsulates metadata of DashCam video, including video location and time with start and end time.
    /// </summary>
    public class VideoMetadata
    {
        /// <summary>
        /// Start time of video recording
        /// </summary>
        public DateTimeOffset BeginTime { get; set; }
        /// <summary>
        /// End time of video recording
        /// </summary>
        public DateTimeOffset EndTime { get; set; }

        /// <summary>
        /// List of video locations at different time
        /// </summary>
        public IList<VideoLocation> Locations { get; set; }

        /// <summary>
        /// Address of location frm where video recording stared
        /// </summary>
        public string BeginLocationAddress { get; set; }

        /// <summary>
        /// Size of video
        /// </summary>
        public long Size { get; set; }



        /// <summary>
        /// Cloud url of Videometatdata
        /// </summary>
        public string CloudUrl { get; set; }

        /// <summary>
        /// Initiaizes the VideoMetadata object
        /// </summary>
        public VideoMetadata()
        {
            // Starts with an empty list so that locations can be added without a null check.
            Locations = new List<VideoLocation>();
            // The local DateTime is converted to a DateTimeOffset with the local offset.
            BeginTime = DateTime.Now;
        }

        /// <summary>
        /// Video rotation recorded by device.
        /// </summary>
        public short VideoRotation { get; set; }

        /// <summary>
        /// IT represents first valid/known location of object. In case when locaton couldn't be determinated locaiton will be null
        /// </summary>
        /// <returns>First known location</returns>
        public GpsLocation FirstKnownLocation()
        {
            if (Locations == null || Locations.Count == 0)
                return null;
            // Entries without a Location are skipped; the result is null when none has one.
            return Locations.Where(x => x.Location != null).Select(x => x.Location).FirstOrDefault();

        }
    }
}
