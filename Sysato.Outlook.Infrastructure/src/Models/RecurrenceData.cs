using System;
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Models
{
    /// <summary>
    /// A series' pattern with its dates and day fields shifted to UTC.
    /// </summary>
    public class RecurrenceData
    {
        public RecurrencePattern Pattern { get; set; }
        public DateTime PatternStartDate { get; set; }
        public DateTime? PatternEndDate { get; set; }
        public DateTime? RecurrenceEndUtc { get; set; }
        public short Interval { get; set; }
        public byte? DayOfWeekMask { get; set; }
        public byte? DayOfMonth { get; set; }
        public byte? MonthlyInstanceOfWeek { get; set; }
        public byte? YearlyMonth { get; set; }
    }
}
