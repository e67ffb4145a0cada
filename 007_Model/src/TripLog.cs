using System;
namespace Model
{
    /// <summary>
    /// Stores one trip information
    /// </summary>
    public class TripLog
    {
        /// <summary>
        /// Unique id of object
        /// </summary>
        public int Id;
        /// <summary>
        /// Location of start
        /// </summary>
        public string Location;
        /// <summary>
        /// Location of end
        /// </summary>
        public string Destination;
        /// <summary>
        /// Triplog distance
        /// </summary>
        public double Distance;
        /// <summary>
        /// Gps location of trip start
        /// </summary>
        public GpsLocation StartLocation;
        /// <summary>
        /// Gps location of trip end
        /// </summary>
        public GpsLocation EndLocation;
        /// <summary>
        /// Trip start time
        /// </summary>
        public DateTime StartTime;
        /// <summary>
        /// Trip end time
        /// </summary>
        public DateTime EndTime;
        /// <summary>
        /// Trip's maximum speed in km/h
        /// </summary>
        public float MaxSpeed;
        /// <summary>
        /// Trip average speed
        /// </summary>
        public float AvgSpeed;
        /// <summary>
        ///  Trip is valid
        /// </summary>
        public bool Valid;
        /// <summary>
        /// Trip selected for deleting
        /// </summary>
        public bool Selected;

        /// <summary>
        /// Initiaizes the trip log object
        /// </summary>
        public TripLog()
        {
            // An Id of -1 marks a trip that has not been given a real id.
            Id = -1;
            Location = String.Empty;
            Destination = String.Empty;
            // Start and end locations begin as empty objects rather than null, so their fields can
            // be read straight away.
            StartLocation = new GpsLocation();
            EndLocation = new GpsLocation();
            Distance = 0.0;
            // A new trip starts as not valid until it is marked otherwise.
            Valid = false;
            MaxSpeed = 0f;
            AvgSpeed = 0f;
        }
    }
}
