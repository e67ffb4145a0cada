using System;

namespace Model
{
    /// <summary>
    ///  Class represents the interface for time domain.
    ///  Time domain can consists of single time inteval and of multiple time intervals 
    /// </summary>
    public interface ITimeDomain
    {
        /// <summary>
        /// Checks whether the time belongs to the time domain.
        /// </summary>
        /// <param name="time">DateTime object for whitch is being checked if object belongs to time interval.</param>
        /// <returns>Returns if DateTiem object is in time domain.</returns>
        bool IsInTimeInterval(DateTime time);
    }
    
}
