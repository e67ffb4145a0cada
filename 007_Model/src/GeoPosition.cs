/*
 * Represents an integer latitude/longitude pair with value equality, Int32.MaxValue as an unset
 * marker, and planar vector math. Subtraction yields a difference vector, and its LengthSqr and
 * Length drive DistanceToSqr and DistanceTo. DistanceToSegmentSqr projects the point onto a
 * segment. All distances are in raw coordinate units with no earth curvature, and only BearingTo
 * applies a latitude correction.
 */
namespace Model
{
    using System;

    public class GeoPosition
    {
        public GeoPosition()
        {
            // Both coordinates start at Int32.MaxValue, so IsValid reports the position as unset.
            this.Latitude = Int32.MaxValue;
            this.Longitude = Int32.MaxValue;
        }

        public GeoPosition(Int32 lat, Int32 lon)
        {
            Latitude = lat;
            Longitude = lon;
        }
        
        #region Public Members

        public Int32 Latitude { get; set; }
        public Int32 Longitude { get; set; }

        #endregion

        #region Core Usability methods

        public override string ToString()
        {
            return string.Format("(lat:{0}, lon:{1})", this.Latitude, this.Longitude);
        }

        protected bool Equals(GeoPosition other)
        {
            return this.Latitude == other.Latitude && this.Longitude == other.Longitude;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact-type check keeps a subclass instance from equaling a base instance, even
            // when the coordinates match.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((GeoPosition) obj);
        }

        public override int GetHashCode()
        {
            // Example: (lat 1, lon 2) hashes to 397 ^ 2 = 399, and equal positions always hash
            // alike.
            return (Latitude*397) ^ Longitude;
        }

        #endregion

        #region Operator overriding

        /// <summary>
        /// Check for validity
        /// </summary>
        public bool IsValid()
        {
            if(Latitude != Int32.MaxValue)
            {
                // The position is invalid if either coordinate is still Int32.MaxValue.
                return Longitude != Int32.MaxValue;
            }
            return false;
        }

        public static GeoPosition operator -(GeoPosition pos1, GeoPosition pos2)
        {
            return new GeoPosition(pos1.Latitude - pos2.Latitude, pos1.Longitude - pos2.Longitude);
        }

        /// <summary>
        /// Check for null values and don't compare anything outside of position
        /// </summary>
        public static bool operator ==(GeoPosition pos1, GeoPosition pos2)
        {
            // Reference equality covers both the same instance and both null, and the object casts
            // below keep this operator from calling itself.
            if (ReferenceEquals(pos1, pos2))
            {
                return true;
            }
            // If one is null, but not both, return false.
            if (((object)pos1 == null) || ((object)pos2 == null))
            {
                return false;
            }
            return (pos1.Latitude == pos2.Latitude && pos1.Longitude == pos2.Longitude);
        }

        /// <summary>
        /// Check for null values and don't compare anything outside of position
        /// </summary>
        public static bool operator !=(GeoPosition pos1, GeoPosition pos2)
        {
            if (ReferenceEquals(pos1, pos2))
            {
                return false;
            }
            // If one is null, but not both, return true.
            if (((object)pos1 == null) || ((object)pos2 == null))
            {
                return true;
            }
            // Mirrors operator == so the two operators always give opposite answers.
            if (pos1.Latitude != pos2.Latitude)
                return true;
            return pos1.Longitude != pos2.Longitude;
        }

        #endregion

        #region trasher
        public double LengthSqr()
        {
            // Casting to double before multiplying keeps large coordinates from overflowing Int32;
            // for example, 100000 squared is 1e10.
            return ((double)Longitude*Longitude) + ((double)Latitude*Latitude);
        }
        public double Length()
        {
            return Math.Sqrt((double)LengthSqr());
        }
        /// <summary>
        /// "Distance-To" from input position square
        /// </summary>
        /// <param name="posTo">End position</param>
        /// <returns>Distance from input position square</returns>
        public double DistanceToSqr(GeoPosition posTo)
        {
            return (this - posTo).LengthSqr();
        }
        /// <summary>
        /// "Distance-To" from input position
        /// </summary>
        /// <param name="posTo">End position</param>
        /// <returns>Distance from input position</returns>
        public double DistanceTo(GeoPosition posTo)
        {
            return (this - posTo).Length();
        }
        /// <summary>
        /// "Distance-To" from input segment position square
        /// </summary>
        /// <param name="p1">Start segment position</param>
        /// <param name="p2">End segment position</param>
        /// <returns>Distance from input position square</returns>
        public double DistanceToSegmentSqr(GeoPosition p1, GeoPosition p2)
        {
            // An unset position reports Int32.MaxValue, a large squared distance, instead of a
            // computed one.
            if(!this.IsValid())
                return Int32.MaxValue;

            // http://stackoverflow.com/questions/849211/shortest-distance-between-a-point-and-a-line-segment
            // Return minimum distance between line segment vw and point p
            double dist1, dist2;
            // l2 is the squared length of segment p1-p2. When it is zero, both ends coincide and
            // the squared distance to p1 is returned.
            double l2 = ((double) p2.Longitude - p1.Longitude)*(p2.Longitude - p1.Longitude) +
                        ((double) p2.Latitude - p1.Latitude)*(p2.Latitude - p1.Latitude);
            if (l2 == 0.0)
            {
                dist1 = Longitude - p1.Longitude;
                dist2 = Latitude - p1.Latitude;
                return dist1 * dist1 + dist2 * dist2;  // p1 == p2 case
            }
            // t marks where the point projects along p1 to p2, with 0 at p1 and 1 at p2. Below 0
            // the nearest point is p1, and above 1 it is p2. Example: p1 (0,0), p2 (lat 0, lon 10)
            // and point (lat 3, lon 4) give l2 = 100, t = 40 / 100 = 0.4, projection (0,4) and
            // result 9.
            double t = ((Longitude - p1.Longitude) * ((double) p2.Longitude - p1.Longitude) + (Latitude - p1.Latitude) * ((double) p2.Latitude - p1.Latitude)) / l2;
            if (t < 0.0)
            {
                dist1 = Longitude - p1.Longitude;
                dist2 = Latitude - p1.Latitude;
            }
            else if (t > 1.0)
            {
                dist1 = Longitude - p2.Longitude;
                dist2 = Latitude - p2.Latitude;
            }
            else
            {
                // The int cast truncates the projected coordinates toward zero, so the result can
                // differ slightly from the exact perpendicular distance.
                var projection = new GeoPosition((int) (p1.Latitude + t * ((double) p2.Latitude - p1.Latitude)),
                                                 (int) (p1.Longitude + t * ((double) p2.Longitude - p1.Longitude)));
                dist1 = Longitude - projection.Longitude;
                dist2 = Latitude - projection.Latitude;
            }
            return dist1 * dist1 + dist2 * dist2;
        }

        public double BearingTo(GeoPosition pos)
        {
            // The longitude difference is scaled by the cosine of the target's scaled latitude, so
            // east-west offsets shrink as that latitude grows.
            var doubleLon = (pos.Longitude - Longitude) * Math.Cos(pos.Latitude * .0000001745329252d);
            var doubleLat = (pos.Latitude - Latitude);
            // Atan2 takes the east offset first, so 0 points north and angles grow clockwise. 57.3
            // approximates degrees per radian, so a due-east target gives about 90.
            double result = Math.Atan2(doubleLon, doubleLat) * 57.3f; // DEGREES
            // A negative angle is shifted up by 360 so the result is never negative.
            if (result < 0) 
                result += 360;

            return result;
        }

        #endregion

    }
}
