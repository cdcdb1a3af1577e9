// Stand-in for Outlook itself (a host program that can't be had here): the recurrence pattern of a
// series and its exceptions (occurrences that were changed or deleted), in memory. Collections are
// 1-based.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Exception = Microsoft.Office.Interop.Outlook.Exception;

namespace OutlookStandIn
{
    public class OutlookRecurrencePattern : RecurrencePattern
    {
        // Outlook's date part of StartTime and EndTime, which carry a time of day only.
        private static readonly DateTime TimeBase = new DateTime(1899, 12, 30);

        private readonly OutlookAppointmentItem master;

        // The fields that the type does not use still follow the master's start, as in Outlook.
        internal OutlookRecurrencePattern(OutlookAppointmentItem master, OlRecurrenceType type)
        {
            this.master = master;
            RecurrenceType = type;
            DayOfWeekMask = (OlDaysOfWeek)(1 << (int)master.Start.DayOfWeek);
            DayOfMonth = master.Start.Day;
            Instance = (master.Start.Day - 1) / 7 + 1;
            MonthOfYear = master.Start.Month;
        }

        public OlRecurrenceType RecurrenceType { get; set; }

        public DateTime PatternStartDate => master.Start.Date;

        // The date of the last occurrence; Outlook's far date when there is no end.
        public DateTime PatternEndDate { get; set; } = new DateTime(4501, 12, 31);

        public bool NoEndDate { get; set; } = true;

        public DateTime StartTime => TimeBase + master.Start.TimeOfDay;

        // Changing the pattern drops its exceptions, as in Outlook.
        public DateTime EndTime
        {
            get
            {
                return TimeBase + master.End.TimeOfDay;
            }

            set
            {
                master.End = master.End.Date + value.TimeOfDay;
                Exceptions.Items.Clear();
            }
        }

        public int Duration => (int)(master.End - master.Start).TotalMinutes;

        public int Interval { get; set; } = 1;

        public OlDaysOfWeek DayOfWeekMask { get; set; }

        public int DayOfMonth { get; set; }

        public int Instance { get; set; }

        public int MonthOfYear { get; set; }

        public OutlookExceptions Exceptions { get; } = new OutlookExceptions();

        Exceptions RecurrencePattern.Exceptions => Exceptions;

        // host side: a user opens the occurrence on that date (its exception when it was changed);
        // the date is not checked against the pattern
        public OutlookAppointmentItem GetOccurrence(DateTime date)
        {
            var exception = Exceptions.Items.FirstOrDefault(e => e.OriginalDate.Date == date.Date);
            if (exception != null)
            {
                return (OutlookAppointmentItem)exception.AppointmentItem;
            }

            return new OutlookAppointmentItem(master, date.Date + master.Start.TimeOfDay);
        }
    }

    // Ordered by original date, as in Outlook.
    public class OutlookExceptions : Exceptions
    {
        internal List<OutlookException> Items { get; } = new List<OutlookException>();

        public int Count => Items.Count;

        public Exception this[object Index] => Items[Convert.ToInt32(Index) - 1];

        internal bool Holds(OutlookAppointmentItem item)
        {
            return Items.Any(e => e.Item == item);
        }

        internal void Set(OutlookAppointmentItem item, bool deleted)
        {
            Items.RemoveAll(e => e.OriginalDate == item.OriginalStart);
            Items.Add(new OutlookException(item, deleted));
            Items.Sort((a, b) => a.OriginalDate.CompareTo(b.OriginalDate));
        }
    }

    public class OutlookException : Exception
    {
        internal OutlookException(OutlookAppointmentItem item, bool deleted)
        {
            Item = item;
            Deleted = deleted;
        }

        internal OutlookAppointmentItem Item { get; }

        // A deleted occurrence has no appointment any more, and Outlook answers with a
        // COMException.
        public AppointmentItem AppointmentItem
        {
            get
            {
                if (Deleted)
                {
                    throw new COMException("You changed one of the recurrences of this item, and this instance no longer exists.");
                }

                return Item;
            }
        }

        public bool Deleted { get; }

        public DateTime OriginalDate => Item.OriginalStart;
    }
}
