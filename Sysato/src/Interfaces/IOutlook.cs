/*
 * Contract for the Outlook-facing operations: scheduling and starting meetings, converting and
 * validating them, handling a meeting item asynchronously to a SendMeetingState, and logging in or
 * out.
 */
namespace Sysato.Interfaces
{
    using Sysato.Outlook;
    using Microsoft.Office.Interop.Outlook;
    using System.Threading.Tasks;

    public interface IOutlook
    {
        string Version { get; }
        void ScheduleMeeting(string featureId = null);
        void StartSysaToMeetingFromAppointment();
        void StartSysaToMeetingFromContextMenu();
        void ConvertToSysatoMeeting();
        bool ValidateMeeting();
        Task<SendMeetingState> HandleMeetingEvent(MeetingItem meetingItem);
        void LogInOut();
    }
}
