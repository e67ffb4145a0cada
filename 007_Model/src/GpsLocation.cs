/*
 * Holds one position fix as plain settable values: coordinates, speed, accuracy, bearing, time,
 * altitude and vertical accuracy, with a Has flag beside each optional value. Nothing ties a flag
 * to its value, so readers must check the flag themselves. Coordinates start at double.MaxValue as
 * an unset marker, and IsValid checks for it.
 */
using System;

namespace Model
{
    public class GpsLocation
    {
        /// <summary>
        /// Lat and Lon hold double.MaxValue, set by the constructor, to mean no coordinate yet.
        /// </summary>
        private double lat;
        private double lon;
        private float speed;
        private float accuracy;
        private short bearing;
        /// <summary>
        /// The Has flags start false, so a new instance claims no bearing, altitude, accuracy,
        /// vertical accuracy or speed even though those values read as zero.
        /// </summary>
        private bool hasBearing;
        private long time;
        private double altitude;
        private bool hasAltitude;
        private bool hasAccuracy;
        private double verticalAccuracy;
        private bool hasVerticalAccuracy;
        private bool hasSpeed;

        /// <summary>
        /// Only the coordinates get the marker; every other value starts at its type's default.
        /// </summary>
        public GpsLocation()
        {
            Lat = double.MaxValue;
            Lon = double.MaxValue;
        }

        public double Lat
        {
            get
            {
                return lat;
            }
            set
            {
                lat = value;
            }
        }

        public double Lon
        {
            get
            {
                return lon;
            }
            set
            {
                lon = value;
            }
        }

        public float Speed
        {
            get
            {
                return speed;
            }
            set
            {
                speed = value;
            }
        }

        public float Accuracy
        {
            get
            {
                return accuracy;
            }
            set
            {
                accuracy = value;
            }
        }

        public short Bearing
        {
            get
            {
                return bearing;
            }
            set
            {
                bearing = value;
            }
        }

        public bool HasBearing
        {
            get
            {
                return hasBearing;
            }
            set
            {
                hasBearing = value;
            }
        }

        public long Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

        public double Altitude
        {
            get
            {
                return altitude;
            }
            set
            {
                altitude = value;
            }
        }

        public bool HasAltitude
        {
            get
            {
                return hasAltitude;
            }
            set
            {
                hasAltitude = value;
            }
        }

        public bool HasAccuracy
        {
            get
            {
                return hasAccuracy;
            }
            set
            {
                hasAccuracy = value;
            }
        }

        public double VerticalAccuracy
        {
            get
            {
                return verticalAccuracy;
            }
            set
            {
                verticalAccuracy = value;
            }
        }

        public bool HasVerticalAccuracy
        {
            get
            {
                return hasVerticalAccuracy;
            }
            set
            {
                hasVerticalAccuracy = value;
            }
        }

        public bool HasSpeed
        {
            get
            {
                return hasSpeed;
            }
            set
            {
                hasSpeed = value;
            }
        }

        public bool IsValid()
        {
            // Both coordinates must be set, so setting only Lat leaves the fix invalid. Any other
            // value, NaN and infinity included, passes.
            if (Lat != double.MaxValue && Lon != double.MaxValue)
            {
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            // The format from A.ND.K(285) receives all thirteen values in the order the properties
            // are declared, so placeholders 0 to 12 follow that order.
            return String.Format(A.ND.K(285), new Object[]
            {
                Lat,
                Lon,
                Speed,
                Accuracy,
                Bearing,
                HasBearing,
                Time,
                Altitude,
                HasAltitude,
                HasAccuracy,
                VerticalAccuracy,
                HasVerticalAccuracy,
                HasSpeed
            });
        }
    }
}
