/*
 * Names two meeting modes; Otc is first, so default(MeetingMode) is Otc.
 */
namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum MeetingMode
    {
        Otc,
        Purl
    }
}
