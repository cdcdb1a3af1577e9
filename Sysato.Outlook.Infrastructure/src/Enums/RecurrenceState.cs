/*
 * Where an appointment sits in a series: not recurring, master, Occurence or exception.
 */
using System;

namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum RecurrenceState
    {
        NotRecurring,
        Master,
        Occurence,
        Exception
    }
}
