/*
 * Appointment data used by the sender, validator and meeting logic. It adds a nullable meeting id,
 * the entry id, UTC times, recurrence, subject, addresses, recipients, user settings and
 * MeetingData to the state flags of IAppointmentStateInfo. The NotModified members give earlier
 * values beside the current ones, so a caller can compare the two states.
 */
using System;
using System.Collections.Generic;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Outlook.Infrastructure.Interfaces.Logic
{
    public interface IAppointmentData : IAppointmentStateInfo
    {
        int? MeetingId { get; set; }
        string EntryId { get; set; }
        DateTime StartTimeUtc { get; set; }
        DateTime EndTimeUtc { get; set; }
        RecurrencePattern? RecurrencePattern { get; }
        DateTime? RecurrenceEndUtc { get; }
        DateTime? NotModifiedEndUtc { get; }
        RecurrenceState? NotModifiedRecurrenceState { get; }
        bool NotModifiedIsSysaToMeeting { get; }
        string Subject { get; set; }
        string MailAddress { get; }
        string SysaToMailAddress { get; }
        IEnumerable<string> Recipients { get; }
        string UserSettings { get; set; }
        MeetingData MeetingData { get; }
        MeetingData NotModifiedMeetingData { get; }
        RecurrenceState RecurrenceState { get; }
        int RecurrenceEndExtraHours { get; }
    }
}
