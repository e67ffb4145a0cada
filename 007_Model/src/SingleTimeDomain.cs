/*
 * Decides whether a moment falls inside one recurring time interval whose start is a TimeTerm
 * pattern: a fixed date, an nth or nth-to-last weekday, a calendar week, a set of weekdays, or
 * only a time of day. IsInTimeInterval expands the start term with NextRencurrentTimes into the
 * start occurrences near the tested moment. It closes each one either with the next occurrence of
 * the end term (NextRencurrentTime) or by adding the Duration term (AddTermToTime). The result is
 * true as soon as one candidate window contains the moment. ValidDate, NthWeekday, NthWeekdayRev
 * and CalendarWeek turn term fields into concrete dates and return null or an empty list when a
 * date does not exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Model
{
    /// <summary>
    /// A class that represents and tests a single time interval.
    /// </summary>
    public class SingleTimeDomain : ITimeDomain
    {
        /// <summary>
        /// The only state; every check reads it and nothing changes it after construction.
        /// </summary>
        readonly TimeInterval timeInterval;

        public SingleTimeDomain(TimeInterval interval)
        {
            timeInterval = interval;
        }

        /// <summary>
        /// Check whether the specified time is in the time interval
        /// </summary>
        /// <param name="time">time to be checked</param>
        /// <returns></returns>
        public bool IsInTimeInterval(DateTime time)
        {
            // A non-null end term takes priority; Duration is consulted only when EndTime is null.
            if (timeInterval.EndTime != null)
            {
                return IsInTimeSpan(timeInterval.StartTime, timeInterval.EndTime, time);
            }
            return IsInTimeSpanWithDuration(timeInterval.StartTime, timeInterval.Duration, time);
        }

        #region private methods
        /// <summary>
        /// Each candidate start s is paired with the first end occurrence after s, so a window may
        /// cross midnight or a year end. Example: start 22:00, end 06:00, time 02:00 on the 16th
        /// gives candidates 22:00 on the 16th and on the 15th; for the 15th the end becomes 06:00
        /// on the 16th, and 02:00 lies between, so the result is true.
        /// </summary>
        private bool IsInTimeSpan(TimeTerm start, TimeTerm end, DateTime time)
        {
            List<DateTime> l = NextRencurrentTimes(timeInterval.StartTime, time);
            foreach (DateTime s in l)
            {
                DateTime e = NextRencurrentTime(s, end);
                // Both bounds are inclusive.
                if (s <= time && e >= time)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The end of each window is s plus the Duration term, added field by field.
        /// </summary>
        private bool IsInTimeSpanWithDuration(TimeTerm start, TimeTerm end, DateTime time)
        {
            List<DateTime> l = NextRencurrentTimes(timeInterval.StartTime, time);
            foreach (DateTime s in l)
            {
                DateTime e = AddTermToTime(s, timeInterval.Duration);
                if (s < e)
                {
                    if (s <= time && e >= time)
                        return true;
                }
                else
                {
                    // When the end is not after s, as with a zero or negative duration, the test
                    // is inverted: it succeeds for any time at or before s or at or after the end.
                    if (s >= time || e <= time)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the occurrences of the term close to time, normally one on each side of it, so
        /// that both a window that began earlier and one that starts later are tested. A nonzero
        /// term.Year replaces time's year as the base year.
        /// </summary>
        private List<DateTime> NextRencurrentTimes(TimeTerm term, DateTime time)
        {
            var dates = new List<DateTime>();
            DateTime? date;

            int year = time.Year;
            if (term.Year != 0) year = term.Year; // use specified year

            // Calendar week terms: every day of the week, filtered by DaysInWeek, becomes a
            // candidate.
            if (term.Week != 0)
            {
                dates = CalendarWeek(year, term);
                // Only without a fixed year, the same week of the previous or next year is added
                // when this year's week lies wholly after or wholly before time, so a time in
                // early January can still match a late week of the year before.
                if (term.Year == 0)
                {
                    bool found = dates.Any(d => d < time);
                    bool foundnext = dates.Any(d => d > time);
                    if (!found)
                        dates.AddRange(CalendarWeek(year - 1, term));
                    if (!foundnext)
                        dates.AddRange(CalendarWeek(year + 1, term));
                }
            }
            else
            {
                TimeSpan timeofday = TimeOfDay(term);

                if (term.Month != 0)    // specified month
                {
                    int month = term.Month;
                    // Fixed day of a fixed month: this year's date plus the same date one year
                    // toward the other side of time. Example: term 1 January 0:00 and time 15 June
                    // 2010 give 1 Jan 2010 and, as that is not after time, 1 Jan 2011.
                    if (term.Day != 0)  // monthday  (e.g. 1.1.2010 0:1)
                    {
                        date = ValidDate(year, month, term.Day);
                        if (date != null)
                        {
                            DateTime d = date.Value + timeofday;
                            dates.Add(d);
                            // AddYears turns 29 February into 28 February in a non-leap year.
                            DateTime sd = d.AddYears(d <= time ? 1 : -1);   // go 1 year back or forth 
                            dates.Add(sd);
                        }
                    }
                    else if (term.WeekDay != 0)
                    {
                        // normal weekday (e.g. 3rd sunday)
                        date = NthWeekday(year, month, term.WeekDay);
                        // NthWeekday yields null when the month lacks that occurrence, such as a
                        // fifth Monday; then the same month of the previous and the next year is
                        // tried instead.
                        if (date != null)
                        {
                            DateTime d = date.Value + timeofday;
                            dates.Add(d);
                            DateTime sd = d.AddYears(d <= time ? 1 : -1);
                            dates.Add(sd);
                        }
                        else    // not found then calc for next and previous year
                        {
                            date = NthWeekday(year - 1, month, term.WeekDay);
                            if (date != null)
                                dates.Add(date.Value + timeofday);  // last year
                            date = NthWeekday(year + 1, month, term.WeekDay);
                            if (date != null)
                                dates.Add(date.Value + timeofday);  // the next year
                        }
                    }
                    else if (term.WeekDayRev != 0)
                    {
                        // reverse weekday (e.g. 2nd to last friday)
                        date = NthWeekdayRev(year, month, term.WeekDayRev);
                        // Same selection as above for the nth-to-last weekday.
                        if (date != null)
                        {
                            DateTime d = date.Value + timeofday;
                            dates.Add(d);
                            DateTime sd = d.AddYears(d <= time ? 1 : -1);
                            dates.Add(sd);
                        }
                        else
                        {
                            date = NthWeekdayRev(year - 1, month, term.WeekDayRev);
                            if (date != null)
                                dates.Add(date.Value + timeofday);  // last year
                            date = NthWeekdayRev(year + 1, month, term.WeekDayRev);
                            if (date != null)
                                dates.Add(date.Value + timeofday);  // the next year
                        }
                    }
                    else
                    {
                        // When time's month differs from term.Month, control goes to the else
                        // branch and only the first of the month is used, even if DaysInWeek is
                        // set.
                        if (term.DaysInWeek != null && time.Month == term.Month)
                        {
                            // start one week back and take the next days whose weekday matches (e.g 14:50 sat/sun/mon)  
                            var st = new DateTime(year, time.Month, time.Day);
                            st = st.AddDays(-7) + timeofday;
                            // Fifteen days from seven before time's date through seven after; days
                            // outside time's month are skipped so every candidate stays in the
                            // fixed month.
                            for (int i = 0; i < 15; i++)   // two weeks buffer
                            {
                                if (st.Month == time.Month)
                                    if (term.DaysInWeek.Any(d => d == st.DayOfWeek))
                                        dates.Add(st);
                                st = st.AddDays(1);
                            }
                        }
                        else
                        {
                            // Month only: the first of the month at the time of day, plus the same
                            // moment a year later or earlier.
                            DateTime d = new DateTime(year, (int)term.Month, 1) + timeofday;
                            dates.Add(d);
                            dates.Add(d.AddYears(d < time ? 1 : -1));     // go 1 year back or forth
                        }
                    }
                }
                else
                {
                    // No day selector at all: today at the given time of day, plus tomorrow when
                    // that has passed or yesterday when it has not. Example: term 14:50 and time
                    // 15:00 give 14:50 today and 14:50 tomorrow.
                    if (term.Day == 0 && term.WeekDay == 0 && term.WeekDayRev == 0 && term.DaysInWeek == null)
                    {
                        // only a time of day (e.g 14:50)
                        DateTime d = new DateTime(year, time.Month, time.Day) + timeofday;
                        dates.Add(d);
                        if (d < time)
                            d += new TimeSpan(24, 0, 0);   // next day  
                        else
                            d -= new TimeSpan(24, 0, 0);   // or previous day
                        dates.Add(d);
                    }
                    else
                    {
                        if (term.Day != 0)
                        {
                            // Fixed day in time's month. ValidDate moves month 0 to December of
                            // the previous year and 13 to January of the next, so the month-1 and
                            // month+1 lookups below cross year ends.
                            date = ValidDate(year, time.Month, term.Day);
                            if (date != null)
                            {
                                DateTime d = date.Value + timeofday;
                                dates.Add(d);
                                // AddMonths clamps to the last day of a shorter month, so the day
                                // check drops a shifted date that moved, such as the 31st carried
                                // into April.
                                DateTime sd = d.AddMonths(d <= time ? 1 : -1);
                                if (sd.Day == term.Day) // next or previous month, if the day exists there
                                    dates.Add(sd);
                            }
                            else
                            {
                                // not valid: eg 31 in februar!
                                date = ValidDate(year, time.Month - 1, term.Day);
                                if (date != null)
                                    dates.Add(date.Value + timeofday);
                                date = ValidDate(year, time.Month + 1, term.Day);
                                if (date != null)
                                    dates.Add(date.Value + timeofday);
                            }
                        }
                        else if (term.WeekDay != 0)
                        {
                            // Nth weekday of time's month; the previous month's occurrence is
                            // added when this one is missing or still ahead, the next month's when
                            // it is missing or already past, so each side of time gets a
                            // candidate.
                            date = NthWeekday(year, time.Month, term.WeekDay);
                            if (date != null)
                                dates.Add(date.Value + timeofday);
                            if (date == null || date.Value + timeofday > time)
                            {
                                DateTime? prev = NthWeekday(year, time.Month - 1, term.WeekDay);
                                if (prev != null)
                                    dates.Add(prev.Value + timeofday);  // previous month
                            }
                            if (date == null || date.Value + timeofday < time)
                            {
                                DateTime? next = NthWeekday(year, time.Month + 1, term.WeekDay);
                                if (next != null)
                                    dates.Add(next.Value + timeofday);  // next month
                            }
                        }
                        else if (term.WeekDayRev != 0)
                        {
                            // Same selection for the nth-to-last weekday.
                            date = NthWeekdayRev(year, time.Month, term.WeekDayRev);
                            if (date != null)
                                dates.Add(date.Value + timeofday);
                            if (date == null || date.Value + timeofday > time)
                            {
                                DateTime? prev = NthWeekdayRev(year, time.Month - 1, term.WeekDayRev);
                                if (prev != null)
                                    dates.Add(prev.Value + timeofday);  // previous month
                            }
                            if (date == null || date.Value + timeofday < time)
                            {
                                DateTime? next = NthWeekdayRev(year, time.Month + 1, term.WeekDayRev);
                                if (next != null)
                                    dates.Add(next.Value + timeofday);  // next month
                            }
                        }
                        else if (term.DaysInWeek != null)
                        {
                            // start one week back and take the next days whose weekday matches (e.g 14:50 sat/sun/mon)  
                            var st = new DateTime(year, time.Month, time.Day);
                            st = st.AddDays(-7) + timeofday;    // buffer for next two weeks
                            // Same fifteen-day window as above, without the month restriction.
                            for (int i = 0; i < 15; i++)
                            {
                                if (term.DaysInWeek.Any(d => d == st.DayOfWeek))
                                    dates.Add(st);
                                st = st.AddDays(1);
                            }                    
                        }
                    }
                }
            }
            // Can be empty, for example for 30 February or a week number the years lack; the
            // callers then return false.
            return dates;
        }

        /// <summary>
        /// Returns null when the day exceeds the month's length, e.g. 31 in a 30-day month. Only a
        /// one-step month overflow (0 or 13) is moved into the neighbouring year.
        /// </summary>
        private DateTime? ValidDate(int year, int month, int day)
        {
            // calc days based on months
            if (month < 1)
            {
                month = 12;
                year--;
            }
            if (month > 12)
            {
                month = 1;
                year++;
            }
            if (day <= DateTime.DaysInMonth(year, month))
            {
                return new DateTime(year, month, day);
            }
            return null;
        }

        /// <summary>
        /// Weeks run Sunday to Saturday. Week 1 runs from 1 January through the first Saturday, and
        /// the last week ends on 31 December, so both can be short. For 2010, where 1 January is a
        /// Friday, week 1 is 1–2 January, week 2 starts on 3 January, and the last week is 53,
        /// running 26–31 December. Returns the week's days at the term's time of day, filtered by
        /// DaysInWeek when set, or an empty list when the week does not exist.
        /// </summary>
        private List<DateTime> CalendarWeek(int theYear, TimeTerm term)
        {
            var dates = new List<DateTime>();
            TimeSpan timeofday = TimeOfDay(term);

            int days = 7;
            int startday = 1;

            var firstdayofyear = new DateTime(theYear, 1, 1);
            // Days in week 1: 7 minus the weekday number of 1 January, with Sunday as 0.
            int firstWeekDayOfWeek = 7 - (int)firstdayofyear.DayOfWeek;
            int week = term.Week;
            if (week < 0)
            {
                // negative week: count back from the last calendar week of the year
                DateTime lastdayofyear = new DateTime(theYear, 12, 31);
                int lastdayofyeardaynum = lastdayofyear.DayOfYear;
                // Days in the final, possibly short week; a remainder of 0 means a full week.
                int lastWeekDayOfWeek = (lastdayofyeardaynum - firstWeekDayOfWeek) % 7;
                if (lastWeekDayOfWeek == 0) lastWeekDayOfWeek = 7;
                // Counts week 1, the full weeks between, and the last week; for 2010, 2 + (365 - 2
                // - 6) / 7 = 53.
                int lastcalweek = 2 + (lastdayofyeardaynum - firstWeekDayOfWeek - lastWeekDayOfWeek) / 7;
                // -1 maps to the last week and -2 to the one before; a result below 1 means there
                // is no such week.
                week = (lastcalweek + week + 1);
                if (week < 1) return dates;
            }

            if (week == 1)
            {
                days = firstWeekDayOfWeek;
            }
            else
            {
                DateTime lastdayofyear = new DateTime(theYear, 12, 31);
                int lastdayofyeardaynum = lastdayofyear.DayOfYear;
                int lastWeekDayOfWeek = (lastdayofyeardaynum - firstWeekDayOfWeek) % 7;
                if (lastWeekDayOfWeek == 0) lastWeekDayOfWeek = 7;
                int lastcalweek = 2 + (lastdayofyeardaynum - firstWeekDayOfWeek - lastWeekDayOfWeek) / 7;

                if (week > lastcalweek) return dates;

                if (week == lastcalweek)
                    days = lastWeekDayOfWeek;
                // Day of year of the week's Sunday: after week 1's days, seven days per full week.
                startday += firstWeekDayOfWeek + (week - 2) * 7;
            }

            DateTime newday = firstdayofyear + timeofday;
            for (int i = 0; i < days; i++)
            {
                // Offset in whole days from 1 January, keeping the term's time of day.
                DateTime d = newday + new TimeSpan(startday + i - 1, 0, 0, 0);
                if (term.DaysInWeek != null)
                    if (!term.DaysInWeek.Any(dw => dw == d.DayOfWeek))
                        continue;
                dates.Add(d);
            }
            return dates;
        }

        private TimeSpan TimeOfDay(TimeTerm term)
        {
            // Only hour, minute and second are used; the date fields of the term are ignored.
            return new TimeSpan(term.Hour, term.Minute, term.Second);
        }

        /// <summary>
        /// Calc the nth weekday of a given month, e.g. the first monday of may
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <returns>date of the calced weekday or null if not exists</returns>
        private DateTime? NthWeekday(int year, int month, int day)
        {
            // The day argument packs two digits: the tens digit is the occurrence (1 = first) and
            // the units digit the weekday, 1 for Sunday through 7 for Saturday, i.e. DayOfWeek
            // plus one. Month values up to twelve outside 1–12 are moved into the adjacent year.
            if (month <= 0)
            {
                month += 12;
                year--;
            }
            else if (month > 12)
            {
                month -= 12;
                year++;
            }
            int weektocalc = day / 10 - 1;
            int dayofweek = day % 10 - 1;

            var firstday = new DateTime(year, month, 1);
            int firstdayofweek = (int)firstday.DayOfWeek;
            // Days from the 1st through the first Saturday; if the wanted weekday comes before the
            // 1st's weekday, it is absent from that partial week, so one more week is counted.
            int days = 7 - firstdayofweek;
            if (dayofweek < firstdayofweek)
                weektocalc++;

            // Example: May 2010 starts on Saturday (6); the first Monday (12) gives days = 1,
            // weektocalc 0 raised to 1, and ddd = 1 + 0 + 1 + 1 = 3, so 3 May.
            int ddd = days + (weektocalc - 1) * 7 + dayofweek + 1;
            // An occurrence past the month's end, such as a fifth Monday, gives null.
            if (ddd <= DateTime.DaysInMonth(year, month))
            {
                return new DateTime(year, month, ddd);
            }
            return null; // this weekday does not exists
        }
        /// <summary>
        /// Calc the reverse nth weekday of a given month e.g. the last monday of may
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <returns>date of the calced weekday or null if not exists</returns>
        private DateTime? NthWeekdayRev(int year, int month, int day)
        {
            // Same packing as NthWeekday, but the tens digit counts back from the end: 1 is the
            // last occurrence.
            if (month <= 0)
            {
                month += 12;
                year--;
            }
            else if (month > 12)
            {
                month -= 12;
                year++;
            }
            int weektocalc = day / 10 - 1;
            int dayofweek = day % 10 - 1;

            int lastdayofmonth = DateTime.DaysInMonth(year, month);
            var lastday = new DateTime(year, month, lastdayofmonth);
            int lastdayofweek = (int)lastday.DayOfWeek;
            // If the wanted weekday comes after the last day's weekday, its latest occurrence
            // falls in the previous week, so one more week is stepped back.
            if (dayofweek > lastdayofweek)
                weektocalc++;

            // Example: May 2010 ends on Monday the 31st (1); the last Friday (16) gives weektocalc
            // 1 and ddd = 31 - (7 + 1 - 5) = 28.
            int ddd = lastdayofmonth - (weektocalc * 7 + lastdayofweek - dayofweek);
            if (ddd > 0)
            {
                return new DateTime(year, month, ddd);
            }
            return null; // this weekday does not exists
        }

        /// <summary>
        /// adds a TimeTerm to an existing DateTime, e.g. adds additional 1 year, 1 hour
        /// </summary>
        /// <param name="date">original date</param>
        /// <param name="term">additional time</param>
        /// <returns>combined datetime</returns>
        private DateTime AddTermToTime(DateTime date, TimeTerm term)
        {
            // Non-zero fields are added in order from years down to seconds. AddYears and
            // AddMonths clamp to the end of a shorter month, so 31 January 2010 plus one month
            // becomes 28 February. The copy built from Ticks has DateTimeKind Unspecified.
            var d = new DateTime(date.Ticks);
            if (term.Year != 0)
                d = d.AddYears(term.Year);
            if (term.Month != 0)
                d = d.AddMonths(term.Month);
            if (term.Day != 0)
                d = d.AddDays(term.Day);
            if (term.Hour != 0)
                d = d.AddHours(term.Hour);
            if (term.Minute != 0)
                d = d.AddMinutes(term.Minute);
            if (term.Second != 0)
                d = d.AddSeconds(term.Second);
            return d;
        }

        /// <summary>
        /// calculate next recurrent time of a given time term
        /// </summary>
        /// <param name="date">current datetime</param>
        /// <param name="term">the time term to be added</param>
        /// <returns>next time of the time term which is greater than date</returns>
        private DateTime NextRencurrentTime(DateTime date, TimeTerm term)
        {
            // Finds the first moment after date that matches the end term. When no branch finds
            // one, it returns date itself, which makes the window end at its own start.
            int year = date.Year;
            if (term.Week != 0)
            {
                // Week terms end at the last matching day of the week: this year's if it is after
                // date, otherwise the next year's.
                List<DateTime> dates = CalendarWeek(year, term);
                if (dates != null && dates.Any() && dates.Last() > date)
                    return dates.Last();
                dates = CalendarWeek(year + 1, term);
                if (dates != null && dates.Any())
                    return dates.Last();
            }
            else
            {
                // only add time to date
                var timeofday = TimeOfDay(term);
                int month = date.Month;
                if (term.Month != 0)
                {
                    month = term.Month;
                    // A fixed month earlier than date's month moves to the next year; the same
                    // month keeps date's year.
                    if (month < date.Month) year++;   // next year
                }
                if (term.Day != 0)
                {
                    // have a specific day ?

                    if (term.Day <= DateTime.DaysInMonth(year, month))
                    {
                        DateTime newdate = new DateTime(year, month, term.Day) + timeofday;
                        if (newdate > date)
                            return newdate;
                    }
                    // Only without a fixed month is the same day of the following month tried; a
                    // day that month lacks leads to the fallback.
                    if (term.Month == 0)
                    {
                        // not ahead in this month, take the same day of the next month
                        DateTime? nextdate = ValidDate(year, month + 1, term.Day);
                        if (nextdate != null)
                            return nextdate.Value + timeofday;
                    }
                }
                else if (term.WeekDay != 0)
                {
                    // normal weekday 
                    DateTime? dayofweek = NthWeekday(year, month, term.WeekDay);
                    // Weekday terms look only in the chosen month; if that occurrence is not after
                    // date, the fallback applies.
                    if (dayofweek != null)
                    {
                        DateTime time = dayofweek.Value + timeofday;
                        if (time > date)
                            return time;
                    }
                }
                else if (term.WeekDayRev != 0)
                {
                    // reverse weekday
                    DateTime? dayofweek = NthWeekdayRev(year, month, term.WeekDayRev);
                    if (dayofweek != null)
                    {
                        DateTime time = dayofweek.Value + timeofday;
                        if (time > date)
                            return time;
                    }
                }
                else if (term.DaysInWeek != null)
                {
                    // any of the given weekdays
                    DateTime time = (year == date.Year && month == date.Month ? date.Date : new DateTime(year, month, 1)) + timeofday;
                    // Starts at date's own day when the month is date's month, else at the 1st of
                    // the chosen month. It scans eight days so that every weekday is reached even
                    // when the starting day itself is not after date.
                    for (int i = 0; i < 8; i++)
                    {
                        if (term.DaysInWeek.Any(d => d == time.DayOfWeek))
                            if (time > date)
                                return time;
                        time = time.AddDays(1);
                    }
                }
                else
                {
                    // no specific day or specific weekday, just make day same as in the original datetime
                    bool daysmatch = term.Year == 0 && term.Month == 0 && timeofday.TotalSeconds > 0;
                    DateTime time = new DateTime(year, month, daysmatch ? date.Day : 1) + timeofday;
                    if (time > date)
                        return time;
                    if (daysmatch)
                        return time.AddDays(1);
                }
            }
            return date;
        }
        #endregion private methods

    }
}
