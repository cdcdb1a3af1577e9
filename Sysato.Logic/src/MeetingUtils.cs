using System;

namespace Sysato.Logic
{
    public static class MeetingUtils
    {
        /// <summary>
        /// Converts recurrence end date to end date in utc
        /// </summary>
        /// <param name="patternEndDate">Recurrence end date</param>
        /// <param name="startTime">Original meeting start date in local time</param>
        /// <param name="duration">Meeting duration in minutes</param>
        /// <param name="timeZoneOffset">Timezone local offset</param>
        public static DateTime CalculateRecurrencePatternEndTimeUtc(DateTime patternEndDate, DateTime startTime, int duration, TimeSpan timeZoneOffset)
        {
            // Example: end date 2014-03-10, start 09:30, offset +02:00, duration 60 gives
            // 2014-03-10 08:30 UTC.
            return patternEndDate.Add(startTime.TimeOfDay).Subtract(timeZoneOffset).Add(new TimeSpan(0, 0, duration, 0));
        }

        /// <summary>
        /// Converts day of week mask based on timezone difference
        /// </summary>
        /// <param name="dayOfWeekMask">Original day of week mask</param>
        /// <param name="utcDayDiff">Offset in days</param>
        public static byte CalculateDayOfWeekMaskUtc(byte dayOfWeekMask, short utcDayDiff)
        {
            // Bits 0 to 6 stand for the seven days; a negative shift rotates the mask one day
            // back, a positive one one day forward.
            if (utcDayDiff == 0)
            {
                return dayOfWeekMask;
            }

            int mask = dayOfWeekMask;
            if (utcDayDiff < 0)
            {
                // Bit 0 wraps around to bit 6 so the day is not lost by the right shift.
                var isFirstDaySet = ((dayOfWeekMask & 1) == 1);
                mask = mask >> 1;
                if (isFirstDaySet)
                {
                    mask = mask | 0x40; // 01000000
                }
            }
            else
            {
                // Example: 0x41 shifted forward becomes 0x82; bit 6 wraps to bit 0 and masking
                // gives 0x03.
                var isLastDaySet = ((dayOfWeekMask & 64) == 64);
                mask = mask << 1;
                if (isLastDaySet)
                {
                    mask = mask | 0x1; // 00000001
                }
            }
            // Only the sign of utcDayDiff matters; any magnitude moves the mask by exactly one
            // day.
            mask = mask & 0x7F; // 01111111 //remove last bit
            return Convert.ToByte(mask);
        }
    }
}
