/*
 * Resolves an appointment to the master item of its series. When the given item is an occurrence
 * or an exception of a recurring series, Value is replaced by the item's Parent. Any other item,
 * including a null one, stays as Value unchanged.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using Exception = Microsoft.Office.Interop.Outlook.Exception;
namespace Sysato.Outlook
{
    internal class MasterAppointmentItemWrapper : RcwWrapper<AppointmentItem>
    {
        readonly AppointmentItem exceptionalAppointmentItem;

        public MasterAppointmentItemWrapper(AppointmentItem appointmentItem)
            : base(appointmentItem)
        {
            if (appointmentItem != null && (appointmentItem.RecurrenceState == OlRecurrenceState.olApptException
                || appointmentItem.RecurrenceState == OlRecurrenceState.olApptOccurrence))
            {
                exceptionalAppointmentItem = appointmentItem;
                Value = (AppointmentItem)exceptionalAppointmentItem.Parent;
            }
        }

        /// <summary>
        /// base.Dispose runs only when Value holds the Parent fetched in the constructor; otherwise
        /// Value is still the caller's own item, and the wrapper leaves it to the caller.
        /// </summary>
        public override void Dispose()
        {
            if (exceptionalAppointmentItem != null)
                base.Dispose();
        }
    }
}
