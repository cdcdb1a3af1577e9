/*
 * Converts an Outlook recurrence type to the add-in's pattern with a one-to-one switch. The
 * RecurrencePattern alias is needed because the Outlook interop namespace also defines a
 * RecurrencePattern type, so the bare name would be ambiguous.
 */
using Sysato.Outlook.Infrastructure.Enums;
using Microsoft.Office.Interop.Outlook;
using RecurrencePattern = Sysato.Outlook.Infrastructure.Enums.RecurrencePattern;

namespace Sysato.Outlook.Extensions
{
    /// <summary>
    /// Maps Outlook recurrence types onto the add-in's own pattern enum.
    /// </summary>
    public static class RecurrenceTypeExtensions
    {
        public static RecurrencePattern ToSysaToRecurrencePattern(this OlRecurrenceType outlookRecurrenceType)
        {
            switch (outlookRecurrenceType)
            {
                case OlRecurrenceType.olRecursDaily:
                    return RecurrencePattern.Daily;
                case OlRecurrenceType.olRecursWeekly:
                    return RecurrencePattern.Weekly;
                case OlRecurrenceType.olRecursMonthly:
                    return RecurrencePattern.Monthly;
                // The "Nth" types recur on a relative day, such as the second Tuesday, and get
                // their own Nth patterns rather than Monthly or Yearly.
                case OlRecurrenceType.olRecursMonthNth:
                    return RecurrencePattern.MonthlyNth;
                case OlRecurrenceType.olRecursYearly:
                    return RecurrencePattern.Yearly;
                case OlRecurrenceType.olRecursYearNth:
                    return RecurrencePattern.YearlyNth;
                // Any value that is not known falls back to Daily rather than throwing.
                default:
                    // Callers cannot tell an unmapped type from a real daily recurrence.
                    return RecurrencePattern.Daily;
            }
        }
    }
}
