using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Logic.UI
{
    /// <summary>
    /// The appointment ribbon's state: its buttons show for the organizer's own item; the Convert
    /// toggle is pressed on a meeting of this add-in and can be used unless the meeting was sent
    /// by another account; Start needs a sent meeting of this user within its start window.
    /// </summary>
    public class UiStatusChecker : IUiStatusChecker
    {
        public UiStatusChecker()
        {
            AddButtonStatus = new ButtonStatus();
            StartMeetingButtonStatus = new ButtonStatus();
        }

        public bool IsSysatoVisible { get; private set; }

        public ButtonStatus AddButtonStatus { get; private set; }

        public ButtonStatus StartMeetingButtonStatus { get; private set; }

        public void CheckButtonState(IAppointmentStateInfo appointmentStateInfo)
        {
            var isOwnMeeting = appointmentStateInfo.IsSameMailAddress && appointmentStateInfo.IsSameUserCreatedAppointment;
            IsSysatoVisible = appointmentStateInfo.IsSameMailAddress;
            AddButtonStatus = new ButtonStatus
            {
                IsEnabled = appointmentStateInfo.IsSameMailAddress && (!appointmentStateInfo.IsSentSysaToMeeting || isOwnMeeting),
                IsPressed = appointmentStateInfo.IsSysaToMeeting
            };
            StartMeetingButtonStatus = new ButtonStatus
            {
                IsEnabled = appointmentStateInfo.IsSentSysaToMeeting && isOwnMeeting && appointmentStateInfo.IsEnableToStartMeeting
            };
        }
    }
}
