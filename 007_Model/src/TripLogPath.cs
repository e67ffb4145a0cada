using System;
using System.Collections.Generic;
using System.Linq;

namespace Model
{
    /// <summary>
    /// Class encapsulates triplog path. 
    /// Triplog path consits of parts. Each part is represented by color and locations. 
    /// </summary>
    public class TripLogPath
    {
        /// <summary>
        /// Color presentation
        /// </summary>
        public struct Color
        {
            /// <summary>
            /// Red
            /// </summary>
            public byte R { get; set; }
            /// <summary>
            /// Green
            /// </summary>
            public byte G { get; set; }
            /// <summary>
            /// Blue
            /// </summary>
            public byte B { get; set; }
            
            /// <summary>
            /// Create color from RGB values
            /// </summary>
            /// <param name="r">Red</param>
            /// <param name="g">Green</param>
            /// <param name="b">Blue</param>
            /// <returns></returns>
            public static Color FromRgb(byte r, byte g, byte b)
            {
                return new Color
                {
                    R = r,
                    G = g,
                    B=b
                };
            }

            /// <summary>
            /// Determines whether the specified System.Object is equal to the current System.Object.
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public override bool Equals(object obj)
            {
                if(obj == null || !(obj is Color))
                    return false;

                Color clr = (Color)obj;

                return R == clr.R && G == clr.G && B == clr.B;
            }

            /// <summary>
            /// Serves as a hash function for a particular type.
            /// </summary>
            /// <returns>A hash code for the current System.Object.</returns>
            public override int GetHashCode()
            {
                // The hash combines all three channels, and colors that are equal always produce
                // the same hash.
                return R + G * 265 + B * 65792;
            }

            /// <summary>
            /// Compares two color objects
            /// </summary>
            /// <param name="color1">Color 1</param>
            /// <param name="color2">Color 2</param>
            /// <returns>If is equal</returns>
            public static bool operator == (Color color1, Color color2)
            {
                return color1.Equals(color2);
            }

            /// <summary>
            /// Compares two color objects
            /// </summary>
            /// <param name="color1">Color 1</param>
            /// <param name="color2">Color 2</param>
            /// <returns>If is not equal</returns>
            public static bool operator != (Color color1, Color color2)
            {
                return !color1.Equals(color2);
            }
        }

        /// <summary>
        /// Color used when there is no speed information
        /// </summary>
        public static readonly Color NoSpeedColor = Color.FromRgb(147, 0, 232);

        /// <summary>
        /// Color scale for speed coloring of Triplog. Scale includes 6 colors
        /// </summary>
        public static readonly Color[] SpeedColorScale = 
        {
            Color.FromRgb(255, 0, 0),
            Color.FromRgb(255, 112, 0),
            Color.FromRgb(255, 192, 0),
            Color.FromRgb(255, 255, 0),
            Color.FromRgb(192, 255, 0),
            Color.FromRgb(0, 255, 0),
        };

        /// <summary>
        /// Class encapsulates the part of the Triplog path. 
        /// Every Triplog has multiple parts, where each part has different color. 
        /// Color is determined by the speed.
        /// </summary>
        public class Part
        {
            /// <summary>
            /// Part color
            /// </summary>
            public Color Color { get; set; }
            /// <summary>
            /// Part locations
            /// </summary>
            public IList<TripLogPoint> Path { get; private set; }

            /// <summary>
            /// Constructor for Triplog part
            /// </summary>
            public Part()
            {
                Path = new List<TripLogPoint>();
            }
        }

        /// <summary>
        /// Maximum speed of entire trip log, it is also used for getting SpeedColorScale unit
        /// </summary>
        public float MaxSpeed { get; private set; }
        /// <summary>
        /// Parts of Triplog
        /// </summary>
        public IList<Part> Parts { get; private set; }

        /// <summary>
        /// Private so that instances are only built through FromPoints, which always sets Parts.
        /// </summary>
        private TripLogPath()
        {
        }
       
        /// <summary>
        /// Gets the speed from Locaiton object
        /// </summary>
        /// <param name="l"></param>
        /// <returns></returns>
        private static float geter_max(TripLogPoint l)
        {
            // Used as the Max selector for the trip's highest speed.
            return l.Location.Speed;
        }

        /// <summary>
        /// Method performs construction of TripLogPath from List of points
        /// </summary>
        /// <param name="enumerablePoints">Enumerable list of locations</param>
        /// <returns></returns>
        public static TripLogPath FromPoints(IEnumerable<TripLogPoint> enumerablePoints)
        {
            if (enumerablePoints == null)
            {
                throw new ArgumentException();
            }

            // The input is materialized once, because it is walked several times and may be a lazy
            // Select from PointsFromString.
            var pointsList = enumerablePoints.ToList();
            if (pointsList == null || !pointsList.Any())
            {
                throw new ArgumentException();
            }
            var triplogPath = new TripLogPath();
            // Negative speeds are clamped so MaxSpeed is never below zero.
            triplogPath.MaxSpeed = Math.Max(pointsList.Max(geter_max), 0.0f);
            triplogPath.Parts = new List<Part>();

            // The margin keeps the index at most 5 when speed equals MaxSpeed; with max 100 each
            // section is 20.02, and 100/20.02 floors to 4, giving index 5.
            const double margin = 0.1;
            // Five sections over the scale; index 0 is reserved for points with no speed, and
            // positive speeds map to indexes 1 to 5.
            double colorSectionSpace = (triplogPath.MaxSpeed + margin) / (SpeedColorScale.Length - 1);
            var part = new Part();
            // A trip with no speed anywhere is drawn in NoSpeedColor; otherwise a point with no
            // speed uses the first scale color.
            var noSpeedColor = triplogPath.MaxSpeed == 0.0f ? NoSpeedColor : SpeedColorScale[0];
            var prevColor = noSpeedColor;
            for (var i = 0; i < pointsList.Count; ++i)
            {
                var point = pointsList[i];
                var speed = point.Location.Speed;
                var color = speed <= 0 ? noSpeedColor : SpeedColorScale[(int) Math.Floor(speed/ colorSectionSpace) + 1];
                
                part.Path.Add(point);
                
                // The first point sets the starting color so that the first segment is not split
                // off straight away.
                if (i == 0)
                    prevColor = color;
                // Points are gathered until the color changes or the last point is reached.
                if (i < pointsList.Count -1 && prevColor == color)//if not last element and last elemenet is same color
                    continue;

                if (part.Path.Count > 0)
                {
                    // The part gets the color of the points gathered in it, which is the previous
                    // color at a color change.
                    part.Color = prevColor;
                    triplogPath.Parts.Add(part);
                }

                prevColor = color;
                part = new Part();
                // The boundary point begins the next part as well, so adjoining parts join without
                // a gap.
                part.Path.Add(point);
            }

            
            return triplogPath;
        }
    }
}
