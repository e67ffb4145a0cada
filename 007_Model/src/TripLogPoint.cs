using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Model
{
    /// <summary>
    /// Encapsulates triplog location and time data
    /// </summary>
    public class TripLogPoint
    {
        /// <summary>
        /// GPS coordinates of point
        /// </summary>
        public GpsLocation Location { get; set; }
        /// <summary>
        /// Time of point
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        ///  Turn is significant if corner of triplog end here
        /// </summary>
        public bool IsSignificantTurn { get; set; }

       
        /// <summary>
        /// Point times are whole seconds since the Unix epoch in UTC.
        /// </summary>
        private static readonly DateTime Jan1st1970 = new DateTime
            (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Initiaizes the TripLogPoint object
        /// </summary>
        public TripLogPoint()
        {
        }

        /// <summary>
        /// Parses string string to TripLogPoint object
        /// </summary>
        /// <param name="pointString">Textual presentation coordinate</param>
        /// <returns></returns>
        public static TripLogPoint FromString(string pointString)
        {
            // Leading and trailing spaces and semicolons are removed, so a single entry from a
            // ';'-separated list parses directly.
            var trimmedPoint = pointString.Trim(new[] { ' ', ';' });
            var numbers = trimmedPoint.Split(new[] { ',' });
            
            // Time, latitude and longitude are required; Int32.Parse and Double.Parse throw on
            // values that are not numbers.
            if (numbers.Length < 3)
                throw new FormatException();
            var triplogPoint = new TripLogPoint
            {
                Time = Jan1st1970.AddSeconds(Int32.Parse(numbers[0])),
                Location = new GpsLocation
                {
                    Lat = Double.Parse(numbers[1], CultureInfo.InvariantCulture),
                    Lon = Double.Parse(numbers[2], CultureInfo.InvariantCulture)
                },
                IsSignificantTurn = trimmedPoint.EndsWith(StringsAndData.SIGNIFICANT_TURN)
            };
            // A speed field exists only when there is exactly one extra field beyond the three
            // required, not counting the turn marker.
            if (numbers.Length == (triplogPoint.IsSignificantTurn ? 5 : 4))
            {
                int speed;
                if (Int32.TryParse(numbers[3], out speed))
                {
                    // Speed is stored in tenths; 523 becomes 52.3.
                    triplogPoint.Location.Speed = (float)speed / 10;
                }
            }
            return triplogPoint;

        }

        /// <summary>
        /// Puts multiple points into TriplogPoins
        /// </summary>
        /// <param name="listPointString">List of point representations</param>
        /// <returns></returns>
        public static IEnumerable<TripLogPoint> PointsFromString(string listPointString)
        {
            // Empty entries between separators are skipped; the sequence is lazy, so parse errors
            // appear only when it is enumerated.
            return listPointString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(FromString);
        }

        /// <summary>
        /// Gets the string presentation of triplog point.
        /// </summary>
        /// <returns>string representation of triplog point</returns>
        public override string ToString()
        {
            var pointBuilder = new StringBuilder();
            pointBuilder.AppendFormat(StringsAndData.POINT_FORMAT,
                (Convert.ToInt32((Time - Jan1st1970).TotalSeconds)),
                Location.Lat.ToString(StringsAndData.POINT_DOUBLE_FORMAT, CultureInfo.InvariantCulture),
                Location.Lon.ToString(StringsAndData.POINT_DOUBLE_FORMAT, CultureInfo.InvariantCulture));
            pointBuilder.Append(StringsAndData.POINT_SPEED_SEPARATOR);
            // Speed is written in tenths, matching the division by 10 in FromString; 52.34 becomes
            // 523.
            pointBuilder.Append((int)Math.Round(Location.Speed * 10));
            if (IsSignificantTurn)
            {
                pointBuilder.Append(StringsAndData.SIGNIFICANT_TURN);
            }
            pointBuilder.Append(StringsAndData.POINT_SEPARATOR);
            return pointBuilder.ToString();
        }

    }
}
