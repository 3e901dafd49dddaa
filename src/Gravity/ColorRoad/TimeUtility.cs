using System;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// The game's clock: the local time, and calendar-day comparison.
    /// </summary>
    public static class TimeUtility
    {
        public static DateTime Now()
        {
            return DateTime.Now;
        }

        public static bool IsSameDay(DateTime a, DateTime b)
        {
            return a.Date == b.Date;
        }
    }
}
