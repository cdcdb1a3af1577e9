/*
 * Builds IOutlookAppointment wrappers from an AppointmentItem, an Inspector, the calendar, or with
 * no argument, in some cases also displaying them, and builds the lighter
 * IOutlookAppointmentStateInfo from an Inspector or without one.
 */
using Microsoft.Office.Interop.Outlook;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface IOutlookAppointmentFactory
    {
        IOutlookAppointment Create(AppointmentItem appointmentItem);
        IOutlookAppointment Create(Inspector containingInspector);
        IOutlookAppointment Create();
        IOutlookAppointment CreateByCalendar(_Application outlookApp);
        IOutlookAppointment CreateAndDisplay(_Application outlookApp);
        IOutlookAppointmentStateInfo CreateStateInfo(Inspector inspector);
        IOutlookAppointmentStateInfo CreateStateInfo();
        IOutlookAppointment CopyCurrentAppointmentAndDisplay();
    }
}
