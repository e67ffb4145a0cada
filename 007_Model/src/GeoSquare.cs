/*
 * An integer latitude and longitude box that is grown from points, enlarged around itself and
 * tested against points and other boxes. Longitude may wrap: Normalize moves the whole box by
 * 36000000 until LongitudeFrom is within [-18000000, 18000000], so LongitudeTo can pass 18000000,
 * and IsLongitudeInRange then reads the box as crossing that edge. Latitude is clamped rather than
 * wrapped. Only GrowBy and GetSuperSquare normalize; the setters, Grow and the Shift methods store
 * bounds as given.
 */
using System;

namespace Model
{
    public class GeoSquare
    {
        private int latitudeFrom;
        private int latitudeTo;
        private int longitudeFrom;
        private int longitudeTo;

        public GeoSquare()
        {
        }

        /// <summary>
        /// A zero-sized box on the point, which Grow then widens; at zero width IsPointInside
        /// rejects every point, the center included.
        /// </summary>
        public GeoSquare(GeoPosition center)
        {
            LatitudeFrom = center.Latitude;
            LatitudeTo = center.Latitude;
            LongitudeFrom = center.Longitude;
            LongitudeTo = center.Longitude;
        }

        public GeoSquare(GeoSquare other)
        {
            LatitudeFrom = other.LatitudeFrom;
            LatitudeTo = other.LatitudeTo;
            LongitudeFrom = other.LongitudeFrom;
            LongitudeTo = other.LongitudeTo;
        }

        public int LatitudeFrom
        {
            get
            {
                return latitudeFrom;
            }
            set
            {
                latitudeFrom = value;
            }
        }

        public int LatitudeTo
        {
            get
            {
                return latitudeTo;
            }
            set
            {
                latitudeTo = value;
            }
        }

        public int LongitudeFrom
        {
            get
            {
                return longitudeFrom;
            }
            set
            {
                longitudeFrom = value;
            }
        }

        public int LongitudeTo
        {
            get
            {
                return longitudeTo;
            }
            set
            {
                longitudeTo = value;
            }
        }

        public int GetWidth()
        {
            return LongitudeTo - LongitudeFrom;
        }

        public int GetHeight()
        {
            return LatitudeTo - LatitudeFrom;
        }

        public GeoPosition GetCenter()
        {
            // Integer division truncates toward zero: bounds 1 and 4 give 2, and bounds -3 and 0
            // give -1.
            return new GeoPosition((LatitudeFrom + LatitudeTo)/2, (LongitudeFrom + LongitudeTo)/2);
        }

        public GeoSphere BoundingSphere()
        {
            GeoPosition center = new GeoPosition((LatitudeFrom + LatitudeTo)/2, (LongitudeFrom + LongitudeTo)/2);
            int halfWidth = GetWidth()/2;
            int halfHeight = GetHeight()/2;
            // Half the diagonal, truncated: halves 3 and 4 give 5. The long casts stop the squares
            // overflowing int once a half exceeds 46340.
            int radius = (int) Math.Sqrt((long) halfWidth*halfWidth + (long) halfHeight*halfHeight);
            return new GeoSphere(center, radius);
        }

        /// <summary>
        /// Plain comparisons with no wrap handling, so points fed in any order yield each
        /// coordinate's minimum and maximum.
        /// </summary>
        public void Grow(GeoPosition pos)
        {
            if (LatitudeFrom > pos.Latitude)
            {
                LatitudeFrom = pos.Latitude;
            }
            if (LatitudeTo < pos.Latitude)
            {
                LatitudeTo = pos.Latitude;
            }
            if (LongitudeFrom > pos.Longitude)
            {
                LongitudeFrom = pos.Longitude;
            }
            if (LongitudeTo < pos.Longitude)
            {
                LongitudeTo = pos.Longitude;
            }
        }

        /// <summary>
        /// Each axis grows by 2*add before normalizing; latitude clamping can take back part of
        /// that gain.
        /// </summary>
        public void GrowBy(int add)
        {
            LongitudeFrom = LongitudeFrom - add;
            LongitudeTo = LongitudeTo + add;
            LatitudeFrom = LatitudeFrom - add;
            LatitudeTo = LatitudeTo + add;
            Normalize();
        }

        public GeoSquare GetSuperSquare()
        {
            // Adding the size on both sides gives three times the size around the same center:
            // latitude 10..20 becomes 0..30.
            int height = Math.Abs(LatitudeTo - LatitudeFrom);
            int width = Math.Abs(LongitudeTo - LongitudeFrom);
            GeoSquare superSquare = new GeoSquare();
            superSquare.LatitudeFrom = LatitudeFrom - height;
            superSquare.LatitudeTo = LatitudeTo + height;
            superSquare.LongitudeFrom = LongitudeFrom - width;
            superSquare.LongitudeTo = LongitudeTo + width;
            GeoSquare geoSquare = superSquare;
            geoSquare.Normalize();
            return geoSquare;
        }

