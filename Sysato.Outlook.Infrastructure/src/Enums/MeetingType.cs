/*
 * Classifies an appointment as a meeting, request, update or cancellation, or as NotSupported.
 */
namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum MeetingType
    {
        Meeting,
        MeetingRequest,
        MeetingRequestUpdate,
        MeetingCancellation,
        NotSupported
    }
}
