using System;

namespace Model
{
    /// <summary>
    /// Class encapsulates different kind of timeterm objects used for definition of TimeInterval.
    /// Example: Andriod sets time domain with cron string, where fields are set to specific value depending on granulation.
    ///     iOS and Win PCL doesn't have such constraint, any field can have value depending of ussage scenario
    /// </summary>
    public class TimeTerm
    {
        /// <summary>
        /// Initiaizes the TimeTerm empty object.
        /// </summary>
        public TimeTerm()
        {
        }

        /// <summary>
        /// Outster time dimension, zero values means any value
        /// </summary>
        public int Year { get; set; }
        /// <summary>
        /// Outster time dimension, zero values means any value
        /// </summary>
        public byte Month { get; set; }
        /// <summary>
        /// Outster time dimension, zero values means any value, this dimension can be casted to 4 or 5 Outster dimension
        /// </summary>
        public sbyte Week { get; set; }
        /// <summary>
        /// Inner time dimension, zero values means any value
        /// </summary>
        public sbyte Day { get; set; }
        /// <summary>
        /// Inner time dimension, zero values means any value
        /// </summary>
        public sbyte Hour { get; set; }
        /// <summary>
        /// Inner time dimension, zero values means any value
        /// </summary>
        public sbyte Minute { get; set; }
        /// <summary>
        /// Inner time dimension, zero values means any value
        /// </summary>
        public sbyte Second { get; set; }


        /// <summary>
        /// Days in week
        /// </summary>
        public DayOfWeek[] DaysInWeek { get; set; }
        /// <summary>
        /// Nuber of week in month
        /// </summary>
        public byte WeekDay { get; set; }
        /// <summary>
        /// Number of reverse week in month
        /// </summary>
        public byte WeekDayRev { get; set; }
    }
}
