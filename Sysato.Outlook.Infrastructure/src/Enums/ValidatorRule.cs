/*
 * Names the appointment validation rules that IAppointmentValidator.ValidateOne and ValidateMore
 * take; Unknown is the zero value, so default(ValidatorRule) is Unknown.
 */
namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum ValidatorRule
    {
        Unknown,
        Subject,
        SubjectLength,
        Interval,
        Past,
        SentSysaToMeetingInPast,
        HasMeetingId,
        AddSysaToToRecurringMaster,
        AddSysaToToRecurringOccurrence,
        Create,
        Update,
        CreateNew,
        HostingMeetingService,
        NeedShowCategorySetting
    }
}