        private void Normalize()
        {
            // Both longitude bounds move together, keeping the width: -19000000..-17000000 becomes
            // 17000000..19000000.
            while (LongitudeFrom < -18000000)
            {
                ShiftX(36000000);
            }
            while (LongitudeFrom > 18000000)
            {
                ShiftX(-36000000);
            }
            // Runs at most once, because it sets LatitudeFrom to the very bound it tests.
            while (LatitudeFrom < -9000000)
            {
                LatitudeFrom = -9000000;
            }
            while (LatitudeFrom > 9000000)
            {
                ShiftY(-18000000);
            }
            // Clamping keeps the bounds in order; a box 8000000..9500000 ends as 8000000..9000000.
            LatitudeTo = Math.Min(9000000, Math.Max(-9000000, LatitudeTo));
            LatitudeFrom = Math.Min(9000000, Math.Max(-9000000, LatitudeFrom));
        }

        public void ShiftX(int x)
        {
            LongitudeFrom = LongitudeFrom + x;
            LongitudeTo = LongitudeTo + x;
        }

        public void ShiftY(int y)
        {
            LatitudeFrom = LatitudeFrom + y;
            LatitudeTo = LatitudeTo + y;
        }

        public bool IsPointInside(GeoPosition pos)
        {
            if (pos.IsValid())
            {
                return IsInside(pos.Latitude, pos.Longitude);
            }
            return false;
        }

        private bool IsInside(int latitude, int longitude)
        {
            // Latitude bounds are inclusive; the longitude test rejects every point for a
            // zero-width box.
            if (latitude < LatitudeFrom || latitude > LatitudeTo)
            {
                return false;
            }
            if (!IsLongitudeInRange(LongitudeFrom, LongitudeTo, longitude))
            {
                return false;
            }
            return true;
        }

        public bool Intersects(GeoSquare other)
        {
            if (LatitudeFrom > other.LatitudeTo || LatitudeTo < other.LatitudeFrom)
            {
                return false;
            }
            // A zero-width box is tested as one longitude inside the other range; when both boxes
            // have zero width this returns false, as the other range is empty too.
            if (GetWidth() == 0)
            {
                return IsLongitudeInRange(other.LongitudeFrom, other.LongitudeTo, LongitudeFrom);
            }
            if (other.GetWidth() == 0)
            {
                return IsLongitudeInRange(LongitudeFrom, LongitudeTo, other.LongitudeFrom);
            }
            // Shared longitude edges do not count, so 0..10 against 10..20 gives false, while
            // shared latitude edges do count.
            if (!LongitudeRangesOverlap(LongitudeFrom, LongitudeTo, other.LongitudeFrom, other.LongitudeTo))
            {
                return false;
            }
            return true;
        }

        public bool IntersectsArea(GeoSquare other)
        {
            // Strict comparisons on raw bounds with no wrap handling, so boxes sharing only an
            // edge never count.
            if (other.LatitudeFrom < LatitudeTo && other.LatitudeTo > LatitudeFrom && other.LongitudeFrom < LongitudeTo && other.LongitudeTo > LongitudeFrom)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty range (from equal to to) contains nothing. A longitude above 18000000 is first
        /// moved down by 36000000. Once to reaches 18000000 the range wraps: 17000000..19000000
        /// accepts 17500000 by the first test and 18500000, read as -17500000, by the second.
        /// </summary>
        private bool IsLongitudeInRange(int from, int to, int longitude)
        {
            if (to == from)
            {
                return false;
            }
            if (longitude > 18000000)
            {
                longitude -= 36000000;
            }
            if (to < 18000000)
            {
                return longitude >= from && !(longitude > to);
            }
            return longitude >= from || !(longitude > to - 36000000);
        }

        private bool LongitudeRangesOverlap(int from, int to, int otherFrom, int otherTo)
        {
            if (from == to || otherFrom == otherTo)
            {
                return false;
            }
            // Probes one unit inside each end of each range against the other range, so a shared
            // endpoint alone is not an overlap.
            return IsLongitudeInRange(from, to, otherFrom + 1) || IsLongitudeInRange(from, to, otherTo - 1) ||
                   IsLongitudeInRange(otherFrom, otherTo, from + 1) || IsLongitudeInRange(otherFrom, otherTo, to - 1);
        }

        private bool LongitudeRangeIncludes(int from, int to, int otherFrom, int otherTo)
        {
            // Lets a zero-width range include an identical one, which IsLongitudeInRange would
            // reject as empty.
            if (from == otherFrom && to == otherTo)
            {
                return true;
            }
            // Samples the start, midpoint and end of the other range; for 10..20 the midpoint is
            // 15, and all three must lie in this range.
            int middle = otherFrom + (otherTo - otherFrom)/2;
            if (IsLongitudeInRange(from, to, otherFrom) && IsLongitudeInRange(from, to, middle) && IsLongitudeInRange(from, to, otherTo))
            {
                return true;
            }
            return false;
        }

        public bool IncludesAllOf(GeoSquare other)
        {
            if (LatitudeTo < other.LatitudeTo || LatitudeFrom > other.LatitudeFrom)
            {
                return false;
            }
            if (!LongitudeRangeIncludes(LongitudeFrom, LongitudeTo, other.LongitudeFrom, other.LongitudeTo))
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            // The bounds fill the format from A.ND.K(238) in the order latitude from, latitude to,
            // longitude from, longitude to.
            return String.Format(A.ND.K(238), new Object[]
            {
                LatitudeFrom,
                LatitudeTo,
                LongitudeFrom,
                LongitudeTo
            });
        }
    }
}
