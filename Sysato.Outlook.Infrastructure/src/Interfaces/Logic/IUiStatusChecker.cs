/*
 * Exposes Sysato visibility and the statuses of the add and start buttons, and has a
 * CheckButtonState method that takes an IAppointmentStateInfo.
 */
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Outlook.Infrastructure.Interfaces.Logic
{
    public interface IUiStatusChecker
    {
        bool IsSysatoVisible { get; }
        ButtonStatus AddButtonStatus { get; }
        ButtonStatus StartMeetingButtonStatus { get; }
        void CheckButtonState(IAppointmentStateInfo appointmentStateInfo);

    }
}
