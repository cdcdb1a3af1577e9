/*
 * Sends, updates and cancels Sysato meetings for an IAppointmentData, each with a matching void
 * Validate method; SendMeeting yields an int.
 */
using System.Threading.Tasks;

namespace Sysato.Outlook.Infrastructure.Interfaces.Logic
{
    public interface ISysaToSender
    {
        Task<int> SendMeeting(IAppointmentData appointment);
        Task CancelMeeting(IAppointmentData appointment);
        Task SendUpdate(IAppointmentData appointment);
        void ValidateCreate(IAppointmentData appointment);
        void ValidateUpdate(IAppointmentData appointment);
        void ValidateCancel(IAppointmentData appointment);
    }
}
