/*
 * True or false facts about an appointment, such as whether it is a Sysato meeting, sent, new,
 * edited, in the future or startable, plus a settable MeetingType.
 */
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Interfaces.Logic
{
    public interface IAppointmentStateInfo
    {
        MeetingType MeetingType { get; set; }
        bool IsSysaToMeeting { get; }
        bool IsSentSysaToMeeting { get; }
        bool IsSameMailAddress { get; }
        bool IsSameUserCreatedAppointment { get; }
        bool IsFutureMeeting { get; }
        bool IsEnableToStartMeeting { get; }
        bool IsEditedMeeting { get; }
        bool IsNewMeeting { get; }
    }
}
