using System;
using System.Linq;

namespace Utils
{
    public static class UnixTime
    {
        private static readonly DateTime s_UnixEpoch = new DateTime(year: 1970, month: 1, day: 1, hour: 0, minute: 0, second: 0, kind: DateTimeKind.Utc);
        /// <summary>
        /// Gets the current time as number of seconds from Unix Epoch, 00:00:00 UTC on 1 January 1970.
        /// </summary>
        public static int Now
        {
            get { return ConvertFromDateTime(DateTime.UtcNow); }
        }

        /// <summary>
        /// Converts specified date time into number of seconds from Unix Epoch, 00:00:00 UTC on 1 January 1970.
        /// </summary>
        /// <param name="dateTime">DateTime in UTC Kind.</param>
        /// <returns>Number of seconds from Unix Epoch, 00:00:00 UTC on 1 January 1970.</returns>
        public static int ConvertFromDateTime(DateTime dateTime)
        {
            // Unspecified kind is treated as local time. Convert.ToInt32 rounds to nearest and
            // throws OverflowException past the int range, about 68 years from the epoch. Earlier
            // dates give negative values.
            return Convert.ToInt32((dateTime.ToUniversalTime() - s_UnixEpoch).TotalSeconds);
        }

        /// <summary>
        /// Converts unix time into .Net DateTime in UTC DateTimeKind
        /// </summary>
        /// <param name="unixTime">Number of seconds from Unix Epoch, 00:00:00 UTC on 1 January 1970.</param>
        /// <returns><see cref="DateTime"/> in UTC Kind.</returns>
        public static DateTime ConvertToDateTime(int unixTime){
            // Negative values yield times before the epoch.
            DateTime ret = s_UnixEpoch.AddSeconds(unixTime);
            ret = DateTime.SpecifyKind(ret, DateTimeKind.Utc);
            return ret;
        }
    }

    public static class CyradexTime
    {
        private static readonly DateTime s_CyradexEpoch = new DateTime(year: 2001, month: 1, day: 1, hour: 0, minute: 0, second: 0, kind: DateTimeKind.Utc);

        /// <summary>
        /// Gets the Sygi Epoch, 00:00:00 UTC on 1 January 2001.
        /// </summary>
        public static DateTime MinDateTime
        {
            get { return s_CyradexEpoch; }
        }

        /// <summary>
        /// Converts specified date time into number of seconds from Sygi Epoch, 00:00:00 UTC on 1 January 2001.
        /// </summary>
        /// <param name="dateTime">DateTime in UTC Kind.</param>
        /// <returns>Number of seconds from Sygi Epoch, 00:00:00 UTC on 1 January 2001.</returns>
        public static int ConvertFromDateTime(DateTime dateTime)
        {
            // An int holds about 68 years of seconds either side of this epoch; beyond that
            // Convert.ToInt32 throws OverflowException. Unspecified kind is converted as local
            // time.
            return Convert.ToInt32(Math.Round((dateTime.ToUniversalTime() - s_CyradexEpoch).TotalSeconds));
        }
        /// <summary>
        /// Converts number of seconds from Sygi Epoch, 00:00:00 UTC on 1 January 2001, into .Net DateTime in UTC DateTimeKind.
        /// </summary>
        /// <param name="cyradexTime">Number of seconds from Sygi Epoch, 00:00:00 UTC on 1 January 2001.</param>
        /// <returns><see cref="DateTime"/> in UTC Kind.</returns>
        public static DateTime ConvertToDateTime(int cyradexTime) {
            DateTime ret = s_CyradexEpoch.AddSeconds(cyradexTime);
            ret = DateTime.SpecifyKind(ret, DateTimeKind.Utc);
            return ret;
        }
    }
}
