/*
 * Maps Outlook's recurrence state one to one onto the product's RecurrenceState for not recurring,
 * master, occurrence and exception.
 */
using Sysato.Outlook.Infrastructure.Enums;
using Microsoft.Office.Interop.Outlook;

namespace Sysato.Outlook.Extensions
{
    public static class RecurrenceStateExtensions
    {
        public static RecurrenceState ToSysaToRecurrenceState(this OlRecurrenceState outlookState)
        {
            switch (outlookState)
            {
                case OlRecurrenceState.olApptNotRecurring:
                    return RecurrenceState.NotRecurring;
                case OlRecurrenceState.olApptMaster:
                    return RecurrenceState.Master;
                case OlRecurrenceState.olApptOccurrence:
                    return RecurrenceState.Occurence;
                case OlRecurrenceState.olApptException:
                    return RecurrenceState.Exception;
                // Any value outside the four known states falls back to NotRecurring instead of
                // throwing.
                default:
                    return RecurrenceState.NotRecurring;
            }
        }
    }
}
