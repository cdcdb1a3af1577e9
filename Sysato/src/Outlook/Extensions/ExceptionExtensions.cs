/*
 * Reads the start time of the appointment behind an Outlook recurrence exception. The COM
 * appointment is wrapped so the wrapper is disposed as soon as the start has been read.
 */
using Sysato.Outlook.Infrastructure.Wrappers;
using Microsoft.Office.Interop.Outlook;
using System;
using Exception = Microsoft.Office.Interop.Outlook.Exception;

namespace Sysato.Outlook.Extensions
{
    public static class ExceptionExtensions
    {
        public static DateTime GetStart(this Exception exception)
        {
            using (var wrapper = RcwWrapper.Create<AppointmentItem>(exception.AppointmentItem))
            {
                return wrapper.Value.Start;
            }
        }
    }
}
