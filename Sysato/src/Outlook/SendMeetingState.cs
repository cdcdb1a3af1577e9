/*
 * Outcomes that IOutlook.HandleMeetingEvent reports for a meeting item.
 */
namespace Sysato.Outlook
{
    public enum SendMeetingState
    {
        InProgress, Done, Canceled, NotHandled
    }
}
