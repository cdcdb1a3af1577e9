/*
 * Creates, updates and cancels meetings through an IOutlookAppointmentFactory, starts a meeting
 * from IAppointmentData, and validates one against a MeetingType, returning a bool.
 */
using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Interfaces.Logic
{
    public interface ISysatoMeeting
    {
        Task<int> CreateMeeting(IOutlookAppointmentFactory appointmentFactory);
        Task UpdateMeeting(IOutlookAppointmentFactory appointmentFactory);
        Task CancelMeeting(IOutlookAppointmentFactory appointmentFactory);

        void StartMeeting(IAppointmentData appointment);

        bool ValidateMeeting(IAppointmentData appointment, MeetingType meetingType);
    }
}
