namespace Model
{
    /// <summary>
    /// This class encapsulates different kind of intervals.
    /// Examples: 
    /// 1. Duration between Startime and EndTime 
    /// 2. Duration between StartTime and Duration
    /// </summary>
    public class TimeInterval
    {


        /// <summary>
        /// Initiaizes the empty time interval object.
        /// </summary>
        public TimeInterval()
        {
            // All three terms start as null; until a setter succeeds, the interval has no
            // boundary.
            StartTime = null;
            EndTime = null;
            Duration = null;
        }


        /// <summary>
        /// Start time
        /// </summary>
        public TimeTerm StartTime { get; private set; }
        /// <summary>
        /// Duration
        /// </summary>
        public TimeTerm Duration { get; private set; }
        /// <summary>
        /// End time
        /// </summary>
        public TimeTerm EndTime { get; private set; }


        /// <summary>
        /// Defines a time interval boundary using start and endtime
        /// </summary>
        /// <param name="startTerm">Start time</param>
        /// <param name="endTerm">End time</param>
        /// <returns>Success state</returns> 
        public bool SetStartEnd(TimeTerm startTerm, TimeTerm endTerm)
        {
            // Both terms are stored before validation, so they stay set even when the method
            // returns false.
            StartTime = startTerm;
            EndTime = endTerm;

            // Zero fields in the terms are filled in by this call, which changes the TimeTerm
            // objects the caller passed in.
            return TransformStartEndToStartDuration();
        }

        /// <summary>
        /// Set time interval boundariues using start time and duration
        /// </summary>
        /// <param name="startTerm">Start time</param>
        /// <param name="duration">length of interval</param>
        /// <returns>Success state</returns>
        public bool SetStartDuration(TimeTerm startTerm, TimeTerm duration)
        {
            // EndTime is not derived from these values and keeps whatever it held before.
            StartTime = startTerm;
            Duration = duration;

            return TransformStartDurationToStartEnd();
        }

        /// <summary>
        /// Transforms time interval defined by StartTime, EndTime to time interval defined by StartTime, Duration
        /// </summary>
        /// <returns>Success state</returns>
        private bool TransformStartEndToStartDuration()
        {
            // A missing term makes the interval invalid; nothing is filled in.
            if (StartTime == null || EndTime == null)
                return false;

            // A year of zero means any year, so it copies the other term's year; for 0 to 2015 the
            // start becomes 2015.
            if (StartTime.Year == 0)
            {
                if(EndTime.Year != 0)
                    StartTime.Year = EndTime.Year;
            }
            else if (EndTime.Year == 0)
            {
                EndTime.Year = StartTime.Year;
            }
          
            // With no year on either term the interval is treated as weekly, and months that are
            // both zero stay zero.
            bool noWeeks = StartTime.Year != 0;
            if (StartTime.Month == 0)
            {
                if (EndTime.Month == 0)
                {
                    if (noWeeks)
                    {
                        StartTime.Month = EndTime.Month = 1; //both are zero, assign 1 to it, so that user from minimum years to maximum years
                    }
                    else
                    {
                        //Do nothing, timedomain is for week, and user didn't assign month domaint, every month is valid
                    }
                }
                else
                {
                    // Only the start month is zero, so it is set to the first month.
                    StartTime.Month = 1;
                }
                
            }
            else if (EndTime.Month == 0)
            {
                // Only the end month is zero, so it is set to the last month.
                EndTime.Month = 12;
            }

            return true;
        }

        /// <summary>
        /// This methos validates whether the time dimensions are set correctly
        /// </summary>
        /// <returns>Success state</returns>
        private bool TransformStartDurationToStartEnd()
        {
            if (StartTime == null || Duration == null)
                return false;

            // A duration with every field zero has no length and is rejected; Second is not
            // checked here.
            if (Duration.Year == 0 && Duration.Week == 0 && Duration.Month == 0 && Duration.Day == 0 && Duration.Hour == 0 && Duration.Minute == 0)
            {
                return false;
            }

            return true;
        }
    }
}
